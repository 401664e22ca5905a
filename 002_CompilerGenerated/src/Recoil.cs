using UnityEngine;

/// <summary>
/// Kicks the view when a gun fires: ViewPunch adds a punch that springs back to rest.
/// </summary>
[System.Serializable]
public class Recoil : MonoBehaviour
{
	public static Vector3 punch = Vector3.zero;
	public float returnSpeed = 10;

	public static void ViewPunch(Vector3 amount)
	{
		punch += amount;
	}

	public void LateUpdate()
	{
		punch = Vector3.Lerp(punch, Vector3.zero, Time.deltaTime * returnSpeed);
		transform.localEulerAngles = new Vector3(-punch.y, punch.x, punch.z);
	}
}
