/*
 * Steers one enemy character. Each frame Update reduces its timers, measures its speed and writes
 * smoothed move, turn, crouch and jump values into its FPSWalker. It also points the head at the
 * player or at where the player was last seen. Start launches six coroutines, built by separate
 * routine classes, that share state with Update through these fields. Private fields are reached
 * through the internal Get/Set methods at the end. Status strings such as "patrol", "attacking",
 * "hiding" and "hid" change how turning, aiming, reloading and damage behave. Main has to cache
 * the FPSWalker and EnemyAnimation components before Update can run.
 */
using System;
using System.Collections;
using CompilerGenerated;

[Serializable]
public partial class EnemyAI : global::UnityEngine.MonoBehaviour
{
	public bool bridgeMode;
	
	public global::UnityEngine.Transform headTransform;
	
	public Gun[] guns;
	
	public global::UnityEngine.Vector3 grenadeHoldOffset;
	
	public global::UnityEngine.Transform grenadeHand;
	
	public global::UnityEngine.GameObject grenadeProjectile;
	
	public float aimGrenadeUp;
	
	public float grenadeDown;
	
	public int grenadeCount;
	
	public float whackAttackRange;
	
	public float whackRange;
	
	public float whackSpeed;
	
	public global::UnityEngine.Vector3 whackPoint;
	
	public float whackRadius;
	
	public float whackDamage;
	
	public Clip clip;
	
	public float sightAngle;
	
	public float sightRange;
	
	public float sightQuality;
	
	public float loseSightSpeed;
	
	public float closeESP;
	
	public float hearDistance;
	
	public float maxHearDistance;
	
	public global::UnityEngine.AudioClip attackSound;
	
	public global::UnityEngine.AudioClip hideSound;
	
	public global::UnityEngine.AudioClip seePlayerSound;
	
	public float minAttackRange;
	
	public float maxAttackRange;
	
	public float accuracy;
	
	public float aimUpForDistance;
	
	public float aimSharpness;
	
	public float reloadSpeed;
	
	public float dodgeAmount;
	
	public float inputSmoothing;
	
	public float inputDamping;
	
	public float reactionTime;
	
	public float impatience;
	
	public float hideProbability;
	
	public float minHideTime;
	
	public float attackProbability;
	
	public float reactWhenDamage;
	
	public float tookDamage;
	
	/// <summary>
	/// Seconds left in the after-damage window; ApplyDamage sets it to 3.5 and Update counts it
	/// down to about zero.
	/// </summary>
	float damagedRecently;
	
	public float avoidRayAtLevel;
	
	public float avoidDistance;
	
	public float turningSpeed;
	
	public float randomValueTime;
	
	public float neverPatrolFarther;
	
	public float awareWithin;
	
	public Obstacle[] obstacles;
	
	/// <summary>
	/// Kept as a UnityScript Array and reset to an empty one in ResetDefaults.
	/// </summary>
	public global::UnityScript.Lang.Array nearObstacles;
	
	public global::UnityEngine.Vector3 nearestHidingPlace;
	
	/// <summary>
	/// Drives branching throughout. Update compares it with "hid", "hiding" and "attacking", and
	/// MaybeReload with "hiding" and "attacking"; Patrol sets "patrol".
	/// </summary>
	public string status;
	
	global::UnityEngine.Vector3 origin;
	
	Waypoint currentPatrolPoint;
	
	Waypoint nextPatrolPoint;
	
	int curGun;
	
	float attackBoredom;
	
	global::UnityEngine.GameObject player;
	
	public bool playerInSightTrueFalse;
	
	public float playerInSight;
	
	public bool awareOfPlayer;
	
	global::UnityEngine.Vector3 playerWasLastSeen;
	
	global::UnityEngine.Vector3 moveTarget;
	
	global::UnityEngine.Vector3 aimDirection;
	
	public global::UnityEngine.Vector3 lookDirection;
	
	/// <summary>
	/// Seconds spent in the "hid" status. Update resets it to zero as soon as the status is
	/// anything else.
	/// </summary>
	float hidTime;
	
	/// <summary>
	/// Cooldown in seconds for Shout. Each call to Shout restarts it at 3, and Update counts it
	/// down below zero.
	/// </summary>
	float justVocalized;
	
	public float hidePriority;
	
	public float attackPriority;
	
	public bool aiming;
	
	public bool animHit;
	
	public bool animHitHard;
	
	public bool animThrow;
	
	public bool animWhack;
	
	public bool animReload;
	
	public bool busy;
	
	public bool whack;
	
	float lastWhackTime;
	
	bool beamMode;
	
	bool grenadeMode;
	
	global::UnityEngine.Vector3 grenadeTargetPoint;
	
	/// <summary>
	/// Countdown in seconds, decreased every frame with no floor, so any positive value set from
	/// outside expires on its own. While it is positive, Update may stop turning.
	/// </summary>
	float freeze;
	
	float iAmAboutToBlowMyselfUp;
	
	float panic;
	
	/// <summary>
	/// Position from the previous frame, used with the current position to work out myVelocity.
	/// </summary>
	global::UnityEngine.Vector3 lastFramePos;
	
	global::UnityEngine.Vector3 myVelocity;
	
	FPSWalker fpsWalker;
	
	EnemyAnimation myAnimation;
	
	global::UnityEngine.Vector3 aimOff;
	
	float dodgeX;
	
	float verticalInput;
	
	float horizontalInput;
	
	float turnInput;
	
	/// <summary>
	/// The turn actually applied, in degrees per frame. It eases toward turnInput so rotation
	/// starts and stops gradually.
	/// </summary>
	float usedTurnInput;
	
	bool crouchInput;
	
	bool jumpInput;
	
	/// <summary>
	/// Bitmask of every layer except layer 8.
	/// </summary>
	int layerMask;
	
	/// <summary>
	/// Shared raycast result that GrenadeSafe overwrites on each call.
	/// </summary>
	global::UnityEngine.RaycastHit hit;
	
	public EnemyAI()
	{
		// All field defaults are assigned in ResetDefaults, not in initializers.
		this.ResetDefaults();
	}
	
	public void Start()
	{
		// Accuracy is rescaled by Difficulty once, at start-up, so later changes to difficulty
		// don't affect this enemy.
		accuracy = Difficulty.Increase(accuracy);
		this.Patrol();
		object[] objects = global::UnityEngine.Object.FindObjectsOfType(typeof(Obstacle));
		// Copies every Obstacle in the scene into a typed array. The scene is scanned only once,
		// so obstacles created later are not included.
		obstacles = new Obstacle[objects.Length];
		int i = 0;
		for (; i < objects.Length; i++)
		{
			obstacles[global::Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(obstacles, i)] = (Obstacle)global::Boo.Lang.Runtime.RuntimeServices.Coerce(objects[i], typeof(Obstacle));
		}
		for (int g = 0; g < guns.Length; g++)
		{
			// A reloadSpeed of 2 halves each gun's reload animation time, for example 3 s becomes
			// 1.5 s. Turning off auto-reload leaves reload timing to MaybeReload.
			guns[g].reloadAnimationLength = guns[g].reloadAnimationLength / reloadSpeed;
			guns[g].autoReload = false;
			guns[g].allowReloadsWithFullAmmo = false;
		}
		// Only the gun at curGun, index 0 by default, starts selected.
		guns[global::Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(guns, curGun)].selected = true;
		this.StartCoroutine(this.Aware());
		this.StartCoroutine(this.Look());
		this.StartCoroutine(this.React());
		this.StartCoroutine(this.Think());
		this.StartCoroutine(this.Drive());
		this.StartCoroutine(this.RandomLoop());
	}
	
	public void Patrol()
	{
		// The current position becomes origin, the anchor point for patrolling. The first patrol
		// leg runs from the nearest waypoint to the connected one that best matches the facing
		// direction.
		origin = this.transform.position;
		currentPatrolPoint = Waypoint.FindClosest(this.transform.position);
		nextPatrolPoint = currentPatrolPoint.NextConnected(this.transform.TransformDirection(global::UnityEngine.Vector3.forward));
		status = "patrol";
	}
	
	public IEnumerator Aware()
	{
		return new EnemyAIAwareRoutine(this).GetEnumerator();
	}
	
	public IEnumerator Look()
	{
		return new EnemyAILookRoutine(this).GetEnumerator();
	}
	
	public IEnumerator React()
	{
		return new EnemyAIReactRoutine(this).GetEnumerator();
	}
	
	public IEnumerator Think()
	{
		return new EnemyAIThinkRoutine(this).GetEnumerator();
	}
	
	/// <summary>
	/// Sends the message and this enemy's position to every other EnemyAI by calling its Hear
	/// method by name. It is skipped while justVocalized is still positive, but every call, even a
	/// skipped one, restarts the 3 s cooldown.
	/// </summary>
	public void Shout(string message)
	{
		if (!(justVocalized > 0))
		{
			object enemies = global::UnityEngine.Object.FindObjectsOfType(typeof(EnemyAI));
			object i;
			global::System.Collections.IEnumerator enemyIterator = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(enemies);
			for (; enemyIterator.MoveNext() ;)
			{
				i = enemyIterator.Current;
				if (!global::Boo.Lang.Runtime.RuntimeServices.EqualityOperator(i, this))
				{
					global::UnityScript.Lang.UnityRuntimeServices.Invoke(i, "Hear", new object[] { message, this.transform.position }, typeof(global::UnityEngine.MonoBehaviour));
					global::UnityScript.Lang.UnityRuntimeServices.Update(enemyIterator, i);
				}
			}
		}
		justVocalized = 3;
	}
	
	public IEnumerator Hear(string message, global::UnityEngine.Vector3 pos)
	{
		return new EnemyAIMessageRoutine(message, pos, this).GetEnumerator();
	}
	
	public IEnumerator Drive()
	{
		return new EnemyAIDriveRoutine(this).GetEnumerator();
	}
	
	public IEnumerator RandomLoop()
	{
		return new EnemyAIRandomLoopRoutine(this).GetEnumerator();
	}
	
	public void Update()
	{
		// Skips the frame while the game is paused. The velocity calculation below also divides by
		// deltaTime.
		if (global::UnityEngine.Time.timeScale == 0 || global::UnityEngine.Time.deltaTime == 0)
		{
			return;
		}
		if (status == "hid")
		{
			hidTime += global::UnityEngine.Time.deltaTime;
		}
		else
		{
			hidTime = 0;
		}
		if (panic > 0)
		{
			panic -= global::UnityEngine.Time.deltaTime;
		}
		iAmAboutToBlowMyselfUp -= global::UnityEngine.Time.deltaTime;
		justVocalized -= global::UnityEngine.Time.deltaTime;
		freeze -= global::UnityEngine.Time.deltaTime;
		if (damagedRecently > 0)
		{
			damagedRecently -= global::UnityEngine.Time.deltaTime;
		}
		// Speed is smoothed with a lerp factor of deltaTime*2, about 0.033 at 60 fps, so sudden
		// jumps in position fade in over roughly half a second.
		global::UnityEngine.Vector3 velocity = (this.transform.position - lastFramePos) / global::UnityEngine.Time.deltaTime;
		myVelocity = global::UnityEngine.Vector3.Lerp(myVelocity, velocity, global::UnityEngine.Time.deltaTime * 2);
		lastFramePos = this.transform.position;
		// When the aim target is behind (z < 0), the enemy turns at full rate toward the side
		// given by x. Otherwise the rate is proportional to x. With turningSpeed 1 and deltaTime
		// 0.02, the full rate is 7.2° this frame and x = 0.5 gives 3.6°.
		if (aimDirection.z < 0)
		{
			if (aimDirection.x < 0)
			{
				turnInput = turningSpeed * -1 * 360 * global::UnityEngine.Time.deltaTime;
			}
			else
			{
				turnInput = turningSpeed * 360 * global::UnityEngine.Time.deltaTime;
			}
		}
		else
		{
			turnInput = aimDirection.x * turningSpeed * 360 * global::UnityEngine.Time.deltaTime;
		}
		// Stops turning when the player is already within 37° of horizontal forward, either while
		// frozen outside beam and grenade modes, or while firing with animation speed below 1.
		// This reads player, so a player must be set.
		if ((freeze > 0 && !beamMode && !grenadeMode) || (guns[global::Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(guns, curGun)].triggerIsDown && myAnimation.speed < 1))
		{
			global::UnityEngine.Vector3 facing = player.transform.position - this.transform.position;
			facing.y = 0;
			if (global::UnityEngine.Vector3.Angle(facing, this.transform.forward) < 37)
			{
				turnInput = 0;
			}
		}
		// Mathf.Lerp clamps its factor to 1, so an inputSmoothing of 0 (the default) makes the
		// inputs take effect at once.
		fpsWalker.verticalInput = global::UnityEngine.Mathf.Lerp(fpsWalker.verticalInput, verticalInput, global::UnityEngine.Time.deltaTime / inputSmoothing);
		fpsWalker.horizontalInput = global::UnityEngine.Mathf.Lerp(fpsWalker.horizontalInput, horizontalInput, global::UnityEngine.Time.deltaTime / inputSmoothing);
		// Outside "hiding", turning is smoothed and then damped. While hiding, it follows
		// turnInput five times faster and is not damped.
		if (status != "hiding")
		{
			usedTurnInput = global::UnityEngine.Mathf.Lerp(usedTurnInput, turnInput, global::UnityEngine.Time.deltaTime / inputSmoothing);
			usedTurnInput -= usedTurnInput * inputDamping * global::UnityEngine.Time.deltaTime;
		}
		else
		{
			usedTurnInput = global::UnityEngine.Mathf.Lerp(usedTurnInput, turnInput, global::UnityEngine.Time.deltaTime / (inputSmoothing / 5));
		}
		fpsWalker.crouchInput = crouchInput;
		fpsWalker.jumpInput = jumpInput;
		float y = this.transform.localEulerAngles.y + usedTurnInput;
		global::UnityEngine.Vector3 angles = this.transform.localEulerAngles;
		angles.y = y;
		this.transform.localEulerAngles = angles;
		// Keeps the yaw between 0 and 360 after the turn is added.
		if (this.transform.localEulerAngles.y > 360)
		{
			float y_1 = this.transform.localEulerAngles.y - 360;
			global::UnityEngine.Vector3 anglesAbove = this.transform.localEulerAngles;
			anglesAbove.y = y_1;
			this.transform.localEulerAngles = anglesAbove;
		}
		if (this.transform.localEulerAngles.y < 0)
		{
			float y_2 = this.transform.localEulerAngles.y + 360;
			global::UnityEngine.Vector3 anglesBelow = this.transform.localEulerAngles;
			anglesBelow.y = y_2;
			this.transform.localEulerAngles = anglesBelow;
		}
		if (status == "attacking")
		{
			if (awareOfPlayer)
			{
				// The player's position lowered by one unit, used as the aim point when the player
				// is crouching.
				global::UnityEngine.Vector3 aimTarget = new global::UnityEngine.Vector3(player.transform.position.x, player.transform.position.y - 1, player.transform.position.z);
				FPSWalker playerWalker = (FPSWalker)player.GetComponent(typeof(FPSWalker));
				if (playerWalker.crouchInput)
				{
					this.AimAt(aimTarget, global::UnityEngine.Time.deltaTime);
				}
				else
				{
					this.AimAt(player.transform.position, global::UnityEngine.Time.deltaTime);
				}
			}
			else
			{
				// A zero vector counts as "never seen", so with no sighting the head just matches
				// the body.
				if (playerWasLastSeen != global::UnityEngine.Vector3.zero)
				{
					this.AimAt(playerWasLastSeen, global::UnityEngine.Time.deltaTime);
				}
				else
				{
					headTransform.rotation = this.transform.rotation;
				}
			}
		}
		else
		{
			headTransform.rotation = this.transform.rotation;
		}
	}
	
	/// <summary>
	/// Raises the aim point by 1% of the distance per unit of aimUpForDistance, plus 0.2, and adds
	/// aimOff scaled by distance/20. At 20 units with aimUpForDistance 5 the point rises 1.2 and
	/// aimOff is added in full. The result rotates the head and is stored in lookDirection.
	/// </summary>
	public void AimAt(global::UnityEngine.Vector3 t, float dt)
	{
		float dist = global::UnityEngine.Vector3.Distance(this.transform.position, t);
		float up = dist * aimUpForDistance / 100;
		t.y = t.y + (up + 0.2F);
		t += aimOff * (dist / 20);
		headTransform.rotation = global::UnityEngine.Quaternion.LookRotation(t - this.transform.position);
		lookDirection = headTransform.TransformDirection(global::UnityEngine.Vector3.forward);
	}
	
	public IEnumerator Whack()
	{
		return new EnemyAIWhackRoutine(this).GetEnumerator();
	}
	
	public IEnumerator ThrowGrenade()
	{
		return new EnemyAIThrowGrenadeRoutine(this).GetEnumerator();
	}
	
	/// <summary>
	/// Returns true when the throw direction hits nothing, or when a bounce would carry the grenade
	/// more than 10 units from this enemy.
	/// </summary>
	public bool GrenadeSafe()
	{
		// The throw direction runs from the hand to grenadeTargetPoint, lowered by grenadeDown,
		// then raised by its length × aimGrenadeUp × 0.1. A length of 10 with aimGrenadeUp 2 adds
		// 2.
		global::UnityEngine.Vector3 deflectPoint = grenadeTargetPoint - grenadeHand.transform.position;
		deflectPoint.y = deflectPoint.y - grenadeDown;
		deflectPoint.y = deflectPoint.y + deflectPoint.magnitude * aimGrenadeUp * 0.1F;
		bool colStatus = false;
		float colDistance = 0;
		if (global::UnityEngine.Physics.Raycast(grenadeHand.position, deflectPoint, out hit))
		{
			colStatus = true;
			// Reflects the throw off the surface it hits and travels back out along the reflection
			// by the same distance as the hit. That end point estimates where a bounced grenade
			// would land.
			global::UnityEngine.Vector3 reflectionDirection = global::UnityEngine.Vector3.Reflect(deflectPoint, hit.normal).normalized;
			global::UnityEngine.Vector3 endCastpoint = hit.point + reflectionDirection * hit.distance;
			colDistance = global::UnityEngine.Vector3.Distance(this.transform.position, endCastpoint);
		}
		if (!colStatus || colDistance > 10)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public IEnumerator BeamWeapon()
	{
		return new EnemyAIBeamWeaponRoutine(this).GetEnumerator();
	}
	
	public void MaybeReload()
	{
		// If any gun is reloading, or any gun's gunIsHot is false, nothing is reloaded this call.
		for (int i = 0; i < guns.Length; i++)
		{
			if (guns[i].reloading || !guns[i].gunIsHot)
			{
				return;
			}
		}
		// Never reloads when curGun is 1, while busy, or while hiding.
		if (curGun == 1 || busy || status == "hiding")
		{
			return;
		}
		if (status == "attacking")
		{
			if (awareOfPlayer)
			{
				// In combat with the player in view, it reloads only an empty clip. If the player
				// is out of view, it reloads once the clip is below a third, for example under 10
				// of 30.
				if (!(clip.shotsInClip > 0))
				{
					this.StartCoroutine(this.Reload());
				}
			}
			else
			{
				if (clip.shotsInClip < clip.clipSize / 3)
				{
					this.StartCoroutine(this.Reload());
				}
			}
		}
		else
		{
			// Outside combat it tops up below two thirds, for example under 20 of 30.
			if (clip.shotsInClip < clip.clipSize / 1.5F)
			{
				this.StartCoroutine(this.Reload());
			}
		}
	}
	
	public IEnumerator Busy(float t)
	{
		return new EnemyAIDelayRoutine(t, this).GetEnumerator();
	}
	
	public IEnumerator Reload()
	{
		return new EnemyAIReloadRoutine(this).GetEnumerator();
	}
	
	public void ApplyDamage(float d)
	{
		// Damage taken in the "hid" status counts ten times, so 5 becomes 50.
		if (status == "hid")
		{
			d *= 10;
		}
		// Damage adds up in tookDamage, and each hit restarts the 3.5 s damagedRecently window.
		tookDamage += d;
		damagedRecently = 3.5F;
	}
	
	public void OnDrawGizmos()
	{
		// Editor-only view: an icon one unit above the enemy, and a red wire sphere for the whack
		// area, with whackPoint placed in local space.
		global::UnityEngine.Gizmos.DrawIcon(new global::UnityEngine.Vector3(this.transform.position.x, this.transform.position.y + 1, this.transform.position.z), "Enemy.psd");
		global::UnityEngine.Gizmos.color = global::UnityEngine.Color.red;
		global::UnityEngine.Gizmos.DrawWireSphere(this.transform.TransformPoint(whackPoint), whackRadius);
	}
	
	public void Main()
	{
		// Caches the components that Update writes inputs into and reads animation speed from.
		fpsWalker = (FPSWalker)gameObject.GetComponent(typeof(FPSWalker));
		myAnimation = (EnemyAnimation)GetComponent(typeof(EnemyAnimation));
	}
	
	internal void ResetDefaults()
	{
		bridgeMode = false;
		aimGrenadeUp = 0;
		grenadeDown = 0;
		grenadeCount = 3;
		whackAttackRange = 10;
		whackRange = 10;
		whackSpeed = 1.5F;
		sightAngle = 0;
		sightRange = 0;
		sightQuality = 0;
		loseSightSpeed = 0;
		closeESP = 0;
		hearDistance = 0;
		maxHearDistance = 0;
		minAttackRange = 0;
		maxAttackRange = 0;
		accuracy = 0;
		aimUpForDistance = 0;
		aimSharpness = 0;
		reloadSpeed = 1F;
		dodgeAmount = 0;
		inputSmoothing = 0;
		inputDamping = 0;
		reactionTime = 0.1F;
		impatience = 0;
		hideProbability = 0;
		minHideTime = 0;
		attackProbability = 0;
		reactWhenDamage = 0;
		tookDamage = 0;
		damagedRecently = 0;
		// The obstacle-avoidance ray height defaults to half a unit below the origin.
		avoidRayAtLevel = 0.5f * -1;
		avoidDistance = 1.2f;
		turningSpeed = 0;
		randomValueTime = 0;
		neverPatrolFarther = 0;
		awareWithin = 0;
		nearObstacles = new global::UnityScript.Lang.Array();
		status = string.Empty;
		curGun = 0;
		attackBoredom = 0;
		playerInSightTrueFalse = false;
		playerInSight = 0;
		awareOfPlayer = false;
		hidTime = 0;
		justVocalized = 0;
		hidePriority = 0;
		attackPriority = 0;
		aiming = false;
		animHit = false;
		animHitHard = false;
		animThrow = false;
		animWhack = false;
		animReload = false;
		busy = false;
		whack = false;
		lastWhackTime = 0;
		beamMode = false;
		grenadeMode = false;
		freeze = 0;
		iAmAboutToBlowMyselfUp = 0;
		panic = 0;
		dodgeX = 0;
		verticalInput = 0;
		horizontalInput = 0;
		turnInput = 0;
		usedTurnInput = 0;
		crouchInput = false;
		jumpInput = false;
		layerMask = ~(1 << 8);
	}
	
	/// <summary>
	/// Internal accessors that give the routine classes read and write access to private state.
	/// Each setter returns the value it assigned.
	/// </summary>
	internal global::UnityEngine.GameObject SetPlayer(global::UnityEngine.GameObject value)
	{
		return player = value;
	}
	
	internal global::UnityEngine.GameObject GetPlayer()
	{
		return player;
	}
	
	internal global::UnityEngine.Vector3 GetPlayerWasLastSeen()
	{
		return playerWasLastSeen;
	}
	
	internal float SetFreeze(float value)
	{
		return freeze = value;
	}
	
	internal global::UnityEngine.Vector3 SetPlayerWasLastSeen(global::UnityEngine.Vector3 value)
	{
		return playerWasLastSeen = value;
	}
	
	internal global::UnityEngine.Vector3 GetOrigin()
	{
		return origin;
	}
	
	internal Waypoint GetCurrentPatrolPoint()
	{
		return currentPatrolPoint;
	}
	
	internal Waypoint SetNextPatrolPoint(Waypoint value)
	{
		return nextPatrolPoint = value;
	}
	
	internal Waypoint GetNextPatrolPoint()
	{
		return nextPatrolPoint;
	}
	
	internal Waypoint SetCurrentPatrolPoint(Waypoint value)
	{
		return currentPatrolPoint = value;
	}
	
	internal global::UnityEngine.Vector3 SetMoveTarget(global::UnityEngine.Vector3 value)
	{
		return moveTarget = value;
	}
	
	internal float GetHidTime()
	{
		return hidTime;
	}
	
	internal int GetCurGun()
	{
		return curGun;
	}
	
	internal float GetFreeze()
	{
		return freeze;
	}
	
	internal float GetAttackBoredom()
	{
		return attackBoredom;
	}
	
	internal float SetAttackBoredom(float value)
	{
		return attackBoredom = value;
	}
	
	internal float GetLastWhackTime()
	{
		return lastWhackTime;
	}
	
	internal float SetLastWhackTime(float value)
	{
		return lastWhackTime = value;
	}
	
	internal int SetCurGun(int value)
	{
		return curGun = value;
	}
	
	internal float SetJustVocalized(float value)
	{
		return justVocalized = value;
	}
	
	internal bool SetCrouchInput(bool value)
	{
		return crouchInput = value;
	}
	
	internal float SetVerticalInput(float value)
	{
		return verticalInput = value;
	}
	
	internal float SetHorizontalInput(float value)
	{
		return horizontalInput = value;
	}
	
	internal global::UnityEngine.Vector3 SetAimDirection(global::UnityEngine.Vector3 value)
	{
		return aimDirection = value;
	}
	
	internal float GetDodgeX()
	{
		return dodgeX;
	}
	
	internal float SetDodgeX(float value)
	{
		return dodgeX = value;
	}
	
	internal EnemyAnimation GetMyAnimation()
	{
		return myAnimation;
	}
	
	internal bool GetBeamMode()
	{
		return beamMode;
	}
	
	internal float GetDamagedRecently()
	{
		return damagedRecently;
	}
	
	/// <summary>
	/// Like freeze, this value is reduced every frame in Update with no floor.
	/// </summary>
	internal float SetIAmAboutToBlowMyselfUp(float value)
	{
		return iAmAboutToBlowMyselfUp = value;
	}
	
	internal float GetIAmAboutToBlowMyselfUp()
	{
		return iAmAboutToBlowMyselfUp;
	}
	
	internal float GetPanic()
	{
		return panic;
	}
	
	internal float SetPanic(float value)
	{
		return panic = value;
	}
	
	internal global::UnityEngine.Vector3 GetAimDirection()
	{
		return aimDirection;
	}
	
	internal bool GetGrenadeMode()
	{
		return grenadeMode;
	}
	
	internal global::UnityEngine.Vector3 SetGrenadeTargetPoint(global::UnityEngine.Vector3 value)
	{
		return grenadeTargetPoint = value;
	}
	
	internal float GetHorizontalInput()
	{
		return horizontalInput;
	}
	
	internal float GetVerticalInput()
	{
		return verticalInput;
	}
	
	internal global::UnityEngine.Vector3 GetMoveTarget()
	{
		return moveTarget;
	}
	
	internal global::UnityEngine.Vector3 GetMyVelocity()
	{
		return myVelocity;
	}
	
	internal global::UnityEngine.Vector3 SetAimOff(global::UnityEngine.Vector3 value)
	{
		return aimOff = value;
	}
	
	internal bool SetGrenadeMode(bool value)
	{
		return grenadeMode = value;
	}
	
	internal global::UnityEngine.Vector3 GetGrenadeTargetPoint()
	{
		return grenadeTargetPoint;
	}
	
	/// <summary>
	/// Beam and grenade modes change the freeze turning rule in Update.
	/// </summary>
	internal bool SetBeamMode(bool value)
	{
		return beamMode = value;
	}

}
