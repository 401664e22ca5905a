/*
 * Builds and runs an IMGUI options screen with four tabs: graphics and sound, game UI, social, and
 * controls. The screen edits the shared cnOption settings and the ConfigurableInput key bindings.
 * The host calls ReceiveEvent with InitMode each time the screen opens, which unlocks the cursor
 * and takes a cnOption snapshot. Every OnGUI pass draws the window chrome and then calls the
 * selected tab's drawing method through arrayFrameFunc. Widget changes clear bApply, which enables
 * the Apply button; leaving through Save, the close button or the Cancel/Menu keys either applies
 * the edits or pops the snapshot, then hands control back with a GetMode event. Update runs the
 * key-capture state machine started by the Controls tab and watches for the Cancel and Menu keys.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Unity calls Awake first, which builds every layout rectangle and the dispatch tables, and Start
/// next, which caches the inventory manager script whose skin draws the close button. InitMode must
/// run before the screen is shown, because it records the cursor-lock state that Exit restores
/// later.
/// </summary>
public class cnOptionMode : MonoBehaviour
{
	/// <summary>
	/// Awake renames the host GameObject to this value, so other code can look the screen up by
	/// this name.
	/// </summary>
	public static string OwnName = "OptionMode";

	/// <summary>
	/// Counts how often FreeAssets has run, so garbage collection is triggered only on every fifth
	/// exit.
	/// </summary>
	private int openCount = 0;

	/// <summary>
	/// The values index arrayCallFunc, and Max equals that array's length of 2. A CnEvent whose
	/// ElementFuncNumber is 2 or higher throws IndexOutOfRange in ReceiveEvent.
	/// </summary>
	public enum FuncType
	{
		InitMode = 0,
		ReceivePacket,
		Max,
	}

	// 외부화시
	public Rect ExitButton = new Rect(987, 0, 30, 30);

	// 외부화시
	public Rect[] NameRect = {
	    new Rect(8, 19, 275, 44),
	    new Rect(330, 21, 188, 32),
	    new Rect(560, 21, 189, 33),
	    new Rect(798, 19, 196, 45)
	};
	
	// 외부화시
	public Rect[] SelRect = {
	    new Rect(8, 17, 271, 49),
	    new Rect(329, 19, 192, 44),
	    new Rect(557, 20, 197, 44),
	    new Rect(799, 3, 194, 61)
	};
	
	/// <summary>
	/// The tab loop uses these strings as style names: NameRect uses the plain name for each
	/// clickable tab, and SelRect uses the name plus "_sel" for the overlay drawn on the selected
	/// tab. Index i in Names, NameRect, SelRect, tabName and bTabEnable refers to the same tab.
	/// </summary>
	string[] Names = { "graphics_tab","gameUI_tab","social_tab","controls_tab" };

	/// <summary>
	/// Kept one-hot: clicking a tab clears all four entries and sets only the clicked one, so
	/// exactly one SelRect overlay is drawn per pass.
	/// </summary>
	bool[] bTabEnable = new bool[4];

	/// <summary>
	/// Index into arrayFrameFunc, range 0 to 3; a tab click sets it and every OnGUI pass reads it.
	/// </summary>
	int iSelectTab = 0;
	/// <summary>
	/// 0 shows the volume sliders, 1 shows the voice device page, and 2 shows the voice chat volume
	/// page. It is never reset in InitMode, so reopening the screen returns to the last sub-page.
	/// </summary>
	int iSoundSubPage = 0;

	/// <summary>
	/// The order must match the assignments to arrayFrameFunc in Awake, since the enum value is
	/// used as the array index.
	/// </summary>
	public enum eOptionFrame
	{
		Graphics = 0,
		GameUI,
		Social,
		Controls,
		Max,
	}

	public delegate void ManagerFunc(CnEvent myevent);
	/// <summary>
	/// Dispatch table for ReceiveEvent, filled in Awake and indexed by FuncType.
	/// </summary>
	ManagerFunc[] arrayCallFunc = new ManagerFunc[2];

	private delegate void FrameFunc();
	/// <summary>
	/// One drawing method per tab, indexed by iSelectTab; all four slots must be filled before the
	/// first OnGUI, which Awake guarantees.
	/// </summary>
	FrameFunc[] arrayFrameFunc = new FrameFunc[4];

	/// <summary>
	/// Switches the first six rows of the display-elements grid between the name options and the
	/// single microphone-bubble option.
	/// </summary>
	bool bDisplayOtherPanel = false;
	/// <summary>
	/// These two buttons switch iSoundSubPage on the sound half of the graphics tab; OtherTabRect
	/// is hidden while the device page is open.
	/// </summary>
	Rect VoiceChatTabRect = new Rect(600, 30, 145, 25);
	Rect OtherTabRect = new Rect(672, 150, 150, 26);

	// Voice-chat page state
	Vector2 voiceMicScroll = Vector2.zero;
	/// <summary>
	/// DrawDeviceList returns the updated scroll offset, so these fields keep each list's scroll
	/// position between frames.
	/// </summary>
	Vector2 voiceOutScroll = Vector2.zero;
	/// <summary>
	/// While this is true, DrawVoiceDevicePanel polls each frame for a key to bind as push-to-talk;
	/// voicePttListenStart gives the 5-second timeout.
	/// </summary>
	bool bVoicePttListening = false;
	float voicePttListenStart = 0f;
	/// <summary>
	/// Name of the last rejected push-to-talk key, shown in red until voiceUnavailUntil passes.
	/// </summary>
	string voiceUnavailKey = "";
	float voiceUnavailUntil = 0f;	// pops the red "X Not Available"
	Rect DisplayOtherTabRect = new Rect(252, 66, 90, 24);
	/// <summary>
	/// Last UI size sent to GlobalUIScaler, so SetScaleFactor is called only when the slider's
	/// rounded value changes.
	/// </summary>
	private float prevUiSizeVal = 1f;


	/// <summary>
	/// Awake replaces this with the localized prompt plus a trailing space; DrawInputLine appends
	/// the action name to build KeyMapTmp.
	/// </summary>
	public string KeyMapStr = "DYNAMIC FEEDBACK FPO  Select the key or button to map to ";
	public string KeyMapTmp = "";

	public Texture backFillImage;

	/// <summary>
	/// Its 1020 by 638 size matches the divisors in OnGUIBody's fit scale, and OnGUIBody centres a
	/// copy of this rectangle on screen each pass.
	/// </summary>
	public Rect		WindowRect	= new Rect(0,0,1020,638);
	public Rect		FrameRect	= new Rect(10,50,980,540);
	public Rect		ApplyRect	= new Rect(500,600,180,25);
	public Rect		SaveRect	= new Rect(695,600,180,25);
	Rect		ResetRect	= new Rect(435,600,160,25);
	public Rect		PadBox		= new Rect(0, 0, 0, 0);
	public Rect		PadTitle	= new Rect(0, 0, 0, 0);
	public GUISkin	pMenuSkin;

	/// <summary>
	/// Holds Screen.lockCursor as it was when InitMode ran, so Exit can restore it.
	/// </summary>
	bool	bCursor = false;
	private bool		apply;
	private bool		PadFlag;
	/// <summary>
	/// True means nothing has changed since the screen opened or since the last Apply. While it is
	/// true the Apply button is disabled, and closing goes through OnSave. Any widget change, radio
	/// click or dropdown pick sets it false, and every write logs through the setter.
	/// </summary>
	bool bApply
	{
		get => this.apply;
		set
		{
			apply = value;
			Logger.Log("bApply");
		}
	}

	public Texture	SkyTex;
	public Texture	ChkTex1;
	public Texture	ChkTex2;
	public Texture	ProTex;

	public Rect		LeftSky;
	public Rect		RightSky;
	/// <summary>
	/// Awake sets all 34 entries; OnGraphic uses them for the panels, titles and row labels of the
	/// graphics and sound halves.
	/// </summary>
	public Rect[]	Box				= new Rect[34];
	public Rect[]	LRadioBox		= new Rect[10];
	public Rect[]	LProBox			= new Rect[8];
	public Rect[]	LPDownBox		= new Rect[8];
	/// <summary>
	/// One flag per dropdown on the graphics tab (screen mode, detail level, shadows). While any
	/// flag is set, OnGUIBody disables the whole window, and OnGraphic enables input again only for
	/// the open list.
	/// </summary>
	public bool[]	LPDownFlag		= new bool[4];
	public Rect[]	RProBox			= new Rect[20];
	public Rect[]	RRadioBox		= new Rect[10];
	public Rect[]	SocialBox		= new Rect[20];
	public Rect[]	SocialRRadioBox	= new Rect[14];
	public Rect[]	BlockBox		= new Rect[6];

	/// <summary>
	/// Slot in the buddy list of the blocked player picked on the social tab, or -1 when none is
	/// picked. The other three tabs reset it to -1 every pass, so a pick does not survive switching
	/// tabs.
	/// </summary>
	public int		m_iBlockedIndex;
	/// <summary>
	/// Row position of the picked blocked player among the visible blocked entries. It differs from
	/// m_iBlockedIndex, which is the slot in the full 50-entry list.
	/// </summary>
	public int		iDraw;
	/// <summary>
	/// Height of one blocked-player row, used to place the highlight at iDraw times this value
	/// inside the scroll view.
	/// </summary>
	public float	fBuddyListHeight = 16f;
	public Texture	BlkSel;

	public Texture	ChatColorBox;
	public Texture	ChatColorBox2;
	public Texture	ChatColorSel;

	public Rect[]	DisplayBox		= new Rect[9];
	public Rect[]	DisplayName		= new Rect[13];
	public Rect[]	DisplayRadioBox	= new Rect[24];
	/// <summary>
	/// Horizontal distance from the left to the right column of the display-elements grid; Awake
	/// applies it to DisplayName and DisplayRadioBox entries 6 and up and 12 and up.
	/// </summary>
	public int		offset_x;
	public int		offset_y;

	public Rect[]	ChatBox			= new Rect[12];
	public int		offset_x2;
	public int		offset_y2;
	/// <summary>
	/// Horizontal distance between the three chat colour palettes (general, group, buddy).
	/// </summary>
	public int		offset_dist;
	public Rect		ColorBox;
	public Rect[]	CBoxSel			= new Rect[3];
	/// <summary>
	/// OnKeyMapping shifts the chat-area rectangles up by this amount and shrinks the display
	/// panels by it, so the Controls tab can reuse those layouts at different heights.
	/// </summary>
	public int		iDiff;

	public Rect[]	InputBox		= new Rect[8];
	public Rect[]	KeyMapBox		= new Rect[2];
	/// <summary>
	/// Left indent before the "Setting 1" header on the key-mapping page; iDiff3 is the gap between
	/// the three headers.
	/// </summary>
	public int		iDiff2;
	public int		iDiff3;
	public Rect[]	KeyWrapBox		= new Rect[12];
	public Rect[]	KeyWrapTitle	= new Rect[4];
	public string[]	KeyWrapTitleStr	= new string[4];

	private bool	bSelectResolution;
	private bool	bSelectDetailSetting;
	private bool	bSelectShadowLevel;
	private bool	bSelectTextureQuality;
	private bool[]	bDel = new bool[50];

	public Rect		nRect;
	public Vector2	scrollpos2;

	/// <summary>
	/// Runs after Awake. It caches the inventory manager's script because OnGUIBody takes the
	/// close-button style from its FFGuiSkin.
	/// </summary>
	void Start()
	{
		mInventoryManager = GlobalManager.GetManager(GlobalManager.ManagerType.InventoryManager);
		mInventoryManagerScript = mInventoryManager.GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript;
	}

	public GameObject mInventoryManager;
	InventoryManagerScript mInventoryManagerScript;



	void Awake()
	{
		// Sets the object's name to OwnName, which is how the object is found by name.
		transform.name = OwnName;
		
		// 메시지 매니져에 전달 할 함수를 만들어 준다.
		arrayCallFunc[(int)FuncType.InitMode] = InitMode;
		arrayCallFunc[(int)FuncType.ReceivePacket] = ReceivePacket;

		// Starts on the first tab; the other entries keep the default false, giving the one-hot
		// state the tab loop expects.
		bTabEnable[0] = true;
		iSelectTab = 0;


		// Window Point 수정
		nRect = new Rect (0, 0, 350, 200);

		LeftSky		= new Rect( 10, 20,450,45);
		RightSky	= new Rect(490, 20,450,45);

		Box[0]		= new Rect(  0,   0,  0,  0);

		// UI_large Size
		Box[1]		= new Rect( 20, 160,239, 36);		// Graphic Title
		Box[2]		= new Rect( 20, 181,430,319);		// Graphic BackGround
		Box[3]		= new Rect( 10,  50,240,460);		// Sound	Title
		Box[4]		= new Rect(248,  47, 26, 27);		// Sound	Button Title
		Box[5]		= new Rect(220,  64,240,446);		// Sound	BackGround
		Box[6]		= new Rect(  0,   0,170,350);		// DROP DOWN Show Area
		Box[7]		= new Rect(500, 150,209, 36);		// Audio	Title
		Box[8]		= new Rect(500, 171,435,329);		// Audio	BackGround
		Box[9]		= new Rect(490,  50,240,460);		// Social	Title
		Box[10]		= new Rect(730,  47, 26, 27);		// Social	Button Title
		Box[11]		= new Rect(700,  64,240,446);		// Social	BackGround
		Box[12]		= new Rect( 20,  28,100, 50);		// Display Title
		Box[13]		= new Rect(500,  28,100, 50);		// Audio	Title
		Box[14]		= new Rect(275,  30,180, 25);		// Display Default Button
		Box[15]		= new Rect(755,  30,180, 25);		// Audio	Default Button

		Box[27]		= new Rect(510,  80,150, 50);

		Box[16]		= new Rect(  9,  65,150, 50);
		Box[17]		= new Rect(  0, 100,150, 50);
		Box[18]		= new Rect( 30, 200,150, 50);
		Box[19]		= new Rect( 30, 235,150, 50);
		Box[20]		= new Rect( 30, 280,150, 50);
		Box[21]		= new Rect( 30, 310,150, 50);
		Box[22]		= new Rect( 30, 340,150, 50);
		Box[23]		= new Rect( 30, 380,150, 50);
		Box[24]		= new Rect( 30, 410,150, 50);
		Box[25]		= new Rect( 30, 440,150, 50);
		Box[26]		= new Rect( 30, 470,150, 50);
		Box[28]		= new Rect(520, 200,150, 50);
		Box[29]		= new Rect(520, 275,150, 50);
		Box[30]		= new Rect(520, 350,150, 50);
		Box[31]		= new Rect(520, 425,150, 50);
		Box[32]		= new Rect( 40, 170,200, 50);
		Box[33]		= new Rect(520, 160,200, 50);

		LProBox[0]	= new Rect(200, 185, 40, 40);
		LProBox[1]	= new Rect(230, 202,170, 16);
		LProBox[2]	= new Rect(230, 197,170, 16);
		LProBox[3]	= new Rect(405, 186, 40, 40);
		LProBox[4]	= new Rect(200, 225, 40, 40);
		LProBox[5]	= new Rect(230, 242,170, 16);
		LProBox[6]	= new Rect(230, 237,170, 16);
		LProBox[7]	= new Rect(405, 226, 40, 40);

		LRadioBox[0]= new Rect(200, 277, 22, 21);
		LRadioBox[1]= new Rect(260, 277, 22, 21);
		LRadioBox[2]= new Rect(200, 310, 22, 21);
		LRadioBox[3]= new Rect(260, 310, 22, 21);
		LRadioBox[4]= new Rect(200, 345, 22, 21);
		LRadioBox[5]= new Rect(260, 345, 22, 21);
		LRadioBox[6]= new Rect(200, 377, 22, 21);
		LRadioBox[7]= new Rect(260, 377, 22, 21);
		LRadioBox[8]= new Rect(200, 408, 22, 21);
		LRadioBox[9]= new Rect(260, 408, 22, 21);

		LPDownBox[0]= new Rect(200,  82,223, 21);
		LPDownBox[1]= new Rect(200, 115,223, 21);
		LPDownBox[2]= new Rect(200, 437,223, 21);
		LPDownBox[3]= new Rect(200, 468,223, 21);

		PadTitle	= new Rect( 20, 188,210, 21);
		PadBox		= new Rect(250, 190,223, 21);

		RProBox[0]	= new Rect(695, 105, 40, 40);
		RProBox[1]	= new Rect(723, 122,170, 16);
		RProBox[2]	= new Rect(723, 117,170, 16);
		RProBox[3]	= new Rect(900, 105, 40, 40);
		RProBox[4]	= new Rect(723, 225,170, 16);
		RProBox[5]	= new Rect(695, 210, 40, 40);
		RProBox[6]	= new Rect(723, 220,170, 16);
		RProBox[7]	= new Rect(900, 210, 40, 40);
		RProBox[8]	= new Rect(723, 315,170, 16);
		RProBox[9]	= new Rect(695, 300, 40, 40);
		RProBox[10]	= new Rect(723, 310,170, 16);
		RProBox[11]	= new Rect(900, 300, 40, 40);
		RProBox[12]	= new Rect(723, 395,170, 16);
		RProBox[13]	= new Rect(695, 380, 40, 40);
		RProBox[14]	= new Rect(723, 390,170, 16);
		RProBox[15]	= new Rect(900, 380, 40, 40);
		RProBox[16]	= new Rect(723, 465,170, 16);
		RProBox[17]	= new Rect(695, 450, 40, 40);
		RProBox[18]	= new Rect(723, 460,170, 16);
		RProBox[19]	= new Rect(900, 450, 40, 40);

		RRadioBox[0]= new Rect(700,  90, 22, 21);
		RRadioBox[1]= new Rect(760,  90, 22, 21);
		RRadioBox[2]= new Rect(700, 195, 22, 21);
		RRadioBox[3]= new Rect(760, 195, 22, 21);
		RRadioBox[4]= new Rect(700, 285, 22, 21);
		RRadioBox[5]= new Rect(760, 285, 22, 21);
		RRadioBox[6]= new Rect(700, 365, 22, 21);
		RRadioBox[7]= new Rect(760, 365, 22, 21);
		RRadioBox[8]= new Rect(700, 435, 22, 21);
		RRadioBox[9]= new Rect(760, 435, 22, 21);

		// Replaces any inspector-assigned arrays with fresh ones of fixed length 20 and 14, since
		// the indices below assume those sizes.
		SocialBox 		= new Rect[20];
		SocialRRadioBox = new Rect[14];

		SocialBox[0]	= new Rect( 10,  20, 450, 45);
		SocialBox[1] 	= new Rect( 10,  50, 240, 460);
		SocialBox[2]	= new Rect(250,  47, 26, 27);
		SocialBox[3]	= new Rect(100,  64, 360, 446);
		SocialBox[4]	= new Rect( 80, 100, 300,  50);
		SocialBox[5] 	= new Rect( 80, 154, 300,  50);
		SocialBox[6]	= new Rect( 80, 208, 300,  50);
		// The seven option rows use indices 4, 5, 6, 14, 16, 18 and 12 from top to bottom, spaced
		// 54 apart with a wider gap before the last row; OnSocial draws group, buddy, trade, PvP,
		// inspect, buddy warp and do-not-disturb in that order.
		SocialBox[14]	= new Rect( 80, 262, 300,  50);
		SocialBox[16]	= new Rect( 80, 316, 300,  50);
		SocialBox[18]	= new Rect( 80, 370, 300,  50);
		SocialBox[12]	= new Rect( 80, 434, 300,  50);
		SocialBox[7]	= new Rect( 90, 115, 165,  30);
		SocialBox[8]	= new Rect( 90, 169, 165,  30);
		SocialBox[9]	= new Rect( 90, 223, 165,  30);
		SocialBox[15] 	= new Rect( 90, 277, 165,  30);
		SocialBox[17] 	= new Rect( 90, 331, 165,  30);
		SocialBox[19] 	= new Rect( 90, 385, 165,  30);
		SocialBox[13] 	= new Rect( 90, 449, 165,  30);

		SocialBox[10]	= new Rect( 20,  28,200,  50);
		SocialBox[11]	= new Rect(275,  30, 180, 25);

		// Each row's Yes/No pair sits at x 260 and 320 at its label's y; pairs 8 to 13 and then 6
		// to 7 follow the same out-of-order row layout as SocialBox.
		SocialRRadioBox[0]	= new Rect(260, 115, 22, 21);
		SocialRRadioBox[1]	= new Rect(320, 115, 22, 21);
		SocialRRadioBox[2]	= new Rect(260, 169, 22, 21);
		SocialRRadioBox[3]	= new Rect(320, 169, 22, 21);
		SocialRRadioBox[4]	= new Rect(260, 223, 22, 21);
		SocialRRadioBox[5]	= new Rect(320, 223, 22, 21);
		SocialRRadioBox[8]	= new Rect(260, 277, 22, 21);
		SocialRRadioBox[9]	= new Rect(320, 277, 22, 21);
		SocialRRadioBox[10]	= new Rect(260, 331, 22, 21);
		SocialRRadioBox[11]	= new Rect(320, 331, 22, 21);
		SocialRRadioBox[12]	= new Rect(260, 385, 22, 21);
		SocialRRadioBox[13]	= new Rect(320, 385, 22, 21);
		SocialRRadioBox[6]	= new Rect(260, 449, 22, 21);
		SocialRRadioBox[7]	= new Rect(320, 449, 22, 21);



		BlockBox[0]	= new Rect(490,  20, 450, 45);
		BlockBox[1] = new Rect(490,  50, 450, 460);
		BlockBox[2]	= new Rect(500,  28, 200, 50);
		BlockBox[3]	= new Rect(510,  40, 368, 50);
		BlockBox[4]	= new Rect(565, 100, 300, 300);
		BlockBox[5]	= new Rect(570, 415, 290,  25);

		DisplayBox[0]	= new Rect( 10,  20, 935, 45);
		DisplayBox[1]	= new Rect( 10,  50, 650, 230);
		DisplayBox[2]	= new Rect(660,  47, 26, 27);
		DisplayBox[3]	= new Rect(560,  64, 385, 216);

		DisplayBox[4]	= new Rect( 70,  60, 200, 200);
		DisplayBox[5]	= new Rect( 70,  60, 239, 36);

		DisplayBox[6]	= new Rect( 70,  81, 370, 179);
		DisplayBox[7]	= new Rect(690,  30, 250, 25);
		DisplayBox[8]	= new Rect(100,  70, 150, 50);

		DisplayRadioBox[0]	= new Rect(310,  95, 22, 21);
		DisplayRadioBox[1]	= new Rect(370,  95, 22, 21);
		offset_x			= 450;
		offset_y			= 5;

		// Reallocated to 13 entries, since entry 12 (the UI size row) is written by the second
		// loop.
		DisplayName			= new Rect[13];
		DisplayName[0]		= new Rect(0, 100, 300, 5);

		// Left column rows 1 to 5 are spaced height times offset_y, which is 5 times 5 = 25, so
		// their y values are 125, 150, 175, 200 and 225.
		for(int j=1; j<= 5; j++)
		{
			DisplayName[j] = DisplayName[0];
			DisplayName[j].y = DisplayName[0].y + DisplayName[0].height * offset_y * j;

		}
		int i = 0;
		try
		{

			// Right column rows 6 to 12 move right by offset_x (x 450) and 20 up. The spacing adds
			// j times 0.01 to offset_y, so rows spread slightly: j 6 gives y 80, j 7 gives 100 + 5
			// × 5.07 − 20 = 105.35, and j 12 gives 100 + 5 × 5.12 × 6 − 20 = 233.6.
			for (int j=6; j < 13; j++)
			{
				i = j;
				DisplayName[j]		= DisplayName[0];
				DisplayName[j].x	= DisplayName[0].x + offset_x;
				DisplayName[j].y	= DisplayName[0].y + DisplayName[0].height * (offset_y + j * 0.01f ) * (j-6) - 20;

			}
		}
		catch (System.Exception ee)
		{
			Logger.LogError("LOOP EX: "+ee + " at j: "+i + " this.DisplayName.Length: "+DisplayName.Length);
		}


		// Rows in the left pair columns step by height plus offset_y, which is 21 + 5 = 26, so the
		// even and odd entries 2 to 11 sit at y 121, 147, 173, 199 and 225 below the first row at
		// 95.
		DisplayRadioBox[2]	= DisplayRadioBox[0];
		DisplayRadioBox[2].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y);

		DisplayRadioBox[3]	= DisplayRadioBox[1];
		DisplayRadioBox[3].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y);
	
		DisplayRadioBox[4]	= DisplayRadioBox[0];
		DisplayRadioBox[4].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 2;

		DisplayRadioBox[5]	= DisplayRadioBox[1];
		DisplayRadioBox[5].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 2;

		DisplayRadioBox[6]	= DisplayRadioBox[0];
		DisplayRadioBox[6].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 3;

		DisplayRadioBox[7]	= DisplayRadioBox[1];
		DisplayRadioBox[7].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 3;

		DisplayRadioBox[8]	= DisplayRadioBox[0];
		DisplayRadioBox[8].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 4;

		DisplayRadioBox[9]	= DisplayRadioBox[1];
		DisplayRadioBox[9].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 4;

		DisplayRadioBox[10]	= DisplayRadioBox[0];
		DisplayRadioBox[10].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 5;

		DisplayRadioBox[11]	= DisplayRadioBox[1];
		DisplayRadioBox[11].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 5;

		DisplayRadioBox[12]	= DisplayRadioBox[0];
		// Entries 12 to 23 mirror the left rows in the right column: x grows by 450 (to 760 and
		// 820) and y drops by 20, so entry 12 sits at y 75, matching the DisplayName shift.
		DisplayRadioBox[12].x= DisplayRadioBox[0].x + offset_x;
		DisplayRadioBox[12].y= DisplayRadioBox[0].y - 20;

		DisplayRadioBox[13]	= DisplayRadioBox[1];
		DisplayRadioBox[13].x= DisplayRadioBox[1].x + offset_x;
		DisplayRadioBox[13].y= DisplayRadioBox[1].y - 20;

		DisplayRadioBox[14]	= DisplayRadioBox[0];
		DisplayRadioBox[14].x= DisplayRadioBox[0].x + offset_x;
		DisplayRadioBox[14].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 1 - 20;

		DisplayRadioBox[15]	= DisplayRadioBox[1];
		DisplayRadioBox[15].x= DisplayRadioBox[1].x + offset_x;
		DisplayRadioBox[15].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 1 - 20;

		DisplayRadioBox[16]	= DisplayRadioBox[0];
		DisplayRadioBox[16].x= DisplayRadioBox[0].x + offset_x;
		DisplayRadioBox[16].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 2 - 20;

		DisplayRadioBox[17]	= DisplayRadioBox[1];
		DisplayRadioBox[17].x= DisplayRadioBox[1].x + offset_x;
		DisplayRadioBox[17].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 2 - 20;

		DisplayRadioBox[18]	= DisplayRadioBox[0];
		DisplayRadioBox[18].x= DisplayRadioBox[0].x + offset_x;
		DisplayRadioBox[18].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 3 - 20;

		DisplayRadioBox[19]	= DisplayRadioBox[1];
		DisplayRadioBox[19].x= DisplayRadioBox[1].x + offset_x;
		DisplayRadioBox[19].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 3 - 20;

		DisplayRadioBox[20]	= DisplayRadioBox[0];
		DisplayRadioBox[20].x= DisplayRadioBox[0].x + offset_x;
		DisplayRadioBox[20].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 4 - 20;

		DisplayRadioBox[21]	= DisplayRadioBox[1];
		DisplayRadioBox[21].x= DisplayRadioBox[1].x + offset_x;
		DisplayRadioBox[21].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 4 - 20;

		DisplayRadioBox[22]	= DisplayRadioBox[0];
		DisplayRadioBox[22].x= DisplayRadioBox[0].x + offset_x;
		DisplayRadioBox[22].y= DisplayRadioBox[0].y + (DisplayRadioBox[0].height+offset_y) * 5 - 20;

		DisplayRadioBox[23]	= DisplayRadioBox[1];
		DisplayRadioBox[23].x= DisplayRadioBox[1].x + offset_x;
		DisplayRadioBox[23].y= DisplayRadioBox[1].y + (DisplayRadioBox[1].height+offset_y) * 5 - 20;

		ChatBox[0]		= new Rect( 10, 300, 935, 45);
		ChatBox[1]		= new Rect( 10, 330, 650, 180);
		ChatBox[2]		= new Rect(660, 327, 26, 27);
		ChatBox[3]		= new Rect(560, 344, 385, 166);
		ChatBox[4]		= new Rect( 20, 308, 200, 50);
		ChatBox[5]		= new Rect(690, 310, 250, 25);
		ChatBox[6]		= new Rect( 90, 360, 194, 120);
		ChatBox[7]		= new Rect(380, 360, 194, 120);
		ChatBox[8]		= new Rect(670, 360, 194, 120);
		ChatBox[9]		= new Rect(100, 365, 150, 50);

		// Copies of ChatBox[9] moved to x 390 and 680, giving the group and buddy palette captions
		// the same y and size as the general caption.
		ChatBox[10]		= ChatBox[9];
		ChatBox[10].x	= 390;

		ChatBox[11]		= ChatBox[9];
		ChatBox[11].x	= 680;

		offset_x2		= 10;
		offset_y2		= 10;
		offset_dist		= 290;
		iDiff			= 140;	// 인터페이스 박스, Caption Element의 차이
		iDiff2			= 260;
		iDiff3			= 50;

		// Top-left swatch of the first palette. Cells are 20 wide with a 10 gap, so the pitch is
		// 30 in both directions, and the other palettes start offset_dist (290) further right.
		ColorBox		= new Rect(100, 390, 20, 20);

		InputBox[0]		= new Rect( 30, 90, 200, 50);
		InputBox[1]		= new Rect(450, 90, 200, 50);
		InputBox[2]		= new Rect(250, 88, 22, 21);
		InputBox[3]		= new Rect(310, 88, 22, 21);
		InputBox[4]		= new Rect(680, 90, 170, 16);
		InputBox[5]		= new Rect(655, 70,  50, 50);
		InputBox[6]		= new Rect(680, 85, 170, 16);
		InputBox[7]		= new Rect(855, 70,  50, 50);

		// Entry 0 holds the yellow key-capture prompt; entry 1 frames the scroll view that holds
		// the key-mapping list.
		KeyMapBox[0]	= new Rect( 30, 210, 800,  50);
		KeyMapBox[1]	= new Rect( 25, 230, 900, 260);
		// Entries 0 to 3 are group outlines, 4 to 7 are title bars and 8 to 11 are group bodies,
		// all in scroll-view coordinates; OnKeyMapping2 draws only entries 4 to 11.
		KeyWrapBox[0]	= new Rect( 10,  12,130, 303);
		KeyWrapBox[1]	= new Rect( 10, 340,130, 203);
		KeyWrapBox[2]	= new Rect( 10, 575,100, 240);
		KeyWrapBox[3]	= new Rect( 10, 835,100, 270);
		KeyWrapBox[4]	= new Rect( 10,  12,169, 36);
		KeyWrapBox[5]	= new Rect( 10, 340,169, 36);
		KeyWrapBox[6]	= new Rect( 10, 575,139,	36);
		KeyWrapBox[7]	= new Rect( 10, 835,139,	36);
		KeyWrapBox[8]	= new Rect( 10,  35,900, 280);
		KeyWrapBox[9]	= new Rect( 10, 363,900, 180);
		KeyWrapBox[10]	= new Rect( 10, 595,870, 220);
		KeyWrapBox[11]	= new Rect( 10, 855,870, 280);


		// Fills the per-tab dispatch used by OnGUIBody; the indices come from eOptionFrame so the
		// tab order and method order stay in step.
		arrayFrameFunc[(int)eOptionFrame.Graphics]	= OnGraphic;
		arrayFrameFunc[(int)eOptionFrame.GameUI]	= OnGameUI;
		arrayFrameFunc[(int)eOptionFrame.Social]	= OnSocial;
		arrayFrameFunc[(int)eOptionFrame.Controls]	= OnKeyMapping;
		KeyWrapTitleStr[0] = TextManager.GetStr("MOVEMENT");
		KeyWrapTitleStr[1] = TextManager.GetStr("INTERFACE");
		KeyWrapTitleStr[2] = TextManager.GetStr("CAMERA");
		KeyWrapTitleStr[3] = TextManager.GetStr("COMBAT");

		// The extra spaces pad the outer tab labels, so their text sits clear of the tab images'
		// outer edges.
		tabName[0] 		= "   "+TextManager.GetStr("GRAPHICS & SOUND");
		tabName[1] 		= TextManager.GetStr("GAME UI");
		tabName[2] 		= TextManager.GetStr("SOCIAL");
		tabName[3] 		= TextManager.GetStr("CONTROLS")+"   ";
		KeyWrapTitle[0]	= new Rect( 20,  20,200, 50);
		KeyWrapTitle[1]	= new Rect( 20, 349,200, 50);
		KeyWrapTitle[2]	= new Rect( 20, 584,200, 50);
		KeyWrapTitle[3]	= new Rect( 20, 844, 200, 50);
		// Starts with no blocked player picked, so the Unignore button does nothing until a name
		// is clicked.
		m_iBlockedIndex = -1;
		// Localized once here, which keeps OnGUI from looking the prompt up every frame.
		KeyMapStr = TextManager.GetStr("DYNAMIC FEEDBACK FPO  Select the key or button to map to") + " ";
	}

	/// <summary>
	/// Reached through ReceiveEvent with FuncType.InitMode whenever the screen opens. It must run
	/// before OnGUI draws, because the Cancel path depends on the snapshot and cursor state taken
	/// here.
	/// </summary>
	void InitMode(CnEvent myevent)
	{


		// Records the current window state and saves it before the snapshot, so the pushed state
		// and the stored settings agree on the screen mode.
		cnOption.graphicOption.bWindow = (Screen.fullScreen ? false:true);
		cnOption.Save();

		bApply	= true;
		// Saves the current cursor lock for Exit and unlocks the cursor so the player can click
		// widgets.
		bCursor = Screen.lockCursor;
		Screen.lockCursor = false;

		// The snapshot pushed here is what the discard branch of OnCancel pops.
		cnOption.Push();

		// Loaded only the first time the screen opens; later opens reuse the same texture.
		if (backFillImage == null)
			backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
	}

	/// <summary>
	/// Called from Exit on every close. It collects garbage on every fifth close: with counts 1 to
	/// 10, only the fifth and tenth closes collect. The log line is written every time.
	/// </summary>
	public void FreeAssets()
	{
		openCount++;
		if (openCount % 5 == 0)
			DongLoader.GabageCollect();
		
		Logger.Log("cnOptionMode Gabage Collect");
	}


	/// <summary>
	/// Calls the handler whose FuncType value equals the event's ElementFuncNumber; the event
	/// object is passed through unchanged.
	/// </summary>
	public void ReceiveEvent(CnEvent myevent)
	{
		arrayCallFunc[(int)myevent.ElementFuncNumber]( myevent );
	}

	public void ReceivePacket(CnEvent myevent)
	{
		var chunk = (csSocketData)myevent[0];
	}

	/// <summary>
	/// The shared last step of both Save and Cancel. It restores the cursor lock taken in InitMode,
	/// sends a GetMode event with argument 1 to hand control back, and then runs the periodic
	/// garbage collection.
	/// </summary>
	private void Exit()
	{
		Screen.lockCursor = bCursor;

		CnEvent Event = new CnEvent((int)OtherModeFunc.GetMode, 1);
		CnEvent.SendEvent(Event);

		FreeAssets();
	}

	/// <summary>
	/// With nothing pending (bApply true), closing saves and applies the current state. With
	/// unapplied edits it pops the InitMode snapshot, applies it, reloads the key mappings to undo
	/// remaps, and exits. Packets already sent by the social toggles are not undone on either path.
	/// </summary>
	private void OnCancel()
	{
		if (bApply)
		{
			OnSave();
		}
		else
		{
			cnOption.Pop();
			cnOption.Apply();
			ConfigurableInput.LoadMappings();
			Exit();
		}
	}

	/// <summary>
	/// Writes the mappings before applying the options, then sets bApply so the Apply button greys
	/// out until the next change.
	/// </summary>
	private void OnApply()
	{
		bApply = true;
		ConfigurableInput.WriteMappings();
		cnOption.Apply();
		SoundUtil.Playsound("Action_Sucess");
	}

	/// <summary>
	/// Writes the mappings before exiting so they persist; unlike OnApply it leaves bApply alone,
	/// since the screen closes right after.
	/// </summary>
	private void OnSave()
	{
		ConfigurableInput.WriteMappings();	// apply while save
		cnOption.Apply();
		Exit();
		SoundUtil.Playsound("Action_Sucess");
	}

	/// <summary>
	/// An exception from the body is logged and the rest of that pass is skipped; the next OnGUI
	/// call draws again from the start.
	/// </summary>
	void OnGUI()
	{
		try
		{
			OnGUIBody();
		}
		catch (System.Exception e)
		{
			Logger.LogError("cnOptionMode.OnGUI threw: " + e);
		}
	}

	void OnGUIBody()
	{
		// Sets the UI scale around the screen centre before the fit scale below is multiplied onto
		// the GUI matrix.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
			
		// Compute a scale that fits the panel into the current screen
		// (never above 1.0 so we keep the original look).
		Vector2 fitScale = new Vector2(
			Mathf.Clamp01(Screen.width  / 1020f),
			Mathf.Clamp01(Screen.height /  638f));
		// On an 800 by 600 screen the scale is 800 / 1020 ≈ 0.784 horizontally and 600 / 638 ≈
		// 0.940 vertically. Each axis is clamped on its own, so a small screen squashes the panel
		// unevenly around the centre.
		Vector2 pivot = new Vector2(Screen.width,Screen.height)*0.5f;
		GUIUtility.ScaleAroundPivot(fitScale, pivot);

		GUI.skin = pMenuSkin;
		GUI.depth = 9;

		// Screen.width and Screen.height are ints, so the offset uses integer division. A
		// 1280-wide screen gives x = (1280 − 1920) / 2 = −320, centring the 1920 by 1440 fill.
		GUI.DrawTexture(new Rect((Screen.width - 1920)/2,
			(Screen.height - 1440)/2,1920,1440),
			backFillImage, ScaleMode.ScaleToFit);

		// A system popup, an open graphics dropdown, the help overlay or the open gamepad list
		// disables every widget drawn after this point. Dropdown and pad code re-enables input
		// only for its own list.
		if (cnSystemMessageManager.IsSysPopUp()
			|| this.LPDownFlag[0]
			|| this.LPDownFlag[1]
			|| this.LPDownFlag[2]
			|| this.LPDownFlag[3]
			|| GameFrame.bHelp
			|| this.PadFlag)
			GUI.enabled = false;
		else
			GUI.enabled = true;

		// Raised depth is set before the window itself is drawn.
		GUI.depth = 12;

		GUI.skin = pMenuSkin;
		Rect rtNew = WindowRect;
		// Centres the window: on a 1280 by 720 screen the group starts at x 130 and y 41.
		rtNew.x = (Screen.width - rtNew.width)/2;
		rtNew.y = (Screen.height - rtNew.height)/2;
		GUI.BeginGroup(rtNew);
		GUI.Box(WindowRect, "", pMenuSkin.GetStyle("Window"));

		// A tab click makes the toggle return a changed value; the clicked tab becomes iSelectTab
		// and the only true entry in bTabEnable. Clicking the tab that is already selected returns
		// false, which leaves the state unchanged.
		for (int i=0; i<4; i++)
		{
			if(GUIToggle(NameRect[i], bTabEnable[i], this.tabName[i], GUI.skin.GetStyle(this.Names[i]+"")))
			{
				iSelectTab = i;

				for(int j=0; j<4; j++)
				{
					bTabEnable[j] = false;
				}

				bTabEnable[i] = true;
			}
		}
		// Clears the change flag raised by a tab click, so switching tabs does not count as an
		// edit and leaves bApply alone.
		GUI.changed = false;

		GUI.Box(FrameRect, "");
		// The inner group is inset 10 on each side of FrameRect, so tab methods draw in a 960 by
		// 520 area starting at FrameRect's corner plus 10.
		rtNew = FrameRect;
		rtNew.x += 10;
		rtNew.width -= 20;
		rtNew.y += 10;
		rtNew.height -= 20;
		GUI.BeginGroup(rtNew);
				
		// The catch sits inside the inner group, so EndGroup still runs when a tab throws, and the
		// outer chrome and buttons are still drawn that pass.
		try
		{
			arrayFrameFunc[iSelectTab]();
		}
		catch (System.Exception e)
		{
			Logger.LogError("cnOptionMode tab " + iSelectTab + " threw: " + e);
		}

		GUI.EndGroup();

// 창이 비 활성시 작동
		if (cnSystemMessageManager.IsSysPopUp()
			|| this.LPDownFlag[0]
			|| this.LPDownFlag[1]
			|| this.LPDownFlag[2]
			|| this.LPDownFlag[3]
			|| GameFrame.bHelp
			|| this.PadFlag)
			GUI.enabled = false;
		else
			GUI.enabled = true;


		// The enabled state is worked out again just above because tab methods such as OnGraphic
		// switch GUI.enabled back on for their dropdown lists; without it the close, Apply and
		// Save buttons would accept clicks while a list is open.
		for (int i=0; i<4; i++)
		{
			if(bTabEnable[i])
				GUI.Box(SelRect[i] , this.tabName[i] , GUI.skin.GetStyle(this.Names[i]+"_sel"	) );
		}
		
		// Any widget a tab changed this pass, after the reset above, marks the options as
		// unapplied and enables the Apply button.
		if(GUI.changed)
		{
			if(bApply)
				bApply = false;
		}

		// The close button uses the cancel path: it saves if nothing is pending, otherwise it
		// discards edits back to the snapshot.
		if(GUI.Button(ExitButton, "", mInventoryManagerScript.FFGuiSkin.GetStyle("closebut")))
		{
			OnCancel ();
			SoundUtil.ButtonSound();
		}
		
		// GUI.enabled is saved so the Apply button can be disabled on its own and the Save button
		// drawn with the previous state.
		bool	bEnable = GUI.enabled;
		if(bApply)
			GUI.enabled = false;

		if(GUI.Button(ApplyRect, TextManager.GetStr("APPLY CHANGE"), "keybutton"))
		{
			OnApply();
			SoundUtil.ButtonSound();
		}
		
		GUI.enabled = bEnable;
		
		// Save is enabled whenever the window is, even with no pending edits; OnSave applies the
		// current state either way.
		if(GUI.Button(SaveRect, TextManager.GetStr("SAVE AND EXIT"), "keybutton"))
		{
			OnSave();
			SoundUtil.ButtonSound();
		}
		
		if(iSelectTab == (int)eOptionFrame.Max)
		{
			if(GUI.Button(ResetRect, TextManager.GetStr("RESET TO DEFAULT")))
			{
				ConfigurableInput.ResetMappings();
				SoundUtil.ButtonSound();
			}
		}

		GUI.EndGroup();
	}


	/// <summary>
	/// The same as GUILayout.Toggle, with a click sound played only when the value actually flips.
	/// </summary>
	bool GUILayoutToggle(bool bFlag, string name)
	{
		bool	result = GUILayout.Toggle(bFlag, name);
		
		if(bFlag != result)
			SoundUtil.ButtonSound();
		
		return result;
	}

	bool GUILayoutToggle(bool bFlag, string name, params GUILayoutOption[] options)
	{
		bool	result = GUILayout.Toggle(bFlag, name, options);

		if(bFlag != result)
			SoundUtil.ButtonSound();
		
		return result;
	}

	/// <summary>
	/// Plays the button sound only when the toggle's value flips. The tab loop relies on the true
	/// result only for the clicked tab.
	/// </summary>
	bool GUIToggle(Rect rt, bool bFlag, string str, GUIStyle style)
	{
		bool	result = GUI.Toggle(rt, bFlag, str, style);

		if(bFlag != result)
			SoundUtil.ButtonSound();
		
		return result;
	}

	/// <summary>
	/// Draws an On/Off pair and returns 1 when the first box was clicked this pass, 0 for the
	/// second box, and -1 for no click. Callers store the result as a bool with i &gt; 0 and ignore
	/// -1. The current value comes from bFlag, so the widget keeps no state of its own.
	/// </summary>
	int RadioButton(Rect r1, Rect r2, bool bFlag,  string str1, string str2)
	{
		int i = -1;
		if ( GUI.Button( r1, "", pMenuSkin.GetStyle("toggle") ) )
			i = 1;
		if ( GUI.Button( r2, "", pMenuSkin.GetStyle("toggle") ) )
			i = 0;

		int j;
		if (bFlag == true)
			j = 1;
		else
			j = 0;

		// Captions sit 30 to the right of each 22-wide check box; both are drawn plain first, and
		// the active one is drawn again in the white style.
		Rect t1 = r1;
		Rect t2 = r2;
		t1.x += 30;
		GUI.Label(t1, str1);
		t2.x += 30;
		GUI.Label(t2, str2 );

		// j comes only from bFlag, so the highlighted side shows the value passed in and not this
		// pass's click; the caller's new value shows on the next pass.
		if (j == 1)
		{
			GUI.Label(t1,str1,pMenuSkin.GetStyle("whitelabel"));
			GUI.DrawTexture(r1,ChkTex2);
			GUI.DrawTexture(r2,ChkTex1);
		}
		else if (j == 0)
		{
			GUI.Label(t2,str2,pMenuSkin.GetStyle("whitelabel"));
			GUI.DrawTexture(r2,ChkTex2);
			GUI.DrawTexture(r1,ChkTex1);
		} 
	
		// Clicking the side already set leaves bApply alone. Clicking the other side marks the
		// options as unapplied. For example, with bFlag true and a click on Off, i is 0 and j is
		// 1.
		if(i > -1 && i != j)
			bApply = false;

		return i;
	}
	
	int	RadioButton(Rect r1, Rect r2, bool bFlag)
	{
		return RadioButton(r1, r2, bFlag, TextManager.GetStr("On"), TextManager.GetStr("Off"));
	}
	
	
	/// <summary>
	/// Draws an On/Off pair at 45% of the current alpha using labels instead of buttons, so it
	/// shows a fixed value and never returns a click; the incoming GUI.color is restored at the
	/// end.
	/// </summary>
	void LockedRadioButton(Rect r1, Rect r2, bool bFlag)
	{
		Color prevColor = GUI.color;
		const float LOCKED_OPACITY = 0.45f;
		GUI.color = new Color(prevColor.r, prevColor.g, prevColor.b, prevColor.a * LOCKED_OPACITY);

		GUI.Label(r1, "", pMenuSkin.GetStyle("toggle") );
		GUI.Label(r2, "", pMenuSkin.GetStyle("toggle") );

		string on = TextManager.GetStr("On");
		string off = TextManager.GetStr("Off");
		
		Rect t1 = r1;
		t1.x += 30;
		GUI.Label(t1, on);
		
		Rect t2 = r2;
		t2.x += 30;
		GUI.Label(t2, off);
		
		if (bFlag)
		{
			GUI.Label(t1, on, pMenuSkin.GetStyle("whitelabel"));
			GUI.DrawTexture(r1,ChkTex2);
			GUI.DrawTexture(r2,ChkTex1);
		}
		else
		{
			GUI.Label(t2, off, pMenuSkin.GetStyle("whitelabel"));
			GUI.DrawTexture(r2,ChkTex2);
			GUI.DrawTexture(r1,ChkTex1);
		}
		// 색상 복원
		GUI.color = prevColor;
	}
	
	/// <summary>
	/// The Controls tab. It resets the blocked pick, draws the input-control panel, the scrollable
	/// key list, and the gamepad dropdown in that order.
	/// </summary>
	void	OnKeyMapping()
	{
		m_iBlockedIndex = (-1);
		// While a key capture is pending (config is not -1), everything this tab draws is disabled
		// so no other mapping can be started; OnKeyMapping2 turns input back on at its end.
		if(config != -1)
			GUI.enabled = false;
				
		// 위화면
		GUI.DrawTexture(DisplayBox[0], SkyTex);

		// 인터페이스
		for (int j=1; j<4; j+=2) {DisplayBox[j].height -= iDiff;}
		GUI.Label(DisplayBox[3], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(DisplayBox[1], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(DisplayBox[2], "", pMenuSkin.GetStyle("darkbox2_inter"));
		// Panels 1 and 3 were shortened by iDiff (140) just above and are restored here;
		// DisplayBox is shared with OnGameUI, which needs the full heights, so every shrink must
		// be paired with this restore. Panel 1's height goes 230 → 90 → 230.
		for (int j=1; j<4; j+=2) {DisplayBox[j].height += iDiff;}
		
		// A copy of the display title rectangle, widened to 200 so the longer heading fits.
		Rect t1 = Box[12];
		t1.width = 200;
		
		GUI.Label(t1,TextManager.GetStr("INPUT CONTROLS"), pMenuSkin.GetStyle("titlefont"));

		
		// Resets the input controls through ConfigurableInput; bApply is left as it is.
		if(GUI.Button(DisplayBox[7], TextManager.GetStr("DEFAULT INPUT CONTROLS")))
		{
			ConfigurableInput.ResetInputControl();
			SoundUtil.ButtonSound();
		}
		
		GUI.Label(InputBox[0], TextManager.GetStr("INVERT CAMERA Y-AXIS") +":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(InputBox[1], TextManager.GetStr("CAMERA SENSITIVITY") +":", pMenuSkin.GetStyle("smallfont"));

		bool	bFlag;
		int 	i;

		// Inverts mouse Y: Yes (i = 1) turns the flip on and No (i = 0) turns it off, and the
		// result is stored at once on ConfigurableInput.
		bFlag = ConfigurableInput.GetAxisFlip(ConfigurableInput.Axis.MouseY);
		i = RadioButton(InputBox[2],InputBox[3],bFlag,TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off
		if (i != -1)
			ConfigurableInput.SetAxisFlip(ConfigurableInput.Axis.MouseY, (i > 0));


		GUI.DrawTexture(InputBox[4],ProTex);	// ProBar
		GUI.Label(InputBox[5],TextManager.GetStr("Low"));
		// Writes the slider straight back to the shared sensitivity, range 1 to 10, every pass.
		ConfigurableInput.CameraSensitivity =  GUI.HorizontalSlider(InputBox[6],ConfigurableInput.CameraSensitivity,1.0f,10.0f);
		GUI.Label(InputBox[7],TextManager.GetStr("High"));

		// Copies chat rectangles 0 to 5 and moves them up by iDiff. Rectangles 1 and 3 also grow
		// by 140 so their bottoms stay put: ChatBox[1] at y 330, height 180 becomes y 190, height
		// 320, still ending at 510.
		Rect[] rt = new Rect[6];

		for(i=0; i<6;i++)
		{
			rt[i] = ChatBox[i];
			rt[i].y -= iDiff;

			if(i % 2 > 0 && i != 5)
			{
				rt[i].height += iDiff;
			}
		}

		// 위화면
		GUI.DrawTexture(rt[0], SkyTex);
		// The right panel is widened 100 to the left on the copy only, so ChatBox stays unchanged
		// for OnGameUI.
		rt[3].x -= 100;
		rt[3].width += 100;
		GUI.Label(rt[3], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(rt[1], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(rt[2], "", pMenuSkin.GetStyle("darkbox2_inter"));

		GUI.Label(rt[4],TextManager.GetStr("KEY MAPPING"), pMenuSkin.GetStyle("titlefont"));

		if(GUI.Button(rt[5], TextManager.GetStr("DEFAULT KEY MAPPING")))
		{
			ConfigurableInput.ResetMappings();
			SoundUtil.ButtonSound();
		}
		
		// The capture prompt is drawn in yellow and the colour reset to white afterwards, so later
		// widgets are not tinted.
		GUI.color = Color.yellow;
		GUI.Label(KeyMapBox[0],KeyMapTmp, pMenuSkin.GetStyle("warnlabel"));	// 페드에 따른 Text
		GUI.color = Color.white;
		
		GUI.Label(KeyMapBox[1], "", pMenuSkin.GetStyle("textfield"));
		// The scroll area sits 5 inside the frame on each side: x 30, y 235, width 890 and height
		// 250 for the frame at 25, 230, 900, 260.
		Rect rt2	= KeyMapBox[1];
		rt2.x		+= 5;
		rt2.width	-= 10;
		rt2.y		+= 5;
		rt2.height	-= 10;
		GUILayout.BeginArea(rt2);
		
		// Runs before the scroll view begins; the scroll position also changes in Update, where
		// the right joystick moves it when no capture is pending.
		PriteLioScrollWheel.Normalize();
		scrollPos = GUILayout.BeginScrollView(
			scrollPos, GUILayout.Width(rt2.width-5), GUILayout.Height(rt2.height));
			OnKeyMapping2();
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		
		// 패드 메뉴
		if ( GUI.Button( this.PadBox , ConfigurableInput.PadName[ConfigurableInput.iJoyType] , pMenuSkin.GetStyle("pulldown") ) )
		{
			// Opens the gamepad list; PadFlag disables the rest of the window in OnGUIBody until a
			// pad is picked.
			this.PadFlag = true;
			SoundUtil.ButtonSound();
		}

		// Input is enabled again here, unless a system popup is showing, so the pad list below can
		// be clicked even though PadFlag disabled the rest of the window.
		if ( cnSystemMessageManager.IsSysPopUp() )
			GUI.enabled=false;
		else
			GUI.enabled = true;
		
		GUI.Label( this.PadTitle , TextManager.GetStr("Choice Gamepad") + " :" ,pMenuSkin.GetStyle("bigfont14"));

		// Three fixed entries 20 apart, starting 30 below the header, pick
		// ConfigurableInput.iJoyType 0 to 2. The header box is drawn again last so it appears
		// above the list.
		if ( this.PadFlag )
		{
			GUI.Box( new Rect(this.PadBox.x, this.PadBox.y, 200, 100),"", pMenuSkin.GetStyle("downbox"));

			if ( GUI.Button(new Rect(this.PadBox.x, this.PadBox.y+30, 200, 20 ), ConfigurableInput.PadName[0] , pMenuSkin.GetStyle("itemsel")) )
			{
				ConfigurableInput.iJoyType = 0;
				PadFlag = false;
			}
			if ( GUI.Button(new Rect(this.PadBox.x, this.PadBox.y+50, 200, 20 ), ConfigurableInput.PadName[1] , pMenuSkin.GetStyle("itemsel")) )
			{
				ConfigurableInput.iJoyType = 1;
				PadFlag = false;
			}
			if ( GUI.Button(new Rect(this.PadBox.x, this.PadBox.y+70, 200, 20 ), ConfigurableInput.PadName[2] , pMenuSkin.GetStyle("itemsel")) )
			{
				ConfigurableInput.iJoyType = 2;
				PadFlag = false;
			}

			GUI.Box( this.PadBox , ConfigurableInput.PadName[ConfigurableInput.iJoyType] , pMenuSkin.GetStyle("pulldown") );
		
			// After a pick, which makes PadFlag false, this marks the options as unapplied and
			// resets the pad mapping for the new pad type.
			if ( !PadFlag )
			{
				bApply  = false;
				ConfigurableInput.ResetPadMap();
				SoundUtil.ButtonSound();
			}
		}
	}
/// <summary>
/// Localized tab captions set in Awake and indexed like NameRect.
/// </summary>
public string[] tabName = new string[4];
  /// <summary>
  /// Fills the key-mapping scroll view. Each group's frame is drawn at fixed positions, while its
  /// rows flow through GUILayout, so the spacing between groups must stay in step with those
  /// positions.
  /// </summary>
  private void OnKeyMapping2()
  {
    // Draws the title bar, body and tinted title of each of the four groups; GUI.color goes back
    // to white after each title.
    for(int index = 0; index < 4; ++index)
    {
      GUI.Label(this.KeyWrapBox[index + 4], "", (GUIStyle)this.pMenuSkin.GetStyle("darkbox_inter"));
      GUI.Label(this.KeyWrapBox[index + 8], "", (GUIStyle)this.pMenuSkin.GetStyle("darkboxside"));
      GUI.color = new Color(0.2f, 0.6f, 0.8f);
      GUI.Label(this.KeyWrapTitle[index], this.KeyWrapTitleStr[index], (GUIStyle)this.pMenuSkin.GetStyle("titlefont"));
      GUI.color = Color.white;
    }
    // The header row puts "Setting 1" to "Setting 3" over the three binding columns drawn by
    // DrawInputLine.
    GUILayout.Space(15f);
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff2);
    GUILayout.Label(TextManager.GetStr("Setting") + " 1", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 2", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 3", new GUILayoutOption[0]);
    GUILayout.EndHorizontal();
    GUILayout.Space(15f);
    // Each row draws three toggles for the primary, alternate and gamepad bindings of one
    // ConfigurableInput.Key.
    this.DrawInputLine(TextManager.GetStr("Forward"), ConfigurableInput.Key.Forward);
    this.DrawInputLine(TextManager.GetStr("Backward"), ConfigurableInput.Key.Backward);
    this.DrawInputLine(TextManager.GetStr("Turn Right"), ConfigurableInput.Key.TurnRight);
    this.DrawInputLine(TextManager.GetStr("Turn Left"), ConfigurableInput.Key.TurnLeft);
    this.DrawInputLine(TextManager.GetStr("Sidestep Right"), ConfigurableInput.Key.SideRight);
    this.DrawInputLine(TextManager.GetStr("Sidestep Left"), ConfigurableInput.Key.SideLeft);
    this.DrawInputLine(TextManager.GetStr("Jump"), ConfigurableInput.Key.Jump);
    this.DrawInputLine(TextManager.GetStr("Autorun"), ConfigurableInput.Key.Run);
    GUILayout.Space(25f);
    // The frame's width is the window width minus 70; its y of 320 is in scroll-view coordinates.
    GUI.Box(new Rect(0.0f, 320f, this.WindowRect.width - 70f, 260f), "", GUI.skin.GetStyle("Window"));
    GUILayout.Space(15f);
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff2);
    GUILayout.Label(TextManager.GetStr("Setting") + " 1", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 2", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 3", new GUILayoutOption[0]);
    GUILayout.EndHorizontal();
    GUILayout.Space(15f);
    this.DrawInputLine(TextManager.GetStr("Nano Com"), ConfigurableInput.Key.NanoCom);
    this.DrawInputLine(TextManager.GetStr("My Stuff"), ConfigurableInput.Key.Inventory);
    this.DrawInputLine(TextManager.GetStr("Journal"), ConfigurableInput.Key.Journal);
    this.DrawInputLine(TextManager.GetStr("E-Mail"), ConfigurableInput.Key.Email);
    this.DrawInputLine(TextManager.GetStr("Map"), ConfigurableInput.Key.Map);
    GUILayout.Space(25f);
    GUI.Box(new Rect(0.0f, 600f, this.WindowRect.width - 70f, 260f), "", GUI.skin.GetStyle("Window"));
    GUILayout.Space(15f);
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff2);
    GUILayout.Label(TextManager.GetStr("Setting") + " 1", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 2", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 3", new GUILayoutOption[0]);
    GUILayout.EndHorizontal();
    GUILayout.Space(15f);
    this.DrawInputLine(TextManager.GetStr("Camera Up"), ConfigurableInput.Key.CameraUp);
    this.DrawInputLine(TextManager.GetStr("Camera Down"), ConfigurableInput.Key.CameraDown);
    this.DrawInputLine(TextManager.GetStr("Camera Left"), ConfigurableInput.Key.CameraLeft);
    this.DrawInputLine(TextManager.GetStr("Camera Right"), ConfigurableInput.Key.CameraRight);
    this.DrawInputLine(TextManager.GetStr("Zoom In"), ConfigurableInput.Key.ZoomIn);
    this.DrawInputLine(TextManager.GetStr("Zoom Out"), ConfigurableInput.Key.ZoomOut);
    GUILayout.Space(25f);
    GUI.Box(new Rect(0.0f, 880f, this.WindowRect.width - 70f, 260f), "", GUI.skin.GetStyle("Window"));
    GUILayout.Space(15f);
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff2);
    GUILayout.Label(TextManager.GetStr("Setting") + " 1", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 2", new GUILayoutOption[0]);
    GUILayout.Space((float) this.iDiff3);
    GUILayout.Label(TextManager.GetStr("Setting") + " 3", new GUILayoutOption[0]);
    GUILayout.EndHorizontal();
    GUILayout.Space(15f);
    this.DrawInputLine(TextManager.GetStr("Attack/Use Target"), ConfigurableInput.Key.Attack);
    this.DrawInputLine(TextManager.GetStr("Switch Weapon"), ConfigurableInput.Key.SwitchWeapon);
    this.DrawInputLine(TextManager.GetStr("Nano Power"), ConfigurableInput.Key.NanoAction);
    this.DrawInputLine(TextManager.GetStr("Nano Boost"), ConfigurableInput.Key.NanoBoost);
    this.DrawInputLine(TextManager.GetStr("Summon Nano") + " #1", ConfigurableInput.Key.NanoSummon0);
    this.DrawInputLine(TextManager.GetStr("Summon Nano") + " #2", ConfigurableInput.Key.NanoSummon1);
    this.DrawInputLine(TextManager.GetStr("Summon Nano") + " #3", ConfigurableInput.Key.NanoSummon2);
    this.DrawInputLine(TextManager.GetStr("Vehicle"), ConfigurableInput.Key.Vehicle);
    GUILayout.Space(25f);
    // Any change in the list, including clicking a binding to start a capture, restarts the
    // 8-second capture timeout that Update checks.
    if (GUI.changed)
      this.changeTime = Time.time;
    // This turns input back on only when a capture is pending; otherwise the state set by the
    // caller is left as it is.
    if (this.config == -1)
      return;
    GUI.enabled = true;
    
  }
	/// <summary>
	/// The Game UI tab. It draws the display-element toggles and UI size slider in the upper panel
	/// and the three chat colour palettes in the lower one.
	/// </summary>
	void	OnGameUI()
	{
		m_iBlockedIndex = (-1);
		// 위화면
		GUI.DrawTexture(DisplayBox[0], SkyTex);

		// 인터페이스
		GUI.Label(DisplayBox[3], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(DisplayBox[1], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(DisplayBox[2], "", pMenuSkin.GetStyle("darkbox2_inter"));
		GUI.Label(DisplayBox[5], "", pMenuSkin.GetStyle("darkbox_inter"));
		GUI.Label(DisplayBox[6], "", pMenuSkin.GetStyle("darkboxside"));
		
		Rect t1 = Box[12];
		t1.width = 200;
		
		GUI.Label(t1,TextManager.GetStr("DISPLAY ELEMENTS"), pMenuSkin.GetStyle("titlefont"));

		int	i	= -1;
		// When the second panel is shown, only the microphone-bubble option is drawn in the first
		// row; otherwise the first six rows show the name and damage-number options.
		if(bDisplayOtherPanel == true)
		{
			i = RadioButton(DisplayRadioBox[0],DisplayRadioBox[1],cnOption.displayOption.bMicBubble); // On, Off

			if(i != -1)
				cnOption.displayOption.bMicBubble = (i > 0);
		}
		else {
		i = RadioButton(DisplayRadioBox[0],DisplayRadioBox[1],cnOption.displayOption.bMyName); // On, Off

		if (i != -1)
			cnOption.displayOption.bMyName = (i > 0);

		// Other player names are kept on every pass and shown with a locked pair that cannot be
		// clicked.
		cnOption.displayOption.bOtherName = true;
		LockedRadioButton(DisplayRadioBox[2],DisplayRadioBox[3],true);

		i = RadioButton(DisplayRadioBox[4],DisplayRadioBox[5],cnOption.displayOption.bGroupName); // On, Off
		if (i != -1)
			cnOption.displayOption.bGroupName = (i > 0);

		i = RadioButton(DisplayRadioBox[6],DisplayRadioBox[7],cnOption.displayOption.bNpcName); // On, Off
		if (i != -1)
			cnOption.displayOption.bNpcName = (i > 0);

		i = RadioButton(DisplayRadioBox[8],DisplayRadioBox[9],cnOption.displayOption.bMonsterName); // On, Off
		if (i != -1)
			cnOption.displayOption.bMonsterName = (i > 0);

		i = RadioButton(DisplayRadioBox[10],DisplayRadioBox[11],cnOption.displayOption.bFloatNumber); // On, Off
		if (i != -1)
			cnOption.displayOption.bFloatNumber = (i > 0);
		}

		// Right-column rows 12 to 23 are drawn on both panels.
		i = RadioButton(DisplayRadioBox[12],DisplayRadioBox[13],cnOption.displayOption.bBaloonChat); // On, Off
		if (i != -1)
			cnOption.displayOption.bBaloonChat = (i > 0);

		i = RadioButton(DisplayRadioBox[14],DisplayRadioBox[15],cnOption.displayOption.bCurrentObjective); // On, Off
		if (i != -1)
			cnOption.displayOption.bCurrentObjective = (i > 0);

		i = RadioButton(DisplayRadioBox[16],DisplayRadioBox[17],cnOption.displayOption.bWayPoint); // On, Off
		if (i != -1)
			cnOption.displayOption.bWayPoint = (i > 0);

		i = RadioButton(DisplayRadioBox[18],DisplayRadioBox[19],cnOption.displayOption.bGameHint); // On, Off
		if (i != -1)
			cnOption.displayOption.bGameHint = (i > 0);

		i = RadioButton(DisplayRadioBox[20],DisplayRadioBox[21],cnOption.displayOption.bEventMessage1); // On, Off
		if (i != -1)
			cnOption.displayOption.bEventMessage1 = (i > 0);

		i = RadioButton(DisplayRadioBox[22],DisplayRadioBox[23],cnOption.displayOption.bEventMessage2); // On, Off
		if (i != -1)
			cnOption.displayOption.bEventMessage2 = (i > 0);

		// The labels follow the same panel switch as the radio rows above, so each caption matches
		// its pair.
		if(bDisplayOtherPanel == true)
		{
			GUI.Label(DisplayName[0],TextManager.GetStr("MICROPHONE BUBBLE") +":", pMenuSkin.GetStyle("smallfont"));
		}
		else
		{
			GUI.Label(DisplayName[0],TextManager.GetStr("MY NAME") +":", pMenuSkin.GetStyle("smallfont"));

			// The locked option's label is drawn at 45% alpha, matching LockedRadioButton, and the
			// previous colour is restored.
			Color	_prev = GUI.color;
			GUI.color = new Color(_prev.r, _prev.g, _prev.b, _prev.a * 0.45f);
			GUI.Label(DisplayName[1],TextManager.GetStr("OTHER PLAYER NAMES")+":", pMenuSkin.GetStyle("smallfont"));
			GUI.color = _prev;


			GUI.Label(DisplayName[2],TextManager.GetStr("GROUP MEMBER NAMES")+ ":", pMenuSkin.GetStyle("smallfont"));
			GUI.Label(DisplayName[3],TextManager.GetStr("NPC NAMES")+ ":", pMenuSkin.GetStyle("smallfont"));
			GUI.Label(DisplayName[4],TextManager.GetStr("MONSTER NAMES")+ ":", pMenuSkin.GetStyle("smallfont"));
			GUI.Label(DisplayName[5],TextManager.GetStr("DAMAGE NUMBERS")+ ":", pMenuSkin.GetStyle("smallfont"));
		}
		GUI.Label(DisplayName[6],TextManager.GetStr("BALLOON CHAT")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(DisplayName[7],TextManager.GetStr("CURRENT TASK DISPLAY")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(DisplayName[8],TextManager.GetStr("IN-GAME WAYPOINTS")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(DisplayName[9],TextManager.GetStr("COMPUTRESS HINTS")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(DisplayName[10],TextManager.GetStr("NPC MESSAGES IN CHAT WINDOW")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(DisplayName[11],TextManager.GetStr("COMBAT IN CHAT WINDOW")+ ":", pMenuSkin.GetStyle("smallfont"));

		// UI Scale
		GUI.Label(DisplayName[12], "UI SIZE:", pMenuSkin.GetStyle("smallfont"));
		// The slider is placed 306 right of the label, at 99% of the label's y.
		Rect sliderRect = new Rect(DisplayName[12].x + 306f, DisplayName[12].y * 0.99f, 165f, 20f);
		Rect sliderBoxRect = new Rect(sliderRect.x, sliderRect.y + 4f, sliderRect.width, sliderRect.height);
		Rect percentageRect = new Rect(sliderRect.x + sliderRect.width, sliderRect.y, 30f, 20f);
		GUI.DrawTexture(sliderBoxRect, ProTex);	// ProBar
		// The slider is rounded to whole steps from 1 to MaxUISize, so the stored UI size is
		// always an integer in that range.
		cnOption.displayOption.uiSize = Mathf.RoundToInt(GUI.HorizontalSlider(sliderRect, (float)cnOption.displayOption.uiSize, 1f, cnOption.displayOption.MaxUISize));
		// A size of 1 shows 0%, while larger sizes show their share of the maximum; for example, a
		// maximum of 4 shows 0%, 50%, 75% and 100% for sizes 1 to 4.
		int percentage = Mathf.RoundToInt((float)(cnOption.displayOption.uiSize <= 1 ? 0 : cnOption.displayOption.uiSize) / cnOption.displayOption.MaxUISize * 100);
		GUI.Label(percentageRect, string.Format("{0}%", percentage));

		// Only apply the current UI size on mouse up to avoid
		// sending many resize commands.
		if (Event.current.type == EventType.MouseMove || Input.GetMouseButtonUp(0))
		{
			// The scaler is called only when the rounded value differs from the last value sent;
			// the new value takes effect on the next OnGUIBody pass through ApplyUIScale.
			if (prevUiSizeVal != cnOption.displayOption.uiSize)
			{
				Cached.GlobalUIScaler.SetScaleFactor(cnOption.displayOption.uiSize);
				prevUiSizeVal = cnOption.displayOption.uiSize;
			}
		}

		// Resets the display options; the UI scaler picks up the reset size on the next mouse move
		// or release, through the check above.
		if(GUI.Button(DisplayBox[7], TextManager.GetStr("DEFAULT DISPLAY ELEMENTS")))
		{
			cnOption.displayOption.Default();
			SoundUtil.ButtonSound();
		}

		GUI.Label(DisplayBox[8], TextManager.GetStr(bDisplayOtherPanel ? "OTHER" : "FLOATING DISPLAY"), pMenuSkin.GetStyle("smallcyan"));
		// Flips the upper panel between the two sets of rows; the caption at DisplayBox[8] names
		// the panel now shown.
		if (GUI.Button(DisplayOtherTabRect, TextManager.GetStr(bDisplayOtherPanel ? "FLOATING" : "OTHER")))
		{
			bDisplayOtherPanel = !bDisplayOtherPanel;
			SoundUtil.ButtonSound();
		}

		// The chat colour area reuses the ChatBox rectangles at their full size, since
		// OnKeyMapping changed only copies.
		GUI.DrawTexture(ChatBox[0], SkyTex);
		GUI.Label(ChatBox[3], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(ChatBox[1], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(ChatBox[2], "", pMenuSkin.GetStyle("darkbox2_inter"));
		GUI.Label(ChatBox[4], TextManager.GetStr("CHAT TEXT COLORS"), pMenuSkin.GetStyle("titlefont"));
		
		if(GUI.Button(ChatBox[5], TextManager.GetStr("DEFAULT TEXT COLORS")))
		{
			cnOption.textOption.Default();
			SoundUtil.ButtonSound();
		}
		
		GUI.DrawTexture(ChatBox[6],ChatColorBox);
		GUI.DrawTexture(ChatBox[7],ChatColorBox);
		GUI.DrawTexture(ChatBox[8],ChatColorBox);
		
		GUI.Label(ChatBox[9],TextManager.GetStr("GENERAL CHAT"), pMenuSkin.GetStyle("smallcyan"));
		GUI.Label(ChatBox[10],TextManager.GetStr("GROUP CHAT"), pMenuSkin.GetStyle("smallcyan"));
		GUI.Label(ChatBox[11],TextManager.GetStr("BUDDY CHAT"), pMenuSkin.GetStyle("smallcyan"));


			// Each palette is a 3 by 6 grid of swatches, whose index y × 6 + x (0 to 17) selects
			// both the colour drawn from cnOption.arrayColor and the value stored on click.
			for(int y=0; y<3; y++)
			{
				Rect r = ColorBox;
				r.y += (r.height + offset_y2) * y;
			
				for(int x=0; x<6; x++)
				{
					Rect r2 = r;
					r2.x += (r2.width + offset_x2) * x;
					// GUI.color tints the swatch texture and the "Aa" caption drawn on it; the
					// colour is left at the last swatch until the reset after the three grids.
					GUI.color = cnOption.arrayColor[y*6 + x];
					GUI.DrawTexture(r2, ChatColorBox2);
					if (GUI.Button(new Rect(r2.x + 3, r2.y-3, r2.width, r2.height), "Aa", "whitelabel"))
						cnOption.textOption.iGeneral = y * 6 + x;
				}
			}
			
			// The group palette is the same grid moved right by offset_dist; a click stores its
			// index in iGroup.
			for(int y=0; y<3; y++)
			{
				Rect r = ColorBox;
				r.x += offset_dist;
				r.y += (r.height + offset_y2) * y;
			
				for(int x=0; x<6; x++)
				{
					Rect r2 = r;
					r2.x += (r2.width + offset_x2) * x;
					GUI.color = cnOption.arrayColor[y*6 + x];
					GUI.DrawTexture(r2,ChatColorBox2);
					if (GUI.Button(new Rect(r2.x + 3, r2.y-3, r2.width, r2.height), "Aa", "whitelabel"))
						cnOption.textOption.iGroup = y * 6 + x;
				}
			}
			
			// The buddy palette sits at twice offset_dist; a click stores its index in iBuddy.
			for(int y=0; y<3; y++)
			{
				Rect r = ColorBox;
				r.x += offset_dist*2;
				r.y += (r.height + offset_y2) * y;
			
				for(int x=0; x<6; x++)
				{
					Rect r2 = r;
					r2.x += (r2.width + offset_x2) * x;
					GUI.color = cnOption.arrayColor[y*6 + x];
					GUI.DrawTexture(r2,ChatColorBox2);
					if (GUI.Button(new Rect(r2.x + 3, r2.y-3, r2.width, r2.height), "Aa", "whitelabel"))
						cnOption.textOption.iBuddy = y * 6 + x;
				}
			}

		// Resets the tint so the selection markers and later widgets are drawn untinted.
		GUI.color = Color.white;

		// Turns a stored index back into a grid cell: index 8 gives column 8 % 6 = 2 and row 8 / 6
		// = 1, so the marker goes at x 100 + 30 × 2 = 160 and y 390 + 30 = 420.
		int iSelX = (cnOption.textOption.iGeneral % 6);	// 가로 -> X
		int iSelY = (cnOption.textOption.iGeneral / 6);	// 세로 -> Y
		
		Rect rt2 = ColorBox;
		rt2.y += (rt2.height + offset_y2) * iSelY;
		Rect rt3 = rt2;
		rt3.x += (rt3.width + offset_x2) * iSelX;
		
		CBoxSel[0] = rt3;

		iSelX = (cnOption.textOption.iGroup % 6);	// 가로 -> X
		iSelY = (cnOption.textOption.iGroup / 6);	// 세로 -> Y
		
		rt2 = ColorBox;
		rt2.x += offset_dist;
		rt2.y += (rt2.height + offset_y2) * iSelY;
		Rect rt4 = rt2;
		rt4.x += (rt4.width + offset_x2) * iSelX;
		
		CBoxSel[1] = rt4;

		iSelX = (cnOption.textOption.iBuddy % 6);	// 가로 -> X
		iSelY = (cnOption.textOption.iBuddy / 6);	// 세로 -> Y
		
		rt2 = ColorBox;
		rt2.x += offset_dist*2;
		rt2.y += (rt2.height + offset_y2) * iSelY;
		Rect rt5 = rt2;
		rt5.x += (rt5.width + offset_x2) * iSelX;
		
		CBoxSel[2] = rt5;

		// Each marker is 24 by 24, drawn 2 above and 2 left of its 20 by 20 swatch, so it frames
		// the swatch on all sides.
		for(int k=0; k<3; k++)
		{
			Rect rt = CBoxSel[k];
			float	fBoxSel = 12 * 2;
			rt.height = fBoxSel;
			rt.width = fBoxSel;
			rt.x -= 2.0f;
			rt.y -= 2.0f;

			GUI.DrawTexture(rt, ChatColorSel);
		}
	}


	/// <summary>
	/// The Graphics and Sound tab. It draws the graphics settings on the left, the sound sub-pages
	/// on the right, and then any open dropdown list, so the list appears above the rows.
	/// </summary>
	void	OnGraphic()
	{
	m_iBlockedIndex = (-1);
		
		GUI.changed = false;
		
		GUI.DrawTexture(LeftSky,SkyTex);
		GUI.Label(Box[5], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(Box[3], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(Box[4], "", pMenuSkin.GetStyle("darkbox2_inter"));
		GUI.Label(Box[1], "", pMenuSkin.GetStyle("darkbox_inter"));
		GUI.Label(Box[2], "", pMenuSkin.GetStyle("darkboxside"));
		GUI.Label(Box[12],TextManager.GetStr("GRAPHICS"), pMenuSkin.GetStyle("titlefont"));
		
		GUI.Label(Box[16],TextManager.GetStr("SCREEN MODE")+ ":", pMenuSkin.GetStyle("bigfont14"));
		GUI.Label(Box[17],TextManager.GetStr("DETAIL LEVEL")+ ":", pMenuSkin.GetStyle("bigfont14"));
		GUI.Label(Box[18],TextManager.GetStr("VISIBILITY")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(Box[19],TextManager.GetStr("PARTICLE EFFECT DENSITY")+ ":", pMenuSkin.GetStyle("smallfont"));
		
		GUI.Label(LProBox[0],TextManager.GetStr("Near"));
		GUI.DrawTexture(LProBox[1],ProTex);	// ProBar
		// The slider value goes through SetVisibility, range 0 to 1, every pass.
		cnOption.graphicOption.SetVisibility(GUI.HorizontalSlider(LProBox[2],cnOption.graphicOption.fVisibility,0.0f,1.0f));
		GUI.Label(LProBox[3],TextManager.GetStr("Far"));

		GUI.Label(LProBox[4],TextManager.GetStr("Low"));
		GUI.DrawTexture(LProBox[5],ProTex);	// ProBar
		// The slider is rounded to a whole level from 0 to 3 before SetParticleEffectDensity is
		// called.
		cnOption.graphicOption.SetParticleEffectDensity(Mathf.RoundToInt(GUI.HorizontalSlider(LProBox[6],(float)cnOption.graphicOption.iParticleEffect,0.0f,3.0f)));
		GUI.Label(LProBox[7],TextManager.GetStr("High"));

		GUI.Label(Box[20],TextManager.GetStr("TOON SHADING")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(Box[21],TextManager.GetStr("GLOW")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(Box[22],TextManager.GetStr("ANISOTROPIC FILTERING")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(Box[23],TextManager.GetStr("SOFT VEGETATION")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(Box[24],TextManager.GetStr("OBJECT FADING")+ ":", pMenuSkin.GetStyle("smallfont"));
		
		int i;

		// Each pair calls its setter only on a click, with i > 0 meaning On.
		i = RadioButton(LRadioBox[0],LRadioBox[1],cnOption.graphicOption.bToonShading); // On, Off
		if (i != -1)
			cnOption.graphicOption.SetToonShading(i > 0);

		i = RadioButton(LRadioBox[2],LRadioBox[3],cnOption.graphicOption.bGlow); // On, Off
		if (i != -1)
			cnOption.graphicOption.SetGlow(i > 0);

		i = RadioButton(LRadioBox[4],LRadioBox[5],cnOption.graphicOption.bAnisotropicFiltering); // On, Off
		if (i != -1)
			cnOption.graphicOption.SetAnisotropicFiltering(i > 0);

		i = RadioButton(LRadioBox[6],LRadioBox[7],cnOption.graphicOption.bSoftVegetation); // On, Off
		if (i != -1)
			cnOption.graphicOption.SetSoftVegetation(i > 0);

		i = RadioButton(LRadioBox[8],LRadioBox[9],cnOption.graphicOption.bFade); // On, Off
		if (i != -1)
			cnOption.graphicOption.SetFade(i > 0);

		GUI.Label(Box[25],TextManager.GetStr("SHADOWS")+ ":", pMenuSkin.GetStyle("smallfont"));

		GUI.Label(Box[32],TextManager.GetStr("CUSTOM DETAIL LEVEL"), pMenuSkin.GetStyle("smallcyan"));
		if(GUI.Button(Box[14], TextManager.GetStr("DEFAULT GRAPHICS")))
		{
			cnOption.graphicOption.Default();
			SoundUtil.ButtonSound();
		}

		// The header shows "Browser" when windowed and otherwise the stored size, for example
		// "1280X720".
		string screenModeName;
		if (cnOption.graphicOption.bWindow)
			screenModeName = TextManager.GetStr("Browser");
		else
			screenModeName = cnOption.graphicOption.iScreenWidth.ToString() + "X" + cnOption.graphicOption.iScreenHeight.ToString();

		// Opening one dropdown closes the other two, so at most one list is drawn per pass.
		if ( GUI.Button( LPDownBox[0], screenModeName , pMenuSkin.GetStyle("pulldown") ) )
		{
			for ( i=0; i<4; i++ )	LPDownFlag[i] = false;
			LPDownFlag[0] = true;
			SoundUtil.ButtonSound();
		}

		if ( GUI.Button( LPDownBox[1], cnOption.graphicOption.eDetailLevel.ToString(), pMenuSkin.GetStyle("pulldown") ) )
		{
			for ( i=0; i<4; i++ )	LPDownFlag[i] = false;
			LPDownFlag[1] = true;
			SoundUtil.ButtonSound();
		}

		if ( GUI.Button( LPDownBox[2], cnOption.graphicOption.eShadowDetail.ToString(), pMenuSkin.GetStyle("pulldown") ) )
		{
			for ( i=0; i<4; i++ )	LPDownFlag[i] = false;
			LPDownFlag[2] = true;
			SoundUtil.ButtonSound();
		}

		
//==============================
		// 위화면
		GUI.DrawTexture(RightSky, SkyTex);
		
		// 인터페이스
		GUI.Label(Box[11], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(Box[9], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(Box[10], "", pMenuSkin.GetStyle("darkbox2_inter"));
		GUI.Label(Box[7], "", pMenuSkin.GetStyle("darkbox_inter"));
		GUI.Label(Box[8], "", pMenuSkin.GetStyle("darkboxside"));
		
		
		// 오디오 타이틀
		GUI.Label(Box[13], TextManager.GetStr("SOUND"), pMenuSkin.GetStyle("titlefont"));

		// Entering the device page also asks VoiceManager for a fresh device list; pressing the
		// button again on that page returns to the volume page.
		if( GUI.Button( VoiceChatTabRect, TextManager.GetStr(iSoundSubPage == 1 ? "VOLUME" : "VOICE CHAT") ) )
		{
			if (iSoundSubPage == 1) iSoundSubPage = 0;
			else { iSoundSubPage = 1; VoiceManager.RequestDeviceList(); }
			SoundUtil.ButtonSound();
		}

		// "OTHER" toggles Volume <-> Other.
		if (iSoundSubPage != 1)
		{
			// Switches between the volume page and the voice volume page (2); it is drawn only
			// when the device page is not showing.
			if (GUI.Button(OtherTabRect, TextManager.GetStr(iSoundSubPage == 2 ? "VOLUME" : "OTHER")))
			{
				iSoundSubPage = (iSoundSubPage == 2) ? 0 : 2;
				SoundUtil.ButtonSound();
			}
		}

		// Draws the sub-page chosen by iSoundSubPage: 1 is the devices, 2 is the voice chat
		// volume, and anything else shows the five standard volume rows.
		if (iSoundSubPage == 1)
		{
			DrawVoiceDevicePanel();
		}
		else if (iSoundSubPage == 2)
		{
			DrawVoiceVolumePanel();
		}
		else
		{
			GUI.Label(Box[27], TextManager.GetStr("MASTER VOLUME")+ ":", pMenuSkin.GetStyle("bigfont14"));
			GUI.Label(Box[28], TextManager.GetStr("SOUND EFFECT VOLUME")+ ":", pMenuSkin.GetStyle("bigfont14"));
			GUI.Label(Box[29], TextManager.GetStr("VOICE VOLUME")+ ":", pMenuSkin.GetStyle("bigfont14"));
			GUI.Label(Box[30], TextManager.GetStr("AMBIENT VOLUME")+ ":", pMenuSkin.GetStyle("bigfont14"));
			GUI.Label(Box[31], TextManager.GetStr("MUSIC VOLUME")+ ":", pMenuSkin.GetStyle("bigfont14"));
			GUI.Label(Box[33], TextManager.GetStr("CUSTOM VOLUME"), pMenuSkin.GetStyle("smallcyan"));
			
			if(GUI.Button(Box[15], TextManager.GetStr("DEFAULT SOUND")))
			{
				cnOption.soundOption.Default();
				SoundUtil.ButtonSound();
			}

			// Each volume channel has its own on/off pair stored as a bool, separate from the
			// slider level below.
			i = RadioButton(RRadioBox[0],RRadioBox[1],cnOption.soundOption.bMasterVolume); 
			if (i != -1)	cnOption.soundOption.bMasterVolume = (i > 0);

			i = RadioButton(RRadioBox[2],RRadioBox[3],cnOption.soundOption.bSFXVolume); 
			if (i != -1)	cnOption.soundOption.bSFXVolume = (i > 0);

			i = RadioButton(RRadioBox[4],RRadioBox[5],cnOption.soundOption.bVOVolume); 
			if (i != -1)	cnOption.soundOption.bVOVolume = (i > 0);

			i = RadioButton(RRadioBox[6],RRadioBox[7],cnOption.soundOption.bAmbientVolume); 
			if (i != -1)	cnOption.soundOption.bAmbientVolume = (i > 0);

			i = RadioButton(RRadioBox[8],RRadioBox[9],cnOption.soundOption.bMusicVolume); 
			if (i != -1)	cnOption.soundOption.bMusicVolume = (i > 0);

			GUI.Label(RProBox[0],TextManager.GetStr("Low"));
			GUI.DrawTexture(RProBox[1],ProTex);	// ProBar
			// The sliders write straight to the shared sound options every pass, range 0 to 1.
			cnOption.soundOption.fMasterVolume = GUI.HorizontalSlider(RProBox[2],cnOption.soundOption.fMasterVolume,0.0f,1.0f);
			GUI.Label(RProBox[3],TextManager.GetStr("High"));

			GUI.DrawTexture(RProBox[4],ProTex);	// ProBar
			GUI.Label(RProBox[5],TextManager.GetStr("Low"));
			cnOption.soundOption.fSFXVolume = GUI.HorizontalSlider(RProBox[6],cnOption.soundOption.fSFXVolume,0.0f,1.0f);
			GUI.Label(RProBox[7],TextManager.GetStr("High"));

			GUI.DrawTexture(RProBox[8],ProTex);	// ProBar
			GUI.Label(RProBox[9],TextManager.GetStr("Low"));
			cnOption.soundOption.fVOVolume = GUI.HorizontalSlider(RProBox[10],cnOption.soundOption.fVOVolume,0.0f,1.0f);
			GUI.Label(RProBox[11],TextManager.GetStr("High"));

			GUI.DrawTexture(RProBox[12],ProTex);	// ProBar
			GUI.Label(RProBox[13],TextManager.GetStr("Low"));
			cnOption.soundOption.fAmbientVolume = GUI.HorizontalSlider(RProBox[14],cnOption.soundOption.fAmbientVolume,0.0f,1.0f);
			GUI.Label(RProBox[15],TextManager.GetStr("High"));

			GUI.DrawTexture(RProBox[16],ProTex);	// ProBar
			GUI.Label(RProBox[17],TextManager.GetStr("Low"));
			cnOption.soundOption.fMusicVolume = GUI.HorizontalSlider(RProBox[18],cnOption.soundOption.fMusicVolume,0.0f,1.0f);
			GUI.Label(RProBox[19],TextManager.GetStr("High"));
		}
//==============================

		if ( cnSystemMessageManager.IsSysPopUp() )
			GUI.enabled = false;
		else
			GUI.enabled = true;

		// Input was turned back on just above (unless a popup shows), so only this list accepts
		// clicks. Picking a resolution stores it as non-windowed; the extra "Browser" entry stores
		// 1024 by 768 with the windowed flag.
		if ( LPDownFlag[0] )
		{
			Resolution[] arrayResolution = Screen.resolutions;

			int		iWindowAdd = 1;
			// The list box is 30 + 20 per resolution + 20 for the Browser entry high: 5
			// resolutions give 30 + 100 + 20 = 150.
			GUI.Box(new Rect(LPDownBox[0].x, LPDownBox[0].y, 200, (30 + arrayResolution.Length * 20 + 20 * iWindowAdd)), "", pMenuSkin.GetStyle("downbox"));

			i = 0;
			foreach(Resolution resolution in arrayResolution) 
			{
				// Entries start 20 below the header and are spaced 20 apart, so resolution i sits
				// at y + 20 + 20i.
				if (GUI.Button(new Rect(LPDownBox[0].x, LPDownBox[0].y + 20 + i * 20, 200, 20), resolution.width + "X" + resolution.height, pMenuSkin.GetStyle("itemsel")))
				{
					LPDownFlag[0] = false;
					cnOption.graphicOption.SetResolution(resolution, false);
				}
				++i;
			}

			// The Browser entry is placed after the last resolution, so with 5 resolutions it sits
			// at y + 120.
			if (GUI.Button(new Rect(LPDownBox[0].x, LPDownBox[0].y + 20 + i * 20, 200, 20), TextManager.GetStr("Browser"), pMenuSkin.GetStyle("itemsel")))
			{
				LPDownFlag[0] = false;
				Resolution	resolution = new Resolution();
				resolution.width = 1024;
				resolution.height = 768;
				cnOption.graphicOption.SetResolution(resolution, true);
			}

			// The header is drawn again after the list, so it sits on top of the list box.
			GUI.Box( LPDownBox[0] , screenModeName , pMenuSkin.GetStyle("pulldown") );

			// The flag goes false only when an entry was picked this pass, so the unapplied mark
			// and the sound happen once per pick.
			if ( !LPDownFlag[0] )
			{
				// 그래픽, VoiceChat 부분 Apply Change 버튼 활성화
				bApply  = false;
				SoundUtil.ButtonSound();
			}
		}

		// Five fixed detail levels sit 20 apart starting 30 below the header; a pick closes the
		// list and marks the options as unapplied, like the resolution list.
		if ( LPDownFlag[1] )
		{
			GUI.Box( new Rect(LPDownBox[1].x, LPDownBox[1].y, 200, 150),"", pMenuSkin.GetStyle("downbox"));

			if ( GUI.Button(new Rect(LPDownBox[1].x, LPDownBox[1].y +30,200,20), TextManager.GetStr("BEST QUALITY"), pMenuSkin.GetStyle("itemsel")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.BestQuality);
				LPDownFlag[1] = false;
			}
			if ( GUI.Button(new Rect(LPDownBox[1].x, LPDownBox[1].y +50,200,20), TextManager.GetStr("GOOD QUALITY"), pMenuSkin.GetStyle("itemsel")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.GoodQuality);
				LPDownFlag[1] = false;
			}
			if ( GUI.Button(new Rect(LPDownBox[1].x, LPDownBox[1].y +70,200,20), TextManager.GetStr("BALANCED"), pMenuSkin.GetStyle("itemsel")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.Balanced);
				LPDownFlag[1] = false;
			}
			if ( GUI.Button(new Rect(LPDownBox[1].x, LPDownBox[1].y +90,200,20), TextManager.GetStr("GOOD PERFORMANCE"), pMenuSkin.GetStyle("itemsel")))
			{   
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.GoodPerformance);
				LPDownFlag[1] = false;
			}
			if ( GUI.Button(new Rect(LPDownBox[1].x, LPDownBox[1].y +110,200,20), TextManager.GetStr("BEST PERFORMANCE"), pMenuSkin.GetStyle("itemsel")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.BestPerformance);
				LPDownFlag[1] = false;
			}

			GUI.Box( LPDownBox[1] , cnOption.graphicOption.eDetailLevel.ToString() , pMenuSkin.GetStyle("pulldown") );
		
			if ( !LPDownFlag[1] )
			{
				// 그래픽, VoiceChat 부분 Apply Change 버튼 활성화
				bApply  = false;
				SoundUtil.ButtonSound();
			}
		}
		
		// Two shadow choices; "All Characters" stores OwnPlayerPlusGroup and "Own Player Only"
		// stores OwnPlayer.
		if ( LPDownFlag[2] )
		{
			GUI.Box( new Rect(LPDownBox[2].x, LPDownBox[2].y, 200, 80),"", pMenuSkin.GetStyle("downbox"));
			
			if ( GUI.Button(new Rect(LPDownBox[2].x, LPDownBox[2].y +30,200,20), TextManager.GetStr("All Characters"), pMenuSkin.GetStyle("itemsel")))
			{
				cnOption.graphicOption.SetShadowLevel(cnOption.ShadowDetail.OwnPlayerPlusGroup);
				LPDownFlag[2] = false;
			}
			if ( GUI.Button(new Rect(LPDownBox[2].x, LPDownBox[2].y +50,200,20), TextManager.GetStr("Own Player Only"), pMenuSkin.GetStyle("itemsel")))
			{
				cnOption.graphicOption.SetShadowLevel(cnOption.ShadowDetail.OwnPlayer);
				LPDownFlag[2] = false;
			}
		
			GUI.Box( LPDownBox[2] , cnOption.graphicOption.eShadowDetail.ToString() , pMenuSkin.GetStyle("pulldown") );
			
			if ( !LPDownFlag[2] )
			{
				// 그래픽, VoiceChat 부분 Apply Change 버튼 활성화
				bApply  = false;
				SoundUtil.ButtonSound();
			}
		}
	}

	/// <summary>
	/// Sends the do-not-disturb setting to the server as 1 or 0, sized with Marshal.SizeOf of the
	/// packet struct.
	/// </summary>
	void SendDndFlag()
	{
		sP_CL2FE_REQ_PC_SET_DND DNDPacket;
		DNDPacket		  = new sP_CL2FE_REQ_PC_SET_DND();
		DNDPacket.iDoNotDisturb = ((cnOption.socialOption.bDoNotDisturb == true) ? 1 : 0);
		
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SET_DND)), (uint)PACKETID.ID_CL2FE_REQ_PC_SET_DND, (object)DNDPacket );
	}

	void SendInspectFlag()
	{
		sP_CL2FE_REQ_PC_SET_INSPECT InspectPacket;
		InspectPacket = new sP_CL2FE_REQ_PC_SET_INSPECT();
		// "allow inspect" is the toggle; the server wants "block inspect,"
		// so the toggle is inverted before sending.
		InspectPacket.iBlockInspect = (cnOption.socialOption.bInspect == false) ? 1 : 0;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SET_INSPECT)), (uint)PACKETID.ID_CL2FE_REQ_PC_SET_INSPECT, (object)InspectPacket);
	}

	void SendBuddyWarpFlag()
	{
		sP_CL2FE_REQ_PC_SET_BUDDY_WARP BuddyWarpPacket;
		BuddyWarpPacket = new sP_CL2FE_REQ_PC_SET_BUDDY_WARP();
		// Inverted the same way as the inspect flag: allowing buddy warp sends 0 and blocking it
		// sends 1.
		BuddyWarpPacket.iBlockBuddyWarp = (cnOption.socialOption.bBuddyWarp == false) ? 1 : 0;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SET_BUDDY_WARP)), (uint)PACKETID.ID_CL2FE_REQ_PC_SET_BUDDY_WARP, (object)BuddyWarpPacket);
	}

	/// <summary>
	/// The Social tab. It draws the request toggles on the left and the blocked-player list with
	/// its Unignore button on the right. Unlike the other tabs it keeps m_iBlockedIndex between
	/// passes, which is what lets a pick persist here.
	/// </summary>
	void OnSocial()
	{
		// 위화면
		GUI.DrawTexture(SocialBox[0], SkyTex);
		
		// 인터페이스
		GUI.Label(SocialBox[3], "", pMenuSkin.GetStyle("darkbox2"));
		GUI.Label(SocialBox[1], "", pMenuSkin.GetStyle("darkbox2"));

		GUI.Label(SocialBox[2], "", pMenuSkin.GetStyle("darkbox2_inter"));

		GUI.Label(SocialBox[4], "", pMenuSkin.GetStyle("darkbox"));
		GUI.Label(SocialBox[5], "", pMenuSkin.GetStyle("darkbox"));
		GUI.Label(SocialBox[6], "", pMenuSkin.GetStyle("darkbox"));

		GUI.Label(SocialBox[7], TextManager.GetStr("GROUP REQUESTS")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(SocialBox[8], TextManager.GetStr("BUDDY REQUESTS")+ ":", pMenuSkin.GetStyle("smallfont"));
		GUI.Label(SocialBox[9], TextManager.GetStr("TRADE REQUESTS")+ ":", pMenuSkin.GetStyle("smallfont"));
		
		// The group, buddy, trade and PvP toggles change only the local options, while inspect,
		// buddy warp and do-not-disturb also send a packet.
		int i = RadioButton(SocialRRadioBox[0],SocialRRadioBox[1],cnOption.socialOption.bGroup,
			 TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off

		if(i != -1)
			cnOption.socialOption.bGroup = (i > 0);

		i = RadioButton(SocialRRadioBox[2],SocialRRadioBox[3],cnOption.socialOption.bBuddy,
			 TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off

		if(i != -1)
			cnOption.socialOption.bBuddy = (i > 0);

		i = RadioButton(SocialRRadioBox[4],SocialRRadioBox[5],cnOption.socialOption.bTrade,
			 TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off
		if(i != -1)
			cnOption.socialOption.bTrade = (i > 0);

		GUI.Label(SocialBox[14], "", pMenuSkin.GetStyle("darkbox"));
		GUI.Label(SocialBox[15], "PVP REQUESTS:", pMenuSkin.GetStyle("smallfont"));
		i = RadioButton(SocialRRadioBox[8],SocialRRadioBox[9],cnOption.socialOption.bPvp,
			 TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off

		if(i != -1)
			cnOption.socialOption.bPvp = (i > 0);

		// PLAYER INSPECT toggle — backed by sP_CL2FE_REQ_PC_SET_INSPECT (block semantics
		// inverted since the server-side field means "block inspect").
		GUI.Label(SocialBox[16], "", pMenuSkin.GetStyle("darkbox"));
		GUI.Label(SocialBox[17], "PLAYER INSPECT:", pMenuSkin.GetStyle("smallfont"));
		i = RadioButton(SocialRRadioBox[10],SocialRRadioBox[11],cnOption.socialOption.bInspect,
			 TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off

		// The packet is sent as soon as the toggle is clicked, outside the Apply and Save path, so
		// closing through the discard branch does not change what the server was told.
		if(i != -1)
		{
			cnOption.socialOption.bInspect = (i > 0);
			SendInspectFlag();
		}

		// BUDDY WARP toggle — backed by sP_CL2FE_REQ_PC_SET_BUDDY_WARP.
		GUI.Label(SocialBox[18], "", pMenuSkin.GetStyle("darkbox"));
		GUI.Label(SocialBox[19], "BUDDY WARP:", pMenuSkin.GetStyle("smallfont"));
		i = RadioButton(SocialRRadioBox[12],SocialRRadioBox[13],cnOption.socialOption.bBuddyWarp,
			 TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off

		if(i != -1)
		{
			cnOption.socialOption.bBuddyWarp = (i > 0);
			SendBuddyWarpFlag();
		}

		//DND
		GUI.Label(SocialBox[12], "", pMenuSkin.GetStyle("darkbox"));
		GUI.Label(SocialBox[13], "DO NOT DISTURB:", pMenuSkin.GetStyle("smallfont"));
		i = RadioButton(SocialRRadioBox[6],SocialRRadioBox[7],cnOption.socialOption.bDoNotDisturb,
			 TextManager.GetStr("Yes"), TextManager.GetStr("No")); // On, Off

		if(i != -1)
		{
			cnOption.socialOption.bDoNotDisturb = (i > 0);
			SendDndFlag();
		}

		GUI.Label(SocialBox[10], TextManager.GetStr("ALLOW REQUESTS"), pMenuSkin.GetStyle("titlefont"));

		// After resetting, all three server-backed flags are sent again so the server matches the
		// default values.
		if(GUI.Button(SocialBox[11], TextManager.GetStr("DEFAULT REQUESTS")))
		{
			cnOption.socialOption.Default();
			SendDndFlag();
			SendInspectFlag();
			SendBuddyWarpFlag();
			SoundUtil.ButtonSound();
		}
		 
		
	//BLOCKED PLAYERS
		// 위화면
		GUI.DrawTexture(BlockBox[0], SkyTex);
		
		// 인터페이스
		GUI.Label(BlockBox[1], "", pMenuSkin.GetStyle("darkbox2"));
		
		GUI.Label(BlockBox[2], TextManager.GetStr("BLOCKED PLAYERS"), pMenuSkin.GetStyle("titlefont"));
		GUI.Label(BlockBox[3], TextManager.GetStr("Select a name below to remove it from your Blocked Players list. Reminder: Unblocked players can send you requests and chat messages."), pMenuSkin.GetStyle("whitelabel"));

		GUI.Label(BlockBox[4], "", pMenuSkin.GetStyle("textfield"));
		Rect	rt2 = BlockBox[4];
		rt2.x		+= 5;
		rt2.width	-= 10;
		rt2.y		+= 5;
		rt2.height	-= 10;

		GUILayout.BeginArea(rt2);
		// Looks up the buddy manager on every pass and reads its m_sBuddyList; the loop below
		// indexes slots 0 to 49 of that list.
		cnBuddySystemManager cnBuddyScript = FindObjectOfType(typeof(cnBuddySystemManager)) as cnBuddySystemManager;
		
		PriteLioScrollWheel.Normalize();
		scrollpos2 = GUILayout.BeginScrollView(scrollpos2, GUILayout.Width(rt2.width), GUILayout.Height(rt2.height));
		
		// Counts blocked entries drawn so far, giving each entry's row position for iDraw.
		int j = 0;
		
		// Scans all 50 buddy slots and lists only entries with a nonzero PCUID and a nonzero
		// blocked flag, in slot order.
		for (i=0; i<50; i++)
		{
			// The highlight is drawn only when the picked row lies wholly inside the visible part
			// of the scroll view.
			if (m_iBlockedIndex != -1)
			{
				if (cnBuddyScript.m_sBuddyList[m_iBlockedIndex].iPCUID > 0)
				{
					// With rows 16 high, iDraw 3 has its top at 48, and it is drawn only when 48 ≥
					// scroll y and 64 ≤ scroll y plus the view height.
					if (fBuddyListHeight * (float) iDraw >= scrollpos2.y && fBuddyListHeight * (float)iDraw + fBuddyListHeight <= scrollpos2.y + rt2.height)
					{
						float fY = fBuddyListHeight * (float) iDraw;
						float fB = fBuddyListHeight - 0.5f;

						GUI.DrawTexture(new Rect(0, fY, rt2.width, fB), this.BlkSel);

						string result = cnBuddyScript.m_sBuddyList[m_iBlockedIndex].szFirstName + " " + cnBuddyScript.m_sBuddyList[m_iBlockedIndex].szLastName;
						// Entries whose name-check flag is not 1 show "Player" and the PCUID
						// instead of the stored first and last name.
						if (cnBuddyScript.m_sBuddyList[m_iBlockedIndex].iNameCheckFlag != 1)
						{
							result = TextManager.GetStr("Player") + " " + cnBuddyScript.m_sBuddyList[m_iBlockedIndex].iPCUID;
						}
						GUI.color = Color.black;
						GUI.Label(new Rect(0, fY - 3.0f, rt2.width, fB), result, "whitelabel");
						GUI.color = Color.white;
					}
				}
			}

			// Empty slots (PCUID 0) and unblocked buddies are skipped and do not use a row.
			if (cnBuddyScript.m_sBuddyList[i].iPCUID != 0)
			{
				if (cnBuddyScript.m_sBuddyList[i].bBlocked != 0)
				{
					string result2 = cnBuddyScript.m_sBuddyList[i].szFirstName + " " + cnBuddyScript.m_sBuddyList[i].szLastName;
					if (cnBuddyScript.m_sBuddyList[i].iNameCheckFlag != 1)
					{
						result2 = TextManager.GetStr("Player") + " " + cnBuddyScript.m_sBuddyList[i].iPCUID;
					}
					GUI.color = Color.yellow;
					if (GUILayout.Button(result2, "whitelabel"))
					{
						// Records both the buddy slot, used for the packet, and the visual row,
						// used for the highlight.
						this.m_iBlockedIndex = i;
						this.iDraw = j;
					}
					j++;
				}
			}
		}
		
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		GUI.color = Color.white;

		// Sends the removal request for the picked slot, with its PCUID and the slot index cast to
		// sbyte. The list shows the change only after the buddy manager's data changes.
		if(GUI.Button(BlockBox[5], TextManager.GetStr("UNIGNORE")) && m_iBlockedIndex != -1)
		{
			sP_CL2FE_REQ_REMOVE_BUDDY BuddyPacket;
			BuddyPacket				= new sP_CL2FE_REQ_REMOVE_BUDDY();
			BuddyPacket.iBuddyPCUID = cnBuddyScript.m_sBuddyList[m_iBlockedIndex].iPCUID;
			BuddyPacket.iBuddySlot	= (sbyte) m_iBlockedIndex;

			if (BuddyPacket.iBuddySlot >= 0)							
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_REMOVE_BUDDY)), (uint)PACKETID.ID_CL2FE_REQ_REMOVE_BUDDY, (object)BuddyPacket );
			SoundUtil.ButtonSound();
		}
	}

	void	OnGraphic2()
	{
		GUI.changed = false;
		GUILayout.BeginVertical();
			GUILayout.Box(TextManager.GetStr("Graphics"), GUI.skin.GetStyle("BigLabel"));
			GUILayout.BeginHorizontal();
				GUILayout.Label(TextManager.GetStr("Resolution"), GUI.skin.GetStyle("BigFont14"), GUILayout.Width(200));
				if(cnOption.graphicOption.bWindow)
				{
					if (GUILayout.Button(TextManager.GetStr("Browser mode"), GUILayout.Width(200)))
					{
						bSelectResolution = true;
						SoundUtil.ButtonSound();
					}
				}
				else
				{
					if (GUILayout.Button(cnOption.graphicOption.iScreenWidth.ToString() + "X" + cnOption.graphicOption.iScreenHeight.ToString(), GUILayout.Width(200)))
					{
						bSelectResolution = true;
						SoundUtil.ButtonSound();
					}
				}
				
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
				GUILayout.Label(TextManager.GetStr("Detail Level"), GUI.skin.GetStyle("BigFont14"), GUILayout.Width(200));
				if (GUILayout.Button(cnOption.graphicOption.eDetailLevel.ToString(), GUILayout.Width(200)))
				{
					bSelectDetailSetting = true;
					SoundUtil.ButtonSound();
				}
			GUILayout.EndHorizontal();
			GUILayout.Space(35);
			
			GUILayout.Box(TextManager.GetStr("Advanced"), GUI.skin.GetStyle("BigLabel"));
			GUI.Box(new Rect(0,150, 960, 370), "", GUI.skin.GetStyle("Window"));
			GUILayout.Space(25);
			GUILayout.BeginHorizontal();
				GUILayout.Space(35);
				GUILayout.BeginVertical();
					GUILayout.BeginHorizontal();
						GUILayout.Label(TextManager.GetStr("Visibility"), GUI.skin.GetStyle("BigFont14"), GUILayout.Width(200));
						GUILayout.Label(TextManager.GetStr("Near"), GUILayout.Width(30));
						cnOption.graphicOption.SetVisibility(GUILayout.HorizontalSlider(cnOption.graphicOption.fVisibility, 0, 1, GUILayout.Width(200)));
						GUILayout.Label(TextManager.GetStr("Far"), GUILayout.Width(30));
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
						GUILayout.Label(TextManager.GetStr("Particle Effect Density"), GUI.skin.GetStyle("BigFont14"), GUILayout.Width(200));
						GUILayout.Label(TextManager.GetStr("low"), GUILayout.Width(30));
						cnOption.graphicOption.SetParticleEffectDensity(Mathf.RoundToInt(GUILayout.HorizontalSlider(cnOption.graphicOption.iParticleEffect, 0, 3, GUILayout.Width(200))));
						GUILayout.Label(TextManager.GetStr("high"), GUILayout.Width(30));
					GUILayout.EndHorizontal();
					GUILayout.Space(25);
					
					cnOption.graphicOption.SetToonShading(GUILayoutToggle(cnOption.graphicOption.bToonShading, TextManager.GetStr("Toon Shading")));					
					cnOption.graphicOption.SetGlow(GUILayoutToggle(cnOption.graphicOption.bGlow, TextManager.GetStr("Glow")));					
					cnOption.graphicOption.SetAnisotropicFiltering(GUILayoutToggle(cnOption.graphicOption.bAnisotropicFiltering, TextManager.GetStr("Anisotropic Filtering")));
					cnOption.graphicOption.SetSoftVegetation(GUILayoutToggle(cnOption.graphicOption.bSoftVegetation, TextManager.GetStr("Soft vegetation")));
					cnOption.graphicOption.SetFade(GUILayoutToggle(cnOption.graphicOption.bFade, TextManager.GetStr("Object fading")));
					GUILayout.Space(25);
					GUILayout.BeginHorizontal();
						GUILayout.Label(TextManager.GetStr("Shadows"), GUI.skin.GetStyle("BigFont14"), GUILayout.Width(200));
						if (GUILayout.Button(cnOption.graphicOption.eShadowDetail.ToString(), GUILayout.Width(200)))
						{
							bSelectShadowLevel = true;
							SoundUtil.ButtonSound();
						}
					GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		
		GUILayout.Space(20);
		GUILayout.BeginHorizontal();
			GUILayout.Space(500);
		GUILayout.EndHorizontal();
		
		if ( cnSystemMessageManager.IsSysPopUp() )
			GUI.enabled = false;
		else
			GUI.enabled = true;

		if (bSelectResolution)
		{
			Resolution[] arrayResolution = Screen.resolutions;

			int		iWindowAdd = 1;
			GUI.Box(new Rect(200, 53, 200, (80 + arrayResolution.Length * 20 + 20 * iWindowAdd)), "");

			int i = 0;
			foreach(Resolution resolution in arrayResolution) 
			{
				if (GUI.Button(new Rect(200, 80 + i * 20, 200, 20 ), resolution.width + "X" + resolution.height))
				{
					bSelectResolution = false;
					cnOption.graphicOption.SetResolution(resolution, false);
				}
				++i;
			}

			if (GUI.Button(new Rect(200, 80 + i * 20 + 20, 200, 20 ), TextManager.GetStr("Browser mode")))
			{
				bSelectResolution = false;
				Resolution	resolution = new Resolution();
				resolution.width = 1024;
				resolution.height = 768;
				cnOption.graphicOption.SetResolution(resolution, true);
			}

			if (!bSelectResolution)
			{
				bApply  = false;
				SoundUtil.ButtonSound();
			}
		}
		
		if (bSelectDetailSetting)
		{
			GUI.Box(new Rect(200, 80, 200, 140), "");

			if (GUI.Button(new Rect(200, 100, 200, 20), TextManager.GetStr("BEST QUALITY")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.BestQuality);
				bSelectDetailSetting = false;
			}
			if (GUI.Button(new Rect(200, 120, 200, 20), TextManager.GetStr("GOOD QUALITY")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.GoodQuality);
				bSelectDetailSetting = false;
			}
			if (GUI.Button(new Rect(200, 140, 200, 20), TextManager.GetStr("BALANCED")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.Balanced);
				bSelectDetailSetting = false;
			}
			if (GUI.Button(new Rect(200, 160, 200, 20), TextManager.GetStr("GOOD Performance")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.GoodPerformance);
				bSelectDetailSetting = false;
			}
			if (GUI.Button(new Rect(200, 180, 200, 20), TextManager.GetStr("BEST Performance")))
			{
				cnOption.graphicOption.SetDetailLevel(cnOption.DetailLevel.BestPerformance);
				bSelectDetailSetting = false;
			}

			if (!bSelectDetailSetting)
			{
				bApply  = false;
				SoundUtil.ButtonSound();
			}
		}
		
		if (bSelectShadowLevel)
		{
			GUI.Box(new Rect(240, 355, 200, 80), "");

			if (GUI.Button(new Rect(240, 375, 200, 20), TextManager.GetStr("All Characters")))
			{
				cnOption.graphicOption.SetShadowLevel(cnOption.ShadowDetail.OwnPlayerPlusGroup);
				bSelectShadowLevel = false;
			}
			if (GUI.Button(new Rect(240, 395, 200, 20), TextManager.GetStr("Own Player Only")))
			{
				cnOption.graphicOption.SetShadowLevel(cnOption.ShadowDetail.OwnPlayer);
				bSelectShadowLevel = false;
			}

			if (!bSelectShadowLevel)
			{
				bApply  = false;
				SoundUtil.ButtonSound();
			}
		}
	}



	void	OnSound()
	{	// 사운드
		GUILayout.Box("Sound", GUI.skin.GetStyle("BigLabel"));

		bool	bFlag = GUI.changed;
		
		GUI.changed = false;
		GUILayout.BeginHorizontal();	// 마스터 볼륨
			cnOption.soundOption.bMasterVolume = GUILayoutToggle(cnOption.soundOption.bMasterVolume, TextManager.GetStr("Master Volume"), GUILayout.Width(200));		
			GUILayout.Label(TextManager.GetStr("Low"), GUILayout.Width(30));
			cnOption.soundOption.fMasterVolume = GUILayout.HorizontalSlider(cnOption.soundOption.fMasterVolume, 0, 1, GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("High"), GUILayout.Width(30));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();	// SFX 볼륨
			cnOption.soundOption.bSFXVolume = GUILayoutToggle(cnOption.soundOption.bSFXVolume, TextManager.GetStr("SFX Volume"), GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("Low"), GUILayout.Width(30));
			cnOption.soundOption.fSFXVolume = GUILayout.HorizontalSlider(cnOption.soundOption.fSFXVolume, 0, 1, GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("High"), GUILayout.Width(30));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();	// VO 볼륨
			cnOption.soundOption.bVOVolume = GUILayoutToggle(cnOption.soundOption.bVOVolume, TextManager.GetStr("Voice Volume"), GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("Low"), GUILayout.Width(30));
			cnOption.soundOption.fVOVolume = GUILayout.HorizontalSlider(cnOption.soundOption.fVOVolume, 0, 1, GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("High"), GUILayout.Width(30));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();	// Ambient 볼륨
			cnOption.soundOption.bAmbientVolume = GUILayoutToggle(cnOption.soundOption.bAmbientVolume, TextManager.GetStr("Ambient Volume"), GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("Low"), GUILayout.Width(30));
			cnOption.soundOption.fAmbientVolume = GUILayout.HorizontalSlider(cnOption.soundOption.fAmbientVolume, 0, 1, GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("High"), GUILayout.Width(30));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();	// Music 볼륨	
			cnOption.soundOption.bMusicVolume = GUILayoutToggle(cnOption.soundOption.bMusicVolume, TextManager.GetStr("Music Volume"), GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("Low"), GUILayout.Width(30));
			cnOption.soundOption.fMusicVolume = GUILayout.HorizontalSlider(cnOption.soundOption.fMusicVolume, 0, 1, GUILayout.Width(200));
			GUILayout.Label(TextManager.GetStr("High"), GUILayout.Width(30));
		GUILayout.EndHorizontal();

		if (GUI.changed) {
            cnOption.soundOption.Save();
            cnOption.soundOption.Apply();
		} else {
			GUI.changed = bFlag;
		}

		GUILayout.BeginHorizontal();
			GUILayout.Space(500);
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Draws one mapping row of label and three binding toggles. Clicking a toggle sets config (0
	/// primary, 1 alternate, 2 gamepad) and the selected key, which starts the capture in Update,
	/// and builds the yellow prompt.
	/// </summary>
	void DrawInputLine(string sName, ConfigurableInput.Key key)
	{
		GUILayout.Space(5);
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		GUILayout.Label(sName, GUI.skin.GetStyle("smallfont"), GUILayout.Width(150), GUILayout.Height(20));
		GUILayout.Space(20);

		// A toggle stays on while it is the active capture target, so the block runs again each
		// pass with the same values; a null key name shows as an empty button.
		if(GUILayout.Toggle(config == 0 && selection == key, (ConfigurableInput.GetKeyName(key))?? "", GUI.skin.GetStyle("keybutton"), GUILayout.Width(180)))
		{
			config = 0;
			selection = key;
			KeyMapTmp = KeyMapStr + sName;
		}
		GUILayout.Space(40);	// 칸사이의 간격
		if(GUILayout.Toggle(config == 1 && selection == key, (ConfigurableInput.GetAltKeyName(key))?? "", GUI.skin.GetStyle("keybutton"), GUILayout.Width(180)))
		{
			config = 1;
			selection = key;
			KeyMapTmp = KeyMapStr + sName;
		}
		GUILayout.Space(40);	// 칸사이의 간격
		if(GUILayout.Toggle(config == 2 && selection == key, (ConfigurableInput.GetPadKeyName(key))?? "", GUI.skin.GetStyle("keybutton"), GUILayout.Width(180)))
		{
			config = 2;
			selection = key;
			KeyMapTmp = KeyMapStr + sName;
		}
	
		GUILayout.EndHorizontal();
	}
	
	ConfigurableInput.Key curKey = ConfigurableInput.Key.Max;
	ConfigurableInput.Axis curAxis;
	/// <summary>
	/// Starts at −2 so a capture has a full 8 seconds from the first change; OnKeyMapping2 sets it
	/// to Time.time on any list change.
	/// </summary>
	private float changeTime = (-2f);
	/// <summary>
	/// −1 means no capture is pending; 0, 1 and 2 choose which binding table Update remaps.
	/// </summary>
	private int config = -1;
	/// <summary>
	/// Key being remapped; Key.Max marks that none is selected.
	/// </summary>
	private ConfigurableInput.Key selection = ConfigurableInput.Key.Max;
	private ConfigurableInput.Axis selectionA;
	/// <summary>
	/// Scroll offset of the key-mapping list, changed by the scroll view and by the right joystick
	/// in Update.
	/// </summary>
	private Vector2 scrollPos = Vector2.zero;
	
	/// <summary>
	/// Runs each frame. It polls for the new binding while a capture is pending, ends the capture
	/// on success, on a duplicate, or after 8 seconds, and closes the screen on Cancel or Menu.
	/// </summary>
	void	Update()
    {
		if(config != -1)
		{	
			if(config == 0)
			{
				// A true return means the key was bound, which ends the capture. If it is false
				// and the input layer flagged a duplicate key, the flag is cleared, the capture
				// ends and a system message is shown; otherwise polling continues next frame.
				if (ConfigurableInput.RemapKey(selection))
					{
						selection = ConfigurableInput.Key.Max;
						config = -1;
					} 
				else if (ConfigurableInput.bSameKey)
				{
	 				ConfigurableInput.bSameKey = false;
					config = -1;
					selection = ConfigurableInput.Key.Max;

					// Shows system message box 224 with no callback object.
					cnSystemMessageManager.SendSystemMessageBox(null, 224);
				}
			}
			else if(config == 1)
			{
				// The alternate-key branch logs its outcome and catches remap exceptions, so a
				// failure leaves the capture pending until the timeout instead of stopping Update.
				try
				{
					if (ConfigurableInput.RemapAltKey(selection))
					{
						Logger.LogWarning("RemapAltKey: "+selection);
						selection = ConfigurableInput.Key.Max;
						config = -1;
					}
					else if (ConfigurableInput.bSameKey)
					{
						Logger.LogWarning("ConfigurableInput.bSameKey");
						ConfigurableInput.bSameKey = false;
						config = -1;
						selection = ConfigurableInput.Key.Max;
						
						cnSystemMessageManager.SendSystemMessageBox(null, 224);
					}
				}
				catch (System.Exception ex)
				{
					Logger.LogError("REMAP ERR: "+ex);
				}


			}
			else if(config == 2)
			{
				if (ConfigurableInput.RemapPadKey(selection)) 
					{
						selection = ConfigurableInput.Key.Max;
						config = -1;
					} 
				else if (ConfigurableInput.bSameKey)
				{
 					ConfigurableInput.bSameKey = false;
					config = -1;
					selection = ConfigurableInput.Key.Max;

					cnSystemMessageManager.SendSystemMessageBox(null, 224);
				}
			}
			// Ends any capture not finished 8 seconds after the last list change; for example, a
			// click at time 10 expires once Time.time passes 18.
			if(changeTime + 8.0f < Time.time)
			{
				selection = ConfigurableInput.Key.Max;
				config = -1;
			}
		} 
		else
		{
			// With no capture pending the prompt is cleared, and the right stick scrolls the list
			// by up to 75 per frame, with a positive axis moving it up.
			KeyMapTmp = "";
			// scroll speed
			scrollPos.y -= (Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.RightJoystickY), -1, 1) * 75f);
		}

		// Ignored while a system popup is up. Cancel first asks Game_UI with event 24 and closes
		// only when that event comes back with iReturn 1, while Menu closes straight away; both
		// use OnCancel's save-or-discard rule.
		if(ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Cancel) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Menu))
		{
			if(!cnSystemMessageManager.IsSysPopUp())
			{
				if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Cancel))
				{
					CnEvent event1 = new CnEvent((int)eCnGameFrame.Game_UI, 24);
					CnEvent.SendEvent(event1);
				
					if (event1.iReturn == 1)
					{
						OnCancel ();
						return;
					}
				}
				else
				{
					OnCancel ();
				}
			}
		}
	}

	// ======================================================
	// VOICE CHAT panels. Device page when iSoundSubPage == 1,
	// volume page when iSoundSubPage == 2.
	// All logic lives in VoiceManager; these just draw the pages.
	// ======================================================
	void DrawVoiceVolumePanel()
	{
		// The voice chat volume page. When voice chat is unavailable it shows only a notice;
		// otherwise it reuses the first volume row's rectangles for an on/off pair and a level
		// slider.
		if (!VoiceManager.Enabled)
		{
			GUI.Label(new Rect(510, 90, 420, 40), TextManager.GetStr("Voice chat is not available on this server."), pMenuSkin.GetStyle("bigfont14"));
			return;
		}

		GUI.Label(new Rect(500, 80, 220, 50), TextManager.GetStr("VOICE CHAT VOLUME")+ ":", pMenuSkin.GetStyle("bigfont14"));

		int i = RadioButton(RRadioBox[0], RRadioBox[1], cnOption.soundOption.bVoiceChatVolume);
		if (i != -1)
		{
			bool newVal = (i > 0);
			// VoiceManager is called only when the value really changes, so clicking the side
			// already set does nothing.
			if (newVal != cnOption.soundOption.bVoiceChatVolume)
			{
				cnOption.soundOption.bVoiceChatVolume = newVal;
				VoiceManager.ApplyPlaybackVolume();
			}
		}

		GUI.Label(RProBox[0], TextManager.GetStr("Low"));
		GUI.DrawTexture(RProBox[1], ProTex);
		float v = cnOption.soundOption.fVoiceChatVolume;
		float nv = GUI.HorizontalSlider(RProBox[2], v, 0, 1);
		GUI.Label(RProBox[3], TextManager.GetStr("High"));

		// Comparing with the old value means playback volume is pushed only on frames where the
		// slider moved.
		if (nv != v)
		{
			cnOption.soundOption.fVoiceChatVolume = nv;
			VoiceManager.ApplyPlaybackVolume();
		}

		GUI.Label(new Rect(510, 205, 420, 40), TextManager.GetStr("Adjusts how loud nearby players' voices are."), pMenuSkin.GetStyle("smallcyan"));
	}

	/// <summary>
	/// The voice device page. It offers an enable toggle, microphone and output lists, and
	/// push-to-talk key capture; when voice chat is off, only the toggle and a hint are shown.
	/// </summary>
	void DrawVoiceDevicePanel()
	{
		if (!VoiceManager.Enabled)
		{
			GUI.Label(new Rect(510, 90, 420, 40), TextManager.GetStr("Voice chat is not available on this server."), pMenuSkin.GetStyle("bigfont14"));
			return;
		}

		// Enable toggle + refresh
		GUI.Label(new Rect(510, 78, 180, 30), TextManager.GetStr("ENABLE VOICE CHAT")+ ":", pMenuSkin.GetStyle("bigfont14"));
		int i = RadioButton(new Rect(700, 80, 22, 21), new Rect(760, 80, 22, 21), cnOption.soundOption.bVoiceChat);
		if (i != -1)
		{
			bool newVal = (i > 0);
			// VoiceManager is enabled or disabled only when the setting changes, and the stored
			// option is updated first.
			if (newVal != cnOption.soundOption.bVoiceChat)
			{
				cnOption.soundOption.bVoiceChat = newVal;
				VoiceManager.SetVoiceEnabled(newVal);
			}
		}
		// The Refresh button exists only while voice chat is on; it asks VoiceManager for a new
		// device list.
		if (cnOption.soundOption.bVoiceChat &&
			GUI.Button(new Rect(820, 78, 110, 24), TextManager.GetStr("REFRESH")))
		{
			VoiceManager.RequestDeviceList();
			SoundUtil.ButtonSound();
		}

		if (!cnOption.soundOption.bVoiceChat)
		{
			GUI.Label(new Rect(510, 116, 420, 60), TextManager.GetStr("Turn voice chat on to pick a microphone."), pMenuSkin.GetStyle("smallcyan"));
			return;
		}

		// Microphone list
		GUI.Label(new Rect(510, 110, 300, 30), TextManager.GetStr("MICROPHONE")+ ":", pMenuSkin.GetStyle("bigfont14"));
		// Both lists show VoiceManager's current names and selected index; clicks go straight to
		// VoiceManager through DrawDeviceList.
		voiceMicScroll = DrawDeviceList(new Rect(510, 138, 420, 140),
			VoiceManager.MicNames, VoiceManager.MicIndex, voiceMicScroll, true);

		// Headphone list
		GUI.Label(new Rect(510, 288, 300, 30), TextManager.GetStr("HEADPHONES")+ ":", pMenuSkin.GetStyle("bigfont14"));
		voiceOutScroll = DrawDeviceList(new Rect(510, 316, 420, 130),
			VoiceManager.OutNames, VoiceManager.OutIndex, voiceOutScroll, false);

		// Push-to-talk key
		GUI.Label(new Rect(510, 452, 200, 24), TextManager.GetStr("PUSH-TO-TALK")+ ":", pMenuSkin.GetStyle("bigfont14"));

		// While listening, each pressed key is checked: Escape cancels, a key already bound in
		// ConfigurableInput is rejected with a one-second red notice, and any other key becomes
		// the push-to-talk key. With no key pressed, listening stops after 5 seconds.
		if (bVoicePttListening)
		{
			KeyCode captured = KeyCode.None;
			if (Input.anyKeyDown)
			{
				// Scans every KeyCode for the one pressed this frame, skipping the three main
				// mouse buttons so the click that started listening is not captured.
				foreach (KeyCode kc in System.Enum.GetValues(typeof(KeyCode)))
				{
					if (kc == KeyCode.Mouse0 || kc == KeyCode.Mouse1 || kc == KeyCode.Mouse2)
						continue;
					if (Input.GetKeyDown(kc)) { captured = kc; break; }
				}
			}
			// Escape only cancels; it can never be set as the push-to-talk key.
			if (captured == KeyCode.Escape) { bVoicePttListening = false; }
			else if (captured != KeyCode.None)
			{
				// Voice chat 환경 설정 단축키 충돌 방지
				if (ConfigurableInput.WhatIsBoundTo(captured) != null)
				{
					// The rejected key's name is kept for the red label, which shows until one
					// second from now.
					voiceUnavailKey = captured.ToString();
					voiceUnavailUntil = Time.time + 1.0f;
				}
				else
				{
					VoiceManager.SetPushToTalkKey(captured);
				}
				
				bVoicePttListening = false;
			}
			else if (Time.time - voicePttListenStart > 5f)
				bVoicePttListening = false;  // timeout
			// A placeholder button shows that a key press is awaited; its click result is not
			// used.
			GUI.Button(new Rect(700, 450, 150, 26), TextManager.GetStr("Press a key..."));
		}
		else
		{
			// 키가 이미 Assign 되어 있을 경우에의 관한 라벨 색 변경
			if(Time.time < voiceUnavailUntil)
			{
				// The red label replaces the current key name until voiceUnavailUntil passes, and
				// the colour is reset right after.
				GUI.color = Color.red; // Text color change

				GUI.Label(new Rect(700, 452, 230, 24), voiceUnavailKey + " " + TextManager.GetStr("Not Available"), pMenuSkin.GetStyle("bigfont14"));

				GUI.color = Color.white; // Reset Text color
			}
			else
			{
				GUI.Label(new Rect(700, 452, 150, 24), VoiceManager.PushToTalkKeyName, pMenuSkin.GetStyle("bigfont14"));
			}
			
			// Starts listening, records the start time for the 5-second timeout, and clears any
			// red notice still showing.
			if (GUI.Button(new Rect(700, 476, 150, 26), TextManager.GetStr("CHANGE")))
			{
				bVoicePttListening = true;
				voicePttListenStart = Time.time;
				voiceUnavailUntil = 0;
				SoundUtil.ButtonSound();
			}
		}
	}

	/// <summary>
	/// Draws a scrollable device list and returns the new scroll offset. Row −1 is the system
	/// default and rows 0 to n−1 are the named devices; a click passes the row index to SelectMic
	/// or SelectOut.
	/// </summary>
	Vector2 DrawDeviceList(Rect area, string[] names, int selected, Vector2 scroll, bool isMic)
	{
		// A null or empty name list still gives one row for the default; two microphones give 3
		// rows, a content height of 72, and rows at y 0, 24 and 48.
		int rows = (names == null ? 0 : names.Length) + 1;   // +1 for "system default"
		const float rowH = 24f;

		GUI.Label(area, "", pMenuSkin.GetStyle("darkbox2"));
		if (names == null || names.Length == 0)
			GUI.Label(new Rect(area.x + 8, area.y + 30, area.width - 16, 40), TextManager.GetStr("No devices reported. Update your launcher (ffrunner)."), pMenuSkin.GetStyle("smallcyan"));

		// The view is inset 4 from the frame. The content is 30 narrower than the frame to leave
		// room for the scrollbar, and the view is closed by GUI.EndScrollView at the end.
		scroll = PriteLioScrollWheel.Begin(new Rect(area.x + 4, area.y + 4, area.width - 8, area.height - 8),
			scroll, new Rect(0, 0, area.width - 30, rows * rowH));

		// Row -1 = "(system default)", rows 0..n = named devices.
		for (int i = -1; i < (names == null ? 0 : names.Length); i++)
		{
			string label = (i < 0) ? TextManager.GetStr("(system default)") : names[i];
			// Rows are 24 apart with a 2-pixel gap; adding 1 to the index puts the default row
			// (−1) at y 0.
			Rect row = new Rect(0, (i + 1) * rowH, area.width - 30, rowH - 2);
			// The selected index is compared directly with the row index, so a selection of −1
			// highlights the default row in cyan.
			GUI.color = (i == selected) ? Color.cyan : Color.white;
			if (GUI.Button(row, label))
			{
				if (isMic) VoiceManager.SelectMic(i);
				else       VoiceManager.SelectOut(i);
				SoundUtil.ButtonSound();
			}
		}
		GUI.color = Color.white;
		GUI.EndScrollView();
		return scroll;
	}
}
