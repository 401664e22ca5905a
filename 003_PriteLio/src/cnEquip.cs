using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// MonoBehaviour behind the inventory and equipment screen. It runs UI events through a handler
/// table, turns user actions into client-to-server request packets, and reacts to the server's
/// replies. While a request is outstanding, the bSend flag, which is shared with the three panel
/// components, keeps input disabled.
/// </summary>
internal class CnEquip : MonoBehaviour
{
	/// <summary>
	/// The numeric values line up with the slots Awake fills in arrayCallFunc, and Max equals that
	/// array's length of 7.
	/// </summary>
	public enum FuncType
	{
		SetEquipMode = 0,
		ItemMove = 1,
		UseItem = 2,
		SetNanoInfo = 3,
		ModeExit = 4,
		ItemQuick = 5,
		NanoAniEnd = 6,
		Max = 7
	}

	public delegate void ManagerFunc(CnEvent myevent);

	public delegate void delScroll(float fVal);

	/// <summary>
	/// Indexed by the event's ElementFuncNumber in ReceiveEvent. An index outside 0..6 throws
	/// IndexOutOfRangeException because nothing checks it.
	/// </summary>
	private CnEquip.ManagerFunc[] arrayCallFunc = new CnEquip.ManagerFunc[7];

	/// <summary>
	/// status, ownstatus and bagicstatus are assigned only in SetEquipMode. EquipItem and UseItem
	/// read them, so SetEquipMode must have run first.
	/// </summary>
	private cnAvatarStatus status;

	private cnOwnAvatarStatus ownstatus;

	private Status bagicstatus;

	/// <summary>
	/// Set by a nano-create success and consumed by the next nano-equip success, which then
	/// requests activation of the same slot. This chains create, equip and activate.
	/// </summary>
	private bool bNanoCreated;

	private int iInvenMode;

	/// <summary>
	/// True while a request awaits its reply. Update disables the GUI and ignores close keys while
	/// it is set, and Send mirrors it into the panels.
	/// </summary>
	private bool bSend;

	/// <summary>
	/// Seconds left before the tuning animation is forced into its end phase if no end event
	/// arrives. NanoTuneAimation sets it to 4.
	/// </summary>
	private float fNanoTuningWatchdog;

	/// <summary>
	/// Cursor lock state saved on entry by SetEquipMode and restored by Exit.
	/// </summary>
	private bool bOldLockCursor;

	private Panel_UserClothes clothe;

	private Panel_PCStuffScript stScript;

	private Panel_Equip eqScript;

	/// <summary>
	/// iDeleteItem, mDeleteItemFx and iHammerItem carry the chosen slot from the confirmation
	/// dialog to its Ok callback.
	/// </summary>
	private int iDeleteItem;

	private Models.PlayerInventoryItem mDeleteItemFx;

	private int iHammerItem;

	/// <summary>
	/// End-phase countdown. When it drops below zero while bNanoSkillAnimation is set, Update
	/// destroys TuningNano.
	/// </summary>
	private float fNanoSkillAnimationTimer;

	private bool bNanoSkillAnimation;

	/// <summary>
	/// Receives scaled scroll deltas from Update. SetEquipMode binds it to stScript.Scroll.
	/// </summary>
	public CnEquip.delScroll pDelScroll;

	public GameObject TuningNano;

	/// <summary>
	/// Equipment slots that accept item type 5. PickAccessorySlot chooses among them, and the first
	/// entry is its fallback.
	/// </summary>
	private static readonly int[] FaceSlotGroup = new int[3]
	{
		5,
		9,
		10
	};

	/// <summary>
	/// Equipment slots that accept item type 4, used the same way as FaceSlotGroup.
	/// </summary>
	private static readonly int[] HeadSlotGroup = new int[2]
	{
		4,
		11
	};

	/// <summary>
	/// The three panels must sit on this same GameObject. Otherwise clothe, stScript and eqScript
	/// stay null, and Update, Send and Exit throw NullReferenceException.
	/// </summary>
	private void Awake()
	{
		arrayCallFunc[0] = SetEquipMode;
		arrayCallFunc[1] = ReceiveItemMove;
		arrayCallFunc[2] = UseItem;
		arrayCallFunc[3] = SetNanoInfo;
		arrayCallFunc[4] = ModeExit;
		arrayCallFunc[5] = ReceiveItemQuick;
		arrayCallFunc[6] = ReceiveNanoAniEnd;
		clothe = GetComponent(typeof(Panel_UserClothes)) as Panel_UserClothes;
		stScript = GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript;
		eqScript = GetComponent(typeof(Panel_Equip)) as Panel_Equip;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Tears down the screen: clears increase effects, notifies listeners, clears the busy flag,
	/// restores the cursor lock saved by SetEquipMode, stops UI sound and frees clothes assets.
	/// </summary>
	private void Exit()
	{
		ItemFx.ClearIncrease();
		CnEvent.SendEvent(new CnEvent(11, 0), 10);
		Send(send: false);
		Screen.lockCursor = bOldLockCursor;
		CnEvent.SendEvent(new CnEvent(2, 1));
		SoundUtil.StopUIModeSound();
		clothe.FreeAssets();
		cnAvatarAnimation cnAvatarAnimation2 = UserContainer.GetPlayer().GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
		cnAvatarStatus cnAvatarStatus2 = UserContainer.GetPlayer().GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		// While the player's animation component reports a vehicle value above zero, the ride-item
		// attachment is switched off again.
		if (cnAvatarAnimation2.iVehicle > 0)
		{
			cnAvatarStatus2.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.RIDE_ITEM, bActive: false);
		}
	}

	private void Update()
	{
		// Immediate-mode GUI is disabled every frame while a system popup, a pending request or
		// help is showing.
		if (cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.I))
		{
			CnEvent cnEvent = new CnEvent(2, 24);
			CnEvent.SendEvent(cnEvent);
			if (!bSend && cnEvent.iReturn == 1 && !cnSystemMessageManager.IsSysPopUp())
			{
				cnEvent = new CnEvent(11, 13);
				CnEvent.SendEvent(cnEvent);
				if ((int)cnEvent[0] == 0)
				{
					Exit();
				}
			}
		}
		// Esc or right mouse runs the same (11, 13) check but skips the (2, 24) query.
		if (!bSend && (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Keyboard_Esc) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Mouse_Right)) && !cnSystemMessageManager.IsSysPopUp())
		{
			CnEvent cnEvent = new CnEvent(11, 13);
			CnEvent.SendEvent(cnEvent);
			if ((int)cnEvent[0] == 0)
			{
				Exit();
			}
		}
		clothe.SetNanoInfo();
		if (GUI.enabled && pDelScroll != null)
		{
			// The axis is clamped to [-1, 1] and scaled by 75, so each frame passes at most ±75.
			// For example, an axis of 0.2 gives 15. Nothing is passed while the GUI is disabled.
			float num = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.Scroll), -1f, 1f) * 75f;
			pDelScroll(num);
		}
		// Two-phase tuning animation: the watchdog counts down from 4 s, and at zero the end phase
		// starts with a zero timer, so it finishes on the next frame. ReceiveNanoAniEnd starts the
		// end phase with 1 s instead.
		if (clothe.bNanoTuningAnimation && !bNanoSkillAnimation)
		{
			fNanoTuningWatchdog -= Time.deltaTime;
			if (fNanoTuningWatchdog <= 0f)
			{
				bNanoSkillAnimation = true;
				fNanoSkillAnimationTimer = 0f;
			}
		}
		if (bNanoSkillAnimation)
		{
			fNanoSkillAnimationTimer -= Time.deltaTime;
		}
		if (bNanoSkillAnimation && fNanoSkillAnimationTimer < 0f)
		{
			// Clearing both flags and destroying TuningNano makes its reference compare equal to
			// null under Unity's rules, so NanoTuneAimation builds a fresh object next time.
			bNanoSkillAnimation = false;
			clothe.bNanoTuningAnimation = false;
			UnityEngine.Object.Destroy(TuningNano);
		}
	}

	/// <summary>
	/// Close-button path. It uses the same (11, 13) check as Esc and does nothing while a request
	/// is pending.
	/// </summary>
	public void CloseDlg()
	{
		if (!bSend)
		{
			CnEvent cnEvent = new CnEvent(11, 13);
			CnEvent.SendEvent(cnEvent);
			if ((int)cnEvent[0] == 0)
			{
				Exit();
			}
		}
	}

	public void ReceiveEvent(CnEvent myevent)
	{
		arrayCallFunc[myevent.ElementFuncNumber](myevent);
	}

	/// <summary>
	/// Switches on the packet type of the csSocketData in slot 0. Handled replies call Send(false)
	/// to re-enable input, and some set iReturn to 1. Types not listed fall through and leave bSend
	/// as it was.
	/// </summary>
	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData csSocketData2 = (csSocketData)myEvent[0];
		if (csSocketData2 == null)
		{
			return;
		}
		switch (csSocketData2.GetPacketType())
		{
		// Item move succeeded: the from/to locations and slots are forwarded as event (11, 1),
		// then the ride item is hidden if the player is on a vehicle.
		case 822083610u:
		{
			sP_FE2CL_PC_ITEM_MOVE_SUCC structT9 = csSocketData2.GetStructT<sP_FE2CL_PC_ITEM_MOVE_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(11, 1), structT9.eFrom, structT9.iFromSlotNum, structT9.eTo, structT9.iToSlotNum);
			cnAvatarAnimation cnAvatarAnimation2 = UserContainer.GetPlayer().GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
			cnAvatarStatus cnAvatarStatus3 = UserContainer.GetPlayer().GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			if (cnAvatarAnimation2.iVehicle > 0)
			{
				cnAvatarStatus3.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.RIDE_ITEM, bActive: false);
			}
			Send(send: false);
			myEvent.iReturn = 1;
			break;
		}
		case 822083641u:
			Send(send: false);
			break;
		// Nano equip succeeded: the raw packet is forwarded. If this equip followed a create, the
		// flag is cleared first so only one activate request goes out per create.
		case 822083622u:
		{
			sP_FE2CL_REP_NANO_EQUIP_SUCC structT5 = csSocketData2.GetStructT<sP_FE2CL_REP_NANO_EQUIP_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(11, 14)
			{
				[0] = csSocketData2
			});
			if (bNanoCreated)
			{
				bNanoCreated = false;
				sP_CL2FE_REQ_NANO_ACTIVE packetStructOfT = new sP_CL2FE_REQ_NANO_ACTIVE
				{
					iNanoSlotNum = structT5.iNanoSlotNum
				};
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_ACTIVE)), 318767119, packetStructOfT);
			}
			Send(send: false);
			break;
		}
		// The decoded struct is discarded; only the raw packet is forwarded.
		case 822083623u:
			csSocketData2.GetStructT<sP_FE2CL_REP_NANO_UNEQUIP_SUCC>(0);
			Send(send: false);
			CnEvent.SendEvent(new CnEvent(11, 14)
			{
				[0] = csSocketData2
			});
			break;
		case 822083624u:
			csSocketData2.GetStructT<sP_FE2CL_REP_NANO_ACTIVE_SUCC>(0);
			Send(send: false);
			break;
		// Tune succeeded: the packet is forwarded and the tuning animation starts with the
		// returned nano and skill IDs.
		case 822083625u:
		{
			sP_FE2CL_REP_NANO_TUNE_SUCC structT7 = csSocketData2.GetStructT<sP_FE2CL_REP_NANO_TUNE_SUCC>(0);
			Send(send: false);
			CnEvent.SendEvent(new CnEvent(11, 14)
			{
				[0] = csSocketData2
			});
			myEvent.iReturn = 1;
			NanoTuneAimation(structT7);
			break;
		}
		// Create succeeded: the first of the three nano slots holding 0 is chosen, or slot 0 if
		// all are filled. For example, slots {12, 0, 7} give 1, and {12, 5, 7} give 0.
		case 822083667u:
		{
			sP_FE2CL_REP_PC_NANO_CREATE_SUCC structT3 = csSocketData2.GetStructT<sP_FE2CL_REP_PC_NANO_CREATE_SUCC>(0);
			bNanoCreated = true;
			int num2 = 0;
			for (; num2 < 3; num2++)
			{
				if (ownstatus.iNanoSlot[num2] == 0)
				{
					break;
				}
			}
			int num3 = 0;
			if (num2 < 3)
			{
				num3 = num2;
			}
			sP_CL2FE_REQ_NANO_EQUIP packetStructOfT2 = new sP_CL2FE_REQ_NANO_EQUIP
			{
				iNanoID = structT3.Nano.iID,
				iNanoSlotNum = (short)num3
			};
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_EQUIP)), 318767117, packetStructOfT2);
			Send(send: false);
			myEvent.iReturn = 1;
			break;
		}
		case 822083668u:
			csSocketData2.GetStructT<sP_FE2CL_REP_PC_NANO_CREATE_FAIL>(0);
			Send(send: false);
			myEvent.iReturn = 1;
			break;
		case 822083669u:
			CnEvent.SendEvent(new CnEvent(11, 14)
			{
				[0] = csSocketData2
			});
			break;
		// The screen is closed before the follow-up events are sent.
		case 822083670u:
			Send(send: false);
			Exit();
			CnEvent.SendEvent(new CnEvent(2, 0), 11);
			CnEvent.SendEvent(new CnEvent(2, 3, 0));
			cnFirstUseSysManager.CheckCondition(30);
			break;
		case 822083708u:
			Send(send: false);
			myEvent.iReturn = 1;
			break;
		case 822083709u:
			Logger.Log("csDefines.P_FE2CL_REP_ITEM_CHEST_OPEN_SUCC");
			Send(send: false);
			myEvent.iReturn = 1;
			break;
		case 822083710u:
			Logger.Log("csDefines.P_FE2CL_REP_ITEM_CHEST_OPEN_FAIL");
			myEvent.iReturn = 1;
			Send(send: false);
			break;
		case 822083794u:
			csSocketData2.GetStructT<sP_FE2CL_REP_PC_ITEM_USE_FAIL>(0);
			Send(send: false);
			myEvent.iReturn = 1;
			break;
		case 822083795u:
			Send(send: false);
			myEvent.iReturn = 1;
			CnEvent.SendEvent(new CnEvent(11, 6));
			break;
		// The quick-slot array at the server's slot index is updated, and event (11, 1) is sent
		// with locations of -1.
		case 822083880u:
		{
			sP_FE2CL_REP_PC_REGIST_QUICK_SLOT_SUCC structT2 = csSocketData2.GetStructT<sP_FE2CL_REP_PC_REGIST_QUICK_SLOT_SUCC>(0);
			ownstatus.quickSlot[structT2.iSlotNum].iID = structT2.iItemID;
			ownstatus.quickSlot[structT2.iSlotNum].iType = structT2.iItemType;
			CnEvent.SendEvent(new CnEvent(11, 1), -1, 0, -1, 0);
			Send(send: false);
			break;
		}
		case 822083882u:
		case 822083883u:
			Send(send: false);
			break;
		}
	}

	/// <summary>
	/// Builds the move request from event slots 0–3 and returns when source and destination are
	/// identical. The slot entity is looked up via event (5, 16); if it is null, nothing is sent
	/// and iReturn stays unset.
	/// </summary>
	private void ReceiveItemMove(CnEvent myevent)
	{
		sP_CL2FE_REQ_ITEM_MOVE packetStructOfT = default(sP_CL2FE_REQ_ITEM_MOVE);
		packetStructOfT.eFrom = (int)myevent[0];
		packetStructOfT.iFromSlotNum = (int)myevent[1];
		packetStructOfT.eTo = (int)myevent[2];
		packetStructOfT.iToSlotNum = (int)myevent[3];
		if (packetStructOfT.eFrom == packetStructOfT.eTo && packetStructOfT.iFromSlotNum == packetStructOfT.iToSlotNum)
		{
			return;
		}
		CnEvent cnEvent = new CnEvent(5, 16, 0);
		CnEvent.SendEvent(cnEvent, packetStructOfT.eFrom, 0, packetStructOfT.iFromSlotNum);
		OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
		if (oCSlotEntity != null)
		{
			Models.PlayerInventoryItem movedItem = (Models.PlayerInventoryItem)myevent[4];
			// Moves into location 0 go through EquipItem for requirement checks. Other moves are
			// sent at once and mark the screen busy.
			if (packetStructOfT.eTo == 0)
			{
				EquipItem(oCSlotEntity, packetStructOfT.iToSlotNum);
			}
			else
			{
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_MOVE)), 318767114, packetStructOfT);
				Send(send: true);
			}
			myevent.iReturn = 1;
		}
	}

	/// <summary>
	/// Convert.ToInt16 throws OverflowException for values outside the short range, so type and ID
	/// must fit in 16 bits.
	/// </summary>
	private void ReceiveItemQuick(CnEvent myevent)
	{
		sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT packetStructOfT = default(sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT);
		packetStructOfT.iSlotNum = Convert.ToInt32(myevent[0]);
		packetStructOfT.iItemType = Convert.ToInt16(myevent[1]);
		packetStructOfT.iItemID = Convert.ToInt16(myevent[2]);
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT)), 318767265, packetStructOfT);
		Send(send: true);
		myevent.iReturn = 1;
	}

	private void ModeExit(CnEvent myevent)
	{
		Exit();
	}

	/// <summary>
	/// Item type 5 maps to the face group and 4 to the head group. Every other type returns null,
	/// meaning it has no alternative slots.
	/// </summary>
	private static int[] AccessorySlotGroup(int itemType)
	{
		if (itemType == 5)
		{
			return FaceSlotGroup;
		}
		if (itemType == 4)
		{
			return HeadSlotGroup;
		}
		return null;
	}

	/// <summary>
	/// Keeps EquipPos if it belongs to the group. Otherwise it takes the first empty slot in
	/// iEquipAttri, whose length must exceed 11 to cover index 11, or else the group's first slot.
	/// Example: type 5, EquipPos 3, iEquipAttri[5]=40, iEquipAttri[9]=0 gives 9. Types without a
	/// group return the type number itself.
	/// </summary>
	private int PickAccessorySlot(int itemType, int EquipPos)
	{
		int[] array = AccessorySlotGroup(itemType);
		if (array == null)
		{
			return itemType;
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (EquipPos == array[i])
			{
				return EquipPos;
			}
		}
		if (status != null && status.iEquipAttri != null && status.iEquipAttri.Length > 11)
		{
			for (int j = 0; j < array.Length; j++)
			{
				if (status.iEquipAttri[array[j]] == 0)
				{
					return array[j];
				}
			}
		}
		return array[0];
	}

	/// <summary>
	/// True when the same table ID already sits in another slot of the group. The target slot is
	/// skipped so that re-equipping onto it passes. The result is false for types without a group,
	/// for ID 0 or when status data is missing.
	/// </summary>
	private bool IsAccessoryAlreadyWorn(int itemType, int itemId, int targetSlot)
	{
		int[] array = AccessorySlotGroup(itemType);
		if (array == null || itemId == 0 || status == null || status.iEquipAttri == null || status.iEquipAttri.Length <= 11)
		{
			return false;
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != targetSlot && status.iEquipAttri[array[i]] == itemId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Types above 6 other than 10 are ignored. num records the failure reason: 0 passes, 1 level,
	/// 2 sex, 3 mentor. Later checks overwrite earlier ones, so the mentor reason wins when several
	/// fail. A failed table lookup leaves num at 0 and the item is equipped.
	/// </summary>
	public void EquipItem(OCSlotEntity entity, int EquipPos)
	{
		if (entity.Item.iItemType > 6 && entity.Item.iItemType != 10)
		{
			return;
		}
		int num = 0;
		int num2 = 0;
		// Chooses the table number passed to the (1, 1) lookup for each allowed item type.
		switch (entity.Item.iItemType)
		{
		case 0:
			num2 = 25;
			break;
		case 1:
			num2 = 23;
			break;
		case 2:
			num2 = 22;
			break;
		case 3:
			num2 = 24;
			break;
		case 4:
			num2 = 20;
			break;
		case 5:
			num2 = 19;
			break;
		case 6:
			num2 = 17;
			break;
		case 10:
			num2 = 26;
			break;
		}
		// Upper 16 bits of iItemOpt, for example 0x002A0003 → 42. When combine is ZZ and this is
		// nonzero, the level comes from the item's own entry, while sex and mentor come from the
		// entry with this ID.
		int num3 = entity.Item.iItemOpt >> 16 & 0xFFFF;
		if (localized.combine == eCombine.ZZ && num3 > 0)
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, num2, 0, entity.Item.iItemTableID);
			ItemElement itemElement = (ItemElement)cnEvent[0];
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, num2, 0, num3);
			ItemElement itemElement2 = (ItemElement)cnEvent[0];
			Logger.Log("statele.m_iMinreqlev " + (itemElement != null ? itemElement.m_iMinReqLev.ToString() : "null"));
			if (itemElement == null || itemElement2 == null)
			{
				Logger.Log("non Data");
			}
			else
			{
				if (itemElement.m_iMinReqLev > bagicstatus.iLevel)
				{
					num = 1;
				}
				if (itemElement2.m_iReqSex != 0 && itemElement2.m_iReqSex != status.iGender)
				{
					num = 2;
				}
				if (itemElement2.m_iMentor != 0 && itemElement2.m_iMentor != ownstatus.iGuide)
				{
					num = 3;
				}
			}
		}
		else
		{
			CnEvent cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, num2, 0, entity.Item.iItemTableID);
			ItemElement itemElement = (ItemElement)cnEvent[0];
			if (itemElement == null)
			{
				Logger.Log("non Data");
			}
			else
			{
				if (itemElement.m_iMinReqLev > bagicstatus.iLevel)
				{
					num = 1;
				}
				if (itemElement.m_iReqSex != 0 && itemElement.m_iReqSex != status.iGender)
				{
					num = 2;
				}
				if (itemElement.m_iMentor != 0 && itemElement.m_iMentor != ownstatus.iGuide)
				{
					num = 3;
				}
			}
		}
		if (num == 0)
		{
			// Only entities with SlotType 1 are sent, always from location 1 to location 0.
			if (entity.SlotType != 1)
			{
				return;
			}
			sP_CL2FE_REQ_ITEM_MOVE packetStructOfT = default(sP_CL2FE_REQ_ITEM_MOVE);
			packetStructOfT.eFrom = 1;
			packetStructOfT.eTo = 0;
			packetStructOfT.iFromSlotNum = entity.Colum;
			// Destination slot: type 0 aimed at position 7 keeps 7, type 10 always takes 8, types
			// 4 and 5 go through the accessory pick and duplicate check, and the rest use the item
			// type as the slot number.
			if (EquipPos == 7 && entity.Item.iItemType == 0)
			{
				packetStructOfT.iToSlotNum = 7;
			}
			else if (entity.Item.iItemType == 10)
			{
				packetStructOfT.iToSlotNum = 8;
			}
			else if (entity.Item.iItemType == 5 || entity.Item.iItemType == 4)
			{
				int num4 = PickAccessorySlot(entity.Item.iItemType, EquipPos);
				if (IsAccessoryAlreadyWorn(entity.Item.iItemType, entity.Item.iItemTableID, num4))
				{
					PriteLioChat.AddEventString(1, "You are already wearing that item.");
					return;
				}
				packetStructOfT.iToSlotNum = num4;
			}
			else
			{
				packetStructOfT.iToSlotNum = entity.Item.iItemType;
			}
			if (packetStructOfT.eFrom != packetStructOfT.eTo || packetStructOfT.iFromSlotNum != packetStructOfT.iToSlotNum)
			{
				Logger.Log("Equip succ");
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_MOVE)), 318767114, packetStructOfT);
			}
			return;
		}
		Logger.Log("Equip fail");
		cnSystemMessageElement cnSystemMessageElement = null;
		// Shows the message box for the failure reason, with the entity's icon. For the sex
		// reason, the message depends on the player's own gender.
		switch (num)
		{
		case 1:
			cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 17, "", "", null);
			break;
		case 2:
			if (status.iGender == 1)
			{
				cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 133, "", "", null);
			}
			else
			{
				cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 134, "", "", null);
			}
			break;
		case 3:
			cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 92, "", "", null);
			break;
		}
		if (cnSystemMessageElement != null)
		{
			cnSystemMessageElement.IconTexture = entity.pIconImage;
		}
	}

	/// <summary>
	/// Entry point of the screen. It fetches the player transform via event (5, 10), caches its
	/// status components, saves and unlocks the cursor, clears the busy flag and binds scrolling.
	/// Then the mode in recEvent[0] picks the inventory tab: 0 for Item, 1 for the nano modes. Any
	/// other mode opens no window, and iReturn is still set to 1.
	/// </summary>
	public void SetEquipMode(CnEvent recEvent)
	{
		CnEvent cnEvent = new CnEvent(5, 10);
		CnEvent.SendEvent(cnEvent);
		Transform transform = (Transform)cnEvent[0];
		ownstatus = (transform.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		status = (transform.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		bagicstatus = (transform.GetComponent(typeof(Status)) as Status);
		bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
		Send(send: false);
		SoundUtil.PlayUIModeSound();
		iInvenMode = (int)recEvent[0];
		pDelScroll = stScript.Scroll;
		eInvenMode eInvenMode2 = (eInvenMode)recEvent[0];
		Logger.LogWarning("gelen value: " + iInvenMode + "  " + eInvenMode2);
		switch ((eInvenMode)recEvent[0])
		{
		case eInvenMode.eInvenMode_NanoTuner:
			// The tuner mode casts recEvent[1] to a Transform. Any exception is logged, which can
			// leave some windows unshown.
			try
			{
				CnEvent.SendEvent(new CnEvent(11, 0), 5, (Transform)recEvent[1]);
				stScript.ActiveInventoryTab = 1;
				stScript.ShowWindow();
				clothe.ShowWindow();
				eqScript.ShowWindow();
			}
			catch (Exception ex)
			{
				Logger.LogError("SetEquipMode eInvenMode_NanoTuner ERR: " + ex?.ToString());
			}
			break;
		case eInvenMode.eInvenMode_Item:
			CnEvent.SendEvent(new CnEvent(11, 0), 0);
			stScript.ActiveInventoryTab = 0;
			stScript.ShowWindow();
			clothe.ShowWindow();
			eqScript.ShowWindow();
			ItemFx.BeginIncreaseAnims();
			break;
		case eInvenMode.eInvenMode_NanoBook:
			CnEvent.SendEvent(new CnEvent(11, 0), 0);
			stScript.ActiveInventoryTab = 1;
			stScript.ShowWindow();
			clothe.ShowWindow();
			eqScript.ShowWindow();
			break;
		}
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// Looks up inventory location 1 at the slot in recEvent[0]. Type 9 sends a chest-open request,
	/// and type 7 branches on the general-item subtype from table 27. Other types send nothing, but
	/// iReturn is still set to 1.
	/// </summary>
	public void UseItem(CnEvent recEvent)
	{
		CnEvent cnEvent = new CnEvent(5, 16, 0);
		CnEvent.SendEvent(cnEvent, 1, 0, (int)recEvent[0]);
		OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
		if (oCSlotEntity.Item.iItemType == 9)
		{
			sP_CL2FE_REQ_ITEM_CHEST_OPEN packetStructOfT = default(sP_CL2FE_REQ_ITEM_CHEST_OPEN);
			packetStructOfT.iSlotNum = (int)recEvent[0];
			packetStructOfT.ChestItem.iID = (short)oCSlotEntity.Item.iItemTableID;
			packetStructOfT.ChestItem.iOpt = oCSlotEntity.Item.iItemOpt;
			packetStructOfT.ChestItem.iType = (short)oCSlotEntity.Item.iItemType;
			packetStructOfT.ChestItem.iTimeLimit = 0;
			packetStructOfT.eIL = 1;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_CHEST_OPEN)), 318767175, packetStructOfT);
			Send(send: true);
		}
		else if (oCSlotEntity.Item.iItemType == 7)
		{
			// A nonzero recEvent[1] targets a nano, whose slot index is read from recEvent[2]
			// further down.
			int num = (int)recEvent[1];
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, 27, 0, oCSlotEntity.Item.iItemTableID);
			GeneralItemElement generalItemElement = (GeneralItemElement)cnEvent[0];
			if (generalItemElement != null && generalItemElement.m_iItemType == 17)
			{
				Exit();
				GameFrame.bInGameRecustomize = true;
				CnEvent.SendEvent(new CnEvent(2, 0), 3);
				CnEvent.SendEvent(new CnEvent(2, 4, 2)
				{
					[0] = 3,
					[1] = (int)recEvent[0]
				});
			}
			else if (generalItemElement != null && generalItemElement.m_iItemType == 11)
			{
				float height = MapAttributeTable.GetHeight(ownstatus.transform.position);
				// Store setup requires the player within 0.5 units of the map height. For example,
				// y 10.3 over ground 10.0 is allowed, and 10.6 is not.
				if (Mathf.Abs(ownstatus.transform.position.y - height) < 0.5f)
				{
					Exit();
					CnEvent.SendEvent(new CnEvent(2, 0), 28);
					CnEvent.SendEvent(new CnEvent(2, 3, 0), 0, oCSlotEntity.Colum);
				}
				else
				{
					cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null, TextManager.GetStr("You have to be standing on the ground to set up a store."));
				}
			}
			else if (generalItemElement != null && generalItemElement.m_iItemType == 7)
			{
				if (localized.cashitem != eUseCashItem.KRUBER)
				{
					CnEvent.SendEvent(new CnEvent(2, 0), 6);
					CnEvent.SendEvent(new CnEvent(2, 3, 0), 0, null);
				}
				sP_CL2FE_REQ_ITEM_USE packetStructOfT2 = default(sP_CL2FE_REQ_ITEM_USE);
				packetStructOfT2.eIL = 1;
				packetStructOfT2.iSlotNum = (int)recEvent[0];
				packetStructOfT2.iNanoSlot = 0;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_USE)), 318767219, packetStructOfT2);
				Send(send: true);
			}
			else if (generalItemElement != null && generalItemElement.m_iItemType == 8)
			{
				sP_CL2FE_REQ_ITEM_USE packetStructOfT3 = default(sP_CL2FE_REQ_ITEM_USE);
				packetStructOfT3.eIL = 1;
				packetStructOfT3.iSlotNum = (int)recEvent[0];
				packetStructOfT3.iNanoSlot = 0;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_USE)), 318767219, packetStructOfT3);
				Exit();
				CnEvent.SendEvent(new CnEvent(2, 0), 11);
				CnEvent.SendEvent(new CnEvent(2, 3, 0)
				{
					[0] = 0,
					[1] = 0
				});
				cnFirstUseSysManager.CheckCondition(30);
			}
			else if (generalItemElement != null && generalItemElement.m_iItemType == 9)
			{
				cnEvent = new CnEvent(5, 10);
				CnEvent.SendEvent(cnEvent);
				Transform transform = (Transform)cnEvent[0];
				cnAvatarThirdPersonMove cnAvatarThirdPersonMove3 = transform.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
				// Subtype 9 does nothing in combat or on a broomstick. In an instance map it shows
				// message 246 instead.
				if (GameCondition.IsEventCondition(eCondition.eC_Combat) || cnAvatarThirdPersonMove3.MoveTYPE == cnAvatarStatus.MoveType.BroomStick)
				{
					return;
				}
				if ((transform.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus).bInsMap)
				{
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 246, "", "", null);
					return;
				}
				sP_CL2FE_REQ_ITEM_USE packetStructOfT4 = default(sP_CL2FE_REQ_ITEM_USE);
				packetStructOfT4.eIL = 1;
				packetStructOfT4.iSlotNum = (int)recEvent[0];
				packetStructOfT4.iNanoSlot = 0;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_USE)), 318767219, packetStructOfT4);
				Exit();
				CnEvent.SendEvent(new CnEvent(2, 0)
				{
					[0] = 19
				});
				CnEvent.SendEvent(new CnEvent(2, 4, 0)
				{
					[0] = 19,
					[1] = null,
					[2] = true,
					[3] = eItemLocation.eIL_Inven,
					[4] = (int)recEvent[0]
				});
			}
			else if (generalItemElement != null && FMBoostManager.IsBoosterItemType(generalItemElement.m_iItemType))
			{
				sP_CL2FE_REQ_ITEM_USE packetStructOfT5 = default(sP_CL2FE_REQ_ITEM_USE);
				packetStructOfT5.eIL = 1;
				packetStructOfT5.iSlotNum = (int)recEvent[0];
				packetStructOfT5.iNanoSlot = 0;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_USE)), 318767219, packetStructOfT5);
				Send(send: true);
			}
			else if (generalItemElement != null && generalItemElement.m_iItemType == 12)
			{
				Exit();
				PriteLio.DyeCostumeGui.DyeCostumeGui gUI = Helpers.GuiHelper.GetGUI<PriteLio.DyeCostumeGui.DyeCostumeGui>();
				if (gUI != null)
				{
					Helpers.GuiHelper.ShowGUI(gUI, true);
				}
			}
			else
			{
				sP_CL2FE_REQ_ITEM_USE packetStructOfT6 = default(sP_CL2FE_REQ_ITEM_USE);
				packetStructOfT6.eIL = 1;
				packetStructOfT6.iSlotNum = (int)recEvent[0];
				if (num > 0)
				{
					int num2 = (int)recEvent[2];
					cnEvent = new CnEvent(1, 1);
					CnEvent.SendEvent(cnEvent, 9, 0, ownstatus.iNanoSlot[num2]);
					NanoElement nanoElement = (NanoElement)cnEvent[0];
					// The stim pack attribute 4 passes for any nano. Otherwise it must equal the
					// nano's style + 1, so style 0 needs attribute 1.
					if (generalItemElement == null || nanoElement == null || (generalItemElement.m_iStimPackAttri != 4 && generalItemElement.m_iStimPackAttri != nanoElement.m_iStyle + 1))
					{
						cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 103, "", "", new string[0]);
						return;
					}
					packetStructOfT6.iNanoSlot = (short)num2;
				}
				else
				{
					// Under KRUBER, subtype 4 is refused during its linked skill's cool time, and
					// subtype 9 takes the same path as the broomstick branch above without sending
					// a use request.
					if (localized.cashitem == eUseCashItem.KRUBER)
					{
						if (generalItemElement.m_iItemType == 4)
						{
							if (GameCondition.IsItemCoolTime(generalItemElement.m_iLinkSkill))
							{
								cnEvent = new CnEvent(1, 0);
								CnEvent.SendEvent(cnEvent, TableContainer.TableObject.MessageTable);
								MessageTableScript messageTableScript = (MessageTableScript)cnEvent[0];
								PriteLioChat.AddEventString(4, ((MessageElement)messageTableScript.GetAt(0, 239)).m_szString);
								return;
							}
						}
						else if (generalItemElement.m_iItemType == 9)
						{
							cnEvent = new CnEvent(5, 10);
							CnEvent.SendEvent(cnEvent);
							Transform transform2 = (Transform)cnEvent[0];
							cnAvatarThirdPersonMove cnAvatarThirdPersonMove4 = transform2.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
							if (!GameCondition.IsEventCondition(eCondition.eC_Combat) && cnAvatarThirdPersonMove4.MoveTYPE != cnAvatarStatus.MoveType.BroomStick)
							{
								cnEvent = new CnEvent(2, 4, 2);
								cnEvent[0] = 19;
								CnEvent.SendEvent(cnEvent);
								if ((bool)cnEvent[0])
								{
									cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 246, "", "", null);
								}
								else
								{
									if ((transform2.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus).bInsMap)
									{
										cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 246, "", "", null);
										return;
									}
									Exit();
									cnEvent = new CnEvent(2, 0);
									cnEvent[0] = 19;
									CnEvent.SendEvent(cnEvent);
									cnEvent = new CnEvent(2, 4, 0);
									cnEvent[0] = 19;
									cnEvent[1] = null;
									cnEvent[2] = true;
									cnEvent[3] = eItemLocation.eIL_Inven;
									cnEvent[4] = (int)recEvent[0];
									CnEvent.SendEvent(cnEvent);
								}
							}
							return;
						}
					}
					packetStructOfT6.iNanoSlot = 0;
				}
				// For cash items, the checked bit is skill buff + nano slot - 1. For example, buff
				// 3 with slot 0 tests bit 2. A set bit refuses the use with message 243.
				if (localized.cashitem == eUseCashItem.KRUBER && generalItemElement.m_iCash != 0)
				{
					cnEvent = new CnEvent(1, 1);
					CnEvent.SendEvent(cnEvent, 12, 0, generalItemElement.m_iLinkSkill);
					SkillElement skillElement = (SkillElement)cnEvent[0];
					int skillBuff = bagicstatus.GetSkillBuff(skillElement.m_iSkillType);
					skillBuff += packetStructOfT6.iNanoSlot;
					if (((bagicstatus.iCashSkillconditionBitFlag >> skillBuff - 1) & 1) != 0)
					{
						cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 243, "", "", new string[0]);
						return;
					}
				}
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_USE)), 318767219, packetStructOfT6);
				Send(send: true);
			}
		}
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// Stores the slot and item for DeleteItemOk and opens confirmation 153, naming that callback.
	/// General items show their iOpt as the count.
	/// </summary>
	public void DeleteItem(CnEvent myevent)
	{
		Models.PlayerInventoryItem playerInventoryItem = (Models.PlayerInventoryItem)myevent[1];
		iDeleteItem = playerInventoryItem.SlotID;
		mDeleteItemFx = playerInventoryItem;
		cnSystemMessageElement cnSystemMessageElement2 = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 153, "DeleteItemOk", "", null);
		cnSystemMessageElement2.IconTexture = playerInventoryItem.icon;
		if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
		{
			cnSystemMessageElement2.iDeleteNums = playerInventoryItem.iOpt;
		}
	}

	/// <summary>
	/// Starts the delete effect, then sends the delete request for the stored slot and marks the
	/// screen busy until the reply.
	/// </summary>
	private void DeleteItemOk()
	{
		ItemFx.StartDelete(mDeleteItemFx);
		sP_CL2FE_REQ_PC_ITEM_DELETE packetStructOfT = default(sP_CL2FE_REQ_PC_ITEM_DELETE);
		packetStructOfT.iSlotNum = iDeleteItem;
		packetStructOfT.eIL = 1;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE)), 318767129, packetStructOfT);
		Send(send: true);
	}

	/// <summary>
	/// Stores the slot for HammerItemOk and opens confirmation 257, naming that callback and
	/// showing the item's icon.
	/// </summary>
	public void HammerItem(CnEvent myevent)
	{
		Models.PlayerInventoryItem playerInventoryItem = (Models.PlayerInventoryItem)myevent[1];
		iHammerItem = playerInventoryItem.SlotID;
		cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 257, "HammerItemOk", "", null).IconTexture = playerInventoryItem.icon;
	}

	private void HammerItemOk()
	{
		sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM packetStructOfT = default(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM);
		packetStructOfT.iItemSlot = iHammerItem;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM)), 318767266, packetStructOfT);
		Send(send: true);
	}

	public void SetNanoInfo(CnEvent ev)
	{
		clothe.SetNanoInfo();
	}

	/// <summary>
	/// Writes the busy flag to this component and all three panels, so they block input together.
	/// </summary>
	private void Send(bool send)
	{
		bSend = send;
		clothe.bSend = send;
		stScript.bSend = send;
		eqScript.bSend = send;
	}

	/// <summary>
	/// Help topic 1 is requested in mode 0, and topic 3 in every other mode.
	/// </summary>
	private void ClickHelp()
	{
		CnEvent cnEvent = new CnEvent(2, 21);
		if (iInvenMode == 0)
		{
			CnEvent.SendEvent(cnEvent, 1);
		}
		else
		{
			CnEvent.SendEvent(cnEvent, 3);
		}
	}

	/// <summary>
	/// Creates TuningNano once and sets the start animation 1–3 by which of the nano's three tune
	/// entries matches the skill. If none match, the previous value stays. The object is placed at
	/// z −2400, handed to the tuning camera, and the 4 s watchdog starts.
	/// </summary>
	private void NanoTuneAimation(sP_FE2CL_REP_NANO_TUNE_SUCC tune)
	{
		Logger.Log("NanoTuneAimation");
		sNanoInfo info = default(sNanoInfo);
		info.iNanoID = tune.iNanoID;
		if (TuningNano == null)
		{
			TuningNano = new GameObject("TuningNano");
			TuningNano.AddComponent(typeof(NanoAnimation));
			TuningNano.AddComponent(typeof(NanoMoveControllerClone));
		}
		NanoMoveControllerClone nanoMoveControllerClone = TuningNano.GetComponent(typeof(NanoMoveControllerClone)) as NanoMoveControllerClone;
		NanoTableScript nanoTableScript = (NanoTableScript)TableContainer.GetTable(9);
		if (nanoTableScript.m_pNanoData[tune.iNanoID].m_iTune[0] == tune.iSkillID)
		{
			nanoMoveControllerClone.iStartSkillAni = 1;
		}
		else if (nanoTableScript.m_pNanoData[tune.iNanoID].m_iTune[1] == tune.iSkillID)
		{
			nanoMoveControllerClone.iStartSkillAni = 2;
		}
		else if (nanoTableScript.m_pNanoData[tune.iNanoID].m_iTune[2] == tune.iSkillID)
		{
			nanoMoveControllerClone.iStartSkillAni = 3;
		}
		nanoMoveControllerClone.SetType(info);
		Transform transform = TuningNano.transform;
		Vector3 position = new Vector3(0f, 0f, -2400f);
		transform.position = position;
		clothe.cmNanoTuningAnimation.SendMessage("SetAvatar", TuningNano.transform);
		clothe.bNanoTuningAnimation = true;
		fNanoTuningWatchdog = 4f;
	}

	/// <summary>
	/// Starts the end phase with 1 s, so Update destroys TuningNano about a second later.
	/// </summary>
	private void ReceiveNanoAniEnd(CnEvent myevent)
	{
		Logger.Log("ReceiveNanoAniEnd");
		bNanoSkillAnimation = true;
		fNanoSkillAnimationTimer = 1f;
	}
}
