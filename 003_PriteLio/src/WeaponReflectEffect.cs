/*
 * Adds a glowing reflection overlay to weapon renderers, and through a skin combiner to clothing
 * slots, by building three grayscale textures from a source texture and appending an extra
 * material that uses the reflection shader. AutoApply drives this from an enchant level, using a
 * parameter table and a marker child on the weapon root. Apply and Remove act on demand on the
 * player's weapon containers, and Apply marks its results as manual. Each overlay material made
 * for a weapon is registered in a static sweep list, and SweepTick rewrites its _ReflColor and
 * _ReflCfg so it breathes and pulses. Generated textures are cached by source instance and the
 * three texture parameters, and the shader is kept in a static field once it loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class WeaponReflectEffect
{
    /// <summary>
    /// GetShader loads this path through AssetLoader. kShaderName below must match the shader's own
    /// name, because StripMaterial and the clothes removal find overlays by comparing shader names
    /// against it.
    /// </summary>
    public const string kShaderPath = "FFREffect/Shaders/FFRWeaponReflectAdd.shader";
    public const string kShaderName = "FFRWeaponReflectAdd";

    /// <summary>
    /// FindMarker and StripWeapon match this by prefix, so level markers such as "reflEff7" and the
    /// manual marker "reflEffM" all count as the marker.
    /// </summary>
    private const string kMarkerName = "reflEff";    // child marker on weapon root
    public const float kDefStrength = 1.0f;
    public const float kDefGlowPow = 2.0f;
    public const float kDefMaskPow = 2.0f;
    public const float kDefEnv = 0.6f;    // ambient tint blend
    public const float kDefFres = 0.4f;
    public const float kDefLayer2 = 0.5f;    // layered detection texture brightness (_MainTex2)
    public const float kDefSpeed = 0.8f;    // speed (_ReflCfg.b)

    /// <summary>Тестовая панель: одеяния пока не эффектятся (true — включить обратно).</summary>
    public const bool kClothesEnabled = false;

    /// <summary>
    /// Параметры эффекта по уровню заточки (0..10); null — без эффекта.
    /// Порядок: {strength, glowPow, maskPow, env, fres, layer2, speed}.
    /// </summary>
    private static readonly float[][] kLevelParams = new float[][]
    {
        null,                                                       // 0 clean
        null,                                                       // 1
        null,                                                       // 2
        null,                                                       // 3
        new float[] { 1.00f, 4.0f, 4.0f, 0.65f, 1.00f, 1.0f, 0.8f }, // 4
        new float[] { 1.00f, 3.0f, 4.0f, 0.65f, 0.90f, 1.0f, 0.8f }, // 5
        new float[] { 1.00f, 3.0f, 4.0f, 0.65f, 0.90f, 1.0f, 0.8f }, // 6
        new float[] { 1.00f, 3.0f, 4.0f, 0.65f, 0.80f, 1.0f, 0.8f }, // 7
        new float[] { 1.00f, 3.0f, 4.0f, 0.65f, 0.80f, 1.0f, 0.8f }, // 8
        new float[] { 1.00f, 3.0f, 4.0f, 0.65f, 0.70f, 1.0f, 0.8f }, // 9
        new float[] { 1.00f, 3.0f, 5.0f, 0.65f, 0.70f, 1.0f, 0.8f }, // 10
    };

    /// <summary>
    /// Параметры для одеяния по уровню (0..10); null — без эффекта.
    /// Порядок тот же: {strength, glowPow, maskPow, env, fres, layer2, speed}.
    /// </summary>
    private static readonly float[][] kClothesLevelParams = new float[][]
    {
        null,  // 0 clean
        null,  // 1
        null,  // 2
        null,  // 3
        new float[] { 1.00f, 0.15f, 0.35f, 1.00f, 0.99f, 1.0f, 0.8f },  // 4
        new float[] { 1.00f, 0.50f, 0.30f, 1.00f, 0.99f, 1.0f, 0.8f },  // 5
        new float[] { 1.00f, 0.25f, 0.25f, 1.00f, 0.98f, 1.0f, 0.8f },  // 6
        new float[] { 1.00f, 0.30f, 0.20f, 1.00f, 0.98f, 1.0f, 0.8f },  // 7
        new float[] { 1.00f, 0.35f, 0.20f, 1.00f, 0.97f, 1.0f, 0.8f },  // 8
        new float[] { 1.00f, 0.40f, 0.15f, 1.00f, 0.97f, 1.0f, 0.8f },  // 9
        new float[] { 1.00f, 0.50f, 0.10f, 1.00f, 0.96f, 1.0f, 0.8f },  // 10
    };

    /// <summary>Кэш модиф. текстур: srcInstanceId + 3 configurable param -> Texture2D[3].</summary>
    private static readonly Hashtable s_texCache = new Hashtable();

    /// <summary>
    /// Apply and Remove search these bone paths under the avatar model. The first child of each
    /// container found is taken as the weapon root, and missing or empty containers are skipped.
    /// </summary>
    private static readonly string[] kContainerPaths = new string[]
    {
        "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 Rweapon01",
        "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 riflewear01",
        "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 swordwear01",
    };

    /// <summary>Слоты одеяния, на которые накладывается оверлей.</summary>
    private static readonly int[] kClothesSlots = new int[] { 2, 1, 0 };

    /// <summary>
    /// Stays null until a load succeeds, so GetShader retries the load on every call while it is
    /// null.
    /// </summary>
    private static Shader s_shader;
    /// <summary>
    /// Limits the missing-shader error to a single log line, however many times GetShader fails.
    /// </summary>
    private static bool s_shaderErrorLogged;

    // --- relic idle/sweep sparkle ---
    // Runs on the CPU: every registered overlay material breathes gently all the time, and
    // at a random per-material interval a short sweep pulse brightens its _ReflColor RGB,
    // raises its alpha and moves the _ReflCfg alpha from 0 to 1.
    /// <summary>Sweep pulse duration (RGB boost 1.0 -> 1.5 -> 1.0).</summary>
    private const float kSweepLen = 1.2f;

    /// <summary>Peak RGB multiplier on _ReflColor during a sweep.</summary>
    private const float kSweepBrighten = 1.5f;

    /// <summary>Pulse shape exponent — "pow sharpens" per the bezier example.</summary>
    private const float kSweepPulsePow = 1.6f;

    /// <summary>Idle breathing period in seconds.</summary>
    private const float kIdlePeriod = 2.6f;

    /// <summary>Idle RGB amplitude (±) so the idle relic is a touch bigger/brighter.</summary>
    private const float kIdleAmp = 0.22f;

    /// <summary>Idle alpha amplitude (±) on glow intensity.</summary>
    private const float kIdleAlphaAmp = 0.12f;

    /// <summary>
    /// One animated overlay material. The base colors are kept so each frame's pulse is computed
    /// from them, not compounded onto the previous frame's values.
    /// </summary>
    private class SweepEntry
    {
        public Transform weapon;
        public Material mat;
        public Color tint;   // base _ReflColor tint (pulse off)
        public Color cfg;    // base _ReflCfg (pulse off)
        /// <summary>
        /// Sweep cycle length in seconds, from 5 to 10, picked at registration. For example,
        /// Random.value 0.3 gives a 6.5-second cycle.
        /// </summary>
        public float period;
        /// <summary>
        /// Offset of 0 to 10 seconds added to Time.time, so materials registered together do not
        /// breathe or sweep in step.
        /// </summary>
        public float phase;
    }

    /// <summary>
    /// Shared by all weapons. Entries carry their weapon transform so StripWeapon can drop all of
    /// one weapon's materials together.
    /// </summary>
    private static readonly List<SweepEntry> s_sweeps = new List<SweepEntry>();
    /// <summary>
    /// Frame number of the last SweepTick run, used to skip repeat calls within one frame.
    /// </summary>
    private static int s_sweepFrame = -1;

    private static void RegisterSweep(Transform weapon, Material mat, Color tint, Color cfg)
    {
        SweepEntry e = new SweepEntry();
        e.weapon = weapon;
        e.mat = mat;
        e.tint = tint;
        e.cfg = cfg;
        e.period = 5f + UnityEngine.Random.value * 5f;
        e.phase = UnityEngine.Random.value * 10f;
        s_sweeps.Add(e);
    }

    private static void UnregisterSweeps(Transform weapon)
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be checked.
        for (int i = s_sweeps.Count - 1; i >= 0; i--)
        {
            if (s_sweeps[i].weapon == weapon)
            {
                s_sweeps.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Pulses registered bead materials: idle = always-on sine breathing on RGB (~±22%) and
    /// glow intensity (~±12%); sweep = every ~5-10s a ~1.2s wave of brighter RGB and a moving
    /// glow-center phase. Runs once per rendered frame regardless of how many relics show.
    /// </summary>
    private static void SweepTick()
    {
        // SweepTick is called from AutoApply, which may run for several weapons in one frame. This
        // check lets only the first call in a frame update the materials.
        if (Time.frameCount == s_sweepFrame)
        {
            return;
        }
        s_sweepFrame = Time.frameCount;
        for (int i = s_sweeps.Count - 1; i >= 0; i--)
        {
            SweepEntry e = s_sweeps[i];
            // Unity's overloaded == reports destroyed objects as null, so entries whose weapon or
            // material was destroyed are pruned here.
            if (e.weapon == null || e.mat == null)
            {
                s_sweeps.RemoveAt(i);
                continue;
            }
            // A sine with a 2.6-second period. At its peak rgbMul is 1.22 and the alpha factor
            // 1.12; at its trough they are 0.78 and 0.88.
            float idle = Mathf.Sin((Time.time + e.phase) * (2f * Mathf.PI / kIdlePeriod));
            Color tint = e.tint;
            float rgbMul = 1f + kIdleAmp * idle;
            tint.r *= rgbMul;  tint.g *= rgbMul;  tint.b *= rgbMul;
            tint.a = Mathf.Clamp01(e.tint.a * (1f + kIdleAlphaAmp * idle));
            Color cfg = e.cfg;
            // Position within this entry's cycle. With period 7 and phase 3, at Time.time 11 t is
            // 0, so a sweep starts; a sweep covers the first 1.2 seconds of each cycle.
            float t = (Time.time + e.phase) % e.period;
            if (t < kSweepLen)
            {
                float q = t / kSweepLen;
                // Pulse shape that rises from 0 to 1 and back. At q 0.5 the sine is 1, so p is 1,
                // RGB gets a further 1.5 factor and alpha becomes 1. At q 0.25, p is about 0.57.
                float p = Mathf.Pow(Mathf.Sin(q * Mathf.PI), kSweepPulsePow);
                float rgbMul2 = 1f + 0.5f * p;
                tint.r *= rgbMul2;  tint.g *= rgbMul2;  tint.b *= rgbMul2;
                // Raise alpha toward 1 at the peak of the pulse.
                tint.a = Mathf.Clamp01(tint.a + (1f - tint.a) * p);
                // Moves from 0 to 1 across the sweep and is 0.5 at q 0.5. Outside a sweep, cfg
                // keeps the base alpha of 0 set by ComputeTintCfg.
                cfg.a = q * q * (3f - 2f * q);       // smoothstep(0,1,q)
            }
            // Both colors are written every frame, even outside a sweep, because the idle
            // breathing changes them continuously.
            e.mat.SetColor("_ReflColor", tint);
            e.mat.SetColor("_ReflCfg", cfg);
        }
    }

    // =========================================================================
    // Relic tie-in — auto-apply by enchant level
    // =========================================================================

    /// <summary>
    /// Ties the effect to the enchant level: call with the level and the weapon mesh root.
    /// Levels whose table row is null get no effect. A reflEff marker child with the level
    /// number = applied at that level, reflEffM = manual, no marker = untouched. A level
    /// change removes and re-applies; manual changes are left alone.
    /// </summary>
    public static void AutoApply(Transform weapon, int enchantLevel)
    {
        // Runs before the null check, so registered materials keep animating even when this call
        // has no weapon.
        SweepTick();
        if (weapon == null)
        {
            return;
        }
        // Levels past the table use the last row.
        int level = enchantLevel >= kLevelParams.Length ? kLevelParams.Length - 1 : enchantLevel;
        // For example, enchant 12 clamps to row 10. Levels 0 to 3 and negative levels give null,
        // which means no effect.
        float[] prm = level >= 0 && level < kLevelParams.Length ? kLevelParams[level] : null;
        Transform marker = FindMarker(weapon);
        // A manual marker from Apply takes precedence: the enchant level is ignored until Remove
        // deletes that marker.
        if (marker != null && marker.name == kMarkerName + "M")
        {
            return;
        }
        // Dropping to an effect-free level strips an earlier overlay. A weapon with no marker is
        // left untouched.
        if (prm == null)
        {
            if (marker != null)
            {
                StripWeapon(weapon);
            }
            return;
        }
        string markerName = kMarkerName + level;
        if (marker != null)
        {
            // The same level is already applied, so nothing is rebuilt. For example, level 7 with
            // marker "reflEff7" returns here on every call.
            if (marker.name == markerName)
            {
                return;
            }
            // The level changed, for example from "reflEff5" to level 6, so the old materials,
            // sweeps and marker are removed before re-applying.
            StripWeapon(weapon);
        }
        ApplyToWeapon(weapon, prm, markerName);
    }

    // =========================================================================
    // Public API
    // =========================================================================

    /// <summary>
    /// Applies the reflection overlay on the weapon in each of the player's weapon containers.
    /// Strips any existing overlay first, then re-applies at the given settings.
    /// </summary>
    public static string Apply(float strength, float glowPow, float maskPow, float env, float fres, float layer2, float speed)
    {
        Transform player = UserContainer.GetPlayer();
        if (player == null)
        {
            return "reflect: player not found";
        }
        cnAvatarStatus avStatus = (cnAvatarStatus)player.GetComponent(typeof(cnAvatarStatus));
        if (avStatus == null || avStatus.Model == null)
        {
            return "reflect: avatar model not found";
        }
        // Same order as the level table rows, so ApplyToWeapon and ComputeTintCfg index it the
        // same way.
        float[] prm = new float[] { strength, glowPow, maskPow, env, fres, layer2, speed };
        int appliedWeapons = 0;
        for (int c = 0; c < kContainerPaths.Length; c++)
        {
            Transform container = avStatus.Model.Find(kContainerPaths[c]);
            if (container == null || container.childCount == 0)
            {
                continue;
            }
            Transform weapon = container.GetChild(0);
            // Stripping first stops repeated Apply calls from stacking a second overlay material
            // on each renderer.
            StripWeapon(weapon);
            // The "reflEffM" marker makes AutoApply skip this weapon afterwards.
            appliedWeapons += ApplyToWeapon(weapon, prm, "reflEffM");
        }
        int appliedClothes = 0;
        // Returns a failure message when no renderer got an overlay. Otherwise the message echoes
        // the settings and the number of overlaid renderers.
        if (appliedWeapons == 0 && appliedClothes == 0)
        {
            return "reflect: no weapon model found";
        }
        return "reflect ON  str=" + strength.ToString("0.00")
            + " glow=" + glowPow.ToString("0.0")
            + " mask=" + maskPow.ToString("0.0")
            + " env=" + env.ToString("0.0")
            + " fres=" + fres.ToString("0.0")
            + " l2=" + layer2.ToString("0.0")
            + " spd=" + speed.ToString("0.0")
            + "  weapon:" + appliedWeapons;
    }

    /// <summary>Накладывает эффект на слоты одеяния (ручной режим).</summary>
    private static int ApplyToClothes(cnAvatarStatus avStatus, float[] p)
    {
        try
        {
            ActorSkinCombiner skin = avStatus.actorSkin;
            if (skin == null)
            {
                return 0;
            }
            // Existing reflection overlays are removed by shader name first, so re-applying
            // replaces them instead of adding more.
            skin.RemoveInjectedOverlaysByShader(kShaderName);
            int n = 0;
            // Visits the slots in the order 2, 1, 0; n sums the per-slot results of
            // InjectClothesSlot.
            for (int c = 0; c < kClothesSlots.Length; c++)
            {
                n += InjectClothesSlot(skin, kClothesSlots[c], p);
            }
            // These flags mark the clothes as set by hand, in the same way as the manual weapon
            // marker; Remove resets them.
            skin.reflManual = true;
            skin.reflAppliedLevels = -1;
            return n;
        }
        catch (Exception e)
        {
            // Any failure inside the skin combiner is logged and reported as zero slots applied.
            Logger.LogError("WeaponReflectEffect clothes apply failed: " + e.Message);
            return 0;
        }
    }

    /// <summary>Автоприменение для одеяния: пока отключено.</summary>
    public static void AutoApplyClothes(cnAvatarStatus avStatus)
    {
    }

    /// <summary>
    /// Один слот одеяния: строим модиф. текстуры от источника, добавляем оверлей-материал.
    /// </summary>
    private static int InjectClothesSlot(ActorSkinCombiner skin, int clothesSlot, float[] p)
    {
        Shader shader = GetShader();
        if (shader == null)
        {
            return 0;
        }
        Material srcMat = skin.GetClothesSlotMaterial(clothesSlot);
        if (srcMat == null)
        {
            return 0;
        }
        // Same clamping as ApplyToWeapon, so both paths share cache keys for the same settings.
        float glowPow = Mathf.Max(p[1], 0.1f);
        float maskPow = Mathf.Max(p[2], 0.1f);
        float layer2 = Mathf.Clamp01(p[5]);
        // A main texture that is not a Texture2D gives null here. BuildTexturesFromSource then
        // returns null, and the slot is skipped.
        Texture2D srcTex = srcMat.mainTexture as Texture2D;
        Texture2D[] texs = BuildTexturesFromSource(srcTex, glowPow, maskPow, layer2);
        if (texs == null)
        {
            return 0;
        }
        Color tint, cfg;
        ComputeTintCfg(p, out tint, out cfg);
        Material overlayMat = new Material(shader);
        overlayMat.SetTexture("_MainTex", texs[0]);
        overlayMat.SetTexture("_MainTex2", texs[1]);
        overlayMat.SetTexture("_MaskTex", texs[2]);
        overlayMat.SetColor("_ReflColor", tint);
        overlayMat.SetColor("_ReflCfg", cfg);
        // Очередь рендера оверлея — сразу после исходного материала.
        int baseQ = srcMat.renderQueue;
        // For example, a source queue of 2450 gives 2490, and a queue of 1000 or less falls back
        // to 2000 and gives 2040.
        overlayMat.renderQueue = (baseQ > 1000 ? baseQ : 2000) + 40;
        return skin.InjectClothesOverlay(clothesSlot, overlayMat);
    }

    /// <summary>
    /// Removes weapon overlays from every container and reflection overlays from the clothes.
    /// Returns a status with the combined count of removed materials.
    /// </summary>
    public static string Remove()
    {
        Transform player = UserContainer.GetPlayer();
        if (player == null)
        {
            return "reflect: player not found";
        }
        cnAvatarStatus avStatus = (cnAvatarStatus)player.GetComponent(typeof(cnAvatarStatus));
        if (avStatus == null || avStatus.Model == null)
        {
            return "reflect: avatar model not found";
        }
        int removed = 0;
        for (int c = 0; c < kContainerPaths.Length; c++)
        {
            Transform container = avStatus.Model.Find(kContainerPaths[c]);
            if (container == null || container.childCount == 0)
            {
                continue;
            }
            // StripWeapon also deletes the marker, including a manual "reflEffM", so AutoApply can
            // manage the weapon again.
            removed += StripWeapon(container.GetChild(0));
        }
        // The clothes removal is wrapped separately, so a skin failure still lets the weapon count
        // be reported.
        try
        {
            if (avStatus.actorSkin != null)
            {
                removed += avStatus.actorSkin.RemoveInjectedOverlaysByShader(kShaderName);
                avStatus.actorSkin.reflManual = false;
                avStatus.actorSkin.reflAppliedLevels = -1;
            }
        }
        catch (Exception e)
        {
            Logger.LogError("WeaponReflectEffect clothes strip failed: " + e.Message);
        }
        if (removed <= 0)
        {
            return "reflect: nothing to remove";
        }
        return "reflect OFF  removed " + removed + " material(s)";
    }

    /// <summary>
    /// Тинт: белый, смешанный по env с амбиентом, нормализованным к максимальному каналу;
    /// A = strength. _ReflCfg = (1 - fres, fres, speed, 0).
    /// </summary>
    public static void ComputeTintCfg(float[] p, out Color tint, out Color cfg)
    {
        // Strength, env and fres are clamped to 0..1, and speed is held at 0.05 or more so it
        // never reaches zero.
        float hdr = Mathf.Clamp01(p[0]);
        float lum = Mathf.Clamp01(p[3]);
        float corona = Mathf.Clamp01(p[4]);
        float speed = Mathf.Max(p[6], 0.05f);
        Color tintCol = new Color(1f, 1f, 1f, 1f);
        Color amb = RenderSettings.ambientLight;
        // For example, ambient (0.2, 0.4, 0.1) has a maximum of 0.4 and normalizes to (0.5, 1,
        // 0.25). With env 0.65 the tint becomes (0.675, 1, 0.5125).
        float ambMax = Mathf.Max(amb.r, Mathf.Max(amb.g, amb.b));
        // A near-black ambient is skipped to avoid dividing by a tiny maximum, and the tint then
        // stays white.
        if (ambMax > 0.01f)
        {
            // Амбиент нормализуется к максимальному каналу.
            Color amb01 = new Color(amb.r / ambMax, amb.g / ambMax, amb.b / ambMax, 1f);
            tintCol = Color.Lerp(tintCol, amb01, lum);
        }
        tint = new Color(tintCol.r, tintCol.g, tintCol.b, hdr);
        // For example, fres 0.9 and speed 0.8 give (0.1, 0.9, 0.8, 0). SweepTick later drives the
        // alpha during a sweep.
        cfg = new Color(1f - corona, corona, speed, 0f);
    }

    /// <summary>
    /// Adds one overlay material per renderer under the weapon, each with textures built from that
    /// renderer's first material, and registers each for the sweep animation. Returns how many
    /// renderers got an overlay.
    /// </summary>
    private static int ApplyToWeapon(Transform weapon, float[] p, string markerName)
    {
        Shader shader = GetShader();
        if (shader == null)
        {
            return 0;
        }
        float glowPow = Mathf.Max(p[1], 0.1f);
        float maskPow = Mathf.Max(p[2], 0.1f);
        float layer2 = Mathf.Clamp01(p[5]);
        Color tint, cfg;
        ComputeTintCfg(p, out tint, out cfg);
        int applied = 0;
        // GetComponentsInChildren includes renderers on the weapon root itself.
        foreach (Renderer wpRenderer in weapon.GetComponentsInChildren(typeof(Renderer)))
        {
            Texture2D[] texs = BuildWeaponTextures(wpRenderer, glowPow, maskPow, layer2);
            if (texs == null)
            {
                continue;
            }
            Material overlayMat = new Material(shader);
            overlayMat.SetTexture("_MainTex", texs[0]);
            overlayMat.SetTexture("_MainTex2", texs[1]);
            overlayMat.SetTexture("_MaskTex", texs[2]);
            overlayMat.SetColor("_ReflColor", tint);
            overlayMat.SetColor("_ReflCfg", cfg);
            AppendMaterial(wpRenderer, overlayMat);
            RegisterSweep(weapon, overlayMat, tint, cfg);
            applied++;
        }
        // The marker is created even when no renderer got an overlay, so AutoApply treats this
        // level as applied and does not retry it.
        GameObject marker = new GameObject(markerName);
        marker.transform.parent = weapon;
        return applied;
    }

    /// <summary>
    /// Returns null if the asset cannot be loaded, and the callers then skip applying.
    /// </summary>
    public static Shader GetShader()
    {
        if (s_shader != null)
        {
            return s_shader;
        }
        s_shader = AssetLoader.LoadCustom(kShaderPath, typeof(Shader), true, true) as Shader;
        if (s_shader == null && !s_shaderErrorLogged)
        {
            s_shaderErrorLogged = true;
            Logger.LogError("reflect: shader NOT FOUND (" + kShaderPath + ")");
        }
        return s_shader;
    }

    /// <summary>
    /// Returns the first direct child whose name starts with the marker prefix. Deeper descendants
    /// are not searched.
    /// </summary>
    private static Transform FindMarker(Transform weapon)
    {
        for (int i = 0; i < weapon.childCount; i++)
        {
            Transform child = weapon.GetChild(i);
            if (child.name.StartsWith(kMarkerName))
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Undoes ApplyToWeapon: unregisters sweeps, removes overlay materials from every renderer
    /// under the weapon and deletes marker children. Returns the number of materials removed.
    /// </summary>
    private static int StripWeapon(Transform weapon)
    {
        // Unregistering before the materials are removed stops SweepTick from writing to materials
        // that are no longer on a renderer.
        UnregisterSweeps(weapon);
        int removed = 0;
        foreach (Renderer wpRenderer in weapon.GetComponentsInChildren(typeof(Renderer)))
        {
            removed += StripMaterial(wpRenderer);
        }
        // Walks backwards so detaching a child does not shift the indices still to be visited.
        for (int i = weapon.childCount - 1; i >= 0; i--)
        {
            Transform child = weapon.GetChild(i);
            if (child.name.StartsWith(kMarkerName))
            {
                // Destroy takes effect only later in the frame, so the marker is detached first.
                // Otherwise a FindMarker call later in the same frame could still find the old
                // marker ahead of a new one.
                child.parent = null;
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        return removed;
    }

    private static Texture2D[] BuildWeaponTextures(Renderer wpRenderer, float glowPow, float maskPow, float layer2)
    {
        // Only the first material's main texture is used as the source for all three generated
        // textures.
        if (wpRenderer.materials.Length == 0 || wpRenderer.materials[0] == null)
        {
            return null;
        }
        return BuildTexturesFromSource(wpRenderer.materials[0].mainTexture as Texture2D, glowPow, maskPow, layer2);
    }

    /// <summary>
    /// Строит тройку текстур (глоу, слой _MainTex2, маска) из источника по трём
    /// настраиваемым параметрам: glowPow — контраст глоу, maskPow — резкость
    /// маски, layer2 (0..1) — яркость слоя _MainTex2.
    /// Яркость нормализуется по 5%/95% перцентилям гистограммы.
    /// Кэшируется по instanceID + 3 параметрам.
    /// </summary>
    public static Texture2D[] BuildTexturesFromSource(Texture2D srcTex, float glowPow, float maskPow, float layer2)
    {
        // The short overload always reads and writes the cache.
        return BuildTexturesFromSource(srcTex, glowPow, maskPow, layer2, true);
    }

    /// <summary>useCache=false — без записи и чтения кэша.</summary>
    public static Texture2D[] BuildTexturesFromSource(Texture2D srcTex, float glowPow, float maskPow, float layer2, bool useCache)
    {
        try
        {
            if (srcTex == null)
            {
                return null;
            }
            // For example, instance ID 1234 with glowPow 3, maskPow 4 and layer2 1 gives
            // "1234_3_4_1". "0.##" drops trailing zeros and rounds to two decimals, so values
            // closer than that share one entry.
            string key = srcTex.GetInstanceID().ToString() + "_" + glowPow.ToString("0.##")
                + "_" + maskPow.ToString("0.##") + "_" + layer2.ToString("0.##");
            if (useCache)
            {
                // Cached arrays are returned as they are, so the same texture objects are shared
                // by every material built with that key.
                object cached = s_texCache[key];
                if (cached != null)
                {
                    return (Texture2D[])cached;
                }
            }
            // GetPixels needs a readable texture, so the source goes through MakeAbsoluteReadable.
            // A null result means no textures are built.
            Texture2D src = TextureHandler.MakeAbsoluteReadable(srcTex);
            if (src == null)
            {
                return null;
            }
            Color[] sp = src.GetPixels();
            Color[] ow = new Color[sp.Length];
            Color[] m2 = new Color[sp.Length];
            float[] det = new float[sp.Length];
            // Гистограмма яркости (256 бинов) по максимальному каналу пикселя.
            int[] hist = new int[256];
            for (int i = 0; i < sp.Length; i++)
            {
                // Brightness is the largest of R, G and B, so a pure red texel counts as fully
                // bright.
                float dv = Mathf.Max(sp[i].r, Mathf.Max(sp[i].g, sp[i].b));
                det[i] = dv;
                // Maps the value to a bin; 0.5 goes to bin 127, and values outside 0..1 are
                // clamped into the end bins.
                int hb = (int)(dv * 255f);
                if (hb < 0) { hb = 0; } else if (hb > 255) { hb = 255; }
                hist[hb]++;
            }
            int nPix = sp.Length;
            // For 1000 pixels a99 is 50 and a1 is 950. The loop below finds the bins where the
            // running count crosses those ranks.
            int a99 = nPix / 20;          // 5% перцентиль
            int a1 = nPix - nPix / 20;    // 95% перцентиль
            float dLo = 0f;
            float dHi = 1f;
            int acc = 0;
            for (int b = 0; b < 256; b++)
            {
                int next = acc + hist[b];
                // dLo and dHi keep their starting values of 0 and 1 if no bin crosses the rank.
                if (acc <= a99 && next > a99) { dLo = b / 255f; }
                if (acc <= a1 && next > a1) { dHi = b / 255f; }
                acc = next;
            }
            float span = dHi - dLo;
            // A nearly flat texture, with a range under 0.05, is normalized against 0 instead. For
            // example, dLo 0.5 and dHi 0.52 become dLo 0 and span 0.52.
            if (span < 0.05f)
            {
                dLo = 0f;
                span = Mathf.Max(dHi, 0.05f);
            }
            float[] bright = new float[sp.Length];
            float sum = 0f;
            for (int i = 0; i < sp.Length; i++)
            {
                // For example, with dLo 0.2 and span 0.6, a texel of 0.5 maps to 0.5 and a texel
                // of 0.9 clamps to 1.
                float d = (det[i] - dLo) / span;       // нормализация в 0..1
                if (d < 0f) { d = 0f; } else if (d > 1f) { d = 1f; }
                det[i] = d;
                // A glowPow above 1 darkens midtones relative to highlights; 0.5 with glowPow 3
                // becomes 0.125.
                bright[i] = Mathf.Pow(d, glowPow);
                sum += bright[i];
            }
            sum /= sp.Length;
            // Scales the glow so its mean is about 0.45; a mean of 0.15 gives mul 3. The 0.02
            // floor and the 0.2..4 clamp bound the gain for very dark or very bright textures.
            float mul = 0.45f / Mathf.Max(sum, 0.02f);
            if (mul > 4f) { mul = 4f; } else if (mul < 0.2f) { mul = 0.2f; }
            for (int i = 0; i < sp.Length; i++)
            {
                float bb = bright[i] * mul;
                if (bb > 1f) { bb = 1f; }
                // The mask stays between 0.25 and 1. With maskPow 4, a normalized 0.5 gives 0.25 +
                // 0.75 * 0.0625, about 0.297.
                float mk = 0.25f + 0.75f * Mathf.Pow(det[i], maskPow);
                // sp is reused as the output buffer for the glow texture, since its source values
                // are no longer read after this point.
                sp[i] = new Color(bb, bb, bb, bb);
                float l2 = bb * layer2;
                // The _MainTex2 layer is the glow scaled by layer2 and fully opaque; layer2 0.5
                // halves it.
                ow[i] = new Color(l2, l2, l2, 1f);
                m2[i] = new Color(mk, mk, mk, mk);
            }
            // Three new textures the size of the source: the glow with alpha, the layer in RGB
            // only, and the mask.
            Texture2D overlayTex = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);
            overlayTex.SetPixels(sp);
            overlayTex.Apply();
            overlayTex.wrapMode = TextureWrapMode.Repeat;
            Texture2D overlayTex2 = new Texture2D(src.width, src.height, TextureFormat.RGB24, false);
            overlayTex2.SetPixels(ow);
            overlayTex2.Apply();
            overlayTex2.wrapMode = TextureWrapMode.Repeat;
            Texture2D maskTex = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);
            maskTex.SetPixels(m2);
            maskTex.Apply();
            // The readable texture is destroyed once its pixels have been copied into the new
            // arrays.
            UnityEngine.Object.Destroy(src);
            Texture2D[] texs = new Texture2D[] { overlayTex, overlayTex2, maskTex };
            if (useCache)
            {
                // Only this key's array is stored. With useCache false, the cache is neither read
                // nor written.
                s_texCache[key] = texs;
            }
            return texs;
        }
        catch (Exception e)
        {
            // Any exception during the build is logged and the caller gets null, which it treats
            // as nothing to overlay.
            Logger.LogError("WeaponReflectEffect texture build failed: " + e.Message);
            return null;
        }
    }

    private static void AppendMaterial(Renderer wpRenderer, Material extraMat)
    {
        // Unity's materials getter returns the renderer's instanced array. The overlay goes after
        // the existing entries and the whole array is assigned back; with more materials than
        // submeshes, Unity draws the last submesh again with each extra material.
        Material[] mats = wpRenderer.materials;
        Material[] newMats = new Material[mats.Length + 1];
        for (int i = 0; i < mats.Length; i++)
        {
            newMats[i] = mats[i];
        }
        newMats[newMats.Length - 1] = extraMat;
        wpRenderer.materials = newMats;
    }

    /// <summary>
    /// Keeps every slot whose material is null or uses another shader, and returns how many
    /// reflection-shader materials were removed. Returns 0 without touching the renderer when none
    /// are found.
    /// </summary>
    private static int StripMaterial(Renderer wpRenderer)
    {
        Material[] mats = wpRenderer.materials;
        int keep = 0;
        for (int i = 0; i < mats.Length; i++)
        {
            // Materials are matched by shader name, so any material using the reflection shader is
            // removed, not only those that ApplyToWeapon added.
            if (mats[i] == null || mats[i].shader == null || mats[i].shader.name != kShaderName)
            {
                keep++;
            }
        }
        if (keep == mats.Length)
        {
            return 0;
        }
        Material[] newMats = new Material[keep];
        int j = 0;
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i] == null || mats[i].shader == null || mats[i].shader.name != kShaderName)
            {
                newMats[j++] = mats[i];
            }
        }
        wpRenderer.materials = newMats;
        return mats.Length - keep;
    }
}
