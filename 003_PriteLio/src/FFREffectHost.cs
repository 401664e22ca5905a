using UnityEngine;
using System.Reflection;

// --- Snow weather -------------------------------------------------------
// A particle emitter attached above the player: flakes spawn across a
// 240x240 plane and fall with a slight diagonal drift.
public static class WeatherManager
{
	public const int NONE = 0;
	public const int SNOW = 1;

	// 0 = the emitter's original textures, 1..2 replace them with one texture
	static readonly string[] kTexPaths = {
		null,	// original emitter textures untouched
		"FFRGui/Common/Dot.png",
		"FFRGui/Main/burst.png",
	};
	public static readonly string[] TexNames = {
		"Droplet", "Dot", "Glow",
	};

	static GameObject s_fx;
	static Component[] s_emitters;
	static Component[] s_renderers;
	// snow params last pushed to the emitters; they are re-pushed only
	// when one of them changes
	static float s_speed = -1f, s_amount = -1f, s_size = -1f, s_sizeRand = -1f;

	// amount -> particles per generation
	// sizeRand 0..1: each update varies the size randomly around `size`
	// tex -> kTexPaths: 0 = the original textures
	// texPath: asset path of a texture to use (wins over tex)
	// debug readout: why the texture did/didn't change
	public static string LastTexStatus = "";
	// string key of the last texture applied; "\0" = never applied
	static string s_texKey = "\0";

	// per FRAME as long as weather is on: attach the emitter to the player,
	// keep it emitting, re-read the knob values in case they changed
	public static void Tick(Transform follow, int type, float speed, float amount,
		float size, float sizeRand, int tex, string texPath)
	{
		// Any type other than snow, or a missing player, tears the emitter down completely, so the
		// next snow frame spawns a fresh one.
		if (type != SNOW || follow == null)
		{
			Clear();
			return;
		}
		if (s_fx == null)
		{
			Spawn(follow);
			if (s_fx == null) return;
		}
		if (s_fx.transform.parent != follow)
			s_fx.transform.parent = follow;
		// The emitter is re-seated every frame, 30 units above the player, with no rotation of its
		// own relative to the player.
		s_fx.transform.localPosition = new Vector3(0f, 30f, 0f);
		s_fx.transform.localRotation = Quaternion.identity;
		// After a spawn the lists are null and get filled here. Resetting the cached values to -1
		// forces a full param push and texture apply, because real knob values never equal -1.
		if (s_emitters == null || s_emitters.Length == 0)
		{
			s_emitters = s_fx.GetComponentsInChildren(typeof(ParticleEmitterController), true);
			s_renderers = s_fx.GetComponentsInChildren(typeof(ParticleRenderer), true);
			s_speed = -1f; s_amount = -1f; s_size = -1f; s_sizeRand = -1f;
			s_texKey = "\0";	// renderers changed; texture must be reapplied
		}
		if (s_emitters == null || s_emitters.Length == 0) return;
		// re-push the snow params ONLY when a knob actually moved
		bool paramsChanged = speed != s_speed || amount != s_amount
			|| size != s_size || sizeRand != s_sizeRand;
		// Size jitter is redrawn every frame even when no knob moved, so flake size keeps varying.
		// For example, size 2 with sizeRand 0.5 gives a size between 1 and 3.
		bool randSize = sizeRand > 0.001f;
		for (int i = 0; i < s_emitters.Length; i++)
		{
			ParticleEmitterController e = s_emitters[i] as ParticleEmitterController;
			if (e == null) continue;
			e.emit = true;
			e.bTimer = true;	// keep re-arming so it loops
			if (paramsChanged)
			{
				e.m_iGenType = ParticleEmitterController.EmitterType.eEmitter_Square;
				// "width" = the spawn plane
				e.plane = new Vector3(240f, 0f, 240f);
				// diagonal fall: slight -X/+Z drift
				e.initVelocity = new Vector3(-0.3f, -Mathf.Max(0.2f, speed), 0.3f);
				e.numberPerGeneration = Mathf.Max(1f, amount);
				e.generationsPerSecond = 30f;
				e.randomPosition = 1f;
				e.randomAngle = 1f;
				e.randomVelocity = 0.3f;
				e.randomTime = 0.01f;
				e.lifeTime = 8f;
				e.initialSize = Mathf.Max(0.01f, size);
				if (randSize)
					e.initialSize = Mathf.Max(0.01f, size
						* (1f + Random.Range(-sizeRand, sizeRand)));
			}
			else if (randSize)
			{
				e.initialSize = Mathf.Max(0.01f, size
					* (1f + Random.Range(-sizeRand, sizeRand)));
			}
		}
		if (paramsChanged)
		{
			s_speed = speed;
			s_amount = amount;
			s_size = size;
			s_sizeRand = sizeRand;
		}
		// A picker path and a list index use separate keys ("#" plus the index), so moving from a
		// path back to an index still triggers a reapply.
		string texKey = !string.IsNullOrEmpty(texPath) ? texPath
			: "#" + tex;
		if (texKey != s_texKey)
		{
			// The key is saved even when the load fails, so a missing texture is not retried every
			// frame.
			ApplyTexture(tex, texPath);
			s_texKey = texKey;
		}
	}

	static void Spawn(Transform follow)
	{
		try
		{
			MapOverlay.EnsureParticleOption();
			GameObject fx = EffectController.InstantiateEffect(309, follow.position,
				Quaternion.identity, false, null);
			if (fx == null) return;
			EffectEmitterController eec = fx.GetComponent(typeof(EffectEmitterController))
				as EffectEmitterController;
			// A maxTimer of 0 keeps the effect from expiring on its own, so only Clear removes it.
			if (eec != null) eec.maxTimer = 0f;	// weather runs until cleared
			s_fx = fx;
			s_emitters = null;
			s_renderers = null;
		}
		catch
		{
			s_fx = null;
		}
	}

	static void ApplyTexture(int tex, string texPath)
	{
		if (s_renderers == null) return;
		// a picker path always wins; 0 = the untouched original
		bool custom = !string.IsNullOrEmpty(texPath);
		string target = custom ? texPath
			: (tex > 0 && tex < kTexPaths.Length) ? kTexPaths[tex] : null;
		// Choosing 0 does not restore textures that an earlier choice replaced. It only skips the
		// replacement.
		if (target == null)
		{
			LastTexStatus = "original";
			return;					// keep the original textures
		}
		UnityEngine.Texture tx = AssetLoader.LoadCustom(target,
			typeof(UnityEngine.Texture), true, true) as UnityEngine.Texture;
		if (tx == null)
		{
			if (custom) LastTexStatus = "NOT FOUND: " + target;
			return;
		}
		for (int i = 0; i < s_renderers.Length; i++)
		{
			ParticleRenderer pr = s_renderers[i] as ParticleRenderer;
			if (pr == null || pr.material == null) continue;
			pr.material.mainTexture = tx;
			// use the full texture instead of the original atlas cells
			pr.uvTiles = new Rect[] { new Rect(0f, 0f, 1f, 1f) };
		}
		LastTexStatus = "loaded: " + tx.name;
	}

	public static void Clear()
	{
		if (s_fx != null)
		{
			Object.Destroy(s_fx);
			s_fx = null;
		}
		s_emitters = null;
		s_renderers = null;
		s_speed = -1f; s_amount = -1f; s_size = -1f; s_sizeRand = -1f;
		s_texKey = "\0";	// next spawn starts with a clean texture slate
	}
}

// --- Shader post-effects -------------------------------------------------
// Camera post effects driven by the stock ImageEffectBase pipeline, using
// a SepiaToneEffect component as host. Shaders are loaded from
// FFREffect/Shaders/: a plain Shader asset first, a material as fallback.
public static class PostFxManager
{
	public const int NONE = 0;
	public const int CHROMATIC = 1;
	public const int SCANLINE = 2;
	public const int HEATHAZE = 3;
	public const int NIGHTVISION = 4;

	/// <summary>
	/// Both arrays are indexed by effect id from 0 to 4 and must match kBase in length. Slot 0 is
	/// never used.
	/// </summary>
	static readonly Shader[] s_shader = new Shader[5];
	static readonly bool[] s_tried = new bool[5];
	static readonly string[] kBase = {
		"", "FFRChromatic", "FFRScanline", "FFRHeatHaze", "FFRNightVision",
	};
	public static string LastStatus = "";

	static Shader GetShader(int fx)
	{
		if (fx <= 0 || fx >= kBase.Length) return null;
		if (s_shader[fx] != null) return s_shader[fx];
		if (s_tried[fx]) return null;
		// The tried flag is set before loading, so a failed load is not attempted again until
		// ResetLoad.
		s_tried[fx] = true;
		string b = "FFREffect/Shaders/" + kBase[fx];
		// Each candidate path is tried first as a Shader, then as a Material whose shader is used.
		string[] cands = { b + ".shader", b, b + ".mat" };
		for (int i = 0; i < cands.Length; i++)
		{
			Shader s = AssetLoader.LoadCustom(cands[i],
				typeof(Shader), true, true) as Shader;
			if (s != null)
			{
				s_shader[fx] = s;
				LastStatus = "loaded: " + cands[i];
				return s;
			}
			Material m = AssetLoader.LoadCustom(cands[i],
				typeof(Material), true, true) as Material;
			if (m != null && m.shader != null)
			{
				s_shader[fx] = m.shader;
				LastStatus = "loaded mat: " + cands[i];
				return s_shader[fx];
			}
		}
		LastStatus = "NOT FOUND: " + kBase[fx];
		return null;
	}

	static FieldInfo s_matField;

	public static void ResetLoad()
	{
		for (int i = 0; i < 5; i++)
		{
			s_shader[i] = null;
			s_tried[i] = false;
		}
	}

	// build the material ourselves and store it in the host's private
	// m_Material field, replacing it whenever the shader differs
	static UnityEngine.Material HostMaterial(SepiaToneEffect host, Shader sh)
	{
		if (s_matField == null)
			s_matField = typeof(ImageEffectBase).GetField("m_Material",
				BindingFlags.NonPublic | BindingFlags.Instance);
		if (s_matField == null) return null;
		UnityEngine.Material mat = s_matField.GetValue(host)
			as UnityEngine.Material;
		// The host's own material is swapped for one built from the chosen shader. The old one is
		// destroyed at once so switching effects does not pile up materials.
		if (mat == null || mat.shader != sh)
		{
			if (mat != null) UnityEngine.Object.DestroyImmediate(mat);
			mat = new UnityEngine.Material(sh);
			mat.hideFlags = HideFlags.HideAndDontSave;
			s_matField.SetValue(host, mat);
		}
		return mat;
	}

	public static void Apply(Camera cam, int fx, float p1, float p2,
		float p3, float p4, Color col)
	{
		if (cam == null) return;
		SepiaToneEffect host = cam.GetComponent(typeof(SepiaToneEffect))
			as SepiaToneEffect;
		// An id of 0 or below, or a shader that cannot be found, only disables the host component,
		// which stays on the camera.
		if (fx <= 0)
		{
			if (host != null && host.enabled) host.enabled = false;
			return;
		}
		Shader sh = GetShader(fx);
		if (sh == null)
		{
			if (host != null && host.enabled) host.enabled = false;
			return;
		}
		if (host == null)
			host = cam.gameObject.AddComponent(typeof(SepiaToneEffect))
				as SepiaToneEffect;
		if (host == null) return;
		if (host.shader != sh) host.shader = sh;
		if (!host.enabled) host.enabled = true;
		UnityEngine.Material m = HostMaterial(host, sh);
		if (m == null) return;
		m.SetFloat("_P1", p1);
		m.SetFloat("_P2", p2);
		m.SetFloat("_P3", p3);
		m.SetFloat("_P4", p4);
		m.SetColor("_Col", col);
		// Time is wrapped at 1000 seconds, which keeps the float the shader receives small.
		m.SetFloat("_FFRTime", Time.time % 1000f);
	}
}

// plain camera color pass with sliders + vignette, using one cached
// GrayscaleEffect component on the camera as host.
public static class ColorGradeManager
{
	static Shader s_shader;
	static bool s_tried = false;

	static Shader GetShader()
	{
		if (s_shader != null) return s_shader;
		if (s_tried) return null;
		s_tried = true;
		for (int i = 0; i < kPaths.Length; i++)
		{
			Shader sh = AssetLoader.LoadCustom(kPaths[i], typeof(Shader),
				true, true) as Shader;
			if (sh != null)
			{
				s_shader = sh;
				LastStatus = "loaded shader: " + kPaths[i];
				return s_shader;
			}
			Material m = AssetLoader.LoadCustom(kPaths[i], typeof(Material),
				true, true) as Material;
			if (m != null && m.shader != null)
			{
				s_shader = m.shader;
				LastStatus = "loaded material: " + kPaths[i];
				return s_shader;
			}
		}
		LastStatus = "NOT FOUND under FFREffect/Shaders/";
		return null;
	}

	// forget a failed/incomplete load so the next call can retry
	public static void ResetLoad()
	{
		s_shader = null;
		s_tried = false;
	}
	// candidate asset paths, each tried as a shader and as a material
	static readonly string[] kPaths = {
		"FFREffect/Shaders/FFRColorGrade.shader",
		"FFREffect/Shaders/FFRColorGrade",
		"FFREffect/Shaders/FFRColorGrade.mat",
		"FFREffect/Shaders/ColorGrade.shader",
		"FFREffect/Shaders/ColorGrade",
		"FFREffect/Shaders/ColorGrade.mat",
	};
	public static string LastStatus = "";

	// build the material ourselves and store it in the host's private
	// m_Material field, replacing it whenever the shader differs
	static UnityEngine.Material HostMaterial(GrayscaleEffect host)
	{
		if (s_matField == null)
			s_matField = typeof(ImageEffectBase).GetField("m_Material",
				BindingFlags.NonPublic | BindingFlags.Instance);
		if (s_matField == null) return null;
		UnityEngine.Material mat = s_matField.GetValue(host)
			as UnityEngine.Material;
		// This compares against the cached s_shader, which GetShader has already set to non-null
		// by the time Apply reaches this point.
		if (mat == null || mat.shader != s_shader)
		{
			if (mat != null) UnityEngine.Object.DestroyImmediate(mat);
			mat = new UnityEngine.Material(s_shader);
			mat.hideFlags = HideFlags.HideAndDontSave;
			s_matField.SetValue(host, mat);
		}
		return mat;
	}
	static FieldInfo s_matField;

	public static void Apply(Camera cam, bool on, float sat, float con,
		float bri, Color tint, float tintAmt, float vig, float vigSoft)
	{
		if (cam == null) return;
		GrayscaleEffect host = cam.GetComponent(typeof(GrayscaleEffect))
			as GrayscaleEffect;
		if (!on)
		{
			if (host != null && host.enabled) host.enabled = false;
			return;
		}
		Shader sh = GetShader();
		if (sh == null)
		{
			if (host != null && host.enabled) host.enabled = false;
			return;
		}
		if (host == null)
			host = cam.gameObject.AddComponent(typeof(GrayscaleEffect))
				as GrayscaleEffect;
		if (host == null) return;
		if (host.shader != sh) host.shader = sh;
		if (!host.enabled) host.enabled = true;
		UnityEngine.Material m = HostMaterial(host);
		if (m == null) return;
		m.SetFloat("_Sat", sat);
		m.SetFloat("_Con", con);
		m.SetFloat("_Bri", bri);
		m.SetColor("_Tint", tint);
		m.SetFloat("_TintAmt", tintAmt);
		m.SetFloat("_Vig", vig);
		m.SetFloat("_VigSoft", vigSoft);
	}
}
