/*
 * While Fire1 is held and the cursor's ray hits the object named "ground", eases this object's x
 * and z toward the hit point with SmoothDamp and leaves y unchanged; the velocity fields carry the
 * damping state between frames.
 */
using UnityEngine;

[System.Serializable]
public class CameraDrag : MonoBehaviour {

public float xVelocity = 0.0f;
public float zVelocity = 0.0f;
public float smoothTime = 1;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		var hit = new RaycastHit();
		var ray=Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray,out hit))
		if(Input.GetButton("Fire1"))
			if (((hit.collider.name=="ground"))){
			var x = hit.point.x;
			var z = hit.point.z;
			// Logs the target coordinates on every frame of the drag.
			print(x + " " +z);
			var xTarget = Mathf.SmoothDamp(transform.position.x, x, ref xVelocity, smoothTime);
			var zTarget = Mathf.SmoothDamp(transform.position.z, z, ref zVelocity, smoothTime);
			transform.position = new Vector3(xTarget, transform.position.y, transform.position.z);
			transform.position = new Vector3(transform.position.x, transform.position.y, zTarget);

	}

	}

}
