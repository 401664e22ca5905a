/*
 * Runs the mission journal screen: an IMGUI window whose left pane details one mission and whose
 * right pane lists active or completed missions by category. Other systems reach it through
 * ReceiveEvent, which dispatches either to InitMode, which opens the screen in a given mode, or to
 * ReceivePacket, which handles server replies to task start, end and stop requests. InitMode loads
 * the lookup tables. SetActiveMode and SetActive then fetch and split the mission list, and
 * SetCurrentMission fills the cached strings, icons and reward data that OnGUI reads every frame.
 * Accept, complete and delete actions mark a request pending through Send, and the GUI stays
 * disabled until the matching reply arrives. EndMode or EndModeToTarget closes the screen and
 * restores the cursor lock saved when it opened.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class cnMissionJournal : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Its order matches the slots Awake fills in arrayCallFunc: 0 is InitMode and 1 is
	/// ReceivePacket, and Max equals the table length of 2.
	/// </summary>
	public enum FuncType
	{
		InitMode,
		ReceivePacket,
		Max
	}

	/// <summary>
	/// One row of the right-hand list, built by SortMission from a mission node: the resolved name,
	/// the summary text from its journal entry, and an icon from the journal NPC when the mission
	/// has one.
	/// </summary>
	private class MissionJournalElement
	{
		public UnityEngine.Texture pIcon;

		public UnityEngine.Texture pGuideIcon;

		public string MissionName;

		public string MissionDescription;

		public cnMissionNode mission;
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	/// <summary>
	/// GuideArray, NanoArray and NormalArray hold the rows of the tab last built by SetActive,
	/// split by mission type 1, 2 and 3. SortMission clears and refills all three together.
	/// </summary>
	private ArrayList GuideArray = new ArrayList();

	private ArrayList NanoArray = new ArrayList();

	private ArrayList NormalArray = new ArrayList();

	/// <summary>
	/// Nano data of the last type-2 mission loaded by SetCurrentMission. The delete-button check in
	/// DoWindowLeft reads its group.
	/// </summary>
	private NanoElement selMissionNanoElement;

	public UnityEngine.Texture SkillIconBack;

	/// <summary>
	/// While bSlideFlag is set, Update counts fSlideTime down and OnGUI spins and scales the window
	/// around the screen centre. Closing keys are ignored until the time runs below zero.
	/// </summary>
	private float fSlideTime;

	private bool bSlideFlag;

	/// <summary>
	/// Row count at the last completed-list sort. SortCompleteMissionArrayList returns early when
	/// the list it is given still has this many rows. One counter serves every list passed in.
	/// </summary>
	private int sortedCompleteMissionCount;

	/// <summary>
	/// Dispatch table for ReceiveEvent, indexed by the event's function number.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[2];

	public bool bAcceptMode;

	/// <summary>
	/// Category icons as DoWindowRight indexes them: the player's guide value minus one for the
	/// guide header, 4 when there is no guide value, 5 for nano and 6 for world missions.
	/// </summary>
	public UnityEngine.Texture[] pMissionIcon = new UnityEngine.Texture[7];

	/// <summary>
	/// Left-pane banners. DrawBanner indexes them by required guide minus one for guide missions,
	/// by 5 for nano and by 6 for other missions, and checks each index against this array's
	/// length.
	/// </summary>
	public UnityEngine.Texture[] GuideBannerTex = new UnityEngine.Texture[7];

	public UnityEngine.GUISkin pMenuSkin;

	public UnityEngine.GUISkin pMenuRSkin;

	/// <summary>
	/// The mission shown in the left pane; null shows the empty-box message. finalMission is the
	/// last task of that mission's chain, and its reward id picks currentReward.
	/// </summary>
	private MissionElement currentMission;

	private MissionElement finalMission;

	private RewardElement currentReward;

	private NpcTableElement MissionNpc;

	private NpcTableScript NpcTable;

	private MessageTableScript sysMessage;

	public UnityEngine.Texture TarosIcon;

	public UnityEngine.Texture FMIcon;

	public UnityEngine.Texture[] pRewardIcon = new UnityEngine.Texture[4];

	public UnityEngine.Texture[] pSelectRewadIcon = new UnityEngine.Texture[4];

	private UnityEngine.GameObject Nano;

	public UnityEngine.Camera cmNano;

	public UnityEngine.Texture[] SkillTexture = new UnityEngine.Texture[3];

	/// <summary>
	/// Per-tune texts for the three nano skills, filled together with SkillTexture in
	/// SetCurrentMission.
	/// </summary>
	private string[] SkillName = new string[3];

	private string[] SkillTypeName = new string[3];

	private string[] SkillDescription = new string[3];

	private string MissionNpcName;

	public UnityEngine.Texture NpcTexture;

	public UnityEngine.Texture NanoTexture;

	/// <summary>
	/// Display names for the two reward boxes, written by GetItemIcon through its ref parameter.
	/// bReward1 and bReward2 record which of the four slots in each box the player has ticked.
	/// </summary>
	private string[] RewardItemNames1 = new string[4];

	private string[] RewardItemNames2 = new string[4];

	private bool[] bReward1 = new bool[4];

	private bool[] bReward2 = new bool[4];

	/// <summary>
	/// Task number of the request in flight, set by Send. Most ReceivePacket cases ignore replies
	/// carrying another task number.
	/// </summary>
	private int iSendTaskID;

	/// <summary>
	/// Backdrop texture, loaded once by InitMode and reused on later openings.
	/// </summary>
	private UnityEngine.Texture backFillImage;

	/// <summary>
	/// One-shot flags, so each kind of lookup failure is logged only the first time it happens in
	/// this component's life. Nothing shown here clears them.
	/// </summary>
	private bool bLoggedStrOOR;

	private bool bLoggedBanner;

	private bool bLoggedDetail;

	private bool bLoggedReward;

	private string NanoName;

	private string NanoAttrib;

	private string NanoDescription;

	private UnityEngine.Transform pTarget;

	/// <summary>
	/// Current screen mode. It decides the left-pane layout, which texts SetCurrentMission loads,
	/// and which buttons appear.
	/// </summary>
	public eJournalMode CurrentMode;

	/// <summary>
	/// Design size of the whole journal. OnGUI centres it on screen, and its width places the two
	/// buttons at the right edge.
	/// </summary>
	public UnityEngine.Rect WindowRect = new UnityEngine.Rect(0f, 0f, 1036f, 654f);

	public UnityEngine.Rect LeftBox = new UnityEngine.Rect(16f, 30f, 565f, 612f);

	public UnityEngine.Rect RightBox = new UnityEngine.Rect(597f, 11f, 382f, 633f);

	public UnityEngine.Rect rectStatusLabel = new UnityEngine.Rect(10f, 252f, 180f, 20f);

	/// <summary>
	/// Positions of the three stat values on the comparison card drawn by DoInfo.
	/// </summary>
	private UnityEngine.Rect rectOneLabel = new UnityEngine.Rect(26f, 233f, 80f, 20f);

	private UnityEngine.Rect rectGroupLabel = new UnityEngine.Rect(115f, 233f, 80f, 20f);

	private UnityEngine.Rect rectDefenseLabel = new UnityEngine.Rect(204f, 233f, 80f, 20f);

	/// <summary>
	/// Lookup tables fetched by InitTables. A null missionTableScript is the marker that none of
	/// them have been fetched yet.
	/// </summary>
	private MissionTableScript missionTableScript;

	/// <summary>
	/// Cursor-lock state saved by InitMode and put back when the journal closes.
	/// </summary>
	private bool bCursor;

	/// <summary>
	/// Tab flags; exactly one is true after SetActiveMode. iSelectTab holds the same choice as 0
	/// for the active tab and 1 for the completed tab.
	/// </summary>
	private bool[] bActiveMode = new bool[2];

	private int iSelectTab;

	/// <summary>
	/// True while a task request waits for its reply. Update, OnGUI and ReceivePacket all read it.
	/// </summary>
	private bool bSendPacket;

	public string OwnName = "Journal";

	/// <summary>
	/// Expand states of the three completed-tab sections. SetActive sets all three back to true.
	/// </summary>
	private bool bGuideExpand = true;

	private bool bNanoExpand = true;

	private bool bNormalExpand = true;

	/// <summary>
	/// Scroll position shared by the left pane's text areas.
	/// </summary>
	private UnityEngine.Vector2 vSubScrollPos = UnityEngine.Vector2.zero;

	/// <summary>
	/// Description and TaskDescription are two texts that SetCurrentMission picks according to the
	/// mode. DoWindowLeft shows one or the other depending on the mode.
	/// </summary>
	private string Description;

	private string TaskDescription;

	private string MissionName;

	private string MissionDifficulty;

	/// <summary>
	/// Two strings returned by a (9, 2) lookup on the mission's NPC, joined with " - ", or a single
	/// space when the result contains "unknown".
	/// </summary>
	private string NpcADongName;

	/// <summary>
	/// Node of the mission reported by the (12, 17) event. It can differ from currentMission, which
	/// is only the mission the pane is showing.
	/// </summary>
	private cnMissionNode SelectMission;

	private cnOwnAvatarStatus ownStatus;

	public UnityEngine.Texture tarosIcon;

	public UnityEngine.Texture fmIcon;

	/// <summary>
	/// Offset added to the left-pane rectangles in the offer and completion layouts.
	/// </summary>
	public UnityEngine.Vector2 offerskipvec = new UnityEngine.Vector2(0f, 10f);

	/// <summary>
	/// Left-pane layout rectangles. Start overwrites these with fixed values, so values set in the
	/// inspector do not survive past Start.
	/// </summary>
	public UnityEngine.Rect rectactivedlg = new UnityEngine.Rect(0f, 0f, 565f, 612f);

	public UnityEngine.Rect rectactivebarrer = new UnityEngine.Rect(1f, 1f, 549f, 74f);

	public UnityEngine.Rect rectofferdlg = new UnityEngine.Rect(0f, 0f, 566f, 636f);

	public UnityEngine.Rect rectofferbarrer = new UnityEngine.Rect(1f, 10f, 549f, 74f);

	public UnityEngine.Rect rectenddlg = new UnityEngine.Rect(0f, 0f, 565f, 612f);

	public UnityEngine.Rect rectmissionbar = new UnityEngine.Rect(1f, 1f, 547f, 74f);

	public UnityEngine.Rect rectmissionname = new UnityEngine.Rect(36f, 12f, 317f, 47f);

	public UnityEngine.Rect rectmissionlavel = new UnityEngine.Rect(36f, 61f, 317f, 15f);

	public UnityEngine.Rect rectNpcBox = new UnityEngine.Rect(14f, 92f, 68f, 68f);

	public UnityEngine.Rect rectNpcicon = new UnityEngine.Rect(16f, 94f, 64f, 64f);

	public UnityEngine.Rect rectNpcName = new UnityEngine.Rect(90f, 96f, 300f, 20f);

	public UnityEngine.Rect rectNpcPos = new UnityEngine.Rect(90f, 112f, 300f, 20f);

	public UnityEngine.Rect rectmissionDet = new UnityEngine.Rect(90f, 145f, 300f, 20f);

	public UnityEngine.Rect rectmissionsub = new UnityEngine.Rect(50f, 164f, 475f, 100f);

	public UnityEngine.Rect rectrewards = new UnityEngine.Rect(13f, 288f, 300f, 20f);

	public UnityEngine.Rect rectrewardswin = new UnityEngine.Rect(12f, 315f, 577f, 245f);

	public UnityEngine.Rect rectrewarscrollbox = new UnityEngine.Rect(0f, 0f, 577f, 245f);

	public UnityEngine.Rect rectdelMissionBut = new UnityEngine.Rect(15f, 574f, 190f, 25f);

	public UnityEngine.Rect rectMakeCurBut = new UnityEngine.Rect(312f, 574f, 243f, 25f);

	public UnityEngine.Rect rectmynote = new UnityEngine.Rect(26f, 193f, 500f, 18f);

	public UnityEngine.Rect rectnotesub = new UnityEngine.Rect(26f, 208f, 500f, 100f);

	public UnityEngine.Rect rectendreward = new UnityEngine.Rect(13f, 337f, 300f, 20f);

	public UnityEngine.Rect rectendrewardwin = new UnityEngine.Rect(12f, 355f, 577f, 245f);

	public UnityEngine.Rect rectoffrewarwin = new UnityEngine.Rect(12f, 315f, 577f, 225f);

	/// <summary>
	/// The three items compared side by side in DoWindowPopUP: the reward, the equipped item and
	/// the backup item.
	/// </summary>
	private cnItemDisplayInfo rewardItem = new cnItemDisplayInfo();

	private cnItemDisplayInfo equipItem = new cnItemDisplayInfo();

	private cnItemDisplayInfo backupItem = new cnItemDisplayInfo();

	/// <summary>
	/// True while an item popup opened from the reward grid is showing. It disables the journal's
	/// controls and changes what Escape does.
	/// </summary>
	private bool bPopMenu;

	public UnityEngine.Rect ItemPopRect = new UnityEngine.Rect(0f, 0f, 310f, 448f);

	public UnityEngine.Rect ItemPopRectSmall = new UnityEngine.Rect(0f, 0f, 310f, 250f);

	public UnityEngine.Rect exitButtonRect = new UnityEngine.Rect(278f, 14f, 32f, 32f);

	public UnityEngine.Rect TitleRect = new UnityEngine.Rect(10f, 0f, 100f, 30f);

	public UnityEngine.Rect IconRect = new UnityEngine.Rect(17f, 29f, 64f, 64f);

	public UnityEngine.Rect NameRect = new UnityEngine.Rect(90f, 29f, 190f, 64f);

	public UnityEngine.Rect DescriptRect = new UnityEngine.Rect(10f, 60f, 290f, 100f);

	public UnityEngine.Rect InfoRect = new UnityEngine.Rect(10f, 200f, 290f, 197f);

	/// <summary>
	/// Pivot, angle and scale of the slide animation. Update writes them and OnGUI applies them.
	/// </summary>
	private UnityEngine.Vector2 SlidePivot;

	private float fAngle;

	private float fScale;

	/// <summary>
	/// Scroll offsets of the reward box and of the right-hand list. Update also moves pointScroll
	/// with the mouse wheel.
	/// </summary>
	private UnityEngine.Vector2 pointReward;

	private UnityEngine.Vector2 pointScroll;

	public UnityEngine.Texture CurrentMissionTex;

	public UnityEngine.Texture currectPointTex;

	public UnityEngine.Texture PopupBackTexture;

	public UnityEngine.Texture PopupSmallBack;

	public UnityEngine.Texture equipTexture;

	/// <summary>
	/// Number of closings, counted by FreeAssets to space out garbage collection.
	/// </summary>
	private int openCount;

	/// <summary>
	/// Names the object after OwnName and fills the dispatch table before any event can arrive. If
	/// ReceiveEvent ran before this, it would call null delegates.
	/// </summary>
	private void Awake()
	{
		((UnityEngine.Object)(object)((UnityEngine.Component)this).transform).name = OwnName;
		arrayCallFunc[0] = InitMode;
		arrayCallFunc[1] = ReceivePacket;
	}

	/// <summary>
	/// Resets the layout rectangles to fixed values, replacing field initialisers and inspector
	/// values. Several differ from their initialisers; for example, rectmissionlavel moves from y
	/// 61 to 58 and grows to 20 pixels high, and rectmynote moves from y 193 to 170.
	/// </summary>
	private void Start()
	{
		offerskipvec = new UnityEngine.Vector2((float)0, 10f);
		rectactivedlg = new UnityEngine.Rect(9f, 28f, 565f, 612f);
		rectactivebarrer = new UnityEngine.Rect(12f, 3f, 549f, 74f);
		rectofferdlg = new UnityEngine.Rect(8f, 11f, 566f, 636f);
		rectofferbarrer = new UnityEngine.Rect(13f, 18f, 549f, 74f);
		rectenddlg = new UnityEngine.Rect((float)0, (float)0, 565f, 612f);
		rectmissionbar = new UnityEngine.Rect(1f, 1f, 547f, 74f);
		rectmissionname = new UnityEngine.Rect(36f, 12f, 317f, 47f);
		rectmissionlavel = new UnityEngine.Rect(36f, 58f, 317f, 20f);
		rectNpcBox = new UnityEngine.Rect(14f, 92f, 68f, 68f);
		rectNpcicon = new UnityEngine.Rect(16f, 94f, 64f, 64f);
		rectNpcName = new UnityEngine.Rect(90f, 90f, 300f, 20f);
		rectNpcPos = new UnityEngine.Rect(90f, 108f, 300f, 20f);
		rectmissionDet = new UnityEngine.Rect(90f, 145f, 300f, 20f);
		rectmissionsub = new UnityEngine.Rect(50f, 164f, 475f, 100f);
		rectrewards = new UnityEngine.Rect(13f, 288f, 300f, 20f);
		rectrewardswin = new UnityEngine.Rect(12f, 315f, 577f, 245f);
		rectrewarscrollbox = new UnityEngine.Rect((float)0, (float)0, 577f, 245f);
		rectdelMissionBut = new UnityEngine.Rect(15f, 574f, 190f, 25f);
		rectMakeCurBut = new UnityEngine.Rect(312f, 574f, 243f, 25f);
		rectmynote = new UnityEngine.Rect(26f, 170f, 500f, 18f);
		rectnotesub = new UnityEngine.Rect(26f, 190f, 500f, 100f);
		rectendreward = new UnityEngine.Rect(13f, 315f, 300f, 20f);
		rectendrewardwin = new UnityEngine.Rect(12f, 340f, 577f, 245f);
		rectoffrewarwin = new UnityEngine.Rect(12f, 315f, 577f, 225f);
	}

	private void Update()
	{
		// bPopMenu is cleared once the shared popup list is empty, so a popup closed elsewhere
		// stops blocking the journal.
		if (PopupControll.popupList.Count <= 0)
		{
			bPopMenu = false;
		}
		// Escape or the journal key acts only when no request is pending, no slide is running and
		// no system message box is open.
		if ((ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Journal)) && !bSendPacket && !bSlideFlag && !cnSystemMessageManager.IsSysPopUp())
		{
			if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
			{
				// Escape first raises a (2, 24) event and goes on only when that event's iReturn
				// is 1. The journal key skips this check.
				CnEvent cnEvent = new CnEvent(2, 24);
				CnEvent.SendEvent(cnEvent);
				if (cnEvent.iReturn == 1)
				{
					// An open item popup is closed first; a second press then ends the mode.
					if (bPopMenu)
					{
						bPopMenu = false;
						PopupControll.HideAll();
					}
					else
					{
						EndMode();
					}
				}
			}
			else if (bPopMenu)
			{
				bPopMenu = false;
				PopupControll.HideAll();
			}
			else
			{
				EndMode();
			}
		}
		if (bSlideFlag)
		{
			fSlideTime -= UnityEngine.Time.deltaTime;
			if (fSlideTime < (float)0)
			{
				bSlideFlag = false;
			}
			// The angle turns twice per remaining second: with 0.25 s left it is 0.25 × 360 × 2 =
			// 180 degrees. The scale grows by 2 per second of elapsed time.
			fAngle = fSlideTime * 360f * 2f;
			fScale += UnityEngine.Time.deltaTime * 2f;
			// Screen.width / 2 is integer division before the float cast, so an odd width such as
			// 1365 gives a pivot x of 682.
			SlidePivot.x = (float)(UnityEngine.Screen.width / 2);
			SlidePivot.y = (float)(UnityEngine.Screen.height / 2);
		}
		// Wheel input is clamped to ±1 per frame and scaled by 75. A reading of +1 lowers
		// pointScroll.y by 75 pixels, and readings beyond ±1 move it no further.
		pointScroll.y -= UnityEngine.Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.MouseScrollWheel), -1f, 1f) * 75f;
	}

	/// <summary>
	/// Event entry point. ElementFuncNumber 0 runs InitMode and 1 runs ReceivePacket. Any other
	/// value falls outside the two-slot table and throws.
	/// </summary>
	public void ReceiveEvent(CnEvent myEvent)
	{
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	/// <summary>
	/// Switches tabs. It clears both flags, sets one, records the choice in iSelectTab, and
	/// rebuilds the lists through SetActive(false). That call returns early when CurrentMode
	/// already matches the tab.
	/// </summary>
	private void SetActiveMode(int idx)
	{
		for (int i = 0; i < 2; i++)
		{
			bActiveMode[i] = false;
		}
		bActiveMode[idx] = true;
		iSelectTab = idx;
		SetActive(false);
	}

	public void ReceivePacket(CnEvent myEvent)
	{
		// Slot 0 holds the raw packet. Each case reads the payload struct that matches its packet
		// type.
		csSocketData csSocketData2 = (csSocketData)myEvent[0];
		switch (csSocketData2.GetPacketType())
		{
		// Task start success. Only a reply for the task this screen requested clears the pending
		// state and closes toward the target.
		case 822083612u:
			if (csSocketData2.GetStructT<sP_FE2CL_REP_PC_TASK_START_SUCC>(0).iTaskNum == iSendTaskID)
			{
				Send(false, 0);
				EndModeToTarget();
			}
			break;
		// Task start failure, while a request is pending, shows system message 158 and passes
		// "EndModeToTarget" as the method to run when the box is dismissed. bSendPacket stays set,
		// so the GUI stays disabled until then.
		case 822083613u:
			if (csSocketData2.GetStructT<sP_FE2CL_REP_PC_TASK_START_FAIL>(0).iTaskNum == iSendTaskID && bSendPacket)
			{
				cnSystemMessageManager.SendSystemMessageBox(((UnityEngine.Component)this).gameObject, 158, "EndModeToTarget");
			}
			break;
		// Task end success mirrors the start-success case: the pending state is cleared and the
		// screen closes.
		case 822083614u:
			if (csSocketData2.GetStructT<sP_FE2CL_REP_PC_TASK_END_SUCC>(0).iTaskNum == iSendTaskID)
			{
				Send(false, 0);
				EndModeToTarget();
			}
			break;
		// Task end failure closes at once, but only while a request is pending. It does not clear
		// bSendPacket first.
		case 822083615u:
			if (csSocketData2.GetStructT<sP_FE2CL_REP_PC_TASK_END_FAIL>(0).iTaskNum == iSendTaskID && bSendPacket)
			{
				EndModeToTarget();
			}
			break;
		// Task stop success does not compare against iSendTaskID. If the stopped task is the one
		// on display, the pane falls back to the default mission; otherwise only SelectMission is
		// refreshed.
		case 822083629u:
		{
			Send(false, 0);
			CurrentMode = eJournalMode.eJM_ActiveMission;
			sP_FE2CL_REP_PC_TASK_STOP_SUCC sP_FE2CL_REP_PC_TASK_STOP_SUCC2 = csSocketData2.GetStructT<sP_FE2CL_REP_PC_TASK_STOP_SUCC>(0);
			if (currentMission.m_iHTaskID == sP_FE2CL_REP_PC_TASK_STOP_SUCC2.iTaskNum)
			{
				SetCurrentMission(null);
			}
			else
			{
				GetSelectMission();
			}
			// SetActiveMode(0) returns early here because CurrentMode was just set to active mode,
			// so the forced SetActive(true) is the call that rebuilds the lists. It also resets
			// the pane to the default mission through SetCurrentMission(null).
			SetActiveMode(0);
			SetActive(true);
			break;
		}
		// Task stop failure logs only when a request was pending, then clears the pending state
		// either way.
		case 822083630u:
			if (bSendPacket)
			{
				Logger.Log("task stop fail");
			}
			Send(false, 0);
			break;
		}
	}

	/// <summary>
	/// Fetches the mission, NPC and message tables through three (1, 0) events. Each reply replaces
	/// slot 0 with the table, which is then cast. The null check on missionTableScript turns later
	/// calls into no-ops.
	/// </summary>
	private void InitTables()
	{
		if (missionTableScript == null)
		{
			CnEvent cnEvent = new CnEvent(1, 0);
			cnEvent[0] = 7;
			CnEvent.SendEvent(cnEvent);
			missionTableScript = (MissionTableScript)cnEvent[0];
			cnEvent = new CnEvent(1, 0);
			cnEvent[0] = 10;
			CnEvent.SendEvent(cnEvent);
			NpcTable = (NpcTableScript)cnEvent[0];
			cnEvent = new CnEvent(1, 0);
			cnEvent[0] = 6;
			CnEvent.SendEvent(cnEvent);
			sysMessage = (MessageTableScript)cnEvent[0];
		}
	}

	/// <summary>
	/// Opens the journal. myEvent[0] is the mode, myEvent[1] the mission to show (null picks a
	/// default) and the optional myEvent[2] the transform to return to on close.
	/// </summary>
	private void InitMode(CnEvent myEvent)
	{
		UnityEngine.Transform player = UserContainer.GetPlayer();
		// The player's status supplies the guide value used for the guide-section icon in
		// DoWindowRight.
		ownStatus = ((UnityEngine.Component)player).GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		if (backFillImage == null)
		{
			backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(UnityEngine.Texture), true, false, true) as UnityEngine.Texture;
		}
		// The current cursor lock is stored before unlocking, so EndMode and EndModeToTarget can
		// restore it.
		bCursor = UnityEngine.Screen.lockCursor;
		UnityEngine.Screen.lockCursor = false;
		InitTables();
		// Reward ticks from the previous opening are cleared, so a new reward screen starts with
		// no choices.
		for (int i = 0; i < 4; i++)
		{
			bReward1[i] = false;
			bReward2[i] = false;
		}
		bPopMenu = false;
		// Clears any pending request left over from a previous opening. pTarget is reset, so a
		// missing myEvent[2] means no target.
		Send(false, 0);
		pTarget = null;
		InitTables();
		CurrentMode = (eJournalMode)myEvent[0];
		// SetCurrentMission runs after the mode is read, because the mode decides which
		// description texts it loads.
		SetCurrentMission((MissionElement)myEvent[1]);
		if (myEvent.GetCount() > 2)
		{
			pTarget = (UnityEngine.Transform)myEvent[2];
		}
		// Completed mode opens the completed tab. SetActiveMode's unforced call sees the mode
		// already matching the tab and returns, so the forced SetActive(true) below builds the
		// lists. In completed mode it shows the first completed mission; in active mode it resets
		// the pane to the default mission.
		if (CurrentMode == eJournalMode.eJM_CompletedMission)
		{
			SetActiveMode(1);
		}
		else
		{
			SetActiveMode(0);
		}
		SetActive(true);
	}

	/// <summary>
	/// Counts closings and runs the loader's collection on every fifth one: calls 5, 10, 15 and so
	/// on. The log line is written on every call.
	/// </summary>
	public void FreeAssets()
	{
		openCount++;
		if (openCount % 5 == 0)
		{
			DongLoader.GabageCollect();
		}
		Logger.Log("cnMissionJournal Gabage Collect");
	}

	/// <summary>
	/// Picks a mission when none was given. It takes the node reported by the (12, 17) event if
	/// there is one, otherwise the last node of the (12, 0) list. An empty list leaves
	/// currentMission null.
	/// </summary>
	private void SetDefaultMission()
	{
		CnEvent cnEvent = new CnEvent(12, 17);
		CnEvent.SendEvent(cnEvent);
		if (cnEvent[0] != null)
		{
			SelectMission = (cnMissionNode)cnEvent[0];
			currentMission = SelectMission.GetMe();
			cnMissionNode mission = SelectMission;
			if (mission == null)
			{
				Logger.LogError("can not found mission" + currentMission.m_iHMissionID);
				return;
			}
			// The reward comes from the chain's final task, not the displayed task. With
			// LevelExpansion in use it indexes by m_iKorSuccRewardID, otherwise by m_iSUReward. An
			// index outside the reward table is logged and leaves currentReward unchanged.
			finalMission = mission.GetFinalTask().GetMe();
			if (localized.LevelExpansion == eLevelExpansion.Use)
			{
				if (finalMission.m_iKorSuccRewardID >= 0 && finalMission.m_iKorSuccRewardID < missionTableScript.m_pRewardData.Length)
				{
					currentReward = missionTableScript.m_pRewardData[finalMission.m_iKorSuccRewardID];
				}
				else
				{
					Logger.LogError("JOURNAL_reward_OOR_kor_mid=" + currentMission.m_iHMissionID + "_idx=" + finalMission.m_iKorSuccRewardID + "_cnt=" + missionTableScript.m_pRewardData.Length);
				}
			}
			else if (finalMission.m_iSUReward >= 0 && finalMission.m_iSUReward < missionTableScript.m_pRewardData.Length)
			{
				currentReward = missionTableScript.m_pRewardData[finalMission.m_iSUReward];
			}
			else
			{
				Logger.LogError("JOURNAL_reward_OOR_su_mid=" + currentMission.m_iHMissionID + "_idx=" + finalMission.m_iSUReward + "_cnt=" + missionTableScript.m_pRewardData.Length);
			}
		}
		else
		{
			Logger.Log("default mission set#2");
			cnEvent = new CnEvent(12, 0);
			CnEvent.SendEvent(cnEvent);
			ArrayList arrayList = (ArrayList)cnEvent[0];
			if (arrayList.Count <= 0)
			{
				return;
			}
			// Takes the last node of the list, then looks its mission id up again through (12, 16)
			// to reach the chain's final task.
			currentMission = ((cnMissionNode)arrayList[arrayList.Count - 1]).GetMe();
			cnEvent = new CnEvent(12, 16);
			cnEvent[0] = currentMission.m_iHMissionID;
			CnEvent.SendEvent(cnEvent);
			cnMissionNode cnMissionNode2 = (cnMissionNode)cnEvent[0];
			if (cnMissionNode2 == null)
			{
				Logger.LogError("can not found mission" + currentMission.m_iHMissionID);
				return;
			}
			finalMission = cnMissionNode2.GetFinalTask().GetMe();
			if (localized.LevelExpansion == eLevelExpansion.Use)
			{
				if (finalMission.m_iKorSuccRewardID >= 0 && finalMission.m_iKorSuccRewardID < missionTableScript.m_pRewardData.Length)
				{
					currentReward = missionTableScript.m_pRewardData[finalMission.m_iKorSuccRewardID];
				}
				else
				{
					Logger.LogError("JOURNAL_reward_OOR_kor_mid=" + currentMission.m_iHMissionID + "_idx=" + finalMission.m_iKorSuccRewardID + "_cnt=" + missionTableScript.m_pRewardData.Length);
				}
			}
			else if (finalMission.m_iSUReward >= 0 && finalMission.m_iSUReward < missionTableScript.m_pRewardData.Length)
			{
				currentReward = missionTableScript.m_pRewardData[finalMission.m_iSUReward];
			}
			else
			{
				Logger.LogError("JOURNAL_reward_OOR_su_mid=" + currentMission.m_iHMissionID + "_idx=" + finalMission.m_iSUReward + "_cnt=" + missionTableScript.m_pRewardData.Length);
			}
		}
	}

	/// <summary>
	/// Refreshes SelectMission from the (12, 17) event; a null reply clears it.
	/// </summary>
	private void GetSelectMission()
	{
		CnEvent cnEvent = new CnEvent(12, 17);
		CnEvent.SendEvent(cnEvent);
		if (cnEvent[0] != null)
		{
			SelectMission = (cnMissionNode)cnEvent[0];
		}
		else
		{
			SelectMission = null;
		}
	}

	/// <summary>
	/// Loads everything the left pane shows for one mission: name and difficulty strings,
	/// descriptions chosen by mode, the NPC icon and name, reward icons and, for nano missions, the
	/// nano model and skills. Passing null hands the choice to SetDefaultMission.
	/// </summary>
	private void SetCurrentMission(MissionElement me)
	{
		CnEvent cnEvent = new CnEvent(12, 17);
		CnEvent.SendEvent(cnEvent);
		if (cnEvent[0] != null)
		{
			SelectMission = (cnMissionNode)cnEvent[0];
		}
		else
		{
			SelectMission = null;
		}
		// Mission, reward and descriptions are reset before loading, so a failed lookup below
		// leaves blanks instead of the previous mission's values.
		currentMission = null;
		currentReward = null;
		Description = "";
		TaskDescription = "";
		if (me != null)
		{
			currentMission = me;
			cnEvent = new CnEvent(12, 16);
			cnEvent[0] = currentMission.m_iHMissionID;
			CnEvent.SendEvent(cnEvent);
			cnMissionNode cnMissionNode2 = (cnMissionNode)cnEvent[0];
			// The node is found by mission id. Without it, no final task or reward is known, and
			// only an error is logged.
			if (cnMissionNode2 != null)
			{
				finalMission = cnMissionNode2.GetFinalTask().GetMe();
				if (localized.LevelExpansion == eLevelExpansion.Use)
				{
					if (finalMission.m_iKorSuccRewardID >= 0 && finalMission.m_iKorSuccRewardID < missionTableScript.m_pRewardData.Length)
					{
						currentReward = missionTableScript.m_pRewardData[finalMission.m_iKorSuccRewardID];
					}
					else
					{
						Logger.LogError("JOURNAL_reward_OOR_kor_mid=" + currentMission.m_iHMissionID + "_idx=" + finalMission.m_iKorSuccRewardID + "_cnt=" + missionTableScript.m_pRewardData.Length);
					}
				}
				else if (finalMission.m_iSUReward >= 0 && finalMission.m_iSUReward < missionTableScript.m_pRewardData.Length)
				{
					currentReward = missionTableScript.m_pRewardData[finalMission.m_iSUReward];
				}
				else
				{
					Logger.LogError("JOURNAL_reward_OOR_su_mid=" + currentMission.m_iHMissionID + "_idx=" + finalMission.m_iSUReward + "_cnt=" + missionTableScript.m_pRewardData.Length);
				}
			}
			else
			{
				Logger.LogError("can not found mission" + currentMission.m_iHMissionID);
			}
		}
		else
		{
			SetDefaultMission();
		}
		NpcTexture = null;
		MissionNpcName = "";
		NanoTexture = null;
		NanoName = "";
		NanoDescription = "";
		if (currentMission != null)
		{
			// Mission types 1, 2 and 3 each pick a string from the system message table as the
			// name prefix.
			switch (currentMission.m_iHMissionType)
			{
			case 1:
				MissionName = sysMessage.m_pMessageData[6].m_szString;
				break;
			case 2:
				MissionName = sysMessage.m_pMessageData[7].m_szString;
				break;
			case 3:
				MissionName = sysMessage.m_pMessageData[8].m_szString;
				break;
			}
			// Difficulty reads the localized "Level", a space and the minimum level for the active
			// level scheme, then a word chosen by difficulty type 0 to 2. Level 12 with type 1
			// gives "Level 12 " followed by message 14.
			if (localized.LevelExpansion == eLevelExpansion.Use)
			{
				MissionDifficulty = TextManager.GetStr("Level") + " " + currentMission.m_iKorStReqLvlMin;
			}
			else
			{
				MissionDifficulty = TextManager.GetStr("Level") + " " + currentMission.m_iCTRReqLvMin;
			}
			switch (currentMission.m_iHDifficultyType)
			{
			case 0:
				MissionDifficulty = MissionDifficulty + " " + sysMessage.m_pMessageData[13].m_szString;
				break;
			case 1:
				MissionDifficulty = MissionDifficulty + " " + sysMessage.m_pMessageData[14].m_szString;
				break;
			case 2:
				MissionDifficulty = MissionDifficulty + " " + sysMessage.m_pMessageData[15].m_szString;
				break;
			}
			// Lookups that index tables directly share one try block. A failure logs the ids, mode
			// and table sizes, and keeps whatever strings were set before it.
			try
			{
				// The name becomes the prefix, " : " and the decorated mission name, for example
				// "<prefix> : <name>".
				MissionName = MissionName + " : " + RepeatMissionStyle.Decorate(GetMissionObjStr(currentMission.m_iHMissionName), currentMission.m_iRepeatflag);
				if (currentMission.m_iHJournalNPCID > 0)
				{
					NpcTableElement npcTableElement = NpcTable.m_pNpcData[currentMission.m_iHJournalNPCID];
					NpcTexture = GetNpcIconTexture(NpcTable.m_pNpcIconData[npcTableElement.m_iIcon1]);
					MissionNpcName = NpcTable.m_pNpcStringData[npcTableElement.m_iNpcName].m_strName;
				}
				// Offer and active modes start from the start message; reward and completed modes
				// start from the success message. An empty result, whether out of range or blank,
				// falls back to the current-objective text.
				string missionObjStr = GetMissionObjStr((CurrentMode != eJournalMode.eJM_Reward && CurrentMode != eJournalMode.eJM_CompletedMission) ? currentMission.m_iSTMessageTextID : currentMission.m_iSUMessagetextID);
				if (missionObjStr == "")
				{
					missionObjStr = GetMissionObjStr(currentMission.m_iHCurrentObjective);
				}
				Description = missionObjStr;
				TaskDescription = missionObjStr;
				// A positive journal id replaces both texts with journal entries. Completed mode
				// uses the detailed and short completion summaries. Reward mode uses the detailed
				// completion summary and the detailed task text. Offer mode uses the detailed
				// mission description for both. Active mode uses the detailed description and the
				// detailed task text.
				if (currentMission.m_iSTJournalIDAdd > 0)
				{
					JournalElement journalElement = missionTableScript.m_pJournalData[currentMission.m_iSTJournalIDAdd];
					if (CurrentMode == eJournalMode.eJM_CompletedMission)
					{
						Description = GetMissionObjStr(journalElement.m_iDetaileMissionCompleteSummary);
						TaskDescription = GetMissionObjStr(journalElement.m_iMissionCompleteSummary);
					}
					else
					{
						if (CurrentMode == eJournalMode.eJM_Reward)
						{
							Description = GetMissionObjStr(journalElement.m_iDetaileMissionCompleteSummary);
						}
						else
						{
							Description = GetMissionObjStr(journalElement.m_iDetaileMissionDesc);
						}
						if (CurrentMode == eJournalMode.eJM_Allow)
						{
							TaskDescription = GetMissionObjStr(journalElement.m_iDetaileMissionDesc);
						}
						else
						{
							TaskDescription = GetMissionObjStr(journalElement.m_iDetailedTaskDesc);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Logger.LogError("JOURNAL_SCM_fail_mid=" + currentMission.m_iHMissionID + "_nameIdx=" + currentMission.m_iHMissionName + "_jrnlID=" + currentMission.m_iSTJournalIDAdd + "_jrnlNPC=" + currentMission.m_iHJournalNPCID + "_mode=" + (int)CurrentMode + "_strCnt=" + missionTableScript.m_pMissionStringData.Length + "_jrnlCnt=" + missionTableScript.m_pJournalData.Length + "_npcCnt=" + NpcTable.m_pNpcData.Length + "_ex=" + ex.GetType().Name);
			}
			// The second NPC line uses the first child task's NPC when its id is positive,
			// otherwise the journal NPC. The (9, 2) reply fills slots 0 and 1, which are joined as
			// "a - b".
			cnEvent = new CnEvent(12, 16);
			cnEvent[0] = currentMission.m_iHMissionID;
			CnEvent.SendEvent(cnEvent);
			cnMissionNode cnMissionNode3 = (cnMissionNode)cnEvent[0];
			if (cnMissionNode3 != null)
			{
				cnMissionNode childByIndex = cnMissionNode3.GetChildByIndex(0);
				cnEvent = new CnEvent(9, 2);
				if (childByIndex.GetMe().m_iHNPCID > 0)
				{
					cnEvent[0] = childByIndex.GetMe().m_iHNPCID;
				}
				else
				{
					cnEvent[0] = currentMission.m_iHJournalNPCID;
				}
				CnEvent.SendEvent(cnEvent);
				NpcADongName = (string)cnEvent[0];
				NpcADongName = NpcADongName + " - " + (string)cnEvent[1];
				// A result containing "unknown" becomes a single space, so the label shows blank.
				if (NpcADongName.Contains("unknown"))
				{
					NpcADongName = " ";
				}
			}
		}
		// Without a reward nothing further is loaded, including the nano data for nano missions.
		if (currentReward == null)
		{
			return;
		}
		// Each of the four slots is filled for both boxes. If a slot throws, both of its icons
		// become null and the later slots are still tried.
		for (int i = 0; i < 4; i++)
		{
			try
			{
				pRewardIcon[i] = GetItemIcon(currentReward.m_iMissionRewarItemType[i], currentReward.m_iMissionRewardItemID[i], ref RewardItemNames1[i]);
				pSelectRewadIcon[i] = GetItemIcon(currentReward.m_iMissionRewardItemType2[i], currentReward.m_iMissionRewardItemID2[i], ref RewardItemNames2[i]);
			}
			catch (System.Exception ex2)
			{
				pRewardIcon[i] = null;
				pSelectRewadIcon[i] = null;
				if (!bLoggedReward)
				{
					bLoggedReward = true;
					Logger.LogError("JOURNAL_rewicon_fail_i=" + i + "_type=" + currentReward.m_iMissionRewarItemType[i] + "_id=" + currentReward.m_iMissionRewardItemID[i] + "_type2=" + currentReward.m_iMissionRewardItemType2[i] + "_id2=" + currentReward.m_iMissionRewardItemID2[i] + "_ex=" + ex2.GetType().Name);
				}
			}
		}
		// Nano missions (type 2) also load the nano that DoWindowLeft shows in place of rewards,
		// using the nano and skill tables.
		if (currentMission.m_iHMissionType == 2)
		{
			CnEvent cnEvent2 = new CnEvent(1, 0);
			cnEvent2[0] = 9;
			CnEvent.SendEvent(cnEvent2);
			NanoTableScript nanoTableScript = (NanoTableScript)cnEvent2[0];
			cnEvent2 = new CnEvent(1, 0);
			cnEvent2[0] = 12;
			CnEvent.SendEvent(cnEvent2);
			SkillTableScript skillTableScript = (SkillTableScript)cnEvent2[0];
			NanoElement nanoElement = nanoTableScript.m_pNanoData[currentMission.m_iSTNanoID];
			selMissionNanoElement = nanoElement;
			string text = "";
			NanoTexture = GetItemIcon(19, currentMission.m_iSTNanoID, ref text);
			sNanoInfo pData = default(sNanoInfo);
			pData.iNanoID = currentMission.m_iSTNanoID;
			// The preview object is created once and reused; later calls only give it a new nano
			// type.
			if (Nano == null)
			{
				Nano = new UnityEngine.GameObject("ownNano");
				Nano.AddComponent(typeof(NanoAnimation));
				Nano.AddComponent(typeof(NanoMoveControllerClone));
			}
			NanoAnimation nanoAnimation = Nano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
			(Nano.GetComponent(typeof(NanoMoveControllerClone)) as NanoMoveControllerClone).SetType(pData);
			// The model is parked at z = -3000 in its stand pose, and cmNano frames it at distance
			// 0.8 and height 0.3.
			Nano.transform.position = new UnityEngine.Vector3(0f, 0f, -3000f);
			nanoAnimation.SetStandMotion();
			cnSimpleCharRenderCamera cnSimpleCharRenderCamera2 = ((UnityEngine.Component)cmNano).GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
			((UnityEngine.Component)cmNano).gameObject.active = true;
			cnSimpleCharRenderCamera2.Distance = 0.8f;
			cnSimpleCharRenderCamera2.fHeight = 0.3f;
			cnSimpleCharRenderCamera2.SetAvatar(Nano.transform);
			((UnityEngine.Behaviour)cmNano).enabled = false;
			text.Split('/');
			NanoName = nanoTableScript.m_pNanoStringData[nanoElement.m_iNanoName].m_strName;
			NanoAttrib = nanoTableScript.m_pNanoStringData[nanoElement.m_iNanoName].m_strComment1;
			NanoDescription = nanoTableScript.m_pNanoStringData[nanoElement.m_iNanoName].m_strComment;
			NanoTexture = AvatarUtil.GetIconTexture(nanoTableScript.m_pNanoIconData[nanoElement.m_iIcon1]);
			// Each of the three tunes leads to a skill entry, which gives the icon, and to tune
			// strings, which give the name, type line and description.
			for (int j = 0; j < 3; j++)
			{
				NanoTuneElement nanoTuneElement = nanoTableScript.m_pNanoTuneData[nanoElement.m_iTune[j]];
				SkillElement skillElement = skillTableScript.m_pSkillData[nanoTuneElement.m_iSkillID];
				SkillTexture[j] = AvatarUtil.GetIconTexture(skillTableScript.m_pSkillIconData[skillElement.m_iIcon]);
				SkillName[j] = nanoTableScript.m_pNanoTuneStringData[nanoTuneElement.m_iTuneName].m_strName;
				SkillTypeName[j] = nanoTableScript.m_pNanoTuneStringData[nanoTuneElement.m_iTuneName].m_strComment1;
				SkillDescription[j] = nanoTableScript.m_pNanoTuneStringData[nanoTuneElement.m_iTuneName].m_strComment;
			}
		}
	}

	/// <summary>
	/// Resolves an item reference to an icon and writes a display name through the ref parameter.
	/// An id of 0 or less returns null and leaves the name untouched. Entries come from (1, 1)
	/// events that take a table, a kind and an index: kind 0 is cast to item data and kind 1 to
	/// strings. The final icon lookup uses kind 2 or 3.
	/// </summary>
	private UnityEngine.Texture GetItemIcon(int iType, int iID, ref string name)
	{
		if (iID <= 0)
		{
			return null;
		}
		CnEvent cnEvent;
		StringTableElement stringTableElement;
		int iconTable;
		int iconKind;
		int iconIndex;
		// Types 0 to 6 and type 10 map to per-type tables and get a name of the form "Name\nLevel
		// N"; type 0, for example, reads table 25.
		if (iType <= 6 || iType == 10)
		{
			int arTable = 0;
			switch (iType)
			{
			case 0:
				arTable = 25;
				break;
			case 1:
				arTable = 23;
				break;
			case 2:
				arTable = 22;
				break;
			case 3:
				arTable = 24;
				break;
			case 4:
				arTable = 20;
				break;
			case 5:
				arTable = 19;
				break;
			case 6:
				arTable = 17;
				break;
			case 10:
				arTable = 26;
				break;
			}
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, arTable, 0, iID);
			ItemElement itemElement = (ItemElement)cnEvent[0];
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, arTable, 1, itemElement.m_iItemName);
			stringTableElement = (StringTableElement)cnEvent[0];
			// The "\n" separates the name from the level, and the reward grid shows the two parts
			// on separate labels.
			name = stringTableElement.m_strName + "\n" + TextManager.GetStr("Level") + " " + itemElement.m_iMinReqLev;
			iconTable = arTable;
			iconKind = 2;
			iconIndex = itemElement.m_iIcon;
		}
		else if (iType == 8)
		{
			cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 29;
			cnEvent[1] = 0;
			cnEvent[2] = iID;
			CnEvent.SendEvent(cnEvent);
			QuestItemElement questItemElement = (QuestItemElement)cnEvent[0];
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, 29, 1, questItemElement.m_iItemName);
			stringTableElement = (StringTableElement)cnEvent[0];
			name = stringTableElement.m_strName + "\n";
			return null;
		}
		else if (iType == 9)
		{
			cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 28;
			cnEvent[1] = 0;
			cnEvent[2] = iID;
			CnEvent.SendEvent(cnEvent);
			ChestItemElement chestItemElement = (ChestItemElement)cnEvent[0];
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, 28, 1, chestItemElement.m_iItemName);
			stringTableElement = (StringTableElement)cnEvent[0];
			name = stringTableElement.m_strName + "\n";
			iconTable = 28;
			iconKind = 2;
			iconIndex = chestItemElement.m_iIcon;
		}
		else if (iType == 19)
		{
			cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 9;
			cnEvent[1] = 0;
			cnEvent[2] = iID;
			CnEvent.SendEvent(cnEvent);
			NanoElement nanoElement = (NanoElement)cnEvent[0];
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, 9, 1, nanoElement.m_iNanoName);
			stringTableElement = (StringTableElement)cnEvent[0];
			name = stringTableElement.m_strName;
			name = name + "/" + stringTableElement.m_strComment + ":" + stringTableElement.m_strComment1;
			iconTable = 9;
			iconKind = 3;
			iconIndex = nanoElement.m_iIcon1;
		}
		else if (iType == 30)
		{
			cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 10;
			cnEvent[1] = 0;
			cnEvent[2] = iID;
			CnEvent.SendEvent(cnEvent);
			NpcTableElement npcTableElement = (NpcTableElement)cnEvent[0];
			iconTable = 10;
			iconKind = 3;
			iconIndex = npcTableElement.m_iIcon1;
		}
		else
		{
			cnEvent = new CnEvent(1, 1);
			cnEvent[0] = 27;
			cnEvent[1] = 0;
			cnEvent[2] = iID;
			CnEvent.SendEvent(cnEvent);
			GeneralItemElement generalItemElement = (GeneralItemElement)cnEvent[0];
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, 27, 1, generalItemElement.m_iItemName);
			stringTableElement = (StringTableElement)cnEvent[0];
			name = stringTableElement.m_strName + "\n";
			iconTable = 27;
			iconKind = 2;
			iconIndex = generalItemElement.m_iIcon;
		}
		cnEvent = new CnEvent(1, 1);
		cnEvent[0] = iconTable;
		cnEvent[1] = iconKind;
		cnEvent[2] = iconIndex;
		CnEvent.SendEvent(cnEvent);
		IconElement iconElement = (IconElement)cnEvent[0];
		// A missing icon entry returns null.
		if (iconElement != null)
		{
			return AvatarUtil.GetIconTexture(iconElement);
		}
		return null;
	}

	/// <summary>
	/// Closes the journal unless the tutorial locks mode changes. With a target it goes through
	/// EndModeToTarget; without one it restores the cursor and sends the (2, 1) event. FreeAssets
	/// runs on both paths, but not while locked.
	/// </summary>
	private void EndMode()
	{
		if (!cntutorialscript.IsLock(cntutorialscript.eLock.ModeChange))
		{
			if ((bool)pTarget)
			{
				EndModeToTarget();
			}
			else
			{
				UnityEngine.Screen.lockCursor = bCursor;
				CnEvent.SendEvent(new CnEvent(2, 1));
			}
			FreeAssets();
		}
	}

	/// <summary>
	/// Closes toward pTarget by sending a (2, 0) event carrying 10, then a (2, 3, 0) event carrying
	/// the target and false. Without a target it ends the same way EndMode does. ReceivePacket
	/// calls this directly on task replies, which bypasses FreeAssets.
	/// </summary>
	private void EndModeToTarget()
	{
		if (!cntutorialscript.IsLock(cntutorialscript.eLock.ModeChange))
		{
			UnityEngine.Screen.lockCursor = bCursor;
			if ((bool)pTarget)
			{
				CnEvent obj = new CnEvent(2, 0)
				{
					[0] = 10
				};
				CnEvent.SendEvent(obj);
				CnEvent.SendEvent(new CnEvent(2, 3, 0)
				{
					[0] = pTarget,
					[1] = false
				});
			}
			else
			{
				UnityEngine.Screen.lockCursor = bCursor;
				CnEvent.SendEvent(new CnEvent(2, 1));
			}
		}
	}

	private void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		UnityEngine.GUI.skin = pMenuSkin;
		UnityEngine.GUI.depth = 6;
		// The backdrop is a 1920×1440 area centred on the screen. On a 1280×720 screen it starts
		// at (-320, -360), and the integer division happens before the float cast.
		UnityEngine.Rect position = new UnityEngine.Rect((float)((UnityEngine.Screen.width - 1920) / 2), (float)((UnityEngine.Screen.height - 1440) / 2), 1920f, 1440f);
		if ((bool)backFillImage)
		{
			UnityEngine.GUI.DrawTexture(position, backFillImage, UnityEngine.ScaleMode.ScaleToFit);
		}
		// Controls are disabled while a system box is open, a request is pending, the slide is
		// running or help is shown.
		if (cnSystemMessageManager.IsSysPopUp() || bSendPacket || bSlideFlag || GameFrame.bHelp)
		{
			UnityEngine.GUI.enabled = false;
		}
		else
		{
			UnityEngine.GUI.enabled = true;
		}
		UnityEngine.Rect windowRect = WindowRect;
		// The window is centred by its design size: 1036×654 on a 1920×1080 screen gives (442,
		// 213).
		windowRect.x = (UnityEngine.Screen.width - WindowRect.width) / 2f;
		windowRect.y = (UnityEngine.Screen.height - WindowRect.height) / 2f;
		// Offer and completion modes draw an untitled box, because the left pane draws its own
		// heading.
		if (CurrentMode == eJournalMode.eJM_Allow || CurrentMode == eJournalMode.eJM_Reward)
		{
			UnityEngine.GUI.Box(windowRect, "");
		}
		else
		{
			UnityEngine.GUI.Box(windowRect, TextManager.GetStr("Mission Journal"));
		}
		if (bSlideFlag)
		{
			// Scale and rotation apply to everything drawn afterwards, including both panes.
			UnityEngine.GUIUtility.ScaleAroundPivot(new UnityEngine.Vector2(fScale, fScale), SlidePivot);
			UnityEngine.GUIUtility.RotateAroundPivot(fAngle, SlidePivot);
		}
		UnityEngine.GUI.BeginGroup(windowRect);
		// An open item popup disables both panes but not the window box.
		if (bPopMenu)
		{
			UnityEngine.GUI.enabled = false;
		}
		// An exception from either pane is logged with the mode and the mission id (-1 when there
		// is no mission) instead of leaving OnGUI.
		try
		{
			DoWindowLeft();
			DoWindowRight();
		}
		catch (System.Exception ex)
		{
			Logger.LogError("JOURNAL_OnGUI_fail_mode=" + (int)CurrentMode + "_mid=" + ((currentMission != null) ? currentMission.m_iHMissionID : (-1)) + "_ex=" + ex.GetType().Name);
		}
		// enabled is reset before the group ends, so later GUI code sees only the popup and
		// pending-request state.
		if (cnSystemMessageManager.IsSysPopUp() || bSendPacket)
		{
			UnityEngine.GUI.enabled = false;
		}
		else
		{
			UnityEngine.GUI.enabled = true;
		}
		UnityEngine.GUI.EndGroup();
	}

	/// <summary>
	/// Checks box-1 ticks against the allowance. A choice count of 0 passes at once; otherwise the
	/// number of ticked slots among the four must not exceed it. With an allowance of 1, one tick
	/// passes and two fail.
	/// </summary>
	private bool GetSelectedReward1()
	{
		if (currentReward.m_iBox1Choice == 0)
		{
			return true;
		}
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			if (bReward1[i])
			{
				num++;
			}
		}
		return num <= currentReward.m_iBox1Choice;
	}

	/// <summary>
	/// Same rule for box 2, using bReward2 and m_iBox2Choice.
	/// </summary>
	private bool GetSelectedReward2()
	{
		if (currentReward.m_iBox2Choice == 0)
		{
			return true;
		}
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			if (bReward2[i])
			{
				num++;
			}
		}
		return num <= currentReward.m_iBox2Choice;
	}

	/// <summary>
	/// Reads a mission string by index. An index outside the table gives "" and is logged once, and
	/// callers treat "" as missing text.
	/// </summary>
	private string GetMissionObjStr(int idx)
	{
		if (idx >= 0 && idx < missionTableScript.m_pMissionStringData.Length)
		{
			return missionTableScript.m_pMissionStringData[idx].m_pstrNameString;
		}
		if (!bLoggedStrOOR)
		{
			bLoggedStrOOR = true;
			Logger.LogError("JOURNAL_strOOR_idx=" + idx + "_strCnt=" + missionTableScript.m_pMissionStringData.Length + "_(client xdtdatas stale)");
		}
		return "";
	}

	/// <summary>
	/// Icon numbers of 137 and above are first looked for as custom PNGs under FFRGui/Icons/HNpc.
	/// If that load returns null, or the number is lower, the standard icon texture is used. A null
	/// element gives null.
	/// </summary>
	private UnityEngine.Texture GetNpcIconTexture(IconElement iconElem)
	{
		if (iconElem == null)
		{
			return null;
		}
		if (iconElem.m_iIconNumber >= 137)
		{
			UnityEngine.Texture texture = AssetLoader.LoadCustom("FFRGui/Icons/HNpc/" + AvatarUtil.GetIconName(iconElem) + ".png", typeof(UnityEngine.Texture), true, true) as UnityEngine.Texture;
			if (texture != null)
			{
				return texture;
			}
		}
		return AvatarUtil.GetIconTexture(iconElem);
	}

	/// <summary>
	/// Draws banner idx when it lies within GuideBannerTex; otherwise it logs once and draws
	/// nothing. A required guide of 0 gives idx -1 and takes the logging branch.
	/// </summary>
	private void DrawBanner(UnityEngine.Rect r, int idx)
	{
		if (GuideBannerTex != null && idx >= 0 && idx < GuideBannerTex.Length)
		{
			UnityEngine.GUI.DrawTexture(r, GuideBannerTex[idx]);
		}
		else if (!bLoggedBanner)
		{
			bLoggedBanner = true;
			Logger.LogError("JOURNAL_banner_OOR_mid=" + currentMission.m_iHMissionID + "_type=" + currentMission.m_iHMissionType + "_guide=" + currentMission.m_iCSTReqGuide + "_idx=" + idx + "_cnt=" + ((GuideBannerTex != null) ? GuideBannerTex.Length : (-1)));
		}
	}

	/// <summary>
	/// Draws the mission pane. It picks rectangles by mode, then draws the banner, name and
	/// difficulty, a mode-specific text block, the NPC, either the nano preview or the rewards, and
	/// finally the mode's buttons. Every path past the null check opens exactly one outer group,
	/// which is closed at the end.
	/// </summary>
	private void DoWindowLeft()
	{
		UnityEngine.GUI.skin = pMenuSkin;
		UnityEngine.Rect r = LeftBox;
		// With no mission, only a placeholder box is drawn and no group is opened, so nothing
		// needs closing.
		if (currentMission == null)
		{
			UnityEngine.GUI.Box(r, TextManager.GetStr("No mission selected"), UnityEngine.GUI.skin.GetStyle("EmptyBox"));
			return;
		}
		if (CurrentMode == eJournalMode.eJM_Allow)
		{
			UnityEngine.GUI.BeginGroup(rectofferdlg, pMenuSkin.GetStyle("offerdlg"));
			UnityEngine.GUI.Box(new UnityEngine.Rect(16f, 2f, 567f, 630f), TextManager.GetStr("MISSION OFFER"), UnityEngine.GUI.skin.GetStyle("OfferBack"));
		}
		else if (CurrentMode == eJournalMode.eJM_Reward)
		{
			UnityEngine.GUI.BeginGroup(rectofferdlg, pMenuSkin.GetStyle("offerdlg"));
			UnityEngine.GUI.Box(new UnityEngine.Rect(16f, 2f, 567f, 630f), TextManager.GetStr("MISSION COMPLETION"), UnityEngine.GUI.skin.GetStyle("OfferBack"));
		}
		else if (CurrentMode == eJournalMode.eJM_CompletedMission)
		{
			UnityEngine.GUI.BeginGroup(rectactivedlg, pMenuSkin.GetStyle("enddlg"));
		}
		else
		{
			UnityEngine.GUI.BeginGroup(rectactivedlg, pMenuSkin.GetStyle("activedlg"));
		}
		UnityEngine.Rect rect;
		UnityEngine.Rect rect2;
		UnityEngine.Rect rect3;
		UnityEngine.Rect rect4;
		UnityEngine.Rect rect5;
		UnityEngine.Rect rect6;
		UnityEngine.Rect rect7;
		UnityEngine.Rect rect8;
		UnityEngine.Rect rect9;
		UnityEngine.Rect rect10;
		// Offer and completion layouts shift every rectangle by offerskipvec. rect10 keeps
		// rectrewardswin's position but takes rectoffrewarwin's 577×225 size. With offerskipvec
		// (0, 10), the name moves from y 12 to y 22.
		if (CurrentMode == eJournalMode.eJM_Allow || CurrentMode == eJournalMode.eJM_Reward)
		{
			rect = rectofferbarrer;
			rect2 = new UnityEngine.Rect(rectmissionname.x + offerskipvec.x, rectmissionname.y + offerskipvec.y, rectmissionname.width, rectmissionname.height);
			rect3 = new UnityEngine.Rect(rectmissionlavel.x + offerskipvec.x, rectmissionlavel.y + offerskipvec.y, rectmissionlavel.width, rectmissionlavel.height);
			rect4 = new UnityEngine.Rect(rectNpcBox.x + offerskipvec.x, rectNpcBox.y + offerskipvec.y, rectNpcBox.width, rectNpcBox.height);
			rect5 = new UnityEngine.Rect(rectNpcName.x + offerskipvec.x, rectNpcName.y + offerskipvec.y, rectNpcName.width, rectNpcName.height);
			rect6 = new UnityEngine.Rect(rectNpcPos.x + offerskipvec.x, rectNpcPos.y + offerskipvec.y, rectNpcPos.width, rectNpcPos.height);
			rect7 = new UnityEngine.Rect(rectmissionDet.x + offerskipvec.x, rectmissionDet.y + offerskipvec.y, rectmissionDet.width, rectmissionDet.height);
			rect8 = new UnityEngine.Rect(rectmissionsub.x + offerskipvec.x, rectmissionsub.y + offerskipvec.y, rectmissionsub.width, rectmissionsub.height);
			rect9 = new UnityEngine.Rect(rectrewards.x + offerskipvec.x, rectrewards.y + offerskipvec.y, rectrewards.width, rectrewards.height);
			rect10 = new UnityEngine.Rect(rectrewardswin.x + offerskipvec.x, rectrewardswin.y + offerskipvec.y, rectoffrewarwin.width, rectoffrewarwin.height);
		}
		else
		{
			rect = rectactivebarrer;
			rect2 = rectmissionname;
			rect3 = rectmissionlavel;
			rect4 = rectNpcBox;
			rect5 = rectNpcName;
			rect6 = rectNpcPos;
			rect7 = rectmissionDet;
			rect8 = rectmissionsub;
			// Active mode uses the reward rectangles at y 288 and 315, as set by Start; completed
			// mode uses the lower pair at 315 and 340.
			if (CurrentMode == eJournalMode.eJM_ActiveMission)
			{
				rect9 = rectrewards;
				rect10 = rectrewardswin;
			}
			else
			{
				rect9 = rectendreward;
				rect10 = rectendrewardwin;
			}
		}
		// Guide missions pick a banner by required guide minus one; nano missions use 5 and others
		// 6.
		if (currentMission.m_iHMissionType == 1)
		{
			DrawBanner(rect, currentMission.m_iCSTReqGuide - 1);
		}
		else if (currentMission.m_iHMissionType == 2)
		{
			DrawBanner(rect, 5);
		}
		else
		{
			DrawBanner(rect, 6);
		}
		// GUI.color is saved here and restored at the very end, because the pane recolours its
		// labels as it goes.
		UnityEngine.Color savedColor = UnityEngine.GUI.color;
		UnityEngine.GUI.color = UnityEngine.Color.yellow;
		UnityEngine.GUIStyle style = UnityEngine.GUI.skin.GetStyle("BigFont16");
		// RepeatMissionStyle.End runs only when Begin returned true, which keeps the pair
		// balanced.
		bool repeated = currentMission != null && RepeatMissionStyle.Begin(style, currentMission.m_iRepeatflag);
		UnityEngine.GUI.Label(rect2, MissionName, style);
		if (repeated)
		{
			RepeatMissionStyle.End();
		}
		UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
		UnityEngine.GUI.Label(rect3, MissionDifficulty, UnityEngine.GUI.skin.GetStyle("TextArea"));
		// A copy of the TextArea style is left-aligned, so the shared skin style itself is not
		// changed.
		UnityEngine.GUIStyle gUIStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.GetStyle("TextArea"));
		gUIStyle.alignment = UnityEngine.TextAnchor.UpperLeft;
		// Completed mode shows the task text under a notes heading in its own scroll area.
		if (CurrentMode == eJournalMode.eJM_CompletedMission)
		{
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.4f, 0.6f);
			UnityEngine.GUI.Label(rectmynote, TextManager.GetStr("MY NOTES") + ":", gUIStyle);
			UnityEngine.GUILayout.BeginArea(rectnotesub);
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.19f, 0.4f);
			PriteLioScrollWheel.Normalize();
			vSubScrollPos = UnityEngine.GUILayout.BeginScrollView(vSubScrollPos, UnityEngine.GUILayout.Width(rectnotesub.width), UnityEngine.GUILayout.Height(rectnotesub.height));
			UnityEngine.GUILayout.Label(TaskDescription + "\n");
			UnityEngine.GUILayout.EndScrollView();
			UnityEngine.GUILayout.EndArea();
		}
		else if (CurrentMode == eJournalMode.eJM_ActiveMission)
		{
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.4f, 0.6f);
			UnityEngine.GUI.Label(rect7, TextManager.GetStr("MISSION DETAILS") + ":", gUIStyle);
			UnityEngine.GUILayout.BeginArea(rect8);
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.19f, 0.4f);
			PriteLioScrollWheel.Normalize();
			vSubScrollPos = UnityEngine.GUILayout.BeginScrollView(vSubScrollPos, UnityEngine.GUILayout.Width(rect8.width), UnityEngine.GUILayout.Height(rect8.height));
			string text;
			// Live progress appears only when the displayed mission is the selected one, because
			// SelectMission carries the remaining time and the counters.
			if (SelectMission != null && SelectMission.GetMe().m_iHMissionID == currentMission.m_iHMissionID)
			{
				MissionElement selected = SelectMission.GetMe();
				text = GetMissionObjStr(selected.m_iHCurrentObjective);
				if (selected.m_iSTGrantTimer > 0)
				{
					// The int cast truncates the remaining time to whole units.
					int num = (int)SelectMission.m_fRemainTime;
					text = text + "\n" + TextManager.GetStr("Remaining time") + ": " + num;
				}
				bool flag = false;
				// Up to three kill targets are listed. Entries without an enemy or a count are
				// skipped, and enemy ids outside the NPC table are logged once and skipped.
				for (int i = 0; i < 3; i++)
				{
					if (selected.m_iCSUEnemyID[i] <= 0 || selected.m_iCSUNumToKill[i] <= 0)
					{
						continue;
					}
					int num2 = selected.m_iCSUEnemyID[i];
					if (num2 < 0 || num2 >= NpcTable.m_pNpcData.Length)
					{
						if (!bLoggedDetail)
						{
							bLoggedDetail = true;
							Logger.LogError("JOURNAL_enemy_OOR_mid=" + currentMission.m_iHMissionID + "_enemy=" + num2 + "_npcCnt=" + NpcTable.m_pNpcData.Length);
						}
						continue;
					}
					int num3 = NpcTable.m_pNpcData[num2].m_iNpcName;
					// Progress is needed minus remaining, capped at needed. A target of 10 with 3
					// left shows "7/10"; a remaining count of -2 gives 12, which is capped to 10.
					int num4 = selected.m_iCSUNumToKill[i] - SelectMission.m_aiCurrentRemainEnemyNum[i];
					if (num4 > selected.m_iCSUNumToKill[i])
					{
						num4 = selected.m_iCSUNumToKill[i];
					}
					// flag inserts one blank line before the first counter of each list only.
					if (!flag)
					{
						text += "\n";
					}
					text = text + NpcTable.m_pNpcStringData[num3].m_strName + " : " + UnityEngine.Mathf.Min(num4, selected.m_iCSUNumToKill[i]) + "/" + selected.m_iCSUNumToKill[i];
					flag = true;
					text += "\n";
				}
				flag = false;
				// Quest-item counters follow the same rule. The item is looked up in table 29 with
				// kind 0, and its name is read from the same table with kind 1; a null item is
				// logged once and skipped.
				for (int j = 0; j < 3; j++)
				{
					if (selected.m_iCSUItemID[j] <= 0 || selected.m_iCSUItemNumNeeded[j] <= 0)
					{
						continue;
					}
					CnEvent cnEvent = new CnEvent(1, 1);
					cnEvent[0] = 29;
					cnEvent[1] = 0;
					cnEvent[2] = selected.m_iCSUItemID[j];
					CnEvent.SendEvent(cnEvent);
					if (cnEvent[0] == null)
					{
						if (!bLoggedDetail)
						{
							bLoggedDetail = true;
							Logger.LogError("JOURNAL_questitem_null_mid=" + currentMission.m_iHMissionID + "_qid=" + selected.m_iCSUItemID[j]);
						}
						continue;
					}
					int iItemName = ((QuestItemElement)cnEvent[0]).m_iItemName;
					int num7 = selected.m_iCSUItemNumNeeded[j] - SelectMission.m_aiCurrentRemainItemNum[j];
					if (num7 > selected.m_iCSUItemNumNeeded[j])
					{
						num7 = selected.m_iCSUItemNumNeeded[j];
					}
					if (!flag)
					{
						text += "\n";
					}
					cnEvent = new CnEvent(1, 1)
					{
						[0] = 29,
						[1] = 1,
						[2] = iItemName
					};
					CnEvent.SendEvent(cnEvent);
					StringTableElement stringTableElement = (StringTableElement)cnEvent[0];
					text = text + stringTableElement.m_strName + " : " + UnityEngine.Mathf.Min(num7, selected.m_iCSUItemNumNeeded[j]) + "/" + selected.m_iCSUItemNumNeeded[j];
					flag = true;
					text += "\n";
				}
				// The task text follows the counters after a blank gap.
				text += "\n\n";
				text = text + TaskDescription + "\n";
			}
			else
			{
				text = TaskDescription + "\n";
			}
			UnityEngine.GUILayout.Label(text);
			UnityEngine.GUILayout.EndScrollView();
			UnityEngine.GUILayout.EndArea();
		}
		else
		{
			// Offer, reward and completion modes show a heading and one text: offer mode shows
			// TaskDescription, the other two show Description.
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.4f, 0.6f);
			if (CurrentMode == eJournalMode.eJM_Allow)
			{
				UnityEngine.GUI.Label(rect7, TextManager.GetStr("MISSION OFFER") + ":", gUIStyle);
			}
			else
			{
				UnityEngine.GUI.Label(rect7, TextManager.GetStr("MISSION SUMMARY") + ":", gUIStyle);
			}
			UnityEngine.GUILayout.BeginArea(rect8);
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.19f, 0.4f);
			PriteLioScrollWheel.Normalize();
			vSubScrollPos = UnityEngine.GUILayout.BeginScrollView(vSubScrollPos, UnityEngine.GUILayout.Width(rect8.width), UnityEngine.GUILayout.Height(rect8.height));
			UnityEngine.GUILayout.Label((CurrentMode != eJournalMode.eJM_Allow) ? (Description + "\n") : (TaskDescription + "\n"));
			UnityEngine.GUILayout.EndScrollView();
			UnityEngine.GUILayout.EndArea();
		}
		// The NPC icon, the NPC name and the joined second line are drawn in every mode.
		UnityEngine.GUI.color = UnityEngine.Color.white;
		UnityEngine.GUI.Label(rect4, NpcTexture, UnityEngine.GUI.skin.GetStyle("npcicon"));
		UnityEngine.GUI.color = UnityEngine.Color.yellow;
		UnityEngine.GUI.Label(rect5, MissionNpcName, UnityEngine.GUI.skin.GetStyle("TextArea"));
		UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
		UnityEngine.GUI.Label(rect6, NpcADongName, UnityEngine.GUI.skin.GetStyle("BigFont14"));
		// Nano missions show the nano preview and its three skills where other missions show
		// rewards. The block sits 27 pixels lower on the completed tab.
		if (currentMission.m_iHMissionType == 2)
		{
			if (iSelectTab == 0)
			{
				UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.19f, 0.4f);
				UnityEngine.GUI.Label(new UnityEngine.Rect(15f, 290f, 200f, 30f), TextManager.GetStr("NANO") + ":", UnityEngine.GUI.skin.GetStyle("BigFont14"));
				UnityEngine.GUI.color = UnityEngine.Color.white;
				UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5f, 307f, 555f, 245f));
			}
			else
			{
				UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.19f, 0.4f);
				UnityEngine.GUI.Label(new UnityEngine.Rect(15f, 317f, 200f, 30f), TextManager.GetStr("NANO") + ":", UnityEngine.GUI.skin.GetStyle("BigFont14"));
				UnityEngine.GUI.color = UnityEngine.Color.white;
				UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5f, 334f, 555f, 245f));
			}
			// The model preview is drawn only when a nano icon texture was found.
			if ((bool)NanoTexture)
			{
				AvatarUtil.DrawCamera(new UnityEngine.Rect(25f, 10f, 128f, 128f), cmNano, GlobalUIScaler.GUIAnchor.Center);
			}
			UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 150f, 160f, 20f), NanoName, UnityEngine.GUI.skin.GetStyle("bigfont14"));
			UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 165f, 160f, 20f), NanoAttrib, UnityEngine.GUI.skin.GetStyle("bigfont8"));
			UnityEngine.GUI.color = UnityEngine.Color.white;
			UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 175f, 160f, 50f), NanoDescription, UnityEngine.GUI.skin.GetStyle("bigfont8"));
			for (int k = 0; k < 3; k++)
			{
				// Skill rows are 80 pixels apart, with row k at y = k × 80 + 5, so the rows start
				// at 5, 85 and 165.
				UnityEngine.GUI.Box(new UnityEngine.Rect(206f, (float)(k * 80 + 5), 330f, 75f), "", UnityEngine.GUI.skin.GetStyle("NanoBox"));
				UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(210f, (float)(k * 80 + 10), 28f, 28f), SkillIconBack);
				UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(208f, (float)(k * 80 + 8), 32f, 32f), SkillTexture[k]);
				UnityEngine.GUI.Label(new UnityEngine.Rect(248f, (float)(k * 80 + 13), 230f, 20f), SkillName[k], UnityEngine.GUI.skin.GetStyle("bigfont14"));
				UnityEngine.GUI.Label(new UnityEngine.Rect(248f, (float)(k * 80 + 27), 230f, 15f), SkillTypeName[k], UnityEngine.GUI.skin.GetStyle("bigfont8"));
				UnityEngine.GUI.Label(new UnityEngine.Rect(216f, (float)(k * 80 + 45), 310f, 25f), SkillDescription[k]);
			}
			UnityEngine.GUI.EndGroup();
		}
		else
		{
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.19f, 0.4f);
			UnityEngine.GUI.Label(rect9, TextManager.GetStr("Reward") + ":", UnityEngine.GUI.skin.GetStyle("BigFont14"));
			UnityEngine.GUI.color = new UnityEngine.Color(0f, 0.4f, 0.6f);
			// The scroll height sums the sections that will appear: 110 for box 1's first row, 80
			// for its second row (slot 2), 80 for the currency row when both currencies are
			// positive, and the same amounts for box 2.
			UnityEngine.Rect viewRect = new UnityEngine.Rect(0f, 0f, 540f, 0f);
			if (pRewardIcon[0] != null)
			{
				viewRect.height += 110f;
			}
			if (pRewardIcon[2] != null)
			{
				viewRect.height += 80f;
			}
			if (currentReward.m_iCash > 0 && currentReward.m_iFusionMatter > 0)
			{
				viewRect.height += 80f;
			}
			if (pSelectRewadIcon[0] != null)
			{
				viewRect.height += 110f;
			}
			if (pSelectRewadIcon[2] != null)
			{
				viewRect.height += 80f;
			}
			pointReward = PriteLioScrollWheel.Begin(rect10, pointReward, viewRect);
			// rewardY tracks the top of the next section inside the scroll view.
			int rewardY = 0;
			// The inventory manager supplies the slot-frame style drawn behind each icon.
			InventoryManagerScript inventoryManagerScript = (InventoryManagerScript)GlobalManager.GetManager(11).GetComponent(typeof(InventoryManagerScript));
			if (pRewardIcon[0] != null)
			{
				// A choice count of 0 or less means every listed item is given; above 0 the player
				// picks.
				if (currentReward.m_iBox1Choice <= 0)
				{
					UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 5f, 500f, 20f), TextManager.GetStr("You will receive the following items") + ":");
				}
				else
				{
					UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 5f, 500f, 20f), TextManager.GetStr("You can choose one the following items") + ":");
				}
				UnityEngine.GUI.color = UnityEngine.Color.white;
				rewardY += 30;
				for (int m = 0; m < 4; m++)
				{
					UnityEngine.GUI.color = UnityEngine.Color.white;
					// Slots form a two-column grid: column m % 2 and row m / 2, 260 pixels across
					// and 80 down. Slot 3 sits at x 270 and y 80 + rewardY.
					int column = m % 2;
					int row = m / 2;
					if ((bool)pRewardIcon[m])
					{
						UnityEngine.Rect buttonRect = new UnityEngine.Rect((float)(column * 260 + 10), (float)(row * 80 + rewardY), 250f, 76f);
						UnityEngine.Rect iconRect = new UnityEngine.Rect((float)(column * 260 + 20), (float)(row * 80 + rewardY + 6), 64f, 64f);
						// The whole card is a button that opens the item popup for box 0, slot m.
						if (UnityEngine.GUI.Button(buttonRect, "", UnityEngine.GUI.skin.GetStyle("TextField")))
						{
							SoundUtil.ButtonSound();
							SetPopupItem(0, m);
						}
						UnityEngine.GUI.Label(iconRect, "", inventoryManagerScript.FFSlot);
						UnityEngine.GUI.Label(iconRect, pRewardIcon[m], UnityEngine.GUI.skin.GetStyle("IconButton"));
						// GetItemIcon ends the name with "\n" for most icon-bearing types. Nano
						// names use "/" instead, so they have no names[1].
						string[] names = RewardItemNames1[m].Split('\n');
						UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column * 260 + 20 + 70), (float)(row * 80 + rewardY + 6), 170f, 40f), names[0], UnityEngine.GUI.skin.GetStyle("BigFont14"));
						UnityEngine.GUI.color = UnityEngine.Color.yellow;
						UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column * 260 + 20 + 70), (float)(row * 80 + rewardY + 50), 170f, 40f), (names.Length > 1) ? names[1] : "", UnityEngine.GUI.skin.GetStyle("TextArea"));
						// Ticks appear whenever choices exist, but a change is stored only in
						// reward mode; in other modes the box returns to its stored state on the
						// next frame. A new tick is kept only if GetSelectedReward1, counting the
						// ticks before this slot's update, passes.
						if (currentReward.m_iBox1Choice > 0)
						{
							bool chosen = UnityEngine.GUI.Toggle(new UnityEngine.Rect((float)(column * 260 + 223), (float)(row * 80 + rewardY + 48), 22f, 22f), bReward1[m], "");
							if (chosen != bReward1[m])
							{
								SoundUtil.ButtonSound();
							}
							if (CurrentMode == eJournalMode.eJM_Reward)
							{
								bReward1[m] = chosen && GetSelectedReward1();
							}
						}
					}
				}
				// The next section moves down 80 when slot 0 exists and another 80 when slot 2
				// exists, matching one or two grid rows.
				if (pRewardIcon[0] != null)
				{
					rewardY += 80;
				}
				if (pRewardIcon[2] != null)
				{
					rewardY += 80;
				}
			}
			UnityEngine.GUI.color = UnityEngine.Color.white;
			// Currency row: fusion matter takes the first column if it is positive, and cash takes
			// the next free column. The row moves rewardY down 80 whenever either currency is
			// positive.
			if (currentReward.m_iCash > 0 || currentReward.m_iFusionMatter > 0)
			{
				int column2 = 0;
				if (currentReward.m_iFusionMatter > 0)
				{
					UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column2 * 260 + 10), (float)rewardY, 250f, 76f), "", UnityEngine.GUI.skin.GetStyle("TextField"));
					UnityEngine.Rect fmRect = new UnityEngine.Rect((float)(column2 * 260 + 20), (float)(rewardY + 6), 64f, 64f);
					UnityEngine.GUI.Label(fmRect, "", inventoryManagerScript.FFSlot);
					if (UnityEngine.GUI.Button(fmRect, fmIcon, UnityEngine.GUI.skin.GetStyle("IconButton")))
					{
						SoundUtil.ButtonSound();
					}
					UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column2 * 260 + 20 + 70), (float)(rewardY + 6), 170f, 40f), currentReward.m_iFusionMatter.ToString(), UnityEngine.GUI.skin.GetStyle("BigFont14"));
					UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column2 * 260 + 20 + 70), (float)(rewardY + 16), 170f, 40f), TextManager.GetStr("FUSION MATTER"), UnityEngine.GUI.skin.GetStyle("TextArea"));
					column2++;
				}
				if (currentReward.m_iCash > 0)
				{
					UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column2 * 260 + 10), (float)rewardY, 250f, 76f), "", UnityEngine.GUI.skin.GetStyle("TextField"));
					UnityEngine.Rect cashRect = new UnityEngine.Rect((float)(column2 * 260 + 20), (float)(rewardY + 6), 64f, 64f);
					UnityEngine.GUI.Label(cashRect, "", inventoryManagerScript.FFSlot);
					if (UnityEngine.GUI.Button(cashRect, tarosIcon, UnityEngine.GUI.skin.GetStyle("IconButton")))
					{
						SoundUtil.ButtonSound();
					}
					UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column2 * 260 + 20 + 70), (float)(rewardY + 6), 170f, 40f), currentReward.m_iCash.ToString(), UnityEngine.GUI.skin.GetStyle("BigFont14"));
					UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column2 * 260 + 20 + 70), (float)(rewardY + 16), 170f, 40f), TextManager.GetStr("TAROS"), UnityEngine.GUI.skin.GetStyle("TextArea"));
				}
				rewardY += 80;
			}
			// Box 2 repeats the grid, but only the icon is a button, and it opens the popup for
			// the second box's arrays.
			if (pSelectRewadIcon[0] != null)
			{
				if (currentReward.m_iBox2Choice <= 0)
				{
					UnityEngine.GUI.Label(new UnityEngine.Rect(5f, (float)(5 + rewardY), 500f, 20f), TextManager.GetStr("You will receive the following items") + ":");
				}
				else
				{
					UnityEngine.GUI.Label(new UnityEngine.Rect(5f, (float)(5 + rewardY), 500f, 20f), TextManager.GetStr("You can choose one the following items") + ":");
				}
				rewardY += 30;
				for (int n = 0; n < 4; n++)
				{
					int column3 = n % 2;
					int row3 = n / 2;
					if ((bool)pSelectRewadIcon[n])
					{
						UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column3 * 260 + 10), (float)(row3 * 80 + rewardY), 250f, 76f), "", UnityEngine.GUI.skin.GetStyle("TextField"));
						UnityEngine.Rect iconRect2 = new UnityEngine.Rect((float)(column3 * 260 + 20), (float)(row3 * 80 + rewardY + 6), 64f, 64f);
						UnityEngine.GUI.Label(iconRect2, "", inventoryManagerScript.FFSlot);
						if (UnityEngine.GUI.Button(iconRect2, pSelectRewadIcon[n], UnityEngine.GUI.skin.GetStyle("IconButton")))
						{
							SoundUtil.ButtonSound();
							SetPopupItem(1, n);
						}
						string[] names2 = RewardItemNames2[n].Split('\n');
						UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column3 * 260 + 20 + 70), (float)(row3 * 80 + rewardY + 6), 170f, 40f), names2[0], UnityEngine.GUI.skin.GetStyle("BigFont14"));
						UnityEngine.GUI.Label(new UnityEngine.Rect((float)(column3 * 260 + 20 + 70), (float)(row3 * 80 + rewardY + 50), 170f, 40f), (names2.Length > 1) ? names2[1] : "", UnityEngine.GUI.skin.GetStyle("TextArea"));
						if (currentReward.m_iBox2Choice > 0)
						{
							bool chosen2 = UnityEngine.GUI.Toggle(new UnityEngine.Rect((float)(column3 * 260 + 223), (float)(row3 * 80 + rewardY + 48), 22f, 22f), bReward2[n], "");
							if (chosen2 != bReward2[n])
							{
								SoundUtil.ButtonSound();
							}
							if (CurrentMode == eJournalMode.eJM_Reward)
							{
								bReward2[n] = chosen2 && GetSelectedReward2();
							}
						}
					}
				}
			}
			// Pairs with the PriteLioScrollWheel.Begin call above.
			UnityEngine.GUI.EndScrollView();
		}
		// Each mode adds its own buttons; completed mode adds none.
		switch (CurrentMode)
		{
		case eJournalMode.eJM_Allow:
			// Decline is ignored while the tutorial runs.
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(16f, 578f, 190f, 25f), TextManager.GetStr("DECLINE"), UnityEngine.GUI.skin.GetStyle("RedButton")) && !cntutorialscript.bTutorial)
			{
				SoundUtil.Playsound("Mission_Decline");
				EndMode();
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(339f, 551f, 218f, 85f), TextManager.GetStr("ACCEPT MISSION"), UnityEngine.GUI.skin.GetStyle("acceptbut")) && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
			{
				// Accept is refused with message 156 when the mission type's slots are full.
				// Otherwise the request is marked pending with the task id and raised as a (12, 5)
				// event carrying the task and NPC ids; the task-start reply then ends the screen.
				if (!CheckMissionSlot(currentMission.m_iHMissionType))
				{
					cnSystemMessageManager.SendSystemMessageBox(((UnityEngine.Component)this).gameObject, 156);
				}
				else
				{
					Send(true, currentMission.m_iHTaskID);
					CnEvent.SendEvent(new CnEvent(12, 5)
					{
						[0] = currentMission.m_iHTaskID,
						[1] = currentMission.m_iHNPCID
					});
					SoundUtil.Playsound("Mission_Accepted");
				}
			}
			break;
		case eJournalMode.eJM_ActiveMission:
			if (iSelectTab == 0)
			{
				// Delete is hidden for a nano mission whose loaded nano is in group 0. Missions
				// without a nano id show it, and so do all missions before any nano has been
				// loaded.
				bool flag2 = true;
				if (selMissionNanoElement != null && currentMission.m_iSTNanoID > 0)
				{
					flag2 = selMissionNanoElement.m_iNanoGroup != 0;
				}
				if (flag2 && UnityEngine.GUI.Button(rectdelMissionBut, TextManager.GetStr("DELETE MISSION"), UnityEngine.GUI.skin.GetStyle("RedButton")) && !cntutorialscript.bTutorial)
				{
					SoundUtil.Playsound("Abandon_Mission");
					// Delete only opens a confirmation box. Its "DeleteMission" argument names the
					// method that sends the stop request.
					cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_DeleteMission, ((UnityEngine.Component)this).gameObject, "DeleteMission", "", "Delete\n " + MissionName + "\nThis mission will no longer appear in your mission journal,\nbut you can get it again later by visiting the mission giver.");
				}
				// "Make current" appears only when the displayed mission is not already selected.
				// After sending (12, 18), SelectMission is read back from the event system.
				if (SelectMission == null || SelectMission.GetMe().m_iHMissionID != currentMission.m_iHMissionID)
				{
					if (UnityEngine.GUI.Button(rectMakeCurBut, TextManager.GetStr("MAKE CURRENT MISSION")))
					{
						SoundUtil.ButtonSound();
						CnEvent.SendEvent(new CnEvent(12, 18)
						{
							[0] = currentMission.m_iHMissionID
						});
						GetSelectMission();
					}
				}
			}
			break;
		case eJournalMode.eJM_Reward:
			// Cancel is ignored while the tutorial runs.
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(16f, 578f, 190f, 25f), TextManager.GetStr("CANCEL"), pMenuSkin.GetStyle("CancelButton")) && !cntutorialscript.bTutorial)
			{
				SoundUtil.ButtonSound();
				EndMode();
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(319f, 551f, 233f, 70f), TextManager.GetStr("COMPLETE MISSION"), UnityEngine.GUI.skin.GetStyle("acceptbut")) && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
			{
				// Completion first checks the reward ticks before anything is sent.
				CheckComplete();
			}
			break;
		}
		// Closes the group the mode opened at the top of the method.
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.color = savedColor;
	}

	/// <summary>
	/// Counts active missions by type and allows one more only while under the cap: one guide (1),
	/// one nano (2) and four world (3). With four world missions active, type 3 returns false.
	/// Types outside 1 to 3 return false, and null nodes are skipped.
	/// </summary>
	private bool CheckMissionSlot(int iMissionType)
	{
		if (iMissionType < 1 || iMissionType > 3)
		{
			return false;
		}
		CnEvent cnEvent = new CnEvent(12, 0);
		CnEvent.SendEvent(cnEvent);
		ArrayList arrayList = (ArrayList)cnEvent[0];
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		foreach (cnMissionNode item in arrayList)
		{
			if (item == null || item.GetMe() == null)
			{
				continue;
			}
			switch (item.GetMe().m_iHMissionType)
			{
			case 1:
				num++;
				break;
			case 2:
				num2++;
				break;
			case 3:
				num3++;
				break;
			}
		}
		switch (iMissionType)
		{
		case 1:
			if (1 <= num)
			{
				return false;
			}
			break;
		case 2:
			if (1 <= num2)
			{
				return false;
			}
			break;
		case 3:
			if (4 <= num3)
			{
				return false;
			}
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs after the confirmation box. For each list node whose mission id matches the displayed
	/// one, it marks the task pending and sends a stop request sized with Marshal.SizeOf;
	/// ReceivePacket handles the reply.
	/// </summary>
	private void DeleteMission()
	{
		CnEvent cnEvent = new CnEvent(12, 0);
		CnEvent.SendEvent(cnEvent);
		IEnumerator enumerator = ((ArrayList)cnEvent[0]).GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (((cnMissionNode)enumerator.Current).GetMissionID() == currentMission.m_iHMissionID)
			{
				Send(true, currentMission.m_iHTaskID);
				sP_CL2FE_REQ_PC_TASK_STOP pData = new sP_CL2FE_REQ_PC_TASK_STOP
				{
					iTaskNum = currentMission.m_iHTaskID
				};
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TASK_STOP)), 318767122u, pData);
			}
		}
	}

	/// <summary>
	/// Sends the end request only when both boxes pass their choice checks; otherwise message 90 is
	/// shown.
	/// </summary>
	private void CheckComplete()
	{
		if (GetSelectedReward1() && GetSelectedReward2())
		{
			sP_CL2FE_REQ_PC_TASK_END pData = default(sP_CL2FE_REQ_PC_TASK_END);
			pData.iTaskNum = currentMission.m_iHTaskID;
			// The terminator NPC's id is read from the Status component of the transform returned
			// by (4, 3). If nothing is found, iNPC_ID stays 0.
			CnEvent cnEvent = new CnEvent(4, 3);
			cnEvent[0] = currentMission.m_iHTerminatorNPCID;
			CnEvent.SendEvent(cnEvent);
			if (cnEvent[0] != null)
			{
				UnityEngine.Transform transform = (UnityEngine.Transform)cnEvent[0];
				if ((bool)transform)
				{
					Status obj = transform.gameObject.GetComponent(typeof(Status)) as Status;
					pData.iNPC_ID = obj.iID;
				}
			}
			// Task type 6 with a positive escort NPC id also sends that NPC's id, if a Status
			// component is found.
			if (currentMission.m_iHTaskType == 6 && 0 < currentMission.m_iCSUDEFNPCID)
			{
				cnEvent = new CnEvent(4, 3);
				cnEvent[0] = currentMission.m_iCSUDEFNPCID;
				CnEvent.SendEvent(cnEvent);
				if (cnEvent[0] != null)
				{
					UnityEngine.Transform transform2 = (UnityEngine.Transform)cnEvent[0];
					Status obj2 = transform2.gameObject.GetComponent(typeof(Status)) as Status;
					if (null != obj2)
					{
						pData.iEscortNPC_ID = obj2.iID;
					}
				}
			}
			// Ticks become bitmasks with slot i as bit i, so slots 0 and 2 give 1 | 4 = 5.
			for (int i = 0; i < 4; i++)
			{
				if (bReward1[i])
				{
					pData.iBox1Choice = (sbyte)(pData.iBox1Choice | (1 << i));
				}
				if (bReward2[i])
				{
					pData.iBox2Choice = (sbyte)(pData.iBox2Choice | (1 << i));
				}
			}
			// Pending is set just before sending, so the GUI stays locked until the end reply
			// arrives.
			Send(true, currentMission.m_iHTaskID);
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TASK_END)), 318767116u, pData);
		}
		else
		{
			cnSystemMessageManager.SendSystemMessageBox(((UnityEngine.Component)this).gameObject, 90);
		}
	}

	/// <summary>
	/// Rebuilds the three category lists from mission nodes. Names come from the mission string
	/// table and descriptions from the journal's summary entry, both indexed directly. The icon
	/// comes from the journal NPC when its id is positive, and types other than 1 to 3 are dropped.
	/// </summary>
	private void SortMission(ArrayList mission)
	{
		GuideArray.Clear();
		NanoArray.Clear();
		NormalArray.Clear();
		foreach (cnMissionNode item in mission)
		{
			MissionElement me = item.GetMe();
			MissionJournalElement missionJournalElement = new MissionJournalElement();
			missionJournalElement.mission = item;
			missionJournalElement.MissionName = missionTableScript.m_pMissionStringData[me.m_iHMissionName].m_pstrNameString;
			missionJournalElement.MissionDescription = missionTableScript.m_pMissionStringData[missionTableScript.m_pJournalData[me.m_iSTJournalIDAdd].m_iMissionSummary].m_pstrNameString;
			string text = "";
			if (me.m_iHJournalNPCID > 0)
			{
				missionJournalElement.pIcon = GetItemIcon(30, me.m_iHJournalNPCID, ref text);
			}
			switch (me.m_iHMissionType)
			{
			case 1:
				GuideArray.Add(missionJournalElement);
				break;
			case 2:
				NanoArray.Add(missionJournalElement);
				break;
			case 3:
				NormalArray.Add(missionJournalElement);
				break;
			}
		}
	}

	/// <summary>
	/// Draws the right pane: a close button, a second button that raises a (2, 21) event with 46,
	/// the tab header, then the current tab's list inside a scroll view.
	/// </summary>
	private void DoWindowRight()
	{
		UnityEngine.GUI.skin = pMenuRSkin;
		UnityEngine.Rect rightBox = RightBox;
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(WindowRect.width - 40f, rightBox.y, 32f, 32f), "", UnityEngine.GUI.skin.GetStyle("CloseButton")))
		{
			SoundUtil.ButtonSound();
			EndMode();
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(WindowRect.width - 50f, 608f, 30f, 30f), ""))
		{
			SoundUtil.ButtonSound();
			CnEvent.SendEvent(new CnEvent(2, 21), 46);
		}
		// Offer and completion modes show the list title without tabs, so the tab cannot be
		// switched there.
		if (CurrentMode == eJournalMode.eJM_Allow || CurrentMode == eJournalMode.eJM_Reward)
		{
			UnityEngine.GUI.Box(RightBox, TextManager.GetStr("Active Mission List"), UnityEngine.GUI.skin.GetStyle("AllowTab"));
		}
		else if (bActiveMode[0])
		{
			// Clicking the other tab's toggle returns true and switches tabs through
			// SetActiveMode.
			if (UnityEngine.GUI.Toggle(new UnityEngine.Rect(680f, 11f, 100f, 30f), bActiveMode[1], TextManager.GetStr("Completed"), UnityEngine.GUI.skin.GetStyle("Tab2")))
			{
				SoundUtil.Playsound("Tab_Click01");
				SetActiveMode(1);
			}
			UnityEngine.GUI.Box(RightBox, TextManager.GetStr("Active"), UnityEngine.GUI.skin.GetStyle("Active_Tab"));
		}
		else
		{
			if (UnityEngine.GUI.Toggle(new UnityEngine.Rect(597f, 11f, 100f, 30f), bActiveMode[0], TextManager.GetStr("Active"), UnityEngine.GUI.skin.GetStyle("Tab1")))
			{
				SoundUtil.Playsound("Tab_Click01");
				SetActiveMode(0);
			}
			UnityEngine.GUI.Box(RightBox, TextManager.GetStr("Completed"), UnityEngine.GUI.skin.GetStyle("Compl_Tab"));
		}
		UnityEngine.GUI.BeginGroup(RightBox);
		if (iSelectTab == 0)
		{
			// Active-tab height is 110 plus, for each section, 71 per mission and 42 per free slot
			// under caps of 1, 1 and 4. Nano 1, guide 0 and world 2 give 110 + 71 + 42 + 142 + 84
			// = 449.
			UnityEngine.Rect viewRect = new UnityEngine.Rect(0f, 0f, 350f, 0f);
			viewRect.height += 110f;
			viewRect.height += (float)(NanoArray.Count * 71);
			viewRect.height += (float)((1 - NanoArray.Count) * 42);
			viewRect.height += (float)(GuideArray.Count * 71);
			viewRect.height += (float)((1 - GuideArray.Count) * 42);
			viewRect.height += (float)(NormalArray.Count * 71);
			viewRect.height += (float)((4 - NormalArray.Count) * 42);
			int num = 5;
			UnityEngine.Rect outRect = new UnityEngine.Rect(11f, 40f, 368f, 558f);
			pointScroll = PriteLioScrollWheel.Begin(outRect, pointScroll, viewRect);
			UnityEngine.GUI.Label(new UnityEngine.Rect(5f, num, 300f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("NANO MISSION"), pMissionIcon[5]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			// Count labels show used/cap, the same caps CheckMissionSlot enforces.
			UnityEngine.GUI.Label(new UnityEngine.Rect(290f, num, 100f, 20f), NanoArray.Count + "/" + 1, UnityEngine.GUI.skin.GetStyle("BigFont16"));
			num += 20;
			num = RenderActive(NanoArray, num, 1);
			// The guide icon uses the player's guide value minus one; no status or a guide value
			// of 0 uses entry 4.
			if (ownStatus == null || ownStatus.iGuide == 0)
			{
				UnityEngine.GUI.Label(new UnityEngine.Rect(5f, num, 300f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("GUIDE MISSION"), pMissionIcon[4]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			}
			else
			{
				UnityEngine.GUI.Label(new UnityEngine.Rect(5f, num, 300f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("GUIDE MISSION"), pMissionIcon[ownStatus.iGuide - 1]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			}
			UnityEngine.GUI.Label(new UnityEngine.Rect(290f, num, 100f, 20f), GuideArray.Count + "/" + 1, UnityEngine.GUI.skin.GetStyle("BigFont16"));
			num += 20;
			num = RenderActive(GuideArray, num, 1);
			UnityEngine.GUI.Label(new UnityEngine.Rect(5f, num, 300f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("WORLD MISSIONS"), pMissionIcon[6]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			UnityEngine.GUI.Label(new UnityEngine.Rect(290f, num, 100f, 20f), NormalArray.Count + "/" + 4, UnityEngine.GUI.skin.GetStyle("BigFont16"));
			num += 20;
			num = RenderActive(NormalArray, num, 4);
			UnityEngine.GUI.EndScrollView();
		}
		else
		{
			// Completed-tab height is 140 plus 71 for each row in an expanded section; collapsed
			// sections add nothing.
			UnityEngine.Rect viewRect2 = new UnityEngine.Rect(0f, 0f, 350f, 0f);
			viewRect2.height += 140f;
			if (bNanoExpand)
			{
				viewRect2.height += (float)(NanoArray.Count * 71);
			}
			if (bGuideExpand)
			{
				viewRect2.height += (float)(GuideArray.Count * 71);
			}
			if (bNormalExpand)
			{
				viewRect2.height += (float)(NormalArray.Count * 71);
			}
			int num2 = 5;
			UnityEngine.Rect outRect2 = new UnityEngine.Rect(11f, 40f, 368f, 558f);
			pointScroll = PriteLioScrollWheel.Begin(outRect2, pointScroll, viewRect2);
			// Each section's checkbox expands or collapses it, and only a real change plays the
			// sound.
			bool flag = UnityEngine.GUI.Toggle(new UnityEngine.Rect(5f, num2, 22f, 22f), bNanoExpand, "");
			if (flag != bNanoExpand)
			{
				SoundUtil.ButtonSound();
				bNanoExpand = flag;
			}
			UnityEngine.GUI.Label(new UnityEngine.Rect(30f, num2, 250f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("NANO MISSION"), pMissionIcon[5]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			UnityEngine.GUI.Label(new UnityEngine.Rect(290f, num2, 100f, 20f), NanoArray.Count.ToString(), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			num2 += 30;
			if (bNanoExpand)
			{
				num2 = RenderComplete(NanoArray, num2);
			}
			num2 += 10;
			flag = UnityEngine.GUI.Toggle(new UnityEngine.Rect(5f, num2, 22f, 22f), bGuideExpand, "");
			if (flag != bGuideExpand)
			{
				SoundUtil.ButtonSound();
				bGuideExpand = flag;
			}
			if (ownStatus == null || ownStatus.iGuide == 0)
			{
				UnityEngine.GUI.Label(new UnityEngine.Rect(30f, num2, 250f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("GUIDE MISSION"), pMissionIcon[4]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			}
			else
			{
				UnityEngine.GUI.Label(new UnityEngine.Rect(30f, num2, 250f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("GUIDE MISSION"), pMissionIcon[ownStatus.iGuide - 1]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			}
			UnityEngine.GUI.Label(new UnityEngine.Rect(290f, num2, 100f, 20f), GuideArray.Count.ToString(), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			num2 += 30;
			if (bGuideExpand)
			{
				num2 = RenderComplete(GuideArray, num2);
			}
			num2 += 10;
			flag = UnityEngine.GUI.Toggle(new UnityEngine.Rect(5f, num2, 22f, 22f), bNormalExpand, "");
			if (flag != bNormalExpand)
			{
				SoundUtil.ButtonSound();
				bNormalExpand = flag;
			}
			UnityEngine.GUI.Label(new UnityEngine.Rect(30f, num2, 250f, 24f), new UnityEngine.GUIContent(" " + TextManager.GetStr("WORLD MISSIONS"), pMissionIcon[6]), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			UnityEngine.GUI.Label(new UnityEngine.Rect(290f, num2, 100f, 20f), NormalArray.Count.ToString(), UnityEngine.GUI.skin.GetStyle("BigFont16"));
			num2 += 30;
			if (bNormalExpand)
			{
				num2 = RenderComplete(NormalArray, num2);
			}
			UnityEngine.GUI.EndScrollView();
		}
		// The frame is drawn last, on top of the scroll view.
		UnityEngine.GUI.Box(new UnityEngine.Rect(5f, 32f, 350f, 571f), "", UnityEngine.GUI.skin.GetStyle("window"));
		UnityEngine.GUI.EndGroup();
	}

	/// <summary>
	/// Draws one category's active rows starting at y and returns the y after them, then adds one
	/// translucent placeholder per free slot up to max. Rows are 71 high; the displayed mission's
	/// row is 101 high and shows the NPC icon.
	/// </summary>
	private int RenderActive(ArrayList arList, int y, int max)
	{
		int num = 0;
		IEnumerator enumerator = arList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			num++;
			MissionJournalElement missionJournalElement = (MissionJournalElement)enumerator.Current;
			bool flag = false;
			// The selected mission gets the marker texture above it, and its row is pushed 10
			// pixels down.
			if (SelectMission != null && SelectMission.GetMe().m_iHMissionID == missionJournalElement.mission.GetMe().m_iHMissionID)
			{
				flag = true;
				UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(5f, y, 126f, 19f), CurrentMissionTex);
				y += 10;
			}
			string missionObjStr = GetMissionObjStr(missionJournalElement.mission.GetMe().m_iHCurrentObjective);
			// Rows are matched to the displayed mission by task id, and only active and completed
			// modes give that row the large layout.
			if (missionJournalElement.mission.GetMe().m_iHTaskID == currentMission.m_iHTaskID)
			{
				if (CurrentMode == eJournalMode.eJM_ActiveMission || CurrentMode == eJournalMode.eJM_CompletedMission)
				{
					// The toggle is called before the button, so it receives the click first. The
					// later identical Toggle only redraws it above the button background, and its
					// result is ignored.
					bool flag2 = UnityEngine.GUI.Toggle(new UnityEngine.Rect(311f, y + 32, 22f, 22f), flag, "", UnityEngine.GUI.skin.GetStyle("IconToggle"));
					if (UnityEngine.GUI.Button(new UnityEngine.Rect(6f, y, 330f, 86f), "", UnityEngine.GUI.skin.GetStyle("MissionBack")))
					{
						SetCurrentMission(missionJournalElement.mission.GetMe());
						SoundUtil.ButtonSound();
					}
					UnityEngine.GUI.Box(new UnityEngine.Rect(3f, y - 3, 336f, 92f), "", UnityEngine.GUI.skin.GetStyle("TextArea"));
					UnityEngine.GUI.Label(new UnityEngine.Rect(10f, y + 10, 68f, 68f), NpcTexture, UnityEngine.GUI.skin.GetStyle("npcicon"));
					DrawMissionName(new UnityEngine.Rect(85f, y + 5, 200f, 35f), missionJournalElement, missionJournalElement.MissionName, "Box");
					UnityEngine.GUI.Label(new UnityEngine.Rect(85f, y + 35, 200f, 50f), missionObjStr);
					UnityEngine.GUI.Toggle(new UnityEngine.Rect(311f, y + 32, 22f, 22f), flag, "", UnityEngine.GUI.skin.GetStyle("IconToggle"));
					if (flag2 != flag)
					{
						SoundUtil.ButtonSound();
						// Ticking selects this mission and reports it through (12, 18); unticking
						// the selected mission does nothing.
						if (flag2 && !flag)
						{
							SelectMission = missionJournalElement.mission;
							CnEvent.SendEvent(new CnEvent(12, 18)
							{
								[0] = missionJournalElement.mission.GetMe().m_iHMissionID
							});
						}
					}
					// The side arrow is drawn only while its row, offset by the scroll, lies
					// between 0 and 528 pixels from the top of the view.
					if (y + 30 - pointScroll.y < 528f && y + 30 - pointScroll.y > 0f)
					{
						UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(-23f, 30 + y, 30f, 22f), currectPointTex);
					}
					y += 101;
					continue;
				}
			}
			bool flag3 = UnityEngine.GUI.Toggle(new UnityEngine.Rect(311f, y + 20, 22f, 22f), flag, "", UnityEngine.GUI.skin.GetStyle("IconToggle"));
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(6f, y, 330f, 56f), "", UnityEngine.GUI.skin.GetStyle("MissionBack")))
			{
				// In offer and completion modes, clicking a row only plays a sound.
				if (CurrentMode == eJournalMode.eJM_ActiveMission || CurrentMode == eJournalMode.eJM_CompletedMission)
				{
					SetCurrentMission(missionJournalElement.mission.GetMe());
				}
				SoundUtil.ButtonSound();
			}
			if (flag)
			{
				UnityEngine.GUI.Box(new UnityEngine.Rect(3f, y - 3, 336f, 62f), "", UnityEngine.GUI.skin.GetStyle("TextField"));
			}
			DrawMissionName(new UnityEngine.Rect(15f, y + 5, 280f, 25f), missionJournalElement, missionJournalElement.MissionName, "BigFont14");
			UnityEngine.GUI.Label(new UnityEngine.Rect(15f, y + 25, 280f, 30f), missionObjStr);
			UnityEngine.GUI.Toggle(new UnityEngine.Rect(311f, y + 20, 22f, 22f), flag, "", UnityEngine.GUI.skin.GetStyle("IconToggle"));
			if (flag3 != flag && (CurrentMode == eJournalMode.eJM_ActiveMission || CurrentMode == eJournalMode.eJM_CompletedMission))
			{
				SoundUtil.ButtonSound();
				if (flag3 && !flag)
				{
					SelectMission = missionJournalElement.mission;
					CnEvent.SendEvent(new CnEvent(12, 18)
					{
						[0] = missionJournalElement.mission.GetMe().m_iHMissionID
					});
				}
			}
			y += 71;
		}
		// Placeholders for the free slots are drawn 42 pixels apart; none are drawn when the list
		// is at or over max.
		for (int i = num; i < max; i++)
		{
			UnityEngine.Color color2 = UnityEngine.Color.white;
			color2.a = 0.5f;
			UnityEngine.GUI.color = color2;
			UnityEngine.GUI.Box(new UnityEngine.Rect(6f, y, 330f, 27f), "", UnityEngine.GUI.skin.GetStyle("MissionBack"));
			UnityEngine.GUI.color = UnityEngine.Color.white;
			y += 42;
		}
		return y;
	}

	/// <summary>
	/// The list is ordered by minimum level, then by mission name within a level. Re-sorting is
	/// skipped when the count matches the last sorted count. Missions sharing both the same level
	/// and the same name are all kept.
	/// </summary>
	private void SortCompleteMissionArrayList(ref ArrayList missionList)
	{
		if (sortedCompleteMissionCount == missionList.Count)
		{
			return;
		}
		SortedList<int, SortedList<string, MissionJournalElement>> sortedList = new SortedList<int, SortedList<string, MissionJournalElement>>();
		foreach (MissionJournalElement mission in missionList)
		{
			int m_iCTRReqLvMin = mission.mission.GetMe().m_iCTRReqLvMin;
			if (sortedList.ContainsKey(m_iCTRReqLvMin))
			{
				string key = mission.MissionName;
				// Duplicate names within one level get trailing spaces until they are unique, so a
				// second "Patrol" is stored as "Patrol ".
				while (sortedList[m_iCTRReqLvMin].ContainsKey(key))
				{
					key += " ";
				}
				sortedList[m_iCTRReqLvMin].Add(key, mission);
				continue;
			}
			sortedList.Add(m_iCTRReqLvMin, new SortedList<string, MissionJournalElement>
			{
				{
					mission.MissionName,
					mission
				}
			});
		}
		// The same ArrayList object is cleared and refilled, so the caller's list is reordered in
		// place.
		missionList.Clear();
		foreach (SortedList<string, MissionJournalElement> value in sortedList.Values)
		{
			foreach (MissionJournalElement value2 in value.Values)
			{
				missionList.Add(value2);
			}
		}
		sortedCompleteMissionCount = missionList.Count;
	}

	/// <summary>
	/// Sorts the list in place, then draws each row. In active or completed mode the displayed
	/// mission becomes a 101-high card with the NPC icon; other rows are 71 high, and every name
	/// gets a leading space. Returns the y after the last row.
	/// </summary>
	private int RenderComplete(ArrayList arList, int y)
	{
		SortCompleteMissionArrayList(ref arList);
		foreach (MissionJournalElement item in arList)
		{
			if (item.mission.GetMe().m_iHTaskID == currentMission.m_iHTaskID)
			{
				if (CurrentMode == eJournalMode.eJM_ActiveMission || CurrentMode == eJournalMode.eJM_CompletedMission)
				{
					if (UnityEngine.GUI.Button(new UnityEngine.Rect(6f, y, 330f, 86f), "", UnityEngine.GUI.skin.GetStyle("MissionBack")))
					{
						SetCurrentMission(item.mission.GetMe());
						SoundUtil.ButtonSound();
					}
					UnityEngine.GUI.Box(new UnityEngine.Rect(3f, y - 3, 336f, 92f), "", UnityEngine.GUI.skin.GetStyle("TextArea"));
					UnityEngine.GUI.Label(new UnityEngine.Rect(10f, y + 10, 68f, 68f), NpcTexture, UnityEngine.GUI.skin.GetStyle("npcicon"));
					DrawMissionName(new UnityEngine.Rect(85f, y + 5, 200f, 30f), item, (" " + item.MissionName), "BigFont14");
					UnityEngine.GUI.Label(new UnityEngine.Rect(85f, y + 35, 200f, 50f), item.MissionDescription);
					if (y + 30 - pointScroll.y < 528f && y + 30 - pointScroll.y > 0f)
					{
						UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(-23f, 30 + y, 30f, 22f), currectPointTex);
					}
					y += 101;
					continue;
				}
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(6f, y, 330f, 56f), "", UnityEngine.GUI.skin.GetStyle("MissionBack")))
			{
				if (CurrentMode == eJournalMode.eJM_ActiveMission || CurrentMode == eJournalMode.eJM_CompletedMission)
				{
					SetCurrentMission(item.mission.GetMe());
				}
				SoundUtil.ButtonSound();
			}
			DrawMissionName(new UnityEngine.Rect(15f, y + 5, 280f, 30f), item, (" " + item.MissionName), "BigFont14");
			UnityEngine.GUI.Label(new UnityEngine.Rect(15f, y + 25, 280f, 30f), item.MissionDescription);
			y += 71;
		}
		return y;
	}

	/// <summary>
	/// Builds the lists for the current tab. Without bForce it returns when the mode already
	/// matches the tab, and it changes the mode only from active or completed mode, so offer and
	/// completion keep theirs. In active mode the active tab resets the pane to the default
	/// mission; in completed mode the completed tab shows the first completed mission, or none.
	/// Every call past the early return expands all sections.
	/// </summary>
	private void SetActive(bool bForce)
	{
		eJournalMode eJournalMode = eJournalMode.eJM_ActiveMission;
		if (iSelectTab == 1)
		{
			eJournalMode = eJournalMode.eJM_CompletedMission;
		}
		if (eJournalMode == CurrentMode && !bForce)
		{
			return;
		}
		if ((CurrentMode == eJournalMode.eJM_ActiveMission || CurrentMode == eJournalMode.eJM_CompletedMission) && !bForce)
		{
			CurrentMode = eJournalMode;
		}
		if (iSelectTab == 0)
		{
			CnEvent cnEvent = new CnEvent(12, 0);
			CnEvent.SendEvent(cnEvent);
			ArrayList mission = (ArrayList)cnEvent[0];
			SortMission(mission);
			if (CurrentMode == eJournalMode.eJM_ActiveMission)
			{
				Logger.Log("active");
				SetCurrentMission(null);
			}
		}
		else
		{
			CnEvent cnEvent = new CnEvent(12, 1);
			CnEvent.SendEvent(cnEvent);
			ArrayList arrayList = (ArrayList)cnEvent[0];
			SortMission(arrayList);
			if (CurrentMode == eJournalMode.eJM_CompletedMission)
			{
				if (arrayList.Count > 0)
				{
					cnMissionNode cnMissionNode = (cnMissionNode)arrayList[0];
					SetCurrentMission(cnMissionNode.GetMe());
				}
				else
				{
					currentReward = null;
					currentMission = null;
				}
			}
		}
		bNormalExpand = true;
		bNanoExpand = true;
		bGuideExpand = true;
	}

	/// <summary>
	/// Lays out up to three comparison cards centred in the window, 15 pixels apart, and draws
	/// nothing unless bPopMenu is set. Types up to 6 and type 10 use the tall card, which is also
	/// centred vertically; three tall cards give x = (1036 − (3 × 310 + 30)) / 2 = 38. Other types
	/// use the short card at its own y.
	/// </summary>
	private void DoWindowPopUP()
	{
		UnityEngine.GUI.skin = pMenuSkin;
		if (!bPopMenu)
		{
			return;
		}
		UnityEngine.Rect position = ItemPopRect;
		if (rewardItem.iType <= 6 || rewardItem.iType == 10)
		{
			position.y = (WindowRect.height - ItemPopRect.height) / 2f;
			if ((bool)rewardItem.Icon && (bool)equipItem.Icon && (bool)backupItem.Icon)
			{
				position.x = (WindowRect.width - (ItemPopRect.width * 3f + (float)30)) / 2f;
			}
			else if ((bool)rewardItem.Icon && ((bool)equipItem.Icon || (bool)backupItem.Icon))
			{
				position.x = (WindowRect.width - (ItemPopRect.width * 2f + 15f)) / 2f;
			}
			else
			{
				position.x = (WindowRect.width - ItemPopRect.width) / 2f;
			}
		}
		else
		{
			position = ItemPopRectSmall;
			if ((bool)rewardItem.Icon && (bool)equipItem.Icon && (bool)backupItem.Icon)
			{
				position.x = (WindowRect.width - (ItemPopRectSmall.width * 3f + (float)30)) / 2f;
			}
			else if ((bool)rewardItem.Icon && ((bool)equipItem.Icon || (bool)backupItem.Icon))
			{
				position.x = (WindowRect.width - (ItemPopRectSmall.width * 2f + 15f)) / 2f;
			}
			else
			{
				position.x = (WindowRect.width - ItemPopRectSmall.width) / 2f;
			}
		}
		DoInfo(rewardItem, equipItem, position, TextManager.GetStr("Reward"));
		if ((bool)equipItem.Icon)
		{
			position.x += position.width + 15f;
			DoInfo(equipItem, null, position, TextManager.GetStr("Equipped"));
		}
		if ((bool)backupItem.Icon)
		{
			position.x += position.width + 15f;
			DoInfo(backupItem, null, position, TextManager.GetStr("Backup"));
		}
	}

	/// <summary>
	/// Draws one card and returns without drawing when the item has no icon. Types up to 6 and type
	/// 10 get the tall background, an equip strip except for type 10, a level line, coloured stat
	/// numbers and a stats table.
	/// </summary>
	private void DoInfo(cnItemDisplayInfo item, cnItemDisplayInfo tempitem, UnityEngine.Rect wRect, string title)
	{
		if ((UnityEngine.Object)(object)item.Icon == null)
		{
			return;
		}
		if (item.iType <= 6 || item.iType == 10)
		{
			UnityEngine.Rect position = new UnityEngine.Rect(wRect.x + 2f, wRect.y + 170f, 305f, 84f);
			UnityEngine.GUI.DrawTexture(wRect, PopupBackTexture);
			if (item.iType != 10)
			{
				UnityEngine.GUI.DrawTexture(position, equipTexture);
			}
		}
		else
		{
			UnityEngine.GUI.DrawTexture(wRect, PopupSmallBack);
		}
		UnityEngine.GUI.BeginGroup(wRect);
		if (UnityEngine.GUI.Button(exitButtonRect, "", UnityEngine.GUI.skin.GetStyle("CloseButton")))
		{
			SoundUtil.ButtonSound();
			bPopMenu = false;
		}
		InventoryManagerScript inventoryManagerScript = (InventoryManagerScript)(object)GlobalManager.GetManager(11).GetComponent(typeof(InventoryManagerScript));
		UnityEngine.GUI.color = UnityEngine.Color.black;
		UnityEngine.GUI.Label(TitleRect, title, UnityEngine.GUI.skin.GetStyle("bigfont14"));
		UnityEngine.GUI.color = UnityEngine.Color.white;
		UnityEngine.GUI.Label(IconRect, "", inventoryManagerScript.FFSlot);
		UnityEngine.GUI.Label(IconRect, item.Icon);
		if (item.iType <= 3)
		{
			// iOpt packs two values. A positive upper 16 bits shows the combine badge, and the
			// lower 16 bits are shown minus one as the enchant level when above 1. iOpt 0x00020004
			// shows the badge and "+3".
			short num = (short)((item.iOpt >> 16) & 0xFFFF);
			if (localized.combine == eCombine.Use && num > 0)
			{
				UnityEngine.GUI.Label(new UnityEngine.Rect(IconRect.x + 36f, IconRect.y + 36f, 26f, 26f), "", (UnityEngine.GUIStyle)"combi");
			}
			if (localized.korEnchant == eKorEnchant.Use)
			{
				int num2 = item.iOpt & 0xFFFF;
				if (num2 > 1)
				{
					num2--;
					UnityEngine.GUI.Label(new UnityEngine.Rect(IconRect.x, IconRect.y + 52f, 25f, 12f), "+" + num2, (UnityEngine.GUIStyle)"enchantlevel");
				}
			}
		}
		UnityEngine.GUILayout.BeginArea(NameRect);
		UnityEngine.GUILayout.Label(item.Name, UnityEngine.GUI.skin.GetStyle("bigfont14"));
		if (item.iType <= 6 || item.iType == 10)
		{
			UnityEngine.GUI.color = UnityEngine.Color.yellow;
			UnityEngine.GUILayout.Label(TextManager.GetStr("level") + " " + item.iLevel, UnityEngine.GUI.skin.GetStyle("bigfont14"));
			UnityEngine.GUI.color = UnityEngine.Color.white;
		}
		UnityEngine.GUILayout.FlexibleSpace();
		UnityEngine.GUILayout.EndArea();
		UnityEngine.GUI.Label(DescriptRect, item.Description);
		if (item.iType <= 6 || item.iType == 10)
		{
			UnityEngine.GUIStyle gUIStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.GetStyle("bigfont14"));
			gUIStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
			// With a comparison item, each stat is coloured against it; without one, -1000 forces
			// white.
			if (tempitem != null && (UnityEngine.Object)(object)tempitem.Icon != null)
			{
				SetColor(tempitem.iPointRat, item.iPointRat);
			}
			else
			{
				SetColor(-1000, item.iPointRat);
			}
			UnityEngine.GUI.Label(rectOneLabel, item.iPointRat.ToString(), gUIStyle);
			if (tempitem != null && (UnityEngine.Object)(object)tempitem.Icon != null)
			{
				SetColor(tempitem.iGroupRat, item.iGroupRat);
			}
			else
			{
				SetColor(-1000, item.iGroupRat);
			}
			UnityEngine.GUI.Label(rectGroupLabel, item.iGroupRat.ToString(), gUIStyle);
			if (tempitem != null && (UnityEngine.Object)(object)tempitem.Icon != null)
			{
				SetColor(tempitem.iDefenseRat, item.iDefenseRat);
			}
			else
			{
				SetColor(-1000, item.iDefenseRat);
			}
			UnityEngine.GUI.Label(rectDefenseLabel, item.iDefenseRat.ToString(), gUIStyle);
			UnityEngine.GUI.color = UnityEngine.Color.white;
			UnityEngine.GUI.Label(rectStatusLabel, TextManager.GetStr("Info"), UnityEngine.GUI.skin.GetStyle("bigfont14"));
			UnityEngine.GUILayout.BeginArea(InfoRect);
			UnityEngine.GUILayout.Label(TextManager.GetStr("STATS"), UnityEngine.GUI.skin.GetStyle("bigfont14"));
			DrawInfo(TextManager.GetStr("Type"), item.TypeName);
			DrawInfo(TextManager.GetStr("Range"), item.RateOfFire);
			DrawInfo(TextManager.GetStr("Rarity"), item.Rarity);
			DrawInfo(TextManager.GetStr("Trade availability"), item.Trade);
			UnityEngine.GUILayout.EndArea();
		}
		UnityEngine.GUI.EndGroup();
	}

	/// <summary>
	/// Colours one stat. -1000 or less means no comparison and gives white; otherwise it is red
	/// when the compared item's value is higher, white when equal and green when lower. Compared 50
	/// against 40 gives red.
	/// </summary>
	private void SetColor(int iTempNum, int iNum)
	{
		if (iTempNum <= -1000)
		{
			UnityEngine.GUI.color = UnityEngine.Color.white;
		}
		else if (iTempNum > iNum)
		{
			UnityEngine.GUI.color = UnityEngine.Color.red;
		}
		else if (iTempNum == iNum)
		{
			UnityEngine.GUI.color = UnityEngine.Color.white;
		}
		else
		{
			UnityEngine.GUI.color = UnityEngine.Color.green;
		}
	}

	/// <summary>
	/// Same colour rule as SetColor, laid out as a label and value row; the colour is reset to
	/// white afterwards.
	/// </summary>
	private void DrawStat(string name, int iTempNum, int iNum)
	{
		UnityEngine.GUILayout.BeginHorizontal();
		UnityEngine.GUILayout.Label(name, UnityEngine.GUI.skin.GetStyle("RightLabel"), UnityEngine.GUILayout.Width(130f), UnityEngine.GUILayout.Height(20f));
		if (iTempNum > -1000)
		{
			if (iTempNum > iNum)
			{
				UnityEngine.GUI.color = UnityEngine.Color.red;
			}
			else if (iTempNum == iNum)
			{
				UnityEngine.GUI.color = UnityEngine.Color.white;
			}
			else
			{
				UnityEngine.GUI.color = UnityEngine.Color.green;
			}
		}
		else
		{
			UnityEngine.GUI.color = UnityEngine.Color.white;
		}
		UnityEngine.GUILayout.Label(iNum.ToString(), UnityEngine.GUI.skin.GetStyle("CenterLabel"), UnityEngine.GUILayout.Width(160f), UnityEngine.GUILayout.Height(20f));
		UnityEngine.GUI.color = UnityEngine.Color.white;
		UnityEngine.GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Values equal to the localized "N/A" are drawn blue.
	/// </summary>
	private void DrawInfo(string name, string info)
	{
		UnityEngine.GUILayout.BeginHorizontal();
		UnityEngine.GUILayout.Label(name, UnityEngine.GUI.skin.GetStyle("RightLabel"), UnityEngine.GUILayout.Width(130f), UnityEngine.GUILayout.Height(20f));
		if (info == TextManager.GetStr("N/A"))
		{
			UnityEngine.GUI.color = UnityEngine.Color.blue;
		}
		UnityEngine.GUILayout.Label(info, UnityEngine.GUI.skin.GetStyle("CenterLabel"), UnityEngine.GUILayout.Width(160f), UnityEngine.GUILayout.Height(20f));
		UnityEngine.GUI.color = UnityEngine.Color.white;
		UnityEngine.GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Opens the inventory popup for a reward slot. Box 0 reads the first id and type arrays, any
	/// other value the second. The item is flagged with isOtherItem. Setting bPopMenu disables the
	/// journal's controls and makes Escape or the journal key close the popup first.
	/// </summary>
	private void SetPopupItem(int iRewardType, int iSlot)
	{
		if (currentReward == null)
		{
			return;
		}
		bPopMenu = true;
		int num;
		int num2;
		if (0 == iRewardType)
		{
			num = currentReward.m_iMissionRewardItemID[iSlot];
			num2 = currentReward.m_iMissionRewarItemType[iSlot];
		}
		else
		{
			num = currentReward.m_iMissionRewardItemID2[iSlot];
			num2 = currentReward.m_iMissionRewardItemType2[iSlot];
		}
		Models.PlayerInventoryItem mClickItem = new Models.PlayerInventoryItem
		{
			iID = num,
			ItemType = (InventoryManagerScript.sItemType)num2,
			isOtherItem = true
		};
		Cached.InventoryManagerScript.mClickItem = mClickItem;
		Cached.InventoryManagerScript.ItemSlotPop(true);
	}

	/// <summary>
	/// Returns a new list of world, guide and nano rows in that order. The entries are
	/// MissionJournalElement objects from the last SortMission, whichever tab that was.
	/// </summary>
	public ArrayList GetCompletedMissions()
	{
		ArrayList arrayList = new ArrayList();
		if (NormalArray != null)
		{
			arrayList.AddRange(NormalArray);
		}
		if (GuideArray != null)
		{
			arrayList.AddRange(GuideArray);
		}
		if (NanoArray != null)
		{
			arrayList.AddRange(NanoArray);
		}
		return arrayList;
	}

	/// <summary>
	/// Records the request in flight: Send(true, id) before sending, and Send(false, 0) when a
	/// reply arrives or the screen opens.
	/// </summary>
	private void Send(bool send, int iTaskID)
	{
		iSendTaskID = iTaskID;
		bSendPacket = send;
	}

	/// <summary>
	/// Draws a name with repeat-mission styling; a missing node gives flag 0. End is called only
	/// when Begin returns true.
	/// </summary>
	private void DrawMissionName(UnityEngine.Rect rect, MissionJournalElement element, string text, string styleName)
	{
		UnityEngine.GUIStyle style = UnityEngine.GUI.skin.GetStyle(styleName);
		int repeatFlag = 0;
		if (element != null && element.mission != null && element.mission.GetMe() != null)
		{
			repeatFlag = element.mission.GetMe().m_iRepeatflag;
		}
		bool repeated = RepeatMissionStyle.Begin(style, repeatFlag);
		UnityEngine.GUI.Label(rect, RepeatMissionStyle.Decorate(text, repeatFlag), style);
		if (repeated)
		{
			RepeatMissionStyle.End();
		}
	}
}
