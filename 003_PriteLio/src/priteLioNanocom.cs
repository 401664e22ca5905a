/*
 * Runs the NanoCom heads-up panel in the top-right corner of the screen: a fusion-matter meter, a
 * tiled minimap with markers, a sliding button menu, a mission tracker, a ring-race timer and a
 * queue of incoming messages. The static SendMessageBox and SendMissionMessageBox calls reach the
 * instance stored by Awake and queue cnNanoMessage entries through SetMessageBox. Update advances
 * the head entry's slide, timer and voice line, and removes it on timeout or after a dialog button
 * sets bPopflag. OnGUI draws the head entry either as a sliding notice or, for invite types, as a
 * modal dialog. Start, LoadAssets and SetAvatar must all have run before drawing, because the draw
 * code reads the managers, textures and avatar components they set.
 */
using System.Collections;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Awake stores each instance in the static pNanocom, so the static message-box calls reach
/// whichever copy woke last.
/// </summary>
public class priteLioNanocom : MonoBehaviour {
    /// <summary>What an event to NanoCom asks for: ELDisplay shows or hides the waypoint.</summary>
    public enum FuncType
    {
        ELDisplay,
    }
    public class MinimapPoint
    {
        public float pointX;
        public float pointY;
    }
    /// <summary>
    /// Awake gives the host GameObject this name; because the field is static, a value set before
    /// Awake is the one used.
    /// </summary>
    public static string OwnName="GameHUD";

    /// <summary>
    /// Largest push-down in pixels that GetNoticePushDown returns. RenderNanoDialog also uses it as
    /// the side of the square dialog icon.
    /// </summary>
    public const float NoticePushHeight = 62f;

    /// <summary>
    /// Menu labels in drawing order, rebuilt by SetAvatar. RenderMenu finds which action a click
    /// means by comparing the label with freshly localized strings. GetMenuContentHeight sizes the
    /// menu background from the label count.
    /// </summary>
    private ArrayList ButtonName = new ArrayList();
    /// <summary>
    /// Minimap marker textures in fixed slots: 0 is the avatar marker and 1 the camera-heading
    /// marker. 2, 28 and 29 mark a waypoint at the same height, above and below. 3 is the off-edge
    /// waypoint arrow, 15 and 16 are used for quest symbols 452 and 451, 17 for group members and
    /// 26 for shinies. NPCs use their table's m_iMapIcon slot.
    /// </summary>
    public Texture[] mapIcons = new Texture[26 + 5 + 2];

    /// <summary>
    /// Skin for all panel drawing; Start reads its styles by name, so each named style has to exist
    /// in it.
    /// </summary>
    public GUISkin pMenuSkin;
    public Texture rtBackImage;
    public Texture rtBackImage2Left;
    public Texture rtBackImage2Right;
    /// <summary>
    /// Meter window image used when the exp bar setting is not EXPBAR_TYPE_SHOW; rtBackImage is the
    /// frame for the ring style, and loadCustom replaces it.
    /// </summary>
    public Texture rtNewBackImage;
    public Texture rtAlarmImage;
    /// <summary>
    /// Ring layers that LoadAssets loads for the ring style. In the other setting only FMBar is
    /// loaded, and it also acts as the loaded flag that OnOwnGUI checks.
    /// </summary>
    public Texture FMBar;
    public Texture FMBarRight;
    public Texture bonusFMBar;
    public Texture bonusFMBarRight;
    public Texture restFMBar;
    public Texture restFMBarRight;
    public Texture backMenuTexture;
    public Texture LineEffect;
    public Material minimapMaterial;
    /// <summary>
    /// Per-instance copy of minimapMaterial, made lazily by RenderMaps, so the per-tile scale and
    /// offset settings apply to the copy rather than to the asset.
    /// </summary>
    private Material minimapMat;
    public Texture plusTexture;
    public Texture minusTexture;
    public Texture mailTexture;

    public Texture NanoComNPCBg;
    public Texture NanoComNanoBg;
    public Texture NanoComUserBg;
    public Texture NanoComEtcBg;

    /// <summary>
    /// Mask bound to the minimap shader's _DecalTex. RenderMaps slices it across tiles so it spans
    /// the whole minimap once.
    /// </summary>
    public Texture MinimapAlpha;
    public Texture RingTexture;
    public Texture blackBack;
    public Texture EmailNoticeTexture;
    public Texture EmailNoticeTextureOver;
    public Texture TaskBustTexture;
    public Texture BoxAlpha;

    /// <summary>
    /// Seconds left of the ring-pickup bounce: NewRingEvent sets it to 1, Update lowers it and
    /// RenderMenu turns it into a vertical offset.
    /// </summary>
    private float fRingEffectTime = 0.0f;
    public Texture BonusTexture;
    /// <summary>
    /// Set by SetNewMail; while it is true and the menu is closed, the mail icon blinks until
    /// Update runs fEMailAlarmTime below zero.
    /// </summary>
    private bool bNewMail = false;
    public float fEMailAlarmTime = 0.0f;

    /// <summary>
    /// Whether the button menu is open. SetViewMenu also starts the slide and sound, while
    /// ForceSetViewMenu changes the state instantly.
    /// </summary>
    public bool bViewMenu = false;
    /// <summary>
    /// Slide progress that falls from 1 to 0 at twice deltaTime, so a slide lasts half a second.
    /// While it is above 0, menu buttons are disabled and hotkeys are ignored.
    /// </summary>
    public float fSlideMenu = 0.0f;
    /// <summary>
    /// Minimap overlay toggles for the waypoint marker (set through ReceiveWayPoint), shiny markers
    /// and NPCs of type 0; every quit path clears all three.
    /// </summary>
    public bool bViewWayPoint = false;
    public bool bViewShiny    = false;
    public bool bViewMob      = false;
    public Vector3 WayPointpt = new Vector3(0, 0, 0);
    /// <summary>
    /// Lifetime in seconds for invite-type messages; ordinary notices get half, so 10 seconds with
    /// the default.
    /// </summary>
    public float fNanoMessageTime = 20.0f;

    /// <summary>
    /// Minimap area relative to the right-aligned panel; RenderMinimap adds Screen.width minus
    /// WindowRect.width to x. InitCycleFMBar shifts it by (12, 1) for the ring style.
    /// </summary>
    public Rect minimapRect = new Rect(14, 12, 148, 148);
    /// <summary>
    /// Meter window size; its width right-aligns the whole panel, the menu and the minimap to the
    /// screen edge.
    /// </summary>
    public Rect WindowRect = new Rect(0, 0, 174, 174);
    public Rect MenuRect = new Rect(0, 0, 178, 294);
    public Rect FMRect = new Rect(0 + 2, 0, 172, 170);
    public Rect plusRect = new Rect(130, 68, 18, 18);
    public Rect minusRect = new Rect(130, 92, 18, 18);
    public Rect mailRect = new Rect(140, 150, 30, 30);

    public string dongName = "map name";
    public Rect dongRect = new Rect(30, 120, 120, 60);
    /// <summary>
    /// Notice layout inside the sliding message group: a background box for each kind of message,
    /// plus title, text and icon positions.
    /// </summary>
    public Rect NanoComNpcBox = new Rect(51, 3, 321, 119);
    public Rect NanoComNanoBox = new Rect((0), 0, 372, 122);
    public Rect NanoComUserBox = new Rect(101, 3, 271, 119);
    public Rect NanoMessageRect = new Rect(0, 0, 372, 122);
    public Rect NanoTitleRect = new Rect(130, 2, 200, 30);
    public Rect NanoTextRect = new Rect(120, 25, 180, 70);
    public Rect NpcIconRect = new Rect(60, 15, 64, 64);
    public Rect NanoIconRect = new Rect(55, 10, 64, 64);
    /// <summary>
    /// Size of the modal dialog; RenderNanoDialog replaces x and y each frame with offsets that
    /// centre it.
    /// </summary>
    public Rect NanoPopupRect = new Rect((0), (0), 520, 164);
    public Rect NanoPopupTextRect = new Rect(90, 30, 340, 104);
    public Rect NanoYesRect = new Rect(334, 124, 150, 25);
    public Rect NanoNoRect = new Rect(44,124, 150, 25);
    public Rect NanoOkRect = new Rect(374,124, 110, 25);
    /// <summary>
    /// Time-machine layout, relative to timeRect, which is right-aligned each frame; the button
    /// responds only while the mouse is inside timeMachineInBoxRect.
    /// </summary>
    public Rect timeMachineRect=new Rect(0,0,410,95);
    public Rect timeMachineBut = new Rect(0,0,270,95);
    public Rect timeMachineInBoxRect = new Rect(43, 15, 187, 38);
    public Rect edRect = new Rect(1, 21, 187, 26);
    /// <summary>
    /// Working copy of edRect whose width RenderMenu recomputes each frame; each row's y comes from
    /// its y plus row height and a 3-pixel gap.
    /// </summary>
    private Rect RenderEDRect = new Rect(1, 21, 187, 26);
    private Rect ButtonRect = new Rect();
    private Rect EMailRect = new Rect(20, 0, 15, 15);
    public GUISkin timeSkin;

    /// <summary>
    /// Category icons indexed by cnNanoMessage.IconIndex, which SetMessageBox sets to 0 through 3.
    /// </summary>
    public Texture[] IconTexture = new Texture[10];
    /// <summary>
    /// The sixteen minimap tiles of a 4 by 4 world grid, filled by LoadAssets from all_minimap_01
    /// to all_minimap_16.
    /// </summary>
    public Texture[] MapTexture = new Texture[16];

	private GameObject	myUser;
	private cnOwnAvatarStatus	myOwnStatus;
	private Status				myStatus;
	private cnAvatarThirdPersonMove		myATP;

	/// <summary>
	/// Zoom from 4 (closest) to 8 (widest). The plus and minus buttons step it by 1, and
	/// RenderMinimap multiplies it by 1/256 to get the visible share of the world.
	/// </summary>
	public float fMiniMapRatio = 8;
	public float fRotateAngleDegrees=0;
    /// <summary>
    /// Pivot, in unscaled GUI coordinates, around which RenderMenu rotates the ring layer;
    /// InitCycleFMBar resets it to (99, 91).
    /// </summary>
    public Vector2 fPivotPoint = new Vector2(99, 91);

    private MiniMapNpc	ClientNPCs;
	private float fCheckTime = 0.0f;
	/// <summary>
	/// Seconds between refreshes of the district name and the future-zone flag in Update.
	/// </summary>
	public float fCheckInterval = 0.5f;
	private NpcContainer pNpcContainer;
	private cnShinyContainer pShinyContainer;
	/// <summary>
	/// Queue of cnNanoMessage entries. Index 0 is the one shown and timed. Invite types are
	/// inserted ahead of ordinary notices, so they reach the front first.
	/// </summary>
	private ArrayList	MsgboxList = new ArrayList();
	/// <summary>
	/// Slide-in progress of the head entry, falling from 1 to 0 at twice deltaTime and reset to 1
	/// whenever a new entry becomes the head. RenderNanoMessage and GetNoticePushDown ease it, and
	/// the voice line waits until it reaches 0.
	/// </summary>
	private float fNewMessagetime = 0.0f;

	private cnMissionManager missionManager;
	
	private cnGroupManager GroupManager;
	private NpcTableScript npcTables = null;
    private QuestItemTableScript questitemTables = null;
	static priteLioNanocom	pNanocom;

	/// <summary>
	/// Set by either dialog button during OnGUI; Update removes the head entry on its next run, so
	/// the list doesn't change in the middle of drawing.
	/// </summary>
	bool bPopflag = false;
	bool bTimeWarp = false;
	/// <summary>
	/// Countdown to the next e-mail update check. SetAvatar zeroes it so a check goes out on the
	/// first ready frame, and each send restarts it at 600 seconds.
	/// </summary>
	float fNewUserMailTime = 60.0f;
	/// <summary>
	/// Task-complete banner state: ReceiveTaskEnd sets a two-second timer, Update counts it down
	/// and RenderMenu fades the banner over its last second.
	/// </summary>
	bool bTaskEnd = false;
	float fTaskEndTimer = 0.0f;
	/// <summary>
	/// False from new mail until the e-mail screen is opened; while false, the E-MAIL row shows a
	/// notice badge.
	/// </summary>
	bool bNewMailSelect = true;
	private Rect timeRect;
	/// <summary>
	/// Tint of the ring's overlay layer, rebuilt each Update from fatigueColorFunc with a pulsing
	/// or fixed alpha.
	/// </summary>
	private Color FMFatigureColor;

	/// <summary>
	/// Fill of the fusion-matter ring in degrees, from 0 to 360, recomputed only when the matter
	/// values change.
	/// </summary>
	private float fDegree=0.0f;

    /// <summary>
    /// Set by SetMessageBox when the queue goes from empty to one entry; Update plays the slide-in
    /// sound once and clears it.
    /// </summary>
    private bool    bPlaySoundFlag = false;	
	/// <summary>
	/// Makes PlayVO start the head message's voice and effect only once; PlaySound clears it
	/// whenever a head slides in.
	/// </summary>
	private bool bPlayVO = false;

	/// <summary>
	/// Styles looked up by name in Start and used while drawing.
	/// </summary>
	private GUIStyle TimePremBut;
    private GUIStyle TimePremButBack;
    private GUIStyle TimeTimeBut;
    private GUIStyle TimeTimebutBack;
    private GUIStyle TimeIcon;
    public Rect rectTimeIcon = new Rect(52, 20, 38, 33);

	private GUIStyle MenuImageWindow;
	private GUIStyle MenuImageWindow2;
	private GUIStyle MenuCenterBox;
    private GUIStyle MenuCenterBox2;
	private GUIStyle MenuBigFont70;
	private GUIStyle MenuBigFont14;
	private GUIStyle MenuMessageText;
	private GUIStyle MenuRedButton;
	private GUIStyle MenuButton;
	private GUIStyle MenuCloseButton;
    private GUIStyle MenuFullscreenToggleF;
    private GUIStyle MenuFullscreenToggleW;
    private GUIStyle MenuSmallFont;

	/// <summary>
	/// Set when the race warning sound has played; it is cleared once the avatar is no longer
	/// racing, so each race warns once.
	/// </summary>
	private bool bPlayRaceTimeOutSound;

    #region Menu layout constants
    const float TRACKER_TOP_GAP = 26f;     // MenuRect.y + WindowRect.height + 26
    const float MENU_BG_TOP_INSET = 20f;   // background top inset above button row
    const float MENU_BG_BOTTOM_PAD = 36f;  // background bottom pad below button row

    const float MENU_FULLSCREEN_GAP = 12f; // gap below background to fullscreen toggle row

    // Interior sprite borders, in px.
    const int MENU_BG_BORDER_L = 16;
    const int MENU_BG_BORDER_R = 20;
    const int MENU_BG_BORDER_T = 8;
    const int MENU_BG_BORDER_B = 8;
    #endregion

    Rect menuBgRect;                // rect we last drew the bg at, used by the fullscreen toggle's Y
    GUIStyle menuBgStyle;           // cached background style, rebuilt when the menu texture changes


    /// <summary>
    /// Kept as a literal rather than a localized string; SetAvatar adds this constant and
    /// RenderMenu matches the same constant.
    /// </summary>
    private const string MENU_ITEM_COLLECTION = "ITEM COLLECTION";

    /// <summary>
    /// Unread count from SetUnreadMailCount, shown after the E-MAIL label when it is positive.
    /// </summary>
    int iUnreadMail = 0;
    /// <summary>
    /// Tracker text built by Update from the selected mission task and cleared when nothing is
    /// tracked; RenderMenu only draws it.
    /// </summary>
    string MissionTitle;
    int MissionRepeatFlag;
    string MissionBody;
    /// <summary>
    /// True while the zone name equals the local name of "The Future"; refreshed every
    /// fCheckInterval and used to show the time-machine button.
    /// </summary>
    bool bFutureZone = false;

    /// <summary>
    /// Last matter values seen by Update; the -1 start makes the first comparison differ, so
    /// fDegree is computed on the first frame.
    /// </summary>
    int iFusionMatter = -1;
    int iMaxFusionMatter = -1;
    private Rect FusionMatterRect = new Rect(0, 0, 0, 0);
    private int iFusionMatterIdx;
    private Vector2 FusionMatterPivot = new Vector2();
    private Vector2 FusionMatterRot = new Vector2();
    public float ddd = 0.5f;
    /// <summary>
    /// True during OnOwnGUI when the head message is an invite type; it disables the menu and
    /// minimap layer beneath the modal dialog.
    /// </summary>
    public bool bNanoComMsg;
    /// <summary>
    /// Right-aligned panel rect rebuilt each OnOwnGUI: meter window width, with the menu height
    /// added.
    /// </summary>
    private Rect NanoRect = new Rect();

    /// <summary>
    /// Working values for RenderMaps and RenderMinimap; each is written before it is read within
    /// the same frame.
    /// </summary>
    private int top;
    private int bottom;
    private int left;
    private int right;
    private float fnRatio;
    private Rect tnRect = new Rect();
    private float xxx;
    private float yyy;
    private Rect nnRect = new Rect();
    private Rect mnRect = new Rect();
    private Rect nnRect2 = new Rect();
    private float xskip;
    private float yskip;
    private Rect mapRect = new Rect();
    private Vector3 UserPosition = new Vector3();
    private Rect tempRect = new Rect();
    private Vector2 vCenter = new Vector2();
    private Vector2 retPos = new Vector2();
    private Rect npcRect = new Rect();
    public Rect bkRect = new Rect();
    private Matrix4x4 ogMatrix;

    /// <summary>
    /// Sends the time-to-go warp request: one csSocketData, sized with Marshal.SizeOf of the
    /// request struct and holding the struct at offset 0, goes into slot 0 of CnEvent(3, 2).
    /// Afterwards the parent, if any, is asked to hide the nano menu.
    /// </summary>
    public void TimeWarp()
    {
        bTimeWarp = true;
        CnEvent TWEvent = new CnEvent(3, 2);
        sP_CL2FE_REQ_PC_TIME_TO_GO_WARP TW_packet = new sP_CL2FE_REQ_PC_TIME_TO_GO_WARP();
        csSocketData TWsocketData = new csSocketData();
        TWsocketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TIME_TO_GO_WARP)), (int)EPacketType.CL2FE_REQ_PC_TIME_TO_GO_WARP);
        TWsocketData.SetStruct(TW_packet, 0);
        TWEvent[0] = TWsocketData;

        CnEvent.SendEvent(TWEvent);

        if (transform.parent)
            transform.parent.SendMessage("ShowNanoMenu", false);
    }

	/// <summary>
	/// Reads the format string with id iStrNum from the message table, fills it with strlist
	/// through AvatarUtil.PrintF and queues it with the given title and icon. It works through
	/// pNanocom, so an instance must have woken first.
	/// </summary>
	public static cnNanoMessage SendMessageBox(string Title, Texture tex, GameObject pMode, int iNpc, int iStrNum, int iButtonType, object obj, string funcName1, string funcName2, params string[] strlist)
	{
		string strMessage= ((MessageElement)TableContainer.GetTableData(6,0,iStrNum)).m_szString;
		return pNanocom.SetMessageBox(pMode, iNpc, 0, AvatarUtil.PrintF(strMessage, strlist), iButtonType, obj, funcName1, funcName2, tex,Title);
	}
    /// <summary>
    /// Same as the overload above, but the format string is given directly rather than as a table
    /// id.
    /// </summary>
    public static cnNanoMessage SendMessageBox(string Title, Texture tex, GameObject pMode, int iNpc, string outstring, int iButtonType, object obj, string funcName1, string funcName2, params string[] strlist)
    {
        return pNanocom.SetMessageBox(pMode, iNpc, 0, AvatarUtil.PrintF(outstring, strlist), iButtonType, obj, funcName1, funcName2, tex,Title);
    }
    
    /// <summary>
    /// Variant without a title or icon; SetMessageBox fills these from the NPC or nano tables or
    /// from the button type.
    /// </summary>
    public static cnNanoMessage SendMessageBox(GameObject pMode, int iNpc, int iStrNum, int iButtonType, object obj = null, string funcName1 = "", string funcName2 = "", params string[] strlist)
	{
		string strMessage= ((MessageElement)TableContainer.GetTableData(6,0,iStrNum)).m_szString;
		return pNanocom.SetMessageBox(pMode, iNpc, 0, AvatarUtil.PrintF(strMessage, strlist), iButtonType, obj, funcName1, funcName2, null,null);
	}

    /// <summary>
    /// Same as the overload above, but takes the text directly.
    /// </summary>
    public static cnNanoMessage SendMessageBox(GameObject pMode, int iNpc, string outstring, int iButtonType, object obj = null, string funcName1 = "", string funcName2 = "", params string[] strlist)
    {
        return pNanocom.SetMessageBox(pMode, iNpc, 0, AvatarUtil.PrintF(outstring, strlist), iButtonType, obj, funcName1, funcName2, null, null);
    }

    /// <summary>
    /// The only entry point that passes a nano id, which SetMessageBox uses for MISSION_INFO
    /// messages to pick the nano icon.
    /// </summary>
    public static cnNanoMessage SendMissionMessageBox(GameObject pMode, int iNpc,int iNano, string outstring, int iButtonType, object obj, string funcName1, string funcName2, params string[] strlist)
    {        
        return pNanocom.SetMessageBox(pMode, iNpc,iNano, AvatarUtil.PrintF(outstring, strlist), iButtonType, obj, funcName1, funcName2, null,null);
    }

    /// <summary>
    /// Builds a cnNanoMessage and queues it. Types below NPCGROUP_INVITE are notices: they get NPC
    /// or nano art from the tables, join the end of the queue and go to chat as NANO_COM text.
    /// Types at or above it are invites: they go ahead of the first queued notice and go to chat as
    /// NANO_JOURNAL. funcName1 and funcName2 are the SendMessage targets for the Yes and No
    /// buttons, both receiving obj; the second also fires on timeout.
    /// </summary>
    public cnNanoMessage SetMessageBox(GameObject pMode, int iNpc, int iNano, string outstring, int iButtonType, object obj, string funcName1, string funcName2, Texture tex,string Gtitle)
    {
        cnNanoMessage pMessage = new cnNanoMessage();

        pMessage.OutString = outstring;
        pMessage.ButtonType = iButtonType;
        // With the default fNanoMessageTime of 20, an invite lasts 20 seconds and a notice 10.
        if (iButtonType >= ((int)NanoComType.NPCGROUP_INVITE))
        {
            pMessage.fMaxTimer = fNanoMessageTime;
        }
        else
        {
            pMessage.fMaxTimer = fNanoMessageTime * 0.5f;
        }
        pMessage.pTargetGame = pMode;
        pMessage.CallFuncName[0] = funcName1;
        pMessage.CallFuncName[1] = funcName2;
        pMessage.IconIndex = 0;
        pMessage.IconTexture = tex;
        pMessage.TitleString = Gtitle;        

        if (iButtonType < ((int)NanoComType.NPCGROUP_INVITE))
        {
            // A DATA_RECV message from an NPC takes its icon from GetNpcIconTexture, its title
            // from the NPC name and its voice clip from the name entry's m_strComment2, replacing
            // any tex and Gtitle passed in.
            if (iNpc > 0 && iButtonType == ((int)NanoComType.DATA_RECV))
            {
                NpcTableElement Npc = (NpcTableElement)TableContainer.GetTableData((int)ETABLETYPE.NPC_TABLE, 0, iNpc);
                IconElement pIconInfo = (IconElement)TableContainer.GetTableData((int)ETABLETYPE.NPC_TABLE, 3, Npc.m_iIcon1);

                pMessage.IconTexture = GetNpcIconTexture(pIconInfo);

                StringTableElement NpcName = (StringTableElement)TableContainer.GetTableData((int)ETABLETYPE.NPC_TABLE, 1, Npc.m_iNpcName);
                pMessage.TitleString = NpcName.m_strName;
                pMessage.soundName = NpcName.m_strComment2;
            }
            else if (iNpc > 0 && iButtonType == ((int)NanoComType.MISSION_INFO))
            {
                // MISSION_INFO takes its icon from the nano table; in the tutorial, nano 1 is used
                // whatever iNano is. The NPC supplies only the voice clip, and the title is a
                // fixed localized string.
                int iNanoNum = iNano;
                if (cntutorialscript.bTutorial == true)        // 튜토일때..테스트
                {
                    iNanoNum = 1;
                }
                NanoElement pNanoElement = (NanoElement)TableContainer.GetTableData((int)ETABLETYPE.NANO_TABLE, 0, iNanoNum);
                IconElement pNanoIcon = (IconElement)TableContainer.GetTableData((int)ETABLETYPE.NANO_TABLE, 3, pNanoElement.m_iIcon1);
                pMessage.IconTexture = AvatarUtil.GetIconTexture(pNanoIcon, 0);

                NpcTableElement Npc = (NpcTableElement)TableContainer.GetTableData((int)ETABLETYPE.NPC_TABLE, 0, iNpc);
                StringTableElement NpcName = (StringTableElement)TableContainer.GetTableData((int)ETABLETYPE.NPC_TABLE, 1, Npc.m_iNpcName);
                pMessage.soundName = NpcName.m_strComment2;                

                pMessage.TitleString = TextManager.GetStr("New Nano Mission!");
            }
            // Category titles and icon slots. The trade case keeps a caller's non-empty title,
            // while the other cases overwrite it. Club, recall and skill messages keep IconIndex
            // 0.
            switch (iButtonType)
            {
                case ((int)NanoComType.TRADE_INVITE):                
                case 12:
                    if (string.IsNullOrEmpty(Gtitle))
                    {
                        pMessage.TitleString = TextManager.GetStr("Trade Invitation");
                    }
                    pMessage.IconIndex = 1;
                    break;
                case ((int)NanoComType.BUDDY_INVITE):
                case 5:
                case 13:
                    pMessage.TitleString = TextManager.GetStr("Buddy request");
                    pMessage.IconIndex = 2;
                    break;
                case 3:
                case 14:
                    pMessage.TitleString = TextManager.GetStr("Group Invitation");
                    pMessage.IconIndex = 3;
                    break;
                case 4:
                case 15:
                    pMessage.TitleString = TextManager.GetStr("Club request");                    
                    break;
                case ((int)NanoComType.WARP_USE_POINT):
                    pMessage.TitleString = TextManager.GetStr("Recall Point");
                    break;
                case ((int)NanoComType.SKILL_TIME):
                    pMessage.TitleString = TextManager.GetStr("Skill Message");
                    break;
            }
            pMessage.InputObject = obj;
            // An empty queue means this entry is the head at once, so its slide-in starts from 1.
            if (MsgboxList.Count == 0)
                fNewMessagetime = 1.0f;
            MsgboxList.Add(pMessage);
            PriteLioChat.AddEventString((int)EEventStringColorType.NANO_COM, pMessage.TitleString + ": " + pMessage.OutString);
        } 
        else 
        {
            // Same category mapping as in the notice branch.
            switch (iButtonType)
            {
                case ((int)NanoComType.TRADE_INVITE):
                case 12:
                    if (string.IsNullOrEmpty(Gtitle))
                    {
                        pMessage.TitleString = TextManager.GetStr("Trade Invitation");
                    }
                    pMessage.IconIndex = 1;
                    break;
                case ((int)NanoComType.BUDDY_INVITE):
                case 5:
                case 13:
                    pMessage.TitleString = TextManager.GetStr("Buddy request");
                    pMessage.IconIndex = 2;
                    break;
                case 3:
                case 14:
                    pMessage.TitleString = TextManager.GetStr("Group Invitation");
                    pMessage.IconIndex = 3;
                    break;
                case 4:
                case 15:
                    pMessage.TitleString = TextManager.GetStr("Club request");
                    break;
                case ((int)NanoComType.WARP_USE_POINT):
                    pMessage.TitleString = TextManager.GetStr("Recall Point");
                    break;
                case ((int)NanoComType.SKILL_TIME):
                    pMessage.TitleString = TextManager.GetStr("Skill Message");
                    break;
            }
            pMessage.InputObject = obj;
            if (MsgboxList.Count == 0)
            {
                MsgboxList.Add(pMessage);
                fNewMessagetime = 1.0f;
            }
            else
            {
                bool iOk = false;
                // Inserts before the first notice, so invites stay in arrival order among
                // themselves but go ahead of every notice. For example, [invite A, notice B] plus
                // invite C becomes [A, C, B]. An insert at index 0 moves the shown notice back and
                // restarts the slide-in.
                for(int i = 0; i<MsgboxList.Count; i++)
                {                     
                    if (((cnNanoMessage)MsgboxList[i]).ButtonType < ((int)NanoComType.NPCGROUP_INVITE))
                    {
                        MsgboxList.Insert(i, pMessage);
                        if(i == 0)
                            fNewMessagetime = 1.0f;
                        iOk = true;
                        break;
                    }
                }
                // No notice is queued, so the invite goes to the end.
                if(!iOk)
                    MsgboxList.Add(pMessage);
            }
            PriteLioChat.AddEventString((int)EEventStringColorType.NANO_JOURNAL, pMessage.TitleString + ": " + pMessage.OutString);
        }

        // A count of 1 means the queue was empty, so Update plays the slide-in sound on the next
        // frame; a head replaced through the insert at index 0 does not set this flag.
        if(MsgboxList.Count == 1)
            bPlaySoundFlag = true;

        return pMessage;
    }

    // NPC icons from the upper icon range are taken from the custom bundle when it has them
    private static Texture GetNpcIconTexture(IconElement iconElem)
    {
        // A null icon element gives a null texture, and RenderNanoMessage then draws no icon
        // because it checks for null.
        if (iconElem == null) return null;

        const int HNPC_ICON_LOW = 137;

        if (iconElem.m_iIconNumber >= HNPC_ICON_LOW)
        {
            // The bundle path uses AvatarUtil.GetIconName, so the bundle files must follow the
            // stock icon naming; a lower icon number or a missing file falls through to the stock
            // texture.
            Texture bundleTexture = AssetLoader.LoadCustom(
                "FFRGui/Icons/HNpc/" + AvatarUtil.GetIconName(iconElem) + ".png",
                typeof(Texture), true, true) as Texture;

            if (bundleTexture != null)
                return bundleTexture;
        }

        return AvatarUtil.GetIconTexture(iconElem, 0);
    }

    /// <summary>
    /// Returns how far other notices should move down while a NanoCom message is up. With p =
    /// fNewMessagetime, t = sin²(p²·π/2) and the result is (1 − t)·62, matching the width
    /// RenderNanoMessage gives the notice. p = 1 gives 0 pixels, p = 0.5 gives about 53, and p = 0
    /// (fully in) gives 62. It returns 0 with no instance, an empty queue or during a scene event.
    /// </summary>
    public static float GetNoticePushDown()
	{
		priteLioNanocom pCom = pNanocom;
		if (pCom == null || pCom.MsgboxList == null || pCom.MsgboxList.Count == 0) return 0f;
		if (cntutorialscript.IsSceneEvent()) return 0f;

		float t = Mathf.Sin(pCom.fNewMessagetime * pCom.fNewMessagetime * Mathf.PI * 0.5f);
		t *= t;
		return (1f - t) * priteLioNanocom.NoticePushHeight;
	}

    /// <summary>
    /// After a removal, plays the slide-in sound when another entry is waiting and re-arms its
    /// voice line, or the slide-out sound once the queue is empty.
    /// </summary>
    private void PlaySound()
    {
        if (MsgboxList.Count > 0)
        {
            SoundUtil.Playsound("Comm_SlideIn");
			bPlayVO = false;
        }
        else
        {
            SoundUtil.Playsound("Comm_SlideOut");            
        }
    }
	/// <summary>
	/// Called from Update once the head has finished sliding in. It plays the message's voice clip
	/// on the main camera when one is set, and for button type 10 starts the avatar's
	/// NanoTimeEffect coroutine. It needs a non-empty queue and a bound avatar.
	/// </summary>
	private void PlayVO()
	{	
		if( false == bPlayVO )
		{
			bPlayVO = true;
			cnNanoMessage pMessage = (cnNanoMessage)MsgboxList[0];
			if( pMessage.soundName != null )
			{
				AvatarUtil.CallVoicePlay( Camera.main.transform, pMessage.soundName, eVoice.NanoComMessage );
			}

            if (pMessage.ButtonType == 10)  // NANO MISSION
            {
                myOwnStatus.StartCoroutine(myOwnStatus.NanoTimeEffect());  // START NANO EFFECT                        
            }             
		}
	}

    /// <summary>
    /// Opens or closes the menu with animation: fSlideMenu = 1 starts the half-second slide in
    /// RenderMenu, during which buttons are disabled.
    /// </summary>
    public void SetViewMenu(bool bView)
    {
        bViewMenu = bView;
        fSlideMenu = 1.0f;
        if (bViewMenu)
            SoundUtil.Playsound("Open_Screen");
        else
            SoundUtil.Playsound("Close_Screen");
    }

    /// <summary>
    /// Changes the menu state with no slide and no sound; with fSlideMenu at 0 the new state shows
    /// on the next draw.
    /// </summary>
    public void ForceSetViewMenu(bool bView)
    {
        bViewMenu = bView;
        fSlideMenu = 0.0f;
    }

    /// <summary>
    /// Starts the two-second task banner. Update counts it down only while the menu is closed and
    /// not sliding, which is the only time RenderMenu draws it, so the banner keeps its full time.
    /// </summary>
    public void ReceiveTaskEnd()
    {
        bTaskEnd = true;
        fTaskEndTimer = 2.0f;
    }

    /// <summary>
    /// Coroutine started by Start. It swaps in the custom minimap frame, retrying the bundle load
    /// once a second until it returns a texture, and then replaces the menu background if the
    /// bundle has one. A new backMenuTexture makes DrawMenuBackground rebuild its cached style on
    /// the next draw.
    /// </summary>
    private IEnumerator loadCustom()
    {
        Logger.LogWarning("rtBackImage: " + rtBackImage.name + " rtBackImage2Left: " +
        rtBackImage2Left.name + " rtBackImage2Right: " + rtBackImage2Right.name);

        Texture2D img = AssetLoader.LoadCustom("FFRGui/minimap/nanocom_minimap.png",
            typeof(Texture2D), true,true) as Texture2D;
        // If the frame never loads, the loop keeps waiting and the menu background step is never
        // reached.
        while(img == null)
        {
            img = AssetLoader.LoadCustom("FFRGui/minimap/nanocom_minimap.png",
            typeof(Texture2D), true, true) as Texture2D;
            yield return new WaitForSeconds(1);
        }

        rtBackImage = img;

            Texture2D menuBox = AssetLoadHandler.LoadCustomIfExists("FFRGui/Common/menu_box.png", typeof(Texture2D)) as Texture2D;
            if (menuBox != null) backMenuTexture = menuBox;
            else Logger.LogWarning("priteLioNanocom: FFRGui/Common/menu_box.png not in bundle, keeping stock menu background");
    }

    /// <summary>
    /// Caches named styles from both skins, requests the minimap NPC object through an event, and
    /// fetches the shiny, NPC, mission and group managers from GlobalManager. Update, RenderMenu
    /// and RenderMinimap use these managers directly, so each must be registered before this runs.
    /// </summary>
    void Start ()
	{
        ogMatrix = GUI.matrix;
        TimePremBut = timeSkin.GetStyle("premBut");
        TimePremButBack = timeSkin.GetStyle("premButBack");
        TimeTimeBut = timeSkin.GetStyle("timeBut");
        TimeTimebutBack = timeSkin.GetStyle("timeButBack");
        TimeIcon = timeSkin.GetStyle("timeicon");
		
  		MenuImageWindow = pMenuSkin.GetStyle("imagewindow");
		MenuImageWindow2 = pMenuSkin.GetStyle("imagewindow2");
        MenuCenterBox2 = pMenuSkin.GetStyle("centerbox2");
		MenuCenterBox = pMenuSkin.GetStyle("centerbox");
		MenuBigFont70 = pMenuSkin.GetStyle("BigFont70");
		MenuBigFont14 = pMenuSkin.GetStyle("BIGFont14");
		MenuMessageText = pMenuSkin.GetStyle("messagetext");
		MenuRedButton = pMenuSkin.GetStyle("RedButton");
        MenuCloseButton = pMenuSkin.GetStyle("closebutton");
        MenuFullscreenToggleF = pMenuSkin.GetStyle("FullscreenToggleF");
        MenuFullscreenToggleW = pMenuSkin.GetStyle("FullscreenToggleW");
        MenuSmallFont = pMenuSkin.GetStyle("smallfont");

		// The result is read back from slot 0 of the same event once SendEvent returns, so this
		// code expects the handler to fill it during the call.
		CnEvent ClientEvent = new CnEvent(9, 0);
		CnEvent.SendEvent(ClientEvent);
		ClientNPCs = (MiniMapNpc)ClientEvent[0];
		fCheckTime = Time.time;

        GameObject pShinyContainerObject = GlobalManager.GetManager((int)EGLOBAL_OBJECT.ShinyContainer);
        pShinyContainer = pShinyContainerObject.GetComponent(typeof(cnShinyContainer)) as cnShinyContainer;

        GameObject pNpcContainerObject = GlobalManager.GetManager((int)EGLOBAL_OBJECT.NPC_CONTAINER);
        pNpcContainer = pNpcContainerObject.GetComponent(typeof(NpcContainer)) as NpcContainer;

        GameObject missionManagerObject = GlobalManager.GetManager((int)EGLOBAL_OBJECT.MISSION_MANAGER);
        missionManager = missionManagerObject.GetComponent(typeof(cnMissionManager)) as cnMissionManager;

		GameObject GroupMangaerObject = GlobalManager.GetManager((int)EGLOBAL_OBJECT.GROUP_MANAGER);
		GroupManager = GroupMangaerObject.GetComponent(typeof(cnGroupManager)) as cnGroupManager;
        // Resets edRect to its default, overriding any inspector value; RenderMenu derives the
        // button width from its x.
        edRect = new Rect(1, 21, 187, 26);
        StartCoroutine(loadCustom());
	}

	/// <summary>
	/// Loads tables and textures on demand, skipping any already set, so repeated calls are cheap.
	/// Update does nothing until npcTables is set here, and OnOwnGUI draws nothing until FMBar is
	/// set. With the ring setting it loads six ring textures and moves the layout through
	/// InitCycleFMBar; otherwise it loads the single fusionmeter.psd.
	/// </summary>
	public void LoadAssets()
	{
		if(npcTables == null)
			npcTables = (NpcTableScript)TableContainer.GetTable((int)ETABLETYPE.NPC_TABLE);	
        if (questitemTables == null)
            questitemTables = (QuestItemTableScript)TableContainer.GetTable((int)ETABLETYPE.QUESTITEM_TABLE);	

		for(int i = 0; i < 16; i++)
		{
			if(MapTexture[i]==null)
			{
				// ToString("00") gives zero-padded names: i = 0 loads all_minimap_01 and i = 15
				// loads all_minimap_16.
				MapTexture[i] = AssetLoader.Load("TutorialAssets/all_minimap_" + (i + 1).ToString("00") + ".png", typeof(Texture), true, false, true) as Texture;
			}
		}

		if(FMBar==null)
		{			
			if (localized.expBartype == eExpBar.EXPBAR_TYPE_SHOW)
			{				
				FMBar = AssetLoader.Load("TutorialAssets/fusionmeter_regular.png", typeof(Texture), true, false, true) as Texture;

                FMBarRight = AssetLoader.Load("TutorialAssets/fusionmeter_regular_right.png", typeof(Texture), true, false, true) as Texture;
				restFMBar = AssetLoader.Load("TutorialAssets/fusionmeter_fatigued.png", typeof(Texture), true, false, true) as Texture;
                restFMBarRight = AssetLoader.Load("TutorialAssets/fusionmeter_fatigued_right.png", typeof(Texture), true, false, true) as Texture;
				bonusFMBar = AssetLoader.Load("TutorialAssets/fusionmeter_bonus.png", typeof(Texture), true, false, true) as Texture;
				bonusFMBarRight = AssetLoader.Load("TutorialAssets/fusionmeter_bonus_right.png", typeof(Texture), true, false, true) as Texture;
				InitCycleFMBar();
			}
			else
			{			
				FMBar = AssetLoader.Load("TutorialAssets/fusionmeter.psd", typeof(Texture), true, false, true) as Texture;
			}
		}
        if (minimapMaterial == null)
            minimapMaterial = (Material)AssetLoader.Load("TutorialAssets/MiniMap.mat", typeof(Material), true, false, true);
	}

	/// <summary>
	/// Adjusts the layout for the ring meter. WindowRect is set to absolute values, while
	/// minimapRect, MenuRect and dongRect are shifted from their current values, so calling it
	/// again would shift them again. For example, minimapRect moves from (14, 12) to (26, 13).
	/// </summary>
	private void InitCycleFMBar()
	{	
        WindowRect.x = 7; WindowRect.y = -4; WindowRect.width = 187; WindowRect.height = 183;
		minimapRect.x += 12; minimapRect.y += 1;
        MenuRect.y -= 7;
		dongRect.x += 12; dongRect.y += 1;	
		fPivotPoint.x = 99; fPivotPoint.y = 91;
	}
	/// <summary>
	/// Runs before any Start, so the static API and the object name are in place as soon as the
	/// component exists.
	/// </summary>
	void Awake ()
	{
		transform.name = OwnName;
		pNanocom = this;
	}
	

	/// <summary>
	/// Binds the panel to the avatar whose transform is passed in and resets per-avatar state.
	/// Labels are rebuilt in menu order, with ITEM COLLECTION only when that feature is on and SKIN
	/// PICKER left unlocalized. Zeroing fNewUserMailTime makes Update send a mail check on the next
	/// ready frame, and clearing MsgboxList drops messages left from an earlier avatar.
	/// </summary>
	void SetAvatar(Transform tr)
	{
		ButtonName.Clear();
		ButtonName.Add(TextManager.GetStr("MY STUFF"));
		ButtonName.Add(TextManager.GetStr("JOURNAL"));
		if( localized.itemCollection == eItemCollection.ItemCollection_ON )
		{
			ButtonName.Add( MENU_ITEM_COLLECTION );
		}        
		ButtonName.Add(TextManager.GetStr("E-MAIL"));        
		ButtonName.Add(TextManager.GetStr("MAP"));        

		ButtonName.Add(TextManager.GetStr("SETTINGS"));

        ButtonName.Add(TextManager.GetStr("GAME GUIDE"));
        ButtonName.Add("SKIN PICKER");
		ButtonName.Add(TextManager.GetStr("EXIT GAME"));        

		bTimeWarp = false;
		
		bNewMailSelect = true;
		fNewUserMailTime = 0;
		iUnreadMail = 0;
		myUser = tr.gameObject;
		myOwnStatus = (cnOwnAvatarStatus)myUser.GetComponent(typeof(cnOwnAvatarStatus));
		myStatus = (Status)myUser.GetComponent(typeof(Status));
		myATP = (cnAvatarThirdPersonMove)myUser.GetComponent(typeof(cnAvatarThirdPersonMove));
		MsgboxList.Clear();
	}

	/// <summary>
	/// Plays the arrival sound, blinks the mail icon for two seconds and raises the E-MAIL badge
	/// until OnEMail runs.
	/// </summary>
	void SetNewMail(int iType)
	{
		SoundUtil.Playsound("Email_Arrived");
		bNewMail = true;
		fEMailAlarmTime = 2;
		bNewMailSelect = false;
	}

	/// <summary>
	/// Negative counts are clamped to 0; a count of 3 makes the menu show "E-MAIL (3)".
	/// </summary>
	void SetUnreadMailCount(int iCount)
	{
		iUnreadMail = (iCount > 0) ? iCount : 0;
	}

	/// <summary>
	/// Starts a one-second bounce of the ring counter in the race panel.
	/// </summary>
	public void NewRingEvent()
	{
		fRingEffectTime = 1.0f;
	}
	/// <summary>
	/// Per-frame state for the panel; it runs only once the game is ready and LoadAssets has set
	/// npcTables. In order, it counts down the task banner, race warning, mail blink and fatigue
	/// tint, then recomputes the ring angle. It then advances the message queue, handles menu
	/// hotkeys, rebuilds the tracker text and schedules the mail check. The queue and slide timers
	/// pause during scene events.
	/// </summary>
	void Update ()
	{
		if( false == GameFrame.IsReadyForPlay() || null == npcTables )
			return;

		// The banner timer runs only in the state where RenderMenu draws the banner, so it is
		// never used up behind the open menu.
		if (false == bViewMenu && fSlideMenu <= 0.0f && bTaskEnd)
		{
			fTaskEndTimer -= Time.deltaTime;
			if (fTaskEndTimer < 0.0f) bTaskEnd = false;
		}

		//레이스 타임 아웃 10초전.
		if( myOwnStatus && myOwnStatus.bRingRace ) 
		{
			// Remaining race time is the limit minus the time since fStartTime; the sound plays
			// once when it drops below 11 seconds.
			if( ((myOwnStatus.fRaceLimitTime) - (Time.time - myOwnStatus.fStartTime)) < 11.0f )
			{
				if( false == bPlayRaceTimeOutSound )
				{
					bPlayRaceTimeOutSound = true;
					SoundUtil.Playsound( "Timer_Race" );
				}
			}
		}
		else
		{
			bPlayRaceTimeOutSound = false;
		}

		if(bNewMail == true)
		{
			fEMailAlarmTime -= Time.deltaTime;

			if(fEMailAlarmTime < 0)
			{
				bNewMail = false;
			}
		}
		
		if(localized.expBartype == eExpBar.EXPBAR_TYPE_SHOW)
		{
			// For fatigue levels 0 and 1, the overlay alpha pulses once a second when the fatigue
			// value is below 50 and once every two seconds otherwise. For level 2, alpha is 0 at a
			// value of 0 or less, pulses below 50 and stays at 1 from 50 up.
			if(myOwnStatus && myOwnStatus.iFatigureLevel<=1)
			{				
				fatigueColorFunc(ref FMFatigureColor);			
				if(myOwnStatus.iFatigureValue<50)
				{
					FMFatigureColor.a = Mathf.Abs(Mathf.Cos(Time.time*Mathf.PI*1.0f));
				}
				else
				{
					FMFatigureColor.a = Mathf.Abs(Mathf.Cos(Time.time*Mathf.PI*0.5f));
				}
			}			
			else if(myOwnStatus && myOwnStatus.iFatigureLevel==2) // 휴식모드
			{

				fatigueColorFunc(ref FMFatigureColor);
				if(myOwnStatus.iFatigureValue<=0)
				{
					FMFatigureColor.a = 0;
				}
				else if(myOwnStatus.iFatigureValue<50)
				{
					FMFatigureColor.a = Mathf.Abs(Mathf.Cos(Time.time*Mathf.PI*1.0f));
				}
				else
				{
					FMFatigureColor.a = 1.0f;
				}
			}
			
			// The angle is recomputed only when the current or max matter changes. The ratio is
			// clamped to 0..1, and a max of 0 or less gives 0. For example, 300 of 1200 gives 90
			// degrees and 1500 of 1200 gives 360.
			if(myOwnStatus && ((iFusionMatter!=myOwnStatus.iFusionMatter) || (iMaxFusionMatter!=myOwnStatus.iMaxFusionMatter)) )
			{
                iFusionMatter = myOwnStatus.iFusionMatter;
                iMaxFusionMatter = myOwnStatus.iMaxFusionMatter;
                fDegree = (iMaxFusionMatter <= 0) ? 0.0f : 360.0f * Mathf.Max(0.0f, Mathf.Min(1.0f, iFusionMatter / (float)iMaxFusionMatter));
			}
		}
		
        if(cntutorialscript.IsSceneEvent()==false)
        {
            if (MsgboxList.Count > 0)
            {
                // Twice real time, so a message slides fully in after half a second.
                fNewMessagetime -= Time.deltaTime * 2.0f;
                if (fNewMessagetime < 0.0f)
                {
                    fNewMessagetime = 0.0f;
                }
            }

            if (fSlideMenu > 0.0f)
            {
                fSlideMenu -= Time.deltaTime * 2f;
            }
            // Zone lookups are throttled to fCheckInterval; the future-zone flag controls the
            // time-machine button in OnOwnGUI.
            if (Time.time - fCheckTime > fCheckInterval)
            {
                fCheckTime = Time.time;

                dongName = WorldDataContainer.GetDongName();

                if (WorldDataContainer.GetZoneName() == WorldDataContainer.GetLocalZoneName("The Future"))
                {
                    bFutureZone = true;
                }
                else
                {
                    bFutureZone = false;
                }
            }

            // The sound deferred from SetMessageBox; several messages queued in one frame from an
            // empty queue still play it once.
            if (bPlaySoundFlag)
            {
                PlaySound();
                bPlaySoundFlag = false;
            }

            if (MsgboxList.Count > 0)
            {
                // A dialog button was pressed in OnGUI, so the head is removed here and the next
                // entry, if any, slides in from 1.
                if (bPopflag == true)
                {
                    MsgboxList.RemoveAt(0);

                    bPopflag = false;
                    fNewMessagetime = 1f;
                    PlaySound();
                }
                else
                {
                    cnNanoMessage pMessage = (cnNanoMessage)MsgboxList[0];
                    // Only the head's timer runs, so queued entries keep their full lifetime until
                    // they reach the front.
                    pMessage.fMaxTimer -= Time.deltaTime;
                    if (pMessage.fMaxTimer < 0f)
                    {
                        // On timeout the second callback, the same one the No button sends, is
                        // called with InputObject before the entry is removed.
                        if (pMessage.pTargetGame != null && pMessage.CallFuncName[1] != null && pMessage.CallFuncName[1].Length > 0)
                        {
                            pMessage.pTargetGame.SendMessage(pMessage.CallFuncName[1], pMessage.InputObject);
                        }

                        MsgboxList.RemoveAt(0);
                        fNewMessagetime = 1.0f;
                        PlaySound();
                    }
                    else
                    {
						// The voice waits until the slide-in has finished.
						if( fNewMessagetime <= 0.0f )
						{
							PlayVO();
						}
                    }
                }
            }
        }

		if(fRingEffectTime > 0) fRingEffectTime -= Time.deltaTime;

        if (fSlideMenu <= 0)
        {
            // Hotkeys and axes act only when the menu is closed and settled, with no system popup,
            // no tutorial and Cached.AnyInputActive false.
            if (bViewMenu == false && !cnSystemMessageManager.IsSysPopUp() && cntutorialscript.bTutorial == false
                && !Cached.AnyInputActive )
            {
                float hInput = ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.LeftRight);
                float vInput = ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.Vertical);
                // An axis counts once it passes ±0.3: positive horizontal opens My Stuff, negative
                // horizontal the journal and positive vertical the inbox. Only the first matching
                // branch runs each frame.
                if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.NanoMyStuff) || hInput > 0.3f)  // IT-1
                {
                    OnStatus();
                } 
                else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.NanoBook) || hInput > 0.3f)
                {
                    OnNanoBook();
                }
                else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.NanoJournal) || hInput < -0.3f)
                {
                    OnJournal();
                }
                else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.NanoInbox) || vInput > 0.3f)
                {
                    OnEMail();
                }
                else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.NanoMap))
                {
                    OnWorldMap();
                }
                else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.NanoSettings))
                {
                    OnOption();
                }
                else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Menu) && !ProvidenceClient.IsPiloting)
                {   // escape,
                    if (Helpers.GuiHelper.GetGUICount(Enums.GUIType.UI) > 0)
                    {
                        return;
                    }
                    CnEvent cme = new CnEvent((int)EEventType.GUI, (int)EHUDGui.GAME_MENU);
                    CnEvent.SendEvent(cme);
                    if (cme.iReturn == 1)
                    {
                        OnQuitMenu();
                    }
                }
            }
        }
		
		// Mission Title
		if(missionManager.SelectMissionTask!=null && missionManager.m_ActivateMissionList.Count > 0 && cnOption.displayOption.bCurrentObjective && fSlideMenu <= 0)
		{
            // Tracker text is rebuilt every frame while a task is selected, a mission is active,
            // the objective option is on and the menu is not sliding; otherwise the three fields
            // are cleared.
            MissionRepeatFlag = missionManager.SelectMissionTask.GetMe().m_iRepeatflag;
            MissionTitle = RepeatMissionStyle.Decorate(missionManager.missionscript.m_pMissionStringData[missionManager.SelectMissionTask.GetMe().m_iHMissionName].m_pstrNameString, MissionRepeatFlag);
            MissionBody = missionManager.missionscript.m_pMissionStringData[missionManager.SelectMissionTask.GetMe().m_iHCurrentObjective].m_pstrNameString;

			if(missionManager.SelectMissionTask.GetMe().m_iSTGrantTimer>0)
			{
				// Timed tasks add the remaining seconds, truncated to a whole number.
				int iRemainTime = (int)missionManager.SelectMissionTask.m_fRemainTime;
				//자동 만료 시간을 표시해 준다.
				MissionBody = MissionBody+ "\n" + TextManager.GetStr("Remaining time") + ": " + iRemainTime;
			}

			bool bNeedEnter = false;

			// 처치해야하는거..
			for(int i = 0; i < 3; i++)
			{
				// Up to three kill targets, each shown as name : killed/needed. Killed is needed
				// minus remaining and is capped at needed; for example, need 5 and remaining 2
				// gives "name : 3/5".
				if(missionManager.SelectMissionTask.GetMe().m_iCSUEnemyID[i]>0 && missionManager.SelectMissionTask.GetMe().m_iCSUNumToKill[i]>0)
				{	
					int iMob = (int)npcTables.m_pNpcData[missionManager.SelectMissionTask.GetMe().m_iCSUEnemyID[i]].m_iNpcName;
					
					int iKillmob = missionManager.SelectMissionTask.GetMe().m_iCSUNumToKill[i] - missionManager.SelectMissionTask.m_aiCurrentRemainEnemyNum[i];
					
					if(iKillmob > missionManager.SelectMissionTask.GetMe().m_iCSUNumToKill[i])
					{
						iKillmob = missionManager.SelectMissionTask.GetMe().m_iCSUNumToKill[i];
					}
					
					// Only the first kill line gets an extra newline before it, which separates
					// the list from the objective with a blank line.
					if ( false == bNeedEnter )
					{
						MissionBody = MissionBody + "\n";
					}
					MissionBody = MissionBody + npcTables.m_pNpcStringData[iMob].m_strName 
						+ " : " 
						+ Mathf.Min(iKillmob, missionManager.SelectMissionTask.GetMe().m_iCSUNumToKill[i]) 
						+ "/" 
						+ missionManager.SelectMissionTask.GetMe().m_iCSUNumToKill[i];

					bNeedEnter = true;					
					MissionBody = MissionBody + "\n";
				}				
			}

			// Reset so the item list gets its own blank-line separator.
			bNeedEnter = false;

			// 아이템 찾는거
			for(int i = 0; i < 3; i++)
			{
				// Same layout for up to three quest items, with names from the quest item table.
				if(missionManager.SelectMissionTask.GetMe().m_iCSUItemID[i]>0 && missionManager.SelectMissionTask.GetMe().m_iCSUItemNumNeeded[i]>0)
				{	
                    int iItem = (int)questitemTables.m_pItemData[missionManager.SelectMissionTask.GetMe().m_iCSUItemID[i]].m_iItemName;

					int iGetItem = missionManager.SelectMissionTask.GetMe().m_iCSUItemNumNeeded[i] - missionManager.SelectMissionTask.m_aiCurrentRemainItemNum[i];
					
					if(iGetItem > missionManager.SelectMissionTask.GetMe().m_iCSUItemNumNeeded[i])
					{
						iGetItem = missionManager.SelectMissionTask.GetMe().m_iCSUItemNumNeeded[i];
					}
					
					if ( false == bNeedEnter )
					{
						MissionBody = MissionBody + "\n";
					}
                    MissionBody = MissionBody + questitemTables.m_pItemStringData[iItem].m_strName
						+ " : " 
						+ Mathf.Min(iGetItem, missionManager.SelectMissionTask.GetMe().m_iCSUItemNumNeeded[i]) 
						+ "/" 
						+ missionManager.SelectMissionTask.GetMe().m_iCSUItemNumNeeded[i];
					
					bNeedEnter = true;					
					MissionBody = MissionBody + "\n";
				}				
			}
		}
		else
		{
			MissionTitle = "";
			MissionBody = "";
			MissionRepeatFlag = 0;
		}
		
		// Frames that returned early above don't lower the countdown; when it runs out, an empty
		// update-check packet is sent and the countdown restarts at 600 seconds.
		fNewUserMailTime -= Time.deltaTime;
		// 600 초마다체크
		if( GameFrame.IsReadyForPlay() && fNewUserMailTime < 0)
		{
			Logger.Log("fNewUserMailTiem "); 
			fNewUserMailTime = 600.0f;
			sP_CL2FE_REQ_PC_EMAIL_UPDATE_CHECK packet = new sP_CL2FE_REQ_PC_EMAIL_UPDATE_CHECK();
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_EMAIL_UPDATE_CHECK)), (int)EPacketType.CL2FE_REQ_PC_EMAIL_UPDATE_CHECK, packet);
		}
	}

	/// <summary>
	/// Slot 0 turns the waypoint on or off, and slot 1 holds its world position; slot 1 is read
	/// only when turning it on, so turning it off keeps the old point.
	/// </summary>
	public void ReceiveWayPoint(CnEvent myEvent)
	{
		bViewWayPoint = (bool)myEvent[0];
		if(bViewWayPoint == true)
		{
			WayPointpt = (Vector3)myEvent[1];
		}
	}

    /// <summary>
    /// Applies the top-right UI scale, draws the panel, then the skin picker. When DongProfiler is
    /// enabled, the managed-heap growth during OnOwnGUI is charged to "gui:Nanocom";
    /// GetTotalMemory(false) does not force a collection, so the figure includes garbage not yet
    /// collected.
    /// </summary>
    public void OnGUI()
    {
        if (!DongProfiler.Enabled)
        {
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopRight);
            OnOwnGUI(true);

            SkinPickerMenu.Render();
            return;
        }

        long before = System.GC.GetTotalMemory(false);
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopRight);
        OnOwnGUI(true);

        DongProfiler.Charge("gui:Nanocom", System.GC.GetTotalMemory(false) - before);

        SkinPickerMenu.Render();
    }

    /// <summary>
    /// Draws the panel in layers: the message notice, the time-machine button, meter and menu,
    /// minimap, zoom buttons and district name, race countdown, then the modal dialog and boost
    /// HUD. GUI.enabled is set again before several layers: a system popup or bEnabled false
    /// disables everything. An invite at the head also disables the menu and minimap layer, so only
    /// the dialog responds.
    /// </summary>
    public void OnOwnGUI(bool bEnabled)
    {
        if (!GameFrame.IsReadyForPlay())
            return;

        // FMBar acts as the loaded flag, so nothing is drawn before LoadAssets has run.
        if (FMBar == null)
            return;

        if (cnSystemMessageManager.IsSysPopUp() || !bEnabled)
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }

        GUI.skin = pMenuSkin;

        NanoRect = WindowRect;
        NanoRect.x = Screen.width - WindowRect.width;
        NanoRect.height = NanoRect.height + MenuRect.height;
     
        GUI.depth = 8;

        RenderNanoMessage(NanoRect);

        // The time-machine button shows only with an empty queue, an iPaymentFlag of 0, in the
        // future zone and outside the tutorial. A click sends the exit packet with the player id
        // and then opens the pay page.
        if (MsgboxList.Count == 0 && CnCharSelectionMode.iPaymentFlag==0 && bFutureZone == true && !cntutorialscript.bTutorial)
        {
            timeRect = timeMachineRect;
            timeRect.x = Screen.width - timeMachineRect.width;
            GUI.BeginGroup(timeRect);

            if (timeMachineInBoxRect.Contains(Event.current.mousePosition))
            {
                if (GUI.Button(timeMachineBut, "", TimePremBut))
                {
                    sP_CL2FE_REQ_PC_EXIT pk_sP_CL2FE_REQ_PC_EXIT = new sP_CL2FE_REQ_PC_EXIT();
                    pk_sP_CL2FE_REQ_PC_EXIT.iID = myStatus.iID;
                    CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_EXIT)), (int)EPacketType.CL2FE_REQ_PC_EXIT, pk_sP_CL2FE_REQ_PC_EXIT);
                    OnPayPage();                    
                }
            } else {
            
            GUI.Label(timeMachineBut, "", TimePremButBack);
            }            
            GUI.EndGroup();
        }

        // NanoComMessage Activate .. 등록된 경우 버튼 리프레쉬.
	    bNanoComMsg = false;
	    if (MsgboxList.Count > 0 && ((cnNanoMessage)MsgboxList[0]).ButtonType > ((int)NanoComType.NPCGROUP_INVITE))
	    {
	        bNanoComMsg = true;
	    }
		// Recomputed here because RenderNanoMessage and the time-machine block may have drawn with
		// different enabled states.
		if (cnSystemMessageManager.IsSysPopUp() || bNanoComMsg || !bEnabled)
	    {
	        GUI.enabled = false;
	    }
	    else
	    {
	        GUI.enabled = true;
	    }

        RenderMenu(NanoRect);
        RenderMinimap();

        GUI.BeginGroup(NanoRect);

        // Zoom buttons exist only while the menu is open. Plus lowers fMiniMapRatio to show less
        // world and minus raises it, both clamped to 4..8.
        if (bViewMenu == true)
        {
            if (GUI.Button(plusRect, plusTexture, MenuImageWindow2))
            {
                SoundUtil.ButtonSound();
                fMiniMapRatio -= 1.0f;
                if (fMiniMapRatio < 4)
                    fMiniMapRatio = 4;
            }
            if (GUI.Button(minusRect, minusTexture, MenuImageWindow2))
            {
                SoundUtil.ButtonSound();
                fMiniMapRatio += 1.0f;
                if (fMiniMapRatio > 8)
                    fMiniMapRatio = 8;
            }
        }

        // The district name is drawn twice: black and offset by one pixel as a shadow, then yellow
        // on top.
        GUI.color = Color.black;
        Rect DongOut = dongRect;
        DongOut.x += 1;
        DongOut.y += 1;
        GUI.Label(DongOut, dongName, MenuCenterBox2);
        GUI.color = Color.yellow;
        GUI.Label(dongRect, dongName, MenuCenterBox2);
        GUI.color = Color.white;

        GUI.EndGroup();

		// In the last ten seconds of a race a centred digit counts down. In the upper half of each
		// second it shows at scale 1.0 and full alpha; in the lower half it grows toward 1.5 and
		// fades. At 7.8 seconds left it shows 7 at scale 1.0 and alpha 1, and at 7.3 seconds 7 at
		// scale 1.2 and alpha 0.6.
		if(myOwnStatus.bRingRace)
		{
			float fTime = myOwnStatus.fRaceLimitTime - (Time.time - myOwnStatus.fStartTime);
			if(fTime>0.0f && fTime<11.0f)
			{
				int iTime = Mathf.FloorToInt(fTime);
				
				float iLocation = Mathf.Min(0.5f, fTime - iTime);

                GUIUtility.ScaleAroundPivot(new Vector2(1.5f - iLocation, 1.5f - iLocation), new Vector2(Screen.width / 2, Screen.height / 2));
				Color fColor = Color.white;				

				fColor.a = iLocation * 2.0f;
				GUI.color = fColor;
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), iTime.ToString(), MenuBigFont70);
				// Applies the reciprocal scale around the same pivot, undoing the change to
				// GUI.matrix for later layers.
				GUIUtility.ScaleAroundPivot(new Vector2(1.0f/(1.5f - iLocation), 1.0f/(1.5f - iLocation)), new Vector2(Screen.width / 2, Screen.height / 2));

			}
		}

        if (cnSystemMessageManager.IsSysPopUp() || !bEnabled)
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }

        RenderNanoDialog();

        // Top-right scale is applied again because RenderNanoDialog switched to centre scaling.
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopRight);
        FMBoostManager.RenderHud();
    }

    /// <summary>
    /// Draws the head entry as a notice that grows leftward from the panel. With t = sin²(p²·π/2)
    /// and p = fNewMessagetime, width is (1 − t)·372 and x moves with it, so the right edge stays
    /// 65 pixels right of the panel's left edge. At p = 1 it has zero width, and at p = 0 it has
    /// full width.
    /// </summary>
    private void RenderNanoMessage(Rect nRect)
	{
        if (cntutorialscript.IsSceneEvent() || MsgboxList.Count == 0)
        {
            return;
        }

        float	fT = fNewMessagetime * fNewMessagetime;

        cnNanoMessage pMessage = (cnNanoMessage)MsgboxList[0];

		Rect	renderRect = NanoMessageRect;

		float	t = Mathf.Sin( fT * Mathf.PI * 0.5f );
		t = t * t;
		renderRect.x = nRect.x - NanoMessageRect.width + t * NanoMessageRect.width + 64+1;
		renderRect.width = (1f-t) * NanoMessageRect.width;

        GUI.BeginGroup(renderRect);
        string outString;

        // Layout by type: MISSION_WARP and DATA_RECV use the NPC box with the message's own icon,
        // MISSION_INFO the nano box, and invite types the category icon plus a countdown. Anything
        // else uses the user box with no icon.
        switch (pMessage.ButtonType)
        {
            case ((int)NanoComType.MISSION_WARP):
                GUI.Label(NanoComNpcBox, NanoComEtcBg);
                GUI.Label(NanoTitleRect, pMessage.TitleString, MenuBigFont14);
                GUI.Label(NanoTextRect, pMessage.OutString, MenuMessageText);
                if (pMessage.IconTexture != null)
                    GUI.DrawTexture(NpcIconRect, pMessage.IconTexture);

                break;
            case ((int)NanoComType.DATA_RECV):
                GUI.Label(NanoComNpcBox, NanoComNPCBg);
                GUI.Label(NanoTitleRect, pMessage.TitleString, MenuBigFont14);
                GUI.Label(NanoTextRect, pMessage.OutString, MenuMessageText);
                if (pMessage.IconTexture != null)
                    GUI.DrawTexture(NpcIconRect, pMessage.IconTexture);
                break;
            case ((int)NanoComType.MISSION_INFO):
                GUI.Label(NanoComNanoBox, NanoComNanoBg);
                GUI.Label(NanoTitleRect, pMessage.TitleString, MenuBigFont14);
                GUI.Label(NanoTextRect, pMessage.OutString, MenuMessageText);
                if (pMessage.IconTexture != null)
                    GUI.DrawTexture(NanoIconRect, pMessage.IconTexture);
                break;
			case 12:
            case 13:
            case 14:
            case 15:
            case ((int)NanoComType.SKILL_TIME):
                GUI.Label(NanoComNpcBox, NanoComEtcBg);
                GUI.Label(NanoTitleRect, pMessage.TitleString, MenuBigFont14);
                if (IconTexture[pMessage.IconIndex] != null)
                    GUI.DrawTexture(NpcIconRect, IconTexture[pMessage.IconIndex]);
                outString = pMessage.OutString;
                outString += "\n\n";
                outString += TextManager.GetStr("Press Enter to accept or decline.") + "\n";
                // ToString("0") rounds to whole seconds, so 12.6 shows as 13.
                outString += pMessage.fMaxTimer.ToString("0");
                outString += " seconds remaining. ";
                GUI.Label(NanoTextRect, outString, MenuMessageText);
                break;
            default:
                GUI.Label(NanoComUserBox, NanoComUserBg);
                GUI.Label(NanoTitleRect, pMessage.TitleString, MenuBigFont14);
                outString = pMessage.OutString;
                GUI.Label(NanoTextRect, outString, MenuMessageText);
                break;
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Modal dialog for invite-type head entries, shown only while the menu is open and the head's
    /// type is above NPCGROUP_INVITE. It stops auto-run, dims the screen with blackBack at half
    /// alpha and centres NanoPopupRect under centre-anchored scaling.
    /// </summary>
    private void RenderNanoDialog()
    {
        // The scale is switched before the early returns, so OnOwnGUI restores the top-right scale
        // afterwards in every case.
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        if (MsgboxList.Count == 0)
        {
            return;
        }

        cnNanoMessage pMessage = (cnNanoMessage)MsgboxList[0];
        if(bViewMenu==false)
        { 
            return;
        }
        if (pMessage.ButtonType <= ((int)NanoComType.NPCGROUP_INVITE))
        {
            return;
        }

        myATP.SetAutoRun(false);
        Color Boxcolor = Color.white;
        Boxcolor.a = 0.5f;
        GUI.color = Boxcolor;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBack);
        GUI.color = Color.white;
        Rect BOX_AREA = NanoPopupRect;
        BOX_AREA.x = (Screen.width - NanoPopupRect.width)*0.5f;
        BOX_AREA.y = (Screen.height - NanoPopupRect.height)*0.5f;
        GUI.BeginGroup(BOX_AREA);

        GUI.Box(NanoPopupRect, "");
        GUI.Label(new Rect(70, 30, 415, 87), "", "MessageArea");
        if (IconTexture[pMessage.IconIndex])
            GUI.DrawTexture(new Rect(25,15, NoticePushHeight, NoticePushHeight), IconTexture[pMessage.IconIndex], ScaleMode.ScaleToFit);
        string outstring = pMessage.OutString;

        // Trade, buddy, group and skill invites add an expiry line with the rounded seconds left;
        // trade keeps the message's title when one is set.
        if (pMessage.ButtonType == 12)
        {
            bool hasTitle = !string.IsNullOrEmpty(pMessage.TitleString);
            GUI.Label(new Rect(100, -5, 500, 50), hasTitle ? pMessage.TitleString : TextManager.GetStr("TRADE INVITE RECEIVED"), "MessageTitle");
            outstring = outstring + "\n" + TextManager.GetStr(hasTitle ? "will expire" : "Trade will expire") + " :" + pMessage.fMaxTimer.ToString("0") + " " + TextManager.GetStr("seconds");
        }
        else if (pMessage.ButtonType == 13)
        {
            GUI.Label(new Rect(100, -5, 500, 50), TextManager.GetStr("BUDDY INVITE RECEIVED"), "MessageTitle");
            outstring = outstring + "\n" + TextManager.GetStr("Buddy will expire") + " :" + pMessage.fMaxTimer.ToString("0") + " " + TextManager.GetStr("seconds");
        }
        else if (pMessage.ButtonType == 14)
        {
            GUI.Label(new Rect(100, -5, 500, 50), TextManager.GetStr("GROUP INVITE RECEIVED"), "MessageTitle");
            outstring = outstring + "\n" + TextManager.GetStr("Group will expire") + " :" + pMessage.fMaxTimer.ToString("0") + " " + TextManager.GetStr("seconds");
        }
        else if (pMessage.ButtonType == (int)NanoComType.SKILL_TIME)
        {
            outstring = outstring + "\n" + TextManager.GetStr("Skill will expire") + " :" + pMessage.fMaxTimer.ToString("0") + " " + TextManager.GetStr("seconds");
        }

        // Text with line breaks is laid out line by line, with the last line (the expiry line for
        // timed types) in grey; text on one line is drawn as a single label.
        string[] outstrs = outstring.Split('\n');
        if (outstrs.Length > 1)
        {
            GUILayout.BeginArea(NanoPopupTextRect);
            GUILayout.Label(outstrs[0], MenuCenterBox2);
            for (int i=1;i<outstrs.Length;++i)
            {
                if (i == outstrs.Length - 1)
                {
                    GUI.color = Color.gray;
                }
                GUILayout.Label(outstrs[i], MenuCenterBox2);
            }
            GUI.color = Color.white;
            GUILayout.EndArea();
        }
        else
        {
            GUI.Label(NanoPopupTextRect, pMessage.OutString, MenuCenterBox);
        }

        // Types from 12 through SKILL_TIME get Accept and Decline labels, others Yes and No; the
        // callbacks are the same in both cases.
        if (pMessage.ButtonType >= 12 && pMessage.ButtonType <= (int)NanoComType.SKILL_TIME)
        {
            SelectButton(TextManager.GetStr("Accept"), GUI.skin.button,  TextManager.GetStr("Decline"), MenuRedButton, pMessage);
        }
        else
        {
            SelectButton(TextManager.GetStr("Yes"), GUI.skin.button, TextManager.GetStr("No"), MenuRedButton, pMessage);
        }

        GUI.EndGroup();
    }
    /// <summary>
    /// Each button sets bPopflag, so Update removes the head next frame even when no callback is
    /// configured. The chosen CallFuncName goes to pTargetGame with InputObject, and the button
    /// sound plays only when a callback is sent.
    /// </summary>
    private void SelectButton(string Yesstr, GUIStyle YesStyle, string Nostr, GUIStyle NoStyle, cnNanoMessage se)
	{
		if (GUI.Button(NanoYesRect, Yesstr, YesStyle))
        {
			bPopflag = true;
            if (se.pTargetGame != null && se.CallFuncName[0] != null && se.CallFuncName[0].Length > 0)
            {
				SoundUtil.Playsound("Yes_Button");
                se.pTargetGame.SendMessage(se.CallFuncName[0], se.InputObject);
            }
        }
		
        if (GUI.Button(NanoNoRect, Nostr, NoStyle))
        {
            bPopflag = true;
            if (se.pTargetGame != null && se.CallFuncName[1] != null && se.CallFuncName[1].Length > 0)
			{
				SoundUtil.Playsound("No_Button");
                se.pTargetGame.SendMessage(se.CallFuncName[1], se.InputObject);
            }
        }
    }

	/// <summary>
	/// Draws the minimap from up to four tiles of the 4 by 4 grid. tRect is the visible window in
	/// world units scaled to 0..1; times 4 it is in tile units, and the whole parts pick the left
	/// and right columns and the rows at yMin and yMax. Each pass clips the window to one tile,
	/// shrinks or shifts the screen rect by that share, and points _MainTex at the tile part and
	/// _DecalTex at the matching mask part.
	/// </summary>
	private void RenderMaps(Rect nRect, float fRatio, Rect tRect)
	{	
	    if (minimapMat == null && minimapMaterial)
            minimapMat = Instantiate(minimapMaterial) as Material;
	    if (minimapMat == null)
		{			
			return;
		}

		// For example, a window spanning x 0.23..0.26 and y 0.40..0.43 gives columns 0 and 1 but a
		// single row 1, so the two left and right passes draw and the upper-row passes are
		// skipped.
		top = Mathf.FloorToInt(tRect.yMin*4);
		bottom = Mathf.FloorToInt(tRect.yMax*4);
		left = Mathf.FloorToInt(tRect.xMin*4);
		right = Mathf.FloorToInt(tRect.xMax*4);
		
		fnRatio = fRatio * 4.0f;
		
		tnRect = tRect;
		tnRect.x	*= 4.0f;
		tnRect.y	*= 4.0f;
		tnRect.width	*= 4.0f;
		tnRect.height	*= 4.0f;
		
		int index = left;
		int jndex = bottom;

		nnRect = tnRect;
		// The window in tile (left, bottom)'s own 0..1 space: x 0.92..1.04 in tile units gives x
		// 0.92 and width 0.08 in column 0.
		nnRect.x = Mathf.Max(0.0f, tnRect.xMin - index);
		nnRect.width = Mathf.Min(1.0f, tnRect.xMax - index) - nnRect.x;
		nnRect.y = Mathf.Max(0.0f, tnRect.yMin - jndex);
		nnRect.height = Mathf.Min(1.0f, tnRect.yMax - jndex) - nnRect.y;

		mnRect = nRect;						
		// xxx and yyy are this tile's share of the window; the screen rect keeps its origin and is
		// cut to that share, so 0.08 of a 0.12-wide window keeps about two thirds of the width.
		xxx = nnRect.width/tnRect.width;
		mnRect.width -= (1-xxx)*nRect.width;	
		yyy = nnRect.height/tnRect.height;		
		mnRect.height -= (1-yyy)*nRect.height;	
		// Tile (column, row) is MapTexture[(3 − row)·4 + column], so column 0, row 1 is index 8.
		// Rows or columns outside 0..3 draw blackBack, and so does an instanced map in the
		// tutorial with episode id 0.
		int gridIndex = (3-jndex)*4 + index;
		Texture tempTexture = null;
		if(gridIndex>=16||gridIndex<0)
		{
			tempTexture = blackBack;
		}
		else if(index >= 4 || index < 0)
		{
			tempTexture = blackBack;
		}
		else if( cntutorialscript.bTutorial && myOwnStatus.bInsMap && myOwnStatus.iEp_ID == 0 )
		{
			tempTexture = blackBack;
		}
		else
		{
			tempTexture = MapTexture[gridIndex];
		}

        // The _MainTex scale fnRatio·xxx equals the clipped width in tile units, and the offset is
        // where it starts in the tile. The mask is taken from its top, offset 1 − yyy, to match
        // the upper screen part this pass fills.
        minimapMat.SetTextureScale("_MainTex", new Vector2(fnRatio * xxx, fnRatio * yyy));
        minimapMat.SetTextureOffset("_MainTex", new Vector2(nnRect.x, nnRect.y));
        minimapMat.SetTexturePivot("_MainTex", Vector2.zero);
        minimapMat.SetTextureScale("_DecalTex", new Vector2(xxx, yyy));
        minimapMat.SetTextureOffset("_DecalTex", new Vector2(0.0f, 1.0f - yyy));
        minimapMat.SetTexturePivot("_DecalTex", Vector2.zero);
		if(MinimapAlpha!=null)
		{
			minimapMat.SetTexture("_DecalTex", MinimapAlpha);
		}
		if (tempTexture != null)
		{
			minimapMat.SetTexture("_MainTex", tempTexture);
			Graphics.DrawTexture(mnRect, tempTexture, minimapMat);
		}

		// A second row is needed: this pass fills the lower screen part, moved down by yskip (the
		// first pass's share of the height), and takes the mask from its bottom.
		if(top != bottom)
		{
			index = left;
			jndex = top;

			nnRect2 = tnRect;
			nnRect2.x = Mathf.Max(0.0f, tnRect.xMin - index);
			nnRect2.width = Mathf.Min(1.0f, tnRect.xMax - index) - nnRect2.x;
			nnRect2.y = Mathf.Max(0.0f, tnRect.yMin - jndex);
			nnRect2.height = Mathf.Min(1.0f, tnRect.yMax - jndex) - nnRect2.y;
			
			mnRect = nRect;						
			xxx = nnRect2.width/tnRect.width;
			mnRect.width -= (1-xxx)*nRect.width;	
			yyy = nnRect2.height/tnRect.height;
			yskip = nnRect.height/tnRect.height * nRect.height;
			mnRect.y += yskip;
			mnRect.height = nRect.height - yskip;	
			gridIndex = (3-jndex)*4 + index;
			if(gridIndex>=16||gridIndex<0)
				tempTexture = blackBack;
			else if(index >= 4 || index < 0)
				tempTexture = blackBack;
			else if( cntutorialscript.bTutorial && myOwnStatus.bInsMap && myOwnStatus.iEp_ID == 0 )
			{
				tempTexture = blackBack;
			}
			else
			{
				tempTexture = MapTexture[gridIndex];
			}

            minimapMat.SetTextureScale("_MainTex", new Vector2(fnRatio * xxx, fnRatio * yyy));
            minimapMat.SetTextureOffset("_MainTex", new Vector2(nnRect2.x, nnRect2.y));
            minimapMat.SetTexturePivot("_MainTex", Vector2.zero);

            minimapMat.SetTextureScale("_DecalTex", new Vector2(xxx, yyy));
            minimapMat.SetTextureOffset("_DecalTex", new Vector2(0, 0));
            minimapMat.SetTexturePivot("_DecalTex", Vector2.zero);
			if (tempTexture != null)
			{
				minimapMaterial.SetTexture("_MainTex", tempTexture);
				Graphics.DrawTexture(mnRect, tempTexture, minimapMat);
			}		
		}
		
		// The window lies in one column, so no right-hand passes are needed.
		if(left == right)
		{
			return;
		}
		
		index = right;
		jndex = bottom;
		
		nnRect2 = tnRect;
		nnRect2.x = Mathf.Max(0.0f, tnRect.xMin - index);
		nnRect2.width = Mathf.Min(1.0f, tnRect.xMax - index) - nnRect2.x;
		nnRect2.y = Mathf.Max(0.0f, tnRect.yMin - jndex);
		nnRect2.height = Mathf.Min(1.0f, tnRect.yMax - jndex) - nnRect2.y;
		
		mnRect = nRect;
		xxx = nnRect2.width/tnRect.width;
		// xskip is the left column's share of the width in pixels; the right column starts there,
		// and its mask slice starts at the same fraction.
		xskip = nnRect.width/tnRect.width * nRect.width;
		mnRect.x += xskip;
		mnRect.width = nRect.width -xskip;
		yyy = nnRect2.height/tnRect.height;
		mnRect.height -= (1-yyy)*nRect.height;	
		gridIndex = (3-jndex)*4 + index;
		if(gridIndex>=16||gridIndex<0)
			tempTexture = blackBack;
		else if(index >= 4 || index < 0)
			tempTexture = blackBack;
		else
		{
			tempTexture = MapTexture[gridIndex];
		}

        minimapMat.SetTextureScale("_MainTex", new Vector2(fnRatio * xxx, fnRatio * yyy));
        minimapMat.SetTextureOffset("_MainTex", new Vector2(nnRect2.x, nnRect2.y));
        minimapMat.SetTexturePivot("_MainTex", Vector2.zero);

        minimapMat.SetTextureScale("_DecalTex", new Vector2(1.0f - nnRect.width / tnRect.width, yyy));
        minimapMat.SetTextureOffset("_DecalTex", new Vector2(nnRect.width / tnRect.width, 1.0f - yyy));
        minimapMat.SetTexturePivot("_DecalTex", Vector2.zero);
		if (tempTexture != null)
		{
            minimapMat.SetTexture("_MainTex", tempTexture);
			Graphics.DrawTexture( mnRect, tempTexture, minimapMat );
		}
		

		// The corner tile combines the horizontal and vertical shifts of the two passes above.
		if(top != bottom)
		{
			index = right;
			jndex = top;
			
			nnRect2 = tnRect;
			nnRect2.x = Mathf.Max(0.0f, tnRect.xMin - index);
			nnRect2.width = Mathf.Min(1.0f, tnRect.xMax - index) - nnRect2.x;
			nnRect2.y = Mathf.Max(0.0f, tnRect.yMin - jndex);
			nnRect2.height = Mathf.Min(1.0f, tnRect.yMax - jndex) - nnRect2.y;
			
			mnRect = nRect;	
			xxx = nnRect2.width/tnRect.width;
			mnRect.x += xskip;
			mnRect.width = nRect.width -xskip;
			yyy = nnRect2.height/tnRect.height;
			yskip = nnRect.height/tnRect.height * nRect.height;
			mnRect.y += yskip;
			mnRect.height = nRect.height - yskip;	
			gridIndex = (3-jndex)*4 + index;
			if(gridIndex>=16||gridIndex<0)
				tempTexture = blackBack;
			else if(index >= 4 || index < 0)
				tempTexture = blackBack;
			else if( cntutorialscript.bTutorial && myOwnStatus.bInsMap && myOwnStatus.iEp_ID == 0 )
			{
				tempTexture = blackBack;
			}
			else
			{
				tempTexture = MapTexture[gridIndex];
			}

            minimapMat.SetTextureScale("_MainTex", new Vector2(fnRatio * xxx, fnRatio * yyy));
            minimapMat.SetTextureOffset("_MainTex", new Vector2(nnRect2.x, nnRect2.y));
            minimapMat.SetTexturePivot("_MainTex", Vector2.zero);

            minimapMat.SetTextureScale("_DecalTex", new Vector2(1.0f - nnRect.width / tnRect.width, yyy));
            minimapMat.SetTextureOffset("_DecalTex", new Vector2(nnRect.width / tnRect.width, 0));
            minimapMat.SetTexturePivot("_DecalTex", Vector2.zero);		
			if (tempTexture != null)
			{
                minimapMat.SetTexture("_MainTex", tempTexture);
				Graphics.DrawTexture(mnRect, tempTexture, minimapMat);
			}
		}
	}


	System.DateTime lastMsgTime = System.DateTime.MinValue;
	/// <summary>
	/// Logs a warning at most once every two seconds; messages in between are dropped, not queued.
	/// Starting from DateTime.MinValue lets the first message through.
	/// </summary>
	private void SendMesg(string msg)
    {
        if ((System.DateTime.Now - lastMsgTime).TotalSeconds < 2) return;
        lastMsgTime = System.DateTime.Now;

        Logger.LogWarning(msg);
    }

    /// <summary>
    /// Sets the base tint of the fatigue overlay; Update calls it and then overwrites alpha in
    /// every branch, so a replacement controls only the colour.
    /// </summary>
    public delegate void FatigueColorFunc(ref Color color);
	public FatigueColorFunc fatigueColorFunc = DefaultFatigueColor;

    public static void DefaultFatigueColor(ref Color color)
    {
        color = Color.white;
    }
	
    /// <summary>
    /// Draws the minimap and markers during Repaint, unless NebulaSpaceMap.DrawMini reports that it
    /// drew instead. World x and z are divided by 8192, and the visible square is fMiniMapRatio/256
    /// wide and centred on the avatar. Each marker is placed the same way: its offset from the
    /// square's corner divided by the square size times the screen rect, with y flipped so world +z
    /// points up and the icon centred on its point.
    /// </summary>
    private void RenderMinimap()
    {
        // FUTURE NEBULA SPACE
        if (NebulaSpaceMap.DrawMini(this)) { return; }

        // NORMAL MAPS

        if (Event.current.type != EventType.Repaint)
        {
            return;
        }

        mapRect = minimapRect;
        mapRect.x += Screen.width - WindowRect.width;

        // draw mini map
        if (myUser != null)
        {
            // At zoom 8 the square is 8/256 = 0.03125, or 256 world units; an avatar at x 4096 has
            // a normalised x of 0.5, so the square starts at 0.484375.
            UserPosition = myUser.transform.position / 8192f;
            UserPosition.y = UserPosition.z;

            float	iRatio = 0.00390625f * fMiniMapRatio;
            float	fX = (UserPosition.x - iRatio * 0.5f);
            float	fZ = (UserPosition.z - iRatio * 0.5f);
			tempRect.x = fX;
            tempRect.y = fZ;
            tempRect.width = iRatio;
            tempRect.height=iRatio;

            RenderMaps(mapRect, iRatio, tempRect);

            vCenter.x = UserPosition.x;
            vCenter.y = UserPosition.z;

            foreach (Transform npcTransform in pNpcContainer.GetMember().Values)
            {
                retPos.x = npcTransform.position.x / 8192f;
                retPos.y = npcTransform.position.z / 8192f;

                Vector2 tempVector2 = retPos - vCenter;
                // Markers are culled by a circle of half the square's width, so the square's
                // corners stay empty.
                if( tempVector2.magnitude >= iRatio/2)
                    continue;

                NpcMoveController npcCon = npcTransform.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                // NPCs with m_iNpcType 0 are skipped unless bViewMob is set or their m_iSound is
                // 2.
                if( npcCon.pTable.m_iNpcType == 0 && npcCon.pTable.m_iSound != 2 && !bViewMob)
                    continue;

                npcRect = mapRect;
                npcRect.width = mapIcons[npcCon.pTable.m_iMapIcon].width;
                npcRect.height = mapIcons[npcCon.pTable.m_iMapIcon].height;
                retPos.x -= tempRect.x;
                retPos.y -= tempRect.y;
                npcRect.x += (retPos.x / iRatio * mapRect.width - npcRect.width / 2);
                // With a 148-pixel map and an NPC 0.25 of the square right of and 0.75 above its
                // corner, the icon centre lands 37 pixels from the left and 37 from the top.
                npcRect.y += (mapRect.height - retPos.y / iRatio * mapRect.height - npcRect.height / 2);

				if(npcCon.iQuestSymbol == 451)
				{//보라색 물음표
					Graphics.DrawTexture(npcRect, mapIcons[16]);
				}
				else if(npcCon.iQuestSymbol == 452)
				{//보라색 느낌표
					Graphics.DrawTexture(npcRect, mapIcons[15]);
				}
				else
				{
					// An m_iMapIcon of 0 draws nothing.
					if (npcCon.pTable.m_iMapIcon > 0)
						Graphics.DrawTexture(npcRect, mapIcons[npcCon.pTable.m_iMapIcon]);
				}
            }

            if(bViewShiny == true)
            {
				// Shinies use icon 26 and the same circle cull, and only while bViewShiny is on.
				foreach (System.Collections.DictionaryEntry DE in pShinyContainer.GetMember()) 
				{
					Transform ShinyTransform = (Transform)DE.Value;
					
					retPos.x = ShinyTransform.position.x / 8192f;
					retPos.y = ShinyTransform.position.z / 8192f;
					
					//calc Shiny
					Vector2 tempVector2 = retPos - vCenter;
					if(tempVector2.magnitude >= iRatio/2)
						continue;
					
					npcRect = mapRect;
					npcRect.width = mapIcons[26].width;
					npcRect.height = mapIcons[26].height;

					retPos.x -= tempRect.x;
					retPos.y -= tempRect.y;
					npcRect.x += (retPos.x / iRatio * mapRect.width - npcRect.width / 2);
					npcRect.y += (mapRect.height - retPos.y / iRatio * mapRect.height - npcRect.height / 2);

					Graphics.DrawTexture(npcRect, mapIcons[26]);
				}
			}


			if(GroupManager && GroupManager.m_iGroupSize > 0)
			{
				for(int i=0; i  < GroupManager.m_iGroupSize; i++)
				{
					// Skips the player's own entry; member coordinates are converted with
					// CoordUtil.Distance_SToC before normalising.
					if( myStatus.iUniqueID == (long)GroupManager.m_sGroupInfo[i].iPCUID )
						continue;

					float	fGroupX = CoordUtil.Distance_SToC(GroupManager.m_sGroupInfo[i].iX);
					float	fGroupY = CoordUtil.Distance_SToC(GroupManager.m_sGroupInfo[i].iY);
					
					retPos.x = fGroupX / 8192f;
					retPos.y = fGroupY / 8192f;
					
					//calc Group
					Vector2 tempVector2 = retPos - vCenter;
					if(tempVector2.magnitude >= iRatio/2)
						continue;
					
					npcRect = mapRect;
					npcRect.width = mapIcons[17].width;
					npcRect.height = mapIcons[17].height;
					retPos.x -= tempRect.x;
					retPos.y -= tempRect.y;
					npcRect.x += (retPos.x / iRatio * mapRect.width - npcRect.width / 2);
					npcRect.y += (mapRect.height - retPos.y / iRatio * mapRect.height - npcRect.height / 2);
				
					Graphics.DrawTexture(npcRect, mapIcons[17]);
				}
			}
            
            // A waypoint outside the circle is pinned to its rim in the direction from the avatar
            // and drawn as an arrow pointing outward. Inside, the icon shows whether the point is
            // more than 5 units above or below the avatar or level with it.
            if (bViewWayPoint && cnOption.displayOption.bWayPoint)
            {
                Color wayColor = Color.gray;

                retPos.x = WayPointpt.x / 8192f;
                retPos.y = WayPointpt.z / 8192f;
                bool bExtraWay = false;
                Vector2 tempVector2 = retPos - vCenter;
                if (tempVector2.magnitude >= iRatio / 2)
                {
                    // The unit direction times the radius, plus the centre, puts the marker on the
                    // rim.
                    retPos = tempVector2 / tempVector2.magnitude * iRatio / 2 + vCenter;
                    bExtraWay = true;
                }

                npcRect = mapRect;
                npcRect.width = mapIcons[3].width;
                npcRect.height = mapIcons[3].height;
                retPos.x -= tempRect.x;
                retPos.y -= tempRect.y;
                npcRect.x += (retPos.x / iRatio * mapRect.width - npcRect.width / 2);
                npcRect.y += (mapRect.height - retPos.y / iRatio * mapRect.height - npcRect.height / 2);

                if (cntutorialscript.bTutorial && cntutorialscript.bWayPointEvent)
                {
                    wayColor.a = Mathf.Abs(Mathf.Sin(Time.time * Mathf.PI));
                    GUI.color = wayColor;
                }

                if (bExtraWay)
                {
                    float tempTemp = (npcRect.x + npcRect.width / 2 - (mapRect.x + mapRect.width / 2)) / mapRect.width;
                    // The angle from the map centre to the pinned icon, converted to degrees with
                    // 3.14 and plus 90, turns the arrow outward; the pivot is 8 pixels into the
                    // icon.
                    float rotateVital = Mathf.Atan2((npcRect.y + npcRect.height / 2 - (mapRect.y + mapRect.height / 2)) / mapRect.height, tempTemp) * 180 / 3.14f + 90;
                    GUIUtility.RotateAroundPivot(rotateVital, Cached.GlobalUIScaler.GetScaledPoint(new Vector2(npcRect.x + 8, npcRect.y + 8)));
                    Graphics.DrawTexture(npcRect, mapIcons[3], new Rect(0, 0, 1, 1), 0, 0, 0, 0, wayColor);
                    // Rotating by the negative angle undoes the rotation for later draws.
                    GUIUtility.RotateAroundPivot(0.0f - rotateVital, Cached.GlobalUIScaler.GetScaledPoint(new Vector2(npcRect.x + 8, npcRect.y + 8)));
                }
                else if (WayPointpt.y > myUser.transform.position.y + 5)
                {
                    Graphics.DrawTexture(npcRect, mapIcons[28], new Rect(0, 0, 1, 1), 0, 0, 0, 0, wayColor);
                }
                else if (WayPointpt.y < myUser.transform.position.y - 5)
                {
                    Graphics.DrawTexture(npcRect, mapIcons[29], new Rect(0, 0, 1, 1), 0, 0, 0, 0, wayColor);
                }
                else
                {
                    Graphics.DrawTexture(npcRect, mapIcons[2], new Rect(0, 0, 1, 1), 0, 0, 0, 0, wayColor);
                }
            }

            // The camera-heading marker (icon 1), rotated by camera yaw, goes on the avatar's
            // point, then the avatar marker (icon 0) rotated by avatar yaw; each rotation is
            // undone after its draw.
            npcRect = mapRect;
            UserPosition.x -= tempRect.x;
            UserPosition.z -= tempRect.y;
            Camera currentCamera = Cached.MainCamera;
            if (currentCamera == null)
            {
                currentCamera = Camera.main;
            }
            Vector3 angle = currentCamera.transform.rotation.eulerAngles;

            npcRect.x += (UserPosition.x / iRatio * mapRect.width - mapIcons[1].width / 2);
            npcRect.y += (mapRect.height - UserPosition.z / iRatio * mapRect.height - mapIcons[1].height / 2);
            npcRect.width = mapIcons[1].width;
            npcRect.height = mapIcons[1].height;
            vCenter.x = npcRect.x+mapIcons[1].width/2;
            vCenter.y = npcRect.y+mapIcons[1].height /2;
            GUIUtility.RotateAroundPivot(angle.y, Cached.GlobalUIScaler.GetScaledPoint(vCenter));
            Graphics.DrawTexture(npcRect, mapIcons[1]);
            GUIUtility.RotateAroundPivot(- angle.y, Cached.GlobalUIScaler.GetScaledPoint(vCenter));

            npcRect = mapRect;
            npcRect.width = mapIcons[0].width;
            npcRect.height = mapIcons[0].height;

            npcRect.x += (UserPosition.x / iRatio * mapRect.width - npcRect.width / 2);
            npcRect.y += (mapRect.height - UserPosition.z / iRatio * mapRect.height - npcRect.height / 2);

            Color applyColor = Color.gray;

            if (cntutorialscript.bTutorial && cntutorialscript.bMyPointEvent)
            {
                applyColor.a = Mathf.Abs(Mathf.Sin(Time.time * Mathf.PI));
                GUI.color = applyColor;
            }

            vCenter.x = npcRect.x + npcRect.width / 2;
            vCenter.y = npcRect.y + npcRect.height / 2;

            angle = myUser.transform.rotation.eulerAngles;

            GUIUtility.RotateAroundPivot(angle.y, Cached.GlobalUIScaler.GetScaledPoint(vCenter));
            Graphics.DrawTexture(npcRect, mapIcons[0], new Rect(0, 0, 1, 1), 0, 0, 0, 0, applyColor);
            GUIUtility.RotateAroundPivot(0.0f - angle.y, Cached.GlobalUIScaler.GetScaledPoint(vCenter));
         }

		// LineEffect covers the whole minimap rect, including when no avatar is bound.
		Graphics.DrawTexture(mapRect,LineEffect);
	}
	# region menu_layout

	/** Height of the button column for the current ButtonName list. */
	private float GetMenuContentHeight()
	{
		// Rows are RenderEDRect.height tall with 3-pixel gaps below a top offset of
		// RenderEDRect.y; 9 labels at height 26 give 21 + 29·9 − 3 = 279, and an empty list gives
		// 0.
		int count = ButtonName.Count;
		if (count <= 0) return 0f;
		return RenderEDRect.y + (RenderEDRect.height + 3f) * count - 3f;
	}


    /** Draw the menu background with stretchable borders. */
	private void DrawMenuBackground(Rect rect)
	{
		// A GUIStyle background needs a Texture2D, so any other texture is simply stretched over
		// the rect.
		Texture2D tex = backMenuTexture as Texture2D;
		if (tex == null)
		{
            GUI.DrawTexture(rect, backMenuTexture);
            return;
        }

        // The style is built on first use and rebuilt only when backMenuTexture changes, such as
        // after loadCustom swaps it.
        if (menuBgStyle == null || menuBgStyle.normal.background != tex)
        {
            menuBgStyle = new GUIStyle();
            menuBgStyle.normal.background = tex;
            RectOffset borders = new RectOffset();
            borders.left = MENU_BG_BORDER_L;
            borders.right = MENU_BG_BORDER_R;
            borders.top = MENU_BG_BORDER_T;
            borders.bottom = MENU_BG_BORDER_B;
            menuBgStyle.border = borders;
        }

        // OnGUI style expanding the frame (16..20, 8..8).
        GUI.Label(rect, GUIContent.none, menuBgStyle);
	}
    #endregion


    /// <summary>
    /// Draws in two groups. The fixed one holds the meter, alarm flash and mail blink. The sliding
    /// one's left edge moves right by t·width as its width shrinks, with t eased from fSlideMenu
    /// and reversed when closing. It holds either the open menu (buttons, close button, fullscreen
    /// toggle) or, when closed and settled, the task banner, mission tracker and race panel.
    /// </summary>
    void RenderMenu(Rect nRect)
    {
        // Make the group tall enough for the menu background and the fullscreen toggle row.
        float requiredHeight = MenuRect.y + (WindowRect.height + 7.0f) + MENU_BG_TOP_INSET + GetMenuContentHeight() + MENU_BG_BOTTOM_PAD
                                 + MENU_FULLSCREEN_GAP + 31f + 4f;

        // With default rects and 9 labels: 0 + 181 + 20 + 279 + 36 + 12 + 31 + 4 = 563 pixels
        // minimum.
        if (nRect.height < requiredHeight) nRect.height = requiredHeight;

        GUI.BeginGroup(nRect);
        bkRect = WindowRect;

        if (localized.expBartype == eExpBar.EXPBAR_TYPE_SHOW)
        {
            // On Repaint only: the base layer, the overlay tinted with FMFatigureColor, then
            // rtBackImage2Right rotated by fDegree around fPivotPoint. Above 180 degrees the
            // right-hand pair is drawn over it; otherwise rtBackImage2Left is drawn.
            if (Event.current.type == EventType.Repaint)
            {
                Rect rf = bkRect;
                rf.x += 5;
                rf.y += 7;
                rf.width = bonusFMBar.width;
                rf.height = bonusFMBar.height;

                // Fatigue levels 0 and 1 use FMBar as the base and bonusFMBar as the tinted layer;
                // higher levels use restFMBar as the base and tint FMBar.
                if (myOwnStatus.iFatigureLevel <= 1)
                {
                    GUI.DrawTexture(rf, FMBar);

                    Color tempGUIC = GUI.color;
                    GUI.color = FMFatigureColor;
                    GUI.DrawTexture(rf, bonusFMBar);
                    GUI.color = tempGUIC;
                    
                    GUIUtility.RotateAroundPivot(fDegree, Cached.GlobalUIScaler.GetScaledPoint(fPivotPoint,false)); // move center of tex to pivot and rot.
                    GUI.DrawTexture(rf, rtBackImage2Right);
                    GUIUtility.RotateAroundPivot(-fDegree, Cached.GlobalUIScaler.GetScaledPoint(fPivotPoint, false)); // restore


                    if(fDegree>180.0f)
                    {
                        GUI.DrawTexture(rf, FMBarRight);
                        tempGUIC = GUI.color;
                        GUI.color = FMFatigureColor;
                        GUI.DrawTexture(rf, bonusFMBarRight);
                        GUI.color = tempGUIC;
                    }
                    else
                    {
                        GUI.DrawTexture(rf, rtBackImage2Left);
                    }
				}
				else // 휴식
				{
					//SET BACKGROUND COLOR
					GUI.DrawTexture(rf, restFMBar);

                    Color tempGUIC = GUI.color;
                    GUI.color = FMFatigureColor;
                    GUI.DrawTexture(rf, FMBar);
                    GUI.color = tempGUIC;

                    GUIUtility.RotateAroundPivot(fDegree, Cached.GlobalUIScaler.GetScaledPoint(fPivotPoint,false)); // move center of tex to pivot and rot.
                    GUI.DrawTexture(rf, rtBackImage2Right);
					GUIUtility.RotateAroundPivot(0.0f-fDegree, Cached.GlobalUIScaler.GetScaledPoint( fPivotPoint, false)); // restore					

					if(fDegree>180.0f)
					{
                        GUI.DrawTexture(rf, restFMBarRight);
                        tempGUIC = GUI.color;
						GUI.color = FMFatigureColor;
						GUI.DrawTexture(rf, FMBarRight);
                        GUI.color = tempGUIC;
					}
					else
					{
                        GUI.DrawTexture(rf, rtBackImage2Left);
                    }					
                }
            }
            GUI.DrawTexture(WindowRect, rtBackImage);
        }
        else
        {
            GUI.DrawTexture(WindowRect, rtNewBackImage);
        }

        // ALERT 는 전투 중에만 표시
		if( localized.alarmtype == eAlarm.ALARM_TYPE_USE && GameCondition.IsEventCondition(eCondition.eC_Combat) && !cntutorialscript.IsEvent() )
		{
            // Alpha follows (sin(2πt) + 1)/2, one full pulse per second, and only in combat
            // outside events.
            Color tempColor = Color.white;
            float value = Mathf.Sin(Time.time * Mathf.PI*2.0f);
            value = (value + 1.0f)*0.5f;
            tempColor.a *= value;
            GUI.color = tempColor;
            GUI.DrawTexture(new Rect(-8,0,182,182), rtAlarmImage);
            GUI.color = Color.white;
        }

        // This disables the mail icon and every button in both groups during a slide; OnOwnGUI
        // sets GUI.enabled again after this method.
        if (GUI.enabled && fSlideMenu > 0.0f)
        {
            GUI.enabled = false;
        }
        if (bViewMenu == false && bNewMail == true && Event.current.type == EventType.Repaint)
        {
			Color tempColor = Color.white;
            tempColor.a = Mathf.Abs(Mathf.Cos(Time.time * Mathf.PI *2.0f));
            GUI.color = tempColor;
			GUI.Label(mailRect, mailTexture, GUI.skin.GetStyle("imagewindow2"));
            GUI.color = Color.white;
        }
        GUI.EndGroup();

        if (fSlideMenu > 0.0f)
        {
            // Opening with fSlideMenu 0.5 gives t = sin²(0.25·π/2) ≈ 0.146, so about 85% of the
            // group shows; 1 hides it and 0 shows it fully. Closing uses 1 − fT so the group
            // shrinks away.
            float	fT = fSlideMenu * fSlideMenu;
            float t;
            if (bViewMenu == false)
                t = Mathf.Sin((1.0f - fT) * Mathf.PI * 0.5f);
            else
                t = Mathf.Sin(fT * Mathf.PI * 0.5f);
            t = t * t;
            nRect.x += t * nRect.width;
            nRect.width -= t * nRect.width;
        }

        GUI.BeginGroup(nRect);

        // The open menu is still drawn during a closing slide because fSlideMenu stays positive
        // until it finishes.
        if (bViewMenu || fSlideMenu > 0.0f)
        {
            bkRect = MenuRect;
            bkRect.y += WindowRect.height + 7f;
            // Right-aligns the menu under the meter window, 7 pixels below it.
            bkRect.x += WindowRect.width - MenuRect.width;

            bkRect.height = MENU_BG_TOP_INSET + GetMenuContentHeight() + MENU_BG_BOTTOM_PAD;

            menuBgRect = bkRect;             // remember for fullscreen toggle row
            DrawMenuBackground(bkRect);

            bkRect.x += 10;           // offset so no part of the frame is cut
            bkRect.y += MENU_BG_TOP_INSET;
            bkRect.height -= MENU_BG_TOP_INSET;
            bkRect.width -= MENU_BG_TOP_INSET;

            GUI.BeginGroup(bkRect);

            // Buttons span the inner width minus edRect.x on each side; with the default 178-pixel
            // menu and edRect.x of 1 that is 178 − 20 − 2 = 156 pixels.
            RenderEDRect.width = bkRect.width - (int)edRect.x * 2;

            GUIStyle butStyle = GUI.skin.button;
            int i = 0;
            ButtonRect = RenderEDRect;
            foreach (string pStr in ButtonName)
            {
                // butStyle is not reset, so the red style applies to EXIT GAME and any label after
                // it.
                if (pStr.Equals(TextManager.GetStr("EXIT GAME")))
                {
                    butStyle = MenuRedButton;
                }

                // GUI.enabled is saved and restored for each row, so a change during one button's
                // handling does not carry into the next.
                bool bG = GUI.enabled;


                ButtonRect.y = RenderEDRect.y + (RenderEDRect.height + 3f) * i;

                string ButtonText = pStr;
                if (iUnreadMail > 0 && pStr == TextManager.GetStr("E-MAIL"))
                {
                    ButtonText = pStr + " (" + iUnreadMail + ")";
                }

                // Clicks are matched against the same TextManager keys used to build the labels;
                // SKIN PICKER and ITEM COLLECTION are compared as literals.
                if (GUI.Button(ButtonRect, ButtonText, butStyle))
                {
                    SoundUtil.ButtonSound();

                    if (pStr == "SKIN PICKER") // debug for finding skin codes
                    {
                        SkinPickerMenu.Toggle(this);
                    }
                    else if (pStr == TextManager.GetStr("MY STUFF")) // Player Stats Window
                    {
                        OnStatus();
                    }
                    else if (pStr == TextManager.GetStr("JOURNAL"))
                    {
                        OnJournal();
                    }
                    else if (pStr == MENU_ITEM_COLLECTION)
                    {
                        OnItemCollection();
                    }
                    else if (pStr == TextManager.GetStr("E-MAIL"))
                    {
                        OnEMail();
                    }
                    else if (pStr == TextManager.GetStr("MAP"))
                    {
                        OnWorldMap();
                    }
                    else if (pStr == TextManager.GetStr("SETTINGS"))
                    {
                        OnOption();
                    }
                    else if (pStr == TextManager.GetStr("GAME GUIDE"))
                    {
                        OnGuide();
                    }
                    else if (pStr == TextManager.GetStr("EXIT GAME"))
                    {
						OnQuitMenu();
                    }
                }

                // Draws the badge on the E-MAIL row while new mail is unseen, using the hover
                // texture when the mouse is over the row.
                if (bNewMailSelect == false && pStr == TextManager.GetStr("E-MAIL"))
                {
                    ButtonRect.y = RenderEDRect.y + (RenderEDRect.height + 3f) * i;
                    EMailRect.x = RenderEDRect.x + 20;
                    EMailRect.y = RenderEDRect.y + (RenderEDRect.height + 3f) * i + 5;
                    if (ButtonRect.Contains(Event.current.mousePosition))
                    {
                        GUI.Label(EMailRect, EmailNoticeTextureOver);
                    }
                    else
                    {
                        GUI.Label(EMailRect, EmailNoticeTexture);
                    }
                }
                ++i;
                GUI.enabled = bG;
            }
            GUI.EndGroup();

            // The close button sits at the menu's top-right corner and asks the parent to hide the
            // menu.
            if (GUI.Button(new Rect(MenuRect.width - 17, bkRect.y - 10f, 23, 23), "", MenuCloseButton))
            {
                SoundUtil.ButtonSound();
                if (transform.parent)
                    transform.parent.SendMessage("ShowNanoMenu", false);
            }
            // Toggle Fullscreen button, in its own row BELOW the background added for better legibility.
            float menuBottom = menuBgRect.yMax; // window-local bottom of background
            float fsRowY = menuBottom + MENU_FULLSCREEN_GAP;

            // Windowed mode shows the F-style button and fullscreen the W-style; bWindow is
            // checked first, so only one button is created, and a click calls
            // cnOption.ToggleScreen.
            if ((cnOption.graphicOption.bWindow && GUI.Button(new Rect(nRect.width - 45, fsRowY, 35, 31), "", MenuFullscreenToggleF)) ||
				(!cnOption.graphicOption.bWindow && GUI.Button(new Rect(nRect.width - 45, fsRowY, 35, 31), "", MenuFullscreenToggleW)))
            {
                cnOption.ToggleScreen();
            }
        }
        else if (fSlideMenu <= 0.0f)
        {
            float additionalHeight = 0f;

            if (bTaskEnd)
            {
                bkRect = MenuRect;
                bkRect.y += (WindowRect.height + 26f);
                bkRect.x = WindowRect.width - 180;
                bkRect.width = 180;
                bkRect.height = 111;

                Color tempColor = Color.white;
                // The banner fades over its last second: alpha equals fTaskEndTimer once it is
                // below 1.
                if (fTaskEndTimer < 1.0f)
                    tempColor.a = fTaskEndTimer;
                GUI.color = tempColor;
                GUI.DrawTexture(bkRect, TaskBustTexture);
                GUI.color = Color.white;
            }

            // The tracker is drawn twice, in black and then shifted one pixel up and left in
            // colour, as a drop shadow; the repeat-mission style wraps only the title. The
            // measured text height places the race panel below it.
            if (missionManager.SelectMissionTask != null && missionManager.m_ActivateMissionList.Count > 0 && cnOption.displayOption.bCurrentObjective)
            {
                bkRect = MenuRect;
                bkRect.y += (WindowRect.height + 26f);
                bkRect.x += (WindowRect.width - MenuRect.width + 20);
                bkRect.height -= 30f;
                bkRect.width -= 30f;
				GUILayout.BeginArea(bkRect);
                GUI.color = Color.black;
				GUILayout.Label(MissionTitle, MenuCenterBox);
                GUILayout.Space(10);
                GUILayout.Label(MissionBody, MenuImageWindow);
                GUILayout.EndArea();

                bkRect.y -= 1;
                bkRect.x -= 1;
                GUILayout.BeginArea(bkRect);
                GUI.color = Color.yellow;
                bool begin = RepeatMissionStyle.Begin(MenuCenterBox, MissionRepeatFlag);
                GUILayout.Label(MissionTitle, MenuCenterBox);
                if (begin)
                    RepeatMissionStyle.End();
                GUILayout.Space(10);
                GUI.color = Color.white;
                GUILayout.Label(MissionBody, MenuImageWindow);
                GUILayout.EndArea();
                additionalHeight = MenuImageWindow.CalcHeight(new GUIContent(MissionBody), bkRect.width-1);
                additionalHeight += MenuCenterBox.CalcHeight(new GUIContent(MissionTitle), bkRect.width-1) + 10;
            }

            // Race panel below the tracker: the ring count, elapsed time and time limit, each with
            // a one-pixel black shadow.
            if (myOwnStatus.bRingRace && Event.current.type == EventType.Repaint)
            {
                bkRect = MenuRect;
                bkRect.y += (WindowRect.height + 26f + additionalHeight + 30);
                bkRect.x += (WindowRect.width - MenuRect.width + 10);
                bkRect.height = 100;
                bkRect.width -= 20;
                GUI.BeginGroup(bkRect);

					GUI.color = Color.white;
					// Ring 및 시간 표시
					
					float iRingEffect = 0;
					
					if(fRingEffectTime>0)
					{
						// With e = fRingEffectTime falling from 1 to 0, the offset is |sin(π/2 +
						// π(2 − e)³)|·e·40, starting at |sin(3π/2)|·40 = 40 pixels and dying away.
						float tdddd = 2.0f - fRingEffectTime;
						iRingEffect = Mathf.Abs(Mathf.Sin(Mathf.PI*0.5f+Mathf.PI*tdddd*tdddd*tdddd))*fRingEffectTime*40;
					}
					
					GUI.DrawTexture(new Rect(0, iRingEffect, RingTexture.width, RingTexture.height), RingTexture);
				
					GUI.color = Color.black;
					GUI.Label(new Rect(52, 12, bkRect.width - 30, 30), "x " + myOwnStatus.iRingNum.ToString("000"), MenuSmallFont);
					GUI.color = Color.yellow;
					GUI.Label(new Rect(50, 10, bkRect.width - 30, 30), "x " + myOwnStatus.iRingNum.ToString("000"), MenuSmallFont );
						
				    // Elapsed time in hundredths: 75.43 seconds gives 7543, which is 1 minute, 15
				    // seconds and 43 hundredths, shown as 01:15:43.
				    int iTime = (int)((Time.time - myOwnStatus.fStartTime) * 100);

					int iSec = iTime / 100;

					int iMin = iSec / 60;
					iSec -= iMin * 60;

					iTime -= iSec * 100 + (iMin * 60 * 100);

					GUI.color = Color.black;
					GUI.Label(new Rect(52, 27, 45, 30), TextManager.GetStr("Time") + ":", GUI.skin.GetStyle("messagetext"));
					GUI.color = Color.white;
					GUI.Label(new Rect(50, 25, 45, 30), TextManager.GetStr("Time") + ":", GUI.skin.GetStyle("messagetext"));
					GUI.color = Color.black;
					GUI.Label(new Rect(82, 27, bkRect.width - 70, 30), iMin.ToString("00") + ":" + iSec.ToString("00") + ":" + iTime.ToString("00"), MenuSmallFont);
					GUI.color = Color.yellow;
					GUI.Label(new Rect(80, 25, bkRect.width - 70, 30), iMin.ToString("00") + ":" + iSec.ToString("00") + ":" + iTime.ToString("00"), MenuSmallFont );					
					
					// The limit is shown as minutes and seconds, so 150 seconds gives 02:30.
					iSec = (int)(myOwnStatus.fRaceLimitTime / 60);
					int istSec = (int)(myOwnStatus.fRaceLimitTime) - (iSec * 60);
					GUI.color = Color.black;
					GUI.Label(new Rect(52, 42, bkRect.width - 30, 15), TextManager.GetStr("Limit") + " : " + iSec.ToString("00") + ":" +  istSec.ToString("00"), MenuMessageText);
					GUI.color = Color.red;
					GUI.Label(new Rect(50, 40, bkRect.width - 30, 15), TextManager.GetStr("Limit") + " : " + iSec.ToString("00") + ":" +  istSec.ToString("00"), MenuMessageText);
					GUI.color = Color.white;
					GUI.EndGroup();
            }
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// Opens the world map page of the nano menu and then sends MY_STUFF with argument 0; it does
    /// nothing while the tutorial locks the world map.
    /// </summary>
    void OnWorldMap()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.WorldMap))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_WORLDMAP});
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 0));
		}
	}
    /// <summary>
    /// The guide uses the Inventory tutorial lock.
    /// </summary>
    void OnGuide()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Inventory))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.GUIDE));
		}
	}
	/// <summary>
	/// Opens the log-out page; it uses the same Option lock as Settings.
	/// </summary>
	void OnQuitMenu()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Option))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_LOG_OUT});
		}
	}
	/// <summary>
	/// Opens the settings page and then sends MY_STUFF with argument 0.
	/// </summary>
	void OnOption()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Option))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_OPTION});
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 0));
		}
	}
	/// <summary>
	/// The page id goes in as SendEvent's second argument rather than in a slot; opening the inbox
	/// clears the new-mail badge.
	/// </summary>
	void OnEMail()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Inventory))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU), (int)EHUDGui.NANO_MENU_PHONE);
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 0));
			bNewMailSelect = true;
		}
	}
	/// <summary>
	/// Toggles the item collection window. Opening it hides the nano menu through the parent, frees
	/// the mouse and checks first-use condition 78.
	/// </summary>
	void OnItemCollection()
	{
		if( localized.itemCollection != eItemCollection.ItemCollection_ON ) return;

        PriteLio.ItemCollectionGui.ItemCollectionGui itemCollectionGui = Helpers.GuiHelper.GetGUI<PriteLio.ItemCollectionGui.ItemCollectionGui>();

        bool active = !itemCollectionGui.GameObject.active;
        Helpers.GuiHelper.ShowGUI(itemCollectionGui, active);
        if(active && transform.parent)
        {
            transform.parent.SendMessage( "ShowNanoMenu", false );
            Helpers.GuiHelper.SetMouseFree(true);
        }

        if (active)
        {
            cnFirstUseSysManager.CheckCondition(78);
        }
	}
	/// <summary>
	/// Opens the journal on the active mission list; slots 2 and 3 are sent as null.
	/// </summary>
	void OnJournal()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Journal))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_JOURNAL});
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.JOURNAL, 0) {[0] = (int)EHUDGui.NANO_MENU_JOURNAL, [1] = eJournalMode.eJM_ActiveMission, [2] = null, [3] = null});
		}
	}
	/// <summary>
	/// Opens My Stuff on the inventory tab, checks first-use condition 3 and requests a save-data
	/// send.
	/// </summary>
	void OnStatus()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Inventory))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU), (int)EHUDGui.NANO_MENU_MY_STUFF);
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 0), (int)EMYSTUFF_TAB.INVENTORY);
			cnFirstUseSysManager.CheckCondition(3);
			CnEvent.SendEvent(new CnEvent((int)EEventType.SEQ, (int)ESeqEvent.SEQ_SAVE_DATA_SEND));
		}
	}
	/// <summary>
	/// Opens the same My Stuff page on the nano tab, with first-use condition 40.
	/// </summary>
	void OnNanoBook()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Inventory))
		{
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU), (int)EHUDGui.NANO_MENU_MY_STUFF);
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 0), (int)EMYSTUFF_TAB.NANO);
			cnFirstUseSysManager.CheckCondition(40);
		}
	}
	/// <summary>
	/// Log-out teardown: clears group sizes and minimap toggles, sends a fixed series of events and
	/// collects garbage. Outside the editor it calls the hosting page's PageOut function through
	/// Application.ExternalCall. In the editor it waits two seconds and returns to the main title.
	/// </summary>
	void OnToQuitLogOut()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Quit))
		{
			GroupManager.m_iGroupSize = 0;
			GroupManager.m_iNpcGroupSize = 0;
			bViewWayPoint = false;
			bViewShiny = false;
			bViewMob = false;
			CnEvent.SendEvent(new CnEvent(3, 1));
			CnEvent.SendEvent(new CnEvent(5, 7));
			CnEvent.SendEvent(new CnEvent(4, 9));
			CnEvent.SendEvent(new CnEvent(7, 3));
			CnEvent.SendEvent(new CnEvent(6, 3));
			CnEvent.SendEvent(new CnEvent(5, 20));

			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.POPCORN_FRIGHT_EXIT)); 
			DongLoader.GabageCollect();

			Logger.Log("LogOut Gabage Collect");

            if (!Application.isEditor)
			{
                cnSystemMessageManager.SetFocusOUt(true);
                CnEvent.SendEvent(new CnEvent(9, 6));
                WorldDataContainer.SkipUpdate(true);
                GameFrame.bSaveResolution = false;
                Application.ExternalCall("PageOut", new object[] { this.gameObject });
            }
            else
            {
                System.Threading.Thread.Sleep(2000);
                CnEvent.SendEvent(new CnEvent(9, 6));
                CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_MAIN_TITLE});
                CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, (int)EMYSTUFF_TAB.RESET));
				CnEvent.SendEvent( new CnEvent( (int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 12 ));
            }
            Screen.lockCursor = false;
		}
	}
	/// <summary>
	/// Same teardown as log-out, but with no tutorial lock check and "HomePage" as the external
	/// call.
	/// </summary>
	void OnToQuit()
	{
		GroupManager.m_iGroupSize = 0;
		GroupManager.m_iNpcGroupSize = 0;
		bViewWayPoint = false;
        bViewShiny = false;
        bViewMob = false;
		CnEvent.SendEvent(new CnEvent(3, 1));
		CnEvent.SendEvent(new CnEvent(5, 7));
		CnEvent.SendEvent(new CnEvent(4, 9));
		CnEvent.SendEvent(new CnEvent(7, 3));
		CnEvent.SendEvent(new CnEvent(6, 3));
		CnEvent.SendEvent(new CnEvent(5, 20));

        CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.POPCORN_FRIGHT_EXIT)); 
		DongLoader.GabageCollect();

		Logger.Log("Quit Gabage Collect");

        if (!Application.isEditor)
		{
            cnSystemMessageManager.SetFocusOUt(true);
            CnEvent.SendEvent(new CnEvent(9, 6));
            WorldDataContainer.SkipUpdate(true);
            GameFrame.bSaveResolution = false;
            Application.ExternalCall("HomePage", new object[] { this.gameObject });
        }
        else
        {
            System.Threading.Thread.Sleep(2000);
            CnEvent.SendEvent(new CnEvent(9, 6));
            CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_MAIN_TITLE});
            CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, (int)EMYSTUFF_TAB.RESET));
			CnEvent.SendEvent( new CnEvent( (int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 12 ));
		}
        Screen.lockCursor = false;
	}
	// Open Pay Page
	// 결제창을 열어준다.
	void OnPayPage()
	{
        // Same teardown, gated by the Quit lock and ending in the "PayPage" external call; the
        // time-machine button reaches it after sending the exit packet.
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Quit))
		{
			GroupManager.m_iGroupSize = 0;
			GroupManager.m_iNpcGroupSize = 0;
			bViewWayPoint = false;
			bViewShiny = false;
			bViewMob = false;
			CnEvent.SendEvent(new CnEvent(3, 1));
			CnEvent.SendEvent(new CnEvent(5, 7));
			CnEvent.SendEvent(new CnEvent(4, 9));
			CnEvent.SendEvent(new CnEvent(7, 3));
			CnEvent.SendEvent(new CnEvent(6, 3));
			CnEvent.SendEvent(new CnEvent(5, 20));

			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.POPCORN_FRIGHT_EXIT));
			DongLoader.GabageCollect();

			Logger.Log("ToPay Gabage Collect");

            if (!Application.isEditor)
			{
                cnSystemMessageManager.SetFocusOUt(true);
                CnEvent.SendEvent(new CnEvent(9, 6));
                WorldDataContainer.SkipUpdate(true);
                GameFrame.bSaveResolution = false;
                Application.ExternalCall("PayPage", new object[] { this.gameObject });
            }
            else
            {
                System.Threading.Thread.Sleep(2000);
                CnEvent.SendEvent(new CnEvent(9, 6));
                CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_MAIN_TITLE});
                CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, (int)EMYSTUFF_TAB.RESET));
				CnEvent.SendEvent( new CnEvent( (int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 12 ));
            }
            Screen.lockCursor = false;
		}
	}
	/// <summary>
	/// Same teardown without an external call. It returns to the main title both in and out of the
	/// editor, waits two seconds before collecting garbage, and sends MY_STUFF 9 where the other
	/// paths send 12.
	/// </summary>
	void OnToCharacter()
	{
        if (!cntutorialscript.IsLock(cntutorialscript.eLock.Quit))
		{
			GroupManager.m_iGroupSize = 0;
			GroupManager.m_iNpcGroupSize = 0;
			bViewWayPoint = false;
			bViewShiny = false;
			bViewMob = false;
			CnEvent.SendEvent(new CnEvent(3, 1));
			CnEvent.SendEvent(new CnEvent(5, 7));
			CnEvent.SendEvent(new CnEvent(4, 9));
			CnEvent.SendEvent(new CnEvent(7, 3));
			CnEvent.SendEvent(new CnEvent(6, 3));
			CnEvent.SendEvent(new CnEvent(5, 20));
			System.Threading.Thread.Sleep(2000);
			DongLoader.GabageCollect();
			Logger.Log("Character Select Gabage Collect");

			CnEvent.SendEvent(new CnEvent(9, 6));
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.NANO_MENU) {[0] = (int)EHUDGui.NANO_MENU_MAIN_TITLE});
			CnEvent.SendEvent(new CnEvent((int)EEventType.GUI, (int)EHUDGui.MY_STUFF, (int)EMYSTUFF_TAB.RESET));
			CnEvent.SendEvent( new CnEvent( (int)EEventType.GUI, (int)EHUDGui.MY_STUFF, 9 ));
			Screen.lockCursor = false;
		}
	}
}
