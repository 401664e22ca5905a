/*
 * Tracks which environment object the character capsule touches (platform, slope, belt, rope or
 * bus) and turns it into per-frame movement corrections. Each collision handler takes the hit
 * transform, climbs through parents carrying the matching tag to the root trigger, caches that
 * component and its position, and clears nonPriorityCollision. CalculatePlatformVectors zeroes the
 * deltas and rebuilds them from those cached references and previous positions, so it relies on
 * the handlers having run first. HandleSurfaceSliding reads contactPointNormal to override
 * movement on steep slopes, and GetTerrainCorrection sets an upward push that ResetVariables
 * clears.
 */
using UnityEngine;

[System.Serializable]
public class EnvironmentCollision {
	// Contact normal on the character capsule
	public Vector3 contactPointNormal = Vector3.zero;
	// Terrain collision avoidance
	public Vector3 terrainCorrection = Vector3.zero;
	// Save previous move delta for calculating moving platform interaction
	public Vector3 platformMoveDelta = Vector3.zero;
	// Additional rotating platform move so that character is put on the top of the platform
	public Vector3 rotatingPlatformOffset = Vector3.zero;
	// Platform position in the previous frame
	public Vector3 platformPosition = Vector3.zero;
	// Calculated belt's path delta
	public Vector3 beltMoveDelta = Vector3.zero;
	// Bus position in the previous frame
	public Vector3 busPosition = Vector3.zero;
	// Bus distance between last 2 frames
	public Vector3 busMoveDelta = Vector3.zero;
	// Flag for sliding steep slopes
	public bool sliding = false;
	// Last time in which collision has occurred
	public float lastPriorityHitFrame = 0;
	// Hit environment objects
	public bool nonPriorityCollision = false;
	/// <summary>
	/// Surface transforms hold the collider last hit; the current* components belong to the root
	/// object found by climbing the tagged parent chain.
	/// </summary>
	public Transform currentSurface = null;
	public Transform currentBusSurface = null;
	public Transform currentRopeSurface = null;
	public Transform currentBeltSurface = null;
	public EpPlatformTrigger currentPlatform = null;
	/// <summary>
	/// Copied from currentPlatform whenever HandlePlatformCollision switches platforms.
	/// </summary>
	public EpPlatformTrigger.MoveType platformMoveType = EpPlatformTrigger.MoveType.Linear;
	public EpSlopeTrigger currentSlope = null;
	public EpBeltTrigger currentBelt = null;
	public EpRopeTrigger currentRope = null;
	public cnBusMoveController currentBus = null;

	// Environment collision layers
	static int terrainLayer = LayerMask.NameToLayer("Terrain");

	// Determinate if standing on too steep slopes
	public bool HandleSurfaceSliding(CharacterController controller,
		float slideAngleLimit, float slideSpeedModifier, ref Vector3 kMovement) {
		// Slide down slopes which are too steep to stand on.
		if (nonPriorityCollision && controller.collisionFlags != CollisionFlags.None) {
			// For example, a limit of 45 and a normal of (0.8, 0.6, 0) gives about 53 degrees, so
			// the character slides.
			if (Vector3.Angle(contactPointNormal, Vector3.up) > slideAngleLimit) {
				Vector3 v = new Vector3(contactPointNormal.x, 0f, contactPointNormal.z);
				// The horizontal part of the normal points downhill; with a modifier of 5 that
				// normal becomes (5, 0, 5·0) = (5, 0, 0).
				Vector3 n = v.normalized * slideSpeedModifier;
				// Vertical speed is kept but doubled while sliding.
				kMovement = new Vector3(n.x, kMovement.y * 2, n.z);
				sliding = true;
				return true;
			}
			// Cleared only on a non-priority hit against a flatter surface; otherwise sliding
			// keeps its earlier value.
			sliding = false;
		}
		return false;
	}

	public void CalculatePlatformVectors (Transform avatar) {
		// Every delta is zeroed first, so a surface that is no longer cached contributes nothing
		// this frame.
		platformMoveDelta = Vector3.zero;
		rotatingPlatformOffset = Vector3.zero;
		busMoveDelta = Vector3.zero;
		beltMoveDelta = Vector3.zero;
		if (currentPlatform != null) {
			if (platformMoveType == EpPlatformTrigger.MoveType.Rotating ||
				platformMoveType == EpPlatformTrigger.MoveType.RotatingTilting) {
				// Platform rotation
				contactPointNormal.y = 0f;
				// Example: normal (0.4, 0.9, 0) flattens to (0.4, 0, 0), giving an offset of (0.1,
				// 0, 0) and a stored normal of (0.36, 0, 0).
				rotatingPlatformOffset = contactPointNormal * 0.25f;
				contactPointNormal *= 0.9f;
			} else {
				// v is the platform's displacement since platformPosition was last stored.
				Vector3 v = currentPlatform.transform.position - platformPosition;
				// Doesn't interact when platform is moving up
				if (platformPosition.y < avatar.position.y ||
					Vector3.Dot(v, avatar.position - currentPlatform.transform.position) > 0) {
					// Applied when the old platform position is below the avatar, or when the
					// platform moved toward the avatar's side of it.
					platformMoveDelta = currentPlatform.transform.position - platformPosition;
				}
				// Stored every call so the next delta covers just one frame.
				platformPosition = currentPlatform.transform.position;
			}
		}
		if (currentBus != null) {
			// Same rule as linear platforms, using busPosition as the previous position.
			Vector3 v = currentBus.transform.position - busPosition;
			// Doesn't interact when bus is moving up
			if (busPosition.y < avatar.position.y ||
				Vector3.Dot(v, avatar.position - currentBus.transform.position) > 0) {
				busMoveDelta = currentBus.transform.position - busPosition;
			}
			busPosition = currentBus.transform.position;
		}
		// Belt movement
		if (currentBelt != null) {
			Waypoint beltWaypoint = currentBelt.head;
			Vector3 wp1 = Vector3.zero;
			Vector3 wp2 = Vector3.zero;
			float minDistance = float.MaxValue;
			// Walks the waypoint linked list from head to tail.
			while (beltWaypoint != null) {
				// Calculate current segment belt is on
				Vector3 n = beltWaypoint.transform.position - avatar.position;
				float dist = n.magnitude;
				if (minDistance > dist && beltWaypoint.next != null) {
					Vector3 p1 = beltWaypoint.transform.position;
					Vector3 p2 = beltWaypoint.next.transform.position;
					Vector3 path = (p2 - p1);
					n.Normalize();
					path.Normalize();
					// n points from avatar to waypoint; a negative dot with the segment direction
					// means the avatar lies ahead of that waypoint along the segment, so the
					// nearest such waypoint starts the segment it is on.
					if (Vector3.Dot(n, path) < 0) {
						minDistance = dist;
						wp1 = p1;
						wp2 = p2;
					}
				}
				beltWaypoint = beltWaypoint.next;
			}
			// If no segment qualified, wp1 and wp2 stay zero and the delta is zero.
			beltMoveDelta = (wp2 - wp1).normalized * currentBelt.speed * Time.deltaTime;
		}
	}

	// Reset calculated vectors
	public void ResetVariables() {
		// Only the terrain push is cleared here; the platform deltas are reset in
		// CalculatePlatformVectors.
		terrainCorrection = Vector3.zero;
	}

	// Compare distance between terrain gameobject
	public void GetTerrainCorrection(Vector3 transformPosition, ControllerColliderHit hit) {
		// Example: hit y 1.3 and position y 1.0 yields an upward correction of 0.3.
		if (hit.gameObject.layer == terrainLayer && hit.point.y > transformPosition.y + 0.1f) {
			terrainCorrection = Vector3.up * (hit.point.y - transformPosition.y);
		}
	}
	public void HandlePlatformCollision(Transform t) {
		nonPriorityCollision = false;
		// && binds tighter than ||: switch when the old surface is lower, when time has advanced
		// and the surface differs, or when no platform is cached.
		if (currentSurface != null && currentSurface.position.y < t.position.y ||
			lastPriorityHitFrame < Time.time && currentSurface != t || !currentPlatform) {
			lastPriorityHitFrame = Time.time;
			currentSurface = t;
			Transform parent = t;
			// Climbs to the topmost ancestor in the unbroken EpPlatformTrigger-tagged chain.
			while (parent.parent != null && parent.parent.tag == "EpPlatformTrigger") {
				parent = parent.parent;
			}
			platformPosition = parent.position;
			currentPlatform = parent.GetComponent(typeof(EpPlatformTrigger)) as EpPlatformTrigger;
			platformMoveType = currentPlatform.moveType;
		} else if (lastPriorityHitFrame < Time.time && currentSurface == t) {
			// Same surface at a later time only refreshes the timestamp.
			lastPriorityHitFrame = Time.time;
		}
	}
	public bool HandleSlopeCollision(Transform t) {
		nonPriorityCollision = false;
		if (currentSurface != t) {
			currentSurface = t;
			Transform parent = t;
			while (parent.parent != null && parent.parent.tag == "EpSlopeTrigger") {
				parent = parent.parent;
			}
			// Returns true only when a different slope root is found, so repeat hits on the same
			// slope report no change.
			if (currentSlope == null || currentSlope.transform != parent) {
				currentSlope = parent.GetComponent(typeof(EpSlopeTrigger)) as EpSlopeTrigger;
				return true;
			}
		}
		return false;
	}
	public bool HandleBeltCollision(Transform t) {
		nonPriorityCollision = false;
		if (currentBeltSurface != t) {
			// Unlike the slope handler, the belt handler refreshes the timestamp, but only when
			// the surface changes.
			lastPriorityHitFrame = Time.time;
			currentBeltSurface = t;
			Transform parent = t;
			while (parent.parent != null && parent.parent.tag == "EpBeltTrigger") {
				parent = parent.parent;
			}
			if (currentBelt == null || currentBelt.transform != parent) {
				currentBelt = parent.GetComponent(typeof(EpBeltTrigger)) as EpBeltTrigger;
				return true;
			}
		}
		return false;
	}
	public bool HandleRopeCollision(Transform t) {
		nonPriorityCollision = false;
		// The rope handler refreshes the timestamp on every call, even for the same rope.
		lastPriorityHitFrame = Time.time;
		if (currentRopeSurface != t) {
			currentRopeSurface = t;
			Transform parent = t;
			while (parent.parent != null && parent.parent.tag == "EpRopeTrigger") {
				parent = parent.parent;
			}
			if (currentRope == null || currentRope.transform != parent) {
				currentRope = parent.GetComponent(typeof(EpRopeTrigger)) as EpRopeTrigger;
				return true;
			}
		}
		return false;
	}
	public void HandleBusCollision (Transform t) {
		nonPriorityCollision = false;
		if (currentBusSurface != null && currentBusSurface.position.y < t.position.y ||
			lastPriorityHitFrame < Time.time && currentBusSurface != t || !currentBus) {
			lastPriorityHitFrame = Time.time;
			currentBusSurface = t;
			Transform parent = t;
			while (parent.parent != null && parent.parent.tag == "Bus") {
				parent = parent.parent;
			}
			busPosition = parent.position;
			currentBus = parent.GetComponent(typeof(cnBusMoveController)) as cnBusMoveController;
			if (currentBus == null) {
				// currentBus stays null, so the next call takes this branch again.
				Logger.Log("bus is null");
			}
		} else if (lastPriorityHitFrame < Time.time && currentBusSurface == t) {
			lastPriorityHitFrame = Time.time;
		}
	}
}
