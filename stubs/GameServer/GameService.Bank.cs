// The bank, and items moved between the worn slots, the inventory and the bank, deleted, or given
// by staff: all kept for the character in the server.
using System;

namespace GameServer
{
    public partial class GameService
    {
        /// <summary>Bank slots, as many as the client's OCBankSlot holds.</summary>
        public const int BankSlots = 119;
        /// <summary>The unpaid half: Panel_Bank shows slots 0 to 59 when iExtraBank is not 1.</summary>
        const int HalfBankSlots = 60;
        const uint CL2FE_REQ_PC_BANK_OPEN = 0x1300002E;         // cnBank sends it as a literal
        const uint FE2CL_REP_PC_BANK_OPEN_SUCC = 0x31000056;    // cnBank's cases
        const uint FE2CL_REP_PC_BANK_OPEN_FAIL = 0x31000057;
        const uint CL2FE_REQ_PC_GIVE_ITEM = 0x1300001A;         // PriteLioChat.GmGiveItem sends it as a literal

        /// <summary>
        /// Any NPC the server holds keeps the bank. The second half of the bank is paid for: the
        /// stand-in has no billing, so every account is unpaid and sees half (iExtraBank 0).
        /// </summary>
        void BankOpen(Session s, sP_CL2FE_REQ_PC_BANK_OPEN req)
        {
            if (!npcs.ContainsKey(req.iNPC_ID))
            {
                Send(s, FE2CL_REP_PC_BANK_OPEN_FAIL, new sP_FE2CL_REP_PC_BANK_OPEN_FAIL { iErrorCode = 1 });
                return;
            }
            Send(s, FE2CL_REP_PC_BANK_OPEN_SUCC, new sP_FE2CL_REP_PC_BANK_OPEN_SUCC { aBank = s.Selected.Bank, iExtraBank = 0 });
        }

        /// <summary>The slots of a place the client names in eFrom/eTo: 0 worn, 1 inventory, 3 bank.</summary>
        static sItemBase[] Place(Character c, int place)
        {
            switch (place)
            {
                case 0: return c.Worn;
                case 1: return c.Inven;
                case 3: return c.Bank;
            }
            return null;
        }

        /// <summary>
        /// Swaps the two slots; the reply carries what each slot holds afterwards (UserSlot).
        /// Only the bank's unpaid half takes items. A move the server cannot make is not answered.
        /// </summary>
        void ItemMove(Session s, sP_CL2FE_REQ_ITEM_MOVE req)
        {
            Character c = s.Selected;
            sItemBase[] from = Place(c, req.eFrom), to = Place(c, req.eTo);
            Func<sItemBase[], int, int, bool> fits = (slots, place, slot) =>
                slots != null && slot >= 0 && slot < (place == 3 ? HalfBankSlots : slots.Length);
            if (!fits(from, req.eFrom, req.iFromSlotNum) || !fits(to, req.eTo, req.iToSlotNum) || from[req.iFromSlotNum].iID == 0) return;
            sItemBase moved = from[req.iFromSlotNum];
            from[req.iFromSlotNum] = to[req.iToSlotNum];
            to[req.iToSlotNum] = moved;
            Send(s, (uint)PACKET_ID.P_FE2CL_PC_ITEM_MOVE_SUCC, new sP_FE2CL_PC_ITEM_MOVE_SUCC
            {
                eFrom = req.eFrom,
                iFromSlotNum = req.iFromSlotNum,
                eTo = req.eTo,
                iToSlotNum = req.iToSlotNum,
                FromSlotItem = from[req.iFromSlotNum],
                ToSlotItem = to[req.iToSlotNum],
            });
        }

        /// <summary>Empties a slot, or answers with the failure reply.</summary>
        void ItemDelete(Session s, sP_CL2FE_REQ_PC_ITEM_DELETE req)
        {
            sItemBase[] slots = Place(s.Selected, req.eIL);
            if (slots == null || req.iSlotNum < 0 || req.iSlotNum >= slots.Length || slots[req.iSlotNum].iID == 0)
            {
                SendBare(s, (uint)Packets.PacketType.FE_PC_ITEM_DELETE_FAIL);
                return;
            }
            slots[req.iSlotNum] = default(sItemBase);
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_ITEM_DELETE_SUCC, new sP_FE2CL_REP_PC_ITEM_DELETE_SUCC { iSlotNum = req.iSlotNum, eIL = req.eIL });
        }

        /// <summary>
        /// The staff command that creates an item in an inventory slot: for a staff account only;
        /// anyone else gets the failure reply.
        /// </summary>
        void GiveItem(Session s, sP_CL2FE_REQ_PC_GIVE_ITEM req)
        {
            if (!settings.StaffAccounts.Contains(s.Account.Id) || req.eIL != 1 || req.iSlotNum < 0 || req.iSlotNum >= InvenSlots || req.Item.iID == 0)
            {
                SendBare(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_FAIL);
                return;
            }
            Give(s, req.iSlotNum, req.Item);
        }

        /// <summary>What the settings give a player's character beyond its bag: its bank, registered warp locations and cleared missions.</summary>
        static void Keep(Character c, ServerSettings.PlayerSetting p)
        {
            for (int i = 0; i < p.Bank.Count; i++) c.Bank[i] = new sItemBase { iType = p.Bank[i].Type, iID = p.Bank[i].Id, iOpt = p.Bank[i].Opt };
            c.WarpLocations = p.WarpLocations;
            c.ClearedMissions.AddRange(p.ClearedMissions);
        }
    }
}
