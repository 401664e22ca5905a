/*
 * Every GetEnumerator call hands back a fresh GunReloadEnumerator for the same Gun, so the reload
 * sequence restarts on each enumeration.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class GunReloadGenerator : GenericGenerator<WaitForSeconds> {
		internal Gun gun;
		public GunReloadGenerator( Gun gun ) {
			this.gun = gun;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GunReloadEnumerator(gun);
		}
	}
}
