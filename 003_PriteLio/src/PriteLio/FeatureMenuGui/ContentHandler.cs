/*
 * Hooks up the feature menu's two buttons once OnHandlerStart runs: one toggles the item
 * collection window, and the other sends settings GUI events.
 */
using UnityEngine;


using PriteLio.FeatureMenuGui;

using Models;
using Helpers;

namespace PriteLio.FeatureMenuGui {
	public class ContentHandler : CnBehaviour {

		public FeatureMenuGui FeatureMenuGui;
		public Content Content;

		private void SetButtons () {
			Content.ItemCollectionBtn.OnClicked((CnButton btn) => {
				if(localized.itemCollection != eItemCollection.ACTIVATED) //Check if event enabled
					return;

				var itemCollectionGui=GuiHelper.GetGUI<PriteLio.ItemCollectionGui.ItemCollectionGui>();
				// The new shown state is the inverse of the window's current active state, so each
				// click flips it; the first-use condition is checked only when the window opens.
				var enabled=!itemCollectionGui.GameObject.active;
				GuiHelper.ShowGUI(itemCollectionGui, enabled);
				if (enabled) {
					cnFirstUseSysManager.CheckCondition(78);
				}
			});
			Content.SettingsBtn.OnClicked((CnButton btn) => {
				// The data block is an index initializer that sets element 0 of the event's
				// existing data collection.
				CnEvent.SendEvent(new CnEvent((int)CnEvent.CnEventType.GUI, (int)eCnEventType.settingsgui) {
					data = {
						[0] = 12
					}
				});
				CnEvent.SendEvent(new CnEvent((int)CnEvent.CnEventType.GUI, 3, 0));
			});
		}
      


		#region Content
		public void RenderHandler() {
			
		}

		public void ClearHandler() {
		}
		#endregion

		#region Handler
		public void OnHandlerStart() {
			SetButtons();
		}

		public void OnHandlerEnable() {
			
		}

		public void OnHandlerDisable() {
		}
		#endregion

	}
}
