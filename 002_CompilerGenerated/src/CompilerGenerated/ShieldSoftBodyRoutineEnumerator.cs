/*
 * A teardown sequence for a ShieldSoftBody. The first MoveNext calls ForceFade on each TimedDelete
 * on the shield or its children, sets shieldSoftBody.done, and waits one second. The second
 * MoveNext destroys the shield's GameObject and ends the sequence. The fields carry loop state
 * inside the first step only.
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
	internal class ShieldSoftBodyRoutineEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
		internal object timedDeletes;
		internal TimedDelete timedDelete;
		internal System.Collections.IEnumerator timedDeleteEnumerator;
		internal ShieldSoftBody shieldSoftBody;
		public ShieldSoftBodyRoutineEnumerator( ShieldSoftBody shieldSoftBody ) {
			this.shieldSoftBody = shieldSoftBody;
		}
		public override bool MoveNext() {
			bool returnValue = false;
			switch (this._state)
			{
				case 1:
				UnityEngine.Object.Destroy((UnityEngine.Object)shieldSoftBody.gameObject);
				// Because this Yield's result is dropped, MoveNext returns false here and the
				// sequence ends with the destroy.
				Yield(2, (WaitForSeconds)null);
				break;
				case 2:
				break;
				default:
				// The search covers the shield's own GameObject as well as its descendants. If it
				// finds nothing, the loop is skipped, but done is still set and the one-second
				// wait still happens.
				timedDeletes = shieldSoftBody.GetComponentsInChildren(typeof(TimedDelete));
				timedDeleteEnumerator = UnityRuntimeServices.GetEnumerator(timedDeletes);
				while (timedDeleteEnumerator.MoveNext())
				{
					timedDelete = (TimedDelete)RuntimeServices.Coerce(timedDeleteEnumerator.Current, typeof(TimedDelete));
					timedDelete.ForceFade();
					UnityRuntimeServices.Update(timedDeleteEnumerator, (object)timedDelete);
				}
				shieldSoftBody.done = true;
				// TimedDeletes in the shield's hierarchy go with its GameObject in the next step,
				// so they have at most this second to run after ForceFade.
				returnValue = Yield(1, new WaitForSeconds(1));
				break;
			}
			return returnValue;
		}
	}
}
