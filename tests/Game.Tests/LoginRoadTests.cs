// The road from the client's start through the login form to the server list and on, against the stand-in game
// server started in the test, with the player's input as the start takes it (typed texts, Tab, clicks, keys).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LoginRoadTests : ClientRun
{
    // Channel 1 is full with two players, channel 3 closed.
    public LoginRoadTests() : base(new GameServer.ServerSettings { ChannelSizes = { { 1, 2 }, { 3, 0 } } }) { }

    // The ship scene skipped, then the character's name given.
    static void NameCharacter(string name)
    {
        Assert.True(Until("Press SPACE BAR to skip."));
        Host.Key("space");
        Assert.True(Until("CREATE YOUR OWN"));
        Host.Type(name);
        Engine.RunFrames(2);
        Host.Click("CONTINUE");
    }

    // The look kept as drawn, then the class: the server makes the character, whose tutorial starts with the ship scene.
    void ChooseClass()
    {
        Host.Click("CONTINUE");
        Assert.True(Until("Marksman"), "then the class");
        Host.Click("SELECT");
        Assert.True(Until("Press SPACE BAR to skip."));
        Assert.True(Logged("-> 0x21000008 sP_LS2CL_REP_CHAR_CREATE_SUCC"));
    }

    // A new account's road: a character with a name and a look, the ship scene, then its tutorial, played on this
    // machine in the tutorial zone with nothing sent to the shard.
    void MakeCharacterIntoItsTutorial()
    {
        StartClient();
        LogIn("ann", "secret");
        ChooseServer();
        // No character yet: the ship scene, which the player may skip, then the name.
        NameCharacter("Ann Lee");
        Assert.True(Until("Your name has been sent for review. Until it is approved you are known as Player 1."));
        Host.Click("OKAY");
        Assert.True(Until("1. CHOOSE BODY"), "the look is chosen next");
        Assert.True(Logged("<-  0x12000003"), "the name was saved");
        // The screen draws a random look and dresses its preview in it (body, face, hair, shirt, pants, shoes).
        CnCharCreationMode creation = UnityEngine.Object.FindObjectOfType(typeof(CnCharCreationMode)) as CnCharCreationMode;
        cnAvatarStatus preview = creation.avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        Assert.Equal(5, preview.actorSkin.renderer.sharedMaterials.Length);
        ChooseClass();
        Host.Key("space");
        // Escape cuts the tutorial's opening scene short; the first lesson speaks.
        for (int i = 0; i < 300 && !cntutorialscript.IsEvent(); i++) Engine.Frame();
        Assert.True(cntutorialscript.IsEvent(), "the opening scene plays");
        Host.Key("escape");
        Assert.True(Until(" Now look around with the mouse."));
        Assert.True(cntutorialscript.bTutorial);
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Assert.False(Logged("<-  0x12000005"), "no character was selected on the server");
        // Escape again, once the lesson waits for the player, asks whether to skip the training.
        Engine.RunFrames(100);
        Host.Key("escape");
        Assert.True(Until("Skip the training and go straight to the world?"));
    }

    [Fact]
    public void NewCharacterSkipsItsTutorialIntoTheWorldAndIsListedNextTime()
    {
        MakeCharacterIntoItsTutorial();
        // The tutorial's chief and the opening scene's two guides stand in it with their models.
        foreach (int id in new[] { 2, 100, 101 })
            Assert.NotNull((NpcContainer.SearchNpc(id).GetComponent(typeof(NpcMoveController)) as NpcMoveController).pModel);
        Host.Click("SKIP");
        // The tutorial is saved as done, the character selected on the server and entered on the shard.
        Assert.True(Reached("-> 0x31000002 sP_FE2CL_REP_PC_ENTER_SUCC", 600));
        Assert.True(Logged("<-  0x12000010"), "the tutorial was saved as done");
        Assert.True(Logged("<-  0x12000005"));
        // The loading of the tutorial and then of the world are answered.
        for (int i = 0; i < 300 && Count("-> 0x310000F9 sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC") < 2; i++) Engine.Frame();
        Assert.False(cntutorialscript.bTutorial);
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Assert.True(Until("Ann Lee"), "the HUD shows the character");
        Assert.Contains("ALL", Host.LastFrameTexts);

        // The next login lists it, and entering goes to the world without the ship scene or tutorial.
        EndClient();
        StartClient();
        LogIn("ann", "secret");
        ChooseServer();
        Assert.True(Until("HOME TOWN - PLAZA"));
        Assert.Contains("Ann Lee", Host.LastFrameTexts);
        Host.Click("ENTER THE GAME");
        for (int i = 0; i < 300 && Count("-> 0x31000002 sP_FE2CL_REP_PC_ENTER_SUCC") < 2; i++) Engine.Frame();
        Assert.Equal(2, Count("-> 0x31000002 sP_FE2CL_REP_PC_ENTER_SUCC"));
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Assert.False(cntutorialscript.bTutorial);
    }

    [Fact]
    public void ContinuingTheTutorialKeepsItOnThisMachine()
    {
        MakeCharacterIntoItsTutorial();
        Host.Click("CONTINUE");
        Engine.RunFrames(100);
        Assert.DoesNotContain("Skip the training and go straight to the world?", Host.LastFrameTexts);
        Assert.True(cntutorialscript.bTutorial);
        Assert.False(Logged("<-  0x12000010"), "nothing saved");
        Assert.False(Logged("<-  0x12000005"), "nothing selected");
    }

    // Input given frame by frame, as a player keeps at it, until the screen shows the next lesson's line.
    // The mouse moved by X, Y in each of the frames, as the start's mouse line moves it.
    static void Mouse(float x, float y, int frames)
    {
        for (int i = 0; i < frames; i++) { Host.MoveMouse(x, y); Engine.Frame(); }
    }

    // The start's lines to a warp NPC: turned left for some frames, walked up to it, its window opened by a click, WARP taken.
    static void TakeTheWarp(int turn, int walk, int settle, string who)
    {
        Mouse(-1f, 0f, turn);
        MissionTests.Hold("up", walk);
        Engine.RunFrames(settle);
        Host.Key("mouse 0");
        Assert.True(Until(" WARP", 200), who + " offers its warp");
        Host.Click(" WARP");
    }

    static bool Until(string text, Action input, int frames)
    {
        for (int i = 0; i < frames && !Host.LastFrameTexts.Contains(text); i++) { input(); Engine.Frame(); }
        return Host.LastFrameTexts.Contains(text);
    }

    // After CONTINUE the lessons of the tutorial's ground (at the start's height) follow the player's mouse and keys: the
    // view turned to each marker, the walks, the jump onto the ledge, the fights there, the walk to the next chapter's NPC.
    [Fact]
    public void TheNewCharactersTutorialIsPlayedByItsOwnInstructionsIntoTheWorld()
    {
        MakeCharacterIntoItsTutorial();
        Host.Click("CONTINUE");
        Assert.True(Until("Move your mouse to the left and find the marker.", () => { }, 600), "the marker behind is in view");
        Assert.True(Until("Push your mouse forward and find the marker.", () => Host.MoveMouse(-0.25f, 0f), 300));
        Assert.True(Until("Pull your mouse back and find the marker.", () => Host.MoveMouse(0f, 0.25f), 300));
        Assert.True(Until("Press and hold the \"W\" key to move forward.", () => Host.MoveMouse(0f, -0.25f), 300));
        Assert.True(Until("Press the \"S\" key to move backwards.", () => Host.Key("up"), 300));
        Assert.True(Until("Press and hold the \"W\" key to move forward while steering with the mouse.", () => Host.Key("down"), 300));
        Assert.True(Until("Move to the marker near the ledge.", () => { Host.Key("up"); Host.MoveMouse(0.1f, 0f); }, 300));
        Assert.Equal(-105f, UserContainer.GetPlayer().position.y);
        // Turned to the marker and walked there; then a run up and a jump while walking onto the ledge (4 m up).
        Mouse(-1f, 0f, 8);
        Assert.True(Until("Jump onto the ledge by pressing the Space Bar.", () => Host.Key("up"), 300));
        MissionTests.Hold("up", 60);
        Host.Key("space");
        Assert.True(Until(" Follow me to the square.", () => Host.Key("up"), 300), "on the ledge: the next chapter's scene");
        Assert.Equal(-101f, UserContainer.GetPlayer().position.y);
        // After the scene (the guide hands over a weapon) the view rests on the monsters on the ledge: one is targeted.
        Assert.True(Until("Use your mouse to target a monster.", () => { }, 1500));
        Assert.True(Until("Click the Left Mouse button to attack. Hold the button down for continuous fire.", () => { }, 300));
        // Fire held: the tutorial's own server on this machine answers the hits, the three monsters fall, the next scene
        // plays and a bigger monster comes.
        Assert.True(Until(" Got it!", () => Host.Key("mouse 0"), 600), "the three monsters fell");
        Assert.True(Until("Defeat the monster.", () => { }, 2000));
        // It hits the player first; walked down off the ledge to it and fired at, it falls: the next scene, then the map's lesson.
        Status me = (Status)UserContainer.GetPlayer().GetComponent(typeof(Status));
        for (int i = 0; i < 300 && me.iCurHP == me.iMaxHP; i++) Engine.Frame();
        Assert.True(me.iCurHP < me.iMaxHP, "the monster hit the player");
        MissionTests.Hold("up", 50);
        Assert.True(Until(" We did it!", () => Host.Key("mouse 0"), 600), "the monster fell");
        Assert.True(Until("Go to Numbuh Two.", () => { }, 4000));
        Assert.DoesNotContain("has no receiver", Log.ToString()); // the ledge's scenes turn the view by its yaw
        // Chapter 04: turned to the marked NPC far off and walked up to it; a click talks to it and its window offers missions.
        Mouse(-1f, 0f, 11);
        MissionTests.Hold("up", 910);
        Assert.True(Until("Target Numbuh Two and click the Left Mouse button to talk.", () => { }, 300));
        Host.Key("mouse 0");
        Assert.True(Until("Select \"Transmitter Critters\" from mission menu.", () => { }, 600));
        // Its menu offers the mission; picked, the offer shows and is accepted (the tutorial's own server answers the start).
        Assert.True(Until(" Transmitter Critters", 30), "the pilot offers the mission");
        Host.Click(" Transmitter Critters");
        Assert.True(Until(" This is the mission's text.", 900));
        Host.Click("ACCEPT MISSION");
        Assert.True(Until(" Your missions are in the journal.", 300));
        Assert.True(cnMissionManager.Instance().IsTaskActive(2249), "the mission's task is under way");
        // The pilot's window closed, the task's objective leads to the transmitter; the critter that attacks there is
        // felled: the client reports the kill, the task (no NPC to hand it in to) ends, the tutorial's own server starts
        // the mission's next task, and the pilot thanks the player.
        Host.Key("escape"); Engine.RunFrames(60);
        Host.Key("escape"); Engine.RunFrames(60);
        Assert.Contains("Find the transmitter north-east of the pilot and defeat the critter chewing on it.\nCritter : 0/1\n", Host.LastFrameTexts);
        MissionTests.Hold("up", 500);
        Mouse(-0.25f, 0f, 9);
        MissionTests.Hold("up", 120);
        Assert.True(Until(" Thanks! Be careful.", () => Host.Key("mouse 0"), 300));
        Assert.False(((Status)NpcContainer.SearchNpc(1100).GetComponent(typeof(Status))).IsLive(), "the critter fell");
        Assert.True(cnMissionManager.Instance().IsTaskActive(2252) && !cnMissionManager.Instance().IsTaskActive(2249), "the next task is under way");
        Assert.True(Until("Press \"Enter\" key to access the main menu. Then select \"Journal\".", 300));
        // The journal's lesson: Enter opens the main menu, its JOURNAL the journal, whose lines run by; closed, the
        // player walks back to the pilot, whose menu hands the mission in for its reward.
        Host.Key("return"); Engine.RunFrames(60);
        Host.Click("JOURNAL");
        Assert.True(Until(" This is your journal.", 100));
        Assert.True(Until(" Close the journal.", 900));
        Host.Key("escape");
        Assert.True(Until(" Now go back to the pilot.", 100));
        Mouse(1f, 0f, 16);
        Host.MoveMouse(0.75f, 0f);
        MissionTests.Hold("up", 550);
        Engine.RunFrames(60);
        Host.Key("mouse 0");
        Assert.True(Until(" Transmitter Critters", 400), "the pilot's menu lists the mission to hand in");
        Host.Click(" Transmitter Critters");
        Assert.True(Until(" Look at the reward.", 300));
        Host.Click("COMPLETE MISSION");
        // The mission is cleared and the next chapter starts its task (Buttercup's); the journal and the pilot's
        // window closed, the task's objective shows.
        Assert.True(Until(" Good to see you.", 300));
        Host.Key("escape"); Engine.RunFrames(60);
        Host.Key("escape");
        Assert.True(Until("Talk to Buttercup.", 100));
        Assert.True(cnMissionManager.Instance().IsMissionCleared(3) && cnMissionManager.Instance().IsTaskActive(2250));
        // Chapter 06: Buttercup takes task 2250 in and 2251 starts; the attendant's warp, the Fusion Portal's warp into
        // the lair, Selnorix takes 2251 in and the fight (2254) starts; Fusion Buttercup felled, the lair's exit warps out
        // and chapter 07 saves the tutorial and enters the world.
        Mouse(1f, 0f, 8);
        MissionTests.Hold("up", 300);
        Engine.RunFrames(100);
        Host.Key("mouse 0");
        Assert.True(Until("Select \"A Fusion Matter\" from mission menu.", 300));
        Host.Click(" A Fusion Matter");
        Assert.True(Until("Click the \"Close\" button.", 600));
        Host.Click(" CLOSE");
        Assert.True(Until(" Talk to the attendant.", 1500));
        TakeTheWarp(2, 250, 100, "the attendant's window");
        Assert.True(Until("Go to the Fusion Portal.", 600));
        TakeTheWarp(5, 336, 50, "the portal's window");
        Assert.True(Until("Talk to Selnorix.", 600));
        Mouse(1f, 0f, 9);
        MissionTests.Hold("up", 20);
        Engine.RunFrames(200);
        Host.Key("mouse 0");
        Assert.True(Until(" A Fusion Matter", 200), "Selnorix takes the task in");
        Host.Click(" A Fusion Matter");
        Assert.True(Until("Defeat Fusion Buttercup.", 3500));
        Mouse(-1f, 0f, 8);
        MissionTests.Hold("up", 180);
        Engine.RunFrames(100);
        Assert.True(Until("Use the warp gate to exit.", () => Host.Key("mouse 0"), 3000), "Fusion Buttercup fell");
        TakeTheWarp(4, 130, 50, "the lair's exit");
        Assert.True(Reached("-> 0x31000002 sP_FE2CL_REP_PC_ENTER_SUCC", 1500), "the tutorial saved, the character entered the world");
        Assert.True(Logged(Request(0x12000010)), "the tutorial's save");
        for (int i = 0; i < 300 && Count("-> 0x310000F9 sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC") < 2; i++) Engine.Frame();
        Assert.False(cntutorialscript.bTutorial);
        Assert.True(Until("Ann Lee"), "the HUD shows the character");
        Assert.False(Logged("<-  0x1300010A"), "no attack reached the shard");
    }

    [Fact]
    public void ACharacterInTheListEntersTheWorld()
    {
        MakeCharacter("cy", "Cy", "Moss");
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
        Assert.True(Reached("-> 0x310000F9 sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC"));
        Assert.True(GameFrame.IsReadyForPlay());
        // The HUD draws: the chat's tab and the quick slots' keys.
        Assert.True(Until("ALL"));
        Assert.Contains("0", Host.LastFrameTexts);
    }

    [Fact]
    public void ASecondCharacterIsListedBesideTheFirst()
    {
        MakeCharacter("cy", "Cy", "Moss");
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("Cy Moss"));
        Host.Click("CREATE CHARACTER");
        NameCharacter("Bo Kay");
        Assert.True(Until("OKAY"));
        Host.Click("OKAY");
        Assert.True(Until("1. CHOOSE BODY"));
        ChooseClass();

        // The next visit to the list shows both.
        EndClient();
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("Bo Kay"));
        Assert.Contains("Cy Moss", Host.LastFrameTexts);
    }

    // The player deletes the character in the first slot: the one left in the second slot is selected and its name shown;
    // so it is after a new start's login, and ENTER THE GAME takes it into the world.
    [Fact]
    public void DeletingTheFirstCharacterSelectsTheOneLeft()
    {
        RawLogin("cy", "secret");
        RawCharacter("Cy", "Moss");
        RawCharacter("Bo", "Kay", 2);
        csSocketManager.Disconnect();
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("Bo Kay"));
        Host.Click("DELETE CHARACTER");
        Engine.RunFrames(2);
        Host.Type("DELETE");
        Engine.RunFrames(2);
        Host.Click("DELETE");
        Assert.True(Reached("-> 0x2100000D sP_LS2CL_REP_CHAR_DELETE_SUCC"), "the server deleted the character");
        Engine.RunFrames(5);
        Assert.DoesNotContain("Cy Moss", Host.LastFrameTexts);
        PriteLioCharSelection screen = UnityEngine.Object.FindObjectOfType(typeof(PriteLioCharSelection)) as PriteLioCharSelection;
        Assert.Equal("Bo Kay", screen.strCurName);
        EndClient();
        StartClient();
        LogIn("cy", "secret");
        ChooseServer();
        Assert.True(Until("Bo Kay"));
        screen = UnityEngine.Object.FindObjectOfType(typeof(PriteLioCharSelection)) as PriteLioCharSelection;
        Assert.Equal("Bo Kay", screen.strCurName);
        Host.Click("ENTER THE GAME");
        Assert.True(Reached("-> 0x31000002 sP_FE2CL_REP_PC_ENTER_SUCC", 600), "the character entered the world");
        Assert.True(Until("Bo Kay"), "the HUD shows the character");
    }

    // The server list labels each channel by the players in it: channel 1 BUSY with two of its size 2, channel 2 NORMAL
    // with one, channel 3 CLOSED (sized 0), channel 4 EMPTY.
    [Fact]
    public void TheChannelListShowsEachChannelsLoadFromThePlayersInIt()
    {
        using (var bo = new SecondClient())
        using (var di = new SecondClient())
        using (var ed = new SecondClient())
        {
            bo.Enter(Server.Port, "bo");
            di.Enter(Server.Port, "di");
            ed.Enter(Server.Port, "ed", 2);
            StartClient();
            LogIn("cy", "secret");
            Assert.True(Until("+ Server 1 ----------------"), "the server list shows");
            Host.Click("+ Server 1 ----------------");
            // The channel lines show at once; their loads, once the server's list has come.
            Assert.True(Until("BUSY"));
            List<string> shown = Host.LastFrameTexts;
            foreach (var (channel, load) in new[] { (1, "BUSY"), (2, "NORMAL"), (3, "CLOSED"), (4, "EMPTY") })
                Assert.Equal(load, shown[shown.IndexOf("- Channel " + channel + "  -------") + 1]);
        }
    }

    // The name screen: a taken name is refused as taken (the stand-in's error 4); GENERATE A NAME lists the name
    // table's columns, and RANDOM picks a name that CONTINUE has the server check and save.
    [Fact]
    public void ATakenNameIsRefusedAndAGeneratedNameIsAccepted()
    {
        MakeCharacter("cy", "Cy", "Moss");
        StartClient();
        LogIn("ann", "secret");
        ChooseServer();
        NameCharacter("Cy Moss");
        Assert.True(Until("That name is already taken."));
        Host.Click("OKAY");
        Engine.RunFrames(5);
        Host.Click("GENERATE A NAME");
        Assert.True(Until("RANDOM"));
        Assert.Contains("<BLANK>", Host.LastFrameTexts);
        Assert.Contains("Ada", Host.LastFrameTexts);
        Engine.RunFrames(20);
        Host.Click("RANDOM");
        Engine.RunFrames(5);
        Host.Click("CONTINUE");
        Assert.True(Until("1. CHOOSE BODY"), "the look is chosen next");
        Assert.True(Logged("-> 0x21000004 sP_LS2CL_REP_CHECK_CHAR_NAME_SUCC"));
        Assert.True(Logged("-> 0x21000006 sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC"));
    }

    // The look screen's arrows and swatches clicked where drawn (the screen at (2, 65) of the 1024x768 screen): the
    // height's up arrow, the hair's and the face's next arrows through the creation table's two styles each, a hair
    // colour swatch. EXIT asks (message 197) and CANCEL stays. The server keeps the look, which the next login lists.
    [Fact]
    public void TheNewCharactersLookIsChosenWhereDrawnAndKept()
    {
        StartClient();
        LogIn("ann", "secret");
        ChooseServer();
        NameCharacter("Ann Lee");
        Assert.True(Until("OKAY"));
        Host.Click("OKAY");
        Assert.True(Until("1. CHOOSE BODY"));
        CnCharCreationMode creation = UnityEngine.Object.FindObjectOfType(typeof(CnCharCreationMode)) as CnCharCreationMode;
        sPCStyle look = creation.sStyle;
        ClickAt("665 150");
        Assert.Equal((look.iHeight + 1) % 5, creation.sStyle.iHeight);
        foreach (string next in new[] { "682 270", "910 295" })
        {
            ClickAt(next);
            Assert.NotEqual(look.iHairStyle * 10 + look.iFaceStyle, creation.sStyle.iHairStyle * 10 + creation.sStyle.iFaceStyle);
            ClickAt(next);
            Assert.Equal(look.iHairStyle * 10 + look.iFaceStyle, creation.sStyle.iHairStyle * 10 + creation.sStyle.iFaceStyle);
        }
        ClickAt("640 300");
        Assert.Equal(0xD73E0A, creation.sStyle.iHairColor);
        Host.Click("EXIT");
        Assert.True(Until("Leave character creation? The look you chose is not saved."));
        Host.Click("CANCEL");
        Engine.RunFrames(5);
        Assert.Contains("1. CHOOSE BODY", Host.LastFrameTexts);
        look = creation.sStyle;
        ChooseClass();

        EndClient();
        StartClient();
        LogIn("ann", "secret");
        ChooseServer();
        Assert.True(Until("Ann Lee"));
        sPCStyle kept = (UnityEngine.Object.FindObjectOfType(typeof(CnCharSelectionMode)) as CnCharSelectionMode).arrCharacterInfo[0].sStyle;
        Assert.Equal(look.iHeight, kept.iHeight);
        Assert.Equal(0xD73E0A, kept.iHairColor);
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
