// Stand-in for the Unity engine (the host): how Resources and AssetBundle turn real files into assets, and the
// blank placeholders that stand for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        private static readonly string[] s_Images = { ".png", ".jpg", ".jpeg", ".tga", ".dds", ".bmp", ".tif", ".psd" };
        private static readonly string[] s_ArtNames = { "Material", "AudioClip", "Mesh", "Font", "Shader", "AnimationClip", "Sprite", "Cubemap", "MovieTexture", "PhysicMaterial", "GUISkin" };
        private static readonly string[] s_Models = { ".fbx", ".kfm", ".nif", ".obj", ".dae", ".blend", ".max", ".3ds" };
        private static GameObject s_PrefabHolder;

        internal static bool IsImage(string name) { return Array.IndexOf(s_Images, Path.GetExtension(name).ToLowerInvariant()) >= 0; }

        // Art: what a scene draws or plays, as opposed to data.
        internal static bool IsArt(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t == typeof(Texture) || t == typeof(GameObject) || Array.IndexOf(s_ArtNames, t.Name) >= 0) return true;
            return false;
        }

        // An asset of the asked type from a file's bytes, or null when the file can't be one.
        internal static Object FromBytes(string name, byte[] bytes, Type type)
        {
            string bare = Path.GetFileNameWithoutExtension(name);
            Object asset = null;
            if (typeof(Texture).IsAssignableFrom(type) || (type == typeof(Object) && IsImage(name)))
            {
                if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                asset = tex;
            }
            else if (name.EndsWith(".asset", StringComparison.OrdinalIgnoreCase))
                asset = ScriptableAsset(bytes, type) ?? (type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(bytes) : null);
            else if (type == typeof(GameObject) && Array.IndexOf(s_Models, Path.GetExtension(name).ToLowerInvariant()) >= 0)
            {
                // A model: the lines of its file name the scripts that the project's import step puts on its prefab, the
                // bones of its skeleton (a path of names, "Bip01/Bip01 Pelvis"), and the animation clips it holds (a line
                // that names no script).
                GameObject model = (GameObject)Placeholder(name, type);
                // A mesh filter holds the model's mesh (a blank one), as the importer gives it.
                foreach (string line in System.Text.Encoding.UTF8.GetString(bytes).Split('\n'))
                    if (Engine.FindType(line.Trim()) == typeof(MeshFilter)) ((MeshFilter)model.AddComponent(typeof(MeshFilter))).sharedMesh = new Mesh { name = bare };
                    else if (Engine.FindType(line.Trim()) != null) model.AddComponent(Engine.FindType(line.Trim()));
                    else if (line.Contains("/")) Bone(model.transform, line.Trim().Split('/'));
                    else if (line.Trim().Length > 0) model.animation[line.Trim()].clip.name = line.Trim();
                asset = model;
            }
            else if (type == typeof(GameObject) && name.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
            {
                // A prefab: the lines of its file name the scripts on it, their serialized fields in place.
                GameObject prefab = (GameObject)Placeholder(name, type);
                foreach (string line in System.Text.Encoding.UTF8.GetString(bytes).Split('\n'))
                    if (Engine.FindType(line.Trim()) != null) Serialized(prefab.AddComponent(Engine.FindType(line.Trim())), 0);
                asset = prefab;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(bytes);
            if (asset != null) asset.name = bare;
            return asset;
        }

        // A bone and the bones above it, each made once.
        private static void Bone(Transform parent, string[] path)
        {
            foreach (string bone in path)
            {
                Transform child = parent.Find(bone);
                if (child == null)
                {
                    child = new GameObject(bone).transform;
                    child.parent = parent;
                }
                parent = child;
            }
        }

        // The ScriptableObject a .asset file holds: of the script class the file names on its first line, as the
        // engine's asset files record their script, else of the asked type; null when neither is one. The lines after
        // the name, when there are any, are a JSON object of the field values the asset sets (the engine's files hold
        // them as YAML).
        private static Object ScriptableAsset(byte[] bytes, Type type)
        {
            string text = System.Text.Encoding.UTF8.GetString(bytes).Trim();
            int line = text.IndexOf('\n');
            string fields = line < 0 ? "" : text.Substring(line + 1).Trim();
            ScriptableObject so = null;
            try { so = ScriptableObject.CreateInstance(line < 0 ? text : text.Substring(0, line).Trim()); } catch (ArgumentException) { }
            if (so == null || !type.IsInstanceOfType(so))
            {
                if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
                so = ScriptableObject.CreateInstance(type);
            }
            Serialized(so, 0);
            if (fields.Length > 0)
                using (System.Text.Json.JsonDocument json = System.Text.Json.JsonDocument.Parse(fields)) Apply(so, json.RootElement);
            return so;
        }

        // Sets the fields a JSON object names, each to its value: a number, string or bool, an array, or an object of
        // the field's class or struct.
        private static void Apply(object o, System.Text.Json.JsonElement json)
        {
            foreach (System.Text.Json.JsonProperty p in json.EnumerateObject())
            {
                FieldInfo f = o.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) f.SetValue(o, Value(f.FieldType, p.Value, f.GetValue(o)));
            }
        }

        private static object Value(Type t, System.Text.Json.JsonElement v, object current)
        {
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t);
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                int i = 0;
                foreach (System.Text.Json.JsonElement e in v.EnumerateArray()) a.SetValue(Value(t.GetElementType(), e, null), i++);
                return a;
            }
            object o = current ?? Serialized(Activator.CreateInstance(t), 0);
            Apply(o, v);
            return o;
        }

        // Before the values an asset file sets, the object comes with its serialized fields
        // in place, as the engine's serializer leaves them (a field of a [Serializable] class is never null,
        // an array field is at least empty).
        private static object Serialized(object o, int depth)
        {
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null || f.IsNotSerialized || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsSerializable && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && depth < 8)
                    f.SetValue(o, Serialized(Activator.CreateInstance(t), depth + 1));
            }
            return o;
        }

        // A blank stand-in of the asked type for missing art; null for anything else.
        internal static Object Placeholder(string name, Type type)
        {
            if (type == null || !IsArt(type)) return null;
            string bare = Path.GetFileNameWithoutExtension(name);
            if (type == typeof(GameObject))
            {
                if (s_PrefabHolder == null)
                {
                    s_PrefabHolder = new GameObject("Placeholder prefabs");
                    s_PrefabHolder.SetActive(false);
                    Object.DontDestroyOnLoad(s_PrefabHolder);
                }
                GameObject go = new GameObject(bare);
                go.transform.parent = s_PrefabHolder.transform;
                // A model file imports with an Animation, as the engine's legacy importer gives every model.
                if (Array.IndexOf(s_Models, Path.GetExtension(name).ToLowerInvariant()) >= 0) go.AddComponent(typeof(Animation));
                return go;
            }
            if (type.IsAssignableFrom(typeof(Texture2D))) { Texture2D t = new Texture2D(2, 2); t.name = bare; return t; }
            if (type.IsAbstract) return null;
            Object o = null;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (Exception)
            {
                foreach (var ctor in type.GetConstructors())
                    if (ctor.GetParameters().Length == 1)
                    {
                        Type p = ctor.GetParameters()[0].ParameterType;
                        try { o = (Object)ctor.Invoke(new[] { p.IsValueType ? Activator.CreateInstance(p) : null }); break; } catch (Exception) { }
                    }
            }
            if (o != null) o.name = bare;
            return o;
        }

        // The files of a folder whose name, less its extension, is the asked name (or the whole name matches).
        internal static string FindFile(string folder, string path)
        {
            string full = Path.Combine(folder, path);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string bare = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == bare) return f;
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), bare, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        internal static void Reset() { s_PrefabHolder = null; }
    }
}
