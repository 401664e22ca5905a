// Riding, through the start and the stand-in game server started in the test: the bus boarded and ridden along its
// route, a vehicle from My Stuff mounted and dismounted with V, the Providence jet of the space zone boarded and flown.
using System;
using UnityEngine;
using Xunit;

public class RidingTests : ClientRun
{
    // The player a staff user (who makes items with "/itemN" and warps with "/goto"); a bus ten steps to the left of the
    // start, whose route goes 20 steps ahead, then 20 steps on to the left; the login message offering space flight and
    // the two jets docked at the Moon's and Mars's home docks in the space zone, as the stand-in's setting file has them.
    public RidingTests() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "cy" },
        Buses = { new GameServer.ServerSettings.ThingSetting { Id = 7, Type = 1, X = 641000, Y = 128000 } },
        BusRoutes = { new GameServer.ServerSettings.BusRouteSetting { BusId = 7, Speed = 1000, Stops = { new[] { 641000, 126000, 0 }, new[] { 643000, 126000, 0 } } } },
        Motd = "Providence space flight available [FFRSPACE:3]",
        Jets = { new GameServer.ServerSettings.ThingSetting { Type = 0, X = 846274, Y = 27074, Z = 71277 }, new GameServer.ServerSettings.ThingSetting { Type = 1, X = 903126, Y = 83126, Z = 354014 } },
    }) { }

    // Walked left into the bus and jumped onto its roof: the avatar stands on it, the server drives it from stop to
    // stop as the rider's moves on it tell where it is, and the rider goes along.
    [Fact]
    public void TheAvatarBoardsTheBusAndRidesItsRoute()
    {
        EnterWorld("cy", "Cy", "Moss");
        for (int i = 0; i < 300 && cnBusContainer.SearchBus(7) == null; i++) Engine.Frame();
        Engine.RunFrames(30);
        Transform me = UserContainer.GetPlayer(), bus = cnBusContainer.SearchBus(7).transform;
        for (int i = 0; i < 83; i++) { Host.Key("left"); Engine.Frame(); }
        Host.Key("space");
        Assert.True(Reached("-> 0x3100009D sP_FE2CL_TRANSPORTATION_MOVE", 200), "the bus leaves for its first stop");
        Assert.True(Logged(Request((uint)E_eTYPE.CL2FE_REQ_PC_MOVETRANSPORTATION)));
        Vector3 last = new Vector3(6430f, 0f, 1260f);
        for (int i = 0; i < 400 && (bus.position - last).magnitude > 0.1f; i++) Engine.Frame();
        Assert.True((bus.position - last).magnitude <= 0.1f, "the bus reached its last stop");
        Assert.True(Count("-> 0x3100009D sP_FE2CL_TRANSPORTATION_MOVE") >= 2, "by two moves of the server");
        Assert.True((me.position - (bus.position + new Vector3(0f, 0.5f, 0f))).magnitude < 0.2f, "the rider stands on its roof");
    }

    // "/itemN 10 1 1" makes a Hoverboard; a right-click on its icon in My Stuff's bag wears it in the vehicle slot; V
    // gets on (the server answers, the board's model under the avatar), the board outruns walking (six steps ahead reach
    // Old Town, which walking reaches in eight) and V again gets off.
    [Fact]
    public void AVehicleFromMyStuffIsMountedOutrunsWalkingAndIsDismountedWithV()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/itemN 10 1 1");
        Host.Key("i");
        Assert.True(Until("VEHICLE", 60));
        Engine.RunFrames(60); // the panel has slid in (its controls take no click while it slides)
        Host.RightClick("mobicon_801");
        Assert.True(Reached("-> 0x3100001A sP_FE2CL_PC_ITEM_MOVE_SUCC"));
        Engine.RunFrames(10);
        Host.Key("escape");
        for (int i = 0; i < 60 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        var status = (cnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarStatus));
        var rider = (cnAvatarAnimation)UserContainer.GetPlayer().GetComponent(typeof(cnAvatarAnimation));
        Assert.Equal(1, status.iEquipSlot[8]);
        Host.Key("v");
        Assert.True(Reached("-> 0x31000122 sP_FE2CL_PC_VEHICLE_ON_SUCC"));
        for (int i = 0; i < 100 && !(status.VehicleObj && status.VehicleObj.transform.parent); i++) Engine.Frame();
        Assert.True(rider.iVehicle > 0);
        Assert.Equal("vehicle", status.VehicleObj.transform.parent.name);
        Engine.RunFrames(20);
        for (int i = 0; i < 6; i++) { Host.Key("up"); Engine.Frame(); }
        Assert.True(Until("Old Town", 60), "the board reached Old Town");
        Host.Key("v");
        Assert.True(Reached("-> 0x31000124 sP_FE2CL_PC_VEHICLE_OFF_SUCC"));
        Engine.RunFrames(5);
        Assert.Equal(0, rider.iVehicle);
    }

    // The login message offers space flight; a staff warp ("/goto") into the space zone, where the client asks to watch
    // both jets and the stand-in answers with each one's snapshot, docked where the settings put it.
    [Fact]
    public void TheMotdOffersSpaceFlightAndTheJetsAreWatchedInTheSpaceZone()
    {
        EnterWorld("cy", "Cy", "Moss");
        for (int i = 0; i < 100 && !Host.LastFrameTexts.Exists(t => t.EndsWith("System: Providence space flight available [FFRSPACE:3]")); i++) Engine.Frame();
        Assert.Contains(Host.LastFrameTexts, t => t.EndsWith("System: Providence space flight available [FFRSPACE:3]"));
        WindowTests.Say("/goto 8463 271 713");
        Assert.True(Reached("-> 0x31000031 sP_FE2CL_REP_PC_GOTO_SUCC"));
        Assert.True(Until("KND Moon Base", 300), "the map names the space zone");
        for (int i = 0; i < 300 && Count("-> 0x3100015E ProvidenceSnapshot") < 2; i++) Engine.Frame();
        Assert.True(Count(Request(NebulaSpaceDefinition.ControlPacket)) >= 2, "both jets watched");
        Assert.True(Count("-> 0x3100015E ProvidenceSnapshot") >= 2);
    }

    // Boarded at the Moon's dock, the jet takes off on space and flies along its nose at the throttle the right arrow sets;
    // the avatar rides in it and the server flew it from the pilot's inputs; Escape lands it (not the quit menu, its key
    // elsewhere) on the Moon's ground, where the pilot set down beside it stays (the start's blank Moon).
    [Fact]
    public void TheJetIsBoardedFliesByThePilotsControlsAndLandsOnEscape()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/goto 8463 271 713");
        Assert.True(Until("BOARD THE PROVIDENCE JET", 400), "the jet's dialog opens at its dock");
        Transform jet = GameObject.Find("NS_Providence").transform;
        Assert.Equal("Jets", jet.parent.name);
        Vector3 dock = jet.position;
        Host.Click("BOARD THE PROVIDENCE JET");
        Assert.True(Until("PILOT  /  DOCKED", 100));
        Engine.RunFrames(100);
        Host.Key("space");
        Engine.Frame();
        for (int i = 0; i < 60; i++) { Host.Key("right"); Engine.Frame(); }
        Assert.True(Until("PILOT  /  FREE FLIGHT", 2000), "the jet takes off");
        Vector3 start = jet.position;
        Engine.RunFrames(300);
        // The panel's speed and throttle: "54 m/s   /   THROTTLE 60%" (the arrow held 60 frames of 0.02 s, at 0.5 a second).
        string[] panel = Host.LastFrameTexts.Find(t => t.Contains(" m/s   /   THROTTLE ")).Split(' ');
        Assert.True(int.Parse(panel[0]) >= 10, "the jet speeds up");
        Assert.Equal("60%", panel[panel.Length - 1]);
        Assert.True(Vector3.Dot(jet.position - start, jet.forward) > 1f, "the jet flies along its nose");
        Assert.True((jet.position - dock).magnitude > 4f);
        Assert.Equal(jet.position, UserContainer.GetPlayer().position);
        Assert.True(Logged(Request(0x130000BF)), "the server got the pilot's inputs");
        Host.Key("escape");
        for (int i = 0; i < 200 && ProvidenceClient.IsPiloting; i++) Engine.Frame();
        Assert.False(ProvidenceClient.IsPiloting, "Escape lands the jet");
        Assert.True(Until("Landed. Welcome to the surface.", 100));
        Engine.RunFrames(200);
        Assert.True(Vector3.Distance(UserContainer.GetPlayer().position, jet.position) < 6f, "the pilot is set down beside it and stays on the Moon's ground");
    }

    // At the dock Enter takes the pilot out (not the main menu, its key elsewhere). With a second player at the controls
    // the jet's dialog, opened anew once the player has been away, offers a passenger's seat, and LEAVE JET gets out.
    [Fact]
    public void AtTheDockEnterTakesThePilotOutAndAPassengerRidesAndLeaves()
    {
        void BoardAndLeave(string offer, string seated, Action leave)
        {
            Assert.True(Until(offer, 400), "the jet's dialog offers " + offer);
            Host.Click(offer);
            Assert.True(Until(seated, 100));
            leave();
            for (int i = 0; i < 100 && ProvidenceClient.IsPiloting; i++) Engine.Frame();
            Assert.False(ProvidenceClient.IsPiloting, "out of the docked jet from " + seated);
        }
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/goto 8463 271 713");
        BoardAndLeave("BOARD THE PROVIDENCE JET", "PILOT  /  DOCKED", () => Host.Key("return"));
        using (var bo = new SecondClient())
        {
            bo.Enter(Server.Port, "bo");
            bo.Send((uint)E_eTYPE.CL2FE_REQ_PC_STOP, new sP_CL2FE_REQ_PC_STOP { iX = 846300, iY = 27100, iZ = 71300 });
            bo.Send(NebulaSpaceDefinition.ControlPacket, new ProvidenceControl { version = 3, ship = 1, action = 2 });
            WindowTests.Say("/goto 8463 291 713");
            Engine.RunFrames(30);
            WindowTests.Say("/goto 8463 271 713");
            BoardAndLeave("RIDE AS PASSENGER", "PASSENGER  /  DOCKED", () => Host.Click("LEAVE JET"));
        }
    }
}
