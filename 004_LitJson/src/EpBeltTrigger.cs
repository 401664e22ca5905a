/*
 * An EpTrigger with a speed, a waypoint count and head and tail waypoints.
 */
using UnityEngine;

public class EpBeltTrigger : EpTrigger
    {
	public float speed;
	public int waypointCount;
	public Waypoint head;
	public Waypoint tail;
}
