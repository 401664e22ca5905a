// The item popups' routes: the buttons each popup offers by the window it opens in and the slot the item is in, as the
// popups test those popup and slot types by number: through the start's input where one client reaches the window (a
// mail being written, My Stuff, a vendor), else opened as that window opens them.
using UnityEngine;
using Xunit;
using Models;

public class ItemPopupTests : ClientRun
{
    // pia holds 500 taros (a mail's postage), two Health Packs, a crate (holding three more), a Plain Tee and a Striped
    // Shirt; the NPC ahead sells a Blaster and a crate.
    public ItemPopupTests() : base(new GameServer.ServerSettings
    {
        StartTaros = 500,
        Chests = { new GameServer.ServerSettings.ChestSetting { ChestId = 1, Type = 7, Id = 1, Opt = 3 } },
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 3, Type = 1, HP = 400, X = 640000, Y = 127700, VendorId = 1 } },
        Vendors = { new GameServer.ServerSettings.VendorSetting { Id = 1, Items = { new GameServer.ServerSettings.VendorItem { Type = 0, Id = 1, Opt = 1, Price = 100 },
            new GameServer.ServerSettings.VendorItem { Type = 9, Id = 1, Opt = 1, Price = 200 } } } },
        Players = { new GameServer.ServerSettings.PlayerSetting { Id = "pia", Password = "secret", FirstName = "Pia", LastName = "Lund", Items = {
            new GameServer.ServerSettings.ItemSetting { Type = 7, Id = 1, Opt = 2 }, new GameServer.ServerSettings.ItemSetting { Type = 9, Id = 1, Opt = 1 },
            new GameServer.ServerSettings.ItemSetting { Type = 1, Id = 1, Opt = 1 }, new GameServer.ServerSettings.ItemSetting { Type = 1, Id = 2, Opt = 1 } } } },
    }) { }

    static InventoryManagerScript Inventory => Cached.InventoryManagerScript;

    // A press on the label at rest, as the start's "press" does (once the window has slid in), and the popup's button
    // drawn.
    static bool Press(string label, string button)
    {
        Host.ModifierClick(null, label);
        for (int i = 0; i < 300 && Host.Pointing; i++) Engine.Frame();
        return Until(button, 30);
    }

    // The bag's item, as the window's slot of that type holds it, its popup opened as the window opens it, and the
    // popup's button drawn.
    static bool Opens(GUIMode window, int slotType, InventoryManagerScript.sItemType type, int id, string button)
    {
        PopupControll.HideAll();
        PlayerInventoryItem item = Inventory.PlayerInventoryList.Find(it => it.iSlotType == 1 && it.ItemType == type && it.iID == id);
        var held = new PlayerInventoryItem(slotType, item.SlotID, "", 0, item.icon, type, id, item.iOpt);
        PopupControll.Popup((int)window, slotType, new Rect(-1f, -1f, 0f, 0f), 7, held, Inventory.ownstatus, Inventory);
        return Until(button, 10);
    }

    [Fact]
    public void EachWindowsItemPopupOffersTheButtonsOfItsSlot()
    {
        EnterWorld("pia");
        // A mail being written: the pack attached, then pressed in the mail's slot, offers UNATTACH.
        Host.Key("l");
        Assert.True(Until("SEND MAIL", 60));
        Host.Click("SEND MAIL");
        Assert.True(Until("BUDDY LIST", 60));
        Engine.RunFrames(60);
        Assert.True(Press("wpnicon_01", "Amount"));
        Host.Click("2");
        Engine.RunFrames(3);
        Host.Click("ATTACH");
        Engine.RunFrames(10);
        Assert.True(Press("wpnicon_01", "UNATTACH"), "the attached pack's popup");
        Host.Click("UNATTACH");
        Engine.RunFrames(10);
        QuickSlotAndItemTests.BackToTheWorld();
        QuickSlotAndItemTests.OpenMyStuff();
        // My Stuff: USE ITEM on the pack, the comparison window's tag of the worn shirt.
        Assert.True(Press("wpnicon_01", "USE ITEM"));
        PopupControll.HideAll();
        Host.RightClick("nanoicon_101");
        Engine.RunFrames(30);
        Assert.True(Press("nanoicon_102", "Equipped"), "the worn Tee's comparison window");
        PopupControll.HideAll();
        Assert.True(Press("generalitemicon_09", "OPEN"));
        Host.Click("OPEN");
        Assert.True(Reached("-> 0x3100007D sP_FE2CL_REP_ITEM_CHEST_OPEN_SUCC"), "the crate opened");
        Assert.True(Until("Item received", 30));
        // The other windows' slots, as those windows open the bag's items' popups: a trade offer, the combiner's STYLE
        // slot, the disassembler's bag, the vault.
        Assert.True(Opens(GUIMode.eGui_Trade, 8, InventoryManagerScript.sItemType.eItemType_General, 1, "REMOVE FROM TRADE"));
        Assert.True(Opens(GUIMode.eGui_Combi, 19, InventoryManagerScript.sItemType.eItemType_UpperBody, 2, "MOVE TO MY STUFF"));
        Assert.True(Opens(GUIMode.eGui_Dismantle, 1, InventoryManagerScript.sItemType.eItemType_General, 1, "BREAK"));
        Assert.True(Opens(GUIMode.eGui_Bank, 3, InventoryManagerScript.sItemType.eItemType_General, 1, "MOVE TO MY EQUIPMENT"));
        Assert.DoesNotContain("MOVE TO VAULT", Host.LastFrameTexts);
        PopupControll.HideAll();
        QuickSlotAndItemTests.BackToTheWorld();
        // The vendor's Blaster tried on, its crate bought.
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 10; i++) { Host.Key("mouse 0"); Engine.RunFrames(5); }
        Assert.True(Until(" ENTER STORE", 50));
        Host.Click(" ENTER STORE");
        Assert.True(Until("Supply Crate", 100));
        Engine.RunFrames(60); // the shop has slid in
        Host.Click("Blaster");
        Assert.True(Until("TRY ON", 20));
        Host.Click("TRY ON");
        Engine.RunFrames(5);
        Assert.False(Inventory.cmTryOn.enabled, "the try-on view took its camera");
        Host.Key("escape"); // closes the Blaster's popup, which held the list's clicks
        Engine.RunFrames(20);
        Host.Click("Supply Crate");
        Assert.True(Until("Open to receive one of these items:", 20), "the crate's own popup");
        Host.Click("BUY");
        Assert.True(Reached(Request(0x13000130)), "a buy, not a buy-back");
        Assert.True(Reached("-> 0x310001E0 sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC"));
        Engine.RunFrames(5);
        Assert.Equal(300, Inventory.ownstatus.iTaros); // the price the store drew
    }
}
