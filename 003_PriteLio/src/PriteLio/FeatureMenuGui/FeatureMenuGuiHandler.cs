/*
 * Handler attached by FeatureMenuGui, which calls its enable and disable hooks; every hook here,
 * like its Start, has an empty body.
 */
using UnityEngine;


using PriteLio.FeatureMenuGui;

using Models;
using Helpers;

namespace PriteLio.FeatureMenuGui {
	public class FeatureMenuGuiHandler : CnBehaviour {

		public FeatureMenuGui FeatureMenuGui;

		public override void Start () {
		}

		#region Handler
		public void OnHandlerStart() {
			
		}

		public void OnHandlerEnable() {
			
		}

		public void OnHandlerDisable() {
		}
		#endregion

		#region Content
		public void RenderHandler() {
			
		}

		public void ClearHandler() {
		}
		#endregion
	}
}
