// Stand-in for the Unity engine (the host): LayerMask.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }
        public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : -1; }
        public static string LayerToName(int layer) { return layer == 0 ? "Default" : ""; }
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
    }
}
