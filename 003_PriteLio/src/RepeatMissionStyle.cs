using UnityEngine;

/// <summary>
/// Recolours a mission name by its repeat flag and tags it with its period,
/// so a daily or weekly mission does not look exactly like any other row
/// until you open it. The colours are kept here, in one place.
/// </summary>
public static class RepeatMissionStyle
{
    /// <summary>
    /// The hex comments give the colour as alpha, red, green, blue.
    /// </summary>
    static readonly Color DailyColor  = new Color(  16f / 255f, 255f / 255f, 255f / 255f); // ff10ffff
    static readonly Color WeeklyColor = new Color( 170f / 255f, 117f / 255f, 255f / 255f); // ffaa75ff
    static readonly Color AlwaysColor = new Color(   0f / 255f, 255f / 255f,  72f / 255f); // ff00ff48

    // how far the other states run: hover is a little darker, pressed is
    // markedly darker. Alpha is never touched - the row should not fade just
    // because the name is coloured.
    const float PressedDim = 0.40f;
    /// <summary>
    /// Multiplied into RGB, so hover keeps 45% of the brightness and pressed 40%.
    /// </summary>
    const float HoverDim   = 0.45f;

    // the periods a repeat flag can map to. The table is filled from the
    // server's list through SetPeriods.
    public const int PeriodNone    = 0;
    public const int PeriodDaily   = 1;
    public const int PeriodWeekly  = 2;
    public const int PeriodAlways  = 3;

    // The period of repeat flag n sits at [n - 1].
    static readonly int[] periods = new int[64];

    /// <summary>Replaces the per-flag period table with the server's list.
    /// Entries the server did not send are reset to PeriodNone, and flags
    /// that earn no period stay untagged.</summary>
    public static void SetPeriods(int[] fromServer)
    {
        if (fromServer == null) return;
        // Extra server entries past 64 are dropped.
        int count = fromServer.Length < periods.Length ? fromServer.Length : periods.Length;
        for (int i = 0; i < periods.Length; i++)
            periods[i] = i < count ? fromServer[i] : PeriodNone;
    }

    /// <summary>The period a repeat flag maps to - Daily, Weekly or Always -
    /// or PeriodNone for flags outside the table.</summary>
    public static int PeriodOf(int iRepeatFlag)
    {
        // Flag 0 and negatives mean not repeatable; flag 64 is the last slot.
        if (iRepeatFlag < 1 || iRepeatFlag > periods.Length)
            return PeriodNone;
        return periods[iRepeatFlag - 1];
    }

    /// <summary>Leading space(s), if any, are kept at the front - the mission
    /// title screens indent their rows with one, and that should stay where
    /// it was rather than shifting onto the next word.</summary>
    public static string Decorate(string name, int iRepeatFlag)
    {
        string tag;
        switch (PeriodOf(iRepeatFlag))
        {
            case PeriodDaily:   tag = "(Daily) ";      break;
            case PeriodWeekly:  tag = "(Weekly) ";     break;
            case PeriodAlways:  tag = "(Repeatable) "; break;
            default:            return name;
        }
        // A null name still gets its tag, so the row is not blank.
        if (name == null) return tag;

        int lead = 0;
        while (lead < name.Length && name[lead] == ' ') lead++;
        // "  Rescue" with a daily flag becomes "  (Daily) Rescue".
        return name.Substring(0, lead) + tag + name.Substring(lead);
    }

    public static bool TryGetColor(int iRepeatFlag, out Color color)
    {
        switch (PeriodOf(iRepeatFlag))
        {
            case PeriodDaily:  color = DailyColor;  return true;
            case PeriodWeekly: color = WeeklyColor; return true;
            case PeriodAlways: color = AlwaysColor; return true;
            default:           color = Color.white; return false;
        }
    }

    static Color Dim(Color c, float scale)
    {
        return new Color(c.r * scale, c.g * scale, c.b * scale, c.a);
    }

    static GUIStyle tinted;
    static Color prevNormal, prevHover, prevActive, prevFocused;
    static Color prevGuiColor;

    /// <summary>
    /// Call before GUI.Label / GUI.Button to draw a mission name in its
    /// period's colour. Returns false, and changes nothing, when the flag has
    /// no colour or a style is already tinted.
    ///
    /// Mutates the given GUIStyle, which is shared by every window that
    /// draws with it, so the colours have to be put back, not just applied -
    /// which is what End() is for. GUI.color is restored there too.
    /// </summary>
    public static bool Begin(GUIStyle style, int iRepeatFlag)
    {
        Color c;
        // Only one style can be tinted at a time because there is one set of saved colours; a
        // second Begin before End would overwrite them.
        if (style == null || tinted != null || !TryGetColor(iRepeatFlag, out c))
            return false;

        tinted = style;
        prevNormal  = style.normal.textColor;
        prevHover   = style.hover.textColor;
        prevActive  = style.active.textColor;
        prevFocused = style.focused.textColor;

        style.normal.textColor  = c;
        style.hover.textColor   = Dim(c, HoverDim);
        style.active.textColor  = Dim(c, PressedDim);
        style.focused.textColor = c;

        prevGuiColor = GUI.color;
        // White, because GUI.color multiplies the text colour and would otherwise shift the period
        // colour.
        GUI.color = Color.white;
        return true;
    }

    public static void End()
    {
        // Safe to call after a Begin that returned false; it then does nothing.
        if (tinted == null) return;
        tinted.normal.textColor  = prevNormal;
        tinted.hover.textColor   = prevHover;
        tinted.active.textColor  = prevActive;
        tinted.focused.textColor = prevFocused;
        tinted = null;
        GUI.color = prevGuiColor;
    }
}
