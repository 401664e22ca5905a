// Items of the bag used from the HUD and My Stuff, and the HUD's zone names and clock, reached through the start's
// input (drags, a shift-click, presses) and the stand-in game server: a staff user makes the items with "/itemN".
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuickSlotAndItemFixture : ClientRun
{
    public QuickSlotAndItemFixture() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "gus" },
        Chests = { new GameServer.ServerSettings.ChestSetting { ChestId = 1, Type = 7, Id = 1, Opt = 3 } },
        RecustomizeTickets = { 4 },
        ItemPowers = { new GameServer.ServerSettings.ItemPowerSetting { Id = 1, Type = 2, Value = 100 } },
    })
    {
        try
        {
            EnterWorld("gus", "Gus", "Lee");
            // The unpaid account's offer may come first (by its timer); the player goes on playing.
            for (int i = 0; i < 300 && !Host.LastFrameTexts.Contains("ALL"); i++)
            {
                if (Host.LastFrameTexts.Contains("CONTINUE PLAYING")) Host.Click("CONTINUE PLAYING");
                Engine.Frame();
            }
        }
        catch { Dispose(); throw; }
    }
}

public class QuickSlotAndItemTests : IClassFixture<QuickSlotAndItemFixture>
{
    readonly QuickSlotAndItemFixture w;
    public QuickSlotAndItemTests(QuickSlotAndItemFixture w) { this.w = w; }

    static InventoryManagerScript Inventory => Cached.InventoryManagerScript;

    internal static void Point()
    {
        for (int i = 0; i < 300 && Host.Pointing; i++) Engine.Frame();
        Assert.False(Host.Pointing, "the labels came to rest and were pressed");
        Engine.RunFrames(10);
    }

    internal static void OpenMyStuff()
    {
        Host.Key("i");
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 6; i++) Engine.Frame();
        Assert.Equal(6, GameFrame.Instance().iCurMode);
        Engine.RunFrames(60); // the panel has slid in (its controls take no click while it slides)
    }

    internal static void BackToTheWorld()
    {
        for (int i = 0; i < 60 && GameFrame.Instance().iCurMode != 5; i++) { if (i % 20 == 0) Host.Key("escape"); Engine.Frame(); }
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Engine.RunFrames(20);
    }

    static bool InBag(InventoryManagerScript.sItemType type, int id, int count) =>
        Inventory.PlayerInventoryList.Exists(it => it.iSlotType == 1 && it.ItemType == type && it.iID == id && it.iOpt == count);

    // The crate dragged from the bag onto the quick bar's first slot (key 5) is kept by the server; the key opens it
    // (the quick bar's use of a crate), and its three Health Packs take its place in the bag.
    [Fact]
    public void ACrateDraggedOntoSlot5IsOpenedByKey5()
    {
        Assert.True(w.Logged("-> 0x31000126 sP_FE2CL_PC_QUICK_SLOT_INFO"), "the bar came on entering");
        WindowTests.Say("/itemN 9 1 1");
        OpenMyStuff();
        Host.Drag("generalitemicon_09", "5");
        Point();
        Assert.True(w.Reached("-> 0x31000128 sP_FE2CL_REP_PC_REGIST_QUICK_SLOT_SUCC"));
        Assert.Equal(1, InventoryManagerScript.QuickItem[0]);
        BackToTheWorld();
        Host.Key("5");
        Assert.True(w.Reached("-> 0x3100007D sP_FE2CL_REP_ITEM_CHEST_OPEN_SUCC"), "the crate opened");
        Assert.True(ClientRun.Until("Item received", 30));
        Assert.True(InBag(InventoryManagerScript.sItemType.eItemType_General, 1, 3), "three Health Packs in the bag");
        Assert.False(InBag(InventoryManagerScript.sItemType.eItemType_Chest, 1, 1));
    }

    // Two Health Packs dragged onto slot 5: the quick bar takes them as a gumball of the first nano's style, so with
    // that nano tuned and equipped key 5 uses one; the server's heal comes with its reply and My Stuff shows it.
    [Fact]
    public void HealthPacksOnSlot5AreUsedByKey5AndHeal()
    {
        w.TuneTheFirstNano();
        WindowTests.Say("/itemN 7 1 2");
        OpenMyStuff();
        Host.Drag("wpnicon_01", "5");
        Point();
        Func<int> packs = () => Inventory.PlayerInventoryList.FindAll(it => it.iSlotType == 1 && it.ItemType == InventoryManagerScript.sItemType.eItemType_General && it.iID == 1).Sum(it => it.iOpt);
        int before = packs();
        BackToTheWorld();
        WindowTests.Say("/health 200");
        Host.Key("5");
        Assert.True(w.Reached("-> 0x310000D3"), "the use answered");
        OpenMyStuff();
        Assert.Equal(before - 1, packs());
        Assert.Contains("300/450", Host.LastFrameTexts);
        BackToTheWorld();
    }

    // A right-click on the crate in My Stuff opens it: the Health Packs show in the bag where it was.
    [Fact]
    public void ACrateRightClickedInMyStuffTurnsIntoItsContent()
    {
        WindowTests.Say("/itemN 9 1 1");
        OpenMyStuff();
        Engine.RunFrames(30);
        Host.RightClick("generalitemicon_09");
        Assert.True(w.Reached("-> 0x3100007D sP_FE2CL_REP_ITEM_CHEST_OPEN_SUCC"), "the crate opened");
        Engine.RunFrames(10);
        Assert.False(InBag(InventoryManagerScript.sItemType.eItemType_Chest, 1, 1));
        Assert.True(InBag(InventoryManagerScript.sItemType.eItemType_General, 1, 3));
        Assert.Contains("3", Host.LastFrameTexts);
        BackToTheWorld();
    }

    // The Style Changer leaves My Stuff for the creation screen in the world; a random look confirmed is saved by the
    // server and worn by the avatar in the world again; the ticket is used up.
    [Fact]
    public void TheStyleChangerTicketChangesTheLookInTheWorld()
    {
        WindowTests.Say("/itemN 7 4 1");
        OpenMyStuff();
        Engine.RunFrames(30);
        Host.RightClick("generalitemicon_04");
        Assert.True(ClientRun.Until("CHANGE YOUR LOOK", 60));
        Host.Click("RANDOM");
        Engine.RunFrames(10);
        Host.Click("CONFIRM");
        Assert.True(w.Reached("-> 0x31000159 sP_FE2CL_REP_PC_RECUSTOMIZE_SUCC"));
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        CnCharCreationMode creation = (CnCharCreationMode)GameFrame.Instance().GameModes[3].GetComponent(typeof(CnCharCreationMode));
        cnAvatarStatus own = (cnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarStatus));
        Assert.Equal(creation.sStyle.iHairStyle, own.iHairStyle);
        Assert.Equal(creation.sStyle.iFaceStyle, own.iSkinFaceStyle);
        Assert.Equal(creation.sStyle.iSkinColor, own.iSkinColor);
        Assert.False(Inventory.PlayerInventoryList.Exists(it => it.iSlotType == 1 && it.iID == 4 && it.ItemType == InventoryManagerScript.sItemType.eItemType_General));
    }

    // Shift and a click on the shirt in the bag link it into the chat line; sent, it comes back from the server as a
    // chat line with the link, and a press on the link opens the shirt's view.
    [Fact]
    public void AShiftClickedItemIsLinkedInChatAndItsLinkOpensItsView()
    {
        WindowTests.Say("/itemN 1 1 1");
        OpenMyStuff();
        Host.ModifierClick("shift", "nanoicon_101");
        Point();
        BackToTheWorld();
        Host.Key("return");
        Engine.RunFrames(20);
        Assert.Contains("[Plain Tee]", Host.LastFrameTexts);
        Host.Key("return");
        for (int i = 0; i < 60 && !Host.LastFrameTexts.Exists(t => t.EndsWith("Gus Lee: [Plain Tee]")); i++) Engine.Frame();
        Assert.True(Host.LastFrameTexts.Exists(t => t.EndsWith("Gus Lee: [Plain Tee]")), "the line came back from the server");
        Host.Key("return");
        Engine.RunFrames(20);
        Host.ModifierClick(null, "[Plain Tee]");
        Point();
        Assert.True(ClientRun.Until("TRY ON", 20), "the linked shirt's view");
        Host.Key("return");
        Engine.RunFrames(20);
        Assert.False(PriteLioChat.IsInputEnabled(), "the chat line closed");
        PopupControll.HideAll(); // the view closed (as its close button does), so that My Stuff takes clicks again
    }

    // Walking a few steps ahead of the start crosses into the second area of the world's names, whose names show.
    [Fact]
    public void WalkingAheadShowsTheNextAreasName()
    {
        for (int i = 0; i < 30; i++) { Host.Key("up"); Engine.Frame(); }
        Assert.True(ClientRun.Until("Market", 120));
        Assert.Contains("Old Town", Host.LastFrameTexts);
    }

    // The server's time came on entering: /clock says the clock is synced.
    [Fact]
    public void TheClockIsSyncedByTheServerOnEntering()
    {
        Assert.True(w.Logged("-> 0x31000153 sP_FE2CL_REP_SERVER_TIME"));
        WindowTests.Say("/clock");
        Assert.Contains(Host.LastFrameTexts, t => t.Contains("Server clock:") && t.Contains("(synced on login)"));
    }
}
