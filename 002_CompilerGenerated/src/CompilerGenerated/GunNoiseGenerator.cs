/*
 * Every GetEnumerator call builds a fresh GunNoiseEnumerator for the Gun passed in at
 * construction, restarting that sequence each time.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class GunNoiseGenerator : GenericGenerator<WaitForSeconds> {
		internal Gun gun;
		public GunNoiseGenerator( Gun gun ) {
			this.gun = gun;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GunNoiseEnumerator(gun);
		}
	}
}
