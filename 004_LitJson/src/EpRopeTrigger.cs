/*
 * Holds a rope as a linked chain of waypoints and answers distance queries along it. It gives the
 * total length, the point and direction at a given arc length, and the nearest on-rope point to a
 * position. Each query walks from head through next, using the waypoints' world positions.
 */
using UnityEngine;

public class EpRopeTrigger : EpTrigger {
	
	public enum eMove
	{
		eLeft = 0,
		eRight,
		eUpDown
	}
	
	public float speed;
	
	public int waypointCount;
	public int moveType;
	
	public Waypoint head;
	public Waypoint tail;

	/*
	 * 로프 총길이를 구한다.
	 */
	public float GetTotalLength()
	{
		Waypoint wp = head ;
		float fLength = 0.0f;

		while(wp != null)
		{
			if(wp.next != null)
			{
				fLength += (((Vector3)wp.transform.position) - ((Vector3)wp.next.transform.position)).magnitude;
			}
			wp = wp.next ;
		}
		
		return fLength;
	}

	/*
	 * 로프상 위치를 구한다.
	 */
	public bool GetLengthPosition( float fCurPos, float fMaxLength, ref Vector3 vRet, ref Vector3 vAngle )
	{
		Waypoint wp = head ;

		while(wp != null)
		{
			vRet = wp.transform.position;
			if(wp.next != null)
			{
				float fMagnitude = (((Vector3)wp.transform.position) - ((Vector3)wp.next.transform.position)).magnitude;
				// For example, with segments of 3 and 4 and fCurPos 5: 5-3 leaves 2, and 2-4 <= 0,
				// so the point lies 2 units into the second segment. Past the end the method
				// returns false, with vRet at the last waypoint.
				if( fCurPos-fMagnitude <= 0.0f )
				{
					// 현재 위치가 이구간에 있다.
					vAngle = (((Vector3)wp.next.transform.position) - (Vector3)wp.transform.position).normalized;
					vRet = vAngle*fCurPos+wp.transform.position;
					return true;
				}
				fCurPos -= fMagnitude;
			}
			wp = wp.next ;

		}
		return false;
	}

	/*
	 * 주어진 위치에서 가까운 방향을 찾는다.
	 */
	public bool GetNearPosition( Vector3 vPos, ref Vector3 vDirect, ref Vector3 vOutPos, ref float fLength )
	{	
		Waypoint wp = head ;

		float fBest =float.MaxValue;
		Vector3 vStart = new Vector3();
		Vector3 vEnd = new Vector3();
		bool bFind = false;

		fLength = 0.0f;
		float fRun = 0.0f;
		while(wp != null)
		{
			float fMag = (wp.transform.position-vPos).magnitude;
			// Only a waypoint nearer than the best one so far is considered.
			if(fBest > fMag)
			{
				if(wp.next != null)
				{	
					Vector3 vPoint = wp.transform.position;
					Vector3 vPoint2 = wp.next.transform.position;

					Vector3 v = vPos - vPoint ;
					Vector3 v2 = vPoint2 - vPoint ;

					float fDot = Vector3.Dot( v, v2 );
					float fDot2 = Vector3.Dot( v2, v2 );

					// A segment qualifies only if vPos projects onto it, meaning the dot product
					// is between 0 and the squared length. Among those, the segment with the
					// nearest start waypoint wins, and fLength records the arc length up to that
					// start.
					if( fDot >= 0.0f && fDot <= fDot2 )
					{
						vStart = vPoint ;
						vEnd = vPoint2 ;
						bFind = true;
						fBest = fMag;
						fLength = fRun;
					}
				}
			}	
			if(wp.next != null)
				fRun += (wp.next.transform.position - wp.transform.position).magnitude;
			wp = wp.next ;
		}

		if(!bFind)
			return false;	
			
		vDirect = (vEnd - vStart).normalized ;

		Vector3 vr = vPos - vStart ;
		Vector3 vr2 = vEnd - vStart ;

		float fVrDot = Vector3.Dot( vr, vr2 );
		float fVr2Dot = Vector3.Dot( vr2, vr2 );

		// bFind guarantees a non-negative dot product, so this branch is the exact-start case. The
		// start and end cases snap only within 1 unit.
		if( fVrDot <= 0.0f )
		{
			// 길이 비교
			fVr2Dot = (vPos - vStart).magnitude;
			if(fVr2Dot < 1.0f)
			{
				vOutPos = vStart;
				Logger.Log ("@@@@ Prev Rope Crush point Check!"+vOutPos);
				return true;
			}
		}else if(fVrDot < fVr2Dot )
		{
			// For example, with start (0,0,0), end (10,0,0) and vPos (4,2,0): the dot 40 is below
			// 100, so vOutPos is (4,0,0) and fLength grows by 4.
			vOutPos = Mathf.Abs(Vector3.Dot(vr,vDirect))*vDirect + vStart ;
			fLength += (vOutPos - vStart).magnitude;
			return true;
		}
		else if( fVrDot >= fVr2Dot )
		{
			fVr2Dot = (vPos - vEnd).magnitude;
			if(fVr2Dot < 1.0f)
			{
				vOutPos = vEnd;
				fLength += (vOutPos - vStart).magnitude;

				Logger.Log ("@@@@Next Rope Crush point Check!"+vOutPos);
				return true;
			}			
		}
		
        return false ;
	}		
}
