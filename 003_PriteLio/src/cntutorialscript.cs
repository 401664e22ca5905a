/*
 * Runs a scripted in-game tutorial on top of the main game. InitTutorial builds a local player
 * from the selected avatar, and the InitStartChapter coroutine then sets up audio, NPCs and the
 * first chapter. After that, Update calls the current chapter delegate each frame unless a delay,
 * popup, loading or event scene puts the script in background mode. Static helpers let other code
 * ask whether input is locked and filter movement while the tutorial runs. ExitTutorial saves the
 * tutorial flag and asks for character select, and ReceivePacket follows the replies through shard
 * select and front-server entry until the avatar scene loads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class cntutorialscript : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so static helpers can reach the live instance; IsSceneEvent dereferences it, so
	/// it must be assigned before that is called during a tutorial.
	/// </summary>
	public static cntutorialscript ms_Script = null;

	/// <summary>
	/// Chooses the intro-movie path in InitTutorial and Update instead of the scripted chapters.
	/// </summary>
	readonly bool bMovieTutorial = false;

	
	public GUISkin pTextSkin;

	public Texture pBlackTex;
	
	/// <summary>
	/// Value of bEventScene at the last transition check in Update, so the visibility switch runs
	/// once per change rather than every frame.
	/// </summary>
	private bool bOldEventScene;
	private eSceneNumber CurSceneNumber;

	/// <summary>
	/// While set, Update writes the whole seconds elapsed since fStartTime into pFlag[iTimerFlag]
	/// each frame; for example 12.7 seconds stores 12.
	/// </summary>
	private bool bTimer;
	private float fStartTime;
	private int iTimerFlag;

	/// <summary>
	/// Together these hold the script in background mode: Update clears bDelay once Time.time
	/// passes fDelayTimer, or on any key press when bCancleKey is set.
	/// </summary>
	private bool bDelay;
	private bool bCancleKey;
	private float fDelayTimer;
	
	private string	VOSubTitle;
	/// <summary>
	/// Update calls VOSubtitleOff whenever Time.time minus this start exceeds SubTitleMaxTime.
	/// </summary>
	private float	VOSubTitleStartTime;
	private float	SubTitleMaxTime;
	private string	VOName;
	private string	VODialog;
	
	private Transform CameraTarget;
	private float fCameraDist;
	private Vector3 kCTargetPosition;
	private Quaternion kCTargetRotation;

	private float fSubTitleAlpha;
	private cnPlayerCamera	PlayerCamera;

	/// <summary>
	/// Child of the main camera created in Awake; Update clears its clip and decrements the sound
	/// count once playback stops.
	/// </summary>
	private GameObject pSoundObject;

	GameObject myuser;
	Vector3 kPosition;
	Quaternion kRotation;
	
	PriteLioChat		pGUIChat;
	priteLioNanocom	pGUINanocom;
	cnNanoWheel		pNanoWheel;
	PriteLioMonster_info	pMobInfo;
	PriteLioCharacter_info	pCharInfo;
	PriteLioNano_info	pNanoInfo;


	// For Nano Mission mark
	cnMissionJournal journal;


	//--------------------BGM---------------------
	AudioSource			AmbientAudio;
	AudioSource			MusicAudio;
	/// <summary>
	/// Current chapter delegate, called from Update on every frame the tutorial is not in
	/// background mode.
	/// </summary>
	ScriptFunc scriptmain;

	//----------- Movie ----------------------
	public bool bPlayMovie = false;
	cnMoviePlayer Player = null;
	cnAvatarAnimation userani;

	
	/// <summary>
	/// Character UID taken from slot 1 of the InitTutorial event and reused in the save-tutorial
	/// and character-select packets.
	/// </summary>
	long iUniqueID;

	/// <summary>
	/// Stays false until InitStartChapter finishes, so Update does nothing while the tutorial scene
	/// is still being built.
	/// </summary>
	bool bInit = false;

	/// <summary>
	/// Holds the visibility to restore: Update saves the current value here when an event scene
	/// starts and forces full visibility, then restores it when the scene ends; ExitTutorial
	/// restores it too.
	/// </summary>
	float cameraCull;

	cnMainGame maingame;

	GameObject pNewNano;
	Transform Dome = null;

	bool bCharInfo;
	bool bMobInfo;
	bool bNanoWheel;
	bool bNanoCom;
	bool bChat;
	bool bNanoInfo;

	bool CinematicScreenFalg;
	bool bFadeIn;
	float fFadeAlpha;
	float fScreenAlpha;

	GameObject LoopSnd_1;
	GameObject LoopSnd_2;

	bool bForawrd;
	Vector3 TempPosition;
	Vector3 kNewStartPosition;
	Vector3 kNewTargetPosition;
	Vector3 kViewTarget;
	bool bPanScene;
	float fPanStartTime;

	/// <summary>
	/// True only during the tutorial, and then when either the given lock is set or the script is
	/// in background mode, so background mode acts as every lock at once.
	/// </summary>
	public static bool IsLock(eLock elock) { return (bInputLock[(int)elock] || bBackground) && bTutorial; }
	public static bool IsEvent() { return bTutorial && bEventScene; }
	/// <summary>
	/// Reads CurSceneNumber through ms_Script and treats scene zero as no scene event.
	/// </summary>
	public static bool IsSceneEvent() { return bTutorial && bEventScene && (int)ms_Script.CurSceneNumber != 0; }

	/// <summary>
	/// Example: with Front locked, a move of (0.5, 0, 1) becomes (0.5, 0, 0); backward input is
	/// kept unless Back is also locked, and Turn clears x whatever its sign. Background mode zeroes
	/// the whole vector.
	/// </summary>
	public static void FilterInput(ref Vector3 KeyMove)
	{
		if (bTutorial == false) return;
		if (bBackground)
			KeyMove = Vector3.zero;
		else
		{
			if(bInputLock[(int)eLock.Front] && KeyMove.z > 0) KeyMove.z = 0;
			if(bInputLock[(int)eLock.Back] && KeyMove.z < 0) KeyMove.z = 0;

			if(bInputLock[(int)eLock.Turn]) KeyMove.x = 0;
		}
	}

	/// <summary>
	/// Saves one snapshot of the locks; a second push overwrites the first, so pushes and pops must
	/// be paired one at a time without nesting.
	/// </summary>
	public static void PushInputFilter()
	{
		for (int i = 0; i < (int)eLock.Max; ++i) bInputLockTemp[i] = bInputLock[i];
	}
	public static void PopInputFilter()
	{
		for (int i = 0; i < (int)eLock.Max; ++i) bInputLock[i] = bInputLockTemp[i];
	}

	/// <summary>
	/// Caches the UI components the script toggles and the main camera's player camera; a failure
	/// getting the camera is logged and PlayerCamera stays null.
	/// </summary>
	void Start()
	{
		pGUIChat		= FindObjectOfType(typeof(PriteLioChat)) as PriteLioChat;
		pGUINanocom		= FindObjectOfType(typeof(priteLioNanocom)) as priteLioNanocom;
		pNanoWheel		= FindObjectOfType(typeof(cnNanoWheel)) as cnNanoWheel;
		pMobInfo		= FindObjectOfType(typeof(PriteLioMonster_info)) as PriteLioMonster_info;
		pCharInfo		= FindObjectOfType(typeof(PriteLioCharacter_info)) as PriteLioCharacter_info;
		pNanoInfo		= FindObjectOfType(typeof(PriteLioNano_info)) as PriteLioNano_info;

		journal			= FindObjectOfType(typeof(cnMissionJournal)) as cnMissionJournal;
		try
		{
			Cached.MainCamera = Camera.main;	// OnEnable에서 Singletonize를 시도한다.
			PlayerCamera = Cached.MainCamera.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
		}
		catch (Exception e)
		{
			Logger.LogError("cntutorial Camera assign err: " + e);
		}
	}

	/// <summary>
	/// Runs as a coroutine so the fade-out, load and fade-in spread over frames without blocking
	/// Update.
	/// </summary>
	void PlayBGM(string name, bool bLoop)
	{
		StartCoroutine( FadeInNewAudio(MusicAudio, name, bLoop) );
	}

	void PlayAmbient(string name)
	{
		StartCoroutine( FadeInNewAudio(AmbientAudio, name, true) );
	}

	/// <summary>
	/// Does nothing when the requested clip name is already loaded. A name containing "none" fades
	/// the current clip out and clears it; any other name loads the clip, fades the old one out,
	/// swaps and fades the new one in. Each fade is ten steps of 0.1 with 0.05 s waits, about half
	/// a second; with a music volume of 0.8 the volume goes 0.72, 0.64 and so on.
	/// </summary>
	IEnumerator FadeInNewAudio(AudioSource audioSource, string songName, bool bLoop)
	{
		if (audioSource && audioSource.clip != null && audioSource.clip.name == songName)
		{
			yield break;
		}

		// The base volume comes from the sound options for the two known sources and is 1.0 for
		// any other source; the fade steps scale this base.
		float fInitialVol = 1.0f;
		if(audioSource == MusicAudio)		fInitialVol = cnOption.soundOption.GetMusicVolume();
		if(audioSource == AmbientAudio)		fInitialVol = cnOption.soundOption.GetAmbientVolume();

		float vol = 1.0f;
		if (songName.Contains("none"))
		{
			if (audioSource.clip != null && audioSource.isPlaying)
			{
				for (int i=0; i<10; i++)
				{
					vol -= 0.1f;
					audioSource.volume = fInitialVol * vol;
					yield return new WaitForSeconds(0.05f);
				}

				audioSource.Stop();
				audioSource.clip = null;
			}
		}
		else
		{

			// 우선 이전 곡으로 사라진다.
			AudioClip clip = audioSource.clip;

			// 플레이 할 곡을 로딩한다.
			AssetLoader.ResultHolder result = new AssetLoader.ResultHolder();
			
			// Yields until the asset loader fills result; the clip is looked up under the "Tut
			// Sound/" folder with ".mp3" appended to the name.
			yield return AssetLoader.RequestLoad("Tut Sound/"+songName+".mp3", typeof(AudioClip), result);


	
			if(result.result==null)			
				Debug.LogError("Failed Loading music");


			clip = result.result as AudioClip;

			if (clip == null) yield return 0;
			
			// fade out
			for (int i=0; i<10; i++)
			{
				vol -= 0.1f;
				audioSource.volume = fInitialVol * vol;
				yield return new WaitForSeconds(0.05f);
			}
			
			// After ten steps vol is only near zero because of float rounding, so volume is forced
			// to zero before stopping.
			audioSource.volume = 0.0f;
			audioSource.Stop();
			audioSource.clip = clip;

			if (clip)
			{
				audioSource.loop = bLoop;
				audioSource.Play();

				// fade in
				for (int i=0; i<10; i++)
				{
					vol += 0.1f;
					audioSource.volume = fInitialVol * vol;
					yield return new WaitForSeconds(0.05f);
				}
			}

			// Fade-in leaves vol near 1.0 but not exact; this sets the volume exactly to the
			// option value.
			audioSource.volume = fInitialVol;


			clip = null;
			result = null;
		}

		// Reads the option volumes again so a volume change made during the fade is applied at the
		// end.
		if (audioSource == MusicAudio) fInitialVol = cnOption.soundOption.GetMusicVolume();
		if (audioSource == AmbientAudio) fInitialVol = cnOption.soundOption.GetAmbientVolume();
		audioSource.volume = fInitialVol;
		
	}

	/// <summary>
	/// Registers the chapter delegates in arrayFunc by eMainFlag index and makes Chapter_02 the
	/// starting chapter.
	/// </summary>
	void Awake()
	{
		cntutorialscript.ms_Script = this;

		arrayFunc[(int)eMainFlag.Chapter02] = new ScriptFunc(Chapter_02);
		arrayFunc[(int)eMainFlag.Chapter03] = new ScriptFunc(Chapter_03);
		arrayFunc[(int)eMainFlag.Chapter04] = new ScriptFunc(Chapter_04);
		arrayFunc[(int)eMainFlag.Chapter05] = new ScriptFunc(Chapter_05);
		arrayFunc[(int)eMainFlag.Chapter06] = new ScriptFunc(Chapter_06);
		arrayFunc[(int)eMainFlag.Chapter07] = new ScriptFunc(Chapter_07);
		scriptmain = arrayFunc[(int)eMainFlag.Chapter02];

		// One-shot sound source that follows the camera; Update releases its clip when it
		// finishes.
		pSoundObject = new GameObject();
		pSoundObject.AddComponent("AudioSource");
		pSoundObject.transform.parent = Camera.main.transform;
	}

	// Update is called once per frame
	void Update () 
	{
		// Runs before the tutorial check, so a sound still playing when the tutorial ends is still
		// released.
		if (pSoundObject && pSoundObject.audio && pSoundObject.audio.clip != null)
		{
			if (!pSoundObject.audio.isPlaying)
			{
				pSoundObject.audio.clip = null;
				SoundUtil.DecSndCount(pSoundObject);
			}
		}

		// Disables the component as soon as bTutorial is false; while disabled, Unity no longer
		// calls Update.
		enabled = bTutorial;
		if (bTutorial == false || bInit == false) return;

		// Any key or the end of the movie removes the player object and leaves the tutorial the
		// same way; the return keeps the scripted chapters from running during the movie.
		if (bPlayMovie)
		{
			if (Input.anyKeyDown)
			{
				bPlayMovie = false;
				Destroy(Player.gameObject);
				ExitTutorial();
			}
			if (Player.IsDone())
			{
				bPlayMovie = false;
				Destroy(Player.gameObject);
				ExitTutorial();
			}
			return;
		}
		
		if (bMovieTutorial)
		{
			// 영상재생의 경우
			if (Player == null || bPlayMovie == false) ExitTutorial();
			return;
		}

		if (myuser == null) myuser = GameObject.FindGameObjectWithTag("Player");

		if (Time.time - VOSubTitleStartTime > SubTitleMaxTime)	VOSubtitleOff();

		// Background mode covers a running delay, a system popup, assets not ready for play, or an
		// event scene; in it the chapter delegate is not called and IsLock reports every lock as
		// set.
		if ( bDelay || cnSystemMessageManager.IsSysPopUp() || (DongLoader.IsReadyForPlay() == false) || bEventScene)
		{
			// 딜레이 시간이 지나면 리턴할수 있게 한다.
			if(fDelayTimer < Time.time) bDelay = false;
			bBackground = true;

			if (bCancleKey && Input.anyKeyDown) bDelay = false;
			SkipEventScene();
		}
		else
		{
			bBackground = false;
			if (scriptmain != null) scriptmain();
		}


		// Menu keys are read only in foreground frames. The back key opens message box 47 with the
		// method name ExitTutorial, and the Nano key toggles the Nano menu when chat is closed and
		// the Menu lock is off.
		if (!bBackground && !bDelay && !cnSystemMessageManager.IsSysPopUp() && DongLoader.IsReadyForPlay())
		{
			// ESC 버튼을 누르면 튜토리얼을 'skip'할 수 있다.
			if ( ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UIBACK) 
				&& cnSystemMessageManager.IsSysPopUp() == false 
				&& GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame) == true )
			{

				cnSystemMessageManager.SendSystemMessageBox(gameObject, 47, "ExitTutorial", "");
			}
			if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.NanoSystem) && !pGUIChat.enabled && !IsLock(eLock.Menu) && GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame))
			{
				if (pGUINanocom.bViewMenu == false)
				{
					this.SendMessage("ShowNanoMenu", true);
				}
				else
				{
					this.SendMessage("ShowNanoMenu", false);
				}
			}
		}

		if(bTimer)
		{
			float endT = Time.time;
			int vT = (int)(endT - fStartTime);
			pFlag[iTimerFlag] = vT;
		}
		// Entering an event scene stores the current visibility in cameraCull and forces full
		// visibility; leaving one restores it.
		if(bEventScene && bEventScene != bOldEventScene)
		{
			cameraCull = cnOption.graphicOption.fVisibility;
			cnOption.graphicOption.fVisibility = 1.0f;
			cnOption.graphicOption.Apply();
			Logger.Log("bEventScene == true and bEventScene != bOldEventScene");
			bOldEventScene = bEventScene;
			NpcIconMode.Instance().EndModeForEventScene ();
		}
		if(!bEventScene && bEventScene != bOldEventScene)
		{
			cnOption.graphicOption.fVisibility = cameraCull;
			cnOption.graphicOption.Apply();
			Logger.Log("bEventScene == false and bEventScene != bOldEventScene");
			bOldEventScene = bEventScene;
		}
	}
	/// <summary>
	/// Tears down the tutorial objects, audio and coroutines, then starts the login-server chain:
	/// it saves tutorial flag 1 for iUniqueID and requests character select, and ReceivePacket
	/// continues from the reply. myuser must be set, since its avatar status is read here.
	/// </summary>
	void ExitTutorial()
	{
		cnSystemMessageManager.SetFocusOUt( true );

		if(Dome)
			Destroy(Dome);

		if(pNewNano)
			Destroy(pNewNano);

		// Also stops InitStartChapter and any audio fade still running, so they cannot touch the
		// sources after they are stopped.
		StopAllCoroutines();

		if (AmbientAudio && AmbientAudio.clip != null && AmbientAudio.isPlaying)
		{
			AmbientAudio.Stop();
		}
		if (MusicAudio && MusicAudio.clip != null && MusicAudio.isPlaying)
		{
			MusicAudio.Stop();
		}

		cnOwnAvatarStatus Equip = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		Equip.bInsMap = false;

		// 튜토리얼 종료플래그 // 스폰 준비를 위해 캐릭터를 날려두고 다시 생성하는 느낌.
		// 또한 카메라에서도 날리도록 메세지를 줌.
		bBackground = true;

		// Undoes the two events InitTutorial sends with true: the lock-screen event here and the
		// VServerFlag connect event below, both now with false.
		CnEvent myEvent = new CnEvent((int)eCnEventKind.LockScreen, (int)eLockScreen.THIRDPLAYERDELINFO);
		myEvent[(int)eLockScreenArg.BOOL] = false;
		CnEvent.SendEvent(myEvent);

		CnEvent.SendEvent(new CnEvent(GameSystem.CONNECT_EVENT, (int)cnNetworkManager.FuncType.VServerFlag) { [0] = false });
		sP_CL2LS_REQ_SAVE_CHAR_TUTOR ToLoginServerSave = new sP_CL2LS_REQ_SAVE_CHAR_TUTOR();
		ToLoginServerSave.iPC_UID			= iUniqueID;
		ToLoginServerSave.iTutorialFlag		= 1;
		// Packet size comes from Marshal.SizeOf on the struct type, so the struct layout decides
		// the byte count sent.
		CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2LS_REQ_SAVE_CHAR_TUTOR)), (int)TutorialPacketType.CL2LS_REQ_SAVE_CHAR_TUTOR, ToLoginServerSave);

		sP_CL2LS_REQ_CHAR_SELECT ToLoginServerPacket = new sP_CL2LS_REQ_CHAR_SELECT();
		ToLoginServerPacket.iPC_UID = iUniqueID;

		CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHAR_SELECT)), (int)TutorialPacketType.CL2LS_REQ_CHAR_SELECT, ToLoginServerPacket);

		CnEvent.SendEvent(new CnEvent((int)eCnEventKind.TimerAyncDismiss, (int)eTimerAyncDismiss.AYCN_PAUSEFREEZONE));

		// Restores visibility in case the tutorial ends inside an event scene.
		cnOption.graphicOption.fVisibility = cameraCull;
		cnOption.graphicOption.Apply();
	}

	/// <summary>
	/// Handles the three replies in order. Character-select success sends a shard select.
	/// Shard-select success stores the enter key and sends the front-server enter request. Enter
	/// success ends the tutorial and loads the avatar scene. Other packet types are ignored.
	/// </summary>
	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData rPacket = (csSocketData)myEvent[0];
		uint iType = rPacket.GetPacketType();
		if (iType == (uint)TutorialPacketType.P_LS2CL_REP_CHAR_SELECT_SUCC)
		{
			// The shard number is whatever the retrieve event holds after dispatch, starting from
			// the value written before it (1 for Korean, 26 for English); other locales send 0.
			// The cast to sbyte keeps values up to 127.
			int iSelect = 0;
			if(localized.local == eLocal.KOREAN)
			{
				CnEvent selectType = new CnEvent((int)eCnEventKind.Get, (int)eGenEvent.RETRIEVE_VARIABLE, (int)eRetrieveVar.SHARD_TYPE);
				selectType[0] = 1;
				CnEvent.SendEvent(selectType);
				iSelect = (int)selectType[0];
			}
			else if (localized.local == eLocal.ENGLISH)
			{
				CnEvent selectShardType = new CnEvent((int)eCnEventKind.Get, (int)eGenEvent.RETRIEVE_VARIABLE, (int)eRetrieveVar.SHARD_EN_TYPE);
				selectShardType[0] = 26;
				CnEvent.SendEvent(selectShardType);
				iSelect = (int)selectShardType[0];
			}
			Logger.Log("P_LS2CL_REP_CHAR_SELECT_SUCC");
			sP_CL2LS_REQ_SHARD_SELECT ToLoginServerPacket = new sP_CL2LS_REQ_SHARD_SELECT();
			ToLoginServerPacket.ShardNum = (sbyte)iSelect;
			CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2LS_REQ_SHARD_SELECT)), (int)TutorialPacketType.CL2LS_REQ_SHARD_SELECT, ToLoginServerPacket);
		}
		else if (iType == (uint)TutorialPacketType.P_LS2CL_REP_SHARD_SELECT_SUCC)
		{
			Logger.Log("sP_LS2CL_REP_SHARD_SELECT_SUCC");
			sP_LS2CL_REP_SHARD_SELECT_SUCC recv = rPacket.GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>(0);

			long iEnterKey = recv.iEnterSerialKey;

			CnEvent setSerial = new CnEvent((int)eCnEventKind.Set, (int)eGenEvent.SET_VARIABLE, (int)eSetVar.SERIAL_KEY);
			setSerial[(int)eSetVarArg.LONG] = iEnterKey;
			CnEvent.SendEvent(setSerial);

			CnEvent serverIndexType = new CnEvent(2, 11);
			CnEvent.SendEvent(serverIndexType);
			int port = (int)serverIndexType[0];

			// serverinfo
			CnEvent ServerInfo = new CnEvent(3, 0);
			// The IP bytes are decoded with the platform default encoding. The port is the reply's
			// port plus the value read from the previous event; for example, port 23000 plus 1
			// gives 23001.
			ServerInfo[(int)eSetServerArg.STR] = System.Text.Encoding.Default.GetString(recv.g_FE_ServerIP);
			ServerInfo[(int)eSetServerArg.INT] = recv.g_FE_ServerPort + port;
			CnEvent.SendEvent(ServerInfo);


			// Send Packet to Front-Server
			if (ServerInfo.iReturn == 0)
			{
				CnEvent getID = new CnEvent(2, 9);
				CnEvent.SendEvent(getID);
				string id = (string)getID[0];

				sP_CL2FE_REQ_PC_ENTER ToFrontServerPacket = new sP_CL2FE_REQ_PC_ENTER();
				ToFrontServerPacket.szID = id;
				ToFrontServerPacket.iEnterSerialKey = iEnterKey;
				CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ENTER)),(int)TutorialPacketType.CL2FE_REQ_PC_ENTER, ToFrontServerPacket);
			}
			// Marks the incoming event with 1 only for this reply type.
			myEvent.iReturn = 1;
		}
		else if (iType == (uint)TutorialPacketType.FE2CL_REP_PC_ENTER_SUCC)
		{
				cnSystemMessageManager.SetFocusOUt( false );

			VoiceOff();

			CnEvent.SendEvent(new CnEvent((int)eCnEventKind.MainGameForcedQuit, 3));	// Quit summon ws_Shop
			CnEvent.SendEvent(new CnEvent((int)eCnEventKind.AvatarLogicUnLock, 3));		
			CnEvent.SendEvent(new CnEvent((int)eCnEventKind.PortalLogicUnLock, 3));
			CnEvent.SendEvent(new CnEvent((int)eCnEventKind.OwnAvatarForcedQuit, 3));

			Logger.Log("P_FE2CL_REP_PC_ENTER_SUCC");
			CnEvent.SendEvent(new CnEvent((int)eCnEventKind.Game_Close_Process, 3));

			sP_FE2CL_REP_PC_ENTER_SUCC LoginRecvData = rPacket.GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);

			// 카메라 세팅을 되돌린다.
			PlayerCamera.pCustomControll = null;
			// Clearing bTutorial makes Update disable the component on its next frame and makes
			// the static lock checks return false.
			bTutorial = false;

			// Passes the front server's enter data on so the avatar scene is loaded with it.
			CnEvent loadScene = new CnEvent((int)eCnEventKind.Set, (int)eGenEvent.LOAD_SCENE_AVATAR, (int)eLoadScene.AVATAR_OPEN);
			loadScene[0] = LoginRecvData;
			CnEvent.SendEvent(loadScene);
		}
	}

	// SHIP에서 튜토리얼로 갈 때에 불린다.
	public void InitTutorial(CnEvent myEvent)
	{
		ClearEffect();

		maingame = GetComponent(typeof(cnMainGame)) as cnMainGame;
		
		cameraCull = cnOption.graphicOption.cameraCull;

		// Keeps Update idle until InitStartChapter sets it true.
		bInit = false;
		
		if (bMovieTutorial)
		{
			bTutorial = true;
			Player = cnMoviePlayer.Play("intro.ogv");
			if (Player != null)
			{
				bPlayMovie = true;
				bBackground = true;
			}
			
			iUniqueID = (long)myEvent[1];
		}
		else
		{
			/****************************************************************
            * 주요 캐릭터 객체를 얻고,
            * 플레이어 세팅값들을 초기화 한다.
            * 주의 : 캐릭터 값에 밑의 바이너리 정보가 일치하여야 패킷 전송 등에 문제가 없다.
            ****************************************************************/
			GameObject kObject = (GameObject)myEvent[0];
			// Slot 0 carries the selected avatar object and slot 1 its UID.
			iUniqueID = (long)myEvent[1];
			cnAvatarStatus status = (cnAvatarStatus)kObject.GetComponent(typeof(cnAvatarStatus));

			bTutorial = true;
			CnEvent.SendEvent(new CnEvent(GameSystem.CONNECT_EVENT, (int)cnNetworkManager.FuncType.VServerFlag) { [0] = true });
			
			CnEvent initEvent = new CnEvent((int)eCnEventKind.LockScreen, (int)eLockScreen.THIRDPLAYERDELINFO);
			initEvent[(int)eLockScreenArg.BOOL] = true;
			CnEvent.SendEvent(initEvent);
			// Requests the growth entry for class 1, gender 1, level 1 and uses its max HP as the
			// starting HP.
			initEvent = new CnEvent((int)eCnEventKind.STAT, (int)eStatEvent.GET_GROWTH);
			initEvent[(int)eStatEventArg.GETGROWTH_CLASS] = 1;
			initEvent[(int)eStatEventArg.GETGROWTH_GENDER] = 1;
			initEvent[(int)eStatEventArg.GETGROWTH_LEVEL] = 1;
			CnEvent.SendEvent(initEvent);
			AvatarGrowElement GrowthTable = (AvatarGrowElement)initEvent[(int)eStatEventArg.RETURN_1];

			// Builds the enter data locally in the same structure the front server replies with,
			// then feeds it to ReceiveCreatePlayer to spawn the player.
			sP_FE2CL_REP_PC_ENTER_SUCC LoadData = new sP_FE2CL_REP_PC_ENTER_SUCC();
			LoadData.iID = 1;
			LoadData.uiSvrTime = 0;
			LoadData.PCLoadData2CL.iHP = GrowthTable.m_iMaxHP;
			LoadData.PCLoadData2CL.iCandy = 0;
			LoadData.PCLoadData2CL.iBatteryN = 0;
			LoadData.PCLoadData2CL.iBatteryW = 0;
			LoadData.PCLoadData2CL.iLevel = 1;
			LoadData.PCLoadData2CL.iAngle = iStartAngle;
			// Positions are stored as hundredths with Y and Z swapped: iY takes StartPos.z and iZ
			// takes StartPos.y. For StartPos (7.5, 2.5, 29.75) this gives iX 750, iY 2975 and iZ
			// 250.
			LoadData.PCLoadData2CL.iX = Mathf.FloorToInt( StartPos.x * 100f );
			LoadData.PCLoadData2CL.iY = Mathf.FloorToInt( StartPos.z * 100f );
			LoadData.PCLoadData2CL.iZ = Mathf.FloorToInt( StartPos.y * 100f );

			LoadData.PCLoadData2CL.PCStyle.iPC_UID = (long)myEvent[1];
			LoadData.PCLoadData2CL.PCStyle.iBody = (sbyte)status.iShapeType;
			LoadData.PCLoadData2CL.PCStyle.iHeight = (sbyte)status.iHeightType;
			LoadData.PCLoadData2CL.PCStyle.iEyeColor = status.iEyeColor;
			LoadData.PCLoadData2CL.PCStyle.iFaceStyle = (sbyte)(status.iSkinFaceStyle);
			LoadData.PCLoadData2CL.PCStyle.iGender = (sbyte)(status.iGender);
			LoadData.PCLoadData2CL.PCStyle.iHairColor = status.iHairColor;
			LoadData.PCLoadData2CL.PCStyle.iHairStyle = (sbyte)(status.iHairStyle);
			LoadData.PCLoadData2CL.PCStyle.iSkinColor = (sbyte)(status.iSkinColor);

			LoadData.PCLoadData2CL.PCStyle.szFirstName = status.szFirstName;
			LoadData.PCLoadData2CL.PCStyle.szLastName = status.szLastName;
			LoadData.PCLoadData2CL.PCStyle.iNameCheck = 1;

			LoadData.PCLoadData2CL.iActiveNanoSlotNum = -1;	// No Active Nano
			LoadData.PCLoadData2CL.iFatigue_Level = 1;
			LoadData.PCLoadData2CL.iMentor = 5;

			// The class is copied only when localized.weapon is ON; otherwise iClass keeps its
			// default.
			if (localized.weapon == eJobMatchedWeapon.ON)
			{
				LoadData.PCLoadData2CL.PCStyle.iClass = status.iClass;
			}

			// Only the first eight equip slots are filled below; the remaining entries of each
			// array keep default values.
			LoadData.PCLoadData2CL.aEquip = new sItemBase[12];
			LoadData.PCLoadData2CL.aNanoBank = new sNano[42];
			LoadData.PCLoadData2CL.aNanoSlots = new Int16[3];
			LoadData.PCLoadData2CL.aInven = new sItemBase[50];
			LoadData.PCLoadData2CL.aQInven = new sItemBase[50];
			LoadData.PCLoadData2CL.aQuestFlag = new long[32];
			LoadData.PCLoadData2CL.aRunningQuest = new sRunningQuest[9];
			LoadData.PCLoadData2CL.aWyvernLocationFlag = new long[2];

			// i % 8 equals i here since i stays below 8, so each slot's type equals its index.
			for (uint i = 0; i < 8; ++i)
			{
				Logger.Log("csDefines.SIZEOF_EQUIP_SLOT " + i);
				LoadData.PCLoadData2CL.aEquip[i].iType = (short)(i % 8);
				LoadData.PCLoadData2CL.aEquip[i].iID = (short)(status.iEquipSlot[i]);
			}

			bDelay = false;
			bCancleKey = false;

			bTimer = false;


			CnEvent bEvent = new CnEvent();
			bEvent[0] = LoadData;
			// SendMessage runs synchronously, so the Player-tagged object can be found on the next
			// line.
			SendMessage("ReceiveCreatePlayer", bEvent);

			myuser = GameObject.FindGameObjectWithTag("Player");

			userani = myuser.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

			// Setup continues over frames in InitStartChapter, which sets bInit when done.
			StartCoroutine("InitStartChapter");
						
			AssetLoader.bLoadBGM = true;
		}

		// Set on both the movie and the scripted path.
		AssetLoader.ms_LoadFreezone = true;
	}

	IEnumerator InitStartChapter()
	{
		// 한프레임 이상 기다려 준다.
		if (AssetLoader.UseWWW())
		{
			while (AssetLoader.IsWWWLoaded("Tutorial.resourceFile") == false) yield return 0;
			while (AssetLoader.IsWWWLoaded("NpcTexture.resourceFile") == false) yield return 0;
		}

		cnMainGame maingame = GetComponent(typeof(cnMainGame)) as cnMainGame;
		if (maingame)
			maingame.HUD.SendMessage("ForceSetViewMenu", false);

		GameObject rObject_2 = new GameObject();
		AmbientAudio = rObject_2.AddComponent("AudioSource") as AudioSource;
		AmbientAudio.loop = true;
		GameObject rObject_3 = new GameObject();
		MusicAudio = rObject_3.AddComponent("AudioSource") as AudioSource;
		MusicAudio.loop = true;
		ClearFlag();	// 각종 체크 플랙을 0로 클리어 한다.
		ClearVar();		// 전역 변수등을 클리어
		
		bDontKill = false;
		bMyPointEvent = false; // 우리편 포지션 기다려 지는 함수
		bWayPointEvent = false;

		pNewNano = new GameObject("newNano");
		pNewNano.AddComponent(typeof(EventNanoAnimation));
		pNewNano.AddComponent(typeof(EventNanoController));
		sNanoInfo newNanoInfo = new sNanoInfo();
		newNanoInfo.iNanoID = 1;
		(pNewNano.GetComponent(typeof(EventNanoController)) as EventNanoController).SetType(newNanoInfo);
		pNewNano.transform.position = new Vector3(-1000, 0, -3000);

		Transform DomePrefab = (Transform)AssetLoader.Load("Mob/etc_domeglass_04.kfm", typeof(Transform), true, false, true);

		if (DomePrefab)
		{
			Dome = (Transform)Transform.Instantiate(DomePrefab, new Vector3(-1000, 0, -3000), Quaternion.Euler(0, 0, 0));
		}

		
		TextureList.Clear();
		StringList.Clear();

		CinematicScreenFalg = false;
		SubTitle = "";

		VOSubTitle = "";

		
		// Angle 촌장
		AddNpc(973, 702, - 76, 2968, 2);
		AngleNpc(88, 2);
		
		PlayAmbient("TutorialMain_wAmbient_Loop");
		// MusicAudio has no clip yet, so "none" only sets its volume from the options.
		PlayBGM("none", false);

		if (Application.isEditor == false)
		{
			// Outside the editor, all input starts locked and the screen fades in from alpha 1.
			AllLockInput();

			bFadeIn = true;
			fFadeAlpha = 1.0f;
			
			scriptmain = new ScriptFunc(Chapter_02);

		}
		else
		{
			// Korean builds always equip item 328; other locales pick the item by character class.
			if (localized.local == eLocal.KOREAN)
			{
				EquipItem(0, 328);
			}
			else
			{
				cnAvatarStatus Status = myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				if (Status.iClass == (int)eCharClass.Fighter)	EquipItem(0, 43);
				if (Status.iClass == (int)eCharClass.Mechanic)	EquipItem(0, 328);
				if (Status.iClass == (int)eCharClass.Outlaw)	EquipItem(0, 197);
			}
			
			scriptmain = new ScriptFunc(Chapter_06);
			AddNpc(597, 789, -82, 2672, 1007);
			AngleNpc(275, 1007);
			AddNpc(596, 784, -82, 2375, 1008);

			StartTask(2250);


			Transform target = myuser.transform;
			target.position = new Vector3(607f, -82f, 775f);		
			
		}

		bInit = true;

	}

	// CShot 의 Hit함수에 의해서 현재 플레이어의 상황을 Updata하게 된다.
	// Updata된 값에 따른 상황 체크는 Main Update함수에서 한다.
	// int 값을 인자로 넘겨 준다.
	// 한 content당 2개의 이벤트가 있어서는 안된다.
	public void RecieveEvent(CnEvent myEvent)
	{
		// Flag values index pEventFlag directly, including the eCheckEvent.DeadNpc value.
		int iFlag = (int)myEvent[0];
		switch(iFlag)
		{
		case (int)eEventFlag.Player_Jump:
			// A jump is recorded only when a move direction is set and the player has moved more
			// than 5 units horizontally since the last recorded position. From (0,0,0) to (3,2,4)
			// the height is dropped and the distance is exactly 5, so nothing is recorded.
			Vector3 moveTempLength = myuser.transform.position - kPosition;
			cnAvatarThirdPersonMove movecheck = myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
			if (movecheck.iMoveDirNum == 0) return;	// remove jump timing problem
			moveTempLength.y = 0;	// remove error from doll's up/down.
			if(moveTempLength.magnitude > 5.0f)
			{
				pEventFlag[(int)eEventFlag.Player_Jump] = movecheck.iMoveDirNum;
				kPosition = myuser.transform.position;
			}
			break;

		// Sit and dead-NPC events count up; InvatoryON and ShhOFF set 1 and unlock the UI; any
		// other flag is set to 1.
		case (int)eEventFlag.Player_Sit:
		case (int)eCheckEvent.DeadNpc:
			pEventFlag[iFlag]++;
			break;

		case (int)eEventFlag.InvatoryON:
		case (int)eEventFlag.ShhOFF:
			pEventFlag[iFlag] = 1;
			UnlockUI();
			break;
		default:
			pEventFlag[iFlag] = 1;
			break;
		}
	}

	public void ReceiveProcessPacket(CnEvent myEvent)
	{
	}

	/// <summary>
	/// Wraps the struct in a socket packet with its size and ID and dispatches it as an event.
	/// </summary>
	void SendPacket(int iSize, int iPackID, object Packet)
	{
		csSocketData sendData = new csSocketData();
		sendData.InitPacket(iSize, iPackID);
		sendData.SetStruct(Packet, 0);

		CnEvent sendEvent = new CnEvent(2, 5);
		sendEvent[0] = sendData;
		CnEvent.SendEvent(sendEvent);
	}
}
