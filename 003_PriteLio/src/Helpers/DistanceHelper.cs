/*
 * Squared distances are returned, which avoids a square root when comparing against squared
 * thresholds, and a point can be clamped into a box.
 */
using UnityEngine;

namespace Helpers
{
    public class DistanceHelper
    {
        public static float GetSqrMagnitude(Transform originTransform, Transform targetTransform)
        {
            return (originTransform.position - targetTransform.position).sqrMagnitude;
        }

        public static float GetSqrMagnitude(Vector3 originVec, Vector3 targetRec)
        {
            return (originVec - targetRec).sqrMagnitude;
        }

        public static Vector3 ClosestPointOnBounds(Bounds bounds, Vector3 point)
        {
            // Each axis is clamped separately: bounds 0..1 with point (2, 0.5, -1) give (1, 0.5,
            // 0), and a point inside is returned unchanged.
            return new Vector3(
                Mathf.Clamp(point.x, bounds.min.x, bounds.max.x),
                Mathf.Clamp(point.y, bounds.min.y, bounds.max.y),
                Mathf.Clamp(point.z, bounds.min.z, bounds.max.z)
            );
        }
    }
}
