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
	internal sealed class dh : GenericGenerator<object> {
		internal spikes self_;
		public dh(spikes self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			yield return self_.StartCoroutine("comeUp");
			yield return new WaitForSeconds(self_.speed / 2f);
			yield return self_.StartCoroutine("comeDown");
		}
	}
}
