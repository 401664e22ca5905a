/*
 * Maps progress, clamped to 0 to 1, through the easing curve that mode selects; any other mode
 * returns it unchanged.
 */
using UnityEngine;

public static class FFRParticleEasing
{
    public static float Apply(float t, FFRParticleEasingMode mode)
    {
        t = Mathf.Clamp01(t);

        switch (mode)
        {
            case FFRParticleEasingMode.EaseIn:
                return t * t;
            case FFRParticleEasingMode.EaseOut:
                return 1f - Mathf.Pow(1f - t, 2f);
            case FFRParticleEasingMode.EaseInOut:
                return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
            case FFRParticleEasingMode.Bounce:
                // Bounce rises and falls within 0 to 1 and reaches 0 again at t = 1.
                return Mathf.Abs(Mathf.Sin(6f * t) * (1f - t));
            default:
                return t;
        }
    }
}
