// The HUD's pieces the server keeps or gives: the quick slots (the bar's eight, each naming a bag item by type and id)
// and the server's clock, both sent on entering the world.
using System;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_REGIST_QUICK_SLOT = 0x130000A1;          // cnEquip.ReceiveItemQuick
        const uint FE2CL_REP_PC_REGIST_QUICK_SLOT_SUCC = 0x31000128;     // cnEquip's case 822083880
        const uint FE2CL_PC_QUICK_SLOT_INFO = 0x31000126;                // GameFrame.ReceivePacket's case 822083878
        const uint FE2CL_REP_SERVER_TIME = 0x31000153;                   // GameFrame.ReceivePacket's case 822083923

        /// <summary>
        /// A slot of the bar takes an item the bag holds (type 0 and id 0 empty it); a slot out of the bar's
        /// range or an item not in the bag leaves the slot empty, and the answer says so.
        /// </summary>
        void RegistQuickSlot(Session s, sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT req)
        {
            Character c = s.Selected;
            if (req.iSlotNum < 0 || req.iSlotNum >= c.QuickSlots.Length) return;
            bool held = Array.Exists(c.Inven, i => i.iID > 0 && i.iType == req.iItemType && i.iID == req.iItemID);
            c.QuickSlots[req.iSlotNum] = held ? new sQuickSlot { iType = (short)req.iItemType, iID = (short)req.iItemID } : new sQuickSlot();
            Send(s, FE2CL_REP_PC_REGIST_QUICK_SLOT_SUCC, new sP_FE2CL_REP_PC_REGIST_QUICK_SLOT_SUCC
            {
                iSlotNum = req.iSlotNum,
                iItemType = c.QuickSlots[req.iSlotNum].iType,
                iItemID = c.QuickSlots[req.iSlotNum].iID,
            });
        }

        /// <summary>The bar as the server keeps it, and the server's time of day, for the one entering.</summary>
        void SendHud(Session s)
        {
            Send(s, FE2CL_PC_QUICK_SLOT_INFO, new sP_FE2CL_PC_QUICK_SLOT_INFO { aQuickSlot = (sQuickSlot[])s.Selected.QuickSlots.Clone() });
            Send(s, FE2CL_REP_SERVER_TIME, new sP_FE2CL_REP_SERVER_TIME { iSecondsOfDay = (int)DateTime.Now.TimeOfDay.TotalSeconds });
        }
    }
}
