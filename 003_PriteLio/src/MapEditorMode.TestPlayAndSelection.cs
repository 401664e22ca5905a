/*
 * Runs a playable test character inside the map editor and handles clicking and selecting props.
 * EnterTestPlay saves the editor camera pose and spawns a CharacterController dummy on the ground
 * ahead of the camera. HandleTestPlay then moves the dummy each call and drives a follow camera
 * through UpdateTestCamera, and ExitTestPlay destroys the dummy and restores the camera. The
 * selection methods share m_selection, m_selected, m_dragAxis and m_boundsCache. HandleSelection
 * routes a click to NPC picking or mesh-accurate prop picking, then to single, toggle or
 * whole-prop selection depending on Shift and Ctrl. Other helpers grow or shrink clusters by
 * bounds, print diagnostic status text and record local transforms for a 64-step undo stack.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class MapEditorMode : CnBehaviour
{
	void EnterTestPlay()
	{
		// Without a camera there is no pose to save and no direction to spawn along, so test play
		// is not entered.
		if (m_cam == null)
			return;
		ClearSelection();
		m_terrainMode = false;
		m_collisionMode = false;
		// ExitTestPlay restores this saved pose.
		m_camSavedPos = m_cam.transform.position;
		m_camSavedRot = m_cam.transform.rotation;
		// With the vertical part removed, a camera looking nearly straight up or down leaves a
		// tiny vector (sqrMagnitude ≤ 0.01), so the spawn falls back to DongCenter. Otherwise it
		// lands 12 units ahead: a camera at (0,50,0) facing (0,-0.6,0.8) flattens to (0,0,1) and
		// spawns at (0,50,12) before the ground snap.
		Vector3 flatFwd = m_cam.transform.forward;
		flatFwd.y = 0f;
		Vector3 spawn = flatFwd.sqrMagnitude > 0.01f
			? m_cam.transform.position + flatFwd.normalized * 12f
			: DongCenter(TargetX, TargetY);
		float gy;
		// If no ground is found, the spawn keeps the camera's height and gravity drops the dummy.
		if (SampleGround(spawn, out gy))
			spawn.y = gy + 0.1f;
		m_testPlayer = new GameObject("TestPlayer");
		m_testPlayer.transform.position = spawn;
		UnityEngine.Object.DontDestroyOnLoad(m_testPlayer);
		// A height of 2 with the centre at y=1 puts the capsule's bottom at the transform origin,
		// so the spawn point is where the feet stand.
		m_testCC = m_testPlayer.AddComponent(typeof(CharacterController)) as CharacterController;
		m_testCC.height = 2f;
		m_testCC.radius = 0.5f;
		m_testCC.center = new Vector3(0f, 1f, 0f);
		m_testCC.slopeLimit = 50f;
		m_testCC.stepOffset = 0.5f;
		BuildDummyBody(m_testPlayer.transform);
		// Starting at the camera's yaw makes W move the way the editor camera was facing.
		m_testYaw = m_cam.transform.eulerAngles.y;
		m_testPitch = 12f;
		m_testVel = Vector3.zero;
		m_testPlay = true;
		m_saveStatus = "[gridpaint-v198] TEST PLAY on — WASD move, Space jump, Shift run, RMB look, wheel zoom.  Click Test again to exit.";
		m_saveStatusFrames = 600;
	}

	void ExitTestPlay()
	{
		m_testPlay = false;
		// Destroying the root also removes the dummy body beneath it. Nulling the references makes
		// HandleTestPlay's guard return early.
		if (m_testPlayer != null) { UnityEngine.Object.Destroy(m_testPlayer); m_testPlayer = null; }
		m_testCC = null;
		m_testBody = null;
		// Releases any cursor lock left on by RMB look.
		Screen.lockCursor = false;
		if (m_cam != null)
		{
			m_cam.transform.position = m_camSavedPos;
			m_cam.transform.rotation = m_camSavedRot;
			Vector3 e = m_cam.transform.eulerAngles;
			// eulerAngles.x runs 0..360, so values above 180 are made negative (350 becomes -10)
			// to match the signed pitch the editor camera uses.
			m_pitch = e.x > 180f ? e.x - 360f : e.x;
			m_yaw = e.y;
		}
		m_saveStatus = "[gridpaint-v198] test play off";
		m_saveStatusFrames = 180;
	}

	/// <summary>
	/// The visual dummy sits under a separate holder stored in m_testBody. HandleTestPlay turns
	/// that holder toward the movement direction without rotating the CharacterController root.
	/// </summary>
	void BuildDummyBody(Transform root)
	{
		GameObject holder = new GameObject("TestDummy");
		holder.transform.parent = root;
		holder.transform.localPosition = Vector3.zero;
		holder.transform.localRotation = Quaternion.identity;
		m_testBody = holder.transform;
		GameObject body = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// Without colliders, the primitives neither push against the CharacterController nor block
		// ground or camera raycasts.
		StripCollider(body);
		body.transform.parent = holder.transform;
		body.transform.localPosition = new Vector3(0f, 1f, 0f);
		TintPrimitive(body, new Color(0.25f, 0.7f, 1f));
		GameObject head = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		StripCollider(head);
		head.transform.parent = holder.transform;
		head.transform.localPosition = new Vector3(0f, 2.1f, 0f);
		head.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		TintPrimitive(head, new Color(1f, 0.85f, 0.35f));
		// little forward marker so you can see which way the body faces
		GameObject nose = GameObject.CreatePrimitive(PrimitiveType.Cube);
		StripCollider(nose);
		nose.transform.parent = holder.transform;
		// The nose sits at +z in local space, so it shows which way the holder faces.
		nose.transform.localPosition = new Vector3(0f, 2.15f, 0.32f);
		nose.transform.localScale = new Vector3(0.5f, 0.18f, 0.12f);
		TintPrimitive(nose, new Color(0.15f, 0.15f, 0.18f));
	}

	static void StripCollider(GameObject go)
	{
		Collider col = go.GetComponent(typeof(Collider)) as Collider;
		if (col != null)
			UnityEngine.Object.Destroy(col);
	}

	static void TintPrimitive(GameObject go, Color col)
	{
		Renderer r = go.GetComponent(typeof(Renderer)) as Renderer;
		// Renderer.material gives this renderer its own material instance, so the tint does not
		// change other objects sharing the material.
		if (r != null && r.material != null)
			r.material.color = col;
	}

	// Find the terrain+mesh surface under p.  Raycasts only see enabled meshes;
	// falls back to Terrain.SampleHeight.  Returns false when nothing's below.
	bool SampleGround(Vector3 p, out float groundY)
	{
		groundY = 0f;
		float best = float.MaxValue;
		// The probe starts 3 units above p, so a surface up to 3 units above the point still
		// counts as ground, and it reaches 800 units down.
		Ray ray = new Ray(p + Vector3.up * 3f, Vector3.down);
		RaycastHit[] hits = Physics.RaycastAll(ray.origin, Vector3.down, 800f);
		for (int i = 0; i < hits.Length; i++)
		{
			Transform t = hits[i].transform;
			// The dummy's own hierarchy is skipped so the player never snaps onto itself.
			if (m_testPlayer != null && (t == m_testPlayer.transform || t.IsChildOf(m_testPlayer.transform)))
				continue;
			if (t.name == "__npcbox")
				continue;// phantom npc hitboxes are for picking only
			// The smallest distance is the topmost surface beneath the ray origin.
			if (hits[i].distance < best)
			{
				best = hits[i].distance;
				groundY = hits[i].point.y;
			}
		}
		// disabled meshes hide from raycasts — check the meshes in the column by hand too
		float mDist;
		// A hand-tested mesh hit replaces the physics result only when it is nearer. Because the
		// ray points straight down, origin height minus distance is the surface height.
		if (RaycastMeshesForSnap(ray, 800f, m_testPlayer != null ? m_testPlayer.transform : null, out mDist)
			&& mDist < best)
		{
			best = mDist;
			groundY = ray.origin.y - mDist;
		}

		// Any hit from either pass returns before the terrain fallback is tried.
		if (best != float.MaxValue)
			return true;
		Terrain ter = TerrainUnder(p);
		if (ter != null)
		{
			// SampleHeight is relative to the terrain object, so the terrain's world y is added.
			groundY = ter.SampleHeight(p) + ter.transform.position.y;
			return true;
		}
		return false;
	}

	void HandleTestPlay()
	{
		if (m_testPlayer == null || m_testCC == null)
			return;

		// RMB look: orbit only while the button is held
		if (Input.GetMouseButton(1))
		{
			Screen.lockCursor = true;
			float sens = m_lookSpeed * m_lookSpeedMul;
			m_testYaw += Input.GetAxis("Mouse X") * sens;
			m_testPitch -= Input.GetAxis("Mouse Y") * sens;
			// Pitch is kept between -30 (looking up) and 75 (looking down).
			if (m_testPitch > 75f) m_testPitch = 75f;
			if (m_testPitch < -30f) m_testPitch = -30f;
		}
		else
			Screen.lockCursor = false;

		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (Mathf.Abs(scroll) > 0.001f)
			m_testDist = Mathf.Clamp(m_testDist - scroll * 12f, 0f, 20f);

		// Yaw only, so pitching the camera never tilts movement off the horizontal.
		Quaternion camRot = Quaternion.Euler(0f, m_testYaw, 0f);

		Vector3 input = Vector3.zero;
		if (Input.GetKey(KeyCode.W)) input += Vector3.forward;
		if (Input.GetKey(KeyCode.S)) input -= Vector3.forward;
		if (Input.GetKey(KeyCode.D)) input += Vector3.right;
		if (Input.GetKey(KeyCode.A)) input -= Vector3.right;
		bool moving = input.sqrMagnitude > 0.01f;
		// Normalizing keeps diagonals from being faster: W+D gives (1,0,1), length about 1.41,
		// which becomes 1.
		Vector3 dir = moving ? (camRot * input).normalized : Vector3.zero;

		float speed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ? kTestRun : kTestWalk;

		if (m_testCC.isGrounded)
		{
			if (m_testVel.y < 0f)
				m_testVel.y = -2f;// keeps CharacterController grounded on slopes
			// A jump is only possible on the frame Space goes down while grounded.
			if (Input.GetKeyDown(KeyCode.Space))
				m_testVel.y = 9f;
		}
		else
			m_testVel.y -= kTestGravity * Time.deltaTime;

		Vector3 motion = dir * speed + Vector3.up * m_testVel.y;
		m_testCC.Move(motion * Time.deltaTime);

		// lift back onto the surface when the player has sunk more than 3 units below it
		float meshY;
		// Only corrects a sink of more than 3 units while not grounded, so normal slope contact,
		// small overlaps and a floor overhead are left to the CharacterController; the lift also
		// zeroes vertical speed so gravity does not pull straight back down.
		if (!m_testCC.isGrounded && SampleGround(m_testPlayer.transform.position + Vector3.up * 3f, out meshY) && m_testPlayer.transform.position.y < meshY - 3f)
		{
			Vector3 p = m_testPlayer.transform.position;
			p.y = meshY + 0.1f;
			m_testPlayer.transform.position = p;
			m_testVel.y = 0f;
		}

		if (moving && m_testBody != null)
		{
			// Slerp by deltaTime*12 turns the body a fraction of the way each frame, about 0.2 per
			// frame at 60 fps, giving a smooth turn.
			Quaternion want = Quaternion.LookRotation(dir);
			m_testBody.rotation = Quaternion.Slerp(m_testBody.rotation, want, Time.deltaTime * 12f);
		}

		// The camera is placed after the move so it follows this frame's position.
		UpdateTestCamera();
	}

	void UpdateTestCamera()
	{
		// The camera orbits a point 1.7 units above the feet.
		Vector3 target = m_testPlayer.transform.position + Vector3.up * 1.7f;
		Quaternion rot = Quaternion.Euler(m_testPitch, m_testYaw, 0f);
		Vector3 back = rot * Vector3.back;
		float dist = m_testDist;
		RaycastHit hit;
		// A blocking hit pulls the camera in with a 0.3 margin: at distance 8 with a hit at 5, the
		// distance becomes 4.7. At zoom 0 the test is skipped.
		if (dist > 0.05f && Physics.Raycast(target, back, out hit, dist + 0.3f))
			dist = Mathf.Max(0f, hit.distance - 0.3f);
		m_cam.transform.position = target + back * dist;
		m_cam.transform.rotation = rot;
	}

	// mesh-accurate pick: bounds reject first, then the real triangles;
	// renderers without a mesh fall back to their bounds hit
	Transform PickPropAt(Ray ray)
	{
		// A triangle hit always beats the fallback, even when a mesh-less renderer's bounds are
		// nearer.
		Transform best = null;
		float bestD = float.PositiveInfinity;
		Transform fallback = null;
		float fallbackD = float.PositiveInfinity;
		foreach (Component c in UnityEngine.Object.FindObjectsOfType(typeof(Renderer)))
		{
			Renderer r = c as Renderer;
			if (r == null || !r.enabled)
				continue;
			string rn = r.gameObject.name.ToLower();
			// Terrain, ground, map_ and editor-camera objects and particle renderers are never
			// pickable.
			if (rn.Contains("terrain") || rn.Contains("ground") || rn.StartsWith("map_")
				|| rn.Contains("editorcamera") || r is ParticleRenderer)
				continue;
			if (m_cam != null && r.transform.IsChildOf(m_cam.transform))
				continue;
			float rayT;
			// The cheap bounds test rejects most renderers before the per-triangle RaycastMesh.
			if (!r.bounds.IntersectRay(ray, out rayT))
				continue;
			MeshFilter mf = r.GetComponent(typeof(MeshFilter)) as MeshFilter;
			Mesh mesh = mf != null ? mf.sharedMesh : null;
			if (mesh == null)
			{
				if (rayT < fallbackD)
				{
					fallbackD = rayT;
					fallback = r.transform;
				}
				continue;
			}
			float hitT;
			if (RaycastMesh(r.transform, mesh, ray, out hitT) && hitT < bestD)
			{
				bestD = hitT;
				best = r.transform;
			}
		}
		// The winning renderer is mapped through ResolveManipRoot so selection works on the unit
		// that gets moved, not on the raw mesh.
		return ResolveManipRoot(best != null ? best : fallback);
	}

	void HandleSelection()
	{
		// In NPC mode a physics raycast is tried first. A successful NPC pick returns before prop
		// picking runs.
		if (m_npcMode && m_npcSpawned.Count > 0)
		{
			RaycastHit hit;
			if (Physics.Raycast(m_cam.ScreenPointToRay(Input.mousePosition), out hit, 100000f))
			{
				Transform t = hit.transform;
				// Climbs from the hit collider until it reaches a transform registered in
				// m_npcSpawned.
				for (; t != null && !m_npcSpawned.Contains(t); t = t.parent)
					;
				if (t == null && hit.transform.name == "__npcbox")
				{
					// ray can land on a phantom hitbox — map it back to its owner
					foreach (KeyValuePair<Transform, GameObject> kv in m_npcBox)
					{
						if (kv.Value != null && kv.Value.transform == hit.transform)
						{
							t = kv.Key;
							break;
						}
					}
				}
				// Misc NPCs can be picked only while m_npcShowMisc is on.
				if (t != null && (m_npcShowMisc || !IsMiscNpc(t)))
				{
					SelectSingle(t);
					RecomputeSelectionBounds();
					return;
				}
			}
		}
		// A click on empty space gives null. Shift and plain clicks then clear the selection
		// through SelectSingle(null), while Ctrl leaves it unchanged.
		Transform hitProp = PickPropAt(m_cam.ScreenPointToRay(Input.mousePosition));
		bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			SelectSingle(hitProp);
		else if (ctrl)
			ToggleSelect(hitProp);
		else
			SelectWholeProp(hitProp);
		if (m_selected != null)
			Debug.LogWarning("[MapEditor] selected: " + m_selected.name);
		RecomputeSelectionBounds();
	}

	/// <summary>
	/// Unlike SelectSingle, this keeps the existing selection and does not reset m_dragAxis or the
	/// bounds cache.
	/// </summary>
	void AddToSelection(Transform t)
	{
		if (t == null)
			return;
		if (!m_selection.Contains(t))
			m_selection.Add(t);
		m_selected = t;
	}

	// Plain click (no Shift, no Ctrl): select the whole prop the hit piece belongs to.
	void SelectWholeProp(Transform t)
	{
		Transform add = PropWrapperForSelect(t);
		SelectSingle(add != null ? add : t);
	}

	// An add: wrapper between the hit and the dong root is the chosen unit;
	// otherwise PropWrapper decides.
	Transform PropWrapperForSelect(Transform t)
	{
		if (t == null)
			return t;
		Transform stop = CurrentDongRoot();
		// The search stops at the dong root, so add: names at or above it are ignored.
		for (Transform w = t; w != null && w != stop; w = w.parent)
			if (w.name != null && w.name.StartsWith("add:"))
				return w;
		return PropWrapper(t);
	}

	// Adds t, then grows the selection by up to 200 pieces no larger than t whose
	// bounds centers fall inside t's bounds expanded by its largest extent (at least 4).
	void SelectClusterAround(Transform t)
	{
		if (t == null)
			return;
		AddToSelection(t);
		Bounds box;
		if (!CombinedBounds(t, out box))
		{
			// With no bounds, only t itself is added.
			m_dragAxis = -1;
			return;
		}
		// Bounds.Expand grows the total size, so each side moves out by half the amount. With
		// extents (2,1,3), pieceMax is 3, the amount is 4, and each side grows by 2.
		float pieceMax = Mathf.Max(box.extents.x, Mathf.Max(box.extents.y, box.extents.z));
		Bounds grab = box;
		grab.Expand(Mathf.Max(pieceMax, 4f));
		Component[] all = System.Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(Renderer)), o => (Component)o);
		int merged = 0;
		// At most 200 extra pieces are merged per call.
		for (int i = 0; i < all.Length && merged < 200; i++)
		{
			Renderer r = all[i] as Renderer;
			if (r == null || !r.enabled)
				continue;
			string rn = r.gameObject.name.ToLower();
			if (rn.Contains("terrain") || rn.Contains("ground") || rn.StartsWith("map_"))
				continue;
			if (ShouldHide(r))
				continue;
			if (!grab.Contains(r.bounds.center))
				continue;
			Vector3 ext = r.bounds.extents;
			// Only pieces no larger than t join, so a click on a small piece does not pull in a
			// large neighbour.
			if (Mathf.Max(ext.x, Mathf.Max(ext.y, ext.z)) > pieceMax)
				continue;
			// Candidates are resolved to their manipulation root before the duplicate check.
			Transform pt = ResolveManipRoot(r.transform);
			if (pt == null || pt == t || m_selection.Contains(pt))
				continue;
			m_selection.Add(pt);
			merged++;
		}
		m_selected = t;
		m_dragAxis = -1;
	}

	// Replace selection with exactly one transform and its group (or clear if t is null).
	void SelectSingle(Transform t)
	{
		m_selection.Clear();
		if (t != null)
		{
			m_selection.Add(t);
			// Membership in a saved group pulls in the rest of that group.
			AddGroupMembers(t, m_selection);
		}
		m_selected = t;
		m_dragAxis = -1;
		// The selection changed, so cached bounds are dropped. Callers such as HandleSelection
		// then call RecomputeSelectionBounds.
		m_boundsCache.Clear();
	}

	void AddGroupMembers(Transform t, List<Transform> outList)
	{
		// Only the first group that contains t is added.
		for (int gi = 0; gi < m_groups.Count; gi++)
		{
			List<Transform> g = m_groups[gi];
			if (!g.Contains(t))
				continue;
			for (int k = 0; k < g.Count; k++)
			{
				if (g[k] != null && !outList.Contains(g[k]))
					outList.Add(g[k]);
			}
			break;
		}
	}

	// add:N names are their own IDs; everything else gets its child-path ID under the dong root
	string PropId(Transform t)
	{
		if (t == null)
			return null;
		if (t.name != null && t.name.StartsWith("add:"))
			return t.name;
		return MapOverlay.GetIdPath(t, CurrentDongRoot());
	}

	static string PropPieceName(Transform t)
	{
		if (t == null)
			return null;
		// t's own name is checked first, then every MeshFilter beneath it (including inactive
		// ones), and the first matching mesh name is returned.
		if (IsSubmeshPiece(t.name))
			return t.name;
		Component[] comps = t.GetComponentsInChildren(typeof(MeshFilter), true);
		for (int i = 0; i < comps.Length; i++)
		{
			MeshFilter mf = comps[i] as MeshFilter;
			if (mf != null && mf.sharedMesh != null && IsSubmeshPiece(mf.sharedMesh.name))
				return mf.sharedMesh.name;
		}
		return null;
	}

	// Adds t plus every piece under the dong root whose mesh name shares t's piece
	// base and whose bounds overlap t's on x and z.
	void AddPieceGroup(Transform t, List<Transform> outList)
	{
		// t is added even when it has no piece name; the grouping stops there.
		if (t != null && !outList.Contains(t))
			outList.Add(t);
		if (t == null)
			return;
		string pname = PropPieceName(t);
		if (pname == null || !IsSubmeshPiece(pname))
			return;
		string rootBase = PieceBase(pname);
		Bounds refBox;
		if (!CombinedBounds(t, out refBox))
			return;
		Transform dong = CurrentDongRoot();
		if (dong == null)
			return;
		Component[] all = dong.GetComponentsInChildren(typeof(MeshFilter), true);
		for (int i = 0; i < all.Length; i++)
		{
			MeshFilter mf = all[i] as MeshFilter;
			if (mf == null || mf.sharedMesh == null || !IsSubmeshPiece(mf.sharedMesh.name))
				continue;
			if (PieceBase(mf.sharedMesh.name) != rootBase)
				continue;
			Transform c = mf.transform;
			if (c == null || c == t || outList.Contains(c))
				continue;
			Bounds cb;
			if (!CombinedBounds(c, out cb))
				continue;
			// Overlap is tested on x and z only, so stacked pieces of the same base join
			// regardless of height. Touching edges count as overlap.
			if (cb.min.x > refBox.max.x || cb.max.x < refBox.min.x ||
				cb.min.z > refBox.max.z || cb.max.z < refBox.min.z)
				continue;
			outList.Add(c);
		}
	}

	// "Gracia_Hekiga_8" → "Gracia_Hekiga": strips a trailing _digits suffix.
	static string PropTypeName(string baseName)
	{
		if (string.IsNullOrEmpty(baseName))
			return baseName;
		// For example, "Wall_B_12" becomes "Wall_B". Names ending in "_" or starting with "_5" are
		// left unchanged because of the position checks.
		int us = baseName.LastIndexOf('_');
		if (us > 0 && us < baseName.Length - 1)
		{
			bool digits = true;
			for (int i = us + 1; i < baseName.Length; i++)
			{
				if (baseName[i] < '0' || baseName[i] > '9')
				{
					digits = false;
					break;
				}
			}
			if (digits)
				return baseName.Substring(0, us);
		}
		return baseName;
	}

	void DumpPropInfo()
	{
		Transform s = m_selected;
		if (s == null)
		{
			m_saveStatus = "[info] no selection";
			m_saveStatusFrames = 400;
			return;
		}
		Transform par = s.parent;
		string pn = par != null ? par.name : "(none)";
		int ch = par != null ? par.childCount : 0;
		// The index stays -1 when there is no parent. It is shown as idx/childCount.
		int idx = -1;
		if (par != null)
		{
			for (int i = 0; i < par.childCount; i++)
			{
				if (par.GetChild(i) == s)
				{
					idx = i;
					break;
				}
			}
		}
		int meshes = s.GetComponentsInChildren(typeof(MeshFilter), true).Length;
		string idPath = MapOverlay.GetIdPath(s, CurrentDongRoot());
		m_saveStatus = "[gridpaint-v198] '" + s.name + "' id=" + (idPath != null ? idPath : "null")
			+ " par='" + pn + "' idx=" + idx + "/" + ch + " meshes=" + meshes;
		m_saveStatusFrames = 1200;
		StringBuilder sb = new StringBuilder("sibs: ");
		if (par != null)
		{
			int shown = 0;
			// The sibling list stops after 14 names to keep the second status line short.
			for (int i = 0; i < par.childCount && shown < 14; i++)
			{
				Transform c = par.GetChild(i);
				if (c == null)
					continue;
				sb.Append(i).Append(":'").Append(c.name).Append("' ");
				shown++;
			}
		}
		m_saveStatus2 = sb.ToString();
		m_saveStatus2Frames = 1200;
	}

	void DumpDongStructure()
	{
		Transform root = CurrentDongRoot();
		if (root == null)
		{
			m_saveStatus = "[dong] no root";
			m_saveStatusFrames = 400;
			return;
		}
		StringBuilder sb = new StringBuilder();
		int shown = 0;
		// Each call shows up to 6 children from m_dongDumpOffset, skipping EvSoundRoot and add:
		// entries.
		for (int i = m_dongDumpOffset; i < root.childCount && shown < 6; i++)
		{
			Transform t = root.GetChild(i);
			if (t == null || t.name == "EvSoundRoot")
				continue;
			if (t.name != null && t.name.StartsWith("add:"))
				continue;
			int meshN = t.GetComponentsInChildren(typeof(MeshFilter), true).Length;
			Bounds b;
			// sz is the larger horizontal size, truncated to an int, or 0 without bounds.
			int sz = CombinedBounds(t, out b) ? (int)Mathf.Max(b.size.x, b.size.z) : 0;
			sb.Append("[").Append(i).Append("] '").Append(t.name)
				.Append("' kids=").Append(t.childCount)
				.Append(" mesh=").Append(meshN)
				.Append(" sz=").Append(sz).Append("   ");
			shown++;
		}
		// The offset advances by 6 and wraps to 0 once it passes the child count: with 14 children
		// the pages start at 0, 6, 12, then 0 again.
		m_dongDumpOffset += 6;
		if (m_dongDumpOffset >= root.childCount)
			m_dongDumpOffset = 0;
		m_saveStatus = "[gridpaint-v198] dong '" + root.name + "' children=" + root.childCount + " (O pages)";
		m_saveStatus2 = sb.ToString();
		m_saveStatus2Frames = m_saveStatusFrames = 1400;
	}

	void SelectListed()
	{
		m_selection.Clear();
		for (int i = 0; i < m_propFiltered.Count; i++)
		{
			int idx = m_propFiltered[i];
			// m_propFiltered holds indices into m_propList; out-of-range ones are skipped.
			if (idx < 0 || idx >= m_propList.Count)
				continue;
			Transform t = m_propList[idx];
			if (t != null && !m_selection.Contains(t))
				m_selection.Add(t);
		}
		// The last listed transform becomes the primary selection, or null when the list is empty.
		m_selected = m_selection.Count > 0 ? m_selection[m_selection.Count - 1] : null;
		m_dragAxis = -1;
		RecomputeSelectionBounds();
	}

	// Ctrl+click: if the exact piece is already selected, strip it and the smaller
	// pieces around it back out; otherwise add it.
	void ToggleSelect(Transform t)
	{
		if (t == null)
			return;
		if (m_selection.Contains(t))
		{
			RemoveClusterAround(t);
		}
		else
		{
			m_selection.Add(t);
			m_selected = t;
		}
		m_dragAxis = -1;
		m_boundsCache.Clear();
	}

	void RemoveClusterAround(Transform t)
	{
		// t is removed before the sweep, so it leaves even when it has no bounds.
		m_selection.Remove(t);
		Bounds box;
		if (CombinedBounds(t, out box))
		{
			float pieceMax = Mathf.Max(box.extents.x, Mathf.Max(box.extents.y, box.extents.z));
			Bounds grab = box;
			grab.Expand(Mathf.Max(pieceMax, 4f));
			// Just the selection, not every renderer in the scene
			for (int i = m_selection.Count - 1; i >= 0; i--)
			{
				// Iterating backward lets RemoveAt run without skipping entries. Destroyed
				// transforms are pruned along the way.
				Transform st = m_selection[i];
				if (st == null)
				{
					m_selection.RemoveAt(i);
					continue;
				}
				Bounds sb;
				if (!CombinedBounds(st, out sb))
					continue;
				// This uses the same rule as SelectClusterAround: no larger than t, and centre
				// inside the grown box.
				float merr = Mathf.Max(sb.extents.x, Mathf.Max(sb.extents.y, sb.extents.z));
				if (merr > pieceMax)
					continue;
				if (!grab.Contains(sb.center))
					continue;
				m_selection.RemoveAt(i);
			}
		}
		m_selected = m_selection.Count > 0 ? m_selection[m_selection.Count - 1] : null;
	}

	void ClearSelection()
	{
		m_selection.Clear();
		m_selected = null;
		m_dragAxis = -1;
		m_boundsCache.Clear();
	}

	void PushUndo(UndoStep u)
	{
		// Only the 64 newest steps are kept, oldest dropped first. Any new action invalidates
		// redo.
		m_undo.Add(u);
		if (m_undo.Count > 64)
			m_undo.RemoveAt(0);
		m_redo.Clear();
	}

	void PushUndoTransforms(List<Transform> list)
	{
		// The four arrays are parallel by index. A null transform leaves default values in its
		// slot.
		UndoStep s = new UndoStep();
		int n = list.Count;
		s.t = new Transform[n];
		s.p = new Vector3[n];
		s.r = new Quaternion[n];
		s.s = new Vector3[n];
		for (int i = 0; i < n; i++)
		{
			Transform tt = list[i];
			s.t[i] = tt;
			if (tt != null)
			{
				// Local values are stored so a restore is relative to the transform's parent.
				s.p[i] = tt.localPosition;
				s.r[i] = tt.localRotation;
				s.s[i] = tt.localScale;
			}
		}
		PushUndo(s);
	}
}
