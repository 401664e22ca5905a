/*
 * Runs a boss enemy as a string-keyed state machine. Awake scales health and switches the whole
 * object off until Activate turns it, its Kicker children and its Animation back on and starts the
 * Init coroutine. Each frame Update chooses "turn", "walk" or "idle" from the flat distance and
 * angle to the player, and starts the stomp, claw or lightning coroutines when the player is
 * inside the matching target sphere. MoveUpdate then turns curSpeed and curTurn into motion, and
 * LateUpdate blends animation weights, loop volumes and the head aim from the same status. The
 * player reference must be set (SetPlayer) before Update or LateUpdate run with health above zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CompilerGenerated;

[Serializable]
public partial class Boss : MonoBehaviour
{
	public bool activated;

	public bool intro;

	public string status;

	public float headLookAngle;

	public float headLookChangeSpeed;

	public float changeAnimationSpeed;

	public float changeMovementSpeed;

	public float dampMovementSpeed;

	public float moveSpeed;

	public float turnSpeed;

	public float stompSpeed;

	public float clawStrikeSpeed;

	public float lightningSpeed;

	public float closeDistance;

	public float closeAngle;

	public float noTurnDistance;

	public float turnToleranceBuffer;

	public float toleranceBuffer;

	public float health;

	/// <summary>
	/// Scaled starting health, written once in Awake.
	/// </summary>
	private float maxHealth;

	/// <summary>
	/// Name of the attack that last ran; Update refuses to start the same attack twice in a row.
	/// Written through SetLastAttack.
	/// </summary>
	private string lastAttack;

	public Animation anim;
	internal Animation animationController => anim;
	/// <summary>
	/// Tests for at or below zero because ApplyDamage can push health negative.
	/// </summary>
	internal bool dead => health <= 0;

	public Collider movementBounds;

	public Collider bigMovementBounds;

	public Collider snipeArea;

	public Transform head;

	public Transform rHand;

	public Transform lHand;

	public Transform stompTarget;

	public Transform clawTarget;

	public Transform lightningTarget;

	public AudioSource idleLoop;

	public AudioSource walkLoop;

	public AudioSource introSound;

	public AudioSource lightningSound;

	public AudioSource clawSound;

	public AudioSource stompSound;

	public AudioSource dieSound;

	public GameObject lightningSparkles;

	public GameObject lightningSparkles2;

	public GameObject lightningProjectile;

	public GameObject rootjoint1Dead;

	public GameObject deathLightningStorm;

	public GameObject deathLightningBlast;

	public GameObject grabParts;

	public GameObject explodeParts;

	private Transform player;

	private float lookAmount;

	private float curSpeed;

	private float curTurn;

	public Vector3 startPos;

	/// <summary>
	/// Seconds left in a countdown that ApplyDamage sets to 2 and Update counts down.
	/// </summary>
	private float hitRecently;

	/// <summary>
	/// Seconds spent in "idle". Above 0.75 it forces walking unless at the bounds, and above 2.2 it
	/// fires lightning unless lightning ran last. Reset through SetBoredom.
	/// </summary>
	private float boredom;

	private Transform upOffset;

	/// <summary>
	/// Set when the probe point ahead leaves the movement bounds; while set, Update will not choose
	/// "walk".
	/// </summary>
	private bool boundsCollision;

	public Boss()
	{
		// Sets defaults at construction. Unity then applies the serialized inspector values over
		// them, so the attack speeds start at 1 and the other numbers at 0 only when nothing was
		// serialized.
		InitializeFields();
	}

	public void Awake()
	{
		maxHealth = health;
		// Both health and maxHealth end up holding the Difficulty.Increase result of the inspector
		// health.
		health = (maxHealth = Difficulty.Increase(maxHealth));
		System.Collections.IEnumerator enumerator = (transform.GetComponentsInChildren(typeof(Kicker)) as object as System.Collections.IEnumerable).GetEnumerator();
		Kicker _kicker;
		while (enumerator.MoveNext())
		{
			_kicker = (Kicker)enumerator.Current;
			_kicker.enabled = false;}
		anim.enabled = false;
		// Keeps the boss dormant and hidden until Activate re-enables the hierarchy.
		gameObject.SetActiveRecursively(false);
	}

	public void Activate()
	{
		activated = true;
		System.Collections.IEnumerator enumerator = (transform.GetComponentsInChildren(typeof(Kicker)) as object as System.Collections.IEnumerable).GetEnumerator();
		Kicker _kicker;
		while (enumerator.MoveNext())
		{
			_kicker = (Kicker)enumerator.Current;
			_kicker.enabled = activated;}
		anim.enabled = activated;
		gameObject.SetActiveRecursively(activated);
		idleLoop.Play();
		walkLoop.Play();
		// Runs after the object is active again, because Unity cannot start a coroutine on an
		// inactive GameObject.
		StartCoroutine_Auto(Init());
	}

	public System.Collections.IEnumerator Init()
	{
		return new BossInitRoutine(this).GetEnumerator();
	}

	public void Update()
	{
		if (hitRecently > 0)
		{
			hitRecently -= Time.deltaTime;
		}
		if (status == "idle")
		{
			boredom += Time.deltaTime;
		}
		if (health > 0)
		{
			if (!(status == "intro"))
			{
				Vector3 _direction_ = player.position - transform.position;
				_direction_.y = 0;
				float num = _direction_.magnitude;
				// While an attack status is set, the attack coroutine owns status, so this
				// decision block is skipped; MoveUpdate still runs below.
				if (!(status == "lightning") && !(status == "stomp") && !(status == "intro") && !(status == "clawstrike"))
				{
					// Hysteresis on turning. With closeAngle 30 and turnToleranceBuffer 5, turning
					// starts past 35° and continues until the angle drops under 25°, and only
					// while the player is beyond the no-turn radius.
					if (status != "turn" && Vector3.Angle(transform.forward, _direction_) > closeAngle + turnToleranceBuffer && num > noTurnDistance + toleranceBuffer || status == "turn" && Vector3.Angle(transform.forward, _direction_) > closeAngle - turnToleranceBuffer && num > noTurnDistance - toleranceBuffer)
					{
						status = "turn";
					}
					else
					{
						// Walks when bored or outside the band between noTurnDistance and
						// closeDistance, with the band widened to start and narrowed to stop. With
						// closeDistance 10 and toleranceBuffer 1, walking starts beyond 11 and
						// stops inside 9.
						if (boredom > 0.75f && !boundsCollision || !boundsCollision && status != "walk" && (num > closeDistance + toleranceBuffer || num < noTurnDistance - toleranceBuffer) || !boundsCollision && status == "walk" && (num > closeDistance - toleranceBuffer || num < noTurnDistance + toleranceBuffer))
						{
							status = "walk";
						}
						else
						{
							status = "idle";
						}
					}
					float num2 = (player.transform.position - stompTarget.position).magnitude;
					// The trigger radius of each target is the magnitude of its lossy scale, the
					// same sphere that OnDrawGizmosSelected draws.
					if (lastAttack != "stomp" && num2 < stompTarget.lossyScale.magnitude)
					{
						StartCoroutine_Auto(Stomp());
					}
					float num3 = (player.transform.position - clawTarget.position).magnitude;
					if (lastAttack != "clawstrike" && num3 < clawTarget.lossyScale.magnitude)
					{
						StartCoroutine_Auto(ClawStrike());
					}
					float num4 = (player.transform.position - lightningTarget.position).magnitude;
					if (lastAttack != "lightning" && num4 < lightningTarget.lossyScale.magnitude || lastAttack != "lightning" && boredom > 2.2f)
					{
						StartCoroutine_Auto(Lightning());
					}
				}
				MoveUpdate();
			}
		}
	}

	public void MoveUpdate()
	{
		// Without both colliders the boss neither moves nor turns.
		if (!(bigMovementBounds != null) || !(movementBounds != null))
		{
			return;
		}
		Vector3 _direction_ = player.position - transform.position;
		_direction_.y = 0;
		float num = _direction_.magnitude;
		// Drive direction: +1 beyond closeDistance, -1 inside noTurnDistance, 0 in between. At 0
		// the speed only decays.
		int num2 = 0;
		if (num > closeDistance)
		{
			num2 = 1;
		}
		else if (num < noTurnDistance)
		{
			num2 = -1;
		}
		Vector3 center = transform.position + transform.forward * (float)num2 * moveSpeed;
		// Two-collider hysteresis. A collision starts when the probe point leaves the big bounds
		// and clears only once the probe is back inside the smaller bounds.
		if (boundsCollision)
		{
			boundsCollision = !movementBounds.bounds.Contains(center);
		}
		else
		{
			boundsCollision = !bigMovementBounds.bounds.Contains(center);
		}
		if (status == "walk")
		{
			if (Mathf.Abs(curSpeed) < moveSpeed)
			{
				curSpeed += (float)num2 * moveSpeed * Time.deltaTime * changeMovementSpeed;
			}
			// Steering only begins above a third of moveSpeed; a positive local x means the player
			// is on the right.
			if (Mathf.Abs(curSpeed) > moveSpeed / 3)
			{
				Vector3 vector = transform.InverseTransformPoint(player.position);
				if (vector.x > 0)
				{
					if (curTurn < turnSpeed)
					{
						curTurn += turnSpeed * Time.deltaTime * changeMovementSpeed;
					}
				}
				else if (curTurn > turnSpeed * -1)
				{
					curTurn -= turnSpeed * Time.deltaTime * changeMovementSpeed;
				}
			}
		}
		else if (Mathf.Abs(curSpeed) > 0.15f)
		{
			if (curSpeed > 0)
			{
				curSpeed -= moveSpeed * Time.deltaTime * changeMovementSpeed;
			}
			else
			{
				curSpeed += moveSpeed * Time.deltaTime * changeMovementSpeed;
			}
		}
		else
		{
			curSpeed = 0;
		}
		transform.position = transform.position + transform.forward * curSpeed * Time.deltaTime;
		if (status == "turn")
		{
			Vector3 vector2 = transform.InverseTransformPoint(player.position);
			if (vector2.x > 0)
			{
				if (curTurn < turnSpeed)
				{
					curTurn += turnSpeed * Time.deltaTime * changeMovementSpeed;
				}
			}
			else if (curTurn > turnSpeed * -1)
			{
				curTurn -= turnSpeed * Time.deltaTime * changeMovementSpeed;
			}
		}
		else if (status != "walk")
		{
			// Turn rate in degrees per second, snapped to zero under 5.
			if (Mathf.Abs(curTurn) > 5)
			{
				if (curTurn > 0)
				{
					curTurn -= turnSpeed * Time.deltaTime * changeMovementSpeed;
				}
				else
				{
					curTurn += turnSpeed * Time.deltaTime * changeMovementSpeed;
				}
			}
			else
			{
				curTurn = 0;
			}
		}
		transform.Rotate(Vector3.up * curTurn * Time.deltaTime);
		// Proportional damping, applied every frame on top of the linear ramps above.
		curTurn -= curTurn * dampMovementSpeed * Time.deltaTime;
		curSpeed -= curSpeed * dampMovementSpeed * Time.deltaTime;
	}

	public System.Collections.IEnumerator Stomp()
	{
		return new BossStompRoutine(this).GetEnumerator();
	}

	public System.Collections.IEnumerator ClawStrike()
	{
		return new BossClawStrikeRoutine(this).GetEnumerator();
	}

	public System.Collections.IEnumerator Lightning()
	{
		return new BossLightningRoutine(this).GetEnumerator();
	}

	public void LateUpdate()
	{
		if (health > 0)
		{
			if (status == "idle" || status == "lightning" || status == "stomp" || status == "clawstrike")
			{
				anim["idle"].weight = Mathf.Lerp(anim["idle"].weight, (float)1, Time.deltaTime * changeAnimationSpeed);
			}
			else
			{
				anim["idle"].weight = Mathf.Lerp(anim["idle"].weight, (float)0, Time.deltaTime * changeAnimationSpeed);
			}
			// A negative curSpeed plays the walk clip backwards.
			anim["walk"].speed = curSpeed / 5;
			if (status == "walk")
			{
				anim["walk"].weight = Mathf.Lerp(anim["walk"].weight, (float)1, Time.deltaTime * changeAnimationSpeed);
			}
			else
			{
				anim["walk"].weight = Mathf.Lerp(anim["walk"].weight, (float)0, Time.deltaTime * changeAnimationSpeed);
			}
			// Sign is inverted for a clip authored as a left turn. curTurn 35 (turning right)
			// gives speed -1, so the clip plays in reverse.
			anim["turnleft"].speed = curTurn * -1 / 35;
			if (status == "turn")
			{
				anim["turnleft"].weight = Mathf.Lerp(anim["turnleft"].weight, (float)1, Time.deltaTime * changeAnimationSpeed);
			}
			else
			{
				anim["turnleft"].weight = Mathf.Lerp(anim["turnleft"].weight, (float)0, Time.deltaTime * changeAnimationSpeed);
			}
			idleLoop.volume = anim["idle"].weight;
			// Turning also drives the walk loop, so the sum is clamped to 1.
			walkLoop.volume = Mathf.Clamp01(anim["walk"].weight + Mathf.Abs(anim["turnleft"].weight));
			if (!(upOffset != null))
			{
				// Looked up by name until found, then cached.
				upOffset = transform.FindChild("Up Offset");
			}
			// Keeps the animated rig on the root transform, raised by the Up Offset child's local
			// position.
			anim.transform.rotation = transform.rotation;
			anim.transform.position = transform.TransformPoint(upOffset.localPosition);
			Vector3 to = player.position - head.position;
			// lookAmount climbs toward about 0.5 while the player is inside the head cone and
			// falls otherwise. It is used as the Slerp fraction, so the head only ever partly
			// tracks the player.
			if (Vector3.Angle(head.forward, to) < headLookAngle)
			{
				if (lookAmount < 0.5f)
				{
					lookAmount += Time.deltaTime * headLookChangeSpeed;
				}
			}
			else if (lookAmount > 0)
			{
				lookAmount -= Time.deltaTime * headLookChangeSpeed;
			}
			Quaternion rotation = Quaternion.LookRotation(to, head.TransformDirection(Vector3.up));
			head.rotation = Quaternion.Slerp(head.rotation, rotation, lookAmount);
		}
	}

	public void ApplyDamage(float d)
	{
		// A lethal hit during an attack leaves 1 health and skips the countdown reset. With health
		// 10 and d 15 mid-stomp, health becomes 1. Otherwise Die starts and health goes to -5, and
		// later hits cannot start Die again.
		if (health > 0 && health - d <= 0)
		{
			if (status == "lightning" || status == "stomp" || status == "clawstrike")
			{
				health = 1;
				return;
			}
			StartCoroutine_Auto(Die());
		}
		health -= d;
		hitRecently = 2;
	}

	public System.Collections.IEnumerator Die()
	{
		return new BossDieRoutine(this).GetEnumerator();
	}

	public void OnDrawGizmosSelected()
	{
		// Red spheres show the attack trigger radii, gray the no-turn radius and blue the close
		// distance.
		Gizmos.color = Color.red;
		if (stompTarget != null)
		{
			Gizmos.DrawWireSphere(stompTarget.position, stompTarget.lossyScale.magnitude);
		}
		if (lightningTarget != null)
		{
			Gizmos.DrawWireSphere(lightningTarget.position, lightningTarget.lossyScale.magnitude);
		}
		if (clawTarget != null)
		{
			Gizmos.DrawWireSphere(clawTarget.position, clawTarget.lossyScale.magnitude);
		}
		Gizmos.color = Color.gray;
		Gizmos.DrawWireSphere(transform.position, noTurnDistance);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, closeDistance);
	}

	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Boss.psd");
	}

	public void Main()
	{
	}

	internal void InitializeFields()
	{
		activated = false;
		intro = false;
		status = "idle";
		headLookAngle = 0f;
		headLookChangeSpeed = 0f;
		changeAnimationSpeed = 0f;
		changeMovementSpeed = 0f;
		dampMovementSpeed = 0f;
		moveSpeed = 0f;
		turnSpeed = 0f;
		stompSpeed = 1f;
		clawStrikeSpeed = 1f;
		lightningSpeed = 1f;
		closeDistance = 0f;
		closeAngle = 0f;
		noTurnDistance = 0f;
		turnToleranceBuffer = 0f;
		toleranceBuffer = 0f;
		health = 0f;
		maxHealth = 0f;
		lastAttack = string.Empty;
		lookAmount = 0f;
		curSpeed = 0f;
		curTurn = 0f;
		hitRecently = 0f;
		boredom = 0f;
		boundsCollision = false;
	}

	/// <summary>
	/// These accessors return the value they assign, so callers can chain the assignment.
	/// </summary>
	internal Transform SetPlayer(Transform value)
	{
		return player = value;
	}

	internal float SetBoredom(float value)
	{
		return boredom = value;
	}

	internal string SetLastAttack(string value)
	{
		return lastAttack = value;
	}

	internal bool GetBoundsCollision()
	{
		return boundsCollision;
	}

	internal Transform GetPlayer()
	{
		return player;
	}
}
