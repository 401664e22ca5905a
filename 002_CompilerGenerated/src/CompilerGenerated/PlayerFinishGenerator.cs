/*
 * Re-exposes the player's OnFinish coroutine as a WaitForSeconds sequence: each enumeration calls
 * OnFinish anew and passes on each value it yields.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh PlayerWinEnumerator for this player.
	/// </summary>
	[System.Serializable]
	internal sealed class PlayerFinishGenerator : GenericGenerator<WaitForSeconds> {
		internal Player player;
		public PlayerFinishGenerator( Player player ) {
			this.player = player;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			// A yielded null passes through the cast, but any other non-WaitForSeconds value
			// throws an InvalidCastException.
			IEnumerator e = player.OnFinish();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
