public static partial class CustomEffects {
    /// <summary>
    /// When true, EnsureLoaded returns at once, so defs arrive only through SetDef or a direct
    /// LoadFromText call.
    /// </summary>
    public static bool EditorMode = false;
    /// <summary>
    /// Effect defs keyed by their id. SetDef replaces an entry and RemoveDef drops it.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, CustomEffects.EffectDef> s_defs = new System.Collections.Generic.Dictionary<int, CustomEffects.EffectDef>();
    /// <summary>
    /// Set once the shared bundle has been found or the load threw. While the bundle is still
    /// missing it stays false, so each later Has or Preload call tries again.
    /// </summary>
    private static bool s_bundleTried = false;
    /// <summary>
    /// Guards the HTTP fallback so that its coroutine is started at most once.
    /// </summary>
    private static bool s_httpStarted = false;
    /// <summary>
    /// Built layer templates keyed "id:layer:rev", for example "7:0:2". InvalidateTemplates removes
    /// every key of one id.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> s_templates = new System.Collections.Generic.Dictionary<string, UnityEngine.GameObject>();
    /// <summary>
    /// Source materials keyed "es:id:child" or "ffr:name". Lookups that return null are not stored,
    /// so they are retried next time.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, UnityEngine.Material> s_matCache = new System.Collections.Generic.Dictionary<string, UnityEngine.Material>();
    private static System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D> s_procTex = new System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D>();
    /// <summary>
    /// One effect as parsed from JSON or set by the editor. On Spawn, each of its layers becomes
    /// one particle key of the emitter.
    /// </summary>
    public class EffectDef {
        public int id;
        public int nifFrom;
        /// <summary>
        /// SetDef bumps this on each replacement, which changes the template cache key so the next
        /// Spawn rebuilds the layers.
        /// </summary>
        public int rev;
        public string name = "";
        public float maxTimer = -1f;
        public float longestLife = 2f;
        public float trailTimes = 0.25f;
        /// <summary>
        /// scale multiplies sizes and offsets, speedMul multiplies velocities and forces, and
        /// amountMul multiplies counts. A value of zero or less is treated as 1.
        /// </summary>
        public float scale = 1f;
        public float speedMul = 1f;
        public float amountMul = 1f;
        public System.Collections.Generic.List<CustomEffects.LayerDef> layers = new System.Collections.Generic.List<CustomEffects.LayerDef>();
        public EffectDef() {
        }
    }
    /// <summary>
    /// One particle layer. Some JSON names differ from the field names, for example "world" for
    /// useWorldSpace, "mode" for renderMode and "proc" for texProc.
    /// </summary>
    public class LayerDef {
        public int gen;
        public float rndTime;
        public bool engineEmit;
        public float minEmission;
        public float maxEmission;
        public float emitterVelScale;
        public int renderMode;
        public float velocityScale;
        public float uvcycles;
        /// <summary>
        /// Each row is a [time, value] pair. Width and height values are multiplied by the def's
        /// scale; rotation values are not.
        /// </summary>
        public float[][] widthCurve;
        public float[][] heightCurve;
        public float[][] rotationCurve;
        /// <summary>
        /// Each row is [x, y, width, height] for one texture rectangle.
        /// </summary>
        public float[][] tiles;
        public int matId;
        public int matChild;
        /// <summary>
        /// Red, green, blue and alpha. The parser fills all four entries and uses 1 for a missing
        /// alpha.
        /// </summary>
        public float[] tint;
        public CustomEffects.AnimDef anim;
        public bool trail;
        public string name = "layer";
        public float count = 2f;
        public float rate = 20f;
        public float life = 1f;
        public float size = 1f;
        public UnityEngine.Vector3 vel = new UnityEngine.Vector3(0f, 1f, 0f);
        public UnityEngine.Vector3 plane = UnityEngine.Vector3.zero;
        public float rndPos = 0.3f;
        public float rndAng = 0.1f;
        public float rndVel = 0.3f;
        public bool useWorldSpace = true;
        public UnityEngine.Vector3 worldVel = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 localVel = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 rndVel3 = UnityEngine.Vector3.zero;
        public float minSize = 0.1f;
        public float maxSize = 0.1f;
        public float minEnergy = 1f;
        public float maxEnergy = 1f;
        public float lengthScale = 1f;
        public float maxParticleSize = 100f;
        public int uvx = 1;
        public int uvy = 1;
        /// <summary>
        /// "es" takes a prefab's material through matId and matChild, "ffr" loads matName, and any
        /// other value uses a generated material.
        /// </summary>
        public string matSrc = "self";
        public string matName = "";
        /// <summary>
        /// "alpha" selects alpha blending; any other value gives additive blending.
        /// </summary>
        public string blend = "add";
        public string texProc = "blob";
        public System.Collections.Generic.List<CustomEffects.KeyDef> keys = new System.Collections.Generic.List<CustomEffects.KeyDef>();
        public LayerDef() {
        }
    }
    public class AnimDef {
        /// <summary>
        /// Applied only when exactly five colors are given.
        /// </summary>
        public UnityEngine.Color[] colors;
        public float sizeGrow;
        public bool autodestruct;
        public bool animColor = true;
        public UnityEngine.Vector3 force = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 rndForce = UnityEngine.Vector3.zero;
        public float damping = 1f;
        public UnityEngine.Vector3 worldRotAxis = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 localRotAxis = UnityEngine.Vector3.zero;
        public AnimDef() {
        }
    }
    public class KeyDef {
        public float t;
        /// <summary>
        /// Emitter offset reached at time t, multiplied by the def's scale. When on is false, the
        /// key's generation type is 0.
        /// </summary>
        public UnityEngine.Vector3 p = UnityEngine.Vector3.zero;
        public bool on = true;
        public KeyDef() {
        }
        public KeyDef(float _t, UnityEngine.Vector3 _p, bool _on) {
            t = _t;
            p = _p;
            on = _on;
        }
    }
}
