/*
 * Ticks once a second forever. A positive currentRespawnTimer is counted down; otherwise, below
 * maxEnemies, an enemy is instantiated at the spawner, its trigger, enemy_zulu and enemy_destroy
 * scripts are linked, it is counted, and the countdown restarts from spawnTimer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Spawns a spearman every spawnTimer seconds, up to maxEnemies alive, throwing spears if set; after a kill waits respawnTimer seconds.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnEnemyZuluSpawnerRoutine : GenericGenerator<object> {
		internal spawn_enemy_zulu self_;
		public SpawnEnemyZuluSpawnerRoutine(spawn_enemy_zulu self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			while (true) {
				yield return new WaitForSeconds(1f);
				if (self_.currentRespawnTimer > 0) {
					self_.currentRespawnTimer--;
				} else if (self_.amountOfObjects < self_.maxEnemies) {
					GameObject go = (GameObject)UnityEngine.Object.Instantiate(self_.spawnPrefab, self_.transform.position, self_.transform.rotation);
					// newobj, script and script2 are kept on the spawner and always refer to the
					// most recent spawn.
					self_.newobj = go;
					self_.script = (enemy_zulu_trigger)go.GetComponentInChildren(typeof(enemy_zulu_trigger));
					if (self_.script) {
						self_.script.parentSpawnPoint = self_.transform;
					}
					self_.script2 = (enemy_zulu)go.GetComponentInChildren(typeof(enemy_zulu));
					if (self_.script2) {
						// Each new enemy_zulu takes the spawner's throwSpears value as it is at
						// spawn time.
						self_.script2.setThrowSpears(self_.throwSpears);
					}
					enemy_destroy destroyScript = (enemy_destroy)go.GetComponentInChildren(typeof(enemy_destroy));
					if (destroyScript) {
						destroyScript.theSpawnScript = self_;
					}
					self_.amountOfObjects++;
					self_.currentRespawnTimer = self_.spawnTimer;
				}
			}
		}
	}
}
