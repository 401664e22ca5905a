/*
 * Static helpers for renderers and dictionaries. ApplyNanoMaterial walks a set of renderers and,
 * for custom nanos, first switches each one to the toon material. It then puts the main texture
 * and main spec map on materials whose names contain "main" or "link_a", and the sub texture and
 * sub spec map on those named "sub" or "link_b". Either match also lifts a pure black emission to
 * grey. SetInterfaceNanoRd gives a renderer a thin black outline and turns off its shadows, and
 * SafeDictAdd adds a key only if it is new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ElementHandler
{
    public static void SafeDictAdd<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key, TValue value)
    {
        // On an existing key the old value stays and the new one is dropped without error.
        if (!dict.ContainsKey(key))
        {
            dict.Add(key, value);
        }
    }

    public static void SetInterfaceNanoRd(Renderer rd)
    {
        rd.material.GetColor("_Emission");
        // Renderer.material returns this renderer's own material instance, so the changes do not
        // reach other renderers that share the asset.
        var mat = rd.material;
        mat.SetColor("_OutlineColor", Color.black);
        mat.SetFloat("_Outline", 0.0075f);
        rd.castShadows = false;
        rd.receiveShadows = false;
    }

    private static void SetEmissionAndAdjustments(Renderer rd)
    {
        Color emissionColor = rd.material.GetColor("_Emission");
        // Only emission that is exactly black, ignoring alpha, is raised to 0.25 grey with zero
        // alpha; any non-zero channel is left as it is.
        if (emissionColor.r == 0 && emissionColor.g == 0 && emissionColor.b == 0)
        {
            rd.material.SetColor("_Emission", new Color(0.25f, 0.25f, 0.25f, 0f));
        }
    }

    public static void ApplyNanoMaterial(Component[] renderers, Texture mainTexture, Texture subTexture,
        bool isCustomNano = false)
    {
        try
        {
            // The foreach casts each Component to Renderer. A component of another type throws
            // InvalidCastException, which the catch below logs, and the remaining renderers are
            // then skipped.
            foreach (Renderer renderer in renderers)
            {
                if (isCustomNano)
                {
                    // This runs before the null check, so custom nanos get the toon material
                    // before any texture is applied.
                    Cached.AssetLoadHandler.SetToonMaterial(renderer, 1.0f, "NANO", 1.0f);
                }

                if (renderer.material == null)
                {
                    Logger.LogWarning("renderer.material == null renderer.material == null renderer.material == null");
                    continue;
                }

                if (mainTexture != null)
                {
                    if (renderer.material.name.Contains("main") || renderer.material.name.Contains("link_a"))
                    {
                        renderer.material.SetTexture("_MainTex", mainTexture);
                        renderer.material.SetTexture("_SpecMap", UserContainer.GetMainSpec());
                        SetEmissionAndAdjustments(renderer);
                    }
                }

                if (subTexture != null)
                {
                    // A material whose name matches both groups gets the main texture first and
                    // then has it overwritten by the sub texture.
                    if (renderer.material.name.Contains("sub") || renderer.material.name.Contains("link_b"))
                    {
                        renderer.material.SetTexture("_MainTex", subTexture);
                        renderer.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());

                        SetEmissionAndAdjustments(renderer);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogError("ERR: " + e);
        }
    }
}
