// Stand-in for the Unity engine (the host): Material, keeping the values that are set and simulating nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
        public Material(string contents) { }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        private T Get<T>(string key, T def) { object v; return props.TryGetValue(key, out v) && v is T ? (T)v : def; }
        public bool HasProperty(string name) { return props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTextureScale(string name, Vector2 value) { props[name + "#scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "#scale", Vector2.one); }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "#offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "#offset", Vector2.zero); }
        public void SetTexturePivot(string name, Vector2 value) { props[name + "#pivot"] = value; }
        public bool SetPass(int pass) { return true; }
    }
}
