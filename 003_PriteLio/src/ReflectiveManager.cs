using System;
using System.Collections.Generic;
using UnityEngine;
using CustomXDT.Tables;

// xdt-driven item shine for reflective items on an avatar. Equip slots map to
// clothes slots (1 -> 2, 2 -> 1, 3 -> 0, 6 -> 7) and attachment rows (4 -> 0,
// 5 -> 1, 6 -> 4). A member of xdt's ReflectiveItem table gets an overlay material
// injected over its own textures. Per-item params below 0 fall back to the
// defaults; a texture named by m_strReflectTexture is used as a UV-space crop,
// otherwise the textures are derived from the item's own texture. Detection always
// uses the local xdt copy.
public static class ReflectiveManager
{
    public const string kMatName = "reflItemOverlay";
    private const string kTexFolder = "FFRShared/Textures/Reflect/";

    // shader parameter defaults.
    public const float kDefStrength = 0.18f;
    public const float kDefGlow = 1.00f;
    public const float kDefMask = 1.00f;
    public const float kDefEnv = 0.60f;
    public const float kDefFres = 0.40f;
    public const float kDefLayer2 = 0.50f;
    public const float kDefSpeed = 0.8f;
    private const float kRetryDelay = 0.75f;
    private const float kMissRetry = 5f;

    // built texture sets, keyed by source + bake params.
    private static readonly Dictionary<string, UnityEngine.Texture2D[]> texSets = new Dictionary<string, UnityEngine.Texture2D[]>();
    private static readonly Dictionary<string, UnityEngine.Texture2D> cropCache = new Dictionary<string, UnityEngine.Texture2D>();
    private static readonly Dictionary<string, float> cropMissAt = new Dictionary<string, float>();

    // Alpha band (0..1) of the crop's alpha that is stretched to the full mask range:
    // below low the mask is off, at/above high it is full.
    public static float MaskAlphaLow = 0.15f;
    public static float MaskAlphaHigh = 0.55f;

    // pasted-values tune override; applies to every avatar.
    private static float[] tuneOverride;

    public static void AutoApply(cnAvatarStatus st)
    {
        if (st == null) return;
        // Without ReflectiveItem rows nothing is reflective, so the whole pass is skipped.
        if (ReflectiveItemTable.Items.Length == 0) return; // old managers.xdt: inert
        ActorSkinCombiner skin = st.actorSkin;
        if (skin == null) return;
        // nothing applied yet: wait for the retry time
        if (skin.reflItemSig == 0 && Time.time < skin.reflItemRetryAt) return;

        int sig = 0;
        try
        {
            sig = ComputeSig(st);
            // The same signature means the same items are already applied, so no rebuild is done.
            if (sig == skin.reflItemSig) return;
            Rebuild(st, skin, sig);
        }
        catch (Exception ex)
        {
            Logger.LogError("ReflectiveManager.AutoApply ERR: " + ex);
            // The failing signature is stored so that this item set is not rebuilt, and does not
            // throw again, every tick.
            skin.reflItemSig = sig; // throw again next tick would be worse
        }
    }

    // Signature of the reflective items rendered in slots 1..6, or 0 when none.
    private static int ComputeSig(cnAvatarStatus st)
    {
        int sig = 0;
        for (int slot = 1; slot <= 6; slot++)
        {
            int id = RenderedItemId(st, slot);
            if (id == 0) continue;
            if (!ReflectiveItemTable.IsReflective(slot, id)) continue;
            // Order-dependent rolling hash over (slot, id) pairs; slot 1 with id 5 gives 7924.
            sig = sig * 31 + (slot * 7919 + id);
        }
        if (sig == 0) return 0;
        // The signature is kept off -1, and 0 is kept to mean "nothing to apply".
        return sig == -1 ? -2 : sig; // keep off -1
    }

    private static void Rebuild(cnAvatarStatus st, ActorSkinCombiner skin, int sig)
    {
        // The signature is stored before injection, so a throw inside is caught by AutoApply's
        // handler and not retried.
        skin.reflItemSig = sig;
        // clear any previous overlay first (item swapped, or slot vacated)
        if (skin.reflItemHas)
        {
            // Overlays are found by material name, so every overlay this class makes must carry
            // kMatName.
            skin.RemoveInjectedOverlaysByMatName(kMatName);
            skin.RemoveInjectedAttachOverlays(kMatName);
            skin.reflItemHas = false;
        }

        for (int slot = 1; slot <= 6; slot++)
        {
            int id = RenderedItemId(st, slot);
            if (id == 0) continue;
            ReflectiveItemElement el = ReflectiveItemTable.Get(slot, id);
            if (el == null) continue;
            int injected = 0;

            int ci = ClothesIndexOf(slot);
            // Equip slot 6 maps to both a clothes slot and an attachment row, so it can inject
            // twice.
            if (ci >= 0) injected += InjectClothes(skin, ci, el);

            int ai = AttachIndexOf(slot);
            if (ai >= 0) injected += InjectAttach(skin, ai, el);

            if (injected > 0) skin.reflItemHas = true;
        }

        if (!skin.reflItemHas)
        {
            // nothing drawable resolved yet (avatar still composing): retry soon
            skin.reflItemSig = 0;
            skin.reflItemRetryAt = Time.time + kRetryDelay;
        }
    }

    private static int InjectClothes(ActorSkinCombiner skin, int clothesSlot, ReflectiveItemElement e)
    {
        Material src = skin.GetClothesSlotMaterial(clothesSlot);
        if (src == null) return 0;
        Material mat = BuildMaterial(e, src.mainTexture as Texture2D, skin);
        if (mat == null) return 0;

        mat.name = kMatName;
        int baseQueue = src.renderQueue;
        // Draws 40 above the source queue; a source at 1000 or below is treated as geometry
        // (2000), giving 2040.
        mat.renderQueue = (baseQueue > 1000 ? baseQueue : 2000) + 40;
        return skin.InjectClothesOverlay(clothesSlot, mat);
    }

    private static int InjectAttach(ActorSkinCombiner skin, int attachIdx, ReflectiveItemElement e)
    {
        // An attachment index outside Objcontain, or an empty row, yields no overlay.
        if (skin.Objcontain == null || attachIdx >= skin.Objcontain.Length) return 0;
        if (skin.Objcontain[attachIdx] == null) return 0; // nothing attached there

        Texture2D baseTex = (skin.Mains != null && attachIdx < skin.Mains.Length)
            ? skin.Mains[attachIdx] as Texture2D : null;
        Material mat = BuildMaterial(e, baseTex, skin);
        if (mat == null) return 0;
        return skin.InjectAttachOverlay(attachIdx, mat, kMatName);
    }

    private static Material BuildMaterial(ReflectiveItemElement e, Texture2D baseTex, ActorSkinCombiner skin)
    {
        Shader shader = WeaponReflectEffect.GetShader();
        if (shader == null) return null;

        // per-item tuning; values below 0 in xdt fall back to the defaults
        float[] p = ParamsOf(e);
        // Glow and mask exponents are floored at 0.1 and layer2 is clamped to 0..1 before baking
        // and keying the caches.
        float glowPow = Mathf.Max(p[1], 0.1f);
        float maskPow = Mathf.Max(p[2], 0.1f);
        float layer2 = Mathf.Clamp01(p[5]);

        Texture2D[] set = null;
        Texture2D crop = LoadCrop(e.m_strReflectTexture);
        // When the crop build fails or returns null, the item's own texture is used instead.
        if (crop != null) set = BuildCropSet(crop, e.m_strReflectTexture, glowPow, layer2);
        if (set == null) set = BuildSourceSet(baseTex, glowPow, maskPow, layer2);
        if (set == null) return null;
        Texture2D bg = set[0], bx = set[1], bm = set[2];

        UnityEngine.Color rc, rcfg;
        WeaponReflectEffect.ComputeTintCfg(p, out rc, out rcfg);

        Material mat = new Material(shader);
        mat.SetTexture("_MainTex", bg);
        mat.SetTexture("_MainTex2", bx);
        mat.SetTexture("_MaskTex", bm);
        mat.SetColor("_ReflColor", rc);
        mat.SetColor("_ReflCfg", rcfg);
        return mat;
    }

    // [0]str [1]glow [2]mask [3]env [4]fres [5]layer2 [6]speed; the pasted-values
    // tune when set, else the xdt per-item values with any negative replaced by
    // the defaults.
    private static float[] ParamsOf(ReflectiveItemElement e)
    {
        // The override array is returned itself, so it must hold at least seven values.
        if (tuneOverride != null) return tuneOverride;
        return new float[] {
            e.m_fStrength >= 0f ? e.m_fStrength : kDefStrength,
            e.m_fGlow >= 0f ? e.m_fGlow : kDefGlow,
            e.m_fMask >= 0f ? e.m_fMask : kDefMask,
            e.m_fEnv >= 0f ? e.m_fEnv : kDefEnv,
            e.m_fFres >= 0f ? e.m_fFres : kDefFres,
            e.m_fLayer2 >= 0f ? e.m_fLayer2 : kDefLayer2,
            e.m_fSpeed >= 0f ? e.m_fSpeed : kDefSpeed
        };
    }

    // ---- the three textures -----------------------------------------------

    // glow-side crop texture from the bundle, by exact name. null = absent; a miss
    // is retried after kMissRetry seconds.
    private static Texture2D LoadCrop(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        Texture2D cached;
        // A null cached texture falls through to a reload.
        if (cropCache.TryGetValue(name, out cached) && cached != null) return cached;
        float miss;
        // Misses are throttled to one load attempt per kMissRetry seconds for each name.
        if (cropMissAt.TryGetValue(name, out miss) && Time.time - miss < kMissRetry) return null;

        Texture2D tex = null;
        try { tex = AssetLoader.LoadCustom(kTexFolder + name + ".png", typeof(Texture), true, true) as Texture2D; }
        catch (Exception e) { Logger.LogError("ReflectiveManager.LoadCrop ERR (" + name + "): " + e); }

        if (tex == null)
        {
            // until the texture is in the bundle the item falls back to its own texture.
            Logger.LogWarning("ReflectiveManager: reflect texture not in the bundle: " + kTexFolder + name + ".png (falling back to the item's own texture)");
            cropMissAt[name] = Time.time;
            return null;
        }
        cropCache[name] = tex;
        cropMissAt.Remove(name);
        return tex;
    }

    private static Texture2D[] BuildSourceSet(Texture2D src, float glowPow, float maskPow, float layer2Amt)
    {
        if (src == null) return null;
        // Keyed by instance id and parameters rounded to two decimals, so close values share one
        // set.
        string key = "s:" + src.GetInstanceID() + "_" + glowPow.ToString("0.##") + "_" + maskPow.ToString("0.##") + "_" + layer2Amt.ToString("0.##");
        Texture2D[] set;
        // A set whose first texture was destroyed is treated as absent and rebuilt.
        if (texSets.TryGetValue(key, out set) && set != null && set[0] != null) return set;
        Texture2D[] built = WeaponReflectEffect.BuildTexturesFromSource(src, glowPow, maskPow, layer2Amt, false);
        if (built == null) return null;
        texSets[key] = built;
        return built;
    }

    // glow, layer2 and mask textures from a pre-built UV-space crop:
    //  1. transparent pixels are filled from the surrounding opaque colours;
    //  2. the tone (max of R,G,B) is remapped over its 5th..95th percentile among
    //     opaque pixels, raised to glowPow and scaled so the mean lands near 0.45;
    //  3. the glow keeps the crop's hue at that tone, layer2 is the glow scaled by
    //     layer2Amt, and the mask is the crop's alpha through the MaskAlpha window.
    private static Texture2D[] BuildCropSet(Texture2D crop, string cacheName, float glowPow, float layer2Amt)
    {
        try
        {
            // The mask window is part of the key, because it changes the baked mask.
            string key = "c:" + cacheName + "_" + glowPow.ToString("0.##") + "_" + layer2Amt.ToString("0.##") + "_" + MaskAlphaLow.ToString("0.##") + "_" + MaskAlphaHigh.ToString("0.##");
            Texture2D[] cachedSet;
            if (texSets.TryGetValue(key, out cachedSet) && cachedSet != null && cachedSet[0] != null) return cachedSet;

            Texture2D src = TextureHandler.MakeAbsoluteReadable(crop);
            if (src == null) return null;
            int w = src.width, h = src.height;
            int n = w * h;

            byte[] R = new byte[n], G = new byte[n], B = new byte[n], A = new byte[n];
            UnityEngine.Color[] cc = src.GetPixels();
            // The readable copy is destroyed on both paths so it is not kept.
            if (cc == null || cc.Length != n) { UnityEngine.Object.Destroy(src); return null; }
            for (int i = 0; i < n; i++)
            {
                UnityEngine.Color c = cc[i];
                R[i] = (byte)(c.r * 255f + 0.5f);
                G[i] = (byte)(c.g * 255f + 0.5f);
                B[i] = (byte)(c.b * 255f + 0.5f);
                A[i] = (byte)(c.a * 255f + 0.5f);
            }
            UnityEngine.Object.Destroy(src);

            float lo = MaskAlphaLow, hi = MaskAlphaHigh;
            // Keeps the span non-zero if high is not above low.
            if (hi <= lo) hi = lo + 0.01f;
            float invSpan = 1f / (hi - lo);
            byte[] aLut = new byte[256];
            for (int a = 0; a < 256; a++)
            {
                float t = (a / 255f - lo) * invSpan;
                if (t < 0f) t = 0f; else if (t > 1f) t = 1f;
                aLut[a] = (byte)(t * 255f + 0.5f);
            }

            int opaque = 0;
            for (int i = 0; i < n; i++) if (A[i] > 5) opaque++;
            // A crop with no pixel above alpha 5 is rejected, which also keeps the percentile math
            // off an empty histogram.
            if (opaque == 0) return null;

            // Holes are filled before the tone pass, so transparent pixels carry a neighbouring
            // colour instead of black.
            FillHoles(R, G, B, A, w, h);

            byte[] y = new byte[n];
            int[] ysHist = new int[256];
            for (int i = 0; i < n; i++)
            {
                byte v = R[i]; if (G[i] > v) v = G[i]; if (B[i] > v) v = B[i];
                y[i] = v;
                if (A[i] > 5) ysHist[v]++;
            }
            // remap window from the 5th to the 95th percentile of the opaque tones.
            int qLo = opaque / 20, qHi = opaque - opaque / 20;
            float lo01 = 0f, hi01 = 1f; int acc = 0;
            for (int i = 0; i < 256; i++)
            {
                int next = acc + ysHist[i];
                if (acc <= qLo && next > qLo) lo01 = i / 255f;
                if (acc <= qHi && next > qHi) hi01 = i / 255f;
                acc = next;
            }
            float span01 = hi01 - lo01;
            // A nearly flat tone range would blow up the remap, so the window is widened to start
            // at 0.
            if (span01 < 0.05f) { lo01 = 0f; span01 = Mathf.Max(hi01, 0.05f); }

            float[] yNorm = new float[256];
            double sumY = 0;
            for (int i = 0; i < 256; i++)
            {
                float t = (i / 255f - lo01) / span01;
                if (t < 0f) t = 0f; else if (t > 1f) t = 1f;
                yNorm[i] = Mathf.Pow(t, glowPow);
            }
            for (int i = 0; i < n; i++) sumY += yNorm[y[i]];
            float meanY = (float)(sumY / n);
            // The gain moves the mean tone to 0.45 and is clamped to 0.2..4; a mean of 0.1 gives
            // 4, while 0.02 guards the divide.
            float g = 0.45f / Mathf.Max(meanY, 0.02f);
            if (g > 4f) g = 4f; else if (g < 0.2f) g = 0.2f;
            for (int i = 0; i < 256; i++)
            {
                float v = yNorm[i] * g;
                yNorm[i] = v > 1f ? 1f : v;
            }

            UnityEngine.Color[] bg0 = new UnityEngine.Color[n];
            for (int i = 0; i < n; i++)
            {
                float glintY = yNorm[y[i]];
                // Scales RGB so the max channel equals the new tone, which keeps the hue; 0.004
                // guards against black pixels.
                float gain = glintY / Mathf.Max(y[i] / 255f, 0.004f);
                bg0[i] = new UnityEngine.Color(
                    Mathf.Clamp01(R[i] / 255f * gain),
                    Mathf.Clamp01(G[i] / 255f * gain),
                    Mathf.Clamp01(B[i] / 255f * gain),
                    glintY);
            }
            Texture2D bgTex = new Texture2D(w, h, TextureFormat.ARGB32, false);
            bgTex.SetPixels(bg0);
            bgTex.Apply();
            bgTex.wrapMode = TextureWrapMode.Repeat;

            // bg0 is reused as scratch for the layer2 texture and then the mask; bgTex has already
            // copied it.
            for (int i = 0; i < n; i++)
            {
                UnityEngine.Color c = bg0[i];
                bg0[i] = new UnityEngine.Color(c.r * layer2Amt, c.g * layer2Amt, c.b * layer2Amt, 1f);
            }
            Texture2D bxTex = new Texture2D(w, h, TextureFormat.RGB24, false);
            bxTex.SetPixels(bg0);
            bxTex.Apply();
            bxTex.wrapMode = TextureWrapMode.Repeat;

            for (int i = 0; i < n; i++)
            {
                float lut = aLut[A[i]] / 255f;
                bg0[i] = new UnityEngine.Color(lut, lut, lut, lut);
            }
            Texture2D bm = new Texture2D(w, h, TextureFormat.ARGB32, false);
            bm.SetPixels(bg0);
            bm.Apply();
            bm.wrapMode = TextureWrapMode.Clamp;

            Texture2D[] builtSet = new Texture2D[] { bgTex, bxTex, bm };
            texSets[key] = builtSet;
            return builtSet;
        }
        catch (Exception e)
        {
            Logger.LogError("ReflectiveManager crop build failed: " + e);
            return null;
        }
    }

    // Fills the transparent pixels' colour from the opaque ones: the opaque samples
    // are summed into a pyramid of halving resolutions, empty cells take the average
    // of their coarser parent, and each transparent pixel takes the colour of its
    // half-resolution cell. Alpha is left untouched.
    private static void FillHoles(byte[] R, byte[] G, byte[] B, byte[] A, int w, int h)
    {
        // A 1×1 image has no neighbours to fill from.
        if (w <= 1 && h <= 1) return;

        List<float[]> accR = new List<float[]>();
        List<float[]> accG = new List<float[]>();
        List<float[]> accB = new List<float[]>();
        List<float[]> accW = new List<float[]>();
        List<int> dims = new List<int>();
        List<int> dimH = new List<int>();

        // Level 0 is half resolution, rounding up; a 5-wide image gives 3 cells.
        int lw = w > 1 ? (w + 1) / 2 : 1;
        int lh = h > 1 ? (h + 1) / 2 : 1;
        float[] lr = new float[lw * lh], lg = new float[lw * lh], lb = new float[lw * lh], lwt = new float[lw * lh];
        for (int y = 0; y < h; y++)
        {
            int sy = h > 1 ? y / 2 : 0;
            int srcRow = y * w;
            for (int x = 0; x < w; x++)
            {
                int i = srcRow + x;
                if (A[i] <= 5) continue;
                int li = sy * lw + (w > 1 ? x / 2 : 0);
                lr[li] += R[i] / 255f; lg[li] += G[i] / 255f; lb[li] += B[i] / 255f; lwt[li] += 1f;
            }
        }
        accR.Add(lr); accG.Add(lg); accB.Add(lb); accW.Add(lwt); dims.Add(lw); dimH.Add(lh);

        // Halves until one cell remains, so the top level holds the sum over all opaque pixels.
        while (lw > 1 || lh > 1)
        {
            int nw = lw > 1 ? (lw + 1) / 2 : 1;
            int nh = lh > 1 ? (lh + 1) / 2 : 1;
            float[] mr = new float[nw * nh], mg = new float[nw * nh], mb = new float[nw * nh], mwt = new float[nw * nh];
            float[] prevR = accR[accR.Count - 1], prevG = accG[accG.Count - 1], prevB = accB[accB.Count - 1], prevW = accW[accW.Count - 1];
            for (int my = 0; my < nh; my++)
            {
                for (int mx = 0; mx < nw; mx++)
                {
                    int mi = my * nw + mx;
                    for (int dy = 0; dy < 2; dy++)
                    {
                        int sy = my * 2 + dy;
                        if (sy >= lh) continue;
                        for (int dx = 0; dx < 2; dx++)
                        {
                            int sx = mx * 2 + dx;
                            if (sx >= lw) continue;
                            int li = sy * lw + sx;
                            mr[mi] += prevR[li]; mg[mi] += prevG[li]; mb[mi] += prevB[li]; mwt[mi] += prevW[li];
                        }
                    }
                }
            }
            accR.Add(mr); accG.Add(mg); accB.Add(mb); accW.Add(mwt); dims.Add(nw); dimH.Add(nh);
            lw = nw; lh = nh;
        }

        // Coarsest -> half-res. Copies values only where the current level has
        // no samples; never overwrites a cell that already has some.
        for (int level = accR.Count - 2; level >= 0; level--)
        {
            int cw = dims[level], ch = dimH[level], pw = dims[level + 1];
            float[] cr = accR[level], cg = accG[level], cb = accB[level], cwt = accW[level];
            float[] pr = accR[level + 1], pg = accG[level + 1], pb = accB[level + 1], pwt = accW[level + 1];
            for (int cy = 0; cy < ch; cy++)
            {
                for (int cx = 0; cx < cw; cx++)
                {
                    int i = cy * cw + cx;
                    if (cwt[i] > 0f) continue;
                    int pi = (cy / 2) * pw + (cx / 2);
                    if (pwt[pi] <= 0f) continue;
                    float inv = 1f / pwt[pi];
                    // A filled cell stores an average with weight 1, so the final divide leaves it
                    // unchanged.
                    cr[i] = pr[pi] * inv; cg[i] = pg[pi] * inv; cb[i] = pb[pi] * inv; cwt[i] = 1f;
                }
            }
        }

        float[] fr = accR[0], fg = accG[0], fb = accB[0], fwt = accW[0];
        int fw = dims[0];
        for (int y = 0; y < h; y++)
        {
            int sy = h > 1 ? y / 2 : 0;
            int dstRow = y * w;
            for (int x = 0; x < w; x++)
            {
                int i = dstRow + x;
                if (A[i] > 5) continue;
                int si = sy * fw + (w > 1 ? x / 2 : 0);
                // Stays unfilled only if no opaque pixel exists, which BuildCropSet already
                // excludes.
                if (fwt[si] <= 0f) continue;
                float inv = 1f / fwt[si];
                R[i] = (byte)(Mathf.Clamp01(fr[si] * inv) * 255f + 0.5f);
                G[i] = (byte)(Mathf.Clamp01(fg[si] * inv) * 255f + 0.5f);
                B[i] = (byte)(Mathf.Clamp01(fb[si] * inv) * 255f + 0.5f);
                // alpha stays 0 so the mask skips these pixels
            }
        }
    }

    // ---- slot mapping + rendered-id resolution ----

    // equipSlot -> clothes slot.
    private static int ClothesIndexOf(int equipSlot)
    {
        switch (equipSlot)
        {
            case 1: return 2;
            case 2: return 1;
            case 3: return 0;
            case 6: return 7;
        }
        return -1;
    }

    // equipSlot -> attachment row (Mains/Objcontain index).
    private static int AttachIndexOf(int equipSlot)
    {
        switch (equipSlot)
        {
            case 4: return 0;
            case 5: return 1;
            case 6: return 4;
        }
        return -1;
    }

    // What the player is actually rendering for this reflective slot: the live
    // equipped id, falling back to what's still loading (iEquipAttri).
    private static int RenderedItemId(cnAvatarStatus st, int equipSlot)
    {
        // Slot indices past either array's end read as empty (0).
        int id = (st.iEquipSlot != null && equipSlot < st.iEquipSlot.Length) ? st.iEquipSlot[equipSlot] : 0;
        if (id != 0) return id;
        if (st.iEquipAttri == null || equipSlot >= st.iEquipAttri.Length) return 0;
        return st.iEquipAttri[equipSlot];
    }

    // ---- debug commands ----------------------------------------------------

    // Pasted-values tune for reflective overlays (runtime only). Args in order:
    // str glow mask env fres layer2 speed. null = off -> per-item xdt values again.
    public static string Tune(float[] p)
    {
        tuneOverride = p;
        // Cached sets are destroyed even while materials may still reference them; ForceRebuildAll
        // then rebuilds every avatar.
        ClearTexSets();
        ForceRebuildAll();
        if (p == null) return "reflect items: tuning off (xdt values)";
        return "reflect items: str=" + p[0].ToString("0.00") + " glow=" + p[1].ToString("0.0") + " mask=" + p[2].ToString("0.0") +
            " env=" + p[3].ToString("0.0") + " fres=" + p[4].ToString("0.0") + " l2=" + p[5].ToString("0.0") + " spd=" + p[6].ToString("0.0");
    }

    // Sets the mask alpha window and invalidates the texture cache so the next
    // rebuild reruns the bake.
    public static string TuneMask(float low, float high)
    {
        MaskAlphaLow = low; MaskAlphaHigh = high;
        ClearTexSets();
        ForceRebuildAll();
        return "reflect items: mask alpha window low=" + low.ToString("0.00") + " high=" + high.ToString("0.00");
    }

    private static void ClearTexSets()
    {
        foreach (KeyValuePair<string, Texture2D[]> e in texSets)
        {
            Texture2D[] set = e.Value;
            if (set == null) continue;
            for (int i = 0; i < set.Length; i++)
            {
                if (set[i] != null) UnityEngine.Object.Destroy(set[i]);
            }
        }
        texSets.Clear();
    }

    private static void ForceRebuildAll()
    {
        UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(cnAvatarStatus));
        for (int i = 0; i < all.Length; i++)
        {
            cnAvatarStatus a = all[i] as cnAvatarStatus;
            if (a == null || a.actorSkin == null) continue;
            // Zeroing the signature and the retry time makes the next AutoApply rebuild at once.
            a.actorSkin.reflItemSig = 0;
            a.actorSkin.reflItemRetryAt = 0f;
        }
    }

    // Debug summary for the local avatar: the rendered id per reflective slot and
    // whether the item's crop texture resolved.
    public static string Describe()
    {
        string msg = "reflective items: " + ReflectiveItemTable.Items.Length + " in xdt";
        Transform pt = UserContainer.GetPlayer();
        cnAvatarStatus st = pt != null ? pt.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus : null;
        if (st == null || st.actorSkin == null) return msg + " | no local avatar";
        msg += " | sig=" + st.actorSkin.reflItemSig + " applied=" + st.actorSkin.reflItemHas;
        for (int slot = 1; slot <= 6; slot++)
        {
            int id = RenderedItemId(st, slot);
            if (id == 0) continue;
            ReflectiveItemElement el = ReflectiveItemTable.Get(slot, id);
            if (el == null) continue;
            string tex = el.m_strReflectTexture != null && el.m_strReflectTexture.Length > 0 ? el.m_strReflectTexture : "(none)";
            // Calling this also goes through the miss throttle and the cache, so it can trigger a
            // load.
            bool have = LoadCrop(el.m_strReflectTexture) != null;
            msg += "\nslot " + slot + " id " + id + " tex " + tex + (have ? " OK" : " MISSING -> own texture");
        }
        return msg;
    }
}
