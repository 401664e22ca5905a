using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Slides the logo out to the right (x = end), then goes on to the main menu.
	/// </summary>
	[System.Serializable]
	internal sealed class cp : GenericGenerator<object> {
		internal introductionLogoComeAndGo self_;
		public cp(introductionLogoComeAndGo self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			while (self_.whichObject.transform.position.x < self_.end - 0.01f) {
				Vector3 position = self_.whichObject.transform.position;
				position.x = Mathf.Lerp(position.x, self_.end, Time.deltaTime * self_.speed);
				self_.whichObject.transform.position = position;
				yield return null;
			}
			Application.LoadLevel("_startgame");
		}
	}
}
