using UnityEngine;

/// <summary>Camera image effect that tones the picture sepia through its shader; FFREffectHost hosts its own effects on it.</summary>
public class SepiaToneEffect : ImageEffectBase
{
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, material);
	}
}
