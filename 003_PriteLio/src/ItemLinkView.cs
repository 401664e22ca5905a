using System.Collections;
using Models;
using UnityEngine;

public class ItemLinkView
{
	public class LinkRect
	{
		public Rect rect;
		public Helpers.ItemLink.Span span;
	}

	/// <summary>
	/// Decompose display-char spans into one rect per visual line via
	/// GUIStyle.GetCursorPixelPosition.
	/// </summary>
	public static ArrayList BuildRects(GUIStyle style, float width, float height,
	                                   string text, ArrayList spans)
	{
		ArrayList result = new ArrayList();
		// Missing inputs or a non-positive width give an empty list, never null.
		if (style == null || spans == null || text == null || width <= 0f)
			return result;

		GUIContent content = new GUIContent(text);
		Rect box = new Rect(0f, 0f, width, height);
		float lineH = style.lineHeight;
		if (lineH <= 0f)
			lineH = 14f;

		for (int s = 0; s < spans.Count; s++) {
			Helpers.ItemLink.Span span = (Helpers.ItemLink.Span)spans[s];
			int from = span.start;
			int to = span.start + span.length;
			// Spans lying outside the current text, e.g. after the text changed, are skipped
			// rather than measured.
			if (from < 0 || to > text.Length)
				continue;

			// Any step DOWN in y means the previous char ended a visual line,
			// so that line's rect closes there and the next segment opens at
			// the next-line position.
			Vector2 segStart = style.GetCursorPixelPosition(box, content, from);
			Vector2 prev = segStart;
			for (int i = from + 1; i <= to; i++) {
				Vector2 cur = style.GetCursorPixelPosition(box, content, i);
				// The half-pixel tolerance keeps rounding in cursor positions from being read as a
				// line break.
				if (cur.y > prev.y + 0.5f) {
					Emit(result, span, segStart, prev, lineH);
					segStart = cur;
				}
				prev = cur;
			}
			Emit(result, span, segStart, prev, lineH);
		}

		return result;
	}

	private static void Emit(ArrayList into, Helpers.ItemLink.Span span,
	                         Vector2 start, Vector2 end, float lineH)
	{
		float width = end.x - start.x;
		// Segments under 2 px wide, such as a lone wrap point, produce no rect.
		if (width < 2f)
			return;
		var r = new LinkRect();
		r.span = span;
		r.rect = new Rect(start.x, start.y, width, lineH);
		into.Add(r);
	}

	// Cached solid white texture for tinted box draws.
	private static Texture2D solidTex;

	private static Texture2D Solid()
	{
		if (solidTex == null) {
			solidTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			solidTex.SetPixel(0, 0, Color.white);
			solidTex.Apply();
			solidTex.hideFlags = HideFlags.HideAndDontSave;
			solidTex.wrapMode = TextureWrapMode.Clamp;
		}
		return solidTex;
	}

	// Vertical insets between a link run and the highlight box drawn around it.
	public static float BoxInsetTop = 3f;
	public static float BoxInsetBottom = 1f;

	/// <summary>
	/// Sets the link box insets and returns a description of them.
	/// </summary>
	public static string TuneBox(float top, float bottom)
	{
		BoxInsetTop = top;
		BoxInsetBottom = bottom;
		return "item link box inset: top=" + top.ToString("0.#") + " bottom=" + bottom.ToString("0.#");
	}

	public static string BoxInfo()
	{
		return "item link box inset: top=" + BoxInsetTop.ToString("0.#") + " bottom=" + BoxInsetBottom.ToString("0.#");
	}


	/// <summary>
	/// Highlight box around a contiguous link run. BoxInsetTop/BoxInsetBottom
	/// move the box's top and bottom edges in from the run rect.
	/// </summary>
	public static void DrawLinkBox(Rect runRect, bool hover)
	{
		float y = runRect.y + BoxInsetTop;
		float h = runRect.height - BoxInsetTop - BoxInsetBottom;
		// Large insets are clamped so the box stays at least 1 px tall.
		if (h < 1f)
			h = 1f;
		var old = GUI.color;
		GUI.color = hover
			? new Color(0.18f, 0.55f, 0.80f, 0.75f)
			: new Color(0.09f, 0.30f, 0.47f, 0.55f);
		// The box extends 2 px past the run on each side horizontally.
		GUI.DrawTexture(new Rect(runRect.x - 2f, y, runRect.width + 4f, h), Solid());
		GUI.color = old;
	}

	/// <summary>
	/// Tinted link text over a link run: the whole line's text is drawn at the
	/// line's position, clipped to the run rect.
	/// </summary>
	public static void DrawLinkText(Rect lineRect, Rect runRect, string text, GUIStyle style, bool hover)
	{
		var old = GUI.color;
		GUI.color = hover
			? new Color(0.90f, 0.98f, 1.00f)
			: new Color(0.62f, 0.92f, 1.00f);
		// The group clips to the run, and the label is offset by the line's position relative to
		// the run, so only the link's characters show, tinted, in their usual place.
		GUI.BeginGroup(runRect);
		GUI.Label(new Rect(lineRect.x - runRect.x, lineRect.y - runRect.y,
		                   lineRect.width, lineRect.height),
		          text, style);
		GUI.EndGroup();
		GUI.color = old;
	}

	/// <summary>
	/// Inserts a chat link for a linkable inventory item. Returns whether the
	/// gesture was handled (a sound is played for success or failure).
	/// </summary>
	public static bool LinkFromSlot(PlayerInventoryItem item, bool isPreviewSlot)
	{
		if (item == null || item.iID <= 0)
			return false;
		int type = (int)item.ItemType;
		if (!Helpers.ItemLink.IsLinkableType(type))
			return false;
		// Preview slots and slot types 13 and 14 cannot be linked; returning false leaves the
		// gesture to other handlers.
		if (isPreviewSlot || item.iSlotType == 13 || item.iSlotType == 14)
			return false;
		bool logged = PriteLioChat.InsertItemLink(
			type, item.iID,
			Helpers.ItemLink.EnchantOf(type, item.iOpt), Helpers.ItemLink.CombiOf(type, item.iOpt),
			DyeOfSlot(item));
		if (logged)
			SoundUtil.ButtonSound();
		else
			SoundUtil.Playsound("Action_Failure01");
		// True even when insertion failed, since the failure sound already answered the gesture.
		return true;
	}

	private static int DyeOfSlot(PlayerInventoryItem item)
	{
		// Slot type 0 reads equipment dye, 1 bag, 3 bank; any other slot has dye 0.
		switch (item.iSlotType) {
		case 0:  return DyeManager.GetEquipDye(item.SlotID);
		case 1:  return DyeManager.GetBagDye(item.SlotID);
		case 3:  return DyeManager.GetBankDye(item.SlotID);
		default: return 0;
		}
	}


	/// <summary>
	/// Opens the item info popup for a linked item, built from the link's
	/// type, id, enchant, combination and dye.
	/// </summary>
	public static void Open(int type, int id, int enchant, int combi, int dye)
	{
		InventoryManagerScript mgr = Cached.InventoryManagerScript;
		if (mgr == null || mgr.ownstatus == null)
			return;
		if (!Helpers.ItemLink.IsLinkableType(type) || id <= 0)
			return;

		// iOpt packs enchant plus one in the low 16 bits and the combination in the high bits,
		// e.g. enchant 2 and combi 3 give (3 << 16) | 3 = 196611.
		int iOpt = 1;
		if (Helpers.ItemLink.TypeHasEnchant(type))
			iOpt = enchant + 1;
		if (combi > 0 && Helpers.ItemLink.TypeHasCombi(type))
			iOpt = (combi << 16) | (iOpt & 0xFFFF);

		var item = new PlayerInventoryItem();
		item.ItemType = (InventoryManagerScript.sItemType)type;
		item.iID = id;
		item.iOpt = iOpt;
		// The item is built as a bag item from another player with no real slot, so the popup
		// shows it without tying it to the local inventory.
		item.iSlotType = 1;
		item.SlotID = -1;
		item.isOtherItem = true;
		item.DyeColor = dye;

		// An icon failure is logged but does not stop the popup opening.
		try {
			item.icon = AvatarUtil.GetIconTexture(Helpers.ItemHelper.GetIconElement(type, id), 0);
		} catch (System.Exception e) {
			Logger.LogError("ItemLinkView.Open icon: " + e);
		}

		try {
			PopupControll.Popup(0, item.iSlotType, BagicPopup.CenterPos, 7,
				new object[] { item, mgr.ownstatus, mgr });
		} catch (System.Exception e) {
			Logger.LogError("ItemLinkView.Open: " + e);
		}
	}
}
