/*
 * Every GetEnumerator call builds a new WhackAttack enumerator over the stored EnemyAI, so each
 * run starts from its first step.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIWhackRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIWhackRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new WhackAttack(enemyAI);
		}
	}
}
