/*
 * Ring element whose trigger calls CrashUse for any entering collider, whatever its tag.
 */
using UnityEngine;

public class EpRingTrigger : EpTrigger {

	public enum FCEType
	{
		Cristal = 0,
		Energy,
		Fluid,
		None
	}	
	
	public FCEType fceType;
	
    void OnTriggerEnter(Collider hit)
	{
		CrashUse(hit.gameObject);		
	}
}
