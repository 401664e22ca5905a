using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
 [System.Serializable]
public class explosiveTrigger : MonoBehaviour {

	public GameObject flamesPrefab;
	public GameObject woodPrefab;
	private int a;
	private int rr;
	private List<Collider> inside = new List<Collider>();
	private List<Collider> lifting = new List<Collider>();
	
	public void OnTriggerEnter (Collider other) {
	  //if we hit an object tagged "explosiveBox" also set it to blow
		if (other.CompareTag ("explosiveBox")) {
			other.BroadcastMessage("doExplode",true);
		}
		//lift things using giant geiser
		if(other.CompareTag("pickable")) {
			GameObject.Find("_PLAYER").BroadcastMessage("letGoOnlyWhenSwimming");
			// The collider is passed by name, so goCrate can only be stopped through StopCoroutine
			// with the same string.
			if (!inside.Contains(other)) inside.Add(other);
			if (!lifting.Contains(other)) {
				lifting.Add(other);
				StartCoroutine("goCrate",other);
			}
		}
	}
	

	
	public IEnumerator goCrate(Collider other) {
		float liftPower;
		if (other == null || !inside.Contains(other)) {
			inside.Remove(other);
			lifting.Remove(other);
			yield break;
		}
		// The int overload returns -5 to 5 inclusive, so each push can also drive the object down
		// or leave it still.
		liftPower = Random.Range(-5, 6);
		switch(other.name) {
			default:
				other.rigidbody.velocity += new Vector3(0, liftPower, 0);
				break;
			case "barrel_flammables_up":
				yield break;
		}		
		yield return new WaitForSeconds(0.5f);
		// Restarts itself every 0.5 s until the object leaves the trigger, is destroyed,
		// or is named "barrel_flammables_up".
		StartCoroutine("goCrate",other);
	}
	public void OnTriggerExit (Collider other) {
		inside.Remove(other);
	}
public void Main() {
}
}
