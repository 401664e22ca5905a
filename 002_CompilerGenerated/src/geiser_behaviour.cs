/*
 * Cycles a geyser on and off. Start finds its children, the child geiser_collision_uplift, the
 * camera and the player, then calls onoff at once and every speedOfGeiser seconds. While
 * rumbleTime is 1, Update shakes the camera. geiser_collision_uplift sets the water directly
 * through setWaterDirectly.
 */
using UnityEngine;
 
 [System.Serializable]
public class geiser_behaviour : MonoBehaviour {
	private Transform steamParticles;
	private Transform waterParticles;
	private Transform colObj;
	private geiser_collision_uplift collisionScript;
	private GameObject tcamera;
	private GameObject tplayer;
	public int isOn = 0;
	public int rumbleTime = 0;
	public AudioClip sfx_rumble;
	public AudioClip sfx_water;
	public float speedOfGeiser = 4; //in seconds
	
	public void Start () {
	steamParticles = transform.Find("steam");
	waterParticles =  transform.Find("waterparticles");
	colObj = transform.Find("collision");
	collisionScript = (geiser_collision_uplift)transform.GetComponentInChildren(typeof(geiser_collision_uplift));
	tcamera = GameObject.Find("_Camera_main");
	tplayer = GameObject.Find("_PLAYER");
	InvokeRepeating("onoff",0,speedOfGeiser);
	audio.clip = sfx_water;
	}
	
	public void Update () {
		if (rumbleTime==1) {
			float dir;
			dir = Vector3.Distance(tplayer.transform.position, transform.position);
			if (dir<20 && dir >0) {
				// The shake grows with distance inside the 20-unit range: at 10 units each axis
				// jitters by up to ±0.05 per frame.
				float r = dir / 200;
				tcamera.transform.position += new Vector3(Random.Range (-r, r), 0, 0);
				tcamera.transform.position += new Vector3(0, Random.Range (-r, r), 0);
				tcamera.transform.position += new Vector3(0, 0, Random.Range (-r, r));
			}
		}
	}
	
	public void onoff() {
		isOn = 1-isOn;
		if (isOn==1) {
			rumbleTime = 1;
			// Play uses the clip left by the previous call; a clip chosen below only takes effect
			// on the next Play.
			audio.Play();
			steamParticles.particleEmitter.emit = true;
			waterParticles.particleEmitter.emit = true;
		} else {
			rumbleTime = 0;
			steamParticles.particleEmitter.emit = false;
			waterParticles.particleEmitter.emit = false;
			audio.Stop();
		}	
		// When the current lift equals liftPowerStuck, as the uplift sets it while a heavy object
		// sits in its trigger, the water stays off and isOn is forced to 0 while the geyser still
		// rumbles.
		if (collisionScript.liftPowerCurrent == collisionScript.liftPowerStuck) {
			waterParticles.particleEmitter.emit = false;
			audio.clip = sfx_rumble;
			isOn=0;
			rumbleTime=1;
		} else {
			audio.clip = sfx_water;	
			if (isOn==1) {
				rumbleTime=1;
			}		
		}
	}
	
	public void setWaterDirectly(object state) {
		// Only a change of state acts: true while off, or false while on. Repeating the same state
		// does nothing.
		if (Equals(state, true) && isOn==0) {
				rumbleTime = 1;
				waterParticles.particleEmitter.emit = true;
				isOn=1;
				audio.clip = sfx_water;
				audio.Play();
		} else if(Equals(state, false) && isOn==1) {
				rumbleTime = 0;
				waterParticles.particleEmitter.emit = false;
				isOn=0;
				audio.clip = sfx_rumble;
				audio.Play();
		}
	}
public void Main() {
}
}
