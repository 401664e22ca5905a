/*
 * Each enumeration starts a new ThrowGrenade enumerator tied to the same EnemyAI, so the throw
 * sequence can be run again from the beginning.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIThrowGrenadeRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIThrowGrenadeRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new ThrowGrenade(enemyAI);
		}
	}
}
