/*
 * Static helpers for a dictionary add that ignores duplicate keys and for adjusting a renderer's
 * toon shader properties and shadow flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElementHandler
{
    /// <summary>
    /// On a duplicate key the existing value is kept and the new one ignored, where Add alone would
    /// throw ArgumentException.
    /// </summary>
    public static void SafeDictAdd<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key, TValue value)
    {
        if (!dict.ContainsKey(key))
            dict.Add(key, value);
    }

    // Utility function for setting shader properties (when they dont exist in a shared by default material :( )
    public static void SetInterfaceNanoRd(UnityEngine.Renderer rd)
    {
        Color emission = rd.material.GetColor("_Emission");

        rd.material.SetColor("_OutlineColor", Color.black);
        rd.material.SetFloat("_Outline", 0.0075f);
        rd.castShadows = false;
        rd.receiveShadows = false;
    }
    /// <summary>
    /// Only a pure black emission (RGB all zero) is raised to gray 0.25 with zero alpha; any other
    /// emission stays as it is.
    /// </summary>
    private static void SetEmissionAndAdjustments(UnityEngine.Renderer rd)
    {
        Color emission = rd.material.GetColor("_Emission");
        if (emission.r == 0 && emission.g == 0 && emission.b == 0)
            rd.material.SetColor("_Emission", new Color(0.25f, 0.25f, 0.25f, 0));
    }
}
