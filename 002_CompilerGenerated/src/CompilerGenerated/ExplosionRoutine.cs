/*
 * Every GetEnumerator call returns a new ExplosionForceEnumerator for the Explosion given at
 * construction, so each enumeration starts over from the beginning.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class ExplosionRoutine : GenericGenerator<WaitForSeconds> {
		internal Explosion explosion;
		public ExplosionRoutine( Explosion explosion ) {
			this.explosion = explosion;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new ExplosionForceEnumerator(explosion);
		}
	}
}
