/*
 * Passes on every value EnemyAI.EnemyThinkRoutine yields, cast to WaitForSeconds; this routine
 * ends when the wrapped one does, and any other yielded type throws.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh EnemyThinkRoutine for this EnemyAI.
	/// </summary>
	[System.Serializable]
	internal sealed class EnemyAIReactRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIReactRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = enemyAI.EnemyThinkRoutine();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
