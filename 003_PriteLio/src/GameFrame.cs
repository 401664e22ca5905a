/*
 * Boots the client. In Awake it loads local server settings, then fills a numbered table of event
 * handlers. It then turns each game-mode prefab into a live scene object and stores that mode's
 * ReceiveEvent and ReceivePacket at the mode's own index. Last, it builds more GUI objects in code
 * and keeps them hidden. Other code reaches the object through instance or myGameFrame and sends
 * it CnEvent objects through ReceiveEvent, which picks a handler by the event's FuncNumber. Static
 * fields hold session-wide state such as the PVP mode, help flags and readiness for play, while
 * Start begins loading effects and Update runs UpdateInner, with optional measurement of heap
 * growth.
 */
using System;
using System.Collections;
using Enums;
using PriteLio;
using Application = UnityEngine.Application;
using Helpers;

using UnityEngine;

public partial class GameFrame : MonoBehaviour {
    public FFOcclusionCulling FFOcclusionCulling;
    
    /// <summary>
    /// Fixed upper bound of 120; as a const, its value is compiled into every caller that reads it.
    /// </summary>
    public const int MAX_LEVEL = 120;
    
    /// <summary>
    /// Static, so it is shared by all GameFrame instances for the whole session; it starts at NONE,
    /// with bPvpActive false and pvpOpponentID 0.
    /// </summary>
    public static ePVPMode iPVPMode=ePVPMode.NONE;

    public static bool bPvpActive=false;

    public static int pvpOpponentID=0;

    private int pvpGen = 0;
	private float pvpNoticeUntil = 0f;
	private GUIStyle pvpNoticeStyle = null;

    /// <summary>
    /// Stored as an int but starts from the LoginIO.VersionError.eTYPE_MESSAGE value; event slots
    /// 27 and 28 (RecieveGetExitType and RecieveSetExitType) are the event routes for reading and
    /// changing it.
    /// </summary>
    public int iExitType = (int)LoginIO.VersionError.eTYPE_MESSAGE;

    public static ulong uiServerTime;

    /// <summary>
    /// Assigned only at the very end of Awake, so it stays null if Awake throws before that point;
    /// code that runs during Awake should use Instance() instead.
    /// </summary>
    public static GameFrame myGameFrame;
    public static bool bSaveResolution = false;
    //--------GameModes------------------------------
    public GameObject LoginMode;
    /// <summary>
    /// Each of these mode prefab references is copied by Awake into GameModes at a fixed index
    /// (LoginMode 1, CharacterSelection 2, MainGame 5, Rule 30). The slot is then replaced by the
    /// scene instance, so these fields keep pointing at the prefab while GameModes holds the live
    /// object.
    /// </summary>
    public GameObject CharacterSelection;
    public GameObject CharacterCreation;
    public GameObject NameCreation;
    public GameObject MainGame;
    public GameObject UserEquip;
    public GameObject Mission;
    public GameObject Vendor;
    public GameObject Pc2Pc;
    public GameObject NpcIcon;
    public GameObject Bank;
    public GameObject Option; 
    public GameObject Launcher;
    public GameObject Resurrect;
    public GameObject WorldMap;
    public GameObject RaceMode;
    public GameObject RaceRankMode;
    public GameObject Email;
    public GameObject Transportation;
    public GameObject Guide;
    public GameObject SelnorixScene;
    public GameObject NanoFreeTuning;
    public GameObject QuitMenu;
	public GameObject Upsell;
    public GameObject Combi;
	public GameObject ServerSelection;
	public GameObject Cashmall;
	public GameObject UserStore;
	public GameObject Enchant;
	public GameObject Rule;
	/// <summary>
	/// Unlike the mode fields, Awake overwrites this field with the scene object it finds by name
	/// or a new instance, and guiFirstUse is then taken from that object.
	/// </summary>
	public GameObject FirstUse;
	public priteLioFirstUse guiFirstUse;
    public static bool bInGameRecustomize = false;

    //--------------------------------------------

    private cnOwnAvatarStatus myowstatus;
    private cnAvatarStatus myavstatus;
    private Status mystatus;
    private cnAvatarThirdPersonMove mymove;
    private NanoContainer nanoContainer;
    private cnAvatarAnimation myani;
    private Transform myuser;

    private float fFadeTimer;
    private eFadeType FadeType;
    
    private GameObject CurrentMode;
    private GameObject LinkGameMode;
    
    // 캐릭터 로그인에서 사용하는 시리얼넘버, 포트 번호..
    private long iSerialKey;
    /// <summary>
    /// Together with iSerialKey and strID, this is written and read through event slots 6 to 11
    /// (SetId to GetServerPortNum).
    /// </summary>
    private int iServerPortNum;
    private string strID;

    public bool Loading;
    //--------------------------------------------
    public Texture CombatTexture;
    public Texture LoadTexture;
    public Texture BackTexture;
    public Texture WhiteTexture;

    private bool bHelpKeyDown = false;
    public cnHelpMode helpMode;
    public static bool bHelp = false;
    public static bool bNanoUp = false;
    public static int iMaxNano = 0;
    private bool bTradeComnfirmCancel = false;
    //--------------------------------------------

    private float fNoInputTime = 0.0f;
    private float fTime = 0.0f;
    private bool bTimeOut = false;
    
    public static bool bHack = false;



    /// <summary>
    /// 게임 시간 재는 클래스...
    /// </summary>
    public static ulong enterTime;
    public static long localTime;
    /// <summary>
    /// Becomes true when SetLocalState finishes its platform branch; each branch sets
    /// AssetLoader.bSetLocalState alongside it, so the two flags agree.
    /// </summary>
    private static bool bSetLocalState = false;
    private priteLioNanocom pGUINanocom;
    private bool bVehicleExpirationFirstuse = false;
    
    private bool bDongReady = false;
    public static bool bDongReadySucc = false;
    public GameObject SoundObj;
    public Texture vExpireTex;
    /// <summary>
    /// Set as the first statement of Awake, so Instance() returns this object even to code called
    /// later in the same Awake.
    /// </summary>
    private static GameFrame instance;
    void Awake()
    {
        instance = this;
        // Keeps the player updating when it loses focus, so coroutines and per-frame work go on in
        // the background.
        Application.runInBackground = true;
        // Limits forward rendering to one per-pixel light per object.
        QualitySettings.pixelLightCount = 1;
        // On non-web platforms the coroutine has no yield on its path, so it runs to completion
        // inside StartCoroutine and bSetLocalState is already true on return. On web players it
        // suspends at the first WWW request and finishes on later frames.
        StartCoroutine(SetLocalState());

        int tries = 0;
        while( !bSetLocalState )
        {
            ++tries;
            System.Threading.Thread.Sleep(500);
            if( tries > 0 )
            {
                break;
            }
        }
        transform.name = OwnName;
		// Dispatch table for ReceiveEvent. The index is the CnEvent FuncNumber, so these numbers
		// are the contract between senders and handlers and must not be renumbered. The order of
		// the assignments does not matter, as slots 19 to 22 show.
		arrayCallFunc [0] = CreateGameMode;
		arrayCallFunc [1] = ChangeGameMode;
		arrayCallFunc [2] = GetCurrentMode;
		arrayCallFunc [3] = SendToElement;
		arrayCallFunc [4] = SendToMode;
		arrayCallFunc [5] = ReceivePacket;
        arrayCallFunc [6] = SetId;
		arrayCallFunc [7] = SetSerialKey;
		arrayCallFunc [8] = SetServerPortNum;
		arrayCallFunc [9] = GetId;
		arrayCallFunc [10] = GetSerialKey;
		arrayCallFunc [11] = GetServerPortNum;
		arrayCallFunc [12] = LoadScreen;
		arrayCallFunc [13] = ReceiveSetCombatMode;
        arrayCallFunc [14] = SetAvatar;
        arrayCallFunc [15] = ReceiveFadeInOut;
        arrayCallFunc[16] = ReceiveAddFirstUse;
        arrayCallFunc[17] = ReceiveClearFirstUse;
        arrayCallFunc[18] = ReceiveGameGuidePressed;
        arrayCallFunc[19] = ReceiveInitHelp;
        arrayCallFunc[22] = ReceiveDisableHelp;
        arrayCallFunc[20] = ReceiveInitHelp2;
        arrayCallFunc[21] = ReceiveInitHelp3;
        arrayCallFunc[23] = ReceiveGetHelpOnOff;
        

        arrayCallFunc[24] = RecieveCloseFirstUseComputress;

        arrayCallFunc[25] = RecieveNanoUP;
        arrayCallFunc[26] = ReceiveSendToElementCallFunc;
        arrayCallFunc[27] = RecieveGetExitType;
        arrayCallFunc[28] = RecieveSetExitType;

        // The GameModes index is shared with arrayModeCallFunc and arrayReceiveCallFunc below, so
        // a mode must use the same number in all three. Slot 0 is not filled here, and index 15 is
        // assigned out of sequence with no effect on the result.
        GameModes[5] = MainGame;
        GameModes[1] = LoginMode;
        GameModes[2] = CharacterSelection;
        GameModes[3] = CharacterCreation;
        GameModes[4] = NameCreation;
        GameModes[6] = UserEquip;
        GameModes[7] = Mission;
        GameModes[8] = Vendor;
        GameModes[9] = Pc2Pc;
        GameModes[10] = NpcIcon;
        GameModes[11] = Bank;
        GameModes[12] = Option;
        GameModes[13] = Launcher;
        GameModes[14] = Resurrect;
        GameModes[16] = RaceMode;
        GameModes[17] = RaceRankMode;
        GameModes[18] = Email;
        GameModes[19] = Transportation;
        GameModes[20] = Guide;
        GameModes[15] = WorldMap;
        GameModes[21] = SelnorixScene;
        GameModes[22] = NanoFreeTuning;
        GameModes[23] = QuitMenu;
        GameModes[24] = Upsell;
        GameModes[25] = Combi;
        GameModes[26] = ServerSelection;
        GameModes[27] = Cashmall;
        GameModes[28] = UserStore;
        GameModes[29] = Enchant;
        GameModes[30] = Rule;

        // GameObject.Find looks for an active object with the prefab's name, and a copy is
        // instantiated only when none exists. Either way the slot is overwritten, so later
        // GetComponent calls act on the live object, not the prefab. Null slots such as 0 are
        // skipped.
        for (int i = 0; i < 31; ++i)
        {
            if (GameModes[i] != null)
            {
                GameObject avatarObject = GameObject.Find(GameModes[i].name);
                if(avatarObject == null)
                {
                    avatarObject = Instantiate(GameModes[i]) as GameObject;
                }
                GameModes[i] = avatarObject;
            }
        }

        if (FirstUse != null)
        {
            GameObject fu = GameObject.Find(FirstUse.name);
            if (fu == null)
            {
                fu = Instantiate(FirstUse) as GameObject;
            }
            FirstUse = fu;
        }

        // Each block stores a mode's ReceiveEvent and ReceivePacket at the mode's own index. The
        // component lookup has no null check, so every assigned prefab must carry the expected
        // component or Awake throws here.
        if (GameModes[5])
        {
            cnMainGame cn = GameModes[5].GetComponent(typeof(cnMainGame)) as cnMainGame;
            arrayModeCallFunc[5] = cn.ReceiveEvent;
            arrayReceiveCallFunc[5] = cn.ReceivePacket;
        }

        if (GameModes[1])
        {
            CnLoginMode cn = GameModes[1].GetComponent(typeof(CnLoginMode)) as CnLoginMode;
            arrayModeCallFunc[1] = cn.ReceiveEvent;
            arrayReceiveCallFunc[1] = cn.ReceivePacket;
        }

        if (GameModes[2])
        {
            CnCharSelectionMode cn = GameModes[2].GetComponent(typeof(CnCharSelectionMode)) as CnCharSelectionMode;
            arrayModeCallFunc[2] = cn.ReceiveEvent;
            arrayReceiveCallFunc[2] = cn.ReceivePacket;
        }

        if (GameModes[3])
        {
            CnCharCreationMode cn = GameModes[3].GetComponent(typeof(CnCharCreationMode)) as CnCharCreationMode;
            arrayModeCallFunc[3] = cn.ReceiveEvent;
            arrayReceiveCallFunc[3] = cn.ReceivePacket;
        }

        if (GameModes[4])
        {
            CnCharNameCreationMode cn = GameModes[4].GetComponent(typeof(CnCharNameCreationMode)) as CnCharNameCreationMode;
            arrayModeCallFunc[4] = cn.ReceiveEvent;
            arrayReceiveCallFunc[4] = cn.ReceivePacket;
        }

        if (GameModes[6])
        {
            CnEquip cn = GameModes[6].GetComponent(typeof(CnEquip)) as CnEquip;
            arrayModeCallFunc[6] = cn.ReceiveEvent;
            arrayReceiveCallFunc[6] = cn.ReceivePacket;
        }

        if (GameModes[7])
        {
            cnMissionJournal cn = GameModes[7].GetComponent(typeof(cnMissionJournal)) as cnMissionJournal;
            arrayModeCallFunc[7] = cn.ReceiveEvent;
            arrayReceiveCallFunc[7] = cn.ReceivePacket;
        }

        if (GameModes[8])
        {
            cnVendor cn = GameModes[8].GetComponent(typeof(cnVendor)) as cnVendor;
            arrayModeCallFunc[8] = cn.ReceiveEvent;
            arrayReceiveCallFunc[8] = cn.ReceivePacket;
        }

        if (GameModes[9])
        {
            cnTrade cn = GameModes[9].GetComponent(typeof(cnTrade)) as cnTrade;
            arrayModeCallFunc[9] = cn.ReceiveEvent;
            arrayReceiveCallFunc[9] = cn.ReceivePacket;
        }

        if (GameModes[10])
        {
            NpcIconMode cn = GameModes[10].GetComponent(typeof(NpcIconMode)) as NpcIconMode;
            arrayModeCallFunc[10] = cn.ReceiveEvent;
            arrayReceiveCallFunc[10] = cn.ReceivePacket;
        }

        if (GameModes[11])
        {
            cnBank cn = GameModes[11].GetComponent(typeof(cnBank)) as cnBank;
            arrayModeCallFunc[11] = cn.ReceiveEvent;
            arrayReceiveCallFunc[11] = cn.ReceivePacket;
        }

        if (GameModes[12])
        {
            cnOptionMode cn = GameModes[12].GetComponent(typeof(cnOptionMode)) as cnOptionMode;
            arrayModeCallFunc[12] = cn.ReceiveEvent;
            arrayReceiveCallFunc[12] = cn.ReceivePacket;
        }

        if (GameModes[13])
        {
            cnLauncher cn = GameModes[13].GetComponent(typeof(cnLauncher)) as cnLauncher;
            arrayModeCallFunc[13] = cn.ReceiveEvent;
            arrayReceiveCallFunc[13] = cn.ReceivePacket;
        }

        if (GameModes[14])
        {
            ResurrectMode cn = GameModes[14].GetComponent(typeof(ResurrectMode)) as ResurrectMode;
            arrayModeCallFunc[14] = cn.ReceiveEvent;
            arrayReceiveCallFunc[14] = cn.ReceivePacket;
        }

        if (GameModes[16])
        {
            cnRaceMode cn = GameModes[16].GetComponent(typeof(cnRaceMode)) as cnRaceMode;
            arrayModeCallFunc[16] = cn.ReceiveEvent;
            arrayReceiveCallFunc[16] = cn.ReceivePacket;
        }

        if (GameModes[17])
        {
            cnRaceRankMode cn = GameModes[17].GetComponent(typeof(cnRaceRankMode)) as cnRaceRankMode;
            arrayModeCallFunc[17] = cn.ReceiveEvent;
            arrayReceiveCallFunc[17] = cn.ReceivePacket;
        }

        if (GameModes[18])
        {
            EmailMode cn = GameModes[18].GetComponent(typeof(EmailMode)) as EmailMode;
            arrayModeCallFunc[18] = cn.ReceiveEvent;
            arrayReceiveCallFunc[18] = cn.ReceivePacket;
        }

        if (GameModes[19])
        {
            cnTrans cn = GameModes[19].GetComponent(typeof(cnTrans)) as cnTrans;
            arrayModeCallFunc[19] = cn.ReceiveEvent;
            arrayReceiveCallFunc[19] = cn.ReceivePacket;
        }

        if (GameModes[20])
        {
            cnGuideMode cn = GameModes[20].GetComponent(typeof(cnGuideMode)) as cnGuideMode;
            arrayModeCallFunc[20] = cn.ReceiveEvent;
            arrayReceiveCallFunc[20] = cn.ReceivePacket;
        }

        if (GameModes[15])
        {
            WorldMapMode cn = GameModes[15].GetComponent(typeof(WorldMapMode)) as WorldMapMode;
            arrayModeCallFunc[15] = cn.ReceiveEvent;
            arrayReceiveCallFunc[15] = cn.ReceivePacket;
        }

        if (GameModes[21])
        {
            cnSelnorixShipEventScene cn = GameModes[21].GetComponent(typeof(cnSelnorixShipEventScene)) as cnSelnorixShipEventScene;
            arrayModeCallFunc[21] = cn.ReceiveEvent;
            arrayReceiveCallFunc[21] = cn.ReceivePacket;
        }

        if (GameModes[22])
        {
            NanoFreeTuningMode cn = GameModes[22].GetComponent(typeof(NanoFreeTuningMode)) as NanoFreeTuningMode;
            arrayModeCallFunc[22] = cn.ReceiveEvent;
            arrayReceiveCallFunc[22] = cn.ReceivePacket;
        }

        if (GameModes[23])
        {
            cnQuit cn = GameModes[23].GetComponent(typeof(cnQuit)) as cnQuit;
            arrayModeCallFunc[23] = cn.ReceiveEvent;
            arrayReceiveCallFunc[23] = cn.ReceivePacket;
        }

        if (GameModes[24])
        {
            cnUpsell cn = GameModes[24].GetComponent(typeof(cnUpsell)) as cnUpsell;
            arrayModeCallFunc[24] = cn.ReceiveEvent;
            arrayReceiveCallFunc[24] = cn.ReceivePacket;
        }

        if (GameModes[25])
        {
            cnCombiMode cn = GameModes[25].GetComponent(typeof(cnCombiMode)) as cnCombiMode;
            arrayModeCallFunc[25] = cn.ReceiveEvent;
            arrayReceiveCallFunc[25] = cn.ReceivePacket;
        }

        if (GameModes[26])
        {
            CnServerSelectionMode cn = GameModes[26].GetComponent(typeof(CnServerSelectionMode)) as CnServerSelectionMode;
            arrayModeCallFunc[26] = cn.ReceiveEvent;
            arrayReceiveCallFunc[26] = cn.ReceivePacket;
        }

        if (GameModes[27])
        {
            cnCashmallMode cn = GameModes[27].GetComponent(typeof(cnCashmallMode)) as cnCashmallMode;
            arrayModeCallFunc[27] = cn.ReceiveEvent;
            arrayReceiveCallFunc[27] = cn.ReceivePacket;
        }

        if (GameModes[28])
        {
            cnStore cn = GameModes[28].GetComponent(typeof(cnStore)) as cnStore;
            arrayModeCallFunc[28] = cn.ReceiveEvent;
            arrayReceiveCallFunc[28] = cn.ReceivePacket;
        }

        if (GameModes[29])
        {
            cnEnchantMode cn = GameModes[29].GetComponent(typeof(cnEnchantMode)) as cnEnchantMode;
            arrayModeCallFunc[29] = cn.ReceiveEvent;
            arrayReceiveCallFunc[29] = cn.ReceivePacket;
        }

        if (GameModes[30])
        {
            cnRule cn = GameModes[30].GetComponent(typeof(cnRule)) as cnRule;
            arrayModeCallFunc[30] = cn.ReceiveEvent;
            arrayReceiveCallFunc[30] = cn.ReceivePacket;
        }
		// Reads from the resolved scene object, since FirstUse was replaced above.
		if (FirstUse != null)
				guiFirstUse = FirstUse.GetComponent(typeof(priteLioFirstUse)) as priteLioFirstUse;
		//Initialize V320 UI & GUI

		GameModes [31] = new GameObject ();
		// Slots 31 onward hold GUI objects built in code rather than from prefabs. Each one gets a
		// fresh empty GameObject, a component added with its GUIType (UI or Frame) and a SetupGUI
		// call, and is then hidden. These writes to slots 31–37 come before any resize, so
		// GameModes must already have at least 38 entries.
		PriteLio.PlayerInspectGui.PlayerInspectGui tmPlayerInspectGui = CnComponentManager.AddCnComponent<PriteLio.PlayerInspectGui.PlayerInspectGui> (GameModes [31], Enums.GUIType.UI);
		tmPlayerInspectGui.SetupGUI ();
        GuiHelper.ShowGUI(tmPlayerInspectGui, false);
		
		GameModes [32] = new GameObject ();
		PriteLio.ServerInfoGui.ServerInfoGui tmServerInfoGui = CnComponentManager.AddCnComponent<PriteLio.ServerInfoGui.ServerInfoGui> (GameModes [32], Enums.GUIType.Frame);
		tmServerInfoGui.SetupGUI ();
        GuiHelper.ShowGUI(tmServerInfoGui, false);
		
		GameModes [33] = new GameObject ();
		PriteLio.AttendanceEventGui.AttendanceEventGui tmAttendanceEventGui = CnComponentManager.AddCnComponent<PriteLio.AttendanceEventGui.AttendanceEventGui> (GameModes [33], Enums.GUIType.UI);
		tmAttendanceEventGui.SetupGUI ();
        GuiHelper.ShowGUI(tmAttendanceEventGui, false);

		GameModes [34] = new GameObject ();
		PriteLio.ActivitiesGui.ActivitiesGui tmActivitiesGui = CnComponentManager.AddCnComponent<PriteLio.ActivitiesGui.ActivitiesGui> (GameModes [34], Enums.GUIType.Frame);
		tmActivitiesGui.SetupGUI ();
        GuiHelper.ShowGUI(tmActivitiesGui, false);

        GameModes[36] = new GameObject();
        PriteLio.RankingGui.RankingGui tmRankingGui = CnComponentManager.AddCnComponent<PriteLio.RankingGui.RankingGui>(GameModes[36], Enums.GUIType.UI);
        tmRankingGui.SetupGUI();
        GuiHelper.ShowGUI(tmRankingGui, false);

        GameModes[37] = new GameObject();
        PriteLio.ItemCollectionGui.ItemCollectionGui tmItemCollectionGui = CnComponentManager.AddCnComponent<PriteLio.ItemCollectionGui.ItemCollectionGui>(GameModes[37], Enums.GUIType.UI);
        tmItemCollectionGui.SetupGUI();
        GuiHelper.ShowGUI(tmItemCollectionGui, false);

        // Grows the array only when it is too short; Array.Copy keeps every entry at its index.
        // For example, a 38-slot array becomes 41 slots, keeps 0–37 and leaves 38–40 null until
        // they are filled below. An array of 41 or more slots is left as it is.
        if (GameModes.Length < 41)
        {
            GameObject[] tmpGameModes = new GameObject[41];
            System.Array.Copy(GameModes, tmpGameModes, GameModes.Length);
            GameModes = tmpGameModes;
        }

        GameModes[40] = new GameObject();
        PriteLio.DyeCostumeGui.DyeCostumeGui tmDyeCostumeGui = CnComponentManager.AddCnComponent<PriteLio.DyeCostumeGui.DyeCostumeGui>(GameModes[40], Enums.GUIType.UI);
        tmDyeCostumeGui.SetupGUI();
        GuiHelper.ShowGUI(tmDyeCostumeGui, false);

        // Slot 39 is filled after slot 40; only the index matters. Slots 35 and 38 are not written
        // in this method.
        GameModes[39] = new GameObject();
        PriteLio.GmItemGui.GmItemGui tmGmItemGui = CnComponentManager.AddCnComponent<PriteLio.GmItemGui.GmItemGui>(GameModes[39], Enums.GUIType.UI);
        tmGmItemGui.SetupGUI();
        GuiHelper.ShowGUI(tmGmItemGui, false);

        // Same growth step one slot at a time: 41 becomes 42 here, and 42 becomes 43 inside the
        // try block.
        if (GameModes.Length < 42)
        {
            var tmpGameModes = new GameObject[42];
            System.Array.Copy(GameModes, tmpGameModes, GameModes.Length);

            GameModes = tmpGameModes;
        }

        GameModes[41] = new GameObject();
        PriteLio.DissasemblerGui.DissasemblerGui tmDissasemblerGui = CnComponentManager.AddCnComponent<PriteLio.DissasemblerGui.DissasemblerGui>(GameModes[41], Enums.GUIType.UI);
        tmDissasemblerGui.SetupGUI();
        GuiHelper.ShowGUI(tmDissasemblerGui, false);

        // Only the LoginGui setup is guarded. If it throws, the error is logged and Awake goes on,
        // so myGameFrame and pGUINanocom are still assigned. An exception in any earlier step is
        // not caught and ends Awake.
        try
        {
            if (GameModes.Length < 43)
            {
                var tmpGameModes = new GameObject[43];
                System.Array.Copy(GameModes, tmpGameModes, GameModes.Length);

                GameModes = tmpGameModes;
            }

            GameModes[42] = new GameObject();
            PriteLio.LoginGui.LoginGui tmLoginGui = CnComponentManager.AddCnComponent<PriteLio.LoginGui.LoginGui>(GameModes[42], Enums.GUIType.UI);
            tmLoginGui.SetupGUI();
            GuiHelper.ShowGUI(tmLoginGui, false);
        }
        catch (Exception e)
        {
            Logger.LogError("LoginGui setup ERR: " + e);
        }

        myGameFrame = this;

        // FindObjectOfType returns an active priteLioNanocom in the scene, or null when there is
        // none, and the field keeps that result.
        pGUINanocom = FindObjectOfType(typeof(priteLioNanocom)) as priteLioNanocom;
    }

    /// <summary>
    /// Returns the object assigned at the start of Awake; it is null before any GameFrame has
    /// woken.
    /// </summary>
    public static GameFrame Instance()
    {
        return instance;
    }

    /// <summary>
    /// On Windows or OS X web players it requests local.php, retries on error, and passes the
    /// response text to localized.SetLocalState. On other platforms it only marks the state ready,
    /// and switches localized to editor mode when AssetLoader.UseWWW() is false.
    /// </summary>
    private static IEnumerator SetLocalState()
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            string ls = "local.php";
            Logger.Log("Connecting to " + ls);

            WWW localInfo = new WWW(ls);
            yield return localInfo;

            int i = 0;
            // The retry loop waits for each new request to finish before error is read again.
            // The loop ends after at most seven requests, or as soon as error reads null.
            while (localInfo.error != null)
            {
                Debug.LogError("Error loading loginInfo.txt from " + ls + ": " + localInfo.error);
                ++i;
                localInfo = new WWW(ls);
                yield return localInfo;
                if(i > 5)
                {
                    break;
                }
            }
            // Reached after a success or once the retries run out. An empty body still sets both
            // ready flags to true and leaves localized unchanged.
            if (localInfo.data.Length == 0)
            {
                Debug.LogError("local.php has a zero length.  Using default login server info");
                bSetLocalState = true;
                AssetLoader.bSetLocalState = true;
            }
            else
            {
                Debug.Log("local data " + localInfo.data);
                localized.SetLocalState(localInfo.data);
                bSetLocalState = true;
                AssetLoader.bSetLocalState = true;
            }

            ls = null;
            localInfo = null;
        }
        else
        {
            // No request is needed off the web player, so both flags are set at once.
            bSetLocalState = true;
            AssetLoader.bSetLocalState = true;

            if(!AssetLoader.UseWWW())
            {
                localized.SetEditerMode();
            }
        }
    }

    /// <summary>
    /// Blocking form of SetLocalState: instead of yielding, it spins with 10 ms sleeps until each
    /// request is done, and retries the same way. It returns true only when a web player received
    /// non-empty data. On other platforms it returns false even after switching to editor mode.
    /// Unlike the coroutine, it sets neither ready flag.
    /// </summary>
    private bool LoadSetLocalState()
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            string ls;
            ls = "local.php";
            Logger.Log("Connecting to " + ls);

            WWW localInfo = new WWW(ls);
            while (!localInfo.isDone) System.Threading.Thread.Sleep(10);

            int i = 0;
            // Same retry limit as the coroutine: at most seven requests in all, ending early once
            // error reads null.
            while (localInfo.error != null)
            {
                ++i;
                localInfo = new WWW(ls);
                while (!localInfo.isDone) System.Threading.Thread.Sleep(10);
                if(i > 5)
                {
                    break;
                }
            }
            // An empty body returns false without calling localized.
            if (localInfo.data.Length == 0)
            {
                Debug.LogError("local.php has a zero length.  Using default login server info");
                return false;
            }
            else
            {
                Debug.Log("local data " + localInfo.data);
                localized.SetLocalState(localInfo.data);
                return true;
            }
        }
        else
        {
            if(!AssetLoader.UseWWW())
            {
                localized.SetEditerMode();
            }
            return false;
        }
    }

    /// <summary>
    /// Picks the handler by the event's FuncNumber, which must be inside the array and name a
    /// filled slot, or the call throws. For example, FuncNumber 12 runs LoadScreen and 26 runs
    /// ReceiveSendToElementCallFunc.
    /// </summary>
    public void ReceiveEvent(CnEvent myevent)
    {
        arrayCallFunc[myevent.FuncNumber](myevent);
    }

	/// <summary>
	/// Runs after this object's Awake, so the effect-loading coroutine starts once the handler
	/// tables and GUI objects exist.
	/// </summary>
	void Start()
	{		
		StartCoroutine( LoadEffect() );
	}
    
    /// <summary>
    /// 초기화 후 로그인 실패해서 다시 게임을 시작할 경우 초기화 플래그.
    /// </summary>
    public static void DongReady()
    {
        // Clears the flag so IsReadyForPlay returns false until bDongReadySucc is set to true
        // again.
        bDongReadySucc = false;
    }

    public static bool IsReadyForPlay()
    {
        return bDongReadySucc;
    }

    void Update()
    {
        // With profiling on, the managed heap size is read before and after UpdateInner, and the
        // difference is charged to "upd:GameFrame". For example, 2,000,000 bytes before and
        // 2,004,096 after charges 4096. GetTotalMemory(false) does not force a collection, so a
        // collection during the update can make the charge negative.
        if (DongProfiler.Enabled)
        {
            long gcBefore = System.GC.GetTotalMemory(false);
            UpdateInner();
            DongProfiler.Charge("upd:GameFrame", System.GC.GetTotalMemory(false) - gcBefore);
        }
        else
        {
            UpdateInner();
        }
    }

}
