public static partial class CustomEffects {
    public const string kGameAsset = "FFRShared/effects.txt";
    /// <summary>
    /// Also the root key that LoadFromText reads the def array from, and one of the names looked up
    /// in the bundle.
    /// </summary>
    public const string kEditorFile = "effects";
    /// <summary>
    /// Generated materials, one per blend mode, each built on first use and then reused as the base
    /// that layers copy.
    /// </summary>
    private static UnityEngine.Material s_selfMatAdd;
    private static UnityEngine.Material s_selfMatAlpha;
    /// <summary>
    /// Inactive parent of every layer template, created lazily by BuildLayerTemplate.
    /// </summary>
    private static UnityEngine.GameObject s_templateRoot;
    /// <summary>
    /// Triggers the lazy load first. Because the HTTP fallback fills the defs later, Has can return
    /// false at first and true once the download has been parsed.
    /// </summary>
    public static bool Has(int index) {
        EnsureLoaded();
        return s_defs.ContainsKey(index);
    }
    /// <summary>
    /// A plain lookup that starts no loading; returns null for an unknown id.
    /// </summary>
    public static CustomEffects.EffectDef GetDef(int id) {
        CustomEffects.EffectDef def;
        if (!s_defs.TryGetValue(id, out def)) {
            return null;
        }
        return def;
    }
    /// <summary>
    /// Returns a new ascending list, so callers can change it without touching the dictionary;
    /// SerializeAll relies on this order.
    /// </summary>
    public static System.Collections.Generic.List<int> GetIds() {
        System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>(s_defs.Keys);
        ids.Sort();
        return ids;
    }
    public static int Count {
        get {
            return s_defs.Count;
        }
    }
    /// <summary>
    /// A null def is ignored. A replacement gets the stored rev plus one, whatever rev it carried:
    /// stored rev 3 gives the new def rev 4. A def with a new id keeps its own rev.
    /// </summary>
    public static void SetDef(CustomEffects.EffectDef def) {
        if (def == null) {
            return;
        }
        CustomEffects.EffectDef previous;
        if (s_defs.TryGetValue(def.id, out previous) && previous != null) {
            def.rev = previous.rev + 1;
        }
        s_defs[def.id] = def;
        // Drops the templates of this id so that no stale clone source stays cached.
        InvalidateTemplates(def.id);
    }
    /// <summary>
    /// Removing an unknown id changes nothing in the dictionary, but still clears any templates
    /// under that id.
    /// </summary>
    public static void RemoveDef(int id) {
        s_defs.Remove(id);
        InvalidateTemplates(id);
    }
    public static void InvalidateTemplates(int id) {
        // The trailing colon keeps ids apart: the prefix "1:" matches "1:0:0" but not "12:0:0".
        string prefix = id.ToString() + ":";
        System.Collections.Generic.List<string> stale = new System.Collections.Generic.List<string>();
        // Keys are collected first and removed after the loop, because changing a Dictionary while
        // enumerating it throws.
        foreach (System.Collections.Generic.KeyValuePair<string, UnityEngine.GameObject> entry in s_templates) {
            if (entry.Key.StartsWith(prefix)) {
                if (entry.Value != null) {
                    // Unity destroys the object at the end of the frame; the cache entry is
                    // removed now regardless.
                    UnityEngine.Object.Destroy(entry.Value);
                }
                stale.Add(entry.Key);
            }
        }
        foreach (string key in stale) {
            s_templates.Remove(key);
        }
    }
    public static void Preload() {
        EnsureLoaded();
    }
    /// <summary>
    /// Load order is the bundle's text asset first and, if it is absent or empty, the HTTP
    /// fallback. Both steps run at most once, except that a missing bundle leaves everything
    /// unmarked.
    /// </summary>
    private static void EnsureLoaded() {
        if (EditorMode || s_bundleTried) {
            return;
        }
        try {
            // The bundle is looked up by name in the loader's table; null means it is not loaded
            // yet, so the method returns without marking the attempt.
            UnityEngine.AssetBundle bundle = AssetLoader.m_LoadWWWClasses["FFRShared.resourceFile"] as UnityEngine.AssetBundle;
            if (bundle == null) {
                return;
            }
            // Marked before parsing, so a parse that throws is still not repeated on the next
            // call.
            s_bundleTried = true;
            // Any of three entry names counts as present; the asset itself is always loaded
            // through kGameAsset's resource path.
            if (bundle.Contains("FFRShared^effects.txt") || bundle.Contains("effects.txt") || bundle.Contains(kEditorFile)) {
                UnityEngine.TextAsset asset = AssetLoader.Load(CustomResourceHandler.GetResourcePath(kGameAsset), typeof(UnityEngine.TextAsset), false, false, true) as UnityEngine.TextAsset;
                if (asset != null && !string.IsNullOrEmpty(asset.text)) {
                    int loaded = LoadFromText(asset.text);
                    UnityEngine.Debug.LogWarning("[CustomEffects] " + loaded + " effect def(s) loaded from FFRShared/effects.txt");
                    return;
                }
            }
            // Runs when the bundle holds no usable effects text. The coroutine needs the loader
            // singleton as its host.
            if (!s_httpStarted && AssetLoader.m_Singleton != null) {
                s_httpStarted = true;
                AssetLoader.m_Singleton.StartCoroutine(LoadFromHttp());
            }
        } catch (System.Exception ex) {
            // A thrown load is logged and not retried on later calls.
            s_bundleTried = true;
            Logger.LogError("[CustomEffects] load ERR: " + ex);
        }
    }
    /// <summary>
    /// Tries the ".json" address and then the ".txt" address. It stops at the first one that loads
    /// at least one def; an error, an empty body, a parse exception or zero defs move on to the
    /// next address.
    /// </summary>
    private static System.Collections.IEnumerator LoadFromHttp() {
        string baseUrl = "http://" + ResourceLocator.GetAddress() + "/ff/overlays/effects";
        string[] urls = new string[]{baseUrl + ".json", baseUrl + ".txt"};
        for (int i = 0; i < urls.Length; i++) {
            UnityEngine.WWW www = new UnityEngine.WWW(urls[i]);
            // Suspends the coroutine until the download finishes, after which error and bytes are
            // filled in.
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length != 0) {
                int loaded = 0;
                try {
                    loaded = LoadFromText(System.Text.Encoding.UTF8.GetString(www.bytes));
                } catch (System.Exception ex) {
                    Logger.LogError("[CustomEffects] http parse ERR: " + ex);
                }
                if (loaded > 0) {
                    UnityEngine.Debug.LogWarning("[CustomEffects] " + loaded + " effect def(s) loaded from " + urls[i]);
                    yield break;
                }
            }
        }
    }
    /// <summary>
    /// Returns null for an unknown id, when the controller refuses the priority, or when building
    /// throws. Otherwise it returns a new GameObject whose emitter controller holds one EffectKey
    /// per layer, pairing a cached template with that layer's script keys.
    /// </summary>
    public static UnityEngine.GameObject Spawn(int index, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, int priority, bool stickTransform, UnityEngine.Transform stickObject) {
        CustomEffects.EffectDef def = GetDef(index);
        if (def == null) {
            return null;
        }
        if (!EffectController.AllowParticleEffect(priority)) {
            return null;
        }
        try {
            UnityEngine.GameObject go = new UnityEngine.GameObject("CFX[" + index + "]");
            // When stickObject is set, its current position replaces pos; the rotation always
            // comes from rot.
            go.transform.position = stickObject != null ? stickObject.position : pos;
            go.transform.rotation = rot;
            EffectEmitterController emitter = go.AddComponent(typeof(EffectEmitterController)) as EffectEmitterController;
            emitter.effectName = !string.IsNullOrEmpty(def.name) ? def.name : "CFX" + index;
            emitter.maxTimer = def.maxTimer;
            emitter.longestLifeTime = def.longestLife;
            emitter.TrailTimes = def.trailTimes;
            emitter.priority = priority;
            emitter.stickObject = stickObject;
            emitter.stickTransform = stickTransform;
            // A nifFrom of zero or less leaves nifObject unset; otherwise it is copied from that
            // prefab's controller.
            if (def.nifFrom > 0) {
                emitter.nifObject = GetNifObject(def.nifFrom);
            }
            EffectEmitterController.EffectKey[] effectKeys = new EffectEmitterController.EffectKey[def.layers.Count];
            for (int i = 0; i < def.layers.Count; i++) {
                EffectEmitterController.EffectKey effectKey = new EffectEmitterController.EffectKey();
                effectKey.particlePrefab = GetLayerTemplate(def, i);
                effectKey.scriptKeys = BuildScriptKeys(def, def.layers[i]);
                effectKeys[i] = effectKey;
            }
            emitter.particles = effectKeys;
            return go;
        } catch (System.Exception ex) {
            Logger.LogError("[CustomEffects] Spawn(" + index + ") ERR: " + ex);
            return null;
        }
    }
    /// <summary>
    /// Converts the layer's KeyDefs one to one and scales offsets by the def's scale. With scale 2,
    /// a key p of (1, 2, 0) becomes a translate of (2, 4, 0). A layer with no keys gets one key at
    /// time 0 with no offset that is generating.
    /// </summary>
    private static EffectEmitterController.ScriptKey[] BuildScriptKeys(CustomEffects.EffectDef def, CustomEffects.LayerDef L) {
        float scale = def.scale > 0f ? def.scale : 1f;
        if (L.keys == null || L.keys.Count == 0) {
            EffectEmitterController.ScriptKey single = new EffectEmitterController.ScriptKey();
            single.time = 0f;
            single.translate = UnityEngine.Vector3.zero;
            single.genType = 1;
            return new EffectEmitterController.ScriptKey[]{single};
        }
        EffectEmitterController.ScriptKey[] result = new EffectEmitterController.ScriptKey[L.keys.Count];
        for (int i = 0; i < L.keys.Count; i++) {
            CustomEffects.KeyDef source = L.keys[i];
            EffectEmitterController.ScriptKey key = new EffectEmitterController.ScriptKey();
            key.time = source.t;
            key.translate = source.p * scale;
            key.genType = source.on ? 1 : 0;
            result[i] = key;
        }
        return result;
    }
    private static UnityEngine.GameObject GetLayerTemplate(CustomEffects.EffectDef def, int li) {
        // The rev is part of the key, so a def replaced through SetDef never hits a template built
        // from its older layers.
        string key = def.id + ":" + li + ":" + def.rev;
        UnityEngine.GameObject template;
        // The null check catches templates destroyed elsewhere, which Unity reports as null; such
        // entries are rebuilt and overwritten.
        if (s_templates.TryGetValue(key, out template) && template != null) {
            return template;
        }
        template = BuildLayerTemplate(def, li);
        s_templates[key] = template;
        return template;
    }
    /// <summary>
    /// Builds the particle object a layer's emitter keys clone: the engine's emitter, animator and
    /// renderer set from the layer (the fields the effect editor's import reads back), the layer's
    /// ParticleEmitterController and, for a trail, a ParticleTrailController. The def's scale
    /// multiplies sizes and spreads, speedMul the velocities, amountMul the counts. Templates sit
    /// under one inactive root, so they show nothing themselves while their clones come alive.
    /// </summary>
    private static UnityEngine.GameObject BuildLayerTemplate(CustomEffects.EffectDef def, int li) {
        CustomEffects.LayerDef L = def.layers[li];
        // Zero or negative multipliers fall back to 1, so a def with scale 0 builds at normal size
        // instead of vanishing.
        float scale = def.scale > 0f ? def.scale : 1f;
        float speed = def.speedMul > 0f ? def.speedMul : 1f;
        float amount = def.amountMul > 0f ? def.amountMul : 1f;
        // One root is shared by all templates, and DontDestroyOnLoad keeps it and its children
        // across scene loads.
        if (s_templateRoot == null) {
            s_templateRoot = new UnityEngine.GameObject("CFX templates");
            s_templateRoot.active = false;
            UnityEngine.Object.DontDestroyOnLoad(s_templateRoot);
        }
        UnityEngine.GameObject go = new UnityEngine.GameObject("CFX[" + def.id + "] " + L.name);
        go.transform.parent = s_templateRoot.transform;

        UnityEngine.ParticleEmitter pe = go.AddComponent(typeof(UnityEngine.ParticleEmitter)) as UnityEngine.ParticleEmitter;
        pe.emit = L.engineEmit;
        pe.useWorldSpace = L.useWorldSpace;
        // Engine emission counts use amountMul: a maxEmission of 10 with amountMul 0.5 gives 5.
        pe.minEmission = L.minEmission * amount;
        pe.maxEmission = L.maxEmission * amount;
        pe.emitterVelocityScale = L.emitterVelScale;
        pe.worldVelocity = L.worldVel * speed;
        pe.localVelocity = L.localVel * speed;
        pe.rndVelocity = L.rndVel3 * speed;
        pe.minSize = L.minSize * scale;
        pe.maxSize = L.maxSize * scale;
        pe.minEnergy = L.minEnergy;
        pe.maxEnergy = L.maxEnergy;

        if (L.anim != null) {
            UnityEngine.ParticleAnimator pa = go.AddComponent(typeof(UnityEngine.ParticleAnimator)) as UnityEngine.ParticleAnimator;
            pa.doesAnimateColor = L.anim.animColor;
            // Any other length leaves the animator's own color array in place, while
            // doesAnimateColor is still set from the layer.
            if (L.anim.colors != null && L.anim.colors.Length == 5) {
                pa.colorAnimation = L.anim.colors;
            }
            pa.force = L.anim.force * speed;
            pa.rndForce = L.anim.rndForce * speed;
            pa.sizeGrow = L.anim.sizeGrow;
            pa.damping = L.anim.damping;
            pa.autodestruct = L.anim.autodestruct;
            pa.worldRotationAxis = L.anim.worldRotAxis;
            pa.localRotationAxis = L.anim.localRotAxis;
        }

        UnityEngine.ParticleRenderer pr = go.AddComponent(typeof(UnityEngine.ParticleRenderer)) as UnityEngine.ParticleRenderer;
        // The stored integer is cast straight to the render mode enum without a range check.
        pr.particleRenderMode = (UnityEngine.ParticleRenderMode)L.renderMode;
        pr.lengthScale = L.lengthScale;
        pr.velocityScale = L.velocityScale;
        pr.maxParticleSize = L.maxParticleSize;
        pr.uvAnimationXTile = L.uvx;
        pr.uvAnimationYTile = L.uvy;
        pr.uvAnimationCycles = L.uvcycles;
        // Only width and height curves scale with size; rotation stays in its own units.
        if (L.widthCurve != null) pr.widthCurve = ToCurve(L.widthCurve, scale);
        if (L.heightCurve != null) pr.heightCurve = ToCurve(L.heightCurve, scale);
        if (L.rotationCurve != null) pr.rotationCurve = ToCurve(L.rotationCurve, 1f);
        pr.material = ResolveMaterial(L);

        ParticleEmitterController pec = go.AddComponent(typeof(ParticleEmitterController)) as ParticleEmitterController;
        pec.particleName = L.name;
        pec.m_iGenType = (ParticleEmitterController.EmitterType)L.gen;
        pec.numberPerGeneration = L.count * amount;
        pec.generationsPerSecond = L.rate;
        pec.lifeTime = L.life;
        pec.initialSize = L.size * scale;
        pec.initVelocity = L.vel * speed;
        pec.plane = L.plane * scale;
        pec.randomPosition = L.rndPos * scale;
        pec.randomAngle = L.rndAng;
        pec.randomVelocity = L.rndVel * speed;
        pec.randomTime = L.rndTime;
        // Layers without tiles get an empty array rather than null.
        pec.textureKeys = L.tiles != null ? ToRects(L.tiles) : new UnityEngine.Rect[0];
        // The layer's own count and rate drive generation.
        pec.bTimer = true;

        if (L.trail) {
            go.AddComponent(typeof(ParticleTrailController));
        }
        return go;
    }
    /// <summary>
    /// Each row supplies a keyframe's time and value, and only the value is multiplied. With scale
    /// 2, [[0, 1], [1, 0.5]] becomes keys (0, 2) and (1, 1). Every row needs at least two entries.
    /// </summary>
    private static UnityEngine.AnimationCurve ToCurve(float[][] pairs, float valueScale) {
        UnityEngine.Keyframe[] frames = new UnityEngine.Keyframe[pairs.Length];
        for (int i = 0; i < pairs.Length; i++) {
            frames[i] = new UnityEngine.Keyframe(pairs[i][0], pairs[i][1] * valueScale);
        }
        return new UnityEngine.AnimationCurve(frames);
    }
    /// <summary>
    /// Each row needs at least four entries: x, y, width and height, in that order.
    /// </summary>
    private static UnityEngine.Rect[] ToRects(float[][] tiles) {
        UnityEngine.Rect[] rects = new UnityEngine.Rect[tiles.Length];
        for (int i = 0; i < tiles.Length; i++) {
            float[] tile = tiles[i];
            rects[i] = new UnityEngine.Rect(tile[0], tile[1], tile[2], tile[3]);
        }
        return rects;
    }
    /// <summary>
    /// Finds a source material by matSrc, and then either returns it shared or makes a per-layer
    /// copy carrying the procedural texture and tint. When no source is found, including after a
    /// thrown lookup, it falls back to a copy of the generated self material.
    /// </summary>
    private static UnityEngine.Material ResolveMaterial(CustomEffects.LayerDef L) {
        UnityEngine.Material source = null;
        string cacheKey;
        // texProc defaults to "blob", so a layer only keeps its source material's own texture when
        // texProc is empty.
        bool hasProc = L.texProc != null && L.texProc.Length > 0;
        try {
            if (L.matSrc == "es") {
                cacheKey = "es:" + L.matId + ":" + L.matChild;
                // A cached entry that Unity has since destroyed reads as null and is fetched
                // again.
                if (!s_matCache.TryGetValue(cacheKey, out source) || source == null) {
                    source = GetEsMaterial(L.matId, L.matChild);
                    if (source != null) {
                        s_matCache[cacheKey] = source;
                    }
                }
            } else if (L.matSrc == "ffr" && L.matName != null && L.matName.Length > 0) {
                cacheKey = "ffr:" + L.matName;
                if (!s_matCache.TryGetValue(cacheKey, out source) || source == null) {
                    // The loader is given the material path under FFREffect/Materials with a
                    // ".mat" suffix.
                    source = AssetLoader.LoadCustom("FFREffect/Materials/" + L.matName + ".mat", typeof(UnityEngine.Material), true, true) as UnityEngine.Material;
                    if (source != null) {
                        s_matCache[cacheKey] = source;
                    }
                }
            }
        } catch (System.Exception ex) {
            Logger.LogError("[CustomEffects] material resolve ERR: " + ex);
            source = null;
        }
        bool useSelf = source == null;
        // Only an untinted, untextured source is returned directly; all layers sharing it then
        // share one material instance.
        if (!useSelf && L.tint == null && !hasProc) {
            return source;
        }
        UnityEngine.Material result;
        if (useSelf) {
            // A copy of the cached self material, so changing this layer's texture or tint leaves
            // the cached base and other layers unchanged.
            result = new UnityEngine.Material(GetSelfMaterial(L.blend));
            result.mainTexture = GetProcTexture(hasProc ? L.texProc : "blob");
        } else {
            // Also a copy, so a texture or tint applied here does not alter the cached source.
            result = new UnityEngine.Material(source);
            if (hasProc) {
                result.mainTexture = GetProcTexture(L.texProc);
            }
        }
        // A tint with fewer than three entries is ignored. _TintColor takes priority over _Color,
        // and _Emission gets the same color whenever the shader has it.
        if (L.tint != null && L.tint.Length >= 3) {
            UnityEngine.Color tint = new UnityEngine.Color(L.tint[0], L.tint[1], L.tint[2], L.tint.Length > 3 ? L.tint[3] : 1f);
            if (result.HasProperty("_TintColor")) {
                result.SetColor("_TintColor", tint);
            } else if (result.HasProperty("_Color")) {
                result.color = tint;
            }
            if (result.HasProperty("_Emission")) {
                result.SetColor("_Emission", tint);
            }
        }
        return result;
    }
    /// <summary>
    /// Any blend other than "alpha" shares the additive material. Each mode's material is built
    /// once from inline shader source and then reused.
    /// </summary>
    private static UnityEngine.Material GetSelfMaterial(string blend) {
        bool alpha = blend == "alpha";
        UnityEngine.Material cached = alpha ? s_selfMatAlpha : s_selfMatAdd;
        if (cached != null) {
            return cached;
        }
        string blendMode = alpha ? "Blend SrcAlpha OneMinusSrcAlpha" : "Blend One One";
        // A fixed-function pass that multiplies the texture by the vertex color, with depth
        // writes, culling, fog and lighting off and queued as transparent.
        UnityEngine.Material mat = new UnityEngine.Material("Shader \"CFXSelf" + (alpha ? "Alpha" : "Add") + "\" { Properties { _MainTex (\"Tex\", 2D) = \"white\" {} } SubShader { Tags { \"Queue\" = \"Transparent\" } Pass { " + blendMode + " ZWrite Off Cull Off Fog { Mode Off } Lighting Off BindChannels { Bind \"Color\", color Bind \"Vertex\", vertex Bind \"TexCoord\", texcoord } SetTexture [_MainTex] { combine texture * primary } } } }");
        if (alpha) {
            s_selfMatAlpha = mat;
        } else {
            s_selfMatAdd = mat;
        }
        return mat;
    }
    /// <summary>
    /// Builds and caches a 64x64 grayscale texture per shape name, with alpha equal to brightness.
    /// Any name not handled below gets the default falloff under its own cache entry.
    /// </summary>
    public static UnityEngine.Texture2D GetProcTexture(string shape) {
        UnityEngine.Texture2D tex;
        if (s_procTex.TryGetValue(shape, out tex) && tex != null) {
            return tex;
        }
        const int size = 64;
        const float half = 32f;
        tex = new UnityEngine.Texture2D(size, size, UnityEngine.TextureFormat.ARGB32, false);
        tex.hideFlags = UnityEngine.HideFlags.DontSave;
        UnityEngine.Color[] pixels = new UnityEngine.Color[size * size];
        for (int y = 0; y < size; y++) {
            for (int x = 0; x < size; x++) {
                // u and v run over pixel centers from about -1 to 1: x = 0 gives (0.5 - 32) / 32 ≈
                // -0.98, and x = 63 gives ≈ 0.98.
                float u = (x + 0.5f - half) / half;
                float v = (y + 0.5f - half) / half;
                float dist = UnityEngine.Mathf.Sqrt(u * u + v * v);
                float value;
                switch (shape) {
                    case "ring":
                        // Peaks at radius 0.6 and reaches zero where the distance from that radius
                        // is 0.25 or more, giving a band between radii 0.35 and 0.85.
                        value = 1f - UnityEngine.Mathf.Abs(dist - 0.6f) * 4f;
                        break;
                    case "spark": {
                        // Two thin bars along the axes, each 1/8 of the half-width wide and fading
                        // toward the ends. Each bar is combined with a central glow that reaches
                        // zero at radius 1/3.
                        float vertical = UnityEngine.Mathf.Max(0f, 1f - UnityEngine.Mathf.Abs(u) * 8f) * UnityEngine.Mathf.Max(0f, 1f - UnityEngine.Mathf.Abs(v));
                        float horizontal = UnityEngine.Mathf.Max(0f, 1f - UnityEngine.Mathf.Abs(v) * 8f) * UnityEngine.Mathf.Max(0f, 1f - UnityEngine.Mathf.Abs(u));
                        value = UnityEngine.Mathf.Max(UnityEngine.Mathf.Max(vertical, horizontal), 1f - dist * 3f);
                        break;
                    }
                    case "star": {
                        float angle = UnityEngine.Mathf.Atan2(v, u);
                        // The outline radius swings between 0.1 and 1.0 over five lobes, and the
                        // 0.15 floor keeps the division away from near-zero radii between lobes.
                        float radius = 0.55f + 0.45f * UnityEngine.Mathf.Cos(angle * 5f);
                        value = 1f - dist / UnityEngine.Mathf.Max(0.15f, radius);
                        break;
                    }
                    case "smoke": {
                        // Each term lies in [-0.5, 0.5], so noise is in [-1, 1] and the falloff is
                        // scaled by a factor between 0.5 and 1.
                        float noise = UnityEngine.Mathf.Sin(x * 0.9f) * UnityEngine.Mathf.Sin(y * 1.1f) * 0.5f + UnityEngine.Mathf.Sin((x + y) * 0.45f) * 0.5f;
                        value = (1f - dist) * (0.75f + 0.25f * noise);
                        break;
                    }
                    default:
                        // Default falloff, squared to soften it: dist 0.5 gives 0.25.
                        value = 1f - dist;
                        value *= value;
                        break;
                }
                value = UnityEngine.Mathf.Clamp01(value);
                // White with alpha equal to the value, so the material's tint and vertex color
                // decide the visible color.
                pixels[y * size + x] = new UnityEngine.Color(value, value, value, value);
            }
        }
        tex.SetPixels(pixels);
        tex.Apply();
        s_procTex[shape] = tex;
        return tex;
    }
    /// <summary>
    /// Loads the prefab and returns the shared material of its childIdx-th particle that has a
    /// particle or mesh renderer. Returns null when the prefab, its controller or that child is
    /// missing.
    /// </summary>
    public static UnityEngine.Material GetEsMaterial(int esId, int childIdx) {
        UnityEngine.GameObject prefab = AssetLoader.RequestImmediateLoad("Prefabs/Particle/EffectScripts/ES[" + esId + "].prefab", typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        if (prefab == null) {
            return null;
        }
        EffectEmitterController controller = prefab.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
        if (controller == null || controller.particles == null) {
            return null;
        }
        int found = 0;
        // Only particles with a renderer are counted. For particles [renderer, none, renderer],
        // childIdx 1 selects the third one.
        for (int i = 0; i < controller.particles.Length; i++) {
            UnityEngine.GameObject particle = controller.particles[i].particlePrefab;
            if (particle == null) {
                continue;
            }
            UnityEngine.Renderer renderer = particle.GetComponent(typeof(UnityEngine.ParticleRenderer)) as UnityEngine.Renderer;
            if (renderer == null) {
                renderer = particle.GetComponent(typeof(UnityEngine.MeshRenderer)) as UnityEngine.Renderer;
            }
            if (renderer == null) {
                continue;
            }
            if (found == childIdx) {
                // The shared material itself is returned, and ResolveMaterial copies it before
                // changing anything.
                return renderer.sharedMaterial;
            }
            found++;
        }
        return null;
    }
    /// <summary>
    /// Loads the same prefab path as GetEsMaterial and returns its controller's nifObject, or null
    /// when the prefab or controller is missing.
    /// </summary>
    public static UnityEngine.GameObject GetNifObject(int esId) {
        UnityEngine.GameObject prefab = AssetLoader.RequestImmediateLoad("Prefabs/Particle/EffectScripts/ES[" + esId + "].prefab", typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        if (prefab == null) {
            return null;
        }
        EffectEmitterController controller = prefab.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
        return controller != null ? controller.nifObject : null;
    }
    /// <summary>
    /// Expects an object whose kEditorFile key holds an array of defs, as written by SerializeAll.
    /// Each def goes through SetDef, so existing ids are replaced and their templates dropped.
    /// Returns how many defs were stored. A JSON syntax error is not caught here and reaches the
    /// caller.
    /// </summary>
    public static int LoadFromText(string json) {
        LitJson.JsonData root = LitJson.JsonMapper.ToObject(json);
        if (root == null || !HasKey(root, kEditorFile)) {
            return 0;
        }
        LitJson.JsonData list = root[kEditorFile];
        if (!list.IsArray) {
            return 0;
        }
        int loaded = 0;
        for (int i = 0; i < list.Count; i++) {
            try {
                CustomEffects.EffectDef def = ParseDef(list[i]);
                if (def != null) {
                    SetDef(def);
                    loaded++;
                }
            } catch (System.Exception ex) {
                Logger.LogError("[CustomEffects] def parse ERR at " + i + ": " + ex);
            }
        }
        return loaded;
    }
    /// <summary>
    /// Returns null when "id" is absent. Every other missing field gets the same default as
    /// EffectDef itself, and layers that are not arrays are ignored.
    /// </summary>
    private static CustomEffects.EffectDef ParseDef(LitJson.JsonData d) {
        if (d == null || !HasKey(d, "id")) {
            return null;
        }
        CustomEffects.EffectDef def = new CustomEffects.EffectDef();
        def.id = JI(d["id"]);
        // The explicit string cast throws for a non-string value, which LoadFromText then logs as
        // a failed def.
        def.name = HasKey(d, "name") ? (string)d["name"] : "";
        def.maxTimer = HasKey(d, "maxTimer") ? JF(d["maxTimer"]) : -1f;
        def.longestLife = HasKey(d, "longestLife") ? JF(d["longestLife"]) : 2f;
        def.trailTimes = HasKey(d, "trailTimes") ? JF(d["trailTimes"]) : 0.25f;
        def.nifFrom = HasKey(d, "nifFrom") ? JI(d["nifFrom"]) : 0;
        def.scale = HasKey(d, "scale") ? JF(d["scale"]) : 1f;
        def.speedMul = HasKey(d, "speedMul") ? JF(d["speedMul"]) : 1f;
        def.amountMul = HasKey(d, "amountMul") ? JF(d["amountMul"]) : 1f;
        if (HasKey(d, "layers")) {
            LitJson.JsonData layers = d["layers"];
            if (layers.IsArray) {
                for (int i = 0; i < layers.Count; i++) {
                    CustomEffects.LayerDef layer = ParseLayer(layers[i]);
                    if (layer != null) {
                        def.layers.Add(layer);
                    }
                }
            }
        }
        return def;
    }
    /// <summary>
    /// Starts from LayerDef's defaults and overrides only the keys present, so an empty object
    /// gives a default layer.
    /// </summary>
    private static CustomEffects.LayerDef ParseLayer(LitJson.JsonData d) {
        if (d == null) {
            return null;
        }
        CustomEffects.LayerDef layer = new CustomEffects.LayerDef();
        if (HasKey(d, "name")) {
            layer.name = (string)d["name"];
        }
        if (HasKey(d, "gen")) {
            layer.gen = JI(d["gen"]);
        }
        if (HasKey(d, "count")) {
            layer.count = JF(d["count"]);
        }
        if (HasKey(d, "rate")) {
            layer.rate = JF(d["rate"]);
        }
        if (HasKey(d, "life")) {
            layer.life = JF(d["life"]);
        }
        if (HasKey(d, "size")) {
            layer.size = JF(d["size"]);
        }
        if (HasKey(d, "vel")) {
            layer.vel = JV3(d["vel"]);
        }
        if (HasKey(d, "plane")) {
            layer.plane = JV3(d["plane"]);
        }
        if (HasKey(d, "rndPos")) {
            layer.rndPos = JF(d["rndPos"]);
        }
        if (HasKey(d, "rndAng")) {
            layer.rndAng = JF(d["rndAng"]);
        }
        if (HasKey(d, "rndVel")) {
            layer.rndVel = JF(d["rndVel"]);
        }
        if (HasKey(d, "rndTime")) {
            layer.rndTime = JF(d["rndTime"]);
        }
        if (HasKey(d, "world")) {
            layer.useWorldSpace = JB(d["world"]);
        }
        if (HasKey(d, "engineEmit")) {
            layer.engineEmit = JB(d["engineEmit"]);
        }
        if (HasKey(d, "minEmis")) {
            layer.minEmission = JF(d["minEmis"]);
        }
        if (HasKey(d, "maxEmis")) {
            layer.maxEmission = JF(d["maxEmis"]);
        }
        if (HasKey(d, "emitVelScale")) {
            layer.emitterVelScale = JF(d["emitVelScale"]);
        }
        if (HasKey(d, "worldVel")) {
            layer.worldVel = JV3(d["worldVel"]);
        }
        if (HasKey(d, "localVel")) {
            layer.localVel = JV3(d["localVel"]);
        }
        if (HasKey(d, "rndVel3")) {
            layer.rndVel3 = JV3(d["rndVel3"]);
        }
        if (HasKey(d, "minSize")) {
            layer.minSize = JF(d["minSize"]);
        }
        if (HasKey(d, "maxSize")) {
            layer.maxSize = JF(d["maxSize"]);
        }
        if (HasKey(d, "minEnergy")) {
            layer.minEnergy = JF(d["minEnergy"]);
        }
        if (HasKey(d, "maxEnergy")) {
            layer.maxEnergy = JF(d["maxEnergy"]);
        }
        if (HasKey(d, "mode")) {
            layer.renderMode = JI(d["mode"]);
        }
        if (HasKey(d, "lengthScale")) {
            layer.lengthScale = JF(d["lengthScale"]);
        }
        if (HasKey(d, "velocityScale")) {
            layer.velocityScale = JF(d["velocityScale"]);
        }
        if (HasKey(d, "maxPartSize")) {
            layer.maxParticleSize = JF(d["maxPartSize"]);
        }
        if (HasKey(d, "uvx")) {
            layer.uvx = JI(d["uvx"]);
        }
        if (HasKey(d, "uvy")) {
            layer.uvy = JI(d["uvy"]);
        }
        if (HasKey(d, "uvcycles")) {
            layer.uvcycles = JF(d["uvcycles"]);
        }
        if (HasKey(d, "wcurve")) {
            layer.widthCurve = JPairs(d["wcurve"]);
        }
        if (HasKey(d, "hcurve")) {
            layer.heightCurve = JPairs(d["hcurve"]);
        }
        if (HasKey(d, "rcurve")) {
            layer.rotationCurve = JPairs(d["rcurve"]);
        }
        if (HasKey(d, "tiles")) {
            layer.tiles = JPairs(d["tiles"]);
        }
        if (HasKey(d, "mat")) {
            LitJson.JsonData mat = d["mat"];
            if (HasKey(mat, "src")) {
                layer.matSrc = (string)mat["src"];
            }
            if (HasKey(mat, "id")) {
                layer.matId = JI(mat["id"]);
            }
            if (HasKey(mat, "child")) {
                layer.matChild = JI(mat["child"]);
            }
            if (HasKey(mat, "name")) {
                layer.matName = (string)mat["name"];
            }
        }
        if (HasKey(d, "blend")) {
            layer.blend = (string)d["blend"];
        }
        if (HasKey(d, "proc")) {
            layer.texProc = (string)d["proc"];
        }
        if (HasKey(d, "tint")) {
            LitJson.JsonData tint = d["tint"];
            // A tint with fewer than three numbers is ignored. Three numbers get alpha 1, and
            // entries after the fourth are dropped.
            if (tint.IsArray && tint.Count >= 3) {
                layer.tint = new float[4];
                for (int i = 0; i < 4; i++) {
                    layer.tint[i] = i < tint.Count ? JF(tint[i]) : 1f;
                }
            }
        }
        if (HasKey(d, "anim")) {
            LitJson.JsonData animData = d["anim"];
            CustomEffects.AnimDef anim = new CustomEffects.AnimDef();
            if (HasKey(animData, "animColor")) {
                anim.animColor = JB(animData["animColor"]);
            }
            if (HasKey(animData, "colors")) {
                LitJson.JsonData colors = animData["colors"];
                // Exactly five hex strings are required; any other count leaves colors null, so
                // the animator keeps its own colors.
                if (colors.IsArray && colors.Count == 5) {
                    anim.colors = new UnityEngine.Color[5];
                    for (int i = 0; i < 5; i++) {
                        anim.colors[i] = ParseHexColor((string)colors[i]);
                    }
                }
            }
            if (HasKey(animData, "force")) {
                anim.force = JV3(animData["force"]);
            }
            if (HasKey(animData, "rndForce")) {
                anim.rndForce = JV3(animData["rndForce"]);
            }
            if (HasKey(animData, "sizeGrow")) {
                anim.sizeGrow = JF(animData["sizeGrow"]);
            }
            if (HasKey(animData, "damping")) {
                anim.damping = JF(animData["damping"]);
            }
            if (HasKey(animData, "autodestruct")) {
                anim.autodestruct = JB(animData["autodestruct"]);
            }
            if (HasKey(animData, "worldRot")) {
                anim.worldRotAxis = JV3(animData["worldRot"]);
            }
            if (HasKey(animData, "localRot")) {
                anim.localRotAxis = JV3(animData["localRot"]);
            }
            layer.anim = anim;
        }
        if (HasKey(d, "trail")) {
            layer.trail = JB(d["trail"]);
        }
        if (HasKey(d, "keys")) {
            LitJson.JsonData keys = d["keys"];
            if (keys.IsArray) {
                for (int i = 0; i < keys.Count; i++) {
                    LitJson.JsonData keyData = keys[i];
                    CustomEffects.KeyDef key = new CustomEffects.KeyDef();
                    if (HasKey(keyData, "t")) {
                        key.t = JF(keyData["t"]);
                    }
                    if (HasKey(keyData, "p")) {
                        key.p = JV3(keyData["p"]);
                    }
                    if (HasKey(keyData, "on")) {
                        // Read as a number, where nonzero means on, matching the 1 or 0 that
                        // SerializeLayer writes.
                        key.on = JI(keyData["on"]) != 0;
                    }
                    layer.keys.Add(key);
                }
            }
        }
        return layer;
    }
    /// <summary>
    /// Writes every def in ascending id order under an "effects" array, which LoadFromText reads
    /// back; the "version" field is not read by LoadFromText.
    /// </summary>
    public static string SerializeAll() {
        System.Collections.Generic.List<int> ids = GetIds();
        // The capacity is only a starting size, and the builder grows as needed.
        System.Text.StringBuilder sb = new System.Text.StringBuilder(16384);
        sb.Append("{\"version\":1,\"effects\":[");
        for (int i = 0; i < ids.Count; i++) {
            if (i > 0) {
                sb.Append(',');
            }
            SerializeDef(sb, s_defs[ids[i]]);
        }
        sb.Append("]}");
        return sb.ToString();
    }
    /// <summary>
    /// nifFrom, scale, speedMul and amountMul are written only when they differ from their
    /// defaults, and ParseDef restores those same defaults when they are absent.
    /// </summary>
    private static void SerializeDef(System.Text.StringBuilder sb, CustomEffects.EffectDef def) {
        sb.Append("{\"id\":").Append(def.id);
        sb.Append(",\"name\":\"").Append(Esc(def.name)).Append('"');
        sb.Append(",\"maxTimer\":").Append(F(def.maxTimer));
        sb.Append(",\"longestLife\":").Append(F(def.longestLife));
        sb.Append(",\"trailTimes\":").Append(F(def.trailTimes));
        if (def.nifFrom > 0) {
            sb.Append(",\"nifFrom\":").Append(def.nifFrom);
        }
        if (def.scale != 1f) {
            sb.Append(",\"scale\":").Append(F(def.scale));
        }
        if (def.speedMul != 1f) {
            sb.Append(",\"speedMul\":").Append(F(def.speedMul));
        }
        if (def.amountMul != 1f) {
            sb.Append(",\"amountMul\":").Append(F(def.amountMul));
        }
        sb.Append(",\"layers\":[");
        for (int i = 0; i < def.layers.Count; i++) {
            if (i > 0) {
                sb.Append(',');
            }
            SerializeLayer(sb, def.layers[i]);
        }
        sb.Append("]}");
    }
    private static void SerializeLayer(System.Text.StringBuilder sb, CustomEffects.LayerDef L) {
        sb.Append("{\"name\":\"").Append(Esc(L.name)).Append('"');
        sb.Append(",\"gen\":").Append(L.gen);
        sb.Append(",\"count\":").Append(F(L.count));
        sb.Append(",\"rate\":").Append(F(L.rate));
        sb.Append(",\"life\":").Append(F(L.life));
        sb.Append(",\"size\":").Append(F(L.size));
        sb.Append(",\"vel\":").Append(V3(L.vel));
        sb.Append(",\"plane\":").Append(V3(L.plane));
        sb.Append(",\"rndPos\":").Append(F(L.rndPos));
        sb.Append(",\"rndAng\":").Append(F(L.rndAng));
        sb.Append(",\"rndVel\":").Append(F(L.rndVel));
        sb.Append(",\"rndTime\":").Append(F(L.rndTime));
        sb.Append(",\"world\":").Append(L.useWorldSpace ? "true" : "false");
        // Engine emitter fields are written only when engineEmit is set. Otherwise they are
        // omitted, and parsing leaves them at their LayerDef defaults.
        if (L.engineEmit) {
            sb.Append(",\"engineEmit\":true");
            sb.Append(",\"minEmis\":").Append(F(L.minEmission));
            sb.Append(",\"maxEmis\":").Append(F(L.maxEmission));
            sb.Append(",\"emitVelScale\":").Append(F(L.emitterVelScale));
            sb.Append(",\"worldVel\":").Append(V3(L.worldVel));
            sb.Append(",\"localVel\":").Append(V3(L.localVel));
            sb.Append(",\"rndVel3\":").Append(V3(L.rndVel3));
        }
        sb.Append(",\"minSize\":").Append(F(L.minSize));
        sb.Append(",\"maxSize\":").Append(F(L.maxSize));
        sb.Append(",\"minEnergy\":").Append(F(L.minEnergy));
        sb.Append(",\"maxEnergy\":").Append(F(L.maxEnergy));
        sb.Append(",\"mode\":").Append(L.renderMode);
        sb.Append(",\"lengthScale\":").Append(F(L.lengthScale));
        sb.Append(",\"velocityScale\":").Append(F(L.velocityScale));
        sb.Append(",\"maxPartSize\":").Append(F(L.maxParticleSize));
        sb.Append(",\"uvx\":").Append(L.uvx);
        sb.Append(",\"uvy\":").Append(L.uvy);
        sb.Append(",\"uvcycles\":").Append(F(L.uvcycles));
        if (L.widthCurve != null) {
            sb.Append(",\"wcurve\":");
            Pairs(sb, L.widthCurve);
        }
        if (L.heightCurve != null) {
            sb.Append(",\"hcurve\":");
            Pairs(sb, L.heightCurve);
        }
        if (L.rotationCurve != null) {
            sb.Append(",\"rcurve\":");
            Pairs(sb, L.rotationCurve);
        }
        if (L.tiles != null) {
            sb.Append(",\"tiles\":");
            Pairs(sb, L.tiles);
        }
        // A material id and child are written only for "es", and a name only for "ffr".
        sb.Append(",\"mat\":{\"src\":\"").Append(Esc(L.matSrc)).Append('"');
        if (L.matSrc == "es") {
            sb.Append(",\"id\":").Append(L.matId).Append(",\"child\":").Append(L.matChild);
        }
        if (L.matSrc == "ffr") {
            sb.Append(",\"name\":\"").Append(Esc(L.matName)).Append('"');
        }
        sb.Append('}');
        sb.Append(",\"blend\":\"").Append(Esc(L.blend)).Append('"');
        // An empty texProc is not written, and ParseLayer then leaves the default "blob" in place.
        if (L.texProc != null && L.texProc.Length > 0) {
            sb.Append(",\"proc\":\"").Append(Esc(L.texProc)).Append('"');
        }
        if (L.tint != null) {
            sb.Append(",\"tint\":[").Append(F(L.tint[0])).Append(',').Append(F(L.tint[1])).Append(',').Append(F(L.tint[2])).Append(',').Append(F(L.tint.Length > 3 ? L.tint[3] : 1f)).Append(']');
        }
        if (L.anim != null) {
            CustomEffects.AnimDef anim = L.anim;
            sb.Append(",\"anim\":{\"animColor\":").Append(anim.animColor ? "true" : "false");
            if (anim.colors != null && anim.colors.Length == 5) {
                sb.Append(",\"colors\":[");
                for (int i = 0; i < 5; i++) {
                    if (i > 0) {
                        sb.Append(',');
                    }
                    sb.Append('"').Append(HexColor(anim.colors[i])).Append('"');
                }
                sb.Append(']');
            }
            sb.Append(",\"force\":").Append(V3(anim.force));
            sb.Append(",\"rndForce\":").Append(V3(anim.rndForce));
            sb.Append(",\"sizeGrow\":").Append(F(anim.sizeGrow));
            sb.Append(",\"damping\":").Append(F(anim.damping));
            sb.Append(",\"autodestruct\":").Append(anim.autodestruct ? "true" : "false");
            sb.Append(",\"worldRot\":").Append(V3(anim.worldRotAxis));
            sb.Append(",\"localRot\":").Append(V3(anim.localRotAxis));
            sb.Append('}');
        }
        if (L.trail) {
            sb.Append(",\"trail\":true");
        }
        // Keys are always written, even when empty; an empty list spawns with the single default
        // key.
        sb.Append(",\"keys\":[");
        for (int i = 0; i < L.keys.Count; i++) {
            if (i > 0) {
                sb.Append(',');
            }
            CustomEffects.KeyDef key = L.keys[i];
            sb.Append("{\"t\":").Append(F(key.t)).Append(",\"p\":").Append(V3(key.p)).Append(",\"on\":").Append(key.on ? 1 : 0).Append('}');
        }
        sb.Append("]}");
    }
    /// <summary>
    /// Works through JsonData's dictionary view. A null, an array or any scalar returns false, so a
    /// missing or malformed section is simply skipped.
    /// </summary>
    private static bool HasKey(LitJson.JsonData d, string k) {
        return d != null && d.IsObject && ((System.Collections.IDictionary)d).Contains(k);
    }
    /// <summary>
    /// Converts int, double and long values to float. Any other type, such as a string or boolean,
    /// gives 0.
    /// </summary>
    private static float JF(LitJson.JsonData d) {
        if (d.IsInt) {
            return (int)d;
        }
        if (d.IsDouble) {
            return (float)(double)d;
        }
        if (d.IsLong) {
            return (long)d;
        }
        return 0f;
    }
    /// <summary>
    /// Doubles are truncated toward zero, so 2.7 gives 2 and -2.7 gives -2. Non-numeric values give
    /// 0.
    /// </summary>
    private static int JI(LitJson.JsonData d) {
        if (d.IsInt) {
            return (int)d;
        }
        if (d.IsDouble) {
            return (int)(double)d;
        }
        if (d.IsLong) {
            return (int)(long)d;
        }
        return 0;
    }
    /// <summary>
    /// Accepts a JSON boolean, or a number where nonzero means true.
    /// </summary>
    private static bool JB(LitJson.JsonData d) {
        if (d.IsBoolean) {
            return (bool)d;
        }
        return JI(d) != 0;
    }
    /// <summary>
    /// Needs an array of at least three entries, and extra entries are ignored; anything else gives
    /// the zero vector.
    /// </summary>
    private static UnityEngine.Vector3 JV3(LitJson.JsonData d) {
        if (d == null || !d.IsArray || d.Count < 3) {
            return UnityEngine.Vector3.zero;
        }
        return new UnityEngine.Vector3(JF(d[0]), JF(d[1]), JF(d[2]));
    }
    /// <summary>
    /// Returns null for an empty array, a non-array, or when any row is not an array. Rows may
    /// differ in length, and ToCurve and ToRects index into them directly.
    /// </summary>
    private static float[][] JPairs(LitJson.JsonData d) {
        if (d == null || !d.IsArray || d.Count == 0) {
            return null;
        }
        float[][] rows = new float[d.Count][];
        for (int i = 0; i < d.Count; i++) {
            LitJson.JsonData row = d[i];
            if (row == null || !row.IsArray) {
                return null;
            }
            rows[i] = new float[row.Count];
            for (int j = 0; j < row.Count; j++) {
                rows[i][j] = JF(row[j]);
            }
        }
        return rows;
    }
    /// <summary>
    /// The round-trip format with the invariant culture always writes a '.' decimal point, and the
    /// float parses back to the same value.
    /// </summary>
    private static string F(float v) {
        return v.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    }
    private static string V3(UnityEngine.Vector3 v) {
        return "[" + F(v.x) + "," + F(v.y) + "," + F(v.z) + "]";
    }
    private static void Pairs(System.Text.StringBuilder sb, float[][] rows) {
        sb.Append('[');
        for (int i = 0; i < rows.Length; i++) {
            if (i > 0) {
                sb.Append(',');
            }
            sb.Append('[');
            for (int j = 0; j < rows[i].Length; j++) {
                if (j > 0) {
                    sb.Append(',');
                }
                sb.Append(F(rows[i][j]));
            }
            sb.Append(']');
        }
        sb.Append(']');
    }
    /// <summary>
    /// Backslashes are escaped before quotes, so the backslashes added for quotes are not doubled:
    /// a"b becomes a\"b. A null string becomes an empty one.
    /// </summary>
    private static string Esc(string s) {
        if (s == null) {
            return "";
        }
        return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }
    /// <summary>
    /// Writes RRGGBBAA with two uppercase hex digits per channel: a red of 1 gives "FF" and a green
    /// of 0.2 gives "33".
    /// </summary>
    public static string HexColor(UnityEngine.Color c) {
        return B2(c.r) + B2(c.g) + B2(c.b) + B2(c.a);
    }
    private static string B2(float v) {
        // Channels outside 0 to 1 are clamped, so 1.5 still writes "FF".
        return UnityEngine.Mathf.Clamp(UnityEngine.Mathf.RoundToInt(v * 255f), 0, 255).ToString("X2", System.Globalization.CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Reads RRGGBB or RRGGBBAA, with or without a leading '#', and uses alpha 255 when only six
    /// digits are given: "#FF8000" gives about (1, 0.5, 0, 1). Null, fewer than six digits, or an
    /// invalid hex digit give white.
    /// </summary>
    public static UnityEngine.Color ParseHexColor(string hex) {
        if (hex == null) {
            return UnityEngine.Color.white;
        }
        if (hex.StartsWith("#")) {
            hex = hex.Substring(1);
        }
        if (hex.Length < 6) {
            return UnityEngine.Color.white;
        }
        try {
            int r = ParseHexByte(hex, 0);
            int g = ParseHexByte(hex, 2);
            int b = ParseHexByte(hex, 4);
            int alpha = hex.Length >= 8 ? ParseHexByte(hex, 6) : 255;
            return new UnityEngine.Color(r / 255f, g / 255f, b / 255f, alpha / 255f);
        } catch {
            return UnityEngine.Color.white;
        }
    }
    private static int ParseHexByte(string hex, int start) {
        // Reads two hex digits starting at start; an invalid digit throws, which ParseHexColor
        // catches.
        return int.Parse(hex.Substring(start, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
    }
}
