// A warp NPC's warp (its WARP button): to the destination of the setting file's warp row, for a player who holds the
// row's item in the bag slot the request names.
namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_PC_WARP_USE_NPC_SUCC = 0x31000090, FE2CL_REP_PC_WARP_USE_NPC_FAIL = 0x31000091;   // GameFrame.ReceivePacket, NpcIconMode

        void NpcWarp(Session s, sP_CL2FE_REQ_PC_WARP_USE_NPC req)
        {
            Character c = s.Selected;
            ServerSettings.NpcWarpSetting warp = settings.NpcWarps.Find(w => w.Id == req.iWarpID);
            int slot = req.iItemSlot1;
            bool holds = warp != null && (warp.ItemId == 0 || req.eIL1 == 1 && slot >= 0 && slot < InvenSlots
                && c.Inven[slot].iType == warp.ItemType && c.Inven[slot].iID == warp.ItemId);
            if (!holds || !npcs.ContainsKey(req.iNPC_ID))
            {
                Send(s, FE2CL_REP_PC_WARP_USE_NPC_FAIL, new sP_FE2CL_REP_PC_WARP_USE_NPC_FAIL { iErrorCode = 1 });
                return;
            }
            c.X = warp.X;
            c.Y = warp.Y;
            c.Z = warp.Z;
            // eIL 4: no item of the player's changes.
            Send(s, FE2CL_REP_PC_WARP_USE_NPC_SUCC, new sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC { iX = c.X, iY = c.Y, iZ = c.Z, eIL = 4, iCandy = c.Taros });
            // The client clears the world around on arriving; what is there comes to it again.
            SendAround(s);
        }
    }
}
