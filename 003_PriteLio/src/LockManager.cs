using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Three client-side locked-state mirrors: bags, equipment and the bank.
///
/// Bags own the toggle and the packet sent to the server. Equipment and
/// bank keep a separate key space - equip slot 0 must not light bag
/// slot 0. All three are reseeded from one combined server slot list.
/// The item grids draw the badge whenever a set holds its slot.
/// </summary>
public static class LockManager
{
	/// <summary>iSlotNum boundary between equipment slots and bag slots.</summary>
	const int AEQUIP_COUNT = 12;

	/// <summary>Bag slot capacity (InventoryManager.AInvenCount).</summary>
	const int AINVEN_COUNT = 50;

	/// <summary>
	/// Packet id sent with every lock request; it has to match what the server expects.
	/// </summary>
	const int PKT_LOCK = 318767280;

	static readonly Dictionary<int, bool> lockedSlots = new Dictionary<int, bool>();
	static readonly Dictionary<int, bool> lockedEquip = new Dictionary<int, bool>();
	static readonly Dictionary<int, bool> lockedBank = new Dictionary<int, bool>();

	// Pop/fade animation per slot (bag slots, equip slots 1000+, bank slots
	// 2000+): eased scale on add, fade+swell on remove.
	const float POP_DUR = 0.22f;
	const float OUT_DUR = 0.25f;
	class BadgeAnim { public float start; public bool removing; }
	/// <summary>
	/// One table for all three spaces; the key offsets in BagKey, EquipKey and BankKey keep the
	/// entries apart.
	/// </summary>
	static readonly Dictionary<int, BadgeAnim> anims = new Dictionary<int, BadgeAnim>();

	static GUIStyle badgeStyle;
	static bool badgePlaceholder;
	static bool badgeReady;

	public static bool IsLocked(int slot)
	{
		return lockedSlots.ContainsKey(slot);
	}

	public static bool IsLocked(Models.PlayerInventoryItem item)
	{
		if (item == null || item.iSlotType != 1)
			return false;
		return IsLocked(item.SlotID);
	}

	public static bool IsEquipLocked(int equipSlot)
	{
		return lockedEquip.ContainsKey(equipSlot);
	}

	public static bool IsBankLocked(int bankSlot)
	{
		return lockedBank.ContainsKey(bankSlot);
	}

	/// <summary>
	/// Item types 0..6 plus the Vehicle type can be locked; every other
	/// type cannot.
	/// </summary>
	public static bool IsLockableType(InventoryManagerScript.sItemType type)
	{
		int id = (int)type;
		return (id >= 0 && id <= 6)
			|| type == InventoryManagerScript.sItemType.eItemType_Vehicle;
	}

	/// <summary>
	/// Idempotent: a call that would not change the state does nothing.
	/// </summary>
	public static void SetLock(int slot, bool locked)
	{
		// Negative slots are ignored: no state change, no animation, no packet.
		if (slot < 0)
			return;

		// Returning early here also means no packet goes out for a redundant request.
		if (IsLocked(slot) == locked)
			return; // already set - not a state change

		if (locked)
			lockedSlots[slot] = true;
		else
			lockedSlots.Remove(slot);

		// !locked means an unlock starts the fade-out and a lock starts the pop-in.
		StartAnim(BagKey(slot), !locked);

		sP_CL2FE_REQ_ITEM_LOCK p = default(sP_CL2FE_REQ_ITEM_LOCK);
		p.iSlotNum = slot + AEQUIP_COUNT;
		p.iLock = locked ? 1 : 0;

		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_LOCK)), PKT_LOCK, p);
	}

	/// <summary>
	/// Right-click action. No confirm popup - a reversible, explicit bag
	/// action, unlike the one-way soulbound consequence.
	/// </summary>
	public static void ToggleLock(Models.PlayerInventoryItem item)
	{
		// Only inventory (bag) slot type 1 with a real item can be toggled; equipment and bank
		// locks come only from the server seed.
		if (item == null || item.iSlotType != 1 || item.iID <= 0)
			return;
		if (!IsLockableType(item.ItemType))
			return;

		SetLock(item.SlotID, !IsLocked(item.SlotID));
	}

	/// <summary>
	/// Reseed from the server's combined slot list: rebuilds bags,
	/// equipment, and bank bits. Rebuilt from scratch so a relog never
	/// keeps a past life's locks on stale slots.
	/// </summary>
	public static void SeedFromInfo(int[] slots)
	{
		Dictionary<int, bool> wantBag = new Dictionary<int, bool>();
		Dictionary<int, bool> wantEquip = new Dictionary<int, bool>();
		Dictionary<int, bool> wantBank = new Dictionary<int, bool>();
		if (slots != null)
			foreach (int s in slots)
			{
				// Unlike BoundManager, negative entries are not skipped and fall into the
				// equipment set.
				if (s < AEQUIP_COUNT)
					wantEquip[s] = true;
				else if (s < AEQUIP_COUNT + AINVEN_COUNT)
					wantBag[s - AEQUIP_COUNT] = true;
				else
					wantBank[s - AEQUIP_COUNT - AINVEN_COUNT] = true;
			}

		// Animate any difference between what we had and the authoritative
		// list.
		foreach (int slot in wantBag.Keys)
			if (!lockedSlots.ContainsKey(slot))
				StartAnim(BagKey(slot), false);
		// Diffs run before the sets are replaced, so each animation compares the old state with
		// the new one.
		foreach (int slot in lockedSlots.Keys)
			if (!wantBag.ContainsKey(slot))
				StartAnim(BagKey(slot), true);
		foreach (int slot in wantEquip.Keys)
			if (!lockedEquip.ContainsKey(slot))
				StartAnim(EquipKey(slot), false);
		foreach (int slot in lockedEquip.Keys)
			if (!wantEquip.ContainsKey(slot))
				StartAnim(EquipKey(slot), true);
		foreach (int slot in wantBank.Keys)
			if (!lockedBank.ContainsKey(slot))
				StartAnim(BankKey(slot), false);
		foreach (int slot in lockedBank.Keys)
			if (!wantBank.ContainsKey(slot))
				StartAnim(BankKey(slot), true);

		// Rebuilt in place rather than swapped, since the fields are readonly.
		lockedSlots.Clear();
		foreach (int slot in wantBag.Keys)
			lockedSlots[slot] = true;
		lockedEquip.Clear();
		foreach (int slot in wantEquip.Keys)
			lockedEquip[slot] = true;
		lockedBank.Clear();
		foreach (int slot in wantBank.Keys)
			lockedBank[slot] = true;

		Logger.Log("ItemLock: seeded " + lockedSlots.Count + " bag + " + lockedEquip.Count + " equip + " + lockedBank.Count + " bank locked slots");
	}

	public static void Clear()
	{
		lockedSlots.Clear();
		lockedEquip.Clear();
		lockedBank.Clear();
		anims.Clear();
	}

	// Keys: bags by raw slot, equip by 1000+, bank by 2000+ (distinct
	// spaces in one animation table).
	static int BagKey(int slot) { return slot; }
	static int EquipKey(int equipSlot) { return 1000 + equipSlot; }
	static int BankKey(int bankSlot) { return 2000 + bankSlot; }

	static void StartAnim(int key, bool removing)
	{
		BadgeAnim existing;
		// A same-direction animation still in progress is not restarted, so repeated seeds don't
		// make the badge stutter.
		if (anims.TryGetValue(key, out existing) && existing.removing == removing &&
			Time.realtimeSinceStartup - existing.start < (removing ? OUT_DUR : POP_DUR))
			return;

		BadgeAnim a = new BadgeAnim();
		a.start = Time.realtimeSinceStartup;
		a.removing = removing;
		anims[key] = a;
	}

	/// <summary>
	/// Gentle overshoot: grows past full size, then settles - reads as an
	/// elastic "pop" rather than a flat linear grow.
	/// </summary>
	static float EaseOutBack(float t)
	{
		float s = t - 1f;
		// Back-ease with overshoot 1.70158: t=0 gives 0, t=1 gives 1, and the curve goes above 1
		// in between.
		return 1f + 2.70158f * s * s * s + 1.70158f * s * s;
	}

	public static bool ShouldDrawBag(int slot)
	{
		return ShouldDrawKey(lockedSlots.ContainsKey(slot), BagKey(slot));
	}

	public static bool ShouldDrawEquip(int equipSlot)
	{
		return ShouldDrawKey(lockedEquip.ContainsKey(equipSlot), EquipKey(equipSlot));
	}

	public static bool ShouldDrawBank(int bankSlot)
	{
		return ShouldDrawKey(lockedBank.ContainsKey(bankSlot), BankKey(bankSlot));
	}

	static bool ShouldDrawKey(bool locked, int key)
	{
		if (locked)
			return true;

		BadgeAnim anim;
		if (anims.TryGetValue(key, out anim) && anim.removing)
		{
			if (Time.realtimeSinceStartup - anim.start < OUT_DUR)
				return true; // still fading/swelling out
			// Expired fade entries are removed here so the table doesn't grow with finished
			// animations.
			anims.Remove(key); // done - stop caring
		}

		return false;
	}

	/// <summary>
	/// Loads the custom lock badge art; falls back to a tinted placeholder.
	/// </summary>
	public static void EnsureBadge()
	{
		if (badgeReady)
			return;
		badgeReady = true;

		Texture2D tex = AssetLoader.LoadCustom("FFRGui/Common/itemlock.png", typeof(Texture2D), true, true) as Texture2D;

		badgePlaceholder = (tex == null);
		if (tex == null)
		{
			// Not art - just proves the plumbing draws at all.
			tex = new Texture2D(1, 1);
			tex.SetPixel(0, 0, Color.white);
			tex.Apply();
		}

		badgeStyle = new GUIStyle();
		badgeStyle.normal.background = tex;
	}

	/// <summary>
	/// Public so the bag, equipment and bank grids can each draw the badge.
	/// </summary>
	public static void DrawBadgeBag(Rect r, int slot) { DrawBadgeKey(r, BagKey(slot)); }
	public static void DrawBadgeEquip(Rect r, int equipSlot) { DrawBadgeKey(r, EquipKey(equipSlot)); }
	public static void DrawBadgeBank(Rect r, int bankSlot) { DrawBadgeKey(r, BankKey(bankSlot)); }

	static void DrawBadgeKey(Rect r, int key)
	{
		EnsureBadge();
		float scale = 1f;
		float alpha = 1f;

		BadgeAnim anim;
		if (anims.TryGetValue(key, out anim))
		{
			float elapsed = Time.realtimeSinceStartup - anim.start;
			if (anim.removing)
			{
				float t = elapsed / OUT_DUR;
				// Once the fade ends the badge is not drawn at all.
				if (t >= 1f) { anims.Remove(key); return; }
				scale = 1f + 0.45f * t;
				alpha = 1f - t;
			}
			else
			{
				float t = elapsed / POP_DUR;
				// Negative t is clamped to 0 in case the start time is later than now.
				if (t >= 1f) anims.Remove(key); else scale = EaseOutBack(t < 0f ? 0f : t);
			}
		}

		Rect d = r;
		if (scale != 1f)
		{
			float w = r.width * scale;
			float h = r.height * scale;
			// The scaled rect stays centred on the slot, so growing and shrinking don't shift it.
			d = new Rect(r.x + (r.width - w) * 0.5f, r.y + (r.height - h) * 0.5f, w, h);
		}

		Color old = GUI.color;
		if (badgePlaceholder)
			GUI.color = new Color(1f, 0.82f, 0.2f, 0.95f * alpha);
		else
			GUI.color = new Color(old.r, old.g, old.b, old.a * alpha);

		GUI.Label(d, GUIContent.none, badgeStyle);
		GUI.color = old;
	}
}
