// The client's first scene, built as the scene file would have held it: a GameObject tagged GlobalManager with
// GlobalManager and SlangChecker, its prefab fields filled with templates carrying the components each prefab's
// Awake looks up (GameFrame's mode prefabs likewise), the templates under an inactive parent so Instantiate clones
// them, and a main camera. Types are found by name, so parts not yet in the build are skipped with a line.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class ClientScene
{
    // GlobalManager's prefab fields and the components of each prefab.
    public static readonly Dictionary<string, string[]> Managers = new Dictionary<string, string[]>
    {
        { "AssetLoaderManager", new[] { "AssetLoader" } },
        { "DongLoaderManager", new[] { "DongLoader" } },
        { "TableManager", new[] { "TableContainer" } },
        { "NetworkManager", new[] { "cnNetworkManager" } },
        { "WorldDataManager", new[] { "WorldDataContainer" } },
        { "MusicManager", new[] { "MusicController" } },
        { "SwordTrailManager", new[] { "SwordTrailManager" } },
        { "NpcManager", new[] { "NpcContainer" } },
        { "UserManager", new[] { "UserContainer" } },
        { "BusManager", new[] { "cnBusContainer" } },
        { "ShinyManager", new[] { "cnShinyContainer" } },
        { "BulletManager", new[] { "BulletContainer" } },
        { "SystemMessageManager", new[] { "cnSystemMessageManager" } },
        { "GroupManager", new[] { "cnGroupManager" } },
        { "BuddyManager", new[] { "cnBuddySystemManager" } },
        { "InvManager", new[] { "InventoryManagerScript" } },
        { "MissionManager", new[] { "cnMissionManager" } },
        { "FontLocalManager", new[] { "SkinFont" } },
        { "EmailManager", new[] { "cnEmailSystemManager" } },
        { "MainFrame", new[] { "GameFrame" } },
    };

    // GameFrame's mode prefab fields and the components of each mode.
    public static readonly Dictionary<string, string[]> Modes = new Dictionary<string, string[]>
    {
        { "LoginMode", new[] { "CnLoginMode", "PriteLioLogin" } },
        { "CharacterSelection", new[] { "CnCharSelectionMode", "PriteLioCharSelection" } },
        { "CharacterCreation", new[] { "CnCharCreationMode" } },
        { "NameCreation", new[] { "CnCharNameCreationMode" } },
        { "MainGame", new[] { "cnMainGame", "cntutorialscript", "cnDisplayMapName" } },
        { "UserEquip", new[] { "CnEquip" } },
        { "Mission", new[] { "cnMissionJournal" } },
        { "Vendor", new[] { "cnVendor" } },
        { "Pc2Pc", new[] { "cnTrade" } },
        { "NpcIcon", new[] { "NpcIconMode" } },
        { "Bank", new[] { "cnBank" } },
        { "Option", new[] { "cnOptionMode" } },
        { "Launcher", new[] { "cnLauncher" } },
        { "Resurrect", new[] { "ResurrectMode" } },
        { "WorldMap", new[] { "WorldMapMode" } },
        { "RaceMode", new[] { "cnRaceMode" } },
        { "RaceRankMode", new[] { "cnRaceRankMode" } },
        { "Email", new[] { "EmailMode" } },
        { "Transportation", new[] { "cnTrans" } },
        { "Guide", new[] { "cnGuideMode" } },
        { "SelnorixScene", new[] { "cnSelnorixShipEventScene" } },
        { "NanoFreeTuning", new[] { "NanoFreeTuningMode" } },
        { "QuitMenu", new[] { "cnQuit" } },
        { "Upsell", new[] { "cnUpsell" } },
        { "Combi", new[] { "cnCombiMode" } },
        { "ServerSelection", new[] { "CnServerSelectionMode", "PriteLioServerSelection" } },
        { "Cashmall", new[] { "cnCashmallMode" } },
        { "UserStore", new[] { "cnStore" } },
        { "Enchant", new[] { "cnEnchantMode" } },
        { "Rule", new[] { "cnRule" } },
        { "FirstUse", new[] { "priteLioFirstUse" } },
    };

    public static GameObject Build()
    {
        GameObject templates = new GameObject("Templates");
        templates.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(templates);

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent(typeof(Camera));
        foreach (string name in new[] { "cnPlayerCamera", "AudioListener" })
        {
            Type t = Engine.FindType(name);
            if (t != null) camera.AddComponent(t);
        }

        Type managerType = Engine.FindType("GlobalManager");
        if (managerType == null)
        {
            Console.WriteLine("GlobalManager is not in the build yet: running frames without the client.");
            return null;
        }
        GameObject global = new GameObject("GlobalManager");
        global.SetActive(false);
        global.tag = "GlobalManager";
        Component manager = global.AddComponent(managerType);
        Type slang = Engine.FindType("SlangChecker");
        if (slang != null) global.AddComponent(slang);
        Fill(manager, Managers, templates.transform);
        GameObject frame = managerType.GetField("MainFrame") != null ? managerType.GetField("MainFrame").GetValue(manager) as GameObject : null;
        Type frameType = Engine.FindType("GameFrame");
        if (frame != null && frameType != null) Fill(frame.GetComponent(frameType), Modes, templates.transform);
        global.SetActive(true);
        return global;
    }

    // Sets each named GameObject field of the component to a new template child of the holder carrying the
    // listed components; a field whose component types are not all in the build stays empty.
    private static void Fill(Component owner, Dictionary<string, string[]> table, Transform holder)
    {
        foreach (KeyValuePair<string, string[]> entry in table)
        {
            FieldInfo field = owner.GetType().GetField(entry.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null || field.FieldType != typeof(GameObject)) continue;
            Type[] types = Array.ConvertAll(entry.Value, Engine.FindType);
            int missing = Array.IndexOf(types, null);
            if (missing >= 0)
            {
                Console.WriteLine("Start: " + entry.Key + " left empty: " + entry.Value[missing] + " is not in the build yet.");
                continue;
            }
            GameObject template = new GameObject(entry.Key);
            template.transform.parent = holder;
            foreach (Type t in types) template.AddComponent(t);
            field.SetValue(owner, template);
        }
    }
}
