using UnityEngine;

[AddComponentMenu("Image Effects/Edge Detection")]
[ExecuteInEditMode]
public class EdgeDetectEffect : ImageEffectBase
{
	public float threshold = 0.2f;
	
	
	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{	    
	    // The shader gets the threshold squared, e.g. 0.2 becomes 0.04, so it can be compared
	    // against a squared difference.
	    material.SetFloat("_Treshold", threshold*threshold);
		ImageEffects.BlitWithMaterial (material, source, destination);
	}
}
