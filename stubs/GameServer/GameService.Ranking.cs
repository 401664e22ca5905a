// The ranking window: pages of the characters the server holds, by level, and the look of one.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_RANKING_PAGE = 0x31000138, FE2CL_REP_RANKING_PLAYER = 0x31000139;   // GameFrame.ReceivePacket's cases
        const int RankingPage = 12;                                                             // aRankingSlots

        /// <summary>
        /// Category 0 ranks by level, then fusion matter (the two values its slots show); the
        /// server keeps no gear score, so other categories have no entries.
        /// </summary>
        void RankingPageRequest(Session s, sP_CL2FE_REQ_RANKING_PAGE req)
        {
            List<Character> ranked = req.reqCategory != 0 ? new List<Character>()
                : accounts.Values.SelectMany(a => a.Characters).OrderByDescending(c => c.Level).ThenByDescending(c => c.FusionMatter).ThenBy(c => c.Id).ToList();
            var page = new sP_FE2CL_REP_RANKING_PAGE
            {
                iCurPage = req.reqPageNum,
                iTotalPage = System.Math.Max(1, (ranked.Count + RankingPage - 1) / RankingPage),
                aRankingSlots = new sRankingSlot[RankingPage],
            };
            List<Character> shown = ranked.Skip((req.reqPageNum - 1) * RankingPage).Take(RankingPage).ToList();
            if (req.reqPageNum < 1) shown.Clear();
            for (int i = 0; i < shown.Count; i++)
                page.aRankingSlots[i] = new sRankingSlot { iID = shown[i].Id, szName = shown[i].Name, iRankValue1 = shown[i].Level, iRankValue2 = shown[i].FusionMatter };
            Send(s, FE2CL_REP_RANKING_PAGE, page);
        }

        void RankingPlayerRequest(Session s, sP_CL2FE_REQ_RANKING_PLAYER req)
        {
            Character c = FindCharacter(req.iPlayerID);
            if (c == null) return;
            Send(s, FE2CL_REP_RANKING_PLAYER, new sP_FE2CL_REP_RANKING_PLAYER { PCStyle = c.Style, aEquip = c.Worn, aiDyeColors = new int[12] });
        }
    }
}
