// Stand-in for the Unity engine (the host): Shader.
namespace UnityEngine
{
    public class Shader : Object
    {
        public bool isSupported = true;
        public int renderQueue = 2000;
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }
}
