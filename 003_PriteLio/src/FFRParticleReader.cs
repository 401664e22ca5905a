/*
 * Applies particle settings stored as key = value text lines to an FFRParticleSystem. The first
 * request for a resource path loads and parses the text into a cached list of settings. Each
 * setting is either a public field set through reflection or one colour stop of the colorGradient
 * or trailColor gradient. Later requests for the same path reuse the list and only apply it.
 * Materials are loaded once while parsing, but a meshFilter entry keeps only an object name, which
 * is looked up in the scene on every apply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class FFRParticleReader
{
	private enum SettingType { Field, Gradient }

	private class CachedSetting
	{
		public SettingType Type;
		public FieldInfo Field;
		public object Value;
		public string GradientTarget; // "colorGradient" or "trailColor"
		public int GradientIndex;
		public Color GradientColor;
	}

    /// <summary>
    /// Keyed by resource path; only completed parses are stored, so a missing text asset is tried
    /// again on the next call.
    /// </summary>
    private static readonly Dictionary<string, List<CachedSetting>> _settingsCache = new Dictionary<string, List<CachedSetting>>();

    public static bool ApplySettingsFromResource(string resourcePath, FFRParticleSystem target)
    {
        if (target == null || string.IsNullOrEmpty(resourcePath)) return false;

        List<CachedSetting> cached;
        if (!_settingsCache.TryGetValue(resourcePath, out cached))
        {
            TextAsset txtAsset = AssetLoader.LoadCustom(resourcePath, typeof(TextAsset), true, false) as TextAsset;
            if (txtAsset == null)
            {
                Debug.LogError("textAsset == null path: " + resourcePath);
                return false;
            }

            cached = new List<CachedSetting>();
            // Splitting on both break characters and removing empty entries handles both \n and
            // \r\n line endings.
            string[] lines = txtAsset.text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            
            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (string.IsNullOrEmpty(line) || line.StartsWith("FFR PARTICLE SETTINGS EXPORT") || 
                    line.StartsWith("GameObject:") || line.StartsWith("Exported:") || line.StartsWith("----")) continue;

                int idx = line.IndexOf('=');
                // A line with no '=' or with '=' first has no key and is skipped; only the first
                // '=' splits, so a value may contain more.
                if (idx <= 0) continue;

                string key = line.Substring(0, idx).Trim();
                string val = line.Substring(idx + 1).Trim();

                // E.g. colorGradient.color3 = 1,0.5,0,1 becomes a gradient setting for
                // colorGradient stop 3 with that colour.
                if (key.StartsWith("colorGradient.color") || key.StartsWith("trailColor.color"))
                {
                    CachedSetting setting = new CachedSetting();
                    setting.Type = SettingType.Gradient;
                    setting.GradientColor = ParseColor(val);
                    setting.GradientTarget = key.StartsWith("colorGradient") ? "colorGradient" : "trailColor";
                    
                    // The stop index comes from the key's last character; a key ending in anything
                    // but 1 to 5 keeps index 0, which ApplyGradientColor ignores.
                    if (key.EndsWith("1")) setting.GradientIndex = 1;
                    else if (key.EndsWith("2")) setting.GradientIndex = 2;
                    else if (key.EndsWith("3")) setting.GradientIndex = 3;
                    else if (key.EndsWith("4")) setting.GradientIndex = 4;
                    else if (key.EndsWith("5")) setting.GradientIndex = 5;
                    
                    cached.Add(setting);
                }
                else
                {
                    // Keys that are not public instance fields of FFRParticleSystem are dropped
                    // without notice.
                    FieldInfo field = typeof(FFRParticleSystem).GetField(key, BindingFlags.Public | BindingFlags.Instance);
                    if (field != null)
                    {
                        object parsedVal = null;
                        if (key == "particleMaterial" || key == "trailMaterial")
                        {
                            // The value null leaves parsedVal null, so the setting is dropped and
                            // the field keeps its current material.
                            if (val != "null")
                                parsedVal = AssetLoader.LoadCustom("FFREffect/Materials/" + val + ".mat", typeof(Material), true, true) as Material;
                        }
                        else if (key == "meshFilter")
                        {
                            if (val != "null")
                            {
                                // The mesh object name is cached, and the object is looked up by
                                // name in the scene each time settings are applied.
                                parsedVal = val;
                            }
                        }
                        else
                        {
                            parsedVal = TryParseValue(field.FieldType, val);
                        }

                        // A value that failed to parse is dropped; a parsed false or 0 is still a
                        // non-null box and is kept.
                        if (parsedVal != null)
                        {
                            CachedSetting setting = new CachedSetting();
                            setting.Type = SettingType.Field;
                            setting.Field = field;
                            setting.Value = parsedVal;
                            cached.Add(setting);
                        }
                    }
                }
            }
            _settingsCache[resourcePath] = cached;
        }

        for (int i = 0; i < cached.Count; i++)
        {
            CachedSetting setting = cached[i];
            if (setting.Type == SettingType.Field)
            {
                if (setting.Field.Name == "meshFilter")
                {
                    // GameObject.Find returns only active objects; if none has that name, the
                    // field keeps its value.
                    GameObject go = GameObject.Find((string)setting.Value);
                    if (go != null)
                        setting.Field.SetValue(target, go.GetComponent(typeof(MeshFilter)) as MeshFilter);
                }
                else
                    setting.Field.SetValue(target, setting.Value);
            }
            else if (setting.Type == SettingType.Gradient)
            {
                // A missing gradient is created with default stops first, so stops the file does
                // not set keep their defaults.
                FFRParticleColorGradient grad = (setting.GradientTarget == "colorGradient") ? target.colorGradient : target.trailColor;
                if (grad == null)
                {
                    grad = new FFRParticleColorGradient();
                    if (setting.GradientTarget == "colorGradient") target.colorGradient = grad;
                    else target.trailColor = grad;
                }
                ApplyGradientColor(grad, setting.GradientIndex, setting.GradientColor);
            }
        }

        return true;
    }

    private static void ApplyGradientColor(FFRParticleColorGradient grad, int index, Color c)
    {
        switch (index)
        {
            case 1: grad.color1 = c; break;
            case 2: grad.color2 = c; break;
            case 3: grad.color3 = c; break;
            case 4: grad.color4 = c; break;
            case 5: grad.color5 = c; break;
        }
    }

    private static Color ParseColor(string value)
    {
        string[] parts = value.Split(',');
        // Anything other than four comma-separated parts gives white; a part that is not a number
        // throws out of the whole apply call before the path is cached.
        if (parts.Length == 4)
            return new Color(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
        return Color.white;
    }

    private static object TryParseValue(Type type, string value)
    {
        try
        {
            // Only true, in any letter case, gives true; every other value gives false.
            if (type == typeof(bool)) return value.ToLower() == "true";
            if (type == typeof(int)) return int.Parse(value);
            if (type == typeof(float)) return float.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(string)) return value;
            if (type == typeof(Vector3))
            {
                string[] parts = value.Split(',');
                // A Vector3 needs exactly three parts, e.g. 0,1.5,0; other counts fall through and
                // return null.
                if (parts.Length == 3) return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
            }
            // Enum names must match case, since Enum.Parse is called without ignoreCase.
            if (type.IsEnum) return Enum.Parse(type, value);
        }
        catch {}
        // Any parse exception ends here as null, which the caller treats as a value to skip.
        return null;
    }
}
