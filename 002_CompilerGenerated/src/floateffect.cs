/*
 * Bobs the object along one axis between startPos and startPos - theDistance. Set ax to "x" or
 * "z"; any other value means y. The move coroutine resumes every frame and adds the frame time to
 * timer, and it steps or flips direction only once timer reaches rtimer.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class floateffect : MonoBehaviour {

	public float theSpeed=20.0f;
	public string ax="y";
	public int theDistance=4;
	/// <summary>
	/// tmin is never assigned; the lower limit is startPos - theDistance on the chosen axis.
	/// </summary>
	private int tmin ;
	private float startPos;
	private bool dir;
	private float timer=0.0F;
	public float rtimer=0.04F;
	
	public void Awake () {
		// Store the start on the axis that is moved.
		startPos = ax=="x" ? transform.position.x : (ax=="z" ? transform.position.z : transform.position.y);
			}
	
	public void Start () {
	StartCoroutine("move");
	}
			
	public IEnumerator move () {
		while(true) {
			timer = timer + Time.deltaTime;

			if (timer>=rtimer) {
switch(ax) {
	default:
			// dir true moves toward the lower limit and false moves back up to startPos. dir
			// starts false at startPos, so the first tick only flips it.
			if (dir==true) {
			if (transform.position.y<=(startPos-theDistance)) {
				dir = false;
				} else {
				// The step uses this frame's deltaTime, not the accumulated timer. With theSpeed
				// 20 and a 0.016 s frame it is 0.016 × 20 / 30 ≈ 0.0107 units.
				transform.position -= new Vector3(0, Time.deltaTime * (theSpeed/30), 0);
				}
			} else {
			if (transform.position.y>=startPos) {
				dir = true;
				} else {
				transform.position += new Vector3(0, Time.deltaTime * (theSpeed/30), 0);
				}
			}
			break;
	case "x":
			if (dir==true) {
			if (transform.position.x<=(startPos-theDistance)) {
				dir = false;
				} else {
				transform.position -= new Vector3(Time.deltaTime * (theSpeed/30), 0, 0);
				}
			} else {
			if (transform.position.x>=startPos) {
				dir = true;
				} else {
				transform.position += new Vector3(Time.deltaTime * (theSpeed/30), 0, 0);
				}
			}
			break;
	case "z":
			if (dir==true) {
			if (transform.position.z<=(startPos-theDistance)) {
				dir = false;
				} else {
				transform.position -= new Vector3(0, 0, Time.deltaTime * (theSpeed/30));
				}
			} else {
			if (transform.position.z>=startPos) {
				dir = true;
				} else {
				transform.position += new Vector3(0, 0, Time.deltaTime * (theSpeed/30));
				}
			}
			break;
	}
				timer = 0;		
			}
			yield return new WaitForSeconds(0);
			} 
	}
public void Main() {
}
}
