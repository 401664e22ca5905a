// Stand-in for the Unity engine (the host): Application, the player's data folder, levels and quitting.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Application
    {
        private static string s_DataPath;
        private static string s_PersistentDataPath;

        // The data folder: Start/Data beside the start, found from the working folder or the program's folder,
        // unless the start sets it.
        public static string dataPath
        {
            get { return s_DataPath ?? (s_DataPath = FindDataPath()); }
            set { s_DataPath = value; }
        }
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? Path.GetFullPath(Path.Combine(dataPath, "..", "Persistent")).Replace('\\', '/'); }
            set { s_PersistentDataPath = value; }
        }
        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "Cache").Replace('\\', '/'); } }

        private static string FindDataPath()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (d.Name == "Start" && Directory.Exists(Path.Combine(d.FullName, "Data"))) return Path.Combine(d.FullName, "Data").Replace('\\', '/');
                    if (Directory.Exists(Path.Combine(d.FullName, "Start", "Data"))) return Path.Combine(d.FullName, "Start", "Data").Replace('\\', '/');
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "Data").Replace('\\', '/');
        }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        // The player's platform; a start whose scene was made for another platform's player sets it.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string srcValue { get { return ""; } }
        public static string absoluteURL { get { return "file://" + dataPath + "/"; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }

        // ---- levels: recorded, the scene's objects that are not kept are destroyed at the end of the frame ----

        // The build's level names, by index (the start may set them).
        public static readonly List<string> LevelNames = new List<string>();
        // Levels loaded additively, in order.
        public static readonly List<string> AdditiveLevels = new List<string>();
        private static int s_LoadedLevel;
        private static string s_LoadedLevelName = "";

        public static int loadedLevel { get { return s_LoadedLevel; } }
        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        public static int levelCount { get { return Math.Max(1, LevelNames.Count); } }
        public static bool isLoadingLevel { get { return false; } }

        public static void LoadLevel(int index) { Engine.LoadLevel(index, false); }
        public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
        public static void LoadLevelAdditive(int index) { Engine.LoadLevel(index, true); }
        public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }
        public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAsync(string levelName) { LoadLevel(levelName); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { LoadLevelAdditive(index); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { LoadLevelAdditive(levelName); return new AsyncOperation(); }
        public static AsynchronousOperation LoadLevelAdditiveAsynchronous(string levelName, int priority, int lateAwakeFrames) { LoadLevelAdditive(levelName); return new AsynchronousOperation(); }
        public static void PreloadAndGarbageCollect() { }

        public static float GetStreamProgressForLevel(int levelIndex) { return 1f; }
        public static float GetStreamProgressForLevel(string levelName) { return 1f; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }

        // Called by the frame loop when a level has been loaded: the level's index.
        internal static int Loaded(object level, bool additive)
        {
            int index;
            string name;
            if (level is int)
            {
                index = (int)level;
                name = index >= 0 && index < LevelNames.Count ? LevelNames[index] : "";
            }
            else
            {
                name = (string)level;
                index = LevelNames.IndexOf(name);
                if (index < 0) { LevelNames.Add(name); index = LevelNames.Count - 1; }
            }
            if (additive) AdditiveLevels.Add(name);
            else { s_LoadedLevel = index; s_LoadedLevelName = name; }
            return index;
        }
        internal static void ResetLevel() { s_LoadedLevel = 0; s_LoadedLevelName = ""; AdditiveLevels.Clear(); }

        // ---- the player's host ----

        public static void Quit() { Engine.Quit(); }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        // The page the player runs in (the start's part): it gets each ExternalCall.
        public static Action<string, object[]> Page;
        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("ExternalCall: " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => "" + a)) + ")");
            if (Page != null) Page(functionName, args);
        }
        public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }

        // Writes a blank PNG of the screen's size.
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 0); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int k = Math.Max(1, superSize);
            File.WriteAllBytes(filename, new Texture2D(Screen.width * k, Screen.height * k, TextureFormat.RGB24, false).EncodeToPNG());
        }
    }
}
