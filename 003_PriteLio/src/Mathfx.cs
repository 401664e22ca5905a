using UnityEngine;

/// <summary>Interpolation helpers beside Mathf: Berp overshoots and settles, as a spring would.</summary>
public static class Mathfx
{
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}
}
