/*
 * Draws a top-centre info panel for the current target (monster, other player or NPC) with Unity's
 * immediate-mode GUI, and animates hit feedback on the monster HP bar. MobInfo takes the selected
 * Transform, or null to clear, and fills the name, level, HP fractions, icons and display type
 * from the target's components; when HP drops it starts a shake and holds a ghost segment.
 * OnOwnGUI advances that feedback through StepMobFeedback, then calls the matching DoWindow method
 * with its rect centred on the screen. hpValue is the target fraction, and mobDisplayHp and
 * mobFillHp trail it between frames.
 */
using UnityEngine;

public class PriteLioMonster_info : MonoBehaviour
{
	/// <summary>
	/// Holds the raw HP seen on the previous MobInfo call, so the next call can tell damage from
	/// healing; it stays -1 until the first target is set.
	/// </summary>
	int mobPrevHP = -1;

	/// <summary>
	/// Shake lasts kMobShakeDur seconds, and its amplitude runs from the min to the max pixel
	/// value. The ghost waits kMobGhostHold seconds, then drains at kMobGhostSpeed HP-fraction per
	/// second, while the solid fill rises at kMobHealSpeed.
	/// </summary>
	const float kMobShakeDur = 0.30f;
	const float kMobShakeMinPx = 5f;
	const float kMobShakeMaxPx = 18f;
	static readonly Color kMobGhostColor = new Color(1f, 0.30f, 0.20f, 0.9f);
	const float kMobGhostHold = 0.15f;
	const float kMobGhostSpeed = 0.85f;
	const float kMobHealSpeed = 0.85f;

	/// <summary>
	/// mobDisplayHp is the right edge of the tinted ghost segment and mobFillHp is the width
	/// fraction of the solid bar; both are moved toward hpValue by StepMobFeedback.
	/// </summary>
	float mobDisplayHp = 0.5f;
	float mobFillHp = 0.5f;
	float mobGhostHold;
	float mobShakeTime, mobShakeDur, mobShakeMag;
	Vector2 mobShakeOffset;

	/// <summary>
	/// All three arrays have three slots, sized by Max. ABC_Win is indexed by eABC_WinType, while
	/// ABCIcon and ABCEffect are indexed by the mob's iStyle.
	/// </summary>
	public Texture[] ABC_Win = new Texture[(int)eABC_WinType.Max];
	public Texture[] ABCIcon = new Texture[(int)eABC_WinType.Max];
	public Texture[] ABCEffect = new Texture[(int)eABC_WinType.Max];
	public Rect ABCIcon_Rect = new Rect(28, 53, 21, 21);
	public Rect ABCEffect_Rect = new Rect(6, -13, 58, 72);
	
	public GUISkin   pMenuSkin;
	public Texture backNpcTexture;
	public Texture backMobTexture;
	public Texture backUserTexture;
	public Texture backNanoTexture;
	public Texture DiskFrontTexture;
	public Texture FreeChatTexture;
	public Texture DangerTexture;
	
	public Texture barTexture;
	
	// 현대 UI를 위한 사각형
	
	public Rect WindowUserRect = new Rect(0, 5, 255, 66);
	public Rect WindowMobRect  = new Rect(0, 5, 290, 66);
	
	public Rect NanoRect = new Rect(101, 38, 154, 29);
	/// <summary>
	/// Width and height are copied from the chosen ABC_Win texture at draw time; the position stays
	/// at the group's origin.
	/// </summary>
	Rect ABC_Rect = new Rect(0,0,0,0);
	
	public Rect name_Rect = new Rect(70, 0, 190, 20);
	public string name_String = "monster";
	
	public Rect level_textRect = new Rect(90, 23, 60, 20);
	public string level_textString = "10";
	
	public Rect iconRect = new Rect(5, -3, 64, 64);
	
	public Rect mob_hpRect = new Rect(58, 22, 199, 4);
	public Rect hpRect = new Rect(58, 22, 186, 4);
	
	public Rect FreeChatRect = new Rect(3, 10, 18, 14);
	
	public Rect nanoname_Rect = new Rect(121, 35, 100, 20);
	public string nanoname = "nano";
	public Rect nano_hpRect = new Rect(119, 57, 104, 4);
	public Rect nano_SkillRect = new Rect(226, 40,26 ,26);
	
	public Rect mop_SkillRect = new Rect(260, 7,26, 26);
	
	public Transform InfoAvatar;
	public GameObject UserCamera;
	
	public Texture Skill_icon;
	public			bool		RenderNano = false;
	
	private			bool		bFreeChat = false;
	
	public AvatarType displaytype;
	
	public float hpValue = 0.5f;
	public float nano_hpValue = 1.0f;
	
	int iStyle;
	
	bool             bRender = false;
	
	NpcMoveController pViewNpc = null;
	Transform		  myuser = null;
	
	NanoContainer container;
	
	int iABC_Type;
	
	PriteLioSkillBuffIcon	 buffIcon;
	
	Rect RenderRect;
	Rect progress;
	
	public bool InfoRender
	{
		get
		{
			return bRender;
		}
	}
	
	/// <summary>
	/// DoWindowMob returns before drawing anything while container is null, so this must run before
	/// a mob panel can appear.
	/// </summary>
	void SetAvatar(Transform tr)
	{
		myuser = tr;
		container = myuser.GetComponent(typeof(NanoContainer)) as NanoContainer;
	}
	
	enum eABC_WinType
	{
		Win, Tie, Lose, Max
	};
	
	/// <summary>
	/// Replaces the prefab reference with a live child instance; MobInfo switches it on only for
	/// other players, whose portrait DoWindowUser draws through it.
	/// </summary>
	void Awake()
	{
		UserCamera = Instantiate(UserCamera) as GameObject;
		
		UserCamera.transform.parent = transform;
		
		buffIcon = GetComponent(typeof(PriteLioSkillBuffIcon)) as PriteLioSkillBuffIcon; 
	}
	
	public void OnOwnGUI()
	{
		// The scale is applied before every branch, including the early return that draws only the
		// danger banner.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopCenter);
		if (!bRender)
		{
			GUI.skin = pMenuSkin;
			if (GameCondition.IsEventCondition(eCondition.eC_Combat)
				&& DangerTexture)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2 - DangerTexture.width / 2, 0,
					DangerTexture.width, DangerTexture.height), DangerTexture);
			}
			return;
		}
		
		GUI.skin = pMenuSkin;
		
		GUI.depth = 11;
		
		switch(displaytype)
		{
		case AvatarType.eMOB:
			// Feedback is stepped before the rect is built, so this frame's shake offset is used.
			// Example: width 290 on a 1280-wide screen gives x = 640 - 145 = 495, plus the shake.
			StepMobFeedback();
			RenderRect = WindowMobRect;
			RenderRect.x += Screen.width / 2 - (WindowMobRect.width / 2)
				+ mobShakeOffset.x;
			RenderRect.y += mobShakeOffset.y;
			RenderRect.height+= 10;
			DoWindowMob(RenderRect);
			break;
		case AvatarType.eOTHERUSER:
			RenderRect = WindowUserRect;
			RenderRect.x += Screen.width / 2 - (WindowUserRect.width / 2);
			DoWindowUser(RenderRect);
			break;
		case AvatarType.eNPC:
			RenderRect = WindowUserRect;
			RenderRect.x += Screen.width / 2 - (WindowUserRect.width / 2);
			DoWindowNpc(RenderRect);
			break;
		}
	}
	
	
	void DoWindowNpc(Rect nRect)
	{
		GUI.BeginGroup(nRect);
		GUI.skin = pMenuSkin;
		GUI.DrawTexture(WindowUserRect, backNpcTexture);
		
		GUI.Label(name_Rect, name_String);
		
		if(pViewNpc != null && pViewNpc.pMobIcon != null)
			GUI.Label(iconRect, pViewNpc.pMobIcon);
		
		GUI.DrawTexture(new Rect(1,49,69 , 23), DiskFrontTexture);
		 
		GUI.EndGroup();
	}
	
	void DoWindowMob(Rect nRect)
	{
		if(container == null) return;
		
		GUI.BeginGroup(nRect);
		GUI.DrawTexture(WindowMobRect, backMobTexture);
		
		GUI.DrawTexture(new Rect(1,49,69 , 23), DiskFrontTexture);
		
		GUI.Label(name_Rect, name_String);
		
		GUI.Label(level_textRect, level_textString);
		
		GUI.DrawTexture(ABCEffect_Rect, ABCEffect[iStyle]);
		
		if(pViewNpc != null && pViewNpc.pMobIcon != null)
			GUI.Label(iconRect, pViewNpc.pMobIcon);
		
		GUI.DrawTexture(ABCEffect_Rect, ABCEffect[iStyle]);
		GUI.Label(ABCIcon_Rect, ABCIcon[iStyle]);

		// The ghost covers the span from hpValue to mobDisplayHp. Example: x 58, width 199,
		// hpValue 0.4, display 0.7 gives x 137.6 and width 59.7. The 0.0005 margin skips slivers.
		if (mobDisplayHp > hpValue + 0.0005f)
		{
			Rect gr = mob_hpRect;
			gr.x = mob_hpRect.x + mob_hpRect.width * hpValue;
			gr.width = mob_hpRect.width * (mobDisplayHp - hpValue);
			// The colour is restored so the solid bar and later draws are not tinted.
			Color saved = GUI.color;
			GUI.color = kMobGhostColor;
			GUI.DrawTexture(gr, barTexture);
			GUI.color = saved;
		}

		progress = mob_hpRect;
		progress.width *= mobFillHp;
		GUI.DrawTexture(progress, barTexture);
		
		if(Skill_icon != null)
			GUI.DrawTexture(mop_SkillRect, Skill_icon);
		
		if(container.m_pCurNano)
		{
			int NanoStyle = container.GetStyle();
			
			// With styles 0 to 2 each style beats one and loses to one: a difference of 1 or -2
			// wins. Example: mob 2 against nano 1 wins, mob 0 against nano 2 wins, mob 1 against
			// nano 2 loses.
			if(iStyle == NanoStyle)			 iABC_Type = (int)eABC_WinType.Tie;
			else if(iStyle - NanoStyle == 1||
				iStyle - NanoStyle == -2)  iABC_Type = (int)eABC_WinType.Win;
			else							 iABC_Type = (int)eABC_WinType.Lose;
			
			ABC_Rect.width = ABC_Win[iABC_Type].width;
			ABC_Rect.height = ABC_Win[iABC_Type].height;
			
			GUI.DrawTexture(ABC_Rect, ABC_Win[iABC_Type]);
		}
		 
		GUI.EndGroup();
	}
	
	void DoWindowUser(Rect nRect)
	{
		GUI.BeginGroup(nRect);
		GUI.DrawTexture(WindowUserRect, backUserTexture);
		
		GUI.Label(name_Rect, name_String);

		GUI.Label(level_textRect, level_textString);

		// This bar uses hpValue directly, without the mob panel's ghost or fill animation.
		progress = hpRect;
		progress.width *= hpValue;
		GUI.DrawTexture(progress, barTexture);
		
		AvatarUtil.DrawCamera(iconRect, UserCamera.camera, GlobalUIScaler.GUIAnchor.TopCenter);
		
		if(bFreeChat)
			GUI.DrawTexture(FreeChatRect, FreeChatTexture);
		
		if(RenderNano)
		{
			GUI.DrawTexture(NanoRect, backNanoTexture);
			
			progress = nano_hpRect;
			progress.width *= nano_hpValue;
			GUI.DrawTexture(progress, barTexture);
		
			GUI.DrawTexture(nano_SkillRect, Skill_icon);
			
			GUI.Label(nanoname_Rect, nanoname);
			
		}
		
		GUI.DrawTexture(new Rect(1,49,69 , 23), DiskFrontTexture);
		
		GUI.EndGroup();
	}
	
	public void MobInfo(Transform obj)
	{
		// Clearing InfoAvatar makes the next non-null target count as a swap, so its setup and HP
		// snapping run again.
		if (obj == null)
		{
			bRender = false;
			UserCamera.active = false;

			InfoAvatar = null;
			
			buffIcon.UpdateIconListForNPC(null);
			
			return;
		}
		
		bRender = true;

		Status pStatus = obj.GetComponent(typeof(Status)) as Status;
		
		// Buff icons are refreshed only for monsters and other players.
		if(pStatus.iType == (int)AvatarType.eMOB ||
		   pStatus.iType == (int)AvatarType.eOTHERUSER) buffIcon.UpdateIconListForNPC(obj);
		   
		// Capped at 1. Example: 300/400 gives 0.75; a level of 7 is shown as "07".
		hpValue = Mathf.Min(1f, (float)pStatus.iCurHP/(float)pStatus.iMaxHP);
		level_textString = pStatus.iLevel.ToString("00");

		int nextHP = pStatus.iCurHP;
		if (InfoAvatar != obj)
		{
			// Target swap — snap everything so the burst lands at the
			// current HP value instead of animating from the previous
			// mob's leftover state.
			mobPrevHP = nextHP;
			mobDisplayHp = hpValue;
			mobFillHp    = hpValue;
			mobGhostHold = 0f;
			mobShakeTime = 0f;
			mobShakeMag  = 0f;
			mobShakeOffset = Vector2.zero;
		}
		else if (nextHP < mobPrevHP && pStatus.iMaxHP > 0)
		{
			float dmgFrac = (float)( mobPrevHP - nextHP ) / (float)pStatus.iMaxHP;
			TriggerMobShake(dmgFrac);
			mobGhostHold = kMobGhostHold;
			mobPrevHP = nextHP;
		}
		else
		{
			// On healing the ghost snaps to the new value and the fill climbs gradually. Equal HP
			// only records the value.
			if (nextHP > mobPrevHP)
			{
				mobDisplayHp = hpValue;
				mobGhostHold = 0f;
			}
			mobPrevHP = nextHP;
		}
		
		// Nano HP is refreshed on every call. If a nano appears while its panel is hidden,
		// InfoAvatar is cleared so the one-time setup below reruns and turns the panel on.
		if(pStatus.iType == (int)AvatarType.eOTHERUSER)
		{
			NanoContainer Cline = obj.GetComponent(typeof(NanoContainer)) as NanoContainer;
			
			if(Cline.m_pCurNano)
			{
				if(RenderNano == false)
				{
					InfoAvatar = null;
				}
				else
				{
					Status pNanoStatus = Cline.m_pCurNano.GetComponent(typeof(Status)) as Status;
					nano_hpValue = Mathf.Min(1f, (float)pNanoStatus.iCurHP/(float)pNanoStatus.iMaxHP);
				}
				  
			}
			else
			{
				RenderNano = false;				
			}
		}
		
		// The rest is one-time setup, done only when the target changes.
		if(InfoAvatar == obj)
		{
			return;
		}
		
		// The previous target's skill icon is switched off before it is replaced.
		if(InfoAvatar)
		{
			PrintName pName = 
				InfoAvatar.GetComponent(typeof(PrintName)) as PrintName;
			
			if(pName)
			{
				pName.SetSkillIcon(false);
			}
		}
		
		InfoAvatar = obj;
		
		switch ( pStatus.iType )
		{
		case (int)AvatarType.eOTHERUSER:
			{
				UserCamera.active = true;
				
				(UserCamera.GetComponent(typeof(cnCharRenderCamera))
					as cnCharRenderCamera).SetAvatar(obj);
					
				cnAvatarStatus pCstatus = 
					obj.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				
				name_String = pCstatus.szFirstName + " " + pCstatus.szLastName;		
				displaytype = AvatarType.eOTHERUSER;
				// The free-chat marker is shown only when the target is not muted (special state 64).
				bFreeChat = !pStatus.CheckSpecialState(
					CompressedState.SUE);
				
				NanoContainer Cline = obj.GetComponent(typeof(NanoContainer)) as NanoContainer;
				
				if(Cline.m_pCurNano)
				{
					RenderNano = true;
					
					NanoMoveController NanoMove = 
					Cline.m_pCurNano.GetComponent(typeof(NanoMoveController)) as NanoMoveController;
				
				
					nanoname = NanoMove.m_pStringData.m_strName;
					
					
					Status pNanoStatus = Cline.m_pCurNano.GetComponent(typeof(Status)) as Status;
					nano_hpValue = Mathf.Min(1f, (float)pNanoStatus.iCurHP/(float)pNanoStatus.iMaxHP);
			
					 
					// The skill id gives a SkillElement, whose m_iIcon is looked up as an
					// IconElement and turned into the texture.
					SkillElement skill = 
						(SkillElement)TableContainer.GetTableData((int)eTABLE.NANOSKILL, 0, Cline.m_iNanoSkill);
				
					IconElement eicon = 
						(IconElement)TableContainer.GetTableData((int)eTABLE.NANOSKILL, 2, skill.m_iIcon);
				
					Skill_icon = AvatarUtil.GetIconTexture(eicon, 0);
				}
				else
				{
					RenderNano = false;				
				}
			}
			break;
		case (int)AvatarType.eMOB:
			{
				UserCamera.active = false;
				
				name_String = ((PrintName)obj.GetComponent(typeof(PrintName))).GetName();
				pViewNpc = obj.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
				
				// NPC types from eNT_TEST upward get the NPC window, which has no HP bar. Others
				// get the mob window; with no active skill Skill_icon is null, so DoWindowMob
				// skips the skill draw.
				if(pViewNpc.pTable.m_iNpcType >= (int)eNPCTYPE.eNT_TEST) displaytype = AvatarType.eNPC;
				else
				{
					iStyle = pStatus.iStyle;
					displaytype = AvatarType.eMOB;
					if(pViewNpc.pTable.m_iActiveSkill1 > 0)
					{
						SkillElement skill = 
							(SkillElement)TableContainer.GetTableData((int)eTABLE.NANOSKILL, 0, pViewNpc.pTable.m_iActiveSkill1);
				
						IconElement eicon = 
							(IconElement)TableContainer.GetTableData((int)eTABLE.NANOSKILL, 2, skill.m_iIcon);
				
						Skill_icon = AvatarUtil.GetIconTexture(eicon, 0);
					}else
						Skill_icon = null;
				}
			}
			break;
		}
	}

	/// <summary>
	/// The square root makes small hits visible. Example: dmgFrac 0.25 gives sqrt 0.5, so 5 + 13 ×
	/// 0.5 = 11.5 px.
	/// </summary>
	void TriggerMobShake(float dmgFrac)
	{
		float f = Mathf.Clamp(dmgFrac, 0f, 1f);
		mobShakeMag = Mathf.Lerp(kMobShakeMinPx, kMobShakeMaxPx, Mathf.Sqrt(f));
		mobShakeDur = kMobShakeDur;
		mobShakeTime = kMobShakeDur;
	}

	void StepMobFeedback()
	{
		// Only Repaint advances the state, so deltaTime is used once per frame even though the GUI
		// is called for several events.
		if (Event.current.type != EventType.Repaint) return;

		float dt = Time.deltaTime;

		// The ghost waits out the hold, then drains without passing hpValue. Example: from 0.7 to
		// 0.4 takes about 0.35 s after the 0.15 s hold.
		if (mobDisplayHp > hpValue)
		{
			if (mobGhostHold > 0f)
			{
				mobGhostHold -= dt;
			}
			else
			{
				mobDisplayHp = Mathf.Max(hpValue, mobDisplayHp - dt * kMobGhostSpeed);
			}
		}
		else
		{
			mobDisplayHp = hpValue;
		}

		// The fill drops at once but rises: 0.4 to 0.75 takes about 0.41 s at 0.85 per second.
		if (mobFillHp > hpValue)	  mobFillHp = hpValue;
		else if (mobFillHp < hpValue) mobFillHp = Mathf.Min(hpValue, mobFillHp + dt * kMobHealSpeed);

		if (mobShakeTime > 0f)
		{
			mobShakeTime -= dt;
			if (mobShakeTime < 0f) mobShakeTime = 0f;
			// Amplitude falls with the square of the remaining time: halfway through, t is 0.5 and
			// amp is a quarter of mobShakeMag. The different sine rates and phase keep x and y out
			// of step.
			float t = mobShakeDur > 0f ? mobShakeTime / mobShakeDur : 0f;
			float amp = mobShakeMag * t * t;
			float ph = Time.time;
			mobShakeOffset = new Vector2(
				Mathf.Sin(ph * 91f) * amp,
				Mathf.Sin(ph * 113f + 1.3f) * amp);
		}
		else
		{
			mobShakeOffset = Vector2.zero;
		}
	}
}
