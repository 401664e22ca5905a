using UnityEngine;

/// <summary>
/// Picks up a rigidbody under the mouse with a spring joint when the left button goes down; DragObject
/// moves the joint with the mouse until the button is released.
/// </summary>
public partial class DragRigidbody {
	public float spring = 50;
	public float damper = 5;
	public float drag = 10;
	public float angularDrag = 5;
	public float distance = 0.2f;
	public bool attachToCenterOfMass = false;
	private SpringJoint springJoint;

	public void Update() {
		if (!Input.GetMouseButtonDown(0)) return;
		Camera mainCamera = FindCamera();
		RaycastHit hit;
		if (!Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit, 100)) return;
		if (!hit.rigidbody || hit.rigidbody.isKinematic) return;
		if (!springJoint) {
			GameObject go = new GameObject("Rigidbody dragger");
			Rigidbody body = (Rigidbody)go.AddComponent(typeof(Rigidbody));
			springJoint = (SpringJoint)go.AddComponent(typeof(SpringJoint));
			body.isKinematic = true;
		}
		springJoint.transform.position = hit.point;
		springJoint.anchor = attachToCenterOfMass ? springJoint.transform.InverseTransformPoint(hit.rigidbody.worldCenterOfMass) : Vector3.zero;
		springJoint.spring = spring;
		springJoint.damper = damper;
		springJoint.maxDistance = distance;
		springJoint.connectedBody = hit.rigidbody;
		StartCoroutine(DragObject(hit.distance));
	}

	internal SpringJoint GetJoint() { return springJoint; }

	internal Camera FindCamera() { return camera ? camera : Camera.main; }
}
