// Trades between players in the shard: the offer, its accept or refusal, the taros and items each side
// puts up, the confirms and the exchange.
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_TRADE_OFFER_REFUSAL = 0x13000025;   // GameFrame.ReceivePacket sends it as a literal
        const uint FE2CL_REP_PC_TRADE_OFFER = 0x31000042;           // GameFrame.ReceivePacket: the offer prompt
        const uint FE2CL_REP_PC_TRADE_OFFER_REFUSAL = 0x31000045;   // GameFrame.ReceivePacket, cnTrade

        Session InWorld(int id)
        {
            return world.Find(w => w.Selected.Id == id);
        }

        /// <summary>The offer goes to the player it names, if that player is in the shard.</summary>
        void TradeOffer(Session s, sP_CL2FE_REQ_PC_TRADE_OFFER req)
        {
            Session to = InWorld(req.iID_To);
            if (to == null || to == s) return;
            tradeOffers[to] = s;
            Send(to, FE2CL_REP_PC_TRADE_OFFER, new sP_FE2CL_REP_PC_TRADE_OFFER { iID_Request = s.Selected.Id, iID_From = s.Selected.Id, iID_To = req.iID_To });
        }

        /// <summary>Both sides learn of the refusal; iID_Request names who refused.</summary>
        void TradeRefusal(Session s, sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL req)
        {
            tradeOffers.Remove(s);
            var refusal = new sP_FE2CL_REP_PC_TRADE_OFFER_REFUSAL { iID_Request = s.Selected.Id, iID_From = req.iID_From, iID_To = req.iID_To };
            Session from = InWorld(req.iID_From);
            if (from != null && from != s) Send(from, FE2CL_REP_PC_TRADE_OFFER_REFUSAL, refusal);
            Send(s, FE2CL_REP_PC_TRADE_OFFER_REFUSAL, refusal);
        }

        const uint CL2FE_REQ_PC_TRADE_OFFER_CANCEL = 0x13000023, CL2FE_REQ_PC_TRADE_OFFER_ACCEPT = 0x13000024;   // GameFrame.ReceivePacket, GameFrame.TradeOffer_OK
        const uint CL2FE_REQ_PC_TRADE_CONFIRM = 0x13000027, CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL = 0x13000028;      // cnTrade
        const uint CL2FE_REQ_PC_TRADE_ITEM_REGISTER = 0x1300002A, CL2FE_REQ_PC_TRADE_CASH_REGISTER = 0x1300002C; // cnTrade
        const uint FE2CL_REP_PC_TRADE_OFFER_CANCEL = 0x31000043, FE2CL_REP_PC_TRADE_OFFER_SUCC = 0x31000044;     // GameFrame.ReceivePacket, cnTrade
        const uint FE2CL_REP_PC_TRADE_CONFIRM = 0x31000047, FE2CL_REP_PC_TRADE_CONFIRM_CANCEL = 0x31000048;      // cnTrade
        const uint FE2CL_REP_PC_TRADE_CONFIRM_SUCC = 0x3100004A, FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC = 0x3100004C;
        const uint FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL = 0x3100004D, FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC = 0x31000050;
        const uint FE2CL_REP_PC_TRADE_CASH_REGISTER_FAIL = 0x31000051;

        /// <summary>The offers waiting for an answer (the addressee's to the offerer's session) and the trades under way, by either side.</summary>
        readonly Dictionary<Session, Session> tradeOffers = new Dictionary<Session, Session>();
        readonly Dictionary<Session, Trade> trades = new Dictionary<Session, Trade>();

        /// <summary>The addressee's accept of a waiting offer opens the trade: both get TRADE_OFFER_SUCC.</summary>
        void TradeAccept(Session s, sP_CL2FE_REQ_PC_TRADE_OFFER req)
        {
            Session from;
            if (!tradeOffers.TryGetValue(s, out from) || from.Selected.Id != req.iID_From || req.iID_To != s.Selected.Id) return;
            tradeOffers.Remove(s);
            if (!world.Contains(from) || trades.ContainsKey(from) || trades.ContainsKey(s)) return;
            var trade = new Trade(from, s);
            trades[from] = trades[s] = trade;
            var succ = new sP_FE2CL_REP_PC_TRADE_OFFER_SUCC { iID_Request = s.Selected.Id, iID_From = from.Selected.Id, iID_To = s.Selected.Id };
            Send(from, FE2CL_REP_PC_TRADE_OFFER_SUCC, succ);
            Send(s, FE2CL_REP_PC_TRADE_OFFER_SUCC, succ);
        }

        /// <summary>The offerer takes the offer back before it is answered: both learn of it.</summary>
        void TradeOfferCancel(Session s, sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL req)
        {
            var cancel = new sP_FE2CL_REP_PC_TRADE_OFFER_CANCEL { iID_Request = s.Selected.Id, iID_From = req.iID_From, iID_To = req.iID_To };
            foreach (Session w in new[] { InWorld(req.iID_From), InWorld(req.iID_To) })
                if (w != null)
                {
                    tradeOffers.Remove(w);
                    Send(w, FE2CL_REP_PC_TRADE_OFFER_CANCEL, cancel);
                }
        }

        /// <summary>The taros a side puts up, at most what it holds; both sides see the amount. A new amount undoes both confirms.</summary>
        void TradeCash(Session s, sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER req)
        {
            Trade t;
            if (!trades.TryGetValue(s, out t)) return;
            if (req.iCandy < 0 || req.iCandy > s.Selected.Taros)
            {
                Send(s, FE2CL_REP_PC_TRADE_CASH_REGISTER_FAIL, new sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_FAIL { iID_Request = s.Selected.Id, iID_From = req.iID_From, iID_To = req.iID_To, iErrorCode = 1 });
                return;
            }
            t.Taros[s] = req.iCandy;
            t.Confirmed.Clear();
            var succ = new sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC { iID_Request = s.Selected.Id, iID_From = req.iID_From, iID_To = req.iID_To, iCandy = req.iCandy };
            Send(s, FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC, succ);
            Send(t.Other(s), FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC, succ);
        }

        /// <summary>
        /// An item of the side's bag put up in a trade slot: it leaves the bag (what is left of a stack stays), both sides
        /// see it. An item the bag does not hold in that slot is refused. Only general items and chests (types 7 and 9, whose
        /// slot cnTrade sets to what is left) come as a count; other items carry none (EquipPopup registers equipment with
        /// option 0) and go up as the bag holds them.
        /// </summary>
        void TradeItem(Session s, sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER req)
        {
            Trade t;
            if (!trades.TryGetValue(s, out t)) return;
            Character c = s.Selected;
            sItemTrade item = req.Item;
            int slot = item.iInvenNum;
            bool stack = Stacked(item.iType);
            if (slot < 0 || slot >= InvenSlots || c.Inven[slot].iID != item.iID || c.Inven[slot].iType != item.iType || stack && (item.iOpt <= 0 || item.iOpt > c.Inven[slot].iOpt))
            {
                Send(s, FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL, new sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL { iID_Request = c.Id, iID_From = req.iID_From, iID_To = req.iID_To, iErrorCode = 1 });
                return;
            }
            if (!stack) item.iOpt = c.Inven[slot].iOpt;
            c.Inven[slot].iOpt -= item.iOpt;
            if (c.Inven[slot].iOpt == 0) c.Inven[slot] = new sItemBase();
            t.Items[s].Add(item);
            t.Confirmed.Clear();
            var succ = new sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC
            {
                iID_Request = c.Id, iID_From = req.iID_From, iID_To = req.iID_To, TradeItem = item,
                InvenItem = new sItemTrade { iType = item.iType, iID = c.Inven[slot].iID, iOpt = c.Inven[slot].iOpt, iInvenNum = slot },
            };
            Send(s, FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC, succ);
            Send(t.Other(s), FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC, succ);
        }

        /// <summary>
        /// A side's confirm, seen by both. When both have confirmed the exchange is made: the taros change hands, each
        /// side's items go to free slots of the other's bag, and each gets its new taros and the items it received.
        /// </summary>
        void TradeConfirm(Session s, sP_CL2FE_REQ_PC_TRADE_CONFIRM req)
        {
            Trade t;
            if (!trades.TryGetValue(s, out t)) return;
            t.Confirmed.Add(s);
            var confirm = new sP_FE2CL_REP_PC_TRADE_CONFIRM { iID_Request = s.Selected.Id, iID_From = req.iID_From, iID_To = req.iID_To };
            Send(s, FE2CL_REP_PC_TRADE_CONFIRM, confirm);
            Send(t.Other(s), FE2CL_REP_PC_TRADE_CONFIRM, confirm);
            if (t.Confirmed.Count < 2) return;
            trades.Remove(t.From);
            trades.Remove(t.To);
            foreach (Session side in new[] { t.From, t.To })
                side.Selected.Taros += t.Taros[t.Other(side)] - t.Taros[side];
            foreach (Session side in new[] { t.From, t.To })
            {
                Character c = side.Selected;
                var received = new sItemTrade[12];
                List<sItemTrade> given = t.Items[t.Other(side)];
                for (int i = 0, slot = 0; i < given.Count && i < received.Length; i++)
                {
                    while (slot < InvenSlots && c.Inven[slot].iID != 0) slot++;
                    if (slot == InvenSlots) break;
                    c.Inven[slot] = new sItemBase { iType = given[i].iType, iID = given[i].iID, iOpt = given[i].iOpt };
                    received[i] = given[i];
                    received[i].iInvenNum = slot;
                }
                Send(side, FE2CL_REP_PC_TRADE_CONFIRM_SUCC, new sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC
                {
                    iID_Request = s.Selected.Id, iID_From = t.From.Selected.Id, iID_To = t.To.Selected.Id,
                    Item = received, iCandy = c.Taros, ItemStay = new sItemTrade[12],
                });
            }
        }

        /// <summary>A side leaves the trade: its items go back to its bag and both learn of it.</summary>
        void TradeConfirmCancel(Session s, sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL req)
        {
            Trade t;
            if (!trades.TryGetValue(s, out t)) return;
            trades.Remove(t.From);
            trades.Remove(t.To);
            foreach (Session side in new[] { t.From, t.To })
                foreach (sItemTrade item in t.Items[side]) BackToBag(side.Selected, item);
            var cancel = new sP_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL { iID_Request = s.Selected.Id, iID_From = req.iID_From, iID_To = req.iID_To };
            Send(t.From, FE2CL_REP_PC_TRADE_CONFIRM_CANCEL, cancel);
            Send(t.To, FE2CL_REP_PC_TRADE_CONFIRM_CANCEL, cancel);
        }

        /// <summary>An offered item back in the bag slot it came from, onto what is left of its stack; the slot as it is now.</summary>
        static sItemBase BackToBag(Character c, sItemTrade item)
        {
            sItemBase[] bag = c.Inven;
            bag[item.iInvenNum] = new sItemBase { iType = item.iType, iID = item.iID, iOpt = bag[item.iInvenNum].iOpt + item.iOpt };
            return bag[item.iInvenNum];
        }

        const uint CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER = 0x1300002B;   // cnTrade.ReceiveUnregits
        const uint FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC = 0x3100004E, FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_FAIL = 0x3100004F;   // cnTrade

        /// <summary>
        /// An item taken back out of the side's offer, named by its trade slot (the client puts the slot type where the
        /// item's type goes): it goes back to the bag, both sides see it leave the offer, and a confirm is undone.
        /// </summary>
        void TradeUnregister(Session s, sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER req)
        {
            Trade t;
            if (!trades.TryGetValue(s, out t)) return;
            Character c = s.Selected;
            int i = t.Items[s].FindIndex(it => it.iSlotNum == req.Item.iSlotNum);
            if (i < 0)
            {
                Send(s, FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_FAIL, new sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_FAIL { iID_Request = c.Id, iID_From = req.iID_From, iID_To = req.iID_To, iErrorCode = 1 });
                return;
            }
            sItemTrade item = t.Items[s][i];
            t.Items[s].RemoveAt(i);
            t.Confirmed.Clear();
            sItemBase now = BackToBag(c, item);
            var succ = new sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC
            {
                iID_Request = c.Id, iID_From = req.iID_From, iID_To = req.iID_To, TradeItem = item,
                InvenItem = new sItemTrade { iType = now.iType, iID = now.iID, iOpt = now.iOpt, iInvenNum = item.iInvenNum },
            };
            Send(s, FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC, succ);
            Send(t.Other(s), FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC, succ);
        }
    }
}
