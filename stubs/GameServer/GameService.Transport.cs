// Transport from a transport NPC along a route of the setting file, to the warp locations the character has
// registered at their transport NPCs.
namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC = 0x310000C1;   // GameFrame.ReceivePacket's case

        /// <summary>
        /// The fare is paid in taros, or with one item of the inventory slot the request names
        /// (cnTrans sends eIL 4 when no item is used); the give-item reply puts what remains there.
        /// </summary>
        void Transport(Session s, sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION req)
        {
            Character c = s.Selected;
            ServerSettings.TransportSetting route = settings.Transports.Find(t => t.Id == req.iTransporationID);
            bool byItem = req.eIL == 1 && req.iSlotNum >= 0 && req.iSlotNum < InvenSlots && c.Inven[req.iSlotNum].iID != 0;
            int error = route == null || !npcs.ContainsKey(req.iNPC_ID) ? (int)CI_ERROR.CI_INVALID_COST
                : !byItem && c.Taros < route.Cost ? (int)CI_ERROR.CI_NO_ENOUGH_MONEY : 0;
            if (error != 0)
            {
                Send(s, (uint)FECL_TYPE.P_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL, new sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL { iTransportationID = req.iTransporationID, iErrorCode = error });
                return;
            }
            if (byItem)
            {
                sItemBase rest = c.Inven[req.iSlotNum];
                if (rest.iType != GeneralItem || --rest.iOpt == 0) rest = default(sItemBase);
                Give(s, req.iSlotNum, rest);
            }
            else c.Taros -= route.Cost;
            c.X = route.X;
            c.Y = route.Y;
            c.Z = route.Z;
            Send(s, FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC, new sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC { eTT = route.Type, iX = c.X, iY = c.Y, iZ = c.Z, iCandy = c.Taros });
            // The player arrives as by a teleport, whose reply closes the transport window.
            SendBare(s, (uint)FECL_TYPE.P_FE2CL_GM_REP_PC_TELEPORT_SUCC);
        }

        /// <summary>
        /// Talking to a transport NPC registers the warp location it stands at (location n is bit n - 1 of the
        /// character's warp flag); the reply carries the flag the client's route list reads.
        /// </summary>
        void RegisterWarpLocation(Session s, sP_CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION req)
        {
            if (req.iLocationID < 1 || req.iLocationID > 32 || !npcs.ContainsKey(req.iNPC_ID)) return;
            s.Selected.WarpLocations |= 1 << (req.iLocationID - 1);
            Send(s, (uint)PacketType.PKTID_S2C.FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC, new sP_FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC { eTT = req.eTT, iWarpLocationFlag = s.Selected.WarpLocations, aWyvernLocationFlag = new int[10] });
        }
    }
}
