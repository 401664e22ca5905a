/*
 * Steers an enemy_zulu enemy away from obstacles. Awake caches the enemy_zulu script on
 * enemySelfParent, and the trigger callbacks use it to make the enemy stop attacking and turn when
 * it touches blockers, pickable objects, other enemies or the player. Start runs one frame late:
 * it clones the scene object "prefab_enemy_medium" under "_animations" when the enemy mesh is
 * hidden, and deactivates enemySelfParent when guiHandler's loaded flag is true.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class enemy_zulu_trigger : MonoBehaviour {

	public GameObject enemySelfParent;
	public GameObject enemyMesh;
	public Transform parentSpawnPoint;
	private GameObject prefab;
	private enemy_zulu enemyBehaviourScript;
	public AudioClip timebonus;
	
	/// <summary>
	/// Awake runs before Start and before any trigger callback, so enemyBehaviourScript is set by
	/// the time the triggers read it.
	/// </summary>
	public void Awake() {
		// setup information
		enemyBehaviourScript = (enemy_zulu)enemySelfParent.GetComponent(typeof(enemy_zulu));
	}
	
	public IEnumerator Start () {
		// wait at least one frame to establish all objects (not necessary, but for safety we wait for one frame)
		yield return 0;
		// create a prefab clone if this enemy is hidden in a box
		if(enemyMesh.renderer.enabled==false) {
			prefab = GameObject.Find("prefab_enemy_medium");
			GameObject Prefab;
			// The clone takes this trigger's position and rotation, not the enemy mesh's.
			Prefab = (GameObject)GameObject.Instantiate(prefab, transform.position, transform.rotation);
			GameObject parent = GameObject.Find("_animations");
			Prefab.transform.parent = parent.transform;	
		}
		
		// disable parentobject during level load
		if(((guiHandler)GameObject.Find("_GAMESCRIPTS").GetComponent(typeof(guiHandler))).loaded == true) {
			enemySelfParent.SetActiveRecursively(false);
		}
	}
	
	public void OnTriggerEnter (Collider other) {
		if(!other) return;
		if(enemyBehaviourScript && (enemyBehaviourScript.dead==true)) return;
			if (other.CompareTag ("enemyBlocker") || other.CompareTag("pickable")) {
					// Both branches make the same three calls, so spotted does not change the
					// result here, unlike OnTriggerStay.
					if (enemyBehaviourScript.spotted==false) {
						enemyBehaviourScript.stopAttacking(0);
						enemyBehaviourScript.chooseNewDirection();
						enemyBehaviourScript.headTowards(parentSpawnPoint);
					}
					else {
						enemyBehaviourScript.stopAttacking(0);
						enemyBehaviourScript.chooseNewDirection();
						enemyBehaviourScript.headTowards(parentSpawnPoint);			
					}
			}	 
			if (other.CompareTag ("enemy")) {
				enemyBehaviourScript.stopAttacking(1);
				enemyBehaviourScript.chooseNewDirection();
			}
			 if (other.CompareTag ("Player")) {
			 	enemyBehaviourScript.stopAttacking(3);
			 }
	}
	
	/// <summary>
	/// Runs every physics step while the overlap lasts, so an unspotted enemy keeps choosing a new
	/// direction and heading to parentSpawnPoint until it is clear.
	/// </summary>
	public void OnTriggerStay (Collider other) {
		if(!other) return;
		if (other.CompareTag ("enemyBlocker") || other.CompareTag("pickable")) {
			if (enemyBehaviourScript.spotted==false) {
				enemyBehaviourScript.stopAttacking(0);
				enemyBehaviourScript.chooseNewDirection();
				enemyBehaviourScript.headTowards(parentSpawnPoint);
			} 
		}	 
	}
	
	public IEnumerator DestroyMe () {
		yield return new WaitForSeconds (5.0f);
		Destroy(gameObject);
	}

public void Main() {
}
}
