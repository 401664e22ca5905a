using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PriteLio.ActivitiesGui;

using Models;
using Helpers;

namespace PriteLio.ActivitiesGui {
	//Contains all elements that are part of the GUI, regardless if they are child components or not
	public class Content : CnBehaviour, IGuiContent {

		public ActivitiesGui ActivitiesGui;
		public ContentHandler ContentHandler;

		/// <summary>
		/// Reaches 2 only after SetupGUIContent and SetupHandler both increment it.
		/// </summary>
		public int GuiLoadingStep = 0; //0: not started, 1: loading, 2: done
		public bool CanRender { get; set; } = true;

		/// <summary>
		/// Overwritten every render pass by the handler from the attendance window's isOpen.
		/// </summary>
		public bool RenderAttendanceEvent=true;
		public GUIStyle AttendanceEventStyle;
		public CnButton AttendanceEvent;
		public Rect AttendanceEventRect;
		public bool RenderDexlabsLeaderboard=true;
		public GUIStyle DexlabsLeaderboardStyle;
		public CnButton DexlabsLeaderboard;
		public Rect DexlabsLeaderboardRect;

		public void SetupHandler() {
			ContentHandler = CnComponentManager.AddCnComponent<ContentHandler>(this.GameObject);
			ContentHandler.ActivitiesGui=this.ActivitiesGui;
			ContentHandler.Content=this;
			GuiLoadingStep++; //Is generally done last in the Content
		}
		public System.Collections.IEnumerator SetupGUIContent () {
			while ( !Cached.BundlesReady ) {
				yield return new WaitForSeconds(0.5f);
			}
			//Can't do stuff in Awake or in constructor because then the images wouldn't have loaded, etc..
			
			//InitReference->Setup style, etc... -> Attach listeners -> SetupHandler (applies text to textMeshes, adds components/childs to the gameobject with parameters for positions)
			try {
				
				// Texture path must match the normal-state image the notify coroutine restores.
				AttendanceEventStyle = CachedElements.Buttons.CreateButtonStyle("ActivitiesGui48662", "FFRGui/AttendanceEvent/attendance_event_btn_n.png", "", "", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(0.6470588f, 1f, 0.8039216f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

				AttendanceEvent=new CnButton(AttendanceEventStyle, new Rect(0f,0f,0f,0f), CnButton.PressEffect.Scale);

				DexlabsLeaderboardStyle = CachedElements.Buttons.CreateButtonStyle("ActivitiesGui-4494", "FFRGui/Ranking/dexboard_btn_n.png", "", "", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(0.6470588f, 1f, 0.8039216f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

				DexlabsLeaderboard=new CnButton(DexlabsLeaderboardStyle, new Rect(0f,0f,0f,0f), CnButton.PressEffect.Scale);

				AttendanceEventRect = new Rect(397.7813f,1.999939f,39f,36f);
				DexlabsLeaderboardRect = new Rect(407.92f,48.08185f,32.3226f,29.8362f);
				GuiLoadingStep++; //Loading done
				
				SetupHandler();
			}catch (Exception e) {
				Logger.LogError("Content - SetupGUIContent() ERR: "+e);
			}
			
		}

		#region IGuiContent
		/*
			IGuiContent is used as a general grouping for things like OnGuiStart OnGUIEnable OnGUI OnGUIDisable OnGUIClear. 
			It allows calling methods without having to call the custom gui start/enable/etc, content start/enable/etc, handler start/enable/render,etc so the code can be reduced.
		*/
		public void OnGUIContentStart() {
			ContentHandler.OnHandlerStart();
		}
		public void OnGUIContentEnable () {
			if(GuiLoadingStep<2) { //Only Init when loading is done
				return;
			}
			// Without StartCoroutine this creates an iterator and runs nothing.
			SetupGUIContent();
			ContentHandler.OnHandlerEnable();
		}
		public void OnGUIContentDisable () {
			if(GuiLoadingStep<2) { //Only Disable when loading is done
				return;
			}
			ContentHandler.OnHandlerDisable();
		}

		
		public void Render () {
			if(GuiLoadingStep<2) { //Only Init when loading is done
				return;
			}
			if(!CanRender) {
				return;
			}
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopRight);
			var anchorRect=GUIAnchorUtility.AnchorRect(new Rect(412.1f,62.1f,653.5304f,132.6907f), GUIAnchor.TopRight);
			// Shifts the whole group down while a notice is shown so the buttons are not covered.
			anchorRect.y+=priteLioNanocom.GetNoticePushDown();
			GUI.BeginGroup(anchorRect, "");
			if (RenderAttendanceEvent) {
				AttendanceEvent.Draw(AttendanceEventRect, "");
			}

			if (RenderDexlabsLeaderboard) {
				DexlabsLeaderboard.Draw(DexlabsLeaderboardRect, "");
			}

			ContentHandler.RenderHandler();
			GUI.EndGroup();
		}
		public void Clear () {
			if(GuiLoadingStep<2) { //Only Init when loading is done
				return;
			}
			ContentHandler.ClearHandler();
		}
		#endregion

	}
}
