/*
 * Drives a networked character on this client from incoming CnEvent messages and advances it every
 * frame. Awake fills a handler table indexed by FuncType, and ReceiveEvent dispatches each event
 * by its ElementFuncNumber. The handlers convert server coordinates and set the shared movement
 * state: direction, speed, yaw target, move type and posError. ForceUpdate, or the cheaper
 * LodSmoothMove, then moves the character from that state. Special move types run through
 * EpUpdate, and everything else goes through a gravity-and-collision step on the
 * CharacterController with the posError correction folded in. Crowd tier and occlusion decide
 * rendering, animation mode and which behaviours stay enabled, and the static occlusion counters
 * and move log are shared by all instances.
 */
using UnityEngine;
using System.Collections;
using Helpers;

public class UserMoveController : MonoBehaviour
{
	/// <summary>
	/// The setter writes moveType with no side effects, so assigning the property or the field
	/// directly has the same effect.
	/// </summary>
	private cnAvatarStatus.MoveType MoveType{
		get{return moveType;}
		set{moveType = value;}
	}
	
	bool botResolved = false;
	bool isBotAvatar = false;
	/// <summary>
	/// The result is cached only once a Status component is found. Until then, each call retries
	/// GetComponent and returns false. Avatars whose iID is at or above the fixed constant count as
	/// bots.
	/// </summary>
	bool IsBotAvatar () {
		if (!botResolved) {
			Status s = GetComponent (typeof(Status)) as Status;
			if (s != null) {
				isBotAvatar = s.iID >= 0x70000000;
				botResolved = true;
			}
		}
		return isBotAvatar;
	}

	//#################락 테스트중 임시 기능 추가#################
	public PrintName pPrintName;
	//#################락 테스트중 임시 기능 추가#################
	public Status cachedStatus;

	// crowd level of detail: 0 = full, higher = cheaper, 3 = hidden
	public bool crowdCulled;
	/// <summary>
	/// SetCrowdTier treats 0 as full detail and sets crowdCulled from 2 upward.
	/// ApplyEffectiveRender stops rendering above 2.
	/// </summary>
	public int crowdTier;
	/// <summary>
	/// This is the animation mode that ApplyEffectiveRender passes for tier 1.
	/// </summary>
	const int ROBOTIC_STRIDE = 8;

	// occlusion culling
	public bool bOccluded;
	/// <summary>
	/// Counts consecutive blocked ray checks. Two in a row are needed before the character is
	/// marked occluded.
	/// </summary>
	int occBlockedStreak;
	float fNextOccCheck;
	/// <summary>
	/// When the character re-enters the camera view, this forces an immediate check by resetting
	/// fNextOccCheck to zero.
	/// </summary>
	bool bOccWasInView;
	const float OCC_CHECK_INTERVAL = 0.2f;
	/// <summary>
	/// 225 is 15 squared, so characters within 15 units of ownPos are never treated as occluded.
	/// </summary>
	const float OCC_MIN_DIST_SQR = 225f;
	const int OCC_MAX_CHECKS_PER_FRAME = 8;
	static readonly int occMask = 47105;
	/// <summary>
	/// These statics are shared by every instance and cap the ray checks to
	/// OCC_MAX_CHECKS_PER_FRAME per rendered frame across all characters.
	/// </summary>
	static int occFrameStamp = -1;
	static int occChecksThisFrame = 0;
	/// <summary>
	/// SetOccluded and OnDestroy keep this in step with the number of instances whose bOccluded is
	/// true.
	/// </summary>
	public static int OccludedCount = 0;

	const float LOD_TIER_DEBOUNCE = 0.35f;
	/// <summary>
	/// A tier waiting for debounce, or -1 when none is pending. pendingCrowdTierSince is when it
	/// was first requested.
	/// </summary>
	int pendingCrowdTier = -1;
	float pendingCrowdTierSince;
	/// <summary>
	/// Holds the behaviours that SetCrowdTier disabled, so that returning to tier 0 re-enables
	/// exactly those and no others.
	/// </summary>
	ArrayList lodDisabled;
	bool lodBehavioursFrozen;

	public static bool DebugMoveLog = false;
	/// <summary>
	/// LogMv trims this shared list so it holds at most 16 timestamped lines.
	/// </summary>
	public static ArrayList MoveLog = new ArrayList();

	/// <summary>
	/// Used both as the downward acceleration and as the cap on falling speed, so falling never
	/// exceeds 10 units per second.
	/// </summary>
	private float fGravity = 10;
	
	bool bWater = false;
	public ActorShadowCaster	shadow;
	
	cnAvatarStatus.MoveType moveType = cnAvatarStatus.MoveType.None;
	public CharacterController controller;
	cnAvatarAnimation ani;
	cnAvatarStatus avatarstatus;
	
	// Remaining offset to the server's reported position, worked off gradually.
	Vector3 posError = Vector3.zero;
	/// <summary>
	/// Horizontal distance beyond which AnchorToServerPos snaps instead of blending.
	/// </summary>
	const float POS_SNAP_DIST = 4f;
	const float POS_CORRECT_RATE = 6f;
	const float POS_CORRECT_SPEED_IDLE = 2.5f;
	/// <summary>
	/// Stays false until the first authoritative packet, so that packet always snaps.
	/// </summary>
	bool lodHasTarget = false;
	
	/// <summary>
	/// zipvectorTo also holds the launch velocity in ReceiveMoveLauncher.
	/// </summary>
	Vector3 zipFrom;
	Vector3 zipvectorTo;
	float fMoveLength;
	float fZipSpeed;
	float fSlopSpeed;
	float fMoveSpeed = 6f;
	
	bool bLagMove;
	/// <summary>
	/// Seconds of continuous movement without a fresh move packet before LagMoveStop halts the
	/// character.
	/// </summary>
	public float MoveTimeDelta = 0.35f;
	float fMoveTime;
	float fDashTime;
	
	/// <summary>
	/// The key value from the last packet. Zero means standing, and nonzero drives the lag timer
	/// and the correction cap.
	/// </summary>
	byte MoveDirNum = 0;
	
	Transform hand;
	Transform Toe;
	
	int iRopeDir;
	Vector3 RopeVector;
	float RopeSpeed;
    
	EnvironmentCollision enCol = new EnvironmentCollision();
	
	public float slideSpeedModifier = 2f;
	/// <summary>
	/// Recomputed in Awake from the controller's slope limit.
	/// </summary>
	float slideAngleLimit = 0.55f;
	
	float fOldZipHeight = 0f;
	
	Vector3 slopeMoveVector = Vector3.zero;
	public float slopeInputFactor = 0.3f;
	public float slopeSurfaceTiltFactor = 0.135f;
	public float driftCoefficient = 0.065f;
	
	public NanoContainer		nanocontainer;
	
	//보그마스타 자루
	Vector3 vBroomTo;
	float fBroomSpeed;
	Vector3 vBroomDir;

	float fNextBotJump;
	
	/// <summary>
	/// Each value indexes arrayCallFunc. Several handlers also use these values as plain slot
	/// numbers into CnEvent: Move is 0, MovePlatform is 1 and MoveTransport is 2.
	/// </summary>
	public enum FuncType
	{
		Move = 0,		    //이동
		MovePlatform,       //이동 플러그폼
		MoveTransport,		//이동수단
		MoveSlope,		    //이동 슬로프
		Stop,			    //이동 중지
		Jump,			    //점프
		JumpPad,		    //뛰어오르기
		NanoActive,		    //나노 활성화 및 비활성화
		Attack, 		    //일반 공격
		AttackResult,       //일반 공격에 대한 결과
		RocketFire,		    //로켓 류 공격
		GrenadeFire,        //그랜드 류 공격
		WarHeadHit,		    //그랜드 류 공격 결과
		EquipChange,	    //무기 교환
		Emote,              //감정표현
		MoveZipline,	    //지프라인
		BroomStickMove,     //보그마스터 자루
		MoveLauncher,       //런처 단계 
		Regen,              //렌젠
		PcEvent,            //PcEvent
		MoveRope,
		MoveBelt,
		Max
	}
	public delegate void ManagerFunc(CnEvent myevent);
	/// <summary>
	/// Awake assigns a handler to every value below Max.
	/// </summary>
	ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];

	void Awake ()
	{
		arrayCallFunc[(int)FuncType.Move] = ReceiveMove;
		arrayCallFunc[(int)FuncType.MoveSlope] = ReceiveMoveSlope;
		arrayCallFunc[(int)FuncType.Jump] = ReceiveJump;
		arrayCallFunc[(int)FuncType.Stop] = ReceiveStop;
		arrayCallFunc[(int)FuncType.NanoActive] = ReceiveNanoActive;
		arrayCallFunc[(int)FuncType.Attack] = ReceiveAttack;
		arrayCallFunc[(int)FuncType.AttackResult] = ReceiveAttackResult;
		arrayCallFunc[(int)FuncType.RocketFire] = ReceiveRocketFire;
		arrayCallFunc[(int)FuncType.GrenadeFire] = ReceiveGrenadeFire;
		arrayCallFunc[(int)FuncType.WarHeadHit] = ReceiveWarHeadHit;
		arrayCallFunc[(int)FuncType.EquipChange] = ReceiveEquipChage;
		arrayCallFunc[(int)FuncType.MovePlatform] = ReceiveMovePlatform;
		arrayCallFunc[(int)FuncType.MoveTransport] = ReceiveMoveTransportation;
		arrayCallFunc[(int)FuncType.JumpPad] = ReceiveJumpPad;
		arrayCallFunc[(int)FuncType.MoveZipline] = ReceiveMoveZipline;
		arrayCallFunc[(int)FuncType.BroomStickMove] = ReceiveBroomStick;
		arrayCallFunc[(int)FuncType.MoveLauncher] = ReceiveMoveLauncher;
		arrayCallFunc[(int)FuncType.Regen] = ReceiveRegen;
		arrayCallFunc[(int)FuncType.Emote] = ReceiveEmote;
		arrayCallFunc[(int)FuncType.PcEvent] = ReceivePcEvent;
		arrayCallFunc[(int)FuncType.MoveBelt] = ReceiveMoveBelt;
		arrayCallFunc[(int)FuncType.MoveRope] = ReceiveMoveRope;
		controller = GetComponent (typeof(CharacterController)) as CharacterController;
		// For example, a slopeLimit of 45 degrees gives 1 - 0.5 = 0.5.
		slideAngleLimit = 1f - (controller.slopeLimit / 90f); // give the value to 0, 1 (50 degrees = 0.55)
		ani = GetComponent (typeof(cnAvatarAnimation)) as cnAvatarAnimation;
		//#################락 테스트중 임시 기능 추가#################
		pPrintName = GetComponent (typeof(PrintName)) as PrintName;
		//#################락 테스트중 임시 기능 추가#################
		avatarstatus = GetComponent (typeof(cnAvatarStatus)) as cnAvatarStatus;
		cachedStatus = GetComponent (typeof(Status)) as Status;
	}

	
	public void SetModel (Transform tr)
	{
		// Turns the model half a turn inside the transform. The attack handlers add 180 degrees
		// after LookAt for the same reason, so the visible model ends up facing the target.
		tr.localRotation = Quaternion.Euler(0f, 180f, 0f);
	}
	
	/// <summary>
	/// ElementFuncNumber must be a FuncType value below Max, since it indexes the handler array
	/// directly.
	/// </summary>
	public void ReceiveEvent (CnEvent myevent)
	{
		
		arrayCallFunc[myevent.ElementFuncNumber](myevent);
	}
	void Start () {
		// Freezing rotation keeps physics from tipping the character, so rotation is left to the
		// yaw logic.
		if(rigidbody){
			rigidbody.freezeRotation =  true;
		}
	}
	
	/// <summary>
	/// Slot 1 carries the regen packet. After HP and buff state are applied, the character is
	/// placed at the server position, and GotoDir with a zero vector clears any direction, speed
	/// and special move type.
	/// </summary>
	void ReceiveRegen (CnEvent myevent)
	{
		sP_FE2CL_PC_REGEN pinfo = (sP_FE2CL_PC_REGEN)myevent[1];
		Status status = GetComponent(typeof(Status)) as Status;
		status.iCurHP = pinfo.PCRegenDataForOtherPC.iHP;
		status.iSkillconditionBitFlag = pinfo.PCRegenDataForOtherPC.iConditionBitFlag;
		status.iSpecialState = pinfo.PCRegenDataForOtherPC.iSpecialState;
		status.UpdateSkillBuff();
		
		Vector3 temp = Vector3.zero;
		CoordUtil.ServerToClient(ref pinfo.PCRegenDataForOtherPC.iX,
		ref pinfo.PCRegenDataForOtherPC.iY,
		ref pinfo.PCRegenDataForOtherPC.iZ,
		ref temp);
		
		transform.position = temp;
		posError = Vector3.zero;  // teleport may exceed POS_SNAP_DIST
		GotoDir (Vector3.zero, 0f);
		ani.AvatarJump ();
	}

	/// <summary>
	/// Does nothing when the slot already holds the same item id.
	/// </summary>
	void ReceiveEquipChage (CnEvent myevent)
	{
		sP_FE2CL_PC_EQUIP_CHANGE pinfo = (sP_FE2CL_PC_EQUIP_CHANGE)myevent[1];
		cnAvatarStatus avatarstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		
		Logger.Log("ReceiveEquipChage " + pinfo.iEquipSlotNum);
		Logger.Log("ReceiveEquipChage ID " + pinfo.EquipSlotItem.iID + " " + avatarstatus.iEquipSlot[pinfo.iEquipSlotNum]);
		
		if(avatarstatus.iEquipSlot[pinfo.iEquipSlotNum] == pinfo.EquipSlotItem.iID)
			return;
		
		// An equip change on slot NONE2 is turned into an empty weapon slot (id 0), so the weapon
		// is removed.
		if(pinfo.iEquipSlotNum == (int)cnAvatarStatus.EquipSlot.NONE2)
		{
			pinfo.iEquipSlotNum = (int)cnAvatarStatus.EquipSlot.WEAPON;
			pinfo.EquipSlotItem.iID = 0;
		}
		
		avatarstatus.EquipItem(pinfo.iEquipSlotNum, pinfo.EquipSlotItem);
		
		// Only weapon-slot changes reset the animation's weapon.
		if(pinfo.iEquipSlotNum == (int)cnAvatarStatus.EquipSlot.WEAPON)
		{
			ani.ChangeWpn(0);
		}
		
	}
	
	void ReceiveEmote (CnEvent myevent)
	{
		sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT pinfo = (sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT)myevent[1];
		int iEmoteCode = pinfo.iEmoteCode;

		ani.AvatarEmote(iEmoteCode);
		
	}
	
	//공격
	void ReceiveAttack (CnEvent myevent)
	{
		// The event doubles as a return channel. Slot 3 holds the result and slot 2 the attack
		// type, and the handler writes its transform into slot 0 and the bullet count into slot 1
		// for the caller.
		sAttackResult attack = (sAttackResult)myevent[3];
		//공격 종류 1:몬스터, 2:유저
		int atype = (int)myevent[2]; 
		myevent[(int)FuncType.Move] = transform;
		myevent[1] = (object)Attack(attack, atype);
		ani.AvatarAttack(true);
	}
	
	
	/// <summary>
	/// Stops all movement and drops any pending correction so the attack pose stays in place. It
	/// then faces the target and returns the status's current iBulletNum.
	/// </summary>
	public int Attack (sAttackResult result, int type)
	{
		MoveDirNum = 0;
		GotoDir(Vector3.zero, 0);
		posError = Vector3.zero;
		
		Transform target;
		
		// Type 2 looks up a player, and any other value looks up an NPC. When neither is found,
		// the heading is left unchanged.
		if(type == 2)
			target = UserContainer.SearchPlayer(result.iID);
		else
			target = NpcContainer.SearchNpc(result.iID);
		
		if(target)
		{
			Vector3 temp = target.position;
			// The target is flattened to the attacker's own height so the turn is yaw-only.
			temp.y = transform.position.y;
			transform.LookAt(temp);
			transform.Rotate(0, 180, 0);
		}
		cnAvatarStatus avatarstatus;
		avatarstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		ani.AvatarAttack(true);
		SyncYawToTransform();   // snap – a remote attacker is usually off camera
		if (DebugMoveLog) LogMv("ATK id=" + DbgId() + " dir=" + MoveDirNum + " err=" + posError.magnitude.ToString("F2"));
		return avatarstatus.iBulletNum;
	}


	/// <summary>
	/// The horizontal unit direction set by GotoDir. ForceUpdate zeroes it whenever MoveDirNum is
	/// 0.
	/// </summary>
	Vector3 kMoveDir = Vector3.zero;
	
	/// <summary>
	/// Holds vertical speed: GotoDir takes it from the direction's y component, gravity lowers it
	/// each frame, and landing resets it.
	/// </summary>
	float fVelocityZ;
	// smoothed rotation target, approached each frame in ForceUpdate
	float smoothTargetYaw;
	bool smoothYawInit = false;
	/// <summary>
	/// A per-second factor for the yaw slerp. At 60 fps each frame closes about 12/60 = 20% of the
	/// remaining angle.
	/// </summary>
	const float TURN_SLERP = 12.0f;
	
	/// <summary>
	/// After a handler sets the rotation directly, this aligns the slerp target with it. Otherwise
	/// ForceUpdate would turn the character back toward the old heading.
	/// </summary>
	void SyncYawToTransform ()
	{
		smoothTargetYaw = transform.rotation.eulerAngles.y;
		smoothYawInit = true;
	}
	/// <summary>
	/// Slot 1 holds the result. The transform is written into slot 0 for the caller, and zero or
	/// negative HP plays the death animation.
	/// </summary>
	void ReceiveAttackResult (CnEvent myevent)
	{
		sAttackResult result = (sAttackResult)myevent[1];
		Status status = GetComponent(typeof(Status)) as Status;
		status.iCurHP =result.iHP;
		if(status.iCurHP <= 0)
		{
			ani.AvatarDead();
		}
		myevent[0] = transform;
	}

	public void AttackResult (sAttackResult result)
	{
		Status status = GetComponent(typeof(Status)) as Status;
		status.iCurHP =result.iHP;
		if(status.iCurHP <= 0)
		{
			ani.AvatarDead();
		}
	}
	
	
	/// <summary>
	/// When bNanoDeactive is set, the active nano slot is cleared and a nano with id -1 is pushed
	/// into the container before the shot is spawned.
	/// </summary>
	void ReceiveRocketFire (CnEvent myevent)
	{
		sP_FE2CL_PC_ROCKET_STYLE_FIRE pinfo = (sP_FE2CL_PC_ROCKET_STYLE_FIRE)myevent[1];
		
		
		if(pinfo.bNanoDeactive != 0)
		{
			//나노 장착 해 제
			cnAvatarStatus avatarstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			avatarstatus.iCurActiveNanoSlot = -1;
			
			sNanoInfo nano = new sNanoInfo();
			nano.iNanoID = -1;
			NanoContainer nanocontainer = GetComponent (typeof(NanoContainer)) as NanoContainer;
			nanocontainer.AddNano(nano);						
		}
		
		sWarheadInfo info = new sWarheadInfo();
		
		// Skill bullets keep their id as iSkillID. Anything else gets 0, which selects the
		// hand-tag start position below.
		if(pinfo.Bullet.eAT == (int)eBulletAttackType.SKILLTYPE)
		{
			info.iSkillID = pinfo.Bullet.iID;
		}
		else
			info.iSkillID = 0;
		
		info.iType = pinfo.Bullet.iID;
		info.iID = (int)pinfo.iBulletID;
		info.bUpdate = true;
		CoordUtil.ServerToClient(ref pinfo.iX,
		ref pinfo.iY,
		ref pinfo.iZ,
		ref info.kStartPos);
		
		CoordUtil.ServerToClient(ref pinfo.iToX,
		ref pinfo.iToY,
		ref pinfo.iToZ,
		ref info.kToPos);
		
		info.bOther = true;
		
		cnWarHeadContainer warHeadContainer;
		warHeadContainer = GetComponent(typeof(cnWarHeadContainer)) as cnWarHeadContainer;
		
		// Non-skill shots start from the "Gtag01" child when one exists, with the target leveled
		// to that height. Skill shots start 0.8 units above the server's start point.
		if(info.iSkillID == 0)
		{
			Transform t = AvatarUtil.FindObjectByName(transform, "Gtag01");
			
			if(t)
			{
				info.kStartPos = t.position;
				info.kToPos.y = info.kStartPos.y;
			}
		}
		else
		{
			info.kStartPos.y += 0.8f;
		}
		warHeadContainer.AddWarHead(info);
		
		
		// The target is then leveled to the character's own height so the facing turn below is
		// yaw-only.
		info.kToPos.y = transform.position.y;
		Vector3 to = info.kToPos;
		
		transform.LookAt(to);
		Quaternion yQuaternion;

		yQuaternion = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0);
		transform.rotation = yQuaternion;
		SyncYawToTransform();   // snap – a remote attacker is usually off camera
		ani.AvatarAttack(true);
	}
	
	/// <summary>
	/// Unlike rocket fire, the start point is always the character's own position raised by 0.8
	/// units. Only the destination comes from the packet.
	/// </summary>
	void ReceiveGrenadeFire (CnEvent myevent)
	{
		sP_FE2CL_PC_GRENADE_STYLE_FIRE pinfo = (sP_FE2CL_PC_GRENADE_STYLE_FIRE)myevent[1];
		
		if(pinfo.bNanoDeactive != 0)
		{
			//나노 장착 해 제
			cnAvatarStatus avatarstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			avatarstatus.iCurActiveNanoSlot = -1;
			
			sNanoInfo nano = new sNanoInfo();
			nano.iNanoID = -1;
			NanoContainer nanocontainer = GetComponent (typeof(NanoContainer)) as NanoContainer;
			nanocontainer.AddNano(nano);						
		}
		
		sWarheadInfo info = new sWarheadInfo();
		if(pinfo.Bullet.eAT == (int)eBulletAttackType.SKILLTYPE)
		{
			info.iSkillID = pinfo.Bullet.iID;
		}
		else
			info.iSkillID = 0;
		
		info.iType = pinfo.Bullet.iID;
		info.iID = (int)pinfo.iBulletID;
		info.bUpdate = true;
		
		info.kStartPos = transform.position;
		info.kStartPos.y += 0.8f;
		
		CoordUtil.ServerToClient(ref pinfo.iToX,
		ref pinfo.iToY,
		ref pinfo.iToZ,
		ref info.kToPos);
		
		info.bOther = true;
		
		cnWarHeadContainer warHeadContainer;
		warHeadContainer = GetComponent(typeof(cnWarHeadContainer)) as cnWarHeadContainer;
		
		warHeadContainer.AddWarHead(info);
		
		info.kToPos.y = transform.position.y;
		Vector3 to = info.kToPos;
		
		transform.LookAt(to);
		Quaternion yQuaternion;
		yQuaternion =  Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0);
		transform.rotation = yQuaternion;
		SyncYawToTransform();   // snap – a remote attacker is usually off camera
		ani.AvatarAttack(true);
												
	}
	
	/// <summary>
	/// Waits one frame at a time until the effect's preload request is done, then instantiates the
	/// effect. When that succeeds, the particles are scaled and the effect is parented under pRoot.
	/// </summary>
	IEnumerator LoadEffect(int iNum, Vector3 pos, Quaternion qR, float scale, Transform pRoot)
	{
		AssetBundleRequest req = EffectController.PreloadEffect(iNum);

		if(req != null)
		{
			while(!req.isDone){
				yield return 0;
			}
		}
		
		GameObject real = EffectController.InstantiateEffectPriority(iNum, pos, qR, EffectPriority.NORMAL, true, pRoot);
		
		if(real)
		{
			real.GetComponent<EffectEmitterController>().SetParticleScale(scale);
			if(pRoot) real.transform.parent = pRoot;
		}
	}
	
	/// <summary>
	/// Slot 1 holds the warhead index, slot 2 the bullet, and slots from 3 onward the hit targets.
	/// </summary>
	void ReceiveWarHeadHit (CnEvent myevent)
	{
		Logger.LogWarning("ReceiveWarHeadHit");
		int iNum = (int)myevent[(int)FuncType.MovePlatform];
		cnWarHeadContainer warHeadContainer;
		warHeadContainer = GetComponent(typeof(cnWarHeadContainer)) as cnWarHeadContainer;
		
		sPCBullet bullet = (sPCBullet)myevent[(int)FuncType.MoveTransport];
		
		int effect;
		// The effect id comes from the skill table for skill bullets and from the item table
		// otherwise. It then selects the bullet row that supplies the hit effect and scale.
		if(bullet.eAT == (int)eBulletAttackType.SKILLTYPE)
		{
			effect = ((SkillElement)TableContainer.GetTableData
						(eCODETABLE.SKILL, 0, bullet.iID)).m_iTargetEffect;
		}
		else
		{
			effect = ((ItemElement)TableContainer.GetTableData
						(eCODETABLE.ITEM, 0, bullet.iID)).m_iEffect1;
		}
		BulletElement table = BulletContainer.GetTableData(effect);
		// The warhead object is destroyed after its effect is spawned at its last pose. No effect
		// is spawned when the bullet row is missing.
		if(warHeadContainer.pWarHead[iNum] != null)
		{
			Transform t = warHeadContainer.pWarHead[iNum].transform;
			
			if(table != null)
				StartCoroutine(LoadEffect(table.m_iSuccScript, t.position, t.rotation, table.m_fSuccModelScale,gameObject.transform));
			
			GameObject.Destroy(warHeadContainer.pWarHead[iNum]);
		}
		if(table != null)
		{
			// Each non-null target gets a "Damage" message whose slot 2 names this character, plus
			// a half-scale effect one unit above it.
			for(int i = 3; i < myevent.GetCount(); ++i)
			{
				Transform t = (Transform)myevent[i];
				if(t == null)
					continue;
				
				CnEvent cnevent = new CnEvent();
				cnevent[(int)FuncType.Move] = 0;
				cnevent[(int)FuncType.MovePlatform] = 0;
				cnevent[(int)FuncType.MoveTransport] = transform;
				t.SendMessage("Damage", cnevent, SendMessageOptions.DontRequireReceiver);
				
				StartCoroutine(LoadEffect(table.m_iSuccScript, t.position+new Vector3(0, 1f, 0), t.rotation, table.m_fSuccModelScale * 0.5f, t) );	
			}
		}
	}
	
	void ReceiveMove (CnEvent myevent)
	{
		sP_FE2CL_PC_MOVE pinfo = (sP_FE2CL_PC_MOVE)myevent[1];
		
		Move(pinfo);
	}
	void ReceiveMovePlatform (CnEvent myevent)
	{
		// FuncType.MovePlatform equals 1, so this reads the same slot as the other move handlers.
		sP_FE2CL_PC_MOVEPLATFORM pinfo = (sP_FE2CL_PC_MOVEPLATFORM)myevent[(int)FuncType.MovePlatform];
		
		MovePlatform(pinfo);
	}
	void ReceiveMoveBelt (CnEvent myevent)
	{
		sP_FE2CL_PC_BELT pinfo = (sP_FE2CL_PC_BELT)myevent[1];
		MoveBelt(pinfo);
	}
	void ReceiveMoveRope (CnEvent myevent)
	{
		sP_FE2CL_PC_ROPE pinfo = (sP_FE2CL_PC_ROPE)myevent[1];
		
		MoveRope(pinfo);
	}
	void ReceiveMoveSlope (CnEvent myevent)
	{
		sP_FE2CL_PC_SLOPE pinfo = (sP_FE2CL_PC_SLOPE)myevent[1];
		MoveSlope(pinfo);
	}
	void ReceiveMoveTransportation (CnEvent myevent)
	{
		sP_FE2CL_PC_MOVETRANSPORTATION pinfo = (sP_FE2CL_PC_MOVETRANSPORTATION)myevent[1];
		
		MoveTransportation(pinfo);
	}

	void ReceiveStop (CnEvent myevent)
	{
		sP_FE2CL_PC_STOP pinfo = (sP_FE2CL_PC_STOP)myevent[1];
		
		Stop (pinfo);
	}
	void ReceiveJump (CnEvent myevent)
	{
		sP_FE2CL_PC_JUMP pinfo = (sP_FE2CL_PC_JUMP)myevent[1];
		
		Jump (pinfo);
	}
	void ReceiveJumpPad (CnEvent myevent)
	{
		sP_FE2CL_PC_JUMPPAD pinfo = (sP_FE2CL_PC_JUMPPAD)myevent[1];
		
		JumpPad (pinfo);
	}

	/// <summary>
	/// Decides between snapping and blending using horizontal distance only. For example, a 3-unit
	/// offset becomes posError, while a 5-unit offset, a hidden tier or the first packet snaps. The
	/// stored error keeps its vertical part except for bots.
	/// </summary>
	void AnchorToServerPos (Vector3 position)
	{
		Vector3 positionDelta = position - transform.position;
		positionDelta.y = 0f;

		bool snap = !lodHasTarget            // first authoritative packet
					|| crowdTier >= 3        // hidden/far: no blending needed
					|| positionDelta.magnitude > POS_SNAP_DIST;   // teleport/respawn

		if (snap) {
			if (DebugMoveLog && lodHasTarget && crowdTier < 3) LogMv("HARDSNAP id=" + DbgId() + " d=" + positionDelta.magnitude.ToString("F2"));
			transform.position = position;
			posError = Vector3.zero;
		} else {
			// small deviation: worked off gradually by ConsumePosErrorStep
			posError = position - transform.position;
			if (IsBotAvatar()) posError.y = 0f;
		}
		lodHasTarget = true;
	}

	/// <summary>
	/// Returns this frame's share of posError and subtracts it. For example, with dt 0.02 the
	/// fraction is 0.12, so a 2-unit error gives a 0.24 step. While moving at speed 6 the cap is 3
	/// * 0.02 = 0.06, so the step is scaled down to 0.06. An error shorter than 0.001 is dropped.
	/// </summary>
	Vector3 ConsumePosErrorStep ()
	{
		if (posError == Vector3.zero)
			return Vector3.zero;
		// Per-frame share of the error, capped in speed so the correction
		// never outpaces normal movement.
		float frac = Time.deltaTime * POS_CORRECT_RATE;
		if (frac > 1f) frac = 1f;
		Vector3 step = posError * frac;

		// Moving: cap at half the move speed. Standing: gentle idle cap.
		float maxCatchUp = (MoveDirNum != 0) ? fMoveSpeed * 0.5f : POS_CORRECT_SPEED_IDLE;
		float maxStep = maxCatchUp * Time.deltaTime;
		float stepMag = step.magnitude;
		if (stepMag > maxStep && stepMag > 0f) {
			step *= maxStep / stepMag;
		}

		posError -= step;
		if (posError.sqrMagnitude < 1e-6f)
			posError = Vector3.zero;
		return step;
	}
	
	public void Move (sP_FE2CL_PC_MOVE move)
	{
		Vector3 nomarl = new Vector3();
		CoordUtil.ServerToClient(ref move.iX, ref move.iY, ref move.iZ, ref nomarl);
		// Bots keep their current height, so only their horizontal position is corrected.
		if (IsBotAvatar()) nomarl.y = transform.position.y;
		if (DebugMoveLog) LogMv("MOVE id=" + DbgId() + " d=" + (nomarl - transform.position).magnitude.ToString("F2") + " key=" + move.cKeyValue + " ang=" + move.iAngle);
		AnchorToServerPos(nomarl);
		
		
		float speed = CoordUtil.Distance_SToC(move.iSpeed);
		
		Vector3 Dir = Vector3.zero;
		
		// The server's Y and Z axes are swapped relative to the client's: fVZ is vertical and fVY
		// is horizontal.
		Dir.x = move.fVX;
		Dir.y = move.fVZ;
		Dir.z = move.fVY;
		fVelocityZ = move.fVZ;
		
		// The heading only updates when the packet carries motion, so a stationary packet keeps
		// the current yaw.
		if(Dir.magnitude > 0)
		{
			SetAngle (move.iAngle);
		}
		
		GotoDir(Dir, speed);
		// Resetting fMoveTime restarts the lag timer in ForceUpdate.
		fMoveTime = 0f;
		MoveDirNum = (byte)( move.cKeyValue);
		// Culled characters skip the move animation and the heading support call.
		if (!crowdCulled) {
			ani.AvatarMoveForce(MoveDirNum);
			NebulaPlanetSupport.RemoteHeading(this, move);
		}
	}
	
	/// <summary>
	/// Unlike Move, this always snaps and never blends. When a platform trigger with the packet's
	/// id exists, the position becomes the local offset plus the platform's position, and the
	/// platform is recorded for the collision helper.
	/// </summary>
	public void MovePlatform (sP_FE2CL_PC_MOVEPLATFORM move) {
		Vector3 nomarl = new Vector3();
		Vector3 nomarl2 = new Vector3();
		
		CoordUtil.ServerToClient(ref move.iX
		, ref move.iY
		, ref move.iZ
		, ref nomarl);

		CoordUtil.ServerToClient(ref move.iLcX
		, ref move.iLcY
		, ref move.iLcZ
		, ref nomarl2);
		
		transform.position = nomarl;
		
		// Searches all tagged objects on every packet. When none matches, the absolute server
		// position stays.
		GameObject[] asd = GameObject.FindGameObjectsWithTag("EpPlatformTrigger");
		int iMax = asd.Length;
		for ( int i = 0; i < iMax; ++i )
		{
			EpPlatformTrigger go = asd[i].GetComponent(typeof(EpPlatformTrigger)) as EpPlatformTrigger;
			if(go == null)
				continue;
			
			if(go.objectId == move.iPlatformID)
			{
				transform.position = nomarl2 + go.transform.position;
				enCol.currentPlatform = go;
				enCol.platformPosition = go.transform.position;
				break;
			}
		}
		
		float speed = CoordUtil.Distance_SToC(move.iSpeed);
		Vector3 Dir = Vector3.zero;
		Dir.x = move.fVX;
		Dir.y = move.fVZ;
		Dir.z = move.fVY;
		fVelocityZ = move.fVZ;
		SetAngle (move.iAngle);
		
		GotoDir(Dir, speed);
		fMoveTime = 0f;
		MoveDirNum = (byte)( move.cKeyValue);

		ani.AvatarMoveForce(MoveDirNum);
	}
	
	/// <summary>
	/// Works the same way as MovePlatform but for belts: it snaps, then re-bases onto the matching
	/// belt trigger when one is found.
	/// </summary>
	public void MoveBelt (sP_FE2CL_PC_BELT move)
	{
		Vector3 nomarl = new Vector3();
		Vector3 nomarl2 = new Vector3();
		
		CoordUtil.ServerToClient(ref move.iX
		, ref move.iY
		, ref move.iZ
		, ref nomarl);

		CoordUtil.ServerToClient(ref move.iLcX
		, ref move.iLcY
		, ref move.iLcZ
		, ref nomarl2);
		
		transform.position = nomarl;
		
		GameObject[] asd = GameObject.FindGameObjectsWithTag("EpBeltTrigger");
		int iMax = asd.Length;
		for ( int i = 0; i < iMax; ++i )
		{
			EpBeltTrigger go = asd[i].GetComponent(typeof(EpBeltTrigger)) as EpBeltTrigger;
			if(go == null)
				continue;
			
			if(go.objectId == move.iBeltID)
			{
				transform.position = nomarl2 + go.transform.position;
				enCol.currentBelt = go;
				break;
			}
		}
		
		float speed = CoordUtil.Distance_SToC(move.iSpeed);
		Vector3 Dir = Vector3.zero;
		Dir.x = move.fVX;
		Dir.y = move.fVZ;
		Dir.z = move.fVY;
		fVelocityZ = move.fVZ;
		SetAngle (move.iAngle);
		
		GotoDir(Dir, speed);
		fMoveTime = 0f;
		MoveDirNum = (byte)( move.cKeyValue);

		ani.AvatarMoveForce(MoveDirNum);
	}
		
	/// <summary>
	/// Stores the rope velocity, speed and direction key for EpUpdate and sets the EpRope move
	/// type. It does not call GotoDir, so that move type is not reset here.
	/// </summary>
	public void MoveRope (sP_FE2CL_PC_ROPE move)
	{
		Vector3 nomarl = new Vector3();
		
		CoordUtil.ServerToClient(ref move.iX
		, ref move.iY
		, ref move.iZ
		, ref nomarl);

		transform.position = nomarl;
		
		
		RopeVector.x = move.fVX;
		RopeVector.y = move.fVZ;
		RopeVector.z = move.fVY;
		RopeSpeed = CoordUtil.Distance_SToC(move.iSpeed);
		iRopeDir = move.cKeyValue;
		
		GameObject[] ropeArray = GameObject.FindGameObjectsWithTag("EpRopeTrigger");
		int rangeMax = ropeArray.Length;
		for ( int i = 0; i < rangeMax; ++i )
		{
			EpRopeTrigger go = ropeArray[i].GetComponent(typeof(EpRopeTrigger)) as EpRopeTrigger;
			if(go == null)
				continue;
			
			if(go.objectId == move.iRopeID)
			{
				enCol.currentRope = go;
				break;
			}
		}
		
		SetAngle (move.iAngle);
		
		fMoveTime = 0f;		
		
		MoveType = cnAvatarStatus.MoveType.EpRope;
		
		// The rope animation only starts when a rope with the packet's id was found.
		if(enCol.currentRope)
		{
			ani.AvatarRope(enCol.currentRope.moveType, iRopeDir);
		}
	}
	
	/// <summary>
	/// currentSlope is cleared before the search, so an unknown id leaves it null. The slope branch
	/// of EpUpdate then aims at a point two units ahead of the character instead of following
	/// waypoints.
	/// </summary>
	public void MoveSlope (sP_FE2CL_PC_SLOPE move)
	{
		Vector3 nomarl = new Vector3();
		CoordUtil.ServerToClient(ref move.iX, ref move.iY, ref move.iZ, ref nomarl);
		
		enCol.currentSlope = null;
		transform.position = nomarl;
		fSlopSpeed = CoordUtil.Distance_SToC(move.iSpeed);
		
		fMoveTime = 0f;
		
		MoveDirNum = (byte)( move.cKeyValue);
		slopeMoveVector.x = move.fVX;
		slopeMoveVector.y = move.fVZ;
		slopeMoveVector.z = move.fVY;
		GameObject[] ropeArray = GameObject.FindGameObjectsWithTag("EpSlopeTrigger");
		int rangeMax = ropeArray.Length;
		for ( int i = 0; i < rangeMax; ++i )
		{
			EpSlopeTrigger go = ropeArray[i].GetComponent(typeof(EpSlopeTrigger)) as EpSlopeTrigger;
			if(go == null)
				continue;
			
			if(go.objectId == move.iSlopeID)
			{
				enCol.currentSlope = go;
				break;
			}
		}
		
		SetAngle (move.iAngle);

		ani.AvatarSlope(2);
	}
	
	/// <summary>
	/// When the bus id resolves, the character is placed at the bus position plus the local offset
	/// and attached to that bus. Otherwise the absolute server position is used.
	/// </summary>
	public void MoveTransportation (sP_FE2CL_PC_MOVETRANSPORTATION move)
	{
		Vector3 temp = new Vector3();
		Vector3 temp2 = new Vector3();
		
		CoordUtil.ServerToClient(ref move.iX
		, ref move.iY
		, ref move.iZ
		, ref temp);

		CoordUtil.ServerToClient(ref move.iLcX
		, ref move.iLcY
		, ref move.iLcZ
		, ref temp2);
		cnBusMoveController busCnt = cnBusContainer.SearchBus (move.iT_ID);
		if (busCnt)
		{
			transform.position = busCnt.transform.position + temp2;
			enCol.currentBus = busCnt;
			enCol.busPosition = busCnt.transform.position;
		}
		else
		{
			transform.position = temp;
		}
		float speed = CoordUtil.Distance_SToC(move.iSpeed);
		Vector3 Dir = Vector3.zero;
		Dir.x = move.fVX;
		Dir.y = move.fVZ;
		Dir.z = move.fVY;
		SetAngle (move.iAngle);
		GotoDir(Dir, speed);
		fMoveTime = 0f;
		MoveDirNum = (byte)( move.cKeyValue);

		ani.AvatarMoveForce(MoveDirNum);
	}
	
	/// <summary>
	/// A small deviation is absorbed by keeping the client position and dropping any pending
	/// correction. A large one, a hidden tier or a missing first fix goes through AnchorToServerPos
	/// instead.
	/// </summary>
	public void Stop (sP_FE2CL_PC_STOP stop)
	{
		Vector3 nomarl = Vector3.zero;
		CoordUtil.ServerToClient(ref stop.iX, ref stop.iY, ref stop.iZ, ref nomarl);

		if (IsBotAvatar()) nomarl.y = transform.position.y;
		Vector3 stopDelta = nomarl - transform.position; stopDelta.y = 0f;
		if (lodHasTarget && crowdTier < 3 && stopDelta.magnitude <= POS_SNAP_DIST) {
			if (DebugMoveLog) LogMv("STOP id=" + DbgId() + " d=" + stopDelta.magnitude.ToString("F2") + " ABSORB");
			posError = Vector3.zero; // trust client position, skip correction
		} else {
			if (DebugMoveLog) LogMv("STOP id=" + DbgId() + " d=" + stopDelta.magnitude.ToString("F2") + " ANCHOR/SNAP");
			AnchorToServerPos(nomarl); // server position is authoritative
		}
		MoveDirNum = 0;
		GotoDir(Vector3.zero, 0);
		
		ani.AvatarStandForce();
	}
	
	/// <summary>
	/// Anchors to the server position, sets the jump velocity with server Y and Z swapped, and
	/// starts either a normal jump or a double jump.
	/// </summary>
	public void Jump (sP_FE2CL_PC_JUMP jump)
	{
		Vector3 nomarl = new Vector3();
		CoordUtil.ServerToClient(ref jump.iX, ref jump.iY, ref jump.iZ, ref nomarl);
		if (DebugMoveLog) LogMv("JUMP id=" + DbgId() + " d=" + (nomarl - transform.position).magnitude.ToString("F2"));
		AnchorToServerPos(nomarl);
		
		
		
		float speed = CoordUtil.Distance_SToC(jump.iSpeed);
		
		Vector3 nomarl2 = Vector3.zero;
		nomarl2.x = CoordUtil.Distance_SToC(jump.iVX);
		nomarl2.y = CoordUtil.Distance_SToC(jump.iVZ);
		nomarl2.z = CoordUtil.Distance_SToC(jump.iVY);
		
		SetAngle (jump.iAngle);
		GotoDir(nomarl2, speed);
		fMoveTime = 0f;
		MoveDirNum = (byte)( jump.cKeyValue);
		
		// A key value of 50 or more encodes a double jump. For example, 57 gives i = 1 and
		// MoveDirNum 7, which is a left double jump. 107 gives i = 2, and any i other than 1 plays
		// the right variant.
		if(MoveDirNum >= 50)
		{
			int i = MoveDirNum / 50;
			
			MoveDirNum -= (byte)(i * 50);
			DJump(i);
			return;
		}
		Jump();
		
		return;
	}
	
	/// <summary>
	/// Snaps to the pad position and uses the launch vector's horizontal length as the move speed.
	/// For example, (3, 8, 4) gives a speed of 5.
	/// </summary>
	public void JumpPad (sP_FE2CL_PC_JUMPPAD jump)
	{
		Vector3 nomarl = new Vector3();
		CoordUtil.ServerToClient(ref jump.iX, ref jump.iY, ref jump.iZ, ref nomarl);
		transform.position = nomarl;
		
		Vector3 pad = Vector3.zero;
		pad.x = CoordUtil.Distance_SToC(jump.iVX);
		pad.y = CoordUtil.Distance_SToC(jump.iVZ);
		pad.z = CoordUtil.Distance_SToC(jump.iVY);
		Vector3 noY = pad;
		noY.y = 0;
		float padSpeed = noY.magnitude;
		
		SetAngle (jump.iAngle);
		GotoDir(pad, padSpeed);
		fMoveTime = 0f;
		MoveDirNum = (byte) jump.cKeyValue;
		Jump();
		ani.AvatarJumpPad();
	}

	/// <summary>
	/// Detaches from slope, platform and bus so the next frames use plain airborne movement.
	/// </summary>
	void Jump ()
	{
		MoveType = cnAvatarStatus.MoveType.None;
		enCol.currentSlope = null;
		enCol.currentPlatform = null;
		enCol.currentBus = null;
		ani.AvatarJump();
		avatarstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.AS_RETURN_FROM_SLOPE, false);
	}
	
	void DJump (int i)
	{
		MoveType = cnAvatarStatus.MoveType.None;
		enCol.currentSlope = null;
		enCol.currentPlatform = null;
		enCol.currentBus = null;
		if(i == 1)
			ani.Avatar_DJumpL();
		else
			ani.Avatar_DJumpR();
	}
	
	/// <summary>
	/// Arrival (moved distance equals the maximum) or a down flag ends the ride: normal movement,
	/// the pistol shown and a jump animation.
	/// </summary>
	void ReceiveMoveZipline (CnEvent myevent)
	{
		sP_FE2CL_PC_ZIPLINE pinfo = (sP_FE2CL_PC_ZIPLINE)myevent[1];
		
		Vector3 nomarl = new Vector3();
		zipFrom = new Vector3();
		
		CoordUtil.ServerToClient(ref pinfo.iX
		, ref pinfo.iY
		, ref pinfo.iZ
		, ref nomarl);

		CoordUtil.ServerToClient(ref pinfo.iStX
		, ref pinfo.iStY
		, ref pinfo.iStZ
		, ref zipFrom);
		
		CoordUtil.ServerToClientF(ref pinfo.fVX
		, ref pinfo.fVY
		, ref pinfo.fVZ
		, ref zipvectorTo);
		
		transform.position = nomarl;
		fOldZipHeight = 0f;
		if(pinfo.fMaxDistance == pinfo.fMovDistance || pinfo.bDown == 1)
		{
			transform.position = nomarl;
			
			MoveType = cnAvatarStatus.MoveType.None;
			ani.AvatarZipline(0);
			ani.ShowPistol();
			
			ani.AvatarJump(); 
			avatarstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.AS_RETURN_FROM_SLOPE, false);
			
			fOldZipHeight = 0f;
			
			return;
		}
		
		fMoveLength = pinfo.fMovDistance;
		fZipSpeed = CoordUtil.Distance_SToC(pinfo.iSpeed);
		
		// GotoDir resets MoveType to None, so EpZipline has to be set after it.
		GotoDir(zipvectorTo, fMoveSpeed);
		MoveType = cnAvatarStatus.MoveType.EpZipline;
		
		
		ani.AvatarZipline(2);
		avatarstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.AS_RETURN_FROM_SLOPE, false);
	}
	
	void ReceiveMoveLauncher (CnEvent myevent)
	{
		sP_FE2CL_PC_LAUNCHER pinfo = (sP_FE2CL_PC_LAUNCHER)myevent[1];
		
		Vector3 nomarl = new Vector3();
		zipFrom = new Vector3();
		
		CoordUtil.ServerToClient(ref pinfo.iX
		, ref pinfo.iY
		, ref pinfo.iZ
		, ref nomarl);

		CoordUtil.ServerToClient(ref pinfo.iVX
		, ref pinfo.iVY
		, ref pinfo.iVZ
		, ref zipvectorTo);
		
		// Only in this case does the launcher packet start a dash; iCliTime ending in 001 is the
		// marker. The dash then returns without running the launcher code below.
		if(localized.local == eLocal.KOREA && pinfo.iCliTime % 1000 == 1)
		{
			fVelocityZ = CoordUtil.Distance_SToC(pinfo.iSpeed);
			transform.position = nomarl;
			SetAngle (pinfo.iAngle);
			
			MoveType = cnAvatarStatus.MoveType.Dash;
			// For example, an iCliTime of 500001 gives a dash of about 0.5 seconds.
			fDashTime = ((float)pinfo.iCliTime) * 0.000001f;
			return;
		}
		
		fVelocityZ = CoordUtil.Distance_SToC(pinfo.iSpeed);
		transform.position = nomarl;
		SetAngle (pinfo.iAngle);
		
		// A zero launch vector means the launch ended.
		if(zipvectorTo.magnitude == 0)
		{
			MoveType = cnAvatarStatus.MoveType.None;
			ani.ShowPistol();
			ani.AvatarJump();
			return;
		}
		
		ani.HidePistol();
		MoveType = cnAvatarStatus.MoveType.EpLauncher;
		
		// The sign of the vertical launch speed picks the launcher animation variant.
		ani.AvatarLauncher(fVelocityZ > 0);
	}
	
	void ReceiveNanoActive (CnEvent myevent)
	{
		sP_FE2CL_NANO_ACTIVE pinfo = (sP_FE2CL_NANO_ACTIVE)myevent[1];
		nanocontainer = GetComponent (typeof(NanoContainer)) as NanoContainer;
		sNanoInfo nano = new sNanoInfo();
		// The id is remapped: -1 becomes 0, 0 becomes -1, and any other id passes through. The
		// active slot itself stores the raw id.
		if(pinfo.Nano.iID == -1)
			nano.iNanoID = 0;
		else if(pinfo.Nano.iID == 0)
			nano.iNanoID = -1;
		else
			nano.iNanoID = pinfo.Nano.iID;
		nano.iNanoSkillID = pinfo.Nano.iSkillID;
		nano.iNanoStamina = pinfo.Nano.iStamina;
		nanocontainer.AddNano(nano);
		nanocontainer.SetPassiveSkill(true);
		
		
		cnAvatarStatus avatarstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		avatarstatus.iCurActiveNanoSlot = pinfo.Nano.iID;
		
		Status status = GetComponent(typeof(Status)) as Status;
		status.iSkillconditionBitFlag = pinfo.iConditionBitFlag;
		status.UpdateSkillBuff();
		//나노 장착시 감정표현 중지
		if(ani && ani.bEmote){
			ani.EndEmote();
			ani.AvatarStand();
		}
		
		PriteLioMonster_info monInfo = (PriteLioMonster_info)FindObjectOfType(typeof(PriteLioMonster_info));
		if(monInfo){
			monInfo.RenderNano = false;
		}
	}
	
	/// <summary>
	/// Culled characters, and the first call, set the rotation immediately. Otherwise only the
	/// target moves and ForceUpdate turns toward it.
	/// </summary>
	public void SetAngle (float fYaw)
	{
		// smoothTargetYaw tracks the latest authoritative heading; the per-frame
		// slerp in ForceUpdate closes the gap. Culled characters snap directly.
		smoothTargetYaw = fYaw;
		if (!smoothYawInit || crowdCulled) {
			transform.rotation = Quaternion.Euler(0f, fYaw, 0f);
			smoothYawInit = true;
		}
	}
	/// <summary>
	/// Splits vDir into vertical speed and a normalized horizontal direction, so a zero vector
	/// stops horizontal movement. Leaving a zipline first restores the pistol and weapon. Because
	/// MoveType is reset to None, callers must set any special move type after this call.
	/// </summary>
	public void GotoDir (Vector3 vDir, float fSpeed)
	{
		if(moveType == cnAvatarStatus.MoveType.EpZipline)
		{
			ani.ShowPistol();
			avatarstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.AS_WEAPON, true);	
		}
		
		MoveType = cnAvatarStatus.MoveType.None;
		enCol.currentSlope = null;
		fMoveSpeed = fSpeed;
		
		kMoveDir = vDir;
		fVelocityZ = kMoveDir.y;
		kMoveDir.y = 0;
		kMoveDir.Normalize();
		// The support call may replace direction, speed and vertical speed through the ref
		// parameters.
		NebulaPlanetSupport.RemoteDirection(this, vDir, fSpeed, ref kMoveDir, ref fMoveSpeed, ref fVelocityZ);
	}
	
	void ReceiveBroomStick (CnEvent myevent)
	{
		// Slots 1 to 3 carry, in order, the boxed active flag, the target position and the speed.
		SetBroomStick ( (bool)myevent[1], (Vector3)myevent[2], (float)myevent[3]);
	}

	/// <summary>
	/// On first activation the target is replaced by the current position, so the character starts
	/// with nothing to cover. Deactivation snaps to the last target.
	/// </summary>
	public void SetBroomStick (bool bFlag, Vector3 vTo, float speed)
	{
		if (bFlag)
		{
			if (moveType!= cnAvatarStatus.MoveType.BroomStick)
			{
				vTo = transform.position;
				vBroomTo = vTo;
				ani.AvatarBroomStick(true);
			}
			MoveType = cnAvatarStatus.MoveType.BroomStick;
		}
		else
		{
			transform.position = vBroomTo;
			MoveType = cnAvatarStatus.MoveType.None;
			ani.AvatarBroomStick(false);
		}

		// A target more than 5 units from the previous one is not glided to. The character jumps
		// to the previous target first.
		if( ( vBroomTo - transform.position ).magnitude > 5 ) {
			transform.position = vBroomTo;
		}
		vBroomTo = vTo;
		fBroomSpeed = speed;
		
		vTo = vBroomTo - transform.position;
		// The speed ends as the distance to the target, so EpUpdate covers the gap in about one
		// second.
		fBroomSpeed = vTo.magnitude;
		vTo.y = 0;
		// The facing direction only updates when there is a horizontal offset, so a purely
		// vertical move keeps the last facing.
		if(vTo.x*vTo.x + vTo.z*vTo.z > 0.00000001f)
			vBroomDir = vTo;
	}
	
	int dbgId = -1;

	static void LogMv (string s)
	{
		while (MoveLog.Count >= 16) MoveLog.RemoveAt(0);
		MoveLog.Add(Time.time.ToString("F1") + "  " + s);
	}
	/// <summary>
	/// The first Status found supplies the id, which is then cached. Before that, the id is -1.
	/// </summary>
	int DbgId ()
	{
		if (dbgId < 0) { Status s = GetComponent(typeof(Status)) as Status; if (s != null) dbgId = s.iID; }
		return dbgId;
	}
	void LagMoveStop ()
	{
		if (DebugMoveLog) LogMv("LAGSTOP id=" + DbgId() + " (no MOVE for " + MoveTimeDelta.ToString("F2") + "s)");
		// Dropping the pending correction stops it from sliding the character further once it is
		// halted.
		MoveDirNum = 0;               // ice-skate guard: else we slide forever
		posError = Vector3.zero;
		ani.LagMoveStop();
	}

	/// <summary>
	/// Returns true when the branch has fully handled this frame's movement (slope, zipline,
	/// broomstick, dash). The rope and launcher branches fall through to false, so ForceUpdate also
	/// runs its normal gravity-and-collision step after them.
	/// </summary>
	bool EpUpdate ()
	{
		if(moveType == cnAvatarStatus.MoveType.EpSlope)
		{	
			float addSpeed = 2;
			Vector3 from = Vector3.zero;
			Vector3 to = Vector3.zero;
			
			// waypoint check
			if(enCol.currentSlope)
			{
				Waypoint current = enCol.currentSlope.head;
				
				addSpeed = enCol.currentSlope.speed;
				
				// Among waypoints that have a next point and lie behind the character along their
				// segment (negative dot), the nearest one and its successor become the path
				// segment.
				float nearpoint = float.MaxValue;
				while( current != null )
				{
					float magnitude = ( current.transform.position - transform.position ).magnitude;

					if(nearpoint > magnitude && current.next != null)
					{
						Vector3 dirOne = current.transform.position;
						Vector3 dirTwo = current.next.transform.position;
						
						Vector3 vecTemp = ( dirTwo - dirOne );

						dirOne = current.transform.position - transform.position;
						
						dirOne.Normalize();
						vecTemp.Normalize();

						float dot = Vector3.Dot(dirOne, vecTemp);
						if(dot < 0)
						{
							nearpoint = magnitude;
							from = current.transform.position;
							to = dirTwo;
						}
					}

					current = current.next;
				}
			}
			else
			{
				from = transform.position;
				to = transform.position + ( transform.rotation * Vector3.forward * 2 );
			}

			var moveDir = AvatarUtil.GetDirToVector(MoveDirNum);
			
			// The stored slope velocity decays each frame. At dt 1/30 with drift 0.065, the factor
			// is 1 - 0.065 = 0.935.
			slopeMoveVector *= (1 - (driftCoefficient * Time.deltaTime)*30);
			
			// Any contact pushes the velocity along the path segment.
			if(controller.collisionFlags != 0)
				slopeMoveVector += (to - from).normalized * (driftCoefficient * Time.deltaTime)* 30;
			
			Vector3 vMove = slopeMoveVector * fSlopSpeed * (2 + moveDir.z) * addSpeed * slopeInputFactor;
			
			float y = transform.eulerAngles.y;
			
			transform.LookAt(to + (to - from).normalized * 10);
			// Eases the yaw toward the path heading, offset by 35 degrees per unit of sideways
			// input.
			transform.rotation = Quaternion.Euler(0, Mathf.LerpAngle(y, transform.eulerAngles.y + moveDir.x * 35f, 1.8f * Time.deltaTime), 0);
			
			Vector3 dirRight = transform.right * moveDir.x * slopeInputFactor * 10;
			
			Vector3 result = vMove + dirRight;
			// Gravity is applied here as a constant downward speed rather than an accumulated
			// velocity.
			result.y -= fGravity;

			controller.Move(result * Time.deltaTime);
			return true;
		}
		else if(moveType == cnAvatarStatus.MoveType.EpZipline)
		{
			avatarstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.AS_RETURN_FROM_SLOPE, true);
			
			// The hand and toe bones are looked up once and cached. fOldZipHeight keeps the
			// largest hand-to-toe height seen on this ride.
			if(!hand)
				hand = AvatarUtil.FindObjectByName(avatarstatus.Model, "Bip01 L Hand");
			
			if(!Toe)
				Toe =  AvatarUtil.FindObjectByName(avatarstatus.Model, "Bip01 L Toe0");
			
			float nowHeight = (hand.position - Toe.position).y;
			if(fOldZipHeight < nowHeight)
			{
				fOldZipHeight = nowHeight;
			}

			Vector3 motion =  zipvectorTo * fZipSpeed;
			
			controller.Move(motion * Time.deltaTime - Vector3.one * 0.000001f);
			
			if(motion.magnitude > 0.1f)
			{
				motion.y = 0;
				// The character faces away from the motion, matching the model's half-turn.
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(-motion, Vector3.up), Time.deltaTime * 4.0f);
			}
			return true;
		}
		else if(moveType == cnAvatarStatus.MoveType.EpRope)
		{
			Vector3 pointA = new Vector3();
			Vector3 pointB = new Vector3();
			float height = 0;
			
			// Rope type 2 probes ahead of and at the top of the controller. Other types probe just
			// above the head. The character is then moved so the probe point matches pointB.
			if(enCol.currentRope.moveType == 2)
			{
				Vector3 pos = transform.position;
				
				pos += transform.forward * controller.radius * 1.1f;
				pos += Vector3.up * controller.height * 1f;
				
				if(enCol.currentRope.GetNearPosition(pos, ref pointA, ref pointB, ref height))
				{
					transform.position = (pointB - transform.forward * controller.radius * 1.1f - Vector3.up * controller.height * 1f);
				}
			}
			else
			{
				Vector3 pos = transform.position;
				pos += Vector3.up * controller.height * 1.1f;
				
				if(enCol.currentRope.GetNearPosition(pos, ref pointA, ref pointB, ref height))
				{
					transform.position = (pointB - Vector3.up * controller.height * 1.1f);
				}
			}
			
			Vector3 upDir = Vector3.up;
			// For rope types other than 2, facing comes from pointA crossed with up, with the sign
			// flipped for type 0.
			if(enCol.currentRope.moveType != 2)
			{
				Vector3 dir = Vector3.Cross(pointA, upDir);
				
				if(enCol.currentRope.moveType == 0)
				{
					transform.LookAt(-dir + transform.position);
				}
				else
				{
					transform.LookAt(dir + transform.position);
				}
			}
			
			ani.AvatarRope(enCol.currentRope.moveType, iRopeDir);
			
			Vector3 motion =  RopeVector * RopeSpeed * Time.deltaTime;
			controller.Move(motion);
		}
		else if (moveType == cnAvatarStatus.MoveType.BroomStick)
		{
			Vector3 vDodo = vBroomTo - transform.position;
			float fDodo = vDodo.magnitude;
			
			vDodo.Normalize();
			// Never steps past the target, so the final frame lands exactly on it.
			vDodo *= Mathf.Min(fBroomSpeed*Time.deltaTime, fDodo);

			controller.Move(vDodo - Vector3.one * 0.000001f);
			
			if(fBroomSpeed > 0.0001f)
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vBroomDir, Vector3.up), Time.deltaTime * 4.0f);
			return true;
		}
		else if(moveType == cnAvatarStatus.MoveType.EpLauncher)
		{
			Vector3 vDodo = zipvectorTo;
			
			// Launch flight adds gravity to the vertical speed, capped at the same fall limit as
			// normal movement.
			fVelocityZ -= fGravity * Time.deltaTime;
			if(fVelocityZ < -fGravity)
				fVelocityZ = -fGravity;
			vDodo.y = fVelocityZ;
			
			CollisionFlags colFlag = controller.Move(vDodo * Time.deltaTime - Vector3.one * 0.000001f);
			if(vDodo.magnitude > 0.1f)
			{
				vDodo.y = 0;
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vDodo, Vector3.up), Time.deltaTime * 4.0f);
			}
			
			// Touching anything above, at the sides or below ends the launch with a jump
			// animation.
			if( ((int)colFlag & (int)CollisionFlags.Above) == (int)CollisionFlags.Above ||
				((int)colFlag & (int)CollisionFlags.Sides) == (int)CollisionFlags.Sides ||
				((int)colFlag & (int)CollisionFlags.Below) == (int)CollisionFlags.Below )
			{
				MoveType = cnAvatarStatus.MoveType.None;
				ani.AvatarJump();
			}

		}
		else if(moveType == cnAvatarStatus.MoveType.Dash)
		{
			fDashTime -= Time.deltaTime;
			
			Vector3 dodo = Vector3.zero;
			dodo.z = 1;
			// Moves along the transform's forward axis at fVelocityZ until fDashTime runs out.
			Vector3 dirDodo = transform.TransformDirection(dodo);
			dirDodo.Normalize();
			dirDodo *= fVelocityZ;
			controller.Move(dirDodo * Time.deltaTime - Vector3.one * 0.000001f);
			
			if(fDashTime < 0)
			{
				MoveType = cnAvatarStatus.MoveType.None;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Runs one frame of movement. It checks the lag timer, runs EpUpdate for special move types,
	/// then turns toward the target yaw, applies gravity, platform and slope handling, and the
	/// correction step through a single controller move. Afterwards it handles landing, the bot hop
	/// and visual updates.
	/// </summary>
	public void ForceUpdate ()
	{
		if (NebulaPlanetSupport.RemoteMove(this, kMoveDir, ref posError, ref fMoveTime,
				MoveDirNum, smoothTargetYaw, moveType)) {
			return;
		}

		// Collision callbacks fired during controller.Move set this again in the same frame, so it
		// has to be reset first.
		bWater = false;
		Vector3 kDir = kMoveDir;
		if(MoveDirNum != 0)
		{
			fMoveTime += Time.deltaTime;
		}
		//타입이 나누어진다
		if(fMoveTime > MoveTimeDelta && !bLagMove)
		{
			bLagMove = true;
			LagMoveStop();
		}
		else if(fMoveTime < MoveTimeDelta)
		{
			bLagMove = false;
		}
		
		if(MoveDirNum == 0)
			kMoveDir = Vector3.zero;
		
		if(EpUpdate()) {
			if(shadow) shadow.OnUpdate();
			//#################락 테스트중 임시 기능 추가#################
			pPrintName.PositionUpdate();
			//#################락 테스트중 임시 기능 추가#################
			if(nanocontainer!= null)
				nanocontainer.ForceUpdate();
			return;
		}
		
		// turn smoothly toward the authoritative heading set in SetAngle
		if (smoothYawInit) {
			Quaternion target = Quaternion.Euler(0f, smoothTargetYaw, 0f);
			transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * TURN_SLERP);
		}

		kDir.x *= fMoveSpeed;
		kDir.z *= fMoveSpeed;
		
		// apply gravity
		if(GameFrame.IsReadyForPlay()){
			fVelocityZ -= fGravity * Time.deltaTime;
			if(fVelocityZ < -fGravity)
				fVelocityZ = -fGravity;
			kDir.y = fVelocityZ;
		}
		
		enCol.CalculatePlatformVectors(transform);

		// check for slopes & bouncy ground
		if (enCol.HandleSurfaceSliding(controller, controller.slopeLimit, slideSpeedModifier, ref kDir))
			ani.AvatarStand();
		
		// add platform movement and terrain correction; the position correction
		// step is folded into the CharacterController move below
		transform.position += enCol.platformMoveDelta + enCol.busMoveDelta + enCol.rotatingPlatformOffset + enCol.terrainCorrection;

		// The correction step rides in the same collision-checked move, so blending cannot push
		// the character through geometry.
		controller.Move(kDir * Time.deltaTime + ConsumePosErrorStep() - Vector3.one * 0.000001f);
		
		enCol.ResetVariables();

		// Only an exact "below only" contact counts as landing. Touching a wall at the same time
		// keeps the vertical speed.
		if( ( int ) CollisionFlags.Below == ( int ) controller.collisionFlags ) {
			fVelocityZ = 0f;
		}

		// Bot recovery: a moving, grounded bot blocked at foot height but clear
		// at chest height hops over the obstacle.
		if (IsBotAvatar() && MoveDirNum != 0 && Time.time >= fNextBotJump
				&& ((int)controller.collisionFlags & (int)(CollisionFlags.Sides | CollisionFlags.Below)) ==
					((int)CollisionFlags.Sides | (int)CollisionFlags.Below)) {
			Vector3 f = new Vector3(kMoveDir.x, 0f, kMoveDir.z);
			if (f.sqrMagnitude > 1e-4f) {
				f.Normalize();
				// For example, with a controller radius of 0.5 the rays reach 1.2 units. A hit at
				// foot height with a clear ray at chest height triggers a hop, at most once every
				// 1.2 seconds.
				float reach = controller.radius + 0.7f;
				Vector3 foot = transform.position + Vector3.up * 0.3f;
				Vector3 chest = transform.position + Vector3.up * (controller.height * 0.9f);
				if (Physics.Raycast(foot, f, reach) && !Physics.Raycast(chest, f, reach)) {
					fVelocityZ = 6f;                       // hop over the low obstacle
					if (ani) ani.AvatarJump();
					fNextBotJump = Time.time + 1.2f;
				}
			}
		}

		if(ani)
			ani.AvatarWater(bWater && ani.iVehicle == 0);
		
		//#################락 테스트중 임시 기능 추가#################
		pPrintName.PositionUpdate();
		//#################락 테스트중 임시 기능 추가#################
		if(shadow)
			shadow.OnUpdate();
		
		if(nanocontainer != null)
			nanocontainer.ForceUpdate();
	}
	
	// Cheap movement for low-detail characters: no collision, only the
	// straight-line extrapolation plus the position correction step.
	public void LodSmoothMove ()
	{
		if (NebulaPlanetSupport.RemoteMove(this, kMoveDir, ref posError, ref fMoveTime,
				MoveDirNum, smoothTargetYaw, moveType)) {
			return;
		}

		Vector3 corrStep = ConsumePosErrorStep();
		if (MoveDirNum == 0) {
			if (corrStep != Vector3.zero)
				transform.position += corrStep;
			return;
		}

		Vector3 vMove = kMoveDir;
		vMove.x *= fMoveSpeed;
		vMove.z *= fMoveSpeed;
		vMove.y = 0f;
		transform.position += vMove * Time.deltaTime + corrStep;
	}

	/// <summary>
	/// Unity calls this during controller.Move for each collider touched, which is how the
	/// collision helper and the water flag get updated within ForceUpdate.
	/// </summary>
	void OnControllerColliderHit (ControllerColliderHit hit)
	{
		enCol.GetTerrainCorrection(transform.position, hit);
		enCol.contactPointNormal = hit.normal;
		HandleControllerCollision(hit.transform, hit.gameObject);
	}

	private void HandleControllerCollision(Transform t, GameObject go)
	{
		if(go.CompareTag("EpPlatformTrigger"))
		{
			enCol.HandlePlatformCollision(t);
		}
		else if(go.CompareTag("Bus"))
		{
			enCol.HandleBusCollision(t);
		}
		else if (enCol.lastPriorityHitFrame < Time.time)
		{
			ResetCollisionVariables();
		}
		
		if(go.CompareTag("Water"))
		{
			bWater = true;
		}
	}

	// Reset now all collision variables so updated ones from controllerColliderHit can take place in Update
	private void ResetCollisionVariables()
	{
		// Zipline and broomstick survive contact with ordinary colliders. Every other move type,
		// including rope, launcher and dash, falls back to None.
		if(moveType != cnAvatarStatus.MoveType.EpZipline && moveType != cnAvatarStatus.MoveType.BroomStick)
			MoveType = cnAvatarStatus.MoveType.None;
		
		enCol.currentSurface = null;
		enCol.currentBusSurface = null;
		enCol.currentPlatform = null;
		enCol.currentSlope = null;
		enCol.currentBus = null;
		enCol.nonPriorityCollision = true;
		slopeMoveVector = Vector3.zero;
	}

	void ReceivePcEvent (CnEvent revent)
	{
		sP_FE2CL_PC_EVENT pinfo = (sP_FE2CL_PC_EVENT)revent[1];
		// Event ids 1 and 2 each spawn a fixed effect on the character. Other ids do nothing.
		if(pinfo.iEventID == 1)
		{
			StartCoroutine(LoadEffect(710, transform.position, transform.rotation, 1.0f, transform));
			return;
		}
		if(pinfo.iEventID == 2)
		{
			StartCoroutine(LoadEffect(705, transform.position, transform.rotation, 1.0f, transform));
		}
	}

	public void SetCrowdCulled (bool culled)
	{
		// Applies at once, bypassing the debounce in RequestCrowdTier.
		SetCrowdTier(culled ? 3 : 0);
	}

	void ApplyEffectiveRender ()
	{
		// Renders at tiers up to 2 unless occluded. The animation mode is 1 at tier 0,
		// ROBOTIC_STRIDE at tier 1, and 0 at tier 2 or when not rendered. The name tag shows only
		// at tier 0 while visible.
		bool render = !(crowdTier > 2) && !bOccluded;
		if (ani != null) {
			ani.SetRender(render);
			int animMode = !render ? 0 : crowdTier == 0 ? 1 : crowdTier == 1 ? ROBOTIC_STRIDE : 0;
			ani.SetAnimMode(animMode);
		}
		if (shadow != null)
			shadow.enabled = render;
		if (pPrintName != null)
			pPrintName.SetVisible(crowdTier == 0 && !bOccluded);
	}

	void SetOccluded (bool value)
	{
		// The early return keeps OccludedCount from being counted twice for the same state.
		if (bOccluded == value)
			return;
		bOccluded = value;
		OccludedCount += value ? 1 : -1;
		ApplyEffectiveRender();
	}

	void OnDestroy ()
	{
		if (bOccluded)
			OccludedCount--;
	}

	/// <summary>
	/// Any disabled, hidden or off-camera case clears occlusion immediately. Otherwise each
	/// instance checks at most every 0.2 seconds, within the shared per-frame budget. A character
	/// that misses the budget keeps its schedule and retries next frame. Two blocked results in a
	/// row hide it, and a single clear result shows it.
	/// </summary>
	public void UpdateOcclusion (Vector3 camPos, Vector3 ownPos)
	{
		if (!NpcMoveController.EnableOcclusionCull || NpcMoveController.DiagNoVisibilityFlips) {
			if (bOccluded) SetOccluded(false);
			occBlockedStreak = 0;
			bOccWasInView = false;
			return;
		}
		if (crowdTier > 2) {
			if (bOccluded) SetOccluded(false);
			occBlockedStreak = 0;
			bOccWasInView = false;
			return;
		}
		if (!CameraHelper.IsVisibleToMainCamera(transform.position, 0.8f)) {
			if (bOccluded) SetOccluded(false);
			occBlockedStreak = 0;
			bOccWasInView = false;
			return;
		}
		if (!bOccWasInView) {
			bOccWasInView = true;
			fNextOccCheck = 0f;
		}
		if (Time.time < fNextOccCheck)
			return;

		int frame = Time.frameCount;
		if (frame != occFrameStamp) {
			occFrameStamp = frame;
			occChecksThisFrame = 0;
		}
		if (occChecksThisFrame >= OCC_MAX_CHECKS_PER_FRAME)
			return;
		occChecksThisFrame++;
		fNextOccCheck = Time.time + OCC_CHECK_INTERVAL;

		if ((transform.position - ownPos).sqrMagnitude < OCC_MIN_DIST_SQR || Cached.MainCamera == null) {
			occBlockedStreak = 0;
			SetOccluded(false);
			return;
		}
		if (IsOccludedNow(camPos)) {
			occBlockedStreak++;
			if (occBlockedStreak >= 2)
				SetOccluded(true);
		} else {
			occBlockedStreak = 0;
			SetOccluded(false);
		}
	}

	/// <summary>
	/// Casts three rays at 15%, 55% and 95% of the height, and all three must be blocked. For a
	/// 1.8-unit controller, they aim at 0.27, 0.99 and 1.71. A missing or very short controller is
	/// treated as 2 units tall.
	/// </summary>
	bool IsOccludedNow (Vector3 camPos)
	{
		Vector3 pos = transform.position;
		float height = (controller != null && controller.height > 0.5f) ? controller.height : 2f;
		if (!OccRayBlocked(camPos, pos + Vector3.up * (height * 0.15f)))
			return false;
		if (!OccRayBlocked(camPos, pos + Vector3.up * (height * 0.55f)))
			return false;
		if (!OccRayBlocked(camPos, pos + Vector3.up * (height * 0.95f)))
			return false;
		return true;
	}

	static bool OccRayBlocked (Vector3 from, Vector3 to)
	{
		Vector3 dir = to - from;
		float dist = dir.magnitude;
		// A target almost at the camera counts as unblocked.
		if (dist <= 0.01f)
			return false;
		return Physics.Raycast(from, dir / dist, dist, occMask);
	}

	/// <summary>
	/// A new tier must be requested continuously for LOD_TIER_DEBOUNCE seconds before it applies.
	/// For example, a request at 10.0 followed by a repeat at 10.36 applies it. A different tier in
	/// between restarts the wait, and leaving the hidden tier applies at once.
	/// </summary>
	public void RequestCrowdTier (int tier)
	{
		if (tier == crowdTier) {
			pendingCrowdTier = -1;
			return;
		}
		// coming back from hidden applies at once
		if (crowdTier >= 3 && tier < 3) {
			pendingCrowdTier = -1;
			SetCrowdTier(tier);
			return;
		}
		if (tier != pendingCrowdTier) {
			pendingCrowdTier = tier;
			pendingCrowdTierSince = Time.time;
			return;
		}
		if (Time.time - pendingCrowdTierSince >= LOD_TIER_DEBOUNCE) {
			pendingCrowdTier = -1;
			SetCrowdTier(tier);
		}
	}

	/// <summary>
	/// Updates the culled flag and render state, then freezes or restores behaviours. Moving
	/// between tiers 1 to 3 keeps the frozen set, and only tier 0 re-enables it.
	/// </summary>
	public void SetCrowdTier (int tier)
	{
		if (crowdTier == tier)
			return;
		crowdTier = tier;
		bool fullDetail = tier == 0;
		crowdCulled = tier >= 2;
		ApplyEffectiveRender();
		if (fullDetail) {
			if (lodBehavioursFrozen) {
				if (lodDisabled != null) {
					for (int i = 0; i < lodDisabled.Count; i++) {
						Behaviour b = lodDisabled[i] as Behaviour;
						if (b != null)
							b.enabled = true;
					}
					lodDisabled.Clear();
				}
				lodBehavioursFrozen = false;
			}
		} else if (!lodBehavioursFrozen) {
			if (lodDisabled == null)
				lodDisabled = new ArrayList();
			else
				lodDisabled.Clear();
			// Disables every enabled Behaviour in the hierarchy except the skin combiner,
			// animation and shadow caster. This controller is itself one of them, so its Unity
			// callbacks stop while its public methods can still be called.
			foreach (Component c in GetComponentsInChildren(typeof(Behaviour))) {
				Behaviour b = c as Behaviour;
				if (b == null || b is ActorSkinCombiner || b is cnAvatarAnimation || b is ActorShadowCaster || !b.enabled)
					continue;
				b.enabled = false;
				lodDisabled.Add(b);
			}
			lodBehavioursFrozen = true;
		}
	}

	public void OnModelLoadComplete ()
	{
		int tier = crowdTier;
		// The sentinel makes the equality check in SetCrowdTier fail, so render and freeze state
		// are re-applied to the newly loaded model.
		crowdTier = -999;
		SetCrowdTier(tier);
	}
}
