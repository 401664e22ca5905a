/*
 * Each GetEnumerator call returns a new AmmoPickupRespawnEnumerator for the same AmmoPickup, so
 * every enumeration starts the sequence over.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class AmmoPickupRoutine : GenericGenerator<WaitForSeconds> {
		internal AmmoPickup ammoPickup;
		public AmmoPickupRoutine( AmmoPickup ammoPickup ) {
			this.ammoPickup = ammoPickup;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new AmmoPickupRespawnEnumerator(ammoPickup);
		}
	}
}
