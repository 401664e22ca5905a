using System.Collections.Generic;
using UnityEngine;

public static class RoleTagManager
{
    public struct Tag
    {
        /// <summary>
        /// Colour packs RGB in the low 24 bits and the shine flag in bit 24; a zero RGB part falls
        /// back to the pink colour.
        /// </summary>
        public string Label;
        public int Color; // bit 24 set = shiny, low 24 bits = 0xRRGGBB
    }

    /// <summary>
    /// Keyed by pcUid; ids at or below 0 are never stored, and reads for them return NO_TAGS.
    /// </summary>
    private static Dictionary<int, Tag[]> tags = new Dictionary<int, Tag[]>();

    /// <summary>
    /// A single shared empty array is returned for every player without tags, so callers must not
    /// write into it.
    /// </summary>
    private static readonly Tag[] NO_TAGS = new Tag[0];
    // Peer name-FX mirror: pcUid -> nameFx type (1 = domino hop).
    private static Dictionary<int, int> nameFx = new Dictionary<int, int>();

    public const int FX_NONE = 0;
    public const int FX_DOMINO = 1;

    // Domino hop timing and tint.
    public const float DOMINO_PERIOD = 5f;
    public const float DOMINO_HOP_TIME = 0.32f;
    public const float DOMINO_STAGGER = 0.055f;
    public const float DOMINO_HEIGHT = 9f;
    private const float DOMINO_TINT_SPEED = 2.6f;
    private static readonly Color DOMINO_TINT = new Color(0f, 1f, 1f);
    private const float DOMINO_TINT_MAX = 0.85f;

    // Slow brightness pulse of the role colour.
    private const float PULSE_SPEED = 3.4f;
    private const float PULSE_DIM = 0.75f;
    private const float PULSE_LIGHTEN = 0.12f;

    public static void SetState(int pcUid, Tag[] playerTags, int fx)
    {
        // Non-positive ids are ignored so they never create an entry.
        if (pcUid <= 0) return;
        // An empty or null tag list removes the entry rather than storing an empty array, so
        // GetTags falls back to the shared NO_TAGS.
        if (playerTags == null || playerTags.Length == 0) tags.Remove(pcUid);
        else tags[pcUid] = playerTags;
        // FX_NONE is stored as absence, so NameFx and Clear can treat a missing key and FX_NONE
        // the same way.
        if (fx == FX_NONE) nameFx.Remove(pcUid);
        else nameFx[pcUid] = fx;
    }

    public static int NameFx(int pcUid)
    {
        if (pcUid <= 0) return FX_NONE;
        int v;
        return nameFx.TryGetValue(pcUid, out v) ? v : FX_NONE;
    }

    public static Tag[] GetTags(int pcUid)
    {
        if (pcUid <= 0) return NO_TAGS;
        Tag[] t;
        if (tags.TryGetValue(pcUid, out t)) return t;
        return NO_TAGS;
    }

    public static int TagCount(int pcUid)
    {
        return GetTags(pcUid).Length;
    }

    public static void Remove(int pcUid)
    {
        // The local player's entry survives per-player removal, so the own tags and name fx
        // outlive scene changes.
        if (pcUid == Cached.localID) return; // own tag state persists
        tags.Remove(pcUid);
        nameFx.Remove(pcUid);
    }

    public static void Clear()
    {
        Tag[] keepTags;
        // The local entry is read out before clearing and put back afterwards, so Clear wipes
        // every peer but keeps the own state.
        bool hadTags = tags.TryGetValue(Cached.localID, out keepTags);
        int keepFx = NameFx(Cached.localID);
        tags.Clear();
        nameFx.Clear();
        if (hadTags) tags[Cached.localID] = keepTags;
        if (keepFx != FX_NONE) nameFx[Cached.localID] = keepFx;
    }

    private const int COLOR_MASK = 0xFFFFFF;

    private static Color ToColor(int packed)
    {
        // Bit 24 is the shine flag, not colour, so it is masked off before the RGB split.
        packed &= COLOR_MASK; // drop the shine flag bit if present
        if (packed == 0) return FALLBACK_COLOR;
        return new Color(((packed >> 16) & 0xFF) / 255f, ((packed >> 8) & 0xFF) / 255f, (packed & 0xFF) / 255f, 1f);
    }

    private const int FLAG_SHINE = 1 << 24;

    public static bool HasShine(Tag tag)
    {
        return (tag.Color & FLAG_SHINE) != 0;
    }

    // Periodic flash of the shimmer; positions are in 0..1 width units.
    public const float SHINE_PERIOD = 4.5f;
    private const float SHINE_TIME = 0.8f;
    private const float SHINE_WIDTH = 0.3f;

    // Strength (1 at the centre, falling to 0) of the highlight sweep at
    // width-position `pos`.
    public static float ShineAt(float pos)
    {
        float t = Mathf.Repeat(Time.time, SHINE_PERIOD);
        if (t > SHINE_TIME) return 0f;
        // The centre moves from -0.3 to 1.3 over SHINE_TIME, so the band enters and leaves fully
        // off the 0..1 width; at t = 0.4 it is at 0.5.
        float center = -SHINE_WIDTH + (1f + SHINE_WIDTH * 2f) * (t / SHINE_TIME);
        float d = Mathf.Abs(pos - center) / SHINE_WIDTH;
        if (d >= 1f) return 0f;
        // Quadratic falloff: halfway to the band edge (d = 0.5) the strength is 0.25.
        return (1f - d) * (1f - d);
    }

    // True while the flash is on screen.
    public static bool ShineActive()
    {
        return Mathf.Repeat(Time.time, SHINE_PERIOD) <= SHINE_TIME;
    }

    private const float SHINE_LIGHTEN = 0.7f;

    // Blend toward white by `amount`, preserving alpha (text/border sheen).
    public static Color ShineColor(Color color, float amount)
    {
        if (amount <= 0f) return color;
        Color light = Color.Lerp(color, Color.white, SHINE_LIGHTEN);
        Color c = Color.Lerp(color, light, amount);
        c.a = color.a;
        return c;
    }

    // The role colour (pink when unset), pulsing between a dimmed and a
    // slightly lightened version of itself.
    public static Color TagColor(Tag tag)
    {
        Color baseColor = ToColor(tag.Color);
        Color dim = new Color(baseColor.r * PULSE_DIM, baseColor.g * PULSE_DIM, baseColor.b * PULSE_DIM, 1f);
        Color light = Color.Lerp(baseColor, Color.white, PULSE_LIGHTEN);
        // Maps the sine onto 0..1, so the colour swings across the full dim..light range about
        // every 1.85 seconds (2π / 3.4).
        float t = 0.5f + 0.5f * Mathf.Sin(Time.time * PULSE_SPEED);
        return Color.Lerp(dim, light, t);
    }

    // Running-domino lift for the tag at `index` (0 = lead): the front one hops up,
    // then the next, a staggered wave.
    public static float DominoLift(int index)
    {
        // Each later tag starts DOMINO_STAGGER seconds after the one before; with a 5 s period and
        // 0.32 s hops, the wave ends well before the next cycle.
        float ph = Mathf.Repeat(Time.time, DOMINO_PERIOD) - index * DOMINO_STAGGER;
        if (ph < 0f || ph > DOMINO_HOP_TIME) return 0f;
        // Half a sine over the hop time, peaking at 9 units at mid-hop.
        return Mathf.Sin((ph / DOMINO_HOP_TIME) * Mathf.PI) * DOMINO_HEIGHT;
    }

    // Pink when a player has no role colour.
    private static readonly Color FALLBACK_COLOR = new Color(1f, 0.68f, 0.87f, 1f);

    // Domino tint: pulses the base colour toward cyan.
    public static Color DominoColor(Color baseColor)
    {
        float t = 0.5f + 0.5f * Mathf.Sin(Time.time * DOMINO_TINT_SPEED);
        // At most 85% of the way to cyan, so the base colour always shows through.
        Color blended = Color.Lerp(baseColor, DOMINO_TINT, DOMINO_TINT_MAX * t);
        blended.a = baseColor.a;
        return blended;
    }
}
