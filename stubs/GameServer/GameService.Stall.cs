// Player stalls: set up with a store opener from the bag, stocked with bag items at a price, opened for sale (every
// player in the shard learns of it), browsed and bought from by the others.
using System.Collections.Generic;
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
        const uint FE2CL_STREETSTALL_BUY_FAIL = 0x31000115, FE2CL_STREETSTALL_INFO = 0x31000158;                     // GameFrame.4
        const int StallListings = 10;

        /// <summary>The stalls set up or selling, by their owner's session.</summary>
        readonly Dictionary<Session, Stall> stalls = new Dictionary<Session, Stall>();

        /// <summary>A store opener (a general item) in the named bag slot sets up a stall not yet selling.</summary>
        void StallReady(Session s, sP_CL2FE_PC_STREETSTALL_REQ_READY req)
        {
            int slot = req.iStreetStallItemInvenSlotNum;
            int error = stalls.ContainsKey(s) ? 3 : trades.ContainsKey(s) ? 2 : slot < 0 || slot >= InvenSlots || s.Selected.Inven[slot].iType != 7 ? 5 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_READY_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_READY_FAIL { iErrorCode = error });
                return;
            }
            stalls[s] = new Stall { OpenerSlot = slot };
            Send(s, FE2CL_STREETSTALL_READY_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC { iStreetStallItemInvenSlotNum = slot, iItemListCountMax = StallListings });
        }

        /// <summary>The owner takes the stall down; the others learn it closed if it was selling.</summary>
        void StallCancel(Session s)
        {
            Stall stall;
            if (!stalls.TryGetValue(s, out stall)) return;
            stalls.Remove(s);
            Send(s, FE2CL_STREETSTALL_CANCEL_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_CANCEL_SUCC());
            if (stall.Open) StallInfo(s, stall, 1);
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
            int error = !stalls.TryGetValue(s, out stall) ? 1 : stall.Open ? 12 : req.iItemListNum < 0 || req.iItemListNum >= StallListings || stall.Listings.ContainsKey(req.iItemListNum) ? 15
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

        void StallUnregist(Session s, sP_CL2FE_PC_STREETSTALL_REQ_UNREGIST_ITEM req)
        {
            Stall stall;
            if (!stalls.TryGetValue(s, out stall) || stall.Open || !stall.Listings.Remove(req.iItemListNum)) return;
            Send(s, FE2CL_STREETSTALL_UNREGIST_ITEM_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC { iItemListNum = req.iItemListNum });
        }

        void StallTitle(Session s, sP_CL2FE_REQ_STREETSTALL_SET_TITLE req)
        {
            Stall stall;
            if (stalls.TryGetValue(s, out stall)) stall.Title = req.szTitle ?? "";
        }

        /// <summary>A stocked stall opens: one store opener is used up and every player in the shard learns the stall sells.</summary>
        void StallSaleStart(Session s, sP_CL2FE_PC_STREETSTALL_REQ_SALE_START req)
        {
            Stall stall;
            sItemBase[] bag = s.Selected.Inven;
            int error = !stalls.TryGetValue(s, out stall) ? 1 : stall.Open ? 3 : req.iStreetStallItemInvenSlotNum != stall.OpenerSlot || bag[stall.OpenerSlot].iOpt <= 0 ? 5 : stall.Listings.Count == 0 ? 9 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_SALE_START_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_SALE_START_FAIL { iErrorCode = error });
                return;
            }
            if (--bag[stall.OpenerSlot].iOpt == 0) bag[stall.OpenerSlot] = new sItemBase();
            stall.Open = true;
            Send(s, FE2CL_STREETSTALL_SALE_START_SUCC, new sP_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC { iStreetStallItemInvenSlotNum = stall.OpenerSlot, OpenItem = bag[stall.OpenerSlot] });
            StallInfo(s, stall, 0);
        }

        static sP_FE2CL_STREETSTALL_INFO Info(Session owner, Stall stall, int state)
        {
            return new sP_FE2CL_STREETSTALL_INFO
            {
                iStallPC_ID = owner.Selected.Id, iOwnerPC_ID = owner.Selected.Id, iState = state, iSecondsLeft = 3600,
                iItemCount = stall.Listings.Count, iOwnerOnline = 1, szTitle = stall.Title,
            };
        }

        /// <summary>The stall's state (0 selling, 1 closed) to every player in the shard.</summary>
        void StallInfo(Session owner, Stall stall, int state)
        {
            foreach (Session w in world) Send(w, FE2CL_STREETSTALL_INFO, Info(owner, stall, state));
        }

        /// <summary>A player entering the shard learns of the stalls selling there.</summary>
        void SendOpenStalls(Session s)
        {
            foreach (var open in stalls)
                if (open.Value.Open && world.Contains(open.Key)) Send(s, FE2CL_STREETSTALL_INFO, Info(open.Key, open.Value, 0));
        }

        /// <summary>What a selling stall offers: the header, then one entry per listing.</summary>
        void StallItemList(Session s, sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST req)
        {
            Session owner = InWorld(req.iStreetStallPC_ID);
            Stall stall;
            if (owner == null || !stalls.TryGetValue(owner, out stall) || !stall.Open)
            {
                Send(s, FE2CL_STREETSTALL_ITEM_LIST_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST_FAIL { iErrorCode = 2 });
                return;
            }
            int head = Marshal.SizeOf(typeof(sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST)), size = Marshal.SizeOf(typeof(sCNStreetStall_ItemInfo_for_Client));
            var packet = new csSocketData();
            packet.InitPacket(head + size * stall.Listings.Count, FE2CL_STREETSTALL_ITEM_LIST);
            Put(packet, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST { iStreetStallPC_ID = req.iStreetStallPC_ID, iItemListCount = stall.Listings.Count }, 0);
            int i = 0;
            foreach (var l in stall.Listings.Values)
                Put(packet, new sCNStreetStall_ItemInfo_for_Client { iListNum = l.iItemListNum, Item = l.Item, iPrice = l.iPrice }, head + size * i++);
            Send(s, packet);
        }

        /// <summary>
        /// A buy from another player's selling stall: the price moves from the buyer's taros to the seller's, the listed
        /// item from the seller's bag to the buyer's free slot; both sides get their new taros and slot.
        /// </summary>
        void StallBuy(Session s, sP_CL2FE_PC_STREETSTALL_REQ_ITEM_BUY req)
        {
            Session owner = InWorld(req.iStreetStallPC_ID);
            Stall stall = null;
            sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC l = default(sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC);
            int to = req.iEmptyInvenSlotNum;
            int error = owner == null || !stalls.TryGetValue(owner, out stall) || !stall.Open ? 2 : owner == s ? 3 : !stall.Listings.TryGetValue(req.iItemListNum, out l) ? 5
                : s.Selected.Taros < l.iPrice ? 6 : to < 0 || to >= InvenSlots || s.Selected.Inven[to].iID != 0 ? 7 : 0;
            if (error != 0)
            {
                Send(s, FE2CL_STREETSTALL_BUY_FAIL, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_FAIL { iErrorCode = error });
                return;
            }
            stall.Listings.Remove(req.iItemListNum);
            sItemBase[] sellerBag = owner.Selected.Inven;
            if ((sellerBag[l.iItemInvenSlotNum].iOpt -= l.Item.iOpt) <= 0) sellerBag[l.iItemInvenSlotNum] = new sItemBase();
            s.Selected.Inven[to] = l.Item;
            s.Selected.Taros -= l.iPrice;
            owner.Selected.Taros += l.iPrice;
            Send(s, FE2CL_STREETSTALL_BUY_SUCC_BUYER, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_BUYER
            {
                iStreetStallPC_ID = owner.Selected.Id, iPC_Candy = s.Selected.Taros, iPC_ItemInvenSlotNum = to, PC_Item = l.Item, iItemListNum = l.iItemListNum,
            });
            Send(owner, FE2CL_STREETSTALL_BUY_SUCC_SELLER, new sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_SELLER
            {
                iBuyerPC_ID = s.Selected.Id, iStreetStallPC_Candy = owner.Selected.Taros, iStreetStallPC_ItemInvenSlotNum = l.iItemInvenSlotNum,
                StreetStallPC_Item = sellerBag[l.iItemInvenSlotNum], iItemListNum = l.iItemListNum,
            });
        }
    }
}
