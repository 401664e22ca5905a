/*
 * A repeating steering step for a Flocker. Each MoveNext passes em a random vector scaled by
 * randomForce, then passes eo a vector pointing from the flocker to the point en() returns, then
 * waits a randomised time. State 1 has no case of its own, so every later call runs the default
 * branch again and the loop never ends by itself.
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
	internal class FlockerRoutineEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
		internal Vector3 offset;
		internal System.Single distance;
		internal System.Single scaledDistance;
		internal Flocker flocker;
		public FlockerRoutineEnumerator( Flocker flocker ) {
			this.flocker = flocker;
		}
		public override bool MoveNext() {
			bool returnValue = false;
			switch (this._state)
			{
				case 2:
				break;
				default:
				flocker.em(UnityEngine.Random.insideUnitSphere*flocker.randomForce);
				offset = flocker.en()-flocker.transform.position;
				distance = offset.magnitude;
				// The pull grows linearly with distance. With toOriginRange 10 and a distance of
				// 5, the unit offset is scaled by 0.5 before toOriginForce is applied.
				scaledDistance = distance/flocker.toOriginRange;
				flocker.eo((offset.normalized*scaledDistance)*flocker.toOriginForce);
				// The wait is randomFreq plus a random amount in ±randomFreq/2, so a randomFreq of
				// 2.0 waits between 1 and 3 seconds.
				returnValue = Yield(1, new WaitForSeconds(flocker.randomFreq+UnityEngine.Random.Range(flocker.randomFreq* -1/2, flocker.randomFreq/2)));
				break;
			}
			return returnValue;
		}
	}
}
