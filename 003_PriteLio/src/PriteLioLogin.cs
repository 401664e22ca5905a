/*
 * Runs the login screen: it checks how the game was launched, restores the saved account name, and
 * shows either a newer prefab login panel or an immediate-mode fallback window. Each frame, Update
 * looks up the newer panel and toggles its visibility, while OnGUI draws the background and, only
 * after the panel has failed to become ready for more than 8 seconds, the fallback window. Both
 * paths end in SubmitLogin or SubmitRegister, which fill the shared textString fields and send a
 * numbered CnEvent to the CnLoginMode component. bButtonLogin is set on submit and blocks further
 * submits and disables the fallback controls until something else clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using PriteLio;
using PriteLio.LoginGui;
using Helpers;

[ExecuteInEditMode]
public class PriteLioLogin : MonoBehaviour
{
    public GUISkin thisGUISkin;	
    private Rect fullWindowPos;
    public Rect labelRect1;
    public Rect labelRect2;
    public Rect labelRect3;
    public Rect labelRect4;
    public Rect textRect1;
    public Rect textRect2;
    public Rect toggleRect;
    public Rect buttonRect ;
    public Rect buttonRect2;
    public Texture BlackTexture;

    private Rect mainWindowPos;
    private Rect subWindowPos;

    public Texture bgTexture;
    private Texture bgTexture2;
    public Texture2D bgWinTexture;

    public bool bToggleSave;

    public bool bButtonLogin = false;
	public bool bInit=false;

    public bool bLogInput = false;

    public string textString1 = "";
	public string textString2="";
	private int iServerSelected=1;
	private int iServerLog=1;
    private int iServerPortSelected;

    public CnLoginMode loginMode;
    public bool bWarpShard = false;
    private bool bShardSelect = false;

    private LoginGui newLoginGui;
    private float newLoginWait;
    private float newLoginLookupTimer;


	void Awake(){
	
	}
	
	
	/// <summary>
	/// Polls the launch type every 0.25 s for up to 20 s, about 80 checks, while it is still -1.
	/// Types 3 and 4 hand off to the map or effect editor and stop. Types 1 and 2 continue
	/// normally. Any other value, including a -1 left after the timeout, raises a message box
	/// naming the CancelGame method.
	/// </summary>
	public IEnumerator CheckLauncher()
	{
	    for (float waited = 0f; GlobalManager.iLaunchType == -1 && waited < 20f; waited += 0.25f)
	        yield return new WaitForSeconds(0.25f);

        Logger.LogWarning("GlobalManager.iLaunchType: " + GlobalManager.iLaunchType);

        if (GlobalManager.iLaunchType == 3)
        {
            Logger.launchType = GlobalManager.iLaunchType;
            MapEditorMode.Bootstrap();
            yield break;
        }

        if (GlobalManager.iLaunchType == 4)
        {
            Logger.launchType = GlobalManager.iLaunchType;
            EffectEditorMode.Bootstrap();
            yield break;
        }

        if (GlobalManager.iLaunchType != 1
            && GlobalManager.iLaunchType != 2)
        {
	        cnSystemMessageManager.SendSystemMessageBox(gameObject,
	            "Please start game from launcher.",
	            "CancelGame");
	    }

        Logger.launchType = GlobalManager.iLaunchType;
	}
	
	/// <summary>
	/// In the editor nothing happens. Elsewhere the resolution is not saved, and the page script
	/// PageOut is called with this object.
	/// </summary>
	public void CancelGame ()
	{
	    if (!Application.isEditor)
	    {
	        GameFrame.bSaveResolution = false;

	        Application.ExternalCall("PageOut", gameObject);
	    }
	}
	
	/// <summary>
	/// Waits one second before switching the Discord status to the login screen.
	/// </summary>
	private IEnumerator setlgSt()
	{
	    yield return new WaitForSeconds( 1f );
        GlobalManager.Instance().DiscordStatusUpdater.OnLoginScreen();
	}
	
	/// <summary>
	/// Logging starts on the AssetLoader singleton, and the launcher check runs on this object. The
	/// options load before the UI scale reads the saved size.
	/// </summary>
	void Start () {
        AssetLoader.m_Singleton.StartCoroutine(Logger.StartYieldingLogs());
        StartCoroutine(CheckLauncher());
		cnOption.Load();

        // Web player builds default to server 0, and every other platform keeps 1.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer
            || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            iServerSelected = 0;
        }

		bInit=false;
        bButtonLogin = false;
	   	loginMode=(CnLoginMode)gameObject.GetComponent(typeof(CnLoginMode)) as CnLoginMode;
	    
            // Only a saved flag of 1 restores the remembered account name and ticks the save
            // toggle.
            if (PlayerPrefs.GetInt("IDSaved") == 1)
	        {
	            bToggleSave = true;
	            textString1 = PlayerPrefs.GetString("UserID");
	        }

        Cached.GlobalUIScaler.SetScaleFactor(cnOption.displayOption.uiSize);

	    StartCoroutine(setlgSt());
	}
	
    void TestStuff()
    {
        // Credential shortcuts work only in the editor and when the launch type is 2.
        if (Application.isEditor && GlobalManager.iLaunchType == 2)
        {
            if (Input.GetKeyDown(KeyCode.F1))
            {
                FillTestCredentials("qqqqqqqqq", "qqqqqqqqq");
            }

            if (Input.GetKeyDown(KeyCode.F2))
            {
                FillTestCredentials("wwwwwwww", "wwwwwwww");
            }

            if (Input.GetKeyDown(KeyCode.F3))
            {
                FillTestCredentials("TEST_ACCOUNT", "TEST_PASSWORD");
            }
        }
    }

    /// <summary>
    /// Loading step 2 or higher counts as ready to show.
    /// </summary>
    private bool NewLoginReady()
    {
        return newLoginGui != null && newLoginGui.GuiLoadingStep >= 2;
    }

    private bool IsNewLoginShown()
    {
        return newLoginGui != null && newLoginGui.GameObject != null && newLoginGui.GameObject.active;
    }

    /// <summary>
    /// newLoginWait only grows while login input is wanted and the panel isn't ready. For example,
    /// 9 s of waiting gives 9 &gt; 8, so the fallback window draws instead.
    /// </summary>
    private bool UseLegacyWindow()
    {
        return !NewLoginReady() && newLoginWait > 8f;
    }

    private void UpdateNewLoginGui()
    {
        // The timer starts at 0, so the first frame searches at once. After that a missing panel
        // is searched for at most once per second.
        if (newLoginGui == null)
        {
            newLoginLookupTimer -= Time.deltaTime;
            if (newLoginLookupTimer <= 0f)
            {
                newLoginLookupTimer = 1f;
                newLoginGui = GuiHelper.GetGUI<LoginGui>();
            }
        }

        // Until the panel is ready, its visibility is left untouched.
        if (!NewLoginReady())
        {
            if (bLogInput)
            {
                newLoginWait += Time.deltaTime;
            }
            return;
        }

        // The panel shows only when input is wanted, no shard warp or auto-login is running, and
        // all assets are loaded.
        bool show = bLogInput
                    && !bWarpShard
                    && (loginMode == null || !loginMode.bAutoLogin)
                    && AssetLoader.IsReadyFor(AssetLoader.Mode.Full);

        SetNewLoginVisible(show);
    }

    /// <summary>
    /// Safe GUI visibility toggle that avoids re-showing an already-initialized window every frame.
    /// </summary>
    public void SetNewLoginVisible(bool state)
    {
        // Returning when the panel already matches the requested state keeps ShowGUI from being
        // called every frame.
        if (newLoginGui == null || IsNewLoginShown() == state)
        {
            return;
        }

        // A failure while toggling is logged as a warning and not rethrown, so Update keeps
        // running.
        try
        {
            GuiHelper.ShowGUI(newLoginGui, state);
        }
        catch (Exception e)
        {
            Logger.LogWarning("Login panel toggle: " + e.Message);
        }
    }

    private void FillTestCredentials(string user, string pass)
    {
        textString1 = user;
        textString2 = pass;

        // The fields above are always set, so the fallback window sees the values even without the
        // panel.
        if (newLoginGui == null || newLoginGui.LoginContent == null)
        {
            return;
        }

        LoginContentHandler handler = newLoginGui.LoginContent.LoginContentHandler;
        if (handler != null)
        {
            handler.SetCredentials(user, pass);
        }
    }

    /// <summary>
    /// After registration, remembers the account name and passes it on to the new GUI.
    /// </summary>
    public void OnRegisterSucceeded()
    {
        // The account name is saved unconditionally here, whatever the toggle held before.
        bToggleSave = true;
        PlayerPrefs.SetInt("IDSaved", 1);
        PlayerPrefs.SetString("UserID", textString1);

        if (newLoginGui == null || newLoginGui.LoginContent == null)
        {
            return;
        }

        LoginContentHandler handler = newLoginGui.LoginContent.LoginContentHandler;
        if (handler != null)
        {
            handler.ApplyRegisteredAccount(textString1);
        }
    }

    public void SubmitLogin(string user, string pass, bool remember)
    {
        if (loginMode == null)
        {
            return;
        }

        // A pending submit or an open system popup drops the call, which prevents double
        // submission.
        if (bButtonLogin || cnSystemMessageManager.IsSysPopUp())
        {
            return;
        }

        if (user == null)
        {
            user = "";
        }

        if (pass == null)
        {
            pass = "";
        }

        // Only the name is trimmed. The password is stored as given.
        textString1 = user.Trim();
        textString2 = pass;
        bToggleSave = remember;

        // When remember is false, the flag is cleared but any old saved name stays in PlayerPrefs.
        // Startup ignores it because it checks the flag.
        PlayerPrefs.SetInt("IDSaved", remember ? 1 : 0);
        if (remember)
        {
            PlayerPrefs.SetString("UserID", textString1);
        }

        cnOption.Load();
        // Set before the event is sent, so a reentrant call is rejected. Nothing shown here resets
        // it.
        bButtonLogin = true;

        // Function 0 is the login request. Slots 0 to 3 hold the name, password, server index and
        // server port.
        CnEvent loginEvent = new CnEvent();
        loginEvent.ElementFuncNumber = 0;
        loginEvent[0] = textString1;
        loginEvent[1] = textString2;
        loginEvent[2] = iServerSelected;
        loginEvent[3] = iServerPortSelected;

        loginMode.ReceiveEvent(loginEvent);
    }

    public void SubmitRegister(string user, string pass, string email)
    {
        if (loginMode == null)
        {
            return;
        }

        if (bButtonLogin || cnSystemMessageManager.IsSysPopUp())
        {
            return;
        }

        textString1 = user == null ? "" : user.Trim();
        textString2 = pass == null ? "" : pass;

        cnOption.Load();
        bButtonLogin = true;

        // Function 3 is the registration request. Slots 0 to 2 hold the name, password and trimmed
        // email.
        CnEvent registerEvent = new CnEvent();
        registerEvent.ElementFuncNumber = 3;
        registerEvent[0] = textString1;
        registerEvent[1] = textString2;
        registerEvent[2] = email == null ? "" : email.Trim();

        loginMode.ReceiveEvent(registerEvent);
    }

	// Update is called once per frame
	void Update () {
        // The test keys run before the panel update, so values they fill are in place the same
        // frame.
        TestStuff();
        UpdateNewLoginGui();
	}
	
	
	void OnGUI(){
        // The black fill is drawn even in auto-login, before the early return.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackTexture);
		if(loginMode.bAutoLogin){
			return;
		}
		
		fullWindowPos=new Rect(0,0,Screen.width,Screen.height);
		// The main window sits right of centre and the sub window is centred below it. For a
		// 1280x720 screen, main is at (713, 210), and sub is at x = 713 + 185 - 100 = 798, y = 210
		// + 230 = 440.
		mainWindowPos=new Rect(Screen.width/2+73,Screen.height/2-150,370,230);
		subWindowPos=new Rect(mainWindowPos.xMin+mainWindowPos.width/2-100,mainWindowPos.yMax,200,200);
		
		// During a shard warp only the first background is drawn.
		if(bWarpShard)
		{
			GUI.DrawTexture(fullWindowPos, bgTexture, ScaleMode.ScaleToFit);
			return;
		}
		
        GUI.depth = 10;

        // The newer background replaces the default once it has been loaded.
        if (bgTexture2)
        {
			GUI.DrawTexture(fullWindowPos, bgTexture2, ScaleMode.ScaleToFit);
        }
        else
        {
			GUI.DrawTexture(fullWindowPos, bgTexture, ScaleMode.ScaleToFit);
        }

        // Nothing interactive is drawn until all assets are loaded.
        if (!AssetLoader.IsReadyFor(AssetLoader.Mode.Full))
        {
            return;
        }
		
		// The new background loads once, after bundles are ready and outside web login. Once it is
		// set, the null check stops further loads.
		if (!loginMode.bWebLogin && bgTexture2 == null && Cached.BundlesReady)
		{
			bgTexture2 = AssetLoader.LoadCustom("FFRGui/Common/login_screen_bg_new.png", typeof(Texture2D), true, true) as Texture;
		}
		
        AssetLoader.bFullScreen = false;
        GUI.skin = thisGUISkin;
    
        // Controls are greyed out while a submit is pending or a popup is open.
        if (bButtonLogin || cnSystemMessageManager.IsSysPopUp())
            GUI.enabled = false;
        else
            GUI.enabled = true;
            
        if (bLogInput && UseLegacyWindow())
        {
            DoLoginWindow(mainWindowPos);
            DoLoginWindow2(subWindowPos);
        }
        
        if (bShardSelect)
        {
		        GUILayout.BeginArea(new Rect(0f, 500f, 1000f, 30f));
		        GUILayout.BeginHorizontal();
		        GUILayout.FlexibleSpace();
	
		        // Servers 0 to 9 act like radio buttons. Only a toggle turning on changes the
		        // selection, and a click that turns off the current one is undone next frame
		        // because its state is recomputed from the index.
		        for (int i = 0; i < 10; i++)
		        {
		            bool old = (i == iServerSelected);
		            bool current = GUILayout.Toggle(old, i.ToString());
		            
		            if (current && current != old)
		            {
								iServerSelected = i;
		            }
		        }
	
		        GUILayout.FlexibleSpace();
		        GUILayout.EndHorizontal();
		        GUILayout.EndArea();
        
            //LogServerEx
            GUILayout.BeginArea(new Rect(0f, 600f, 1000f, 30f));
		        GUILayout.BeginHorizontal();
		        GUILayout.FlexibleSpace();
		        
		        // Same radio behaviour for log servers 0 to 2. The new index is passed to the mode
		        // component right away.
		        for (int i = 0; i < 3; i++)
		        {
		            bool old = (i == iServerLog);
		            bool current = GUILayout.Toggle(old, i.ToString());

		            if (current && current != old)
		            {
					    iServerLog = i;
	
                        CnLoginMode modeComponent = (CnLoginMode)gameObject.GetComponent(typeof(CnLoginMode)) as CnLoginMode;
		                if (modeComponent)
		                {
		                    modeComponent.SelectLogServer(iServerLog);
		                }
		            }
		        }
		        
		        GUILayout.FlexibleSpace();
		        GUILayout.EndHorizontal();
		        GUILayout.EndArea();
		    }
	}

    void DoLoginWindow(Rect rectPos)
	{
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
	
        GUIStyle s = new GUIStyle("Window");
        s.normal.background=bgWinTexture;
        GUI.BeginGroup(rectPos,s);
	   
        GUI.Label(labelRect2, TextManager.GetStr("User Name") + " :");
        GUI.Label(labelRect3, TextManager.GetStr("Password") + " :");
       
        GUI.SetNextControlName("name");
        // Input is capped at 32 characters and passed through StringSplit with a newline whenever
        // a control changed.
        textString1 = GUI.TextField(textRect1, textString1, 32,thisGUISkin.GetStyle("TextField"));
        if(GUI.changed)
            textString1 = CoordUtil.StringSplit(textString1, '\n');

        GUI.SetNextControlName("pass");
        textString2 = PasswordField(textString2, "*", textRect2, 32,thisGUISkin.GetStyle("TextField"));
        
        bToggleSave = GUI.Toggle(toggleRect, bToggleSave, TextManager.GetStr("Remember Me"));
        // The save flag and name are written each time this window is drawn, not just on submit.
        PlayerPrefs.SetInt("IDSaved", bToggleSave ? 1 : 0);

	    if (bToggleSave)
        {
	        PlayerPrefs.SetString("UserID", textString1);
	    }

        GUI.SetNextControlName("log");
        // Pressing Return anywhere on the screen submits as well as clicking the button. The
        // password is trimmed on this path.
        if (GUI.Button(buttonRect,TextManager.GetStr("Log In"))
            || (Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return))
        {
            SubmitLogin(textString1, textString2.Trim(), bToggleSave);
        }
        
        // Focus goes to the name field only on the first draw, tracked by bInit.
        if (!bInit)
        {
            GUI.FocusWindow(1);
            GUI.FocusControl("name");
            bInit = true;
		}
		
		GUI.EndGroup();
	}
	

    void DoLoginWindow2(Rect rectPos)
	{
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
	
        GUILayout.BeginArea(rectPos);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical();
						GUILayout.Space(15);
						// Function 5 is sent with no arguments.
						if (GUILayout.Button(TextManager.GetStr("Community")))
						{
						    CnEvent loginEvent = new CnEvent();
						    loginEvent.ElementFuncNumber = 5;
						
						    loginMode.ReceiveEvent(loginEvent);
						}
						GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// The masked string is drawn only during Repaint. Other events get the real text, so edits
	/// apply to the true password. For example, "abc" renders as "***".
	/// </summary>
	private string PasswordField(string password, string maskChar, Rect r, int maxCharacters, GUIStyle guistyle)
	{
		string ret;
		if (Event.current.type == EventType.Repaint ) {
			ret="";
			for (int i=0;i<password.Length;i++){
				ret+=maskChar;
			}
		}
		else
			ret = password;
			
		// GUI.changed is cleared so that only an edit in this field replaces the password.
		GUI.changed = false;
		ret = GUI.TextField(r,ret,maxCharacters,guistyle);
		if (GUI.changed)
			password=ret;
		// The returned password is kept as typed, including leading and trailing spaces.
		return password;

	}
}
