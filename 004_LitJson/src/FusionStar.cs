/*
 * Holds the star's world rotation at identity each frame, because AngleAxis with angle 0 is the
 * identity. It eases its first child's uniform scale toward 0.5 while the pay-zone flag is set and
 * toward 1.0 otherwise. Start hides every child renderer except its own and moves them to local
 * (0, 8, 12), and TurnOn and TurnOff show or hide those same renderers. Each frame's step is
 * s*(1-dt) + target*dt, so from 1.0 with dt 0.1 in the pay zone the scale becomes 0.95.
 */
using UnityEngine;

public class FusionStar : MonoBehaviour
{
	Vector3 axis = Vector3.up + Vector3.right * 0.5f;
	float speed = 0.2f;

	bool bPayZone = false;

	void Start ()
	{
		Component[] comps = GetComponentsInChildren(typeof(Renderer));

		for (int i = 0, count = comps.Length; i < count; ++i)
		{
			Renderer renderer = (Renderer)comps[i];

			// don't touch myself
			if (renderer == this.renderer)
				continue;

			renderer.enabled = false;
			renderer.transform.localPosition = new Vector3(0, 8.0f, 12.0f);
		}
	}

	void TurnOn()
	{
		Component[] comps = GetComponentsInChildren(typeof(Renderer));
		
		for (int i = 0, count = comps.Length; i < count; ++i)
		{
			Renderer renderer = (Renderer)comps[i];
			
			// don't touch myself
			if (renderer == this.renderer)
				continue;
			
			renderer.enabled = true;
		}
	}

	void TurnOff()
	{
		Component[] comps = GetComponentsInChildren(typeof(Renderer));
		
		for (int i = 0, count = comps.Length; i < count; ++i)
		{
			Renderer renderer = (Renderer)comps[i];
			
			// don't touch myself
			if (renderer == this.renderer)
				continue;

			renderer.enabled = false;
		}
	}

	void SetPayZoneFlag(bool bFlag)
	{
		bPayZone = bFlag;
	}
	
	void LateUpdate ()
	{
		transform.rotation = Quaternion.AngleAxis(0.0f, axis);

		if ( bPayZone )
			{
					float scale = transform.GetChild(0).localScale.x * (1.0f - Time.deltaTime) + 0.5f * Time.deltaTime;
					transform.GetChild(0).localScale = new Vector3(scale, scale, scale);
			}
			else 
			{
			float scale = transform.GetChild(0).localScale.x * (1.0f - Time.deltaTime) + 1.0f * Time.deltaTime;
					transform.GetChild(0).localScale = new Vector3(scale, scale, scale);
			}
	}
}
