/*
 * Steps EnemyAI.SightCheckRoutine and passes on each yielded value cast to WaitForSeconds, so that
 * routine may yield only WaitForSeconds or null.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh SightCheckRoutine for this EnemyAI.
	/// </summary>
	[System.Serializable]
	internal sealed class EnemyAILookRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAILookRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = enemyAI.SightCheckRoutine();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
