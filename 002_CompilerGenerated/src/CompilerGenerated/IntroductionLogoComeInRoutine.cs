using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Slides the logo in (its inset from x = start to x = mid, as clickAndGo slides its button), holds it for waitForHowLong seconds, then sends it out.
	/// </summary>
	[System.Serializable]
	internal sealed class IntroductionLogoComeInRoutine : GenericGenerator<object> {
		internal introductionLogoComeAndGo self_;
		public IntroductionLogoComeInRoutine(introductionLogoComeAndGo self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			float fraction = 0;
			while (fraction < 1) {
				fraction = Mathf.Clamp01(fraction + self_.speed * Time.fixedDeltaTime);
				Rect inset = self_.whichObject.pixelInset;
				self_.whichObject.pixelInset = new Rect(self_.start + fraction * (self_.mid - self_.start), inset.y, inset.width, inset.height);
				yield return null;
			}
			yield return new WaitForSeconds(self_.waitForHowLong);
			self_.StartCoroutine("ComeOut");
		}
	}
}
