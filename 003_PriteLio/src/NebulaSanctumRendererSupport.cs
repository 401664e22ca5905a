/*
 * Builds and updates runtime particle effects for a scene layout using FFRParticleSystem
 * components. Attach adds five fixed glow layers under named marker transforms, all sharing one
 * loaded glow material. TickSky runs each frame: on first use or when the layout changes it builds
 * a camera-centred sky shell of thirty emitters, then rescales and retints it, and drives the
 * sand-wind layer and the NebulaSurfaceEffects calls. The static fields hold the sky and wind
 * state between ticks, and ReleaseSky or ReleaseMarsWind clear it.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class NebulaSanctumRendererSupport {
	private const string GlowMaterialPath = "FFREffect/Materials/wpGlowParticlesMat_01.mat";
	private static GameObject skyEffects;
	private static Transform skyOwner;
	private static FFRParticleSystem[] skySystems;
	private static Material wispTint;
	private static Material starTint;
	private static Material wispParticles;
	private static Material starParticles;
	private static FFRParticleSystem adminParticles;
	private static Animation skyMotion;
	private static bool[] spriteWindingReady;
	private static Texture2D skyEdgeMask;
	private static Material[] maskedLayers;
	private static Texture[] originalMasks;
	private static GameObject marsWind;
	private static FFRParticleSystem[] sandSystems;

	/// <summary>
	/// If the glow material fails to load, nothing is attached and the method returns early. The
	/// five layers allow 64+48+12+28+24 = 176 particles in all. The 12 trails come from the comet
	/// layer, which gives every particle a trail.
	/// </summary>
	public static void Attach(GameObject root) {
		if (root == null) return;
		Material material = AssetLoader.LoadCustom(GlowMaterialPath, typeof(Material), true, false) as Material;
		if (material == null) {
			Debug.LogWarning("[NEBULA-REBORN] proven FFR glow material is unavailable; native fallback remains active");
			return;
		}
		AttachMagicDust(FindDeepChild(root.transform, "NS_RebornFX_MagicDust"), material);
		AttachAuroraSparks(FindDeepChild(root.transform, "NS_RebornFX_AuroraSparks"), material);
		AttachCometTrails(FindDeepChild(root.transform, "NS_RebornFX_CometTrails"), material);
		AttachCraterDust(FindDeepChild(root.transform, "NS_RebornFX_CraterDust"), material);
		AttachHorizonFireflies(FindDeepChild(root.transform, "NS_RebornFX_HorizonFireflies"), material);
		Debug.Log("[NEBULA-REBORN] attached 5 bounded FFR renderer layers (176 particles maximum, 12 trails maximum)");
	}

	/// <summary>
	/// Every Attach* method skips a missing marker or one that already carries an
	/// FFRParticleSystem, so calling Attach again on the same root adds no duplicate layers.
	/// </summary>
	private static void AttachMagicDust(Transform marker, Material material) {
		if (marker == null || CnComponentManager.GetCnComponent<FFRParticleSystem>(
			marker.gameObject) != null) return;
		FFRParticleSystem particles = CnComponentManager.AddCnComponent<FFRParticleSystem>(
			marker.gameObject, Enums.GUIType.None);
		// A tall 86×42×86 ellipsoid with slow, long-lived particles. allowZeroVelocity and
		// turbulence below let them hang and drift.
		ConfigureBase(particles, material, 64, 6.0f, 32, new Vector3(86.0f, 42.0f, 86.0f),
			8.0f, 14.0f, 0.08f, 0.24f, 0.12f, 0.34f, 0.025f);
		particles.allowZeroVelocity = true;
		particles.useTurbulence = true;
		particles.turbulenceStrength = 0.18f;
		particles.turbulenceFrequency = 0.035f;
		particles.colorGradient = Gradient(
			new Color(0.28f, 0.18f, 0.68f, 0.0f),
			new Color(0.55f, 0.38f, 1.0f, 0.46f),
			new Color(0.9f, 0.93f, 1.0f, 0.9f),
			new Color(0.32f, 0.66f, 1.0f, 0.42f),
			new Color(0.12f, 0.04f, 0.3f, 0.0f));
	}

	private static void AttachAuroraSparks(Transform marker, Material material) {
		if (marker == null || CnComponentManager.GetCnComponent<FFRParticleSystem>(
			marker.gameObject) != null) return;
		FFRParticleSystem particles = CnComponentManager.AddCnComponent<FFRParticleSystem>(
			marker.gameObject, Enums.GUIType.None);
		// Orbit settings are applied after ConfigureBase, so the sparks circle a slightly tilted
		// axis (0.2, 1, 0.12) on top of the turbulent drift.
		ConfigureBase(particles, material, 48, 3.5f, 18, new Vector3(62.0f, 30.0f, 62.0f),
			7.0f, 12.0f, 0.04f, 0.16f, 0.16f, 0.44f, 0.018f);
		particles.useTurbulence = true;
		particles.turbulenceStrength = 0.28f;
		particles.turbulenceFrequency = 0.055f;
		particles.useOrbit = true;
		particles.orbitAxis = new Vector3(0.2f, 1.0f, 0.12f);
		particles.orbitRadius = 2.4f;
		particles.orbitSpeed = 7.0f;
		particles.colorGradient = Gradient(
			new Color(0.25f, 0.06f, 0.55f, 0.0f),
			new Color(0.92f, 0.38f, 1.0f, 0.52f),
			new Color(0.42f, 0.86f, 1.0f, 0.94f),
			new Color(0.78f, 0.6f, 1.0f, 0.5f),
			new Color(0.16f, 0.08f, 0.38f, 0.0f));
	}

	private static void AttachCometTrails(Transform marker, Material material) {
		if (marker == null || CnComponentManager.GetCnComponent<FFRParticleSystem>(
			marker.gameObject) != null) return;
		FFRParticleSystem particles = CnComponentManager.AddCnComponent<FFRParticleSystem>(
			marker.gameObject, Enums.GUIType.None);
		// Few fast particles: at most 12, a burst of 3 and a rate of 0.16 per second, with speeds
		// of 2.5–4.5. An end size of 0 shrinks each head away.
		ConfigureBase(particles, material, 12, 0.16f, 3, new Vector3(80.0f, 50.0f, 80.0f),
			4.0f, 7.0f, 2.5f, 4.5f, 0.18f, 0.42f, 0.0f);
		particles.useVelocityOverride = true;
		particles.velocityDirection = new Vector3(1.0f, 0.15f, 0.35f);
		particles.velocitySpread = 50.0f;
		particles.useTrails = true;
		particles.trailMaterial = material;
		particles.trailWidth = 0.10f;
		particles.trailLifetime = 1.5f;
		particles.trailChance = 1.0f;
		particles.trailRespectParticleColor = true;
		particles.colorGradient = Gradient(
			new Color(0.62f, 0.42f, 1.0f, 0.0f),
			new Color(0.88f, 0.92f, 1.0f, 0.9f),
			new Color(0.42f, 0.82f, 1.0f, 1.0f),
			new Color(0.92f, 0.44f, 1.0f, 0.52f),
			new Color(0.18f, 0.05f, 0.35f, 0.0f));
		// The trails take the same colour gradient as the particles, and trailRespectParticleColor
		// is set above as well.
		particles.trailColor = particles.colorGradient;
	}

	private static void AttachCraterDust(Transform marker, Material material) {
		if (marker == null || CnComponentManager.GetCnComponent<FFRParticleSystem>(
			marker.gameObject) != null) return;
		FFRParticleSystem particles = CnComponentManager.AddCnComponent<FFRParticleSystem>(
			marker.gameObject, Enums.GUIType.None);
		// The volume is a thin 54×1.8×54 slab, so the dust stays in a flat layer around the
		// marker.
		ConfigureBase(particles, material, 28, 1.4f, 10, new Vector3(54.0f, 1.8f, 54.0f),
			7.0f, 13.0f, 0.02f, 0.08f, 0.08f, 0.22f, 0.015f);
		particles.allowZeroVelocity = true;
		particles.useTurbulence = true;
		particles.turbulenceStrength = 0.12f;
		particles.turbulenceFrequency = 0.075f;
		particles.colorGradient = Gradient(
			new Color(0.08f, 0.04f, 0.18f, 0.0f),
			new Color(0.34f, 0.22f, 0.56f, 0.2f),
			new Color(0.76f, 0.88f, 1.0f, 0.54f),
			new Color(0.38f, 0.72f, 0.68f, 0.24f),
			new Color(0.05f, 0.08f, 0.14f, 0.0f));
	}

	private static void AttachHorizonFireflies(Transform marker, Material material) {
		if (marker == null || CnComponentManager.GetCnComponent<FFRParticleSystem>(
			marker.gameObject) != null) return;
		FFRParticleSystem particles = CnComponentManager.AddCnComponent<FFRParticleSystem>(
			marker.gameObject, Enums.GUIType.None);
		// Orbiting about the pure vertical axis, with lifetimes of 10–18 seconds, gives slow
		// circling motion in a low 58×4×58 band.
		ConfigureBase(particles, material, 24, 1.2f, 8, new Vector3(58.0f, 4.0f, 58.0f),
			10.0f, 18.0f, 0.02f, 0.07f, 0.10f, 0.28f, 0.02f);
		particles.allowZeroVelocity = true;
		particles.useOrbit = true;
		particles.orbitAxis = new Vector3(0.0f, 1.0f, 0.0f);
		particles.orbitRadius = 3.6f;
		particles.orbitSpeed = 4.5f;
		particles.useTurbulence = true;
		particles.turbulenceStrength = 0.08f;
		particles.turbulenceFrequency = 0.045f;
		particles.colorGradient = Gradient(
			new Color(0.18f, 0.08f, 0.42f, 0.0f),
			new Color(0.48f, 0.2f, 0.82f, 0.36f),
			new Color(0.72f, 0.94f, 1.0f, 0.82f),
			new Color(0.24f, 0.68f, 0.88f, 0.34f),
			new Color(0.1f, 0.04f, 0.24f, 0.0f));
	}

	/// <summary>
	/// Sets the settings shared by every system in this class. Callers override fields afterwards,
	/// for example rotation range or flipbook, so ConfigureBase must run first or it would reset
	/// those overrides.
	/// </summary>
	private static void ConfigureBase(FFRParticleSystem system,
		Material material,
		int maximum,
		float rate,
		int burst,
		Vector3 volume,
		float minimumLife,
		float maximumLife,
		float minimumSpeed,
		float maximumSpeed,
		float startSize,
		float middleSize,
		float endSize) {
		system.particleMaterial = material;
		system.billboard = true;
		system.alwaysFaceCamera = true;
		system.maxParticles = maximum;
		system.emissionRate = rate;
		system.emitOnStart = true;
		system.startBurstCount = burst;
		system.emit = true;
		system.oneShot = false;
		system.autoDestruct = false;
		// Local-space simulation means existing particles move with their parent transform. This
		// matters for the sky shell, which is moved to the camera each tick.
		system.simulateInWorldSpace = false;
		system.ellipsoid = volume;
		system.minLifetime = minimumLife;
		system.maxLifetime = maximumLife;
		system.minSpeed = minimumSpeed;
		system.maxSpeed = maximumSpeed;
		system.damping = 0.03f;
		system.animateSizeOverLifetime = true;
		system.startSize = startSize;
		system.duringSize = middleSize;
		system.endSize = endSize;
		system.sizeEasing = FFRParticleEasingMode.EaseInOut;
		system.useRandomStartRotation = true;
		// Random spin only about Z, the billboard's facing axis, with up to 30 degrees per second
		// of angular velocity.
		system.randomStartRotationRange = new Vector3(0.0f, 0.0f, 360.0f);
		system.maxAngularVelocity = new Vector3(0.0f, 0.0f, 30.0f);
	}

	/// <summary>
	/// Packs five colour stops in order into one gradient. Callers put alpha 0 at the first and
	/// last stops, so particles fade in and out.
	/// </summary>
	private static FFRParticleColorGradient Gradient(Color a,
		Color b,
		Color c,
		Color d,
		Color e) {
		FFRParticleColorGradient gradient = new FFRParticleColorGradient();
		gradient.color1 = a;
		gradient.color2 = b;
		gradient.color3 = c;
		gradient.color4 = d;
		gradient.color5 = e;
		return gradient;
	}

	/// <summary>
	/// Depth-first search that checks the node itself before its children. It returns the first
	/// match in child order, or null when the parent is null or no node matches.
	/// </summary>
	private static Transform FindDeepChild(Transform parent, string name) {
		if (parent == null) return null;
		if (parent.name == name) return parent;
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = FindDeepChild(parent.GetChild(i), name);
			if (child != null) return child;
		}
		return null;
	}

	/// <summary>
	/// Returns early without a layout or camera. The sky is rebuilt when none exists or when a
	/// different layout is passed; ReleaseSky runs first, so the old shell is destroyed. If the sky
	/// volume or either source transform is missing, the method returns before building, and the
	/// wind and surface ticks are skipped too.
	/// </summary>
	public static void TickSky(Transform layout, Camera camera, float moonDistance) {
		if (layout == null || camera == null) return;
		if (skyEffects == null || skyOwner != layout) {
			ReleaseSky();
			Transform volume = layout.Find("NS_NebulaSkyVolume");
			if (volume == null) return;
			Transform wisp = volume.Find("NS_WispParticles_Violet");
			Transform star = volume.Find("NS_StarParticles_Near");
			if (wisp == null || star == null) return;
			// Renderer.material gives the renderer's own material instance. The particle materials
			// are copies of it whose tint is refreshed from it on every tick.
			wispTint = wisp.renderer.material;
			starTint = star.renderer.material;
			wispParticles = new Material(wispTint);
			starParticles = new Material(starTint);
			skyMotion = volume.GetComponent(typeof(Animation)) as Animation;
			// The magic-dust layer added by Attach, if any, acts as a density control: its
			// emission rate is read on every tick.
			Transform rebornMarker = FindDeepChild(layout, "NS_RebornFX_MagicDust");
			if (rebornMarker != null)
				adminParticles = CnComponentManager.GetCnComponent<FFRParticleSystem>(
					rebornMarker.gameObject);
			skyOwner = layout;
			skyEffects = new GameObject("NS_LivingSky_Runtime");
			skyEffects.transform.parent = layout;
			skySystems = new FFRParticleSystem[30];
			spriteWindingReady = new bool[skySystems.Length];
			// Twenty-four wisp emitters and six star emitters: thirty FFR systems with
			// at most 144 particles in total.
			for (int index = 0; index < skySystems.Length; index++) {
				GameObject child = new GameObject("NS_LivingSky_" + index);
				child.transform.parent = skyEffects.transform;
				// Wisps (indices 0–23) and stars (24–29) are each spread over their own
				// unit-sphere point set. The parent's scale later pushes them out to sky distance.
				child.transform.localPosition = index < 24
					? SkyDirection(index, 24)
					: SkyDirection(index - 24, 6);
				child.transform.localScale = Vector3.one;
				FFRParticleSystem particles = CnComponentManager.AddCnComponent<FFRParticleSystem>(
					child, Enums.GUIType.None);
				bool wisps = index < 24;
				ConfigureBase(particles,
					wisps ? wispParticles : starParticles,
					wisps ? 2 : 16,
					wisps ? 0.04f : 0.8f,
					wisps ? 1 : 12,
					Vector3.one * 0.08f,
					wisps ? 24.0f : 8.0f,
					wisps ? 40.0f : 16.0f,
					0.0005f,
					0.0015f,
					0.0f,
					1.0f,
					0.0f);
				// These overrides replace the values ConfigureBase just set: a single flipbook
				// frame, and a narrower spin for wisps.
				particles.flipbookColumns = 1;
				particles.flipbookRows = 1;
				particles.randomStartRotationRange = new Vector3(0.0f, 0.0f,
					wisps ? 25.0f : 360.0f);
				particles.maxAngularVelocity = new Vector3(0.0f, 0.0f,
					wisps ? 0.25f : 3.0f);
				particles.colorGradient = Gradient(
					new Color(1.0f, 1.0f, 1.0f, 0.0f),
					new Color(1.0f, 1.0f, 1.0f, 0.65f),
					Color.white,
					new Color(1.0f, 1.0f, 1.0f, 0.6f),
					new Color(1.0f, 1.0f, 1.0f, 0.0f));
				skySystems[index] = particles;
			}
			Debug.Log("[NEBULA-LIVING-SKY] original full wisp sprite; 144 " +
				"additional bounded FFR particles; no additional trails");
		}

		// The shell radius follows the moon distance but never drops below 1100. For example,
		// moonDistance 500 gives (500+650)×1.08 = 1242, while moonDistance 200 gives 918, which is
		// raised to 1100.
		float scale = Mathf.Max(1100.0f, (moonDistance + 650.0f) * 1.08f);
		// The shell is re-centred on the camera with no rotation on every tick, so it stays around
		// the viewer in fixed world orientation.
		skyEffects.transform.position = camera.transform.position;
		skyEffects.transform.rotation = Quaternion.identity;
		skyEffects.transform.localScale = Vector3.one * scale;
		// Density is the dust layer's rate over its configured 6.0, clamped to 0–2. The configured
		// rate gives 1, and a rate of 0 gives 0, which zeroes emission and sizes. Without the dust
		// layer the density is 1.
		float density = adminParticles != null
			? Mathf.Clamp(adminParticles.emissionRate / 6.0f, 0.0f, 2.0f)
			: 1.0f;
		float speedScale = 1.0f;
		// The drift clip's playback speed scales particle speed, so sky motion keeps pace with the
		// cloud animation.
		if (skyMotion != null && skyMotion["NS_NebulaCloudDrift_LegacyLoop"] != null)
			speedScale = skyMotion["NS_NebulaCloudDrift_LegacyLoop"].speed;
		for (int index = 0; index < skySystems.Length; index++) {
			FFRParticleSystem particles = skySystems[index];
			// The private index array may not exist yet. In that case the flag stays false and the
			// flip is retried on the next tick. Because the flag is set only after a flip, each
			// system is flipped at most once; a second flip would restore the original order.
			if (!spriteWindingReady[index]) {
				// Reverse the winding of every triangle in the particle mesh once.
				FieldInfo indexField = typeof(FFRParticleSystem).GetField("meshIndices",
					BindingFlags.Instance | BindingFlags.NonPublic);
				int[] meshIndices = indexField != null
					? indexField.GetValue(particles) as int[] : null;
				if (meshIndices != null) {
					// Swapping the first and third index of each triangle reverses its winding,
					// which flips which side of the face survives back-face culling.
					for (int corner = 0; corner < meshIndices.Length; corner += 3) {
						int swap = meshIndices[corner];
						meshIndices[corner] = meshIndices[corner + 2];
						meshIndices[corner + 2] = swap;
					}
					FieldInfo meshField = typeof(FFRParticleSystem).GetField("particleMesh",
						BindingFlags.Instance | BindingFlags.NonPublic);
					Mesh meshReference = meshField.GetValue(particles) as Mesh;
					if (meshReference != null && meshReference.vertexCount != 0)
						meshReference.triangles = meshIndices;
					spriteWindingReady[index] = true;
				}
			}
			bool wisps = index < 24;
			// Sizes are multiplied by scale, so sprites keep their apparent size as the shell
			// grows. For example, at scale 1242 and density 1, a wisp's middle size is 1242×0.34 ≈
			// 422. Stars keep a start size of 0.
			particles.emissionRate = (wisps ? 0.04f : 0.8f) * density;
			particles.duringSize = scale * (wisps ? 0.34f : 0.0035f) * density;
			particles.startSize = wisps ? scale * 0.25f * density : 0.0f;
			particles.minSpeed = 0.0005f * speedScale;
			particles.maxSpeed = 0.0015f * speedScale;
		}
		// Copies the source renderers' current tint into the particle copies every tick, so tint
		// changes made to those materials carry over.
		wispParticles.SetColor("_TintColor", wispTint.GetColor("_TintColor"));
		starParticles.SetColor("_TintColor", starTint.GetColor("_TintColor"));
		TickMarsWind(layout, camera);
		NebulaSurfaceEffects.TickSand(camera);
		NebulaSurfaceEffects.Sweep();
	}

	/// <summary>
	/// Spreads count points evenly over the unit sphere: heights step evenly from top to bottom,
	/// and each point turns by the golden angle in radians. For example, index 0 of 24 gives a
	/// height of 1−1/24 ≈ 0.958 and a radius of ≈ 0.286, so the point is (0.286, 0.958, 0).
	/// </summary>
	private static Vector3 SkyDirection(int index, int count) {
		float height = 1.0f - 2.0f * ((float)index + 0.5f) / count;
		float radius = Mathf.Sqrt(1.0f - height * height);
		float ring = index * 2.399963f;
		return new Vector3(radius * Mathf.Cos(ring), height, radius * Mathf.Sin(ring));
	}

	/// <summary>
	/// Also tears down the wind layer. The particle meshes are read through the private field and
	/// destroyed explicitly, then the container and the two cloned materials are destroyed. All sky
	/// statics are then cleared, so the next TickSky rebuilds from scratch.
	/// </summary>
	public static void ReleaseSky() {
		ReleaseMarsWind();
		if (skySystems != null) {
			FieldInfo meshField = typeof(FFRParticleSystem).GetField("particleMesh",
				BindingFlags.Instance | BindingFlags.NonPublic);
			if (meshField != null) foreach (FFRParticleSystem system in skySystems) {
				if (system == null) continue;
				Mesh mesh = meshField.GetValue(system) as Mesh;
				if (mesh != null) UnityEngine.Object.Destroy(mesh);
			}
		}
		if (skyEffects != null) UnityEngine.Object.Destroy(skyEffects);
		if (wispParticles != null) UnityEngine.Object.Destroy(wispParticles);
		if (starParticles != null) UnityEngine.Object.Destroy(starParticles);
		skyEffects = null;
		skyOwner = null;
		skySystems = null;
		spriteWindingReady = null;
		wispTint = null;
		starTint = null;
		adminParticles = null;
		skyMotion = null;
		wispParticles = null;
		starParticles = null;
	}

	private static void TickMarsWind(Transform layout, Camera camera) {
		// Altitude is measured from body 1's centre minus its radius. Outside the band from −48 to
		// 145 the wind layer is destroyed, and it is rebuilt when the camera comes back into
		// range.
		Vector3 offset = camera.transform.position - NebulaSpaceDefinition.Center(1);
		float altitude = offset.magnitude - NebulaSpaceDefinition.Radius(1);
		if (altitude > 145.0f || altitude < -48.0f) {
			ReleaseMarsWind();
			return;
		}
		Transform materialReference = layout.Find("NS_MarsDustMaterial");
		if (materialReference == null || materialReference.renderer == null) return;
		// Two FFR systems sharing the dust material.
		if (marsWind == null) {
			marsWind = new GameObject("NS_MartianWind_Runtime");
			marsWind.transform.parent = layout;
			sandSystems = new FFRParticleSystem[2];
			for (int index = 0; index < 2; index++) {
				GameObject layer = new GameObject(index == 0 ? "NS_MartianSandGrains"
					: "NS_MartianDustGusts");
				layer.transform.parent = marsWind.transform;
				FFRParticleSystem sand = CnComponentManager.AddCnComponent<FFRParticleSystem>(
					layer, Enums.GUIType.None);
				// Two layers: grains (96 maximum, rate 24, size 0.18) and gusts (16 maximum, rate
				// 3, size 10), which makes 112 particles. Both use the marker's shared material
				// directly, with no copy.
				ConfigureBase(sand,
					materialReference.renderer.sharedMaterial,
					index == 0 ? 96 : 16,
					index == 0 ? 24.0f : 3.0f,
					0,
					new Vector3(32.0f, 3.0f, 32.0f),
					2.0f,
					4.0f,
					2.0f,
					5.0f,
					0.0f,
					index == 0 ? 0.18f : 10.0f,
					0.0f);
				// World-space simulation leaves emitted sand where it was spawned while the
				// emitter follows the camera across the surface.
				sand.simulateInWorldSpace = true;
				sand.useVelocityOverride = true;
				sand.velocityDirection = Vector3.right;
				sand.velocitySpread = 12.0f;
				sand.flipbookColumns = 1;
				sand.flipbookRows = 1;
				sand.useTurbulence = true;
				sand.turbulenceStrength = 0.40f;
				sand.turbulenceFrequency = 0.25f;
				float alpha = index == 0 ? 0.65f : 0.18f;
				sand.colorGradient = Gradient(
					new Color(0.80f, 0.40f, 0.16f, 0.0f), new Color(0.90f, 0.52f, 0.25f, alpha),
					new Color(0.85f, 0.44f, 0.20f, alpha), new Color(0.70f, 0.30f, 0.13f, alpha * 0.5f),
					new Color(0.70f, 0.30f, 0.13f, 0.0f));
				sandSystems[index] = sand;
			}
			Debug.Log("[MARS-WIND] 112 bounded Reborn sand/dust particles; no trails or extra lights");
		}
		// Fixed wind direction projected onto the local horizontal plane.
		Vector3 up = offset.normalized;
		float surface = NebulaSpaceDefinition.Radius(1) + NebulaSpaceDefinition.MarsHeight(up.x, up.y, up.z);
		// The emitter sits 6 units above the terrain height directly below the camera, rotated so
		// its local up matches the surface normal.
		marsWind.transform.position = NebulaSpaceDefinition.Center(1) + up * (surface + 6.0f);
		marsWind.transform.rotation = Quaternion.FromToRotation(Vector3.up, up);
		Vector3 windDirection = new Vector3(0.73f, 0.18f, 0.66f);
		// Removing the component along up leaves the wind tangent to the surface. It is converted
		// to the emitter's local space because the emitter is rotated.
		windDirection = (windDirection - up * Vector3.Dot(windDirection, up)).normalized;
		for (int index = 0; index < sandSystems.Length; index++)
			sandSystems[index].velocityDirection = marsWind.transform.InverseTransformDirection(windDirection);
		// Emission swings between 0.7× and 1.0× of its base over about 9.7 seconds (2π/0.65). For
		// grains that is 16.8–24 particles per second.
		float oscillation = 0.7f + 0.3f * Mathf.Sin(Time.time * 0.65f);
		for (int index = 0; index < sandSystems.Length; index++)
			sandSystems[index].emissionRate = (index == 0 ? 24.0f : 3.0f) * oscillation;
	}

	/// <summary>
	/// Destroys each sand system's private mesh through reflection, then the container, and clears
	/// both statics so that TickMarsWind rebuilds them when next in range.
	/// </summary>
	private static void ReleaseMarsWind() {
		if (sandSystems != null) {
			FieldInfo meshField = typeof(FFRParticleSystem).GetField("particleMesh",
				BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (FFRParticleSystem sand in sandSystems) {
				if (sand == null || meshField == null) continue;
				Mesh mesh = meshField.GetValue(sand) as Mesh;
				if (mesh != null) UnityEngine.Object.Destroy(mesh);
			}
		}
		if (marsWind != null) UnityEngine.Object.Destroy(marsWind);
		marsWind = null;
		sandSystems = null;
	}
}
