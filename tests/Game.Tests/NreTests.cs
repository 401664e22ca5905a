// Run-time errors of the world reached through the stand-in game server, each test a job the error broke.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NreTests : IClassFixture<NreTests.World>
{
    public class World : ClientRun
    {
        public World() { EnterWorld("nia", "Nia", "Reed"); }
    }

    readonly World world;

    public NreTests(World world) { this.world = world; }

    // The NanoCom asks the server for new mail on entering (its empty request sent with the struct's size, not 0).
    [Fact]
    public void TheNanoComAsksTheServerForNewMail()
    {
        Assert.True(world.Reached(ClientRun.Request((uint)EPacketType.CL2FE_REQ_PC_EMAIL_UPDATE_CHECK)));
    }

    // The selection list dresses each listed character's preview from the gender's avatar model and switches its
    // portrait camera to drawing on demand.
    [Fact]
    public void TheSelectionListDressesTheCharactersPreview()
    {
        CnCharSelectionMode selection = null;
        foreach (CnCharSelectionMode m in Object.FindObjectsOfTypeAll(typeof(CnCharSelectionMode)))
            if (m.arrMyAvatars[0] != null) selection = m;
        Assert.NotNull((selection.arrMyAvatars[0].GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).Model);
        Assert.False((selection.GetComponent(typeof(PriteLioCharSelection)) as PriteLioCharSelection).camMyAvatars[0].enabled);
    }

    // My Stuff's portrait of the player: a copy of the avatar model, its face and hair combined into one skin.
    [Fact]
    public void MyStuffDressesThePlayersAvatar()
    {
        Host.Key("i");
        Engine.RunFrames(10);
        InventoryManagerScript inventory = GlobalManager.GetManager(11).GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript;
        cnAvatarStatus avatar = inventory.OwnAvatar.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        Host.Key("escape");
        for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(2, avatar.actorSkin.renderer.sharedMaterials.Length);
    }

    // My Stuff's NANOS tab switches the list to the nanos, its first use announced with its hint (row 40).
    [Fact]
    public void MyStuffsNanosTabShowsTheNanos()
    {
        Host.Key("i");
        Engine.RunFrames(10);
        // The panel's tabs take clicks once it has slid in (a second).
        Host.Click("NANOS");
        Engine.RunFrames(60);
        int tab = -1;
        foreach (Panel_PCStuffScript panel in Object.FindObjectsOfType(typeof(Panel_PCStuffScript)))
            if (panel.GetComponent("CnEquip") != null) tab = panel.ActiveInventoryTab;
        Host.Key("escape");
        for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(1, tab);
    }

    // My Stuff draws the character's health and fusion matter after its nano slots' cameras (the inventory prefab's
    // three), which the panel draws first.
    [Fact]
    public void MyStuffShowsTheCharactersHealthAndFusionMatter()
    {
        Host.Key("i");
        Engine.RunFrames(10);
        List<string> shown = new List<string>(Host.LastFrameTexts);
        Host.Key("escape");
        for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Contains("health", shown);
        Assert.Contains("fusion matter", shown);
    }
}
