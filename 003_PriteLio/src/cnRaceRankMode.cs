/*
 * Shows a two-panel race rankings window. The left panel pages through EP entries five at a time,
 * and the right panel shows the local player's best score and a top-ten list for one of four
 * time-period tabs. ReceiveEvent dispatches by function number to InitMode or to ReceivePacket.
 * InitMode builds EpInfo from the instance table, finds the player's current EP and requests its
 * ranks; ReceivePacket fills myScores and topScores from a rank-detail reply or forwards inspect
 * replies. OnGUI slides the panels in with ScrollWindow, then draws RankLeft and RankRight, and
 * its close button calls Exit. bWwwLoadEnd disables input while ranks are awaited, and bHigh makes
 * RankRight look for the player's own row again after each load or tab change.
 */
using System;
using System.Collections;
using UnityEngine;
using PriteLio;
using PriteLio.PlayerInspectGui;

/// <summary>
/// Runs from Unity callbacks (Awake, Start, OnGUI) plus ReceiveEvent, and keeps all window state in
/// instance fields. Start must have run before OnGUI draws, because the skin styles and the inspect
/// button are only resolved there.
/// </summary>
class cnRaceRankMode : MonoBehaviour
{
    public GUIStyle rankInspectBtnStyle;
    /// <summary>
    /// Built in Start with a zero rect; RankRight draws this one button once per top-ten row,
    /// passing that row's rect to Draw each time.
    /// </summary>
    public CnButton rankInspectBtn;
    /// <summary>
    /// Counts FreeAssets calls, so that every fifth close of the window triggers
    /// DongLoader.GabageCollect.
    /// </summary>
    int openCount = 0;
    
    /// <summary>
    /// Item ID passed with the REAR slot type to look up the icon drawn beside first-place rewards
    /// in DrawRewardCell.
    /// </summary>
    const int RACING_SURPRISE_BOX_ID = 2264;

    [NonSerialized]
    Texture coinIconTex;
    [NonSerialized]
    Texture crateIconTex;

    /// <summary>
    /// Resolved in Start through GlobalManager; its InventoryManagerScript supplies the
    /// close-button style and the reference width and height that ScrollWindow centres against.
    /// </summary>
    public GameObject mInventoryManager = null;
    InventoryManagerScript mInventoryManagerScript = null;

    /// <summary>
    /// One ranking row. An iPCUID of 0 marks the slot as empty: RankRight stops the top-ten list at
    /// the first such row and shows the "No score" text when the player's row is empty.
    /// </summary>
    public struct _RankStruct
    {
        public int iPCUID;
        public int Rank;
        public string szPlayer;
        public int score;
        public int reward;
    };
    /// <summary>
    /// Player's own best row per tab, indexed in eTab order (today, week, month, all time).
    /// </summary>
    public _RankStruct[] myScores = new _RankStruct[4];
    /// <summary>
    /// Ten rows per tab as [tab, position]; ReceiveRankDetail fills it from the flat packet array
    /// at index tab * 10 + position.
    /// </summary>
    public _RankStruct[,] topScores = new _RankStruct[4, 10];
    /// <summary>
    /// Background texture, loaded in InitMode only when it is null and dropped again in FreeAssets.
    /// </summary>
    Texture BackPannel = null;

    /// <summary>
    /// One selectable EP entry for the left list, with the images shown in the row and in the right
    /// panel.
    /// </summary>
    public struct _EPInfo
    {
        public int EP_ID;
        public string szEPName;
        public string szAreaName;
        public Texture EP_BigImage;
        public Texture EP_SmallImage;
    }

    /// <summary>
    /// Holds up to EP_Number_Max entries; only the first iEpSize slots are filled, in the order
    /// left by InitMode's sorts.
    /// </summary>
    _EPInfo[] EpInfo = new _EPInfo[(int)NumDef.EP_Number_Max];
    /// <summary>
    /// Camera whose view of the NPC is drawn at ownposition in RankLeft; InitMode hands it the NPC
    /// target through SetAvatar.
    /// </summary>
    public Camera cNPC;
    public string strRank = "RANKINGS";
    public string strBest = "MY BEST SCORE TODAY:";
    public string strTop = " TODAY'S TOP 10:";

    /// <summary>
    /// Awake assigns this to the GameObject's name.
    /// </summary>
    public static string OwnName = "RaceRankMode";

    /// <summary>
    /// EP_Number_Max sizes EpInfo; Future_EP_Num is the number of EP rows on one left-panel page,
    /// used in every page-to-index calculation.
    /// </summary>
    public enum NumDef
    {
        EP_Number_Max = 100,
        Future_EP_Num = 5,
    }

    /// <summary>
    /// These rects are public and so editable in the inspector, but Start assigns most of them
    /// again with the same literals, so inspector edits to those do not survive Start.
    /// </summary>
    public Rect rectRankMode = new Rect(0, 0, 1020, 638);
    public Rect rectBeginLeftBox = new Rect(0, 0, 490, 632);
    public Rect rectBeginRightBox = new Rect(0, 0, 472, 632);
    public Rect rectBeginLocation = new Rect(8, 177, 420, 466);
    public Rect rectBeginTabButton = new Rect(0, 110, 474, 40);
    public Rect rectBeginRankBox = new Rect(3, 305, 470, 303);
    /// <summary>
    /// Recomputed each frame by ScrollWindow so the close button follows the right panel.
    /// </summary>
    public Rect rectClose = new Rect();
    public Rect rectTitleBox = new Rect(0, 0, 481, 87);

    public Rect rectRankStr = new Rect(10, 7, 164, 20);
    public Rect rectNpcName = new Rect(10, 26, 164, 20);
    public Rect rectNpcIcon = new Rect(350, 10, 32, 32);

    public Rect rectLocationBox = new Rect(0, 137, 477, 492);
    public Rect rectPrevBut = new Rect(1, 603, 130, 25);
    public Rect rectNextBut = new Rect(346, 603, 130, 25);
    public Rect rectPage = new Rect(133, 605, 213, 20);
    public string strNpcname = "";

    public Rect rectFirstLoc = new Rect(7, 172, 460, 80);
    public Rect rectLeftBack = new Rect(5, 10, 500, 653);

    public Rect rectLocationStr = new Rect(10, 150, 0, 0);
    public string strLocation;
    public string strPage = "";
    public Texture PointTex;
    public Texture npcTex;


    public Rect rectLocationBar = new Rect(0, 0, 461, 75);
    public Rect rectLocationIcon = new Rect(10, 5, 32, 32);

    public Rect rectLocationName = new Rect(80, 10, 300, 20);
    public Rect rectArea = new Rect(80, 35, 300, 20);

    //right
    public Rect rectRightBox = new Rect(2, 40, 2, 592);

    public Rect rectRightLocation = new Rect(8, 8, 220, 15);
    public Rect rectRightLocationName = new Rect(8, 23, 200, 40);
    public Rect rectLocationFuture = new Rect(8, 63, 220, 15);

    //my best
    public Rect rectMybest = new Rect(10, 154, 400, 30);

    public Rect rectRank = new Rect(15, 178, 89, 20);
    public Rect rectPlayer = new Rect(165, 178, 275, 20);
    public Rect rectScore = new Rect(367, 178, 107, 20);

    public Rect rectMyRank = new Rect(3, 196, 89, 60);
    public Rect rectMyPlayer = new Rect(92, 196, 275, 60);
    public Rect rectMyScore = new Rect(367, 196, 107, 60);

    //top 10
    public Vector2 vecTobpStrPos = new Vector2(0, 100);
    public Rect rectTop = new Rect(3, 264, 470, 30);

    public string strAreaName = "";
    public Rect TabBox = new Rect(0, 19, 484, 22);
    public Texture TabTex;
    public Rect LocRectBlack = new Rect(2, 168, 473, 434);


    public Rect rectTabBox;

    /// <summary>
    /// Tab rects are relative to the rectBeginTabButton group opened in RankRight.
    /// </summary>
    public Rect rectTodayTab = new Rect(0, 0, 100, 29);
    public Rect rectWeekTab = new Rect(68, 0, 153, 29);
    public Rect rectMonthTab = new Rect(188, 0, 153, 29);
    public Rect rectAllTab = new Rect(310, 0, 153, 29);

    public Rect rectTodayBut = new Rect(16, 2, 62, 15);
    public Rect rectWeekBut = new Rect(103, 2, 92, 13);
    public Rect rectMonthBut = new Rect(214, 2, 92, 13);
    public Rect rectAllBut = new Rect(350, 2, 92, 13);
    public Rect rectTabBar = new Rect(0, 20, 472, 20);

    public Rect rectRankBack = new Rect(10, 320, 458, 300);

    public Rect rectTopRank = new Rect(0, 0, 80, 26);
    public Rect rectTopPlayer = new Rect(80, 0, 290, 26);
    public Rect rectTopScore = new Rect(370, 0, 107, 26);
    public Vector2 vecBoxSize = new Vector2(0, 28);

    /// <summary>
    /// Must be assigned before Start runs; Start reads named styles from it and RankLeft and
    /// RankRight read further styles from it every frame.
    /// </summary>
    public GUISkin mSkin = null;
    GUIStyle titleback = null;
    GUIStyle leftLabel = null;
    GUIStyle leftBigLabel = null;
    GUIStyle centerLabel = null;
    GUIStyle centerSmallLabel = null;
    GUIStyle leftSmallLabel = null;
    GUIStyle locationBack = null;
    GUIStyle prevBut = null;
    GUIStyle nextBut = null;
    GUIStyle centerBut = null;
    GUIStyle locationBar = null;
    GUIStyle locationSelBar = null;
    GUIStyle tabBar = null;
    GUIStyle rightBack = null;
    GUIStyle today = null;
    GUIStyle todayTab = null;
    GUIStyle todayTabOver = null;
    GUIStyle week = null;
    GUIStyle weekTab = null;
    GUIStyle weekTabOver = null;
    GUIStyle myrankback = null;

    /// <summary>
    /// Number of valid entries at the front of EpInfo; every page and index check compares against
    /// it.
    /// </summary>
    public int iEpSize = 0;
    /// <summary>
    /// Status component of the player's own avatar, looked up in InitMode.
    /// </summary>
    Status ms;
    /// <summary>
    /// Vertical gap in pixels between left-panel rows; RankLeft sets it to 6 on every pass.
    /// </summary>
    public int dist = 0;
    WWW www;

    //index
    public int iCurPage = 0;
    /// <summary>
    /// One-based row within the current page; 0 means nothing is selected, which RankRight and
    /// InitMode check before subtracting 1.
    /// </summary>
    int iCurEp = 0;
    /// <summary>
    /// Index into the first dimension of myScores and topScores, using eTab values.
    /// </summary>
    int iCurTab = 0;
    int iCurRank = 0;

    /// <summary>
    /// Slide-in progress from 0 to 1. Only ScrollWindow changes it, and only upward, so the slide
    /// plays once for this component's lifetime.
    /// </summary>
    float fWindowScroll = 0;
    /// <summary>
    /// Progress added per second; ScrollWindow may add it twice in one call, once for each panel,
    /// while progress is below 1.
    /// </summary>
    float fScrollFos = 1.0f;

    public Quaternion tSa;
    /// <summary>
    /// Last raw response text read by LoadWww.
    /// </summary>
    public string data;
    /// <summary>
    /// True while rank data is awaited; OnGUI turns GUI.enabled off while it is set, unless a
    /// system popup has already done so.
    /// </summary>
    public bool bWwwLoadEnd = false;
    public int ret = 0;
    WWWForm postdata = null;

    public string tft = "";
    /// <summary>
    /// Awake rebuilds this from Cached.Address, and InitMode replaces it with CnLoginMode.rankUrl
    /// when that is non-empty. LoadWww takes its own url parameter instead.
    /// </summary>
    private string url = "http://www.rankserver.example/tools/scripts/client_get.php";


    /// <summary>
    /// Time of the last location click in RankLeft.
    /// </summary>
    float fTimer;

    /// <summary>
    /// Order must match the first index of myScores and topScores and the block order in
    /// ReceiveRankDetail and LoadWww.
    /// </summary>
    enum eTab
    {
        eTab_Today,
        eTab_Week,
        eTab_Month,
        eTab_All,
        eTab_Max
    };

    /// <summary>
    /// Values index arrayCallFunc; an incoming event's ElementFuncNumber picks the handler.
    /// </summary>
    public enum FuncType
    {
        InitMode,
        ReceivePacket,
        Max
    };

    public delegate void ManagerFunc(CnEvent myEvent);

    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];

    /// <summary>
    /// Builds the dispatch table. It must run before any ReceiveEvent call, or the table entry is
    /// still null and Invoke throws.
    /// </summary>
    void Awake()
    {
        url = "http://" + Cached.Address + ":5000/client_get.php";

        transform.name = OwnName;

        arrayCallFunc[(int)FuncType.InitMode] = new ManagerFunc(this.InitMode);
        arrayCallFunc[(int)FuncType.ReceivePacket] = new ManagerFunc(this.ReceivePacket);
    }

    /// <summary>
    /// ElementFuncNumber is not range checked, so it must be a FuncType value below Max (0 or 1),
    /// or the array access throws.
    /// </summary>
    public void ReceiveEvent(CnEvent myEvent)
    {
        arrayCallFunc[myEvent.ElementFuncNumber].Invoke(myEvent);
    }

    /// <summary>
    /// data[0] must hold a csSocketData, since the cast throws on any other type. Packet types
    /// other than the two handled here are ignored.
    /// </summary>
    public void ReceivePacket(CnEvent myEvent)
    {
        csSocketData csdata = (csSocketData)myEvent.data[0];
        if (csdata != null)
        {
            uint type = csdata.GetPacketType();
            if (type == (uint)PacketType.RECV_EP_RANK_DETAIL)
            {
                // Reads the reply struct from offset 0 of the packet body.
                sP_FE2CL_REP_EP_RANK_DETAIL r = csdata.GetStructT<sP_FE2CL_REP_EP_RANK_DETAIL>(0);
                ReceiveRankDetail(r);
            }
			else if (type == (uint)PacketType.PLAYER_INSPECT)
			{
				// Inspect replies, requested from RankRight's per-row button, are passed on to
				// cnMainGame.
				cnMainGame.Instance().ReceivePlayerInspect(csdata.GetStructT<sP_FE2CL_REP_PC_PLAYER_INSPECT>(0));
			}
        }
    }

    /// <summary>
    /// Only iPCUID is zeroed, because it is the empty marker. The other fields keep old values, but
    /// no drawing code reads a row whose iPCUID is 0.
    /// </summary>
    void ClearScores()
    {
        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < 10; i++)
            {
                topScores[j, i].iPCUID = 0;
            }
            myScores[j].iPCUID = 0;
        }
    }

    /// <summary>
    /// Clears the rows, disables input through bWwwLoadEnd until ReceiveRankDetail clears it, and
    /// sets bHigh so the player's row is searched for in the new data.
    /// </summary>
    void RequestRankData(int epID)
    {
        ClearScores();
        bWwwLoadEnd = true;
        bHigh = true;

        sP_CL2FE_REQ_EP_RANK_GET_DETAIL p;
        p.iEP_ID = epID;
        // The packet length passed is the marshalled size of the request struct.
        CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_EP_RANK_GET_DETAIL)), (uint)PacketType.REQ_EP_RANK_DETAIL, p);
    }

    /// <summary>
    /// The reply holds four player rows and 40 top rows laid out as four blocks of ten. For
    /// example, the week tab (j = 1) at position 3 (i = 2) is read from topScore[12].
    /// </summary>
    void ReceiveRankDetail(sP_FE2CL_REP_EP_RANK_DETAIL r)
    {
        for (int j = 0; j < 4; j++)
        {
            myScores[j].iPCUID = r.myScore[j].iPCUID;
            myScores[j].score = r.myScore[j].iScore;
            myScores[j].Rank = r.myScore[j].iRank;
            myScores[j].reward = r.myScore[j].iReward;
            myScores[j].szPlayer = r.myScore[j].szPlayerName;
            for (int i = 0; i < 10; i++)
            {
                sEPRankSlot rank = r.topScore[(j * 10) + i];
                topScores[j, i].iPCUID = rank.iPCUID;
                topScores[j, i].score = rank.iScore;
                topScores[j, i].Rank = rank.iRank;
                topScores[j, i].reward = rank.iReward;
                topScores[j, i].szPlayer = rank.szPlayerName;
            }
        }

		bHigh = true;

        // Re-enables the window's input, which RequestRankData disabled.
        bWwwLoadEnd = false;
    }

    /// <summary>
    /// Draws a reward icon and amount at row height y. A rank of 1 shifts the layout left to make
    /// room for a crate icon at x 444: icon x 398 becomes 378, and the label moves from x 428 width
    /// 44 to x 405 width 33.
    /// </summary>
    void DrawRewardCell(float y, int reward, int rank)
    {
        bool highlight = (rank == 1);

        // draw reward icon and left-aligned label
        if (coinIconTex == null)
        {
            // Looked up only while still null, so a failed lookup is tried again on the next call.
            coinIconTex = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement((int)InventorySlotType.FOOT, 161, 0),0);
        }
        if (coinIconTex != null)
        {
            GUI.DrawTexture(new Rect((highlight) ? 378 : 398, y - 8, 23, 23), coinIconTex);
        }
        GUI.Label(new Rect((highlight) ? 405 : 428, y, (highlight) ? 33 : 44, 0), reward.ToString(), mSkin.GetStyle("rightlabel_s_y"));
        
        // if first place, draw box icon
        if (highlight == false)
            return;

        if (crateIconTex == null)
        {
            // If the item icon cannot be found, the crate texture held by cnDisplayMapName is used
            // instead, when that instance exists.
            crateIconTex = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement((int)InventorySlotType.REAR, RACING_SURPRISE_BOX_ID, 0), 0);
			if (crateIconTex == null) {
				cnDisplayMapName cn = cnDisplayMapName.Instance();
				if (cn != null) {
					crateIconTex = cn.CrateTexture;
				}
			}
        }
        if (crateIconTex != null)
        {
            GUI.DrawTexture(new Rect(444, y - 8, 23, 23), crateIconTex);
        }
    }

    // Use this for initialization
    void Start()
    {
        strRank = TextManager.GetStr("RANKINGS");
        strBest = TextManager.GetStr("MY BEST SCORE TODAY") + ":";
        strTop = " " + TextManager.GetStr("TODAY'S TOP 10") + ":";
 
        mInventoryManager = GlobalManager.GetManager((int)GlobalManager.STATE.INVENTORYMANAGER);
        mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
        strRank = TextManager.GetStr("RANKINGS");

        titleback = mSkin.GetStyle("titleback");
        leftLabel = mSkin.GetStyle("leftlabel");
        leftBigLabel = mSkin.GetStyle("leftbiglabel");
        centerLabel = mSkin.GetStyle("centerlabel");
        centerSmallLabel = mSkin.GetStyle("centersmalllabel");
        locationBack = mSkin.GetStyle("locationback");
        prevBut = mSkin.GetStyle("prevbut");
        nextBut = mSkin.GetStyle("nextbut");
        centerBut = mSkin.GetStyle("centerbut");
        locationBar = mSkin.GetStyle("locationbar");
        locationSelBar = mSkin.GetStyle("locationselbar");
        tabBar = mSkin.GetStyle("tabbar");
        rightBack = mSkin.GetStyle("rightback");
        today = mSkin.GetStyle("today");
        todayTab = mSkin.GetStyle("todaytab");
        todayTabOver = mSkin.GetStyle("ranktodaytabover");
        week = mSkin.GetStyle("week");
        weekTab = mSkin.GetStyle("weektab");
        weekTabOver = mSkin.GetStyle("weektabover");
        myrankback = mSkin.GetStyle("myrankback");

        rectRankMode = new Rect(0, 0, 1020, 638);
        rectBeginLeftBox = new Rect(0, 0, 490, 632);
        rectBeginRightBox = new Rect(0, 0, 472, 632);
        rectBeginLocation = new Rect(8, 177, 420, 466);
        rectBeginTabButton = new Rect(0, 110, 474, 40);
        rectBeginRankBox = new Rect(3, 305, 470, 303);

        HelpButRect = new Rect(1000, 620, 30, 30);

        HighliteRect = new Rect(2, 305, 500, 30);
        rectLeftBack = new Rect(5, 10, 500, 653);

        r_arrow_box = new Rect(460, 611, 6, 11);
        l_arrow_box = new Rect(11, 611, 6, 11);

        rectTitleBox = new Rect(0, 0, 481, 87);

        ownposition = new Rect(230, 0, 200, 150);

        //npcicon
        rectRightLocation = new Rect(8, 8, 220, 15);
        rectRightLocationName = new Rect(8, 23, 200, 40);
        rectLocationFuture = new Rect(8, 63, 220, 15);

        //playericon
        rectRankStr = new Rect(10, 7, 164, 20);
        rectNpcName = new Rect(10, 26, 164, 20);
        rectNpcIcon = new Rect(350, 10, 32, 32);
        //npcicon
        rectLocationBox = new Rect(0, 137, 477, 492);
        rectPrevBut = new Rect(1, 603, 130, 25);
        rectNextBut = new Rect(346, 603, 130, 25);
        rectPage = new Rect(133, 605, 213, 20);
        rectFirstLoc = new Rect(7, 172, 460, 80);

        rectLocationStr = new Rect(10, 150, 0, 0);

        LocRectBlack = new Rect(2, 168, 473, 434);

        rectLocationBar = new Rect(0, 0, 461, 75);
        rectLocationIcon = new Rect(10, 5, 32, 32);

        rectLocationName = new Rect(80, 10, 300, 20);
        rectArea = new Rect(80, 35, 300, 20);

        //my
        rectMybest = new Rect(10, 154, 400, 30);

        rectRank = new Rect(15, 178, 89, 20);
        rectPlayer = new Rect(165, 178, 275, 20);
        rectScore = new Rect(367, 178, 107, 20);

        rectMyRank = new Rect(3, 196, 89, 60);
        rectMyPlayer = new Rect(92, 196, 275, 60);
        rectMyScore = new Rect(367, 196, 107, 60);

        //top 10
        vecTobpStrPos = new Vector2(0, 100);
        rectTop = new Rect(3, 264, 470, 30);

        MyRankRect = new Rect(35, 230, 0, 0);
        TopRankRect = new Rect(35, 320, 0, 0);

        MyRankRectBlack = new Rect(2, 200, 468, 60);
        TopRankRectBlack = new Rect(2, 310, 468, 300);

        TabBox = new Rect(0, 19, 484, 22);

        MyRankRectSky = new Rect(2, 40, 468, 25);
        TopRankRectSky = new Rect(2, 150, 468, 25);

        rectTodayTab = new Rect(0, 0, 100, 29);
        rectWeekTab = new Rect(68, 0, 153, 29);
        rectMonthTab = new Rect(188, 0, 153, 29);
        rectAllTab = new Rect(310, 0, 153, 29);

        rectTodayBut = new Rect(16, 2, 62, 15);
        rectWeekBut = new Rect(103, 2, 92, 13);
        rectMonthBut = new Rect(214, 2, 92, 13);
        rectAllBut = new Rect(350, 2, 92, 13);
        rectTabBar = new Rect(0, 20, 472, 20);

        rectRankBack = new Rect(10, 320, 458, 300);

        rectTopRank = new Rect(0, 0, 80, 26);
        rectTopPlayer = new Rect(80, 0, 290, 26);
        rectTopScore = new Rect(370, 0, 107, 26);

        vecBoxSize = new Vector2(0, 28);

        WarnWords = new Rect(150, 220, 100, 5);
        RectEPBigImg = new Rect(230, 3, 239, 127);

        // The same texture is given for all three button states.
        rankInspectBtnStyle = CachedElements.Buttons.CreateButtonStyle( "-24260",
                                                                        "FFRGui/Common/racerank_inspect.png",
                                                                        "FFRGui/Common/racerank_inspect.png",
                                                                        "FFRGui/Common/racerank_inspect.png",
                                                                        0,
                                                                        new Color(0, 0, 0),
                                                                        new Color(1f, 1f, 1f),
                                                                        new Color(1f, 1f, 1f),
                                                                        new Color(1f, 1f, 1f),
                                                                        new Color(1f, 1f, 1f),
                                                                        new Color(1, 1, 1),
                                                                        TextAnchor.UpperLeft,
                                                                        CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)) );

        rankInspectBtn = new CnButton(rankInspectBtnStyle, new Rect(0,0,0,0), CnButton.PressEffect.Scale, "default");
    }

    /// <summary>
    /// Sends a synchronous event with the zone coordinates as a Vector2 in data[0], and returns
    /// whatever string the handler left in data[1].
    /// </summary>
    string GetAreaName(int x, int y)
    {
        Vector2 vecTmp = new Vector2();
        vecTmp.x = x;
        vecTmp.y = y;

        CnEvent myEvent = new CnEvent(9, (int)GlobalManager.GlobalFuncType.GetAreaName);
        myEvent.data[0] = vecTmp;
        CnEvent.SendEvent(myEvent);

        return (string)myEvent.data[1];
    }

    /// <summary>
    /// Centres the left panel against the InventoryManagerScript size and eases both panels in with
    /// a sine curve. For example, with width 1280 and iWidth 1020, iTargetX is 130. At progress 0,
    /// fRatio is 1 and x is 130 - (130 + 490) = -490, fully off the left edge; at progress 1 it
    /// settles at 130.
    /// </summary>
    void ScrollWindow()
    {
        int iTargetX = ((Screen.width - InventoryManagerScript.iWidth) / 2);
        int iTargetY = ((Screen.height - InventoryManagerScript.iHeight) / 2);
        // Only Y is clamped, so on a screen narrower than iWidth the left panel starts at a
        // negative X.
        if (iTargetY < 0) iTargetY = 0;

        if (fWindowScroll < 1)
        {
            fWindowScroll += Time.deltaTime * fScrollFos;
            if (fWindowScroll > 1) fWindowScroll = 1;
            float fRatio = 1 - Mathf.Sin((Mathf.PI / 2) * fWindowScroll);
            iTargetX -= (int)((iTargetX + rectBeginLeftBox.width) * fRatio);

            // Input is off while the panel is still moving; OnGUI sets GUI.enabled again at the
            // start of its next pass.
            GUI.enabled = false;
        }
        rectBeginLeftBox.x = iTargetX;
        rectBeginLeftBox.y = iTargetY;

        //right
        int iRightX;
        // With no spare width there is no centring offset, so the right panel sits 517 pixels left
        // of the reference width.
        if (Screen.width <= InventoryManagerScript.iWidth)
        {
            iRightX = InventoryManagerScript.iWidth - 517;
        }
        else
        {
            iRightX = InventoryManagerScript.iWidth - 517;
            // With width 1280 and iWidth 1020 this gives 503 + 130 = 633, and at progress 0 the
            // ease-in term pushes it right to 1020.
            iRightX += (Screen.width - InventoryManagerScript.iWidth) / 2;
        }
        if (fWindowScroll < 1)
        {
            fWindowScroll += Time.deltaTime * fScrollFos;
            if (fWindowScroll > 1) fWindowScroll = 1;
            float fRatio = 1 - Mathf.Sin((Mathf.PI / 2) * fWindowScroll);
            iRightX += (int)((InventoryManagerScript.iWidth - iRightX) * fRatio);

            GUI.enabled = false;
        }

        rectBeginRightBox = new Rect(iRightX, iTargetY, rectBeginRightBox.width, rectBeginRightBox.height);
        rectLeftBack = new Rect(rectBeginLeftBox.x - 8, rectBeginLeftBox.y - 7, 500, 653);

        // The close button sits just outside the right panel's right edge, and the help rect sits
        // near its bottom.
        rectClose = new Rect(rectBeginRightBox.x + rectBeginRightBox.width + 5, rectBeginRightBox.y, 30, 30);
        HelpButRect = new Rect(rectBeginRightBox.x + rectBeginRightBox.width + 10, rectBeginRightBox.y + rectBeginRightBox.height - 40, 30, 30);
    }


    /// <summary>
    /// Sends event (2, 1) before freeing assets, so the background texture is dropped each time the
    /// window closes.
    /// </summary>
    void Exit()
    {
        CnEvent.SendEvent(new CnEvent(2, 1));
        FreeAssets();
    }

    /// <summary>
    /// Runs for each GUI event. GUI.enabled is set before anything is drawn: a system popup
    /// disables input first, otherwise a pending rank load does.
    /// </summary>
    void OnGUI()
    {
        GUI.depth = 7;

        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

        if (cnSystemMessageManager.IsSysPopUp())
        {
            GUI.enabled = false;
        }
        else
        {
            if (bWwwLoadEnd == true)
            {
                GUI.enabled = false;
            }
            else
            {
                GUI.enabled = true;
            }

        }

        // Background is drawn centred in a 1920 x 1440 area, scaled to fit.
        GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440)
            , BackPannel, ScaleMode.ScaleToFit);

        // Must run before RankLeft and RankRight, because it places the groups they open and may
        // disable input while sliding.
        ScrollWindow();

        RankLeft();

        RankRight();

        if (GUI.Button(rectClose, "", mInventoryManagerScript.FFGuiSkin.GetStyle("closebut")))
        {
            SoundUtil.ButtonSound();
            Exit();
        }
    }

    /// <summary>
    /// Rebuilds the EP list from the instance table, selects the player's current EP and page,
    /// clears old ranks, sets up the NPC view and requests ranks for the selected EP.
    /// </summary>
    void InitMode(CnEvent myEvent)
    {
        // A non-empty rankUrl from login replaces the URL built in Awake.
        if (CnLoginMode.rankUrl.Length > 0)
        {
            url = CnLoginMode.rankUrl;
        }

        if (BackPannel == null)
        {
            BackPannel = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
        }

        // Synchronous request to the table manager; the handler replaces data[0] with the
        // InstanceTableScript read below.
        CnEvent GetEpCountEvent = new CnEvent((int)GlobalManager.STATE.TABLEMANAGER, 0);
        GetEpCountEvent.data[0] = 5;
        CnEvent.SendEvent(GetEpCountEvent);

        InstanceTableScript mitsTable = (InstanceTableScript)GetEpCountEvent.data[0];

        iEpSize = 0;
        iCurPage = 0;

        IComparer rankComparer = new OrderInst();
        IComparer rankComparer2 = new OrderInst2();
        // Sorted in place, first by m_SortIndex and then by m_iIsEP, so the resulting list is
        // ordered by EP id ascending.
        Array.Sort(mitsTable.m_pInstanceData, rankComparer2);
        Array.Sort(mitsTable.m_pInstanceData, rankComparer);

        foreach (InstanceElement inst in mitsTable.m_pInstanceData)
        {
            // Only instances with a positive EP id whose name string is non-empty become entries.
            if (0 < inst.m_iIsEP) //EP
            {
                NameStringElement name = mitsTable.m_pWarpNameData[inst.m_iInstanceNameID];

                if (name.m_pstrNameString.Length > 0)
                {
                    {
                        EpInfo[iEpSize].szEPName = name.m_pstrNameString;
                        EpInfo[iEpSize].szAreaName = GetAreaName(inst.m_iZoneX, inst.m_iZoneY);
                        EpInfo[iEpSize].EP_ID = inst.m_iIsEP;

                        // ToString("00") pads the id to two digits, so EP 7 loads EP_Big_07.png.
                        EpInfo[iEpSize].EP_BigImage = AssetLoader.Load("CharacterCreationAssets/" +
                            "EP_Big_" + EpInfo[iEpSize].EP_ID.ToString("00") + ".png",
                            typeof(Texture), true, false, true) as Texture;

                        EpInfo[iEpSize].EP_SmallImage = AssetLoader.Load("CharacterCreationAssets/" +
                            "EP_Small_" + EpInfo[iEpSize].EP_ID.ToString("00") + ".png",
                            typeof(Texture), true, false, true) as Texture;

                        ++iEpSize;
                    }
                }
            }
        }

        iCurRank = 0;
        iCurTab = 0;
        iCurEp = 0;

        CnEvent m_char = new CnEvent((int)GlobalManager.STATE.AVATARMANAGER, (int)GlobalManager.GlobalFuncType.GetOwnAvatar);
        CnEvent.SendEvent(m_char);

        Transform own = (Transform)m_char.data[0];
        ms = own.GetComponent(typeof(Status)) as Status;

        cnOwnAvatarStatus pcos = own.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        // Scans the list page by page for the player's current EP id. For example, if it is the
        // eighth entry (index 7), the match comes at k = 1, j = 2, giving iCurPage 1 and iCurEp 3.
        // With no match iCurEp stays 0.
        bool bSearch = true;
        int k = 0;
        while (bSearch)
        {
            for (int j = 0; (j < (int)NumDef.Future_EP_Num) && bSearch; ++j)
            {
                if (((k * (int)NumDef.Future_EP_Num) + j) >= iEpSize)
                    bSearch = false;

                if (pcos.iEp_ID == EpInfo[(k * (int)NumDef.Future_EP_Num) + j].EP_ID)
                {
                    iCurPage = k;
                    iCurEp = j + 1; //index
                    bSearch = false;
                }
            }
            ++k;
        }

        // prepurge cached rank data from previous session
        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < 10; i++)
            {
                topScores[j, i].iPCUID = 0;
            }
            myScores[j].iPCUID = 0;
        }

        // Takes the NPC name and avatar target from the scene's NpcIconMode; FindObjectOfType
        // returns null if none exists, and the next line would then throw.
        NpcIconMode tNpcIcon = (NpcIconMode)UnityEngine.Object.FindObjectOfType(typeof(NpcIconMode));
        strNpcname = tNpcIcon.strName;
        cNPC.SendMessage("SetAvatar", tNpcIcon.pTarget);

        iCurTab = 0;

        strBest = TextManager.GetStr("MY BEST SCORE TODAY") + ":";
        strTop = " " + TextManager.GetStr("TODAY'S TOP 10") + ":";
		bHigh = true;
        // These three lines use iCurEp - 1, so they run only when the player's EP was found.
        if (iCurEp > 0)
        {
            strLocation = EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + iCurEp - 1].szEPName;
            strAreaName = EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + iCurEp - 1].szAreaName;
            RequestRankData(EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + iCurEp - 1].EP_ID);
        }
        else
        {
            strLocation = "";
            strAreaName = "";
        }

		// Re-enables the chat manager's component proxy if one is found under it.
		CnComponentProxy pxy = (CnComponentProxy)GameFrame.Instance().GameModes[(int)GlobalManager.STATE.CHATMANAGER].gameObject.GetComponentInChildren(typeof(CnComponentProxy));

		if (pxy != null) // this could be null if there are no gui scripts attached to the root
		{
			pxy.gameObject.active = true;
			pxy.enabled = true;
			Logger.LogWarning("CnComponentProxy enabled again...");
		}
    }

    /// <summary>
    /// Drops the background reference so InitMode loads it again. Every fifth call (openCount 5,
    /// 10, 15 and so on) also runs DongLoader.GabageCollect.
    /// </summary>
    public void FreeAssets()
    {
        if (BackPannel != null)
        {
            BackPannel = null;
        }

        ++openCount;
        if (openCount % 5 == 0)
            DongLoader.GabageCollect();
    }

    /// <summary>
    /// Reads one score record starting at iIndex and leaves iIndex on its last value. Each key is
    /// found in turn, and the value starts key length plus two characters after it and ends at the
    /// next double quote; for example, PCUID="123" yields 123. The player name is FirstName, a
    /// space, then LastName.
    /// </summary>
    void GetScoreData(string data, ref int iIndex, ref _RankStruct tRank)
    {
        iIndex = data.IndexOf("PCUID", iIndex);
        iIndex = iIndex + 7; //size of PCUID":"
        int end = data.IndexOf('"', iIndex);
        tRank.iPCUID = int.Parse(data.Substring(iIndex, end - iIndex));

        iIndex = data.IndexOf("Score", iIndex);
        iIndex = iIndex + 7; //size of score":"
        end = data.IndexOf('"', iIndex);
        tRank.score = int.Parse(data.Substring(iIndex, end - iIndex));

        iIndex = data.IndexOf("Rank", iIndex);
        iIndex = iIndex + 6; //size of Rank":"
        end = data.IndexOf('"', iIndex);
        tRank.Rank = int.Parse(data.Substring(iIndex, end - iIndex));

        iIndex = data.IndexOf("FirstName", iIndex);
        iIndex = iIndex + 11; //size of FirstName":"
        end = data.IndexOf('"', iIndex);
        tRank.szPlayer = data.Substring(iIndex, end - iIndex);

        iIndex = data.IndexOf("LastName", iIndex);
        iIndex = iIndex + 10; //size of LastName":"
        end = data.IndexOf('"', iIndex);

        tRank.szPlayer += (" " + data.Substring(iIndex, end - iIndex));
    }

    /// <summary>
    /// Coroutine that fetches rankings as text, polling every 0.1 seconds and keeping input
    /// disabled until done. It clears all rows, and if the body contains SUCCESS, parses four
    /// period blocks in eTab order into myScores and topScores.
    /// </summary>
    IEnumerator LoadWww(string url, WWWForm postdata)
    {
        bWwwLoadEnd = true;

        www = new WWW(url, postdata);

        while (!www.isDone)
        {
            yield return (new WaitForSeconds(0.1f));
        }

        data = www.data;

        if (www.isDone)
        {
            data = www.data;
            for (int j = 0; j < 4; j++)
            {
                for (int i = 0; i < 10; i++)
                {
                    topScores[j, i].iPCUID = 0;
                }
                myScores[j].iPCUID = 0;
            }

            if (data.Contains("SUCCESS"))
            {
                int iIndex = 0;
                string[] endStr = new string[] { "</myday", "</myweek", "</mymonth", "</myalltime" };
                string[] periodStr = new string[] { "/day", "/week", "/month", "/alltime" };
                // Moves iIndex along '<' positions while the six characters there contain "myday",
                // for at most five steps.
                for (int i = 0; (i < 5) && (data.Substring(iIndex, 6).Contains("myday")); iIndex = data.IndexOf('<', iIndex), i++)
                { }

                // For each period, a score that appears before that period's closing my-tag is the
                // player's own best. The loop ends early when no further score tag exists.
                for (int j = 0; j < (int)eTab.eTab_Max; j++)
                {
                    int iScorePos = data.IndexOf("<score", iIndex);
                    int iTabPos = data.IndexOf(endStr[j], iIndex);
                    if (iScorePos == -1)
                        break;

                    if (iTabPos > iScorePos)
                    {
                        iIndex = iScorePos;
                        GetScoreData(data, ref iIndex, ref myScores[j]);
                    }

                    iIndex = data.IndexOf('<', iIndex);
                    // Reads up to ten top rows. It stops when no score is left or the period
                    // marker comes before the next score; if the next tag is the marker itself,
                    // the slot is emptied and iIndex moves past the marker.
                    for (int i = 0; i < 10; i++)
                    {
                        iScorePos = data.IndexOf("<score", iIndex);
                        iTabPos = data.IndexOf(periodStr[j], iIndex);
                        if (iScorePos == -1 || iTabPos < iScorePos)
                        {
                            break;
                        }

                        iIndex = data.IndexOf('<', iIndex);
                        if (data.Substring(iIndex, 6).Contains(periodStr[j]))
                        {
                            topScores[j, i].iPCUID = 0;
                            iIndex = data.IndexOf(periodStr[j], iIndex) + periodStr[j].Length;
                            break;
                        }

                        GetScoreData(data, ref iIndex, ref topScores[j, i]);
                    }
                }
            }
        }

        // Re-enables input whether or not the body reported success.
        bWwwLoadEnd = false;
    }

    /// <summary>
    /// When true, the next RankRight pass looks for the player's row in the current top ten, stores
    /// its position in ihighlite and clears this flag. Loads and tab clicks set it again.
    /// </summary>
    public bool bHigh = true;

    void Update()
    {
    }


    /// <summary>
    /// Area, in left-group coordinates, where the NPC camera view is drawn.
    /// </summary>
    Rect ownposition = new Rect(230, 0, 200, 150);

    Rect l_arrow_box = new Rect(11, 611, 6, 11);
    Rect r_arrow_box = new Rect(460, 611, 6, 11);

    /// <summary>
    /// The tex2 variants are the hover images; RankLeft picks between them each frame from the
    /// mouse position.
    /// </summary>
    public Texture l_arrow_tex;
    public Texture r_arrow_tex;

    public Texture l_arrow_tex2;
    public Texture r_arrow_tex2;

    Texture l_tmp_tex;
    Texture r_tmp_tex;
    /// <summary>
    /// Overlay drawn on the selected location row.
    /// </summary>
    public Texture rankclicked;

    /// <summary>
    /// Draws the left panel inside the rectBeginLeftBox group, so rects are relative to that group:
    /// the NPC view, the location rows of the current page, the paging buttons and the page
    /// counter.
    /// </summary>
    void RankLeft()
    {
        GUI.Label(rectLeftBack, "", mSkin.GetStyle("leftback"));

        //left(main) left
        GUI.BeginGroup(rectBeginLeftBox);

        //title
        GUI.Label(rectTitleBox, "", titleback);

        //npcicon
        AvatarUtil.DrawCamera(ownposition, cNPC, GlobalUIScaler.GUIAnchor.Center);
        GUI.Label(rectRankStr, strRank, leftBigLabel);
        GUI.color = new Color(1, 1, 0);
        GUI.Label(rectNpcName, strNpcname, leftLabel);
        GUI.color = Color.white;

        GUI.Label(rectLocationBox, "", locationBack);
        GUI.Label(rectLocationStr, TextManager.GetStr("locations"), leftBigLabel);
        dist = 6;
        GUI.DrawTexture(LocRectBlack, BlackTex);
        // Row i is placed at 172 + i * (80 + 6), so row 2 sits at y 344.
        for (int i = 0; i < (int)NumDef.Future_EP_Num; ++i)
        {
            Rect tmp = new Rect(rectFirstLoc);
            tmp.y += (i * tmp.height);
            tmp.y += (i * dist);

            // Stops early on the last page when fewer than five entries remain.
            if ((iCurPage * (int)NumDef.Future_EP_Num) + i >= iEpSize)
                break;

            // Selecting a row disables input for the rest of this pass and sends the rank request,
            // which keeps input disabled until its reply arrives.
            if (GUI.Button(tmp, "", mSkin.button))
            {
                GUI.enabled = false;
                fTimer = Time.time;

                // Stored one-based so that 0 can mean no selection.
                iCurEp = i + 1;
                strLocation = EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + i].szEPName;
                strAreaName = EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + i].szAreaName;
                RequestRankData(EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + i].EP_ID);
            }

            if (iCurEp == i + 1)
            {
                GUI.DrawTexture(tmp, rankclicked);
            }

            // Text column placed to the right of the 68-pixel icon and vertically centred by the
            // flexible spaces.
            GUILayout.BeginArea(new Rect(tmp.x + 75, tmp.y - 20, 350, 100));

            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();

            Color tmpColor = GUI.color;
            if (iCurEp == i + 1)
            {
                GUI.color = new Color(0, 0.2f, 0.4f);
            }
            GUILayout.Label(EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + i].szEPName, leftBigLabel);
            GUILayout.Label(EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + i].szAreaName, leftLabel);
            GUI.color = tmpColor;

            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();

            GUILayout.EndArea();

            GUI.Label(new Rect(tmp.x + 5, tmp.y + 5, 68, 68), EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + i].EP_SmallImage, mSkin.GetStyle("npcicon"));

            if (iCurEp == i + 1)
            {
                GUI.Label(new Rect(tmp.x - 3, tmp.y - 3, tmp.width + 6, tmp.height + 6), "", mSkin.GetStyle("TextArea"));
                GUI.DrawTexture(new Rect(tmp.x + tmp.width, tmp.y + 30f, 30f, 22f), PointTex, ScaleMode.StretchToFill);
            }
        }

        // Highest page index the next button allows. For example, 12 entries give 12 / 5 = 2, so
        // pages 0 to 2.
        int iIndex = iEpSize / (int)NumDef.Future_EP_Num;

        if (GUI.Button(rectPrevBut, TextManager.GetStr("previous") + " 5", prevBut))
        {
            // Paging clears the selection and the first row of each tab; that is enough to hide
            // the list, since RankRight stops at the first empty row.
            iCurPage = (iCurPage - 1) >= 0 ? iCurPage - 1 : 0;
            iCurEp = 0;
            strLocation = "";
            strAreaName = "";
            for (int i = 0; i < 4; ++i)
            {
                topScores[i, 0].iPCUID = 0;
                myScores[i].iPCUID = 0;
            }

        }
        if (GUI.Button(rectNextBut, TextManager.GetStr("next") + " 5", nextBut))
        {
            iCurPage = (iCurPage + 1) > iIndex ? iIndex : iCurPage + 1;
            iCurEp = 0;
            strLocation = "";
            strAreaName = "";

            for (int i = 0; i < 4; ++i)
            {
                topScores[i, 0].iPCUID = 0;
                myScores[i].iPCUID = 0;
            }
        }

        // Hover swaps the arrow textures drawn over the paging buttons.
        if (rectNextBut.Contains(Event.current.mousePosition))
        {
            r_tmp_tex = r_arrow_tex2;
        }
        else
        {
            r_tmp_tex = r_arrow_tex;
        }

        if (rectPrevBut.Contains(Event.current.mousePosition))
        {
            l_tmp_tex = l_arrow_tex2;
        }
        else
        {
            l_tmp_tex = l_arrow_tex;
        }

        GUI.DrawTexture(l_arrow_box, l_tmp_tex);
        GUI.DrawTexture(r_arrow_box, r_tmp_tex);

        //draw page string
        int iBegin = (iCurPage * (int)NumDef.Future_EP_Num) + 1;
        int iEnd = ((iBegin + 4) <= iEpSize) ? iBegin + 4 : iEpSize;
        strPage = iBegin.ToString() + " - " + iEnd.ToString();

        GUILayout.BeginArea(rectPage);
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        Color tmpColor_2 = GUI.color;
        GUI.color = Color.yellow;
        GUILayout.Label(iBegin.ToString() + " - " + iEnd.ToString(), centerSmallLabel);

        GUI.color = tmpColor_2;
        GUILayout.Label(" " + TextManager.GetStr("of"), centerSmallLabel);

        GUI.color = Color.yellow;
        GUILayout.Label(" " + iEpSize.ToString(), centerSmallLabel);

        GUI.color = tmpColor_2;
        GUILayout.Label(" " + TextManager.GetStr("Locations"), centerSmallLabel);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndArea();

        GUI.BeginGroup(rectBeginLocation);

        GUI.EndGroup();
        //end of left
        GUI.EndGroup();
    }

    /// <summary>
    /// Positions in right-group coordinates; width and height start at 0 and RankRight widens
    /// copies of them before drawing.
    /// </summary>
    Rect MyRankRect = new Rect(35, 230, 0, 0);
    Rect TopRankRect = new Rect(35, 320, 0, 0);

    Rect MyRankRectBlack = new Rect(2, 200, 468, 60);
    Rect TopRankRectBlack = new Rect(2, 310, 468, 300);
    public Texture BlackTex;

    public Texture SkyTex;
    Rect MyRankRectSky = new Rect(2, 40, 468, 25);
    Rect TopRankRectSky = new Rect(2, 150, 468, 25);


    Rect WarnWords = new Rect(150, 220, 100, 5);
    
    Rect HelpButRect = new Rect(1000, 620, 30, 30);
    Rect HighliteRect = new Rect(2, 305, 500, 30);

    Rect RectEPBigImg = new Rect(230, 3, 239, 127);
    /// <summary>
    /// Top-ten position of the player's own row, found while bHigh is set.
    /// </summary>
    public int ihighlite = 0;

    /// <summary>
    /// Draws the right panel inside the rectBeginRightBox group, so rects are relative to it:
    /// location header, EP image, the player's row, the top ten with inspect buttons, and the
    /// period tabs.
    /// </summary>
    void RankRight()
    {
        //right(horizon) scroll
        GUI.BeginGroup(rectBeginRightBox, rightBack);

        //black rect
        GUI.DrawTexture(MyRankRectBlack, BlackTex);
        GUI.DrawTexture(TopRankRectBlack, BlackTex);

        //location
        GUI.Label(rectRightLocation, TextManager.GetStr("location") + ":", leftBigLabel);
        GUI.color = new Color(1, 1, 0);
        GUI.Label(rectRightLocationName, strLocation, leftBigLabel);
        GUI.color = Color.white;

        //location future
        Color tmpcol = GUI.color;
        GUI.Label(rectLocationFuture, strAreaName, leftLabel);

        // The big image uses the same page * 5 + iCurEp - 1 index as the left list.
        if (iCurEp > 0)
        {
            if (EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + iCurEp - 1].EP_BigImage != null)
            {
                GUI.DrawTexture(RectEPBigImg, EpInfo[(iCurPage * (int)NumDef.Future_EP_Num) + iCurEp - 1].EP_BigImage);
            }
        }

        //display title
        GUI.color = new Color(0.6f, 0.85f, 0.9f);
        GUI.Label(rectRank, "    ", centerLabel);
        GUI.Label(rectPlayer, TextManager.GetStr("PLAYER"), centerLabel);
        // Only the week tab (index 1) shows a reward column, so its score header moves left to x
        // 278 and the reward header takes x 378.
        if (iCurTab == 1)
        {
            GUI.Label(new Rect(378 - 100, rectScore.y, 100, rectScore.height), TextManager.GetStr("TOP SCORE"), centerLabel);
            GUI.Label(new Rect(378, rectScore.y, 94, rectScore.height), TextManager.GetStr("Reward"), centerLabel);
        }
        else
        {
            GUI.Label(rectScore, TextManager.GetStr("TOP SCORE"), centerLabel);
        }

        GUI.color = tmpcol;

        //display my score

        //my color
        if (myScores[iCurTab].iPCUID != 0)
        {
            // Starting from MyRankRect, the name goes at x 105 with width 200; on non-week tabs
            // the score then goes at x 375 with width 0.
            Rect tmprect = new Rect(MyRankRect);
            tmprect.x += 70;
            tmprect.width += 200;
            GUI.Label(tmprect, myScores[iCurTab].szPlayer, mSkin.GetStyle("rightlabel_s_y"));

            if (iCurTab == 1)
            {
                tmprect.x = 300;
                tmprect.width = 100;
                GUI.Label(tmprect, myScores[iCurTab].score.ToString(), mSkin.GetStyle("rightlabel_s_y"));

                DrawRewardCell(tmprect.y, myScores[iCurTab].reward, myScores[iCurTab].Rank);
            }
            else
            {
                tmprect.x += 270;
                tmprect.width -= 200;
                GUI.Label(tmprect, myScores[iCurTab].score.ToString(), mSkin.GetStyle("rightlabel_s_y"));
            }
        }
        else
        {
            tmpcol = GUI.color;
            GUI.color = Color.yellow;
            GUI.Label(WarnWords, TextManager.GetStr("No score registered yet."), mSkin.GetStyle("rightlabel_s_y"));
            GUI.color = tmpcol;
        }

        //top ten
        GUI.color = new Color(0.6f, 0.85f, 0.9f);
        GUI.Label(new Rect(rectRank.x, rectRank.y + vecTobpStrPos.y + 10, rectRank.width, rectRank.height), TextManager.GetStr("RANK"), centerLabel);
        GUI.Label(new Rect(rectPlayer.x, rectPlayer.y + vecTobpStrPos.y + 10, rectPlayer.width, rectPlayer.height), TextManager.GetStr("PLAYER"), centerLabel);
        if (iCurTab == 1)
        {
            float top = rectScore.y + vecTobpStrPos.y + 10;
            GUI.Label(new Rect(378 - 100, top, 100, rectScore.height), TextManager.GetStr("TOP SCORE"), centerLabel);
            GUI.Label(new Rect(378, top, 94, rectScore.height), TextManager.GetStr("Reward"), centerLabel);
        }
        else
        {
            GUI.Label(new Rect(rectScore.x, rectScore.y + vecTobpStrPos.y + 10, rectScore.width, rectScore.height), TextManager.GetStr("TOP SCORE"), centerLabel);
        }
        GUI.color = tmpcol;

        Rect rectInspect = new Rect(0,0,0,0);

        // The list ends at the first empty row, so rows after a cleared slot are not drawn.
        for (int i = 0; i < 10; ++i)
        {
            if (topScores[iCurTab, i].iPCUID == 0)
                break;

            // Compares by iPCUID with the player's own row for this tab.
            if (bHigh && (myScores[iCurTab].iPCUID == topScores[iCurTab, i].iPCUID))
            {
                bHigh = false;
                ihighlite = i;
            }

            Rect tmprect = new Rect(TopRankRect);
            // Height is 0, so each row sits 30 pixels below the previous one; row 3 is at y 320 +
            // 90 = 410.
            tmprect.y += (i * (tmprect.height + 30));

            GUI.Label(tmprect, topScores[iCurTab, i].Rank.ToString(), mSkin.GetStyle("rightlabel_s_y"));

            tmprect.x += 70;
            tmprect.width += 200;

            // Inspect button is 23 x 23, placed 25 pixels left of the name column at x 80.
            rectInspect = new Rect(tmprect.x - 25, tmprect.y -8, 23,23);

            // The local player's own name is tinted yellow.
            if (topScores[iCurTab, i].iPCUID == Cached.localID)
            {
                GUI.color = Color.yellow;
            }
            GUI.Label(tmprect, topScores[iCurTab, i].szPlayer, mSkin.GetStyle("rightlabel_s_y"));
            GUI.color = Color.white;

            if (iCurTab == 1)
            {
                tmprect.x = 300;
                tmprect.width = 100;
                GUI.Label(tmprect, topScores[iCurTab, i].score.ToString(), mSkin.GetStyle("rightlabel_s_y"));

                DrawRewardCell(tmprect.y, topScores[iCurTab, i].reward, topScores[iCurTab, i].Rank);
            }
            else
            {
                tmprect.x += 270;
                tmprect.width -= 200;
                GUI.Label(tmprect, topScores[iCurTab, i].score.ToString(), mSkin.GetStyle("rightlabel_s_y"));
            }

            
            if (rankInspectBtn.Draw(rectInspect, ""))
            {
                // Check if we are allowing inspect
                if (localized.playerInspect != ePlayerInspect.Everyone)
                {
                    continue;
                }

                // The reply comes back as a PLAYER_INSPECT packet handled in ReceivePacket.
                PlayerInspectGui pgui = Helpers.GuiHelper.GetGUI<PlayerInspectGui>();
                pgui.PlayerInspectGuiHandler.SendPlayerInfoRequest(topScores[iCurTab, i].iPCUID);
            }
        
        }

        //tab things...
        GUI.BeginGroup(rectBeginTabButton);

        GUI.Label(rectTabBar, "", tabBar);

        // The month and all-time tabs use the week tab styles for both plain and hover states.
        if (rectAllBut.Contains(Event.current.mousePosition))
        {
            GUI.Label(rectAllTab, "", weekTabOver);
        }
        else
        {
            GUI.Label(rectAllTab, "", weekTab);
        }

        // Tab clicks send no request: one reply already holds all four periods, so only the index,
        // the headings and bHigh change.
        if (GUI.Button(rectAllBut, TextManager.GetStr("all time"), centerBut))
        {
            iCurTab = (int)eTab.eTab_All;
            strBest = TextManager.GetStr("MY ALL TIME BEST SCORE") + ":";
            strTop = " " + TextManager.GetStr("ALL TIME TOP 10") + ":";
            bHigh = true;
        }

        if (rectMonthBut.Contains(Event.current.mousePosition))
        {
            GUI.Label(rectMonthTab, "", weekTabOver);
        }
        else
        {
            GUI.Label(rectMonthTab, "", weekTab);
        }

        if (GUI.Button(rectMonthBut, TextManager.GetStr("this month"), centerBut))
        {
            iCurTab = (int)eTab.eTab_Month;
            strBest = TextManager.GetStr("MY BEST SCORE THIS MONTH") + ":";
            strTop = " " + TextManager.GetStr("THIS MONTH'S TOP 10") + ":";
            bHigh = true;
        }

        if (rectWeekBut.Contains(Event.current.mousePosition))
        {
            GUI.Label(rectWeekTab, "", weekTabOver);
        }
        else
        {
            GUI.Label(rectWeekTab, "", weekTab);
        }

        if (GUI.Button(rectWeekBut, TextManager.GetStr("this week"), centerBut))
        {
            iCurTab = (int)eTab.eTab_Week;
            strBest = TextManager.GetStr("MY BEST SCORE THIS WEEK") + ":";
            strTop = " " + TextManager.GetStr("THIS WEEK'S TOP 10") + ":";
            bHigh = true;
        }

        if (rectTodayBut.Contains(Event.current.mousePosition))
        {
            GUI.Label(rectTodayTab, "", todayTabOver);
        }
        else
        {
            GUI.Label(rectTodayTab, "", todayTab);
        }

        if (GUI.Button(rectTodayBut, TextManager.GetStr("today"), centerBut))
        {
            iCurTab = (int)eTab.eTab_Today;
            strBest = TextManager.GetStr("MY BEST SCORE TODAY") + ":";
            strTop = " " + TextManager.GetStr("TODAY'S TOP 10") + ":";
            bHigh = true;
        }

        GUI.Label(TabBox, "", mSkin.GetStyle("tabbackbox"));

        // The selected tab image is drawn over the plain ones.
        if (iCurTab == (int)eTab.eTab_Today)
        {
            GUI.Label(rectTodayTab, "", today);
        }
        else if (iCurTab == (int)eTab.eTab_Week)
        {
            GUI.Label(rectWeekTab, "", week);
        }
        else if (iCurTab == (int)eTab.eTab_Month)
        {
            GUI.Label(rectMonthTab, "", week);
        }
        else if (iCurTab == (int)eTab.eTab_All)
        {
            GUI.Label(rectAllTab, "", week);
        }

        // Captions are drawn again after the selected-tab image so they sit on top of it.
        GUI.Label(rectMonthBut, TextManager.GetStr("this month"), centerBut);
        GUI.Label(rectWeekBut, TextManager.GetStr("this week"), centerBut);
        GUI.Label(rectTodayBut, TextManager.GetStr("today"), centerBut);
        GUI.Label(rectAllBut, TextManager.GetStr("all time"), centerBut);

        GUI.DrawTexture(MyRankRectSky, SkyTex);
        GUI.DrawTexture(TopRankRectSky, SkyTex);
        //end of tab things

        GUI.EndGroup();

        //best
        GUI.Label(rectMybest, strBest, mSkin.GetStyle("rightbiglabel"));
        //top 10
        GUI.Label(rectTop, strTop, mSkin.GetStyle("rightbiglabel"));
        GUI.EndGroup();
    }

    /// <summary>
    /// Orders instances by m_iIsEP ascending, so instances with id 0 (not an EP) come first.
    /// </summary>
    public class OrderInst : IComparer
    {
        int IComparer.Compare(object item1, object item2)
        {
            InstanceElement inst1 = (InstanceElement)item1;
            InstanceElement inst2 = (InstanceElement)item2;

            if (inst1.m_iIsEP > inst2.m_iIsEP)
                return 1;
            if (inst1.m_iIsEP < inst2.m_iIsEP)
                return -1;
            return 0;
        }
    }

    /// <summary>
    /// Orders instances by m_SortIndex ascending; InitMode applies it before OrderInst.
    /// </summary>
    public class OrderInst2 : IComparer
    {
        int IComparer.Compare(object item1, object item2)
        {
            InstanceElement inst1 = (InstanceElement)item1;
            InstanceElement inst2 = (InstanceElement)item2;

            if (inst1.m_SortIndex > inst2.m_SortIndex)
                return 1;
            if (inst1.m_SortIndex < inst2.m_SortIndex)
                return -1;
            return 0;
        }
    }
}
