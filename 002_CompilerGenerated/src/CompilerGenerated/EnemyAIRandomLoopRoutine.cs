/*
 * Each GetEnumerator call hands back a new AimJitter enumerator for the same EnemyAI, so every
 * enumeration runs the sequence from its start.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIRandomLoopRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIRandomLoopRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new AimJitter(enemyAI);
		}
	}
}
