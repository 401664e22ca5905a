/*
 * Each enumeration builds a new PauseSpawningEnumerator for the SpawnEnemies passed at
 * construction, so every pause sequence begins again from its first step.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class SpawnEnemiesStopForASecRoutine : GenericGenerator<WaitForSeconds> {
		internal SpawnEnemies spawnEnemies;
		public SpawnEnemiesStopForASecRoutine( SpawnEnemies spawnEnemies ) {
			this.spawnEnemies = spawnEnemies;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new PauseSpawningEnumerator(spawnEnemies);
		}
	}
}
