using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class char_walker:MonoBehaviour{
	//move speed
	public  float speed = 6.0f;
	
	//jump speed
	public  float jumpSpeed = 8.0f;
	
	//gravity force
	public  float gravity = 30.0f;
	
	//movedirection
	public  UnityEngine.Vector3 moveDirection = Vector3.zero;
	
	//previous move direction
	private  UnityEngine.Vector3 prevMoveDirection = Vector3.zero;
	
	//temporary speed counter
	private  float tspeed = 0.0f;
	
	//to limit autofire
	private  float nextFire = 0.0f;
	
	//temp prefab
	private  UnityEngine.GameObject go;
	
	private  UnityEngine.GameObject prefab;
	
	//original direction to the surroundings
	private  float standardDistance = 0.0f;
	
	//previous state of player - landed or not
	private  bool prevgrounded = false;
	
	//what object he is standing on
	private  Transform onPlatformObject = null;
	
	//module containing all picking handling
	private  char_pickup charPickupScript = null;
	
	//give kuitenkin jumppa pyystä
	public  bool mayDelayedJump = true;
	
	//the angle between surface normal and player
	public float angle = 0.0f;
	
	//The maximum allowable angle before sliding
	public float maxAngle = 60.0f;
	
	//in the wata?
	public  bool swimmode = false;
	
	//am i on ground?
	public  bool iamgrounded = false;
	
	//may i walk?
	public  bool maywalk = true;
	
	//may i jump?
	public  bool mayjump = true;
	
	//to get the landing sfx
	public  bool touchDown = false;
	
	//i got hurt?
	public  bool ishurt = false;
	
	//i am dead?
	public  bool isdead = false;
	
	//fail-safe axis
	public  float axH = 0.0f;
	
	public  float axV = 0.0f;
	
	//module containing pickup handling
	public  char_pickup pickupscript;

	//module containing all the hurting stuff
	public  char_hurt triggerScript;

	//animated 3d model
	public  UnityEngine.GameObject myPlayerAnim;

	//used to figure when to switch animation to swimming
	public  UnityEngine.Transform waterLevel;

	//sound for jumping
	public AudioClip[] sfxJump;

	//particle system reference
	public  UnityEngine.GameObject dustParticleSystemObject;

	//the model
	private  UnityEngine.CharacterController controller;

	//the direction to "fall" to
	private  UnityEngine.Vector3 slideDir =Vector3.zero;

	//used to know when to stop dust from emitting constantly when sliding
	public  bool issliding = false;
	 /// <summary>
	 /// Caches the controller and pickup script, syncs both coin labels and
	 /// char_GLOBALS.currentCoins to the carried-over score, and starts with dust off.
	 /// </summary>
	 public void Start(){
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		GUIText coinBlack = (GUIText)GameObject.Find("coinamount-black").GetComponent(typeof(GUIText));
		GUIText coinWhite = (GUIText)GameObject.Find("coinamount-white").GetComponent(typeof(GUIText));
		charPickupScript = (char_pickup)GameObject.Find("pickuparea").GetComponent(typeof(char_pickup));		coinBlack.text =(((_staticvars.score).ToString()) + (string.Empty));		coinWhite.text =(((_staticvars.score).ToString()) + (string.Empty));		(GetComponent(typeof(char_GLOBALS)) as char_GLOBALS).currentCoins =(_staticvars.score);		dustParticleSystemObject = GameObject.Find("dust particles");
		dustParticleSystemObject.particleEmitter.emit = false;
	}

	/// <summary>
	/// Runs at the physics rate, so every velocity change here is scaled by Time.deltaTime before
	/// it reaches controller.Move.
	/// </summary>
	public  void FixedUpdate(){
		// Swimming always re-enables walking and jumping, so the water can undo any lock set
		// elsewhere.
		if(swimmode){
			mayjump = true;
			maywalk = true;
		}
		if(maywalk){
			axH = Input.GetAxis("Horizontal");
			axV = Input.GetAxis("Vertical");
		} else {
			axH = 0;
			axV = 0;
		}
		// A dead zone of 0.2 on either axis keeps small stick drift from counting as walking.
		if(Mathf.Abs(axH) > 0.2f || Mathf.Abs(axV) > 0.2f){
			if(maywalk && iamgrounded){
						// With the default speed of 6, 6/7 is about 0.86, so the floor of 1
						// applies.
						tspeed = speed/7;
						if(tspeed < 1) tspeed = 1;
			}
		}
		// Ground or water input replaces the whole velocity, and the camera's facing turns stick
		// input into world space; y is then cleared so looking down does not push into the ground.
		if(iamgrounded || swimmode){
			moveDirection = new Vector3((float)axH, 0, (float)axV);
			moveDirection *= speed;
			moveDirection = Camera.mainCamera.transform.TransformDirection(moveDirection);
			moveDirection.y = 0;
			if(mayjump){
				//jump
				if(Input.GetButton("Jump") && maywalk && !swimmode){
					//antaa pikkusen rangeroomin nostopädille, jos kantaa jotain... joka lisäkin puoli
					if(pickupscript.activeobj == null) moveDirection.y = jumpSpeed; else moveDirection.y = (jumpSpeed/1.5f);
					var sfxuus = Random.Range(0,sfxJump.Length);
					audio.clip = sfxJump[sfxuus];
					audio.Play();
				//also going up from water
				} else if(Input.GetButton("Jump") && maywalk && swimmode && mayDelayedJump){
					var sfxuus2 = Random.Range(0,sfxJump.Length);
					audio.clip = sfxJump[sfxuus2];
					audio.Play();
					moveDirection.y += jumpSpeed;
				}
			}
		}
		// In the air only x and z follow the stick, so y keeps its jump or fall value.
		if(!iamgrounded){
			//this piece of code enables you to move also on air
			//you can get more distance with jumps
			var md = new Vector3((float)axH, 0, (float)axV);
			md = Camera.mainCamera.transform.TransformDirection(md);
			moveDirection.x = (md.x * speed);
			moveDirection.z = (md.z * speed);

			//check if on platform - fly off from the platform
			if(moveDirection.y< -3 && transform.parent != null) deConnectFromPlatform();
		}
		// Gravity accumulates every step, in water too; the water branch below then clamps
		// downward speed to zero.
		moveDirection.y -= (gravity*Time.deltaTime);
		// The 0.8 margin keeps swimming from starting until the body is clearly below the water
		// surface.
		if(transform.position.y < waterLevel.position.y-0.8f){
			if(!mayjump) mayjump = true;
			//delay jumping up again when you fall to water
			if(!swimmode) StartCoroutine(delayedJump());
			// Horizontal speed is cut to a third while swimming.
			moveDirection.x = (moveDirection.x / 3);
			if(moveDirection.y < 0) moveDirection.y = 0;
			moveDirection.z = (moveDirection.z / 3);
			swimmode = true;
			issliding = false;
			charPickupScript.letGoOnlyWhenSwimming();
		} else swimmode = false;
		
		//sliding fix
		if(slideDir != Vector3.zero && angle>maxAngle){
			moveDirection = slideDir;
			iamgrounded = false;
			touchDown = false;
		}
		if(swimmode == true) slideDir = Vector3.zero;

		//force a move
		controller.Move(moveDirection * Time.deltaTime);
		// Grounded-ness is read from the previous Move, so landing is found one step late; dust
		// appears only when falling faster than -0.39.
		if(!prevgrounded && iamgrounded){
			touchDown = true;
			angle = 0;
			//only do the dust when landing on not steep surface, and only when not landing from jump
			if(!(moveDirection.y > (0.39f*-1))) StartCoroutine("emitDust");
		}
		//save prev movedir
		prevgrounded = iamgrounded;
		prevMoveDirection = moveDirection;
		// isGrounded reflects the Move just made, so the next step acts on this result.
		iamgrounded = controller.isGrounded;
	}
	public  void Update(){
		if(Input.GetKeyDown("m")){
			if(AudioListener.pause == false) AudioListener.pause = true; else AudioListener.pause = false;
		}
	}
	//only emits the dust at couple of particle, not constantly
	public System.Collections.IEnumerator emitDust(){
		dustParticleSystemObject.particleEmitter.emit = true;
		yield return new WaitForSeconds(0.4f);
		if(!issliding) dustParticleSystemObject.particleEmitter.emit = false;
	}
	//helper function - force move
	public  void forceMoveController(object dir){
		controller.Move(((Vector3)dir * Time.deltaTime));
	}
	public System.Collections.IEnumerator delayedJump(){
		mayDelayedJump = false;
		yield return new WaitForSeconds(0.4f);
		mayDelayedJump = true;
	}
	/// <summary>
	/// Drops what is carried, lifts the player 5 units and plays the hurt routine; the argument is
	/// not used.
	/// </summary>
	public  void iGotBlown(object rr){
		//if something picked, drop it
		pickupscript.StartCoroutine(pickupscript.letgoThingie());
		//elevate the tr above the ground so that it would be able to fly further before falling
		var tr = transform.position;
		tr.y = (transform.position.y + 5);
		transform.position = tr;
		//play hit by enemy animation and sound
		triggerScript.StartCoroutine(triggerScript.igothurt());
		myPlayerAnim.animation.Stop();
		//stops the animation
		myPlayerAnim.animation.wrapMode = WrapMode.Once;
	}
	//stop and don't move - used for the dialogs
	public  void stopMovement(){
		moveDirection = Vector3.zero;
	}
//code to make player automatically walk up and down the slopes (and know that it's couple of slopes he should be walking
	public  void OnControllerColliderHit(UnityEngine.ControllerColliderHit hit){

		//NO SLIDING UNDER WATER
		if(!(transform.position.y > waterLevel.position.y)) return;
		//special case for physics object poking you and going same way as you - prevent making the player go to its direction
		if(hit.transform.root.CompareTag("pickable")){
			angle = 0;
			mayjump = true;
		}
		else if(hit.transform.root.CompareTag("pickableHeavy")){
			angle = 0;
			mayjump = true;
		}		else {
			//connect to the platform
			if(transform.parent == null && hit.transform.root.CompareTag("platformMovable")) connectToPlatform(hit.transform);
			angle = Vector3.Angle(hit.normal, Vector3.up);
			// A slide needs downward motion, an angle over maxAngle and a surface not tagged as an
			// object, enemy, blocker, water or ignoreslope.
			if(moveDirection.y < (0.1f*-1) && angle>maxAngle && !hit.transform.root.CompareTag("pickable") && !hit.transform.root.CompareTag("pickableHeavy") && !hit.transform.root.CompareTag("enemy") && !hit.transform.root.CompareTag("enemyBlocker") && !hit.transform.root.CompareTag("water") && !hit.transform.root.CompareTag("ignoreslope")){
				// The slide follows the surface normal sideways with a fixed downward speed of 8.
				slideDir = hit.normal * 2;
				slideDir = slideDir.normalized;
				slideDir.y = -8;
				dustParticleSystemObject.particleEmitter.emit = true;
				//animation stuff 
				if(Mathf.Abs(axH) > 0.2f || Mathf.Abs(axV)>0.2f && myPlayerAnim.animation.IsPlaying("sword1") && myPlayerAnim.animation.IsPlaying("sword2")){
					myPlayerAnim.animation.Play("walk");
				}
				myPlayerAnim.animation.wrapMode = WrapMode.ClampForever;
				if(touchDown == false) myPlayerAnim.animation.Play("jumpdown");
				issliding = true;
			} else {
				slideDir = Vector3.zero;
				mayjump = true;
				issliding = false;
				dustParticleSystemObject.particleEmitter.emit = false;
			}
		}
	}
	public  void connectToPlatform(object tt){
		transform.parent = ((Component)tt).transform;
		onPlatformObject = ((Component)tt).transform;
	}
	//fix to disconnect from the platform
	public  void deConnectFromPlatform(){
		// Parenting to a platform can change localScale, so leaving restores a uniform 2.4.
		transform.parent = null;
		onPlatformObject = null;
		//restore the original scale after leaving the platform
		Vector3 scale = transform.localScale;
		scale.x = 2.4f;
		scale.y = 2.4f;
		scale.z = 2.4f;
		transform.localScale = scale;
	}
	//a box that takes two to carry holds the walker back; char_pickup lets go of it
	public  bool twoManBox = false;
	//lever sounds, played by switches
	public  AudioClip leverSnd_switchon;
	public  AudioClip leverSnd_switchoff;
	//plays a clip on the player; float.MinValue leaves the pitch as it is, or waits the clip's own length
	public System.Collections.IEnumerator playmysound(AudioClip clip, float volume, bool loop, float pitch, float length){
		if(!clip) yield break;
		audio.clip = clip;
		audio.volume = volume;
		audio.loop = loop;
		if(pitch != float.MinValue) audio.pitch = pitch;
		audio.Play();
		yield return new WaitForSeconds(length != float.MinValue ? length : clip.length);
	}
	public  void Main(){
	}

}
