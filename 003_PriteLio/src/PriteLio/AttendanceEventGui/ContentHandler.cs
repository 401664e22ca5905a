/*
 * Keeps the attendance event state sent by the server and draws its day reward slots. BuildEvent
 * copies a reply packet into Content labels, the day and status arrays, and a rewardItems list
 * with one entry per day; it also hooks each slot's receive button to SendDayRequest with that
 * day's index. RenderDayRewards, called from RenderHandler, reads those three collections side by
 * side on each draw. OnHandlerEnable prepares two sprite-sheet animations and turns off the player
 * camera's render texture, which OnHandlerDisable turns back on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Models;
using Helpers;

namespace PriteLio.AttendanceEventGui {
	public class ContentHandler : CnBehaviour {

		public AttendanceEventGui AttendanceEventGui;
		public Content Content;

		public sAttendanceDay[] aAttendanceDays = null;
		public short[]  aRewardStatusArr = null;

		public int iDayStreak = 0;
		public bool isOpen = false;
		public List<PlayerInventoryItem> rewardItems = new List<PlayerInventoryItem>();

		private SpriteSheetPlayer ComputressAnim=null;
		private SpriteSheetPlayer RareEffect=null;

#region Content
		public void RenderHandler() {
			if (ComputressAnim!=null) {
				ComputressAnim.Render();
			}
			RenderDayRewards();
		}

		public void ClearHandler() {
			ComputressAnim.Clear();
			RareEffect.Clear();
		}
#endregion

#region Handler
		public void OnHandlerStart() {
			
		}

		public void OnHandlerEnable() {
			try {
				// Reuses the sprite players already at indexes 0 and 1 on the GUI object, so
				// repeated enables don't keep adding components; a new one is added only when one
				// is missing.
				ComputressAnim = CnComponentManager.GetCnComponentAt<SpriteSheetPlayer>(AttendanceEventGui.GameObject, 0);
				if (ComputressAnim==null) {
					ComputressAnim = CnComponentManager.AddCnComponent<SpriteSheetPlayer>(AttendanceEventGui.GameObject);
				}
				ComputressAnim.Init("FFRGui/AttendanceEvent/compu_attendance", 3, 4, 24);
				ComputressAnim.SetRect(Content.computressRect);
				ComputressAnim.SetFps(25);
				ComputressAnim.Play(true);

				RareEffect = CnComponentManager.GetCnComponentAt<SpriteSheetPlayer>(AttendanceEventGui.GameObject, 1);
				if (RareEffect==null) {
					RareEffect = CnComponentManager.AddCnComponent<SpriteSheetPlayer>(AttendanceEventGui.GameObject);
				}
				RareEffect.Init("FFRGui/AttendanceEvent/attRareEffect", 1, 11, 36);
				RareEffect.SetFps(25);
				RareEffect.Play(true);

			} catch ( Exception e ) {
				Logger.LogError("SpriteSheetPlayer ERR: " + e);
			}			
			( Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera ).DisableRenderTexture();
		}

		public void OnHandlerDisable() {
			( Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera ).EnableRenderTexture();
		}
#endregion

		public void SendDayRequest(int day) {
			sP_CL2FE_REQ_ATTENDANCE_EVENT sAttendanceReq = new sP_CL2FE_REQ_ATTENDANCE_EVENT();

			sAttendanceReq.reqAttendanceDay = day;

			// The size argument is the marshalled byte size of the request struct, computed from
			// its layout.
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ATTENDANCE_EVENT)), 318767270, sAttendanceReq);

		}

		public void ListElementRenderTest() {
			foreach (Content.DayRewards item in Content.DayRewardsList) {
				item.Enabled=UnityEngine.Random.RandomRange(0,100) <= 50;
				if (item.Enabled) {
					item.RenderslotCheck = UnityEngine.Random.RandomRange(0,100) <= 50;
				}
			}
			Logger.LogWarning("ListElementRenderTest");
		}

		public void BuildEvent(sP_FE2CL_REP_ATTENDANCE_EVENT attendanceStruct) {
			Content.BannerTitle = attendanceStruct.iEventTitle;
			Content.BannerTitle_b = attendanceStruct.iEventTitle;
			Content.compuBubbleText = attendanceStruct.iEventDesc;
			this.iDayStreak=attendanceStruct.iPlayerDayStreak;
			// Only a status of exactly 1 counts as open; the activities ContentHandler copies this
			// flag into the attendance button's visibility.
			this.isOpen = attendanceStruct.iEventStatus == 1;
			aAttendanceDays = null;
			aAttendanceDays = attendanceStruct.aAttendanceDays;
			aRewardStatusArr=null;
			aRewardStatusArr = attendanceStruct.aPlayerDayRewardArr;

			rewardItems.Clear();
			Content.StreakLabel= $"Current Streak: {iDayStreak}";
			try {
				for ( int i = 0 ; i < aAttendanceDays.Length ; i++ ) {
					sItemBase r = aAttendanceDays[i].iDayRewardItem;
					// Copies i once per pass so each button's lambda sends its own day index.
					// Capturing i directly would give every button the for loop's final value.
					int _iDay=i;
					
					var pInvItem = new PlayerInventoryItem {
						ItemType = (InventoryManagerScript.sItemType)r.iType,
						iID = r.iID,
						iOpt = r.iOpt,
						isOtherItem = true,
						iTaros = aAttendanceDays[i].iDayRewardTaros
					};

					// Only entries with an ID above 0 get an icon. For the others,
					// RenderDayRewards draws the iTaros amount instead when it is positive.
					if (r.iID > 0) {
						pInvItem.icon = AvatarUtil.GetIconTexture(
							ItemHelper.GetIconElement(r.iType, r.iID),
							0);
					}

					// DayRewardsList needs at least as many slots as there are days. An index past
					// its end throws, the error is logged below, and rewardItems keeps only the
					// days built so far.
					Content.DayRewardsList[i].receiveBtn.OnClicked((CnButton b) => {
						SendDayRequest(_iDay);
					});

					rewardItems.Add(pInvItem);
				}
			} catch ( Exception e ) {
				Logger.LogError("BuildDayRewards() " + e);
			}
		}

		public void RenderDayRewards() {
			try {
				for ( int i = 0 ; i < Content.DayRewardsList.Count ; i++ ) {
					// Hides slots beyond the reward count: with 7 rewards and 10 slots, slots 7 to
					// 9 get Enabled false.
					Content.DayRewardsList[i].Enabled = i < rewardItems.Count;
				}

				for ( int i = 0 ; i < rewardItems.Count ; i++ ) {
					PlayerInventoryItem item = rewardItems[i];
					Content.DayRewards reward = Content.DayRewardsList[i];
					sAttendanceDay attDay = aAttendanceDays[i];
					// The day and status arrays are read at the same index as rewardItems. If
					// either is shorter, this line throws and the catch skips the remaining slots
					// for this draw.
					short status = aRewardStatusArr[i];
					if (reward!=null) {
						reward.title = $"{attDay.iDay} Day";
						reward.RenderslotCheck = false;
						reward.RenderreceiveBtn = false;
						reward.Rendertaros = false;
						reward.RendertarosAmount = false;
						reward.RenderiOptLabel = false;
						if (item.iID > 0) {
							{
								var itemBoxStyle = Cached.GUIStyles[$"FFSLOT_{item.iRarity}"];
								Cached.InventoryManagerScript.DragButton(reward.itemPosRect, new GUIContent(item.icon), itemBoxStyle, item, false, false, item.ItemType, true, reward.receiveBtn.isMouseOver);
							}
						}else if (item.iTaros > 0) {
							reward.tarosAmount = item.iTaros.ToString();
							reward.Rendertaros = true;
							reward.RendertarosAmount = true;
						}
						// A status of 1 draws the receive button; 2 draws a green check mark and
						// restores GUI.color to white afterwards; any other value only resets the
						// button.
						switch (status) {
							case 1:
								reward.receiveBtn.Draw(reward.receiveBtnRect, "receive");
							break;
							case 2:
								GUI.color=Color.green;
								GUI.DrawTexture(reward.slotCheckRect, reward.slotCheck);
								GUI.color = Color.white;
								reward.receiveBtn.Reset();
							break;
							default:
								reward.receiveBtn.Reset();
							break;
						}
						if (item.iID > 0) {
							GUI.Label(reward.iOptLabelRect, item.iOpt.ToString(), reward.iOptLabelStyle);
						}
						if (attDay.iRare > 0 && RareEffect!=null) {
							// Draws the rare effect as an 86 by 86 square, 5 units above the slot
							// background.
							RareEffect.Render(new Rect(reward.boxBgRect.x, reward.boxBgRect.y - 5f, 86f, 86f));
						}
					}
				}	
			} catch ( Exception e ) {
				Logger.LogError("RenderDayRewards() " + e);
			}
		}




	}
}
