/*
 * Runs the client's login screen: it finds the login server address and port, sends login,
 * cookie-login and registration requests, and turns the server's replies into message boxes, key
 * setup and scene events. Start first loads the server address, then a rank URL, then asset base
 * URLs, before the login UI is shown. All requests go out through ReceiveEvent, which looks up a
 * handler in a table that Awake fills in the same order as FuncType. Update and LateUpdate poll
 * the asset loader each frame, so a cookie login waits until the PhysicalBundle mode is ready. The
 * static address, port and logVer are shared by the send methods and by the success handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using UnityEngine;



//================================================================================
public class CnLoginMode : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance and read by each send method.
	/// SetLoginServerAddress and SelectLogServer overwrite it.
	/// </summary>
	public static string strLoginServerAddress = "203.0.113.10";
	public static int nLoginServerPort = 7777;
	/// <summary>
	/// The three version values are copied into every login and registration request, and the C
	/// value also goes into logVer for key setup.
	/// </summary>
	public int iLoginVerA = 1;

	public int iLoginVerB;

	public int iLoginVerC = 44;

	/// <summary>
	/// Codes 13 and 14 in ReceivePacket pick one of these 23 entries at random.
	/// </summary>
	List<string> maintenanceStrings = new List<string>{
		"Selnorix’s fixing a few bugs in the system. Be back soon! (In Maintenance)",
		"The Nanotech Grid is offline for a quick tune-up. Check back shortly! (In Maintenance)",
		"Server’s in stasis while Mandark fiddles with the wires. It’ll be back soon… probably. (In Maintenance)",
		"We’re recalibrating the Jump Pads. Sit tight, the world will reopen soon! (In Maintenance)",
		"Buttercup accidentally kicked the server offline. Don’t worry, it’s being patched! (In Maintenance)",
		"Computress has detected system anomalies. Initiating recovery protocols. (In Maintenance)",
		"Computress is recalibrating NanoCom signals. Please stand by. (In Maintenance)",
		"Fusion activity detected—Computress has locked down the servers for safety. (In Maintenance)",
		"Sector V’s on lockdown while we patch some bugs. Back in a jiffy! (In Maintenance)",
		"The Fusion Portals are unstable—maintenance underway! (In Maintenance)",
		"NanoCom link disrupted. Reconnecting shortly... (In Maintenance)",
		"Hardware failure detected in DexLabs! Technicians en route. (In Maintenance)",
		"Buttercup smashed the control panel again. Repairs in progress! (In Maintenance)",
		"System reboot initiated by Number One. Hang tight, operatives! (In Maintenance)",
		"Fusion Spawns clogged the servers. We’re sweeping 'em out now! (In Maintenance)",
		"Server caught in a paradox loop. Sending monkeys with wrenches. (In Maintenance)",
		"Ed overloaded the power grid. Again. Give us a minute. (In Maintenance)",
		"Blossom requested a tactical server reset. Please stand by. (In Maintenance)",
		"Numbuh Two’s patching holes in the code with duct tape. Classic. (In Maintenance)",
		"Selnorix’s Lab is experiencing minor... explosions. Please wait. (In Maintenance)",
		"Selnorix activated the wrong protocol. Again. System recovery in progress. (In Maintenance)",
		"Selnorix’s running quantum diagnostics—expect temporal fluctuations. (In Maintenance)",
		"The server is syncing with DexLabs’ backup core. Do not unplug! (In Maintenance)"
	};


	public string strRegistrationURL = "https://audience.game.example/ff/regWizard.do?_flowId=game-registration-flow";

	public string strHelpURL = "http://help.game.example";

	public string strManageAccountURL = "https://audience.game.example/ff/login.do";

	public string strForumsURL = "http://forums.game.example";

	public string strQuitURL = "http://game.example";

	/// <summary>
	/// Runs as a coroutine, so each yielded lookup finishes before the next one starts. This way
	/// the address used by later sends is already set.
	/// </summary>
	private IEnumerator Start()
	{
		this.loginUI = (base.GetComponent(typeof(PriteLioLogin)) as PriteLioLogin);
		yield return StartCoroutine(SetLoginServerAddress());
		
		yield return StartCoroutine(SetRankUrl());

		yield return StartCoroutine(AssetLoader.DoBaseUrlLookup());

		// The same event is sent again by InitLoginMode whenever the login screen is re-entered.
		CnEvent.SendEvent(new CnEvent(9, 7));
		PriteLioLogin component = base.GetComponent(typeof(PriteLioLogin)) as PriteLioLogin;
		// Outside the editor, input is locked and DelayWebLogin unlocks it once the three seconds
		// in fDelayTime have run out. The host page is asked through authDoCallback to supply the
		// cookies, which may then arrive through SetTEGid and SetAuthid.
		if (!Application.isEditor)
		{
			component.bLogInput = false;
			this.fDelayTime = 3f;
			Application.ExternalCall("authDoCallback", new object[]
			{
				base.gameObject
			});
		}
		else
		{
			component.bLogInput = true;
		}
		GameFrame.bSaveResolution = true;
	}

	/// <summary>
	/// Only web player builds fetch rankUrl; on other platforms it keeps its empty default.
	/// </summary>
	static IEnumerator SetRankUrl()
	{
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			string urlAddress = "rankUrl.txt";
			Logger.Log("Connecting to " + urlAddress);
			WWW urlLoader = new WWW(urlAddress);
			yield return urlLoader;
			// The first request plus up to five awaited retries, half a second apart. The sixth
			// consecutive error ends the coroutine and leaves rankUrl unchanged.
			int fails = 0;
			while (urlLoader.error != null)
			{
				fails++;
				urlLoader = new WWW(urlAddress);
				if (fails > 5)
				{
					yield break;
				}
				yield return new WaitForSeconds(0.5f);
				yield return urlLoader;
			}
			if (urlLoader.data.Length == 0 || urlLoader.error != null)
			{
				Debug.LogError("rankurl.txt has a zero length.  Using default login server info");
				yield break;
			}
			// Only the first line is kept. For example, "abc\ndef" gives "abc". If the newline is
			// at index 0, or there is none, the whole text is used.
			int delimiter = urlLoader.data.IndexOf("\n");
			if (delimiter > 0)
			{
				rankUrl = urlLoader.data.Substring(0, delimiter);
			}
			else
			{
				rankUrl = urlLoader.data;
			}
			Logger.Log("Connecting to " + rankUrl);
		}
	}

	/// <summary>
	/// Expects a single "host:port" text. For example, "abc:123" gives IndexOf 3 and length 7, so
	/// host "abc" and port Substring(4, 3) = "123", parsed as 123. The text after the colon must be
	/// an integer for Convert.ToInt32.
	/// </summary>
	static IEnumerator SetLoginServerAddress()
	{
		string urlAddress;

		// Web players fetch a relative server script, while other builds read a file under the
		// data path.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			urlAddress = "loginInfo.php";
		}
		else
		{
			urlAddress = "file:///" + Application.dataPath + "/WWW/loginInfo.txt";
			// The defaults are set before the load so that they stay in effect if the file fails
			// or is empty.
			CnLoginMode.strLoginServerAddress = "10.189.141.92";
			CnLoginMode.nLoginServerPort = 23000;
		}


		Logger.Log("Connecting to " + urlAddress);
		WWW urlLoader = new WWW(urlAddress);
		yield return urlLoader;
		int fails = 0;
		// The retry count works the same way as in SetRankUrl. After the sixth error, the message
		// reports fails - 1 = 5, and the current defaults are kept.
		while (urlLoader.error != null)
		{
			Debug.LogError("Error loading login info from " + urlAddress + ": " + urlLoader.error);
			fails++;
			urlLoader = new WWW(urlAddress);
			if (fails > 5)
			{
				Debug.LogError(string.Concat(new object[]
				{
					"Failed login ",
					fails - 1,
					" times, falling back to default login info"
				}));
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
			yield return urlLoader;
		}
		if (urlLoader.data.Length == 0)
		{
			Debug.LogError(urlAddress + " has a zero length.  Using default login server info");
			yield break;
		}
		int len1 = urlLoader.data.IndexOf(":");
		int len2 = urlLoader.data.Length;
		string text = urlLoader.data.Substring(0, len1);
		int num = Convert.ToInt32(urlLoader.data.Substring(len1 + 1, len2 - len1 - 1));
		Logger.Log("Login server located at " + text + ":" + num);
		CnLoginMode.strLoginServerAddress = text;
		CnLoginMode.nLoginServerPort = num;
	}

	/// <summary>
	/// Called once per frame from Update.
	/// </summary>
	private void DelayWebLogin()
	{
		// Counts down the 3 s set in Start, or the 65000 s set by DoAuth, which keeps input locked
		// for about 18 hours while a cookie login is pending.
		this.fDelayTime -= Time.deltaTime;
		if (this.fDelayTime < 0f)
		{
			(base.GetComponent(typeof(PriteLioLogin)) as PriteLioLogin).bLogInput = true;
		}
		if (this.bWebLogin)
		{
			// bWebLoginSend is set by SendLogin and cleared by DoAuth. As a result, this sends the
			// cookie login only once per DoAuth, once the bundle mode becomes ready.
			if (AssetLoader.IsReadyFor(AssetLoader.Mode.PhysicalBundle) && !this.bWebLoginSend)
			{
				CnEvent.SendEvent(new CnEvent(18, 2));
				this.SendLogin(this.TEGid, this.authid);
				return;
			}
		}
		else if (AssetLoader.IsReadyFor(AssetLoader.Mode.PhysicalBundle) && !localized.bIsFontLoad)
		{
			// Sent every frame for as long as the bundle is ready and localized.bIsFontLoad stays
			// false.
			CnEvent.SendEvent(new CnEvent(18, 2));
		}
	}

	/// <summary>
	/// Each slot index matches the FuncType value of the same name. There are 14 handlers, and
	/// FuncType.Max is 14.
	/// </summary>
	private void Awake()
	{
		this.arrayCallFunc[0] = new CnLoginMode.ManagerFunc(this.Login);
		this.arrayCallFunc[1] = new CnLoginMode.ManagerFunc(this.ReceivePacket);
		this.arrayCallFunc[2] = new CnLoginMode.ManagerFunc(this.Help);
		this.arrayCallFunc[3] = new CnLoginMode.ManagerFunc(this.Register);
		this.arrayCallFunc[4] = new CnLoginMode.ManagerFunc(this.ManageAccount);
		this.arrayCallFunc[5] = new CnLoginMode.ManagerFunc(this.Community);
		this.arrayCallFunc[6] = new CnLoginMode.ManagerFunc(this.Setup);
		this.arrayCallFunc[7] = new CnLoginMode.ManagerFunc(this.Quit);
		this.arrayCallFunc[8] = new CnLoginMode.ManagerFunc(this.InitLoginMode);
		this.arrayCallFunc[9] = new CnLoginMode.ManagerFunc(this.AutoLogin);
		this.arrayCallFunc[10] = new CnLoginMode.ManagerFunc(this.GetSelectedServer);
		this.arrayCallFunc[11] = new CnLoginMode.ManagerFunc(this.SetSelectedServer);
		this.arrayCallFunc[12] = new CnLoginMode.ManagerFunc(this.ResetIDPW);
		this.arrayCallFunc[13] = new CnLoginMode.ManagerFunc(this.ReceiveWarpShard);
	}

	/// <summary>
	/// Acts as a getter: the selected index is written back into the caller's event slot 0.
	/// </summary>
	private void GetSelectedServer(CnEvent myevent)
	{
		myevent[0] = this.iServerSelected;
	}

	private void SetSelectedServer(CnEvent myevent)
	{
		// Converted to sbyte before it is stored, so the value is limited to -128..127.
		this.iServerSelected = (sbyte)myevent[0];
		Logger.Log("SetSelectedServer : " + this.iServerSelected.ToString());
	}

	public void ReceiveEvent(CnEvent myevent)
	{
		// ElementFuncNumber must be 0..13, the range of the table filled in Awake.
		this.arrayCallFunc[myevent.ElementFuncNumber](myevent);
	}

	private void Update()
	{
		this.DelayWebLogin();
	}

	/// <summary>
	/// Slots 0..3 hold the name, password, server index and port. Clearing bWebLogin makes
	/// SendLogin take the ID/password path.
	/// </summary>
	private void Login(CnEvent myEvent)
	{
		this.bRegistering = false;
		this.bAutoLogin = false;
		string strName = (string)myEvent[0];
		string strPassword = (string)myEvent[1];
		this.iServerSelected = (int)myEvent[2];
		this.iServerPortSelected = (int)myEvent[3];
		this.bWebLogin = false;
		this.SendLogin(strName, strPassword);
	}

	/// <summary>
	/// The name and password come from the UI text fields, or in web mode the stored cookies are
	/// sent through DoAuth.
	/// </summary>
	private void AutoLogin(CnEvent myEvent)
	{
		this.bAutoLogin = true;
		this.loginUI.bWarpShard = false;
		if (!this.bWebLogin)
		{
			this.SendLogin(this.loginUI.textString1, this.loginUI.textString2);
			return;
		}
		this.DoAuth(0);
	}

	/// <summary>
	/// In web mode, the two arguments are the cookie strings, not a name and password.
	/// </summary>
	private void SendLogin(string strName, string strPassword)
	{
		// Plain logins need both fields non-empty. Web logins skip this check.
		if ((strName.Length > 0 && strPassword.Length > 0) || this.bWebLogin)
		{
			// The address and port go out first, as their own event, before the request packet is
			// built.
			CnEvent cnEvent = new CnEvent(3, 0);
			cnEvent[0] = CnLoginMode.strLoginServerAddress;
			cnEvent[1] = CnLoginMode.nLoginServerPort;
			Logger.Log(CnLoginMode.strLoginServerAddress);
			CnEvent.SendEvent(cnEvent);
			cnEvent = new CnEvent(3, 2);
			sP_CL2LS_REQ_LOGIN sP_CL2LS_REQ_LOGIN = default(sP_CL2LS_REQ_LOGIN);
			Debug.Log("loginid : " + strName); 
			sP_CL2LS_REQ_LOGIN.iClientVerA = this.iLoginVerA;
			sP_CL2LS_REQ_LOGIN.iClientVerB = this.iLoginVerB;
			sP_CL2LS_REQ_LOGIN.iClientVerC = this.iLoginVerC;
			CnLoginMode.logVer = this.iLoginVerC;
			if (this.bWebLogin)
			{
				// Each cookie is copied as ANSI bytes into a 64-byte buffer. The remaining bytes
				// stay zero.
				sP_CL2LS_REQ_LOGIN.szCookie_TEGid = new byte[64];
				sP_CL2LS_REQ_LOGIN.szCookie_authid = new byte[64];
				Marshal.Copy(Marshal.StringToCoTaskMemAnsi(strName), sP_CL2LS_REQ_LOGIN.szCookie_TEGid, 0, strName.Length);
				Marshal.Copy(Marshal.StringToCoTaskMemAnsi(strPassword), sP_CL2LS_REQ_LOGIN.szCookie_authid, 0, strPassword.Length);
				sP_CL2LS_REQ_LOGIN.iLoginType = 2;
			}
			else
			{
				sP_CL2LS_REQ_LOGIN.szID = strName;
				sP_CL2LS_REQ_LOGIN.szPassword = strPassword;
				sP_CL2LS_REQ_LOGIN.iLoginType = 1;
				sP_CL2LS_REQ_LOGIN.iClientVer = 3;
				sP_CL2LS_REQ_LOGIN.iLaunchVer = GlobalManager.iLaunchVersion;
			}
			// Marks the cookie login as sent, so DelayWebLogin does not send it again.
			bWebLoginSend = true;
			csSocketData csSocketData = new csSocketData();
			// The packet length is the marshalled size of the request struct. Registration and the
			// cookie-only path use the same packet type.
			csSocketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_LOGIN)), 301989889);
			csSocketData.SetStruct(sP_CL2LS_REQ_LOGIN, 0);
			cnEvent[0] = csSocketData;
			CnEvent.SendEvent(cnEvent);
			return;
		}
		// Clears the UI login flag, which is the same thing the failure replies do.
		loginUI.bButtonLogin = false;
	}

	/// <summary>
	/// Sends the same cookie request as the web path of SendLogin, with single spaces as ID and
	/// password. It does nothing but clear the UI flag when not in web mode, and it does not set
	/// bWebLoginSend.
	/// </summary>
	private void tokenLogin(string strName, string strPassword)
	{
		if (this.bWebLogin)
		{
			CnEvent cnEvent = new CnEvent(3, 0);
			cnEvent[0] = CnLoginMode.strLoginServerAddress;
			cnEvent[1] = CnLoginMode.nLoginServerPort;
			CnEvent.SendEvent(cnEvent);
			cnEvent = new CnEvent(3, 2);
			sP_CL2LS_REQ_LOGIN sP_CL2LS_REQ_LOGIN = default(sP_CL2LS_REQ_LOGIN);
			sP_CL2LS_REQ_LOGIN.iClientVerA = this.iLoginVerA;
			sP_CL2LS_REQ_LOGIN.iClientVerB = this.iLoginVerB;
			sP_CL2LS_REQ_LOGIN.iClientVerC = this.iLoginVerC;
			CnLoginMode.logVer = this.iLoginVerC;
			sP_CL2LS_REQ_LOGIN.szCookie_TEGid = new byte[64];
			sP_CL2LS_REQ_LOGIN.szCookie_authid = new byte[64];
			Marshal.Copy(Marshal.StringToCoTaskMemAnsi(strName), sP_CL2LS_REQ_LOGIN.szCookie_TEGid, 0, strName.Length);
			Marshal.Copy(Marshal.StringToCoTaskMemAnsi(strPassword), sP_CL2LS_REQ_LOGIN.szCookie_authid, 0, strPassword.Length);
			sP_CL2LS_REQ_LOGIN.iLoginType = 2;
			sP_CL2LS_REQ_LOGIN.szID = " ";
			sP_CL2LS_REQ_LOGIN.szPassword = " ";
			csSocketData csSocketData = new csSocketData();
			csSocketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_LOGIN)), 301989889);
			csSocketData.SetStruct(sP_CL2LS_REQ_LOGIN, 0);
			cnEvent[0] = csSocketData;
			CnEvent.SendEvent(cnEvent);
			return;
		}
		this.loginUI.bButtonLogin = false;
	}

	/// <summary>
	/// Splits replies into three cases by packet type: success, failure with an error code, and an
	/// announcement. Any other type is ignored.
	/// </summary>
	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData csSocketData = (csSocketData)myEvent[0];
		if (csSocketData != null)
		{

			uint packetType = csSocketData.GetPacketType();
			if (packetType != 553648129u)
			{
				if (packetType == 553648130u)
				{
					sP_LS2CL_REP_LOGIN_FAIL sP_LS2CL_REP_LOGIN_FAIL = csSocketData.GetStructT<sP_LS2CL_REP_LOGIN_FAIL>(0);
					this.szID = sP_LS2CL_REP_LOGIN_FAIL.szID;
					Logger.Log(sP_LS2CL_REP_LOGIN_FAIL.szID);
					// Codes 4 and 5 show the same generic text. Codes outside 0..17 show no box,
					// but the flags below are still reset.
					switch (sP_LS2CL_REP_LOGIN_FAIL.iErrorCode)
					{
						case 0:
							Logger.Log("Login fail: DB Connection Error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject,
								"",
								"",
								"DB connection error");
							break;
						case 1:
							Logger.Log("Login fail: login ID error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject,
								"",
								"",
								"That account does not exist. Use 'create a new account' to sign up.");
							break;
						case 2:
							Logger.Log("Login fail: login password error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject,
								"",
								"",
								"Sorry, the ID and Password you have entered do not match. Please try again.");
							break;
						case 3:
							Logger.Log("Login fail: already logged in");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_OkCancel, this.gameObject,
								"DisconnectConnection",
								"",
								"ID already in use. Disconnect existing connection?");
							break;
						case 4:
							Logger.Log("Login fail: login ID error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject, "", "", "Login error");
							break;
						case 5:
							Logger.Log("Login fail: login password error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject, "", "", "Login error");
							break;
						case 6:
							Logger.Log("Login fail: version error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_OkCancel, this.gameObject,
								"",
								"",
								"Client version outdated");
							break;
						case 7:
							Logger.Log("Login fail: not a authorized beta user");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_OkCancel, this.gameObject, "", "", "You are not an authorized beta tester");
							break;
						case 8:
							Logger.Log("Login fail: CN member services connection error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_OkCancel, this.gameObject,
								"",
								"",
								"Authentication connection error");
							break;
						case 9:
							Logger.Log("Login fail: EUALA error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_OkCancel, this.gameObject,
								"",
								"",
								"Updated EUALA acceptance required");
							break;
						case 10:
							Logger.Log("Login fail: launcher version error");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject,
								"",
								"",
								"Launcher version outdated");
							break;
						case 11:
							Logger.Log("Login fail: ID or Password is short");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject,
								"",
								"",
								"Username and Password must be atleast 8 characters");
							break;
						case 12:
							Logger.Log("Login fail: Rate limit exceeded");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject, "", "", "Too many accounts created with same connection, please try again tomorrow.");
							break;
						case 13:
							Logger.Log("Login fail: Maintenance mode");
							// Random.Range with ints excludes the upper bound, so the index is
							// 0..Count-1 (0..22 here).
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject, "", "", maintenanceStrings[UnityEngine.Random.Range(0, maintenanceStrings.Count)]);
							break;
						case 14:
							Logger.Log("Login fail: Maintenance mode but registered");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject, "", "", "Your account created successfully, however " + maintenanceStrings[UnityEngine.Random.Range(0, maintenanceStrings.Count)]);
							break;
						case 15:
							Logger.Log("Register fail: username taken");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject,
								"",
								"",
								"That username is already taken. Please pick another one.");
							break;
						case 16:
							Logger.Log("Register fail: invalid e-mail");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject, "", "", "Please enter a valid e-mail address.");
							break;
						case 17:
							Logger.Log("Register fail: registration disabled");
							cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject, "", "", "New accounts are not being accepted right now.");
							break;
					}
					// Every failure ends a registration attempt and clears the UI login flag, so
					// the user can try again.
					this.bRegistering = false;
					this.loginUI.bButtonLogin = false;
					return;
				}
				if (packetType == 822083784u)
				{
					sP_FE2CL_GM_REP_PC_ANNOUNCE sP_FE2CL_GM_REP_PC_ANNOUNCE = csSocketData.GetStructT<sP_FE2CL_GM_REP_PC_ANNOUNCE>(0);
					Logger.Log("Login refused: " + sP_FE2CL_GM_REP_PC_ANNOUNCE.szAnnounceMsg);
					cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, this.gameObject,
						"",
						"",
						sP_FE2CL_GM_REP_PC_ANNOUNCE.szAnnounceMsg);
					this.bRegistering = false;
					if (this.loginUI != null)
					{
						this.loginUI.bButtonLogin = false;
					}
					// Unlike the other cases, this reply sets iReturn = 1 on the event it
					// received.
					myEvent.iReturn = 1;
					return;
				}
			}
			else
			{
				sP_LS2CL_REP_LOGIN_SUCC sP_LS2CL_REP_LOGIN_SUCC = csSocketData.GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
				Logger.Log("sP_LS2CL_REP_LOGIN_SUCC Creat_64Bit_Key");
				if (this.loginUI != null)
				{
					this.loginUI.SetNewLoginVisible(false);
				}
				// Only set by Register, so OnRegisterSucceeded runs only for replies to a
				// registration.
				if (this.bRegistering)
				{
					this.bRegistering = false;
					if (this.loginUI != null)
					{
						this.loginUI.OnRegisterSucceeded();
					}
				}
				// Both keys are derived here. For example, iCharCount 0 and iSlotNum 0 pass 1 and
				// 1. FEKey uses logVer from the most recent send method, so a success reply must
				// follow one of them.
				csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(sP_LS2CL_REP_LOGIN_SUCC.uiSvrTime, sP_LS2CL_REP_LOGIN_SUCC.iCharCount + 1, sP_LS2CL_REP_LOGIN_SUCC.iSlotNum + 1);
				csSocketManager.FEKey = csSocketManager.Creat_64Bit_Key(csSocketManager.Get_DefaultKey(), CnLoginMode.logVer, 1);
				// Only KOREA, CN and USA get scene events. Other locales skip to the checker init
				// and tween clear below.
				if (localized.local == eLocal.KOREA || localized.local == eLocal.CN)
				{
					// Accounts that have characters get the selection event. Slot 4 holds whether
					// this was a manual login, and slot 5 holds the warp flag, which is then
					// cleared on both this object and the UI.
					if (sP_LS2CL_REP_LOGIN_SUCC.iCharCount > 0)
					{
						CnEvent.SendEvent(new CnEvent(18, 1));
						CnEvent.SendEvent(new CnEvent(2, 0)
						{
							[0] = 2
						});
						this.szID = sP_LS2CL_REP_LOGIN_SUCC.szID;
						CnEvent cnEvent = new CnEvent(2, 3, 1);
						cnEvent[0] = sP_LS2CL_REP_LOGIN_SUCC;
						cnEvent[1] = sP_LS2CL_REP_LOGIN_SUCC.szID;
						cnEvent[2] = this.iServerSelected;
						cnEvent[3] = this.iServerPortSelected;
						cnEvent[4] = !this.bAutoLogin;
						cnEvent[5] = this.bWarpShard;
						this.bWarpShard = false;
						this.loginUI.bWarpShard = false;
						CnEvent.SendEvent(cnEvent);
					}
					else
					{
						// Accounts with no characters skip selection: the reply goes out as a (2,
						// 4, 1) event, sound options are applied, and a NameCreate ship scene
						// starts with mission 1.
						int shipMission = 1;
						CnEvent.SendEvent(new CnEvent(18, 1));
						this.szID = sP_LS2CL_REP_LOGIN_SUCC.szID;
						CnEvent.SendEvent(new CnEvent(2, 4, 1)
						{
							[0] = 2,
							[1] = sP_LS2CL_REP_LOGIN_SUCC,
							[2] = sP_LS2CL_REP_LOGIN_SUCC.szID,
							[3] = this.iServerSelected,
							[4] = this.iServerPortSelected,
							[5] = !this.bAutoLogin,
							[6] = false
						});
						cnOption.soundOption.Apply();
						CnEvent.SendEvent(new CnEvent(2, 0)
						{
							[0] = 21
						});
						CnEvent.SendEvent(new CnEvent(2, 3, 1)
						{
							[0] = 0L,
							[1] = cnSelnorixShipEventScene.eEventScene.NameCreate,
							[2] = shipMission,
							[3] = null
						});
						CnEvent.SendEvent(new CnEvent(9, 6));
					}
				}
				else if (localized.local == eLocal.USA)
				{
					// These PlayerPrefs keys are read back by ResetIDPW to fill in the saved ID.
					if (this.loginUI.bToggleSave)
					{
						PlayerPrefs.SetInt("IDSaved", 1);
						PlayerPrefs.SetString("UserID", sP_LS2CL_REP_LOGIN_SUCC.szID);
					}
					else
					{
						PlayerPrefs.SetInt("IDSaved", 0);
					}
					// Cleared before the event is built, so slot 4 is always true in this branch.
					this.bAutoLogin = false;
					CnEvent.SendEvent(new CnEvent(18, 1));
					CnEvent.SendEvent(new CnEvent(2, 0)
					{
						[0] = 26
					});
					this.szID = sP_LS2CL_REP_LOGIN_SUCC.szID;
					CnEvent cnEvent2 = new CnEvent(2, 3, 1);
					cnEvent2[0] = sP_LS2CL_REP_LOGIN_SUCC;
					cnEvent2[1] = sP_LS2CL_REP_LOGIN_SUCC.szID;
					cnEvent2[2] = this.iServerSelected;
					cnEvent2[3] = this.iServerPortSelected;
					cnEvent2[4] = !this.bAutoLogin;
					cnEvent2[5] = this.bWarpShard;
					this.bWarpShard = false;
					this.loginUI.bWarpShard = false;
					CnEvent.SendEvent(cnEvent2);
				}
				((SlangChecker)GameObject.FindGameObjectWithTag("GlobalManager").GetComponent("SlangChecker")).Init();
				Cached.CnTweenHandler.ClearTweeningObjects();
			}
		}
	}

	/// <summary>
	/// OK action for error code 3. It asks the server to drop the other session for the ID stored
	/// from the failure reply.
	/// </summary>
	private void DisconnectConnection()
	{
		sP_CL2LS_REQ_PC_EXIT_DUPLICATE sP_CL2LS_REQ_PC_EXIT_DUPLICATE = default(sP_CL2LS_REQ_PC_EXIT_DUPLICATE);
		sP_CL2LS_REQ_PC_EXIT_DUPLICATE.szID = this.szID;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_PC_EXIT_DUPLICATE)), 301989899, sP_CL2LS_REQ_PC_EXIT_DUPLICATE);
		if (this.bWebLogin)
		{
			// Only in web mode: this blocks the calling thread for 1.5 s, then resends the stored
			// cookies.
			Thread.Sleep(1500);
			this.SendLogin(this.TEGid, this.authid);
		}
	}

	private void Help(CnEvent myEvent)
	{
		Application.OpenURL(this.strHelpURL);
	}

	/// <summary>
	/// Setting bRegistering makes a success reply call OnRegisterSucceeded. Clearing bWebLogin
	/// keeps DelayWebLogin from sending the cookie login.
	/// </summary>
	private void Register(CnEvent myEvent)
	{
		this.bAutoLogin = false;
		this.bWebLogin = false;
		this.bRegistering = true;
		string strName = (string)myEvent[0];
		string strPassword = (string)myEvent[1];
		string strEmail = (string)myEvent[2];
		this.SendRegister(strName, strPassword, strEmail);
	}

	private void SendRegister(string strName, string strPassword, string strEmail)
	{
		// Only null and empty values are rejected here. A length rule is reported back by the
		// server as error code 11.
		if (strName == null || strPassword == null || strName.Length == 0 || strPassword.Length == 0)
		{
			this.loginUI.bButtonLogin = false;
			return;
		}
		CnEvent.SendEvent(new CnEvent(3, 0)
		{
			[0] = CnLoginMode.strLoginServerAddress,
			[1] = CnLoginMode.nLoginServerPort
		});
		CnEvent cnEvent = new CnEvent(3, 2);
		sP_CL2LS_REQ_LOGIN sP_CL2LS_REQ_LOGIN = default(sP_CL2LS_REQ_LOGIN);
		sP_CL2LS_REQ_LOGIN.iClientVerA = this.iLoginVerA;
		sP_CL2LS_REQ_LOGIN.iClientVerB = this.iLoginVerB;
		sP_CL2LS_REQ_LOGIN.iClientVerC = this.iLoginVerC;
		CnLoginMode.logVer = this.iLoginVerC;
		sP_CL2LS_REQ_LOGIN.szID = strName;
		sP_CL2LS_REQ_LOGIN.szPassword = strPassword;
		// Type 3 marks registration. Types 1 and 2 are used by SendLogin.
		sP_CL2LS_REQ_LOGIN.iLoginType = 3;
		sP_CL2LS_REQ_LOGIN.iClientVer = 3;
		sP_CL2LS_REQ_LOGIN.iLaunchVer = GlobalManager.iLaunchVersion;
		sP_CL2LS_REQ_LOGIN.szCookie_TEGid = new byte[64];
		sP_CL2LS_REQ_LOGIN.szCookie_authid = new byte[255];
		// The e-mail is carried as UTF-8 in the 64-byte cookie field and capped at 63 bytes, so at
		// least one trailing zero byte stays. For example, a 70-byte address keeps its first 63
		// bytes.
		if (strEmail != null && strEmail.Length > 0)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(strEmail);
			int num = bytes.Length;
			if (num > 63)
			{
				num = 63;
			}
			Array.Copy(bytes, sP_CL2LS_REQ_LOGIN.szCookie_TEGid, num);
		}
		csSocketData csSocketData = new csSocketData();
		csSocketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_LOGIN)), 301989889);
		csSocketData.SetStruct(sP_CL2LS_REQ_LOGIN, 0);
		cnEvent[0] = csSocketData;
		CnEvent.SendEvent(cnEvent);
	}

	private void ManageAccount(CnEvent myEvent)
	{
		Application.OpenURL(this.strManageAccountURL);
	}

	private void Community(CnEvent myEvent)
	{
		Application.OpenURL(this.strForumsURL);
	}

	private void Setup(CnEvent myEvent)
	{
	}

	/// <summary>
	/// Opens the quit page first, then quits.
	/// </summary>
	private void Quit(CnEvent myEvent)
	{
		Application.OpenURL(this.strQuitURL);
		Application.Quit();
	}

	/// <summary>
	/// Re-enables the login UI and clears its button flag, then repeats the event that Start sends.
	/// </summary>
	private void InitLoginMode(CnEvent myEvent)
	{
		this.loginUI.enabled = true;
		this.loginUI.bButtonLogin = false;
		CnEvent.SendEvent(new CnEvent(9, 7));
	}

	/// <summary>
	/// Clears both fields, then restores the saved ID only if a successful USA login stored IDSaved
	/// = 1.
	/// </summary>
	private void ResetIDPW(CnEvent myEvent)
	{
		this.loginUI.textString1 = "";
		this.loginUI.textString2 = "";
		if (PlayerPrefs.GetInt("IDSaved", 0) == 1)
		{
			this.loginUI.bToggleSave = true;
			this.loginUI.textString1 = PlayerPrefs.GetString("UserID", "");
		}
	}

	public void SetTEGid(string tegid)
	{
		this.TEGid = tegid;
	}

	public void SetAuthid(string authID)
	{
		this.authid = authID;
	}

	/// <summary>
	/// A cookie login needs both TEGid and authid to be non-null. Without them, input is unlocked
	/// instead.
	/// </summary>
	public void DoAuth(int param)
	{
		PriteLioLogin component = base.GetComponent(typeof(PriteLioLogin)) as PriteLioLogin;
		this.bWebLoginSend = false;
		if (this.TEGid != null && this.authid != null)
		{
			component.bLogInput = false;
			this.bWebLogin = true;
			// Pushes the input unlock in DelayWebLogin far into the future while the cookie login
			// is pending.
			this.fDelayTime = 65000f;
			// If the bundle is not ready yet, DelayWebLogin sends the login later, because
			// bWebLoginSend was just cleared.
			if (AssetLoader.IsReadyFor(AssetLoader.Mode.PhysicalBundle))
			{
				this.SendLogin(this.TEGid, this.authid);
				return;
			}
		}
		else
		{
			component.bLogInput = true;
			// param has no effect, since NotCookie ignores it.
			this.NotCookie(param);
		}
	}

	public void NotCookie(int param)
	{
		(base.GetComponent(typeof(PriteLioLogin)) as PriteLioLogin).bLogInput = true;
	}

	/// <summary>
	/// Index 0 picks one address, while 1 and 2 pick the same other address. Any other index leaves
	/// the address unchanged. The port is never changed here.
	/// </summary>
	public void SelectLogServer(int iServer)
	{
		if (iServer == 0)
		{
			CnLoginMode.strLoginServerAddress = "192.168.2.155";
			return;
		}
		if (iServer == 1)
		{
			CnLoginMode.strLoginServerAddress = "192.168.2.160";
			return;
		}
		if (iServer != 2)
		{
			return;
		}
		CnLoginMode.strLoginServerAddress = "192.168.2.160";
	}

	/// <summary>
	/// Works like AutoLogin, but sets the warp flag so that slot 5 of the success event carries
	/// true.
	/// </summary>
	private void ReceiveWarpShard(CnEvent myevent)
	{
		this.bWarpShard = true;
		this.loginUI.bWarpShard = this.bWarpShard;
		this.bAutoLogin = true;
		if (!this.bWebLogin)
		{
			this.SendLogin(this.loginUI.textString1, this.loginUI.textString2);
			return;
		}
		this.DoAuth(0);
	}

	/// <summary>
	/// Once the bundle mode is ready, avatar setup is attempted every frame. Exceptions are logged,
	/// so the frame loop keeps running.
	/// </summary>
	private void LateUpdate()
	{
		if (AssetLoader.IsReadyFor(AssetLoader.Mode.PhysicalBundle))
		{
			try
			{
				AvatarAnimationChanger.SetupAvatars();
			}
			catch (Exception ex)
			{
				Logger.LogError("SetupAvatars err: " + ex);
			}
		}
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	public enum FuncType
	{
		Login,
		ReceivePacket,
		Help,
		Register,
		ManageAccount,
		Community,
		Setup,
		Quit,
		InitLoginMode,
		AutoLogin,
		GetSelectedServer,
		SetSelectedServer,
		ResetIDPW,
		WarpShard,
		Max
	}

	/// <summary>
	/// Indexed by FuncType and filled in Awake. ReceiveEvent reads from it.
	/// </summary>
	private CnLoginMode.ManagerFunc[] arrayCallFunc = new CnLoginMode.ManagerFunc[14];

	private PriteLioLogin loginUI;

	private PriteLioServerSelection serverselect;

	private int iServerSelected;

	private int iServerPortSelected;

	/// <summary>
	/// Written by each send method from iLoginVerC and read when the success reply derives FEKey.
	/// </summary>
	public static int logVer;

	public bool bAutoLogin;

	public bool bWebLogin;

	/// <summary>
	/// Set only by Register and cleared by Login and by any failure or announcement reply.
	/// </summary>
	private bool bRegistering;

	private bool bWebLoginSend;

	/// <summary>
	/// Countdown in seconds, used by DelayWebLogin to decide when to unlock input.
	/// </summary>
	private float fDelayTime;

	/// <summary>
	/// Set by ReceiveWarpShard and cleared once a success event has carried it.
	/// </summary>
	private bool bWarpShard;

	/// <summary>
	/// Stored by SetTEGid and SetAuthid, and sent by DoAuth, DelayWebLogin and
	/// DisconnectConnection.
	/// </summary>
	private string TEGid;

	private string authid;

	/// <summary>
	/// Filled by SetRankUrl on web player builds only.
	/// </summary>
	public static string rankUrl = "";

	private string info;

	private string url;

	/// <summary>
	/// Taken from the last failure or success reply, and sent by DisconnectConnection.
	/// </summary>
	private string szID;
}
