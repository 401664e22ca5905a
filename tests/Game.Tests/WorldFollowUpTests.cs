// Follow-ups of the world's jobs, each through the client's start against the stand-in game server started in the test:
// the login host's web folder (news slides, bundle manifest), ...
using System;
using UnityEngine;
using Xunit;

public class WorldFollowUpTests : ClientRun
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
}
