// The NPC ring's services reached as the player reaches them: the talk key (the attack button) on the service's NPC
// three steps ahead of the start, the ring's button, the mode it opens; the stand-in's answer shows in the mode.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NpcServiceRun : ClientRun
{
    // The NPC of the data's table row three steps ahead of the players' start (facing -y), a second one further on
    // when given; the server's players with 1000 taros: cy with the warp locations 2 and 3 registered, bo with a Plain
    // Tee and a Striped Shirt in the bag and three Health Packs in the bank, di with a Plain Tee and two Health Packs
    // and 'First Enchantment I' (mission 589) cleared; a combination's fee 339 taros, an enchantment's 100.
    public NpcServiceRun(int npcType, int furtherType = 0, int nearFare = 50) : base(new GameServer.ServerSettings
    {
        StartTaros = 1000,
        CombineTaros = 339,
        EnchantTaros = 100,
        Players =
        {
            new GameServer.ServerSettings.PlayerSetting { Id = "cy", Password = "secret", FirstName = "Cy", LastName = "Moss", WarpLocations = 6 },
            new GameServer.ServerSettings.PlayerSetting { Id = "bo", Password = "secret", FirstName = "Bo", LastName = "Kay",
                Items = { new GameServer.ServerSettings.ItemSetting { Type = 1, Id = 1, Opt = 1 }, new GameServer.ServerSettings.ItemSetting { Type = 1, Id = 2, Opt = 1 } }, Bank = { new GameServer.ServerSettings.ItemSetting { Type = 7, Id = 1, Opt = 3 } } },
            new GameServer.ServerSettings.PlayerSetting { Id = "di", Password = "secret", FirstName = "Di", LastName = "Vale", ClearedMissions = { 589 },
                Items = { new GameServer.ServerSettings.ItemSetting { Type = 1, Id = 1, Opt = 1 }, new GameServer.ServerSettings.ItemSetting { Type = 7, Id = 1, Opt = 2 } } },
        },
        Npcs =
        {
            new GameServer.ServerSettings.NpcSetting { Id = 21, Type = npcType, HP = 100, X = 640000, Y = 127700 },
            new GameServer.ServerSettings.NpcSetting { Id = 22, Type = furtherType, HP = 100, X = 640000, Y = 126500 },
        },
        Transports =
        {
            new GameServer.ServerSettings.TransportSetting { Id = 2, Type = 1, X = 660000, Y = 128000, Cost = nearFare },
            new GameServer.ServerSettings.TransportSetting { Id = 3, Type = 1, X = 700000, Y = 150000, Cost = 5000 },
        },
    }) { }

    // Into the world, then the talk key pressed at the NPC ahead until its ring shows the button, which is clicked.
    public void EnterAndTalk(string button, string account = "cy")
    {
        EnterWorld(account);
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(21) == null; i++) Engine.Frame();
        Talk(button);
    }

    // The talk key pressed (a press talks, as it goes down) until the NPC's ring shows the button, which is clicked.
    public static void Talk(string button)
    {
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 10; i++) { Host.Key("mouse 0"); Engine.RunFrames(5); }
        Assert.True(Until(button, 100), "the NPC's ring offers " + button);
        Host.Click(button);
    }
}

public class TransportTests : NpcServiceRun
{
    public TransportTests() : base(5) { }

    // The pilot registers the warp location it stands at; its routes to the player's registered locations list with
    // their fares (GO NOW! with none chosen asks for one): the far one costs more than the player has (refused, as the window checks it), the near one is paid
    // and the stand-in moves the player there.
    [Fact]
    public void ThePilotsRouteIsPaidAndMovesThePlayerAndTooFewTarosAreRefused()
    {
        EnterAndTalk(" WARP");
        Assert.True(Until("WHERE TO?", 60));
        Assert.Equal(19, GameFrame.Instance().iCurMode);
        Assert.DoesNotContain("has no receiver", Log.ToString()); // the window's camera looks at the pilot
        Host.Click("GO NOW!");
        Assert.True(Until("Choose a destination first.", 20));
        Host.Click("OKAY");
        Engine.RunFrames(5);
        Host.Click("Far Pad");
        Engine.RunFrames(5);
        Host.Click("GO NOW!");
        Assert.True(Until("You do not have enough taros for this trip.", 20));
        Host.Click("OKAY");
        Engine.RunFrames(5);
        Host.Click("Hill Pad");
        Engine.RunFrames(5);
        Host.Click("GO NOW!");
        Assert.True(Reached("-> 0x310000C1 sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC", 300));
        // The window closes on arrival, 200 m east, the fare paid: My Stuff shows the taros left.
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Assert.Equal(6600f, UserContainer.GetPlayer().position.x, 1);
        // Where the trip loads the map around the new place, the keys wait for it.
        for (int i = 0; i < 600 && !GameFrame.IsReadyForPlay(); i++) Engine.Frame();
        Engine.RunFrames(30);
        Host.Key("i");
        Engine.RunFrames(30);
        Assert.Contains("|0|0|0|0|0|0|9|5|0|", VendorTests.Shown());
    }
}

public class TransportFareRefusedTests : NpcServiceRun
{
    public TransportFareRefusedTests() : base(5, nearFare: 5000) { }

    // The near pad's fare passes the window's check (its table's 50 taros) and the stand-in, asking 5000, refuses it:
    // the box says why.
    [Fact]
    public void AFareTheServerRefusesShowsWhy()
    {
        EnterAndTalk(" WARP");
        Assert.True(Until("WHERE TO?", 60));
        Host.Click("Hill Pad");
        Engine.RunFrames(5);
        Host.Click("GO NOW!");
        Assert.True(Reached("-> 0x310001EB sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL", 300));
        Assert.True(Until("You cannot go there: the place is not registered yet, or you do not have enough taros.", 30));
    }
}

public class RaceTests : NpcServiceRun
{
    public RaceTests() : base(6, 7) { }

    // The race starter starts the ring race; walked on to the race judge, the talk ends it: the race's end window shows
    // the stand-in's score and reward; back at the judge, its RACE RANK board lists the player first with that score.
    [Fact]
    public void TheRaceStartedAtTheStarterEndsAtTheJudgeAndTopsItsRankBoard()
    {
        EnterAndTalk(" START RACE");
        Assert.True(Reached("-> 0x310000A4 sP_FE2CL_REP_EP_RACE_START_SUCC"));
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.True(Cached.InventoryManagerScript.ownstatus.bRingRace);
        for (int i = 0; i < 60; i++) { Host.Key("up"); Engine.Frame(); }
        for (int i = 0; i < 30 && !Logged("-> 0x310000A6 sP_FE2CL_REP_EP_RACE_END_SUCC"); i++) { Host.Key("mouse 0"); Engine.RunFrames(5); }
        Assert.Equal(16, GameFrame.Instance().iCurMode);
        Assert.True(Until("ACCEPT", 30));
        // A point for each second left of the ten minutes, a tenth of it in fusion matter.
        Assert.Contains("|SCORE|0:00:00|0|600.00|REWARD:|60.00", VendorTests.Shown());
        Assert.False(Cached.InventoryManagerScript.ownstatus.bRingRace);
        Host.Click("ACCEPT");
        Engine.RunFrames(30);
        Talk(" RACE RANK");
        Assert.True(Reached("-> 0x310001B9 sP_FE2CL_REP_EP_RANK_DETAIL"));
        Assert.True(Until(" TODAY'S TOP 10:", 60));
        Assert.Equal(17, GameFrame.Instance().iCurMode);
        Assert.Contains("|RANK|PLAYER|TOP SCORE|1|Cy Moss|600|", VendorTests.Shown());
    }
}

public class BankTests : NpcServiceRun
{
    public BankTests() : base(4) { }

    // The banker's BANK opens the vault with the stand-in's bank (three Health Packs); the bag's shirt dragged onto them
    // swaps the two (the packs' count now drawn in the bag), and the packs dragged back onto the shirt swap them again.
    [Fact]
    public void ItemsDraggedIntoTheBankAndBackAreMovedByTheStandIn()
    {
        EnterAndTalk(" BANK", "bo");
        Assert.True(Until("MY VAULT", 60));
        Assert.Equal(11, GameFrame.Instance().iCurMode);
        for (int i = 0; i < 100 && !VendorTests.Shown().Contains("|VAULT|MY VAULT|3|3|Quick|"); i++) Engine.Frame();
        Assert.Contains("|VAULT|MY VAULT|3|3|Quick|", VendorTests.Shown());
        Engine.RunFrames(60); // the bag's panel comes to rest: a press on it while sliding in is not taken
        Host.Drag("nanoicon_101", "wpnicon_01");
        Assert.True(Reached("-> 0x3100001A sP_FE2CL_PC_ITEM_MOVE_SUCC", 300));
        Engine.RunFrames(10);
        Assert.Contains("|VAULT|MY VAULT|Quick|", VendorTests.Shown());
        Assert.Contains(Cached.InventoryManagerScript.PlayerInventoryList, item => item.iSlotType == 3 && item.ItemType == InventoryManagerScript.sItemType.eItemType_UpperBody);
        Host.Drag("wpnicon_01", "nanoicon_101");
        for (int i = 0; i < 300 && Count("-> 0x3100001A sP_FE2CL_PC_ITEM_MOVE_SUCC") < 2; i++) Engine.Frame();
        Engine.RunFrames(10);
        Assert.Contains("|VAULT|MY VAULT|3|3|Quick|", VendorTests.Shown());
        Assert.Contains(Cached.InventoryManagerScript.PlayerInventoryList, item => item.iSlotType == 1 && item.ItemType == InventoryManagerScript.sItemType.eItemType_UpperBody);
    }
}

public class GuideChangeTests : NpcServiceRun
{
    public GuideChangeTests() : base(9) { }

    // The mentor's GUIDE CHANGER lists the four guides; one ticked (its card's title clicked), CHANGE GUIDE and CONFIRM
    // send the change, which the stand-in makes: My Stuff names the new guide.
    [Fact]
    public void TheGuideChosenAtTheMentorIsTheOneMyStuffShows()
    {
        EnterAndTalk(" GUIDE CHANGER");
        Assert.True(Until("CHOOSE A NEW GUIDE:", 60));
        Assert.Equal(20, GameFrame.Instance().iCurMode);
        Host.Click("SELNORIX");
        Engine.RunFrames(5);
        Host.Click("CHANGE GUIDE");
        Assert.True(Until("CONFIRM", 10));
        Host.Click("CONFIRM");
        Assert.True(Reached("-> 0x31000093 sP_FE2CL_REP_PC_CHANGE_MENTOR_SUCC"));
        for (int i = 0; i < 60 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Engine.RunFrames(30);
        Host.Key("i");
        Assert.True(Until("GUIDE:", 30));
        Assert.Contains("|GUIDE:|SELNORIX|", VendorTests.Shown());
    }
}

public class CombineTests : NpcServiceRun
{
    public CombineTests() : base(8) { }

    // bo's COMBINE ITEMS at the combiner, its Plain Tee dragged to the STYLE slot.
    void TheTeeInTheStyleSlot()
    {
        EnterAndTalk(" COMBINE ITEMS", "bo");
        Assert.True(Until("CLEAR ALL", 100));
        Assert.Equal(25, GameFrame.Instance().iCurMode);
        Engine.RunFrames(60); // the bag's panel comes to rest: a press on it while sliding in is not taken
        Host.Drag("nanoicon_101", "Place an item here to choose what your new combined item will LOOK like.");
        for (int i = 0; i < 300 && Host.Pointing; i++) Engine.Frame();
    }

    // The combiner's COMBINE ITEMS: the Plain Tee dragged to the STYLE slot and the Striped Shirt to the STATS slot give
    // the fee and chance; COMBINE and YES send the combination after the machine's wait, and the stand-in's answer
    // leaves one shirt with the Tee's look and the Striped Shirt's stats, the fee paid.
    [Fact]
    public void TwoShirtsCombinedAtTheCombinerBecomeOne()
    {
        TheTeeInTheStyleSlot();
        Host.Drag("nanoicon_102", "Place an item here to choose your new combined item's STATS and LEVEL.");
        for (int i = 0; i < 300 && Host.Pointing; i++) Engine.Frame();
        Engine.RunFrames(5);
        Assert.Contains("|339|TAROS|CHANCE OF SUCCESS:|MEDIUM|", VendorTests.Shown());
        Host.Click("COMBINE");
        Assert.True(Until("Combine these two items? The STATS item is used up.", 20));
        Host.Click("OKAY");
        Assert.True(Reached("-> 0x31000116 sP_FE2CL_REP_PC_ITEM_COMBINATION_SUCC", 400));
        Assert.True(Until("The combination was a success! Your new item is ready and piping hot.", 30));
        var bag = Cached.InventoryManagerScript.PlayerInventoryList.FindAll(it => it.iID > 0 && it.ItemType == InventoryManagerScript.sItemType.eItemType_UpperBody && it.iSlotType != 0);
        var shirt = Assert.Single(bag);
        Assert.Equal(2, shirt.iID);
        Assert.Equal(1, Helpers.ItemHelper.GetCombiID(shirt.iOpt));
        Assert.Equal(661, Cached.InventoryManagerScript.ownstatus.iTaros);
    }

    // The STYLE slot's item pressed where the slot is drawn (the look preview beside it shows the same image): its popup
    // tags it STYLE, and MOVE TO MY STUFF empties the slot.
    [Fact]
    public void TheStyleSlotsItemGoesBackToMyStuff()
    {
        TheTeeInTheStyleSlot();
        Engine.RunFrames(10);
        ClickAt("71 265");
        Assert.True(Until("MOVE TO STATS SLOT", 20), "the STYLE slot's popup");
        Host.Click("MOVE TO MY STUFF");
        Assert.True(Until("Place an item here to choose what your new combined item will LOOK like.", 20), "the STYLE slot empty");
    }
}

public class EnchantTests : NpcServiceRun
{
    public EnchantTests() : base(3) { }

    // The smith's ENCHANT ITEMS for a player whose enter reply's quest flags hold 'First Enchantment I' cleared: no
    // lock; the bag's Plain Tee and Health Pack right-clicked into the item and material slots, ENCHANT sends the
    // enchantment and the stand-in's answer raises the Tee to +1, a pack and the fee paid.
    [Fact]
    public void TheClearedMissionUnlocksEnchantingAndTheTeeIsRaised()
    {
        EnterAndTalk(" ENCHANT ITEMS", "di");
        Assert.True(Until("ITEM ENCHANT", 60));
        Assert.Equal(29, GameFrame.Instance().iCurMode);
        Assert.True(cnMissionManager.Instance().IsMissionCleared(589));
        Engine.RunFrames(60); // the bag's panel comes to rest: a press on it while sliding in is not taken
        Host.RightClick("nanoicon_101");
        Engine.RunFrames(10);
        Host.RightClick("wpnicon_01");
        Engine.RunFrames(10);
        Assert.Contains("|Plain Tee|Plain Tee for everyday wear.|0.9%|100|Health Pack|", VendorTests.Shown());
        Host.Click("ENCHANT");
        Assert.True(Until("Enchant this item? The materials are used up.", 20));
        Host.Click("OKAY");
        Assert.True(Reached("-> 0x310001CB sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC", 400));
        Assert.True(Until("Enchant was a success! Your new item is ready and piping hot.", 30));
        Assert.Contains("Plain Tee +1", Host.LastFrameTexts);
        Assert.Equal(900, Cached.InventoryManagerScript.ownstatus.iTaros);
    }
}

public class RingCheckTests : ClientRun
{
    const string Full = "YOUR INVENTORY IS FULL. YOU WILL BE UNABLE TO ACCEPT ANY ITEM REWARDS.";

    // cy, staff, with 49 Health Packs in the bag (one slot free, no Plain Tee); the race starter three steps ahead of
    // the start, the gatekeeper (the data's warp row 4, which asks for a Plain Tee) further on, warping to the start.
    public RingCheckTests() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "cy" },
        Players = { new GameServer.ServerSettings.PlayerSetting { Id = "cy", Password = "secret", FirstName = "Cy", LastName = "Moss",
            Items = Enumerable.Repeat(new GameServer.ServerSettings.ItemSetting { Type = 7, Id = 1, Opt = 1 }, 49).ToList() } },
        Npcs =
        {
            new GameServer.ServerSettings.NpcSetting { Id = 21, Type = 6, HP = 100, X = 640000, Y = 127700 },
            new GameServer.ServerSettings.NpcSetting { Id = 22, Type = 10, HP = 100, X = 640000, Y = 126500 },
        },
        NpcWarps = { new GameServer.ServerSettings.NpcWarpSetting { Id = 4, X = 640000, Y = 128000, ItemType = 1, ItemId = 1 } },
    }) { }

    // The talk key pressed until the race starter's ring shows its button (not clicked).
    static void RaceStarterRing()
    {
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 10; i++) { Host.Key("mouse 0"); Engine.RunFrames(5); }
        Assert.True(Until(" START RACE", 100), "the race starter's ring shows");
    }

    // The race starter warns of a full bag only when it is: not with a slot free, but once the last slot is filled; the
    // gatekeeper's warp, asking for a Plain Tee, refuses the player without one and takes the one holding it (the
    // stand-in warps it back to the start).
    [Fact]
    public void TheRaceStartersWarningAndTheWarpsItemLimitAnswerFromTheBag()
    {
        EnterWorld("cy");
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(21) == null; i++) Engine.Frame();
        RaceStarterRing();
        Assert.DoesNotContain(Full, Host.LastFrameTexts);
        QuickSlotAndItemTests.BackToTheWorld();
        for (int i = 0; i < 60; i++) { Host.Key("up"); Engine.Frame(); }
        NpcServiceRun.Talk(" WARP");
        Assert.True(Until("You need to carry the item this warp asks for.", 100));
        Assert.False(Logged(Request(0x13000135)), "no warp is asked for");
        Host.Click("OKAY");
        QuickSlotAndItemTests.BackToTheWorld();
        WindowTests.Say("/itemN 1 1 1");
        Assert.True(Reached("-> 0x31000061 sP_FE2CL_REP_PC_GIVE_ITEM_SUCC"), "the Plain Tee fills the last slot");
        NpcServiceRun.Talk(" WARP");
        Assert.True(Reached("-> 0x31000090 sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC", 300));
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Engine.RunFrames(60);
        Assert.Equal(1280f, UserContainer.GetPlayer().position.z, 1);
        RaceStarterRing();
        Assert.Contains(Full, Host.LastFrameTexts);
    }
}
