/*
 * Each enumeration creates a new GunTriggerEnumerator over the same Gun; its items are typed as
 * Coroutine, not WaitForSeconds.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class GunCoroutineRoutine : GenericGenerator<Coroutine> {
		internal Gun gun;
		public GunCoroutineRoutine( Gun gun ) {
			this.gun = gun;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator() {
			return new GunTriggerEnumerator(gun);
		}
	}
}
