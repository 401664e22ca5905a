/*
 * Zipline trigger holding its endpoints and speed; it passes Player enter and exit contacts to
 * EpTrigger's registration helpers.
 */
using UnityEngine;


public class EpZiplineTrigger : EpTrigger
{
	public Vector3 from = new Vector3();
	public Vector3 to = new Vector3();
	public float velocity = 0.0f;	

	void OnTriggerEnter(Collider hit)
	{
		if (hit.gameObject.tag == "Player")
		{
			UseTriggerEnter(hit);
		}
	}

	void OnTriggerExit(Collider hit)
	{
		if (hit.gameObject.tag == "Player")
		{
			UseTriggerExit(hit);
		}
	}
}
