/*
 * Ticks once a second forever. A positive currentRespawnTimer is counted down by one; otherwise,
 * while amountOfObjects is below maxEnemies, spawnPrefab is instantiated at the spawner, linked
 * back to it and counted, and the countdown restarts from spawnTimer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Spawns a crab every spawnTimer seconds, up to maxEnemies alive; after a kill waits respawnTimer seconds.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnEnemyCrabSpawnerRoutine : GenericGenerator<object> {
		internal spawn_enemy_crab self_;
		public SpawnEnemyCrabSpawnerRoutine(spawn_enemy_crab self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			while (true) {
				yield return new WaitForSeconds(1f);
				if (self_.currentRespawnTimer > 0) {
					self_.currentRespawnTimer--;
				} else if (self_.amountOfObjects < self_.maxEnemies) {
					GameObject go = (GameObject)UnityEngine.Object.Instantiate(self_.spawnPrefab, self_.transform.position, self_.transform.rotation);
					enemy_crab crab = (enemy_crab)go.GetComponent(typeof(enemy_crab));
					if (crab) {
						crab.mySourceObject = self_.transform;
					}
					enemy_destroy destroyScript = (enemy_destroy)go.GetComponentInChildren(typeof(enemy_destroy));
					if (destroyScript) {
						destroyScript.theSpawnScript = self_;
					}
					self_.amountOfObjects++;
					// With spawnTimer 3, spawns come 4 seconds apart: one tick spawns and three
					// count down. This routine only ever raises amountOfObjects.
					self_.currentRespawnTimer = self_.spawnTimer;
				}
			}
		}
	}
}
