// The start's part for the first scenes of part 002's games: what those scenes hold besides the script, as far as
// the script reaches it: the objects it finds by name, the inspector fields the scene sets (blank placeholders for
// art, an object of the field's name for the rest), and the scene's clickable objects wired to the script's
// methods. The level list of the pirate game is scene data: it comes from the data folder (leveldata_neverdie.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Scenes002
{
    // The first-scene scripts of 002's games that a one-script scene starts.
    static readonly string[] Scripts =
    {
        "MenuGui", "MenuScript", "GameController", "introductionLogoComeAndGo", "MENU_interaction_startgame",
        "MENU_interaction_chooselevel", "MENU_interaction_highscore", "MENU_interaction_nextlevel", "clickAndGo",
    };

    // The game whose menu the start began with: the levels its menu loads are its own.
    static string s_Game;

    public static void Prepare(GameObject camera, Component script)
    {
        string name = script.GetType().Name;
        s_Game = name;
        Engine.SceneObjects = Level;
        if (name == "StartupGUIJs") RaceMenu(camera, (StartupGUIJs)script);
        if (Array.IndexOf(Scripts, name) < 0) return;
        FillFields(script);
        switch (name)
        {
            case "MenuScript":
                // The menu discs, each with its disc script; the play disc loads the level its Levelloader names.
                foreach (string disc in new[] { "load", "play", "quit", "tutorial", "setForce" })
                {
                    GameObject go = new GameObject("PSHEM" + disc);
                    go.AddComponent(typeof(BoxCollider));
                    go.AddComponent(Engine.FindType("Menu-disc" + disc));
                    if (disc == "play") go.AddComponent(Engine.FindType("Levelloader"));
                }
                foreach (string plane in new[] { "flarePlane", "setforcePlane" })
                    ((GameObject)script.GetType().GetField(plane).GetValue(script)).AddComponent(typeof(MeshRenderer));
                break;
            case "GameController":
                // The menu scene's text buttons, each naming the controller's method it calls.
                foreach (string action in new[] { "LoadEasy", "LoadNormal", "LoadInstructions", "LoadDifficulty", "LoadCredits", "LoadSplash", "QuitGame" })
                {
                    GameObject go = new GameObject(action);
                    ((GUIText)go.AddComponent(typeof(GUIText))).text = action;
                    Set(go.AddComponent(Engine.FindType("Button")), "action", action);
                }
                break;
            case "MENU_interaction_startgame":
                PirateMenu();
                Component scores = camera.AddComponent(Engine.FindType("MENU_getscores"));
                Set(scores, "theGuiSetter", script);
                FillFields(scores);
                Wire(script, "play", "startGame");
                Wire(script, "highscores", "goAwaySequence");
                Wire(script, "instructions", "instructions");
                Wire(script, "menu", "menu");
                Wire(scores, "prev", "prev");
                Wire(scores, "next", "next");
                break;
            case "MENU_interaction_highscore":
                PirateMenu();
                Wire(script, "submit", "sendScore");
                break;
            case "MENU_interaction_nextlevel":
                PirateMenu();
                Wire(script, "continue", "nextLevel");
                break;
            case "MENU_interaction_chooselevel":
                PirateMenu();
                GameObject nameQuote = new GameObject("enternamequote");
                nameQuote.AddComponent(Engine.FindType("MENU_interaction_enternamequote"));
                new GameObject("chooselevel");
                Wire(script, "prev", "prev");
                Wire(script, "next", "next");
                Wire(script, "continue", "startgame");
                break;
        }
    }

    // The pirate game's menu scenes: the black fade screen and the level list kept across scenes.
    static void PirateMenu()
    {
        GameObject black = new GameObject("GUICameraBLACK");
        black.AddComponent(typeof(GUITexture));
        black.AddComponent(Engine.FindType("InteractFadeTexture"));
        if (GameObject.Find("_LEVELINFORMATION_NEVERDIE") != null) return;
        GameObject info = new GameObject("_LEVELINFORMATION_NEVERDIE");
        info.tag = "NEVERDIE";
        Component levels = info.AddComponent(Engine.FindType("leveldata_neverdie"));
        var names = new List<string>(); var scenes = new List<string>(); var passwords = new List<string>();
        string file = Path.Combine(Application.dataPath, "leveldata_neverdie.txt");
        if (File.Exists(file))
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('|');
                if (line.StartsWith("#") || parts.Length < 3) continue;
                names.Add(parts[0]); scenes.Add(parts[1]); passwords.Add(parts[2]);
            }
        Set(levels, "levelNames", names.ToArray());
        Set(levels, "levelScenes", scenes.ToArray());
        Set(levels, "levelPassword", passwords.ToArray());
        Texture2D[] thumbs = new Texture2D[names.Count];
        for (int i = 0; i < thumbs.Length; i++) thumbs[i] = new Texture2D(2, 2);
        Set(levels, "levelThumbnails", thumbs);
    }

    // An object of that name in the scene which, clicked, sends the message to the script.
    static void Wire(Component script, string objectName, string message)
    {
        GameObject go = new GameObject(objectName);
        go.AddComponent(typeof(GUITexture));
        SceneButton button = (SceneButton)go.AddComponent(typeof(SceneButton));
        button.target = script;
        button.message = message;
    }

    // The script's unset public fields, as its scene sets them: art as blank placeholders, objects and
    // components as objects of the field's name, styles as plain styles.
    static void FillFields(Component script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            object value = f.GetValue(script);
            if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null) continue;
            Type t = f.FieldType;
            if (t == typeof(GameObject)) value = new GameObject(f.Name);
            else if (typeof(Component).IsAssignableFrom(t)) value = new GameObject(f.Name).AddComponent(t);
            else if (t == typeof(Material)) value = new Material(Shader.Find(f.Name));
            else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) value = Resources.Load(f.Name, t);
            else if (t == typeof(GUIStyle)) value = new GUIStyle();
            else continue;
            f.SetValue(script, value);
        }
    }

    static void Set(Component target, string field, object value)
    {
        target.GetType().GetField(field).SetValue(target, value);
    }

    // ---- the levels the menus load (the start's hook for a level load) ----

    static void Level(string level)
    {
        switch (s_Game + " " + level)
        {
            case "MenuScript 1": PuzzleLevel1(); break;
            case "MenuScript 0": Program.ScriptScene("MenuScript"); break;
            case "GameController game": BlockGame(); break;
            case "GameController win": case "GameController lose": BlockGameEnd(level); break;
            case "StartupGUIJs Arena_01": Arena(); break;
            case "MenuGui 1": ShooterLevel(); break;
            case "MenuGui 0": Program.ScriptScene("MenuGui"); break;
            case "MENU_interaction_startgame _chooselevel": Program.ScriptScene("MENU_interaction_chooselevel"); break;
            case "MENU_interaction_startgame _highscore": Program.ScriptScene("MENU_interaction_highscore"); break;
        }
    }

    // An object of that name with the components; under the parent, when given.
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // An inactive object (a template, or one whose fields are set before it wakes).
    public static GameObject Held(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // The physics puzzle's level 1: the player's figure, the box to hit five times and the two fields to stand on,
    // each opening a door.
    static void PuzzleLevel1()
    {
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Make("PSHEMprefab 2", null, typeof(Rigidbody), typeof(SphereCollider));
        GameObject box = Held("BoxActivation1", null, typeof(BoxCollider), typeof(AudioSource), typeof(BoxActivated));
        Component hits = box.GetComponent(typeof(BoxActivated));
        FillFields(hits);
        foreach (string tex in new[] { "Tex", "Tex1", "Tex2", "Tex3", "Tex4", "Tex5" })
        {
            Transform t = (Transform)hits.GetType().GetField(tex).GetValue(hits);
            t.parent = box.transform;
            t.gameObject.AddComponent(typeof(MeshRenderer));
        }
        box.SetActive(true);
        foreach (string field in new[] { "FieldActivation1A", "FieldActivation1B" })
        {
            GameObject go = Make(field, null, typeof(MeshRenderer), typeof(AudioSource));
            ((BoxCollider)go.AddComponent(typeof(BoxCollider))).isTrigger = true;
            FillFields(go.AddComponent(typeof(FieldActivated)));
        }
        GameObject level = Held("Level1", null, typeof(Level1));
        FillFields(level.GetComponent(typeof(Level1)));
        foreach (string door in new[] { "DoorPrefab1", "DoorPrefab2" })
            ((GameObject)typeof(Level1).GetField(door).GetValue(level.GetComponent(typeof(Level1)))).AddComponent(typeof(MeshRenderer));
        level.SetActive(true);
    }

    // The block game's board: the timer with its text, four yellow and three green blocks in a row across the middle,
    // to be sorted to their sides; the camera (the menu's, kept with the controller on it) looks down on it and drags a
    // block the mouse presses (DragRigidbody).
    static void BlockGame()
    {
        GameObject view = Camera.main.gameObject;
        if (!view.GetComponent(typeof(DragRigidbody))) view.AddComponent(typeof(DragRigidbody));
        view.transform.position = new Vector3(0, 20, 0);
        view.transform.rotation = Quaternion.Euler(90, 0, 0);
        GameObject board = Held("Timer", null, typeof(Timer));
        Component timer = board.GetComponent(typeof(Timer));
        FillFields(timer);
        float x = -4.5f;
        foreach (FieldInfo f in typeof(Timer).GetFields())
            if (f.FieldType == typeof(Transform))
            {
                GameObject block = ((Transform)f.GetValue(timer)).gameObject;
                block.transform.position = new Vector3(x, 0, 0);
                x += 1.5f;
                block.AddComponent(typeof(BoxCollider));
                block.AddComponent(typeof(Rigidbody));
                block.AddComponent(typeof(MeshRenderer));
            }
        board.SetActive(true);
    }

    // The block game's end scenes: the outcome and the menu's buttons.
    static void BlockGameEnd(string outcome)
    {
        ((GUIText)Make(outcome, null, typeof(GUIText)).GetComponent(typeof(GUIText))).text = outcome;
        foreach (string action in new[] { "LoadEasy", "LoadNormal", "QuitGame" })
        {
            GameObject go = new GameObject(action);
            ((GUIText)go.AddComponent(typeof(GUIText))).text = action;
            Set(go.AddComponent(Engine.FindType("Button")), "action", action);
        }
    }

    // The race menu's scene besides the menu: its game type (practice) and the start level's own objects
    // (NetworkManager, SoundManager, SimpleChat), kept across levels.
    static void RaceMenu(GameObject camera, StartupGUIJs menu)
    {
        menu.selectedGameType = StartupGUIJs.GameType.Practice;
        Make("NetworkManager", null, typeof(NetworkManager));
        GameObject sound = Held("SoundManager", null, typeof(SoundManager));
        SoundManager sm = sound.GetComponent<SoundManager>();
        sm.lobbyLoop = Make("Lobby", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sm.lobbyLoopWhilePlaying = Make("LobbyPlaying", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sm.userLoggedIn = Make("In", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sm.userLoggedOut = Make("Out", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sm.audioSources = new AudioSource[0];
        sound.SetActive(true);
        GameObject chat = Held("SimpleChat", null, typeof(SimpleChat));
        chat.GetComponent<SimpleChat>().mainConfiguration = camera.transform;
        chat.SetActive(true);
    }

    // Arena_01 as its scene holds it for the race scripts: the level with its cameras and spawn points, team and
    // cycle templates (under an inactive parent, so Instantiate clones them).
    public static LevelStatus Arena()
    {
        GameObject templates = Held("Templates", null);
        GameObject wall = Make("Wall", templates.transform, typeof(Renderer), typeof(BoxCollider), typeof(WallTimer));
        GameObject joint = Make("WallJoint", templates.transform, typeof(Renderer), typeof(BoxCollider), typeof(WallTimer));
        ((BoxCollider)wall.GetComponent(typeof(BoxCollider))).isTrigger = true;
        ((BoxCollider)joint.GetComponent(typeof(BoxCollider))).isTrigger = true;
        GameObject cycle = Make("Cycle", templates.transform, typeof(AudioSource), typeof(MoveCycleDigitally), typeof(CycleAI), typeof(CycleCollisions));
        // The cycle's collider is its nose, ahead of the wall it draws up to its reference point: it meets the walls
        // it rides into (CycleCollisions).
        CharacterController nose = (CharacterController)cycle.AddComponent(typeof(CharacterController));
        nose.center = new Vector3(0f, 0f, 1.5f);
        nose.radius = 0.25f;
        GameObject reference = Make("Reference", cycle.transform, typeof(AudioSource));
        reference.transform.localPosition = new Vector3(0f, 0f, 1f);
        GameObject cameraReference = Make("CameraReference", cycle.transform);
        MoveCycleDigitally move = cycle.GetComponent<MoveCycleDigitally>();
        move.referenceObject = reference.transform;
        move.wallObject = wall.transform;
        move.wallJointObject = joint.transform;
        move.enabled = false;
        cycle.GetComponent<CycleParameters>().cameraReference = cameraReference.transform;
        CycleAI ai = cycle.GetComponent<CycleAI>();
        foreach (FieldInfo f in typeof(CycleAI).GetFields())
            if (f.FieldType == typeof(Transform)) f.SetValue(ai, reference.transform);
        cycle.GetComponent<CycleCollisions>().explosion = Make("Explosion", templates.transform, typeof(AudioSource), typeof(TimedDelete)).transform;
        Func<string, int, Transform> team = (name, cycles) =>
        {
            GameObject t = Held(name, templates.transform, typeof(TRaceONTeam));
            TRaceONTeam tr = t.GetComponent<TRaceONTeam>();
            tr.cyclePrefab = cycle.transform;
            tr.teamSpawnCameras = new[] { Make("SpawnCamera", t.transform, typeof(Camera), typeof(AudioListener), typeof(ExplosionCamera)).GetComponent<Camera>() };
            tr.teamSpawnPoints = new Transform[cycles];
            for (int i = 0; i < cycles; i++)
            {
                tr.teamSpawnPoints[i] = Make("Spawn" + i, t.transform).transform;
                tr.teamSpawnPoints[i].localPosition = new Vector3(4f * i, 0f, 0f);
            }
            t.SetActive(true);
            return t.transform;
        };

        GameObject arena = Held("Arena", null);
        GameObject level = Make("Level", arena.transform, typeof(AudioSource), typeof(LevelStatus));
        LevelStatus ls = level.GetComponent<LevelStatus>();
        ls.cameraMain = Make("MainCamera", arena.transform, typeof(Camera), typeof(AudioListener), typeof(SmoothFollowSide), typeof(ExplosionCamera)).GetComponent<Camera>();
        ls.cameraMap = Make("MapCamera", arena.transform, typeof(Camera), typeof(SmoothFollowMap)).GetComponent<Camera>();
        ls.cameraOverview = Make("OverviewCamera", arena.transform, typeof(Camera)).GetComponent<Camera>();
        ls.cameraBlack = Make("BlackCamera", arena.transform, typeof(Camera)).GetComponent<Camera>();
        ls.spawnBackgroundSound = Make("SpawnSound", arena.transform, typeof(AudioSource)).transform;
        ls.teamSpawnPoints = new[] { Make("TeamSpawn0", arena.transform).transform, Make("TeamSpawn1", arena.transform).transform };
        ls.teamSpawnPoints[0].position = new Vector3(0f, 0f, -50f);
        ls.teamSpawnPoints[1].position = new Vector3(0f, 0f, 50f);
        ls.teamSpawnPoints[1].rotation = Quaternion.Euler(0f, 180f, 0f);
        ls.teamPrefab = team("Team", 3);
        ls.teamSinglePrefab = team("SingleTeam", 1);
        ls.wallColors = new[] { Color.cyan, Color.yellow, Color.magenta, Color.green };
        ls.mySkin = new GUISkin();
        ls.mySkin.customStyles = new[] { new GUIStyle { name = "alive" }, new GUIStyle { name = "dead" }, new GUIStyle { name = "systemmessagefont" } };
        foreach (MotionBlur blur in UnityEngine.Object.FindObjectsOfTypeAll(typeof(MotionBlur))) blur.shader = Shader.Find("Hidden/MotionBlur");
        arena.SetActive(true);
        return ls;
    }

    // The shooter's level: ground, the player with its guns (three fire modes of its own gun, three of the
    // enemies' gun it picks up, a grenade), the checkpoint cleaner and the spawners its respawn resets, and enemies
    // on a patrol of two waypoints.
    static void ShooterLevel()
    {
        GameObject ground = Make("Ground", null);
        TerrainData data = new TerrainData { size = new Vector3(200f, 1f, 200f) };
        ground.transform.position = new Vector3(-100f, 0f, -100f);
        ((Terrain)ground.AddComponent(typeof(Terrain))).terrainData = data;
        ((TerrainCollider)ground.AddComponent(typeof(TerrainCollider))).terrainData = data;
        GameObject templates = Held("Templates", null);
        GameObject projectile = Make("Bullet", templates.transform, typeof(Projectile));
        Projectile shot = (Projectile)projectile.GetComponent(typeof(Projectile));
        shot.speed = 100f;
        shot.damage = 10f;
        shot.lifeTime = 2f;

        GameObject player = Held("Player", null, typeof(CharacterController), typeof(FPSWalker), typeof(MouseLook), typeof(AudioSource), typeof(Destroyable), typeof(Player), typeof(DamageCollider), typeof(Rigidbody));
        player.tag = "Player";
        player.transform.position = new Vector3(0f, 1f, 0f);
        Player p = (Player)player.GetComponent(typeof(Player));
        ((MouseLook)player.GetComponent(typeof(MouseLook))).axes = MouseLook.RotationAxes.MouseX;
        Destroyable body = (Destroyable)player.GetComponent(typeof(Destroyable));
        body.player = p;
        body.maxHealth = 100f;
        GameObject look = Make("Look", player.transform, typeof(Camera), typeof(MouseLook), typeof(SniperScope));
        look.tag = "MainCamera";
        look.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        ((MouseLook)look.GetComponent(typeof(MouseLook))).axes = MouseLook.RotationAxes.MouseY;
        GameObject guns = Make("Guns", look.transform, typeof(Animation), typeof(GunAnimation));
        Func<string, Gun> gun = path =>
        {
            Transform at = Child(guns.transform, path, typeof(MeshRenderer));
            Gun g = MakeGun(at, p, look.transform, projectile, Make("HeatPort", at, typeof(MeshRenderer)), 5f);
            g.fromPlayer = true;
            g.heat = 0.1f;
            g.cool = 1f;
            return g;
        };
        for (int i = 0; i < 3; i++)
        {
            p.playerFireModePaths[i] = "Look/Guns/Gun0/Mode" + i;
            p.enemyFireModePaths[i] = "Look/Guns/Gun1/Mode" + i;
            gun("Gun0/Mode" + i);
            gun("Gun1/Mode" + i);
        }
        p.grenadePath = "Look/Guns/Grenade";
        gun("Grenade").grenade = true;
        p.playerGunGraphicPath = "Look/Guns/Gun0";
        p.enemyGunGraphicPath = "Look/Guns/Gun1";
        p.fpsWalker = (FPSWalker)player.GetComponent(typeof(FPSWalker));
        p.sniperScope = (SniperScope)look.GetComponent(typeof(SniperScope));
        p.shieldPrefab = Make("Shield", templates.transform);
        p.painLittle = p.painBig = p.die = p.splash = new AudioClip();
        Make("Cross", look.transform, typeof(GUITexture));
        Make("Options", player.transform, typeof(GUITexture));
        Make("Laser", player.transform, typeof(MeshRenderer));

        RespawnLevelCleaner cleaner = (RespawnLevelCleaner)Make("RespawnLevelCleaner", null, typeof(RespawnLevelCleaner)).GetComponent(typeof(RespawnLevelCleaner));
        cleaner.noPillarsPrefab = Make("NoPillars", templates.transform);
        cleaner.withPillarsPrefab = Make("WithPillars", templates.transform);
        foreach (string spawner in new[] { "Spawn1", "Spawn2", "Spawn3", "Spawn4", "Spawn5", "Spawn6", "SpawnBoss" })
            ((SpawnEnemies)Make(spawner, null, typeof(SpawnEnemies)).GetComponent(typeof(SpawnEnemies))).spawnPoints = new Transform[0];
        player.SetActive(true);

        foreach (Vector3 at in new[] { new Vector3(0f, 0f, 30f), new Vector3(0f, 0f, 45f) })
            Make("Waypoint", null, typeof(Waypoint)).transform.position = at;
        for (int i = 0; i < 2; i++) Enemy(new Vector3(4f * i, 1f, 30f), p, projectile);
    }

    // The object at the path under the root, made (with the components) where missing.
    static Transform Child(Transform root, string path, params Type[] components)
    {
        foreach (string part in path.Split('/')) root = root.Find(part) ?? Make(part, root, components).transform;
        return root;
    }

    // A gun with its clip of ten shots and fifty more, firing the projectile from the heat port.
    static Gun MakeGun(Transform at, Player player, Transform aimBy, GameObject projectile, GameObject heatPort, float refireRate)
    {
        Gun gun = (Gun)at.gameObject.AddComponent(typeof(Gun));
        gun.clip = (Clip)at.gameObject.AddComponent(typeof(Clip));
        gun.clip.clipSize = 10;
        gun.clip.ammo = 50;
        gun.player = player;
        gun.transformToAimBy = aimBy;
        gun.projectile = projectile;
        gun.heatPort = heatPort;
        gun.refireRate = refireRate;
        gun.unityMadeReloads = new Animation[0];
        return gun;
    }

    // An enemy soldier: walker, health, AI with its gun and the bones its animation aims the gun with.
    static void Enemy(Vector3 at, Player target, GameObject projectile)
    {
        GameObject enemy = Held("Enemy", null, typeof(CharacterController), typeof(FPSWalker), typeof(Animation), typeof(AudioSource), typeof(Destroyable), typeof(EnemyAI), typeof(EnemyAnimation), typeof(DamageCollider));
        enemy.transform.position = at;
        enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        ((Destroyable)enemy.GetComponent(typeof(Destroyable))).maxHealth = 100f;
        foreach (string bone in new[] { "mover/roothandle/spine1/spine2/spine3/shoulder_L/uparm_L/elbow_L/lowarm_L/hand_L",
            "mover/roothandle/spine1/spine2/spine3/shoulder_R/uparm_R/elbow_R/lowarm_R/hand_R", "mover/gun/aim1/aim2", "mover/gun/hand_L constraint",
            "mover/gun/lowarm_L constraint", "mover/gun/elbow_L constraint", "mover/gun/hand_R constraint", "mover/gun/lowarm_R constraint",
            "mover/gun/elbow_R constraint", "head", "hand" })
            Child(enemy.transform, bone);
        Transform gunEnd = enemy.transform.Find("mover/gun");
        Gun gun = MakeGun(gunEnd, target, enemy.transform.Find("head"), projectile, gunEnd.Find("aim1").gameObject, 2f);
        EnemyAI ai = (EnemyAI)enemy.GetComponent(typeof(EnemyAI));
        ai.guns = new[] { gun };
        ai.clip = gun.clip;
        ai.headTransform = enemy.transform.Find("head");
        ai.grenadeHand = enemy.transform.Find("hand");
        ai.grenadeProjectile = projectile;
        ai.accuracy = 1f;
        ai.sightAngle = 60f;
        ai.sightRange = 50f;
        ai.hearDistance = 30f;
        ai.maxHearDistance = 60f;
        ai.sightQuality = 0.25f;
        ai.attackProbability = 1f;
        ai.maxAttackRange = 20f;
        ai.turningSpeed = 1f;
        EnemyAnimation anim = (EnemyAnimation)enemy.GetComponent(typeof(EnemyAnimation));
        anim.characterController = (CharacterController)enemy.GetComponent(typeof(CharacterController));
        anim.enemyAI = ai;
        anim.mover = enemy.transform.Find("mover");
        anim.rootHandle = enemy.transform.Find("mover/roothandle");
        anim.upperBody = enemy.transform.Find("mover/roothandle/spine1");
        anim.lookTransform = ai.headTransform;
        anim.gun = gunEnd;
        anim.moveSharpness = anim.aimSharpness = 5f;
        anim.aimWieght = 1f;
        anim.walkSpeed = 2f;
        anim.runSpeed = 6f;
        enemy.SetActive(true);
    }
}
