/*
 * Each enumeration makes a new GunReloadRoutine bound to the stored EnemyAI, so every run of the
 * reload sequence begins from its first step.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIReloadRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIReloadRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GunReloadRoutine(enemyAI);
		}
	}
}
