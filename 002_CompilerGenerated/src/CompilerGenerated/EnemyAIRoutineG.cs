using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh HideAndAttackState for this EnemyAI.
	/// </summary>
	[System.Serializable]
	internal sealed class EnemyAIRoutineG : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIRoutineG( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new HideAndAttackState(enemyAI);
		}
	}
}
