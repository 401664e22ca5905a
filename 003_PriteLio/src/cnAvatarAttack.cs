/*
 * Runs the local player avatar's combat and interaction each frame. It scans cones around the
 * avatar for NPCs, users and pickups, chooses talk and attack targets, updates the target panel
 * and nameplate icons, and turns input into attack, talk, nano-skill, weapon-swap and vehicle
 * requests. Update is the driver: it refreshes the scan lists on a timer, applies mob-priority
 * locks, builds pcnpcTarget, calls UpdateTargetUI and then dispatches input. EquipItems must run
 * after equipment changes, because attacks read the weapon rows and overheat rows it stores. Heat
 * from AttackTarget feeds the weapon tint in Update and CheckHit, which scale colors that
 * ChangeWpn captured and ClearColor restores.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections;

public class cnAvatarAttack : MonoBehaviour 
{
	/// <summary>
	/// Results of GetConeList, which clears all five first. View lists feed the talk and panel
	/// choice, attack lists feed pcnpcTarget, and the shiny list feeds CheckShiny.
	/// </summary>
	SearchList SearchViewNpcList = new SearchList();
	SearchList SearchAttackNpcList = new SearchList();
	SearchList SearchViewUserList = new SearchList();
	SearchList SearchAttackUserList = new SearchList();
	SearchList SearchShinyList = new SearchList();

	/// <summary>
	/// Time.time of the last accepted VehicleToggle call; Update ignores toggle presses that come
	/// within 0.3 s of it.
	/// </summary>
	private float lastVehicleToggleTime = 0f;

	/// <summary>
	/// Global containers looked up once in Awake through GlobalManager; GetConeList, CheckShiny and
	/// the nano targeting query them without null checks.
	/// </summary>
	UserContainer pUserContainer;
	NpcContainer pNpcContainer;
	cnShinyContainer pShinyContainer;
	Status status;
	cnOwnAvatarStatus ownstatus;
	cnAvatarStatus avstatus;
	cnWarHeadContainer hcontainer;

	cnAvatarThirdPersonMove movecontroller;
	PrintName myname;	

	/// <summary>
	/// Scales the stall talk range in StallTalkRange; a user running a stall must be within half
	/// the computed reach.
	/// </summary>
	const float StallTalkRangeMul = 0.5f;
	/// <summary>
	/// Distance handicap taken off the NPC's distance when UpdateTargetUI weighs an NPC against a
	/// user; it is rewritten there to 4 or 0 on each such call.
	/// </summary>
	float Npc_Penalty = 4.0f;

	/// <summary>
	/// Set by SetEnableAttackPC. When true, users are scanned even in combat and join the attack
	/// candidates, the PvP opponent filter applies, and hit-scan attacks use the mixed character
	/// packet.
	/// </summary>
	public bool bEnableAttackPC = false;

	/// <summary>
	/// Weapon rows from equip slot 0 (main) and slot 7 (sub) as last applied by EquipItems; fresh
	/// lookups are compared with these to detect a change or a swap.
	/// </summary>
	ItemElement pMainWpn = null;
	ItemElement pSubWpn = null;

	/// <summary>
	/// Overheat table rows for the two weapons; EquipItems only replaces them when overheat is on,
	/// and a null main row disables heat gain and tint.
	/// </summary>
	public ClassWpnTypeElement pMainWpnOverheat = null;
	public ClassWpnTypeElement pSubWpnOverheat = null;

	/// <summary>
	/// Set by WeaponChange to 1 when both weapon slots read non-null, 2 when only slot 0 does, 3
	/// when only slot 7 does; EquipItems moves heat values accordingly and resets it to 0.
	/// </summary>
	public int iWeaponSwitched = 0;

	/// <summary>
	/// Factor for a weapon that matches the class. With m_iDelayTime 10 the cooldown becomes 10 *
	/// 0.1 * 0.75 = 0.75 s instead of 1.0 s, and each attack adds 75% of the heat.
	/// </summary>
	private float MatchJobAdv = 0.75f;

	/// <summary>
	/// Target info panel found by scene search in Awake; the nano targeting code treats its
	/// InfoAvatar as the currently selected target.
	/// </summary>
	private PriteLioMonster_info mobinfo = null;
	/// <summary>
	/// Cleared through SetInputEnable; while false, Update still refreshes targets and UI but
	/// returns before reading any input.
	/// </summary>
	bool bInputEnable = true;
	/// <summary>
	/// Set by WeaponChange and cleared by the next EquipItems; while set, both attack paths return
	/// at once so no attack uses a half-swapped weapon.
	/// </summary>
	bool bChangeWpn = false;

	/// <summary>
	/// Blink period in milliseconds for the overheat tint; the tint holds at 50% for the first half
	/// of each 500 ms cycle.
	/// </summary>
	int iOverHitLoop = 500;
	/// <summary>
	/// Last frame's fire-axis states, so axis input starts an attack, talk or nano skill only on
	/// the frame it turns on.
	/// </summary>
	bool 	bOldAttack = false;
	bool 	bOldNanoAttack = false;
	/// <summary>
	/// Heat built up by main-weapon attacks; attacks are refused once it reaches m_iOverheatMax.
	/// fOldMainWpnOverheat copies it on each frame the heat is above zero.
	/// </summary>
	public float fMainWpnOverheat = 0.0f; 
	public float fOldMainWpnOverheat=0.0f;
	public float fSubWpnOverheat = 0.0f;

	/// <summary>
	/// Latches a vehicle-axis press so that holding the axis toggles once; Update releases the
	/// latch when the axis drops back to zero or below.
	/// </summary>
	bool bVehicleAxisToggle = false;

	/// <summary>
	/// Model root given by SetModel; its ActorSkinCombiner supplies the weapon object whose
	/// renderers get the overheat tint, so it must be set before that code runs.
	/// </summary>
	Transform pModel = null;

	/// <summary>
	/// Base _Color values in the exact order ChangeWpn walks renderers and materials; the tint and
	/// restore loops read them back with a running index, so that walk order must stay identical in
	/// every loop.
	/// </summary>
	System.Collections.ArrayList ColorList = new System.Collections.ArrayList();


	/// <summary>
	/// Payload index 0 carries the new PvP flag as a boxed bool.
	/// </summary>
	public void SetEnableAttackPC( CnEvent myevent )	
	{
		bEnableAttackPC = (bool)myevent[0];
	}

	void SetInputEnable ( CnEvent myevent ) { bInputEnable = (bool)myevent[0]; }

	public void SetModel(Transform tr)
	{
		pModel = tr;
	}

	/// <summary>
	/// Caches sibling components and global containers once. Update and the attack code use them
	/// without null checks, so the avatar object needs all of these components.
	/// </summary>
	void Awake()
	{
		status = (Status)GetComponent(typeof(Status));
		ownstatus = (cnOwnAvatarStatus)GetComponent(typeof(cnOwnAvatarStatus));
		avstatus = (cnAvatarStatus)GetComponent(typeof(cnAvatarStatus));
		hcontainer = (cnWarHeadContainer)GetComponent(typeof(cnWarHeadContainer));

		movecontroller = (cnAvatarThirdPersonMove)GetComponent(typeof(cnAvatarThirdPersonMove));
		myname = (PrintName)GetComponent(typeof(PrintName));

		GameObject globalmanager;
		globalmanager = GlobalManager.GetManager(GlobalManager.GlobalObject.Character_Manager);
		pUserContainer = (UserContainer)globalmanager.GetComponent(typeof(UserContainer));

		globalmanager = GlobalManager.GetManager(GlobalManager.GlobalObject.Npc_Manager);
		pNpcContainer = (NpcContainer)globalmanager.GetComponent(typeof(NpcContainer));

		globalmanager = GlobalManager.GetManager(GlobalManager.GlobalObject.EP);
		pShinyContainer = (cnShinyContainer)globalmanager.GetComponent(typeof(cnShinyContainer));

		mobinfo = (PriteLioMonster_info)FindObjectOfType(typeof(PriteLioMonster_info));
	}

	/// <summary>
	/// True when the avatar's class row lists the item's target mode as either of its two weapon
	/// types. Returns false for a null item, a class below 1 or a missing class table; the table
	/// comes back in myevent[0] after the send.
	/// </summary>
	bool IsMatchJob(ItemElement pItem)
	{
		if (pItem == null)
			return false;

		if (avstatus.iClass < 1)
			return false;

		CnEvent myevent = new CnEvent(GameSystem.SYSTEM_TABLE, GameSystem.SYSTEM_TABLE_GET);
		CnEvent.SendEvent(myevent, TableContainer.TableObject.ClassTable);
		ClassTableScript ClassTable = (ClassTableScript)myevent[0];

		if (ClassTable == null)
			return false;

		ClassTypeElement data = ClassTable.m_pClassTypeData[avstatus.iClass];

		if (data != null)
		{
			if (data.m_iWpnType1 == pItem.m_iTargetMode)
				return true;
			if (data.m_iWpnType2 == pItem.m_iTargetMode)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Applies the weapons in equip slots 0 and 7. It sets the cooldown maxima and overheat rows,
	/// swaps or restarts the running cooldowns when the weapons changed, sends the main weapon's
	/// equip effects, and moves heat values to follow a swap.
	/// </summary>
	public void EquipItems()
	{
		ItemElement MainWpn = null;
		ItemElement SubWpn = null;

		float MainDelay = 1.0f;
		float SubDelay = 1.0f;

		ClassWpnTypeElement MainWpnOverheat = null;
		ClassWpnTypeElement SubWpnOverheat = null;

		// Default main cooldown maximum from the avatar's own delay attribute in tenths (12 gives
		// 1.2 s); it stays in force when slot 0 holds no weapon.
		GameCondition.SetCoolTimeMax(GameCondition.Time_Earth, (float)avstatus.CurAttrib.iDelayTime * 0.1f);

		// A slot counts as equipped only when its attribute entry is above zero; the item row is
		// then looked up by the slot's table id.
		if (avstatus.iEquipAttri[0] > 0)
		{
			MainWpn = (ItemElement)TableContainer.GetTableData(TableData.TABLE_TYPE.ITEM_TABLE, 0, avstatus.iEquipSlot[0]);

			if (localized.weapon == eJobMatchedWeapon.On)
			{
				if (IsMatchJob(MainWpn))
				{
					MainDelay = (float)MainWpn.m_iDelayTime * 0.1f * MatchJobAdv;
				}
				else
				{
					MainDelay = (float)MainWpn.m_iDelayTime * 0.1f;
				}
			}
			else
			{
				MainDelay = (float)MainWpn.m_iDelayTime * 0.1f;
			}

			// Example: m_iDelayTime 8 on a matching weapon with the job option on gives 8 * 0.1 *
			// 0.75 = 0.6 s.
			GameCondition.SetCoolTimeMax(GameCondition.Time_Earth, MainDelay);

			if (localized.WpnOverheat == eWpnOverheat.On)
			{
				// The overheat row is keyed by the weapon's target mode, and its cool time is also
				// in tenths of a second.
				MainWpnOverheat = (ClassWpnTypeElement)TableContainer.GetTableData(TableData.TABLE_TYPE.CLASS_WPNTYPE_TABLE, (int)TypeConstant.eType.Type_OverheatWpn, MainWpn.m_iTargetMode);
				GameCondition.SetCoolTimeMax(GameCondition.Time_Wpn1Overheat, (float)MainWpnOverheat.m_iCoolTime * 0.1f);
			}
		}

		if (avstatus.iEquipAttri[7] > 0)
		{
			// The sub weapon follows the same steps as the main weapon, but writes to the Ether
			// cooldown and the second overheat timer.
			SubWpn = (ItemElement)TableContainer.GetTableData(TableData.TABLE_TYPE.ITEM_TABLE, 0, avstatus.iEquipSlot[7]);

			if (localized.weapon == eJobMatchedWeapon.On)
			{
				if (IsMatchJob(SubWpn))
				{
					SubDelay = (float)SubWpn.m_iDelayTime * 0.1f * MatchJobAdv;
				}
				else
				{
					SubDelay = (float)SubWpn.m_iDelayTime * 0.1f * 1.0f;
				}
			}
			else
			{
				SubDelay = (float)SubWpn.m_iDelayTime * 0.1f;
			}

			GameCondition.SetCoolTimeMax(GameCondition.Time_Ether, SubDelay);

			if (localized.WpnOverheat == eWpnOverheat.On)
			{
				SubWpnOverheat = (ClassWpnTypeElement)TableContainer.GetTableData(TableData.TABLE_TYPE.CLASS_WPNTYPE_TABLE, (int)TypeConstant.eType.Type_OverheatWpn, SubWpn.m_iTargetMode);
				GameCondition.SetCoolTimeMax(GameCondition.Time_Wpn2Overheat, (float)SubWpnOverheat.m_iCoolTime * 0.1f);
			}
		}


		// Cooldowns and stored refs only change when either slot now holds a different row than
		// the one stored.
		if ((MainWpn != pMainWpn) || (pSubWpn != SubWpn))
		{
			// Main and sub traded places, so their running cooldowns trade too rather than
			// restart. The stored weapon refs follow the weapons to their new slots.
			if ((pMainWpn == SubWpn) && (pSubWpn == MainWpn))
			{
				float tempcool = GameCondition.GetCoolTime(GameCondition.Time_Earth);

				GameCondition.SetCoolTime(GameCondition.Time_Earth, GameCondition.GetCoolTime(GameCondition.Time_Ether));
				GameCondition.SetCoolTime(GameCondition.Time_Ether, tempcool);

				pMainWpn = MainWpn;
				pSubWpn = SubWpn;

				if (localized.WpnOverheat == eWpnOverheat.On)
				{
					pMainWpnOverheat = MainWpnOverheat;
					pSubWpnOverheat = SubWpnOverheat;
				}
			}
			else
			{
				// Any other change: both cooldowns are set to Time.time minus their delay, so
				// measured from that value a full delay has already passed.
				pMainWpn = MainWpn;
				pSubWpn = SubWpn;

				GameCondition.SetCoolTime(GameCondition.Time_Earth, Time.time - MainDelay);
				GameCondition.SetCoolTime(GameCondition.Time_Ether, Time.time - SubDelay);

				if (localized.WpnOverheat == eWpnOverheat.On)
				{
					pMainWpnOverheat = MainWpnOverheat;
					pSubWpnOverheat = SubWpnOverheat;
				}
			}
		}		
		
		// The two effect ids go out as separate events on one event object, which is cleared
		// between sends so the second carries only its own value.
		if (pMainWpn != null)
		{
			CnEvent myevent = new CnEvent(GameSystem.LOCAL_AVATAR_EVENT, GameSystem.LOCAL_AVATAR_EVENT_SETEQUIPEFFECT);

			myevent[0] = pMainWpn.m_iEffect1;
			CnEvent.SendEvent(myevent);

			myevent.Clear();

			myevent[0] = pMainWpn.m_iEffect2;
			CnEvent.SendEvent(myevent);
		}

		// Lifts the swap lock set by WeaponChange, so attacks resume after the new equipment is
		// applied.
		bChangeWpn = false;

		if (localized.WpnOverheat == eWpnOverheat.On)
		{
			// Heat follows the weapons. Case 1 swaps the two values. Case 2 moves main heat to the
			// sub and cools the main to 0. Case 3 does the reverse.
			if (iWeaponSwitched == 1)
			{
				float temp = fMainWpnOverheat;
				fMainWpnOverheat = fSubWpnOverheat;
				fSubWpnOverheat = temp;
				iWeaponSwitched = 0;
			}
			else if (iWeaponSwitched == 2)
			{					
				fSubWpnOverheat = fMainWpnOverheat;
				fMainWpnOverheat = 0.0f;
				iWeaponSwitched = 0;
			}
			else if (iWeaponSwitched == 3)
			{					
				fMainWpnOverheat = fSubWpnOverheat;
				fSubWpnOverheat = 0.0f;
				iWeaponSwitched = 0;
			}
		}

	}

	/// <summary>
	/// Destroyed Unity objects compare equal to null, so a target that despawned since the last
	/// scan returns true here and forces an immediate rescan.
	/// </summary>
	private static bool HasDestroyedEntry(SearchList list) {
		for (int i = 0; i < list.iCount; i++)
			if (list.SearchedList[i] == null) return true;
		return false;
	}

	/// <summary>
	/// Compacts the list in place and keeps order. Example: [A(id 5), null, B(id 9)] with opponent
	/// 9 becomes [B] with iCount 1. Entries without a Status are dropped too.
	/// </summary>
	private static void FilterListToPvpOpponent(SearchList list) {
		int writeIndex = 0;
		for (int i = 0; i < list.iCount; i++) {
			Transform t = list.SearchedList[i];
			if (t == null) continue;
			Status s = (Status)t.GetComponent(typeof(Status));
			if (s != null && s.iID == GameFrame.pvpOpponentID) {
				list.SearchedList[writeIndex++] = t;
			}
		}
		list.iCount = writeIndex;
	}

	/// <summary>
	/// bFlag is the combat state: users are scanned only out of combat or in PvP. NPCs are always
	/// scanned, and shinies within 2.0 units only while the avatar is alive.
	/// </summary>
	void GetConeList(bool bFlag)
	{
		SearchViewNpcList.Clear();
		SearchAttackNpcList.Clear();
		SearchViewUserList.Clear();
		SearchAttackUserList.Clear();
		SearchShinyList.Clear();

        // Returns after clearing, so all five lists stay empty while on the broomstick and nothing
        // can be targeted or picked up.
        if (movecontroller.MoveTYPE == cnAvatarStatus.MoveType.BroomStick)
            return;

		if (!bFlag || bEnableAttackPC)
		{
			pUserContainer.GetConeList(SearchViewUserList, SearchAttackUserList, transform);

			// In PvP against a set opponent, only that opponent stays in the user lists.
			if (bEnableAttackPC && GameFrame.pvpOpponentID > 0) {
				FilterListToPvpOpponent(SearchViewUserList);
				FilterListToPvpOpponent(SearchAttackUserList);
			}
		}

		pNpcContainer.GetConeList(SearchViewNpcList, SearchAttackNpcList, transform);

		if (status.iCurHP > 0)
		{
			pShinyContainer.GetNearListAnyTeam(SearchShinyList, transform.position, 2.0f);
		}
	}

	/// <summary>
	/// Picks up every listed shiny within twice the shiny radius. For each it sends the pickup
	/// packet, plays effect and sound, and deletes it locally; fNextConeTime is zeroed so the next
	/// Update rescans instead of keeping the deleted entry.
	/// </summary>
	void CheckShiny()
	{
		if (status.iCurHP <= 0)
			return;

		for (int i = 0; i < SearchShinyList.iCount; i++)
		{
			Transform shiny = SearchShinyList.SearchedList[i];

			if ((shiny.position - transform.position).magnitude <= pShinyContainer.fShinyRadius * 2.0f)
			{
				sP_CL2FE_REQ_SHINY_PICKUP SendData = default(sP_CL2FE_REQ_SHINY_PICKUP);
				cnShinyController shinyController = (cnShinyController)shiny.GetComponent(typeof(cnShinyController));
				SendData.iShinyID = shinyController.iD;

				cnFirstUseSysManager.CheckCondition(25);  // Ep_EggPickup			

				// A table pickup effect above zero is used; otherwise the fixed effect id 397 is
				// played.
				if (shinyController.pTableData.m_iGetEffect > 0)
				{
					pShinyContainer.ShinyEffect(shinyController.pTableData.m_iGetEffect, shiny.position, shiny.rotation);
				}
				else
				{
					pShinyContainer.ShinyEffect(397, shiny.position, shiny.rotation); // 하드코딩 
				}

				SoundUtil.Playsound("Egg_Pickup");

				// The packet size is the marshalled size of the struct, which the send needs to
				// copy the right number of bytes.
				int packetsize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_SHINY_PICKUP));

				CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_SHINY_PICKUP, SendData);

				pShinyContainer.Delete(SendData.iShinyID);
				fNextConeTime = 0f;
			}
		}
	}

	/// <summary>
	/// Skill-driven attack. It rescans in combat mode, so users appear only in PvP, then merges the
	/// attack-range NPCs and users, sorts them, and fills pcnpcTarget up to iTargetNumber before
	/// firing through AttackTargetUserSkill. It depends on the bCheckAttackTarget left by the last
	/// Update, and the parameter n is not read.
	/// </summary>
	public void UserSkillAttack(int n) {
		int targetcount = 0;
		bool bFalg = true;

		pcnpcTarget.Clear();

		GetConeList(true);

		if (bCheckAttackTarget && !cntutorialscript.IsLock(cntutorialscript.eLock.Attack))
		{
			Logger.Log("target attackable@");

			SearchList temp = new SearchList();

			for (int i = 0; i < SearchAttackNpcList.iCount; i++)
			{
				Transform pnpc1 = SearchAttackNpcList.SearchedList[i];
				temp.Add(pnpc1);
			}

			for (int i = 0; i < SearchAttackUserList.iCount; i++)
			{
				Transform pnpc1 = SearchAttackUserList.SearchedList[i];
				temp.Add(pnpc1);
			}

			// Sorted with SearchList.Sort before the walk, so the first accepted entry gets the
			// primary marker (icon 0) and the rest get icon 1.
			temp.Sort();

			for (int i = 0; i < temp.iCount; i++)
			{
				Transform pnpc1 = temp.SearchedList[i];

				NpcMoveController npccontroller = (NpcMoveController)pnpc1.GetComponent(typeof(NpcMoveController));

				// An entry with an NpcMoveController is an NPC; player-team NPCs are skipped and
				// do not count. Entries without one are users and are always accepted.
				if (npccontroller)
				{
					if (npccontroller.pTable.m_iTeam != (int)AtavismDefines.eTeam.TEAM_PLAYER)
					{
						pcnpcTarget.Add(pnpc1);
						PrintName printname = (PrintName)pnpc1.GetComponent(typeof(PrintName));

						if (targetcount == 0)
						{
							// bFalg is true here, so the first accepted NPC or user also becomes
							// npc or user.
							if (bFalg)
								npc = pnpc1;


							if (pMainWpn != null)
							{
								// Rifle and range-melee weapons get icon -1 on every target,
								// because those modes fire along the facing and do not use the
								// target list.
								if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
									printname.SetCombatIcon(-1);
								else
									printname.SetCombatIcon(0);
							}
							else
								printname.SetCombatIcon(0);
						}
						else {
							if (pMainWpn != null)
							{
								if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
									printname.SetCombatIcon(-1);
								else
									printname.SetCombatIcon(1);
							}
							else
								printname.SetCombatIcon(1);
						}

						targetcount++;
					}
				}
				else
				{
					pcnpcTarget.Add(pnpc1);
					PrintName printname = (PrintName)pnpc1.GetComponent(typeof(PrintName));

					if (targetcount == 0)
					{
						if (bFalg)
							user = pnpc1;
						if (pMainWpn != null)
						{
							if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
								printname.SetCombatIcon(-1);
							else
								printname.SetCombatIcon(0);
						}
						else
							printname.SetCombatIcon(0);
					}
					else
					{
						if (pMainWpn != null)
						{
							if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
								printname.SetCombatIcon(-1);
							else
								printname.SetCombatIcon(1);
						}
						else
							printname.SetCombatIcon(1);
					}

					targetcount++;
				}

				// The cap is checked after adding, so with iTargetNumber 0 one target is still
				// taken before the loop breaks.
				if (targetcount >= avstatus.CurAttrib.iTargetNumber)
				{
					break;
				}
			}
		}

		AttackTargetUserSkill(pcnpcTarget);
	}
	
	// Master function
	void Update()
	{
		// While piloting, this component does nothing at all: no overheat tint, targeting or
		// input.
		if (ProvidenceClient.IsPiloting)
			return;

		if (!GameFrame.IsReadyForPlay())
			return;

		// Overheat tint. overheat is the remaining fraction: with max 100 and heat 70 it is 0.3.
		// Below 0.5 it blinks up to 0.5 for half of each cycle, and it is clamped at 0 so heat
		// beyond the max shows the full tint.
		if (localized.WpnOverheat == eWpnOverheat.On)
		{
			if (pMainWpnOverheat != null)
			{
				if (fMainWpnOverheat > 0.0f)
				{
					fOldMainWpnOverheat = fMainWpnOverheat;
					float overheat = ((float)pMainWpnOverheat.m_iOverheatMax - fMainWpnOverheat) / (float)pMainWpnOverheat.m_iOverheatMax;

					// over heat issue : 50% over keep
					if ((overheat < 0.5f) && (((int)((Time.time * 1000) % iOverHitLoop)) < iOverHitLoop / 2))
						overheat = 0.5f;

					if (overheat < 0.0f)
						overheat = 0.0f;

					// Green and blue scale down by the fraction while red grows by (1 - fraction),
					// capped at 1. Base (0.6, 0.8, 0.8) at 0.3 gives r = min(0.6 + 0.42, 1) = 1.0,
					// g = 0.24, b = 0.24.
					int cnt = 0;
					ActorSkinCombiner cmb = (ActorSkinCombiner)pModel.GetComponent(typeof(ActorSkinCombiner));
					// Tint only runs once base colors are captured; if the weapon object exists
					// but the list is empty, ChangeWpn captures them now and the tint starts next
					// frame.
					if ((cmb.Objcontain[3] != null)&&(ColorList.Count > 0))
					{
						Component[] children = cmb.Objcontain[3].GetComponentsInChildren(typeof(Renderer));

						foreach (Renderer r in children)
						{
							if (r.material.HasProperty("_Color"))
							{
								Color colorbase = (Color)ColorList[cnt++];
								Color cOver = colorbase;

								cOver.g = colorbase.g * overheat;
								cOver.b = colorbase.b * overheat;
								cOver.r = Mathf.Min((colorbase.r + colorbase.r * (1.0f - overheat)), 1.0f);

								r.material.SetColor("_Color", cOver);
							}


							// The first material is reached both through r.material and through
							// sharedMaterials, so it takes two list entries, matching the two that
							// ChangeWpn stored for it.
							Material[] mat = r.sharedMaterials;
							int n = mat.Length;
							for (int i = 0; i < n; i++)
							{
								Material mtr = mat[i];

								if (mtr.HasProperty("_Color"))
								{
									Color colorbase = (Color)ColorList[cnt++];
									Color cOver = colorbase;

									cOver.g = colorbase.g * overheat;
									cOver.b = colorbase.b * overheat;
									cOver.r = Mathf.Min((colorbase.r + colorbase.r * (1.0f - overheat)), 1.0f);

									mtr.SetColor("_Color", cOver);
								}
							}
						}
					}
					else if (cmb.Objcontain[3] != null)
					{
						ChangeWpn();
					}

				}
			}
		}

		// Countdown started by hit-scan attacks (0.6 s). It runs before the move-type returns, so
		// AttackDelayMotion still fires during skills or other movement.
		if (bAttackDelay)
		{
			fAttackHideTime -= Time.deltaTime;

			if (fAttackHideTime < 0.0f)
			{
				AttackDelayMotion();
				bAttackDelay = false;
			}
		}

		// During a skill move, the targets and icons from the last frame are left as they are.
		if (movecontroller.MoveTYPE == cnAvatarStatus.MoveType.Skill)
			return;

		// Any other non-default move type clears the own icon and the info panel, and skips
		// targeting and input.
		if (movecontroller.MoveTYPE != cnAvatarStatus.MoveType.Default) {
			myname.SetCombatIcon(-1);
			mobinfo.MobInfo(null);
			return;
		}

		// Attack targets are rebuilt every frame; bCombat below decides whether users are scanned,
		// whether the first attack target replaces npc or user, and whether a press attacks or
		// talks.
		pcnpcTarget.Clear();
		bool bCombat = GameCondition.IsEventCondition(eCondition.eC_Combat);

		// The cone scan runs at a fixed interval, not every frame.
		if (Time.time >= fNextConeTime || HasDestroyedEntry(SearchViewNpcList) || HasDestroyedEntry(SearchAttackNpcList) || HasDestroyedEntry(SearchViewUserList) || HasDestroyedEntry(SearchAttackUserList) || HasDestroyedEntry(SearchShinyList)) {
			// Example: a scan at t = 10.00 blocks the next one until 10.15, unless a listed object
			// is destroyed or CheckShiny resets the timer to 0.
			fNextConeTime = Time.time + CONE_REFRESH_INTERVAL_SEC;
			GetConeList(bCombat);
		}

		// Per-frame reset. The talk flags are set again only by UpdateTargetUI, and
		// bCheckAttackTarget starts true and is cleared by the checks below.
		npc = null;
		user = null;
		bNpcTalkEnable = false;
		bUserTalkEnable = false;
		bCheckAttackTarget = true;

		EpTrigger trigger = null;
		// Only the first trigger in the mover's list is considered.
		if (movecontroller.triggers.Count > 0)
			trigger = (EpTrigger)movecontroller.triggers[0];

		// The own nameplate icon is cleared first; the trigger branch below may set it to the
		// usable icon.
		myname.SetCombatIcon(-1);
		if (SearchViewNpcList.iCount > 0)
			npc = SearchViewNpcList.SearchedList[0];

		// A user is picked only if one qualifies as talkable, which may skip users running a
		// stall.
		if (SearchViewUserList.iCount > 0)
			user = PickTalkableUser();

		// Mob priority outside PvP. Out of combat, a hostile mob at 6 beats a user at 4 (6 <= 4 +
		// 3) but not a user at 2 (6 > 5). In combat any hostile mob in view drops the user.
		if (!bEnableAttackPC && user != null) {
			float mobDist = NearestHostileMobDistanceInView();
			if (mobDist < float.MaxValue) {
				Status u = (Status)user.GetComponent(typeof(Status));
				float userDist = u != null ? u.fDistance : float.MaxValue;
				bool goodReasonForMob = bCombat
					|| mobDist <= MobProximityLock
					|| mobDist <= userDist + MobPriorityBias;
				if (goodReasonForMob) {
					user = null;
				}
			}
		}

		// A hostile mob seen now extends the lock to now + 3 s. It never shortens it, so the 4 s
		// lock set after attacking NPCs is kept.
		if (!bEnableAttackPC && npc != null && IsHostileMob(npc)) {
			float newUntil = Time.time + fMobTargetLockDuration;
			if (newUntil > fMobAttackLockTime)
				fMobAttackLockTime = newUntil;
		}

		// While the lock runs, the user is dropped even if no mob is in view this frame.
		if (!bEnableAttackPC && Time.time < fMobAttackLockTime) {
			user = null;
		}

		int targetcount = 0;

		// PvP branch. A player-team NPC that is the only target, or is nearer than the user, is
		// cleared in combat; out of combat it turns off attack checking so a press talks to it.
		if (bEnableAttackPC)
		{
			if (npc != null && user == null)
			{
				if ((npc.GetComponent(typeof(NpcMoveController)) as NpcMoveController).pTable.m_iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
				{
					if (bCombat)
						npc = null;
					else
						bCheckAttackTarget = false;
				}
			}
			else if ((npc != null && user != null) && (((Status)npc.GetComponent(typeof(Status))).fDistance <= ((Status)user.GetComponent(typeof(Status))).fDistance) && (((npc.GetComponent(typeof(NpcMoveController))) as NpcMoveController).pTable.m_iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER))
			{
				if (bCombat)
					npc = null;
				else
					bCheckAttackTarget = false;
			}

			// check target in weapon range PC or mob : weapon target use only attack target
			if (bCheckAttackTarget && !cntutorialscript.IsLock(cntutorialscript.eLock.Attack))
			{
				// NPCs and users in attack range are merged and sorted, so the nearest candidates
				// of both kinds share the iTargetNumber cap.
				SearchList temp = new SearchList();

				for (int i = 0; i < SearchAttackNpcList.iCount; i++)
				{
					Transform pnpc = SearchAttackNpcList.SearchedList[i];
					temp.Add(pnpc);
				}

				for (int i = 0; i < SearchAttackUserList.iCount; i++)
				{
					Transform tempuser = SearchAttackUserList.SearchedList[i];
					temp.Add(tempuser);
				}

				temp.Sort();

				for (int i = 0; i < temp.iCount; i++)
				{
					Transform tempt = temp.SearchedList[i];

					NpcMoveController npccontroller = (NpcMoveController)tempt.GetComponent(typeof(NpcMoveController));
			
					// A GetComponent result that is a Unity object is tested with its implicit
					// bool: an entry with no NpcMoveController is treated as a user.
					if (npccontroller)
					{
						if (npccontroller.pTable.m_iTeam != (int)AtavismDefines.eTeam.TEAM_PLAYER)
						{								
							pcnpcTarget.Add(tempt);
							PrintName printname = (PrintName)tempt.GetComponent(typeof(PrintName));

							if (targetcount == 0)
							{
								// Only in combat does the first attack target replace the
								// view-based npc or user chosen above.
								if (bCombat)
									npc = tempt;

								if (pMainWpn != null)
								{
									if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
										printname.SetCombatIcon(-1);
									else
										printname.SetCombatIcon(0);
								}
								else
									printname.SetCombatIcon(0);
							}
							else {
								if (pMainWpn != null)
								{
									if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
										printname.SetCombatIcon(-1);
									else
										printname.SetCombatIcon(1);
								}
								else
									printname.SetCombatIcon(1);
							}

							targetcount++;
						}
					}
					else
					{
						pcnpcTarget.Add(tempt);
						PrintName printname = (PrintName)tempt.GetComponent(typeof(PrintName));

						if (targetcount == 0)
						{
							if (bCombat)
								user = tempt;

							if (pMainWpn != null)
							{
								if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
									printname.SetCombatIcon(-1);
								else
									printname.SetCombatIcon(0);
							}
							else
								printname.SetCombatIcon(0);
						}
						else
						{
							if (pMainWpn != null)
							{
								if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
									printname.SetCombatIcon(-1);
								else
									printname.SetCombatIcon(1);
							}
							else
								printname.SetCombatIcon(1);
						}

						targetcount++;
					}

					// Same cap rule as UserSkillAttack: checked after each accepted target.
					if (targetcount >= avstatus.CurAttrib.iTargetNumber)
					{
						break;
					}
				}
			}
		}
		else
		{
			// Non-PvP branch. Users are never attack targets here; only a friendly NPC in view can
			// switch attack checking off.
			if (npc != null)
			{
				NpcMoveController npccontroller = (NpcMoveController)npc.GetComponent(typeof(NpcMoveController));
									
				if (npccontroller.pTable.m_iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
				{
					if (bCombat)
						npc = null;
					else
						bCheckAttackTarget = false;
				}
			}


			if (bCheckAttackTarget && !cntutorialscript.IsLock(cntutorialscript.eLock.Attack))
			{
				// The cap check sits inside the hostile branch, so friendly NPCs in the attack
				// list neither count nor stop the loop.
				for (int i = 0; i < SearchAttackNpcList.iCount; i++)
				{
					Transform tempt = SearchAttackNpcList.SearchedList[i];
					NpcMoveController npccontroller = (NpcMoveController)tempt.GetComponent(typeof(NpcMoveController));
														
					if (npccontroller.pTable.m_iTeam != (int)AtavismDefines.eTeam.TEAM_PLAYER)
					{
						pcnpcTarget.Add(tempt);
						PrintName printname = (PrintName)tempt.GetComponent(typeof(PrintName));

						if (targetcount == 0)
						{
							if (bCombat)
								npc = tempt;

							if (pMainWpn != null)
							{
								if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
									printname.SetCombatIcon(-1);
								else
									printname.SetCombatIcon(0);
							}
							else
								printname.SetCombatIcon(0);
						}
						else {
							if (pMainWpn != null)
							{
								if ((pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE) || (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
									printname.SetCombatIcon(-1);
								else
									printname.SetCombatIcon(1);
							}
							else
								printname.SetCombatIcon(1);
						}

						targetcount++;
						if (targetcount >= avstatus.CurAttrib.iTargetNumber)
						{
							break;
						}
					}
				}
			}

			// With no hostile target in range, attack checking is turned off, so a press on a
			// talkable NPC goes to talk instead.
			if (targetcount == 0)
			{
				bCheckAttackTarget = false;
			}
		}

		// Trigger ranges. In combat an NPC beyond the radius is dropped and attacks are off. Out
		// of combat an NPC at or beyond the radius is dropped, and a user at or beyond radius - 2
		// as well: with radius 5, a user at 3.5 is dropped and one at 2.9 is kept.
		if (trigger)
		{
			if (bCombat)
			{
				if (npc && ((Status)npc.GetComponent(typeof(Status))).fDistance > trigger.radius)
				{
					npc = null;
					bCheckAttackTarget = false;
				}	
			}
			else
			{
				if (npc && ((Status)npc.GetComponent(typeof(Status))).fDistance >= trigger.radius)
				{
					npc = null;
				}

				if (user && ((Status)user.GetComponent(typeof(Status))).fDistance >= (trigger.radius - 2.0f))
				{
					user = null;
				}
			}
				

			// player may be connected with a trigger
			if ((npc) || (user))
			{
				// Any remaining target wins over the trigger, so the trigger is forgotten for this
				// frame; otherwise the own nameplate shows the usable icon.
				trigger = null;
			}
			else
			{
				myname.SetCombatIcon((int)AtavismDefines.eNPCIcon.PRINTNAME_USABLE);
			}
		}

		// NanoSkill Target마크 , 이부분 소스
		if (localized.skilltarget == eSkillTarget.On)
		{
			// Marks the current nano skill's targets every frame when the skill-target option is
			// on.
			SearchNanoSkillTarget();
		}

		// Must run before input handling, because it sets the talk flags that the talk branches
		// below read.
		UpdateTargetUI(user, npc, bCheckAttackTarget);

		CheckShiny();

		// Disabled input or an open system popup stops here, after targeting, so nameplates stay
		// current; freeze and stun also block all input.
		if ((!bInputEnable) || (cnSystemMessageManager.IsSysPopUp()))
			return;

		if ((status.iTimeBuffCondition == (int)AtavismDefines.eBuff.TIMEBUFFCONDITION_FREEZE) || (status.iTimeBuffCondition == (int)AtavismDefines.eBuff.TIMEBUFFCONDITION_STUN))
			return;

		//Normal Attack Button Procession

		bool attack;
		bool nanoAttack;

		// On the web player the fire-right axis counts as pressed when negative; elsewhere when
		// positive. Fire-left is positive on both.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer) {
			float firingMove = ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.FireRight);
			float firingSecondaryMove = ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.FireLeft);
			attack = firingMove < 0;
			nanoAttack = firingSecondaryMove > 0;
		} else {
			float firingMove = ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.FireRight);
			float firingSecondaryMove = ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.FireLeft);
			attack = firingMove > 0;
			nanoAttack = firingSecondaryMove > 0;
		}

		cnAvatarAnimation pAvAnim = (cnAvatarAnimation)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarAnimation));

		// Rising edge of the axis or a key-down, with a trigger in reach: dismount if mounted,
		// otherwise use the trigger.
		if (((attack && attack != bOldAttack) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Attack)) && !cntutorialscript.IsLock(cntutorialscript.eLock.Attack) && trigger)
		{
			if (pAvAnim.iVehicle > 0)
			{
				sP_CL2FE_REQ_PC_VEHICLE_OFF packet = default(sP_CL2FE_REQ_PC_VEHICLE_OFF);

				int packetsize = Marshal.SizeOf(packet);
				CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_VEHICLE_OFF, packet);

				cnFirstUseSysManager.CheckCondition(70);  // Ep_VehicleOff
			}
			else
			{
				trigger.Use(gameObject);
			}
		}
		else if (((attack && attack != bOldAttack) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Attack)) && !cntutorialscript.IsLock(cntutorialscript.eLock.Attack) && !bCombat && (npc != null || user != null))
		{
			// Out of combat, the press talks to a talkable NPC, or to a talkable user outside PvP.
			// If neither applies, nothing happens this frame, because the held-attack branch below
			// is part of the same else-if chain.
			if (npc && !bCheckAttackTarget && bNpcTalkEnable)
			{
				TalkNpc(npc);
			}
			else if (user && !bEnableAttackPC && bUserTalkEnable)
			{
				TalkUser(user);
			}
		}
		else if ((attack || ConfigurableInput.GetKey(ConfigurableInput.Key.Attack)) && !cntutorialscript.IsLock(cntutorialscript.eLock.Attack) && !trigger)
		{
			// Held attack repeats while the button is down, but stops once heat reaches the max.
			// Mounted avatars first send a dismount request.
			if (localized.WpnOverheat == eWpnOverheat.Off || pMainWpnOverheat == null || fMainWpnOverheat < (float)pMainWpnOverheat.m_iOverheatMax)
			{
				if (pAvAnim.iVehicle > 0)
				{
					sP_CL2FE_REQ_PC_VEHICLE_OFF packet = default(sP_CL2FE_REQ_PC_VEHICLE_OFF);

					int packetsize = Marshal.SizeOf(packet);
					CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_VEHICLE_OFF, packet);

					cnFirstUseSysManager.CheckCondition(70);  // Ep_VehicleOff
				}

				// In combat the attack fires whatever the talk flags say. Out of combat a mounted
				// avatar only dismounts, and with no npc or user the attack fires at nothing. A
				// talkable target holds the attack so the press-edge talk can take it.
				if (bCombat)
				{
					AttackTarget(pcnpcTarget);
				}
				else if (pAvAnim.iVehicle > 0)
				{
					sP_CL2FE_REQ_PC_VEHICLE_OFF packet = default(sP_CL2FE_REQ_PC_VEHICLE_OFF);

					int packetsize = Marshal.SizeOf(packet);
					CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_VEHICLE_OFF, packet);

					cnFirstUseSysManager.CheckCondition(70);  // Ep_VehicleOff
				}
				else if (npc == null && user == null)
				{
					AttackTarget(pcnpcTarget);
				}
				else if (npc)
				{
					if (!bCheckAttackTarget && bNpcTalkEnable)
					{
						// pass - wait for Talk
					}
					else
					{
						AttackTarget(pcnpcTarget);
					}
				}
				else if (user)
				{
					if (!bEnableAttackPC && bUserTalkEnable)
					{
						// pass - wait for Talk
					}
					else
					{
						AttackTarget(pcnpcTarget);
					}
				}
			}
		}

		// 무기전환
		else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.WeaponChange) && !cntutorialscript.IsLock(cntutorialscript.eLock.WpnChange))
		{
			WeaponChange();
		}
		// 수송선탑승
		else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.VehicleToggle) || (ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.Vehicle) > 0.0f && !bVehicleAxisToggle))
		{
			// The tutorial returns from Update here, which also skips nano charge, nano skill and
			// the edge bookkeeping at the end.
			if (cntutorialscript.bTutorial == true)
				return;

			if (ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.Vehicle) > 0.0f)
				bVehicleAxisToggle = true;

			// 0.3 s debounce between accepted toggles.
			if (Time.time - lastVehicleToggleTime >= 0.3f) {
				lastVehicleToggleTime = Time.time;
				VehicleToggle();
			}

		}

		// Nano charge and nano skill are checked outside the attack chain, so they can fire on the
		// same frame as an attack.
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Nano_Charge))
		{
			NanoCharge();
		}


		if ((nanoAttack && nanoAttack != bOldNanoAttack) || ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Attack2))
		{
			if (!cntutorialscript.IsLock(cntutorialscript.eLock.NanoPower)) 
            {
                NanoSkillUse();
            }
		}

		// Releases the vehicle-axis latch once the axis is back at zero or below.
		if (bVehicleAxisToggle && ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.Vehicle) <= 0.0f)
			bVehicleAxisToggle = false;

		// Stored last so the edge tests above compare with the previous frame; early returns skip
		// this, leaving the last fully processed frame's state.
		bOldAttack = attack;
		bOldNanoAttack = nanoAttack;
	}

	// An NPC is hostile when its team isn't the player team.
	private bool IsHostileMob(Transform t) {
		// Null or a transform without an NpcMoveController (a user) counts as not hostile.
		if (t == null) return false;
		NpcMoveController nc = (NpcMoveController)t.GetComponent(typeof(NpcMoveController));
		return nc != null && nc.pTable.m_iTeam != (int)AtavismDefines.eTeam.TEAM_PLAYER;
	}

	// Distance to the closest hostile mob in view, float.MaxValue if there is none.
	private float NearestHostileMobDistanceInView() {
		float nearest = float.MaxValue;
		// Skips null entries, users, player-team NPCs and entries without a Status.
		for (int i = 0; i < SearchViewNpcList.iCount; i++) {
			Transform tn = SearchViewNpcList.SearchedList[i];
			if (tn == null) continue;
			NpcMoveController nc = (NpcMoveController)tn.GetComponent(typeof(NpcMoveController));
			if (nc == null) continue;
			if (nc.pTable.m_iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER) continue;
			Status ts = (Status)tn.GetComponent(typeof(Status));
			if (ts == null) continue;
			if (ts.fDistance < nearest) nearest = ts.fDistance;
		}
		return nearest;
	}

	/// <summary>
	/// Returns the first view user that has no Status or is not running a stall. A stall user is
	/// returned only inside StallTalkRange; if it is too far, the next candidate is tried. Returns
	/// null when none qualify.
	/// </summary>
	private Transform PickTalkableUser() {
		for (int i = 0; i < SearchViewUserList.iCount; i++) {
			Transform transformForCandidate = SearchViewUserList.SearchedList[i];
			Status status = (Status)transformForCandidate.GetComponent(typeof(Status));
			if (status == null || !StallManager.IsStall(status.iID)) {
				return transformForCandidate;
			}
			// A user running a stall is only picked when close enough.
			if (status.fDistance <= StallTalkRange(transformForCandidate)) {
				return transformForCandidate;
			}
		}
		return null;
	}

	/// <summary>
	/// Example: controller radius 0.5 and height 2 give max(0.5, 1) = 1. If the view distance
	/// converts to 20 client units, the range is (1 + 10) * 0.5 = 5.5. Without a
	/// CharacterController the source radius is 0.
	/// </summary>
	private float StallTalkRange(Transform candidate) {
		CharacterController cc = (CharacterController)candidate.GetComponent(typeof(CharacterController));
		float sourceRadius = cc != null ? Mathf.Max(cc.radius, cc.height * 0.5f) : 0f;
		return (sourceRadius + CoordUtil.Distance_SToC(avstatus.iViewDistance) * 0.5f) * StallTalkRangeMul;
	}

	/// <summary>
	/// Picks what the info panel shows and turns on the talk flags and icons that Update's input
	/// branches read. It must follow the target choice each frame, because Update resets those
	/// flags first.
	/// </summary>
	private void UpdateTargetUI(Transform user, Transform npc, bool bCheckAttackTarget)
	{
		// no target: clear the mob info panel
		if (npc == null && user == null) {
			mobinfo.MobInfo(null);
			return;
		}

		// npc, user are split targets
		if ((npc != null) && (user != null))
		{
			// in PvP the NPC gets no distance penalty
			if (bEnableAttackPC) {
				Npc_Penalty = 0.0f;
			} else {
				Npc_Penalty = 4.0f;
			}

			// Example outside PvP: NPC at 7 and user at 4 gives 7 - 4 = 3, not above 4, so the NPC
			// wins. With the NPC at 9 (5 > 4) the user is shown and becomes talkable.
			if ((((Status)npc.GetComponent(typeof(Status))).fDistance - Npc_Penalty) > ((Status)user.GetComponent(typeof(Status))).fDistance)
			{
				if (bEnableAttackPC)
				{
					mobinfo.MobInfo(user);
				}
				else
				{
					mobinfo.MobInfo(user);
					((PrintName)user.GetComponent(typeof(PrintName))).SetCombatIcon((int)AtavismDefines.eNPCIcon.PRINTNAME_PLAYER);
					bUserTalkEnable = true;
				}							
			}
			else
			{
				// With attack checking off, the NPC is shown and made talkable only inside its
				// table sight range (6.0 in the tutorial) and when attacks are not
				// tutorial-locked; otherwise the panel is cleared.
				if (!bCheckAttackTarget)
				{
					Status st = (Status)npc.GetComponent(typeof(Status));
					float viewrange = CoordUtil.Distance_SToC(((NpcMoveController)npc.GetComponent(typeof(NpcMoveController))).pTable.m_iSightRange);
					if (cntutorialscript.bTutorial)
						viewrange = 6.0f;

					if ((st.fDistance < viewrange) && (!cntutorialscript.IsLock(cntutorialscript.eLock.Attack)))
					{
						mobinfo.MobInfo(npc);
						((PrintName)npc.GetComponent(typeof(PrintName))).SetCombatIcon((int)AtavismDefines.eNPCIcon.PRINTNAME_NPCTALK);
						bNpcTalkEnable = true;
					}
					else
					{
						mobinfo.MobInfo(null);
					}
				}
				else
					mobinfo.MobInfo(npc);
			}
		}
		else if (user)
		{
			// In PvP the user is shown as a target with no talk icon; both inner branches do the
			// same.
			if (bEnableAttackPC == true)
			{
				if (bCheckAttackTarget == true)
				{
					mobinfo.MobInfo(user);
				}
				else
				{
					mobinfo.MobInfo(user);
				}
			}
			else
			{
				mobinfo.MobInfo(user);
				((PrintName)user.GetComponent(typeof(PrintName))).SetCombatIcon((int)AtavismDefines.eNPCIcon.PRINTNAME_PLAYER);
				bUserTalkEnable = true;
			}
		}
		else if (npc)
		{
			if (!bCheckAttackTarget)
			{
				Status st = (Status)npc.GetComponent(typeof(Status));
				float viewrange = CoordUtil.Distance_SToC(((NpcMoveController)npc.GetComponent(typeof(NpcMoveController))).pTable.m_iSightRange);

				if (cntutorialscript.bTutorial)
					viewrange = 6.0f;

				// A lone NPC is shown when within sight range or not on the player team; only a
				// player-team NPC in range, with attacks unlocked, becomes talkable.
				if ((st.fDistance < viewrange) || (st.iTeam != (int)AtavismDefines.eTeam.TEAM_PLAYER))
				{
					mobinfo.MobInfo(npc);

					if ((st.iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER) && (st.fDistance < viewrange) && (!cntutorialscript.IsLock(cntutorialscript.eLock.Attack)))
					{
						((PrintName)npc.GetComponent(typeof(PrintName))).SetCombatIcon((int)AtavismDefines.eNPCIcon.PRINTNAME_NPCTALK);
						bNpcTalkEnable = true;
					}
				}
				else
				{
					mobinfo.MobInfo(null);
				}
			}
			else
			{
				mobinfo.MobInfo(npc);
			}
		}
	}

	/// <summary>
	/// Requests a weapon swap. It refuses while mounted, while the swap cooldown is called, or when
	/// IsChangeWpn returns -1. Result 0 moves slot 7 into slot 0, result 1 moves slot 0 into slot
	/// 7. bChangeWpn blocks attacks until EquipItems runs.
	/// </summary>
	void WeaponChange()
	{
		cnAvatarAnimation pAvAnim = (cnAvatarAnimation)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarAnimation));

		if (pAvAnim.iVehicle > 0)
			return;

		if (GameCondition.IsCallCoolTime(GameCondition.Time_WpnChg))
		{
			return;
		}

		int ConsumeSlot = IsChangeWpn();

		if (ConsumeSlot <= -1)
			return;

		bChangeWpn = true;

		// The wear restore request is made before the item move packet goes out.
		pAvAnim.RequestWearRestore();

		int StartSlot = (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT7;
		int DestSlot = (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT0;

		if (ConsumeSlot > 0)
		{
			StartSlot = (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT0;
			DestSlot = (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT7;
		}

		sP_CL2FE_REQ_ITEM_MOVE sendData = default(sP_CL2FE_REQ_ITEM_MOVE);
		sendData.eFrom = (int)INVEN.C_INVEN;
		sendData.iFromSlotNum = StartSlot;
		sendData.eTo = (int)INVEN.C_INVEN;
		sendData.iToSlotNum = DestSlot;

		int packetsize = Marshal.SizeOf(sendData);
		CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_ITEM_MOVE, sendData);

		if (localized.WpnOverheat == eWpnOverheat.On)
		{
			// With overheat on, both slots are read after the move request to choose how
			// EquipItems moves the heat values; a null entity counts as an empty slot.
			CnEvent myevent = new CnEvent(GameSystem.INVENTORY_EVENT, GameSystem.INVENTORY_EVENT_GET_SLOT, 0);
			CnEvent.SendEvent(myevent, (int)INVEN.C_INVEN, 0, (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT0);
			OCSlotEntity wpndata1 = (OCSlotEntity)myevent[0];

			myevent = new CnEvent(GameSystem.INVENTORY_EVENT, GameSystem.INVENTORY_EVENT_GET_SLOT, 0);
			CnEvent.SendEvent(myevent, (int)INVEN.C_INVEN, 0, (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT7);
			OCSlotEntity wpndata2 = (OCSlotEntity)myevent[0];

			if ((wpndata1 == null) && (wpndata2 != null))
			{
				iWeaponSwitched = 3;
			}
			else if ((wpndata2 == null) && (wpndata1 != null))
			{
				iWeaponSwitched = 2;
			}
			else if ((wpndata2 != null) && (wpndata1 != null))
			{
				iWeaponSwitched = 1;
			}
		}
	}

	/// <summary>
	/// Mounts or dismounts. It fails with a sound in an instance map or during a special animation.
	/// Dismount also resets the camera field of view; mounting is only requested while the vehicle
	/// cooldown is not running, otherwise focus is given back.
	/// </summary>
	void VehicleToggle()
	{
		Logger.Log("VehicleToggle ");

        Transform tempavatar = UserContainer.GetPlayer();

        cnAvatarAnimation pAvAnim = (cnAvatarAnimation)tempavatar.GetComponent(typeof(cnAvatarAnimation));
        cnOwnAvatarStatus pAvStatus = (cnOwnAvatarStatus)tempavatar.GetComponent(typeof(cnOwnAvatarStatus));

        if (pAvStatus.bInsMap == true || pAvAnim.IsSpecialAnimation())
        {
            SoundUtil.Playsound("Action_Failure01");
            return;
        }

        cnAvatarThirdPersonMove pThird = (cnAvatarThirdPersonMove)tempavatar.GetComponent(typeof(cnAvatarThirdPersonMove));

		cnSystemMessageManager.SetFocusOUt(true);

		if (pAvAnim.iVehicle > 0)
		{
			sP_CL2FE_REQ_PC_VEHICLE_OFF sendData;

			sendData = default(sP_CL2FE_REQ_PC_VEHICLE_OFF);

			int packetsize = Marshal.SizeOf(sendData);
			CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_VEHICLE_OFF, sendData);

			pThird.PlayerCamera.SetVehicleFov(false, 2.5f);
		}
		else
		{
			if (!GameCondition.IsCoolTime(GameCondition.Time_Vehicle))
			{
				sP_CL2FE_REQ_PC_VEHICLE_ON sendData = default(sP_CL2FE_REQ_PC_VEHICLE_ON);

				int packetsize = Marshal.SizeOf(sendData);
				CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_VEHICLE_ON, sendData);
			}
			else
			{
				cnSystemMessageManager.SetFocusOUt(false);
			}

		}
	}

	/// <summary>
	/// Asks the server to recharge the active nano. It needs an active slot, no rescue cooldown
	/// call and a nano battery above zero; the request carries only the avatar's own id.
	/// </summary>
	void NanoCharge()
	{
		if (avstatus.iCurActiveNanoSlot < 0)
			return;

		if (GameCondition.IsCallCoolTime(GameCondition.Time_Rescue))
			return;

		if (ownstatus.iBatteryNano <= 0)
			return;

		sP_CL2FE_REQ_CHARGE_NANO_STAMINA sendData = default(sP_CL2FE_REQ_CHARGE_NANO_STAMINA);
		sendData.iPC_ID = status.iID;
		int packetsize = Marshal.SizeOf(sendData);

		CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_CHARGE_NANO_STAMINA, sendData);
	}

	/// <summary>
	/// Checks level, sex and mentor requirements. Types above 6 other than 10 are rejected. Later
	/// checks overwrite error, so a mentor failure outranks sex, and sex outranks level; on failure
	/// a message box with the item icon is shown and false is returned.
	/// </summary>
	bool IsEquipItem(OCSlotEntity entity)
	{
		if (entity.Item.iItemType > 6 && entity.Item.iItemType != 10)
		{
			return false;
		}

		int error = 0; // 0:성공, 1:레벨, 2:성별, 3:멘토
		int Type = 0;

		switch (entity.Item.iItemType)
		{
			case ITEM.ITEMTYPE_WEAPON:
				Type = (int)TABLETYPE.ITEM_WEAPON_TABLE;
				break;
			case ITEM.ITEMTYPE_HEAD:
				Type = (int)TABLETYPE.ITEM_HEAD_TABLE;
				break;
			case ITEM.ITEMTYPE_ARMS:
				Type = (int)TABLETYPE.ITEM_ARMS_TABLE;
				break;
			case ITEM.ITEMTYPE_LEGS:
				Type = (int)TABLETYPE.ITEM_LEGS_TABLE;
				break;
			case ITEM.ITEMTYPE_BACK:
				Type = (int)TABLETYPE.ITEM_BACK_TABLE;
				break;
			case ITEM.ITEMTYPE_FOOT:
				Type = (int)TABLETYPE.ITEM_FOOT_TABLE;
				break;
			case ITEM.ITEMTYPE_CHEST:
				Type = (int)TABLETYPE.ITEM_CHEST_TABLE;
				break;
			case ITEM.ITEMTYPE_ETC:
				Type = (int)TABLETYPE.ITEM_SUBWEAPON_TABLE;
				break;
		}

		// One event object serves both lookups; each result is read from index 0 right after its
		// send, before the next send replaces it.
		CnEvent myevent = new CnEvent(GameSystem.SYSTEM_TABLE, 1);
		// The random option id is the high 16 bits of iItemOpt: 0x00050003 gives 5. With an
		// option, the level comes from the base row and sex and mentor from the option row.
		int randomoptiontype = (entity.Item.iItemOpt >> 16) & 0xFFFF;

		if (randomoptiontype > 0)
		{
			CnEvent.SendEvent(myevent, Type, 0, randomoptiontype);
			ItemElement RandomData = (ItemElement)myevent[0];

			CnEvent.SendEvent(myevent, Type, 0, entity.Item.iItemTableID);
			ItemElement OriginalData = (ItemElement)myevent[0];

			if ((OriginalData == null) || (RandomData == null))
			{
				return false;
			}

			Logger.Log("ele.m_iMinreqlev " + OriginalData.m_iMinReqLev);

			if (OriginalData.m_iMinReqLev > status.iLevel)
				error = 1;

			if (RandomData.m_iReqSex != (int)AtavismDefines.eReqSex.REQSEX_ANY && RandomData.m_iReqSex != avstatus.iGender)
				error = 2;

			if (RandomData.m_iMentor != (int)AtavismDefines.eMentor.MENTOR_ANY && RandomData.m_iMentor != ownstatus.iGuide)
				error = 3;
		}
		else
		{
			CnEvent.SendEvent(myevent, Type, 0, entity.Item.iItemTableID);
			ItemElement ele = (ItemElement)myevent[0];

			if (ele == null)
			{
				Logger.Log("non Data");
				return false;
			}

			if (ele.m_iMinReqLev > status.iLevel)
				error = 1;

			if (ele.m_iReqSex != (int)AtavismDefines.eReqSex.REQSEX_ANY && ele.m_iReqSex != avstatus.iGender)
				error = 2;

			if (ele.m_iMentor != (int)AtavismDefines.eMentor.MENTOR_ANY && ele.m_iMentor != ownstatus.iGuide)
				error = 3;
		}


		if (error == 0)
			return true;

		cnSystemMessageElement pElement = null;

		switch (error)
		{
			case 1:
				// The message box id depends on the error; for a sex mismatch the avatar's own
				// gender picks between two boxes.
				pElement = cnSystemMessageManager.SendSystemMessageBox(gameObject, 17);
				break;
			case 2:
				if (avstatus.iGender == (int)AtavismDefines.eGender.GENDER_MALE)
					pElement = cnSystemMessageManager.SendSystemMessageBox(gameObject, 133);
				else
					pElement = cnSystemMessageManager.SendSystemMessageBox(gameObject, 134);
				break;
			case 3:
				pElement = cnSystemMessageManager.SendSystemMessageBox(gameObject, 92);
				break;
		}

		if (pElement != null)
			pElement.IconTexture = entity.pIconImage;

		return false;
	}

	/// <summary>
	/// Returns -1 when both slots are empty or slot 7 holds an item the avatar can't equip, 1 when
	/// only slot 0 is filled, and 0 when slot 7 is filled. The icon is loaded first so the refusal
	/// message can show it.
	/// </summary>
	int IsChangeWpn()
	{
		int slot1 = 0;
		int slot2 = 0;

		CnEvent myevent = new CnEvent(GameSystem.INVENTORY_EVENT, GameSystem.INVENTORY_EVENT_GET_SLOT, 0);
		CnEvent.SendEvent(myevent, (int)INVEN.C_INVEN, 0, (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT0);

		OCSlotEntity temp = (OCSlotEntity)myevent[0];

		if ((temp != null) && (!temp.Empty))
			slot1 = 1;

		myevent = new CnEvent(GameSystem.INVENTORY_EVENT, GameSystem.INVENTORY_EVENT_GET_SLOT, 0);
		CnEvent.SendEvent(myevent, (int)INVEN.C_INVEN, 0, (int)AtavismDefines.eReceiveCode.EC_INVEN_SLOT7);

		temp = (OCSlotEntity)myevent[0];

		if ((temp != null) && (!temp.Empty))
		{
			if (temp.pIconImage == null)
				temp.LoadIconImage();

			if (!IsEquipItem(temp))
				return -1;
		}

		if ((temp != null) && (!temp.Empty))
			slot2 = 1;

		if ((slot1 == 0) && (slot2 == 0))
			return -1;

		if (slot2 == 0)
			return 1;

		return 0;
	}

	/// <summary>
	/// Opens a talk: first the continue-talk GUI state, then a GUI event of subtype 3 with the
	/// target and true marking an NPC; TalkUser sends false.
	/// </summary>
	void TalkNpc(Transform npc)
	{
		if (npc == null)
			return;

		CnEvent eventobj = new CnEvent(GameSystem.GUI_CONTROLLER, GameSystem.GUI_CONTROLLER_SHOWSHOP);
		eventobj[0] = (int)AtavismDefines.eGUIState.Continue_Talk;
		CnEvent.SendEvent(eventobj);

		eventobj = new CnEvent(GameSystem.GUI_CONTROLLER, 3, 0);
		eventobj[0] = npc;
		eventobj[1] = true;
		CnEvent.SendEvent(eventobj);
	}

	void TalkUser(Transform user)
	{
		if (user == null)
			return;

		CnEvent eventobj = new CnEvent(GameSystem.GUI_CONTROLLER, GameSystem.GUI_CONTROLLER_SHOWSHOP);
		eventobj[0] = (int)AtavismDefines.eGUIState.Continue_Talk;
		CnEvent.SendEvent(eventobj);

		eventobj = new CnEvent(GameSystem.GUI_CONTROLLER, 3, 0);
		eventobj[0] = user;
		eventobj[1] = false;
		CnEvent.SendEvent(eventobj);
	}

	/// <summary>
	/// Set by hit-scan attacks to true with 0.6 s. Update counts down and runs AttackDelayMotion
	/// once; rifle and grenade shots leave the flag false.
	/// </summary>
	bool bAttackDelay;
	float fAttackHideTime;
	// The cone lists are refreshed at this interval.
	private float fNextConeTime = 0f;
	private const float CONE_REFRESH_INTERVAL_SEC = 0.15f;
	// Until this time a user is not picked as target while mobs are around.
	private float fMobAttackLockTime;
	// Lock time after attacking mobs.
	private const float fMobAttackLockDuration = 4f;
	// Lock time after a hostile mob was seen.
	private const float fMobTargetLockDuration = 3f;
	// A hostile mob this close always wins over a user.
	private const float MobProximityLock = 5f;
	// A hostile mob wins unless the user is this much closer.
	private const float MobPriorityBias = 3f;

	/// <summary>
	/// Plays a 0.15 s animation delay when there is no main weapon or its target mode is 0 or 1.
	/// </summary>
	public void AttackDelayMotion()
	{
		if (pMainWpn == null)
		{
			((cnAvatarAnimation)GetComponent(typeof(cnAvatarAnimation))).Delay(0.15f);
			return;
		}

		if (pMainWpn.m_iTargetMode == 1 || pMainWpn.m_iTargetMode == 0)
		{
			((cnAvatarAnimation)GetComponent(typeof(cnAvatarAnimation))).Delay(0.15f);
		}
	}

	/// <summary>
	/// Main attack. It returns early while a swap is pending, under the no-attack state, or while
	/// the main cooldown is called. Otherwise it adds heat, plays the saber effect, sends a rocket,
	/// grenade or hit-scan request, and plays the attack animation.
	/// </summary>
	void AttackTarget(SearchList pcnpcTargetList)
	{
		if (bChangeWpn == true)
			return;

		if (status.CheckSpecialState((int)AtavismDefines.eSpecialState.PACKETSPECIALSTATE_NOATTACK_ENABLE))
			return;

		if (GameCondition.IsCallCoolTime(GameCondition.Time_Earth))
		{
			return;
		}

		if (localized.WpnOverheat == eWpnOverheat.On)
		{
			// Each attack restarts the overheat timer. With m_iOverheatUse 10, a matching weapon
			// adds 7.5 heat and a non-matching one adds 10.
			GameCondition.SetUpdateCoolTime(GameCondition.Time_Wpn1Overheat);
			if (pMainWpnOverheat != null)
			{
				if (pMainWpn != null && IsMatchJob(pMainWpn))
				{
					fMainWpnOverheat += (float)pMainWpnOverheat.m_iOverheatUse * MatchJobAdv;
				}
				else
				{
					fMainWpnOverheat += (float)pMainWpnOverheat.m_iOverheatUse;
				}			
			}
			else
			{
				fMainWpnOverheat = 0.0f;
			}
		}

		bAttackDelay = false;

		// Fusion saber swing effect on the blade
		if ((pMainWpn != null) && (pMainWpn.m_iItemNumber == 722 || pMainWpn.m_iItemNumber == 723) && (avstatus != null))
		{
			bool bRedSaber = (pMainWpn.m_iItemNumber == 723);
			ActorSkinCombiner skin = avstatus.actorSkin;
			GameObject saber = (skin != null) ? skin.GetObject(ActorSkinCombiner.AttachName.Weapon) : null;

			// The effect is only spawned for a weapon object whose name contains the saber name
			// and whose blade has a local y scale above 0.1; 723 selects the red prefab and
			// animation.
			if (saber != null && saber.name.IndexOf("sword_fusionsaber") >= 0)
			{
				Transform blade = saber.transform.Find("FusionSaber_Model/Blade_Control");

				if (blade != null && blade.localScale.y > 0.1f)
				{
					// The hit point sits 67% of the blade's y scale along its up axis; the spawned
					// effect is then parented to the blade at zero offset.
					Vector3 hitpos = blade.position + blade.up * (blade.localScale.y * 0.67f);
					GameObject prefab = (GameObject)AssetLoader.LoadCustom(bRedSaber ? "FFRFusionSaber/Prefabs/FusionSaberRed_Hit.prefab" : "FFRFusionSaber/Prefabs/FusionSaber_Hit.prefab", typeof(GameObject), true, true);

					if (prefab != null)
					{
						GameObject hit = (GameObject)Instantiate(prefab, hitpos, Quaternion.identity);

						if (hit != null)
						{
							Transform hittr = hit.transform;
							hittr.parent = blade;
							hittr.localPosition = Vector3.zero;
							hittr.localRotation = Quaternion.identity;

							Animation anim = hit.animation;

							if (anim != null)
							{
								anim.Play(bRedSaber ? "FusionSaberRed_SwingBurst" : "FusionSaber_SwingBurst");
								// The instance is only destroyed after 0.58 s when it has an
								// Animation component.
								Destroy(hit, 0.58f);
							}
						}
					}
				}
			}
		}

		cnAvatarAnimation avanim = (cnAvatarAnimation)GetComponent(typeof(cnAvatarAnimation));
		cnPlayerCamera pcam = (cnPlayerCamera)Camera.main.GetComponent(typeof(cnPlayerCamera));

		if (pcam != null)
			pcam.SetForceAngle();

		// Rifle: the rocket goes from the avatar's position to a point attack-range ahead. Forward
		// is flattened (y zeroed) so pitch is ignored: a 90 degree yaw gives (1, 0, 0). No shot is
		// sent when IsShootable returns -1.
		if ((pMainWpn != null) && (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE))
		{
			if (hcontainer.IsShootable() == -1)
				return;

			sP_CL2FE_REQ_PC_ROCKET_STYLE_FIRE sendData = default(sP_CL2FE_REQ_PC_ROCKET_STYLE_FIRE);

			sendData.iSkillID = 0;

			Vector3 temppos = transform.position;
			CoordUtil.ClientToServer(ref sendData.iX, ref sendData.iY, ref sendData.iZ, ref temppos);

			Vector3 forward;
			forward = new Vector3(0.0f, 0.0f, 1.0f);
			Matrix4x4 quatMatrix = Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one);
			forward = quatMatrix.MultiplyVector(forward);
			forward.y = 0.0f;
			forward.Normalize();
			forward *= CoordUtil.Distance_SToC(avstatus.CurAttrib.iAttackRange);

			CoordUtil.ClientToServer(ref sendData.iToX, ref sendData.iToY, ref sendData.iToZ, ref forward);

			sendData.iToX += sendData.iX;
			sendData.iToY += sendData.iY;
			sendData.iToZ += sendData.iZ;

			int packetsize = Marshal.SizeOf(sendData);
			CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_ROCKET_STYLE_FIRE, sendData);

			avanim.AvatarAttack(bAttackDelay);
		}
		else if ((pMainWpn != null) && (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
		{
			// Grenade mode builds the same end point, but keeps the start coordinates in locals
			// because this packet does not send a start.
			if (hcontainer.IsShootable() == -1)
				return;

			sP_CL2FE_REQ_PC_GRENADE_STYLE_FIRE sendData = default(sP_CL2FE_REQ_PC_GRENADE_STYLE_FIRE);

			sendData.iSkillID = 0;

			Vector3 temppos = transform.position;
			int ix, iy, iz;
			ix = iy = iz = 0;
			CoordUtil.ClientToServer(ref ix, ref iy, ref iz, ref temppos);

			Vector3 forward;
			forward = new Vector3(0.0f, 0.0f, 1.0f);
			Matrix4x4 quatMatrix = Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one);
			forward = quatMatrix.MultiplyVector(forward);
			forward.y = 0.0f;
			forward.Normalize();
			forward *= CoordUtil.Distance_SToC(avstatus.CurAttrib.iAttackRange);

			CoordUtil.ClientToServer(ref sendData.iToX, ref sendData.iToY, ref sendData.iToZ, ref forward);

			sendData.iToX += ix;
			sendData.iToY += iy;
			sendData.iToZ += iz;



			int packetsize = Marshal.SizeOf(sendData);
			CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_GRENADE_STYLE_FIRE, sendData);

			avanim.AvatarAttack(bAttackDelay);
		}
		else
		{
			// Hit-scan: the attack packet is only sent when there are targets.
			if (pcnpcTargetList.iCount > 0)
			{
				bAttackDelay = true;
				fAttackHideTime = 0.6f;

				csSocketData packet = new csSocketData();

				if (bEnableAttackPC)
				{
					sP_CL2FE_REQ_PC_ATTACK_CHARs sendData = default(sP_CL2FE_REQ_PC_ATTACK_CHARs);
					sendData.iTargetCnt = pcnpcTargetList.iCount;
					// PvP layout: the header, then two ints per target (id, char type). Three
					// targets add 24 bytes, with ids at header + 8i and types at header + 8i + 4.
					packet.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * sendData.iTargetCnt * 2, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_CHARs);
					packet.SetStruct(sendData, 0);

					for (int i = 0; i < pcnpcTargetList.iCount; i++)
					{
						Transform target = pcnpcTargetList.SearchedList[i];
						MakeBullet(target);
						int id = ((Status)target.GetComponent(typeof(Status))).iID;
						packet.SetStruct(id, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * i * 2);

						if (target.GetComponent(typeof(NpcMoveController)) != null)
						{
							int type = (int)AtavismDefines.eCharType.CHAR_NPC;
							packet.SetStruct(type, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * (i * 2 + 1));
						}
						else
						{
							int type = (int)AtavismDefines.eCharType.CHAR_PC;
							packet.SetStruct(type, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * (i * 2 + 1));
						}
					}
				}
				else
				{
					sP_CL2FE_REQ_PC_ATTACK_NPCs sendData = default(sP_CL2FE_REQ_PC_ATTACK_NPCs);
					sendData.iNPCCnt = pcnpcTargetList.iCount;
					// NPC layout: the header plus one 4-byte id per target, so three targets add
					// 12 bytes. It also sets the 4 s mob lock that keeps users from being picked.
					packet.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs)) + 4 * sendData.iNPCCnt, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_NPCs);
					packet.SetStruct(sendData, 0);

					for (int i = 0; i < pcnpcTargetList.iCount; i++)
					{
						Transform target = pcnpcTargetList.SearchedList[i];
						MakeBullet(target);
						int id = ((Status)target.GetComponent(typeof(Status))).iID;
						packet.SetStruct(id, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs)) + 4 * i);
					}

					fMobAttackLockTime = Time.time + fMobAttackLockDuration;
				}

				CnEvent sendevent = new CnEvent(GameSystem.CONNECT_EVENT, GameSystem.CONNECT_EVENT_SEND_SOCKET);
				sendevent[0] = packet;
				CnEvent.SendEvent(sendevent);
			}
			else
			{
				MakeBullet(null);
			}

			// The animation plays even when no target was found; only the bullet effect is sent
			// then.
			avanim.AvatarAttack(bAttackDelay);
		}
	}
	
	/// <summary>
	/// The same attack paths as AttackTarget, without heat gain, the saber effect or the attack
	/// animation; used by UserSkillAttack.
	/// </summary>
	void AttackTargetUserSkill(SearchList pcnpcTargetList)
	{
		if (bChangeWpn == true)
			return;

		if (status.CheckSpecialState((int)AtavismDefines.eSpecialState.PACKETSPECIALSTATE_NOATTACK_ENABLE))
        {
            Logger.Log("status.CheckSpecialState ");
            return;
        }

		if (GameCondition.IsCallCoolTime(GameCondition.Time_Earth))
		{
            return;
		}

		bAttackDelay = false;

		cnPlayerCamera pcam = (cnPlayerCamera)Camera.main.GetComponent(typeof(cnPlayerCamera));

		if (pcam != null)
			pcam.SetForceAngle();

		if ((pMainWpn != null) && (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RIFLE))
		{
			if (hcontainer.IsShootable() == -1)
				return;

			sP_CL2FE_REQ_PC_ROCKET_STYLE_FIRE sendData = default(sP_CL2FE_REQ_PC_ROCKET_STYLE_FIRE);

			sendData.iSkillID = 0;

			Vector3 temppos = transform.position;
			CoordUtil.ClientToServer(ref sendData.iX, ref sendData.iY, ref sendData.iZ, ref temppos);

			Vector3 forward;
			forward = new Vector3(0.0f, 0.0f, 1.0f);
			Matrix4x4 quatMatrix = Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one);
			forward = quatMatrix.MultiplyVector(forward);
			forward.y = 0.0f;
			forward.Normalize();
			forward *= CoordUtil.Distance_SToC(avstatus.CurAttrib.iAttackRange);

			CoordUtil.ClientToServer(ref sendData.iToX, ref sendData.iToY, ref sendData.iToZ, ref forward);

			sendData.iToX += sendData.iX;
			sendData.iToY += sendData.iY;
			sendData.iToZ += sendData.iZ;

			int packetsize = Marshal.SizeOf(sendData);
			CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_ROCKET_STYLE_FIRE, sendData);
		}
		else if ((pMainWpn != null) && (pMainWpn.m_iTargetMode == (int)AtavismDefines.eModeWeapon.MODEWEAPON_RANGEMELEE))
		{
			if (hcontainer.IsShootable() == -1)
				return;

			sP_CL2FE_REQ_PC_GRENADE_STYLE_FIRE sendData = default(sP_CL2FE_REQ_PC_GRENADE_STYLE_FIRE);

			sendData.iSkillID = 0;

			Vector3 temppos = transform.position;
			int ix, iy, iz;
			ix = iy = iz = 0;
			CoordUtil.ClientToServer(ref ix, ref iy, ref iz, ref temppos);

			Vector3 forward;
			forward = new Vector3(0.0f, 0.0f, 1.0f);
			Matrix4x4 quatMatrix = Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one);
			forward = quatMatrix.MultiplyVector(forward);
			forward.y = 0.0f;
			forward.Normalize();
			forward *= CoordUtil.Distance_SToC(avstatus.CurAttrib.iAttackRange);

			CoordUtil.ClientToServer(ref sendData.iToX, ref sendData.iToY, ref sendData.iToZ, ref forward);

			sendData.iToX += ix;
			sendData.iToY += iy;
			sendData.iToZ += iz;

			int packetsize = Marshal.SizeOf(sendData);
			CnEvent.SendPacket(packetsize, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_GRENADE_STYLE_FIRE, sendData);
		}
		else
		{
			// Hit-scan: the attack packet is only sent when there are targets.
			if (pcnpcTargetList.iCount > 0)
			{
				bAttackDelay = true;
				fAttackHideTime = 0.6f;

				csSocketData packet = new csSocketData();

				if (bEnableAttackPC)
				{
					sP_CL2FE_REQ_PC_ATTACK_CHARs sendData = default(sP_CL2FE_REQ_PC_ATTACK_CHARs);
					sendData.iTargetCnt = pcnpcTargetList.iCount;
					packet.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * sendData.iTargetCnt * 2, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_CHARs);
					packet.SetStruct(sendData, 0);

					for (int i = 0; i < pcnpcTargetList.iCount; i++)
					{
						Transform target = pcnpcTargetList.SearchedList[i];
						MakeBullet(target);
						int id = ((Status)target.GetComponent(typeof(Status))).iID;
						packet.SetStruct(id, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * i * 2);

						if (target.GetComponent(typeof(NpcMoveController)) != null)
						{
							int type = (int)AtavismDefines.eCharType.CHAR_NPC;
							packet.SetStruct(type, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * (i * 2 + 1));
						}
						else
						{
							int type = (int)AtavismDefines.eCharType.CHAR_PC;
                            Logger.Log(type);
							packet.SetStruct(type, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_CHARs)) + 4 * (i * 2 + 1));
						}
					}
				}
				else
				{
					sP_CL2FE_REQ_PC_ATTACK_NPCs sendData = default(sP_CL2FE_REQ_PC_ATTACK_NPCs);
					sendData.iNPCCnt = pcnpcTargetList.iCount;
					packet.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs)) + 4 * sendData.iNPCCnt, (int)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_NPCs);
					packet.SetStruct(sendData, 0);

					for (int i = 0; i < pcnpcTargetList.iCount; i++)
					{
						Transform target = pcnpcTargetList.SearchedList[i];
						MakeBullet(target);
						int id = ((Status)target.GetComponent(typeof(Status))).iID;
						packet.SetStruct(id, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ATTACK_NPCs)) + 4 * i);
					}

					fMobAttackLockTime = Time.time + fMobAttackLockDuration;
				}

				CnEvent sendevent = new CnEvent(GameSystem.CONNECT_EVENT, GameSystem.CONNECT_EVENT_SEND_SOCKET);
				sendevent[0] = packet;
				CnEvent.SendEvent(sendevent);
			}
			else
			{
				// No target: only the bullet effect, no packet.
				MakeBullet(null);
			}
		}
	}



	// Fires the weapon's bullet effect at the target, or straight ahead when there is none.
	void MakeBullet(Transform pTarget)
	{
		int effect = (int)AtavismDefines.ItemEffect.VISUAL_BULLET;

		// The battery effect replaces the base effect when the weapon battery is above zero and
		// the weapon has a second effect.
		if (pMainWpn != null)
		{
			effect = pMainWpn.m_iEffect1;

			if ((ownstatus.iBatteryWpn > 0) && (pMainWpn.m_iEffect2 != (int)AtavismDefines.ItemEffect.VISUAL_NONE))
				effect = pMainWpn.m_iEffect2;
		}

		if (pTarget)
		{
			AvatarUtil.MakeBullet(transform, pTarget, effect, 0);
			return;
		}

		// With no target the bullet flies along the full facing, pitch included, for attack range,
		// then 1 unit up.
		Vector3 forward;
		forward = new Vector3(0.0f, 0.0f, 1.0f);
		Matrix4x4 quatMatrix = Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one);
		forward = quatMatrix.MultiplyVector(forward);
		forward.Normalize();
		forward *= CoordUtil.Distance_SToC(avstatus.CurAttrib.iAttackRange);

		forward.y += 1.0f;
		AvatarUtil.MakeBullet(transform, transform.position + forward, effect, 0);
	}

	/// <summary>
	/// Rebuilds targetList for the active nano and marks up to m_iTargetNumber entries with the
	/// skill icon. It only runs for an instant-effect skill with delayed drain and stamina left,
	/// and it sends nothing.
	/// </summary>
	void SearchNanoSkillTarget()
	{
		if (avstatus.iCurActiveNanoSlot < 0)
			return;

		int skillId = ownstatus.aNanoBank[ownstatus.iNanoSlot[avstatus.iCurActiveNanoSlot]].iSkillID;

		if (skillId <= 0)
			return;

		SkillElement ele = (SkillElement)TableContainer.GetTableData(TableData.TABLE_TYPE.NANO_TABLE, 0, skillId);

		if (ownstatus.aNanoBank[ownstatus.iNanoSlot[avstatus.iCurActiveNanoSlot]].iStamina > 0 && ele.m_iBatteryDrainType == (int)AtavismDefines.eSkillDrainType.SKILL_DRAIN_DELAYED)
		{
			targetList.Clear();

			if (ele.m_iEffectType == (int)AtavismDefines.eSkillEffectType.SKILLEFFECT_TYPE_INSTANT)
			{
				bool bFallback = false;

				// In PvP, a mob-type skill takes the panel target directly when it is a PvP type,
				// skipping the effect-target rules.
				if (bEnableAttackPC && ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB && mobinfo.InfoAvatar != null)
				{
					Status st = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

					if (st != null && st.iType == (int)AtavismDefines.eType.TYPE_PVP)
					{
						targetList.Add(mobinfo.InfoAvatar);
						bFallback = true;
					}
				}

				if (!bFallback)
				{
					switch (ele.m_iEffectTarget)
					{
						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_TARGET_ONE:
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									// A team value above the player team marks a hostile; the
									// table range is converted to client units before comparing.
									if (targetstatus.fDistance <= CoordUtil.Distance_SToC(ele.m_iEffectRange) && targetstatus.iTeam > (int)AtavismDefines.eTeam.TEAM_PLAYER)
										targetList.Add(mobinfo.InfoAvatar);
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									if (targetstatus.fDistance <= CoordUtil.Distance_SToC(ele.m_iEffectRange) && targetstatus.iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
										targetList.Add(mobinfo.InfoAvatar);
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_NONE)
							{
								Logger.Log("Error!! Not valid skill target type");
							}
							break;

						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_TARGET_CONE_MOB:
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
							{
								if (mobinfo.InfoAvatar != null && ((Status)mobinfo.InfoAvatar.GetComponent(typeof(Status))).iTeam > (int)AtavismDefines.eTeam.TEAM_PLAYER)
								{
									// The cone result is kept only when the panel target lies
									// inside the cone; otherwise the list is emptied and nothing
									// is marked.
									pNpcContainer.GetSkillConeList(targetList, ele.m_iEffectAngle, CoordUtil.Distance_SToC(ele.m_iEffectRange), transform);

									if (targetList.IsMember(mobinfo.InfoAvatar))
										targetList.Insert(mobinfo.InfoAvatar);
									else
										targetList.Clear();
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
							{
								if (mobinfo.InfoAvatar != null && status.iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
								{
									pUserContainer.GetSkillConeList(targetList, ele.m_iEffectAngle, CoordUtil.Distance_SToC(ele.m_iEffectRange), transform);

									if (targetList.IsMember(mobinfo.InfoAvatar))
										targetList.Insert(mobinfo.InfoAvatar);
									else
										targetList.Clear();
								}
							}
							break;


						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_AROUND_OWNER:
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
								pNpcContainer.GetNearListMobTeam(targetList, transform.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
								pUserContainer.GetNearListAnyTeam(targetList, transform.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
							break;

						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_AROUND_TARGET:
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
							{
								if (mobinfo.InfoAvatar != null && ((Status)mobinfo.InfoAvatar.GetComponent(typeof(Status))).iTeam > (int)AtavismDefines.eTeam.TEAM_PLAYER)
								{
									pNpcContainer.GetNearListMobTeam(targetList, mobinfo.InfoAvatar.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
									targetList.Insert(mobinfo.InfoAvatar);
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
							{
								if (mobinfo.InfoAvatar != null && status.iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
								{
									pUserContainer.GetNearListAnyTeam(targetList, mobinfo.InfoAvatar.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
									targetList.Insert(mobinfo.InfoAvatar);
								}
							}
							break;
					}
				}

				int targetCnt = targetList.iCount;

				// Example: 5 candidates with m_iTargetNumber 3 marks the first 3.
				if (targetCnt > ele.m_iTargetNumber)
					targetCnt = ele.m_iTargetNumber;

				for (int i = 0; i < targetCnt; i++)
					((PrintName)targetList.SearchedList[i].GetComponent(typeof(PrintName))).SetSkillIcon(true);
			}
			else
			{
				Logger.Log("Something wrong!! Nano skill is not a type of Target.");
			}
		}
	}
	
	
	/// <summary>
	/// Uses the active nano skill. It picks targets with the same rules as SearchNanoSkillTarget,
	/// plus self-targeted skills, and fills iArg1 with the primary id. The request is sent only
	/// when the list is non-empty and the slot's cooldown is not called; then shared cooldowns
	/// start and the skill animation plays.
	/// </summary>
	void NanoSkillUse()
	{
		if (avstatus.iCurActiveNanoSlot < 0)
			return;

		int skillId = ownstatus.aNanoBank[ownstatus.iNanoSlot[avstatus.iCurActiveNanoSlot]].iSkillID;

		if (skillId > 0)
		{
			SkillElement ele = (SkillElement)TableContainer.GetTableData(TableData.TABLE_TYPE.NANO_TABLE, 0, skillId);

			if (ele != null && ownstatus.aNanoBank[ownstatus.iNanoSlot[avstatus.iCurActiveNanoSlot]].iStamina > 0 && ele.m_iBatteryDrainType == (int)AtavismDefines.eSkillDrainType.SKILL_DRAIN_DELAYED)
			{
				CnEvent eventobj = new CnEvent(GameSystem.CONNECT_EVENT, GameSystem.CONNECT_EVENT_SEND_SOCKET);

				sP_CL2FE_REQ_NANO_SKILL_USE sendData = default(sP_CL2FE_REQ_NANO_SKILL_USE);
				csSocketData socketData = new csSocketData();
				sendData.iTargetCnt = 0;
				sendData.iBulletID = (int)AtavismDefines.NanoEffect.Nano_None;
				sendData.iArg1 = 0;

				targetList.Clear();

				if (ele.m_iEffectType == (int)AtavismDefines.eSkillEffectType.SKILLEFFECT_TYPE_INSTANT)
				{
					bool bFallback = false;

					if (bEnableAttackPC && ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB && mobinfo.InfoAvatar != null)
					{
						Status st = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

						if (st != null && st.iType == (int)AtavismDefines.eType.TYPE_PVP)
						{
							sendData.iArg1 = st.iID;
							targetList.Add(mobinfo.InfoAvatar);
							bFallback = true;
						}
					}

					if (!bFallback)
					{
						switch (ele.m_iEffectTarget)
						{
							case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_TARGET_ONE:
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									if (targetstatus.fDistance <= CoordUtil.Distance_SToC(ele.m_iEffectRange) && targetstatus.iTeam > (int)AtavismDefines.eTeam.TEAM_PLAYER)
									{
										sendData.iArg1 = targetstatus.iID;
										targetList.Add(mobinfo.InfoAvatar);
									}
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									if (targetstatus.fDistance <= CoordUtil.Distance_SToC(ele.m_iEffectRange) && targetstatus.iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
									{
										sendData.iArg1 = targetstatus.iID;
										targetList.Add(mobinfo.InfoAvatar);
									}
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_NONE)
							{
								Logger.Log("Error!! Not valid skill target type");
							}
							break;

						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_TARGET_ME:
							if (ele.m_iSkillType == (int)AtavismDefines.eSkillSpecialTYPE.SKILL_SPECIAL_TYPE_MOVEBOOST)
							{
								cnAvatarThirdPersonMove move = (cnAvatarThirdPersonMove)GetComponent(typeof(cnAvatarThirdPersonMove));

								// Jump boost needs the slot off cooldown and JumpFlag. The height
								// is the base jump plus value A, indexed by the slot's buff value
								// when its condition bit (1 << (SN1 + slot)) is set, else index 0.
								if (!GameCondition.IsCoolTime(GameCondition.Time_Nano1 + avstatus.iCurActiveNanoSlot) && move.JumpFlag)
								{
									sendData.iArg1 = status.iID;
									targetList.Add(transform);

									if ((status.iSkillconditionBitFlag & (1 << ((int)AtavismDefines.eSkillCondition.SKILLCONDITION_SN1 + avstatus.iCurActiveNanoSlot))) > 0)
									{
										int nJ = status.arrSkillTimeBuff[(int)AtavismDefines.eSkillCondition.SKILLCONDITION_SN1 + avstatus.iCurActiveNanoSlot].Buff.iValue;

										move.Jump(CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight) + CoordUtil.Distance_SToC(ele.m_iValueA[nJ]));
									}
									else
									{
										move.Jump(CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight) + CoordUtil.Distance_SToC(ele.m_iValueA[0]));
									}
								}
							}
							else if (ele.m_iSkillType == 27 || ele.m_iSkillType == 28)
							{
								// Skill types 27 and 28 need an instance map and a nonzero iRXCom,
								// and switch off the mover's packet sending; otherwise message box
								// 217 or 218 explains which condition failed.
								if (ownstatus.bInsMap && ownstatus.iRXCom != 0 && !GameCondition.IsCoolTime(GameCondition.Time_Nano1 + avstatus.iCurActiveNanoSlot))
								{
									sendData.iArg1 = status.iID;
									targetList.Add(transform);
									((cnAvatarThirdPersonMove)GetComponent(typeof(cnAvatarThirdPersonMove))).bEnableSendPacket = false;
								}
								else if (!GameCondition.IsCoolTime(GameCondition.Time_Nano1 + avstatus.iCurActiveNanoSlot))
								{
									if (!ownstatus.bInsMap)
										cnSystemMessageManager.SendSystemMessageBox(gameObject, 217);
									else if (ownstatus.iRXCom == 0)
										cnSystemMessageManager.SendSystemMessageBox(gameObject, 218);
								}
							}
							else
							{
								sendData.iArg1 = status.iID;
								targetList.Add(transform);
							}
							break;

						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_TARGET_CONE_MOB:
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									if (targetstatus.iTeam > (int)AtavismDefines.eTeam.TEAM_PLAYER)
									{
										pNpcContainer.GetSkillConeList(targetList, ele.m_iEffectAngle, CoordUtil.Distance_SToC(ele.m_iEffectRange), transform);

										if (targetList.IsMember(mobinfo.InfoAvatar))
										{
											sendData.iArg1 = targetstatus.iID;
											targetList.Insert(mobinfo.InfoAvatar);
										}
										else
										{
											targetList.Clear();
										}
									}
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									if (status.iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
									{
										pUserContainer.GetSkillConeList(targetList, ele.m_iEffectAngle, CoordUtil.Distance_SToC(ele.m_iEffectRange), transform);

										if (targetList.IsMember(mobinfo.InfoAvatar))
										{
											sendData.iArg1 = targetstatus.iID;
											targetList.Insert(mobinfo.InfoAvatar);
										}
										else
										{
											targetList.Clear();
										}
									}
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_NONE)
							{
								Logger.Log("Error!! not a valid skill target type");
							}
							break;


						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_TARGET_ALL:
							Logger.Log("Something wrong!!! Not a valid skill target type!!!");
							break;


						// Around the owner, the PC mode puts the avatar itself first, then
						// everyone near it.
						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_AROUND_OWNER:
							sendData.iArg1 = status.iID;
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
								pNpcContainer.GetNearListMobTeam(targetList, transform.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
							{
								targetList.Add(transform);
								pUserContainer.GetNearListAnyTeam(targetList, transform.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_NONE)
								targetList.Add(transform);
							break;

						case (int)AtavismDefines.eSkillEffectTarget.SKILLTARGET_AROUND_TARGET:
							if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_MOB)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									if (targetstatus.iTeam > (int)AtavismDefines.eTeam.TEAM_PLAYER)
									{
										pNpcContainer.GetNearListMobTeam(targetList, mobinfo.InfoAvatar.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
										targetList.Insert(mobinfo.InfoAvatar);
										sendData.iArg1 = targetstatus.iID;
									}
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_PC)
							{
								if (mobinfo.InfoAvatar != null)
								{
									Status targetstatus = (Status)mobinfo.InfoAvatar.GetComponent(typeof(Status));

									if (status.iTeam == (int)AtavismDefines.eTeam.TEAM_PLAYER)
									{
										pUserContainer.GetNearListAnyTeam(targetList, mobinfo.InfoAvatar.position, CoordUtil.Distance_SToC(ele.m_iEffectArea));
										targetList.Insert(mobinfo.InfoAvatar);
										sendData.iArg1 = targetstatus.iID;
									}
								}
							}
							else if (ele.m_iTargetType == (int)AtavismDefines.eSkillTargetType.SKILLTARGET_TYPE_NONE)
							{
								Logger.Log("Error!! Not a valid skill target type");
							}
							break;
						}
					}

					if (targetList.iCount > 0)
					{
						// Example: 5 targets with m_iTargetNumber 3 gives iTargetCnt 3, a packet
						// of header + 12 bytes, and the first 3 ids.
						if (targetList.iCount > ele.m_iTargetNumber)
							sendData.iTargetCnt = ele.m_iTargetNumber;
						else
							sendData.iTargetCnt = targetList.iCount;

						socketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE)) + 4 * sendData.iTargetCnt, (int)PACKETDEF.PacketType.CL2FE_REQ_NANO_SKILL_USE);
						socketData.SetStruct(sendData, 0);

						for (int i = 0; i < sendData.iTargetCnt; i++)
						{
							Status targetstatus = (Status)targetList.SearchedList[i].GetComponent(typeof(Status));
							socketData.SetStruct(targetstatus.iID, Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE)) + 4 * i);
						}

						if (!GameCondition.IsCallCoolTime(GameCondition.Time_Nano1 + avstatus.iCurActiveNanoSlot))
						{
							CoolTimeCheck(ele.m_iCoolType);
							eventobj[0] = socketData;
							CnEvent.SendEvent(eventobj);

							NanoContainer nano = (NanoContainer)GetComponent(typeof(NanoContainer));
							nano.SkillAnimation();
						}
					}
				}
				else
				{
					Logger.Log("Something wrong!! Nano skill is not a type of Target.");
				}
			}
		}
	}

	/// <summary>
	/// Starts the cooldown of the other nano slots among the first three that hold a nano (index
	/// above 0) and whose skill shares the nonzero cool type; cool type 0 shares with nothing.
	/// </summary>
	void CoolTimeCheck(int iCoolType)
	{
		for (int i = 0; i < 3; i++)
		{
			if (i != avstatus.iCurActiveNanoSlot && ownstatus.iNanoSlot[i] > 0)
			{
				int skillid = ownstatus.aNanoBank[ownstatus.iNanoSlot[i]].iSkillID;

				SkillElement skilldata = (SkillElement)TableContainer.GetTableData(TableData.TABLE_TYPE.NANO_TABLE, 0, skillid);

				if ((iCoolType != 0) && (skilldata.m_iCoolType == iCoolType))
				{
					GameCondition.SetUpdateCoolTime(GameCondition.Time_Nano1 + i);
				}
			}
		}
	}

	/// <summary>
	/// Captures the base _Color of every renderer material on the weapon object (Objcontain[3]) in
	/// walk order; the tint loops and ClearColor read the list back in the same order.
	/// </summary>
	public void ChangeWpn()
	{
		ColorList.Clear();
		ActorSkinCombiner cmb = (ActorSkinCombiner)pModel.GetComponent(typeof(ActorSkinCombiner));
		if (cmb.Objcontain[3] != null)
		{
			Component[] children = cmb.Objcontain[3].GetComponentsInChildren(typeof(Renderer));

			foreach (Renderer r in children)
			{
				if (r.material.HasProperty("_Color"))
				{
					Color col = r.material.GetColor("_Color");
					ColorList.Add(col);
				}

				Material[] mat = r.sharedMaterials;
				int n = mat.Length;

				for (int i = 0; i < n; i++)
				{
					Material mtr = mat[i];

					if (mtr.HasProperty("_Color"))
					{
						Color col = mtr.GetColor("_Color");
						ColorList.Add(col);
					}
				}
			}
		}
	}

	/// <summary>
	/// Puts the captured colors back in the same walk order, then empties the list so the next tint
	/// pass captures again. With no captured colors it only clears.
	/// </summary>
	public void ClearColor()
	{
		int cnt = 0;
		ActorSkinCombiner cmb = (ActorSkinCombiner)pModel.GetComponent(typeof(ActorSkinCombiner));

		if (cmb.Objcontain[3] != null && ColorList != null && ColorList.Count > 0 )
		{
			Component[] children = cmb.Objcontain[3].GetComponentsInChildren(typeof(Renderer));		

			foreach (Renderer r in children)
			{
				if (r.material.HasProperty("_Color"))
				{
					Color col = (Color)ColorList[cnt++];
					r.material.SetColor("_Color", col);
				}

				Material[] mat = r.sharedMaterials;
				int n = mat.Length;

				for (int i = 0; i < n; i++)
				{
					Material mtr = mat[i];

					if (mtr.HasProperty("_Color"))
					{
						Color col = (Color)ColorList[cnt++];
						mtr.SetColor("_Color", col);
					}
				}
			}
		}

		ColorList.Clear();
	}

	/// <summary>
	/// Applies the overheat tint, using the same fraction and blink as Update, then multiplies it
	/// by scol. The first branch keeps the alpha of the material's current color.
	/// </summary>
	public void CheckHit(Color scol )
	{
		if (localized.WpnOverheat == eWpnOverheat.On)
		if (pMainWpnOverheat != null)
		{
			float overheat = ((float)pMainWpnOverheat.m_iOverheatMax - fMainWpnOverheat) / (float)pMainWpnOverheat.m_iOverheatMax;

			if (overheat < 0.0f)
				overheat = 0.0f;

			int cnt = 0;

			// over heat issue : 50% over keep
			if ((overheat < 0.5f) && (((int)((Time.time * 1000) % iOverHitLoop)) < iOverHitLoop / 2))
				overheat = 0.5f;

			ActorSkinCombiner cmb = (ActorSkinCombiner)pModel.GetComponent(typeof(ActorSkinCombiner));

			if (cmb.Objcontain[3] != null && ColorList.Count>0)
			{
				Component[] children = cmb.Objcontain[3].GetComponentsInChildren(typeof(Renderer));

				foreach (Renderer r in children)
				{
					if (r.material.HasProperty("_Color"))
					{
						Color colorbase = (Color)ColorList[cnt++];
						Color col = r.material.GetColor("_Color");
						Color cOver = col;

						cOver.g = colorbase.g * overheat;
						cOver.b = colorbase.b * overheat;
						cOver.r = Mathf.Min((colorbase.r + colorbase.r * (1.0f - overheat)), 1.0f);

						Color cCol = cOver * scol;
						r.material.SetColor("_Color", cCol);
					}

					Material[] mat = r.sharedMaterials;
					int n = mat.Length;

					for (int i = 0; i < n; i++)
					{
						Material mtr = mat[i];

						if (mtr.HasProperty("_Color"))
						{
							Color colorbase = (Color)ColorList[cnt++];
							Color col = colorbase;

							col.g = colorbase.g * overheat;
							col.b = colorbase.b * overheat;
							col.r = Mathf.Min((colorbase.r + colorbase.r * (1.0f - overheat)), 1.0f);

							Color c1 = col * scol;

							r.material.SetColor("_Color", c1);
						}
					}
				}
			}
		}		
	}

	/// <summary>
	/// Per-frame picks: Update resets them, the targeting code fills them, UpdateTargetUI sets the
	/// talk flags, and the input branches read them in the same frame.
	/// </summary>
	bool bNpcTalkEnable;
	bool bUserTalkEnable;
	Transform npc;
	Transform user;
	/// <summary>
	/// Attack targets built by Update or UserSkillAttack and passed to the attack methods; cleared
	/// before each rebuild.
	/// </summary>
	SearchList pcnpcTarget = new SearchList();
	bool bCheckAttackTarget = true;

	/// <summary>
	/// Nano skill targets shared by SearchNanoSkillTarget and NanoSkillUse; each clears it before
	/// filling.
	/// </summary>
	SearchList targetList = new SearchList();
	
	
}
