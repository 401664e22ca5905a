/*
 * Maps bundle names to resource file names and keeps a shared cache of loaded Unity objects keyed
 * by string. Callers turn a slash path into a caret path with GetResourcePath, resolve its first
 * segment against ResourceMap with TryGetResource, and store or fetch loaded objects through
 * CacheAsset and TryGetCachedAsset. GetCachedShaders scans that cache, and ClearCache empties it.
 * Both dictionaries are static, so every caller shares the same entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class CustomResourceHandler : MonoBehaviour
{
    /// <summary>
    /// Keys are the first path segment of a resource name; the values are the file names that
    /// TryGetResource returns and that GenerateCustomManifests lists.
    /// </summary>
    public static readonly Dictionary<string, string> ResourceMap = new Dictionary<string, string>             
    {   
        { "FFRLogin", "FFRLogin.resourceFile" }, 
        { "FFRShared", "FFRShared.resourceFile" }, 
        { "FFRGui", "FFRGui.resourceFile" }, 
        { "FFRAvatar", "FFRAvatar.resourceFile" }, 
        { "FFRSound", "FFRSound.resourceFile" },
        { "FFREffect", "FFREffect.resourceFile"},
        { "FFRAcademyWearables", "FFRAcademyWearables.resourceFile"},
        { "FFRAcademyVehicles", "FFRAcademyVehicles.resourceFile"},
    };

    public static Dictionary<string, Object> CachedAssets = new Dictionary<string, Object>();
    
    public static string GetResourcePath(string _path)
    {
        // Example: "FFRGui/icons/a" becomes "FFRGui^icons^a", the form that TryGetResource checks
        // first.
        return _path.Replace("/", "^");
    }

    public static bool TryGetResource(string resourceName, out string resourcePath)
    {
        // Only the text before the first separator is the key, so "FFRGui^icons^a" resolves to
        // "FFRGui.resourceFile"; a name with no '^' is tried whole, then tried again split on '/'.
        var split = resourceName.Split('^');
        string key = null;
        if(split != null) 
            key = split[0];
        if(ResourceMap.TryGetValue(key, out resourcePath))
            return true;
        
        split = resourceName.Split('/');
        if(split != null) 
            key = split[0];
        if(ResourceMap.TryGetValue(key, out resourcePath))
            return true;
        
        resourcePath = null;
        return false;
    }

    public static void ClearCache()
    {
        CachedAssets.Clear();
        Logger.LogWarning("All cached assets have been cleared.");
    }
    
    public static void CacheAsset(string key, Object asset, bool isCustomCache = true)
    {
        if(!isCustomCache) return;
        if(string.IsNullOrEmpty(key) || asset == null)
            return;

        // The first asset stored under a key wins, and later calls with the same key are ignored.
        if(!CachedAssets.ContainsKey(key))
        {
            CachedAssets[key] = asset;
        }
    }

    public static Shader[] GetCachedShaders()
    {
        if(CachedAssets == null || CachedAssets.Count == 0)
            return new Shader[0];
        
        var shaders = new List<Shader>();
        
        foreach (var kvp in CachedAssets)
        {
            // Assets that are not shaders give null here and are skipped.
            var shader = kvp.Value as Shader;
            if (shader != null)
            {
                shaders.Add(shader);
            }
        }

        return shaders.ToArray();
    }

    public static Object TryGetCachedAsset(string key, out Object asset)
    {
        if(CachedAssets.TryGetValue(key, out asset))
            return asset;
            
        return null;
    }

    public static List<CachingManifest.Data> GenerateCustomManifests()
    {
        var list = new List<CachingManifest.Data>();

        foreach (var kvp in ResourceMap)
        {
            Logger.LogWarning(kvp.Value);
            // Every entry gets version 1.
            list.Add(new CachingManifest.Data {fileName = kvp.Value, version = 1});
        }

        return list;
    }
}
