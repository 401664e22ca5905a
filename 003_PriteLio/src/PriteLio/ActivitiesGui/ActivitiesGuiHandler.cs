/*
 * Handler paired with ActivitiesGui, which calls its enable and disable hooks; those hooks, like
 * every other hook and Start here, have empty bodies.
 */
using UnityEngine;


using PriteLio.ActivitiesGui;

using Models;
using Helpers;

namespace PriteLio.ActivitiesGui {
	public class ActivitiesGuiHandler : CnBehaviour {

		public ActivitiesGui ActivitiesGui;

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
