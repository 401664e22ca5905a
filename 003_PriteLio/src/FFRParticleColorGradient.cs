/*
 * Holds five colour stops at 0, 0.25, 0.5, 0.75 and 1, and Evaluate blends linearly between the
 * two stops around t.
 */
using UnityEngine;

[System.Serializable]
public class FFRParticleColorGradient
{
    public Color color1 = Color.white;

    public Color color2 = Color.white;

    public Color color3 = Color.white;

    public Color color4 = Color.white;

    public Color color5 = new Color(1f, 1f, 1f, 0f);

    public Color Evaluate(float t)
    {
        if (t <= 0.25f)
        {
            return Color.Lerp(color1, color2, t / 0.25f);
        }
        else if (t <= 0.5f)
        {
            return Color.Lerp(color2, color3, (t - 0.25f) / 0.25f);
        }
        else if (t <= 0.75f)
        {
            return Color.Lerp(color3, color4, (t - 0.5f) / 0.25f);
        }
        else
        {
            // Color.Lerp clamps its factor, so t above 1 gives color5; e.g. t = 0.9 is 60% of the
            // way from color4 to color5.
            return Color.Lerp(color4, color5, (t - 0.75f) / 0.25f);
        }
    }
}
