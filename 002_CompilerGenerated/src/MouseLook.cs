using UnityEngine;

/// <summary>
/// Turns the player with the mouse: about Y on the body (rotationX), about X on the head (rotationY),
/// while `work` is set. Recoil from guns lifts the view and wears off.
/// </summary>
[System.Serializable]
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15;
	public float sensitivityY = 15;
	public float minimumY = -60;
	public float maximumY = 60;
	public float rotationX = 0;
	public float rotationY = 0;
	public float recoil = 0;
	public bool work = true;

	public void Update()
	{
		if (!work) return;
		if (axes != RotationAxes.MouseY) rotationX += Input.GetAxis("Mouse X") * sensitivityX;
		if (axes != RotationAxes.MouseX) rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
		recoil = Mathf.Lerp(recoil, 0, Time.deltaTime * 10);
		if (axes == RotationAxes.MouseX) transform.localEulerAngles = new Vector3(0, rotationX, 0);
		else if (axes == RotationAxes.MouseY) transform.localEulerAngles = new Vector3(-rotationY - recoil, 0, 0);
		else transform.localEulerAngles = new Vector3(-rotationY - recoil, rotationX, 0);
	}
}
