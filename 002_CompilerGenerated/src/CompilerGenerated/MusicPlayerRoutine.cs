/*
 * Each enumeration hands back a new MusicPlayRoutine bound to the same MusicPlayer, so every run
 * of the playback sequence starts from the beginning.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class MusicPlayerRoutine : GenericGenerator<WaitForSeconds> {
		internal MusicPlayer musicPlayer;
		public MusicPlayerRoutine( MusicPlayer musicPlayer ) {
			this.musicPlayer = musicPlayer;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new MusicPlayRoutine(musicPlayer);
		}
	}
}
