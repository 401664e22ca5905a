/*
 * Maps game asset names to loader paths and loads models, textures and audio through AssetLoader,
 * either at once or as coroutines that fill a ResultHolder and pass the result to a callback.
 * Custom assets are remapped by GetCustomAssetPath into a '^'-separated folder prefix plus the
 * file name, with .nif models becoming .fbx and .dds textures becoming .png. Plain assets keep
 * their own extension. Loaded models and vehicles then have their renderers switched to a cloned
 * toon material from Cached.BaseToonMaterials, and get their main texture and spec map from
 * UserContainer.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class AssetLoadHandler : CnBehaviour
{
    private enum AssetPath
    {
        AudioClip,
        Model,
        Prefab,
        Texture
    }

    /// <summary>
    /// Derives a capitalized folder name from the part of the name before the first '_', taking the
    /// segment after the first separator. Example: "wear/sword_01" splits into "wear/sword" and
    /// "01", and then "sword" becomes "Sword". Names without '_' come back unchanged. A prefix with
    /// no separator makes the [1] index throw.
    /// </summary>
    public static string GetPathTypeStr(string cAssetName, char seperator = '/')
    {
        string[] strings = cAssetName.Split('_');
        if (strings == null)
            return cAssetName;
        if (strings.Length <= 1)
            return cAssetName;
        string str = strings[0];
        str = str.Split(seperator)[1];
        str = str.Substring(0, 1).ToUpper() + str.Substring(1);
        str = str.Replace("^", "");
        return str;
    }

    /// <summary>
    /// Chooses the folder prefix from the name's leading segment, checked in order, so the first
    /// match wins. Examples: "wear/sword_01" gives "FFRShared^Items^Sword^", "Icons/bag_02" gives
    /// "FFRGui^Icons^Bag^", and "Mob/wolf_a" gives "FFRShared^Wolf^". Names that start with
    /// "FFRShared" plus the separator and end in .nif or .dds come back as a full path with .fbx or
    /// .png, which callers detect by that extension. The result is empty when nothing matches.
    /// </summary>
    public static string GetCustomAssetPath(string cAssetName, char seperator = '/')
    {
        string str1 = "FFRShared";
        string str2 = "FFRGui";
        if (cAssetName.StartsWith("Icons" + (object)seperator))
            return str2 + "^Icons^" + GetPathTypeStr(cAssetName, seperator) + "^";
        if (cAssetName.StartsWith("wear" + (object)seperator))
            return str1 + "^Items^" + GetPathTypeStr(cAssetName, seperator) + "^";
        if (cAssetName.StartsWith("texture" + (object)seperator))
            return str1 + "^Textures^" + GetPathTypeStr(cAssetName, seperator) + "^";
        if (cAssetName.StartsWith("Mob" + (object)seperator) || cAssetName.StartsWith("Npc" + (object)seperator))
            return str1 + "^" + GetPathTypeStr(cAssetName, seperator) + "^";
        if (cAssetName.StartsWith(str1 + (object)seperator))
        {
            if (cAssetName.EndsWith(".nif"))
                return cAssetName.Replace(".nif", ".fbx");
            if (cAssetName.EndsWith(".dds"))
                return cAssetName.Replace(".dds", ".png");
        }
        // Unlike the checks above, these two match anywhere in the name, not only at the start.
        if (cAssetName.Contains("nano_"))
            return str1 + "^Nanos^";
        if (cAssetName.Contains("FFR_"))
            return str1 + "^";
        return "";
    }

    /// <summary>
    /// Matches "c_" anywhere in the path, not only as a prefix.
    /// </summary>
    private bool IsCustomAsset(string path) => path.Contains("c_");

    //OLD LOADER
    public IEnumerator LoadVehicle(int vehicleID)
    {
        // The item row for vehicleID supplies a mesh index, which selects the row that holds the
        // model and texture names.
        ItemElement itemElement = (ItemElement)TableContainer.GetTableData(26, 0, vehicleID);
        MeshNameElement meshNameElement = (MeshNameElement)TableContainer.GetTableData(26, 3, itemElement.m_iMesh);
        yield return new WaitForSeconds(0.2f);

        //LOAD MODEL
        AssetLoader.ResultHolder resultHolder1 = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad("wear/" + meshNameElement.m_pstrMMeshModelString + ".nif", typeof(GameObject), resultHolder1);
        // Ends the coroutine when the model is missing, so no texture is requested.
        if (resultHolder1.result == null)
            yield break;

        //LOAD TEXTURE
        AssetLoader.ResultHolder resultHolder2 = new AssetLoader.ResultHolder();
        // The literal string "null" in the table marks a mesh with no texture, and then the
        // texture request is skipped.
        if (!meshNameElement.m_pstrMTextureString.Equals("null"))
            yield return AssetLoader.RequestLoad("texture/" + meshNameElement.m_pstrMTextureString + ".dds", typeof(Texture), resultHolder2);
        GameObject keyLeftArm = (GameObject)resultHolder1.result;
        Texture keyLeftArm2 = (Texture)resultHolder2.result;
    }

    public IEnumerator LoadModel(string path, System.Action<GameObject> onLoaded, int isCustom = 0)
    {
        // With isCustom 1, "wear/sword_01" becomes "FFRShared^Items^Sword^sword_01.fbx". With 0,
        // only ".nif" is appended. The custom form needs a '/' in path, because element [1] is
        // read.
        path = isCustom == 0 ? path + ".nif" : GetCustomAssetPath(path) + path.Split('/')[1] + ".fbx";
        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad(path, typeof(GameObject), resultHolder);
        if (resultHolder.result == null)
        {
            Logger.LogError("LoadModel() resultHolder.result == null");
            yield return null;
        }

        GameObject gameObject = resultHolder.result as GameObject;
        onLoaded?.Invoke(gameObject);
    }

    /// <summary>
    /// Synchronous variant. It first strips a trailing ".nif" so the extension is not doubled,
    /// builds the same path as the coroutine overload and loads at once. It then applies the
    /// "WEAPON" toon material. SetToonMaterial returns early on null, so a failed load only logs
    /// and returns null.
    /// </summary>
    public GameObject LoadModel(string path, int isCustom = 0)
    {
        if (path.EndsWith(".nif"))
            path = path.Replace(".nif", "");

        path = isCustom == 0 ? path + ".nif" : GetCustomAssetPath(path) + path.Split('/')[1] + ".fbx";
        GameObject gameObject = AssetLoader.Load(path, typeof(GameObject), true, isCustom == 1, true) as GameObject;

        if (gameObject == null)
            Logger.LogError("LoadModel() null : " + path);

        SetToonMaterial(gameObject, 1f, "WEAPON", 1f);

        return gameObject;
    }

    /// <summary>
    /// Waits for AssetLoader to fill the holder, then casts with 'as', so a result of another type
    /// reaches onLoaded as null. The path is requested exactly as given.
    /// </summary>
    public IEnumerator LoadAudioClip(string path, System.Action<AudioClip> onLoaded, bool isCustom = false)
    {
        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad(path, typeof(AudioClip), resultHolder);
        if (resultHolder.result == null)
        {
            Logger.LogError("LoadAudioClip() resultHolder.result == null");
            yield return null;
        }

        AudioClip gameObject = resultHolder.result as AudioClip;
        onLoaded?.Invoke(gameObject);
    }

    /// <summary>
    /// Custom example: "Icons/bag_02" becomes "FFRGui^Icons^Bag^bag_02.png", and a name that
    /// already ends in ".png" keeps a single extension. Non-custom paths only get ".png" appended
    /// when it is missing.
    /// </summary>
    public Texture2D LoadTexture2D(string path, int isCustom = 0)
    {
        if (isCustom == 1)
        {
            string filename = path.Split('/')[1];
            path = GetCustomAssetPath(path) + (!filename.EndsWith(".png") ? filename + ".png" : filename);
        }
        else
            path = !path.EndsWith(".png") ? path + ".png" : path;
        Texture2D texture2d = AssetLoader.Load(path, typeof(Texture2D), true, false, true) as Texture2D;
        if (texture2d == null)
            Logger.LogError("LoadTexture2D() texture2d == null path: " + path);
        return texture2d;
    }

    /// <summary>
    /// Requests path exactly as given, with no remapping, so the caller must pass the final asset
    /// path.
    /// </summary>
    public IEnumerator LoadTexture2D(string path, System.Action<Texture2D> onLoaded, bool isCustom = false)
    {
        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad(path, typeof(Texture2D), resultHolder);
        if (resultHolder.result == null)
        {
            Logger.LogError("LoadAudioClip() resultHolder.result == null");
            yield return null;
        }

        Texture2D gameObject = resultHolder.result as Texture2D;
        onLoaded?.Invoke(gameObject);
    }

    /// <summary>
    /// Loads the texture, converts the object's own renderer to the "VEHICLE" toon material and
    /// textures it, then textures the child renderers as well. Custom textures use
    /// GetCustomAssetPath plus ".png": "texture/car_03" becomes
    /// "FFRShared^Textures^Car^car_03.png". Other textures get ".dds".
    /// </summary>
    public IEnumerator LoadAndSetTexture(GameObject gameObject, string texturePath, int isCustom = 0)
    {
        if (isCustom == 1)
        {
            texturePath = GetCustomAssetPath(texturePath) + texturePath.Split('/')[1] + ".png";
            Logger.LogWarning("LoadAndSetTexture() CustomPath: " + texturePath);
        }
        else
            texturePath += ".dds";

        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        if (texturePath.Equals("null"))
        {
            Logger.LogError("LoadAndSetTexture() texturePath.Equals(null)");
            yield return null;
        }

        yield return AssetLoader.RequestLoad(texturePath, typeof(Texture), resultHolder);
        Texture keyLeftArm2 = resultHolder.result as Texture;

        Renderer renderer = (Renderer)gameObject.GetComponent(typeof(Renderer));
        if (renderer != null)
        {
            SetToonMaterial(renderer, 1f, "VEHICLE", 1f);
            SetTexture(renderer, keyLeftArm2, isCustom);
        }

        foreach (Renderer componentsInChild in gameObject.GetComponentsInChildren(typeof(Renderer)))
        {
            // Skips renderers whose own name starts with "PS[" or "ES[", or whose parent's name
            // starts with "PS[", "ES[" or "Plane01_", so those keep their own materials and
            // textures.
            if (componentsInChild.name.StartsWith("PS[") || componentsInChild.name.StartsWith("ES[") || (componentsInChild.transform.parent != null && (componentsInChild.transform.parent.name.StartsWith("PS[") || componentsInChild.transform.parent.name.StartsWith("ES[") || componentsInChild.transform.parent.name.StartsWith("Plane01_"))))
                continue;

            // Only custom models get their child renderers switched to the toon material here. For
            // other models the children keep their material and only the texture is swapped.
            if (isCustom == 1)
            {
                SetToonMaterial(componentsInChild, 1f, "VEHICLE", 1f);
            }

            SetTexture(componentsInChild, keyLeftArm2, isCustom);
        }
        yield return null;
    }

    /// <summary>
    /// Chooses the spec map by material name. A name containing "main" gets UserContainer's main
    /// spec and one containing "sub" gets the sub spec, and each of these branches needs its spec
    /// to be non-null. A custom asset that no earlier branch took still gets the texture along with
    /// the sub spec. Otherwise the renderer is left untouched. renderer.material gives this
    /// renderer its own material instance, so other renderers that share the material are not
    /// changed.
    /// </summary>
    public void SetTexture(Renderer renderer, Texture texture, int isCustom)
    {
        Texture mainSpec = UserContainer.GetMainSpec();
        Texture subSpec = UserContainer.GetSubSpec();

        if (renderer.material.name.Contains("main") && mainSpec != null)
        {
            renderer.material.SetTexture("_MainTex", texture);
            renderer.material.SetTexture("_SpecMap", mainSpec);
        }
        else if (renderer.material.name.Contains("sub") && subSpec != null)
        {
            renderer.material.SetTexture("_MainTex", texture);
            renderer.material.SetTexture("_SpecMap", subSpec);
        }

        else if (isCustom == 1)
        {
            renderer.material.SetTexture("_MainTex", texture);
            renderer.material.SetTexture("_SpecMap", subSpec);
        }
    }

    /// <summary>
    /// Walks every renderer, including those on inactive children. It replaces materials only when
    /// the material is null or its shader is named "Diffuse" or "Default"; any other shader is
    /// logged and left as it is. An exception is logged and ends the walk, and renderers converted
    /// before it stay converted.
    /// </summary>
    public void SetToonMaterial(GameObject gameObject, float colorToneMultiplier = 1f, string baseMaterialType = "NANO", float outlinePower = 1f)
    {
        if (gameObject == null)
        {
            return;
        }
        Logger.LogWarning("SET TOON MATERIAL TO GAMEOBJECT: " + gameObject.name);
        try
        {
            Component[] componentsInChildren = gameObject.GetComponentsInChildren(typeof(Renderer), true);
            Logger.LogWarning("componentsInChildren.Length: " + componentsInChildren.Length);
            for (int index = 0; index < componentsInChildren.Length; ++index)
            {
                Renderer renderer = (Renderer)componentsInChildren[index];
                Logger.LogWarning("renderer: " + renderer.name);
                if (renderer.material == null)
                {
                    Logger.LogWarning("renderer mat was null: " + renderer.name);
                    SetToonMaterial(renderer, colorToneMultiplier, baseMaterialType, outlinePower);
                }
                else
                {
                    if (renderer.material.shader == null)
                    {
                        Logger.LogWarning("renderer shader is null: " + renderer.name);
                    }
                    if (renderer.material.shader.name != "Diffuse" && renderer.material.shader.name != "Default")
                    {
                        Logger.LogWarning("renderer shader name is not diffuse or Default: " + renderer.name + " shader name: " + renderer.material.shader.name);
                    }
                    else
                    {
                        SetToonMaterial(renderer, colorToneMultiplier, baseMaterialType, outlinePower);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("SetToonMaterial() ERR: " + ex);
        }
    }

    public void SetToonMaterial(Renderer renderer, float colorToneMultiplier = 1f, string baseMaterialType = "NANO", float outlinePower = 1f)
    {
        // Clones the template so that the tone and outline changes below leave the shared entry in
        // Cached.BaseToonMaterials unchanged.
        Material baseMaterial = UnityEngine.Object.Instantiate(Cached.BaseToonMaterials[baseMaterialType]) as Material;

        // Adjust 
        baseMaterial.color = new Color(baseMaterial.color.r * colorToneMultiplier, baseMaterial.color.g * colorToneMultiplier, baseMaterial.color.b * colorToneMultiplier, baseMaterial.color.a);

        // Adjust the color emission
        Color currentEmissionColor = baseMaterial.GetColor("_Emission");
        // Only RGB is scaled and alpha stays, the same as for the main color above. Example with
        // multiplier 0.5: an emission of (0.8, 0.6, 0.4, 1) becomes (0.4, 0.3, 0.2, 1).
        baseMaterial.SetColor("_Emission", new Color(currentEmissionColor.r * colorToneMultiplier, currentEmissionColor.g * colorToneMultiplier, currentEmissionColor.b * colorToneMultiplier, currentEmissionColor.a));

        // Adjust the outline power
        baseMaterial.SetFloat("_Outline", baseMaterial.GetFloat("_Outline") * outlinePower);


        // renderer.materials returns a copy of the array, so the slots are replaced in the copy
        // and the array is then assigned back. Every slot receives the same cloned instance.
        Material[] materials = renderer.materials;
        for (int index = 0; index < materials.Length; ++index)
        {
            string name = materials[index].name;
            materials[index] = baseMaterial;
            baseMaterial.name = name;
        }
        renderer.materials = materials;
    }

    /// <summary>
    /// Returns the custom asset only when its bundle is loaded and holds it under one of three
    /// names: the last path segment without its extension, the full path, or the name that
    /// ResourceLocator reports. Example: "FFRShared^Items^Sword^sword_01.fbx" is checked as
    /// "sword_01". Paths without '^' are split at '/' instead. Any exception is logged and null is
    /// returned.
    /// </summary>
    public static UnityEngine.Object LoadCustomIfExists(string path, Type t)
    {
        try
        {
            string str1;
            string assetName;
            ResourceLocator.LocateWWWResource(path, out str1, out assetName);
            AssetBundle assetBundle = AssetLoader.m_LoadWWWClasses[str1] as AssetBundle;
            if (assetBundle == null)
            {
                return null;
            }

            string[] strings = path.Split('^');
            if (strings.Length <= 1)
                strings = path.Split('/');

            string assetName1 = strings[strings.Length - 1].Split('.')[0];
            if (!assetBundle.Contains(assetName1) && !assetBundle.Contains(path) && !assetBundle.Contains(assetName))
            {
                return null;
            }
            return AssetLoader.LoadCustom(path, t, true, true);
        }
        catch (Exception ex)
        {
            Logger.LogError("LoadCustomIfExists ERR (" + path + "): " + ex);
            return null;
        }
    }

    /// <summary>
    /// Uses '^' as the separator when the path has one, and '/' otherwise. A '/' path is remapped
    /// only when isCustom is 1, while a '^' path always is. Example: "wear^sword_01.nif" requested
    /// as GameObject gets the prefix "FFRShared^Items^Sword^" and the name "sword_01", and becomes
    /// "FFRShared^Items^Sword^sword_01.fbx". A prefix that already ends in ".fbx" or ".png"
    /// replaces the whole path. ".kfm" requests for Transform also become ".fbx". The returned
    /// coroutine runs on Cached.MonoBehaviour, so callers can yield on it.
    /// </summary>
    public static Coroutine RequestLoadStatic(string path, Type t, AssetLoader.ResultHolder rh, int isCustom = 0)
    {
        char seperator = path.Contains("^") ? '^' : '/';
        string str = path.Contains(seperator.ToString()) ? GetCustomAssetPath(path, seperator) : "";
        if (seperator == '/' && isCustom == 0)
            str = "";
        string str2 = str.Length > 0 ? path.Split(seperator)[1] : path;
        str2 = str2.Split('.')[0];
        if (str != "")
        {
            if (str.EndsWith(".fbx") || str.EndsWith(".png"))
                path = str;
            else if (t == typeof(GameObject) && path.EndsWith(".nif"))
                path = str.Length == 0 ? str2 + ".nif" : str + str2 + ".fbx";
            else if (t == typeof(Transform) && path.EndsWith(".kfm"))
                path = str.Length == 0 ? str2 + ".fbx" : str + str2 + ".fbx";
            else if (t == typeof(Texture) && path.EndsWith(".dds"))
                path = str.Length == 0 ? str2 + ".dds" : str + str2 + ".png";
        }
        return Cached.MonoBehaviour.StartCoroutine(AssetLoader.m_Singleton.RequestedLoadHandler(path, t, rh));
    }

    /// <summary>
    /// GetCustomAssetPath is called here with its default '/' separator, so among '^' paths only
    /// names containing "nano_" or "FFR_" get a prefix. Example: "a^FFR_ship.nif" as GameObject
    /// becomes "FFRShared^FFR_ship.fbx", and "a^nano_x.dds" as Texture becomes
    /// "FFRShared^Nanos^nano_x.png". Without a prefix, the extension is stripped and then added
    /// back, which leaves the path as it was.
    /// </summary>
    public Coroutine RequestLoad(string path, Type t, AssetLoader.ResultHolder rh, bool isCustom = false)
    {
        string customAssetPath = path.Contains("^") ? GetCustomAssetPath(path) : "";
        string str2 = customAssetPath.Length > 0 ? path.Split('^')[1] : "null";
        if (customAssetPath.EndsWith(".fbx") || customAssetPath.EndsWith(".png"))
            path = customAssetPath;
        else if (t == typeof(GameObject) && path.EndsWith(".nif"))
        {
            path = path.Replace(".nif", "");
            str2 = str2.Replace(".nif", "").Replace("^", "");
            path = customAssetPath.Length == 0 ? path + ".nif" : customAssetPath + str2 + ".fbx";
        }
        else if (t == typeof(Texture) && path.EndsWith(".dds"))
        {
            path = path.Replace(".dds", "");
            str2 = str2.Replace(".dds", "").Replace("^", "");
            path = customAssetPath.Length == 0 ? path + ".dds" : customAssetPath + str2 + ".png";
        }
        return Cached.MonoBehaviour.StartCoroutine(AssetLoader.m_Singleton.RequestedLoadHandler(path, t, rh));
    }
}
