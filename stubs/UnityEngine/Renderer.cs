/*
 * Holds renderer settings as set; material and sharedMaterial return the same object, whereas
 * Unity's material getter makes a per-renderer copy.
 */
using System.Collections.Generic;
using System.Collections;
// Stand-in for the Unity engine (the host): Renderer, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        public int lightmapIndex = -1;
        Material[] mats = { new Material((Shader)null) };
        public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; } }
        public bool isVisible { get { return enabled; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        private bool ownMaterials;
    }
}
