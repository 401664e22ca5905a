using System.Collections.Generic;

/// <summary>
/// Known limited-drop items: the server reports a 7-day use count and cap
/// per item; the inventory tile draws a ribbon with it (WEEKLY used/max).
/// Items are keyed by item-type + item-id.
/// </summary>
public static class WeeklyLimitManager
{
	static readonly Dictionary<int, int> used = new Dictionary<int, int>();
	static readonly Dictionary<int, int> max = new Dictionary<int, int>();

	/// <summary>Start of the server-reported 7-day window.</summary>
	static int weekStart = 0;

	static int Key(int iItemType, int iItemID)
	{
		// Type takes the high bits and the id only its low 20 bits, so ids that share those 20
		// bits collide within one type.
		return (iItemType << 20) | (iItemID & 0xFFFFF);
	}

	/// <summary>
	/// Replaces the whole map - a pushed update is the full truth, not a
	/// delta.
	/// </summary>
	public static void SeedFromInfo(int iWeekStart, sWeeklyLimit[] limits)
	{
		// Cleared before the null check, so a null list empties every limit while still recording
		// the week start.
		used.Clear();
		max.Clear();
		weekStart = iWeekStart;
		if (limits == null)
			return;
		for (int i = 0; i < limits.Length; i++)
		{
			int key = Key(limits[i].iItemType, limits[i].iItemID);
			used[key] = limits[i].iUsed;
			max[key] = limits[i].iMax;
		}
	}

	/// <summary>
	/// Start of the server 7-day window the seed describes (0 until first
	/// seed).
	/// </summary>
	public static int WeekStart { get { return weekStart; } }

	public static bool HasLimit(int iItemType, int iItemID)
	{
		return max.ContainsKey(Key(iItemType, iItemID));
	}

	public static int GetUsed(int iItemType, int iItemID)
	{
		int v;
		if (!used.TryGetValue(Key(iItemType, iItemID), out v))
			return 0;
		return v;
	}

	public static int GetMax(int iItemType, int iItemID)
	{
		int v;
		if (!max.TryGetValue(Key(iItemType, iItemID), out v))
			return 0;
		return v;
	}

	/// <summary>True when the use count has reached or exceeded the cap.</summary>
	public static bool IsUsedUp(int iItemType, int iItemID)
	{
		if (!HasLimit(iItemType, iItemID))
			return false;
		// A missing used count reads as 0, so an item with max 0 reports as used up right away.
		return GetUsed(iItemType, iItemID) >= GetMax(iItemType, iItemID);
	}

	/// <summary>Ribbon text, e.g. "WEEKLY 3/5".</summary>
	public static string GetLabel(int iItemType, int iItemID)
	{
		return "WEEKLY " + GetUsed(iItemType, iItemID) + "/" + GetMax(iItemType, iItemID);
	}

	/// <summary>
	/// Green while more than half the week's uses are left, yellow above a
	/// quarter, red below that or when none remain.
	/// </summary>
	public static UnityEngine.Color GetColor(int iItemType, int iItemID)
	{
		if (!HasLimit(iItemType, iItemID))
			return UnityEngine.Color.white;
		int limit = GetMax(iItemType, iItemID);
		int left = limit - GetUsed(iItemType, iItemID);
		// A cap of zero or less is shown red, which also avoids dividing by zero below.
		if (left <= 0 || limit <= 0)
			return new UnityEngine.Color(1f, 0.25f, 0.25f, 1f);
		// Example: 5 max, 3 used gives 0.4, yellow; exactly 0.5 is also yellow, because the test
		// is strict.
		float fraction = (float)left / (float)limit;
		if (fraction > 0.5f)
			return new UnityEngine.Color(0.35f, 1f, 0.35f, 1f);
		if (fraction > 0.25f)
			return new UnityEngine.Color(1f, 0.9f, 0.2f, 1f);
		return new UnityEngine.Color(1f, 0.25f, 0.25f, 1f);
	}
}
