using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Partial of MapEditorMode: NPC view/edit.
///
/// NPCs.json is fetched (saved copy, then the asset host, then the CDN), the NPC
/// subsystem is brought up, and the entries inside the target dong are spawned
/// through the client's own NpcContainer.AddNpc path.
/// </summary>
public partial class MapEditorMode
{
	private void ToggleNpcMode()
	{
		m_npcMode = !m_npcMode;
		if (!m_npcMode) { ClearNpcs(); m_npcStatus = ""; return; }
		if (m_npcJson == null && m_npcWww == null)
		{
			// m_npcSrc counts the source: 0 is the saved copy, 1 is the asset host, 2 is the CDN.
			// PumpNpc moves to the next source on each failure.
			m_npcSrc = 0;
			// Saved copy first; PumpNpc falls back to the shipped one, then the CDN.
			m_npcWww = new WWW("http://" + ResourceLocator.GetAddress()
				+ "/ff/overlays/NPCs.json?cb=" + DateTime.Now.Ticks);
		}
		if (!m_npcTableReq)
		{
			m_npcTableReq = true;
			RequestNpcBundle("FFRShared.resourceFile");
			RequestNpcBundle("TableData.resourceFile");
		}
		// Turning the mode on always allows one new spawn once the JSON and the bundles are ready.
		m_npcSpawnAttempted = false;   // force a fresh attempt next pump
		m_npcStatus = "[npc] loading NPCs.json + xdt (FFRShared)...";
	}

	private void RequestNpcBundle(string name)
	{
		if (AssetLoader.IsWWWLoaded(name)) return;
		if (AssetLoader.bundleVersions == null || !AssetLoader.bundleVersions.ContainsKey(name)) return;
		int ver = AssetLoader.bundleVersions[name];
		AssetLoader.RequestLoadWWW(name, ver);
	}

	private bool NpcBundleReady(string name)
	{
		if (AssetLoader.IsWWWLoaded(name)) return true;
		// a bundle missing from the version manifest simply isn't loadable here
		return AssetLoader.bundleVersions == null || !AssetLoader.bundleVersions.ContainsKey(name);
	}

	/// <summary>Fetch + (re)spawn. Driven from Update because everything it needs
	/// (AssetLoader, ResourceLocator, NpcContainer.LoadNpcModel) is UnityEngine-rooted.</summary>
	private void PumpNpc()
	{
		if (!m_npcMode) return;
		if (m_npcWww != null && m_npcWww.isDone)
		{
			WWW w = m_npcWww; m_npcWww = null;
			if (w.error != null || string.IsNullOrEmpty(w.data))
			{
				if (m_npcSrc == 0) { m_npcSrc = 1; m_npcStatus = "[npc] no saved NPCs.json — loading the shipped one..."; m_npcWww = new WWW(AssetLoader.BaseUrl + "NPCs.json?v=1"); }
				else if (m_npcSrc == 1) { m_npcSrc = 2; m_npcStatus = "[npc] asset host has no NPCs.json — retrying via CDN..."; m_npcWww = new WWW("http://npc-cdn.example/NPCs.json?v=1"); }
				else { m_npcStatus = "[npc] NPCs.json FAILED (saved+host+CDN): " + (w.error ?? "empty"); }
			}
			else
			{
				try { m_npcJson = JsonMapper.ToObject(w.data); m_npcStatus = "[npc] NPCs.json loaded from " + (m_npcSrc == 0 ? "SAVED copy" : (m_npcSrc == 1 ? "asset host" : "CDN")); }
				catch (Exception ex) { m_npcStatus = "[npc] parse ERR: " + ex.Message; }
			}
		}

		if (!m_npcSpawnAttempted && m_npcJson != null
			&& NpcBundleReady("FFRShared.resourceFile") && NpcBundleReady("TableData.resourceFile"))
		{
			// The flag is set before the spawn attempt, so a failed init is not retried every
			// frame. Toggling the mode off and on again resets it.
			m_npcSpawnAttempted = true;
			string fail = EnsureNpcSubsystem();
			if (fail != null)
			{
				m_npcStatus = "[gridpaint-v198] npc INIT FAIL: " + fail;
				return;
			}
			SpawnDongNpcs();
		}
	}

	/// <summary>Brings up the table container, the NPC container and the shadow
	/// assets the NPC spawn path needs. Returns null on success, else the reason.</summary>
	private string EnsureNpcSubsystem()
	{
		try
		{
			if (TableContainer.ms_tableContainer == null)
			{
				GameObject o = new GameObject("__EdTableContainer");
				o.AddComponent(typeof(TableContainer));
			}
			if (TableContainer.ms_tableContainer == null) return "TableContainer create failed";
			// Table 10 is the one checked here. LoadAssets runs only while that table is missing.
			if (TableContainer.GetTable(10) == null)
				TableContainer.ms_tableContainer.LoadAssets();
			if (TableContainer.GetTable(10) == null) return "NPC table(10) null after LoadAssets (xdtdatas.asset?)";

			if (NpcContainer.ms_npcContainer == null)
			{
				GlobalManager g = GlobalManager.Instance();
				if (g == null) return "GlobalManager.Instance() null";
				if (g.NpcManager == null) return "GlobalManager.NpcManager prefab null";
				UnityEngine.Object.Instantiate(g.NpcManager);
			}
			if (NpcContainer.ms_npcContainer == null) return "NpcContainer null after Instantiate";

			// This flag is set before any NPC is added.
			GameFrame.bDongReadySucc = true;

			// ----- particles + shadows -----
			MapOverlay.EnsureParticleOption();
			ActorShadowCaster.PreloadAssets();
			m_npcShadowDiag = " shSh=" + (Shader.Find("shadow") != null ? "ok" : "NULL")
				+ " shTex=" + ((AssetLoader.Load("Texture/char_shadow.dds", typeof(Texture2D), true, false, true) as Texture2D) != null ? "ok" : "NULL");

			// (b) a map's own main camera would fight ours for Camera.main
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
			{
				Camera c = o as Camera;
				// Another camera tagged MainCamera would take Camera.main, so it is untagged and
				// the editor camera keeps it.
				if (c != null && c != m_cam && c.CompareTag("MainCamera")) c.tag = "Untagged";
			}

			if (Cached.AssetLoadHandler == null)
				Cached.AssetLoadHandler = CnComponentManager.AddCnComponent<AssetLoadHandler>(gameObject, Enums.GUIType.None);
			if (NpcContainer.ms_npcContainer.pHNpcTables == null)
				NpcContainer.ms_npcContainer.LoadAssets();
			if (NpcContainer.ms_npcContainer.pHNpcTables == null) return "pHNpcTables null after LoadAssets (all_hnpc.txt?)";
			return null;
		}
		catch (Exception ex) { return ex.GetType().Name + ": " + ex.Message; }
	}

	/// <summary>NPCs.json entries inside the target dong -> sNPCAppearanceData ->
	/// the client's own AddNpc path. Previously spawned NPCs are cleared first.</summary>
	private void SpawnDongNpcs()
	{
		ClearNpcs();
		ResourceLocator.SetPosition(DongCenter(TargetX, TargetY));
		// The coroutine is stopped before it starts again, so only one copy runs.
		NpcContainer.ms_npcContainer.StopCoroutine("LoadNpcModel");
		NpcContainer.ms_npcContainer.StartCoroutine("LoadNpcModel");

		float gr = DongLoader.GridSize;
		float mnX = TargetX * gr, mxX = (TargetX + 1) * gr;
		float mnZ = TargetY * gr, mxZ = (TargetY + 1) * gr;
		JsonData npcs = m_npcJson["NPCs"];
		int tagged = 0, spawned = 0;
		foreach (string key in npcs.Keys)
		{
			JsonData n = npcs[key];
			// Entries that carry iMapNum are skipped and never spawned.
			if (n.ContainsKey("iMapNum")) continue;
			int x = (int)n["iX"], y = (int)n["iY"], z = (int)n["iZ"];
			// Server coordinates are cm, so iX 12345 becomes 123.45 m. The server's iY maps to
			// Unity's z.
			float wx = x * 0.01f, wz = y * 0.01f;              // server = cm, Unity = m
			// The cell covers the half-open range [n*GridSize, (n+1)*GridSize) on each axis, so an
			// NPC on a shared edge belongs to exactly one cell.
			if (wx < mnX || wx >= mxX || wz < mnZ || wz >= mxZ) continue;
			tagged++;

			int id;
			// A key that is not an integer can't become an NPC id. It still counts toward the
			// in-range figure, so in-range can be larger than spawned.
			if (!int.TryParse(key, out id)) continue;
			sNPCAppearanceData d = new sNPCAppearanceData();
			d.iNPC_ID = id;
			d.iNPCType = (int)n["iNPCType"];
			d.iX = x; d.iY = y; d.iZ = z;
			d.iAngle = n.ContainsKey("iAngle") ? (int)n["iAngle"] : 0;
			// A scale of 0 or less leaves the scale that AddNpc sets in place.
			float scale = 0f;                                  // <=0 so the client keeps the scale AddNpc reads
			if (n.ContainsKey("fScale"))
			{
				JsonData s = n["fScale"];
				scale = s.IsInt ? (int)s : (float)(double)s;
			}
			if (n.ContainsKey("iEffect")) NpcContainer.EffectOverride[id] = (int)n["iEffect"];
			d.iHP = 1000;

			NpcContainer.AddNpc(d);
			Transform t = NpcContainer.SearchNpc(id);
			if (t == null) continue;
			m_npcSpawned.Add(t);
			m_npcSpawnedIds.Add(id);
			m_npcSpawnedTypes.Add(d.iNPCType);
			spawned++;
			// A scale near 0 or near 1 is left alone. It is applied after AddNpc so that the spawn
			// does not overwrite it.
			if (scale > 0.01f && Mathf.Abs(scale - 1f) > 0.001f)
				t.localScale = new Vector3(scale, scale, scale);   // after init

			NpcMoveController mc = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			// AddNpc queues the controller for model loading. Taking it out here leaves loading to
			// CullNpcs, which queues only NPCs close enough to need a body.
			if (mc != null) NpcContainer.ms_npcContainer.LoadNpcList.Remove(mc);
			// false means not queued. CullNpcs sets it to true when it adds the controller back,
			// which keeps the controller from being added twice.
			m_npcLoadQueued[t] = false;                      // culler owns LoadNpcList entries now
			SnapNpcToGround(t, mc);
			CreateNpcBox(t);
			m_npcShow[t] = !n.ContainsKey("iShow") || (int)n["iShow"] != 0;
			ApplyNpcBoxColor(t);
		}
		m_npcStatus = "[gridpaint-v198] npc dong " + TargetX + "_" + TargetY + ": in-range=" + tagged + " spawned=" + spawned;
		m_saveStatus = m_npcStatus;
		m_saveStatusFrames = 1200;
	}

	/// <summary>Delete the spawned NPCs and forget their editor state.</summary>
	private void ClearNpcs()
	{
		// The ids are deleted from the container while the list still holds them. The id lists are
		// cleared only after that.
		for (int i = 0; i < m_npcSpawnedIds.Count; i++)
			if (NpcContainer.ms_npcContainer != null) NpcContainer.DeleteNpc(m_npcSpawnedIds[i]);
		m_npcSpawned.Clear(); m_npcSpawnedIds.Clear(); m_npcSpawnedTypes.Clear();
		m_npcVisState.Clear(); m_npcLoadedAt.Clear();
		foreach (GameObject g in m_npcBox.Values) if (g != null) UnityEngine.Object.Destroy(g);
		m_npcBox.Clear(); m_npcLoadQueued.Clear(); m_npcSnapAt.Clear(); m_npcMisc.Clear(); m_npcShow.Clear(); m_npcBasePos.Clear(); m_npcBaseRotY.Clear(); m_npcMoved.Clear();
	}

	/// <summary>Write moved NPCs back into the json (iX/iY/iZ in cm, iAngle) and
	/// queue it through the chunked send. Fields we did not touch are left as they were.</summary>
	private void SaveNpcs()
	{
		if (!m_npcMode || m_npcJson == null) return;
		int moved = 0;
		JsonData npcs;
		try { npcs = m_npcJson["NPCs"]; } catch (Exception) { m_saveStatus = "[npc] save: no NPCs node"; return; }
		for (int i = 0; i < m_npcSpawned.Count; i++)
		{
			Transform t = m_npcSpawned[i];
			if (t == null) continue;
			string key = m_npcSpawnedIds[i].ToString();
			JsonData d;
			try { d = npcs[key]; if (d == null) continue; } catch (Exception) { continue; }
			// bake the confirmed type back
			d["iNPCType"] = m_npcSpawnedTypes[i];
			// iShow 0 only when the editor has the NPC hidden; unset entries stay unset
			if (!NpcShown(t)) d["iShow"] = 0; else if (d.ContainsKey("iShow")) d["iShow"] = 1;
			// Position and angle are only written for an NPC the editor moved.
			// Untouched = not retargeted and within 10 cm / 0.5 deg of its baseline.
			Vector3 bp; float by; bool touchedNpc;
			// Untouched means no retarget flag, a recorded baseline, at most 0.1 m of drift (the
			// squared length is compared against 0.01) and at most 0.5 deg of yaw. Grounding and
			// controller jitter stay under that, so an unedited NPC keeps its server coordinates
			// exactly.
			if (!m_npcMoved.ContainsKey(t) && m_npcBasePos.TryGetValue(t, out bp) && m_npcBaseRotY.TryGetValue(t, out by)
				&& (t.position - bp).sqrMagnitude <= 0.01f
				&& Mathf.Abs(Mathf.DeltaAngle(t.eulerAngles.y, by)) <= 0.5f)
				touchedNpc = false;
			else
				touchedNpc = true;
			if (touchedNpc)
			{
				// Server coordinates are centimetres and the server's iY is Unity's z, so the axes
				// swap back here; iZ takes Unity's y. 1.234 m with kServerScale 100 gives 123,
				// truncated toward zero.
				d["iX"] = (int)(t.position.x * kServerScale);
				d["iY"] = (int)(t.position.z * kServerScale);
				d["iZ"] = (int)(t.position.y * kServerScale);
				// Stores the yaw 180 degrees off the transform's angle, for example a yaw of 270
				// is saved as 90.
				d["iAngle"] = ((int)t.eulerAngles.y) - 180;
				moved++;
			}
			float s = t.localScale.x;
			// A scale within 0.01 of 1 removes fScale, so an entry keeps the field only for a real
			// scale change.
			if (Mathf.Abs(s - 1f) > 0.01f) d["fScale"] = s; else if (d.ContainsKey("fScale")) d.Remove("fScale");
		}
		string json = m_npcJson.ToJson();
		// The JSON is base64-encoded before QueueChunked splits it.
		string b64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
		string bundle = m_bundlePath != null ? m_bundlePath.Replace("\\", "/").TrimEnd('/') : "";
		QueueChunked("__OVLTXT__", "NPCs", b64, bundle);
		m_npcStatus = "[gridpaint-v198] NPCs SAVE: " + moved + " moved, " + (json.Length / 1024) + " KB queued (" + m_sendQueue.Count + " chunks — watch the progress)";
		Debug.LogWarning("[MapEditor] " + m_npcStatus);
	}

	// ------------------ per-NPC box ------------------
	private bool NpcShown(Transform t)
	{
		bool s;
		// An NPC with no entry counts as shown.
		return !m_npcShow.TryGetValue(t, out s) || s;
	}

	private Material NpcBoxMaterial(bool shown)
	{
		// flat transparent editor color from an inline shader
		return new Material("Shader \"EdNpcBox\" { Properties { _Color (\"Color\", Color) = (0.2,0.85,0.95,0.35) } SubShader { Tags { \"Queue\" = \"Transparent\" } Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Back Fog { Mode Off } Color [_Color] } } }")
			{ color = shown ? new Color(0.2f, 0.85f, 0.95f, 0.35f) : new Color(0.95f, 0.25f, 0.2f, 0.5f) };
	}

	private void ApplyNpcBoxColor(Transform t)
	{
		GameObject box;
		if (!m_npcBox.TryGetValue(t, out box) || box == null) return;
		Renderer r = box.GetComponent(typeof(Renderer)) as Renderer;
		if (r != null && r.material != null) r.material.color = NpcShown(t)
			? new Color(0.2f, 0.85f, 0.95f, 0.35f) : new Color(0.95f, 0.25f, 0.2f, 0.5f);
	}

	/// <summary>Name starts with "location": marker NPCs, hidden unless
	/// 'show misc' is on. Cached per transform.</summary>
	private bool IsMiscNpc(Transform t)
	{
		bool m;
		if (m_npcMisc.TryGetValue(t, out m)) return m;
		NpcMoveController mc = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
		string nm = (mc != null && mc.pStringTable != null) ? mc.pStringTable.m_strName : null;
		// The name is trimmed and lower-cased before the "location" check, and the result is
		// cached per transform.
		m = nm != null && nm.Trim().ToLower().StartsWith("location");
		m_npcMisc[t] = m;
		return m;
	}

	private void CreateNpcBox(Transform t)
	{
		GameObject old;
		if (m_npcBox.TryGetValue(t, out old) && old != null) UnityEngine.Object.Destroy(old);
		// a primitive cube keeps its collider, so click-to-select finds the NPC by raycasting
		GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
		box.name = "__npcbox";
		box.transform.position = t.position + Vector3.up * 0.95f;
		box.transform.rotation = Quaternion.identity;
		box.transform.localScale = new Vector3(0.7f, 1.9f, 0.7f);
		Renderer r = box.GetComponent(typeof(Renderer)) as Renderer;
		if (r != null) r.material = NpcBoxMaterial(true);
		m_npcBox[t] = box;
	}

	/// <summary>Per-NPC tier: active (within 60 m, body shown, controller on), box
	/// (the placeholder), or hidden. Re-evaluated a few times a second; container
	/// entries are enqueued only by the culler.</summary>
	private void CullNpcs()
	{
		if (!m_npcMode || m_cam == null || m_npcSpawned.Count == 0) return;
		// The culler runs at most about every 0.15 s, measured in real time so that time scale has
		// no effect.
		if (Time.realtimeSinceStartup < m_npcCullNext) return;
		m_npcCullNext = Time.realtimeSinceStartup + 0.15f;
		for (int i = 0; i < m_npcSpawned.Count; i++)
		{
			Transform t = m_npcSpawned[i];
			if (t == null) continue;
			NpcMoveController mc = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			bool loaded = mc != null && mc.bLoadComplete;
			GameObject box;
			if (m_npcBox.TryGetValue(t, out box) && box != null)
				box.transform.position = t.position + Vector3.up * 0.95f;   // follows moves
			float snapAt;
			if (m_npcSnapAt.TryGetValue(t, out snapAt) && Time.realtimeSinceStartup >= snapAt)
			{
				m_npcSnapAt.Remove(t);
				SnapNpcToGround(t, mc);
			}
			Vector3 v = m_cam.WorldToViewportPoint(t.position);
			// Tier 0 is in view and no more than 60 m deep, tier 1 is in view but farther, and
			// tier 2 is off screen. The 0.15 viewport margin and v.z > -5 keep NPCs at the edges
			// or just behind the camera from flickering between tiers.
			int tier = (v.z > -5f && v.x > -0.15f && v.x < 1.15f && v.y > -0.15f && v.y < 1.15f)
				? (v.z <= 60f ? 0 : 1) : 2;
			if (!m_npcShowMisc && IsMiscNpc(t)) tier = 2;   // misc markers: never shown
			if (tier == 0 && !loaded)
			{
				bool q;
				if (mc != null && (!m_npcLoadQueued.TryGetValue(t, out q) || !q))
				{
					m_npcLoadQueued[t] = true;
					NpcContainer.ms_npcContainer.LoadNpcList.Add(mc);
				}
				// Until bLoadComplete is set, the NPC shows its box.
				tier = 1;   // the box until the real model is in
			}
			if (loaded && !m_npcLoadedAt.ContainsKey(t)) m_npcLoadedAt[t] = Time.realtimeSinceStartup;
			// for the first 3 seconds after the model is in, show it even where
			// the box would otherwise stand in for it
			if (loaded && tier == 1 && Time.realtimeSinceStartup - m_npcLoadedAt[t] < 3f) tier = 0;
			int prev;
			// Visuals are toggled only when the tier changes, since SetNpcActiveVisual walks every
			// child component.
			if (!m_npcVisState.TryGetValue(t, out prev) || prev != tier)
			{
				m_npcVisState[t] = tier;
				SetNpcActiveVisual(t, tier);
			}
		}
	}

	/// <summary>Closest hit across meshes that the Physics.RaycastAll in SnapNpcToGround cannot see.</summary>
	private bool RaycastMeshesForSnap(Ray ray, float maxDist, Transform self, out float dist)
	{
		dist = float.MaxValue;
		bool hit = false;
		// The renderer list is reused for up to 1 s, so a burst of snaps does not call
		// FindObjectsOfType on every NPC.
		if (Time.realtimeSinceStartup - m_snapRenderersAt > 1f || m_snapRenderers == null)
		{
			m_snapRenderers = (Component[])UnityEngine.Object.FindObjectsOfType(typeof(Renderer));
			m_snapRenderersAt = Time.realtimeSinceStartup;
		}
		for (int i = 0; i < m_snapRenderers.Length; i++)
		{
			Renderer r = m_snapRenderers[i] as Renderer;
			if (r == null || !r.enabled || r.gameObject.name == "__npcbox") continue;
			if (ShouldHide(r)) continue;
			bool selfOwned = false;
			// Renderers belonging to this NPC or to any NPC are skipped, so an NPC never lands on
			// its own body or on another NPC's body.
			for (Transform p = r.transform; p != null; p = p.parent)
			{
				if (p == self) { selfOwned = true; break; }
				if (p.GetComponent(typeof(NpcMoveController)) as NpcMoveController != null) { selfOwned = true; break; }
			}
			if (selfOwned) continue;
			float entry;
			if (!r.bounds.IntersectRay(ray, out entry)) continue;
			MeshFilter mf = r.GetComponent(typeof(MeshFilter)) as MeshFilter;
			Mesh m = mf != null ? mf.sharedMesh : null;
			float h;
			if (m == null || !RaycastMesh(r.transform, m, ray, out h)) continue;
			// dist starts at float.MaxValue, so the first accepted hit always wins. Later hits
			// have to be closer.
			if (h >= dist || h > maxDist) continue;
			dist = h; hit = true;
		}
		return hit;
	}

	/// <summary>Settle an NPC's feet on the ground below it: the nearest collider or
	/// mesh hit, else the terrain. An NPC is never lifted more than 0.5 m.</summary>
	private void SnapNpcToGround(Transform t, NpcMoveController mc)
	{
		Vector3 from = t.position;
		// The ray starts 3 m above the feet, so an NPC spawned slightly under the ground can still
		// find the surface.
		Ray shotRay = new Ray(from + Vector3.up * 3f, Vector3.down);
		float meshBelow = float.MinValue;
		RaycastHit[] hits = Physics.RaycastAll(shotRay.origin, Vector3.down, 400f);
		float near = float.MaxValue;
		for (int i = 0; i < hits.Length; i++)
		{
			Transform h = hits[i].transform;
			if (h == t || h.IsChildOf(t) || h.name == "__npcbox") continue;
			bool selfOwned = false;
			for (Transform p = h; p != null; p = p.parent)
				if (p.GetComponent(typeof(NpcMoveController)) as NpcMoveController != null) { selfOwned = true; break; }
			if (selfOwned) continue;
			if (hits[i].distance < near) { near = hits[i].distance; meshBelow = hits[i].point.y; }
		}
		float rayDist;
		if (RaycastMeshesForSnap(shotRay, 400f, t, out rayDist) && rayDist < near)
		{
			near = rayDist;
			// The ray points straight down, so the hit height is the origin's y minus the
			// distance.
			meshBelow = shotRay.origin.y - rayDist;
		}
		if (meshBelow == float.MinValue)
		{
			// nothing hit: fall back to the terrain under the NPC
			Terrain ter = TerrainUnder(from);
			if (ter != null) meshBelow = ter.SampleHeight(from) + ter.transform.position.y;
		}
		if (meshBelow == float.MinValue)
		{
			SetNpcBaseline(t);
			return;
		}
		// Ground more than 0.5 m above the feet, such as a roof or a canopy, is ignored. The NPC
		// stays where it is and only its baseline is recorded.
		if (meshBelow > from.y + 0.5f)
		{
			SetNpcBaseline(t);
			return;
		}
		from.y = meshBelow;
		t.position = from;
		if (mc != null)                         // re-anchor the controller
		{
			// The controller is re-anchored so that it does not walk the NPC back to the position
			// it had before grounding.
			mc.ServerStartPos = from;
			mc.Goto(from, 4f);
		}
		if (m_lockPose.ContainsKey(t)) LockPoseNow(t);
		// The baseline is set after grounding, so the snap itself does not count as a move when
		// saving.
		SetNpcBaseline(t);
	}

	private void SetNpcBaseline(Transform t)
	{
		m_npcBasePos[t] = t.position; m_npcBaseRotY[t] = t.eulerAngles.y;
	}

	/// <summary>Re-aim the controllers of the selected NPCs at where the editor put
	/// them, and mark them as moved.</summary>
	private void RetargetMovedNpcControllers()
	{
		if (!m_npcMode) return;
		for (int i = 0; i < m_selection.Count; i++)
		{
			Transform t = m_selection[i];
			if (t == null) continue;
			NpcMoveController mc = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if (mc != null) { mc.ServerStartPos = t.position; mc.Goto(t.position, 4f); m_npcMoved[t] = true; }
		}
	}

	/// <summary>Renderers on = rendered, off = hidden. The box is shown while the
	/// body is not.</summary>
	private void SetNpcActiveVisual(Transform t, int tier)
	{
		// tier 0 = the body, tier 1 = the box only, tier 2 = neither.
		// Only components are toggled; the GameObjects stay active.
		bool body = tier == 0;
		GameObject box;
		m_npcBox.TryGetValue(t, out box);
		foreach (UnityEngine.Component c in t.GetComponentsInChildren(typeof(Renderer), true))
		{
			Renderer r = c as Renderer; if (r == null) continue;
			if (box != null && r.gameObject == box) continue;
			r.enabled = body;
		}
		if (box != null)
		{
			// the box shows for tier 1, and for a hidden NPC that is in view
			Renderer br = box.GetComponent(typeof(Renderer)) as Renderer;
			if (br != null)
			{
				// The material is rebuilt only when the box is not using the editor shader.
				if (br.sharedMaterial == null || br.sharedMaterial.shader == null || br.sharedMaterial.shader.name != "EdNpcBox")
					br.material = NpcBoxMaterial(NpcShown(t));
				// A hidden NPC in tier 0 or tier 1 still shows its red box, so it can be selected
				// and shown again.
				br.enabled = tier == 1 || (tier < 2 && !NpcShown(t));
			}
		}
		// animation/projector follow the body
		foreach (UnityEngine.Component c in t.GetComponentsInChildren(typeof(Animation), true))
		{ Animation a = c as Animation; if (a != null) a.enabled = body; }
		foreach (UnityEngine.Component c in t.GetComponentsInChildren(typeof(Projector), true))
		{ Projector p = c as Projector; if (p != null) p.enabled = body; }
		{
			NpcMoveController mc = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
			if (mc != null) mc.enabled = body;
			MonoBehaviour dm = t.GetComponent(typeof(DamageMotion)) as MonoBehaviour;
			if (dm != null) dm.enabled = body;
			{
				MonoBehaviour pn = t.GetComponent(typeof(PrintName)) as MonoBehaviour;
				// Name plates stay off in every tier.
				if (pn != null) pn.enabled = false;
            }
			{   // the drop shadow tracks the body
				Transform shadow = t.Find("shadow");
				if (shadow != null)
				{
					ActorShadowCaster sh = shadow.GetComponent(typeof(ActorShadowCaster)) as ActorShadowCaster;
					if (sh != null && sh.enabled != body) sh.enabled = body;
				}
			}
		}
	}
	/// <summary>NPC view/edit panel body.</summary>
	private void DrawNpcExplorer(float w)
	{
		float y0 = m_explorerRect.y + 70f;     // buttons row + dong/status lines
		if (!m_npcMode) { GUI.Label(new Rect(8, y0, w - 16, 40), "NPC mode is off.\nToggle 'NPCs' in the toolbar first."); return; }
		List<int> vis = new List<int>();
		for (int i = 0; i < m_npcSpawned.Count; i++)
		{
			Transform t = m_npcSpawned[i];
			if (t == null) continue;
			if (!m_npcShowMisc && IsMiscNpc(t)) continue;
			vis.Add(i);
		}
		GUI.Label(new Rect(8, y0, w - 110, 18), "NPCS  (" + vis.Count + ")  · F=fly");
		m_npcShowMisc = GUI.Toggle(new Rect(w - 100, y0, 94, 18), m_npcShowMisc, " show misc");
		float ly = y0 + 22f, row = 20f;
		Rect list = new Rect(8, ly, w - 16, m_explorerRect.height - (ly - m_explorerRect.y) - 8);
		// The content is at least as tall as the view, so an empty or short list does not scroll.
		m_npcListScroll = PriteLioScrollWheel.Begin(list, m_npcListScroll, new Rect(0, 0, list.width - 18, Mathf.Max(list.height, vis.Count * row)));
		for (int v = 0; v < vis.Count; v++)
		{
			int i = vis[v];
			Transform t = m_npcSpawned[i];
			GUI.color = (m_selected == t) ? Color.cyan : Color.white;
			if (GUI.Button(new Rect(0, v * row, list.width - 18, row - 1), NpcLabel(i)))
			{ SelectSingle(t); RecomputeSelectionBounds(); }   // one pick
		}
		GUI.color = Color.white;
		GUI.EndScrollView();
	}
}
