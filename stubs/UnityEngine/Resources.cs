// Stand-in for the Unity engine (the host): Resources, reading real files from <dataPath>/Resources; missing art is
// a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = AssetFiles.FindFile(Folder, path);
            Object asset = file != null ? LoadFile(file, systemTypeInstance) : null;
            if (asset != null) return asset;
            string key = systemTypeInstance.FullName + "|missing|" + path;
            if (!s_Loaded.TryGetValue(key, out asset) || asset == null)
                s_Loaded[key] = asset = AssetFiles.Placeholder(path, systemTypeInstance);
            return asset;
        }

        // The same file asked as the same type gives the same asset.
        private static Object LoadFile(string file, Type type)
        {
            string key = type.FullName + "|" + Path.GetFullPath(file);
            Object asset;
            if (!s_Loaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = AssetFiles.FromBytes(file, File.ReadAllBytes(file), type);
                if (asset != null) s_Loaded[key] = asset;
            }
            return asset;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(Folder, path);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    Object o = LoadFile(f, systemTypeInstance);
                    if (o != null) list.Add(o);
                }
            return Engine.Typed<Object>(systemTypeInstance, list);
        }

        // Editor only: the player answers null.
        public static Object LoadAssetAtPath(string assetPath, Type type) { return null; }

        /// <summary>
        /// Nothing is freed here; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Returns a new operation and unloads nothing; Unity unloads assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static AsynchronousOperation GarbageCollectAssets(int priority) { return new AsynchronousOperation(); }
    }
}
