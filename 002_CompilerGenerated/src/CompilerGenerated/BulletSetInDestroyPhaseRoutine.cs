/*
 * Tears a bullet down over about one second: it sets inDestroyPhase, clears go, spawns an optional
 * spark copy at the bullet, hides tmesh, waits, then destroys the bullet's GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Stops the shot and shows its sparks, then removes it.
	/// </summary>
	[System.Serializable]
	internal sealed class BulletSetInDestroyPhaseRoutine : GenericGenerator<object> {
		internal bullet self_;
		public BulletSetInDestroyPhaseRoutine(bullet self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			self_.inDestroyPhase = true;
			self_.go = false;
			if (self_.particleSparks) {
				// The spark copy has its own 2-second Destroy timer, so it outlives the bullet by
				// about a second.
				UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(self_.particleSparks, self_.transform.position, Quaternion.identity), 2f);
			}
			self_.tmesh.active = false;
			yield return new WaitForSeconds(1f);
			UnityEngine.Object.Destroy(self_.gameObject);
		}
	}
}
