/*
 * Draws the chat window each frame and turns chat packets from the server into log lines, speech
 * bubbles, emotes and sounds. Awake registers the static instance and loads the saved window size.
 * Start clones the menu skin, localizes the tab names, caches GUI styles and the manager and
 * sibling components, then resets the tab selection. OnOwnGUI runs only once the game is ready for
 * play, and draws the add-buddy dialog, quick slot and chat window in its open, small or collapsed
 * form, plus the sliding emote menu. The Receive handlers drop messages from blocked or unknown
 * senders, build a display name and pass the text to AddChatString with a channel index: 0 for
 * general, 1 for system, 2 for buddy and 3 for group.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Runtime.InteropServices;

public partial class PriteLioChat : MonoBehaviour
{
	public MapPropEditor MapPropEditor;
	public RenderTexture renderTex;
	public UnityEngine.GUISkin pMenuSkin;
	private bool isRaceStart = false;
	private ArrayList pendingLinks = new ArrayList();

	// chat window custom per-client sizing.
	public const float ChatBaseHeight = 150f;
	/// <summary>
	/// Caps on how far the chat window may grow past its base size, in GUI units.
	/// </summary>
	private const float ChatMaxExtraW = 160f;
	private const float ChatMaxExtraH = 240f;
	private const string PrefChatExtraW = "chat_extra_w";
	private const string PrefChatExtraH = "chat_extra_h";
	private float chatExtraW;
	private float chatExtraH;
	private float chatSavedW, chatSavedH;
	private bool bChatResizing;
	private Vector2 chatResizeMouseStart;
	private float chatResizeWStart, chatResizeHStart;
	private Texture resizeIcon;
	private bool resizeIconTried;
	private float chatGripVel;

	public GUISkin popSkin;
	public Texture PressEnter;

	// adjusted for large Chat
	public Texture2D scrollbarBackGround;
	public Texture2D scrollbarThumb;
	public Texture2D scrollbarUpArrow;
	public Texture2D scrollbarDownArrow;

	/// <summary>
	/// When set and an avatar is attached, OnOwnGUI prints the avatar's position, run speed and
	/// jump height near the bottom centre of the screen.
	/// </summary>
	public bool bViewCharLoc;

	private int curEffIndex;

	bool bBuddyBoxIn;
	/// <summary>
	/// Emote menu slide amount. Above 0.16 the chat is drawn open, and in ActiveCh and LargeChat
	/// styles the other GUI is disabled. Any value above 0 offsets the emote menu to the left.
	/// </summary>
	float fSlideMenu;

	#region Initialize Related
	/// <summary>
	/// Set in Awake, so if several instances exist, the last one to wake is the one held.
	/// </summary>
	private static PriteLioChat ms_Chat = null;
	void Awake() {
		CurChatStrings = AllChatStrings;
		ms_Chat = this;
		CnComponentManager.AddCnComponent<HeapTelemetry>(gameObject, Enums.GUIType.None);
		// mTextStyle is built from the skin set in the inspector, before Start replaces pMenuSkin
		// with a clone, so it needs pMenuSkin assigned before Awake runs.
		mTextStyle = new GUIStyle(pMenuSkin.label);
		mTextStyle.fixedWidth = 0;
		mTextStyle.margin.top = 0;
		mTextStyle.margin.bottom = 0;
		iFreeChat = new Rect(0, 0, 15, 15);
		LoadChatSize();
	}

	void Start() {
		// Cloning the skin means the scrollbar background swaps in OnOwnGUI change this copy and
		// not the shared skin asset.
		pMenuSkin = (GUISkin)Instantiate(pMenuSkin);
		// Tab names are replaced in place with localized text. ResetTab runs after this, so
		// SendFilter and every later comparison with TabName use the localized strings.
		for (int i = 0; i < TabName.Length; i++) {
			TabName[i] = TextManager.GetStr(TabName[i]);
		}
		PopDeleteText = popSkin.GetStyle("DeleteText");
		PopCreateButton = popSkin.GetStyle("CreateButton");
		PopQuitButton = popSkin.GetStyle("QuitButton");
		PopTransparent3 = popSkin.GetStyle("Transparent3");
		PopTransparent = popSkin.GetStyle("Transparent");
		MenuBigFont14 = pMenuSkin.GetStyle("bigfont14");
		MenuWindow = pMenuSkin.GetStyle("window");
		MenuBlueButton = pMenuSkin.GetStyle("BlueButton");
		MenuChatTexts = pMenuSkin.GetStyle("chatTexts");
		MenuBuddyWindow = pMenuSkin.GetStyle("Buddy_Window");
		MenuRedButton2 = pMenuSkin.GetStyle("RedButton2");
		MenuBuddySelect = pMenuSkin.GetStyle("BuddySelect");
		MenuBuddyItem = pMenuSkin.GetStyle("BuddyItem");
		// Large chat gets its own layout and the darkened chat text style. Every other style uses
		// the plain chatTexts style.
		if (localized.chatWindowStyle == eChatWindowStyle.LargeChat) {
			initLargeChatStyle();
		} else {
			MenuChatTexts = pMenuSkin.GetStyle("chatTexts");
		}
		GameObject gm = GlobalManager.GetManager(GlobalManagerEnums.BUDDY_SYSTEM);
		pBuddyMngr = gm.GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;
		gm = GlobalManager.GetManager(GlobalManagerEnums.GROUP_MANAGER);
		pGroupMngr = gm.GetComponent(typeof(cnGroupManager)) as cnGroupManager;
		pMenuChat = GetComponent(typeof(MenuChatScript)) as MenuChatScript;
		nanoCom = GetComponent(typeof(priteLioNanocom)) as priteLioNanocom;
		nanoWheel = GetComponent(typeof(cnNanoWheel)) as cnNanoWheel;
		QSlot = GetComponent(typeof(cnQuickSlot)) as cnQuickSlot;
		GameObject globals = GameObject.FindGameObjectWithTag("GlobalManager");
		schecker = globals.GetComponent(typeof(SlangChecker)) as SlangChecker;

		fBuddyListHeight = 16;

		ResetTab();

		// Gives the buddy manager a back-reference to this chat so it can call into it.
		pBuddyMngr.SetChatClass(this);
		Remove_butRect = new Rect(5, 127, 70, 20);
		Warp_butRect = new Rect(75, 127, 70, 20);
		Add_butRect = new Rect(145, 127, 70, 20);
		Inspect_butRect = new Rect(215, 127, 70, 20);
	}

	/// <summary>
	/// Widens the chat window and its inner areas to 460/440 units, and places the three tabs. It
	/// also copies the skin's current scrollbar textures into the four texture fields, so OnOwnGUI
	/// can restore them after blanking them while the chat is collapsed.
	/// </summary>
	void initLargeChatStyle() {

		EmoteBoxRect.width = 170;
		EmoteBoxRect.height = 235;

		WindowRect.y = Screen.height - WindowRect.height;
		WindowRect.width = 460;
		BoxRect.width = 440;
		chat_listRect = new Rect(0, 13, 440, 120);
		send_butRect = new Rect(356, 122, 72, 23);
		chat_bar_editRect = new Rect(78, 122, 288, 23);
		MessageRect = new Rect(0, 0, 440, 137);

		scrollbarBackGround = pMenuSkin.verticalScrollbar.normal.background;
		scrollbarThumb = pMenuSkin.verticalScrollbarThumb.normal.background;
		scrollbarUpArrow = pMenuSkin.verticalScrollbarUpButton.normal.background;
		scrollbarDownArrow = pMenuSkin.verticalScrollbarDownButton.normal.background;

		TabRect = new Rect[3] { new Rect(-30, 0, 135, 14), new Rect(230, 0, 135, 14), new Rect(98, 0, 135, 14) };
		MenuChatTexts = pMenuSkin.GetStyle("darkenedChatArea");
	}

	#region Database Initialize Function
	/// <summary>
	/// Selects tab 0, keeps it enabled, points the send filter at its name and clears the buddy
	/// selection (-1 means none).
	/// </summary>
	public void ResetTab() {
		SelectTab = 0;
		bTabEnable[0] = true;	// Search 탭은 항상 갈 수 있도록 확정.
		SendFilter = TabName[0];
		m_iBuddyIndex = -1;
	}

	/// <summary>
	/// Caches the status, movement and own-status components of the given avatar. It then wipes all
	/// chat lists and the input history, so a newly attached avatar starts with an empty log
	/// showing the general list.
	/// </summary>
	private void SetAvatar(Transform tr) {
		myuser = tr;
		myastatus = myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		move = myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
		mystatus = myuser.GetComponent(typeof(Status)) as Status;
		myowstatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		CurChatStrings = AllChatStrings;
		AllChatStrings.Clear();
		GroupChatStrings.Clear();
		BlankChatStrings.Clear();
		ChatHistory.Clear();
		iSendIndex = 0;
		m_iBuddyIndex = -1;
	}

	public int m_iBuddyWarpCoolTime = 0;
	#endregion Database Initialize Function
	#endregion Initialize Related

	#region Chat Related
	public string ChatString = "";
	SlangChecker schecker = null;
	public bool bChatEnable = false;
	Vector2 scrollpos;
	Vector2 scrollpos2;
	int iCurHistory = 0;

	ArrayList BuddyChatStrings;
	/// <summary>
	/// Index of the selected buddy; -1 means none. Both ResetTab and SetAvatar reset it.
	/// </summary>
	public int m_iBuddyIndex = -1;
	int[] m_iBuddyDrawOrder;
	int m_iBuddyDrawCount;

	// Remote class




	cnBuddySystemManager pBuddyMngr;
	cnGroupManager pGroupMngr;
	MenuChatScript pMenuChat;

	public string SendFilter = "";

	/// <summary>
	/// List the log view currently shows. In collapsed mode nothing is drawn while it is null.
	/// </summary>
	ArrayList CurChatStrings;
	Transform myuser;
	cnAvatarStatus myastatus;
	cnOwnAvatarStatus myowstatus;
	cnAvatarThirdPersonMove move;
	Status mystatus;
	public int iSendIndex = 0;
	GUIStyle mTextStyle;
	#region Draw Related
	public Texture2D alertIcon;
	GUIStyle PopDeleteText;

	GUIStyle PopCreateButton;
	GUIStyle PopQuitButton;
	GUIStyle PopTransparent3;
	GUIStyle PopTransparent;
	GUIStyle MenuBigFont14;
	GUIStyle MenuWindow;
	GUIStyle MenuBlueButton;
	GUIStyle MenuChatTexts;
	GUIStyle MenuBuddyWindow;
	GUIStyle MenuRedButton2;
	GUIStyle MenuBuddySelect;
	GUIStyle MenuBuddyItem;



	public Texture texDelBG;
	public Texture texDelWin;
	public string strFirstName = "";
	public bool bAddPressed = false;
	public string Last = "";
	public string First = "";

	/// <summary>
	/// Modal add-buddy dialog. It dims the whole screen and draws a 526x164 panel centred on it; on
	/// a 1920x1080 screen the panel starts at (697, 458). Both buttons clear the field and close
	/// the dialog.
	/// </summary>
	private void DoAddWindow(int WindowID) {
		GUI.skin = popSkin;
		GUI.color = new Color(0f, 0f, 0f, 0.75f);
		GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), texDelBG);
		GUI.color = new Color(1f, 1f, 1f, 1f);

		GUI.BeginGroup(new Rect((float)(Screen.width / 2 - 263), (float)(Screen.height / 2 - 82), 526f, 164f), texDelWin);
		GUI.Label(new Rect(176f, 15f, 173f, 17f), TextManager.GetStr("ADD BUDDY"), PopTransparent3);
		GUI.Label(new Rect(118f, 36f, 288f, 17f), TextManager.GetStr("Please enter a character's full name to add a buddy"), PopDeleteText);

		GUI.SetNextControlName("addname");
		Rect r = new Rect(75, 73, 378, 24);
		// Input is capped at 32 characters.
		strFirstName = GUI.TextField(r, strFirstName, 32, PopDeleteText);
		if (GUI.changed) {
			strFirstName = CoordUtil.StringSplit(strFirstName, '\n');
		}

		if (GUI.Button(new Rect(40f, 125f, 152f, 27f), TextManager.GetStr("CANCEL"), "cancel")) {
			SoundUtil.Playsound("No_Button");
			strFirstName = "";
			bAddPressed = false;
		}

		if (GUI.Button(new Rect(335f, 125f, 152f, 27f), TextManager.GetStr("ADD"), PopQuitButton)) {
			SoundUtil.Playsound("Yes_Button");
			string tmpStirng = strFirstName.Trim();

			// The name is split at the first space only. For example, "Ann Lee Smith" gives First
			// "Ann" and Last "Lee Smith", while a single word gives an empty Last.
			int idx = tmpStirng.IndexOf(' ');
			if (tmpStirng.Length == 0) {
				string temp = TextManager.GetStr("You must enter a name.");
				priteLioNanocom.SendMessageBox(gameObject, 0, temp, 7, null);
			} else {
				if (idx >= 0) {
					First = tmpStirng.Substring(0, idx);
					Last = tmpStirng.Substring(idx + 1).Trim();
				} else {
					First = tmpStirng;
					Last = "";
				}

				sP_CL2FE_REQ_PC_FIND_NAME_MAKE_BUDDY pkt;
				pkt = new sP_CL2FE_REQ_PC_FIND_NAME_MAKE_BUDDY();

				pkt.szFirstName = First;
				pkt.szLastName = Last;
				// The packet length sent is the marshalled size of the request struct.
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_FIND_NAME_MAKE_BUDDY)), (uint)eCL2FE.REQ_PC_FIND_NAME_MAKE_BUDDY, pkt);
			}

			strFirstName = "";
			bAddPressed = false;
		}
		GUI.EndGroup();
		// Focus is forced back to the name field every frame, so keystrokes keep going to it while
		// the dialog is open.
		GUI.FocusControl("addname");
		GUI.skin = pMenuSkin;
	}
	public Texture texFreeChat;
	public Rect iFreeChat;
	private float fWarpTimer = 0;
	private bool bWarpEnable;
	private bool bToggleViewCollision;
	#endregion Draw Related

	#region OnGUI
	public float ChatTime = 8f;
	bool bViewNetInfo = false;
	private float fMessageCount = 0;
	private float fSpamTime = 0;

	/// <summary>
	/// When profiling is on, the managed heap is read before and after OnOwnGUI and the difference
	/// is charged to "gui:Chat". GetTotalMemory(false) does not force a collection, so a collection
	/// during the call can make the charge negative. Both branches apply the bottom-left UI scale
	/// first.
	/// </summary>
	public void OnGUI() {
		if (DongProfiler.Enabled) {
			// Do not use frame count. it's bullshit.
			long memUsedStart1 = System.GC.GetTotalMemory(false);

			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomLeft);
			OnOwnGUI();

			// measure gc size after onOwnGUI - possibly annoying.
			// this is a measure of wholistic GC damage of onGUI charges.
			long memUsedEnd = System.GC.GetTotalMemory(false);
			DongProfiler.Charge("gui:Chat", memUsedEnd - memUsedStart1);
		} else {
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomLeft);
			OnOwnGUI();
		}
	}

	/// <summary>
	/// The order matters: the chat size is applied first, then the modal dialog and enable state
	/// are set, then the quick slot, position readout, chat window, macro menu, emote menu and warp
	/// label are drawn.
	/// </summary>
	public void OnOwnGUI() {
		GUI.color = Color.white;
		if (!GameFrame.IsReadyForPlay()) {
			return;
		}

		// Runs before any window rect is read, so every rect below uses the current custom size.
		ApplyChatSize();

		if (bAddPressed) {
			Rect TheRect = new Rect(0, 0, Screen.width, Screen.height);
			// Uses the fixed window id 99 over the full screen, and raises it above other windows
			// each frame while adding is in progress.
			GUI.Window(99, TheRect, DoAddWindow, "", PopTransparent);

			GUI.BringWindowToFront(99);
		}

		if (localized.chatWindowStyle == eChatWindowStyle.ActiveCh ||
			localized.chatWindowStyle == eChatWindowStyle.LargeChat) {
			// Make All GUI disabled
			if (cnSystemMessageManager.IsSysPopUp() ||
				fSlideMenu > 0.16f ||
				nanoCom.bNanoComMsg ||
				bAddPressed) {
				GUI.enabled = false;
			} else {
				GUI.enabled = true;
			}
		}

		GUI.skin = pMenuSkin;
		GUI.depth = 9;

		// A non-positive scale factor is treated as 1, which keeps the division below finite.
		float scaling = Cached.GlobalUIScaler.customScaleFactor;
		if (scaling <= 0) {
			scaling = 1f;
		}
		// Centres the 350-wide quick slot in scaled units and anchors it ChatBaseHeight above the
		// bottom. For example, a width of 1920 at scale 1.5 gives x = 1920/3 - 145 = 495.
		Rect quickSlotRect = new Rect(Screen.width / (2f * scaling) - 145, Screen.height - ChatBaseHeight, 350, 200);

		if (localized.quickSlot == eQuickSlot.Normal) {
			GUI.BeginGroup(quickSlotRect);
			// The quick slot gets false only while the buddy tab is the send target.
			QSlot.OnOwnGUI(SendFilter != TabName[2]);
			GUI.EndGroup();
		}
		if (bViewCharLoc && myuser) { // 현재 유저의 위치 정보를 찍어준다.
			// The readout lists x, then z, then y, so the second number is the ground-plane depth
			// and the third is the height.
			string Pos = TextManager.GetStr("Pos: %s, %s, %s Speed: %s, JumpHeight: %s", new string[] {
				myuser.position.x.ToString(), myuser.position.z.ToString(), myuser.position.y.ToString(),
				myastatus.CurAttrib.iRunSpeed.ToString(), myastatus.CurAttrib.iJumpHeight.ToString(),
			});
			GUI.Label(new Rect(Screen.width / 2 - 180, Screen.height - 20, 360, 20), Pos);
		}

		// The chat stays drawn open while it is enabled, and also while the menu slide is still
		// above 0.16 during a close.
		if (bChatEnable || fSlideMenu > 0.16f) {
			WindowRect.y = Screen.height - WindowRect.height;
			if (localized.chatWindowStyle == eChatWindowStyle.LargeChat) {
				// Puts back the scrollbar textures saved in initLargeChatStyle, since collapsed
				// mode blanks them.
				pMenuSkin.verticalScrollbar.normal.background = scrollbarBackGround;
				pMenuSkin.verticalScrollbarThumb.normal.background = scrollbarThumb;
				pMenuSkin.verticalScrollbarUpButton.normal.background = scrollbarUpArrow;
				pMenuSkin.verticalScrollbarDownButton.normal.background = scrollbarDownArrow;

				DoLargeWindowChat(WindowRect, true);
			} else {
				DoSmallWindowChat(WindowRect);
			}

			menu_chat_butRect.y = WindowRect.y - menu_chat_butRect.height;
			Rect tmpRect = EmoteBoxRect;
			tmpRect.y = WindowRect.y - tmpRect.height;

			// Eases the emote menu's x offset. With s = fSlideMenu², the offset is sin(s·π/2)² of
			// the width while chat is enabled, and uses 1 - s while it is closing. For example, at
			// 0.5 the open case gives sin(0.393)² ≈ 0.146 of the width, and the closing case gives
			// sin(1.178)² ≈ 0.854.
			if (fSlideMenu > 0) {
				float fTemp = fSlideMenu * fSlideMenu;
				float fTemp2;
				if (!bChatEnable) {
					fTemp2 = Mathf.Sin((1 - fTemp) * Mathf.PI * 0.5f);
				} else {
					fTemp2 = Mathf.Sin(fTemp * Mathf.PI * 0.5f);
				}
				fTemp2 *= fTemp2;
				tmpRect.x = 0 - fTemp2 * tmpRect.width;
			}
			pMenuChat.EmoteMenuPos = tmpRect;
			// Group options are shown only when the group has more than one member.
			pMenuChat.bGroup = (pGroupMngr.m_iGroupSize > 1);
		} else {
			pMenuChat.bShow = false;
			MessageRect.y = Screen.height - MessageRect.height;
			if (CurChatStrings != null) {
				if (localized.chatWindowStyle == eChatWindowStyle.LargeChat) {
					// Clearing the textures draws the collapsed large chat with no scrollbar art.
					// The false argument marks the window as inactive.
					pMenuSkin.verticalScrollbar.normal.background = null;
					pMenuSkin.verticalScrollbarThumb.normal.background = null;
					pMenuSkin.verticalScrollbarUpButton.normal.background = null;
					pMenuSkin.verticalScrollbarDownButton.normal.background = null;

					DoLargeWindowChat(WindowRect, false);
				} else {
					DoWindowMessage(MessageRect);
				}
			}
		}
		if (localized.MacroChat == eMacroChat.WitchCraft) {
			// Holding the macro key while chat is closed pops the emote menu at the left edge in
			// macro mode. Releasing the key clears macro mode.
			if (!bChatEnable && Input.GetKey(localized.MacroChatKey)) {
				pMenuChat.bShow = true;
				WindowRect.y = Screen.height - WindowRect.height;
				Rect tmpRect = EmoteBoxRect;
				tmpRect.x = 0;
				tmpRect.y = WindowRect.y - tmpRect.height;
				pMenuChat.EmoteMenuPos = tmpRect;
				pMenuChat.bGroup = (pGroupMngr.m_iGroupSize > 1);
				pMenuChat.SetMacroChat(true);
			} else
				pMenuChat.bMacroChat = false;
		}

		if (cnSystemMessageManager.IsSysPopUp() || bAddPressed) {
			GUI.enabled = false;
		} else {
			GUI.enabled = true;
		}
		#region Draw Tabname
		#endregion Draw Tabname

		GUI.enabled = true;
		GUI.color = Color.white;

		GUI.enabled = true;
		GUI.color = Color.white;

		GUI.enabled = true;
		GUI.color = Color.white;
		// By this point GUI.enabled is true and the colour is white whatever the earlier checks
		// set, so the emote menu is drawn active.
		pMenuChat.OnOwnGUI();

		if (bWarpEnable) {
			GUI.skin = pMenuSkin;
			// Full-screen countdown, with the timer rounded to whole units by the "0" format.
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "WARP\n" + fWarpTimer.ToString("0"), GUI.skin.GetStyle("BigFont70"));
		}
	}
	#endregion OnGUI
	#endregion Chat Related

	#region Event Section

	#region Chat Related
	/// <summary>
	/// Linear scan of the buddy slots by character id, skipping empty slots with id 0. The first
	/// match returns its block flag, and a sender who is not in the list counts as not blocked.
	/// </summary>
	bool IsBlocked(int iTargetID) {
		for (int i = 0; i < NetConst.iMaxBuddyCnt; i++) {
			if (pBuddyMngr.m_sBuddyList[i].iID == 0)
				continue;
			if (iTargetID == pBuddyMngr.m_sBuddyList[i].iID) {
				if (pBuddyMngr.m_sBuddyList[i].bBlocked != 0)
					return true;
				else
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Same scan keyed by the unique id (iPCUID) instead of the character id.
	/// </summary>
	bool IsBlocked(long iTargetID) {
		for (int i = 0; i < NetConst.iMaxBuddyCnt; i++) {
			if (pBuddyMngr.m_sBuddyList[i].iPCUID == 0)
				continue;
			if (iTargetID == pBuddyMngr.m_sBuddyList[i].iPCUID) {
				if (pBuddyMngr.m_sBuddyList[i].bBlocked != 0)
					return true;
				else
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Shows a sender's group menu chat only if the sender is in the current group. Senders who
	/// fail the name check appear as "Player &lt;uid&gt;". The line goes to channel 3 and flags the
	/// group tab's alert unless that tab is active. Unlike ReceiveGroupChat, there is no SUE state
	/// check here.
	/// </summary>
	public void ReceiveGroupMenuChat(sP_FE2CL_REP_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC rcv) {
		if (mystatus == null || IsBlocked(rcv.iSendPCID))
			return;
		for (int i = 0; i < pGroupMngr.m_iGroupSize; i++) {
			if (rcv.iSendPCID == pGroupMngr.m_sGroupInfo[i].iPC_ID) {
				string name = pGroupMngr.m_sGroupInfo[i].szFirstName + " " + pGroupMngr.m_sGroupInfo[i].szLastName;
				if (pGroupMngr.m_sGroupInfo[i].iNameCheck != 1)
					name = TextManager.GetStr("Player") + " " + pGroupMngr.m_sGroupInfo[i].iPCUID.ToString();
				AddChatString(3, name + ": " + rcv.szFreeChat);

				if (SendFilter != TabName[1])
					bAlert[1] = true;

				if (rcv.iSendPCID == mystatus.iID) {
					SoundUtil.Playsound("Outgoing_chat");
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same flow as ReceiveGroupMenuChat, except the message is also dropped while the own status
	/// reports the SUE special state.
	/// </summary>
	public void ReceiveGroupChat(sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC rcv) {
		if (mystatus == null || mystatus.CheckSpecialState(CompressedState.SUE) || IsBlocked(rcv.iSendPCID))
			return;
		for (int i = 0; i < pGroupMngr.m_iGroupSize; i++) {
			if (rcv.iSendPCID == pGroupMngr.m_sGroupInfo[i].iPC_ID) {
				string name = pGroupMngr.m_sGroupInfo[i].szFirstName + " " + pGroupMngr.m_sGroupInfo[i].szLastName;
				if (pGroupMngr.m_sGroupInfo[i].iNameCheck != 1)
					name = TextManager.GetStr("Player") + " " + pGroupMngr.m_sGroupInfo[i].iPCUID.ToString();
				AddChatString(3, name + ": " + rcv.szFreeChat);
				
				if (SendFilter != TabName[1])
					bAlert[1] = true;
				
				if (rcv.iSendPCID == mystatus.iID) {
					SoundUtil.Playsound("Outgoing_chat");
				}
				break;
			}
		}
	}


	// if chat failed
	public void ReceiveGroupChatFail() {
		if (mystatus != null) // Already Error
			mystatus.CheckSpecialState(CompressedState.SUE);
	}

	/// <summary>
	/// Looks up the buddy manager fresh instead of using pBuddyMngr. Returns the slot index of the
	/// given unique id, or -1 when the id is absent; empty slots are skipped.
	/// </summary>
	int GetBuddySlotU(long iTargetUID) {
		cnBuddySystemManager buddyMngr = GlobalManager.GetManager(GlobalManagerEnums.BUDDY_SYSTEM).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;
		for (int i = 0; i < NetConst.iMaxBuddyCnt; i++) {
			if (buddyMngr.m_sBuddyList[i].iPCUID == 0)
				continue;
			if (iTargetUID == buddyMngr.m_sBuddyList[i].iPCUID)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Handles both directions of a buddy message. An incoming one must come from an unblocked
	/// listed buddy. Our own echo is filed under the recipient's id. In both cases BuddyChatStrings
	/// is pointed at that buddy's list just before AddChatString(2, ...). Messages neither to nor
	/// from us are ignored.
	/// </summary>
	public void ReceiveBuddyChat(sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC rcv) {
		if (mystatus == null || mystatus.CheckSpecialState(CompressedState.SUE) || IsBlocked(rcv.iFromPCUID))
			return;
		if (rcv.iToPCUID == mystatus.iUniqueID) { // 받은 메시지
			for (int i = 0; i < NetConst.iMaxBuddyCnt; i++) {
				if (pBuddyMngr.m_sBuddyList[i].iPCUID == rcv.iFromPCUID && pBuddyMngr.m_sBuddyList[i].bBlocked == 0) {
					string szName = pBuddyMngr.m_sBuddyList[i].szFirstName + " " + pBuddyMngr.m_sBuddyList[i].szLastName;
					if (pBuddyMngr.m_sBuddyList[i].iNameCheckFlag != 1)
						szName = TextManager.GetStr("Player") + " " + pBuddyMngr.m_sBuddyList[i].iPCUID.ToString();
					BuddyChatStrings = m_sBuddyChatStrings[pBuddyMngr.m_sBuddyList[i].iPCUID];
					AddChatString(2, szName + ": " + rcv.szFreeChat);
					if (SendFilter != TabName[2])
						bAlert[2] = true;
					SoundUtil.Playsound("Incoming_Tell");
					break;
				}
			}
		} else if (rcv.iFromPCUID == mystatus.iUniqueID) { //내가 보낸 메시지
			BuddyChatStrings = m_sBuddyChatStrings[rcv.iToPCUID];
			AddChatString(2, myastatus.szFirstName + " " + myastatus.szLastName + ": " + rcv.szFreeChat);
			SoundUtil.Playsound("Outgoing_chat");
		}
	}

	public void ReceiveBuddyChatFail(sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_FAIL rcv) {
		if (mystatus != null) // Already Error
			mystatus.CheckSpecialState(CompressedState.SUE);
	}


	/// <summary>
	/// Same routing as ReceiveBuddyChat, without the SUE state check. The alert is raised before
	/// the line is added.
	/// </summary>
	public void ReceiveBuddyMenuChat(sP_FE2CL_REP_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC rcv) {
		if (mystatus == null || IsBlocked(rcv.iFromPCUID))
			return;
		if (rcv.iToPCUID == mystatus.iUniqueID) { // 받은 메시지
			for (int i = 0; i < NetConst.iMaxBuddyCnt; i++) {
				if (pBuddyMngr.m_sBuddyList[i].iPCUID == rcv.iFromPCUID && pBuddyMngr.m_sBuddyList[i].bBlocked == 0) {
					string szName = pBuddyMngr.m_sBuddyList[i].szFirstName + " " + pBuddyMngr.m_sBuddyList[i].szLastName;
					if (pBuddyMngr.m_sBuddyList[i].iNameCheckFlag != 1)
						szName = TextManager.GetStr("Player") + " " + pBuddyMngr.m_sBuddyList[i].iPCUID.ToString();
					BuddyChatStrings = m_sBuddyChatStrings[pBuddyMngr.m_sBuddyList[i].iPCUID];
					if (SendFilter != TabName[2])
						bAlert[2] = true;
					AddChatString(2, szName + ": " + rcv.szFreeChat);
					SoundUtil.Playsound("Incoming_Tell");
					break;
				}
			}
		} else if (rcv.iFromPCUID == mystatus.iUniqueID) { //내가 보낸 메시지
			BuddyChatStrings = m_sBuddyChatStrings[rcv.iToPCUID];
			AddChatString(2, myastatus.szFirstName + " " + myastatus.szLastName + ": " + rcv.szFreeChat);
			SoundUtil.Playsound("Outgoing_chat");
		}
	}
	#endregion Chat Related

	public void ReceiveChat(sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC chat) {
		if (mystatus == null)
			return;
		// The outgoing sound plays before the block check, so our own messages always sound even
		// if we are somehow in the blocked list.
		if (chat.iPC_ID == mystatus.iID) {
			SoundUtil.Playsound("Outgoing_chat");
		}
		if (IsBlocked(chat.iPC_ID))
			return;
		AddChatString(0, chat.szPlayerName + ": " + chat.szFreeChat);

		// A bubble and emote appear only if the speaker is loaded locally. The emote plays only
		// for a positive code when the avatar is not in a vehicle (iVehicle 0).
		Transform t = UserContainer.SearchPlayer(chat.iPC_ID); // Parent
		if (t != null) {
			PrintName pn = t.GetComponent(typeof(PrintName)) as PrintName;
			pn.SetChatBubble(chat.szFreeChat, eChatbubbleType.FreeChat);
			if (chat.iEmoteCode > 0) {
				cnAvatarAnimation pAnim = t.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
				if (pAnim && pAnim.iVehicle == 0)
					pAnim.AvatarEmote(chat.iEmoteCode);
			}
		}
	}

	public void ReceiveChatFail(sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL chat) {
		Logger.Log("Receive Chat");
		if (mystatus != null) // Already Error
			mystatus.CheckSpecialState(CompressedState.SUE);
	}

	/// <summary>
	/// The emote code selects the kind of message. For the NPC case, iPC_ID is looked up among
	/// NPCs. For the music case, iPC_ID 1 turns looping on. Neither case writes to the chat log.
	/// </summary>
	public void ReceiveMenuChat(sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC chat) {
		if (mystatus == null)
			return;
		if (chat.iEmoteCode == 420) // NPC Chat
		{
			Transform t = NpcContainer.SearchNpc(chat.iPC_ID);
			if (t == null) return;
			t.GetComponent<PrintName>().SetChatBubble(chat.szFreeChat, eChatbubbleType.QuestChat);
		} else if (chat.iEmoteCode == 666) //music override
		{
			MusicController.trueMusicOverride = chat.szFreeChat;
			if (chat.iPC_ID == 1) {
				MusicController.trueMusicOverrideLoop = true;
			} else {
				MusicController.trueMusicOverrideLoop = false;
			}
		} else {
			// The player lookup comes first here, so menu chat from someone not loaded locally is
			// dropped entirely. The name comes from their avatar status, not the packet.
			Transform t = UserContainer.SearchPlayer(chat.iPC_ID); // Parent
			if (t == null)
				return;
			cnAvatarStatus pStatus = t.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			if (chat.iPC_ID == mystatus.iID) {
				SoundUtil.Playsound("Outgoing_chat");
			}
			if (IsBlocked(chat.iPC_ID))
				return;
			AddChatString(0, pStatus.szFirstName + " " + pStatus.szLastName + ": " + chat.szFreeChat);
			PrintName pn = t.GetComponent(typeof(PrintName)) as PrintName;
			pn.SetChatBubble(chat.szFreeChat, eChatbubbleType.MenuChat);
			if (chat.iEmoteCode > 0) {
				cnAvatarAnimation pAnim = t.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
				if (pAnim && pAnim.iVehicle == 0)
					pAnim.AvatarEmote(chat.iEmoteCode);
			}
		}
	}

	/// <summary>
	/// Login message of the day, prefixed "System: ", on channel 1.
	/// </summary>
	public void ReceiveMOTD(sP_FE2CL_PC_MOTD_LOGIN login) {
		AddChatString(1, "System: " + login.szSystemMsg);
	}

	public void ReceiveSystem(string str) {
		AddChatString(1, str);
	}

	/// <summary>
	/// Reads the header at offset 0, then iChannelCnt channel records packed right after it. Record
	/// i starts at sizeof(header) + i·sizeof(record), so with header size H and record size E,
	/// record 2 begins at H + 2E. All lines become one entry on channel 1.
	/// </summary>
	public void ReceiveChannelInfo(csSocketData data) {
		sP_FE2CL_REP_CHANNEL_INFO pPacket = data.GetStructT<sP_FE2CL_REP_CHANNEL_INFO>(0);

		string info = TextManager.GetStr("current channel") + ": " + pPacket.iCurrChannelNum.ToString() + '\n';

		for (int i = 0; i < pPacket.iChannelCnt; i++) {
			sChannelInfo pInfo = data.GetStructT<sChannelInfo>((Marshal.SizeOf(typeof(sP_FE2CL_REP_CHANNEL_INFO))) + i * (Marshal.SizeOf(typeof(sChannelInfo))));
			string szInfoText = pInfo.iChannelNum.ToString() + " " + TextManager.GetStr("channel cur user") + ": " + pInfo.iCurrentUserCnt.ToString() + '\n';
			info += szInfoText;
		}
		AddChatString(1, info);
	}

	#endregion Event Section

	cnQuickSlot QSlot;
	cnNanoWheel nanoWheel;
	priteLioNanocom nanoCom;
	/// <summary>
	/// Index of the selected tab; ResetTab sets it to 0.
	/// </summary>
	int SelectTab;
}
