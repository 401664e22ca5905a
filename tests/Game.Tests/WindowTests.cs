// The windows of the world (Server Info, Activities, ...), reached through the start, the login road and the stand-in
// game server started in the test.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One world for the class: a character of the stand-in's, entered through the client's road once.
public class WorldFixture : IDisposable
{
    // The stand-in's attendance event of three days (as its setting file has it).
    readonly GameServer.GameService server = new GameServer.GameService(0, new GameServer.ServerSettings
    {
        Attendance = new GameServer.ServerSettings.AttendanceSetting
        {
            Title = "Daily attendance",
            Desc = "Come back every day for a reward.",
            Days =
            {
                new GameServer.ServerSettings.AttendanceDay { Day = 1, Type = 0, Taros = 100, ReqLevel = 1 },
                new GameServer.ServerSettings.AttendanceDay { Day = 2, Type = 0, Taros = 200, ReqLevel = 1 },
                new GameServer.ServerSettings.AttendanceDay { Day = 3, Type = 0, Taros = 300, ReqLevel = 1 },
            },
        },
    });
    public readonly List<string> received = new List<string>();
    public readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public WorldFixture()
    {
        Engine.Reset();
        Cached.BundlesReady = false;
        cnSystemMessageManager.SetSysPopUp(false);
        // A world entered before in this process left its avatar models, built once, destroyed with its scene.
        AvatarAnimationChanger.AvatarModels.Clear();
        AvatarAnimationChanger.isSet = false;
        server.Log = s => { lock (received) received.Add(s.Trim()); };
        server.Start();
        Console.SetOut(log);
        EnterWorld("wen", "Wen", "Dee");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        server.Dispose();
        csSocketManager.Disconnect();
        // Replies the world got but no frame read any more.
        while (csSocketManager.GetPacket() != null) { }
        Engine.Reset();
        Cached.BundlesReady = false;
        cnSystemMessageManager.SetSysPopUp(false);
        typeof(DongLoader).GetField("m_IsReadyForPlay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
    }

    public static bool Until(string text, int frames = 300)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (Host.LastFrameTexts.Contains(text)) return true;
        }
        return false;
    }

    public bool Logged(string line)
    {
        lock (received) return received.Contains(line);
    }

    // Runs frames until the server logged the line; false when it never did.
    public bool Reached(string line, int frames = 100)
    {
        for (int i = 0; i < frames && !Logged(line); i++) Engine.Frame();
        return Logged(line);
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

    // An account with a named character past its tutorial, made before the client starts; then the client's road
    // from its login form to that character in the world, ready for play.
    void EnterWorld(string id, string first, string last)
    {
        csSocketManager.Connect("127.0.0.1", server.Port);
        Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = id, szPassword = "secret", iLoginType = 1, iClientVerC = 44 });
        var succ = Reply().GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
        csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(succ.uiSvrTime, succ.iCharCount + 1, succ.iSlotNum + 1);
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 1, iGender = 1, szFirstName = first, szLastName = last });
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
        Host.Type(id);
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
        for (int i = 0; i < 300 && !GameFrame.IsReadyForPlay(); i++) Engine.Frame();
        Assert.True(GameFrame.IsReadyForPlay());
        Assert.True(Until("ALL"));
    }
}

public class WindowTests : IClassFixture<WorldFixture>
{
    readonly WorldFixture w;
    public WindowTests(WorldFixture w) { this.w = w; }

    // The window's close button (an image) hides it.
    static void Close<T>() where T : CnBehaviour
    {
        Host.Click("close_normal");
        for (int i = 0; i < 20 && Helpers.GuiHelper.GetGUI<T>().GameObject.activeSelf; i++) Engine.Frame();
        Assert.False(Helpers.GuiHelper.GetGUI<T>().GameObject.activeSelf);
    }

    // GameFrame shows both on PC_ENTER_SUCC: Server Info draws the server's clock, Activities starts once shown and
    // finds the Attendance window it opens.
    [Fact]
    public void ServerInfoAndActivitiesShowOnEntering()
    {
        Engine.RunFrames(20);
        Assert.Contains(Host.LastFrameTexts, t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^\d\d:\d\d$"));
        var activities = Helpers.GuiHelper.GetGUI<PriteLio.ActivitiesGui.ActivitiesGui>();
        Assert.True(activities.GameObject.activeInHierarchy);
        // Its handler reads the Attendance window each frame, without error once started.
        int seen = w.log.ToString().Length;
        Engine.RunFrames(10);
        Assert.DoesNotContain("RenderHandler:", w.log.ToString().Substring(seen));
    }

    // The Activities' leaderboard button (an image) opens Ranking, whose page and first player come from the stand-in.
    [Fact]
    public void RankingOpensFromActivities()
    {
        Engine.RunFrames(20);
        Host.Click("dexboard_btn_n");
        Assert.True(WorldFixture.Until("FENVALIO LEADERBOARD"));
        Assert.True(WorldFixture.Until("Wen Dee"), "the page's player");
        Assert.True(w.Reached("-> 0x31000138 sP_FE2CL_REP_RANKING_PAGE"));
        Assert.True(w.Reached("-> 0x31000139 sP_FE2CL_REP_RANKING_PLAYER"));
    }

    // The stand-in's event reply shows the Activities' attendance button; it opens the event's days, and "receive"
    // claims the first day, whose taros the stand-in adds.
    [Fact]
    public void AttendanceOpensFromActivitiesAndClaimsADay()
    {
        Engine.RunFrames(20);
        Host.Click("attendance_event_btn_n");
        Assert.True(WorldFixture.Until("Daily attendance", 100), "the event's title from the stand-in");
        Assert.Contains("Come back every day for a reward.", Host.LastFrameTexts);
        Assert.True(WorldFixture.Until("1 Day", 100), "the days from the reply");
        Assert.Contains("receive", Host.LastFrameTexts);
        Host.Click("receive");
        Assert.True(w.Reached("<-  0x130000A6"), "the claim reached the stand-in");
        Assert.True(WorldFixture.Until("Current Streak: 1", 100));
        Close<PriteLio.AttendanceEventGui.AttendanceEventGui>();
    }
}
