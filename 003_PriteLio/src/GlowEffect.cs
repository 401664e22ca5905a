using UnityEngine;

/// <summary>
/// The camera's glow image effect: a tinted bloom of the picture. The values are set by the
/// scripts that drive it; drawing it is the renderer's part.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GlowEffect : MonoBehaviour {
	public float glowIntensity = 1.5f;
	public float blurSpread = 0.7f;
	public Color glowTint = new Color(1, 1, 1, 0);
	public int blurIterations = 3;
	public Color filterColor = Color.white;
	public Shader downsampleShader;

	/// <summary>The graphics option's glow switch (cnPlayerCamera sends it by message).</summary>
	public void SetEnable(bool on)
	{
		enabled = on;
	}

	/// <summary>The shader that picks the bright parts before the blur.</summary>
	public void SetDownsampleShader(Shader shader)
	{
		downsampleShader = shader;
	}
}
