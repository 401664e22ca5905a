/*
 * Find always returns a new Shader, while Unity returns null for an unknown name.
 */
using System.Collections.Generic;
// Stand-in for the Unity engine (the host): Shader.
namespace UnityEngine
{
    public class Shader : Object
    {
        public bool isSupported = true;
        public int renderQueue = 2000;
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public int maximumLOD = -1;
        public static void SetGlobalMatrix(string name, Matrix4x4 mat) { }
    }
}
