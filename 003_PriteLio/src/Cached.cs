/*
 * Holds process-wide shared state in static fields: scene object references, lookup dictionaries,
 * display label tables, input and GUI counters, and loaded data tables. Each Load method replaces
 * one lookup collection with a new instance, filled with textures from AssetLoader at paths
 * resolved by CustomResourceHandler. Calling a Load method again rebuilds that collection instead
 * of appending to it. SetValues has to run before NanoStyleColors is read, because that field
 * starts out null. ResetCachedData clears only the input counters and the main camera reference,
 * and leaves the dictionaries and loaded assets as they are.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Models;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Cached
{
    public static int MaxBagSlotCount = 50;

    public static int MaxNanoCount = 0;

    /// <summary>
    /// Keys are strings and the bool is a per-key flag, so a missing key and a key mapped to false
    /// are two different states.
    /// </summary>
    public static Dictionary<string, bool> TweeningObjects = new Dictionary<string, bool>();

    public static Font MainFont = null;

    public static GUIStyle MainFontStyle = null;

    /// <summary>
    /// This has no initializer, so it stays null until some code assigns it.
    /// </summary>
    public static MonoBehaviour MonoBehaviour;

    public static Dictionary<string, CustomData.CustomAniClipEvent> CustomAniClipEvents = new Dictionary<string, CustomData.CustomAniClipEvent>();

    public static Dictionary<string, Material> BaseToonMaterials = new Dictionary<string, Material>();

    public static cnStore cnStore = null;

    public static bool InventoryOn = false;

    public static Dictionary<string, GUIStyle> GUIStyles = new Dictionary<string, GUIStyle>();

    public static Dictionary<string, Texture> CatchedTextures = new Dictionary<string, Texture>();

    public static cnNanoWheel cnNanoWheel;

    public static CnTweenHandler CnTweenHandler;

    public static GlobalUIScaler GlobalUIScaler;

    public static AssetLoadHandler AssetLoadHandler;

    public static FreeCamera FreeCamera;

    public static Dictionary<int, GuideInfoDef> GuideInfos = new Dictionary<int, GuideInfoDef>();

    public static Dictionary<int, NanoGroupInfoDef> NanoGroupInfos = new Dictionary<int, NanoGroupInfoDef>();

    public static List<NanoStyleDef> NanoStyleInfos = new List<NanoStyleDef>();

    public static bool BundlesReady = false;

    /// <summary>
    /// Null until assigned, unlike the collections above, which start empty.
    /// </summary>
    public static UnityEngine.Font[] Fonts;

    /// <summary>
    /// This and transformIndicesM are single-element arrays whose only slot starts at zero.
    /// </summary>
    public static int[] transformIndicesF = new int[1];

    public static int[] transformIndicesM = new int[1];

    /// <summary>
    /// The first label keeps a trailing space, so any text appended to it stays separated.
    /// </summary>
    public static string[] NanoGroupName = new[]
    {
        "LV. ",
        "WORLD",
        "EVENT",
        "ASSEMBLE",
    };

    /// <summary>
    /// Five names in the same order as the keys 0–4 that LoadGuideInfos assigns.
    /// </summary>
    public static string[] GuideNames = new[]
    {
        "EDD",
        "SELNORIX",
        "MOJO JOJO",
        "BEN TENNYSON",
        "COMPUTRESS",
    };

    /// <summary>
    /// Eleven labels read by position; positions 6 and 7 both hold WEAPON.
    /// </summary>
    public static string[] EquipSlotNames = new[]
    {
        "HEAD",
        "FACE",
        "BACK",
        "CHEST",
        "LEGS",
        "FEET",
        "WEAPON",
        "WEAPON",
        "VEHICLE",
        "BOOSTS",
        "POTIONS",
    };

    public static int localID = 0;

    /// <summary>
    /// ResetCachedData sets this flag and ActiveInputGUICount back to their starting values.
    /// </summary>
    public static bool AnyInputActive = false;

    public static int ActiveInputGUICount = 0;

    public static string Address = "8.8.8.8";

    public static int OnlinePlayerCount = 0;

    /// <summary>
    /// ResetCachedData does not touch this counter.
    /// </summary>
    public static int guiOpenCount = 0;

    public static UnityEngine.Color readableBlueWtf = new UnityEngine.Color(0f, 0.7137255f, 1f);

    /// <summary>
    /// Null until SetValues runs.
    /// </summary>
    public static Dictionary<int, UnityEngine.Color> NanoStyleColors;

    public static string XDTDataContent;

    public static LitJson.JsonData NanoTable;

    public static CustomNanoTracker customNanoTracker;

    public static InventoryManagerScript InventoryManagerScript;

    public static Panel_PCStuffScript Panel_PCStuffScript;
    
    /// <summary>
    /// Starts null, and ResetCachedData sets it back to null.
    /// </summary>
    public static Camera MainCamera = null;

    public static Camera GUICamera;

    /// <summary>
    /// Replaces NanoStyleColors with a new dictionary of three colors keyed 0, 1 and 2. Any
    /// reference held to an earlier instance keeps the old dictionary.
    /// </summary>
    public static void SetValues()
    {
        NanoStyleColors = new Dictionary<int, UnityEngine.Color>
            {
                {
                    0,
                    new UnityEngine.Color(0.18431373f, 0.34901962f, 0.9372549f)
                },
                {
                    1,
                    new UnityEngine.Color(0.9098039f, 0.11764706f, 0f)
                },
                {
                    2,
                    new UnityEngine.Color(1f, 0.80784315f, 0.13725491f)
                }
            };
    }

    public static void LoadGUICamera()
    {
        // AddComponent with a Type argument returns Component, which is why the as cast is needed.
        // Each call creates a new GameObject named GUICamera and points the field at it.
        var cam = new GameObject("GUICamera").AddComponent(typeof(Camera)) as Camera;
        // Unity renders cameras in ascending depth order, so a depth of -100 puts this camera
        // ahead of any camera with a higher depth.
        cam.depth = -100f;
        // Clearing only the depth buffer leaves the color buffer untouched, so earlier drawing
        // stays visible under what this camera renders.
        cam.clearFlags = CameraClearFlags.Depth;

        GUICamera = cam;
    }

    public static void LoadGuideInfos()
    {
        // Builds a new dictionary instead of clearing the old one. Each icon is loaded and then
        // cast with as, so a GuideIcon is null when the load returns anything other than a
        // Texture2D.
        GuideInfos = new Dictionary<int, GuideInfoDef>
            {
                {
                    0, new GuideInfoDef
                    {
                        GuideName = "EDD",
                        GuideIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/EddIcon.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                },
                {
                    1, new GuideInfoDef
                    {
                        GuideName = "SELNORIX",
                        GuideIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/DexIcon.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                },
                {
                    2, new GuideInfoDef
                    {
                        GuideName = "MOJO JOJO",
                        GuideIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/MojojoIcon.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                },
                {
                    3, new GuideInfoDef
                    {
                        GuideName = "BEN TENNYSON",
                        GuideIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/BenIcon.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                },
                {
                    4, new GuideInfoDef
                    {
                        GuideName = "COMPUTRESS",
                        GuideIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/Computeres.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                }
            };
    }

    public static void LoadNanoGroupInfos()
    {
        // Three groups keyed 0–2. Their names follow the first three NanoGroupName entries, except
        // that key 0 here is LV. with no trailing space.
        NanoGroupInfos = new Dictionary<int, NanoGroupInfoDef>
            {
                {
                    0, new NanoGroupInfoDef
                    {
                        NanoGroupName = "LV.",
                        NanoGroupIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Common/LevelNano_Slot.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                },
                {
                    1, new NanoGroupInfoDef
                    {
                        NanoGroupName = "WORLD",
                        NanoGroupIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Common/WorldNano_Slot.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                },
                {
                    2, new NanoGroupInfoDef
                    {
                        NanoGroupName = "EVENT",
                        NanoGroupIcon = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Common/EventNano_Slot.png"), typeof(Texture2D), true, false, true) as Texture2D)
                    }
                }
            };
    }

    public static void LoadNanoStyleInfos()
    {
        // Entries are listed with style 0, 1 and 2 in that order, so each style value equals its
        // list index. Each color comes from ColorHelper.GetNanoTypeColor called with the same
        // number.
        NanoStyleInfos = new List<NanoStyleDef>
            {
                new NanoStyleDef
                {
                    // NanoStyleInfos[n].style == n holds for n from 0 to 2 as long as this
                    // ordering is kept.
                    style = 0,
                    styleStr = "Adaptium",
                    backTexture = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/blue_icon.png"), typeof(Texture2D), true, false, true) as Texture2D),
                    styleColor = Helpers.ColorHelper.GetNanoTypeColor(0)
                },
                new NanoStyleDef
                {
                    style = 1,
                    styleStr = "Blastons",
                    backTexture = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/red_icon.png"), typeof(Texture2D), true, false, true) as Texture2D),
                    styleColor = Helpers.ColorHelper.GetNanoTypeColor(1)
                },
                new NanoStyleDef
                {
                    style = 2,
                    styleStr = "Cosmix",
                    backTexture = (AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/yellow_icon.png"), typeof(Texture2D), true, false, true) as Texture2D),
                    styleColor = Helpers.ColorHelper.GetNanoTypeColor(2)
                }
            };
    }

    public static float GetMemoryHeap()
    {
        // GetTotalMemory(false) returns allocated managed bytes without forcing a collection.
        // Dividing by 1024 twice gives mebibytes, so 52428800 bytes becomes 50. Native memory such
        // as texture data is not counted.
        float totalGb = ((float)GC.GetTotalMemory(false) / 1024f) / 1024f;

        return totalGb;
    }

    /// <summary>
    /// Resets the two input trackers and drops the main camera reference. guiOpenCount,
    /// OnlinePlayerCount and every lookup collection keep their values.
    /// </summary>
    public static void ResetCachedData()
    {
        AnyInputActive = false;
        ActiveInputGUICount = 0;
        MainCamera = null;
    }
}
