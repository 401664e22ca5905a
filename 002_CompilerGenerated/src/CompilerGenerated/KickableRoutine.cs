/*
 * Captures an impact's position, velocity and damage together with the Kickable they apply to. It
 * hands all four unchanged to a new KickableImpactRoutine on every enumeration, so each run
 * replays exactly the same impact values.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class KickableRoutine : GenericGenerator<WaitForSeconds> {
		internal Vector3 position;
		internal Vector3 velocity;
		internal System.Single damage;
		internal Kickable kickable;
		public KickableRoutine( Vector3 position, Vector3 velocity, System.Single damage, Kickable kickable ) {
			this.position = position;
			this.velocity = velocity;
			this.damage = damage;
			this.kickable = kickable;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new KickableImpactRoutine(position, velocity, damage, kickable);
		}
	}
}
