/*
 * Each enumeration returns a new ReloadAnimationRoutine tied to the stored EnemyAnimation, so the
 * reload animation sequence restarts from its first step every time.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class EnemyAnimationReloadGenerator : GenericGenerator<WaitForSeconds> {
		internal EnemyAnimation enemyAnimation;
		public EnemyAnimationReloadGenerator( EnemyAnimation enemyAnimation ) {
			this.enemyAnimation = enemyAnimation;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new ReloadAnimationRoutine(enemyAnimation);
		}
	}
}
