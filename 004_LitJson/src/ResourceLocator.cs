using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Finds the bundle that holds a resource path. The client's own groups (FFRShared, FFRGui, ...) sit
/// in the bundles CustomResourceHandler names; any other path is looked for in the loaded bundles,
/// the resource bundle of the dong the player stands in (DongResources_XX_YY, from SetPosition)
/// first. A path that no loaded bundle holds answers "invalid.resourceFile". Inside a bundle a
/// resource goes by its path with '/'.
/// </summary>
public static class ResourceLocator
{
	static Vector3 ms_Position = Vector3.zero;
	static string ms_Address = null;

	/// <summary>
	/// The host that serves the /ff/ files: the host part of the login setting
	/// (WWW/loginInfo.txt in the data folder, "host:port"), 127.0.0.1 when it is missing.
	/// </summary>
	public static string GetAddress()
	{
		if (ms_Address == null)
		{
			ms_Address = "127.0.0.1";
			string setting = Application.dataPath + "/WWW/loginInfo.txt";
			if (File.Exists(setting))
			{
				string line = File.ReadAllText(setting).Split('\n')[0].Trim();
				int colon = line.IndexOf(':');
				if (colon != 0 && line.Length > 0)
					ms_Address = colon > 0 ? line.Substring(0, colon) : line;
			}
		}
		return ms_Address;
	}

	public static void SetPosition(Vector3 position)
	{
		ms_Position = position;
	}

	public static void LocateWWWResource(string path, out string wwwName, out string resourceName)
	{
		resourceName = path.Replace('^', '/');
		if (CustomResourceHandler.TryGetResource(path, out wwwName))
			return;

		wwwName = string.Format("DongResources_{0:00}_{1:00}.resourceFile",
			Mathf.FloorToInt(ms_Position.x / DongLoader.GridSize), Mathf.FloorToInt(ms_Position.z / DongLoader.GridSize));
		if (Holds(wwwName, resourceName))
			return;
		foreach (DictionaryEntry loaded in AssetLoader.m_LoadWWWClasses)
			if (Holds((string)loaded.Key, resourceName))
			{
				wwwName = (string)loaded.Key;
				return;
			}
		wwwName = "invalid.resourceFile";
	}

	static bool Holds(string wwwName, string resourceName)
	{
		AssetBundle bundle = AssetLoader.m_LoadWWWClasses[wwwName] as AssetBundle;
		return bundle != null && bundle.Contains(resourceName);
	}
}
