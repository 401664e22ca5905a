// Tests of part 002's games through their own scripts: the menus' jobs from the start, and the rules under them
// (difficulty scaling, level passwords, the score digest, UnityScript's late-bound calls and arrays).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ScoreServer;
using UnityEngine;
using Xunit;

public class Part002Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each test and every
    /// test starts from a fresh engine instead of the objects and scene left by the one before.
    /// </summary>
    public Part002Tests() { Engine.Reset(); }

    /// <summary>
    /// With a = 10 the rows show the factor per level: level 0 gives Increase 2.5 and Decrease 40
    /// (times and divided by 0.25), level 1 gives 5 and 20 (0.5), level 2 leaves 10, level 3 gives
    /// 20 and 5 (2), and level 4 matches no case, so both return 0.
    /// </summary>
    [Theory]
    [InlineData(0, 10f, 2.5f, 40f)]
    [InlineData(1, 10f, 5f, 20f)]
    [InlineData(2, 10f, 10f, 10f)]
    [InlineData(3, 10f, 20f, 5f)]
    [InlineData(4, 10f, 0f, 0f)]
    public void DifficultyScalesEnemiesUpAndThePlayerDownAndAnUnknownLevelToNothing(int level, float a, float increased, float decreased)
    {
        // Difficulty.level is static and other tests read it, so the old value is kept here and
        // put back in the finally block even when an assertion throws.
        int old = Difficulty.level;
        Difficulty.level = level;
        try
        {
            Assert.Equal(increased, Difficulty.Increase(a));
            Assert.Equal(decreased, Difficulty.Decrease(a));
        }
        finally { Difficulty.level = old; }
    }

    [Fact]
    public void SpikesAsABlockerMakeTheirMeshSolidAndTenTimesTallThroughLateBoundCallsAndWithNoSpeedNeverCycle()
    {
        // The mesh starts as a 2 x 1 x 3 trigger box so that the blocker's change to it can be
        // seen after the first frame.
        GameObject mesh = new GameObject("mesh");
        BoxCollider box = (BoxCollider)mesh.AddComponent(typeof(BoxCollider));
        box.isTrigger = true;
        box.size = new Vector3(2, 1, 3);
        GameObject trigger = new GameObject("trigger");
        spikes s = (spikes)new GameObject("spikes").AddComponent(typeof(spikes));
        s.mesh = mesh;
        s.triggermesh = trigger;
        s.behaveAsBlocker = true;
        s.speed = 0;
        // One frame lets the spikes start: the box turns solid, only its height is scaled by ten
        // (1 to 10, with x and z kept at 2 and 3), and the trigger object is tagged enemyBlocker.
        Engine.RunFrames(1);
        Assert.False(box.isTrigger);
        Assert.Equal(new Vector3(2, 10, 3), box.size);
        Assert.Equal("enemyBlocker", trigger.tag);
        Vector3 at = mesh.transform.localPosition;
        // 105 frames, two of the file's 50-frame seconds plus five, with speed 0: the mesh's local
        // position must be exactly where it was, so no cycle ever began.
        Engine.RunFrames(50 * 2 + 5);
        Assert.Equal(at, mesh.transform.localPosition);
    }

    // Each box of a room counts by its own hits: one box activated five times leaves the room of nine shut.
    [Fact]
    public void ARoomOfNineBoxesOpensOnlyWhenEveryBoxIsActivated()
    {
        // A single Collision is built once and passed to every box; its collider's object is named
        // PSHEMprefab 2, and the boxes are hit only with it.
        Collision hit = new Collision { collider = (Collider)new GameObject("PSHEMprefab 2").AddComponent(typeof(SphereCollider)) };
        BoxActivated[] boxes = new BoxActivated[9];
        for (int i = 0; i < 9; i++)
        {
            // Each box gets an AudioSource, and each of its public Tex to Tex5 fields is set by
            // reflection to the transform of a new object with a MeshRenderer, before the frame
            // that starts the room.
            boxes[i] = (BoxActivated)new GameObject("BoxActivation" + (i + 1), typeof(AudioSource)).AddComponent(typeof(BoxActivated));
            foreach (string tex in new[] { "Tex", "Tex1", "Tex2", "Tex3", "Tex4", "Tex5" })
                typeof(BoxActivated).GetField(tex).SetValue(boxes[i], new GameObject(tex, typeof(MeshRenderer)).transform);
        }
        GameObject room = new GameObject("room", typeof(ActivationRoom1));
        Engine.RunFrames(1);
        // Five hits on the first box alone leave the room standing; with a shared count instead of
        // one per box, these hits could already have opened it.
        for (int n = 0; n < 5; n++) boxes[0].OnCollisionEnter(hit);
        Engine.RunFrames(2);
        // Unity's equality reports a destroyed object as null, so room != null means the room has
        // not been destroyed yet, and room == null below means it has.
        Assert.True(room != null);
        foreach (BoxActivated box in boxes.Skip(1))
            for (int n = 0; n < 5; n++) box.OnCollisionEnter(hit);
        Engine.RunFrames(2);
        Assert.True(room == null);
    }

    // A body with wreckage that falls with its player leaves one wreck, not one a frame while the player dies.
    [Fact]
    public void APlayersBodyLeavesOneWreckWhenItsHealthRunsOut()
    {
        // The wreck template sits under the held Templates object; its Light exists only so that
        // the wrecks can be counted with FindObjectsOfType at the end.
        GameObject templates = Scenes002.Held("Templates", null);
        GameObject wreck = new GameObject("Wreck", typeof(Light));
        wreck.transform.parent = templates.transform;
        Player player = (Player)new GameObject("Player").AddComponent(typeof(Player));
        // The player is disabled, so its own updates do not run; only the body's damage path
        // decides the death.
        player.enabled = false;
        Destroyable body = (Destroyable)new GameObject("Body").AddComponent(typeof(Destroyable));
        body.player = player;
        body.maxHealth = 100f;
        body.wreckage = wreck;
        Engine.RunFrames(1);
        // 500 damage on a 100 maximum empties the health at once; the five frames that follow are
        // the frames in which a wreck per frame would pile up.
        body.ApplyDamage(500f);
        Engine.RunFrames(5);
        Assert.True(player.dead);
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Light)));
    }

    [Fact]
    public void ACrabSpawnerKeepsAtMostItsMaximumAliveAndWaitsAfterAKill()
    {
        // The template's parent is inactive, so the template crab is not among the active objects
        // FindObjectsOfType returns; only spawned crabs are counted.
        GameObject templates = new GameObject("templates");
        templates.SetActive(false);
        GameObject crab = new GameObject("crab");
        crab.transform.parent = templates.transform;
        crab.AddComponent(typeof(enemy_destroy));
        spawn_enemy_crab spawner = (spawn_enemy_crab)new GameObject("spawner").AddComponent(typeof(spawn_enemy_crab));
        spawner.spawnPrefab = crab;
        spawner.maxEnemies = 2;
        spawner.spawnTimer = 1;
        spawner.respawnTimer = 3;
        // Six seconds with a one-second spawn timer would be room for more than two spawns, so
        // finding exactly two shows that maxEnemies caps the spawning.
        Engine.RunFrames(50 * 6);
        enemy_destroy[] alive = (enemy_destroy[])UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy));
        Assert.Equal(2, alive.Length);
        Assert.Equal(2, spawner.amountOfObjects);
        Assert.All(alive, e => Assert.Same(spawner, e.theSpawnScript));

        // A kill with no effect is counted at once: one less, and the respawn wait starts.
        alive[0].onlyRemoveNoCoin();
        Engine.RunFrames(2);
        Assert.Single((enemy_destroy[])UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy)));
        Assert.Equal(1, spawner.amountOfObjects);
        // Two seconds after the kill is still inside the three-second respawnTimer, so one crab
        // remains; three more seconds (five in all) pass it, and the second crab is back.
        Engine.RunFrames(50 * 2);
        Assert.Single((enemy_destroy[])UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy)));
        Engine.RunFrames(50 * 3);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy)).Length);
    }

    [Fact]
    public void ABodyInTheSunPutsEveryRendererItHeldAtStartOnTheLitLayer()
    {
        // The Sun mover object is only created by name here; the body's script runs in a scene
        // that holds it.
        new GameObject("Sun mover");
        GameObject body = new GameObject("body");
        GameObject[] parts = { body, new GameObject("arm"), new GameObject("leg") };
        foreach (GameObject part in parts)
        {
            if (part != body) part.transform.parent = body.transform;
            part.AddComponent(typeof(MeshRenderer));
            part.layer = 1;
        }
        // The body, arm and leg each have a renderer on layer 1 before ShadowedBody's first frame,
        // so that frame moves all three to layer 0.
        body.AddComponent(typeof(ShadowedBody));
        GameObject later = new GameObject("later");
        Engine.RunFrames(1);
        // This renderer is added after the first frame and keeps layer 1, which shows that the set
        // of renderers is taken at start and not looked up again.
        later.transform.parent = body.transform;
        later.AddComponent(typeof(MeshRenderer));
        later.layer = 1;
        Engine.RunFrames(1);
        Assert.All(parts, p => Assert.Equal(0, p.layer));
        Assert.Equal(1, later.layer);
    }

    // An enemy frozen by its reload still puts the player's shield back on its layer after the movement tick's rays.
    [Fact]
    public void AFrozenEnemysMovementTickPutsTheShieldBackOnItsLayer()
    {
        // A new GameObject starts on layer 0, so the assertion at the end asks that the shield
        // ends where it began after the enemy's tick.
        GameObject shield = new GameObject("Shield");
        shield.tag = "Shield";
        EnemyAI enemy = (EnemyAI)Scenes002.Held("Enemy", null, typeof(EnemyAI)).GetComponent(typeof(EnemyAI));
        Gun gun = (Gun)Scenes002.Held("Gun", null, typeof(Gun)).GetComponent(typeof(Gun));
        gun.reloading = true;
        enemy.guns = new[] { gun };
        System.Collections.IEnumerator reload = enemy.Reload(), drive = enemy.Drive();
        // Four steps into Reload with the gun still reloading keep the enemy frozen; then two
        // steps of Drive run the movement tick whose rays move the shield.
        for (int i = 0; i < 4; i++) reload.MoveNext();
        drive.MoveNext();
        drive.MoveNext();
        Assert.Equal(0, shield.layer);
    }

    // The player's aim ray leaves out the layer its gun sits on, not the wall's: the wall ahead is hit and the shot aims at the point hit.
    [Fact]
    public void APlayersShotAimsAtWhatItsAimRayHits()
    {
        // The Bullet object under Templates is the projectile that Fire copies, and finding a
        // Projectile afterwards finds the shot.
        GameObject template = new GameObject("Bullet", typeof(Projectile));
        template.transform.parent = Scenes002.Held("Templates", null).transform;
        GameObject look = new GameObject("Look", typeof(MouseLook));
        GameObject guns = new GameObject("Guns");
        // The guns' parent is on layer 8 while the wall stays on layer 0, so leaving the wall out
        // of the ray would make it miss.
        guns.layer = 8;
        GameObject at = new GameObject("Gun", typeof(Clip));
        at.transform.parent = guns.transform;
        Gun gun = (Gun)at.AddComponent(typeof(Gun));
        gun.fromPlayer = gun.selected = true;
        gun.clip = (Clip)at.GetComponent(typeof(Clip));
        gun.transformToAimBy = look.transform;
        gun.projectile = template;
        gun.unityMadeReloads = new Animation[0];
        gun.heatPort = new GameObject("HeatPort");
        // Worked aim: the look object sits at the origin facing +z, and the wall's unit box
        // centred at z = 10 has its near face at z = 9.5, so the ray hits (0, 0, 9.5); from the
        // heat port at (1, 0, 0) the shot should point along (-1, 0, 9.5), within 0.1 degree.
        gun.heatPort.transform.position = new Vector3(1f, 0f, 0f);
        new GameObject("Wall", typeof(BoxCollider)).transform.position = new Vector3(0f, 0f, 10f);
        Engine.RunFrames(1);
        gun.Fire().MoveNext();
        Projectile shot = UnityEngine.Object.FindObjectOfType<Projectile>();
        Assert.InRange(Vector3.Angle(new Vector3(-1f, 0f, 9.5f), shot.transform.forward), 0f, 0.1f);
    }

    // The info system shows a broken wall's text once the wall has crumbled.
    [Fact]
    public void ABrokenHeavyWallShowsItsTextThroughTheInfoSystem()
    {
        // The INFO_background, INFO_text and _PLAYER objects are made before the wall's first
        // frame; the text object's GUIText is kept so that the shown text can be read at the end.
        new GameObject("INFO_background", typeof(GUITexture));
        GUIText text = (GUIText)new GameObject("INFO_text").AddComponent(typeof(GUIText));
        new GameObject("_PLAYER", typeof(AudioSource));
        heavywall wall = (heavywall)new GameObject("Wall").AddComponent(typeof(heavywall));
        wall.tmesh = new[] { new GameObject("mesh1", typeof(Animation)), new GameObject("mesh2", typeof(Animation)) };
        wall.tcollider = new GameObject("collider");
        wall.infoSystemObject = new GameObject("Info", typeof(infoSystem));
        wall.infoSystemText = "The wall is down.";
        Engine.RunFrames(1);
        // destroyMe runs as a coroutine; the six seconds that follow cover the crumbling, after
        // which the text must show and the wall must be destroyed.
        wall.StartCoroutine(wall.destroyMe());
        Engine.RunFrames(50 * 6);
        Assert.Equal("The wall is down.", text.text);
        Assert.True(wall == null);
    }

    // Starts a one-script scene of the start and feeds it the user's input lines; what `show` printed.
    static string Play(string script, string input)
    {
        // ScriptScene returns null for a script it cannot set up, which would make the input
        // meaningless. Run then reads one command per line (show, click, key, hold, type, drag,
        // frames) and writes to output what each show prints.
        Assert.NotNull(Program.ScriptScene(script));
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(input), output);
        return output.ToString();
    }

    [Fact]
    public void TheShootersLevelHoldsThePlayerWithItsGunAndEnemiesScaledByTheDifficultyClicked()
    {
        // Clicking easy or epic sets the static Difficulty.level, so it is restored in the finally
        // block just as in the theory above.
        int old = Difficulty.level;
        try
        {
            // The enemies see the player, turn to it and fire; the player's shots fell both (25 each on easy).
            Assert.Contains("start a new game", Play("MenuGui", "show\nclick easy\nframes 5\nhold mouse 0 20\nhold w 30\nframes 300\nhold mouse 0 60\n"));
            Assert.Equal(1, Application.loadedLevel);
            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            Assert.Equal(400, player.GetComponent<Destroyable>().maxHealth);
            // Health between 1 and 399 of the 400 means the enemies' fire hit the player without
            // killing it.
            Assert.InRange(player.GetComponent<Destroyable>().health, 1, 399);
            Assert.True(player.playerFireModes[0].clip.shotsInClip < 10);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<EnemyAI>());

            // The second run needs a fresh engine, or the first level's player and enemies would
            // still be found below.
            Engine.Reset();
            Play("MenuGui", "click epic\nframes 2\n");
            EnemyAI enemy = UnityEngine.Object.FindObjectOfType<EnemyAI>();
            Assert.Equal(50, UnityEngine.Object.FindObjectOfType<Player>().GetComponent<Destroyable>().maxHealth);
            Assert.Equal(200, enemy.GetComponent<Destroyable>().maxHealth);
            Assert.Equal(2f, enemy.accuracy);
        }
        finally { Difficulty.level = old; }
    }

    // Between two shots of the selected fire mode (the refire wait) the player can't switch modes, with either gun; after it, can.
    [Theory]
    [InlineData("", "key 1\n", 2)]
    [InlineData("", "frames 20\nkey 1\n", 0)]
    [InlineData("key e\n", "key 1\n", 2)]
    [InlineData("key e\n", "frames 20\nkey 1\n", 0)]
    public void TheShootersFireModeSwitchWaitsForTheSelectedModesNextShot(string gun, string then, int mode)
    {
        // In every row key 3 selects mode 2 and three frames of firing start its refire wait; key
        // 1 pressed at once leaves mode 2, while 20 frames later it gets mode 0. The key e rows
        // check the same with the other gun.
        Play("MenuGui", "click easy\nframes 5\n" + gun + "key 3\nhold mouse 0 3\n" + then);
        Assert.Equal(mode, UnityEngine.Object.FindObjectOfType<Player>().activeFireMode);
    }

    // The pirate game's main menu: PLAY opens the level select, HIGHSCORES the score board (the scenes it loads by name).
    [Fact]
    public void ThePirateMenusPlayOpensTheLevelSelectAndHighscoresTheScoreBoard()
    {
        Assert.Contains("Press continue to select.", Play("MENU_interaction_startgame", "frames 60\nclick play\nframes 60\nshow\n"));
        // The reset between the two runs makes the second one start from the menu scene again, not
        // from the scene PLAY loaded.
        Engine.Reset();
        Assert.Contains("Coins: 0", Play("MENU_interaction_startgame", "frames 60\nclick highscores\nframes 60\nshow\n"));
    }

    [Fact]
    public void AProtectedLevelTakesItsPasswordOnlyAndThenAsksForTheName()
    {
        // No name entered yet this game.
        _staticvars.filledinName = _staticvars.filledinNameDef;
        // The scene is built without Play so that single frames, keys and typing can be checked
        // one by one.
        Program.ScriptScene("MENU_interaction_chooselevel");
        // GameObject.Find returns only active objects, so the name entry is looked up before any
        // frame, while it is still shown; the kept reference lets its activeSelf be read later.
        GameObject nameEntry = GameObject.Find("enternamequote");
        Engine.RunFrames(5);
        Host.Click("next");
        Engine.RunFrames(2);
        // kraken is not level two's password: the prompt stays up with its error and the name
        // entry stays hidden. parrot is then taken and opens the name entry with level02 as the
        // target.
        Host.Type("kraken");
        Engine.RunFrames(2);
        Host.Key("return");
        Engine.RunFrames(2);
        Assert.Contains("Level two", Host.LastFrameTexts);
        Assert.Contains("Wrong password matey!", Host.LastFrameTexts);
        Assert.False(nameEntry.activeSelf);
        Host.Type("parrot");
        Engine.RunFrames(2);
        Host.Key("return");
        Engine.RunFrames(2);
        Assert.DoesNotContain("Wrong password matey!", Host.LastFrameTexts);
        Assert.True(nameEntry.activeSelf);
        Assert.Equal("level02", _staticvars.redirectToLevel);
    }

    [Fact]
    public void TheFirstLevelNeedsNoPasswordAndAKnownNameGoesStraightToTheIntro()
    {
        string oldName = _staticvars.filledinName;
        // A name other than the default counts as already given, so continue skips the name entry
        // and goes to _intro with level01 as the level to load after it.
        _staticvars.filledinName = "Anne";
        try
        {
            Play("MENU_interaction_chooselevel", "click continue\nframes 2\n");
            Assert.Equal("_intro", Application.loadedLevelName);
            Assert.Equal("level01", _staticvars.redirectToLevel);
            Assert.Equal(1, _staticvars.activelevelnumber);
        }
        finally { _staticvars.filledinName = oldName; }
    }

    // The score service stand-in on a free port of this machine, which the game's score menus are pointed at.
    static ScoreService StartScores(string key, out string oldLocation)
    {
        // Binding port 0 lets the system choose a free port; the probe reads it and closes so that
        // the score service can bind the same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ScoreService service = new ScoreService(port, key);
        service.Start();
        // The old location goes back to the caller, which restores it in its finally block,
        // because scriptLocation is static and used by the other tests.
        oldLocation = _staticvars.scriptLocation;
        _staticvars.scriptLocation = "http://127.0.0.1:" + port + "/games/treacheroustreasure/scores.php";
        return service;
    }

    static string GameKey()
    {
        return ((TextAsset)Resources.Load("_EXTERNAL/ENCODE/encode_e", typeof(TextAsset))).text;
    }

    [Fact]
    public void AScoreSubmittedWithANameShowsInTheMainMenusTableAndAnEmptyNameIsRefused()
    {
        string old;
        // Disposing the service at the end of the using block stops it even when an assertion
        // fails.
        using (StartScores(GameKey(), out old))
        {
            try
            {
                // The first submit has no name typed, so the table must not gain an entry; the
                // second, with Mary Read typed, is stored, and the score goes back to 0.
                _staticvars.score = 7;
                Play("MENU_interaction_highscore", "click submit\nframes 5\n");
                Engine.Reset();
                Assert.DoesNotContain("Shiver me timbers!", Play("MENU_interaction_startgame", "frames 60\nshow\n"));
                Engine.Reset();
                Play("MENU_interaction_highscore", "type Mary Read\nclick submit\nframes 5\n");
                Assert.Equal(0, _staticvars.score);
                Engine.Reset();
                string table = Play("MENU_interaction_startgame", "frames 60\nshow\n");
                Assert.Contains("HOW I GOT HERE", table);
                Assert.Contains("Mary Read:  Shiver me timbers!", table);
                Assert.Contains("LEVEL 1: Level one", table);
            }
            finally { _staticvars.scriptLocation = old; _staticvars.score = 0; _staticvars.filledinName = _staticvars.filledinNameDef; }
        }
    }

    [Fact]
    public void AScoreWhoseDigestDoesNotMatchTheServersKeyIsNotStored()
    {
        string old;
        using (StartScores(GameKey() + "-other", out old))
        {
            try
            {
                Play("MENU_interaction_highscore", "type Calico Jack\nclick submit\nframes 5\n");
                Engine.Reset();
                Assert.DoesNotContain("Calico Jack", Play("MENU_interaction_startgame", "frames 60\nshow\n"));
            }
            finally { _staticvars.scriptLocation = old; _staticvars.filledinName = _staticvars.filledinNameDef; }
        }
    }

    [Fact]
    public void ThePuzzlesPlayDiscOpensLevelOneWhosePauseMenuRestartsItAndGoesBackToTheMenu()
    {
        // A single run holds the whole path, and each show adds that moment's texts to the output,
        // so a single string holds the settings, the level's hint, the pause menu and the settings
        // again.
        string shown = Play("MenuScript", "click PSHEMsetForce\nshow\nclick PSHEMplay\nframes 2\nshow\nkey escape\nframes 2\nshow\n" +
            "click restart level\nframes 2\nkey escape\nframes 2\nclick back to menu\nframes 2\nclick PSHEMsetForce\nshow\n");
        Assert.Contains("Force Radius of FLARE: 5", shown);
        Assert.Contains("Um sich im Level zu bewegen,\ndiePfeiltasten oder die Tasten W,A,S,D benutzen!", shown);
        Assert.Contains("\n\ngame paused", shown);
        Assert.Contains("restart level\nback to menu", shown);
        // Level 0 is the menu scene: the restart reloaded level 1, and back to menu left it.
        Assert.Equal(0, Application.loadedLevel); // restarted level 1, then back to the menu
        Assert.Contains("Force Radius of FLARE: 5", Host.LastFrameTexts);
    }

    // The player pauses level 1 with escape: the game's clock stands still until "back to game" sets it going again.
    [Fact]
    public void PausingThePuzzlesLevelOneStopsItsTimeUntilBackToGame()
    {
        Program.ScriptScene("MenuScript");
        Engine.RunFrames(2);
        Host.Click("PSHEMplay");
        Engine.RunFrames(2);
        Host.Key("escape");
        Engine.RunFrames(2);
        Assert.Contains("\n\ngame paused", Host.LastFrameTexts);
        // With timeScale at 0 the game's Time.time must stay exactly at this value for the 50
        // frames that follow.
        float pausedAt = Time.time;
        Engine.RunFrames(50);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(pausedAt, Time.time);
        Host.Click("back to game");
        Engine.RunFrames(50);
        Assert.DoesNotContain("\n\ngame paused", Host.LastFrameTexts);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Time.time > pausedAt);
    }

    [Fact]
    public void TheIntroLogoSlidesInAndOutThenOpensTheMainMenu()
    {
        Program.ScriptScene("introductionLogoComeAndGo");
        // 100 frames are not yet enough for the logo's way in and out; 300 frames in all are, and
        // the main menu scene is then loaded.
        Engine.RunFrames(100);
        Assert.NotEqual("_startgame", Application.loadedLevelName);
        Engine.RunFrames(200);
        Assert.Equal("_startgame", Application.loadedLevelName);
    }

    [Fact]
    public void TheBlockGamesTimerRunsOutToLoseAndSortingEveryBlockToItsSideWins()
    {
        // Normal mode shows 79 seconds left after two frames; 4010 frames are a little over 80 of
        // the file's 50-frame seconds, so the timer runs out and lose is loaded.
        string shown = Play("GameController", "show\nclick LoadNormal\nframes 2\nshow\nframes 4010\n");
        Assert.Contains("LoadNormal", shown);
        Assert.Contains("time left=79", shown);
        Assert.Equal("lose", Application.loadedLevelName);
        Assert.Contains("lose", Host.LastFrameTexts);

        Engine.Reset();
        // Easy mode starts with 119 seconds; the four yellow blocks are stacked 50 apart at x 213
        // and the three green ones at x 811, and with every block on its side the game loads win.
        shown = Play("GameController", "click LoadEasy\nframes 3\nshow\ndrag yellow1 -> 213 484\ndrag yellow2 -> 213 434\ndrag yellow3 -> 213 384\n"
            + "drag yellow4 -> 213 334\ndrag green1 -> 811 459\ndrag green2 -> 811 409\ndrag green3 -> 811 359\nframes 2\n");
        Assert.Contains("time left=119", shown);
        Assert.Equal("win", Application.loadedLevelName);
        Assert.Contains("win", Host.LastFrameTexts);
    }

    [Fact]
    public void AFinishedLevelWithANameGivenSendsTheScoreAndGivesTheNextPassword()
    {
        string old;
        using (StartScores(GameKey(), out old))
        {
            try
            {
                // A name given, 12 points and level 1 finished with level02 next: continue sends
                // the score, clears it, loads level02 and counts level 2. The next password shown
                // is the one the password test above accepts.
                _staticvars.filledinName = "Anne";
                _staticvars.score = 12;
                _staticvars.activelevelnumber = 1;
                _staticvars.redirectToLevel = "level02";
                Assert.Contains("New password: parrot", Play("MENU_interaction_nextlevel", "show\nclick continue\nframes 2\n"));
                Assert.Equal(0, _staticvars.score);
                Assert.Equal("level02", Application.loadedLevelName);
                Assert.Equal(2, _staticvars.activelevelnumber);
                Engine.Reset();
                Assert.Contains("Anne:  Shiver me timbers", Play("MENU_interaction_startgame", "frames 60\nshow\n"));
            }
            finally { _staticvars.scriptLocation = old; _staticvars.filledinName = _staticvars.filledinNameDef; _staticvars.activelevelnumber = 1; _staticvars.redirectToLevel = ""; }
        }
    }
}
