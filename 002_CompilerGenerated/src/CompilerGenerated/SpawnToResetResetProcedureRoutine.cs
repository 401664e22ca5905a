/*
 * Keeps istriggering true for about one second and, halfway through, moves the root of the
 * entering object's hierarchy to spawnPoint, so the whole hierarchy moves together; other must be
 * a Component or the cast throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Puts the player who fell in back at the spawn point.
	/// </summary>
	[System.Serializable]
	internal sealed class SpawnToResetResetProcedureRoutine : GenericGenerator<object> {
		internal object other;
		internal spawnToReset self_;
		public SpawnToResetResetProcedureRoutine(object other, spawnToReset self_) {
			this.other = other;
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			self_.istriggering = true;
			Transform player = ((Component)other).transform.root;
			yield return new WaitForSeconds(0.5f);
			player.position = self_.spawnPoint.position;
			yield return new WaitForSeconds(0.5f);
			self_.istriggering = false;
		}
	}
}
