/*
 * Makes a ragdoll float briefly. The first MoveNext turns off gravity on each Rigidbody on the
 * WeightlessRagdoll's object and its children, then waits 0.3 seconds. The second MoveNext turns
 * gravity back on and ends the sequence. The rigidbodies field carries the found set from one step
 * to the next, so the restore acts on exactly the bodies that were changed, not on any added in
 * between.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

namespace CompilerGenerated {
	[System.Serializable]
	internal class WeightlessRagdollRoutineEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
		/// <summary>
		/// Set in the first step and read again in the second. Nothing else writes it, so the
		/// second step depends on the first having run.
		/// </summary>
		internal object rigidbodies;
		internal Rigidbody rigidbody;
		internal System.Collections.IEnumerator rigidbodyEnumerator;
		internal Rigidbody rigidbodyToRestore;
		internal System.Collections.IEnumerator restoreEnumerator;
		internal WeightlessRagdoll weightlessRagdoll;
		public WeightlessRagdollRoutineEnumerator( WeightlessRagdoll weightlessRagdoll ) {
			this.weightlessRagdoll = weightlessRagdoll;
		}
		public override bool MoveNext() {
			bool returnValue = false;
			switch (this._state)
			{
				case 1:
				// This step walks the stored array rather than searching again, so it turns
				// gravity back on for the same bodies that were made weightless.
				restoreEnumerator = UnityRuntimeServices.GetEnumerator(rigidbodies);
				while (restoreEnumerator.MoveNext())
				{
					rigidbodyToRestore = (Rigidbody)RuntimeServices.Coerce(restoreEnumerator.Current, typeof(Rigidbody));
					rigidbodyToRestore.useGravity = true;
					UnityRuntimeServices.Update(restoreEnumerator, (object)rigidbodyToRestore);
				}
				// This Yield's result is ignored, so MoveNext returns false and the enumeration
				// ends once gravity is restored. State 2 keeps any further calls inert.
				Yield(2, (WaitForSeconds)null);
				break;
				case 2:
				break;
				default:
				// With no Rigidbody found, both loops do nothing, but the 0.3-second wait still
				// happens.
				rigidbodies = weightlessRagdoll.transform.GetComponentsInChildren(typeof(Rigidbody));
				rigidbodyEnumerator = UnityRuntimeServices.GetEnumerator(rigidbodies);
				while (rigidbodyEnumerator.MoveNext())
				{
					rigidbody = (Rigidbody)RuntimeServices.Coerce(rigidbodyEnumerator.Current, typeof(Rigidbody));
					rigidbody.useGravity = false;
					UnityRuntimeServices.Update(rigidbodyEnumerator, (object)rigidbody);
				}
				// 0.3 seconds is how long the bodies stay without gravity before the next step
				// restores it.
				returnValue = Yield(1, new WaitForSeconds(0.3f));
				break;
			}
			return returnValue;
		}
	}
}
