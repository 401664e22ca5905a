// A player's stall on the stand-in server: its owner, the store opener's bag slot, the listings by list number and
// whether it sells; once selling, its own avatar (the owner's look at the owner's place, with an id of its own), the
// listings sold and what they brought.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class Stall
    {
        public Character Owner;
        public int OpenerSlot;
        public bool Open;
        public DateTime OpenedAt;
        public string Title = "";
        public sPCAppearanceData Avatar;
        public readonly SortedDictionary<int, sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC> Listings = new SortedDictionary<int, sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC>();
        public readonly List<sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC> Sold = new List<sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC>();
    }
}
