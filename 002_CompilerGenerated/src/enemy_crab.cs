/*
 * Drives a wandering crab with a CharacterController. A self-restarting stopAndGo coroutine keeps
 * picking a new horizontal velocity in axH and axV, and Update applies it together with gravity.
 * The crab is removed through enemy_destroy when it is far from the player, when it strays far
 * from its start while in water, or after its death routines. It turns back toward mySourceObject
 * when it strays over 90 units from its start or enters an enemyBlocker trigger, and it heads
 * toward the player when close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class enemy_crab : MonoBehaviour {
	private  bool prevgrounded = false;

	public  float gravity = 30.0f;

	private  bool iamgrounded = false;

	private  float axH = 0.0f;

	private  float axV = 0.0f;

	private  bool stopMoving = false;

	private  Vector3 startposition = Vector3.zero;

	private  Vector3 moveDirection = Vector3.zero;

	private  int waitRand = 0;

	private  bool mayNotPick = false;

	private  bool dead = false;

	public  UnityEngine.Transform mySourceObject;

	public  float crabSpeed = 1;
	
	public  UnityEngine.GameObject crabAnim;

	public  AudioClip sfxCrab;

	public  int tdist = 0;

	private  enemy_destroy destroyScript;

	private  GameObject playr;
	
	public  UnityEngine.GameObject prefabCoin;
	
	 public void Awake(){
		destroyScript = (enemy_destroy)GetComponent("enemy_destroy");
		playr = GameObject.Find("_PLAYER");
	}
	 public void Start(){
		StartCoroutine("stopAndGo");
		startposition = transform.position;
	}
	 public void Update(){
		// Beyond 100 units from the player, the crab is removed without dropping a coin.
		if(Vector3.Distance(transform.position, playr.transform.position) > 100) destroyScript.onlyRemoveNoCoin();
		CharacterController ch = (CharacterController)GetComponent(typeof(CharacterController));
		if(iamgrounded){
			moveDirection = new Vector3((float)axH, 0, (float)axV);
		} else {
			// While airborne, the full gravity value is subtracted each frame rather than scaled
			// by time; the grounded flag is read after Move, so it lags one frame.
			moveDirection.y -= gravity;
		}
		if(stopMoving==false) ch.Move((moveDirection*Time.deltaTime));
		//save prev movedir
		prevgrounded = iamgrounded;
		iamgrounded = ch.isGrounded;
	}
	public  void pickADirection(){
		//is this guy too far from its starting position? in that case gtfo!
		tdist = (int)Vector3.Distance(startposition,transform.position);
		var hh = Vector3.Distance(playr.transform.position,transform.position);
		if(tdist > 90){
			GameObject water = GameObject.FindWithTag("water");
			if(transform.position.y < water.transform.position.y){
				//jos on vedessä, destroy
				destroyScript.onlyRemove();
			} else {
			StartCoroutine(mayNotPickForAWhile());
			// The unnormalised offset is used as the velocity, so a crab 90 units away moves back
			// at about 90 units per second.
			var qq = mySourceObject.position - transform.position;
			axH = qq.x;
			axV = qq.z;
			}
		} else {
		// Integer Range excludes 5, giving 0 to 4: 0 subtracts crabSpeed from the current value, 1
		// sets it, 2 stops that axis, and 3 or 4 keep it.
		var hi = Random.Range(0,5);
		var re = Random.Range(0,5);
		//HACK! should be done double nested random situation so it'd be more realistic and not go left so often
		if(hi == 0) axH -= crabSpeed; else if(hi == 1) axH = crabSpeed; else if(hi == 2) axH = 0;
		if(re == 0) axV -= crabSpeed; else if(re == 1) axV = crabSpeed; else if(re == 2) axV = 0; else if(re >= 3 && hh < 30){
		//If player is closer than 30 units, clinging commences.
		var df = transform.position - playr.transform.position;
		// Only positive offsets are capped: with crabSpeed 1, an offset x of 10 gives axH -1,
		// while an offset of -10 stays as it is and gives axH 10.
		if(df.x > crabSpeed) df.x = crabSpeed;
		if(df.z > crabSpeed) df.z = crabSpeed;
		axH=df.x*-1;
		axV=df.z*-1;
		}
		}

	}
	public System.Collections.IEnumerator deadanim(){
		dead = true;
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefabCoin,transform.position,Quaternion.identity);
		Vector3 goVelocity = transform.TransformDirection(Vector3.forward*900);
		// Range(1,85) yields 1 to 84; x is scaled by that draw times 0.01 and z by 360 minus a
		// second draw times 0.01, which scatters the three coins.
		goVelocity.x = (goVelocity.x * UnityEngine.Random.Range(1,85))*0.01f;
		goVelocity.z = (goVelocity.z * (360-UnityEngine.Random.Range(1,85)))*0.01f;
		go.rigidbody.velocity = goVelocity;
		GameObject to = (GameObject)UnityEngine.Object.Instantiate(prefabCoin,transform.position,Quaternion.identity);
		Vector3 toVelocity = transform.TransformDirection(Vector3.right*-900);
		toVelocity.x = (toVelocity.x * UnityEngine.Random.Range(1,85))*0.01f;
		toVelocity.z = (toVelocity.z * (360-UnityEngine.Random.Range(1,85)))*0.01f;
		to.rigidbody.velocity = toVelocity;
		GameObject ee = (GameObject)UnityEngine.Object.Instantiate(prefabCoin,transform.position,Quaternion.identity);
		Vector3 eeVelocity = transform.TransformDirection(Vector3.left*900);
		eeVelocity.x = (eeVelocity.x * UnityEngine.Random.Range(1,85))*0.01f;
		eeVelocity.z = (eeVelocity.z * (360-UnityEngine.Random.Range(1,85)))*0.01f;
		ee.rigidbody.velocity = eeVelocity;
		audio.clip = sfxCrab;
		audio.Play();

		destroyScript.StartCoroutine("addScore", 100);
		yield return new WaitForSeconds(1.0f);
		destroyScript.onlyRemove();
	}
	public System.Collections.IEnumerator deadanimnocoin(){
		dead = true;
		audio.clip = sfxCrab;
		audio.Play();
		yield return new WaitForSeconds(1.0f);
		destroyScript.onlyRemoveNoCoin();
	}
	public System.Collections.IEnumerator stopAndGo(){
		//wait randomly before starting
		yield return new WaitForSeconds(0.05f*UnityEngine.Random.Range(0,20));
		if(stopMoving == false){
		pickADirection();
		} else {
		yield return new WaitForSeconds(1.1f);
		}
		 // A fresh instance is started by name as the last step, so only one loop keeps running.
		 StartCoroutine("stopAndGo");
	}
	public  void OnTriggerEnter(object other){
		if(((Component)other).transform.root.CompareTag("enemyBlocker")){
			//find new dir i must
			StartCoroutine(mayNotPickForAWhile());
			var qq = mySourceObject.position - transform.position;
				axH = qq.x;
			axV = qq.z;
		}
	}
	public System.Collections.IEnumerator mayNotPickForAWhile(){
		mayNotPick = true;
		yield return new WaitForSeconds(3.0f);
		mayNotPick = false;
	}
	public  void OnControllerColliderHit(ControllerColliderHit hit){
		var q = hit.normal;
		// Replaces the whole rotation so that the crab's up axis matches the surface normal it
		// touched.
		transform.rotation = Quaternion.FromToRotation(Vector3.up, q);
	}
	public  void Main(){
	}

}
