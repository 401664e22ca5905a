// The world reached through the start and the stand-in game server started in the test: the player's avatar, the
// NPCs and other players the server sends, moves and attacks.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests : ClientRun
{
    // A monster three steps ahead of the players' start (server 640000, 128000, 0; facing -y), a bus ten steps to the
    // side and a shiny behind.
    public WorldTests() : base(new GameServer.ServerSettings
    {
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 1, Type = 2, HP = 500, X = 640000, Y = 127700 } },
        Buses = { new GameServer.ServerSettings.ThingSetting { Id = 7, Type = 1, X = 641000, Y = 128000 } },
        Shinies = { new GameServer.ServerSettings.ThingSetting { Id = 5, Type = 1, X = 640000, Y = 128500 } },
    }) { }

    // A character past its tutorial entered through the client's start, until play is ready and the server's NPC is
    // in (it comes after loading completes, as fast as the machine lets its reply through).
    void EnterWorld()
    {
        EnterWorld("cy", "Cy", "Moss");
        Engine.RunFrames(20);
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(1) == null; i++) Engine.Frame();
    }

    [Fact]
    public void ThePlayersAvatarMovesOnTheArrowKeysAndTheServerGetsTheMove()
    {
        EnterWorld();
        Transform me = UserContainer.GetPlayer();
        Assert.NotNull(me);
        // Ahead on the map's ground (flat at 0 where the data folder holds no map art).
        Vector3 start = me.position;
        Assert.Equal((6400f, 0f, 1280f), (start.x, start.y, start.z)); // the enter reply's place (server 640000, 128000, 0)
        string move = "<-  " + string.Format("0x{0:X8}", (uint)E_eTYPE.CL2FE_REQ_PC_MOVE);
        for (int i = 0; i < 300 && (i < 30 || !Logged(move)); i++) { Host.Key("up"); Engine.Frame(); }
        Assert.NotEqual(new Vector2(start.x, start.z), new Vector2(me.position.x, me.position.z));
        Assert.Equal(0f, me.position.y);
        Assert.True(Logged(move));
    }

    [Fact]
    public void TheServersNpcAndAnotherPlayerAppearInTheirContainers()
    {
        using (var bob = new SecondClient())
        {
            int bobId = bob.Enter(Server.Port, "bob").iID;
            EnterWorld();
            Assert.NotNull(NpcContainer.SearchNpc(1));
            // Its name is drawn: the player's avatar, between it and the camera, hides no label.
            Engine.RunFrames(5);
            Assert.Contains("monster", Host.LastFrameTexts);
            for (int i = 0; i < 300 && UserContainer.SearchPlayer(bobId) == null; i++) Engine.Frame();
            Assert.NotNull(UserContainer.SearchPlayer(bobId));
            // The NPC's frames before its model loaded ran without throwing (its visibility switch copes with no model).
            Assert.DoesNotContain("at NpcMoveController.", Log.ToString());
        }
    }

    [Fact]
    public void AnAttackOnTheNpcAheadLowersItsHPByTheServersReply()
    {
        EnterWorld();
        Transform npc = NpcContainer.SearchNpc(1);
        Assert.NotNull(npc);
        var status = (Status)npc.GetComponent(typeof(Status));
        Assert.Equal(500, status.iCurHP);
        // The button held down, as a player holds it.
        string attack = "<-  " + string.Format("0x{0:X8}", (uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_NPCs);
        for (int i = 0; i < 300 && !Logged(attack); i++) { Host.Key("mouse 0"); Engine.Frame(); }
        Assert.True(Logged(attack));
        // Hits sent before the first reply arrived are answered too: wait until the client holds the server's HP.
        for (int i = 0; i < 300 && (status.iCurHP == 500 || status.iCurHP != Server.NpcHP(1)); i++) Engine.Frame();
        Assert.True(status.iCurHP <= 500 - GameServer.GameService.HitDamage);
        Assert.Equal(Server.NpcHP(1), status.iCurHP);
    }

    [Fact]
    public void ABusAndAShinyTheServerSendsAppearInTheirContainers()
    {
        EnterWorld();
        for (int i = 0; i < 300 && cnBusContainer.SearchBus(7) == null; i++) Engine.Frame();
        cnBusMoveController bus = cnBusContainer.SearchBus(7);
        Assert.NotNull(bus);
        Assert.Equal(new Vector3(6410f, 0f, 1280f), bus.transform.position);
        var shinies = ((cnShinyContainer)UnityEngine.Object.FindObjectOfType(typeof(cnShinyContainer))).GetMember();
        Assert.Equal(new Vector3(6400f, 0f, 1285f), ((Transform)shinies[5]).position);
    }

    [Fact]
    public void WalkingBackOntoTheShinyPicksItUp()
    {
        EnterWorld();
        var shinies = ((cnShinyContainer)UnityEngine.Object.FindObjectOfType(typeof(cnShinyContainer))).GetMember();
        for (int i = 0; i < 300 && !shinies.ContainsKey(5); i++) Engine.Frame();
        Assert.True(shinies.ContainsKey(5));
        for (int i = 0; i < 300 && shinies.ContainsKey(5); i++) { Host.Key("down"); Engine.Frame(); }
        Assert.False(shinies.ContainsKey(5));
        Assert.True(Reached(Request((uint)PACKETDEF.PacketType.CL2FE_REQ_SHINY_PICKUP)));
        // The server answers it, and the pickup's notice shows.
        Assert.True(Until("Picked up"));
    }
}
