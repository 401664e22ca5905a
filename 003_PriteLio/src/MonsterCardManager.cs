/*
 * Tracks kill counts and unlock flags for monster cards in two separate stores: the player's own
 * (states with Version) and an inspected set (inspectStates with InspectVersion). Server data
 * arrives through SeedFromInfo, ApplyKill and ApplyUnlockSucc, and each bumps the matching version
 * counter so readers can detect changes. CanUnlock checks local state and the inventory before a
 * caller uses SendUnlock, and the unlocked flag is set only when ApplyUnlockSucc runs. Stat
 * bonuses are summed over unlocked cards in MonsterCardTable. The file also caches monster icons
 * drawn over inventory slots, loading them synchronously first and falling back to a coroutine.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using CustomXDT.Tables;

public static class MonsterCardManager
{
    private const int PKT_UNLOCK = 318767283; // CL2FE_REQ_MONSTERCARD_UNLOCK
    private static readonly Dictionary<int, CardState> states = new Dictionary<int, CardState>();
    /// <summary>
    /// Incremented on every change to states, so UI code can compare it with a stored value to know
    /// when to refresh.
    /// </summary>
    public static int Version = 0;

    public static int GetKills(int cardId) { CardState s; return states.TryGetValue(cardId, out s) ? s.Kills : 0; }
    public static bool IsUnlocked(int cardId) { CardState s; return states.TryGetValue(cardId, out s) && s.Unlocked; }

    /// <summary>
    /// Kept apart from states so that seeding an inspected set never overwrites the player's own
    /// cards.
    /// </summary>
    private static readonly Dictionary<int, CardState> inspectStates = new Dictionary<int, CardState>();
    public static int InspectVersion = 0;
    public static int GetInspectKills(int cardId) { CardState s; return inspectStates.TryGetValue(cardId, out s) ? s.Kills : 0; }
    public static bool IsInspectUnlocked(int cardId) { CardState s; return inspectStates.TryGetValue(cardId, out s) && s.Unlocked; }
    /// <summary>
    /// Replaces the inspected set; null leaves it empty but still bumps InspectVersion.
    /// </summary>
    public static void SeedInspectFromInfo(sMonsterCardState[] entries)
    {
        inspectStates.Clear();
        if (entries != null)
            for (int i = 0; i < entries.Length; i++)
            {
                CardState s = new CardState();
                s.Kills = entries[i].iKills;
                s.Unlocked = entries[i].iUnlocked != 0;
                inspectStates[entries[i].iCardID] = s;
            }
        InspectVersion++;
        Logger.Log("MonsterCards: seeded " + inspectStates.Count + " inspect card states");
    }
    public static void ClearInspect() { inspectStates.Clear(); InspectVersion++; }

    /// <summary>
    /// Only inventory entries with slot type 1 match, the same slot check that
    /// ItemCollectionManager.Register applies.
    /// </summary>
    public static bool HasCardItem(MonsterCardElement card)
    {
        if (card == null || Cached.InventoryManagerScript == null) return false;
        List<Models.PlayerInventoryItem> inv = Cached.InventoryManagerScript.PlayerInventoryList;
        if (inv == null) return false;
        for (int i = 0; i < inv.Count; i++)
        {
            Models.PlayerInventoryItem it = inv[i];
            if (it != null && it.iSlotType == 1 && (int)it.ItemType == card.m_iItemType && it.iID == card.m_iItemID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// False when the card is already unlocked, the kills are below m_iKillsRequired, or the
    /// matching item is not held.
    /// </summary>
    public static bool CanUnlock(MonsterCardElement card)
    {
        if (card == null) return false;
        if (IsUnlocked(card.m_iCardID)) return false;
        if (GetKills(card.m_iCardID) < card.m_iKillsRequired) return false;
        return HasCardItem(card);
    }

    /// <summary>
    /// Sends without checking CanUnlock; callers are expected to check first.
    /// </summary>
    public static void SendUnlock(int cardId)
    {
        sP_CL2FE_REQ_MONSTERCARD_UNLOCK pkt = new sP_CL2FE_REQ_MONSTERCARD_UNLOCK();
        pkt.iCardID = cardId;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_MONSTERCARD_UNLOCK)), PKT_UNLOCK, pkt);
        Logger.Log("MonsterCards: unlock request card=" + cardId);
    }

    /// <summary>
    /// A card with no state yet gets a new entry with 0 kills.
    /// </summary>
    public static void ApplyUnlockSucc(int cardId)
    {
        CardState s;
        if (!states.TryGetValue(cardId, out s)) { s = new CardState(); states[cardId] = s; }
        s.Unlocked = true;
        Version++;
        MonsterCardElement real = MonsterCardTable.GetCard(cardId);
        string name = "Monster card";
        // Falls back to "Monster card" when the card or its NPC name string cannot be found.
        if (real != null) { StringTableElement n = GetNpcName(real.m_iNpcType); if (n != null) name = n.m_strName + " card"; }
        if (cnDisplayMapName.Instance() != null) cnDisplayMapName.Instance().NoticeMsg("You unlocked the " + name + "!");
    }

    /// <summary>
    /// Sets the count to the given total rather than adding to it.
    /// </summary>
    public static void ApplyKill(int cardId, int kills)
    {
        CardState s;
        if (!states.TryGetValue(cardId, out s)) { s = new CardState(); states[cardId] = s; }
        s.Kills = kills;
        Version++;
    }

    public static void SeedFromInfo(sMonsterCardState[] entries)
    {
        states.Clear();
        if (entries != null)
            for (int i = 0; i < entries.Length; i++)
            {
                CardState s = new CardState();
                s.Kills = entries[i].iKills;
                s.Unlocked = entries[i].iUnlocked != 0;
                states[entries[i].iCardID] = s;
            }
        Version++;
        Logger.Log("MonsterCards: seeded " + states.Count + " card states from server");
    }

    public static int GetHealthBonus()      { return SumStat(3); }
    public static int GetPointDamageBonus() { return SumStat(0); }
    public static int GetGroupDamageBonus() { return SumStat(1); }
    public static int GetDefenseBonus()     { return SumStat(2); }

    /// <summary>
    /// Each which value picks one stat: 0 point damage, 1 group damage, 2 defense, 3 health. Any
    /// other value adds nothing. Locked cards and null entries are skipped.
    /// </summary>
    private static int SumStat(int which)
    {
        int sum = 0;
        foreach (MonsterCardElement e in MonsterCardTable.Cards)
        {
            if (e == null || !IsUnlocked(e.m_iCardID)) continue;
            switch (which)
            {
                case 0: sum += e.m_iPointDamage;  break;
                case 1: sum += e.m_iGroupDamage;  break;
                case 2: sum += e.m_iDefense;      break;
                case 3: sum += e.m_iHealth;       break;
            }
        }
        return sum;
    }

    /// <summary>
    /// Items with no matching card cache null, so later lookups skip the table scan; failures at
    /// the NPC or icon step are not cached and are retried on each call.
    /// </summary>
    private static readonly Dictionary<int, Texture2D> mobIconCache = new Dictionary<int, Texture2D>();
    private static readonly Dictionary<Texture2D, GUIStyle> overlayStyleCache = new Dictionary<Texture2D, GUIStyle>();
    /// <summary>
    /// Marks keys with a coroutine in flight, so repeated draws do not start a second load.
    /// </summary>
    private static readonly Dictionary<int, bool> loadingIcons = new Dictionary<int, bool>();

    /// <summary>
    /// Combines type and ID into one int; for example, type 3 and ID 42 give 3000042.
    /// </summary>
    private static int CacheKey(int itemType, int itemId) { return itemType * 1000000 + itemId; }

    private static MonsterCardElement GetCardByItemId(int itemType, int itemId)
    {
        if (itemId <= 0) return null;
        foreach (MonsterCardElement e in MonsterCardTable.Cards)
            if (e != null && e.m_iItemType == itemType && e.m_iItemID == itemId) return e;
        return null;
    }

    public static Texture2D GetMobOverlayIcon(int itemType, int itemId)
    {
        int key = CacheKey(itemType, itemId);
        Texture2D cached; if (mobIconCache.TryGetValue(key, out cached)) return cached;

        MonsterCardElement card = GetCardByItemId(itemType, itemId);
        if (card == null) { mobIconCache[key] = null; return null; }
        NpcTableScript npcTable = (NpcTableScript)TableContainer.GetTable(10);
        if (npcTable == null) return null;
        NpcTableElement npc = (NpcTableElement)npcTable.GetAt(0, card.m_iNpcType);
        if (npc == null) return null;
        IconElement icon = (IconElement)npcTable.GetAt(3, npc.m_iIcon1);
        if (icon == null) return null;

        string iconName = AvatarUtil.GetIconName(icon);
        // Icons numbered 137 or higher load from the HNpc GUI path; the rest load from Icons/.
        string path = icon.m_iIconNumber >= 137 ? "FFRGui^Icons^HNpc^" + iconName + ".png" : "Icons/" + iconName + ".png";

        Texture2D direct = AssetLoader.Load(path, typeof(Texture), true, false, true) as Texture2D;
        if (direct != null) { mobIconCache[key] = direct; return direct; }

        // Returns null while the async load runs; once LoadIconAsync stores the texture, later
        // calls return it from the cache.
        if (!loadingIcons.ContainsKey(key) && Cached.MonoBehaviour != null)
        {
            loadingIcons[key] = true;
            Cached.MonoBehaviour.StartCoroutine(LoadIconAsync(key, path));
        }
        return null;
    }

    private static System.Collections.IEnumerator LoadIconAsync(int key, string path)
    {
        AssetLoader.ResultHolder rh = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad(path, typeof(Texture), rh);
        // Stores the result even when it is null, so a failed load is cached and not retried.
        mobIconCache[key] = rh.result as Texture2D;
        loadingIcons.Remove(key);
    }

    /// <summary>
    /// Draws the icon inset by 20% of the slot width on every side, and the height also uses that
    /// width-based inset; a 50x50 slot gets a 30x30 box at offset 10. Nothing is drawn while the
    /// icon is missing.
    /// </summary>
    public static void DrawMobOverlay(Rect slotRect, int itemType, int itemId)
    {
        Texture2D icon = GetMobOverlayIcon(itemType, itemId);
        float inset = slotRect.width * 0.2f;
        Rect target = new Rect(slotRect.x + inset, slotRect.y + inset, slotRect.width - inset * 2f, slotRect.height - inset * 2f);
        if (icon == null) return;
        GUIStyle style;
        // Builds one GUIStyle per texture and reuses it, rather than creating one on every GUI
        // pass.
        if (!overlayStyleCache.TryGetValue(icon, out style))
        {
            style = new GUIStyle();
            style.normal.background = icon;
            overlayStyleCache[icon] = style;
        }
        GUI.Label(target, GUIContent.none, style);
    }

    public static void DrawMobOverlay(Rect slotRect, Models.PlayerInventoryItem item)
    {
        if (item == null || item.iID <= 0) return;
        DrawMobOverlay(slotRect, (int)item.ItemType, item.iID);
    }

    private static StringTableElement GetNpcName(int npcType)
    {
        NpcTableScript t = (NpcTableScript)TableContainer.GetTable(10);
        if (t == null) return null;
        NpcTableElement n = (NpcTableElement)t.GetAt(0, npcType);
        if (n == null) return null;
        return (StringTableElement)t.GetAt(1, n.m_iNpcName);
    }

    /// <summary>
    /// Clears only the player's own states; ClearInspect handles the inspected set.
    /// </summary>
    public static void Clear() { states.Clear(); Version++; }

    /// <summary>
    /// CardState is a class, so changing the value from TryGetValue updates the stored entry in
    /// place.
    /// </summary>
    public class CardState { public int Kills; public bool Unlocked; }
}
