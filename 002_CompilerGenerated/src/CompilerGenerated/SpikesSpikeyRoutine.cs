using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// One spike cycle: comes up, stays for half the period, goes down.
	/// </summary>
	[System.Serializable]
	internal sealed class SpikesSpikeyRoutine : GenericGenerator<object> {
		internal spikes self_;
		public SpikesSpikeyRoutine(spikes self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			yield return self_.StartCoroutine("comeUp");
			yield return new WaitForSeconds(self_.speed / 2f);
			yield return self_.StartCoroutine("comeDown");
		}
	}
}
