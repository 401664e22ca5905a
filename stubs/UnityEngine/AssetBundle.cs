// Stand-in for the Unity engine (the host): AssetBundle, a folder of asset files or a bundle file (a zip archive of
// them); an asset is asked by its file name with or without extension, or its path. Missing art is a placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Func<byte[]>> m_Files = new Dictionary<string, Func<byte[]>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        private AssetBundle() { }

        internal static AssetBundle FromFolder(string folder)
        {
            AssetBundle b = new AssetBundle();
            b.name = Path.GetFileName(folder.TrimEnd('/', '\\'));
            foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string file = f;
                b.m_Files[Path.GetRelativePath(folder, f).Replace('\\', '/')] = () => File.ReadAllBytes(file);
            }
            return b;
        }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            if (binary == null || binary.Length < 4 || binary[0] != 'P' || binary[1] != 'K') return null;
            AssetBundle b = new AssetBundle();
            using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    MemoryStream m = new MemoryStream();
                    using (Stream s = e.Open()) s.CopyTo(m);
                    byte[] content = m.ToArray();
                    b.m_Files[e.FullName] = () => content;
                }
            return b;
        }

        public static AssetBundle CreateFromFile(string path)
        {
            if (Directory.Exists(path)) return FromFolder(path);
            if (!File.Exists(path)) return null;
            AssetBundle b = CreateFromMemoryImmediate(File.ReadAllBytes(path));
            if (b != null) b.name = Path.GetFileNameWithoutExtension(path);
            return b;
        }
        public static AssetBundle LoadFromFile(string path) { return CreateFromFile(path); }

        private string Entry(string name)
        {
            if (name == null) return null;
            if (m_Files.ContainsKey(name)) return name;
            foreach (string k in m_Files.Keys)
                if (string.Equals(Path.GetFileName(k), name, StringComparison.OrdinalIgnoreCase)) return k;
            foreach (string k in m_Files.Keys)
                if (string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase)) return k;
            return null;
        }

        public bool Contains(string name) { return Entry(name) != null; }

        public Object Load(string name) { return Load(name, typeof(Object)); }
        public Object Load(string name, Type type)
        {
            // A prefab asked for by a component type gives that component of it, as the engine's.
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Load(name, typeof(GameObject)) as GameObject;
                return prefab == null ? null : prefab.GetComponent(type);
            }
            string entry = Entry(name);
            // A name the bundle lacks gives a placeholder here, unlike Unity, which returns null.
            if (entry == null) return AssetFiles.Placeholder(name, type);
            string key = type.FullName + "|" + entry;
            Object asset;
            if (!m_Loaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = AssetFiles.FromBytes(entry, m_Files[entry](), type) ?? AssetFiles.Placeholder(name, type);
                if (asset != null) m_Loaded[key] = asset;
            }
            return asset;
        }
        public Object LoadAsset(string name) { return Load(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type) { return Load(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
        /// <summary>
        /// The asset is loaded at once, before the request exists, whereas Unity loads in the
        /// background and completes the request later.
        /// </summary>
        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }
        public AssetBundleRequest LoadAsynchronous(string name, Type type, int priority) { return LoadAsync(name, type); }

        public Object[] LoadAll() { return LoadAll(typeof(Object)); }
        public Object[] LoadAll(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (string k in m_Files.Keys)
            {
                Object o = AssetFiles.FromBytes(k, m_Files[k](), type);
                if (o != null) list.Add(o);
            }
            return Engine.Typed<Object>(type, list);
        }

        /// <summary>
        /// Always null here, whereas Unity gives the bundle's main asset.
        /// </summary>
        public Object mainAsset { get { return null; } }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) o.m_Destroyed = true;
            m_Loaded.Clear();
            m_Files.Clear();
        }
    }
}
