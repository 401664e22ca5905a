using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh HitRecoilRoutine bound to the same EnemyAnimation instance.
	/// </summary>
	[System.Serializable]
	internal sealed class EnemyAnimationRoutineB : GenericGenerator<WaitForSeconds> {
		internal EnemyAnimation enemyAnimation;
		public EnemyAnimationRoutineB( EnemyAnimation enemyAnimation ) {
			this.enemyAnimation = enemyAnimation;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new HitRecoilRoutine(enemyAnimation);
		}
	}
}
