/*
 * Coroutines for the player's death, drowning, hazard death and level finish. Each marks the
 * player dead and clears inputs, then fades the screen through RespawnFade before calling Load, or
 * loading level 0 on finish. The full death sequence hides the player and spawns a ragdoll pushed
 * with the walker's move direction. For five seconds it raises the look camera and turns it toward
 * the ragdoll, then restores everything it disabled. The three death routines do nothing once the
 * player has won.
 */
#pragma warning disable 1591
#pragma warning disable 0067
#pragma warning disable 1717
#pragma warning disable 0108
#pragma warning disable 0162
#pragma warning disable 0219
using System.Collections;
using UnityEngine;

public partial class Player : MonoBehaviour {

	public virtual IEnumerator OnDeath() {
		if (this.won) {
			yield break;
		}
		this.playerFireModes[this.activeFireMode].selected = false;
		this.enemyFireModes[this.activeFireMode].selected = false;
		this.activeFireMode = 0;
		this.sniperScope.isActive = false;
		this.sniperScope.enabled = false;
		Camera.main.fieldOfView = 120f;
		this.dead = true;
		this.ClearInputs();
		if (this.die) {
			AudioSource.PlayClipAtPoint(this.die, this.transform.position);
		}
		CharacterController controller = (CharacterController)this.GetComponentInChildren(typeof(CharacterController));
		Component[] mouseLooks = this.GetComponentsInChildren(typeof(MouseLook));
		Component[] lensFlares = this.GetComponentsInChildren(typeof(LensFlare));
		Component[] renderers = this.GetComponentsInChildren(typeof(Renderer));
		GameObject interfaceRoot = GameObject.Find("Interface Stuff");
		// The found object is kept so the same interface can be reactivated once the sequence
		// ends.
		interfaceRoot.SetActiveRecursively(false);
		foreach (MouseLook mouseLookItem in mouseLooks) {
			mouseLookItem.work = false;
		}
		foreach (LensFlare flareItem in lensFlares) {
			flareItem.enabled = false;
		}
		foreach (Renderer rendererItem in renderers) {
			if (rendererItem) {
				rendererItem.enabled = false;
			}
		}
		// Moves the controller's capsule 100 units above the player until it is reset to zero
		// after the sequence.
		controller.center = new Vector3(0f, 100f, 0f);
		this.fpsWalker.stop = true;
		GameObject deadBody = (GameObject)Object.Instantiate(this.deadPlayer, this.transform.position, this.transform.rotation);
		Component[] deadBodyRigidbodies = deadBody.GetComponentsInChildren(typeof(Rigidbody));
		foreach (Rigidbody rigidbodyItem in deadBodyRigidbodies) {
			// VelocityChange gives each ragdoll rigidbody the walker's move direction as an
			// instant velocity change, regardless of mass.
			rigidbodyItem.AddForceAtPosition(this.fpsWalker.moveDirection, this.transform.position, ForceMode.VelocityChange);
		}
		Transform centerRoot = deadBody.transform.FindChild("CenterRoot1");
		Transform lookTransform = this.transform.FindChild("Look");
		Quaternion startRotation = lookTransform.rotation;
		float elapsedTime = 0f;
		bool fadeStarted = false;
		while (elapsedTime < 5f) {
			// The fade starts once at 3.5 seconds; the flag keeps it from restarting on each later
			// frame.
			if (!(elapsedTime < 3.5f) && !fadeStarted) {
				RespawnFade.Fade(Color.black, 1.5f, 0.25f);
				fadeStarted = true;
			}
			// The camera rises one unit per second of frame time.
			float yPosition = lookTransform.position.y + Time.deltaTime;
			Vector3 lookPosition = lookTransform.position;
			lookPosition.y = yPosition;
			lookTransform.position = lookPosition;
			Quaternion targetRotation = Quaternion.LookRotation(centerRoot.position - lookTransform.position);
			// Lerp clamps its factor to 0..1, so the turn toward the ragdoll completes after one
			// second and then keeps tracking it.
			lookTransform.rotation = Quaternion.Lerp(startRotation, targetRotation, elapsedTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// The look transform goes back to one unit above the player's origin with its pre-death
		// rotation.
		lookTransform.localPosition = new Vector3(0f, 1f, 0f);
		lookTransform.rotation = startRotation;
		foreach (MouseLook restoreLookItem in mouseLooks) {
			restoreLookItem.work = true;
		}
		foreach (LensFlare restoreFlareItem in lensFlares) {
			restoreFlareItem.enabled = true;
		}
		foreach (Renderer restoreRendererItem in renderers) {
			if (restoreRendererItem) {
				restoreRendererItem.enabled = true;
			}
		}
		interfaceRoot.SetActiveRecursively(true);
		controller.center = new Vector3(0f, 0f, 0f);
		this.fpsWalker.stop = false;
		this.sniperScope.enabled = true;
		Object.Destroy(deadBody);
		this.Load();
	}

	public virtual IEnumerator OnSinkingDeath() {
		if (this.won) {
			yield break;
		}
		this.dead = true;
		this.ClearInputs();
		if (this.splash) {
			AudioSource.PlayClipAtPoint(this.splash, this.transform.position);
		}
		RespawnFade.Fade(new Color(0.0196f, 0.0862f, 0.07f, 1f), 0.05f, 1f);
		yield return new WaitForSeconds(0.05f);
		this.Load();
	}

	public virtual IEnumerator OnDeathHazard() {
		if (this.won) {
			yield break;
		}
		this.dead = true;
		this.ClearInputs();
		if (this.die) {
			AudioSource.PlayClipAtPoint(this.die, this.transform.position);
		}
		RespawnFade.Fade(Color.black, 0.7f, 2f);
		yield return new WaitForSeconds(0.18f);
		this.Load();
	}

	public virtual IEnumerator OnFinish() {
		this.dead = true;
		this.ClearInputs();
		RespawnFade.Fade(this.winColor, 2f, 0f);
		yield return new WaitForSeconds(2f);
		Application.LoadLevel(0);
	}

}
