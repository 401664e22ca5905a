/*
 * Each enumeration hands back a fresh HitFlinchRoutine bound to the EnemyAnimation given at
 * construction, so repeated enumerations replay the flinch sequence from its start.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAnimationHitFlinchGenerator : GenericGenerator<WaitForSeconds> {
		internal EnemyAnimation enemyAnimation;
		public EnemyAnimationHitFlinchGenerator( EnemyAnimation enemyAnimation ) {
			this.enemyAnimation = enemyAnimation;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new HitFlinchRoutine(enemyAnimation);
		}
	}
}
