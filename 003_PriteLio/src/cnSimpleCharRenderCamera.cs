/*
 * Points a camera at an avatar. SetAvatar places the camera once, Distance units along the
 * avatar's own facing direction. After that, Update keeps it at a vAngle-rotated offset from the
 * avatar position plus panOffset. In both cases, fHeight is added after LookAt, so the camera
 * moves straight up without turning to aim again.
 */
using UnityEngine;

public class cnSimpleCharRenderCamera : MonoBehaviour
{
	public Vector3 vAngle = new Vector3(-10f, 0f, 0f);

	public float Distance = 2.3f;

	public float fHeight = 0.8f;

	public float fRenderInterval = 0.1f;

	public Vector3 direction = Vector3.forward;

	public Vector3 panOffset = Vector3.zero;

	private Transform Avatar;

	private float fRenderTime;

	public void SetAvatar(Transform tr)
	{
		Avatar = tr;
		if (!(tr == null))
		{
			// This step uses the avatar's rotation, while Update uses the world-space vAngle. With
			// the defaults, the camera starts 2.3 units along the avatar's forward direction.
			Vector3 position = Avatar.position + Avatar.rotation * direction * Distance;
			base.transform.position = position;
			base.transform.LookAt(Avatar);
			position = base.transform.position;
			position.y += fHeight;
			base.transform.position = position;
		}
	}

	private void Awake()
	{
		fRenderTime = Time.time;
	}

	private void Start()
	{
		GetComponent<Camera>().fov = 45f;
	}

	private void Update()
	{
		if (!(Avatar == null))
		{
			Vector3 vector = Avatar.position + panOffset;
			Vector3 position = vector + Quaternion.Euler(vAngle) * direction * Distance;
			base.transform.position = position;
			base.transform.LookAt(vector);
			position = base.transform.position;
			// Added after LookAt, so the camera keeps its aim and sits 0.8 units higher with the
			// default fHeight.
			position.y += fHeight;
			base.transform.position = position;
		}
	}
}
