// Vendors: their goods come from the setting file; buying and selling change the inventory and
// taros the server keeps for the character.
using System;

namespace GameServer
{
    public partial class GameService
    {
        const int GeneralItem = 7;     // InventoryManagerScript.sItemType.eItemType_General: a stack, iOpt its count
        /// <summary>InventoryManagerScript's buy-back list: the last five sold, oldest first.</summary>
        const int BuyBackMax = 5;

        ServerSettings.VendorSetting Vendor(int id)
        {
            return settings.Vendors.Find(v => v.Id == id);
        }

        void VendorStart(Session s, sP_CL2FE_REQ_PC_VENDOR_START req)
        {
            // The client names the NPC by its table number (its type), as its vendor table lists the shop's NPC.
            Npc n = null;
            foreach (Npc each in npcs.Values) if (each.Data.iNPCType == req.iNPC_ID && each.VendorId == req.iVendorID) n = each;
            if (n == null || n.VendorId == 0 || Vendor(req.iVendorID) == null)
            {
                Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_START_FAIL, new sP_FE2CL_REP_PC_VENDOR_START_FAIL { iErrorCode = 1 });
                return;
            }
            Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_START_SUCC, new sP_FE2CL_REP_PC_VENDOR_START_SUCC { iNPC_ID = req.iNPC_ID, iVendorID = req.iVendorID });
        }

        void VendorTable(Session s, sP_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE req)
        {
            ServerSettings.VendorSetting vendor = Vendor(req.iVendorID);
            if (vendor == null)
            {
                Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_FAIL, new sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_FAIL { iErrorCode = 1 });
                return;
            }
            var table = new sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC { item = new sItemVendor[21] };
            for (int i = 0; i < vendor.Items.Count && i < table.item.Length; i++)
            {
                ServerSettings.VendorItem v = vendor.Items[i];
                table.item[i] = new sItemVendor
                {
                    iVendorID = vendor.Id,
                    fBuyCost = v.Price,
                    item = new sItemBase { iType = v.Type, iID = v.Id, iOpt = v.Opt, iTimeLimit = v.TimeLimit },
                    iSortNum = i,
                };
            }
            Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC, table);
        }

        /// <summary>
        /// The item the request names, at the vendor's price (times the count for a stack), into the
        /// free slot the client picked.
        /// </summary>
        void VendorBuy(Session s, sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY req)
        {
            Character c = s.Selected;
            ServerSettings.VendorSetting vendor = Vendor(req.iVendorID);
            ServerSettings.VendorItem goods = vendor == null ? null : vendor.Items.Find(v => v.Type == req.Item.iType && v.Id == req.Item.iID);
            int count = req.Item.iType == GeneralItem ? Math.Max(1, req.Item.iOpt) : 1;
            int error = 0;
            if (goods == null) error = 1;
            else if (req.iInvenSlotNum < 0 || req.iInvenSlotNum >= InvenSlots || c.Inven[req.iInvenSlotNum].iID != 0) error = 2;
            else if ((long)goods.Price * count > c.Taros) error = 3;
            if (error != 0)
            {
                Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_FAIL, new sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_FAIL { iErrorCode = error });
                return;
            }
            c.Taros -= goods.Price * count;
            c.Inven[req.iInvenSlotNum] = new sItemBase { iType = goods.Type, iID = goods.Id, iOpt = req.Item.iType == GeneralItem ? count : goods.Opt, iTimeLimit = goods.TimeLimit };
            Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC, new sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC { iCandy = c.Taros, iInvenSlotNum = req.iInvenSlotNum, Item = c.Inven[req.iInvenSlotNum] });
        }

        /// <summary>
        /// Sells the slot's item (part of a stack, for general items) at the sell price a vendor
        /// lists for it; an item no vendor deals in is refused.
        /// </summary>
        void VendorSell(Session s, sP_CL2FE_REQ_PC_VENDOR_ITEM_SELL req)
        {
            Character c = s.Selected;
            bool inSlot = req.iInvenSlotNum >= 0 && req.iInvenSlotNum < InvenSlots && c.Inven[req.iInvenSlotNum].iID != 0;
            sItemBase item = inSlot ? c.Inven[req.iInvenSlotNum] : default(sItemBase);
            ServerSettings.VendorItem goods = null;
            foreach (ServerSettings.VendorSetting v in settings.Vendors)
                goods = goods ?? v.Items.Find(g => g.Type == item.iType && g.Id == item.iID);
            int count = item.iType == GeneralItem ? req.iItemCnt : 1;
            if (!inSlot || goods == null || count < 1 || (item.iType == GeneralItem && count > item.iOpt))
            {
                Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL, new sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL { iErrorCode = inSlot ? 2 : 1 });
                return;
            }
            sItemBase sold = item, stay = item;
            if (item.iType == GeneralItem)
            {
                sold.iOpt = count;
                stay.iOpt -= count;
            }
            if (item.iType != GeneralItem || stay.iOpt == 0) stay = default(sItemBase);
            c.Inven[req.iInvenSlotNum] = stay;
            c.Taros += goods.SellPrice * count;
            if (c.Sold.Count == BuyBackMax) c.Sold.RemoveAt(0);
            c.Sold.Add(Tuple.Create(sold, goods.SellPrice * count));
            Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC, new sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC { iCandy = c.Taros, iInvenSlotNum = req.iInvenSlotNum, Item = sold, ItemStay = stay });
        }

        /// <summary>
        /// Buys back row iListID of the buy-back list, for the price the tab shows, into the free slot
        /// the client picked. The client counts the rows from 1 (the tab's SlotID + 1: Panel_Vendor, EquipPopup).
        /// </summary>
        void VendorBuyBack(Session s, sP_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY req)
        {
            Character c = s.Selected;
            int index = req.iListID - 1;
            Tuple<sItemBase, int> row = index >= 0 && index < c.Sold.Count ? c.Sold[index] : null;
            // The shop's buy-back tab shows what an item fetched times 1.25 (Panel_Vendor), and charges that.
            int price = row == null ? 0 : (int)(row.Item2 * 1.25f);
            if (row == null || row.Item1.iType != req.Item.iType || row.Item1.iID != req.Item.iID || price > c.Taros
                || req.iInvenSlotNum < 0 || req.iInvenSlotNum >= InvenSlots || c.Inven[req.iInvenSlotNum].iID != 0)
            {
                Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL, new sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL { iErrorCode = 1 });
                return;
            }
            c.Sold.RemoveAt(index);
            c.Taros -= price;
            c.Inven[req.iInvenSlotNum] = row.Item1;
            Send(s, (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC, new sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC { iCandy = c.Taros, iInvenSlotNum = req.iInvenSlotNum, Item = row.Item1 });
        }
    }
}
