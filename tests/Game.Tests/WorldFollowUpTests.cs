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
}
