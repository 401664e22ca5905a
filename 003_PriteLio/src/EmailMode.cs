/*
 * Runs the in-game e-mail screen. UI events are dispatched through a table of handlers indexed by
 * FuncType, and each handler turns its event into a request packet for the server. ReceivePacket
 * handles the matching replies, which update the email list panel, the new-email panel and the
 * inventory panel. Send(true) sets a busy flag when a request goes out and Send(false) clears it
 * when the reply arrives; the flag disables GUI input here and is pushed to the three panels. The
 * email opened last is kept in curEmailsucc, and the item, Taros and delete requests all address
 * it. Awake must run before any event arrives; ReceiveInit opens the mode and Exit closes it.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections;
using Debug = UnityEngine.Debug;
using Object = System.Object;
using Random = UnityEngine.Random;



/// <summary>
/// Expects Panel_EmailList, Panel_NewEmail and Panel_PCStuffScript on the same GameObject. Awake
/// logs only a missing EmailList, yet Update and the handlers use all three panels without null
/// checks.
/// </summary>
class EmailMode : MonoBehaviour
{
	/// <summary>
	/// Counts the times the mode has been closed. FreeAssets runs a garbage collect only when this
	/// count is a multiple of five, for example on the 5th and 10th exit.
	/// </summary>
	int openCount = 0;

	/// <summary>
	/// Each value indexes arrayCallFunc, and ReceiveEvent looks it up through ElementFuncNumber, so
	/// the numbering must match what senders put there. Max sizes the array, so a new value needs a
	/// handler assigned in Awake, or ReceiveEvent would invoke a null delegate.
	/// </summary>
	public enum FuncType
	{
		Init = 0,
		ComEmail,
		UserEmail,
		NewEmail,
		CheckUserEmail,
		DeleteBuddy,
		ArrangeItem,
		EmailCandy,
		DeleteEmail,
		ReplyEmail,
		NewEmailClose,
		NewEmailCancel,
		SelectBuddy,
		SetMoney,
		SendEmail,
		GetEmailItem,
		GetEmailMode,
		Max,
	}	

	public delegate void ManagerFunc(CnEvent myEvent);
	public delegate void delScroll(float fVal);
	/// <summary>
	/// The panel that receives mouse-wheel input. Start points it at the inventory panel, and
	/// Update switches it to whichever panel reports the pointer in its area. When no panel reports
	/// it, the last target is kept.
	/// </summary>
	public delScroll pDelScroll;

	cnOwnAvatarStatus ownstatus = null;
	/// <summary>
	/// True while a request packet awaits its reply. It blocks the close keys and the queued item
	/// pickup in Update, and through GUI.enabled it blocks all clicks.
	/// </summary>
	bool bSend = false;
	SlangChecker schecker = null;
	/// <summary>
	/// The cursor lock state saved by ReceiveInit, which then unlocks the cursor; Exit restores
	/// this value.
	/// </summary>
	bool bOldLockCursor = false;
	/// <summary>
	/// One delegate per FuncType value, filled in Awake and invoked by ReceiveEvent.
	/// </summary>
	ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];

	/// <summary>
	/// The page last requested. PageList reuses it after a successful delete so that the same page
	/// reloads.
	/// </summary>
	int iCurPage = 0;
	/// <summary>
	/// The inventory slot held between DeleteItem opening the confirmation box and DeleteItemOk
	/// sending the request.
	/// </summary>
	int iDeleteItem;
	/// <summary>
	/// The inventory slot held between HammerItem opening the confirmation box and HammerItemOk
	/// sending the request.
	/// </summary>
	int iHammerItem;
	int iCash = 0;

	Panel_EmailList EmailList = null;
	Panel_NewEmail NewEmail = null;
	Panel_PCStuffScript panelPC = null;

	/// <summary>
	/// One entry per row of a mail page, five rows in all. An entry whose iEmailIndex is 0 marks an
	/// empty row.
	/// </summary>
	sEmailInfo[] aEmailInfo = new sEmailInfo[5];

	/// <summary>
	/// The reply for the email opened last. The item, Taros and delete requests use its
	/// iEmailIndex. The item handlers zero its aItem ids and redraw the open email from it, and the
	/// Taros handler zeroes its iCash.
	/// </summary>
	sP_FE2CL_REP_PC_READ_EMAIL_SUCC curEmailsucc;

	/// <summary>
	/// Start runs after Awake, so panelPC has already been looked up when it becomes the first
	/// scroll target.
	/// </summary>
	void Start()
	{
	    pDelScroll = panelPC.Scroll;
	}

	void Awake()
	{
		arrayCallFunc[(int)FuncType.Init] = ReceiveInit;
		arrayCallFunc[(int)FuncType.ComEmail] = ReceiveComEmail;
		arrayCallFunc[(int)FuncType.UserEmail] = ReceiveUserEmail;
		arrayCallFunc[(int)FuncType.NewEmail] = ReceiveNewEmail;
		arrayCallFunc[(int)FuncType.CheckUserEmail] = ReceiveCheckUserEmail;
		arrayCallFunc[(int)FuncType.DeleteBuddy] = ReceiveDeleteBuddy;
		arrayCallFunc[(int)FuncType.ArrangeItem] = ReceiveArrangeItem;
		arrayCallFunc[(int)FuncType.EmailCandy] = ReceiveEmailCnady;
		arrayCallFunc[(int)FuncType.DeleteEmail] = ReceiveDeleteEmail;
		arrayCallFunc[(int)FuncType.ReplyEmail] = ReceiveReplyEmail;
		arrayCallFunc[(int)FuncType.NewEmailClose] = ReceiveNewEmailClose;
		// Cancel and Close share a handler: both return to the list view and reload the common
		// mail list.
		arrayCallFunc[(int)FuncType.NewEmailCancel] = ReceiveNewEmailClose;
		arrayCallFunc[(int)FuncType.SelectBuddy] = ReceiveSelectBuddy;
		arrayCallFunc[(int)FuncType.SetMoney] = ReceiveSetMoney;
		arrayCallFunc[(int)FuncType.SendEmail] = ReceiveSendEmail;
		arrayCallFunc[(int)FuncType.GetEmailItem] = ReceiveGetEmailItem;
		arrayCallFunc[(int)FuncType.GetEmailMode] = ReceiveGetEmailMode;
		
		EmailList = GetComponent(typeof(Panel_EmailList)) as Panel_EmailList;
		if (EmailList == null)
		{
			Logger.Log("EmailList null");
		}
		
		NewEmail = GetComponent(typeof(Panel_NewEmail)) as Panel_NewEmail;
		
		panelPC = GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript;
	}

	void Update()
	{
		// GUI.enabled is a static Unity IMGUI flag, so setting it affects GUI drawn afterwards by
		// any script. It is recomputed every frame from the system popup, the pending request and
		// the help state.
		if (cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		
		if (!bSend)
		{
			// Cancel is handled in both views. The menu key closes the screen only while the
			// new-email panel is disabled, that is, from the list view.
			if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Cancel) || (!NewEmail.enabled && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.eMenu)))
			{
				if (!cnSystemMessageManager.IsSysPopUp())
				{
					if ( ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Cancel) )
					{
						// Cancel first asks the backpack through a fromMode event. The screen goes
						// on to cancel only when that event comes back with iReturn 1.
						CnEvent myEvent = new CnEvent((int)CnEvent.fromForm.fromMode, (int)CnEvent.toForm.toBackPack);

					    CnEvent.SendEvent(myEvent);

					    if (myEvent.iReturn == 1)
					    {
					        myEvent.Clear();
					        myEvent = new CnEvent((int)CnEvent.fromForm.All, (int)CnEvent.toForm.toEmailMode_NewEmailCancel);
					        CnEvent.SendEvent(myEvent);
					        NewEmail.HidePopup();
					        
					        // 닫기로 이메일 모드 종료
					        if (((int)myEvent[0]) == 0)
					        {
					            Exit();
					        }
					    }
					}
					else
					{
						CnEvent myEvent = new CnEvent((int)CnEvent.fromForm.All, (int)CnEvent.toForm.toEmailMode_NewEmailCancel);
						CnEvent.SendEvent(myEvent);
						NewEmail.HidePopup();
						
						// 닫기로 이메일 모드 종료
						if (((int)myEvent[0]) == 0)
						{
							Exit();
						}
					}
				}
			}
		}

		// Drains queued attachment pickups one request at a time. When idle, it takes the first
		// attachment in curEmailsucc with a nonzero id. Email slots are 1-based, and the matching
		// inventory slot is list[slot-1]. For example, with attachments in slots 1 and 3, slot 1
		// goes to list[0] and the flag is set; the success reply zeroes that id and clears the
		// flag, and a later frame sends slot 3 to list[2]. When no attachment id remains, the flag
		// stays clear and the counter resets to 0.
		if (!bSend)
		{
			if (iSendEmailItem > 0)
			{
				int i = 1;
				foreach (sItemBase if1 in curEmailsucc.aItem)
				{
					if (if1.iID > 0)
					{
						ArrangeItem(curEmailsucc.iEmailIndex, i, (int)list[i - 1]);
						Send(true);
						break;
					}
					i++;
				}
				
				if (!bSend)
				{
					iSendEmailItem = 0;
				}
			}	
		}


		//wheel
		if (NewEmail.enabled && NewEmail.bInArea)
		{
		    // An open new-email panel takes precedence over the list, and the list takes
		    // precedence over the inventory when more than one reports the pointer.
		    pDelScroll = NewEmail.Scroll;
		}
		else if (EmailList.enabled && EmailList.bInArea)
		{
		    pDelScroll = EmailList.Scroll;
		}
		else if (panelPC.bInArea)
		{
		    pDelScroll = panelPC.Scroll;
		}
		
		if (GUI.enabled && pDelScroll != null)
		{
			// The wheel axis is clamped to -1..1 and scaled by 75: an axis value of 0.4 scrolls
			// 30, and anything past ±1 scrolls ±75. Nothing scrolls while GUI is disabled.
			float fVal = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.eScroll), -1.0f, 1.0f) * 75;
			pDelScroll(fVal);
		}
		
	}
	
	/// <summary>
	/// Follows the same close path as the menu key in Update, and does nothing while a request is
	/// pending.
	/// </summary>
	public void CloseDlg()
	{
	    if (!bSend)
	    {
	        CnEvent myEvent = new CnEvent((int)CnEvent.fromForm.All, (int)CnEvent.toForm.toEmailMode_NewEmailCancel);
	        CnEvent.SendEvent(myEvent);
	        NewEmail.HidePopup();
	
	        // 닫기로 이메일 모드 종료
	        if (((int)myEvent[0]) == 0)
	        {
	            Exit();
	        }
	    }
	}
	
	public void ReceiveEvent(CnEvent recEvent)
	{
		// The index is not range-checked, so a number outside 0..Max-1 throws
		// IndexOutOfRangeException.
		arrayCallFunc[recEvent.ElementFuncNumber](recEvent);
	}

	public void ReceivePacket(CnEvent myEvent)
	{
		// Slot 0 must hold a csSocketData; a null slot ends the call without claiming the packet.
		csSocketData data = (csSocketData)myEvent[0];
		if (data == null)
		{
			return;
		}	
		
		Logger.Log("ReceivePacket " + data.GetPacketType().ToString());

		// Most email replies run their handler, claim the event with iReturn 1 and clear the busy
		// flag. The buddy packets are matched but ignored, and unknown types fall to default
		// without claiming the event.
		switch (data.GetPacketType())
		{
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_NEW_EMAIL:
				funcP_FE2CL_REP_PC_NEW_EMAIL(data);
				myEvent.iReturn = 1;
				Send(false);
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_READ_EMAIL_SUCC:
				funcP_FE2CL_REP_PC_READ_EMAIL_SUCC(data);
				myEvent.iReturn = 1;
				Send(false);
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_READ_EMAIL_FAIL:
				funcP_FE2CL_REP_PC_READ_EMAIL_FAIL(data);
				myEvent.iReturn = 1;
				Send(false);
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC:
				funcP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC(data);
				myEvent.iReturn = 1;
				Send(false);
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL:
				funcP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL(data);
				myEvent.iReturn = 1;
				Send(false);
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_DELETE_EMAIL_SUCC:
				funcP_FE2CL_REP_PC_DELETE_EMAIL_SUCC(data);
				myEvent.iReturn = 1;
				Send(false);
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_DELETE_EMAIL_FAIL:
				funcP_FE2CL_REP_PC_DELETE_EMAIL_FAIL(data);
				myEvent.iReturn = 1;
				Send(false);
				break;	
			// After a send succeeds, the screen returns to the list view, clears bMailSend and
			// reloads the common mail list.
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_SEND_EMAIL_SUCC:
				funcP_FE2CL_REP_PC_SEND_EMAIL_SUCC(data);
				myEvent.iReturn = 1;
				Send(false);
				EmailList.enabled = true;
				NewEmail.enabled = false;
				NewEmail.bMailSend = false;
				EmailList.ComEmail();
				break;		
			// A failed send keeps the new-email panel open and clears the bMailSend flag that
			// ReceiveSendEmail set.
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_SEND_EMAIL_FAIL:
				funcP_FE2CL_REP_PC_SEND_EMAIL_FAIL(data);
				myEvent.iReturn = 1;
				Send(false);
				NewEmail.bMailSend = false;
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC:
				Logger.Log("item succ");
				funcP_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC(data);
				myEvent.iReturn = 1;
				Send(false);
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL:
				Logger.Log("item fail");
				funcP_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL(data);
				myEvent.iReturn = 1;
				Send(false);
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC:
				Logger.Log("candy succ");
				funcP_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC(data);
				myEvent.iReturn = 1;
				Send(false);
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_CANDY_FAIL:
				funcP_FE2CL_REP_PC_RECV_EMAIL_CANDY_FAIL(data);
				myEvent.iReturn = 1;
				Send(false);
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_BUDDY_ADD_REQ:
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_BUDDY_INVITE_REQ:
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_BUDDY_ADD_SUCC:
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_BUDDY_INVITE_SUCC:
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_BUDDY_ADD_FAIL:
				break;		
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_BUDDY_INVITE_FAIL:
				break;	
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_SUCC:
			{
				// The payload is read but not used. All four attachment ids of the open email are
				// zeroed and the email is redrawn.
				var in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_SUCC>(0);
				for (int i=0; i<4; i++)
					curEmailsucc.aItem[i].iID = 0;
				EmailList.UserReadEmail(curEmailsucc);
				Send(false);
				break;		
			}
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_FAIL:
			{
				var in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_FAIL>(0);
				Logger.Log("P_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_FAIL " + in_packet.iErrorCode);
				Send(false);

				// Codes 1 and 5 open fixed message-box ids; any other code is shown as text with
				// the raw number.
				if (in_packet.iErrorCode == 1)
				{
					cnSystemMessageManager.SendSystemMessageBox(gameObject, 221, "", "", null);
				}
				else if (in_packet.iErrorCode == 5)
				{
					cnSystemMessageManager.SendSystemMessageBox(gameObject, 222, "", "", null);
				}
				else
				{
					cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "Email item all fail. " + in_packet.iErrorCode); 
				}
				break;	
			}

			// Claims the event without touching the busy flag, so a pending request stays pending.
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_ITEM_MOVE_SUCC:
				myEvent.iReturn = 1;
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_ITEM_DELETE_SUCC:
				Send(false);
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_SUCC:
				// Refreshes the backpack and redraws the open email from curEmailsucc without
				// changing the busy flag.
				CnEvent.SendEvent(new CnEvent((int)CnEvent.fromForm.All, (int)CnEvent.toForm.toBackPack_UpdateCase));
				EmailList.UserReadEmail(curEmailsucc);
				myEvent.iReturn = 1;
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_FAIL:
				myEvent.iReturn = 1;
				break;
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_DISASSEMBLE_ITEM_SUCC:
			case (uint)PACKETTYPE.P_FE2CL_REP_PC_DISASSEMBLE_ITEM_FAIL:
				Send(false);
				break;
			default:
				break;
		}
	}
	void ReceiveInit(CnEvent recEvent)
	{
		// Opening sequence: save and unlock the cursor, clear the busy flag, request the common
		// mail list, read the player's Taros, reset both panels to the list view, and show the
		// list and inventory windows.
		SoundUtil.PlayUIModeSound();
		
		Logger.Log("EmailMode ReceiveInit");
		
		// An object tagged GlobalManager must exist; otherwise go is null and the GetComponent
		// call throws.
		GameObject go = GameObject.FindGameObjectWithTag("GlobalManager");
		schecker = go.GetComponent(typeof(SlangChecker)) as SlangChecker;
		
		recEvent.iReturn = 1;

		bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
		Send(false);

      	CnEvent myEvent = new CnEvent((int)CnEvent.fromForm.fromEmailMode, (int)CnEvent.toForm.toEmailMode_ComEmail);

	    CnEvent.SendEvent(myEvent);
		
		Transform t = UserContainer.GetPlayer();
		
		ownstatus = t.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		// Lets the new-email panel offer at most the player's current Taros. The Taros success
		// handler sets it again.
		NewEmail.iMaxOptCount = ownstatus.iTaros;
		
		EmailList.enabled = true;
		NewEmail.enabled = false;
		
		EmailList.Init();
		NewEmail.Init();
		
		panelPC.ActiveInventoryTab = 0;
		EmailList.ShowWindow();
		panelPC.ShowWindow();

		// The bag's window goes into its e-mail mode (GUIMode.eGui_Email), so that its items attach; Exit
		// sets it back with 10.
		CnEvent.SendEvent(new CnEvent( (int)CnEvent.fromForm.All, (int)CnEvent.toForm.toMainUI_SetChatBg), 4);
		
		// The background texture is loaded once and kept across openings. It is skipped when
		// already assigned.
		if (backFillImage == null)
		{
			backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
		}
	}
	
	/// <summary>
	/// Every call is logged, but only calls 5, 10, 15 and so on collect. For example, calls 1 to 4
	/// only increase the counter.
	/// </summary>
	public void FreeAssets()
	{
		openCount++;
		if (openCount % 5 == 0)
		    DongLoader.GabageCollect();

		Logger.Log("EmailMode Gabage Collect");
	}

//quit EmailMode		
	void Exit()
	{
        CnEvent.SendEvent(new CnEvent((int)CnEvent.fromForm.All, (int)CnEvent.toForm.toMainUI_SetChatBg), 10);
		Screen.lockCursor = bOldLockCursor;
      	CnEvent myEvent = new CnEvent((int)CnEvent.fromForm.fromMode, (int)CnEvent.toForm.toExit);

      	CnEvent.SendEvent(myEvent);
		Send(false);
		
	    SoundUtil.StopUIModeSound();
	    FreeAssets();
	}

	/// <summary>
	/// Broadcasts the common-mail event from this mode. ReceiveInit, ReceiveComEmail and the
	/// send-success handler use it to show the common list.
	/// </summary>
	void ComEmail()
	{
		CnEvent myEvent = new CnEvent((int)CnEvent.fromForm.fromEmailMode, (int)CnEvent.toForm.toEmailMode_ComEmail);
		CnEvent.SendEvent(myEvent);
	}

	void ReceiveComEmail(CnEvent recEvent)
	{
		ComEmail();
		recEvent.iReturn = 1;
	}
	
	void ReceiveUserEmail(CnEvent recEvent)
	{
		sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST out_packet = new sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST();

		// Slot 0 must hold a boxed sbyte, because unboxing to any other type throws
		// InvalidCastException.
		out_packet.iPageNum = (sbyte)recEvent[0];
		// The page number is remembered so that PageList can reload it after a delete.
		iCurPage = out_packet.iPageNum;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST, out_packet);
		
		Send(true);
		recEvent.iReturn = 1;
	}
	
	void ReceiveNewEmail(CnEvent recEvent)
	{
		EmailList.enabled = false;
		NewEmail.enabled = true;
		NewEmail.Init();
		NewEmail.ShowWindow();
		recEvent.iReturn = 1;
	}
	
	/// <summary>
	/// Reports the current view in slot 0: 0 while composing, 2 when the list's bComEmail is set,
	/// and 1 otherwise.
	/// </summary>
	void ReceiveGetEmailMode(CnEvent recEvent)
	{
		if (NewEmail.enabled)
		{
			recEvent[0] = 0;
		}
		else if (EmailList.bComEmail)
		{
			recEvent[0] = 2;
		}
		else
		{
			recEvent[0] = 1;
		}
		
		recEvent.iReturn = 1;
	}
		
	void ReceiveCheckUserEmail(CnEvent recEvent)
	{
		sP_CL2FE_REQ_PC_READ_EMAIL out_packet = new sP_CL2FE_REQ_PC_READ_EMAIL();

		// Slot 0 must hold a boxed long email index. The reply fills curEmailsucc through the
		// read-success handler.
		out_packet.iEmailIndex = (long)recEvent[0];
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_READ_EMAIL)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_READ_EMAIL, out_packet);
		
		Send(true);
		recEvent.iReturn = 1;
	}	
	
	/// <summary>
	/// The buddy name kept between ReceiveDeleteBuddy opening the confirmation box and DeleteBuddy
	/// sending the removal.
	/// </summary>
	private string firstName = "";
	private string lastName = "";
	/// <summary>
	/// Sends the removal request; its name matches the string given to the box in
	/// ReceiveDeleteBuddy.
	/// </summary>
	void DeleteBuddy()
	{
		// msg box - ok
		// delete 보냄
		CnEvent in_event = new CnEvent();
		in_event[0] = firstName;
		in_event[1] = lastName;
		// Unity's SendMessage calls GetBuddyID on this GameObject's components at once. The
		// receiver must replace slots 0 and 1 with a long id and an sbyte slot, which are unboxed
		// right after.
		SendMessage("GetBuddyID", in_event);
		sP_CL2FE_REQ_REMOVE_BUDDY out_packet = new sP_CL2FE_REQ_REMOVE_BUDDY();
		out_packet.iBuddyPCUID = (long)in_event[0];
		out_packet.iBuddySlot = (sbyte)in_event[1];
		
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_REMOVE_BUDDY)), (uint)PACKETTYPE.P_CL2FE_REQ_REMOVE_BUDDY, out_packet);
	}
	
	void ReceiveDeleteBuddy(CnEvent recEvent)
	{
		firstName = (string)recEvent[0];
		lastName = (string)recEvent[1];
		cnSystemMessageManager.SendSystemMessageBox(gameObject, 165, "DeleteBuddy", "", firstName);
		recEvent.iReturn = 1;
	}
	
	/// <summary>
	/// Requests one attachment into an inventory slot. iEmailSlot is 1-based, matching how the
	/// success handler clears aItem[iEmailItemSlot-1]. The caller sets the busy flag.
	/// </summary>
	void ArrangeItem(long iIndex, int iEmailSlot, int iInvSlot)
	{
		sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM out_packet = new sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM();
		out_packet.iEmailIndex = iIndex;
		out_packet.iEmailItemSlot = iEmailSlot;
		out_packet.iSlotNum = iInvSlot;
		Logger.Log("ArrangeItem " + iIndex + " " + out_packet.iEmailItemSlot + " " + out_packet.iSlotNum);
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_ITEM, out_packet);
	}
	
	void ReceiveArrangeItem(CnEvent recEvent)
	{
		int iEmailSlot = (int)recEvent[0];
		int iInvenSlot = (int)recEvent[1];
		// An email slot of -1 requests every attachment of the open email at once; any other value
		// requests a single slot into the given inventory slot.
		if (iEmailSlot == -1)
		{
			sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL out_packet = new sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL();
			out_packet.iEmailIndex = curEmailsucc.iEmailIndex;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL, out_packet);
			Send(true);
		}
		else
		{
			ArrangeItem(curEmailsucc.iEmailIndex, iEmailSlot, iInvenSlot);
			Send(true);
		}
		recEvent.iReturn = 1;
	}
	
	/// <summary>
	/// Requests the Taros attached to the open email. The success reply zeroes curEmailsucc.iCash.
	/// </summary>
	void ReceiveEmailCnady(CnEvent recEvent)
	{
		sP_CL2FE_REQ_PC_RECV_EMAIL_CANDY out_packet = new sP_CL2FE_REQ_PC_RECV_EMAIL_CANDY();
		out_packet.iEmailIndex = curEmailsucc.iEmailIndex;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_RECV_EMAIL_CANDY)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_CANDY, out_packet);
		Send(true);
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// The delete request carries five index slots. Only the first holds the open email, and the
	/// rest are zeroed.
	/// </summary>
	void DeleteEmail()
	{
		sP_CL2FE_REQ_PC_DELETE_EMAIL out_packet = new sP_CL2FE_REQ_PC_DELETE_EMAIL();
		out_packet.iEmailIndexArray = new long[5];
		for (int i = 0; i < 5; i++)
		{
			out_packet.iEmailIndexArray[i] = 0;
		}
		out_packet.iEmailIndexArray[0] = curEmailsucc.iEmailIndex;
		
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DELETE_EMAIL)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_DELETE_EMAIL, out_packet);
		
		Send(true);
	}
		
	/// <summary>
	/// Opens the confirmation box; the string passed to it matches the DeleteEmail method name.
	/// </summary>
	void ReceiveDeleteEmail(CnEvent recEvent)
	{
		cnSystemMessageManager.SendSystemMessageBox(gameObject, 166, "DeleteEmail", "", null);
		recEvent.iReturn = 1;
	}
	
	/// <summary>
	/// Opens the compose panel preset by ReplyEmail. Slot 0 must hold a long and slot 1 a string.
	/// </summary>
	void ReceiveReplyEmail(CnEvent recEvent)
	{
		EmailList.enabled = false;
		NewEmail.enabled = true;
		NewEmail.Init();
		NewEmail.ShowWindow();
		NewEmail.ReplyEmail((long)recEvent[0], (string)recEvent[1]);
		recEvent.iReturn = 1;
	}
	
	void ReceiveNewEmailClose(CnEvent recEvent)
	{
		EmailList.enabled = true;
		NewEmail.enabled = false;
		EmailList.ComEmail();
		recEvent.iReturn = 1;
	}
	
	void ReceiveSelectBuddy(CnEvent recEvent)
	{
		recEvent.iReturn = 1;
	}
	
	void ReceiveSetMoney(CnEvent recEvent)
	{
		recEvent.iReturn = 1;
	}	
	
	/// <summary>
	/// Expects a long recipient in slot 0, an ArrayList of PlayerInventoryItem in slot 1, subject
	/// and body strings in slots 2 and 3, and an int amount of Taros in slot 4.
	/// </summary>
	void ReceiveSendEmail(CnEvent recEvent)
	{
		sP_CL2FE_REQ_PC_SEND_EMAIL out_packet = new sP_CL2FE_REQ_PC_SEND_EMAIL();
		out_packet.iTo_PCUID = (long)recEvent[0];
		out_packet.iCash = (int)recEvent[4];
		ArrayList arrayItemInfo = (ArrayList)recEvent[1];
		int i = 0;
		out_packet.aItem = new sEmailItemInfoFromCL[4];

		// At most four items are copied and any extra are ignored. Each element is cast, so an
		// element of another type throws.
		foreach (Models.PlayerInventoryItem iteminfo in arrayItemInfo)
		{
		    out_packet.aItem[i].iSlotNum = iteminfo.SlotID;
            out_packet.aItem[i].ItemInven.iID = (short)iteminfo.iID;
            out_packet.aItem[i].ItemInven.iOpt = iteminfo.iOpt;
		    out_packet.aItem[i].ItemInven.iType = (short)iteminfo.ItemType;
		    i++;
            if (i >= 4)
			{
				break;
			}
		}

		// Zero-fills the unused attachment slots so the fixed-size packet is complete. For
		// example, with two items, aItem[2] and aItem[3] are zeroed.
		while (i < 4)
		{
			out_packet.aItem[i].iSlotNum = 0;
			out_packet.aItem[i].ItemInven.iID = 0;
			out_packet.aItem[i].ItemInven.iOpt = 0;
			out_packet.aItem[i].ItemInven.iType = 0;
			i++;
		}
		
		out_packet.szSubject = (string)recEvent[2];
		out_packet.szContent = (string)recEvent[3];
		
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SEND_EMAIL)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_SEND_EMAIL, out_packet);
		Send(true);
		// bMailSend stays true until the send success or failure reply clears it.
		NewEmail.bMailSend = true;
		recEvent.iReturn = 1;
		
		SoundUtil.Playsound("Outgoing_chat");
	}
	
	void ReceiveGetEmailItem(CnEvent recEvent)
	{
		int iEmailSlot = (int)recEvent[0];
		int iInvenSlot = (int)recEvent[1];
		// Sends a single-slot request for the open email without setting the busy flag.
		ArrangeItem(curEmailsucc.iEmailIndex, iEmailSlot, iInvenSlot);
		recEvent.iReturn = 1;
	}

	
	
	
	void funcP_FE2CL_REP_PC_NEW_EMAIL(csSocketData data)
	{
		// 수신처리 안 함
	}
		
	void funcP_FE2CL_REP_PC_READ_EMAIL_SUCC(csSocketData data)
	{
		var in_packet = data.GetStructT<sP_FE2CL_REP_PC_READ_EMAIL_SUCC>(0);
		// The body text is filtered in place before it is stored and displayed.
		schecker.CheckStringIgnoreBlank(ref in_packet.szContent);
		
		curEmailsucc = in_packet;
		EmailList.UserReadEmail(in_packet);
		
		SoundUtil.Playsound("Email_arrived");
	}
	
	void funcP_FE2CL_REP_PC_READ_EMAIL_FAIL(csSocketData data)
	{
		var in_packet = data.GetStructT<sP_FE2CL_REP_PC_READ_EMAIL_FAIL>(0);
		cnSystemMessageManager.SendSystemMessageBox(gameObject, 167, "", "", 
			in_packet.iEmailIndex.ToString(),
			in_packet.iErrorCode.ToString());
	}
	
	/// <summary>
	/// Rebuilds the five rows of the page. Rows the server leaves empty get only their index
	/// zeroed, and only non-empty rows have their subject filtered.
	/// </summary>
	void funcP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC(csSocketData data)
	{
		sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC>(0);
		Logger.Log("funcP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC " + in_packet.iPageNum);

		for (int i = 0; i < 5; i++)
		{
			if (in_packet.aEmailInfo[i].iEmailIndex != 0)
			{
				aEmailInfo[i] = in_packet.aEmailInfo[i];
			}
			else
			{
				aEmailInfo[i].iEmailIndex = 0;
			}
			
			if (aEmailInfo[i].iEmailIndex != 0)
			{
				schecker.CheckStringIgnoreBlank(ref aEmailInfo[i].szSubject);
			}
		}
		
		EmailList.SetUserEmail(aEmailInfo, in_packet.iPageNum);
	}
	
	/// <summary>
	/// On failure, all five rows are marked empty and the requested page number is still shown.
	/// </summary>
	void funcP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL(csSocketData data)
	{
		sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL>(0);
		Logger.Log("funcP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL " + in_packet.iErrorCode + " " + in_packet.iPageNum);
		for (int i = 0; i < 5; i++)
		{
			aEmailInfo[i].iEmailIndex = 0;
		}
		
		EmailList.SetUserEmail(aEmailInfo, (sbyte)in_packet.iPageNum);
	}
	
	/// <summary>
	/// Reloads a page without setting the busy flag. The delete success path calls it, and the busy
	/// flag is cleared right after.
	/// </summary>
	private void PageList(int n)
	{
		Logger.Log("PageList");
		iCurPage = n;
		sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST out_packet = new sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST();
		out_packet.iPageNum = (sbyte)iCurPage;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST, out_packet);
	}
	
	void funcP_FE2CL_REP_PC_DELETE_EMAIL_SUCC(csSocketData data)
	{
		PageList(iCurPage);
	}
		
	void funcP_FE2CL_REP_PC_DELETE_EMAIL_FAIL(csSocketData data)
	{
		cnSystemMessageManager.SendSystemMessageBox(gameObject, 168, "", "", null);
	}
	
	void funcP_FE2CL_REP_PC_SEND_EMAIL_SUCC(csSocketData data)
	{
		var in_packet = data.GetStructT<sP_FE2CL_REP_PC_SEND_EMAIL_SUCC>(0);

		var myEvent = new CnEvent((int)CnEvent.fromForm.fromBackPack, (int)CnEvent.toForm.toBackPack_SetInvenItem, 2);

		// Each sent attachment with a nonzero id and type other than 7 is cleared from its
		// inventory slot by a SetInvenItem event carrying the zeroed item.
		for (int i=0; i < 4; ++i)
		{
			if (in_packet.aItem[i].ItemInven.iID != 0 && in_packet.aItem[i].ItemInven.iType != 7)
			{
				Logger.Log("funcP_FE2CL_REP_PC_SEND_EMAIL_SUCC " + in_packet.aItem[i].iSlotNum + " " + in_packet.aItem[i].ItemInven.iID + " " + in_packet.aItem[i].ItemInven.iOpt);
				in_packet.aItem[i].ItemInven.iID = 0;
				CnEvent.SendEvent(myEvent, 1, 0, in_packet.aItem[i].iSlotNum, in_packet.aItem[i].ItemInven);
			}
		}

		myEvent = new CnEvent((int)CnEvent.fromForm.All, (int)CnEvent.toForm.toBackPack_UpdateCase);
		CnEvent.SendEvent(myEvent);
		
		EmailList.enabled = true;
		NewEmail.enabled = false;
		// Reuses the update-case event only as the argument to ReceiveComEmail, which reloads the
		// common list and sets its iReturn.
		ReceiveComEmail(myEvent);
		Logger.Log("EMAIL_SUCC sCandy.iCandy " + in_packet.iCandy);
		SoundUtil.Playsound("Action_Sucess");
	}
		
	void funcP_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC(csSocketData data)
	{
		CnEvent.SendEvent(new CnEvent((int)CnEvent.fromForm.All, (int)CnEvent.toForm.toBackPack_UpdateCase));
		var in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC>(0);
		Logger.Log("funcP_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC " + in_packet.iEmailIndex + " " + curEmailsucc.iEmailIndex + " " + in_packet.iEmailItemSlot);
		// The reply changes the view only if it belongs to the open email. The slot is 1-based, so
		// slot 2 clears aItem[1].
		if (in_packet.iEmailIndex == curEmailsucc.iEmailIndex)
		{
			curEmailsucc.aItem[in_packet.iEmailItemSlot-1].iID = 0;
			EmailList.UserReadEmail(curEmailsucc);
		}
	}

	void funcP_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL(csSocketData data)
	{
		var in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL>(0);
		Logger.Log("sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL " + in_packet.iErrorCode);
		if (in_packet.iErrorCode == 1)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 221, "", "", null);
		}
		else if (in_packet.iErrorCode == 5)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 222, "", "", null);
		}
		else
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "Email item fail. " + in_packet.iErrorCode); 
		}
	}

	/// <summary>
	/// iCandy is taken as the new Taros total. It replaces the player's Taros and the compose
	/// limit, and the open email's cash is zeroed.
	/// </summary>
	void funcP_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC(csSocketData data)
	{
		sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC>(0);
		Logger.Log("CANDY_SUCC sCandy.iCandy " + in_packet.iCandy);
		curEmailsucc.iCash = 0;
		EmailList.UserCandySucc();
		ownstatus.iTaros = in_packet.iCandy;
		NewEmail.iMaxOptCount = ownstatus.iTaros;
	}

	void funcP_FE2CL_REP_PC_RECV_EMAIL_CANDY_FAIL(csSocketData data)
	{
		var in_packet = data.GetStructT<sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_FAIL>(0);
		Logger.Log("sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL " + in_packet.iErrorCode);
		if (in_packet.iErrorCode == 1)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 225, "", "", null);
		}
		else if (in_packet.iErrorCode == 5)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 222, "", "", null);
		}
		else
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "Email taros fail. " + in_packet.iErrorCode); 
		}
	}
	
	/// <summary>
	/// Each code from 1 to 9 shows one box; codes outside that range show nothing.
	/// </summary>
	void funcP_FE2CL_REP_PC_SEND_EMAIL_FAIL(csSocketData data)
	{
		sP_FE2CL_REP_PC_SEND_EMAIL_FAIL in_packet = data.GetStructT<sP_FE2CL_REP_PC_SEND_EMAIL_FAIL>(0);
		if (in_packet.iErrorCode == 1)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "ERROR!\nInsufficient taros.");
		}
		if (in_packet.iErrorCode == 2)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "ERROR!\nInvalid Player to send email to.");
		}
		if (in_packet.iErrorCode == 3)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "ERROR!\nFATAL Email ERROR!");
		}
		if (in_packet.iErrorCode == 4)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "ERROR!\nYour message contains improper language and cannot be sent. Please make corrections and try sending the email again.");
		}
		if (in_packet.iErrorCode == 5)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 171, "", "", null);
		}
		if (in_packet.iErrorCode == 6)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "ERROR!\nMail Error. " + in_packet.iErrorCode);
		}
		if (in_packet.iErrorCode == 7)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "ERROR!\nMail Error. " + in_packet.iErrorCode);
		}
		if (in_packet.iErrorCode == 8)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "ERROR!\nMail Error. " + in_packet.iErrorCode);
		}
		if (in_packet.iErrorCode == 9)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject, "", "", "EMAIL TIME TRAVEL ERROR!\nYou cannot send messages with attachments (items and/or Taros) through time. Please remove any attachments and try again. ");
		}
	}
	
	/// <summary>
	/// Public, so a texture assigned to it makes ReceiveInit skip loading one.
	/// </summary>
	public Texture backFillImage;

	void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.Center );

		GUI.depth = 11;
		// Draws a 1920x1440 backdrop centred by integer arithmetic. A 1280-wide screen, for
		// example, gives x = (1280-1920)/2 = -320.
		GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440), backFillImage, ScaleMode.ScaleToFit);
	}

	/// <summary>
	/// The only place the busy flag is set, so this object and its three panels always agree on it.
	/// </summary>
	void Send(bool send)
	{
		bSend = send;
		EmailList.bSend = send;
		NewEmail.bSend = send;
		panelPC.bSend = send;
	}
	void ClickHelp()
	{
		CnEvent.SendEvent(new CnEvent( (int)CnEvent.fromForm.fromMode, (int)CnEvent.toForm.toHelpBtn_OpenClose), 11);
	}
	
	/// <summary>
	/// The inventory slots for queued attachment pickups, read 0-based by Update. Pickups run while
	/// iSendEmailItem is above 0.
	/// </summary>
	ArrayList list = null;
	int iSendEmailItem = 0;
	
	/// <summary>
	/// Slot 1 must hold a PlayerInventoryItem. For general items, the box also shows the count
	/// taken from iOpt.
	/// </summary>
	public void DeleteItem(CnEvent myEvent)
	{
		Models.PlayerInventoryItem info2 = (Models.PlayerInventoryItem)myEvent[1];
		iDeleteItem = info2.SlotID;
		cnSystemMessageElement sysMsg = cnSystemMessageManager.SendSystemMessageBox(gameObject, 153, "DeleteItemOk", "", null);
		sysMsg.IconTexture = info2.icon;
		if (info2.ItemType == InventoryManagerScript.sItemType.eItemType_General )
		{
			sysMsg.iDeleteNums = info2.iOpt;
		}
	}
	
	/// <summary>
	/// Deletes from the main inventory and stays busy until the delete success reply.
	/// </summary>
	void DeleteItemOk()
	{
		sP_CL2FE_REQ_PC_ITEM_DELETE out_packet = new sP_CL2FE_REQ_PC_ITEM_DELETE();
		out_packet.iSlotNum = iDeleteItem;
		out_packet.eIL = (sbyte)InvenLocType.INVEN;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_ITEM_DELETE, out_packet);
		Send(true);
	}

	/// <summary>
	/// Slot 1 must hold a PlayerInventoryItem; its slot is kept for HammerItemOk.
	/// </summary>
	public void HammerItem(CnEvent myEvent)
	{
		Models.PlayerInventoryItem info2 = (Models.PlayerInventoryItem)myEvent[1];
		iHammerItem = info2.SlotID;
		cnSystemMessageElement sysMsg = cnSystemMessageManager.SendSystemMessageBox(gameObject, 257, "HammerItemOk", "", null);
		sysMsg.IconTexture = info2.icon;
	}
		
	/// <summary>
	/// Stays busy until the disassemble success or failure reply.
	/// </summary>
	void HammerItemOk()
	{
		sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM out_packet = new sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM();
		out_packet.iItemSlot = iHammerItem;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM)), (uint)PACKETTYPE.P_CL2FE_REQ_PC_DISASSEMBLE_ITEM, out_packet);
		Send(true);
	}	
}
