/*
 * Switch element that, in Start, looks up its target trigger by objectId and applies its inherited
 * switchedOn state through CheckSwitch. Player-tagged enter and exit go to the base handlers.
 */
using UnityEngine;

public class EpSwitchTrigger : EpTrigger
{
	public EpTrigger targetElementTrigger;
	public int targetElementId;
	
	void Start()
	{
		// Zero means no target; otherwise the first scene trigger with that objectId is used.
		if(targetElementId != 0)
		{
			Object[] epTriggers = FindObjectsOfType(typeof(EpTrigger));
			foreach(Object et in epTriggers)
			{
				EpTrigger tmp = (EpTrigger)et;
				if(tmp.objectId == targetElementId)	
				{
					targetElementTrigger = tmp;
					break;
				}
			}			
		}
		
		CheckSwitch();
	}
	
	public void CheckSwitch()
	{
		if(switchedOn)
			SwitchOn();
		else
			SwitchOff();
	}
	
	private void OnTriggerEnter(Collider hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			UseTriggerEnter(hit);
		}
	}
	
	private void OnTriggerExit(Collider hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			UseTriggerExit(hit);
		}
	}		
}
