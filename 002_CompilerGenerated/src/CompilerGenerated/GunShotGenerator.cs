/*
 * Each enumeration starts a new GunShotEnumerator over the Gun given at construction, so every run
 * of the shot sequence begins afresh.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class GunShotGenerator : GenericGenerator<WaitForSeconds> {
		internal Gun gun;
		public GunShotGenerator( Gun gun ) {
			this.gun = gun;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GunShotEnumerator(gun);
		}
	}
}
