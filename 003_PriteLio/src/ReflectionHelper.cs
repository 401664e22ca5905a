using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


public static class ReflectionHelper
{
    /// <summary>
    /// Extracts all non-null public fields of type T from the given object into a list of (value, fieldName) pairs.
    /// </summary>
    /// <typeparam name="T">The type of the fields to extract.</typeparam>
    /// <param name="target">The object to inspect.</param>
    /// <returns>List of KeyValuePairs containing field values and their names.</returns>
    public static List<KeyValuePair<T, string>> GetFieldsOfType<T>(object target)
    {
        var result = new List<KeyValuePair<T, string>>();

        if (target == null) return result;

        var fields = target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        foreach (var field in fields)
        {
            if (field.FieldType == typeof(T))
            {
                object rawValue = field.GetValue(target);
                if (rawValue != null)
                {
                    // Value-type fields are never null once boxed, so they are always included.
                    T value = (T)rawValue;
                    result.Add(new KeyValuePair<T, string>(value, field.Name));
                }
            }
        }

        return result;
    }
	
    /// <summary>
    /// Returns a list of all non-null public fields of type T from the target object.
    /// </summary>
    public static List<T> GetValuesOfType<T>(object target)
    {
        var list = new List<T>();

        if (target == null)
            return list;

        var fields = target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        foreach (var field in fields)
        {
            if (field.FieldType == typeof(T))
            {
                object rawValue = field.GetValue(target);
                if (rawValue != null)
                {
                    list.Add((T)rawValue);
                }
            }
        }

        return list;
    }
		
    /// <summary>
    /// Returns the public field of the specified name and type from the target object.
    /// </summary>
    public static T GetFieldByName<T>(object target, string fieldName)
    {
        if (target == null || string.IsNullOrEmpty(fieldName))
            return default(T);

        var field = target.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);

        if (field != null && field.FieldType == typeof(T))
        {
            object value = field.GetValue(target);
            if (value != null)
                return (T)value;
        }

        return default(T);
    }
	
	    /// <summary>
    /// Gets the value of a field or property by its name from the target object.
    /// </summary>
    public static object GetMemberValueByName(object target, string memberName)
    {
        if (target == null || string.IsNullOrEmpty(memberName))
            return null;

        var type = target.GetType();

        // Try property first
        var prop = type.GetProperty(memberName, BindingFlags.Public | BindingFlags.Instance);
        if (prop != null)
            return prop.GetValue(target, null);

        // Then try field
        var field = type.GetField(memberName, BindingFlags.Public | BindingFlags.Instance);
        if (field != null)
            return field.GetValue(target);

        return null;
    }
}
