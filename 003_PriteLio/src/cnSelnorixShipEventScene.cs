/*
 * Plays a scripted cutscene for one of two character-creation steps, chosen by eEventScene, and
 * then hands control to the next game mode. ReceiveEvent routes incoming CnEvents through
 * arrayCallFunc, either to InitMode, which builds the NPCs and camera and starts the matching
 * coroutine, or to ReceivePacket, which handles login and front-end server replies. While a
 * coroutine (NameEvent or TutorialEvent) runs, it keeps bEventFlag true and changes shared fields:
 * subtitles, hologram visibility, shake strength and screen alpha. Update and OnGUI read those
 * fields every frame. Update runs the per-scene method from arrayUpdate, which calls EndMode when
 * the coroutine clears bEventFlag or Space is pressed. EndMode tears down sounds, NPCs and the
 * camera, then sends the mode-change events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;


public class cnSelnorixShipEventScene : MonoBehaviour {

	/// <summary>
	/// Slot 0 holds ReceivePacket and slot 1 holds InitMode (filled in Awake), in the same order as
	/// FuncType, so CnEvent.ElementFuncNumber must be 0 or 1.
	/// </summary>
	private ManagerFunc[]				arrayCallFunc = new ManagerFunc[2];
	/// <summary>
	/// Anchor for every NPC and tutorial camera placement; InitMode and TutorialEvent position
	/// everything as an offset from this point.
	/// </summary>
	public Vector3 vNpcPosition = new Vector3(-100,-100,-100);
	/// <summary>
	/// Indexed by (int)CurScene: slot 0 runs UpdateName for NameCreate and slot 1 runs UpdateTut
	/// for SelectTutorial, so this order must stay in step with eEventScene.
	/// </summary>
	private UpdateFunc[]				arrayUpdate   = new UpdateFunc[2];

	/// <summary>
	/// The values match the arrayCallFunc slots, and Max equals the array length of 2.
	/// </summary>
	public	enum FuncType
	{
		ReceivePacket	= 0,
		InitMode,
		Max	
	}
	public	delegate	void	ManagerFunc( CnEvent myEvent );
	private delegate void UpdateFunc();

	/// <summary>
	/// When false, InitMode skips straight to EndMode, and the SelectTutorial branch of EndMode
	/// calls ConnectServer instead of StartTutorial.
	/// </summary>
	private	readonly	bool	bPlayMovie	= true;
	public	Texture			SelnorixRT;//3D 홀로그램 랜더 텍스쳐
	public	Material		Hologram;
	/// <summary>
	/// One-shot flags for VOut and the timed EventAni, indexed by the caller's flag number (0–99).
	/// InitMode resets all 100, so each timed cue fires at most once per run.
	/// </summary>
	private	bool[]			bTalkFalg	= new bool[100];

	public Texture BackScreen;
	public Texture BlackScreen;
	private	GameObject	HologramSound;
	private	GameObject	HologramSound1;
	private	GameObject	SirenSound;
	
	private GameObject	Selnorix;
	private GameObject	DeeDee;
	private GameObject 	Computress;
	
	/// <summary>
	/// Set by EndMode in the SelectTutorial branch; once true, UpdateTut does nothing, so EndMode
	/// is not reached again from there.
	/// </summary>
	private bool			bEndFlag;
	private	GameObject		userObject;
	private long			iPC_UID;
	private	int				iEmptySlot;
	/// <summary>
	/// The camera sits fCameraDist behind the target along this rotation's forward vector. With the
	/// 180° yaw set in InitMode, forward is (0,0,-1), so with a distance of 2 the camera goal is
	/// target + (0,0,2).
	/// </summary>
	private Quaternion		kCTargetRotation		= Quaternion.identity;
	private float			fCameraDist				= 3f;
	/// <summary>
	/// Set in InitMode; VOut and the four-argument EventAni fire once Time.time - fStartTime
	/// exceeds their delay in seconds.
	/// </summary>
	private	float			fStartTime;
	/// <summary>
	/// While true, UpdateTut refills StartPoint each frame and OnGUI shifts the background and
	/// hologram by it.
	/// </summary>
	private	bool 			bCameraShake;
	public	GameObject		OtherUserCameraPrefab;

	private	Vector2			StartPoint;
	private	Camera			PlayerCamera;

	/// <summary>
	/// Recomputed in Update and written into the Hologram material only during OnGUI's Repaint
	/// pass.
	/// </summary>
	private	Color			HologramColor;
	private	Vector2			HologramOffset;
	private	bool			bColorFlag;

	/// <summary>
	/// The VO box in OnGUI is drawn only while VOSubTitle is non-empty; VOName and VODialog are its
	/// two halves, split on ':' by PlaySound(name, chat).
	/// </summary>
	private	string			VOSubTitle;
	private	string			VOName;
	private	string			VODialog;

	public	GUISkin			pMenuSkin;
	 
	/// <summary>
	/// Data the creation mode can ask this scene for (SELECT locale only).
	/// </summary>
	public enum eSCData
	{
		GET_SELECTED_SHARD_NUM = 0,
	}

	/// <summary>
	/// OnGUI also tests (int)CurScene == 0 for NameCreate, so reordering these values changes both
	/// drawing and the update dispatch.
	/// </summary>
	public	enum	eEventScene
	{
		NameCreate,// 닉네임 입력 씬
		SelectTutorial,//튜토리얼 or 스킵 선택
		Max
	}

	eEventScene			CurScene;
	
	private bool			bRenderHologram;

	/// <summary>
	/// Typed-out text from NameEvent, drawn bottom-left. At fSubTitleAlpha above 0.9 it gets a
	/// one-pixel black shadow; below that it is drawn as a single faded label.
	/// </summary>
	private string			SubTitle;
	private	float			fSubTitleAlpha;

	/// <summary>
	/// Each coroutine sets this true at its start and false at its end; the per-scene update calls
	/// EndMode once it reads false.
	/// </summary>
	private	bool			bEventFlag;
	/// <summary>
	/// Alpha of the full-screen BlackScreen overlay: 1 hides the scene, 0 shows it.
	/// </summary>
	private float			fScreenAlpha;
	
	//흔들림의 정도를 가상의 수치로 줌
	private float			fShakeSize	= 1f;

	/// <summary>
	/// Once TutorialEvent sets this true, OnGUI blinks a red error label over the tutorial scene.
	/// </summary>
	private bool			bJumpEvent;
	/// <summary>
	/// Effect instance spawned at Selnorix in TutorialEvent; it is destroyed either later in that
	/// coroutine or by EndMode, whichever runs first.
	/// </summary>
	private GameObject		invEffect;

	/// <summary>
	/// Preloads the same effect id that TutorialEvent instantiates.
	/// </summary>
	void Start()
	{
		EffectController.PreloadEffect(740);
	}

	void Update()
	{
		HologramColor		= Color.white;

		//Holograph Flicker Effect
		if ( bColorFlag )
		{
			// Sums a sine, a cosine and small noise, scales by 7, takes the absolute value and
			// caps it at 1, then multiplies by 0.8, so alpha stays in [0, 0.8] and dips only near
			// the sum's zero crossings. For example, a sum of 0.05 gives 0.35, so alpha is 0.28.
			HologramColor.a	= 0.8f * Mathf.Min( 1f, Mathf.Abs( ( Mathf.Sin( Time.time * Mathf.PI ) + Mathf.Cos( Time.time * Mathf.PI * 0.7f ) + Random.RandomRange( -0.05f, 0.05f ) ) * 7f ) );
			// The integer overload excludes the maximum and returns 0–9, so each frame has a
			// 1-in-10 chance to leave flicker mode; the branch below enters it with the same odds.
			if ( Random.RandomRange( 0, 10 ) == 1 )
			{
				bColorFlag	= false;
			}
		}
		else
		{
			// Steady alpha equals the flicker ceiling, so switching modes causes no jump at the
			// top of the range.
			HologramColor.a	= 0.8f;

			if ( Random.RandomRange( 0, 10 ) == 1 )
			{
				bColorFlag	= true;
			}
		}

		//Shake Holograph
		HologramOffset.x	= 0f;
		// Vertical bob of up to about ±10.5 (sine + cosine + 0.1 noise, times 5). OnGUI subtracts
		// it from the hologram's draw rect and divides it by 512 for the texture offset.
		HologramOffset.y	= ( Mathf.Sin( Time.time * Mathf.PI * 0.7f ) + Mathf.Cos( Time.time * Mathf.PI ) + Random.RandomRange( -0.1f, 0.1f ) ) * 5f;

		// Runs UpdateName or UpdateTut according to the scene InitMode stored.
		arrayUpdate[(int)CurScene]();
	}

	//STEP 2. 동시 대화 멘트 출력
	void VOut( string name, int flag, float time )
	{
		// Fires the sound only after the delay has passed and only the first time for this flag;
		// the flag stays set until the next InitMode.
		if ( Time.time - fStartTime > time && !bTalkFalg[flag] )
		{
			bTalkFalg[flag] = true;
			PlaySound( name );
		}
	}

	//사운드 듣기
	void PlaySound( string name )
	{
		// Plays one unit in front of the main camera. The "VoiceSound" string matches the tag
		// EndMode searches when it stops voices that are still playing.
		SoundUtil.PlayUISoundAtPoint( "CC Sound/" + name + ".wav", Camera.main.transform.position + Camera.main.transform.forward, "VoiceSound", false, cnOption.soundOption.GetSFXVolume() );
	}

	//자막
	void PlaySound( string name, string chat )
	{
		SoundUtil.PlayUISoundAtPoint( "CC Sound/" + name + ".wav", Camera.main.transform.position + Camera.main.transform.forward, "VoiceSound", false, cnOption.soundOption.GetSFXVolume() );

		VOSubTitle	= chat;
		// The subtitle text must contain a ':' or Split[1] throws. Anything after a second ':' is
		// dropped. For example, "Selnorix: Hello" gives VOName "Selnorix:" and VODialog " Hello".
		string[]	Split	= VOSubTitle.Split( ':' );
		VOName		= Split[0] + ":";
		VODialog	= Split[1];
	}

	/// <summary>
	/// Clearing VOSubTitle hides the VO box, because OnGUI skips it for an empty string.
	/// </summary>
	void VOSubTitleClear()
	{
		VOSubTitle = "";
		VOName	   = "";
		VODialog   = "";
	}

	//루프사운드
	GameObject	LoopSound( string name )
	{
		// The holder GameObject is returned to the caller, who owns it; the loop is stopped by
		// destroying it, as done for HologramSound and SirenSound.
		GameObject	Sound = new GameObject();
		Sound.transform.position	= Camera.main.transform.position + Camera.main.transform.forward;

		SoundUtil.PlaySoundAtPoint( Sound.transform, "CC Sound/" + name + ".wav", Camera.main.transform.position + Camera.main.transform.forward, "SFXSound", true, cnOption.soundOption.GetSFXVolume() );

		return Sound;
	}

	//STEP 5. 동시 캐릭터 애니 출력
	void EventAni( GameObject tr, string name, int flag, float time )
	{
		// Same once-per-flag timing guard as VOut; a null target is skipped without consuming the
		// flag.
		if ( Time.time - fStartTime > time && !bTalkFalg[flag] && tr != null )
		{
			bTalkFalg[flag] = true;
			tr.SendMessage( "SetEventAni", name );
		}
	}

	/// <summary>
	/// Untimed variant: sends at once, and tr must not be null.
	/// </summary>
	void EventAni( GameObject tr, string name)
	{
		tr.SendMessage( "SetEventAni", name);
	}

	/// <summary>
	/// Ends the NameCreate scene when NameEvent has finished or the player presses Space; otherwise
	/// it keeps easing the camera toward Selnorix.
	/// </summary>
	void UpdateName()
	{
		if ( !bEventFlag )
		{
			PlaySound( "HologramOff" );
			EndMode();
			return;
		}

		if ( ConfigurableInput.GetKeyDown( ConfigurableInput.Key.Spacebar ) == true )
		{
			// Stopping by name works because InitMode starts this coroutine with the string
			// overload of StartCoroutine.
			StopCoroutine( "NameEvent" );
			PlaySound( "HologramOff" );
			EndMode();
			return;
		}

		CameraCustumControllName();
	}

	IEnumerator NameEvent()
	{
		//연출 시작
		bEventFlag	= true;

		fScreenAlpha = 1.0f;
		fSubTitleAlpha = 1.0f;

		//STEP 1. 홀로그램 통신
		//localized
		string Text = TextManager.GetSceneText(1,1);
		PlaySound( "DexlabsText_Typed");
		// Shows growing prefixes of 1 to Length-1 characters, one every 0.05 s. A 20-character
		// text takes 19 steps, about 0.95 s.
		for ( int i = 1; i < Text.Length; i++ )
		{
			SubTitle = Text.Substring( 0, i );
			yield return new WaitForSeconds( 0.05f );
		}

		yield return new WaitForSeconds( 1.0f );

		//STEP 2. Sound
		PlaySound( "HologramOn" );
		PlaySound( "Selnorix_CCHello" ,TextManager.GetSceneText(1,2));
		EventAni( Selnorix, "observe" );

		//STEP 4.
		bRenderHologram		= true;

		//Sound
		HologramSound		= LoopSound( "Machine_Running" );

		//STEP 5. 조명 체인지 + 대화
		CnEvent	Event = new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)EventEffect.Fade);
		// The same fade event is sent now and again after the alpha ramp below.
		Event[0] = (object)eFadeType.WIn;
		CnEvent.SendEvent( Event );
		
		for ( int i = 0; i < 10; i++ )
		{
			// Ten steps, i = 0..9, take both alphas from 1 down to exactly 0 over about one
			// second, because i / 9f is float division.
			fSubTitleAlpha = 1.0f - i / 9f;
		    fScreenAlpha = 1.0f - i / 9f;
			yield return new WaitForSeconds( 0.1f );
		}
		
		SubTitle		= "";

		CnEvent.SendEvent(Event);

		yield return new WaitForSeconds( 2.5f );

		//STEP 7. Selnorix Hello
		PlaySound( "Selnorix_CCInput",TextManager.GetSceneText(1,3) );
		EventAni( Selnorix, "talk" );

		// Holds the line for 10 s before clearing the VO box and returning Selnorix to idle.
		yield return new WaitForSeconds( 10f );
		VOSubTitleClear();
		EventAni( Selnorix, "stand1" );
		yield return new WaitForSeconds( 1.0f );

		// Stops the machine loop before the coroutine ends, so EndMode finds nothing left to
		// destroy here.
		if ( HologramSound != null )
		{
			Destroy( HologramSound );
		}

		// On the next frame UpdateName sees this and calls EndMode.
		bEventFlag	= false;
	}

	/// <summary>
	/// Active until EndMode sets bEndFlag. It handles skip and finish, eases the camera, and
	/// produces the shake offset that OnGUI applies.
	/// </summary>
	void UpdateTut()
	{
		if ( !bEndFlag )
		{
			if ( ConfigurableInput.GetKeyDown( ConfigurableInput.Key.Spacebar ) == true )
			{
				StopCoroutine( "TutorialEvent" );
				PlaySound( "HologramOff" );
				EndMode();
			}

			if ( !bEventFlag )
			{
				EndMode();
			}

			CameraCustumControllTut();

			//Shake...
			if ( bCameraShake )
			{
				// Shake offset in screen pixels, scaled by fShakeSize. At 0.5, x reaches about
				// ±16.5 (2.2 × 0.5 × 15) and y about ±11.5 (2.3 × 0.5 × 10); TutorialEvent raises
				// the size to 1.5 and then 3.
				StartPoint.x = ( Mathf.Sin( Time.time * Mathf.PI * 7f ) + Mathf.Cos( Time.time * Mathf.PI * 9f ) + Random.RandomRange( -0.2f, 0.2f ) ) * fShakeSize * 15f;
				StartPoint.y = ( Mathf.Sin( Time.time * Mathf.PI * 3f ) + Mathf.Cos( Time.time * Mathf.PI * 5f ) + Random.RandomRange( -0.3f, 0.3f ) ) * fShakeSize * 10f;
			}
			else
			{
				StartPoint = Vector2.zero;
			}
		}
	}

	/// <summary>
	/// Runs the tutorial timeline: hologram and dialogue, three DeeDee hops, a walk, then rising
	/// shake (0.5, 1.5, 3) with loop sounds swapped at each stage. It ends with a crash, a fade to
	/// black and the time-jump label, and finally clears bEventFlag.
	/// </summary>
	IEnumerator TutorialEvent()
	{
		//INIT
		fScreenAlpha = 0.0f;
		EffectController.PreloadEffect(740);

		//연출 시작
		bEventFlag	= true;

		//STEP 1. 홀로그램 통신
		bRenderHologram		= true;
		PlaySound( "HologramOn" );

		//Sound
		HologramSound		= LoopSound( "Machine_Running" );

		//STEP 2.
		EventAni( Selnorix, "inven" );
		// Kept in invEffect so it can be destroyed mid-scene or by EndMode on skip.
		invEffect	= EffectController.InstantiateEffect(740, Selnorix.transform.position, Selnorix.transform.rotation);
		PlaySound( "Selnorix_CC01",TextManager.GetSceneText(1,4) );
		PlaySound( "Beeping" );

		yield return new WaitForSeconds( 5.5f );

		PlaySound( "Computress_CC01",TextManager.GetSceneText(1,5) );
		SoundUtil.Playsound("Comm_SlideIn");
		EventAni( Computress, "event1"  );

		yield return new WaitForSeconds( 1.0f );

		//STEP 3.
		PlaySound( "Beeping" );
		yield return new WaitForSeconds( 4.0f );
		EventAni( Computress, "event2"  );
		yield return new WaitForSeconds( 1.3f );

		PlaySound( "Selnorix_CCEnginePwr" ,TextManager.GetSceneText(1,6));
		PlaySound( "Beeping" );

		yield return new WaitForSeconds( 0.5f );

		//STEP 4.
		DeeDee.transform.rotation	= Quaternion.Euler( 0.0f, 0.0f, -70.0f );
		PlaySound( "DeeDee_Laugh_01" );

		for ( int i = 0; i < 200; i++ )
		{
			// power runs 0.5 → 1.5 → 0.5 across the 200 steps and is capped at 1. The x offset
			// therefore grows from 0.8 to 1.6 units by about step 33, holds until about step 167,
			// then returns to 0.8. Each step waits at least a frame.
			float	power	= Mathf.Sin( ( (float)i / 200f ) * Mathf.PI ) + 0.5f;
			DeeDee.transform.position	= vNpcPosition + new Vector3( -4.1f, 0.5f, -2.0f ) + ( new Vector3( 1.6f, 0.0f, 0.0f ) * Mathf.Min( 1.0f, power ) );
			yield return new WaitForSeconds( 0.01f );
		}

		yield return new WaitForSeconds( 0.5f );
		// Resets DeeDee to a fixed spot and pose between hops, so each hop starts from known
		// values.
		DeeDee.transform.position	= vNpcPosition + new Vector3( 4f, 0.5f, -2f );
		DeeDee.transform.rotation	= Quaternion.Euler( 0.0f, 0.0f, 0.0f );

		yield return new WaitForSeconds( 1.0f );
		VOSubTitleClear();

		PlaySound( "Engine" );

		//escape earth, 함선이 진동을 일으킬 정도로 엔진의 가속이 붙기 시작함...
		fShakeSize								= 0.5f;
		bCameraShake							= true;

		// The old loop holder is destroyed before reassigning; otherwise the previous loop would
		// keep playing with no reference left to stop it.
		if ( HologramSound != null )
		{
			Destroy( HologramSound );
		}

		//Sound
		HologramSound		= LoopSound( "Vibration1" );

		//뒤 돌아보는 모션
		DeeDee.transform.rotation	= Quaternion.Euler( 0.0f, 0.0f, 90.0f + 90.0f );
		PlaySound( "DeeDee_Laugh02" );
		for ( int i = 0; i < 200; i++ )
		{
			float	power	= Mathf.Sin( ( (float)i / 200f ) * Mathf.PI ) + 0.5f;
			// Same curve as the first hop, applied downward on y: the drop goes from 0.4 to 0.8
			// and back.
			DeeDee.transform.position	= vNpcPosition + new Vector3( 0f, 4.0f, -2f ) - new Vector3( 0f, 0.8f, 0f ) * Mathf.Min( 1.0f, power );
			yield return new WaitForSeconds( 0.01f );
		}
		DeeDee.transform.position	= vNpcPosition + new Vector3( 4f, 0.5f, -2f );
		DeeDee.transform.rotation	= Quaternion.Euler( 0.0f, 0.0f, 0.0f );
		yield return new WaitForSeconds( 1.0f );

		//STEP 5.
		PlaySound( "Selnorix_CCReadings",TextManager.GetSceneText(1,7) );
		EventAni(Selnorix, "talkexclamation" );
		yield return new WaitForSeconds( 1.5f );

		//STEP 7.
		EventAni( Selnorix, "talk" );

		//DeeDee Laugh
		DeeDee.transform.rotation	= Quaternion.Euler( 0.0f, 0.0f, 90.0f - 20f );
		PlaySound( "DeeDee_Laugh_03" );

		for ( int i = 0; i < 200; i++ )
		{
			float	power	= Mathf.Sin( ( (float)i / 200f ) * Mathf.PI ) + 0.5f;
			// Same curve again, moving DeeDee left by 0.7 to 1.4 units.
			DeeDee.transform.position	= vNpcPosition + new Vector3( 4.0f, 0.5f, -2f ) - new Vector3( 1.4f, 0.0f, 0.0f ) * Mathf.Min( 1.0f, power );
			yield return new WaitForSeconds( 0.01f );
		}
		DeeDee.transform.position	= vNpcPosition + new Vector3( 2f, -0.8f, -2f );
		DeeDee.transform.rotation	= Quaternion.Euler( 0.0f, 0.0f, 0.0f );

		EventAni( Selnorix, "inven" );
		EventAni( DeeDee, "walk" );

		// 200 steps of 0.02 move DeeDee 4 units left, with y pinned to the anchor height minus
		// 0.8. Voice cues fire at steps 100 and 150.
		for ( int i = 0; i < 200; i++ )
		{
			Vector3	DeeDeePos	= DeeDee.transform.position;
			DeeDeePos.x			-= 0.02f;
			DeeDeePos.y			= vNpcPosition.y - 0.8f;
			DeeDee.transform.position	= DeeDeePos;
			DeeDee.transform.rotation	= Quaternion.Euler( 0.0f, -90.0f, 0.0f );

			if ( i == 100 )
			{
				PlaySound( "DeeDee_Laugh_01" );
			}

			if ( i == 150 )
			{
				PlaySound( "Selnorix_CCLaunch",TextManager.GetSceneText(1,8) );
			}
			yield return new WaitForSeconds( 0.01f );
		}

		yield return new WaitForSeconds( 0.6f );

		//STEP 8. 출발시킴
		PlaySound( "DeeDee_CCButton",TextManager.GetSceneText(1,9) );

		yield return new WaitForSeconds( 2.0f );

		PlaySound( "Button" );

		//Shake
		yield return new WaitForSeconds( 0.5f );

		Selnorix.transform.rotation = Quaternion.Euler(0f, -70f, 0f);

		if ( HologramSound != null )
		{
			Destroy( HologramSound );
		}

		//Sound
		HologramSound		= LoopSound( "Vibration2" );
		// Second shake stage plus a siren loop, which is kept separately in SirenSound so both can
		// be destroyed later.
		fShakeSize								= 1.5f;
		SirenSound								= LoopSound( "Warning_Siren" );

		PlaySound( "Selnorix_CCDeeDeeNo",TextManager.GetSceneText(1,10) );
		EventAni( Computress, "stand2" );
		if ( invEffect != null )
		{
			Destroy(invEffect);
		}
		// Same message as the two-argument EventAni.
		Selnorix.SendMessage("SetEventAni", "talkexclamation");

		yield return new WaitForSeconds( 1.5f );

		Selnorix.SendMessage("SetEventAni", "busyrun");

		//STEP 9.
		for ( int i = 0; i < 100; i++ )
		{
			Vector3	SelnorixPos	= Selnorix.transform.position;
			SelnorixPos.x			-= 0.02f;
			Selnorix.transform.position	= SelnorixPos;
			yield return new WaitForSeconds( 0.01f );
		}

		fShakeSize								= 3.0f;
		
		yield return new WaitForSeconds( 1.0f );

		//콰콰쾃
		PlaySound( "Thunderous_Crash" );
		yield return new WaitForSeconds( 1.0f );

		// Six steps, i = 0..5, raise the black overlay's alpha through 0, 0.2, 0.4, 0.6, 0.8 and
		// 1.0, so the scene is fully black before the hologram and shake are turned off.
		for ( int i = 0; i < 6; i++ )
		{
			fScreenAlpha = (float)i / 5.0f;
			yield return new WaitForSeconds( 0.1f );
		}

		bCameraShake = false;
		bRenderHologram = false;
		//Sound
		if ( HologramSound != null )
		{
			Destroy( HologramSound );
		}

		if ( SirenSound != null )
		{
			Destroy( SirenSound );
		}
		PlaySound( "HologramOff" );
		VOSubTitle		= "";
		yield return new WaitForSeconds( 0.5f );

		// The blinking label shows for 3 s; clearing bEventFlag afterwards makes UpdateTut call
		// EndMode.
		bJumpEvent	= true;
		PlaySound( "TimejumpText_Typed" );
		yield return new WaitForSeconds( 3.0f );
		bEventFlag	= false;
	}



	/// <summary>
	/// Fills both dispatch tables; ReceiveEvent and Update index them, so Awake must run before
	/// either.
	/// </summary>
	void Awake()
	{
		arrayCallFunc[0]= new ManagerFunc( ReceivePacket );
		arrayCallFunc[1]= new ManagerFunc( InitMode );

		arrayUpdate[0]	= new UpdateFunc( UpdateName );
		arrayUpdate[1]	= new UpdateFunc( UpdateTut );
	}

	/// <summary>
	/// ElementFuncNumber selects the handler: 0 calls ReceivePacket and 1 calls InitMode.
	/// </summary>
	public void ReceiveEvent( CnEvent myEvent )
	{
		arrayCallFunc[myEvent.ElementFuncNumber]( myEvent );
	}
	/// <summary>
	/// Camera goal point shared by InitMode and both camera methods.
	/// </summary>
	Vector3 kCTargetPosition = Vector3.zero;
	/// <summary>
	/// Follows Selnorix one unit above its origin; if Selnorix is gone, the last target is kept.
	/// </summary>
	void	CameraCustumControllName()
	{
		if ( Selnorix != null )
		{
			kCTargetPosition = Selnorix.transform.position;
			kCTargetPosition.y = kCTargetPosition.y + 1.0f;
		}

		if ( PlayerCamera != null )
		{
			Vector3	v = kCTargetPosition - kCTargetRotation * Vector3.forward * fCameraDist;
			// Moves a Time.deltaTime fraction of the way toward the goal each frame, about 1.7% at
			// 60 fps, so the camera approaches smoothly instead of snapping.
			PlayerCamera.transform.position = (1 - Time.deltaTime) * PlayerCamera.transform.position + (Time.deltaTime) * v;
			PlayerCamera.transform.LookAt( kCTargetPosition );
		}
	}
	void CameraCustumControllTut()
	{
		// Targets the fixed anchor rather than Selnorix, who walks away during the tutorial.
		kCTargetPosition = vNpcPosition;
		kCTargetPosition.y = kCTargetPosition.y + 1.0f;
		if ( PlayerCamera != null )
		{
			Vector3	v = kCTargetPosition - kCTargetRotation * Vector3.forward * fCameraDist;
			PlayerCamera.transform.position = (1 - Time.deltaTime) * PlayerCamera.transform.position + (Time.deltaTime) * v;
			PlayerCamera.transform.LookAt( kCTargetPosition );
		}
	}


	void OnGUI()
	{
		// GUI with lower depth draws on top, so this layer sits behind GUI scripts that use a
		// smaller depth.
		GUI.depth = 9;

		// Centres a 1920×1440 background on screen. On a 1920×1080 screen, x is 0 and y is (1080 −
		// 1440) / 2 = −180.
		Rect InitRect			= new Rect( 0, 0, 1920, 1440 );
		InitRect.x				+= ( Screen.width - InitRect.width ) / 2;
		InitRect.y				+= ( Screen.height - InitRect.height ) / 2;

		//backup
		GUI.skin = pMenuSkin;

		//Shake Effect
		if ( bCameraShake )
		{
			InitRect.x			+= StartPoint.x;
			InitRect.y			+= StartPoint.y;
		}

		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.Center );
		GUI.DrawTexture( InitRect, BackScreen );

		//Set Holograph Option
		if ( Event.current.type == EventType.Repaint )
		{
			Hologram.SetTextureScale( "_MainTex", new Vector2( 1, 1 ) );
			// Divides by the 512-pixel draw size, so a 10-pixel bob becomes an offset of about
			// 0.02 in texture coordinates.
			Hologram.SetTextureOffset( "_MainTex", HologramOffset / 512 );
			Hologram.SetTexturePivot( "_MainTex", Vector2.zero );
			Hologram.color		= HologramColor;
		}

		// In NameCreate, the black overlay is drawn before the hologram, so the hologram stays
		// visible while the screen fades. The other branch draws the overlay after the hologram,
		// so the final fade covers it.
		if ( (int)CurScene == 0 )
		{
			Color col = Color.white;
			col.a = fScreenAlpha;

			GUI.color=col;
			GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), BlackScreen );
			GUI.color=Color.white;


			//Holograph
			if ( Event.current.type == EventType.Repaint )
			{
				if ( bRenderHologram == true )
				{
					// A 512-pixel square centred on screen, shifted against the bob offset.
					Graphics.DrawTexture( new Rect( ( Screen.width - 512 ) / 2 - HologramOffset.x, ( Screen.height - 512 ) / 2 - HologramOffset.y, 512, 512 ), SelnorixRT, Hologram );
				}
			}
		}
		else
		{
			//Holograph
			if ( Event.current.type == EventType.Repaint )
			{
				if ( bRenderHologram == true )
				{
					if ( bCameraShake )
					{
						// While shaking, the hologram also moves by StartPoint, matching the
						// background shift.
						Graphics.DrawTexture( new Rect( ( Screen.width - 512 ) / 2 + StartPoint.x - HologramOffset.x, ( Screen.height - 512 ) / 2 + StartPoint.y - HologramOffset.y, 512, 512 ), SelnorixRT, Hologram );
					}
					else
					{
						Graphics.DrawTexture( new Rect( ( Screen.width - 512 ) / 2 - HologramOffset.x, ( Screen.height - 512 ) / 2 - HologramOffset.y, 512, 512 ), SelnorixRT, Hologram );
					}
				}

				Color col	= Color.white;
				col.a = fScreenAlpha;

				GUI.color=col;
				GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), BlackScreen );
				GUI.color=Color.white;

				if ( bJumpEvent == true )
				{
					Color	col2	= Color.red;
					// |sin(2πt)| has a period of 0.5 s, so the red label blinks twice a second.
					col2.a = Mathf.Abs( Mathf.Sin( Time.time * Mathf.PI * 2 ) );
					GUI.color		= col2;//타임 이벤트 발생할 때 깜빡이며 뜨는 에러 메세지 부분
				
					GUI.Label( new Rect( 0, 0, Screen.width, Screen.height ), TextManager.GetStr("TIMEJUMP ERROR"), GUI.skin.GetStyle("imagewindow2") );

					GUI.color		= Color.white;
				}
			}
		}

		//Restore
		Cached.GlobalUIScaler.ResetUIScale( GlobalUIScaler.GUIAnchor.Center );

		//STEP 6. 연출 시네마 레터 박스
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.TopCenter );
		// Letterbox bars take this fraction of the screen height at the top and bottom; the
		// subtitle and the VO box are positioned with the same fraction.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, 0.15673982f * Screen.height), BlackScreen);
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.BottomCenter );
		GUI.DrawTexture(new Rect(0, Screen.height - 0.15673982f * Screen.height, Screen.width, 0.15673982f * Screen.height), BlackScreen);
		Cached.GlobalUIScaler.ResetUIScale( GlobalUIScaler.GUIAnchor.Center );

		//STEP 8.  자막 출력
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.BottomLeft );
		if ( SubTitle != null && SubTitle.Length > 0 )
		{
			// Places the subtitle 100 pixels above the bottom bar.
			float yTemp=Screen.height-0.15673982f*Screen.height-100;

			// Above 0.9 alpha, a black copy offset by one pixel acts as a shadow; below that, a
			// single label fades with fSubTitleAlpha.
			if ( fSubTitleAlpha > 0.9f )
			{
				GUI.color = Color.black;
				GUI.Label( new Rect( 51f, yTemp+1, 300, 100 ), SubTitle, GUI.skin.GetStyle("LeftBigFont16" ) );
				GUI.color = Color.white;
				GUI.Label( new Rect( 50f, yTemp, 300, 100 ), SubTitle, GUI.skin.GetStyle("LeftBigFont16" ) );
			}
			else
			{
				Color col = Color.white;
				col.a = fSubTitleAlpha;

				GUI.color = col;
				GUI.Label( new Rect( 50f, yTemp, Screen.width, Screen.height ), SubTitle, GUI.skin.GetStyle("LeftBigFont16" ) );
			}
		}

		//VO Box
		Cached.GlobalUIScaler.ResetUIScale( GlobalUIScaler.GUIAnchor.Center );
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.BottomCenter );
		if ( VOSubTitle != null && VOSubTitle.Length > 0 )
		{
			GUI.color		= Color.white;

			// Here x is the box height (the bar height) and y is the horizontal inset of 250 on
			// each side, so the box fills the bottom bar.
			float	x		= 0.15673982f * Screen.height;
			float	y		= 250;
			float	width	= Screen.width - y * 2;

			GUILayout.BeginArea( new Rect( y, Screen.height - x, width, x ) );
			GUILayout.Label( VOName, GUI.skin.GetStyle("centerbox") );
			GUILayout.Label( VODialog, GUI.skin.GetStyle("smallfont2") );
			GUILayout.EndArea();
		}
		Cached.GlobalUIScaler.ResetUIScale( GlobalUIScaler.GUIAnchor.Center );

		//Skip Text
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.TopCenter );
		// Drawn every frame in both scenes; the Space key is read in UpdateName and UpdateTut.
		GUI.Label( new Rect( 0, 0, Screen.width, 30 ), TextManager.GetStr("Press SPACE BAR to skip."), GUI.skin.GetStyle("smallfont") );
		Cached.GlobalUIScaler.ResetUIScale( GlobalUIScaler.GUIAnchor.Center );
	}
	/// <summary>
	/// Reads the event slots as player UID (a boxed long), scene (eEventScene), empty slot (int)
	/// and an optional user GameObject. It then builds missing NPCs and a camera, starts the scene
	/// coroutine and resets the one-shot flags.
	/// </summary>
	void InitMode( CnEvent myEvent )
	{
		SoundUtil.PlayLoopSound("CC Sound/CharacterCreation_Loop.mp3");

		bJumpEvent = false;
		SoundUtil.SetPlayer( null );
		VOSubTitle = "";
		EffectController.PreloadEffect(740);

		fStartTime				= Time.time;

		// Unboxing requires the exact boxed type, so slot 0 must hold a long and slot 2 an int, or
		// the cast throws.
		iPC_UID					= (long)myEvent[0];
		CurScene				= (eEventScene)myEvent[1];
		iEmptySlot				= (int)myEvent[2];
		if ( myEvent[3] != null )
		{
			userObject	= (GameObject)myEvent[3];
		}
		
		if ( BackScreen == null )
		{
			BackScreen = AssetLoader.Load( "CharacterCreationAssets/charcreationBG.png", typeof(Texture), true, false, true ) as Texture;
		}

		bEndFlag			= false;

		// bPlayMovie is a readonly true, so this early exit runs only if that constant changes.
		if ( !bPlayMovie )
		{
			EndMode();
			return;
		}

		Camera.main.transform.position	= Vector3.one;
		
		// Each NPC is built only while its field is null. EndMode destroys the NPCs, so the next
		// InitMode rebuilds them.
		if ( Selnorix == null ) {
			Selnorix = new GameObject( "Event Selnorix" );
			Selnorix.AddComponent( "NpcAnimation" );
			Transform	Resource = (Transform)AssetLoader.Load( "Mob/npc_selnorix.kfm", typeof( Transform ), true, false, true );//덱스터 메인 모델 파일
			Selnorix.transform.position = vNpcPosition;

			if ( Resource )
			{
				Transform	Actor		= (Transform)GameObject.Instantiate( Resource, vNpcPosition, Quaternion.Euler( 0, 0, 0 ) );
				Actor.parent			= Selnorix.transform;

				Component[]	Renderers	= Actor.GetComponentsInChildren( typeof( Renderer ) );
				foreach ( Renderer Component in Renderers )
				{
					// Material names containing "main" get the body texture and the main spec map;
					// names containing "sub" get the glass texture and the sub spec map. Accessing
					// Renderer.material works on that renderer's own material instance.
					if ( Component.material.name.Contains( "main" ) == true )
					{
						Texture	FaceTexture	= (Texture)AssetLoader.Load( "texture/npc_selnorix.dds", typeof( Texture ), true, false, true );
						if ( FaceTexture )
						{
							Component.material.SetTexture( "_MainTex", FaceTexture );
							Component.material.SetTexture( "_SpecMap", UserContainer.GetMainSpec() );
						}
					}

					if ( Component.material.name.Contains( "sub" ) == true )
					{
						Texture	FaceTexture	= (Texture)AssetLoader.Load( "texture/npc_selnorix_glass.dds", typeof( Texture ), true, false, true );
						if ( FaceTexture )
						{
							Component.material.SetTexture( "_MainTex", FaceTexture );
							Component.material.SetTexture( "_SpecMap", UserContainer.GetSubSpec() );
						}
					}
				}

				// The loaded model is handed to the holder through the SetModel message.
				Selnorix.SendMessage( "SetModel", Actor );
			}

			// The camera placement below needs this target when Selnorix is freshly created.
			kCTargetPosition = vNpcPosition;
			kCTargetPosition.y = kCTargetPosition.y + 1.0f;
		}

		if ( DeeDee == null ) {
			DeeDee = new GameObject( "Event DeeDee" );
			DeeDee.AddComponent( "NpcAnimation" );
			Transform	Resource = (Transform)AssetLoader.Load( "Mob/npc_deedee.kfm", typeof( Transform ), true, false, true );
			// DeeDee starts 5 units right and 0.8 below the anchor, 2 units toward the camera
			// side.
			DeeDee.transform.position =  vNpcPosition + new Vector3( 5.0f, -0.8f, -2.0f );
			if ( Resource )
			{
				Transform	Actor		= (Transform)GameObject.Instantiate( Resource, vNpcPosition + new Vector3( 5.0f, -0.8f, -2.0f ), Quaternion.Euler( 0, 0, 0 ) );
				Actor.parent			= DeeDee.transform;

				Component[] Renderers	= Actor.GetComponentsInChildren( typeof( Renderer ) );
				foreach(Renderer Component in Renderers)
				{
					if ( Component.material.name.Contains( "main" ) == true )
					{
						Texture FaceTexture = (Texture)AssetLoader.Load( "texture/npc_deedee.dds", typeof( Texture ), true, false, true );
						if ( FaceTexture )
						{
							Component.material.SetTexture( "_MainTex", FaceTexture );
							Component.material.SetTexture( "_SpecMap", UserContainer.GetMainSpec() );
						}
					}

					if ( Component.material.name.Contains( "sub" ) == true )
					{
						Texture FaceTexture = (Texture)AssetLoader.Load( "texture/npc_deedee.dds", typeof( Texture ), true, false, true );
						if ( FaceTexture )
						{
							Component.material.SetTexture( "_MainTex", FaceTexture );
							Component.material.SetTexture( "_SpecMap", UserContainer.GetSubSpec() );
						}
					}
				}

				DeeDee.SendMessage( "SetModel", Actor );
			}
			DeeDee.SendMessage( "SetEventAni", "stand1" );
		}

		if ( Computress == null ) {
			Computress = new GameObject( "Event Computress" );
			Computress.AddComponent( "NpcAnimation" );
			Transform	Resource = (Transform)AssetLoader.Load( "Mob/npc_computress.kfm", typeof( Transform ), true, false, true );
			if ( Resource )
			{
				// Computress is positioned only when its model loads; otherwise the holder stays
				// at the world origin.
				Computress.transform.position =  vNpcPosition + new Vector3( 0.5f, -0.2f, -0.5f );
				Transform	Actor		= (Transform)GameObject.Instantiate( Resource, vNpcPosition + new Vector3( 0.5f, -0.2f, -0.5f ), Quaternion.Euler( 0, 0, 0 ) );
				Actor.parent			= Computress.transform;

				Component[] Renderers	= Actor.GetComponentsInChildren( typeof( Renderer ) );
				foreach(Renderer Component in Renderers)
				{
					if ( Component.material.name.Contains( "main" ) == true )
					{
						Texture FaceTexture = (Texture)AssetLoader.Load( "texture/npc_computress.dds", typeof( Texture ), true, false, true );
						if ( FaceTexture )
						{
							Component.material.SetTexture( "_MainTex", FaceTexture );
							Component.material.SetTexture( "_SpecMap", UserContainer.GetMainSpec() );
						}
					}

					if ( Component.material.name.Contains( "sub" ) == true )
					{
						Texture FaceTexture = (Texture)AssetLoader.Load( "texture/npc_computress.dds", typeof( Texture ), true, false, true );
						if ( FaceTexture )
						{
							Component.material.SetTexture( "_MainTex", FaceTexture );
							Component.material.SetTexture( "_SpecMap", UserContainer.GetSubSpec() );
						}
					}
				}

				Computress.SendMessage( "SetModel", Actor );
			}
			Computress.SendMessage( "SetEventAni", "stand1");
		}

		//Camera
		GameObject kCameraObj	= (GameObject)GameObject.Instantiate( OtherUserCameraPrefab );
		PlayerCamera			= kCameraObj.camera;

		// Both scenes place the camera the same way. NameCreate keeps the hologram hidden until
		// NameEvent turns it on. Each coroutine is started by name so the update methods can stop
		// it with StopCoroutine(string).
		switch ( CurScene )
		{
		case eEventScene.NameCreate:
			//Camera
			kCTargetRotation	= Quaternion.Euler( 0f, 180f, 0f );
			fCameraDist			= 2f;
			PlayerCamera.transform.position = kCTargetPosition - kCTargetRotation * Vector3.forward * fCameraDist;

			//이벤트
			Selnorix.SendMessage( "SetEventAni", "stand1" );

			bRenderHologram		= false;
			StartCoroutine( "NameEvent" );
			break;

		case eEventScene.SelectTutorial:
			//Camera
			SubTitle				= "";
			kCTargetRotation		= Quaternion.Euler( 0f, 180f, 0f );
			fCameraDist				= 2f;
			PlayerCamera.transform.position = kCTargetPosition - kCTargetRotation * Vector3.forward * fCameraDist;

			//이벤트
			Selnorix.SendMessage( "SetEventAni", "stand1" );

			StartCoroutine( "TutorialEvent" );
			break;
		}

		// Resets every one-shot cue flag so a new run can fire each cue again.
		for ( int i = 0; i < 100; i++ )
		{
			bTalkFalg[i]		= false;
		}

		// Same fade event that NameEvent sends.
		CnEvent	Event			= new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)EventEffect.Fade);
		Event[0]				= (object)eFadeType.WIn;
		CnEvent.SendEvent( Event );
	}

	//전체적인 프로세스
	void EndMode()
	{
		//Sound
		if ( HologramSound != null )
		{
			// Destroying the holders from LoopSound stops their loops; each field is checked
			// because a coroutine may already have destroyed it.
			Destroy( HologramSound );
		}

		if ( SirenSound != null )
		{
			Destroy( SirenSound );
		}

		if ( HologramSound1 != null )
		{
			Destroy( HologramSound1 );
		}

		if ( invEffect != null )
		{
			Destroy( invEffect );
		}
		// Voice clips come from PlayUISoundAtPoint and are not held in fields, so they are found
		// by tag and stopped if still playing.
		GameObject[]	AllVoiceSounds = GameObject.FindGameObjectsWithTag("VoiceSound");

		//플레이 중인 보이스 사운드 전부 중지
		for( int i = 0; i < AllVoiceSounds.Length; ++i )
		{
			GameObject	CurSound = AllVoiceSounds[i];
			
			if( CurSound.audio != null && CurSound.audio.isPlaying == true )
			{
				CurSound.audio.Stop();
			}
		}
		
		// NameCreate ends with a fade, destruction of the NPCs and camera, and a stop to camera
		// effects. It then switches mode (value 4) and sends the lobby event carrying iEmptySlot.
		switch ( CurScene )
		{
		case eEventScene.NameCreate:
			//Fade In
			CnEvent	Event	= new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)EventEffect.Fade);
			Event[0]		= (object)eFadeType.In;
			CnEvent.SendEvent( Event );

			//Destroy Objects
			Destroy( Selnorix );
			Destroy( DeeDee );
			Destroy( Computress );

			if ( PlayerCamera != null )
			{
				Destroy( PlayerCamera.gameObject );
			}

			//Stop Coroutine Mode
			CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.EVENT_CAMERAEFFECT, (int)EventCAMEffect.STOP_CAMERAEFFECT_ALL ) );

			//Change Camp
			CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.CHANGEMODE) {[0]=4});
			// The object initializer writes through the CnEvent indexer, like the separate
			// assignments used elsewhere.
			CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.LOBBY,0){[0]=iEmptySlot,[1]=0,[2]=(long)0,} );
			break;

		case eEventScene.SelectTutorial://튜토리얼 진입 분기점
			// With bPlayMovie true, the tutorial path runs StartTutorial; bEndFlag makes UpdateTut
			// stop doing anything after this.
			if ( bPlayMovie )
			{
				//Destroy Objects
				Destroy( Selnorix );
				Destroy( DeeDee );
				Destroy( Computress );

				if ( PlayerCamera != null )
				{
					Destroy( PlayerCamera.gameObject );
				}

				bEndFlag		= true;//튜토리얼 진입하는 경우
				StartTutorial();
			}
			else
			{
				ConnectServer();
				bEndFlag		= true;
			}
			break;
		}
	}

	//튜토리얼 캐릭터 서버로 전송
	void	StartTutorial()
	{
		// Switches mode (value 5), then passes the user object and UID on with LOGINSERVERINFO,
		// stops camera effects and silences all sound.
		CnEvent	Event	= new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.CHANGEMODE);
		Event[0]		= (object)5;
		CnEvent.SendEvent( Event );

		CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.LOGINSERVERINFO, 13) {[0]=5,[1]=userObject,[2]=iPC_UID} );

		if ( PlayerCamera != null )
		{
			Destroy( PlayerCamera.gameObject );
		}

		//Stop Coroutine Mode
		CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.EVENT_CAMERAEFFECT, (int)EventCAMEffect.STOP_CAMERAEFFECT_ALL ) );

		//sound
		SoundUtil.StopAllSound();
	}

	/// <summary>
	/// Sends the tutorial-save request with flag 1, then the character-select request for the same
	/// UID. Each packet size is taken from Marshal.SizeOf of its struct.
	/// </summary>
	void ConnectServer()
	{
		//Save
		sP_CL2LS_REQ_SAVE_CHAR_TUTOR SavePacket = new sP_CL2LS_REQ_SAVE_CHAR_TUTOR();
		SavePacket.iPC_UID						= iPC_UID;
		SavePacket.iTutorialFlag				= 1;

		CnEvent.SendPacket( Marshal.SizeOf( typeof( sP_CL2LS_REQ_SAVE_CHAR_TUTOR ) ), P_CL2LS.REQ_SAVE_CHAR_TUTOR, SavePacket );

		//Start
		sP_CL2LS_REQ_CHAR_SELECT	CharSelectPacket;
		CharSelectPacket			= new sP_CL2LS_REQ_CHAR_SELECT();
		CharSelectPacket.iPC_UID	= iPC_UID;

		CnEvent.SendPacket( Marshal.SizeOf( typeof( sP_CL2LS_REQ_CHAR_SELECT ) ), P_CL2LS.REQ_CHAR_SELECT, CharSelectPacket );

		if ( PlayerCamera != null )
		{
			Destroy( PlayerCamera.gameObject );
		}

		//Stop Coroutine Mode
		CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.EVENT_CAMERAEFFECT, (int)EventCAMEffect.STOP_CAMERAEFFECT_ALL ) );
	}

	/// <summary>
	/// Handles the login chain: a character-select success sends a shard request, and a shard
	/// success stores the serial key, connects to the front-end server and sends PC enter. A
	/// PC-enter success switches mode and forwards the packet to the lobby.
	/// </summary>
	public void ReceivePacket( CnEvent myEvent )
	{
		// Slot 0 must hold a csSocketData; a null value is ignored.
		csSocketData Data = (csSocketData)myEvent[0];

		if ( Data == null )
		{
			return;
		}

		uint PType = Data.GetPacketType();
		switch ( PType )
		{
		case (uint)P_LS2CL.REP_CHAR_CREATE_FAIL:
			{
				Logger.Log("P_LS2CL_REP_CHAR_CREATE_FAIL");
				sP_LS2CL_REP_CHAR_CREATE_FAIL Packet = Data.GetStructT<sP_LS2CL_REP_CHAR_CREATE_FAIL>(0);
				Logger.Log(Packet.iErrorCode.ToString());
			}
			break;

		case (uint)P_LS2CL.REP_CHAR_CREATE_SUCC:
			break;

		case (uint)P_LS2CL.REP_CHAR_SELECT_SUCC:
			{
				// Shard 0 is used unless the locale is UnitedState or THAI. Those two ask through
				// LOGINSERVERINFO and read slot 0 back after SendEvent, relying on the handler to
				// write the answer into the same event.
				int myShard = 0;

				if ( localized.local == eLocal.UnitedState )//mg port
				{
					CnEvent caller		= new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.LOGINSERVERINFO, 10 ) {[0] = 1 };
					CnEvent.SendEvent( caller );
					myShard = (int)caller[0];
				}
				else if( localized.local == eLocal.THAI )
				{
					CnEvent caller		= new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.LOGINSERVERINFO, 2) {[0] = 26 };
					CnEvent.SendEvent( caller );
					myShard = (int)caller[0];
				}

				Logger.Log("P_LS2CL_REP_CHAR_SELECT_SUCC");

				sP_CL2LS_REQ_SHARD_SELECT ShardSelectPacket = new sP_CL2LS_REQ_SHARD_SELECT();
				// Narrowed to sbyte, so the shard number must be in -128..127.
				ShardSelectPacket.ShardNum = (sbyte)myShard;

				CnEvent SenderShard = new CnEvent( (int)CnEvent.EventType.SEND_PACKET, (int)CnEvent.Send_Packet.SENDTOLOGINSERVER );
				csSocketData MSGShard = new csSocketData();
				MSGShard.InitPacket( Marshal.SizeOf(typeof(sP_CL2LS_REQ_SHARD_SELECT)), P_CL2LS.REQ_SHARD_SELECT );
				MSGShard.SetStruct( ShardSelectPacket , 0);
				SenderShard[0] = MSGShard;
				CnEvent.SendEvent( SenderShard );
				
			}
			break;

		case (uint)P_LS2CL.REP_SHARD_SELECT_SUCC:
			{
				Logger.Log("sP_LS2CL_REP_SHARD_SELECT_SUCC");

				sP_LS2CL_REP_SHARD_SELECT_SUCC Packet = Data.GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>( 0 );
				long serialKey = Packet.iEnterSerialKey;

				//게임 서버 들어갈때 필요한 EnterSerialKey 저장
				CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.ENTERSERIALKEY ) {[0] = serialKey } );
				CnEvent	Result = new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.GAMESERVERINFO );//mg port
				CnEvent.SendEvent( Result );
				// The value returned in Result[0] is added to the server-supplied port before
				// connecting.
				int iDelta = (int)Result[0];
				CnEvent Helper		= new CnEvent( (int)CnEvent.EventType.SEND_PACKET, 0 );
				System.Text.Encoding	euckr	= System.Text.Encoding.Default;
				// The IP bytes from the packet are decoded with Encoding.Default.
				Helper[0] = euckr.GetString( Packet.g_FE_ServerIP );
				Helper[1] = Packet.g_FE_ServerPort + iDelta;
				CnEvent.SendEvent( Helper );

				//여기 성공 하면 다음과같이 보낸다
				if ( ( (int)Helper.iReturn == 0 ) )
				{
					CnEvent UserID				= new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.USERID );
					CnEvent.SendEvent( UserID );
					string ID					= (string)UserID[0];

					//PC_ENTER
					sP_CL2FE_REQ_PC_ENTER EnterPacket			= new sP_CL2FE_REQ_PC_ENTER();

					EnterPacket.szID			= ID;
					EnterPacket.iEnterSerialKey = serialKey;

					CnEvent Sender		= new CnEvent( (int)CnEvent.EventType.SEND_PACKET, (int)CnEvent.Send_Packet.SENDTOLOGINSERVER );
					csSocketData MSG	= new csSocketData();
					MSG.InitPacket( Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ENTER)), P_CL2FE.REQ_PC_ENTER );
					MSG.SetStruct( EnterPacket, 0);

					Sender[0]			= MSG;

					CnEvent.SendEvent( Sender );					//EnterPacket 보낸다
				}

				// Marks the event as handled whatever the connect result was.
				myEvent.iReturn			= 1;
			}
			break;

		case (uint)P_LS2CL.REP_SHARD_SELECT_FAIL:
			{
				sP_LS2CL_REP_SHARD_SELECT_FAIL Packet = Data.GetStructT<sP_LS2CL_REP_SHARD_SELECT_FAIL>( 0 );
				Logger.Log(string.Format("sP_LS2CL_REP_SHARD_SELECT_FAIL : {0}", Packet.iErrorCode));
				// Error codes 0, 1 and 2 each show a message box (193, 194 and 195 in turn) tagged
				// "ShardSelectFail"; any other code is only logged.
				switch (Packet.iErrorCode)
				{
					case 0:
						Logger.Log( Packet.iErrorCode.ToString() + " Enter fail: Shard number error" );
						cnSystemMessageManager.SendSystemMessageBox( gameObject, 193, "ShardSelectFail", "" );
						break;
					case 1:
						Logger.Log( Packet.iErrorCode.ToString() + " Enter fail: Shard connection error" );
						cnSystemMessageManager.SendSystemMessageBox( gameObject, 194, "ShardSelectFail", "" );
						break;
					case 2:
						Logger.Log( Packet.iErrorCode.ToString() + " Enter fail: Selected character error" );
						cnSystemMessageManager.SendSystemMessageBox( gameObject, 195, "ShardSelectFail", "" );
						break;
				}
			}
			break;

		case (uint)P_FE2CL.REP_PC_ENTER_SUCC:
			{
				CnEvent	Event	= new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.CHANGEMODE);
				Event[0]		= (object)5;
				CnEvent.SendEvent( Event );

				sP_FE2CL_REP_PC_ENTER_SUCC Packet = Data.GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>( 0 );
				CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.LOBBY, 4) {[0]=Packet} );

				// Records the server time from the enter reply.
				GameFrame.uiServerTime			= Packet.uiSvrTime;
			}
			break;
		}
	}
	/// <summary>
	/// Shares its name with the string passed with the shard-failure message boxes. When the
	/// SEND_PACKET type-1 request returns 0, it switches mode (value 1) and closes the work popup.
	/// Outside the editor, it also stops camera effects, suspends world updates and calls the
	/// page's HomePage function through Application.ExternalCall.
	/// </summary>
	void ShardSelectFail()
	{
		CnEvent	localizecheck = new CnEvent( (int)CnEvent.EventType.SEND_PACKET, 1 );
		CnEvent.SendEvent( localizecheck );

		if ( (int)localizecheck.iReturn == 0 )
		{
			CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.CHANGEMODE ) {[0] = 1 } );
			CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.ELEMENT_TYPE_BROAD, (int)CnEvent.TypeBroad.LOBBY, 8 ) );//작업 팝업 닫기.

			if ( Application.isEditor == false )
			{
				cnSystemMessageManager.SetFocusOUt(true);
				CnEvent.SendEvent( new CnEvent( (int)CnEvent.EventType.EVENT_CAMERAEFFECT, (int)EventCAMEffect.STOP_CAMERAEFFECT_ALL ) );
				WorldDataContainer.SkipUpdate( true );//스테이지변경 방지
				GameFrame.bSaveResolution = false;
				Application.ExternalCall( "HomePage", gameObject );
			}
		}
	}
}
