/*
 * Moves an avatar one frame at a time through its CharacterController and reports the movement to
 * the server as packets. Each ForceUpdate call gives control to the first handler that accepts the
 * frame: the planet support hook, then a special move mode in EpUpdate (slope, rope, zipline,
 * broom, launcher, dash), then SkillUpdate, then ClimbUpdate. Only if none accepts does it read
 * input, apply gravity, jumps, wall jumps and platform deltas, and send the result through
 * MovePacket. Collision callbacks fill the shared EnvironmentCollision state in enCol, which later
 * steps read. All modes share one send throttle built on fLastSendTime and two intervals. OnGUI
 * draws a climb stamina bar.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class cnAvatarThirdPersonMove : MonoBehaviour
{

	/// <summary>
	/// Used both as the downward acceleration per second and as the fall speed cap, because
	/// fVelocityZ is clamped to -fGravity. The slope mode also subtracts it directly as a constant
	/// downward speed.
	/// </summary>
	float fGravity = 10f;
	
	/// <summary>
	/// Applied to the normalized dash direction in units per second, and sent multiplied by 100 as
	/// the packet speed.
	/// </summary>
	int DashSpeed = 20;
	/// <summary>
	/// Yaw-only facing that is written to the transform when the avatar moves. SetAngle can store
	/// it while the avatar stands still, and the normal move path applies it on the next moving
	/// frame.
	/// </summary>
	Quaternion kRotation;
	/// <summary>
	/// Target yaw that kRotation is slerped toward during tutorial events. Outside events it is
	/// reset to the current rotation every ForceUpdate.
	/// </summary>
	Quaternion kTargetAngle;

	/// <summary>
	/// Holds the vertical velocity: it becomes kMovement.y, and JumpVelocity exposes it.
	/// </summary>
	float fVelocityZ;
	
	bool bInputEnable = true;


	public bool bOwnUser;
	/// <summary>
	/// Set at the end of ForceUpdate from the controller's below-collision flag. Gravity builds up
	/// only while it is false.
	/// </summary>
	public bool bGround;
	public bool bMoveFlag;
	public bool bZipline;
	/// <summary>
	/// Direction code from AvatarUtil.GetDirNum, where 0 means no movement input. A change against
	/// iLastMoveDirNum forces a packet.
	/// </summary>
	public int iMoveDirNum = 0;
	/// <summary>
	/// Direction code of the last sent packet. Landing sets it to -1, which no real code matches,
	/// so the next MovePacket sees a change and sends.
	/// </summary>
	int iLastMoveDirNum;
	

	/// <summary>
	/// Position at the last sent packet. The idle stop packet uses its height to detect more than
	/// one unit of vertical drift.
	/// </summary>
	Vector3 LastMovePos;
	
	/// <summary>
	/// Starts at -10 so IsGroundedStable is false before the first ground contact.
	/// </summary>
	float lastGroundedTime = -10f;
	float groundGraceTime = 0.2f;

	/// <summary>
	/// True for 0.2 s after the last ground contact. For example, grounded at t = 5.0 still counts
	/// at 5.15 but not at 5.2. Climb stamina regeneration uses this, so brief airborne frames do
	/// not stop it.
	/// </summary>
	public bool IsGroundedStable()
	{
		return Time.time - lastGroundedTime < groundGraceTime;
	}

	/// <summary>
	/// At full stamina the budget covers 6 s of moving (6 / 1) or 20 s of hanging (6 / 0.3). On the
	/// ground it refills from empty in 2 s (6 / 3).
	/// </summary>
	const float CLIMB_STAMINA_MAX = 6f;   // run-on-surface stamina budget
	const float CLIMB_DRAIN_MOVE = 1f;    // per-second cost while running
	const float CLIMB_DRAIN_IDLE = 0.3f;  // per-second cost while hanging
	const float CLIMB_HOP_COST = 1.1f;    // stamina burned per edge hop
	const float CLIMB_REGEN = 3f;         // stamina regen per second on ground
	const float CLIMB_SPEED = 3.2f;       // lateral / vertical run speed
	/// <summary>
	/// ClimbUpdate decays this impulse at 22 per second, so a hop pushes upward for about 7 / 22 ≈
	/// 0.32 s.
	/// </summary>
	const float CLIMB_HOP_VEL = 7f;       // edge hop impulse
	/// <summary>
	/// ProbeWall casts a ray of length controller.radius plus this value.
	/// </summary>
	const float CLIMB_REACH = 0.75f;      // wall probe distance from capsule edge

	bool bClimbing;                       // true while on a surface
	Vector3 climbNormal;                  // current surface normal
	float climbStamina = CLIMB_STAMINA_MAX; // remaining run allowance
	float climbCooldown;                  // blocks re-attaching right after a detach
	/// <summary>
	/// -999 matches none of the UpdateClimbAnim states 0 to 4, so the next call always plays an
	/// animation.
	/// </summary>
	int climbAniState = -999;             // cached climb animation state
	float climbHopVel;                    // upward impulse remaining from a hop
	Texture2D climbTexBg;                 // status bar background, 1x1
	Texture2D climbTexFill;               // status bar fill, 1x1 white

	/// <summary>
	/// Both jumppad flags must be set before ForceUpdate fires the pad jump. InsideJumppadRange
	/// sets the radius flag, and a later collision with an EpJumppadTrigger sets the standing flag.
	/// The jump clears both.
	/// </summary>
	bool bInsideJumppadRadiusFlag;
	bool bStandingOnJumppadFlag;
	float currentJumppadPower;

	

	/// <summary>
	/// True while airborne from a jump or a fall, and cleared on landing. MovePacket sends a jump
	/// packet instead of a move packet while it is set.
	/// </summary>
	bool bJumpFlag;
	/// <summary>
	/// Recomputed on each ForceUpdate: cleared at the start, then set by a collision with a
	/// Water-tagged object or by the raycast recheck after leaving water.
	/// </summary>
	bool bWater;
	
	/// <summary>
	/// Yaw in degrees. Most packets send it minus 180.
	/// </summary>
	public float fCurAngle;
	float fLastSendAngle;
	float fLastSendTime;
	/// <summary>
	/// Rope speed sign in the last rope packet. A change forces a new rope packet.
	/// </summary>
	float fLastRopeDir;

	Status status;
	cnAvatarStatus avstatus;
	CharacterController controller;
	public cnAvatarAnimation ani;
	cnOwnAvatarStatus ownStatus;
	cnOwnAvatarSkill Skill;

	/// <summary>
	/// With these defaults a packet goes out at least every 0.1 s while moving. A direction or
	/// 2-degree angle change sends sooner, but never within 0.04 s of the previous send.
	/// </summary>
	public float fPacketSendInterval = 0.1f;
	public float fPacketMinInterval = 0.04f;
	public float fMinAngleInterval = 2f;

	/// <summary>
	/// Velocity for the current frame, in units per second on the normal path. It is also sent as
	/// the packet velocity.
	/// </summary>
	public Vector3 kMovement;
	/// <summary>
	/// When false, the normal input branch of ForceUpdate is skipped entirely, so input movement
	/// stops as well as packet sending.
	/// </summary>
	public bool  bEnableSendPacket = true;

	/// <summary>
	/// SetMoveType resets this to 0.5 s each time Dash is entered.
	/// </summary>
	float fDashTime = 0.5f;
	/// <summary>
	/// Broom target position, speed toward it, and last horizontal travel direction, all set by
	/// SetBroomStick.
	/// </summary>
	Vector3 vBroomTo;
	float fBroomSpeed;
	Vector3 kBroomDir;
	public ActorShadowCaster shadow;
	/// <summary>
	/// Selects which branch of EpUpdate or SkillUpdate owns the frame. None means normal movement
	/// and is required for input steering.
	/// </summary>
	cnAvatarStatus.MoveType moveType;
	/// <summary>
	/// Filled and emptied only by the register and unregister methods. ArrayList allows duplicates,
	/// and removing an absent item does nothing.
	/// </summary>
	public System.Collections.ArrayList triggers = new System.Collections.ArrayList();
	/// <summary>
	/// Waypoint the avatar is heading toward while in slope mode.
	/// </summary>
	Waypoint currentSlopeWaypoint;
	public float slopeInputFactor = 0.3f; // How strongly input steers the avatar while on a slope


	public float slopeSurfaceTiltFactor = 0.135f; // Share of the surface tilt that adds to the speed.
	public float driftCoefficient = 0.065f; // Makes the player slip off a surface a little bit per second.
	/// <summary>
	/// Accumulated slide velocity on a slope. Each frame damps it and pushes it along the current
	/// waypoint segment. Jump, DoubleJump and ResetCollisionVariables zero it.
	/// </summary>
	Vector3 slopeMoveVector;
	public float slideSpeedModifier = 2f;
	/// <summary>
	/// Height on the previous terminal-speed falling frame, used to detect being stuck mid-fall.
	/// </summary>
	float fOldY;

	public cnPlayerCamera PlayerCamera;

	/// <summary>
	/// Shared collision state. OnControllerColliderHit writes it, ForceUpdate and EpUpdate read it,
	/// and enCol.ResetVariables runs after each move.
	/// </summary>
	public EnvironmentCollision enCol = new EnvironmentCollision();
	
	/// <summary>
	/// Zipline endpoints in world space. The launcher and rope modes reuse zipvectorTo,
	/// fMaxDistance and fMoveLength for their own meanings.
	/// </summary>
	Vector3 zipFrom;
	Vector3 zipTo;
	Vector3 zipvectorTo;
	float fMaxDistance;
	float fMoveLength;
	float fZipSpeed;
	float fZipHeight;
	float fZipOldHeight;
	/// <summary>
	/// Bones found by name on first use. Their height difference lowers the avatar so the hand
	/// hangs at the zipline.
	/// </summary>
	Transform hand;
	Transform Toe;
	PrintName pPrintName;
	bool bAutoRun;


	/// <summary>
	/// Three launcher textures, loaded in Start.
	/// </summary>
	Texture[] dashEff = new Texture[3];

	// Lateral direction of the last wall jump; overrides steering for a short while after takeoff.
	Vector3 dJumpVector = Vector3.zero;
	// outward normal of the last wall we wall-jumped off; prevents repeated jumps off the same wall
	Vector3 lastWallJumpNormal = Vector3.zero;
	const float DJUMP_STEER_DELAY = 0.35f;     // how long after a wall jump the input steering is overridden
	const float WALLJUMP_SAMEDIR_DOT = 0.6f;   // reject a wall jump off a wall facing the same way as the last one
	bool bDJumpFlag; // true only when airborne from a wall jump, cleared on ground touch.
	bool bEnableSideJump; // allows jump-kick off wall.
	float fDJumpStartTime; // recorded when the wall jump fires so steering is suppressed briefly.

	/// <summary>
	/// Reused packet instances. Each send overwrites only the fields it sets, so any other field
	/// keeps its last written value.
	/// </summary>
	sP_CL2FE_REQ_PC_JUMPPAD		jump_pad;
	sP_CL2FE_REQ_PC_JUMP		jump			= new sP_CL2FE_REQ_PC_JUMP();
	sP_CL2FE_REQ_PC_MOVETRANSPORTATION move_transport = new sP_CL2FE_REQ_PC_MOVETRANSPORTATION();
	sP_CL2FE_REQ_PC_MOVEPLATFORM		move_platform = new sP_CL2FE_REQ_PC_MOVEPLATFORM();
	sP_CL2FE_REQ_PC_STOP		stop			= new sP_CL2FE_REQ_PC_STOP();
	sP_CL2FE_REQ_PC_MOVE		move			= new sP_CL2FE_REQ_PC_MOVE();
	sP_CL2FE_REQ_PC_BELT		move_belt		= new sP_CL2FE_REQ_PC_BELT();

	/// <summary>
	/// 1 for a left wall jump and 2 for a right one. While wall jumping, MovePacket adds 50 times
	/// this value to the jump key value.
	/// </summary>
	int iJumpDir;

	public bool isAnimsReady;
	
	Vector3 lastTrackedPosition;
	float lastTrackTime;

	public void SetAutoRun(bool bRun)
	{
		bAutoRun = bRun;
	}

	public bool JumpFlag
	{
		get
		{
			return bJumpFlag;
		}
	}

	public float JumpVelocity
	{
		get
		{
			return fVelocityZ;
		}
	}

	/// <summary>
	/// The setter goes through SetMoveType, so its stop-packet and dash-timer side effects still
	/// apply.
	/// </summary>
	public cnAvatarStatus.MoveType MoveTYPE
	{
		get
		{
			return moveType;
		}

		set
		{
			SetMoveType(value);
		}
	}

	/// <summary>
	/// Setting the current type again changes nothing. Entering Skill while the last sent direction
	/// was moving, alive and allowed to send, first sends a stop packet. It then resets direction
	/// and timing, so the skill's own packets start from a stopped state. Entering Dash restarts
	/// the 0.5 s dash timer.
	/// </summary>
	public void SetMoveType(cnAvatarStatus.MoveType type)
	{
		if (moveType != type &&
			cnAvatarStatus.MoveType.Skill == type &&
			iLastMoveDirNum != 0 &&
			bEnableSendPacket &&
			null != status && status.iCurHP > 0)
		{
			Vector3 pos = transform.position;
			CoordUtil.ClientToServer(ref stop.iX, ref stop.iY, ref stop.iZ, ref pos);
			// The stop packet sends client time 0.
			stop.iCliTime = 0;
			CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_STOP)), (int)E_eTYPE.CL2FE_REQ_PC_STOP, stop);

			iMoveDirNum = 0;
			iLastMoveDirNum = 0;
			fLastSendTime = Time.time;
			LastMovePos = transform.position;
		}

		if (moveType != type && cnAvatarStatus.MoveType.Dash == type)
			fDashTime = 0.5f;

		moveType = type;
	}

	/// <summary>
	/// Looks up sibling components once. A component that is absent is stored as null.
	/// </summary>
	void Awake()
	{
		status = (Status)GetComponent(typeof(Status));
		avstatus = (cnAvatarStatus)GetComponent(typeof(cnAvatarStatus));
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		ownStatus = (cnOwnAvatarStatus)GetComponent(typeof(cnOwnAvatarStatus));

		ani = (cnAvatarAnimation)GetComponent(typeof(cnAvatarAnimation));
		pPrintName = (PrintName)GetComponent(typeof(PrintName));
		Skill = (cnOwnAvatarSkill)GetComponent(typeof(cnOwnAvatarSkill));
		// Ownership is decided only by whether a cnOwnAvatarStatus component is attached. Climbing
		// requires it.
		bOwnUser = null != ownStatus;
	}

	public void RegisterForUserInteraction(EpTrigger et)
	{
		AttachEpTrigger(et);
	}

	public void UnregisterForUserInteraction(EpTrigger et)
	{
		DetachEpTrigger(et);
	}

	void AttachEpTrigger(EpTrigger et)
	{
		triggers.Add(et);
	}

	void DetachEpTrigger(EpTrigger et)
	{
		triggers.Remove(et);
	}

	/// <summary>
	/// Reads the enable flag from slot 0 of the event. Disabling input stops the walk animation,
	/// except when auto-run is on in main game mode.
	/// </summary>
	void SetInputEnable(CnEvent myevent)
	{
		bInputEnable = (bool)myevent[0];
		
		if(!bInputEnable)
		{
			if(!GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame) || !bAutoRun)
				ani.AvatarMove(0);
		}
	}
	
	// Use this for initialization
	void Start()
	{
		// Freezing rotation keeps physics from tipping the avatar. Facing is driven only through
		// kRotation.
		if (rigidbody)
		{
			rigidbody.freezeRotation = true;
		}
		kRotation = transform.rotation;
		fLastSendTime = Time.time;
		
		bJumpFlag = false;
		fCurAngle = 0f;
		fLastSendAngle = 0f;

		// The three launcher textures are loaded by fixed asset path.
		dashEff[0] = AssetLoader.Load("TutorialAssets/Launcher_00.png", typeof(Texture), true, false, true) as Texture;
		dashEff[1] = AssetLoader.Load("TutorialAssets/Launcher_01.png", typeof(Texture), true, false, true) as Texture;
		dashEff[2] = AssetLoader.Load("TutorialAssets/Launcher_02.png", typeof(Texture), true, false, true) as Texture;
	}
	
	/// <summary>
	/// Always stores the yaw, but applies it to the transform and fCurAngle only while moving.
	/// Otherwise the normal move path applies it on the next frame with movement.
	/// </summary>
	public void SetAngle(float fYaw)
	{
		kRotation = Quaternion.Euler(0f, fYaw, 0f);
		if (bMoveFlag)
		{
			fCurAngle = fYaw;
			transform.rotation = kRotation;
		}
	}

	/// <summary>
	/// Unlike SetAngle, this applies the yaw immediately whether or not the avatar is moving.
	/// </summary>
	public void SetAngleKey(float fYaw)
	{
		kRotation = Quaternion.Euler(0f, fYaw, 0f);
		fCurAngle = fYaw;
		transform.rotation = kRotation;
	}

	/// <summary>
	/// LookAt may pitch the avatar. Rebuilding the rotation from the yaw alone keeps it upright.
	/// </summary>
	void SetAngleKey( Vector3 kPos)
	{
		transform.LookAt( kPos);
		fCurAngle = transform.rotation.eulerAngles.y;
		kRotation = Quaternion.Euler( 0f, fCurAngle, 0f);
		transform.rotation = kRotation;
	}

	/// <summary>
	/// Only sets the target. ForceUpdate slerps toward it while a tutorial event runs.
	/// </summary>
	void TutorialSceneAngle(float fYaw)
	{
		kTargetAngle = Quaternion.Euler(0f, fYaw, 0f);
	}

	/// <summary>
	/// Uses LookAt only to measure the yaw toward kPos, then restores the original rotation so only
	/// the target changes.
	/// </summary>
	void TutorialSceneAngle( Vector3 kPos)
	{
		Quaternion kRot = transform.rotation;
		
		transform.LookAt( kPos);
		
		kTargetAngle = Quaternion.Euler( 0f, transform.rotation.eulerAngles.y, 0f);
		transform.rotation = kRot;		
	}

	/// <summary>
	/// Called repeatedly with new targets. The broom speed is set to the remaining distance, so
	/// each target is reached about one second after the call. For example, a target 3 units away
	/// gives speed 3.
	/// </summary>
	public void SetBroomStick(bool bFlag, Vector3 vTo, float speed)
	{
		if( bFlag)
		{
			if( moveType != cnAvatarStatus.MoveType.BroomStick)
			{
				// On first entry the stored target is the current position, so the 5-unit snap
				// check below does nothing.
				vBroomTo = transform.position;
				
				ani.AvatarBroomStick(true);
			}
			
			SetMoveType( cnAvatarStatus.MoveType.BroomStick);

			// if moved by another trigger/platform/etc, flush historic state
			if ((vBroomTo - transform.position).magnitude > 5f)
			{
				transform.position = vBroomTo;
			}

			vBroomTo = vTo;
			
			vTo = vBroomTo - transform.position;
			fBroomSpeed = vTo.magnitude;

			// The facing direction updates only when the horizontal part of the offset is non-zero
			// (squared length above 1e-8). A purely vertical move keeps the last facing.
			vTo.y = 0f;
			if (vTo.x * vTo.x + vTo.z * vTo.z > 1e-08f)
				kBroomDir = vTo;
		}
		else
		{
			// On exit, snaps to the last target if the avatar is more than 5 units away from it.
			if ((transform.position - vBroomTo).magnitude > 5f)
			{
				transform.position = vBroomTo;
			}

			SetMoveType( cnAvatarStatus.MoveType.None);	
			ani.AvatarBroomStick(false);
		}
	}

	
	/// <summary>
	/// Restarts slope travel from the head waypoint, if a slope is currently touched.
	/// </summary>
	public void EnteredSlopeHeadWaypoint()
	{
		if (enCol.currentSlope) {
			currentSlopeWaypoint = enCol.currentSlope.head;
		}
	}

	/// <summary>
	/// Fetches the skill component again if it is missing. In Skill mode the skill moves the
	/// controller and this returns true, so ForceUpdate skips normal movement.
	/// </summary>
	bool SkillUpdate()
	{
		if( null == Skill)
			Skill = (cnOwnAvatarSkill)GetComponent( typeof(cnOwnAvatarSkill));
		
		if( moveType == cnAvatarStatus.MoveType.Skill)
		{
			if( eUserSkill.Normal == localized.UserSkill)
			{
				Logger.Log("Skill.ForceUpdate");
				Skill.ForceUpdate();
			}

			// Both interval checks must pass. With the defaults the 0.1 s interval is the binding
			// one.
			bool bSend = false;
			if( fPacketSendInterval < Time.time - fLastSendTime
			  && fPacketMinInterval < Time.time - fLastSendTime	
					&& bEnableSendPacket)
			{
				bSend = true;
				fLastSendTime = Time.time;
			}
			
			Skill.MoveSkill( bSend, controller);

			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Returns true when the current moveType is handled here. It returns false otherwise, and also
	/// when a dash ends this frame, so ForceUpdate falls through to SkillUpdate and normal
	/// movement.
	/// </summary>
	bool EpUpdate()
	{
		// Zeroing y each frame keeps the slide vector horizontal.
		slopeMoveVector.y = 0;
		// The slope branch also needs the current slope; if the collision state lost it, control
		// falls through to the other branches.
		if (moveType == cnAvatarStatus.MoveType.EpSlope && enCol.currentSlope)
		{
			float iH = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Horizontal);
			if (cnSystemMessageManager.IsSysPopUp() || !bInputEnable) iH = 0f;
			float speed = enCol.currentSlope.speed;

			// Advance along the waypoints.
			Vector3 lastPoint = currentSlopeWaypoint.prev == null ? transform.position : currentSlopeWaypoint.prev.transform.position;
			Vector3 nextPoint = currentSlopeWaypoint.transform.position;
			Vector3 nextDir = currentSlopeWaypoint.transform.position - transform.position;
			// Advances to the next waypoint within 0.3 × speed units, for example 3 units at speed
			// 10. At most one waypoint is passed per frame, and the last waypoint is kept once
			// reached.
			if (nextDir.magnitude < 0.3f * speed)
			{
				if (currentSlopeWaypoint.next) currentSlopeWaypoint = currentSlopeWaypoint.next;
				lastPoint = currentSlopeWaypoint.prev == null ? transform.position : currentSlopeWaypoint.prev.transform.position;
				nextPoint = currentSlopeWaypoint.transform.position;
			}

			// Applies physics to the player while gliding.
			float fTilt = (2f - Vector3.Dot(Vector3.up, enCol.contactPointNormal)) * speed * slopeSurfaceTiltFactor;
			// Damping scaled to 30 fps. At 30 fps each frame keeps 1 − 0.065 = 93.5% of the slide
			// vector.
			slopeMoveVector *= 1f - (driftCoefficient * Time.deltaTime * 30f);
			// The push along the waypoint segment applies only while the controller touched
			// something last move.
			if (controller.collisionFlags != CollisionFlags.None) slopeMoveVector += (nextPoint - lastPoint).normalized *
				driftCoefficient * Time.deltaTime * 30f;
			// Forward input scales the slide through (2 + iV), which ranges from 1 when pulling
			// back to 3 when pushing forward.
			float iV = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical);
			if (cnSystemMessageManager.IsSysPopUp()) iV = 0f;
			Vector3 downSpeed = slopeMoveVector * fTilt * (2f + iV) * speed * slopeInputFactor;

			// Turn towards the slope direction, steered by horizontal input.
			float currentAngle = transform.eulerAngles.y;
			Quaternion dirQ = Quaternion.LookRotation(nextPoint - lastPoint, Vector3.up);
			
			// Turns toward the segment's yaw plus up to ±35° of horizontal steering, at a rate of
			// 1.8 × deltaTime per frame.
			kRotation = Quaternion.Euler(0f, Mathf.LerpAngle(currentAngle, dirQ.eulerAngles.y + iH * 35f, 1.8f * Time.deltaTime), 0f);
			transform.rotation = kRotation;

			// Side shift is up to 0.3 × 10 = 3 units per second at full horizontal input.
			Vector3 slideMove = transform.right * iH * slopeInputFactor * 10f;
			// Sends on a direction change, an expired interval or a large angle change, but only
			// after the minimum gap and while sending is enabled.
			if (iLastMoveDirNum != iMoveDirNum || ((Time.time - fLastSendTime > fPacketSendInterval) || ((Mathf.Abs(fCurAngle - fLastSendAngle) >= fMinAngleInterval))))
			{
				if ((Time.time - fLastSendTime > fPacketMinInterval && bEnableSendPacket == true))
				{
					fLastSendAngle = fCurAngle;
					fLastSendTime = Time.time;

					iLastMoveDirNum = iMoveDirNum;

					LastMovePos = transform.position;

					sP_CL2FE_REQ_PC_SLOPE _s = new sP_CL2FE_REQ_PC_SLOPE();
					_s.iSlopeID = enCol.currentSlope.objectId;

					// Convert the position from client to server coordinates
					Vector3 mypos = transform.position;
					CoordUtil.ClientToServer(ref _s.iX, ref _s.iY, ref _s.iZ, ref mypos);

					_s.cKeyValue = (byte)iMoveDirNum;
					// The angle sent is the path yaw minus 180. Speed is fTilt × 100 as an
					// integer.
					_s.iAngle = (int)(dirQ.eulerAngles.y - 180f);
					_s.iSpeed = (int)(fTilt * 100f);

					_s.fVX = slopeMoveVector.x;
					_s.fVZ = slopeMoveVector.y;
					_s.fVY = slopeMoveVector.z;

					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SLOPE)), (int)E_eTYPE.CL2FE_REQ_PC_SLOPE, _s);
				}
			}
			
			Vector3 performance = downSpeed + slideMove;

			// A constant downward speed keeps the controller pressed onto the slope.
			performance.y -= fGravity;
			
			controller.Move(performance * Time.deltaTime);

			float curH = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Horizontal);
			float curV = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical);

			// Computed after the move, so this value is the one compared at the next frame's send
			// check.
			iMoveDirNum = AvatarUtil.GetDirNum((int)(curH * 100f), (int)(curV * 100f));

			if (cnSystemMessageManager.IsSysPopUp() || !bInputEnable) iMoveDirNum = 0;
			// No contact means the avatar left the slope. Jump(0) clears the collision state, so
			// this branch no longer applies next frame.
			if (controller.collisionFlags == CollisionFlags.None)
			{
				ani.AvatarSlope(0);

				// Left the slope surface: fall off
				this.Jump(0);
			}
			else
			{
				ani.AvatarSlope(1);
			}

			// ResetCollisionVariables runs first: it returns the type to None (slope is not one of
			// the kept modes) and clears the collision state. Then the jump uses the attribute
			// height converted to client units.
			if (bInputEnable && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Jump) &&
				cntutorialscript.IsLock(cntutorialscript.eLock.Jump) == false && !cnSystemMessageManager.IsSysPopUp())
			{
				ResetCollisionVariables();
				Jump(CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight));
			}

			return true;
		}
		else if (moveType == cnAvatarStatus.MoveType.EpRope && enCol.currentRope)
		{
			// Rope mode. Type 2 ropes are climbed with vertical input. Type 0 and other ropes use
			// horizontal input with opposite sign conventions. iDir 1 or 2 goes to both the packet
			// key and the animation.
			float iH = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Horizontal);
			float iV = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical);
			if (cnSystemMessageManager.IsSysPopUp() || !bInputEnable) { iH = 0f; iV = 0f; }

			float fSpeed;
			int iDir = 0;
            if ( enCol.currentRope.moveType == 2 )
            {
                if ( iV  < 0 )
                {
                    fSpeed = -1f;
					iDir = 2;
				} 
				else if( iV > 0 )
				{
					fSpeed = 1;
					iDir = 1;
				}
				else
				{
					fSpeed = 0;
					iDir = 0;
				}
            }
            else if ( enCol.currentRope.moveType == 0 )
            {
                if ( iH > 0 )
                {
                    fSpeed = -1f;
					iDir = 1;
				} 
				else if( iH < 0 )
				{
					fSpeed = 1;
					iDir = 2;
				}
				else
				{
					fSpeed = 0;
					iDir = 0;
				}
            }
            else
            {
                if ( iH < 0 )
                {
                    fSpeed = -1f;
					iDir = 1;
				} 
				else if( iH > 0 )
				{
					fSpeed = 1;
					iDir = 2;
				}
				else
				{
					fSpeed = 0;
					iDir = 0;
				}
            }
	
            // Travelled length moves by rope speed × sign × deltaTime and is clamped to [0, total
            // length]. For example, speed 2 for 0.05 s adds 0.1.
            fMoveLength += enCol.currentRope.speed * fSpeed * Time.deltaTime;

            if ( fMoveLength < 0f )
            {
                fMoveLength = 0f;
            }

            if ( fMoveLength > fMaxDistance )
            {
                fMoveLength = fMaxDistance;
            }

            Vector3 vPos = new Vector3( 0f, 0f, 0f);

			Vector3 vLook = new Vector3( 0f, 0f, 0f);
			Vector3 vCurPosition = Vector3.zero;
            // If the rope cannot give a position for this length, vCurPosition stays zero and the
            // avatar does not move.
            if ( enCol.currentRope.GetLengthPosition( fMoveLength, fMaxDistance, ref vPos, ref vLook))
            {
                Logger.Log("Find current Rope Position :"+vPos.ToString());
                
                if ( enCol.currentRope.moveType == 2 )
                {
                    // These offsets mirror the ones in StartRope, so the same hand point stays on
                    // the rope: 1.2 radii forward and one height down for type 2, 1.1 heights down
                    // for the others.
                    vCurPosition = vPos - transform.position - transform.forward * controller.radius * 1.2f - Vector3.up * controller.height * 1f;
                }
                else
                {
                    vCurPosition = vPos - transform.position  - Vector3.up * controller.height * 1.1f;
                }
            }
		
			Vector3 kUpVector = Vector3.up;
			bool bWalking = false;
			
			// On non-vertical ropes the avatar faces across the rope tangent. Type 0 uses the
			// opposite side.
			if ( enCol.currentRope.moveType != 2 )
            {
                Vector3 vDir2 = Vector3.Cross(vLook,kUpVector);

                if ( enCol.currentRope.moveType == 0 )
                {
                    transform.LookAt( -vDir2 + transform.position );
                }
                else
                {
                    transform.LookAt( vDir2 + transform.position );
                }

                fCurAngle = transform.rotation.eulerAngles.y;
            }
            else
            {
                // On type 2 ropes, horizontal input turns the avatar around the rope at 90° per
                // second.
                fCurAngle -= iH * Time.deltaTime * 90f;
                transform.rotation = Quaternion.Euler( 0f, fCurAngle, 0f );
                
                if ( iH != 0 )
                {
                	bWalking = true; 
                    Logger.Log("Rotation : "+fCurAngle.ToString());
                }
            }

            // Animation state 3 is used only when turning on a type 2 rope.
            if ( bWalking &&  iH != 0 )
            {
            	ani.AvatarRope( enCol.currentRope.moveType, 3 );
            } else
            {
            	ani.AvatarRope( enCol.currentRope.moveType, iDir );
            }
            
            controller.Move(vCurPosition - Vector3.one * 0.000001f);
			
			// Sends on interval expiry or on a change of direction or angle, but never sooner
			// than the 0.04 s minimum gap and only while sending is enabled.
			if (((Time.time-fLastSendTime > fPacketSendInterval) || fLastRopeDir != fSpeed || Mathf.Abs(fCurAngle - fLastSendAngle) >= fMinAngleInterval) && bEnableSendPacket && Time.time-fLastSendTime > fPacketMinInterval)
            {
                fLastSendTime = Time.time;
                fLastRopeDir = fSpeed;
                fLastSendAngle = fCurAngle;
                
                sP_CL2FE_REQ_PC_ROPE _s = new sP_CL2FE_REQ_PC_ROPE();
                _s.iCliTime = GameFrame.uiServerTime;

                Vector3 myPos = transform.position;
                Vector3 vRopeDir = vCurPosition.normalized;
                CoordUtil.ClientToServer( ref _s.iX, ref _s.iY, ref _s.iZ, ref myPos);
                CoordUtil.ClientToServerF( ref _s.fVX, ref _s.fVY, ref _s.fVZ, ref vRopeDir);

                _s.iAngle = (int)transform.rotation.y;
                _s.iSpeed = (int)(enCol.currentRope.speed * Mathf.Abs(fSpeed) * 100f);
                _s.cKeyValue = (byte)iDir;
                _s.iRopeID = enCol.currentRope.objectId;

                CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ROPE)), (int)E_eTYPE.CL2FE_REQ_PC_ROPE, _s);
            }

			// SetMoveType(None) must come before ResetCollisionVariables, because that method
			// returns immediately in rope mode. Pulling back drops with zero force; otherwise the
			// avatar makes a full jump.
			if (bInputEnable && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Jump) &&
				cntutorialscript.IsLock(cntutorialscript.eLock.Jump) == false && !cnSystemMessageManager.IsSysPopUp())
			{
				if (ani) { ani.AvatarClimb(-1, 0); ani.ShowPistol(); }
				SetMoveType(cnAvatarStatus.MoveType.None);
				ResetCollisionVariables();
				if (ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical) < 0f)
				{
					Jump(0);
				}
				else
				{
					Jump(CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight));
				}
			}
            return true;
		}
		else if (moveType == cnAvatarStatus.MoveType.EpZipline)
		{
			// Zipline mode. The accessory is switched on again every frame while riding.
			avstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.ImpactAccessory, true);

	        if (hand == null)
	        {
	            hand = AvatarUtil.FindObjectByName(avstatus.Model, "Bip01 L Hand");
	        }

	        if (Toe == null)
	        {
	            Toe = AvatarUtil.FindObjectByName(avstatus.Model, "Bip01 L Toe0");
	        }
	       
	        // Recomputed each frame because the animation moves the hand relative to the toe.
	        fZipHeight = (hand.position - Toe.position).y;

			Vector3 vChange = new Vector3( 0f, 0f, 0f);
            // Position is a linear blend from zipFrom to zipTo by fMoveLength / fMaxDistance. For
            // example, a 20-unit line at speed 5 is halfway after 2 s.
            fMoveLength += fZipSpeed * Time.deltaTime;

			Vector3 nextUserPos = (zipTo - zipFrom) * fMoveLength / fMaxDistance + zipFrom ;

			controller.Move(  nextUserPos  - transform.position - Vector3.one * 0.000001f);

				// After moving, lowers the avatar by the hand height so the hand sits on the line.
				vChange = transform.position;
				vChange.y -= fZipHeight;
				transform.position = vChange;

            // The packet is built every frame but sent only when the condition below passes.
            sP_CL2FE_REQ_PC_ZIPLINE _s = new sP_CL2FE_REQ_PC_ZIPLINE();
            CoordUtil.ClientToServer( ref _s.iStX, ref _s.iStY, ref _s.iStZ, ref zipFrom);

            _s.fMovDistance = fMoveLength;
            _s.fMaxDistance = fMaxDistance;

            CoordUtil.ClientToServerF( ref _s.fVX, ref _s.fVY, ref _s.fVZ, ref zipvectorTo);

            _s.iAngle = (int)transform.rotation.y;
            _s.iRollMax = 30;
            _s.iRoll = 0;
            _s.iSpeed = (int)(fZipSpeed * 100);
			_s.bDown = 0;

	        vChange = new Vector3( transform.position.x, transform.position.y, transform.position.z);
            CoordUtil.ClientToServer( ref _s.iX, ref _s.iY, ref _s.iZ, ref vChange);

			bool bReady = false;

			ani.AvatarZipline(1);
			// At the end of the line: clamp to the end, drop with Jump(0), leave zipline mode and
			// hide the accessory. bReady forces this final packet to be sent.
			if( fMaxDistance < fMoveLength)
			{
				bReady = true;
				
				fMoveLength = fMaxDistance;
				_s.fMovDistance = fMoveLength;
				if( ani) ani.ShowPistol();
				
				ani.AvatarZipline(0);
				
				Jump(0);
				
				SetMoveType(cnAvatarStatus.MoveType.None);
				
				avstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.ImpactAccessory, false);
			}

			// Jump lets go early. bDown = 1 marks the release in the packet.
			if (bInputEnable && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Jump) &&
				cntutorialscript.IsLock(cntutorialscript.eLock.Jump) == false && !cnSystemMessageManager.IsSysPopUp())
			{
				SetMoveType(cnAvatarStatus.MoveType.None);
				avstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.ImpactAccessory, false);
				
				if( ani) ani.ShowPistol();
				ani.AvatarZipline(0);
				Jump(0);			

				_s.bDown = 1;
			}
			
            // Sends after the minimum gap, or always for the end-of-line packet when sending is
            // enabled.
            if ( Time.time-fLastSendTime > fPacketMinInterval || (bReady && bEnableSendPacket) )
            {
                CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ZIPLINE)), (int)E_eTYPE.CL2FE_REQ_PC_ZIPLINE, _s);
                fLastSendTime = Time.time;
                
            }

			// Turns toward the line's horizontal direction at a slerp rate of 4 × deltaTime.
			kMovement = zipvectorTo * fZipSpeed;
			if (kMovement.magnitude > 0.1f)
			{
				kMovement.y = 0f;
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(kMovement, Vector3.up), Time.deltaTime * 4f);
			}

			return true;
		}
		else if (moveType == cnAvatarStatus.MoveType.BroomStick)
		{
			// Broom mode. Each frame moves at most fBroomSpeed × deltaTime, capped at the
			// remaining distance so it never overshoots. For example, 2 units away at speed 10
			// with deltaTime 0.05 moves 0.5.
			kMovement = vBroomTo - transform.position;
			float fTotal = kMovement.magnitude;
			kMovement.Normalize();

			kMovement *= Mathf.Min(fBroomSpeed * Time.deltaTime, fTotal);
			
			controller.Move(kMovement - Vector3.one * 0.000001f);
			// Turns only while the broom has speed, using the last stored horizontal direction.
			if (fBroomSpeed > 0.0001f)
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(kBroomDir, Vector3.up), Time.deltaTime * 4f);	
			
			return true; 
		}
		else if (moveType == cnAvatarStatus.MoveType.EpLauncher)
		{
			// Launcher mode. Horizontal speed is fMaxDistance, the horizontal length of the launch
			// vector, along the facing direction. Vertical speed falls by gravity and is capped at
			// -fGravity.
			kMovement = Vector3.forward;
			kMovement = transform.TransformDirection( kMovement);
			kMovement.Normalize();

			kMovement.x = kMovement.x * fMaxDistance;
			kMovement.z = kMovement.z * fMaxDistance;

			fVelocityZ -= fGravity * Time.deltaTime;
				
			if ( fVelocityZ < -fGravity)
			{
				fVelocityZ = -fGravity;
			}
			kMovement.y = fVelocityZ;
				
			CollisionFlags cflag = controller.Move(kMovement * Time.deltaTime - Vector3.one * 0.000001f);

			sP_CL2FE_REQ_PC_LAUNCHER _s = new sP_CL2FE_REQ_PC_LAUNCHER()
			{
				iSpeed = (int)(fVelocityZ * 100),
				iAngle = (int) fCurAngle
			};
			
            CoordUtil.ClientToServer( ref _s.iVX, ref _s.iVY, ref _s.iVZ, ref zipvectorTo);

            
			// Touching ground or a wall ends the launch: the velocity fields are zeroed, upward
			// speed is cut to 0, a final packet is sent, and Jump(0) hands over to normal falling.
			if ((cflag & CollisionFlags.Below) != CollisionFlags.None ||
				(cflag & CollisionFlags.Sides) != CollisionFlags.None)
			{
				Logger.Log("CollideBelow");
				
				SetMoveType(cnAvatarStatus.MoveType.None);
				
				Vector3 vPacket = new Vector3(transform.position.x,transform.position.y,transform.position.z);
				              
				zipvectorTo = new Vector3( 0f, 0f, 0f);
				CoordUtil.ClientToServer( ref _s.iVX, ref _s.iVY, ref _s.iVZ, ref zipvectorTo);   
				CoordUtil.ClientToServer( ref _s.iX, ref _s.iY, ref _s.iZ, ref vPacket);
				if( fVelocityZ > 0f)
					fVelocityZ = 0f;

				_s.iSpeed = (int)(fVelocityZ * 100);
				
				CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_LAUNCHER)), (int)E_eTYPE.CL2FE_REQ_PC_LAUNCHER, _s);

				if( ani) ani.ShowPistol();
				
				Logger.Log("End Eplauncher");
 
				fLastSendTime = Time.time;
				
				Jump(0);
			}	
			else if (Time.time-fLastSendTime > fPacketMinInterval && bEnableSendPacket)
			{
				// Mid-flight packets go out at the minimum interval, and the pistol is hidden
				// during flight.
				Vector3 vPacket = new Vector3(transform.position.x,transform.position.y,transform.position.z);
				CoordUtil.ClientToServer( ref _s.iX, ref _s.iY, ref _s.iZ, ref vPacket);          
				          
				CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_LAUNCHER)), (int)E_eTYPE.CL2FE_REQ_PC_LAUNCHER, _s);

				if( ani) ani.HidePistol();

				fLastSendTime = Time.time;
				Logger.Log("Run Eplauncher "+Time.time+" "+fLastSendTime+" "+fPacketMinInterval+" "+ (Time.time-fLastSendTime));
			}

			return true;
		}
        else if (moveType == cnAvatarStatus.MoveType.Dash)
        {
			// Dash mode. The dash lasts 0.5 s. Direction codes 1, 8 and 2 dash forward and any
			// other code dashes backward, using the code left by the previous frame.
			fDashTime -= Time.deltaTime;
			
	        Logger.Log("moveType == cnAvatarStatus.MoveType.Dash fDashTime "+fDashTime.ToString());

			Vector3 vDashDirection = Vector3.zero;

			if (iMoveDirNum == 1 || iMoveDirNum == 8 || iMoveDirNum == 2 )
				vDashDirection.z = 1;
			else
				vDashDirection.z = -1;
			kMovement = transform.TransformDirection( vDashDirection);
			
			kMovement.Normalize();
			kMovement *= DashSpeed;
			
			
			if( fDashTime > 0f && (Time.time - fLastSendTime > fPacketSendInterval) && (Time.time - fLastSendTime > fPacketMinInterval) && bEnableSendPacket) 
			{
	            sP_CL2FE_REQ_PC_LAUNCHER _s = new sP_CL2FE_REQ_PC_LAUNCHER()
	            {
	                iSpeed = (int)(DashSpeed * 100),
	                iAngle = (int)fCurAngle - 180
	            };
	
	            Vector3 dashDestination = transform.position + kMovement * (_s.iSpeed / 100f);
	            CoordUtil.ClientToServer( ref _s.iVX, ref _s.iVY, ref _s.iVZ, ref dashDestination);
	            
	            Vector3 vPacket = new Vector3(transform.position.x, transform.position.y, transform.position.z);

	            zipvectorTo = new Vector3(0f, 0f, 0f);
	            CoordUtil.ClientToServer(ref _s.iX, ref _s.iY, ref _s.iZ, ref vPacket);

	            // Client time carries the remaining dash time in milliseconds plus one. For
	            // example, 0.3 s left gives 301.
	            _s.iCliTime = (ulong)(1+ (int)(fDashTime * 1000));
	            
	            fLastSendTime = Time.time;
	            
	            CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_LAUNCHER)), (int)E_eTYPE.CL2FE_REQ_PC_LAUNCHER, _s);

				// The dash animation is triggered only on frames that send a packet.
				if ( iMoveDirNum == 1 || iMoveDirNum == 8 || iMoveDirNum == 2 )
					ani.AvatarDash( 1);
				else
					ani.AvatarDash( 2);
			}
			
			// When time runs out this returns false, so the same ForceUpdate goes on to
			// SkillUpdate and normal movement.
			if (fDashTime < 0f)
			{
                SetMoveType( cnAvatarStatus.MoveType.None);
				ani.AvatarDash( 0);
                return false;
			}
             else
			 {
				controller.Move(kMovement * Time.deltaTime - Vector3.one * 0.000001f);
			 }

             return true;
        }

		return false;

	}

	/// <summary>
	/// Runs one movement step for the avatar. It is called once per frame by something outside this
	/// file.
	/// </summary>
	public void ForceUpdate()
	{
		// The planet hook gets vertical speed, jump flag and grounded time by reference, so its
		// changes carry into later frames. A true return skips all other movement.
		if (NebulaPlanetSupport.Move(this, bInputEnable, ref fVelocityZ, ref bJumpFlag, ref lastGroundedTime))
			return;

		// For the own avatar, movement is frozen while the free camera is on.
		if (null != ownStatus && Cached.FreeCamera.isEnabled)
			return;

		// Previous water states are kept: the collision flag for the raycast recheck below, and
		// the animator's flag for the enter and leave sounds.
		bool bPreWater = bWater;
		bMoveFlag = false;
		bWater = false;
		bool bPreAniWater = ani.bWater;

		// Until play is ready, vertical speed is held at zero so no fall builds up.
		if (!GameFrame.IsReadyForPlay())
		{
			fVelocityZ = 0;
			return;
		}
	
		// During tutorial events facing slerps toward kTargetAngle. Otherwise the target follows
		// the current rotation, so an event starts from the current facing.
		if (cntutorialscript.IsEvent())
		{
			kRotation = Quaternion.Slerp(kRotation, kTargetAngle, Time.deltaTime * 4f);
			transform.rotation = kRotation;
		}
		else kTargetAngle = transform.rotation;
		
		// SkillUpdate runs only if EpUpdate declined the frame. Camera, shadow, name tag and
		// container still update before returning.
		if (EpUpdate() || SkillUpdate())
		{
			if (null == PlayerCamera)
				PlayerCamera = (cnPlayerCamera)Camera.main.GetComponent(typeof(cnPlayerCamera));
			if( PlayerCamera)
				PlayerCamera.PositionUpdate();
			if( shadow)
				shadow.OnUpdate();
	        pPrintName.PositionUpdate();

			if (null != ownStatus.container)
				ownStatus.container.ForceUpdate();

			return;
		}

		// Climbing is tried only after the special modes and skill declined the frame.
		if (ClimbUpdate())
		{
			if (null == PlayerCamera)
				PlayerCamera = (cnPlayerCamera)Camera.main.GetComponent(typeof(cnPlayerCamera));
			if (PlayerCamera)
				PlayerCamera.PositionUpdate();
			if (shadow)
				shadow.OnUpdate();
	        pPrintName.PositionUpdate();
			if (null != ownStatus && null != ownStatus.container)
				ownStatus.container.ForceUpdate();
			return;
		}

		// Normal movement starts here. Run speed comes from the attribute, converted from server
		// to client units.
		kMovement = Vector3.zero;
		float fSpeed = CoordUtil.Distance_SToC(avstatus.CurAttrib.iRunSpeed);

		iMoveDirNum = 0;

		// Input moves the avatar only when it is alive, not under time-buff conditions 5 or 6,
		// allowed to send and in move type None.
		if (bInputEnable && !cnSystemMessageManager.IsSysPopUp() && status.iCurHP > 0 && status.iTimeBuffCondition != 6 && status.iTimeBuffCondition != 5 && bEnableSendPacket && moveType == cnAvatarStatus.MoveType.None)
		{
			Vector3 move = new Vector3(ConfigurableInput.GetAxis(ConfigurableInput.Axis.Horizontal), 0f, ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical));
			cntutorialscript.FilterInput(ref move);

			// Outside the tutorial, auto-run supplies forward input when there is none, and any
			// manual input turns auto-run off.
			if (cntutorialscript.bTutorial == false)
			{
				if (move.magnitude == 0f)
				{
					if (bAutoRun)
					{
						move.z = 1f;
					}
				}
				else if (bAutoRun)
				{
					// any manual input cancels auto-run
					bAutoRun = false;
				}
			}
			
			// Any input with a backward component halves the speed, for example 8 to 4.
			if (move.z < 0)
			{
				fSpeed *= 0.5f;
			}

			// Converts the input from local to world space using the current facing.
			kMovement = transform.TransformDirection(move);
			// A wall jump restores full speed, undoing the backward halving. It keeps the jump's
			// own direction when there is no input or within 0.35 s of takeoff.
			if( bDJumpFlag) // Wall jumping.
			{
				fSpeed = CoordUtil.Distance_SToC(avstatus.CurAttrib.iRunSpeed);
				if (move.magnitude <= 0 || Time.time - fDJumpStartTime < DJUMP_STEER_DELAY)
				{
					// Keep the wall jump's flight direction without input or shortly after takeoff.
					kMovement = dJumpVector;
				}
			}

			if (kMovement.magnitude > 0f)
			{
				// Applies any yaw that SetAngle stored while the avatar was standing.
				transform.rotation = kRotation;
				bMoveFlag = true;
				iMoveDirNum = AvatarUtil.GetDirNum((int)(move.x * 100), (int)(move.z * 100));

				ani.AvatarMove(iMoveDirNum);
			}
			else
			{
				iMoveDirNum = 0;
				if (status.iCurHP > 0)
				{
					ani.AvatarStand();
				}
			}
			
			// Normalized so diagonal input is not faster. Speed is applied later, at the x and z
			// scaling.
			kMovement.Normalize();

			// Ground jumps are allowed only when not already airborne and not in water.
			if (!bJumpFlag && false == ani.bWater)
			{
				if ( eUserSkill.Normal ==  localized.UserSkill)
				{
					Skill.ForceUpdate();
				}
				
				if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Jump) && GameCondition.IsCoolTime(3) == false &&
					cntutorialscript.IsLock(cntutorialscript.eLock.Jump) == false)
				{
					// Starting both cooldown slots 3 and 4 stops a wall jump from immediately
					// following a ground jump.
					GameCondition.SetUpdateCoolTime(3);
					GameCondition.SetUpdateCoolTime(4);
					float fHeight = CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight);

					// A ground jump clears any leftover wall-jump direction and flag.
					dJumpVector = Vector3.zero;
					bDJumpFlag = false;

					Jump(fHeight);
					CnEvent.SendEvent(new CnEvent(2, 4, (int)cnMainGame.FuncType.SendToTutorialEvent) { [0] = 5, [1] = (int)cntutorialscript.eCheckEvent.JumpEvent });
				}
			}
			else if (bJumpFlag && false == ani.bWater && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Jump) &&
								GameCondition.IsCoolTime(4) == false && cntutorialscript.IsLock(cntutorialscript.eLock.Jump) == false &&
								bEnableSideJump == true && localized.sidejump == eSideJump.Normal)
			{
				// Airborne wall jump. It needs side contact on the previous frame, cooldown slot 4
				// free, and the side-jump option on.
				Vector3 contactPointNormal = enCol.contactPointNormal;
				float wallJumpDot = Vector3.Dot(transform.forward, contactPointNormal);
				// Requires all three: the contact normal's vertical part under 0.35; input pushing
				// into the wall (dot below −0.35); and facing between 60° and 120° from the
				// normal, so the avatar runs roughly along the wall.
				if (Mathf.Abs(contactPointNormal.y) < DJUMP_STEER_DELAY &&
					Vector3.Dot(contactPointNormal, kMovement) < -0.35f && // input direction is "into the wall"
					wallJumpDot > -0.5f && wallJumpDot < 0.5f) // take-off angle is not parallel with wall
				{
					// Reject a jump off a wall facing the same way as the last one.
					Vector3 normalXZ = contactPointNormal;
					// The flattened normal is compared with the last wall used. A dot of 0.6 or
					// more (within about 53°) counts as the same wall and is rejected until the
					// next landing.
					normalXZ.y = 0; normalXZ.Normalize();
					if (lastWallJumpNormal == Vector3.zero || Vector3.Dot(normalXZ, lastWallJumpNormal) < WALLJUMP_SAMEDIR_DOT)
					{
						lastWallJumpNormal = normalXZ;

						GameCondition.SetUpdateCoolTime(4);
						PriteLioSkillBuffIcon.TriggerWallJump(GameCondition.GetCoolTimeMax(4));
					
					// A wall jump goes 2 units higher than a normal jump. The sign of the cross
					// product's y picks the left or right animation in DoubleJump.
					float fHeight = CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight) + 2.0f;
					Vector3 cross = Vector3.Cross(transform.forward, contactPointNormal);

					// The flight direction is the wall's normal with its vertical part removed.
					dJumpVector = contactPointNormal;
					dJumpVector.y = 0;

					DoubleJump(fHeight, cross);
					
					// UnityEngine.Random.Range with integers excludes the upper bound, so the
					// sound index is 1 or 2.
					SoundUtil.PlaySoundAtPoint(string.Format("FFRSound^Character^SFX_WallJump0{0}.wav", UnityEngine.Random.Range(1,3)), transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
					}
				}
			}
		}
		else if (bAutoRun && !cnSystemMessageManager.IsSysPopUp() && status.iCurHP > 0 && status.iTimeBuffCondition != 6 && status.iTimeBuffCondition != 5 && bEnableSendPacket)
		{
			// This auto-run branch runs when the input branch is blocked. It moves forward only in
			// main game mode and cancels auto-run anywhere else.
			if (GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame))
			{
				Vector3 move = Vector3.zero;
				move.z = 1f;

				kMovement = transform.TransformDirection(move);

				if (kMovement.magnitude > 0f)
				{
					transform.rotation = kRotation;
					bMoveFlag = true;

					iMoveDirNum = AvatarUtil.GetDirNum((int)(move.x * 100), (int)(move.z * 100));

					ani.AvatarMove(iMoveDirNum);
				}
				else
				{
					iMoveDirNum = 0;
					if (status.iCurHP > 0)
					{
						ani.AvatarStand();
					}
				}

				kMovement.Normalize();
			}
			else
			{
				bAutoRun = false;
			}
		}

		// Scales only the horizontal axes. The vertical axis comes from fVelocityZ below.
		kMovement.x = kMovement.x * fSpeed;
		kMovement.z = kMovement.z * fSpeed;

		// Vehicle 4 halves both the gravity and the fall speed cap, for example a cap of 5 instead
		// of 10.
		float fGravity_Scalar = ani != null && ani.iVehicle == 4 ? 0.5f : 1f; // lighter gravity when flying for better control
		// Gravity builds up only if the previous move did not end grounded.
		if (false == bGround)
			fVelocityZ -= fGravity * fGravity_Scalar * Time.deltaTime;

        if (fVelocityZ < -fGravity * fGravity_Scalar)
            fVelocityZ = -fGravity * fGravity_Scalar;
		kMovement.y = fVelocityZ;
		
		// Surface sliding may rewrite kMovement. A slide switches the avatar to the standing
		// animation.
		enCol.CalculatePlatformVectors(transform);
		bool isSliding = enCol.HandleSurfaceSliding(controller, controller.slopeLimit, slideSpeedModifier, ref kMovement);
		if (isSliding) ani.AvatarStand();

		// Walking off a ledge counts as a jump once falling passes half the cap, or rising exceeds
		// an eighth of it (−5 or 1.25 with gravity 10). After about 0.5 s of free fall the first
		// case triggers.
		if( fVelocityZ < -fGravity/2f && !bJumpFlag && !bGround && enCol.currentPlatform == null)
		{
			this.Jump(fVelocityZ);
		}
		else if ( fVelocityZ > fGravity/8f && !bJumpFlag && !bGround && enCol.currentPlatform == null)
		{
			this.Jump(fVelocityZ);
		}
		else if (bJumpFlag && enCol.currentPlatform != null)
		{
			// Touching a platform while airborne lands immediately, with the same landing handling
			// as below.
			fVelocityZ = 0;
			bGround = true;

			if (bJumpFlag && status.iCurHP > 0)
			{
				if (bMoveFlag && !bDJumpFlag)
				{
					if (ani) ani.LandRun();
				}
				else
				{
					iLastMoveDirNum = -1;
					if (ani) ani.Landing();
				}
					
				fLastSendTime = 0;
			}
			
			bJumpFlag = false;
			bDJumpFlag = false;
			dJumpVector = Vector3.zero;
			lastWallJumpNormal = Vector3.zero;
		}

		// Fires the pad jump only when both the radius flag and the standing flag are set, then
		// clears them.
		if ( bStandingOnJumppadFlag == true && bInsideJumppadRadiusFlag == true)
		{
			Jump(currentJumppadPower);
			JumpPadPacket();
			bInsideJumppadRadiusFlag = false;
			bStandingOnJumppadFlag = false;
		}
		
		// Moving platforms etc
		transform.position += enCol.platformMoveDelta + enCol.busMoveDelta + enCol.beltMoveDelta + enCol.rotatingPlatformOffset + enCol.terrainCorrection;
		// A bus that moved more than one unit this frame cancels vertical motion.
		if (enCol.currentBus && enCol.busMoveDelta.magnitude > 1f)
        {
            kMovement.y = 0;
            fVelocityZ = 0;
        }

		// Apply Move
		controller.Move(kMovement * Time.deltaTime - Vector3.one * 0.000001f);
        enCol.ResetVariables();

        // Sent after the move, so the packet carries the post-move position.
        if (status.iCurHP > 0 && bEnableSendPacket == true)
		{
            MovePacket(fSpeed);
        }

		bGround = false;
		// A grounded slide does not count as landing. On landing, LandRun plays if moving and not
		// wall jumping; otherwise Landing plays and iLastMoveDirNum becomes -1. Zeroing
		// fLastSendTime also forces the next packet.
		if ((controller.collisionFlags & CollisionFlags.Below) != CollisionFlags.None && !enCol.sliding)
		{
				fVelocityZ = 0f;
				bGround = true;
				lastGroundedTime = Time.time;
				
				if (bJumpFlag && status.iCurHP > 0)
				{
					if (bMoveFlag && !bDJumpFlag)
					{
						if (ani) ani.LandRun();
					}
					else
					{
						iLastMoveDirNum = -1;
						if (ani) ani.Landing();
					}

					fLastSendTime = 0;
				}
				
				bJumpFlag = false;
				bDJumpFlag = false;
				dJumpVector = Vector3.zero;
				lastWallJumpNormal = Vector3.zero;
		}

		// Side contact during this move allows a wall jump on the next frame.
		bEnableSideJump = false;
		if ((controller.collisionFlags & CollisionFlags.Sides) != CollisionFlags.None)
		{
			bEnableSideJump = true;
		}

		// Just after leaving water, a ray from 2 units above the avatar checks downward. It keeps
		// the water state if a Water collider lies within 2.5 units of the origin, about 0.5 below
		// the feet. Layers 8, 9, 10 and 14 are ignored.
		if (!bGround && !bWater && bPreWater)
		{
			const int iLayerMask = ~((1 << 8) | (1 << 9) | (1 << 10) | (1 << 14));
			const float fUp = 2f;

			RaycastHit rayHit;
			bool bRayCast = Physics.Raycast(transform.position + Vector3.up * fUp, Vector3.down, out rayHit, fUp + 2f, iLayerMask);
			if (bRayCast && rayHit.collider && rayHit.collider.CompareTag("Water") && rayHit.distance < 2.5f)
			{
				Logger.Log("Force set water!!!!");
				bWater = true;
			}
		}
	
		if(ani != null)
		{
			ani.AvatarWater( bWater && (ani.iVehicle==0));
		}

		// The enter and leave sounds play on a change from the animator's water flag read at the
		// start of the frame.
		if((bPreAniWater != bWater) && (status.iCurHP > 0 && (ani.iVehicle==0)))
		{
			if (bWater)
			{	
				SoundUtil.PlaySoundAtPoint( "Sound/SFX_Landing_Water.wav", transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
			}
			else
			{
				SoundUtil.PlaySoundAtPoint( "Sound/SFX_EmergeWater.wav", transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
			}
		}

		// The auto-run key toggles auto-run outside the tutorial.
		if (bInputEnable && !cntutorialscript.bTutorial && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.AutoRun))
		{
			Logger.Log("autorun ");
			bAutoRun = !bAutoRun;
			
		}

		// At terminal speed, an unchanged height since the previous such frame means the avatar is
		// stuck, so it is treated as landed. fOldY updates only in this state.
		if (bJumpFlag && fVelocityZ <= -fGravity)
		{
			if (fOldY == transform.position.y)
			{
				// Stuck while falling: treat as landed.
				fVelocityZ = 0f;
				bGround = true;
				
				if (bJumpFlag && status.iCurHP > 0)
				{
					if (bMoveFlag)
					{
						if (ani) ani.LandRun();
					}
					else
					{
						iLastMoveDirNum = -1;
						if (ani) ani.Landing();
					}

					fLastSendTime = 0;
				}
				
				bJumpFlag = false;
				enCol.sliding = false;
				lastWallJumpNormal = Vector3.zero;
			}

			fOldY = transform.position.y;
		}
		
		if( null == PlayerCamera)
			PlayerCamera = (cnPlayerCamera)Camera.main.GetComponent(typeof(cnPlayerCamera));
		if( PlayerCamera)
			PlayerCamera.PositionUpdate();
        pPrintName.PositionUpdate();
		if( shadow )
			shadow.OnUpdate();

		if (null != ownStatus.container)
			ownStatus.container.ForceUpdate();
	}


	/// <summary>
	/// Trigger colliders are ignored. The contact normal is kept for wall jumps, slope tilt and
	/// sliding.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.collider.isTrigger == false)
		{
			enCol.GetTerrainCorrection(transform.position, hit);
			enCol.contactPointNormal = hit.normal;
			HandleControllerCollision(hit.transform, hit.gameObject, hit);
		}
	}

	/// <summary>
	/// Sorts the hit by tag. Slopes and belts count only when the hit point is under 0.5 above the
	/// avatar's origin, ropes only when it is above 0.3. An untagged hit resets the collision state
	/// once the last priority hit time is in the past.
	/// </summary>
	void HandleControllerCollision(Transform t, GameObject go, ControllerColliderHit hit)
	{
		if (go.CompareTag("EpPlatformTrigger"))
		{
			enCol.HandlePlatformCollision(t);
		}
		else if (go.CompareTag("EpSlopeTrigger") && hit.point.y < transform.position.y + 0.5f)
		{
			if (enCol.HandleSlopeCollision(t)) StartEP(enCol.currentSlope);
		}
		else if (go.CompareTag("EpBeltTrigger") && hit.point.y < transform.position.y + 0.5f)
		{
			enCol.HandleBeltCollision(t);
		}
		else if (go.CompareTag("EpRopeTrigger") && hit.point.y > transform.position.y + 0.3f)
		{
			if (enCol.HandleRopeCollision(t)) StartEP(enCol.currentRope);
		}
		else if (go.CompareTag("EpJumppadTrigger"))
		{
			// Standing on a pad counts only after InsideJumppadRange has been called.
			if (bInsideJumppadRadiusFlag == true)
			{
				bStandingOnJumppadFlag = true;
				Logger.Log("EpJumppadTrigger ");
			}
			else
			{
				Logger.Log("EpJumppadTrigger faile");
			}
		}
		else if (go.CompareTag("Bus"))
		{
			enCol.HandleBusCollision(t);
		}
		else if (enCol.lastPriorityHitFrame < Time.time)
		{ // Exit EP.
			ResetCollisionVariables();
		}

		// Water is flagged even when another tag branch also ran.
		if (go.CompareTag("Water")) bWater = true;
	}

	public void ResetCollisionVariables()
	{
		// Does nothing in rope mode. Zipline, broom, dash and skill keep their mode, but their
		// collision references are still cleared.
		if (moveType == cnAvatarStatus.MoveType.EpRope) return;
		if (moveType != cnAvatarStatus.MoveType.EpZipline &&
			moveType != cnAvatarStatus.MoveType.BroomStick &&
			moveType != cnAvatarStatus.MoveType.Dash &&
			moveType != cnAvatarStatus.MoveType.Skill)
		{
			SetMoveType(cnAvatarStatus.MoveType.None);
		}

		enCol.currentSurface = null;
		enCol.currentBusSurface = null;
		enCol.currentPlatform = null;
		enCol.currentSlope = null;
		enCol.currentBus = null;
		enCol.currentRope = null;
		enCol.currentRopeSurface = null;
		enCol.currentBelt = null;
		enCol.currentBeltSurface = null;

		enCol.nonPriorityCollision = true;

		slopeMoveVector = Vector3.zero;
	}

	/// <summary>
	/// Arms the jumppad. The jump fires in ForceUpdate once the avatar also collides with the pad.
	/// </summary>
	public void InsideJumppadRange(float power)
	{
		bInsideJumppadRadiusFlag = true;
		currentJumppadPower = power;
		Logger.Log("InsideJumppadRange "+ transform.position.ToString());
	}

	public void JumpPadPacket()
	{
		if(false == bEnableSendPacket)
			return;

		SoundUtil.Playsound(this.transform, "sfx_bouncetech");

		Vector3 position = transform.position;
		// Called right after Jump(power), so the vertical velocity sent is the pad power.
		kMovement.y = fVelocityZ;
		jump_pad.iAngle = (int)fCurAngle - 180;
		jump_pad.cKeyValue = (byte)iMoveDirNum;
		CoordUtil.ClientToServer(ref jump_pad.iX, ref jump_pad.iY, ref jump_pad.iZ, ref position);
		CoordUtil.ClientToServer(ref jump_pad.iVX, ref jump_pad.iVY, ref jump_pad.iVZ, ref kMovement);
		CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_JUMPPAD)), (int)E_eTYPE.CL2FE_REQ_PC_JUMPPAD, jump_pad);

		fLastSendAngle = fCurAngle;
		fLastSendTime = Time.time;
		iLastMoveDirNum = iMoveDirNum;
		LastMovePos = transform.position;
	}

	/// <summary>
	/// Sends at most one packet per call, chosen in this order: a jump packet while airborne; idle
	/// packets relative to a bus, platform or belt, or a stop packet; then moving packets for those
	/// surfaces, or a plain move.
	/// </summary>
	void MovePacket(float speed)
    {
        if (iLastMoveDirNum != iMoveDirNum || (Time.time - fLastSendTime > fPacketSendInterval) || Mathf.Abs(fCurAngle - fLastSendAngle) >= fMinAngleInterval)
        {
            if ((Time.time - fLastSendTime > fPacketMinInterval))
			{
				if (bJumpFlag == true)
				{
					Vector3 position = transform.position;
					CoordUtil.ClientToServer(ref jump.iX, ref jump.iY, ref jump.iZ, ref position);
					CoordUtil.ClientToServer(ref jump.iVX, ref jump.iVY, ref jump.iVZ, ref kMovement);
					// For example, key 1 on a right wall jump (iJumpDir 2) is sent as 101.
					jump.cKeyValue = (byte)iMoveDirNum;
					jump.iAngle = (int)fCurAngle - 180;
					jump.iCliTime = 0;
					jump.iSpeed = (int)(speed * 100);
					
					// Wall jumps encode the jump side in the key value.
					if (bDJumpFlag)
						jump.cKeyValue += (byte)(50 * iJumpDir);

					CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_JUMP)), (int)E_eTYPE.CL2FE_REQ_PC_JUMP, jump);
				}
				else if (iMoveDirNum == 0)
				{
					if (enCol.currentBus != null)
					{
						// Packets on a bus carry both the offset from the bus and the world
						// position.
						Vector3 shiftPos = transform.position - enCol.currentBus.transform.position;
						move_transport.iCliTime = GameFrame.uiServerTime;
						CoordUtil.ClientToServer(ref move_transport.iLcX, ref move_transport.iLcY, ref move_transport.iLcZ, ref shiftPos);
						Vector3 busPos = transform.position;
						CoordUtil.ClientToServer(ref move_transport.iX, ref move_transport.iY, ref move_transport.iZ, ref busPos);
						move_transport.cKeyValue = (byte)iMoveDirNum;
						move_transport.iAngle = (int)fCurAngle - 180;
						move_transport.iT_ID = enCol.currentBus.iD;
						
                        
						CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_MOVETRANSPORTATION)), (int)E_eTYPE.CL2FE_REQ_PC_MOVETRANSPORTATION, move_transport);
						Logger.Log("Bus Stop : " + shiftPos.ToString());
					}
					else if (enCol.currentPlatform != null)
					{
						Vector3 shiftPos = transform.position - enCol.currentPlatform.transform.position;

						move_platform.iCliTime = GameFrame.uiServerTime;

						CoordUtil.ClientToServer(ref move_platform.iLcX, ref move_platform.iLcY, ref move_platform.iLcZ, ref shiftPos);
						shiftPos = transform.position;
						CoordUtil.ClientToServer(ref move_platform.iX, ref move_platform.iY, ref move_platform.iZ, ref shiftPos);

						move_platform.cKeyValue = (byte)iMoveDirNum;
						move_platform.iAngle = (int)fCurAngle - 180;

						move_platform.iPlatformID = enCol.currentPlatform.objectId;
						
						CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_MOVEPLATFORM)), (int)E_eTYPE.CL2FE_REQ_PC_MOVEPLATFORM, move_platform);
					}
					else if (enCol.currentBelt != null)
					{
						Vector3 shiftPos = transform.position - enCol.currentBelt.transform.position;

						move_belt.iCliTime = GameFrame.uiServerTime;

						CoordUtil.ClientToServer(ref move_belt.iLcX, ref move_belt.iLcY, ref move_belt.iLcZ, ref shiftPos);
						shiftPos = transform.position;
						CoordUtil.ClientToServer(ref move_belt.iX, ref move_belt.iY, ref move_belt.iZ, ref shiftPos);

						move_belt.cKeyValue = (byte)iMoveDirNum;
						move_belt.iAngle = (int)fCurAngle - 180;
						move_belt.iBeltID = enCol.currentBelt.objectId;
						move_belt.iSpeed = (int) (enCol.currentBelt.speed * 100);
						// The belt packet is sent with the STICKY type code.
						CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_BELT)), (int)E_eTYPE.CL2FE_REQ_PC_STICKY, move_belt);
					}
					else
					{
						Vector3 tempPosition = transform.position;

						// A plain stop goes out only on a direction change or more than one unit
						// of vertical drift, but the send bookkeeping below is updated either way.
						if( iLastMoveDirNum != iMoveDirNum || Mathf.Abs(tempPosition.y - LastMovePos.y) > 1f)
						{
							CoordUtil.ClientToServer(ref stop.iX, ref stop.iY, ref stop.iZ, ref tempPosition);
							stop.iCliTime = 0;
										
							CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_STOP)), (int)E_eTYPE.CL2FE_REQ_PC_STOP, stop);
						}
					}
				}
				else if (enCol.currentBus != null)
				{
					Vector3 shiftPosition = transform.position - enCol.currentBus.transform.position;
					move_transport.iCliTime = GameFrame.uiServerTime;
					CoordUtil.ClientToServer(ref move_transport.iLcX, ref move_transport.iLcY, ref move_transport.iLcZ, ref shiftPosition);
					Vector3 busPosition = transform.position;
					CoordUtil.ClientToServer(ref move_transport.iX, ref move_transport.iY, ref move_transport.iZ, ref busPosition);

					move_transport.cKeyValue = (byte)iMoveDirNum;
					move_transport.iAngle = (int)fCurAngle - 180;
					move_transport.fVX = kMovement.x;
					move_transport.fVY = kMovement.z;
					move_transport.fVZ = kMovement.y;
					move_transport.iSpeed = (int)(speed * 100);
					move_transport.iT_ID = enCol.currentBus.iD;
					CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_MOVETRANSPORTATION)), (int)E_eTYPE.CL2FE_REQ_PC_MOVETRANSPORTATION, move_transport);
				}
				else if (enCol.currentPlatform != null)
				{
					Vector3 shiftPosition = transform.position - enCol.currentPlatform.transform.position;
					move_platform.iCliTime = GameFrame.uiServerTime;
					CoordUtil.ClientToServer(ref move_platform.iLcX, ref move_platform.iLcY, ref move_platform.iLcZ, ref shiftPosition);
					shiftPosition = transform.position;
					CoordUtil.ClientToServer(ref move_platform.iX, ref move_platform.iY, ref move_platform.iZ, ref shiftPosition);

					move_platform.cKeyValue = (byte)iMoveDirNum;
					move_platform.iAngle = (int)fCurAngle - 180;
					move_platform.fVX = kMovement.x;
					move_platform.fVY = kMovement.z;
					move_platform.fVZ = kMovement.y;
					move_platform.iSpeed = (int)(speed * 100);
					move_platform.iPlatformID = enCol.currentPlatform.objectId;
					CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_MOVEPLATFORM)), (int)E_eTYPE.CL2FE_REQ_PC_MOVEPLATFORM, move_platform);
				}
				else if (enCol.currentBelt != null)
				{
					Vector3 shiftPosition = transform.position - enCol.currentBelt.transform.position;

					move_belt.iCliTime = GameFrame.uiServerTime;
					
					CoordUtil.ClientToServer(ref move_belt.iLcX, ref move_belt.iLcY, ref move_belt.iLcZ, ref shiftPosition);
					shiftPosition = transform.position;
					CoordUtil.ClientToServer(ref move_belt.iX, ref move_belt.iY, ref move_belt.iZ, ref shiftPosition);

					move_belt.cKeyValue = (byte)iMoveDirNum;
					move_belt.iAngle = (int)fCurAngle - 180;

					move_belt.fVX = kMovement.x;
					move_belt.fVY = kMovement.z;
					move_belt.fVZ = kMovement.y;

					move_belt.iBeltID = enCol.currentBelt.objectId;
					move_belt.iSpeed = (int) (enCol.currentBelt.speed * 100);

					CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_BELT)), (int)E_eTYPE.CL2FE_REQ_PC_STICKY, move_belt);
				}
				else
				{
					Vector3 myPosition = transform.position;
					CoordUtil.ClientToServer(ref move.iX, ref move.iY, ref move.iZ, ref myPosition);
					move.fVX = kMovement.x;
					move.fVY = kMovement.z;
					move.fVZ = kMovement.y;

					move.iAngle = (int)fCurAngle - 180;
					move.iSpeed = (int)(speed * 100);
					move.iCliTime = 0;

					move.cKeyValue = (byte)iMoveDirNum;
						CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_MOVE)), (int)E_eTYPE.CL2FE_REQ_PC_MOVE, move);
				}

                // Updating the bookkeeping restarts the throttle for all later sends.
                fLastSendAngle = fCurAngle;
                fLastSendTime = Time.time;
                iLastMoveDirNum = iMoveDirNum;
				LastMovePos = transform.position;
            }
        }
    }

	/// <summary>
	/// Same as Jump, but it marks a wall jump and records its start time for the 0.35 s steering
	/// lock.
	/// </summary>
	void DoubleJump(float force, Vector3 kUpVector)
	{
		enCol.currentSurface = null;
		enCol.currentBusSurface = null;
		enCol.currentPlatform = null;
		enCol.currentSlope = null;
		enCol.currentBus = null;
		enCol.currentRope = null;
		enCol.currentRopeSurface = null;
		enCol.currentBelt = null;
		enCol.currentBeltSurface = null;

		enCol.nonPriorityCollision = true;

		slopeMoveVector = Vector3.zero;


		bMoveFlag = true;
		fVelocityZ = force;
		bJumpFlag = true;

		bDJumpFlag = true;
		fDJumpStartTime = Time.time;
		
		// A negative y in the cross product picks the left animation and iJumpDir 1; otherwise
		// right and 2.
		if (kUpVector.y < 0) {ani.Avatar_DJumpL();iJumpDir = 1;}
		else {ani.Avatar_DJumpR();iJumpDir = 2;}
	}

	/// <summary>
	/// Clears every attached surface so platform, slope, rope or belt state does not carry into the
	/// air. Force 0 just starts a fall.
	/// </summary>
	public void Jump(float force)
	{
		enCol.currentSurface = null;
		enCol.currentBusSurface = null;
		enCol.currentPlatform = null;
		enCol.currentSlope = null;
		enCol.currentBus = null;
		enCol.currentRope = null;
		enCol.currentRopeSurface = null;
		enCol.currentBelt = null;
		enCol.currentBeltSurface = null;

		enCol.nonPriorityCollision = true;

		slopeMoveVector = Vector3.zero;


		bMoveFlag = true;
		fVelocityZ = force;
		bJumpFlag = true;
		ani.AvatarJump();
	}

	/// <summary>
	/// Places the avatar at pos. dir.y becomes the vertical speed, and the horizontal part's length
	/// becomes the horizontal speed in fMaxDistance. bMoveFlag is set first so SetAngle applies the
	/// yaw.
	/// </summary>
	public void StartLauncher(Vector3 pos, Vector3 dir, float rotate, float fPower)
	{
		SetMoveType(cnAvatarStatus.MoveType.EpLauncher);
		sP_CL2FE_REQ_PC_LAUNCHER _s = new sP_CL2FE_REQ_PC_LAUNCHER();
		transform.position = pos;
		bMoveFlag = true;
		
		SetAngle(rotate);
		_s.iAngle = (int)fCurAngle - 180;
		
		CoordUtil.ClientToServer(ref _s.iX, ref _s.iY, ref _s.iZ, ref pos);
        CoordUtil.ClientToServer(ref _s.iVX, ref _s.iVY, ref _s.iVZ, ref dir);
		_s.iSpeed =(int)(dir.y * 100);
		
		fVelocityZ = dir.y;
		zipvectorTo = dir;
		zipvectorTo.y = 0;
		fMaxDistance = zipvectorTo.magnitude;

		transform.rotation = Quaternion.Euler(0f, rotate, 0f);

		ani.AvatarLauncher(fVelocityZ > 0);

		CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_LAUNCHER)), (int)E_eTYPE.CL2FE_REQ_PC_LAUNCHER, _s);
	}

	void StartZipline(EpZiplineTrigger zip)
	{
		// The travelled length is reset even when zip is null.
		fMoveLength = 0;

		if (zip != null)
		{
			SetMoveType(cnAvatarStatus.MoveType.EpZipline);

			fZipOldHeight = 0f;
			fZipHeight = 0f;
			
			Vector3 v;
			v = zip.transform.TransformPoint(zip.from);
			zipFrom = new Vector3(v.x, v.y, v.z);
			v = zip.transform.TransformPoint(zip.to);
			zipTo = new Vector3(v.x, v.y, v.z);
            
            Logger.Log("ZipLine start "+zipFrom.ToString());
            Logger.Log("User pos "+transform.position.ToString());
            
			Logger.Log("zipline Scale " + zip.transform.localScale+" "+zip.transform.lossyScale);

			transform.position = zipFrom;

            if (hand == null)
            {
                hand = AvatarUtil.FindObjectByName(avstatus.Model, "Bip01 L Hand");
            }

            if (Toe == null)
            {
                Toe = AvatarUtil.FindObjectByName(avstatus.Model, "Bip01 L Toe0");
            }

           	Vector3 userpos = transform.position;
			
            // The starting hang offset is measured from the current pose.
            fZipHeight = (hand.position -Toe.position).y;

			userpos = transform.position;
			transform.position = userpos;

            fZipOldHeight = fZipHeight;

            fZipSpeed = zip.velocity;

			zipvectorTo = zipTo - zipFrom;
			fMaxDistance = zipvectorTo.magnitude;
			fMoveLength = 0; 
				
			zipvectorTo.Normalize();

			if (fMaxDistance > 0f)
			{
				// Facing from atan2(x, z) + π, wrapped into [0, 2π], converted to degrees, plus
				// 180. For a line toward +z this is 0 + π → 180° + 180 = 360°, which faces +z.
				float fangle =  Mathf.Atan2(zipvectorTo.x, zipvectorTo.z) + Mathf.PI;

				while (fangle > (2.0f * Mathf.PI))
					fangle -= (2.0f * Mathf.PI);

				while (fangle < 0f)
					fangle  += (2.0f * Mathf.PI);

				fCurAngle = fangle * 180f / Mathf.PI + 180 ;
				kRotation = Quaternion.Euler( 0f, fCurAngle, 0f);
				transform.rotation = kRotation;
            }
				
			ani.AvatarZipline(1);

			sP_CL2FE_REQ_PC_ZIPLINE _s = new sP_CL2FE_REQ_PC_ZIPLINE();

			CoordUtil.ClientToServer(ref _s.iStX, ref _s.iStY, ref _s.iStZ, ref zipFrom);
			_s.fMovDistance = fMoveLength;
			_s.fMaxDistance = fMaxDistance;
				
			_s.iAngle = (int)(fCurAngle - 180f);
			userpos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			
			CoordUtil.ClientToServer(ref _s.iX, ref _s.iY, ref _s.iZ, ref userpos);
			CoordUtil.ClientToServerF(ref _s.fVX, ref _s.fVY, ref _s.fVZ, ref zipvectorTo);
			_s.bDown = 0;
			_s.iRollMax = 30;
			_s.iRoll = 0;
			_s.iSpeed = (int)(fZipSpeed *100);
				
			CnEvent.SendPacket((int)Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ZIPLINE)), (int)E_eTYPE.CL2FE_REQ_PC_ZIPLINE, _s);
			
			// Wings are hidden and the accessory is shown for the ride.
			avstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Wings, false);
			avstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.ImpactAccessory, true);
		}
	}

	void StartSlope(EpSlopeTrigger slope)
	{
		if (slope != null)
		{
			slopeMoveVector = Vector3.zero;

			#region Port SetWaypointEnter
			// Picks the waypoint nearest the avatar.
			Waypoint bestMatch = slope.head;
			for (Waypoint search = slope.head.next; search != null; search = search.next)
				if (Vector3.Distance(search.transform.position, transform.position) < Vector3.Distance(bestMatch.transform.position, transform.position))
					bestMatch = search;
			// A negative dot means the avatar lies between the nearest waypoint and its successor,
			// so the successor becomes the target.
			if (bestMatch.next != null &&
				Vector3.Dot(bestMatch.transform.position - transform.position, bestMatch.next.transform.position - transform.position) < 0)
				bestMatch = bestMatch.next;
			#endregion
			// Zero forces the first slope packet at once.
			fLastSendTime = 0;
			currentSlopeWaypoint = bestMatch;
			SetMoveType(cnAvatarStatus.MoveType.EpSlope);
		}
	}

	void StartRope(EpRopeTrigger slope)
	{
		// Ignored while already on a rope. The avatar snaps so its hand point lies on the nearest
		// rope point. If GetNearPosition fails, the position stays and travel starts at length 0.
		if (slope != null && moveType != cnAvatarStatus.MoveType.EpRope)
		{
			Logger.Log("@@@Start Rope");
			Vector3 vRayCastHit;
			vRayCastHit = new Vector3();
			Vector3 vPos;
			vPos = new Vector3();
			
			float rtn = 0.0f;

            if ( slope.moveType == 2 )
            {
                Vector3 kpos = transform.position + transform.forward * controller.radius * 1.2f + Vector3.up * controller.height * 1f;

                if (slope.GetNearPosition(kpos, ref vRayCastHit, ref vPos, ref rtn))
                {
            		transform.position = vPos - transform.forward * controller.radius * 1.2f - Vector3.up * controller.height * 1f;
                }
            }
            else
            {
                Vector3 kpos = transform.position + Vector3.up * controller.height * 1.1f;

                if (slope.GetNearPosition(kpos, ref vRayCastHit, ref vPos, ref rtn))
                {
            		transform.position = vPos - Vector3.up * controller.height * 1.1f;
                }
            }

			avstatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Wings,false);
			
			SetMoveType(cnAvatarStatus.MoveType.EpRope);
			
	        fMaxDistance = slope.GetTotalLength();
			fMoveLength = rtn;
		}
	}


	public void StartEP(EpTrigger trigger)
	{
		// Trigger types other than slope, zipline and rope are ignored.
		switch (trigger.triggerType)
		{
			case EpTrigger.TriggerType.Slope: StartSlope((EpSlopeTrigger)trigger); break;
			case EpTrigger.TriggerType.Zipline: StartZipline((EpZiplineTrigger)trigger); break;
			case EpTrigger.TriggerType.Rope: StartRope((EpRopeTrigger)trigger); break;
		}
	}


	// ===== Climb mode ===============================================
	// While airborne and pushing forward against a near-vertical surface
	// the player attaches to it and faces into it. Horizontal input moves
	// along the surface, vertical input climbs or descends. Jump hops up
	// the surface; jump while pulling back kicks off the wall. Climbing
	// drains stamina, which regenerates on the ground. When the surface
	// ends the player tries to mantle onto the ledge above.
	//
	// The position is synchronized through the standard MovePacket path.
	// ================================================================


	bool ClimbFeatureOn()
	{
		// Climbing is for the own avatar only, with the climb option set to Normal.
		return bOwnUser && localized.climb == eClimb.Normal;
	}

	// Probe ahead of the capsule for a near-vertical surface to cling to.
	bool ProbeWall(out Vector3 wallNormal)
	{ 
		wallNormal = Vector3.zero;

		// The ray starts at 0.6 of the capsule height and points straight forward.
		Vector3 origin = transform.position + Vector3.up * (controller.height * WALLJUMP_SAMEDIR_DOT);
		float dist = controller.radius + CLIMB_REACH;

		Vector3 probe = transform.forward;
		RaycastHit rh;
		bool hit = Physics.Raycast(origin, probe, out rh, dist);
		if (hit)
		{
			// Triggers and water never count as walls.
			if ((rh.collider == null) || rh.collider.isTrigger)
				return false;

			if (rh.collider.CompareTag("Water"))
				return false;

			// surface must be reasonably vertical
			if (Mathf.Abs(rh.normal.y) > 0.4f)
				return false;

			// The normal's vertical part must be at most 0.4 (within about 24° of vertical). The
			// result is returned flattened to unit length.
			Vector3 n = new Vector3(rh.normal.x, 0f, rh.normal.z);
			if (n.sqrMagnitude < 0.01f)
				return false;

			wallNormal = n.normalized;
			return true;
		}
		return false;
	}

	// Returns true while the avatar is locked to a surface. Called once
	// per frame from ForceUpdate, before any normal input handling.
	bool ClimbUpdate()
	{ 
		// Returns false when the feature is off, letting ForceUpdate run normal movement.
		if (!ClimbFeatureOn())
			return false;

		if (climbCooldown > 0f)
			climbCooldown -= Time.deltaTime;

		// ---- not attached: maybe attach ----
		if (!bClimbing)
		{
			// Regen stamina only while grounded and not climbing
			if (IsGroundedStable() && climbStamina < (float)CLIMB_STAMINA_MAX)
			{
				// Regenerates only while detached and stably grounded, capped at the maximum.
				climbStamina += CLIMB_REGEN * Time.deltaTime;
				if (climbStamina > (float)CLIMB_STAMINA_MAX)
					climbStamina = (float)CLIMB_STAMINA_MAX;
			}

			// Attach conditions:
			if (!bInputEnable || cnSystemMessageManager.IsSysPopUp() ||
				status == null || status.iCurHP <= 0 ||
				moveType != cnAvatarStatus.MoveType.None ||
				ani == null || ani.iVehicle != 0 ||
				!(this.bJumpFlag) ||
				!(this.bGround == false) ||
				!(climbCooldown <= 0f) ||
				!(climbStamina > 0.5f) ||
				(cntutorialscript.bTutorial))
				return false;

			// Attaching needs the avatar alive and airborne from a jump in mode None. It also
			// needs no vehicle, no cooldown, more than 0.5 stamina, forward input above 0.1, and a
			// wall ahead.
			if (ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical) <= 0.1f)
				return false;

			Vector3 n0;
			if (!ProbeWall(out n0))
				return false;

			// ---- attach ----
			bClimbing = true;
			// Clearing the jump state below makes the climb report as movement rather than a jump.
			climbNormal = n0;
			climbHopVel = 0f;
			climbAniState = -999;

			// Treat the player as if they're no longer airborne while latched
			this.bJumpFlag = false;
			this.bDJumpFlag = false;
			this.fVelocityZ = 0f;
			enCol.nonPriorityCollision = true;

			SoundUtil.Playsound(this.transform, "sfx_bouncetech");
		}

		// ---- attached: drive the climb ----
		// Face into the surface the whole time.
		Quaternion faceWall = Quaternion.LookRotation(-this.climbNormal);
		// Facing along the negative normal points the avatar into the wall.
		transform.rotation = faceWall;
		this.kRotation = faceWall;
		fCurAngle = transform.eulerAngles.y;

		// re-probe to keep the normal fresh as we move along the wall
		Vector3 freshNormal;
		// The probe result is reused below: losing the wall ends the climb unless a hop is still
		// pushing up.
		bool stillWall = ProbeWall(out freshNormal);
		if (stillWall)
			this.climbNormal = freshNormal;

		float h = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Horizontal); // -1..1 = strafe on the wall
		float v = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical);   // -1..1 = climb / descend

		// Cross of normal and up gives the along-wall axis. For a normal of +x,
		// cross((1,0,0),(0,1,0)) = (0,0,1), so positive horizontal input moves toward +z.
		Vector3 tangentHoz = Vector3.Cross(this.climbNormal, Vector3.up).normalized;

		bool climbMoving = Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f;
		// Jump: hop up the wall, or kick off when pulling back.
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Jump) && !cntutorialscript.IsLock(cntutorialscript.eLock.Jump))
		{
			// Pulling back below −0.3 kicks off. Otherwise a hop needs 1.1 stamina and is ignored
			// without it.
			if (v < -0.3f)
			{
				// Jump while pulling back: detach and kick off the wall
				ExitClimb(true);
				return false;
			}
			else if (this.climbStamina >= CLIMB_HOP_COST)
			{
				climbHopVel = CLIMB_HOP_VEL;
				this.climbStamina -= CLIMB_HOP_COST;
				SoundUtil.Playsound(this.transform, "sfx_bouncetech");
			}
		}

		// Climb speed is 3.2 units per second on each axis.
		Vector3 move = Vector3.zero;
		move += Vector3.up * (v * CLIMB_SPEED);
		move += tangentHoz * (h * CLIMB_SPEED);

		// Keep the avatar gently pressed against the surface so it doesn't slide off
		move += -climbNormal * 1.5f;

		// Apply any remaining hop impulse
		if (climbHopVel > 0f)
		{
			// The hop impulse adds to the climb speed until it decays to zero.
			move += Vector3.up * climbHopVel;
			climbHopVel -= 22f * Time.deltaTime;
			if (climbHopVel < 0f) climbHopVel = 0f;
		}

		// Stamina drain
		this.climbStamina -= (climbMoving ? CLIMB_DRAIN_MOVE : CLIMB_DRAIN_IDLE) * Time.deltaTime;
		// Running out of stamina releases the avatar into a fall.
		if (this.climbStamina <= 0f)
		{
			this.climbStamina = 0f;
			ExitClimb(false);
			return false;
		}

		// Surface vanished (top of the wall or a corner)
		if (!stillWall && climbHopVel <= 0f)
		{
			// A successful mantle returns false, so normal movement runs in the same frame.
			if (TryMantle())
				return false;
			ExitClimb(false);
			return false;
		}

		UpdateClimbAnim(h, v);

		controller.Move(move * Time.deltaTime - Vector3.one * 0.000001f);
		// Runs after the move, in the same order as the normal path.
		enCol.ResetVariables();

		// Report the climb through the normal movement packets
		iMoveDirNum = climbMoving ? 1 : 0;
		// The climb is reported through MovePacket as direction 1 or 0 at climb speed.
		kMovement = move;
		if (status.iCurHP > 0 && bEnableSendPacket == true)
		{
			MovePacket(CLIMB_SPEED);
		}
		return true;
	}

	// Directional climb animation.
	void UpdateClimbAnim(float h, float v)
	{
		// Vertical input wins over horizontal input.
		int state;
		if (v > 0.1f) state = 1; // up
		else if (v < -0.1f) state = 2; // down
		else if (h > 0.1f) state = 3; // right
		else if (h < -0.1f) state = 4; // left
		else state = 0; // still holding on

		// The animator is called only when the state changes.
		if (state == climbAniState)
			return;
		
		climbAniState = state;
		switch (state)
		{
			case 1: ani.AvatarClimb(2, 1); break;
			case 2: ani.AvatarClimb(2, 2); break;
			case 3: ani.AvatarClimb(0, 2); break;
			case 4: ani.AvatarClimb(0, 1); break;
			default: ani.AvatarClimb(0, 0); break;
		}
	}

	// End of a climbable surface: try to pull up onto the ledge above.
	bool TryMantle()
	{
		// Points into the wall.
		Vector3 pan = -climbNormal;
		// Checks a point 0.4 above the capsule top and 0.4 past its radius into the wall.
		Vector3 top = transform.position + Vector3.up * (controller.height + 0.4f) + pan * (controller.radius + 0.4f);

		RaycastHit topHit;
		// Hits count only if non-trigger and flat enough (up dot above 0.6, under about 53°). The
		// ray reaches height + 0.6 downward.
		if (Physics.Raycast(top, Vector3.down, out topHit, controller.height + WALLJUMP_SAMEDIR_DOT) &&
			topHit.collider != null && !topHit.collider.isTrigger &&
			Vector3.Dot(topHit.normal, Vector3.up) > WALLJUMP_SAMEDIR_DOT)
		{
			// Places the avatar 0.1 above the ledge, with a 0.5 s cooldown before it can attach
			// again.
			transform.position = topHit.point + Vector3.up * 0.1f;
			bClimbing = false;
			climbCooldown = 0.5f;
			climbHopVel = 0f;
			climbAniState = -999;
			fVelocityZ = 0f;
			bJumpFlag = false;
			bDJumpFlag = false;

			if (ani != null)
			{
				ani.AvatarClimb(-1, 0);
				ani.AvatarStand();
			}
			return true;
		}
		return false;
	}

	// Detach. kickOff == true reuses the wall-jump launch.
	void ExitClimb(bool kickOff)
	{
		// Any release starts a 0.4 s cooldown before the avatar can attach again.
		bClimbing = false;
		climbCooldown = 0.4f;
		climbHopVel = 0f;
		climbAniState = -999;

		if (ani != null)
			ani.AvatarClimb(-1, 0);

		if (kickOff)
		{
			// A kick-off reaches 60% of normal jump height and uses the wall-jump path, so the
			// steering lock and side animation apply.
			float fHeight = CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight) * 0.6f;

			// Back off along the surface normal and launch up/out
			dJumpVector = climbNormal;
			// Flies away from the wall horizontally.
			dJumpVector.y = 0;
			DoubleJump(fHeight, Vector3.Cross(transform.forward, climbNormal));
		}
		else
		{
			// Plain release: just start falling
			fVelocityZ = 0f;
			// The jump flag lets the normal landing logic end the fall.
			bJumpFlag = true;

			if (ani != null)
				ani.AvatarJump();
		}
	}

	// Climb stamina bar, shown while climbing or regenerating.
	void DrawClimbStamina()
	{
		// Uses the same ownership and option check as ClimbFeatureOn.
		if (!bOwnUser || localized.climb != eClimb.Normal)
			return;

		// Hidden when full and not climbing.
		if (!bClimbing && climbStamina >= (float)CLIMB_STAMINA_MAX)
			return;

		// The 1×1 textures are created once, on the first draw.
		if (climbTexBg == null)
		{
			climbTexBg = new Texture2D(1, 1);
			climbTexBg.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.55f));
			climbTexBg.Apply();

			climbTexFill = new Texture2D(1, 1);
			climbTexFill.SetPixel(0, 0, Color.white); // tinted per-frame through GUI.color
			climbTexFill.Apply();
		}

		// The fill ratio is clamped to [0, 1].
		float ratio = climbStamina / (float)CLIMB_STAMINA_MAX;
		if (ratio < 0f) ratio = 0f;
		if (ratio > 1f) ratio = 1f;

		// The bar is 220×14, centered, 90 pixels above the bottom, with a 2-pixel border.
		float barW = 220f;
		float barH = 14f;
		float barX = (Screen.width - barW) * 0.5f;
		float barY = Screen.height - 90f;

		GUI.color = Color.white;
		GUI.DrawTexture(new Rect(barX - 2f, barY - 2f, barW + 4f, barH + 4f), climbTexBg);

		// green -> yellow -> red as the allowance runs out
		GUI.color = (ratio > 0.5f)
			? Color.Lerp(new Color(1f, 0.85f, 0.1f), new Color(0.2f, 0.9f, 0.25f), (ratio - 0.5f) * 2f)
			: Color.Lerp(new Color(0.9f, 0.15f, 0.1f), new Color(1f, 0.85f, 0.1f), ratio * 2f);

		// Above half, the color blends yellow to green by (ratio − 0.5) × 2. Below half, it blends
		// red to yellow by ratio × 2. For example, ratio 0.75 is midway between yellow and green.
		GUI.DrawTexture(new Rect(barX, barY, barW * ratio, barH), climbTexFill);
		GUI.color = Color.white;
	}

	/// <summary>
	/// Unity may call OnGUI more than once per frame. Drawing is stateless apart from the lazily
	/// created textures.
	/// </summary>
	public void OnGUI()
	{
		this.DrawClimbStamina();
	}
}
