/*
 * Each GetEnumerator call hands back a fresh SwitchGun enumerator for the same EnemyAI, so the
 * sequence can run again from its start.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIBeamWeaponRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIBeamWeaponRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new SwitchGun(enemyAI);
		}
	}
}
