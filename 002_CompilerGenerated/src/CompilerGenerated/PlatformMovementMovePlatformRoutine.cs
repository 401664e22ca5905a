/*
 * Moves the platform one step per frame along ax until its offset timer reaches tmin (dir true) or
 * theDistance (dir false); dir itself is never changed here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Moves the platform along its axis between tmin and theDistance from its start, theSpeed units a second.
	/// </summary>
	[System.Serializable]
	internal sealed class PlatformMovementMovePlatformRoutine : GenericGenerator<object> {
		internal platform_movement self_;
		public PlatformMovementMovePlatformRoutine(platform_movement self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			while (self_.dir ? self_.timer > self_.tmin : self_.timer < self_.theDistance) {
				// Each frame adds or subtracts theSpeed * deltaTime, clamped to the range: at
				// speed 2 and 0.5-second frames, going from 0 toward 3 gives 1, 2, 3, and then the
				// loop ends.
				self_.timer = Mathf.Clamp(self_.timer + (self_.dir ? -1f : 1f) * self_.theSpeed * Time.deltaTime, (float)self_.tmin, (float)self_.theDistance);
				Vector3 position = self_.transform.position;
				if (self_.ax == "x") {
					position.x = self_.startPos + self_.timer;
				} else if (self_.ax == "y") {
					position.y = self_.startPos + self_.timer;
				} else if (self_.ax == "z") {
					position.z = self_.startPos + self_.timer;
				}
				self_.transform.position = position;
				yield return null;
			}
		}
	}
}
