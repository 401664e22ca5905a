using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Counts a crab gone; a hit crab first dies dropping its coins.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnEnemyCrabOneEnemyLessRoutine : GenericGenerator<object> {
		internal object go;
		internal object applyEffect;
		internal spawn_enemy_crab self_;
		public SpawnEnemyCrabOneEnemyLessRoutine(object go, object applyEffect, spawn_enemy_crab self_) {
			this.go = go;
			this.applyEffect = applyEffect;
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			if (RuntimeServices.ToBool(go) && RuntimeServices.ToBool(applyEffect)) {
				// A hit enemy plays its death first; its death calls back here without the effect.
				((Component)RuntimeServices.Invoke(go, "GetComponent", new object[] { typeof(enemy_crab) })).SendMessage("deadanim");
				yield break;
			}
			self_.amountOfObjects--;
			self_.currentRespawnTimer = self_.respawnTimer;
			if (RuntimeServices.ToBool(go)) {
				UnityEngine.Object.Destroy((UnityEngine.Object)go);
			}
		}
	}
}
