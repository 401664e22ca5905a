// More of the world's jobs, each through the client's start against the stand-in game server started in the test:
// the login host's web folder (news slides, bundle manifest), ...
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class NewsMovesAndHintTests : ClientRun
{
    // The login screen fetches the bundle manifest and the news slider's slides from the login host's /ff/ folder.
    [Fact]
    public void LoginScreenLoadsTheNewsSlidesAndTheBundleVersions()
    {
        StartClient();
        Assert.True(Reached("<-  GET /ff/news/news2.png", 300), "the second slide was fetched");
        Assert.True(Logged("<-  GET /ff/news/news1.png"));
        Assert.True(Logged("<-  GET /ff/bundleManifest.json"));
        Assert.Equal(1, AssetLoader.bundleVersions["FFRGui.resourceFile"]);
        Assert.DoesNotContain("News slider", Log.ToString());
    }

    // Another player's move, which the server hands on, is replayed by the client's copy of that player (the frame's EP
    // container syncs the map's EP elements to the move's server time).
    [Fact]
    public void AnotherPlayersMoveIsReplayed()
    {
        using (var bob = new SecondClient())
        {
            int bobId = bob.Enter(Server.Port, "bob").iID;
            EnterWorld("cy", "Cy", "Moss");
            for (int i = 0; i < 300 && UserContainer.SearchPlayer(bobId) == null; i++) Engine.Frame();
            Transform other = UserContainer.SearchPlayer(bobId);
            float x = other.position.x;
            // The entry synced the EP elements; a sync comes again once its 10 s cool-down is over.
            for (int i = 0; i < 600 && GameCondition.IsCoolTime(11); i++) Engine.Frame();
            bob.Send((uint)E_eTYPE.CL2FE_REQ_PC_MOVE, new sP_CL2FE_REQ_PC_MOVE { iX = 640300, iY = 128000, iAngle = 90, iSpeed = 600, fVX = 1f });
            Assert.True(Reached("-> 0x31000008 sP_FE2CL_PC_MOVE"), "the server hands the move on");
            for (int i = 0; i < 300 && other.position.x < x + 1f; i++) Engine.Frame();
            Assert.True(other.position.x >= x + 1f, "the other player walks");
            Assert.DoesNotContain("GameFrameEpContainer", Log.ToString());
        }
    }

    // ITEM COLLECTION's first use draws its hint for the table's 5 s and tells the server, which keeps the flag and sends
    // it on entering: a new start's first use of it shows none.
    [Fact]
    public void ItemCollectionsFirstUseHintShowsForItsTimeAndNotAgainInANewStart()
    {
        const string hint = "Fill a set to earn its bonus.";
        EnterWorld("cy", "Cy", "Moss");
        HudTests.Press("ITEM COLLECTION");
        Assert.True(Until(hint, 30), "the hint shows");
        Assert.True(Reached("<-  0x13000110"), "the server is told");
        Engine.RunFrames(200);
        Assert.Contains(hint, Host.LastFrameTexts);
        Engine.RunFrames(60);
        Assert.DoesNotContain(hint, Host.LastFrameTexts);
        EndClient();
        EnterWorld("cy");
        HudTests.Press("ITEM COLLECTION");
        Assert.True(Until("Collected 0 / 1 (0%)", 30), "the item collection shows");
        Assert.False(Until(hint, 30), "no hint again");
        Assert.Equal(1, Count("<-  0x13000110"));
    }
}

// The vendor of VendorTests, selling a weapon, a shirt and Health Packs at the prices of the client's item tables.
public class ShopTradeTests : ClientRun
{
    public ShopTradeTests() : base(new GameServer.ServerSettings
    {
        StartTaros = 1000,
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 3, Type = 1, HP = 400, X = 640000, Y = 127700, VendorId = 1 } },
        Vendors = { new GameServer.ServerSettings.VendorSetting { Id = 1, Items = {
            new GameServer.ServerSettings.VendorItem { Type = 0, Id = 1, Opt = 1, Price = 100, SellPrice = 25 },
            new GameServer.ServerSettings.VendorItem { Type = 1, Id = 1, Opt = 1, Price = 100, SellPrice = 25 },
            new GameServer.ServerSettings.VendorItem { Type = 7, Id = 1, Opt = 1, Price = 50, SellPrice = 10 } } } },
    }) { }

    static void Choose(string item)
    {
        Host.Click(item);
        Engine.RunFrames(20);
    }

    // The new character "cy" (1000 taros) at the shop of the NPC ahead, come to rest.
    void OpenShop()
    {
        EnterWorld("cy", "Cy", "Moss");
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(3) == null; i++) Engine.Frame();
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 10; i++) { Host.Key("mouse 0"); Engine.RunFrames(5); }
        Assert.True(Until("Shows newcomers around.", 50), "the NPC's dialog opens");
        Host.Click(" ENTER STORE");
        Assert.True(Until("50 TAROS", 50), "the shop opens with its goods");
        Assert.Contains("|Plain Tee|LEVEL 1|100 TAROS|Health Pack|50 TAROS|", VendorTests.Shown());
        Engine.RunFrames(60); // the shop has slid in
    }

    // The shop shows the prices it charges; a right-click on the bag's shirt sells it (on the BUY BACK tab, where the
    // goods' own shirt icon is not drawn); two Health Packs are bought through the count prompt's keys; a weapon the
    // taros left do not pay for is refused, with the message box saying so.
    [Fact]
    public void TheShopSellsBuysByCountAndRefusesWhatTheTarosDoNotPay()
    {
        OpenShop();
        Choose("Plain Tee");
        Host.Click("BUY");
        Assert.True(Reached("-> 0x310001E0 sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC"));
        Engine.RunFrames(10);
        Assert.Contains(VendorTests.Taros(900), VendorTests.Shown());
        Host.Click("BUY BACK");
        Engine.RunFrames(10);
        Host.RightClick("nanoicon_101");
        Assert.True(Reached("-> 0x310001E4 sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC"));
        Engine.RunFrames(10);
        Assert.Contains(VendorTests.Taros(925), VendorTests.Shown());
        Host.Click("BUY");
        Engine.RunFrames(10);
        Choose("Health Pack");
        Host.Click("2");
        Engine.RunFrames(5);
        Host.Click("BUY");
        Assert.True(Reached("-> 0x310001E0 sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC"));
        Engine.RunFrames(10);
        Assert.Contains(VendorTests.Taros(825), VendorTests.Shown());
        // The count asked for is held to what the taros pay for: 16 more.
        Choose("Health Pack");
        Host.Click("3");
        Engine.RunFrames(5);
        Host.Click("0");
        Engine.RunFrames(5);
        Host.Click("BUY");
        Engine.RunFrames(30);
        Assert.Contains(VendorTests.Taros(25), VendorTests.Shown());
        Choose("Blaster");
        Host.Click("BUY");
        Assert.True(Reached("-> 0x310001DF sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_FAIL"));
        Assert.True(Until("The purchase did not go through.", 30));
        Assert.Contains(VendorTests.Taros(25), VendorTests.Shown());
        var bag = Cached.InventoryManagerScript.PlayerInventoryList.FindAll(it => it.iSlotType == 1 && it.iID > 0);
        Assert.Equal(new[] { 2, 16 }, bag.ConvertAll(it => it.iOpt).ToArray());
    }

    // Sold goods are bought back from the BUY BACK tab's rows (the client counts them from 1), each at the price the tab
    // shows, what it fetched times 1.25: a Plain Tee (25, back for 31) and three Health Packs sold at once (30, back for 37).
    [Fact]
    public void SoldGoodsAreBoughtBackAtThePricesTheTabShows()
    {
        OpenShop();
        Choose("Plain Tee");
        Host.Click("BUY");
        Choose("Health Pack");
        Host.Click("3");
        Engine.RunFrames(5);
        Host.Click("BUY");
        for (int i = 0; i < 100 && Count("-> 0x310001E0 sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC") < 2; i++) Engine.Frame();
        Host.Click("BUY BACK");
        Engine.RunFrames(10);
        Host.RightClick("nanoicon_101");
        Assert.True(Reached("-> 0x310001E4 sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC"));
        Host.ModifierClick("ctrl", "wpnicon_01");
        Assert.True(Until("SELL", 30), "the packs' count prompt");
        Host.Click("3");
        Engine.RunFrames(5);
        Host.Click("SELL");
        Assert.True(Until("37 TAROS", 60));
        Assert.Contains("|Plain Tee|LEVEL 1|31 TAROS|", VendorTests.Shown());
        Assert.Contains(VendorTests.Taros(805), VendorTests.Shown());
        foreach (string row in new[] { "Health Pack", "Plain Tee" })
        {
            Choose(row);
            Host.Click("BUY BACK");
            Engine.RunFrames(30);
        }
        Assert.Equal(2, Count("-> 0x310001E2 sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC"));
        Assert.Contains(VendorTests.Taros(737), VendorTests.Shown());
        var bag = Cached.InventoryManagerScript.PlayerInventoryList.FindAll(it => it.iSlotType == 1 && it.iID > 0);
        Assert.Equal(new[] { (1, 1), (7, 3) }, bag.ConvertAll(it => ((int)it.ItemType, it.iOpt)).OrderBy(x => x).ToArray());
    }

    // Two Health Pack stacks and a Plain Tee bought, My Stuff's STACK button (from the shop's GO TO MY STUFF) moves only
    // the smaller stack onto the larger (the stand-in swaps them): the shop's Health Pack row is no bag slot, the Tee stays.
    [Fact]
    public void TheStackButtonAfterTheShopMovesOnlyTheBagsStacks()
    {
        OpenShop();
        foreach ((string item, string count) in new[] { ("Health Pack", "2"), ("Health Pack", "3"), ("Plain Tee", null) })
        {
            Choose(item);
            if (count != null) { Host.Click(count); Engine.RunFrames(5); }
            int bought = Count("-> 0x310001E0 sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC");
            Host.Click("BUY");
            for (int i = 0; i < 100 && Count("-> 0x310001E0 sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC") == bought; i++) Engine.Frame();
            Engine.RunFrames(10);
        }
        Host.Click("GO TO MY STUFF");
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 6; i++) Engine.Frame();
        Engine.RunFrames(60); // the panel has slid in
        ClickAt("993 601"); // the STACK button
        Assert.True(Reached("-> 0x3100001A sP_FE2CL_PC_ITEM_MOVE_SUCC"));
        Engine.RunFrames(30);
        var bag = Cached.InventoryManagerScript.PlayerInventoryList.FindAll(it => it.iSlotType == 1 && it.iID > 0);
        Assert.Equal(new[] { (0, 7, 3), (1, 7, 2), (2, 1, 1) }, bag.ConvertAll(it => (it.SlotID, (int)it.ItemType, it.iOpt)).OrderBy(x => x).ToArray());
        Assert.Equal(1, Count(Request(0x1300000A)));
    }
}

// My Stuff of a staff user who makes a shirt and two Health Packs with "/itemN".
public class MyStuffTests : ClientRun
{
    public MyStuffTests() : base(new GameServer.ServerSettings { StaffAccounts = { "cy" } }) { }

    // In My Stuff (come to rest) the Striped Shirt (level 3) dragged onto the chest is refused at level 1; a right-click
    // wears the bag's shirt and a second one on the worn shirt puts it back in the bag; a right-click on a Health Pack
    // uses one: the stand-in answers, one is left, and back in the world the chat says it was used.
    [Fact]
    public void MyStuffWearsAndTakesOffTheShirtAndUsesAHealthPack()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/itemN 1 1 1");
        WindowTests.Say("/itemN 7 1 2");
        WindowTests.Say("/itemN 1 2 1");
        Host.Key("i");
        Engine.RunFrames(60);
        Host.Drag("nanoicon_102", "CHEST");
        Assert.True(Until("Your level is too low to use this item.", 20), "the level refusal");
        Host.Click("OKAY");
        Engine.RunFrames(10);
        Predicate<Models.PlayerInventoryItem> shirt = it => it.ItemType == InventoryManagerScript.sItemType.eItemType_UpperBody && it.iID == 1;
        Host.RightClick("nanoicon_101");
        Assert.True(Reached("-> 0x3100001A sP_FE2CL_PC_ITEM_MOVE_SUCC"));
        Engine.RunFrames(10);
        Assert.True(Cached.InventoryManagerScript.PlayerInventoryList.Find(shirt).IsEquipped, "worn");
        Host.RightClick("nanoicon_101");
        for (int i = 0; i < 100 && Count("-> 0x3100001A sP_FE2CL_PC_ITEM_MOVE_SUCC") < 2; i++) Engine.Frame();
        Engine.RunFrames(10);
        Assert.Equal(1, Cached.InventoryManagerScript.PlayerInventoryList.Find(shirt).iSlotType);
        Host.RightClick("wpnicon_01");
        Assert.True(Reached("-> 0x310000D3"));
        Engine.RunFrames(5);
        Assert.Equal(1, Cached.InventoryManagerScript.PlayerInventoryList.Find(it => it.iID > 0 && it.ItemType == InventoryManagerScript.sItemType.eItemType_General).iOpt);
        // Back in the world (a first-use hint's bubble may take the first Escape).
        for (int i = 0; i < 60 && GameFrame.Instance().iCurMode != 5; i++) { if (i % 10 == 0) Host.Key("escape"); Engine.Frame(); }
        Assert.True(Until("You used a Health Pack.", 30));
    }
}
