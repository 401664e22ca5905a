/*
 * Shows a popup for one clicked inventory item and turns the player's choice into client events or
 * server packets. ShowPopup reads the item, owner status and inventory manager from its argument
 * array, positions the window and picks one of two bodies: a nano gum panel for consumables in
 * equip mode, or a numeric keypad for the other modes. DrawPopup runs on every IMGUI pass, draws
 * the item header and then that body; the body's buttons send packets, change inventory state or
 * open a message box, and most of them close the popup. The keypad value, its cap and the store
 * step flags are shared between setup, the keypad handler and the action buttons.
 */
using UnityEngine;
using Models;
using Helpers;
using System;

/// <summary>
/// Per-item popup; ShowPopup must run before DrawPopup, because DrawPopup reads the skin, styles,
/// info and rects that ShowPopup creates.
/// </summary>
public class GumPopup : BagicPopup
{
	/// <summary>
	/// Only the position changes; ShowPopup rebuilds the rect and keeps this 310 by 355 size.
	/// </summary>
	Rect rectWindow = new Rect(0,0, 310, 355);
	
	GUIStyle dlgBack;

	Texture itemIcon;

	GUISkin skin;
	GUIStyle close;
	GUIStyle centerLabel;
	GUIStyle rightLabel;

	public Rect rectIcon;
	public Rect rectName;
	public Rect rectLevel;
	public Rect rectComment;
	
	public Rect rectClose;
	/// <summary>
	/// False draws the nano gum panel and true draws the keypad; InitGum and InitStack set it.
	/// </summary>
	bool bDrawStack = false;

    public Vector2  vecInPos;
    public Vector2  vecOutPos;

	// nano or stack
	public Rect[] rectNanoIcon = new Rect[3];
	/// <summary>
	/// GIVE buttons, each placed 72 pixels below the top of its nano icon.
	/// </summary>
	public Rect[] rectNanoGumBut = new Rect[3];
	/// <summary>
	/// A null entry marks an empty nano slot: its box is drawn but it gets no icon and no GIVE
	/// button.
	/// </summary>
	Texture[] nanoIcon = new Texture[3];
	cnItemDisplayInfo info;
	GUIStyle nanoBoxStyle;
	cnOwnAvatarStatus ownStatus;
	
	
	/// <summary>
	/// Indices 0 to 9 are the digit keys, 10 is clear and 11 is enter; the rects are relative to
	/// rectCacuWindow.
	/// </summary>
	public Rect[]	rectCacuBut = new Rect[12];
	public Rect 	rectValueType = new Rect(87, 140, 137, 20);
	public Rect 	rectCacuWindow;
	public Rect 	rectCacuValRect = new Rect(1, 1, 132, 20);
	public Rect 	rectCacuEnter = new Rect(79, 301, 150, 25);
	public Rect 	rectUnRegEnter = new Rect(59, 301, 190, 25);
	
	public Rect      rectTrashBut;
	GUIStyle	cacuTexture;
	
	/// <summary>
	/// While true, the next digit key replaces the shown value instead of adding to it, so a preset
	/// amount or price can be overwritten.
	/// </summary>
	bool 	bFirst = true;

	/// <summary>
	/// Key styles, indexed the same way as rectCacuBut.
	/// </summary>
	GUIStyle[]	butstyle = new GUIStyle[12];
	/// <summary>
	/// Upper bound for the keypad value; CacuNums clamps every entry to it.
	/// </summary>
	long iMaxNums = 0;
	/// <summary>
	/// Amount or price the keypad has built; the action buttons send it as the count or the Taros
	/// price.
	/// </summary>
	long iCacuNums = 0;
	GUIStyle 	Trash;

	// StoreUpDown
	bool 	bStoreUP = false;
	
	Models.PlayerInventoryItem StoreItem = null;
	/// <summary>
	/// Quantity being listed in the store; 1 for non-stack items, or the keypad count saved by the
	/// first ADD step.
	/// </summary>
	int StoreItemNums = 0;
	
	/// <summary>
	/// Store slot index found by the ADD steps.
	/// </summary>
	int StoreSlot = 0;

	// Avatar market price hint
	int  iPriceHintEnchant = 0;
	/// <summary>
	/// Set once a hint has arrived and been applied, so later keypad edits are not overwritten.
	/// </summary>
	bool bPriceHintUsed    = false;
	Rect rectPriceHint     = new Rect(227, 160, 68, 46);      // reuse cacuTexture frame area
	GUIStyle priceHintStyle = null;
	
	/// <summary>
	/// Sets up the nano gum panel: fixed rects for three slots, and an icon for each nano slot
	/// whose id in the owner status is positive. arrO[1] must be a cnOwnAvatarStatus, because
	/// EnableGum reads ownStatus later.
	/// </summary>
	void 	InitGum(object[] arrO)
	{
		bDrawStack = false;
		nanoIcon[0] = null;
		nanoIcon[1] = null;
		nanoIcon[2] = null;

		rectNanoIcon[0] = new Rect(33, 160, 62, 62);
		rectNanoIcon[1] = new Rect(125, 160, 62, 62);
		rectNanoIcon[2] = new Rect(215, 160, 62, 62);

		rectNanoGumBut[0] = new Rect(31, 160+72, 66, 25);
		rectNanoGumBut[1] = new Rect(125, 160+72, 66, 25);
		rectNanoGumBut[2] = new Rect(215, 160+72, 66, 25);
		
		ownStatus = (cnOwnAvatarStatus)arrO[1];
		for ( int i=0; i<3; i++)
		{
			if ( ownStatus.iNanoSlot[i] > 0)
				nanoIcon[i] = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(19, ownStatus.iNanoSlot[i], 0), 0);
			else
				nanoIcon[i] = null;
		}	
	}
	
	/// <summary>
	/// Sets up the keypad body. It reads skin and mClickItem, so ShowPopup must assign both before
	/// calling it. The cap starts at the item's iOpt, and callers may change it afterwards.
	/// </summary>
	void 	InitStack(object[] arrO)
	{
		bDrawStack = true;
		iMaxNums = iCacuNums = 0;
		// The keypad group sits below the "Amount" label at rectValueType.
		rectCacuWindow = new Rect(87, 162, 136, 109);

		rectCacuBut[1] = new Rect(1, 29, 44, 19);
		rectCacuBut[2] = new Rect(46, 29, 44, 19);
		rectCacuBut[3] = new Rect(91, 29, 44, 19);

		rectCacuBut[4] = new Rect(1, 29+20, 44, 19);
		rectCacuBut[5] = new Rect(46, 29+20, 44, 19);
		rectCacuBut[6] = new Rect(91, 29+20, 44, 19);

		rectCacuBut[7] = new Rect(1, 29+40, 44, 19);
		rectCacuBut[8] = new Rect(46, 29+40, 44, 19);
		rectCacuBut[9] = new Rect(91, 29+40, 44, 19);

		// The bottom row holds clear, 0 and enter, so keys 1 to 9 fill three rows of three.
		rectCacuBut[10] = new Rect(1, 29+40+20, 44, 19);		// clear
		rectCacuBut[0] = new Rect(46, 29+40+20, 44, 19); 		// 0
		rectCacuBut[11] = new Rect(91, 29+40+20, 44, 19);		// enter

		butstyle[0] = skin.GetStyle("cacubut");
		butstyle[1] = skin.GetStyle("cacubut1");
		butstyle[2] = skin.GetStyle("cacubut");
		butstyle[3] = skin.GetStyle("cacubut3");
		butstyle[4] = skin.GetStyle("cacubut");
		butstyle[5] = skin.GetStyle("cacubut");
		butstyle[6] = skin.GetStyle("cacubut");
		butstyle[7] = skin.GetStyle("cacubut");
		butstyle[8] = skin.GetStyle("cacubut");
		butstyle[9] = skin.GetStyle("cacubut");
		butstyle[10] = skin.GetStyle("cacubutc");
		butstyle[11] = skin.GetStyle("cacubutn");
		
		cacuTexture = skin.GetStyle("cacuback");
		
		// Default cap is the item's iOpt; the branches in ShowPopup override it for exchange and
		// store.
		iMaxNums = mClickItem.iOpt;
	}
                              
	/// <summary>
	/// Entry point for opening the popup. arrO[0] is the clicked PlayerInventoryItem and arrO[2]
	/// the InventoryManagerScript; the nano and exchange paths also read arrO[1] as the owner
	/// status. The steps run in a set order: styles, then position, then the type-specific init,
	/// then StartBump.
	/// </summary>
	public void ShowPopup(int iUiMode, int iPopupType, eInout inout, Rect Pos, int iDepth, object[] arrO)
	{
		SoundUtil.Playsound("Open_Screen");

	    InventoryManagerScript inventoryManager = (InventoryManagerScript)arrO[2];

		mInout = inout;
		skin = inventoryManager.FFGuiSkin;
		dlgBack = skin.GetStyle("gumdlg");
		close = skin.GetStyle("closebut");
		centerLabel = skin.GetStyle("centerLabel");
		rightLabel = skin.GetStyle("rightLabel");
		nanoBoxStyle = skin.GetStyle("slotbox");
		Trash = skin.GetStyle("trashbut");

		rectIcon = new Rect(16, 16, 64, 64);
		rectName = new Rect(82, 16,170, 40);
		rectLevel = new Rect(82, 50,170, 20);

		rectComment = new Rect(12, 95, 280, 40);
         
        vecInPos = new Vector2(610, 90);
        vecOutPos = new Vector2(200,90);
        
        rectTrashBut = new Rect(10, 302, 32, 32);
              
		uiMode = iUiMode;
		popupType = iPopupType;
		depth = iDepth;
		
		mClickItem = (Models.PlayerInventoryItem)arrO[0];	

        int y = 0;
        int x = 0;
        
		info = new cnItemDisplayInfo();
		info.SetData((int)mClickItem.ItemType, mClickItem.iID, 1);

		// A Pos.x of -1 asks for the default position: a fixed in or out anchor shifted to centre
		// the reference layout. For example, a 1280 wide screen with an iWidth of 1024 gives x =
		// 128, so an eIn popup opens at x = 738.
		if ( Pos.x == -1)
		{
			
            if ( Screen.width > InventoryManagerScript.iWidth )
                x = (Screen.width - InventoryManagerScript.iWidth)/2;
            if ( Screen.height > InventoryManagerScript.iHeight )
                y = (Screen.height- InventoryManagerScript.iHeight)/2;        

            if ((int)mInout == (int)eInout.eIn)
                rectWindow = new Rect(vecInPos.x+x, vecInPos.y+y, rectWindow.width, rectWindow.height);
            else
                rectWindow = new Rect(vecOutPos.x+x, vecOutPos.y+y, rectWindow.width, rectWindow.height);
            

		}
		else
		{
			rectWindow = new Rect(Pos.x, Pos.y, rectWindow.width, rectWindow.height);
			rectWindow = CenterIfAsked(rectWindow, Pos);
		}

		// Close button in the top right corner, in window-local coordinates.
		rectClose = new Rect(rectWindow.width-33, 0, 32, 32);
		
		// Equip mode asks the general item table for the item's type. Consumables get the nano gum
		// panel and every other type gets the keypad.
		if ( iPopupType == (int)ePopupType.eEquip )
		{
			
			// Consumables are Gum
			CnEvent ev = new CnEvent(CnEvent.TYPE.SYSTEM, CnEvent.SYSTEM.TABLE_GET);
			CnEvent.SendEvent(ev, new object[]{(int)Tables.Tables_Number.Table_GeneralItemTable, 0, mClickItem.iID});
			GeneralItemElement ge = (GeneralItemElement)ev[0];
			
			if ( ge.m_iItemType == (int)cnItemTable.eItemType.eItem_Consumables )
			{
				Logger.Log("iPop eEquip gum");
				InitGum(arrO);
			}
			else
			{
				Logger.Log("iPop eEquip");
				InitStack(arrO);
			}
				
		}
		else if ( iPopupType == (int)ePopupType.eMail || iPopupType == (int)ePopupType.eBankDepo)
		{
			InitStack(arrO);
			iCacuNums = 0;	
			iMaxNums = mClickItem.iOpt;
		}
        else if (iPopupType == (int)ePopupType.eFarmRetreive)
        {
            InitStack(arrO);
            iCacuNums = 0;
            iMaxNums = mClickItem.iOpt;
            // Retrieving out of the farm fixes the amount at the whole stack; DrawStack also
            // disables the keypad in this case.
            if (inout == eInout.eOut)
            {
                iCacuNums = iMaxNums;
            }
        }
		else
		{
			InitStack(arrO);
			
			if ( popupType == (int)ePopupType.eExchange )
			{
				// Selling (eIn) is capped by the owned count in iOpt. Buying is capped by stack
				// size, by the battery amounts already held for battery items, and by what the
				// player's Taros can pay for.
				if ((int)inout ==  (int)eInout.eIn)
					iMaxNums = mClickItem.iOpt;
				else
				{
					ownStatus = (cnOwnAvatarStatus)arrO[1];
					iMaxNums = info.iStackNumber;
					
					CnEvent ev = new CnEvent(CnEvent.TYPE.SYSTEM, CnEvent.SYSTEM.TABLE_GET);
					CnEvent.SendEvent(ev, new object[]{(int)Tables.Tables_Number.Table_GeneralItemTable, 0, mClickItem.iID});
					GeneralItemElement ge = (GeneralItemElement)ev[0];

					if ( ge.m_iItemType == (int)cnItemTable.eItemType.eItem_BW )
					{
						if ( ge.m_iItemNumber == (int)eEquipPosition.BATTERY_WP )
							iMaxNums -= (int)inventoryManager.ownstatus.iBatteryWpn;
						else if (ge.m_iItemNumber == (int)eEquipPosition.BATTERY_FILL )
							iMaxNums -= (int)inventoryManager.ownstatus.iBatteryNano;
					}
                    // A price of zero or less gives a cap of 0, which also avoids dividing by
                    // zero. For example, a stack of 100 with 1000 Taros at price 30 gives 1000 /
                    // 30 = 33, so the cap is 33.
                    if (info.iItemPrice <= 0)
                    {
                        iMaxNums = 0;
                    }
                    else
                    {
                        long temp = (ownStatus.iTaros / info.iItemPrice);
                        if (iMaxNums > (temp))
                        {
                            iMaxNums = (temp);
                        }
                    }
					
				}
			}
			
			if ( popupType == (int)ePopupType.eStoug )
			{
				iMaxNums = mClickItem.iOpt;
				
				// Taking an item out of the trade area removes the whole amount; DrawStack
				// disables the keypad to match.
				if ( mInout == eInout.eOut )
				{
					iCacuNums = iMaxNums;
				}
			}
			
			// Store flow. Items from the bag either go straight to price entry (bStoreUP true, cap
			// 999999999, count 1) or first get a quantity step capped by iOpt. Items already in
			// the store's up or down slots use iOpt as a fixed value.
			if ( popupType == (int)ePopupType.eStore )
			{
				iMaxNums = 0;
				if ( mClickItem.iSlotType == (int)eSlotType.eBag_Slot )
				{
					// The branches are checked in order: types below General, then General itself,
					// then the remaining types below 9 and Vehicle, then Chest. A type that
					// matches none keeps a cap of 0.
					if ( mClickItem.ItemType < InventoryManagerScript.sItemType.eItemType_General )
					{
						// non-stack register
						bStoreUP = true;
						iMaxNums = 999999999;
						StoreItemNums = 1;
					}
					else if ( mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_General )
					{
						bStoreUP = false;
						iMaxNums = mClickItem.iOpt;
						StoreItemNums = 0;
					}
					else if ( (int)mClickItem.ItemType < 9 || 
						mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle )
					{
						bStoreUP = true;
						iMaxNums = 999999999;
						StoreItemNums = 1;
					}
					else if ( mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest )
					{
						bStoreUP = false;
						iMaxNums = mClickItem.iOpt;
						StoreItemNums = 0;
					}
					StoreItem = null;
					StoreSlot = 0;
				}
				else if ( mClickItem.iSlotType == (int)eSlotType.eStore_UpSlot )
				{
					bStoreUP = true;
					iMaxNums = mClickItem.iOpt;
				}
				else if ( mClickItem.iSlotType == (int)eSlotType.eStore_DownSlot )
				{
					bStoreUP = false;
					iMaxNums = mClickItem.iOpt;
				}
				// Only bag items ask for a market price hint. The enchant key is the low 16 bits
				// of iOpt for direct price-entry items, and 0 for quantity-first items.
				// ApplyPriceHint polls later, since the reply can arrive after this call.
				if ( mClickItem.iSlotType == (int)eSlotType.eBag_Slot )
				{
					iPriceHintEnchant = bStoreUP ? (mClickItem.iOpt & 0xFFFF) : 0;
					bPriceHintUsed    = false;
					StallManager.RequestPriceHint((int)mClickItem.ItemType, mClickItem.iID, iPriceHintEnchant);
				}
				
			}
		}
		
		
		// Keypad presses start fresh, so a preset value such as the fixed stack count is replaced
		// by the first digit typed.
		bFirst = true;
		Logger.Log(" stack Max "+iMaxNums+" "+mClickItem.iOpt+info.Name);

		StartBump(rectWindow);
	}
	
	/// <summary>
	/// Keypad handler: -1 clears the value, and 0 to 9 shift it one decimal place left and append
	/// the digit, clamped to iMaxNums. With a cap of 250, pressing 3, 0, 0 gives 3, then 30, then
	/// 300, which is clamped to 250. The clamp keeps the long from growing past ten times the cap.
	/// </summary>
	void 	CacuNums(int i)
	{
		if ( i == -1 )		// clear
		{
			iCacuNums = 0;
			return;
		}
		
		if ( bFirst == true )
		{
			iCacuNums = 0;
			bFirst = false;	
		}
		
		iCacuNums *= 10;
		iCacuNums += i;
		
		if ( iCacuNums > iMaxNums)
			iCacuNums = iMaxNums;

	}
	
	
	/// <summary>
	/// Sends the stimpack use packet: inventory slot id, the gum's attribute and the target nano
	/// slot index (0 to 2).
	/// </summary>
	void 	SendUse(int iUseOpt, int iNanoSlot)
	{
		Logger.Log("SendUse slot "+mClickItem.SlotID);
		CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.c2s_ITEM_STIMPACK), 
			new object[]{mClickItem.SlotID, iUseOpt, iNanoSlot});
		
	}


	/// <summary>
	/// Decides whether the clicked gum can be given to nano slot i. Both table rows must exist. The
	/// gum's attribute must be 4 or equal to the nano style plus 1. The player's skill condition
	/// flags must not have bit 20 + i set; for slot 1 that is bit 21, so a nano that already has
	/// the condition gets no active button.
	/// </summary>
	bool 	EnableGum(int i)			// 관련 nano style 찾아서 넣어주기			
	{
		CnEvent ev = new CnEvent(CnEvent.TYPE.SYSTEM, CnEvent.SYSTEM.TABLE_GET);
		CnEvent.SendEvent(ev, new object[]{(int)Tables.Tables_Number.Table_GeneralItemTable, 0, mClickItem.iID});
		GeneralItemElement ge = (GeneralItemElement)ev[0];		// used gum
		
		ev = new CnEvent(CnEvent.TYPE.SYSTEM, CnEvent.SYSTEM.TABLE_GET);
		CnEvent.SendEvent(ev, new object[]{(int)Tables.Tables_Number.Table_NanoTable, (int)NanoTableScript.Type.Nano, ownStatus.iNanoSlot[i]});
		NanoElement ne = (NanoElement)ev[0];	// equiped gum
		
		if ( (ge == null ) || (ne == null ))
			return false;
		
		if (( ge.m_iStimPackAttri != 4) && 			// if not optimizer
			(ge.m_iStimPackAttri  != ne.m_iStyle+1 ) ) // different style
			return false;
		
		// If there is no player transform or Status component, the condition check is skipped and
		// the gum counts as usable.
		Transform go = UserContainer.GetPlayer();
		if ( go != null )
		{
			Status status = go.GetComponent(typeof(Status)) as Status;
			
			if ( status != null )
			{
				if (( status.iSkillconditionBitFlag & ((int)Mathf.Pow(2, 20)<<(int)i)) != 0 )		// condition already bitted
					return false;
				
			}
				
		} 
		return true;
		
	}

	
	/// <summary>
	/// Draws three slot boxes with their icons, then a GIVE button for each filled slot. A gum that
	/// fits gets a live button. A gum that does not fit gets a dimmed button whose click result is
	/// ignored. Items flagged isOtherItem get no GIVE button at all.
	/// </summary>
	void	DrawNanogum()
	{

		for ( int i = 0; i < 3; i++ )
		{
			GUI.Label(rectNanoIcon[i], "", nanoBoxStyle);
		
			if ( nanoIcon[i] != null )
				GUI.DrawTexture(rectNanoIcon[i], nanoIcon[i]);
		}
		for ( int i =0; i < 3; i++ )
		{
			if (nanoIcon[i] != null )
			{
				if ( EnableGum(i))
				{
					if ( mClickItem.isOtherItem == false )
					if ( GUI.Button(rectNanoGumBut[i], TextManager.GetStr("GIVE")))
					{
						
						// The table id is read again from the byte inventory entry at the item's
						// slot, and that entry's general item row supplies the attribute for
						// SendUse.
						CnEvent ev = new CnEvent(CnEvent.TYPE.INVENTORY, CnEvent.SYSTEM.FF_INVENTORY, (int)InventoryManagerScript.eInventoryCMD.INVEN_LIST_GET);
						CnEvent.SendEvent(ev, new object[]{(int)CnInventory.eType.eInventory_ByteInventory, 0, mClickItem.SlotID});
						OCSlotEntity	SlotEntity = (OCSlotEntity)ev[0];
						
						ev = new CnEvent(CnEvent.TYPE.SYSTEM, CnEvent.SYSTEM.TABLE_GET);
						CnEvent.SendEvent(ev, new object[]{(int)Tables.Tables_Number.Table_GeneralItemTable, 0, (int)SlotEntity.Item.iItemTableID});
						GeneralItemElement	ge = (GeneralItemElement)ev[0];
						
						SendUse(ge.m_iStimPackAttri, i);
						PopupControll.HidePopup(this);
						SoundUtil.ButtonSound();
					}
				}
				else
				{
					if ( mClickItem.isOtherItem == false )
					{
						GUI.color = new Color(1, 1,1,0.3f);
						GUI.Button(rectNanoGumBut[i], TextManager.GetStr("GIVE"));
						GUI.color = Color.white;
					}
				}
				
			}
		}
		
		// Equip mode also offers DELETE, which is active only when uiMode is 0; it posts a local
		// DeleteItem event rather than a packet.
		if ( popupType == (int)ePopupType.eEquip)
		{
			if ( mClickItem.isOtherItem == false )
			if ( GUI.Button(rectCacuEnter, TextManager.GetStr("DELETE"), skin.GetStyle("RedButton")))
			if ( uiMode == 0 )
			{
				CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.LOCAL_BUTTON_ANALY), 
					new object[]{"DeleteItem", mClickItem});	
				PopupControll.HidePopup(this);
			}
			
		}
		
	}
	
	/// <summary>
	/// Builds the buy packet for the item. For an NPC slot, types below Pet are requested with
	/// count 0, and other types are sent only with a positive keypad count. Other slots send a move
	/// request; its fourth value is iTimeLimit when the type checks match Vehicle and iOpt
	/// otherwise.
	/// </summary>
	void 	SendBuy()
	{
		if ( mClickItem != null )
		{
			
			if ( mClickItem.iSlotType == (int)eSlotType.eNpc_Slot )
			{
				if ( mClickItem.ItemType < InventoryManagerScript.sItemType.eItemType_Pet  )
				{
					CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.c2s_ITEM_NPCREQ), 
						new object[]{mClickItem.iID, (int)mClickItem.ItemType, 0, mClickItem.iTimeLimit});
					
				}
				else
				{
					if ( iCacuNums > 0)
					{
						
						CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.c2s_ITEM_NPCREQ), 
							new object[]{mClickItem.iID, (int)mClickItem.ItemType, (int)iCacuNums, mClickItem.iTimeLimit});
					}
				}
			}
			else
			{
				if ( mClickItem.ItemType < InventoryManagerScript.sItemType.eItemType_Pet &&
					mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle )
				{
					CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.c2s_ITEM_MOVE), 
						new object[]{mClickItem.SlotID, mClickItem.iID, (int)mClickItem.ItemType, mClickItem.iTimeLimit,mClickItem.iTimeLimit});
				}
				else
				CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.c2s_ITEM_MOVE), 
					new object[]{mClickItem.SlotID, mClickItem.iID, (int)mClickItem.ItemType, mClickItem.iOpt,mClickItem.iTimeLimit});
			}
		}

		
	}
	
	/// <summary>
	/// Builds the sell packet: types below Pet always sell a count of 1, and other types sell the
	/// keypad count only when it is above 0.
	/// </summary>
	void	SendSell()
	{
		if ( mClickItem != null )
		{
			if ( mClickItem.ItemType < InventoryManagerScript.sItemType.eItemType_Pet )
			{
				CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.c2s_ITEM_NPCREQ2), 
					new object[]{mClickItem.iID, (int)mClickItem.ItemType, mClickItem.SlotID, 1});				// stack 1
			}
			else
			{
				if ( iCacuNums > 0)
				CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.c2s_ITEM_NPCREQ2), 
					new object[]{mClickItem.iID, (int)mClickItem.ItemType, mClickItem.SlotID, (int)iCacuNums});				// stack 
			}
		}
	}
	
	/// <summary>
	/// Posts the local DeleteItem event, but only for items in a bag slot.
	/// </summary>
	void 	SendDel()
	{
		if (mClickItem != null && mClickItem.iSlotType == (int)eSlotType.eBag_Slot)
		{
			CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.LOCAL_BUTTON_ANALY), 
			                  new object[]{"DeleteItem", mClickItem});
		}
	}

	// Applies the latest market price hint once per popup;
	// subsequent CacuNums edits are manual.
	void ApplyPriceHint()
	{
		// Returns early without marking the hint used while none has arrived, so each later frame
		// tries again until the reply is in.
		if (bPriceHintUsed || mClickItem == null) return;
		var hint = StallManager.GetPriceHint((int)mClickItem.ItemType, mClickItem.iID, iPriceHintEnchant);
		if (hint == null) return;
		bPriceHintUsed = true;

		if (!hint.HasPrice) return;

		// The suggested price is the unit price times the listed count, capped by the hint's
		// MaxPrice when that is positive and then by the keypad cap. For example, unit 120 times 5
		// items gives 600, and a MaxPrice of 500 lowers it to 500.
		long pp = (long)hint.UnitPrice * (long)(StoreItemNums > 0 ? StoreItemNums : 1);
		if (hint.MaxPrice > 0 && pp > hint.MaxPrice) pp = hint.MaxPrice;
		if (pp > iMaxNums) pp = iMaxNums;

		iCacuNums = pp;
		// The next digit typed replaces the suggested price.
		bFirst    = true;
	}

	// Displays a small informational line near the amount box with the latest
	// market price hint.
	void DrawPriceHintLabel()
	{
		if (mClickItem == null) return;
		var hint = StallManager.GetPriceHint((int)mClickItem.ItemType, mClickItem.iID, iPriceHintEnchant);
		if (hint == null || !hint.HasPrice) return;

		// Adds "each" when more than one item is listed, because the shown price is per unit.
		int sn = StoreItemNums > 0 ? StoreItemNums : 1;
		string label = TextManager.GetStr("Market avg") + " " + hint.UnitPrice.ToString();
		if (sn > 1) label += " " + TextManager.GetStr("each");

		// The style is created on first use and reused on later frames.
		if (priceHintStyle == null)
		{
			priceHintStyle = new GUIStyle(centerLabel);
			priceHintStyle.wordWrap  = true;
			priceHintStyle.alignment = TextAnchor.UpperLeft;
		}

		var prev = GUI.color;
		GUI.color = new Color(0.6f, 0.9f, 1.0f);
		GUI.Label(rectPriceHint, label, priceHintStyle);
		GUI.color = prev;
	}

	/// <summary>
	/// Draws the keypad body and the action button for the current popup type. GUI.enabled is saved
	/// first and switched per case: fixed-amount modes and mail disable the keypad, and the saved
	/// value is restored once the keypad group ends.
	/// </summary>
	void	DrawStack()
	{
		bool bUsed = GUI.enabled;
		
		GUIStyle rightMarginCenterLabelStyle = new GUIStyle(skin.GetStyle("label"));
		rightMarginCenterLabelStyle.alignment = TextAnchor.MiddleRight;
		// The label shows whether the keypad means a Taros price (store listing) or a count. Price
		// hints are only applied and shown while a bag item is being priced.
		if ( popupType == (int)ePopupType.eStore )
		{
			if ( bStoreUP )
			{
				GUI.Label(rectValueType, TextManager.GetStr("Amount Taros"), centerLabel);
				
				if ( mClickItem.iSlotType == (int)eSlotType.eBag_Slot)
				{
					ApplyPriceHint();
					DrawPriceHintLabel();
				}
			}
			else
				GUI.Label(rectValueType, TextManager.GetStr("Amount"), centerLabel);
		}
		else
			GUI.Label(rectValueType, TextManager.GetStr("Amount"), centerLabel);
		


		// fixed amount, keypad disabled
		if (  popupType == (int)ePopupType.eEquip || 
			(popupType == (int)ePopupType.eStoug && mInout == eInout.eOut) ||
			(popupType == (int)ePopupType.eStore && ((int)mClickItem.iSlotType == (int)eSlotType.eStore_UpSlot || (int)mClickItem.iSlotType == (int)eSlotType.eStore_DownSlot))
		)
		{
			// Runs every frame, so for these modes the shown and sent value is always the full
			// iMaxNums.
			GUI.enabled = false;
			iCacuNums = iMaxNums;
		}
		if ( popupType == (int)ePopupType.eMail )
		{
			GUI.enabled = false;
		}
        if (mInout == eInout.eOut && popupType == (int)ePopupType.eFarmRetreive)
        {
            GUI.enabled = false;
        }
		
		// nomal stack use window
		GUI.BeginGroup(rectCacuWindow, cacuTexture);
		
		GUI.color = new Color(1, 1, 0);
		GUI.Label(rectCacuValRect, iCacuNums.ToString(), rightMarginCenterLabelStyle);
		GUI.color = new Color(0.8f, 1f, 1f);
		
		for ( int i = 0; i < 10; i++ )
		{
			if ( GUI.Button(rectCacuBut[i], i.ToString(), butstyle[i]))
			{
				string t = "Mouse_Click0";
				// Random.Range with int bounds excludes the upper bound, so this picks click
				// sounds 1 to 5.
				int t1 = UnityEngine.Random.Range(0, 6-1)+1;
				SoundUtil.Playsound( t+t1.ToString());
				
				CacuNums(i);
			}
		}
		
		if ( GUI.Button(rectCacuBut[10], "C", butstyle[10]))			// clear
			CacuNums(-1);
		// The enter key is drawn for looks only; each popup type uses its own action button below.
		GUI.Button(rectCacuBut[11], "", butstyle[11]);				// not clicked
		GUI.enabled = bUsed;

		GUI.EndGroup();
			
		// Re-enables GUI for trade-area adds and farm retrieval out after the keypad, because the
		// keypad's disabled state must not carry over to the action buttons.
		if ( popupType == (int)ePopupType.eStoug && mInout == eInout.eIn)
			GUI.enabled = true;
		
        if ( popupType == (int)ePopupType.eMail )
		{
			GUI.enabled = false;
		}
        if (mInout == eInout.eOut && popupType == (int)ePopupType.eFarmRetreive)
        {
            GUI.enabled = true;
        }
        
		// draw button
		switch ( popupType )
		{
		// Equip delete needs uiMode 0 and a positive amount; since the amount is forced to
		// iMaxNums here, that means the item's iOpt must be above 0.
		case (int)ePopupType.eEquip:
			if ( mClickItem.isOtherItem == false )
			if ( GUI.Button(rectCacuEnter, TextManager.GetStr("DELETE"), skin.GetStyle("RedButton")))
			if ( uiMode == 0 )
			{
									// TRASH
				if ( iCacuNums > 0 )
				{
					CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.LOCAL_BUTTON_ANALY), 
						new object[]{"DeleteItem", mClickItem});	
					PopupControll.HidePopup(this);
				}
			}
			break;
		case (int)ePopupType.eExchange:
			// eOut is the buy side and eIn the sell side, matching the cost label in DrawPopup.
			if ( mInout == eInout.eOut)
			{
				if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("BUY"))))
				{
					string t = "Purchase0";
					// Picks purchase sound 1 or 2.
					int t1 = UnityEngine.Random.Range(0, 3-1)+1;
					SoundUtil.Playsound( t+t1.ToString());

					SendBuy();
					PopupControll.HidePopup(this);
				}
			}
			else if ( (int)mInout == (int)eInout.eIn )
			{
				if ( GUI.Button(rectCacuEnter, TextManager.GetStr("SELL")))
				{
					SoundUtil.MoneySound();
					SendSell();
					PopupControll.HidePopup(this);
				}
			}
			break;
		case (int)ePopupType.eDelete :
			
			if ( GUI.Button(rectCacuEnter, TextManager.GetStr("BREAK")))
				{
					SoundUtil.ButtonSound();
				
					InventoryManagerScript inventoryManager = (InventoryManagerScript)GlobalManager.GetManager((int)GlobalManager.GAME_MANAGER.INVENTORY_MANAGER).GetComponent(typeof(InventoryManagerScript));
					// A keypad value of 0 or less falls back to the material count from
					// DismantleHelper for this item.
					int breakAmount = (int)iCacuNums;
					if (breakAmount <= 0)
						breakAmount = DismantleHelper.GetMaterialCount(mClickItem);
					if (!inventoryManager.HasFreeBreakSlot())
					{
						cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, GlobalManager.GetManager((int)GlobalManager.GAME_MANAGER.INVENTORY_MANAGER), "", "", TextManager.GetStr("All four break slots are full."));
					}
					else
					{
						inventoryManager.AttachBreakItemToFirstFree(mClickItem, breakAmount);
					}
						
					PopupControll.HidePopup(this);
				}
			break;
		case (int)ePopupType.eStoug:
			// An item already in a trade slot can only be removed, and the removal always sends
			// the full iMaxNums.
			if ( mClickItem.iSlotType == (int)eSlotType.eStoug_ItemSlot)
			{
				if ( (GUI.Button(rectUnRegEnter, TextManager.GetStr("REMOVE FROM TRADE"))))
				{
					CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.C2S_ITEM_SECURE_CANCEL),
						new object[]{(short)mClickItem.iID, (short)mClickItem.iSlotType, (int)iMaxNums, mClickItem.SlotID});
					
					PopupControll.HidePopup(this);
				}
				
			}
			else if ( (int)mInout == (int)eInout.eIn )
			{
				if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("ADD"))))
				{
			
					InventoryManagerScript inventoryManager = (InventoryManagerScript)GlobalManager.GetManager((int)GlobalManager.GAME_MANAGER.INVENTORY_MANAGER).GetComponent(typeof(InventoryManagerScript));
					SoundUtil.ButtonSound();
					
					int _index = 0;
					Models.PlayerInventoryItem psd_slot_none = null;

					// Searches secure slots 0 to 4 for the first index with no item. If all five
					// are taken, the loop ends with psd_slot_none still set and no packet is sent,
					// but the popup still closes.
					for (_index=0; _index<5 /* LConst.MAX_SECURE_SLOT */; _index++) 
					{
						psd_slot_none = inventoryManager.PlayerInventoryList.Find(delegate(PlayerInventoryItem PII) {return (
							(PII.iSlotType == (int)eSlotType.eStoug_ItemSlot) && 
							(PII.SlotID == _index));
						});
						
						if (psd_slot_none == null) {
							break;
						}
					}

					CnEvent ev = new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.C2S_ITEM_SECURE);
					if (psd_slot_none == null) {
						if ( iCacuNums > 0)
							CnEvent.SendEvent(ev, new object[]{mClickItem.SlotID, mClickItem.iID, (int)mClickItem.ItemType, (int)iCacuNums, _index /* Secure endered slot number */});
					}
					PopupControll.HidePopup(this);
				}
			}	
			break;
		case (int)ePopupType.eFarmRetreive:
			{
				
				// Mail status is queried on every draw. Status 0 allows attaching or detaching,
				// and status 1 allows sending (the ACCEPT button on the out side).
				CnEvent ev = new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.C2S_ITEM_QUERY_MAIL);
				CnEvent.SendEvent(ev);
				int MailStatus = (int)ev[0];
				if ( (int)mInout == (int)eInout.eIn )		// <----mail
				{
					if ( MailStatus == 0)
					{
						if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("ATTACH"))))
						{
							InventoryManagerScript inventoryManager = (InventoryManagerScript)GlobalManager.GetManager((int)GlobalManager.GAME_MANAGER.INVENTORY_MANAGER).GetComponent(typeof(InventoryManagerScript));
								
							// 1st check Tradable
							int iTradeAble = 0;
							ev = new CnEvent(CnEvent.TYPE.SYSTEM, CnEvent.SYSTEM.TABLE_GET);
							if ( mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
							{
								CnEvent.SendEvent(ev, new object[]{
									(int)AvatarUtil.ItemTypeToTableType((int)mClickItem.ItemType),
									(int)Tables.General_Item.Type.NORMAL_ITEM, 
									mClickItem.iID});
								
								GeneralItemElement ge = (GeneralItemElement)ev[0];
								iTradeAble = ge.m_iTradeAble;
											
							}
							else if ( mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
							{
								ChestItemTableScript ct;
										
								ev = new CnEvent(CnEvent.TYPE.SYSTEM, CnEvent.SYSTEM.TABLE_GET_ALL);
								CnEvent.SendEvent(ev, new object[]{(int)Tables.Tables_Number.Table_ChestItemTable});
								
								ct = (ChestItemTableScript)ev[0];
								// The chest table is indexed by item id, so the id is range
								// checked before it is read.
								if ( (ct != null) && (ct.m_pItemData != null) && 
									(mClickItem.iID >= 0) && (mClickItem.iID < ct.m_pItemData.Length))
								{
									iTradeAble = ct.m_pItemData[mClickItem.iID].m_iTradeAble;
								}
											
							}
							
							SoundUtil.ButtonSound();				

							if ( iTradeAble == 0 )			// 2010.7.8 Mail UNREGARDABLE ITEM
							{
								cnSystemMessageManager.SendSystemMessageBox(null, 177, "", "", null);
							}
							else
							if ( iCacuNums > 0 )
							{
								int iMailedNumber = 0;
								int iMailedSlots = 0;
								// Counts entered mail slots and sets bit BankSlotID + 1 for each
								// one. Up to four attachments are allowed, and only items from the
								// bag can be attached.
								foreach ( PlayerInventoryItem PII in inventoryManager.PlayerInventoryList )
								{
									if ( PII.iSlotType == (int)eSlotType.eMail_Enter )
									{
										iMailedNumber ++;
										iMailedSlots += 1 << (PII.BankSlotID + 1);
									}
										
								}
										
								if ( iMailedNumber < 4 && mClickItem.iSlotType == (int)eSlotType.eBag_Slot )
								{

									// Uses the first clear bit from 1 to 4 as mail slot i - 1. For
									// example, with mail slots 0 and 2 used, bits 1 and 3 are set,
									// so i = 2 and the item goes to slot 1.
									for ( int i = 1; i < 5; i++ )
									{
										if ( (iMailedSlots & (1 << i)) == 0 )
										{
											Logger.Log("slot num "+(i-1));
											inventoryManager.AttachMailItem(mClickItem, (int)iCacuNums, (int)i-1, true);
											break;
										}
									}
											
								}
											
							}
							PopupControll.HidePopup(this);
						}
					}
				}
				else 	// ---- mail  detach items
				if ( MailStatus == 0)
				{
					if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("UNATTACH"))))
					{
						InventoryManagerScript inventoryManager = (InventoryManagerScript)GlobalManager.GetManager((int)GlobalManager.GAME_MANAGER.INVENTORY_MANAGER).GetComponent(typeof(InventoryManagerScript));
						// Detaching passes slot 0 and false; AttachMailItem decides from the flag
						// what it does with the slot value.
						inventoryManager.AttachMailItem(mClickItem, (int)iCacuNums, (int)0, false);
						PopupControll.HidePopup(this);
						SoundUtil.ButtonSound();
						
					}
					 	
				}
				else if ( MailStatus == 1)
				{
					if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("ACCEPT"))))
					{
						ev = new CnEvent(CnEvent.TYPE.INVENTORY, CnEvent.SYSTEM.FF_INVENTORY, (int)InventoryManagerScript.eInventoryCMD.INVEN_MAIL_TARGET_GET);
						CnEvent.SendEvent(ev, new object[]{1, 0});
						
						// A negative target means no recipient was found, and message 183 is shown
						// instead of sending.
						int iMailTo = (int)ev[0];
						
						if (iMailTo >= 0 )
						{
							ev = new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.C2S_ITEM_SEND_MAIL);
							CnEvent.SendEvent(ev, new object[]{(int)mClickItem.SlotID, (int)iMailTo, null});
										
						}
						else			// 2010.08.31 cannot find Player
						cnSystemMessageManager.SendSystemMessageBox(null, 183, "", "", null);
						PopupControll.HidePopup(this);
						SoundUtil.ButtonSound();
					}
				}
			}
			break;
		case (int)ePopupType.eStore:
			// Items in an up slot (listed by the player) can be unregistered by their BankSlotID.
			// Items in a down slot can be bought at their listed iTaros.
			if ( (int)mClickItem.iSlotType == (int)eSlotType.eStore_UpSlot)
			{
				if ( (GUI.Button(rectUnRegEnter, TextManager.GetStr("REMOVE FROM STORE"))))
				{
					CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, (int)cnStore.FuncType.Unregist),
						new object[]{mClickItem.BankSlotID});
					
					PopupControll.HidePopup(this);
					
				}
					
			}
			if ( mClickItem.iSlotType == (int)eSlotType.eStore_DownSlot ) 	// gStore SlotID
			{
				if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("BUY"))))
				{
					CnEvent.SendEvent(new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.C2S_ITEM_GSTORE_SUB), 
						new object[]{mClickItem.BankSlotID, mClickItem.iTaros});
					PopupControll.HidePopup(this);
				}
			}
			else
			if ( (int)mInout ==  (int)eInout.eIn )
			{
				// not stack
				if ( bStoreUP == false )
				{
					if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("ADD"))))
					{
						InventoryManagerScript inventoryManager = (InventoryManagerScript)GlobalManager.GetManager((int)GlobalManager.GAME_MANAGER.INVENTORY_MANAGER).GetComponent(typeof(InventoryManagerScript));
						SoundUtil.ButtonSound();
						int i = 0;
						// The loop leaves i at the first free BankSlotID, or at MaxSlots with
						// StoreItem set if every slot is taken.
						for ( i = 0; i < Panel_UserStore.MaxSlots; i++)
						{
							StoreItem = inventoryManager.PlayerInventoryList.Find(delegate(PlayerInventoryItem PII){return 
								(PII.iSlotType == (int)eSlotType.eStore_UpSlot && 
								PII.BankSlotID == i);});			// Store ItemSlot 
	
							if ( StoreItem == null )
								break;
						}
						StoreItemNums = (int)iCacuNums;
						StoreSlot = i;
						// With no free slot or a zero count, the popup stays in quantity mode and
						// nothing is sent.
						if ( (StoreItem == null && iCacuNums > 0))
						{
							bStoreUP = true;
							iMaxNums = 999999999;
							iCacuNums = 0;
						}
						
					}
			
				}
				else if ( (GUI.Button(rectCacuEnter, TextManager.GetStr("Add To Store"))))
				{
					
					InventoryManagerScript inventoryManager = (InventoryManagerScript)GlobalManager.GetManager((int)GlobalManager.GAME_MANAGER.INVENTORY_MANAGER).GetComponent(typeof(InventoryManagerScript));
					SoundUtil.ButtonSound();
					int i = 0;
					StoreSlot = -1;
					for ( i = 0; i < Panel_UserStore.MaxSlots; i++)
					{
						if ( inventoryManager.PlayerInventoryList.Find(delegate(PlayerInventoryItem PII){return 
							(PII.iSlotType == (int)eSlotType.eStore_UpSlot && 
							 PII.BankSlotID == i);}) == null )			// Store ItemSlot 
						{
							StoreSlot = i;
							break;
						}
					}
					
					// bStoreUP socket 을 보내넣는다.
					CnEvent ev = new CnEvent(CnEvent.TYPE.PACKET, CnEvent.NET.C2S_ITEM, CnEvent.INT.C2S_ITEM_GSTORE_ADD);
					Logger.Log(" StoreItem == null && StoreItemNums "+StoreItemNums+ " iCacuNums "+iCacuNums);
					if ( (mClickItem != null) && (StoreItemNums > 0 ) && (iCacuNums > 0 ) && StoreSlot > -1 )
					{
						CnEvent.SendEvent(ev, new object[]{mClickItem.SlotID, mClickItem.iID, (int)mClickItem.ItemType, StoreItemNums, StoreSlot, (int)iCacuNums});
						
					}
					PopupControll.HidePopup(this);
				}
				
				
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Drawn each IMGUI pass: the window background, icon, name, cost and description, then the
	/// body chosen at setup. It saves and restores GUI.skin, and resets GUI.color to white before
	/// closing the group.
	/// </summary>
	public override void 	DrawPopup()
	{
		GUI.depth = 5;
		GUISkin bskin = GUI.skin;
		GUI.skin = skin;
		Color	rColor = GUI.color;
		GUI.BeginGroup(rectWindow, dlgBack);
		
		// Chest items without a table icon fall back to the crate texture from cnDisplayMapName,
		// when that instance exists.
		Texture itemIcon = info.Icon;
		if ( itemIcon == null && mClickItem != null && mClickItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest
			&& cnDisplayMapName.Instance() != null)
			itemIcon = cnDisplayMapName.Instance().CrateTexture;
		if (itemIcon != null)
			GUI.DrawTexture(rectIcon, itemIcon);
		MonsterCardManager.DrawMobOverlay(rectIcon, info.iType, info.iID);

		GUI.color = Color.yellow;
		GUI.Label(rectName, info.Name);
		GUI.color = Color.yellow;
		// Outside exchange the COST line shows info.iLevel. In exchange it shows the sell price
		// for eIn and the buy price for eOut.
		if ( popupType != (int)ePopupType.eExchange)
			GUI.Label(rectLevel,  TextManager.GetStr("COST")+" "+info.iLevel);
		else
			if ( mInout == eInout.eIn )
				GUI.Label(rectLevel,  TextManager.GetStr("COST")+" "+info.iItemSelePrice);
			else
				GUI.Label(rectLevel,  TextManager.GetStr("COST")+" "+info.iItemPrice);
		
		
		GUI.color = rColor;
		
		GUI.Label(rectComment, info.Description);
		
		if ( GUI.Button(rectClose, "", close))
			PopupControll.HidePopup(this);
		if ( bDrawStack == false )
		{
			DrawNanogum();
		}
		else
		{
			DrawStack();
		}
		
		GUI.color = Color.white;

		GUI.EndGroup();

		// The collection button is drawn outside the window group, 2 pixels below the window, so
		// it uses screen coordinates.
		DrawCollectionRegisterButton(new Rect(rectWindow.x, rectWindow.y + rectWindow.height + 2f, rectWindow.width, 26f));

		// ApplyBottomBump returns the window rect for the next frame.
		rectWindow = ApplyBottomBump(rectWindow);

		GUI.skin = bskin;
	}

	
}
