/*
 * Turns asset names into load paths and loads models, audio clips and textures through
 * AssetLoader, and can replace renderer materials with tinted toon clones. GetCustomAssetPath
 * picks a '^'-separated custom folder from a name's leading folder or an embedded marker, and
 * GetPathTypeStr supplies the capitalised subfolder. The model, texture and request methods
 * prepend that folder and switch the extension (.nif to .fbx, .dds to .png) for custom assets.
 * Coroutine loaders yield on AssetLoader.RequestLoad and hand the ResultHolder's result to a
 * callback. The synchronous loaders return AssetLoader.Load's result directly and log when it is
 * null.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;

public class AssetLoadHandler 
{
    enum AssetPath
    {
        AudioClip,      // sfx/.../....ogg
        Model,          // fbx etc
        Prefab,          // fbx etc
        Texture,        // dds (png > dds)
    }

    /// <summary>
    /// Returns the text between the first separator and the first underscore, with its first letter
    /// upper-cased and any '^' removed; a name without an underscore comes back unchanged. Example:
    /// "wear/shirt_01" splits into "wear/shirt" and "01", the first part splits on '/' to give
    /// "shirt", and the result is "Shirt".
    /// </summary>
    public static String GetPathTypeStr(string cAssetName, char seperator = '/')
    {
        string[] cAssetNameParams = cAssetName.Split(new char[]{ '_' });
        
        if (cAssetNameParams == null)
            return cAssetName;

        if (cAssetNameParams.Length <= 1)
            return cAssetName;
        
        string cPathName = cAssetNameParams[0];

        // Precondition: the part before the first underscore must contain the separator, otherwise
        // index 1 does not exist and this throws IndexOutOfRangeException.
        cPathName = cPathName.Split(new char[]{seperator})[1];

        cPathName = cPathName[0].ToString().ToUpper() + cPathName.Substring(1);
        cPathName = cPathName.Replace("^", "");

        return cPathName;
    }

	/// <summary>
	/// Maps an asset name to a folder prefix ending in '^', chosen by its leading folder. The
	/// prefix tests run before the 'nano_' and 'FFR_' substring tests, so "wear/nano_x" maps to
	/// Items, not Nanos. Example: "Mob/crab_01" gives "FFRShared^Crab^". Returns "" when nothing
	/// matches, which callers treat as not custom.
	/// </summary>
	public static string GetCustomAssetPath(string cAssetName, char seperator = '/') // default client path sep c^
    {
        string dirPrefix = "FFRShared";       // mods string path
        string guiDirPrefix = "FFRGui"; 
        
        if (cAssetName.StartsWith("Icons" + seperator))
            return guiDirPrefix + "^Icons^"     + GetPathTypeStr(cAssetName, seperator) + "^";
        else if (cAssetName.StartsWith("wear" + seperator))
            return dirPrefix + "^Items^"        + GetPathTypeStr(cAssetName, seperator) + "^";
        else if (cAssetName.StartsWith("texture" + seperator))
            return dirPrefix + "^Textures^"     + GetPathTypeStr(cAssetName, seperator) + "^";
        else if (cAssetName.StartsWith("Mob" + seperator) || cAssetName.StartsWith("Npc" + seperator)) 
            return dirPrefix + "^" + GetPathTypeStr(cAssetName, seperator) + "^";
        else if (cAssetName.StartsWith(dirPrefix + seperator))
        {
            // Names already under FFRShared come back whole with the extension swapped, so the
            // result ends in .fbx or .png; RequestLoad and RequestLoadStatic detect that ending
            // and use it as the full path. Other extensions fall through to the substring tests
            // below.
            if (cAssetName.EndsWith(".nif"))
                return cAssetName.Replace(".nif", ".fbx");
            else if (cAssetName.EndsWith(".dds"))
                return cAssetName.Replace(".dds", ".png");
        }

        if (cAssetName.Contains("nano_"))
            return dirPrefix + "^Nanos^";
        else if (cAssetName.Contains("FFR_")) // generic
            return dirPrefix + "^";

        return "";// default
    }

    /// <summary>
    /// Matches "c_" anywhere in the string, not only as a prefix.
    /// </summary>
    private bool IsCustomAsset(string path)
    {
        return path.Contains("c_");
    }

    public IEnumerator LoadModel(string path, Action<GameObject> onLoaded, int isCustom = 0)
    {

        // Non-custom names get .nif appended; custom ones become prefix + the segment after the
        // first '/' + .fbx, so "Mob/crab_01" becomes "FFRShared^Crab^crab_01.fbx". Custom paths
        // must contain '/'.
        path = (isCustom == 0 ? path + ".nif" : GetCustomAssetPath(path, '/') + path.Split('/')[1] + ".fbx");
        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        // Suspends until AssetLoader.RequestLoad completes and has stored the loaded object in
        // resultHolder.result.
        yield return AssetLoader.RequestLoad(path, typeof(GameObject), resultHolder);

        if (resultHolder.result == null)
        {
            Logger.LogError("LoadModel() resultHolder.result == null");
            yield return null;
        }

        // The 'as' cast yields null if the loaded object is not a GameObject.
        GameObject load = resultHolder.result as GameObject;

        if (onLoaded != null) 
            onLoaded(load);
    }

    public GameObject LoadModel(string path, int isCustom = 0)
    {
        // A trailing .nif is removed first so callers may pass the name with or without it; the
        // next step adds it back for non-custom loads.
        if (path.EndsWith(".nif"))
            path = path.Replace(".nif", "");

        path = (isCustom == 0 ? path + ".nif" : GetCustomAssetPath(path, '/') + path.Split('/')[1] + ".fbx");

        // isCustom reaches AssetLoader.Load as a bool that is true only for 1, while any nonzero
        // value already chose the custom path above.
        GameObject load = AssetLoader.Load(path, typeof(GameObject), true, isCustom == 1, true) as GameObject;

        if (load == null)
        {
            Logger.LogError("LoadModel() null : " + path);
        }

        return load;
    }

    /// <summary>
    /// The path goes to AssetLoader.RequestLoad unchanged, so callers supply the final path and
    /// extension.
    /// </summary>
    public IEnumerator LoadAudioClip(string path, Action<AudioClip> onLoaded, bool isCustom = false)
    {
        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad(path, typeof(AudioClip), resultHolder);

        if (resultHolder.result == null)
        {
            Logger.LogError("LoadAudioClip() resultHolder.result == null");
            yield return null;
        }

        AudioClip load = resultHolder.result as AudioClip;
 
        if (onLoaded != null) 
            onLoaded(load);
    }

    /// <summary>
    /// Custom example: "texture/stone_01" maps to "FFRShared^Textures^Stone^" + "stone_01.png".
    /// Non-custom paths only get .png appended if missing, with no folder prefix.
    /// </summary>
    public Texture2D LoadTexture2D(string path, int isCustom = 0)
    {
        if (isCustom == 1)
        {
            
            string name = path.Split('/')[1];
            path = GetCustomAssetPath(path, '/') + (name.EndsWith(".png") ? name : name + ".png");
        }
        else path = (path.EndsWith(".png") ? path : path + ".png");

        Texture2D load = AssetLoader.Load(path, typeof(Texture2D), true, false, true) as Texture2D;
        
        if (load == null)
        {
            Logger.LogError("LoadTexture2D() texture2d == null path: " + path);
        }

        return load;
    }

    /// <summary>
    /// Unlike the synchronous overload, this adds no extension or prefix; the path is passed to
    /// AssetLoader.RequestLoad as given.
    /// </summary>
    public IEnumerator LoadTexture2D(string path, Action<Texture2D> onLoaded, bool isCustom = false)
    {
        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad(path, typeof(Texture2D), resultHolder);

        if (resultHolder.result == null)
        {
            Logger.LogError("LoadAudioClip() resultHolder.result == null");
            yield return null;
        }

        Texture2D load = resultHolder.result as Texture2D;

        if (onLoaded != null)
            onLoaded(load);
    }

    /// <summary>
    /// Walks every Renderer under the object, inactive ones included, and replaces materials only
    /// where the material is null or uses the shader named "Diffuse". Any exception, such as a
    /// baseMaterialType missing from Cached.BaseToonMaterials, is logged and ends the walk, so
    /// later renderers keep their materials.
    /// </summary>
    public static void SetToonMaterial(GameObject gameObject, float colorToneMultiplier = 1.0f, string baseMaterialType = "NANO", float outlinePower = 1.0f)
    {
        try 
        {
            foreach (Renderer renderer in gameObject.GetComponentsInChildren(typeof(Renderer), true))
            {
                if (renderer.material == null)
                    SetToonMaterial(renderer, colorToneMultiplier, baseMaterialType, outlinePower);
                else if (renderer.material.shader.name == "Diffuse")
                    SetToonMaterial(renderer, colorToneMultiplier, baseMaterialType, outlinePower);
            }
        }
        catch (Exception e)
        {
            Logger.LogError("SetToonMaterial() ERR: " + e);
        }
    }

    public static void SetToonMaterial(Renderer renderer, float colorToneMultiplier = 1.0f, string baseMaterialType = "NANO", float outlinePower = 1.0f)
    {
        Logger.LogWarning("SET TOON MATERIAL TO RENDERER: " + renderer.name);

        // Each renderer gets its own clone, so the scaling below never changes the shared entry in
        // Cached.BaseToonMaterials; the dictionary indexer throws KeyNotFoundException for an
        // unknown baseMaterialType.
        Material mat = UnityEngine.Object.Instantiate(Cached.BaseToonMaterials[baseMaterialType]) as Material;       
        // RGB is scaled and alpha kept: a multiplier of 0.5 turns (0.8, 0.6, 0.4, 1) into (0.4,
        // 0.3, 0.2, 1). The emission color below is scaled the same way.
        mat.color = new Color(
                mat.color.r * colorToneMultiplier, 
                mat.color.g * colorToneMultiplier, 
                mat.color.b * colorToneMultiplier, 
                mat.color.a
                );
                    
        Color existingEmissionColor = mat.GetColor("_Emission");

        mat.SetColor("_Emission", new Color(
                existingEmissionColor.r * colorToneMultiplier, 
                existingEmissionColor.g * colorToneMultiplier, 
                existingEmissionColor.b * colorToneMultiplier, 
                existingEmissionColor.a));               

        mat.SetFloat("_Outline", mat.GetFloat("_Outline") * outlinePower);
        // Every slot receives the same single clone; its name is overwritten on each pass, so it
        // ends with the last slot's old name.
        Material[] renderers = renderer.materials;
        for (int j = 0; j < renderers.Length; j++)
        {
            string oldName = renderers[j].name;
            renderers[j] = mat;
            mat.name = oldName;
            Logger.LogWarning("Applied mat name: " + mat.name);
        }
        // Renderer.materials returns a copy of the array, so the edited array must be assigned
        // back for the swap to take effect.
        renderer.materials = renderers; 
    }

    /// <summary>
    /// Returns a loaded custom object only when the bundle that ResourceLocator maps the path to is
    /// loaded as an AssetBundle and contains the file name, the full path or the bundle hash;
    /// otherwise null. Exceptions are logged and also give null.
    /// </summary>
    public static UnityEngine.Object LoadCustomIfExists(string path, Type t)
    {
        string assetBundleUrl;
        string bundleNameHash;
        try
        {
            ResourceLocator.LocateWWWResource(path, out assetBundleUrl, out bundleNameHash);

            UnityEngine.AssetBundle AssetBundle = AssetLoader.m_LoadWWWClasses[assetBundleUrl] as AssetBundle;

            if (AssetBundle == null)
                return null;

            string[] pathParts = path.Split(new char[]{'^'});

            if (pathParts.Length <= 1) // might be c.cmoon_InkblotForest
                pathParts = path.Split(new char[]{'/'});

            // The file name is the last '^' segment, or the last '/' segment when there is no '^',
            // cut at its first dot: "FFRShared^Props^c^InkblotCrystals.nif" yields
            // "InkblotCrystals".
            string fileName = pathParts[pathParts.Length - 1].Split(new char[]{'.'})[0];
            
            if (!AssetBundle.Contains(fileName) && !AssetBundle.Contains(path) && !AssetBundle.Contains(bundleNameHash))
                return null;

            return AssetLoader.LoadCustom(path, t, true, true);
        }
        catch (Exception ex)
        {
            Logger.LogError("LoadCustomIfExists ERR ("+path+"): " + ex);
            return null;
        }
    }

    /// <summary>
    /// Rewrites the path for custom assets, then starts AssetLoader's RequestedLoadHandler on
    /// Cached.MonoBehaviour with rh as the result holder.
    /// </summary>
    public static Coroutine RequestLoadStatic(string path, Type t, AssetLoader.ResultHolder rh, int isCustom = 0)
    {
        // A path containing '^' is split on '^', any other on '/'. '/'-paths get a prefix only
        // when isCustom is nonzero, while '^'-paths always consult GetCustomAssetPath.
        char seperator = path.Contains("^") ? '^' : '/';
        string cPathPrefix = (path.Contains(seperator.ToString()) ? GetCustomAssetPath(path, seperator) : "");

        if (seperator == '/' && isCustom == 0)
            cPathPrefix = "";        

        // props mods FFRShared^Props^Cyrstals^c^InkblotCrystals.nif c^InkblotCrystal.fbx

        string strippedPath = (cPathPrefix.Length > 0 ? path.Split(new char[]{seperator})[1] : path);

        
        // Everything from the first dot on is dropped, so "crab_01.nif" becomes "crab_01".
        strippedPath = strippedPath.Split(new char[]{'.'})[0];

        // Example: "Mob^crab_01.nif" requested as a GameObject gets prefix "FFRShared^Crab^" and
        // stripped name "crab_01", giving "FFRShared^Crab^crab_01.fbx".
        // "FFRShared^Props^c^InkblotCrystals.nif" instead takes the full .fbx path straight from
        // GetCustomAssetPath. Type and extension pairs not listed leave the path unchanged.
        if (cPathPrefix != "") // we need fbx for c
        {
            if (cPathPrefix.EndsWith(".fbx") || cPathPrefix.EndsWith(".png"))
                path = cPathPrefix; // we gave an absolute path :/
            else if (t == typeof(GameObject) && path.EndsWith(".nif"))
            {
                path = (cPathPrefix.Length == 0 ? strippedPath + ".nif" : 
                    cPathPrefix + strippedPath + ".fbx");
            }
            else if (t == typeof(Transform) && path.EndsWith(".kfm"))
            {
                // Transform requests ending in .kfm are mapped to .fbx as well.
                path = (cPathPrefix.Length == 0 ? strippedPath + ".fbx" : 
                    cPathPrefix + strippedPath + ".fbx");
            }
            else if (t == typeof(Texture) && path.EndsWith(".dds"))
            {
                // The type test is exact, so only requests for Texture, not Texture2D, are
                // remapped from .dds to .png.
                path = (cPathPrefix.Length == 0 ? strippedPath + ".dds" : 
                    cPathPrefix + strippedPath + ".png");
            }
        }

        // Cached.MonoBehaviour must be set before this call; the returned Coroutine can be yielded
        // on to wait until the handler finishes.
        return (Cached.MonoBehaviour.StartCoroutine(AssetLoader.m_Singleton.RequestedLoadHandler(path, t, rh)));    
    }

    /// <summary>
    /// Instance variant: only '^'-paths get a prefix, and GetCustomAssetPath is called with '/'
    /// while the name is split on '^'. Only GameObject .nif and Texture .dds requests are
    /// rewritten. Example: "c^nano_01.nif" contains "nano_", so the prefix is "FFRShared^Nanos^",
    /// the stripped name "nano_01", and the path "FFRShared^Nanos^nano_01.fbx".
    /// </summary>
    public Coroutine RequestLoad(string path, Type t, AssetLoader.ResultHolder rh, bool isCustom = false)
    {
        string cPathPrefix = (path.Contains("^") ? GetCustomAssetPath(path, '/') : "");
        // The placeholder "null" appears only when there is no prefix, and then the branches below
        // build from the original path instead of strippedPath.
        string strippedPath = (cPathPrefix.Length > 0 ? path.Split('^')[1] : "null");

        if (cPathPrefix.EndsWith(".fbx") || cPathPrefix.EndsWith(".png"))
            path = cPathPrefix; // we gave an absolute path :/
        else if (t == typeof(GameObject) && path.EndsWith(".nif"))
        {
            path = path.Replace(".nif", "");
            strippedPath = strippedPath.Replace(".nif", "").Replace("^", "");
            path = (cPathPrefix.Length == 0 ? path + ".nif" : 
                cPathPrefix + strippedPath + ".fbx");
        }
        else if (t == typeof(Texture) && path.EndsWith(".dds"))
        {
            path = path.Replace(".dds", "");
            strippedPath = strippedPath.Replace(".dds", "").Replace("^", "");
            path = (cPathPrefix.Length == 0 ? path + ".dds" : 
                cPathPrefix + strippedPath + ".png");
        }

        return (Cached.MonoBehaviour.StartCoroutine(AssetLoader.m_Singleton.RequestedLoadHandler(path, t, rh)));
    }
}
