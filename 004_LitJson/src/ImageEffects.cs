using UnityEngine;

/// <summary>
/// Helpers the image effects share to draw a source image into a destination through a material.
/// </summary>
public class ImageEffects
{
	/// <summary>
	/// Twirl and vortex: the material gets the rotation (angle in degrees), the centre and the
	/// radius in normalized screen units.
	/// </summary>
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), Vector3.one);
		material.SetMatrix("_RotationMatrix", rotationMatrix);
		material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
		material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		BlitWithMaterial(material, source, destination);
	}

	public static void BlitWithMaterial(Material material, RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, material);
	}
}
