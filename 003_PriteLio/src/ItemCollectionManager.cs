/*
 * Keeps a client-side record of which items are registered in the item collection, keyed by item
 * type and ID. Register and Unregister only validate and send a request packet; the record itself
 * changes only when ApplyRegisterSucc, ApplyUnregisterSucc or SeedFromInfo are called with the
 * server's results. The group helpers rescan the collection table on each call and combine it with
 * the record to report halfway and completion notices and to compute the health bonus. All state
 * is static and shared, and Clear empties it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CustomXDT.Tables;

public static class ItemCollectionManager
{
    private const int PKT_REGISTER = 318767278;
    private const int PKT_UNREGISTER = 318767279;

    /// <summary>
    /// Confirmed registrations, keyed by Key(type, id); values come from server confirmations or
    /// the seed list, and IsRegistered, GroupRegistered and GetCurrentHealthBonus all read from
    /// here.
    /// </summary>
    private static readonly Dictionary<long, sItemBase> registered = new Dictionary<long, sItemBase>();

    /// <summary>
    /// Puts the type in the high 32 bits and the ID in the low 32; casting iID to uint stops a
    /// negative ID from sign-extending over the type bits. For example, type 2 and ID 5 give
    /// 0x0000000200000005.
    /// </summary>
    private static long Key(int itemType, int iID)
    {
        return ((long)itemType << 32) | (uint)iID;
    }

    private static ItemCollectionTableScript GetTable()
    {
        return (ItemCollectionTableScript)TableContainer.GetTable(41);
    }

    /// <summary>
    /// Scans the table linearly on each call and returns false when the table or its collection
    /// rows are missing.
    /// </summary>
    public static bool IsCollectable(int itemType, int iID)
    {
        ItemCollectionTableScript t = GetTable();
        if (t == null || t.m_pCollectionData == null) return false;
        for (int i = 0; i < t.m_pCollectionData.Length; i++)
        {
            ItemCollectionElement e = t.m_pCollectionData[i];
            if (e.m_iItemType == itemType && e.m_iItemID == iID) return true;
        }
        return false;
    }

    public static bool IsCollectable(Models.PlayerInventoryItem item)
    {
        if (item == null) return false;
        return IsCollectable((int)item.ItemType, item.iID);
    }

    public static bool IsRegistered(int itemType, int iID)
    {
        return registered.ContainsKey(Key(itemType, iID));
    }

    public static bool IsRegistered(Models.PlayerInventoryItem item)
    {
        if (item == null) return false;
        return IsRegistered((int)item.ItemType, item.iID);
    }

    /// <summary>
    /// A true result only means the request was sent, not that the item is registered yet. A
    /// non-collectable item logs a warning; an item that is already registered or whose slot type
    /// is not 1 is rejected without any message.
    /// </summary>
    public static bool Register(Models.PlayerInventoryItem item)
    {
        if (item == null) return false;
        int itemType = (int)item.ItemType;
        int iID = item.iID;

        if (!IsCollectable(itemType, iID))
        {
            Logger.LogWarning("ItemCollection: item not collectable, type=" + itemType + " id=" + iID);
            return false;
        }
        if (IsRegistered(itemType, iID)) return false;

        if (item.iSlotType != 1) return false;

        if (LockManager.IsLocked(item.SlotID))
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", "This item is locked. Unlock it first.");
            return false;
        }
        // Bound items are passed to BoundManager.Refuse and are not sent.
        if (BoundManager.IsBound(item)) { BoundManager.Refuse(); return false; }

        sP_CL2FE_REQ_ITEM_COLLECTION_REGISTER pkt = new sP_CL2FE_REQ_ITEM_COLLECTION_REGISTER();
        pkt.iSlotNum = item.SlotID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_COLLECTION_REGISTER)), PKT_REGISTER, pkt);
        Logger.Log("ItemCollection: register request slot=" + item.SlotID + " type=" + itemType + " id=" + iID);
        return true;
    }

    public static bool Unregister(int itemType, int iID)
    {
        // Checks only the local record; unlike Register, it makes no lock or bound checks before
        // sending.
        if (!IsRegistered(itemType, iID)) return false;

        sP_CL2FE_REQ_ITEM_COLLECTION_UNREGISTER pkt = new sP_CL2FE_REQ_ITEM_COLLECTION_UNREGISTER();
        pkt.iItemType = itemType;
        pkt.iItemID = iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_COLLECTION_UNREGISTER)), PKT_UNREGISTER, pkt);
        Logger.Log("ItemCollection: unregister request type=" + itemType + " id=" + iID);
        return true;
    }

    public static bool Unregister(Models.PlayerInventoryItem item)
    {
        if (item == null) return false;
        return Unregister((int)item.ItemType, item.iID);
    }

    /// <summary>
    /// Stores or overwrites the confirmed entry first, so the group counts below already include
    /// this item.
    /// </summary>
    public static void ApplyRegisterSucc(int slotNum, sItemBase item)
    {
        registered[Key(item.iType, item.iID)] = item;
        Logger.Log("ItemCollection: register confirmed slot=" + slotNum + " type=" + item.iType + " id=" + item.iID + " opt=" + item.iOpt);
        Notice("Successfully registered into collection.");

        int group = GroupOfItem(item.iType, item.iID);
        if (group >= 0)
        {
            int total = GroupTotal(group);
            if (total > 0)
            {
                int registeredCount = GroupRegistered(group);
                // The count before this registration is one less, because the item was just added
                // above.
                int wasRegisteredBefore = registeredCount - 1;
                string catTitle = GroupName(group);

                // Completion is tested first, so only one notice fires. With a group of 4 items,
                // the 2nd registration gives 2*2>=4 and 1*2<4, which is halfway, and the 4th gives
                // completion. With 5 items, halfway comes at the 3rd (6>=5, 4<5).
                if (registeredCount >= total && wasRegisteredBefore < total)
                    Notice("You completed " + catTitle + " collection");
                else if (registeredCount * 2 >= total && wasRegisteredBefore * 2 < total)
                    Notice("You're halfway completed " + catTitle + " collection");
            }
        }
    }

    /// <summary>
    /// Does nothing when no map-name display instance exists.
    /// </summary>
    private static void Notice(string msg)
    {
        if (cnDisplayMapName.Instance() != null)
            cnDisplayMapName.Instance().NoticeMsg(msg);
    }

    /// <summary>
    /// Returns the group of the first matching row, or -1 when the item is not in the table.
    /// </summary>
    private static int GroupOfItem(int itemType, int iID)
    {
        ItemCollectionTableScript t = GetTable();
        if (t == null || t.m_pCollectionData == null) return -1;
        for (int i = 0; i < t.m_pCollectionData.Length; i++)
        {
            ItemCollectionElement e = t.m_pCollectionData[i];
            if (e.m_iItemType == itemType && e.m_iItemID == iID) return e.m_iCategoryGroup;
        }
        return -1;
    }

    /// <summary>
    /// Counts rows rather than distinct items; 0 when the table is missing, and the caller skips
    /// notices in that case.
    /// </summary>
    private static int GroupTotal(int group)
    {
        ItemCollectionTableScript t = GetTable();
        if (t == null || t.m_pCollectionData == null) return 0;
        int count = 0;
        for (int i = 0; i < t.m_pCollectionData.Length; i++)
            if (t.m_pCollectionData[i].m_iCategoryGroup == group) count++;
        return count;
    }

    private static int GroupRegistered(int group)
    {
        ItemCollectionTableScript t = GetTable();
        if (t == null || t.m_pCollectionData == null) return 0;
        int count = 0;
        for (int i = 0; i < t.m_pCollectionData.Length; i++)
        {
            ItemCollectionElement e = t.m_pCollectionData[i];
            if (e.m_iCategoryGroup == group && IsRegistered(e.m_iItemType, e.m_iItemID)) count++;
        }
        return count;
    }

    /// <summary>
    /// Uses the first category with a matching group; an empty string when none matches.
    /// </summary>
    private static string GroupName(int group)
    {
        ItemCollectionTableScript t = GetTable();
        if (t == null || t.m_pCategoryData == null) return "";
        for (int i = 0; i < t.m_pCategoryData.Length; i++)
            if (t.m_pCategoryData[i].m_iCategoryGroup == group)
                return t.m_pCategoryData[i].m_strCategoryName;
        return "";
    }

    public static void ApplyUnregisterSucc(int slotNum, sItemBase item)
    {
        registered.Remove(Key(item.iType, item.iID));
        Logger.Log("ItemCollection: unregister confirmed slot=" + slotNum + " type=" + item.iType + " id=" + item.iID);
    }

    /// <summary>
    /// Replaces the whole record with the server list; null leaves it empty, and a repeated type/ID
    /// keeps the last entry.
    /// </summary>
    public static void SeedFromInfo(sItemBase[] items)
    {
        registered.Clear();
        if (items == null) return;
        for (int i = 0; i < items.Length; i++)
            registered[Key(items[i].iType, items[i].iID)] = items[i];
        Logger.Log("ItemCollection: seeded " + registered.Count + " registered items from server");
    }

    /// <summary>
    /// Counts distinct type/ID pairs, so repeated table rows count once; it is recomputed on every
    /// read.
    /// </summary>
    public static int TotalCollectable
    {
        get
        {
            ItemCollectionTableScript t = GetTable();
            if (t == null || t.m_pCollectionData == null) return 0;
            Dictionary<long, bool> seen = new Dictionary<long, bool>();
            for (int i = 0; i < t.m_pCollectionData.Length; i++)
            {
                ItemCollectionElement e = t.m_pCollectionData[i];
                seen[Key(e.m_iItemType, e.m_iItemID)] = true;
            }
            return seen.Count;
        }
    }

    public static int RegisteredCount { get { return registered.Count; } }

    /// <summary>
    /// Registered entries over distinct collectable pairs; for example, 3 of 12 gives 0.25. Returns
    /// 0 when the table is empty or missing.
    /// </summary>
    public static float CollectionRate
    {
        get
        {
            int total = TotalCollectable;
            if (total <= 0) return 0f;
            return (float)RegisteredCount / (float)total;
        }
    }

    /// <summary>
    /// For each category, gives the full m_iHealth when every row is registered, or half with
    /// integer division when at least half are. For example, health 25 with 3 of 5 registered gives
    /// 6&gt;=5, so 12 is added.
    /// </summary>
    public static int GetCurrentHealthBonus()
    {
        ItemCollectionTableScript t = GetTable();
        if (t == null || t.m_pCategoryData == null || t.m_pCollectionData == null) return 0;

        int total = 0;
        for (int ci = 0; ci < t.m_pCategoryData.Length; ci++)
        {
            ItemCollectionCategoryElement cat = t.m_pCategoryData[ci];
            int groupTotal = 0, groupRegistered = 0;
            for (int i = 0; i < t.m_pCollectionData.Length; i++)
            {
                ItemCollectionElement e = t.m_pCollectionData[i];
                if (e.m_iCategoryGroup != cat.m_iCategoryGroup) continue;
                groupTotal++;
                if (IsRegistered(e.m_iItemType, e.m_iItemID)) groupRegistered++;
            }
            // Categories with no collection rows add nothing.
            if (groupTotal <= 0) continue;
            if (groupRegistered >= groupTotal) total += cat.m_iHealth;
            else if (groupRegistered * 2 >= groupTotal) total += cat.m_iHealth / 2;
        }
        return total;
    }

    public static void Clear()
    {
        registered.Clear();
    }
}
