/*
 * Adds an enchant glow to a weapon model by appending a glow material, built from a shader and
 * four textures loaded through AssetLoader, to renderer material lists. ApplyNewEffect then
 * attaches an FFRParticleSystem configured from a resource file, and an empty child named encEff
 * is parented under the weapon. That child is the shared marker: ApplyEffects and ApplyEffect both
 * return at once when it exists, so repeated calls do not stack materials or particles.
 * ApplyEffect changes only the first renderer it finds, while ApplyEffects changes every one.
 * SetupParticles and SetAxisVelocity set up a ParticleEmitter prefab aimed along the mesh's
 * longest axis.
 */
using UnityEngine;

public class WeaponEnchantEffect
{
    /// <summary>
    /// Sets velocity along one axis only, at 38 times the mesh's world size on that axis, negated
    /// for DominantAxis.Y; for example size.x = 0.5 with axis X gives (19, 0, 0).
    /// </summary>
    private static void SetAxisVelocity(ParticleEmitter glowEmitter, MeshSizeUtils.DominantAxis localAxis, Vector3 mshSize) {
        float ptcScale = 38f;
        switch (localAxis)
        {
            case MeshSizeUtils.DominantAxis.X:
                glowEmitter.localVelocity = new Vector3(
                    ptcScale * mshSize.x, 
                    0f,
                    0f);
                break;

            case MeshSizeUtils.DominantAxis.Y:
                glowEmitter.localVelocity = new Vector3(
                    0f,
                    -(ptcScale * mshSize.y),
                    0f);
                break;

            case MeshSizeUtils.DominantAxis.Z:
                glowEmitter.localVelocity = new Vector3(
                    0f, 
                    0f, 
                    ptcScale * mshSize.z);
                break;
        }
    }

    private static void RepopulateAndApplyMaterial(Renderer wpRenderer, Material enchantGlowMat) {
        // Renderer.materials hands back a new array, so editing it in place does nothing; a
        // one-longer array is built and assigned back, so two materials become three with the glow
        // at index 2.
        Material[] wpMats = new Material[wpRenderer.materials.Length + 1];
        for (int i = 0; i < wpRenderer.materials.Length; i++)
        {
            wpMats[i] = wpRenderer.materials[i];
        }

        // Add your new glow mat in the extra slot
        wpMats[wpMats.Length - 1] = enchantGlowMat;

        wpRenderer.materials = wpMats;        
    }

    private static void SetupParticles(GameObject curWpModel, Renderer wpRenderer ) {
            // Create the wpGlowPtc to make the little glow orbs
            GameObject wpGlowPtc = GameObject.Instantiate(AssetLoader.LoadCustom("FFRShared/Particles/WeaponEnchantPtc_01.prefab", typeof(GameObject), true) as GameObject) as GameObject;
            ParticleEmitter wpGlowEmitter = wpGlowPtc.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
            ParticleRenderer wpGlowRenderer = wpGlowPtc.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
            MeshFilter wpMeshFilter = ((wpRenderer).GetComponent(typeof(MeshFilter)) as MeshFilter);

            wpGlowRenderer.material = AssetLoader.LoadCustom("FFRShared/Materials/wpGlowParticlesMat_01.mat", typeof(Material), true) as Material;
            wpGlowRenderer.material.SetTexture("_MainTex", AssetLoader.LoadCustom("FFRShared/Textures/Effect/w_ptc_eff_01.dds", typeof(Texture), true) as Texture);

            Transform wpParent = wpRenderer.transform.parent;
            // The parent's world rotation is cleared while the child is attached and the mesh is
            // measured, then restored at the end, which carries the particle object round with it.
            Quaternion savedRot = wpParent.rotation;
            wpParent.rotation = Quaternion.identity;
            wpGlowPtc.transform.parent = wpParent;
            wpGlowPtc.transform.localPosition = Vector3.zero;
            wpGlowPtc.transform.localRotation = Quaternion.identity;

            // Fix direction based on largest part.
            MeshSizeUtils.DominantAxis localAxis = MeshSizeUtils.GetLongestLocalAxis(wpRenderer.transform.gameObject);
            Vector3 objMshSize = MeshSizeUtils.GetAbsoluteWorldSize(wpMeshFilter.gameObject);
            SetAxisVelocity(wpGlowEmitter, localAxis, objMshSize);

            Transform animGripTag = curWpModel.transform.Find("Gtag01");
            // With a Gtag01 child and an X-long mesh, the emitter takes the tag's local rotation
            // and sits at parent-space (0, 0.1, −size.z / 4), e.g. −0.2 for size.z 0.8, and its
            // velocity moves to Z.
            if (animGripTag != null && localAxis == MeshSizeUtils.DominantAxis.X)
            {
                wpGlowPtc.transform.localRotation = animGripTag.localRotation;
                wpGlowPtc.transform.position = wpParent.TransformPoint(new Vector3(0f, 0.1f, -(objMshSize.z * 0.25f)));
                SetAxisVelocity(wpGlowEmitter, MeshSizeUtils.DominantAxis.Z, objMshSize);
            }

            wpParent.rotation = savedRot;
    }

    /// <summary>
    /// Applies the glow material to every child renderer, while ApplyNewEffect and the "encEff"
    /// marker run only once, with the first renderer.
    /// </summary>
    public static void ApplyEffects(Transform WeaponTransform)
    {
        if (WeaponTransform == null)
        {
            return;
        }
        GameObject curWpModel = WeaponTransform.gameObject;

        // Find checks direct children by name, and the marker is parented directly under the
        // model, so an already enchanted model is left alone.
        if (curWpModel.transform.Find("encEff"))
        {
            return;
        }

        // Each renderer gets its own Material instance; if a load fails partway through, the
        // method returns and renderers already handled keep their glow.
        Component[] wpRends = curWpModel.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer wpRenderer in wpRends)
        {
            Shader enchantGlowShader = AssetLoader.LoadCustom("FFREffect/Shaders/WeaponEnchantGlow.shader", typeof(Shader), true) as Shader;
            if(enchantGlowShader == null) {
                Debug.LogError("enchantGlowShader == null");
                return;
            }
            Material enchantGlowMat = new Material(AssetLoader.LoadCustom("FFREffect/Materials/wpGlowMat_01.mat", typeof(Material), true) as Material);
            if (enchantGlowMat == null)
            {
                Logger.LogError("enchantGlowMat == null");
                return;
            }

            enchantGlowMat.shader = enchantGlowShader;
            enchantGlowMat.SetTexture("_MainTex", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_01.dds", typeof(Texture), true) as Texture); //Metal
            enchantGlowMat.SetTexture("_BumpMap", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_02.dds", typeof(Texture), true) as Texture); //Normal
            enchantGlowMat.SetTexture("_ShaderMap", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_03.dds", typeof(Texture), true) as Texture); //core
            enchantGlowMat.SetTexture("_SpecMap", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_01.dds", typeof(Texture), true) as Texture); //metal

            // Setup materials.
            RepopulateAndApplyMaterial(wpRenderer, enchantGlowMat);

            // The marker is created after ApplyNewEffect, so if that call throws no marker is left
            // and a later call repeats the whole setup.
            if (curWpModel.transform.Find("encEff") == null)
            {
                // Define where the particle system goes
                ApplyNewEffect(curWpModel);

                GameObject wpEncPtc = new GameObject("encEff");
                wpEncPtc.transform.parent = curWpModel.transform;
            }


            Logger.Log("EFFECT APPLIED TO: " + curWpModel.name);
        }
        return;
    }

    public static void ApplyEffect(Transform WeaponTransform)
    {
        if (WeaponTransform == null)
        {
            return;
        }
        GameObject curWpModel = WeaponTransform.gameObject;

        if (curWpModel.transform.Find("encEff"))
        {
            return;
        }

        // Only the first Renderer found on the model or its children is changed, the same one
        // ApplyNewEffect picks for its meshFilter.
        Renderer wpRenderer = curWpModel.GetComponentInChildren(typeof(Renderer)) as Renderer;

        if (wpRenderer == null) {
            return;
        }

        Shader enchantGlowShader = AssetLoader.LoadCustom("FFREffect/Shaders/WeaponEnchantGlow.shader", typeof(Shader), true) as Shader;
        if(enchantGlowShader == null) {
            Debug.LogError("enchantGlowShader == null");
            return;
        }
        Material enchantGlowMat = new Material(AssetLoader.LoadCustom("FFREffect/Materials/wpGlowMat_01.mat", typeof(Material), true) as Material);
        if (enchantGlowMat == null)
        {
            Logger.LogError("enchantGlowMat == null");
            return;
        }

        enchantGlowMat.shader = enchantGlowShader;
        enchantGlowMat.SetTexture("_MainTex", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_01.dds", typeof(Texture), true) as Texture); //Metal
        enchantGlowMat.SetTexture("_BumpMap", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_02.dds", typeof(Texture), true) as Texture); //Normal
        enchantGlowMat.SetTexture("_ShaderMap", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_03.dds", typeof(Texture), true) as Texture); //core
        enchantGlowMat.SetTexture("_SpecMap", AssetLoader.LoadCustom("FFREffect/Textures/Effect/w_eff_01.dds", typeof(Texture), true) as Texture); //metal

        // Setup materials.
        RepopulateAndApplyMaterial(wpRenderer, enchantGlowMat);

        // Define where the particle system goes
        ApplyNewEffect(curWpModel);

        GameObject wpEncPtc = new GameObject("encEff");
        wpEncPtc.transform.parent = curWpModel.transform;

            Logger.Log("EFFECT APPLIED TO: " + curWpModel.name);
    }
    /// <summary>
    /// Adds and configures the model's FFRParticleSystem; the model or one of its children must
    /// have a Renderer, whose MeshFilter becomes the system's meshFilter.
    /// </summary>
    public static void ApplyNewEffect(GameObject WeaponModel) {
        Logger.Log(WeaponModel.name + " ApplyNewEffect!!");
        // Add the FFRParticleSystem component
        FFRParticleSystem ffrPtcSystem = CnComponentManager.AddCnComponent<FFRParticleSystem>(WeaponModel);

        // Settings are loaded first so the assignments below override or rescale the loaded
        // values.
        FFRParticleReader.ApplySettingsFromResource("FFREffect/ParticleData/encPtc01.txt", ffrPtcSystem);
        //Renderers are weird lol.
        Renderer wpRenderer = WeaponModel.GetComponentInChildren(typeof(Renderer)) as Renderer;
        ffrPtcSystem.meshFilter = (wpRenderer.gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter);

        // Set defaults in case I forget to set it in the config file.
        ffrPtcSystem.alwaysFaceCamera = true;

        // Handle constant forces
        Logger.LogWarning(" ffrPtcSystem.constantForce BEF: " + ffrPtcSystem.constantForce);
        // Each loaded force component is multiplied by 100, so (0, 0.02, 0) becomes (0, 2, 0).
        ffrPtcSystem.constantForce = new Vector3(ffrPtcSystem.constantForce.x*100, ffrPtcSystem.constantForce.y*100, ffrPtcSystem.constantForce.z*100);
        Logger.LogWarning(" ffrPtcSystem.constantForce AFT: " + ffrPtcSystem.constantForce);


        // Report a missing particle system
        if (ffrPtcSystem == null)
        {
            Logger.LogError("FFRParticleSystem not found in the gameobject...");
            return;
        }
    }
}
