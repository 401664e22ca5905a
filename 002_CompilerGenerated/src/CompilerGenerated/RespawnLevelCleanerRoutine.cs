/*
 * Each enumeration returns a new RespawnLevelCleanRoutine over the stored RespawnLevelCleaner,
 * yielding untyped items and starting the cleaning sequence from the beginning every time.
 */
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class RespawnLevelCleanerRoutine : GenericGenerator<object> {
		internal RespawnLevelCleaner respawnLevelCleaner;
		public RespawnLevelCleanerRoutine( RespawnLevelCleaner respawnLevelCleaner ) {
			this.respawnLevelCleaner = respawnLevelCleaner;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new RespawnLevelCleanRoutine(respawnLevelCleaner);
		}
	}
}
