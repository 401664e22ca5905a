/*
 * Each enumeration creates a new ShieldSoftBodyRoutineEnumerator for the same ShieldSoftBody, so
 * every run of the teardown sequence starts again from its first step.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class ShieldSoftBodyDieRoutine : GenericGenerator<WaitForSeconds> {
		internal ShieldSoftBody shieldSoftBody;
		public ShieldSoftBodyDieRoutine( ShieldSoftBody shieldSoftBody ) {
			this.shieldSoftBody = shieldSoftBody;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new ShieldSoftBodyRoutineEnumerator(shieldSoftBody);
		}
	}
}
