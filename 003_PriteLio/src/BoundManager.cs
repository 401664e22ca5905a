using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Soulbound tracking for equipped, bag and bank items.
///
/// The server seeds the bound slots in full (one combined slot list), and
/// a small set of item types counts as bound wherever it sits.
///
/// Three slot spaces, three sets. Bags, equipment and bank each own a
/// separate key space, so a bag-slot 3 entry must never mark equip slot 3.
/// Everything keys purely on slot NUMBER within its space.
/// </summary>
public static class BoundManager
{
	/// <summary>iSlotNum boundary between equipment slots and bag slots.</summary>
	const int AEQUIP_COUNT = 12;

	/// <summary>Bag slot capacity (InventoryManager.AInvenCount).</summary>
	const int AINVEN_COUNT = 50;

	/// <summary>Shown instead of the generic quest-reward message, which makes no sense for a drag.</summary>
	public const string MSG = "This item is bound to your character. It cannot be traded, mailed or sold.";

	/// <summary>Bank-specific message.</summary>
	public const string MSG_BANK = "This item is bound to your character and cannot be put in the shared bank.";

	/// <summary>
	/// Keys are slot numbers local to each space; the bool value is never read, only key presence
	/// counts.
	/// </summary>
	static readonly Dictionary<int, bool> boundBag = new Dictionary<int, bool>();
	static readonly Dictionary<int, bool> boundEquip = new Dictionary<int, bool>();
	static readonly Dictionary<int, bool> boundBank = new Dictionary<int, bool>();

	/// <summary>
	/// Identity check - the item IS bound, whatever slot it lands in.
	///
	/// Used where the caller already has a type and id in hand rather than a
	/// grid slot.
	/// </summary>
	public static bool IsBoundItemId(int itemType, int itemId)
	{
		// Gift bags of type 9 that are always bound.
		if (itemType == 9
			&& (itemId == 2262 || itemId == 2264 || itemId == 2266 || itemId == 2268 || itemId == 2269))
			return true;
		// Bank-barred items also count as bound everywhere, so any change to that rule changes
		// trade and sell refusal too.
		if (IsBankableBoundItem(itemType, itemId))
			return true;
		// Pure type+id rule for type 7, id 161.
		if (itemType == 7 && itemId == 161)
			return true;
		return false;
	}

	/// <summary>
	/// This exact set of type+id pairs is the current rule: the items
	/// keep normal use/equip behaviour, but never enter the shared bank.
	/// </summary>
	public static bool IsBankableBoundItem(int itemType, int itemId)
	{
		return itemType == 10 && itemId == 80;
	}

	/// <summary>
	/// Flagged by slot alone - the seeded list's case.
	/// </summary>
	public static bool IsFlaggedBag(int bagSlot)
	{
		return boundBag.ContainsKey(bagSlot);
	}

	public static bool IsFlaggedEquip(int equipSlot)
	{
		return boundEquip.ContainsKey(equipSlot);
	}

	public static bool IsFlaggedBank(int bankSlot)
	{
		return boundBank.ContainsKey(bankSlot);
	}

	/// <summary>
	/// Bag-grid check - covers both the flag list and the type rule, so a
	/// new item landing in a slot the seed never covered is still refused.
	/// </summary>
	public static bool IsBoundBag(int bagSlot, int itemType, int itemId)
	{
		return IsFlaggedBag(bagSlot) || IsBoundItemId(itemType, itemId);
	}

	/// <summary>
	/// Inventory-slot check keyed on the slot's TYPE plus number.
	/// </summary>
	public static bool IsBound(Models.PlayerInventoryItem item)
	{
		if (item == null || item.iID <= 0)
			return false;
		// By type+id first: catches items the flag list never mentions,
		// wherever they sit.
		if (IsBoundItemId((int)item.ItemType, item.iID))
			return true;
		// Slot type 3 is handled as bank; any other unknown type falls back to the bag set rather
		// than reporting unbound.
		switch (item.iSlotType)
		{
			case (int)Models.SlotType.EQUIPMENT: return IsFlaggedEquip(item.SlotID);
			case (int)Models.SlotType.INVENTORY: return IsFlaggedBag(item.SlotID);
			case 3: return IsFlaggedBank(item.SlotID); // bank
			default: return IsFlaggedBag(item.SlotID);
		}
	}

	/// <summary>
	/// Replaces all three sets from a full listing: the first 12 numbers are
	/// equipment, the next 50 bags, the rest bank.
	/// </summary>
	public static void SeedFromInfo(int[] slots)
	{
		// All three sets are cleared before the null check, so a null list leaves nothing bound by
		// slot.
		boundBag.Clear();
		boundEquip.Clear();
		boundBank.Clear();
		if (slots != null)
			for (int i = 0; i < slots.Length; i++)
			{
				int s = slots[i];
				// Negative entries are skipped so they never land in the equipment set as a
				// negative key.
				if (s < 0)
					continue; // -1 sentinel: empty listing
				// Example: 5 marks equip slot 5, 20 marks bag slot 8 (20-12), 70 marks bank slot 8
				// (70-62).
				if (s < AEQUIP_COUNT)
					boundEquip[s] = true;
				else if (s < AEQUIP_COUNT + AINVEN_COUNT)
					boundBag[s - AEQUIP_COUNT] = true;
				else
					boundBank[s - AEQUIP_COUNT - AINVEN_COUNT] = true;
			}

		Logger.Log("ItemBound: seeded " + boundBag.Count + " bag + " + boundEquip.Count + " equip + " + boundBank.Count + " bank bound slots");
	}

	public static void Clear()
	{
		boundBag.Clear();
		boundEquip.Clear();
		boundBank.Clear();
	}

	public static void Refuse()
	{
		cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", MSG);
	}

	// HUD badge drawn on bound slots. Art is loaded from the custom
	// FFRGui/Common/itembound.png; a 1x1 white fallback keeps the call
	// harmless until it lands.
	/// <summary>Scaled down to sit unobtrusively on the slot.</summary>
	const float BADGE_SIZE = 16f;
	static GUIStyle badgeStyle;
	static bool badgePlaceholder;
	static bool badgeReady;

	public static void EnsureBadge()
	{
		if (badgeReady)
			return;
		// Set before loading so a missing texture is probed only once, not on every draw.
		badgeReady = true;

		Texture2D tex = AssetLoadHandler.LoadCustomIfExists(
			"FFRGui/Common/itembound.png",
			typeof(Texture2D)) as Texture2D;
		badgePlaceholder = (tex == null);

		// No art yet: debug marker that also proves the badge plumbing
		// works at all. hideFlags keeps it out of the scene and unsaved.
		if (tex == null)
		{
			tex = new Texture2D(1, 1);
			tex.SetPixel(0, 0, Color.white);
			tex.Apply();
			// The placeholder is created at runtime; hideFlags keeps it out of the scene and
			// unsaved.
			tex.hideFlags = HideFlags.HideAndDontSave;
		}

		badgeStyle = new GUIStyle();
		badgeStyle.normal.background = tex;
	}

	public static void DrawBadge(Rect slotRect)
	{
		EnsureBadge();

		// Badge sits 2px in from the slot's bottom-left corner at a fixed 16px, whatever the slot
		// size.
		Rect r = new Rect(slotRect.x + 2f, slotRect.yMax - BADGE_SIZE - 2f, BADGE_SIZE, BADGE_SIZE);
		Color oldColor = GUI.color;
		if (badgePlaceholder)
			GUI.color = new Color(0.72f, 0.45f, 1f, 0.95f);
		GUI.Label(r, GUIContent.none, badgeStyle);
		// GUI.color is global IMGUI state; restoring it keeps later widgets from inheriting the
		// tint.
		GUI.color = oldColor;
	}

	public static void DrawBadgeBag(Rect slotRect, int bagSlot, int itemType, int itemId)
	{
		if (!IsBoundBag(bagSlot, itemType, itemId))
			return;

		DrawBadge(slotRect);
	}

	public static void DrawBadgeEquip(Rect slotRect, int equipSlot, int itemType, int itemId)
	{
		if (!IsFlaggedEquip(equipSlot) && !IsBoundItemId(itemType, itemId))
			return;

		DrawBadge(slotRect);
	}

	/// <summary>Bank grid: flag list plus the type rule, like bags.</summary>
	public static void DrawBadgeBank(Rect slotRect, int bankSlot, int itemType, int itemId)
	{
		if (!IsFlaggedBank(bankSlot) && !IsBoundItemId(itemType, itemId))
			return;

		DrawBadge(slotRect);
	}
}
