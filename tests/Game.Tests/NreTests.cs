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
