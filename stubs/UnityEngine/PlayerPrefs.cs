// Stand-in for the Unity engine (the host): PlayerPrefs, kept between runs in a file of the player's data folder
// (Application.persistentDataPath's PlayerPrefs.txt), read at their first use in a run and written by Save and when
// the player quits (Engine.Quit), as the engine keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        private static Dictionary<string, object> s_Loaded;
        private static Dictionary<string, object> s_Values { get { return s_Loaded ?? (s_Loaded = Load()); } }
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetFloat(string key, float value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_Values.Remove(key); }
        public static void DeleteAll() { s_Values.Clear(); }

        // One line a key: its type (i, f or s), the key and the value, tab-separated and escaped as URI data.
        public static void Save()
        {
            if (s_Loaded == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in s_Loaded)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
                lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(value));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }

        private static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return values;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] f = line.Split('\t');
                if (f.Length != 3) continue;
                string value = Uri.UnescapeDataString(f[2]);
                values[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? int.Parse(value) : f[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
            return values;
        }

        // A new run reads them from the file again (Engine.Reset).
        internal static void Forget() { s_Loaded = null; }
    }
}
