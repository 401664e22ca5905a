using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh SpawnCompletionWatcher that watches the same SpawnEnemies
	/// owner.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnEnemiesRoutineC : GenericGenerator<WaitForSeconds> {
		internal SpawnEnemies spawnEnemies;
		public SpawnEnemiesRoutineC( SpawnEnemies spawnEnemies ) {
			this.spawnEnemies = spawnEnemies;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new SpawnCompletionWatcher(spawnEnemies);
		}
	}
}
