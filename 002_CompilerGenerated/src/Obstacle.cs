using UnityEngine;

/*
Place an Obstacle class anywhere in your world on an empty gameObject
that has a collider. Size defines how close an enemy will maneuver to it.
*/

[System.Serializable]
public class Obstacle : MonoBehaviour
{
	/// <summary>
	/// The radius of the wire sphere drawn in the editor, and the length of the blocked direction
	/// ray.
	/// </summary>
	public float size;			// radius
	public bool hideBehind = true;
	public Vector3 blockedDirection;
	
	/// <summary>
	/// Static, so one context menu toggle shows or hides gizmos on every obstacle at once.
	/// </summary>
	public static bool showObstacles = false;
	public void OnDrawGizmosSelected()
	{
		if (showObstacles)
		{
			// Sphere is the "safe" portion of the obstacle, dark green for
			// obstacles that we don't hide behind.
			if (hideBehind)
				Gizmos.color = Color.green;
			else
				Gizmos.color = Color.Lerp(Color.green,Color.black,0.5f);
				
			Gizmos.DrawWireSphere(transform.position, size);
	
			// Draw backward line
			Gizmos.color = Color.red;
			
			// A zero blockedDirection means no blocked side, so no ray is drawn.
			if (blockedDirection != Vector3.zero)
				Gizmos.DrawRay(transform.position, blockedDirection.normalized*size);
		}
	}
	public void OnDrawGizmos()
	{
		if (showObstacles)
			Gizmos.DrawIcon(transform.position, "Obstacle.psd");
	}
	[ContextMenu("Show Obstacles")]
	public void ShowObstacles() { showObstacles = true; }
	[ContextMenu("Hide Obstacles")]
	public void HideObstacles() { showObstacles = false; }
}
