// A trade under way between two players as the server keeps it: who offered (From) and who accepted (To),
// and for each side the taros and the bag items put up and whether it has confirmed.
using System.Collections.Generic;

namespace GameServer
{
    public class Trade
    {
        public Session From, To;
        public readonly Dictionary<Session, int> Taros = new Dictionary<Session, int>();
        public readonly Dictionary<Session, List<sItemTrade>> Items = new Dictionary<Session, List<sItemTrade>>();
        public readonly HashSet<Session> Confirmed = new HashSet<Session>();

        public Trade(Session from, Session to)
        {
            From = from;
            To = to;
            foreach (Session s in new[] { from, to })
            {
                Taros[s] = 0;
                Items[s] = new List<sItemTrade>();
            }
        }

        public Session Other(Session s) { return s == From ? To : From; }
    }
}
