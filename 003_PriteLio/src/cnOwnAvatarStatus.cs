/*
 * Keeps the local player's avatar state (HP, batteries, Taros, Fusion Matter, nano slots and nano
 * bank, travel and first-use flags) in step with server messages, and sends requests back to the
 * server. Incoming events reach ReceiveEvent, which calls a handler from a table built in Awake
 * and indexed by FuncType. Handlers write this class's fields and sibling components such as
 * Status, cnAvatarStatus, NanoContainer, animation and attack. SetLoadData fills the initial
 * state, and UpdateAttrib recomputes attributes after any change to slots or equipment. Each
 * frame, Update polls the nano hotkeys and map heal and poison attributes, and checks the
 * ring-race time limit, sending packets when something changes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class cnOwnAvatarStatus : MonoBehaviour
{
	/// <summary>
	/// Each value is the index of its handler in arrayCallFunc, so the order must match the
	/// assignments in Awake; Max (23) equals the table length.
	/// </summary>
	public enum FuncType
	{
		RegenSucc,
		SetCurHP,
		PcTick,
		NanoEquip,
		NanoUnEquip,
		NanoActive,
		NanoStaminaChange,
		UpdateAttrib,
		SetPosition,
		SetTaros,
		AttackSucc,
		AttackResult,
		RocketFire,
		GrenadeFire,
		EquipItem,
		SetPCValue,
		BuffUpdate,
		NpcInteraction,
		CheckTransportation,
		Emote,
		NanoCreate,
		NanoTune,
		CashBuffUpdate,
		Max
	}

	/// <summary>
	/// Every handler receives the whole event and reads its payload from the event's indexed slots,
	/// mostly slot 0.
	/// </summary>
	public delegate void ManagerFunc(CnEvent myevent);

	/// <summary>
	/// Gates both the nano hotkeys and the ring-race timeout check in Update.
	/// </summary>
	private bool bInputEnable = true;

	public bool bInsMap;

	public bool bRingRace;

	public int iInsRaceMode;

	public int iRingNum;

	/// <summary>
	/// Update fails the ring race once Time.time minus fStartTime exceeds fRaceLimitTime.
	/// </summary>
	public float fStartTime;

	public float fRaceLimitTime;

	public int iInsMapNum;

	public int iRXCom;

	public int iBatteryWpn;

	public int iBatteryNano;

	public int iTaros;

	public int iFusionMatter;

	public int iMaxFusionMatter;

	public int iChangeGuideCount;

	public int iGuide;

	public int iWarpLocationFlag;

	public int iUserLevel;

	public bool bPhoenixSkill;

	private Status status;

	private cnAvatarStatus avatarstatus;

	public NanoContainer container;

	private Transform pContactNpc;

	public bool bPoisionArea;

	public bool bHealArea;

	public int iFatigureLevel;

	public int iFatigureValue;

	private cnAvatarThirdPersonMove movecontroller;

	private cnAvatarAttack attack;

	private cnAvatarAnimation ani;

	private PrintName printName;

	/// <summary>
	/// The empty array from this initializer is replaced by a 42-entry bank in the constructor;
	/// entries are indexed by nano ID, not by slot.
	/// </summary>
	public sNano[] aNanoBank = new sNano[0];

	/// <summary>
	/// Holds the nano ID equipped in each of the three slots, with 0 or less meaning empty; the IDs
	/// index aNanoBank.
	/// </summary>
	public int[] iNanoSlot = new int[3];

	/// <summary>
	/// Sized to FuncType.Max; every index from 0 to 22 is assigned in Awake.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[23];

	public bool bRecallLock;

	public int iEp_ID;

	public int iEpTopRecord_Score;

	public int iEpTopRecord_Rank;

	public int iEpTopRecord_Time;

	public int iEpTopRecord_RingCount;

	public long iFirstUseFlag1;

	public long iFirstUseFlag2;

	/// <summary>
	/// Two 64-bit masks: [0] holds location IDs 1 to 63 at bit ID-1, and [1] holds IDs 64 and up at
	/// bit ID-64 (see ReceiveCheckTranspotation).
	/// </summary>
	public long[] aWyvernLocationFlag = new long[2];

	/// <summary>
	/// Times of the last poison and heal toggle; a new toggle is sent only after
	/// m_fMinimumCheckTimer (1 second) has passed.
	/// </summary>
	private float m_fPoisionTimer;

	private float m_fHealTimer;

	private float m_fMinimumCheckTimer = 1f;

	public sQuickSlot[] quickSlot = new sQuickSlot[8];

	public cnOwnAvatarStatus()
	{
		// Sizes the bank to 42 entries, the count SetLoadData copies from the load data.
		aNanoBank = new sNano[42];
	}

	private void Awake()
	{
		Logger.LogWarning("this.aNanoBank: " + aNanoBank.Length);
		// Component references are cached here, so Awake must run before any handler or
		// SetLoadData uses them.
		status = GetComponent(typeof(Status)) as Status;
		avatarstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		if (avatarstatus != null)
		{
			// SetLoadData registers the avatar again after setting its ID from Cached.localID.
			HideManager.RegisterLocalAvatar(avatarstatus);
		}
		container = GetComponent(typeof(NanoContainer)) as NanoContainer;
		movecontroller = GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
		attack = GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
		ani = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
		printName = GetComponent(typeof(PrintName)) as PrintName;
		// Assignment order does not matter; each index must match its FuncType value.
		arrayCallFunc[0] = ReceiveRegenSucc;
		arrayCallFunc[1] = ReceiveCurrentHP;
		arrayCallFunc[2] = ReceivePcTick;
		arrayCallFunc[3] = ReceiveNanoEquip;
		arrayCallFunc[4] = ReceiveNanoUnEquip;
		arrayCallFunc[7] = UpdateAttrib;
		arrayCallFunc[5] = ReceiveNanoActive;
		arrayCallFunc[6] = ReceiveNanoStaminaChange;
		arrayCallFunc[8] = SetPosition;
		arrayCallFunc[10] = ReceiveAttackSucc;
		arrayCallFunc[12] = ReceiveRocketFire;
		arrayCallFunc[13] = ReceiveGrenadeFire;
		arrayCallFunc[14] = EquipItem;
		arrayCallFunc[11] = ReceiveAttackResult;
		arrayCallFunc[15] = ReceiveSetPCValue;
		arrayCallFunc[16] = ReceiveBuffUpdate;
		arrayCallFunc[17] = ReceiveNpcInteraction;
		arrayCallFunc[9] = ReceiveCurrentTaros;
		arrayCallFunc[18] = ReceiveCheckTranspotation;
		arrayCallFunc[19] = ReceiveEmote;
		arrayCallFunc[21] = ReceiveNanoTune;
		arrayCallFunc[20] = ReceiveNanoCreate;
		arrayCallFunc[22] = ReceiveCashBuffUpdate;
	}

	/// <summary>
	/// Coroutine that waits for effect 710 to finish preloading, yielding one frame per check, then
	/// spawns it at the avatar and plays the creation sound. If the preload returns null, the
	/// effect is created right away.
	/// </summary>
	public System.Collections.IEnumerator NanoTimeEffect()
	{
		AssetBundleRequest assetBundleRequest = EffectController.PreloadEffect(710);
		if (assetBundleRequest != null)
		{
			while (!assetBundleRequest.isDone)
			{
				yield return 0;
			}
		}
		GameObject instantiatedEffect = EffectController.InstantiateEffect(710, base.transform.position, base.transform.rotation);
		if ((bool)instantiatedEffect)
		{
			// Parenting the effect keeps it moving with the avatar.
			instantiatedEffect.transform.parent = base.transform;
		}
		SoundUtil.Playsound("Nano_Creation_Complete");
	}

	/// <summary>
	/// Makes the given model's skinned mesh keep updating while offscreen; it does nothing when the
	/// transform has no SkinnedMeshRenderer.
	/// </summary>
	public void SetModel(Transform tr)
	{
		SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)tr.gameObject.GetComponent(typeof(SkinnedMeshRenderer));
		if ((bool)skinnedMeshRenderer)
		{
			skinnedMeshRenderer.updateWhenOffscreen = true;
		}
	}

	/// <summary>
	/// Dispatches by ElementFuncNumber; a value outside 0–22 throws IndexOutOfRangeException.
	/// </summary>
	public void ReceiveEvent(CnEvent myevent)
	{
		arrayCallFunc[myevent.ElementFuncNumber](myevent);
	}

	private void SetInputEnable(CnEvent myevent)
	{
		bInputEnable = (bool)myevent[0];
	}

	/// <summary>
	/// Sends the ring pickup request only during a ring race, using the trigger's server ID.
	/// </summary>
	private void UseRing(EpTrigger trigger)
	{
		if (!bRingRace)
		{
			return;
		}
		sP_CL2FE_REQ_EP_GET_RING kPacket = new sP_CL2FE_REQ_EP_GET_RING
		{
			iRingLID = trigger.serverId
		};
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_EP_GET_RING)), 318767198, kPacket);
	}

	private void ReceiveBuffUpdate(CnEvent myevent)
	{
		sP_FE2CL_PC_BUFF_UPDATE buff = (sP_FE2CL_PC_BUFF_UPDATE)myevent[0];
		status.UpdateSkillBuff(buff);
	}

	private void ReceiveCashBuffUpdate(CnEvent myevent)
	{
		sP_FE2CL_PC_CASH_BUFF_UPDATE buff = (sP_FE2CL_PC_CASH_BUFF_UPDATE)myevent[0];
		status.UpdateCashSkillBuff(buff);
	}

	private void ReceiveEmote(CnEvent myevent)
	{
		int iEmote = ((sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT)myevent[0]).iEmoteCode;
		ani.AvatarEmote(iEmote);
	}

	/// <summary>
	/// Writes combat chat lines for a hit. It needs at least three entries: [0] attack kind, [1]
	/// damage and [2] the attacking NPC's transform. It returns silently if there are fewer, if the
	/// transform is null, or if the NPC has no NpcMoveController. Kinds 5 and 6 name a special
	/// attack, and kind 3 names the NPC's current skill when iUseSkill &gt; 0. Then HP is checked:
	/// for example kind 3, damage 40 and HP 60 give the skill line and then a wound line for 40.
	/// </summary>
	public void Damage(CnEvent myevent)
	{
		if (myevent.GetCount() < 3)
		{
			return;
		}
		int num = (int)myevent[0];
		int num2 = (int)myevent[1];
		Transform transform = (Transform)myevent[2];
		if (transform == null)
		{
			return;
		}
		NpcMoveController npcMoveController = transform.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
		if (npcMoveController == null)
		{
			return;
		}
		if (num == 5)
		{
			PriteLioChat.AddEventString(6, string.Format("The {0} unleashed a mighty <Corruption> attack.", npcMoveController.pStringTable.m_strName));
		}
		else if (num == 6)
		{
			PriteLioChat.AddEventString(6, string.Format("The {0} unleashed a mighty <Eruption> attack.", npcMoveController.pStringTable.m_strName));
		}
		else if (num == 3 && npcMoveController.iUseSkill > 0)
		{
			StringTableElement stringTableElement = (StringTableElement)TableContainer.GetTableData(12, 3, npcMoveController.iUseSkill);
			PriteLioChat.AddEventString(6, string.Format("The {0} attack you with {1}.", npcMoveController.pStringTable.m_strName, stringTableElement.m_strName));
		}
		// Reads HP already stored in Status, so the HP update must come before this call to get
		// the defeat message.
		if (status.iCurHP <= 0)
		{
			PriteLioChat.AddEventString(6, string.Format("You have been defeated by {0}", npcMoveController.pStringTable.m_strName));
		}
		else if (num2 > 0)
		{
			PriteLioChat.AddEventString(6, string.Format("The {0} wounds you for {1} points of damage.", npcMoveController.pStringTable.m_strName, num2));
		}
	}

	/// <summary>
	/// [0] true starts contact with the NPC in [1]; false ends the current contact. Any stored NPC
	/// is released first, and the end packet (bFlag 0) is sent only when the call is an end and the
	/// NPC has an AI type above 0. A new contact is kept only for NPCs with an AI type above 0: it
	/// sends bFlag 1 and tells the NPC to go to its own current position.
	/// </summary>
	private void ReceiveNpcInteraction(CnEvent myevent)
	{
		bool flag = (bool)myevent[0];
		sP_CL2FE_REQ_NPC_INTERACTION kPacket = default(sP_CL2FE_REQ_NPC_INTERACTION);
		if (pContactNpc != null)
		{
			NpcMoveController npcMoveController = pContactNpc.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if (npcMoveController.pTable.m_iAiType > 0 && !flag)
			{
				Status status = pContactNpc.GetComponent(typeof(Status)) as Status;
				kPacket.bFlag = 0;
				kPacket.iNPC_ID = status.iID;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NPC_INTERACTION)), 318767224, kPacket);
			}
			pContactNpc = null;
		}
		if (!flag)
		{
			return;
		}
		pContactNpc = (Transform)myevent[1];
		if (pContactNpc == null)
		{
			return;
		}
		NpcMoveController npcMoveController2 = pContactNpc.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
		if (npcMoveController2 != null && npcMoveController2.pTable.m_iAiType > 0)
		{
			Status status2 = pContactNpc.GetComponent(typeof(Status)) as Status;
			kPacket.bFlag = 1;
			kPacket.iNPC_ID = status2.iID;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NPC_INTERACTION)), 318767224, kPacket);
			npcMoveController2.Goto(npcMoveController2.transform.position, 0f);
		}
		else
		{
			pContactNpc = null;
		}
	}

	/// <summary>
	/// [0] sets bInsMap; the map number comes from the optional [1] and falls back to 0.
	/// </summary>
	private void SetInstanceFlag(CnEvent myevent)
	{
		bInsMap = (bool)myevent[0];
		if (myevent.GetCount() > 1)
		{
			iInsMapNum = (int)myevent[1];
		}
		else
		{
			iInsMapNum = 0;
		}
	}

	/// <summary>
	/// Applies the server HP, then replaces slot 0 with this avatar's transform, so later readers
	/// of the same event see the transform and not the result struct.
	/// </summary>
	private void ReceiveAttackResult(CnEvent myevent)
	{
		sAttackResult sAttackResult = (sAttackResult)myevent[0];
		SetHP(sAttackResult.iHP);
		myevent[0] = base.transform;
	}

	/// <summary>
	/// Types 1–7 set HP, weapon battery, nano battery, Fusion Matter, Taros, run speed and jump
	/// height; other types are ignored. Jump height is scaled by 100, so 5 becomes 500.
	/// </summary>
	private void ReceiveSetPCValue(CnEvent myevent)
	{
		sP_FE2CL_GM_REP_PC_SET_VALUE sP_FE2CL_GM_REP_PC_SET_VALUE = (sP_FE2CL_GM_REP_PC_SET_VALUE)myevent[0];
		switch (sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValueType)
		{
		case 1:
			SetHP(sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValue);
			break;
		case 2:
			iBatteryWpn = sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValue;
			break;
		case 3:
			iBatteryNano = sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValue;
			break;
		case 4:
			iFusionMatter = sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValue;
			break;
		case 5:
			iTaros = sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValue;
			break;
		case 6:
			avatarstatus.CurAttrib.iRunSpeed = sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValue;
			break;
		case 7:
			avatarstatus.CurAttrib.iJumpHeight = sP_FE2CL_GM_REP_PC_SET_VALUE.iSetValue * 100;
			break;
		}
	}

	/// <summary>
	/// bWpnBoost is taken from the weapon battery before the update. Skill ID 0 means a weapon shot
	/// that updates the weapon battery; any other ID updates the active nano's stamina.
	/// </summary>
	private void ReceiveRocketFire(CnEvent myevent)
	{
		sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC = (sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC)myevent[0];
		sWarheadInfo sWarheadInfo = new sWarheadInfo();
		sWarheadInfo.bWpnBoost = iBatteryWpn > 0;
		if (sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iSkillID == 0)
		{
			iBatteryWpn = sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iBatteryW;
		}
		else
		{
			container.SetCurrentStamina((int)sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iNanoStamina);
		}
		// A deactivation clears the active slot, pushes an entry with nano ID -1 to the container
		// and recomputes attributes without the nano.
		if (sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.bNanoDeactive != 0)
		{
			avatarstatus.iCurActiveNanoSlot = -1;
			sNanoInfo nanoInfo = default(sNanoInfo);
			nanoInfo.iNanoID = -1;
			container.AddNano(nanoInfo);
			UpdateAttrib(null);
		}
		sWarheadInfo.iSkillID = sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iSkillID;
		sWarheadInfo.iType = sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.Bullet.iID;
		sWarheadInfo.iID = sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iBulletID;
		sWarheadInfo.bUpdate = true;
		// Weapon shots start from the server position, but the "Gtag01" child's position takes
		// over when it is found, and the target height is then set to that start height so the
		// shot flies level.
		if (sWarheadInfo.iSkillID == 0)
		{
			CoordUtil.ServerToClient(ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iX, ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iY, ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iZ, ref sWarheadInfo.kStartPos);
			Transform transform = AvatarUtil.FindObjectByName(base.transform, "Gtag01");
			CoordUtil.ServerToClient(ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iToX, ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iToY, ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iToZ, ref sWarheadInfo.kToPos);
			if ((bool)transform)
			{
				sWarheadInfo.kStartPos = transform.position;
				sWarheadInfo.kToPos.y = sWarheadInfo.kStartPos.y;
			}
		}
		else
		{
			// Skill shots start from the avatar's position and head for the server's target point.
			sWarheadInfo.kStartPos = base.transform.position;
			sWarheadInfo warheadInfo = sWarheadInfo;
			warheadInfo.kStartPos.y += 0.8f;
			CoordUtil.ServerToClient(ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iToX, ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iToY, ref sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC.iToZ, ref sWarheadInfo.kToPos);
		}
		sWarheadInfo.bOther = false;
		(GetComponent(typeof(cnWarHeadContainer)) as cnWarHeadContainer).AddWarHead(sWarheadInfo);
	}

	/// <summary>
	/// Same battery, stamina and deactivation handling as ReceiveRocketFire, but the grenade always
	/// starts at the avatar's position.
	/// </summary>
	private void ReceiveGrenadeFire(CnEvent myevent)
	{
		sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC = (sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC)myevent[0];
		sWarheadInfo sWarheadInfo = new sWarheadInfo();
		sWarheadInfo.bWpnBoost = iBatteryWpn > 0;
		if (sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iSkillID == 0)
		{
			iBatteryWpn = sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iBatteryW;
		}
		else
		{
			container.SetCurrentStamina((int)sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iNanoStamina);
		}
		if (sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.bNanoDeactive != 0)
		{
			avatarstatus.iCurActiveNanoSlot = -1;
			sNanoInfo nanoInfo = default(sNanoInfo);
			nanoInfo.iNanoID = -1;
			container.AddNano(nanoInfo);
			UpdateAttrib(null);
		}
		sWarheadInfo.iSkillID = sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iSkillID;
		sWarheadInfo.iType = sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.Bullet.iID;
		sWarheadInfo.iID = sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iBulletID;
		sWarheadInfo.bUpdate = true;
		CoordUtil.ServerToClient(ref sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iToX, ref sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iToY, ref sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC.iToZ, ref sWarheadInfo.kToPos);
		sWarheadInfo.kStartPos = base.transform.position;
		sWarheadInfo warheadInfo = sWarheadInfo;
		warheadInfo.kStartPos.y += 0.8f;
		sWarheadInfo.bOther = false;
		(GetComponent(typeof(cnWarHeadContainer)) as cnWarHeadContainer).AddWarHead(sWarheadInfo);
	}

	private void ReceiveCurrentHP(CnEvent myevent)
	{
		SetHP((int)myevent[0]);
	}

	private void ReceiveCurrentTaros(CnEvent myevent)
	{
		iTaros = (int)myevent[0];
	}

	/// <summary>
	/// The move controller's collision variables are reset before the transform jumps to the
	/// Vector3 in [0].
	/// </summary>
	private void SetPosition(CnEvent myevent)
	{
		movecontroller.ResetCollisionVariables();
		Vector3 position = (Vector3)myevent[0];
		base.transform.position = position;
	}

	/// <summary>
	/// Stores HP and updates the name plate. At HP 0 or less, outside launcher mode, it runs the
	/// death sequence on every call: event exchanges, death animation, the nano's "Sad" message,
	/// and ending combat with a packet when combat is active.
	/// </summary>
	public void SetHP(int iHP)
	{
		status.iCurHP = iHP;
		printName.SetHP(status.iCurHP);
		if (status.iCurHP > 0)
		{
			return;
		}
		if (GameFrame.myGameFrame.IsGameMode(eGameMode.Launcher))
		{
			return;
		}
		cnFirstUseSysManager.CheckCondition(29);
		// The event is read back after sending, so its handler must fill slot 0; that value is
		// passed as [1] of the event sent below.
		CnEvent cnEvent = new CnEvent(2, 2);
		CnEvent.SendEvent(cnEvent);
		int num = (int)cnEvent[0];
		CnEvent.SendEvent(new CnEvent(2, 0)
		{
			[0] = 14
		});
		CnEvent.SendEvent(new CnEvent(2, 4, 0)
		{
			[0] = 14,
			[1] = num
		});
		ani.AvatarDead();
		if ((bool)container.m_pCurNano)
		{
			container.m_pCurNano.SendMessage("Sad", 1);
		}
		if (GameCondition.IsEventCondition(eCondition.eC_Combat))
		{
			GameCondition.SetGameCondition(eCondition.eC_Combat, false);
			sP_CL2FE_REQ_PC_COMBAT_END kPacket = default(sP_CL2FE_REQ_PC_COMBAT_END);
			kPacket.iPC_ID = status.iID;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_COMBAT_END)), 318767156, kPacket);
		}
	}

	/// <summary>
	/// Rebuilds attributes from a default stats struct and then adds the stats of each nano
	/// equipped in a slot, with the defense rating getting protection plus dodge. Slots 0–2 set the
	/// cool-time maximum of entries 6–8, scaled by 0.1, so m_iCoolTime 35 becomes 3.5. The myevent
	/// argument is not read and is overwritten in the V0 branch.
	/// </summary>
	public void UpdateAttrib(CnEvent myevent)
	{
		avatarstatus.UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
		for (uint num = 0u; num < 3; num++)
		{
			if (iNanoSlot[num] <= 0)
			{
				continue;
			}
			NanoElement nanoElement = (NanoElement)TableContainer.GetTableData(9, 0, iNanoSlot[num]);
			avatarstatus.CurAttrib.iPower += nanoElement.m_iPower;
			avatarstatus.CurAttrib.iAccuracy += nanoElement.m_iAccuracy;
			avatarstatus.CurAttrib.iProtection += nanoElement.m_iProtection;
			avatarstatus.CurAttrib.iDodge += nanoElement.m_iDodge;
			avatarstatus.CurAttrib.iDefenseRat += nanoElement.m_iProtection + nanoElement.m_iDodge;
			// The skill is looked up through the bank entry of the equipped nano ID, so the bank
			// must be loaded before this runs.
			SkillElement skillElement = (SkillElement)TableContainer.GetTableData(12, 0, aNanoBank[iNanoSlot[num]].iSkillID);
			if (num == 0)
			{
				GameCondition.SetCoolTimeMax(6, (float)skillElement.m_iCoolTime * 0.1f);
			}
			if (num == 1)
			{
				GameCondition.SetCoolTimeMax(7, (float)skillElement.m_iCoolTime * 0.1f);
			}
			if (num == 2)
			{
				GameCondition.SetCoolTimeMax(8, (float)skillElement.m_iCoolTime * 0.1f);
			}
		}
		// For V0, the level is capped at 36, or left at 1 when the level is 0, and is raised by
		// one if the mission query returns a node. Level 36 with a mission gives 37, which is
		// capped back to 36; level 0 with a mission stays at 2 because the second cap is skipped.
		// In the tutorial the value is always 1.
		int num2 = 1;
		if (localized.LevelExpansion == eLevelExpansion.V0)
		{
			if (status.iLevel != 0)
			{
				num2 = Mathf.Min(36, status.iLevel);
			}
			myevent = new CnEvent(12, 31);
			CnEvent.SendEvent(myevent);
			if ((cnMissionNode)myevent[0] != null)
			{
				num2++;
			}
			if (status.iLevel != 0)
			{
				num2 = Mathf.Min(36, num2);
			}
			if (cntutorialscript.bTutorial)
			{
				num2 = 1;
			}
			AvatarGrowElement avatarGrowElement = (AvatarGrowElement)TableContainer.GetTableData(1, 1, num2);
			iMaxFusionMatter = avatarGrowElement.m_iReqBlob_NanoCreate;
		}
		else
		{
			// In later expansions the level is capped at 120 and the bonus Fusion Matter column
			// gives the maximum.
			if (status.iLevel != 0)
			{
				num2 = Mathf.Min(120, status.iLevel);
			}
			if (cntutorialscript.bTutorial)
			{
				num2 = 1;
			}
			AvatarGrowElement avatarGrowElement2 = (AvatarGrowElement)TableContainer.GetTableData(1, 1, num2);
			iMaxFusionMatter = avatarGrowElement2.m_iBonusFM;
		}
		(GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack).EquipItems();
		ani.ChangeAniSpeed();
	}

	/// <summary>
	/// Stores the nano ID in the slot the server names. The active nano is cleared only when
	/// bNanoDeactive is exactly 1, then attributes are recomputed.
	/// </summary>
	private void ReceiveNanoEquip(CnEvent myevent)
	{
		sP_FE2CL_REP_NANO_EQUIP_SUCC sP_FE2CL_REP_NANO_EQUIP_SUCC = (sP_FE2CL_REP_NANO_EQUIP_SUCC)myevent[0];
		iNanoSlot[sP_FE2CL_REP_NANO_EQUIP_SUCC.iNanoSlotNum] = sP_FE2CL_REP_NANO_EQUIP_SUCC.iNanoID;
		if (sP_FE2CL_REP_NANO_EQUIP_SUCC.bNanoDeactive == 1)
		{
			avatarstatus.iCurActiveNanoSlot = -1;
			sNanoInfo nanoInfo = default(sNanoInfo);
			nanoInfo.iNanoID = -1;
			container.AddNano(nanoInfo);
		}
		UpdateAttrib(myevent);
	}

	private void ReceiveAttackSucc(CnEvent myevent)
	{
		sP_FE2CL_PC_ATTACK_NPCs_SUCC sP_FE2CL_PC_ATTACK_NPCs_SUCC = (sP_FE2CL_PC_ATTACK_NPCs_SUCC)myevent[0];
		iBatteryWpn = sP_FE2CL_PC_ATTACK_NPCs_SUCC.iBatteryW;
		myevent[0] = base.transform;
	}

	private void ReceiveNanoUnEquip(CnEvent myevent)
	{
		sP_FE2CL_REP_NANO_UNEQUIP_SUCC sP_FE2CL_REP_NANO_UNEQUIP_SUCC = (sP_FE2CL_REP_NANO_UNEQUIP_SUCC)myevent[0];
		// 0 marks the slot empty; UpdateAttrib skips slots at 0 or less.
		iNanoSlot[sP_FE2CL_REP_NANO_UNEQUIP_SUCC.iNanoSlotNum] = 0;
		if (sP_FE2CL_REP_NANO_UNEQUIP_SUCC.bNanoDeactive != 0)
		{
			avatarstatus.iCurActiveNanoSlot = -1;
			sNanoInfo nanoInfo = default(sNanoInfo);
			nanoInfo.iNanoID = -1;
			container.AddNano(nanoInfo);
		}
		UpdateAttrib(myevent);
	}

	/// <summary>
	/// A negative slot means no active nano: entry -1 is pushed and attributes are not recomputed.
	/// Otherwise the slot's nano ID is looked up and attributes are recomputed. Stamina and skill
	/// come from the bank for any ID of 0 or more, the passive skill is set only for IDs above 0,
	/// and the nano wheel gets the raw slot number, including negatives.
	/// </summary>
	private void ReceiveNanoActive(CnEvent myevent)
	{
		sP_FE2CL_REP_NANO_ACTIVE_SUCC sP_FE2CL_REP_NANO_ACTIVE_SUCC = (sP_FE2CL_REP_NANO_ACTIVE_SUCC)myevent[0];
		int num;
		if (sP_FE2CL_REP_NANO_ACTIVE_SUCC.iActiveNanoSlotNum < 0)
		{
			num = -1;
			avatarstatus.iCurActiveNanoSlot = sP_FE2CL_REP_NANO_ACTIVE_SUCC.iActiveNanoSlotNum;
		}
		else
		{
			avatarstatus.iCurActiveNanoSlot = sP_FE2CL_REP_NANO_ACTIVE_SUCC.iActiveNanoSlotNum;
			num = iNanoSlot[sP_FE2CL_REP_NANO_ACTIVE_SUCC.iActiveNanoSlotNum];
			UpdateAttrib(myevent);
		}
		sNanoInfo nanoInfo = default(sNanoInfo);
		nanoInfo.iNanoID = num;
		if (num >= 0)
		{
			nanoInfo.iNanoSkillID = aNanoBank[nanoInfo.iNanoID].iSkillID;
			nanoInfo.iNanoStamina = aNanoBank[nanoInfo.iNanoID].iStamina;
		}
		container.AddNano(nanoInfo);
		if (nanoInfo.iNanoID > 0)
		{
			container.SetPassiveSkill(sP_FE2CL_REP_NANO_ACTIVE_SUCC.eCSTB___Add != 0);
		}
		Cached.cnNanoWheel.SetSelectedNanoSlot(sP_FE2CL_REP_NANO_ACTIVE_SUCC.iActiveNanoSlotNum);
	}

	/// <summary>
	/// Updates the nano battery and the named nano's bank stamina, then passes the new stamina to
	/// the container for that nano ID.
	/// </summary>
	private void ReceiveNanoStaminaChange(CnEvent myevent)
	{
		sP_FE2CL_REP_CHARGE_NANO_STAMINA sP_FE2CL_REP_CHARGE_NANO_STAMINA = (sP_FE2CL_REP_CHARGE_NANO_STAMINA)myevent[0];
		iBatteryNano = sP_FE2CL_REP_CHARGE_NANO_STAMINA.iBatteryN;
		aNanoBank[sP_FE2CL_REP_CHARGE_NANO_STAMINA.iNanoID].iStamina = sP_FE2CL_REP_CHARGE_NANO_STAMINA.iNanoStamina;
		SoundUtil.Playsound("Nano_Potion");
		container.SetCurrentStamina(sP_FE2CL_REP_CHARGE_NANO_STAMINA.iNanoID, (int)sP_FE2CL_REP_CHARGE_NANO_STAMINA.iNanoStamina);
	}

	/// <summary>
	/// Respawn: converts the server position, loads the area around it, moves the avatar there and
	/// restores the active slot, pushing entry -1 when none is active. Slot stamina is copied into
	/// the bank by each slot's nano ID. HP is written straight to Status, so the name plate and
	/// death logic in SetHP do not run. Fusion Matter is replaced only when the death penalty is
	/// disabled.
	/// </summary>
	private void ReceiveRegenSucc(CnEvent myevent)
	{
		sP_FE2CL_REP_PC_REGEN_SUCC sP_FE2CL_REP_PC_REGEN_SUCC = (sP_FE2CL_REP_PC_REGEN_SUCC)myevent[0];
		bPhoenixSkill = false;
		Vector3 iPos = default(Vector3);
		CoordUtil.ServerToClient(ref sP_FE2CL_REP_PC_REGEN_SUCC.PCRegenData.iX, ref sP_FE2CL_REP_PC_REGEN_SUCC.PCRegenData.iY, ref sP_FE2CL_REP_PC_REGEN_SUCC.PCRegenData.iZ, ref iPos);
		DongLoader.LoadPosition(iPos);
		base.transform.position = iPos;
		avatarstatus.iCurActiveNanoSlot = sP_FE2CL_REP_PC_REGEN_SUCC.PCRegenData.iActiveNanoSlotNum;
		if (sP_FE2CL_REP_PC_REGEN_SUCC.PCRegenData.iActiveNanoSlotNum == -1)
		{
			sNanoInfo nanoInfo = default(sNanoInfo);
			nanoInfo.iNanoID = -1;
			container.AddNano(nanoInfo);
		}
		for (int i = 0; i < 3; i++)
		{
			aNanoBank[iNanoSlot[i]].iStamina = sP_FE2CL_REP_PC_REGEN_SUCC.PCRegenData.Nanos[i].iStamina;
		}
		if ((bool)container.m_pCurNano)
		{
			container.m_pCurNano.SendMessage("Happy", 1);
		}
		status.iCurHP = sP_FE2CL_REP_PC_REGEN_SUCC.PCRegenData.iHP;
		movecontroller.Jump(0f);
		if (localized.deadPenalty == eDeathPenalty.DISABLE)
		{
			iFusionMatter = sP_FE2CL_REP_PC_REGEN_SUCC.iFusionMatter;
		}
		GameFrame.Instance().FFOcclusionCulling.Setup();
	}

	private void ReceivePcTick(CnEvent myevent)
	{
		sP_FE2CL_REP_PC_TICK tick = (sP_FE2CL_REP_PC_TICK)myevent[0];
		PCTick(tick);
	}

	/// <summary>
	/// Per-tick sync: HP goes through SetHP, so the death sequence repeats while HP stays at 0 or
	/// less. The battery and each slot's bank stamina are also updated. If a nano is active, its
	/// tick stamina is passed on while above 0; otherwise the slot is cleared and an entry with
	/// nano ID 0 is pushed.
	/// </summary>
	public void PCTick(sP_FE2CL_REP_PC_TICK tick)
	{
		SetHP(tick.iHP);
		iBatteryNano = tick.iBatteryN;
		for (int i = 0; i < 3; i++)
		{
			aNanoBank[iNanoSlot[i]].iStamina = tick.aNano[i].iStamina;
		}
		if (avatarstatus.iCurActiveNanoSlot < 0)
		{
			return;
		}
		if (tick.aNano[avatarstatus.iCurActiveNanoSlot].iStamina > 0)
		{
			container.SetCurrentStamina(tick.aNano[avatarstatus.iCurActiveNanoSlot].iStamina);
			return;
		}
		avatarstatus.iCurActiveNanoSlot = -1;
		sNanoInfo nanoInfo = default(sNanoInfo);
		nanoInfo.iNanoID = 0;
		container.AddNano(nanoInfo);
	}

	/// <summary>
	/// Sends the switch status change request for the trigger's server ID.
	/// </summary>
	private void SwitchOn(EpTrigger trigger)
	{
		sP_CL2FE_REQ_IM_CHANGE_SWITCH_STATUS kPacket = new sP_CL2FE_REQ_IM_CHANGE_SWITCH_STATUS
		{
			iSwitchLID = trigger.serverId
		};
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_IM_CHANGE_SWITCH_STATUS)), 318767199, kPacket);
	}

	/// <summary>
	/// EP_START hands the trigger to the move controller, and EP_LAUNCHER sends two events carrying
	/// the launcher trigger; other trigger types do nothing.
	/// </summary>
	public void UseEp(EpTrigger trigger)
	{
		switch (trigger.triggerType)
		{
		case EpTrigger.TriggerType.EP_START:
			movecontroller.StartEP(trigger);
			break;
		case EpTrigger.TriggerType.EP_LAUNCHER:
			CnEvent.SendEvent(new CnEvent(2, 0), 13);
			CnEvent.SendEvent(new CnEvent(2, 3, 0), (EpLauncherTrigger)trigger);
			break;
		}
	}

	/// <summary>
	/// Applies the full load packet. Any exception is caught and logged with the array lengths, and
	/// fields written before the failure keep their new values.
	/// </summary>
	public void SetLoadData(sPCLoadData2CL data)
	{
		try
		{
			avatarstatus.iID = Cached.localID;
			HideManager.RegisterLocalAvatar(avatarstatus);
			avatarstatus.SetLoadData(data);
			iTaros = data.iCandy;
			iFusionMatter = data.iFusionMatter;
			iBatteryWpn = data.iBatteryW;
			iBatteryNano = data.iBatteryN;
			iChangeGuideCount = data.iMentorCount;
			iGuide = data.iMentor;
			iWarpLocationFlag = data.iWarpLocationFlag;
			iUserLevel = data.iUserLevel;
			// The fatigue warnings compare the old stored values with the new data, so they must
			// run before iFatigureLevel and iFatigureValue are overwritten below. The first fires
			// when the level changes to 2, the second when the value drops from above 0 to 0.
			if (iFatigureLevel != data.iFatigue_Level && data.iFatigue_Level == 2)
			{
				priteLioNanocom.SendMessageBox(base.gameObject, 730, "Warning: your NanoCom is low on energy. You will begin to collect less Fusion Matter and fewer Taros. Take d break from playing to recharge your NanoCom.", 9, null, "", "");
			}
			if (iFatigureValue > 0 && data.iFatigue == 0)
			{
				priteLioNanocom.SendMessageBox(base.gameObject, 730, "Warning: your NanoCom is about to lose its charge. You will no longer be able to collect Fusion Matter and Taros. Take abreak from playing to recharge your NanoCom.", 9, null, "", "");
			}
			iFatigureLevel = data.iFatigue_Level;
			iFatigureValue = data.iFatigue;
			if (iFatigureLevel == 2)
			{
				cnFirstUseSysManager.CheckCondition(13);
			}
			iFirstUseFlag1 = data.iFirstUseFlag1;
			iFirstUseFlag2 = data.iFirstUseFlag2;
			cnFirstUseSysManager.iFirstUseFlag1 = iFirstUseFlag1;
			cnFirstUseSysManager.iFirstUseFlag2 = iFirstUseFlag2;
			for (int i = 0; i < 2; i++)
			{
				aWyvernLocationFlag[i] = data.aWyvernLocationFlag[i];
			}
			for (int j = 0; j < 3; j++)
			{
				iNanoSlot[j] = data.aNanoSlots[j];
			}
			// Copies exactly 42 bank entries; a shorter source array throws and ends in the catch
			// block.
			for (int k = 0; k < 42; k++)
			{
				aNanoBank[k] = data.aNanoBank[k];
			}
			Status status = GetComponent(typeof(Status)) as Status;
			status.iSkillconditionBitFlag = data.iConditionBitFlag;
			// The active nano is rebuilt from the loaded slots and bank, so this must follow the
			// copies above.
			if (data.iActiveNanoSlotNum >= 0)
			{
				sNanoInfo nanoInfo = default(sNanoInfo);
				nanoInfo.iNanoID = iNanoSlot[data.iActiveNanoSlotNum];
				nanoInfo.iNanoStamina = aNanoBank[nanoInfo.iNanoID].iStamina;
				nanoInfo.iNanoSkillID = aNanoBank[nanoInfo.iNanoID].iSkillID;
				container.AddNano(nanoInfo);
				container.SetPassiveSkill(data.eCSTB___Add != 0);
			}
			// SetHP runs after the data is loaded so a player who loads in dead gets the death
			// sequence; UpdateAttrib then reads the loaded slots and bank.
			SetHP(data.iHP);
			UpdateAttrib(null);
			attack.ChangeWpn();
			// If a "shadow" child with an ActorShadowCaster exists, its overhit callback is set to
			// the attack component's CheckHit.
			if (base.transform.Find("shadow") != null)
			{
				ActorShadowCaster actorShadowCaster = (base.transform.Find("shadow").GetComponent(typeof(ActorShadowCaster)) as ActorShadowCaster);
				if ((bool)actorShadowCaster)
				{
					actorShadowCaster.overhit = attack.CheckHit;
				}
			}
		}
		catch (Exception ex)
		{
			Logger.LogWarning("data.aNanoSlots.Length " + data.aNanoSlots.Length);
			Logger.LogWarning("this.iNanoSlot.Length " + iNanoSlot.Length);
			Logger.LogWarning("data.aNanoBank.Length " + data.aNanoBank.Length);
			Logger.LogWarning("this.aNanoBank.Length " + aNanoBank.Length);
			Logger.LogError("sPCLoadData2CL SetLoadData ERR: " + ex.Message + "\n   StackTrace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Nothing runs until the frame reports ready for play.
	/// </summary>
	private void Update()
	{
		if (!GameFrame.IsReadyForPlay())
		{
			return;
		}
		// num is the 1-based slot picked this frame, with 0 meaning none. When several keys are
		// pressed in one frame the last checked wins, and being in a vehicle cancels the pick with
		// a fail sound.
		int num = 0;
		if (bInputEnable && !cnSystemMessageManager.IsSysPopUp() && status.iCurHP > 0 && status.iTimeBuffCondition != 6 && status.iTimeBuffCondition != 5 && movecontroller.MoveTYPE == cnAvatarStatus.MoveType.None && !cntutorialscript.IsLock(cntutorialscript.eLock.NanoActive) && (localized.MacroChat != eMacroChat.ENABLE || !Input.GetKey(localized.MacroChatKey)))
		{
			if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UseNano1))
			{
				num = 1;
				if (ani.iVehicle > 0)
				{
					num = 0;
					SoundUtil.Playsound("Nano_FailSummon");
				}
			}
			if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UseNano2))
			{
				num = 2;
				if (ani.iVehicle > 0)
				{
					num = 0;
					SoundUtil.Playsound("Nano_FailSummon");
				}
			}
			if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UseNano3))
			{
				num = 3;
				if (ani.iVehicle > 0)
				{
					num = 0;
					SoundUtil.Playsound("Nano_FailSummon");
				}
			}
		}
		// Bit 0x08 drives the poison toggle and bit 0x10 the heal toggle. They count only when the
		// attribute byte is below 64, the avatar is in water or within 0.5 of the map height, and
		// not in a vehicle. For example, 0x18 on the ground turns both on, and 0x48 turns both
		// off.
		byte attributes = MapAttributeTable.GetAttributes(base.transform.position);
		bool bFlag = false;
		bool bFlag2 = false;
		float height = MapAttributeTable.GetHeight(base.transform.position);
		bool flag = ani.bWater || Mathf.Abs(base.transform.position.y - height) < 0.5f;
		if ((attributes & 8) != 0 && attributes < 64 && flag)
		{
			bFlag = ani.iVehicle == 0;
		}
		if ((attributes & 0x10) != 0 && attributes < 64 && flag)
		{
			bFlag2 = ani.iVehicle == 0;
		}
		// Called every frame; the helpers throttle the packets and pick up a pending change once
		// the throttle allows.
		EnterHealArea(bFlag2);
		EnterPoisonArea(bFlag);
		// Cool time 9 limits how often nano activation can be requested.
		if (num > 0 && !GameCondition.IsCoolTime(9))
		{
			bool flag2 = false;
			sP_CL2FE_REQ_NANO_ACTIVE kPacket = default(sP_CL2FE_REQ_NANO_ACTIVE);
			// Pressing another slot's key requests it only if the slot holds a nano whose stamina
			// is more than 20% of its battery. With a battery of 150, stamina 30 gives exactly 0.2
			// and plays the fail sound, while 31 gives about 0.207 and is sent.
			if (avatarstatus.iCurActiveNanoSlot != num - 1)
			{
				kPacket.iNanoSlotNum = (short)(num - 1);
				if (iNanoSlot[kPacket.iNanoSlotNum] > 0)
				{
					int num2 = iNanoSlot[kPacket.iNanoSlotNum];
					int iStamina = aNanoBank[num2].iStamina;
					int m_iNanoBattery = ((NanoElement)TableContainer.GetTableData(9, 0, num2)).m_iNanoBattery1;
					if (m_iNanoBattery > 0 && (float)iStamina / (float)m_iNanoBattery > 0.2f)
					{
						flag2 = true;
					}
					else
					{
						SoundUtil.PlayUISoundAtPoint("ui sound/Nano_FailSummon.wav", Camera.main.transform.position + Camera.main.transform.forward, "SFXSound", false, cnOption.soundOption.GetSFXVolume() * 0.7f);
					}
				}
			}
			else
			{
				// Pressing the active slot's key asks for deactivation with slot -1.
				kPacket.iNanoSlotNum = -1;
				if (avatarstatus.iCurActiveNanoSlot >= 0)
				{
					flag2 = true;
					Logger.Log("nano deactive");
				}
			}
			if (flag2)
			{
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_ACTIVE)), 318767119, kPacket);
				GameCondition.SetUpdateCoolTime(9);
			}
		}
		// Once the race time is up, the reply to event (2,2) decides: it returns unless slot 0 is
		// 5 or the reply has more than one entry. Otherwise it sends the race-failure events.
		if (bRingRace && fRaceLimitTime < Time.time - fStartTime && bInputEnable)
		{
			CnEvent cnEvent = new CnEvent(2, 2);
			CnEvent.SendEvent(cnEvent);
			if ((int)cnEvent[0] != 5 && cnEvent.GetCount() <= 1)
			{
				return;
			}
			CnEvent.SendEvent(new CnEvent(2, 0)
			{
				[0] = 16
			});
			CnEvent.SendEvent(new CnEvent(2, 4, 0)
			{
				[0] = 16,
				[1] = cnRaceMode.Type.FailEcom,
				[2] = null
			});
		}
	}

	/// <summary>
	/// Sends a poison on/off packet only when the state changes and more than a second has passed
	/// since the last toggle. Leaving 0.6 s after entering at t=10.0 is held until t passes 11.0,
	/// then sent if the state still differs.
	/// </summary>
	private void EnterPoisonArea(bool bFlag)
	{
		if (bFlag != bPoisionArea && !(Time.time - m_fPoisionTimer <= m_fMinimumCheckTimer))
		{
			m_fPoisionTimer = Time.time;
			sP_CL2FE_DOT_DAMAGE_ONOFF kPacket = default(sP_CL2FE_DOT_DAMAGE_ONOFF);
			bPoisionArea = bFlag;
			if (bPoisionArea)
			{
				kPacket.iFlag = 1;
			}
			else
			{
				kPacket.iFlag = 0;
			}
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_DOT_DAMAGE_ONOFF)), 318767177, kPacket);
		}
	}

	/// <summary>
	/// Same rule as EnterPoisonArea, for the heal area and its own timer.
	/// </summary>
	private void EnterHealArea(bool bFlag)
	{
		if (bFlag != bHealArea && !(Time.time - m_fHealTimer <= m_fMinimumCheckTimer))
		{
			m_fHealTimer = Time.time;
			sP_CL2FE_DOT_HEAL_ONOFF kPacket = default(sP_CL2FE_DOT_HEAL_ONOFF);
			bHealArea = bFlag;
			if (bHealArea)
			{
				kPacket.iFlag = 1;
			}
			else
			{
				kPacket.iFlag = 0;
			}
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_DOT_HEAL_ONOFF)), 318767225, kPacket);
		}
	}

	/// <summary>
	/// [0] is the equip slot and [1] the item. Attributes are always recomputed, and slot 0 also
	/// refreshes the weapon in the animation and attack components.
	/// </summary>
	private void EquipItem(CnEvent myevent)
	{
		cnAvatarStatus cnAvatarStatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		if (cnAvatarStatus != null)
		{
			cnAvatarStatus.EquipItem((int)myevent[0], (sItemBase)myevent[1]);
		}
		UpdateAttrib(null);
		if ((int)myevent[0] == 0)
		{
			if ((bool)ani)
			{
				ani.ChangeWpn(0);
			}
			attack.ChangeWpn();
		}
	}

	/// <summary>
	/// Writes the answer back into [0]: -1 when no table entry matches the NPC, 0 when the location
	/// is already registered, otherwise the location ID still to register. A null transform leaves
	/// [0] unchanged. The loops do not break, so the last matching entry decides, and entries with
	/// location ID 0 are skipped.
	/// </summary>
	private void ReceiveCheckTranspotation(CnEvent myevent)
	{
		Transform transform = (Transform)myevent[0];
		if (transform == null)
		{
			return;
		}
		TransportationTableScript transportationTableScript = (TransportationTableScript)TableContainer.GetTable(14);
		myevent[0] = -1;
		NpcMoveController npcMoveController = transform.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
		// NPC type 16 uses the broomstick table and the two wyvern masks. For example, ID 70
		// checks bit 6 of aWyvernLocationFlag[1], and ID 5 checks bit 4 of [0].
		if (npcMoveController.pTable.m_iNpcType == 16)
		{
			TransportLocationElement[] broomstickLocation = transportationTableScript.m_pBroomstickLocation;
			TransportLocationElement[] array = broomstickLocation;
			foreach (TransportLocationElement transportLocationElement in array)
			{
				if (transportLocationElement.m_iNPCID != npcMoveController.pTable.m_iNpcNumber)
				{
					continue;
				}
				if (transportLocationElement.m_iLocationID != 0 && transportLocationElement.m_iLocationID > 63)
				{
					if ((aWyvernLocationFlag[1] & (1L << transportLocationElement.m_iLocationID - 64)) != 0)
					{
						myevent[0] = 0;
					}
					else
					{
						myevent[0] = transportLocationElement.m_iLocationID;
					}
				}
				else if (transportLocationElement.m_iLocationID != 0)
				{
					if ((aWyvernLocationFlag[0] & (1L << transportLocationElement.m_iLocationID - 1)) != 0)
					{
						myevent[0] = 0;
					}
					else
					{
						myevent[0] = transportLocationElement.m_iLocationID;
					}
				}
			}
			return;
		}
		// Other NPCs use the warp table, checked against bit ID-1 of iWarpLocationFlag.
		TransportLocationElement[] transportationWarpLocation = transportationTableScript.m_pTransportationWarpLocation;
		TransportLocationElement[] array2 = transportationWarpLocation;
		foreach (TransportLocationElement transportLocationElement2 in array2)
		{
			if (transportLocationElement2.m_iNPCID == npcMoveController.pTable.m_iNpcNumber && transportLocationElement2.m_iLocationID != 0)
			{
				if ((iWarpLocationFlag & (1 << transportLocationElement2.m_iLocationID - 1)) != 0)
				{
					myevent[0] = 0;
				}
				else
				{
					myevent[0] = transportLocationElement2.m_iLocationID;
				}
			}
		}
	}

	/// <summary>
	/// Stores the new nano in the bank at its own ID and updates Fusion Matter and level. For V0,
	/// the new maximum comes from an avatar-table event: level 0 asks for level 1, others for
	/// min(36, level), and the tutorial for 1. Unlike UpdateAttrib, there is no mission bonus.
	/// </summary>
	private void ReceiveNanoCreate(CnEvent myevent)
	{
		Logger.LogWarning("ReceiveNanoCreate ReceiveNanoCreate ReceiveNanoCreate ReceiveNanoCreate");
		sP_FE2CL_REP_PC_NANO_CREATE_SUCC sP_FE2CL_REP_PC_NANO_CREATE_SUCC = (sP_FE2CL_REP_PC_NANO_CREATE_SUCC)myevent[0];
		iFusionMatter = sP_FE2CL_REP_PC_NANO_CREATE_SUCC.iPC_FusionMatter;
		aNanoBank[sP_FE2CL_REP_PC_NANO_CREATE_SUCC.Nano.iID] = sP_FE2CL_REP_PC_NANO_CREATE_SUCC.Nano;
		Status status = GetComponent(typeof(Status)) as Status;
		status.iLevel = sP_FE2CL_REP_PC_NANO_CREATE_SUCC.iPC_Level;
		if (localized.LevelExpansion == eLevelExpansion.V0)
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			cnEvent[0] = TableContainer.TableObject.AvatarTable;
			cnEvent[1] = AvatarTableScript.Type.REQBLOB_NANO_CREATE;
			if (status.iLevel == 0)
			{
				cnEvent[2] = Mathf.Min(36, status.iLevel + 1);
			}
			else
			{
				cnEvent[2] = Mathf.Min(36, status.iLevel);
			}
			if (cntutorialscript.bTutorial)
			{
				cnEvent[2] = 1;
			}
			CnEvent.SendEvent(cnEvent);
			AvatarGrowElement avatarGrowElement = (AvatarGrowElement)cnEvent[0];
			iMaxFusionMatter = avatarGrowElement.m_iReqBlob_NanoCreate;
		}
	}

	/// <summary>
	/// Sets the tuned skill on the bank entry and updates Fusion Matter, checking first-use
	/// condition 14 for battery drain type 2. The same event object is reused for each of the 10
	/// item slots not marked -1, with [2] and [3] overwritten before each send.
	/// </summary>
	private void ReceiveNanoTune(CnEvent myevent)
	{
		sP_FE2CL_REP_NANO_TUNE_SUCC sP_FE2CL_REP_NANO_TUNE_SUCC = (sP_FE2CL_REP_NANO_TUNE_SUCC)myevent[0];
		iFusionMatter = sP_FE2CL_REP_NANO_TUNE_SUCC.iPC_FusionMatter;
		aNanoBank[sP_FE2CL_REP_NANO_TUNE_SUCC.iNanoID].iSkillID = sP_FE2CL_REP_NANO_TUNE_SUCC.iSkillID;
		if (((SkillElement)TableContainer.GetTableData(12, 0, sP_FE2CL_REP_NANO_TUNE_SUCC.iSkillID)).m_iBatteryDrainType == 2)
		{
			cnFirstUseSysManager.CheckCondition(14);
		}
		CnEvent cnEvent = new CnEvent(5, 16, 2);
		cnEvent[0] = 1;
		cnEvent[1] = 0;
		for (int i = 0; i < 10; i++)
		{
			if (sP_FE2CL_REP_NANO_TUNE_SUCC.aiItemSlotNum[i] != -1)
			{
				cnEvent[2] = sP_FE2CL_REP_NANO_TUNE_SUCC.aiItemSlotNum[i];
				cnEvent[3] = sP_FE2CL_REP_NANO_TUNE_SUCC.aItem[i];
				CnEvent.SendEvent(cnEvent);
			}
		}
	}
}
