/*
 * Adapts the boss's claw-strike coroutine into a typed generator, passing each value it yields on
 * as a WaitForSeconds.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh ClawStrikeRoutine for this boss.
	/// </summary>
	[System.Serializable]
	internal sealed class BossClawStrikeRoutine : GenericGenerator<WaitForSeconds> {
		internal Boss boss;
		public BossClawStrikeRoutine( Boss boss ) {
			this.boss = boss;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			// ClawStrikeRoutine yields only WaitForSeconds objects, so the cast holds; a yield of
			// any other type there would throw here.
			IEnumerator e = boss.ClawStrikeRoutine();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
