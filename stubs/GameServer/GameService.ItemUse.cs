// Using a general item of the bag (a right-click in My Stuff, its quick slot's key): one of its stack is spent.
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_ITEM_USE = 0x13000073;            // cnEquip.UseItem
        const uint FE2CL_REP_PC_ITEM_USE_FAIL = 0x310000D2;    // cnEquip: the request no longer waits
        const uint FE2CL_REP_PC_ITEM_USE_SUCC = 0x310000D3;    // GameFrame.ReceivePacket: the slot keeps what is left

        /// <summary>
        /// A bag slot holding a stack of a general item gives one up; the reply names what is left, and the item's power
        /// from the settings (the stand-in has no skill tables) on its target: a heal (kind 2) raises the user's HP, one
        /// result laid out as the client reads the reply's targets (GameFrame.SkillResultDistributor).
        /// </summary>
        void ItemUse(Session s, sP_CL2FE_REQ_ITEM_USE req)
        {
            Character c = s.Selected;
            if (req.iSlotNum < 0 || req.iSlotNum >= InvenSlots || c.Inven[req.iSlotNum].iType != GeneralItem || c.Inven[req.iSlotNum].iOpt < 1)
            {
                SendBare(s, FE2CL_REP_PC_ITEM_USE_FAIL);
                return;
            }
            var power = settings.ItemPowers.Find(p => p.Id == c.Inven[req.iSlotNum].iID);
            var results = new List<object>();
            if (power != null && power.Type == 2) results.Add(Heal(c, power.Value));
            if (--c.Inven[req.iSlotNum].iOpt == 0) c.Inven[req.iSlotNum] = default(sItemBase);
            var succ = new sP_FE2CL_REP_PC_ITEM_USE_SUCC { iSlotNum = req.iSlotNum, eIL = req.eIL, RemainItem = c.Inven[req.iSlotNum], iTargetCnt = results.Count, eST = power != null ? power.Type : 0 };
            Send(s, WithResults(FE2CL_REP_PC_ITEM_USE_SUCC, succ, results));
        }
    }
}
