// Stand-in for the Unity engine (the host): LayerMask, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>Layers 0..7 are the engine's built-in names; the project names the rest by number.</summary>
    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.value = intVal; return m; }
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < names.Length; i++) if (names[i] == layerName && layerName != "") return i;
            return -1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
    }
}
