using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Lowers the spike mesh by meshHeight over ten frames and makes it harmless.
	/// </summary>
	[System.Serializable]
	internal sealed class SpikesComeDownRoutine : GenericGenerator<object> {
		internal spikes self_;
		public SpikesComeDownRoutine(spikes self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			for (int i = 0; i < 10; i++) {
				self_.mesh.transform.localPosition = self_.mesh.transform.localPosition - Vector3.up * self_.meshHeight * 0.1f;
				yield return null;
			}
			self_.spikeyStatus = false;
		}
	}
}
