/*
 * A game event that, when enabled, applies Halloween visuals by installing its own callbacks on
 * the scene's priteLioNanocom and cnPlayerCamera, and when disabled puts back the default
 * callbacks those classes expose. Both objects are looked up only once, in the constructor, so the
 * event has to be created after they exist in the scene. If either lookup fails, Enable logs an
 * error and changes nothing.
 */
using UnityEngine;
using System.Collections;

public class HalloweenEvent : IGameEvent
{
	private priteLioNanocom nanocom;
	private cnPlayerCamera camera;

	public string GetName() { return "Halloween"; }
	public string GetSoundTrack() { return "Halloween.ogg"; }
	public string GetAmbienceTrack() { return "Ambient Halloween.ogg"; }

	public void ApplyFMMeterColor( ref Color fadeColor )
	{
		// Unity's yellow is (1, 0.92, 0.016, 1), so the result is (1, 0.46, 0.008, 1), an orange.
		fadeColor = Color.red * .5f + Color.yellow * .5f;
	}

	public IEnumerator Enable()
	{
		if ( nanocom == null || camera == null )
		{
			Debug.LogError( "spooky activation error" );
			yield break;
		}
		nanocom.fatigueColorFunc = ApplyFMMeterColor;
		camera.ambienceFunc = ApplyAmbience;
		camera.SetSkybox( InitSkybox );
		camera.SetFusionStar( InitFusionStar );
		Debug.LogError( "spooky" );
	}

	public IEnumerator Disable()
	{
		// As in Enable, if either object was missing at construction nothing is restored.
		if ( nanocom == null || camera == null )
		{
			Debug.LogError( "spooky deactivation error" );
			yield break;
		}
		nanocom.fatigueColorFunc = priteLioNanocom.DefaultFatigueColor;
		camera.ambienceFunc = cnPlayerCamera.DefaultAmbience;
		camera.SetSkybox( cnPlayerCamera.DefaultSkybox );
		camera.SetFusionStar( cnPlayerCamera.DefaultFusionStar );
		Debug.LogError( "not spooky" );
		yield break;
	}

	public void ApplyAmbience( ref Color fog, ref Color sky, ref Color light, float fogDepth )
	{
		// Color.black has alpha 1, so an incoming fog of (0.5, 0.5, 0.5, 1) becomes (0.05, 0.05,
		// 0.05, 1.1).
		fog = Color.black + fog * .1f;//Extremely foggy
		light = Color.white * .6f; //Dim lighting but not black
		// Colder, bluish lighting (e.g., eerie night glow)
		light.r = 0.6f;
		light.g = 0.6f;
		light.b = 0.7f;
		// For example, a fogDepth of 50 gives a density of 0.5, and fog is switched off whenever
		// fogDepth is zero or below.
		RenderSettings.fogDensity = fogDepth * .01f;
		RenderSettings.fog = fogDepth > 0;
		RenderSettings.fogColor = fog;
		sky.a = 0f;//Hide the sun
	}

	public HalloweenEvent()
	{
		nanocom = Object.FindObjectOfType( typeof( priteLioNanocom ) ) as priteLioNanocom;
		camera = Object.FindObjectOfType( typeof( cnPlayerCamera ) ) as cnPlayerCamera;
	}

	public void InitSkybox( ref Material skyMaterial, ref Material fusionSkyMaterial )
	{
		skyMaterial = AssetLoader.Load( "TutorialAssets/Skybox.mat", typeof( Material ) ) as Material;
		fusionSkyMaterial = AssetLoader.Load( "TutorialAssets/Skybox_FreeZone.mat", typeof( Material ) ) as Material;

		// The same night texture is set on all seven slots of both loaded materials.
		string[] names = { "_FrontTex", "_BackTex", "_RightTex", "_LeftTex", "_UpTex", "_DownTex", "_MainTex" };

		Texture tex = ( Texture ) AssetLoader.Load( "TutorialAssets/sky_night_back.psd", typeof( Texture ) );
		for ( int i = 0; i < names.Length; i++ )
		{
			skyMaterial.SetTexture( names[i], tex );
			fusionSkyMaterial.SetTexture( names[i], tex );
		}		
	}

	public void InitFusionStar( ref Material fusionStar )
	{
		fusionStar = AssetLoader.Load( "TutorialAssets/fusionStar.mat", typeof( Material ) ) as Material;
		Texture tex = AssetLoader.Load( "TutorialAssets/fusionstar-1.dds", typeof( Texture ) ) as Texture;
		fusionStar.SetTexture( "_MainTex", tex );
	}
}
