/*
 * Runs two kinds of time-based inventory-slot effects, keyed by slot number and meant to be
 * queried while drawing. The delete effect grows an icon by up to 40% and fades it out over 0.28
 * seconds. Expired entries are dropped lazily when queried or drawn. Increase marks give a
 * 0.3-second icon pulse and a flashing count color. They do not expire on their own and stay until
 * cleared. Timing uses Time.realtimeSinceStartup, so Time.timeScale has no effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Models;

public static class ItemFx
{
    private const float DEL_DUR = 0.28f;
    private const float ICON_PULSE_DUR = 0.3f;
    private const float ICON_PULSE_AMP = 0.35f;

    private class DelAnim { public float start; public Texture icon; public GUIStyle style; }
    private static readonly Dictionary<int, DelAnim> dels = new Dictionary<int, DelAnim>();
    /// <summary>
    /// Set elsewhere; this class only clears it, in ClearIncrease.
    /// </summary>
    public static bool RewardArmed = false;

    private class IncMark { public float start; public int id; }
    private static readonly Dictionary<int, IncMark> incs = new Dictionary<int, IncMark>();

    // ---- Delete (vanish) FX ----

    public static void StartDelete(int slot, Texture icon, GUIStyle style)
    {
        if (slot < 0 || icon == null) return;
        DelAnim d = new DelAnim();
        d.start = Time.realtimeSinceStartup;
        d.icon = icon;
        d.style = style;
        // Starting again on a busy slot replaces its animation and restarts the clock.
        dels[slot] = d;
    }

    public static void StartDelete(PlayerInventoryItem item)
    {
        if (item == null || item.iSlotType != 1) return;
        GUIStyle st = null;
        // The style key depends on rarity. If it is missing, st stays null and DrawDelete falls
        // back to a plain texture.
        if (Cached.GUIStyles != null) Cached.GUIStyles.TryGetValue(string.Format("FFSLOT_{0}", item.iRarity), out st);
        StartDelete(item.SlotID, item.icon, st);
    }

    public static bool IsDeleting(int slot)
    {
        DelAnim d;
        if (dels.TryGetValue(slot, out d))
        {
            if (Time.realtimeSinceStartup - d.start < DEL_DUR) return true;
            // Expired entries are removed here, so polling also cleans up.
            dels.Remove(slot);
        }
        return false;
    }

    public static void DrawDelete(Rect r, int slot)
    {
        DelAnim d;
        if (!dels.TryGetValue(slot, out d)) return;
        // Example: 0.14 s into the effect, p = 0.5, grow = 1.2 and alpha = 0.5. A 40-wide rect
        // becomes 48 wide and shifts left by 4 to stay centred.
        float p = (Time.realtimeSinceStartup - d.start) / DEL_DUR;
        if (p >= 1f) { dels.Remove(slot); return; }
        float grow = 1f + 0.4f * p;
        float alpha = 1f - p;
        float nw = r.width * grow;
        float nh = r.height * grow;
        Rect nr = new Rect(r.x + (r.width - nw) * 0.5f, r.y + (r.height - nh) * 0.5f, nw, nh);
        Color old = GUI.color;
        GUI.color = new Color(1f, 1f, 1f, alpha);
        if (d.style != null) GUI.Label(nr, new GUIContent(d.icon), d.style);
        else GUI.DrawTexture(nr, d.icon);
        GUI.color = old;
    }

    public static void Clear()
    {
        dels.Clear();
    }

    // ---- Attribute-increase FX ----

    public static void MarkIncrease(int slot, int id)
    {
        if (slot < 0) return;
        IncMark m = new IncMark();
        m.start = Time.realtimeSinceStartup;
        m.id = id;
        // A newer mark on the same slot replaces the old one, including its item id.
        incs[slot] = m;
    }

    public static void BeginIncreaseAnims()
    {
        if (incs.Count == 0) return;
        float now = Time.realtimeSinceStartup;
        List<int> keys = new List<int>(incs.Keys);
        // Resets every mark's start to one instant so all marked slots pulse in sync from now.
        for (int i = 0; i < keys.Count; i++) incs[keys[i]].start = now;
    }

    public static bool IsIncreased(int slot, int id)
    {
        IncMark m;
        return incs.TryGetValue(slot, out m) && m.id == id;
    }

    public static float IconPulseScale(int slot, int id)
    {
        IncMark m;
        // Matches on item id as well, so a different item moved into the slot does not pulse.
        if (!incs.TryGetValue(slot, out m) || m.id != id) return 1f;
        float el = Time.realtimeSinceStartup - m.start;
        if (el < 0f || el >= ICON_PULSE_DUR) return 1f;
        // The 0.55 exponent moves the peak early. The scale reaches 1.35 at about 0.085 s, is
        // about 1.29 at 0.15 s, and returns to 1 at 0.3 s.
        float p = Mathf.Pow(el / ICON_PULSE_DUR, 0.55f);
        return 1f + ICON_PULSE_AMP * Mathf.Sin(p * Mathf.PI);
    }

    public static bool IsPunching(int slot, int id)
    {
        // The scale is exactly 1 at elapsed 0 and from 0.3 s on, so this reports false at both of
        // those points.
        return IconPulseScale(slot, id) != 1f;
    }

    private static Rect IconBox(Rect slotRect, GUIStyle slotStyle)
    {
        RectOffset pad = (slotStyle == null) ? null : slotStyle.padding;
        // Without a style or padding, the whole slot is used as the icon box.
        if (pad == null) return slotRect;
        return new Rect(
            slotRect.x + pad.left,
            slotRect.y + pad.top,
            slotRect.width - pad.left - pad.right,
            slotRect.height - pad.top - pad.bottom);
    }

    public static void DrawPunchIcon(Rect slotRect, GUIStyle slotStyle, Texture icon, int slot, int id)
    {
        if (icon == null) return;
        float s = IconPulseScale(slot, id);
        Rect box = IconBox(slotRect, slotStyle);
        float nw = box.width * s;
        float nh = box.height * s;
        // Scales about the padded box's centre. At scale 1, it just draws the icon in the box.
        Rect r = new Rect(box.x + (box.width - nw) * 0.5f, box.y + (box.height - nh) * 0.5f, nw, nh);
        GUI.DrawTexture(r, icon, ScaleMode.ScaleToFit);
    }

    public static Color CountPulseColor(int slot)
    {
        IncMark m;
        if (!incs.TryGetValue(slot, out m)) return Color.white;
        // Oscillates about every 0.35 s (2π/18) for as long as the mark exists.
        float wave = 0.5f + 0.5f * Mathf.Sin((Time.realtimeSinceStartup - m.start) * 18f);
        // The blue channel reuses ICON_PULSE_AMP's 0.35, so changing the pulse amplitude also
        // shifts this color.
        return Color.Lerp(Color.white, new Color(0.2f, 1f, ICON_PULSE_AMP), wave);
    }

    public static void ClearIncreaseSlot(int slot)
    {
        incs.Remove(slot);
    }

    public static void ClearIncrease()
    {
        incs.Clear();
        RewardArmed = false;
    }
}
