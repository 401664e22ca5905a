/*
 * Loads JSON text assets through AssetLoader, parses them with LitJson and copies JSON objects
 * onto plain C# objects by reflection. The NPC and world-name loaders keep their TextAsset in a
 * field until the matching Dispose call clears it. The mobs loader destroys its asset right after
 * parsing. ProcessXDTAsset hands the parsed data to a callback and then clears the data, destroys
 * the asset and schedules a garbage collection. LoadJsonDataToArray builds one T per array element
 * and fills its public instance fields through AssignFieldsFromJson, which pairs JSON keys with
 * field names and converts each value with ConvertJsonValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

public class CustomXDTManager : CnBehaviour
{
    /// <summary>
    /// Shared by all instances and filled lazily by GetFields, with one field list per reflected
    /// type.
    /// </summary>
    private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new();
    
    public TextAsset XDTAsset;

    public TextAsset NPCsAsset;

    public TextAsset WorldNameAsset;
    
    /// <summary>
    /// Reflects the public instance fields of a type only on the first request and serves later
    /// requests from FieldCache.
    /// </summary>
    private static System.Reflection.FieldInfo[] GetFields(System.Type type)
    {
        if (!FieldCache.TryGetValue(type, out var fields))
        {
            fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            FieldCache[type] = fields;
        }
        return fields;
    }
    
    /// <summary>
    /// Returns the parsed NPC JSON, or null after logging when the asset fails to load; the asset
    /// stays referenced by NPCsAsset until DisposeNPCsAsset runs.
    /// </summary>
    public JsonData LoadNPCsAsset()
    {
        var asset = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRShared/NPCs.txt"), typeof(TextAsset), false, false, true) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("LoadNPCsAsset() _NPCsAsset is null!!");
            return null;
        }

        NPCsAsset = asset;
        return JsonMapper.ToObject(NPCsAsset.text);
    }

    public JsonData LoadMobsAsset()
    {
        var asset = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRShared/mobs.txt"), typeof(TextAsset), false, false, true) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("LoadMobsAsset() _mobsAsset is null!!");
            return null;
        }
        var result = JsonMapper.ToObject(asset.text);
        // Only the parsed JsonData is returned and no field keeps the asset, so it is destroyed
        // immediately after parsing.
        DestroyImmediate(asset);
        return result;
    }
    
    public JsonData LoadWorldNameAsset()
    {
        var asset = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRShared/worldname.txt"), typeof(TextAsset), false, false, true) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("LoadWorldNameAsset() _worldNameAsset is null!!");
            return null;
        }

        WorldNameAsset = asset;
        return JsonMapper.ToObject(WorldNameAsset.text);
    }
    
    /// <summary>
    /// Only drops the field reference; this method does not destroy the TextAsset.
    /// </summary>
    public void DisposeNPCsAsset()
    {
        NPCsAsset = null;
        Debug.LogWarning("DisposeNPCsAsset() OK");
    }
    
    public void DisposeWorldNameAsset()
    {
        WorldNameAsset = null;
        Debug.LogWarning("DisposeWorldNameAsset() OK");
    }

    /// <summary>
    /// Loads the XDT asset through LoadCustom, passes the parsed root to process (a null process is
    /// skipped) and then empties the JSON with Clear and Nuke, so process must not keep the data
    /// for later use.
    /// </summary>
    public void ProcessXDTAsset(Action<JsonData> process)
    {
        XDTAsset = AssetLoader.LoadCustom("FFRShared/xdtdatas.txt", typeof(TextAsset), false, true) as TextAsset;
        if (XDTAsset == null)
        {
            Debug.LogError("ProcessXDTAsset() _XDTAsset is null!!");
            return;
        }
        
        var datas = JsonMapper.ToObject(XDTAsset.text);
        process?.Invoke(datas);
        
        datas.Clear();
        datas.Nuke();
        datas = null;
        DestroyImmediate(XDTAsset);
        DongLoader.ms_Singleton.StartCoroutine(DongLoader.ms_Singleton.PerformGarbageCollect());
    }
    
    /// <summary>
    /// Destroys whatever XDTAsset currently references and queues a garbage collection on the
    /// DongLoader singleton.
    /// </summary>
    public void DisposeXDTAsset()
    {
        DestroyImmediate(XDTAsset);
        DongLoader.ms_Singleton.StartCoroutine(DongLoader.ms_Singleton.PerformGarbageCollect());
        Debug.LogWarning("DisposeXDTAsset() OK");
    }
    
    /// <summary>
    /// Supports int, string, float, double and bool, plus arrays of these converted element by
    /// element. Any other type, or a JSON scalar given for an array field, raises
    /// NotSupportedException. That exception, and every other conversion error, is rethrown wrapped
    /// in an InvalidOperationException.
    /// </summary>
    private static object ConvertJsonValue(Type targetType, JsonData jsonValue)
    {
        if (jsonValue == null)
            return null;
        
        try
        {
            // A JSON int is used as it is; anything else goes through its text, so the string "12"
            // becomes 12 and "abc" throws a FormatException that the catch wraps.
            if (targetType == typeof(int))
                return jsonValue.IsInt ? (int)jsonValue : Convert.ToInt32(jsonValue.ToString());
            
            if (targetType == typeof(string))
                return jsonValue.ToString();
            
            // A JSON double 1.5 narrows to 1.5f and an int 3 widens to 3f; any other kind is
            // parsed from its text.
            if (targetType == typeof(float))
            {
                if (jsonValue.IsDouble) return (float)(double)jsonValue;
                if (jsonValue.IsInt) return (float)(int)jsonValue;
                return float.Parse(jsonValue.ToString());
            }
            
            if (targetType == typeof(double))
            {
                if (jsonValue.IsDouble) return (double)jsonValue;
                if (jsonValue.IsInt) return (double)(int)jsonValue;
                return double.Parse(jsonValue.ToString());
            }
            
            if (targetType == typeof(bool))
                return jsonValue.IsBoolean ? (bool)jsonValue : bool.Parse(jsonValue.ToString());
            
            // Handle array types
            if (targetType.IsArray && jsonValue.IsArray)
            {
                var elementType = targetType.GetElementType();
                var array = Array.CreateInstance(elementType, jsonValue.Count);
                for (var i = 0; i < jsonValue.Count; i++)
                {
                    array.SetValue(ConvertJsonValue(elementType, jsonValue[i]), i);
                }
                return array;
            }
            
            throw new NotSupportedException($"Type '{targetType}' is not supported.");
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Failed to convert value '{jsonValue}' to type '{targetType}': {ex.Message}", ex);
        }
    }
    
    /// <summary>
    /// Fields come from typeof(T), the static type, and not from the runtime type of targetObject.
    /// A field with no matching key keeps its current value. A failed conversion only logs a
    /// warning and skips that one field.
    /// </summary>
    public void AssignFieldsFromJson<T>(T targetObject, JsonData sourceData)
    {
        if (sourceData == null)
            return;
            
        // When RawObject is null, no field is assigned.
        var rawData = sourceData.RawObject;
        if (rawData == null)
            return;
            
        var instanceFields = GetFields(typeof(T));
        foreach (var field in instanceFields)
        {
            if (rawData.TryGetValue(field.Name, out var fieldData))
            {
                try
                {
                    var convertedValue = ConvertJsonValue(field.FieldType, fieldData);
                    field.SetValue(targetObject, convertedValue);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning($"Failed to set field '{field.Name}': {ex.Message}");
                }
            }
        }
    }
    
    /// <summary>
    /// Null or empty input gives an empty array. Otherwise the result always has jsonData.Count
    /// slots. A slot whose construction or filling throws is reported to errorCallback and stays
    /// default, which is null for reference types.
    /// </summary>
    public T[] LoadJsonDataToArray<T>(JsonData jsonData, Action<Exception> errorCallback) where T : new()
    {
        if (jsonData == null || jsonData.Count == 0)
            return new T[0];
        
        var result = new T[jsonData.Count];
        for (var i = 0; i < jsonData.Count; i++)
        {
            try
            {
                var obj = new T();
                AssignFieldsFromJson(obj, jsonData[i]);
                result[i] = obj;
            }
            catch (Exception ex)
            {
                errorCallback?.Invoke(ex);
            }
        }
        return result;
    }
}
