using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's object helpers as a MonoBehaviour has them, for the behaviours that stand in for
/// one: they act on the engine's objects directly.
/// </summary>
public abstract partial class CnBehaviour
{
	public static void Destroy(Object obj) { Object.Destroy(obj); }
	public static void Destroy(Object obj, float t) { Object.Destroy(obj, t); }
	public static void DestroyImmediate(Object obj) { Object.DestroyImmediate(obj); }
	public static Object Instantiate(Object original) { return Object.Instantiate(original); }
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Object.Instantiate(original, position, rotation); }
	public static T Instantiate<T>(T original) where T : Object { return Object.Instantiate(original); }
	public static void DontDestroyOnLoad(Object target) { Object.DontDestroyOnLoad(target); }
	public static Object[] FindObjectsOfType(Type type) { return Object.FindObjectsOfType(type); }
	public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfTypeAll(type); }
}
