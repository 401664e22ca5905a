using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	/// <summary>
	/// Each enumeration starts a fresh GunOverheatEnumerator for this gun.
	/// </summary>
	[System.Serializable]
	internal sealed class GunRoutineD : GenericGenerator<WaitForSeconds> {
		internal Gun gun;
		public GunRoutineD( Gun gun ) {
			this.gun = gun;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new GunOverheatEnumerator(gun);
		}
	}
}
