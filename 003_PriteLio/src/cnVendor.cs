/*
 * Runs a vendor screen. ReceiveEvent dispatches local UI requests through a table indexed by
 * FuncType, and the handlers build request packets for opening the vendor, buying, buying back,
 * selling and opening chests; DeleteItemOk and HammerItemOk send delete and disassemble requests
 * after a confirmation box. ReceivePacket handles the server replies. Those requests set a busy
 * flag with Send(true), shared with the vendor, inventory and equipment panels, and most reply
 * cases clear it with Send(false); while it is set, Update disables GUI input and blocks the
 * cancel-key exit. SetVendorNpc must run first, because the reply handlers and Exit use the avatar
 * status, NPC transform and cursor state it caches.
 */
using UnityEngine;
using Models;

class cnVendor : MonoBehaviour
{
	/// <summary>
	/// Assigned only when the START_SUCC reply arrives, then copied into the request packets that
	/// Buy, BuyGeneral and RecentBuy build.
	/// </summary>
	int iVendorID;

	int iVendorTab;

	/// <summary>
	/// Both status objects are taken from the own avatar in SetVendorNpc. The buy, sell and battery
	/// replies write money and battery totals into ownstatus, so SetVendorNpc must have run before
	/// any of those replies arrive.
	/// </summary>
	cnAvatarStatus status;
	cnOwnAvatarStatus ownstatus;
	/// <summary>
	/// The NPC transform handed to SetVendorNpc; Exit reads its NpcMoveController, so Exit also
	/// depends on SetVendorNpc having run.
	/// </summary>
	Transform tNpc = null;

	/// <summary>
	/// True from the moment a request is sent until its reply is handled; Send mirrors it onto the
	/// three panels.
	/// </summary>
	bool bSend = false;

	/// <summary>
	/// Cursor lock state saved on entry, before the cursor is unlocked, so that Exit can put it
	/// back.
	/// </summary>
	bool bOldLockCursor;

	Panel_Vendor panelVendor;

	Panel_PCStuffScript panelPC;

	Panel_Equip panelEq;

	/// <summary>
	/// Scroll callback that takes a signed pixel amount; Update retargets it each frame to
	/// whichever panel is under the pointer.
	/// </summary>
	public delegate void delScroll(float fVal);
	public delScroll pDelScroll = null;

	/// <summary>
	/// Fills every FuncType slot of the dispatch table before any event can arrive, then looks up
	/// the three panels on this same GameObject.
	/// </summary>
	public void Awake()
	{
		arrayCallFunc[(int)FuncType.SetVendorNpc] = new ManagerFunc(SetVendorNpc);

		arrayCallFunc[(int)FuncType.Buy] = new ManagerFunc(ReceiveBuy);

		arrayCallFunc[(int)FuncType.RecentBuy] = new ManagerFunc(ReceiveRecentBuy);

		arrayCallFunc[(int)FuncType.Sell] = new ManagerFunc(ReceiveSell);

		arrayCallFunc[(int)FuncType.GoToStuff] = new ManagerFunc(ReceiveGoToStuff);

		arrayCallFunc[(int)FuncType.UseItem] = new ManagerFunc(UseItem);

		panelVendor = (Panel_Vendor)GetComponent(typeof(Panel_Vendor));

		panelPC = (Panel_PCStuffScript)GetComponent(typeof(Panel_PCStuffScript));

		panelEq = (Panel_Equip)GetComponent(typeof(Panel_Equip));
		
		if(panelPC==null || panelVendor==null)
		{
			Logger.Log("null");
		}
	}

	/// <summary>
	/// Fetches the panels again and makes the inventory panel the default scroll target; panelPC
	/// must exist by now, or the delegate assignment throws.
	/// </summary>
	private void Start()
	{
		panelVendor = (Panel_Vendor)GetComponent(typeof(Panel_Vendor));

		panelPC = (Panel_PCStuffScript)GetComponent(typeof(Panel_PCStuffScript));

		panelEq = (Panel_Equip)GetComponent(typeof(Panel_Equip));

		pDelScroll = panelPC.Scroll;

	}

	/// <summary>
	/// Each value is an index into arrayCallFunc and Max sets the array length, so a new entry must
	/// sit before Max and get a handler in Awake.
	/// </summary>
	public enum FuncType
	{
		SetVendorNpc = 0,

		Buy,

		UseItem,

		RecentBuy,

		Sell,

		GoToStuff,

		Max
	};

	public delegate void ManagerFunc(CnEvent myevent);
	ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];

	/// <summary>
	/// recEvent[0] is an inventory slot number. The item in that slot is read back from cnevent[0],
	/// which the handler fills in. Only the item type tested below leads to a chest-open request,
	/// and that request marks the screen busy until CHEST_OPEN_SUCC clears it.
	/// </summary>
	public void UseItem(CnEvent recEvent)
	{
		CnEvent cnevent = new CnEvent(5, 16, 0); //Get Item at Slot Number
		CnEvent.SendEvent(cnevent, new object[] { 1, 0, (int)recEvent[0] });
		OCSlotEntity entity = (OCSlotEntity)cnevent[0];
		Logger.Log("UseIte");
		if (entity.Item.iItemType == 9) //Chest
		{
			Logger.Log("if(entity.Item.iItemType == (int)eItemType.eItemType_Chest)");
			sP_CL2FE_REQ_ITEM_CHEST_OPEN open_item = new sP_CL2FE_REQ_ITEM_CHEST_OPEN();
			open_item.iSlotNum = (int)recEvent[0];
			// The table ID and type are narrowed to short to fit the packet fields.
			open_item.ChestItem.iID = (short)entity.Item.iItemTableID;
			open_item.ChestItem.iOpt = entity.Item.iItemOpt;
			open_item.ChestItem.iType = (short)entity.Item.iItemType;
			open_item.ChestItem.iTimeLimit = 0;
			open_item.eIL = 1;
			CnEvent.SendPacket ((int)System.Runtime.InteropServices.Marshal.SizeOf (typeof (sP_CL2FE_REQ_ITEM_CHEST_OPEN)), (uint)sP_PacketId.P_CL2FE_REQ_ITEM_CHEST_OPEN, (object)open_item);
			Send(true);
		}
		// Reported as handled whether or not a request went out.
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// Tears the screen down in order: leave vendor mode, restore the saved cursor lock, zoom the
	/// camera out, stop the UI sound and free the vendor assets. The NPC's rotation is reset and
	/// its closing voice played only if it carries an NpcMoveController.
	/// </summary>
	void Exit()
	{
		CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.MODE, (int)cnMode.FUNC.EXIT), new object[] { (int)cnMode.MODE.VENDOR });
		CnEvent.SendEvent(new CnEvent(2, 1));

		Screen.lockCursor = bOldLockCursor;

		CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.CAMERA, (int)cnCamera.FUNC.ZOOMMIN));

		SoundUtil.StopUIModeSound();

		panelVendor.FreeAssets();

		NpcMoveController mover = (NpcMoveController)tNpc.GetComponent(typeof(NpcMoveController));

		if (mover)
		{
			StartCoroutine(mover.ResetRotation());

			AvatarUtil.CallVoicePlay(tNpc, mover.pStringTable.m_strComment2, eVoice.CloseNpcUI);
		}
	}

	/// <summary>
	/// Runs each frame: gates GUI input, handles the cancel key and routes the vertical axis to the
	/// hovered panel.
	/// </summary>
	private void Update()
	{
		if(cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Cancel))
		{
			CnEvent cnevent = new CnEvent((int)cnFlow.CNFLOW.FLOW, (int)cnFlow.FUNC.IS_INVENTORY_ACCESSIBLE);
			CnEvent.SendEvent(cnevent);
			
			// The cancel key exits only when no request is pending, the inventory query returns 1
			// and no system popup is up; the seamless-usable query must then return 0 in its first
			// element.
			if (bSend == false && cnevent.iReturn == 1 && cnSystemMessageManager.IsSysPopUp() == false)
			{
				// The first query event is cleared before the variable is reused for the second
				// query.
				cnevent.Clear();
				cnevent = new CnEvent((int)cnFlow.CNFLOW.UI, (int)cnUI.FUNC.IS_INVEN_STATUS_SEAMLESS_USABLE);
				CnEvent.SendEvent(cnevent);
				if ((int)cnevent[0] == 0)
				{
					Exit();
				}
			}
		}

		// The inventory panel wins if both report the pointer inside. If the pointer is over
		// neither, the previous target is kept.
		if (panelPC.bInArea)
		{
			pDelScroll = panelPC.Scroll;
		}
		else if (panelVendor.bInArea)
		{
			pDelScroll = panelVendor.Scroll;
		}

		if (GUI.enabled && pDelScroll != null)
		{
			// The axis is clamped to [-1, 1] and scaled by 75, so 0.4 scrolls 30 and an
			// out-of-range -2 scrolls -75.
			float fVerticalAxis = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical), -1f, 1f);
			fVerticalAxis *= 75f;
			pDelScroll(fVerticalAxis);
		}
	}

	/// <summary>
	/// The same exit path as the cancel key, without the inventory-access and popup checks; it does
	/// nothing while a request is pending.
	/// </summary>
	public void CloseDlg()
	{
		if (bSend == false)
		{
			CnEvent cnevent = new CnEvent((int)cnFlow.CNFLOW.UI, (int)cnUI.FUNC.IS_INVEN_STATUS_SEAMLESS_USABLE);
			CnEvent.SendEvent(cnevent);
			if ((int)cnevent[0] == 0)
			{
				Exit();
			}
		}
	}

	/// <summary>
	/// ElementFuncNumber must lie between 0 and Max-1. An out-of-range number throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void ReceiveEvent(CnEvent myevent)
	{
		Logger.Log("Vendor ReceiveEvent " + myevent.ElementFuncNumber);
		arrayCallFunc[myevent.ElementFuncNumber](myevent);
	}

	/// <summary>
	/// myEvent[0] carries the socket data. Packet types not listed are ignored, leaving iReturn and
	/// the busy flag untouched.
	/// </summary>
	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData data = (csSocketData)myEvent[0];

		if (data != null)
		{
            switch (data.GetPacketType())
            {
                // Stores the vendor ID and asks for the item table of the same NPC and vendor. If
                // parsing throws, the error is only logged and the busy flag is not cleared,
                // because Send(false) sits inside the try.
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_START_SUCC:
                    {
                        try
                        {
                            sP_FE2CL_REP_PC_VENDOR_START_SUCC START_SUCC = data.GetStructT<sP_FE2CL_REP_PC_VENDOR_START_SUCC>(0);
                            int iNPC_ID = START_SUCC.iNPC_ID;
                            iVendorID = START_SUCC.iVendorID;

                            sP_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE TABLE_UPDATE;
                            TABLE_UPDATE.iNPC_ID = iNPC_ID;
                            TABLE_UPDATE.iVendorID = iVendorID;
                            Logger.LogError("sP_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE.iNPC_ID: " + iNPC_ID);
                            Logger.LogError("sP_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE.iVendorID: " + iVendorID);

                            CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE)), (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE, (object)TABLE_UPDATE);

                            myEvent.iReturn = 1;

                            Send(false);
                        }
                        catch (System.Exception e)
                        {
                            Logger.LogError("sP_FE2CL_REP_PC_VENDOR_START_SUCC: " + e);
                        }
                        break;
                    }
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_START_FAIL:
                    {
                        cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_FAILED_STORE, "Exit");

                        myEvent.iReturn = 1;

                        Send(false);
                    }
                    break;
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC:
                    {
                        // The whole reply is passed to the mode RESET function before busy is
                        // cleared and the vendor panel refills its item list.
                        sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC update = data.GetStructT<sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC>(0);
                        Logger.Log("sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC  succ " + update.item.Length);
                        CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.MODE, (int)cnMode.FUNC.RESET), new object[] { 3, update });

                        myEvent.iReturn = 1;

                        Send(false);

                        panelVendor.SetVendorItem();

                        break;
                    }
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_FAIL:

                    cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_FAILED_UPDATE, "Exit");
                    myEvent.iReturn = 1;

                    Send(false);

                    break;
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC:
                    {
                        // Rebuilds the bought-back item with a zero time limit and writes it into
                        // the slot the reply names. Money is then updated, a sound plays, and both
                        // the buy and cash success notices go out.
                        sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC RESTORE_BUY = data.GetStructT<sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC>(0);

                        sItemBase sitem;
                        sitem.iID = RESTORE_BUY.Item.iID;
                        sitem.iOpt = RESTORE_BUY.Item.iOpt;
                        sitem.iType = RESTORE_BUY.Item.iType;
                        sitem.iTimeLimit = 0;
                        CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[] { 1, 0, RESTORE_BUY.iInvenSlotNum, sitem });


                        ownstatus.iTaros = RESTORE_BUY.iCandy;
                        // Random.Range with ints excludes the upper bound, so the suffix is 1 or
                        // 2, giving "Money_Transfer01" or "Money_Transfer02".
                        SoundUtil.Playsound("Money_Transfer0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());
                        CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.MODE, (int)cnMode.FUNC.VENDOR_BUY_SUCC), new object[] { sitem });
                        CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.MODE, (int)cnMode.FUNC.VENDOR_CASH_SUCC));

                        myEvent.iReturn = 1;

                        Send(false);

                        break;
                    }
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL:
                    {
                        string str = "buy fail ";
                        // Only the error code is logged; the player sees the generic buy-fail box.
                        sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL RESTORE_BUY = data.GetStructT<sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL>(0);
                        Logger.Log(str + RESTORE_BUY.iErrorCode);

                        cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_BUY_FAIL);

                        myEvent.iReturn = 1;

                        Send(false);
                    }
                    break;
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC:
                    {
                        // A plain buy places the reply's item straight into the named slot and
                        // sends only the cash notice, without the buy-success notice that the
                        // buy-back case sends.
                        sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC BUY = data.GetStructT<sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC>(0);

                        sItemBase item = BUY.Item;
                        CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[] { 1, 0, BUY.iInvenSlotNum, item });

                        ownstatus.iTaros = BUY.iCandy;
                        SoundUtil.Playsound("Money_Transfer0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());

                        CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.MODE, (int)cnMode.FUNC.VENDOR_CASH_SUCC));

                        myEvent.iReturn = 1;

                        Send(false);
                    }
                    break;

                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_BUY_FAIL:

                    cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_BUY_FAIL);

                    myEvent.iReturn = 1;

                    Send(false);

                    break;

                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC:
                    {
                        // For general items the slot is rewritten with ItemStay from the reply;
                        // for every other type the slot's item ID is set to 0. The success notice
                        // carries the sold Item, not the slot contents.
                        sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC SELL = data.GetStructT<sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC>(0);
                        sItemBase item = SELL.Item;

                        if (SELL.Item.iType == (int)InventoryManagerScript.sItemType.eItemType_General)
                        {
                            item = SELL.ItemStay;
                        }
                        else
                        {
                            item.iID = 0;
                        }

                        CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[] { 1, 0, SELL.iInvenSlotNum, item });

                        ownstatus.iTaros = SELL.iCandy;
                        SoundUtil.Playsound("Money_Transfer0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());

                        CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.MODE, (int)cnMode.FUNC.VENDOR_SELL_SUCC), new object[] { SELL.Item });

                        myEvent.iReturn = 1;

                        Send(false);

                    }
                    break;
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL:


                    cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_SELL_FAIL);


                    myEvent.iReturn = 1;

                    Send(false);

                    break;
                // Only clears the busy flag: no message is shown and iReturn stays unset.
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_FAIL:

                    Send(false);

                    break;
                case (uint)sP_PacketId.P_FE2CL_REP_ITEM_CHEST_OPEN_SUCC:
                    {
                        Logger.Log("csDefines.P_FE2CL_REP_ITEM_CHEST_OPEN_SUCC");
                        Send(false);
                        myEvent.iReturn = 1;
                    }
                    break;
                // Both ability replies just end the busy state.
                case (uint)sP_PacketId.P_FE2CL_REP_ABILITY_CHANGE:
                case (uint)sP_PacketId.P_FE2CL_REP_ABILITY_CHANGE_FAIL:
                    Send(false);
                    break;
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_BATTERY_BUY_SUCC:
                    {

                        // Copies the money total and both battery totals straight from the reply.
                        sP_FE2CL_REP_PC_VENDOR_BATTERY_BUY_SUCC BAT = data.GetStructT<sP_FE2CL_REP_PC_VENDOR_BATTERY_BUY_SUCC>(0);
                        SoundUtil.Playsound("Money_Transfer0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());
                        ownstatus.iTaros = BAT.iCandy;
                        ownstatus.iBatteryNano = BAT.iBatteryN;
                        ownstatus.iBatteryWpn = BAT.iBatteryW;
                        CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.MODE, (int)cnMode.FUNC.VENDOR_CASH_SUCC));

                        myEvent.iReturn = 1;

                        Send(false);

                    }
                    break;
                case (uint)sP_PacketId.P_FE2CL_REP_PC_VENDOR_BATTERY_BUY_FAIL:


                    cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_GENERAL_FAIL);


                    myEvent.iReturn = 1;

                    Send(false);

                    break;
            }
		}
	}
	/// <summary>
	/// recEvent holds item ID, type, option and time limit. An option of 0 goes to Buy as option 1.
	/// Otherwise the item table decides: an m_iItemType of 2 goes to BuyGeneral, anything else to
	/// Buy with its own option.
	/// </summary>
	private void ReceiveBuy(CnEvent recEvent)
	{
		Logger.Log("ReceiveBuy");
		int iItemID = (int)recEvent[0];
		int iItemType = (int)recEvent[1];
		int iOPt = (int)recEvent[2];
		int iTimeLimit = (int)recEvent[3];
		CnEvent cnevent = new CnEvent(5, 16, 6); //Find free slot
		CnEvent.SendEvent(cnevent, new object[] { 0, 1 });
		int iSlot = (int)cnevent[0];
		if (iOPt == 0)
		{
			Buy(iItemID, iItemType, 1, iSlot, iTimeLimit);
		}
		else
		{
			cnevent = new CnEvent((int)cnFlow.CNFLOW.DATAMANAGER, (int)cnDataManager.FUNC.ITEM_GET);
			CnEvent.SendEvent(cnevent, new object[] { 27, 0, iItemID }); //General item table

			if (((GeneralItemElement)cnevent[0]).m_iItemType == 2) //General item
			{
				BuyGeneral(iItemID, iItemType, iOPt, iTimeLimit);
			}
			else
			{
                Buy(iItemID, iItemType, iOPt, iSlot, iTimeLimit);
			}
		}

		recEvent.iReturn = 1;
	}

	/// <summary>
	/// The iSlot argument is written into the packet and then replaced by the result of a fresh
	/// free-slot query. A negative result shows the inventory-full box and sends nothing, leaving
	/// the busy flag as it was. ID and type are narrowed to short and the list ID to sbyte.
	/// </summary>
	public void Buy(int iItemID, int iItemType, int iOpt, int iSlot, int iTimeLimit)
	{
		CnEvent cnevent = new CnEvent(5, 16, 6); //Find free slot
		CnEvent.SendEvent(cnevent, new object[] { cnEntity.eSlotType.eSlotType_Inventory, 0 });

		sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY VENDOR_BUY = new sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY();
		VENDOR_BUY.iNPC_ID = iVendorID;
		VENDOR_BUY.iVendorID = iVendorID;
		VENDOR_BUY.iListID = (sbyte)iVendorID;
        VENDOR_BUY.Item.iID = (short)iItemID;
        VENDOR_BUY.Item.iType = (short)iItemType;
        VENDOR_BUY.Item.iOpt = iOpt;
		VENDOR_BUY.iInvenSlotNum = iSlot;
		VENDOR_BUY.Item.iTimeLimit = iTimeLimit;
		Logger.Log("iTimeLimit " + iTimeLimit);
		VENDOR_BUY.iInvenSlotNum = (int)cnevent[0];
		if (VENDOR_BUY.iInvenSlotNum >= 0)
		{
			Logger.Log("Buy iVendor " + iVendorID + " iID " + iItemID + " iType " + iItemType + " iOpt " + iOpt);
			CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY)), (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_BUY, (object)VENDOR_BUY);
			Send(true);
		}
		else
		{
			Logger.Log("Buy fail");
			cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_BUY_INVENTORY_FULL, "");
		}

	}

	public void Cancel()
	{
	}

	/// <summary>
	/// Uses Item.iOpt == -1 as a do-not-send marker. It is set when the item is missing from the
	/// general table, or when the item has no battery recharge and the free-slot query returns -1.
	/// Items with a recharge value are sent without a slot check. A caller passing -1 as the option
	/// also sends nothing. No message is shown when nothing is sent.
	/// </summary>
	public void BuyGeneral(int iItemID, int iItemType, int iOpt, int iTimeLimit)
	{
		sP_CL2FE_REQ_PC_VENDOR_BATTERY_BUY VENDOR_BUY = new sP_CL2FE_REQ_PC_VENDOR_BATTERY_BUY();
		VENDOR_BUY.iNPC_ID = iVendorID;
		VENDOR_BUY.iVendorID = iVendorID;
		VENDOR_BUY.iListID = (sbyte)iVendorID;
        VENDOR_BUY.Item.iID = (short)iItemID;
        VENDOR_BUY.Item.iType = (short)iItemType;
        VENDOR_BUY.Item.iOpt = iOpt;
		VENDOR_BUY.Item.iTimeLimit = iTimeLimit;
		CnEvent cnevent = new CnEvent((int)cnFlow.CNFLOW.DATAMANAGER, (int)cnDataManager.FUNC.ITEM_GET);
		CnEvent.SendEvent(cnevent, new object[] { TableContainer.TableObject.GeneralItemTable, 0, iItemID });
		GeneralItemElement info = (GeneralItemElement)cnevent[0];
		if (info != null)
		{
			if (info.m_iBatteryRecharge == 0)
			{
				cnevent = new CnEvent(5, 16, 6); //Find free slot
				CnEvent.SendEvent(cnevent, new object[] { cnEntity.eSlotType.eSlotType_Inventory, 0 });
				if ((int)cnevent[0] == -1)
                    VENDOR_BUY.Item.iOpt = -1;
			}
		}
		else
            VENDOR_BUY.Item.iOpt = -1;

		if (VENDOR_BUY.Item.iOpt != -1)
		{
			CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VENDOR_BATTERY_BUY)), (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_BATTERY_BUY, (object)VENDOR_BUY);
			Send(true);
		}
	}

	/// <summary>
	/// recEvent holds the buy-back row, item ID, type and option.
	/// </summary>
	private void ReceiveRecentBuy(CnEvent recEvent)
	{
		int iRow = (int)recEvent[0];
		int iItemID = (int)recEvent[1];
		int iItemType = (int)recEvent[2];
		int iOpt = (int)recEvent[3];

		RecentBuy(iRow, iItemID, iItemType, iOpt);

		recEvent.iReturn = 1;
	}


	/// <summary>
	/// The row becomes the list ID and the time limit is always 0. With no free slot, nothing is
	/// sent and no message appears.
	/// </summary>
	public void RecentBuy(int iRow, int iItemID, int iItemType, int iOpt)
	{
		CnEvent cnevent = new CnEvent(5, 16, 6); //Find free slot
		CnEvent.SendEvent(cnevent, new object[] { cnEntity.eSlotType.eSlotType_Inventory, 0 });

		sP_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY VENDOR_BUY = new sP_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY();
		VENDOR_BUY.iNPC_ID = iVendorID;
		VENDOR_BUY.iVendorID = iVendorID;
		VENDOR_BUY.iListID = (sbyte)iRow;
        VENDOR_BUY.Item.iID = (short)iItemID;
        VENDOR_BUY.Item.iType = (short)iItemType;
        VENDOR_BUY.Item.iOpt = iOpt;
		VENDOR_BUY.iInvenSlotNum = (int)cnevent[0];
        VENDOR_BUY.Item.iTimeLimit = 0;

		if (VENDOR_BUY.iInvenSlotNum >= 0)
		{
			CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY)), (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY, (object)VENDOR_BUY);
			Send(true);
		}
	}

	public void RecentBuyCancel()
	{

	}

	/// <summary>
	/// recEvent holds item ID, type, inventory slot and count.
	/// </summary>
	private void ReceiveSell(CnEvent recEvent)
	{
		int iItemID = (int)recEvent[0];
		int iItemType = (int)recEvent[1];
		int iItemSlotNum = (int)recEvent[2];
		int iCount = (int)recEvent[3];
		Sell(iItemID, iItemType, iItemSlotNum, iCount);
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// Checks run in order: lock, bound, quest type, chest type. The first one that fails shows a
	/// message and returns before any packet is sent. Only an item whose table entry reads
	/// eSELL_Possible produces a sell request for the slot and count.
	/// </summary>
	public void Sell(int iItemID, int iItemType, int iItemSlotNum, int iCount)
	{
		if (LockManager.IsLocked(iItemSlotNum))
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, gameObject, "", "", "This item is locked. Unlock it first.");
			return;
		}
		if (BoundManager.IsBoundBag(iItemSlotNum, iItemType, iItemID))
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, gameObject, "", "", "This item is bound to your character. It cannot be traded, mailed or sold.");
			return;
		}
		if (iItemType == (int)InventoryManagerScript.sItemType.eItemType_Quest)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_SELL_FAIL_QUEST);
			return;
		}
		if (iItemType == (int)InventoryManagerScript.sItemType.eItemType_Chest)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_SELL_FAIL_CHEST);
			return;
		}
		CnEvent sellevent = new CnEvent((int)cnFlow.CNFLOW.DATAMANAGER, (int)cnDataManager.FUNC.ITEM_GET);
		int iSellAble;
		if (iItemType == (int)InventoryManagerScript.sItemType.eItemType_General)
		{
			// General items come back as GeneralItemElement and every other type as ItemElement,
			// so each cast must match its branch or it throws InvalidCastException.
			CnEvent.SendEvent(sellevent, new object[] { AvatarUtil.ItemTypeToTableType(iItemType), 0, iItemID });
			iSellAble = ((GeneralItemElement)sellevent[0]).m_iSellAble;
		}
		else
		{
			CnEvent.SendEvent(sellevent, new object[] { AvatarUtil.ItemTypeToTableType(iItemType), 0, iItemID });
			iSellAble = ((ItemElement)sellevent[0]).m_iSellAble;
			CnEvent reviewslot = new CnEvent(5, 16, 0); //Get Item at Slot Number
			CnEvent.SendEvent(reviewslot, new object[] { 1, 0, iItemSlotNum });
			OCSlotEntity entity = (OCSlotEntity)reviewslot[0];
		}

		if (iSellAble == (int)eSELL.eSELL_Possible)
		{
			sP_CL2FE_REQ_PC_VENDOR_ITEM_SELL VENDOR_SELL;
			VENDOR_SELL.iInvenSlotNum = iItemSlotNum;
			VENDOR_SELL.iItemCnt = iCount;

			Logger.Log("Send Sell");
			CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VENDOR_ITEM_SELL)), (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_ITEM_SELL, (object)VENDOR_SELL);

			Send(true);
		}
		else
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.VENDOR_SELL_UNABLE, "");
		}
	}

	public void SellCancel()
	{

	}

	/// <summary>
	/// recEvent holds NPC ID, vendor ID and NPC transform. The local iVendorID shadows the field,
	/// which is set only by the START_SUCC reply. The start request does not mark the screen busy,
	/// so the panels stay usable while the reply is pending.
	/// </summary>
	private void SetVendorNpc(CnEvent recEvent)
	{

		SoundUtil.PlayUIModeSound();

		CnEvent cnevent = new CnEvent((int)cnFlow.CNFLOW.AVATAR, (int)cnAvatar.FUNC.OWNAVATAR);

		CnEvent.SendEvent(cnevent);

		Transform myTransform = (Transform)cnevent[0];
		ownstatus = myTransform.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		status = myTransform.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

		// Saved before unlocking so that Exit can restore it.
		bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;

		int iNPC_ID = (int)recEvent[0];
		int iVendorID = (int)recEvent[1];

		tNpc = (Transform)recEvent[2];

		sP_CL2FE_REQ_PC_VENDOR_START START;
		START.iNPC_ID = iNPC_ID;
		START.iVendorID = iVendorID;
		CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VENDOR_START)), (uint)sP_PacketId.P_CL2FE_REQ_PC_VENDOR_START, (object)START);

		((Panel_Vendor)((Panel_Vendor)GetComponent(typeof(Panel_Vendor)))).SetNpc(tNpc);
		recEvent.iReturn = 1;
		Logger.Log("SetVendorNpc");

		// The inventory opens on its first tab (0, the one Panel_PCStuffScript sells from while the
		// vendor is open) next to the vendor and equipment panels.
		panelVendor.ShowWindow();
		panelPC.ActiveInventoryTab = 0;
		panelPC.ShowWindow();
		panelEq.ShowWindow();
	}

	/// <summary>
	/// Exits without checking the busy flag or the seamless-usable query.
	/// </summary>
	private void ReceiveGoToStuff(CnEvent myevent)
	{
		Exit();
	}

	/// <summary>
	/// One flag is copied to this component and all three panels, so that every window blocks input
	/// together between a request and its reply.
	/// </summary>
	private void Send(bool send)
	{
		bSend = send;

		panelVendor.bSend = send;
		panelPC.bSend = send;
		panelEq.bSend = send;
	}

	private void ClickHelp()
	{
		CnEvent.SendEvent(new CnEvent((int)cnFlow.CNFLOW.HELP, (int)cnHelp.FUNC.CONDITIONAL_OPEN), new object[] { (int)cnHelp.eHELP.HELP_VENDOR });
	}

	/// <summary>
	/// myevent[1] holds the inventory item. Only its slot is kept, and nothing is sent until the
	/// confirmation box calls DeleteItemOk by name. For general items the box shows iOpt as the
	/// count to delete.
	/// </summary>
	public void DeleteItem(CnEvent myevent)
	{
		Models.PlayerInventoryItem item = (Models.PlayerInventoryItem)myevent[1];
		iDeleteItem = item.SlotID;
        cnSystemMessageElement element = cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.SYSTEM_MESSAGE_INVEN_DELETE, "DeleteItemOk", "", null);
        element.IconTexture = item.icon;
		if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General)
		{
			element.iDeleteNums = item.iOpt;
		}

	}
	/// <summary>
	/// Slot held between the delete confirmation and DeleteItemOk; a second DeleteItem before
	/// confirming replaces it.
	/// </summary>
	int iDeleteItem;

	/// <summary>
	/// Sends the delete request for the slot saved by DeleteItem and marks the screen busy.
	/// </summary>
	private void DeleteItemOk()
	{
		sP_CL2FE_REQ_PC_ITEM_DELETE DELETE_ITEM;
		DELETE_ITEM.iSlotNum = iDeleteItem;
		DELETE_ITEM.eIL = 1;
		CnEvent.SendPacket ((int)System.Runtime.InteropServices.Marshal.SizeOf (typeof (sP_CL2FE_REQ_PC_ITEM_DELETE)), (uint)sP_PacketId.P_CL2FE_REQ_PC_ITEM_DELETE, (object)DELETE_ITEM);
		Send(true);
	}


	/// <summary>
	/// Slot held between the disassemble confirmation and HammerItemOk, filled by HammerItem.
	/// </summary>
	int iHammerItem;
	/// <summary>
	/// Stores the item's slot and opens a confirmation box whose callback name is HammerItemOk,
	/// showing the item's icon.
	/// </summary>
	public void HammerItem(CnEvent myevent)
	{
		Models.PlayerInventoryItem item = (Models.PlayerInventoryItem)myevent[1];
		iHammerItem = item.SlotID;
		cnSystemMessageManager.SendSystemMessageBox(gameObject, (int)cnSystemMessageManager.UISYSTEM_MESSAGE.AGITECH_DISASSEMBLE_ITEM_MSG, "HammerItemOk", "", null).IconTexture = item.icon;

	}

	/// <summary>
	/// Sends the disassemble request for the slot saved by HammerItem and marks the screen busy.
	/// </summary>
	private void HammerItemOk()
	{

		sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM HAMMER_ITEM;
		HAMMER_ITEM.iItemSlot = iHammerItem;
		CnEvent.SendPacket((int)System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM)), (uint)sP_PacketId.P_CL2FE_REQ_PC_DISASSEMBLE_ITEM, (object)HAMMER_ITEM);
		Send(true);
	}
	private enum eVendorTab
	{
		eWepTab = 0,
		eCloTab,
		eBatTab,
		eResTab,

		eTabMax
	};
}
