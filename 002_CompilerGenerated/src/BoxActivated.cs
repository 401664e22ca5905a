/*
 * Counts hits on a box from the object named "PSHEMprefab 2", showing one of six texture objects
 * to mark progress, and marks the box active once the count reaches activationCount. Start shows
 * only Tex, and each counted hit in OnCollisionEnter shows the texture for that count. An
 * activation check later in the same call tints the visible texture, sets the per-box boxActive
 * that the room and level scripts read, and plays sounds.
 */
using UnityEngine;

[System.Serializable]
public class BoxActivated : MonoBehaviour {

public AudioClip boxHitSound;
public AudioClip boxActivationSound;
public AudioClip boxActiveSound;
public Transform Tex;
public Transform Tex1;
public Transform Tex2;
public Transform Tex3;
public Transform Tex4;
public Transform Tex5;
/// <summary>
/// Hits needed to activate; the texture stages cover only counts 1 to 5, so above 5 the Tex5 stage
/// stays shown for the extra hits.
/// </summary>
public int activationCount = 5;
public int count = 0;
/// <summary>
/// Static, so every box shares it: any box activating sets it, and each box's Start clears it.
/// </summary>
public static bool activated;
/// <summary>This box's own activation, which the rooms read box by box.</summary>
public bool boxActive;
	
	// Use this for initialization
	public void Start () {
		activated=false;
		count=0;
		Tex.renderer.enabled =true;
		Tex1.renderer.enabled =false;
		Tex2.renderer.enabled =false;
		Tex3.renderer.enabled =false;
		Tex4.renderer.enabled =false;
		Tex5.renderer.enabled =false;
	}
	
	// Update is called once per frame
	public void Update () {
	}
	public void OnCollisionEnter (Collision collision){
		if ((collision.gameObject.name=="PSHEMprefab 2")){
			if (!(collision.gameObject.name=="room1"))
				if (!(collision.gameObject.name=="room2"))
					if (!(collision.gameObject.name=="room3"))
						if (!(collision.gameObject.name=="room4"))
							if (!(collision.gameObject.name=="room5"))
								if (!(collision.gameObject.name=="room6"))
									if (!(collision.gameObject.name=="room7"))
										if (!(collision.gameObject.name=="room8"))
											if (!(collision.gameObject.name=="room9")){
												// Counting stops once the threshold is met, so only
												// activationCount hits advance the stages.
												if ((count<activationCount)){
													audio.PlayOneShot(boxHitSound);
													count++;
													if ((count==1)){
														Tex.renderer.enabled =false;
														Tex1.renderer.enabled =true;
														Tex2.renderer.enabled =false;
														Tex3.renderer.enabled =false;
														Tex4.renderer.enabled =false;
														Tex5.renderer.enabled =false;
													}
													if ((count==2)){
														Tex.renderer.enabled =false;
														Tex1.renderer.enabled =false;
														Tex2.renderer.enabled =true;
														Tex3.renderer.enabled =false;
														Tex4.renderer.enabled =false;
														Tex5.renderer.enabled =false;
													}
													if ((count==3)){
														Tex.renderer.enabled =false;
														Tex1.renderer.enabled =false;
														Tex2.renderer.enabled =false;
														Tex3.renderer.enabled =true;
														Tex4.renderer.enabled =false;
														Tex5.renderer.enabled =false;
													}
													if ((count==4)){
														Tex.renderer.enabled =false;
														Tex1.renderer.enabled =false;
														Tex2.renderer.enabled =false;
														Tex3.renderer.enabled =false;
														Tex4.renderer.enabled =true;
														Tex5.renderer.enabled =false;
													}
													if ((count==5)){
														Tex.renderer.enabled =false;
														Tex1.renderer.enabled =false;
														Tex2.renderer.enabled =false;
														Tex3.renderer.enabled =false;
														Tex4.renderer.enabled =false;
														Tex5.renderer.enabled =true;
													}
												}
											}
		}
		// Runs for any collision, not only counted ones. With the default 5, the fifth hit makes
		// count 5 and this block bumps it to 6, so it runs once. The check below then also fires
		// in the same call, so both the activation and the active sounds play.
		if ((count==activationCount)){
			count++;
			activated=true;
			boxActive=true;
			foreach (Transform t in new Transform[] {Tex, Tex1, Tex2, Tex3, Tex4, Tex5})
				if (t.renderer.enabled)
					t.renderer.material.SetColor("_TintColor", new Color(0, 0.45f, 0, 1));
			audio.PlayOneShot(boxActivationSound);
		}
		// Every later collision, with any object, replays the active sound.
		if ((count>activationCount)){
			audio.PlayOneShot(boxActiveSound);
			activated=true;
		}
	}
}
