/*
 * Runs Boss.StompRoutine as a typed generator, passing on each step it yields as a WaitForSeconds.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class BossStompRoutine : GenericGenerator<WaitForSeconds> {
		internal Boss boss;
		public BossStompRoutine( Boss boss ) {
			this.boss = boss;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			// Each enumeration starts a fresh stomp routine; any non-null step that is not a
			// WaitForSeconds fails the cast.
			IEnumerator e = boss.StompRoutine();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
