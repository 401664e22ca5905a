/*
 * Each enumeration calls player.OnDeath() anew and yields its items as untyped objects, with no
 * cast, so items of any type pass through.
 */
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class PlayerObjectRoutine : GenericGenerator<object> {
		internal Player player;
		public PlayerObjectRoutine( Player player ) {
			this.player = player;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			IEnumerator e = player.OnDeath();
			while (e.MoveNext()) yield return e.Current;
		}
	}
}
