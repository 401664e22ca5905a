/*
 * Every enumeration hands back a fresh GrenadeFuseEnumerator for the stored Grenade, so each run
 * starts the fuse sequence from the beginning.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class GrenadeFuseGenerator : GenericGenerator<WaitForSeconds> {
		internal Grenade grenade;
		public GrenadeFuseGenerator( Grenade grenade ) {
			this.grenade = grenade;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GrenadeFuseEnumerator(grenade);
		}
	}
}
