// The world reached through the start and the stand-in game server started in the test: the player's avatar, the
// NPCs and other players the server sends, moves and attacks.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests : IDisposable
{
    // A monster three steps ahead of the players' start (server 640000, 128000, 0; facing -y).
    readonly GameServer.GameService server = new GameServer.GameService(0, new GameServer.ServerSettings
    {
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 1, Type = 2, HP = 500, X = 640000, Y = 127700 } },
    });
    readonly List<string> received = new List<string>();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public WorldTests()
    {
        Engine.Reset();
        Cached.BundlesReady = false;
        cnSystemMessageManager.SetSysPopUp(false);
        // The avatar models an earlier start in this test run built (and its end destroyed).
        AvatarAnimationChanger.AvatarModels.Clear();
        AvatarAnimationChanger.isSet = false;
        server.Log = s => { lock (received) received.Add(s.Trim()); };
        server.Start();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        server.Dispose();
        csSocketManager.Disconnect();
        Engine.Reset();
        Cached.BundlesReady = false;
        cnSystemMessageManager.SetSysPopUp(false);
        typeof(DongLoader).GetField("m_IsReadyForPlay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
    }

    bool Logged(string line)
    {
        lock (received) return received.Contains(line);
    }

    static void Send(uint type, object body)
    {
        var p = new csSocketData();
        p.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(body.GetType()), type);
        p.SetStruct(body, 0);
        csSocketManager.Send(p);
    }

    static csSocketData Reply()
    {
        for (int i = 0; i < 400; i++)
        {
            csSocketManager.Update();
            csSocketData p = csSocketManager.GetPacket();
            if (p == null) { System.Threading.Thread.Sleep(5); continue; }
            csSocketManager.Decrypt_Data(p.m_PacketData, (int)p.m_iPacketSize);
            return p;
        }
        throw new TimeoutException("no reply");
    }

    static bool Until(string text, int frames = 300)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (Host.LastFrameTexts.Contains(text)) return true;
        }
        return false;
    }

    // An account with a character past its tutorial, made through the client's socket code; then the client's
    // start logs it in and enters the world until play is ready.
    void EnterWorld()
    {
        csSocketManager.Connect("127.0.0.1", server.Port);
        Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = "cy", szPassword = "secret", iLoginType = 1, iClientVerC = 44 });
        var succ = Reply().GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
        csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(succ.uiSvrTime, succ.iCharCount + 1, succ.iSlotNum + 1);
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 1, iGender = 1, szFirstName = "Cy", szLastName = "Moss" });
        long uid = Reply().GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0).iPC_UID;
        Send((uint)P_CL2LS.REQ_CHAR_CREATE, new sP_CL2LS_REQ_CHAR_CREATE { PCStyle = new sPCStyle { iPC_UID = uid, iGender = 1 } });
        Reply();
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_TUTOR, new sP_CL2LS_REQ_SAVE_CHAR_TUTOR { iPC_UID = uid, iTutorialFlag = 1 });
        System.Threading.Thread.Sleep(20);
        csSocketManager.Disconnect();

        ClientScene.Build();
        Assert.True(Until("login", 400));
        CnLoginMode.nLoginServerPort = server.Port;
        Engine.RealFrameTime = 0.001f;
        Host.Type("cy");
        Engine.RunFrames(2);
        Host.Key("tab");
        Engine.RunFrames(2);
        Host.Type("secret");
        Engine.RunFrames(2);
        Host.Click("login");
        Assert.True(Until("+ Server 1 ----------------"));
        Host.Click("+ Server 1 ----------------");
        Assert.True(Until("- Channel 1  -------"));
        Host.Click("- Channel 1  -------");
        Engine.RunFrames(2);
        Host.Click("Connect");
        Assert.True(Until("HOME TOWN - PLAZA"));
        Host.Click("ENTER THE GAME");
        for (int i = 0; i < 600 && !GameFrame.IsReadyForPlay(); i++) Engine.Frame();
        Assert.True(GameFrame.IsReadyForPlay());
        Engine.RunFrames(20);
        // The server's NPC comes after loading completes, as fast as the machine lets its reply through.
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(1) == null; i++) Engine.Frame();
    }

    [Fact]
    public void ThePlayersAvatarMovesOnTheArrowKeysAndTheServerGetsTheMove()
    {
        EnterWorld();
        Transform me = UserContainer.GetPlayer();
        Assert.NotNull(me);
        // Ahead on the ground (the stand-in's map has no ground, so the avatar also falls).
        Vector3 start = me.position;
        Assert.Equal((6400f, 1280f), (start.x, start.z)); // the enter reply's place (server 640000, 128000)
        string move = "<-  " + string.Format("0x{0:X8}", (uint)E_eTYPE.CL2FE_REQ_PC_MOVE);
        for (int i = 0; i < 300 && (i < 30 || !Logged(move)); i++) { Host.Key("up"); Engine.Frame(); }
        Assert.NotEqual(new Vector2(start.x, start.z), new Vector2(me.position.x, me.position.z));
        Assert.True(Logged(move));
    }

    [Fact]
    public void TheServersNpcAndAnotherPlayerAppearInTheirContainers()
    {
        using (var bob = new GameServerTests.SecondClient())
        {
            int bobId = bob.Enter(server.Port, "bob").iID;
            EnterWorld();
            Assert.NotNull(NpcContainer.SearchNpc(1));
            for (int i = 0; i < 300 && UserContainer.SearchPlayer(bobId) == null; i++) Engine.Frame();
            Assert.NotNull(UserContainer.SearchPlayer(bobId));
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
        // The stand-in's map has no ground, so the avatar falls; each frame puts it back at the NPC's level.
        Transform me = UserContainer.GetPlayer();
        string attack = "<-  " + string.Format("0x{0:X8}", (uint)PACKETDEF.PacketType.CL2FE_REQ_PC_ATTACK_NPCs);
        for (int i = 0; i < 300 && !Logged(attack); i++)
        {
            me.position = new Vector3(me.position.x, npc.position.y, me.position.z);
            Host.Key("mouse 0");
            Engine.Frame();
        }
        Assert.True(Logged(attack));
        // Hits sent before the first reply arrived are answered too: wait until the client holds the server's HP.
        for (int i = 0; i < 300 && (status.iCurHP == 500 || status.iCurHP != server.NpcHP(1)); i++) Engine.Frame();
        Assert.True(status.iCurHP <= 500 - GameServer.GameService.HitDamage);
        Assert.Equal(server.NpcHP(1), status.iCurHP);
    }
}
