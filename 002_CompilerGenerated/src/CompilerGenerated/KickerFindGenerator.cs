/*
 * Every GetEnumerator call creates a fresh KickerFindRoutine bound to the stored Kicker, so each
 * search sequence starts from the beginning.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class KickerFindGenerator : GenericGenerator<WaitForSeconds> {
		internal Kicker kicker;
		public KickerFindGenerator( Kicker kicker ) {
			this.kicker = kicker;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new KickerFindRoutine(kicker);
		}
	}
}
