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
        EndClient();
    }

    // Ends the client's run, leaving what a new process would find.
    static void EndClient()
    {
        csSocketManager.Disconnect();
        Engine.Reset();
        Cached.BundlesReady = false;
        cnSystemMessageManager.SetSysPopUp(false);
        // The map streaming's state before any position.
        typeof(DongLoader).GetField("m_IsReadyForPlay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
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

    // Requests of a client of the test's own through the client's socket code, each waiting for its reply, before the
    // client's scene starts (the account and characters the server then keeps).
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

    void RawLogin(string id, string password)
    {
        csSocketManager.Connect("127.0.0.1", server.Port);
        Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = id, szPassword = password, iLoginType = 1, iClientVerC = 44 });
        var succ = Reply().GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
        csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(succ.uiSvrTime, succ.iCharCount + 1, succ.iSlotNum + 1);
    }

    // A named character with a look, past its tutorial, in the account's first slot.
    void RawCharacter(string first, string last)
    {
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 1, iGender = 1, szFirstName = first, szLastName = last });
        long uid = Reply().GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0).iPC_UID;
        Send((uint)P_CL2LS.REQ_CHAR_CREATE, new sP_CL2LS_REQ_CHAR_CREATE { PCStyle = new sPCStyle { iPC_UID = uid, iGender = 1 } });
        Reply();
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_TUTOR, new sP_CL2LS_REQ_SAVE_CHAR_TUTOR { iPC_UID = uid, iTutorialFlag = 1 });
        System.Threading.Thread.Sleep(20);
    }

    static void ChooseServer()
    {
        Assert.True(Until("+ Server 1 ----------------"), "the server list shows");
        Host.Click("+ Server 1 ----------------");
        Assert.True(Until("- Channel 1  -------"));
        Host.Click("- Channel 1  -------");
        Engine.RunFrames(2);
        Host.Click("Connect");
    }

    [Fact]
    public void NewAccountMakesACharacterAndStartsItsTutorial()
    {
        StartClient();
        LogIn("ann", "secret");
        ChooseServer();
        // No character yet: the ship scene, which the player may skip, then the name.
        Assert.True(Until("Press SPACE BAR to skip."));
        Host.Key("space");
        Assert.True(Until("CREATE YOUR OWN"));
        Host.Type("Ann Lee");
        Engine.RunFrames(2);
        Host.Click("CONTINUE");
        Assert.True(Until("Your name has been sent for review. Until it is approved you are known as Player 1."));
        Host.Click("OKAY");
        Assert.True(Until("1. CHOOSE BODY"), "the look is chosen next");
        Assert.True(Logged("<-  0x12000003"), "the name was saved");
        Host.Click("CONTINUE");
        Assert.True(Until("Marksman"), "then the class");
        Host.Click("SELECT");
        // The server makes the character; a new character's tutorial starts with the ship scene, then the world.
        Assert.True(Until("Press SPACE BAR to skip."));
        Assert.True(Logged("-> 0x21000008 sP_LS2CL_REP_CHAR_CREATE_SUCC"));
        Host.Key("space");
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }

    [Fact]
    public void ACharacterInTheListEntersTheWorld()
    {
        RawLogin("cy", "secret");
        RawCharacter("Cy", "Moss");
        csSocketManager.Disconnect();
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("Cy Moss"), "the character is listed");
        Assert.True(Until("HOME TOWN - PLAZA"));
        Host.Click("ENTER THE GAME");
        for (int i = 0; i < 300 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Assert.True(Logged("<-  0x13000001"), "the shard got the enter request");
        Assert.True(Logged("-> 0x31000002 sP_FE2CL_REP_PC_ENTER_SUCC"));
        // The dongs around the start load, the client says so and the server's answer readies play.
        for (int i = 0; i < 300 && !GameFrame.IsReadyForPlay(); i++) Engine.Frame();
        Assert.True(Logged("-> 0x310000F9 sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC"));
        Assert.True(GameFrame.IsReadyForPlay());
        // The HUD draws: the chat's tab and the quick slots' keys.
        Assert.True(Until("ALL"));
        Assert.Contains("0", Host.LastFrameTexts);
    }

    [Fact]
    public void ASecondCharacterIsListedBesideTheFirst()
    {
        RawLogin("cy", "secret");
        RawCharacter("Cy", "Moss");
        csSocketManager.Disconnect();
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("Cy Moss"));
        Host.Click("CREATE CHARACTER");
        Assert.True(Until("Press SPACE BAR to skip."));
        Host.Key("space");
        Assert.True(Until("CREATE YOUR OWN"));
        Host.Type("Bo Kay");
        Engine.RunFrames(2);
        Host.Click("CONTINUE");
        Assert.True(Until("OKAY"));
        Host.Click("OKAY");
        Assert.True(Until("1. CHOOSE BODY"));
        Host.Click("CONTINUE");
        Assert.True(Until("Marksman"));
        Host.Click("SELECT");
        Assert.True(Until("Press SPACE BAR to skip."));
        Assert.True(Logged("-> 0x21000008 sP_LS2CL_REP_CHAR_CREATE_SUCC"));

        // The next visit to the list shows both.
        EndClient();
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("Bo Kay"));
        Assert.Contains("Cy Moss", Host.LastFrameTexts);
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
        RawLogin("bob", "right");
        csSocketManager.Disconnect();
        StartClient();
        LogIn("bob", "wrong");
        Assert.True(Until("Sorry, the ID and Password you have entered do not match. Please try again."));
        Assert.False(Until("Server / Channel", 20));
    }
}
