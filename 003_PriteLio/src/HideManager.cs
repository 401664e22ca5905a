/*
 * Tracks which equipment slots the local player has hidden and keeps every registered local
 * avatar's visuals in step with that state. A user change goes through SetHide, which updates the
 * shared hidden set, refreshes each avatar, and sends one request packet. SeedFromFlags loads the
 * whole state from a bit mask without sending anything. Avatars registered later catch up on
 * registration. DrawCheckbox paints the state with a toggle style copied lazily from the options
 * menu skin.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public static class HideManager
{
    /// <summary>
    /// Packet type passed to CnEvent.SendPacket with the hide request.
    /// </summary>
    private const int PKT_SET_HIDE = 318767286;
    /// <summary>
    /// A slot's presence as a key is the state: its value is always true, and unhiding removes the
    /// key.
    /// </summary>
    private static readonly Dictionary<int, bool> hidden = new Dictionary<int, bool>();
    private static readonly List<cnAvatarStatus> localAvatars = new List<cnAvatarStatus>();
    /// <summary>
    /// Must list the same slots that IsHideable accepts, because seeding and registration walk only
    /// this array.
    /// </summary>
    private static readonly int[] HideableSlots = { 4, 5, 6, 9, 10, 11 };

    private static GUIStyle checkboxStyle;
    private static bool checkboxStyleTried;

    public static bool IsHideable(int equipSlot)
    {
        return equipSlot == 4 || equipSlot == 5 || equipSlot == 6
            || equipSlot == 9 || equipSlot == 10 || equipSlot == 11;
    }

    public static bool IsHidden(int equipSlot)
    {
        return hidden.ContainsKey(equipSlot);
    }

    public static void RegisterLocalAvatar(cnAvatarStatus avatar)
    {
        if (avatar == null) return;
        // Prunes entries that now compare equal to null before adding, so the list does not keep
        // dead avatars.
        localAvatars.RemoveAll(delegate(cnAvatarStatus a) { return a == null; });
        if (!localAvatars.Contains(avatar)) localAvatars.Add(avatar);
        // Applies slots hidden before this avatar existed, for example slots seeded from flags
        // earlier.
        foreach (int slot in HideableSlots)
            if (IsHidden(slot)) avatar.RefreshEquipSlotVisual(slot);
    }

    public static void SetHide(int equipSlot, bool hide)
    {
        if (!IsHideable(equipSlot)) return;
        // An unchanged state returns here, so no redundant refresh or packet is sent.
        if (IsHidden(equipSlot) == hide) return;
        if (hide) hidden[equipSlot] = true;
        else hidden.Remove(equipSlot);

        // Local visuals change before the request is sent and do not wait for any reply.
        ApplyToLocalAvatar(equipSlot);

        sP_CL2FE_REQ_PC_SET_HIDE_EQUIP req = new sP_CL2FE_REQ_PC_SET_HIDE_EQUIP();
        req.iEquipSlotNum = equipSlot;
        req.iHide = hide ? 1 : 0;
        int size = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SET_HIDE_EQUIP));
        CnEvent.SendPacket(size, PKT_SET_HIDE, req);
    }

    public static void Toggle(int equipSlot)
    {
        SetHide(equipSlot, !IsHidden(equipSlot));
    }

    public static void SeedFromFlags(int flags)
    {
        foreach (int slot in HideableSlots)
        {
            // Bit n controls slot n. For example, flags 48 (bits 4 and 5) hides slots 4 and 5 and
            // shows 6, 9, 10 and 11. Other bits are ignored.
            if ((flags & (1 << slot)) != 0) hidden[slot] = true;
            else hidden.Remove(slot);
        }
        foreach (int slot in HideableSlots)
        {
            // Each slot is caught separately, so one failing refresh does not stop the rest.
            try
            {
                ApplyToLocalAvatar(slot);
            }
            catch (Exception e)
            {
                Logger.LogError("[HIDE_EQUIP] apply slot " + slot + " failed: " + e.Message);
            }
        }
    }

    private static GUIStyle CheckboxStyle()
    {
        if (!checkboxStyleTried && checkboxStyle == null)
        {
            // If no style is found below, the flag is reset, so every later call retries until one
            // is found. After that, the stored copy is reused.
            checkboxStyleTried = true;
            GameFrame gf = GameFrame.Instance();
            if (gf != null && gf.GameModes != null && gf.GameModes.Length > 12
                && gf.GameModes[12] != null)
            {
                cnOptionMode om = gf.GameModes[12].GetComponent(typeof(cnOptionMode)) as cnOptionMode;
                if (om != null && om.pMenuSkin != null && om.pMenuSkin.toggle != null)
                {
                    checkboxStyle = new GUIStyle(om.pMenuSkin.toggle);
                    // Clearing the fixed size and enabling stretching lets the copied toggle fill
                    // whatever rect is passed in.
                    checkboxStyle.fixedWidth = 0f;
                    checkboxStyle.fixedHeight = 0f;
                    checkboxStyle.stretchWidth = true;
                    checkboxStyle.stretchHeight = true;
                }
            }
            if (checkboxStyle == null) checkboxStyleTried = false;
        }
        return checkboxStyle;
    }

    public static void DrawCheckbox(Rect rect, bool on)
    {
        // Only paints. It returns nothing and ignores clicks, so input must be handled by the
        // caller.
        if (Event.current.type != EventType.Repaint) return;
        Color prev = GUI.color;
        // Forces white so an outer GUI tint does not recolor the checkbox; the previous color is
        // restored below.
        GUI.color = Color.white;
        GUIStyle style = CheckboxStyle();
        if (style != null)
        {
            style.Draw(rect, GUIContent.none, false, false, on, false);
        }
        else
        {
            GUI.Toggle(rect, on, GUIContent.none);
        }
        GUI.color = prev;
    }

    private static void ApplyToLocalAvatar(int equipSlot)
    {
        localAvatars.RemoveAll(delegate(cnAvatarStatus a) { return a == null; });
        for (int i = 0; i < localAvatars.Count; i++)
            localAvatars[i].RefreshEquipSlotVisual(equipSlot);
    }
}
