// One run of the client's start against the stand-in game server started for it, as a start is a process of its
// own: the client's statics as a new process finds them, the log kept, the server's record of what it got and sent;
// and the player's road from the login form into the world.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ClientRun : IDisposable
{
    public readonly GameServer.GameService Server;
    readonly List<string> received = new List<string>();
    public readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;

    // The tests' player data folder (PlayerPrefs' file) is one of their own, not the start's Start/Persistent, gone
    // when they end.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void OwnDataFolder()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId)).FullName;
        Application.persistentDataPath = folder;
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(folder, true);
    }

    // No PlayerPrefs saved by an earlier test, none left for a later one.
    static void ForgetPrefs() { File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")); }

    public ClientRun(GameServer.ServerSettings settings = null)
    {
        ForgetPrefs();
        EndClient();
        Server = new GameServer.GameService(0, settings);
        Server.Log = s => { lock (received) received.Add(s.Trim()); };
        Server.Start();
        ServeWeb("127.0.0.1:" + Server.Port);
        Console.SetOut(Log);
    }

    // The login host's /ff/ web folder is the test's server (null: none set), as Start/Data/hosts points the start's at its server.
    static void ServeWeb(string host)
    {
        typeof(ResourceLocator).GetField("ms_Address", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, host);
    }

    public virtual void Dispose()
    {
        Console.SetOut(console);
        Server.Dispose();
        EndClient();
        ForgetPrefs();
    }

    // Ends the client's run, leaving what a new process finds: no connection or packet left to read, no scene, no
    // bundles ready or message box open (nor the focus handed out to the page), no avatar models built, no map or play ready or dong loading or unloading, no tutorial (nor its scene)
    // or upsell switched on (and the cash items' rule on), no editor entered (the map editor's dong its first), no game condition (combat, ...) still on, no space visit under way,
    // the options at their defaults (do not disturb off) until a start loads the saved ones, no music or ambience fading in.
    public static void EndClient()
    {
        csSocketManager.Disconnect();
        while (csSocketManager.GetPacket() != null) { }
        Engine.Reset();
        // The option groups as cnOption's static constructor makes them (a type initializer runs once in a process:
        // invoking it again leaves the groups as they were).
        foreach (System.Reflection.FieldInfo group in typeof(cnOption).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            if (group.FieldType.DeclaringType == typeof(cnOption)) group.SetValue(null, Activator.CreateInstance(group.FieldType));
        Cached.BundlesReady = false;
        cnSystemMessageManager.SetSysPopUp(false);
        cnSystemMessageManager.SetFocusOUt(false);
        AvatarAnimationChanger.AvatarModels.Clear();
        AvatarAnimationChanger.isSet = false;
        typeof(DongLoader).GetField("m_IsReadyForPlay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
        // A dong load or unload that the run's end cut off leaves its flag or count up, and the next run's loader would
        // wait on it.
        typeof(DongLoader).GetField("ms_IsLoading", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        typeof(DongLoader).GetField("m_IsUnloading", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
        // The tutorial's flags, step and input locks as a new process finds them.
        cntutorialscript.bTutorial = cntutorialscript.bEventScene = cntutorialscript.bDontKill = cntutorialscript.bMyPointEvent = cntutorialscript.bWayPointEvent = false;
        cntutorialscript.tutStep = 0;
        foreach (string name in new[] { "bBackground", "bInputLock", "bInputLockTemp" })
        {
            System.Reflection.FieldInfo f = typeof(cntutorialscript).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : new bool[((bool[])f.GetValue(null)).Length]);
        }
        GameFrame.bDongReadySucc = false;
        localized.Upsell = eLocalSysInOut.eLocalSysOut;
        localized.cashitem = eUseCashItem.eUse;
        MapEditorMode.Active = EffectEditorMode.Active = MapOverlay.EditorMode = false;
        MapEditorMode.TargetX = 12; MapEditorMode.TargetY = 3;
        AssetLoader.kDisplayProgress = true;
        UserMoveController.DebugMoveLog = false;
        foreach (eCondition condition in Enum.GetValues(typeof(eCondition))) GameCondition.SetGameCondition(condition, false);
        Zone160DongRootSupport.EndSpaceVisit();
        foreach (string name in new[] { "musicRunning", "ambientRunning" })
            typeof(MusicController).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        ServeWeb(null);
    }

    // Whether the server logged the line: "<-  TYPE" for a request it got, "-> TYPE NAME" for a reply it sent.
    public bool Logged(string line)
    {
        lock (received) return received.Contains(line);
    }

    // The lines of the server's log that are the line (one for each request of a type).
    public int Count(string line)
    {
        lock (received) return received.FindAll(l => l == line).Count;
    }

    // Runs frames until the server logged the line; false when it never did.
    public bool Reached(string line, int frames = 100)
    {
        for (int i = 0; i < frames && !Logged(line); i++) Engine.Frame();
        return Logged(line);
    }

    // The server's log line of a request of the type.
    public static string Request(uint type) => "<-  " + string.Format("0x{0:X8}", type);

    // Runs frames until the last one drew the text; false when it never did.
    public static bool Until(string text, int frames = 300)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (Host.LastFrameTexts.Contains(text)) return true;
        }
        return false;
    }

    // Requests of a client of the test's own through the client's socket code, each waiting for its reply, before the
    // client's scene starts (the account and characters the server then keeps).
    public static void Send(uint type, object body)
    {
        var p = new csSocketData();
        p.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(body.GetType()), type);
        p.SetStruct(body, 0);
        csSocketManager.Send(p);
    }

    public static csSocketData Reply()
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

    public void RawLogin(string id, string password)
    {
        csSocketManager.Connect("127.0.0.1", Server.Port);
        Send((uint)P_CL2LS.REQ_LOGIN, new sP_CL2LS_REQ_LOGIN { szID = id, szPassword = password, iLoginType = 1, iClientVerC = 44 });
        var succ = Reply().GetStructT<sP_LS2CL_REP_LOGIN_SUCC>(0);
        csSocketManager.EKey = csSocketManager.Creat_64Bit_Key(succ.uiSvrTime, succ.iCharCount + 1, succ.iSlotNum + 1);
    }

    // A named character with a look, past its tutorial, in the account's first slot.
    public void RawCharacter(string first, string last, sbyte slot = 1)
    {
        int saved = Count(Request(0x12000010));
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_NAME, new sP_CL2LS_REQ_SAVE_CHAR_NAME { iSlotNum = slot, iGender = 1, szFirstName = first, szLastName = last });
        long uid = Reply().GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0).iPC_UID;
        Send((uint)P_CL2LS.REQ_CHAR_CREATE, new sP_CL2LS_REQ_CHAR_CREATE { PCStyle = new sPCStyle { iPC_UID = uid, iGender = 1, iFaceStyle = 1, iHairStyle = 1 } });
        Reply();
        Send((uint)P_CL2LS.REQ_SAVE_CHAR_TUTOR, new sP_CL2LS_REQ_SAVE_CHAR_TUTOR { iPC_UID = uid, iTutorialFlag = 1 });
        for (int i = 0; i < 200 && Count(Request(0x12000010)) <= saved; i++) System.Threading.Thread.Sleep(5);
    }

    // An account "secret" with a character past its tutorial, made before the client starts.
    public void MakeCharacter(string id, string first, string last)
    {
        RawLogin(id, "secret");
        RawCharacter(first, last);
        csSocketManager.Disconnect();
    }

    // The client's scene up to its login form, pointed at the test's server (as WWW/loginInfo.txt points the start
    // at its server), its frames taking real time from then on so that the server's replies come within a few.
    public void StartClient()
    {
        ServeWeb("127.0.0.1:" + Server.Port); // a new start after EndClient too
        ClientScene.Build();
        Assert.True(Until("login", 400), "the login form shows");
        CnLoginMode.nLoginServerPort = Server.Port;
        Engine.RealFrameTime = 0.001f;
    }

    // The start's clickat: the mouse pressed at a screen point, until the press is done.
    public static void ClickAt(string place)
    {
        Host.ClickAt(place);
        for (int i = 0; i < 100 && Host.Pointing; i++) Engine.Frame();
        Engine.RunFrames(2);
    }

    public static void LogIn(string id, string password)
    {
        Host.Type(id);
        Engine.RunFrames(2);
        Host.Key("tab");
        Engine.RunFrames(2);
        if (password.Length > 0) Host.Type(password);
        Engine.RunFrames(2);
        Host.Click("login");
    }

    public static void ChooseServer()
    {
        Assert.True(Until("+ Server 1 ----------------"), "the server list shows");
        Host.Click("+ Server 1 ----------------");
        Assert.True(Until("- Channel 1  -------"));
        Host.Click("- Channel 1  -------");
        Engine.RunFrames(2);
        Host.Click("Connect");
    }

    // The account's character made before the start, then the client's road from its login form to that character
    // in the world, ready for play.
    public void EnterWorld(string id, string first, string last)
    {
        MakeCharacter(id, first, last);
        EnterWorld(id);
    }

    // A staff player's "/nano 1": free tuning's SELECT tunes the new nano, the client puts it in the first slot and goes
    // back to the world.
    public void TuneTheFirstNano()
    {
        WindowTests.Say("/nano 1");
        Assert.True(Until("SELECT A POWER", 300), "free tuning shows the new nano");
        Host.Click("SELECT");
        Assert.True(Reached("-> 0x31000026 sP_FE2CL_REP_NANO_EQUIP_SUCC", 200));
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
    }

    // The client's road from its login form to the account's first character in the world, ready for play.
    public void EnterWorld(string id)
    {
        StartClient();
        LogIn(id, "secret");
        ChooseServer();
        Assert.True(Until("HOME TOWN - PLAZA"));
        Host.Click("ENTER THE GAME");
        for (int i = 0; i < 600 && !(GameFrame.Instance().iCurMode == 5 && GameFrame.IsReadyForPlay()); i++) Engine.Frame();
        Assert.True(GameFrame.IsReadyForPlay(), "the world is ready for play");
    }
}
