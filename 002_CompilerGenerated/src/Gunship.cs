using System.Collections;
using UnityEngine;

/// <summary>
/// The enemy gunship: flies a waypoint path when a spawn sequence starts it, aims its chainguns at
/// the target (or at lookAt while a path controls it), and falls when its hit points run out.
/// </summary>
[System.Serializable]
public class Gunship : MonoBehaviour
{
	public float hitPoints = 1000;
	public float speed = 10;
	public GameObject target;
	public Vector3 lookAt;
	public bool playerControl = false;
	public bool firing = false;
	public bool dead = false;
	private int path = 0;

	public void Start()
	{
		if (!target) target = GameObject.FindWithTag("Player");
	}

	public void ApplyDamage(float damage)
	{
		if (dead) return;
		hitPoints -= damage;
		if (hitPoints <= 0)
		{
			dead = true;
			firing = false;
			if (!rigidbody) gameObject.AddComponent(typeof(Rigidbody));
			rigidbody.useGravity = true;
		}
	}

	/// <summary>
	/// Flies `steps` waypoints from the closest one; a path already being flown is only replaced when forced.
	/// </summary>
	public void StartWaypointPath(int steps, bool force)
	{
		if (dead || (path != 0 && !force)) return;
		StopAllCoroutines();
		StartCoroutine(FlyPath(steps));
	}

	private IEnumerator FlyPath(int steps)
	{
		path = steps;
		playerControl = true;
		Waypoint point = Waypoint.FindClosest(transform.position);
		for (int i = 0; i < steps && point && !dead; i++)
		{
			while (!dead && (point.transform.position - transform.position).magnitude > 1)
			{
				lookAt = point.transform.position;
				transform.position = Vector3.MoveTowards(transform.position, point.transform.position, speed * Time.deltaTime);
				yield return null;
			}
			point = point.NextConnected(transform.forward);
		}
		path = 0;
		playerControl = false;
		firing = !dead;
	}
}
