// Player stalls: set up with a store opener from the bag, stocked with bag items at a price, opened for sale as an
// avatar of its own at the owner's place (the listed items leave the bag; every player in the shard, the owner
// included, sees it in the open store state), browsed and bought from by the others, managed by its owner (the
// listings left, the sold ones and the earnings; a listing taken back, the stall closed); every sale is kept for the
// price hints.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_STREETSTALL_REQ_READY = 0x13000091, CL2FE_STREETSTALL_REQ_CANCEL = 0x13000092;             // cnStore
        const uint CL2FE_STREETSTALL_REQ_REGIST_ITEM = 0x13000093, CL2FE_STREETSTALL_REQ_UNREGIST_ITEM = 0x13000094;
        const uint CL2FE_STREETSTALL_REQ_SALE_START = 0x13000095, CL2FE_STREETSTALL_REQ_ITEM_LIST = 0x13000096;
        const uint CL2FE_STREETSTALL_REQ_ITEM_BUY = 0x13000097, CL2FE_REQ_STREETSTALL_SET_TITLE = 0x130000BB;
        const uint FE2CL_STREETSTALL_READY_SUCC = 0x31000107, FE2CL_STREETSTALL_READY_FAIL = 0x31000108;             // cnStore.ReceivePacket
        const uint FE2CL_STREETSTALL_CANCEL_SUCC = 0x31000109, FE2CL_STREETSTALL_REGIST_ITEM_SUCC = 0x3100010B;
        const uint FE2CL_STREETSTALL_REGIST_ITEM_FAIL = 0x3100010C, FE2CL_STREETSTALL_UNREGIST_ITEM_SUCC = 0x3100010D;
        const uint FE2CL_STREETSTALL_SALE_START_SUCC = 0x3100010F, FE2CL_STREETSTALL_SALE_START_FAIL = 0x31000110;
        const uint FE2CL_STREETSTALL_ITEM_LIST = 0x31000111, FE2CL_STREETSTALL_ITEM_LIST_FAIL = 0x31000112;
        const uint FE2CL_STREETSTALL_BUY_SUCC_BUYER = 0x31000113, FE2CL_STREETSTALL_BUY_SUCC_SELLER = 0x31000114;
        const uint FE2CL_STREETSTALL_BUY_FAIL = 0x31000115, FE2CL_STREETSTALL_INFO = 0x31000158;                     // GameFrame.ReceivePacket
        const uint FE2CL_STREETSTALL_CANCEL_FAIL = 0x3100010A, FE2CL_STREETSTALL_UNREGIST_ITEM_FAIL = 0x3100010E;   // cnStore.ReceivePacket
        const uint CL2FE_REQ_STREETSTALL_PRICE_HINT = 0x130000BD;   // StallManager.RequestPriceHint
        const uint FE2CL_STREETSTALL_PRICE_HINT = 0x3100015D;       // GameFrame.ReceivePacket: StallManager.ApplyPriceHint
        const uint FE2CL_PC_STATE_CHANGE = 0x3100007A;              // GameFrame.ReceivePacket: Status.SetStreetStore
        const sbyte StoreOpenState = 7, StoreNoneState = 0;         // Status.SetStreetStore: the sign's open state, none
        const int StallListings = 10;
        /// <summary>The seconds a stall sells for once opened, as the stall info counts them down.</summary>
        const int StallSeconds = 3600;
        /// <summary>Panel_UserStore.SetListItem: list numbers from 100 up are the sold history.</summary>
        const int SoldListNum = 100;
        const int ChestItem = 9;    // InventoryManagerScript.sItemType.eItemType_Chest: a stack, as a general item

        /// <summary>The stalls set up or selling, by their owner; a selling one stays when its owner leaves.</summary>
        readonly Dictionary<Character, Stall> stalls = new Dictionary<Character, Stall>();
        /// <summary>Every listing sold from a stall, with what it brought: the price hints' record.</summary>
        readonly List<sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC> stallSales = new List<sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC>();

        /// <summary>A store opener (a general item) in the named bag slot sets up a stall not yet selling.</summary>
        void StallReady(Session s, sP_CL2FE_PC_STREETSTALL_REQ_READY req)
        {
            int slot = req.iStreetStallItemInvenSlotNum;
            int error = stalls.ContainsKey(s.Selected) ? 3 : trades.ContainsKey(s) ? 2 : slot < 0 || slot >= InvenSlots || s.Selected.Inven[slot].iType != 7 ? 5 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_READY_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_READY_FAIL { iErrorCode = error });
                return;
            }
            stalls[s.Selected] = new Stall { Owner = s.Selected, OpenerSlot = slot };
            Send(s, FE2CL_STREETSTALL_READY_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC { iStreetStallItemInvenSlotNum = slot, iItemListCountMax = StallListings });
        }

        /// <summary>
        /// The owner takes the stall down: one being set up named by the owner's id (the setup left), a selling one by
        /// the stall's (STOP SELLING). A selling stall's listings left come back to the bag; every player learns the
        /// stall closed, its sign goes (a window browsing it closes) and its avatar leaves.
        /// </summary>
        void StallCancel(Session s, sP_CL2FE_PC_STREETSTALL_REQ_CANCEL req)
        {
            Stall stall;
            if (!stalls.TryGetValue(s.Selected, out stall) || req.iPC_ID != (stall.Open ? stall.Avatar.iID : s.Selected.Id))
            {
                Send(s, FE2CL_STREETSTALL_CANCEL_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_CANCEL_FAIL { iErrorCode = 1 });
                return;
            }
            foreach (int listNum in stall.Listings.Keys.ToList())
                if (stall.Open && !TakeBack(s, stall, listNum))
                {
                    Send(s, FE2CL_STREETSTALL_CANCEL_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_CANCEL_FAIL { iErrorCode = 7 });
                    return;
                }
            stalls.Remove(s.Selected);
            Send(s, FE2CL_STREETSTALL_CANCEL_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_CANCEL_SUCC());
            if (!stall.Open) return;
            stall.Open = false;
            StallInfo(stall);
            csSocketData gone = AroundDel(stall.Avatar.iID);
            foreach (Session w in world)
            {
                Send(w, FE2CL_PC_STATE_CHANGE, new sP_FE2CL_PC_STATE_CHANGE { iPC_ID = stall.Avatar.iID, iState = StoreNoneState });
                Send(w, gone);
            }
        }

        /// <summary>A stall still being set up goes when its owner leaves the shard; a selling one stays.</summary>
        void DropStallSetup(Character owner)
        {
            Stall stall;
            if (stalls.TryGetValue(owner, out stall) && !stall.Open) stalls.Remove(owner);
        }

        /// <summary>
        /// A listing of a selling stall back in its owner's bag: in its own slot when that is empty or holds the rest of
        /// its stack, else in a free one; the client gets the slot. False, and the listing stays, when the bag is full.
        /// </summary>
        bool TakeBack(Session s, Stall stall, int listNum)
        {
            sItemBase item = stall.Listings[listNum].Item;
            sItemBase[] bag = s.Selected.Inven;
            int slot = stall.Listings[listNum].iItemInvenSlotNum;
            if (bag[slot].iID != 0 && !(Stacked(item.iType) && bag[slot].iType == item.iType && bag[slot].iID == item.iID)) slot = Array.FindIndex(bag, b => b.iID == 0);
            if (slot < 0) return false;
            if (bag[slot].iID != 0) item.iOpt += bag[slot].iOpt;
            stall.Listings.Remove(listNum);
            Give(s, slot, item);
            return true;
        }

        /// <summary>A general item or a chest is a stack, its iOpt the count (GumPopup asks such a listing's count first).</summary>
        static bool Stacked(int type)
        {
            return type == GeneralItem || type == ChestItem;
        }

        /// <summary>
        /// A bag item listed at a price in a free list number of a stall not yet selling; it stays in the bag until bought.
        /// A slot that does not hold it, a slot listed already or a price of nothing is refused.
        /// </summary>
        void StallRegist(Session s, sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM req)
        {
            Stall stall;
            int slot = req.iItemInvenSlotNum;
            sItemBase[] bag = s.Selected.Inven;
            int error = !stalls.TryGetValue(s.Selected, out stall) ? 1 : stall.Open ? 12 : req.iItemListNum < 0 || req.iItemListNum >= StallListings || stall.Listings.ContainsKey(req.iItemListNum) ? 15
                : slot < 0 || slot >= InvenSlots || slot == stall.OpenerSlot || bag[slot].iType != req.Item.iType || bag[slot].iID != req.Item.iID || req.Item.iOpt <= 0 || req.Item.iOpt > bag[slot].iOpt || req.iPrice <= 0
                    || new List<sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC>(stall.Listings.Values).Exists(l => l.iItemInvenSlotNum == slot) ? 16 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_REGIST_ITEM_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_FAIL { iErrorCode = error });
                return;
            }
            var listing = new sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC { iItemListNum = req.iItemListNum, iItemInvenSlotNum = slot, Item = req.Item, iPrice = req.iPrice };
            stall.Listings[req.iItemListNum] = listing;
            Send(s, FE2CL_STREETSTALL_REGIST_ITEM_SUCC, listing);
        }

        /// <summary>A listing taken off; one of a selling stall (from its owner's MANAGE MY STORE) comes back to the bag.</summary>
        void StallUnregist(Session s, sP_CL2FE_PC_STREETSTALL_REQ_UNREGIST_ITEM req)
        {
            Stall stall;
            int error = !stalls.TryGetValue(s.Selected, out stall) || !stall.Listings.ContainsKey(req.iItemListNum) ? 1 : stall.Open && !TakeBack(s, stall, req.iItemListNum) ? 7 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_UNREGIST_ITEM_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_FAIL { iErrorCode = error });
                return;
            }
            stall.Listings.Remove(req.iItemListNum);
            Send(s, FE2CL_STREETSTALL_UNREGIST_ITEM_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC { iItemListNum = req.iItemListNum });
            if (stall.Open) StallInfo(stall);
        }

        void StallTitle(Session s, sP_CL2FE_REQ_STREETSTALL_SET_TITLE req)
        {
            Stall stall;
            if (stalls.TryGetValue(s.Selected, out stall)) stall.Title = req.szTitle ?? "";
        }

        /// <summary>
        /// A stocked stall opens: one store opener is used up, the listed items leave the bag (refused when the bag no
        /// longer holds one), and the stall stands as its own avatar at the owner's place, in the open store state, for
        /// every player in the shard.
        /// </summary>
        void StallSaleStart(Session s, sP_CL2FE_PC_STREETSTALL_REQ_SALE_START req)
        {
            Stall stall;
            Character c = s.Selected;
            sItemBase[] bag = c.Inven;
            int error = !stalls.TryGetValue(c, out stall) ? 1 : stall.Open ? 3 : req.iStreetStallItemInvenSlotNum != stall.OpenerSlot || bag[stall.OpenerSlot].iOpt <= 0 ? 5 : stall.Listings.Count == 0 ? 9
                : stall.Listings.Values.Any(l => bag[l.iItemInvenSlotNum].iType != l.Item.iType || bag[l.iItemInvenSlotNum].iID != l.Item.iID || bag[l.iItemInvenSlotNum].iOpt < l.Item.iOpt) ? 8 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_SALE_START_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_SALE_START_FAIL { iErrorCode = error });
                return;
            }
            if (--bag[stall.OpenerSlot].iOpt == 0) bag[stall.OpenerSlot] = new sItemBase();
            foreach (var l in stall.Listings.Values)
                if (!Stacked(l.Item.iType) || (bag[l.iItemInvenSlotNum].iOpt -= l.Item.iOpt) == 0) bag[l.iItemInvenSlotNum] = new sItemBase();
            stall.Open = true;
            stall.OpenedAt = DateTime.UtcNow;
            stall.Avatar = Appearance(c);
            stall.Avatar.iID = nextId++;
            stall.Avatar.iPCState = StoreOpenState;
            Send(s, FE2CL_STREETSTALL_SALE_START_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC { iStreetStallItemInvenSlotNum = stall.OpenerSlot, OpenItem = bag[stall.OpenerSlot] });
            foreach (Session w in world) Send(w, FE2CL_PC_NEW, new sP_FE2CL_PC_NEW { PCAppearanceData = stall.Avatar });
            StallInfo(stall);
        }

        sP_FE2CL_STREETSTALL_INFO Info(Stall stall)
        {
            return new sP_FE2CL_STREETSTALL_INFO
            {
                iStallPC_ID = stall.Avatar.iID, iOwnerPC_ID = stall.Owner.Id, iState = stall.Open ? 0 : 1, iSecondsLeft = Math.Max(0, StallSeconds - (int)(DateTime.UtcNow - stall.OpenedAt).TotalSeconds), iEarnings = stall.Sold.Sum(l => l.iPrice),
                iItemCount = stall.Listings.Count, iOwnerOnline = InWorld(stall.Owner.Id) != null ? 1 : 0, szTitle = stall.Title,
            };
        }

        /// <summary>The stall's state (0 selling, 1 closed), listings left and earnings to every player in the shard.</summary>
        void StallInfo(Stall stall)
        {
            foreach (Session w in world) Send(w, FE2CL_STREETSTALL_INFO, Info(stall));
        }

        /// <summary>A player entering the shard sees the stalls selling there, its own among them.</summary>
        void SendOpenStalls(Session s)
        {
            foreach (Stall open in stalls.Values)
                if (open.Open)
                {
                    Send(s, FE2CL_PC_NEW, new sP_FE2CL_PC_NEW { PCAppearanceData = open.Avatar });
                    Send(s, FE2CL_STREETSTALL_INFO, Info(open));
                }
        }

        /// <summary>The selling stall whose avatar has the id, or null.</summary>
        Stall OpenStall(int id)
        {
            return stalls.Values.FirstOrDefault(st => st.Open && st.Avatar.iID == id);
        }

        /// <summary>What a selling stall offers: the header, then one entry per listing; its owner also gets the listings sold.</summary>
        void StallItemList(Session s, sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST req)
        {
            Stall stall = OpenStall(req.iStreetStallPC_ID);
            if (stall == null)
            {
                Send(s, FE2CL_STREETSTALL_ITEM_LIST_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST_FAIL { iErrorCode = 2 });
                return;
            }
            var rows = stall.Listings.Values.Select(l => new sCNStreetStall_ItemInfo_for_Client { iListNum = l.iItemListNum, Item = l.Item, iPrice = l.iPrice }).ToList();
            if (s.Selected == stall.Owner)
                rows.AddRange(stall.Sold.Select((l, i) => new sCNStreetStall_ItemInfo_for_Client { iListNum = SoldListNum + i, Item = l.Item, iPrice = l.iPrice }));
            int head = Marshal.SizeOf(typeof(sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST)), size = Marshal.SizeOf(typeof(sCNStreetStall_ItemInfo_for_Client));
            var packet = new csSocketData();
            packet.InitPacket(head + size * rows.Count, FE2CL_STREETSTALL_ITEM_LIST);
            Put(packet, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST { iStreetStallPC_ID = req.iStreetStallPC_ID, iItemListCount = rows.Count }, 0);
            for (int i = 0; i < rows.Count; i++) Put(packet, rows[i], head + size * i);
            Send(s, packet);
        }

        /// <summary>
        /// A buy from another player's selling stall: the price moves from the buyer's taros to the seller's (in the
        /// shard or not), the listed item to the buyer's free slot; the sale joins the stall's sold listings and
        /// earnings and the price hints' record. The buyer and the seller in the shard get their new taros and slot, and
        /// every player the stall's new info.
        /// </summary>
        void StallBuy(Session s, sP_CL2FE_PC_STREETSTALL_REQ_ITEM_BUY req)
        {
            Stall stall = OpenStall(req.iStreetStallPC_ID);
            sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC l = default(sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC);
            int to = req.iEmptyInvenSlotNum;
            int error = stall == null ? 2 : stall.Owner == s.Selected ? 3 : !stall.Listings.TryGetValue(req.iItemListNum, out l) ? 5
                : s.Selected.Taros < l.iPrice ? 6 : to < 0 || to >= InvenSlots || s.Selected.Inven[to].iID != 0 ? 7 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_BUY_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_FAIL { iErrorCode = error });
                return;
            }
            Character seller = stall.Owner;
            stall.Listings.Remove(req.iItemListNum);
            stall.Sold.Add(l);
            stallSales.Add(l);
            s.Selected.Inven[to] = l.Item;
            s.Selected.Taros -= l.iPrice;
            seller.Taros += l.iPrice;
            Send(s, FE2CL_STREETSTALL_BUY_SUCC_BUYER, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_BUYER
            {
                iStreetStallPC_ID = req.iStreetStallPC_ID, iPC_Candy = s.Selected.Taros, iPC_ItemInvenSlotNum = to, PC_Item = l.Item, iItemListNum = l.iItemListNum,
            });
            Session owner = InWorld(seller.Id);
            if (owner != null)
                Send(owner, FE2CL_STREETSTALL_BUY_SUCC_SELLER, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_SELLER
                {
                    iBuyerPC_ID = s.Selected.Id, iStreetStallPC_Candy = seller.Taros, iStreetStallPC_ItemInvenSlotNum = l.iItemInvenSlotNum,
                    StreetStallPC_Item = seller.Inven[l.iItemInvenSlotNum], iItemListNum = l.iItemListNum,
                });
            StallInfo(stall);
        }

        /// <summary>
        /// The record of stall sales of one item (its type and id, and for an item not stacked its enchant, the low half
        /// of its iOpt, as GumPopup asks): the average price a piece, how many sales, and the most one sale brought.
        /// </summary>
        void StallPriceHint(Session s, sP_CL2FE_REQ_STREETSTALL_PRICE_HINT req)
        {
            var sales = stallSales.FindAll(l => l.Item.iType == req.iItemType && l.Item.iID == req.iItemID && (Stacked(l.Item.iType) ? 0 : l.Item.iOpt & 0xFFFF) == req.iEnchant);
            long pieces = sales.Sum(l => Stacked(l.Item.iType) ? (long)l.Item.iOpt : 1), total = sales.Sum(l => (long)l.iPrice);
            Send(s, FE2CL_STREETSTALL_PRICE_HINT, new sP_FE2CL_STREETSTALL_PRICE_HINT
            {
                iItemType = req.iItemType, iItemID = req.iItemID, iEnchant = req.iEnchant,
                iUnitPrice = pieces == 0 ? 0 : (int)(total / pieces), iSampleCount = sales.Count, iMaxPrice = sales.Count == 0 ? 0 : sales.Max(l => l.iPrice),
            });
        }
    }
}
