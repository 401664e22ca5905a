/*
 * Sets up and drives the feature menu bar, anchored bottom-right. SetupGUI attaches a Content
 * component, starts its setup coroutine (which waits for asset bundles) and adds a
 * FeatureMenuGuiHandler. The lifecycle callbacks then forward start, enable, disable and draw
 * calls to them. If Start arrives before Content's coroutine has created its handler, Content
 * remembers the start and runs it once the handler exists.
 */
using System.Collections.Generic;
using UnityEngine;
using PriteLio.FeatureMenuGui;

namespace PriteLio.FeatureMenuGui {
	public class FeatureMenuGui : CnBehaviour {
		public FeatureMenuGuiHandler		FeatureMenuGuiHandler;
		
		public int GuiLoadingStep = 0; //0: not started, 1: loading, 2: done
		public SlicedTexture2D BackgroundTexture;
		public Rect BackgroundRect;

		public Content Content;

		public void SetupHandler() {
			FeatureMenuGuiHandler = CnComponentManager.AddCnComponent<FeatureMenuGuiHandler>(this.GameObject);
			FeatureMenuGuiHandler.FeatureMenuGui=this;
		}

		public void SetupGUI () {
			Cached.MonoBehaviour.StartCoroutine(LoadEssentials());
			Content = CnComponentManager.AddCnComponent<Content>(this.GameObject);
			Content.FeatureMenuGui=this;
			Cached.MonoBehaviour.StartCoroutine(Content.SetupGUIContent());
			SetupHandler();
			// StartCoroutine already ran the coroutine body up to its yield, setting the step to
			// 1; this increment makes it 2, which lets OnGUI draw.
			GuiLoadingStep++;
		}
		private System.Collections.IEnumerator LoadEssentials () {
			GuiLoadingStep++; //Loading

			yield return null;
		}
		public override void Start () {
			Content.OnGUIContentStart();
		}
		public override void OnGUI () {
			if(GuiLoadingStep<2) { //Only render when loading is done
				return;
			}
			
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomRight);

			GUI.depth = 10;
			
			Content.Render(); //Renders on top of the background and should be rendered last

		}
		public override void OnGUIEnable () {
			FeatureMenuGuiHandler.OnHandlerEnable();
			Content.OnGUIContentEnable();
		}
		public override void OnGUIDisable () {
			FeatureMenuGuiHandler.OnHandlerDisable();
			Content.OnGUIContentDisable();
			Clear();
		}
		public void Clear () {
			
			Content.Clear();
		}
        

		
	}
}
