/*
 * Sets dowaitfornextsplash for half a second. Overlapping runs share the one flag, so the earliest
 * run to finish clears it: runs started at 0 and 0.3 seconds both clear it, at 0.5 and at 0.8.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Holds off further object splash sounds for a moment.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnSplasherWaitForNextSplashRoutine : GenericGenerator<object> {
		internal spawnSplasher self_;
		public SpawnSplasherWaitForNextSplashRoutine(spawnSplasher self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			self_.dowaitfornextsplash = true;
			yield return new WaitForSeconds(0.5f);
			self_.dowaitfornextsplash = false;
		}
	}
}
