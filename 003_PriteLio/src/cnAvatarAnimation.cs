using UnityEngine;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class cnAvatarAnimation
	: MonoBehaviour
{
    public Dictionary<string, AnimationClip> _oldAnimClips;
    bool testAnimPlaying = false;
    int weaponRestoreFrames = 0; // skip weapon copy for first N frames after restore
    int prevVehicle = 0;         // track vehicle transitions for wear bone restore
    int wearRestoreFrames = 0;   // extended wear restore after dismount
	float crossFadeLength = (float)0.15;
	private readonly float ogCrossFadeLength = (float)0.15;

    Transform waistBone;
    float leanAngle = 40.0f; //40 degree lean;
    float leanSpeed = 5.0f;
    float currentLean = 0;
    float _currentLean;
    int aniSliceParity;                    // 0 or 1, from this.GetInstanceID()&1
    Renderer[] cachedSkins;                // body skin refs
    public int animStride = 1;             // 0=paused, 1=every frame
    GameObject actor;
    bool bOwnUser = false;
    bool bOnlyOne = false;
    bool bLayerAnimation = false;
    public SwordTrailController swordTrail;

    public bool bWater = false;
    public bool bEmote = false;
    public bool bBroomstick = false;
    public bool bInvenMode = false;
    public int iVehicle = 0;
    public bool bZipLine = false;
    public bool bSlide = false;
    public bool bRope = false;

    AnimationState mainAniState;
    AnimationState upperAniState;

    cnAvatarThirdPersonMove personMove;
    public cnAvatarStatus avatarstatus;
    Status stat;

    AnimationState[] ArraniLeftState = new AnimationState[6];
    AnimationState[] ArraniRightState = new AnimationState[6];

    float fLeftTurn = 0, fRightTurn = 0;
    float fCurLeftTurn = 0, fCurRightTurn = 0;
    bool bUpLeftTurn = false;
    bool bUpRightTurn = false;
    bool bEmoteSend = false;
    bool bDash = false;

    string PrevAniName = "";
    public string curMainAniname = "";
    float fTurnTick = 2;
    AnimationTableScript aniscript;
    Dictionary<string, bool> loopNames = new Dictionary<string, bool>()
    {
        { "death", false },
        { "stun", false },
        { "luncher", false },
        { "luncherfly", false },
        { "slide", false },
        { "ropedown", false },
        { "spellomni", false },
        { "readyspell", false },
        { "inven", false },
        { "mount1", false },
        { "mount2", false },
        { "stand1", false },
        { "jump", false },
        { "run", false },
        { "runback", false },
        { "board_stand1", false },
        { "board_jump", false },
        { "board_run", false },
        { "board_runback", false },
        { "scooter_stand1", false },
        { "scooter_jump", false },
        { "scooter_run", false },
        { "scooter_runback", false },
        { "ready", false },
        { "sniper", false },
        { "swim", false },
        { "swimback", false },
        { "swimidle", false },
        { "swimleft", false },
        { "swimright", false },
        { "dance", false },
    };
    GameObject BroomStickObject;

    int iOldMoveDir = 0;
    int iCurMoveDir = 0;

    int iAttackAniNum = 1;
    bool bBroomFirst = false;
    bool bDlelay = false;
    float fDelayTime = 0;
    float fCurUpperTime = 0;
    float fCurMainTime = 0;
    bool bMainDelay = false;

	IEnumerator TestEffect()
	{
		EffectController.InstantiateEffect(743, transform.position, transform.rotation, false, null);
		yield return null;
	}

	/******************************************************************************
	 * Unity Methods
	 * ****************************************************************************/
	
	// Use this for initialization
	public void Start ()
	{
		AvatarAnimationChanger.SetAnimationWraps(actor);
		CnComponentManager.AddCnComponent<FFAnimationEventHandler>(actor, Enums.GUIType.None);
	}

	public bool IsSpecialAnimation()
	{
		if(bBroomstick || bZipLine || bRope)
		{
			Logger.Log("IsSpecialAnimation");
			
			return true;
		}		
		return false;
	}
	
	int Superiority(string name)
	{
		if(IndexOf(name, "die") || IndexOf(name, "death"))
			return 1;

		if(IndexOf(name, StrModifyForVehicle("jump")))
		{
			if(!bOwnUser)
				return 5;

			if(personMove == null)
				return 5;

			if(personMove.JumpFlag)
				return 2;

			return 5;
		}

		if(IndexOf(name, "attack"))
			return 2;

		if(IndexOf(name, "stand") || IndexOf(name, "ready"))
			return 3;

		if(IndexOf(name, "run"))
			return 4;

		return 5;
	}
	
	bool AnimationSuperiority(string str1, string str2)
	{
		int iPriorityCur = Superiority(str1);
		int iPriorityOld = Superiority(str2);

		if(iPriorityCur < iPriorityOld)
			return false;

		return true;
	}

	string StrModifyForVehicle(string str)
	{
		switch(iVehicle)
		{
		case (int)eVehicle.eV_NORMAL:
		default:
			return str;

		case (int)eVehicle.eV_HOVERBOARD:
			return "board_" + str;

		case (int)eVehicle.eV_BATTERYHOVER:
		case (int)eVehicle.eV_ENGINEHOVER:
			return "scooter_" + str;

		case (int)eVehicle.eV_DRONE:
			return "drone_" + str;
		}
	}
	
	bool IndexOf(string source, string com)
	{
		if(source.IndexOf(com) < 0)
			return false;

		return true;
	}

	/******************************************************************************
	 * animation
	 * ****************************************************************************/

	void CrossFadeQueued(string AniName, float fadeLength, QueueMode mode)
	{
		if(upperAniState && actor.animation.IsPlaying(upperAniState.name))
			actor.animation.Stop(upperAniState.name);
		
		if(mainAniState != null)
			PrevAniName = mainAniState.name;
		
		AnimationState aniState = actor.animation[AniName];
		
		if(aniState != null)
		{
			upperAniState = aniState;
			actor.animation.CrossFade(AniName, fadeLength);
		}

	}

	void CrossFade(string AniName, float fadeLength)
	{
		if(mainAniState != null)
			PrevAniName = mainAniState.name;
		
		AnimationState aniState = actor.animation[AniName];
		
		if(aniState != null)
		{
			mainAniState = aniState;
			actor.animation.CrossFade(AniName, fadeLength);
			curMainAniname = AniName;
		}
		else
		{
			curMainAniname = "";
			Logger.Log("CrossFade animation null "+ AniName );
		}
	}
	
	public void Play(string AniName)
	{
		AnimationState aniState = actor.animation[AniName];
		
		if(aniState != null)
		{
			mainAniState = aniState;
			actor.animation.Play(AniName);
			curMainAniname = AniName;
		}
		else
			Logger.Log("Play animation null "+ AniName );
	}

	string IsNextAnimationToLoop(string AniName)
	{
		foreach(string key in loopNames.Keys)
		{			
			if(IndexOf(AniName, key))
			{
				if(IndexOf(AniName, "jump"))
				{
					if(IndexOf(AniName, "jumpend") || IndexOf(AniName, "jumplandrun") || IndexOf(AniName, "jumpstart"))
						return null;
				}

				if(IndexOf(AniName, StrModifyForVehicle("jump")))
				{
					if(IndexOf(AniName, StrModifyForVehicle("jumpend")) || IndexOf(AniName, StrModifyForVehicle("jumplandrun")) || IndexOf(AniName, StrModifyForVehicle("jumpstart")))
						return null;
				}

				return AniName;
			}
		}
		return null;
	}
	
	string IsNextAnimationToNext(string AniName)
	{
		if(IndexOf(AniName, StrModifyForVehicle("jumpend")))
			return GetStandName();

		if(IndexOf(AniName, StrModifyForVehicle("jumplandrun")))
			return StrModifyForVehicle("run");

		if(IndexOf(AniName, StrModifyForVehicle("jumpstart")))
			return StrModifyForVehicle("jump");

		if(IndexOf(AniName, "attack1"))
			return "ready";

		if(IndexOf(AniName, "attack2"))
			return "ready";

		if(IndexOf(AniName, "die"))
			return "death";

		if(IndexOf(AniName, "dash"))
			return "run";

		return null;
	}

	string SetNextMotion(string AniName)
	{
		string aniName = IsNextAnimationToNext(AniName);

		if(aniName != null)
			return GetAnimationName(aniName);

		return GetAnimationName(GetStandName());
	}

	public void EndEmote()
	{
		if(bEmote)
		{
			Logger.Log("end emotion");
			bEmote = false;
			bEmoteSend = false;
			ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
			
			if(iVehicle == (int)eVehicle.eV_NORMAL)
				skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, true);
			actor.SendMessage("emote_face_off", new AnimationEvent(), SendMessageOptions.DontRequireReceiver);
			
			
			NanoContainer nc = GetComponent(typeof(NanoContainer)) as NanoContainer;
			
			if(nc && nc.m_pCurNano)
			{
				nc.m_pCurNano.SendMessage("SetStandMotion", 1);
			}
		}
	}
	
	void SetInvenMotion()
	{

		if(!bWater && !IsSpecialAnimation()) 
		{
			string aniName = StrModifyForVehicle("inven");
			CrossFade(aniName, crossFadeLength);
			
			ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
			skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);
		}
	}
	
	public void SetInvenMode(bool bFlag)
	{
		Logger.LogWarning("SetInvenMode = " + bFlag);
		
		if(bFlag == bInvenMode)
			return;

		bInvenMode = bFlag;

		if(bInvenMode)
		{
			SetInvenMotion();
		}
		else
		{
			AnimationEventHandler eventHandler = actor.GetComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;

			if(eventHandler != null)
				eventHandler.DeleteCurrentObject();

			if(IsSpecialAnimation() || bEmote || iVehicle > 0)
			{
				if(iVehicle > 0)
					AvatarStand();
				return;
			}
			else
			{
				AvatarStand_NoBlend();
			
				if(bOwnUser && personMove && personMove.JumpFlag)
					AvatarJump_NoBlend();
					
			}
			ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;

			if(iVehicle == (int)eVehicle.eV_NORMAL )
				skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, true);
		}
	}

	void EndAnimation(string name)
	{
		if(testAnimPlaying)
			return;
		
		if(bRope)
		{
			if(IndexOf(name, "rope"))
				return;
		}
		
		if(bEmote && bEmoteSend)
			return;

		if(name.Equals(PrevAniName))
		{ 
			PrevAniName = "";
			return;
		}

		if(IndexOf(name, "wound"))
			return;

		if(upperAniState && upperAniState.name.Equals(name))
		{			
			upperAniState = null;
			bLayerAnimation = false;			
		}

		if(IndexOf(name, "stickdash"))
		{
			Logger.Log("skill animation "+name);
			return;
		}

		if(IndexOf(name, "dance") && bOwnUser && bEmote && !bEmoteSend)
		{
			Logger.Log("dance loop");
			sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT packet;
			packet = new sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT();
			int emote = UnityEngine.Random.RandomRange(0, 5);
			if(emote == 0 )
			{
				packet.iEmoteCode = (int)eCharEmoteConst.dance1;
				
			}
			else
			{
				packet.iEmoteCode = (int)eCharEmoteConst.dance2+emote;
				
			}
			Status myStat = GetComponent(typeof(Status)) as Status;
			packet.iID_From = myStat.iID;
			cnAvatarAnimation animation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
			if(animation.iVehicle == (int)eVehicle.eV_NORMAL )
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT)), (int)eFECL.REQ_PC_AVATAR_EMOTES_CHAT, packet);
			else
				SoundUtil.Playsound("Action_Failure01");
			bEmoteSend = true;
			return;
		}

		EndEmote();
		
		if(bBroomstick && !IndexOf(name, "mount"))
		{
			if(mainAniState == null || !IndexOf(mainAniState.name, "mount"))
				CrossFade("mount1", crossFadeLength); //plane
			return;
		}

		if(IndexOf(name, "upper"))
		{
			string runningName = mainAniState.name;
			if(IndexOf(runningName, "run") || IndexOf(runningName, "jump"))
			{
				string aniname = GetAnimationName("run");
				aniname += "poseupper";
				if(IndexOf(name,"attack1") || IndexOf(name,"attack2") || IndexOf(name,"attack3"))
				{
					CrossFadeQueued(aniname, crossFadeLength, QueueMode.PlayNow);
				}
				else
				{
					if(UnityEngine.Random.RandomRange(0, 4) != 0)
						CrossFadeQueued(aniname, crossFadeLength, QueueMode.PlayNow);
				}
			
			}
		}
		else if(IndexOf(name, "sheath"))
		{
			string runningName = mainAniState.name;
			if(IndexOf(runningName, "run"))
			{
				string aniname = GetAnimationName("run");
				aniname += "poseupper";
				if(IndexOf(name,"attack1") || IndexOf(name,"attack2") || IndexOf(name,"attack3"))
				{
					CrossFadeQueued(aniname, crossFadeLength, QueueMode.PlayNow);
				}
				else
				{
					if(UnityEngine.Random.RandomRange(0, 4) != 0)
						CrossFadeQueued(aniname, crossFadeLength, QueueMode.PlayNow);
				}
			}
			else if(IndexOf(runningName, StrModifyForVehicle("jump")))
			{
				string jumpname = GetAnimationName(StrModifyForVehicle("jump"));
				CrossFade(jumpname, crossFadeLength);
			}
			else
			{
				string aniname = GetAnimationName(GetStandName());
				CrossFade(aniname, crossFadeLength);
			}
		}
		else if(actor.animation[name].wrapMode != WrapMode.Loop)
		{
			string aniName = SetNextMotion(name);

			if(aniName != null)
			{
				CrossFade(aniName, crossFadeLength);
			}
			
		}
		else
		{
			// jump 모션이 loop 모션으로 판정되어서, 여기 들어오느라고 jump가 끝나고 stand로 전환이 안됐던 것 같습니다.
			if(curMainAniname.IndexOf("jump")>= 0 || curMainAniname.IndexOf(StrModifyForVehicle("jump"))>= 0)
				return;
				
			if(bInvenMode)
			{
				SetInvenMotion();
			}
			else
			{
				if(IndexOf(name, "stand1")) {
					string aniname = GetStandName();
				
					//stand1이 선택된경우 stand2, stand3, stand4를 셔플해서 선택해준다.
					if(IndexOf(aniname,"stand1"))
                    {
						switch(UnityEngine.Random.RandomRange(0, 4))
						{
							case 0:
								aniname = GetAnimationName("stand2");
								break;
							case 1:
								aniname = GetAnimationName("stand3");
								break;
							case 2:
								aniname = GetAnimationName("stand4");
								break;
						}
					}

					if(iVehicle > 0)
						aniname = StrModifyForVehicle("stand1");
					
					CrossFade(aniname, crossFadeLength);
				}
				else if(IndexOf(name, "mount"))
				{
					Logger.Log("mount end");
					if(!bBroomstick)
					{
						AvatarStand();
					}
					else
					{
						ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
					
						skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);

						switch(UnityEngine.Random.RandomRange(0, 2))
						{
							case 0:
								CrossFade("mount1", crossFadeLength);
								break;
							case 1:
								CrossFade("mount2", crossFadeLength);
								break;
						}							
					}					
				}
				else if(IndexOf(name, "ready"))
				{
					if(UnityEngine.Random.RandomRange(0, 7) == 0)
					{
						string aniname = GetAnimationName(GetStandName());
						CrossFade(aniname, crossFadeLength);
					}
				}
			}
		}
	}

	void EndAnimation(AnimationEvent evt)
	{
		string[] names = evt.animationState.name.Split(' ');
		
		if(evt.animationState.name.Contains("attack"))
		{
			swordtail_off();
		}
		else if(evt.animationState.name.Contains("stickwhillwind"))
		{
			swordtail_off();
		}
		
		EndAnimation(names[0]);
	}

	string RunName(string name)
	{
		string aniname = name;
		switch(avatarstatus.iAniStyle)
		{
		case 1: //stick
			aniname = "stick" + name;
			break;

		case 2:
			aniname = "pistol" + name;
			break;

		case 3:
			aniname = "rifle" + name;
			break;

		case 4:
			aniname = "rocket" + name;
			break;
			
		case (int)eUserAniSta.eAniSta_bomb:
			aniname = "bomb" + name;
			break;
		}
		
		return aniname;
	}

	string StandName(string name)
	{
		string aniname = name;
		if(!cntutorialscript.IsEvent())
		{
			switch(avatarstatus.iAniStyle)
			{
				case 1: //stick
					aniname = "stick" + name;
					break;
		
				case 2:
					aniname = "pistol" + name;
					break;
		
				case 3:
					aniname = "rifle" + name;
					break;
		
				case 4:
					aniname = "rocket" + name;
					break;

				case (int)eUserAniSta.eAniSta_bomb:
				aniname = "bomb" + name;
				break;
			}
			
		}

		return aniname;
	}

	string ReadyName(string name)
	{
		string aniname = name;
		switch(avatarstatus.iAniStyle)
		{
			case 1: //stick
				aniname = "stick" + name;
				break;
	
			case 2:
				aniname = "pistol" + name;
				Logger.Log(aniname);
				break;
	
			case 3:
				aniname = "rifle" + name;
				break;

			case 4:
				aniname = "rocket" + name;
				break;

			case (int)eUserAniSta.eAniSta_bomb:
			aniname = "bomb" + name;
			break;
		}
		return aniname;
	}

	string GetAnimationName(string name)
	{
		string aniname = name;

		if(name != null)
		switch(string.IsInterned(name))
		{
		case "run":
		case "runback":
		case "runpose":
		case "runbackpose":
			if(iVehicle > (int)eVehicle.eV_NORMAL)
				aniname = StrModifyForVehicle(name);
			else
				aniname = RunName(name);
			break;

		case "stand1":
		case "stand2":
		case "stand3":
		case "stand4":
			if(iVehicle > (int)eVehicle.eV_NORMAL)
				aniname = StrModifyForVehicle("stand1");
			else
				aniname = StandName(name);
			break;

		case "ready":
			aniname = ReadyName(name);
			break;
			
		case "attack1":
		case "attack1upper":
		case "attack2":
		case "attack2upper":
		case "attack3":
		case "attack3upper":
			aniname = RunName(name);
			break;

		case "jump":
		case "jumpend":
		case "jumplandrun":
		case "jumpstart":
		case "jumpstartr":
		case "jumpstartl":
			if(iVehicle > (int)eVehicle.eV_NORMAL)
				aniname = StrModifyForVehicle(name);
			else
				aniname = ReadyName(name);
			break;

		case "swim":
		case "swimback":
		case "swimidle":
		case "swimleft":
		case "swimright":
			break;

		case "dodge":
		case "dodgeupper":
			aniname = ReadyName(name);
			break;
			
		case "wound":
		case "woundupper":
			aniname = ReadyName(name);
			break;
			
		case "dash":
		case "dashback":
		case "readyspell":
		case "powershot":
			aniname = RunName(name);
			break;

		default:
			break;
		}

		return aniname;
	}

	void MakeUperLayer()
	{
		foreach(AnimationState state in actor.animation)
		{
			if(state.name.IndexOf("sheath") >= 0)
			{
				state.layer = 101;
			}
			else if(state.name.IndexOf("wound", 0) >= 0)
			{
				state.blendMode = AnimationBlendMode.Additive;
				state.layer = 104;
				state.weight = 1;
				state.wrapMode = WrapMode.Once;
			}
			else if(state.name.IndexOf("upper", 0) >= 0)
			{				
				state.layer = 101;
			}
			else if(state.name.IndexOf("height", 0) >= 0 ||
				state.name.IndexOf("shape", 0) >= 0)
			{
				state.wrapMode = WrapMode.ClampForever;
			}
			else if(state.name.IndexOf("pistolturnleft", 0) >= 0)
			{
				ArraniLeftState[2] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("scooter_turnleft", 0) >= 0)
			{
				ArraniLeftState[5] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("scooter_turnright", 0) >= 0)
			{
				ArraniRightState[5] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("pistolturnright", 0) >= 0)
			{
				ArraniRightState[2] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("rifleturnleft", 0) >= 0)
			{
				ArraniLeftState[3] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("rifleturnright", 0) >= 0)
			{
				ArraniRightState[3] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("rocketturnleft", 0) >= 0)
			{
				ArraniLeftState[4] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("rocketturnright", 0) >= 0)
			{
				ArraniRightState[4] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("stickturnleft", 0) >= 0)
			{
				ArraniLeftState[1] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("stickturnright", 0) >= 0)
			{
				ArraniRightState[1] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("turnleft", 0) >= 0)
			{
				ArraniLeftState[0] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}
			else if(state.name.IndexOf("turnright", 0) >= 0)
			{
				ArraniRightState[0] = state;
				state.blendMode = AnimationBlendMode.Additive;
				state.wrapMode = WrapMode.ClampForever;
				state.layer = 102;
				state.weight = 1;
				state.normalizedTime = 0;
				state.enabled = false;
			}

			else if(IsNextAnimationToLoop(state.name) != null)
				state.wrapMode = WrapMode.Loop;
			
			else
			{
				state.wrapMode = WrapMode.Once;
			}
		}

	}

	bool IsDance()
	{
		if(bEmote)
		{
			NanoContainer nc = GetComponent(typeof(NanoContainer)) as NanoContainer;
			
			if(nc && nc.m_pCurNano)
			{
				return true;
			}		
		}

		if(!bBroomstick)
			return false;

		if(bBroomFirst)
		{
			bBroomFirst = false;
			return false;
		}

		if(UnityEngine.Random.RandomRange(0, 5) == 0)
			return false;

		return true;
	}

	public void SetModel(Transform trans)
	{
		if(trans != null)
		{
			actor = trans.gameObject;

			AnimationEventHandler animationEvents = actor.animation.GetComponent("AnimationEventHandler") as AnimationEventHandler;

			avatarstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			personMove = GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
			stat = GetComponent(typeof(Status)) as Status;

			if(personMove != null)
				bOwnUser = true;

			aniSliceParity = GetInstanceID() & 1;
			MakeUperLayer();

			string aniname = GetAnimationName("stand1");
			CrossFade(aniname, crossFadeLength);
			
			if(animationEvents != null)
			{
				animationEvents.pEndAnimation = EndAnimation ;

				animationEvents.pIsStand = IsDance;
			}
		}

		CnEvent evt = new CnEvent(1, 0);
		evt[0] = 0;
		CnEvent.SendEvent(evt);

		aniscript = (AnimationTableScript)evt[0];

		// If this character is culled by UserMoveController crowd culling, also skip rendering from start
		var _umcCull = GetComponent(typeof(UserMoveController)) as UserMoveController;
		if (_umcCull != null && _umcCull.crowdCulled)
		{
			SetRenderingActive(false);
		}
	}

	/// <summary>
	/// Enable or disable rendering for this character (skips Animation and Renderer components).
	/// Used by UserMoveController to cull non-player characters in crowded areas.
	/// </summary>
	public void SetRenderingActive(bool on)
	{
		if (actor == null)
			return;
		// Disable/enable Animation component (skips animation evaluation)
		if (actor.animation != null)
			actor.animation.enabled = on;
		// Disable/enable all skinned mesh renderers
		EnsureSkinsCached();
		if (cachedSkins == null)
			return;
		for (int i = 0; i < cachedSkins.Length; i++)
		{
			if (cachedSkins[i] != null)
				cachedSkins[i].enabled = on;
		}
		// Disable this Update() as well
		enabled = on;
	}

	public void Landing()
	{
		string aniname = GetAnimationName("jumpend");

		if(!actor.animation.IsPlaying(aniname))
		{
			CrossFade(aniname, crossFadeLength * (float)1.25);
		}
	}

	public void LandRun()
	{
		string aniname = GetAnimationName(StrModifyForVehicle("jumplandrun"));

		if(!actor.animation.IsPlaying(aniname))
		{
			CrossFade(aniname, ogCrossFadeLength / 1.5f);
		}

	}
	
	public void AvatarMove(int iMoveDir)
	{
		if(personMove != null)
		{
			if(personMove.JumpVelocity > (float)0.0)
			{
				return;
			}
		}
		
		bRope = false;
		iCurMoveDir = iMoveDir;

		if(iMoveDir == 0)
		{
			AvatarStand();
			return;
		}

		EndEmote();

		string aniname = StrModifyForVehicle("run");

		if((iMoveDir == 6) || (iMoveDir == 5) || (iMoveDir == 4))
		{
			aniname = StrModifyForVehicle("runback");
		}
		
		if(mainAniState != null && IndexOf(mainAniState.name, "jump") && !bWater)
		{
			if(bOwnUser && !personMove.JumpFlag && !IndexOf(mainAniState.name, "jumplandrun"))	
			{
				LandRun();
			}
		}
		else
		{
			if(bWater)
			{
				switch(iMoveDir)
				{
				case 1:
					aniname = "swim";
					break;

				case 2:
				case 3:
					aniname = "swimright";
					break;

				case 7:
				case 8:
					aniname = "swimleft";
					break;

				default:
					aniname = "swimback";
					break;
				}
				iCurMoveDir = 0;
			}

			aniname = GetAnimationName(aniname);

			if(!actor.animation.IsPlaying(aniname))
			{
				CrossFade(aniname, crossFadeLength);

				float fDist = CoordUtil.Distance_SToC(avatarstatus.CurAttrib.iRunSpeed);

				if(iMoveDir >= 4 && iMoveDir <= 6)
				{
					fDist *= 0.5f;
				}

				return;
			}
		}
	}

	public void OnVehicleDismount()
	{
		bool jumping = bOwnUser && personMove != null && personMove.JumpFlag;
		AvatarMoveForce(0);
		if(jumping)
		{
			string aniname = GetAnimationName("jump");
			if(aniname != null)
				CrossFade(aniname, crossFadeLength);
		}
	}

	public void AvatarMoveForce(int iMoveDir)
	{
		if(personMove != null)
		{
			if(personMove.JumpVelocity > (float)0.0)
			{
				return;
			}
		}
		
		bRope = false;
		iCurMoveDir = iMoveDir;

		if(iMoveDir == 0)
		{
			AvatarStandForce();
			return;
		}

		EndEmote();

		string aniname = StrModifyForVehicle("run");
		
		if((iMoveDir == 6) || (iMoveDir == 5) || (iMoveDir == 4))
		{
			aniname = StrModifyForVehicle("runback");
		}

		if(bWater)
		{
			switch(iMoveDir)
			{
			case 1:
				aniname = "swim";
				break;

			case 2:
			case 3:
				aniname = "swimright";
				break;

			case 7:
			case 8:
				aniname = "swimleft";
				break;

			default:
				aniname = "swimback";
				break;
			}
			iCurMoveDir = 0;
		}
		aniname = GetAnimationName(aniname);

		if(!actor.animation.IsPlaying(aniname))
		{
			CrossFade(aniname, crossFadeLength);
		}
	}

	public void AvatarCallAnimation(string aniName)
	{		
		EndEmote();

		if(mainAniState != null)
		{
			string aniname = GetAnimationName(aniName);
			if(aniname != null)
			{
				CrossFade(aniname, crossFadeLength);
			}
		}
	}
	
	void swordtail_on()
	{
		if(swordTrail != null)
		{
			swordTrail.StartAnimating();
		}
	}

	void swordtail_off()
	{
		if(swordTrail != null)
		{
			swordTrail.StopAnimating();
		}
	}

	public void AvatarWater(bool retWater)
	{
		bool prevWater = bWater;

		if(stat.iCurHP <= 0)
		{
			bWater = false;
			return;
		}

		bWater = retWater;

		if(retWater != prevWater)
			AvatarStand();

		if(bWater && mainAniState && !IndexOf(mainAniState.name, "swim"))
		{
			AvatarStand();
		}
	}
	
	public void AvatarAttack(bool bUpdate)
	{
		swordtail_on();

		if(!bUpdate)
			iAttackAniNum = 1;

		if(upperAniState && !actor.animation.IsPlaying(upperAniState.name))
		{			
			bLayerAnimation = false;			
		}
		
		if(mainAniState != null)
		{
			bool bStand = false;

			string aniname;
			if(IndexOf(mainAniState.name, "stand") || IndexOf(mainAniState.name, "ready"))
			{
				aniname = "attack" + iAttackAniNum.ToString();
				aniname = GetAnimationName(aniname);
				if(actor.animation[aniname] == null)
				{
					aniname = GetAnimationName("attack1");
					iAttackAniNum = 1;
				}

				CrossFade(aniname, crossFadeLength);
				bStand = true;
				SetAniTypeSpeed(eAniType.eAniType_Attack, GameCondition.GetCoolTimeMax(0), aniname);
			}

			aniname = "attack" + iAttackAniNum.ToString() +"upper";
			aniname = GetAnimationName(aniname);
			if(actor.animation[aniname] == null)
			{
				aniname = GetAnimationName("attack1upper");
				iAttackAniNum = 1;
			}

			if(bStand)
				CrossFadeQueued(aniname, crossFadeLength, QueueMode.PlayNow);
			else
				CrossFadeQueued(aniname, crossFadeLength, QueueMode.PlayNow);

			Logger.Log("++++++++++++++++++@@@@@@@@@@@@@@@@Upper Animation name : " +aniname+" start!");

			bLayerAnimation = true;
		}
		else
			Logger.Log("++++++++++++++++++@@@@@@@@@@@@@@@@AvatarAttack Skip");
			

		if(bUpdate)
		{
			iAttackAniNum++;
		}
		else
		{
			iAttackAniNum = 1;
		}
	}
	
	public void LagMoveStop()
	{
		if(IndexOf(mainAniState.name, "run") && !IndexOf(mainAniState.name, "jump"))			
			AvatarMoveForce(0);	
	}

	string GetStandName()
	{
		string name = StrModifyForVehicle("stand1");

		if(bOwnUser)
		if(iVehicle == (int)eVehicle.eV_NORMAL)
		if(GameCondition.IsEventCondition(eCondition.eC_Combat) && !cntutorialscript.IsEvent())
			name = "ready";

		if(upperAniState != null && upperAniState.enabled && IndexOf(upperAniState.name, "attack"))
			name = "ready";

		return name;
	}

	public void AvatarStand()
	{
		if(testAnimPlaying)
			return;

		if(IsSpecialAnimation() || IndexOf(mainAniState.name, "die") || IndexOf(mainAniState.name, "dead") ||
			IndexOf(mainAniState.name, "ready") || bEmote)
			return;

		string name = GetStandName();

		iCurMoveDir = 0;

		if(bWater)
		{
			name = "swimidle";
			name = GetAnimationName(name);
			if(name != null)
			{
				CrossFade(name, crossFadeLength);
				return;
			}
		}
		else
		{
			if(mainAniState != null && IndexOf(mainAniState.name, StrModifyForVehicle("jump")) && !IndexOf(mainAniState.name, StrModifyForVehicle("jumplandrun")))
				return;

			if(bInvenMode || (mainAniState != null && IndexOf(mainAniState.name, "stand")) || (mainAniState != null && !AnimationSuperiority(mainAniState.name, "stand")))
			{
				return;
			}

			if(bOwnUser)
			{
				if(personMove && personMove.JumpFlag)
					return;

				if(iVehicle == (int)eVehicle.eV_NORMAL)
				if(GameCondition.IsEventCondition(eCondition.eC_Combat) && !cntutorialscript.IsEvent())
					name = "ready";
			}

			if(upperAniState != null && upperAniState.enabled && IndexOf(upperAniState.name, "attack"))
				name = "ready";

			name = GetAnimationName(name);

			if(name != null)
			{
				CrossFade(name, crossFadeLength);
			}
		}
	}

	public void AvatarStand_NoBlend()
	{		
		if(IndexOf(mainAniState.name, "die") || IndexOf(mainAniState.name, "dead") ||
			IndexOf(mainAniState.name, "ready") || bEmote)
			return;
		
		string name = GetStandName();

		iCurMoveDir = 0;
		

		if(bWater)
		{			
			name = "swimidle";
			name = GetAnimationName(name);
			if(name != null)
			{
				CrossFade(name, crossFadeLength);
				return;
			}
		}
		else
		{
			if(mainAniState != null && IndexOf(mainAniState.name, "jump") && !IndexOf(mainAniState.name, "jumplandrun"))
				return;

			if(bInvenMode || (mainAniState != null && IndexOf(mainAniState.name, "stand")) || (mainAniState != null && !AnimationSuperiority(mainAniState.name, "stand")))
			{
				return;
			}


			if(bOwnUser)
			{
				if(personMove && personMove.JumpFlag)
					return;
					
				if(iVehicle == (int)eVehicle.eV_NORMAL)
				if(GameCondition.IsEventCondition(eCondition.eC_Combat))
					name = "ready";
			}
			
			if(upperAniState != null && upperAniState.enabled && IndexOf(upperAniState.name, "attack"))
				name = "ready";
			
			name = GetAnimationName(name);
			
			if(name != null)
			{
				Play(name);
			}
		}
	}

	public void AvatarStandForce()
	{
		string name = StrModifyForVehicle("stand1");

		iCurMoveDir = 0;

		if(bWater)
		{			
			name = "swimidle";
			
			name = GetAnimationName(name);
			if(name != null)
			{
				CrossFade(name, crossFadeLength);
			}
			return;
		}

		if(personMove != null)
		{
			if(personMove.JumpFlag)
				name = StrModifyForVehicle("jump");
		}

		name = GetAnimationName(name);
		
		if(name != null)
		{
			CrossFade(name, crossFadeLength);
		}
	}

	public void AvatarJump()
	{
		if(bOwnUser && stat.iCurHP <= 0)
			return;
		
		bRope = false;

		EndEmote();

		string aniname = StrModifyForVehicle("jumpstart");

		if(mainAniState != null && 
			IndexOf(mainAniState.name, StrModifyForVehicle("jump")) && 
			!IndexOf(mainAniState.name, "end") && 
			!IndexOf(mainAniState.name, StrModifyForVehicle("run")))
		{
			return;
		}

		if(mainAniState != null)
		{
			aniname = GetAnimationName(aniname);
			if(aniname != null)
			{
				CrossFade(aniname, crossFadeLength);
			}
		}
	}

	public void AvatarJumpPad()
	{
		if(bOwnUser && stat.iCurHP <= 0)
			return;

		bRope = false;

		EndEmote();

		string aniname = "jumpstart";

		if(mainAniState != null)
		{
			aniname = GetAnimationName(aniname);
			if(aniname != null)
			{
				CrossFade(aniname, crossFadeLength);
			}
		}
	}

	public void Avatar_DJump()
	{
		if(bOwnUser && stat.iCurHP <= 0)
			return;

		bRope = false;

		EndEmote();

		string aniname = "jumpstart";


		aniname = GetAnimationName(aniname);
		if(aniname != null)
		{
			Logger.Log("Avatar Double Jump");
			CrossFade(aniname, crossFadeLength);
		}
	}

	public void Avatar_DJumpL()
	{
		if(bOwnUser && stat.iCurHP <= 0)
			return;

		bRope = false;

		EndEmote();

		string aniname = "jumpstart_left";
		
		aniname = GetAnimationName(aniname);
		if(aniname != null)
		{
			Logger.Log("Avatar Double Left Jump");
			CrossFade(aniname, crossFadeLength);
		}
	}

	public void Avatar_DJumpR()
	{
		if(bOwnUser && stat.iCurHP <= 0)
			return;

		bRope = false;

		EndEmote();

		string aniname = "jumpstart_right";
		
		aniname = GetAnimationName(aniname);
		if(aniname != null)
		{
			Logger.Log("Avatar Double Right Jump");
			CrossFade(aniname, crossFadeLength);
		}
	}

		
	public void AvatarJump_NoBlend()
	{
		if(bOwnUser && stat.iCurHP <= 0)
			return;
		
		bRope = false;
		
		EndEmote();
		
		string aniname = "jumpstart";
		
		if(mainAniState != null)
		{
			aniname = GetAnimationName(aniname);
			if(aniname != null)
			{
				Play(aniname);
			}
		}
	}
	
	public void AvatarSlope(int iFlag)
	{
		bRope = false;
		Logger.Log("AvatarSlope "+iFlag);
		if(iFlag == 0)
		{			
			bSlide = false;
		}
		else if(iFlag == 1)
		{
			bSlide = true;
		}

		if(iFlag != 0)
		{
			EndEmote();

			string aniname = "slide";

			if(mainAniState != null)
			{
				aniname = GetAnimationName(aniname);
				if(aniname != null)
				{
					CrossFade(aniname, crossFadeLength);
					iCurMoveDir = 0;
				}
			}
		}
	}

	public void AvatarDash(int iFlag)
	{
		bRope = false;
		if(iFlag == 0)
		{			
			bDash = false;
			return;
		}
		else if(iFlag > 0)
		{
			bDash = true;
		}

		EndEmote();

		string aniname = GetAnimationName("dash");

		switch(iFlag)
		{
		case 2: // stick skill
			aniname = GetAnimationName("readyspell");
			break;

		case 3:	// bomb skill
			aniname = "rifletumbling";
			break;
		
		case 4:
			aniname = "stickwhillwind";	
			swordtail_on();
			break;
		case 5:
			aniname = GetAnimationName("dashback");
			break;

		case 6:	// pistol / rifle
			aniname = "pistoltrifleshot";
			break;
		case 7:	// rocket can / pistol launcher
			aniname = GetAnimationName("powershot");
			break;
		case 8:	// boom can
			aniname = "bomesomersault";
			break;

		case 9:	// rocket launcher
			aniname = "rocktesomersault";
			break;
		}

		if(aniname != null)
		{
			Logger.Log("AvatarDash "+aniname);
			CrossFade(aniname, crossFadeLength);
			iCurMoveDir = 0;
		}
	}

	public void AvatarZipline(int iFlag)
	{
		if(iFlag == 0)
		{			
			bZipLine = false;
			Logger.Log("zipline false");
		}
		else if(iFlag == 1)
		{
			bZipLine = true;
		}

		if(iFlag != 0)
		{
			EndEmote();

			string aniname = "ropedown";

			if(mainAniState != null)
			{
				HidePistol();
				aniname = GetAnimationName(aniname);
				if(aniname != null)
				{
					Play(aniname);
					iCurMoveDir = 0;
				}
			}
		}


	}

	public void HidePistol()
	{
		ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
		
		skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);
	}
	
	public void ShowPistol()
	{
		ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;

		if(iVehicle == (int)eVehicle.eV_NORMAL)
			skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, true);
		
		skin.LinkObjectActive(ActorSkinCombiner.AttachName.turretGun, false);
	}

	public void AvatarLauncher(bool bUp)
	{
		EndEmote();
		
		string aniname;

		if(bUp)
			aniname = "luncher";
		else
			aniname = "luncherfly";

		if(mainAniState != null)
		{
			HidePistol();
			aniname = GetAnimationName(aniname);
			if(aniname != null)
			{
				Play(aniname);
				iCurMoveDir = 0;
			}
		}
	}

	public void AvatarDead()
	{
		bRope = false;
		EndEmote();

		string aniname = "die";

		aniname = GetAnimationName(aniname);
		if(aniname != null)
		{
			if(mainAniState == null || !IndexOf(mainAniState.name, "die"))
			{
				if(!IndexOf(mainAniState.name, "dead"))
				{
					CrossFade(aniname, crossFadeLength);
				}
			}
		}
	}
	
	public void AvatarEmote(int iEmote)
	{
		if(IsSpecialAnimation())
			return;
		
		if(bEmoteSend)
		{
			bEmoteSend = false;
		}
		
		bEmote = true;

		ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
		
		skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);

		CnEvent evt = new CnEvent(1, 1);
		evt[0] = 3;	//EVENT_EMOTION_ANIMATIONCODE
		evt[1] = 0;	//SELECT_EMOTION_ANIMATIONCODE
		evt[2] = iEmote;	//SELECT_EMOTION_ANIMATIONCODE
		CnEvent.SendEvent(evt);

		EmoteAnimationElement emote = (EmoteAnimationElement)evt[0];
		CrossFade(aniscript.m_pAvatarData[emote.m_iAvatarAnimation].m_szSequenceName, crossFadeLength);

		NanoContainer nc = GetComponent(typeof(NanoContainer)) as NanoContainer;

		if(nc)
		{
			nc.SetEmote(emote.m_iNanoAnimation);
		}		

	}

	/// <summary>
	/// 執行閒置動畫。
	/// 若動畫名稱在當前模型上不存在則靜默跳過。
	/// </summary>
	public bool AvatarPlayIdleFlourish(string aniName)
	{
		if (string.IsNullOrEmpty(aniName))
			return false;
		if (actor == null || actor.animation == null)
			return false;
		// 確認動畫剪輯存在（避免呼叫錯誤的動畫名稱）
		if (actor.animation[aniName] == null)
			return false;
		// 避免在特殊狀態下觸發
		if (IsSpecialAnimation() || bEmote || bInvenMode || iVehicle > 0)
			return false;

		AvatarEmote(aniName);
		return true;
	}

	public void AvatarEmote(string name)
	{
		bEmote = true;
		ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
		
		skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);

		Play(name);
	}
	
	public void AvatarBroomStick(bool bFlag)
	{
		bRope = false;

		EndEmote();

		if(bFlag == bBroomstick)
			return;

		bBroomstick = bFlag;

		if(bFlag == true)
		{
			bBroomFirst = true;

			string aniname = "mount1";

			if(actor)
			{
				ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
				skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);
			}
			
			Play(aniname);
			iCurMoveDir = 0;

			StartCoroutine("LoadBroomMonkey");
		}
		else
		{
			bBroomFirst = false;
			
			if(BroomStickObject)
			{					
				Destroy(BroomStickObject);
			}
			else
				StopCoroutine("LoadBroomMonkey");
				
			ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
			if(iVehicle == (int)eVehicle.eV_NORMAL)
				skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, true);
			
			AvatarStand();
			
			Logger.Log("Broomstick End!!!");
		}
	}

	IEnumerator LoadBroomMonkey()
	{
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		yield return AssetLoader.RequestLoad("wear/item_broom_01.nif", typeof(GameObject), holder);
		if (holder.result == null) {
			yield break;
		}
			
		GameObject pc;
		pc = (GameObject)holder.result;
				
		Transform bone = AvatarUtil.FindObjectByName(actor.transform, "Bip01 Broomstick");
		if(bone)
		{
			BroomStickObject = ( GameObject )Instantiate( pc, bone.position, bone.rotation *  Quaternion.Euler(90, 0, 0));
			BroomStickObject.transform.parent = bone;
		}
		else
		{
			BroomStickObject = ( GameObject )Instantiate( pc, actor.transform.position, actor.transform.rotation);
			BroomStickObject.transform.parent = bone;
		}

		Component[] Renderers = BroomStickObject.GetComponentsInChildren(typeof(Renderer));
		
		Texture mainSpec = UserContainer.GetMainSpec();
		Texture subSpec = UserContainer.GetSubSpec();

		foreach(Renderer rmdl in Renderers)
		{
			rmdl.material.SetTexture("_SpecMap", mainSpec);
		}
		
		IEnumerator iter = BroomStickObject.animation.GetEnumerator();
		while(iter.MoveNext())
		{
			AnimationState state = (AnimationState)iter.Current;
			state.wrapMode = WrapMode.Loop;
		}
	}
	
	public void DamageMotion()
	{
		string aniname = "woundupper";

		aniname = GetAnimationName(aniname);
		if(aniname != null)
		{
			
			if(mainAniState == null || !IndexOf(mainAniState.name, "die"))
			{
				if(!IndexOf(mainAniState.name, "dead"))
				{
					actor.animation.Play(aniname);
				}
			}
		}
	}

	public void AvatarOnlyOne()
	{
		bOnlyOne = true;
	}
	
	void UpdateTurn()
	{
		if(iCurMoveDir != iOldMoveDir)
		{
			if(iCurMoveDir == 0 || iCurMoveDir == 5 || iCurMoveDir == 1)
			{
				fLeftTurn = 0;
				fRightTurn = 0;
			}
			else if(iCurMoveDir == 7)
			{
				fLeftTurn = 1;
				fRightTurn = 0;
			}
			else if(iCurMoveDir == 3)
			{
				fLeftTurn = 0;
				fRightTurn = 1;
			}
			else if(iCurMoveDir == 8 || iCurMoveDir == 4)
			{
				fLeftTurn = 0.5f;
				fRightTurn = 0;
			}
			else if(iCurMoveDir == 2 || iCurMoveDir == 6)
			{
				fLeftTurn = 0;
				fRightTurn = 0.5f;
			}

			if(fCurLeftTurn > fLeftTurn)
				bUpLeftTurn = false;
			else
				bUpLeftTurn = true;
			if(fCurRightTurn > fRightTurn)
				bUpRightTurn = false;
			else
				bUpRightTurn = true;
		}
		if(bUpLeftTurn)
		{
			fCurLeftTurn += Time.deltaTime * fTurnTick;
			if(fCurLeftTurn > fLeftTurn)
				fCurLeftTurn = fLeftTurn;
		}
		else
		{
			fCurLeftTurn -= Time.deltaTime * fTurnTick;
			if(fCurLeftTurn < fLeftTurn)
				fCurLeftTurn = fLeftTurn;
		}

		if(bUpRightTurn)
		{
			fCurRightTurn += Time.deltaTime * fTurnTick;
			if(fCurRightTurn > fRightTurn)
				fCurRightTurn = fRightTurn;
		}
		else
		{
			fCurRightTurn -= Time.deltaTime * fTurnTick;
			if(fCurRightTurn < fRightTurn)
				fCurRightTurn = fRightTurn;
		}
	}

	public void Delay(float fTime)
	{
		bDlelay = true;
		fDelayTime = fTime;
		if(upperAniState)
		{
			upperAniState.normalizedSpeed =0.0f;
			fCurUpperTime = upperAniState.time;
			Logger.Log("!!!!!"+upperAniState.name + " upper Attack Delay : "+ fCurUpperTime.ToString() + " Cur Time : "+Time.time.ToString());

		}
		bMainDelay = false;
		if(mainAniState && IndexOf(mainAniState.name, "attack"))
		{
			bMainDelay = true;
			fCurMainTime = mainAniState.time;
			mainAniState.normalizedSpeed =0.0f;
			Logger.Log("!!!!!!!! main Attack Delay : "+ fCurMainTime.ToString() + " Cur Time : "+Time.time.ToString());
		}
	}
	
	public void AvatarRope(int iFlag, int iDir)
	{
		if(iFlag == -1)
		{
			bRope = false;
		}
		else
		{
			EndEmote();

			bRope = true;
	
			string aniname;

			if(iFlag == 2)
			{
				switch(iDir)
				{
				case 1:
					aniname = "ropeup";
					break;

				case 2:
					aniname = "ropedrop";
					break;

				case 3:
					aniname = "ropesturn";
					break;

				default:
					aniname = "ropestand2";
					break;
				}
			}
			else
			{
				switch(iDir)
				{
				case 1:
					aniname = "ropeleft";
					break;

				case 2:
					aniname = "roperight";
					break;

				default:
					aniname = "ropestand1";
					break;
				}
			}

			if(mainAniState != null)
			{
				HidePistol();
				aniname = GetAnimationName(aniname);
				if(aniname != null)
				{
					Play(aniname);
					iCurMoveDir = 0;
				}
			}
		}
	}
	
	public void AvatarClimb(int iFlag, int iDir)
	{
		if(iFlag == -1)
		{
			bRope = false;
		}
		else
		{
			EndEmote();

			bRope = true;
			
			string aniname;
			
			if(iFlag == 2)
			{
				switch(iDir)
				{
				case 1:
					aniname = "ropeup";
					break;
					
				case 2:
					aniname = "ropedrop";
					break;
					
				case 3:
					aniname = "ropesturn";
					break;
					
				default:
					aniname = "ropestand2";
					break;
				}
			}
			else
			{
				switch(iDir)
				{
				case 1:
					aniname = "ropeleft";
					break;
					
				case 2:
					aniname = "roperight";
					break;
					
				default:
					aniname = "ropestand1";
					break;
				}
			}
			
			if(mainAniState != null)
			{
				HidePistol();
				aniname = GetAnimationName(aniname);
				if(aniname != null)
				{
					// 혹시 리플레이 된것인지 명시적으로 올가미를 넣어준다
					AnimationState state = actor.animation[aniname];	
					if (state != null)
					{
						state.wrapMode = WrapMode.Loop;
					}
					
					Play(aniname);
					iCurMoveDir = 0;
				}
			}
		}
	}
	
	void CheckForAnims()
	{
		if(mainAniState != null && mainAniState.time >= mainAniState.length)
		{		
			if(mainAniState.wrapMode == WrapMode.ClampForever || mainAniState.name.Contains("stand"))
			{
				EndAnimation(mainAniState.name);
			}
		}
	}

	void LateUpdate()
	{
		// Hover vehicle has wider/slower movement; slightly slow crossfade
		if(iVehicle > (int)eVehicle.eV_NORMAL)
			crossFadeLength = ogCrossFadeLength * 1.5f;
		else
			crossFadeLength = ogCrossFadeLength;

		ActorSkinCombiner skin = avatarstatus != null ? avatarstatus.actorSkin : null;
		if(skin != null)
		{
			// Restore per-weapon bone offsets while the restore window is active
			if(weaponRestoreFrames > 0)
			{
				skin.RestoreWeaponBonePose();
				weaponRestoreFrames--;
			}

			// Save wear bone rest pose once when exiting a vehicle or when not in a special pose.
			// Subsequent wear bone match calls will always work from the correct baseline.
			if(iVehicle == (int)eVehicle.eV_NORMAL && prevVehicle == (int)eVehicle.eV_NORMAL
				&& !bEmote && !IsSpecialAnimation() && !skin.WearRestSaved)
			{
				skin.SaveWearRestPose();
			}

			// Detect vehicle→normal transition: trigger extended wear restore
			if(prevVehicle > (int)eVehicle.eV_NORMAL && iVehicle == (int)eVehicle.eV_NORMAL)
			{
				wearRestoreFrames = 20; // 20 frames ≈ 0.33s at 60fps for both laptop and PC
			}
			// Reapply wear restore each frame during the post-transition window
			if(wearRestoreFrames > 0)
			{
				skin.RestoreWearRestPose();
				wearRestoreFrames--;
			}

			prevVehicle = iVehicle;

			if(iVehicle == (int)eVehicle.eV_DRONE)
			{
				skin.ApplyBackWeaponOffset();
			}
			else if((Time.frameCount + GetInstanceID()) % 8 == 0)
			{
				if(iVehicle == (int)eVehicle.eV_HOVERBOARD || iVehicle == (int)eVehicle.eV_BATTERYHOVER || iVehicle == (int)eVehicle.eV_ENGINEHOVER)
				{
					skin.CaptureBackWeaponOffset();
				}
				else if(iVehicle == (int)eVehicle.eV_NORMAL && !bEmote && !IsSpecialAnimation())
				{
					skin.CaptureBackWeaponOffset();
				}
			}
		}
	}

	/// <summary>
	/// 이후 20프레임 동안 wear 복귀 포즈를 다시 적용하도록 요청.
	/// </summary>
	public void RequestWearRestore()
	{
		wearRestoreFrames = 20;
	}

	public void PlayTestAnimation(string animName)
	{
		if (animName.Length <= 1)
			return;

		if (!testAnimPlaying)
		{
			ActorSkinCombiner skin = actor.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;
			if (skin != null)
			{
				skin.SaveWeaponBonePose();
				// 무기·이펙트 위치 잡으려고 stand1 해 두던 동안만 숨김 → 참 모양 전부 뭉치·리본 꼬임 방지
				if (iVehicle == (int)eVehicle.eV_NORMAL)
					skin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);
			}
		}
		testAnimPlaying = false;
		CrossFade("stand1", 0.1f);
		testAnimPlaying = true;
		StartCoroutine(playTestAnim(animName));
	}

	IEnumerator playTestAnim(string animName)
	{
		// Obtain the Animation component
		Animation animationComponent = actor.animation;
		
		// Ensure the Animation component exists
		if (animationComponent == null)
		{
			Logger.LogError("Animation component not found in the model.");
			yield break;
		}
		
		// Get the AnimationState for the specified animation clip
		AnimationState animState = animationComponent[animName];
		if (animState == null)
		{
			Logger.LogError("animState == null for " + animName);
			yield break;
		}
		
		// Set the wrap mode to Once
		animState.wrapMode = WrapMode.Once;

		while(testAnimPlaying)
		{
			// Play the animation
			animationComponent.Play(animName, PlayMode.StopAll);
			Logger.Log("playTestAnim() play anim");
	
			// Wait until the animation finishes playing
			while (animationComponent.IsPlaying(animName))
			{
				yield return null;
			}	
		}
		yield return null;
	}

	/// <summary>
	/// Gets the name of the dominant terrain texture at a RaycastHit position.
	/// Prefers layers above minBlend, otherwise the strongest layer.
	/// </summary>
	string GetTerrainTextureAtHit(RaycastHit hit, float minBlend = 0.01f)
	{
		var terrainCollider = hit.collider as TerrainCollider;
		if (terrainCollider == null)
			return "None";

		TerrainData terrainData = terrainCollider.terrainData;
		Vector3 terrainPos = hit.collider.transform.position;
		Vector3 localPosition = hit.point - terrainPos;

		float xPercent = localPosition.x / terrainData.size.x;
		float zPercent = localPosition.z / terrainData.size.z;

		int mapX = Mathf.FloorToInt(xPercent * terrainData.alphamapWidth);
		int mapZ = Mathf.FloorToInt(zPercent * terrainData.alphamapHeight);

		if (mapX < 0 || mapZ < 0 || mapX >= terrainData.alphamapWidth || mapZ >= terrainData.alphamapHeight)
			return "OutOfBounds";

		float[,,] alphaMaps = terrainData.GetAlphamaps(mapX, mapZ, 1, 1);

		// Find the dominant terrain layer (highest blend weight)
		int dominantLayer = -1;
		float maxBlend = 0f;

		// First pass: only consider layers above minBlend threshold
		for (int i = 0; i < alphaMaps.GetLength(2); i++)
		{
			float blend = alphaMaps[0, 0, i];
			if (blend > minBlend && blend > maxBlend)
			{
				maxBlend = blend;
				dominantLayer = i;
			}
		}

		// Second pass: if no layer exceeds threshold, use the strongest one anyway
		if (dominantLayer == -1)
		{
			for (int i = 0; i < alphaMaps.GetLength(2); i++)
			{
				if (alphaMaps[0, 0, i] > maxBlend)
				{
					maxBlend = alphaMaps[0, 0, i];
					dominantLayer = i;
				}
			}
		}

		if (dominantLayer == -1)
			return "Unknown";


		return "" + terrainData.splatPrototypes[dominantLayer].texture.name;
	}

	void EnsureSkinsCached()
	{
		if(actor == null)
			return;
		Component[] comps = actor.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		cachedSkins = new Renderer[comps.Length];
		for(int i = 0; i < comps.Length; i++)
			cachedSkins[i] = comps[i] as Renderer;
	}
	public void SetRender(bool on)
	{
		EnsureSkinsCached();
		if(cachedSkins == null)
			return;
		for(int i = 0; i < cachedSkins.Length; i++)
		{
			if(cachedSkins[i] != null)
				cachedSkins[i].enabled = on;
		}
	}
	public void SetAnimMode(int mode)
	{
		animStride = mode;
		if(actor == null) return;
		if(mode == 0)
		{
			// static: disable Animation eval, off rail
			if(actor.animation != null) actor.animation.enabled = false;
			enabled = false; // also turns off our own Update going forward
		}
		else
		{
			enabled = true;
			if(actor.animation != null) actor.animation.enabled = true;
		}
	}
	void Update()
	{
		if(!bOwnUser)
		{
			if(animStride > 1)
			{
				// time-sliced evaluation: animate only on every animStride-th frame
				bool shouldRun = (Time.frameCount + aniSliceParity) % animStride == 0;
				if(actor != null && actor.animation != null)
					actor.animation.enabled = shouldRun;
				if(!shouldRun)
					return;
			}
			else
			{
				// legacy path: keep original FPS*0.5 slicing
				if((Time.frameCount + aniSliceParity & 1) == 0)
					return;
			}
		}

		#if !UNITY_EDITOR
		if(Input.GetKeyDown(KeyCode.F5) && PriteLioChat.IsLocalGM() && testAnimPlaying)
		{
			testAnimPlaying = false;
			// Ensure upper-body layer state arrays are rebuilt before returning
			// to normal gameplay, since playTestAnim sets wrapMode directly on clips.
			MakeUperLayer();
			CrossFade("stand1", 0.1f);
			weaponRestoreFrames = 20;
		}
		if(testAnimPlaying)
			return;
		#endif
		UpdateTurn();
		CheckForAnims();
		if(iVehicle > (int)eVehicle.eV_NORMAL)
			avatarstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.gun, false);

		if(personMove != null && !bRope)
		{
			if(personMove.JumpVelocity > (float)0.0)
			if (curMainAniname.IndexOf("jump") < 0 || curMainAniname.IndexOf("jumpend") >= 0 || curMainAniname.IndexOf("jumpland") >= 0)
			if (curMainAniname.IndexOf("luncher") < 0)
			{
				Logger.Log("ani name " + curMainAniname );
				string aniname = GetAnimationName("jump");

				if(aniname != null)
				{
					CrossFade(aniname, crossFadeLength);
				}

			}
		}
		
		if(mainAniState && !actor.animation.IsPlaying(mainAniState.name))
		{
			EndAnimation(mainAniState.name);
		}
		
		if(bDlelay)
		{
			fDelayTime -= Time.deltaTime;
			if(fDelayTime < 0)
			{
				if(upperAniState)
				{
					upperAniState.normalizedSpeed = 1.0f;
				}
				if(mainAniState && bMainDelay)
				{
					mainAniState.normalizedSpeed = 1.0f;
				}
				bDlelay = false;
				Logger.Log("Delay End : "+Time.time.ToString());

			}
			else
			{
				
				if(upperAniState)
				{
					upperAniState.time = fCurUpperTime;
				}
				if(mainAniState && bMainDelay)
				{
					mainAniState.time = fCurMainTime;
				}
			}
		}

		int turnnum = avatarstatus.iAniStyle;
		if(avatarstatus.iAniStyle == (int)eUserAniSta.eAniSta_bomb)
		{
			Logger.Log("avatarstatus.iAniStyle == (int)eUserAniSta.eAniSta_bomb ");
			turnnum = 0;
		}
		if(iVehicle == (int)eVehicle.eV_BATTERYHOVER || iVehicle == (int)eVehicle.eV_ENGINEHOVER)
			turnnum = 5; // engine ver

		if( ArraniLeftState[turnnum] == null ||  ArraniRightState[turnnum] == null)
			turnnum = 0;
		ArraniRightState[turnnum].enabled = fCurRightTurn > 0.001f;
		ArraniLeftState[turnnum].enabled = fCurLeftTurn > 0.001f; 
		
		ArraniLeftState[turnnum].normalizedTime = fCurLeftTurn;
		ArraniRightState[turnnum].normalizedTime = fCurRightTurn;
		
		for(int i = 0; i < ArraniLeftState.Length; ++i)
		{
			if(i != turnnum)
			{
				if(ArraniLeftState[i] != null)
					ArraniLeftState[i].enabled = false;
				if(ArraniRightState[i] != null)
					ArraniRightState[i].enabled = false;
			}
		}

		iOldMoveDir = iCurMoveDir;
		
		mainAniState.speed = (float)(1.035);
	}
	

	
	
	public int CurMoveDir
	{
		get
		{
			return iCurMoveDir;
		}
	}




	public void ChangeWpn(int n)
	{
		if(IsSpecialAnimation())
		{
			return;
		}
		
		CrossFade("sheath", crossFadeLength);
	}

	public void AvatarSkill(string name, float fMaxPlayTime)
	{
		SetAniTypeSpeed(eAniType.eAniType_Attack, fMaxPlayTime, name);
		CrossFade(name, crossFadeLength);		
	}
	
	public void SetAniTypeSpeed(eAniType type, float fMaxPlayTime, string name)
	{
	}

	public void ChangeAniSpeed()
	{
	}
}
