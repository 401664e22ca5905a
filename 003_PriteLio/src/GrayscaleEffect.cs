using UnityEngine;

/// <summary>Camera image effect that shows the picture in grey through a ramp (the defeat screen turns it on).</summary>
public class GrayscaleEffect : ImageEffectBase
{
	public Texture textureRamp;
	public float rampOffset;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetTexture("_RampTex", textureRamp);
		material.SetFloat("_RampOffset", rampOffset);
		Graphics.Blit(source, destination, material);
	}
}
