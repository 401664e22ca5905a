/*
 * Each enumeration calls boss.IntroRoutine() again and passes on its items cast to WaitForSeconds;
 * null passes the cast, but any other type throws.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class BossInitRoutine : GenericGenerator<WaitForSeconds> {
		internal Boss boss;
		public BossInitRoutine( Boss boss ) {
			this.boss = boss;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = boss.IntroRoutine();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
