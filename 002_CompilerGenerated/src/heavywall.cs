/*
 * Breaks a wall once. destroyMe plays "Take 001" on the first two meshes, turns off the collider
 * and shows the particles. After 5 s it shows infoSystemText if infoSystemObject is set, then
 * destroys the whole root.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class heavywall : MonoBehaviour {
	
	public GameObject particleSys; 
	public GameObject[] tmesh; 
	public GameObject tcollider; 
	private bool inProgress = false;
	public GameObject infoSystemObject;
	public string infoSystemText = "";

	public IEnumerator destroyMe() {
	if (inProgress==false) {
		inProgress = true;
		tmesh[0].animation.Play("Take 001");
		tmesh[1].animation.Play("Take 001");
		tcollider.active = false;
		if(particleSys != null) {
		particleSys.active = true;
		}
		yield return new WaitForSeconds(5);
		if (infoSystemObject) {
			// showMessage takes the text and how long it shows (4 s, infohelp's default).
			infoSystem info = (infoSystem)infoSystemObject.GetComponent(typeof(infoSystem));
			// The message coroutine runs on infoSystem, so it continues after this root is
			// destroyed.
			info.StartCoroutine_Auto(info.showMessage(infoSystemText, 4));
		}
		Destroy (transform.root.gameObject);
		}
	}
public void Main() {
}
}
