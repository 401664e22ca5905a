/*
 * Keeps per-slot dye state for a character whose clothes are merged into one skinned mesh, and
 * recolors skin, hair, eye and dye materials on that mesh without a rebuild. Each clothes slot and
 * attach slot stores a packed dye int and an optional dye texture. A dye with a texture is drawn
 * as an extra "dyeOverlay" material with its own duplicated submesh, appended after the base
 * materials. A dye without a texture tints the base material directly. Generate fills the
 * material-to-slot maps and overlay bookkeeping, so the live methods here need Generate to have
 * run first. They find materials by name fragments such as "sub", "hair", "dyeOverlay" and
 * "eyeOverlay".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class ActorSkinCombiner : MonoBehaviour {

	// Bone path for the wielded-weapon attach point: R Hand -> Rweapon01.
	private string rightHandPath = "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 Rweapon01";
	// Reset to -1 whenever Generate rebuilds the materials.
	[System.NonSerialized] public int reflAppliedLevels = -1;

	// Color of the eye overlay submesh. White = the eye texture's own colors.
	public Color eyeOverlayColor = Color.white;

	// Which primaryTextures slot the eye patch overlays. -1 = no eye overlay.
	public int eyeOverlaySlot = -1;

	// ==== skin/hair colors ====
	public Color skinColor = new Color(0.7f, 0.5f, 0.1f, 1.0f);
	public Color hairColor = new Color(0.3f, 0.1f, 0.05f, 1.0f);

	/// <summary>
	/// Set Child Object Layer
	/// </summary>
	/// <param name="tr">The transform of the Object</param>
	/// <param name="layer">Layer Number</param>
	void SetChildLayer(Transform tr, int layer) {
		// Recurses through the whole subtree, so every descendant of an attached object ends up on
		// the actor's layer, not just the root.
		tr.gameObject.layer = layer;
		foreach(Transform child in tr) {
			SetChildLayer(child, layer);
		}
	}

	/// <summary>
	/// Max is the count of real slots (nine) and sizes every per-attach array. The aliases declared
	/// after it reuse existing values, so Weapon, gun and the other right-hand names all index slot
	/// RightPistol.
	/// </summary>
	public enum AttachName { Hat, Glasses, LeftPistol, RightPistol, Back, Zipline, FaceEx1, FaceEx2, HatEx, Max, // add Max!!
		// Other names the callers use for the same slots.
		Backpack = Back, Wings = Back, Board = Zipline, RIDE_ITEM = Zipline, AS_RETURN_FROM_SLOPE = Zipline,
		Weapon = RightPistol, gun = RightPistol, turretGun = RightPistol, AS_WEAPON = RightPistol, ATTACH_NAME_HAND_R = RightPistol,
		LeftHand = LeftPistol, ImpactAccessory = FaceEx1, StaticPartClone2 = FaceEx2 };
	/// <summary>
	/// Indexed in step with primaryTextures and secondaryTextures: Generate gives the part at
	/// clothes[i] the textures at index i.
	/// </summary>
	public GameObject[] clothes;
	public Texture[] primaryTextures;
	public Texture eyeOverlayTexture;
	[System.NonSerialized] public Material eyeOverlayMaterial;
	public Texture[] secondaryTextures;
	/// <summary>
	/// Generate indexes this array through each part's bone remap table, so it must be at least as
	/// long as the largest index in those tables.
	/// </summary>
	public Transform[] actorBones;
	public bool female;
	public bool highQuality=false;
	/// <summary>
	/// Static, so it applies to every actor. When true, Generate picks single-bone skinning unless
	/// one of its other high-quality conditions holds.
	/// </summary>
	public static bool s_crowdMode;

	public Texture mMainTexture;
	public Texture mSubTexture;
	public float height;
	public float shape;
    /// <summary>
    /// Live instances created by Generate, one per AttachName slot. The initial nine entries match
    /// Max.
    /// </summary>
    public GameObject[] Objcontain = new GameObject[9];

	private AnimationState heightAnimAdd;
	private AnimationState shapeAnimAdd;
	/// <summary>
	/// Set by SetNewShape while it samples the shape itself, so Update skips its own resample
	/// during that window.
	/// </summary>
	public bool bInitShape;
	/// <summary>
	/// The -1 start makes the first Update or SetNewShape see a change for any height or shape
	/// other than -1.
	/// </summary>
	public float oldHeight = -1f;
	public float oldShape = -1f;
	/// <summary>
	/// Prefabs per attach slot; Mains and Subs hold the textures Generate gives each instance's
	/// "main" and "sub" materials.
	/// </summary>
	public GameObject[] AttachObject = new GameObject[9];
	public Texture[] Mains = new Texture[9];
	public Texture[] Subs = new Texture[9];

	/// <summary>
	/// Static switch read by Generate; when off, the per-slot material layout needed by dye
	/// overlays is kept.
	/// </summary>
	public static bool EnableClothingAtlas = false;
	public static bool DiagForceHighSkin = false;

	public void EnsureDyeArrays()
	{
		// Eleven clothes slots are fixed here. An array that is too short is replaced, not grown,
		// so any dye it held is lost. Longer arrays are kept as they are.
		if (clothesDye == null || clothesDye.Length < 11) clothesDye = new int[11];
		if (clothesDyeTex == null || clothesDyeTex.Length < 11) clothesDyeTex = new Texture[11];
		if (attachDye == null || attachDye.Length < (int)AttachName.Max) attachDye = new int[(int)AttachName.Max];
		if (attachDyeTex == null || attachDyeTex.Length < (int)AttachName.Max) attachDyeTex = new Texture[(int)AttachName.Max];
	}
	public void ClearDye()
	{
		EnsureDyeArrays();
		// Only resets stored values to "no dye". Materials change on the next Generate or
		// live-apply call.
		for (int i = 0; i < clothesDye.Length; i++) {
			clothesDye[i] = 0;
			clothesDyeTex[i] = null;
		}
		for (int i = 0; i < attachDye.Length; i++) {
			attachDye[i] = 0;
			attachDyeTex[i] = null;
		}
	}
	private void ApplyClothesDyeToMaterial(Material mat, int slot, Color baseColor, Color baseEmission)
	{
		// Tints one combined-mesh material for its clothes slot, starting from the base color and
		// emission that Generate captured. Each call therefore starts from the original look, so
		// repeated dyes do not compound.
		if (mat == null || clothesDye == null || slot < 0 || slot >= clothesDye.Length) return;
		string nm = mat.name != null ? mat.name : "";
		// Skin ("sub") and hair materials get their tint from skinColor and hairColor in Generate
		// and are never dyed.
		if (nm.Contains("sub") || nm.Contains("hair")) return;
		int packed = clothesDye[slot];
		// With no dye, or with a textured dye drawn by an overlay, the base goes back to its
		// primary texture and captured colors, so only the overlay shows the dye.
		if (packed == 0 || SlotUsesDyeOverlay(slot)) {
			// natural look; an overlay (if any) carries the dye
			if (primaryTextures != null && slot < primaryTextures.Length && primaryTextures[slot] != null) mat.mainTexture = primaryTextures[slot];
			mat.color = baseColor;
			if (mat.HasProperty("_Emission")) mat.SetColor("_Emission", baseEmission);
			return;
		}
		Texture dyeTex = clothesDyeTex != null && slot < clothesDyeTex.Length ? clothesDyeTex[slot] : null;
		if (dyeTex != null) mat.mainTexture = dyeTex;
		Color col = DyeColorFromPacked(packed);
		float intensity = DyeIntensityFromPacked(packed);
		// The base is multiplied per channel by dye color times intensity, and alpha is kept. E.g.
		// base (0.5,0.5,0.5) and packed 0x40FF8000 give intensity 32/32 = 1 and color (1, 0.502,
		// 0), so the result is (0.5, 0.251, 0).
		mat.color = new Color(baseColor.r * col.r * intensity, baseColor.g * col.g * intensity, baseColor.b * col.b * intensity, baseColor.a);
		if (mat.HasProperty("_Emission")) {
			Color em = DyeShadeFactor(col);
			mat.SetColor("_Emission", new Color(baseEmission.r * em.r * intensity, baseEmission.g * em.g * intensity, baseEmission.b * em.b * intensity, baseEmission.a));
		}
	}
	/// <summary>
	/// Builds a multi-line text report of every dyed clothes and attach slot: material counts,
	/// overlay shader and queue, fat factors, and per-material texture, alpha and triangle counts.
	/// </summary>
	public string DescribeDyeState()
	{
		EnsureDyeArrays();
		string s = "";
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		Material[] mats = smr != null ? smr.sharedMaterials : null;
		// Set to -1 when there is no skinned renderer or mesh, so the report still prints.
		int subs = (smr != null && smr.sharedMesh != null) ? smr.sharedMesh.subMeshCount : -1;
		s += "mesh: mats=" + (mats != null ? mats.Length : -1) + " subs=" + subs + " ovMap=" + (dyeOverlaySlot != null ? dyeOverlaySlot.Length : -1) + "\n";
		for (int slot = 0; slot < clothesDye.Length; slot++) {
			if (clothesDye[slot] == 0) continue;
			Texture mainTex = primaryTextures != null && slot < primaryTextures.Length ? primaryTextures[slot] : null;
			string ovInfo = "";
			int ovIdx = FindClothesOverlayIndex(slot);
			if (ovIdx >= 0 && mats != null && ovIdx < mats.Length && mats[ovIdx] != null) {
				Material ov = mats[ovIdx];
				ovInfo = " ovSh=" + (ov.shader != null ? ov.shader.name : "null") + " q=" + ov.renderQueue + " ovC=" + ov.color;
				// Any exception while reading _FatFactor is swallowed, so the report for this slot
				// still completes without the fat values.
				try {
					float baseFat = 0f;
					for (int m = 0; m < mats.Length && dyeMatSlot != null && m < dyeMatSlot.Length; m++) {
						if (dyeMatSlot[m] == slot && mats[m] != null) {
							baseFat = mats[m].GetFloat("_FatFactor");
							break;
						}
					}
					ovInfo += " fat=" + ov.GetFloat("_FatFactor").ToString("F4") + "/" + baseFat.ToString("F4");
				} catch {
				}
			}
			string matInfo = "";
			if (mats != null && dyeMatSlot != null) {
				for (int m = 0; m < mats.Length && m < dyeMatSlot.Length; m++) {
					if (dyeMatSlot[m] != slot || mats[m] == null) continue;
					int tris = 0;
					if (smr != null && smr.sharedMesh != null && m < smr.sharedMesh.subMeshCount) tris = smr.sharedMesh.GetTriangles(m).Length / 3;
					Texture mt = mats[m].mainTexture;
					// "MAIN" marks a material still showing the slot's primary texture; otherwise
					// the texture name is printed.
					matInfo += "#" + m + ":" + mats[m].name + "/" + (mt != null ? (mt == mainTex ? "MAIN" : mt.name) : "null") + "/a" + mats[m].color.a.ToString("F2") + "/t" + tris + " ";
				}
			}
			s += "cloth[" + slot + "] tex=" + (clothesDyeTex[slot] != null ? "Y" : "N") + " main=" + (mainTex != null ? mainTex.name : "-") + " ov=" + (ovIdx >= 0 ? "Y" : "N") + ovInfo + " mats:" + (matInfo.Length > 0 ? matInfo : "(none)") + "\n";
		}
		for (int idx = 0; idx < attachDye.Length; idx++) {
			if (attachDye[idx] == 0) continue;
			GameObject go = Objcontain != null && idx < Objcontain.Length ? Objcontain[idx] : null;
			string matInfo = "";
			bool hasOverlay = false;
			if (go != null) {
				Texture mainTex = Mains != null && idx < Mains.Length ? Mains[idx] : null;
				// The true argument includes inactive children, so disabled parts of an attach
				// object are still reported and marked "!off" or "!inact".
				foreach (Renderer r in go.GetComponentsInChildren(typeof(Renderer), true)) {
					if (r == null) continue;
					Material[] rm = r.sharedMaterials;
					if (rm == null) continue;
					matInfo += "[" + r.name + (r.enabled ? "" : "!off") + (r.gameObject.active ? "" : "!inact") + "]";
					for (int m = 0; m < rm.Length; m++) {
						if (rm[m] == null) continue;
						Texture mt = rm[m].mainTexture;
						matInfo += rm[m].name + "/" + (mt != null ? (mt == mainTex ? "MAIN" : mt.name) : "null") + "/a" + rm[m].color.a.ToString("F2") + " ";
						if (rm[m].name != null && rm[m].name.Contains("dyeOverlay")) hasOverlay = true;
					}
				}
			}
			s += "attach[" + idx + "] obj=" + (go != null ? "Y" : "N") + " tex=" + (attachDyeTex[idx] != null ? "Y" : "N") + " ov=" + (hasOverlay ? "Y" : "N") + " mats:" + (matInfo.Length > 0 ? matInfo : "(none)") + "\n";
			// An attach object with no renderer materials gets a dump of its hierarchy, to show
			// what it contains instead.
			if (go != null && matInfo.Length == 0) {
				s += "  tree: " + DescribeTree(go.transform, 0) + "\n";
			}
		}
		return s;
	}
	public bool AttachUsesDyeOverlay(int attachIdx)
	{
		// True only when the dye is nonzero and a dye texture is set. A color-only dye goes
		// through the inline-tint path instead.
		return attachDye != null && attachIdx >= 0 && attachIdx < attachDye.Length && attachDye[attachIdx] != 0
			&& attachDyeTex != null && attachIdx < attachDyeTex.Length && attachDyeTex[attachIdx] != null;
	}
	public bool SlotUsesDyeOverlay(int slot)
	{
		return clothesDye != null && slot >= 0 && slot < clothesDye.Length && clothesDye[slot] != 0
			&& clothesDyeTex != null && slot < clothesDyeTex.Length && clothesDyeTex[slot] != null;
	}
	private static string DescribeTree(Transform t, int depth)
	{
		// Depth is capped at 4 and the child count at 8 per node, which bounds the report size.
		// Transform components are left out of the component list.
		if (t == null) return "(null)";
		string s = t.name;
		Component[] comps = t.GetComponents(typeof(Component));
		if (comps != null && comps.Length != 0) {
			s += "(";
			for (int i = 0; i < comps.Length; i++) {
				if (comps[i] != null && !(comps[i] is Transform)) s += comps[i].GetType().Name + ",";
			}
			s += ")";
		}
		if (depth < 4 && t.childCount > 0) {
			s += "{";
			for (int i = 0; i < t.childCount && i < 8; i++) {
				s += DescribeTree(t.GetChild(i), depth + 1) + " ";
			}
			s += "}";
		}
		return s;
	}
	private int FindClothesOverlayIndex(int slot)
	{
		// Overlay k sits at material index dyeOverlayFirstIdx + k. E.g. with 6 base materials and
		// overlays for slots {2,5}, slot 5 maps to index 7. The name check returns -1 if the
		// material list changed after injection.
		if (dyeOverlaySlot == null) return -1;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return -1;
		Material[] mats = smr.sharedMaterials;
		if (mats == null) return -1;
		for (int k = 0; k < dyeOverlaySlot.Length; k++) {
			if (dyeOverlaySlot[k] != slot) continue;
			int idx = dyeOverlayFirstIdx + k;
			if (idx >= 0 && idx < mats.Length && mats[idx] != null && mats[idx].name != null && mats[idx].name.Contains("dyeOverlay")) return idx;
		}
		return -1;
	}
	public Material GetClothesSlotMaterial(int clothesSlot)
	{
		// Returns null when dyeMatSlot is null, which Generate does when the clothing atlas is
		// used.
		if (dyeMatSlot == null) return null;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return null;
		Material[] mats = smr.sharedMaterials;
		if (mats == null) return null;
		for (int i = 0; i < mats.Length && i < dyeMatSlot.Length; i++) {
			if (dyeMatSlot[i] != clothesSlot || mats[i] == null) continue;
			// Skips skin ("sub") materials and returns the first other material of the slot.
			if (mats[i].name == null || !mats[i].name.Contains("sub")) return mats[i];
		}
		return null;
	}
	private void InjectClothesDyeOverlays(SkinnedMeshRenderer smr, Mesh mesh, int[] matSlot)
	{
		// Cleared first, so a skipped or failed injection leaves no stale slot-to-overlay mapping.
		dyeOverlaySlot = null;
		dyeOverlayTex = null;
		if (smr == null || mesh == null || matSlot == null || clothesDye == null) return;
		Material[] mats = smr.sharedMaterials;
		if (mats == null || mats.Length == 0) return;
		try {
			List<int> slots = new List<int>();
			List<int[]> slotTris = new List<int[]>();
			List<Material> slotBase = new List<Material>();
			for (int slot = 0; slot < clothesDye.Length; slot++) {
				if (!SlotUsesDyeOverlay(slot)) continue;
				Texture slotTex = primaryTextures != null && slot < primaryTextures.Length ? primaryTextures[slot] : null;
				List<int> tris = new List<int>();
				Material first = null;
				// Generate combines one submesh per material, so submesh n is drawn with material
				// n and belongs to slot matSlot[n].
				for (int n = 0; n < matSlot.Length && n < mats.Length && n < mesh.subMeshCount; n++) {
					if (matSlot[n] != slot || mats[n] == null) continue;
					// When the slot has a primary texture, only submeshes still wearing it are
					// covered. Without one, skin and hair materials are excluded by name.
					if (slotTex != null) {
						if (mats[n].mainTexture != slotTex) continue;
					} else {
						string nm = mats[n].name != null ? mats[n].name : "";
						if (nm.Contains("sub") || nm.Contains("hair")) continue;
					}
					// Near-invisible materials (alpha at or below 0.02) get no overlay, so the dye
					// does not appear where the base is hidden.
					if (mats[n].color.a <= 0.02f) continue;
					tris.AddRange(mesh.GetTriangles(n));
					if (first == null) first = mats[n];
				}
				if (tris.Count != 0) {
					slots.Add(slot);
					slotTris.Add(tris.ToArray());
					slotBase.Add(first);
				}
			}
			if (slots.Count == 0) return;
			List<Material> next = new List<Material>(mats);
			List<int> ovSlots = new List<int>();
			List<Texture> ovTex = new List<Texture>();
			for (int k = 0; k < slots.Count; k++) {
				Material ov = CreateDyeOverlayMaterial(slotBase[k], clothesDyeTex[slots[k]], clothesDye[slots[k]]);
				if (ov == null) continue;
				// Each overlay becomes a new submesh after the current last one, and its material
				// is appended to next. This keeps submesh index and material index aligned.
				int newSub = mesh.subMeshCount;
				mesh.subMeshCount = newSub + 1;
				mesh.SetTriangles(slotTris[k], newSub);
				next.Add(ov);
				ovSlots.Add(slots[k]);
				ovTex.Add(clothesDyeTex[slots[k]]);
			}
			if (ovSlots.Count == 0) return;
			smr.sharedMaterials = next.ToArray();
			// Overlays start right after the materials present at entry, including an eye overlay
			// that Generate added earlier.
			dyeOverlayFirstIdx = mats.Length;
			dyeOverlaySlot = ovSlots.ToArray();
			dyeOverlayTex = ovTex.ToArray();
		} catch (System.Exception ex) {
			Logger.LogWarning("dye overlay inject failed: " + ex.Message);
			dyeOverlaySlot = null;
			dyeOverlayTex = null;
		}
	}
	private Material CreateDyeOverlayMaterial(Material baseMat, Texture dyeTex, int packed)
	{
		// Prefers the overlay shader and falls back to the toon blend shader. Returns null when
		// neither loads, and callers then skip that overlay.
		Shader sh = AssetLoader.LoadCustom("FFRShared/Shaders/FaceEyeOverlay_plr.shader", typeof(Shader), true, true) as Shader;
		if (sh == null) sh = AssetLoader.LoadCustom("FFRShared/Shaders/SkinnedToonShading_blendSrcalphaInvsrcalpha_plr.shader", typeof(Shader), true, true) as Shader;
		if (sh == null) return null;
		Material ov = new Material(sh);
		ov.name = "dyeOverlay";
		ov.mainTexture = dyeTex;
		try {
			// Copies the base's _FatFactor so the overlay's vertices are displaced like the base's
			// and stay on top of it.
			if (baseMat != null) ov.SetFloat("_FatFactor", baseMat.GetFloat("_FatFactor"));
		} catch (System.Exception ex) {
			Logger.LogWarning("dye overlay fat copy failed: " + ex.Message);
		}
		TintDyeOverlay(ov, packed);
		// Outline, rim and specular are zeroed and the spec map set to black, so the overlay adds
		// only its dyed texture, with no extra edges or shine.
		if (ov.HasProperty("_OutlineColor")) ov.SetColor("_OutlineColor", new Color(0f, 0f, 0f, 0f));
		if (ov.HasProperty("_RimColor")) ov.SetColor("_RimColor", new Color(0f, 0f, 0f, 0f));
		if (ov.HasProperty("_SpecColor")) ov.SetColor("_SpecColor", new Color(0f, 0f, 0f, 0f));
		if (ov.HasProperty("_SpecMap")) ov.SetTexture("_SpecMap", DyeBlackTex());
		int bq = baseMat != null ? baseMat.renderQueue : 2000;
		// Draws 20 queue steps after its base. A base queue of 1000 or lower is treated as 2000.
		// E.g. 2450 gives 2470, and 1000 gives 2020.
		ov.renderQueue = (bq > 1000 ? bq : 2000) + 20;
		return ov;
	}
	public int InjectClothesOverlay(int clothesSlot, Material overlayMat)
	{
		// Duplicates each non-skin submesh of the clothes slot into a new submesh drawn with
		// overlayMat and returns how many it added. It does not update dyeOverlaySlot or
		// dyeOverlayTex.
		if (overlayMat == null || dyeMatSlot == null) return 0;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null || smr.sharedMesh == null) return 0;
		Mesh mesh = smr.sharedMesh;
		Material[] cur = smr.sharedMaterials;
		if (cur == null) return 0;
		int added = 0;
		List<Material> next = new List<Material>(cur);
		int count = cur.Length < dyeMatSlot.Length ? cur.Length : dyeMatSlot.Length;
		for (int i = 0; i < count; i++) {
			if (dyeMatSlot[i] != clothesSlot || cur[i] == null) continue;
			if (cur[i].name != null && cur[i].name.Contains("sub")) continue;
			// Materials past the mesh's submesh count have no triangles to copy.
			if (i >= mesh.subMeshCount) continue;
			int[] tris = mesh.GetTriangles(i);
			if (tris == null || tris.Length == 0) continue;
			int newSub = mesh.subMeshCount;
			mesh.subMeshCount = newSub + 1;
			mesh.SetTriangles(tris, newSub);
			next.Add(overlayMat);
			added++;
		}
		if (added > 0) smr.sharedMaterials = next.ToArray();
		return added;
	}
	/// <summary>
	/// Scans backward only while the last materials use shaderName, so the first non-matching
	/// material stops removal. It then drops that many trailing submeshes. Removed materials are
	/// not destroyed.
	/// </summary>
	public int RemoveInjectedOverlaysByShader(string shaderName)
	{
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null || smr.sharedMesh == null) return 0;
		Mesh mesh = smr.sharedMesh;
		Material[] cur = smr.sharedMaterials;
		if (cur == null || cur.Length == 0) return 0;
		// overlays sit at the tail of the material list
		int keep = cur.Length;
		while (keep > 0 && cur[keep - 1] != null && cur[keep - 1].shader != null && cur[keep - 1].shader.name == shaderName) keep--;
		int removed = cur.Length - keep;
		if (removed == 0) return 0;
		Material[] next = new Material[keep];
		for (int i = 0; i < keep; i++) next[i] = cur[i];
		// Submeshes are only trimmed when there are at least as many as materials removed.
		if (mesh.subMeshCount >= removed) mesh.subMeshCount = mesh.subMeshCount - removed;
		smr.sharedMaterials = next;
		return removed;
	}
	/// <summary>
	/// Same tail-only scan as the shader variant, but matches on a material name fragment and
	/// destroys the removed materials.
	/// </summary>
	public int RemoveInjectedOverlaysByMatName(string namePart)
	{
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null || smr.sharedMesh == null || namePart == null) return 0;
		Mesh mesh = smr.sharedMesh;
		Material[] cur = smr.sharedMaterials;
		if (cur == null || cur.Length == 0) return 0;
		// overlays sit at the tail of the material list
		int keep = cur.Length;
		while (keep > 0 && cur[keep - 1] != null && cur[keep - 1].name != null && cur[keep - 1].name.Contains(namePart)) keep--;
		int removed = cur.Length - keep;
		if (removed == 0) return 0;
		Material[] next = new Material[keep];
		for (int i = 0; i < keep; i++) next[i] = cur[i];
		if (mesh.subMeshCount >= removed) mesh.subMeshCount = mesh.subMeshCount - removed;
		smr.sharedMaterials = next;
		for (int i = keep; i < cur.Length; i++) {
			if (cur[i] != null) UnityEngine.Object.Destroy(cur[i]);
		}
		return removed;
	}
	public int InjectAttachOverlay(int attachIdx, Material overlayMat, string matName)
	{
		// The material is renamed to matName so duplicate checks and later removals can find it by
		// name. The same instance is appended on every matching renderer.
		if (overlayMat == null || matName == null) return 0;
		if (Objcontain == null || attachIdx < 0 || attachIdx >= Objcontain.Length) return 0;
		GameObject go = Objcontain[attachIdx];
		if (go == null) return 0;
		overlayMat.name = matName;
		Texture wantTex = Mains != null && attachIdx < Mains.Length ? Mains[attachIdx] : null;
		Component[] rends = go.GetComponentsInChildren(typeof(Renderer), true);
		if (rends == null) return 0;
		int added = 0;
		for (int i = 0; i < rends.Length; i++) {
			// wantTex limits each renderer's overlay to submeshes wearing the slot's main texture.
			added += InjectAttachOverlayOn((Renderer)rends[i], overlayMat, matName, wantTex);
		}
		return added;
	}
	public int RemoveInjectedAttachOverlays(string namePart)
	{
		// Materials are collected first and destroyed at the end, so a material shared by several
		// renderers is destroyed once, after every renderer has dropped it.
		if (Objcontain == null || namePart == null) return 0;
		List<Material> toDestroy = new List<Material>();
		int removed = 0;
		for (int i = 0; i < Objcontain.Length; i++) {
			GameObject go = Objcontain[i];
			if (go == null) continue;
			Component[] rends = go.GetComponentsInChildren(typeof(Renderer), true);
			if (rends == null) continue;
			for (int k = 0; k < rends.Length; k++) {
				removed += DropOverlaysByName((Renderer)rends[k], namePart, toDestroy);
			}
		}
		for (int i = 0; i < toDestroy.Count; i++) {
			if (toDestroy[i] != null) UnityEngine.Object.Destroy(toDestroy[i]);
		}
		return removed;
	}
	// Copy each dye/eye overlay's _FatFactor from the material of the slot it
	// covers (or the first non-overlay material), so overlays follow the body shape.
	public void SyncOverlayFatFactor()
	{
		try {
			SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
			if (smr == null) return;
			Material[] mats = smr.sharedMaterials;
			if (mats == null || mats.Length == 0) return;
			for (int i = 0; i < mats.Length; i++) {
				Material ov = mats[i];
				if (ov == null || ov.name == null) continue;
				if (!ov.name.Contains("dyeOverlay") && !ov.name.Contains("eyeOverlay")) continue;
				Material src = null;
				// A dye overlay maps through dyeOverlaySlot back to the first material of its
				// clothes slot.
				if (dyeOverlaySlot != null && i >= dyeOverlayFirstIdx && dyeMatSlot != null) {
					int k = i - dyeOverlayFirstIdx;
					if (k >= 0 && k < dyeOverlaySlot.Length) {
						int slot = dyeOverlaySlot[k];
						for (int m = 0; m < mats.Length && m < dyeMatSlot.Length; m++) {
							if (dyeMatSlot[m] == slot && mats[m] != null) {
								src = mats[m];
								break;
							}
						}
					}
				}
				// Eye overlays, and dye overlays without a mapping, copy from the first
				// non-overlay material instead.
				if (src == null) {
					for (int m = 0; m < mats.Length; m++) {
						if (mats[m] != null && mats[m].name != null && !mats[m].name.Contains("dyeOverlay") && !mats[m].name.Contains("eyeOverlay")) {
							src = mats[m];
							break;
						}
					}
				}
				if (src != null) ov.SetFloat("_FatFactor", src.GetFloat("_FatFactor"));
			}
		} catch (System.Exception ex) {
			Logger.LogWarning("overlay fat sync failed: " + ex.Message);
		}
	}
	private void TintDyeOverlay(Material ov, int packed)
	{
		if (ov == null) return;
		// The visible color comes from DyeOverlayColor, so saturation and boost apply. Emission is
		// the shade factor times intensity, with alpha forced to 1.
		Color col = DyeColorFromPacked(packed);
		float intensity = DyeIntensityFromPacked(packed);
		Color tint = DyeOverlayColor(packed);
		ov.color = tint;
		if (ov.HasProperty("_Color")) ov.SetColor("_Color", tint);
		Color em = DyeShadeFactor(col);
		em = new Color(em.r * intensity, em.g * intensity, em.b * intensity, 1f);
		if (ov.HasProperty("_Emission")) ov.SetColor("_Emission", em);
		// Passes the final tint and emission on to a shadow caster, when one exists.
		RegisterDyeOverlayWithShadow(ov, tint, em);
	}
	private void RegisterDyeOverlayWithShadow(Material ov, Color baseColor, Color baseEmission)
	{
		try {
			// The caster is looked up on a sibling named "shadow" under this object's parent. If
			// there is no parent or no such sibling, the method returns without doing anything.
			Transform parent = transform.parent;
			if (parent == null) return;
			Transform shadow = parent.Find("shadow");
			if (shadow == null) return;
			ActorShadowCaster caster = shadow.GetComponent(typeof(ActorShadowCaster)) as ActorShadowCaster;
			if (caster != null) caster.RegisterDyeOverlay(ov, baseColor, baseEmission);
		} catch (System.Exception ex) {
			Logger.LogWarning("dye overlay shadow registration failed: " + ex.Message);
		}
	}
	// Returns false when the overlay structure would have to change, so the
	// new dye only takes effect on the next Generate().
	public bool ApplyClothesDyeLive(int slot, int packed, Texture dyeTex)
	{
		EnsureDyeArrays();
		// An out-of-range slot returns true, meaning nothing is pending for a rebuild.
		if (slot < 0 || slot >= clothesDye.Length) return true;
		bool wantOverlay = packed != 0 && dyeTex != null;
		int ovIdx = FindClothesOverlayIndex(slot);
		bool hasOverlay = ovIdx >= 0;
		// Index into dyeOverlayTex. It is only used when hasOverlay is true.
		int ovPos = ovIdx - dyeOverlayFirstIdx;
		bool sameTex = hasOverlay && dyeOverlayTex != null && ovPos >= 0 && ovPos < dyeOverlayTex.Length && dyeOverlayTex[ovPos] == dyeTex;
		// The new dye is stored before the structure check, so a false result still leaves the
		// next Generate with the new values.
		clothesDye[slot] = packed;
		clothesDyeTex[slot] = dyeTex;
		// A textured dye needs a rebuild when the slot has no overlay yet, or its overlay carries
		// another texture.
		if (wantOverlay && (!hasOverlay || !sameTex)) return false;
		// Removing a textured dye also needs a rebuild, because the overlay submesh would
		// otherwise stay.
		if (!wantOverlay && hasOverlay) return false;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return true;
		Material[] mats = smr.sharedMaterials;
		if (mats == null) return true;
		if (wantOverlay) {
			// Same overlay and same texture: retinting the existing overlay material is enough.
			TintDyeOverlay(mats[ovIdx], packed);
			return true;
		}
		// Inline path: each material of the slot is re-dyed from the base look Generate captured.
		// After an atlas build these arrays are null, so nothing changes.
		if (dyeMatSlot == null || dyeMatBaseColor == null || dyeMatBaseEmission == null) return true;
		for (int i = 0; i < mats.Length && i < dyeMatSlot.Length; i++) {
			if (dyeMatSlot[i] != slot) continue;
			Color em = i < dyeMatBaseEmission.Length ? dyeMatBaseEmission[i] : Color.black;
			ApplyClothesDyeToMaterial(mats[i], slot, dyeMatBaseColor[i], em);
		}
		return true;
	}
	public bool ApplyAttachDyeLive(int attachIdx, int packed, Texture dyeTex)
	{
		EnsureDyeArrays();
		// Always returns true. Attach overlays can be added or removed per renderer in place, so
		// no rebuild is needed.
		if (attachIdx < 0 || attachIdx >= attachDye.Length) return true;
		attachDye[attachIdx] = packed;
		attachDyeTex[attachIdx] = dyeTex;
		GameObject go = Objcontain != null && attachIdx < Objcontain.Length ? Objcontain[attachIdx] : null;
		ApplyAttachDye(go, attachIdx);
		return true;
	}
	// Retint an existing dyeOverlay on the renderer, or append a new one
	// over the submeshes wearing wantTex.
	private void SetAttachOverlay(Renderer r, Texture dyeTex, int packed, Texture wantTex)
	{
		if (r == null || dyeTex == null) return;
		try {
			Material[] cur = r.sharedMaterials;
			if (cur == null || cur.Length == 0) return;
			// An existing dye overlay is retargeted to the new texture and retinted, and no
			// submesh is added.
			for (int i = 0; i < cur.Length; i++) {
				if (cur[i] != null && cur[i].name != null && cur[i].name.Contains("dyeOverlay")) {
					cur[i].mainTexture = dyeTex;
					TintDyeOverlay(cur[i], packed);
					return;
				}
			}
			Mesh mesh = GetInstanceMesh(r);
			if (mesh == null) return;
			// Submeshes beyond the material count are cut away, so the new overlay lands at index
			// cur.Length together with its material.
			if (mesh.subMeshCount > cur.Length) mesh.subMeshCount = cur.Length;
			List<int> overlayTris = new List<int>();
			Material first = null;
			int subCount = mesh.subMeshCount;
			for (int s = 0; s < subCount; s++) {
				Material srcMat = s < cur.Length ? cur[s] : null;
				if (srcMat != null) {
					// Reflection overlays are excluded. When wantTex is set, so is any submesh not
					// wearing it.
					if ((srcMat.name != null && srcMat.name.Contains("reflItemOverlay")) ||
						(wantTex != null && srcMat.mainTexture != wantTex)) {
						continue;
					}
					if (wantTex == null) {
						string sn = (srcMat.name != null) ? srcMat.name : "";
						if (sn.Contains("sub")) continue;
					}
					if (srcMat.color.a <= 0.02f) continue;
				}
				// A submesh with no material is still included, but it cannot become the base
				// material for the overlay.
				overlayTris.AddRange(mesh.GetTriangles(s));
				if (first == null && srcMat != null) first = srcMat;
			}
			if (overlayTris.Count == 0) return;
			// The first covered material supplies the overlay's fat factor and render queue. If
			// none was found, material 0 is used.
			Material ov = CreateDyeOverlayMaterial(first != null ? first : cur[0], dyeTex, packed);
			if (ov == null) return;
			Material[] next = new Material[cur.Length + 1];
			for (int i = 0; i < cur.Length; i++) next[i] = cur[i];
			next[cur.Length] = ov;
			mesh.subMeshCount = subCount + 1;
			mesh.SetTriangles(overlayTris.ToArray(), subCount);
			r.sharedMaterials = next;
		} catch (System.Exception ex) {
			Logger.LogWarning("attach dye overlay failed: " + ex.Message);
		}
	}
	private void RemoveAttachOverlay(Renderer r)
	{
		if (r == null) return;
		try {
			// Passing null as the collection means the removed overlay materials are not destroyed
			// here.
			DropOverlaysByName(r, "dyeOverlay", null);
			Material[] cur = r.sharedMaterials;
			if (cur == null || cur.Length == 0) return;
			Mesh shared = null;
			SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
			if (smr != null) {
				shared = smr.sharedMesh;
			} else {
				MeshFilter mf = r.GetComponent(typeof(MeshFilter)) as MeshFilter;
				if (mf != null) shared = mf.sharedMesh;
			}
			// trim submeshes left over from an earlier overlay
			if (shared != null && shared.subMeshCount > cur.Length) {
				// Trimming goes through the instance mesh, so the shared asset's submesh count is
				// left unchanged.
				Mesh mesh = GetInstanceMesh(r);
				if (mesh != null && mesh.subMeshCount > cur.Length) mesh.subMeshCount = cur.Length;
			}
		} catch (System.Exception ex) {
			Logger.LogWarning("attach dye overlay remove failed: " + ex.Message);
		}
	}
	// The renderer's own mesh copy, so edits never touch the shared asset.
	private Mesh GetInstanceMesh(Renderer r)
	{
		SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
		if (smr != null) {
			if (smr.sharedMesh == null) return null;
			// The name suffix marks a mesh that was already copied, so later calls reuse that copy
			// instead of cloning again.
			if (!smr.sharedMesh.name.EndsWith("(dyeInstance)")) {
				Mesh copy = (Mesh)Instantiate(smr.sharedMesh);
				copy.name = smr.sharedMesh.name + "(dyeInstance)";
				smr.sharedMesh = copy;
			}
			return smr.sharedMesh;
		}
		MeshFilter mf = r.GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (mf == null) return null;
		// MeshFilter.mesh makes an instance copy on first access, so edits do not reach the shared
		// mesh.
		return mf.mesh;
	}
	public void ApplySkinColorLive(Color c)
	{
		// Uses the same half-brightness rule as Generate, alpha included. E.g. (0.7,0.5,0.1,1)
		// becomes (0.35,0.25,0.05,0.5).
		skinColor = c;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return;
		Material[] mats = smr.sharedMaterials;
		if (mats == null) return;
		for (int i = 0; i < mats.Length; i++) {
			Material m = mats[i];
			if (m != null && m.name != null && m.name.Contains("sub")) m.color = c * 0.5f;
		}
	}
	public void ApplyHairColorLive(Color c)
	{
		// Only materials whose names contain "hair" are recolored, with the same halving as
		// Generate.
		hairColor = c;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return;
		Material[] mats = smr.sharedMaterials;
		if (mats == null) return;
		for (int i = 0; i < mats.Length; i++) {
			Material m = mats[i];
			if (m != null && m.name != null && m.name.Contains("hair")) m.color = c * 0.5f;
		}
	}
	public void ApplyEyeColorLive(Color c)
	{
		// Sets both the material color and _Color, as Generate does when it creates the eye
		// overlay.
		eyeOverlayColor = c;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return;
		Material[] mats = smr.sharedMaterials;
		if (mats == null) return;
		for (int i = 0; i < mats.Length; i++) {
			Material m = mats[i];
			if (m != null && m.name != null && m.name.Contains("eyeOverlay")) {
				m.color = c;
				m.SetColor("_Color", c);
			}
		}
	}
	public void ApplyEyeTextureLive(Texture tex)
	{
		// The stored texture is also what the next Generate uses for the eye overlay.
		eyeOverlayTexture = tex;
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return;
		Material[] mats = smr.sharedMaterials;
		if (mats == null) return;
		for (int i = 0; i < mats.Length; i++) {
			Material m = mats[i];
			if (m != null && m.name != null && m.name.Contains("eyeOverlay")) m.mainTexture = tex;
		}
	}
	public void ApplySkinQuality(bool high)
	{
		// DiagForceHighSkin overrides the request. Quality is only written when it changes, and
		// skinned normals are switched on.
		SkinnedMeshRenderer smr = renderer as SkinnedMeshRenderer;
		if (smr == null) return;
		if (DiagForceHighSkin) high = true;
		SkinQuality q = high ? SkinQuality.Bone4 : SkinQuality.Bone1;
		if (smr.quality != q) smr.quality = q;
		if (!smr.skinNormals) smr.skinNormals = true;
	}
}
