/*
 * Draws and drives the player's inventory side panel with Unity's immediate-mode GUI: an equipment
 * bag grid, a nano slot grid and, when enabled, a monster card tab. Start builds the layout rects
 * and loads the button textures. On each OnGUI pass, ScrollWindow recomputes where the panel sits
 * and slides it in. OnGUI then draws the tab header, calls DoEquipmentTab or DoNanoTab for the
 * grid, and draws the money counters and the close, stack, sort, lock, trash and help buttons. The
 * flags bMultiSelectActive, bLockSelectActive and bVendorSellActive are set in OnGUI before the
 * grid is drawn, and DoEquipmentTab reads them to choose its input mode. Close requests are raised
 * in OnGUI and carried out in Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriteLio;
using PriteLio.MonsterCardGui;
using Enums;
using Helpers;
using Models;
using UnityEngine;

/// <summary>
/// Rect and Vector2 fields prefixed vec2 hold offsets from the panel's top-left corner.
/// ScrollWindow turns them into screen rects every pass, because the buttons are drawn outside the
/// panel's GUI group.
/// </summary>
public class Panel_PCStuffScript : MonoBehaviour
{
	private void Update()
	{
		// The close button only sets bClose inside OnGUI; the dialog is closed here in Update,
		// outside the GUI event loop, and the flag is cleared first so that "CloseDlg" is sent
		// once per click.
		if (bClose)
		{
			bClose = false;
			SendMessage("CloseDlg");
		}
		// Only when PriteLioChat.IsLocalGM passes does F1 send these two events. Their codes and
		// arguments are passed through exactly as written.
		if (Input.GetKeyDown(KeyCode.F1) && PriteLioChat.IsLocalGM())
		{
			CnEvent.SendEvent(new CnEvent(2, 0), new object[] { 6 });
			CnEvent.SendEvent(new CnEvent(2, 3, 0), new object[] { 0, null });
		}
	}

	private void Start()
	{
		// backSkin is the style for the full-size backdrop label drawn at the start of OnGUI. It
		// has 5 px left and right borders and no top or bottom border, so the image stretches in
		// the middle and keeps its side edges.
		backSkin = new GUIStyle();
		backSkin.normal.background = backImage;
		backSkin.border.left = 5;
		backSkin.border.right = 5;
		backSkin.border.top = 0;
		backSkin.border.bottom = 0;
		fHeight = 500f;
		rectNanoTab = new Rect(96f, 0f, 129f, 29f);
		rectItemTab = new Rect(0f, 0f, 142f, 29f);
		rectNanoTabBut = new Rect(135f, 5f, 60f, 15f);
		rectItemTabBut = new Rect(10f, 5f, 105f, 15f);
		vec2Close = new Vector2(400f, 5f);
		vec2Trash = new Vector2(390f, 555f);
		vec2Help = new Vector2(390f, 590f);
		vec2Hammer = new Vector2(390f, 520f);
		rectDexlabbut = new Rect(170f, 561f, 203f, 67f);
		// The content, shadow and Taros rects depend on the newInv setting. With it enabled, the
		// grid is 45 px shorter (500 instead of 545), which leaves room for the bottom-left Taros
		// counter and the image drawn at rectDexlabbut. Otherwise the Taros counter sits at the
		// bottom right, beside the fusion matter counter.
		if (localized.newInv == eNewInv.enable)
		{
			EquipmentContentRect = new Rect(6f, 36f, 366f, 500f);
			NanoContentRect = new Rect(12f, 33f, 360f, 504f);
			EquipmentContentShadowRect = new Rect(3f, 33f, 350f, 503f);
			NanoContentShadowRect = new Rect(6f, 33f, 348f, 504f);
			rectTaros = new Rect(20f, 580f, 149f, 32f);
			rectTarosLabel = new Rect(20f, 606f, 112f, 15f);
		}
		else
		{
			EquipmentContentRect = new Rect(6f, 36f, 366f, 545f);
			NanoContentRect = new Rect(12f, 33f, 360f, 549f);
			EquipmentContentShadowRect = new Rect(6f, 33f, 345f, 549f);
			NanoContentShadowRect = new Rect(12f, 33f, 354f, 549f);
			rectTaros = new Rect(219f, 590f, 149f, 32f);
			rectTarosLabel = new Rect(219f, 616f, 112f, 15f);
		}
		rectFusionMatter = new Rect(27f, 594f, 147f, 31f);
		rectFusionMatterLabel = new Rect(27f, 616f, 112f, 15f);
		mInventoryManager = GlobalManager.GetManager(11);
		// The inventory manager script supplies the GUI skin, the item list, the drag-and-drop
		// handling and the inventory actions. Every later method reads it, so Start must run
		// before OnGUI draws anything.
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
		// fScrollFos sets the slide-in speed. At 1 the slide takes one second of Time.deltaTime.
		fScrollFos = 1f;
		equipTitleStype = mInventoryManagerScript.FFGuiSkin.GetStyle("equiptitle");
		shadowStyle = mInventoryManagerScript.FFGuiSkin.GetStyle("shadow");
		vecScrollPos = new Vector2(0f, 0f);
		NanoSlotInfoStyle = new GUIStyle();
		NanoSlotInfoStyle.normal.textColor = new Color(0.7764706f, 0.9843137f, 1f);
		NanoSlotInfoStyle.font = Cached.Fonts[6];
		vec2Stack = new Vector2(390f, 520f);
		stackButTexture_normal = (AssetLoader.LoadCustom("FFRGui/Common/bt_stack_n.png", typeof(Texture2D), true, true) as Texture2D);
		stackButTexture_hover = (AssetLoader.LoadCustom("FFRGui/Common/bt_stack_h.png", typeof(Texture2D), true, true) as Texture2D);
		vec2Sort = new Vector2(390f, 485f);
		sortButTexture_normal = (AssetLoadHandler.LoadCustomIfExists("FFRGui/Common/bt_sort_n.png", typeof(Texture2D)) as Texture2D);
		sortButTexture_hover = (AssetLoadHandler.LoadCustomIfExists("FFRGui/Common/bt_sort_h.png", typeof(Texture2D)) as Texture2D);
		// If the optional sort or lock textures cannot be loaded, they fall back to the stack
		// button textures. The buttons still draw, just with the stack artwork.
		if (sortButTexture_normal == null)
		{
			sortButTexture_normal = stackButTexture_normal;
		}
		if (sortButTexture_hover == null)
		{
			sortButTexture_hover = stackButTexture_hover;
		}
		vec2Lock = new Vector2(390f, 450f);
		lockButTexture_normal = (AssetLoadHandler.LoadCustomIfExists("FFRGui/Common/bt_itemlock_n.png", typeof(Texture2D)) as Texture2D);
		lockButTexture_hover = (AssetLoadHandler.LoadCustomIfExists("FFRGui/Common/bt_itemlock_h.png", typeof(Texture2D)) as Texture2D);
		if (lockButTexture_normal == null)
		{
			lockButTexture_normal = stackButTexture_normal;
		}
		if (lockButTexture_hover == null)
		{
			lockButTexture_hover = stackButTexture_hover;
		}
		LockManager.EnsureBadge();
		rectMonsterTab = new Rect(191f, 0f, 129f, 29f);
		rectMonsterTabBut = new Rect(233f, 5f, 60f, 15f);
		monsterTabTexture_active = (AssetLoadHandler.LoadCustomIfExists("FFRGui/Common/nanotab_active.png", typeof(Texture2D)) as Texture2D);
		// The card tab is built asynchronously on the shared Cached.MonoBehaviour coroutine
		// runner. OnGUI checks monsterCardContent for null before rendering it.
		if (localized.monsterCard == eMonsterCard.enable)
		{
			Cached.MonoBehaviour.StartCoroutine(SetupMonsterCardTab());
		}
		multiDelSlots = new List<int>();
		// A 1x1 white texture makes a solid fill whose colour comes from GUI.color at draw time.
		// The same style gives the red multi-delete mark, the dark dimming of locked or unlockable
		// slots, and the green vendor-sell mark.
		multiDelSelTex = new Texture2D(1, 1);
		multiDelSelTex.SetPixel(0, 0, Color.white);
		multiDelSelTex.Apply();
		multiDelSelStyle = new GUIStyle();
		multiDelSelStyle.normal.background = multiDelSelTex;
		// This instance is registered in Cached so that other code can reach the panel.
		Cached.Panel_PCStuffScript = this;
	}

	public void OnEnable()
	{
		// OnEnable runs before Start the first time the component is enabled, so multiDelSlots can
		// still be null here; that is why it is checked. Every reopen starts scrolled to the top,
		// with both selection modes off and no vendor-sell marks.
		vecScrollPos = new Vector2(0f, 0f);
		bMultiDeleteMode = false;
		bLockMode = false;
		if (multiDelSlots != null)
		{
			multiDelSlots.Clear();
		}
		VendorSellManager.Clear();
	}

	public void OnTrashClicked()
	{
		// Trash clicks count only in GameFrame mode 6. OnGUI applies the same check through its
		// flag before calling this method.
		if (GameFrame.Instance().iCurMode != 6)
		{
			return;
		}
		// The trash button has three states. The first click enters multi-delete mode and turns
		// lock mode off, because the two modes exclude each other. A later click with slots
		// selected asks for confirmation. A later click with nothing selected leaves the mode.
		if (!bMultiDeleteMode)
		{
			bMultiDeleteMode = true;
			bLockMode = false;
			multiDelSlots.Clear();
		}
		else if (multiDelSlots.Count > 0)
		{
			ConfirmMultiDelete();
		}
		else
		{
			bMultiDeleteMode = false;
		}
	}

	private void ConfirmMultiDelete()
	{
		if (multiDelSlots.Count == 0)
		{
			return;
		}
		// The two callback strings match the private methods MultiDeleteOk and MultiDeleteCancel
		// below. Keep the strings and the method names the same if either is renamed.
		cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_DeleteItem, gameObject, "MultiDeleteOk", "MultiDeleteCancel", "Are you sure you want to delete the selected items?");
	}

	private void MultiDeleteOk()
	{
		// The selected slot IDs go to the inventory manager before the list is cleared and the
		// mode ends.
		mInventoryManagerScript.DeleteInventorySlots(multiDelSlots);
		multiDelSlots.Clear();
		bMultiDeleteMode = false;
	}

	private void MultiDeleteCancel()
	{
		multiDelSlots.Clear();
		bMultiDeleteMode = false;
	}

	/// <summary>
	/// Each SetupGUIContent coroutine is awaited before its OnGUIContentStart, and the content grid
	/// is fully started before the popup is created. The popup starts hidden (CanRender false). The
	/// grid handler and the popup handler are linked to each other only after both are set up.
	/// </summary>
	private IEnumerator SetupMonsterCardTab()
	{
		monsterCardContent = CnComponentManager.AddCnComponent<PriteLio.MonsterCardGui.Content>(gameObject, GUIType.None);
		yield return Cached.MonoBehaviour.StartCoroutine(monsterCardContent.SetupGUIContent());
		monsterCardContent.OnGUIContentStart();
		monsterCardPopup = CnComponentManager.AddCnComponent<CardPopupContent>(gameObject, GUIType.None);
		yield return Cached.MonoBehaviour.StartCoroutine(monsterCardPopup.SetupGUIContent());
		monsterCardPopup.OnGUIContentStart();
		monsterCardPopup.CanRender = false;
		monsterCardContent.ContentHandler.CardPopup = monsterCardPopup;
		monsterCardPopup.CardPopupContentHandler.CardGridHandler = monsterCardContent.ContentHandler;
		yield break;
	}

	public void ShowWindow()
	{
		// Setting the slide progress back to 0 makes ScrollWindow replay the slide-in from the
		// right edge on the next pass.
		fWindowScroll = 0f;
		fScrollStart = Time.time;
		Logger.Log("pcstuff showwindow");
	}

	private void ScrollWindow()
	{
		// The panel is centred vertically in the window, clamped to 0 when the screen is shorter
		// than InventoryManagerScript.iHeight. Horizontally, it sits 435 px in from the right of
		// an iWidth-wide area, which is itself centred when the screen is wider.
		int num = (Screen.height - InventoryManagerScript.iHeight) / 2;
		if (num < 0)
		{
			num = 0;
		}
		int num2;
		// Example with iWidth 1280 on a 1920-wide screen: 1280 - 435 = 845, plus (1920 - 1280) / 2
		// = 320, gives x = 1165.
		if (Screen.width <= InventoryManagerScript.iWidth)
		{
			num2 = InventoryManagerScript.iWidth - 435;
		}
		else
		{
			num2 = InventoryManagerScript.iWidth - 435;
			num2 += (Screen.width - InventoryManagerScript.iWidth) / 2;
		}
		if (fWindowScroll < 1f)
		{
			fWindowScroll += Time.deltaTime * fScrollFos;
			if (fWindowScroll > 1f)
			{
				fWindowScroll = 1f;
			}
			// The easing factor is 1 - sin(pi/2 * t): 1 when t is 0, and 0 when t is 1. Continuing
			// the example, at t = 0 the panel starts at x = 1165 + (1280 - 1165) = 1280 and eases
			// in to 1165. While it moves, GUI.enabled is cleared, so the controls drawn afterwards
			// in this pass ignore input.
			float num3 = 1f - Mathf.Sin(1.5707964f * fWindowScroll);
			num2 += (int)((float)(InventoryManagerScript.iWidth - num2) * num3);
			GUI.enabled = false;
		}
		// Every rect is rebuilt on every pass from the current panel position.
		// EquipmentContentRect is reset here to fHeight, which replaces the height Start gave it.
		// The button rects are in screen space because OnGUI draws them after the panel group is
		// closed.
		PCStuffPanelRect = new Rect((float)num2, (float)num, 380f, 632f);
		EquipmentContentRect = new Rect(6f, 36f, 366f, fHeight);
		rectCloseBut = new Rect(PCStuffPanelRect.x + vec2Close.x, PCStuffPanelRect.y + vec2Close.y, 30f, 30f);
		rectTrashBut = new Rect(PCStuffPanelRect.x + vec2Trash.x, PCStuffPanelRect.y + vec2Trash.y, 32f, 32f);
		rectHelpBut = new Rect(PCStuffPanelRect.x + vec2Help.x, PCStuffPanelRect.y + vec2Help.y, 32f, 32f);
		rectHammerBut = new Rect(PCStuffPanelRect.x + vec2Hammer.x, PCStuffPanelRect.y + vec2Hammer.y, 32f, 32f);
		rectStackBut = new Rect(PCStuffPanelRect.x + vec2Stack.x, PCStuffPanelRect.y + vec2Stack.y, 32f, 32f);
		rectSortBut = new Rect(PCStuffPanelRect.x + vec2Sort.x, PCStuffPanelRect.y + vec2Sort.y, 32f, 32f);
		rectLockBut = new Rect(PCStuffPanelRect.x + vec2Lock.x, PCStuffPanelRect.y + vec2Lock.y, 32f, 32f);
	}

	private void OnGUI()
	{
		// UI scaling is applied before the bHide check, so a hidden panel still sets the scale for
		// this pass.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if (bHide)
		{
			return;
		}
		// bSend or the global help state disables every control drawn in this pass. The panel
		// stays visible but cannot be used.
		if (bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		GUI.skin = mInventoryManagerScript.FFGuiSkin;
		ScrollWindow();
		GUIStyle style = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		GUIStyle style2 = mInventoryManagerScript.FFGuiSkin.GetStyle("closebut");
		GUIStyle style3 = mInventoryManagerScript.FFGuiSkin.GetStyle("trashbut");
		GUIStyle style4 = mInventoryManagerScript.FFGuiSkin.GetStyle("helpbut");
		GUIStyle style5 = mInventoryManagerScript.FFGuiSkin.GetStyle("hammer");
		// The stack button copies the help button's style and changes only its background
		// textures, so it keeps the help button's size and behaviour. The sort and lock buttons
		// below are built the same way.
		GUIStyle guistyle = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("helpbut"));
		guistyle.normal.background = stackButTexture_normal;
		guistyle.hover.background = stackButTexture_hover;
		guistyle.active.background = stackButTexture_normal;
		// flag is true only on the equipment tab in GameFrame mode 6. It gates the stack, sort and
		// lock buttons and the trash click. When it is false, both selection modes are cancelled
		// further down.
		bool flag = ActiveInventoryTab == 0 && GameFrame.Instance().iCurMode == 6;
		// Multi-delete wins over lock mode. If both are on, lock mode is switched off before the
		// per-pass flags are worked out.
		if (bMultiDeleteMode)
		{
			bLockMode = false;
		}
		bMultiSelectActive = (flag && bMultiDeleteMode);
		bLockSelectActive = (flag && bLockMode);
		// Vendor-sell marking applies only while the inventory is in vendor mode and the equipment
		// tab is shown. DoEquipmentTab reads this flag on the same pass.
		bVendorSellActive = (ActiveInventoryTab == 0 && mInventoryManagerScript.InvenMode == GUIMode.eGui_Vendor);
		// The backdrop covers a 451x653 area placed relative to a centred 1036x653 region. On a
		// 1920x1080 screen that gives x = (1920 - 1036) / 2 + 585 = 1027 and y = (1080 - 653) / 2
		// = 213.
		GUI.Label(new Rect((float)((Screen.width - 1036) / 2 + 585), (float)((Screen.height - 653) / 2), 451f, 653f), "", backSkin);
		GUI.depth = 9;
		if (mInventoryManagerScript.PopupWindowIsModal)
		{
			GUI.enabled = false;
		}
		if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup())
		{
			GUI.enabled = false;
		}
		// Each tab header uses two groups at the panel rect. The first has no background and draws
		// the inactive tab images behind the panel. The second draws the panel background and the
		// tab buttons, and stays open until the EndGroup after the money counters. The active
		// tab's button is drawn but its click is ignored, so it acts as a label.
		if (ActiveInventoryTab == 0)
		{
			GUI.BeginGroup(PCStuffPanelRect);
			// In bank, trade, vendor, email, combi, enchant and dismantle modes, the nano and card
			// tabs are neither drawn nor clickable. The panel then stays on equipment.
			if (mInventoryManagerScript.InvenMode != GUIMode.eGui_Bank && mInventoryManagerScript.InvenMode != GUIMode.eGui_Trade && mInventoryManagerScript.InvenMode != GUIMode.eGui_Vendor && mInventoryManagerScript.InvenMode != GUIMode.eGui_Email && mInventoryManagerScript.InvenMode != GUIMode.eGui_Combi && mInventoryManagerScript.InvenMode != GUIMode.eGui_Enchant && mInventoryManagerScript.InvenMode != GUIMode.eGui_Dismantle)
			{
				if (rectNanoTabBut.Contains(Event.current.mousePosition))
				{
					GUI.DrawTexture(rectNanoTab, textureNanoTabOver);
				}
				else
				{
					GUI.DrawTexture(rectNanoTab, textureNanoTab);
				}
				if (localized.monsterCard == eMonsterCard.enable)
				{
					GUI.DrawTexture(rectMonsterTab, rectMonsterTabBut.Contains(Event.current.mousePosition) ? textureNanoTabOver : textureNanoTab);
				}
			}
			GUI.EndGroup();
			GUI.BeginGroup(PCStuffPanelRect, mInventoryManagerScript.FFInvBack);
			if (mInventoryManagerScript.InvenMode != GUIMode.eGui_Bank && mInventoryManagerScript.InvenMode != GUIMode.eGui_Trade && mInventoryManagerScript.InvenMode != GUIMode.eGui_Vendor && mInventoryManagerScript.InvenMode != GUIMode.eGui_Email && mInventoryManagerScript.InvenMode != GUIMode.eGui_Combi && mInventoryManagerScript.InvenMode != GUIMode.eGui_Enchant && mInventoryManagerScript.InvenMode != GUIMode.eGui_Dismantle && GUI.Button(rectNanoTabBut, TextManager.GetStr("NANOS"), style))
			{
				SoundUtil.Playsound("Tab_Click01");
				cnFirstUseSysManager.CheckCondition(40);
				vecScrollPos = new Vector2(0f, 0f);
				// Switching tabs resets the shared scroll position, so a new tab never opens at
				// the previous tab's offset.
				ActiveInventoryTab = 1;
			}
			if (localized.monsterCard == eMonsterCard.enable && mInventoryManagerScript.InvenMode != GUIMode.eGui_Bank && mInventoryManagerScript.InvenMode != GUIMode.eGui_Trade && mInventoryManagerScript.InvenMode != GUIMode.eGui_Vendor && mInventoryManagerScript.InvenMode != GUIMode.eGui_Email && mInventoryManagerScript.InvenMode != GUIMode.eGui_Combi && mInventoryManagerScript.InvenMode != GUIMode.eGui_Enchant && mInventoryManagerScript.InvenMode != GUIMode.eGui_Dismantle && GUI.Button(rectMonsterTabBut, TextManager.GetStr("CARDS"), style))
			{
				SoundUtil.Playsound("Tab_Click01");
				vecScrollPos = new Vector2(0f, 0f);
				ActiveInventoryTab = 2;
			}
			GUI.Button(rectItemTabBut, TextManager.GetStr("EQUIPMENT"), style);
		}
		else if (ActiveInventoryTab == 2)
		{
			GUI.BeginGroup(PCStuffPanelRect);
			if (rectItemTabBut.Contains(Event.current.mousePosition))
			{
				GUI.DrawTexture(rectItemTab, textureItemTabOver);
			}
			else
			{
				GUI.DrawTexture(rectItemTab, textureItemTab);
			}
			GUI.EndGroup();
			GUI.BeginGroup(PCStuffPanelRect, mInventoryManagerScript.FFNanoBack);
			GUI.DrawTexture(rectNanoTab, rectNanoTabBut.Contains(Event.current.mousePosition) ? textureNanoTabOver : textureNanoTab);
			// When nanotab_active.png cannot be loaded, the active card tab falls back to the nano
			// hover texture.
			GUI.DrawTexture(rectMonsterTab, (monsterTabTexture_active != null) ? monsterTabTexture_active : textureNanoTabOver);
			if (GUI.Button(rectItemTabBut, TextManager.GetStr("EQUIPMENT"), style))
			{
				SoundUtil.Playsound("Tab_Click01");
				vecScrollPos = new Vector2(0f, 0f);
				ActiveInventoryTab = 0;
			}
			if (GUI.Button(rectNanoTabBut, TextManager.GetStr("NANOS"), style))
			{
				SoundUtil.Playsound("Tab_Click01");
				cnFirstUseSysManager.CheckCondition(40);
				vecScrollPos = new Vector2(0f, 0f);
				ActiveInventoryTab = 1;
			}
			GUI.Button(rectMonsterTabBut, TextManager.GetStr("CARDS"), style);
		}
		else
		{
			GUI.BeginGroup(PCStuffPanelRect);
			// In NanoMachine mode, the other tabs are hidden and cannot be clicked, so the player
			// stays on the nano grid.
			if (mInventoryManagerScript.InvenMode != GUIMode.eGui_NanoMachine)
			{
				if (rectItemTabBut.Contains(Event.current.mousePosition))
				{
					GUI.DrawTexture(rectItemTab, textureItemTabOver);
				}
				else
				{
					GUI.DrawTexture(rectItemTab, textureItemTab);
				}
				if (localized.monsterCard == eMonsterCard.enable)
				{
					GUI.DrawTexture(rectMonsterTab, rectMonsterTabBut.Contains(Event.current.mousePosition) ? textureNanoTabOver : textureNanoTab);
				}
			}
			GUI.EndGroup();
			GUI.BeginGroup(PCStuffPanelRect, mInventoryManagerScript.FFNanoBack);
			if (mInventoryManagerScript.InvenMode != GUIMode.eGui_NanoMachine)
			{
				if (GUI.Button(rectItemTabBut, TextManager.GetStr("EQUIPMENT"), style))
				{
					vecScrollPos = new Vector2(0f, 0f);
					SoundUtil.Playsound("Tab_Click01");
					ActiveInventoryTab = 0;
				}
				if (localized.monsterCard == eMonsterCard.enable && GUI.Button(rectMonsterTabBut, TextManager.GetStr("CARDS"), style))
				{
					vecScrollPos = new Vector2(0f, 0f);
					SoundUtil.Playsound("Tab_Click01");
					ActiveInventoryTab = 2;
				}
			}
			GUI.Button(rectNanoTabBut, TextManager.GetStr("NANOS"), style);
		}
		// bInArea is public and is recalculated on every pass. It is true only when the pointer is
		// over the equipment grid on the equipment tab.
		bInArea = false;
		switch (ActiveInventoryTab)
		{
		case 0:
			if (EquipmentContentRect.Contains(Event.current.mousePosition))
			{
				bInArea = true;
			}
			DoEquipmentTab();
			// The shadow label is drawn after the grid so that it lies over the slots.
			GUI.Label(EquipmentContentShadowRect, "", shadowStyle);
			break;
		case 1:
			DoNanoTab();
			GUI.Label(NanoContentShadowRect, "", shadowStyle);
			break;
		}
		GUIStyle guistyle2 = new GUIStyle(style);
		guistyle2.alignment = TextAnchor.MiddleRight;
		int num = iFusionMatter;
		int num2 = 100000000;
		if (localized.newInv == eNewInv.enable)
		{
			GUI.DrawTexture(rectDexlabbut, mInventoryManagerScript.dexlabsbut);
			GUI.DrawTexture(rectTaros, mInventoryManagerScript.TarosBack);
			num = mInventoryManagerScript.ownstatus.iTaros;
			num2 = 100000000;
			// The counter is drawn as nine fixed digits in 12 px cells, dividing by powers of ten
			// from 100,000,000 down to 1. For example, 1234 Taros shows as 000001234. In a cell,
			// the leading zeros come from quotients of 0.
			for (int i = 0; i < 9; i++)
			{
				int num3 = num / num2;
				GUI.Label(new Rect(rectTaros.x + 2f + (float)(12 * i), rectTaros.y + 4f, 12f, 20f), num3.ToString(), guistyle2);
				num -= num3 * num2;
				num2 /= 10;
			}
		}
		else
		{
			GUI.DrawTexture(rectFusionMatter, mInventoryManagerScript.FusionMatterBack);
			for (int j = 0; j < 9; j++)
			{
				int num4 = num / num2;
				GUI.Label(new Rect(rectFusionMatter.x + 2f + (float)(12 * j), rectFusionMatter.y + 1f, 12f, 20f), num4.ToString(), guistyle2);
				num -= num4 * num2;
				num2 /= 10;
			}
			GUI.DrawTexture(rectTaros, mInventoryManagerScript.TarosBack);
			num = mInventoryManagerScript.ownstatus.iTaros;
			num2 = 100000000;
			for (int k = 0; k < 9; k++)
			{
				int num5 = num / num2;
				GUI.Label(new Rect(rectTaros.x + 2f + (float)(12 * k), rectTaros.y + 4f, 12f, 20f), num5.ToString(), guistyle2);
				num -= num5 * num2;
				num2 /= 10;
			}
		}
		// This closes the panel group opened in the tab header. The buttons after it are drawn at
		// the screen rects ScrollWindow computed.
		GUI.EndGroup();
		if (GUI.Button(rectCloseBut, "", style2))
		{
			bClose = true;
		}
		if (flag)
		{
			// Stack and sort are hidden while either selection mode is on, so the slot order
			// cannot change under a pending selection.
			if (!bMultiDeleteMode && !bLockMode && GUI.Button(rectStackBut, "", guistyle))
			{
				SoundUtil.ButtonSound();
				mInventoryManagerScript.StackInventoryItems();
			}
			GUIStyle guistyle3 = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("helpbut"));
			guistyle3.normal.background = sortButTexture_normal;
			guistyle3.hover.background = sortButTexture_hover;
			guistyle3.active.background = sortButTexture_normal;
			if (!bMultiDeleteMode && !bLockMode && GUI.Button(rectSortBut, "", guistyle3))
			{
				SoundUtil.ButtonSound();
				mInventoryManagerScript.SortInventoryItems();
			}
			// The lock button stays visible in lock mode, tinted yellow, so the same button
			// switches the mode off. GUI.backgroundColor is restored afterwards so the tint does
			// not spread to later controls.
			if (!bMultiDeleteMode)
			{
				GUIStyle guistyle4 = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("helpbut"));
				guistyle4.normal.background = lockButTexture_normal;
				guistyle4.hover.background = lockButTexture_hover;
				guistyle4.active.background = lockButTexture_normal;
				Color backgroundColor = GUI.backgroundColor;
				if (bLockMode)
				{
					GUI.backgroundColor = new Color(1f, 0.82f, 0.2f);
				}
				if (GUI.Button(rectLockBut, "", guistyle4))
				{
					SoundUtil.ButtonSound();
					bLockMode = !bLockMode;
				}
				GUI.backgroundColor = backgroundColor;
			}
		}
		else
		{
			// Leaving the equipment tab, or leaving mode 6, drops both modes and any pending
			// delete selection.
			if (bMultiDeleteMode)
			{
				bMultiDeleteMode = false;
				multiDelSlots.Clear();
			}
			bLockMode = false;
		}
		// A left click on the trash is handled here on MouseDown, and only when no item is being
		// dragged. Consuming the event keeps DragButton below from also treating it as a click.
		// Items dropped on the trash are still handled by DragButton, which gets the
		// eItemType_Trash type.
		if (flag && mInventoryManagerScript.mActiveDragItem == null && Event.current.type == EventType.MouseDown && Event.current.button == 0 && rectTrashBut.Contains(Event.current.mousePosition))
		{
			SoundUtil.ButtonSound();
			OnTrashClicked();
			Event.current.Use();
		}
		Color backgroundColor2 = GUI.backgroundColor;
		if (bMultiDeleteMode)
		{
			GUI.backgroundColor = new Color(1f, 0.45f, 0.45f);
		}
		// In multi-delete mode the trash button is tinted red. The previous background colour is
		// restored straight after.
		mInventoryManagerScript.DragButton(rectTrashBut, new GUIContent(""), style3, null, false, true, InventoryManagerScript.sItemType.eItemType_Trash, false, false);
		GUI.backgroundColor = backgroundColor2;
		if (GUI.Button(rectHelpBut, "", style4))
		{
			SoundUtil.ButtonSound();
			gameObject.SendMessage("ClickHelp");
		}
		GUI.backgroundColor = new Color(1f, 1f, 1f);
		// The card grid and its popup are rendered last, outside the panel group, so they draw
		// over everything else. The popup is drawn after the grid so it appears on top.
		if (ActiveInventoryTab == 2 && monsterCardContent != null)
		{
			monsterCardContent.Render();
			if (monsterCardPopup != null)
			{
				monsterCardPopup.Render();
			}
		}
	}

	private void DoNanoTab()
	{
		int num = 0;
		int num2 = 0;
		Rect rect = EquipmentContentRect;
		Vector2 vector = vecScrollPos;
		// The nano view holds 41 slots in 5 columns, so 9 rows: CeilToInt(8.4) is 9. With
		// SlotBoxSize 67 and a 2 px gap, each cell is 69 px, giving a 345x621 view.
		int num3 = Mathf.CeilToInt(8.4f);
		Rect viewRect = new Rect(0f, 0f, (float)(5 * (SlotBoxSize + 2)), (float)(num3 * (SlotBoxSize + 2)));
		// The scroll view is placed at EquipmentContentRect, the same rect the equipment grid
		// uses.
		vecScrollPos = PriteLioScrollWheel.Begin(rect, vector, viewRect, false, false);
		// The try block makes sure GUI.EndScrollView below always runs, even when a slot throws.
		// An exception logs and skips the rest of that pass's slots, and the begin/end scroll
		// calls stay balanced.
		try
		{
			for (int i = 0; i < 41; i++)
			{
				// Nano slots are inventory entries with slot type 5 and a SlotID from 0 to 40. A
				// slot with no entry is skipped, but it still takes up a grid cell.
				PlayerInventoryItem playerInventoryItem = Cached.InventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 5 && PII.SlotID == i);
				if (playerInventoryItem != null)
				{
					GUIStyle ffslot = mInventoryManagerScript.FFSlot;
					// The slot being dragged is drawn at half opacity in its own cell. GUI.color
					// is set back to opaque afterwards.
					if (mInventoryManagerScript.mDraggedControlID > 0 && mInventoryManagerScript.mActiveDragItem.SlotID == i)
					{
						GUI.color = new Color(1f, 1f, 1f, 0.5f);
						InventoryManagerScript inventoryManagerScript = mInventoryManagerScript;
						Rect rect2 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
						inventoryManagerScript.DragButton(rect2, new GUIContent(playerInventoryItem.icon), ffslot, playerInventoryItem, false, true, InventoryManagerScript.sItemType.eItemType_General, false, false);
						GUI.color = new Color(1f, 1f, 1f);
					}
					else
					{
						InventoryManagerScript inventoryManagerScript2 = mInventoryManagerScript;
						Rect rect3 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
						// In this branch a slot is drawn only when its entry has a subIcon. The
						// subIcon is overlaid 13 px down. When iOpt is -1, the nano group name is
						// also drawn in the cyan info style, sized to the text.
						if (playerInventoryItem.subIcon != null)
						{
							inventoryManagerScript2.DragButton(rect3, new GUIContent(playerInventoryItem.icon), ffslot, playerInventoryItem, false, true, InventoryManagerScript.sItemType.eItemType_General, false, false);
							GUI.Label(new Rect(rect3.x, rect3.y + 13f, 55f, 55f), playerInventoryItem.subIcon);
							if (playerInventoryItem.iOpt == -1)
							{
								string nanoGroupName = playerInventoryItem.NanoSlotDef.NanoGroupName;
								Vector2 vector2 = NanoSlotInfoStyle.CalcSize(new GUIContent(nanoGroupName));
								GUI.Label(new Rect(rect3.x + 19f, rect3.y + 49f, vector2.x, vector2.y), nanoGroupName, NanoSlotInfoStyle);
							}
						}
					}
				}
				// Cells fill row by row. Example: slot 7 sits at column 7 % 5 = 2 of row 1.
				num = (num + 1) % 5;
				if (num == 0)
				{
					num2++;
				}
			}
		}
		catch (Exception e)
		{
			Logger.LogError(e);
		}
		GUI.EndScrollView();
	}

	private void DoEquipmentTab()
	{
		int num = 0;
		int num2 = 0;
		Rect rect = EquipmentContentRect;
		Vector2 vector = vecScrollPos;
		// The equipment view is sized to ten rows of 69 px (690 px) and five columns (345 px),
		// whatever Cached.MaxBagSlotCount is.
		Rect viewRect = new Rect(0f, 0f, (float)(5 * (SlotBoxSize + 2)), (float)(10 * (SlotBoxSize + 2)));
		vecScrollPos = PriteLioScrollWheel.Begin(rect, vector, viewRect, false, false);
		for (int i = 0; i < Cached.MaxBagSlotCount; i++)
		{
			// Bag items are entries with slot type 1 whose SlotID matches the cell index. If the
			// list is null, every cell is treated as empty.
			PlayerInventoryItem playerInventoryItem = mInventoryManagerScript.PlayerInventoryList?.Find((PlayerInventoryItem PII) => PII.iSlotType == 1 && PII.SlotID == i);
			// A slot running the delete effect shows only that effect. Its item and its empty-slot
			// button are not drawn on that pass.
			if (ItemFx.IsDeleting(i))
			{
				ItemFx.DrawDelete(new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize), i);
			}
			else if (playerInventoryItem != null)
			{
				// The slot frame style is chosen by rarity through the key "FFSLOT_" followed by
				// iRarity, for example FFSLOT_2.
				GUIStyle ffslot = Cached.GUIStyles[string.Format("FFSLOT_{0}", playerInventoryItem.iRarity)];
				// Vendor-sell marking runs on top of the normal slot drawing, not instead of it.
				// Holding Ctrl and pressing the right button toggles the slot and fixes the
				// direction: add if it was unmarked, remove if it was marked. Ctrl-dragging over
				// more slots then applies the same direction to each one, until MouseUp.
				if (bVendorSellActive)
				{
					Event current = Event.current;
					bool flag = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
					Rect rect2 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
					if (flag && current.type == EventType.MouseDown && current.button == 1 && rect2.Contains(current.mousePosition))
					{
						vendorSellDragging = true;
						vendorSellDragAdd = !VendorSellManager.IsSelected(playerInventoryItem.SlotID);
						VendorSellManager.SetSelected(playerInventoryItem, vendorSellDragAdd);
						SoundUtil.ButtonSound();
						current.Use();
					}
					else if (flag && current.type == EventType.MouseDrag && vendorSellDragging && rect2.Contains(current.mousePosition))
					{
						VendorSellManager.SetSelected(playerInventoryItem, vendorSellDragAdd);
						current.Use();
					}
				}
				// In multi-delete mode, slots are drawn only on Repaint with a plain style draw
				// instead of DragButton, so items cannot be dragged or used while selecting.
				// Locked bag slots cannot be selected. Pressing on a slot sets whether the drag
				// adds or removes, and dragging across slots applies that to each one.
				if (bMultiSelectActive)
				{
					Rect rect3 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
					int slotID = playerInventoryItem.SlotID;
					bool flag2 = playerInventoryItem.iSlotType == 1 && LockManager.IsLocked(slotID);
					bool flag3 = multiDelSlots.Contains(slotID);
					Event current2 = Event.current;
					if (!flag2)
					{
						if (current2.type == EventType.MouseDown && current2.button == 0 && rect3.Contains(current2.mousePosition))
						{
							multiDelDragging = true;
							multiDelDragAdd = !flag3;
							if (multiDelDragAdd)
							{
								multiDelSlots.Add(slotID);
							}
							else
							{
								multiDelSlots.Remove(slotID);
							}
							flag3 = multiDelDragAdd;
							SoundUtil.ButtonSound();
							current2.Use();
						}
						else if (current2.type == EventType.MouseDrag && multiDelDragging && rect3.Contains(current2.mousePosition))
						{
							// The checks against flag3 keep a slot from being added twice or
							// removed when absent. The add or remove direction comes from the slot
							// first pressed.
							if (multiDelDragAdd && !flag3)
							{
								multiDelSlots.Add(slotID);
								flag3 = true;
							}
							else if (!multiDelDragAdd & flag3)
							{
								multiDelSlots.Remove(slotID);
								flag3 = false;
							}
							current2.Use();
						}
					}
					if (Event.current.type == EventType.Repaint)
					{
						ffslot.Draw(rect3, new GUIContent(playerInventoryItem.icon), rect3.Contains(Event.current.mousePosition), false, false, false);
						MonsterCardManager.DrawMobOverlay(rect3, playerInventoryItem);
					}
					if (playerInventoryItem.ItemType < InventoryManagerScript.sItemType.eItemType_Hand)
					{
						int combiID = ItemHelper.GetCombiID(playerInventoryItem.iOpt);
						// The enchant label shows the level minus one, and only when the result is
						// above zero. A level of 3 shows "+2", and level 1 shows nothing.
						int num3 = ItemHelper.GetEnchantLevel(playerInventoryItem.iOpt) - 1;
						if (localized.korEnchant == eKorEnchant.enable && num3 > 0)
						{
							GUI.Label(new Rect((float)num * ((float)SlotBoxSize + 2.35f), (float)(num2 * (SlotBoxSize + 2) + 54), 25f, 12f), "+" + num3, "enchantlevel");
						}
						if (localized.combine == eCombine.enable && combiID > 0)
						{
							GUI.Label(new Rect((float)(num * (SlotBoxSize + 2) + 36), (float)(num2 * (SlotBoxSize + 2) + 36), 26f, 26f), "", "combi");
						}
					}
					// Selected slots get a translucent red fill. Locked slots that cannot be
					// selected get a dark fill inset by 1 px.
					if (flag3)
					{
						Color color = GUI.color;
						GUI.color = new Color(1f, 0.2f, 0.2f, 0.45f);
						GUI.Label(rect3, GUIContent.none, multiDelSelStyle);
						GUI.color = color;
					}
					else if (flag2)
					{
						Rect rect4 = new Rect(rect3.x + 1f, rect3.y + 1f, rect3.width - 2f, rect3.height - 2f);
						Color color2 = GUI.color;
						GUI.color = new Color(0f, 0f, 0f, 0.6f);
						GUI.Label(rect4, GUIContent.none, multiDelSelStyle);
						GUI.color = color2;
					}
					if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General || playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
					{
						ItemHelper.DrawStackCount(new Rect((float)(num * (SlotBoxSize + 2) + 5), (float)(num2 * (SlotBoxSize + 2) + 5), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem.iOpt.ToString());
						ItemHelper.DrawCrateStamp(new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem);
					}
				}
				else if (bLockSelectActive)
				{
					Rect rect5 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
					int slotID2 = playerInventoryItem.SlotID;
					bool flag4 = LockManager.IsLockableType(playerInventoryItem.ItemType);
					Event current3 = Event.current;
					if (flag4)
					{
						if (current3.type == EventType.MouseDown && current3.button == 0 && rect5.Contains(current3.mousePosition))
						{
							lockDragging = true;
							lockDragTarget = !LockManager.IsLocked(slotID2);
							LockManager.SetLock(slotID2, lockDragTarget);
							SoundUtil.ButtonSound();
							current3.Use();
						}
						else if (current3.type == EventType.MouseDrag && lockDragging && rect5.Contains(current3.mousePosition))
						{
							LockManager.SetLock(slotID2, lockDragTarget);
							current3.Use();
						}
					}
					if (Event.current.type == EventType.Repaint)
					{
						ffslot.Draw(rect5, new GUIContent(playerInventoryItem.icon), rect5.Contains(Event.current.mousePosition), false, false, false);
						MonsterCardManager.DrawMobOverlay(rect5, playerInventoryItem);
					}
					if (!flag4)
					{
						Rect rect6 = new Rect(rect5.x + 1f, rect5.y + 1f, rect5.width - 2f, rect5.height - 2f);
						Color color3 = GUI.color;
						GUI.color = new Color(0f, 0f, 0f, 0.6f);
						GUI.Label(rect6, GUIContent.none, multiDelSelStyle);
						GUI.color = color3;
					}
					if (playerInventoryItem.ItemType < InventoryManagerScript.sItemType.eItemType_Hand)
					{
						int combiID2 = ItemHelper.GetCombiID(playerInventoryItem.iOpt);
						int num4 = ItemHelper.GetEnchantLevel(playerInventoryItem.iOpt) - 1;
						if (localized.korEnchant == eKorEnchant.enable && num4 > 0)
						{
							GUI.Label(new Rect((float)num * ((float)SlotBoxSize + 2.35f), (float)(num2 * (SlotBoxSize + 2) + 54), 25f, 12f), "+" + num4, "enchantlevel");
						}
						if (localized.combine == eCombine.enable && combiID2 > 0)
						{
							GUI.Label(new Rect((float)(num * (SlotBoxSize + 2) + 36), (float)(num2 * (SlotBoxSize + 2) + 36), 26f, 26f), "", "combi");
						}
					}
					if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General || playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
					{
						ItemHelper.DrawStackCount(new Rect((float)(num * (SlotBoxSize + 2) + 5), (float)(num2 * (SlotBoxSize + 2) + 5), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem.iOpt.ToString());
						ItemHelper.DrawCrateStamp(new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem);
					}
				}
				else
				{
					// Equipment types below Food, and vehicles, use the red slot box when the
					// inventory manager reports that they cannot be equipped with their current ID
					// and option.
					if ((playerInventoryItem.ItemType < InventoryManagerScript.sItemType.eItemType_Food || playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle) && !mInventoryManagerScript.EnableEquip((int)playerInventoryItem.ItemType, playerInventoryItem.iID, playerInventoryItem.iOpt))
					{
						ffslot = mInventoryManagerScript.redItemBox;
					}
					// The slot whose item is being dragged is drawn at half opacity, with its
					// enchant and combi marks, and GUI.color is then set back to opaque.
					if (mInventoryManagerScript.mDraggedControlID > 0 && mInventoryManagerScript.mActiveDragItem.SlotID == i)
					{
						GUI.color = new Color(1f, 1f, 1f, 0.5f);
						InventoryManagerScript inventoryManagerScript = mInventoryManagerScript;
						Rect rect7 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
						inventoryManagerScript.DragButton(rect7, new GUIContent(playerInventoryItem.icon), ffslot, playerInventoryItem, true, true, InventoryManagerScript.sItemType.eItemType_General, false, false);
						if (playerInventoryItem.ItemType < InventoryManagerScript.sItemType.eItemType_Hand)
						{
							int combiID3 = ItemHelper.GetCombiID(playerInventoryItem.iOpt);
							int num5 = ItemHelper.GetEnchantLevel(playerInventoryItem.iOpt) - 1;
							if (localized.korEnchant == eKorEnchant.enable && num5 > 0)
							{
								GUI.Label(new Rect((float)num * ((float)SlotBoxSize + 2.35f), (float)(num2 * (SlotBoxSize + 2) + 54), 25f, 12f), "+" + num5, "enchantlevel");
							}
							if (localized.combine == eCombine.enable && combiID3 > 0)
							{
								GUI.Label(new Rect((float)(num * (SlotBoxSize + 2) + 36), (float)(num2 * (SlotBoxSize + 2) + 36), 26f, 26f), "", "combi");
							}
						}
						GUI.color = new Color(1f, 1f, 1f);
					}
					else
					{
						InventoryManagerScript inventoryManagerScript2 = mInventoryManagerScript;
						Rect rect8 = new Rect((float)((float)num * ((float)SlotBoxSize + 2f)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
						// flag5 can only be true on Repaint. On that pass DragButton gets empty
						// content and ItemFx draws the punch-animated icon instead. On input
						// passes DragButton still gets the real icon.
						bool flag5 = Event.current.type == EventType.Repaint && ItemFx.IsPunching(playerInventoryItem.SlotID, playerInventoryItem.iID);
						inventoryManagerScript2.DragButton(rect8, flag5 ? GUIContent.none : new GUIContent(playerInventoryItem.icon), ffslot, playerInventoryItem, true, true, InventoryManagerScript.sItemType.eItemType_General, false, false);
						if (flag5)
						{
							ItemFx.DrawPunchIcon(rect8, ffslot, playerInventoryItem.icon, playerInventoryItem.SlotID, playerInventoryItem.iID);
						}
						if (playerInventoryItem.ItemType < InventoryManagerScript.sItemType.eItemType_Hand)
						{
							int combiID4 = ItemHelper.GetCombiID(playerInventoryItem.iOpt);
							int num6 = ItemHelper.GetEnchantLevel(playerInventoryItem.iOpt) - 1;
							if (localized.korEnchant == eKorEnchant.enable && num6 > 0)
							{
								GUI.Label(new Rect((float)num * ((float)SlotBoxSize + 2.35f), (float)(num2 * (SlotBoxSize + 2) + 54), 25f, 12f), "+" + num6, "enchantlevel");
							}
							if (localized.combine == eCombine.enable && combiID4 > 0)
							{
								GUI.Label(new Rect((float)(num * (SlotBoxSize + 2) + 36), (float)(num2 * (SlotBoxSize + 2) + 36), 26f, 26f), "", "combi");
							}
						}
					}
					if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General || playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
					{
						// A slot whose stack count recently increased has its count drawn in a
						// pulsing colour. Hovering the slot clears the effect for that slot at
						// once, and GUI.color is restored after the count is drawn.
						bool flag6 = ItemFx.IsIncreased(playerInventoryItem.SlotID, playerInventoryItem.iID);
						if (flag6)
						{
							Rect rect9 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
							if (rect9.Contains(Event.current.mousePosition))
							{
								ItemFx.ClearIncreaseSlot(playerInventoryItem.SlotID);
								flag6 = false;
							}
						}
						Color color4 = GUI.color;
						if (flag6)
						{
							GUI.color = ItemFx.CountPulseColor(playerInventoryItem.SlotID);
						}
						ItemHelper.DrawStackCount(new Rect((float)(num * (SlotBoxSize + 2) + 5), (float)(num2 * (SlotBoxSize + 2) + 5), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem.iOpt.ToString());
						if (flag6)
						{
							GUI.color = color4;
						}
						ItemHelper.DrawCrateStamp(new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem);
					}
					if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Quest)
					{
						GUI.Label(new Rect((float)(num * (SlotBoxSize + 2) + 5), (float)(num2 * (SlotBoxSize + 2) + 5), (float)SlotBoxSize, (float)SlotBoxSize), TextManager.GetStr("Quest") + " " + playerInventoryItem.iID.ToString());
					}
					// The quick-item cooldown overlay is inset by 2 px on every side of the slot.
					GameCondition.QuickItemCool(new Rect((float)(num * (SlotBoxSize + 2) + 2), (float)(num2 * (SlotBoxSize + 2) + 2), (float)(SlotBoxSize - 4), (float)(SlotBoxSize - 4)), playerInventoryItem);
				}
				// Slots marked for vendor sale get a translucent green fill, which is drawn after
				// any of the three modes.
				if (bVendorSellActive && VendorSellManager.IsSelected(playerInventoryItem.SlotID))
				{
					Rect rect10 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
					Color color5 = GUI.color;
					GUI.color = new Color(0.2f, 1f, 0.35f, 0.45f);
					GUI.Label(rect10, GUIContent.none, multiDelSelStyle);
					GUI.color = color5;
				}
				if (LockManager.ShouldDrawBag(playerInventoryItem.SlotID))
				{
					LockManager.DrawBadgeBag(new Rect((float)(num * (SlotBoxSize + 2) + (SlotBoxSize - 22)), (float)(num2 * (SlotBoxSize + 2) + 2), 20f, 20f), playerInventoryItem.SlotID);
				}
				BoundManager.DrawBadgeBag(new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem.SlotID, (int)playerInventoryItem.ItemType, playerInventoryItem.iID);
				DyeManager.DrawBadgeBag(new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize), playerInventoryItem.SlotID);
			}
			else if (mInventoryManagerScript.mDraggedControlID > 0)
			{
				GUI.backgroundColor = new Color(0.7f, 0.7f, 0.7f);
				InventoryManagerScript inventoryManagerScript3 = mInventoryManagerScript;
				Rect rect11 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
				inventoryManagerScript3.DragButton(rect11, new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem(1, i, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, true, InventoryManagerScript.sItemType.eItemType_General, false, false);
				GUI.backgroundColor = new Color(1f, 1f, 1f);
			}
			else
			{
				InventoryManagerScript inventoryManagerScript4 = mInventoryManagerScript;
				Rect rect12 = new Rect((float)(num * (SlotBoxSize + 2)), (float)(num2 * (SlotBoxSize + 2)), (float)SlotBoxSize, (float)SlotBoxSize);
				inventoryManagerScript4.DragButton(rect12, new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem(1, i, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, true, InventoryManagerScript.sItemType.eItemType_General, false, false);
			}
			// Same row-by-row layout as the nano grid: after column 4 the next cell starts a new
			// row.
			if (num == 4)
			{
				num = 0;
				num2++;
			}
			else
			{
				num++;
			}
		}
		// Drag painting for selection, lock and vendor sale ends on the first MouseUp the grid
		// sees. The selection and lock flags are cleared only while one of those two modes is
		// active.
		if ((bMultiSelectActive || bLockSelectActive) && Event.current.type == EventType.MouseUp)
		{
			multiDelDragging = false;
			lockDragging = false;
		}
		if (bVendorSellActive && Event.current.type == EventType.MouseUp)
		{
			vendorSellDragging = false;
		}
		GUI.EndScrollView();
	}

	/// <summary>
	/// A positive f scrolls toward the top. No clamping is done here; the value is passed to the
	/// next scroll view begin as it is.
	/// </summary>
	public void Scroll(float f)
	{
		vecScrollPos.y -= f;
	}

	/// <summary>
	/// Selects the shown tab: 0 is equipment, 1 is nanos and 2 is cards. The starting -1 shows the
	/// nano header with no grid until a tab is chosen.
	/// </summary>
	public int ActiveInventoryTab = -1;

	public GameObject mInventoryManager;

	public Rect PCStuffPanelRect;

	public Rect EquipmentContentRect;

	public Rect EquipmentContentShadowRect;

	public Rect NanoContentRect;

	public Rect NanoContentShadowRect;

	public Rect rectFusionMatter;

	public Rect rectTaros;

	public Rect rectFusionMatterLabel;

	public Rect rectTarosLabel;

	public Rect rectDexlabbut;

	private InventoryManagerScript mInventoryManagerScript;

	public Texture2D backImage;

	public bool bSend;

	/// <summary>
	/// The side length of a slot in pixels. Cells are laid out at SlotBoxSize + 2, so 69 px apart.
	/// </summary>
	private int SlotBoxSize = 67;

	public Rect rectNanoTab;

	public Rect rectItemTab;

	public Rect rectNanoTabBut;

	public Rect rectItemTabBut;

	public Rect rectCloseBut;

	public Vector2 vec2Close;

	public Rect rectTrashBut;

	public Vector2 vec2Trash;

	public Rect rectHelpBut;

	public Vector2 vec2Help;

	public Rect rectHammerBut;

	public Vector2 vec2Hammer;

	/// <summary>
	/// One scroll position is shared by all tabs. It is reset when a tab is switched and when the
	/// panel is enabled.
	/// </summary>
	private Vector2 vecScrollPos = new Vector2(0f, 0f);

	/// <summary>
	/// Static, so every panel instance shows the same fusion matter value. It is only drawn in the
	/// layout used when newInv is not enabled.
	/// </summary>
	public static int iFusionMatter;

	public static int iTaros;

	/// <summary>
	/// Slide-in progress from 0 to 1. It drives the easing in ScrollWindow, and controls stay
	/// disabled until it reaches 1.
	/// </summary>
	private float fWindowScroll;

	private float fScrollStart;

	public float fScrollFos;

	private GUIStyle equipTitleStype;

	private GUIStyle shadowStyle;

	private GUIStyle backSkin;

	public Texture textureNanoTab;

	public Texture textureNanoTabOver;

	public Texture textureItemTab;

	public Texture textureItemTabOver;

	private Texture2D stackButTexture_normal;

	private Texture2D stackButTexture_hover;

	/// <summary>
	/// The height ScrollWindow gives EquipmentContentRect on every pass.
	/// </summary>
	public float fHeight = 500f;

	/// <summary>
	/// Set by the close button in OnGUI and used once in Update.
	/// </summary>
	private bool bClose;

	public bool bInArea;

	public bool bHide;

	public GUIStyle NanoSlotInfoStyle;

	public Vector2 vec2Stack;

	public Rect rectStackBut;

	private Texture2D sortButTexture_normal;

	private Texture2D sortButTexture_hover;

	public Vector2 vec2Sort;

	public Rect rectSortBut;

	public bool bLockMode;

	private bool bLockSelectActive;

	private bool lockDragging;

	private bool lockDragTarget;

	private Texture2D lockButTexture_normal;

	private Texture2D lockButTexture_hover;

	public Vector2 vec2Lock;

	public Rect rectLockBut;

	private bool bVendorSellActive;

	private bool vendorSellDragging;

	private bool vendorSellDragAdd;

	private Content monsterCardContent;

	private CardPopupContent monsterCardPopup;

	public Rect rectMonsterTab;

	public Rect rectMonsterTabBut;

	private Texture2D monsterTabTexture_active;

	/// <summary>
	/// Turned on and off by the trash button. Even when set, selection takes effect only while the
	/// equipment tab is shown in mode 6; see bMultiSelectActive.
	/// </summary>
	public bool bMultiDeleteMode;

	private bool bMultiSelectActive;

	/// <summary>
	/// The bag SlotIDs chosen for deletion. The click and drag paths check membership before
	/// adding, so an ID appears at most once.
	/// </summary>
	public List<int> multiDelSlots;

	private bool multiDelDragging;

	/// <summary>
	/// The direction of the current delete-selection drag: true adds the slots it passes, false
	/// removes them. It is set from the slot first pressed.
	/// </summary>
	private bool multiDelDragAdd;

	private Texture2D multiDelSelTex;

	private GUIStyle multiDelSelStyle;
}
