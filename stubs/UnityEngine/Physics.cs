// Stand-in for the Unity engine (the host): Physics. Nothing is simulated: a ray cast straight down meets a terrain's
// ground (TerrainCollider) on a layer of its mask, or the top of a box laid as ground (BoxCollider on the Terrain layer);
// a ray cast along any line meets box and sphere colliders and character controllers' capsules (the nearest); other
// casts hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int kDefaultRaycastLayers = -5;
        public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(origin, direction, out h, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(origin, direction, out h, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Raycast(origin, direction, out h, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float ground;
            if (direction.y < 0f && direction.x == 0f && direction.z == 0f)
            {
            foreach (TerrainCollider t in Object.FindObjectsOfType(typeof(TerrainCollider)))
                if ((layerMask & (1 << t.gameObject.layer)) != 0 && t.Ground(origin, out ground) && ground <= origin.y
                    && origin.y - ground <= distance && (hitInfo.collider == null || ground > hitInfo.point.y))
                    hitInfo = new RaycastHit { point = new Vector3(origin.x, ground, origin.z), normal = Vector3.up, distance = origin.y - ground, collider = t };
            foreach (BoxCollider b in Object.FindObjectsOfType(typeof(BoxCollider)))
                if (b.gameObject.layer == LayerMask.NameToLayer("Terrain") && (layerMask & (1 << b.gameObject.layer)) != 0 && b.Top(origin, out ground) && ground <= origin.y
                    && origin.y - ground <= distance && (hitInfo.collider == null || ground > hitInfo.point.y))
                    hitInfo = new RaycastHit { point = new Vector3(origin.x, ground, origin.z), normal = Vector3.up, distance = origin.y - ground, collider = b };
            }
            // Box and sphere colliders and capsules along any ray (triggers and switched-off ones not): the nearest.
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                float along;
                Vector3 normal;
                if (c.enabled && !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast(origin, direction, out along, out normal)
                    && along <= distance && (hitInfo.collider == null || along < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + direction.normalized * along, normal = normal, distance = along, collider = c };
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction); }
        public static bool Raycast(Ray ray, float distance) { return Raycast(ray.origin, ray.direction, distance); }
        public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
        /// <summary>
        /// All RaycastAll overloads return an empty array here; Unity returns every collider the
        /// ray meets.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
        /// <summary>
        /// Linecast always answers false in this stub, while Unity reports any collider between
        /// start and end.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end) { return false; }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { hitInfo = new RaycastHit(); return false; }
        /// <summary>
        /// SphereCast, CheckSphere and OverlapSphere find nothing in this stub; Unity tests them
        /// against the scene's colliders.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
        public static bool CheckSphere(Vector3 position, float radius) { return false; }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
        /// <summary>
        /// The ignore calls do nothing here; Unity stops contacts between the given colliders or
        /// layers.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
        public const int DefaultRaycastLayers = -5;
        public const int IgnoreRaycastLayer = 4;
        public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = default(RaycastHit); return false; }
    }
}
