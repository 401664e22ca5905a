/*
 * Every GetEnumerator call builds a fresh ThrowGrenadeRoutine over the EnemyAnimation kept at
 * construction, so each enumeration replays the throw sequence from the start.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAnimationThrowGrenadeGenerator : GenericGenerator<WaitForSeconds> {
		internal EnemyAnimation enemyAnimation;
		public EnemyAnimationThrowGrenadeGenerator( EnemyAnimation enemyAnimation ) {
			this.enemyAnimation = enemyAnimation;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new ThrowGrenadeRoutine(enemyAnimation);
		}
	}
}
