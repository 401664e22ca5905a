/*
 * Flashes this object red and plays DoorHitSound when anything but the ground, a side wall or the
 * control prefab touches it, and again when that object leaves, turning white one second after it
 * leaves.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DoorHit : MonoBehaviour {
	public AudioClip DoorHitSound;
	private object activated;

	// Use this for initialization
	public void Start () {
	activated=false;
	}
	
	// Update is called once per frame
	public void Update () {
	
	
	}
	public void OnCollisionEnter (Collision collision){

		if (!(collision.gameObject.name=="ground")){
			if (!(collision.gameObject.name=="sidewall")){
				if (!(collision.gameObject.name=="Controlprefab")){
					 renderer.material.SetColor("_Color", Color.red);

	   				audio.PlayOneShot(DoorHitSound);
				
				}
			}
		}

	}
		/// <summary>
		/// Unity runs an IEnumerator collision message as a coroutine; WaitForSeconds uses scaled
		/// time, so while Time.timeScale is 0 the door stays red until time resumes.
		/// </summary>
		public IEnumerator OnCollisionExit (Collision collision)
				{       

					if (!(collision.gameObject.name=="ground")){
			if (!(collision.gameObject.name=="sidewall")){
				if (!(collision.gameObject.name=="Controlprefab")){
								print ("counter started");
								renderer.material.SetColor("_Color", Color.red);
				   				audio.PlayOneShot(DoorHitSound);
								
								yield return new WaitForSeconds (1f);
								renderer.material.SetColor("_Color", Color.white);
				}
			}
		}
				}
}
