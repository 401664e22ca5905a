/*
 * Draws a sliding IMGUI street-stall window and keeps its item rows in step with server replies.
 * The window serves three modes: setting up the player's own stall (slot type 17), browsing
 * another player's stall, and managing one's own open stall, where Items and Sold Items tabs
 * appear (both slot type 18). Server callbacks (SetReady, RegistItem, UnregistItem, SetListItem,
 * ShowListItem, StoreStart, SellItem) fill the private registered-item list and the shared
 * inventory manager's item list. OnGUI then reads those inventory rows by slot type and bank slot
 * each frame to draw the list and buttons. ShowWindow should run before a new stall is loaded,
 * because it removes slot type 17 and 18 rows left over from the last stall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Models;
using Helpers;
/// <summary>
/// One instance draws the whole window. Its registered-item list, sold list and mode fields hold
/// the state that OnGUI reads on every frame.
/// </summary>
public class Panel_UserStore : MonoBehaviour
{
	// Signpost text field style.
	private GUIStyle signFieldStyle;
	// Slot style with the hover background used as the normal background.
	private GUIStyle slotHoverStyle;
	// 0 = Items, 1 = "Sold Items". The tabs are only shown for eReturnStore.
	private int activeTab = 0;
	// Which stand this window is inspecting, looked up via StallManager.
	private int stallPcID = 0;
	/// <summary>
	/// While true, OnGUI turns GUI.enabled off for the whole window, so no button responds.
	/// </summary>
	public bool bSend;
	public GameObject mInventoryManager;
	/// <summary>
	/// Price labels turn red for unaffordable items only when this is 1; any other value uses the
	/// price-band colours.
	/// </summary>
	public int iMode;
	/// <summary>
	/// Selects which inventory rows DoSlot, CountRows and the OPEN STORE check read: 17 after
	/// SetReady, 18 after ShowListItem.
	/// </summary>
	private int iSlotType;
	
	public Rect UserVenvorRect;
	public Rect StoreDlgRect;
	public Rect rectStoreinfo;
	public Rect tableRect;
	public Rect rectendorDlg;
	public Rect rectStoreTitle;
	public Rect rectNpcName;
	public Rect itemIconRect;
	public Rect rectStore;
	public Rect NpcFace;
	public Rect NpcName;
	/// <summary>
	/// One scroll offset is shared by both tabs, which is why each tab switch resets it to zero.
	/// </summary>
	public Vector2 vecScrollPos;
	public Vector2 vecVenderListPos;
	public Texture backFillImage;
	public Texture backImage;
	// Items / Sold Items tab bar at the top of the shop list.
	public Rect rectBuybackTabBut;
	public Rect rectBuybackTab;
	public Rect rectBuyTabBut;
	public Rect rectBuyTab;
	public Texture textureBuybackTabOver;
	public Texture textureBuybackTabNor;
	public Texture textureBuybackTab;
	public Texture textureBuyTabOver;
	public Texture textureBuyTabNor;
	public Texture textureBuyTab;
	/// <summary>
	/// Start overwrites these two defaults with y = 595.
	/// </summary>
	public Rect rectStoreStart = new Rect(313f, 586f, 161f, 25f);
	public Rect rectGame = new Rect(30f, 586f, 161f, 25f);
	public Rect listBackRect;
	public Rect tableShadowRect;
	public bool bInArea;
	/// <summary>
	/// A 66x66 icon cell. Its x and y are moved for each row, so it only holds the position of the
	/// row drawn last.
	/// </summary>
	private Rect rectItemBox=new Rect(0,0,66,66);
	private Vector2 vecItemPos = new Vector2(4f, 5f);
	private Rect rectItemName = new Rect(0, 0, 300, 20);
	private Vector2 vecItemNamePos = new Vector2(82f, 8f);
	private Vector2 vecItemLavelPos = new Vector2(82f, 22f);
	// Item list entries occupy 80px spacing: icon at left, name, level
	// and price.
	private Rect rectItemPrice = new Rect(0f, 0f, 134f, 20f);
	private Vector2 vecItemPrice = new Vector2(262f, 50f);
	public Transform npc;
	public Texture npcIcon;
	private int mItemNums;
	private string mUserName = "";
	public Texture itmeBar;
	// Red-tint overlay for cells the player can't equip.
	private GUIStyle redItemBox;
	private GUIStyle ItemBox;
	private InventoryManagerScript mInventoryManagerScript;
	/// <summary>
	/// Slide-in progress from 0 to 1. ShowWindow resets it to 0 so the window slides in again.
	/// </summary>
	private float fWindowScroll;
	/// <summary>
	/// Slide speed. The slide takes 1 / fScrollFos seconds, so the value of 1 set in Start gives
	/// one second.
	/// </summary>
	public float fScrollFos;
	public Texture infoTexture;
	private sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC stroeSucc;
	/// <summary>
	/// Number of slots DoSlot walks. For listings it is the highest list slot plus one, so it can
	/// exceed the number of items.
	/// </summary>
	private int itemSlotNums;
	/// <summary>
	/// eMyStore, eUserStore or eReturnStore. It picks the buttons, the tabs and how a row click is
	/// handled.
	/// </summary>
	private cnStore.eStoreMode storeMode;
	/// <summary>
	/// 0 while the own stall is still being set up (sign field and OPEN STORE), 1 after StoreStart
	/// (CLOSE STORE and GO TO GAME).
	/// </summary>
	private int storeFlag;
	/// <summary>
	/// Live registered items keyed by iListSlot. SellItem, UnregistItem and AddLiveLot remove
	/// entries by that key.
	/// </summary>
	private List<sRegistItem> list = new List<sRegistItem>();
	private string stallTitle = "";
	/// <summary>
	/// Static, so SetReady's value is shared by every instance of this panel.
	/// </summary>
	public static int MaxSlots = 15;
	// Sold history: list slots >= 100, shown on the Sold Items tab.
	private List<sRegistItem> soldList = new List<sRegistItem>();

	// Owner name shown in the window title.
	public void SetOwnerName(string name)
	{
		// A null name is stored as empty, which makes RenderNpc fall back to the plain "Store"
		// title.
		mUserName = name == null ? "" : name.Trim();
	}

	public string StallTitle
	{
		get
		{
			// Returns the sign text, or an empty string when none is set.
			if (stallTitle != null)
				return stallTitle;
			return "";
		}
	}

	/// <summary>
	/// Fixed layout rectangles, all relative to their enclosing GUI groups. The inventory manager
	/// is looked up once here, and its skin supplies the red overlay style.
	/// </summary>
	void Start()
	{
		StoreDlgRect = new Rect(11, 132, 486, 528);
		listBackRect = new Rect(0f, 20, 486, 485);
		tableRect = new Rect(2f, 32, 479f, 410f);
		vecVenderListPos = new Vector2(10f, 10f);
		tableShadowRect = new Rect(2, 3, 450f, 412f);
		rectStoreinfo = new Rect(3, 9, 481f, 87f);
		rectStoreTitle = new Rect(14, 10, 455f, 20f);
		rectNpcName = new Rect(14, 30, 300f, 20f);
		NpcFace = new Rect(10, 15, 128, 128);
		NpcName = new Rect(150f, 30f, 200f, 30f);
		rectStore = new Rect(10, 150, 80f, 30f);
		rectBuybackTabBut = new Rect(90f, 5f, 90f, 15f);
		rectBuybackTab = new Rect(54f, 0f, 169f, 27f);
		rectBuyTabBut = new Rect(10f, 5f, 80f, 15f);
		rectBuyTab = new Rect(1f, 0f, 95f, 27f);
		rectStoreStart = new Rect(313f, 595f, 161f, 25f);
		rectGame = new Rect(30f, 595f, 161f, 25f);
		// Manager index 11 gives the object that holds InventoryManagerScript. ShowWindow repeats
		// this lookup.
		mInventoryManager = GlobalManager.GetManager(11);
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
		redItemBox = mInventoryManagerScript.FFGuiSkin.GetStyle("redItemBox");
		fScrollFos = 1f;
	}

	void DrawListBack()
	{
		// Draws the list backdrop and the tab bar inside StoreDlgRect, then the rows through
		// RenderItem, so row coordinates are relative to that group.
		GUIStyle userButton = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		GUIStyle listBack = mInventoryManagerScript.FFGuiSkin.GetStyle("vendorlistback");
		GUIStyle listBarBack = mInventoryManagerScript.FFGuiSkin.GetStyle("vendorlistbackbar");
		GUI.BeginGroup(StoreDlgRect);
		GUI.Label(listBackRect, "", listBack);

		// Return stores expose the Items / Sold Items tabs at the top of the list.
		bool showTabs = storeMode == cnStore.eStoreMode.eReturnStore;
		if (showTabs)
		{
			// The three sold-tab textures load together the first time return-store mode is drawn,
			// and only the first texture is checked for that.
			if (textureBuybackTab == null)
			{
				textureBuybackTab = AssetLoader.LoadCustom("FFRGui/Main/vendorTab2.png", typeof(Texture2D), true, true) as Texture;
				textureBuybackTabNor = AssetLoader.LoadCustom("FFRGui/Main/vendorTab2Nor.png", typeof(Texture2D), true, true) as Texture;
				textureBuybackTabOver = AssetLoader.LoadCustom("FFRGui/Main/vendorTab2Over.png", typeof(Texture2D), true, true) as Texture;
			}
		}

		// Items tab active: the sold tab backdrop shows its hover texture while the mouse is over
		// its button. The Item button here does nothing because that tab is already selected.
		if (showTabs && activeTab == 0)
		{
			// Items tab (backdrop) drawn first; Sold tab button overlays it.
			Texture backdrop = rectBuybackTabBut.Contains(Event.current.mousePosition) ? textureBuybackTabOver : textureBuybackTabNor;
			if (backdrop != null) GUI.DrawTexture(rectBuybackTab, backdrop);
			GUI.Label(new Rect(0, 20, 486, 13), "", listBarBack);
			if (textureBuyTab != null) GUI.DrawTexture(rectBuyTab, textureBuyTab);
			if (GUI.Button(rectBuybackTabBut, TextManager.GetStr("Sold Items"), userButton))
			{
				activeTab = 1;
				vecScrollPos = Vector2.zero;
				SoundUtil.Playsound("Tab_Click01");
			}
			GUI.Button(rectBuyTabBut, TextManager.GetStr("Item"), userButton);
		}
		else if (showTabs)
		{
			// Sold tab active; Items tab button is the clickable back.
			if (textureBuyTab != null) GUI.DrawTexture(rectBuyTab, textureBuyTab);
			GUI.Label(new Rect(0, 20, 486, 13), "", listBarBack);
			if (textureBuybackTab != null) GUI.DrawTexture(rectBuybackTab, textureBuybackTab);
			if (GUI.Button(rectBuyTabBut, TextManager.GetStr("Item"), userButton))
			{
				activeTab = 0;
				vecScrollPos = Vector2.zero;
				SoundUtil.Playsound("Tab_Click01");
			}
			GUI.Button(rectBuybackTabBut, TextManager.GetStr("Sold Items"), userButton);
		}
		else
		{
			// Other modes: just show the static Items bar, no tab toggling.
			GUI.Label(new Rect(0, 20, 486, 13), "", listBarBack);
			GUI.DrawTexture(rectBuyTab, textureBuyTab);
			GUI.Button(rectBuyTabBut, TextManager.GetStr("Item"), userButton);
		}
		RenderItem();
		GUI.EndGroup();
	}

	/// <summary>
	/// Info strip: the owner title first, then the stall label 22px lower, then earnings another
	/// 18px lower when shown.
	/// </summary>
	void RenderNpc()
	{
		// Title, then the stall label (with the remaining time on our own stand).
		GUI.BeginGroup(rectStoreinfo, infoTexture);
		string ownerName = mUserName;
		// Example: owner "Mira" gives "Mira" followed by the localised "'s Store". An empty name
		// gives just "Store".
		string title = ownerName == null || ownerName.Length == 0 ? TextManager.GetStr("Store") : ownerName + TextManager.GetStr("'s Store");
		GUI.Label(rectStoreTitle, title);
		StallManager.StallInfo info = StallInfo();
		if (info != null)
		{
			Rect idRect = new Rect(rectStoreTitle.x, rectStoreTitle.y + 22, 460, 20);
			string stallLabel = info.Title == null || info.Title.Length == 0 ? TextManager.GetStr("Player Store") : info.Title;
			// The remaining time is appended only for the player's own stall. Other stalls show
			// the label alone.
			GUI.Label(idRect, info.IsMine
				? stallLabel + "   " + StallManager.FormatRemaining(info)
				: stallLabel);
			// Earnings line for own shop only.
			if (info.IsMine && info.Earnings > 0)
			{
				idRect.y += 18;
				// The colour is set back to white straight away so later labels are not tinted
				// yellow.
				GUI.color = Color.yellow;
				GUI.Label(idRect, TextManager.GetStr("Collected") + " " + string.Format("{0:N0}", info.Earnings) + " " + TextManager.GetStr("TAROS"));
				GUI.color = Color.white;
			}
		}
		GUI.EndGroup();
	}

	// The stall record for the currently inspected window; none while
	// setting up our own store.
	StallManager.StallInfo StallInfo()
	{
		// Returns null in eMyStore, so neither the stall label nor STOP SELLING appears while the
		// stall is being set up.
		if (storeMode == cnStore.eStoreMode.eMyStore) return null;
		return StallManager.Get(stallPcID);
	}

	/// <summary>
	/// Stores the stall-owner id that StallInfo passes to StallManager.Get.
	/// </summary>
	public void SetStallTarget(int stallPcID)
	{
		this.stallPcID = stallPcID;
	}
	/// <summary>
	/// Returns the plain slot style, or a copy that shows the hover background as its normal look
	/// while the mouse is over the rect.
	/// </summary>
	GUIStyle SlotFrameStyle(Rect rect)
	{
		// Use the slot's hover background while the mouse sits over the rect.
		GUIStyle slotStyle = mInventoryManagerScript.FFSlot;
		if (rect.Contains(Event.current.mousePosition) && slotStyle.hover.background != null)
		{
			// The copy is built once and cached. Later changes to FFSlot are not carried into it.
			if (slotHoverStyle == null)
			{
				slotHoverStyle = new GUIStyle(slotStyle);
				slotHoverStyle.normal.background = slotStyle.hover.background;
			}
			return slotHoverStyle;
		}
		return slotStyle;
	}

	/// <summary>
	/// Draws one row's icon, badges, name, level and price at row index n. Each row is 80px tall,
	/// so row 2 puts the icon at y = 5 + 160 = 165.
	/// </summary>
	void DrawItemInfo(Models.PlayerInventoryItem pItem, int n)
	{
		// An empty slot draws only the empty-slot frame, with no name or price.
		if (pItem == null)
		{
			GUI.Button(rectItemBox, "", mInventoryManagerScript.FFSlotEmpty);
			return;
		}
		GUIStyle userButton = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		cnItemDisplayInfo p = new cnItemDisplayInfo();
		p.SetData((int)pItem.ItemType, pItem.iID, pItem.iOpt);
		rectItemBox.x = vecItemPos.x;
		rectItemBox.y = vecItemPos.y + 80 * n;
		int iVal = pItem.iTaros;
		// Unaffordable items draw the icon first and then a 40%-alpha overlay on top, which dims
		// it. Affordable items draw the overlay underneath at full strength.
		if (iVal > mInventoryManagerScript.ownstatus.iTaros)
		{
			// Types 0 to 6 and vehicles count as equipment. Only these use the red overlay when
			// EnableEquip refuses them.
			if ((int)pItem.ItemType <= 6 || pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
			{
				if (!mInventoryManagerScript.EnableEquip((int)pItem.ItemType, pItem.iID, pItem.iOpt))
				{
					GUI.Button(rectItemBox, p.Icon, userButton);
					GUI.color = new Color(1f, 1f, 1f, 0.4f);
					GUI.Label(rectItemBox, "", redItemBox);
					GUI.color = Color.white;
				}
				else
				{
					GUI.Button(rectItemBox, p.Icon, userButton);
					GUI.color = new Color(1f, 1f, 1f, 0.4f);
					GUI.Label(rectItemBox, "", SlotFrameStyle(rectItemBox));
					GUI.color = Color.white;
				}
			}
			else
			{
				GUI.Button(rectItemBox, p.Icon, userButton);
				GUI.color = new Color(1f, 1f, 1f, 0.4f);
				GUI.Label(rectItemBox, "", SlotFrameStyle(rectItemBox));
				GUI.color = Color.white;
			}
		}
		else
		{
			// Affordable item: equipment cells are still dimmed when the
			// player can't equip them.
			bool isEquip = (int)pItem.ItemType <= 6 || pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle;
			if (isEquip && !mInventoryManagerScript.EnableEquip((int)pItem.ItemType, pItem.iID, pItem.iOpt))
			{
				GUI.Label(rectItemBox, "", redItemBox);
				GUI.Button(rectItemBox, p.Icon, userButton);
			}
			else
			{
				GUI.Label(rectItemBox, "", SlotFrameStyle(rectItemBox));
				GUI.Button(rectItemBox, p.Icon, userButton);
			}
		}
		// Badge drawing is shared for all items. General and chest items show iOpt as a stack
		// count, and other items read it as packed enhancement values.
		MonsterCardManager.DrawMobOverlay(rectItemBox, pItem);
		if (pItem.ItemType == InventoryManagerScript.sItemType.eItemType_General
			|| pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
		{
			ItemHelper.DrawStackCount(
				new Rect(rectItemBox.left + 5, rectItemBox.top + 5, rectItemBox.width - 4, rectItemBox.height - 4),
				pItem.iOpt.ToString());
		}
		else
		{
		// The high 16 bits of iOpt drive the combine badge and the low 16 bits minus one give the
		// enchant level. Example: iOpt 0x00010004 shows the badge and "+3".
		int korEnchPlusL = (pItem.iOpt >> 16) & 0xFFFF;
		if (localized.combine == eCombine.ACTIVE && korEnchPlusL > 0)
		{
			GUI.Label(
				new Rect(rectItemBox.x + 38, rectItemBox.y + 38, 26, 26),
				"",
				mInventoryManagerScript.FFGuiSkin.GetStyle("combi"));
		}
		if (localized.korEnchant == eKorEnchant.ACTIVE)
		{
			// A low half of 0 or 1 gives 0 or less, so no "+" label is drawn.
			int korEnchPlus = (pItem.iOpt & 0xFFFF) - 1;
			if (korEnchPlus > 0)
			{
				GUI.Label(
					new Rect(rectItemBox.x + 1, rectItemBox.y + rectItemBox.height - 15, 25, 12),
					"+" + korEnchPlus.ToString(),
					mInventoryManagerScript.FFGuiSkin.GetStyle("enchantlevel"));
			}
		}
		}
		ItemHelper.DrawCrateStamp(rectItemBox, pItem);
		DyeManager.DrawBadgeForItem(rectItemBox, pItem);
		rectItemName.x = vecItemNamePos.x;
		rectItemName.y = vecItemNamePos.y + 80 * n;
		GUI.Label(rectItemName, p.Name);
		if (p.iLevel > 0)
		{
			GUI.color = Color.yellow;
			rectItemName.x = vecItemLavelPos.x;
			rectItemName.y = vecItemLavelPos.y + 80 * n;
			GUI.Label(rectItemName, TextManager.GetStr("LEVEL") + " " + p.iLevel.ToString());
		}
		// Red when buying and the price is out of reach; otherwise tinted by price band.
		if (iMode == 1 && iVal > mInventoryManagerScript.ownstatus.iTaros)
			GUI.color = Color.red;
		else
		{
			GUI.color = Color.white;
			if (iVal < 1000) GUI.color = new Color(0.4f, 0.4f, 0.4f);
			else if (iVal < 10000) GUI.color = Color.white;
			else if (iVal < 100000) GUI.color = new Color(0.2f, 1f, 0f);
			else if (iVal < 1000000) GUI.color = new Color(1f, 1f, 0f);
			else GUI.color = new Color(1f, 0f, 1f);
		}
		rectItemPrice.x = vecItemPrice.x;
		// Price sits at 50 + 80n - 30, which is 20px below the row top. Example: row 1 gives y =
		// 100.
		rectItemPrice.y = vecItemPrice.y + 80 * n - 30;
		// N0 adds group separators, so 1234567 prints as "1,234,567" in an English culture.
		string multiString = string.Format("{0:N0}", iVal);
		GUI.Label(rectItemPrice, multiString + " " + TextManager.GetStr("TAROS"));
		GUI.color = Color.white;
	}

	/// <summary>
	/// Draws the live rows in a scroll view. The slot index i picks the inventory row by
	/// BankSlotID, while num is the drawn-row index that sets its y position.
	/// </summary>
	void DoSlot()
	{
		GUIStyle userButton = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		bool enabled = GUI.enabled;
		// The list area is inset by vecVenderListPos from tableRect. Example: 479 - 10 - 5 = 464
		// wide and 410 - 10 = 400 tall.
		Rect rect = new Rect(vecVenderListPos.x, vecVenderListPos.y, tableRect.width - vecVenderListPos.x - 5f, tableRect.height - vecVenderListPos.y);
		// Count the visible rows first so the scroll content height is exact
		// (empty personal-shop slots are skipped, matching the draw loop below).
		int visibleRows = CountRows();
		// Content is at least as tall as the view. Example: 4 listed items give 320px, so with a
		// 400px view the view height is used.
		Rect contentRect = new Rect(0f, 0f, rect.width - 18f, Mathf.Max(rect.height, (float)(visibleRows * 80)));
		vecScrollPos = PriteLioScrollWheel.Begin(rect, vecScrollPos, contentRect);
		int num = 0;
		for (int i = 0; i < itemSlotNums; i++)
		{
			int islot = i;
			Models.PlayerInventoryItem pItem = mInventoryManagerScript.PlayerInventoryList.Find(
				(Models.PlayerInventoryItem PII) => PII.iSlotType == iSlotType && PII.BankSlotID == islot);
			// Personal-shop listings hide empty slots; other lists keep every slot.
			if (iSlotType == 18 && pItem == null)
				continue;
			rectItemBox.x = vecItemPos.x;
			rectItemBox.y = vecItemPos.y + 80 * num;
			// Rows with no item or a negative price draw disabled. Otherwise they keep whatever
			// enabled state the window had.
			GUI.enabled = ((pItem == null || pItem.iTaros < 0) ? false : enabled);
			Rect itemRect = new Rect(0f, 80 * num, 433f, 75f);
			if (pItem != null)
			{
				if (GUI.Button(itemRect, itmeBar, userButton))
				{
					SoundUtil.ButtonSound();
					// Return-store clicks send an event carrying the bank slot. Own-stall clicks
					// before opening go to VendorClickItem, and other stores go there too.
					if (storeMode == cnStore.eStoreMode.eReturnStore)
					{
						CnEvent.SendEvent(new CnEvent(2, 3, 3), pItem.BankSlotID);
					}
					// Once the store has started (storeFlag == 1) its items can't
					// be unregistered.
					else if (iSlotType == 17 && storeFlag == 1)
					{
						cnSystemMessageManager.SendSystemMessageBox(
							cnSystemMessageElement.Type.eMsg_Ok,
							null,
							null,
							null,
							"Can't unregist item.");
					}
					else
					{
						mInventoryManagerScript.VendorClickItem(pItem);
					}
				}
			}
			else
			{
				GUI.Button(itemRect, itmeBar, userButton);
			}
			DrawItemInfo(pItem, num);
			num++;
		}
		// Restores the enabled state that was changed for each row before the scroll view ends.
		GUI.enabled = enabled;
		GUI.EndScrollView();
	}
	// Sold Items tab: the items that already left stock, cached in soldList
	// by SetListItem.
	void DoSoldSlot()
	{
		GUIStyle userButton = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		Rect rect = new Rect(vecVenderListPos.x, vecVenderListPos.y, tableRect.width - vecVenderListPos.x - 5f, tableRect.height - vecVenderListPos.y);
		// With nothing sold, a single message is drawn and no scroll view is opened, so no
		// EndScrollView call is needed.
		if (soldList.Count == 0)
		{
			GUI.Label(new Rect(rect.x, rect.y + 20f, rect.width, 24f), TextManager.GetStr("Nothing has sold yet."));
			return;
		}
		// Sold rows are always packed. Example: 6 sold items give max(400, 480) = 480px of
		// content.
		Rect contentRect = new Rect(0f, 0f, rect.width - 18f, Mathf.Max(rect.height, soldList.Count * 80));
		vecScrollPos = PriteLioScrollWheel.Begin(rect, vecScrollPos, contentRect);
		bool enabled = GUI.enabled;
		int y = 0;
		foreach (sRegistItem reg in soldList)
		{
			Rect itemRect = new Rect(0f, 80 * y, 433f, 75f);
			// The row button stays disabled; there is nothing to click on a sold item.
			GUI.enabled = false;
			GUI.Button(itemRect, itmeBar, userButton);
			GUI.enabled = enabled;
			cnItemDisplayInfo p = new cnItemDisplayInfo();
			p.SetData(reg.itembase.iType, reg.itembase.iID, reg.itembase.iOpt);
			Rect slotRect = new Rect(vecItemPos.x, vecItemPos.y + 80 * y, 66f, 66f);
			GUI.Label(slotRect, "", mInventoryManagerScript.FFSlot);
			GUI.Button(slotRect, p.Icon, userButton);
			// Sold items keep only a base item record, so this uses the type/id overload and raw
			// type codes 7 and 9 instead of item-type enums.
			MonsterCardManager.DrawMobOverlay(slotRect, reg.itembase.iType, reg.itembase.iID);
			if (reg.itembase.iType == 7 || reg.itembase.iType == 9)
			{
				ItemHelper.DrawStackCount(
					new Rect(slotRect.x + 5f, slotRect.y + 5f, slotRect.width - 4f, slotRect.height - 4f),
					reg.itembase.iOpt.ToString());
			}
			else
			{
				int korEnchPlusL = (reg.itembase.iOpt >> 16) & 0xFFFF;
				if (localized.combine == eCombine.ACTIVE && korEnchPlusL > 0)
				{
					GUI.Label(
						new Rect(slotRect.x + 38f, slotRect.y + 38f, 26f, 26f),
						"",
						mInventoryManagerScript.FFGuiSkin.GetStyle("combi"));
				}
				if (localized.korEnchant == eKorEnchant.ACTIVE)
				{
					int korEnchPlus = (reg.itembase.iOpt & 0xFFFF) - 1;
					if (korEnchPlus > 0)
					{
						GUI.Label(
							new Rect(slotRect.x + 1f, slotRect.y + slotRect.height - 15f, 25f, 12f),
							"+" + korEnchPlus.ToString(),
							mInventoryManagerScript.FFGuiSkin.GetStyle("enchantlevel"));
					}
				}
			}
			// For type 9, a positive iTimeLimit is drawn as "Lv" plus its value.
			if (reg.itembase.iType == 9 && reg.itembase.iTimeLimit > 0)
			{
				GUI.Label(
					new Rect(slotRect.x + 1f, slotRect.y + slotRect.height - 14f, 30f, 12f),
					"Lv" + reg.itembase.iTimeLimit.ToString(),
					mInventoryManagerScript.FFGuiSkin.GetStyle("enchantlevel"));
			}
			DyeManager.DrawBadgeColor(slotRect, reg.dye);
			GUI.Label(new Rect(vecItemNamePos.x, vecItemNamePos.y + 80 * y, 300f, 20f), p.Name);
			if (p.iLevel > 0)
			{
				GUI.color = Color.yellow;
				GUI.Label(new Rect(vecItemLavelPos.x, vecItemLavelPos.y + 80 * y, 300f, 20f), TextManager.GetStr("LEVEL") + " " + p.iLevel.ToString());
			}
			// The yellow level colour from the line above is overwritten here, so it never leaks
			// into the price.
			GUI.color = new Color(0.2f, 1f, 0f);  // sold price in green
			GUI.Label(new Rect(vecItemPrice.x, vecItemPrice.y + 80 * y - 30f, 134f, 20f),
				string.Format("{0:N0}", reg.price) + " " + TextManager.GetStr("TAROS"));
			GUI.color = Color.white;
			y++;
		}
		GUI.EndScrollView();
	}

	// How many rows DoSlot will actually draw for the current list.
	int CountRows()
	{
		// Returns the number of rows DoSlot will draw. Own-stall setup counts every slot,
		// including empty ones.
		if (iSlotType != 18)  // iSlotType = 18 = personal-shop listing
			return itemSlotNums;
		int rows = 0;
		for (int i = 0; i < itemSlotNums; i++)
		{
			int islot = i;
			if (mInventoryManagerScript.PlayerInventoryList.Find(
				(Models.PlayerInventoryItem PII) => PII.iSlotType == iSlotType && PII.BankSlotID == islot) != null)
			{
				rows++;
			}
		}
		return rows;
	}

	/// <summary>
	/// Records whether the mouse is over the table this frame, then draws either the sold tab or
	/// the live rows and lays the shadow over them.
	/// </summary>
	void RenderItem()
	{
		bInArea = false;
		if (tableRect.Contains(Event.current.mousePosition))
		{
			bInArea = true;
		}
		GUIStyle columnbar = mInventoryManagerScript.FFGuiSkin.GetStyle("shadow");
		GUI.BeginGroup(tableRect);
		// The sold tab is drawn only in return-store mode, even if activeTab is still 1.
		if (activeTab == 1 && storeMode == cnStore.eStoreMode.eReturnStore)
		{
			DoSoldSlot();
		}
		else
		{
			DoSlot();
		}
		GUI.Label(tableShadowRect, "", columnbar);
		GUI.EndGroup();
	}

	/// <summary>
	/// Resets the slide-in, both cached lists, the tab and the scroll, and loads backgrounds that
	/// are not yet loaded. Call it before loading a new stall.
	/// </summary>
	public void ShowWindow()
	{
		fWindowScroll = 0f;
		list.Clear();
		soldList.Clear();
		activeTab = 0;
		vecScrollPos = Vector2.zero;
		mInventoryManager = GlobalManager.GetManager(11);
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
		// Removes rows of slot types 17 and 18 so items from an earlier stall do not show in the
		// new one.
		mInventoryManagerScript.PlayerInventoryList.RemoveAll((Models.PlayerInventoryItem PII) => PII.iSlotType == 17 || PII.iSlotType == 18);
		if (backFillImage == null)
		{
			backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
		}
		if (backImage == null)
		{
			backImage = AssetLoader.Load("TutorialAssets/vendorback.psd", typeof(Texture), true, false, true) as Texture;
		}
	}

	/// <summary>
	/// Drops the two background textures and triggers the loader's cleanup. ShowWindow loads them
	/// again next time.
	/// </summary>
	public void FreeAssets()
	{
		if (backFillImage != null)
			backFillImage = null;
		if (backImage != null)
			backImage = null;
		DongLoader.GabageCollect();
		Logger.Log("Panel_Store Gabage Collect");
	}

	/// <summary>
	/// Counts the items in slot type 9 across slots 0 to 19 into mItemNums. Example: items in slots
	/// 2 and 5 give 2.
	/// </summary>
	public void SetStoreItem()
	{
		mItemNums = 0;
		for (int i = 0; i < 20; i++)
		{
			int islot = i;
			Models.PlayerInventoryItem item = mInventoryManagerScript.PlayerInventoryList.Find((Models.PlayerInventoryItem PII) => PII.iSlotType == 9 && PII.SlotID == islot);
			if (item != null)
				mItemNums++;
		}
	}

	
	/// <summary>
	/// Centres the window and slides it in from the left. Example: with iWindowPosX 100 and
	/// progress 0.5, sin(pi/4) is about 0.707, so the x offset is 100 - 598*0.293, about -75.
	/// </summary>
	void ScrollWindow()
	{
		int iWindowPosX = 0;
		if (Screen.width > InventoryManagerScript.iWidth)
		{
			iWindowPosX = (Screen.width - InventoryManagerScript.iWidth) / 2;
		}
		// A screen shorter than the layout height would give a negative top, so it is held at 0.
		int iWindowPosY = (Screen.height - InventoryManagerScript.iHeight) / 2;
		if (iWindowPosY < 0)
		{
			iWindowPosY = 0;
		}
		if (fWindowScroll < 1f)
		{
			fWindowScroll += Time.deltaTime * fScrollFos;
			if (fWindowScroll > 1f)
			{
				fWindowScroll = 1f;
			}
			// At progress 0 the factor is 1, so x = -498 and the 498px-wide window sits just off
			// screen. At 1 the factor is 0.
			float fSin = 1f - Mathf.Sin(1.57079637f * fWindowScroll);
			iWindowPosX -= (int)((float)(iWindowPosX + 486 + 12) * fSin);
			// Input stays disabled for the rest of this frame's window until the slide finishes.
			GUI.enabled = false;
		}
		UserVenvorRect = new Rect(iWindowPosX, iWindowPosY, 498, 638);
	}

	/// <summary>
	/// Each frame: scale, apply the disable rules, draw the backgrounds, position the window, then
	/// draw the info strip, the list and the buttons for the current mode.
	/// </summary>
	void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if (bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		GUI.depth = 10;
		// A 1920x1440 fill centred on the screen. Example: on a 1920x1080 screen the top is at
		// -180.
		Rect temprect = new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920f, 1440f);
		// The caller's skin is saved here and put back after EndGroup.
		GUISkin gskin = GUI.skin;
		GUI.skin = mInventoryManagerScript.FFGuiSkin;
		GUI.DrawTexture(temprect, backFillImage, ScaleMode.ScaleToFit);
		GUI.DrawTexture(new Rect((Screen.width - 1036) / 2, (Screen.height - 653) / 2, 585, 653), backImage, ScaleMode.ScaleToFit);
		ScrollWindow();
		// Open system or popup dialogs disable the window so clicks cannot reach it underneath
		// them.
		if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup())
		{
			GUI.enabled = false;
		}
		GUI.BeginGroup(UserVenvorRect);
		RenderNpc();
		DrawListBack();
		if (storeMode == cnStore.eStoreMode.eMyStore)
		{
			if (storeFlag == 0)
			{
				// Signpost: lets the seller name their stall before opening it.
				Rect signLabelRect = new Rect(14, 102, 96, 26);
				Rect signFieldRect = new Rect(112, 100, 362, 26);
				GUI.Label(signLabelRect, TextManager.GetStr("STORE SIGN"));
				if (signFieldStyle == null)
				{
					signFieldStyle = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
					signFieldStyle.alignment = TextAnchor.MiddleLeft;
					RectOffset fp = new RectOffset();
					fp.left = 10;
					fp.right = 10;
					signFieldStyle.padding = fp;
					// Clip the text inside the 26px row.
					signFieldStyle.clipping = TextClipping.Clip;
					Texture2D sb = AssetLoader.LoadCustom("FFRGui/Common/bluebgbox.png", typeof(Texture2D), true, true) as Texture2D;
					if (sb != null)
					{
						signFieldStyle.normal.background = sb;
						signFieldStyle.hover.background = sb;
						signFieldStyle.focused.background = sb;
						signFieldStyle.active.background = sb;
						signFieldStyle.hover.textColor = signFieldStyle.normal.textColor;
						signFieldStyle.focused.textColor = signFieldStyle.normal.textColor;
						signFieldStyle.active.textColor = signFieldStyle.normal.textColor;
						RectOffset fb = new RectOffset();
						fb.left = 8;
						fb.right = 8;
						fb.top = 10;
						fb.bottom = 10;
						signFieldStyle.border = fb;
					}
					// Skin-wide selection and cursor colours for the text field.
					mInventoryManagerScript.FFGuiSkin.settings.selectionColor = new Color(0.25f, 0.55f, 1f, 0.55f);
					mInventoryManagerScript.FFGuiSkin.settings.cursorColor = new Color(0.7f, 0.9f, 1f, 1f);
				}
				{
					// The text field is limited to 31 characters, and the edited text replaces
					// stallTitle on every frame.
					string edited = GUI.TextField(signFieldRect, stallTitle, 31, signFieldStyle);
					// Newlines and tabs become spaces so the sign stays on one line.
					if (edited != null) stallTitle = edited.Replace("\n", " ").Replace("\r", " ").Replace("\t", " ");
				}
				if (GUI.Button(rectStoreStart, TextManager.GetStr("OPEN STORE")))
				{
					// Require at least one item in the window before dispatching.
					int itemCount = 0;
					// The loop stops at the first item found. The count only needs to show that
					// one item is present before the open event is sent.
					for (int i = 0; i < itemSlotNums; i++)
					{
						int islot = i;
						Models.PlayerInventoryItem pItem = mInventoryManagerScript.PlayerInventoryList.Find(
							(Models.PlayerInventoryItem PII) => PII.iSlotType == iSlotType && PII.BankSlotID == islot);
						if (pItem != null) { itemCount++; break; }
					}
					if (itemCount > 0)
					{
						CnEvent.SendEvent(new CnEvent(2, 3, 6));
					}
				}
			}
			else if (storeFlag == 1)
			{
				if (GUI.Button(rectStoreStart, TextManager.GetStr("CLOSE STORE")))
				{
					// Close and stop requests go through SendMessage to handlers on this
					// GameObject.
					SendMessage("CloseDlg");
				}
				if (GUI.Button(rectGame, TextManager.GetStr("GO TO GAME")))
				{
					CnEvent.SendEvent(new CnEvent(2, 3, 1));
				}
			}
		}
		 else if (storeMode == cnStore.eStoreMode.eUserStore)
		 {
			if (GUI.Button(rectStoreStart, TextManager.GetStr("CLOSE STORE")))
			{
				SendMessage("CloseDlg");
			}
		}
		else if (storeMode == cnStore.eStoreMode.eReturnStore)
		{
			// An open stall also gets STOP SELLING; CLOSE is always available.
			StallManager.StallInfo curInfo = StallInfo();
			if (curInfo != null && curInfo.IsOpen)
			{
				if (GUI.Button(rectGame, TextManager.GetStr("STOP SELLING")))
				{
					SendMessage("CloseStall");
				}
			}
			if (GUI.Button(rectStoreStart, TextManager.GetStr("CLOSE")))
			{
				SendMessage("CloseDlg");
			}
		}
		GUI.EndGroup();
		GUI.skin = gskin;
	}

	/// <summary>
	/// The step is clamped to ±30 per call and subtracted from y. Example: 45 becomes 30 and moves
	/// the view 30px toward the top.
	/// </summary>
	public void Scroll(float fVal)
	{
		fVal = Mathf.Clamp(fVal, -30f, 30f);
		vecScrollPos.y -= fVal;
	}

	/// <summary>
	/// Reads event arguments 0 and 1 but changes no state.
	/// </summary>
	public void SetMode(CnEvent myevent)
	{
		int info = (int)myevent[0];
		if (info == 0)
		{
			int i = (int)myevent[1];
		}
	}

	/// <summary>
	/// Enters own-stall setup mode: the slot count comes from the server maximum, slot type is 17,
	/// the store is not yet open, and the sign is cleared.
	/// </summary>
	public void SetReady(sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC succ)
	{
		stroeSucc = succ;
		itemSlotNums = succ.iItemListCountMax;
		MaxSlots = succ.iItemListCountMax;
		iSlotType = 17; //BankSlotStart
		storeMode = cnStore.eStoreMode.eMyStore;
		storeFlag = 0;
		vecScrollPos = Vector2.zero;
		// Fresh shop — clear any signpost left over from a previous open.
		stallTitle = "";
	}
	public void SetItemTaros(Models.PlayerInventoryItem pItem)
	{
		mInventoryManagerScript.StoreClickItem(pItem);
	}

	/// <summary>
	/// Records a newly registered item, including its inventory slot that StoreStart needs later,
	/// and attaches it to the inventory grid at its list slot with its price.
	/// </summary>
	public void RegistItem(sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC succ)
	{
		sRegistItem reg = new sRegistItem();
		reg.iItemSlot = succ.iItemInvenSlotNum;
		reg.iListSlot = succ.iItemListNum;
		reg.itembase = succ.Item;
		reg.price = succ.iPrice;
		reg.dye = succ.iDyeColor;
		list.Add(reg);
		mInventoryManagerScript.AttachStoreItem(succ.Item, succ.iItemInvenSlotNum, succ.iItemListNum, succ.iPrice, true);
	}

	// Overwrite the existing list row for this slot instead of appending a new one.
	public void AddLiveLot(sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC succ)
	{
		// Removing by list slot first means a repeated slot number replaces the old row. These
		// entries keep iItemSlot at 0 and are not attached to the grid here.
		list.RemoveAll((sRegistItem r) => r.iListSlot == succ.iItemListNum);
		sRegistItem reg = new sRegistItem();
		reg.iListSlot = succ.iItemListNum;
		reg.itembase = succ.Item;
		reg.price = succ.iPrice;
		reg.dye = succ.iDyeColor;
		list.Add(reg);
	}

	public void UnregistItem(sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC succ)
	{
		sItemBase defautlt = default(sItemBase);
		// A missing entry is ignored. The grid is updated in either case.
		sRegistItem found = list.Find((sRegistItem PII) => PII.iListSlot == succ.iItemListNum);
		if (found != null)
		{
			list.Remove(found);
		}
		// A listing row is removed from the inventory list directly. In setup mode an empty
		// default item is attached at that slot instead.
		if (iSlotType == 18 /* iSlotType = 18 = personal-shop listing */)
		{
			int islot = succ.iItemListNum;
			Models.PlayerInventoryItem item = mInventoryManagerScript.PlayerInventoryList.Find((Models.PlayerInventoryItem PII) => PII.iSlotType == 18 && PII.BankSlotID == islot);
			if (item != null)
				mInventoryManagerScript.PlayerInventoryList.Remove(item);
		}
		else
		{
			mInventoryManagerScript.AttachStoreItem(defautlt, 0, succ.iItemListNum, 0, false);
		}
	}

	/// <summary>
	/// Removes both the grid row and the cached entry for the sold slot, so the next frame no
	/// longer draws it.
	/// </summary>
	public void SellItem(int islot)
	{
		mInventoryManagerScript.PlayerInventoryList.RemoveAll((Models.PlayerInventoryItem PII) => PII.iSlotType == iSlotType && PII.BankSlotID == islot);
		list.RemoveAll((sRegistItem r) => r.iListSlot == islot);
	}

	/// <summary>
	/// Each call adds one row: list numbers from 100 upward go to the sold tab and lower ones to
	/// the live list. Nothing is drawn until ShowListItem runs.
	/// </summary>
	public void SetListItem(sCNStreetStall_ItemInfo_for_Client client)
	{
		// List slots >= 100 are sold history; the rest are live items.
		sRegistItem live = new sRegistItem();
		live.iListSlot = client.iListNum;
		live.itembase = client.Item;
		live.price = client.iPrice;
		live.dye = client.iDyeColor;
		if (client.iListNum >= 100)
		{
			soldList.Add(live);
			return;
		}
		list.Add(live);
	}

	// Attach the cached list to the inventory grid as a personal-shop listing.
	public void ShowListItem(bool manageOwnStall)
	{
		// Adds every cached live item to the grid as slot type 18, then looks the row back up by
		// SlotID to set its price, bank slot and dye.
		itemSlotNums = 0;
		foreach (sRegistItem reg in list)
		{
			mInventoryManagerScript.PlayerInventoryList.Add(new Models.PlayerInventoryItem(
				18 /* iSlotType = 18 = personal-shop listing */,
				reg.iListSlot,
				"",
				reg.itembase.iTimeLimit,
				AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(
					reg.itembase.iType, reg.itembase.iID, reg.itembase.iOpt), 0),
				(InventoryManagerScript.sItemType)reg.itembase.iType,
				reg.itembase.iID,
				reg.itembase.iOpt,
				false,
				null,
				null,
				-1));
			// Price, bank slot and dye are set on the added item afterwards.
			int islot = reg.iListSlot;
			Models.PlayerInventoryItem item = mInventoryManagerScript.PlayerInventoryList.Find(
				(Models.PlayerInventoryItem PII) => PII.iSlotType == 18 && PII.SlotID == islot);
			if (item != null)
			{
				item.iTaros = reg.price;
				item.BankSlotID = reg.iListSlot;
				item.DyeColor = reg.dye;
				Logger.Log("ShowListItem iPrice: " + reg.price + " BankSlotID: " + item.BankSlotID);
			}
			// itemSlotNums ends as the highest list slot plus one. Example: slots 0, 3 and 7 give
			// 8, and DoSlot skips the five empty slots.
			if (reg.iListSlot + 1 > itemSlotNums)
			{
				itemSlotNums = reg.iListSlot + 1;
			}
		}
		iSlotType = 18; // personal-shop listing layout
		// True gives the tabbed return-store view of one's own stall. False gives the browse-only
		// view with just CLOSE STORE.
		storeMode = manageOwnStall ? cnStore.eStoreMode.eReturnStore : cnStore.eStoreMode.eUserStore;
		vecScrollPos = Vector2.zero;
	}

	// The store has started: re-attach the registered items.
	public void StoreStart()
	{
		// Setting the flag to 1 blocks unregistering from then on. Every cached item is then
		// attached again with its original inventory slot and price.
		storeFlag = 1;
		foreach (sRegistItem reg in list)
		{
			mInventoryManagerScript.AttachStoreItem(reg.itembase, reg.iItemSlot, reg.iListSlot, reg.price, true);
		}
	}
	/// <summary>
	/// One stall entry: the list slot used as its key, the inventory slot it came from, the price,
	/// the base item and the dye.
	/// </summary>
	private class sRegistItem
	{
		public int iListSlot;
		public int iItemSlot;
		public int price;
		public sItemBase itembase;
		public int dye;
	}
}
