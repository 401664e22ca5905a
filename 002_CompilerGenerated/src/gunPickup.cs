/*
 * Gives the player the shotgun. When the player enters while tmesh is shown, pickupProcedure waits
 * 0.7 s, enables the shotgun, adds ammo, plays the sound and hides tmesh, which blocks later
 * pickups.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class gunPickup : MonoBehaviour {
	
	public char_weaponhandling weaponHandlingScript;
	public GameObject tmesh;
		
	
	public void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player") && tmesh.renderer.enabled) {
			StartCoroutine("pickupProcedure");
		}
	}
	
	public IEnumerator pickupProcedure () {
		yield return new WaitForSeconds (0.7f);
		weaponHandlingScript.useShotgun = true;
		weaponHandlingScript.SendMessage("setWeaponsActive");
		GameObject.Find("_PLAYER").SendMessage("addAmmo");
		audio.Play();
		tmesh.renderer.enabled = false;
	}
		
public void Main() {
}
}
