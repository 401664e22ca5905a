/*
 * Builds a scene-wide navigation graph. Every Waypoint sits in a shared static list, and each one
 * links to others that are within 80 units and in clear line of sight. Callers find the nearest
 * node with FindClosest, then step along links at random or by direction. Context-menu commands
 * rebuild the graph and toggle editor gizmos.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Ray = UnityEngine.Ray;

[Serializable]
public class Waypoint : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared by every waypoint and replaced as a whole on each rebuild.
    /// </summary>
    public static List<Waypoint> waypoints = new List<Waypoint>();
    public static bool showWaypoints = false;

    public List<Waypoint> connected = new List<Waypoint>();
    // EP triggers (ropes, platforms) walk a chain: next is the following waypoint, prev the one before, point its position.
    public Waypoint next;
    public Waypoint prev;
    public Vector3 point { get { return transform.position; } }

    public float size = 0;
    int layerMask = 1 << 8;

    public static Waypoint FindClosest(Vector3 pos) {
        Waypoint closest = null;
        // A distance of 0 means nothing has been picked yet; with an empty list the method returns
        // null.
        float distance = 0;

        foreach (var w in waypoints) {
            var d = Vector3.Distance(w.transform.position, pos);
            if (d < distance || distance == 0) {
                distance = d;
                closest = w;
            }
        }
        return closest;
    }

    public Waypoint RandomConnected() {
        // The integer Range excludes its upper bound, so every index is valid, but the list must
        // hold at least one connection.
        return connected[UnityEngine.Random.Range(0, connected.Count)];
    }

    public Waypoint NextConnected(Vector3 d) {
        // Vector3.Angle never exceeds 180, so the first connection always wins the first
        // comparison; with no connections the method returns null.
        float angle = 360;
        Waypoint go = null;
        foreach (var c in connected) {
            var a = Vector3.Angle(d, c.transform.position - transform.position);
            if (a < angle) {
                go = c;
                angle = a;
            }
        }
        return go;
    }

    public void OnDrawGizmos() {
        // showWaypoints is static, so toggling it from any one waypoint's menu shows or hides
        // gizmos for all of them.
        if (showWaypoints)
            Gizmos.DrawIcon(transform.position, "Waypoint.tif");
    }

    public void OnDrawGizmosSelected() {
        if (showWaypoints) {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(transform.position, size);

            Gizmos.color = Color.yellow;
            foreach (var c in connected) {
                if (c) Gizmos.DrawLine(transform.position, c.transform.position);
            }
        }
    }

    public void Awake() {
        RebuildWaypointConnections();
    }

    [ContextMenu("Update Waypoints")]
    public void UpdateWaypoints() {
        RebuildWaypointConnections();
    }

    [ContextMenu("Show Waypoints")]
    public void ShowWaypoints() {
        showWaypoints = true;
    }
    [ContextMenu("Hide Waypoints")]
    public void HideWaypoints() {
        showWaypoints = false;
    }

    public void RebuildWaypointConnections() {
        // The static list must be refilled before any RebuildConnected call, because each call
        // reads it to find neighbours.
        waypoints = new List<Waypoint>((Waypoint[])FindObjectsOfType(typeof(Waypoint)));
        for (int i = 0; i < waypoints.Count; i++) {
            var w = (Waypoint)waypoints[i];
            w.RebuildConnected();
        }
    }

    public void RebuildConnected() {
        connected = new List<Waypoint>();
        foreach (var other in waypoints) {
            // A neighbour must be another waypoint closer than 80 units with no collider on the
            // straight segment between them; the linecast checks every layer.
            if (other != this && Vector3.Distance(transform.position, other.transform.position) < 80 && !Physics.Linecast(transform.position, other.transform.position)) {
                connected.Add(other);
            }
        }
    }

    public void Main() {
        // Turns the mask from only layer 8 into every layer except 8.
        layerMask = ~layerMask;
    }
}
