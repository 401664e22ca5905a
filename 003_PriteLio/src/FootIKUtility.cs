using UnityEngine;

public class FootIKUtility {
    // Function to adjust foot position to match ground
    public static void AdjustFootToGround(Transform foot, LayerMask groundLayer, float footHeight, float raycastDistance) {
        RaycastHit hit;
        // Starting 0.5 above the foot lets the downward ray still hit ground that is slightly
        // above the foot.
        Vector3 rayOrigin = foot.position + Vector3.up * 0.5f; // Raise raycast origin slightly above the foot

        // Cast a ray downwards from the foot position to the ground
        if (Physics.Raycast(new Ray(rayOrigin, Vector3.down), out hit, raycastDistance, groundLayer)) {
            // Adjust foot height to match ground height
            foot.position = hit.point + Vector3.up * footHeight; // Position foot slightly above the ground

            // Optional: Rotate foot to match ground normal
            foot.rotation = Quaternion.Slerp(foot.rotation, Quaternion.FromToRotation(Vector3.up, hit.normal) * foot.rotation, Time.deltaTime * 10f);
        }
    }
}
