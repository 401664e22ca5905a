/*
 * A Unity component that, once attached to an anchor, builds twelve small green sphere cores,
 * twelve larger translucent halo spheres, a point light on its own object and point lights on
 * every third core, then circles them around the anchor each frame with a pulsing size and
 * brightness. EnsureLights is the one build path. Initialize and the Awake, OnEnable and Start
 * callbacks all call it, but it does nothing until an anchor is set or while any core is visibly
 * rendering. Update destroys the object once the anchor is gone, retries a build at most once a
 * second while no core is visible, and then animates. OnDestroy removes the orbs and both
 * materials.
 */
using UnityEngine;

public sealed class LichHoodFireflies : MonoBehaviour
{
    /// <summary>
    /// Set only by Initialize. While it is null, EnsureLights builds nothing and the next Update
    /// destroys this object.
    /// </summary>
    private Transform anchor;
    /// <summary>
    /// cores, halos and glowLights are parallel arrays of twelve. Slot i of each belongs to the
    /// same orbiting point, and glowLights holds lights only in slots 0, 3, 6 and 9.
    /// </summary>
    private GameObject[] cores;
    private GameObject[] halos;
    private Light[] glowLights;
    /// <summary>
    /// Point light added to this object itself, not to an orb.
    /// </summary>
    private Light anchorGlow;
    /// <summary>
    /// Shared by every core (coreMaterial) and every halo (haloMaterial) respectively; both are
    /// destroyed in OnDestroy.
    /// </summary>
    private Material coreMaterial;
    private Material haloMaterial;
    /// <summary>
    /// Stops EnsureLights from starting a second build while one is in progress.
    /// </summary>
    private bool building;
    /// <summary>
    /// Earliest Time.time at which Update may retry a build.
    /// </summary>
    private float nextRepairTime;

    /// <summary>
    /// Parents this object to the anchor with an identity local transform, so every orb position
    /// set in AnimateLights is relative to the anchor. It then builds at once.
    /// </summary>
    public void Initialize(Transform value)
    {
        anchor = value;
        transform.parent = value;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        EnsureLights();
    }

    /// <summary>
    /// Awake, OnEnable and Start each try a build. Before Initialize has run, anchor is null and
    /// these calls return immediately.
    /// </summary>
    private void Awake()
    {
        EnsureLights();
    }

    private void OnEnable()
    {
        EnsureLights();
    }

    private void Start()
    {
        EnsureLights();
    }

    /// <summary>
    /// Any exception during building is swallowed, so a failed pass keeps whatever orbs it created.
    /// The retry delay is set whether or not the build succeeded.
    /// </summary>
    private void EnsureLights()
    {
        // A rebuild happens only when no core is rendering; one visible core is enough to skip it.
        if (building || anchor == null || HasVisibleCore())
        {
            return;
        }

        building = true;
        try
        {
            BuildMaterials();
            BuildLights();
        }
        catch
        {
        }
        building = false;
        // For example, a build at time 10.0 means Update retries no sooner than 11.0.
        nextRepairTime = Time.time + 1f;
    }

    /// <summary>
    /// Returns true when at least one core exists and its renderer is enabled. A null array, or
    /// cores that are all missing, give false; under Unity's equality a destroyed core compares
    /// equal to null.
    /// </summary>
    private bool HasVisibleCore()
    {
        if (cores == null)
        {
            return false;
        }

        for (int index = 0; index < cores.Length; index += 1)
        {
            GameObject core = cores[index];
            if (core != null && core.renderer != null && core.renderer.enabled)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tries the four names in order and stops at the first shader found. A name that throws counts
    /// as not found, and the result is null if none of the names resolve.
    /// </summary>
    private Shader FindShader(string first, string second, string third, string fourth)
    {
        string[] names = { first, second, third, fourth };
        Shader shader = null;
        for (int index = 0; index < names.Length && shader == null; index += 1)
        {
            try
            {
                shader = Shader.Find(names[index]);
            }
            catch
            {
            }
        }

        return shader;
    }

    /// <summary>
    /// Each material is created only when it is still null, so a repair pass reuses the existing
    /// ones. If a material cannot be made it stays null, and CreateOrb then tints the sphere's
    /// default material instead.
    /// </summary>
    private void BuildMaterials()
    {
        var coreColor = new Color(0.02f, 1f, 0.1f, 1f);
        var haloColor = new Color(0f, 1f, 0.08f, 0.58f);

        if (coreMaterial == null)
        {
            Shader shader = FindShader("Unlit/Color", "Self-Illumin/Diffuse", "VertexLit", "Diffuse");
            if (shader != null)
            {
                try
                {
                    coreMaterial = new Material(shader);
                    ApplyColor(coreMaterial, coreColor);
                    // Its render queue is one above the halo's, so cores draw after and over their
                    // halos.
                    coreMaterial.renderQueue = 3998;
                }
                catch
                {
                    coreMaterial = null;
                }
            }
        }

        if (haloMaterial == null)
        {
            Shader shader = FindShader("Particles/Additive", "Unlit/Transparent Colored", "Transparent/Diffuse", "Self-Illumin/Diffuse");
            if (shader != null)
            {
                try
                {
                    haloMaterial = new Material(shader);
                    ApplyColor(haloMaterial, haloColor);
                    haloMaterial.renderQueue = 3997;
                }
                catch
                {
                    haloMaterial = null;
                }
            }
        }
    }

    /// <summary>
    /// Sets the main color, then also sets _Color, _Emission and _EmisColor on any shader that
    /// declares them, so the same green shows whichever fallback shader was found. The two try
    /// blocks are separate so a failure in the first does not skip the property writes.
    /// </summary>
    private void ApplyColor(Material material, Color color)
    {
        if (material == null)
        {
            return;
        }

        try
        {
            material.color = color;
        }
        catch
        {
        }

        try
        {
            if (material.HasProperty("_Color"))
            {
                material.SetColor("_Color", color);
            }
            if (material.HasProperty("_Emission"))
            {
                material.SetColor("_Emission", color);
            }
            if (material.HasProperty("_EmisColor"))
            {
                material.SetColor("_EmisColor", color);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Arrays are reallocated only when they are missing or not of length twelve; otherwise
    /// existing entries are kept and only null slots are filled. That way a repair pass recreates
    /// just the orbs that were destroyed.
    /// </summary>
    private void BuildLights()
    {
        if (cores == null || cores.Length != 12)
        {
            cores = new GameObject[12];
        }
        if (halos == null || halos.Length != 12)
        {
            halos = new GameObject[12];
        }
        if (glowLights == null || glowLights.Length != 12)
        {
            glowLights = new Light[12];
        }

        // Added once. Later passes keep the existing light.
        if (anchorGlow == null)
        {
            try
            {
                anchorGlow = gameObject.AddComponent(typeof(Light)) as Light;
                if (anchorGlow != null)
                {
                    anchorGlow.type = LightType.Point;
                    anchorGlow.color = new Color(0.01f, 1f, 0.08f, 1f);
                    anchorGlow.range = 1.8f;
                    anchorGlow.intensity = 1.1f;
                    anchorGlow.enabled = true;
                }
            }
            catch
            {
                anchorGlow = null;
            }
        }

        for (int index = 0; index < 12; index += 1)
        {
            if (cores[index] == null)
            {
                try
                {
                    cores[index] = CreateOrb("LichFireflyCore" + index.ToString(), 0.095f, coreMaterial, new Color(0.02f, 1f, 0.1f, 1f));
                }
                catch
                {
                    cores[index] = null;
                }
            }

            if (halos[index] == null)
            {
                try
                {
                    halos[index] = CreateOrb("LichFireflyHalo" + index.ToString(), 0.205f, haloMaterial, new Color(0f, 1f, 0.08f, 0.58f));
                }
                catch
                {
                    halos[index] = null;
                }
            }

            // Indices 0, 3, 6 and 9 get lights, four in all. Each light is a component on its
            // core, so it goes away when that core is destroyed, and the emptied slot is refilled
            // on the next repair.
            if (index % 3 == 0 && glowLights[index] == null && cores[index] != null)
            {
                try
                {
                    var glow = cores[index].AddComponent(typeof(Light)) as Light;
                    if (glow != null)
                    {
                        glow.type = LightType.Point;
                        glow.color = new Color(0.02f, 1f, 0.1f, 1f);
                        glow.range = 1.35f;
                        glow.intensity = 1.65f;
                        glow.enabled = true;
                        glowLights[index] = glow;
                    }
                }
                catch
                {
                    glowLights[index] = null;
                }
            }
        }
    }

    /// <summary>
    /// Creates a sphere primitive as a child at the local origin. Unity's sphere primitive has
    /// diameter 1, so size becomes the diameter, for example 0.095 for a core. The orb also gets
    /// this object's layer.
    /// </summary>
    private GameObject CreateOrb(string objectName, float size, Material orbMaterial, Color fallbackColor)
    {
        GameObject orb = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        orb.name = objectName;
        orb.transform.parent = transform;
        orb.transform.localPosition = Vector3.zero;
        orb.transform.localRotation = Quaternion.identity;
        orb.transform.localScale = Vector3.one * size;
        try
        {
            orb.layer = gameObject.layer;
        }
        catch
        {
        }

        Collider orbCollider = orb.GetComponent(typeof(Collider)) as Collider;
        if (orbCollider != null)
        {
            // The collider is removed so the orbs take part in no physics or raycasts. Unity
            // defers Destroy until the end of the frame.
            Destroy(orbCollider);
        }

        Renderer orbRenderer = orb.renderer;
        if (orbRenderer != null)
        {
            orbRenderer.enabled = true;
            try
            {
                if (orbMaterial != null)
                {
                    orbRenderer.material = orbMaterial;
                }
                // Reading Renderer.material yields a per-renderer instance. When orbMaterial is
                // null this recolors the primitive's default material with fallbackColor.
                if (orbRenderer.material != null)
                {
                    ApplyColor(orbRenderer.material, fallbackColor);
                }
            }
            catch
            {
            }
        }

        return orb;
    }

    /// <summary>
    /// The anchor check comes first, so the object removes itself as soon as the anchor is
    /// destroyed, before any repair or animation.
    /// </summary>
    private void Update()
    {
        if (anchor == null)
        {
            Destroy(gameObject);
            return;
        }
        if (!HasVisibleCore() && Time.time >= nextRepairTime)
        {
            EnsureLights();
        }
        AnimateLights();
    }

    private void AnimateLights()
    {
        if (cores == null && halos == null) return;

        float time = Time.time;
        if (anchorGlow != null)
        {
            // Intensity swings between 0.95 and 1.65 (sine at -1 and +1), with a period of about
            // 3.43 s.
            anchorGlow.intensity = 0.95f + (Mathf.Sin(time * 1.83f) + 1f) * 0.35f;
        }

        for (int index = 0; index < 12; index += 1)
        {
            GameObject core = cores == null ? null : cores[index];
            GameObject halo = halos == null ? null : halos[index];
            if (core == null && halo == null) continue;

            // Each index moves 0.035 rad/s faster than the previous one and starts 0.5235988 rad
            // (30°) further along, so the twelve points begin evenly around a full circle.
            float phase = time * (0.72f + 0.035f * (float)index) + (float)index * 0.5235988f;
            // The x radius is 0.3, 0.318 or 0.336 by index % 3, and the z radius is 0.255 to 0.297
            // by index % 4. The height bobs ±0.245 around 0.08 at 1.47 times the orbit rate.
            float x = Mathf.Sin(phase) * (0.3f + 0.018f * (float)(index % 3));
            float y = 0.08f + Mathf.Sin(phase * 1.47f) * 0.245f;
            float z = Mathf.Cos(phase) * (0.255f + 0.014f * (float)(index % 4));
            var position = new Vector3(x, y, z);
            // Runs from 0 to 1. Worked example: index 0 at time 0 gives phase 0, position (0,
            // 0.08, 0.255) and pulse 0.5, so core scale 0.1015, halo scale 0.2125 and light
            // intensity 1.675.
            float pulse = (Mathf.Sin(phase * 2.31f) + 1f) * 0.5f;

            if (core != null)
            {
                core.transform.localPosition = position;
                core.transform.localScale = Vector3.one * (0.078f + pulse * 0.047f);
            }
            if (halo != null)
            {
                halo.transform.localPosition = position;
                halo.transform.localScale = Vector3.one * (0.165f + pulse * 0.095f);
            }
            if (glowLights != null && glowLights[index] != null)
            {
                glowLights[index].intensity = 1.25f + pulse * 0.85f;
            }
        }
    }

    /// <summary>
    /// Orbs are removed first, then both shared materials, which are owned here.
    /// </summary>
    private void OnDestroy()
    {
        CleanupLights();

        if (coreMaterial != null)
        {
            Destroy(coreMaterial);
            coreMaterial = null;
        }
        if (haloMaterial != null)
        {
            Destroy(haloMaterial);
            haloMaterial = null;
        }
    }

    /// <summary>
    /// Destroys every core and halo; core lights go with their cores. The light references are only
    /// cleared here, and anchorGlow stays a component of this object.
    /// </summary>
    private void CleanupLights()
    {
        if (cores != null)
        {
            for (int index = 0; index < cores.Length; index += 1)
            {
                if (cores[index] != null)
                {
                    Destroy(cores[index]);
                }
                cores[index] = null;
            }
            cores = null;
        }

        if (halos != null)
        {
            for (int index = 0; index < halos.Length; index += 1)
            {
                if (halos[index] != null)
                {
                    Destroy(halos[index]);
                }
                halos[index] = null;
            }
            halos = null;
        }

        glowLights = null;
        anchorGlow = null;
    }
}
