/*
 * Toggles the heart script on tparent. The script starts disabled, changes in renderer visibility
 * switch it, and every 4 s checkDistance overrides that by the player's distance.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class heartRenderer : MonoBehaviour {
	
	public GameObject tparent;
	private GameObject playerObj;
	public float renderWhenNearenThan = 150;
	public float sqrLen = 0;
	
	public void Start () {
		((heart)tparent.GetComponent(typeof(heart))).enabled = false;
		playerObj = GameObject.Find("_PLAYER");
		StartCoroutine("checkDistance");
	}

	public void OnBecameVisible () {
		((heart)tparent.GetComponent(typeof(heart))).enabled = true;
	}
	
	public void OnBecameInvisible() {
		((heart)tparent.GetComponent(typeof(heart))).enabled = false;		
	}
	
	public IEnumerator checkDistance () {
	while(true) {
		yield return new WaitForSeconds (4);
		// sqrLen holds the plain distance. Example: a heart 200 units away is disabled even while
		// on screen.
		sqrLen = Vector3.Distance(playerObj.transform.position, transform.position);
		if (sqrLen<renderWhenNearenThan) {
		OnBecameVisible();
		} else {
		OnBecameInvisible();
		}
		
	}
	}
public void Main() {
}
}
