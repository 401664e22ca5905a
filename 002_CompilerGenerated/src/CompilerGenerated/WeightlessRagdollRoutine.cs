/*
 * Each GetEnumerator call creates a fresh WeightlessRagdollRoutineEnumerator bound to the stored
 * WeightlessRagdoll, so every enumeration runs the float-and-restore sequence from the start.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class WeightlessRagdollRoutine : GenericGenerator<WaitForSeconds> {
		internal WeightlessRagdoll weightlessRagdoll;
		public WeightlessRagdollRoutine( WeightlessRagdoll weightlessRagdoll ) {
			this.weightlessRagdoll = weightlessRagdoll;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new WeightlessRagdollRoutineEnumerator(weightlessRagdoll);
		}
	}
}
