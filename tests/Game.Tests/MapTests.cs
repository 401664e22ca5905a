// The world map (key m) through the start: the guide's marker (its NPC row's map icon, the map's NPC list in the data)
// named on hover with the missions it offers; in the space zone, the jets docked at the Moon's and Mars's home docks
// are listed docked.
using UnityEngine;
using Xunit;

public class MapTests : ClientRun
{
    // A staff account (for the warp); space flight offered, the jets docked where the code's dock normals meet the
    // bodies' ground, as the stand-in's setting file has them.
    public MapTests() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "cy" },
        Motd = "Providence space flight available [FFRSPACE:3]",
        Jets =
        {
            new GameServer.ServerSettings.ThingSetting { Id = 1, Type = 0, X = 846274, Y = 27074, Z = 71277 },
            new GameServer.ServerSettings.ThingSetting { Id = 2, Type = 1, X = 903126, Y = 83126, Z = 354014 },
        },
    }) { }

    // The map's key, pressed again while the NanoCom still takes no key (just after a warp), until the map opens.
    static void OpenMap()
    {
        for (int i = 0; i < 300 && GameFrame.Instance().iCurMode != 15; i++) { if (i % 50 == 0) Host.Key("m"); Engine.Frame(); }
        Engine.RunFrames(30);
    }

    // MY VIEW around the player; the mouse on the guide's marker, a step and a half behind and to the right.
    [Fact]
    public void TheGuidesMarkerNamesItAndTheMissionsItOffers()
    {
        EnterWorld("cy", "Cy", "Moss");
        OpenMap();
        Host.Click("MY VIEW");
        Engine.RunFrames(10);
        Host.ModifierClick(null, "492 380");
        QuickSlotAndItemTests.Point();
        Assert.Contains("Guide", Host.LastFrameTexts);
        Assert.Contains("(Lv. 01) First Steps", Host.LastFrameTexts);
    }

    [Fact]
    public void TheDockedJetsAreListedDockedInSpace()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/goto 8463 271 713");
        Assert.True(Until("KND Moon Base", 300), "the space zone");
        for (int i = 0; i < 600 && Count("-> 0x3100015E ProvidenceSnapshot") < 2; i++) Engine.Frame(); // both jets watched
        OpenMap();
        Assert.True(Until("PROVIDENCE JET 1 / Moon / available", 100));
        Assert.Contains("PROVIDENCE JET 2 / Mars / available", Host.LastFrameTexts);
    }
}
