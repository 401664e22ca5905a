/*
 * Every GetEnumerator call returns a fresh HideAndAttackState for the EnemyAI supplied at
 * construction, so each enumeration starts that state anew.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIThinkRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIThinkRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new HideAndAttackState(enemyAI);
		}
	}
}
