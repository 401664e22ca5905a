// Stand-in for the Unity engine (the host): ScriptableObject, keeping the values that are set and simulating nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(System.Type type) { return (ScriptableObject)System.Activator.CreateInstance(type); }
        /// <summary>By class name, as the engine finds script classes in the loaded assemblies.</summary>
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (System.Reflection.Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                System.Type t = a.GetType(className);
                if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            }
            return null;
        }
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }
}
