// Tests of the patch wizard and the light-cycle race under the engine stand-in's loop, and of their rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh engine and its own temporary folder. Dispose undoes what tests change:
/// the current directory and the platform set by the Windows test. It then deletes the folder with
/// everything the wizard or the hasher wrote there.
/// </summary>
public class RaceAndWizardTests : IDisposable
{
    /// <summary>
    /// Taken when the test instance is built, before any wizard runs, so Dispose can restore the
    /// current directory however the test's code changed it.
    /// </summary>
    private readonly string workingFolder = Directory.GetCurrentDirectory();
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so every test instance writes into a
    /// folder of its own and no test sees another's files.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "wizard" + Guid.NewGuid().ToString("N"));

    public RaceAndWizardTests()
    {
        Engine.Reset();
        Directory.CreateDirectory(folder);
        // OSDetect keeps the first answer for the program's life; each test is a new player.
        typeof(OSDetect).GetField("detected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    public void Dispose()
    {
        // The directory is restored before the delete so the process no longer sits inside the
        // folder being removed.
        Directory.SetCurrentDirectory(workingFolder);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Builds the wizard scene on the scripted camera and, if asked, copies the old version into
    /// the folder from the data path first. It then replays the input script (show, click, frames,
    /// type) through Program.Run and returns all the text it wrote.
    /// </summary>
    private string RunWizard(string input, bool installOldVersion)
    {
        GameObject camera = Program.ScriptScene("Wizard");
        if (installOldVersion) WizardScene.InstallOldVersion(folder, Application.dataPath);
        WizardScene.Build(camera, folder);
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(input), output);
        return output.ToString();
    }

    /// <summary>
    /// For example, Bundle("Texture2D/palette.txt") gives
    /// folder/&lt;appName&gt;.app/Texture2D/palette.txt.
    /// </summary>
    private string Bundle(string file) { return Path.Combine(folder, Patcher.appName + ".app", file); }

    [Fact]
    public void WizardPatchesTheOldVersionPageByPage()
    {
        // The page is shown once before the click and once after 40 frames of patching, so the
        // output holds both the intro text and the result.
        string shown = RunWizard("show\nclick Update\nframes 40\nshow\n", true);
        Assert.Contains("This will update " + Patcher.appName + " from version 1.0 (download version) to version 1.2.", shown);
        Assert.Contains("Update complete.", shown);
        Assert.Contains("version=1.2", File.ReadAllText(Bundle("StreamingAssets/settings.txt")));
        Assert.Contains("walls 14", File.ReadAllText(Bundle("StreamingAssets/Levels/level1.txt")));
        Assert.Contains("level 5", File.ReadAllText(Bundle("StreamingAssets/Levels/level5.txt")));
        Assert.Contains("#e0e0a0", File.ReadAllText(Bundle("Texture2D/palette.txt")));
        // A successful run leaves no "*.new" file anywhere under the folder.
        Assert.Empty(Directory.GetFiles(folder, "*.new", SearchOption.AllDirectories));
    }

    [Fact]
    public void WizardInAFolderWithoutTheProgramEndsOnTheErrorPage()
    {
        // Without the old version installed, the folder holds no app bundle, so the search fails
        // before any patch.
        string shown = RunWizard("click Update\nframes 20\nshow\n", false);
        Assert.Contains("Error: \"" + Patcher.appName + "\" was not found.", shown);
        Assert.DoesNotContain("Update complete.", shown);
    }

    [Fact]
    public void AnotherVersionsFileFailsItsPatchAndStopsTheRest()
    {
        WizardScene.InstallOldVersion(folder, Application.dataPath);
        // The settings file is overwritten with a 0.9 version, which the patch does not match.
        File.WriteAllText(Bundle("StreamingAssets/settings.txt"), "version=0.9\nlanguage=de\nlevels=3\nfullscreen=0\n");
        string shown = RunWizard("click Update\nframes 40\nshow\n", false);
        Assert.Contains("Error: Patch failed. Could not patch file \"" + Patcher.appName + ".app/StreamingAssets/settings.txt\".", shown);
        // The failed file keeps its exact bytes.
        Assert.Equal("version=0.9\nlanguage=de\nlevels=3\nfullscreen=0\n", File.ReadAllText(Bundle("StreamingAssets/settings.txt")));
        // The palette still has its old colour (#e0e0a0 is the patched one), so no file after the
        // failed one was patched.
        Assert.Contains("#c04040", File.ReadAllText(Bundle("Texture2D/palette.txt")));
    }

    [Fact]
    public void OnAWindowsPlayerAFailedSearchAsksForTheFolderAndKeepsWhatWasTyped()
    {
        GameObject camera = Program.ScriptScene("Wizard");
        WizardScene.Build(camera, folder);
        // The platform is switched after Build but before Run, so a failed search on a Windows
        // player asks for the folder instead of ending on the error page.
        Application.platform = RuntimePlatform.WindowsPlayer;
        Directory.CreateDirectory(Path.Combine(folder, "game"));
        // The trailing slash is part of what is typed, and the assertion expects it echoed
        // verbatim.
        string typed = Path.Combine(folder, "game") + "/";
        StringWriter output = new StringWriter();
        // The first Update fails the search, the typed folder is entered, and a second Update
        // finds the game there.
        Program.Run(new StringReader("click Update\nframes 10\ntype " + typed + "\nclick Update\nframes 20\nshow\n"), output);
        string shown = output.ToString();
        Assert.Contains("Please enter the location of your game folder:\n" + typed + "\n", shown);
        Assert.DoesNotContain("Error:", shown);
    }


    // ---- the light-cycle race ----

    [Fact]
    public void AJsLightCycleRidesItsHeadingAndTurnsLeavingAWallPerSegment()
    {
        // A light cycle with its wall template, and the camera that follows it.
        GameObject templates = Scenes002.Held("Templates", null);
        GameObject wall = Scenes002.Held("Wall", templates.transform);
        GameObject cycle = Scenes002.Held("Cycle", null, typeof(MoveCycleDigitallyJs));
        // The cycle starts at (5, 0, 5) and the reference point sits 1 unit behind it.
        cycle.transform.position = new Vector3(5f, 0f, 5f);
        GameObject reference = Scenes002.Held("Reference", cycle.transform);
        reference.transform.localPosition = new Vector3(0f, 0f, -1f);
        MoveCycleDigitallyJs move = cycle.GetComponent<MoveCycleDigitallyJs>();
        move.referenceObject = reference.transform;
        move.wallObject = wall.transform;
        GameObject follower = Scenes002.Held("Arena Camera", null, typeof(Camera), typeof(SmoothFollowSideJs));
        follower.GetComponent<SmoothFollowSideJs>().target = cycle.transform;
        // Every field is assigned while the objects are inactive, and the objects are activated
        // afterwards in this order.
        wall.SetActive(true);
        reference.SetActive(true);
        cycle.SetActive(true);
        follower.SetActive(true);

        // From z 5 at 10 units a second for 1 s, the cycle reaches z 15.
        Engine.RunFrames(50); // 1 s at 10 units a second
        Assert.Equal(15f, cycle.transform.position.z, 2);
        GameObject firstWall = GameObject.Find("Wall(Clone)");
        Assert.NotNull(firstWall);
        // The wall runs from where the segment began (after the first 0.2 step) to the reference point 1 behind.
        Assert.Equal(15f - 1f - 5.2f, firstWall.transform.localScale.z, 2);
        // The following camera stays within 12 units of the cycle.
        Assert.True(Vector3.Distance(follower.transform.position, cycle.transform.position) < 12f);

        Host.Key("left");
        // Turning left gives a heading of 270°. About 1 s more at 10 units a second takes x from 5
        // to -5, and the turn starts a second wall segment.
        Engine.RunFrames(51);
        Assert.Equal(270f, Mathf.Round(cycle.transform.eulerAngles.y));
        Assert.Equal(-5f, cycle.transform.position.x, 1);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "Wall(Clone)"));
    }

    // The start's race menu: Play, then the start's Arena_01 until both teams have spawned (a cycle each 0.6 s,
    // 0.8 s after each team) and ride.
    private static LevelStatus PracticeRace()
    {
        Program.ScriptScene("StartupGUIJs");
        Engine.RunFrames(2);
        // The startup menu's title shows that the menu scene is running.
        Assert.Contains("OBVATO's Unity (Multiplayer) TRace ON", Host.LastFrameTexts);
        Host.Click("Play");
        Engine.RunFrames(2);
        Assert.Equal("Arena_01", Application.loadedLevelName);
        // 230 frames are 4.6 s at 50 frames a second, which is long enough for both teams to spawn
        // and ride.
        Engine.RunFrames(230);
        return LevelStatus.Instance;
    }

    [Fact]
    public void APracticeRaceSpawnsBothTeamsAndTheirCyclesRideAndLeaveWalls()
    {
        LevelStatus level = PracticeRace();
        StartupGUIJs menu = StartupGUIJs.Instance;

        Assert.True(menu.isInGame);
        // The count is 4: the user plus three cycles on the other team.
        Assert.Equal(4, level.playersList.Count); // the user's team of one in practice, and a team of three
        Assert.All(level.playersList, c => Assert.True(c.moveCycleDigitally.enabled && c.PlayerData.IsAlive));
        Assert.NotNull(level.player);
        CycleParameters user = level.player.GetComponent<CycleParameters>();
        Assert.True(user.PlayerData.IsUserControlled);
        Assert.Equal(GameData.Instance.PlayerSelfData.PlayerName, user.PlayerData.PlayerName);
        Assert.Same(user.cameraReference, level.cameraMain.GetComponent<SmoothFollowSide>().target);
        // Four cycles with a wall and a joint each give at least 8 WallTimers.
        Assert.True(UnityEngine.Object.FindObjectsOfType(typeof(WallTimer)).Length >= 8); // a wall and a joint per cycle at least
        Assert.Contains("Game-Stats", Host.LastFrameTexts);

        Vector3 before = level.player.position;
        float heading = Mathf.Round(level.player.eulerAngles.y);
        Engine.RunFrames(25);
        // 25 frames are 0.5 s, and at 40 units a second that is 20 units, compared to 0 decimal
        // places.
        Assert.Equal(20f, Vector3.Distance(before, level.player.position), 0); // 40 units a second for 0.5 s
        Host.Key("right");
        Engine.RunFrames(1);
        // Mathf.Repeat wraps the expected heading, so 270 + 90 is checked as 0.
        Assert.Equal(Mathf.Repeat(heading + 90f, 360f), Mathf.Round(level.player.eulerAngles.y));
    }

    [Fact]
    public void ACycleThatHitsAnothersWallDiesAndTheWallsOwnerGetsAVictim()
    {
        LevelStatus level = PracticeRace();
        CycleParameters victim = level.playersList.First(c => !c.PlayerData.IsUserControlled);
        // There are three computer cycles, so the first and the last are different cycles.
        CycleParameters owner = level.playersList.Last(c => !c.PlayerData.IsUserControlled);
        // Only a wall of the owner that has a collider can be handed to the crash handler.
        WallTimer wall = UnityEngine.Object.FindObjectsOfType<WallTimer>().First(w => w.ownerPlayer == owner.PlayerData && w.collider != null);
        // The name and data are read now because the victim's object is destroyed by the crash.
        string victimName = victim.PlayerData.PlayerName;
        PlayerData victimData = victim.PlayerData;
        // The crash is triggered directly with that wall's collider instead of steering a cycle
        // into it.
        victim.GetComponent<CycleCollisions>().CycleCrashed(wall.collider);
        Engine.RunFrames(2);

        Assert.False(victimData.IsAlive);
        Assert.True(victimData.Stats.PlayTimeAdded);
        Assert.Equal(1, owner.PlayerData.Stats.WallVictims);
        Assert.StartsWith(victimName + " crashed into wall of " + owner.PlayerData.PlayerName + " after riding for", level.systemMessage);
        Assert.Contains(level.systemMessage, Host.LastFrameTexts);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(victim == null); // destroyed
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
    }

    [Fact]
    public void WhenTheUsersCycleRidesIntoAWallTheRaceEndsBackInTheMenu()
    {
        LevelStatus level = PracticeRace();
        // The menu's Play button is hidden during a race.
        Assert.DoesNotContain("Play", Host.LastFrameTexts);
        // After 1.4 s of riding, a right turn heads the user into the wall beside.
        Engine.RunFrames(70);
        Host.Key("right"); // towards the wall of the team mate riding beside
        Engine.RunFrames(10);
        Assert.True(level.player == null); // crashed
        Assert.Contains("You LOSE!!!", Host.LastFrameTexts);
        // 300 frames are 6 s, enough for the explosion to fade and the startup scene to load
        // again.
        Engine.RunFrames(300); // the explosion the camera follows fades, and the race is over
        Assert.Equal("Startup", Application.loadedLevelName);
        Assert.False(StartupGUIJs.Instance.isInGame);
        Assert.Contains("Play", Host.LastFrameTexts);
        Assert.DoesNotContain("Booting Arena 01...", Host.LastFrameTexts);
    }

    [Fact]
    public void BulletTimeSlowsTheGameToItsScaleForItsDurationThenRestoresIt()
    {
        LevelStatus level = PracticeRace();
        Host.Key("t");
        Engine.RunFrames(20); // the fade-in takes 0.3 s of real time
        Assert.True(level.IsBulletTime);
        Assert.Equal(level.bulletTimeScale, Time.timeScale, 3);
        float slowedAt = Time.time;
        while (level.IsBulletTime && Time.frameCount < 3000) Engine.RunFrames(1);
        Assert.False(level.IsBulletTime);
        Assert.Equal(1f, Time.timeScale);
        // The hold and both fades wait on game time: 5 s held, 0.3 s faded out, less what the fade-in left.
        Assert.InRange(Time.time - slowedAt, level.bulletTimeDurationSeconds, level.bulletTimeDurationSeconds + 2 * level.bulletTimeFadeInOutTime);
    }

    // A game hosted from the menu (the network on): Return opens the chat.
    [Fact]
    public void InAHostedGameReturnOpensTheChat()
    {
        Program.ScriptScene("StartupGUIJs");
        // Starting a server switches the network on, which is what the chat on Return depends on.
        NetworkManager.Instance.StartServer();
        try
        {
            Engine.RunFrames(2);
            Assert.False(SimpleChat.Instance.showChat);
            Host.Key("return");
            Engine.RunFrames(2);
            Assert.True(SimpleChat.Instance.showChat);
        }
        finally
        {
            // Disconnecting and clearing IsNetworkActive in finally keeps later tests offline even
            // if an assertion fails.
            Network.Disconnect();
            GameData.Instance.IsNetworkActive = false;
        }
    }

    [Fact]
    public void JoiningATeamOfflineLeavesTheOldTeam()
    {
        StartupGUIJs menu = Program.ScriptScene("StartupGUIJs").GetComponent<StartupGUIJs>();
        TeamData red = new TeamData("Red"), blue = new TeamData("Blue");
        PlayerData self = menu.PlayerSelfData;
        menu.JoinTeam(red, self);
        // Joining Blue removes the player from Red.
        menu.JoinTeam(blue, self);
        Assert.Empty(red.TeamMembers);
        Assert.Equal(new[] { self }, blue.TeamMembers);
        Assert.Same(blue, self.Team);
        // Joining null leaves the current team, and the player then has none.
        menu.JoinTeam(null, self);
        Assert.Empty(blue.TeamMembers);
        Assert.Null(self.Team);
    }

    [Fact]
    public void MD5HasherGivesLowercaseHexAndVerifiesIgnoringCaseButNotWhitespace()
    {
        string file = Path.Combine(folder, "abc.bin");
        File.WriteAllText(file, "abc");
        // This is the MD5 of the three bytes "abc" in lowercase hex.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Hasher.Compute(file));
        File.WriteAllText(file + ".md5", "900150983CD24FB0D6963F7D28E17F72");
        // An uppercase copy of the hash still verifies.
        Assert.True(MD5Hasher.Verify(file, file + ".md5"));
        File.WriteAllText(file + ".md5", "900150983cd24fb0d6963f7d28e17f72\n");
        // The same hash followed by a newline does not verify, so whitespace in the .md5 file is
        // not trimmed.
        Assert.False(MD5Hasher.Verify(file, file + ".md5"));
    }
}
