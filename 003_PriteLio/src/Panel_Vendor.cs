/*
 * Draws a Unity IMGUI vendor window each frame and turns clicks in it into buy, buy-back, sell and
 * navigation events. ShowWindow, SetNpc and SetVendorItem prepare state before display: the
 * slide-in timer, the NPC name, service text and barter vendor id, and the count of vendor items.
 * OnGUI then slides the window in with ScrollWindow, draws the NPC header with RenderNpc, and
 * draws the tab strip with DrawListBack. DrawListBack leads to RenderItem, DoSlot and
 * DrawItemInfo, which draw one 80-pixel row per item. iTabMode, vecScrollPos and the inventory
 * manager's item list are shared by all these steps. Purchases and sales are sent as CnEvent
 * events; the inventory is not changed directly here.
 */
using System.Collections.Generic;
using UnityEngine;
using Models;
using System;
using CustomXDT.Tables;

public class Panel_Vendor: MonoBehaviour
{
	/// <summary>
	/// Tab indices; within this class iTabMode is only set to 0 (buy) or 3 (buy back).
	/// </summary>
	enum eVendorTab: int
	{
		eWepTab = 0,
		eCloTab = 1,
		eBatTab = 2,
		eResTab = 3,
		eTabMax = 4
	};

	/// <summary>
	/// When true, OnGUI disables all GUI controls for that frame.
	/// </summary>
	public bool						bSend;

	public Rect						rectStuff = new Rect(313,586,161,25);
	
	public GameObject			        mInventoryManager;
	/// <summary>
	/// 0 shows the vendor's stock; every other value is drawn as the buy-back list by DrawListBack,
	/// DoSlot and DrawItemInfo.
	/// </summary>
	public int						iTabMode;

	/// <summary>
	/// Set by SetNpc from the NPC table and used to look up barter offers for buy-tab rows.
	/// </summary>
	public int						mVendorNpcId;
		
	public Rect						UserVenvorRect;
	public Rect                 	vendorDlgRect;

	/// <summary>
	/// Row layout templates; DrawItemInfo adds 80 * row index to each y, so rows are 80 pixels
	/// apart.
	/// </summary>
	Rect				        	rectItemBox = new Rect(0,0,66,66);
    Vector2				        	vecItemPos = new Vector2(4,5); 
    Rect				        	rectItemName = new Rect(0,0,300,20);
    Vector2				        	vecItemNamePos = new Vector2(82,8);
    Vector2				        	vecItemLavelPos = new Vector2(82,22);
    Rect				        	rectItemPrice = new Rect(0,0,134,20);
	Rect				        	rectPriceIcon = new Rect(0,0,23,24);
    Vector2				        	vecItemPrice = new Vector2(262,50);
	public Rect				        ownposition = new Rect(230,0,200,150);


	/// <summary>
	/// True only when the NPC's table row has m_iHNpc above zero; RenderNpc then draws the NPC
	/// camera view.
	/// </summary>
	bool							bViewNpc = false;
	public Transform				npc;

	public Rect						rectvendorinfo;
	public Rect						tableRect;
    public Rect                 	rectendorDlg;
    public Rect                 	rectVendorTitle;
    public Rect                 	rectNpcName;
	public Rect						rectNpcService;
	public Rect						itemIconRect;
	public Rect						rectVendor;
	
	public Rect				     	rectResent;
	public Rect						NpcFace;
	public Rect						NpcName;
    /// <summary>
    /// Scroll offset of the item list; reset to zero on tab change and in SetNpc, and moved by
    /// Scroll.
    /// </summary>
    public Vector2 			        vecScrollPos;
    public Vector2 			        vecVenderListPos;
	public Texture 					npcIcon;

	/// <summary>
	/// Number of occupied vendor stock slots, counted by SetVendorItem; it sets the scroll content
	/// height on the buy tab.
	/// </summary>
	int                             mItemNums;
	string							mNpcName = "";
	string							mNpcService = "";

	public Texture					backFillImage;				
	public Texture					backImage;

	public Rect						rectBuybackTabBut;
	public Rect						rectBuybackTab;
	public Rect						rectBuyTabBut;
	public Rect						rectBuyTab;	
	public Texture					textureBuybackTabOver;
	public Texture					textureBuybackTabNor;
	public Texture					textureBuybackTab;
	public Texture					textureBuyTabOver;
	public Texture					textureBuyTabNor;
	public Texture					textureBuyTab;


	public Texture					itmeBar;
	private GUIStyle				redItemBox;
	private GUIStyle				ItemBox;
	
	public Rect					    listBackRect;
	public Rect					    tableShadowRect;

	private InventoryManagerScript  mInventoryManagerScript;
		
	/// <summary>
	/// Recomputed in every RenderItem call: true while the mouse is over tableRect.
	/// </summary>
	public bool						bInArea = false;

	public Camera					cNPC;

	/// <summary>
	/// Slide-in progress from 0 to 1; ShowWindow resets it and ScrollWindow advances it.
	/// </summary>
	private float					fWindowScroll = 0;
    /// <summary>
    /// Progress gained per second; at 1 the slide-in takes about one second.
    /// </summary>
    public float                	fScrollFos;

	public Texture					infoTexture;
	
	/// <summary>
	/// These assignments overwrite any values set in the Inspector. The inventory manager is
	/// fetched here because every draw method reads its skin, item list and owned taros.
	/// </summary>
	void Start()
    {

		ownposition = new Rect(310,0,200,150);
		vendorDlgRect = new Rect(11,132,486,528);
		listBackRect = new Rect(0,20,486,485);
		tableRect = new Rect(2,32,479 , 410);

		vecVenderListPos = new Vector2(10,10);
		tableShadowRect = new Rect(2,3,450,412);
		rectvendorinfo = new Rect(3,9,481,87);	
		rectVendorTitle = new Rect(14,10,300,20);
		rectNpcName = new Rect(14,30,300,20);
		rectNpcService = new Rect(14,30,350,80);
		NpcFace=new Rect(10,15,128,128);
		NpcName=new Rect(150,30,200,30);
		rectVendor = new Rect(10,150,80,30);
		rectResent = new Rect(100,150,80,30);
				
		rectBuybackTabBut = new Rect(90,5,90,15);
		rectBuybackTab = new Rect(54,0,169,27);
		rectBuyTabBut = new Rect(10,5,80,15);
		rectBuyTab = new Rect(1,0,95,27);

		rectStuff = new Rect(313,595,161,25);

		rectPriceIcon = new Rect(0,0,23,24);
		vecItemPrice = new Vector2(262,45);

		mInventoryManager = GlobalManager.GetManager(eMANAGERS.Inventory);
		mInventoryManagerScript = mInventoryManager.GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript;
        // Overlay style that marks equipment the player cannot equip.
        redItemBox = mInventoryManagerScript.FFGuiSkin.GetStyle("redItemBox");

		fScrollFos = 1f;
    }

    /// <summary>
    /// Draws inside the vendorDlgRect group, so tab rects and tableRect are relative to it. The
    /// active tab's texture is drawn as fixed. The inactive tab shows a hover or normal texture and
    /// is the only button whose click is acted on.
    /// </summary>
    void DrawListBack()
    {
		GUIStyle stl = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		GUIStyle vendorlistback = mInventoryManagerScript.FFGuiSkin.GetStyle("vendorlistback");
		GUIStyle vendorlistbackbar = mInventoryManagerScript.FFGuiSkin.GetStyle("vendorlistbackbar");
		GUIStyle Buybacktab = new GUIStyle(stl);

        GUI.BeginGroup(vendorDlgRect);

		GUI.Label(listBackRect, "", vendorlistback);	

		if(iTabMode == 0)
		{
			// Inside a group, Event.current.mousePosition is in group coordinates, so it matches
			// rectBuybackTabBut directly.
			if(rectBuybackTabBut.Contains(Event.current.mousePosition))
			{
				GUI.DrawTexture(rectBuybackTab, textureBuybackTabOver);
			}
			else
			{
				GUI.DrawTexture(rectBuybackTab, textureBuybackTabNor);
			}

			GUI.Label(new Rect(0,20,486,13), "",vendorlistbackbar);	
			
			GUI.DrawTexture(rectBuyTab, textureBuyTab);
			
			if(GUI.Button(rectBuybackTabBut, TextManager.GetStr("BUY BACK"), Buybacktab))
			{
				// Switching tabs resets the scroll so the new list starts at its first row.
				iTabMode = 3;
				vecScrollPos = Vector2.zero;
				SoundUtil.Playsound("Tab_Click01");
			}
			
			GUI.Button(rectBuyTabBut, TextManager.GetStr("BUY"), Buybacktab);
		}
		else
		{
			if(rectBuyTabBut.Contains(Event.current.mousePosition))
			{
				GUI.DrawTexture(rectBuyTab, textureBuyTabOver);
			}
			else
			{
				GUI.DrawTexture(rectBuyTab, textureBuyTabNor);
			}
			
			GUI.Label(new Rect(0,20,486,13), "", vendorlistbackbar);	
			
			GUI.DrawTexture(rectBuybackTab, textureBuybackTab);

			if(GUI.Button(rectBuyTabBut, TextManager.GetStr("BUY"), stl))
			{
				iTabMode = 0;
				vecScrollPos = Vector2.zero;
				SoundUtil.Playsound("Tab_Click01");
			}
			
			GUI.Button(rectBuybackTabBut, TextManager.GetStr("BUY BACK"), stl);
		}
		
		// The item list is drawn inside the same group, on top of the tab strip.
		RenderItem();
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// The title and service text go in a header box. GUI.color is saved and restored around the
	/// yellow service text. The NPC camera is drawn after EndGroup, so ownposition is relative to
	/// the enclosing window group.
	/// </summary>
	void RenderNpc()
	{
		 GUI.BeginGroup(rectvendorinfo,infoTexture);
        GUI.Label(rectVendorTitle, TextManager.GetStr("SHOPKEEPER") + " - " + mNpcName);

		Color CurrentColor = GUI.color;
		GUI.color = Color.yellow;
		GUIStyle stl = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
		stl.alignment = TextAnchor.UpperLeft;
		stl.font = mInventoryManagerScript.FFGuiSkin.GetStyle("leftLabel").font;
		
        GUI.Label(rectNpcService, mNpcService,stl);
		GUI.color = CurrentColor;

	    GUI.EndGroup();

		if(bViewNpc)
		{
			AvatarUtil.DrawCamera(ownposition, cNPC, GlobalUIScaler.GUIAnchor.Center);
		}		
	}

	/// <summary>
	/// Filters by item type: tab 0 accepts only type 0, tab 1 accepts types 1 through 6, and any
	/// other tab accepts all types. For example, tab 1 with type 7 returns false.
	/// </summary>
	bool IsTabMode(int iItemType)
	{
		if(iTabMode == 0)
		{
			if(iItemType == 0)
				return true;
		}
		else if(iTabMode == 1)
		{
			if(iItemType >0 && iItemType < 7)
				return true;
		}
		else 
			return true;
		
		return false;
	}

	/// <summary>
	/// Draws row n: the icon with an affordability or equip overlay, then name, level, weekly-limit
	/// label, vehicle speed, and finally the price or barter cost. Each y is offset by 80 * n, so n
	/// must equal the row index used by DoSlot's button.
	/// </summary>
	void DrawItemInfo(PlayerInventoryItem pItem, int n)
    {
		GUIStyle stl = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		GUIStyle sloteStyle = Cached.GUIStyles["FFSLOT_" + pItem.iRarity];
        cnItemDisplayInfo itemdisplayinfo = new cnItemDisplayInfo();
		itemdisplayinfo.SetData((int)pItem.ItemType,pItem.iID,pItem.iOpt);	
		rectItemBox.x = vecItemPos.x;
		rectItemBox.y = vecItemPos.y + (80 * n);

		// The buy tab uses the buy price. Other tabs use the sell price, multiplied by the stack
		// size iOpt for general items. For example, a sell price of 10 with iOpt 5 gives 50.
		int iTaros = 0;
		if(iTabMode == 0)
		{
			iTaros = itemdisplayinfo.iItemPrice;	
		}
		else
		{
			iTaros = itemdisplayinfo.iItemSelePrice;
			if(pItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
			{
				iTaros = itemdisplayinfo.iItemSelePrice * pItem.iOpt;
			}
		}

   		// Barter offers are looked up only on the buy tab. When one exists, CanAfford decides
   		// affordability; otherwise the price is compared with owned taros. A used-up weekly limit
   		// also marks the row as unaffordable.
   		bool bNoTaros;
		BarterElement barter = null;
		if (iTabMode == 0)
			barter = BarterTable.GetBarter(mVendorNpcId, (int)pItem.ItemType, pItem.iID);
		bool bLimitedAndUsed = iTabMode == 0 && WeeklyLimitManager.IsUsedUp((int)pItem.ItemType, pItem.iID);
		if (barter != null)
			bNoTaros = !BarterTable.CanAfford(barter, mInventoryManagerScript.ownstatus.iTaros);
		else
			bNoTaros = iTaros > mInventoryManagerScript.ownstatus.iTaros;
		bNoTaros = bNoTaros || bLimitedAndUsed;

		// Unaffordable rows draw the icon first and then a 40% alpha overlay on top to dim it.
		// Affordable rows draw the overlay underneath the icon. The red overlay appears only for
		// equipment types below General or vehicles that EnableEquip rejects.
		if(bNoTaros)
		{
			if ((int)pItem.ItemType < (int)(InventoryManagerScript.sItemType.eItemType_General) 
				|| pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle) 
			{
				bool bEquip = mInventoryManagerScript.EnableEquip((int)pItem.ItemType, pItem.iID, pItem.iOpt);
				if(!bEquip)
				{
					GUI.Button(rectItemBox, itemdisplayinfo.Icon,sloteStyle);
					GUI.color = new Color(1,1,1,0.4f);
					GUI.Label(rectItemBox, "", redItemBox);		
					GUI.color = Color.white;
				}
				else
				{
					GUI.Button(rectItemBox, itemdisplayinfo.Icon,sloteStyle);
					GUI.color = new Color(1,1,1,0.4f);
					GUI.Label(rectItemBox, "", stl);			
					GUI.color = Color.white;
				}
			}
			else
			{
				GUI.Button(rectItemBox, itemdisplayinfo.Icon,sloteStyle);
				GUI.color = new Color(1,1,1,0.4f);
				GUI.Label(rectItemBox, "", stl);		
				GUI.color = Color.white;
			}
		}
		else 
		{
			if ((int)pItem.ItemType < (int)(InventoryManagerScript.sItemType.eItemType_General) 
				|| pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle) 
			{
				bool bEquip = mInventoryManagerScript.EnableEquip((int)pItem.ItemType, pItem.iID, pItem.iOpt);
				if(!bEquip)
				{
					GUI.Label(rectItemBox, "", redItemBox);		
					GUI.Button(rectItemBox, itemdisplayinfo.Icon, sloteStyle);
				}
				else
				{
					GUI.Label(rectItemBox, "", stl);					
					GUI.Button(rectItemBox, itemdisplayinfo.Icon, sloteStyle);
				}
			}
			else
			{
				GUI.Label(rectItemBox, "", stl);					
				GUI.Button(rectItemBox, itemdisplayinfo.Icon, sloteStyle);
			}
		}


		// Buy-back general items show their stack count over the icon.
		if(iTabMode != 0)
		{
			if(pItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
			{
				GUI.Label(new Rect(rectItemBox.left + 5,rectItemBox.top + 5,62,62), pItem.iOpt.ToString());
			}
		}

		rectItemName.x = vecItemNamePos.x;
		rectItemName.y = vecItemNamePos.y + (80 * n);

        string itemName = itemdisplayinfo.Name;
		GUI.Label(rectItemName,itemName);

		// Yellow stays in effect for the level, weekly and speed labels until the price section
		// sets a new color.
		GUI.color = Color.yellow;
		rectItemName.x = vecItemLavelPos.x;
		rectItemName.y = vecItemLavelPos.y + (80 * n);

        string itemLevel = "";
		if(itemdisplayinfo.iLevel > 0)
		{	
			itemLevel = TextManager.GetStr("LEVEL") + " " + itemdisplayinfo.iLevel; 
			GUI.Label(rectItemName,itemLevel);
		}

		// The weekly-limit label moves 15 pixels down when a level line is shown, so the two
		// labels do not overlap.
		if (iTabMode == 0 && WeeklyLimitManager.HasLimit((int)pItem.ItemType, pItem.iID))
		{
			Rect weeklyRect = rectItemName;
			if (itemdisplayinfo.iLevel > 0)
				weeklyRect.y += 15;
			GUI.color = WeeklyLimitManager.GetColor((int)pItem.ItemType, pItem.iID);
			GUI.Label(weeklyRect, WeeklyLimitManager.GetLabel((int)pItem.ItemType, pItem.iID));
			GUI.color = Color.yellow;
		}

		// vehicles show their speed class
		if (pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
		{
			// The speed class is read from the item table row for this item's id.
			ItemElement itemToInspect = (ItemElement)TableContainer.GetTableData((int)eTableName.Item, 0, itemdisplayinfo.iID);

			Rect visualItemSpeedRect = rectItemName;
			visualItemSpeedRect.y += 15;
			GUI.Label(visualItemSpeedRect, TextManager.GetStr("Speed: " + itemToInspect.m_iUp_runSpeed + " Class"));
		}


        // A barter offer replaces the normal taros price display.
        if (barter != null)
        {
            DrawBarterCost(barter, n);
            GUI.color = Color.white;
        }
        else
        {
		    // do prices
		    if(bNoTaros)
		    {
			    GUI.color = Color.red;
		    }
		    else
		    {
			    GUI.color = Color.white;
		    }

		    rectItemPrice.x = vecItemPrice.x;
		    rectPriceIcon.x = rectItemPrice.x + rectItemPrice.width + 10;

		    rectItemPrice.y = vecItemPrice.y + (80 * n);
		    rectPriceIcon.y = vecItemPrice.y + (80 * n) - 5;
		    GUIStyle robottostl = new GUIStyle(stl);
		    robottostl.alignment = TextAnchor.MiddleRight;
		    // Non-buy tabs show the amount times 1.25, truncated: 50 becomes (int)62.5 = 62.
		    GUI.Label(rectItemPrice, (iTabMode==0?iTaros:(int)(iTaros*1.25f)).ToString() + " " + TextManager.GetStr("TAROS"),robottostl);
		    GUI.Label(rectPriceIcon, mInventoryManagerScript.TarosIconW);	

		    GUI.color = Color.white;
        }
    }

    /// <summary>
    /// Lays the costs out left to right, starting 6 pixels right of the price column and 22 pixels
    /// above the price line. The taros cost, if any, takes 80 pixels; each material takes 108
    /// pixels. With vecItemPrice.x at 262, taros and two materials land at x 268, 348 and 456.
    /// </summary>
    void DrawBarterCost(BarterElement barter, int n)
    {
        GUIStyle stl = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
        GUIStyle itemCountStyle = new GUIStyle(stl);
        itemCountStyle.alignment = TextAnchor.MiddleLeft;

        float top = vecItemPrice.y + (80 * n) - 22;
        float left = vecItemPrice.x + 6;
        if (barter.m_iBarterTaros > 0)
        {
            // An amount turns red when the player owns less than it needs.
            GUI.color = mInventoryManagerScript.ownstatus.iTaros < barter.m_iBarterTaros ? Color.red : Color.white;
            GUI.Label(new Rect(left, top + 12, 60, 20), barter.m_iBarterTaros.ToString(), itemCountStyle);
            GUI.Label(new Rect(left + 40, top + 10, 23, 24), mInventoryManagerScript.TarosIconW);
            GUI.color = Color.white;
            left += 80;
        }
        // m_aID and m_aType are indexed by position in m_aCount, so they must be at least as long.
        if (barter.m_aCount != null && barter.m_aID != null && barter.m_aType != null)
            for (int i = 0; i < barter.m_aCount.Length; ++i)
            {
                // Entries with a non-positive count or a zero id are skipped and take no space.
                if (barter.m_aCount[i] <= 0 || barter.m_aID[i] == 0)
                    continue;
                cnItemDisplayInfo itemdisplayinfo = new cnItemDisplayInfo();
                itemdisplayinfo.SetData(barter.m_aType[i], barter.m_aID[i], 0);
                Rect rect = new Rect(left, top, 44, 44);
                GUI.color = Color.white;
                GUI.Label(rect, "", stl);
                GUI.Button(rect, itemdisplayinfo.Icon, stl);
                GUI.color = BarterTable.CountOwned(barter.m_aType[i], barter.m_aID[i]) < barter.m_aCount[i] ? Color.red : Color.white;
                GUI.Label(new Rect(left + 44, top + 12, 56, 20), "x" + barter.m_aCount[i], itemCountStyle);
                GUI.color = Color.white;
                left += 108;
            }
    }
	
	/// <summary>
	/// Draws the visible rows of the current tab into a scroll view. That view is opened by
	/// PriteLioScrollWheel.Begin and closed by GUI.EndScrollView at the end of this method.
	/// </summary>
	void DoSlot()
	{

		GUIStyle stl = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		int	_slotType = (int)eSlotType.SLOTS_VENDOR_INVEN;
		int iSlotLength;

		// The buy tab shows vendor stock with mItemNums rows of content. Other tabs show the
		// buy-back slots with a fixed height of 5 rows.
		if(iTabMode == 0)
		{
			_slotType = (int)eSlotType.SLOTS_VENDOR_INVEN;
			iSlotLength = mItemNums;
	
		}
		else
		{
			_slotType = (int)eSlotType.SLOTS_VENDOR_BACK;
			iSlotLength = 5;
		}
		
		int pos = 0;

		Rect rectContain = new Rect(vecVenderListPos.x, vecVenderListPos.y, tableRect.width - vecVenderListPos.x - 5, tableRect.height - vecVenderListPos.y);
		Vector2 vecScrollPosOld = vecScrollPos;
		vecScrollPos = PriteLioScrollWheel.Begin(rectContain, vecScrollPos, new Rect(0,0,433,80*iSlotLength));
		// Index of the first visible row; for example, a scroll y of 250 gives row 3.
		int	i = (int)(vecScrollPos.y / 80f);
		
		// Slot ids 0 to 20 are scanned. Empty slots are skipped without advancing pos, so occupied
		// slots are drawn as consecutive rows.
		for(int k = 0; k < 21; k++)
		{
            PlayerInventoryItem TempItem = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == _slotType && PII.SlotID == k);

			if(TempItem == null)
			{
				continue;
			}

			// Rows above the first visible one only advance pos and are not drawn.
			if(i <= pos)
			{
				// When the right mouse button was released this frame, a click on the row sends
				// equip-group events. The handling depends on slot type and item type.
				if(Input.GetMouseButtonUp(1)) 
				{	
					if(GUI.Button(new Rect(0f, 80f * pos, 433f, 75f), itmeBar, stl))
					{
						Logger.Log("TempItem.ItemType " + TempItem.ItemType);
						SoundUtil.ButtonSound();
						if(TempItem.iSlotType == (int)eSlotType.SLOTS_VENDOR_INVEN)
						{
							if(TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General ||
							   TempItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
							{
								Logger.Log("TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General");
								// Vendor equipment, vehicles and chests send code 1 with id, type,
								// 0 and time limit. Every other vendor item goes to
								// VendorClickItem.
								CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eEQUIP.EVT_EQUIP_EQUIPITEM, 1),
										   new object[] { TempItem.iID, (int)TempItem.ItemType, 0, TempItem.iTimeLimit });
							}
							else if(TempItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
							{
								CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eEQUIP.EVT_EQUIP_EQUIPITEM, 1),
										   new object[] { TempItem.iID, (int)TempItem.ItemType, 0, TempItem.iTimeLimit });
							}
							else
							{
								mInventoryManagerScript.VendorClickItem(TempItem);
							}
						}
						else if(TempItem.iSlotType == (int)eSlotType.SLOTS_VENDOR_BACK)
						{
							if(TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General ||
							   TempItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
							{
								Logger.Log("TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General");
								// Buy-back items send code 3 with the slot id plus one, then id,
								// type and iOpt.
								CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eEQUIP.EVT_EQUIP_EQUIPITEM, 3),
							              new object[] { TempItem.SlotID + 1, TempItem.iID, (int)TempItem.ItemType, TempItem.iOpt });
							}
							else
							{
								Logger.Log("TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General");
								CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eEQUIP.EVT_EQUIP_EQUIPITEM, 3),
							              new object[] { TempItem.SlotID + 1, TempItem.iID, (int)TempItem.ItemType, TempItem.iOpt });
							}
						}
					}
				}
				else
				{
					if(GUI.Button(new Rect(0f, 80f * pos, 433f, 75f), itmeBar, stl))
					{
						SoundUtil.ButtonSound();
						mInventoryManagerScript.VendorClickItem(TempItem);
					}
				}
				// The row index is passed before the increment, so the drawn info lines up with
				// the button at 80f * pos.
				DrawItemInfo(TempItem, pos++);
			}
			else
				pos++;

			// Stops once seven rows past the first visible one are drawn. For example, with i = 3,
			// rows 3 to 9 are drawn and the loop breaks when pos reaches 10.
			if(pos - i > 6)
				break;
		}
		
		GUI.EndScrollView();
	}	
	
	/// <summary>
	/// The mouse test uses the coordinates of the enclosing vendorDlgRect group. The shadow label
	/// is drawn after the rows, so it sits on top of them.
	/// </summary>
	void RenderItem()
	{
		bInArea = false;
		
		if(tableRect.Contains(Event.current.mousePosition))
			bInArea = true;
		
		GUIStyle stl = mInventoryManagerScript.FFGuiSkin.GetStyle("shadow");
		GUI.BeginGroup(tableRect);

		DoSlot();
		GUI.Label(tableShadowRect, "", stl);

		GUI.EndGroup();
	}

	/// <summary>
	/// Restarts the slide-in and clears any pending multi-sell selection. It also refetches the
	/// inventory manager. The background textures are loaded only when their fields are still null,
	/// and then stay cached.
	/// </summary>
	public void ShowWindow()
	{	
		fWindowScroll = 0;
		VendorSellManager.Clear();
		mInventoryManager = GlobalManager.GetManager(eMANAGERS.Inventory);
		mInventoryManagerScript = mInventoryManager.GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript;

		if(backFillImage == null)
		    backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;

		if(backImage == null)
            backImage = AssetLoader.Load("TutorialAssets/vendorback.psd", typeof(Texture), true, false, true) as Texture;
	}
	
	
	/// <summary>
	/// Counts FreeAssets calls; every fifth call (the 5th, 10th and so on) triggers
	/// DongLoader.GabageCollect.
	/// </summary>
	private int openCount;
	/// <summary>
	/// Clears the multi-sell selection on every call.
	/// </summary>
	public void FreeAssets() {
		VendorSellManager.Clear();
		openCount++;
		if (openCount % 5 == 0) { 
			DongLoader.GabageCollect();
		}
		Logger.Log("Panel_Vendor Gabage Collect");
	}
	
    /// <summary>
    /// Counts occupied vendor stock slots 0 to 20. It must run after the vendor items are in
    /// PlayerInventoryList and before the buy tab is drawn; otherwise the scroll height is stale.
    /// </summary>
    public void SetVendorItem()
    {
        mItemNums = 0;
		for(int k = 0; k < 21; k++)	
		{
			PlayerInventoryItem TempItem = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)eSlotType.SLOTS_VENDOR_INVEN && PII.SlotID == k);

			if(TempItem != null)
			{
				mItemNums++;
			}
		}
    }

	/// <summary>
	/// Centers the 498x638 window on the inventory layout size. X is centered only when the screen
	/// is wider than that size, and y is clamped at 0.
	/// </summary>
	void ScrollWindow()
	{
		int iXPos = 0;

		if(Screen.width > InventoryManagerScript.iWidth)
		{
			iXPos = (Screen.width - InventoryManagerScript.iWidth) / 2;
		}
		
		int iYPos = (Screen.height - InventoryManagerScript.iHeight) / 2;
		if(iYPos < 0)
			iYPos = 0;
		
		if(fWindowScroll < 1)
		{
			fWindowScroll += Time.deltaTime * fScrollFos;
			if(fWindowScroll > 1)
				fWindowScroll = 1;
			
			// The offset factor eases from 1 to 0. At t = 0 the window sits fully off screen at
			// iXPos - (iXPos + 498) = -498. With iXPos 100 and t = 0.5, the factor is 0.293 and x
			// = 100 - 175 = -75.
			float fy = 1-Mathf.Sin(Mathf.PI/2*fWindowScroll);

			iXPos -= (int)((iXPos + 498)*fy);
			// Input stays disabled while the window is still moving.
			GUI.enabled = false;
		}
		
		UserVenvorRect = new Rect(iXPos, iYPos, 498, 638);
	}
	
	/// <summary>
	/// Applies UI scaling and swaps in the panel skin, restoring the previous skin at the end. It
	/// draws the backgrounds in screen coordinates, then draws everything else inside
	/// UserVenvorRect. Once GUI.enabled is set false here, it stays false for the rest of this
	/// call.
	/// </summary>
	void OnGUI()
	{
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        if(bSend || GameFrame.bHelp)
        {
            GUI.enabled = false;
        }
        GUI.depth = 10;
	
		// The fill image is centered on the screen; the offsets go negative when the screen is
		// smaller than 1920x1440.
		Rect rect = new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440);
		GUISkin skin = GUI.skin;
		GUI.skin = mInventoryManagerScript.FFGuiSkin;

		GUI.DrawTexture(rect, backFillImage, ScaleMode.ScaleToFit);

        // Background
        GUI.DrawTexture(new Rect((Screen.width - 1036) / 2, (Screen.height - 653) / 2, 585, 653), backImage, ScaleMode.ScaleToFit);
		
		// Must run before BeginGroup, because it computes UserVenvorRect for this frame.
		ScrollWindow();

        // Open system messages or popups block input to the panel.
        if (cnSystemMessageManager.IsSysPopUp()  || PopupControll.IsShowPopup())
        {
            GUI.enabled = false;
        }

		GUI.BeginGroup(UserVenvorRect);

		RenderNpc();
			
        DrawListBack();
		
        if(GUI.Button(rectStuff, TextManager.GetStr("GO TO MY STUFF")))
        {
			OnGoToStuff();
        }

        // While items are selected for multi-sell, Sell All shows the total and Cancel drops the
        // selection. Otherwise a hint is shown in the same place.
        if (VendorSellManager.Count > 0)
        {
            Rect sellAll = new Rect(rectStuff.x - 205, rectStuff.y, 122, 25);
            Rect cancel = new Rect(rectStuff.x - 78, rectStuff.y, 76, 25);

            if (GUI.Button(sellAll, "Sell All (" + VendorSellManager.TotalTaros() + ")"))
            {
                OnSellAll();
            }

            if (GUI.Button(cancel, "Cancel"))
            {
                SoundUtil.ButtonSound();
                VendorSellManager.Clear();
            }
        }
        else
        {
            GUIStyle tinyLabel = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
            tinyLabel.wordWrap = true;
            tinyLabel.alignment = TextAnchor.MiddleLeft;

            Rect instructions = new Rect(rectStuff.x - 205, rectStuff.y - 7, 203, 36);

            Color ogColor = GUI.color;
            GUI.color = Color.yellow;
            GUI.Label(instructions, "*CTRL + R Click to select & sell multiple items.", tinyLabel);
            GUI.color = ogColor;
        }

		GUI.EndGroup();

		GUI.skin = skin;
	}
	
	/// <summary>
	/// Requires t to carry PrintName, NpcMoveController and Status components, because each one is
	/// dereferenced. If the NPC table has no row for the NPC, mVendorNpcId and mNpcService keep
	/// their previous values.
	/// </summary>
	public void SetNpc(Transform t)
	{
		mNpcName = ((PrintName)t.GetComponent(typeof(PrintName))).GetName();
		
		NpcMoveController nmc = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;

	    Status pStatus = t.GetComponent(typeof(Status)) as Status;
		
		NpcTableScript npcTable= (NpcTableScript)(TableContainer.GetTable((int)eTableName.NpcAState));
		NpcTableElement dNpc=(NpcTableElement)npcTable.GetAt(0, pStatus.iTableID);
		if(dNpc != null && dNpc.m_iHNpc>0){
			bViewNpc=true;
		}
		else{
			bViewNpc=false;
		}
		
		if(dNpc != null)
		{
			//reset the barter context
			mVendorNpcId = dNpc.m_iNpcNumber;
			BarterTable.CurrentVendorNpc = mVendorNpcId;
		  
		  	Logger.Log("service id " + dNpc.m_iServiceNumber);
		  	// The service text is read from the Service table through the NPC table's GetAt, keyed
		  	// by the row's service number.
		  	ServiceString dServie = (ServiceString)(npcTable.GetAt((int)eTableName.Service, dNpc.m_iServiceNumber));
			if(dServie != null)
          	{
				mNpcService =  dServie.m_strService;
          	}
		}
		
        npcIcon = AvatarUtil.GetIconTexture(nmc.pIconTable, 0);
        vecScrollPos = Vector2.zero;
        // The camera's SetAvatar handler receives the NPC transform so the camera view can show
        // it.
        cNPC.SendMessage("SetAvatar", t);
	}
	
	/// <summary>
	/// Uses no panel state; it only sends events and a first-use condition check, in the order
	/// shown.
	/// </summary>
	void OnGoToStuff()
	{
		//close the vendor
		CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eEQUIP.EVT_EQUIP_EQUIPITEM, 5));
        //open the inventory back to the first tab
		CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eMENU.EVT_MENU_OPENINVENTORY), new object[1] { (int)eINVENEQUIP.EVT_INVENTORY_EQUIPMENT });
		//default the inven back to the eqipedmenut ab, not the quest one
		CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eEQUIP.EVT_EQUIP_EQUIPITEM, 0), new object[1] { (int)eOCCURITEM.EVT_OCCURITEM_EQUIPITEM });
        //set the tutorial to the click item level
		cnFirstUseSysManager.CheckCondition((int)cnFirstUseSysManager.eSysVendorSeriesConID.eSysVendorSeriesConID_6);
		//send to mystuff
		CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_WEAPON, (int)eWEAPON.EVT_WEAPON_BUYRETURNSHOP));
	}

    /// <summary>
    /// The selected slots are player inventory (SLOTS_INVEN) slot ids. For each slot that still
    /// holds an item with a positive id, a code 4 sell event carries id, type, slot and quantity.
    /// The quantity is the whole stack for general items and 1 for everything else.
    /// </summary>
    void OnSellAll()
    {
        if (VendorSellManager.Count == 0)
            return;
        SoundUtil.ButtonSound();
        //the sellables build up in VendorSellManager.SelectedSlots()
        List<int> allSlots = VendorSellManager.SelectedSlots();
        List<PlayerInventoryItem> pmiList = Cached.InventoryManagerScript.PlayerInventoryList;
        for (int i = 0; i < allSlots.Count; ++i)
        {
            int slot = allSlots[i];
            PlayerInventoryItem pmi = pmiList.Find(PII => PII.iSlotType == (int)eSlotType.SLOTS_INVEN && PII.SlotID == slot);

            // Slots whose item has gone or is empty are skipped silently.
            if (pmi != null && pmi.iID > 0)
            {
                int iOpt = pmi.ItemType == InventoryManagerScript.sItemType.eItemType_General ? pmi.iOpt : 1;
                CnEvent.SendEvent(new CnEvent((int)eEVT.EVT_EQUIP, (int)eEQUIP.EVT_EQUIP_EQUIPITEM, 4),
                          new object[] { pmi.iID, (int)pmi.ItemType, pmi.SlotID, iOpt });
            }
        }
        // The selection is cleared only after every sell event has been sent.
        VendorSellManager.Clear();
    }

	
	/// <summary>
	/// Each call moves the list by at most 30 pixels: a delta of 45 is clamped to 30, so y drops by
	/// 30.
	/// </summary>
	public void Scroll(float fVal)
	{
		fVal = Mathf.Clamp(fVal, -30, 30);

		vecScrollPos.y -= fVal;
	}
}
