/*
 * Passes every object entering its trigger collider to CrashUse and holds an addPower value.
 */
using UnityEngine;

public class EpJumppadTrigger : EpTrigger
    {
	public float addPower;
	
	void OnTriggerEnter(Collider hit)
	{	
	    CrashUse(hit.gameObject);
	}
}
