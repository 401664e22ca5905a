using UnityEngine;

/// <summary>
/// The platformer camera on _Camera_main: follows the target from `distance` behind and `height` above,
/// moving at most maxSpeed a second, and looks at it.
/// </summary>
[System.Serializable]
public class camera_galsaZa : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
	public float height = 5;
	public float maxSpeed = 30;

	public void LateUpdate()
	{
		if (!target) return;
		Vector3 wanted = target.position - Vector3.forward * distance + Vector3.up * height;
		transform.position = Vector3.MoveTowards(transform.position, wanted, maxSpeed * Time.deltaTime);
		transform.LookAt(target);
	}
}
