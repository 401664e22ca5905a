/*
 * Moves an insect through the modes held in modus: lower sinks it, raise lifts it, fly steers it
 * toward the player, and walk crawls toward the player with a level heading. The feet and eyes
 * triggers and the attack coroutine change modes through setModus, which does nothing while
 * ignoreAll is set. ignoreAll keeps the insect idle from a distant start until the player comes
 * within activeWhenCloserThan, and again while dying. die stops it and drops it, and
 * die_sequence_goaway later spawns a coin and reports the removal through enemy_destroy.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemy_insect_movement : MonoBehaviour
{
	public float rotationSpeed = 50.0f;
	public float termiteSpeed = 1.5f;
	public float termiteSpeedFly = 3.0f;
	public string modus = "lower"; // walk, fly, lower or raise
	
	public bool isAttacking = true; // not neccessary but makes sense to have it while ==true
	
	private Vector3 relativeTargetPoint = Vector3.zero;
	private Vector3 absoluteTargetPoint = Vector3.zero;
	
	private GameObject target;
	private GameObject animationObject;
	
	private float termiteSpeedFlyCurrent = 3.0f;
	
	public bool dead = false;
	public bool ignoreLower = false; // if you set some scripts ignore the lowering!
	public bool ignoreAll = false;
	public GameObject coinPrefab;
	public GameObject heartPrefab;
	
	public AudioClip sfxZumm;
	public AudioClip sfxHurt;
	
	public float activeWhenCloserThan = 100f;
	
	public void Start()
	{
		rigidbody.freezeRotation = true;
		target = GameObject.Find("_PLAYER");
		animationObject = transform.Find("termite").gameObject;
		Vector3 pos = transform.position;

		// setModus runs before ignoreAll can be set, so even an insect that starts far away begins
		// in lower mode.
		setModus("lower", 0);
		
		if(Vector3.Distance(pos, target.transform.position)>activeWhenCloserThan)
			ignoreAll = true;

	}
	
	
	public void Update()
	{
		if(ignoreAll)
		{
			if(Vector3.Distance(transform.position, target.transform.position)<activeWhenCloserThan && dead==false)
				ignoreAll = false;
				
			// Zeroing the x and z parts of the rotation quaternion leaves only the y and w parts,
			// which keeps just the turn about the vertical axis.
			Quaternion idleRotation = transform.rotation;
			idleRotation.x = 0;
			transform.rotation = idleRotation;
			idleRotation = transform.rotation;
			idleRotation.z = 0;
			transform.rotation = idleRotation;
			return;
		}
		
		Vector3 lookDir = Vector3.zero;	
		Vector3 targetDir = Vector3.zero;
		
		if(modus == "fly")
		{
			if(target)
				absoluteTargetPoint = target.transform.TransformPoint(relativeTargetPoint);
			
			lookDir = transform.TransformDirection(Vector3.forward);
			targetDir = absoluteTargetPoint - transform.position;
			// The turn is limited to rotationSpeed degrees per second; at 50 and 60 frames per
			// second that is about 0.83 degrees a frame. The vector's length may also grow by up
			// to 1 toward the distance to the target.
			targetDir = Vector3.RotateTowards(lookDir, targetDir, rotationSpeed * Mathf.Deg2Rad * Time.deltaTime, 1.0f);

			
			
					Vector3 lookDir2 = lookDir;			


				Vector3 targetDir2 = targetDir;
				
			lookDir2.y = 0;
				targetDir2.y = 0;
				
				// diff compares the horizontal parts of the old forward and the new vector, so
				// both a sharp turn and the length growth raise it. Flying level straight at a
				// player 10 units away gives length 2 and diff 1, so speed rises by 0.5; at 1.5
				// units away diff is 0.25 and speed falls.
				float diff = (lookDir2-targetDir2).sqrMagnitude;
				if(diff>0.8f)
					termiteSpeedFlyCurrent = termiteSpeedFlyCurrent + 0.5f;
				else
					termiteSpeedFlyCurrent = termiteSpeedFlyCurrent - 0.5f;
				
				// Speed stays between 1.5 and termiteSpeedFly; after setModus("fly") resets it to
				// 0, the first frame gives 0.5, which is raised to 1.5.
				if(termiteSpeedFlyCurrent>termiteSpeedFly)
					termiteSpeedFlyCurrent = termiteSpeedFly;
				else if(termiteSpeedFlyCurrent<1.5f)
					termiteSpeedFlyCurrent = 1.5f;
						

			transform.rotation = Quaternion.LookRotation(targetDir);
			transform.position = transform.position + (transform.TransformDirection(Vector3.forward) * Time.deltaTime * termiteSpeedFlyCurrent);
			
			
			float distanceRateTempo = Vector3.Distance(target.transform.position, transform.position);
			if(distanceRateTempo < 13.0f)
				StartCoroutine("attack");
				
			if(distanceRateTempo > 40.0f && ignoreLower==false)
			{				
				setModus("lower", 0);
			}
		}
		else if(modus=="walk")
		{
			if(target)
				absoluteTargetPoint = target.transform.TransformPoint(relativeTargetPoint);
			
			lookDir = transform.TransformDirection(Vector3.forward);
			targetDir = absoluteTargetPoint - transform.position;
			targetDir = Vector3.RotateTowards(lookDir, targetDir, rotationSpeed * Mathf.Deg2Rad * Time.deltaTime, 1.0f);

			transform.rotation = Quaternion.LookRotation(targetDir);
			
			Quaternion walkRotation = transform.rotation;
			walkRotation.x = 0;
			transform.rotation = walkRotation;
			walkRotation = transform.rotation;
			walkRotation.z = 0;
			transform.rotation = walkRotation;
			
			transform.position = transform.position + (transform.TransformDirection(Vector3.forward) * Time.deltaTime * termiteSpeed);
			
			if(Vector3.Distance(target.transform.position, transform.position) <15.0f)
			{
				setModus("raise", 0);
				// isAttacking is set again half a second later. setModus("raise") only stores the
				// mode, so the raise branch lifts the insect until a trigger switches it to fly.
				StartCoroutine(stopRaiseDelayed(0.5f));
			}
		}
		else if(modus=="lower")
		{
			Vector3 lowerPosition = transform.position;
			lowerPosition.y = transform.position.y - 0.8f * Time.deltaTime * termiteSpeed;
			transform.position = lowerPosition;
		}
		else if(modus=="raise")
		{
			Vector3 raisePosition = transform.position;
			raisePosition.y = transform.position.y + 2.5f * Time.deltaTime * termiteSpeed;
			transform.position = raisePosition;
			StartCoroutine(delayedAnimation("fly", 0));
		}
	}
	

	
	public IEnumerator hurt()
	{		
		yield return new WaitForSeconds(1.2f);
		audio.clip = sfxHurt;
		audio.Play();
		yield break;
	}
	
	public void die()
	{
		dead = true;
		// setModus runs before ignoreAll is set, or it would ignore the idle mode; no Update
		// branch matches idle, so the insect stops steering.
		setModus("idle", 0);
		ignoreAll = true;
		
		animationObject.animation.Stop();
		

		StartCoroutine(die_sequence_fall());
	}
	
	public IEnumerator die_sequence_fall()
	{
		yield return new WaitForSeconds(0.3f);
		
		ignoreAll = false;
		// The downward push is applied once as an acceleration. Landing on ground also makes the
		// feet trigger start die_sequence_goaway, besides the call 7.5 seconds later.
		rigidbody.AddForce(new Vector3(0, -300, 0), ForceMode.Acceleration);
		audio.Stop();
		
		yield return new WaitForSeconds(7.5f);
		StartCoroutine(die_sequence_goaway());
		yield break;
	}
	
	public IEnumerator die_sequence_goaway()
	{
		yield return new WaitForSeconds(0.3f);
		
		var coin = Instantiate(coinPrefab, transform.position, Quaternion.identity);
		Destroy(coin, 2.0f);
		
		((enemy_destroy)GetComponent(typeof(enemy_destroy))).onlyRemove();
		
		yield break;
	}
	
	
	
	
	/// <summary>
	/// sec is unboxed with a float cast, so callers must pass a float such as 0.5f; a boxed int
	/// would throw.
	/// </summary>
	public IEnumerator stopRaiseDelayed(object sec)
	{
		yield return new WaitForSeconds((float)sec);
		isAttacking = true;
		yield break;
	}
	
	public IEnumerator attack()
	{
		if(isAttacking==false)	yield break;
		
		// dist is sampled again each frame in the loop below, which waits while the player stays
		// close and dead stays false.
		float dist = Vector3.Distance(target.transform.position, transform.position);
		
		setModus("walk", 2);
		
		yield return new WaitForSeconds(2.0f);
		isAttacking = false;
		
		// isAttacking stays false from two seconds after the attack starts until one second after
		// the player is 15 or more units away or the insect dies, which spaces out repeated
		// attacks.
		while(dist<15 && dead==false)
		{
			yield return null;
			dist = Vector3.Distance(target.transform.position, transform.position);
		}
		
		StartCoroutine(stopRaiseDelayed(1.0f));
		
		yield break;
		
	}
	
	public void setModus(string ttype, float delayedAnim)
	{
		if(ignoreAll) return;
		
		modus = ttype;
		
		// Only fly and walk have side effects; any other value, such as raise, lower or idle, is
		// just stored.
		if(ttype=="fly")
		{
			StartCoroutine(delayedAnimation("fly", delayedAnim));
			termiteSpeedFlyCurrent = 0;
			audio.clip = sfxZumm;
			audio.loop = true;
			audio.Play();
		}
		else if(ttype=="walk")
		{
			StartCoroutine(delayedAnimation("walk", delayedAnim));
			
			Quaternion walkRotation = transform.rotation;
			walkRotation.x = 0;
			transform.rotation = walkRotation;
			walkRotation = transform.rotation;
			walkRotation.z = 0;
			transform.rotation = walkRotation;
			
			audio.Stop();
		}
	}
	
	
	public IEnumerator delayedAnimation(object which, object howlong)
	{
		// Convert.ToSingle accepts both the boxed int 0 and the float delays that callers pass.
		yield return new WaitForSeconds(System.Convert.ToSingle(howlong));
		animationObject.animation.CrossFade((string)which);
		yield break;
	}
	
	
	
	public void OnControllerColliderHit (ControllerColliderHit hit)
	{
		Vector3 newUp = hit.normal;
    transform.rotation = Quaternion.FromToRotation(Vector3.up, newUp);
	}
}
