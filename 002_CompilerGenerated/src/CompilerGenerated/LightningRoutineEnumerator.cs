/*
 * A delayed self-destruct for a Lightning object. The first MoveNext waits lifetimeMax seconds.
 * The second MoveNext destroys the lightning's whole GameObject.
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
	internal class LightningRoutineEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
		internal Lightning lightning;
		public LightningRoutineEnumerator( Lightning lightning ) {
			this.lightning = lightning;
		}
		public override bool MoveNext() {
			bool returnValue = false;
			switch (this._state)
			{
				case 1:
				UnityEngine.Object.Destroy((UnityEngine.Object)lightning.gameObject);
				// This Yield's result is dropped, so MoveNext returns false right after the
				// destroy and the sequence finishes. State 2 keeps any later call returning false.
				Yield(2, (WaitForSeconds)null);
				break;
				case 2:
				break;
				default:
				returnValue = Yield(1, new WaitForSeconds(lightning.lifetimeMax));
				break;
			}
			return returnValue;
		}
	}
}
