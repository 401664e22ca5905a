/*
 * Moves a joint's anchor along the mouse ray each frame while the left mouse button is held,
 * pulling its connected body, and temporarily replaces that body's drag values with this
 * component's.
 */
#pragma warning disable 1591
#pragma warning disable 0067
#pragma warning disable 1717
#pragma warning disable 0108
#pragma warning disable 0162
#pragma warning disable 0219
using System.Collections;
using UnityEngine;

public partial class DragRigidbody : MonoBehaviour {

	public virtual IEnumerator DragObject(float distance) {
		float savedDrag = this.GetJoint().connectedBody.drag;
		float savedAngularDrag = this.GetJoint().connectedBody.angularDrag;
		this.GetJoint().connectedBody.drag = this.drag;
		this.GetJoint().connectedBody.angularDrag = this.angularDrag;
		Camera camera = this.FindCamera();
		while (Input.GetMouseButton(0)) {
			Ray mouseRay = camera.ScreenPointToRay(Input.mousePosition);
			this.GetJoint().transform.position = mouseRay.GetPoint(distance);
			yield return null;
		}
		// Restores the saved drag only if the body still exists after dragging, then detaches it
		// from the joint.
		if (this.GetJoint().connectedBody) {
			this.GetJoint().connectedBody.drag = savedDrag;
			this.GetJoint().connectedBody.angularDrag = savedAngularDrag;
			this.GetJoint().connectedBody = null;
		}
	}

}
