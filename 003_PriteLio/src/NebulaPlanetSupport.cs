/*
 * Drives the player's own avatar across spherical bodies inside the space zone instead of flat
 * ground: Move reads input, steps the position against the current body's mesh collider through
 * NebulaPlanetKinematics, stands the avatar along the local radial up, and sends move or jump
 * packets. Move, CameraUpdate and SkillDisplacement share static state: the controlled mover, the
 * cached surface collider, the body index, and the forward and camera-forward tangents that are
 * carried from frame to frame. Restore hands the avatar back and clears the cached surface, so the
 * next FindSurface looks it up again. Remote players are placed by RemoteHeading, RemoteDirection
 * and RemoteMove. The bool entry points return false when the caller's default handling should run
 * instead.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public static class NebulaPlanetSupport
{
    /// <summary>
    /// Avatar currently under planet control; null means normal movement is in effect, and Restore
    /// uses it to put back heading and shadow.
    /// </summary>
    private static cnAvatarThirdPersonMove active;
    /// <summary>
    /// Collider of the body selected by body; null makes FindSurface search again.
    /// </summary>
    private static MeshCollider surface;
    private static cnPlayerCamera savedCamera;
    private static float savedFar;
    private static float[] savedCull;
    /// <summary>
    /// Shadow renderer and shadow component states captured at takeover and written back by
    /// Restore.
    /// </summary>
    private static bool savedShadow, savedShadowEnabled;
    /// <summary>
    /// Unit tangents to the sphere at the avatar. previousUp is the up vector used last frame, so
    /// both tangents can be turned by the change in up rather than rebuilt from world axes.
    /// </summary>
    private static Vector3 cameraForward, forward, previousUp;
    private static float lastSend;
    /// <summary>
    /// cameraFrame limits CameraUpdate to one run per frame; previousDirection is set to -1 at
    /// takeover, so the first direction number counts as a change and is sent.
    /// </summary>
    private static int cameraFrame = -1, previousDirection;
    private static bool autoRun;
    private static Transform[] particleAnchors;
    private static int body;
    /// <summary>
    /// Until this time the camera eases toward its target; after it, the camera snaps.
    /// </summary>
    private static float cameraBlendUntil;

    public static Vector3 Center { get { return NebulaSpaceDefinition.Center(body); } }
    /// <summary>
    /// Box test on x and z only; y is ignored. Lower bounds are inclusive and upper bounds
    /// exclusive, so x = 9216 is outside.
    /// </summary>
    public static bool Contains(Vector3 p) { return p.x >= 8192f && p.x < 9216f && p.z >= 0f && p.z < 1024f; }

    /// <summary>
    /// A goto whose target matches one of the four listed X/Y pairs with Z equal to 10000 gets Z
    /// replaced by 68000. Any other packet is returned unchanged. Callers must use the returned
    /// value.
    /// </summary>
    public static sP_CL2FE_REQ_PC_GOTO AdjustWarp(sP_CL2FE_REQ_PC_GOTO packet)
    {
        if ((packet.iToX == 844800 || packet.iToX == 896000) && (packet.iToY == 25600 || packet.iToY == 76800) && packet.iToZ == 10000)
            packet.iToZ = 68000;
        return packet;
    }

    /// <summary>
    /// Returns true at once when a collider is cached. While an object named
    /// NS_SphericalMoon_400_v1 exists, it returns false and caches nothing. On success it also
    /// caches the five effect anchors; any that are not found stay null and Move skips them.
    /// </summary>
    private static bool FindSurface()
    {
        if (surface != null)
            return true;
        if (GameObject.Find("NS_SphericalMoon_400_v1") != null)
            return false;
        GameObject go = GameObject.Find(NebulaSpaceDefinition.Surface(body));
        if (go != null)
            surface = go.GetComponent(typeof(MeshCollider)) as MeshCollider;
        if (surface != null)
        {
            string[] names = { "MagicDust", "AuroraSparks", "CometTrails", "CraterDust", "HorizonFireflies" };
            particleAnchors = new Transform[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject anchor = GameObject.Find("NS_RebornFX_" + names[i]);
                if (anchor != null)
                    particleAnchors[i] = anchor.transform;
            }
        }
        return surface != null;
    }

    /// <summary>
    /// Removes the part of v that lies along up, where up is unit length. If little is left, a
    /// world axis is projected instead. Example: v = (0,1,0) and up = (0,1,0) project to zero, so
    /// forward is used and the result is (0,0,1).
    /// </summary>
    private static Vector3 Tangent(Vector3 v, Vector3 up)
    {
        v -= up * Vector3.Dot(v, up);
        if (v.sqrMagnitude < 0.000001f)
        {
            Vector3 basis = Mathf.Abs(up.z) < 0.9f ? Vector3.forward : Vector3.right;
            v = basis - up * Vector3.Dot(basis, up);
        }
        return v.normalized;
    }

    private static float GroundRadius(Vector3 up)
    {
        return NebulaPlanetKinematics.GroundRadius(surface, up);
    }

    /// <summary>
    /// Local east is world forward flattened onto the tangent plane, and north is up × east. An
    /// angle of 0 gives east and 90 gives north.
    /// </summary>
    private static Vector3 Heading(Vector3 up, float degrees)
    {
        Vector3 east = Tangent(Vector3.forward, up);
        Vector3 north = Vector3.Cross(up, east).normalized;
        float radians = degrees * Mathf.Deg2Rad;
        return east * Mathf.Cos(radians) + north * Mathf.Sin(radians);
    }

    /// <summary>
    /// Inverse of Heading, giving a result in -180..180. Move adds 180 for fCurAngle, and SendMove
    /// subtracts it again.
    /// </summary>
    private static float HeadingAngle(Vector3 up, Vector3 direction)
    {
        Vector3 east = Tangent(Vector3.forward, up);
        return Mathf.Atan2(Vector3.Dot(direction, Vector3.Cross(up, east)), Vector3.Dot(direction, east)) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Turns the avatar's world forward into a yaw on the XZ plane, or 0 when forward is nearly
    /// vertical.
    /// </summary>
    public static void Restore()
    {
        if (active != null)
        {
            Vector3 f = active.transform.forward;
            f.y = 0f;
            active.SetAngleKey(f.sqrMagnitude > .0001f ? Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg : 0f);
            if (active.shadow != null && active.shadow.renderer != null)
                active.shadow.renderer.enabled = savedShadow;
            if (active.shadow != null)
                active.shadow.enabled = savedShadowEnabled;
        }
        // Runs before active is cleared and reads fCurAngle after SetAngleKey, so the camera takes
        // whatever value that call left.
        if (savedCamera != null)
            savedCamera.RotationY = active != null ? active.fCurAngle : 0f;
        active = null;
        savedCamera = null;
        surface = null;
        autoRun = false;
    }

    /// <summary>
    /// Returns true when this frame's avatar update was handled here, including frames where the
    /// avatar is only held still. The ref values are owned by the caller and carry vertical speed,
    /// the jump flag and the last grounded time between frames.
    /// </summary>
    public static bool Move(cnAvatarThirdPersonMove mover, bool inputEnabled,
        ref float radialVelocity, ref bool jumping, ref float lastGrounded)
    {
        // Piloting comes first. If ProvidenceClient does not take the frame, planet movement
        // continues.
        if (ProvidenceClient.IsPiloting)
        {
            if (active != null)
                Restore();
            if (ProvidenceClient.Move(mover, inputEnabled))
                return true;
        }
        // The radial velocity and jump flag are cleared only when this code was in control.
        if (mover == null || !mover.bOwnUser || !Zone160DongRootSupport.IsSpacePosition(mover.transform.position))
        {
            if (active != null)
            {
                Restore();
                radialVelocity = 0f;
                jumping = false;
            }
            return false;
        }
        if (!FindSurface())
            return false;

        // The body switches only when another body is selected, its surface exists, and the avatar
        // is more than 3 units beyond the old body's radius; Center still refers to the old body
        // here. Example: with radius 100, the switch needs a distance over 103.
        int selected = NebulaPlanetKinematics.SelectBody(mover.transform.position, body);
        if (selected != body && GameObject.Find(NebulaSpaceDefinition.Surface(selected)) != null
            && (mover.transform.position - Center).magnitude > NebulaSpaceDefinition.Radius(body) + 3f)
        {
            body = selected;
            surface = null;
            // If the new body has no surface, the frame is consumed without any movement.
            if (!FindSurface())
                return true;
            Vector3 initialUp = (mover.transform.position - Center).normalized;
            // Seeds vertical speed from the current velocity along the new up, so momentum carries
            // over.
            radialVelocity = Vector3.Dot(mover.kMovement, initialUp);
            previousUp = initialUp;
        }

        // Only Run and Skill are driven here; any other move type releases the avatar.
        if (mover.MoveTYPE != cnAvatarStatus.MoveType.Run
            && mover.MoveTYPE != cnAvatarStatus.MoveType.Skill)
        {
            if (active != null)
                Restore();
            return false;
        }
        // Returns true to hold the avatar still while the game is not ready, the free camera is
        // on, or there is no animator.
        if (!GameFrame.IsReadyForPlay()
            || Cached.FreeCamera.isEnabled
            || mover.ani == null)
            return true;

        cnOwnAvatarStatus own = mover.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        cnAvatarStatus status = mover.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        Status stats = mover.GetComponent(typeof(Status)) as Status;
        if (own == null || status == null || stats == null)
            return true;

        Vector3 up = (mover.transform.position - Center).normalized;
        if (active != mover)
        {
            // Restore undoes the previous mover and nulls the surface, so FindSurface has to run
            // again.
            Restore();
            FindSurface();
            active = mover;
            forward = Tangent(mover.transform.forward, up);
            previousUp = up;
            cameraForward = Camera.main != null ? Tangent(Camera.main.transform.forward, up) : forward;
            cameraBlendUntil = Time.time + .7f;
            radialVelocity = 0f;
            jumping = false;
            previousDirection = -1;
            lastSend = 0f;
            savedShadow = mover.shadow != null && mover.shadow.renderer != null && mover.shadow.renderer.enabled;
            savedShadowEnabled = mover.shadow != null && mover.shadow.enabled;
        }
        // The shadow is hidden on every controlled frame; Restore brings it back.
        if (mover.shadow != null)
            mover.shadow.enabled = false;
        if (mover.shadow != null && mover.shadow.renderer != null)
            mover.shadow.renderer.enabled = false;

        // Caps dt at 0.05 s so a frame hitch cannot produce one large step.
        float dt = Mathf.Min(Time.deltaTime, .05f);
        // Parallel transport: the tangents are rotated by the smallest rotation from the old up to
        // the new one and then projected again, so the heading stays steady as the avatar goes
        // around the sphere.
        Quaternion transport = Quaternion.FromToRotation(previousUp, up);
        forward = Tangent(transport * forward, up);
        cameraForward = Tangent(transport * cameraForward, up);
        previousUp = up;

        bool canInput = inputEnabled && mover.bEnableSendPacket
            && stats.iCurHP > 0 && stats.iTimeBuffCondition != (int)Status.TimeBuff.Sleep
            && stats.iTimeBuffCondition != (int)Status.TimeBuff.Stun
            && mover.MoveTYPE == cnAvatarStatus.MoveType.Run
            && !cnSystemMessageManager.IsSysPopUp()
            && !PriteLioChat.IsInputEnabled()
            && !Cached.AnyInputActive;
        Vector3 input = Vector3.zero;
        float horizontal = 0f, vertical = 0f;
        if (canInput)
        {
            // The auto-run key toggles auto-run, any axis input cancels it, and while it is on,
            // full forward input is forced.
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.AutoRun))
                autoRun = !autoRun;
            horizontal = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Horizontal);
            vertical = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Vertical);
            if (horizontal != 0f || vertical != 0f)
                autoRun = false;
            if (autoRun)
                vertical = 1f;
        }
        input = new Vector3(horizontal, 0f, vertical);
        cntutorialscript.FilterInput(ref input);

        cnOwnAvatarSkill skill = mover.GetComponent(typeof(cnOwnAvatarSkill)) as cnOwnAvatarSkill;
        if (skill != null && localized.UserSkill == eUserSkill.Normal && stats.iCurHP > 0
            && (canInput || mover.MoveTYPE == cnAvatarStatus.MoveType.Skill))
            skill.ForceUpdate();
        // During a skill, the skill drives the movement. Its packets are throttled to one per 0.1
        // s, and input is zeroed so the step below adds no walking.
        bool skillMove = skill != null && mover.MoveTYPE == cnAvatarStatus.MoveType.Skill;
        if (skillMove)
        {
            bool send = mover.bEnableSendPacket && Time.time - lastSend >= .1f;
            skill.MoveSkill(send, mover.GetComponent(typeof(CharacterController)) as CharacterController);
            if (send)
                lastSend = Time.time;
            input = Vector3.zero;
        }
        // The input length is capped at 1 and the direction normalized, so diagonal input (1,0,1),
        // with length 1.41, is no faster than straight input. Backward input halves the speed.
        // Cross(up, forward) is the local right.
        float magnitude = Mathf.Min(1f, input.magnitude);
        float speed = CoordUtil.Distance_SToC(status.CurAttrib.iRunSpeed) * (vertical < 0f ? .5f : 1f);
        Vector3 desired = (forward * input.z + Vector3.Cross(up, forward) * input.x).normalized * speed * magnitude;

        Vector3 previous = mover.transform.position;
        try
        {
            float radius = GroundRadius(up);
            // Height above the ground radius less 0.03 clearance, floored at 0. A jump is allowed
            // only below 0.12.
            float altitude = Mathf.Max(0f, (previous - Center).magnitude - radius - .03f);
            if (canInput && altitude < .12f && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Jump)
                && !GameCondition.IsCoolTime(GameCondition.TYPE.JUMP)
                && !cntutorialscript.IsLock(cntutorialscript.eLock.Jump))
            {
                radialVelocity = CoordUtil.Distance_SToC(status.CurAttrib.iJumpHeight);
                jumping = true;
                GameCondition.SetUpdateCoolTime(GameCondition.TYPE.JUMP);
                mover.ani.AvatarJump();
            }

            bool grounded;
            // Step returns the new position and updates radialVelocity and grounded. The dt floor
            // keeps the divisor above zero.
            mover.transform.position = NebulaPlanetKinematics.Step(surface, previous, desired, Mathf.Max(.00001f, dt), ref radialVelocity, out grounded);
            up = (mover.transform.position - Center).normalized;
            if (grounded)
                lastGrounded = Time.time;
            // Transports the tangents again by the up change caused by the step itself.
            forward = Tangent(Quaternion.FromToRotation(previousUp, up) * forward, up);
            cameraForward = Tangent(Quaternion.FromToRotation(previousUp, up) * cameraForward, up);
            previousUp = up;
            mover.transform.rotation = Quaternion.LookRotation(forward, up);

            mover.bGround = grounded;
            if (grounded && jumping)
            {
                jumping = false;
                mover.ani.Landing();
            }
            // Input is scaled to integers for the direction lookup; no input gives 0, which also
            // clears bMoveFlag.
            mover.iMoveDirNum = magnitude > .001f ? AvatarUtil.GetDirNum((int)(input.x * 100f), (int)(input.z * 100f)) : 0;
            mover.bMoveFlag = mover.iMoveDirNum != 0;
            if (!jumping && !skillMove && stats.iCurHP > 0)
            {
                if (mover.bMoveFlag)
                    mover.ani.AvatarMove(mover.iMoveDirNum);
                else
                    mover.ani.AvatarStand();
            }
            mover.ani.AvatarWater(false);
            // Velocity taken from the actual displacement. SendMove and the body switch read it.
            mover.kMovement = dt > 0f ? (mover.transform.position - previous) / dt : Vector3.zero;
            mover.fCurAngle = HeadingAngle(up, forward) + 180f;

            // Sends when 0.1 s has passed or the direction number changed; while jumping, a jump
            // packet is sent instead.
            if (!skillMove && mover.bEnableSendPacket && stats.iCurHP > 0
                && (Time.time - lastSend >= .1f || previousDirection != mover.iMoveDirNum))
            {
                SendMove(mover, speed, jumping);
                lastSend = Time.time;
                previousDirection = mover.iMoveDirNum;
            }
        }
        catch (System.Exception error)
        {
            // On any exception the position reverts and vertical speed is cleared, but the frame
            // still counts as handled.
            mover.transform.position = previous;
            radialVelocity = 0f;
            Debug.LogError("[NEBULA-PLANET] movement held: " + error.Message);
        }

        if (mover.PlayerCamera == null && Camera.main != null)
            mover.PlayerCamera = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
        if (mover.PlayerCamera != null)
            mover.PlayerCamera.PositionUpdate();
        // Effect anchors sit above the avatar along up: index 3 at 0.6, index 2 at 35, the rest at
        // 5.
        if (particleAnchors != null)
            for (int i = 0; i < particleAnchors.Length; i++)
                if (particleAnchors[i] != null)
                    particleAnchors[i].position = mover.transform.position + previousUp * (i == 3 ? .6f : i == 2 ? 35f : 5f);
        PrintName printName = mover.GetComponent(typeof(PrintName)) as PrintName;
        if (printName != null)
            printName.PositionUpdate();
        if (own.container != null)
            own.container.ForceUpdate();
        return true;
    }

    /// <summary>
    /// Stands in for CharacterController.Move for the controlled avatar in space. The radial part
    /// of the displacement is dropped, and the tangential part is divided by the distance to the
    /// center to turn it into an arc. Example: at distance 100, a tangential move of 1 tilts up by
    /// 0.01. The distance is kept but never allowed below ground + 0.03. It reports Below whatever
    /// the actual contact.
    /// </summary>
    public static CollisionFlags SkillDisplacement(CharacterController controller, Vector3 displacement)
    {
        if (active == null || controller == null || controller.transform != active.transform
            || !Zone160DongRootSupport.IsSpacePosition(controller.transform.position))
            return controller.Move(displacement);

        Vector3 before = controller.transform.position - Center;
        Vector3 up = before.normalized;
        Vector3 tangential = displacement - up * Vector3.Dot(displacement, up);
        Vector3 requested = (up + tangential / before.magnitude).normalized;
        float radius = Mathf.Max((controller.transform.position - Center).magnitude, GroundRadius(requested) + .03f);
        controller.transform.position = Center + requested * radius;
        return CollisionFlags.Below;
    }

    /// <summary>
    /// Applies the server heading only inside the Contains box and only when a surface is found.
    /// </summary>
    public static void RemoteHeading(UserMoveController mover, sP_FE2CL_PC_MOVE packet)
    {
        if (Contains(mover.transform.position) && FindSurface())
            mover.SetAngle(packet.iAngle);
    }

    /// <summary>
    /// The jump packet converts both position and velocity through ClientToServer. The move packet
    /// converts only the position and writes raw velocity with y and z swapped. The angle is
    /// shifted back by 180 and the speed is sent ×100, truncated.
    /// </summary>
    private static void SendMove(cnAvatarThirdPersonMove mover, float speed, bool jumping)
    {
        Vector3 position = mover.transform.position;
        Vector3 velocity = mover.kMovement;
        if (jumping)
        {
            sP_CL2FE_REQ_PC_JUMP jump = new sP_CL2FE_REQ_PC_JUMP();
            CoordUtil.ClientToServer(ref jump.iX, ref jump.iY, ref jump.iZ, ref position);
            CoordUtil.ClientToServer(ref jump.iVX, ref jump.iVY, ref jump.iVZ, ref velocity);
            jump.iAngle = (int)mover.fCurAngle - 180;
            jump.iSpeed = (int)(speed * 100f);
            jump.cKeyValue = (byte)mover.iMoveDirNum;
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_JUMP)), (int)E_eTYPE.CL2FE_REQ_PC_JUMP, jump);
        }
        else
        {
            sP_CL2FE_REQ_PC_MOVE move = new sP_CL2FE_REQ_PC_MOVE();
            CoordUtil.ClientToServer(ref move.iX, ref move.iY, ref move.iZ, ref position);
            move.fVX = velocity.x;
            move.fVY = velocity.z;
            move.fVZ = velocity.y;
            move.iAngle = (int)mover.fCurAngle - 180;
            move.iSpeed = (int)(speed * 100f);
            move.cKeyValue = (byte)mover.iMoveDirNum;
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_MOVE)), (int)E_eTYPE.CL2FE_REQ_PC_MOVE, move);
        }
    }

    /// <summary>
    /// Returns false, so the default camera runs, when nothing is controlled, the avatar is outside
    /// space, or there is no surface. Returns true without moving the camera while it is locked,
    /// has a sub-target, or is free, or when it has already been updated this frame.
    /// </summary>
    public static bool CameraUpdate(cnPlayerCamera camera, bool inputEnabled)
    {
        if (ProvidenceClient.CameraUpdate(camera))
            return true;
        if (active == null || !Zone160DongRootSupport.IsSpacePosition(active.transform.position) || !FindSurface())
            return false;
        if (camera.preventMove || camera.pCustomControll != null || camera.SubTarget != null || Cached.FreeCamera.isEnabled)
            return true;
        if (cameraFrame == Time.frameCount)
            return true;
        cameraFrame = Time.frameCount;
        // Kept so that Restore can hand the yaw back to this camera.
        if (savedCamera != camera)
            savedCamera = camera;

        Vector3 up = (active.transform.position - Center).normalized;
        if (inputEnabled && !cnSystemMessageManager.IsSysPopUp()
            && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
        {
            float xAxis = ConfigurableInput.GetPadAxisOnly(ConfigurableInput.Axis.MouseX);
            float yAxis = ConfigurableInput.GetPadAxisOnly(ConfigurableInput.Axis.MouseY);
            // Pad input is scaled by deltaTime. Mouse input is a per-frame delta scaled by both
            // sensitivities.
            float yaw = xAxis != 0f ? xAxis * Time.deltaTime * 24f * ConfigurableInput.CameraSensitivity
                : ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.MouseX) * .4f * ConfigurableInput.CameraSensitivity * camera.fMouseSensivity;
            float pitch = yAxis != 0f ? yAxis * Time.deltaTime * 12f * ConfigurableInput.CameraSensitivity
                : ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.MouseY) * .2f * ConfigurableInput.CameraSensitivity * camera.fMouseSensivity;
            if (!PriteLioChat.IsInputEnabled() && !Cached.AnyInputActive)
            {
                if (ConfigurableInput.GetKey(ConfigurableInput.Key.ViewLeft))
                    yaw -= Time.deltaTime * 20f * ConfigurableInput.CameraSensitivity;
                if (ConfigurableInput.GetKey(ConfigurableInput.Key.ViewRight))
                    yaw += Time.deltaTime * 20f * ConfigurableInput.CameraSensitivity;
            }
            // Yaw turns the camera around the local up. Unless ViewBackward is held, the avatar's
            // forward follows it, so movement tracks the camera.
            cameraForward = Quaternion.AngleAxis(yaw, up) * cameraForward;
            if (!ConfigurableInput.GetKey(ConfigurableInput.Key.ViewBackward))
                forward = cameraForward;
            camera.RotationX = Mathf.Clamp(camera.RotationX - pitch, camera.minRotationX, camera.maxRotationX);
            camera.Distance = Mathf.Clamp(camera.Distance + ConfigurableInput.GetAxis(ConfigurableInput.Axis.Wheel) * camera.fMouseSensivity,
                camera.fMinDistance, camera.fMaxDistance);
        }

        // The camera hangs behind an anchor raised by fHeight along up, pitched by RotationX about
        // the local right axis.
        Vector3 anchor = active.transform.position + up * camera.fHeight;
        Vector3 back = Quaternion.AngleAxis(camera.RotationX, Vector3.Cross(up, cameraForward)) * cameraForward;
        Vector3 desired = anchor - back * camera.Distance;
        RaycastHit hit;
        // Only the planet collider is tested; on a hit the camera sits 0.25 off the surface along
        // its normal.
        if (surface.Raycast(new Ray(anchor, desired - anchor), out hit, camera.Distance))
            desired = hit.point + hit.normal * .25f;
        // Inside the blend window the camera moves 8·dt of the way each frame; after it, blend is
        // 1 and it snaps.
        float blend = Time.time < cameraBlendUntil ? Mathf.Clamp01(Time.deltaTime * 8f) : 1f;
        camera.transform.position = Vector3.Lerp(camera.transform.position, desired, blend);
        camera.transform.rotation = Quaternion.Slerp(camera.transform.rotation, Quaternion.LookRotation(anchor - desired, up), blend);
        return true;
    }

    /// <summary>
    /// Inside the box, the server velocity is passed through as the direction, and its y gives the
    /// vertical value.
    /// </summary>
    public static bool RemoteDirection(UserMoveController mover, Vector3 velocity, float speed,
        ref Vector3 direction, ref float moveSpeed, ref float vertical)
    {
        if (!Contains(mover.transform.position) || !FindSurface())
            return false;
        direction = velocity;
        moveSpeed = speed;
        vertical = velocity.y;
        return true;
    }

    /// <summary>
    /// Each frame, a share min(1, 8·dt) of the remaining error is applied. With dt 0.05 that is
    /// 0.4, leaving 0.6. Velocity is extrapolated only while elapsed is under 0.3 s.
    /// </summary>
    public static bool RemoteMove(UserMoveController mover, Vector3 velocity,
        ref Vector3 error, ref float elapsed, byte direction, float heading,
        cnAvatarStatus.MoveType travelType)
    {
        if (ProvidenceClient.RemoteMove(mover))
            return true;
        if (!Contains(mover.transform.position) || !FindSurface())
            return false;
        if (travelType != cnAvatarStatus.MoveType.Run
            && travelType != cnAvatarStatus.MoveType.Skill)
            return false;
        float dt = Mathf.Min(Time.deltaTime, .05f);
        elapsed += dt;
        Vector3 correction = error * Mathf.Min(1f, dt * 8f);
        error -= correction;
        Vector3 position = mover.transform.position + correction;
        if (elapsed < .3f)
            position += velocity * dt;

        // The body is chosen from the position alone, and a local collider is used, so the shared
        // body and surface are left untouched.
        int selected = NebulaPlanetKinematics.SelectBody(position, -1);
        GameObject source = GameObject.Find(NebulaSpaceDefinition.Surface(selected));
        if (source == null)
            return false;
        Vector3 center = NebulaSpaceDefinition.Center(selected);
        Vector3 up = (position - center).normalized;
        MeshCollider surface;
        try
        {
            surface = source.GetComponent(typeof(MeshCollider)) as MeshCollider;
            position = center + up * Mathf.Max((position - center).magnitude, NebulaPlanetKinematics.GroundRadius(surface, up) + .03f);
        }
        catch (System.Exception)
        {
            // On failure the frame counts as handled, and the remote avatar keeps its previous
            // position.
            return true;
        }
        mover.transform.position = position;
        // The server heading, in degrees, is turned into a tangent with Heading.
        mover.transform.rotation = Quaternion.LookRotation(Heading(up, heading), up);
        PrintName printName = mover.GetComponent(typeof(PrintName)) as PrintName;
        if (printName != null)
            printName.PositionUpdate();
        if (mover.nanocontainer != null)
            mover.nanocontainer.ForceUpdate();
        return true;
    }
}
