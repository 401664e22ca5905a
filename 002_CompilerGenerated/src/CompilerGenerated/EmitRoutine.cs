/*
 * Each call to GetEnumerator starts a new EmitRoutineEnumerator over the stored Emit component.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EmitRoutine : GenericGenerator<WaitForSeconds> {
		internal Emit emitter;
		public EmitRoutine( Emit emitter ) {
			this.emitter = emitter;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new EmitRoutineEnumerator(emitter);
		}
	}
}
