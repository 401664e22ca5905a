/*
 * Every GetEnumerator call returns a fresh ProjectileJitterEnumerator for the Projectile supplied
 * at construction, so each enumeration restarts that sequence from its first step.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal sealed class ProjectileRoutine : GenericGenerator<WaitForSeconds> {
		internal Projectile projectile;
		public ProjectileRoutine( Projectile projectile ) {
			this.projectile = projectile;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new ProjectileJitterEnumerator(projectile);
		}
	}
}
