/*
 * Runs a burning crate. doExplode pushes the splinters and sends the player "boom". When the
 * player is within 250 units, it also pushes and hurts the player and lights the flames. It then
 * raises the shockwave, plays the fire sound for 19 s, calls uitdoven and tells parentObj to
 * remove the crate. Start switches every effect off, and Update calls uitdoven whenever the crate
 * is below the object tagged "water".
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class explosive_container : MonoBehaviour {
	
	public float radius = 50.0F;
	public float power = 20.0F;
	public GameObject emitFlameEmitter1;
	public GameObject emitFlameEmitter2;
	public GameObject tlight;
	public GameObject hideObj;
	public GameObject parentObj;
	public GameObject shockwave;
	public GameObject splinter1;
	public GameObject splinter2;
	public GameObject splinter3;
	public AudioClip explosionSound;
	public AudioClip onFireSound;
	private GameObject player;
	private object playerWalkerScript;
	private GameObject wt;
	
	public void Start () {
	wt = GameObject.FindWithTag("water");
	player = GameObject.FindWithTag("Player");
	playerWalkerScript = player.GetComponent(typeof(char_walker));
	tlight.light.enabled = false;
	emitFlameEmitter1.particleEmitter.emit = false;
	emitFlameEmitter2.particleEmitter.emit = false;
	shockwave.active = false;
	}
	
	public void Update () {
	// This is checked every frame, so uitdoven repeats each frame while the crate stays submerged.
	if (transform.position.y < wt.transform.position.y) {
		if (this!=null) {
			uitdoven();
		}
	}
	}
	
	public void uitdoven() {
	audio.Stop();
	// Restoring the "explosiveBox" tag lets explosiveTrigger set the crate off again with
	// doExplode.
	gameObject.tag = "explosiveBox";
	if(hideObj) {
		hideObj.gameObject.tag = "pickable";
		hideObj.active = true;
	}
	emitFlameEmitter1.particleEmitter.emit = false;
	emitFlameEmitter2.particleEmitter.emit = false;
	tlight.light.enabled = false;
	if (shockwave) {
		shockwave.active = false;
	}
	// This halts coroutines this component started, including a running shockwaveStart.
	StopAllCoroutines();
	}

	public IEnumerator shockwaveStart() {
		yield return new WaitForSeconds(1);
		Vector3 tpos;
		for(int i=0; i<30; ++i) {
			tpos = transform.position;
			// The height is absolute, not relative to the crate: 0, 15, … 435 over 30 moves spaced
			// 0.03 s apart.
			tpos.y = i*15;
			shockwave.transform.position = tpos;
			yield return new WaitForSeconds(0.03f);
		}
		// The shockwave is destroyed; uitdoven only clears its active flag while it still exists.
		Destroy(shockwave);
	}

	public IEnumerator doExplode (bool skipFik) {
	// radius is reset to 50 on every explosion, whatever was set before.
	radius = 50;
	
	if (skipFik==false) {
		Rigidbody rb = player.rigidbody;
		splinter1.rigidbody.AddExplosionForce(50, transform.position, 30);
		splinter2.rigidbody.AddExplosionForce(50, transform.position, 30);
		splinter3.rigidbody.AddExplosionForce(50, transform.position, 30);
		//using boom, so camera shake, etc, is done through char_hurt script
		player.SendMessage("boom");
		//250 is the distance the player must be within to get hurt by this explosion
		float howclose;
		howclose = Vector3.Distance(player.transform.position, transform.position);
		// Example: a player 100 units away is lit, pushed and hurt, while at 300 units only the
		// splinters and "boom" happen.
		if (howclose<=250.0) {
			rb.AddExplosionForce(power, transform.position, radius, 4.0f);
			tlight.light.enabled = true;
			emitFlameEmitter1.particleEmitter.emit = true;
			emitFlameEmitter2.particleEmitter.emit = true;
			emitFlameEmitter1.particleEmitter.worldVelocity = new Vector3(0,0,0);
			emitFlameEmitter2.particleEmitter.localVelocity = new Vector3(10, 0.03f, 0);	
			player.SendMessage("igothurt");
		}
	}
	if (shockwave) {
		shockwave.active = true;
		StartCoroutine("shockwaveStart");
	}
	
	
	
	audio.clip = onFireSound;
	audio.Play();
	yield return new WaitForSeconds(19);
	uitdoven();
	if ((bool)parentObj) {
		// removeMeFromExpArray receives the same skipFik flag this explosion started with.
		parentObj.SendMessage("removeMeFromExpArray", skipFik);
		}
	else {
		print("no parent!");
		}
	}
public void Main() {
}
}
