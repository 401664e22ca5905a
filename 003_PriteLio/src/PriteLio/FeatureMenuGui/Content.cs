using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PriteLio.FeatureMenuGui;

using Models;
using Helpers;

namespace PriteLio.FeatureMenuGui {
	//Contains all elements that are part of the GUI, regardless if they are child components or not
	public class Content : CnBehaviour, IGuiContent {

		public FeatureMenuGui FeatureMenuGui;
		public ContentHandler ContentHandler;

		/// <summary>
		/// Reaches 2 only after both increments in SetupGUIContent and SetupHandler, so a failure
		/// in the try block leaves the bar unrendered.
		/// </summary>
		public int GuiLoadingStep = 0; //0: not started, 1: loading, 2: done
		public bool CanRender { get; set; } = true;
		private bool HandlerStartPending; //Start came while loading: SetupHandler starts the handler

		public SlicedTexture2D bg;
		public Rect bgRect;
		public GUIStyle ItemCollectionBtnStyle;
		public CnButton ItemCollectionBtn;
		public Rect ItemCollectionBtnRect;
		public GUIStyle SettingsBtnStyle;
		public CnButton SettingsBtn;
		public Rect SettingsBtnRect;


		public void SetupHandler() {
			ContentHandler = CnComponentManager.AddCnComponent<ContentHandler>(this.GameObject);
			ContentHandler.FeatureMenuGui=this.FeatureMenuGui;
			ContentHandler.Content=this;
			if(HandlerStartPending) ContentHandler.OnHandlerStart();
			GuiLoadingStep++; //Is generally done last in the Content
		}
		public System.Collections.IEnumerator SetupGUIContent () {
			// Waits in half-second steps because the textures below come from asset bundles.
			while ( !Cached.BundlesReady ) {
				yield return new WaitForSeconds(0.5f);
			}
			//Can't do stuff in Awake or in constructor because then the images wouldn't have loaded, etc..
			
			//InitReference->Setup style, etc... -> Attach listeners -> SetupHandler (applies text to textMeshes, adds components/childs to the gameobject with parameters for positions)
			try {
				
				// Slice borders of the background texture for SlicedTexture2D.
				bg=new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/featuremenubg.png",typeof(Texture2D),true,true) as Texture2D, 47f, 6f, 0f, 2f);
				ItemCollectionBtnStyle = CachedElements.Buttons.CreateButtonStyle("FeatureMenuGui-32052", "FFRGui/Common/collectionicon.png", "", "", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

				ItemCollectionBtn=new CnButton(ItemCollectionBtnStyle, new Rect(0f,0f,0f,0f), CnButton.PressEffect.Scale);

				SettingsBtnStyle = CachedElements.Buttons.CreateButtonStyle("FeatureMenuGui-32174", "FFRGui/Common/settingsicon.png", "", "", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

				SettingsBtn=new CnButton(SettingsBtnStyle, new Rect(0f,0f,0f,0f), CnButton.PressEffect.Scale);

				// Positions are relative to the anchored group in Render; negative y values let
				// the buttons rise above the bar.
				bgRect = new Rect(281f,4.430603f,160f,33f);
				ItemCollectionBtnRect = new Rect(331.0447f,-18.00351f,52f,52f);
				SettingsBtnRect = new Rect(389.6815f,-11.50351f,38f,38f);
				GuiLoadingStep++; //Loading done
				
				// Must come after the buttons exist, since the handler's Start attaches their
				// click listeners.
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
			if(ContentHandler==null) { //Still loading: the handler starts once SetupHandler makes it
				HandlerStartPending=true;
				return;
			}
			ContentHandler.OnHandlerStart();
		}
		public void OnGUIContentEnable () {
			if(GuiLoadingStep<2) { //Only Init when loading is done
				return;
			}
			// Calling the coroutine method without StartCoroutine only creates an iterator, so
			// this line runs none of its body.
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
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomRight);
			// The group is anchored bottom-right; its width of 440 covers the bgRect ending at x
			// 441.
			GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(-436f,-30f,440f,33.86121f), GUIAnchor.BottomRight), "");
			bg.Draw(bgRect, GUI.color);
			ItemCollectionBtn.Draw(ItemCollectionBtnRect, "");
			SettingsBtn.Draw(SettingsBtnRect, "");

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
