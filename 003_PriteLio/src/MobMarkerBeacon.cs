using UnityEngine;

/// <summary>
/// Keeps the beacon resting on the surface below it.
/// Every half second it casts a ray down from above the beacon and
/// moves the beacon onto the nearest solid surface that is not part of itself.
/// </summary>
public class MobMarkerBeacon : CnBehaviour
{
    /// <summary>
    /// Counts down to the next ground check; starting at zero makes the first check run on the
    /// first frame.
    /// </summary>
    private float checkTimer = 0f;

    public override void Update()
    {
        checkTimer -= Time.deltaTime;
        if (checkTimer > 0f) return;
        // A check runs only when the timer reaches zero, so the beacon can float or sink for up to
        // half a second before it is corrected.
        checkTimer = 0.5f; // re-check every 0.5s forever

        Transform t = Transform;
        if (t == null) return;

        Vector3 pos = t.position;

        // Cast from well above the beacon straight down
        // Use a large distance to catch terrain at any height
        Vector3 origin = new Vector3(pos.x, pos.y + 10f, pos.z);
        // The ray starts 10 units above the beacon and reaches 60, so it covers surfaces from 10
        // above down to 50 below the beacon.
        RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.down, 60f);

        if (hits == null || hits.Length == 0) return;

        // Find the non-trigger collider closest to the beacon's height that ISN'T the beacon itself
        bool found     = false;
        // Stays at the current height unless a valid hit is found, so the position never changes
        // when every hit is filtered out.
        float bestY    = pos.y;
        float bestDist = float.PositiveInfinity;

        foreach (RaycastHit hit in hits)
        {
            Collider col = hit.collider;
            if (col == null) continue;
            if (col.isTrigger) continue;

            // Skip self and any object that IS a child of this beacon
            if (col.transform == t) continue;
            // Without this the beacon would rest on its own colliders and climb 0.1 every check.
            if (col.transform.IsChildOf(t)) continue;

            float surfY = hit.point.y;
            // Picks the hit closest in height, not the first along the ray, so a ceiling above is
            // skipped when the floor below is closer. For example, at y 5 with hits at 12 and 4,
            // the one at 4 wins.
            float dist  = Mathf.Abs(surfY - pos.y);
            if (dist < bestDist)
            {
                bestDist = dist;
                bestY    = surfY;
                found    = true;
            }
        }

        if (found)
            t.position = new Vector3(pos.x, bestY + 0.1f, pos.z);
    }
}
