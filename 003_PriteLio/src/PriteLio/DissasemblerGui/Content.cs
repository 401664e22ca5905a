/*
 * Draws the static layout of a disassembly panel with Unity IMGUI: a backdrop, two clusters of
 * tinted concentric gear textures, a tip row, four material slot frames, a result slot and a cost
 * line, then lets a ContentHandler draw inside the same group. SetupGUIContent runs as a coroutine
 * that waits for Cached.BundlesReady, loads every texture and style, sets every Rect, and then
 * creates and wires the handler. GuiLoadingStep counts those two stages. The enable, disable,
 * render and clear entry points all return early until it reaches 2, so they never touch
 * ContentHandler or the textures before those exist.
 */
using Helpers;
using static CnButton;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using CachedElements;
using System.Linq;

namespace PriteLio.DissasemblerGui
{
	/// <summary>
	/// Implements IGuiContent, so its owning window drives it through OnGUIContentStart,
	/// OnGUIContentEnable, OnGUIContentDisable, Render and Clear.
	/// </summary>
	public class Content : CnBehaviour, IGuiContent
	{
		//PARENT GUI AND SELF REF
		public DissasemblerGui DissasemblerGui;
		/// <summary>
		/// Created and given its back-references only by SetupHandler, and null until then, which
		/// is why the lifecycle methods below check GuiLoadingStep first.
		/// </summary>
		public ContentHandler ContentHandler;

		//GUI MANAGEMENT
		public int GuiLoadingStep = 0;

		//INITIALIZE START FRAME ONLY ONCE
		#region texture/rect INITIALIZATIONS

		public SlicedTexture2D VendorContentBg;
		/// <summary>
		/// Every Rect here is in the coordinate space of the group opened in Render, so it is an
		/// offset from that group's top-left corner, not from the screen.
		/// </summary>
		public Rect VendorContentBgRect;
		public SlicedTexture2D MaterialsBgBehind_2;
		public Rect MaterialsBgBehind_2Rect;
		/// <summary>
		/// top_gear_3 and top_gear_4 load the same image into the same Rect with the same tint, so
		/// they draw stacked at one spot; bottom_gear_3 and bottom_gear_4 do the same in the lower
		/// cluster.
		/// </summary>
		public Texture2D top_gear_1;
		public Rect top_gear_1Rect;
		public Texture2D top_gear_2;
		public Rect top_gear_2Rect;
		public Texture2D top_gear_3;
		public Rect top_gear_3Rect;
		public Texture2D top_gear_4;
		public Rect top_gear_4Rect;
		public Texture2D top_gear_5;
		public Rect top_gear_5Rect;
		public Texture2D bottom_gear_1;
		public Rect bottom_gear_1Rect;
		public Texture2D bottom_gear_2;
		public Rect bottom_gear_2Rect;
		public Texture2D bottom_gear_3;
		public Rect bottom_gear_3Rect;
		public Texture2D bottom_gear_4;
		public Rect bottom_gear_4Rect;
		public Texture2D bottom_gear_5;
		public Rect bottom_gear_5Rect;
		public Texture2D VendorTitleBg;
		public Rect VendorTitleBgRect;
		public SlicedTexture2D MaterialsBgBehind_3;
		public Rect MaterialsBgBehind_3Rect;
		public SlicedTexture2D TipBg;
		public Rect TipBgRect;
		public string SelTipLabel;
		public GUIStyle SelTipLabelStyle;
		public Rect SelTipLabelRect;
		public Texture2D TipMark;
		public Rect TipMarkRect;
		public SlicedTexture2D RequiredTarosBg;
		public Rect RequiredTarosBgRect;
		public SlicedTexture2D MaterialsBgBehind;
		public Rect MaterialsBgBehindRect;
		public SlicedTexture2D SelectItemsContentBg;
		public Rect SelectItemsContentBgRect;
		public SlicedTexture2D MaterialSlot_1;
		public Rect MaterialSlot_1Rect;
		public SlicedTexture2D MaterialSlot_2;
		public Rect MaterialSlot_2Rect;
		public SlicedTexture2D MaterialSlot_3;
		public Rect MaterialSlot_3Rect;
		public SlicedTexture2D MaterialSlot_4;
		public Rect MaterialSlot_4Rect;
		public Texture2D ResultItemBgLight;
		public Rect ResultItemBgLightRect;
		public Texture2D ResultItemSlotBg;
		public Rect ResultItemSlotBgRect;
		public string ResultItemName;
		public GUIStyle ResultItemNameStyle;
		public Rect ResultItemNameRect;
		/// <summary>
		/// Drawn under NeedTarosEnd with the same text in a dark colour, offset about 1.24 right
		/// and 1.55 down (27.96 − 26.72, 539.47 − 537.92), so it shows as a dark edge behind the
		/// white label.
		/// </summary>
		public string NeedTarosEnd_stroke;
		public GUIStyle NeedTarosEnd_strokeStyle;
		public Rect NeedTarosEnd_strokeRect;
		public string NeedTarosEnd;
		public GUIStyle NeedTarosEndStyle;
		public Rect NeedTarosEndRect;
		public GUIStyle BreakBtnStyle;
		public CnButton BreakBtn;
		public Rect BreakBtnRect;

		#endregion

		/// <summary>
		/// Lets the owner hide the panel without unloading it. When false, Render returns before
		/// scaling or opening its group. Defaults to true.
		/// </summary>
		public bool CanRender { get; set; } = true;

		/// <summary>
		/// Filled by SetupGUIContent with a single entry.
		/// </summary>
		public List<MaterialSlotsContent> MaterialSlotsContentList = new List<MaterialSlotsContent>();

		/// <summary>
		/// Holds the data for one slot: an item background texture and a name label with their
		/// Rects in Render's group coordinates, plus flags that all default to true.
		/// </summary>
		public class MaterialSlotsContent
		{
			public Texture2D MaterialItemSlotBg;
			public Rect MaterialItemSlotBgRect;
			public string MaterialItemSlotName;
			public GUIStyle MaterialItemSlotNameStyle;
			public Rect MaterialItemSlotNameRect;
			public bool RenderMaterialItemSlotBg = true;
			public bool RenderMaterialItemSlotName = true;

			public bool Enabled = true;
		}

		/// <summary>
		/// Attaches a ContentHandler to this component's GameObject and gives it references to the
		/// parent window and this panel before bumping GuiLoadingStep. Because of that order, the
		/// handler is fully wired by the time the step reads 2.
		/// </summary>
		public void SetupHandler()
		{
			ContentHandler = CnComponentManager.AddCnComponent<ContentHandler>(GameObject);
			ContentHandler.DissasemblerGui = DissasemblerGui;
			ContentHandler.Content = this;
			GuiLoadingStep++;
		}

		/// <summary>
		/// Coroutine that checks Cached.BundlesReady every 0.5 seconds and loads nothing until it
		/// is true. All loading sits in one try block, so a failure at any asset leaves later
		/// fields unset, skips both increments and SetupHandler, and is only logged.
		/// </summary>
		public IEnumerator SetupGUIContent()
		{
			while (!Cached.BundlesReady)
			{
				yield return new WaitForSeconds(0.5f);
			}
			try {
				// Several SlicedTexture2D fields load the same image path: bt_n.png five times and
				// bluebgbox_h.png four times, each with its own integer arguments.
				VendorContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/npcvendorbodybg.png", typeof(Texture2D)) as Texture2D, 20, 20, 20, 20);
				MaterialsBgBehind_2 = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bt_n.png", typeof(Texture2D)) as Texture2D, 7, 7, 7, 7);
				top_gear_1 = AssetLoader.LoadCustom("FFRGui/Disassembler/175.png", typeof(Texture2D)) as Texture2D;
				top_gear_2 = AssetLoader.LoadCustom("FFRGui/Disassembler/172.png", typeof(Texture2D)) as Texture2D;
				top_gear_3 = AssetLoader.LoadCustom("FFRGui/Disassembler/169.png", typeof(Texture2D)) as Texture2D;
				top_gear_4 = AssetLoader.LoadCustom("FFRGui/Disassembler/169.png", typeof(Texture2D)) as Texture2D;
				top_gear_5 = AssetLoader.LoadCustom("FFRGui/Disassembler/166.png", typeof(Texture2D)) as Texture2D;
				bottom_gear_1 = AssetLoader.LoadCustom("FFRGui/Disassembler/175.png", typeof(Texture2D)) as Texture2D;
				bottom_gear_2 = AssetLoader.LoadCustom("FFRGui/Disassembler/172.png", typeof(Texture2D)) as Texture2D;
				bottom_gear_3 = AssetLoader.LoadCustom("FFRGui/Disassembler/169.png", typeof(Texture2D)) as Texture2D;
				bottom_gear_4 = AssetLoader.LoadCustom("FFRGui/Disassembler/169.png", typeof(Texture2D)) as Texture2D;
				bottom_gear_5 = AssetLoader.LoadCustom("FFRGui/Disassembler/166.png", typeof(Texture2D)) as Texture2D;
				VendorTitleBg = AssetLoader.LoadCustom("FFRGui/Common/npcvendortopbg.png", typeof(Texture2D)) as Texture2D;
				MaterialsBgBehind_3 = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bt_n.png", typeof(Texture2D)) as Texture2D, 7, 7, 7, 7);
				TipBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/rowbg.png", typeof(Texture2D)) as Texture2D, 15, 15, 15, 15);
				SelTipLabel = "Select items from your inventory to break down. You will receive random items once breaking is complete.";
				SelTipLabelStyle = CachedElements.Fonts.CreateTextStyle("DissasemblerGui46194", 8, new Color(0.0f, 0.08127439f, 0.254717f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
				TipMark = AssetLoader.LoadCustom("FFRGui/Common/exmark.png", typeof(Texture2D)) as Texture2D;
				RequiredTarosBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bt_n.png", typeof(Texture2D)) as Texture2D, 7, 7, 7, 7);
				MaterialsBgBehind = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bt_n.png", typeof(Texture2D)) as Texture2D, 7, 7, 7, 7);
				SelectItemsContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bt_n.png", typeof(Texture2D)) as Texture2D, 7, 7, 7, 7);
				MaterialSlot_1 = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox_h.png", typeof(Texture2D)) as Texture2D, 5, 5, 5, 5);
				MaterialSlot_2 = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox_h.png", typeof(Texture2D)) as Texture2D, 5, 5, 5, 5);
				MaterialSlot_3 = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox_h.png", typeof(Texture2D)) as Texture2D, 5, 5, 5, 5);
				MaterialSlot_4 = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox_h.png", typeof(Texture2D)) as Texture2D, 5, 5, 5, 5);
				ResultItemBgLight = AssetLoader.LoadCustom("FFRGui/Main/burst.png", typeof(Texture2D)) as Texture2D;
				ResultItemSlotBg = AssetLoader.LoadCustom("FFRGui/SlotRarity/Rarity_normal.png", typeof(Texture2D)) as Texture2D;
				ResultItemName = "Item Name";
				ResultItemNameStyle = CachedElements.Fonts.CreateTextStyle("DissasemblerGui52124", 10, new Color(1f, 1f, 1f, 1f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
				NeedTarosEnd_stroke = "YOU NEED XXXXX TAROS TO BREAK THESE";
				NeedTarosEnd_strokeStyle = CachedElements.Fonts.CreateTextStyle("DissasemblerGui-12378", 9, new Color(0.0f, 0.1563245f, 0.1792453f, 1f), TextAnchor.MiddleRight, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
				NeedTarosEnd = "YOU NEED XXXXX TAROS TO BREAK THESE";
				NeedTarosEndStyle = CachedElements.Fonts.CreateTextStyle("DissasemblerGui52626", 9, new Color(1f, 1f, 1f, 1f), TextAnchor.MiddleRight, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
				BreakBtnStyle = CachedElements.Buttons.CreateButtonStyle("DissasemblerGui47806", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 12, new Color(1f, 1f, 1f, 1f), new Color(0.0f, 0.09803922f, 0.282353f, 1f), new Color(0.0f, 0.06666667f, 0.2392157f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
				// The button's label is not stored here; Render passes "break items" on every
				// draw.
				BreakBtn = new CnButton(BreakBtnStyle, new Rect(7f, 7f, 7f, 7f), PressEffect.Scale, "default");

				VendorContentBgRect = new Rect(001.8229370f, 134.6645f, 481f, 458.2211f);
				MaterialsBgBehind_2Rect = new Rect(012.99596977233887f, 194.36279296875f, 464.89801025390625f, 385.76123046875f);
				// Each gear cluster is concentric. For the top set, 158.9155 + 211.4148/2 =
				// 190.9155 + 147.4148/2 = 223.4155 + 82.41479/2 = 236.4155 + 56.41479/2 ≈ 264.62
				// on x, and the same sums give ≈ 299.37 on y. Changing one gear's size therefore
				// means shifting its x and y by half the difference to keep it centred.
				top_gear_1Rect = new Rect(158.9155f, 193.6676f, 211.4148f, 211.4148f);
				top_gear_2Rect = new Rect(190.9155f, 225.6675f, 147.4148f, 147.4148f);
				top_gear_3Rect = new Rect(223.4155f, 258.1675f, 82.41479f, 82.41479f);
				top_gear_4Rect = new Rect(223.4155f, 258.1675f, 82.41479f, 82.41479f);
				top_gear_5Rect = new Rect(236.4155f, 271.1675f, 56.41479f, 56.41479f);
				// The bottom cluster uses the same sizes around a centre near (373.62, 473.37),
				// which is 109 right of and 174 below the top one.
				bottom_gear_1Rect = new Rect(267.9155f, 367.6676f, 211.4148f, 211.4148f);
				bottom_gear_2Rect = new Rect(299.9155f, 399.6675f, 147.4148f, 147.4148f);
				bottom_gear_3Rect = new Rect(332.4155f, 432.1675f, 82.41479f, 82.41479f);
				bottom_gear_4Rect = new Rect(332.4155f, 432.1675f, 82.41479f, 82.41479f);
				bottom_gear_5Rect = new Rect(345.4155f, 445.1675f, 56.41479f, 56.41479f);
				VendorTitleBgRect = new Rect(001.8229370f, -1.2249760f, 481f, 88f);
				// This bar lies behind BreakBtnRect (x 276.7–473.2, y 495.3–524.9), which fits
				// wholly inside it (x 20.5–477.9, y 490.2–531.8).
				MaterialsBgBehind_3Rect = new Rect(020.48498901367189f, 490.16500244140624f, 457.4059f, 041.5999755859375f);
				TipBgRect = new Rect(014.58825652603149f, 148.44380791244507f, 463.37039782714842f, 037.05340272216799f);
				SelTipLabelRect = new Rect(055.512076552367404f, 150.0756804631043f, 413.86285639882203f, 029.905002428322434f);
				TipMarkRect = new Rect(027.423524987087749f, 153.82819795539302f, 021f, 023f);
				RequiredTarosBgRect = new Rect(020.48516541311987f, 537.91377361655106f, 452.68379926818844f, 033.64117391076239f);
				MaterialsBgBehindRect = new Rect(020.48547426766075f, 202.78555744350694f, 253.47488945972752f, 328.97880405303966f);
				SelectItemsContentBgRect = new Rect(026.71935908875793f, 210.17918853071487f, 240.58619487211802f, 313.4371673581697f);
				// Slots step 76 units down (215.19, 291.19, 367.19, 443.19) with a height of 74,
				// leaving a 2-unit gap. The fourth slot ends at 517.19, inside
				// SelectItemsContentBgRect, which ends at 523.62.
				MaterialSlot_1Rect = new Rect(029.780455677718563f, 215.191203233571808f, 234f, 074f);
				MaterialSlot_2Rect = new Rect(029.780455677718563f, 291.191203233571808f, 234f, 074f);
				MaterialSlot_3Rect = new Rect(029.780455677718563f, 367.191203233571808f, 234f, 074f);
				MaterialSlot_4Rect = new Rect(029.780455677718563f, 443.191203233571808f, 234f, 074f);
				ResultItemBgLightRect = new Rect(246.52438542625531f, 229.58607266801325f, 241.99709452830032f, 150.57791980963596f);
				ResultItemSlotBgRect = new Rect(343.69375072010642f, 275.67499075514988f, 062f, 062f);
				ResultItemNameRect = new Rect(284.003952685447143f, 349.871038801185536f, 187.960636570685158f, 68.8373f);
				NeedTarosEnd_strokeRect = new Rect(027.963473248476517f, 539.467997074726006f, 438.118760114599726f, 034.014001616110689f);
				NeedTarosEndRect = new Rect(026.719208646362401f, 537.918020552000125f, 438.118760114599726f, 034.014001616110689f);
				BreakBtnRect = new Rect(276.676605117841501f, 495.291304230699253f, 196.49260421605225f, 29.567401387541073f);

				// This entry's 62×62 slot at (34.68, 220.3) and its name Rect both fall inside
				// MaterialSlot_1Rect, which starts at (29.78, 215.19) and is 234×74.
				MaterialSlotsContentList.Add(new MaterialSlotsContent()
				{
					MaterialItemSlotBg = AssetLoader.LoadCustom("FFRGui/SlotRarity/Rarity_normal.png", typeof(Texture2D)) as Texture2D,
					MaterialItemSlotBgRect = new Rect(34.68045f, 220.297f, 62f, 62f),

					MaterialItemSlotName = "Item Name",
					MaterialItemSlotNameStyle = CachedElements.Fonts.CreateTextStyle("DissasemblerGui48092", 10, new Color(1f, 1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f))),
					MaterialItemSlotNameRect = new Rect(101.0533f, 220.2968f, 154.5722f, 46.281f),
				});

				// This first increment marks the assets as loaded; SetupHandler supplies the
				// second, which is the value every guarded method waits for.
				GuiLoadingStep++;
				SetupHandler();
			}
			catch (Exception e) {
				// Errors are logged, not rethrown, so the coroutine ends normally and
				// GuiLoadingStep keeps whatever value it had reached.
				Logger.LogError("Content - SetupGUIContent() ERR: " + e);
			}
		}

		/// <summary>
		/// Unlike the other entry points it has no GuiLoadingStep check, so it relies on
		/// SetupGUIContent having finished before it is called.
		/// </summary>
		public void OnGUIContentStart()
		{
			ContentHandler.OnHandlerStart();
		}

		public void OnGUIContentEnable()
		{
			// Returns until both loading stages are done, so enabling before the bundles are ready
			// leaves the handler untouched.
			if (GuiLoadingStep < 2)
				return;
			SetupGUIContent();
			ContentHandler.OnHandlerEnable();
		}

		public void OnGUIContentDisable()
		{
			// Uses the same guard as enabling, so a disable that arrives before loading finishes
			// is ignored.
			if (GuiLoadingStep < 2)
				return;
			ContentHandler.OnHandlerDisable();
		}

		#region Rendering function

		/// <summary>
		/// Called on each IMGUI pass by the owner. Both early returns come before BeginGroup, so
		/// every path that opens the group also reaches EndGroup. Draw order is paint order:
		/// backdrop first, then gears, then panels and labels, and the handler's output last so it
		/// sits on top of the static art.
		/// </summary>
		public void Render()
		{
			if (GuiLoadingStep < 2)
				return;
			if (!CanRender)
				return;

			// Applied before BeginGroup so the group and everything in it use the scaled space.
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

			// Opens a 484.6465 × 571.55 group anchored to the centre. The Rect fields are offsets
			// from its top-left corner, and anything drawn outside it is clipped.
			GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(007.98699998855590f, 070.99997201255646f, 484.6465f, 571.55f), GUIAnchor.Center), "");//BEGIN WINDOW GROUP

			// Uses whatever GUI.color is current on entry, since nothing in this method has set it
			// yet.
			VendorContentBg.Draw(VendorContentBgRect, GUI.color);

			// Each tinted element sets GUI.color, draws, and resets to white. Without a reset,
			// every later draw would keep the tint, including the labels and the handler's output.
			GUI.color = new Color(0.2358491f, 0.2358491f, 0.2358491f);
			MaterialsBgBehind_2.Draw(MaterialsBgBehind_2Rect, GUI.color);
			GUI.color = Color.white;
			GUI.color = new Color(0f, 0.5641881f, 0.5754717f);
			GUI.DrawTexture(top_gear_1Rect, top_gear_1);
			GUI.color = Color.white;
			GUI.color = new Color(0f, 0.5641881f, 0.5754717f);
			GUI.DrawTexture(top_gear_2Rect, top_gear_2);
			GUI.color = Color.white;
			GUI.color = new Color(0f, 0.7947632f, 0.8113208f);
			GUI.DrawTexture(top_gear_3Rect, top_gear_3);
			GUI.color = Color.white;
			GUI.color = new Color(0f, 0.7947632f, 0.8113208f);
			GUI.DrawTexture(top_gear_4Rect, top_gear_4);
			GUI.color = Color.white;
			GUI.color = new Color(0f, 0.7947632f, 0.8113208f);
			GUI.DrawTexture(top_gear_5Rect, top_gear_5);
			GUI.color = Color.white;
			GUI.color = new Color(0f, 0.5364411f, 0.5471698f);
			GUI.DrawTexture(bottom_gear_1Rect, bottom_gear_1);
			GUI.color = Color.white;
			GUI.color = new Color(0f, 0.5364411f, 0.5471698f);
			GUI.DrawTexture(bottom_gear_2Rect, bottom_gear_2);
			GUI.color = Color.white;
			GUI.color = new Color(0.008944447f, 0.6187226f, 0.6320754f);
			GUI.DrawTexture(bottom_gear_3Rect, bottom_gear_3);
			GUI.color = Color.white;
			GUI.color = new Color(0.008944447f, 0.6187226f, 0.6320754f);
			GUI.DrawTexture(bottom_gear_4Rect, bottom_gear_4);
			GUI.color = Color.white;
			GUI.color = new Color(0.008944447f, 0.6187226f, 0.6320754f);
			GUI.DrawTexture(bottom_gear_5Rect, bottom_gear_5);
			GUI.color = Color.white;
			GUI.DrawTexture(VendorTitleBgRect, VendorTitleBg);
			GUI.color = new Color(0.4622642f, 0.4622642f, 0.4622642f);
			MaterialsBgBehind_3.Draw(MaterialsBgBehind_3Rect, GUI.color);
			GUI.color = Color.white;
			TipBg.Draw(TipBgRect, GUI.color);
			GUI.Label(SelTipLabelRect, SelTipLabel, SelTipLabelStyle);
			GUI.DrawTexture(TipMarkRect, TipMark);
			GUI.color = new Color(0.5849056f, 0.5849056f, 0.5849056f);
			RequiredTarosBg.Draw(RequiredTarosBgRect, GUI.color);
			GUI.color = Color.white;
			GUI.color = new Color(0.3490566f, 0.3490566f, 0.3490566f);
			// MaterialsBgBehind and the panels after it are drawn after the top gears, so where
			// the Rects overlap (x 158.9–274.0, y 202.8–405.1) they cover the gears.
			MaterialsBgBehind.Draw(MaterialsBgBehindRect, GUI.color);
			GUI.color = Color.white;
			// 255f / 255f evaluates to 1, so this draws untinted, the same as white.
			GUI.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
			SelectItemsContentBg.Draw(SelectItemsContentBgRect, GUI.color);
			GUI.color = Color.white;
			MaterialSlot_1.Draw(MaterialSlot_1Rect, GUI.color);
			MaterialSlot_2.Draw(MaterialSlot_2Rect, GUI.color);
			MaterialSlot_3.Draw(MaterialSlot_3Rect, GUI.color);
			MaterialSlot_4.Draw(MaterialSlot_4Rect, GUI.color);
			GUI.DrawTexture(ResultItemBgLightRect, ResultItemBgLight);
			GUI.DrawTexture(ResultItemSlotBgRect, ResultItemSlotBg);
			GUI.Label(ResultItemNameRect, ResultItemName, ResultItemNameStyle);
			// The dark copy goes first so the white NeedTarosEnd paints over it.
			GUI.Label(NeedTarosEnd_strokeRect, NeedTarosEnd_stroke, NeedTarosEnd_strokeStyle);
			GUI.Label(NeedTarosEndRect, NeedTarosEnd, NeedTarosEndStyle);
			BreakBtn.Draw(BreakBtnRect, "break items");
			// Runs inside the group, so the handler draws in the same coordinates as the fields
			// above.
			ContentHandler.RenderHandler();//CONTENT GUI RENDER

			GUI.EndGroup();//END WINDOW GROUP
		}

		#endregion 

		/// <summary>
		/// Forwards to the handler only after loading has reached step 2, because ContentHandler is
		/// null before that.
		/// </summary>
		public void Clear()
		{
			if (GuiLoadingStep < 2)
				return;

			ContentHandler.ClearHandler();
		}

	} //class
} // namespace
