/*
 * Stores a position and a DamageCollider when constructed. It passes both unchanged to a new
 * DamageForceEnumerator on each enumeration, so every pass starts from the same point.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class DamageColliderRoutine : GenericGenerator<object> {
		internal Vector3 position;
		internal DamageCollider damageCollider;
		public DamageColliderRoutine( Vector3 position, DamageCollider damageCollider ) {
			this.position = position;
			this.damageCollider = damageCollider;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new DamageForceEnumerator(position, damageCollider);
		}
	}
}
