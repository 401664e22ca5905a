/*
 * Holds the vendor sell selection as a map from inventory slot to a sell value captured at
 * selection time. TotalTaros sums those stored values without recomputing them. SetSelected admits
 * only items that pass CanSell. CanSell checks slot type, id, lock, bound state and item kind,
 * then looks the item up in a data table for its sellable flag.
 */
using System;
using System.Collections.Generic;
using Models;

public static class VendorSellManager
{
    private static readonly Dictionary<int, int> selected = new Dictionary<int, int>();

    public static int Count { get { return selected.Count; } }

    public static bool IsSelected(int slot)
    {
        return selected.ContainsKey(slot);
    }

    public static int TotalTaros()
    {
        int total = 0;
        // Uses the values stored when each slot was selected, so later stack changes are not
        // reflected.
        foreach (int val in selected.Values) total += val;
        return total;
    }

    public static void Clear()
    {
        selected.Clear();
    }

    public static List<int> SelectedSlots()
    {
        List<int> list = new List<int>(selected.Count);
        foreach (int slot in selected.Keys) list.Add(slot);
        return list;
    }

    public static int SellValue(PlayerInventoryItem item)
    {
        if (item == null) return 0;
        cnItemDisplayInfo info = new cnItemDisplayInfo();
        // iOpt is also passed to SetData for non-general items, where it is not used as a
        // multiplier.
        info.SetData((int)item.ItemType, item.iID, item.iOpt);
        int total = info.iItemSelePrice;   // per-unit sell price
        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
        {
            // For example, a unit price of 12 with iOpt 5 gives 60.
            total *= item.iOpt;            // stack size
        }
        return total;
    }

    private static bool IsSellAble(PlayerInventoryItem item)
    {
        int type = (int)item.ItemType;
        // One-result event; the table lookup writes the element into e[0].
        CnEvent e = new CnEvent(1, 1);
        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
        {
            CnEvent.SendEvent(e, AvatarUtil.ItemTypeToTableType(type), 0, item.iID);
            GeneralItemElement elem = (GeneralItemElement)e[0];
            // Only a flag of exactly 1 counts as sellable; a missing element means not sellable.
            return elem != null && elem.m_iSellAble == 1;
        }
        else
        {
            CnEvent.SendEvent(e, AvatarUtil.ItemTypeToTableType(type), 0, item.iID);
            ItemElement elem = (ItemElement)e[0];
            return elem != null && elem.m_iSellAble == 1;
        }
    }

    public static bool CanSell(PlayerInventoryItem item)
    {
        if (item == null || item.iSlotType != 1)
            return false;
        // The cheap checks come first, so the table lookups run only for candidates.
        if (item.iID <= 0) return false;
        if (LockManager.IsLocked(item.SlotID)) return false;
        if (BoundManager.IsBound(item)) return false;
        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest) return false;
        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_Quest) return false;
        if (!IsSellAble(item)) return false;
        // Items with a zero total value are rejected even if the table marks them sellable.
        return SellValue(item) > 0;
    }

    public static void SetSelected(PlayerInventoryItem item, bool sel)
    {
        if (item == null) return;
        if (sel)
        {
            // An already-selected slot keeps its original value instead of being re-priced.
            if (selected.ContainsKey(item.SlotID)) return;
            if (!CanSell(item)) return;
            selected[item.SlotID] = SellValue(item);
        }
        else
        {
            // Deselecting needs no checks; removing an absent slot does nothing.
            selected.Remove(item.SlotID);
        }
    }
}
