/*
 * Drives the boss through timed coroutines: an opening that sets up animation layers and can fly
 * the camera to the boss's head, three attacks, and a death that breaks the model into physics
 * debris. Each routine sets the shared status string. Each attack also resets boredom and records
 * itself as the last attack, then clears that record after a cooldown that outlasts the return to
 * idle. Most attack waits are divided by speed fields that IntroRoutine applies to the clips, so
 * the attacks rely on it having run.
 */
using UnityEngine;
using System.Collections;

public partial class Boss {

	internal IEnumerator IntroRoutine() {
		//Setup Boss Animations
		anim.Stop();
		anim.wrapMode = WrapMode.Loop;
		anim["idle"].enabled = true;
		anim["walk"].enabled = true;
		anim["turnleft"].enabled = true;
		// Attack clips sit on layer 5 and the intro on layer 10, so the intro takes blend weight
		// first while it plays; it starts at weight 0 so it has no effect until played.
		anim["stomp"].layer = 5;
		anim["lightning"].layer = 5;
		anim["clawstrike"].layer = 5;
		anim["stomp"].speed = stompSpeed;
		anim["lightning"].speed = lightningSpeed;
		anim["clawstrike"].speed = clawStrikeSpeed;
		anim["stomp"].wrapMode = WrapMode.Once;
		anim["lightning"].wrapMode = WrapMode.Once;
		anim["clawstrike"].wrapMode = WrapMode.Once;
		anim["intro"].enabled = true;
		anim["intro"].weight = 0;
		anim["intro"].layer = 10;
		anim["intro"].wrapMode = WrapMode.Once;

		SetPlayer(GameObject.FindWithTag("Player").transform);

		if(intro) {
			status = "intro";
			anim.Play("intro");
			introSound.Play();
		}

		yield return new WaitForSeconds(1.5f);

		//Setup Boss Start Position
		transform.position = startPos;
		transform.rotation = Quaternion.LookRotation(Vector3.left);

		foreach(Kicker currentKicker in transform.GetComponentsInChildren<Kicker>()) {
			currentKicker.enabled = activated;
		}

		if(intro) {
			yield return new WaitForSeconds(11.33f);

			//Move the Camera to the Boss Head
			Transform cameraRig = Camera.main.transform.parent;
			Camera gunCamera = cameraRig.FindChild("Gun Camera").GetComponent<Camera>();
			Vector3 savedCameraPosition = cameraRig.transform.position;
			Quaternion savedCameraRotation = cameraRig.transform.rotation;

			// The player stays frozen and the gun camera hidden until after the pullback, so
			// stopping this coroutine mid-flight leaves them that way.
			Player.frozen = true;
			Player.ScopeOut();
			gunCamera.enabled = false;

			// Lerp clamps t to 1 and t here is elapsed itself, so the rig reaches the head view
			// after about one second and holds it for the rest of the loop; that view sits 10
			// units along the head's local forward axis, looking back at the head.
			float elapsed = 0f;
			while(elapsed < 2) {
				elapsed += Time.deltaTime;
				yield return null;
				cameraRig.position = Vector3.Lerp(savedCameraPosition, head.TransformPoint(new Vector3(0, 0, 10)), elapsed);
				cameraRig.rotation = Quaternion.Lerp(savedCameraRotation, Quaternion.LookRotation(-head.forward), elapsed);
			}

			//Hold the Camera on the Boss Head
			elapsed = 0f;
			while(elapsed < 4) {
				elapsed += Time.deltaTime;
				yield return null;
				cameraRig.position = head.TransformPoint(new Vector3(0, 0, 10));
				cameraRig.rotation = Quaternion.LookRotation(-head.forward);
			}

			//Pull the Camera back to the Player
			Vector3 pullbackStartPosition = cameraRig.position;
			Quaternion pullbackStartRotation = cameraRig.rotation;
			elapsed = 0f;
			while(elapsed < 2) {
				elapsed += Time.deltaTime;
				// Here t is elapsed / 2, so the return spans the full two seconds; at elapsed 1
				// the rig is halfway between the head view and the saved view.
				cameraRig.position = Vector3.Lerp(pullbackStartPosition, savedCameraPosition, elapsed / 2);
				cameraRig.rotation = Quaternion.Lerp(pullbackStartRotation, savedCameraRotation, elapsed / 2);
				yield return null;
			}

			gunCamera.enabled = true;
			Player.frozen = false;

			yield return new WaitForSeconds(2);

			// The intro clip fades to weight 0 over one second and is disabled once that second
			// has passed.
			anim.Blend("intro", 0, 1);

			yield return new WaitForSeconds(1);

			anim["intro"].enabled = false;
		}

		status = "idle";
	}

	internal IEnumerator StompRoutine() {
		stompSound.Stop();
		// Stopping before Play restarts the sound from the beginning if it is still playing.
		stompSound.Play();
		status = "stomp";
		SetBoredom(0);
		SetLastAttack("stomp");

		// Rewinding and starting from a small weight lets Blend fade the clip in rather than snap;
		// at stompSpeed 2 the hold is 6 / 2 = 3 s, followed by a 0.18 s fade-out.
		anim["stomp"].time = 0;
		anim["stomp"].enabled = true;
		anim["stomp"].weight = 0.02f;
		anim.Blend("stomp");

		yield return new WaitForSeconds(6 / stompSpeed);

		anim.Blend("stomp", 0, 0.36f / stompSpeed);

		yield return new WaitForSeconds(0.36f / stompSpeed);

		status = "idle";

		// Status is already idle here, so the stomp stays recorded as the last attack for 0.2 s
		// after the boss is free again.
		yield return new WaitForSeconds(0.2f);

		SetLastAttack("");
	}

	internal IEnumerator ClawStrikeRoutine() {
		clawSound.Stop();
		clawSound.Play();
		status = "clawstrike";
		SetBoredom(0);
		SetLastAttack("clawstrike");

		anim["clawstrike"].time = 0;
		anim["clawstrike"].enabled = true;
		anim["clawstrike"].weight = 0.02f;
		anim.Blend("clawstrike", 1, 0.36f / clawStrikeSpeed);

		yield return new WaitForSeconds(7.8f / clawStrikeSpeed);

		anim.Blend("clawstrike", 0, 0.36f / clawStrikeSpeed);

		yield return new WaitForSeconds(0.36f / clawStrikeSpeed);

		status = "idle";

		yield return new WaitForSeconds(1.2f);

		SetLastAttack("");
	}

	internal IEnumerator LightningRoutine2() {
		lightningSound.Stop();
		lightningSound.Play();
		status = "lightning";
		SetBoredom(0);
		// Lightning is recorded as the last attack only when GetBoundsCollision returns false.
		if(!GetBoundsCollision()) SetLastAttack("lightning");

		anim["lightning"].time = 0;
		anim["lightning"].enabled = true;
		anim["lightning"].weight = 0.02f;
		anim.Blend("lightning");

		yield return new WaitForSeconds(3 / lightningSpeed);

		//Attach Sparkles to the Hands
		GameObject leftSparkles = (GameObject)Instantiate(lightningSparkles2, lHand.transform.position, lHand.transform.rotation);
		leftSparkles.transform.parent = lHand.transform;
		GameObject rightSparkles = (GameObject)Instantiate(lightningSparkles, rHand.transform.position, rHand.transform.rotation);
		rightSparkles.transform.parent = rHand.transform;

		GlowAdjuster.targetExposure = 0.05f;

		yield return new WaitForSeconds(1.5f / lightningSpeed);

		//Fire the Lightning towards the Player
		Vector3 handMidpoint = lHand.transform.position / 2 + rHand.transform.position / 2;
		Vector3 averageForward = (lHand.transform.forward + rHand.transform.forward).normalized;
		Vector3 directionToPlayer = (GetPlayer().transform.position - handMidpoint).normalized;
		averageForward.y = directionToPlayer.y;
		Vector3 projectileDirection = averageForward.normalized + directionToPlayer.normalized;
		Instantiate(lightningProjectile, handMidpoint + projectileDirection * 2, Quaternion.LookRotation(projectileDirection));

		yield return new WaitForSeconds(1.5f / lightningSpeed);

		GlowAdjuster.targetExposure = GlowAdjuster.defaultExposure;
		anim.Blend("lightning", 0, 0.36f / lightningSpeed);

		yield return new WaitForSeconds(0.36f / lightningSpeed);

		status = "idle";

		// A six-second cooldown follows before lightning is cleared, longer than the 0.2 s and 1.2
		// s used by the other attacks.
		yield return new WaitForSeconds(6);

		SetLastAttack("");
	}

	internal IEnumerator DeathRoutine() {
		idleLoop.Stop();
		walkLoop.Stop();
		dieSound.Stop();
		dieSound.Play();

		Player targetPlayer = GetPlayer().GetComponent<Player>();
		targetPlayer.won = true;

		//Blend the Death Animations
		anim["lightning"].enabled = true;
		anim["lightning"].weight = 0.02f;
		anim["lightning"].speed = 1 / 1.5f;
		anim["lightning"].wrapMode = WrapMode.Once;
		anim.Blend("clawstrike", 0.5f, 0.3f);
		anim["clawstrike"].enabled = true;
		anim["clawstrike"].weight = 0.02f;
		anim["clawstrike"].speed = 1;
		anim["clawstrike"].wrapMode = WrapMode.Once;
		anim.Blend("lightning", 0.3f, 0.3f);
		anim["stomp"].enabled = true;
		anim["stomp"].weight = 0.02f;
		anim["stomp"].speed = 1 / 1.6f;
		anim["stomp"].wrapMode = WrapMode.Once;
		anim.Blend("stomp", 1, 0.3f);

		GameObject rootJoint = anim.transform.FindChild("boss_animation/boss_movegroup/boss_hip_handle/rootjoint1").gameObject;
		// GetComponentsInChildren includes the root joint itself, so the list holds it and every
		// descendant, captured before anything is detached.
		Component[] rootJointTransforms = rootJoint.GetComponentsInChildren(typeof(Transform));

		yield return new WaitForSeconds(2);

		Instantiate(deathLightningStorm, transform.position, transform.rotation);

		yield return new WaitForSeconds(2);

		Instantiate(deathLightningBlast, transform.position, transform.rotation);

		yield return new WaitForSeconds(0.1f);

		anim.enabled = false;
		GameObject cylinderPart = anim.transform.FindChild("boss_animation/polySurface3/pCylinder27").gameObject;
		Destroy(cylinderPart);

		yield return new WaitForSeconds(0.1f);

		//Break the Boss into Debris
		rootJoint.transform.DetachChildren();
		Instantiate(rootjoint1Dead, rootJoint.transform.position, rootJoint.transform.rotation);
		Destroy(rootJoint);

		int partCounter = 0;
		Rigidbody addedRigidbody = null;
		foreach(Transform currentPart in rootJointTransforms) {
			// Entries whose objects have been destroyed since the list was built test false and
			// are skipped.
			if(!currentPart) continue;

			currentPart.DetachChildren();
			currentPart.parent = anim.transform;

			MeshRenderer currentPartRenderer = currentPart.GetComponent<MeshRenderer>();
			// Only visible parts become debris: each loses its mesh collider, gets a dynamic
			// gravity-driven rigidbody and a box collider sized from its mesh bounds. Invisible
			// parts are destroyed.
			if(currentPartRenderer && currentPartRenderer.enabled) {
				MeshFilter partMeshFilter = currentPartRenderer.GetComponent<MeshFilter>();
				MeshCollider partMeshCollider = currentPartRenderer.GetComponent<MeshCollider>();
				if(partMeshCollider) Destroy(partMeshCollider);

				Rigidbody partRigidbody = currentPart.GetComponent<Rigidbody>();
				if(!partRigidbody) {
					addedRigidbody = currentPartRenderer.gameObject.AddComponent<Rigidbody>();
				}
				else {
					partRigidbody.isKinematic = false;
					partRigidbody.useGravity = true;
				}

				if(!currentPart.GetComponent<BoxCollider>()) {
					BoxCollider partBoxCollider = currentPartRenderer.gameObject.AddComponent<BoxCollider>();
					partBoxCollider.center = partMeshFilter.mesh.bounds.center;
					partBoxCollider.size = partMeshFilter.mesh.bounds.size;
				}

				if(addedRigidbody) addedRigidbody.SetDensity(0.5f);

				Debris partDebris = currentPartRenderer.gameObject.AddComponent<Debris>();
				partDebris.addDownForce = 5;
				partDebris.addMaxVelocity = 30;
				partDebris.addMaxYVelocity = 30;

				// After every ninth debris part the routine pauses 0.05 s to spread the work over
				// frames; with 20 parts it pauses after the 9th and 18th.
				partCounter++;
				if(partCounter > 8) {
					partCounter = 0;
					yield return new WaitForSeconds(0.05f);
				}
			}
			else {
				Destroy(currentPart.gameObject);
			}
		}

		Instantiate(grabParts, transform.position, transform.rotation);

		yield return new WaitForSeconds(1.6f);

		Instantiate(explodeParts, transform.position, transform.rotation);

		yield return new WaitForSeconds(6);

		targetPlayer = GetPlayer().GetComponent<Player>();
		targetPlayer.StartCoroutine(targetPlayer.Win());
	}
}
