/*
 * Clones objects that touch this generator, up to maxGeneration copies, placing each copy at the
 * generator and parenting it under "Level1(Clone)". Once the limit is reached it turns Tex red and
 * plays a sound.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Generator : MonoBehaviour {
	public int count=0;
	public int maxGeneration=10;
	public AudioClip generationSound;
	public AudioClip emptySound;
	public Transform Tex;

	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
	
	
	}
	public IEnumerator counter (object collidingObj){

			print ("counter started");
			GameObject objClone = (GameObject)Instantiate((Object)collidingObj,transform.position,transform.rotation);		
			objClone.transform.parent = GameObject.Find("Level1(Clone)").transform;	
			count++;
			
			yield return null;
	
	}
	
	public void OnCollisionEnter (Collision collision){
		if (!(collision.gameObject.name=="ground"))
			if (!(collision.gameObject.name=="Wallprefab"))
				if (!(collision.gameObject.name=="Controlprefab"))
					if (!(collision.gameObject.name=="Wallmoveprefab"))
						if ((count<maxGeneration)){
							var collidingObj=collision.gameObject;
							// StartCoroutine runs counter up to its first yield before returning,
							// so count is already incremented when the check below runs.
							StartCoroutine(counter(collidingObj));
										Tex.renderer.material.SetColor("_TintColor", new Color(0, 0.45f, 0, 1));
						}
						// Sits outside the name checks, so once the limit is reached any
						// collision, ground included, replays the empty sound.
						if ((count==maxGeneration)){
							Tex.renderer.material.SetColor("_TintColor", Color.red);
							audio.PlayOneShot(emptySound);
						}
					}
}
