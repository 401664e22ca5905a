using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Moves the camera to the camera stand point while looking at the player, turning the rotater if doRotate is set, until the level is left.
	/// </summary>
	[System.Serializable]
	internal sealed class LevelEndZoomoutRoutine : GenericGenerator<object> {
		internal levelEnd self_;
		public LevelEndZoomoutRoutine(levelEnd self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			while (true) {
				if (self_.cam && self_.cameraStandPoint) {
					self_.cam.transform.position = Vector3.Lerp(self_.cam.transform.position, self_.cameraStandPoint.position, Time.deltaTime);
					self_.cam.transform.LookAt(self_.playerRoot);
				}
				if (self_.doRotate && self_.rotater) {
					self_.rotater.Rotate(0f, 20f * Time.deltaTime, 0f);
				}
				yield return null;
			}
		}
	}
}
