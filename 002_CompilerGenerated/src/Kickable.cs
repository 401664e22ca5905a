/*
 * A kick reaction: a kick at or above minVelocity damages the object through its Destroyable with
 * force vel*10 and waits on the "kicked" clip, while a slower one makes its Ragdoll immune for
 * 0.13 seconds.
 */
using UnityEngine;
using System.Collections;

/** Kickable.cs **/
[System.Serializable]
public class Kickable : MonoBehaviour
{
	public Destroyable destroyable;
	public Player player;
	public float time;
	public float minVelocity;
	
	
	public IEnumerator Kicked(Vector3 pos, Vector3 vel, float damage)
	{
		// Without a Destroyable there is nothing to damage, so the coroutine ends at once.
		if (!destroyable) {Debug.LogError("Kickable "+gameObject.name+" is missing destroyable!"); yield break;}
		
		player = GameObject.FindWithTag("Player").GetComponent<Player>();
		
		if (vel.magnitude >= minVelocity)
		{
			destroyable.CalculateVelocity();
			destroyable.SetDamager(player.gameObject);
			destroyable.TakeDamage(gameObject, vel*10, 0, damage, pos,"Player");
			yield return AudioHelper.PlayClipfor(gameObject, "kicked", time);
		}
		else
		{
			GetComponent<Ragdoll>().immune = true;
			yield return new WaitExcludingTimePause(0.13f);
			GetComponent<Ragdoll>().immune = false;
		}

	}
}
