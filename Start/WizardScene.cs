// The patch wizard's scene, as its scene file would have held it: the main camera with Wizard, whose background
// style has the size of the wizard's art, and a GameObject named Patcher with Patcher and FolderDetect. And the
// player's side: the wizard knows Mac and Windows players only, and this host's file system is a Unix one, so it
// plays a Mac's; the working folder is the player's, by default a new one made for the run with the old version
// (shipped in the data folder's "Old Version") installed as the program's bundle.
using System;
using System.IO;
using UnityEngine;

public static class WizardScene
{
    public const float Width = 512f, Height = 384f;

    public static void Build(GameObject camera, string folder)
    {
        string data = Application.dataPath; // found before the working folder moves
        Application.platform = RuntimePlatform.OSXPlayer;
        Type wizard = Engine.FindType("Wizard");
        wizard.GetField("background").SetValue(camera.GetComponent(wizard), new GUIStyle { fixedWidth = Width, fixedHeight = Height });
        GameObject patcher = new GameObject("Patcher");
        patcher.AddComponent(Engine.FindType("Patcher"));
        patcher.AddComponent(Engine.FindType("FolderDetect"));
        if (folder == null)
        {
            folder = Path.Combine(Path.GetTempPath(), "wizard-run-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Console.WriteLine("Old version installed in " + InstallOldVersion(folder, data));
        }
        Directory.SetCurrentDirectory(folder);
    }

    // Copies the old version into FOLDER/<program>.app, with the program's file in Contents/MacOS; returns the bundle.
    public static string InstallOldVersion(string folder, string data)
    {
        string app = (string)Engine.FindType("Patcher").GetField("appName").GetValue(null);
        string bundle = Path.Combine(folder, app + ".app");
        Copy(Path.Combine(data, "Old Version"), bundle);
        string program = Path.Combine(bundle, "Contents", "MacOS", app);
        Directory.CreateDirectory(Path.GetDirectoryName(program));
        File.WriteAllText(program, "old version\n");
        return bundle;
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
        foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }
}
