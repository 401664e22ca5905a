/*
 * Turns the object each frame to face the way it moved sideways since the last frame. It only
 * turns while there is movement input and the walker found on _PLAYER is not sliding.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class char_turn : MonoBehaviour 
{
	public Vector3 lastPosition;
	
	public Vector3 thisPosition;
	
	private object controlChar;
	
	private object playrc;
	
	public Transform characterMesh;
	
	public void Start()
	{
		this.playrc = GameObject.Find("_PLAYER").GetComponent(typeof(char_walker));
	}

	public void Update()
	{
		// Both stored positions have y set to zero, which keeps LookRotation level so jumps and
		// falls never tilt the facing.
		this.thisPosition = this.transform.position;

		// only turn left and right
		this.thisPosition.y = 0f;

		if (this.lastPosition != this.thisPosition)
		{
			if ((Mathf.Abs(Input.GetAxis("Vertical")) > 0.1f || Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f))
			{
				if (!RuntimeServices.ToBool(RuntimeServices.GetProperty(this.playrc, "issliding")))
				{
					Quaternion targetRotation;
					targetRotation = Quaternion.LookRotation(this.thisPosition - this.lastPosition, this.transform.TransformDirection(Vector3.up));
					// A lerp factor of 25 × deltaTime closes most of the gap each frame, about
					// 0.42 of it at 60 frames per second.
					this.transform.rotation = Quaternion.Lerp(this.transform.rotation, targetRotation, 25f * Time.deltaTime);
				}
			}
		}

		this.lastPosition = this.transform.position;
		this.lastPosition.y = 0f;
	}
}
