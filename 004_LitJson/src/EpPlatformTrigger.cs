/*
 * Moves an element back and forth, around half-circles, through spins or along a looping waypoint
 * path, driven by the inherited timer. Start records the initial pose and derived distances, then
 * launches a coroutine. The coroutine registers with a parent synchronizer, finds a follower
 * trigger and keeps checking whether the player is near enough to move. Each Update calls MovePath
 * for path types, or MoveToTo or MoveToFrom according to firstStep. Those two ping-pong the timer
 * between 0 and 1 and hand over to each other at the ends, and the follower then copies the pose.
 */
using UnityEngine;
using System.Collections;

public class EpPlatformTrigger : EpTrigger
{
	/// <summary>
	/// Base radius for the proximity check; the coroutine takes the smaller of this and the
	/// graphics cull distance, then adds moveLength.
	/// </summary>
	private static int	updateTransformDistance = 80;

	public Vector3 from;
	private Vector3 worldFrom;
	public Vector3 to;
	private Vector3 worldTo;
	
	public float velocity;
	public float spinvelocity;

	
	public enum MoveType
	{
		Line = 0,
		xCurve,
		zCurve,
		yCurve,
		xRotate,
		zRotate,
		xRotate_Move,
		zRotate_Move,
		Line_Path,
		xRotate_Path,
		zRotate_Path,
		// Names the callers use.
		Linear = Line,
		Rotating = xRotate,
		RotatingTilting = xRotate_Move
	}

	// temp variables for micro calculation
	public MoveType moveType;
	private Vector3 initialPosition;
	private Quaternion initialRotation;
	private Vector3 center;
	
	public EpTrigger targetElementTrigger;
	public int targetElementId;
	
	// variables for optimization
	public int waypointCount;
	public Waypoint head;
	public Waypoint tail;
	private float moveLength;
	private Transform playerTransform;
	private static Transform Player = null;
	
	public static void SetPlayer( Transform tr )
	{
		Player = tr;
	}
	
	/// <summary>
	/// Set in Start; before that every Move method returns at once.
	/// </summary>
	private bool bInitPosition = false;		
	
	void Awake()
	{
		
	}

	void Start()
	{
		updateTransformPosition = true;
		bInitPosition = true;
		
		initialPosition = transform.position;
		initialRotation = transform.rotation;
		
		// Half the from-to displacement, used as the centre offset of the curve types. For
		// example, from (0,0,0) to (0,0,10) gives (0,0,5), with moveLength 10 and radius 5.
		center = (to - from) * 0.5f;
		moveLength = Vector3.Distance(to, from);

		Vector3 tmpVec = to - from;
		// Displacement rotated into world space; line and _Move types add it, scaled by the eased
		// timer, to initialPosition.
		worldTo = initialRotation * tmpVec;
		
		// A Line shorter than 0.01 stays inactive and never starts the coroutine, so it never
		// registers with the synchronizer.
		if(moveLength < 0.01f && moveType == EpPlatformTrigger.MoveType.Line)
		{	
			activated = false;
			return;
		}
		
		
		StartCoroutine("LocatePlayerCharacter");		
	}	

	IEnumerator LocatePlayerCharacter()
	{		
        if(transform.parent)
		{
			EpSynchronizer es = (transform.parent.GetComponent(typeof(EpSynchronizer))) as EpSynchronizer;
			if(!es.CheckEpTrigger(this))
				es.AddEpTrigger(this);
		}
			
		// Zero means no follower; otherwise the first EpTrigger found with that objectId is made
		// to copy this element's pose.
		if(targetElementId != 0)
		{
			Object[] epTriggers = FindObjectsOfType(typeof(EpTrigger));
			foreach(Object et in epTriggers)
			{
				EpTrigger tmp = (EpTrigger)et;
				if(tmp.objectId == targetElementId)
				{
					targetElementTrigger = tmp;
					break;
				}
			}			
		}
		 
		// Polls once a second until SetPlayer has supplied the shared player transform.
		while(Player == null)
		{
			yield return new WaitForSeconds(1f);	
		}
		
		playerTransform = Player;
		while(this != null)
		{
			if(playerTransform != null)
			{ 		
				// For example, cull 60 and moveLength 10 give a 70-unit radius. Beyond it the
				// timer still advances, but the transform is not moved.
				updateTransformPosition = Vector3.Distance(transform.position, playerTransform.position) < Mathf.Min(cnOption.graphicOption.GetDefaultObjectCull(), updateTransformDistance) + moveLength ;  
			} else
			{
				playerTransform = Player;
			}
			
			yield return new WaitForSeconds(2);
		}	
	}	
	
	void Update()
	{
		if(activated)
		{
			// Path types loop in one direction and ignore firstStep; all other types ping-pong
			// between the two direction methods.
			if(moveType == MoveType.Line_Path || moveType == MoveType.xRotate_Path || moveType == MoveType.zRotate_Path)
				MovePath(Time.deltaTime);
			else if (firstStep)
				MoveToTo(Time.deltaTime);
			else
				MoveToFrom(Time.deltaTime);
			
			if(targetElementTrigger)
			{
				targetElementTrigger.transform.position = transform.position;
				targetElementTrigger.transform.rotation = transform.rotation;
			}
		}
	}
	
	Waypoint GetWayPoint( int idx )
	{
		Waypoint wp = head;

		for( int i=0;i<idx;i++ )
			wp = wp.next ;

		return wp ;
	}
	
	/// <summary>
	/// Splits 0..1 into waypointCount equal slices, each blending one waypoint into the next. For
	/// example, with 4 waypoints and fTime 0.6: slice 0.25, iStart 2, fLerp 0.4, giving 60% of
	/// waypoint 2 plus 40% of waypoint 3.
	/// </summary>
	Vector3 GetLerpPosition( float fTime )
	{
		float fStart = 1.0f / waypointCount ;

		// timer는 0 ~ 1까지의 실수이다.
		int iStart = ((int)(fTime/fStart));

		float fLerp = (fTime-fStart*iStart)/fStart;

		Waypoint wp = GetWayPoint( iStart );
		
		// 다음 위치가 없다면 마지막 위치.. 
		Vector3 pos = wp.point;

		if(wp.next)
			pos = pos * (1.0f -fLerp) + wp.next.point * fLerp;
		
		return pos;
	}
	
	public void MovePath( float fTime )
	{		
		if(!bInitPosition) return;
		
		// The timer wraps instead of reflecting, so 1.03 becomes 0.03 and the path restarts at
		// head.
		timer += fTime * velocity; 
		
		if(timer > 1)
		{
			timer--;
		}
		
		if(updateTransformPosition)
		{	
			if(moveType == MoveType.xRotate_Path)
			{
				// timer times 360 degrees times spinvelocity, so timer 0.5 with spinvelocity 1 is
				// 180 degrees about local x.
				float yaw = timer * Mathf.PI * 2 * Mathf.Rad2Deg * spinvelocity;
				transform.rotation = initialRotation * Quaternion.Euler(yaw, 0, 0);
			}
			else if(moveType == MoveType.zRotate_Path)
			{
				float yaw = timer * Mathf.PI * 2 * Mathf.Rad2Deg * spinvelocity;
				transform.rotation = initialRotation * Quaternion.Euler(0, 0, yaw);
			}
			
			Vector3 pos = GetLerpPosition(timer);
						
			// Path points are offsets from the start pose, scaled by localScale.x and rotated by
			// the initial rotation.
			worldTo = initialRotation * (pos*transform.localScale.x);
			Vector3 nextPosition = initialPosition + worldTo;
			rigidbody.MovePosition(nextPosition);
		}
	}
	
	public void MoveToTo( float fTime )
	{
		if(!bInitPosition) return;
		
		timer += fTime * velocity;	
		
		// Overshoot is reflected, so 1.1 becomes 0.9. MoveToFrom(0) then places the element on the
		// return leg this same frame without moving the timer.
		if(timer >= 1)
		{
			timer = 2 - timer;
			firstStep = false;
			MoveToFrom(0);
			return;
		}
		
		// The end check runs first, so the ping-pong keeps time even while the player is out of
		// range.
		if(!updateTransformPosition) return;
		
		Vector3 nextPosition = transform.position;
		 
		if(moveType == MoveType.xCurve)
		{	
			nextPosition.x = 0;
			// The angle runs from pi/2 at timer 0 to 3pi/2 at timer 1. This traces a half-circle
			// of radius moveLength/2 in the local y-z plane, from +r to -r in y around center.
			nextPosition.y = Mathf.Sin((timer)*Mathf.PI + Mathf.PI/2);
			nextPosition.z = Mathf.Cos((timer)*Mathf.PI + Mathf.PI/2);
			
			float radius = moveLength * 0.5f;
			
			nextPosition *= radius;
			nextPosition += center;
			
			nextPosition = initialRotation * (nextPosition*transform.localScale.x) + initialPosition;
		}
		else if(moveType == MoveType.yCurve)
		{
			nextPosition.y = 0;
			nextPosition.x = Mathf.Sin((timer)*Mathf.PI + Mathf.PI/2);
			nextPosition.z = Mathf.Cos((timer)*Mathf.PI + Mathf.PI/2);
			
			float radius = moveLength * 0.5f;
			
			nextPosition *= radius;
			nextPosition += center;
			
			nextPosition = initialRotation * (nextPosition*transform.localScale.x) + initialPosition;
		}
		else if(moveType == MoveType.zCurve)
		{
			nextPosition.z = 0;
			nextPosition.x = Mathf.Sin((timer)*Mathf.PI + Mathf.PI/2);
			nextPosition.y = Mathf.Cos((timer)*Mathf.PI + Mathf.PI/2);
			
			float radius = moveLength * 0.5f;
			
			nextPosition *= radius;
			nextPosition += center;
			
			nextPosition = initialRotation * (nextPosition*transform.localScale.x) + initialPosition;
		}
		else if(moveType == MoveType.xRotate || moveType == MoveType.xRotate_Move)
		{
			// Eased timer, clamped to 0..1, slow near both ends and nearly twice as fast mid-way:
			// 0.25 becomes 0.10, 0.5 stays 0.5, and 0.75 becomes 0.90.
			float delayedTimer = Mathf.Max(0, Mathf.Min(1, timer - Mathf.Sin (timer*Mathf.PI * 2) * 0.15f));
			// The eased timer times 180 degrees times spinvelocity, so spinvelocity 1 turns half a
			// revolution per leg.
			float yaw = delayedTimer * Mathf.PI * Mathf.Rad2Deg * spinvelocity;
			transform.rotation = initialRotation * Quaternion.Euler(yaw, 0, 0);
			
			if(moveType == MoveType.xRotate_Move)
				nextPosition = new Vector3(initialPosition.x + worldTo.x * delayedTimer, 
											initialPosition.y + worldTo.y * delayedTimer,
											initialPosition.z + worldTo.z * delayedTimer);			
		}
		else if(moveType == MoveType.zRotate || moveType == MoveType.zRotate_Move)
		{
			float delayedTimer = Mathf.Max(0, Mathf.Min(1, timer - Mathf.Sin (timer*Mathf.PI * 2) * 0.15f));
			float yaw = delayedTimer * Mathf.PI * Mathf.Rad2Deg * spinvelocity;
			transform.rotation = initialRotation * Quaternion.Euler(0, 0, yaw);
			
			if(moveType == MoveType.zRotate_Move)
				nextPosition = new Vector3(initialPosition.x + worldTo.x * delayedTimer, 
											initialPosition.y + worldTo.y * delayedTimer,
											initialPosition.z + worldTo.z * delayedTimer);			
		}
		else
		{
			float delayedTimer = Mathf.Max(0, Mathf.Min(1, timer - Mathf.Sin (timer*Mathf.PI * 2) * 0.15f));
			Vector3 nextWorldTo = new Vector3(initialPosition.x + worldTo.x * delayedTimer, 
											initialPosition.y + worldTo.y * delayedTimer,
											initialPosition.z + worldTo.z * delayedTimer);
											
			nextPosition = nextWorldTo;
		}

		rigidbody.MovePosition(nextPosition);
	}
	
	public void MoveToFrom(float fTime)
	{	
		if(!bInitPosition) return;

		timer -= fTime * velocity;	
		
		// Undershoot is reflected, so -0.05 becomes 0.05, and the forward leg resumes.
		if(timer <= 0)
		{
			timer = 0- timer;
			firstStep = true;			
			MoveToTo(0);
			return;
		}
		
		if(!updateTransformPosition) return;
			
		Vector3 nextPosition = transform.position;

		if(moveType == MoveType.xCurve)
		{	
			nextPosition.x = 0;
			// As the timer falls from 1 to 0, the angle goes from 3pi/2 to 5pi/2, which covers the
			// other half-circle. The two legs together make a full loop: at timer 0.5 this leg is
			// at z = +r, while the forward leg is at z = -r.
			nextPosition.y = Mathf.Sin(2*Mathf.PI - timer*Mathf.PI + Mathf.PI/2);
			nextPosition.z = Mathf.Cos(2*Mathf.PI - timer*Mathf.PI + Mathf.PI/2);
			
			float radius = moveLength * 0.5f;
			
			nextPosition *= radius;
			nextPosition += center;			

			nextPosition = initialRotation * (nextPosition*transform.localScale.x) + initialPosition;
		}
		else if(moveType == MoveType.yCurve)
		{
			nextPosition.y = 0;
			nextPosition.x = Mathf.Sin(2*Mathf.PI - timer*Mathf.PI + Mathf.PI/2);
			nextPosition.z = Mathf.Cos(2*Mathf.PI - timer*Mathf.PI + Mathf.PI/2);
			
			float radius = moveLength * 0.5f;
			
			nextPosition *= radius;
			nextPosition += center;

			nextPosition = initialRotation * (nextPosition*transform.localScale.x) + initialPosition;
		}
		else if(moveType == MoveType.zCurve)
		{
			nextPosition.z = 0;
			nextPosition.x = Mathf.Sin(2*Mathf.PI - timer*Mathf.PI + Mathf.PI/2);
			nextPosition.y = Mathf.Cos(2*Mathf.PI - timer*Mathf.PI + Mathf.PI/2);
			
			float radius = moveLength * 0.5f;
			
			nextPosition *= radius;
			nextPosition += center;
			
			nextPosition = initialRotation * (nextPosition*transform.localScale.x) + initialPosition;
		}
		else if(moveType == MoveType.xRotate || moveType == MoveType.xRotate_Move)
		{
			float delayedTimer = Mathf.Max(0, Mathf.Min(1, timer - Mathf.Sin (timer*Mathf.PI * 2) * 0.15f));
			// The yaw runs from -180*spinvelocity back to 0. With spinvelocity 1, -180 and +180
			// are the same orientation, so the spin carries on in one direction.
			float yaw = -delayedTimer * Mathf.PI * Mathf.Rad2Deg  * spinvelocity;
			transform.rotation = initialRotation * Quaternion.Euler(yaw, 0, 0);
			
			if(moveType == MoveType.xRotate_Move)
				nextPosition = new Vector3(initialPosition.x + worldTo.x * delayedTimer, 
											initialPosition.y + worldTo.y * delayedTimer,
											initialPosition.z + worldTo.z * delayedTimer);			
		}
		else if(moveType == MoveType.zRotate || moveType == MoveType.zRotate_Move)
		{
			float delayedTimer = Mathf.Max(0, Mathf.Min(1, timer - Mathf.Sin (timer*Mathf.PI * 2) * 0.15f));
			float yaw = -delayedTimer * Mathf.PI * Mathf.Rad2Deg * spinvelocity;
			transform.rotation = initialRotation * Quaternion.Euler(0, 0, yaw);
			
			if(moveType == MoveType.zRotate_Move)
				nextPosition = new Vector3(initialPosition.x + worldTo.x * delayedTimer, 
											initialPosition.y + worldTo.y * delayedTimer,
											initialPosition.z + worldTo.z * delayedTimer);			
		}
		else
		{
			float delayedTimer = Mathf.Max(0, Mathf.Min(1, timer - Mathf.Sin (timer*Mathf.PI * 2) * 0.15f));
			Vector3 nextWorldFrom = new Vector3(initialPosition.x + worldTo.x * delayedTimer, 
											initialPosition.y + worldTo.y * delayedTimer,
											initialPosition.z + worldTo.z * delayedTimer);
			
			nextPosition = nextWorldFrom;
		}
		
		rigidbody.MovePosition(nextPosition);
	}


}
