using UnityEngine;

/// <summary>
/// A trail left behind a projectile: while `emit` is set it records a point every `interval` seconds,
/// keeping the last `length` points.
/// </summary>
[System.Serializable]
public class TimeTrail : MonoBehaviour
{
	public bool emit = true;
	public float interval = 0.05f;
	public int length = 20;
	public System.Collections.Generic.List<Vector3> points = new System.Collections.Generic.List<Vector3>();
	private float last;

	public void Update()
	{
		if (!emit || Time.time - last < interval) return;
		last = Time.time;
		points.Add(transform.position);
		if (points.Count > length) points.RemoveAt(0);
	}
}
