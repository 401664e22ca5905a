/*
 * Captures a message string, a position and an EnemyAI. It passes all three unchanged to a new
 * SoundAlert on each GetEnumerator call, so repeated runs report the same message at the same
 * place.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAIMessageRoutine : GenericGenerator<WaitForSeconds> {
		internal System.String message;
		internal Vector3 position;
		internal EnemyAI enemyAI;
		public EnemyAIMessageRoutine( System.String message, Vector3 position, EnemyAI enemyAI ) {
			this.message = message;
			this.position = position;
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new SoundAlert(message, position, enemyAI);
		}
	}
}
