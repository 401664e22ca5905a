/*
 * Main makes this object's collider ignore collisions with each collider on objects tagged tage.
 * It skips objects without a collider and skips its own collider.
 */
using UnityEngine;
 
 [System.Serializable]
public class ignoreCollisionsLayer : MonoBehaviour {
	
	public string tage = "enemyBlocker";
	public object layerColliders;
	
	public void Main () {
	layerColliders = GameObject.FindGameObjectsWithTag(tage);
	foreach(GameObject foundCollider in (GameObject[])layerColliders) {
		if ((bool)foundCollider.collider) { //ook een mesh-collider is collider
			if(gameObject.collider!=foundCollider.collider) {
				Physics.IgnoreCollision((Collider)gameObject.collider, (Collider)foundCollider.collider);
			}
		}
	}


    }
}
