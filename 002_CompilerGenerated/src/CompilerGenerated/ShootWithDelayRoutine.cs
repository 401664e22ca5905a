/*
 * Every GetEnumerator call builds a fresh ShootDelayRoutine for the ShootWithDelay given at
 * construction, so each enumeration runs the delayed shot from the start.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class ShootWithDelayRoutine : GenericGenerator<WaitForSeconds> {
		internal ShootWithDelay shootWithDelay;
		public ShootWithDelayRoutine( ShootWithDelay shootWithDelay ) {
			this.shootWithDelay = shootWithDelay;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new ShootDelayRoutine(shootWithDelay);
		}
	}
}
