/*
 * Keeps a stack of modal message boxes and a timed admin banner, and draws both with
 * immediate-mode GUI. The static SendSystemMessageBox overloads pack their arguments into a
 * CnEvent. ReceiveEvent then sends it to a handler picked by the event's function number, and that
 * handler builds a cnSystemMessageElement, pushes it and writes it back into the event for the
 * caller. Update keeps the top element and a count snapshot, and it removes an element only after
 * a button has called PopElement during OnGUI. The system-popup flag, cursor lock and player pose
 * follow the stack: they are set on the first push and restored when it empties.
 */
using UnityEngine;
using System;
using System.Collections;

public class cnSystemMessageManager : MonoBehaviour
{
	/// <summary>
	/// These values index arrayCallFunc through CnEvent.FuncNumber; slot 2 (MessageBox+2) holds the
	/// literal-text handler and has no name here.
	/// </summary>
	public enum FuncType
	{
		MessageBox=0,
		AdminMessage,
		Max,
	};

	/// <summary>
	/// Message rows by name, as the vendor uses them: the item-delete and disassemble prompts are
	/// the rows the bank asks with (153, 257); the vendor's own failures follow from 300.
	/// </summary>
	public enum UISYSTEM_MESSAGE
	{
		SYSTEM_MESSAGE_INVEN_DELETE = 153,
		AGITECH_DISASSEMBLE_ITEM_MSG = 257,
		VENDOR_FAILED_STORE = 300,
		VENDOR_FAILED_UPDATE,
		VENDOR_BUY_FAIL,
		VENDOR_BUY_INVENTORY_FULL,
		VENDOR_SELL_FAIL,
		VENDOR_SELL_FAIL_QUEST,
		VENDOR_SELL_FAIL_CHEST,
		VENDOR_SELL_UNABLE,
		VENDOR_GENERAL_FAIL,
	}

	/// <summary>
	/// Indexes pIcon; senders that take no icon argument use IconIndex_warring.
	/// </summary>
	public enum IconIndex
	{
		IconIndex_warring = 0,
		IconIndex_trade,
		IconIndex_buddy,
		IconIndex_group,
		IconIndex_monkey,
		IconIndex_scamp,
		IconIndex_ep,
		IconIndex_combi,
		IconIndex_Max,
	}

	/// <summary>
	/// Every sender here passes this as the event id, but ReceiveEvent dispatches on the function
	/// number alone.
	/// </summary>
	private const int	SYSTEM_MESSAGE_EVENT = 10;
	/// <summary>
	/// The id of the message-string table that LoadAssets fetches.
	/// </summary>
	private const int	MESSAGE_TABLE = 6;

	/// <summary>
	/// These values are compared with the sbyte in slot 2 of an admin event; any type not listed
	/// here shows the timed banner.
	/// </summary>
	private const sbyte	ADMIN_MSG_POPUP = 9;
	private const sbyte	ADMIN_MSG_POPUP_OK = 10;
	private const sbyte	ADMIN_MSG_MUSIC_ONCE = 11;
	private const sbyte	ADMIN_MSG_MUSIC_LOOP = 12;
	private const sbyte	ADMIN_MSG_WARP = 13;
	/// <summary>
	/// Types 0 and 1 draw the full centred box. From this type upward the banner is small flashing
	/// text, and its colour index is the type minus this value.
	/// </summary>
	private const sbyte	ADMIN_MSG_FIRST_SMALL = 2;

	/// <summary>
	/// Entries 0 to 6 serve banner types 2 to 8; for example, type 3 gives index 1, which is red.
	/// </summary>
	private static readonly Color[] adminMessageColors = new Color[] { Color.white, Color.red, Color.green, Color.blue, Color.yellow, Color.gray, Color.cyan };

	public static string OwnName = "SystemMessageManager";
	public GUISkin		pMenuSkin;
	
	/// <summary>
	/// Awake sets this singleton, and every static sender calls through it, so Awake must have run
	/// first.
	/// </summary>
	private static cnSystemMessageManager ms_SystemMessageManager = null;	
	public delegate void	ManagerFunc(CnEvent myEvent);
	private string			strAdminMessage;
	/// <summary>
	/// Time.time when the current banner began; Update clears the banner once fMaxAdminMessageTime
	/// seconds have passed since then.
	/// </summary>
	private float			fAdminMessageTime;
	/// <summary>
	/// Each timed admin message overwrites this with the duration from its event.
	/// </summary>
	public  float			fMaxAdminMessageTime = 5.0f;
	
	public Texture			BlackTexture;
	public	Texture			ItemBox;
	private bool			bAdminMessage = false;
	
	/// <summary>
	/// The size of one box; DrawAll centres it on screen and shifts each stacked box by a further
	/// 10 pixels.
	/// </summary>
	public Rect				WidowRect = new Rect(0, 0, 600, 164);
	/// <summary>
	/// These rects are relative to the box's GUI group, not to the screen.
	/// </summary>
	public Rect				OKRect = new Rect(454, 124, 110, 25), CancelRect = new Rect(44, 124, 150, 25), ExitCCRect = new Rect(310, 124, 250, 25);
	/// <summary>
	/// Awake fills these handlers, indexed by FuncNumber.
	/// </summary>
	ManagerFunc[]			arrayCallFunc = new ManagerFunc[3];
	/// <summary>
	/// PopElement sets this during OnGUI, and Update removes the top box on the next frame, so the
	/// list and iPopMessageSize stay fixed while DrawAll loops over them.
	/// </summary>
	bool					bPopFlag;
	MessageTableScript		pTable;
	/// <summary>
	/// Update copies the list count here once per frame, and DrawAll loops on this copy.
	/// </summary>
	int						iPopMessageSize;
	/// <summary>
	/// The last-added element, which is the only one drawn with content; Update picks it.
	/// </summary>
	cnSystemMessageElement	currentMessage;

	/// <summary>
	/// Set while boxes are open; IsSysPopUp also reports true whenever bFocusOut is set.
	/// </summary>
	static bool				bSysPopUp = false;
	static bool				bFocusOut = false;

	sbyte					iAdminMessageType;

	public static void SetFocusOUt(bool focus)
	{
		bFocusOut = focus;
	}
	
	/// <summary>
	/// Holds cnSystemMessageElement entries in push order, so the last one is on top.
	/// </summary>
	ArrayList MsgBoxList = new ArrayList();
	/// <summary>
	/// Eight slots, matching IconIndex_Max.
	/// </summary>
	public	Texture[]	pIcon = new Texture[8];	
	
	/// <summary>
	/// The event carries the table row in slot 0, format arguments in slot 4, the target in slot 5
	/// and the icon in slot 6. The method returns the new element, or null if the handler threw,
	/// because slot 0 is then never replaced. Callers can set extra fields such as iDeleteNums or
	/// IconTexture2 on the result before it is drawn.
	/// </summary>
	public static cnSystemMessageElement SendSystemMessageBox(GameObject pMode, int iStrNum, string funcName1 = "", string funcName2 = "", params string[] stringlist)
	{
		CnEvent TestEvent = new CnEvent(SYSTEM_MESSAGE_EVENT, (int)FuncType.MessageBox);
		
		TestEvent[0] = iStrNum;
		TestEvent[1] = " ";
		TestEvent[2] = funcName1;
		TestEvent[3] = funcName2;
		TestEvent[4] = stringlist;
		TestEvent[5] = pMode;
		TestEvent[6] = (int)IconIndex.IconIndex_warring;
		
		ms_SystemMessageManager.ReceiveEvent(TestEvent);
		return TestEvent[0] as cnSystemMessageElement;
	}

	/// <summary>
	/// Routed to the slot-2 handler, which uses iStr itself as the format string and always gives
	/// an OK-type box.
	/// </summary>
	public static cnSystemMessageElement SendSystemMessageBox(GameObject pMode, string iStr, string funcName1, string funcName2 = "", params string[] stringlist)
	{
		CnEvent TestEvent = new CnEvent(SYSTEM_MESSAGE_EVENT, (int)FuncType.MessageBox+2);
		
		TestEvent[0] = iStr;
		TestEvent[1] = " ";
		TestEvent[2] = funcName1;
		TestEvent[3] = funcName2;
		TestEvent[4] = stringlist;
		TestEvent[5] = pMode;
		TestEvent[6] = (int)IconIndex.IconIndex_warring;
		
		ms_SystemMessageManager.ReceiveEvent(TestEvent);
		return TestEvent[0] as cnSystemMessageElement;
	}

	/// <summary>
	/// The same as the first overload, except that the icon is chosen by the caller.
	/// </summary>
	public static cnSystemMessageElement SendSystemMessageBox(GameObject pMode, int iStrNum, int iIconIndex, string funcName1, string funcName2, params string[] stringlist)
	{
		CnEvent TestEvent = new CnEvent(SYSTEM_MESSAGE_EVENT, (int)FuncType.MessageBox);
		
		TestEvent[0] = iStrNum;
		TestEvent[1] = " ";
		TestEvent[2] = funcName1;
		TestEvent[3] = funcName2;
		TestEvent[4] = stringlist;
		TestEvent[5] = pMode;
		TestEvent[6] = iIconIndex;
		
		ms_SystemMessageManager.ReceiveEvent(TestEvent);
		return TestEvent[0] as cnSystemMessageElement;
	}

	/// <summary>
	/// Slot 0 = -1 sends ReceiveMessageBox down its literal branch, which takes the text from slot
	/// 1 and the button type from slot 4.
	/// </summary>
	public static cnSystemMessageElement SendSystemMessageBox(cnSystemMessageElement.Type iButtontype, GameObject pMode, string funcName1, string funcName2, string outstring)
	{
		CnEvent TestEvent = new CnEvent(SYSTEM_MESSAGE_EVENT, (int)FuncType.MessageBox);

		// Failure variants become plain Ok or OkCancel with a sound: Random.Range(0, 2) returns 0
		// or 1, so Action_Failure01 or Action_Failure02 plays.
		if (iButtontype >= cnSystemMessageElement.Type.eMsg_FaileOk && iButtontype <= cnSystemMessageElement.Type.eMsg_FaileOkCancel)
		{
			iButtontype = iButtontype == cnSystemMessageElement.Type.eMsg_FaileOk ? cnSystemMessageElement.Type.eMsg_Ok : cnSystemMessageElement.Type.eMsg_OkCancel;
			SoundUtil.Playsound("Action_Failure0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());
		}
		
		TestEvent[0] = -1;
		TestEvent[1] = outstring;
		TestEvent[2] = funcName1;
		TestEvent[3] = funcName2;
		TestEvent[4] = (int)iButtontype;
		TestEvent[5] = pMode;
		TestEvent[6] = (int)IconIndex.IconIndex_warring;
		
		ms_SystemMessageManager.ReceiveEvent(TestEvent);
		return TestEvent[0] as cnSystemMessageElement;
	}

	/// <summary>
	/// The same as the overload above, with the icon chosen by the caller.
	/// </summary>
	public static cnSystemMessageElement SendSystemMessageBox(cnSystemMessageElement.Type iButtontype, int iIconIndex, GameObject pMode, string funcName1, string funcName2, string outstring)
	{
		CnEvent TestEvent = new CnEvent(SYSTEM_MESSAGE_EVENT, (int)FuncType.MessageBox);

		if (iButtontype >= cnSystemMessageElement.Type.eMsg_FaileOk && iButtontype <= cnSystemMessageElement.Type.eMsg_FaileOkCancel)
		{
			iButtontype = iButtontype == cnSystemMessageElement.Type.eMsg_FaileOk ? cnSystemMessageElement.Type.eMsg_Ok : cnSystemMessageElement.Type.eMsg_OkCancel;
			SoundUtil.Playsound("Action_Failure0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());
		}
		
		TestEvent[0] = -1;
		TestEvent[1] = outstring;
		TestEvent[2] = funcName1;
		TestEvent[3] = funcName2;
		TestEvent[4] = (int)iButtontype;
		TestEvent[5] = pMode;
		TestEvent[6] = iIconIndex;
		
		ms_SystemMessageManager.ReceiveEvent(TestEvent);
		return TestEvent[0] as cnSystemMessageElement;
	}
	
	/// <summary>
	/// The admin event carries the text in slot 0, a float in slot 1 and the sbyte message type in
	/// slot 2.
	/// </summary>
	private void ReceiveAdminMessage(CnEvent myEvent)
	{
		if ((sbyte)myEvent[2] == ADMIN_MSG_POPUP)
		{
			// Convert.ToInt32 rounds the float to the nearest integer, with halves going to even:
			// 2.5 becomes 2 and 3.5 becomes 4.
			priteLioNanocom.SendMissionMessageBox(this.gameObject,
			                                   Convert.ToInt32((float)myEvent[1]),
			                                   0,
			                                   (string)myEvent[0],
			                                   9,
			                                   null,
			                                   "",
			                                   "",
			                                   null);
		}
		else if ((sbyte)myEvent[2] == ADMIN_MSG_POPUP_OK)
		{
			SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok,
			                     null,
			                     "",
			                     "",
			                     (string)myEvent[0]);
		}
		else if ((sbyte)myEvent[2] == ADMIN_MSG_MUSIC_ONCE)
		{
			MusicController.trueMusicOverride = (string)myEvent[0];
			// Plays the override once; the MUSIC_LOOP branch sets the loop flag instead.
			MusicController.trueMusicOverrideLoop = false;
		}
		else if ((sbyte)myEvent[2] == ADMIN_MSG_MUSIC_LOOP)
		{
			MusicController.trueMusicOverride = (string)myEvent[0];
			MusicController.trueMusicOverrideLoop = true;
		}
		else if ((sbyte)myEvent[2] == ADMIN_MSG_WARP)
		{
			PriteLioChat.AskToWarpAway();
			SoundUtil.Playsound("computress_bounds");
		}
		else
		{
			// A new banner replaces any banner still showing and restarts its timer.
			strAdminMessage = (string)myEvent[0];
			fMaxAdminMessageTime = (float)myEvent[1];
			fAdminMessageTime = Time.time;
			
			bAdminMessage = true;
			iAdminMessageType = (sbyte)myEvent[2];
			SoundUtil.Playsound("System_Announcement_Alert");
		}
	}
	
	public static bool IsSysPopUp()
	{
		return bSysPopUp || bFocusOut;
	}

	public static bool IsFocusOut()
	{
		return bFocusOut;
	}

	/// <summary>
	/// Opening a popup also makes the player avatar stand, when a player exists.
	/// </summary>
	public static void SetSysPopUp(bool bFlag)
	{
		bSysPopUp = bFlag;
		
		if (bSysPopUp)
		{
			Transform player = UserContainer.GetPlayer();
			if (player)
			{
				cnAvatarAnimation playerAni = player.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
				playerAni.AvatarStand();
			}
		}
	}
	
	void Awake()
	{
		// Renames the GameObject to OwnName, then registers the handlers and sets itself as the
		// singleton; if this component runs Awake more than once, the last one wins.
		name = OwnName;
		
		arrayCallFunc[(int)FuncType.MessageBox] = this.ReceiveMessageBox;
		arrayCallFunc[(int)FuncType.AdminMessage] = this.ReceiveAdminMessage;
		arrayCallFunc[(int)FuncType.MessageBox+2] = this.ReceiveMessageBoxStr;
		ms_SystemMessageManager = this;
	}
	
	void LoadAssets()
	{		
		// Numbered messages read pTable, so until this has run their handler throws, and the
		// exception is logged.
		pTable = (MessageTableScript)TableContainer.GetTable(MESSAGE_TABLE);
	}

	void Update()
	{		
		if(MsgBoxList.Count > 0)
		{
			// The cursor is unlocked every frame while any box is queued.
			Screen.lockCursor = false;
		}

		if(bPopFlag == true)
		{
			// Removes the element drawn last frame. The cursor state is restored only when the
			// stack is empty, using the popped element's saved value. Example: the cursor is
			// locked when box A opens, so A saves true; box B then saves false, because A had
			// unlocked it. Closing B leaves A open, and closing A relocks the cursor.
			if((MsgBoxList.Count > 0) && (currentMessage != null))
			{
				bool bCurCursor = currentMessage.bShowCursor;
				MsgBoxList.Remove(currentMessage);
				bPopFlag = false;

				if(MsgBoxList.Count <= 0)
				{
					SetSysPopUp(false);
					Screen.lockCursor = bCurCursor;
				}
			}
		}
		
		if(bAdminMessage)
		{
			// The banner expires after its duration.
			if (Time.time - fAdminMessageTime > fMaxAdminMessageTime)
				bAdminMessage = false;
		}
		
		// A box pushed this frame is drawn only after this snapshot picks it up.
		iPopMessageSize = MsgBoxList.Count;
		if(iPopMessageSize > 0)
		{
			currentMessage = ((cnSystemMessageElement)MsgBoxList[iPopMessageSize-1]);			
		}
		else
		{
			currentMessage = null;
		}
	}
	
	public void ReceiveEvent(CnEvent myEvent)
	{
		// A FuncNumber outside 0 to 2 throws IndexOutOfRangeException.
		arrayCallFunc[myEvent.FuncNumber](myEvent);
	}
	
	void ReceiveMessageBox(CnEvent myEvent)
	{	
		try
		{
		cnSystemMessageElement newMsgElement = new cnSystemMessageElement();
		
		// A positive slot 0 is a table row. Zero or below means literal text, with the button type
		// in slot 4.
		if((int)myEvent[0] > 0)
		{
			string[]			outList = (string[])myEvent[4];
			int iStrIndex = ((int)myEvent[0]);
			// The button type comes from the table row, and failure types are turned into Ok or
			// OkCancel with a failure sound.
			int iButtonType = pTable.m_pMessageData[iStrIndex].m_iButtonType;
			if(iStrIndex > 0 && iButtonType >= (int)cnSystemMessageElement.Type.eMsg_FaileOk && iButtonType <= (int)cnSystemMessageElement.Type.eMsg_FaileOkCancel)
			{
				iButtonType = iButtonType == (int)cnSystemMessageElement.Type.eMsg_FaileOk ? (int)cnSystemMessageElement.Type.eMsg_Ok : (int)cnSystemMessageElement.Type.eMsg_OkCancel;
				SoundUtil.Playsound("Action_Failure0" + (UnityEngine.Random.Range(0, 2) + 1).ToString());
			}

			newMsgElement.pTargetGame = (GameObject)myEvent[5];
			newMsgElement.CallFuncName[0] = (string)myEvent[2];
			newMsgElement.CallFuncName[1] = (string)myEvent[3];		
			newMsgElement.ButtonType = iButtonType;	

			string tableStr = pTable.m_pMessageData[iStrIndex].m_szString;

			// Fills the table string's placeholders from the caller's argument list.
			newMsgElement.OutString = AvatarUtil.PrintF(tableStr, outList);			
		}
		else
		{
			newMsgElement.ButtonType = (int)myEvent[4];
			newMsgElement.OutString = (string)myEvent[1];
			newMsgElement.pTargetGame = (GameObject)myEvent[5];
			newMsgElement.CallFuncName[0] = (string)myEvent[2];
			newMsgElement.CallFuncName[1] = (string)myEvent[3];
		}
		
		{
			// The icon index must lie between 0 and 7, or the pIcon lookup throws and the box is
			// not pushed.
			newMsgElement.IconIndex = (int)myEvent[6];
			newMsgElement.IconTexture = pIcon[newMsgElement.IconIndex];
		}
			   
		// Saves the lock state before unlocking, so Update can restore it when the stack empties.
		newMsgElement.bShowCursor = Screen.lockCursor;
		MsgBoxList.Add(newMsgElement);
		SetSysPopUp(true);
		Screen.lockCursor = false;

		// Writing the element back into slot 0 is how the static sender returns it.
		myEvent[0] = newMsgElement;

		if (newMsgElement.ButtonType == (int)cnSystemMessageElement.Type.eMsg_CombiFail)
		{
			SoundUtil.Playsound("CrocPot_fail");
		}
		else
		{
			SoundUtil.Playsound("Affirmation_Screen_Popup");
		}
		}catch(Exception ex)
		{
			// On failure, slot 0 keeps its original value and the sender returns null.
			Logger.LogError("ReceiveMessageBox ERR: " + ex);
		}
	}

	void ReceiveMessageBoxStr(CnEvent myEvent)
	{
		try
		{

			cnSystemMessageElement newMsgElement = new cnSystemMessageElement();

			string[]			outList = (string[])myEvent[4];

			string iStr = ((string)myEvent[0]);
			newMsgElement.pTargetGame = (GameObject)myEvent[5];
			newMsgElement.CallFuncName[0] = (string)myEvent[2];
			newMsgElement.CallFuncName[1] = (string)myEvent[3];
			// 1 is eMsg_Ok.
			newMsgElement.ButtonType = 1;
						
			string tableStr = iStr;

			newMsgElement.OutString = AvatarUtil.PrintF(tableStr, outList);


		{
			newMsgElement.IconIndex = (int)myEvent[6];
			newMsgElement.IconTexture = pIcon[newMsgElement.IconIndex];
		}
			
		newMsgElement.bShowCursor = Screen.lockCursor;
		MsgBoxList.Add(newMsgElement);
		SetSysPopUp(true);
		Screen.lockCursor = false;

		myEvent[0] = newMsgElement;

		

		SoundUtil.Playsound("Affirmation_Screen_Popup");
		}catch(Exception ex)
		{
			Logger.LogError("ReceiveMessageBoxStr ERR: " + ex);
		}
	}

	void PopElement()
	{
		// Removal is deferred to Update; see bPopFlag.
		bPopFlag = true;
	}
	
	public static void OnOwnGUI()
	{
		// Applies the centre-anchored UI scale before drawing.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		ms_SystemMessageManager.DrawAll();
	}

	// The boxes are drawn by the manager itself: nothing else calls OnOwnGUI.
	void OnGUI()
	{
		OnOwnGUI();
	}
	
	void DrawAll()
	{
		// While focus is out, every control is disabled, so no box button can be clicked.
		if (bFocusOut)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}

		Rect buttonRect = WidowRect;
		// Centres the box: on a 1920x1080 screen the default 600x164 box lands at 660, 458.
		buttonRect.x = (Screen.width - buttonRect.width) * 0.5f;
		buttonRect.y = (Screen.height - buttonRect.height) * 0.5f;
	
		int index=0;
		GUI.skin = pMenuSkin;
		GUI.depth = 0;

		
		// Dims the screen at 75% whenever a box is open or a full-size admin message is showing.
		if(iPopMessageSize > 0 || (bAdminMessage && iAdminMessageType <= 1))
		{
			Color backColor = Color.white;
			backColor.a = 0.75f;
			GUI.color = backColor;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),BlackTexture);
			GUI.color = Color.white;
		}
		
		// The admin message is drawn before the boxes, so the boxes appear over it.
		if(bAdminMessage)
		{
			if (iAdminMessageType <= 1)
			{
				DrawFullAdminMessage(buttonRect);
			}
			else
			{
				DrawSmallAdminMessage();
			}
		}

		// Box i is offset by 10*(i+1) pixels, so the boxes cascade down and right.
		for(int i=0 ; i<iPopMessageSize; i++)	
		{
			buttonRect.x += 10;
			buttonRect.y += 10;
			GUI.BeginGroup(buttonRect);
			
		
			// Only the top box gets an icon, text and buttons; the boxes under it are empty
			// frames.
			if(iPopMessageSize-1 == index)
			{
				cnSystemMessageElement			el = currentMessage;

				Rect BoxWidowRect = buttonRect;
				BoxWidowRect.x = 0;
				BoxWidowRect.y = 0;

				GUI.Box(BoxWidowRect,"");

				// For the default size, the text area is at 140, 20 and measures 420x104 inside
				// the group.
				BoxWidowRect.x += 140;
				BoxWidowRect.y += 20;
				BoxWidowRect.width -= 180;
				BoxWidowRect.height -= 60;

				if(el.IconTexture != null)
				{
					if(el.ButtonType == (int)cnSystemMessageElement.Type.eMsg_DeleteItem)
					{
						GUI.DrawTexture(new Rect(60, 27, 62, 62), ItemBox, ScaleMode.StretchToFill);
						GUI.DrawTexture(new Rect(60, 27, 62, 62), el.IconTexture, ScaleMode.StretchToFill);
						// The delete count is drawn over the icon only when it is positive.
						if(el.iDeleteNums>0)
						{
							GUI.Label(new Rect(65,32,62,62),el.iDeleteNums.ToString());
						}
					}
					else if (el.ButtonType == (int)cnSystemMessageElement.Type.eMsg_CombiConfirm)
					{
						GUI.DrawTexture(new Rect(60, 27, 62, 62), el.IconTexture, ScaleMode.StretchToFill);
					}
					else
					{
						GUI.DrawTexture(new Rect(60, 27, 62, 62), ItemBox, ScaleMode.StretchToFill);
						GUI.DrawTexture(new Rect(60, 27, 62, 62), el.IconTexture, ScaleMode.StretchToFill);
					}					
				}
				// The two extra icons are drawn only when both textures are set; each can add a
				// combi badge.
				if((el.IconTexture2 != null) && (el.IconTexture3 != null))
				{
					GUI.DrawTexture(new Rect(371, 27, 62, 62), ItemBox, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(371, 27, 62, 62), el.IconTexture2, ScaleMode.StretchToFill);
					if(el.bIconCombi2)
					{
						GUI.Label(new Rect(405,61,26,26),"", "combi");
					}
					GUI.DrawTexture(new Rect(444, 27, 62, 62), ItemBox, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(444, 27, 62, 62), el.IconTexture3, ScaleMode.StretchToFill);
					if(el.bIconCombi3)
					{
						GUI.Label(new Rect(478,61,26,26),"", "combi");
					}
				}
								
				if(el.ButtonType == (int)cnSystemMessageElement.Type.eMsg_DeleteMission)
				{
					// Reads the first four lines: a short label, a yellow title, then two lines in
					// the imagewindow style.
					string[] strtemp = el.OutString.Split('\n');
					
					BoxWidowRect.width = 400;
					
					GUILayout.BeginArea(BoxWidowRect);
					
					GUILayout.BeginHorizontal();
					GUILayout.Label(strtemp[0],GUILayout.Width(55),GUILayout.Height(10));
					GUI.color = UnityEngine.Color.yellow;
					GUILayout.Label(strtemp[1],GUILayout.Width(350),GUILayout.Height(20));
					GUI.color = UnityEngine.Color.white;
					GUILayout.EndHorizontal();
					
					GUILayout.Space(20);
					GUILayout.Label(strtemp[2],GUI.skin.GetStyle("imagewindow"));
					GUILayout.Label(strtemp[3],GUI.skin.GetStyle("imagewindow"));

					GUILayout.EndArea();
				}
				else if (el.ButtonType == (int)cnSystemMessageElement.Type.eMsg_CombiFail)
				{
					// Uses a narrower 220-pixel area, with the first line in cyan as a heading and
					// each following line in the imagewindow style.
					string[] strtemp = el.OutString.Split('\n');

					BoxWidowRect.width = 220;

					GUILayout.BeginArea(BoxWidowRect);
					GUI.color = new UnityEngine.Color(0.0f,1.0f,1.0f);
					GUILayout.Label(strtemp[0]);
					GUI.color = UnityEngine.Color.white;
					GUILayout.Space(10);
					for(int j = 1; j < strtemp.Length; j++)
					{
						GUILayout.Label(strtemp[j],GUI.skin.GetStyle("imagewindow"));
						GUILayout.Space(5);
					}

					GUILayout.EndArea();
				}
				else
				{
					string[] strtemp = el.OutString.Split('\n');

					// With two or more lines, the first is a cyan heading; single-line text is
					// drawn as one plain label.
					if(strtemp.Length >= 2)
					{
						GUILayout.BeginArea(BoxWidowRect);
						GUI.color = new UnityEngine.Color(0.0f,1.0f,1.0f);
						GUILayout.Label(strtemp[0]);
						GUI.color = UnityEngine.Color.white;
						GUILayout.Space(10);
						for(int k = 1; k < strtemp.Length; k++)
						{
							GUILayout.Label(strtemp[k],GUI.skin.GetStyle("imagewindow"));
							GUILayout.Space(5);
						}
						
						GUILayout.EndArea();
					}
					else
					{
						GUI.Label(BoxWidowRect,el.OutString);
					}
				}
				
				BoxWidowRect = buttonRect;
				BoxWidowRect.x = 40;
				BoxWidowRect.width -= 80;
				BoxWidowRect.y = 124;
				BoxWidowRect.height = 30;
				
				// Types with no case here, such as CurposRsrrt and YesNoCancel, draw no buttons.
				switch(el.ButtonType)
				{
					case (int)cnSystemMessageElement.Type.eMsg_None:
					case (int)cnSystemMessageElement.Type.eMsg_Ok:	
						SelectButton(TextManager.GetStr("OKAY"),GUI.skin.button,null,null,el);
						break;
					case (int)cnSystemMessageElement.Type.eMsg_OkCancel:
						SelectButton(TextManager.GetStr("OKAY"),GUI.skin.button,TextManager.GetStr("CANCEL"),GUI.skin.GetStyle("CancelButton"),el);
						break;
					case (int)cnSystemMessageElement.Type.eMsg_YesNo:
						SelectButton(TextManager.GetStr("YES"),GUI.skin.button,TextManager.GetStr("NO"),GUI.skin.button,el);
						break;
					case (int)cnSystemMessageElement.Type.eMsg_ExitCharacterCreation:
						// Character-creation exit uses a wide red button in ExitCCRect, next to
						// Cancel.
						if(GUI.Button(ExitCCRect,TextManager.GetStr("EXIT CHARACTER CREATION"),"RedButton"))
						{
							SoundUtil.Playsound("Yes_Button");
							if(el.pTargetGame && el.CallFuncName[0].Length>0)
							{
								el.pTargetGame.SendMessage(el.CallFuncName[0]);
							}
							PopElement();
						}
						if(GUI.Button(CancelRect,TextManager.GetStr("CANCEL"), GUI.skin.GetStyle("CancelButton")))
						{
							SoundUtil.Playsound("No_Button");
							if(el.pTargetGame && el.CallFuncName[1].Length>0)
							{
								el.pTargetGame.SendMessage(el.CallFuncName[1]);
							}
							PopElement();
						}	
						break;
					case (int)cnSystemMessageElement.Type.eMsg_DeleteMission:
						if(GUI.Button(ExitCCRect,TextManager.GetStr("DELETE MISSION"),GUI.skin.GetStyle("RedButton")))
						{
							SoundUtil.Playsound("Abandon_Mission");
							if (el.pTargetGame && el.CallFuncName[0].Length > 0)
							{
								el.pTargetGame.SendMessage(el.CallFuncName[0]);
							}
							PopElement();
						}
						if(GUI.Button(CancelRect,TextManager.GetStr("CANCEL")))
						{
							SoundUtil.Playsound("No_Button");
							if(el.pTargetGame && el.CallFuncName[1].Length>0)
							{
								el.pTargetGame.SendMessage(el.CallFuncName[1]);
							}
							PopElement();
						}	
						break;
					case (int)cnSystemMessageElement.Type.eMsg_TutSkip:
						SelectButton(TextManager.GetStr("SKIP"),GUI.skin.button,TextManager.GetStr("CONTINUE"),GUI.skin.button,el);
						break;
					case (int)cnSystemMessageElement.Type.eMsg_LeaveGroup:
						SelectButton(TextManager.GetStr("LEAVE"),GUI.skin.GetStyle("RedButton"),TextManager.GetStr("CANCEL"),GUI.skin.button,el);
						break;
					case (int)cnSystemMessageElement.Type.eMsg_DeleteItem:
						if(GUI.Button(OKRect,TextManager.GetStr("DELETE"),GUI.skin.GetStyle("RedButton")))
						{
							SoundUtil.Playsound("Yes_Button");
							if (el.pTargetGame && el.CallFuncName[0].Length > 0)
							{
								el.pTargetGame.SendMessage(el.CallFuncName[0]);
							}
							PopElement();
						}
						if(GUI.Button(CancelRect,TextManager.GetStr("CANCEL"),"CancelButton"))
						{
							SoundUtil.Playsound("No_Button");
							if(el.pTargetGame && el.CallFuncName[1].Length>0)
							{
								el.pTargetGame.SendMessage(el.CallFuncName[1]);
							}
							PopElement();
						}
						break;
					case (int)cnSystemMessageElement.Type.eMsg_CancelWarp:
						SelectButton(TextManager.GetStr("WARP"),GUI.skin.button,TextManager.GetStr("CANCEL"),GUI.skin.GetStyle("CancelButton"),el);
						break;
					case (int)cnSystemMessageElement.Type.eMsg_CombiFail:
						SelectButton(TextManager.GetStr("OKAY"), GUI.skin.button, null, null, el);
						break;
					case (int)cnSystemMessageElement.Type.eMsg_CombiConfirm:
						SelectButton(TextManager.GetStr("CONTINUE"), GUI.skin.button, TextManager.GetStr("CANCEL"), GUI.skin.button, el);
						break;
				}
			}
			else
			{
				Rect BoxWidowRect = buttonRect;
				BoxWidowRect.x = 0;
				BoxWidowRect.y = 0;
				
				GUI.Box(BoxWidowRect,"");
			}
			
			GUI.EndGroup();
			
			index++;
		}
    }

	private void SelectButton(string YesStr, GUIStyle YesStyle, string NoStr, GUIStyle NoStyle, cnSystemMessageElement el)
	{
		// The first button calls CallFuncName[0] on the target and the second calls
		// CallFuncName[1]. A name is sent only when the target exists and the name is not empty.
		// Either button pops the box.
		if (GUI.Button(OKRect, YesStr, YesStyle))
		{
			SoundUtil.Playsound("Yes_Button");
			if (el.pTargetGame && el.CallFuncName[0].Length > 0)
			{
				el.pTargetGame.SendMessage(el.CallFuncName[0]);
			}
			PopElement();
		}
		// A null NoStr draws a single button.
		if (NoStr != null && GUI.Button(CancelRect, NoStr, NoStyle))
		{
			SoundUtil.Playsound("No_Button");
			if (el.pTargetGame && el.CallFuncName[1].Length > 0)
			{
				el.pTargetGame.SendMessage(el.CallFuncName[1]);
			}
			PopElement();
		}
	}

	private void DrawFullAdminMessage(Rect widowRect)
	{
		GUI.depth = 1;

		GUI.BeginGroup(widowRect);
		// Uses the unshifted WidowRect inside a group placed at the centred rect, so the box sits
		// at the group origin.
		Rect innerRect = this.WidowRect;
		GUI.Box(WidowRect, "");
		innerRect.x += 140;
		innerRect.y += 20;
		innerRect.width -= 180;
		innerRect.height -= 60;
		GUI.DrawTexture(new Rect(60, 27, 62, 62), this.pIcon[(int)IconIndex.IconIndex_warring], ScaleMode.StretchToFill);
		
		string[] strtemp = strAdminMessage.Split('\n');
		// Only text of more than two lines is split; two-line text is drawn as one label.
		if (strtemp.Length > 2)
		{
			GUILayout.BeginArea(innerRect);
			GUILayout.Label(strtemp[0]);
			GUILayout.Space(10);
			for (int j = 1; j < strtemp.Length; j++)
			{
				GUILayout.Label(strtemp[j], GUI.skin.GetStyle("imagewindow"));
				GUILayout.Space(5);
			}
			
			GUILayout.EndArea();
		}
		else
		{
			GUI.Label(innerRect, strAdminMessage);
		}

		GUI.EndGroup();
	}

	private void DrawSmallAdminMessage()
	{
		Vector2 phraseSize = GUI.skin.label.CalcSize(new GUIContent(this.strAdminMessage));
		// Centres horizontally by the text's measured width, 100 pixels from the top.
		Rect messageBox = new Rect(Screen.width / 2 - phraseSize.x / 2, 100, 800, 600);
		// Types beyond the colour table fall back to the first small type, which is white.
		if (this.iAdminMessageType >= cnSystemMessageManager.adminMessageColors.Length)
		{
			this.iAdminMessageType = ADMIN_MSG_FIRST_SMALL;
		}
		
		Color col = cnSystemMessageManager.adminMessageColors[this.iAdminMessageType - ADMIN_MSG_FIRST_SMALL];
		// Alpha pulses as |cos(2πt)| + 0.01, between 0.01 and 1.01, and repeats every 0.5 seconds.
		col.a = Mathf.Abs(Mathf.Cos(Time.time * Mathf.PI * 2.0f)) + 0.01f;
		GUI.color = col;
		GUI.Label(messageBox, this.strAdminMessage);
		GUI.color = Color.white;
	}
}
