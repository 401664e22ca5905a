/*
 * Static texture helpers for tinting, outlining, resizing, recoloring and making CPU-readable
 * copies of Texture2D objects. The outline path starts in SetOutline, which can look up or store
 * its result in CustomResourceHandler.CachedAssets under callName. It calls CreateSmoothOutline,
 * which paints a distance-faded ring into the transparent pixels around every pixel with alpha
 * above zero. That result goes to CreateGlowyOutlineTexture, which rings it again one pixel wider,
 * softens the ring with ApplyBlur and paints the non-transparent input pixels back on top.
 * ResizeTexture and MakeHoloTexture share the same cache through CacheAsset. Several methods copy
 * pixels through MakeReadable, which needs a CPU-readable source, while MakeAbsoluteReadable
 * copies through a RenderTexture and flips the rows.
 */
using System;
using Models;
using UnityEngine;

public static class TextureHandler
{
    /// <summary>
    /// Multiplies every pixel component-wise by color, alpha included, and writes the result back
    /// into the texture passed in, so the caller's texture is changed rather than copied; a null
    /// texture logs an error and returns null.
    /// </summary>
    public static Texture ChangeTextureColor(Texture2D texture, Color color)
    {
        if (texture == null)
        {
            Debug.LogError("ChangeTextureColor() texture is null!");
            return null;
        }
        
        // GetPixels needs a CPU-readable texture, so an unreadable one fails here before anything
        // is changed.
        Color[] pixels = texture.GetPixels();

        for (int i = 0; i < pixels.Length; i++)
        {
            // For example, a pixel (1, 0.5, 0.2, 1) times color (0.5, 1, 1, 0.5) becomes (0.5,
            // 0.5, 0.2, 0.5); a white color leaves pixels unchanged.
            pixels[i] = pixels[i] * color;
        }

        texture.SetPixels(pixels);
        // Apply uploads the edited pixels to the GPU; without it rendering keeps showing the old
        // colors.
        texture.Apply();

        return texture;
    }

#region Outlines

    /// <summary>
    /// Returns the glow outline from CreateSmoothOutline, memoized by callName when one is given;
    /// null input returns null, and any exception is logged and the original texture is returned
    /// unchanged.
    /// </summary>
    public static Texture2D SetOutline(Texture2D originalTexture, Color outlineColor, int outlineThickness, string callName="")
    {
        try
        {
            #region SetOutline

            if(originalTexture == null)
                return null;

            if(callName != "") { 
                // A cache hit is returned as is, whatever color and thickness are passed now, so
                // one callName must mean one outline style; the as cast gives null if the stored
                // asset is not a Texture2D.
                if (CustomResourceHandler.CachedAssets.ContainsKey(callName)) {
                    return CustomResourceHandler.CachedAssets[callName] as Texture2D;
                } else {
                    Texture2D tex = TextureHandler.CreateSmoothOutline(originalTexture, outlineColor, outlineThickness);
                    // The entry is added only after the outline is built, so a call that throws
                    // caches nothing and the next call with the same name tries again.
                    CustomResourceHandler.CachedAssets.Add(callName, tex);
                    return tex;
                }
            } else {
                return TextureHandler.CreateSmoothOutline(originalTexture, outlineColor, outlineThickness);
            }

            #endregion
        }
        catch(Exception ex)
        {
            Logger.LogError("SetOutline ERR: "+ex);
        }

        return originalTexture;
    }


    /// <summary>
    /// Returns a new texture: a copy of the input with a ring painted into the transparent pixels
    /// within outlineThickness of any pixel whose alpha is above zero. The ring fades from the
    /// solid edge outward, and the result is then passed through CreateGlowyOutlineTexture.
    /// </summary>
    public static Texture2D CreateSmoothOutline(Texture2D originalTexture, Color outlineColor, int outlineThickness)
    {
        if (originalTexture == null)
            return null;

        // Working on a MakeReadable copy leaves the caller's texture untouched; MakeReadable
        // throws when the source is not CPU-readable.
        Texture2D originalTex = MakeReadable(originalTexture);

        Texture2D outlineTex = new Texture2D(originalTex.width, originalTex.height, TextureFormat.ARGB32, false);

        // Clear outline texture first
        for (int y = 0; y < originalTex.height; y++)
        {
            for (int x = 0; x < originalTex.width; x++)
            {
                outlineTex.SetPixel(x, y, Color.clear);
            }
        }

        // Generate base outline
        for (int y = 0; y < originalTex.height; y++)
        {
            for (int x = 0; x < originalTex.width; x++)
            {
                Color pixelColor = originalTex.GetPixel(x, y);

                // Any nonzero alpha counts as solid, so faint semi-transparent pixels are kept and
                // also grow a ring.
                if (pixelColor.a > 0f) // Opaque areas
                {
                    outlineTex.SetPixel(x, y, pixelColor);

                    // The square window of side 2 × thickness + 1 is narrowed to a disc by the
                    // distance test below.
                    for (int dy = -outlineThickness; dy <= outlineThickness; dy++)
                    {
                        for (int dx = -outlineThickness; dx <= outlineThickness; dx++)
                        {
                            int nx = x + dx;
                            int ny = y + dy;

                            if (nx >= 0 && nx < originalTex.width && ny >= 0 && ny < originalTex.height)
                            {
                                // Only pixels transparent in the source receive ring color, so
                                // solid neighbours keep the color copied into them.
                                if (originalTex.GetPixel(nx, ny).a == 0f) // Outer edge
                                {
                                    float distance = Mathf.Sqrt(dx * dx + dy * dy);
                                    if (distance <= outlineThickness)
                                    {
                                        // With thickness 2, a neighbour at (1, 1) lies at distance
                                        // about 1.414 and gets glow 1 − 0.707 ≈ 0.29, scaled by
                                        // the outline alpha; at distance 2 the glow is 0.
                                        float glowFactor = Mathf.Clamp01(1f - (distance / outlineThickness));
                                        Color outlineBlend = new Color(outlineColor.r, outlineColor.g, outlineColor.b, glowFactor * outlineColor.a);

                                        // **Make the glow and blend into the background instead of replacing**
                                        Color existingColor = outlineTex.GetPixel(nx, ny);
                                        // A pixel near several solid pixels receives several
                                        // contributions, and compositing each over the last builds
                                        // alpha up: two layers of 0.5 give 0.5 + 0.5 × 0.5 = 0.75.
                                        outlineTex.SetPixel(nx, ny, BlendColors(existingColor, outlineBlend));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        outlineTex.Apply();

        // Ring pixels with alpha above zero count as solid in the next step, so the glow pass
        // grows outward from this ring rather than from the original edge, and those ring pixels
        // are painted back over the blur as well.
        return CreateGlowyOutlineTexture(outlineTex, outlineColor, outlineThickness+1);
    }



    // Blends existing background with glow effect.
    public static Color BlendOutColors(Color background, Color glow)
    {
        float finalAlpha = glow.a + (background.a * (1 - glow.a));

        if (finalAlpha <= 0) return Color.clear; // Prevent division by zero

        float r = ((glow.r * glow.a) + (background.r * background.a * (1 - glow.a))) / finalAlpha;
        float g = ((glow.g * glow.a) + (background.g * background.a * (1 - glow.a))) / finalAlpha;
        float b = ((glow.b * glow.a) + (background.b * background.a * (1 - glow.a))) / finalAlpha;

        return new Color(r, g, b, finalAlpha);
    }

    // Uses AlphaBlend merge behavior.
    private static Color BlendColors(Color baseColor, Color blendColor)
    {
        // Over a fully transparent base the result equals blendColor, because resultAlpha becomes
        // blendColor.a and the division cancels it; dividing by resultAlpha keeps the output color
        // un-premultiplied.
        float resultAlpha = blendColor.a + (baseColor.a * (1 - blendColor.a));

        if (resultAlpha <= 0) return Color.clear; // Prevent division by zero

        float r = ((blendColor.r * blendColor.a) + (baseColor.r * baseColor.a * (1 - blendColor.a))) / resultAlpha;
        float g = ((blendColor.g * blendColor.a) + (baseColor.g * baseColor.a * (1 - blendColor.a))) / resultAlpha;
        float b = ((blendColor.b * blendColor.a) + (baseColor.b * baseColor.a * (1 - blendColor.a))) / resultAlpha;

        return new Color(r, g, b, resultAlpha);
    }

#region Glowy Outline

    /// <summary>
    /// Softens a texture with a radial tent filter of radius blurRadius, writing a new ARGB32
    /// texture; the source must be CPU-readable, and cost grows with width × height × (2 ×
    /// blurRadius + 1)².
    /// </summary>
    public static Texture2D ApplyBlur(Texture2D source, int blurRadius)
    {
        int width = source.width;
        int height = source.height;

        Texture2D blurredTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        Color[] pixels = source.GetPixels();
        Color[] blurredPixels = new Color[pixels.Length];

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                Color sum = Color.clear;
                float totalWeight = 0;

                // Get surrounding pixels (average them)
                for (int dy = -blurRadius; dy <= blurRadius; dy++)
                {
                    for (int dx = -blurRadius; dx <= blurRadius; dx++)
                    {
                        // Clamping repeats the border pixels for samples that fall off the image,
                        // so edges are not darkened by missing samples.
                        int nx = Mathf.Clamp(x + dx, 0, width - 1);
                        int ny = Mathf.Clamp(y + dy, 0, height - 1);

                        // Weight falls linearly with distance over blurRadius + 1: with radius 2
                        // the center weighs 1, a direct neighbour 1 − 1/3 ≈ 0.67, and a corner at
                        // distance 2.83 about 0.06.
                        float weight = 1f - (Mathf.Sqrt(dx * dx + dy * dy) / (blurRadius + 1));
                        weight = Mathf.Clamp01(weight);

                        sum += pixels[nx + ny * width] * weight;
                        totalWeight += weight;
                    }
                }

                // Normalize color by total weight to avoid darkening
                blurredPixels[x + y * width] = (sum / totalWeight);
            }
        }

        blurredTexture.SetPixels(blurredPixels);
        blurredTexture.Apply();
        return blurredTexture;
    }

    // Preserve original pixels
    public static Texture2D CreateGlowyOutlineTexture(Texture2D originalTexture, Color outlineColor, int outlineThickness)
    {
        Texture2D originalTex = MakeReadable(originalTexture);
        int width = originalTex.width;
        int height = originalTex.height;
        Texture2D outlineTex = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // A new Color array holds fully transparent black, so the outline starts empty.
        outlineTex.SetPixels(new Color[width * height]); // Initialize empty

        Color[] originalPixels = originalTex.GetPixels();
        Color[] outlinePixels = outlineTex.GetPixels();

        // Step 1: Create the raw outline glow
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // GetPixels arrays are row-major starting from the bottom row, so (x, y) sits at x
                // + y × width.
                int index = x + (y * width);

                if (originalPixels[index].a > 0f) // If it's part of the chunk
                {
                    for (int dy = -outlineThickness; dy <= outlineThickness; dy++)
                    {
                        for (int dx = -outlineThickness; dx <= outlineThickness; dx++)
                        {
                            int nx = x + dx;
                            int ny = y + dy;

                            if (nx >= 0 && nx < width && ny >= 0 && ny < height)
                            {
                                int neighborIndex = nx + (ny * width);

                                if (originalPixels[neighborIndex].a == 0f) // If outside the chunk
                                {
                                    float distance = Mathf.Sqrt(dx * dx + dy * dy);
                                    if (distance <= outlineThickness)
                                    {
                                        // With thickness 3, a neighbour two pixels straight out
                                        // gets 1 − 2/3 ≈ 0.33 times the outline alpha.
                                        float glowFactor = Mathf.Clamp01(1f - (distance / outlineThickness)) * outlineColor.a;
                                        // Use Color32 for improved color precision
                                        Color32 under = outlinePixels[neighborIndex];
                                        outlinePixels[neighborIndex] = BlendOutColors((Color)under, new Color(outlineColor.r, outlineColor.g, outlineColor.b, glowFactor));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        outlineTex.SetPixels(outlinePixels);
        outlineTex.Apply();

        // Step 2: Apply a blur effect
        Texture2D blurredGlowTex = ApplyBlur(outlineTex, outlineThickness);

        // Step 3: Restore the original object pixels
        Texture2D finalTex = new Texture2D(width, height, TextureFormat.ARGB32, false);
        finalTex.SetPixels(blurredGlowTex.GetPixels());

        for (int i = 0; i < originalPixels.Length; i++)
        {
            if (originalPixels[i].a > 0f)  // Only copy non-transparent pixels
            {
                // Index i maps back to x = i % width and y = i / width; with width 8, index 19 is
                // pixel (3, 2).
                finalTex.SetPixel(i % width, i / width, originalPixels[i]);
            }
        }

        finalTex.Apply();
        return finalTex;
    }
#endregion

    /// <summary>
    /// Draws a hard outline: every transparent pixel within outlineThickness of a solid pixel,
    /// measured over a square window rather than a disc, gets outlineColor at full strength, and
    /// solid pixels are copied unchanged, with no blur or blending.
    /// </summary>
    public static Texture2D CreateOutline(Texture2D originalTexture, Color outlineColor, int outlineThickness)
    {
        if (originalTexture == null)
        {
            Debug.LogError("CreateOutline() originalTexture is null!");
            return null;
        }

        Texture2D originalTex;

        // Try accessing a pixel to see if it's readable
        try
        {
            // GetPixel throws for a texture that is not CPU-readable, which sends control to the
            // MakeReadable fallback; a readable input is read directly and not copied.
            originalTexture.GetPixel(0, 0);
            originalTex = originalTexture; // Use it as is if readable
        }
        catch
        {
            originalTex = MakeReadable(originalTexture); // Make it readable if it's not
        }

        Texture2D outlineTex = new Texture2D(originalTex.width, originalTex.height, TextureFormat.ARGB32, false);

        for (int y = 0; y < originalTex.height; y++)
        {
            for (int x = 0; x < originalTex.width; x++)
            {
                Color pixelColor = originalTex.GetPixel(x, y);

                // If the pixel is part of the original artwork (not transparent), keep it
                if (pixelColor.a > 0f)
                {
                    outlineTex.SetPixel(x, y, pixelColor);

                    // Scan surrounding pixels for transparency
                    for (int dy = -outlineThickness; dy <= outlineThickness; dy++)
                    {
                        for (int dx = -outlineThickness; dx <= outlineThickness; dx++)
                        {
                            if (dx == 0 && dy == 0) continue; // Skip itself
                            int nx = x + dx;
                            int ny = y + dy;

                            // Ensure we're within bounds
                            if (nx >= 0 && nx < originalTex.width && ny >= 0 && ny < originalTex.height)
                            {
                                // With thickness 1 all eight surrounding pixels, diagonals
                                // included, are tested, so corners are filled too.
                                if (originalTex.GetPixel(nx, ny).a == 0f) // If transparent, it's an outer edge
                                {
                                    outlineTex.SetPixel(nx, ny, outlineColor);
                                }
                            }
                        }
                    }
                }
                else if (outlineTex.GetPixel(x, y) != outlineColor)
                {
                    // A transparent pixel already given outline color by an earlier solid pixel
                    // keeps it, so the result does not depend on scan order.
                    outlineTex.SetPixel(x, y, Color.clear); // Keep everything else transparent
                }
            }
        }

        outlineTex.Apply();

        return outlineTex;
    }

#endregion

    /// <summary>
    /// Returns a new width × height texture sampled from the source by nearest neighbour, without
    /// touching the cache; the source is read directly when readable.
    /// </summary>
    public static Texture2D CopyTexture(Texture2D originalTexture, int width, int height)
    {
        if (originalTexture == null)
        {
            Debug.LogError("CopyTexture() originalTexture is null!");
            return null;
        }
        
        Texture2D originalTex;

        // Try accessing a pixel to see if it's readable
        try
        {
            originalTexture.GetPixel(0, 0);
            originalTex = originalTexture; // Use it as is if readable
        }
        catch
        {
            originalTex = MakeReadable(originalTexture); // Make it readable if it's not
        }

        Texture2D copyTex = new Texture2D(width, height, TextureFormat.ARGB32, false);

        // Resize the texture by sampling pixels
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Map the new coordinates back to the original texture size
                int origX = Mathf.FloorToInt((float)x / width * originalTex.width);
                int origY = Mathf.FloorToInt((float)y / height * originalTex.height);

                copyTex.SetPixel(x, y, originalTex.GetPixel(origX, origY));
            }
        }

        copyTex.Apply();

        return copyTex;
    }

    /// <summary>
    /// Same nearest-neighbour resampling as CopyTexture, but always through a MakeReadable copy,
    /// and the result is stored under callName with CustomResourceHandler.CacheAsset.
    /// </summary>
    public static Texture2D ResizeTexture(Texture2D originalTexture, int width, int height, string callName="")
    {
        if (originalTexture == null)
        {
            Logger.LogError("ResizeTexture() originalTexture is null!");
            return null;
        }
        
        // The cache is keyed only by callName, so a hit is returned whatever width and height are
        // requested now.
        if(CustomResourceHandler.CachedAssets.ContainsKey(callName) && callName != "") {
            return CustomResourceHandler.CachedAssets[callName] as Texture2D;
        } 
        
        Texture2D originalTex = MakeReadable(originalTexture);

        Texture2D resizedTex = new Texture2D(width, height, TextureFormat.ARGB32, false);

        // Resize the texture by sampling pixels
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Map the new coordinates back to the original texture size
                int origX = Mathf.FloorToInt((float)x / width * originalTex.width);
                int origY = Mathf.FloorToInt((float)y / height * originalTex.height);

                resizedTex.SetPixel(x, y, originalTex.GetPixel(origX, origY));
            }
        }

        resizedTex.Apply();

        CustomResourceHandler.CacheAsset(callName, resizedTex);

        return resizedTex;
    }

    /// <summary>
    /// Builds a recolored copy with red set to zero, green and blue driven by pixel brightness and
    /// alpha kept, cached under srcKey; exceptions are logged and give null.
    /// </summary>
    public static Texture2D MakeHoloTexture(Texture2D src, string srcKey)
    {
        // The cache is checked before src, so a known key returns the stored texture even when src
        // is null.
        if (CustomResourceHandler.CachedAssets.ContainsKey(srcKey))
        {
            Logger.LogWarning("MakeHoloTexture cached: " + srcKey);
            return CustomResourceHandler.CachedAssets[srcKey] as Texture2D;
        }
        try
        {
            if (src == null)
            {
                Logger.LogError("MakeHaloTexture src null");
                return null;
            }
            // The RenderTexture copy does not call GetPixels on src, and its rows come back in the
            // order set by MakeAbsoluteReadable.
            src = MakeAbsoluteReadable(src);
            Texture2D cloned = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);
            Color[] pixels = src.GetPixels();
            Color[] gray = new Color[pixels.Length];

            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[i];
                // For mid grey 0.5: avg = 1.5 / 2.25 ≈ 0.667, raised to 1.5 gives ≈ 0.544, falloff
                // ≈ 0.973, so green ≈ 0.503 and blue ≈ 0.529; white gives values above 1, which
                // saturate when stored in the 8-bit ARGB32 texture.
                float avg = (c.r + c.g + c.b) / 2.25f;
                avg = Mathf.Pow(avg, 1.5f);

                float  falloff = 1f - avg * 0.05f;
                float  red  = 0.0f;
                float  green = avg * 0.95f * falloff;
                float  blue  = avg * 1f * falloff;
                gray[i] = new Color(red, green, blue, pixels[i].a);
            }

            cloned.SetPixels(gray);
            cloned.Apply();
            CustomResourceHandler.CacheAsset(srcKey, cloned);
            return cloned;
        }
        catch (Exception ex) {
            Logger.LogError("HALO ERR: " + ex);
        }
        return null;
    }


    /// <summary>
    /// Always returns a new ARGB32 copy without mipmaps, even for readable input, so the caller
    /// owns the result and edits to it leave the source untouched.
    /// </summary>
    public static Texture2D MakeReadable(Texture2D texture)
    {
        if (texture == null)
        {
            Debug.LogError("MakeReadable() texture is null!");
            return null;
        }
        // If the texture is already readable, return a copy
        Texture2D readableTexture = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);

        try
        {
            Color[] pixels = texture.GetPixels();
            readableTexture.SetPixels(pixels);
            readableTexture.Apply();
        }
        catch
        {
            // Any GetPixels failure is rethrown as a UnityException with its own message, and the
            // original exception is dropped.
            throw new UnityException("Unable to create a readable copy of the texture. Ensure it is marked as readable in the Unity editor.");
        }

        return readableTexture;
    }

    /// <summary>
    /// Returns an “absolutely” readable copy of 'texture' in which the pixel rows
    /// are in the same orientation as Unity’s standard (bottom row first).
    /// </summary>
    public static Texture2D MakeAbsoluteReadable(Texture2D texture)
    {
        if (texture == null)
            return null;

        // Create a temporary RenderTexture with the same dimensions
        RenderTexture rt = RenderTexture.GetTemporary(texture.width, texture.height, 0);
        // The active RenderTexture is saved so the finally block can restore it; leaving rt active
        // would redirect later rendering and reads.
        RenderTexture previousRT = RenderTexture.active;

        Texture2D outputTex = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
        try
        {
            RenderTexture.active = rt;
            // Clearing to transparent black keeps any area the draw does not cover at alpha 0.
            GL.Clear(true, true, new Color(0f,0f,0f,0f));
            
            // Reset the matrix to cover the whole RT.
            GL.PushMatrix();
            // With bottom = height and top = 0 the pixel matrix puts y = 0 at the top, and the
            // DrawTexture rectangle fills the whole target.
            GL.LoadPixelMatrix(0, rt.width, rt.height, 0);

            // Blit (draw) the original texture into our flushed RenderTexture.
            Graphics.DrawTexture(new Rect(0, 0, rt.width, rt.height), texture);
            GL.PopMatrix();

            // Read the pixels back out. ReadPixels reads from bottom–left to top–right.
            outputTex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        }
        finally
        {
            // Restore the previous RenderTexture and clean up.
            RenderTexture.active = previousRT;
            // The temporary texture goes back to the pool only after ReadPixels has finished with
            // it.
            RenderTexture.ReleaseTemporary(rt);
        }

        // Get the pixel data from the readable texture.
        Color[] originalPixels = outputTex.GetPixels();
        Color[] correctedPixels = new Color[originalPixels.Length];
        int width = outputTex.width;
        int height = outputTex.height;

        // Reverse the vertical order: copy each row from the bottom to the top.
        for (int y = 0; y < height; y++)
        {
            // Row y moves to row height − y − 1: with height 4, row 0 becomes row 3 and row 3
            // becomes row 0.
            Array.Copy(originalPixels, y * width, correctedPixels, (height - y - 1) * width, width);
        }

        // Write the corrected orientation back into the texture.
        outputTex.SetPixels(correctedPixels);
        // Apply uploads the flipped pixels so the GPU copy matches the CPU array.
        outputTex.Apply();

        return outputTex;
    }
}
