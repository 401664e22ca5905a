/*
 * Hurts the player every physics step they stay in this trigger while the sibling geiser_behaviour
 * is on and the sibling geiser_collision_uplift runs at its default lift, so a blocked geyser does
 * not hurt. Start finds both scripts among the parent's children.
 */
using UnityEngine;
 
 [System.Serializable]
public class geiser_collision_playerhit : MonoBehaviour {
	private geiser_behaviour geiserBehaviour;
	private geiser_collision_uplift geiserUplift;
	public float liftPowerDefault = 4.0f;
	public float liftPowerStuck = 2f;
	public int liftPowerCurrent = 0;
	
	public void Start() {
	geiserUplift = (geiser_collision_uplift)transform.parent.GetComponentInChildren(typeof(geiser_collision_uplift));		
	geiserBehaviour = (geiser_behaviour)transform.parent.GetComponentInChildren(typeof(geiser_behaviour));	
	}
	
	
public void OnTriggerStay(Collider other) {
		if ((other.CompareTag ("Player")) && (geiserBehaviour.isOn==1) && (geiserUplift.liftPowerCurrent == geiserUplift.liftPowerDefault) && (geiserBehaviour.isOn==1) ) {
		((char_hurt)GameObject.Find ("_PLAYER").GetComponent(typeof(char_hurt))).igothurt();
		}
	}

public void Main() {
}
}
