/*
 * Pushes non-kinematic rigidbodies that the character controller runs into by setting their
 * velocity from the hit's move direction. Heavy walls and bodies below the character are skipped.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class char_pushRigidbodies : MonoBehaviour 
{
	public float pushPower = 2.0F;
	
	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// filter huge walls
		if (hit.transform.root.CompareTag("heavywall"))
		{
			return;
		}

		Rigidbody body = (Rigidbody)(RuntimeServices.Coerce(RuntimeServices.GetProperty(hit.collider, "attachedRigidbody"), typeof(Rigidbody)));
		
		// no rigidbody
		if (body == null || body.isKinematic)
		{
			return;
		}

		// we don't want to push objects below us
		if (hit.moveDirection.y < -0.1f)
		{
			return;
		}
		Vector3 pushDir;
		float z;
		float y;
		// The vertical push is multiplied by five: moving (1, 0.2, 0) with pushPower 2 sets the
		// velocity to (2, 2, 0).
		y = hit.moveDirection.y * 5;
		z = hit.moveDirection.z;
		pushDir = new Vector3(hit.moveDirection.x, y, z);
		body.velocity = pushDir * this.pushPower;
	}
}
