/*
 * Runs a full-screen window. SetupGUI starts asset loading and creates the Content panel and the
 * handler, and OnGUI draws a backdrop, the framed window, the panel and a close button once both
 * setup stages are done. GuiLoadingStep gets one increment from SetupGUI and one from
 * LoadEssentials when its assets are ready, in either order, and OnGUI draws nothing below 2.
 * Enabling and disabling play sounds, free or capture the mouse and forward to the handler and
 * Content. Every third disable triggers DongLoader.GabageCollect.
 */
using Helpers;
using static CnButton;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using CachedElements;

namespace PriteLio.DyeCostumeGui
{
	public class DyeCostumeGui : CnBehaviour
	{
		//GUI HANDLERS 
		public DyeCostumeGuiHandler DyeCostumeGuiHandler;

		//GUI MANAGEMENT
		public int GuiLoadingStep = 0;

		//INITIALIZE START FRAME ONLY ONCE
		#region texture/rect INITIALIZATIONS

		public SlicedTexture2D BackgroundTexture;
		public Rect BackgroundRect;

		/// <summary>
		/// Incremented by Clear, which runs on every disable, so it counts closes.
		/// </summary>
		public int openCount = 0;

        public Texture2D ScreenBackground;

		//GUI CLOSE WINDOW INITIALIZATIONS
		public GUIStyle CloseBtnStyle;
		public Rect CloseBtnRect;
		public CnButton CloseBtn;

		public Content Content;

		#endregion

		public void SetupHandler()
		{
			DyeCostumeGuiHandler = CnComponentManager.AddCnComponent<DyeCostumeGuiHandler>(GameObject);
			DyeCostumeGuiHandler.DyeCostumeGui = this;
		}

		public void SetupGUI()
		{
			// LoadEssentials and Content.SetupGUIContent run as separate coroutines on
			// Cached.MonoBehaviour, so SetupGUI returns before any asset is loaded.
			Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

			//Content Setup
			Content = CnComponentManager.AddCnComponent<Content>(GameObject);
			Content.DyeCostumeGui = this;
			Cached.MonoBehaviour.StartCoroutine(Content.SetupGUIContent());

			SetupHandler();

			// Counts only this synchronous part; LoadEssentials adds the second step later.
			GuiLoadingStep++;
		}

		private IEnumerator LoadEssentials()
		{
			while (!Cached.BundlesReady)
			{
				yield return new WaitForSeconds(0.5f);
			}

			BackgroundTexture = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/PlayerInspectFrame_Background_f.png", typeof(Texture2D)) as Texture2D, 34, 54, 53, 85);

            ScreenBackground = AssetLoader.LoadCustom("FFRGui/Common/panelback_4.png", typeof(Texture2D)) as Texture2D;

			//Initialize Rects
			CloseBtnRect = new Rect(574+0, 35.59998f, 28+0, 28+0);

			CloseBtnStyle = CachedElements.Buttons.CreateButtonStyle("45582", "FFRGui/Main/close_normal.png", "FFRGui/Main/close_over.png", "FFRGui/Main/close_over.png", 0, new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, new RectOffset());
			CloseBtn = new CnButton(CloseBtnStyle, new Rect(0.0f, 0.0f, 0.0f, 0.0f), PressEffect.Down, "");

			GuiLoadingStep++;

			yield return null;
		}


		#region GUI LOADER and RENDERER

		/// <summary>
		/// Relies on SetupGUI having run first, because Content is created there.
		/// </summary>
		public override void Start()
		{
			Content.OnGUIContentStart();
		}

		public override void OnGUI()
		{
			if (GuiLoadingStep < 2)
				return;

			//APPLY SCALE TO GUI
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

			//VERIFY IF TO EXIT THE GUI
			ExitGUI();
			GUI.depth = 9;

			var offsetCalc = GUIAnchorUtility.AnchorRect(new Rect(190.987f, 75f, 611.3918f, 640f), GUIAnchor.Center);

			// Drawn before the frame and content so it covers the whole screen behind them.
			GUI.DrawTexture(GUIAnchorUtility.FullScreenRect(), ScreenBackground);

			BackgroundTexture.Draw(offsetCalc, GUI.color);//draw background frame

			//RENDER THE CONTENTS OF THE GUI
			Content.Render();

			// Content.Render opens and closes its own group, so this group starts only afterwards
			// and the close button draws on top of the content.
			GUI.BeginGroup(offsetCalc);

			//DRAW CLOSE BUTTON
			CloseBtn.Draw(CloseBtnRect, "");

			GUI.EndGroup();
		}

		public override void OnGUIEnable()
		{
			SoundUtil.Playsound("Open_Screen");
			GuiHelper.SetMouseFree(true);

			DyeCostumeGuiHandler.OnHandlerEnable();
			Content.OnGUIContentEnable();
		}

		public override void OnGUIDisable()
		{
			SoundUtil.Playsound("Close_Screen");
			GuiHelper.SetMouseFree(false);

			DyeCostumeGuiHandler.OnHandlerDisable();
			Content.OnGUIContentDisable();
			Clear();
		}

		#endregion

		DateTime lastExitTime = DateTime.Now;

		/// <summary>
		/// Checked on every OnGUI pass. On RightBumper it does nothing while a system popup is
		/// showing, sends CnEvent(11, 13) at most once per 0.025 seconds, and hides the window only
		/// when index 0 of the event holds 0.
		/// </summary>
		public void ExitGUI()
		{
			if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.RightBumper))
			{
				var timeNow = DateTime.Now;
				if (cnSystemMessageManager.IsSysPopUp())
					return;

				if ((timeNow - lastExitTime).TotalSeconds >= 0.025f)
				{
					var cnEvent = new CnEvent(11, 13);
					CnEvent.SendEvent(cnEvent);
					if ((int)cnEvent[0] == 0)
						GuiHelper.ShowGUI(this, false);
					// Updated whenever the event is sent, whether or not the window closed.
					lastExitTime = timeNow;
				}
			}
		}

		/// <summary>
		/// Called from OnGUIDisable after the handler and Content have been disabled; divisible
		/// counts such as 3, 6 and 9 trigger the collection.
		/// </summary>
		public void Clear()
		{
			Content.Clear();
			openCount++;

			if (openCount % 3 == 0)
				DongLoader.GabageCollect();
		}

	} //class
} //namespace
