/*
 * Turns the object to face its horizontal movement. Each frame it compares the flattened position
 * with last frame's and, if it changed, lerps the rotation toward that direction with a factor of
 * 25 times the frame time, about 0.42 at 60 frames per second.
 */
using UnityEngine;

[System.Serializable]
public class enemy_turn : MonoBehaviour
{	
	public Vector3 lastPosition = Vector3.zero;
	public Vector3 thisPosition = Vector3.zero;
	
	private object controlChar;
	
	public Transform characterMesh;
	
	public void Update()
	{
		this.thisPosition = transform.position;
		this.thisPosition.y = 0;
		
		if (this.lastPosition != this.thisPosition)
		{
			Quaternion b = Quaternion.LookRotation(this.thisPosition-this.lastPosition, transform.TransformDirection(Vector3.up));
			
			this.transform.rotation = Quaternion.Lerp(transform.rotation, b, 25 * Time.deltaTime);
		}
		
		this.lastPosition = transform.position;
		this.lastPosition.y = 0;
	}
	

}
