/*
 * Each enumeration starts a fresh FlockerRoutineEnumerator over the stored Flocker, so every run
 * of the steering loop begins again.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class FlockerRoutine : GenericGenerator<WaitForSeconds> {
		internal Flocker flocker;
		public FlockerRoutine( Flocker flocker ) {
			this.flocker = flocker;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new FlockerRoutineEnumerator(flocker);
		}
	}
}
