/*
 * A trigger on the insect's front that reacts only to colliders tagged "level". An insect with
 * ignoreAll set is sent away through die_sequence_goaway, and a flying one starts lowering. A
 * walking one raises again after two seconds if it is still walking then.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemy_insect_eyes : MonoBehaviour
{
	
	public enemy_insect_movement enemyMovementScript;
	
	private GameObject animationObject;
	
	public void Start()
	{
		animationObject = transform.parent.Find("termite").gameObject;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("level"))
		{
			if(enemyMovementScript.ignoreAll)
				enemyMovementScript.StartCoroutine(enemyMovementScript.die_sequence_goaway());
			else if(enemyMovementScript.modus=="fly")
				enemyMovementScript.setModus("lower", 0);
			else if(enemyMovementScript.modus=="walk")
				StartCoroutine("raiseAndFly");
		}
	}
	
	public IEnumerator raiseAndFly()
	{
		yield return new WaitForSeconds(2);
		
		if(enemyMovementScript.modus=="walk")
			enemyMovementScript.setModus("raise", 2);

		yield break;
	}
	

}
