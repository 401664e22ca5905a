/*
 * Relays the values Player.OnDeathHazard yields, each cast to WaitForSeconds; a null passes
 * through unchanged, while any other type makes the cast throw InvalidCastException.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh PlayerDeathFadeEnumerator for this player.
	/// </summary>
	[System.Serializable]
	internal sealed class PlayerHazardDeathGenerator : GenericGenerator<WaitForSeconds> {
		internal Player player;
		public PlayerHazardDeathGenerator( Player player ) {
			this.player = player;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = player.OnDeathHazard();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
