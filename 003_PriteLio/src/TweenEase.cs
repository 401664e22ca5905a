using UnityEngine;

/// <summary>
/// Common easing functions used for tweening UI elements or any other elements, including
/// linear, quadratic in/out, cubic in/out and bounce in/out easing.
/// </summary>
public static class TweenEase
{
    // Default linear ease, t remain unchanged
    public static float Linear(float t)
    {
        return t;
    }

    public static float EaseInQuad(float t)
    {
        return t * t;
    }

    public static float EaseOutQuad(float t)
    {
        return t * (2 - t);
    }

    public static float EaseInOutQuad(float t)
    {
        // Both halves meet at t = 0.5 with value 0.5; the second half is 1 - 2(1-t)^2.
        return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
    }

    public static float EaseInCubic(float t)
    {
        return t * t * t;
    }

    public static float EaseOutCubic(float t)
    {
        // The pre-decrement turns t into t-1, giving (t-1)^3 + 1, which runs from 0 to 1.
        return --t * t * t + 1;
    }

    public static float EaseInOutCubic(float t)
    {
        // The second half equals 4(t-1)^3 + 1, so t = 1 gives 1.
        return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
    }

    public static float EaseInBounce(float t) 
    {
        // Mirrors the out-bounce in time and value, so the bounces come at the start.
        return 1 - EaseOutBounce(1 - t);
    }

    public static float EaseOutBounce(float t)
    {
        // 121/16 = 7.5625 makes the first arc reach 1 at t = 4/11; the later arcs peak at 3/4,
        // 15/16 and 63/64 and land on 1 again at 8/11, 10/11 and 1.
        if (t < 4f / 11f) return (121f / 16f) * t * t;
        else if (t < 8f / 11f) return (121f / 16f) * (t -= 6f / 11f) * t + 3f / 4f;
        else if (t < 10f / 11f) return (121f / 16f) * (t -= 9f / 11f) * t + 15f / 16f;
        else return (121f / 16f) * (t -= 21f / 22f) * t + 63f / 64f;
    }
}
