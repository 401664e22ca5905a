using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemy_destroy : MonoBehaviour
{
	public int energy = 1;
	public object theSpawnScript;
	public GameObject destroyedEffectPrefab;
	
	public string exception = "";
	public bool forceDelayedCall = false;
	
	public void igothurt()
	{
		// While the flag is set, further hits are ignored. It is set on each accepted hit and
		// the coroutine started below clears it again.
		if(forceDelayedCall) return;
		forceDelayedCall = true;
		StartCoroutine(forceDelayedCallFunc());
		energy -= 1;
		
		if (exception == "insect")
		{
			if(energy>0)
			{
				destroyedEffect();
				((enemy_insect_movement)GetComponent(typeof(enemy_insect_movement))).StartCoroutine("hurt");
			}
			else if(energy==0)
			{
				destroyedEffect();
				((enemy_insect_movement)GetComponent(typeof(enemy_insect_movement))).die();
			}
		}
					
		// Energy is checked with == 0, so only the hit that reaches zero reports the removal to
		// the spawner.
		if(hasSpawnScript() && (energy == 0))
			callSpawnScript("oneEnemyLess", gameObject, true);
	}
	
	public IEnumerator forceDelayedCallFunc()
	{
		yield return new WaitForSeconds(0.3f);
		forceDelayedCall = false;
		yield break;
	}
	
	public void destroyedEffect()
	{
		var explosion = Instantiate(destroyedEffectPrefab, transform.position, Quaternion.identity);
		Destroy(explosion, 3);
	}
	
	public void onlyRemove()
	{
		if(hasSpawnScript())
			callSpawnScript("oneEnemyLess", gameObject, false);
	}
	
	public void onlyRemoveNoCoin()
	{
		if(hasSpawnScript())
			callSpawnScript("oneEnemyLessNoCoin", gameObject, false);
	}
	
	private bool hasSpawnScript()
	{
		// A destroyed UnityEngine.Object compares as false through its bool conversion, so a
		// spawner that is gone counts as absent even though the reference is not null.
		if(theSpawnScript is Object)
			return (bool)(Object)theSpawnScript;
		return theSpawnScript != null;
	}
	
	private void callSpawnScript(string methodName, params object[] args)
	{
		// The call is made by reflection on the runtime type. The method must be public and match
		// the given arguments, or GetMethod returns null and Invoke throws. A coroutine is started, as a
		// UnityScript call would.
		object result = theSpawnScript.GetType().GetMethod(methodName).Invoke(theSpawnScript, args);
		if (result is IEnumerator) ((MonoBehaviour)theSpawnScript).StartCoroutine((IEnumerator)result);
	}

}
