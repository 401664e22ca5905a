/*
 * Hands the main camera's target to each entry of lookAtAnObject in turn, then restores the saved
 * maxSpeed and aims back at the player. The camera script comes from the object named
 * _Camera_main, and playerObject must be a Component, or the lookup and casts fail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// Points the camera at each object to look at in turn, for its time, then back at the player.
	/// </summary>
	[System.Serializable]
	internal sealed class CameraHelperSetTempTargetRoutine : GenericGenerator<object> {
		internal object playerObject;
		internal cameraHelper self_;
		public CameraHelperSetTempTargetRoutine(object playerObject, cameraHelper self_) {
			this.playerObject = playerObject;
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator() {
			camera_galsaZa camScript = (camera_galsaZa)GameObject.Find("_Camera_main").GetComponent(typeof(camera_galsaZa));
			GameObject player = ((Component)playerObject).gameObject;
			float maxSpeed = camScript.maxSpeed;
			if (self_.lookAtAnObjectDisableControls) {
				// The player's char_walker is switched off through Boo's
				// RuntimeServices.SetProperty, which sets the "enabled" property by name; the same
				// call switches it back on at the end.
				RuntimeServices.SetProperty(player.GetComponent(typeof(char_walker)), "enabled", false);
			}
			camScript.maxSpeed = self_.lookAtAnObjectMaxSpeedTemp;
			for (int i = 0; i < self_.lookAtAnObject.Length; i++) {
				camScript.target = self_.lookAtAnObject[i];
				// A missing duration falls back to 2 seconds: three targets with durations [1, 4]
				// wait 1, 4 and 2 seconds, 7 in all.
				yield return new WaitForSeconds(i < self_.lookAtAnObjectForHowLong.Length ? self_.lookAtAnObjectForHowLong[i] : 2f);
			}
			camScript.maxSpeed = maxSpeed;
			// The target becomes the player's transform, not whatever the camera followed before;
			// an empty lookAtAnObject reaches here at once.
			camScript.target = ((Component)playerObject).transform;
			if (self_.lookAtAnObjectDisableControls) {
				RuntimeServices.SetProperty(player.GetComponent(typeof(char_walker)), "enabled", true);
			}
		}
	}
}
