// The HUD in the world reached through the stand-in game server, as the player reaches it (login, server list,
// the character in the list, enter): the NanoCom's keys and the modes they open, chat, vendor, cash mall, editors.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HudTests : IClassFixture<HudTests.World>
{
    // The client in the world with a character past its tutorial, once for the class.
    public class World : ClientRun
    {
        public World()
        {
            EnterWorld("cy", "Cy", "Moss");
            Assert.True(Until("Plaza"), "the NanoCom shows where the player is");
        }
    }

    readonly World world;

    public HudTests(World world) { this.world = world; }

    static bool Until(string text, int frames = 300) => ClientRun.Until(text, frames);

    // Presses the key in the world, then shows what the mode it opened draws; Escape closes the mode again.
    static List<string> Open(string key, int mode)
    {
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Host.Key(key);
        Engine.RunFrames(10);
        Assert.Equal(mode, GameFrame.Instance().iCurMode);
        List<string> shown = new List<string>(Host.LastFrameTexts);
        BackToTheWorld(); // a first-use hint's bubble, when one is up, takes the first escape
        return shown;
    }

    [Fact]
    public void MyStuffKeyOpensTheInventoryAndEquipment()
    {
        List<string> shown = Open("i", 6);
        Assert.Contains("EQUIPMENT", shown);
        Assert.Contains("WEAPON 1", shown);
        Assert.Contains("VEHICLE", shown);
    }

    [Fact]
    public void JournalKeyOpensTheMissionJournal()
    {
        List<string> shown = Open("j", 7);
        Assert.Contains("Mission Journal", shown);
        Assert.Contains("No mission selected", shown);
    }

    [Fact]
    public void MapKeyOpensTheWorldMap()
    {
        List<string> shown = Open("m", 15);
        Assert.Contains("WORLD VIEW", shown);
        Assert.Contains("current location:", shown);
    }

    [Fact]
    public void EmailKeyOpensTheEmptyMailbox()
    {
        List<string> shown = Open("l", 18);
        Assert.Contains("SEND MAIL", shown);
        Assert.Contains("There are no messages in this folder.", shown);
    }

    [Fact]
    public void SettingsKeyOpensTheOptions()
    {
        List<string> shown = Open("o", 12);
        Assert.Contains("SAVE AND EXIT", shown);
        Assert.Contains("MASTER VOLUME:", shown);
    }

    [Fact]
    public void TheNanoComMenuOpensOnItsKeyAndEachButtonOpensItsMode()
    {
        foreach (var (button, mode) in new[] { ("MY STUFF", 6), ("JOURNAL", 7), ("E-MAIL", 18), ("MAP", 15), ("SETTINGS", 12) })
        {
            Host.Key("return");
            Assert.True(Until(button, 20), "the menu lists " + button);
            Assert.Contains("EXIT GAME", Host.LastFrameTexts);
            Engine.RunFrames(20); // the menu has slid in
            Host.Click(button);
            for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != mode; i++) Engine.Frame();
            Assert.Equal(mode, GameFrame.Instance().iCurMode);
            BackToTheWorld();
        }
        // ITEM COLLECTION gives its first-use hint (its flag is set once the hint is shown).
        Press("ITEM COLLECTION");
        Assert.True(Until("Collected 0 / 1 (0%)", 30), "the item collection shows");
        Assert.True(cnFirstUseSysManager.GetCheckCondition(78), "the hint shown");
        Host.Click("Close");
        Engine.RunFrames(20);
        // SKIN PICKER builds its preview model.
        Press("SKIN PICKER");
        Assert.True(Until("NPC SKIN COLLECTION", 30), "the skin picker shows");
        Engine.RunFrames(30);
        Assert.DoesNotContain("COMPUTRESS PREVIEW UNAVAILABLE", Host.LastFrameTexts);
        Host.Key("escape");
        Engine.RunFrames(5);
        Assert.DoesNotContain("NPC SKIN COLLECTION", Host.LastFrameTexts);
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }

    // Opens the NanoCom menu and clicks its button.
    internal static void Press(string button)
    {
        Host.Key("return");
        Assert.True(Until(button, 20), "the menu lists " + button);
        Engine.RunFrames(20); // the menu has slid in
        Host.Click(button);
    }

    // Presses escape until the world's own mode is back.
    internal static void BackToTheWorld()
    {
        for (int i = 0; i < 40 && GameFrame.Instance().iCurMode != 5; i++) { if (i % 10 == 0) Host.Key("escape"); Engine.Frame(); }
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }

    [Fact]
    public void GameGuideButtonAndItsKeyOpenTheGuidePages()
    {
        foreach (Action open in new Action[] { () => Press("GAME GUIDE"), () => Host.Key("F12") })
        {
            open();
            Assert.True(Until("Walk with the arrow keys.", 20), "the guide's first page shows");
            Assert.Contains("GAME GUIDE", Host.LastFrameTexts);
            Assert.Contains("  How to get around.", Host.LastFrameTexts);
            Assert.True(GameFrame.bHelp);
            Host.Key("escape");
            Engine.RunFrames(5);
            Assert.False(GameFrame.bHelp);
            Assert.DoesNotContain("Walk with the arrow keys.", Host.LastFrameTexts);
            BackToTheWorld();
        }
        // After a topic chosen by its title, the section's pages turn both ways.
        Host.Key("F12");
        Assert.True(Until("  How to get around.", 20));
        Host.Click("  How to get around.");
        Engine.RunFrames(5);
        Host.Click("NEXT SECTION >");
        Assert.True(Until("Jump with the space bar.", 20), "the next page");
        Host.Click("< PREVIOUS SECTION");
        Assert.True(Until("Walk with the arrow keys.", 20), "the page before");
        Host.Key("escape");
        BackToTheWorld();
    }

    // The zoom keys as the options name them: = (Zoom In) brings the camera closer, - (Zoom Out) takes it away.
    [Fact]
    public void ZoomInKeyBringsTheCameraCloserAndZoomOutTakesItAway()
    {
        var camera = (cnPlayerCamera)UnityEngine.Object.FindObjectOfType(typeof(cnPlayerCamera));
        float start = camera.Distance;
        for (int i = 0; i < 30; i++) { Host.Key("="); Engine.Frame(); }
        Assert.True(camera.Distance < start, "closer");
        float near = camera.Distance;
        for (int i = 0; i < 60; i++) { Host.Key("-"); Engine.Frame(); }
        Assert.True(camera.Distance > near, "further");
    }

    [Fact]
    public void ExitButtonAndEscapeOpenTheExitMenu()
    {
        foreach (Action open in new Action[] { () => Press("EXIT GAME"), () => Host.Key("escape") })
        {
            open();
            Assert.True(Until("QUIT GAME AND LOG OUT", 20), "the exit menu shows");
            Assert.Equal(23, GameFrame.Instance().iCurMode);
            Assert.Contains("CHANGE CHARACTER", Host.LastFrameTexts);
            Host.Click("CANCEL");
            for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
            Assert.Equal(5, GameFrame.Instance().iCurMode);
        }
    }

    [Fact]
    public void AChatLineGoesToTheServerAndItsEchoShowsInTheChat()
    {
        // The chat refuses lines in the game's first 15 seconds (its spam window starts at 0).
        while (Time.time < 16f) Engine.Frame();
        Host.Key("return");
        Engine.RunFrames(20);
        Host.Type("hello there");
        Engine.RunFrames(5);
        Host.Key("return");
        for (int i = 0; i < 100 && !world.Logged("-> 0x310001ED sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC"); i++) Engine.Frame();
        Assert.True(world.Logged("<-  0x13000007"), "the server got the line");
        Assert.True(world.Logged("-> 0x310001ED sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC"), "and echoed it");
        // The open chat window lists the echoed line (the client lists a line only when the server's echo comes).
        Host.Key("return");
        Engine.RunFrames(20);
        List<string> shown = new List<string>(Host.LastFrameTexts);
        Host.Key("return");
        Engine.RunFrames(30); // the menu has slid out
        Assert.Contains("hello there", shown);
    }

    [Fact]
    public void AStaffCommandOfANormalUserIsSwallowed()
    {
        while (Time.time < 16f) Engine.Frame();
        Assert.True(((cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus))).iUserLevel > 50, "a normal user");
        int before = world.Count("<-  0x13000007");
        Host.Key("return");
        Engine.RunFrames(20);
        Host.Type("/taros 99999");
        Engine.RunFrames(5);
        Host.Key("return");
        Engine.RunFrames(40);
        // Neither sent as chat nor listed in the chat window.
        Assert.Equal(before, world.Count("<-  0x13000007"));
        Host.Key("return");
        Engine.RunFrames(20);
        List<string> shown = new List<string>(Host.LastFrameTexts);
        Host.Key("return");
        Engine.RunFrames(30); // the menu has slid out
        Assert.DoesNotContain(shown, t => t.Contains("/taros"));
    }
}

// F9 and F10 in the world: the map and effect editors, for a staff account (a GM user level) only.
public class EditorKeyTests : ClientRun
{
    public EditorKeyTests() : base(new GameServer.ServerSettings { StaffAccounts = { "gm" } }) { }

    [Theory]
    [InlineData("F9", "MAP EDITOR   Map_12_03")]
    [InlineData("F10", "EFFECT EDITOR")]
    public void AStaffAccountsKeyOpensItsEditor(string key, string title)
    {
        EnterWorld("gm", "Gil", "Marsh");
        Assert.True(PriteLioChat.IsLocalGM(), "the server gave the staff account a GM user level");
        Host.Key(key);
        for (int i = 0; i < 100 && !Host.LastFrameTexts.Exists(t => t.StartsWith(title)); i++) Engine.Frame();
        Assert.True(Host.LastFrameTexts.Exists(t => t.StartsWith(title)), "the editor draws its title");
        Assert.True(key == "F9" ? MapEditorMode.Active : EffectEditorMode.Active);
    }

    [Fact]
    public void ANormalUsersKeysOpenNoEditor()
    {
        EnterWorld("cy", "Cy", "Moss");
        Assert.False(PriteLioChat.IsLocalGM());
        Host.Key("F9");
        Engine.RunFrames(80);
        Host.Key("F10");
        Engine.RunFrames(80);
        Assert.False(MapEditorMode.Active || EffectEditorMode.Active);
        Assert.DoesNotContain("EFFECT EDITOR", Host.LastFrameTexts);
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }
}

// A vendor in the world reached through the stand-in, as the player reaches its shop: the talk key (the attack
// button) on the NPC ahead, its ENTER STORE button, the goods, BUY; the server's reply changes the inventory shown.
public class VendorTests : ClientRun
{
    // The guide NPC (type 1) three steps ahead of the players' start runs vendor 1, which sells weapon 1 for 100 taros;
    // the client names the shop by the NPC's type.
    public VendorTests() : base(new GameServer.ServerSettings
    {
        StartTaros = 1000,
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 3, Type = 1, HP = 400, X = 640000, Y = 127700, VendorId = 1 } },
        Vendors = { new GameServer.ServerSettings.VendorSetting { Id = 1, Items = { new GameServer.ServerSettings.VendorItem { Type = 0, Id = 1, Opt = 1, Price = 100, SellPrice = 50 } } } },
    }) { }

    // The inventory's taros counter, one label a digit.
    internal static string Taros(int taros) => "|" + string.Join("|", taros.ToString("000000000").ToCharArray()) + "|";

    internal static string Shown() => "|" + string.Join("|", Host.LastFrameTexts) + "|";

    [Fact]
    public void ABuyFromTheVendorsShopPutsTheItemInTheInventoryShown()
    {
        EnterWorld("cy", "Cy", "Moss");
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(3) == null; i++) Engine.Frame();
        Assert.NotNull(NpcContainer.SearchNpc(3));
        // The button pressed (a press talks, as it goes down) until the NPC ahead is the one to talk to.
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 10; i++) { Host.Key("mouse 0"); Engine.RunFrames(5); }
        Assert.True(Until("Shows newcomers around.", 50), "the NPC's dialog opens");
        Host.Click(" ENTER STORE");
        Assert.True(Until("SHOPKEEPER - Guide", 50), "the shop opens");
        Assert.True(Until("100 TAROS", 50), "with the server's goods");
        Assert.Equal(8, GameFrame.Instance().iCurMode);
        Assert.Contains(Taros(1000), Shown());
        Engine.RunFrames(60); // the shop has slid in
        Host.Click("Blaster");
        Assert.True(Until("For Sale", 20));
        Host.Click("BUY");
        Assert.True(Reached("-> 0x310001E0 sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC"));
        Engine.RunFrames(10);
        Assert.Contains(Taros(900), Shown());
        var inventory = (InventoryManagerScript)GlobalManager.GetManager(11).GetComponent(typeof(InventoryManagerScript));
        Assert.Contains(inventory.PlayerInventoryList, item => item.iSlotType == 1 && item.iID == 1 && item.ItemType == InventoryManagerScript.sItemType.eItemType_Weapon);
        // My Stuff, as the shop's button opens it, shows the taros left.
        Host.Click("GO TO MY STUFF");
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 6; i++) Engine.Frame();
        Assert.Equal(6, GameFrame.Instance().iCurMode);
        Engine.RunFrames(60); // the panel has slid in (its controls take no click while it slides)
        Assert.Contains(Taros(900), Shown());
        // Its bag holds the bought weapon: the weapon's icon is drawn there, so a click on it is taken.
        Host.Click("wpnicon_01");
        Engine.RunFrames(3);
        Assert.DoesNotContain("wpnicon_01", Host.PendingClicks);
    }
}

// The cash mall (mode 27) opens on the staff command /cashmall. The client has no purchase request: the mall lists no
// goods and asks the server nothing. The refusal the code has is billing's: the server's login reply says the account
// is unpaid (iPaymentFlag 0, always, from the stand-in), and the character list locks the paid slots.
public class CashMallTests : ClientRun
{
    public CashMallTests() : base(new GameServer.ServerSettings { StaffAccounts = { "gm" } }) { }

    [Fact]
    public void TheUnpaidAccountsPaidSlotsAreLockedAndTheCashMallHasNoPurchase()
    {
        MakeCharacter("gm", "Gil", "Marsh");
        StartClient();
        LogIn("gm", "secret");
        ChooseServer();
        Assert.True(Until("HOME TOWN - PLAZA"));
        Assert.Equal(0, CnCharSelectionMode.iPaymentFlag);
        Assert.Equal(2, Host.LastFrameTexts.FindAll(t => t == "UNLIMITED ACCESS ONLY").Count);
        Host.Click("ENTER THE GAME");
        for (int i = 0; i < 600 && !(GameFrame.Instance().iCurMode == 5 && GameFrame.IsReadyForPlay()); i++) Engine.Frame();
        // The chat takes no line in the game's first 15 seconds.
        while (Time.time < 16f) Engine.Frame();
        Host.Key("return");
        Engine.RunFrames(20);
        Host.Type("/cashmall");
        Engine.RunFrames(5);
        Host.Key("return");
        Assert.True(Until("SHOWPPING MALL", 60), "the mall opens");
        Assert.Equal(27, GameFrame.Instance().iCurMode);
        Assert.Contains("GO TO MY STUFF", Host.LastFrameTexts);
        // From here the server gets no request.
        var asked = new List<string>();
        Action<string> log = Server.Log;
        Server.Log = s => { log(s); if (s.Trim().StartsWith("<-")) lock (asked) asked.Add(s.Trim()); };
        Engine.RunFrames(100);
        var inventory = (InventoryManagerScript)GlobalManager.GetManager(11).GetComponent(typeof(InventoryManagerScript));
        Assert.DoesNotContain(inventory.PlayerInventoryList, item => item.iSlotType == 9);
        lock (asked) Assert.Empty(asked);
    }
}
