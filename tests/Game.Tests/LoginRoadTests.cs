// The road from the client's start through the login form to the server list and on, against the stand-in game
// server started in the test, with the player's input as the start takes it (typed texts, Tab, clicks, keys).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LoginRoadTests : IDisposable
{
    readonly GameServer.GameService server = new GameServer.GameService(0);
    readonly List<string> received = new List<string>();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public LoginRoadTests()
    {
        Engine.Reset();
        // A second start in one test run finds the bundles of the first one ready and its message box open.
        Cached.BundlesReady = false;
        cnSystemMessageManager.SetSysPopUp(false);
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
    }

    // The client's scene up to its login form, pointed at the test's server (as WWW/loginInfo.txt points the start
    // at its server), its frames taking real time from then on so that the server's replies come within a few.
    void StartClient()
    {
        ClientScene.Build();
        Assert.True(Until("login", 400), "the login form shows");
        CnLoginMode.nLoginServerPort = server.Port;
        Engine.RealFrameTime = 0.001f;
    }

    // Runs frames until the last one drew the text; false when it never did.
    static bool Until(string text, int frames = 300)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (Host.LastFrameTexts.Contains(text)) return true;
        }
        return false;
    }

    static void LogIn(string id, string password)
    {
        Host.Type(id);
        Engine.RunFrames(2);
        Host.Key("tab");
        Engine.RunFrames(2);
        if (password.Length > 0) Host.Type(password);
        Engine.RunFrames(2);
        Host.Click("login");
    }

    // Whether the server logged the line: "<-  TYPE" for a request it got, "-> TYPE NAME" for a reply it sent.
    bool Logged(string line)
    {
        lock (received) return received.Contains(line);
    }

    [Fact]
    public void LoginOpensTheServerList()
    {
        StartClient();
        LogIn("ann", "secret");
        Assert.True(Until("Server / Channel"), "the server list shows");
        Assert.True(Until("+ Server 1 ----------------"));
        Assert.True(Logged("<-  0x12000008"), "the list was asked for");
    }

    [Fact]
    public void EmptyPasswordIsRefusedByTheForm()
    {
        StartClient();
        LogIn("ann", "");
        Assert.True(Until("Enter your password", 20));
        Assert.False(Logged("<-  0x12000001"), "no login request reached the server");
    }

    [Fact]
    public void WrongPasswordShowsTheServersReply()
    {
        // The account exists: made by a login of its own before the client starts.
        csSocketManager.Connect("127.0.0.1", server.Port);
        var p = new csSocketData();
        p.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2LS_REQ_LOGIN)), (uint)P_CL2LS.REQ_LOGIN);
        p.SetStruct(new sP_CL2LS_REQ_LOGIN { szID = "bob", szPassword = "right", iLoginType = 1 }, 0);
        csSocketManager.Send(p);
        for (int i = 0; i < 200 && !Logged("-> 0x21000001 sP_LS2CL_REP_LOGIN_SUCC"); i++) System.Threading.Thread.Sleep(5);
        csSocketManager.Disconnect();
        StartClient();
        LogIn("bob", "wrong");
        Assert.True(Until("Sorry, the ID and Password you have entered do not match. Please try again."));
        Assert.False(Until("Server / Channel", 20));
    }
}
