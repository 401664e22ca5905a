/*
 * Image effect that twirls the camera image around center by angle within radius, drawn through
 * ImageEffects.RenderDistortion with the base material.
 */
using UnityEngine;

[AddComponentMenu ("Image Effects/Twirl")]
[ExecuteInEditMode]
public class TwirlEffect : ImageEffectBase
{
    public Vector2 radius = new Vector2(0.3f, 0.3f);
    public float angle = 50f;
    public Vector2 center = new Vector2( .5f, .5f );
    
    // Called by camera to apply image effect
    void OnRenderImage (RenderTexture source, RenderTexture destination) {
        ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
    }
}
