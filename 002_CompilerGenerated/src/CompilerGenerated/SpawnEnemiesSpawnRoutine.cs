/*
 * Each enumeration returns a new SpawnEnemiesEnumerator bound to the stored SpawnEnemies, so every
 * run of the spawning sequence starts from its beginning.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class SpawnEnemiesSpawnRoutine : GenericGenerator<WaitForSeconds> {
		internal SpawnEnemies spawnEnemies;
		public SpawnEnemiesSpawnRoutine( SpawnEnemies spawnEnemies ) {
			this.spawnEnemies = spawnEnemies;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new SpawnEnemiesEnumerator(spawnEnemies);
		}
	}
}
