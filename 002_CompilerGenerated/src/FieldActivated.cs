/*
 * Turns green, plays a sound and sets activated when "PSHEMprefab 2" enters this trigger; Level1
 * reads that flag each frame.
 */
using UnityEngine;

[System.Serializable]
public class FieldActivated : MonoBehaviour {
	public AudioClip boxActivationSound;
    internal bool activated;
	// Use this for initialization
	public void Start () {
	activated=false;
	}
	
	// Update is called once per frame
	public void Update () {
	
	
	}
	public void OnTriggerEnter (Collider other) {     
	if (other.gameObject.name=="PSHEMprefab 2"){
	renderer.material.SetColor("_Color", Color.green);
	activated=true;
	audio.PlayOneShot(boxActivationSound);
		}	
		else
		activated=false;
}
	/// <summary>
	/// Any collider leaving, not only that one, turns the field white and clears the flag.
	/// </summary>
	public void OnTriggerExit (Collider other) {     
	renderer.material.SetColor("_Color", Color.white); 
	activated=false; 
	
}


}
