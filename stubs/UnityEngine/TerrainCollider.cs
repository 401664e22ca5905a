// Stand-in for the Unity engine (the host): TerrainCollider, keeping the values that are set; its one piece of
// physics is the ground height under a point, which CharacterController and the casts straight down stand on.
namespace UnityEngine
{
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;

        // The ground's height under the point when the point lies over the terrain (its data's size from the
        // terrain's corner); false when it lies outside or the collider is off.
        internal bool Ground(Vector3 point, out float y)
        {
            y = 0f;
            if (!enabled || terrainData == null || !gameObject.activeInHierarchy) return false;
            Vector3 local = point - transform.position, size = terrainData.size;
            if (local.x < 0f || local.z < 0f || local.x > size.x || local.z > size.z) return false;
            y = transform.position.y + terrainData.GetInterpolatedHeight(local.x / size.x, local.z / size.z);
            return true;
        }
    }
}
