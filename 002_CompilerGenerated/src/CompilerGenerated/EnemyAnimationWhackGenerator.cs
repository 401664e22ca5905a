/*
 * Each enumeration makes a new WhackRoutine bound to the same EnemyAnimation, so every run of the
 * whack sequence begins at its first step again.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAnimationWhackGenerator : GenericGenerator<WaitForSeconds> {
		internal EnemyAnimation enemyAnimation;
		public EnemyAnimationWhackGenerator( EnemyAnimation enemyAnimation ) {
			this.enemyAnimation = enemyAnimation;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new WhackRoutine(enemyAnimation);
		}
	}
}
