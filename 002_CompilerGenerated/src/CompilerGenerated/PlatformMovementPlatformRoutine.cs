using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// After initDelay, moves the platform one way, waits delayAtEnd, turns and moves it back, for ever.
	/// </summary>
	[System.Serializable]
	internal sealed class PlatformMovementPlatformRoutine : GenericGenerator<object> {
		internal platform_movement self_;
		public PlatformMovementPlatformRoutine(platform_movement self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			yield return new WaitForSeconds(self_.initDelay);
			while (true) {
				yield return self_.StartCoroutine("movePlatform");
				self_.dir = !self_.dir;
				yield return new WaitForSeconds(self_.delayAtEnd);
			}
		}
	}
}
