// The start: does the first scene's part and the player's, then runs the engine stand-in's frame loop.
// `Start` builds the client's scene; `Start SCRIPT` builds a one-script scene (a main camera with that script);
// `Start -launchType N` the client's scene as a launcher of type N starts it; `Start Wizard [FOLDER]` the patch wizard's, in FOLDER or else a new folder with the old version installed.
// Input lines from standard input: type TEXT, click LABEL, rclick LABEL, key NAME (key A + B: together), hold NAME N, mouse X Y [N], frames N, show,
// drag FROM -> TO (the mouse's button 0 down on one label, moved to another and released there; else a scene
// object's name, at its screen point, or a screen point "X Y") and
// modclick MOD LABEL (a click with shift, ctrl, alt or cmd held) and press LABEL (a click, a label inside a longer
// text on its first letter) and clickat PLACE (a click on the control drawn there: a label's place, as drag's FROM, or
// a screen point "X Y"), each pressed once its labels have come to rest.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    // Frames run at the start and after each input line.
    public const int FramesPerCommand = 5;

    public static int Main(string[] args)
    {
        // A launcher starts the client with its type (`-launchType N`).
        if (args.Length == 2 && args[0] == "-launchType") { ClientScene.LaunchType = int.Parse(args[1]); args = new string[0]; }
        if (args.Length > 0)
        {
            GameObject camera = ScriptScene(args[0]);
            if (camera == null) return 1;
            if (args[0] == "Wizard") WizardScene.Build(camera, args.Length > 1 ? args[1] : null);
        }
        else
        {
            ClientScene.Build();
            // The client talks to a server on this machine: its frames take real time, as the game's do.
            Engine.RealFrameTime = 0.001f;
        }
        Run(Console.In, Console.Out);
        return 0;
    }

    // A GameObject named Main Camera, tagged MainCamera, with a Camera and the named script.
    public static GameObject ScriptScene(string script)
    {
        Type type = Engine.FindType(script);
        if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
        {
            Console.WriteLine("No script named " + script + " in the build.");
            return null;
        }
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent(typeof(Camera));
        Scenes002.Prepare(camera, camera.AddComponent(type));
        return camera;
    }

    // Runs frames, feeding the user's input lines to the host; ends at the end of input or when the game quits.
    public static void Run(TextReader input, TextWriter output)
    {
        Engine.RunFrames(FramesPerCommand);
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.TrimStart();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1);
            switch (command)
            {
                case "type": Host.Type(argument); break;
                case "click": Host.Click(argument); break;
                case "rclick": Host.RightClick(argument); break;
                // Keys pressed together: `key left ctrl + z`.
                case "key": foreach (string k in argument.Split(" + ")) Host.Key(k); break;
                case "hold":
                    // The key (or keys together: `hold up + space 30`) is held down for N frames, as a player holds a key or button.
                    int held, at = argument.LastIndexOf(' ');
                    if (at > 0 && int.TryParse(argument.Substring(at + 1), out held))
                        for (int i = 0; i < held && !Engine.QuitRequested; i++) { foreach (string k in argument.Substring(0, at).Split(" + ")) Host.Key(k); Engine.Frame(); }
                    else { output.WriteLine("hold takes a key and a number: " + line); continue; }
                    break;
                case "drag":
                case "modclick":
                case "press":
                case "clickat":
                    // Frames run until the labels have come to rest and the press is done.
                    int arrow = argument.IndexOf(" -> "), mod = argument.IndexOf(' ');
                    if (command == "drag" && arrow > 0) Host.Drag(argument.Substring(0, arrow), argument.Substring(arrow + 4));
                    else if (command == "modclick" && mod > 0) Host.ModifierClick(argument.Substring(0, mod), argument.Substring(mod + 1));
                    else if (command == "press" && argument.Length > 0) Host.ModifierClick(null, argument);
                    else if (command == "clickat" && argument.Length > 0) Host.ClickAt(argument);
                    else { output.WriteLine("drag takes FROM -> TO, modclick a modifier and a label, press a label, clickat a place: " + line); continue; }
                    for (int i = 0; i < 600 && Host.Pointing && !Engine.QuitRequested; i++) Engine.Frame();
                    if (Host.Pointing) { output.WriteLine("Not drawn at rest: " + line); Host.PointerFrom = null; }
                    break;
                case "mouse":
                    // The mouse moves by X, Y (the "Mouse X"/"Mouse Y" axes) in each of N frames (one by default).
                    string[] m = argument.Split(' ');
                    float mx, my; int moves = 1;
                    if (m.Length < 2 || !float.TryParse(m[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out mx) || !float.TryParse(m[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out my) || (m.Length > 2 && !int.TryParse(m[2], out moves)))
                    { output.WriteLine("mouse takes X Y and a number of frames: " + line); continue; }
                    for (int i = 0; i < moves && !Engine.QuitRequested; i++) { Host.MoveMouse(mx, my); Engine.Frame(); }
                    break;
                case "frames":
                    int count;
                    if (int.TryParse(argument, out count)) Engine.RunFrames(count);
                    else output.WriteLine("frames takes a number: " + line);
                    continue;
                case "show":
                    foreach (string text in Host.LastFrameTexts) output.WriteLine(text);
                    continue;
                default:
                    output.WriteLine("Unknown command: " + line + " (type TEXT, click LABEL, rclick LABEL, key NAME, hold NAME N, mouse X Y [N], frames N, show, drag FROM -> TO, modclick MOD LABEL, press LABEL, clickat PLACE)");
                    continue;
            }
            Engine.RunFrames(FramesPerCommand);
        }
        if (!Engine.QuitRequested) Engine.Quit();
    }
}
