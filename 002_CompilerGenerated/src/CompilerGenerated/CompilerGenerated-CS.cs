/*
 * Coroutine steps for an EnemyAI agent. Each class keeps its progress in the inherited _state and
 * _current fields. Each MoveNext call runs one step and yields a WaitForSeconds, so a Unity
 * coroutine resumes it after that delay. HideAndAttackState, PatrolMovement and AimJitter repeat
 * with no end, while SoundAlert, WhackAttack, ThrowGrenade, SwitchGun and BusyTimer run a fixed
 * sequence and then stop. All of them share state only through the enemy's fields.
 * HideAndAttackState and SoundAlert change the status string and the hide and attack priorities,
 * and PatrolMovement turns that status into movement, aim and trigger inputs. The busy flag keeps
 * the timed actions from overlapping.
 */
using System;
using System.Collections;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

namespace CompilerGenerated
{
    /// <summary>
    /// Re-decides every 0.3 seconds whether the enemy hides, attacks or patrols. It weighs
    /// enemy.hidePriority against enemy.attackPriority and writes the result to enemy.status, which
    /// PatrolMovement reads to steer. The two distance fields are scratch values for a single step.
    /// </summary>
    [System.Serializable]
    internal class HideAndAttackState : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal float distanceToHidingPlace;
        internal float distanceToPlayer;
        internal EnemyAI enemy;

        public HideAndAttackState(EnemyAI enemy) : base()
        {
            this.enemy = enemy;
        }

        /// <summary>
        /// The first call skips the decision and only queues the 0.3-second wait. Every later call,
        /// with _state at 1, runs the decision and queues the same wait again. Nothing in this
        /// method sets _state to 2, so the loop continues for as long as the coroutine runs.
        /// </summary>
        public override bool MoveNext()
        {
            if (this._state == 2)
            {
                return false;
            }
            if (this._state == 1)
            {
                // Hiding is considered only when the enemy is not already hiding or hid, has a
                // hiding place (a zero vector means none), and still has hide priority left.
                if ((this.enemy.status != "hiding") && (this.enemy.status != "hid") && (this.enemy.nearestHidingPlace != Vector3.zero) && (this.enemy.hidePriority > 0))
                {
                    this.distanceToHidingPlace = Vector3.Distance(this.enemy.nearestHidingPlace, this.enemy.transform.position);
                    // Hide priority is scaled down by the distance to the hiding place. Example:
                    // hidePriority 1, awareWithin 20 and a place 5 units away give 1 × (1 − 0.25)
                    // = 0.75, which beats an attackPriority of 0.5. A place farther than
                    // awareWithin makes the factor negative, so it can't beat a non-negative
                    // attack priority.
                    if ((this.enemy.hidePriority * (1 - (this.distanceToHidingPlace / this.enemy.awareWithin))) > this.enemy.attackPriority)
                    {
                        // The boost adds hideProbability ±25% and happens only while the priority
                        // is below hideProbability. This keeps repeated hide choices from growing
                        // the priority without bound.
                        if (this.enemy.hidePriority < this.enemy.hideProbability)
                        {
                            this.enemy.hidePriority += this.enemy.hideProbability + UnityEngine.Random.Range(this.enemy.hideProbability * -1f * 0.25f, this.enemy.hideProbability * 0.25f);
                        }
                        this.enemy.Shout("hide");
                        this.enemy.status = "hiding";
                    }
                }
                // This runs in the same step in which status may have just become "hiding".
                if (this.enemy.status == "hiding")
                {
                    // When a hiding enemy sees the player within 7 units, it moves all of its hide
                    // priority over to attack priority, if attack priority is still below
                    // attackProbability. It then zeroes hide priority, so the attack test below
                    // can win right away.
                    if (this.enemy.awareOfPlayer && (Vector3.Distance(this.enemy.transform.position, this.enemy.GetPlayer().transform.position) < 7f))
                    {
                        if (this.enemy.attackPriority < this.enemy.attackProbability)
                        {
                            this.enemy.attackPriority += this.enemy.hidePriority;
                        }
                        this.enemy.hidePriority = 0;
                    }
                    if (this.enemy.nearestHidingPlace != Vector3.zero)
                    {
                        this.enemy.SetMoveTarget(this.enemy.nearestHidingPlace);
                    }
                }
                // Attack needs both awareness of the player and a positive attack priority. Which
                // margin it must beat depends on the current status.
                if (this.enemy.awareOfPlayer && (this.enemy.attackPriority > 0))
                {
                    // When not hiding, attack must simply exceed hide. While moving to cover, it
                    // must exceed hide by 0.3, which damps switching back and forth. Once in cover
                    // ("hid"), a long enough stay there is also enough on its own.
                    if (((this.enemy.status != "hiding") && (this.enemy.attackPriority > this.enemy.hidePriority)) || (((this.enemy.status == "hiding") && (this.enemy.attackPriority > (this.enemy.hidePriority + 0.3f))) || ((this.enemy.status == "hid") && (this.enemy.GetHidTime() > this.enemy.minHideTime))))
                    {
                        this.enemy.status = "attacking";
                        if (this.enemy.attackPriority < this.enemy.attackProbability)
                        {
                            // Here the random part is ±25% scaled by 0.3, so ±7.5% overall. For
                            // example, attackProbability 1 adds between 0.925 and 1.075.
                            this.enemy.attackPriority += this.enemy.attackProbability + (UnityEngine.Random.Range(this.enemy.attackProbability * -1f * 0.25f, this.enemy.attackProbability * 0.25f) * 0.3f);
                        }
                        this.enemy.SetMoveTarget(this.enemy.GetPlayer().transform.position);
                        this.enemy.Shout("attack");
                    }
                }
                // Most of the attacking block runs every step while status stays "attacking". The
                // else branch resets the attack-only values whenever the enemy is in any other
                // state.
                if (this.enemy.status == "attacking")
                {
                    // Fewer than 3 shots left in the clip pushes hide priority up by a full
                    // hideProbability, as long as it is still below that value. This makes the
                    // next hide test more likely to pass.
                    if ((this.enemy.clip.shotsInClip < 3) && (this.enemy.hidePriority < this.enemy.hideProbability))
                    {
                        this.enemy.hidePriority += this.enemy.hideProbability;
                    }
                    // Boredom grows by 0.5 each step only while the first gun is in use and the
                    // enemy is not frozen. At one step per 0.3 seconds it reaches 6 after 12 steps
                    // (about 3.6 s). Above 20, the roll below passes every time.
                    if ((this.enemy.GetCurGun() == 0) && (this.enemy.GetFreeze() <= 0f))
                    {
                        this.enemy.SetAttackBoredom(this.enemy.GetAttackBoredom() + 0.5f);
                    }
                    // A special attack triggers either when boredom beats a random roll in [6,
                    // 20], or on any step where the player is crouching and Difficulty.level is
                    // above 1.
                    if ((UnityEngine.Random.Range(6f, 20f) < this.enemy.GetAttackBoredom()) || (RuntimeServices.ToBool(RuntimeServices.GetProperty(this.enemy.GetPlayer().GetComponent(typeof(FPSWalker)), "crouchInput")) && (Difficulty.level > 1)))
                    {
                        if (this.enemy.playerInSightTrueFalse && !this.enemy.busy)
                        {
                            // A grenade is picked on a coin flip, or whenever the player crouches.
                            // It also needs grenades left, a projectile assigned and the player
                            // more than 8 units away. Otherwise the beam weapon is tried, but only
                            // if a second gun exists.
                            if (((UnityEngine.Random.value > 0.5f) || RuntimeServices.ToBool(RuntimeServices.GetProperty(this.enemy.GetPlayer().GetComponent(typeof(FPSWalker)), "crouchInput"))) && (this.enemy.grenadeCount > 0) && this.enemy.grenadeProjectile && ((this.enemy.GetPlayer().transform.position - this.enemy.transform.position).magnitude > 8f))
                            {
                                this.enemy.StartCoroutine_Auto(this.enemy.ThrowGrenade());
                            }
                            else if (this.enemy.guns.Length > 1)
                            {
                                this.enemy.StartCoroutine_Auto(this.enemy.BeamWeapon());
                            }
                            // Boredom resets only when the enemy could act (player in sight and
                            // not busy). Otherwise it keeps rising and the trigger keeps firing on
                            // later steps.
                            this.enemy.SetAttackBoredom(0f);
                        }
                    }
                    this.distanceToPlayer = Vector3.Distance(this.enemy.GetPlayer().transform.position, this.enemy.transform.position);
                    // The whack flag switches PatrolMovement into range-keeping mode. It is set
                    // once the player is inside whackAttackRange and at least 6 seconds have
                    // passed since the last whack.
                    if ((this.distanceToPlayer < this.enemy.whackAttackRange) && ((this.enemy.GetLastWhackTime() + 6f) < Time.time))
                    {
                        this.enemy.whack = true;
                    }
                    // Inside the shorter whackRange, the melee coroutine starts if the enemy is
                    // not busy. The time is recorded for the 6-second check above, and the flag is
                    // cleared.
                    if ((this.distanceToPlayer < this.enemy.whackRange) && !this.enemy.busy)
                    {
                        this.enemy.whack = false;
                        this.enemy.SetLastWhackTime(Time.time);
                        this.enemy.StartCoroutine_Auto(this.enemy.Whack());
                    }
                }
                else
                {
                    // Leaving the attack state drops back to gun 0 and clears whack and boredom,
                    // so a later attack starts fresh.
                    this.enemy.whack = false;
                    this.enemy.SetCurGun(0);
                    this.enemy.SetAttackBoredom(0f);
                }
                // With no hide or attack priority left, the enemy returns to patrol. The status
                // check keeps Patrol from being called again on every step.
                if ((this.enemy.hidePriority <= 0f) && (this.enemy.attackPriority <= 0f))
                {
                    if (this.enemy.status != "patrol")
                    {
                        this.enemy.Patrol();
                    }
                }
            }
            this._state = 1;
            this._current = new WaitForSeconds(0.3f);
            return true;
        }
    }

    /// <summary>
    /// Delays and filters the enemy's reaction to a heard message (message, soundPosition) by
    /// distance. It then changes the enemy's sight level or priorities according to the message
    /// text.
    /// </summary>
    [System.Serializable]
    internal class SoundAlert : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal float distanceToSound;
        internal string message;
        internal Vector3 soundPosition;
        internal EnemyAI enemy;

        public SoundAlert(string message, Vector3 pos, EnemyAI enemy) : base()
        {
            this.message = message;
            this.soundPosition = pos;
            this.enemy = enemy;
        }

        /// <summary>
        /// It runs once through: hearing test, a 1-second pause, then the reaction, and then it
        /// ends. Whether or not the sound was heard, the method finishes through the shared tail,
        /// which calls SetJustVocalized(3).
        /// </summary>
        public override bool MoveNext()
        {
            if (this._state == 2)
            {
                return false;
            }
            if (this._state == 1)
            {
                // "there he is" raises playerInSight to at most 1, while "boom" can raise it to 2.
                // Each message adds only 1 per alert.
                if ((this.message == "there he is") && (this.enemy.playerInSight < 1))
                {
                    this.enemy.playerInSight++;
                }
                if ((this.message == "boom") && (this.enemy.playerInSight < 2))
                {
                    this.enemy.playerInSight++;
                }
                // Unlike the hide boost in HideAndAttackState, this one has no cap. Each "hide"
                // heard while not already hiding adds hideProbability ±25% again.
                if (((this.message == "hide") && (this.enemy.nearestHidingPlace != Vector3.zero)) && ((this.enemy.status != "hid") && (this.enemy.status != "hiding")))
                {
                    this.enemy.hidePriority += this.enemy.hideProbability + UnityEngine.Random.Range(this.enemy.hideProbability * -1f * 0.25f, this.enemy.hideProbability * 0.25f);
                }
                if (this.message == "attack")
                {
                    if (this.enemy.playerInSight < 1)
                    {
                        this.enemy.playerInSight++;
                    }
                    // Uses the same capped boost as in HideAndAttackState: attackProbability plus
                    // or minus 7.5%.
                    if (this.enemy.attackPriority < this.enemy.attackProbability)
                    {
                        this.enemy.attackPriority += this.enemy.attackProbability + (UnityEngine.Random.Range(this.enemy.attackProbability * -1f * 0.25f, this.enemy.attackProbability * 0.25f) * 0.3f);
                    }
                }
            }
            else
            {
                // Hearing is random. The sound is heard when a roll in [hearDistance,
                // maxHearDistance] is larger than the distance. Example: with 10 and 30 and a
                // sound 20 units away, about half of the rolls succeed. A sound closer than
                // hearDistance is heard every time.
                this.distanceToSound = Vector3.Distance(this.soundPosition, this.enemy.transform.position);
                if (UnityEngine.Random.Range(this.enemy.hearDistance, this.enemy.maxHearDistance) > this.distanceToSound)
                {
                    this._state = 1;
                    this._current = new WaitForSeconds(1);
                    return true;
                }
            }
            // This line is reached after the reaction step and also when the sound was not heard.
            // In both cases the coroutine is left finished, with _state 2.
            this.enemy.SetJustVocalized(3);
            this._state = 2;
            this._current = null;
            return false;
        }
    }

    /// <summary>
    /// Every 0.07 seconds, turns enemy.status into move, aim and trigger inputs, and steers around
    /// obstacles. All inputs are cleared at the start of each step, so only what this step sets
    /// lasts. The many fields hold scratch values for a single step.
    /// </summary>
    [System.Serializable]
    internal class PatrolMovement : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal GameObject shieldObject;
        internal int obstacleSide;
        internal Obstacle nearestObstacle;
        internal float nearestObstacleDistance;
        internal object candidate;
        internal Vector3 localObstaclePosition;
        internal object obstacleScore;
        internal IEnumerator obstacleEnumerator;
        internal Vector3 rayOrigin;
        internal Vector3 rayDirection;
        internal Vector3 toPatrolTarget;
        internal Vector3 toTarget;
        internal Vector3 wanderDirection;
        internal Vector3 mirroredPoint;
        internal Vector3 toBlocker;
        internal Vector3 hidingDirection;
        internal EnemyAI enemy;

        public PatrolMovement(EnemyAI enemy) : base()
        {
            this.enemy = enemy;
        }

        /// <summary>
        /// As in HideAndAttackState, the first call only queues the wait. After that, each call
        /// runs one steering step and queues another 0.07-second wait with no end.
        /// </summary>
        public override bool MoveNext()
        {
            if (this._state == 2)
            {
                return false;
            }
            if (this._state == 1)
            {
                // The object tagged "Shield" is moved to Unity's built-in Ignore Raycast layer (2)
                // for this step. This way the ray and line casts below don't hit it. The layer is
                // set back to 0 at the end of the step.
                this.shieldObject = GameObject.FindWithTag("Shield");
                if (this.shieldObject)
                {
                    this.shieldObject.layer = 2;
                }
                // Inputs start from neutral, so an enemy that is frozen (freeze above 0) stands
                // still with its trigger released. Reload input is cleared only when not busy, so
                // a reload already in progress is left as it is.
                this.enemy.SetCrouchInput(false);
                this.enemy.SetVerticalInput(0f);
                this.enemy.SetHorizontalInput(0f);
                this.enemy.SetAimDirection(Vector3.zero);
                Gun[] guns = this.enemy.guns;
                guns[RuntimeServices.NormalizeArrayIndex(guns, this.enemy.GetCurGun())].triggerIsDown = false;
                if (!(this.enemy.busy))
                {
                    Gun[] reloadGuns = this.enemy.guns;
                    reloadGuns[RuntimeServices.NormalizeArrayIndex(reloadGuns, this.enemy.GetCurGun())].reloadInput = false;
                }
                this.enemy.aiming = false;
                if (this.enemy.GetFreeze() <= 0f)
                {
                    // Finds the obstacle to steer around. Its score is the distance from the enemy
                    // minus the obstacle's size.
                    this.obstacleSide = 0;
                    this.nearestObstacle = null;
                    this.nearestObstacleDistance = 0f;
                    this.obstacleEnumerator = UnityRuntimeServices.GetEnumerator(this.enemy.nearObstacles);
                    while (this.obstacleEnumerator.MoveNext())
                    {
                        this.candidate = this.obstacleEnumerator.Current;
                        if (RuntimeServices.ToBool(this.candidate))
                        {
                            this.localObstaclePosition = this.enemy.transform.InverseTransformPoint((Vector3) RuntimeServices.GetProperty(RuntimeServices.GetProperty(this.candidate, "transform"), "position"));
                            UnityRuntimeServices.Update(this.obstacleEnumerator, this.candidate);
                            this.obstacleScore = RuntimeServices.InvokeBinaryOperator("op_Subtraction", this.localObstaclePosition.magnitude, RuntimeServices.GetProperty(this.candidate, "size"));
                            UnityRuntimeServices.Update(this.obstacleEnumerator, this.candidate);
                            // The first obstacle that is ahead (local z > 0) and overlaps the path
                            // (|x| < size) is taken. Any later obstacle with a lower score
                            // replaces it. Example: one at local (0.5, 0, 3) with size 1 scores
                            // about 2.04 and is taken. Then one at (2, 0, 1) with size 1 scores
                            // about 1.24 and replaces it. Before anything is chosen, only a
                            // negative score (being inside an obstacle) passes the second test.
                            if ((((this.localObstaclePosition.z > 0f) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", Mathf.Abs(this.localObstaclePosition.x), RuntimeServices.GetProperty(this.candidate, "size")))) && (this.nearestObstacleDistance == 0f)) || RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", this.obstacleScore, this.nearestObstacleDistance)))
                            {
                                this.nearestObstacleDistance = RuntimeServices.UnboxSingle(this.obstacleScore);
                                this.nearestObstacle = (Obstacle) RuntimeServices.Coerce(this.candidate, typeof(Obstacle));
                                UnityRuntimeServices.Update(this.obstacleEnumerator, this.candidate);
                            }
                        }
                    }
                    if (this.nearestObstacle)
                    {
                        this.localObstaclePosition = this.enemy.transform.InverseTransformPoint(this.nearestObstacle.transform.position);
                        // The sidestep direction is the opposite sign of the obstacle's local x.
                        // Casting to int truncates the value. Example: x 0.5 and size 1 give −2,
                        // clamped to −1, so step left. x 2 gives −0.5, which truncates to 0, so no
                        // sidestep. A sidestep happens only when |x| × size ≤ 1.
                        this.obstacleSide = (int) Mathf.Clamp((float) ((-1f / this.localObstaclePosition.x) / this.nearestObstacle.size), -1f, 1f);
                    }
                    // A probe ray starts 0.45 units out toward the current dodge side (local right
                    // times dodgeX) and reaches 1.2 units further. If it hits something, dodgeX
                    // flips, so later dodges go the other way.
                    this.rayOrigin = this.enemy.transform.position;
                    this.rayOrigin.y += this.enemy.avoidRayAtLevel;
                    this.rayDirection = this.enemy.transform.TransformDirection(Vector3.right * this.enemy.GetDodgeX()).normalized;
                    if (Physics.Raycast(this.rayOrigin + (this.rayDirection * 0.45f), this.rayDirection, 1.2f))
                    {
                        this.enemy.SetDodgeX(this.enemy.GetDodgeX() * -1f);
                    }
                    // On patrol, the enemy walks at half forward input toward the next patrol
                    // point and sidesteps the chosen obstacle.
                    if (this.enemy.status == "patrol")
                    {
                        this.toPatrolTarget = this.enemy.GetNextPatrolPoint().transform.position - this.enemy.transform.position;
                        this.enemy.SetAimDirection(this.enemy.transform.InverseTransformDirection(this.toPatrolTarget).normalized);
                        this.enemy.SetVerticalInput(0.5f);
                        this.enemy.SetHorizontalInput((float) this.obstacleSide);
                    }
                    if (this.enemy.status == "attacking")
                    {
                        if (this.enemy.awareOfPlayer)
                        {
                            // When the player crouches, the aim point is lowered by 1 unit.
                            this.rayOrigin = this.enemy.GetPlayer().transform.position;
                            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(this.enemy.GetPlayer().GetComponent(typeof(FPSWalker)), "crouchInput")))
                            {
                                this.rayOrigin.y -= 1f;
                            }
                            this.toTarget = this.rayOrigin - this.enemy.transform.position;
                            this.enemy.SetAimDirection(this.enemy.transform.InverseTransformDirection(this.toTarget).normalized);
                            // In whack mode, the enemy closes in beyond maxAttackRange and backs
                            // off inside minAttackRange. Between the two, forward input stays 0
                            // from the reset. Outside whack mode it just advances.
                            if (this.enemy.whack)
                            {
                                if (this.toTarget.magnitude > this.enemy.maxAttackRange)
                                {
                                    this.enemy.SetVerticalInput(1f);
                                }
                                if (this.toTarget.magnitude < this.enemy.minAttackRange)
                                {
                                    this.enemy.SetVerticalInput(-1f);
                                }
                            }
                            else
                            {
                                this.enemy.SetVerticalInput(1f);
                            }
                            this.enemy.SetHorizontalInput((float) this.obstacleSide);
                            this.enemy.aiming = true;
                            // Firing waits until the aim animation is more than 80% raised.
                            if (this.enemy.GetMyAnimation().aimAmount > 0.8f)
                            {
                                // Fires when the player is in sight and the line from the gun to a
                                // point just in front of the main camera is clear. It also fires
                                // whenever the player object has a Rigidbody component, with no
                                // line check.
                                if ((this.enemy.playerInSightTrueFalse && !Physics.Linecast(this.enemy.guns[RuntimeServices.NormalizeArrayIndex(this.enemy.guns, this.enemy.GetCurGun())].transform.position, Camera.main.transform.position - this.enemy.guns[RuntimeServices.NormalizeArrayIndex(this.enemy.guns, this.enemy.GetCurGun())].transform.forward)) || RuntimeServices.ToBool(this.enemy.GetPlayer().GetComponent(typeof(Rigidbody))))
                                {
                                    // While busy, the trigger is pulled only in beam mode.
                                    if (!this.enemy.busy || this.enemy.GetBeamMode())
                                    {
                                        this.enemy.guns[RuntimeServices.NormalizeArrayIndex(this.enemy.guns, this.enemy.GetCurGun())].triggerIsDown = true;
                                    }
                                    // When recently damaged, the enemy strafes by half of dodgeX
                                    // on difficulty 1 and by the full amount above that.
                                    if ((this.enemy.GetDamagedRecently() > 0f) && (Difficulty.level == 1))
                                    {
                                        this.enemy.SetHorizontalInput(this.enemy.GetDodgeX() * 0.5f);
                                    }
                                    if ((this.enemy.GetDamagedRecently() > 0f) && (Difficulty.level > 1))
                                    {
                                        this.enemy.SetHorizontalInput(this.enemy.GetDodgeX());
                                    }
                                }
                            }
                        }
                        else if (this.enemy.GetPlayerWasLastSeen() != Vector3.zero)
                        {
                            // Without current awareness, the enemy walks toward the last known
                            // player position. A zero vector there means no known position.
                            this.toTarget = this.enemy.GetPlayerWasLastSeen() - this.enemy.transform.position;
                            this.enemy.SetAimDirection(this.enemy.transform.InverseTransformDirection(this.toTarget).normalized);
                            this.enemy.SetVerticalInput(1f);
                            this.enemy.SetHorizontalInput((float) this.obstacleSide);
                            this.enemy.aiming = true;
                        }
                        // In beam mode, when guns[1].SafeTest(10) is false, a 0.4 blow-up timer is
                        // set. While that timer is positive, each step adds 0.14 panic, so panic
                        // needs eight such steps from zero to reach full weight.
                        if (this.enemy.GetBeamMode())
                        {
                            if (!(this.enemy.guns[1].SafeTest(10)))
                            {
                                this.enemy.SetIAmAboutToBlowMyselfUp(0.4f);
                            }
                            this.toTarget = this.enemy.GetPlayer().transform.position - this.enemy.transform.position;
                            this.enemy.SetAimDirection(this.enemy.transform.InverseTransformDirection(this.toTarget).normalized);
                            if (this.enemy.GetIAmAboutToBlowMyselfUp() > 0f)
                            {
                                this.enemy.SetPanic(this.enemy.GetPanic() + 0.14f);
                            }
                            // The wander direction points mostly upward (y + 1.2) with a small
                            // random sideways part. Blending the aim toward it by panic lifts the
                            // beam away as panic grows. Vector3.Lerp clamps the weight, so any
                            // panic of 1 or more aims fully at the wander direction.
                            this.wanderDirection = (this.enemy.transform.TransformDirection(Vector3.right * UnityEngine.Random.value).normalized * 0.2f);
                            this.wanderDirection.y += 1.2f;
                            this.enemy.SetAimDirection(Vector3.Lerp(this.enemy.GetAimDirection(), this.wanderDirection, this.enemy.GetPanic()).normalized);
                        }
                        if (this.enemy.GetGrenadeMode())
                        {
                            if (!(this.enemy.GrenadeSafe()))
                            {
                                this.enemy.SetIAmAboutToBlowMyselfUp(0.4f);
                            }
                            if (this.enemy.GetIAmAboutToBlowMyselfUp() > 0f)
                            {
                                this.enemy.SetPanic(this.enemy.GetPanic() + 0.14f);
                            }
                            // The player's position is mirrored through the enemy and then raised
                            // by five times the mirrored point's length. Example: enemy at the
                            // origin with identity rotation and scale, player at (0, 0, 10). The
                            // mirror is (0, 0, −10), which is raised to (0, 50, −10). Panic then
                            // blends the grenade target from the player toward this point.
                            this.mirroredPoint = this.enemy.transform.TransformPoint(-this.enemy.transform.InverseTransformPoint(this.enemy.GetPlayer().transform.position));
                            this.mirroredPoint.y += this.mirroredPoint.magnitude * 5f;
                            this.enemy.SetGrenadeTargetPoint(Vector3.Lerp(this.enemy.GetPlayer().transform.position, this.mirroredPoint, this.enemy.GetPanic()));
                        }
                        // While the blow-up timer is positive, the enemy backs away and strafes by
                        // dodgeX. This overrides the movement set above.
                        if (this.enemy.GetIAmAboutToBlowMyselfUp() > 0f)
                        {
                            this.enemy.SetHorizontalInput(this.enemy.GetDodgeX());
                            this.enemy.SetVerticalInput(-1f);
                        }
                        if (this.nearestObstacle)
                        {
                            this.toBlocker = this.nearestObstacle.transform.position - this.enemy.transform.position;
                            // Within the obstacle's size plus 0.7 of its center, the enemy pushes
                            // away. It backs up if the obstacle is in front, otherwise moves
                            // forward. It steps left if the obstacle is on its right, otherwise
                            // right. This override applies only while attacking.
                            if ((this.toBlocker.magnitude - 0.7f) < this.nearestObstacle.size)
                            {
                                if (Vector3.Angle(this.enemy.transform.forward, this.toBlocker) < 90f)
                                {
                                    this.enemy.SetVerticalInput(-1f);
                                }
                                else
                                {
                                    this.enemy.SetVerticalInput(1f);
                                }
                                if (Vector3.Angle(this.enemy.transform.right, this.toBlocker) < 90f)
                                {
                                    this.enemy.SetHorizontalInput(-1f);
                                }
                                else
                                {
                                    this.enemy.SetHorizontalInput(1f);
                                }
                                // If the obstacle has a blocked direction (non-zero), each input
                                // whose world direction is within 70° of it is reversed.
                                if (this.nearestObstacle.blockedDirection != Vector3.zero)
                                {
                                    if (Vector3.Angle(this.enemy.transform.TransformDirection(new Vector3(this.enemy.GetHorizontalInput(), 0f, 0f)), this.nearestObstacle.blockedDirection) < 70f)
                                    {
                                        this.enemy.SetHorizontalInput(this.enemy.GetHorizontalInput() * -1f);
                                    }
                                    if (Vector3.Angle(this.enemy.transform.TransformDirection(new Vector3(0f, 0f, this.enemy.GetVerticalInput())), this.nearestObstacle.blockedDirection) < 70f)
                                    {
                                        this.enemy.SetVerticalInput(this.enemy.GetVerticalInput() * -1f);
                                    }
                                }
                            }
                        }
                    }
                    // Runs on every step where the enemy is not frozen, whatever its status.
                    this.enemy.MaybeReload();
                    if (this.enemy.status == "hiding")
                    {
                        this.hidingDirection = this.enemy.transform.InverseTransformDirection(this.enemy.GetMoveTarget() - this.enemy.transform.position).normalized;
                        this.enemy.SetAimDirection(this.hidingDirection * 1f);
                        // Arrival within 1.5 units switches to "hid". The "hid" block below then
                        // runs in this same step and overrides the movement set here.
                        if (Vector3.Distance(this.enemy.transform.position, this.enemy.GetMoveTarget()) < 1.5f)
                        {
                            this.enemy.status = "hid";
                        }
                        // Forward input equals the local z of the direction to the target. So a
                        // target behind the enemy makes it back up instead of turning first.
                        this.enemy.SetVerticalInput(this.hidingDirection.z);
                        this.enemy.SetHorizontalInput((float) this.obstacleSide);
                    }
                    // In cover the enemy crouches, stays still and keeps aiming at the player, or
                    // at the last known position.
                    if (this.enemy.status == "hid")
                    {
                        if (this.enemy.awareOfPlayer)
                        {
                            this.enemy.SetAimDirection(this.enemy.transform.InverseTransformDirection(this.enemy.GetPlayer().transform.position - this.enemy.transform.position).normalized);
                        }
                        else if (this.enemy.GetPlayerWasLastSeen() != Vector3.zero)
                        {
                            this.enemy.SetAimDirection(this.enemy.transform.InverseTransformDirection(this.enemy.GetPlayerWasLastSeen() - this.enemy.transform.position).normalized);
                        }
                        this.enemy.SetCrouchInput(true);
                        this.enemy.SetVerticalInput(0f);
                        this.enemy.SetHorizontalInput(0f);
                    }
                    // When the enemy is trying to go forward but its local forward speed is under
                    // 0.1 and no obstacle sidestep is active, a random sideways input is tried to
                    // get it unstuck.
                    if (this.enemy.GetVerticalInput() > 0.1f)
                    {
                        if ((this.enemy.transform.InverseTransformDirection(this.enemy.GetMyVelocity()).z < 0.1f) && (this.obstacleSide == 0))
                        {
                            this.enemy.SetHorizontalInput(UnityEngine.Random.Range(1f * -1f, 1f));
                        }
                    }
                    // A final ray is cast along the combined movement direction, starting 0.45
                    // units out, for avoidDistance. A hit cancels all movement for this step.
                    this.rayOrigin = this.enemy.transform.position;
                    this.rayOrigin.y += this.enemy.avoidRayAtLevel;
                    this.rayDirection = this.enemy.transform.TransformDirection(new Vector3(this.enemy.GetHorizontalInput(), 0f, this.enemy.GetVerticalInput())).normalized;
                    if (Physics.Raycast(this.rayOrigin + (this.rayDirection * 0.45f), this.rayDirection, this.enemy.avoidDistance))
                    {
                        this.enemy.SetHorizontalInput(0f);
                        this.enemy.SetVerticalInput(0f);
                    }
                }
                // Reset to layer 0 whatever layer the shield had before.
                if (this.shieldObject)
                {
                    this.shieldObject.layer = 0;
                }
            }
            this._state = 1;
            this._current = new WaitForSeconds(0.07f);
            return true;
        }
    }

    /// <summary>
    /// Adds aim error and sometimes changes the dodge side, at random intervals. It loops with no
    /// end, and unlike the other loops its first call already runs the body.
    /// </summary>
    [System.Serializable]
    internal class AimJitter : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal EnemyAI enemy;

        public AimJitter(EnemyAI enemy) : base()
        {
            this.enemy = enemy;
        }

        public override bool MoveNext()
        {
            bool result;
            switch (_state)
            {
                default:
                {
                    // The offset is a random point in the unit sphere divided by 50 and by
                    // accuracy. Example: accuracy 2 gives an offset of at most 0.01. Higher
                    // accuracy shrinks it, and an accuracy of 0 would divide by zero.
                    this.enemy.SetAimOff(UnityEngine.Random.insideUnitSphere / 50f / this.enemy.accuracy);
                    if (UnityEngine.Random.value > 0.65f)
                    {
                        // Runs on about 35% of steps. The roll in [−1, 1] is doubled and clamped,
                        // so any roll beyond ±0.5 gives the full ±dodgeAmount. Example: 0.3 gives
                        // 0.6 × dodgeAmount, and 0.7 gives the full 1 × dodgeAmount.
                        this.enemy.SetDodgeX(Mathf.Clamp(UnityEngine.Random.Range(1f * -1f, 1f) * 2f, -1f, 1f) * this.enemy.dodgeAmount);
                    }
                    this._state = 1;
                    // The next step comes after randomValueTime ±25%.
                    this._current = new WaitForSeconds(this.enemy.randomValueTime + UnityEngine.Random.Range(this.enemy.randomValueTime * -1f * 0.25f, this.enemy.randomValueTime * 0.25f));
                    return true;
                }
                case 2:
                {
                    break;
                }
            }
            result = false;
            return result;
        }
    }

    /// <summary>
    /// A melee hit in three phases: wind-up, hit test, recovery. The enemy is marked busy for the
    /// whole sequence.
    /// </summary>
    [System.Serializable]
    internal class WhackAttack : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal object destroyable;
        internal object walker;
        internal EnemyAI enemy;

        public WhackAttack(EnemyAI enemy) : base()
        {
            this.enemy = enemy;
        }

        public override bool MoveNext()
        {
            bool result;
            switch (_state)
            {
                default:
                {
                    // busy stops HideAndAttackState from starting another whack or special attack,
                    // and limits trigger use in PatrolMovement.
                    this.enemy.busy = true;
                    this.enemy.animWhack = true;
                    this._state = 1;
                    // Each phase lasts 1.15151 / whackSpeed seconds. Example: whackSpeed 1 lands
                    // the hit after about 1.15 s and clears busy after about 2.3 s.
                    this._current = new WaitForSeconds(1.15151f / this.enemy.whackSpeed);
                    return true;
                }
                case 1:
                {
                    // The hit lands only if the player is within whackRadius of whackPoint.
                    // whackPoint is in the enemy's local space and is turned into a world position
                    // here.
                    if (Vector3.Distance(this.enemy.GetPlayer().transform.position, this.enemy.transform.TransformPoint(this.enemy.whackPoint)) < this.enemy.whackRadius)
                    {
                        this.destroyable = this.enemy.GetPlayer().GetComponent(typeof(Destroyable));
                        if (RuntimeServices.ToBool(this.destroyable))
                        {
                            // ApplyDamage and Smack are called by name at run time, on whichever
                            // components are found. So those methods must keep these names and
                            // accept these argument types.
                            UnityRuntimeServices.Invoke(this.destroyable, "ApplyDamage", new object[] { this.enemy.whackDamage }, typeof(MonoBehaviour));
                        }
                        this.walker = this.enemy.GetPlayer().GetComponent(typeof(FPSWalker));
                        if (RuntimeServices.ToBool(this.walker))
                        {
                            UnityRuntimeServices.Invoke(this.walker, "Smack", new object[] { this.enemy.transform.forward }, typeof(MonoBehaviour));
                        }
                    }
                    this._state = 2;
                    this._current = new WaitForSeconds(1.15151f / this.enemy.whackSpeed);
                    return true;
                }
                case 2:
                {
                    // Releasing busy here, after the recovery wait, lets the next action start.
                    this.enemy.busy = false;
                    this._state = 3;
                    this._current = null;
                    break;
                }
                case 3:
                {
                    break;
                }
            }
            result = false;
            return result;
        }
    }

    /// <summary>
    /// Throws one grenade. It checks that the guns are ready, plays the throw, creates the grenade
    /// in the hand, aims it and releases it. Then it clears grenade mode and busy. Many fields hold
    /// scratch values and boxed transforms and vectors between steps.
    /// </summary>
    [System.Serializable]
    internal class ThrowGrenade : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal object grenade;
        internal object aimVector;
        internal int gunIndex;
        internal Gun[] gunArray;
        internal int gunCount;
        internal Transform grenadeHand;
        internal object parentTransform;
        internal Vector3 holdOffset;
        internal object localTransform;
        internal int tiltAngle;
        internal object eulerTransform;
        internal object eulerAngles;
        internal object detachParent;
        internal object detachTransform;
        internal Quaternion lookRotation;
        internal object rotationTransform;
        internal EnemyAI enemy;

        public ThrowGrenade(EnemyAI enemy) : base()
        {
            this.enemy = enemy;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 1:
                {
                    // The projectile is created at the hand and made its child. It then gets
                    // grenadeHoldOffset as its local position and a 90° local z tilt. Each change
                    // is written back to the grenade's transform through
                    // PropagateValueTypeChanges.
                    this.grenade = UnityEngine.Object.Instantiate(this.enemy.grenadeProjectile, this.enemy.grenadeHand.transform.position, this.enemy.grenadeHand.transform.rotation);
                    this.grenadeHand = this.enemy.grenadeHand;
                    this.parentTransform = RuntimeServices.GetProperty(this.grenade, "transform");
                    RuntimeServices.SetProperty(this.parentTransform, "parent", this.grenadeHand);
                    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(this.grenade, "transform", this.parentTransform) });
                    this.holdOffset = this.enemy.grenadeHoldOffset;
                    this.localTransform = RuntimeServices.GetProperty(this.grenade, "transform");
                    RuntimeServices.SetProperty(this.localTransform, "localPosition", this.holdOffset);
                    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(this.grenade, "transform", this.localTransform) });
                    this.tiltAngle = 90;
                    this.eulerTransform = RuntimeServices.GetProperty(this.grenade, "transform");
                    this.eulerAngles = RuntimeServices.GetProperty(this.eulerTransform, "localEulerAngles");
                    RuntimeServices.SetProperty(this.eulerAngles, "z", this.tiltAngle);
                    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(this.eulerTransform, "localEulerAngles", this.eulerAngles), new UnityRuntimeServices.MemberValueTypeChange(this.grenade, "transform", this.eulerTransform) });
                    this._state = 2;
                    this._current = new WaitForSeconds(0.666666f);
                    return true;
                }
                case 2:
                {
                    // After the second 0.67-second wait, the grenade is unparented so it no longer
                    // follows the hand. It is then aimed from its own current position.
                    this.detachParent = null;
                    this.detachTransform = RuntimeServices.GetProperty(this.grenade, "transform");
                    RuntimeServices.SetProperty(this.detachTransform, "parent", this.detachParent);
                    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(this.grenade, "transform", this.detachTransform) });
                    // The aim runs from the grenade to GrenadeTargetPoint, which PatrolMovement
                    // may have moved by panic in the meantime.
                    this.aimVector = RuntimeServices.InvokeBinaryOperator("op_Subtraction", this.enemy.GetGrenadeTargetPoint(), RuntimeServices.GetProperty(RuntimeServices.GetProperty(this.grenade, "transform"), "position"));
                    RuntimeServices.SetProperty(this.aimVector, "y", RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetProperty(this.aimVector, "y"), this.enemy.grenadeDown));
                    // The aim is lowered by grenadeDown and then raised by a tenth of aimGrenadeUp
                    // times its length. Example: an aim about 10 long with aimGrenadeUp 3 is
                    // raised by about 3. So farther targets get a higher lob.
                    RuntimeServices.SetProperty(this.aimVector, "y", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(this.aimVector, "y"), RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.GetProperty(this.aimVector, "magnitude"), this.enemy.aimGrenadeUp), 0.1f)));
                    this.lookRotation = Quaternion.LookRotation((Vector3) this.aimVector);
                    this.rotationTransform = RuntimeServices.GetProperty(this.grenade, "transform");
                    RuntimeServices.SetProperty(this.rotationTransform, "rotation", this.lookRotation);
                    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(this.grenade, "transform", this.rotationTransform) });
                    this._state = 3;
                    this._current = new WaitForSeconds(1);
                    return true;
                }
                case 3:
                {
                    // One second after release, grenade mode and busy are cleared and the
                    // coroutine ends with _state 4.
                    this.enemy.SetGrenadeMode(false);
                    this.enemy.busy = false;
                    this._state = 4;
                    this._current = null;
                    return false;
                }
                case 4:
                {
                    return false;
                }
                default:
                {
                    // Any gun that is reloading or not hot cancels the throw before any state
                    // changes. _state stays 0, so calling it again starts the whole check over.
                    this.gunIndex = 0;
                    this.gunArray = this.enemy.guns;
                    this.gunCount = this.gunArray.Length;
                    while (this.gunIndex < this.gunCount)
                    {
                        if (this.gunArray[this.gunIndex].reloading || !this.gunArray[this.gunIndex].gunIsHot)
                        {
                            return false;
                        }
                        this.gunIndex++;
                    }
                    // One grenade is spent as soon as the throw is committed, before the
                    // projectile exists.
                    this.enemy.busy = true;
                    this.enemy.grenadeCount--;
                    // A freeze of 1.8 stops PatrolMovement's steering block while it is above
                    // zero. That block is also where grenade mode moves the target away from the
                    // player position set next.
                    this.enemy.SetFreeze(1.8f);
                    this.enemy.SetGrenadeMode(true);
                    this.enemy.SetGrenadeTargetPoint(this.enemy.GetPlayer().transform.position);
                    this.enemy.animThrow = true;
                    this._state = 1;
                    this._current = new WaitForSeconds(0.666666f);
                    return true;
                }
            }
        }
    }

    /// <summary>
    /// Switches to the second gun (beam) while it stays loaded, up to about 3 seconds. Then it
    /// switches back to gun 0. guns[1] is indexed directly, so the enemy needs at least two guns.
    /// </summary>
    [System.Serializable]
    internal class SwitchGun : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal float elapsed;
        internal int gunIndex;
        internal Gun[] gunArray;
        internal int gunTotal;
        internal EnemyAI enemy;

        public SwitchGun(EnemyAI enemy) : base()
        {
            this.enemy = enemy;
        }

        public override bool MoveNext()
        {
            if (this._state == 3)
            {
                return false;
            }
            // Setup runs only on the first call. Later calls resume at the loaded-check loop
            // (_state 1) or at the switch-back (_state 2).
            if ((this._state != 1) && (this._state != 2))
            {
                this.enemy.busy = true;
                this.enemy.SetBeamMode(true);
                this.gunIndex = 0;
                this.gunArray = this.enemy.guns;
                this.gunTotal = this.gunArray.Length;
                while (this.gunIndex < this.gunTotal)
                {
                    // As in ThrowGrenade, a gun that is reloading or not hot cancels the switch.
                    // Beam mode and busy, just set, are undone so no other action stays locked
                    // out.
                    if (this.gunArray[this.gunIndex].reloading || !this.gunArray[this.gunIndex].gunIsHot)
                    {
                        this.enemy.SetBeamMode(false);
                        this.enemy.busy = false;
                        return false;
                    }
                    this.gunIndex++;
                }
                // Only one gun is marked selected at a time: the current one is cleared before the
                // index changes.
                this.enemy.guns[RuntimeServices.NormalizeArrayIndex(this.enemy.guns, this.enemy.GetCurGun())].selected = false;
                this.enemy.SetCurGun(1);
                this.enemy.guns[RuntimeServices.NormalizeArrayIndex(this.enemy.guns, this.enemy.GetCurGun())].selected = true;
                this.elapsed = 0f;
            }
            if (this._state != 2)
            {
                // Checked every 0.1 seconds. elapsed adds 0.1 per check, so a gun that stays
                // loaded is kept for about 30 checks (about 3 s).
                if (this.enemy.guns[1].loaded && (this.elapsed < 3f))
                {
                    this.elapsed += 0.1f;
                    this._state = 1;
                    this._current = new WaitForSeconds(0.1f);
                    return true;
                }
                // If gun 1 runs empty before 3 seconds, the enemy waits 5 more seconds with gun 1
                // still selected and beam mode on, before switching back.
                if (this.elapsed < 3f)
                {
                    this._state = 2;
                    this._current = new WaitForSeconds(5);
                    return true;
                }
            }
            // Reached when 3 seconds of loaded firing are up, or after the 5-second wait. Restores
            // gun 0 and releases beam mode and busy.
            this.enemy.guns[RuntimeServices.NormalizeArrayIndex(this.enemy.guns, this.enemy.GetCurGun())].selected = false;
            this.enemy.SetCurGun(0);
            this.enemy.guns[RuntimeServices.NormalizeArrayIndex(this.enemy.guns, this.enemy.GetCurGun())].selected = true;
            this.enemy.SetBeamMode(false);
            this.enemy.busy = false;
            this._state = 3;
            this._current = null;
            return false;
        }
    }

    /// <summary>
    /// Keeps the enemy busy for the given delay in seconds and then releases it.
    /// </summary>
    [System.Serializable]
    internal class BusyTimer : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal float delay;
        internal EnemyAI enemy;

        public BusyTimer(float t, EnemyAI enemy) : base()
        {
            this.delay = t;
            this.enemy = enemy;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 1:
                {
                    this.enemy.busy = false;
                    this._state = 2;
                    this._current = null;
                    return false;
                }
                case 2:
                {
                    return false;
                }
                // The first call sets busy and waits. The next call clears it and ends. Further
                // calls return false without changing busy.
                default:
                {
                    this.enemy.busy = true;
                    this._state = 1;
                    this._current = new WaitForSeconds(this.delay);
                    return true;
                }
            }
        }
    }
};
