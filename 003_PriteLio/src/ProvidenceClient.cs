/*
 * Runs the client side of an opt-in shared jet flight, which turns on only after the server's
 * login message carries one exact text. Snapshot packets fill a buffer of up to eight poses per
 * jet. Tick draws each jet from that buffer on a render clock that trails the newest server tick.
 * When a snapshot seats the local player, Tick takes over the avatar through Acquire, which saves
 * and then disables its renderers, packet sending, collisions and camera callback. Move,
 * CameraUpdate and Draw then fly, film and show the panel, and Restore puts back everything
 * Acquire saved. Cursor and input flags are borrowed by OwnCursor and returned by CloseDialog and
 * ReleaseCursor, or dropped by YieldToNativeMenu while a native menu is up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Client pieces for the opt-in Providence jet.
/// </summary>
/// <remarks>
/// Capability is announced by the server's login message.  Servers without it
/// receive zero extra traffic.
/// </remarks>
public static class ProvidenceClient
{
	/// <summary>
	/// capable is set only by the matching login text, and every send checks it. subscribed records
	/// that subscribe requests went out, so leaving space sends a single action 0.
	/// </summary>
	static bool capable, subscribed;
	/// <summary>
	/// nextSubscribe repeats the subscription every 5 s. nextInput is the next 0.05 s input
	/// deadline. throttle is the driver's local demand from 0 to 1.
	/// </summary>
	static float nextSubscribe, nextInput, throttle;
	/// <summary>
	/// Incremented before each input packet. It is copied from the server on boarding and zeroed
	/// when the active jet's flight generation changes.
	/// </summary>
	static uint sequence;
	/// <summary>
	/// Two jet slots. A snapshot's ship field 1 or 2 maps to index ship - 1, and Reset replaces
	/// both slots.
	/// </summary>
	static ProvidenceJetState[] jets = new ProvidenceJetState[] {
		new ProvidenceJetState(), new ProvidenceJetState()
	};
	/// <summary>
	/// -1 while not piloting. The state and ship properties then fall back to the selected jet.
	/// </summary>
	static int activeJet = -1;
	/// <summary>
	/// The avatar mover taken over by Acquire. Non-null means the local player is seated in
	/// activeJet.
	/// </summary>
	static cnAvatarThirdPersonMove active;
	static CharacterController controller;
	/// <summary>
	/// Values saved by Acquire so that Restore can put them back as they were.
	/// </summary>
	static bool controllerEnabled, sendEnabled, shadowEnabled, shadowVisible;
	static cnPlayerCamera view;
	/// <summary>
	/// The camera's own control callback, held here and nulled on the camera while flying.
	/// </summary>
	static cnPlayerCamera.CameraMovefunc cameraCallback;
	static Vector3 cameraPosition;
	static Quaternion cameraRotation;
	/// <summary>
	/// The frame that last placed the flight camera, so CameraUpdate places it at most once per
	/// frame.
	/// </summary>
	static int cameraFrame = -1;
	/// <summary>
	/// Maps each hidden local-avatar renderer to its enabled state before hiding, so a renderer
	/// that was already off stays off after Restore.
	/// </summary>
	static Dictionary<Renderer, bool> hidden = new Dictionary<Renderer, bool>();
	/// <summary>
	/// The same record for renderers of remote players seated in either jet.
	/// </summary>
	static Dictionary<Renderer, bool> remoteHidden = new Dictionary<Renderer, bool>();
	/// <summary>
	/// Twelve slots, six seats for each of the two jets, indexed jetIndex * 6 + seat, so index / 6
	/// gives the jet.
	/// </summary>
	static Transform[] remotePeople = new Transform[12];
	static string prompt = "";
	static float promptUntil;
	static cnAvatarThirdPersonMove nearbyMover;
	// Themed ship controls.
	static GUISkin flightSkin;
	static GUIStyle flightPanel, flightTitle, flightText, flightButton;
	/// <summary>
	/// dialogLatch is the jet whose dialog was last closed. It stops that dialog from reopening by
	/// itself until the player moves more than 8 units away or clicks.
	/// </summary>
	static int selected, dialogLatch = -1;
	static bool dialogOpen, cursorOwned, oldLock, oldMainInput;
	static cnMainGame cursorGame;
	/// <summary>
	/// Components whose bInputEnable field was cleared for the dialog, mapped to their earlier
	/// value.
	/// </summary>
	static Dictionary<Component, bool> dialogInputs = new Dictionary<Component, bool>();
	/// <summary>
	/// renderTick counts server ticks as a float and is advanced by AdvanceRenderTick. zoomTarget
	/// and zoomDistance are camera distances from the ship.
	/// </summary>
	static float renderTick, zoomTarget = 34f, zoomDistance = 34f;
	static float cameraFov = 60f, cameraBank;
	static bool flightHelp;
	static Vector2 mouseSteering;
	/// <summary>
	/// Smoothed yaw, pitch and roll demand, in the same -1000 to 1000 units that Axis produces.
	/// </summary>
	static Vector3 steeringDemand;
	static uint latestServerTick;
	static float lastInputAt;
	/// <summary>
	/// Surface colliders cached per body index, 0 or 1, for the camera ground check.
	/// </summary>
	static MeshCollider[] cameraSurfaces = new MeshCollider[2];
	/// <summary>
	/// The panel's rectangle from the last draw. Mouse presses inside it neither lock the cursor
	/// nor orbit or zoom the camera.
	/// </summary>
	static Rect panelRect;
	static GUIStyle sliderTrack, sliderThumb;
	static Texture2D meterPixel;
	/// <summary>
	/// x is the orbit yaw in degrees. y is the orbit pitch, clamped to -50..70.
	/// </summary>
	static Vector2 orbit;

	public static bool IsPiloting { get { return active != null; } }

	/// <summary>
	/// Every packet passes while not piloting. While piloting, only the listed packet ids pass and
	/// all others are refused.
	/// </summary>
	public static bool AllowPacket(int id)
	{
		if (!IsPiloting)
			return true;
		switch (id)
		{
			case 318767106:
			case 318767111:
			case 318767112:
			case 318767124:
			case 318767159:
			case 318767160:
			case 318767203:
			case 318767204:
			case 318767206:
			case 318767207:
			case 318767221:
			case 318767294:
			case 318767295:
				return true;
			default:
				return false;
		}
	}

	static bool Finite(float value)
	{
		return !float.IsNaN(value) && !float.IsInfinity(value);
	}

	/// <summary>
	/// Returns false for every packet it does not own, so other handlers still see them. Once the
	/// packet is the snapshot type it returns true whether the snapshot is used or not, so a
	/// rejected snapshot is still swallowed.
	/// </summary>
	public static bool Receive(CnEvent message)
	{
		if (message == null || message.GetCount() == 0)
			return false;
		var packet = message[0] as csSocketData;
		if (packet == null)
			return false;

		uint type = packet.GetPacketType();
		// This packet type clears all flight state and the capability flag. The false return
		// leaves the packet to other handlers.
		if (type == 822083586u)
		{
			Reset();
			capable = false;
			return false;
		}
		// Capability needs the exact login text. Any other message leaves the flag as it is.
		if (type == 822083793u &&
				packet.GetPacketSize() >= 1030u)
		{
			var motd = packet.GetStructT<sP_FE2CL_PC_MOTD_LOGIN>(0);
			if (motd.szSystemMsg == "Providence space flight available [FFRSPACE:3]")
			{
				capable = true;
				Debug.Log("[PROVIDENCE] v3 fleet capability accepted");
			}
			return false;
		}
		if (type != 822083934u)
			return false;
		// Without capability, snapshots are swallowed but ignored. They are also ignored unless
		// exactly 116 bytes.
		if (!capable)
			return true;
		if (packet.GetPacketSize() != 116u)
			return true;

		ProvidenceSnapshot p = packet.GetStructT<ProvidenceSnapshot>(0);
		float[] values = {
			p.x, p.y, p.z, p.qx, p.qy, p.qz, p.qw, p.vx, p.vy, p.vz,
			p.exitX, p.exitY, p.exitZ, p.throttle
		};
		// A single NaN or infinite field rejects the whole snapshot.
		foreach (float value in values)
			if (!Finite(value))
				return true;
		// This is the squared length of the quaternion. Bounds of 0.99..1.01 accept only near-unit
		// rotations.
		float quaternion = p.qx * p.qx + p.qy * p.qy + p.qz * p.qz + p.qw * p.qw;
		// Accepts only version 3, ship 1..2, mode 0..3, body 0 or 1, throttle 0..1, and each
		// coordinate within ±400000.
		if (p.version != 3 ||
				p.ship < 1 || p.ship > jets.Length || p.mode < 0 || p.mode > 3 ||
				p.body < 0 || p.body >= 2 ||
				quaternion < 0.99f || quaternion > 1.01f ||
				p.throttle < 0f || p.throttle > 1f ||
				Mathf.Max(Mathf.Abs(p.x), Mathf.Max(Mathf.Abs(p.y), Mathf.Abs(p.z))) > 400000f)
			return true;

		int jetIndex = p.ship - 1;
		var jet = jets[jetIndex];
		// A new generation empties the pose buffer, so interpolation never blends two different
		// flights.
		bool flightChanged = p.generation != jet.state.generation;
		// An older generation or an older tick is dropped. An equal tick gets through and replaces
		// the pose below.
		if (p.generation < jet.state.generation || p.tick < jet.state.tick)
			return true;
		if (flightChanged)
			jet.poses.Clear();
		// After the checks above, a tick that is not newer than the last pose can only equal it,
		// so it overwrites that pose. Otherwise the pose is appended. With eight poses of ticks
		// 10..17, tick 18 drops tick 10 first.
		if (jet.poses.Count != 0 && p.tick <= jet.poses[jet.poses.Count - 1].tick)
			jet.poses[jet.poses.Count - 1] = p;
		else
		{
			if (jet.poses.Count == 8)
				jet.poses.RemoveAt(0);
			jet.poses.Add(p);
		}
		jet.state = p;
		jet.received = Time.realtimeSinceStartup;
		if (p.tick > latestServerTick)
			latestServerTick = p.tick;
		// A new flight on the player's own jet restarts the input sequence and clears throttle and
		// steering, so stale demand is not sent into it.
		if (flightChanged && jetIndex == activeJet)
		{
			sequence = 0;
			throttle = 0f;
			steeringDemand = Vector3.zero;
			mouseSteering = Vector2.zero;
		}

		if (p.result != 0)
		{
			// Result 0 shows nothing. Codes 1..5 pick text from this table, so result 3 shows the
			// walk-closer hint. Any other code shows the generic denial.
			string[] texts = { "", "Finish the current activity first.", "That seat is unavailable.", "Walk closer to the Providence jet.", "Use auto-land before leaving the jet.", "Landed. Welcome to the surface." };
			prompt = p.result < texts.Length && p.result >= 0 ? texts[p.result] : "Request denied.";
			promptUntil = Time.realtimeSinceStartup + 5f;
		}

		// The player is released once the server no longer seats the local id on the piloted jet.
		// On result 5 the avatar is first moved to the snapshot's exit point, so it reappears
		// there.
		if (active != null && activeJet == jetIndex && !Contains(p, Cached.localID))
		{
			if (p.result == 5)
				active.transform.position = new Vector3(p.exitX, p.exitY, p.exitZ);
			Restore();
		}
		return true;
	}

	/// <summary>
	/// Targets the piloted jet if there is one, otherwise the jet selected in the dialog.
	/// </summary>
	static void SendControl(int action)
	{
		SendControl(action, activeJet >= 0 ? activeJet : selected);
	}

	/// <summary>
	/// Per-frame driver. Outside space it unsubscribes once and resets only when nothing is held:
	/// no seat, no dialog and no discovered jet model.
	/// </summary>
	public static void Tick(Transform avatar)
	{
		bool inSpace = avatar != null && GameFrame.IsReadyForPlay() &&
			Zone160DongRootSupport.IsSpacePosition(avatar.position);
		if (!inSpace)
		{
			if (subscribed && capable && GameFrame.IsReadyForPlay())
			{
				SendControl(0);
				subscribed = false;
			}
			if (!subscribed && active == null && !dialogOpen && jets[0].model == null && jets[1].model == null)
				Reset();
			return;
		}

		float now = Time.realtimeSinceStartup;
		// While in space, each jet is re-subscribed every 5 s.
		if (capable && now >= nextSubscribe)
		{
			for (int index = 0; index < jets.Length; index++)
				SendControl(1, index);
			subscribed = true;
			nextSubscribe = now + 5f;
		}
		// The render clock stays at 0 until the first snapshot raises latestServerTick.
		if (latestServerTick != 0)
			renderTick = AdvanceRenderTick(
				renderTick, latestServerTick, Time.deltaTime);
		if (NativeMenu())
			YieldToNativeMenu();

		// Searches for the nearest docked jet (mode 0) within 6 units. best shrinks as closer jets
		// are found.
		float best = 6f;
		int nearby = -1;
		var nearbyMover = avatar.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
		for (int index = 0; index < jets.Length; index++)
		{
			var jet = jets[index];
			if (jet.model == null)
			{
				// Jet models are found by name each frame until found, and the result is kept
				// until Reset.
				GameObject discovered = GameObject.Find(NebulaSpaceDefinition.JetName(index));
				if (discovered != null)
					jet.model = discovered.transform;
			}
			if (jet.model == null)
				continue;
			RenderJet(jet);
			NebulaSurfaceEffects.TickJet(
				index, jet.model, Velocity(jet.state).magnitude,
				jet.state.mode);
			float distance = Vector3.Distance(avatar.position, jet.model.position);
			if (distance <= best && jet.state.mode == 0)
			{
				best = distance;
				nearby = index;
			}

			// The server response is authoritative; clients never self-assign a seat.
			if (Ready(index) && Contains(jet.state, Cached.localID) && active == null && nearbyMover != null)
			{
				CloseDialog();
				activeJet = index;
				selected = index;
				sequence = jet.state.sequence;
				// Copying the server's sequence means the next input packet continues from it.
				Acquire(nearbyMover);
				OwnCursor(false);
			}
		}
		UpdateRemote();

		if (active == null)
		{
			// The latch is released once its jet is gone or more than 8 units away.
			if (dialogLatch >= 0 && (jets[dialogLatch].model == null || Vector3.Distance(avatar.position, jets[dialogLatch].model.position) > 8f))
				dialogLatch = -1;
			// The dialog closes when the nearest docked jet changes or leaves, when input becomes
			// blocked, or when Escape is pressed.
			if (dialogOpen && (nearby != selected || InputBlocked(nearbyMover) || Input.GetKeyDown(KeyCode.Escape)))
				CloseDialog();
			if (!dialogOpen && nearby >= 0)
				selected = nearby;
			// Holds the mover only while a jet is in reach. RequestBoard and OwnCursor read this
			// field.
			ProvidenceClient.nearbyMover = nearby >= 0 ? nearbyMover : null;
			Vector2 guiMouse = new Vector2(
				Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			// A click counts only in the middle half of the screen's width, at least 120 px from
			// the top and bottom, and only when no IMGUI control holds the mouse.
			bool pressed = Input.GetMouseButtonDown(0) && GUIUtility.hotControl == 0 &&
				guiMouse.x > Screen.width * 0.25f && guiMouse.x < Screen.width * 0.75f &&
				guiMouse.y > 120f && guiMouse.y < Screen.height - 120;
			// The dialog opens by itself on reaching a jet other than the latched one. For the
			// latched jet it opens only on a click.
			if (!dialogOpen && nearby >= 0 && (dialogLatch != nearby || pressed) && !InputBlocked(nearbyMover))
			{
				dialogOpen = true;
				OwnCursor(true);
			}
		}
		else if (now - jets[activeJet].received > 6f)
		{
			// A snapshot gap of more than 6 s on the piloted jet drops the seat locally.
			Restore();
			prompt = "Flight connection lost. Reconnecting to the fleet...";
			promptUntil = now + 5f;
		}
		else if (!InputBlocked(active))
		{
			// While flying, the cursor stays locked only during a mouse drag outside the panel,
			// and is released as soon as the button comes up.
			OwnCursor(false);
			Vector2 guiMouse = new Vector2(
				Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			// A transient throttle/camera drag must not strand native clicks.
			Screen.lockCursor = (Input.GetMouseButton(1) || Input.GetMouseButton(0)) &&
				!panelRect.Contains(guiMouse) && GUIUtility.hotControl == 0;
		}
	}

	/// <summary>
	/// Counts as blocked when the mover or its Status is missing, at zero HP, in buff condition 5
	/// or 6, or during a system popup, chat, other text input, the free camera, or a native menu.
	/// </summary>
	static bool InputBlocked(cnAvatarThirdPersonMove mover)
	{
		var status = mover != null ? mover.GetComponent(typeof(Status)) as Status : null;
		return status == null || status.iCurHP <= 0 || status.iTimeBuffCondition == 5 ||
			status.iTimeBuffCondition == 6 || cnSystemMessageManager.IsSysPopUp() ||
			PriteLioChat.IsInputEnabled() || Cached.AnyInputActive ||
			Cached.FreeCamera.isEnabled || NativeMenu();
	}

	/// <summary>
	/// Each flag is saved just before it is cleared, and Restore writes back exactly these saved
	/// values.
	/// </summary>
	static void Acquire(cnAvatarThirdPersonMove mover)
	{
		NebulaPlanetSupport.Restore();
		active = mover;
		sendEnabled = mover.bEnableSendPacket;
		mover.bEnableSendPacket = false;
		controller = mover.GetComponent(typeof(CharacterController)) as CharacterController;
		if (controller != null)
		{
			controllerEnabled = controller.detectCollisions;
			controller.detectCollisions = false;
		}
		if (mover.shadow != null)
		{
			shadowEnabled = mover.shadow.enabled;
			mover.shadow.enabled = false;
			shadowVisible = mover.shadow.renderer != null && mover.shadow.renderer.enabled;
			if (mover.shadow.renderer != null)
				mover.shadow.renderer.enabled = false;
		}
		// Restore the visible avatar on disembark.  Persistent non-renderer
		// status effects remain independent and must not be disabled here.
		foreach (Renderer renderer in mover.GetComponentsInChildren(typeof(Renderer)))
		{
			// Records the state before hiding, so Restore writes back the earlier value instead of
			// forcing every renderer on.
			hidden[renderer] = renderer.enabled;
			renderer.enabled = false;
		}
		// Falls back to the cnPlayerCamera on the main camera when the mover has none.
		view = mover.PlayerCamera;
		if (view == null && Camera.main != null)
			view = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
		if (view != null)
		{
			cameraCallback = view.pCustomControll;
			cameraPosition = view.transform.position;
			cameraRotation = view.transform.rotation;
			view.pCustomControll = null;
			if (view.camera != null)
				cameraFov = view.camera.fieldOfView;
		}
		// Starts each boarding with zero throttle, steering, orbit and bank, the default 34 zoom,
		// and an immediate input deadline.
		throttle = 0;
		nextInput = 0;
		lastInputAt = Time.realtimeSinceStartup;
		mouseSteering = Vector2.zero;
		steeringDemand = Vector3.zero;
		orbit = Vector2.zero;
		zoomTarget = zoomDistance = 34f;
		cameraBank = 0f;
		cameraFrame = -1;
	}

	/// <summary>
	/// Undoes Acquire in reverse order and clears the seat. It also closes the dialog and releases
	/// the cursor, so it can be called while nothing is held.
	/// </summary>
	static void Restore()
	{
		foreach (KeyValuePair<Renderer, bool> pair in hidden)
			if (pair.Key != null)
				pair.Key.enabled = pair.Value;
		hidden.Clear();
		if (active != null)
		{
			active.bEnableSendPacket = sendEnabled;
			if (active.shadow != null)
			{
				active.shadow.enabled = shadowEnabled;
				if (active.shadow.renderer != null)
					active.shadow.renderer.enabled = shadowVisible;
			}
		}
		if (controller != null)
			controller.detectCollisions = controllerEnabled;
		if (view != null)
		{
			view.pCustomControll = cameraCallback;
			if (view.camera != null)
				view.camera.fieldOfView = cameraFov;
		}
		active = null;
		activeJet = -1;
		controller = null;
		view = null;
		throttle = 0;
		CloseDialog();
		ReleaseCursor();
	}

	static void Reset()
	{
		NebulaSurfaceEffects.Release();
		// Reset restores the local avatar first, then the remote passengers, and then discards
		// both jet slots so their models are looked up by name again.
		Restore();
		foreach (KeyValuePair<Renderer, bool> pair in remoteHidden)
			if (pair.Key != null)
				pair.Key.enabled = pair.Value;
		remoteHidden.Clear();
		remotePeople = new Transform[12];
		jets = new ProvidenceJetState[] { new ProvidenceJetState(), new ProvidenceJetState() };
		nearbyMover = null;
		subscribed = false;
		nextSubscribe = 0;
		renderTick = 0;
		latestServerTick = 0;
		promptUntil = 0;
		sequence = 0;
		selected = 0;
		dialogLatch = -1;
	}

	/// <summary>
	/// Returns true after pinning a seated remote player to the model of jet index / 6. Movers not
	/// in remotePeople return false.
	/// </summary>
	public static bool RemoteMove(UserMoveController mover)
	{
		if (mover == null)
			return false;
		for (int index = 0; index < remotePeople.Length; index++)
			if (mover.transform == remotePeople[index] && jets[index / 6].model != null)
			{
				mover.transform.position = jets[index / 6].model.position;
				mover.transform.rotation = jets[index / 6].model.rotation;
				return true;
			}
		return false;
	}

	/// <summary>
	/// Gives 1000, -1000 or 0. Holding both keys cancels to 0.
	/// </summary>
	static int Axis(KeyCode positive, KeyCode negative)
	{
		return (Input.GetKey(positive) ? 1000 : 0) - (Input.GetKey(negative) ? 1000 : 0);
	}

	/// <summary>
	/// Returns false unless this mover is the piloted avatar and a jet model exists. Otherwise it
	/// pins the avatar to the model and copies the snapshot velocity.
	/// </summary>
	public static bool Move(cnAvatarThirdPersonMove mover, bool enabled)
	{
		if (mover == null || active != mover || ship == null)
			return false;
		mover.transform.position = ship.position;
		mover.transform.rotation = ship.rotation;
		mover.kMovement = Velocity(state);
		mover.bGround = false;

		bool blocked = !enabled || InputBlocked(mover);
		float now = Time.realtimeSinceStartup;
		if (IsDriver && !blocked)
		{
			// 1000 * 0.0005 gives 0.5 per second, so an arrow key takes the throttle from 0 to
			// full in 2 s.
			throttle = Mathf.Clamp01(throttle + Axis(KeyCode.RightArrow, KeyCode.LeftArrow) * 0.0005f * Time.deltaTime);
			// Space when docked sends action 6, which the panel's take-off button also sends.
			// Return or Escape sends action 3, which the auto-land button also sends.
			if (state.mode == 0 && Input.GetKeyDown(KeyCode.Space))
				SendControl(6);
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
				SendControl(3);
			// Steering accumulates mouse deltas only while the cursor is locked, the right button
			// is held and no GUI control is active.
			if (Screen.lockCursor && Input.GetMouseButton(1) && GUIUtility.hotControl == 0)
				mouseSteering += new Vector2(
					ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.MouseX),
					ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.MouseY)) *
					ConfigurableInput.CameraSensitivity;
		}
		else
		{
			mouseSteering = Vector2.zero;
			steeringDemand = Vector3.zero;
		}

		// Packets go out only on the 0.05 s deadline grid, even when input is blocked.
		if (IsDriver && now >= nextInput)
		{
			var input = default(ProvidenceInput);
			input.version = 3;
			input.ship = activeJet + 1;
			input.generation = state.generation;
			input.sequence = ++sequence;
			// Steering axes are filled only in free flight (mode 2). In other modes the packet
			// carries zero axes and zero throttle.
			if (!blocked && state.mode == 2)
			{
				float clientStep = Mathf.Clamp(now - lastInputAt, 0.01f, 0.2f);
				Vector3 target = new Vector3(
					Axis(KeyCode.D, KeyCode.A), Axis(KeyCode.S, KeyCode.W),
					Axis(KeyCode.Q, KeyCode.E));
				// mouseSteering accumulates every frame but is consumed at
				// this 20 Hz protocol cadence.  Normalize by the real elapsed
				// delta so the resulting angular rate is independent of those
				// separate frame and tick rates.
				target.x += DeadZone(mouseSteering.x * 0.008f / clientStep) * 1000f;
				target.y -= DeadZone(mouseSteering.y * 0.008f / clientStep) * 1000f;
				// At 6000 units per second, a 0.05 s step moves each axis at most 300, so a full
				// swing from -1000 to 1000 takes about a third of a second.
				steeringDemand = new Vector3(
					Slew(steeringDemand.x, Mathf.Clamp(target.x, -1000f, 1000f), 6000f * clientStep),
					Slew(steeringDemand.y, Mathf.Clamp(target.y, -1000f, 1000f), 6000f * clientStep),
					Slew(steeringDemand.z, target.z, 6000f * clientStep));
				// Throttle goes out as an integer from 0 to 1000. Lift and strafe are raw key axes
				// without smoothing.
				input.throttle = (int)(throttle * 1000f);
				input.yaw = (int)steeringDemand.x; input.pitch = (int)steeringDemand.y;
				input.roll = (int)steeringDemand.z;
				input.lift = Axis(KeyCode.Space, KeyCode.LeftControl);
				input.strafe = Axis(KeyCode.C, KeyCode.Z);
			}
			else
				steeringDemand = Vector3.zero;
			// Clearing here means each packet carries only the mouse motion since the previous
			// packet.
			mouseSteering = Vector2.zero;
			CnEvent.SendPacket(40, 318767295, input);
			nextInput = NextInputDeadline(nextInput, now);
			lastInputAt = now;
		}

		if (view != null)
			view.PositionUpdate();
		return true;
	}

	/// <summary>
	/// Returns false when there is no seat, ship or camera. A repeated call in the same frame
	/// returns true without moving the camera again.
	/// </summary>
	public static bool CameraUpdate(cnPlayerCamera camera)
	{
		if (active == null || ship == null || camera == null || camera.camera == null)
			return false;
		if (cameraFrame == Time.frameCount)
			return true;
		cameraFrame = Time.frameCount;
		// Exterior inspection camera.  Mouse control is deliberately bounded
		// and cannot alter flight intent.
		bool mouseOk = !InputBlocked(active) && GUIUtility.hotControl == 0;
		Vector2 guiMouse = new Vector2(
			Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if (mouseOk && !panelRect.Contains(guiMouse))
		{
			float scroll = ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.MouseZ);
			// Each scroll unit changes the zoom by 8, clamped to 18..85. The speed zoom is added
			// later in PlaceFlightCamera.
			zoomTarget = Mathf.Clamp(zoomTarget - scroll * 8f, 18f, 85f);
			// Orbiting uses the left drag alone, because the right drag steers in Move.
			if (Input.GetMouseButton(0) && !Input.GetMouseButton(1))
			{
				orbit.x += ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.MouseX) *
					ConfigurableInput.CameraSensitivity * 3f;
				orbit.y = Mathf.Clamp(orbit.y - ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.MouseY) *
					ConfigurableInput.CameraSensitivity * 3f, -50f, 70f);
			}
			if (Input.GetKeyDown(KeyCode.Home))
			{
				orbit = Vector2.zero;
				zoomTarget = 34f;
			}
		}
		// dt is capped at 0.1 s so a long frame cannot jump the smoothing.
		PlaceFlightCamera(camera.camera, Mathf.Min(Time.deltaTime, 0.1f));
		return true;
	}

	public static void Draw()
	{
		// Draws nothing while a native menu is up, or when neither the dialog nor a seat is
		// active.
		if (ship == null || NativeMenu() || (!dialogOpen && active == null) || !PrepareFlightSkin())
			return;
		RenderPanel(active != null, InputBlocked(active != null ? active : nearbyMover),
			Ready(activeJet >= 0 ? activeJet : selected), IsDriver);
	}

	/// <summary>
	/// Returns false until the inventory manager exposes its skin. The styles and the 1x1 meter
	/// texture are built once, and later calls only return true.
	/// </summary>
	static bool PrepareFlightSkin()
	{
		if (flightSkin == null)
		{
			GameObject manager = GlobalManager.GetManager(11);
			var inventory = manager == null ? null :
				manager.GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript;
			if (inventory == null || inventory.FFGuiSkin == null)
				return false;
			flightSkin = inventory.FFGuiSkin;
		}
		if (flightPanel == null)
		{
			flightPanel = new GUIStyle(flightSkin.GetStyle("invslotback"));
			flightTitle = new GUIStyle(flightSkin.GetStyle("centerLabel"));
			flightTitle.normal.textColor = Color.cyan;
			flightText = new GUIStyle(flightSkin.label);
			flightText.wordWrap = true;
			flightText.alignment = TextAnchor.MiddleCenter;
			flightText.normal.textColor = Color.white;
			flightButton = new GUIStyle(flightSkin.button);
			flightButton.alignment = TextAnchor.MiddleCenter;
			meterPixel = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			meterPixel.SetPixel(0, 0, Color.white);
			meterPixel.Apply();
			sliderTrack = new GUIStyle();
			sliderTrack.normal.background = meterPixel;
			sliderTrack.fixedHeight = 5f;
			sliderThumb = new GUIStyle();
			Texture2D sliderTexture = AssetLoader.LoadCustom(
				"FFRGui/Common/sl_n.png", typeof(Texture2D), true, true) as Texture2D;
			Texture2D sliderHover = AssetLoader.LoadCustom(
				"FFRGui/Common/sl_h.png", typeof(Texture2D), true, true) as Texture2D;
			// When a slider texture fails to load, the skin's slider thumb is used instead, and a
			// missing hover image reuses the normal one.
			sliderThumb.normal.background = sliderTexture != null ? sliderTexture
				: flightSkin.horizontalSliderThumb.normal.background;
			sliderThumb.hover.background = sliderHover != null ? sliderHover
				: sliderThumb.normal.background;
			sliderThumb.active.background = sliderThumb.hover.background;
			sliderThumb.fixedWidth = 14f;
			sliderThumb.fixedHeight = 18f;
		}
		return true;
	}

	/// <summary>
	/// ship and state read the piloted jet, or the dialog's selected jet when not piloting.
	/// </summary>
	static ProvidenceSnapshot state
	{
		get { return jets[activeJet >= 0 ? activeJet : selected].state; }
	}
	static Transform ship
	{
		get { return jets[activeJet >= 0 ? activeJet : selected].model; }
	}
	/// <summary>
	/// True only for the local player in the pilot seat. Passengers are never drivers.
	/// </summary>
	static bool IsDriver
	{
		get { return active != null && state.pilot == Cached.localID; }
	}
	/// <summary>
	/// Seat 0 is the pilot and seats 1..4 map to passengers 1..4. Every other seat number reads
	/// passenger5.
	/// </summary>
	static int Person(ProvidenceSnapshot p, int seat)
	{
		switch (seat)
		{
			case 0: return p.pilot;
			case 1: return p.passenger1;
			case 2: return p.passenger2;
			case 3: return p.passenger3;
			case 4: return p.passenger4;
			default: return p.passenger5;
		}
	}

	/// <summary>
	/// Id 0 never counts as seated, which matches how GetJet and UpdateRemote treat 0 as an empty
	/// seat.
	/// </summary>
	static bool Contains(ProvidenceSnapshot p, int id)
	{
		if (id == 0)
			return false;
		for (int seat = 0; seat < 6; seat++)
			if (Person(p, seat) == id)
				return true;
		return false;
	}

	/// <summary>
	/// Returns false with zeroed outputs until the jet has a model and at least one snapshot.
	/// </summary>
	public static bool GetJet(int index, out Vector3 position, out int body,
			out bool occupied)
	{
		position = Vector3.zero;
		body = -1;
		occupied = false;
		if (index < 0 || index >= jets.Length || jets[index].model == null ||
				jets[index].received == 0)
			return false;
		position = jets[index].model.position;
		body = jets[index].state.body;
		occupied = jets[index].state.pilot != 0;
		return true;
	}
	static Vector3 Position(ProvidenceSnapshot p)
	{
		return new Vector3(p.x, p.y, p.z);
	}

	static Vector3 Velocity(ProvidenceSnapshot p)
	{
		return new Vector3(p.vx, p.vy, p.vz);
	}

	static Quaternion Rotation(ProvidenceSnapshot p)
	{
		return new Quaternion(p.qx, p.qy, p.qz, p.qw);
	}

	/// <summary>
	/// Nothing is sent without capability. The current generation tags the flight the request is
	/// meant for.
	/// </summary>
	static void SendControl(int action, int index)
	{
		if (!capable)
			return;
		var control = new ProvidenceControl();
		control.version = 3;
		control.ship = index + 1;
		control.action = action;
		control.generation = jets[index].state.generation;
		CnEvent.SendPacket(16, 318767294, control);
	}

	/// <summary>
	/// Only the first call saves the original input and lock state, so repeated calls never
	/// overwrite them with values this class already changed.
	/// </summary>
	static void OwnCursor(bool dialog)
	{
		if (NativeMenu())
			return;
		cnMainGame game = cnMainGame.Instance();
		if (game == null)
			return;
		if (!cursorOwned)
		{
			cursorGame = game;
			oldMainInput = game.bInputEnable;
			oldLock = Screen.lockCursor;
			cursorOwned = true;
		}
		game.bInputEnable = false;
		Screen.lockCursor = false;
		if (dialog && nearbyMover != null)
			foreach (Component component in new Component[] { nearbyMover,
				nearbyMover.GetComponent(typeof(cnAvatarAttack)), nearbyMover.PlayerCamera })
			{
				// Each component is saved only once, so a second call cannot record the false
				// value that this code itself wrote.
				if (component == null || dialogInputs.ContainsKey(component))
					continue;
				FieldInfo field = component.GetType().GetField("bInputEnable",
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field == null)
					continue;
				dialogInputs[component] = (bool)field.GetValue(component);
				field.SetValue(component, false);
			}
	}

	/// <summary>
	/// Latches the current jet so the dialog does not reopen by itself. Cursor ownership is
	/// released only when not flying, because Tick keeps managing it in flight.
	/// </summary>
	static void CloseDialog()
	{
		dialogOpen = false;
		dialogLatch = selected;
		if (NativeMenu())
		{
			YieldToNativeMenu();
			return;
		}
		foreach (KeyValuePair<Component, bool> pair in dialogInputs)
		{
			if (pair.Key == null)
				continue;
			FieldInfo field = pair.Key.GetType().GetField("bInputEnable",
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
				field.SetValue(pair.Key, pair.Value);
		}
		dialogInputs.Clear();
		if (active == null)
			ReleaseCursor();
	}

	/// <summary>
	/// The old cursor lock is restored only in the main game mode with no chat, text input or menu,
	/// so those keep the cursor free.
	/// </summary>
	static void ReleaseCursor()
	{
		if (!cursorOwned)
			return;
		if (NativeMenu())
		{
			YieldToNativeMenu();
			return;
		}
		if (cursorGame != null)
			cursorGame.bInputEnable = oldMainInput;
		if (GameFrame.myGameFrame != null && GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame) &&
				!PriteLioChat.IsInputEnabled() && !Cached.AnyInputActive &&
				cursorGame != null && !cursorGame.bMenuMode)
			Screen.lockCursor = oldLock;
		cursorOwned = false;
		cursorGame = null;
	}

	/// <summary>
	/// Finds the first pose at or after renderTick. With ticks 100, 101 and 102 and a renderTick of
	/// 101.4, it blends from 101 to 102 at 0.4.
	/// </summary>
	static void RenderJet(ProvidenceJetState jet)
	{
		if (jet.poses.Count == 0)
			return;
		ProvidenceSnapshot from = jet.poses[0];
		ProvidenceSnapshot to = from;
		for (int sample = 1; sample < jet.poses.Count; sample++)
		{
			to = jet.poses[sample];
			if (to.tick >= renderTick)
				break;
			from = to;
		}
		float blend = to.tick == from.tick ? 1f
			: Mathf.Clamp01((renderTick - (float)from.tick) / (to.tick - from.tick));
		Vector3 position = Vector3.Lerp(Position(from), Position(to), blend);
		Quaternion rotation = Quaternion.Slerp(Rotation(from), Rotation(to), blend);

		// Forward extrapolation is capped at 100 ms.
		if (renderTick > to.tick)
		{
			float extrapolate = Mathf.Min((renderTick - (float)to.tick) *
				0.05f, 0.1f);
			position += Velocity(to) * extrapolate;

			// Only angular velocity is inferred here.  It must be full-body, finite,
			// meaningful and non-zero before the shared model leans; otherwise the
			// server's authoritative quaternion remains unchanged.
			if (jet.poses.Count > 1 && to.mode != 0)
			{
				var previous = jet.poses[jet.poses.Count - 2];
				Quaternion delta = Rotation(to) * Quaternion.Inverse(Rotation(previous));
				float degrees;
				Vector3 axis;
				delta.ToAngleAxis(out degrees, out axis);
				// Wrapping to -180..180 makes the extrapolated turn take the short way.
				if (degrees > 180f)
					degrees -= 360f;
				// spacing is the time in seconds between the last two poses. The angular rate they
				// give is clamped to ±120 degrees per second.
				float spacing = (to.tick - (float)previous.tick) * 0.05f;
				if (spacing > 0 && axis.sqrMagnitude > 0.1f && Finite(axis.x) &&
						Finite(axis.y) && Finite(axis.z))
					rotation = Quaternion.AngleAxis(Mathf.Clamp(degrees / spacing,
						-120f, 120f) * extrapolate, axis) * rotation;
			}
		}
		jet.model.position = position;
		jet.model.rotation = rotation;
	}

	/// <summary>
	/// Rebuilds the set of hidden remote renderers only when some seat's player changes, but pins
	/// each seated remote player to its jet every frame.
	/// </summary>
	static void UpdateRemote()
	{
		bool changed = false;
		for (int jetIndex = 0; jetIndex < jets.Length; jetIndex++)
			for (int pilot = 0; pilot < 6; pilot++)
			{
				int index = jetIndex * 6 + pilot;
				int player = Person(jets[jetIndex].state, pilot);
				Transform remote = player != 0 && player != Cached.localID ? UserContainer.SearchPlayer(player) : null;
				if (remotePeople[index] != remote)
				{
					changed = true;
					remotePeople[index] = remote;
				}
			}
		if (changed)
		{
			foreach (KeyValuePair<Renderer, bool> pair in remoteHidden)
				if (pair.Key != null) pair.Key.enabled = pair.Value;
			remoteHidden.Clear();
			foreach (Transform remote in remotePeople)
				if (remote != null)
					foreach (Renderer renderer in remote.GetComponentsInChildren(typeof(Renderer)))
					{
						remoteHidden[renderer] = renderer.enabled;
						renderer.enabled = false;
					}
		}
		// Hidden again every frame, so remote renderers that get switched back on stay hidden
		// while their player is seated.
		foreach (KeyValuePair<Renderer, bool> pair in remoteHidden)
			if (pair.Key != null) pair.Key.enabled = false;
		for (int index = 0; index < remotePeople.Length; index++)
			if (remotePeople[index] != null && jets[index / 6].model != null)
			{
				remotePeople[index].position = jets[index / 6].model.position;
				remotePeople[index].rotation = jets[index / 6].model.rotation;
			}
	}

	/// <summary>
	/// Refused while already seated, blocked, or while the selected jet's snapshots are stale.
	/// Action 5 rides as a passenger and action 2 boards as pilot.
	/// </summary>
	static void RequestBoard(bool passenger)
	{
		if (nearbyMover == null || active != null || InputBlocked(nearbyMover) || !Ready(selected))
			return;
		SendControl(passenger ? 5 : 2);
		prompt = "Boarding the Providence jet...";
		promptUntil = Time.realtimeSinceStartup + 3f;
	}

	/// <summary>
	/// A jet is ready only after a snapshot received within the last 6 s.
	/// </summary>
	static bool Ready(int index)
	{
		return capable && jets[index].received > 0f &&
			(Time.realtimeSinceStartup - jets[index].received) <= 6f;
	}

	static void RenderPanel(bool flying, bool blocked, bool ready, bool driver)
	{
		if (!PrepareFlightSkin())
			return;
		// Every GUI setting changed below is restored in the finally block, even if drawing
		// throws.
		GUISkin oldSkin = GUI.skin;
		Color oldColor = GUI.color, oldBackground = GUI.backgroundColor, oldContent = GUI.contentColor;
		Matrix4x4 oldMatrix = GUI.matrix;
		int oldDepth = GUI.depth;
		bool oldEnabled = GUI.enabled;
		try
		{
			GUI.skin = flightSkin;
			GUI.contentColor = GUI.backgroundColor = GUI.color = Color.white;
			GUI.matrix = Matrix4x4.identity;
			GUI.depth = -100;
			GUI.enabled = true;
			float width = Mathf.Min(flying ? 326 : 290, Screen.width - 24);
			float height = flying ? (flightHelp ? 236 : 158) : 182;
			float left = Mathf.Max(12f, Screen.width - width - 18f);
			float top = Mathf.Max(12f, Screen.height - height - 110f);
			// Kept for Tick and CameraUpdate, which ignore mouse presses inside the panel.
			panelRect = new Rect(left, top, width, height);
			GUI.Box(panelRect, "", flightPanel);
			GUI.Label(new Rect(left + 10, top + 4, width - 20, 22), "THE PROVIDENCE JET", flightTitle);
			if (!flying)
			{
				// A recent server or boarding prompt replaces this message for its 3 or 5 seconds.
				string message = !capable ? "Update to the matching fleet server and reconnect."
					: !ready ? "Waiting for the fleet..."
					: state.pilot == 0 ? "Board as pilot. Your friends can join before takeoff."
					: "Join the pilot as a passenger.";
				GUI.Label(new Rect(left + 18, top + 30, width - 36, 48),
					Time.realtimeSinceStartup < promptUntil ? prompt : message, flightText);
				// Boarding is offered only for a docked jet (mode 0).
				GUI.enabled = ready && !blocked && state.mode == 0;
				if (GUI.Button(new Rect(left + 18, top + 88, width - 36, 30),
						state.pilot == 0 ? "BOARD THE PROVIDENCE JET" : "RIDE AS PASSENGER", flightButton))
					RequestBoard(state.pilot != 0);
				GUI.enabled = true;
				if (GUI.Button(new Rect(left + 65, top + 134, width - 130, 27), "CLOSE", flightButton))
					CloseDialog();
			}
			else
			{
				string mode = state.mode == 0 ? "DOCKED" : state.mode == 1 ? "TAKEOFF"
					: state.mode == 3 ? "LANDING: " + (state.body == 0 ? "MOON" : "MARS")
					: "FREE FLIGHT";
				GUI.Label(new Rect(left + 12, top + 27, width - 24, 21),
					(driver ? "PILOT  /  " : "PASSENGER  /  ") + mode, flightText);
				float speed = Velocity(state).magnitude;
				// The speed meter fills fully at 90 m/s and shifts from blue to red as it fills.
				float fill = Mathf.Clamp01(speed / 90f);
				GUI.color = new Color(0.015f, 0.1f, 0.2f, 1f);
				GUI.DrawTexture(new Rect(left + 20, top + 51, width - 40, 7), meterPixel);
				GUI.color = Color.Lerp(new Color(0f, 0.6f, 1f, 1f), new Color(1f, 0.12f, 0.04f, 1f), fill);
				if (fill > 0)
					GUI.DrawTexture(new Rect(left + 20, top + 51, (width - 40) * fill, 7), meterPixel);
				GUI.color = Color.white;
				// Passengers see the server's throttle and their slider is disabled. Only the
				// driver's slider writes the local throttle.
				float controlThrottle = driver ? throttle : state.throttle;
				GUI.Label(new Rect(left + 18, top + 60, width - 36, 22),
					speed.ToString("0") + " m/s   /   THROTTLE " + (controlThrottle * 100f).ToString("0") + "%", flightText);
				GUI.enabled = driver && ready && !blocked && state.mode != 3;
				GUI.backgroundColor = new Color(0, 0.7f, 1, 1);
				float value = GUI.HorizontalSlider(new Rect(left + 26, top + 86, width - 52, 18), controlThrottle, 0f, 1f, sliderTrack, sliderThumb);
				if (driver)
					throttle = value;
				GUI.backgroundColor = Color.white;
				// Launch and landing are pilot-only.
				GUI.enabled = ready && !blocked && (driver || state.mode == 0) && state.mode != 3;
				string actionText = state.mode == 0 ? (driver ? "TAKE OFF  [SPACE]" : "LEAVE JET")
					: state.mode == 3 ? "AUTO-LANDING..."
					: "AUTO-LAND  [ENTER]";
				// Docked pilots send take-off (6), docked passengers send leave (4), and every
				// other mode sends auto-land (3).
				if (GUI.Button(new Rect(left + 16, top + 117, width - 64, 26), actionText, flightButton))
					SendControl(state.mode == 0 ? driver ? 6
						: 4 : 3);
				GUI.enabled = true;
				if (GUI.Button(new Rect(left + width - 41, top + 117, 25, 26), "?", flightButton))
					flightHelp = !flightHelp;
				if (flightHelp)
					GUI.Label(new Rect(left + 14, top + 158, width - 28, 68),
						"W/S PITCH   A/D TURN   Q/E ROLL\nARROWS: THROTTLE   SPACE/CTRL: LIFT\nRIGHT-DRAG: STEER   LEFT-DRAG: ORBIT\nSCROLL: ZOOM   HOME: RESET CAMERA", flightText);
			}
		}
		finally
		{
			GUI.skin = oldSkin;
			GUI.color = oldColor;
			GUI.backgroundColor = oldBackground;
			GUI.contentColor = oldContent;
			GUI.matrix = oldMatrix;
			GUI.depth = oldDepth;
			GUI.enabled = oldEnabled;
		}
	}

	/// <summary>
	/// Falls back to world forward for an unknown or undiscovered jet.
	/// </summary>
	public static Vector3 JetForward(int index)
	{
		return index >= 0 && index < jets.Length && jets[index].model != null ? jets[index].model.forward : Vector3.forward;
	}

	public static bool IsLocalJet(int index)
	{
		return active != null && activeJet == index;
	}

	/// <summary>
	/// True outside the main game mode, during help, when there is no game frame, or while the game
	/// is in menu mode.
	/// </summary>
	static bool NativeMenu()
	{
		cnMainGame game = cnMainGame.Instance();
		return GameFrame.myGameFrame == null || !GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame) || GameFrame.bHelp ||
			(game != null && game.bMenuMode);
	}

	// Soft boundary: drop this client's dialog and cursor ownership while a
	// native menu is mounted.
	static void YieldToNativeMenu()
	{
		dialogOpen = false;
		dialogLatch = selected;
		// Native owners may replace these components while this dialog has been
		// detached.  The old map is private stale state; never write its fields.
		dialogInputs.Clear();
		// Main input is restored only while the game is in menu mode in the main game frame.
		// Otherwise ownership is simply dropped.
		if (cursorOwned && cursorGame != null && cursorGame.bMenuMode && GameFrame.myGameFrame != null &&
				GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame))
			cursorGame.bInputEnable = oldMainInput;
		cursorOwned = false;
		cursorGame = null;
		mouseSteering = Vector2.zero;
		steeringDemand = Vector3.zero;
	}

	/// <summary>
	/// The clock aims to trail the newest tick by 2. A first call, or a lag above 10 ticks, snaps
	/// it to latest - 2. Otherwise it runs at 20 ticks per second, scaled to 0.85..1.15, never
	/// beyond latest + 2. With a lag of 3 the rate is 1.1.
	/// </summary>
	static float AdvanceRenderTick(float current, float latest, float dt)
	{
		if (current == 0 || latest - current > 10f)
			return Mathf.Max(0f, latest - 2f);
		float rate = Mathf.Clamp(
			1f + (latest - current - 2f) * 0.1f,
			0.85f,
			1.15f);
		return Mathf.Min(latest + 2f, current + Mathf.Max(0f, dt) *
			20f * rate);
	}

	/// <summary>
	/// Moves value toward target by at most step in either direction.
	/// </summary>
	static float Slew(float value, float target, float step)
	{
		return value + Mathf.Clamp(target - value, -step, step);
	}

	/// <summary>
	/// Example: with a previous deadline of 10.00 and now 10.12, floor(2.4) + 1 = 3 steps gives
	/// 10.15. A gap over 0.2 s restarts at now + 0.05.
	/// </summary>
	static float NextInputDeadline(float previous, float now)
	{
		// Restart after a packet gap, otherwise return to the absolute grid
		// rather than drifting by one render frame per sample.
		return previous <= 0f || now - previous > 0.2f
			? now + 0.05f
			: previous + (Mathf.Floor((now - previous) /
				0.05f) + 1f) *
				0.05f;
	}

	/// <summary>
	/// Magnitudes up to 0.035 give 0, and the rest is rescaled so 1 maps to 1. Anything above 1
	/// clamps to 1.
	/// </summary>
	static float DeadZone(float value)
	{
		return Mathf.Sign(value) * Mathf.Clamp01((Mathf.Abs(value) - 0.035f) /
			0.965f);
	}

	/// <summary>
	/// Each smoothed value uses 1 - exp(-dt * k), so the response does not depend on frame rate.
	/// Speed adds up to 7 zoom units at 90 m/s, and landing adds a fixed 10.
	/// </summary>
	static void PlaceFlightCamera(Camera camera, float dt)
	{
		float speed = Velocity(state).magnitude;
		float speedZoom = state.mode == 3 ? 10f : Mathf.Clamp01(speed / 90f) *
			7f;
		zoomDistance = Mathf.Lerp(zoomDistance, zoomTarget + speedZoom,
			1f - Mathf.Exp(-dt * 5f));
		cameraRotation = Quaternion.Slerp(cameraRotation, ship.rotation,
			1f - Mathf.Exp(-dt * 10f));
		float lateral = -Vector3.Dot(ship.right, Velocity(state)) / 90f *
			5f;
		cameraBank = Mathf.Lerp(cameraBank, lateral,
			1f - Mathf.Exp(-dt * 3f));
		Quaternion orientation = cameraRotation *
			Quaternion.Euler(orbit.y, orbit.x, cameraBank);
		// The camera sits behind the ship at zoomDistance and above it at 0.22 of that distance.
		// At the default 34 that is about 7.5 up and 34 back.
		cameraPosition = ship.position + orientation *
			new Vector3(0, zoomDistance * 0.22f, -zoomDistance);

		// One raycast only, cast down onto the surface from above.
		int body = NebulaPlanetKinematics.SelectBody(cameraPosition, state.body);
		Vector3 up = (cameraPosition - NebulaSpaceDefinition.Center(body)).normalized;
		// The ground check runs only when the camera is within the body's radius plus its relief
		// plus 3.
		if (Vector3.Distance(cameraPosition, NebulaSpaceDefinition.Center(body)) <
				NebulaSpaceDefinition.Radius(body) + NebulaSpaceDefinition.MaxRelief(body) +
				3f)
		{
			if (cameraSurfaces[body] == null)
			{
				GameObject owner = GameObject.Find(NebulaSpaceDefinition.Surface(body));
				if (owner != null)
					cameraSurfaces[body] = owner.GetComponent(typeof(MeshCollider)) as MeshCollider;
			}
			RaycastHit hit;
			// Casts from 55 above the nominal radius down up to 130. If the camera is less than 2
			// above the hit, it is lifted to 2 above it along the body's up direction.
			if (cameraSurfaces[body] != null && cameraSurfaces[body].Raycast(
					new Ray(NebulaSpaceDefinition.Center(body) +
					up * (NebulaSpaceDefinition.Radius(body) +
					55f), -up),
					out hit, 130f) &&
					Vector3.Dot(cameraPosition - hit.point, up) < 2f)
				cameraPosition = hit.point +
					// Project away from this body, not from a neighbour's
					// gravity reference.
					up * 2f;
		}
		// The camera aims slightly ahead of the ship by its velocity and 1.5 above its centre in
		// the orbit frame.
		Vector3 center = ship.position + Velocity(state) *
			0.018f + orientation * new Vector3(0,
			1.5f, 0);
		camera.transform.position = cameraPosition;
		camera.transform.rotation = Quaternion.LookRotation(
			center - cameraPosition, orientation * Vector3.up);
		// The field of view widens by up to 7 degrees at 90 m/s from the value saved by Acquire.
		camera.fieldOfView = Mathf.Lerp(camera.fieldOfView,
			cameraFov + Mathf.Clamp01(speed / 90f) *
			7f,
			1f - Mathf.Exp(-dt * 3f));
	}
}
