/*
 * Each enumeration returns a new GunOverheatEnumerator tied to the stored Gun, so every run of the
 * sequence starts from its beginning.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class GunOverheatGenerator : GenericGenerator<WaitForSeconds> {
		internal Gun gun;
		public GunOverheatGenerator( Gun gun ) {
			this.gun = gun;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GunOverheatEnumerator(gun);
		}
	}
}
