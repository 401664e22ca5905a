/*
 * Each frame, puts this object at whichObject's position plus a world-space offset.
 */
using UnityEngine;
[System.Serializable]
public class followObject : MonoBehaviour {
	
	public Transform whichObject;
	public Vector3 offset;

	public void Update () {
	transform.position = whichObject.position + offset;
	}
public void Main() {
}
}
