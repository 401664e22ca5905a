/*
 * Tracks a point at positionOffset from this transform and smooths its velocity in LateUpdate.
 * Once the boss and its animation controller exist, FindKickables refreshes the tagged objects
 * every 0.2 seconds. Each frame, CollisionTest starts Kicked on any Kickable within radius of that
 * point while the smoothed velocity stays at or above minVelocity.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Kicker : MonoBehaviour
{
	public float damage;
	public float minVelocity;
	public Vector3 positionOffset;
	public float radius;
	public Boss boss;
	public bool onlyIfClawstrike;
	
	/// <summary>
	/// FindKickables replaces these whole every 0.2 seconds, so CollisionTest may meet destroyed
	/// entries, which it skips.
	/// </summary>
	public UnityScript.Lang.Array kickables = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array debris = new UnityScript.Lang.Array();
	
	private Vector3 lastPos;
	private Vector3 myVelocity;
	internal Vector3 GetMyVelocity() => myVelocity;
	
	public void Start()
	{
		lastPos = transform.position;
		StartCoroutine(FindKickables());
		StartCoroutine(CollisionTest());
	}
	
	
	/* Find nearby kickable objects */
	public IEnumerator FindKickables()
	{
		// Wait until both references are assigned; a radius of 0 ends the refresh loop.
		while(boss == null || boss.animationController == null)
			yield return null;
		
		while(boss != null && boss.animationController != null && radius != 0)
		{
			kickables = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Kickable"));
			debris = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Debris"));
			
			yield return new WaitForSecondsExcludingTimePause(0.2f);
		}
	}
	
	/* Test for overlaps */
	public IEnumerator CollisionTest()
	{
		Vector3 myPos;
		
		while(boss != null && boss.animationController != null && myVelocity.magnitude >= minVelocity && radius != 0)
		{
			// Don't do this while the boss is dying
			if (boss == null || boss.dead) break;
			
			// Check for hits against all nearby kickables
			else
			foreach (GameObject kickable in kickables)
			{
				// Kickable is still valid?
				if (kickable && kickable.GetComponent<Kickable>())
				{
					myPos = transform.TransformPoint(positionOffset);
					
					// Intersects?
					if (myVelocity.magnitude >= minVelocity && radius != 0 && (kickable.transform.position - myPos).magnitude <= radius)
					{
						// An overlapping kickable gets a new Kicked coroutine each frame it stays
						// in range, hit at the offset point.
						StartCoroutine(kickable.GetComponent<Kickable>().Kicked( 
						transform.TransformPoint(positionOffset), myVelocity, damage));
					}
				}
			}
			
			// Cut off if no longer kicking
			if (radius == 0 || boss.animationController == null || myVelocity.magnitude < minVelocity) {
				yield break;
			}
			
			yield return null;
		}
	}
	
	public void LateUpdate () 
	{
		if (Time.deltaTime == 0) return;
		Vector3 currentPos = transform.TransformPoint(positionOffset);
		// At 60 fps the factor deltaTime*3 is 0.05, so a sudden 10 units/s jump moves myVelocity
		// only to 0.5 after one frame.
		Vector3 velocity = (currentPos - lastPos)/Time.deltaTime;
		myVelocity = Vector3.Lerp(myVelocity, velocity, Time.deltaTime*3);
		lastPos = currentPos;
	}
	
	// Visualize collider in scene view
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1, 0.3f, 0, 1);
		Gizmos.DrawWireSphere(transform.TransformPoint(positionOffset), radius);
	}
	public void OnDrawGizmos () 
	{
		Gizmos.DrawIcon (transform.position, "Stomp.psd");
	}
}
