// Stand-in for the Unity engine (the host): Shader, keeping the values that are set and simulating nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public int maximumLOD = -1;
        public bool isSupported { get { return true; } }
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s)) { s = new Shader(); s.name = name; found[name] = s; }
            return s;
        }
        public static void SetGlobalMatrix(string name, Matrix4x4 mat) { }
    }
}
