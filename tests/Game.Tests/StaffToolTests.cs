// The staff tools reached from the start: the staff commands of the chat answered by the stand-in game server, the
// map editor (F9) placing, moving, undoing and saving a prop, and the editors a launcher's type opens.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StaffCommandTests : ClientRun
{
    public StaffCommandTests() : base(new GameServer.ServerSettings { StaffAccounts = { "gm" } }) { }

    // /motd and /announce show for the player and come to a second player in the shard, /summon's NPC enters, /warp
    // moves the player to the cell's middle, /eff 7 plays its (blank) effect, and /kick_n ends the named player's game.
    [Fact]
    public void TheStandInAnswersEachStaffCommandAsTheClientReadsIt()
    {
        EnterWorld("gm", "Gil", "Marsh");
        using (var kim = new SecondClient())
        {
            kim.Enter(Server.Port, "kim");
            WindowTests.Say("/motd 0 -welcome all-");
            Assert.Contains(Host.LastFrameTexts, t => t.EndsWith("System: welcome all"));
            Assert.Equal("welcome all", kim.Receive(0x310000D1).GetStructT<sP_FE2CL_PC_MOTD_LOGIN>(0).szSystemMsg);
            WindowTests.Say("/announce 0 0 10 -server going down-");
            Assert.Contains("server going down", Host.LastFrameTexts);
            Assert.Equal("server going down", kim.Receive(0x310000C2).GetStructT<sP_FE2CL_ANNOUNCE_MSG>(0).szAnnounceMsg);
            WindowTests.Say("/summon 3");
            Assert.NotNull(NpcContainer.SearchNpc(1));
            WindowTests.Say("/warp 12 3");
            Engine.RunFrames(20);
            Assert.Equal(1792f, UserContainer.GetPlayer().position.z, 0);
            WindowTests.Say("/eff 7");
            Assert.NotNull(GameObject.Find("ES[7](Clone)"));
            WindowTests.Say("/kick_n kim Lee");
            Assert.Equal(1, kim.Receive(0x31000005).GetStructT<sP_FE2CL_REP_PC_EXIT_SUCC>(0).iExitCode);
            // The start's own player kicked: its game ends and the page takes it out, ending the run.
            WindowTests.Say("/kick_n Gil Marsh");
            Assert.True(Engine.QuitRequested);
        }
    }

    // The commands on another player, a second in the shard: /chinfo counts each channel's players, /chwarp takes the
    // player into the second's channel (where it sees that one; /chnum tells it), /warptopc to the second, /locate_n shows
    // where the second stands; /teleportXYZ_n, /teleport2me_i and /unstick_n move the second's start, /mute_n_on mutes it.
    // The player muted itself (/mute_i_on) sends no chat until /mute_i_off.
    [Fact]
    public void TheCommandsOnAnotherPlayerMoveLocateAndMuteIt()
    {
        EnterWorld("gm", "Gil", "Marsh");
        using (var kim = new SecondClient())
        {
            int kimId = kim.Enter(Server.Port, "kim").iID;
            kim.Send(0x1300008C, new sP_CL2FE_REQ_PC_WARP_CHANNEL { iChannelNum = 2 });
            kim.Receive(0x310001EA);
            kim.Send((uint)E_eTYPE.CL2FE_REQ_PC_STOP, new sP_CL2FE_REQ_PC_STOP { iX = 650000, iY = 130000 });
            WindowTests.Say("/chinfo");
            Assert.Contains(Host.LastFrameTexts, t => t.Contains("\n2 channel cur user: 1\n"));
            Assert.Null(UserContainer.SearchPlayer(kimId));
            WindowTests.Say("/chwarp 2");
            WindowTests.Say("/chnum");
            Assert.Contains(Host.LastFrameTexts, t => t.EndsWith("current channel: 2"));
            Assert.NotNull(UserContainer.SearchPlayer(kimId));
            WindowTests.Say("/warptopc " + kimId);
            Engine.RunFrames(20);
            Assert.Equal(6500f, UserContainer.GetPlayer().position.x, 0);
            Assert.Equal(1300f, UserContainer.GetPlayer().position.z, 0);
            WindowTests.Say("/locate_n kim Lee");
            Assert.Contains(Host.LastFrameTexts, t => t.StartsWith("UID: ") && t.Contains("Name: kim Lee Shard: 2") && t.EndsWith("Pos: 6500,1300,0"));
            Host.Click("OKAY");
            WindowTests.Say("/teleportXYZ_n 6600 1400 0 kim Lee");
            Assert.Equal(660000, kim.Receive(0x31000031).GetStructT<sP_FE2CL_REP_PC_GOTO_SUCC>(0).iX);
            WindowTests.Say("/teleport2me_i " + kimId);
            Assert.Equal(130000, kim.Receive(0x31000031).GetStructT<sP_FE2CL_REP_PC_GOTO_SUCC>(0).iY);
            WindowTests.Say("/unstick_n kim Lee");
            Assert.Equal(128000, kim.Receive(0x31000031).GetStructT<sP_FE2CL_REP_PC_GOTO_SUCC>(0).iY);
            WindowTests.Say("/mute_n_on kim Lee");
            Assert.Equal(64, kim.Receive(0x310000C3).GetStructT<sP_FE2CL_REP_PC_SPECIAL_STATE_SWITCH_SUCC>(0).iSpecialState);
            int id = ((Status)UserContainer.GetPlayer().GetComponent(typeof(Status))).iID;
            WindowTests.Say("/mute_i_on " + id);
            int chats = Count(Request(0x13000007));
            WindowTests.Say("hello");
            Assert.Equal(chats, Count(Request(0x13000007)));
            WindowTests.Say("/mute_i_off " + id);
            WindowTests.Say("hello");
            Assert.Equal(chats + 1, Count(Request(0x13000007)));
        }
    }
}

// The staff commands on the world and the staff member's own state, with the monster three steps ahead, the NPC group
// of two monsters, and mission 1's task (its reward 100 taros).
public class StaffWorldCommandTests : ClientRun
{
    public StaffWorldCommandTests() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "gm" },
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 3, Type = 2, HP = 500, X = 640000, Y = 127700 } },
        NpcGroups = { new GameServer.ServerSettings.NpcGroupSetting { Id = 1, Members = { 2, 2 } } },
        Tasks = { new GameServer.ServerSettings.TaskSetting { Id = 1, EnemyType = 2, Kills = 1, Taros = 100, Mission = 1 }, new GameServer.ServerSettings.TaskSetting { Id = 2, Mission = 2 } },
    }) { }

    // /unsummon takes the monster the target panel shows out of the world; /groupsummon's two monsters and /summonshiny's
    // shiny enter; /gmmarker, /invisible and /invulnerable set the player's special state and a second player sees it.
    [Fact]
    public void TheSummonsAndTheOwnStatesAreAnswered()
    {
        EnterWorld("gm", "Gil", "Marsh");
        using (var kim = new SecondClient())
        {
            kim.Enter(Server.Port, "kim");
            WindowTests.Say("/unsummon");
            Assert.Equal(-1, Server.NpcHP(3));
            for (int i = 0; i < 300 && NpcContainer.SearchNpc(3) != null; i++) Engine.Frame();
            Assert.Null(NpcContainer.SearchNpc(3));
            WindowTests.Say("/groupsummon 1");
            Assert.Equal(500, Server.NpcHP(2)); // the first two ids (none left), at the HP of the settings' monster of their type
            Assert.NotNull(NpcContainer.SearchNpc(1));
            Assert.NotNull(NpcContainer.SearchNpc(2));
            WindowTests.Say("/summonshiny 1");
            Assert.Single(((cnShinyContainer)UnityEngine.Object.FindObjectOfType(typeof(cnShinyContainer))).GetMember());
            var me = (Status)UserContainer.GetPlayer().GetComponent(typeof(Status));
            int seen = 0;
            foreach (string command in new[] { "/gmmarker", "/invisible", "/invulnerable" })
            {
                WindowTests.Say(command);
                seen = kim.Receive(0x310000C4).GetStructT<sP_FE2CL_PC_SPECIAL_STATE_CHANGE>(0).iSpecialState;
            }
            Assert.Equal(7, me.iSpecialState);
            Assert.Equal(7, seen);
            WindowTests.Say("/gmmarker");
            Assert.Equal(6, me.iSpecialState);
        }
    }

    // /rateT sets the quests' taros rate, which /rateF's answer lists; /task ends the task in play at once, its reward
    // at that rate, and /mission clears the mission whose task is in play; /nanoskill gives a nano a power, /nano_equip
    // puts it in a slot and /nano_active summons it.
    [Fact]
    public void TheRateTaskMissionAndNanoCommandsAreAnswered()
    {
        EnterWorld("gm", "Gil", "Marsh");
        var me = (cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus));
        WindowTests.Say("/rateT 2 150");
        WindowTests.Say("/rateF");
        Assert.Contains(Host.LastFrameTexts, t => t.EndsWith("RewardRate Quest Taros: 150, FF: 100"));
        int taros = me.iTaros;
        CnEvent.SendEvent(new CnEvent(12, 5) { [0] = 1 });
        Assert.True(Reached("-> 0x3100001C sP_FE2CL_REP_PC_TASK_START_SUCC"));
        WindowTests.Say("/task 1");
        Assert.Equal(taros + 150, me.iTaros);
        var missions = cnMissionManager.Instance();
        CnEvent.SendEvent(new CnEvent(12, 5) { [0] = 2 });
        for (int i = 0; i < 100 && missions.m_ActivateMissionList.Count == 0; i++) Engine.Frame();
        WindowTests.Say("/mission 2");
        Assert.Equal(2, missions.m_CompleteMissionList.Count);
        Assert.Empty(missions.m_ActivateMissionList);
        TuneTheFirstNano();
        WindowTests.Say("/nanoskill 1 2");
        Assert.Equal(2, me.aNanoBank[1].iSkillID);
        WindowTests.Say("/nano_equip 1 1");
        Assert.Equal(1, me.iNanoSlot[1]);
        WindowTests.Say("/nano_active 1");
        Assert.Equal(1, ((cnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarStatus))).iCurActiveNanoSlot);
    }
}

public class MapEditorTests : ClientRun
{
    public MapEditorTests() : base(new GameServer.ServerSettings { StaffAccounts = { "gm" } }) { }

    static void Keys(params string[] keys)
    {
        foreach (string k in keys) Host.Key(k);
        Engine.RunFrames(5);
    }

    // F9 in the world: the crate of the map picked in the editor's prop list, moved with an arrow key held, the move
    // undone, a clone placed, the catalog's prop listed; Save's overlay, which the start as the page writes to the
    // stand-in's /ff/ folder, shows the placed prop in a new start's editor.
    [Fact]
    public void TheMapEditorPlacesMovesUndoesAndSavesAProp()
    {
        // The stand-in's web folder (/ff/), where the start, as the editor's page, writes what Save sends.
        string web = Path.Combine(Path.GetTempPath(), "h7web" + Guid.NewGuid().ToString("N"));
        Server.WebFolder = OverlayPage.Folder = web;
        EnterWorld("gm", "Gil", "Marsh");
        Host.Key("F9");
        Assert.True(Until("MAP EDITOR   Map_12_03   [LOADED]", 200));
        Engine.RunFrames(20); // the editor's own start follows its first frames
        Host.Click("Refresh");
        Assert.True(Until("crate  [1]", 10));
        Host.Click("crate  [1]");
        Engine.RunFrames(5);
        Transform crate = GameObject.Find("Map_12_03").transform.Find("crate");
        Vector3 start = crate.position;
        for (int i = 0; i < 10; i++) { Host.Key("up"); Engine.Frame(); } // held: one move, one undo step
        Engine.RunFrames(2);
        Assert.True(crate.position.x > start.x + 1f, "the arrow key moves the picked prop");
        Keys("left ctrl", "z");
        Assert.Equal(start, crate.position);
        Keys("left ctrl", "d");
        Assert.NotNull(GameObject.Find("Map_12_03").transform.Find("add:0"));
        Host.Click("Palette");
        Engine.RunFrames(2);
        Host.Click("All props");
        Assert.True(Until("ALL PROPS  (1)", 20));
        Keys("left ctrl", "s");
        Assert.Contains("\"id\":\"add:0\"", File.ReadAllText(Path.Combine(web, "overlays", "Map_12_03.json")));

        // A new start: the player warps away, so that F9's editor loads Map_12_03 anew, with its saved overlay.
        EndClient();
        EnterWorld("gm");
        WindowTests.Say("/warp 14 14");
        Engine.RunFrames(100);
        Host.Key("F9");
        Assert.True(Until("MAP EDITOR   Map_12_03   [LOADED]", 300));
        Engine.RunFrames(20);
        Host.Click("Refresh");
        Engine.RunFrames(5);
        Assert.True(Host.LastFrameTexts.Exists(t => t.StartsWith("add:0  [")), "the new start's editor lists the placed prop");
        Directory.Delete(web, true);
    }
}

public class LaunchTypeTests
{
    // A launcher of type 3 or 4 starts the map or the effect editor before any login; the map editor's dong loads (its
    // bundles named in the login host's manifest, the stand-in's /ff/), the effect editor's stage (a primitive's
    // renderer) stands.
    [Theory]
    [InlineData(3, "MAP EDITOR   Map_12_03")]
    [InlineData(4, "EFFECT EDITOR")]
    public void ALaunchersTypeStartsItsEditor(int type, string title)
    {
        using (new ClientRun())
        {
            ClientScene.LaunchType = type;
            try
            {
                ClientScene.Build();
                Assert.True(ClientRun.Until(title, 300) || Host.LastFrameTexts.Exists(t => t.StartsWith(title)), "the editor draws its title");
                Engine.RunFrames(20);
                Assert.True(type == 3 ? ClientRun.Until(title + "   [LOADED]", 300) : GameObject.Find("FxEditorGround").GetComponent(typeof(MeshRenderer)) != null);
            }
            finally { ClientScene.LaunchType = 1; }
        }
    }
}

public class EditorTests
{
    // A launcher's editor on a run whose /ff/ web folder is a new folder holding the stand-in's bundle manifest, where
    // Save writes.
    static void Launch(int type, Action<string> job)
    {
        using (ClientRun run = new ClientRun())
        {
            string web = Path.Combine(Path.GetTempPath(), "h43web" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(web);
            File.Copy(Path.Combine(run.Server.WebFolder, "bundleManifest.json"), Path.Combine(web, "bundleManifest.json"));
            run.Server.WebFolder = OverlayPage.Folder = web;
            ClientScene.LaunchType = type;
            try { ClientScene.Build(); job(web); }
            finally { ClientScene.LaunchType = 1; Directory.Delete(web, true); }
        }
    }

    static void Tab(int times)
    {
        for (int i = 0; i < times; i++) { Host.Key("tab"); Engine.RunFrames(2); }
    }

    // The picked crate in Scale mode: its X handle dragged to the right scales it along X; then its Y rotation typed in
    // its field (Tab from field to field: the prop list's filter, Pos, Rot) applies.
    [Fact]
    public void TheMapEditorScalesThePickedPropByAHandleAndAppliesATypedRotation()
    {
        Launch(3, web =>
        {
            Assert.True(ClientRun.Until("MAP EDITOR   Map_12_03   [LOADED]", 600));
            Engine.RunFrames(20);
            Host.Click("Refresh");
            Engine.RunFrames(5);
            Host.Click("crate  [1]");
            Engine.RunFrames(5);
            Transform crate = GameObject.Find("Map_12_03").transform.Find("crate");
            Host.Click("Mode: Move");
            Engine.RunFrames(2);
            Host.Click("Mode: Rotate");
            Engine.RunFrames(2);
            Host.Drag("530 516", "600 516");
            Engine.RunFrames(5);
            Assert.True(crate.localScale.x > 1.5f && crate.localScale.y == 1f, "the X handle scales the crate along X");
            Tab(6);
            Host.Type("45");
            Engine.RunFrames(2);
            Host.Click("Apply");
            Engine.RunFrames(2);
            Assert.Equal(45f, crate.localEulerAngles.y, 2);
        });
    }

    // The NPCs tab on the dong the settings' NPCs stand in (typed in the Maps panel; a press in the view drops the
    // field's focus): the shipped NPCs.json's NPCs are listed, one picked is moved and Save writes its new place.
    [Fact]
    public void TheMapEditorsNpcsTabListsTheNpcsAndSavesOneMoved()
    {
        Launch(3, web =>
        {
            Assert.True(ClientRun.Until("MAP EDITOR   Map_12_03   [LOADED]", 600));
            Engine.RunFrames(20);
            Host.Click("Maps");
            Engine.RunFrames(5);
            Tab(2);
            Host.Type("12_02");
            Engine.RunFrames(2);
            Host.Click("Go to typed");
            Assert.True(ClientRun.Until("MAP EDITOR   Map_12_02   [LOADED]", 300));
            Host.Drag("900 600", "900 600");
            Host.Click("NPCs");
            Engine.RunFrames(100);
            Host.Click("NPCs");
            Assert.True(ClientRun.Until("#17  Gatekeeper", 20));
            Host.Click("#12  Pilot");
            Engine.RunFrames(5);
            for (int i = 0; i < 10; i++) { Host.Key("up"); Engine.Frame(); }
            Engine.RunFrames(5);
            Host.Key("left ctrl");
            Host.Key("s");
            Engine.RunFrames(100);
            Assert.Contains("\"12\":{\"iNPCType\":5,\"iX\":640200,", File.ReadAllText(Path.Combine(web, "overlays", "NPCs.json")));
        });
    }

    // The effect editor's Game tab lists the data's effects (ES[7], ES[742]); ES 7 copied as a new effect is saved.
    [Fact]
    public void TheEffectEditorListsTheGamesEffectsAndSavesOneCopiedAsNew()
    {
        Launch(4, web =>
        {
            Assert.True(ClientRun.Until("Game (2)", 600));
            Host.Click("Game (2)");
            Engine.RunFrames(10);
            Host.Click("ES 7");
            Engine.RunFrames(30);
            Host.Click("Copy as NEW effect (original untouched)");
            Assert.True(ClientRun.Until("My Effects (1)", 30));
            Host.Key("left ctrl");
            Host.Key("s");
            Engine.RunFrames(30);
            Assert.Contains("\"name\":\"ES7 copy\"", File.ReadAllText(Path.Combine(web, "overlays", "effects.json")));
        });
    }
}
