/*
 * Runs a guard's perception and decisions as three endless coroutines sharing fields. The obstacle
 * scan, every half second, picks a hiding place, and both it and the sight check, every 0.1 s,
 * adjust playerInSight. Each reactionTime the think loop compares playerInSight with thresholds to
 * set awareOfPlayer, and it also handles damage and patrol. Vector3.zero means "no position" for
 * the hiding place and the last-seen point.
 */
using UnityEngine;
using System.Collections;

// The Guard's AI
public partial class EnemyAI {

	internal IEnumerator ObstacleScanRoutine() {
		while(true) {
			SetPlayer(GameObject.FindGameObjectWithTag("Player"));
			FPSWalker fpsWalker = GetPlayer().GetComponent<FPSWalker>();
			float distanceToPlayer = Vector3.Distance(GetPlayer().transform.position, transform.position);

			//Sense a moving Player nearby
			if(!fpsWalker.crouchInput && distanceToPlayer < awareWithin && Mathf.Abs(fpsWalker.verticalInput) + Mathf.Abs(fpsWalker.horizontalInput) > 0.1f && playerInSight < 1) {
				// This adds closeESP times the remaining proximity; e.g. closeESP 1, distance 5
				// of 10 adds 0.5.
				playerInSight += closeESP * (1 - distanceToPlayer / awareWithin);
			}

			nearObstacles.Clear();
			float nearestHidingDistance = 0f;
			nearestHidingPlace = Vector3.zero;

			foreach(Obstacle currentObstacle in obstacles) {
				// An obstacle counts as near when the distance to its centre minus its size is
				// under awareWithin; the guard's own obstacle is excluded.
				if(currentObstacle && currentObstacle.gameObject != gameObject && Vector3.Distance(currentObstacle.transform.position, transform.position) - currentObstacle.size < awareWithin) {
					nearObstacles.Add(currentObstacle);

					if(currentObstacle.hideBehind) {
						Vector3 playerOrLastKnownPosition = Vector3.zero;
						if(!awareOfPlayer && GetPlayerWasLastSeen() != Vector3.zero) {
							playerOrLastKnownPosition = GetPlayerWasLastSeen();
						}
						else if(GetPlayer()) {
							playerOrLastKnownPosition = GetPlayer().transform.position;
						}

						if(playerOrLastKnownPosition != Vector3.zero) {
							Vector3 obstacleOffset = currentObstacle.transform.position - transform.position;
							Vector3 obstacleToThreat = currentObstacle.transform.position - playerOrLastKnownPosition;

							//Obstacle lies between the Guard and the Player
							if(Vector3.Angle(obstacleOffset, obstacleToThreat) > 110 && Vector3.Angle(obstacleToThreat, currentObstacle.blockedDirection) < 60) {
								// The obstacle lies between guard and threat when
								// guard-to-obstacle and threat-to-obstacle differ by more than 110
								// degrees, and it shields that side when blockedDirection is
								// within 60 degrees of threat-to-obstacle. The spot lies size + 2
								// units from the obstacle along threat-to-guard.
								Vector3 hidingPlaceCandidate = currentObstacle.transform.position + (transform.position - playerOrLastKnownPosition).normalized * (currentObstacle.size + 2);

								if(nearestHidingDistance == 0f || Vector3.Distance(transform.position, currentObstacle.transform.position) < nearestHidingDistance) {
									nearestHidingDistance = Vector3.Distance(transform.position, currentObstacle.transform.position);
									nearestHidingPlace = hidingPlaceCandidate;
								}
							}
						}
					}
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	internal IEnumerator SightCheckRoutine() {
		while(true) {
			yield return new WaitForSeconds(0.1f);

			if(GetPlayer()) {
				//Keep the Shield and the Player out of the Line Cast
				GameObject shieldObject = GameObject.FindWithTag("Shield");
				// Layer 2 is Unity's Ignore Raycast layer, which Linecast skips by default, so
				// only other geometry can block the view; both objects are set back to layer 0
				// afterwards.
				if(shieldObject) shieldObject.layer = 2;

				Vector3 toPlayer = GetPlayer().transform.position - headTransform.position;
				GetPlayer().layer = 2;

				Vector3 sightTarget = GetPlayer().transform.position;
				// A random height from 0.3 below to 1.6 above the player's origin samples
				// different parts of the body across checks.
				sightTarget.y += Random.Range(-0.3f, 1.6f);

				if(Vector3.Angle(headTransform.TransformDirection(Vector3.forward), toPlayer) < sightAngle && toPlayer.magnitude < sightRange && !Physics.Linecast(headTransform.position, sightTarget)) {
					playerInSightTrueFalse = true;
					if(playerInSight < 1) playerInSight += sightQuality;
				}
				else {
					playerInSightTrueFalse = false;
					if(playerInSight > 0) playerInSight -= loseSightSpeed;
				}

				GetPlayer().layer = 0;
				if(shieldObject) shieldObject.layer = 0;
			}
		}
	}

	internal IEnumerator EnemyThinkRoutine() {
		while(true) {
			yield return new WaitForSeconds(reactionTime);

			// Priorities decay by impatience per second; with impatience 0.5 and reactionTime 0.2
			// each tick subtracts 0.1.
			if(hidePriority > 0f) hidePriority -= impatience * reactionTime;
			if(attackPriority > 0f) attackPriority -= impatience * reactionTime;

			//React to Damage
			if(tookDamage > reactWhenDamage) {
				if(!busy) {
					// Damage above seven times the threshold staggers for 1.8 s, above three times
					// for 0.7 s. Smaller hits, and hits while busy, cause no stagger but still
					// raise awareness and priorities.
					if(tookDamage > reactWhenDamage * 7) {
						SetFreeze(1.8f);
						animHitHard = true;
						StartCoroutine(Busy(1.8f));
					}
					else if(tookDamage > reactWhenDamage * 3) {
						SetFreeze(0.7f);
						animHit = true;
						StartCoroutine(Busy(0.7f));
					}
				}

				playerInSight += 1;

				if(nearestHidingPlace != Vector3.zero && status != "hid" && status != "hiding") {
					hidePriority += hideProbability + Random.Range(-hideProbability * 0.25f, hideProbability * 0.25f);
				}

				// && binds tighter than ||, so attack priority rises either when hiding within 4
				// units of the hiding place or when no hiding place exists.
				if(status == "hiding" && nearestHidingPlace != Vector3.zero && Vector3.Distance(transform.position, nearestHidingPlace) < 4 || nearestHidingPlace == Vector3.zero) {
					attackPriority += attackProbability + Random.Range(-attackProbability * 0.25f, attackProbability * 0.25f);
				}

				tookDamage = 0;
			}

			//Notice the Player
			if(!awareOfPlayer && playerInSight > 0.75f) {
				// Noticing needs playerInSight above 0.75 and losing needs below 0.25, so values
				// in between keep the current state.
				attackPriority += attackProbability + Random.Range(-attackProbability * 0.25f, attackProbability * 0.25f);
				Shout("there he is");
				awareOfPlayer = true;
			}

			//Lose the Player
			if(awareOfPlayer && playerInSight < 0.25f) {
				awareOfPlayer = false;
				SetPlayerWasLastSeen(GetPlayer().transform.position);
			}

			//Follow the Patrol Points
			if(status == "patrol") {
				// Straying past neverPatrolFarther from the origin retargets the current patrol
				// point. Reaching within a point's size advances to a connected point chosen using
				// the guard's facing.
				if(Vector3.Distance(transform.position, GetOrigin()) > neverPatrolFarther) {
					SetNextPatrolPoint(GetCurrentPatrolPoint());
				}

				if(Vector3.Distance(transform.position, GetNextPatrolPoint().transform.position) < GetNextPatrolPoint().size) {
					SetCurrentPatrolPoint(GetNextPatrolPoint());
					SetNextPatrolPoint(GetCurrentPatrolPoint().NextConnected(transform.TransformDirection(Vector3.forward)));
				}
			}
		}
	}
}
