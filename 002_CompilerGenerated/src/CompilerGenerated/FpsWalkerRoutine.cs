/*
 * Each enumeration calls fpsWalker.TriggerWalkSounds() again and yields its items cast to
 * WaitForSeconds, so any item that is neither null nor WaitForSeconds throws on the cast.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class FpsWalkerRoutine : GenericGenerator<WaitForSeconds> {
		internal FPSWalker fpsWalker;
		public FpsWalkerRoutine( FPSWalker fpsWalker ) {
			this.fpsWalker = fpsWalker;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = fpsWalker.TriggerWalkSounds();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
