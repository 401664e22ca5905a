// Stand-in for the Unity engine (the host): Material. Keeps its colours, textures and values by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        // A material always has a shader: the engine's default (Diffuse) when none is given.
        public Shader shader = Shader.Find("Diffuse");
        public Material(Shader shader) { if (shader != null) this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; foreach (var kv in source.values) values[kv.Key] = kv.Value; } }
        /// <summary>
        /// The contents string is ignored and the default shader is kept, whereas Unity builds the
        /// material's shader from that source text.
        /// </summary>
        public Material(string contents) { }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public int renderQueue = 2000;
        T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) ? (T)v : fallback; }
        public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetVector(string propertyName, Vector4 vector) { values[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { values[propertyName + "_ST.offset"] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string propertyName, Vector2 scale) { values[propertyName + "_ST.scale"] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST.scale", Vector2.one); }
        /// <summary>
        /// Gives true only for properties set on this instance, whereas Unity answers from the
        /// shader's declared properties whether or not they were set.
        /// </summary>
        public bool HasProperty(string propertyName) { return values.ContainsKey(propertyName); }
        public void SetTexturePivot(string name, Vector2 value) { values[name + "#pivot"] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { values[name] = value; }
        public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
        /// <summary>
        /// Always reports success and renders nothing, whereas Unity activates the pass for the
        /// next draw and can return false.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }
}
