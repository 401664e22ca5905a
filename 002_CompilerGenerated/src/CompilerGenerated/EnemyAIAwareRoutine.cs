/*
 * Relays each value that EnemyAI.ObstacleScanRoutine yields as a WaitForSeconds; a yielded null
 * passes through, but any other type makes the cast throw InvalidCastException.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh ObstacleScanRoutine for this EnemyAI.
	/// </summary>
	[System.Serializable]
	internal sealed class EnemyAIAwareRoutine : GenericGenerator<WaitForSeconds> {
		internal EnemyAI enemyAI;
		public EnemyAIAwareRoutine( EnemyAI enemyAI ) {
			this.enemyAI = enemyAI;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = enemyAI.ObstacleScanRoutine();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
