/*
 * A two-step timer for an Emit component. The first MoveNext, taken before any Yield has set state
 * 1 or 2, waits emitter.time seconds. The next MoveNext turns on emission on the emitter's
 * particleEmitter.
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
	internal class EmitRoutineEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
		internal Emit emitter;
		public EmitRoutineEnumerator( Emit emitter ) {
			this.emitter = emitter;
		}
		public override bool MoveNext() {
			bool returnValue = false;
			switch (this._state)
			{
				case 1:
				emitter.particleEmitter.emit = true;
				// This Yield's result is not returned, so this step reports false and the sequence
				// ends right after emission starts. State 2 makes any later call end too.
				Yield(2, (WaitForSeconds)null);
				break;
				case 2:
				break;
				default:
				returnValue = Yield(1, new WaitForSeconds(emitter.time));
				break;
			}
			return returnValue;
		}
	}
}
