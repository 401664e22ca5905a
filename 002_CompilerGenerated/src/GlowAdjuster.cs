using UnityEngine;

/// <summary>
/// Eases the glow exposure toward targetExposure, which scripts set (and set back to defaultExposure).
/// </summary>
[System.Serializable]
public class GlowAdjuster : MonoBehaviour
{
	public static float defaultExposure = 0.3f;
	public static float targetExposure = 0.3f;
	public float exposure = 0.3f;

	public void Update()
	{
		exposure = Mathf.Lerp(exposure, targetExposure, Time.deltaTime * 2);
	}
}
