/*
 * Moves a craft across a planet's mesh collider and computes point-mass gravity for two bodies.
 * Step calls GroundRadius at the current direction and at the proposed next direction to find the
 * ground height. It then refuses steps up that are too high, and either snaps the craft to the
 * ground or integrates radial velocity using GravityAt. SelectBody and Gravity reuse GravityAt. A
 * collider named NS_MarsSurface selects body 1, and any other collider selects body 0.
 */
using System;
using UnityEngine;

/// <summary>
/// Craft-scale point-mass gravity and authored-collider traction for
/// the two planets.
/// </summary>
public static class NebulaPlanetKinematics {
    public static Vector3 Center { get { return new Vector3(8704f, 500f, 512f); } }
    public static float SurfaceGravity { get { return 1.62f; } }

    public static float GroundRadius(MeshCollider surface, Vector3 up) {
        RaycastHit hit;
        var center = surface != null ? surface.transform.position : Center;
        var body = surface != null && surface.name == "NS_MarsSurface" ? 1 : 0;
        var outer = NebulaSpaceDefinition.Radius(body);
        // The ray starts 50 units above the outer radius and runs 100 units, so ground is found
        // only within 50 units of that radius. A miss throws instead of returning a default.
        if (surface == null || !surface.Raycast(new Ray(center + up * (outer + 50f), -up), out hit, 100f))
            throw new InvalidOperationException("Planet radial ground ray missed the authored collider");
        return (hit.point - center).magnitude;
    }

    /// <summary>One gravity/surface-follow integration step.</summary>
    public static Vector3 Step(MeshCollider surface, Vector3 position,
            Vector3 tangentVelocity, float dt, ref float radialVelocity,
            out bool grounded) {
        if (dt <= 0f || dt > 0.051f || float.IsNaN(radialVelocity) ||
                float.IsInfinity(radialVelocity))
            throw new ArgumentException("Invalid planet step");
        var center = surface != null ? surface.transform.position : Center;
        var r = (position - center).normalized;
        var currentRadius = (position - center).magnitude;
        var currentGround = GroundRadius(surface, r);
        // Strips the radial part of the velocity so that the motion follows the sphere.
        tangentVelocity -= r * Vector3.Dot(tangentVelocity, r);
        // Turns the direction by about v*dt/r radians. The radius is clamped to at least 1 so the
        // step cannot blow up near the center.
        var nextTangent = r + tangentVelocity * (dt / Mathf.Max(1f, currentRadius));
        var nextDir = nextTangent.normalized;
        var nextGround = GroundRadius(surface, nextDir);
        var maxTrace = Mathf.Max(0.35f, tangentVelocity.magnitude * dt * 0.8f);
        // A rise larger than maxTrace blocks the move. For example, at speed 5 and dt 0.05 the
        // trace is 0.2, so the limit becomes 0.35.
        if (nextGround - currentGround > maxTrace) {
            nextDir = r;
            nextGround = currentGround;
        }
        // The 0.031 tolerance covers the 0.03 snap offset. A drop larger than maxTrace makes the
        // craft airborne instead of snapping it down.
        grounded = radialVelocity <= 0f && currentRadius <= currentGround + 0.031f &&
            currentGround - nextGround <= maxTrace;
        if (grounded) {
            radialVelocity = 0f;
            return center + nextDir * (nextGround + 0.03f);
        }
        var clearance = currentRadius - currentGround - 0.03f;
        var body = surface != null && surface.name == "NS_MarsSurface" ? 1 : 0;
        var gravity = GravityAt(position, body);
        // Gravity is skipped while the craft rests within the snap band, so no downward velocity
        // builds up.
        if (clearance > 0.03f || radialVelocity > 0f)
            radialVelocity -= gravity * dt;
        currentRadius += radialVelocity * dt;
        grounded = radialVelocity <= 0f && currentRadius <= nextGround + 0.031f;
        if (grounded) {
            currentRadius = nextGround + 0.03f;
            radialVelocity = 0f;
        }
        return center + nextDir * currentRadius;
    }

    public static int SelectBody(Vector3 position, int previous = -1) {
        var earth = GravityAt(position, 0);
        var mars = GravityAt(position, 1);
        // Hysteresis keeps the previous body until the other body pulls more than 25% harder.
        if (previous == 0 && mars <= earth * 1.25f) return 0;
        if (previous == 1 && earth <= mars * 1.25f) return 1;
        return mars > earth ? 1 : 0;
    }

    public static float GravityAt(Vector3 position, int body) {
        var radius = NebulaSpaceDefinition.Radius(body);
        // The distance is clamped to the radius, so the pull inside a body stays at surface
        // gravity.
        var distance = Mathf.Max(radius,
            (position - NebulaSpaceDefinition.Center(body)).magnitude);
        return NebulaSpaceDefinition.Gravity(body) * radius * radius /
            (distance * distance);
    }

    public static Vector3 Gravity(Vector3 position) {
        var total = Vector3.zero;
        for (var body = 0; body < 2; ++body)
            total += (NebulaSpaceDefinition.Center(body) - position).normalized *
                GravityAt(position, body);
        return total;
    }
}
