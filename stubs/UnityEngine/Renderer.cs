// Stand-in for the Unity engine (the host): Renderer, keeping the values that are set and simulating nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public bool castShadows = true, receiveShadows = true;
        public int lightmapIndex = -1;
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        /// <summary>The renderer's own copies of its shared materials, made on first use.</summary>
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    for (int i = 0; i < sharedMaterials.Length; i++) if (sharedMaterials[i] != null) sharedMaterials[i] = new Material(sharedMaterials[i]);
                    ownMaterials = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value ?? new Material[0]; ownMaterials = true; }
        }
        public Material material
        {
            get { if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) }; return materials[0]; }
            set { materials = new Material[] { value }; }
        }
        private bool ownMaterials;
    }
}
