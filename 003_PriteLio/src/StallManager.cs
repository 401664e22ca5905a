using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Keeps every street stall's state as the server last described it,
/// answers "is this the player's own stall, and when does it run out", and
/// caches price hints per item.
/// </summary>
public static class StallManager
{
    public const int STATE_OPEN   = 0;
    public const int STATE_CLOSED = 1;

    /// <summary>
    /// One stall as the server last described it. Between updates the
    /// client counts the time left down locally from when it last heard from
    /// the server.
    /// </summary>
    public class StallInfo
    {
        public int StallID;
        public int OwnerID;
        public int State;
        public int SecondsLeft;    // as sent
        public int Earnings;
        public int ItemCount;
        public bool OwnerOnline;
        public string Title = "";

        // when SecondsLeft arrived, so RemainingSeconds can count backwards
        // between updates instead of asking the server again
        public float StampedAt;

        public bool IsOpen { get { return State == STATE_OPEN; } }

        /// <summary>True when the local player owns this stall.</summary>
        public bool IsMine
        {
            // A zero local id, before login, matches no stall even if an owner id is 0.
            get { return Cached.localID != 0 && OwnerID == Cached.localID; }
        }

        /// <summary>Seconds until it closes, minus whatever has elapsed
        /// since the server last said so - so the timer counts DOWN between
        /// updates. 0 when closed or run out.</summary>
        public int RemainingSeconds
        {
            get
            {
                if (State != STATE_OPEN) return 0;
                // Truncated to whole seconds; 59.9 s elapsed subtracts 59.
                int elapsed = (int)(Time.time - StampedAt);
                int left = SecondsLeft - elapsed;
                return left > 0 ? left : 0;
            }
        }
    }

    /// <summary>Every stall heard of, by the stall's PC id.</summary>
    static Dictionary<int, StallInfo> stalls = new Dictionary<int, StallInfo>();

    /// <summary>A price hint for one item, keyed by type/id/enchant folded
    /// into one number. An answer with no samples is cached too, so an item
    /// nobody has sold is asked about once and not every time a page is
    /// drawn.</summary>
    public class PriceHint
    {
        public int UnitPrice;
        public int Samples;
        public int MaxPrice;

        /// <summary>True when it is worth suggesting something.</summary>
        public bool HasPrice { get { return Samples > 0 && UnitPrice > 0; } }
    }

    static Dictionary<long, PriceHint> priceHints = new Dictionary<long, PriceHint>();
    static Dictionary<long, bool> pendingHints = new Dictionary<long, bool>();

    /// <summary>
    /// Type above bit 40, id in bits 20 to 39, enchant in the low 20 bits; an id of 2^20 or more
    /// overlaps the type bits.
    /// </summary>
    static long HintKey(int itemType, int itemID, int enchant)
    {
        return ((long)itemType << 40) | ((long)itemID << 20) | (enchant & 0xFFFFF);
    }


    /// <summary>
    /// Records what the server sent about one stall and, if the stall's
    /// avatar is loaded, puts the sign on it and attaches the idle upkeep.
    /// </summary>
    public static void Apply(sP_FE2CL_STREETSTALL_INFO info)
    {
        StallInfo stall;
        // An existing entry is updated in place, so references held elsewhere see the new values.
        if (!stalls.TryGetValue(info.iStallPC_ID, out stall))
        {
            stall = new StallInfo();
            stalls[info.iStallPC_ID] = stall;
        }

        stall.StallID = info.iStallPC_ID;
        stall.OwnerID = info.iOwnerPC_ID;
        stall.State = info.iState;
        stall.SecondsLeft = info.iSecondsLeft;
        stall.Earnings = info.iEarnings;
        stall.ItemCount = info.iItemCount;
        stall.OwnerOnline = info.iOwnerOnline != 0;
        stall.Title = info.szTitle == null ? "" : info.szTitle;

        // starts the local countdown from THIS message
        stall.StampedAt = Time.time;

        // draw the sign on the avatar that is there now, found by the
        // stall's PC id
        Transform av = UserContainer.SearchPlayer(info.iStallPC_ID);
        if (av != null)
        {
            PrintName printName =
                (PrintName)av.GetComponent(typeof(PrintName));

            if (printName != null)
            {
                printName.SetStallSign(stall);
            }
            // Attach is safe to repeat; it adds the component only once per avatar.
            cnStallIdle.Attach(av.gameObject);
        }
    }

    /// <summary>The stall with this id, or null.</summary>
    public static StallInfo Get(int stallID)
    {
        StallInfo s;
        return stalls.TryGetValue(stallID, out s) ? s : null;
    }

    /// <summary>True when a stall with this id is known.</summary>
    public static bool IsStall(int stallID)
    {
        return stalls.ContainsKey(stallID);
    }

    /// <summary>The local player's own stall, or null.</summary>
    public static StallInfo MyStall()
    {
        foreach (StallInfo s in stalls.Values)
            if (s.IsMine) return s;
        return null;
    }

    /// <summary>Drop a stall that no longer exists.</summary>
    public static void Forget(int stallID)
    {
        stalls.Remove(stallID);
    }

    /// <summary>Forgets all stalls and price hints.</summary>
    public static void Clear()
    {
        stalls.Clear();
        priceHints.Clear();
        // Pending keys must go too, or hints asked before the clear would never be asked again.
        pendingHints.Clear();
    }

    /// <summary>
    /// One request per item, however many windows look at it - a panel is
    /// drawn anew each frame while it is open and every listing on a page
    /// shows the hint. Asks at most once per item until the answer comes
    /// back, and not again once it has.
    /// </summary>
    public static void RequestPriceHint(int itemType, int itemID, int enchant)
    {
        if (itemID <= 0) return;
        // Negative enchant is folded to 0, the same way ApplyPriceHint and GetPriceHint fold it,
        // so all three use one key.
        if (enchant < 0) enchant = 0;
        long key = HintKey(itemType, itemID, enchant);
        if (priceHints.ContainsKey(key) || pendingHints.ContainsKey(key)) return;
        pendingHints[key] = true;

        sP_CL2FE_REQ_STREETSTALL_PRICE_HINT req = new sP_CL2FE_REQ_STREETSTALL_PRICE_HINT();
        req.iItemType = itemType;
        req.iItemID = itemID;
        req.iEnchant = enchant;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_STREETSTALL_PRICE_HINT)), 0x130000BD, req);
    }

    /// <returns>The stored hint, or null while it is still being asked for.</returns>
    public static PriceHint GetPriceHint(int itemType, int itemID, int enchant)
    {
        if (enchant < 0) enchant = 0;
        PriceHint hint;
        return priceHints.TryGetValue(HintKey(itemType, itemID, enchant), out hint) ? hint : null;
    }

    public static void ApplyPriceHint(sP_FE2CL_STREETSTALL_PRICE_HINT info)
    {
        PriceHint hint = new PriceHint();
        hint.UnitPrice = info.iUnitPrice;
        hint.Samples = info.iSampleCount;
        hint.MaxPrice = info.iMaxPrice;
        long key = HintKey(info.iItemType, info.iItemID, info.iEnchant < 0 ? 0 : info.iEnchant);
        priceHints[key] = hint;
        // A reply is stored even if it was never requested, and it clears a pending request for
        // the same key.
        pendingHints.Remove(key);
    }

    /// <summary>Stall time left as text: hours and minutes for an hour or
    /// more, minutes below that, "&lt;1m" for the last minute, and the
    /// "Closed" text for a closed or unknown stall.</summary>
    public static string FormatRemaining(StallInfo info)
    {
        if (info == null || !info.IsOpen) return TextManager.GetStr("Closed");
        // 3725 s is 62 minutes: "1h 2m"; 59 s is "<1m".
        int minutes = info.RemainingSeconds / 60;
        if (minutes >= 60)
            return (minutes / 60) + "h " + (minutes % 60) + "m";
        if (minutes > 0) return minutes + "m";
        return "<1m";
    }
}
