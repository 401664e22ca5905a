/*
 * Every GetEnumerator call builds a fresh LightningRoutineEnumerator for the Lightning given at
 * construction, restarting its timed sequence on each enumeration.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class LightningRoutine : GenericGenerator<WaitForSeconds> {
		internal Lightning lightning;
		public LightningRoutine( Lightning lightning ) {
			this.lightning = lightning;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new LightningRoutineEnumerator(lightning);
		}
	}
}
