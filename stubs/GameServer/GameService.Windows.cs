// The windows' requests: the staff's chat commands that the GM item browser (GmItemGui) reads an answer of, and the
// monster cards of My Stuff (their kills, counted as the character's attacks kill NPCs, and their unlock), the dye
// of a costume for a dye kit, the smith's break of items (the Disassembler).
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint FE2CL_REP_GM_ONLINE_LIST = 0x31000156;   // GameFrame.ReceivePacket's cases
        const uint FE2CL_REP_MONSTERCARD_INFO = 0x31000143, FE2CL_REP_MONSTERCARD_UNLOCK_SUCC = 0x31000144, FE2CL_MONSTERCARD_KILL = 0x31000145;
        const uint FE2CL_REP_MONSTERCARD_INSPECT_INFO = 0x31000148;   // GameFrame.ReceivePacket: MonsterCardManager.SeedInspectFromInfo
        const uint CL2FE_REQ_MONSTERCARD_UNLOCK = 0x130000B3; // MonsterCardManager.PKT_UNLOCK
        const uint CL2FE_REQ_ITEM_DYE = 0x130000B8, FE2CL_REP_ITEM_DYE_INFO = 0x3100014C;   // DyeManager.SendDyeRequest, GameFrame.ReceivePacket
        const int DyeBagFrom = 12;                                                            // DyeManager.SeedFromInfo
        const uint CL2FE_REQ_PC_DISMANTLE_ITEMS = 0x130000BA;                                 // DissasemblerGuiHandler.PKT_DISMANTLE
        const uint FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC = 0x31000151, FE2CL_REP_PC_DISMANTLE_ITEMS_FAIL = 0x31000152;   // GameFrame.ReceivePacket

        /// <summary>A staff command the server answers; false for others, which go out as chat.</summary>
        bool GmCommand(Session s, string text)
        {
            if (text != "/gmonline") return false;
            // The players in the shard, each with the user level their account enters with.
            Session[] online = world.ToArray();
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_GM_ONLINE_LIST)), size = Marshal.SizeOf(typeof(sGmOnlinePlayer));
            var reply = new csSocketData();
            reply.InitPacket(head + size * online.Length, FE2CL_REP_GM_ONLINE_LIST);
            Put(reply, new sP_FE2CL_REP_GM_ONLINE_LIST { iCnt = online.Length }, 0);
            for (int i = 0; i < online.Length; i++)
            {
                Character c = online[i].Selected;
                Put(reply, new sGmOnlinePlayer
                {
                    iID = c.Id, iLevel = c.Level, iX = c.X, iY = c.Y, iZ = c.Z,
                    iAccountLevel = settings.StaffAccounts.Contains(online[i].Account.Id) ? StaffUserLevel : NormalUserLevel,
                    szFirstName = c.Style.szFirstName, szLastName = c.Style.szLastName,
                }, head + size * i);
            }
            Send(s, reply);
            return true;
        }
    
        sMonsterCardState Card(Character c, int id)
        {
            sMonsterCardState state;
            return c.Cards.TryGetValue(id, out state) ? state : new sMonsterCardState { iCardID = id };
        }

        /// <summary>The state of every card, as the character enters the world.</summary>
        void SendMonsterCards(Session s) { SendMonsterCards(s, s.Selected, FE2CL_REP_MONSTERCARD_INFO); }

        /// <summary>A character's cards to a player: its own (the info), or another's that it inspects (the inspect info).</summary>
        void SendMonsterCards(Session s, Character of, uint type)
        {
            var cards = settings.MonsterCards;
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_MONSTERCARD_INFO)), size = Marshal.SizeOf(typeof(sMonsterCardState));
            var reply = new csSocketData();
            reply.InitPacket(head + size * cards.Count, type);
            Put(reply, new sP_FE2CL_REP_MONSTERCARD_INFO { iCardCnt = cards.Count }, 0);
            for (int i = 0; i < cards.Count; i++) Put(reply, Card(of, cards[i].CardId), head + size * i);
            Send(s, reply);
        }

        /// <summary>An NPC the character's attack killed counts for the cards of its type (the tasks hunting it count on the client's word).</summary>
        void CountKill(Session s, int npcType)
        {
            foreach (var card in settings.MonsterCards.Where(m => m.NpcType == npcType))
            {
                sMonsterCardState state = Card(s.Selected, card.CardId);
                state.iKills++;
                s.Selected.Cards[card.CardId] = state;
                Send(s, FE2CL_MONSTERCARD_KILL, new sP_FE2CL_MONSTERCARD_KILL { iCardID = card.CardId, iKills = state.iKills });
            }
        }

        /// <summary>
        /// A card with its kills done unlocks for its card item, which the inventory gives up; otherwise nothing
        /// is answered.
        /// </summary>
        void MonsterCardUnlock(Session s, sP_CL2FE_REQ_MONSTERCARD_UNLOCK req)
        {
            Character c = s.Selected;
            var card = settings.MonsterCards.Find(m => m.CardId == req.iCardID);
            if (card == null) return;
            sMonsterCardState state = Card(c, card.CardId);
            int slot = Array.FindIndex(c.Inven, i => i.iType == card.ItemType && i.iID == card.ItemId);
            if (state.iUnlocked != 0 || state.iKills < card.KillsRequired || slot < 0) return;
            c.Inven[slot] = default(sItemBase);
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_ITEM_DELETE_SUCC, new sP_FE2CL_REP_PC_ITEM_DELETE_SUCC { iSlotNum = slot, eIL = 1 });
            state.iUnlocked = 1;
            c.Cards[card.CardId] = state;
            Send(s, FE2CL_REP_MONSTERCARD_UNLOCK_SUCC, new sP_FE2CL_REP_MONSTERCARD_UNLOCK_SUCC { iCardID = card.CardId });
        }
    
        /// <summary>
        /// A worn (slot type 0) or bag (1) item takes the colour for one general item of the kit's bag slot (the server
        /// has no tables: the client picks the kit); the answer is every dyed slot, as on entering.
        /// </summary>
        void Dye(Session s, sP_CL2FE_REQ_ITEM_DYE req)
        {
            Character c = s.Selected;
            sItemBase[] items = req.eSlotType == 0 ? c.Worn : req.eSlotType == 1 ? c.Inven : null;
            if (items == null || req.iSlotNum < 0 || req.iSlotNum >= items.Length || items[req.iSlotNum].iID == 0
                || req.iDyeItemSlot < 0 || req.iDyeItemSlot >= InvenSlots || c.Inven[req.iDyeItemSlot].iType != 7) return;
            sItemBase kit = c.Inven[req.iDyeItemSlot];
            if (kit.iOpt > 1)
            {
                kit.iOpt--;
                Give(s, req.iDyeItemSlot, kit);
            }
            else
            {
                c.Inven[req.iDyeItemSlot] = default(sItemBase);
                Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_ITEM_DELETE_SUCC, new sP_FE2CL_REP_PC_ITEM_DELETE_SUCC { iSlotNum = req.iDyeItemSlot, eIL = 1 });
            }
            c.Dye[(req.eSlotType == 0 ? 0 : DyeBagFrom) + req.iSlotNum] = req.iColor;
            SendDye(s);
        }

        /// <summary>
        /// The smith breaks the bag's items of the request (a count of a general item's stack, any other item whole)
        /// for the setting's fee each, and gives the setting's item for each into a free bag slot; the answer is each
        /// broken slot as it is left, the items given and the taros left. It fails with code 1 for nothing to break (an
        /// empty or missing slot), 3 for too few taros.
        /// </summary>
        void Dismantle(Session s, sP_CL2FE_REQ_PC_DISMANTLE_ITEMS req)
        {
            Character c = s.Selected;
            var slots = Enumerable.Range(0, 4).Where(i => req.aiItemSlot[i] >= 0).ToList();
            int fee = settings.Break.Taros * slots.Count, error = 0;
            if (slots.Count == 0 || slots.Any(i => req.aiItemSlot[i] >= InvenSlots || c.Inven[req.aiItemSlot[i]].iID == 0)) error = 1;
            else if (c.Taros < fee) error = 3;
            if (error != 0)
            {
                Send(s, FE2CL_REP_PC_DISMANTLE_ITEMS_FAIL, new sP_FE2CL_REP_PC_DISMANTLE_ITEMS_FAIL { iErrorCode = error });
                return;
            }
            var succ = new sP_FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC
            {
                aiBrokenSlot = Enumerable.Repeat(-1, 10).ToArray(), aBrokenItem = new sItemBase[4], aRewards = new sDismantleReward[4],
            };
            for (int n = 0; n < slots.Count; n++)
            {
                int slot = req.aiItemSlot[slots[n]];
                sItemBase item = c.Inven[slot];
                if (item.iType == 7 && req.aiItemCount[slots[n]] < item.iOpt) item.iOpt -= req.aiItemCount[slots[n]];
                else item = default(sItemBase);
                c.Inven[slot] = item;
                succ.aiBrokenSlot[n] = slot;
                succ.aBrokenItem[n] = item;
            }
            for (int n = 0; n < slots.Count; n++)
            {
                int free = Array.FindIndex(c.Inven, i => i.iID == 0);
                if (free < 0) break;
                c.Inven[free] = new sItemBase { iType = settings.Break.Type, iID = settings.Break.Id, iOpt = settings.Break.Opt };
                succ.aRewards[succ.iRewardCnt++] = new sDismantleReward { iSlotNum = free, iGained = settings.Break.Opt, sItem = c.Inven[free] };
            }
            c.Taros -= fee;
            succ.iCandy = c.Taros;
            Send(s, FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC, succ);
        }

        void SendDye(Session s)
        {
            var dyed = s.Selected.Dye.ToList();
            int head = Marshal.SizeOf(typeof(sP_FE2CL_REP_ITEM_DYE_INFO)), size = Marshal.SizeOf(typeof(sDyeSlot));
            var reply = new csSocketData();
            reply.InitPacket(head + size * dyed.Count, FE2CL_REP_ITEM_DYE_INFO);
            Put(reply, new sP_FE2CL_REP_ITEM_DYE_INFO { iCnt = dyed.Count }, 0);
            for (int i = 0; i < dyed.Count; i++) Put(reply, new sDyeSlot { iSlotNum = dyed[i].Key, iColor = dyed[i].Value }, head + size * i);
            Send(s, reply);
        }
    }
}
