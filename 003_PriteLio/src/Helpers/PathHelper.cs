/*
 * Maps asset file paths to the Unity type to load them as, by lowercased extension, and tests path
 * endings without regard to case.
 */
using System;
using System.IO;
using UnityEngine;

namespace Helpers
{
	public class PathHelper
	{
		public static bool PathEndsWith(string path, string ext)
		{
			return path.EndsWith(ext, StringComparison.OrdinalIgnoreCase);
		}
		public static Type GetAssetTypeFromPath(string path)
		{
			string text = Path.GetExtension(path).ToLowerInvariant();
			switch (text)
			{
				case ".fbx":
				case ".prefab":
					return typeof(GameObject);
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
			}
			// Extensions not listed, including a path with none, log a warning and yield null.
			Logger.LogWarning("Unknown file extension in GetAssetTypeFromPath: " + text + " from path: " + path);
			return null;
		}
	}
}
