/*
 * Holds fixed data for a two-body space setup: ship name and motion limits, packet ids, and
 * per-body centre, radius, gravity, surface object name, grid size and relief. It also holds a
 * procedural height function for body 1. Every per-body method tests only for body 1, so any other
 * index gets body 0's values.
 */
using UnityEngine;

public static class NebulaSpaceDefinition {
    public const int Version = 3;
    public const int BodyCount = 2;
    public const string ShipName = "NS_Providence";
    public const int SpawnBody = 0;
    public const float MaxSpeed = 90f;
    public const float Acceleration = 24f;
    public const float RotationSpeed = 60f;
    public const float HalfWidth = 3.5f;
    public const float HalfLength = 7.1f;
    public const float GroundClearance = 2.1f;
    public const int ControlPacket = 0x130000BE;
    public const int InputPacket = 0x130000BF;
    public const int SnapshotPacket = 0x3100015E;
    public const int ShipCount = 2;

    /// <summary>
    /// The vector already has length 1 (0.36 + 0.28 + 0.36), so normalized leaves it unchanged. It
    /// equals DockNormal(0).
    /// </summary>
    public static Vector3 SpawnNormal {
        get { return new Vector3(-0.6f, 0.52915025f, -0.6f).normalized; }
    }

    public static Vector3 Center(int body) {
        return body == 1 ? new Vector3(8850f, 3700f, 650f) :
                           new Vector3(8704f, 500f, 512f);
    }

    public static float Radius(int body) {
        return body == 1 ? 300f : 400f;
    }

    public static float Gravity(int body) {
        return body == 1 ? 3.71f : 1.62f;
    }

    public static string Surface(int body) {
        return body == 1 ? "NS_MarsSurface" : "NS_MoonSurface";
    }

    /// <summary>
    /// Both bodies use twice as many columns as rows: 256 by 128 and 192 by 96.
    /// </summary>
    public static int Columns(int body) {
        return body == 1 ? 256 : 192;
    }

    public static int Rows(int body) {
        return body == 1 ? 128 : 96;
    }

    /// <summary>
    /// Body 1's 48 matches the upper clamp of MarsHeight.
    /// </summary>
    public static float MaxRelief(int body) {
        return body == 1 ? 48f : 3f;
    }

    // Smooth mask of 18 rough pockets spread evenly over the unit sphere.
    public static float MarsRock(float x, float y, float z) {
        float mask = 0f;
        // Points step evenly in y from about 0.944 down to -0.944 while the azimuth advances by
        // the golden angle.
        for (int clump = 0; clump < 18; clump++) {
            float polar = 1f - 2f * (clump + .5f) / 18f;
            float azimuth = clump * 2.39996319f;
            float radial = Mathf.Sqrt(1f - polar * polar);
            float dx = x - Mathf.Cos(azimuth) * radial;
            float dy = y - polar;
            float dz = z - Mathf.Sin(azimuth) * radial;
            // Widths cycle through 0.0034, 0.0047, 0.006 and 0.0073 as clump mod 4.
            float width = .0034f + clump % 4 * .0013f;
            float pocket = (dx * dx + dy * dy + dz * dz) / width;
            pocket += .13f * Mathf.Sin(95f * dx + 3f * clump) *
                      Mathf.Sin(73f * dz - 49f * dy);
            // A pocket value at or below 0.7 gives full strength, and at or above 1 gives none,
            // with a smoothstep in between. For clump 0, a squared distance of 0.0031 gives pocket
            // about 0.91, local about 0.29 and a value near 0.21 before the ripple.
            float local = Mathf.Clamp((1f - pocket) / .3f, 0f, 1f);
            mask = Mathf.Max(mask, local * local * (3f - 2f * local));
        }
        return mask;
    }

    // Height above the sphere for a point on the unit sphere, clamped to -36..48.
    public static float MarsHeight(float x, float y, float z) {
        float continents = 9f * Mathf.Sin(2.8f * x + 1.7f * z) * Mathf.Sin(3.1f * y - .6f * x);
        float latitude = z - .28f * Mathf.Sin(3f * x) - .14f * Mathf.Sin(5f * y);
        // A trench up to 24 deep follows a wavy band where latitude is near zero. At latitude
        // 0.134 it is about -8.8.
        float lineament = -24f * Mathf.Exp(-(latitude * latitude) / .018f);
        float mxx = x + .5f, mxy = y - .45f, mxz = z - .72f;
        // Adds a raised bump of 26 centred near (-0.5, 0.45, 0.72). The next term adds a hollow 14
        // deep near (0.7, -0.3, -0.64).
        float basin = 26f * Mathf.Exp(-(mxx * mxx + mxy * mxy + mxz * mxz) / .11f);
        float nxx = x - .7f, nxy = y + .3f, nxz = z + .64f;
        float southBasin = -14f * Mathf.Exp(-(nxx * nxx + nxy * nxy + nxz * nxz) / .16f);
        float roughPeaks = 1.5f * Mathf.Sin(32f * x + 14f * z + 2f * Mathf.Sin(9f * y)) *
                           Mathf.Sin(17f * z - 8f * y);
        float ashScatter = 4f * Mathf.Sin(11f * x - 7f * z + 2f * Mathf.Sin(5f * y)) *
                           Mathf.Sin(7f * y + 2f * z);
        float wildDetail = 3f * Mathf.Sin(9f * x + 4f * y - 3f * z) *
                           Mathf.Sin(8f * z - 2f * x);
        // Unclamped, the terms can reach 52.5 or fall to -55.5, so both clamp limits can take
        // effect.
        return Mathf.Clamp(continents + lineament + basin + southBasin +
               roughPeaks + ashScatter + wildDetail + 9f * MarsRock(x, y, z),
                           -36f, 48f);
    }
    /// <summary>
    /// Any index other than 0 gets the second ship's name.
    /// </summary>
    public static string JetName(int index) {
        return index == 0 ? ShipName : "NS_Providence_Mars";
    }
    /// <summary>
    /// Index 0 gives SpawnNormal, and any other index gives its exact opposite.
    /// </summary>
    public static Vector3 DockNormal(int index) {
        return (index == 0 ? new Vector3(-.6f,
                   0.52915025f, -.6f) :
                new Vector3(.6f, -0.52915025f, .6f)).normalized;
    }
}
