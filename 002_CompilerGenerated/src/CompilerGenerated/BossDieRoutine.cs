/*
 * Each enumeration calls boss.DeathRoutine() afresh and casts every item it yields to
 * WaitForSeconds, so an item of any other non-null type throws.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class BossDieRoutine : GenericGenerator<WaitForSeconds> {
		internal Boss boss;
		public BossDieRoutine( Boss boss ) {
			this.boss = boss;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = boss.DeathRoutine();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
