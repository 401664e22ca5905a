using UnityEngine;

public class PriteLioCharacter_info : MonoBehaviour
{
	// Damage-shake state. On an HP decrease the HUD jolts: a brief
	// amplitude-decaying sinusoidal offset applied to every panel element. On
	// large hits the amplitude saturates at kShakeMaxPx. Transient only —
	// the offset decays to zero in kShakeDur seconds.
	private const float kShakeDur = 0.3f;
	private const float kShakeMinPx = 5f;
	private const float kShakeMaxPx = 18f;

	private int     prevCurHP       = -1;
	private float   ghostHold       = 0f;
	private float   shakeTime       = 0f;
	private float   shakeDuration   = 0f;
	private float   shakeMag        = 0f;
	private Vector2 shakeOffset     = Vector2.zero;

	// Ghost HUD — a trailing bar behind the HP bar. On HP loss the bar HOLDS
	// for kGhostHold seconds, then DRAINS at kGhostSpeed frac/sec toward the
	// current HP. On HP gain the bar SNAPS to current HP and cancels any
	// in-progress hold.
	private const float kGhostHold  = 0.15f;  // seconds before drain fires
	private const float kGhostSpeed = 0.85f;  // frac/sec
	private const float kHealSpeed  = 0.85f;  // frac/sec fill rate on gain
	private float displayHpValue = 0.5f;
	private float fillHpValue    = 0.5f;

	public GUISkin pMenuSkin;
	public Texture DiskFrontTexture;
	public Rect WindowRect = new Rect(0, 6, 255, 66);
	public Rect character_nameRect = new Rect(60, 1, 190, 20);
	public string character_nameString = "firstname";
	public Rect character_level_textRect = new Rect(90, 24, 60, 20);
	public string character_level_textString = "01";
	public Texture backTexture;
	public Texture combatbackTexture;
	public Rect character_hpRect = new Rect(58, 23, 186, 4);
	public float character_hpValue = 0.5f;
	public Texture barTexture;
	public Rect user_characterRect = new Rect(7, 0, 60, 60);
	public Texture FreeChatTexture;
	public Rect FreeChatRect = new Rect(3, 10, 19, 14);
	
	public Texture ExpBar;
	public Texture ExpBonusBar;
	public Texture ExpBonusBack;
	public Texture ExpCursor;

	public Transform myuser;
	private Status mystatus;
	private bool bFreeChat;
	private cnOwnAvatarStatus myOwnStatus;
	
	public GameObject PlayerCamera;

	public GameObject mInventoryManager;
	private InventoryManagerScript mInventoryManagerScript;

	private bool bSetAvatar = false;

	private bool bBuggyCamera;
	private PriteLioGroup_info groupInfo;
	private PriteLioMonster_info mobInfo;
	private PriteLioSkillBuffIcon buffIcon;
	private PriteLioNano_info nanoInfo;
	private PriteLioWpnOverheat overheat;
	
	private void SetAvatar( Transform tr)
	{
		myuser = tr;
		mystatus = myuser.GetComponent( typeof( Status)) as Status;
		cnAvatarStatus avtStat = myuser.GetComponent( typeof( cnAvatarStatus)) as cnAvatarStatus;
		character_nameString = avtStat.szFirstName + " " + avtStat.szLastName;
		myOwnStatus = myuser.GetComponent( typeof( cnOwnAvatarStatus)) as cnOwnAvatarStatus;

		mInventoryManager = GlobalManager.GetManager( 11);
		mInventoryManagerScript = ( InventoryManagerScript)mInventoryManager.GetComponent( typeof( InventoryManagerScript));
		if( mInventoryManagerScript.OwnAvatar != null)
		{
			Destroy( mInventoryManagerScript.OwnAvatar);
		}
		mInventoryManagerScript.OwnAvatar = null;
		// The line after this reads OwnAvatar right away, so this relies on the CreateAvatar event
		// having created it before SendEvent returns.
		CnEvent.SendEvent( new CnEvent( 11, ( ushort)InventoryManagerScript.FuncType.SetAvatarClothes));
		myuser = mInventoryManagerScript.OwnAvatar.transform;
		PlayerCamera.SendMessage( "SetAvatar", mInventoryManagerScript.OwnAvatar.transform);

		// now we know we have our avatar, fetch neccesary components
		if( localized.WpnOverheat == eWpnOverheat.Flag)
		{
			overheat = base.GetComponent( typeof( PriteLioWpnOverheat)) as PriteLioWpnOverheat;
			// Overheat is only initialised when the flag is on; OnOwnGUI checks the same flag
			// before calling it.
			if( overheat)
				overheat.InitOverheat( tr);
		}
		bSetAvatar = false;
	}
	
	void Update ()
	{
		if( mystatus)
		{
			// Min caps the fraction at 1 so HP above max never draws a bar wider than its rect.
			character_hpValue = Mathf.Min( 1f, ( float)mystatus.iCurHP / ( float)mystatus.iMaxHP);
			character_level_textString = mystatus.iLevel.ToString( "00");
			bFreeChat = !mystatus.CheckSpecialState( CompressedState.SUE);

			int curHp = mystatus.iCurHP;
			// prevCurHP starts at -1, which no HP reading produces, so this branch runs only on
			// the first frame with a status.
			if( prevCurHP < 0)
			{
				// First reading — start both bars at the current HP.
				displayHpValue = character_hpValue;
				fillHpValue    = character_hpValue;
			}
			else if( curHp < prevCurHP)
			{
				int lost = prevCurHP - curHp;
				if( mystatus.iMaxHP > 0f)
				{
					float dmgFrac = ( float)lost / ( float)mystatus.iMaxHP;
					TriggerShake( dmgFrac);
					// Arm the hold — the ghost bar stalls at the previous HP
					// before the drain below starts pulling displayHpValue
					// toward the new lower character_hpValue. Each new hit
					// re-arms the hold.
					ghostHold = kGhostHold;
				}
			}
			else if( curHp > prevCurHP)
			{
				// Heal, item, or any HP gain — ghost bar snaps and cancels hold.
				displayHpValue = character_hpValue;
				ghostHold = 0f;
			}
			// Stored after the comparisons so the next frame compares against this frame's HP.
			prevCurHP = curHp;
		}

		// Tick ghost bar toward character_hpValue every frame.
		float dt = Time.deltaTime;
		if( displayHpValue > character_hpValue)
		{
			// Loss: hold for kGhostHold so the bar visibly stalls at the
			// previous HP, then drain displayHpValue toward
			// character_hpValue at kGhostSpeed frac/sec, clamped at
			// character_hpValue.
			if( ghostHold > 0f)
			{
				ghostHold -= dt;
			}
			else
			{
				// Max keeps the drain from going below current HP. For example, losing half the
				// bar holds for 0.15 s, then drains 0.5 / 0.85 ≈ 0.59 s.
				displayHpValue = Mathf.Max( character_hpValue, displayHpValue - dt * kGhostSpeed);
			}
		}
		else
		{
			// Gain or no change: ghost bar follows current HP.
			displayHpValue = character_hpValue;
		}

		// HP bar drops to character_hpValue at once and fills up toward it
		// at kHealSpeed.
		if( fillHpValue > character_hpValue)
		{
			// Loss is shown at once on the main bar, so the band between it and displayHpValue is
			// the ghost.
			fillHpValue = character_hpValue;
		}
		else if( fillHpValue < character_hpValue)
		{
			fillHpValue = Mathf.Min( character_hpValue, fillHpValue + dt * kHealSpeed);
		}

		// Damage-shake envelope. Decay is quadratic in time so the early
		// part of the shake is what reads as "impact" and the tail simply
		// fades. shakeOffset is sampled each frame and applied at every
		// Shift() call below.
		if( shakeTime > 0f)
		{
			shakeTime -= dt;
			if( shakeTime < 0f) shakeTime = 0f;
			// Guards the division when no shake has been triggered. Halfway through (0.15 of 0.3
			// s) env is 0.5, so amp is a quarter of shakeMag.
			float env = shakeDuration > 0f ? ( shakeTime / shakeDuration) : 0f;
			float amp = shakeMag * env * env;
			float t = Time.time;
			// The two different frequencies and the phase offset keep x and y out of step, so the
			// jolt is not a straight diagonal line.
			shakeOffset = new Vector2(
				Mathf.Sin( t * 91f) * amp,
				Mathf.Sin( t * 113f + 1.3f) * amp
			);
		}
		else
		{
			shakeOffset = Vector2.zero;
		}

		// Re-create the own avatar and retarget the camera whenever the
		// inventory manager has lost it.
		if( mInventoryManagerScript != null &&
			( Object)mInventoryManagerScript.OwnAvatar == null)
		{
			// The first check is needed because mInventoryManagerScript stays null until SetAvatar
			// has run.
			CnEvent.SendEvent( new CnEvent( 11, ( ushort)InventoryManagerScript.FuncType.SetAvatarClothes));
			myuser = mInventoryManagerScript.OwnAvatar.transform;
			PlayerCamera.SendMessage( "SetAvatar", mInventoryManagerScript.OwnAvatar.transform);
		}
	}
	
	void Start()
	{
		bBuggyCamera = BuggyCameraFrustum();
		groupInfo = base.GetComponent( typeof( PriteLioGroup_info)) as PriteLioGroup_info;
		mobInfo = base.GetComponent( typeof( PriteLioMonster_info)) as PriteLioMonster_info;
		buffIcon = base.GetComponent( typeof( PriteLioSkillBuffIcon)) as PriteLioSkillBuffIcon;
		nanoInfo = base.GetComponent( typeof( PriteLioNano_info)) as PriteLioNano_info;
		
		// This overrides any width set in the inspector, forcing the portrait to 50 px.
		user_characterRect = new Rect( 7, 0, 50, 60);
	}
	
	private bool BuggyCameraFrustum()
	{
		// buggy gma x3100, in encamp/lost are clipped aggressively so...
		return SystemInfo.graphicsDeviceVersion == "OpenGL 1.2 [1.2 APPLE-1.5.24]" &&
				SystemInfo.graphicsDeviceName == "Intel GMA X3100 OpenGL Engine";
    }
    
    private void Awake()
    {
    	// Swaps the prefab reference for a live copy. Parenting it to this object means it is
    	// destroyed together with the HUD.
    	PlayerCamera = Instantiate( PlayerCamera) as GameObject;
    	PlayerCamera.transform.parent = transform;
    }
    
    public void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale
			( GlobalUIScaler.GUIAnchor.TopLeft);
	        OnOwnGUI ();
	}
	
	public void OnOwnGUI()
	{
		if( !GameFrame.IsReadyForPlay())
			return;

		// Sub-panels re-enable the GUI below, so a popup disables only the elements drawn before
		// that point.
		if( cnSystemMessageManager.IsSysPopUp())
			GUI.enabled = false;
		else
			GUI.enabled = true;

		GUI.depth = 10;

		GUI.skin = pMenuSkin;

		// The state above is set for every event, but drawing happens only on Repaint, so layout
		// and input events draw nothing.
		if( Event.current.type != EventType.Repaint)
			return;

		// EXP bar
		if( localized.expBartype == eExpBar.Flag)
		{
			GUI.Label( new Rect( 0, 0, Screen.width, 7), "", pMenuSkin.GetStyle( "expbar"));
			if( myOwnStatus)
			{
				// Clamped to 0..1 so the bar stays inside its 7 px side margins.
				float expPointPerc = Mathf.Max( 0f, Mathf.Min( 1f, ( float)myOwnStatus.iFusionMatter / ( float)myOwnStatus.iMaxFusionMatter));
				if( myOwnStatus.iFatigureValue > 0)
				{
					// The bonus range is the experience plus the fatigue value, drawn behind the
					// normal fill.
					float expFatigPointPerc = Mathf.Max( 0f, Mathf.Min( 1f,
						( float)( myOwnStatus.iFusionMatter + myOwnStatus.iFatigureValue) / ( float)myOwnStatus.iMaxFusionMatter));
					Rect rectBonus = new Rect (7, 1, Screen.width - 14, 3);
					Rect rectBonusCopy = rectBonus;
					rectBonus.width *= expFatigPointPerc;
					float bonusWidthRight = rectBonus.width + rectBonus.x;
					GUI.DrawTexture( rectBonus, ExpBonusBack);
					rectBonus = rectBonusCopy;
					rectBonus.width *= expPointPerc;
					GUI.DrawTexture( rectBonus, ExpBonusBar);
					// The cursor's x is kept between 7 and Screen.width - 9, so the 3 px cursor
					// stays on screen at 0 % and at full bonus.
					GUI.DrawTexture( new Rect( Mathf.Max(7, Mathf.Min(bonusWidthRight, Screen.width - 7 - 2)), 0, 3, 5), ExpCursor);
				}
				else
				{
					Rect rect = new Rect (7, 1, Screen.width - 14, 3);
					rect.width *= expPointPerc;
					GUI.DrawTexture( rect, ExpBar);
				}
			}
		}

		// Sampled once so every element of this panel moves by the same offset in this repaint.
		Vector2 d = shakeOffset;
		GUI.DrawTexture( Shift( WindowRect, d), backTexture);
		GUI.Label( Shift( character_nameRect, d), character_nameString);
    	GUI.Label( Shift( character_level_textRect, d), character_level_textString);

		Rect hpBarRect = Shift( character_hpRect, d);

		// Ghost bar: the band between the current HP and the trailing
		// displayHpValue, drawn in kGhostColor.
		if( displayHpValue > character_hpValue + 0.0005f)
		{
			Rect ghostRect = hpBarRect;
			// The ghost starts where current HP ends. For example, with 186 px, hp 0.4 and display
			// 0.6, it is drawn from x + 74.4 with a width of 37.2.
			ghostRect.x = hpBarRect.x + hpBarRect.width * character_hpValue;
			ghostRect.width = hpBarRect.width * ( displayHpValue - character_hpValue);
			Color prevColor = GUI.color;
			GUI.color = kGhostColor;
			GUI.DrawTexture( ghostRect, barTexture);
			// Restores the colour so later draws are not tinted.
			GUI.color = prevColor;
		}

		// HP bar.
		Rect windowRect = hpBarRect;
		windowRect.width *= fillHpValue;
		GUI.DrawTexture( windowRect, barTexture);
		
		if (!bBuggyCamera)
			AvatarUtil.DrawCamera( Shift( user_characterRect, d), PlayerCamera.camera, GlobalUIScaler.GUIAnchor.TopLeft);
	    
    	// GUI disk
    	GUI.DrawTexture( Shift( new Rect (1, 49, 69, 23), d), DiskFrontTexture);
    	
    	if (bFreeChat)
	    	GUI.DrawTexture( Shift( FreeChatRect, d), FreeChatTexture);
	    	
	    // optional - buff icons
		GUI.enabled = true;
		GUI.color = Color.white;
		
		buffIcon.OnOwnGUI();
	    
	    // optional - my current nano
		GUI.enabled = true;
		GUI.color = Color.white;
		
		nanoInfo.OnOwnGUI();
		// optional
		GUI.enabled = true;
		GUI.color = Color.white;
		
		mobInfo.OnOwnGUI();
		
		// optional
		GUI.enabled = true;
		GUI.color = Color.white;
		
		groupInfo.OnOwnGUI();
	    
		// optional
		if( localized.WpnOverheat == eWpnOverheat.Flag)
		{
			GUI.enabled = true;
			GUI.color = Color.white;
			
			overheat.OnOwnGUI();
		}
	}
	
	private static readonly Color kGhostColor = new Color( 1f, 0.3f, 0.2f, 0.9f);
	
	// Damage-shake trigger. Called from Update() when HP decreased. dmgFrac
	// is the per-hit damage as a fraction of max HP. The mapping is sqrt so
	// small hits already move the frame and big spikes saturate at
	// kShakeMaxPx.
	private void TriggerShake( float dmgFrac)
	{
		float clamped = Mathf.Clamp( dmgFrac, 0f, 1f);
		// Sqrt raises small hits. For example, dmgFrac 0.25 gives sqrt 0.5, so the magnitude is 5
		// + 0.5 × 13 = 11.5 px; 0 gives 5 and 1 or more gives 18.
		shakeMag = Mathf.Lerp( kShakeMinPx, kShakeMaxPx, Mathf.Sqrt( clamped));
		shakeDuration = kShakeDur;
		// A new hit restarts the full envelope instead of adding to the shake already running.
		shakeTime = kShakeDur;
	}

	// Offset a rect by the current shake envelope. Every element drawn in
	// OnOwnGUI passes through here so the whole panel — bg, name, level,
	// bar, ghost bar, disk overlay, FreeChat — shifts together as a unit.
	private Rect Shift( Rect r, Vector2 d)
	{
		// r is passed by value as a struct, so the caller's rect fields are left unchanged.
		r.x += d.x;
		r.y += d.y;
		return r;
	}
}
