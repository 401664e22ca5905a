// Part 004's jobs, one short test each through the part's own code, then the rules of table
// lookups, the data files, paths, options and the .xdt format.
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class Part004Tests
{
    public Part004Tests() { Engine.Reset(); }

    /// <summary>
    /// Resolves a path under Unity's data folder. The bundle folders and XDB/address.txt are read
    /// from there.
    /// </summary>
    static string DataFile(string path) { return Path.Combine(Application.dataPath, path); }

    // The tables as the client reads them: the text asset from the shared bundle, through the loader.
    static JsonData XdtData()
    {
        // The shared bundle is mounted on every call, so XdtData works without any test having
        // mounted it first.
        MountBundle("FFRShared.resourceFile");
        return JsonMapper.ToObject(((TextAsset)AssetLoader.LoadCustom("FFRShared/xdtdatas.txt", typeof(TextAsset), false)).text);
    }

    // The rows of one table as the client's loader fills them: each key sets the public fields of
    // that name (a row class may repeat a base field's name).
    static T[] Rows<T>(JsonData table, string key) where T : new()
    {
        JsonData rows = table[key];
        T[] result = new T[rows.Count];
        for (int i = 0; i < rows.Count; i++)
        {
            result[i] = new T();
            // Each key in a row sets every public field of that name, including inherited ones, so
            // a base field hidden by a same-named row field is filled as well. A key that matches
            // no field is skipped without error.
            foreach (string name in rows[i].Keys)
                foreach (var f in typeof(T).GetFields().Where(f => f.Name == name))
                    f.SetValue(result[i], Value(f.FieldType, rows[i][name]));
        }
        return result;
    }

    /// <summary>
    /// Converts a JSON value to a row field's type. Arrays are built element by element through
    /// this same method. Strings are cast directly. A float field accepts a JSON double or a JSON
    /// int: 3 gives 3f and 1.5 gives 1.5f. Any other field type is read as a JSON int.
    /// </summary>
    static object Value(Type type, JsonData v)
    {
        if (type.IsArray)
        {
            Array a = Array.CreateInstance(type.GetElementType(), v.Count);
            for (int i = 0; i < v.Count; i++) a.SetValue(Value(type.GetElementType(), v[i]), i);
            return a;
        }
        if (type == typeof(string)) return (string)v;
        if (type == typeof(float)) return v.IsDouble ? (float)(double)v : (float)(int)v;
        return (int)v;
    }

    /// <summary>
    /// Builds a nano table straight from the seven nano parts of the data file, without the table
    /// asset, for tests that only need its lookups.
    /// </summary>
    static NanoTableScript NanoTable()
    {
        JsonData nano = XdtData()["m_pNanoTable"];
        NanoTableScript t = new NanoTableScript();
        t.m_pNanoData = Rows<NanoElement>(nano, "m_pNanoData");
        t.m_pNanoStringData = Rows<StringTableElement>(nano, "m_pNanoStringData");
        t.m_pNanoMeshData = Rows<MeshNameElement>(nano, "m_pNanoMeshData");
        t.m_pNanoIconData = Rows<IconElement>(nano, "m_pNanoIconData");
        t.m_pNanoTuneData = Rows<NanoTuneElement>(nano, "m_pNanoTuneData");
        t.m_pNanoTuneStringData = Rows<StringTableElement>(nano, "m_pNanoTuneStringData");
        t.m_pNanoTuneIconData = Rows<IconElement>(nano, "m_pNanoTuneIconData");
        return t;
    }

    // ---- jobs ----

    [Fact]
    public void TableLookupsAnswerFromTheRowsOfTheDataFile()
    {
        // As the table manager does: the table asset through the loader, then its tables filled
        // from the rows of FFRShared/xdtdatas.txt.
        MountBundle("FFRShared.resourceFile");
        // The asset name carries the region suffix from attachStr, indexed by the current region.
        // Only three nano parts are filled below, and every other table keeps what the asset
        // holds.
        XdtTableScript tables = (XdtTableScript)AssetLoader.Load("xdtdatas" + localized.attachStr[(int)localized.local] + ".asset", typeof(XdtTableScript), true, false, true);
        JsonData nano = XdtData()["m_pNanoTable"];
        tables.m_pNanoTable.m_pNanoData = Rows<NanoElement>(nano, "m_pNanoData");
        tables.m_pNanoTable.m_pNanoMeshData = Rows<MeshNameElement>(nano, "m_pNanoMeshData");
        tables.m_pNanoTable.m_pNanoTuneData = Rows<NanoTuneElement>(nano, "m_pNanoTuneData");
        // Asking the data part for row 2 returns the nano whose number is 2, so in this file a
        // nano's number matches its row position.
        Assert.Equal(2, ((NanoElement)tables.m_pNanoTable.GetAt((int)NanoTableScript.Type.Data, 2)).m_iNanoNumber);
        Assert.Equal("nano_breeze", ((MeshNameElement)tables.m_pNanoTable.GetAt((int)NanoTableScript.Type.Mesh, 2)).m_pstrMMeshModelString);
        Assert.Equal(5, tables.m_pNanoTable.GetNanoTuneDataByID(5).m_iSkillID);
        // The skill table was never filled from the file, so it stays empty. This shows that only
        // the parts copied above carry rows.
        Assert.Empty(tables.m_pSkillTable.m_pSkillData);

        GUILanguageXdtTableScript gui = Resources.Load("guixdtdatas") as GUILanguageXdtTableScript;
        // Makedictionary runs before GetStr, so the lookup is made against the built dictionary.
        gui.m_pGUILanguageTable.Makedictionary();
        Assert.Equal("Jump", gui.m_pGUILanguageTable.GetStr("Jump"));
    }

    // ---- table lookup rules ----

    [Fact]
    public void EveryRowKeyInTheDataFileNamesAFieldOfItsTablesRowClass()
    {
        JsonData xdt = XdtData();
        int checkedRows = 0;
        foreach (string table in xdt.Keys)
        {
            // Tables the custom loader keeps outside the table asset (barter, cards, dyes) are its own.
            var tableField = typeof(XdtTableScript).GetField(table);
            // Top-level keys with no field of that name on XdtTableScript are skipped rather than
            // failed.
            if (tableField == null) continue;
            foreach (string part in xdt[table].Keys)
            {
                var partField = tableField.FieldType.GetField(part);
                Assert.True(partField != null, table + "." + part);
                // Each part field is an array of rows, and its element type is the row class whose
                // fields the keys must match.
                Type row = partField.FieldType.GetElementType();
                foreach (JsonData r in (System.Collections.IEnumerable)xdt[table][part])
                {
                    foreach (string key in r.Keys)
                        Assert.True(row.GetField(key) != null, table + "." + part + ": " + key);
                    checkedRows++;
                }
            }
        }
        // Requiring more than 100 rows keeps the test from passing with nothing checked, for
        // example if every table were skipped.
        Assert.True(checkedRows > 100);
    }

    [Fact]
    public void TuneLookupByIdGivesTheRowPositionAndAMissGivesZero()
    {
        NanoTableScript nano = NanoTable();
        // The tune with ID 3 sits at position 3. An unknown ID gives position 0 from
        // GetNanoTuneByID and null from GetNanoTuneDataByID.
        Assert.Equal(3, nano.GetNanoTuneByID(3));
        Assert.Equal(0, nano.GetNanoTuneByID(99));
        Assert.Null(nano.GetNanoTuneDataByID(99));
    }

    [Fact]
    public void NanoStringIdsUpToAThousandAreLookedUpOneHigher()
    {
        NanoTableScript nano = NanoTable();
        // Worked through: a lookup of 4 is raised to 5 and finds row 1. A lookup of 5 becomes 6,
        // which no row has, so it gives null. 1001 is above the threshold and is looked up as it
        // stands. 1000 is raised to 1001 and finds row 2.
        nano.m_pNanoStringData[1].m_iID = 5;
        nano.m_pNanoStringData[2].m_iID = 1001;
        Assert.Same(nano.m_pNanoStringData[1], nano.GetNanoStringDataByID(4));
        Assert.Null(nano.GetNanoStringDataByID(5));
        Assert.Same(nano.m_pNanoStringData[2], nano.GetNanoStringDataByID(1001));
        Assert.Same(nano.m_pNanoStringData[2], nano.GetNanoStringDataByID(1000));
    }

    [Fact]
    public void AnUnknownTableNumberGivesNullWhileASingleTableIgnoresIt()
    {
        NameTableScript nameTable = new NameTableScript { m_pFirstName = new[] { new NameStringElement() } };
        // The name table picks its part by type number. Max names no part, so the lookup gives
        // null.
        Assert.Same(nameTable.m_pFirstName[0], nameTable.GetAt((int)NameTableScript.Type.First, 0));
        Assert.Null(nameTable.GetAt((int)NameTableScript.Type.Max, 0));
        // The message table has a single part, so the type number 7 has no effect and row 1 is
        // returned.
        MessageTableScript messages = new MessageTableScript { m_pMessageData = Rows<MessageElement>(XdtData()["m_pMessageTable"], "m_pMessageData") };
        Assert.Equal("Are you sure?", ((MessageElement)messages.GetAt(7, 1)).m_szString);
    }

    [Fact]
    public void ItemTablesKeepTheirRowsInTheOrderOfTheFileSoAnIdIsItsIndex()
    {
        JsonData hats = XdtData()["m_pHatItemTable"];
        EquipmentItemTableScript t = new EquipmentItemTableScript
        {
            m_pItemData = Rows<ItemElement>(hats, "m_pItemData"),
            m_pItemStringData = Rows<StringTableElement>(hats, "m_pItemStringData"),
            m_pItemIconData = Rows<IconElement>(hats, "m_pItemIconData"),
            m_pItemMeshData = Rows<MeshNameElement>(hats, "m_pItemMeshData"),
            m_pItemSoundData = Rows<SoundElement>(hats, "m_pItemSoundData"),
        };
        // Starting at index 1, each hat row's item number must equal its index, so a lookup by ID
        // can be a plain array index.
        for (int id = 1; id < t.m_pItemData.Length; id++)
            Assert.Equal(id, ((ItemElement)t.GetAt((int)EquipmentItemTableScript.Type.Data, id)).m_iItemNumber);
        Assert.Equal("Beanie", ((StringTableElement)t.GetAt((int)EquipmentItemTableScript.Type.String, 2)).m_strName);
        Assert.Equal(402, ((IconElement)t.GetAt((int)EquipmentItemTableScript.Type.Icon, 2)).m_iIconNumber);
        // Type number 5 names none of this table's parts, so the result is null.
        Assert.Null(t.GetAt(5, 1));
    }

    // ---- region rules ----

    [Fact]
    public void TheRegionIsTheUsPresetWhateverTheLocalLineSays()
    {
        // The local line names region 2 twice, yet the state still becomes the US region with its
        // preset upsell, bank and cash-item settings.
        localized.SetLocalState("Local:2\nLocal:2");
        Assert.Equal(eLocal.US, localized.local);
        Assert.Equal(eLocalSysInOut.eLocalSysIn, localized.Upsell);
        Assert.Equal(eBankHalf.eBankHalfOff, localized.bankhalf);
        Assert.Equal(eUseCashItem.eNone, localized.cashitem);
    }

    // ---- asset loading ----

    // What AssetLoader's download does for one bundle: the bundle file (here a folder) beside the
    // data, fetched by WWW and kept under its name.
    static void MountBundle(string name)
    {
        // The bundle is opened through a file URL on the local folder. Its asset bundle is stored
        // in the static map under the bundle's file name, which LoadCustom and LocateWWWResource
        // both consult.
        WWW www = new WWW("file://" + DataFile(name));
        AssetLoader.m_LoadWWWClasses[name] = www.assetBundle;
    }

    [Fact]
    public void TheLoaderDownloadsTheClientBundlesFromTheDataFolderAndLoadsFromThem()
    {
        // The GameObject starts inactive, so the loader's skin and manifest are set before Unity
        // runs its Awake and OnEnable.
        GameObject go = new GameObject("AssetLoaderManager");
        go.SetActive(false);
        AssetLoader loader = go.AddComponent<AssetLoader>();
        loader.pMenuSkin = new GUISkin();
        CachingManifest manifest = ScriptableObject.CreateInstance<CachingManifest>();
        // Every manifest zone list is empty, so no zone bundles are queued beyond the client's
        // own.
        manifest.m_CharacterCreation = manifest.m_CharacterSelection = manifest.m_Tutorial = manifest.m_FreeZone =
            manifest.m_FreeZoneComplete = manifest.m_PaidZone = manifest.m_PaidZoneComplete = new CachingManifest.Data[0];
        loader.m_AssetBundleManifest = manifest;
        AssetLoader.HasBaseUrl = true;
        go.SetActive(true);
        // Sixty frames give the downloads time to finish before readiness is checked.
        Engine.RunFrames(60);
        Assert.True(AssetLoader.IsReadyFor(AssetLoader.Mode.PhysicalBundle));
        TextAsset music = AssetLoader.LoadCustom("FFRShared/MusicDataStorage.txt", typeof(TextAsset), false) as TextAsset;
        Assert.Contains("Training Grounds", music.text);
    }

    [Fact]
    public void AMissingTextureComesBackAsABlankPlaceholder()
    {
        MountBundle("FFRGui.resourceFile");
        // The placeholder for no texture is 1 pixel wide.
        Texture2D dot = AssetLoader.NullTexture();
        Assert.Equal(1, dot.width);
        // A missing texture still comes back non-null. It is a separate texture named after the
        // file without its extension, not the shared placeholder.
        Texture2D tex = AssetLoader.LoadCustom("FFRGui/Common/NoSuchIcon.png", typeof(Texture2D), false) as Texture2D;
        Assert.NotNull(tex);
        Assert.Equal("NoSuchIcon", tex.name);
        Assert.NotSame(dot, tex);
    }

    [Fact]
    public void APathOutsideTheClientGroupsIsLookedForInTheLoadedBundlesTheDongUnderThePlayerFirst()
    {
        string wwwName, resourceName;
        // The map is cleared so the first lookups run with no bundle loaded.
        AssetLoader.m_LoadWWWClasses.Clear();
        // The player stands at 2.5 and 7.1 grid cells, which lies in cell (2, 7). The matching
        // dong bundle is DongResources_02_07, used further down.
        ResourceLocator.SetPosition(new Vector3(2.5f * DongLoader.GridSize, 0f, 7.1f * DongLoader.GridSize));
        ResourceLocator.LocateWWWResource("FFRShared/xdtdatas.txt", out wwwName, out resourceName);
        Assert.Equal("FFRShared.resourceFile", wwwName);
        // Carets in a resource path are read as folder separators.
        ResourceLocator.LocateWWWResource("FFRGui^Common^Dot.png", out wwwName, out resourceName);
        Assert.Equal("FFRGui/Common/Dot.png", resourceName);

        // A path that starts with a folder outside the client groups goes to the invalid bundle.
        // Mounting bundles does not change that, but a bare file name is searched for in the
        // loaded bundles.
        ResourceLocator.LocateWWWResource("Common/Dot.png", out wwwName, out resourceName);
        Assert.Equal("invalid.resourceFile", wwwName);
        MountBundle("FFRShared.resourceFile");
        MountBundle("FFRGui.resourceFile");
        ResourceLocator.LocateWWWResource("Common/Dot.png", out wwwName, out resourceName);
        Assert.Equal("invalid.resourceFile", wwwName);
        ResourceLocator.LocateWWWResource("Dot.png", out wwwName, out resourceName);
        Assert.Equal("FFRGui.resourceFile", wwwName);
        // The dong bundle is aliased to the GUI bundle's contents. It wins over FFRGui once
        // present, then it is removed so the alias does not stay mapped.
        AssetLoader.m_LoadWWWClasses["DongResources_02_07.resourceFile"] = AssetLoader.m_LoadWWWClasses["FFRGui.resourceFile"];
        ResourceLocator.LocateWWWResource("Dot.png", out wwwName, out resourceName);
        Assert.Equal("DongResources_02_07.resourceFile", wwwName);
        AssetLoader.m_LoadWWWClasses.Remove("DongResources_02_07.resourceFile");
    }

    // ---- effects ----

    [Fact]
    public void ACustomEffectSpawnsItsLayersBuiltFromTheirDefinitions()
    {
        CustomEffects.EditorMode = true;
        // LoadFromText returns 1 here, one per effect in the text.
        Assert.Equal(1, CustomEffects.LoadFromText("{\"effects\":[{\"id\":901,\"name\":\"spark\",\"scale\":2,\"speedMul\":3,\"amountMul\":2," +
            "\"layers\":[{\"name\":\"glow\",\"count\":4,\"size\":0.5,\"vel\":[0,1,0],\"trail\":true}]}]}"));
        GameObject go = CustomEffects.Spawn(901, Vector3.zero, Quaternion.identity, 0, false, null);
        EffectEmitterController emitter = go.GetComponent<EffectEmitterController>();
        Assert.Equal("spark", emitter.effectName);
        GameObject layer = emitter.particles[0].particlePrefab;
        ParticleEmitterController pec = layer.GetComponent<ParticleEmitterController>();
        // Worked numbers: size 0.5 times scale 2 is 1, velocity y 1 times speedMul 3 is 3, and
        // count 4 times amountMul 2 is 8.
        Assert.Equal(1f, pec.initialSize);
        Assert.Equal(new Vector3(0f, 3f, 0f), pec.initVelocity);
        Assert.Equal(8f, pec.numberPerGeneration);
        Assert.NotNull(layer.GetComponent<ParticleTrailController>());
        Assert.NotNull(layer.GetComponent<ParticleRenderer>().material);
        // The same definition's spawns share one template.
        Assert.Same(layer, CustomEffects.Spawn(901, Vector3.zero, Quaternion.identity, 0, false, null).GetComponent<EffectEmitterController>().particles[0].particlePrefab);
        // The definition is removed and editor mode is turned off again, so neither carries over
        // to later tests.
        CustomEffects.RemoveDef(901);
        CustomEffects.EditorMode = false;
    }

    // The client's own particle system, one-shot and self-destructing at its default rate: the rate builds up one
    // particle, which lives its lifetime (1 to 2 s) with no other after it, and then the system goes.
    [Fact]
    public void AOneShotParticleSystemEmitsItsBurstThenDestroysItself()
    {
        GameObject host = new GameObject("burst");
        FFRParticleSystem burst = CnComponentManager.AddCnComponent<FFRParticleSystem>(host);
        burst.oneShot = burst.autoDestruct = true;
        // The live particle list is private, so it is read through reflection. The list object is
        // then observed as frames run.
        var live = (System.Collections.IList)typeof(FFRParticleSystem).GetField("particles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(burst);
        Engine.RunFrames(30);
        Assert.True(host != null);
        Assert.Single(live);
        Engine.RunFrames(40);
        Assert.Single(live);
        Engine.RunFrames(100);
        Assert.True(host == null);
    }

    // ---- EP triggers ----

    static Waypoint Point(Vector3 at, Waypoint next)
    {
        GameObject go = new GameObject("waypoint");
        go.transform.position = at;
        Waypoint w = go.AddComponent<Waypoint>();
        w.next = next;
        return w;
    }

    [Fact]
    public void ARopeRunsAlongItsChainOfWaypoints()
    {
        // The chain runs (0,0,0) to (3,0,4) to (6,0,8). That is two segments of length 5 each, for
        // a total of 10.
        Waypoint c = Point(new Vector3(6f, 0f, 8f), null);
        Waypoint a = Point(Vector3.zero, Point(new Vector3(3f, 0f, 4f), c));
        EpRopeTrigger rope = new GameObject("rope").AddComponent<EpRopeTrigger>();
        rope.head = a;
        Assert.Equal(10f, rope.GetTotalLength(), 3);
        Vector3 at = Vector3.zero, along = Vector3.zero;
        // At distance 7 the point is 2 units, or 0.4, into the second segment. That gives x = 3 +
        // 0.4 × 3 = 4.2 and z = 4 + 0.4 × 4 = 5.6.
        Assert.True(rope.GetLengthPosition(7f, 10f, ref at, ref along));
        Assert.Equal(4.2f, at.x, 3);
        Assert.Equal(5.6f, at.z, 3);
    }

    // ---- controls ----

    [Fact]
    public void ThePadSetupBindsTheNextFreePadButtonToTheChosenAction()
    {
        // The pad map is reset before and after the test so its bindings do not leak into other
        // tests.
        ConfigurableInput.ResetPadMap();
        Program.ScriptScene("ConfigurableInputTest");
        StringWriter shown = new StringWriter();
        Program.Run(new StringReader("click JoystickButton3\nkey JoystickButton5\nkey JoystickButton11\nshow\n"), shown);
        // The first button pressed belongs to another action and is refused.
        Assert.True(ConfigurableInput.bSameKey);
        Assert.Equal("JoystickButton11", ConfigurableInput.GetPadKeyName(ConfigurableInput.Key.Inventory));
        // The refused button stays bound to switching weapons, and the next press goes to the
        // inventory.
        Assert.Equal("JoystickButton5", ConfigurableInput.GetPadKeyName(ConfigurableInput.Key.SwitchWeapon));
        Assert.Contains("JoystickButton11", shown.ToString());
        ConfigurableInput.bSameKey = false;
        ConfigurableInput.ResetPadMap();
    }

    // ---- map overlay ----

    static Texture2D Lightmap(float light)
    {
        // A uniform 16×16 lightmap at the given brightness.
        Texture2D lm = new Texture2D(16, 16);
        for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++) lm.SetPixel(x, y, new Color(light, light, light));
        return lm;
    }

    [Fact]
    public void AnOverlayDeletesAndMovesPropsAndTheirShadowsOnTheLightmapFollow()
    {
        GameObject dong = new GameObject("Map_01_01");
        Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
        terrain.transform.parent = dong.transform;
        // The terrain is 16 units wide with a 16-texel lightmap, so a texel's coordinates line up
        // with world units. Texels around (5,5) and (10,10) lie under the two props.
        terrain.terrainData = new TerrainData { size = new Vector3(16f, 1f, 16f), lightmap = Lightmap(0.8f) };
        GameObject deleted = new GameObject("rock"), moved = new GameObject("tree");
        deleted.transform.parent = dong.transform;
        moved.transform.parent = dong.transform;
        deleted.transform.position = new Vector3(5f, 0f, 5f);
        moved.transform.position = new Vector3(10f, 0f, 10f);
        Texture2D lm = terrain.terrainData.lightmap;
        // The baked shadows under both props.
        foreach (int t in new[] { 4, 5, 9, 10 }) foreach (int u in new[] { 4, 5, 9, 10 }) lm.SetPixel(t, u, new Color(0.3f, 0.3f, 0.3f));

        // The test expects overlay id 1 to reach the rock and id 2 to reach the tree.
        MapOverlay.ApplyText(dong.transform, "{\"ops\":[{\"op\":\"delete\",\"id\":\"1\"},{\"op\":\"move\",\"id\":\"2\",\"pos\":[12,0,3]}]}", "Map_01_01");
        // One frame passes before checking, because Unity's Destroy takes effect only at the end
        // of a frame.
        Engine.RunFrames(1);

        Assert.True(deleted == null);
        Assert.Equal(new Vector3(12f, 0f, 3f), moved.transform.localPosition);
        // The rock's shadow and the tree's old shadow are restored to the base 0.8.
        Assert.Equal(0.8f, lm.GetPixel(4, 4).r, 3);
        Assert.Equal(0.8f, lm.GetPixel(10, 10).r, 3);
        // The moved tree's new spot (12, 3) darkens texel (11, 2) to 0.8 × 0.6 = 0.48.
        Assert.Equal(0.8f * 0.6f, lm.GetPixel(11, 2).r, 3);
    }

    // ---- music ----

    [Fact]
    public void TheMusicControllerLoadsItsZonesFromTheDataFile()
    {
        MountBundle("FFRShared.resourceFile");
        MusicController.mc = null;
        MusicController music = new GameObject("Music").AddComponent<MusicController>();
        // Two frames allow the controller to load its data file from the mounted shared bundle.
        Engine.RunFrames(2);
        Assert.NotNull(music.musicDataStorage);
        Assert.Equal(new[] { "Lobby", "Training Grounds", "Training Room" }, music.musicDataStorage.musicDatas.Select(d => d.name));
        // Each entry's index is its list position, so the third entry has index 2.
        Assert.Equal(2, music.musicDataStorage.musicDatas[2].index);
        Assert.Equal("wind.ogg", music.musicDataStorage.ambientDatas[0].fileName);
    }

    // A staff player warps past the music zones and sends "/announce 0 12 10 -wind.ogg-" (music on loop): the
    // announced track plays on the music source.
    [Fact]
    public void AMusicAnnouncementPlaysItsTrackWhereNoZoneHasMusic()
    {
        // The account "gm" is made staff in the server settings, so the warp and announce commands
        // are allowed.
        using (ClientRun run = new ClientRun(new GameServer.ServerSettings { StaffAccounts = { "gm" } }))
        {
            run.EnterWorld("gm", "Gil", "Marsh");
            WindowTests.Say("/warp 17 1");
            // Warping to 17 1 puts the player at x 8960, which is past the music zones.
            Assert.Equal(8960f, UserContainer.GetPlayer().position.x, 0);
            WindowTests.Say("/announce 0 12 10 -wind.ogg-");
            Engine.RunFrames(100);
            AudioSource music = MusicController.mc.transform.Find("MusicSource").GetComponent<AudioSource>();
            Assert.True(music.isPlaying, "the announced track plays");
            Assert.Equal("wind", music.clip.name);
            // The log must show no index error while the announced track is played.
            Assert.DoesNotContain("IndexOutOfRange", run.Log.ToString());
        }
    }

    static MusicDataStorage.SoundData Zone(int instance, params float[] xy)
    {
        MusicDataStorage.SoundData d = new MusicDataStorage.SoundData { bInstanceFlag = instance };
        // The flat list is read as x,y pairs. The division discards a trailing odd value.
        d.points = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
        return d;
    }

    [Fact]
    public void AZoneHoldsAPointInsideItsOutlineOnlyWhenTheInstanceFlagMatches()
    {
        MusicDataStorage.SoundData square = Zone(0, 0, 0, 10, 0, 10, 10, 0, 10);
        Assert.True(square.Contains(new Vector2(5, 5), false));
        Assert.False(square.Contains(new Vector2(15, 5), false));
        // A zone with flag 0 holds the point only when asked outside an instance. Flag 1 holds it
        // inside one, and flag 2 does not.
        Assert.False(square.Contains(new Vector2(5, 5), true));
        Assert.True(Zone(1, 0, 0, 10, 0, 10, 10, 0, 10).Contains(new Vector2(5, 5), true));
        Assert.False(Zone(2, 0, 0, 10, 0, 10, 10, 0, 10).Contains(new Vector2(5, 5), true));
    }

    [Fact]
    public void AConcaveZoneLeavesOutItsNotch()
    {
        // A U shape: the notch between the arms is outside.
        MusicDataStorage.SoundData u = Zone(0, 0, 0, 30, 0, 30, 30, 20, 30, 20, 10, 10, 10, 10, 30, 0, 30);
        // In the U shape, (5,20) lies in the left arm and (15,20) in the notch between the arms.
        // The point (15,5) lies in the base below the notch.
        Assert.True(u.Contains(new Vector2(5, 20), false));
        Assert.False(u.Contains(new Vector2(15, 20), false));
        Assert.True(u.Contains(new Vector2(15, 5), false));
    }

    // ---- options ----

    [Fact]
    public void SoundOptionsAreSavedAndReadBackThroughPlayerPrefs()
    {
        cnOption.soundOption.fMusicVolume = 0.25f;
        cnOption.soundOption.bAmbientVolume = false;
        cnOption.soundOption.Save();
        // A fresh option object reads the values back, so they must have passed through
        // PlayerPrefs rather than shared memory.
        cnOption.cnSoundOption read = new cnOption.cnSoundOption();
        read.Load();
        Assert.Equal(0.25f, read.fMusicVolume);
        Assert.False(read.bAmbientVolume);
    }

    [Fact]
    public void AFlagStoredAsAnythingButTrueReadsFalseAndAMissingOneTakesTheDefault()
    {
        PlayerPrefs.SetString("P004 flag", "yes");
        // A stored "yes" reads as false, even though the default is true.
        Assert.False(cnOption.GetValue("P004 flag", true));
        PlayerPrefs.DeleteKey("P004 flag");
        Assert.True(cnOption.GetValue("P004 flag", true));
        cnOption.SetValue("P004 flag", true);
        // SetValue stores the flag as the lowercase string "true".
        Assert.Equal("true", PlayerPrefs.GetString("P004 flag"));
    }

    [Fact]
    public void AStoredLevelOutsideTheEnumComesBackUnnamed()
    {
        PlayerPrefs.SetInt("P004 detail", 9);
        // Stored level 9 is returned as a cast enum value rather than replaced by the default.
        Assert.Equal((cnOption.DetailLevel)9, cnOption.GetValue("P004 detail", cnOption.DetailLevel.Balanced));
    }

    // ---- the .xdt format ----

    static byte[] Xdt(int format, byte[] types, params object[][] rows)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        // The header is 32 zero bytes, then the format, table version 7, six zero ints, the type
        // count with one byte per column type, and the row count. The values follow row by row.
        w.Write(new byte[32]);
        w.Write(format);
        w.Write(7);
        for (int i = 0; i < 6; i++) w.Write(0);
        w.Write(types.Length);
        w.Write(types);
        w.Write(rows.Length);
        foreach (object[] row in rows)
            foreach (object v in row)
            {
                if (v is int) w.Write((int)v);
                else if (v is float) w.Write((float)v);
                else if (v is byte[]) { w.Write(((byte[])v).Length); w.Write((byte[])v); }
                else { string s = (string)v; w.Write(s.Length); w.Write(System.Text.Encoding.Unicode.GetBytes(s)); }
            }
        return m.ToArray();
    }

    static AssetData.Reader Read(byte[] xdt)
    {
        // LoadFile reads from a path, so the bytes go to a temporary file. The file is deleted in
        // the finally block once the reader has loaded it.
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, xdt);
        try
        {
            AssetData.Reader reader = new AssetData.Reader();
            Assert.True(reader.LoadFile(new XDT(), file));
            return reader;
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void AnXdtTableIsReadRowByRowInTheTypesItsHeaderNames()
    {
        AssetData.Reader r = Read(Xdt(3, new byte[] { 1, 2, 3, 4 },
            new object[] { 5, 1.5f, System.Text.Encoding.ASCII.GetBytes("abc"), "wide" },
            new object[] { 6, 2.5f, new byte[0], "" }));
        Assert.Equal(7, r.m_iTableVersion);
        Assert.Equal(2, r.m_iTableSize);
        // Type codes 1 to 4 come back named as int, float, string and wstring.
        Assert.Equal(new[] { "int", "float", "string", "wstring" }, r.m_FieldNameArray);
        Assert.Equal(new object[] { 5, 1.5f, "abc", "wide" }, r[0].DataField.ToArray());
        // Empty strings read as the text "null".
        Assert.Equal(new object[] { 6, 2.5f, "null", "null" }, r[1].DataField.ToArray());
    }

    [Fact]
    public void AnXdtFileOfTheOldFormatIsRefused()
    {
        string file = Path.GetTempFileName();
        // The same layout with format 2 instead of 3 makes LoadFile return false.
        File.WriteAllBytes(file, Xdt(2, new byte[] { 1 }, new object[] { 1 }));
        try { Assert.False(new AssetData.Reader().LoadFile(new XDT(), file)); }
        finally { File.Delete(file); }
    }

    [Fact]
    public void TheExportReachesTheServerTheDataFolderNames()
    {
        // The server comes from the trimmed contents of XDB/address.txt, and the database is XDB.
        Assert.StartsWith("Server=" + File.ReadAllText(DataFile("XDB/address.txt")).Trim() + ";Database=XDB;", XDB.GetConnectionString());
    }

    [Fact]
    public void EveryTableTheExportListsHasAVersion()
    {
        // Each table named by XDT must report a version above zero from XDB. The table name is the
        // failure message.
        foreach (string table in new XDT().Table)
            Assert.True(XDB.GetTableVersion(table) > 0, table);
    }
}
