/*
 * Each enumeration starts boss.LightningRoutine2() anew and forwards its items one at a time as
 * WaitForSeconds; an item that isn't null or WaitForSeconds fails the cast.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class BossLightningRoutine : GenericGenerator<WaitForSeconds> {
		internal Boss boss;
		public BossLightningRoutine( Boss boss ) {
			this.boss = boss;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = boss.LightningRoutine2();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
