/*
 * Holds the client's item-dye state and pushes it onto avatars. Packed colours arrive from
 * full-state seeds, remote updates, previews and trade slots. They are stored in static mirrors:
 * per equip, bag and bank slot for the local player, and one array per remote character. On avatar
 * work, each dyeable equip slot's packed colour is resolved, and a processed dye texture is loaded
 * and cached by texture name. Both are then written into the avatar's ActorSkinCombiner, either
 * live or before a rebuild. A single preview override and opted-in preview copies are layered on
 * top, and IMGUI badges draw the same packed values over inventory, bank and trade slots.
 */
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices; // Marshal.SizeOf
using UnityEngine;

/// <summary>
/// Item dyeing: every dyeable item can carry a 0xRRGGBB colour plus a brightness, which the
/// actor shader tints. The local player's dye state is mirrored here per equip, bag and bank
/// slot; other players' worn dye is kept per character. Dye textures are loaded from
/// FFRShared/Textures/Dyeable/&lt;name&gt;.png, as named by the DyeableItem table.
/// </summary>
public static class DyeManager
{
    //=====================================================================================
    // Packing
    //=====================================================================================

    // THE WIRE VALUE: bit 24 set = dyed, bits 16-23 = R, bits 8-15 = G, bits 0-7 = B,
    // bits 25 and up = intensity q (intensity * 32, so 32 = 1.0, clamped to 1..127).
    public const int DYE_FLAG = 1 << 24;

    /// <summary>
    /// These counts split the flat slot numbers in SeedFromInfo: 0..11 are equip slots, 12..61 are
    /// bag slots, and 62 and up are bank slots.
    /// </summary>
    public const int AEQUIP_COUNT = 12;
    public const int AINVEN_COUNT = 50;
    public const int ABANK_COUNT = 119;

    /// <summary>
    /// Full intensity 1.0 packs as q = 32, so for example PackColor(255, 128, 0) gives 0x41FF8000.
    /// </summary>
    public static int PackColor(int r, int g, int b) { return PackColor(r, g, b, 1.0f); }

    /// <summary>
    /// Each channel and the intensity are clamped before packing, so no out-of-range input can
    /// spill into a neighbouring field. Intensities from about 2.0 upward give q of 64 or more,
    /// which sets bit 31, so the packed int is negative. Callers test it with != 0, never with &gt;
    /// 0.
    /// </summary>
    public static int PackColor(int r, int g, int b, float intensity)
    {
        if (r < 0) r = 0; if (r > 255) r = 255;
        if (g < 0) g = 0; if (g > 255) g = 255;
        if (b < 0) b = 0; if (b > 255) b = 255;
        if (intensity < INTENSITY_MIN) intensity = INTENSITY_MIN;
        if (intensity > INTENSITY_MAX) intensity = INTENSITY_MAX;
        // The 0.3..2.5 clamp maps to q 10..80. For example, 1.25 * 32 = 40, and 40 << 25 lands in
        // bits 25 and up.
        int q = UnityEngine.Mathf.RoundToInt(intensity * 32f);
        if (q < 1) q = 1;                               // a whisper must not read as "unset"
        if (q > 127) q = 127;
        return DYE_FLAG | (q << 25) | (r << 16) | (g << 8) | b;
    }

    /// <summary>
    /// Decoding of the intensity bits is left to the combiner, so the badge and the shader read the
    /// same value.
    /// </summary>
    public static float IntensityFromPacked(int packed)
    {
        return ActorSkinCombiner.DyeIntensityFromPacked(packed);
    }

    /// <summary>
    /// Any non-zero value counts as dyed; DYE_FLAG itself is not tested here.
    /// </summary>
    public static bool IsDyed(int packed) { return packed != 0; }

    /// <summary>
    /// Only the RGB bytes are read, with alpha fixed at 1; the flag and intensity bits are dropped.
    /// Brightness must be applied separately, as DrawBadgeColor does.
    /// </summary>
    public static UnityEngine.Color ToColor(int packed)
    {
        return new UnityEngine.Color(((packed >> 16) & 0xFF) / 255.0f, ((packed >> 8) & 0xFF) / 255.0f, (packed & 0xFF) / 255.0f, 1.0f);
    }

    //=====================================================================================
    // State
    //=====================================================================================

    public static void Clear()
    {
        // Only the four dye maps are emptied. The trade arrays, the preview override, the explicit
        // maps and the texture caches keep their contents.
        dyeEquip.Clear(); dyeBag.Clear(); dyeBank.Clear(); remoteDye.Clear();
    }

    /// <summary>
    /// A slot with no entry reads as 0 (undyed), so callers never need to check for a key.
    /// </summary>
    public static int GetEquipDye(int equipSlot) { int v; return dyeEquip.TryGetValue(equipSlot, out v) ? v : 0; }
    public static int GetBagDye(int bagSlot) { int v; return dyeBag.TryGetValue(bagSlot, out v) ? v : 0; }
    public static int GetBankDye(int bankSlot) { int v; return dyeBank.TryGetValue(bankSlot, out v) ? v : 0; }

    // A character's worn dye, for painting their actor; the local user reads their own mirror.
    public static int GetDyeFor(int pcUid, int equipSlot)
    {
        // Non-positive ids have no dye. The local player is answered from the equip mirror, not
        // from remoteDye. For anyone else, an unknown character or an out-of-range slot returns 0.
        if (pcUid <= 0) return 0;
        if (pcUid == Cached.localID) return GetEquipDye(equipSlot);
        int[] arr; return remoteDye.TryGetValue(pcUid, out arr) && equipSlot >= 0 && equipSlot < arr.Length ? arr[equipSlot] : 0;
    }

    // Populate the mirror from the full-state list delivered with the character's own info.
    public static void SeedFromInfo(sDyeSlot[] slots)
    {
        // The mirrors are emptied even when slots is null, so a null list means the player has no
        // dye at all.
        dyeEquip.Clear(); dyeBag.Clear(); dyeBank.Clear();
        if (slots != null)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                // Example: iSlotNum 15 goes to bag slot 3 (15 - 12), and iSlotNum 70 goes to bank
                // slot 8 (70 - 12 - 50).
                int num = slots[i].iSlotNum;
                int color = slots[i].iColor;
                if (num < 0) continue;
                if (num < AEQUIP_COUNT) dyeEquip[num] = color;
                else if (num < AEQUIP_COUNT + AINVEN_COUNT) dyeBag[num - AEQUIP_COUNT] = color;
                else dyeBank[num - AEQUIP_COUNT - AINVEN_COUNT] = color;
            }
        }

        // Re-apply on the world avatar, the dye preview and every registered preview copy.
        ReapplyLive(FindAvatar(Cached.localID));
        // ReapplyPreview skips the previewed slot, so a candidate colour being shown stays visible
        // over the freshly seeded value.
        ReapplyPreview();
        ReapplyRegisteredPreviews();
    }

    // A non-local avatar copy (the avatar-selection preview) opts in by registering its
    // cnAvatarStatus; seeds then reapply on it too. A destroyed entry prunes itself.
    public static void RegisterLocalPreview(cnAvatarStatus st)
    {
        // Adding the same status twice is ignored, so each copy is reapplied once per seed.
        if (st == null) return;
        if (!localPreviews.Contains(st)) localPreviews.Add(st);
    }

    private static void ReapplyRegisteredPreviews()
    {
        // The loop walks backwards so RemoveAt does not shift entries that have not been visited
        // yet. A destroyed Unity object compares equal to null and is dropped here.
        for (int i = localPreviews.Count - 1; i >= 0; i--)
        {
            cnAvatarStatus st = localPreviews[i];
            if (st == null) { localPreviews.RemoveAt(i); continue; }
            ReapplyLive(st);
        }
    }

    // Another character's dye changed: replace their whole packed-state copy and re-present them.
    public static void ApplyRemoteState(int pcUid, int[] colors)
    {
        // The caller's array is stored as-is, not copied, and it replaces any earlier array for
        // that character. Its indices are equip slots.
        if (colors == null) return;
        remoteDye[pcUid] = colors;
        // An entry stored for the local id is kept, but GetDyeFor never reads it, because the
        // local player resolves through the equip mirror. The world avatar is therefore not
        // repainted from it here.
        if (pcUid == Cached.localID) return;
        ReapplyLive(FindAvatar(pcUid));
    }

    // Loss-of-interest (player left, switched rooms): the parked copy goes with the actor.
    public static void RemoveRemote(int pcUid)
    {
        // After removal, GetDyeFor returns 0 for every slot of this character.
        remoteDye.Remove(pcUid);
    }

    public static void ClearRemote()
    {
        remoteDye.Clear();
    }

    //=====================================================================================
    // Request
    //=====================================================================================

    public static void SendDyeRequest(int slotType, int slotNum, int color, int dyeItemSlot)
    {
        // The request fills the four packet fields and sends them with the struct's marshalled
        // size. The mirrors are not changed here; they change only when state comes back through
        // SeedFromInfo.
        sP_CL2FE_REQ_ITEM_DYE p = new sP_CL2FE_REQ_ITEM_DYE();
        p.eSlotType = slotType;
        p.iSlotNum = slotNum;
        p.iColor = color;
        p.iDyeItemSlot = dyeItemSlot;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_DYE)), 318767288, p);
    }

    //=====================================================================================
    // Item predicates
    //=====================================================================================

    // The id the worn item's art travels under: the appearance id in the opt's high 16 bits
    // when combining is on, else the stored id.
    public static int AppearanceId(int itemId, int iOpt)
    {
        // The high 16 bits of iOpt carry the appearance id. For example, iOpt 0x00150003 gives app
        // 21, which is used only while combining is on. Otherwise, or when the bits are zero, the
        // stored item id is returned.
        int app = (iOpt >> 16) & 0xffff;
        if (localized.combine == eCombine.eC_COMBINE && app > 0) return app;
        return itemId;
    }

    // Whether the dyeable-item table lists this item.
    public static bool IsDyeableItem(int itemType, int itemId)
    {
        // The item type and id together form the lookup key, so the same id under another type can
        // differ.
        return CustomXDT.Tables.DyeableItemTable.IsDyeable(itemType, itemId);
    }

    // Fade window for the coverage ramp: alpha = (a - LOW) / (HIGH - LOW), clamped to 0..1.
    public static float AlphaLow = 0.15f;
    /// <summary>
    /// TuneAlpha changes these two values at run time and flushes every texture they have already
    /// shaped.
    /// </summary>
    public static float AlphaHigh = 0.55f;

    private const int DILATE_PASSES = 3;

    /// <summary>
    /// These bounds are applied in PackColor before the intensity is scaled by 32.
    /// </summary>
    public const float INTENSITY_MIN = 0.3f;
    public const float INTENSITY_MAX = 2.5f;
    public static int dbgLoadMs, dbgProcMs, dbgLoadCount; // split LoadDyeTexture's load and processing cost
    public const int DYE_ITEM_USE_TYPE = 12; // general item use type of a dye kit

    //=====================================================================================
    // Rendering (item-art overrides over the actor shader)
    //=====================================================================================

    // Turns the art's alpha into a coverage ramp between AlphaLow and AlphaHigh and bleeds the
    // colour of covered pixels one pixel into the uncovered border, so filtered sampling at the
    // edge does not pull in the colour of transparent pixels. Unreadable textures pass as-is.
    private static UnityEngine.Texture ProcessDyeTexture(UnityEngine.Texture src)
    {
        // Only Texture2D can be read back as pixels; any other texture kind is returned untouched.
        UnityEngine.Texture2D tex2d = src as UnityEngine.Texture2D;
        if (tex2d == null) return src;
        try
        {
            int w = tex2d.width;
            int h = tex2d.height;
            UnityEngine.Color[] px = tex2d.GetPixels();
            // A pixel array whose length does not match the size cannot be indexed by row and
            // column, so the source is used as it is.
            if (px == null || px.Length != w * h) return src;
            float low = AlphaLow;
            float high = AlphaHigh;
            // A collapsed or inverted window is widened to 0.01, which keeps scale finite.
            if (high <= low) high = low + 0.01f;
            // Example with the defaults 0.15..0.55: scale = 2.5. Source alpha 0.35 gives coverage
            // (0.35 - 0.15) * 2.5 = 0.5, which stores 128; alpha 0.1 or lower stores 0.
            float scale = 1f / (high - low);
            int n = w * h;
            byte[] alpha = new byte[n];
            byte[] red = new byte[n];
            byte[] green = new byte[n];
            byte[] blue = new byte[n];
            // The first pass records which rows hold any covered pixel. The bleed pass can then
            // skip rows that are at least two rows away from coverage.
            bool[] rowCovered = new bool[h];
            for (int y = 0; y < h; y++)
            {
                int row = y * w;
                bool any = false;
                for (int x = 0; x < w; x++)
                {
                    int idx = row + x;
                    UnityEngine.Color c = px[idx];
                    float cov = (c.a - low) * scale;
                    if (cov < 0f) cov = 0f; else if (cov > 1f) cov = 1f;
                    byte ab = (byte)(cov * 255f + 0.5f);
                    alpha[idx] = ab;
                    red[idx] = (byte)(c.r * 255f + 0.5f);
                    green[idx] = (byte)(c.g * 255f + 0.5f);
                    blue[idx] = (byte)(c.b * 255f + 0.5f);
                    if (ab != 0) any = true;
                }
                rowCovered[y] = any;
            }
            for (int y = 0; y < h; y++)
            {
                // A row that is neither covered nor adjacent to a covered row has no covered
                // neighbour within the 3x3 window, so it is skipped.
                bool near = rowCovered[y] || (y > 0 && rowCovered[y - 1]) || (y < h - 1 && rowCovered[y + 1]);
                if (!near) continue;
                int y0 = y > 0 ? y - 1 : y;
                int y1 = y < h - 1 ? y + 1 : y;
                int row = y * w;
                for (int x = 0; x < w; x++)
                {
                    int idx = row + x;
                    // Only fully uncovered pixels take a bled colour. Covered pixels keep their
                    // own colour, and that is why the single in-place pass still averages original
                    // colours: it only ever reads neighbours with non-zero alpha, which it never
                    // writes.
                    if (alpha[idx] != 0) continue;
                    // The neighbourhood window is clamped at the image edge, so border pixels
                    // average over fewer neighbours.
                    int x0 = x > 0 ? x - 1 : x;
                    int x1 = x < w - 1 ? x + 1 : x;
                    int sr = 0, sg = 0, sb = 0, cnt = 0;
                    for (int ny = y0; ny <= y1; ny++)
                    {
                        int nrow = ny * w;
                        for (int nx = x0; nx <= x1; nx++)
                        {
                            int ni = nrow + nx;
                            if (alpha[ni] == 0) continue;
                            sr += red[ni]; sg += green[ni]; sb += blue[ni]; cnt++;
                        }
                    }
                    // Pixels with no covered neighbour keep their original colour; their alpha of
                    // 0 hides it anyway.
                    if (cnt != 0)
                    {
                        red[idx] = (byte)(sr / cnt);
                        green[idx] = (byte)(sg / cnt);
                        blue[idx] = (byte)(sb / cnt);
                    }
                }
            }
            const float inv255 = 1f / 255f;
            for (int i = 0; i < n; i++)
                px[i] = new UnityEngine.Color(red[i] * inv255, green[i] * inv255, blue[i] * inv255, alpha[i] * inv255);
            // The copy uses clamp wrap so edges do not sample the opposite side, bilinear
            // filtering, and no mipmaps. It is hidden and not saved with scenes. Apply(false)
            // keeps the CPU copy and uploads it once.
            UnityEngine.Texture2D outTex = new UnityEngine.Texture2D(w, h, UnityEngine.TextureFormat.ARGB32, false);
            outTex.wrapMode = UnityEngine.TextureWrapMode.Clamp;
            outTex.filterMode = UnityEngine.FilterMode.Bilinear;
            outTex.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
            outTex.SetPixels(px);
            outTex.Apply(false);
            return outTex;
        }
        catch (Exception e)
        {
            // GetPixels throws on a texture that is not marked readable; the unprocessed art is
            // then used.
            Logger.LogWarning("DyeManager: dye texture not CPU-readable, using it as-is: " + e.Message);
            return src;
        }
    }

    // Tune the synthesized window, flush the texture cache and reapply live. Returns the confirmation line.
    public static string TuneAlpha(float low, float high)
    {
        AlphaLow = low;
        AlphaHigh = high;
        // The keys are copied into a list before the loop so the dictionary is not read while it
        // is being changed.
        foreach (var k in new System.Collections.Generic.List<string>(texCache.Keys))
        {
            var t = texCache[k];
            // Only unnamed textures are destroyed. The copies built by ProcessDyeTexture are never
            // given a name, while textures returned from the loader as-is are left alone.
            if (t != null && t.name != null && t.name.Length == 0) UnityEngine.Object.Destroy(t);
        }
        texCache.Clear();
        // The miss timestamps are also forgotten, so a texture that was missing is probed again at
        // once.
        texMissAt.Clear();
        ReapplyLive(FindAvatar(Cached.localID));
        // The preview slot is applied again on top, because ReapplyLive alone would paint the
        // mirror colour over the candidate.
        if (previewAvatar != null && previewSlot >= 0)
            ApplyPreviewDye(previewAvatar, previewSlot, DyeItemTypeOf(previewSlot), previewItemId, previewPacked);
        return "dye alpha window: low=" + AlphaLow.ToString("0.00") + " high=" + AlphaHigh.ToString("0.00");
    }

    public static UnityEngine.Texture LoadDyeTexture(int itemType, int itemId)
    {
        // The cache and the miss table are keyed by the dye texture's name, so different items
        // naming the same texture share one processed copy.
        CustomXDT.Tables.DyeableItemElement elem = CustomXDT.Tables.DyeableItemTable.Get(itemType, itemId);
        if (elem == null || elem.m_strDyeTexture == null || elem.m_strDyeTexture.Length == 0) return null;
        UnityEngine.Texture cached;
        if (texCache.TryGetValue(elem.m_strDyeTexture, out cached) && cached != null) return cached;
        float at; // a recently missing texture is not re-probed every frame
        // Example: a miss at time 10.0 returns null without loading until Time.time reaches 15.0,
        // then the load is tried again.
        if (texMissAt.TryGetValue(elem.m_strDyeTexture, out at) && UnityEngine.Time.time - at < TEX_MISS_RETRY) return null;
        string path = "FFRShared/Textures/Dyeable/" + elem.m_strDyeTexture + ".png";
        UnityEngine.Texture tex = null;
        int _t0 = Environment.TickCount;
        try { tex = AssetLoader.LoadCustom(path, typeof(UnityEngine.Texture), true, true) as UnityEngine.Texture; }
        catch (Exception e) { Logger.LogError("DyeManager.LoadDyeTexture ERR (" + path + "): " + e); tex = null; }
        int _ld = Environment.TickCount - _t0;
        dbgLoadMs += _ld; dbgLoadCount++;
        // When the load fails, the miss time is recorded and null is returned. Callers then pass a
        // null texture to the combiner, whose log message says it tints the original art instead.
        if (tex == null) { Logger.LogWarning("DyeManager: dye texture not in the bundle: " + path + " (tinting the original texture instead)"); texMissAt[elem.m_strDyeTexture] = UnityEngine.Time.time; return null; }
        _t0 = Environment.TickCount;
        tex = ProcessDyeTexture(tex);
        dbgProcMs += Environment.TickCount - _t0;
        // A success clears any earlier miss time. Later calls get the processed copy from texCache
        // until TuneAlpha flushes it.
        texCache[elem.m_strDyeTexture] = tex; texMissAt.Remove(elem.m_strDyeTexture);
        return tex;
    }

    public static void DbgResetTimers()
    {
        // This zeroes the counters that LoadDyeTexture adds to, so a new measuring window can
        // start.
        dbgLoadMs = 0; dbgProcMs = 0; dbgLoadCount = 0;
    }

    //=====================================================================================
    // Dye kits
    //=====================================================================================

    // A dye kit is a general item whose use type is DYE_ITEM_USE_TYPE.
    public static bool IsDyeKit(int itemType, int itemId)
    {
        // Only item type 7 can qualify; every other type returns false without a table lookup.
        if (itemType != 7) return false;
        try
        {
            GeneralItemElement g = TableContainer.GetTableData(27, 0, itemId) as GeneralItemElement;
            // Any exception from the table lookup is taken to mean "not a kit", so a bad id never
            // throws out of here.
            return g != null && g.m_iItemType == DYE_ITEM_USE_TYPE;
        }
        catch { return false; }
    }

    // Sum every dye kit stack in the inventory.
    public static int CountDyeKits()
    {
        int total = 0;
        try
        {
            CnEvent cn = new CnEvent(5, 16, 1);
            CnEvent.SendEvent(cn, 1, 0);
            // The inventory array comes back in the event's first result slot. Null means there is
            // no inventory, and that counts as zero kits.
            OCSlotEntity[] inven = (OCSlotEntity[])cn[0];
            if (inven == null) return 0;
            for (int i = 0; i < inven.Length; i++)
            {
                OCSlotEntity s = inven[i];
                if (s == null || s.Empty) continue;
                if (!IsDyeKit(s.Item.iItemType, s.Item.iItemTableID)) continue;
                // iItemOpt is taken as the stack size; a value of 0 or less still counts the
                // occupied slot as one kit.
                int n = s.Item.iItemOpt;
                total += n > 0 ? n : 1;
            }
        }
        catch (Exception e) { Logger.LogError("DyeManager.CountDyeKits ERR: " + e); }
        return total;
    }

    // Item id of the first dye kit in the inventory, 0 if none.
    public static int FirstDyeKitItemId()
    {
        try
        {
            CnEvent cn = new CnEvent(5, 16, 1);
            CnEvent.SendEvent(cn, 1, 0);
            OCSlotEntity[] inven = (OCSlotEntity[])cn[0];
            if (inven == null) return 0;
            for (int i = 0; i < inven.Length; i++)
            {
                OCSlotEntity s = inven[i];
                if (s == null || s.Empty) continue;
                // The first kit found in array order wins. Its table id is returned, not the slot
                // position.
                if (IsDyeKit(s.Item.iItemType, s.Item.iItemTableID)) return s.Item.iItemTableID;
            }
        }
        catch (Exception e) { Logger.LogError("DyeManager.FirstDyeKitItemId ERR: " + e); }
        return 0;
    }

    //=====================================================================================
    // Colour field helpers
    //=====================================================================================

    // Accepts "#RRGGBB", "#RGB", "RRGGBB" (3 or 6 hex digits). Returns packed 0xRRGGBB or -1.
    public static int ParseHexColor(string hex)
    {
        if (hex == null) return -1;
        string s = hex.Trim();
        // One leading '#' is removed; surrounding whitespace was already trimmed. Example: " #1a2"
        // becomes "1a2", expands to "11aa22", and parses to 0x11AA22.
        if (s.StartsWith("#")) s = s.Substring(1);
        if (s.Length == 3)
            s = new string(new char[] { s[0], s[0], s[1], s[1], s[2], s[2] });
        // Any length other than 3 or 6 digits after trimming, including the empty string, is
        // rejected.
        if (s.Length != 6) return -1;
        int v = 0;
        for (int i = 0; i < 6; i++)
        {
            int d = HexDigit(s[i]);
            if (d < 0) return -1;
            v = (v << 4) | d;
        }
        // Six hex digits fit in 24 bits, so the mask leaves v as parsed. The result never carries
        // DYE_FLAG or intensity bits; PackColor adds those.
        return v & 0xFFFFFF;
    }

    private static int HexDigit(char c)
    {
        // Both cases of letters are accepted; any other character gives -1, which makes
        // ParseHexColor reject the whole string.
        if (c >= '0' && c <= '9') return c - '0';
        if (c >= 'a' && c <= 'f') return (c - 'a') + 10;
        if (c >= 'A' && c <= 'F') return (c - 'A') + 10;
        return -1;
    }

    public static string ToHexString(int r, int g, int b)
    {
        // Each channel is written as uppercase hex, so 0..255 per channel gives "#RRGGBB", for
        // example (17, 170, 34) gives "#11AA22".
        return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }

    // Inventory column of the first dye kit, -1 if none.
    public static int FindDyeKitSlot()
    {
        try
        {
            CnEvent cn = new CnEvent(5, 16, 1);
            CnEvent.SendEvent(cn, 1, 0);
            OCSlotEntity[] inven = (OCSlotEntity[])cn[0];
            if (inven == null) return -1;
            for (int i = 0; i < inven.Length; i++)
            {
                OCSlotEntity s = inven[i];
                if (s == null || s.Empty) continue;
                // Returns the slot's column, the position form that SendDyeRequest's dyeItemSlot
                // takes, where FirstDyeKitItemId returns an item id instead.
                if (IsDyeKit(s.Item.iItemType, s.Item.iItemTableID)) return s.Colum;
            }
        }
        catch (Exception e) { Logger.LogError("DyeManager.FindDyeKitSlot ERR: " + e); }
        return -1;
    }

    //=====================================================================================
    // Slot badge: a colour square in the slot's corner with an optional frame over it
    //=====================================================================================

    private const float BADGE_SIZE = 20f;

    private static UnityEngine.GUIStyle badgeColorStyle, badgeBgStyle;
    private static bool badgeReady;
    private static bool badgeUsable;

    public static void EnsureBadge()
    {
        // badgeReady is set before loading, so a failed load is not retried on every GUI call. The
        // fallback below still leaves the badge usable.
        if (badgeReady) return;
        badgeReady = true;
        UnityEngine.Texture2D colorTex = null;
        UnityEngine.Texture2D bgTex = null;
        try
        {
            colorTex = AssetLoader.LoadCustom("FFRGui/Common/itemdyeslotcolor.png", typeof(UnityEngine.Texture2D), true, true) as UnityEngine.Texture2D;
            bgTex = AssetLoader.LoadCustom("FFRGui/Common/itemdyeslotbg.png", typeof(UnityEngine.Texture2D), true, true) as UnityEngine.Texture2D;
        }
        catch (Exception e) { Logger.LogWarning("DyeManager: dye slot badge art failed to load: " + e.Message); }
        // Without the colour art, a 1x1 white texture is used; GUI.color then tints it to the dye
        // colour.
        if (colorTex == null)
        {
            colorTex = new UnityEngine.Texture2D(1, 1);
            colorTex.SetPixel(0, 0, UnityEngine.Color.white);
            colorTex.Apply();
            colorTex.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
        }
        badgeColorStyle = new UnityEngine.GUIStyle();
        badgeColorStyle.normal.background = colorTex;
        // The frame is optional; when its art is missing, badgeBgStyle stays null and only the
        // colour square is drawn.
        if (bgTex != null)
        {
            badgeBgStyle = new UnityEngine.GUIStyle();
            badgeBgStyle.normal.background = bgTex;
        }
        badgeUsable = true;
    }

    public static void DrawBadgeColor(UnityEngine.Rect slotRect, int packed)
    {
        // Undyed slots draw nothing and do not trigger the badge art loading.
        if (packed == 0) return;
        EnsureBadge();
        if (!badgeUsable) return;
        // The square sits 2 pixels in from the slot's top-left corner and is BADGE_SIZE wide and
        // high.
        UnityEngine.Rect r = new UnityEngine.Rect(slotRect.x + 2, slotRect.y + 2, BADGE_SIZE, BADGE_SIZE);
        UnityEngine.Color prevC = UnityEngine.GUI.color;
        float it = IntensityFromPacked(packed);
        UnityEngine.Color dye = ToColor(packed);
        // The swatch shows brightness as well as hue. Example: red 200 at intensity 1.5 gives
        // 200/255 * 1.5 = 1.18, which clamps to 1. The current GUI alpha is kept, so fading GUIs
        // fade the badge too.
        UnityEngine.GUI.color = new UnityEngine.Color(UnityEngine.Mathf.Clamp01(dye.r * it),
            UnityEngine.Mathf.Clamp01(dye.g * it), UnityEngine.Mathf.Clamp01(dye.b * it), prevC.a);
        UnityEngine.GUI.Label(r, "", badgeColorStyle); // solid colour core
        // GUI.color is restored before the frame is drawn, so the frame keeps its own colours and
        // later GUI drawing is unaffected.
        UnityEngine.GUI.color = prevC;
        if (badgeBgStyle != null)
            UnityEngine.GUI.Label(r, "", badgeBgStyle); // frame over the core
    }

    // Trade window: the dye of each of the five offered items, mine and the other side's.
    public static void ClearTradeDye()
    {
        // All five entries on both sides are reset to 0, so no badge shows until SetTradeDye fills
        // a slot again.
        for (int i = 0; i < 5; i++)
        {
            tradeDyeMine[i] = 0;
            tradeDyeOther[i] = 0;
        }
    }

    public static void SetTradeDye(int pcUid, int tradeSlot, int color)
    {
        // Slot numbers outside 0..4 are ignored. The local id writes to the local side; any other
        // id writes to the other side.
        if (tradeSlot < 0 || tradeSlot >= 5) return;
        if (pcUid == Cached.localID) { tradeDyeMine[tradeSlot] = color; return; }
        tradeDyeOther[tradeSlot] = color;
    }

    public static void DrawBadgeTradeMine(UnityEngine.Rect slotRect, int tradeSlot)
    {
        if (tradeSlot < 0 || tradeSlot >= 5) return;
        DrawBadgeColor(slotRect, tradeDyeMine[tradeSlot]);
    }

    public static void DrawBadgeTradeOther(UnityEngine.Rect slotRect, int tradeSlot)
    {
        if (tradeSlot < 0 || tradeSlot >= 5) return;
        DrawBadgeColor(slotRect, tradeDyeOther[tradeSlot]);
    }

    // The item's own dye if it carries one, else the mirror of the slot it sits in.
    public static int ColorOfItem(Models.PlayerInventoryItem item)
    {
        if (item == null) return 0;
        // A colour stored on the item itself wins over the slot mirrors.
        if (item.DyeColor != 0) return item.DyeColor;
        switch (item.iSlotType)
        {
            // Slot types 1 and 17 both read the bag mirror; types 0 and 3 read equip and bank; any
            // other type shows no dye.
            case 0: return GetEquipDye(item.SlotID);
            case 1: return GetBagDye(item.SlotID);
            case 3: return GetBankDye(item.SlotID);
            case 17: return GetBagDye(item.SlotID);
            default: return 0;
        }
    }

    public static void DrawBadgeForItem(UnityEngine.Rect slotRect, Models.PlayerInventoryItem item)
    {
        DrawBadgeColor(slotRect, ColorOfItem(item));
    }

    public static void DrawBadgeBag(UnityEngine.Rect slotRect, int bagSlot)
    {
        DrawBadgeColor(slotRect, GetBagDye(bagSlot));
    }

    public static void DrawBadgeEquip(UnityEngine.Rect slotRect, int equipSlot)
    {
        DrawBadgeColor(slotRect, GetEquipDye(equipSlot));
    }

    public static void DrawBadgeBank(UnityEngine.Rect slotRect, int bankSlot)
    {
        DrawBadgeColor(slotRect, GetBankDye(bankSlot));
    }

    //=====================================================================================
    // Avatar application
    //=====================================================================================

    // Equip slot -> the combiner's clothes part index, -1 if the slot has no clothes part.
    private static int ClothesIndexOf(int equipSlot)
    {
        switch (equipSlot)
        {
            // Slot 6 also appears in AttachIndexOf, so its dye is written to clothes part 7 and to
            // attach part 4.
            case 1: return 2;
            case 2: return 1;
            case 3: return 0;
            case 6: return 7;
            default: return -1;
        }
    }

    // Equip slot -> the combiner's attach part index, -1 if the slot has no attach part.
    private static int AttachIndexOf(int equipSlot)
    {
        switch (equipSlot)
        {
            case 4: return 0;
            case 5: return 1;
            case 6: return 4;
            case 9: return 6;
            case 10: return 7;
            case 11: return 8;
            default: return -1;
        }
    }

    // The item id the avatar renders in a slot: the equip slot's id, else the attribute slot's.
    private static int RenderedItemId(cnAvatarStatus st, int equipSlot)
    {
        // An id of 0 in the equip slot, or a slot past the array, falls back to the attribute
        // array. If both give 0, the slot is skipped by callers.
        int id = st.iEquipSlot != null && equipSlot < st.iEquipSlot.Length ? st.iEquipSlot[equipSlot] : 0;
        if (id != 0) return id;
        if (st.iEquipAttri == null || equipSlot >= st.iEquipAttri.Length) return 0;
        return st.iEquipAttri[equipSlot];
    }

    public static int DyeItemTypeOf(int equipSlot)
    {
        // Slots 9 and 10 share item type 5, and slot 11 uses type 4. Every other equip slot number
        // is used as the item type directly, as the dyeable table key.
        if (equipSlot == 9 || equipSlot == 10) return 5;
        if (equipSlot == 11) return 4;
        return equipSlot;
    }

    // Write the avatar's dye into the combiner's override arrays before a rebuild.
    public static void ApplyToAvatar(cnAvatarStatus st)
    {
        if (st == null || st.actorSkin == null) return;
        try
        {
            ActorSkinCombiner skin = st.actorSkin;
            // All overrides are cleared first, so slots that are no longer dyed do not keep an old
            // colour through the rebuild.
            skin.ClearDye();
            int[] map = GetExplicitDye(st);
            foreach (int es in DyeableSlots)
            {
                // An explicit map wins for the slots it covers. Slots past its length fall back to
                // the character's own dye through GetDyeFor.
                int pc = map != null && es < map.Length ? map[es] : GetDyeFor(st.iID, es);
                if (pc == 0) continue;
                int ia = RenderedItemId(st, es);
                if (ia == 0) continue;
                UnityEngine.Texture dt = LoadDyeTexture(DyeItemTypeOf(es), ia);
                int co = ClothesIndexOf(es);
                // The texture may be null, for example when it is missing or still in its retry
                // wait; the colour is still written.
                if (co >= 0) { skin.clothesDye[co] = pc; skin.clothesDyeTex[co] = dt; }
                int at = AttachIndexOf(es);
                if (at >= 0) { skin.attachDye[at] = pc; skin.attachDyeTex[at] = dt; }
            }
            // The preview candidate is written last, so it replaces the slot's resolved colour. A
            // previewPacked of 0 clears that slot even if it is dyed in the mirror.
            if (st == previewAvatar && previewSlot >= 0)
            {
                UnityEngine.Texture pt = previewPacked != 0 ? LoadDyeTexture(DyeItemTypeOf(previewSlot), previewItemId) : null;
                int co = ClothesIndexOf(previewSlot);
                if (co >= 0) { skin.clothesDye[co] = previewPacked; skin.clothesDyeTex[co] = pt; }
                int at = AttachIndexOf(previewSlot);
                if (at >= 0) { skin.attachDye[at] = previewPacked; skin.attachDyeTex[at] = pt; }
            }
        }
        catch (Exception e) { Logger.LogError("DyeManager.ApplyToAvatar ERR: " + e); }
    }

    public static void ReapplyLive(cnAvatarStatus st)
    {
        // A skip slot of -1 never matches a dyeable slot, so every slot is reapplied.
        ReapplyLive(st, -1);
    }

    // Re-applies the worn dye on a built avatar; a slot the combiner cannot update live gets
    // its equip visual refreshed.
    public static void ReapplyLive(cnAvatarStatus st, int skipSlot)
    {
        // Unlike ApplyToAvatar, this reads only GetDyeFor and ignores explicit maps. It also
        // writes 0 with no texture for undyed slots, which clears earlier live colours.
        if (st == null || st.actorSkin == null) return;
        try
        {
            ActorSkinCombiner skin = st.actorSkin;
            foreach (int es in DyeableSlots)
            {
                // ReapplyPreview passes the previewed slot here so the candidate being shown is
                // not overwritten.
                if (es == skipSlot) continue;
                int pc = GetDyeFor(st.iID, es);
                int ia = RenderedItemId(st, es);
                UnityEngine.Texture dt = (pc != 0 && ia != 0) ? LoadDyeTexture(DyeItemTypeOf(es), ia) : null;
                bool ok = true;
                int co = ClothesIndexOf(es);
                if (co >= 0 && !skin.ApplyClothesDyeLive(co, pc, dt)) ok = false;
                int at = AttachIndexOf(es);
                if (at >= 0 && !skin.ApplyAttachDyeLive(at, pc, dt)) ok = false;
                // When either live write is refused, only this slot's equip visual is refreshed,
                // not the whole avatar.
                if (!ok) st.RefreshEquipSlotVisual(es);
            }
        }
        catch (Exception e) { Logger.LogError("DyeManager.ReapplyLive ERR: " + e); }
    }

    /// <summary>
    /// Equip slots 0, 7 and 8 are not listed, so no dye is ever written for them.
    /// </summary>
    private static readonly int[] DyeableSlots = { 1, 2, 3, 4, 5, 6, 9, 10, 11 };

    // Preview avatars that are not the local player's world avatar take an explicit per-slot
    // dye map keyed by their avatar status. Equip-slot indexing throughout.
    private static System.Collections.Generic.Dictionary<cnAvatarStatus, int[]> explicitDye =
        new System.Collections.Generic.Dictionary<cnAvatarStatus, int[]>();
    /// <summary>
    /// Holds a flag per preview status that HealPreviewCo sets once it has run. HealPreviewLater
    /// clears the flag to allow another run.
    /// </summary>
    private static System.Collections.Generic.Dictionary<cnAvatarStatus, bool> previewHealed =
        new System.Collections.Generic.Dictionary<cnAvatarStatus, bool>();
    /// <summary>
    /// The local player's mirrors are keyed by slot number within each area. An absent key means
    /// undyed.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, int> dyeEquip =
        new System.Collections.Generic.Dictionary<int, int>();
    private static System.Collections.Generic.Dictionary<int, int> dyeBag =
        new System.Collections.Generic.Dictionary<int, int>();
    private static System.Collections.Generic.Dictionary<int, int> dyeBank =
        new System.Collections.Generic.Dictionary<int, int>();
    /// <summary>
    /// Holds one packed array per remote character id, indexed by equip slot, and replaced whole by
    /// ApplyRemoteState.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, int[]> remoteDye =
        new System.Collections.Generic.Dictionary<int, int[]>();
    /// <summary>
    /// Processed dye textures, keyed by dye texture name. Entries stay until TuneAlpha flushes
    /// them.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, UnityEngine.Texture> texCache =
        new System.Collections.Generic.Dictionary<string, UnityEngine.Texture>();
    /// <summary>
    /// The Time.time of each texture name's last failed load, checked against TEX_MISS_RETRY.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, float> texMissAt =
        new System.Collections.Generic.Dictionary<string, float>();
    private const float TEX_MISS_RETRY = 5f; // re-probe a missing dye texture after this long

    // Avatar copies opted in as preview copies.
    private static System.Collections.Generic.List<cnAvatarStatus> localPreviews =
        new System.Collections.Generic.List<cnAvatarStatus>();

    /// <summary>
    /// Five trade slots per side, as bounded by SetTradeDye and the trade badge draws.
    /// </summary>
    private static int[] tradeDyeMine = new int[5];
    private static int[] tradeDyeOther = new int[5];
    /// <summary>
    /// The single preview override, set by ApplyPreviewDye and read by ApplyToAvatar,
    /// ReapplyPreview, Tune and TuneAlpha. previewSlot -1 means no preview is active.
    /// </summary>
    private static cnAvatarStatus previewAvatar = null;
    private static int previewSlot = -1;
    private static int previewItemId = 0;
    private static int previewPacked = 0;

    // Sets or, on null, clears the explicit map of an avatar and prunes destroyed ones.
    public static void SetExplicitDye(cnAvatarStatus st, int[] colorsByEquipSlot)
    {
        if (st == null) return;
        System.Collections.Generic.List<cnAvatarStatus> dead = null;
        // Keys that are destroyed Unity objects compare equal to null; they are collected first
        // and removed after the loop, because the dictionary cannot change while it is being
        // enumerated.
        foreach (System.Collections.Generic.KeyValuePair<cnAvatarStatus, int[]> p in explicitDye)
            if (p.Key == null) { if (dead == null) dead = new System.Collections.Generic.List<cnAvatarStatus>(); dead.Add(p.Key); }
        if (dead != null) for (int i = 0; i < dead.Count; i++) explicitDye.Remove(dead[i]);
        // Passing a null map removes the avatar's entry, so it falls back to GetDyeFor in
        // ApplyToAvatar and HealPreviewCo.
        if (colorsByEquipSlot == null) explicitDye.Remove(st);
        else explicitDye[st] = colorsByEquipSlot;
    }

    // Loads the dye textures of an explicit map ahead of its first application.
    public static void WarmExplicitDye(int[] colorsByEquipSlot, sItemBase[] equipped)
    {
        if (colorsByEquipSlot == null || equipped == null) return;
        foreach (int es in DyeableSlots)
        {
            // Undyed slots and slots beyond either array are skipped. The texture is resolved
            // through AppearanceId, the id the art is loaded under, and the load result is simply
            // left in the cache.
            if (es >= colorsByEquipSlot.Length || colorsByEquipSlot[es] == 0) continue;
            if (es >= equipped.Length) continue;
            int a = AppearanceId(equipped[es].iID, equipped[es].iOpt);
            if (a != 0) LoadDyeTexture(DyeItemTypeOf(es), a);
        }
    }

    // Re-applies a preview avatar's colours once, a few frames later, when its parts have settled.
    public static void HealPreviewLater(cnAvatarStatus st)
    {
        if (st == null || Cached.MonoBehaviour == null) return;
        // Removing the flag lets this new coroutine run even if an earlier heal already finished
        // for the same status.
        previewHealed.Remove(st);
        Cached.MonoBehaviour.StartCoroutine(HealPreviewCo(st));
    }

    private static System.Collections.IEnumerator HealPreviewCo(cnAvatarStatus st)
    {
        // The coroutine waits four frames before touching the parts.
        for (int i = 0; i < 4; i++) yield return null;
        if (st == null) yield break;
        bool done;
        // If two heals are pending, the first to finish sets the flag and the second stops here.
        if (previewHealed.TryGetValue(st, out done) && done) yield break;
        previewHealed[st] = true;
        if (st.actorSkin == null) yield break;
        bool needRebuild = false;
        foreach (int es in DyeableSlots)
        {
            int pc = GetDyeFor(st.iID, es);
            int[] map = GetExplicitDye(st);
            // The explicit map overrides the character's own dye for covered slots, as in
            // ApplyToAvatar.
            if (map != null && es < map.Length) pc = map[es];
            int ia = RenderedItemId(st, es);
            UnityEngine.Texture dt = (pc != 0 && ia != 0) ? LoadDyeTexture(DyeItemTypeOf(es), ia) : null;
            int co = ClothesIndexOf(es);
            if (co >= 0 && !st.actorSkin.ApplyClothesDyeLive(co, pc, dt)) needRebuild = true;
            int at = AttachIndexOf(es);
            if (at >= 0 && !st.actorSkin.ApplyAttachDyeLive(at, pc, dt)) needRebuild = true;
        }
        // If any live write was refused, the whole look is rebuilt once. ApplyToAvatar then
        // supplies the colours, including those from the explicit map.
        if (needRebuild) st.SetAvatarLook(true);
    }

    private static int[] GetExplicitDye(cnAvatarStatus st)
    {
        int[] map;
        if (st != null && explicitDye.TryGetValue(st, out map)) return map;
        return null;
    }

    //=====================================================================================
    // Preview
    //=====================================================================================

    public static void ClearPreviewOverride()
    {
        // This only forgets the override state; nothing is repainted, so the avatar keeps showing
        // the candidate until the next apply or rebuild.
        previewAvatar = null; previewSlot = -1; previewItemId = 0; previewPacked = 0;
    }

    // Shows a candidate dye on one slot of an avatar without touching the mirrors.
    public static void ApplyPreviewDye(cnAvatarStatus st, int equipSlot, int itemType, int itemId, int packed)
    {
        if (st == null || st.actorSkin == null) return;
        try
        {
            // The state is stored before painting, so a rebuild triggered below, or a later Tune
            // or TuneAlpha, paints the same candidate through ApplyToAvatar.
            previewAvatar = st;
            previewSlot = equipSlot;
            previewItemId = itemId;
            previewPacked = packed;
            // A packed value of 0 sends no texture and clears the slot's dye, previewing the item
            // undyed.
            UnityEngine.Texture dt = packed != 0 ? LoadDyeTexture(itemType, itemId) : null;
            bool ok = true;
            int co = ClothesIndexOf(equipSlot);
            if (co >= 0 && !st.actorSkin.ApplyClothesDyeLive(co, packed, dt)) ok = false;
            int at = AttachIndexOf(equipSlot);
            if (at >= 0 && !st.actorSkin.ApplyAttachDyeLive(at, packed, dt)) ok = false;
            // Here a refused live write triggers a full look rebuild, not just a slot refresh.
            if (!ok) st.SetAvatarLook(true);
        }
        catch (Exception e) { Logger.LogError("DyeManager.ApplyPreviewDye ERR: " + e); }
    }

    public static void ReapplyPreview()
    {
        if (previewAvatar == null) return;
        // Every other slot returns to the mirror colours while the previewed slot keeps its
        // candidate.
        ReapplyLive(previewAvatar, previewSlot);
    }

    //=====================================================================================
    // Tuning and diagnostics
    //=====================================================================================

    public static string Tune(float shadePower, float emissionWeight)
    {
        // Leaving out boost and saturation keeps the combiner's current values, so only the shade
        // power and the emission weight change.
        return Tune(shadePower, emissionWeight, ActorSkinCombiner.DyeColorBoost, ActorSkinCombiner.DyeSaturation);
    }

    public static string Tune(float shadePower, float emissionWeight, float colorBoost, float saturation)
    {
        // Leaving out the shadow boost keeps the shadow caster's current value.
        return Tune(shadePower, emissionWeight, colorBoost, saturation, ActorShadowCaster.DyeShadowBoost);
    }

    public static string Tune(float shadePower, float emissionWeight, float colorBoost, float saturation, float shadowBoost)
    {
        // The new values are written to static fields first, so the reapply below uses them for
        // the world avatar and the preview.
        ActorSkinCombiner.DyeShadePower = shadePower;
        ActorSkinCombiner.DyeEmissionWeight = emissionWeight;
        ActorSkinCombiner.DyeColorBoost = colorBoost;
        ActorSkinCombiner.DyeSaturation = saturation;
        ActorShadowCaster.DyeShadowBoost = shadowBoost;
        ReapplyLive(FindAvatar(Cached.localID));
        if (previewAvatar != null && previewSlot >= 0)
            ApplyPreviewDye(previewAvatar, previewSlot, DyeItemTypeOf(previewSlot), previewItemId, previewPacked);
        return TuneInfo();
    }

    public static string DebugState()
    {
        string s = "";
        try
        {
            s = s + "own mirrors: equip=" + dyeEquip.Count.ToString() + " bag=" + dyeBag.Count.ToString() + " bank=" + dyeBank.Count.ToString() + "\n";
            foreach (System.Collections.Generic.KeyValuePair<int, int> kv in dyeEquip)
                s = s + "  equip[" + kv.Key.ToString() + "] = 0x" + kv.Value.ToString("X8") + "\n";
            cnAvatarStatus local = FindAvatar(Cached.localID);
            if (local == null || local.actorSkin == null)
            {
                s += "world avatar: (none)\n";
            }
            else
            {
                s = s + "world avatar iID=" + local.iID.ToString() + "\n";
                foreach (int es in DyeableSlots)
                {
                    int pc = GetDyeFor(local.iID, es);
                    if (pc != 0)
                        s = s + "  slot " + es.ToString() + " id=" + RenderedItemId(local, es).ToString() + " colour=0x" + pc.ToString("X8") + "\n";
                }
                s += local.actorSkin.DescribeDyeState();
            }
            if (previewAvatar != null && previewAvatar.actorSkin != null)
            {
                s = s + "preview avatar iID=" + previewAvatar.iID.ToString() + "\n";
                s += previewAvatar.actorSkin.DescribeDyeState();
            }
        }
        catch (Exception e) { s = s + "ERR " + e.Message; }
        return s;
    }

    public static string TuneInfo()
    {
        return "dye shading: power=" + ActorSkinCombiner.DyeShadePower.ToString("0.00")
            + " emissionWeight=" + ActorSkinCombiner.DyeEmissionWeight.ToString("0.00")
            + " boost=" + ActorSkinCombiner.DyeColorBoost.ToString("0.00")
            + " sat=" + ActorSkinCombiner.DyeSaturation.ToString("0.00")
            + " shadow=" + ActorShadowCaster.DyeShadowBoost.ToString("0.00");
    }

    private static cnAvatarStatus FindAvatar(int pcUid)
    {
        try
        {
            // The local player is found through GetPlayer and others through SearchPlayer. A
            // missing transform or any exception gives null, and every caller's null check then
            // skips the avatar.
            UnityEngine.Transform t = pcUid == Cached.localID ? UserContainer.GetPlayer() : UserContainer.SearchPlayer(pcUid);
            if (t == null) return null;
            return t.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        }
        catch { return null; }
    }
}
