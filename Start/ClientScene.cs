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
        { "NetworkManager", new[] { "cnVirtualServer", "cnNetworkManager" } },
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
        { "InvManager", new[] { "InventoryManagerScript", "NanoMachineScript" } },
        { "MissionManager", new[] { "cnMissionManager" } },
        { "FontLocalManager", new[] { "SkinFont" } },
        { "EmailManager", new[] { "cnEmailSystemManager" } },
        { "MainFrame", new[] { "GameFrame", "GameFrameEpContainer" } },
    };

    // GameFrame's mode prefab fields and the components of each mode.
    public static readonly Dictionary<string, string[]> Modes = new Dictionary<string, string[]>
    {
        { "LoginMode", new[] { "CnLoginMode", "PriteLioLogin" } },
        { "CharacterSelection", new[] { "CnCharSelectionMode", "PriteLioCharSelection" } },
        { "CharacterCreation", new[] { "CnCharCreationMode", "PriteLioCharCreation" } },
        { "NameCreation", new[] { "CnCharNameCreationMode", "PriteLioNameCreation", "PriteLioSubmitName" } },
        { "MainGame", new[] { "cnMainGame", "cntutorialscript", "cnDisplayMapName" } },
        { "UserEquip", new[] { "CnEquip", "Panel_Equip", "Panel_PCStuffScript", "Panel_UserClothes" } },
        { "Mission", new[] { "cnMissionJournal" } },
        { "Vendor", new[] { "cnVendor", "Panel_Equip", "Panel_PCStuffScript", "Panel_Vendor" } },
        { "Pc2Pc", new[] { "cnTrade", "MenuChatScript", "Panel_Equip", "Panel_PCStuffScript", "Panel_Trade" } },
        { "NpcIcon", new[] { "NpcIconMode" } },
        { "Bank", new[] { "cnBank", "Panel_BankScript", "Panel_Equip", "Panel_PCStuffScript" } },
        { "Option", new[] { "cnOptionMode" } },
        { "Launcher", new[] { "cnLauncher", "PriteLioLauncher" } },
        { "Resurrect", new[] { "ResurrectMode" } },
        { "WorldMap", new[] { "WorldMapMode" } },
        { "RaceMode", new[] { "cnRaceMode" } },
        { "RaceRankMode", new[] { "cnRaceRankMode" } },
        { "Email", new[] { "EmailMode", "Panel_EmailList", "Panel_NewEmail", "Panel_PCStuffScript" } },
        { "Transportation", new[] { "cnTrans" } },
        { "Guide", new[] { "cnGuideMode" } },
        { "SelnorixScene", new[] { "cnSelnorixShipEventScene" } },
        { "NanoFreeTuning", new[] { "NanoFreeTuningMode", "PriteLioNanoFreeTuning" } },
        { "QuitMenu", new[] { "cnQuit" } },
        { "Upsell", new[] { "cnUpsell" } },
        { "Combi", new[] { "cnCombiMode", "Panel_Equip", "Panel_PCStuffScript", "priteLioCombi" } },
        { "ServerSelection", new[] { "CnServerSelectionMode", "PriteLioServerSelection" } },
        { "Cashmall", new[] { "cnCashmallMode", "Panel_Cashmall", "Panel_Equip", "Panel_PCStuffScript" } },
        { "UserStore", new[] { "cnStore", "Panel_Equip", "Panel_PCStuffScript", "Panel_UserStore" } },
        { "Enchant", new[] { "cnEnchantMode", "Panel_Equip", "Panel_PCStuffScript", "priteLioEnchant" } },
        { "Rule", new[] { "cnRule" } },
        { "FirstUse", new[] { "priteLioFirstUse" } },
    };

    // Prefab fields of the managers and modes that hold further prefabs, and the components of each.
    public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
    {
        { "UserContainer.userSlot", new[] { "UserSlot" } },
        { "cnMainGame.HUD", new[] { "PriteLioMonster_info", "cnNanoWheel", "PriteLioChat", "PriteLioCharacter_info", "priteLioNanocom", "PriteLioSkillBuffIcon", "cnQuickSlot", "MenuChatScript", "PriteLioNano_info", "PriteLioGroup_info", "PriteLioWpnOverheat" } },
        { "cnTrans.pCameraPrefab", new[] { "Camera", "cnCharRenderCamera" } },
        // The game guide (help) pages, on the frame's own object.
        { "GameFrame.helpMode", new[] { "cnHelpMode", "priteLioHelp" } },
        { "PriteLioMonster_info.UserCamera", new[] { "Camera", "cnCharRenderCamera" } },
        { "PriteLioCharacter_info.PlayerCamera", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        { "Panel_Trade.userCamera", new[] { "Camera", "cnCharRenderCamera" } },
        { "Panel_Trade.ownCamera", new[] { "Camera", "cnCharRenderCamera" } },
        // Cameras inside a mode's prefab, looking at the NPC the mode deals with.
        { "Panel_Vendor.cNPC", new[] { "Camera", "cnCharRenderCamera" } },
        { "cnEnchantMode.cNPC", new[] { "Camera", "cnCharRenderCamera" } },
        { "cnEnchantMode.cNPC2", new[] { "Camera", "cnCharRenderCamera" } },
        { "cnRaceRankMode.cNPC", new[] { "Camera", "cnCharRenderCamera" } },
        // The inventory's cameras on the player's own avatar, its three nano slots, the NPC it deals with and the avatar trying on an item.
        { "InventoryManagerScript.cmOwnAvatar", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        { "InventoryManagerScript.cmNano", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        { "InventoryManagerScript.cmNpc", new[] { "Camera", "cnCharRenderCamera" } },
        { "InventoryManagerScript.cmTryOn", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        // My Stuff's cameras on the nano machine (the NPC met, none when it opens away from one) and on the nano tuned.
        { "Panel_UserClothes.cmNanoMachine", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        { "Panel_UserClothes.cmNanoTuningAnimation", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        // The character selection's camera on the chosen character, and its portrait camera on each listed one.
        { "PriteLioCharSelection.cam", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        { "PriteLioCharSelection.camMyAvatars", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        // The creation screen's camera on the look being made.
        { "PriteLioCharCreation.cam", new[] { "Camera", "cnSimpleCharRenderCamera" } },
        { "cnSelnorixShipEventScene.OtherUserCameraPrefab", new[] { "Camera" } },
        // The player's own avatar, made on entering the world.
        { "UserContainer.pOwnUserPrefab", new[] { "CharacterController", "Status", "cnAvatarStatus", "cnOwnAvatarStatus", "cnAvatarThirdPersonMove", "cnAvatarAnimation", "cnAvatarAttack", "NanoContainer", "PrintName" } },
        // The other players and the NPCs the server sends.
        { "UserContainer.pOtherUserPrefab", new[] { "CharacterController", "Status", "cnAvatarStatus", "UserMoveController", "cnAvatarAnimation", "DamageMotion", "NanoContainer", "PrintName" } },
        { "BulletContainer.pBulletPrefab", new[] { "BulletMoveScript", "OniMoveScript", "BulletDamageData" } },
        // An NPC fades in as its model comes and out when the server takes it away (AppearEffect, which removes it).
        { "NpcContainer.pNpcPrefab", new[] { "CharacterController", "Status", "NpcMoveController", "NpcAnimation", "DamageMotion", "DeadMotion", "VisibleNpc", "PrintName", "AppearEffect" } },
        // The nano the player's (or another player's) nano container summons.
        { "NanoContainer.m_pNanoPrefab", new[] { "Status", "NanoMoveController", "NanoAnimation" } },
        // The buses and the shinies the server sends.
        { "cnBusContainer.pBusPrefab", new[] { "cnBusMoveController" } },
        { "cnShinyContainer.pShinyPrefab", new[] { "cnShinyController" } },
    };

    // Component fields of Prefabs that hold a prefab of its own rather than a child of the component's.
    public static readonly HashSet<string> OwnPrefabs = new HashSet<string> { "UserContainer.pOwnUserPrefab", "UserContainer.pOtherUserPrefab", "NpcContainer.pNpcPrefab", "BulletContainer.pBulletPrefab", "cnBusContainer.pBusPrefab", "cnShinyContainer.pShinyPrefab", "NanoContainer.m_pNanoPrefab" };

    // Prefabs saved with a tag: the player's own avatar, which the tutorial and the windows find by it; the bus, whose
    // model takes its tag (the avatar boards what is tagged Bus).
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string> { { "UserContainer.pOwnUserPrefab", "Player" }, { "cnBusContainer.pBusPrefab", "Bus" } };

    // The characters' prefabs, saved on their layers.
    public static readonly Dictionary<string, string> PrefabLayers = new Dictionary<string, string> { { "UserContainer.pOwnUserPrefab", "OwnUser" }, { "UserContainer.pOtherUserPrefab", "User" }, { "NpcContainer.pNpcPrefab", "Npc" } };

    // The bundles of the asset loader's caching manifest groups that the code waits for by name: the tutorial's data,
    // its NPC textures and the nine maps of its zone (grid 0-2 by 0-2), which the data folder holds.
    public static readonly Dictionary<string, string[]> ManifestGroups = new Dictionary<string, string[]>
    {
        { "m_Tutorial", new[] { "Tutorial.resourceFile", "NpcTexture.resourceFile", "Map_00_00.unity3d", "Map_01_00.unity3d", "Map_02_00.unity3d",
            "Map_00_01.unity3d", "Map_01_01.unity3d", "Map_02_01.unity3d", "Map_00_02.unity3d", "Map_01_02.unity3d", "Map_02_02.unity3d" } },
        // The free zone's particle effects (their prefabs blank).
        { "m_FreeZone", new[] { "Effects.resourceFile" } },
    };

    // Arrays a prefab holds with a number of slots: the nano wheel's three nano animations (SetAvatar clears them
    // before the wheel's Start), the font manager's fonts (the inventory's nano slots take the seventh).
    public static readonly Dictionary<string, int> Slots = new Dictionary<string, int> { { "cnNanoWheel.nanoAnimations", 3 }, { "SkinFont.m_pFont", 7 } };

    // Fields a prefab's inspector points at another component of its own object: an NPC's visibility switch, which
    // copes with no model until the NPC's model has loaded.
    public static readonly HashSet<string> OwnComponents = new HashSet<string> { "NpcMoveController.vNpc" };

    // Values a prefab's inspector holds: where a new character's tutorial puts its avatar (beside the two guides of the
    // opening scene, at x 541, z 653-657, who run to it for a second), the shader of the camera's grey image effect
    // (the defeat screen's).
    public static readonly Dictionary<string, object> Values = new Dictionary<string, object> { { "cntutorialscript.StartPos", new Vector3(547f, -105f, 655f) }, { "GrayscaleEffect.shader", Shader.Find("Hidden/Grayscale Effect") } };

    // Prefabs whose behaviours are saved switched off (the HUD's are switched on with the main game's mode).
    public static readonly HashSet<string> SavedDisabled = new HashSet<string> { "cnMainGame.HUD" };

    // The player's launcher (2 is the developers' one with test-account keys; 3 and 4 open the map and effect editors),
    // as the launcher gives it on the command line (`-launchType N`).
    public static int LaunchType = 1;

    // The project's user layers (its tag manager settings), from layer 8 on, as the code's own masks number them: the
    // characters 8-10 (no label, view, ground or rocket ray meets them), the occluders 0 and 11-13 and 15, tiny stuff 14.
    public static readonly string[] Layers = { "OwnUser", "User", "Npc", "Terrain", "EpElement", "SmallStuff", "TinyStuff", "BigStuff", "Nano", "OwnAvatar" };

    public static GameObject Build()
    {
        for (int i = 0; i < Layers.Length; i++) LayerMask.ProjectLayers[8 + i] = Layers[i];
        Engine.SceneObjects = Dong;
        Application.Page = OverlayPage.Call;
        GameObject templates = new GameObject("Templates");
        templates.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(templates);

        GameObject camera = new GameObject("Main Camera");
        camera.SetActive(false);
        camera.tag = "MainCamera";
        camera.AddComponent(typeof(Camera));
        foreach (string name in new[] { "Skybox", "GlowEffect", "cnPlayerCamera", "AudioListener", "SoundUtil", "GrayscaleEffect" })
        {
            Type t = Engine.FindType(name);
            if (t != null) Assets(camera.AddComponent(t), templates.transform);
        }

        // The fusion star in the sky, which the player camera turns on and off, a star model under it.
        Type fusionStar = Engine.FindType("FusionStar");
        if (fusionStar != null)
        {
            GameObject sky = new GameObject("FusionStar");
            sky.transform.parent = camera.transform;
            GameObject star = new GameObject("Star");
            star.transform.parent = sky.transform;
            star.AddComponent(typeof(MeshRenderer));
            sky.AddComponent(fusionStar);
        }
        camera.SetActive(true);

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
        // The launcher tells the player how it was started, by a message to GlobalManager.
        global.SendMessage("LauncherType", LaunchType);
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
            field.SetValue(owner, Template(entry.Key, types, holder));
        }
    }

    // A template child of the holder carrying the components, each with the assets its prefab holds. A character
    // controller's capsule stands on the root, where the code keeps the feet (the avatar's head is a height above it).
    private static GameObject Template(string name, Type[] types, Transform holder)
    {
        GameObject template = new GameObject(name);
        template.transform.parent = holder;
        foreach (Type t in types) Assets(template.AddComponent(t), holder);
        foreach (Component c in template.GetComponents(typeof(Component)))
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (OwnComponents.Contains(c.GetType().Name + "." + f.Name)) f.SetValue(c, template.GetComponent(f.FieldType));
        CharacterController controller = (CharacterController)template.GetComponent(typeof(CharacterController));
        if (controller != null) controller.center = new Vector3(0f, controller.height / 2f, 0f);
        return template;
    }

    // The ground's height of a dong whose ground is not at 0: the tutorial's (its start stands at -105).
    public static readonly Dictionary<string, float> GroundHeights = new Dictionary<string, float> { { "Map_01_01", -105f } };
    // A ledge standing on a dong's ground (a blank box on the Terrain layer, as its scenery would hold it), by level: the tutorial's, 4 m up.
    public static readonly Dictionary<string, Bounds> Ledges = new Dictionary<string, Bounds> { { "Map_01_01", new Bounds(new Vector3(566f, -103f, 673f), new Vector3(30f, 4f, 24f)) } };
    // Ground that rises or sinks within a dong (an area of world x and z, and its height), by level: the tutorial's, where its later
    // chapters place their NPCs: the pilot's, Buttercup's and the attendant's rise (-82), the Fusion Portal's hollow (-91) and the
    // lair (-133). A warp NPC stands where it is placed (NpcMoveController leaves types from 100 up), and the player talks to an NPC
    // from 6 m in the tutorial, so the ground there is at their height. The terrain's heights are 8 m apart: the ground slopes from
    // one height to the next within 8 m.
    public static readonly Dictionary<string, (Rect area, float height)[]> Rises = new Dictionary<string, (Rect, float)[]>
    {
        { "Map_01_01", new[] { (Rect.MinMaxRect(616f, 728f, 712f, 808f), -82f), (Rect.MinMaxRect(584f, 760f, 616f, 808f), -82f),
            (Rect.MinMaxRect(544f, 704f, 608f, 760f), -91f), (Rect.MinMaxRect(544f, 936f, 600f, 1000f), -133f) } }
    };

    // What a dong's level (Map_XX_YY) holds: its root and under it its EP root and its terrain (Terrain_XX_YY, on the Terrain layer,
    // 512 m a side from the dong's corner) and a prop. The data folder holds no map art, so the terrain is a blank one, flat at 0
    // or at its height in GroundHeights, with the rises and hollows in Rises.
    private static void Dong(string level)
    {
        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(level, @"^Map_(\d+)_(\d+)$");
        if (!m.Success) return;
        GameObject root = new GameObject(level);
        root.transform.position = new Vector3(int.Parse(m.Groups[1].Value) * 512f, 0f, int.Parse(m.Groups[2].Value) * 512f);
        GameObject terrain = new GameObject("Terrain_" + m.Groups[1].Value + "_" + m.Groups[2].Value);
        terrain.layer = LayerMask.NameToLayer("Terrain");
        terrain.transform.parent = root.transform;
        terrain.transform.localPosition = new Vector3(0f, GroundHeights.TryGetValue(level, out float ground) ? ground : 0f, 0f);
        TerrainData data = new TerrainData { size = new Vector3(512f, 1f, 512f) };
        if (Rises.TryGetValue(level, out (Rect area, float height)[] rises))
        {
            float low = ground, high = ground;
            foreach ((Rect area, float height) r in rises) { low = Mathf.Min(low, r.height); high = Mathf.Max(high, r.height); }
            terrain.transform.localPosition = new Vector3(0f, low, 0f);
            data.size = new Vector3(512f, high - low, 512f);
            float[,] heights = new float[65, 65];
            for (int z = 0; z < 65; z++)
                for (int x = 0; x < 65; x++)
                {
                    float h = ground;
                    foreach ((Rect area, float height) r in rises)
                        if (r.area.Contains(new Vector2(root.transform.position.x + x * 8f, root.transform.position.z + z * 8f))) h = r.height;
                    heights[z, x] = (h - low) / (high - low);
                }
            data.SetHeights(0, 0, heights);
        }
        ((Terrain)terrain.AddComponent(typeof(Terrain))).terrainData = data;
        ((TerrainCollider)terrain.AddComponent(typeof(TerrainCollider))).terrainData = data;
        // Its map attribute table, which gives the ground's height under a spot (a store is set up on the ground); no
        // area attributes (heal, poison) in the blank map.
        ((MapAttributeTable)terrain.AddComponent(typeof(MapAttributeTable))).attributes = new byte[data.heightmapWidth * data.heightmapHeight];
        // A prop of its scenery: a blank crate in the dong's middle, standing on the ground.
        GameObject crate = GameObject.CreatePrimitive(PrimitiveType.Cube);
        crate.name = "crate";
        crate.transform.parent = root.transform;
        crate.transform.localPosition = new Vector3(256f, 0.5f, 256f);
        if (Ledges.TryGetValue(level, out Bounds ledge))
        {
            GameObject step = GameObject.CreatePrimitive(PrimitiveType.Cube);
            step.name = "ledge";
            step.layer = terrain.layer;
            step.transform.parent = root.transform;
            step.transform.position = ledge.center;
            step.transform.localScale = ledge.size;
        }
        // The space zone's dong (Zone160DongRootSupport's Terrain_16_00) holds the Moon's and Mars's ground, which the
        // planet support walks on and the jets' home docks stand over: a blank sphere of each body's radius about its
        // centre (NebulaSpaceDefinition), named as the planet support finds its collider.
        if (level == SpaceDong)
            for (int body = 0; body < NebulaSpaceDefinition.BodyCount; body++)
            {
                GameObject surface = new GameObject(NebulaSpaceDefinition.Surface(body));
                surface.layer = terrain.layer;
                surface.transform.parent = root.transform;
                surface.transform.position = NebulaSpaceDefinition.Center(body);
                ((MeshCollider)surface.AddComponent(typeof(MeshCollider))).sharedMesh = Sphere(NebulaSpaceDefinition.Radius(body));
            }
        // Its EP elements' root (rings, switches and platforms: none laid in the blank map), which the race lights.
        GameObject ep = new GameObject("EP_" + m.Groups[1].Value + "_" + m.Groups[2].Value);
        ep.layer = LayerMask.NameToLayer("EpElement");
        ep.transform.parent = root.transform;
        ep.AddComponent(Engine.FindType("EpSynchronizer"));
        // The start's dong holds a launcher three steps behind the start (its trigger box, 2 m wide, entered walking back),
        // aimed ahead of the start: as its scene lays it, with its power range and aim limits.
        if (level != StartDong) return;
        GameObject launcher = new GameObject("launcher");
        launcher.layer = LayerMask.NameToLayer("EpElement");
        launcher.transform.parent = ep.transform;
        launcher.transform.position = root.transform.position + new Vector3(256f, 1f, 259f);
        BoxCollider box = (BoxCollider)launcher.AddComponent(typeof(BoxCollider));
        box.isTrigger = true;
        box.size = new Vector3(2f, 2f, 1f);
        Type launcherType = Engine.FindType("EpLauncherTrigger");
        Component trigger = launcher.AddComponent(launcherType);
        launcherType.GetField("triggerType").SetValue(trigger, Enum.Parse(launcherType.GetField("triggerType").FieldType, "Launcher"));
        launcherType.GetField("minPower").SetValue(trigger, 10f);
        launcherType.GetField("maxPower").SetValue(trigger, 30f);
        launcherType.GetField("maxRotate").SetValue(trigger, new Vector3(30f, 45f, 0f));
    }

    // The dong of the players' start (server position 640000, 128000).
    public const string StartDong = "Map_12_02";
    // The dong of the space zone, whose bodies' ground it holds.
    public const string SpaceDong = "Map_16_00";

    // A sphere's mesh about its centre, its triangles facing out: 32 rows from its top to its bottom and 64 columns
    // around (its faces within a metre of a body's radius).
    private static Mesh Sphere(float radius)
    {
        const int rows = 32, columns = 64;
        Vector3[] vertices = new Vector3[(rows + 1) * (columns + 1)];
        int[] triangles = new int[rows * columns * 6];
        for (int row = 0, t = 0; row <= rows; row++)
            for (int column = 0; column <= columns; column++)
            {
                float polar = Mathf.PI * row / rows, azimuth = 2f * Mathf.PI * column / columns;
                vertices[row * (columns + 1) + column] = new Vector3(Mathf.Sin(polar) * Mathf.Cos(azimuth), Mathf.Cos(polar), Mathf.Sin(polar) * Mathf.Sin(azimuth)) * radius;
                int a = row * (columns + 1) + column, b = a + columns + 1;
                if (row < rows && column < columns)
                    foreach (int corner in new[] { a, a + 1, b, a + 1, b + 1, b }) triangles[t++] = corner;
            }
        Mesh mesh = new Mesh { vertices = vertices, triangles = triangles };
        mesh.RecalculateBounds();
        return mesh;
    }

    // What a prefab's inspector holds beyond its components: the values its serialized fields load with (see
    // Serialized), each skin a skin (its styles blank, made as they are looked up), each texture and material a blank
    // one (each slot of a texture list too), each field named in Prefabs its prefab (a component field: a child of this one), the asset loader's caching
    // manifest an empty list for every group.
    private static void Assets(Component c, Transform holder)
    {
        Serialized(c, 0);
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            string[] parts;
            int slots;
            if (IsSerialized(f) && Values.TryGetValue(c.GetType().Name + "." + f.Name, out object value)) f.SetValue(c, value);
            if (IsSerialized(f) && f.FieldType.IsArray && Slots.TryGetValue(c.GetType().Name + "." + f.Name, out slots))
                f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), slots));
            // Each slot of a texture array (icon sets) holds a blank texture, of a font list a font, of a component
            // list named in Prefabs a child carrying its components.
            if (IsSerialized(f) && f.GetValue(c) is Texture[] icons)
                for (int i = 0; i < icons.Length; i++) if (icons[i] == null) icons[i] = new Texture2D(1, 1) { name = f.Name + i };
            if (IsSerialized(f) && f.GetValue(c) is Font[] fonts)
                for (int i = 0; i < fonts.Length; i++) if (fonts[i] == null) fonts[i] = new Font { name = f.Name + i };
            if (IsSerialized(f) && f.GetValue(c) is Component[] held && Prefabs.TryGetValue(c.GetType().Name + "." + f.Name, out parts))
                for (int i = 0; i < held.Length; i++) if (held[i] == null) held[i] = Template(f.Name + i, Array.ConvertAll(parts, Engine.FindType), c.transform).GetComponent(f.FieldType.GetElementType());
            // A component the constructor made with new (no object of its own) the prefab's own replaces as it loads.
            if (!IsSerialized(f) || f.GetValue(c) != null && !(f.GetValue(c) is Component made && made.gameObject == null)) continue;
            if (f.FieldType == typeof(GUISkin)) f.SetValue(c, new GUISkin { name = f.Name });
            else if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) f.SetValue(c, new Texture2D(1, 1) { name = f.Name });
            else if (f.FieldType == typeof(Material)) f.SetValue(c, new Material((Shader)null) { name = f.Name });
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && Prefabs.TryGetValue(c.GetType().Name + "." + f.Name, out parts))
            {
                GameObject child = Template(f.Name, Array.ConvertAll(parts, Engine.FindType), OwnPrefabs.Contains(c.GetType().Name + "." + f.Name) ? holder : c.transform);
                if (Tags.TryGetValue(c.GetType().Name + "." + f.Name, out string tag)) child.tag = tag;
                if (PrefabLayers.TryGetValue(c.GetType().Name + "." + f.Name, out string layer)) child.layer = LayerMask.NameToLayer(layer);
                f.SetValue(c, child.GetComponent(f.FieldType));
            }
            else if (f.FieldType == typeof(GameObject) && Prefabs.TryGetValue(c.GetType().Name + "." + f.Name, out parts))
            {
                GameObject prefab = Template(f.Name, Array.ConvertAll(parts, Engine.FindType), holder);
                if (SavedDisabled.Contains(c.GetType().Name + "." + f.Name))
                    foreach (Behaviour b in prefab.GetComponents(typeof(Behaviour))) b.enabled = false;
                f.SetValue(c, prefab);
            }
            else if (f.FieldType.Name == "CachingManifest")
            {
                ScriptableObject manifest = ScriptableObject.CreateInstance(f.FieldType);
                foreach (FieldInfo g in f.FieldType.GetFields())
                    if (g.FieldType.IsArray && g.GetValue(manifest) == null)
                    {
                        string[] files = ManifestGroups.TryGetValue(g.Name, out string[] named) ? named : new string[0];
                        Type data = g.FieldType.GetElementType();
                        Array group = Array.CreateInstance(data, files.Length);
                        for (int i = 0; i < files.Length; i++)
                        {
                            object entry = Activator.CreateInstance(data);
                            data.GetField("fileName").SetValue(entry, files[i]);
                            group.SetValue(entry, i);
                        }
                        g.SetValue(manifest, group);
                    }
                f.SetValue(c, manifest);
            }
        }
    }

    private static bool IsSerialized(FieldInfo f)
    {
        return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
    }

    // A prefab's serialized fields are never null when it loads: a string is empty, a list or array of
    // serializable values empty, a serializable class (the engine's GUIStyle, RectOffset, ... among them) a new
    // one with its own fields so filled, to the engine's depth of 7.
    private static void Serialized(object owner, int depth)
    {
        for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!IsSerialized(f) || f.GetValue(owner) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(owner, "");
                else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType())) f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft.GetGenericArguments()[0])) f.SetValue(owner, Activator.CreateInstance(ft));
                else if (ft.IsClass && Serializable(ft) && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && depth < 7 && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(ft);
                    f.SetValue(owner, value);
                    Serialized(value, depth + 1);
                }
            }
    }

    private static bool Serializable(Type t)
    {
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)
            || (!t.IsAbstract && !t.IsInterface && !t.IsGenericType && (t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false)));
    }
}
