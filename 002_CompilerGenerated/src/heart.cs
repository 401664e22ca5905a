/*
 * A health pickup. It spins and settles onto the ground below it at Start. When the player touches
 * it while currentHealth is below the length of values, it adds a heart once, plays a sound,
 * shrinks and is destroyed after 5 s.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class heart : MonoBehaviour {
	
	private GameObject playerObj;
	private char_GLOBALS heartScript;
	private bool pickedup=false;
		
	public void Awake () {
		playerObj = GameObject.Find("_PLAYER");
		heartScript = (char_GLOBALS)playerObj.GetComponent(typeof(char_GLOBALS));
	}
	
	public void Update () {
		transform.rotation = Quaternion.Euler(0, Time.time*75, 0);
	}
	
	public void Start () {
		RaycastHit hit = new RaycastHit();
		// The heart is placed 1 unit above the first hit straight down; with no hit it stays where
		// it is.
		if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
		transform.position = hit.point + new Vector3(0,1,0);
		}
	}
	
	public void OnTriggerEnter (Collider other) {
		if(pickedup) return;
					if (heartScript.currentHealth < heartScript.values.Length && other.CompareTag ("Player")) {
				 	heartScript.addHeart();
					pickedup = true;
					audio.Play();
					StartCoroutine("scaleDown");
					StartCoroutine("destroyMe");
				 	}
	}
	
	public IEnumerator scaleDown() {
		while (transform.localScale.x>0.1f) {
			transform.localScale -= new Vector3(0.15f, 0.15f, 0.15f);
			yield return 0;
		}
		yield return 0;
	}
	
	public IEnumerator destroyMe() {
		yield return new WaitForSeconds (5);
		Destroy(gameObject);
	}
public void Main() {
}
}
