/*
 * Gives the scene a festive look while enabled. Enable installs this object's ambience and
 * per-frame camera callbacks on the player camera, and Disable restores the default ambience and
 * removes the snow. Each camera update picks festive or default ambience from the local avatar's
 * map state, and spawns or removes a snow effect above the camera. The camera is looked up once at
 * construction, so it must already exist in the scene when this event is created.
 */
using UnityEngine;
using System.Collections;

public class KnishmasEvent : IGameEvent {
	private cnPlayerCamera camera;
	private GameObject snowObject;
	/// <summary>
	/// Cached status of the local avatar; cleared when no player exists, so the next update looks
	/// it up again.
	/// </summary>
	private cnOwnAvatarStatus avstatus;

	public KnishmasEvent() {
		camera = Object.FindObjectOfType(typeof(cnPlayerCamera)) as cnPlayerCamera;
	}

	public string GetName() {
		return "Knishmas";
	}

	public string GetSoundTrack() {
		return "Knishmas.ogg";
	}

	public string GetAmbienceTrack() {
		return "Ambient Knishmas.ogg";
	}

	public IEnumerator Enable() {
		if (camera == null) {
			Debug.LogError("festive activation error");
			yield break;
		}
		camera.ambienceFunc = new cnPlayerCamera.AmbienceFunc(ApplyAmbience);
		camera.customCameraUpdateFunc = new cnPlayerCamera.AdditionalUpdateFunc(UpdateCamera);
		Debug.LogError("festive");
	}

	public IEnumerator Disable() {
		if (camera == null) {
			Debug.LogError("festive deactivation error");
			yield break;
		}
		camera.ambienceFunc = new cnPlayerCamera.AmbienceFunc(cnPlayerCamera.DefaultAmbience);
		camera.customCameraUpdateFunc = null;
		Object.DestroyImmediate(snowObject);
		Debug.LogError("not festive");
		yield break;
	}

	public void ApplyAmbience(ref Color fog, ref Color sky, ref Color light, float fogDepth) {
		// In the tutorial or outside the pay zone, fog and light only drift toward a blue-tinted
		// gray: each call keeps 99.5% of the current colour and adds 0.5% of the tint, so repeated
		// calls converge on it gradually.
		if (cntutorialscript.bTutorial || !camera.IsPayZone) {
			Color tint = Color.gray + new Color(10f, 0f, 50f);
			fog = fog * 0.995f + tint * 0.005f;
			light = light * 0.995f + tint * 0.005f;
			RenderSettings.fogDensity = fogDepth * 0.01f;
			RenderSettings.fog = fogDepth > 0;
			RenderSettings.fogColor = fog;
			// Alpha is set after fogColor is assigned, so 0.78 reaches only the caller's fog
			// value, not RenderSettings.
			fog.a = 0.78f;
			return;
		}
		// Otherwise the colours are set outright: fog is 85% white plus 15% of this blue, and
		// light is 95% white plus 5%.
		Color blue = new Color(0f, 0f, 255f);
		fog = Color.white * 0.85f + blue * 0.15f;
		light = Color.white * 0.95f + blue * 0.05f;
		RenderSettings.fogDensity = fogDepth * 0.01f;
		RenderSettings.fog = fogDepth > 0;
		RenderSettings.fogColor = fog;
		fog.a = 0.78f;
	}

	public void UpdateCamera() {
		Transform player = UserContainer.GetPlayer();
		if (player == null) {
			avstatus = null;
			return;
		}
		if (avstatus == null) {
			avstatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
			if (avstatus == null) {
				return;
			}
		}

		// Inside a map with an iEp_ID of zero or less the default ambience applies; everywhere
		// else the festive one does.
		if (avstatus.bInsMap && avstatus.iEp_ID <= 0) {
			camera.ambienceFunc = new cnPlayerCamera.AmbienceFunc(cnPlayerCamera.DefaultAmbience);
		} else {
			camera.ambienceFunc = new cnPlayerCamera.AmbienceFunc(ApplyAmbience);
		}

		// Snow exists only outside maps; it is created once and kept until the avatar enters a
		// map.
		if (avstatus.bInsMap) {
			if (snowObject != null) {
				Object.DestroyImmediate(snowObject);
				snowObject = null;
			}
		} else if (snowObject == null) {
			snowObject = EffectController.InstantiateEffect(309, camera.transform.position, Quaternion.identity, false, null);
			if (snowObject != null) {
				InitSnow();
			}
		}
	}

	private void InitSnow() {
		EffectEmitterController emitter = snowObject.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
		foreach (EffectEmitterController.EffectKey key in emitter.particles) {
			if (key.particlePrefab != null) {
				ParticleEmitterController particle = key.particlePrefab.GetComponent(typeof(ParticleEmitterController)) as ParticleEmitterController;
				particle.velocity = Vector3.zero;
				particle.position = Vector3.zero;
				particle.m_iGenType = ParticleEmitterController.EmitterType.Plane;
				particle.numberPerGeneration = 45f;
				particle.generationsPerSecond = 45f;
				particle.randomPosition = 1f;
				particle.randomAngle = 1f;
				particle.randomVelocity = 0.3f;
				particle.randomTime = 0.01f;
				particle.lifeTime = 10f;
				particle.initVelocity = new Vector3(-0.5f, 0.5f, 0.5f);
				particle.plane = new Vector3(240f, 0f, 240f);
				particle.totalParticleCount = 3000f;
				particle.initialSize = 0.15f;
				particle.bTimer = false;
			}
		}
		// Parenting keeps the emitter 30 units above the camera as it moves, with its 240 by 240
		// plane centred on it.
		snowObject.transform.parent = camera.transform;
		snowObject.transform.localPosition = new Vector3(0f, 30f, 0f);
	}
}
