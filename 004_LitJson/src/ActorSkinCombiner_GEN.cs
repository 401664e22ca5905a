/*
 * Builds the character: Generate merges every clothes part's skinned mesh into one mesh on this
 * object, remaps each part's bones onto actorBones, copies and tints the materials, and can pack
 * the clothing into an atlas. It then adds eye and dye overlay submeshes, re-creates the attach
 * objects at fixed bone paths and dyes them. Update and SetNewShape pose the body by driving
 * height and shape animations at a normalized time. LinkObjectActive moves the right-hand weapon
 * between hand and back wear bones and fades it in with a coroutine, and the save/restore methods
 * snapshot those bone poses. Static helpers decode the packed dye ints.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent (typeof(SkinnedMeshRenderer))]
public partial class ActorSkinCombiner : MonoBehaviour {

	// ---- weapon wear transforms and saved poses ----
	private Transform rifleWear, swordWear, rightHand;
	/// <summary>
	/// Keeps RestoreWeaponBonePose a no-op until SaveWeaponBonePose has run.
	/// </summary>
	private bool wpPoseSaved = false;
	private Quaternion wpRifleWearRot, wpSwordWearRot, wpRightHandRot, wpContRot;
	private Vector3   wpRifleWearPos, wpSwordWearPos, wpRightHandPos, wpContPos;
	private Transform wpSavedContParent;
	/// <summary>
	/// Lets RestoreWearRestPose do nothing until a rest pose with real bones was captured.
	/// </summary>
	private bool wearRestSaved = false;
	private Quaternion restRifleWearRot, restSwordWearRot;
	private Vector3   restRifleWearPos, restSwordWearPos;
	// the back weapon's offset relative to the character, captured while it
	// sits at a wear transform, so it can be restored once it reaches back
	private Quaternion backWpAvatarOffset;
	private bool backWpOffsetSaved = false;
	// bumped by AnimateDrawSheath to cancel a still-running previous fade
	private int weaponAnimGen = 0;
	private void SetWearTransforms() {
		// Only rifleWear is tested. If that bone is absent, all three lookups run again on every
		// call.
		if (rifleWear != null) return;   // already found
		rifleWear = transform.Find("Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 riflewear01");
		swordWear = transform.Find("Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 swordwear01");
		rightHand = transform.Find(rightHandPath);
	}
	
	
	
    // ==== per-visual dye ====
    // Each clothes slot has its own dye (packed int, 0 = none) and dye texture.
    [System.NonSerialized] public int[] clothesDye;
    [System.NonSerialized] public Texture[] clothesDyeTex;
    // Each attach object (hat, glasses, weapons, ...) has its own dye and
    // dye texture.
    [System.NonSerialized] public int[] attachDye;
    [System.NonSerialized] public Texture[] attachDyeTex;
    // Original material tint/emission per combined mesh material, captured
    // at Generate() — restores a slot's natural look when dye is 0.
    [System.NonSerialized] private int[] dyeMatSlot;                // combined material index -> clothes slot (-1 = fixed)
    [System.NonSerialized] private Color[] dyeMatBaseColor;
    [System.NonSerialized] private Color[] dyeMatBaseEmission;
    /// <summary>
    /// Neither decoder reads bit 24, so this flag changes neither color nor intensity, but it makes
    /// the value nonzero. E.g. black at default intensity packs as 0x01000000 instead of 0, which
    /// every check treats as "no dye".
    /// </summary>
    public const int DYE_FLAG = 0x01000000;  // bit24, inside reserved top byte
    // ---- dye-overlay injection ----
    // An extra material+submesh holding the clothes slot's own triangles,
    // drawn over the base mesh with the dye texture.
    [System.NonSerialized] private int[] dyeOverlaySlot;        // per overlay: its clothes slot
    [System.NonSerialized] private Texture[] dyeOverlayTex;     // per overlay: texture it carries
    [System.NonSerialized] private int dyeOverlayFirstIdx;      // material index of the first overlay
    // attach meshes keep ORIGINAL per-sub bases (a paint update re-reads the
    // pristine base, never compounds)
    [System.NonSerialized] private Color[][] dyeAttachBaseColor;
    [System.NonSerialized] private Color[][] dyeAttachBaseEmission;
    [System.NonSerialized] private Texture[][] dyeAttachBaseTex;
    // Black 1x1 texture used as the overlay's spec map so overlays get no shine.
    private static Texture2D s_dyeBlackTex;
    /// <summary>
    /// Generate resets all four of these after each rebuild.
    /// </summary>
    [System.NonSerialized] public bool reflManual = false;
    [System.NonSerialized] public int reflItemSig = 0;
    [System.NonSerialized] public bool reflItemHas = false;
    [System.NonSerialized] public float reflItemRetryAt = 0f;
/// <summary>
/// Created lazily and shared by all actors. HideAndDontSave keeps it out of scenes and saves, and
/// Apply builds mipmaps and keeps the pixels readable.
/// </summary>
private static Texture2D DyeBlackTex() {
    if (s_dyeBlackTex == null) {
        Texture2D t = new Texture2D(1, 1);
        t.SetPixel(0, 0, new Color(0f, 0f, 0f, 1f));
        t.Apply(true, false);
        t.hideFlags = HideFlags.HideAndDontSave;
        t.wrapMode = TextureWrapMode.Clamp;
        s_dyeBlackTex = t;
    }
    return s_dyeBlackTex;
}
// Dye overlay color: the packed color, optionally re-saturated by
// DyeSaturation around its luminance (1 = unchanged, < 1 = paler,
// > 1 = stronger), then scaled by the packed intensity and DyeColorBoost.
public static float DyeSaturation = 1f;
private static Color DyeOverlayColor(int packed) {
    Color c = DyeColorFromPacked(packed);
    float sat = DyeSaturation;
    // Moves each channel away from the Rec. 601 luminance l. E.g. (1,0.5,0) with saturation 0.5
    // has l = 0.5925 and becomes (0.796,0.546,0.296). Max clamps channels that a saturation above
    // 1 would push below zero.
    if (sat != 1f) {
        float l = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
        c = new Color(Mathf.Max(0f, l + (c.r - l) * sat),
                      Mathf.Max(0f, l + (c.g - l) * sat),
                      Mathf.Max(0f, l + (c.b - l) * sat), 1f);
    }
    float scale = DyeIntensityFromPacked(packed) * DyeColorBoost;
    return new Color(c.r * scale, c.g * scale, c.b * scale, 1f);
}
// Emission factor of a dye color: color^DyeShadePower * DyeEmissionWeight.
public static float DyeShadePower = 1.0f;
public static float DyeColorBoost = 1.0f;
public static float DyeEmissionWeight = 1.0f;
/// <summary>
/// Each channel is raised to the power and then weighted. E.g. with power 2 and weight 1, a channel
/// of 0.5 becomes 0.25, so dark dyes give little emission.
/// </summary>
private static Color DyeShadeFactor(Color c) {
    float p = DyeShadePower;
    float w = DyeEmissionWeight;
    return new Color(Mathf.Pow(c.r, p) * w,
                     Mathf.Pow(c.g, p) * w,
                     Mathf.Pow(c.b, p) * w, 1f);
}
// intensity = top 7 bits
public static float DyeIntensityFromPacked(int packed) {
    // Reads the 7-bit field in bits 25 to 31. The mask also removes the sign bits that an
    // arithmetic shift brings in. A zero field means 1.0, so a plain RGB value is not darkened.
    // Otherwise the field is divided by 32: 32 gives 1.0, 64 gives 2.0, and 127 gives about 3.97.
    int iscale = (packed >> 25) & 0x7F;
    if (iscale == 0) return 1f;
    return iscale / 32.0f;
}
// RGB = bits 16-23, 8-15, 0-7; alpha is always 1
public static Color DyeColorFromPacked(int packed) {
    // E.g. 0x00FF8000 decodes to (1, 0.502, 0, 1).
    return new Color(((packed >> 16) & 0xFF) / 255.0f,
                     ((packed >> 8) & 0xFF) / 255.0f,
                     (packed & 0xFF) / 255.0f, 1f);
}
	
	
	
	// ---- weapon draw/sheath: fade the weapon in after reparenting ----
	private void AnimateDrawSheath(Transform wp) {
	    if (wp == null) return;
	    // Taking a new number before starting the coroutine makes any earlier fade stop at its
	    // next check.
	    int gen = ++weaponAnimGen;
	    StartCoroutine(WeaponFadeRoutine(wp, 0.6f, gen));
	}
	private IEnumerator WeaponFadeRoutine(Transform wp, float duration, int gen) {
	    ArrayList rends = new ArrayList();
	    // Renderers named with the "PS[" or "ES[" prefixes are left out of the fade.
	    foreach (Renderer r in wp.GetComponentsInChildren(typeof(Renderer))) {
	        if (!r.name.StartsWith("PS[") && !r.name.StartsWith("ES[")) rends.Add(r);
	    }
	    // Alpha rises linearly with elapsed time. With the 0.6 s duration, alpha is 0.5 after 0.3
	    // s. Each pass yields one frame.
	    for (float t = 0; t < duration; t += Time.deltaTime) {
	        if (wp == null || weaponAnimGen != gen) yield break;   // superseded
	        float a = duration <= 0f ? 1f : Mathf.Clamp01(t / duration);
	        SetWeaponAlpha(rends, a);
	        yield return null;
	    }
	    // The last frames of the loop may stop short of 1, so full alpha is set once more unless
	    // the fade was superseded.
	    if (wp != null && weaponAnimGen == gen) SetWeaponAlpha(rends, 1f);
	}
	private void SetWeaponAlpha(ArrayList rends, float a) {
	    for (int i = 0; i < rends.Count; i++) {
	        Renderer r = rends[i] as Renderer;
	        if (r == null) continue;
	        // Renderer.material gives this renderer its own material copy, so the fade does not
	        // change materials shared with other objects.
	        Material m = r.material;
	        if (m == null) continue;
	        if (m.HasProperty("_Color")) {
	            Color c = m.GetColor("_Color"); c.a = a; m.SetColor("_Color", c);
	        }
	        if (m.HasProperty("_OutlineColor")) {
	            Color o = m.GetColor("_OutlineColor"); o.a = a; m.SetColor("_OutlineColor", o);
	        }
	    }
	}

    /// <summary>
    /// 获得配饰物品(AttachName)
    /// </summary>
    /// <param name="aName"></param>
    /// <returns></returns>
    public GameObject GetObject(AttachName aName) {
        // There is no bounds check. EnsureAttachArraySizes keeps Objcontain at Max entries, so
        // every AttachName value, aliases included, is a valid index.
        if (Objcontain[(int)aName] != null)
        {
            return Objcontain[(int)aName];
        }
        return null;
    }

    /// <summary>
    /// 改变连接物件的状态
    /// </summary>
    /// <param name="aName">连接物名称</param>
    /// <param name="bActive">活跃状态</param>
    public void LinkObjectActive(AttachName aName, bool bActive)
    {
        if(Objcontain[(int)aName] != null)
        {
			// The right-hand weapon, and all its alias names, is never deactivated here. It is
			// reparented between hand and back instead.
			if(aName == AttachName.RightPistol) {
				// weapon draw/sheath: reparent between the wear transforms and
				// the hand, then fade the weapon in
				SetWearTransforms();
				Transform wp = Objcontain[(int)aName].transform;
				Transform wpOldParent = wp.parent;
                Transform wpp = null;
		        float xrot = 0f, depthbias = 0f;
                if (!bActive) {
			        // ---- sheath to back ----
			        if (wp.name.StartsWith("FFRShared^Items^Weapon^weapon_Sword")) {
				        wpp = swordWear;
			        } else if (wp.name.StartsWith("rifle")||wp.name.StartsWith("pistol")||wp.name.StartsWith("FFRShared^Items^Weapon^weapon")) {
				        wpp = rifleWear;
			        } else if (wp.name.StartsWith("sword")||wp.name.StartsWith("melee")) {
				        wpp = swordWear;
			        } else if (wp.name.StartsWith("bazooka")||wp.name.StartsWith("rocket")) {
				        wpp = rifleWear; depthbias = 0.3f;
			        } else {
				        // An unrecognised weapon is left where it is. If it is already inactive, a
				        // warning is logged and it is deactivated recursively again.
				        if (!Objcontain[(int)aName].active) {
					        Logger.LogWarning("Unknown wpTypeStr: " + wp.name);
					        Objcontain[(int)aName].SetActiveRecursively(false); }
				        return;   // unknown type, leave alone
			        }
				        Objcontain[(int)aName].transform.parent = wpp;
				        wp.localRotation = Quaternion.Euler(xrot, 0, 0);
				        wp.position = wpp.position;
				        // depthbias pushes bulky launchers off the back. With 0.3 the local
				        // position is (-0.015, -0.345, 0.375). Every other type gets zero.
				        wp.localPosition = new Vector3(-depthbias*0.05f, -depthbias*1.15f, depthbias*1.25f);
                    // The fade plays only when the weapon actually leaves the hand, so repeated
                    // sheath calls do not restart it.
                    if (wpOldParent == rightHand) {
			            AnimateDrawSheath(wp);
				    }
                } else {
			        // ---- draw from back ----
			        wpp = rightHand;
			        wp.parent = wpp;
			        wp.localRotation = Quaternion.Euler(90, 0, 0);
			        // Drawing reactivates the weapon if it was hidden, before placing it on the
			        // hand.
			        if (!Objcontain[(int)aName].active) Objcontain[(int)aName].SetActiveRecursively(true);
			        wp.position = wpp.position;
                    // The fade plays only when coming from a wear bone, not when the weapon is
                    // already in hand.
                    if (wpOldParent == rifleWear || wpOldParent == swordWear) {
			            AnimateDrawSheath(wp);
			        }
		        }
		        return;
            }
            // Other slots just toggle activity, and only when it differs, to avoid redundant
            // recursive activation calls.
            if (Objcontain[(int)aName].active != bActive)
            {
                Objcontain[(int)aName].SetActiveRecursively(bActive);
            }
        }
    }
    // Save / restore the local pose of the wear bones, the right hand and
    // the combined weapon (including its parent).
    
    public void SaveWeaponBonePose()
    {
        // Captures local poses of the wear bones, the hand, and the weapon together with its
        // current parent. Any part not found is skipped.
        SetWearTransforms();
        if (rifleWear != null) { wpRifleWearRot = rifleWear.localRotation; wpRifleWearPos = rifleWear.localPosition; }
        if (swordWear != null) { wpSwordWearRot = swordWear.localRotation; wpSwordWearPos = swordWear.localPosition; }
        if (rightHand != null) { wpRightHandRot = rightHand.localRotation; wpRightHandPos = rightHand.localPosition; }
        GameObject wp = GetObject(AttachName.RightPistol);
        if (wp != null) { wpSavedContParent = wp.transform.parent; wpContRot = wp.transform.localRotation; wpContPos = wp.transform.localPosition; }
        wpPoseSaved = true;
    }

    public void RestoreWeaponBonePose()
    {
        if (!wpPoseSaved) return;
        SetWearTransforms();
        if (rifleWear != null) { rifleWear.localRotation = wpRifleWearRot; rifleWear.localPosition = wpRifleWearPos; }
        if (swordWear != null) { swordWear.localRotation = wpSwordWearRot; swordWear.localPosition = wpSwordWearPos; }
        if (rightHand != null) { rightHand.localRotation = wpRightHandRot; rightHand.localPosition = wpRightHandPos; }
        GameObject wp = GetObject(AttachName.RightPistol);
        // The weapon is put back under its saved parent before its local pose is restored, so the
        // saved local values mean the same thing again.
        if (wp != null && wpSavedContParent != null) {
            wp.transform.parent = wpSavedContParent;
            wp.transform.localRotation = wpContRot;
            wp.transform.localPosition = wpContPos;
        }
    }

    // ---- wear rest pose ----
    // Snapshot of the wear bones' local pose, written back on restore.
    public bool WearRestSaved { get { return wearRestSaved; } }

    public void SaveWearRestPose()
    {
        SetWearTransforms();
        // Returning without setting the flag leaves a later call free to capture once the bones
        // exist.
        if (rifleWear == null && swordWear == null) return;   // don't latch until bones exist
        if (rifleWear != null) { restRifleWearRot = rifleWear.localRotation; restRifleWearPos = rifleWear.localPosition; }
        if (swordWear != null) { restSwordWearRot = swordWear.localRotation; restSwordWearPos = swordWear.localPosition; }
        wearRestSaved = true;
    }

    public void RestoreWearRestPose()
    {
        if (!wearRestSaved) return;
        SetWearTransforms();
        if (rifleWear != null) { rifleWear.localRotation = restRifleWearRot; rifleWear.localPosition = restRifleWearPos; }
        if (swordWear != null) { swordWear.localRotation = restSwordWearRot; swordWear.localPosition = restSwordWearPos; }
    }

    // Capture the back weapon's offset relative to the character while it
    // sits at a wear transform, so it can be restored once it reaches back.
    public void CaptureBackWeaponOffset()
    {
        SetWearTransforms();
        GameObject wp = GetObject(AttachName.RightPistol);
        if (wp == null) return;
        Transform par = wp.transform.parent;
        if (par != rifleWear && par != swordWear) return;
        // The weapon's rotation is stored in the actor's frame, and only while it hangs from a
        // wear bone.
        backWpAvatarOffset = Quaternion.Inverse(transform.rotation) * wp.transform.rotation;
        backWpOffsetSaved = true;
    }

    public void ApplyBackWeaponOffset()
    {
        if (!backWpOffsetSaved) return;
        GameObject wp = GetObject(AttachName.RightPistol);
        if (wp == null) return;
        // Turns the stored offset back into a world rotation using the actor's current rotation.
        wp.transform.rotation = transform.rotation * backWpAvatarOffset;
    }
	
    /// <summary>
    /// 连接物组合
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="main">Main.</param>
    /// <param name="sub">Sub.</param>
    /// <param name="path">Path.</param>
    /// <param name="position">Position.</param>
    /// <param name="rotation">Rotation.</param>
    GameObject AttachGO(GameObject go, Texture main, Texture sub, string path, Vector3 position, Quaternion rotation)
    {
        // Instantiates the prefab under the bone at path with the given local pose. If the prefab
        // or bone is missing it returns null, and that attach slot stays empty.
        if (go != null)
        {
            Transform trans = transform.Find(path);
            if (trans != null)
            {
                GameObject go_out = (GameObject)Instantiate(go);
                go_out.transform.parent = trans;
                go_out.transform.localPosition = position;
                go_out.transform.localRotation = rotation;
                go_out.transform.localScale = Vector3.one;

                // The bone's scale is reset as well, so the attached object is not scaled by it.
                trans.localScale = Vector3.one;

                go_out.animation.wrapMode = WrapMode.Loop;

                Component[] components = go_out.GetComponentsInChildren(typeof(Renderer));
                int comp_nLen = components.Length;

                for (int comp_i = 0; comp_i < comp_nLen; ++comp_i)
                {
                    Renderer comp = (Renderer)components[comp_i];
                    // comp.material gives each renderer its own material copy, so the shader and
                    // texture changes below affect only this instance.
                    string sShaderName = comp.material.shader.name;

                    // These two blend shaders are swapped for their "_plr" variants loaded by
                    // name, and the rim color is cleared. If loading fails the original shader
                    // stays.
                    if ( sShaderName == "ToonShading_blendSrcalphaInvsrcalpha" || sShaderName == "SkinnedToonShading_blendSrcalphaInvsrcalpha")
                    {
                        Shader shader = AssetLoader.LoadCustom("FFRShared/Shaders/" + comp.material.shader.name + "_plr.shader", typeof(Shader), true, true) as Shader;
                        if ((shader) != null)
                        {
                            comp.material.shader = shader;
                        }
                        comp.material.SetColor("_RimColor", new Color((float)0.0, (float) 0.0, (float) 0.0, (float) 0.0));
                    }

                    // Materials are matched by name: "main" gets the slot's main texture and "sub"
                    // gets its sub texture. The implicit bool on main and sub skips null or
                    // destroyed textures.
                    if (comp.material.name.Contains("main") && main)
                    {
                        comp.material.SetTexture("_MainTex", (Texture)main);
                        comp.material.SetTexture("_SpecMap", mMainTexture);
                    }
                    else if (comp.material.name.Contains("sub") && sub)
                    {
                        comp.material.SetTexture("_MainTex", (Texture)sub);
                        comp.material.SetTexture("_SpecMap", mSubTexture);
                    }

                    // The spec map is set by name again even when no texture was given, so it does
                    // not depend on main or sub being present.
                    if (comp.material.name.Contains("main"))
                    {
                        comp.material.SetTexture("_SpecMap", mMainTexture);
                    }
                    else if (comp.material.name.Contains("sub"))
                    {
                        comp.material.SetTexture("_SpecMap", mSubTexture);
                    }

                    // A material still without a texture falls back to the main texture.
                    if (comp.material.mainTexture == null) comp.material.SetTexture("_MainTex", (Texture)main);
                }

                SetChildLayer(go_out.transform, gameObject.layer);

                return go_out;
            }
        }
        return null;
    }

    void SetAnimationWrapMode() {
        // Assigns and tests in one step through the implicit bool. Additive blending on layer 100
        // with ClampForever lets Update hold the body pose at any normalized time.
        if (heightAnimAdd = animation["height_Add"]) {
            heightAnimAdd.blendMode = AnimationBlendMode.Additive;
            heightAnimAdd.wrapMode = WrapMode.ClampForever;
            heightAnimAdd.layer = 100;
            heightAnimAdd.weight = 1.0f;
        }
        
        if (shapeAnimAdd = animation["shape_Add"]) {
            shapeAnimAdd.blendMode = AnimationBlendMode.Additive;
            shapeAnimAdd.wrapMode = WrapMode.ClampForever;
            shapeAnimAdd.layer = 100;
            shapeAnimAdd.weight = 1.0f;
        }
        
        if (animation["shape"])
            animation["shape"].wrapMode = WrapMode.ClampForever;
        
        if (animation["height"])
            animation["height"].wrapMode = WrapMode.ClampForever;
    }

	// Pad the AttachObject/Mains/Subs/Objcontain arrays up to the number of
	// attach slots with null tails, so every attach slot index is valid and
	// a missing slot no-ops via the null guards.
	public void EnsureAttachArraySizes() {
		// Existing entries are copied into the larger array. The arrays are only grown, never
		// shrunk.
		if (AttachObject == null || AttachObject.Length < (int)AttachName.Max) {
			GameObject[] newAttach = new GameObject[(int)AttachName.Max];
			if (AttachObject != null) {
				for (int i = 0; i < AttachObject.Length; i++)
					newAttach[i] = AttachObject[i];
			}
			AttachObject = newAttach;
		}
		if (Mains == null || Mains.Length < (int)AttachName.Max) {
			Texture[] newMains = new Texture[(int)AttachName.Max];
			if (Mains != null) {
				for (int i = 0; i < Mains.Length; i++)
					newMains[i] = Mains[i];
			}
			Mains = newMains;
		}
		if (Subs == null || Subs.Length < (int)AttachName.Max) {
			Texture[] newSubs = new Texture[(int)AttachName.Max];
			if (Subs != null) {
				for (int i = 0; i < Subs.Length; i++)
					newSubs[i] = Subs[i];
			}
			Subs = newSubs;
		}
		if (Objcontain == null || Objcontain.Length < (int)AttachName.Max) {
			GameObject[] newObjcontain = new GameObject[(int)AttachName.Max];
			if (Objcontain != null) {
				for (int i = 0; i < Objcontain.Length; i++)
					newObjcontain[i] = Objcontain[i];
			}
			Objcontain = newObjcontain;
		}
	}

    public void Generate() {
        List<GameObject> instantiatedClothes = new List<GameObject>();
        // A shallow copy of the references, so the finally block can put the prefabs back where
        // temporary clones replaced them.
        GameObject[] sourceClothes = clothes != null ? (GameObject[])clothes.Clone() : null;

        try {
			EnsureAttachArraySizes();
            // get skinmeshrenderer from all clothes objects
            int nClothesLength = clothes.Length;

            int skinnedCount=0;
            for (int i=0; i<nClothesLength; i++) {
                if (clothes[i]) {
                    ActorWearSkinTable wearSkinTable = (ActorWearSkinTable)clothes[i].GetComponent(typeof(ActorWearSkinTable));
                    // A part without an ActorWearSkinTable is cloned and given a table listing its
                    // skinned renderers, which are then hidden. The clone is tracked so the
                    // finally block destroys it.
                    if (wearSkinTable == null)
                    {
                        clothes[i] = (GameObject)Instantiate(clothes[i]);
                        instantiatedClothes.Add(clothes[i]);
                        wearSkinTable = (ActorWearSkinTable)clothes[i].AddComponent(typeof(ActorWearSkinTable));
                        Logger.LogWarning("________________________________");
                        Logger.LogWarning("this.clothes[i]: " + clothes[i].name + " ");
                        int sknLength = clothes[i].GetComponentsInChildren(typeof(SkinnedMeshRenderer)).Length;
                        Logger.LogWarning("sknLength: " + sknLength);
                        wearSkinTable.skins = new SkinnedMeshRenderer[clothes[i].GetComponentsInChildren(typeof(SkinnedMeshRenderer)).Length];
                        Logger.LogWarning("Actor skin count: " + wearSkinTable.skins.Length);
                        int skinIndex = 0;
                        foreach (SkinnedMeshRenderer Skin in clothes[i].GetComponentsInChildren(typeof(SkinnedMeshRenderer))) {
                            wearSkinTable.skins[skinIndex] = Skin;
                            Logger.LogWarning("Renderer: " + wearSkinTable.skins[skinIndex].name);
                            Skin.enabled=false; // hide base rendering
                            skinIndex++;
                        }

                        Logger.LogWarning("Actor skin configured: " + clothes[i].name + ", " + clothes[i]);
                        Logger.LogWarning("________________________________");
                    }

                    // This first pass gives an upper bound on combine entries. Parts skipped in
                    // the second pass leave the arrays longer than needed.
                    skinnedCount += wearSkinTable.skins.Length;
                }
            }

            SkinnedMeshRenderer[] work = new SkinnedMeshRenderer[skinnedCount];
            Material[] workMaterial = new Material[skinnedCount];
            CombineInstance[] combineInstance = new CombineInstance[skinnedCount];

            // per-combined-material origin: which clothes slot, original look
            EnsureDyeArrays();
            int[] matSlot = new int[skinnedCount];
            Color[] matBaseColor = new Color[skinnedCount];
            Color[] matBaseEmission = new Color[skinnedCount];
            // -1 marks a material not tied to any clothes slot.
            for (int mi = 0; mi < skinnedCount; mi++) matSlot[mi] = -1;

            // copy all materials from all actor SkinnedMeshRenders
            skinnedCount = 0;
            for (int i=0; i<nClothesLength; i++) {
                if (clothes[i])
                {
                    ActorWearSkinTable wearSkinTable = (ActorWearSkinTable)clothes[i].GetComponent(typeof(ActorWearSkinTable));
                    if (wearSkinTable == null || wearSkinTable.skins == null)
                    {
                        Logger.LogError("Missing ActorWearSkinTable on " + clothes[i].name);
                        continue;
                    }

                    for (int j=0; j<wearSkinTable.skins.Length; j++) {
                        work[skinnedCount] = wearSkinTable.skins[j];

                        SkinnedMeshRenderer workSkin = wearSkinTable.skins[j];
                        if (workSkin == null || workSkin.sharedMaterials == null || workSkin.sharedMaterials.Length == 0 || workSkin.sharedMaterials[0] == null)
                        {
                            Logger.LogError("Invalid SkinnedMeshRenderer material on " + clothes[i].name + " : " + wearSkinTable.skins[j].name);
                            continue;
                        }

                        // Only each renderer's first material is copied, and only submesh 0 is
                        // combined. Each part therefore adds exactly one submesh with one
                        // material, which keeps material index equal to submesh index.
                        workMaterial[skinnedCount] = new Material(wearSkinTable.skins[j].sharedMaterials[0]);
                        if (workMaterial[skinnedCount].shader.name == "SkinnedToonShading_blendSrcalphaInvsrcalpha") {
                            Shader shader = AssetLoader.LoadCustom("FFRShared/Shaders/" + workMaterial[skinnedCount].shader.name + "_plr.shader", typeof(Shader), true, true) as Shader;
                            if ((shader) != null) {
                                workMaterial[skinnedCount].shader = shader;
                            }
                        } else if (workMaterial[skinnedCount].shader.name == "Default") {
							// no usable shader on this part: use the same toon shader as above
							Shader shader = AssetLoader.LoadCustom("FFRShared/Shaders/SkinnedToonShading_blendSrcalphaInvsrcalpha_plr.shader", typeof(Shader), true, true) as Shader;
							if ((shader) != null) {
								workMaterial[skinnedCount].shader = shader;
							}
						}

                        // Skin parts get skinColor at half brightness, the secondary texture at
                        // the part's index, and their emission multiplied by skinColor.
                        if (workMaterial[skinnedCount].name.Contains("sub")) {
                            workMaterial[skinnedCount].color = skinColor*0.5f;
                            workMaterial[skinnedCount].mainTexture = secondaryTextures[i];
                            workMaterial[skinnedCount].SetColor("_Emission", skinColor * workMaterial[skinnedCount].GetColor("_Emission"));
                            if (workMaterial[skinnedCount].HasProperty("_SpecMap")) {
                                workMaterial[skinnedCount].SetTexture("_SpecMap", mSubTexture);
                            }
                        } else {
                            workMaterial[skinnedCount].mainTexture = primaryTextures[i];
                            if (workMaterial[skinnedCount].HasProperty("_SpecMap")) {
                                workMaterial[skinnedCount].SetTexture("_SpecMap", mSubTexture);
                            }
                        }

                        // This runs after the primary-texture branch, so a hair material keeps the
                        // primary texture and then takes the halved hair color.
                        if (workMaterial[skinnedCount].name.Contains("hair")) {
                            workMaterial[skinnedCount].color = hairColor*0.5f;
                            workMaterial[skinnedCount].SetColor("_Emission", hairColor * workMaterial[skinnedCount].GetColor("_Emission"));
                            if (workMaterial[skinnedCount].HasProperty("_SpecMap")) {
                                workMaterial[skinnedCount].SetTexture("_SpecMap", mSubTexture);
                            }
                        }

                        // record origin + original look, then apply dye
                        matSlot[skinnedCount] = i;
                        // The base is captured after the skin and hair tints but before the dye,
                        // so removing a dye returns to the tinted look.
                        matBaseColor[skinnedCount] = workMaterial[skinnedCount].color;
                        matBaseEmission[skinnedCount] = workMaterial[skinnedCount].HasProperty("_Emission")
                            ? workMaterial[skinnedCount].GetColor("_Emission") : Color.black;
                        ApplyClothesDyeToMaterial(workMaterial[skinnedCount], i,
                            matBaseColor[skinnedCount], matBaseEmission[skinnedCount]);

                        // The part's mesh is used untransformed; CombineMeshes below is told not
                        // to apply matrices.
                        combineInstance[skinnedCount].mesh = work[skinnedCount].sharedMesh;
                        combineInstance[skinnedCount].subMeshIndex = 0;

                        skinnedCount++;
                    }
                }
            }

            // how many bones in all actor skinmeshrenderers
            int allBonesLength = 0;
            Transform[][] originalBones = new Transform[skinnedCount][];
            for (int i=0; i<skinnedCount; i++) {
                // A part without bones keeps a null entry and adds nothing to the bone total.
                if (work[i].bones == null)
                {
                    Logger.LogError("Renderer has no bones: " + work[i].name);
                    continue;
                }

                originalBones[i] = work[i].bones;
                allBonesLength += originalBones[i].Length;
            }

            Transform[] allBones = new Transform[allBonesLength];

            // copy all bones and set the according bones for transformIndices
            allBonesLength=0;
            // Each part's bones take the next consecutive range of allBones, in the same order as
            // the combine entries.
            for (int i=0; i<skinnedCount; i++) {
                try {
                    ActorWearIndexTable indexTable = (ActorWearIndexTable)work[i].GetComponent(typeof(ActorWearIndexTable));
                    // A missing index table is created with built-in remap lists that differ
                    // between female and male. Parts whose names end in ":1" get a shorter list.
                    if (indexTable == null) {
                        Logger.LogWarning("ActorWearIndexTable missing!! on " + work[i].name);
                        indexTable = (ActorWearIndexTable)work[i].gameObject.AddComponent(typeof(ActorWearIndexTable));

                        // set transformIndices for female and male
                        List<int> ptableF = null, ptableM = null;
                        if (work[i].name.EndsWith(":1")) {
                            ptableF = new List<int> { 8, 7, 6 };
                            ptableM = new List<int> { 8, 7, 6 };
                        } 
                        else {
                            ptableF = new List<int> { 
                                33, 6, 34, 5, 35, 36, 37, 7, 72, 73, 74, 75, 76,
                                38, 45, 51, 43, 49, 39, 44, 50, 55, 61, 57, 56, 63, 62,
                                77, 84, 90, 82, 88, 78, 83, 89, 94, 100, 96, 95, 102, 101
                            };
                            ptableM = new List<int> {
                                19, 6, 20, 5, 21, 22, 23, 7, 58, 59, 60, 61, 62,
                                24, 31, 37, 29, 35, 25, 30, 36, 41, 47, 43, 42, 49, 48,
                                63, 70, 76, 68, 74, 64, 69, 75, 80, 86, 82, 81, 88, 87
                            };
                        }
                        indexTable.transformIndicesF = new int[ptableF.Count];
                        indexTable.transformIndicesM = new int[ptableM.Count];

                        // copy indices
                        for (int j=0; j<indexTable.transformIndicesF.Length; j++) {
                            indexTable.transformIndicesF[j] = ptableF[j];
                        }
                        for (int j=0; j<indexTable.transformIndicesM.Length; j++) {
                            indexTable.transformIndicesM[j] = ptableM[j];
                        }
                    }

                    // female/male has different indices
                    int[] transformIndices = female ? indexTable.transformIndicesF : indexTable.transformIndicesM;
                    if (transformIndices == null)
                    {
                        Logger.LogError("Bone remap indices NULL on " + work[i].name + " (female=" + female + ")");
                        // The cursor still moves past this part's range so later parts stay
                        // aligned. The skipped range stays null.
                        if (originalBones[i] != null) allBonesLength += originalBones[i].Length;
                        continue;
                    }

                    int nBones = originalBones[i].Length;
                    for (int j=0; j<nBones; j++) {
                        // The table must have an entry for every bone of the part. Otherwise the
                        // exception is caught below and the range skipped.
                        allBones[j+allBonesLength] = actorBones[transformIndices[j]];
                    }

                    allBonesLength += nBones;
                }
                catch (System.Exception e) {
                    Logger.LogError("bone bind err: " + e.Message + "  -  " + e.StackTrace);
                    if (originalBones[i] != null) allBonesLength += originalBones[i].Length;
                }
            }

            // Trims the arrays to the materials actually built, so materials, combine entries and
            // slot maps share one length.
            if (skinnedCount < combineInstance.Length) {
                Array.Resize(ref workMaterial, skinnedCount);
                Array.Resize(ref combineInstance, skinnedCount);
                Array.Resize(ref matSlot, skinnedCount);
                Array.Resize(ref matBaseColor, skinnedCount);
                Array.Resize(ref matBaseEmission, skinnedCount);
            }
            dyeMatSlot = matSlot;
            dyeMatBaseColor = matBaseColor;
            dyeMatBaseEmission = matBaseEmission;
            // A new mesh invalidates earlier reflection state, so it is reset to defaults.
            reflAppliedLevels = -1;
            reflManual = false;
            reflItemSig = 0;
            reflItemHas = false;
            reflItemRetryAt = 0f;

            // generate combined mesh
            Mesh combinedMesh = new Mesh();
            // mergeSubMeshes false keeps one submesh per part. useMatrices false combines vertices
            // in each mesh's own space.
            combinedMesh.CombineMeshes(combineInstance, false, false);

            // set skinned mesh properties
            SkinnedMeshRenderer thisRenderer = (SkinnedMeshRenderer)this.renderer;
            thisRenderer.bones = allBones;
            // The previous combined mesh was created by an earlier Generate, so it is destroyed
            // here before being replaced.
            if (thisRenderer.sharedMesh) DestroyImmediate(thisRenderer.sharedMesh);
            thisRenderer.sharedMesh = combinedMesh;

            // Clothing atlas: pack the clothing textures into one atlas and
            // collapse the clothing submeshes into one material. Falls back to
            // the original materials if anything looks off.
            Material[] atlasMats = null;
            if (EnableClothingAtlas) {
                try {
                    atlasMats = BuildClothingAtlas(combinedMesh, workMaterial);
                } catch (System.Exception ea) {
                    Logger.LogWarning("Clothing atlas failed: " + ea.Message);
                    atlasMats = null;
                }
            }
            thisRenderer.sharedMaterials = atlasMats != null ? atlasMats : workMaterial;
            // With the atlas the per-slot material mapping no longer holds,
            // so drop it.
            if (atlasMats != null) {
                dyeMatSlot = null;
                dyeMatBaseColor = null;
                dyeMatBaseEmission = null;
            }

            // Eye color overlay: duplicate the eye slot's triangles into their
            // own submesh with a dedicated eyeOverlay material that can be
            // recolored at runtime (eyeOverlayColor / ApplyEyeColorLive).
            // Only without the atlas.
            eyeOverlayMaterial = null;
            if (atlasMats == null && eyeOverlayTexture != null && eyeOverlaySlot >= 0
                && primaryTextures != null && eyeOverlaySlot < primaryTextures.Length) {
                try {
                    Texture ovT = primaryTextures[eyeOverlaySlot];
                    int master = -1;
                    // The eye slot's triangles are found through the first material wearing that
                    // slot's primary texture.
                    for (int m = 0; m < workMaterial.Length; m++) {
                        if (workMaterial[m] != null && workMaterial[m].mainTexture == ovT && ovT != null) { master = m; break; }
                    }
                    if (master >= 0 && master < combinedMesh.subMeshCount) {
                        int[] tris = combinedMesh.GetTriangles(master);
                        int newSub = combinedMesh.subMeshCount;
                        combinedMesh.subMeshCount = newSub + 1;
                        combinedMesh.SetTriangles(tris, newSub);
                        // texture-only overlay, same shader as the dye overlays
                        Shader esh = AssetLoader.LoadCustom("FFRShared/Shaders/FaceEyeOverlay_plr.shader", typeof(Shader), true, true) as Shader;
                        if (esh == null) esh = AssetLoader.LoadCustom("FFRShared/Shaders/SkinnedToonShading_blendSrcalphaInvsrcalpha_plr.shader", typeof(Shader), true, true) as Shader;
                        // If neither shader loads, the overlay copies the eye part's own material.
                        Material ov = (esh != null) ? new Material(esh) : new Material(workMaterial[master]);
                        ov.name = "eyeOverlay";
                        ov.mainTexture = eyeOverlayTexture;
                        ov.color = eyeOverlayColor;
                        ov.SetColor("_Color", eyeOverlayColor);
                        if (ov.HasProperty("_OutlineColor")) ov.SetColor("_OutlineColor", new Color(0f, 0f, 0f, 0f));
                        int eyBq = workMaterial[master].renderQueue;
                        // Draws 20 steps after the eye part, with 3000 used when its queue is 1000
                        // or lower. E.g. 2000 gives 2020, and 500 gives 3020.
                        ov.renderQueue = (eyBq > 1000 ? eyBq : 3000) + 20;
                        Material[] mats4 = new Material[workMaterial.Length + 1];
                        for (int mi = 0; mi < workMaterial.Length; mi++) mats4[mi] = workMaterial[mi];
                        // Without an atlas the submesh count equals the material count, so newSub
                        // is the appended last index.
                        mats4[newSub] = ov;
                        thisRenderer.sharedMaterials = mats4;
                        eyeOverlayMaterial = ov;
                    }
                } catch (System.Exception ee) { Logger.LogWarning("eye overlay inject failed: " + ee.Message); }
            }

            // per-visual dye: overlay submeshes for slots dyed with a texture
            InjectClothesDyeOverlays(thisRenderer, combinedMesh, matSlot);

            // Full skin quality for high-quality or own avatars; crowd
            // avatars get a lightweight pass.
            bool highSkin = highQuality
                || this.transform.parent != null && this.transform.parent.GetComponent("cnOwnAvatarStatus") != null
                || DiagForceHighSkin
                || !s_crowdMode;
            thisRenderer.quality = highSkin ? SkinQuality.Bone4 : SkinQuality.Bone1;
            thisRenderer.skinNormals=true;

            // renderer.material gives this renderer its own copy of its first material, and the
            // "_plr" shader is set on that copy.
            if (renderer.material.shader.name == "SkinnedToonShading_blendSrcalphaInvsrcalpha") {
                Shader shader = AssetLoader.LoadCustom("FFRShared/Shaders/" + renderer.material.shader.name + "_plr.shader", typeof(Shader), true, true) as Shader;
                if ((shader) != null) {
                    renderer.material.shader = shader;
                }
            }

            // delete old attach objects
            for (int i=0;i<(int)AttachName.Max;i++) {
                if (Objcontain[i] != null) {
                    DestroyImmediate(Objcontain[i]);
                }
            }

            // attach objects again
            Objcontain[(int)AttachName.Hat] = AttachGO(AttachObject[(int)AttachName.Hat], Mains[(int)AttachName.Hat], Subs[(int)AttachName.Hat], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/Bip01 helmet01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.Glasses] = AttachGO(AttachObject[(int)AttachName.Glasses], Mains[(int)AttachName.Glasses], Subs[(int)AttachName.Glasses], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/Bip01 glass01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.LeftPistol] = AttachGO(AttachObject[(int)AttachName.LeftPistol], Mains[(int)AttachName.LeftPistol], Subs[(int)AttachName.LeftPistol], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand/Bip01 Lweapon01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.RightPistol] = AttachGO(AttachObject[(int)AttachName.RightPistol], Mains[(int)AttachName.RightPistol], Subs[(int)AttachName.RightPistol], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 Rweapon01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.Zipline] = AttachGO(AttachObject[(int)AttachName.Zipline], Mains[(int)AttachName.Zipline], Subs[(int)AttachName.Zipline], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 Rweapon01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.Back] = AttachGO(AttachObject[(int)AttachName.Back], Mains[(int)AttachName.Back], Subs[(int)AttachName.Back], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 back01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.FaceEx1] = AttachGO(AttachObject[(int)AttachName.FaceEx1], Mains[(int)AttachName.FaceEx1], Subs[(int)AttachName.FaceEx1], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/Bip01 glass01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.FaceEx2] = AttachGO(AttachObject[(int)AttachName.FaceEx2], Mains[(int)AttachName.FaceEx2], Subs[(int)AttachName.FaceEx2], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/Bip01 glass01", Vector3.zero, Quaternion.Euler(90, 0, 0));
            Objcontain[(int)AttachName.HatEx] = AttachGO(AttachObject[(int)AttachName.HatEx], Mains[(int)AttachName.HatEx], Subs[(int)AttachName.HatEx], "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/Bip01 helmet01", Vector3.zero, Quaternion.Euler(90, 0, 0));

			// Dye the freshly attached objects; their stored bases belong to
			// the destroyed instances, so reset them first.
			try {
				// Clearing the stored bases makes ApplyAttachDye capture fresh ones from the new
				// instances.
				for (int adi = 0; adi < (int)AttachName.Max; adi++) {
					if (dyeAttachBaseColor != null && adi < dyeAttachBaseColor.Length) dyeAttachBaseColor[adi] = null;
					if (dyeAttachBaseEmission != null && adi < dyeAttachBaseEmission.Length) dyeAttachBaseEmission[adi] = null;
					if (dyeAttachBaseTex != null && adi < dyeAttachBaseTex.Length) dyeAttachBaseTex[adi] = null;
					if (Objcontain[adi] != null) { ApplyAttachDye(Objcontain[adi], adi); }
				}
			} catch (System.Exception edx) { Logger.LogWarning("attach dye pass failed: " + edx.Message); }
			// Runs after every overlay exists, so all of them pick up the current fat factor.
			SyncOverlayFatFactor();
            // Zipline is not the right-hand slot, so this simply deactivates it after each
            // rebuild.
            LinkObjectActive(AttachName.Zipline, false);

            SetAnimationWrapMode();
            return;
        }
        catch (System.Exception e) {
            Logger.LogError("ActorSkinCombiner Generate StackTrace: " + e.StackTrace);
            Logger.LogError("ActorSkinCombiner Generate Message: " + e.Message);
            Logger.LogError("ActorSkinCombiner Generate Source: " + e.Source);
            return;
        }

        finally
        {
            // Cleanup intermediary clones created for safe actor skin processing
            if (sourceClothes != null && clothes != null) {
                for (int i=0; i<clothes.Length && i<sourceClothes.Length; i++) {
                    // Only slots holding a clone made here are restored, so prefabs that already
                    // had tables are left untouched.
                    if (clothes[i] != null && instantiatedClothes.Contains(clothes[i])) clothes[i] = sourceClothes[i];
                }
            }
            for (int i=0; i<instantiatedClothes.Count; i++) {
                if (instantiatedClothes[i] != null) {
                    // Destroy is deferred to the end of the frame, after the combined mesh has
                    // copied the clones' data.
                    Destroy(instantiatedClothes[i]);
                }
            }
            instantiatedClothes.Clear();
        }
    }

    /// <summary>
    /// Pack all clothing textures into one atlas so every clothing triangle
    /// shares a single material; "sub"/"hair" materials and materials without
    /// a 2D texture keep their own submesh. Each clothing triangle's UVs are
    /// remapped into its slot's rectangle of the atlas. Returns null (caller
    /// falls back to the originals) on any failure or an empty atlas region.
    /// </summary>
    static Material[] BuildClothingAtlas(Mesh mesh, Material[] mats) {
		if (mats == null || mesh == null) return null;
		int n = mats.Length;
		// need >=3 slots, and one submesh per material
		if (n < 3 || n != mesh.subMeshCount) return null;

		List<int> clothIdx = new List<int>(), otherIdx = new List<int>();
		for (int i = 0; i < n; i++) {
			Material m = mats[i];
			string nm = (m != null && m.name != null) ? m.name : "";
			bool isOther = nm.Contains("sub") || nm.Contains("hair");
			Texture2D t = (m != null) ? (m.mainTexture as Texture2D) : null;
			// Clothing means a material that is neither skin nor hair and has a 2D main texture.
			// Everything else keeps its own submesh.
			if (!isOther && t != null) clothIdx.Add(i);
			else otherIdx.Add(i);
		}
		// With fewer than two clothing textures, nothing would be saved by an atlas.
		if (clothIdx.Count < 2) return null;

		int[][] clothTris = new int[clothIdx.Count][];
		for (int k = 0; k < clothIdx.Count; k++) clothTris[k] = mesh.GetTriangles(clothIdx[k]);
		int[][] otherTris = new int[otherIdx.Count][];
		for (int k = 0; k < otherIdx.Count; k++) otherTris[k] = mesh.GetTriangles(otherIdx[k]);

		Texture2D[] texs = new Texture2D[clothIdx.Count];
		for (int k = 0; k < clothIdx.Count; k++) texs[k] = mats[clothIdx[k]].mainTexture as Texture2D;
		Texture2D atlas = new Texture2D(64, 64, TextureFormat.ARGB32, true);
		// Padding is 2 pixels and the atlas is capped at 512, so PackTextures may scale sources
		// down. The result holds one normalized rect per source.
		Rect[] rects = atlas.PackTextures(texs, 2, 512);
		if (rects == null || rects.Length != clothIdx.Count) { UnityEngine.Object.Destroy(atlas); return null; }
		for (int k = 0; k < rects.Length; k++) {
			// Samples each rect's centre pixel. E.g. x 0.5 and width 0.25 on a 512-wide atlas give
			// px 320. Transparent black there aborts the atlas.
			int px = (int)((rects[k].x + rects[k].width * 0.5f) * atlas.width);
			int py = (int)((rects[k].y + rects[k].height * 0.5f) * atlas.height);
			Color c = atlas.GetPixel(px, py);
			if (c.a <= 0.01f && c.r + c.g + c.b <= 0.01f) {
				UnityEngine.Object.Destroy(atlas);
				return null;
			}
		}

		Vector2[] uvs = mesh.uv;
		if (uvs == null || uvs.Length == 0) { UnityEngine.Object.Destroy(atlas); return null; }
		// A vertex used by two clothing slots is remapped only once, into the first slot's rect.
		bool[] done = new bool[uvs.Length];
		for (int k = 0; k < clothIdx.Count; k++) {
			Rect r = rects[k];
			foreach (int vi in clothTris[k]) {
				if (vi < 0 || vi >= uvs.Length || done[vi]) continue;
				Vector2 u = uvs[vi];
				// Maps UV into the rect. E.g. (0.5,0.5) with rect x 0.5, y 0, w 0.5, h 0.25
				// becomes (0.75,0.125).
				uvs[vi] = new Vector2(r.x + u.x * r.width, r.y + u.y * r.height);
				done[vi] = true;
			}
		}
		mesh.uv = uvs;

		List<int> clothAll = new List<int>();
		for (int k = 0; k < clothTris.Length; k++) clothAll.AddRange(clothTris[k]);
		// Submesh 0 becomes all clothing triangles. The others follow in their original order,
		// matching outMats.
		mesh.subMeshCount = 1 + otherIdx.Count;
		mesh.SetTriangles(clothAll.ToArray(), 0);
		for (int k = 0; k < otherIdx.Count; k++) mesh.SetTriangles(otherTris[k], 1 + k);

		// A copy of the first clothing material carries the atlas, so its shader and colors apply
		// to all clothing.
		Material clothing = new Material(mats[clothIdx[0]]);
		clothing.mainTexture = atlas;

		Material[] outMats = new Material[1 + otherIdx.Count];
		outMats[0] = clothing;
		for (int k = 0; k < otherIdx.Count; k++) outMats[1 + k] = mats[otherIdx[k]];
		return outMats;
	}
    /// <summary>
    /// 更新函数
    /// </summary>
    void Update()
    {
        // Every frame, the additive height and shape states are pinned to the current values by
        // normalized time.
        if (heightAnimAdd)
        {
            heightAnimAdd.enabled = true;
            heightAnimAdd.normalizedTime = height;
        }

        if (shapeAnimAdd)
        {
            shapeAnimAdd.enabled = true;
            shapeAnimAdd.normalizedTime = shape;
        }

        // A full resample runs only when height or shape changed, and not while SetNewShape is
        // sampling.
        if (oldHeight != height || oldShape != shape)
        {
            if (!bInitShape)
            {
                AnimationState heightState = animation["height"];
                AnimationState shapeState = animation["shape"];

                if (heightState)
                {
                    heightState.enabled = true;
                    heightState.normalizedTime = height;
                    heightState.layer = 100;
                    heightState.weight = 1.0f;
                }

                if (shapeState)
                {
                    shapeState.enabled = true;
                    shapeState.normalizedTime = shape;
                    shapeState.layer = 100;
                    shapeState.weight = 1.0f;
                }

                // Sample applies the pose once. The states are then disabled so they do not keep
                // playing.
                animation.Sample();

                if (heightState)
                    heightState.enabled = false;
                if (shapeState)
                    shapeState.enabled = false;

                oldHeight = height;
                oldShape = shape;
            }
        }
    }

    /// <summary>
    /// 初始化身高体型
    /// </summary>
    public void SetNewShape()
    {
        // Sets up the wrap modes first, so the states sampled below clamp instead of looping.
        SetAnimationWrapMode();
        if (oldHeight != height || oldShape != shape)
        {
            // Stops Update from sampling at the same time.
            bInitShape = true;

            AnimationState heightState = animation["height"];
            AnimationState shapeState = animation["shape"];

            if (heightState)
            {
                heightState.enabled = true;
                heightState.normalizedTime = height;
                heightState.layer = 100;
                heightState.weight = 1.0f;
            }

            if (shapeState)
            {
                shapeState.enabled = true;
                shapeState.normalizedTime = shape;
                shapeState.layer = 100;
                shapeState.weight = 1.0f;
            }

            animation.Sample();

            if (heightState)
                heightState.enabled = false;
            if (shapeState)
                shapeState.enabled = false;

            oldHeight = height;
            oldShape = shape;

            bInitShape = false;
            // overlays must follow the new body shape
            SyncOverlayFatFactor();
        }
    }

    void OnDisable()
    {
        // Destroys the combined mesh made by Generate, so a new Generate is needed after
        // re-enabling.
        SkinnedMeshRenderer thisRenderer = (SkinnedMeshRenderer)this.renderer;
        if (thisRenderer.sharedMesh) DestroyImmediate(thisRenderer.sharedMesh);
    }
	
	// Append an overlay material over the renderer's matching submeshes
	// (those wearing wantTex, or all non-"sub" ones when wantTex is null).
	// Returns 1 when an overlay was added.
	private int InjectAttachOverlayOn(Renderer r, Material ov, string matName, Texture wantTex) {
		if (r == null) return 0;
		// skip projectile/spawn proxies
		if (r.name != null) {
			if (r.name.StartsWith("PS[") || r.name.StartsWith("ES[")) return 0;
		}
		try {
			Material[] cur = r.sharedMaterials;
			if (cur == null || cur.Length == 0) return 0;
			// already overlaid with this name
			foreach (Material mt in cur) {
				if (mt != null && mt.name != null && mt.name.Contains(matName)) return 0;
			}
			Mesh mesh = GetInstanceMesh(r);
			if (mesh == null) return 0;
			// Trims submeshes beyond the material count, so the new overlay's submesh index
			// matches its appended material.
			if (mesh.subMeshCount > cur.Length) mesh.subMeshCount = cur.Length;
			List<int> overlayTris = new List<int>();
			Material first = null;
			int subCount = mesh.subMeshCount;
			for (int s = 0; s < subCount; s++) {
				Material srcMat = s < cur.Length ? cur[s] : null;
				if (srcMat != null) {
					// Existing dye overlays are left out of the union, so this overlay covers only
					// base submeshes.
					if ((srcMat.name != null && srcMat.name.Contains("dyeOverlay")) ||
						(wantTex != null && srcMat.mainTexture != wantTex)) {
						continue;
					}
					if (wantTex == null) {
						string sn = (srcMat.name != null) ? srcMat.name : "";
						if (sn.Contains("sub")) continue;
					}
					if (srcMat.color.a <= 0.02f) continue;
				}
				overlayTris.AddRange(mesh.GetTriangles(s));
				if (first == null && srcMat != null) first = srcMat;
			}
			if (overlayTris.Count == 0) return 0;
			Material basis = first != null ? first : cur[0];
			if (basis != null) {
				int bq = basis.renderQueue;
				// Forty steps after the base, so it draws after dye overlays from the same base,
				// which use twenty. E.g. 2000 gives 2040 against 2020.
				ov.renderQueue = (bq > 1000 ? bq : 2000) + 40;
			}
			Material[] next = new Material[cur.Length + 1];
			for (int i = 0; i < cur.Length; i++) next[i] = cur[i];
			next[cur.Length] = ov;
			mesh.subMeshCount = subCount + 1;
			mesh.SetTriangles(overlayTris.ToArray(), subCount);
			r.sharedMaterials = next;
			return 1;
		} catch (System.Exception ex) {
			Logger.LogWarning("attach reflect overlay failed: " + ex.Message);
			return 0;
		}
	}

	private int DropOverlaysByName(Renderer r, string namePart, List<Material> collect) {
		if (r == null) return 0;
		try {
			Material[] cur = r.sharedMaterials;
			if (cur == null || cur.Length == 0) return 0;
			List<int> keep = new List<int>();
			for (int m = 0; m < cur.Length; m++) {
				if (cur[m] != null && cur[m].name != null && cur[m].name.Contains(namePart)) {
					// Removed materials are collected once, even when several renderers share
					// them.
					if (collect != null && !collect.Contains(cur[m])) collect.Add(cur[m]);
				} else {
					keep.Add(m);
				}
			}
			int pulled = cur.Length - keep.Count;
			// Returns 0 and changes nothing when nothing matches or when every material matches.
			if (pulled == 0 || keep.Count == 0) return 0;
			Mesh mesh = GetInstanceMesh(r);
			if (mesh != null) {
				// When submeshes and materials line up, the kept submeshes' triangles are moved to
				// their new indices. Otherwise the extra tail submeshes are simply cut.
				if (mesh.subMeshCount == cur.Length) {
					int[][] saved = new int[keep.Count][];
					for (int k = 0; k < keep.Count; k++) saved[k] = mesh.GetTriangles(keep[k]);
					mesh.subMeshCount = keep.Count;
					for (int k = 0; k < keep.Count; k++) mesh.SetTriangles(saved[k], k);
				} else if (mesh.subMeshCount > keep.Count) {
					mesh.subMeshCount = keep.Count;
				}
			}
			Material[] next = new Material[keep.Count];
			for (int k = 0; k < keep.Count; k++) next[k] = cur[keep[k]];
			r.sharedMaterials = next;
			return pulled;
		} catch (System.Exception ex) {
			Logger.LogWarning("overlay remove failed: " + ex.Message);
			return 0;
		}
	}
	
	// Apply an attach slot's dye: as an overlay when the slot has a dye
	// texture, otherwise as an inline tint of the renderers' materials.
	// PS[/ES[ proxies are never touched.
	private void ApplyAttachDye(GameObject go, int attachIdx) {
		if (go == null) return;
		EnsureDyeArrays();
		if (attachIdx < 0 || attachIdx >= attachDye.Length) return;
		Component[] rends = go.GetComponentsInChildren(typeof(Renderer), true);
		if (rends == null || rends.Length == 0) return;
		// ORIGINAL bases, captured ONCE: a paint update re-reads these, so
		// a new tint cannot compound with the old one.
		if (dyeAttachBaseColor == null) dyeAttachBaseColor = new Color[(int)AttachName.Max][];
		if (dyeAttachBaseEmission == null) dyeAttachBaseEmission = new Color[(int)AttachName.Max][];
		if (dyeAttachBaseTex == null) dyeAttachBaseTex = new Texture[(int)AttachName.Max][];
		Color[] baseC = attachIdx < dyeAttachBaseColor.Length ? dyeAttachBaseColor[attachIdx] : null;
		Color[] baseE = attachIdx < dyeAttachBaseEmission.Length ? dyeAttachBaseEmission[attachIdx] : null;
		Texture[] baseT = attachIdx < dyeAttachBaseTex.Length ? dyeAttachBaseTex[attachIdx] : null;
		// Bases are recaptured only when missing or when the renderer count changed, so a repaint
		// reads the original look.
		if (baseC == null || baseC.Length != rends.Length || baseE == null || baseE.Length != rends.Length
			|| baseT == null || baseT.Length != rends.Length) {
			baseC = new Color[rends.Length];
			baseE = new Color[rends.Length];
			baseT = new Texture[rends.Length];
			for (int i = 0; i < rends.Length; i++) {
				Renderer r = (Renderer)rends[i];
				bool has = (r != null) && (r.material != null);
				// Renderers without a material record white, black and no texture as their base.
				baseC[i] = has ? r.material.color : Color.white;
				baseE[i] = (has && r.material.HasProperty("_Emission")) ? r.material.GetColor("_Emission") : Color.black;
				baseT[i] = has ? r.material.mainTexture : null;
			}
			if (attachIdx < dyeAttachBaseColor.Length) dyeAttachBaseColor[attachIdx] = baseC;
			if (attachIdx < dyeAttachBaseEmission.Length) dyeAttachBaseEmission[attachIdx] = baseE;
			if (attachIdx < dyeAttachBaseTex.Length) dyeAttachBaseTex[attachIdx] = baseT;
		}
		int packed = attachDye[attachIdx];
		Texture dyeTex = attachDyeTex != null && attachIdx < attachDyeTex.Length ? attachDyeTex[attachIdx] : null;
		Color col = DyeColorFromPacked(packed);
		Color emCol = DyeShadeFactor(col);
		float ddi = DyeIntensityFromPacked(packed);
		if (AttachUsesDyeOverlay(attachIdx)) {
			// overlay form: revert any inline tint first, then set the overlay
			for (int i = 0; i < rends.Length; i++) {
				Renderer p = (Renderer)rends[i];
				if (p == null || p.material == null) continue;
				if (p.name != null && (p.name.StartsWith("PS[") || p.name.StartsWith("ES["))) continue;
				// Restores the captured base first, so switching from an inline tint to an overlay
				// leaves no tint underneath.
				if (baseT[i] != null) p.material.SetTexture("_MainTex", baseT[i]);
				p.material.color = baseC[i];
				if (p.material.HasProperty("_Emission")) p.material.SetColor("_Emission", baseE[i]);
				Texture wantTex = Mains != null && attachIdx < Mains.Length ? Mains[attachIdx] : null;
				// The overlay covers only submeshes wearing the slot's main texture, or all
				// non-skin submeshes when no main texture is set.
				SetAttachOverlay(p, dyeTex, packed, wantTex);
			}
			return;
		}
		// inline form: drop any stale overlay first
		for (int i = 0; i < rends.Length; i++) {
			Renderer p = (Renderer)rends[i];
			if (p != null) RemoveAttachOverlay(p);
		}
		for (int i = 0; i < rends.Length; i++) {
			Renderer p = (Renderer)rends[i];
			if (p == null || p.material == null) continue;
			if (p.name != null && (p.name.StartsWith("PS[") || p.name.StartsWith("ES["))) continue;
			Material m = p.material;
			string mnm = (m.name != null) ? m.name : "";
			// Skin ("sub") materials are never tinted.
			if (mnm.Contains("sub")) continue;
			if (packed == 0) {
				if (baseT[i] != null) m.SetTexture("_MainTex", baseT[i]);
				m.color = baseC[i];
				if (m.HasProperty("_Emission")) m.SetColor("_Emission", baseE[i]);
				continue;
			}
			if (dyeTex != null) m.SetTexture("_MainTex", dyeTex);
			// Same formula as clothes. E.g. base (1,1,1), color (0.2,0.4,0.6) and intensity 2 give
			// (0.4,0.8,1.2).
			m.color = new Color(baseC[i].r * col.r * ddi, baseC[i].g * col.g * ddi, baseC[i].b * col.b * ddi, baseC[i].a);
			if (m.HasProperty("_Emission")) {
				m.SetColor("_Emission", new Color(baseE[i].r * emCol.r * ddi, baseE[i].g * emCol.g * ddi, baseE[i].b * emCol.b * ddi, baseE[i].a));
			}
		}
	}
}
