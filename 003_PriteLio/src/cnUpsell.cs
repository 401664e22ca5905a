using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class cnUpsell : MonoBehaviour
{
    private static readonly string leaveFutureURL = "";
    public GUISkin pSkin;
    public Texture backFillImage;
    public Texture backImage;
    private Rect back;

    public Rect rectCloseButton = new Rect(1018, 14, 26, 26);
    public Rect rectCancelButton = new Rect(223, 555, 288, 85);
    public Rect rectUpsellButton = new Rect(700, 483, 334, 105);
    public Rect rectUpgradeButton = new Rect(795, 596, 153, 26);
    public Rect rectadvertis = new Rect(300, 100, 92, 18);

    bool bOldLockCursor;
    private bool bPlaySound;
    public Texture backText;

    public static bool bUpsellUpdate;
    private int iLevel;
    private int iOldLevel;

    Rect rectDlg = new Rect(0, 0, 1112, 641);

    // Game mode var
    private int iMode;
    public Texture[] newsTex;
    private int newsPage = 0;
    private Color backImageColor;

    public enum FuncType
    {
        Init = 0,
        Max
    };

    delegate void GuiFunc();

    // list of virtual functions to be called depending on function numbers
    GuiFunc[] guiModes;
    GuiFunc[] initGuiFuncs;

    private priteLioNanocom nanocom = null;

    void Awake()
    {
        arrayCallFunc[0] = ReceiveInit;

        guiModes = new GuiFunc[3];
        guiModes[0] = DoUpgradeGUI;
        guiModes[1] = DoNewsGUI;
        guiModes[2] = DoNewsGUI;
        initGuiFuncs = new GuiFunc[3];
        initGuiFuncs[0] = InitUpgradeGUI;
        initGuiFuncs[1] = InitNewsGUI;
        initGuiFuncs[2] = InitNewsGUI;
    }

    // Use this for initialization
    void Start()
    {
    }

    // for callback function called by CnElement
    public delegate void ManagerFunc(CnEvent myEvent);

    // array for callback functions
    ManagerFunc[] arrayCallFunc = new ManagerFunc[1];

    ///////////////////////////////////////
    // function calledd by CnSingleton
    ///////////////////////////////////////
    public void ReceiveEvent(CnEvent myEvent)
    {
        arrayCallFunc[myEvent.ElementFuncNumber].Invoke(myEvent);
    }

    ///////////////////////////////////
    // for network packet event
    ///////////////////////////////////
    public void ReceivePacket(CnEvent myEvent)
    {
        csSocketData pData = (csSocketData)myEvent[0];

        if (pData != null)
        {
            uint packetType = pData.GetPacketType();
        }
    }

    ///////////////////////
    // GUI functions
    //////////////////////
    void ReceiveInit(CnEvent myEvent)
    {
        bOldLockCursor = Screen.lockCursor;
        Screen.lockCursor = false;
        bPlaySound = false;

        bUpsellUpdate = true;
        localized.Upsell = eLocalSysInOut.In;


        iLevel = (int)myEvent[0];

        cnPlayerCamera pCam = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
        if (pCam != null && !pCam.IsPayZone)
        {
            InitMode(0);
        }
        else
        {
            InitMode(1);
        }
    }

    void Update()
    {
        Screen.lockCursor = false;
        if (cnSystemMessageManager.IsSysPopUp() || GameFrame.bHelp)
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }

        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.KEY_CANCEL))
        {
            CnEvent mEvent = new CnEvent((int)GameEngine.Object.UI, (int)GameEngine.Func.CheckPopup);
            CnEvent.SendEvent(mEvent);
            if (mEvent.iReturn == (int)GameEngine.CheckPopupResult.True && !cnSystemMessageManager.IsSysPopUp())
            {
                mEvent.Clear();
                mEvent = new CnEvent((int)GameEngine.Object.Input, (int)GameEngine.Func.IsInputLocked);
                CnEvent.SendEvent(mEvent);
                if ((int)mEvent[0] == (int)GameEngine.Input.UnLocked)
                    Exit();
            }
        }
    }

    void ScrollWindow()
    {
        int iWidth = 0;
        int iHeight = 0;

        back = new Rect(iWidth, iHeight, Screen.width, Screen.height);

        iWidth = (Screen.width - (int)rectDlg.width) / 2;
        iHeight = (Screen.height - (int)rectDlg.height) / 2;

        rectDlg = new Rect(iWidth, iHeight, rectDlg.width, rectDlg.height);
    }

    void OnGUI()
    {
        // =============================
        // fix for 16:10 resolution
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        if (!DongLoader.IsReadyForPlay() || AssetLoader.bLoadingFromGameframe)
        {
            return;
        }
        // =============================

        ScrollWindow();

        GUISkin saveSkin = GUI.skin;
        GUI.skin = pSkin;
        GUI.depth = 9;

        Rect rectFill = new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440);
        if (backFillImage != null)
        {
            GUI.DrawTexture(rectFill, backFillImage, ScaleMode.ScaleToFit);
        }
        if (backImage != null)
        {
            var temp = GUI.color;

            if (backImageColor.a < 1)
            {
                backImageColor.a = Mathf.Min(1, backImageColor.a + 2 * Time.deltaTime);
            }

            GUI.color = backImageColor;
            GUI.DrawTexture(rectDlg, backImage, ScaleMode.ScaleToFit);
            GUI.color = temp;
        }


        GUI.BeginGroup(rectDlg);
        if (iMode >= 0 && iMode < guiModes.Length)
        {
            guiModes[iMode]();
        }

        GUI.EndGroup();

        GUI.skin = saveSkin;
    }

    void OnPayPage()
    {

#if UNITY_ANDROID || UNITY_EDITOR
        Application.OpenURL("https://community.example/join");
#else
		Application.OpenURL("http://play.example");
#endif
    }

    public void FreeAssets()
    {
        backFillImage = null;
        backImage = null;
        newsTex = null;
        Logger.Log("cnUpsell Gabage Collect");
    }

    void Exit()
    {
        Screen.lockCursor = bOldLockCursor;
        CnEvent.SendEvent(new CnEvent((int)GameEngine.Object.UI, (int)GameEngine.Func.GoIgCancelUpsell));
        FreeAssets();
    }

    ///////////////////////
    // private functions
    ///////////////////////

    /// <summary>
    /// Initializes and displays the upsell panel , based on number specified
    /// 0 = main upsell 
    /// 1 = news 
    /// 2 = news
    /// </summary>
    /// <param name="mode"></param>
    void InitMode(int mode)
    {
        iMode = mode;

        int index = iMode;

        if (backFillImage == null)
        {
            backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true) as Texture;
        }

        if (index < 0 || index >= initGuiFuncs.Length)
        {
            Debug.LogError(string.Format("cnUpsell InitMode {0} failed. (unknown mode)", mode));
            return;
        }
        Logger.LogWarning("CNUPSELL InitMode() func num: " + index + " mode: " + mode);
        initGuiFuncs[index]();
    }

    private static IEnumerator FetchNewsTextures(cnUpsell ins)
    {
        var www = new WWW("news.php");
        yield return www;
        var urls = www.data.Split('\n');

        var tex = new List<Texture>();
        foreach (var url in urls)
        {
            if (url.Length == 0)
                continue;
            www = new WWW(url);
            yield return www;
            var t = www.texture;
            if (t != null)
                tex.Add(t);
        }
        ins.newsTex = new Texture2D[tex.Count];
        tex.CopyTo(ins.newsTex);
    }

    private void DoUpgradeGUI()
    {
        GUI.Label(rectadvertis, "", pSkin.GetStyle("advertis"));  //advertisment


        if (GUI.Button(rectCancelButton, TextManager.GetStr("CONTINUE PLAYING"), pSkin.GetStyle("CancelButton")) ||
            GUI.Button(rectCloseButton, "", pSkin.GetStyle("close")) || 
            GUI.Button(rectUpgradeButton, TextManager.GetStr("NOT RIGHT NOW"), pSkin.GetStyle("notnow")))
            Exit();

        GUI.Button(rectUpsellButton, "", pSkin.GetStyle("upsellbut"));


    }

    private void DoNewsGUI()
    {
        bool exit = false;

        if (newsTex != null && newsTex.Length != 0)
            backImage = newsTex[newsPage];


        if (GUI.Button(rectCancelButton, TextManager.GetStr("CONTINUE"), pSkin.GetStyle("button")))
        {
            if (newsTex != null && newsTex.Length > 1)
            {

                SoundUtil.ButtonSound();

                // Go to next page...
                newsPage = (newsPage + 1) % newsTex.Length;

                if (!(exit = (newsPage == 0)))
                {
                    SoundUtil.Playsound("Action_Sucess");
                    backImageColor.a = 0.01f;
                }
            }
            else
                exit = true; // exit if the back image never changed...
        }

        if (exit || GUI.Button(rectCloseButton, "", pSkin.GetStyle("close")))
        {
            Exit();
            newsPage = 0;
        }
    }

    private void InitUpgradeGUI()
    {
        backImageColor = Color.white;

        if (backImage == null)
        {
            string sUpsellImg = string.Format("TutorialAssets/Upsell_Lvl{0:d}.png", iLevel);

            backImage = AssetLoader.Load(sUpsellImg, typeof(Texture), true) as Texture;

            iOldLevel = iLevel;

            Logger.Log("Upsell_lvl1.png");
        }

        if (iOldLevel != iLevel)
        {
            string sUpsellImg = string.Format("TutorialAssets/Upsell_Lvl{0:d}.png", iLevel);

            backImage = AssetLoader.Load(sUpsellImg, typeof(Texture), true) as Texture;

            iOldLevel = iLevel;

            Logger.Log(sUpsellImg);
        }

        if (iOldLevel == 1)
        {
            rectCancelButton = new Rect(223, 555, 288, 85);
            rectUpsellButton = new Rect(700, 483, 334, 105);
            rectUpgradeButton = new Rect(795, 596, 153, 26);
            rectadvertis = new Rect(690, 9, 92, 18);


            Logger.Log("level " + iOldLevel);
        }
        else
        {
            rectCancelButton = new Rect(55, 555, 288, 85);
            rectUpsellButton = new Rect(544, 520, 334, 105);
            rectUpgradeButton = new Rect(883, 597, 153, 26);
            rectadvertis = new Rect(351, 8, 92, 18);




            Logger.Log("level- " + iOldLevel);
        }
    }

    private void InitNewsGUI()
    {
        rectDlg = new Rect(0, 0, 1032, 650);
        rectCloseButton = new Rect(987, 10, 31, 31);
        rectCancelButton = new Rect(10, 610, 132, 27);
        rectUpsellButton = new Rect(-1000, -1000, 334, 105);
        rectadvertis = new Rect(-1000, -1000, 92, 18);
        newsPage = 0;
        backImage = null;
        backImageColor = Color.white;
        backImageColor.a = 0;
        StartCoroutine(FetchNewsTextures(this));
    }

    private void DoLeaveFutureGUI()
    {
        rectCloseButton = new Rect(987, 10, 31, 31);
        if (GUI.Button(rectCloseButton, "", pSkin.GetStyle("close")))
            Exit();

        if (GUI.Button(rectUpsellButton, "", nanocom.timeSkin.GetStyle("timeBut")))
        {
            nanocom.TimeWarp();
            Exit();
        }
    }

    void InitLeaveFutureGUI()
    {
        nanocom = FindObjectOfType(typeof(priteLioNanocom)) as priteLioNanocom;
        if (nanocom == null)
            return;

        rectDlg = new Rect(0, 0, 1112, 641);
        rectUpsellButton = new Rect(544, 520, nanocom.timeMachineBut.width, nanocom.timeMachineBut.height);

        backImageColor = Color.white;
        
        StartCoroutine(FetchLeaveFutureTexture(this));
    }

    static IEnumerator FetchLeaveFutureTexture(cnUpsell ins)
    {
        var www = new WWW(leaveFutureURL);
        yield return www;
        ins.backImage = www.texture;
    }

}
