using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh GunReloadEnumerator for this gun.
	/// </summary>
	[System.Serializable]
	internal sealed class GunRoutineC : GenericGenerator<WaitForSeconds> {
		internal Gun gun;
		public GunRoutineC( Gun gun ) {
			this.gun = gun;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GunReloadEnumerator(gun);
		}
	}
}
