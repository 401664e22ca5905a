using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh PauseSpawningEnumerator, so the pause timing begins again
	/// from zero.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnEnemiesRoutineB : GenericGenerator<WaitForSeconds> {
		internal SpawnEnemies spawnEnemies;
		public SpawnEnemiesRoutineB( SpawnEnemies spawnEnemies ) {
			this.spawnEnemies = spawnEnemies;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new PauseSpawningEnumerator(spawnEnemies);
		}
	}
}
