/*
 * Program-wide static state: the MonoBehaviour that hosts coroutines, cached fonts, GUI styles,
 * textures and base toon materials, input and GUI counters, and the nano table JSON. Nothing here
 * initialises itself beyond field defaults: SetValues must run before NanoStyleColors is read,
 * LoadGUICamera creates GUICamera, and ResetCachedData clears only a few input and camera fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using FirstPassOnly;

public static class Cached
{
    public static int MaxBagSlotCount = 50;
    public static int MaxNanoCount = 0;

    // Object fields 
    public static MonoBehaviour MonoBehaviour;


    public static Dictionary<string, bool> TweeningObjects = new Dictionary<string, bool>();

    // end Object fields

    // Static fields (reset when we reload scene)
    public static Font MainFont = null;
    
    public static Font[] Fonts;
    public static GUIStyle MainFontStyle = null;
    /// <summary>
    /// Keyed by material type name; AssetLoadHandler.SetToonMaterial clones entries from here and
    /// defaults to the key "NANO", so that key must be present before it runs.
    /// </summary>
    public static Dictionary<string, Material> BaseToonMaterials = new Dictionary<string, Material>();
    public static GlobalUIScaler  GlobalUIScaler;

    // GUI~
    public static bool InventoryOn = false;
    public static Dictionary<string, GUIStyle> GUIStyles = new Dictionary<string, GUIStyle>();

    //...tex
    public static Dictionary<string, Texture> CatchedTextures = new Dictionary<string, Texture>();

    // End static fields

    public static bool BundlesReady = false;
    public static bool AnyInputActive = false;
    public static int ActiveInputGUICount = 0;
    public static String Address = "8.8.8.8";
    public static int OnlinePlayerCount = 0;
    public static int guiOpenCount = 0;
    /// <summary>
    /// Equals RGB (0, about 0.714, 1) with alpha 1.
    /// </summary>
    public static Color readableBlueWtf = new Color(0f, 182f / 255f, 1f);
    /// <summary>
    /// Builds NanoStyleColors with keys 0 to 2; each call replaces any earlier dictionary with a
    /// fresh one.
    /// </summary>
    public static void SetValues()
    {
        Dictionary<int, Color> nanoColors = new Dictionary<int, Color>();
        nanoColors.Add(0, new Color(47f / 255f, 89f / 255f, 239f / 255f)); // Build
        nanoColors.Add(1, new Color(232f / 255f, 30f / 255f, 0f));  // Power
        nanoColors.Add(2, new Color(255f / 255f, 206f / 255f, 35f / 255f));  // Sense
        NanoStyleColors = nanoColors;
    }

    public static int[] transformIndicesF = new int[1];
    public static int[] transformIndicesM = new int[1];

    public static int localID = 0;
    
    public static Dictionary<int, Color> NanoStyleColors;

    public static Camera GUICamera;

    /// <summary>
    /// Each call creates another GameObject and the field keeps only the latest camera. Depth -100
    /// makes it render before cameras with higher depth, and clearing only depth keeps the color
    /// already in the buffer.
    /// </summary>
    public static void LoadGUICamera()
    {
        var GUICameraObj = new GameObject("GUICamera"); 
        Camera GUICamera = GUICameraObj.AddComponent(typeof(Camera)) as Camera;
        GUICamera.depth = -100;
        GUICamera.clearFlags = CameraClearFlags.Depth;
        Cached.GUICamera = GUICamera;
    }

    public static string XDTDataContent = null; // nulled

    /// <summary>
    /// Reads the managed heap size without forcing a collection and converts bytes to MiB:
    /// 52,428,800 bytes gives 50.
    /// </summary>
    public static float GetMemoryHeap()
    {
        return (float)(GC.GetTotalMemory(false) / 1048576f);
    }

    /// <summary>
    /// Fonts, styles, textures and materials are left as they are; only the input flags and the
    /// main camera reference are reset.
    /// </summary>
    public static void ResetCachedData()
    {
        AnyInputActive = false;
        ActiveInputGUICount = 0;
        MainCamera = null;
    }

    public static Camera MainCamera = null;
    public static JsonData NanoTable;
}
