// Stand-in for the Unity engine (the host): LayerMask.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }
        /// <summary>The layer names: the engine's first eight, then the project's (its tag manager settings, which the start fills).</summary>
        public static readonly string[] ProjectLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(ProjectLayers, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? ProjectLayers[layer] : ""; }
    }
}
