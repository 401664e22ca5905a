/*
 * Keeps the game's player settings for graphics, sound, on-screen display, text colours and social
 * permissions, stores them in PlayerPrefs, and pushes them into the engine. Each group lives in a
 * nested class with the same shape: Load reads keys and falls back to the current field values,
 * CopyFrom copies fields between instances, Apply sends values to the engine, and Save writes keys
 * back. The static class holds one live instance and one backup instance per group. Push and Pop
 * copy between the live and backup instances, so an options screen can undo edits. Load runs
 * Apply, and Apply runs Save, so loading also writes every key back to PlayerPrefs.
 */
using UnityEngine;
using System;

public class cnOption
{
	/// <summary>
	/// Set to true at the end of every graphic Apply so other code can see that cull distances
	/// changed. Nothing in this class clears it.
	/// </summary>
	public static bool bResetCulls;
	/// <summary>
	/// A fixed table of 24 colours, built once in the static constructor. The three-argument Color
	/// constructor gives each entry an alpha of 1.
	/// </summary>
	public static Color[] arrayColor;
	/// <summary>
	/// Live settings that the game reads and the options screen edits. The static Load, Apply and
	/// Save act on these.
	/// </summary>
	public static cnGraphicOption graphicOption;
	public static cnSoundOption soundOption;
	public static cnDisplayOption displayOption;
	public static cnTextColorOption textOption;
	public static cnSocialOption socialOption;
	/// <summary>
	/// Snapshot instances used only by Push and Pop. They are separate objects, so a snapshot
	/// copies values instead of sharing references with the live settings.
	/// </summary>
	public static cnGraphicOption Backup_graphicOption;
	public static cnSoundOption Backup_soundOption;
	public static cnDisplayOption Backup_displayOption;
	public static cnTextColorOption Backup_textOption;
	public static cnSocialOption Backup_socialOption;

	/// <summary>
	/// Runs once, before the first use of any static member, so every live and backup instance
	/// exists before Load, Push or any getter is called.
	/// </summary>
	static cnOption ()
	{
		Color[] array = new Color[24] {
			new Color(1f, 0f, 0f),
			new Color(1f, 0.6f, 0f),
			new Color(0.5f, 0.66f, 0f),
			new Color(0f, 0.39f, 0f),
			new Color(0f, 0.47f, 0.47f),
			new Color(0.5f, 0f, 0.5f),
			new Color(1f, 1f, 0f),
			new Color(0f, 0f, 0f),
			new Color(1f, 0f, 1f),
			new Color(1f, 0.78f, 0f),
			new Color(1f, 1f, 0f),
			new Color(0f, 1f, 0f),
			new Color(0f, 1f, 1f),
			new Color(0f, 0.7f, 1f),
			new Color(0.56f, 0.12f, 0.35f),
			new Color(0.39f, 0.39f, 0.39f),
			new Color(1f, 0.6f, 0.8f),
			new Color(1f, 0.8f, 0.6f),
			new Color(1f, 1f, 0.6f),
			new Color(0.8f, 1f, 0.8f),
			new Color(0.8f, 1f, 1f),
			new Color(0.6f, 0.8f, 1f),
			new Color(0.8f, 0.6f, 1f),
			new Color(1f, 1f, 1f)
		};
		arrayColor = array;
		graphicOption = new cnGraphicOption ();
		soundOption = new cnSoundOption ();
		displayOption = new cnDisplayOption ();
		textOption = new cnTextColorOption ();
		socialOption = new cnSocialOption ();
		Backup_graphicOption = new cnGraphicOption ();
		Backup_soundOption = new cnSoundOption ();
		Backup_displayOption = new cnDisplayOption ();
		Backup_textOption = new cnTextColorOption ();
		Backup_socialOption = new cnSocialOption ();
	}

	/// <summary>
	/// The SetValue and GetValue overloads are thin PlayerPrefs wrappers. C# picks the overload
	/// from the static type of the second argument, and that type decides the storage form: ints
	/// and enums go in as ints, floats as floats, and strings and bools as strings.
	/// </summary>
	public static void SetValue (string key, int iFlag)
	{
		PlayerPrefs.SetInt (key, iFlag);
	}

	public static void SetValue (string key, float fFlag)
	{
		PlayerPrefs.SetFloat (key, fFlag);
	}

	public static void SetValue (string key, DetailLevel eValue)
	{
		PlayerPrefs.SetInt (key, (int)eValue);
	}

	public static void SetValue (string key, ShadowDetail eValue)
	{
		PlayerPrefs.SetInt (key, (int)eValue);
	}

	public static void SetValue (string key, TextureQuality eValue)
	{
		PlayerPrefs.SetInt (key, (int)eValue);
	}

	/// <summary>
	/// Bools are stored as the strings "true" and "false", not as ints. A key written this way must
	/// be read back with the bool GetValue overload.
	/// </summary>
	public static void SetValue (string key, bool bFlag)
	{
		if (bFlag) {
			PlayerPrefs.SetString (key, "true");
		} else {
			PlayerPrefs.SetString (key, "false");
		}
	}

	public static void SetValue (string key, string value)
	{
		PlayerPrefs.SetString (key, value);
	}

	public static int GetValue (string key, int iFlag)
	{
		return PlayerPrefs.GetInt (key, iFlag);
	}

	public static float GetValue (string key, float fFlag)
	{
		return PlayerPrefs.GetFloat (key, fFlag);
	}

	/// <summary>
	/// The enum is stored as its int. Enum.ToObject does not validate the value, so an out-of-range
	/// stored int comes back as an unnamed enum value instead of throwing.
	/// </summary>
	public static TextureQuality GetValue (string key, TextureQuality eValue)
	{
		int value = PlayerPrefs.GetInt (key, (int)eValue);
		return (TextureQuality)Enum.ToObject (typeof(TextureQuality), value);
	}

	public static DetailLevel GetValue (string key, DetailLevel eValue)
	{
		int value = PlayerPrefs.GetInt (key, (int)eValue);
		return (DetailLevel)Enum.ToObject (typeof(DetailLevel), value);
	}

	public static ShadowDetail GetValue (string key, ShadowDetail eValue)
	{
		int value = PlayerPrefs.GetInt (key, (int)eValue);
		return (ShadowDetail)Enum.ToObject (typeof(ShadowDetail), value);
	}

	/// <summary>
	/// The default is turned into its string form so PlayerPrefs can return it for a missing key.
	/// Any stored text other than exactly "true" reads as false.
	/// </summary>
	public static bool GetValue (string key, bool bFlag)
	{
		string b = "false";
		if (bFlag) {
			b = "true";
		}
		return PlayerPrefs.GetString (key, b) == "true";
	}

	public static string GetValue (string key, string str)
	{
		return PlayerPrefs.GetString (key, str);
	}

	/// <summary>
	/// Takes a snapshot of the live settings before editing. Neither Push nor Pop calls Apply or
	/// Save, so after a Pop the caller must call Apply to put the restored values back into effect.
	/// </summary>
	public static void Push ()
	{
		Backup_displayOption.CopyFrom (displayOption);
		Backup_graphicOption.CopyFrom (graphicOption);
		Backup_socialOption.CopyFrom (socialOption);
		Backup_soundOption.CopyForm (soundOption);
		Backup_textOption.CopyFrom (textOption);
	}

	public static void Pop ()
	{
		displayOption.CopyFrom (Backup_displayOption);
		graphicOption.CopyFrom (Backup_graphicOption);
		socialOption.CopyFrom (Backup_socialOption);
		soundOption.CopyForm (Backup_soundOption);
		textOption.CopyFrom (Backup_textOption);
	}

	/// <summary>
	/// Writes only to PlayerPrefs; the engine is not touched.
	/// </summary>
	public static void Save ()
	{
		displayOption.Save ();
		graphicOption.Save ();
		socialOption.Save ();
		soundOption.Save ();
		textOption.Save ();
	}

	/// <summary>
	/// Each group reads its keys, using its current field values as fallbacks. Apply then pushes
	/// everything to the engine, and because Apply ends with Save, the loaded values are written
	/// straight back.
	/// </summary>
	public static void Load ()
	{
		displayOption.Load ();
		graphicOption.Load ();
		socialOption.Load ();
		soundOption.Load ();
		textOption.Load ();
		Apply ();
	}

	/// <summary>
	/// Applies each group to the engine and then persists all of them. The per-instance Apply
	/// methods do not save, so only this path and the instance Save calls write to PlayerPrefs.
	/// </summary>
	public static void Apply ()
	{
		displayOption.Apply ();
		graphicOption.Apply ();
		socialOption.Apply ();
		soundOption.Apply ();
		textOption.Apply ();
		Save ();
	}

	public static void RegisterDesktopResolution ()
	{
		graphicOption.RegisterDesktopResolution ();
	}

	public static void ToggleScreen ()
	{
		graphicOption.ToggleFullScreen ();
	}

	/// <summary>
	/// User-facing graphics choices: resolution, detail preset, visibility, effect toggles, shadows
	/// and texture size. It also holds cull distances derived from visibility and the shader lists
	/// whose LOD limits Apply toggles.
	/// </summary>
	public class cnGraphicOption
	{
		public int iScreenWidth = 1024;
		public int iScreenHeight = 768;
		public bool bWindow = true;
		public DetailLevel eDetailLevel = DetailLevel.Balanced;
		public float fVisibility = 0.5f;
		public int iParticleEffect = 2;
		public int iRenderScale = 1;
		/// <summary>
		/// Indexed by iParticleEffect, which SetDetailLevel keeps between 0 and 3. For example, the
		/// default value of 2 gives 6000.
		/// </summary>
		public int[] particleCountLimits = new int[4] {
			2000,
			4000,
			6000,
			8000
		};
		public bool bToonShading = true;
		public bool bGlow = true;
		public bool bFade = true;
		public bool bDynamicOpt = true;
		public bool bSoftVegetation = true;
		public bool bAnisotropicFiltering = true;
		public ShadowDetail eShadowDetail = ShadowDetail.AllCharacters;

		/// <summary>
		/// Each of these five-step tables is indexed by Mathf.RoundToInt(fVisibility * 4) in Apply,
		/// so visibility 0 selects the first entry and 1 selects the last.
		/// </summary>
		private float[] cameraCulls = new float[5] {
			100f,
			200f,
			300f,
			450f,
			600f
		};

		private float[] terrainCulls = new float[5] {
			100f,
			200f,
			300f,
			450f,
			600f
		};

		private float[] defaultObjectCulls = new float[5] {
			50f,
			100f,
			175f,
			265f,
			350f
		};

		private float[] largeObjectCulls = new float[5] {
			100f,
			200f,
			300f,
			450f,
			600f
		};

		private float[] smallObjectCulls = new float[5] {
			35f,
			75f,
			130f,
			195f,
			260f
		};

		private float[] tinyObjectCulls = new float[5] {
			20f,
			40f,
			75f,
			110f,
			150f
		};

		private float[] playerCulls = new float[5] {
			30f,
			65f,
			125f,
			185f,
			250f
		};

		private float[] npcCulls = new float[5] {
			30f,
			60f,
			120f,
			180f,
			240f
		};

		private float[] nanoCulls = new float[5] {
			20f,
			40f,
			75f,
			110f,
			150f
		};

		private float[] detailObjectCulls = new float[5] {
			0f,
			40f,
			80f,
			120f,
			160f
		};

		private float[] baseMapDistances = new float[5] {
			40f,
			75f,
			150f,
			225f,
			300f
		};

		private float[] heightMapPixelErrors = new float[5] {
			80f,
			60f,
			40f,
			10f,
			5f
		};

		/// <summary>
		/// These fields start at the values for visibility 0.5 and are recomputed by Apply from the
		/// tables above. Some results are also scaled there, so at the same visibility they can
		/// differ from these initial values.
		/// </summary>
		public float cameraCull = 300f;

		public float terrainCull = 300f;

		public float defaultObjectCull = 175f;

		public float largeObjectCull = 300f;

		public float smallObjectCull = 130f;

		public float tinyObjectCull = 75f;

		public float playerCull = 125f;

		public float npcCull = 120f;

		public float nanoCull = 75f;

		public float detailObjectCull = 80f;

		public float basemapDistance = 150f;

		public float heightmapPixelError = 20f;

		public TextureQuality eTextureQuality;

		/// <summary>
		/// Filled by RegisterDesktopResolution and read by FindBestResolution, which uses it for
		/// the aspect test and as a fallback.
		/// </summary>
		public Resolution desktopResolution;

		/// <summary>
		/// Shaders looked up by name in Apply. Their maximumLOD is set to 300 when toon shading is
		/// on and 0 when it is off.
		/// </summary>
		private static string[] toonShaders = new string[13] {
			"SkinnedToonShading",
			"SkinnedToonShading_blendOneOne",
			"SkinnedToonShading_blendSrcalphaInvsrcalpha",
			"SkinnedToonShading_blendSrcalphaInvsrcalpha_cullOff",
			"SkinnedToonShading_blendSrcalphaInvsrcalphaTest",
			"SkinnedToonShading_blendSrcalphaInvsrcalphaTest_cullOff",
			"SkinnedToonShading_cullOff",
			"SkinnedToonShading_vertexColorAD",
			"SkinnedToonShadingWithOutline",
			"ToonShading",
			"ToonShading_blendOneOne",
			"ToonShading_blendSrcalphaInvsrcalpha",
			"ToonShading_blendSrcalphaInvsrcalphaTest"
		};

		private static string[] fadeShaders = new string[16] {
			"normal_blendSrcalphaInvsrcalpha_fade_tiny",
			"normal_blendSrcalphaInvsrcalpha_cullOff_fade_tiny",
			"normal_blendSrcalphaInvsrcalpha_vertexColorAD_fade_tiny",
			"normal_blendSrcalphaInvsrcalpha_cullOff_vertexColorAD_fade_tiny",
			"normal_blendSrcalphaInvsrcalpha_fade_small",
			"normal_blendSrcalphaInvsrcalpha_cullOff_fade_small",
			"normal_blendSrcalphaInvsrcalpha_vertexColorAD_fade_small",
			"normal_blendSrcalphaInvsrcalpha_cullOff_vertexColorAD_fade_small",
			"normal_blendSrcalphaInvsrcalpha_fade_normal",
			"normal_blendSrcalphaInvsrcalpha_cullOff_fade_normal",
			"normal_blendSrcalphaInvsrcalpha_vertexColorAD_fade_normal",
			"normal_blendSrcalphaInvsrcalpha_cullOff_vertexColorAD_fade_normal",
			"normal_blendSrcalphaInvsrcalpha_fade_huge",
			"normal_blendSrcalphaInvsrcalpha_cullOff_fade_huge",
			"normal_blendSrcalphaInvsrcalpha_vertexColorAD_fade_huge",
			"normal_blendSrcalphaInvsrcalpha_cullOff_vertexColorAD_fade_huge"
		};

		private static string[] treeAndFadeShaders = new string[12] {
			"normal_blendSrcalphaInvsrcalphaTest_fade_tiny",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_fade_tiny",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_vertexColorAD_fade_tiny",
			"normal_blendSrcalphaInvsrcalphaTest_fade_small",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_fade_small",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_vertexColorAD_fade_small",
			"normal_blendSrcalphaInvsrcalphaTest_fade_normal",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_fade_normal",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_vertexColorAD_fade_normal",
			"normal_blendSrcalphaInvsrcalphaTest_fade_huge",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_fade_huge",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_vertexColorAD_fade_huge"
		};

		private static string[] treeShaders = new string[7] {
			"normal_blendSrcalphaInvsrcalphaTest",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_fade",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_vertexColorAD",
			"normal_blendSrcalphaInvsrcalphaTest_cullOff_vertexColorAD_fade",
			"normal_blendSrcalphaInvsrcalphaTest_fade",
			"normal_blendSrcalphaInvsrcalphaTest_vertexColorAD"
		};

		/// <summary>
		/// ShadowDetail.PlayerOnly is 0, the lowest value, so both defined levels pass this test.
		/// </summary>
		public bool GetOwnPlayerShadow ()
		{
			if (eShadowDetail >= ShadowDetail.PlayerOnly) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// True only for AllCharacters, which SetDetailLevel picks for every preset above
		/// GoodPerformance.
		/// </summary>
		public bool GetPlayerShadows ()
		{
			if (eShadowDetail == ShadowDetail.AllCharacters) {
				return true;
			}
			return false;
		}

		public bool GetNpcShadows ()
		{
			if (eShadowDetail == ShadowDetail.AllCharacters) {
				return true;
			}
			return false;
		}

		public bool GetToonShading ()
		{
			return bToonShading;
		}

		public bool GetGlow ()
		{
			return bGlow;
		}

		public bool GetFade ()
		{
			return bFade;
		}

		public bool GetDynamicOpt ()
		{
			return bDynamicOpt;
		}

		public bool GetSoftVegetation ()
		{
			return bSoftVegetation;
		}

		public float GetDetailObjectCull ()
		{
			return detailObjectCull;
		}

		public float GetBasemapDistance ()
		{
			return basemapDistance;
		}

		public float GetHeightMapPixelError ()
		{
			return heightmapPixelError;
		}

		public float GetCameraCull ()
		{
			return cameraCull;
		}

		public float GetTerrainCull ()
		{
			return terrainCull;
		}

		public float GetDefaultObjectCull ()
		{
			return defaultObjectCull;
		}

		public float GetLargeObjectCull ()
		{
			return largeObjectCull;
		}

		public float GetSmallObjectCull ()
		{
			return smallObjectCull;
		}

		public float GetTinyObjectCull ()
		{
			return tinyObjectCull;
		}

		public float GetPlayerCull ()
		{
			return playerCull;
		}

		public float GetNpcCull ()
		{
			return npcCull;
		}

		public float GetNanoCull ()
		{
			return nanoCull;
		}

		/// <summary>
		/// iParticleEffect is used as an index without a range check, so any value outside 0 to 3
		/// throws IndexOutOfRangeException.
		/// </summary>
		public int GetCurrentParticleLimit ()
		{
			return particleCountLimits [iParticleEffect];
		}

		public void RegisterDesktopResolution ()
		{
			desktopResolution = Screen.currentResolution;
		}

		/// <summary>
		/// Builds a fresh instance, applies the preset matching this machine's hardware to it, and
		/// copies the result into this instance before applying it to the engine. The resolution
		/// therefore falls back to the 1024x768 windowed initializer.
		/// </summary>
		public void Default ()
		{
			cnGraphicOption cnGraphicOption = new cnGraphicOption ();
			cnGraphicOption.SetDetailLevel (cnGraphicOption.GetCurrentLevel ());
			CopyFrom (cnGraphicOption);
			Apply ();
		}

		public void Apply ()
		{
			// Clamps visibility to 0..1 so the table index in the steps below stays within 0 to 4.
			if (fVisibility > 1f) {
				fVisibility = 1f;
			} else if (fVisibility < 0f) {
				fVisibility = 0f;
			}
			Console.WriteLine ("Setting resolution " + iScreenWidth + " " + iScreenHeight + " to " + ((!bWindow) ? "Fullscreen" : "Windowed"));
			// Windowed mode always sets the resolution. Fullscreen mode calls SetResolution only
			// when the size or the fullscreen flag actually differs, which avoids a redundant mode
			// switch.
			if (bWindow) {
				Screen.SetResolution (iScreenWidth, iScreenHeight, fullscreen: false);
			} else if (Screen.currentResolution.width != iScreenWidth || Screen.currentResolution.height != iScreenHeight || !Screen.fullScreen) {
				Screen.SetResolution (iScreenWidth, iScreenHeight, fullscreen: true);
			}
			Console.WriteLine ("After Setting resolution " + iScreenWidth + " " + iScreenHeight + " to " + ((!bWindow) ? "Fullscreen" : "Windowed") + " " + Screen.fullScreen);
			// Reads the distances from a new instance, so the values always come from the field
			// initializers. Only the table length is taken from this instance.
			cnGraphicOption cnGraphicOption = new cnGraphicOption ();
			// Worked example: fVisibility 0.75 gives RoundToInt(3.0) = 3, so cameraCull is 450.
			// Mathf.RoundToInt rounds halves to even, so 0.625 (2.5) picks index 2.
			cameraCull = cnGraphicOption.cameraCulls [Mathf.RoundToInt (fVisibility * (float)(cameraCulls.Length - 1))];
			// Several distances are scaled down after lookup. At visibility 0.5 (index 2), terrain
			// gives 300 × 0.9 = 270, tiny objects give 75 × 0.8 = 60, detail objects give 80 × 0.6
			// = 48, and the base map gives 150 × 0.4 = 60.
			terrainCull = cnGraphicOption.terrainCulls [Mathf.RoundToInt (fVisibility * (float)(terrainCulls.Length - 1))] * 0.9f;
			defaultObjectCull = cnGraphicOption.defaultObjectCulls [Mathf.RoundToInt (fVisibility * (float)(defaultObjectCulls.Length - 1))] * 0.9f;
			largeObjectCull = cnGraphicOption.largeObjectCulls [Mathf.RoundToInt (fVisibility * (float)(largeObjectCulls.Length - 1))] * 0.9f;
			smallObjectCull = cnGraphicOption.smallObjectCulls [Mathf.RoundToInt (fVisibility * (float)(smallObjectCulls.Length - 1))] * 0.9f;
			tinyObjectCull = cnGraphicOption.tinyObjectCulls [Mathf.RoundToInt (fVisibility * (float)(tinyObjectCulls.Length - 1))] * 0.8f;
			playerCull = cnGraphicOption.playerCulls [Mathf.RoundToInt (fVisibility * (float)(playerCulls.Length - 1))];
			npcCull = cnGraphicOption.npcCulls [Mathf.RoundToInt (fVisibility * (float)(npcCulls.Length - 1))];
			nanoCull = cnGraphicOption.nanoCulls [Mathf.RoundToInt (fVisibility * (float)(nanoCulls.Length - 1))];
			detailObjectCull = cnGraphicOption.detailObjectCulls [Mathf.RoundToInt (fVisibility * (float)(detailObjectCulls.Length - 1))] * 0.6f;
			basemapDistance = cnGraphicOption.baseMapDistances [Mathf.RoundToInt (fVisibility * (float)(baseMapDistances.Length - 1))] * 0.4f;
			// Shader.Find returns null for a name that is not loaded, and the bool test skips it.
			// A shader only uses subshaders whose LOD is at or below maximumLOD, so 0 limits it to
			// its lowest variants.
			string[] array = toonShaders;
			int num = array.Length;
			for (int i = 0; i < num; i++) {
				Shader shader = Shader.Find (array [i]);
				if ((bool)shader) {
					shader.maximumLOD = ((!bToonShading) ? 0 : 300);
				}
			}
			// Cached shaders are matched by name instead of by the fixed list. Names containing
			// "Toon" or "toon", or ending in "_plr", get the same LOD rule as the list above.
			Shader[] cachedShaders = CustomResourceHandler.GetCachedShaders ();
			int num2 = cachedShaders.Length;
			for (int j = 0; j < num2; j++) {
				Shader shader2 = cachedShaders [j];
				if (!(shader2 != null)) {
					continue;
				}
				string name = shader2.name;
				if (name.Contains ("Toon") || name.Contains ("toon") || name.EndsWith ("_plr")) {
					shader2.maximumLOD = ((!bToonShading) ? 0 : 300);
				}
			}
			// Fade-variant shaders are switched the same way, but controlled by bFade.
			string[] array2 = fadeShaders;
			int num3 = array2.Length;
			for (int k = 0; k < num3; k++) {
				Shader shader3 = Shader.Find (array2 [k]);
				if ((bool)shader3) {
					shader3.maximumLOD = ((!bFade) ? 0 : 300);
				}
			}
			// Matrix4x4's single-int indexer is column-major (index = row + column × 4). Indices
			// 0, 4, 8 and 12 clear row 0, and 1, 5, 9 and 13 clear row 1, while rows 2 and 3 keep
			// their identity values.
			Matrix4x4 matrix4x = Matrix4x4.identity;
			matrix4x [0] = 0f;
			matrix4x [4] = 0f;
			matrix4x [8] = 0f;
			matrix4x [12] = 0f;
			matrix4x [1] = 0f;
			matrix4x [5] = 0f;
			matrix4x [9] = 0f;
			matrix4x [13] = 0f;
			// Puts -1/distance in row 0, column 2, so row 0 applied to a point gives -z/distance.
			// For example, tinyObjectCull 60 gives -0.0167. The cull tables have no zero entries,
			// so the division is always defined. Matrix4x4 is a struct passed by value, so reusing
			// it for the next global does not change the one already set.
			matrix4x [8] = -1f / tinyObjectCull;
			Shader.SetGlobalMatrix ("_FogMatrixTiny", matrix4x);
			matrix4x [8] = -1f / smallObjectCull;
			Shader.SetGlobalMatrix ("_FogMatrixSmall", matrix4x);
			matrix4x [8] = -1f / defaultObjectCull;
			Shader.SetGlobalMatrix ("_FogMatrixNormal", matrix4x);
			matrix4x [8] = -1f / largeObjectCull;
			Shader.SetGlobalMatrix ("_FogMatrixHuge", matrix4x);
			// Four outcomes: soft vegetation with fade gives 300, soft vegetation without fade
			// 100, no soft vegetation with fade 200, and neither 0.
			string[] array3 = treeAndFadeShaders;
			int num4 = array3.Length;
			for (int l = 0; l < num4; l++) {
				Shader shader4 = Shader.Find (array3 [l]);
				if ((bool)shader4) {
					if (bSoftVegetation) {
						shader4.maximumLOD = ((!bFade) ? 100 : 300);
					} else {
						shader4.maximumLOD = ((!bFade) ? 0 : 200);
					}
				}
			}
			string[] array4 = treeShaders;
			int num5 = array4.Length;
			for (int m = 0; m < num5; m++) {
				Shader shader5 = Shader.Find (array4 [m]);
				if ((bool)shader5) {
					shader5.maximumLOD = ((!bSoftVegetation) ? 0 : 300);
				}
			}
			QualitySettings.softVegetation = bSoftVegetation;
			QualitySettings.anisotropicFiltering = ((!bAnisotropicFiltering) ? AnisotropicFiltering.Disable : AnisotropicFiltering.Enable);
			// masterTextureLimit drops that many top mip levels: 0 is full size, 1 is half and 2
			// is quarter. Low and any unnamed value fall to the last branch.
			if (eTextureQuality == TextureQuality.High) {
				QualitySettings.masterTextureLimit = 0;
			} else if (eTextureQuality == TextureQuality.Medium) {
				QualitySettings.masterTextureLimit = 1;
			} else {
				QualitySettings.masterTextureLimit = 2;
			}
			// Observers are notified only after every engine setting above has been written, so
			// they see the final state.
			OptionObserver.NotifySettingChange ();
			cnOption.bResetCulls = true;
		}

		/// <summary>
		/// Only acts while windowed, the state ToggleFullScreen calls it from before switching to
		/// fullscreen. It changes only the stored width and height, and Apply or ToggleFullScreen
		/// makes them take effect.
		/// </summary>
		public void FindBestResolution ()
		{
			if (bWindow) {
				float num = 4f / 3f;
				// If RegisterDesktopResolution was never called, width and height are 0. Then 0/0
				// is NaN, the comparison is false, and the 1024x768 branch is taken.
				if ((float)desktopResolution.width / (float)desktopResolution.height > num) {
					Resolution[] resolutions = Screen.resolutions;
					Resolution[] array = resolutions;
					foreach (Resolution resolution in array) {
						// Takes the first listed mode that is wider than 4:3 and between 1000 and
						// 1300 pixels wide. For example, on a 1920x1080 desktop, a listed 1280x720
						// mode qualifies. If none does, the full desktop size is used.
						if ((float)resolution.width / (float)resolution.height > num && resolution.width > 1000 && resolution.width < 1300) {
							SetResolution (resolution, bWindow);
							return;
						}
					}
					SetResolution (desktopResolution, bWindow);
				} else {
					SetResolution (1024, 768, bWindow);
				}
			}
		}

		/// <summary>
		/// The best resolution is chosen before bWindow flips, so the search runs only when leaving
		/// windowed mode. Only the graphics group is saved here.
		/// </summary>
		public void ToggleFullScreen ()
		{
			FindBestResolution ();
			bWindow = !bWindow;
			Console.WriteLine ("Setting resolution " + iScreenWidth + " " + iScreenHeight + " to " + ((!bWindow) ? "Fullscreen" : "Windowed"));
			if (bWindow) {
				Screen.SetResolution (iScreenWidth, iScreenHeight, fullscreen: false);
			} else if (Screen.currentResolution.width != iScreenWidth || Screen.currentResolution.height != iScreenHeight || !Screen.fullScreen) {
				Screen.SetResolution (iScreenWidth, iScreenHeight, fullscreen: true);
			}
			Save ();
		}

		/// <summary>
		/// Stores the values only; nothing reaches the screen until Apply or ToggleFullScreen runs.
		/// </summary>
		public void SetResolution (Resolution r, bool windowed)
		{
			bWindow = windowed;
			iScreenWidth = r.width;
			iScreenHeight = r.height;
		}

		public void SetResolution (int x, int y, bool windowed)
		{
			bWindow = windowed;
			iScreenWidth = x;
			iScreenHeight = y;
		}

		/// <summary>
		/// Picks a preset from hardware, with memory sizes in megabytes. For example, 1024 MB of
		/// graphics memory, 1500 MB of system memory and 4 cores fail the first test on system
		/// memory and match the second, giving GoodQuality.
		/// </summary>
		public DetailLevel GetCurrentLevel ()
		{
			if (SystemInfo.graphicsMemorySize >= 512 && SystemInfo.systemMemorySize >= 2000 && SystemInfo.processorCount >= 2) {
				return DetailLevel.BestQuality;
			}
			if (SystemInfo.graphicsMemorySize >= 512 && SystemInfo.processorCount >= 2) {
				return DetailLevel.GoodQuality;
			}
			if (SystemInfo.graphicsMemorySize >= 512 && SystemInfo.systemMemorySize >= 2000) {
				return DetailLevel.Balanced;
			}
			if (SystemInfo.processorCount >= 2) {
				return DetailLevel.Balanced;
			}
			if (SystemInfo.graphicsMemorySize >= 256) {
				return DetailLevel.GoodPerformance;
			}
			return DetailLevel.BestPerformance;
		}

		/// <summary>
		/// Custom matches no branch, so passing it only records the level and leaves every other
		/// field as it is. The fields are set here and take effect only on the next Apply.
		/// </summary>
		public void SetDetailLevel (DetailLevel eValue)
		{
			eDetailLevel = eValue;
			if (eDetailLevel == DetailLevel.BestQuality) {
				fVisibility = 1f;
				iParticleEffect = 3;
				bToonShading = true;
				bGlow = true;
				bAnisotropicFiltering = true;
				bFade = true;
				bSoftVegetation = true;
				eShadowDetail = ShadowDetail.AllCharacters;
				eTextureQuality = TextureQuality.High;
			}
			if (eDetailLevel == DetailLevel.GoodQuality) {
				fVisibility = 0.75f;
				iParticleEffect = 3;
				bToonShading = true;
				bGlow = true;
				bAnisotropicFiltering = true;
				bFade = true;
				bSoftVegetation = true;
				eShadowDetail = ShadowDetail.AllCharacters;
				eTextureQuality = TextureQuality.High;
			}
			if (eDetailLevel == DetailLevel.Balanced) {
				fVisibility = 0.5f;
				iParticleEffect = 2;
				bToonShading = true;
				bGlow = true;
				bAnisotropicFiltering = true;
				bFade = true;
				bSoftVegetation = false;
				eShadowDetail = ShadowDetail.AllCharacters;
				eTextureQuality = TextureQuality.High;
			}
			if (eDetailLevel == DetailLevel.GoodPerformance) {
				fVisibility = 0.25f;
				iParticleEffect = 1;
				bToonShading = true;
				bGlow = true;
				bAnisotropicFiltering = false;
				bFade = false;
				bSoftVegetation = false;
				eShadowDetail = ShadowDetail.PlayerOnly;
				eTextureQuality = TextureQuality.High;
			}
			if (eDetailLevel == DetailLevel.BestPerformance) {
				fVisibility = 0f;
				iParticleEffect = 0;
				bToonShading = false;
				bGlow = false;
				bAnisotropicFiltering = false;
				bFade = false;
				bSoftVegetation = false;
				eShadowDetail = ShadowDetail.PlayerOnly;
				eTextureQuality = TextureQuality.High;
			}
		}

		/// <summary>
		/// Each setter, except those for dynamic optimization and render scale, marks the level
		/// Custom when the value actually changes. Setting the same value keeps the current preset.
		/// </summary>
		public void SetVisibility (float fValue)
		{
			if (fValue != fVisibility) {
				eDetailLevel = DetailLevel.Custom;
			}
			fVisibility = fValue;
		}

		public void SetParticleEffectDensity (int iValue)
		{
			if (iValue != iParticleEffect) {
				eDetailLevel = DetailLevel.Custom;
			}
			iParticleEffect = iValue;
		}

		public void SetToonShading (bool bValue)
		{
			if (bValue != bToonShading) {
				eDetailLevel = DetailLevel.Custom;
			}
			bToonShading = bValue;
		}

		public void SetGlow (bool bValue)
		{
			if (bValue != bGlow) {
				eDetailLevel = DetailLevel.Custom;
			}
			bGlow = bValue;
		}

		public void SetAnisotropicFiltering (bool bValue)
		{
			if (bValue != bAnisotropicFiltering) {
				eDetailLevel = DetailLevel.Custom;
			}
			bAnisotropicFiltering = bValue;
		}

		public void SetFade (bool bValue)
		{
			if (bValue != bFade) {
				eDetailLevel = DetailLevel.Custom;
			}
			bFade = bValue;
		}

		public void SetDynamicOpt (bool bValue)
		{
			bDynamicOpt = bValue;
		}

		public void SetRenderScale (int iValue)
		{
			if (iValue != iRenderScale) {
				Logger.Log ("SetRenderScale: " + iValue);
			}
			iRenderScale = iValue;
		}

		public void SetSoftVegetation (bool bValue)
		{
			if (bValue != bSoftVegetation) {
				eDetailLevel = DetailLevel.Custom;
			}
			bSoftVegetation = bValue;
		}

		public void SetShadowLevel (ShadowDetail eValue)
		{
			if (eValue != eShadowDetail) {
				eDetailLevel = DetailLevel.Custom;
			}
			eShadowDetail = eValue;
		}

		public void SetTextureQuality (TextureQuality eValue)
		{
			if (eValue != eTextureQuality) {
				eDetailLevel = DetailLevel.Custom;
			}
			eTextureQuality = eValue;
		}

		/// <summary>
		/// Copies the user-chosen fields only. Cull distances are left alone because Apply
		/// recomputes them from fVisibility.
		/// </summary>
		public void CopyFrom (cnGraphicOption option)
		{
			iScreenHeight = option.iScreenHeight;
			iScreenWidth = option.iScreenWidth;
			bWindow = option.bWindow;
			eDetailLevel = option.eDetailLevel;
			fVisibility = option.fVisibility;
			iParticleEffect = option.iParticleEffect;
			bToonShading = option.bToonShading;
			bGlow = option.bGlow;
			bAnisotropicFiltering = option.bAnisotropicFiltering;
			bFade = option.bFade;
			bSoftVegetation = option.bSoftVegetation;
			eShadowDetail = option.eShadowDetail;
			eTextureQuality = option.eTextureQuality;
			bDynamicOpt = true;
		}

		/// <summary>
		/// Keys must match those in Load exactly. Renaming one orphans the stored value, and the
		/// default is used instead.
		/// </summary>
		public void Save ()
		{
			SetValue ("Screen Width", iScreenWidth);
			SetValue ("Screen Height", iScreenHeight);
			SetValue ("Window", bWindow);
			SetValue ("Detail Level", eDetailLevel);
			SetValue ("Visibility", fVisibility);
			SetValue ("Particle Effect", iParticleEffect);
			SetValue ("Toon shading", bToonShading);
			SetValue ("Glow", bGlow);
			SetValue ("AnisotropicFiltering", bAnisotropicFiltering);
			SetValue ("Fade", bFade);
			SetValue ("Soft Vegetation", bSoftVegetation);
			SetValue ("Shadow Detail", eShadowDetail);
			SetValue ("Texture Quality", TextureQuality.High);
			SetValue ("Dynamic Optimization", bDynamicOpt);
		}

		/// <summary>
		/// Loads without applying; the static Load applies afterwards.
		/// </summary>
		public void Load ()
		{
			// Sets the hardware preset first so that every key missing from PlayerPrefs falls back
			// to a value suited to this machine. The stored fields then override it one by one.
			SetDetailLevel (GetCurrentLevel ());
			iScreenWidth = GetValue ("Screen Width", iScreenWidth);
			iScreenHeight = GetValue ("Screen Height", iScreenHeight);
			bWindow = GetValue ("Window", bWindow);
			// The stored level is read after the preset fields and only recorded. It does not
			// re-run SetDetailLevel, so the individually stored fields take precedence.
			eDetailLevel = GetValue ("Detail Level", eDetailLevel);
			fVisibility = GetValue ("Visibility", fVisibility);
			if (fVisibility > 1f) {
				fVisibility = 1f;
			}
			iParticleEffect = GetValue ("Particle Effect", iParticleEffect);
			bToonShading = GetValue ("Toon shading", bToonShading);
			bGlow = GetValue ("Glow", bGlow);
			bAnisotropicFiltering = GetValue ("AnisotropicFiltering", bAnisotropicFiltering);
			bFade = GetValue ("Fade", bFade);
			bSoftVegetation = GetValue ("Soft Vegetation", bSoftVegetation);
			eShadowDetail = GetValue ("Shadow Detail", eShadowDetail);
			eTextureQuality = GetValue ("Texture Quality", TextureQuality.High);
			bDynamicOpt = GetValue ("Dynamic Optimization", bDynamicOpt);
		}
	}

	/// <summary>
	/// Ordered from highest quality to lowest, with Custom last. Custom marks settings that no
	/// longer match any preset.
	/// </summary>
	public enum DetailLevel
	{
		BestQuality,
		GoodQuality,
		Balanced,
		GoodPerformance,
		BestPerformance,
		Custom
	}

	/// <summary>
	/// The alias members share the underlying values 0 and 1, so comparisons and stored ints are
	/// the same whichever name is used.
	/// </summary>
	public enum ShadowDetail
	{
		PlayerOnly,
		AllCharacters,
		// Names the option screen uses.
		OwnPlayer = PlayerOnly,
		OwnPlayerPlusGroup = AllCharacters
	}

	/// <summary>
	/// Stored as its int, so reordering these members changes the meaning of values already saved.
	/// </summary>
	public enum TextureQuality
	{
		High,
		Medium,
		Low
	}

	/// <summary>
	/// Volume settings, each held as an on/off flag plus a level. Turning a channel off keeps its
	/// level, so turning it back on restores the previous volume.
	/// </summary>
	public class cnSoundOption
	{
		public bool bMasterVolume = true;
		public float fMasterVolume = 0.5f;
		public bool bSFXVolume = true;
		public float fSFXVolume = 0.5f;
		public bool bVOVolume = true;
		public float fVOVolume = 0.5f;
		public bool bAmbientVolume = true;
		public float fAmbientVolume = 0.5f;
		public bool bMusicVolume = true;
		public float fMusicVolume = 0.5f;
		public bool bVoiceChat;
		public bool bVoiceChatVolume = true;
		public float fVoiceChatVolume = 1f;

		/// <summary>
		/// Returns 0 when the channel is off; otherwise the stored level, which nothing here
		/// clamps.
		/// </summary>
		public float GetMasterVolume ()
		{
			if (bMasterVolume) {
				return fMasterVolume;
			}
			return 0f;
		}

		public float GetSFXVolume ()
		{
			if (bSFXVolume) {
				return fSFXVolume;
			}
			return 0f;
		}

		public float GetVOVolume ()
		{
			if (bVOVolume) {
				return fVOVolume;
			}
			return 0f;
		}

		public float GetAmbientVolume ()
		{
			if (bAmbientVolume) {
				return fAmbientVolume;
			}
			return 0f;
		}

		public float GetMusicVolume ()
		{
			if (bMusicVolume) {
				return fMusicVolume;
			}
			return 0f;
		}

		public float GetVoiceChatVolume ()
		{
			if (bVoiceChatVolume) {
				return fVoiceChatVolume;
			}
			return 0f;
		}

		/// <summary>
		/// Named CopyForm rather than CopyFrom, unlike the other groups, and the static Push and
		/// Pop call it by this name.
		/// </summary>
		public void Default ()
		{
			cnSoundOption cnSoundOption = new cnSoundOption ();
			CopyForm (cnSoundOption);
			Apply ();
		}

		/// <summary>
		/// Master volume goes to the global listener. The tagged loops then set each channel's
		/// volume on the AudioSource of every currently active tagged object, so sources created
		/// later pick it up only on the next Apply.
		/// </summary>
		public void Apply ()
		{
			AudioListener.volume = GetMasterVolume ();
			// An object with the tag but no audio component is skipped by the bool test.
			GameObject[] array = GameObject.FindGameObjectsWithTag ("SFXSound");
			int num = array.Length;
			for (int i = 0; i < num; i++) {
				GameObject gameObject = array [i];
				if ((bool)gameObject.audio) {
					gameObject.audio.volume = GetSFXVolume ();
				}
			}
			GameObject[] array2 = GameObject.FindGameObjectsWithTag ("VoiceSound");
			int num2 = array2.Length;
			for (int j = 0; j < num2; j++) {
				GameObject gameObject2 = array2 [j];
				if ((bool)gameObject2.audio) {
					gameObject2.audio.volume = GetVOVolume ();
				}
			}
			GameObject[] array3 = GameObject.FindGameObjectsWithTag ("EnviroSound");
			int num3 = array3.Length;
			for (int k = 0; k < num3; k++) {
				GameObject gameObject3 = array3 [k];
				if ((bool)gameObject3.audio) {
					gameObject3.audio.volume = GetAmbientVolume ();
				}
			}
			// Only the first MusicController found is updated. The ambient level is sent both to
			// the EnviroSound objects above and to this controller.
			MusicController musicController = UnityEngine.Object.FindObjectOfType (typeof(MusicController)) as MusicController;
			if ((bool)musicController) {
				musicController.SetMusicVolume (GetMusicVolume ());
			}
			if ((bool)musicController) {
				musicController.SetAmbientVolume (GetAmbientVolume ());
			}
		}

		public void CopyForm (cnSoundOption option)
		{
			bMasterVolume = option.bMasterVolume;
			fMasterVolume = option.fMasterVolume;
			bSFXVolume = option.bSFXVolume;
			fSFXVolume = option.fSFXVolume;
			bVOVolume = option.bVOVolume;
			fVOVolume = option.fVOVolume;
			bAmbientVolume = option.bAmbientVolume;
			fAmbientVolume = option.fAmbientVolume;
			bMusicVolume = option.bMusicVolume;
			bVoiceChat = option.bVoiceChat;
			fMusicVolume = option.fMusicVolume;
			bVoiceChatVolume = option.bVoiceChatVolume;
			fVoiceChatVolume = option.fVoiceChatVolume;
		}

		public void Save ()
		{
			SetValue ("Master Volume Flag", bMasterVolume);
			SetValue ("Master Volume", fMasterVolume);
			SetValue ("SFX Volume Flag", bSFXVolume);
			SetValue ("SFX Volume", fSFXVolume);
			SetValue ("Voice Volume Flag", bVOVolume);
			SetValue ("Voice Volume", fVOVolume);
			SetValue ("Ambient Volume Flag", bAmbientVolume);
			SetValue ("Ambient Volume", fAmbientVolume);
			SetValue ("Music Volume Flag", bMusicVolume);
			SetValue ("Voice Chat", bVoiceChat);
			SetValue ("Music Volume", fMusicVolume);
			SetValue ("Voice Chat Volume Flag", bVoiceChatVolume);
			SetValue ("Voice Chat Volume", fVoiceChatVolume);
		}

		/// <summary>
		/// Each field falls back to its current value when its key is missing.
		/// </summary>
		public void Load ()
		{
			bMasterVolume = GetValue ("Master Volume Flag", bMasterVolume);
			fMasterVolume = GetValue ("Master Volume", fMasterVolume);
			bSFXVolume = GetValue ("SFX Volume Flag", bSFXVolume);
			fSFXVolume = GetValue ("SFX Volume", fSFXVolume);
			bVOVolume = GetValue ("Voice Volume Flag", bVOVolume);
			fVOVolume = GetValue ("Voice Volume", fVOVolume);
			bAmbientVolume = GetValue ("Ambient Volume Flag", bAmbientVolume);
			fAmbientVolume = GetValue ("Ambient Volume", fAmbientVolume);
			bMusicVolume = GetValue ("Music Volume Flag", bMusicVolume);
			bVoiceChat = GetValue ("Voice Chat", bVoiceChat);
			fMusicVolume = GetValue ("Music Volume", fMusicVolume);
			bVoiceChatVolume = GetValue ("Voice Chat Volume Flag", bVoiceChatVolume);
			fVoiceChatVolume = GetValue ("Voice Chat Volume", fVoiceChatVolume);
		}
	}

	/// <summary>
	/// Toggles for names, numbers, chat balloons and hints shown on screen, plus a UI size. Apply
	/// is empty, so changes here only take effect where other code reads these fields.
	/// </summary>
	public class cnDisplayOption
	{
		public bool bMyName = true;
		public bool bOtherName = true;
		public bool bGroupName = true;
		public bool bNpcName;
		public bool bMonsterName;
		public bool bFloatNumber;
		public bool bBaloonChat = true;
		public bool bCurrentObjective = true;
		public bool bGuideEmail = true;
		public bool bWayPoint = true;
		public bool bGameHint = true;
		public bool bEventMessage1 = true;
		public bool bEventMessage2;
		public bool bMicBubble = true;
		/// <summary>
		/// uiSize is saved and loaded under "UI Size". MaxUISize is neither saved nor loaded here.
		/// </summary>
		public int uiSize = 1;
		public int MaxUISize = 12;

		/// <summary>
		/// When localized.DisplayOpt is eView, the fresh defaults also turn on own name, NPC names
		/// and floating numbers before they are copied in.
		/// </summary>
		public void Default ()
		{
			cnDisplayOption cnDisplayOption = new cnDisplayOption ();
			if (localized.DisplayOpt == eDisplayNameOption.eView) {
				cnDisplayOption.bMyName = true;
				cnDisplayOption.bNpcName = true;
				cnDisplayOption.bFloatNumber = true;
			}
			CopyFrom (cnDisplayOption);
			Apply ();
		}

		public void Apply ()
		{
		}

		/// <summary>
		/// bOtherName is forced to true rather than copied. Save and Load keep that same rule, so
		/// it is true after every copy, save and load.
		/// </summary>
		public void CopyFrom (cnDisplayOption option)
		{
			bMyName = option.bMyName;
			bOtherName = true;
			bGroupName = option.bGroupName;
			bNpcName = option.bNpcName;
			bMonsterName = option.bMonsterName;
			bFloatNumber = option.bFloatNumber;
			bBaloonChat = option.bBaloonChat;
			bCurrentObjective = option.bCurrentObjective;
			bGuideEmail = option.bGuideEmail;
			bWayPoint = option.bWayPoint;
			bGameHint = option.bGameHint;
			bEventMessage1 = option.bEventMessage1;
			bEventMessage2 = option.bEventMessage2;
			bMicBubble = option.bMicBubble;
		}

		public void Save ()
		{
			SetValue ("Floating My Name", bMyName);
			SetValue ("Floating User Name", true);
			SetValue ("Floating Group Name", bGroupName);
			SetValue ("Floating Npc Name", bNpcName);
			SetValue ("Floating Monster Name", bMonsterName);
			SetValue ("Floating Number", bFloatNumber);
			SetValue ("Baloon Chat", bBaloonChat);
			SetValue ("Current Objective", bCurrentObjective);
			SetValue ("Guide Email", bGuideEmail);
			SetValue ("Game WayPoint", bWayPoint);
			SetValue ("Game Hint", bGameHint);
			SetValue ("Event msg1", bEventMessage1);
			SetValue ("Event msg2", bEventMessage2);
			SetValue ("Mic Bubble", bMicBubble);
			SetValue ("UI Size", uiSize);
		}

		/// <summary>
		/// The eView overrides run before the reads, so they only change the fallback used for keys
		/// that are not stored yet.
		/// </summary>
		public void Load ()
		{
			if (localized.DisplayOpt == eDisplayNameOption.eView) {
				bMyName = true;
				bNpcName = true;
				bFloatNumber = true;
			}
			bMyName = GetValue ("Floating My Name", bMyName);
			bOtherName = GetValue ("Floating User Name", bOtherName);
			bGroupName = GetValue ("Floating Group Name", bGroupName);
			bNpcName = GetValue ("Floating Npc Name", bNpcName);
			bMonsterName = GetValue ("Floating Monster Name", bMonsterName);
			bFloatNumber = GetValue ("Floating Number", bFloatNumber);
			bBaloonChat = GetValue ("Baloon Chat", bBaloonChat);
			bCurrentObjective = GetValue ("Current Objective", bCurrentObjective);
			bGuideEmail = GetValue ("Guide Email", bGuideEmail);
			bWayPoint = GetValue ("Game WayPoint", bWayPoint);
			bGameHint = GetValue ("Game Hint", bGameHint);
			bEventMessage1 = GetValue ("Event msg1", bEventMessage1);
			bEventMessage2 = GetValue ("Event msg2", bEventMessage2);
			bMicBubble = GetValue ("Mic Bubble", bMicBubble);
			uiSize = GetValue ("UI Size", uiSize);
			// Re-forced after the read, so a stored false under "Floating User Name" never takes
			// effect.
			bOtherName = true;
		}
	}

	/// <summary>
	/// Three integer text-colour settings with defaults 1, 2 and 3. Apply is empty, so a change
	/// only takes effect where other code reads these fields.
	/// </summary>
	public class cnTextColorOption
	{
		public int iGeneral = 1;
		public int iBuddy = 2;
		public int iGroup = 3;

		public void Default ()
		{
			cnTextColorOption cnTextColorOption = new cnTextColorOption ();
			CopyFrom (cnTextColorOption);
			Apply ();
		}

		public void Apply ()
		{
		}

		public void CopyFrom (cnTextColorOption option)
		{
			iGeneral = option.iGeneral;
			iBuddy = option.iBuddy;
			iGroup = option.iGroup;
		}

		public void Save ()
		{
			SetValue ("General Text Color", iGeneral);
			SetValue ("Buddy Text Color", iBuddy);
			SetValue ("Group Text Color", iGroup);
		}

		public void Load ()
		{
			iGeneral = GetValue ("General Text Color", iGeneral);
			iBuddy = GetValue ("Buddy Text Color", iBuddy);
			iGroup = GetValue ("Group Text Color", iGroup);
		}
	}

	/// <summary>
	/// Social permission toggles, with every permission allowed and do-not-disturb off by default.
	/// Apply is empty, so a change only takes effect where other code reads these fields.
	/// </summary>
	public class cnSocialOption
	{
		public bool bGroup = true;
		public bool bBuddy = true;
		public bool bTrade = true;
		public bool bPvp = true;
		public bool bInspect = true;
		public bool bBuddyWarp = true;
		public bool bDoNotDisturb;

		public void Default ()
		{
			cnSocialOption cnSocialOption = new cnSocialOption ();
			CopyFrom (cnSocialOption);
			Apply ();
		}

		public void Apply ()
		{
		}

		public void CopyFrom (cnSocialOption option)
		{
			bGroup = option.bGroup;
			bBuddy = option.bBuddy;
			bTrade = option.bTrade;
			bPvp = option.bPvp;
			bInspect = option.bInspect;
			bBuddyWarp = option.bBuddyWarp;
			bDoNotDisturb = option.bDoNotDisturb;
		}

		public void Save ()
		{
			SetValue ("Allow Group", bGroup);
			SetValue ("Allow Buddy", bBuddy);
			SetValue ("Allow Trade", bTrade);
			SetValue ("Allow Pvp", bPvp);
			SetValue ("Allow Inspect", bInspect);
			SetValue ("Allow Buddy Warp", bBuddyWarp);
			SetValue ("Do Not Disturb", bDoNotDisturb);
		}

		/// <summary>
		/// Each toggle keeps its current value when its key is missing, so a first run leaves the
		/// defaults in place until Save writes them.
		/// </summary>
		public void Load ()
		{
			bGroup = GetValue ("Allow Group", bGroup);
			bBuddy = GetValue ("Allow Buddy", bBuddy);
			bTrade = GetValue ("Allow Trade", bTrade);
			bPvp = GetValue ("Allow Pvp", bPvp);
			bInspect = GetValue ("Allow Inspect", bInspect);
			bBuddyWarp = GetValue ("Allow Buddy Warp", bBuddyWarp);
			bDoNotDisturb = GetValue ("Do Not Disturb", bDoNotDisturb);
		}
	}
}
