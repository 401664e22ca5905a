/*
 * Holds the Collider that entered together with the WaterOfDoom. It passes both unchanged to a new
 * WaterSplashEnumerator on every enumeration, so each run handles the same collider.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class WaterOfDoomRoutine : GenericGenerator<WaitForSeconds> {
		internal Collider collider;
		internal WaterOfDoom waterOfDoom;
		public WaterOfDoomRoutine( Collider collider, WaterOfDoom waterOfDoom ) {
			this.collider = collider;
			this.waterOfDoom = waterOfDoom;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new WaterSplashEnumerator(collider, waterOfDoom);
		}
	}
}
