/*
 * If the levelEnd has an AudioSource, loads MusicClip from Resources and plays it, then waits
 * tDelay seconds of scaled time and loads the scene named levelNameToGoTo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Plays the end-of-level music, waits tDelay seconds, then loads levelNameToGoTo.
	/// </summary>
	[System.Serializable]
	internal sealed class LevelEndEndLevelRoutine : GenericGenerator<object> {
		internal levelEnd self_;
		public LevelEndEndLevelRoutine(levelEnd self_) {
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			if (self_.audio) {
				// Resources.Load returns null for an unknown path, which leaves the clip empty.
				self_.audio.clip = (AudioClip)Resources.Load(self_.MusicClip, typeof(AudioClip));
				self_.audio.Play();
			}
			yield return new WaitForSeconds(self_.tDelay);
			Application.LoadLevel(self_.levelNameToGoTo);
		}
	}
}
