using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Leaves wet footprints behind the player for a few seconds after leaving the water.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnSplasherWetFeetRoutine : GenericGenerator<object> {
		internal spawnSplasher self_;
		public SpawnSplasherWetFeetRoutine(spawnSplasher self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			for (int i = 0; i < 6; i++) {
				if (self_.wetfeet && self_.playerTransformForDrying) {
					UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(self_.wetfeet, self_.playerTransformForDrying.position, Quaternion.identity), 2f);
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
