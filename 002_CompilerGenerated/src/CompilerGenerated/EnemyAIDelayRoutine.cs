/*
 * Keeps a delay and an EnemyAI from construction and builds a new BusyTimer from both on every
 * enumeration, so each run uses the same delay.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIDelayRoutine : GenericGenerator<WaitForSeconds> {
		internal System.Single delay;
		internal EnemyAI enemyAI;
		public EnemyAIDelayRoutine( System.Single delay, EnemyAI enemyAI ) {
			this.delay = delay;
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new BusyTimer(delay, enemyAI);
		}
	}
}
