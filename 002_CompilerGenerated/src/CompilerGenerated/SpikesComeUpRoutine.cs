using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Raises the spike mesh by meshHeight over ten frames and makes it harmful.
	/// </summary>
	[System.Serializable]
	internal sealed class SpikesComeUpRoutine : GenericGenerator<object> {
		internal spikes self_;
		public SpikesComeUpRoutine(spikes self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			self_.spikeyStatus = true;
			for (int i = 0; i < 10; i++) {
				self_.mesh.transform.localPosition = self_.mesh.transform.localPosition + Vector3.up * self_.meshHeight * 0.1f;
				yield return null;
			}
		}
	}
}
