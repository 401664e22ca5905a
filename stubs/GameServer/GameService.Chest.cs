// Chests (item type 9) opened from the bag: the chest's content, as the settings give it for the chest's id, takes the
// chest's place in the bag (a reward the client puts in that slot), then the open is answered. A chest's popup asks what
// the chest can give: the settings' entries for its id.
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_ITEM_CHEST_OPEN = 0x13000047;           // cnEquip.UseItem, InventoryManagerScript.ReceiveUseQuick
        const uint FE2CL_REP_ITEM_CHEST_OPEN_SUCC = 0x3100007D;      // cnEquip's and cnBank's case 822083709
        const uint FE2CL_REP_ITEM_CHEST_OPEN_FAIL = 0x3100007E;      // cnEquip's case 822083710
        const uint CL2FE_REQ_ITEM_CHEST_CONTENT = 0x130000A7;        // TuringPopup.SendChestContentRequest
        const uint FE2CL_REP_ITEM_CHEST_CONTENT = 0x31000133;        // GameFrame.ReceivePacket's case 822083891

        /// <summary>
        /// The bag's slot must hold the chest the client names, and the settings must say what that chest holds;
        /// else the open fails. The taros, fusion matter and batteries the reward carries are the character's own
        /// (the client takes them as totals).
        /// </summary>
        void ChestOpen(Session s, sP_CL2FE_REQ_ITEM_CHEST_OPEN req)
        {
            Character c = s.Selected;
            ServerSettings.ChestSetting content = settings.Chests.Find(k => k.ChestId == req.ChestItem.iID);
            if (req.eIL != 1 || req.iSlotNum < 0 || req.iSlotNum >= InvenSlots || c.Inven[req.iSlotNum].iType != 9 || c.Inven[req.iSlotNum].iID != req.ChestItem.iID || content == null)
            {
                Send(s, FE2CL_REP_ITEM_CHEST_OPEN_FAIL, new sP_FE2CL_REP_ITEM_CHEST_OPEN_FAIL { iSlotNum = req.iSlotNum, iErrorCode = 1 });
                return;
            }
            c.Inven[req.iSlotNum] = new sItemBase { iType = content.Type, iID = content.Id, iOpt = content.Opt };
            var reward = new csSocketData();
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_REWARD_ITEM));
            reward.InitPacket(head + Marshal.SizeOf(typeof(sItemReward)), (uint)PACKET_ID.P_FE2CL_REP_REWARD_ITEM);
            Put(reward, new sP_FE2CL_REP_REWARD_ITEM { m_iCandy = c.Taros, m_iFusionMatter = c.FusionMatter, m_iBatteryW = c.BatteryW, iItemCnt = 1, iFatigue_Level = 1 }, 0);
            Put(reward, new sItemReward { sItem = c.Inven[req.iSlotNum], eIL = 1, iSlotNum = req.iSlotNum }, head);
            Send(s, reward);
            Send(s, FE2CL_REP_ITEM_CHEST_OPEN_SUCC, new sP_FE2CL_REP_ITEM_CHEST_OPEN_SUCC { iSlotNum = req.iSlotNum });
        }

        /// <summary>The chest's id is the request's low 16 bits (the bag slot above them is not needed); at most ten entries.</summary>
        void ChestContent(Session s, sP_CL2FE_REQ_ITEM_CHEST_CONTENT req)
        {
            var drops = new sItemBase[10];
            var content = settings.Chests.FindAll(k => k.ChestId == (req.reqChestID & 0xFFFF));
            for (int i = 0; i < content.Count && i < drops.Length; i++) drops[i] = new sItemBase { iType = content[i].Type, iID = content[i].Id, iOpt = content[i].Opt };
            Send(s, FE2CL_REP_ITEM_CHEST_CONTENT, new sP_FE2CL_REP_ITEM_CHEST_CONTENT { aChestDropItems = drops });
        }
    }
}
