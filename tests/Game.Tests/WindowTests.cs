// The windows of the world (Server Info, Activities, ...), reached through the start, the login road and the stand-in
// game server started in the test.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One world for the class: a character of the stand-in's (a staff account's), entered through the client's road once.
public class WorldFixture : ClientRun
{
    public WorldFixture() : base(Settings())
    {
        try
        {
            EnterWorld("wen", "Wen", "Dee");
            // The unpaid account's offer may come first (by its timer); the player goes on playing.
            for (int i = 0; i < 300 && !Host.LastFrameTexts.Contains("ALL"); i++)
            {
                if (Host.LastFrameTexts.Contains("CONTINUE PLAYING")) Host.Click("CONTINUE PLAYING");
                Engine.Frame();
            }
            Assert.Contains("ALL", Host.LastFrameTexts);
        }
        catch { Dispose(); throw; }
    }

    // The attendance event of the stand-in's setting file; ten slimes three steps ahead of the players' start (facing
    // -y), each down in one hit, each giving 10 taros and 20 fusion matter, and the slimes' monster card, on which the
    // other account's Ola Vee has nine kills.
    static GameServer.ServerSettings Settings()
    {
        var settings = new GameServer.ServerSettings
        {
            StaffAccounts = { "wen" },
            Players = { new GameServer.ServerSettings.PlayerSetting { Id = "ola", Password = "secret", FirstName = "Ola", LastName = "Vee", CardKills = { { 1, 9 } } } },
            MonsterCards = { new GameServer.ServerSettings.MonsterCardSetting { CardId = 1, NpcType = 2, KillsRequired = 10, ItemType = 9, ItemId = 1 } },
            KillRewards = { new GameServer.ServerSettings.KillRewardSetting { NpcType = 2, Taros = 10, FusionMatter = 20 } },
            Attendance = GameServer.ServerSettings.Load(Path.Combine(Application.dataPath, "..", "..", "stubs", "GameServer", "gameserver.json")).Attendance,
        };
        for (int id = 1; id <= 10; id++)
            settings.Npcs.Add(new GameServer.ServerSettings.NpcSetting { Id = id, Type = 2, HP = GameServer.GameService.HitDamage, X = 640000, Y = 127700 });
        return settings;
    }
}

public class WindowTests : IClassFixture<WorldFixture>
{
    readonly WorldFixture w;
    public WindowTests(WorldFixture w) { this.w = w; }

    // The window's close button (an image) hides it. Its handler wires the button when it starts, 0.1 s after the
    // window is first shown (CnComponentProxy defers Start): a click before then is lost, as in the game.
    static void Close<T>() where T : CnBehaviour
    {
        Engine.RunFrames(10);
        Host.Click("close_normal");
        for (int i = 0; i < 20 && Helpers.GuiHelper.GetGUI<T>().GameObject.activeSelf; i++) Engine.Frame();
        Assert.False(Helpers.GuiHelper.GetGUI<T>().GameObject.activeSelf);
    }

    // GameFrame shows both on PC_ENTER_SUCC: Server Info draws the server's clock and the players in the world (the
    // stand-in's live check, which the client answers), Activities starts once shown and finds the Attendance window it opens.
    [Fact]
    public void ServerInfoAndActivitiesShowOnEntering()
    {
        Engine.RunFrames(20);
        int clock = Host.LastFrameTexts.FindIndex(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^\d\d:\d\d$"));
        Assert.True(clock >= 0, "the clock");
        Assert.Equal("1", Host.LastFrameTexts[clock + 1]);
        Assert.True(w.Logged(ClientRun.Request(0x13000075)), "the live check answered");
        var activities = Helpers.GuiHelper.GetGUI<PriteLio.ActivitiesGui.ActivitiesGui>();
        Assert.True(activities.GameObject.activeInHierarchy);
        // Its handler reads the Attendance window each frame, without error once started.
        int seen = w.Log.ToString().Length;
        Engine.RunFrames(10);
        Assert.DoesNotContain("RenderHandler:", w.Log.ToString().Substring(seen));
    }

    // The feature bar (bottom right) set up while the bundles still load starts 0.1 s later, before its buttons exist;
    // once they have loaded, its settings button (an image) opens the Settings mode.
    [Fact]
    public void TheFeatureBarStartedBeforeItsButtonsLoadedOpensTheSettings()
    {
        var bar = CnComponentManager.AddCnComponent<PriteLio.FeatureMenuGui.FeatureMenuGui>(new GameObject("FeatureMenu"), Enums.GUIType.UI);
        try
        {
            Cached.BundlesReady = false;
            bar.SetupGUI();
            Engine.RunFrames(10);
            Cached.BundlesReady = true;
            Engine.RunFrames(40);
            Host.Click("settingsicon");
            Engine.RunFrames(10);
            Assert.Equal(12, GameFrame.Instance().iCurMode);
            HudTests.BackToTheWorld();
        }
        finally
        {
            Cached.BundlesReady = true;
            UnityEngine.Object.Destroy(bar.GameObject);
        }
    }

    // The Activities' leaderboard button (an image) opens Ranking, whose page and first player come from the stand-in;
    // its close button hides it (once the window has started, 0.1 s after it is first shown: see Close).
    [Fact]
    public void RankingOpensFromActivitiesAndClosesOnItsButton()
    {
        Engine.RunFrames(20);
        Host.Click("dexboard_btn_n");
        Assert.True(WorldFixture.Until("FENVALIO LEADERBOARD"));
        Assert.True(WorldFixture.Until("Wen Dee"), "the page's player");
        Assert.True(w.Reached("-> 0x31000138 sP_FE2CL_REP_RANKING_PAGE"));
        Assert.True(w.Reached("-> 0x31000139 sP_FE2CL_REP_RANKING_PLAYER"));
        Close<PriteLio.RankingGui.RankingGui>();
        Engine.Frame();
        Assert.DoesNotContain("FENVALIO LEADERBOARD", Host.LastFrameTexts);
    }

    // The stand-in's event reply shows the Activities' attendance button; it opens the event's days, and "receive"
    // claims the first day, whose taros the stand-in adds.
    [Fact]
    public void AttendanceOpensFromActivitiesAndClaimsADay()
    {
        Engine.RunFrames(20);
        Host.Click("attendance_event_btn_n");
        Assert.True(WorldFixture.Until("Daily attendance", 100), "the event's title from the stand-in");
        Assert.Contains("Come back every day for a reward.", Host.LastFrameTexts);
        Assert.True(WorldFixture.Until("1 Day", 100), "the days from the reply");
        Assert.Contains("18 Day", Host.LastFrameTexts);
        Assert.DoesNotContain("0 Day", Host.LastFrameTexts);
        Assert.Contains("receive", Host.LastFrameTexts);
        Host.Click("receive");
        Assert.True(w.Reached("<-  0x130000A6"), "the claim reached the stand-in");
        Assert.True(WorldFixture.Until("Current Streak: 1", 100));
        Close<PriteLio.AttendanceEventGui.AttendanceEventGui>();
    }

    // A staff user's "/inspect ID" typed in chat asks the stand-in about the character of that id (the code reads a
    // number: the character's id in the world), whose look and level the Player Inspect window shows, and its CARDS tab
    // the character's monster card kills.
    [Fact]
    public void InspectTypedInChatShowsTheCharacter()
    {
        Say("/inspect 1");
        Assert.True(w.Reached(ClientRun.Request(318767269)), "the request reached the stand-in");
        Assert.True(WorldFixture.Until("Ola Vee"), "the other account's character");
        Assert.Contains("LEVEL: 1", Host.LastFrameTexts);
        Assert.Contains("NANOS", Host.LastFrameTexts);
        Host.Click("CARDS");
        Assert.True(WorldFixture.Until("SLIME", 20));
        Host.Click("SLIME");
        Assert.True(WorldFixture.Until("Slime defeated 9/10", 20), "Ola's kills");
        Host.Click("close");
        Close<PriteLio.PlayerInspectGui.PlayerInspectGui>();
    }

    // F4 opens the GM item browser for a staff user (level 30); its Online tab asks the stand-in (a staff chat
    // command) for the players in the shard, listed with their level.
    [Fact]
    public void GmItemBrowserOpensOnF4ForStaffAndListsWhoIsOnline()
    {
        Host.Key("F4");
        Assert.True(WorldFixture.Until("GM Panel", 20));
        Assert.Contains("Terrafuser", Host.LastFrameTexts);
        Host.Click("Online");
        Assert.True(w.Reached("-> 0x31000156"), "the stand-in's list");
        Assert.True(WorldFixture.Until("(GM) Wen Dee", 20));
        Assert.Contains(Host.LastFrameTexts, t => t.StartsWith("1 online"));
        Host.Click("Close (F4)");
        Engine.RunFrames(5);
        Assert.DoesNotContain("GM Panel", Host.LastFrameTexts);
    }

    // Slimes the player kills count for their monster card (the stand-in answers each kill) and give their reward (the
    // player's taros and fusion matter, as the stand-in's totals come; the taros at the combat rate "/rateT 1" sets); My Stuff's CARDS tab shows
    // the card, and a click on it the card's popup with the kills. With the ten kills the card needs and its card item
    // (a staff user makes it with "/itemN"), UNLOCK sends the unlock: the stand-in takes the item and answers, and the
    // card is unlocked.
    [Fact]
    public void MonsterCardsInMyStuffCountTheKillsAndUnlockForTheCardItem()
    {
        string kill = "-> 0x31000145 sP_FE2CL_MONSTERCARD_KILL";
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(10) == null; i++) Engine.Frame();
        var me = (cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus));
        Say("/rateT 1 200");
        int taros = me.iTaros, fm = me.iFusionMatter, kills = w.Count(kill);
        // The button held down, as a player holds it.
        for (int i = 0; i < 900 && w.Count(kill) < 10; i++) { Host.Key("mouse 0"); Engine.Frame(); }
        Assert.Equal(10, w.Count(kill));
        kills = w.Count(kill) - kills;
        Assert.Equal(10, w.Count("-> 0x3100007C"));
        for (int i = 0; i < 100 && me.iTaros != taros + 20 * kills; i++) Engine.Frame();
        Assert.Equal(taros + 20 * kills, me.iTaros);
        Assert.Equal(fm + 20 * kills, me.iFusionMatter);
        Say("/itemN 9 1 1");
        Host.Key("i");
        Engine.RunFrames(60);   // My Stuff slides in (its buttons take no click meanwhile)
        Host.Click("CARDS");
        Assert.True(WorldFixture.Until("SLIME", 20));
        Host.Click("SLIME");
        Assert.True(WorldFixture.Until("Slime defeated 10/10", 20));
        Assert.Contains("CARD INFO", Host.LastFrameTexts);
        Assert.Contains("Slime Card to unlock 1/1", Host.LastFrameTexts);
        Host.Click("unlock");
        Assert.True(w.Reached(ClientRun.Request(0x130000B3)), "the unlock reached the stand-in");
        Assert.True(WorldFixture.Until("You unlocked the Slime card!", 30));
        Assert.True(MonsterCardManager.IsUnlocked(1));
        Assert.DoesNotContain(Cached.InventoryManagerScript.PlayerInventoryList, it => (int)it.ItemType == 9);
        Host.Click("close");
        Engine.RunFrames(5);
        Assert.DoesNotContain("CARD INFO", Host.LastFrameTexts);
        Host.Key("escape");
        for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }

    // Runs frames until the last one drew a text that holds the part.
    internal static bool Shows(string part, int frames = 20)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (Host.LastFrameTexts.Exists(t => t.Contains(part))) return true;
        }
        return false;
    }

    // A line typed in chat (the chat refuses lines in the game's first 15 seconds).
    internal static void Say(string line)
    {
        while (Time.time < 16f) Engine.Frame();
        Host.Key("return");
        Engine.RunFrames(20);
        Host.Type(line);
        Engine.RunFrames(5);
        Host.Key("return");
        Engine.RunFrames(40);
    }

    // "/dye" opens Dye Costume on the dyeable costumes of the bag and the dye kits (a staff user makes a shirt and two
    // kits with "/itemN"); the costume picked, CONFIRM sends the dye, and the stand-in's answer (the dyed slots, a kit
    // spent) shows: the piece has that colour, one kit is left.
    [Fact]
    public void DyeCostumeFromChatDyesTheShirtForAKit()
    {
        Say("/itemN 1 1 1");
        Say("/itemN 7 3 2");
        Say("/dye");
        Assert.True(WorldFixture.Until("COSTUME DYE", 20));
        Assert.Contains("Pick a costume, then a colour.", Host.LastFrameTexts);
        Engine.RunFrames(10);         // the window lists the costumes when it starts, 0.1 s after it is shown
        Host.Click("nanoicon_101");   // the shirt's icon in the list
        // The confirmation box: the costume, the colour, the cost.
        Assert.True(Shows("Plain Tee\n#7D7D7D   x1.00\nCosts 1 Dye Kit (have 2)"));
        Host.Click("CONFIRM");
        Assert.True(w.Reached(ClientRun.Request(0x130000B8)), "the dye reached the stand-in");
        Assert.True(Shows("Plain Tee\n#7D7D7D   x1.00\nAlready this colour."));
        // The kits left, counted again (the server info's player count draws a "1" too).
        for (int i = 0; i < 30 && Host.LastFrameTexts.Contains("2"); i++) Engine.Frame();
        Assert.DoesNotContain("2", Host.LastFrameTexts);
        Assert.Contains("1", Host.LastFrameTexts);
        Close<PriteLio.DyeCostumeGui.DyeCostumeGui>();
    }
}

// F4 does nothing for a normal user (level 99).
public class NormalUserWindowTests : IClassFixture<HudTests.World>
{
    [Fact]
    public void GmItemBrowserStaysClosedOnF4()
    {
        Host.Key("F4");
        Engine.RunFrames(10);
        Assert.DoesNotContain("GM Panel", Host.LastFrameTexts);
        Assert.False(Helpers.GuiHelper.GetGUI<PriteLio.GmItemGui.GmItemGui>().GameObject.activeSelf);
    }
}

// A smith (an NPC of the enchant type, from the data's table) three steps ahead of the players' start (facing -y),
// whose break gives a Health Pack for 30 taros; the player a staff user (who makes items with "/itemN") with 1000 taros.
public class SmithFixture : ClientRun
{
    public SmithFixture() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "cy" },
        StartTaros = 1000,
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 1, Type = 3, HP = 100, X = 640000, Y = 127700 } },
        Break = new GameServer.ServerSettings.BreakSetting { Type = 7, Id = 1, Opt = 1, Taros = 30 },
    })
    {
        try
        {
            EnterWorld("cy", "Cy", "Moss");
            Engine.RunFrames(20);
            for (int i = 0; i < 300 && NpcContainer.SearchNpc(1) == null; i++) Engine.Frame();
        }
        catch { Dispose(); throw; }
    }
}

public class EnchantWindowTests : IClassFixture<SmithFixture>
{
    readonly SmithFixture w;
    public EnchantWindowTests(SmithFixture w) { this.w = w; }

    // The attack key at the friendly smith talks to it: its menu offers enchanting and breaking; BREAK ITEMS opens the
    // enchant mode in its disassemble form, whose Disassembler window asks for items.
    static void OpenDisassembler()
    {
        // A press, then a frame without (the talk is on the press).
        for (int i = 0; i < 300 && GameFrame.Instance().iCurMode != 10; i++)
        {
            if (i % 2 == 0) Host.Key("mouse 0");
            Engine.Frame();
        }
        Assert.True(ClientRun.Until(" BREAK ITEMS", 60));
        Assert.Contains("Smith", Host.LastFrameTexts);
        Assert.Contains(" ENCHANT ITEMS", Host.LastFrameTexts);
        Host.Click(" BREAK ITEMS");
        Assert.True(ClientRun.Until("break items", 60));
        Assert.Equal(29, GameFrame.Instance().iCurMode);
        Assert.True(Helpers.GuiHelper.GetGUI<PriteLio.DissasemblerGui.DissasemblerGui>().GameObject.activeSelf);
        Assert.Contains("Select items from your inventory to break down. You will receive random items once breaking is complete.", Host.LastFrameTexts);
        Engine.RunFrames(10);   // the window wires its button when it starts
    }

    static void Leave()
    {
        Host.Key("escape");
        for (int i = 0; i < 60 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }

    // Its break button without any item says so (a message box), and Escape leaves.
    [Fact]
    public void TheDisassemblerOpensFromTheSmithsMenu()
    {
        OpenDisassembler();
        Host.Click("break items");
        Assert.True(ClientRun.Until("Put something in the break slots first.", 30));
        Host.Click("OKAY");
        Engine.RunFrames(5);
        Leave();
    }

    // A right-click on the bag's shirt puts it in a break slot, with the fee; the break button and YES send the break,
    // and the stand-in's answer (the shirt gone, a Health Pack for it, the fee taken) shows: the machine names the
    // reward, which then lies in the bag in place of the shirt.
    [Fact]
    public void TheDisassemblerBreaksTheShirtRightClickedInTheBag()
    {
        WindowTests.Say("/itemN 1 1 1");
        OpenDisassembler();
        Engine.RunFrames(50); // the bag's panel has slid in (its controls take no click while it slides)
        Host.RightClick("nanoicon_101");
        Assert.True(ClientRun.Until("Plain Tee", 20));
        Assert.Contains("YOU NEED 30 TAROS TO BREAK THIS", Host.LastFrameTexts);
        Host.Click("break items");
        Assert.True(ClientRun.Until("Break 1 item(s)? This can't be undone.", 30));
        Host.Click("YES");
        Assert.True(w.Reached("-> 0x31000151 sP_FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC"), "the stand-in's answer");
        Assert.True(ClientRun.Until("Health Pack x1", 100));
        var bag = Cached.InventoryManagerScript.PlayerInventoryList.FindAll(it => it.iSlotType == 1 && it.iID > 0);
        Assert.Equal(InventoryManagerScript.sItemType.eItemType_General, Assert.Single(bag).ItemType);
        Assert.Equal(970, Cached.InventoryManagerScript.ownstatus.iTaros);
        Leave();
    }
}
