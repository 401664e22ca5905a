using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// After initDelay, hands the camera to the camera stand point, plays the player's win animation and starts zooming out.
	/// </summary>
	[System.Serializable]
	internal sealed class LevelEndStartProcedureRoutine : GenericGenerator<object> {
		internal levelEnd self_;
		public LevelEndStartProcedureRoutine(levelEnd self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			yield return new WaitForSeconds(self_.initDelay);
			if (self_.cam) {
				RuntimeServices.SetProperty(self_.cam.GetComponent(typeof(camera_galsaZa)), "target", self_.cameraStandPoint);
			}
			if (self_.playerAnim && self_.playerAnim.animation) {
				self_.playerAnim.animation.CrossFade("win");
			}
			self_.StartCoroutine("zoomoutEtc");
		}
	}
}
