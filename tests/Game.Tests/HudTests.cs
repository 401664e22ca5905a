// The HUD in the world reached through the stand-in game server, as the player reaches it (login, server list,
// the character in the list, enter): the NanoCom's keys and the modes they open, chat, vendor, cash mall, editors.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HudTests : IClassFixture<HudTests.World>
{
    // The client in the world with a character past its tutorial, once for the class.
    public class World : IDisposable
    {
        public readonly GameServer.GameService Server = new GameServer.GameService(0);
        readonly List<string> received = new List<string>();
        readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;

        public World()
        {
            Engine.Reset();
            Cached.BundlesReady = false;
            cnSystemMessageManager.SetSysPopUp(false);
            Server.Log = s => { lock (received) received.Add(s.Trim()); };
            Server.Start();
            Console.SetOut(log);
            // A start is a new process: no packet of another test's connection is left to read, no avatar model
            // of another test's scene is kept, no tutorial of another test's character runs
            // and no upsell of it was switched on.
            while (csSocketManager.GetPacket() != null) { }
            AvatarAnimationChanger.AvatarModels.Clear();
            AvatarAnimationChanger.isSet = false;
            cntutorialscript.bTutorial = false;
            localized.Upsell = eLocalSysInOut.eLocalSysOut;
            MakeCharacter();
            ClientScene.Build();
            Assert.True(Until("login", 400), "the login form shows");
            CnLoginMode.nLoginServerPort = Server.Port;
            Engine.RealFrameTime = 0.001f;
            Host.Type("cy"); Engine.RunFrames(2); Host.Key("tab"); Engine.RunFrames(2);
            Host.Type("secret"); Engine.RunFrames(2); Host.Click("login");
            Assert.True(Until("+ Server 1 ----------------"));
            Host.Click("+ Server 1 ----------------");
            Assert.True(Until("- Channel 1  -------"));
            Host.Click("- Channel 1  -------");
            Engine.RunFrames(2);
            Host.Click("Connect");
            Assert.True(Until("HOME TOWN - PLAZA"));
            Host.Click("ENTER THE GAME");
            // The world is ready for play once the server has answered the map's loading.
            for (int i = 0; i < 400 && !(GameFrame.Instance().iCurMode == 5 && GameFrame.IsReadyForPlay()); i++) Engine.Frame();
            Assert.True(GameFrame.IsReadyForPlay(), "the world is ready for play");
            Assert.True(Until("Plaza"), "the NanoCom shows where the player is");
        }

        public void Dispose()
        {
            Console.SetOut(console);
            // The next start is a new process: no map of this one is loaded and ready.
            typeof(DongLoader).GetField("m_IsReadyForPlay", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, -1);
            Server.Dispose();
            csSocketManager.Disconnect();
            Engine.Reset();
            Cached.BundlesReady = false;
            cnSystemMessageManager.SetSysPopUp(false);
        }

        // Whether the server logged the line: "<-  TYPE" for a request it got, "-> TYPE NAME" for a reply it sent.
        public bool Logged(string line)
        {
            lock (received) return received.Contains(line);
        }

        // The requests of the type the server got, "<-  TYPE" (the log keeps one line for each).
        public int Count(string line)
        {
            lock (received) return received.FindAll(l => l == line).Count;
        }

        // An account with a named character past its tutorial, made through the client's socket code.
        void MakeCharacter()
        {
            csSocketManager.Connect("127.0.0.1", Server.Port);
            Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = "cy", szPassword = "secret", iLoginType = 1, iClientVerC = 44 });
            var succ = Reply().GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
            csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(succ.uiSvrTime, succ.iCharCount + 1, succ.iSlotNum + 1);
            Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = 1, iGender = 1, szFirstName = "Cy", szLastName = "Moss" });
            long uid = Reply().GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0).iPC_UID;
            Send((uint)P_CL2LS.REQ_CHAR_CREATE, new sP_CL2LS_REQ_CHAR_CREATE { PCStyle = new sPCStyle { iPC_UID = uid, iGender = 1 } });
            Reply();
            Send((uint)P_CL2LS.REQ_SAVE_CHAR_TUTOR, new sP_CL2LS_REQ_SAVE_CHAR_TUTOR { iPC_UID = uid, iTutorialFlag = 1 });
            for (int i = 0; i < 200 && !Logged("<-  0x12000010"); i++) System.Threading.Thread.Sleep(5);
            csSocketManager.Disconnect();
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
    }

    readonly World world;

    public HudTests(World world) { this.world = world; }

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

    // Presses the key in the world, then shows what the mode it opened draws; Escape closes the mode again.
    static List<string> Open(string key, int mode)
    {
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Host.Key(key);
        Engine.RunFrames(10);
        Assert.Equal(mode, GameFrame.Instance().iCurMode);
        List<string> shown = new List<string>(Host.LastFrameTexts);
        Host.Key("escape");
        for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        return shown;
    }

    [Fact]
    public void MyStuffKeyOpensTheInventoryAndEquipment()
    {
        List<string> shown = Open("i", 6);
        Assert.Contains("EQUIPMENT", shown);
        Assert.Contains("WEAPON 1", shown);
        Assert.Contains("VEHICLE", shown);
    }

    [Fact]
    public void JournalKeyOpensTheMissionJournal()
    {
        List<string> shown = Open("j", 7);
        Assert.Contains("Mission Journal", shown);
        Assert.Contains("No mission selected", shown);
    }

    [Fact]
    public void MapKeyOpensTheWorldMap()
    {
        List<string> shown = Open("m", 15);
        Assert.Contains("WORLD VIEW", shown);
        Assert.Contains("current location:", shown);
    }

    [Fact]
    public void EmailKeyOpensTheEmptyMailbox()
    {
        List<string> shown = Open("l", 18);
        Assert.Contains("SEND MAIL", shown);
        Assert.Contains("There are no messages in this folder.", shown);
    }

    [Fact]
    public void SettingsKeyOpensTheOptions()
    {
        List<string> shown = Open("o", 12);
        Assert.Contains("SAVE AND EXIT", shown);
        Assert.Contains("MASTER VOLUME:", shown);
    }

    [Fact]
    public void TheNanoComMenuOpensOnItsKeyAndEachButtonOpensItsMode()
    {
        foreach (var (button, mode) in new[] { ("MY STUFF", 6), ("JOURNAL", 7), ("E-MAIL", 18), ("MAP", 15), ("SETTINGS", 12) })
        {
            Host.Key("`");
            Assert.True(Until(button, 20), "the menu lists " + button);
            Assert.Contains("EXIT GAME", Host.LastFrameTexts);
            Engine.RunFrames(20); // the menu has slid in
            Host.Click(button);
            for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != mode; i++) Engine.Frame();
            Assert.Equal(mode, GameFrame.Instance().iCurMode);
            Host.Key("escape");
            for (int i = 0; i < 20 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
            Assert.Equal(5, GameFrame.Instance().iCurMode);
        }
    }

    [Fact]
    public void AChatLineGoesToTheServerAndItsEchoShowsInTheChat()
    {
        // The chat refuses lines in the game's first 15 seconds (its spam window starts at 0).
        while (Time.time < 16f) Engine.Frame();
        Host.Key("`");
        Engine.RunFrames(20);
        Host.Type("hello there");
        Engine.RunFrames(5);
        Host.Key("`");
        for (int i = 0; i < 100 && !world.Logged("-> 0x310001ED sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC"); i++) Engine.Frame();
        Assert.True(world.Logged("<-  0x13000007"), "the server got the line");
        Assert.True(world.Logged("-> 0x310001ED sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC"), "and echoed it");
        // The open chat window lists the echoed line (the client lists a line only when the server's echo comes).
        Host.Key("`");
        Engine.RunFrames(20);
        List<string> shown = new List<string>(Host.LastFrameTexts);
        Host.Key("`");
        Engine.RunFrames(30); // the menu has slid out
        Assert.Contains("hello there", shown);
    }

    [Fact]
    public void AStaffCommandOfANormalUserIsSwallowed()
    {
        while (Time.time < 16f) Engine.Frame();
        Assert.True(((cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus))).iUserLevel > 50, "a normal user");
        int before = world.Count("<-  0x13000007");
        Host.Key("`");
        Engine.RunFrames(20);
        Host.Type("/taros 99999");
        Engine.RunFrames(5);
        Host.Key("`");
        Engine.RunFrames(40);
        // Neither sent as chat nor listed in the chat window.
        Assert.Equal(before, world.Count("<-  0x13000007"));
        Host.Key("`");
        Engine.RunFrames(20);
        List<string> shown = new List<string>(Host.LastFrameTexts);
        Host.Key("`");
        Engine.RunFrames(30); // the menu has slid out
        Assert.DoesNotContain(shown, t => t.Contains("/taros"));
    }
}
