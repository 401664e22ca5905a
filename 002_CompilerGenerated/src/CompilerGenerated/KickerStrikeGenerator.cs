/*
 * Each enumeration returns a new KickerStrikeRoutine over the same Kicker, so every run of the
 * strike sequence begins again from its first step.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class KickerStrikeGenerator : GenericGenerator<WaitForSeconds> {
		internal Kicker kicker;
		public KickerStrikeGenerator( Kicker kicker ) {
			this.kicker = kicker;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new KickerStrikeRoutine(kicker);
		}
	}
}
