/*
 * Steps Player.OnSinkingDeath and yields each of its values as a WaitForSeconds, so that routine
 * may yield only WaitForSeconds or null without the cast throwing.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh PlayerSplashEnumerator for this player.
	/// </summary>
	[System.Serializable]
	internal sealed class PlayerSinkingDeathGenerator : GenericGenerator<WaitForSeconds> {
		internal Player player;
		public PlayerSinkingDeathGenerator( Player player ) {
			this.player = player;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			IEnumerator e = player.OnSinkingDeath();
			while (e.MoveNext()) yield return (WaitForSeconds)e.Current;
		}
	}
}
