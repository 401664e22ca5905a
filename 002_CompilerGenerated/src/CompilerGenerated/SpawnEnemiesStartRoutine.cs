/*
 * Every GetEnumerator call hands back a fresh SpawnCompletionWatcher over the same SpawnEnemies,
 * restarting that watching sequence each time it is enumerated.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class SpawnEnemiesStartRoutine : GenericGenerator<WaitForSeconds> {
		internal SpawnEnemies spawnEnemies;
		public SpawnEnemiesStartRoutine( SpawnEnemies spawnEnemies ) {
			this.spawnEnemies = spawnEnemies;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new SpawnCompletionWatcher(spawnEnemies);
		}
	}
}
