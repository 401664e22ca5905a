/*
 * Sets up and drives the activities overlay. SetupGUI attaches a Content component, starts its
 * setup coroutine (which waits for asset bundles) and attaches an ActivitiesGuiHandler. The
 * Unity-style callbacks then forward start, enable, disable and draw calls to both. Drawing is
 * gated on this class's GuiLoadingStep reaching 2, while Content gates its own work on a separate
 * counter.
 */
using System.Collections.Generic;
using UnityEngine;
using PriteLio.ActivitiesGui;

namespace PriteLio.ActivitiesGui {
	public class ActivitiesGui : CnBehaviour {
		public ActivitiesGuiHandler		ActivitiesGuiHandler;
		
		public int GuiLoadingStep = 0; //0: not started, 1: loading, 2: done
		public SlicedTexture2D BackgroundTexture;
		public Rect BackgroundRect;

		public Content Content;

		public void SetupHandler() {
			ActivitiesGuiHandler = CnComponentManager.AddCnComponent<ActivitiesGuiHandler>(this.GameObject);
			ActivitiesGuiHandler.ActivitiesGui=this;
		}

		public void SetupGUI () {
			Cached.MonoBehaviour.StartCoroutine(LoadEssentials());
			Content = CnComponentManager.AddCnComponent<Content>(this.GameObject);
			Content.ActivitiesGui=this;
			Cached.MonoBehaviour.StartCoroutine(Content.SetupGUIContent());
			SetupHandler();
			// StartCoroutine has already run LoadEssentials up to its yield, raising the step from
			// 0 to 1, so this increment makes it 2 and OnGUI starts drawing as soon as SetupGUI
			// returns.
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
			
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopRight);

			GUI.depth = 10;
			
			Content.Render(); //Renders on top of the background and should be rendered last

		}
		public override void OnGUIEnable () {
			ActivitiesGuiHandler.OnHandlerEnable();
			Content.OnGUIContentEnable();
		}
		public override void OnGUIDisable () {
			ActivitiesGuiHandler.OnHandlerDisable();
			Content.OnGUIContentDisable();
			Clear();
		}
		public void Clear () {
			
			Content.Clear();
		}
		

	}
}
