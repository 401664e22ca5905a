// Stand-in for the Unity engine (the host): ScriptableObject, keeping the values that are set and simulating nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(System.Type type) { return (ScriptableObject)System.Activator.CreateInstance(type); }
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }
}
