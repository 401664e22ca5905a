/*
 * Wires the two activity buttons to open their windows, and while drawing makes the attendance
 * button blink when a day reward is ready to receive. OnHandlerStart must run first, because it
 * looks up the attendance and ranking GUIs that the click handlers and RenderHandler read.
 * RenderHandler runs inside Content.Render on each draw call. It keeps the attendance button's
 * visibility equal to the attendance event's isOpen flag and polls that event's reward status
 * array once per interval.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


using PriteLio.ActivitiesGui;
using PriteLio.AttendanceEventGui;
using PriteLio.RankingGui; 
using Models;
using Helpers;

namespace PriteLio.ActivitiesGui {
	public class ContentHandler : CnBehaviour {

		public ActivitiesGui ActivitiesGui;
		public Content Content;

		private PriteLio.AttendanceEventGui.AttendanceEventGui AttendanceEventGui;
		private bool playAttendanceNotify=false;
		private float interval = 1f;
		private float timer = 0;
		private PriteLio.RankingGui.RankingGui RankingGui;

		private void InitGuiReferences () {
			AttendanceEventGui = GuiHelper.GetGUI<PriteLio.AttendanceEventGui.AttendanceEventGui>(); //get the Gui
			RankingGui = GuiHelper.GetGUI<PriteLio.RankingGui.RankingGui>(); //get the Gui
		}

		public void SetButtons () {
			// Clicks do nothing unless the matching localized feature flag is ACTIVATED.
			Content.AttendanceEvent.OnClicked((CnButton btn) => {
				if(localized.attendanceEvent != eAttendanceEvent.ACTIVATED) //Check if event enabled
					return;

				GuiHelper.ShowGUI(AttendanceEventGui,true);
			});

			Content.DexlabsLeaderboard.OnClicked((CnButton btn) => {
				if (localized.ranking != eRanking.ACTIVATED) //Check if event enabled
					return;

				GuiHelper.ShowGUI(RankingGui, true);
			});
		}

		/// <summary>
		/// Swaps between the highlighted and normal textures every 0.5 seconds while
		/// playAttendanceNotify stays true, then leaves the normal texture in place and clears
		/// staticTexture.
		/// </summary>
		private System.Collections.IEnumerator PlayAttendanceNotify() {
			Content.AttendanceEvent.staticTexture = true;
			while (playAttendanceNotify)
			{
				if (!playAttendanceNotify)
					break;

				Content.AttendanceEvent.Texture = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendance_event_btn_h.png", typeof(Texture2D), true, true) as Texture2D;
				yield return new WaitForSeconds(0.5f);
				Content.AttendanceEvent.Texture = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendance_event_btn_n.png", typeof(Texture2D), true, true) as Texture2D;
				yield return new WaitForSeconds(0.5f);
			}
			Content.AttendanceEvent.Texture = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendance_event_btn_n.png", typeof(Texture2D), true, true) as Texture2D;
			Content.AttendanceEvent.staticTexture = false;
		}

		private void SetEventIcons()
		{
			Content.RenderAttendanceEvent = AttendanceEventGui.Content.ContentHandler.isOpen;
		}

		#region Content
		public void RenderHandler() {
			try
			{
				SetEventIcons();

				if (localized.attendanceEvent != eAttendanceEvent.ACTIVATED) //Check if event enabled
					return;

				// Example: with interval 1 and a deltaTime of 0.25 seconds, the status check below
				// runs on every fourth call.
				timer += Time.deltaTime;
				if (timer >= interval)
				{
					timer = 0;

					if (AttendanceEventGui.Content.ContentHandler.aRewardStatusArr == null) {
						return;
					}
					// A status of 1 is the value for which the attendance window draws a receive
					// button. The flag check starts only one blink coroutine per change from false
					// to true, and clearing the flag lets that coroutine finish.
					if (AttendanceEventGui.Content.ContentHandler.aRewardStatusArr.ArrayContains((short)1))
					{
						if (!playAttendanceNotify) {
							playAttendanceNotify = true;
							Cached.MonoBehaviour.StartCoroutine(PlayAttendanceNotify());
						}
					}
					else
					{
						playAttendanceNotify = false;
					}
				}
			} catch ( Exception e ) {
				Logger.LogError("RenderHandler: " + e);
			}
		}

		public void ClearHandler() {
		}
		#endregion

		#region Handler
		public void OnHandlerStart() {
			InitGuiReferences();
			SetButtons();
			SetEventIcons();
		}

		public void OnHandlerEnable() {
			
		}

		public void OnHandlerDisable() {
		}
		#endregion

	}
}
