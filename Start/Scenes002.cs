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

    public static void Prepare(GameObject camera, Component script)
    {
        string name = script.GetType().Name;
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
}
