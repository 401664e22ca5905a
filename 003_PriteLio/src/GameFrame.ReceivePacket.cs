/*
 * Decodes each server packet that reaches the game frame and turns it into local state changes,
 * broadcast events, outgoing replies or a hand-off to the current game mode. ReceivePacket first
 * offers the event to ProvidenceClient, then reads the csSocketData from slot 0, counts it and
 * switches on its packet type. Fixed records are read with GetStructT at byte offsets, and
 * variable-length lists are read as a header followed by back-to-back records whose offsets come
 * from Marshal.SizeOf. Many cases broadcast a CnEvent carrying the decoded struct or the raw
 * socket data, and many also call ReceivePacketToMode so the active mode sees the packet after the
 * shared handling. The cases share the local player's status objects, the PVP generation counter,
 * the ring race flags, and the readiness and pending-warp flags.
 */
using System;
using System.Runtime.InteropServices;
using Helpers;
using UnityEngine;

public partial class GameFrame : MonoBehaviour
{
	/// <summary>
	/// This is the central dispatcher for server packets. It decodes the socket data in slot 0 of
	/// the event and handles each packet type. Anything not handled here is passed to the current
	/// game mode.
	/// </summary>
	private void ReceivePacket(CnEvent myEvent)
	{
		// ProvidenceClient gets the first look at the packet. If it returns true, the packet is
		// treated as fully handled and nothing below runs.
		if (ProvidenceClient.Receive(myEvent))
		{
			return;
		}
		// The null check comes after ProvidenceClient.Receive, so that call also receives a null
		// event and has to return before anything below runs.
		if (myEvent == null)
		{
			return;
		}
		// Slot 0 must hold either a csSocketData or null. The direct cast throws
		// InvalidCastException for any other type, and that exception is not caught here.
		csSocketData csSocketData = (csSocketData)myEvent[0];
		// A null packet payload is dropped without counting it.
		if (csSocketData == null)
		{
			return;
		}
		// dbgPktTotal counts every non-null packet that reaches the switch, whether it is handled
		// here, forwarded or passed to the mode.
		GameFrame.dbgPktTotal++;
		// Packet types are compared as unsigned values. The default label sits partway down the
		// switch, but C# still uses it only for types that match no other case label, so the order
		// of cases does not affect dispatch.
		switch (csSocketData.GetPacketType())
		{
		case 822083585U:
		{
			// Only iErrorCode is read from the failure struct, and only for the log line. The
			// player is then shown system message 152 with the EndGame callback name.
			sP_FE2CL_REP_PC_ENTER_FAIL structT = csSocketData.GetStructT<sP_FE2CL_REP_PC_ENTER_FAIL>(0);
			Debug.Log("PC Enter fail (error code : " + structT.iErrorCode.ToString() + ")");
			cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 152, "EndGame", string.Empty);
			break;
		}
		case 822083586U:
		{
			Logger.Log(" check pcenter succ");
			sP_FE2CL_REP_PC_ENTER_SUCC structT2 = csSocketData.GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);
			// The cached values are set from the whole success struct first. The quest flags and
			// running quests that follow are taken from the same PCLoadData2CL block.
			this.SetCachedValuesUponEnter(structT2);
			cnMissionManager.Instance().SetQuestFlags(structT2.PCLoadData2CL.aQuestFlag);
			cnMissionManager.Instance().SetRunningQuests(structT2.PCLoadData2CL.aRunningQuest);
			// The session key is derived from the server time on entry, the character ID plus one
			// and the fusion matter plus one, so the same character entering at a different server
			// time gets a different key. The plus-one offsets keep a zero ID or zero fusion matter
			// from feeding a zero into the key.
			csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(structT2.uiSvrTime, structT2.iID + 1, structT2.PCLoadData2CL.iFusionMatter + 1);
			// Both readiness flags are lowered on entry. Later in this switch bDongReadySucc is
			// raised again by the 822083833 handler and by a failed NPC warp.
			this.bDongReady = false;
			bDongReadySucc = false;
			// The mode receives the enter packet after the session key and readiness flags are
			// set, but before the buddy manager is initialised and the timing fields are recorded.
			this.ReceivePacketToMode(myEvent);
			// The buddy manager is fetched from GlobalManager slot 14. The buddy cooldown reset
			// and the channel warp cases below use the same lookup.
			cnBuddySystemManager cnBuddySystemManager = GlobalManager.GetManager(14).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;
			cnBuddySystemManager.InitList();
			// The buddy warp cooldown is kept in whole seconds. uiSvrTime is divided by 1000
			// before the subtraction, so the server time is taken to be in milliseconds. For
			// example, iBuddyWarpTime 5000 and uiSvrTime 4990000 give 10 seconds left.
			cnBuddySystemManager.m_iBuddyWarpCooltime = structT2.PCLoadData2CL.iBuddyWarpTime - (int)(structT2.uiSvrTime / 1000UL);
			// A warp time already in the past would give a negative cooldown, so it is clamped to
			// zero.
			if (cnBuddySystemManager.m_iBuddyWarpCooltime < 0)
			{
				cnBuddySystemManager.m_iBuddyWarpCooltime = 0;
			}
			// This records the real-time reference the cooldown counts down from.
			// Time.realtimeSinceStartup keeps running while the game is paused or time is scaled.
			cnBuddySystemManager.fCooltimeChk = Time.realtimeSinceStartup;
			AssetLoader.bFullScreen = true;
			// Clearing bTimeOut on entry means a later exit packet with code 1 ends the game
			// through EndGame, unless exit type 10001 is pending.
			this.bTimeOut = false;
			// enterTime keeps the server time from the packet, and localTime keeps DateTime.Now in
			// ticks (100-nanosecond units) taken at almost the same moment. This pairs a server
			// reading with a local clock reading. fTime stores Time.time for the same instant.
			enterTime = structT2.uiSvrTime;
			DateTime now = DateTime.Now;
			localTime = now.Ticks;
			this.fTime = Time.time;
			// Events (11, 17) and (11, 6) are sent only after all the timing fields are set, so
			// their listeners run after enterTime, localTime and fTime hold the new values.
			CnEvent.SendEvent(new CnEvent(11, 17));
			CnEvent.SendEvent(new CnEvent(11, 6));
			// The two GUIs are shown with true as the last step of a successful enter.
			GuiHelper.ShowGUI(GuiHelper.GetGUI<PriteLio.ServerInfoGui.ServerInfoGui>(), true);
			GuiHelper.ShowGUI(GuiHelper.GetGUI<PriteLio.ActivitiesGui.ActivitiesGui>(), true);
			break;
		}
		case 822083587U:
		{
			sP_FE2CL_PC_NEW structT3 = csSocketData.GetStructT<sP_FE2CL_PC_NEW>(0);
			UserContainer.AddPlayer(structT3.PCAppearanceData);
			sPCAppearanceData pcappearanceData = structT3.PCAppearanceData;
			// AddPlayer runs before the lookup, so SearchPlayer normally finds the new avatar. If
			// it does not, the vehicle, enchant and speed updates below are all skipped.
			Transform transform = UserContainer.SearchPlayer(pcappearanceData.iID);
			if (transform)
			{
				// transform has already passed the implicit bool check, so the conditional null
				// guards in these two lines always take the GetComponent branch.
				cnAvatarAnimation cnAvatarAnimation = (cnAvatarAnimation)((transform != null) ? transform.GetComponent(typeof(cnAvatarAnimation)) : null);
				cnAvatarStatus cnAvatarStatus = (cnAvatarStatus)((transform != null) ? transform.GetComponent(typeof(cnAvatarStatus)) : null);
				// State 8 means mounted: the backpack is hidden and the vehicle from equip slot 8
				// is loaded. States 0 to 3 unmount. Any other state leaves the vehicle as it is.
				if (pcappearanceData.iPCState == 8)
				{
					cnAvatarStatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, false);
					// The vehicle item ID from equip slot 8 selects a row of table 26. That row's
					// m_iEquipType becomes the avatar's iVehicle before the move-force reset and
					// the load coroutine.
					ItemElement itemElement = (ItemElement)TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]);
					cnAvatarAnimation.iVehicle = itemElement.m_iEquipType;
					// AvatarMoveForce(0) is called in both the mount and unmount branches, each
					// time after iVehicle has been updated.
					cnAvatarAnimation.AvatarMoveForce(0);
					Debug.Log("Vehicle StartCoroutine" + pcappearanceData.iID.ToString());
					// The vehicle model is loaded asynchronously by a LoadVehicle coroutine
					// started on this GameFrame, with the avatar Transform as its argument.
					base.StartCoroutine(this.LoadVehicle(transform));
				}
				else if (pcappearanceData.iPCState == 3 || pcappearanceData.iPCState == 1 || pcappearanceData.iPCState == 2 || pcappearanceData.iPCState == 0)
				{
					// Unmounting shows the backpack again and sets iVehicle to 0 before any
					// vehicle object is faded out or a load is stopped.
					cnAvatarStatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, true);
					cnAvatarAnimation.iVehicle = 0;
					cnAvatarAnimation.AvatarMoveForce(0);
					if (cnAvatarStatus.VehicleObj)
					{
						Debug.Log("Vehicle Destroy");
						GameObject vehicleObj = cnAvatarStatus.VehicleObj;
						cnAvatarStatus.VehicleObj = null;
						// The reference is cleared before the fade starts, so a later state change
						// cannot fade the same object twice.
						base.StartCoroutine(this.FadeOutVehicle(vehicleObj, 0.3f, cnAvatarStatus.iVehicleType));
					}
					else
					{
						Debug.Log("Vehicle StopCoroutine");
						// With no vehicle object yet, a load still in progress is stopped by name
						// instead.
						base.StopCoroutine("LoadVehicle");
					}
				}
				// Enchant levels and vehicle speed are refreshed for every PC state, including
				// states that neither mount nor unmount. They are applied after the vehicle
				// handling.
				cnAvatarStatus.UpdateEnchantLevels(pcappearanceData.aiEnchantLevels);
				((Status)transform.GetComponent(typeof(Status))).UpdateVehicleSpd();
			}
			break;
		}
		// This packet type, like several others in the switch that only break, is consumed without
		// any action, so it neither changes state nor reaches the current mode.
		case 822083588U:
			break;
		case 822083589U:
		{
			sP_FE2CL_REP_PC_EXIT_SUCC structT4 = csSocketData.GetStructT<sP_FE2CL_REP_PC_EXIT_SUCC>(0);
			// bConnetOut is set before the exit code is examined, so it is raised for every exit
			// code, including ones that have no branch below.
			csSocketManager.bConnetOut = true;
			// Exit code 1 is the normal exit. It ends the game unless a timeout already did, or it
			// marks the exit as handled if exit type 10001 was pending. The other known codes show
			// a message and end the game.
			uint num = (uint)structT4.iExitCode;
			// Codes 0, 2 to 6 and 99 map to message boxes 121, 123 to 127 and 128, all with the
			// EndGame callback. For example, exit code 4 shows message 125. Any other code only
			// sets bConnetOut.
			if (num != 0U)
			{
				if (num != 1U)
				{
					if (num != 2U)
					{
						if (num != 3U)
						{
							if (num != 4U)
							{
								if (num != 5U)
								{
									if (num != 6U)
									{
										if (num == 99U)
										{
											cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 128, "EndGame", string.Empty);
										}
									}
									else
									{
										cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 127, "EndGame", string.Empty);
									}
								}
								else
								{
									cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 126, "EndGame", string.Empty);
								}
							}
							else
							{
								cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 125, "EndGame", string.Empty);
							}
						}
						else
						{
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 124, "EndGame", string.Empty);
						}
					}
					else
					{
						cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 123, "EndGame", string.Empty);
					}
				}
				else if (this.iExitType == 10001)
				{
					// A pending exit type 10001 becomes 11000 instead of ending the game here.
					// What happens next is left to the code that reads iExitType.
					this.iExitType = 11000;
				}
				else if (!this.bTimeOut)
				{
					this.EndGame();
				}
			}
			else
			{
				cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 121, "EndGame", string.Empty);
			}
			break;
		}
		case 822083590U:
		{
			sP_FE2CL_PC_EXIT structT5 = csSocketData.GetStructT<sP_FE2CL_PC_EXIT>(0);
			// A leaving player goes through DelayDeletePlayer, the same deferred removal that the
			// around-delete list below uses.
			UserContainer.DelayDeletePlayer(structT5.iID);
			break;
		}
		case 822083591U:
		{
			sP_FE2CL_PC_AROUND structT6 = csSocketData.GetStructT<sP_FE2CL_PC_AROUND>(0);
			// dbgPktAround counts around-lists received, not the players they contain.
			GameFrame.dbgPktAround++;
			// iPCCnt is taken from the header as it is. A count of zero or less reads no records
			// and spawns nobody.
			for (int i = 0; i < structT6.iPCCnt; i++)
			{
				// The records follow the fixed header back to back. Record i starts at
				// sizeof(header) + i * sizeof(record). For example, with a 4-byte header and
				// 100-byte records, the third record (i = 2) starts at byte 204.
				sPCAppearanceData structT7 = csSocketData.GetStructT<sPCAppearanceData>(Marshal.SizeOf(typeof(sPCAppearanceData)) * i + Marshal.SizeOf(typeof(sP_FE2CL_PC_AROUND)));
				// A player who is already spawned is skipped, so a repeated around-list does not
				// duplicate avatars or restart their vehicle loading.
				if (!(UserContainer.SearchPlayer(structT7.iID) != null))
				{
					UserContainer.AddPlayer(structT7);
					Transform transform2 = UserContainer.SearchPlayer(structT7.iID);
					if (transform2)
					{
						cnAvatarAnimation cnAvatarAnimation2 = (cnAvatarAnimation)((transform2 != null) ? transform2.GetComponent(typeof(cnAvatarAnimation)) : null);
						cnAvatarStatus cnAvatarStatus2 = (cnAvatarStatus)((transform2 != null) ? transform2.GetComponent(typeof(cnAvatarStatus)) : null);
						// In this list, enchant levels are applied before the vehicle state and
						// vehicle speed after it. The single-player packet above applies enchant
						// levels after the vehicle handling.
						cnAvatarStatus2.UpdateEnchantLevels(structT7.aiEnchantLevels);
						if (structT7.iPCState == 8)
						{
							cnAvatarStatus2.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, false);
							ItemElement itemElement2 = (ItemElement)TableContainer.GetTableData(26, 0, cnAvatarStatus2.iEquipSlot[8]);
							cnAvatarAnimation2.iVehicle = itemElement2.m_iEquipType;
							cnAvatarAnimation2.AvatarMoveForce(0);
							Debug.Log("Vehicle StartCoroutine" + structT7.iID.ToString());
							base.StartCoroutine(this.LoadVehicle(transform2));
						}
						else if (structT7.iPCState == 3 || structT7.iPCState == 1 || structT7.iPCState == 2 || structT7.iPCState == 0)
						{
							cnAvatarStatus2.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, true);
							cnAvatarAnimation2.iVehicle = 0;
							cnAvatarAnimation2.AvatarMoveForce(0);
							if (cnAvatarStatus2.VehicleObj)
							{
								Debug.Log("Vehicle Destroy");
								GameObject vehicleObj2 = cnAvatarStatus2.VehicleObj;
								cnAvatarStatus2.VehicleObj = null;
								base.StartCoroutine(this.FadeOutVehicle(vehicleObj2, 0.3f, cnAvatarStatus2.iVehicleType));
							}
							else
							{
								Debug.Log("Vehicle StopCoroutine");
								base.StopCoroutine("LoadVehicle");
							}
						}
						((Status)transform2.GetComponent(typeof(Status))).UpdateVehicleSpd();
					}
				}
			}
			break;
		}
		case 822083592U:
		{
			// dbgPktMove counts every move packet, for the local player and for others alike.
			sP_FE2CL_PC_MOVE structT8 = csSocketData.GetStructT<sP_FE2CL_PC_MOVE>(0);
			GameFrame.dbgPktMove++;
			if (structT8.iID == this.mystatus.iID)
			{
				// Movement of the local player is not replayed. Only the timed elements are
				// synchronised to the server time.
				this.SyncEpElement(structT8.iSvrTime, false);
			}
			else
			{
				// SearchPlayer is dereferenced without a null check, so a move packet for a player
				// who is not spawned throws here.
				UserMoveController userMoveController = (UserMoveController)UserContainer.SearchPlayer(structT8.iID).GetComponent(typeof(UserMoveController));
				// Move is applied only if the found avatar has a UserMoveController. The
				// timed-element sync below runs in either case.
				if (userMoveController)
				{
					userMoveController.Move(structT8);
				}
				// Every SyncEpElement call in this switch passes false as the second argument.
				// Only the server time varies from packet to packet.
				this.SyncEpElement(structT8.iSvrTime, false);
			}
			break;
		}
		case 822083593U:
		{
			// Stop packets use the same local-versus-remote split as move packets, and call Stop
			// on the remote player's controller.
			sP_FE2CL_PC_STOP structT9 = csSocketData.GetStructT<sP_FE2CL_PC_STOP>(0);
			if (structT9.iID == this.mystatus.iID)
			{
				this.SyncEpElement(structT9.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController2 = (UserMoveController)UserContainer.SearchPlayer(structT9.iID).GetComponent(typeof(UserMoveController));
				if (userMoveController2)
				{
					userMoveController2.Stop(structT9);
				}
				this.SyncEpElement(structT9.iSvrTime, false);
			}
			break;
		}
		case 822083594U:
		{
			// Jump packets follow the same split and call Jump on the remote controller. The local
			// player is only synchronised by server time.
			sP_FE2CL_PC_JUMP structT10 = csSocketData.GetStructT<sP_FE2CL_PC_JUMP>(0);
			if (structT10.iID == this.mystatus.iID)
			{
				this.SyncEpElement(structT10.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController3 = (UserMoveController)UserContainer.SearchPlayer(structT10.iID).GetComponent(typeof(UserMoveController));
				if (userMoveController3)
				{
					userMoveController3.Jump(structT10);
				}
				this.SyncEpElement(structT10.iSvrTime, false);
			}
			break;
		}
		case 822083595U:
			// NPC enter and NPC new both pass NPCAppearanceData straight to AddNpc. No
			// already-spawned check is made here, unlike the player around-list.
			NpcContainer.AddNpc(csSocketData.GetStructT<sP_FE2CL_NPC_ENTER>(0).NPCAppearanceData);
			break;
		case 822083596U:
		{
			sP_FE2CL_NPC_EXIT structT11 = csSocketData.GetStructT<sP_FE2CL_NPC_EXIT>(0);
			// NPCs leave through the deferred DelayDeleteNpc, the same call that the NPC
			// around-delete list uses.
			NpcContainer.DelayDeleteNpc(structT11.iNPC_ID);
			break;
		}
		case 822083597U:
		{
			sP_FE2CL_NPC_MOVE structT12 = csSocketData.GetStructT<sP_FE2CL_NPC_MOVE>(0);
			// A move for an NPC that is not spawned throws here, because there is no null check.
			NpcMoveController npcMoveController = (NpcMoveController)NpcContainer.SearchNpc(structT12.iNPC_ID).GetComponent(typeof(NpcMoveController));
			npcMoveController.Move(structT12);
			break;
		}
		case 822083598U:
			NpcContainer.AddNpc(csSocketData.GetStructT<sP_FE2CL_NPC_NEW>(0).NPCAppearanceData);
			break;
		case 822083599U:
		{
			sP_FE2CL_NPC_AROUND structT13 = csSocketData.GetStructT<sP_FE2CL_NPC_AROUND>(0);
			// NPC record j starts at sizeof(header) + j * sizeof(sNPCAppearanceData). Each record
			// is added without the spawned check that the player around-list makes.
			for (int j = 0; j < structT13.iNPCCnt; j++)
			{
				NpcContainer.AddNpc(csSocketData.GetStructT<sNPCAppearanceData>(Marshal.SizeOf(typeof(sNPCAppearanceData)) * j + Marshal.SizeOf(typeof(sP_FE2CL_NPC_AROUND))));
			}
			break;
		}
		case 822083600U:
		{
			sP_FE2CL_AROUND_DEL_PC structT14 = csSocketData.GetStructT<sP_FE2CL_AROUND_DEL_PC>(0);
			// For example, with iPCCnt 3 and an 8-byte header, the removed IDs are read at offsets
			// 8, 12 and 16.
			for (int k = 0; k < structT14.iPCCnt; k++)
			{
				// Removed IDs are raw 4-byte ints after the header. The offset is 4 * k, not a
				// Marshal.SizeOf of a struct, so the element size is hard-wired to int.
				UserContainer.DelayDeletePlayer(csSocketData.GetStructT<int>(4 * k + Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_PC))));
			}
			break;
		}
		case 822083601U:
		{
			sP_FE2CL_AROUND_DEL_NPC structT15 = csSocketData.GetStructT<sP_FE2CL_AROUND_DEL_NPC>(0);
			// NPC removal reads its IDs with the same 4-byte layout as player removal, directly
			// after the sP_FE2CL_AROUND_DEL_NPC header.
			for (int l = 0; l < structT15.iNPCCnt; l++)
			{
				NpcContainer.DelayDeleteNpc(csSocketData.GetStructT<int>(4 * l + Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_NPC))));
			}
			break;
		}
		case 553648150U:
		{
			// default() already zeroes the struct, so the assignment sets iTempValue to the value
			// it already holds.
			sP_CL2LS_REP_LIVE_CHECK sP_CL2LS_REP_LIVE_CHECK = default(sP_CL2LS_REP_LIVE_CHECK);
			sP_CL2LS_REP_LIVE_CHECK.iTempValue = 0;
			// The login server's live check is answered with a fixed zero value.
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2LS_REP_LIVE_CHECK)), 301989900, sP_CL2LS_REP_LIVE_CHECK);
			break;
		}
		// The raw socket data is forwarded unparsed in slot 0. The receiving handler does its own
		// struct decoding.
		case 2197815397U:
			CnEvent.SendEvent(new CnEvent(14, 9)
			{
				[0] = myEvent[0]
			});
			break;
		// Any packet type with no case of its own goes to the current game mode. A new server
		// message therefore needs a case here only when it has to act outside the active mode.
		default:
			this.ReceivePacketToMode(myEvent);
			break;
		case 822083604U:
		{
			// The local attack result first overwrites the weapon battery with the server's
			// iBatteryW, before any target is processed.
			sP_FE2CL_PC_ATTACK_NPCs_SUCC structT104 = csSocketData.GetStructT<sP_FE2CL_PC_ATTACK_NPCs_SUCC>(0);
			this.myowstatus.iBatteryWpn = structT104.iBatteryW;
			// SendCombatMode is called once for the whole packet, before the target loop.
			this.SendCombatMode();
			for (int num46 = 0; num46 < structT104.iNPCCnt; num46++)
			{
				// Each target result follows the header as an sAttackResult.
				sAttackResult structT105 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_NPCs_SUCC)) + Marshal.SizeOf(typeof(sAttackResult)) * num46);
				// The NPC is looked up for each target. If it is not spawned, AttackResult is
				// skipped but the damage number is still queued, with pDstObject left null.
				Transform transform23 = NpcContainer.SearchNpc(structT105.iID);
				if (transform23)
				{
					((NpcMoveController)transform23.GetComponent(typeof(NpcMoveController))).AttackResult(structT105);
				}
				BulletGenData bulletGenData4 = new BulletGenData();
				bulletGenData4.pSrcObject = this.myuser;
				bulletGenData4.pDstObject = transform23;
				bulletGenData4.m_bDamageNumber = true;
				bulletGenData4.m_iPriority = 0;
				// Bit 2 of the hit flag selects damage type 7. Every other combination shows as
				// type 0.
				if ((structT105.iHitFlag & 2) == 2)
				{
					bulletGenData4.m_iDamageType = 7;
				}
				else
				{
					bulletGenData4.m_iDamageType = 0;
				}
				bulletGenData4.m_iDamageValue = structT105.iDamage;
				// Hits the local player deals are shown through BulletContainer.SetDamage. Hits
				// the local player takes go through BulletContainer.Add in the handlers below.
				BulletContainer.SetDamage(bulletGenData4);
			}
			break;
		}
		case 822083605U:
		{
			sP_FE2CL_PC_ATTACK_NPCs structT106 = csSocketData.GetStructT<sP_FE2CL_PC_ATTACK_NPCs>(0);
			Transform transform24 = null;
			// num47 holds the bullet type returned by the attacker's Attack call. It stays 0 when
			// the attacker is not spawned, and that also allows the forced death below.
			int num47 = 0;
			for (int num48 = 0; num48 < structT106.iNPCCnt; num48++)
			{
				sAttackResult structT107 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_NPCs)) + Marshal.SizeOf(typeof(sAttackResult)) * num48);
				// The attacker's animation is started once, using only the first target's result.
				// Later targets reuse the same bullet type.
				if (num48 == 0)
				{
					transform24 = UserContainer.SearchPlayer(structT106.iPC_ID);
					if (transform24)
					{
						num47 = ((UserMoveController)transform24.GetComponent(typeof(UserMoveController))).Attack(structT107, 3);
					}
				}
				Transform transform25 = NpcContainer.SearchNpc(structT107.iID);
				if (transform25)
				{
					NpcMoveController npcMoveController6 = (NpcMoveController)transform25.GetComponent(typeof(NpcMoveController));
					npcMoveController6.AttackResult(structT107);
					// An NPC is forced dead only when its HP has reached zero and the attacker's
					// bullet type is 0. Other bullet types leave the death to the projectile.
					if (structT107.iHP <= 0 && num47 == 0)
					{
						npcMoveController6.ForceDead(transform24);
					}
					// MakeBullet is given the attacker Transform, which is null when the attacker
					// is not spawned. In this switch the last argument is 2 when the target is an
					// NPC and 3 when it is a player.
					AvatarUtil.MakeBullet(transform24, transform25, num47, 2);
				}
			}
			break;
		}
		case 822083606U:
		{
			// The local player ID is read once before the loop and compared with each target's ID.
			int iID4 = this.mystatus.iID;
			sP_FE2CL_NPC_ATTACK_PCs structT108 = csSocketData.GetStructT<sP_FE2CL_NPC_ATTACK_PCs>(0);
			Transform transform26 = null;
			int num49 = 0;
			for (int num50 = 0; num50 < structT108.iPCCnt; num50++)
			{
				sAttackResult structT109 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_NPC_ATTACK_PCs)) + Marshal.SizeOf(typeof(sAttackResult)) * num50);
				if (num50 == 0)
				{
					transform26 = NpcContainer.SearchNpc(structT108.iNPC_ID);
					if (transform26)
					{
						// The NPC's Attack call uses mode 2 here, and it returns the bullet type
						// used for every target in this packet.
						num49 = ((NpcMoveController)transform26.GetComponent(typeof(NpcMoveController))).Attack(structT109, 2);
					}
				}
				// Hits on the local player go through the full bullet and damage pipeline. Hits on
				// other players only play the visual effect.
				if (iID4 == structT109.iID)
				{
					BulletGenData bulletGenData5 = new BulletGenData();
					// The bullet starts at the attacking NPC and carries the bullet type from that
					// NPC's attack animation. The destination is the local player.
					bulletGenData5.iBulletType = num49;
					bulletGenData5.pSrcObject = transform26;
					bulletGenData5.pDstObject = this.myuser;
					bulletGenData5.m_bDamageNumber = true;
					bulletGenData5.m_iDamageEvent = 0;
					bulletGenData5.m_iPriority = 0;
					if ((structT109.iHitFlag & 2) == 2)
					{
						bulletGenData5.m_iDamageType = 7;
					}
					else
					{
						bulletGenData5.m_iDamageType = 0;
					}
					bulletGenData5.m_iDamageValue = structT109.iDamage;
					BulletContainer.Add(bulletGenData5);
					this.SendCombatMode();
					// Event (5, 9, 11) receives the raw sAttackResult for each hit on the local
					// player, after combat mode has been raised.
					CnEvent.SendEvent(new CnEvent(5, 9, 11)
					{
						[0] = structT109
					});
				}
				else
				{
					Transform transform27 = UserContainer.SearchPlayer(structT109.iID);
					if (transform27)
					{
						((UserMoveController)transform27.GetComponent(typeof(UserMoveController))).AttackResult(structT109);
						AvatarUtil.MakeBullet(transform26, transform27, num49, 3);
					}
				}
			}
			break;
		}
		case 822083607U:
		{
			// Focus is released with SetFocusOUt(false) before the regen is processed. The goto,
			// vehicle and several response-only handlers make the same call.
			cnSystemMessageManager.SetFocusOUt(false);
			sP_FE2CL_REP_PC_REGEN_SUCC structT110 = csSocketData.GetStructT<sP_FE2CL_REP_PC_REGEN_SUCC>(0);
			// Event (5, 9, 0) gets a boxed copy of the regen struct taken before the coordinate
			// conversion call below.
			CnEvent.SendEvent(new CnEvent(5, 9, 0)
			{
				[0] = structT110
			});
			Vector3 zero3 = Vector3.zero;
			// The regen position is converted here, but the converted value is not used later in
			// this handler.
			CoordUtil.ServerToClient(ref structT110.PCRegenData.iX, ref structT110.PCRegenData.iY, ref structT110.PCRegenData.iZ, ref zero3);
			SoundUtil.Playsound("Resurrectm_Warp");
			// A regen that changes location tears down the nearby players, NPCs and other world
			// lists, then collects garbage before the mode reloads.
			if (structT110.bMoveLocation == 1)
			{
				// Events (5, 7), (4, 9), (7, 3) and (6, 3) are the same teardown set that the goto
				// and NPC warp handlers send. The bus warp handler sends only the first three.
				CnEvent.SendEvent(new CnEvent(5, 7));
				CnEvent.SendEvent(new CnEvent(4, 9));
				CnEvent.SendEvent(new CnEvent(7, 3));
				CnEvent.SendEvent(new CnEvent(6, 3));
				DongLoader.GabageCollect();
				Logger.Log("Regen Gabage Collect");
			}
			// The mode handles the regen after any teardown. Only after that are movement packets
			// re-enabled and occlusion culling set up again.
			this.ReceivePacketToMode(myEvent);
			((cnAvatarThirdPersonMove)this.myuser.GetComponent(typeof(cnAvatarThirdPersonMove))).bEnableSendPacket = true;
			// The regen path calls Setup on this frame's culling object, while the goto handler
			// calls PersistentSetup through Instance().
			this.FFOcclusionCulling.Setup();
			break;
		}
		case 822083610U:
		{
			sP_FE2CL_PC_ITEM_MOVE_SUCC structT111 = csSocketData.GetStructT<sP_FE2CL_PC_ITEM_MOVE_SUCC>(0);
			// Event (5, 16, 10) gets the move result before any sound is played or vehicle-off
			// request is sent.
			CnEvent.SendEvent(new CnEvent(5, 16, 10)
			{
				[0] = structT111
			});
			Logger.Log(string.Concat(new object[] { "from : ", structT111.FromSlotItem.iOpt, " To: ", structT111.ToSlotItem.iOpt }));
			// Moving from the equipment (0) to the inventory (1) plays the unequip sound. Slots 0
			// and 7 are weapons, 1 to 6 are clothing, and slot 8 is the vehicle, which also sends
			// a vehicle-off request.
			if (structT111.eTo == 1 && structT111.eFrom == 0)
			{
				switch (structT111.iFromSlotNum)
				{
				case 0:
				case 7:
					SoundUtil.Playsound("Weapon_Unequipped");
					break;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					SoundUtil.Playsound("Clothing_Unequipped");
					break;
				case 8:
					SoundUtil.Playsound("Clothing_Unequipped");
					// Unequipping the vehicle also sends a default-initialised vehicle-off
					// request, packet 318767264, with no fields set.
					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VEHICLE_OFF)), 318767264, default(sP_CL2FE_REQ_PC_VEHICLE_OFF));
					break;
				}
			}
			// Equipping plays a sound only for slots 0 to 7. Equipping into slot 8 plays nothing
			// and sends no request.
			if (structT111.eTo == 0 && structT111.eFrom == 1)
			{
				switch (structT111.iToSlotNum)
				{
				case 0:
				case 7:
					SoundUtil.Playsound("Weapon_Equipped");
					break;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					SoundUtil.Playsound("Clothing_Equipped");
					break;
				}
			}
			// The backpack check uses the local player's components whatever slots were moved, and
			// it runs after the sounds.
			cnAvatarAnimation cnAvatarAnimation4 = (cnAvatarAnimation)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarAnimation));
			cnAvatarStatus cnAvatarStatus12 = (cnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarStatus));
			// While the player is still on a vehicle after an equipment change, the backpack stays
			// hidden.
			if (cnAvatarAnimation4.iVehicle > 0)
			{
				cnAvatarStatus12.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, false);
			}
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083611U:
		{
			sP_FE2CL_PC_EQUIP_CHANGE structT112 = csSocketData.GetStructT<sP_FE2CL_PC_EQUIP_CHANGE>(0);
			// The changed player's ID goes in slot 0 and the struct in slot 1. Several (5, 8, x)
			// events for other players in this switch use this ID-then-struct layout.
			CnEvent.SendEvent(new CnEvent(5, 8, 13)
			{
				[0] = structT112.iPC_ID,
				[1] = structT112
			});
			break;
		}
		case 822083612U:
		{
			// Each task start or end result broadcasts its struct on event group 12 and then
			// reaches the mode. Start success is (12, 21), start fail (12, 22), end success (12,
			// 23) and end fail (12, 24).
			sP_FE2CL_REP_PC_TASK_START_SUCC structT113 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TASK_START_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(12, 21)
			{
				[0] = structT113
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083613U:
		{
			sP_FE2CL_REP_PC_TASK_START_FAIL structT114 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TASK_START_FAIL>(0);
			CnEvent.SendEvent(new CnEvent(12, 22)
			{
				[0] = structT114
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083614U:
		{
			sP_FE2CL_REP_PC_TASK_END_SUCC structT115 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TASK_END_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(12, 23)
			{
				[0] = structT115
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083615U:
		{
			sP_FE2CL_REP_PC_TASK_END_FAIL structT116 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TASK_END_FAIL>(0);
			CnEvent.SendEvent(new CnEvent(12, 24)
			{
				[0] = structT116
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083616U:
		{
			Logger.LogWarning("sP_FE2CL_NPC_SKILL_READY 1");
			// Any failure while decoding or dispatching this packet is logged and does not
			// propagate out of the dispatcher.
			try
			{
				sP_FE2CL_NPC_SKILL_READY structT16 = csSocketData.GetStructT<sP_FE2CL_NPC_SKILL_READY>(0);
				// The NPC ID in slot 0 lets listeners of (4, 10, 5) pick out the NPC. The full
				// skill-ready struct follows in slot 1.
				CnEvent.SendEvent(new CnEvent(4, 10, 5)
				{
					[0] = structT16.iNPC_ID,
					[1] = structT16
				});
			}
			catch (Exception ex)
			{
				Logger.LogError("sP_FE2CL_NPC_SKILL_READY EX: " + ((ex != null) ? ex.ToString() : null));
			}
			Logger.LogWarning("sP_FE2CL_NPC_SKILL_READY 2");
			break;
		}
		case 822083618U:
		{
			sP_FE2CL_NPC_SKILL_HIT structT17 = csSocketData.GetStructT<sP_FE2CL_NPC_SKILL_HIT>(0);
			Transform transform3 = NpcContainer.SearchNpc(structT17.iNPC_ID);
			if (transform3)
			{
				NpcMoveController npcMoveController2 = (NpcMoveController)transform3.GetComponent(typeof(NpcMoveController));
				if (npcMoveController2)
				{
					// SkillHit runs only when both the NPC and its controller exist. The
					// distributor and the mode hand-off below run either way.
					npcMoveController2.SkillHit(structT17);
				}
			}
			// Target results are distributed only when the packet lists at least one target.
			if (structT17.iTargetCnt > 0)
			{
				// SkillResultDistributor receives the packet type cast to int and the whole socket
				// data, so the target records are parsed there rather than here.
				this.SkillResultDistributor((int)csSocketData.GetPacketType(), csSocketData);
			}
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083619U:
		{
			sP_FE2CL_NPC_SKILL_CORRUPTION_READY structT18 = csSocketData.GetStructT<sP_FE2CL_NPC_SKILL_CORRUPTION_READY>(0);
			CnEvent.SendEvent(new CnEvent(4, 10, 6)
			{
				[0] = structT18.iNPC_ID,
				[1] = structT18
			});
			break;
		}
		case 822083620U:
		{
			sP_FE2CL_NPC_SKILL_CORRUPTION_HIT structT19 = csSocketData.GetStructT<sP_FE2CL_NPC_SKILL_CORRUPTION_HIT>(0);
			Transform transform4 = NpcContainer.SearchNpc(structT19.iNPC_ID);
			// transform5 starts as this GameFrame's own transform and is overwritten for each
			// player or NPC target. num2 starts at 2.
			Transform transform5 = base.transform;
			int iSkillID = structT19.iSkillID;
			int num2 = 2;
			// The hit event for the caster is sent only when the NPC is spawned. The targets are
			// still processed without it, and their bullets then have a null source.
			if (transform4)
			{
				CnEvent.SendEvent(new CnEvent(4, 10, 7)
				{
					[0] = structT19.iNPC_ID,
					[1] = structT19
				});
			}
			// num3 is the header size. Target k starts at num3 + k * sizeof(sCAttackResult).
			int num3 = Marshal.SizeOf(typeof(sP_FE2CL_NPC_SKILL_CORRUPTION_HIT));
			for (int num4 = 0; num4 < structT19.iTargetCnt; num4++)
			{
				sCAttackResult structT20 = csSocketData.GetStructT<sCAttackResult>(num3 + num4 * Marshal.SizeOf(typeof(sCAttackResult)));
				CnEvent cnEvent = new CnEvent();
				// Each target gets its own CnEvent that carries only its result in slot 0. That
				// event is passed to ProcessCorruptionSkillResult.
				cnEvent[0] = structT20;
				// Corruption results on players pick the bullet effect from the hit flag. Bit 4 is
				// checked first, then 16, then 8. Players without an active nano always get effect
				// 39.
				if (structT20.eCT == 1)
				{
					transform5 = UserContainer.SearchPlayer(structT20.iID);
					if (!(transform5 == null))
					{
						Status status = (Status)transform5.GetComponent(typeof(Status));
						status.ProcessCorruptionSkillResult(cnEvent);
						// When the local player is hit, the effect mode becomes 0 for this target
						// and stays 0 for the rest of the packet.
						if (status.iUniqueID == this.mystatus.iUniqueID)
						{
							num2 = 0;
						}
						cnAvatarStatus cnAvatarStatus3 = (cnAvatarStatus)transform5.GetComponent(typeof(cnAvatarStatus));
						if (cnAvatarStatus3)
						{
							if (cnAvatarStatus3.iCurActiveNanoSlot >= 0)
							{
								// For example, a hit flag of 20 has bits 4 and 16 set and picks
								// effect 38, because bit 4 is tested first. A flag with none of 4,
								// 16 or 8 set makes no bullet for a player whose nano is active.
								if ((structT20.iHitFlag & 4) != 0)
								{
									this.MakeCorruptionSkillBullet(transform4, transform5, iSkillID, 38, structT20.eCT, structT19.iNPC_ID, structT20.iID, structT20.iDamage, num2, structT19.iStyle);
								}
								else if ((structT20.iHitFlag & 16) != 0)
								{
									this.MakeCorruptionSkillBullet(transform4, transform5, iSkillID, 39, structT20.eCT, structT19.iNPC_ID, structT20.iID, structT20.iDamage, num2, structT19.iStyle);
								}
								else if ((structT20.iHitFlag & 8) != 0)
								{
									this.MakeCorruptionSkillBullet(transform4, transform5, iSkillID, 22, structT20.eCT, structT19.iNPC_ID, structT20.iID, structT20.iDamage, num2, structT19.iStyle);
								}
							}
							else
							{
								this.MakeCorruptionSkillBullet(transform4, transform5, iSkillID, 39, structT20.eCT, structT19.iNPC_ID, structT20.iID, structT20.iDamage, num2, structT19.iStyle);
							}
						}
					}
				}
				else if (structT20.eCT == 2 || structT20.eCT == 4)
				{
					// NPC targets of type 2 or 4 use MakeSkillBullet with effect 22. It receives
					// no style argument, unlike the player path.
					transform5 = NpcContainer.SearchNpc(structT20.iID);
					if (transform5)
					{
						((Status)transform5.GetComponent(typeof(Status))).ProcessCorruptionSkillResult(cnEvent);
						this.MakeSkillBullet(transform4, transform5, iSkillID, 22, structT20.eCT, structT19.iNPC_ID, structT20.iID, structT20.iDamage, num2);
					}
				}
			}
			// The mode gets the packet only after all targets have been processed.
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083622U:
		{
			// Nano equip and unequip each send their struct to (5, 9, 3) or (5, 9, 4), play their
			// sound and then pass the packet to the mode.
			sP_FE2CL_REP_NANO_EQUIP_SUCC structT21 = csSocketData.GetStructT<sP_FE2CL_REP_NANO_EQUIP_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 3)
			{
				[0] = structT21
			});
			SoundUtil.Playsound("Nano_Equipped");
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083623U:
		{
			sP_FE2CL_REP_NANO_UNEQUIP_SUCC structT22 = csSocketData.GetStructT<sP_FE2CL_REP_NANO_UNEQUIP_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 4)
			{
				[0] = structT22
			});
			SoundUtil.Playsound("Nano_Unequipped");
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083624U:
		{
			sP_FE2CL_REP_NANO_ACTIVE_SUCC structT23 = csSocketData.GetStructT<sP_FE2CL_REP_NANO_ACTIVE_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 5)
			{
				[0] = structT23
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083625U:
		{
			sP_FE2CL_REP_NANO_TUNE_SUCC structT24 = csSocketData.GetStructT<sP_FE2CL_REP_NANO_TUNE_SUCC>(0);
			// A freshly tuned nano that has no skill yet and is not in any slot is auto-equipped
			// into the first free slot out of 3. If no slot is free, nothing is sent.
			if (this.myowstatus.aNanoBank[(int)structT24.iNanoID].iSkillID == 0)
			{
				// flag stays true only if the tuned nano ID is in none of the three equipped
				// slots.
				bool flag = true;
				for (int m = 0; m < 3; m++)
				{
					if (this.myowstatus.iNanoSlot[m] == (int)structT24.iNanoID)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					for (int n = 0; n < 3; n++)
					{
						// A slot value of 0 or below counts as free, and the first such slot is
						// used. For example, with iNanoSlot {4, 0, 7} the equip request names slot
						// 1.
						if (this.myowstatus.iNanoSlot[n] <= 0)
						{
							sP_CL2FE_REQ_NANO_EQUIP sP_CL2FE_REQ_NANO_EQUIP = default(sP_CL2FE_REQ_NANO_EQUIP);
							sP_CL2FE_REQ_NANO_EQUIP.iNanoID = structT24.iNanoID;
							sP_CL2FE_REQ_NANO_EQUIP.iNanoSlotNum = (short)n;
							CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_EQUIP)), 318767117, sP_CL2FE_REQ_NANO_EQUIP);
							break;
						}
					}
				}
			}
			// The tune result is broadcast whether or not an equip request was sent. The equip
			// request is only sent here and is not applied locally.
			CnEvent.SendEvent(new CnEvent(5, 9, 21)
			{
				[0] = structT24
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083626U:
		{
			sP_FE2CL_NANO_ACTIVE structT25 = csSocketData.GetStructT<sP_FE2CL_NANO_ACTIVE>(0);
			CnEvent.SendEvent(new CnEvent(5, 8, 7)
			{
				[0] = structT25.iPC_ID,
				[1] = structT25
			});
			break;
		}
		case 822083627U:
		case 822083628U:
		{
			sP_FE2CL_NANO_SKILL_USE_SUCC structT26 = csSocketData.GetStructT<sP_FE2CL_NANO_SKILL_USE_SUCC>(0);
			// The caster is looked up by iPC_ID. If the caster is not spawned, no skill is played,
			// but the mode and distributor steps below still run.
			Transform transform6 = UserContainer.SearchPlayer(structT26.iPC_ID);
			if (transform6)
			{
				Transform player = UserContainer.GetPlayer();
				// Packet 822083627 is always applied to the caster. Packet 822083628 is applied
				// only when the caster is not the local player, so the local player's own skill is
				// not played twice.
				if ((transform6 != player && csSocketData.GetPacketType() == 822083628U) || csSocketData.GetPacketType() == 822083627U)
				{
					CnEvent cnEvent2 = new CnEvent();
					cnEvent2[0] = structT26;
					cnAvatarStatus cnAvatarStatus4 = (cnAvatarStatus)transform6.GetComponent(typeof(cnAvatarStatus));
					cnAvatarStatus4.NanoSkillUseSucc(cnEvent2);
				}
			}
			// Only packet 822083627 is also passed to the current mode. Packet 822083628 still
			// reaches the skill result distributor below.
			if (csSocketData.GetPacketType() == 822083627U)
			{
				this.ReceivePacketToMode(myEvent);
			}
			// Target results are parsed only when the packet announces at least one target. An
			// empty target list skips the distributor.
			if (structT26.iTargetCnt > 0)
			{
				this.SkillResultDistributor((int)csSocketData.GetPacketType(), csSocketData);
			}
			break;
		}
		case 822083629U:
		{
			sP_FE2CL_REP_PC_TASK_STOP_SUCC structT27 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TASK_STOP_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(12, 26)
			{
				[0] = structT27
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083630U:
		{
			sP_FE2CL_REP_PC_TASK_STOP_FAIL structT28 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TASK_STOP_FAIL>(0);
			CnEvent.SendEvent(new CnEvent(12, 27)
			{
				[0] = structT28
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083633U:
		{
			cnSystemMessageManager.SetFocusOUt(false);
			sP_FE2CL_REP_PC_GOTO_SUCC structT29 = csSocketData.GetStructT<sP_FE2CL_REP_PC_GOTO_SUCC>(0);
			Vector3 zero = Vector3.zero;
			// The destination is converted from server to client coordinates before the world is
			// loaded around it.
			CoordUtil.ServerToClient(ref structT29.iX, ref structT29.iY, ref structT29.iZ, ref zero);
			// LoadPosition receives the converted destination before the position event and the
			// teardown events are sent.
			DongLoader.LoadPosition(zero);
			CnEvent.SendEvent(new CnEvent(5, 9, 8)
			{
				[0] = zero
			});
			CnEvent.SendEvent(new CnEvent(5, 7));
			CnEvent.SendEvent(new CnEvent(4, 9));
			CnEvent.SendEvent(new CnEvent(7, 3));
			CnEvent.SendEvent(new CnEvent(6, 3));
			// Rings are not reset during a ring race, so a teleport does not wipe the race in
			// progress.
			if (!this.myowstatus.bRingRace)
			{
				GameFrameEpContainer.ResetRings(zero);
			}
			// Movement packets are re-enabled on mymove only after the destination is loaded and
			// the lists are reset.
			this.mymove.bEnableSendPacket = true;
			// The goto path reaches the culling object through Instance() and calls
			// PersistentSetup, unlike the regen and warp paths, which call Setup.
			Instance().FFOcclusionCulling.PersistentSetup();
			break;
		}
		case 822083634U:
		{
			sP_FE2CL_REP_CHARGE_NANO_STAMINA structT30 = csSocketData.GetStructT<sP_FE2CL_REP_CHARGE_NANO_STAMINA>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 6)
			{
				[0] = structT30
			});
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083635U:
		{
			sP_FE2CL_REP_PC_TICK structT31 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TICK>(0);
			// PCTick gets the whole tick struct before the repeat-quest reset and the mode
			// hand-off.
			this.myowstatus.PCTick(structT31);
			// A positive reset flag clears every repeat quest flag locally.
			if (structT31.bResetMissionFlag > 0)
			{
				// The mission manager is fetched from GlobalManager slot 12, the same lookup that
				// the repeat quest flag packet uses.
				cnMissionManager cnMissionManager = GlobalManager.GetManager(12).GetComponent(typeof(cnMissionManager)) as cnMissionManager;
				// Every element of the array is set to 0. An empty array needs no work.
				for (int num5 = 0; num5 < cnMissionManager.m_iRepeatQuestFlag.Length; num5++)
				{
					cnMissionManager.m_iRepeatQuestFlag[num5] = 0L;
				}
			}
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083636U:
		{
			sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC structT32 = csSocketData.GetStructT<sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC>(0);
			// Only the killed NPC's ID is forwarded on (12, 4). Nothing else in the struct is
			// used.
			CnEvent.SendEvent(new CnEvent(12, 4)
			{
				[0] = structT32.iNPCID
			});
			break;
		}
		case 822083641U:
		{
			sP_FE2CL_REP_PC_ITEM_DELETE_SUCC structT33 = csSocketData.GetStructT<sP_FE2CL_REP_PC_ITEM_DELETE_SUCC>(0);
			CnEvent cnEvent3 = new CnEvent(5, 16, 0);
			// The lookup is sent for location 1 and the deleted slot number. The cast on the next
			// line reads slot 0 back as an OCSlotEntity.
			CnEvent.SendEvent(cnEvent3, new object[] { 1, 0, structT33.iSlotNum });
			// The slot is read before the inventory is cleared, because once the slot is emptied
			// its table ID can no longer be looked up for the quick-item check below.
			int iItemTableID = ((OCSlotEntity)cnEvent3[0]).Item.iItemTableID;
			sItemBase sItemBase = default(sItemBase);
			CnEvent cnEvent4 = new CnEvent(5, 16, 2);
			// A zero iID is used as the empty item, and writing it into the slot is how the
			// deleted slot is cleared.
			sItemBase.iID = 0;
			// An item location of 4 is not cleared through the inventory event. The same eIL != 4
			// guard appears on the give-item, reward-free and warp paths.
			if (structT33.eIL != 4)
			{
				cnEvent4[0] = structT33.eIL;
				cnEvent4[1] = 0;
				cnEvent4[2] = structT33.iSlotNum;
				cnEvent4[3] = sItemBase;
				CnEvent.SendEvent(cnEvent4);
			}
			// Event (11, 2) is sent after the slot update whether or not the location-4 guard
			// skipped that update.
			cnEvent4 = new CnEvent(11, 2);
			CnEvent.SendEvent(cnEvent4);
			this.ReceivePacketToMode(myEvent);
			// This runs after the slot has been cleared and the mode has been notified, so quick
			// slots see the item as already gone.
			InventoryManagerScript.CheckUseQuickitem(iItemTableID);
			break;
		}
		case 822083642U:
			break;
		case 822083643U:
		{
			sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC structT34 = csSocketData.GetStructT<sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 12)
			{
				[0] = structT34
			});
			break;
		}
		case 822083644U:
		{
			sP_FE2CL_PC_ROCKET_STYLE_FIRE structT35 = csSocketData.GetStructT<sP_FE2CL_PC_ROCKET_STYLE_FIRE>(0);
			CnEvent.SendEvent(new CnEvent(5, 8, 10)
			{
				[0] = structT35.iPC_ID,
				[1] = structT35
			});
			break;
		}
		case 822083645U:
		{
			int iID = this.mystatus.iID;
			// cnEvent5 holds the shooter ID, bullet ID and bullet in slots 0 to 2. It is built
			// before the loop but sent only after every target has been resolved.
			CnEvent cnEvent5 = new CnEvent(5, 8, 12);
			sP_FE2CL_PC_ROCKET_STYLE_HIT structT36 = csSocketData.GetStructT<sP_FE2CL_PC_ROCKET_STYLE_HIT>(0);
			cnEvent5[0] = structT36.iPC_ID;
			cnEvent5[1] = (int)structT36.iBulletID;
			cnEvent5[2] = structT36.Bullet;
			for (int num6 = 0; num6 < structT36.iTargetCnt; num6++)
			{
				sAttackResult structT37 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_PC_ROCKET_STYLE_HIT)) + Marshal.SizeOf(typeof(sAttackResult)) * num6);
				Transform transform7 = null;
				// Only target types 4 and 1 are resolved. Any other type leaves transform7 null,
				// and that target is skipped entirely.
				if (structT37.eCT == 4)
				{
					transform7 = NpcContainer.SearchNpc(structT37.iID);
					if (transform7)
					{
						((NpcMoveController)transform7.GetComponent(typeof(NpcMoveController))).AttackResult(structT37);
					}
				}
				else if (structT37.eCT == 1)
				{
					transform7 = UserContainer.SearchPlayer(structT37.iID);
					if (transform7)
					{
						((UserMoveController)transform7.GetComponent(typeof(UserMoveController))).AttackResult(structT37);
					}
				}
				if (!(transform7 == null))
				{
					if (structT36.iPC_ID == iID)
					{
						// For each local hit, SendCombatMode is called both before and after the
						// damage number is queued.
						this.SendCombatMode();
						BulletGenData bulletGenData = new BulletGenData();
						bulletGenData.pSrcObject = this.myuser;
						bulletGenData.pDstObject = transform7;
						bulletGenData.m_bDamageNumber = true;
						bulletGenData.m_iPriority = 0;
						if ((structT37.iHitFlag & 2) == 2)
						{
							bulletGenData.m_iDamageType = 7;
						}
						else
						{
							bulletGenData.m_iDamageType = 0;
						}
						bulletGenData.m_iDamageValue = structT37.iDamage;
						BulletContainer.SetDamage(bulletGenData);
						this.SendCombatMode();
						CnEvent cnEvent6 = new CnEvent();
						cnEvent6[0] = bulletGenData.m_iDamageType;
						cnEvent6[1] = bulletGenData.m_iDamageValue;
						cnEvent6[2] = this.myuser;
						if (transform7)
						{
							// The damage event goes to the NPC controller and DamageMotion for NPC
							// targets and to cnAvatarStatus for player targets. Each component is
							// used only if it exists.
							if (structT37.eCT == 4)
							{
								NpcMoveController npcMoveController3 = (NpcMoveController)transform7.GetComponent(typeof(NpcMoveController));
								if (npcMoveController3)
								{
									npcMoveController3.Damage(cnEvent6);
								}
								DamageMotion damageMotion = (DamageMotion)transform7.GetComponent(typeof(DamageMotion));
								if (damageMotion)
								{
									damageMotion.Damage(cnEvent6);
								}
							}
							else if (structT37.eCT == 1)
							{
								cnAvatarStatus cnAvatarStatus5 = (cnAvatarStatus)transform7.GetComponent(typeof(cnAvatarStatus));
								if (cnAvatarStatus5)
								{
									cnAvatarStatus5.Damage(cnEvent6);
								}
							}
						}
					}
					else
					{
						// For a hit made by another player, targets are stored at index 3 + target
						// index, after the shooter ID, bullet ID and bullet. A target that could
						// not be resolved leaves a gap at its index.
						cnEvent5[3 + num6] = transform7;
					}
				}
			}
			// The collected event is sent only for other players' rockets. The local player's hits
			// were already shown directly above.
			if (structT36.iPC_ID != iID)
			{
				CnEvent.SendEvent(cnEvent5);
			}
			break;
		}
		case 822083646U:
			break;
		case 822083647U:
		{
			sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC structT38 = csSocketData.GetStructT<sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 13)
			{
				[0] = structT38
			});
			break;
		}
		case 822083648U:
		{
			sP_FE2CL_PC_GRENADE_STYLE_FIRE structT39 = csSocketData.GetStructT<sP_FE2CL_PC_GRENADE_STYLE_FIRE>(0);
			CnEvent.SendEvent(new CnEvent(5, 8, 11)
			{
				[0] = structT39.iPC_ID,
				[1] = structT39
			});
			break;
		}
		case 822083649U:
		{
			int iID2 = this.mystatus.iID;
			CnEvent cnEvent7 = new CnEvent(5, 8, 12);
			sP_FE2CL_PC_GRENADE_STYLE_HIT structT40 = csSocketData.GetStructT<sP_FE2CL_PC_GRENADE_STYLE_HIT>(0);
			cnEvent7[0] = structT40.iPC_ID;
			cnEvent7[1] = (int)structT40.iBulletID;
			cnEvent7[2] = structT40.Bullet;
			for (int num7 = 0; num7 < structT40.iTargetCnt; num7++)
			{
				sAttackResult structT41 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_PC_GRENADE_STYLE_HIT)) + Marshal.SizeOf(typeof(sAttackResult)) * num7);
				// Grenade targets are resolved through event (4, 10, 3), with the target ID in
				// slot 0 and the result in slot 1, instead of through a direct container search.
				CnEvent cnEvent8 = new CnEvent(4, 10, 3);
				cnEvent8[0] = structT41.iID;
				cnEvent8[1] = structT41;
				CnEvent.SendEvent(cnEvent8);
				// The NPC lookup event answers by replacing slot 0 with the NPC Transform. A count
				// of zero means the target is not spawned here.
				if (cnEvent8.GetCount() > 0)
				{
					Transform transform8 = (Transform)cnEvent8[0];
					if (structT40.iPC_ID == iID2)
					{
						this.SendCombatMode();
						BulletGenData bulletGenData2 = new BulletGenData();
						bulletGenData2.pSrcObject = this.myuser;
						bulletGenData2.pDstObject = transform8;
						bulletGenData2.m_bDamageNumber = true;
						bulletGenData2.m_iPriority = 0;
						if ((structT41.iHitFlag & 2) == 2)
						{
							bulletGenData2.m_iDamageType = 7;
						}
						else
						{
							bulletGenData2.m_iDamageType = 0;
						}
						bulletGenData2.m_iDamageValue = structT41.iDamage;
						BulletContainer.SetDamage(bulletGenData2);
						this.SendCombatMode();
						CnEvent cnEvent9 = new CnEvent();
						cnEvent9[0] = bulletGenData2.m_iDamageType;
						cnEvent9[1] = bulletGenData2.m_iDamageValue;
						cnEvent9[2] = this.myuser;
						if (transform8)
						{
							NpcMoveController npcMoveController4 = (NpcMoveController)transform8.GetComponent(typeof(NpcMoveController));
							if (npcMoveController4)
							{
								npcMoveController4.Damage(cnEvent9);
							}
							DamageMotion damageMotion2 = (DamageMotion)transform8.GetComponent(typeof(DamageMotion));
							if (damageMotion2)
							{
								damageMotion2.Damage(cnEvent9);
							}
						}
					}
					else
					{
						cnEvent7[3 + num7] = transform8;
					}
				}
			}
			if (structT40.iPC_ID != iID2)
			{
				CnEvent.SendEvent(cnEvent7);
			}
			break;
		}
		case 822083650U:
		{
			sP_FE2CL_REP_PC_TRADE_OFFER structT42 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER>(0);
			// The sender lookup event runs before the option checks, so it happens even for offers
			// that are refused at once.
			CnEvent cnEvent10 = new CnEvent(5, 2);
			cnEvent10[0] = structT42.iID_From;
			CnEvent.SendEvent(cnEvent10);
			// The offer is refused outright when trading is switched off, do-not-disturb is on, or
			// the sender is blocked. The refusal packet differs from the cancel packet sent in the
			// other rejecting branches.
			if (cnOption.socialOption.bTrade && !cnOption.socialOption.bDoNotDisturb && !this.IsBlocked(structT42.iID_From))
			{
				// Slot 0 holds the sender's Transform only if the lookup found them, and the offer
				// can be shown only in mode 5. Otherwise it is cancelled rather than refused.
				if (cnEvent10[0] != null && this.iCurMode == 5)
				{
					// While in combat the offer is cancelled automatically and the sender is named
					// in a notice. No accept prompt is shown.
					if (GameCondition.IsEventCondition(eCondition.eC_Combat))
					{
						cnAvatarStatus cnAvatarStatus6 = (cnAvatarStatus)((Transform)cnEvent10[0]).GetComponent(typeof(cnAvatarStatus));
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL = default(sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL);
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL.iID_From = structT42.iID_From;
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL.iID_To = structT42.iID_To;
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL.iID_Request = this.mystatus.iID;
						CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL)), 318767139, sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL);
						// The sender's first and last name are joined with a space and substituted
						// for %s in the combat notice.
						priteLioNanocom.SendMessageBox(base.gameObject, 0, "%s wanted to trade with you, but you could not accept because you are in combat.", 1, null, string.Empty, string.Empty, new string[]
						{
							cnAvatarStatus6.szFirstName + " " + cnAvatarStatus6.szLastName
						});
					}
					else
					{
						cnAvatarStatus cnAvatarStatus7 = (cnAvatarStatus)((Transform)cnEvent10[0]).GetComponent(typeof(cnAvatarStatus));
						// The offer struct is attached to the prompt together with the
						// TradeOffer_OK and TradeOffer_Refusal callback names and the sender's
						// full name.
						priteLioNanocom.SendMessageBox(base.gameObject, 0, 26, 12, structT42, "TradeOffer_OK", "TradeOffer_Refusal", new string[]
						{
							cnAvatarStatus7.szFirstName + " " + cnAvatarStatus7.szLastName
						});
					}
				}
				else
				{
					sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL2 = default(sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL);
					sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL2.iID_From = structT42.iID_From;
					sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL2.iID_To = structT42.iID_To;
					sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL2.iID_Request = this.mystatus.iID;
					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL)), 318767139, sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL2);
				}
			}
			else
			{
				// Every rejecting reply copies iID_From and iID_To from the offer and sets
				// iID_Request to the local player's ID.
				sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL = default(sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL);
				sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL.iID_From = structT42.iID_From;
				sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL.iID_To = structT42.iID_To;
				sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL.iID_Request = this.mystatus.iID;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL)), 318767141, sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL);
			}
			break;
		}
		case 822083652U:
			// In mode 5 the trade window is opened (mode 9). Mode 9 itself receives the packet. In
			// any other mode the trade is cancelled.
			if (this.iCurMode == 5)
			{
				sP_FE2CL_REP_PC_TRADE_OFFER_SUCC structT43 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_SUCC>(0);
				// In mode 5, the client first requests a switch to mode 9 with event (2, 0), then
				// passes the packet type and struct to (2, 3, 1).
				CnEvent.SendEvent(new CnEvent(2, 0)
				{
					[0] = 9
				});
				Logger.Log("P_FE2CL_REP_PC_TRADE_OFFER_SUCC");
				CnEvent.SendEvent(new CnEvent(2, 3, 1), new object[] { 822083652, structT43 });
			}
			else if (this.iCurMode == 9)
			{
				this.ReceivePacketToMode(myEvent);
			}
			else
			{
				sP_FE2CL_REP_PC_TRADE_OFFER_SUCC structT44 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_SUCC>(0);
				// Outside modes 5 and 9, the IDs are logged and a cancel request, packet
				// 318767139, is sent back with the local player as requester.
				Logger.Log("csDefines.P_FE2CL_REP_PC_TRADE_OFFER: " + structT44.iID_From + " " + structT44.iID_To);
				// Every field of this struct is assigned before use, so it needs no default
				// initialiser. Adding a field to the struct would make this fail to compile.
				sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL4;
				sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL4.iID_From = structT44.iID_From;
				sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL4.iID_To = structT44.iID_To;
				sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL4.iID_Request = this.mystatus.iID;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL)), 318767139, sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL4);
			}
			break;
		case 822083889U:
			try
			{
				Logger.Log("P_FE2CL_REP_NPC_ATTACK_NPC");
				sP_FE2CL_REP_NPC_ATTACK_NPC structT45 = csSocketData.GetStructT<sP_FE2CL_REP_NPC_ATTACK_NPC>(0);
				Transform transform9 = NpcContainer.SearchNpc(structT45.iTargetNPCID);
				if (transform9)
				{
					NpcMoveController npcMoveController5 = (NpcMoveController)transform9.GetComponent(typeof(NpcMoveController));
					((Status)transform9.GetComponent(typeof(Status))).iCurHP = structT45.iRemainHP;
					CnEvent cnEvent11 = new CnEvent();
					// Slot 0 is fixed at damage type 7 and slot 2 names the local player's
					// Transform. This is the same slot layout as the damage events built in the
					// rocket and grenade hit handlers.
					cnEvent11[0] = 7;
					cnEvent11[1] = structT45.iDamage;
					cnEvent11[2] = this.myuser;
					npcMoveController5.Damage(cnEvent11);
					Logger.Log(string.Format("P_FE2CL_REP_NPC_ATTACK_NPC ATK EVENT SUCC iRemainHP: {0} ", structT45.iRemainHP));
				}
			}
			catch (Exception ex2)
			{
				Logger.LogError("sP_FE2CL_REP_NPC_ATTACK_NPC _ex: " + ((ex2 != null) ? ex2.ToString() : null));
			}
			break;
		case 822083890U:
			try
			{
				// The attendance GUI's content handler builds its view from the struct. A failure
				// anywhere in the chain is caught and logged, and the switch continues.
				sP_FE2CL_REP_ATTENDANCE_EVENT structT46 = csSocketData.GetStructT<sP_FE2CL_REP_ATTENDANCE_EVENT>(0);
				GuiHelper.GetGUI<PriteLio.AttendanceEventGui.AttendanceEventGui>().Content.ContentHandler.BuildEvent(structT46);
			}
			catch (Exception ex3)
			{
				Logger.LogError("sP_FE2CL_REP_ATTENDANCE_EVENT _ex: " + ((ex3 != null) ? ex3.ToString() : null));
			}
			break;
		case 822083891U:
			try
			{
				sP_FE2CL_REP_ITEM_CHEST_CONTENT structT47 = csSocketData.GetStructT<sP_FE2CL_REP_ITEM_CHEST_CONTENT>(0);
				// The chest drop items array is passed to the popup as it is. A failure is caught
				// and logged.
				PopupControll.recTuringPopup.BuildChestContents(structT47.aChestDropItems);
			}
			catch (Exception ex4)
			{
				Logger.LogError("sP_FE2CL_REP_ITEM_CHEST_CONTENT _ex: " + ((ex4 != null) ? ex4.ToString() : null));
			}
			break;
		case 822083896U:
			try
			{
				sP_FE2CL_REP_RANKING_PAGE structT48 = csSocketData.GetStructT<sP_FE2CL_REP_RANKING_PAGE>(0);
				// The ranking page slots and the total page count go to the ranking GUI together.
				GuiHelper.GetGUI<PriteLio.RankingGui.RankingGui>().Content.ContentHandler.BuildPage(structT48.aRankingSlots, structT48.iTotalPage);
				Logger.LogWarning("pageStruct.aRankingSlots.Length: " + structT48.aRankingSlots.Length.ToString());
			}
			catch (Exception ex5)
			{
				Logger.LogError("sP_FE2CL_REP_CASHSHOP_PAGE _ex: " + ((ex5 != null) ? ex5.ToString() : null));
			}
			break;
		case 822083897U:
			try
			{
				sP_FE2CL_REP_RANKING_PLAYER structT49 = csSocketData.GetStructT<sP_FE2CL_REP_RANKING_PLAYER>(0);
				GuiHelper.GetGUI<PriteLio.RankingGui.RankingGui>().Content.ContentHandler.ShowRankingPlayer(structT49);
			}
			catch (Exception ex6)
			{
				Logger.LogError("sP_FE2CL_REP_RANKING_PLAYER _ex: " + ((ex6 != null) ? ex6.ToString() : null));
			}
			break;
		case 822083898U:
			try
			{
				sP_FE2CL_REP_PLAYER_STATS structT50 = csSocketData.GetStructT<sP_FE2CL_REP_PLAYER_STATS>(0);
				// For the local player, both attributes and enchant levels are updated. Other
				// players get only enchant levels, and only if they are spawned and have a
				// cnAvatarStatus.
				if (structT50.iID == this.myavstatus.iID)
				{
					this.myavstatus.UpdateAttribute(structT50);
					this.myavstatus.UpdateEnchantLevels(structT50.aiEnchantLevels);
				}
				else
				{
					Transform transform10 = UserContainer.SearchPlayer(structT50.iID);
					if (transform10 != null)
					{
						cnAvatarStatus cnAvatarStatus8 = transform10.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
						if (cnAvatarStatus8 != null)
						{
							cnAvatarStatus8.UpdateEnchantLevels(structT50.aiEnchantLevels);
						}
					}
				}
			}
			catch (Exception ex7)
			{
				Logger.LogError("sP_FE2CL_REP_PLAYER_STATS _ex: " + ((ex7 != null) ? ex7.ToString() : null));
			}
			break;
		case 822083899U:
			try
			{
				sP_FE2CL_REP_ITEM_COLLECTION_REGISTER_SUCC structT51 = csSocketData.GetStructT<sP_FE2CL_REP_ITEM_COLLECTION_REGISTER_SUCC>(0);
				// Register and unregister results pass the slot number and item straight to
				// ItemCollectionManager.
				ItemCollectionManager.ApplyRegisterSucc(structT51.iSlotNum, structT51.Item);
			}
			catch (Exception ex8)
			{
				Logger.LogError("sP_FE2CL_REP_ITEM_COLLECTION_REGISTER_SUCC _ex: " + ((ex8 != null) ? ex8.ToString() : null));
			}
			break;
		case 822083900U:
			try
			{
				sP_FE2CL_REP_ITEM_COLLECTION_UNREGISTER_SUCC structT52 = csSocketData.GetStructT<sP_FE2CL_REP_ITEM_COLLECTION_UNREGISTER_SUCC>(0);
				ItemCollectionManager.ApplyUnregisterSucc(structT52.iSlotNum, structT52.Item);
			}
			catch (Exception ex9)
			{
				Logger.LogError("sP_FE2CL_REP_ITEM_COLLECTION_UNREGISTER_SUCC _ex: " + ((ex9 != null) ? ex9.ToString() : null));
			}
			break;
		case 822083901U:
			try
			{
				// A negative count from the server is clamped to zero, so the array allocation
				// cannot throw and the manager is seeded with an empty list. The same guard
				// appears on every list packet below.
				int iItemCnt = csSocketData.GetStructT<sP_FE2CL_REP_ITEM_COLLECTION_INFO>(0).iItemCnt;
				if (iItemCnt < 0)
				{
					iItemCnt = 0;
				}
				sItemBase[] array = new sItemBase[iItemCnt];
				// For example, with 3 items, a 12-byte header and a 20-byte sItemBase, the records
				// are read at offsets 12, 32 and 52.
				int num8 = Marshal.SizeOf(typeof(sP_FE2CL_REP_ITEM_COLLECTION_INFO));
				int num9 = Marshal.SizeOf(typeof(sItemBase));
				for (int num10 = 0; num10 < iItemCnt; num10++)
				{
					array[num10] = csSocketData.GetStructT<sItemBase>(num8 + num10 * num9);
				}
				ItemCollectionManager.SeedFromInfo(array);
			}
			catch (Exception ex10)
			{
				Logger.LogError("sP_FE2CL_REP_ITEM_COLLECTION_INFO _ex: " + ((ex10 != null) ? ex10.ToString() : null));
			}
			break;
		case 822083907U:
			try
			{
				int iCardCnt = csSocketData.GetStructT<sP_FE2CL_REP_MONSTERCARD_INFO>(0).iCardCnt;
				if (iCardCnt < 0)
				{
					iCardCnt = 0;
				}
				sMonsterCardState[] array2 = new sMonsterCardState[iCardCnt];
				int num11 = Marshal.SizeOf(typeof(sP_FE2CL_REP_MONSTERCARD_INFO));
				int num12 = Marshal.SizeOf(typeof(sMonsterCardState));
				for (int num13 = 0; num13 < iCardCnt; num13++)
				{
					array2[num13] = csSocketData.GetStructT<sMonsterCardState>(num11 + num13 * num12);
				}
				// The full card array is seeded first. The player's attributes are recomputed
				// afterwards only if myavstatus is set.
				MonsterCardManager.SeedFromInfo(array2);
				if (this.myavstatus != null)
				{
					// A default stats struct is passed only to make the player's attributes
					// recompute after monster cards change. It carries no server values.
					this.myavstatus.UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
				}
			}
			catch (Exception ex11)
			{
				Logger.LogError("sP_FE2CL_REP_MONSTERCARD_INFO _ex: " + ((ex11 != null) ? ex11.ToString() : null));
			}
			break;
		case 822083908U:
			try
			{
				MonsterCardManager.ApplyUnlockSucc(csSocketData.GetStructT<sP_FE2CL_REP_MONSTERCARD_UNLOCK_SUCC>(0).iCardID);
				if (this.myavstatus != null)
				{
					this.myavstatus.UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
				}
			}
			catch (Exception ex12)
			{
				Logger.LogError("sP_FE2CL_REP_MONSTERCARD_UNLOCK_SUCC _ex: " + ((ex12 != null) ? ex12.ToString() : null));
			}
			break;
		case 822083909U:
			try
			{
				sP_FE2CL_MONSTERCARD_KILL structT53 = csSocketData.GetStructT<sP_FE2CL_MONSTERCARD_KILL>(0);
				MonsterCardManager.ApplyKill(structT53.iCardID, structT53.iKills);
			}
			catch (Exception ex13)
			{
				Logger.LogError("sP_FE2CL_MONSTERCARD_KILL _ex: " + ((ex13 != null) ? ex13.ToString() : null));
			}
			break;
		case 822083912U:
			try
			{
				// The inspect packet reuses the sP_FE2CL_REP_MONSTERCARD_INFO header layout but
				// feeds SeedInspectFromInfo, and it does not recompute the local player's
				// attributes.
				int iCardCnt2 = csSocketData.GetStructT<sP_FE2CL_REP_MONSTERCARD_INFO>(0).iCardCnt;
				if (iCardCnt2 < 0)
				{
					iCardCnt2 = 0;
				}
				sMonsterCardState[] array3 = new sMonsterCardState[iCardCnt2];
				int num14 = Marshal.SizeOf(typeof(sP_FE2CL_REP_MONSTERCARD_INFO));
				int num15 = Marshal.SizeOf(typeof(sMonsterCardState));
				for (int num16 = 0; num16 < iCardCnt2; num16++)
				{
					array3[num16] = csSocketData.GetStructT<sMonsterCardState>(num14 + num16 * num15);
				}
				MonsterCardManager.SeedInspectFromInfo(array3);
			}
			catch (Exception ex14)
			{
				Logger.LogError("sP_FE2CL_REP_MONSTERCARD_INSPECT_INFO _ex: " + ((ex14 != null) ? ex14.ToString() : null));
			}
			break;
		case 822083902U:
			try
			{
				int iCnt = csSocketData.GetStructT<sP_FE2CL_BOT_DEBUG_LOCATIONS>(0).iCnt;
				if (iCnt < 0)
				{
					iCnt = 0;
				}
				int num17 = Marshal.SizeOf(typeof(sP_FE2CL_BOT_DEBUG_LOCATIONS));
				int num18 = Marshal.SizeOf(typeof(sBotDebugLoc));
				// Each location is split into three parallel arrays of ID, X and Y, all of length
				// iCnt, before being pushed to the world map.
				int[] array4 = new int[iCnt];
				int[] array5 = new int[iCnt];
				int[] array6 = new int[iCnt];
				for (int num19 = 0; num19 < iCnt; num19++)
				{
					sBotDebugLoc structT54 = csSocketData.GetStructT<sBotDebugLoc>(num17 + num19 * num18);
					array4[num19] = structT54.iID;
					array5[num19] = structT54.iX;
					array6[num19] = structT54.iY;
				}
				WorldMapMode.PushBotSnapshot(array4, array5, array6, iCnt);
			}
			catch (Exception ex15)
			{
				Logger.LogError("sP_FE2CL_BOT_DEBUG_LOCATIONS _ex: " + ((ex15 != null) ? ex15.ToString() : null));
			}
			break;
		case 822083926U:
			try
			{
				int iCnt2 = csSocketData.GetStructT<sP_FE2CL_REP_GM_ONLINE_LIST>(0).iCnt;
				if (iCnt2 < 0)
				{
					iCnt2 = 0;
				}
				int num20 = Marshal.SizeOf(typeof(sP_FE2CL_REP_GM_ONLINE_LIST));
				int num21 = Marshal.SizeOf(typeof(sGmOnlinePlayer));
				sGmOnlinePlayer[] array7 = new sGmOnlinePlayer[iCnt2];
				for (int num22 = 0; num22 < iCnt2; num22++)
				{
					array7[num22] = csSocketData.GetStructT<sGmOnlinePlayer>(num20 + num22 * num21);
				}
				PriteLio.GmItemGui.GmItemGui.PushOnlineList(array7, iCnt2);
			}
			catch (Exception ex16)
			{
				Logger.LogError("sP_FE2CL_REP_GM_ONLINE_LIST _ex: " + ((ex16 != null) ? ex16.ToString() : null));
			}
			break;
		case 822083931U:
			try
			{
				sP_FE2CL_REP_GM_UNUSED_LIST structT55 = csSocketData.GetStructT<sP_FE2CL_REP_GM_UNUSED_LIST>(0);
				int iCnt3 = structT55.iCnt;
				if (iCnt3 < 0)
				{
					iCnt3 = 0;
				}
				int num23 = Marshal.SizeOf(typeof(sP_FE2CL_REP_GM_UNUSED_LIST));
				int num24 = Marshal.SizeOf(typeof(sGmUnusedItem));
				sGmUnusedItem[] array8 = new sGmUnusedItem[iCnt3];
				for (int num25 = 0; num25 < iCnt3; num25++)
				{
					array8[num25] = csSocketData.GetStructT<sGmUnusedItem>(num23 + num25 * num24);
				}
				// iTotal and iOffset are passed as they are read from the header. Only the count
				// is clamped.
				PriteLio.GmItemGui.GmItemGui.PushUnusedList(array8, structT55.iTotal, structT55.iOffset, iCnt3);
			}
			catch (Exception ex17)
			{
				Logger.LogError("sP_FE2CL_REP_GM_UNUSED_LIST _ex: " + ((ex17 != null) ? ex17.ToString() : null));
			}
			break;
		case 822083903U:
			try
			{
				int iCnt4 = csSocketData.GetStructT<sP_FE2CL_REP_ITEM_LOCK_INFO>(0).iCnt;
				if (iCnt4 < 0)
				{
					iCnt4 = 0;
				}
				int num26 = Marshal.SizeOf(typeof(sP_FE2CL_REP_ITEM_LOCK_INFO));
				int num27 = Marshal.SizeOf(typeof(sLockSlot));
				int[] array9 = new int[iCnt4];
				for (int num28 = 0; num28 < iCnt4; num28++)
				{
					// Only iSlotNum is kept from each sLockSlot record. The bound-item list below
					// is reduced the same way.
					array9[num28] = csSocketData.GetStructT<sLockSlot>(num26 + num28 * num27).iSlotNum;
				}
				LockManager.SeedFromInfo(array9);
			}
			catch (Exception ex18)
			{
				Logger.LogError("sP_FE2CL_REP_ITEM_LOCK_INFO _ex: " + ((ex18 != null) ? ex18.ToString() : null));
			}
			break;
		case 822083927U:
			try
			{
				int iCnt5 = csSocketData.GetStructT<sP_FE2CL_REP_ITEM_BOUND_INFO>(0).iCnt;
				if (iCnt5 < 0)
				{
					iCnt5 = 0;
				}
				int num29 = Marshal.SizeOf(typeof(sP_FE2CL_REP_ITEM_BOUND_INFO));
				int num30 = Marshal.SizeOf(typeof(sBoundSlot));
				int[] array10 = new int[iCnt5];
				for (int num31 = 0; num31 < iCnt5; num31++)
				{
					array10[num31] = csSocketData.GetStructT<sBoundSlot>(num29 + num31 * num30).iSlotNum;
				}
				BoundManager.SeedFromInfo(array10);
			}
			catch (Exception ex19)
			{
				Logger.LogError("sP_FE2CL_REP_ITEM_BOUND_INFO _ex: " + ((ex19 != null) ? ex19.ToString() : null));
			}
			break;
		case 822083919U:
			try
			{
				sP_FE2CL_REP_FM_BOOST_INFO structT56 = csSocketData.GetStructT<sP_FE2CL_REP_FM_BOOST_INFO>(0);
				// The whole boost struct goes to FMBoostManager. No count or trailing records are
				// read.
				FMBoostManager.SeedFromInfo(structT56);
			}
			catch (Exception ex20)
			{
				Logger.LogError("sP_FE2CL_REP_FM_BOOST_INFO _ex: " + ((ex20 != null) ? ex20.ToString() : null));
			}
			break;
		case 822083920U:
			try
			{
				sP_FE2CL_REP_WEEKLY_LIMIT_INFO structT57 = csSocketData.GetStructT<sP_FE2CL_REP_WEEKLY_LIMIT_INFO>(0);
				int iCnt6 = structT57.iCnt;
				if (iCnt6 < 0)
				{
					iCnt6 = 0;
				}
				int num32 = Marshal.SizeOf(typeof(sP_FE2CL_REP_WEEKLY_LIMIT_INFO));
				int num33 = Marshal.SizeOf(typeof(sWeeklyLimit));
				sWeeklyLimit[] array11 = new sWeeklyLimit[iCnt6];
				for (int num34 = 0; num34 < iCnt6; num34++)
				{
					array11[num34] = csSocketData.GetStructT<sWeeklyLimit>(num32 + num34 * num33);
				}
				// iWeekStart from the header is passed along with the parsed weekly limits.
				WeeklyLimitManager.SeedFromInfo(structT57.iWeekStart, array11);
			}
			catch (Exception ex21)
			{
				Logger.LogError("sP_FE2CL_REP_WEEKLY_LIMIT_INFO _ex: " + ((ex21 != null) ? ex21.ToString() : null));
			}
			break;
		case 822083916U:
			try
			{
				int iCnt7 = csSocketData.GetStructT<sP_FE2CL_REP_ITEM_DYE_INFO>(0).iCnt;
				if (iCnt7 < 0)
				{
					iCnt7 = 0;
				}
				int num35 = Marshal.SizeOf(typeof(sP_FE2CL_REP_ITEM_DYE_INFO));
				int num36 = Marshal.SizeOf(typeof(sDyeSlot));
				sDyeSlot[] array12 = new sDyeSlot[iCnt7];
				for (int num37 = 0; num37 < iCnt7; num37++)
				{
					array12[num37] = csSocketData.GetStructT<sDyeSlot>(num35 + num37 * num36);
				}
				DyeManager.SeedFromInfo(array12);
			}
			catch (Exception ex22)
			{
				Logger.LogError("sP_FE2CL_REP_ITEM_DYE_INFO _ex: " + ((ex22 != null) ? ex22.ToString() : null));
			}
			break;
		case 822083918U:
			try
			{
				sP_FE2CL_PC_TRADE_ITEM_DYE structT58 = csSocketData.GetStructT<sP_FE2CL_PC_TRADE_ITEM_DYE>(0);
				// The trading player's ID, trade slot and colour are forwarded to DyeManager.
				DyeManager.SetTradeDye(structT58.iPC_ID, structT58.iTradeSlotNum, structT58.iColor);
			}
			catch (Exception ex23)
			{
				Logger.LogError("sP_FE2CL_PC_TRADE_ITEM_DYE _ex: " + ((ex23 != null) ? ex23.ToString() : null));
			}
			break;
		case 822083928U:
			try
			{
				sP_FE2CL_STREETSTALL_INFO structT59 = csSocketData.GetStructT<sP_FE2CL_STREETSTALL_INFO>(0);
				StallManager.Apply(structT59);
			}
			catch (Exception ex24)
			{
				Logger.LogError("sP_FE2CL_STREETSTALL_INFO _ex: " + ((ex24 != null) ? ex24.ToString() : null));
			}
			break;
		case 822083933U:
			try
			{
				sP_FE2CL_STREETSTALL_PRICE_HINT structT60 = csSocketData.GetStructT<sP_FE2CL_STREETSTALL_PRICE_HINT>(0);
				StallManager.ApplyPriceHint(structT60);
			}
			catch (Exception ex25)
			{
				Logger.LogError("sP_FE2CL_STREETSTALL_PRICE_HINT _ex: " + ((ex25 != null) ? ex25.ToString() : null));
			}
			break;
		case 822083929U:
			try
			{
				sP_FE2CL_REP_PC_RECUSTOMIZE_SUCC structT61 = csSocketData.GetStructT<sP_FE2CL_REP_PC_RECUSTOMIZE_SUCC>(0);
				// The recustomize result goes to game mode 3 only if that slot exists and carries
				// a CnCharCreationMode. Otherwise it is dropped.
				if (this.GameModes[3] != null)
				{
					CnCharCreationMode cnCharCreationMode = this.GameModes[3].GetComponent(typeof(CnCharCreationMode)) as CnCharCreationMode;
					if (cnCharCreationMode != null)
					{
						cnCharCreationMode.OnRecustomizeSucc(structT61);
					}
				}
			}
			catch (Exception ex26)
			{
				Logger.LogError("sP_FE2CL_REP_PC_RECUSTOMIZE_SUCC _ex: " + ((ex26 != null) ? ex26.ToString() : null));
			}
			break;
		case 822083930U:
			try
			{
				sP_FE2CL_REP_PC_RECUSTOMIZE_FAIL structT62 = csSocketData.GetStructT<sP_FE2CL_REP_PC_RECUSTOMIZE_FAIL>(0);
				if (this.GameModes[3] != null)
				{
					CnCharCreationMode cnCharCreationMode2 = this.GameModes[3].GetComponent(typeof(CnCharCreationMode)) as CnCharCreationMode;
					if (cnCharCreationMode2 != null)
					{
						cnCharCreationMode2.OnRecustomizeFail(structT62.iErrorCode);
					}
				}
			}
			catch (Exception ex27)
			{
				Logger.LogError("sP_FE2CL_REP_PC_RECUSTOMIZE_FAIL _ex: " + ((ex27 != null) ? ex27.ToString() : null));
			}
			break;
		case 822083932U:
			try
			{
				sP_FE2CL_PC_ROLE_TAGS structT63 = csSocketData.GetStructT<sP_FE2CL_PC_ROLE_TAGS>(0);
				int iCnt8 = structT63.iCnt;
				if (iCnt8 < 0)
				{
					iCnt8 = 0;
				}
				int num38 = Marshal.SizeOf(typeof(sP_FE2CL_PC_ROLE_TAGS));
				int num39 = Marshal.SizeOf(typeof(sPlayerRoleTag));
				RoleTagManager.Tag[] array13 = new RoleTagManager.Tag[iCnt8];
				for (int num40 = 0; num40 < iCnt8; num40++)
				{
					sPlayerRoleTag structT64 = csSocketData.GetStructT<sPlayerRoleTag>(num38 + num40 * num39);
					array13[num40].Label = structT64.szLabel;
					array13[num40].Color = structT64.iColor;
				}
				// The player's tags and iNameFx are handed over together in a single SetState
				// call.
				RoleTagManager.SetState(structT63.iPC_ID, array13, structT63.iNameFx);
			}
			catch (Exception ex28)
			{
				Logger.LogError("sP_FE2CL_PC_ROLE_TAGS _ex: " + ((ex28 != null) ? ex28.ToString() : null));
			}
			break;
		case 822083917U:
			try
			{
				sP_FE2CL_PC_DYE_STATE structT65 = csSocketData.GetStructT<sP_FE2CL_PC_DYE_STATE>(0);
				DyeManager.ApplyRemoteState(structT65.iPC_ID, structT65.aiDyeColors);
			}
			catch (Exception ex29)
			{
				Logger.LogError("sP_FE2CL_PC_DYE_STATE _ex: " + ((ex29 != null) ? ex29.ToString() : null));
			}
			break;
		case 822083921U:
			try
			{
				sP_FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC structT66 = csSocketData.GetStructT<sP_FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC>(0);
				PriteLio.DissasemblerGui.DissasemblerGui dissasemblerGui = GuiHelper.GetGUI<PriteLio.DissasemblerGui.DissasemblerGui>();
				if (dissasemblerGui != null)
				{
					dissasemblerGui.DissasemblerGuiHandler.OnBreakSucc(structT66);
				}
			}
			catch (Exception ex30)
			{
				Logger.LogError("sP_FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC _ex: " + ((ex30 != null) ? ex30.ToString() : null));
			}
			break;
		case 822083922U:
			try
			{
				sP_FE2CL_REP_PC_DISMANTLE_ITEMS_FAIL structT67 = csSocketData.GetStructT<sP_FE2CL_REP_PC_DISMANTLE_ITEMS_FAIL>(0);
				PriteLio.DissasemblerGui.DissasemblerGui dissasemblerGui2 = GuiHelper.GetGUI<PriteLio.DissasemblerGui.DissasemblerGui>();
				if (dissasemblerGui2 != null)
				{
					dissasemblerGui2.DissasemblerGuiHandler.OnBreakFail(structT67.iErrorCode);
				}
			}
			catch (Exception ex31)
			{
				Logger.LogError("sP_FE2CL_REP_PC_DISMANTLE_ITEMS_FAIL _ex: " + ((ex31 != null) ? ex31.ToString() : null));
			}
			break;
		case 822083910U:
		{
			sP_FE2CL_REP_PC_DND_STATE structT68 = csSocketData.GetStructT<sP_FE2CL_REP_PC_DND_STATE>(0);
			if (cnOption.socialOption != null)
			{
				// A non-zero value turns do-not-disturb on. The check is not inverted, unlike the
				// inspect and buddy-warp flags.
				cnOption.socialOption.bDoNotDisturb = (structT68.iDoNotDisturb != 0);
			}
			break;
		}
		case 822083913U:
		{
			sP_FE2CL_REP_PC_INSPECT_STATE structT69 = csSocketData.GetStructT<sP_FE2CL_REP_PC_INSPECT_STATE>(0);
			if (cnOption.socialOption != null)
			{
				// The server sends a block flag while the option stores permission, so a zero
				// block flag means inspection is allowed. The same inversion applies to buddy warp
				// below.
				cnOption.socialOption.bInspect = (structT69.iBlockInspect == 0);
			}
			break;
		}
		case 822083915U:
		{
			sP_FE2CL_REP_PC_BUDDY_WARP_STATE structT70 = csSocketData.GetStructT<sP_FE2CL_REP_PC_BUDDY_WARP_STATE>(0);
			if (cnOption.socialOption != null)
			{
				cnOption.socialOption.bBuddyWarp = (structT70.iBlockBuddyWarp == 0);
			}
			break;
		}
		case 822083914U:
			try
			{
				sP_FE2CL_REP_VOICE_INFO structT71 = csSocketData.GetStructT<sP_FE2CL_REP_VOICE_INFO>(0);
				// The enabled flag, port and token array are passed to VoiceManager unchanged.
				VoiceManager.ApplyServerInfo(structT71.iEnabled, structT71.iPort, structT71.aToken);
			}
			catch (Exception ex32)
			{
				Logger.LogError("sP_FE2CL_REP_VOICE_INFO _ex: " + ((ex32 != null) ? ex32.ToString() : null));
			}
			break;
		case 822083923U:
		{
			sP_FE2CL_REP_SERVER_TIME structT72 = csSocketData.GetStructT<sP_FE2CL_REP_SERVER_TIME>(0);
			// Only iSecondsOfDay from the packet is used to sync ServerClock.
			ServerClock.Sync(structT72.iSecondsOfDay);
			break;
		}
		case 822083925U:
			try
			{
				sP_FE2CL_REP_PC_REPEAT_QUEST_FLAG structT73 = csSocketData.GetStructT<sP_FE2CL_REP_PC_REPEAT_QUEST_FLAG>(0);
				// The repeat periods are set on RepeatMissionStyle before the flags reach the
				// mission manager. The flags are skipped if the manager lookup returns null.
				RepeatMissionStyle.SetPeriods(structT73.aRepeatPeriod);
				cnMissionManager cnMissionManager2 = (GlobalManager.GetManager(12).GetComponent(typeof(cnMissionManager)) as cnMissionManager);
				if (cnMissionManager2 != null)
				{
					cnMissionManager2.SetRepeatQuestFlags(structT73.aRepeatQuestFlag);
				}
			}
			catch (Exception ex33)
			{
				Logger.LogError("sP_FE2CL_REP_PC_REPEAT_QUEST_FLAG _ex: " + ((ex33 != null) ? ex33.ToString() : null));
			}
			break;
		case 822083924U:
		{
			sP_FE2CL_CHAR_TIME_BUFF_TIME_INFO structT74 = csSocketData.GetStructT<sP_FE2CL_CHAR_TIME_BUFF_TIME_INFO>(0);
			PriteLioSkillBuffIcon.SetNpcBuffTimer(structT74.eCT, structT74.iID, structT74.iTB_ID, structT74.iTimeLeftMs);
			break;
		}
		case 822083911U:
		{
			sP_FE2CL_REP_PC_HIDE_EQUIP_STATE structT75 = csSocketData.GetStructT<sP_FE2CL_REP_PC_HIDE_EQUIP_STATE>(0);
			HideManager.SeedFromFlags(structT75.iHideFlags);
			break;
		}
		case 822083904U:
		{
			sP_FE2CL_REP_PVP_INVITE structT76 = csSocketData.GetStructT<sP_FE2CL_REP_PVP_INVITE>(0);
			// An invite from a blocked player, or one that arrives while do-not-disturb is on or
			// duels are switched off, is answered with an immediate decline. No prompt is shown.
			if (!this.IsBlocked(structT76.iID_From) && !cnOption.socialOption.bDoNotDisturb && cnOption.socialOption.bPvp)
			{
				// This placeholder name is used when the inviter is not spawned nearby.
				string text = "A player";
				Transform transform11 = UserContainer.SearchPlayer(structT76.iID_From);
				if (transform11 != null)
				{
					cnAvatarStatus cnAvatarStatus9 = transform11.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
					if (cnAvatarStatus9 != null)
					{
						text = cnAvatarStatus9.szFirstName + " " + cnAvatarStatus9.szLastName;
					}
				}
				// The invite struct is attached to the prompt together with the PVPInvite_OK and
				// PVPInvite_Cancel callback names and the inviter's name.
				priteLioNanocom.SendMessageBox("PVP Duel Request", null, base.gameObject, 0, "%s challenges you to a PVP duel! Accept?", 12, structT76, "PVPInvite_OK", "PVPInvite_Cancel", new string[] { text });
			}
			else
			{
				// bAccept 0 declines the invite, and iID_From identifies the inviter being
				// answered.
				sP_CL2FE_REQ_PVP_INVITE_ANSWER sP_CL2FE_REQ_PVP_INVITE_ANSWER = default(sP_CL2FE_REQ_PVP_INVITE_ANSWER);
				sP_CL2FE_REQ_PVP_INVITE_ANSWER.iID_From = structT76.iID_From;
				sP_CL2FE_REQ_PVP_INVITE_ANSWER.bAccept = 0;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PVP_INVITE_ANSWER)), 318767282, sP_CL2FE_REQ_PVP_INVITE_ANSWER);
			}
			break;
		}
		case 822083905U:
		{
			sP_FE2CL_PVP_START structT77 = csSocketData.GetStructT<sP_FE2CL_PVP_START>(0);
			// Raising the generation before starting the countdown lets an older countdown
			// coroutine detect, through the generation it was started with, that a newer start or
			// end has superseded it.
			this.pvpGen++;
			// pvpOpponentID is reset to 0 even though the packet carries an opponent. That ID is
			// passed to PVPCountdown instead, and bPvpActive is raised before the countdown runs.
			pvpOpponentID = 0;
			bPvpActive = true;
			base.StartCoroutine(this.PVPCountdown(structT77.iOpponentID, this.pvpGen));
			break;
		}
		case 822083906U:
		{
			sP_FE2CL_PVP_END structT78 = csSocketData.GetStructT<sP_FE2CL_PVP_END>(0);
			// Raising the generation here also invalidates any countdown still running from the
			// matching start.
			this.pvpGen++;
			pvpOpponentID = 0;
			bPvpActive = false;
			// Own PC attack is switched off before the result notice is chosen.
			this.SetOwnAttackPC(false);
			// With no local status the ID is 0. A non-zero winner then always reads as defeat, and
			// a winner of 0 reads as a draw.
			int num41 = this.mystatus != null ? this.mystatus.iID : 0;
			string text2;
			if (structT78.iWinnerID == 0)
			{
				text2 = "PVP Draw!";
			}
			else if (structT78.iWinnerID == num41)
			{
				text2 = "PVP Victory!";
			}
			else
			{
				text2 = "PVP Defeat!";
			}
			// The notice stays up for 4 seconds. For example, iWinnerID 0 always gives PVP Draw!,
			// even when the local ID is also 0, because the draw test comes first.
			this.ShowPvpNotice(text2, 4f);
			break;
		}
		case 822083653U:
			Logger.Log("P_FE2CL_REP_PC_TRADE_OFFER_REFUSAL: " + this.iCurMode.ToString());
			// In mode 5 the refusal is shown only if someone else refused. The local player's own
			// refusal shows nothing.
			if (this.iCurMode == 5)
			{
				sP_FE2CL_REP_PC_TRADE_OFFER_REFUSAL structT79 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_REFUSAL>(0);
				if (structT79.iID_Request != this.mystatus.iID)
				{
					// The name shown is that of iID_To. If that player is not spawned, "unknown"
					// is used instead.
					Transform transform12 = UserContainer.SearchPlayer(structT79.iID_To);
					if (transform12)
					{
						cnAvatarStatus cnAvatarStatus10 = (cnAvatarStatus)transform12.GetComponent(typeof(cnAvatarStatus));
						priteLioNanocom.SendMessageBox(base.gameObject, 0, 27, 1, null, string.Empty, string.Empty, new string[]
						{
							cnAvatarStatus10.szFirstName + " " + cnAvatarStatus10.szLastName
						});
					}
					else
					{
						priteLioNanocom.SendMessageBox(base.gameObject, 0, 27, 1, null, string.Empty, string.Empty, new string[]
						{
							"unknown"
						});
					}
				}
			}
			else
			{
				this.ReceivePacketToMode(myEvent);
			}
			break;
		case 822083654U:
		{
			sP_FE2CL_REP_PC_TRADE_OFFER_ABORT structT80 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_ABORT>(0);
			Logger.Log("P_FE2CL_REP_PC_TRADE_OFFER_ABORT: " + structT80.iErrorCode.ToString());
			priteLioNanocom.SendMessageBox(base.gameObject, 0, "Trade cancelled.", 1, null, string.Empty, string.Empty, null);
			// Outside mode 5, the abort is also passed to the active mode after the message is
			// shown.
			if (this.iCurMode != 5)
			{
				this.ReceivePacketToMode(myEvent);
			}
			break;
		}
		case 822083656U:
			// Two confirm-cancel packet types log the same text in mode 5, but only this one also
			// shows the cancelled message. Outside mode 5 both go to the mode.
			if (this.iCurMode == 5)
			{
				Logger.Log("P_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL");
				priteLioNanocom.SendMessageBox(base.gameObject, 0, "Trade cancelled.", 1, null, string.Empty, string.Empty, null);
			}
			else
			{
				this.ReceivePacketToMode(myEvent);
			}
			break;
		case 822083659U:
			if (this.iCurMode == 5)
			{
				Logger.Log("P_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL");
			}
			else
			{
				this.ReceivePacketToMode(myEvent);
			}
			break;
		case 822083667U:
		{
			// The flag is set before the create event is broadcast, so listeners to that event
			// already see it.
			NanoFreeTuningMode nanoFreeTuningMode = this.GameModes[22].GetComponent(typeof(NanoFreeTuningMode)) as NanoFreeTuningMode;
			nanoFreeTuningMode.bKilledFusion = true;
			sP_FE2CL_REP_PC_NANO_CREATE_SUCC structT81 = csSocketData.GetStructT<sP_FE2CL_REP_PC_NANO_CREATE_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 20)
			{
				[0] = structT81
			});
			// The new nano is written to location 5 at slot iID - 1, so nano ID 1 lands in slot 0.
			// Slot 4 of the event is set to 0.
			CnEvent.SendEvent(new CnEvent(5, 16, 2)
			{
				[0] = 5,
				[1] = 0,
				[2] = structT81.Nano.iID - 1,
				[3] = structT81.Nano,
				[4] = 0
			});
			CnEvent.SendEvent(new CnEvent(12, 19)
			{
				[0] = 1
			});
			// If bNanoUp is false, event (12, 28) is sent. If it is true, a tune request goes out
			// only while iMaxNano is at least the player's level.
			if (!bNanoUp)
			{
				CnEvent.SendEvent(new CnEvent(12, 28));
			}
			else if (iMaxNano >= this.mystatus.iLevel)
			{
				cnNanoDisplayInfo cnNanoDisplayInfo = new cnNanoDisplayInfo();
				cnNanoDisplayInfo.SetData(19, structT81.Nano.iID, 0, this.mystatus.iLevel, false);
				sP_CL2FE_REQ_NANO_TUNE sP_CL2FE_REQ_NANO_TUNE = default(sP_CL2FE_REQ_NANO_TUNE);
				sP_CL2FE_REQ_NANO_TUNE.iNanoID = (short)cnNanoDisplayInfo.iID;
				// The request always uses the first tune option that SetData produced.
				sP_CL2FE_REQ_NANO_TUNE.iTuneID = (short)cnNanoDisplayInfo.arrTuneInfo[0].iTuneNum;
				// The tune request is wrapped in a new csSocketData and sent through event (3, 2)
				// rather than through CnEvent.SendPacket.
				CnEvent cnEvent12 = new CnEvent(3, 2);
				csSocketData csSocketData2 = new csSocketData();
				csSocketData2.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_TUNE)), 318767120);
				csSocketData2.SetStruct(sP_CL2FE_REQ_NANO_TUNE, 0);
				cnEvent12[0] = csSocketData2;
				CnEvent.SendEvent(cnEvent12);
				// Once iMaxNano equals the player's level, bNanoUp is cleared, so later creates
				// take the (12, 28) branch.
				if (iMaxNano == this.mystatus.iLevel)
				{
					bNanoUp = false;
				}
			}
			this.ReceivePacketToMode(myEvent);
			// The status updater from GlobalManager is given the level carried in the create
			// packet.
			GlobalManager.Instance().DiscordStatusUpdater.OnLevelChange(structT81.iPC_Level);
			break;
		}
		case 822083680U:
		{
			sP_FE2CL_CHAR_TIME_BUFF_TIME_OUT structT82 = csSocketData.GetStructT<sP_FE2CL_CHAR_TIME_BUFF_TIME_OUT>(0);
			// Only character types 1 and 2 are handled here. The condition bit flag is replaced as
			// a whole before UpdateSkillBuff runs.
			if (structT82.eCT == 1)
			{
				Transform transform13 = UserContainer.SearchPlayer(structT82.iID);
				if (transform13)
				{
					Status status2 = (Status)transform13.GetComponent(typeof(Status));
					status2.iSkillconditionBitFlag = structT82.iConditionBitFlag;
					status2.UpdateSkillBuff();
					// A player with a cnOwnAvatarStatus component gets event (2, 4, 16) with 5.
					// Other players, like NPCs below, get (2, 4, 18) with their Transform.
					if (transform13.GetComponent(typeof(cnOwnAvatarStatus)) != null)
					{
						CnEvent.SendEvent(new CnEvent(2, 4, 16)
						{
							[0] = 5
						});
					}
					else
					{
						CnEvent.SendEvent(new CnEvent(2, 4, 18)
						{
							[0] = transform13
						});
					}
				}
			}
			else if (structT82.eCT == 2)
			{
				Transform transform14 = NpcContainer.SearchNpc(structT82.iID);
				if (transform14)
				{
					Status status3 = (Status)transform14.GetComponent(typeof(Status));
					status3.iSkillconditionBitFlag = structT82.iConditionBitFlag;
					status3.UpdateSkillBuff();
					CnEvent.SendEvent(new CnEvent(2, 4, 18)
					{
						[0] = transform14
					});
				}
			}
			break;
		}
		case 822083681U:
		{
			sP_FE2CL_REP_PC_GIVE_ITEM_SUCC structT83 = csSocketData.GetStructT<sP_FE2CL_REP_PC_GIVE_ITEM_SUCC>(0);
			// Location 4 skips both the slot update and the (11, 6) event. Quick items are
			// refreshed and the mode is notified in every case.
			if (structT83.eIL != 4)
			{
				CnEvent cnEvent13 = new CnEvent(5, 16, 2);
				cnEvent13[0] = structT83.eIL;
				cnEvent13[1] = 0;
				cnEvent13[2] = structT83.iSlotNum;
				cnEvent13[3] = structT83.Item;
				Logger.Log(string.Concat(new object[] { "P_FE2CL_REP_PC_GIVE_ITEM_SUCC ", structT83.iSlotNum, " ", structT83.Item.iID, " ", structT83.Item.iOpt }));
				CnEvent.SendEvent(cnEvent13);
				CnEvent.SendEvent(new CnEvent(11, 6));
			}
			InventoryManagerScript.RefreshAllQuickitems();
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083682U:
			break;
		// These cases forward the raw socket data on event group 14. The packet-to-subtype mapping
		// is not sequential, so each case has to keep its own subtype.
		case 822083683U:
			CnEvent.SendEvent(new CnEvent(14, 1)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083686U:
			CnEvent.SendEvent(new CnEvent(14, 13)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083687U:
			CnEvent.SendEvent(new CnEvent(14, 10)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083688U:
			CnEvent.SendEvent(new CnEvent(14, 11)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083689U:
			CnEvent.SendEvent(new CnEvent(14, 3)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083690U:
			CnEvent.SendEvent(new CnEvent(14, 4)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083691U:
			CnEvent.SendEvent(new CnEvent(14, 2)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083693U:
			CnEvent.SendEvent(new CnEvent(14, 7)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083695U:
			CnEvent.SendEvent(new CnEvent(14, 8)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083696U:
			CnEvent.SendEvent(new CnEvent(14, 14)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083697U:
			CnEvent.SendEvent(new CnEvent(14, 5)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083699U:
			CnEvent.SendEvent(new CnEvent(14, 6)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083700U:
			CnEvent.SendEvent(new CnEvent(14, 15)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083701U:
		{
			sP_FE2CL_PC_JUMPPAD structT84 = csSocketData.GetStructT<sP_FE2CL_PC_JUMPPAD>(0);
			if (structT84.iPC_ID == this.mystatus.iID)
			{
				this.SyncEpElement(structT84.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController4 = (UserMoveController)UserContainer.SearchPlayer(structT84.iPC_ID).GetComponent(typeof(UserMoveController));
				if (userMoveController4)
				{
					userMoveController4.JumpPad(structT84);
				}
				this.SyncEpElement(structT84.iSvrTime, false);
			}
			break;
		}
		case 822083702U:
		{
			// Launcher and zipline events are sent for every player, including the local one, and
			// then synchronised by server time.
			sP_FE2CL_PC_LAUNCHER structT85 = csSocketData.GetStructT<sP_FE2CL_PC_LAUNCHER>(0);
			CnEvent.SendEvent(new CnEvent(5, 8, 17)
			{
				[0] = structT85.iPC_ID,
				[1] = structT85
			});
			this.SyncEpElement(structT85.iSvrTime, false);
			break;
		}
		case 822083703U:
		{
			sP_FE2CL_PC_ZIPLINE structT86 = csSocketData.GetStructT<sP_FE2CL_PC_ZIPLINE>(0);
			CnEvent.SendEvent(new CnEvent(5, 8, 15)
			{
				[0] = structT86.iPC_ID,
				[1] = structT86
			});
			this.SyncEpElement(structT86.iSvrTime, false);
			break;
		}
		case 822083704U:
		{
			sP_FE2CL_PC_MOVEPLATFORM structT87 = csSocketData.GetStructT<sP_FE2CL_PC_MOVEPLATFORM>(0);
			if (structT87.iPC_ID == this.mystatus.iID)
			{
				this.SyncEpElement(structT87.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController5 = (UserMoveController)UserContainer.SearchPlayer(structT87.iPC_ID).GetComponent(typeof(UserMoveController));
				if (userMoveController5)
				{
					userMoveController5.MovePlatform(structT87);
				}
				this.SyncEpElement(structT87.iSvrTime, false);
			}
			break;
		}
		case 822083705U:
		{
			sP_FE2CL_PC_SLOPE structT88 = csSocketData.GetStructT<sP_FE2CL_PC_SLOPE>(0);
			if (structT88.iPC_ID == this.mystatus.iID)
			{
				this.SyncEpElement(structT88.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController6 = (UserMoveController)UserContainer.SearchPlayer(structT88.iPC_ID).GetComponent(typeof(UserMoveController));
				if (userMoveController6)
				{
					userMoveController6.MoveSlope(structT88);
				}
				this.SyncEpElement(structT88.iSvrTime, false);
			}
			break;
		}
		case 822083706U:
		{
			sP_FE2CL_PC_STATE_CHANGE structT89 = csSocketData.GetStructT<sP_FE2CL_PC_STATE_CHANGE>(0);
			Transform transform15 = UserContainer.SearchPlayer(structT89.iPC_ID);
			if (transform15)
			{
				// Only mode 28 is told about state changes.
				if (this.CurrentMode == this.GameModes[28])
				{
					// Event (2, 3, 7) gets the player ID and the state cast to int.
					CnEvent.SendEvent(new CnEvent(2, 3, 7), new object[]
					{
						structT89.iPC_ID,
						(int)structT89.iState
					});
				}
				Status status4 = (Status)transform15.GetComponent(typeof(Status));
				cnAvatarAnimation cnAvatarAnimation3 = (cnAvatarAnimation)transform15.GetComponent(typeof(cnAvatarAnimation));
				cnAvatarStatus cnAvatarStatus11 = (cnAvatarStatus)transform15.GetComponent(typeof(cnAvatarStatus));
				// State 6 puts the avatar into inventory pose. Every other state takes it out.
				if (structT89.iState == 6)
				{
					cnAvatarAnimation3.SetInvenMode(true);
				}
				else
				{
					cnAvatarAnimation3.SetInvenMode(false);
				}
				// SetStreetStore receives every state value, including the vehicle and inventory
				// states handled around it.
				status4.SetStreetStore(structT89.iState);
				if (structT89.iState == 8)
				{
					// The local player's own mount is handled by the vehicle-on packet, so here
					// only other players mount.
					if (((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID != structT89.iPC_ID)
					{
						cnAvatarStatus11.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, false);
						ItemElement itemElement3 = (ItemElement)TableContainer.GetTableData(26, 0, cnAvatarStatus11.iEquipSlot[8]);
						cnAvatarAnimation3.iVehicle = itemElement3.m_iEquipType;
						Debug.Log("Vehicle StartCoroutine" + structT89.iPC_ID.ToString());
						cnAvatarAnimation3.AvatarMoveForce(0);
						base.StartCoroutine(this.LoadVehicle(transform15));
						status4.UpdateVehicleSpd();
					}
				}
				else if (structT89.iState == 3 || structT89.iState == 1 || structT89.iState == 2 || structT89.iState == 0)
				{
					cnAvatarStatus11.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, true);
					cnAvatarAnimation3.iVehicle = 0;
					cnAvatarAnimation3.AvatarMoveForce(0);
					if (cnAvatarStatus11.VehicleObj)
					{
						Debug.Log("Vehicle Destroy");
						GameObject vehicleObj3 = cnAvatarStatus11.VehicleObj;
						cnAvatarStatus11.VehicleObj = null;
						base.StartCoroutine(this.FadeOutVehicle(vehicleObj3, 0.3f, cnAvatarStatus11.iVehicleType));
					}
					else
					{
						Debug.Log("Vehicle StopCoroutine");
						base.StopCoroutine("LoadVehicle");
					}
					// Vehicle speed is refreshed after any unmount. After a mount it is refreshed
					// only for other players.
					status4.UpdateVehicleSpd();
				}
			}
			break;
		}
		case 822083707U:
			CnEvent.SendEvent(new CnEvent(14, 12)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083708U:
		{
			sP_FE2CL_REP_REWARD_ITEM structT90 = csSocketData.GetStructT<sP_FE2CL_REP_REWARD_ITEM>(0);
			// flag2 records whether any reward in this packet was a quest item of type 8.
			bool flag2 = false;
			// The reward records follow the header as an array of sItemReward, one per item. The
			// count is cast to int before the loop.
			int iItemCnt2 = (int)structT90.iItemCnt;
			for (int num42 = 0; num42 < iItemCnt2; num42++)
			{
				sItemReward structT91 = csSocketData.GetStructT<sItemReward>(Marshal.SizeOf(typeof(sP_FE2CL_REP_REWARD_ITEM)) + Marshal.SizeOf(typeof(sItemReward)) * num42);
				// While the quick chest is open, every reward is forced to notify. The flag is
				// cleared after the loop, so it affects only this one packet.
				if (InventoryManagerScript.bQuickChestOpen)
				{
					structT91.iNotify = 1;
				}
				Logger.Log(string.Concat(new object[]
				{
					"item reward : ",
					structT91.sItem.iType,
					" id: ",
					structT91.sItem.iID,
					" count: ",
					iItemCnt2
				}));
				// Each reward is written to its own location and slot through (5, 16, 2) with slot
				// 1 set to 0.
				CnEvent cnEvent14 = new CnEvent(5, 16, 2);
				cnEvent14[0] = structT91.eIL;
				cnEvent14[1] = 0;
				cnEvent14[2] = structT91.iSlotNum;
				cnEvent14[3] = structT91.sItem;
				// The flag is raised only around this single inventory update so the reward effect
				// fires for it. It is then cleared so later, unrelated updates do not trigger it.
				ItemFx.RewardArmed = true;
				CnEvent.SendEvent(cnEvent14);
				ItemFx.RewardArmed = false;
				// Item type 8 takes the quest item path: the mission is notified and the NPC
				// dialogue gets the item ID. Other types show the reward notice and sound.
				if (structT91.sItem.iType == 8)
				{
					Logger.Log(string.Concat(new object[]
					{
						"Quest item receive : ",
						structT91.sItem.iID,
						",npc id ",
						structT90.iNPC_TypeID,
						",Task id ",
						structT90.iTaskID
					}));
					CnEvent.SendEvent(new CnEvent(12, 3)
					{
						[0] = structT91.sItem.iID
					});
					if (structT90.iNPC_TypeID > 0)
					{
						CnEvent.SendEvent(new CnEvent(2, 4, 22)
						{
							[0] = 5,
							[1] = structT90.iNPC_TypeID,
							[2] = (int)structT91.sItem.iID,
							[3] = structT90.iTaskID
						});
					}
					flag2 = true;
				}
				else
				{
					CnEvent.SendEvent(new CnEvent(2, 4, 14)
					{
						[0] = 5,
						[1] = structT91
					});
					// First-use condition 2 is checked once for each non-quest reward. Conditions
					// 26, 13, 19 and 20 are checked once per packet from its totals.
					cnFirstUseSysManager.CheckCondition(2);
					// Type 0 plays the weapon sound. Types up to 3, which includes any negative
					// value, play the clothing sound. Types above 3 play none.
					if (structT91.sItem.iType == 0)
					{
						SoundUtil.Playsound("Weapon_Unequipped");
					}
					else if (structT91.sItem.iType <= 3)
					{
						SoundUtil.Playsound("Clothing_Unequipped");
					}
				}
			}
			// Quick items are refreshed once, after all rewards in the packet have been written.
			InventoryManagerScript.RefreshAllQuickitems();
			InventoryManagerScript.bQuickChestOpen = false;
			// With no quest item in the packet but an NPC set, the dialogue still gets its notice,
			// using -1 as the item ID.
			if (!flag2 && structT90.iNPC_TypeID > 0)
			{
				CnEvent.SendEvent(new CnEvent(2, 4, 22)
				{
					[0] = 5,
					[1] = structT90.iNPC_TypeID,
					[2] = -1,
					[3] = structT90.iTaskID
				});
			}
			if (structT90.m_iCandy > 0)
			{
				cnFirstUseSysManager.CheckCondition(26);
			}
			this.myowstatus.iFatigureLevel = structT90.iFatigue_Level;
			this.myowstatus.iFatigureValue = structT90.iFatigue;
			// A fatigue level of 2 triggers first-use condition 13, after both fatigue fields are
			// stored.
			if (this.myowstatus.iFatigureLevel == 2)
			{
				cnFirstUseSysManager.CheckCondition(13);
			}
			// Event (2, 4, 15) receives the whole reward struct before the currency fields below
			// are overwritten.
			CnEvent.SendEvent(new CnEvent(2, 4, 15)
			{
				[0] = 5,
				[1] = structT90
			});
			// The currency and battery values are absolute totals from the server and overwrite
			// the local ones rather than adding to them.
			this.myowstatus.iTaros = structT90.m_iCandy;
			this.myowstatus.iFusionMatter = structT90.m_iFusionMatter;
			this.myowstatus.iBatteryNano = structT90.m_iBatteryN;
			this.myowstatus.iBatteryWpn = structT90.m_iBatteryW;
			if (structT90.m_iBatteryN > 0)
			{
				cnFirstUseSysManager.CheckCondition(19);
			}
			if (structT90.m_iBatteryW > 0)
			{
				cnFirstUseSysManager.CheckCondition(20);
			}
			CnEvent.SendEvent(new CnEvent(11, 2));
			break;
		}
		case 822083711U:
		{
			sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK structT92 = csSocketData.GetStructT<sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK>(0);
			CnEvent cnEvent15 = new CnEvent();
			cnEvent15[0] = structT92;
			int eCT = structT92.eCT;
			int iID2 = structT92.iID;
			// Only buff 17 carries a trailing damage-over-time record, buff 19 a damage record and
			// buff 24 a heal record. Any other buff sends the event without slot 1.
			if (structT92.iTB_ID == 17)
			{
				sSkillResult_DotDamage structT93 = csSocketData.GetStructT<sSkillResult_DotDamage>(Marshal.SizeOf(typeof(sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK)));
				cnEvent15[1] = structT93;
			}
			// This is a separate if, not an else-if, so buff 17 is still tested here. It fails
			// every branch below and keeps its record in slot 1.
			if (structT92.iTB_ID == 19)
			{
				sSkillResult_Damage structT94 = csSocketData.GetStructT<sSkillResult_Damage>(Marshal.SizeOf(typeof(sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK)));
				cnEvent15[1] = structT94;
			}
			else if (structT92.iTB_ID == 24)
			{
				sSkillResult_Heal_HP structT95 = csSocketData.GetStructT<sSkillResult_Heal_HP>(Marshal.SizeOf(typeof(sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK)));
				cnEvent15[1] = structT95;
			}
			// Players are found through UserContainer and character types 2 and 4 through
			// NpcContainer. BuffTimeTick gets the event with the trailing record, if any, in slot
			// 1.
			if (eCT == 1)
			{
				Transform transform16 = UserContainer.SearchPlayer(iID2);
				if (transform16)
				{
					Status status5 = (Status)transform16.GetComponent(typeof(Status));
					if (status5 != null)
					{
						status5.BuffTimeTick(cnEvent15);
					}
				}
			}
			else if (eCT == 2 || eCT == 4)
			{
				Transform transform17 = NpcContainer.SearchNpc(iID2);
				if (transform17)
				{
					Status status6 = (Status)transform17.GetComponent(typeof(Status));
					if (status6 != null)
					{
						status6.BuffTimeTick(cnEvent15);
					}
				}
			}
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083716U:
		{
			sP_FE2CL_NPC_BULLET_STYLE_HIT structT96 = csSocketData.GetStructT<sP_FE2CL_NPC_BULLET_STYLE_HIT>(0);
			int iID3 = this.mystatus.iID;
			Transform transform18 = NpcContainer.SearchNpc(structT96.iNPC_ID);
			// A hit from an NPC that is not spawned is ignored entirely.
			if (transform18 == null)
			{
				break;
			}
			// The collected event holds the NPC ID, bullet ID and bullet in slots 0 to 2. Resolved
			// targets go from slot 3 onward.
			CnEvent cnEvent16 = new CnEvent(4, 10, 4);
			cnEvent16[0] = structT96.iNPC_ID;
			cnEvent16[1] = (int)structT96.iBulletID;
			cnEvent16[2] = structT96.Bullet;
			// Attack type 1 resolves each target, then sends the collected event once with all of
			// them. Attack type 2 sends it once and leaves the results to the skill distributor.
			if (structT96.Bullet.eAT == 1)
			{
				for (int num43 = 0; num43 < structT96.iTargetCnt; num43++)
				{
					sAttackResult structT97 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_NPC_BULLET_STYLE_HIT)) + Marshal.SizeOf(typeof(sAttackResult)) * num43);
					if (structT97.eCT == 1)
					{
						if (iID3 == structT97.iID)
						{
							CnEvent.SendEvent(new CnEvent(5, 9, 11)
							{
								[0] = structT97
							});
							BulletGenData bulletGenData3 = new BulletGenData();
							bulletGenData3.pSrcObject = this.myuser;
							bulletGenData3.pDstObject = transform18;
							bulletGenData3.m_bDamageNumber = true;
							bulletGenData3.m_iPriority = 0;
							if ((structT97.iHitFlag & 2) == 2)
							{
								bulletGenData3.m_iDamageType = 7;
							}
							else
							{
								bulletGenData3.m_iDamageType = 0;
							}
							bulletGenData3.m_iDamageValue = structT97.iDamage;
							BulletContainer.SetDamage(bulletGenData3);
							this.SendCombatMode();
							// The local player's slot holds the player's own Transform so the
							// effect can be drawn toward the player.
							cnEvent16[3 + num43] = this.myuser;
						}
						else
						{
							// Other players are resolved through event (5, 8, 9). A count of zero
							// leaves that target's slot empty.
							CnEvent cnEvent17 = new CnEvent(5, 8, 9);
							cnEvent17[0] = structT97;
							CnEvent.SendEvent(cnEvent17);
							if (cnEvent17.GetCount() > 0)
							{
								Transform transform19 = (Transform)cnEvent17[0];
								cnEvent16[3 + num43] = transform19;
							}
						}
					}
					else if (structT97.eCT == 2 || structT97.eCT == 4)
					{
						// NPC targets are resolved through event (4, 10, 3), as in the grenade
						// handler.
						CnEvent cnEvent18 = new CnEvent(4, 10, 3);
						cnEvent18[0] = structT97.iID;
						cnEvent18[1] = structT97;
						CnEvent.SendEvent(cnEvent18);
						if (cnEvent18.GetCount() > 0)
						{
							Transform transform20 = (Transform)cnEvent18[0];
							cnEvent16[3 + num43] = transform20;
						}
					}
				}
				// Attack types other than 1 and 2 send nothing at all for this hit.
				CnEvent.SendEvent(cnEvent16);
			}
			else if (structT96.Bullet.eAT == 2)
			{
				CnEvent.SendEvent(cnEvent16);
				if (structT96.iTargetCnt > 0)
				{
					this.SkillResultDistributor((int)csSocketData.GetPacketType(), csSocketData);
				}
			}
			break;
		}
		case 822083717U:
		{
			sP_FE2CL_CHARACTER_ATTACK_CHARACTERs structT98 = csSocketData.GetStructT<sP_FE2CL_CHARACTER_ATTACK_CHARACTERs>(0);
			Transform transform21 = null;
			int num44 = 0;
			for (int num45 = 0; num45 < structT98.iTargetCnt; num45++)
			{
				sAttackResult structT99 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_CHARACTER_ATTACK_CHARACTERs)) + Marshal.SizeOf(typeof(sAttackResult)) * num45);
				if (num45 == 0)
				{
					// The attacker and every target are looked up in NpcContainer, so this handler
					// shows only NPC-to-NPC hits.
					transform21 = NpcContainer.SearchNpc(structT98.iCharacterID);
					if (transform21)
					{
						num44 = ((NpcMoveController)transform21.GetComponent(typeof(NpcMoveController))).Attack(structT99, 3);
					}
				}
				Transform transform22 = NpcContainer.SearchNpc(structT99.iID);
				if (transform22)
				{
					((NpcMoveController)transform22.GetComponent(typeof(NpcMoveController))).AttackResult(structT99);
					AvatarUtil.MakeBullet(transform21, transform22, num44, 2);
				}
			}
			break;
		}
		case 822083718U:
		case 822083719U:
		case 822083720U:
		case 822083721U:
		case 822083722U:
		case 822083723U:
		case 822083724U:
		case 822083725U:
		case 822083726U:
		case 822083727U:
			// These ten consecutive packet types map onto consecutive event subtypes starting at
			// 4. Packet 822083718 becomes subtype 4 and 822083727 becomes subtype 13, so the range
			// must stay contiguous on both sides.
			CnEvent.SendEvent(new CnEvent(13, 4 + (int)csSocketData.GetPacketType() - 822083718)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083728U:
		{
			sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC structT100 = csSocketData.GetStructT<sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC>(0);
			Vector3 zero2 = Vector3.zero;
			CoordUtil.ServerToClient(ref structT100.iX, ref structT100.iY, ref structT100.iZ, ref zero2);
			DongLoader.LoadPosition(zero2);
			// The instance trim is applied once, only for a warp that was flagged as going into an
			// instance, and the flag is cleared at the same time.
			if (bPendingInstanceWarp)
			{
				bPendingInstanceWarp = false;
				// SetInstanceTrim gets true, the destination and false. The instance map info
				// handler passes true as its last argument.
				DongLoader.SetInstanceTrim(true, zero2, false);
			}
			CnEvent.SendEvent(new CnEvent(5, 9, 8)
			{
				[0] = zero2
			});
			CnEvent.SendEvent(new CnEvent(5, 7));
			CnEvent.SendEvent(new CnEvent(4, 9));
			CnEvent.SendEvent(new CnEvent(7, 3));
			CnEvent.SendEvent(new CnEvent(6, 3));
			// Leaving an instance map notifies the mission mode before the instance state below is
			// reset.
			if (this.myowstatus.bInsMap)
			{
				CnEvent.SendEvent(new CnEvent(12, 29));
			}
			// Taros is overwritten with iCandy, and the RXCom map, instance and ring race fields
			// are reset after the mission notice.
			this.myowstatus.iTaros = structT100.iCandy;
			this.myowstatus.iRXCom = 0;
			this.myowstatus.bInsMap = false;
			this.myowstatus.iInsMapNum = 0;
			this.myowstatus.bRingRace = false;
			if (structT100.eIL != 4)
			{
				CnEvent.SendEvent(new CnEvent(5, 16, 2)
				{
					[0] = structT100.eIL,
					[1] = 0,
					[2] = structT100.iItemSlotNum,
					[3] = structT100.Item
				});
			}
			Logger.Log("Receive Warp Npc packet");
			// Rings are reset around the player's current position. The GOTO handler instead uses
			// the destination it just computed.
			GameFrameEpContainer.ResetRings(this.myuser.position);
			this.ReceivePacketToMode(myEvent);
			// This warp path checks FFOcclusionCulling for null and logs instead of calling Setup.
			// The regen and bus warp paths call Setup without a check.
			if (Instance().FFOcclusionCulling != null)
			{
				Instance().FFOcclusionCulling.Setup();
			}
			else
			{
				Logger.LogError("ffOcc is null!!");
			}
			break;
		}
		case 822083729U:
		{
			sP_FE2CL_REP_PC_WARP_USE_NPC_FAIL structT101 = csSocketData.GetStructT<sP_FE2CL_REP_PC_WARP_USE_NPC_FAIL>(0);
			// The instance warp flag is cleared on failure, so a later successful warp does not
			// apply the instance trim left over from this request.
			bPendingInstanceWarp = false;
			// A failed warp releases the readiness flags and re-enables movement packets that the
			// warp request had held back.
			bDongReadySucc = true;
			Logger.Log("warp fail " + structT101.iErrorCode.ToString());
			this.mymove.bEnableSendPacket = true;
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083730U:
		{
			sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT structT102 = csSocketData.GetStructT<sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT>(0);
			Logger.Log("sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT");
			// The local player's emotes go to (5, 9, 19) with the struct. Other players' emotes go
			// to (5, 8, 14) with the sender ID and the struct.
			if (structT102.iID_From == this.mystatus.iID)
			{
				CnEvent.SendEvent(new CnEvent(5, 9, 19)
				{
					[0] = structT102
				});
			}
			else
			{
				CnEvent.SendEvent(new CnEvent(5, 8, 14)
				{
					[0] = structT102.iID_From,
					[1] = structT102
				});
			}
			break;
		}
		case 822083731U:
		{
			sP_FE2CL_REP_PC_CHANGE_MENTOR_SUCC structT103 = csSocketData.GetStructT<sP_FE2CL_REP_PC_CHANGE_MENTOR_SUCC>(0);
			// Fusion matter, mentor change count and mentor are overwritten from the packet before
			// the mode sees it.
			this.myowstatus.iFusionMatter = structT103.iFusionMatter;
			this.myowstatus.iChangeGuideCount = structT103.iMentorCnt;
			this.myowstatus.iGuide = (int)structT103.iMentor;
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083732U:
			this.ReceivePacketToMode(myEvent);
			break;
		case 822083737U:
		{
			sP_FE2CL_PC_REGEN structT117 = csSocketData.GetStructT<sP_FE2CL_PC_REGEN>(0);
			CnEvent.SendEvent(new CnEvent(5, 8, 18)
			{
				[0] = structT117.PCRegenDataForOtherPC.iPC_ID,
				[1] = structT117
			});
			break;
		}
		case 822083738U:
		{
			sP_FE2CL_INSTANCE_MAP_INFO structT118 = csSocketData.GetStructT<sP_FE2CL_INSTANCE_MAP_INFO>(0);
			Rect rect = default(Rect);
			// The map bounds arrive in server units and are converted to client distances before
			// the rings are laid out.
			rect.xMin = CoordUtil.Distance_SToC(structT118.iMapCoordX_Min);
			rect.xMax = CoordUtil.Distance_SToC(structT118.iMapCoordX_Max);
			rect.yMin = CoordUtil.Distance_SToC(structT118.iMapCoordY_Min);
			rect.yMax = CoordUtil.Distance_SToC(structT118.iMapCoordY_Max);
			// The instance number and EP ID are stored before trimming and ring setup.
			this.myowstatus.bInsMap = true;
			this.myowstatus.iInsMapNum = structT118.iInstanceMapNum;
			this.myowstatus.iEp_ID = structT118.iEP_ID;
			// Trimming is turned on only for instance maps with no EP ID, meaning those with
			// iEP_ID <= 0.
			DongLoader.SetInstanceTrim(structT118.iEP_ID <= 0, this.myuser.position, true);
			int[] array14 = new int[structT118.iEPSwitch_StatusON_Cnt];
			// The IDs of switches that are already on follow the header as 4-byte ints. A zero
			// count gives an empty array.
			for (int num51 = 0; num51 < structT118.iEPSwitch_StatusON_Cnt; num51++)
			{
				array14[num51] = csSocketData.GetStructT<int>(Marshal.SizeOf(typeof(sP_FE2CL_INSTANCE_MAP_INFO)) + 4 * num51);
			}
			// InitRings receives the converted bounds and the IDs of the switches that are already
			// on.
			GameFrameEpContainer.InitRings(rect, array14);
			break;
		}
		case 822083739U:
		{
			sP_FE2CL_TRANSPORTATION_ENTER structT119 = csSocketData.GetStructT<sP_FE2CL_TRANSPORTATION_ENTER>(0);
			// Only transport type 3 is tracked as a bus. Enter, exit, move, new, around and delete
			// all ignore other types.
			if (structT119.AppearanceData.eTT == 3)
			{
				cnBusContainer.AddBus(structT119.AppearanceData);
			}
			break;
		}
		case 822083740U:
		{
			sP_FE2CL_TRANSPORTATION_EXIT structT120 = csSocketData.GetStructT<sP_FE2CL_TRANSPORTATION_EXIT>(0);
			if (structT120.eTT == 3)
			{
				cnBusContainer.DelayDeleteBus(structT120.iT_ID);
			}
			break;
		}
		case 822083741U:
		{
			sP_FE2CL_TRANSPORTATION_MOVE structT121 = csSocketData.GetStructT<sP_FE2CL_TRANSPORTATION_MOVE>(0);
			if (structT121.eTT == 3)
			{
				// The bus is looked up by iT_ID, and its target position and speed are converted
				// from server units before Goto.
				cnBusMoveController cnBusMoveController = cnBusContainer.SearchBus(structT121.iT_ID);
				Vector3 zero4 = Vector3.zero;
				CoordUtil.ServerToClient(ref structT121.iToX, ref structT121.iToY, ref structT121.iToZ, ref zero4);
				float num52 = CoordUtil.Distance_SToC(structT121.iSpeed);
				cnBusMoveController.Goto(zero4, num52);
			}
			break;
		}
		case 822083742U:
		{
			sP_FE2CL_TRANSPORTATION_NEW structT122 = csSocketData.GetStructT<sP_FE2CL_TRANSPORTATION_NEW>(0);
			if (structT122.AppearanceData.eTT == 3)
			{
				cnBusContainer.AddBus(structT122.AppearanceData);
			}
			break;
		}
		case 822083743U:
		{
			sP_FE2CL_TRANSPORTATION_AROUND structT123 = csSocketData.GetStructT<sP_FE2CL_TRANSPORTATION_AROUND>(0);
			for (int num53 = 0; num53 < structT123.iCnt; num53++)
			{
				// Record k of the around-list starts at sizeof(header) + k *
				// sizeof(sTransportationAppearanceData), and only type 3 records are added.
				sTransportationAppearanceData structT124 = csSocketData.GetStructT<sTransportationAppearanceData>(Marshal.SizeOf(typeof(sTransportationAppearanceData)) * num53 + Marshal.SizeOf(typeof(sP_FE2CL_TRANSPORTATION_AROUND)));
				if (structT124.eTT == 3)
				{
					cnBusContainer.AddBus(structT124);
				}
			}
			break;
		}
		case 822083744U:
		{
			sP_FE2CL_AROUND_DEL_TRANSPORTATION structT125 = csSocketData.GetStructT<sP_FE2CL_AROUND_DEL_TRANSPORTATION>(0);
			// The delete list is read only for type 3 and only when the count is positive.
			if (structT125.eTT == 3 && structT125.iCnt > 0)
			{
				// Each removed bus ID is a 4-byte int after the header, at offset sizeof(header) +
				// 4 * k.
				for (int num54 = 0; num54 < structT125.iCnt; num54++)
				{
					cnBusContainer.DelayDeleteBus(csSocketData.GetStructT<int>(Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_TRANSPORTATION)) + 4 * num54));
				}
			}
			break;
		}
		case 822083748U:
		{
			sP_FE2CL_REP_EP_RACE_START_SUCC structT126 = csSocketData.GetStructT<sP_FE2CL_REP_EP_RACE_START_SUCC>(0);
			// A race starts with ring count 0, fStartTime set to Time.time and the limit set from
			// iLimitTime. Rings are activated around the player before the mode is told.
			this.myowstatus.bRingRace = true;
			this.myowstatus.iInsRaceMode = 1;
			this.myowstatus.iRingNum = 0;
			this.myowstatus.fStartTime = Time.time;
			this.myowstatus.fRaceLimitTime = structT126.iLimitTime;
			GameFrameEpContainer.ActivateRings(this.myuser.position);
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083749U:
			GameFrameEpContainer.DeactivateRings(this.myuser.position);
			this.ReceivePacketToMode(myEvent);
			// Error 8 is the only start failure that gets a message box.
			if (csSocketData.GetStructT<sP_FE2CL_REP_EP_RACE_START_FAIL>(0).iErrorCode == 8)
			{
				cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 150, string.Empty, string.Empty);
			}
			break;
		// These three race packets clear bRingRace, deactivate rings and pass the packet to the
		// mode, in that order. The start failure above leaves bRingRace untouched.
		case 822083750U:
			this.myowstatus.bRingRace = false;
			GameFrameEpContainer.DeactivateRings(this.myuser.position);
			this.ReceivePacketToMode(myEvent);
			break;
		case 822083751U:
			this.myowstatus.bRingRace = false;
			GameFrameEpContainer.DeactivateRings(this.myuser.position);
			this.ReceivePacketToMode(myEvent);
			break;
		case 822083752U:
			this.myowstatus.bRingRace = false;
			GameFrameEpContainer.DeactivateRings(this.myuser.position);
			this.ReceivePacketToMode(myEvent);
			break;
		case 822083754U:
		{
			sP_FE2CL_REP_EP_GET_RING_SUCC structT127 = csSocketData.GetStructT<sP_FE2CL_REP_EP_GET_RING_SUCC>(0);
			// iRingNum is set to the server's count rather than incremented, so the local count
			// always matches the latest packet.
			this.myowstatus.iRingNum = structT127.iRingCount_Get;
			SoundUtil.Playsound(this.myuser, "Ring");
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083755U:
			Logger.Log("ring fail");
			break;
		case 822083756U:
		{
			sP_FE2CL_REP_IM_CHANGE_SWITCH_STATUS structT128 = csSocketData.GetStructT<sP_FE2CL_REP_IM_CHANGE_SWITCH_STATUS>(0);
			// The switch is looked up near the player by its global ID. If no such trigger exists,
			// nothing happens.
			EpTrigger epTrigger = GameFrameEpContainer.SearchEpElement(this.myuser.position, EpTrigger.TriggerType.Switch, structT128.iSwitchGID);
			if (epTrigger)
			{
				epTrigger.SwitchOn();
			}
			break;
		}
		case 822083757U:
			// Shiny enter and new both add from ShinyAppearanceData. Exit and the around-delete
			// list remove with DeleteShiny directly, not with a delayed delete.
			cnShinyContainer.AddShiny(csSocketData.GetStructT<sP_FE2CL_SHINY_ENTER>(0).ShinyAppearanceData);
			break;
		case 822083758U:
			cnShinyContainer.DeleteShiny(csSocketData.GetStructT<sP_FE2CL_SHINY_EXIT>(0).iShinyID);
			break;
		case 822083759U:
			cnShinyContainer.AddShiny(csSocketData.GetStructT<sP_FE2CL_SHINY_NEW>(0).ShinyAppearanceData);
			break;
		case 822083760U:
		{
			sP_FE2CL_SHINY_AROUND structT129 = csSocketData.GetStructT<sP_FE2CL_SHINY_AROUND>(0);
			for (int num55 = 0; num55 < structT129.iShinyCnt; num55++)
			{
				cnShinyContainer.AddShiny(csSocketData.GetStructT<sShinyAppearanceData>(Marshal.SizeOf(typeof(sP_FE2CL_SHINY_AROUND)) + Marshal.SizeOf(typeof(sShinyAppearanceData)) * num55));
			}
			break;
		}
		case 822083761U:
		{
			sP_FE2CL_AROUND_DEL_SHINY structT130 = csSocketData.GetStructT<sP_FE2CL_AROUND_DEL_SHINY>(0);
			for (int num56 = 0; num56 < structT130.iShinyCnt; num56++)
			{
				cnShinyContainer.DeleteShiny(csSocketData.GetStructT<int>(Marshal.SizeOf(typeof(sP_FE2CL_AROUND_DEL_SHINY)) + 4 * num56));
			}
			break;
		}
		case 822083762U:
			break;
		case 822083763U:
		{
			sP_FE2CL_REP_SHINY_PICKUP_SUCC structT131 = csSocketData.GetStructT<sP_FE2CL_REP_SHINY_PICKUP_SUCC>(0);
			CnEvent.SendEvent(new CnEvent(2, 4, 21)
			{
				[0] = 5,
				[1] = structT131
			});
			break;
		}
		case 822083764U:
		{
			sP_FE2CL_PC_MOVETRANSPORTATION structT132 = csSocketData.GetStructT<sP_FE2CL_PC_MOVETRANSPORTATION>(0);
			if (structT132.iPC_ID == this.mystatus.iID)
			{
				this.SyncEpElement(structT132.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController7 = (UserMoveController)UserContainer.SearchPlayer(structT132.iPC_ID).GetComponent(typeof(UserMoveController));
				if (userMoveController7)
				{
					userMoveController7.MoveTransportation(structT132);
				}
				this.SyncEpElement(structT132.iSvrTime, false);
			}
			break;
		}
		case 822083765U:
			CnEvent.SendEvent(new CnEvent(14, 19)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083766U:
			CnEvent.SendEvent(new CnEvent(14, 21)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083767U:
			CnEvent.SendEvent(new CnEvent(14, 23)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083768U:
			CnEvent.SendEvent(new CnEvent(14, 25)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083769U:
		{
			sP_FE2CL_REP_BARKER structT133 = csSocketData.GetStructT<sP_FE2CL_REP_BARKER>(0);
			Transform transform28 = NpcContainer.SearchNpc(structT133.iNPC_ID);
			if (transform28 == null)
			{
				break;
			}
			// The barker line is read from table 7 with arguments 1 and iMissionStringID, and is
			// shown as a Barker chat bubble on the NPC's PrintName.
			NameStringElement nameStringElement = (NameStringElement)TableContainer.GetTableData(7, 1, structT133.iMissionStringID);
			((PrintName)transform28.GetComponent(typeof(PrintName))).SetChatBubble(nameStringElement.m_pstrNameString, eChatbubbleType.Barker);
			break;
		}
		case 822083770U:
			CnEvent.SendEvent(new CnEvent(14, 18)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083771U:
			CnEvent.SendEvent(new CnEvent(14, 20)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083772U:
			CnEvent.SendEvent(new CnEvent(14, 22)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083773U:
			CnEvent.SendEvent(new CnEvent(14, 24)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083774U:
			break;
		case 822083775U:
		{
			sP_FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC structT134 = csSocketData.GetStructT<sP_FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC>(0);
			// The warp location flag is overwritten from the packet before the wyvern flags are
			// copied.
			this.myowstatus.iWarpLocationFlag = structT134.iWarpLocationFlag;
			// The two wyvern location flag words are copied one by one from the fixed-length array
			// in the packet.
			for (int num57 = 0; num57 < 2L; num57++)
			{
				this.myowstatus.aWyvernLocationFlag[num57] = structT134.aWyvernLocationFlag[num57];
			}
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083777U:
		{
			sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC structT135 = csSocketData.GetStructT<sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC>(0);
			Vector3 zero5 = Vector3.zero;
			CoordUtil.ServerToClient(ref structT135.iX, ref structT135.iY, ref structT135.iZ, ref zero5);
			// Only transport type 1 reloads the world around the destination and sends the
			// teardown events. Every type re-enables movement, reports iCandy, resets rings and
			// reaches the mode.
			if (structT135.eTT == 1)
			{
				DongLoader.LoadPosition(zero5);
				CnEvent.SendEvent(new CnEvent(5, 9, 8)
				{
					[0] = zero5
				});
				CnEvent.SendEvent(new CnEvent(5, 7));
				CnEvent.SendEvent(new CnEvent(4, 9));
				CnEvent.SendEvent(new CnEvent(7, 3));
				CnEvent.SendEvent(new CnEvent(6, 3));
			}
			this.mymove.bEnableSendPacket = true;
			// Event (5, 9, 9) receives iCandy alone in slot 0.
			CnEvent.SendEvent(new CnEvent(5, 9, 9)
			{
				[0] = structT135.iCandy
			});
			GameFrameEpContainer.ResetRings(zero5);
			this.ReceivePacketToMode(myEvent);
			Instance().FFOcclusionCulling.Setup();
			break;
		}
		case 822083778U:
		case 822083784U:
		{
			sP_FE2CL_ANNOUNCE_MSG structT136 = csSocketData.GetStructT<sP_FE2CL_ANNOUNCE_MSG>(0);
			// In modes 1 and 2 the announcement goes to the mode. Otherwise it is shown as a
			// banner for iDuringTime seconds.
			if (this.iCurMode == 1 || this.iCurMode == 2)
			{
				this.ReceivePacketToMode(myEvent);
			}
			else
			{
				// The message, the duration as a float and the announce type fill slots 0 to 2.
				CnEvent.SendEvent(new CnEvent(10, 1)
				{
					[0] = structT136.szAnnounceMsg,
					[1] = (float)structT136.iDuringTime,
					[2] = structT136.iAnnounceType
				});
			}
			break;
		}
		case 822083779U:
		{
			sP_FE2CL_REP_PC_SPECIAL_STATE_SWITCH_SUCC structT137 = csSocketData.GetStructT<sP_FE2CL_REP_PC_SPECIAL_STATE_SWITCH_SUCC>(0);
			// Only the local player's special state is processed from this reply. A reply for
			// another ID is ignored.
			if (this.mystatus.iID == structT137.iPC_ID)
			{
				this.mystatus.ProcessSpecialState(structT137.iSpecialState, structT137.iReqSpecialStateFlag);
			}
			break;
		}
		case 822083780U:
		{
			sP_FE2CL_PC_SPECIAL_STATE_CHANGE structT138 = csSocketData.GetStructT<sP_FE2CL_PC_SPECIAL_STATE_CHANGE>(0);
			Transform transform29 = UserContainer.SearchPlayer(structT138.iPC_ID);
			// ProcessSpecialState runs for any spawned player found by the ID, before the
			// inventory pose is set.
			if (transform29)
			{
				((Status)transform29.GetComponent(typeof(Status))).ProcessSpecialState(structT138.iSpecialState, structT138.iReqSpecialStateFlag);
				cnAvatarAnimation cnAvatarAnimation5 = (cnAvatarAnimation)transform29.GetComponent(typeof(cnAvatarAnimation));
				// Bit 16 of the special state switches inventory pose.
				if ((structT138.iSpecialState & 16L) != 0L)
				{
					cnAvatarAnimation5.SetInvenMode(true);
				}
				else
				{
					cnAvatarAnimation5.SetInvenMode(false);
				}
			}
			break;
		}
		case 822083781U:
		{
			sP_FE2CL_GM_REP_PC_SET_VALUE structT139 = csSocketData.GetStructT<sP_FE2CL_GM_REP_PC_SET_VALUE>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 15)
			{
				[0] = structT139
			});
			break;
		}
		case 822083782U:
		{
			sP_FE2CL_GM_PC_CHANGE_VALUE structT140 = csSocketData.GetStructT<sP_FE2CL_GM_PC_CHANGE_VALUE>(0);
			Transform transform30 = UserContainer.SearchPlayer(structT140.iPC_ID);
			if (transform30)
			{
				Status status7 = (Status)transform30.GetComponent(typeof(Status));
				// Only value type 1, the current HP, is applied to other players.
				if (structT140.iSetValueType == 1)
				{
					// Any other value type in this packet is ignored for other players.
					status7.iCurHP = structT140.iSetValue;
				}
			}
			break;
		}
		case 822083783U:
		{
			sP_FE2CL_GM_REP_PC_LOCATION structT141 = csSocketData.GetStructT<sP_FE2CL_GM_REP_PC_LOCATION>(0);
			// Coordinates are scaled by 0.01 for display. For example, iX 123456 shows as 1234.56.
			string text3 = string.Concat(new object[]
			{
				"UID: ",
				structT141.iTargetPC_UID,
				" ID: ",
				structT141.iTargetPC_ID,
				" Name: ",
				structT141.szTargetPC_FirstName,
				" ",
				structT141.szTargetPC_LastName,
				" Shard: ",
				structT141.iShardID,
				" MapType: ",
				structT141.iMapType,
				" MapID: ",
				structT141.iMapID,
				" MapNum: ",
				structT141.iMapNum,
				" Pos: ",
				(structT141.iX * 0.01f).ToString(),
				",",
				(structT141.iY * 0.01f).ToString(),
				",",
				(structT141.iZ * 0.01f).ToString()
			});
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, string.Empty, string.Empty, text3);
			break;
		}
		case 822083785U:
		{
			// The raw packet is forwarded on (14, 17) before the cooldown fields are cleared.
			CnEvent.SendEvent(new CnEvent(14, 17)
			{
				[0] = myEvent[0]
			});
			cnBuddySystemManager cnBuddySystemManager2 = GlobalManager.GetManager(14).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;
			// Clearing both fields ends any remaining buddy warp cooldown.
			cnBuddySystemManager2.m_iBuddyWarpCooltime = 0;
			cnBuddySystemManager2.fCooltimeChk = 0f;
			break;
		}
		case 822083786U:
		{
			sP_FE2CL_REP_PC_CHANGE_LEVEL structT142 = csSocketData.GetStructT<sP_FE2CL_REP_PC_CHANGE_LEVEL>(0);
			Transform transform31 = UserContainer.SearchPlayer(structT142.iPC_ID);
			if (transform31)
			{
				Status status8 = (Status)transform31.GetComponent(typeof(Status));
				// The level is set on the found player's Status before the effect event. The
				// status updater is then given that new level.
				status8.iLevel = structT142.iPC_Level;
				sP_FE2CL_PC_EVENT sP_FE2CL_PC_EVENT = default(sP_FE2CL_PC_EVENT);
				sP_FE2CL_PC_EVENT.iPC_ID = structT142.iPC_ID;
				// The level-up effect uses event 2 in the default locale and event 1 in all
				// others.
				if (localized.local == eLocal.Default)
				{
					sP_FE2CL_PC_EVENT.iEventID = 2;
				}
				else
				{
					sP_FE2CL_PC_EVENT.iEventID = 1;
				}
				CnEvent.SendEvent(new CnEvent(5, 8, 19), new object[] { sP_FE2CL_PC_EVENT.iPC_ID, sP_FE2CL_PC_EVENT });
				GlobalManager.Instance().DiscordStatusUpdater.OnLevelChange(status8.iLevel);
			}
			break;
		}
		case 822083787U:
			CnEvent.SendEvent(new CnEvent(14, 16)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083789U:
		{
			sP_FE2CL_REP_REGIST_RXCOM structT143 = csSocketData.GetStructT<sP_FE2CL_REP_REGIST_RXCOM>(0);
			// The previous RXCom map is kept so that both the old and the new marker get a refresh
			// event.
			int iRXCom = this.myowstatus.iRXCom;
			this.myowstatus.iRXCom = structT143.iMapNum;
			CnEvent.SendEvent(new CnEvent(4, 10, 8)
			{
				[0] = iRXCom
			});
			CnEvent.SendEvent(new CnEvent(4, 10, 8)
			{
				[0] = structT143.iMapNum
			});
			break;
		}
		case 822083790U:
			break;
		case 822083791U:
			SoundUtil.Playsound("Inventory_Full_Alert");
			CnEvent.SendEvent(new CnEvent(2, 4, 14)
			{
				[0] = 5
			});
			break;
		case 822083792U:
		{
			sP_FE2CL_REQ_LIVE_CHECK structT144 = csSocketData.GetStructT<sP_FE2CL_REQ_LIVE_CHECK>(0);
			sP_CL2FE_REP_LIVE_CHECK sP_CL2FE_REP_LIVE_CHECK = default(sP_CL2FE_REP_LIVE_CHECK);
			// The live check reply echoes the server's value unchanged. The online player count
			// piggybacks on the same request.
			sP_CL2FE_REP_LIVE_CHECK.iTempValue = structT144.iTempValue;
			Cached.OnlinePlayerCount = structT144.iOnCount;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REP_LIVE_CHECK)), 318767221, sP_CL2FE_REP_LIVE_CHECK);
			break;
		}
		case 822083795U:
		{
			sP_FE2CL_REP_PC_ITEM_USE_SUCC structT145 = csSocketData.GetStructT<sP_FE2CL_REP_PC_ITEM_USE_SUCC>(0);
			CnEvent cnEvent19 = new CnEvent(5, 16, 0);
			// The slot is read before the inventory is updated, because the table ID is needed for
			// the quick-item check after the slot changes.
			CnEvent.SendEvent(cnEvent19, new object[] { 1, 0, structT145.iSlotNum });
			int iItemTableID2 = ((OCSlotEntity)cnEvent19[0]).Item.iItemTableID;
			// flag3 decides whether the mode gets the packet. It is cleared only on the cash-item
			// path for item type 7.
			bool flag3 = true;
			// With cash items enabled, the slot is looked up again and the item name is inserted
			// into message 235 of the message table and added to the chat log.
			if (localized.cashitem == eUseCashItem.Use)
			{
				cnEvent19 = new CnEvent(5, 16, 0);
				CnEvent.SendEvent(cnEvent19, new object[] { 1, 0, structT145.iSlotNum });
				OCSlotEntity ocslotEntity = (OCSlotEntity)cnEvent19[0];
				cnEvent19 = new CnEvent(1, 0);
				CnEvent.SendEvent(cnEvent19, new object[] { TableContainer.TableObject.MessageTable });
				MessageTableScript messageTableScript = (MessageTableScript)cnEvent19[0];
				cnItemDisplayInfo cnItemDisplayInfo = new cnItemDisplayInfo();
				cnItemDisplayInfo.SetData(ocslotEntity.Item.iItemType, ocslotEntity.Item.iItemTableID, ocslotEntity.Item.iItemOpt);
				string text4 = AvatarUtil.PrintF(((MessageElement)((BaseTableObject)messageTableScript).GetAt(0, 235)).m_szString, new string[] { cnItemDisplayInfo.Name });
				PriteLioChat.AddEventString(4, text4);
				cnEvent19 = new CnEvent(1, 0);
				CnEvent.SendEvent(cnEvent19, new object[] { TableContainer.TableObject.GeneralItemTable });
				GeneralItemElement generalItemElement = (GeneralItemElement)((BaseTableObject)(GeneralItemTableScript)cnEvent19[0]).GetAt(0, ocslotEntity.Item.iItemTableID);
				GameCondition.IsItemCoolTime(generalItemElement.m_iLinkSkill);
				// When the cash-item rules apply and the item is of type 7, the client switches to
				// mode 6 instead of passing the packet to the current mode.
				if (generalItemElement.m_iItemType == 7)
				{
					cnEvent19 = new CnEvent(2, 0);
					CnEvent.SendEvent(cnEvent19, new object[] { 6 });
					cnEvent19 = new CnEvent(2, 3, 0);
					CnEvent.SendEvent(cnEvent19, new object[] { 0, null });
					flag3 = false;
				}
			}
			// The remaining item replaces the used slot at location eIL, after any cash-item
			// handling and before target results are distributed.
			cnEvent19 = new CnEvent(5, 16, 2);
			cnEvent19[0] = structT145.eIL;
			cnEvent19[1] = 0;
			cnEvent19[2] = structT145.iSlotNum;
			cnEvent19[3] = structT145.RemainItem;
			CnEvent.SendEvent(cnEvent19);
			if (structT145.iTargetCnt > 0)
			{
				this.SkillResultDistributor((int)csSocketData.GetPacketType(), csSocketData);
			}
			if (flag3)
			{
				this.ReceivePacketToMode(myEvent);
			}
			InventoryManagerScript.CheckUseQuickitem(iItemTableID2);
			break;
		}
		case 822083796U:
			// The other-player item use packet only distributes target results, and only when it
			// lists at least one target.
			if (csSocketData.GetStructT<sP_FE2CL_PC_ITEM_USE>(0).iTargetCnt > 0)
			{
				this.SkillResultDistributor((int)csSocketData.GetPacketType(), csSocketData);
			}
			break;
		case 822083800U:
			// Riding type 1 means mounted on the broomstick. Any other value dismounts.
			if (csSocketData.GetStructT<sP_FE2CL_REP_PC_RIDING_SUCC>(0).eRT == 1)
			{
				this.mymove.SetBroomStick(true, this.myuser.position, 0f);
			}
			else
			{
				this.mymove.SetBroomStick(false, this.myuser.position, 0f);
			}
			break;
		case 822083801U:
		{
			sP_FE2CL_PC_RIDING structT146 = csSocketData.GetStructT<sP_FE2CL_PC_RIDING>(0);
			// Slot 1 holds whether the player is mounted, and slots 2 and 3 hold a zero position
			// and speed. The broomstick move handler fills those slots with real values.
			CnEvent cnEvent20 = new CnEvent(5, 8, 16);
			cnEvent20[0] = structT146.iPC_ID;
			if (structT146.eRT == 1)
			{
				cnEvent20[1] = true;
			}
			else
			{
				cnEvent20[1] = false;
			}
			cnEvent20[2] = Vector3.zero;
			cnEvent20[3] = 0f;
			CnEvent.SendEvent(cnEvent20);
			break;
		}
		case 822083802U:
		{
			sP_FE2CL_PC_BROOMSTICK_MOVE structT147 = csSocketData.GetStructT<sP_FE2CL_PC_BROOMSTICK_MOVE>(0);
			Vector3 zero6 = Vector3.zero;
			// The destination and speed are converted from server units. The local player applies
			// them through SetBroomStick and others through (5, 8, 16).
			CoordUtil.ServerToClient(ref structT147.iToX, ref structT147.iToY, ref structT147.iToZ, ref zero6);
			float num58 = CoordUtil.Distance_SToC(structT147.iSpeed);
			if (structT147.iPC_ID == this.mystatus.iID)
			{
				this.mymove.SetBroomStick(true, zero6, num58);
			}
			else
			{
				CnEvent.SendEvent(new CnEvent(5, 8, 16)
				{
					[0] = structT147.iPC_ID,
					[1] = true,
					[2] = zero6,
					[3] = num58
				});
			}
			break;
		}
		case 822083803U:
			CnEvent.SendEvent(new CnEvent(14, 0)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083804U:
		{
			Transform player2 = UserContainer.GetPlayer();
			// The recall lock is released and movement packets re-enabled only if the local player
			// Transform exists.
			if (player2)
			{
				((cnOwnAvatarStatus)player2.GetComponent(typeof(cnOwnAvatarStatus))).bRecallLock = false;
				((cnAvatarThirdPersonMove)player2.GetComponent(typeof(cnAvatarThirdPersonMove))).bEnableSendPacket = true;
			}
			break;
		}
		case 822083807U:
		{
			sP_FE2CL_PC_BUFF_UPDATE structT148 = csSocketData.GetStructT<sP_FE2CL_PC_BUFF_UPDATE>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 16)
			{
				[0] = structT148
			});
			break;
		}
		case 822083808U:
		{
			sP_FE2CL_REP_PC_NEW_EMAIL structT149 = csSocketData.GetStructT<sP_FE2CL_REP_PC_NEW_EMAIL>(0);
			Logger.Log("csDefines.P_FE2CL_REP_PC_NEW_EMAIL:");
			CnEvent.SendEvent(new CnEvent(2, 4, 19)
			{
				[0] = 5,
				[1] = structT149.iNewEmailCnt
			});
			break;
		}
		case 822083819U:
			this.ReceivePacketToMode(myEvent);
			break;
		case 822083821U:
		{
			Logger.Log("sudden dead");
			sP_FE2CL_PC_SUDDEN_DEAD structT150 = csSocketData.GetStructT<sP_FE2CL_PC_SUDDEN_DEAD>(0);
			if (this.mystatus.iID == structT150.iPC_ID)
			{
				// The local player's HP is set directly and the damage event is shown. Other
				// players are only sent the death message.
				this.myowstatus.SetHP(structT150.iHP);
				// Event (8, 3) gets the local player, damage type 0 and iDamage after the HP is
				// set.
				CnEvent.SendEvent(new CnEvent(8, 3)
				{
					[0] = this.myuser,
					[1] = 0,
					[2] = structT150.iDamage
				});
			}
			else
			{
				Transform transform32 = UserContainer.SearchPlayer(structT150.iPC_ID);
				if (transform32)
				{
					// SendMessage("Dead") calls any Dead method on the avatar's components. Unity
					// logs an error if there is no receiver.
					transform32.SendMessage("Dead");
				}
			}
			break;
		}
		case 822083825U:
			CnEvent.SendEvent(new CnEvent(13, 14)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083827U:
			CnEvent.SendEvent(new CnEvent(13, 15)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083828U:
		{
			sP_FE2CL_PC_EVENT structT151 = csSocketData.GetStructT<sP_FE2CL_PC_EVENT>(0);
			Logger.Log("csDefines.P_FE2CL_PC_EVENT");
			CnEvent.SendEvent(new CnEvent(5, 8, 19), new object[] { structT151.iPC_ID, structT151 });
			break;
		}
		case 822083829U:
		{
			sP_FE2CL_REP_PC_TRANSPORT_WARP_SUCC structT152 = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRANSPORT_WARP_SUCC>(0);
			// Only three of the usual teardown events are sent here. (6, 3) is not sent.
			CnEvent.SendEvent(new CnEvent(5, 7));
			CnEvent.SendEvent(new CnEvent(4, 9));
			CnEvent.SendEvent(new CnEvent(7, 3));
			// RemoveAddBus is given the bus appearance before the bus is searched for below.
			cnBusContainer.RemoveAddBus(structT152.TransportationAppearanceData);
			Vector3 zero7 = Vector3.zero;
			CoordUtil.ServerToClient(ref structT152.iLcX, ref structT152.iLcY, ref structT152.iLcZ, ref zero7);
			cnBusMoveController cnBusMoveController2 = cnBusContainer.SearchBus(structT152.TransportationAppearanceData.iT_ID);
			if (cnBusMoveController2)
			{
				// The packet gives the player's position relative to the bus, so the bus's world
				// position is added. If the bus is not found, the relative position is left
				// unused.
				zero7 += cnBusMoveController2.transform.position;
				this.mymove.transform.position = zero7;
				// The mover is attached to the bus, and the bus's current position is recorded
				// alongside it.
				this.mymove.enCol.currentBus = cnBusMoveController2;
				this.mymove.enCol.busPosition = cnBusMoveController2.transform.position;
			}
			this.mymove.bEnableSendPacket = true;
			break;
		}
		case 822083833U:
		{
			// bDongReadySucc, which the enter handler lowered, is raised here and movement packets
			// are re-enabled.
			bDongReadySucc = true;
			this.mymove.bEnableSendPacket = true;
			cnBuddySystemManager cnBuddySystemManager3 = GlobalManager.GetManager(14).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager;
			// A channel warp saved earlier is sent once loading has finished, and then cleared so
			// it is not sent again.
			if (cnBuddySystemManager3.m_iChannelNum > 0)
			{
				sP_CL2FE_REQ_PC_WARP_CHANNEL sP_CL2FE_REQ_PC_WARP_CHANNEL = default(sP_CL2FE_REQ_PC_WARP_CHANNEL);
				sP_CL2FE_REQ_PC_WARP_CHANNEL.iChannelNum = cnBuddySystemManager3.m_iChannelNum;
				sP_CL2FE_REQ_PC_WARP_CHANNEL.iWarpType = 1;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_WARP_CHANNEL)), 318767244, sP_CL2FE_REQ_PC_WARP_CHANNEL);
				cnBuddySystemManager3.m_iChannelNum = 0;
			}
			break;
		}
		case 822083838U:
			CnEvent.SendEvent(new CnEvent(14, 26)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083839U:
			CnEvent.SendEvent(new CnEvent(14, 27)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083840U:
			CnEvent.SendEvent(new CnEvent(14, 28)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083841U:
			CnEvent.SendEvent(new CnEvent(14, 29)
			{
				[0] = myEvent[0]
			});
			break;
		case 822083842U:
		{
			sP_FE2CL_PC_ATTACK_CHARs_SUCC structT153 = csSocketData.GetStructT<sP_FE2CL_PC_ATTACK_CHARs_SUCC>(0);
			this.myowstatus.iBatteryWpn = structT153.iBatteryW;
			this.SendCombatMode();
			for (int num59 = 0; num59 < structT153.iTargetCnt; num59++)
			{
				sAttackResult structT154 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_CHARs_SUCC)) + Marshal.SizeOf(typeof(sAttackResult)) * num59);
				Transform transform33;
				// Any target type other than 4 is looked up as a player.
				if (structT154.eCT == 4)
				{
					transform33 = NpcContainer.SearchNpc(structT154.iID);
					if (transform33)
					{
						((NpcMoveController)transform33.GetComponent(typeof(NpcMoveController))).AttackResult(structT154);
					}
				}
				else
				{
					transform33 = UserContainer.SearchPlayer(structT154.iID);
					if (transform33)
					{
						((UserMoveController)transform33.GetComponent(typeof(UserMoveController))).AttackResult(structT154);
					}
				}
				BulletGenData bulletGenData6 = new BulletGenData();
				bulletGenData6.pSrcObject = this.myuser;
				bulletGenData6.pDstObject = transform33;
				bulletGenData6.m_bDamageNumber = true;
				bulletGenData6.m_iPriority = 0;
				if ((structT154.iHitFlag & 2) == 2)
				{
					bulletGenData6.m_iDamageType = 7;
				}
				else
				{
					bulletGenData6.m_iDamageType = 0;
				}
				bulletGenData6.m_iDamageValue = structT154.iDamage;
				BulletContainer.SetDamage(bulletGenData6);
			}
			break;
		}
		// The attacker is looked up only on the first target, and the bullet type it returns is
		// reused for every later target.
		case 822083843U:
		{
			sP_FE2CL_PC_ATTACK_CHARs structT155 = csSocketData.GetStructT<sP_FE2CL_PC_ATTACK_CHARs>(0);
			Transform transform34 = null;
			int num60 = 0;
			for (int num61 = 0; num61 < structT155.iTargetCnt; num61++)
			{
				sAttackResult structT156 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_PC_ATTACK_CHARs)) + Marshal.SizeOf(typeof(sAttackResult)) * num61);
				if (num61 == 0)
				{
					transform34 = UserContainer.SearchPlayer(structT155.iPC_ID);
					if (transform34)
					{
						num60 = ((UserMoveController)transform34.GetComponent(typeof(UserMoveController))).Attack(structT156, 3);
					}
				}
				if (structT156.eCT == 4)
				{
					Transform transform35 = NpcContainer.SearchNpc(structT156.iID);
					if (transform35)
					{
						((NpcMoveController)transform35.GetComponent(typeof(NpcMoveController))).AttackResult(structT156);
						AvatarUtil.MakeBullet(transform34, transform35, num60, 2);
					}
				}
				else if (this.mystatus.iID == structT156.iID)
				{
					BulletGenData bulletGenData7 = new BulletGenData();
					bulletGenData7.iBulletType = num60;
					bulletGenData7.pSrcObject = transform34;
					bulletGenData7.pDstObject = this.myuser;
					bulletGenData7.m_bDamageNumber = true;
					bulletGenData7.m_iDamageEvent = 0;
					bulletGenData7.m_iPriority = 0;
					if ((structT156.iHitFlag & 2) == 2)
					{
						bulletGenData7.m_iDamageType = 7;
					}
					else
					{
						bulletGenData7.m_iDamageType = 0;
					}
					bulletGenData7.m_iDamageValue = structT156.iDamage;
					BulletContainer.Add(bulletGenData7);
					this.SendCombatMode();
					CnEvent.SendEvent(new CnEvent(5, 9, 11)
					{
						[0] = structT156
					});
				}
				else
				{
					Transform transform36 = UserContainer.SearchPlayer(structT156.iID);
					if (transform36)
					{
						((UserMoveController)transform36.GetComponent(typeof(UserMoveController))).AttackResult(structT156);
						AvatarUtil.MakeBullet(transform34, transform36, num60, 3);
					}
				}
			}
			break;
		}
		case 822083844U:
		{
			sP_FE2CL_NPC_ATTACK_CHARs structT157 = csSocketData.GetStructT<sP_FE2CL_NPC_ATTACK_CHARs>(0);
			int iID5 = this.mystatus.iID;
			Transform transform37 = null;
			int num62 = 0;
			for (int num63 = 0; num63 < structT157.iTargetCnt; num63++)
			{
				sAttackResult structT158 = csSocketData.GetStructT<sAttackResult>(Marshal.SizeOf(typeof(sP_FE2CL_NPC_ATTACK_CHARs)) + Marshal.SizeOf(typeof(sAttackResult)) * num63);
				if (num63 == 0)
				{
					transform37 = NpcContainer.SearchNpc(structT157.iNPC_ID);
					if (transform37)
					{
						NpcMoveController npcMoveController7 = (NpcMoveController)transform37.GetComponent(typeof(NpcMoveController));
						// The attack animation mode depends on the first target's type: 2 when it
						// is a player and 3 otherwise. It is chosen once for the whole packet.
						if (structT158.eCT == 1)
						{
							num62 = npcMoveController7.Attack(structT158, 2);
						}
						else
						{
							num62 = npcMoveController7.Attack(structT158, 3);
						}
					}
				}
				// Player targets are split into the local player, who gets the full bullet path,
				// and others, who get a visual only. Every other type is treated as an NPC.
				if (structT158.eCT == 1)
				{
					if (structT158.iID == iID5)
					{
						BulletGenData bulletGenData8 = new BulletGenData();
						bulletGenData8.iBulletType = num62;
						bulletGenData8.pSrcObject = transform37;
						bulletGenData8.pDstObject = this.myuser;
						bulletGenData8.m_bDamageNumber = true;
						bulletGenData8.m_iDamageEvent = 0;
						bulletGenData8.m_iPriority = 0;
						if ((structT158.iHitFlag & 2) == 2)
						{
							bulletGenData8.m_iDamageType = 7;
						}
						else
						{
							bulletGenData8.m_iDamageType = 0;
						}
						bulletGenData8.m_iDamageValue = structT158.iDamage;
						BulletContainer.Add(bulletGenData8);
						this.SendCombatMode();
						CnEvent.SendEvent(new CnEvent(5, 9, 11)
						{
							[0] = structT158
						});
					}
					else
					{
						Transform transform38 = UserContainer.SearchPlayer(structT158.iID);
						if (transform38)
						{
							((UserMoveController)transform38.GetComponent(typeof(UserMoveController))).AttackResult(structT158);
							AvatarUtil.MakeBullet(transform37, transform38, num62, 3);
						}
					}
				}
				else
				{
					Transform transform39 = NpcContainer.SearchNpc(structT158.iID);
					if (transform39)
					{
						((NpcMoveController)transform39.GetComponent(typeof(NpcMoveController))).AttackResult(structT158);
						AvatarUtil.MakeBullet(transform37, transform39, num62, 2);
					}
				}
			}
			break;
		}
		case 822083845U:
		{
			sP_FE2CL_REP_PC_CHANGE_LEVEL_SUCC structT159 = csSocketData.GetStructT<sP_FE2CL_REP_PC_CHANGE_LEVEL_SUCC>(0);
			this.mystatus.iLevel = structT159.iLevel;
			// Event (1, 1) asks for an AvatarGrow row, and the growth element comes back in slot
			// 0. For example, level 40 reads row 40 unless MAX_LEVEL is lower.
			CnEvent cnEvent21 = new CnEvent(1, 1);
			cnEvent21[0] = TableContainer.TableObject.AvatarTable;
			cnEvent21[1] = AvatarTableScript.Type.AvatarGrow;
			// At level 0 the growth table is read for level 1. During the tutorial row 1 is always
			// used. Either way the row is capped at MAX_LEVEL.
			if (this.mystatus.iLevel == 0)
			{
				cnEvent21[2] = Mathf.Min(MAX_LEVEL, this.mystatus.iLevel + 1);
			}
			else
			{
				cnEvent21[2] = Mathf.Min(MAX_LEVEL, this.mystatus.iLevel);
			}
			if (cntutorialscript.bTutorial)
			{
				cnEvent21[2] = 1;
			}
			CnEvent.SendEvent(cnEvent21);
			AvatarGrowElement avatarGrowElement = (AvatarGrowElement)cnEvent21[0];
			this.myowstatus.iFusionMatter = structT159.iFusionMatter;
			// UpdateAttrib(null) runs after fusion matter has been updated from the packet.
			this.myowstatus.UpdateAttrib(null);
			Logger.Log(string.Concat(new object[] { "csDefines.P_FE2CL_REP_PC_CHANGE_LEVEL_SUCC iLevel ", this.mystatus.iLevel, " HP ", avatarGrowElement.m_iMaxHP }));
			// The nano time effect is started on the status object only when level expansion is
			// enabled.
			if (localized.LevelExpansion == eLevelExpansion.Enable)
			{
				this.myowstatus.StartCoroutine(this.myowstatus.NanoTimeEffect());
			}
			GlobalManager.Instance().DiscordStatusUpdater.OnLevelChange(this.mystatus.iLevel);
			break;
		}
		case 822083846U:
		{
			sP_FE2CL_REP_PC_NANO_CREATE structT160 = csSocketData.GetStructT<sP_FE2CL_REP_PC_NANO_CREATE>(0);
			Transform transform40 = UserContainer.SearchPlayer(structT160.iPC_ID);
			if (transform40)
			{
				// Another player's nano create always plays event 2 on that player, while the
				// change-level packet chooses 2 or 1 by locale.
				sP_FE2CL_PC_EVENT sP_FE2CL_PC_EVENT2 = default(sP_FE2CL_PC_EVENT);
				sP_FE2CL_PC_EVENT2.iPC_ID = structT160.iPC_ID;
				sP_FE2CL_PC_EVENT2.iEventID = 2;
				CnEvent.SendEvent(new CnEvent(5, 8, 19), new object[] { sP_FE2CL_PC_EVENT2.iPC_ID, sP_FE2CL_PC_EVENT2 });
			}
			break;
		}
		case 822083864U:
		{
			sP_FE2CL_PC_CASH_BUFF_UPDATE structT161 = csSocketData.GetStructT<sP_FE2CL_PC_CASH_BUFF_UPDATE>(0);
			CnEvent.SendEvent(new CnEvent(5, 9, 22)
			{
				[0] = structT161
			});
			break;
		}
		case 822083872U:
		{
			sP_FE2CL_PC_ROPE structT162 = csSocketData.GetStructT<sP_FE2CL_PC_ROPE>(0);
			if (structT162.iPC_ID == this.mystatus.iID)
			{
				this.SyncEpElement(structT162.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController8 = (UserMoveController)UserContainer.SearchPlayer(structT162.iPC_ID).GetComponent(typeof(UserMoveController));
				if (userMoveController8)
				{
					userMoveController8.MoveRope(structT162);
				}
				this.SyncEpElement(structT162.iSvrTime, false);
			}
			break;
		}
		case 822083873U:
		{
			sP_FE2CL_PC_BELT structT163 = csSocketData.GetStructT<sP_FE2CL_PC_BELT>(0);
			if (structT163.iPC_ID == this.mystatus.iID)
			{
				this.SyncEpElement(structT163.iSvrTime, false);
			}
			else
			{
				UserMoveController userMoveController9 = (UserMoveController)UserContainer.SearchPlayer(structT163.iPC_ID).GetComponent(typeof(UserMoveController));
				if (userMoveController9)
				{
					userMoveController9.MoveBelt(structT163);
				}
				this.SyncEpElement(structT163.iSvrTime, false);
			}
			break;
		}
		case 822083874U:
			try
			{
				Transform player3 = UserContainer.GetPlayer();
				cnAvatarAnimation cnAvatarAnimation6 = (cnAvatarAnimation)player3.GetComponent(typeof(cnAvatarAnimation));
				cnAvatarStatus cnAvatarStatus13 = (cnAvatarStatus)player3.GetComponent(typeof(cnAvatarStatus));
				cnAvatarStatus13.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, false);
				ItemElement itemElement4 = (ItemElement)TableContainer.GetTableData(26, 0, cnAvatarStatus13.iEquipSlot[8]);
				cnAvatarAnimation6.iVehicle = itemElement4.m_iEquipType;
				cnAvatarAnimation6.AvatarMoveForce(0);
				// The burst effect runs on this object, while the vehicle loader runs on a shared
				// MonoBehaviour. StopCoroutine("LoadVehicle") on this object therefore does not
				// stop that loader.
				base.StartCoroutine(this.SpawnVehicleBurst(player3));
				cnFirstUseSysManager.CheckCondition(72);
				Cached.MonoBehaviour.StartCoroutine(this.LoadVehicle(player3));
				((Status)player3.GetComponent(typeof(Status))).UpdateVehicleSpd();
				CnEvent.SendEvent(new CnEvent(11, 15));
				sP_CL2FE_REQ_NANO_ACTIVE sP_CL2FE_REQ_NANO_ACTIVE = default(sP_CL2FE_REQ_NANO_ACTIVE);
				sP_CL2FE_REQ_NANO_ACTIVE.iNanoSlotNum = -1;
				// A nano deactivation request, using slot -1, is sent only if a nano is active
				// when the player mounts.
				if (cnAvatarStatus13.iCurActiveNanoSlot >= 0)
				{
					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_ACTIVE)), 318767119, sP_CL2FE_REQ_NANO_ACTIVE);
				}
				// Cool time updates 9 and 10 run after mounting, before focus is released.
				GameCondition.SetUpdateCoolTime(9);
				GameCondition.SetUpdateCoolTime(10);
				cnSystemMessageManager.SetFocusOUt(false);
				SoundUtil.Playsound("Vehicle_GetOn");
			}
			catch (Exception ex34)
			{
				Logger.LogError("VEHICLE ERR: " + ((ex34 != null) ? ex34.ToString() : null));
			}
			break;
		// Several response types do nothing except release focus with SetFocusOUt(false).
		case 822083875U:
			cnSystemMessageManager.SetFocusOUt(false);
			break;
		case 822083876U:
		{
			Transform player4 = UserContainer.GetPlayer();
			cnAvatarAnimation cnAvatarAnimation7 = (cnAvatarAnimation)player4.GetComponent(typeof(cnAvatarAnimation));
			cnAvatarStatus cnAvatarStatus14 = (cnAvatarStatus)player4.GetComponent(typeof(cnAvatarStatus));
			// The vehicle flag is cleared first, so dismount handling sees the unmounted state.
			cnAvatarAnimation7.iVehicle = 0;
			cnAvatarAnimation7.OnVehicleDismount();
			base.StartCoroutine(this.SpawnVehicleBurst(player4));
			cnAvatarStatus14.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Backpack, true);
			if (cnAvatarStatus14.VehicleObj)
			{
				Debug.Log("Vehicle Destroy");
				GameObject vehicleObj4 = cnAvatarStatus14.VehicleObj;
				cnAvatarStatus14.VehicleObj = null;
				base.StartCoroutine(this.FadeOutVehicle(vehicleObj4, 0.3f, cnAvatarStatus14.iVehicleType));
			}
			else
			{
				Debug.Log("Vehicle StopCoroutine");
				base.StopCoroutine("LoadVehicle");
			}
			// The vehicle sound object is stopped and destroyed so it does not keep playing after
			// the dismount.
			if (this.SoundObj)
			{
				this.SoundObj.audio.Stop();
				UnityEngine.Object.Destroy(this.SoundObj);
				this.SoundObj = null;
			}
			((Status)player4.GetComponent(typeof(Status))).UpdateVehicleSpd();
			// Event (11, 15) is sent after both mounting and dismounting, following the speed
			// refresh.
			CnEvent.SendEvent(new CnEvent(11, 15));
			cnSystemMessageManager.SetFocusOUt(false);
			SoundUtil.Playsound("Vehicle_GetOff");
			break;
		}
		case 822083877U:
			cnSystemMessageManager.SetFocusOUt(false);
			break;
		case 822083878U:
		{
			sP_FE2CL_PC_QUICK_SLOT_INFO structT164 = csSocketData.GetStructT<sP_FE2CL_PC_QUICK_SLOT_INFO>(0);
			// Exactly 8 quick slots are copied, both into the player's status and into the quick
			// bar.
			for (int num64 = 0; num64 < 8L; num64++)
			{
				this.myowstatus.quickSlot[num64] = structT164.aQuickSlot[num64];
				InventoryManagerScript.SetQuickitem(num64, structT164.aQuickSlot[num64].iID, structT164.aQuickSlot[num64].iType);
			}
			break;
		}
		case 822083881U:
		{
			// This handler passes the packet to the mode first, before the slot lookup and the
			// clearing.
			this.ReceivePacketToMode(myEvent);
			// Every field of sItemBase3 is set to 0, and the struct is written to the slot at the
			// end to empty it.
			sItemBase sItemBase3;
			sItemBase3.iID = 0;
			sItemBase3.iOpt = 0;
			sItemBase3.iTimeLimit = 0;
			sItemBase3.iType = 0;
			// The record of the deleted item sits right after the packet header. Only the first
			// record is read.
			sTimeLimitItemDeleteInfo2CL structT165 = csSocketData.GetStructT<sTimeLimitItemDeleteInfo2CL>(Marshal.SizeOf(typeof(sP_FE2CL_PC_DELETE_TIME_LIMIT_ITEM)));
			CnEvent cnEvent22 = new CnEvent(5, 16, 0);
			CnEvent.SendEvent(cnEvent22, new object[] { structT165.eIL, 0, structT165.iSlotNum });
			OCSlotEntity ocslotEntity2 = (OCSlotEntity)cnEvent22[0];
			Logger.Log("delete " + structT165.iSlotNum.ToString());
			// If the slot lookup returns null, no notice is shown and bVehicleExpirationFirstuse
			// is left unchanged, but the slot is still cleared.
			if (ocslotEntity2 != null)
			{
				cnItemDisplayInfo cnItemDisplayInfo2 = new cnItemDisplayInfo();
				cnItemDisplayInfo2.SetData(ocslotEntity2.Item.iItemType, ocslotEntity2.Item.iItemTableID, ocslotEntity2.Item.iItemOpt);
				// The notice uses message 257 with the item name and vExpireTex, and the same name
				// is added to the chat log.
				priteLioNanocom.SendMessageBox("Vehicle Update", this.vExpireTex, base.gameObject, 0, 257, 8, null, string.Empty, string.Empty, new string[] { cnItemDisplayInfo2.Name });
				PriteLioChat.AddEventString(7, cnItemDisplayInfo2.Name);
				// An expired vehicle in equip slot 8 is unequipped locally and its engine sound is
				// stopped.
				if (structT165.eIL == 0 && ocslotEntity2.Item.iItemType == 10)
				{
					((cnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarStatus))).iEquipSlot[8] = 0;
					if (this.SoundObj)
					{
						this.SoundObj.audio.Stop();
						UnityEngine.Object.Destroy(this.SoundObj);
						this.SoundObj = null;
					}
				}
				this.bVehicleExpirationFirstuse = true;
			}
			cnEvent22 = new CnEvent(5, 16, 2);
			CnEvent.SendEvent(cnEvent22, new object[] { structT165.eIL, 0, structT165.iSlotNum, sItemBase3 });
			cnEvent22 = new CnEvent(11, 2);
			CnEvent.SendEvent(cnEvent22);
			CnEvent.SendEvent(new CnEvent(2, 4, 3));
			break;
		}
		case 822083882U:
		{
			sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_SUCC structT166 = csSocketData.GetStructT<sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_SUCC>(0);
			CnEvent cnEvent23 = new CnEvent(5, 16, 0);
			// The old table ID is read from location 1 before the slot is rewritten. It is checked
			// against the quick slots afterwards.
			CnEvent.SendEvent(cnEvent23, new object[] { 1, 0, structT166.iNewItemSlot });
			int iItemTableID3 = ((OCSlotEntity)cnEvent23[0]).Item.iItemTableID;
			sItemBase sItemBase4 = default(sItemBase);
			CnEvent cnEvent24 = new CnEvent(5, 16, 2);
			sItemBase4.iID = 0;
			cnEvent24[0] = 1;
			cnEvent24[1] = 0;
			cnEvent24[2] = structT166.iNewItemSlot;
			cnEvent24[3] = sItemBase4;
			CnEvent.SendEvent(cnEvent24);
			// The slot is cleared first and then filled with the new item, so listeners see a
			// removal followed by an add.
			cnEvent24 = new CnEvent(5, 16, 2);
			cnEvent24[0] = 1;
			cnEvent24[1] = 0;
			cnEvent24[2] = structT166.iNewItemSlot;
			cnEvent24[3] = structT166.sNewItem;
			Logger.Log(string.Concat(new object[] { "sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_SUCC ", structT166.iNewItemSlot, " ", structT166.sNewItem.iID, " ", structT166.sNewItem.iOpt }));
			CnEvent.SendEvent(cnEvent24);
			cnEvent24 = new CnEvent(11, 2);
			CnEvent.SendEvent(cnEvent24);
			// The quick-slot check runs before the mode hand-off here, whereas item delete runs
			// the check after the mode.
			InventoryManagerScript.CheckUseQuickitem(iItemTableID3);
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083883U:
		{
			sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_FAIL structT167 = csSocketData.GetStructT<sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_FAIL>(0);
			Debug.Log("sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_FAIL: " + structT167.iErrorCode.ToString());
			this.ReceivePacketToMode(myEvent);
			break;
		}
		case 822083887U:
			try
			{
				sP_FE2CL_PC_ALERT_MSG structT168 = csSocketData.GetStructT<sP_FE2CL_PC_ALERT_MSG>(0);
				int iAlertType = structT168.iAlertType;
				string szMessage = structT168.szMessage;
				if (iAlertType == 1)
				{
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, szMessage, string.Empty, string.Empty);
				}
				else if (iAlertType == 2)
				{
					// Alert type 1 shows a message box and type 2 a map notice. Any other type is
					// ignored.
					cnDisplayMapName.Instance().NoticeMsg(szMessage);
				}
			}
			catch (Exception ex35)
			{
				Logger.LogError("_ex: " + ((ex35 != null) ? ex35.ToString() : null));
			}
			break;
		case 553648149U:
		case 822083805U:
			// Both duplicate-login packets, from the login server and from the game server, show
			// the same message.
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "DuplicateOut", string.Empty, "This account has been logged in from another location. This connection has been ended.");
			break;
		}
	}
}
