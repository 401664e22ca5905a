/*
 * Each GetEnumerator call returns a new GrenadeDetonationWatcher bound to the same Grenade,
 * yielding untyped items.
 */
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class GrenadeDetonationGenerator : GenericGenerator<object> {
		internal Grenade grenade;
		public GrenadeDetonationGenerator( Grenade grenade ) {
			this.grenade = grenade;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new GrenadeDetonationWatcher(grenade);
		}
	}
}
