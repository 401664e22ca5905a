// A player's stall on the stand-in server: the store opener's bag slot, the listings by list number and whether it sells.
using System.Collections.Generic;

namespace GameServer
{
    public class Stall
    {
        public int OpenerSlot;
        public bool Open;
        public string Title = "";
        public readonly SortedDictionary<int, sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC> Listings = new SortedDictionary<int, sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC>();
    }
}
