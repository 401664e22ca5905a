using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Slides the logo in from the left (x = start) to the middle (x = mid), holds it for waitForHowLong seconds, then sends it out.
	/// </summary>
	[System.Serializable]
	internal sealed class cq : GenericGenerator<object> {
		internal introductionLogoComeAndGo self_;
		public cq(introductionLogoComeAndGo self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			Vector3 position = self_.whichObject.transform.position;
			position.x = self_.start;
			self_.whichObject.transform.position = position;
			while (self_.whichObject.transform.position.x < self_.mid - 0.01f) {
				position = self_.whichObject.transform.position;
				position.x = Mathf.Lerp(position.x, self_.mid, Time.deltaTime * self_.speed);
				self_.whichObject.transform.position = position;
				yield return null;
			}
			yield return new WaitForSeconds((float)self_.waitForHowLong);
			self_.StartCoroutine("ComeOut");
		}
	}
}
