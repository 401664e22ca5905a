using UnityEngine;

[System.Serializable]
public class CameraKeyboard : MonoBehaviour {

public float speed = 10.0f;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
 // Scaled by deltaTime so movement is speed units per second whatever the frame rate.
 var x = Input.GetAxis("Horizontal") * Time.deltaTime * speed;
        var z = Input.GetAxis("Vertical") * Time.deltaTime * speed;
 
        // Translate uses local axes by default, so Vertical moves along the object's local y.
        transform.Translate(x, z, 0);

	}

}
