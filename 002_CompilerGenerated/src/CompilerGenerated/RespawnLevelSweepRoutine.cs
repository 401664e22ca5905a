/*
 * Despite sharing the RespawnLevelCleaner, this wrapper returns a RespawnSpawnRoutine, not a
 * cleaning routine, building a fresh one on every GetEnumerator call.
 */
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class RespawnLevelSweepRoutine : GenericGenerator<object> {
		internal RespawnLevelCleaner respawnLevelCleaner;
		public RespawnLevelSweepRoutine( RespawnLevelCleaner respawnLevelCleaner ) {
			this.respawnLevelCleaner = respawnLevelCleaner;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new RespawnSpawnRoutine(respawnLevelCleaner);
		}
	}
}
