// The NPC ring's services reached as the player reaches them: the talk key (the attack button) on the service's NPC
// three steps ahead of the start, the ring's button, the mode it opens; the stand-in's answer shows in the mode.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NpcServiceRun : ClientRun
{
    // The NPC of the data's table row three steps ahead of the players' start (facing -y), a second one further on
    // when given; the server's player cy with 1000 taros and the warp locations 2 and 3 registered.
    public NpcServiceRun(int npcType, int furtherType = 0) : base(new GameServer.ServerSettings
    {
        StartTaros = 1000,
        Players = { new GameServer.ServerSettings.PlayerSetting { Id = "cy", Password = "secret", FirstName = "Cy", LastName = "Moss", WarpLocations = 6 } },
        Npcs =
        {
            new GameServer.ServerSettings.NpcSetting { Id = 21, Type = npcType, HP = 100, X = 640000, Y = 127700 },
            new GameServer.ServerSettings.NpcSetting { Id = 22, Type = furtherType, HP = 100, X = 640000, Y = 126500 },
        },
        Transports =
        {
            new GameServer.ServerSettings.TransportSetting { Id = 2, Type = 1, X = 660000, Y = 128000, Cost = 50 },
            new GameServer.ServerSettings.TransportSetting { Id = 3, Type = 1, X = 700000, Y = 150000, Cost = 5000 },
        },
    }) { }

    // Into the world, then the talk key pressed at the NPC ahead until its ring shows the button, which is clicked.
    public void EnterAndTalk(string button)
    {
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("HOME TOWN - PLAZA"));
        Host.Click("ENTER THE GAME");
        for (int i = 0; i < 600 && !(GameFrame.Instance().iCurMode == 5 && GameFrame.IsReadyForPlay()); i++) Engine.Frame();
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
    // their fares: the far one costs more than the player has (refused, as the window checks it), the near one is paid
    // and the stand-in moves the player there.
    [Fact]
    public void ThePilotsRouteIsPaidAndMovesThePlayerAndTooFewTarosAreRefused()
    {
        EnterAndTalk(" WARP");
        Assert.True(Until("WHERE TO?", 60));
        Assert.Equal(19, GameFrame.Instance().iCurMode);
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
        Engine.RunFrames(30);
        Host.Key("i");
        Engine.RunFrames(30);
        Assert.Contains("|0|0|0|0|0|0|9|5|0|", VendorTests.Shown());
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
