using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Slides the logo out (its inset from x = mid to x = end), then goes on to the main menu.
	/// </summary>
	[System.Serializable]
	internal sealed class IntroductionLogoComeOutRoutine : GenericGenerator<object> {
		internal introductionLogoComeAndGo self_;
		public IntroductionLogoComeOutRoutine(introductionLogoComeAndGo self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			float fraction = 0;
			while (fraction < 1) {
				fraction = Mathf.Clamp01(fraction + self_.speed * Time.fixedDeltaTime);
				Rect inset = self_.whichObject.pixelInset;
				self_.whichObject.pixelInset = new Rect(self_.mid + fraction * (self_.end - self_.mid), inset.y, inset.width, inset.height);
				yield return null;
			}
			Application.LoadLevel("_startgame");
		}
	}
}
