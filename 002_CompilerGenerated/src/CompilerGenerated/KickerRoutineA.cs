using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh KickerFindRoutine for this kicker.
	/// </summary>
	[System.Serializable]
	internal sealed class KickerRoutineA : GenericGenerator<WaitForSeconds> {
		internal Kicker kicker;
		public KickerRoutineA( Kicker kicker ) {
			this.kicker = kicker;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new KickerFindRoutine(kicker);
		}
	}
}
