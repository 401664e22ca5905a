/*
 * Stops the "spikey" cycle in both its invoked and named-coroutine forms, waits for comeDown to
 * finish when spikeyStatus is set, then destroys the spikes; without spikeyStatus the destruction
 * happens on the first step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Lowers the spikes for good and removes them.
	/// </summary>
	[System.Serializable]
	internal sealed class SpikesComeDownAndDestroyRoutine : GenericGenerator<object> {
		internal spikes self_;
		public SpikesComeDownAndDestroyRoutine(spikes self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			self_.CancelInvoke("spikey");
			self_.StopCoroutine("spikey");
			if (self_.spikeyStatus) {
				yield return self_.StartCoroutine("comeDown");
			}
			UnityEngine.Object.Destroy(self_.gameObject);
		}
	}
}
