/*
 * Builds a new T with its parameterless constructor and copies into it every public instance
 * field, and every public instance property that can be both read and written, found by reflection
 * on typeof(T). Values are copied by plain assignment, so reference-type members end up shared
 * with the source. The one exception is a CnButton value, which DeepCloneCnButton replaces with a
 * newly built button so the two objects do not share it.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class CloneHelper
{
    /// <summary>
    /// Clones the vars and props of the base class.
    /// Only handles class and struct copying properly.
    /// </summary>
    /// <typeparam name="T">Base class</typeparam>
    /// <param name="source">The variables to get cloned</param>
    public static T Clone<T>(T source) where T : new()
    {
        if (source == null)
            throw new ArgumentNullException("source");

        // The clone is held as object so that, when T is a struct, each SetValue writes into the
        // same boxed instance that is unboxed at the return.
        object clone = new T();
        // Members are taken from typeof(T) and not from source.GetType(), so members declared only
        // on a derived runtime type are not copied.
        Type type = typeof(T);
        BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;

        // Clone fields
        FieldInfo[] fields = type.GetFields(flags);
        foreach (FieldInfo field in fields)
        {
            object value = field.GetValue(source);
            CnButton button = value as CnButton;
            if (button != null)
                field.SetValue(clone, DeepCloneCnButton(button));
            else
                field.SetValue(clone, value);
        }

        // Clone properties
        PropertyInfo[] props = type.GetProperties(flags);
        foreach (PropertyInfo prop in props)
        {
            if (prop.CanRead && prop.CanWrite)
            {
                object value = prop.GetValue(source, null);
                CnButton button = value as CnButton;
                if (button != null)
                    prop.SetValue(clone, DeepCloneCnButton(button), null);
                else
                    prop.SetValue(clone, value, null);
            }
        }

        return (T)clone;
    }

    private static CnButton DeepCloneCnButton(CnButton btn)
    {
        if (btn == null) return null;

        // The new button is built from the source's baseStyle, and the four slice borders are
        // passed in the Rect's x, y, width and height slots in that order.
        var cloned = new CnButton(
            btn.baseStyle,
            new Rect(btn.sliced.borderLeft, btn.sliced.borderRight, btn.sliced.borderTop, btn.sliced.borderBottom),
            btn.pressEffect,
            btn.ButtSound
        );

        // Clone currently active style too, if needed
        if (btn.curStyle != null)
        {
            // The GUIStyle copy constructor gives the clone its own style object, so later edits
            // to it do not reach the source button.
            cloned.curStyle = new GUIStyle(btn.curStyle);
            cloned.curStyle.normal.textColor      = btn.curStyle.normal.textColor;
			cloned.curStyle.onNormal.textColor    = btn.curStyle.onNormal.textColor;
			cloned.curStyle.hover.textColor       = btn.curStyle.hover.textColor;
			cloned.curStyle.onHover.textColor     = btn.curStyle.onHover.textColor;
			cloned.curStyle.active.textColor      = btn.curStyle.active.textColor;
			cloned.curStyle.onActive.textColor    = btn.curStyle.onActive.textColor;
			cloned.curStyle.focused.textColor     = btn.curStyle.focused.textColor;
			cloned.curStyle.onFocused.textColor   = btn.curStyle.onFocused.textColor;
        }

        return cloned;
    }
}
