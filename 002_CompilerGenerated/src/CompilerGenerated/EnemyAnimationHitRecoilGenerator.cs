/*
 * Every GetEnumerator call creates a new HitRecoilRoutine for the same EnemyAnimation, so each
 * enumeration runs the recoil sequence from the beginning rather than resuming.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAnimationHitRecoilGenerator : GenericGenerator<WaitForSeconds> {
		internal EnemyAnimation enemyAnimation;
		public EnemyAnimationHitRecoilGenerator( EnemyAnimation enemyAnimation ) {
			this.enemyAnimation = enemyAnimation;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new HitRecoilRoutine(enemyAnimation);
		}
	}
}
