/*
 * A trigger under the insect that lands it and lifts it again. Touching ground tagged "level", or
 * untagged, switches a flying or lowering insect to walk after two seconds, and starts the removal
 * sequence of a dead one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemy_insect_feet : MonoBehaviour
{
	
	public enemy_insect_movement enemyMovementScript;
	
	private GameObject animationObject;
	
	public void Start()
	{
		animationObject = transform.parent.Find("termite").gameObject;
	}
	
	private int addTimer = 0;
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("level") || other.CompareTag("Untagged"))
		{
			addTimer = 0;
			
			if(enemyMovementScript.modus=="fly" || enemyMovementScript.modus=="lower")
				StartCoroutine("fly2walk");
			
			if(enemyMovementScript.dead==true)
			{
				enemyMovementScript.ignoreAll = false;
				enemyMovementScript.StartCoroutine(enemyMovementScript.die_sequence_goaway());
			}
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		// ok, when it makes contact with first hit and there's no other contacts, raise!
		if(other.CompareTag("level") || other.CompareTag("Untagged"))
		{
			// addTimer counts exits since the last enter. An exit with the count at zero lifts a
			// walking insect, and more than 30 exits without an enter force fly in any mode.
			if(addTimer==0 && enemyMovementScript.modus=="walk")
				enemyMovementScript.setModus("fly", 0);
			
			addTimer=addTimer+1;
			if(addTimer>30)
				enemyMovementScript.setModus("fly", 0);
		}
	}

	
	public IEnumerator fly2walk()
	{
		yield return new WaitForSeconds(2);
		
		if(enemyMovementScript.modus=="fly" || enemyMovementScript.modus=="lower")
			enemyMovementScript.setModus("walk", 2);
		
		yield break;
	}
	

}
