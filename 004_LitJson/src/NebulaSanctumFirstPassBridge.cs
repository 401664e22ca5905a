/*
 * Looks up a type by name in Assembly-CSharp through reflection and calls its public static Attach
 * with the given root. A missing type or method is logged as a warning and the call returns. Any
 * exception from the lookup or the call is also logged and not rethrown, so callers continue
 * normally.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class NebulaSanctumFirstPassBridge
{
    public static void Attach(GameObject root)
    {
        try
        {
            Type renderer = Type.GetType("NebulaSanctumRendererSupport, Assembly-CSharp");
            if (renderer == null)
            {
                Debug.LogWarning("[NEBULA-REBORN] optional renderer type was not found");
                return;
            }
            MethodInfo attach = renderer.GetMethod(
                "Attach",
                BindingFlags.Static | BindingFlags.Public
            );
            if (attach == null)
            {
                Debug.LogWarning("[NEBULA-REBORN] optional renderer entry point was not found");
                return;
            }
            // An exception thrown inside Attach arrives wrapped in TargetInvocationException and
            // is logged by the catch below.
            attach.Invoke(null, new object[] { root });
        }
        catch (Exception error)
        {
            Debug.LogWarning("[NEBULA-REBORN] optional renderer failed open: " + error);
        }
    }
}
