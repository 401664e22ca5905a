/*
 * Matches asset paths by file extension. One method does a case-insensitive suffix test. The other
 * maps an extension to the Unity type used for loading: model files give the type the caller
 * passes, or GameObject by default. An unknown extension logs a warning and returns null.
 */
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Helpers
{
    public class PathHelper
    {
        public static bool PathEndsWith(string path, string ext)
        {
            // The ordinal ignore-case comparison lets ".NIF" match ".nif" whatever the current
            // culture.
            return path.EndsWith(ext, System.StringComparison.OrdinalIgnoreCase);
        }

        public static System.Type GetAssetTypeFromPath(string path, System.Type customType = null)
        {
            // The extension includes its dot and is lowercased to match the case labels. A path
            // with no extension yields an empty string and falls to the default case.
            string extension = Path.GetExtension(path).ToLowerInvariant();

            switch (extension)
            {
                case ".nif":
                case ".kfm":
                case ".fbx":
                case ".prefab":
                    // Lets a caller ask for a type other than GameObject, such as Transform; a
                    // null customType falls back to GameObject.
                    return customType ?? typeof(GameObject);
                case ".wav":
                case ".ogg":
                case ".mp3":
                    return typeof(AudioClip);
                case ".mat":
                    return typeof(Material);
                case ".shader":
                    return typeof(Shader);
                case ".guiskin":
                    return typeof(GUISkin);
                case ".txt":
                case ".json":
                    return typeof(TextAsset);
                case ".png":
                case ".jpg":
                case ".dds":
                    return typeof(Texture);
                case ".otf":
                case ".ttf":
                    return typeof(Font);
                default:
                    Logger.LogWarning("Unknown file extension in GetAssetTypeFromPath: " + extension + " from path: " + path);
                    // Callers must handle null for any unrecognised extension.
                    return null;
            }
        }
    }
}
