/*
 * Runs a spearman that wanders between random points until the player is within attackDistance and
 * less than 45 degrees off its facing, then chases and attacks. While spotted it walks until
 * within tdist, then either stabs with stitch or throws with dothrow. Each coroutine holds
 * isattacking, so only one runs at a time. Beyond attackDistance it drops back to wandering, and
 * stopAttacking with a nonzero time also blocks re-spotting for that long through backToAttack.
 * deadanim ends it, dropping the held spear and reporting the removal through enemy_destroy.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemy_zulu : MonoBehaviour
{
	
	public Transform attackObject;
	
	public float rotationSpeed = 5.0f;
	
	public float attackDistance = 15.0f;
	public float stitchDistance = 4.0f;
	public float throwDistance = 14.0f;
	
	public float wanderSpeed = 6.0f;
	public float attackSpeed = 11.0f;
	
	public bool dead = false;
	
	public GameObject animationGameObject;
	public GameObject triggerObject;
	
	public GameObject spearPrefab;
	public bool throwSpears = false;
	
	
	public AudioClip sfx_attackplayer;
	public AudioClip sfx_spear;
	
	public Transform zuluHand;
	
	public GameObject coinPrefab;
	public GameObject spearmanMesh;
	
	public GameObject triggerObj;
	
	private bool ismoving = true;
	private bool iswalking = true;
	private bool isattacking = false;
	
	private int actualSpeed = 6;
	
	public bool spotted = false;
	private bool forceNoAttack = false;
	
	private Vector3 RandomTargetWhenNotAttacking = Vector3.zero;
	
	private GameObject tplayer;
	
	private GameObject spearobj;
	
	private float tdist = 0f;
	
	public IEnumerator Start()
	{
		yield return null;
		// tdist is the distance at which chasing stops: throwDistance for a thrower,
		// stitchDistance otherwise.
		if(throwSpears)
		{
			tdist = throwDistance;
		}
		else
		{
			tdist = stitchDistance;
		}
		
	}
	
		
	public IEnumerator deadanim()
	{
		iswalking = true;
		// The tags are cleared and dead is set at once; Update and every movement and targeting
		// method check dead and return.
		triggerObject.tag = "Untagged";
		triggerObj.tag = "Untagged";
		ismoving = false;
		dead = true;
		animationGameObject.animation.Stop();
		animationGameObject.animation.CrossFade("dead");
		yield return new WaitForSeconds(3.0f);
		iswalking = false;
		animationGameObject.animation.Stop();
		// The coin and the falling spear appear only if the spear is still parented to the
		// spearman; onlyRemove then reports the removal to the spawner.
		if(spearobj.transform.parent)
		{
			var coin = Instantiate(coinPrefab, transform.position, Quaternion.identity);
			Destroy(coin, 2.0f);
			
			spearobj.transform.position = spearmanMesh.transform.position;
			
			spearobj.AddComponent("Rigidbody");
			spearobj.rigidbody.AddForce(Vector3.up*Random.Range(40,50));
			spearobj.rigidbody.AddForce(new Vector3(Random.Range(-10, 10), 5, Random.Range(-10, 10)));
			spearobj.tag = "pickable";
			
			spearobj.collider.isTrigger = false;
			
			spearobj.transform.parent = null;
		}
		
		
		((enemy_destroy)GetComponent(typeof(enemy_destroy))).onlyRemove();
		yield break;
		
	}
	
	public void setThrowSpears(object val)
	{
		if(dead==true) return;
		// val is unboxed as bool, so it must be a boxed bool. A thrower is marked by coloring its
		// second material red, which needs at least two materials.
		throwSpears = (bool)val;
		
		if(throwSpears)
		{
			tdist = throwDistance;
			spearmanMesh.renderer.materials[1].color = Color.red;
		}
		else
		{
			tdist = stitchDistance;
		}
		
	}
	
	public void Update()
	{
		if(dead==true) return;
		
		if(attackObject==null)
		{
			if(GameObject.FindWithTag("Player"))
				attackObject = GameObject.FindWithTag("Player").transform;
		}
		
		var relativePoint3 = attackObject.transform.position - transform.position;
		
		var diff = transform.TransformDirection(Vector3.forward);

		var angle = Vector3.Angle(relativePoint3, diff);
		
		var distance = Vector3.Distance(transform.position, attackObject.position);
		
		if(distance < attackDistance && angle<45 && forceNoAttack==false)
		{
			startAttacking();
			actualSpeed = (int)attackSpeed;
		}
		
		if(spotted==true && distance > tdist)
		{
			if(ismoving) MoveTowards(attackObject.position);
			doRotateTowards(attackObject.position);
		}
		else if( spotted==true && !throwSpears && !(distance > tdist) && spearobj.transform.parent!=null && !isattacking )
		{
			// This runs while in range, and only one stitch coroutine runs at a time.
			StartCoroutine(stitch());
		}
		else if( spotted==true && throwSpears && !(distance > tdist) && distance>stitchDistance && spearobj.transform.parent!=null && !isattacking )
		{
			// A thrower only throws between stitchDistance and tdist. With the defaults 4 and 14
			// it throws at 10 units away and stands still at 3, since none of the three branches
			// matches.
			StartCoroutine(dothrow());
		}
		
		//stop attacking
		if(distance > attackDistance)
		{
			// Past attackDistance this runs every frame, clearing spotted and crossfading the walk
			// animation again.
			stopAttacking(0);
		}
		
		
		// didnt spot the player
		if(spotted==false)
		{
			actualSpeed = (int)wanderSpeed;
			
			if(Vector3.Distance(transform.position, RandomTargetWhenNotAttacking) < 1)
				chooseNewDirection();
			else
			{
				MoveTowards(RandomTargetWhenNotAttacking);
				doRotateTowards(RandomTargetWhenNotAttacking);
			}
		}
	}
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, attackDistance);
	}
	
	public void doRotateTowards(Vector3 position)
	{
		if(dead==true) return;
		
		var difference = position - transform.position;
		difference.y = 0;
		// When the flat offset is under half a unit, a new wander target is picked instead of
		// turning.
		if(difference.magnitude<0.5) 
		{
			chooseNewDirection();
		}
		else
		{
			
			// The Slerp factor is rotationSpeed times frame time, about 0.083 a frame at 5 and 60
			// frames per second; the euler reset keeps only the yaw.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(difference), rotationSpeed * Time.deltaTime);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}
	}
	
	public void chooseNewDirection()
	{
		if(dead==true) return;
		
		// Integer ranges exclude the top, so the new target is offset by -20 to 19 on x and z at
		// the current height.
		int x = Random.Range(-20, 20);
		int z = Random.Range(-20, 20);
		
		RandomTargetWhenNotAttacking = new Vector3(transform.position.x+x, 
													transform.position.y, 
													transform.position.z+z);
	}
	
	public IEnumerator stitch()
	{
		isattacking = true;
		spearobj.animation.CrossFade("stitch");
		yield return new WaitForSeconds(0.1f);
		
		while(spearobj.animation.isPlaying)
		{
			yield return null;
		}
		
		isattacking = false;
		// The pushed spear takes the spearman's rotation, so it is pushed the way he faces.
		var pushforw = (GameObject)Instantiate(spearPrefab, transform.position, transform.rotation);
		Destroy(pushforw, 2.0f);
		pushforw.transform.position = spearmanMesh.transform.position;
		// The force is in the spear's local space, 800 up and 12000 forward, and the spear
		// vanishes after two seconds.
		pushforw.rigidbody.AddForce(pushforw.transform.TransformDirection(new Vector3(0, 800, 12000)));
		pushforw.tag = "pickable";
		pushforw.collider.isTrigger = false;
		
		// A second spear appears at the player's position shifted by -5 to 4 on x and y, is driven
		// down and lasts 30 seconds.
		var d = (GameObject)Instantiate(spearPrefab, transform.position, Quaternion.identity);
		Destroy(d, 30.0f);
		d.transform.position = attackObject.position;
		Vector3 dropPosition = d.transform.position;
		dropPosition.y = dropPosition.y + Random.Range(-5,5);
		dropPosition.x = dropPosition.x + Random.Range(-5,5);
		d.transform.position = dropPosition;
		d.rigidbody.AddForce(Vector3.down*10000);
		
		yield break;
	}
	
	public IEnumerator dothrow()
	{
		isattacking = true;
		spearobj.animation.CrossFade("throw");
		
		// A throw waits a fixed half second instead of waiting for the animation to end.
		yield return new WaitForSeconds(0.5f);
		
		isattacking = false;
		var dpush = (GameObject)Instantiate(spearPrefab, transform.position, transform.rotation);
		dpush.transform.position = spearmanMesh.transform.position;
		// The thrown spear gets more lift and push than a stitch: 2300 up and 15500 forward in its
		// own space.
		dpush.rigidbody.AddForce(dpush.transform.TransformDirection(new Vector3(0, 2300, 15500)));
		dpush.tag = "pickable";
		dpush.collider.isTrigger = false;
		
		var d = (GameObject)Instantiate(spearPrefab, transform.position, Quaternion.identity);
		Destroy(d, 30.0f);
		d.transform.position = attackObject.position;
		Vector3 dropPosition = d.transform.position;
		dropPosition.y = dropPosition.y + Random.Range(-5,5);
		dropPosition.x = dropPosition.x + Random.Range(-5,5);
		d.transform.position = dropPosition;
		d.rigidbody.AddForce(Vector3.down*10000);
		
		yield break;
	}
	
	public void headTowardsPlayer()
	{
		if(dead==true) return;
		if(!attackObject) return;
		RandomTargetWhenNotAttacking = new Vector3(attackObject.position.x, transform.position.y, attackObject.position.z);
	}
	
	public void headTowards(object trans)
	{
		// trans must be a Transform; stopAttacking(2) blocks re-spotting for two seconds, and the
		// target keeps the spearman's own height.
		stopAttacking(2);
		
		if(dead==true) return;
		RandomTargetWhenNotAttacking = new Vector3(((Transform)trans).position.x, transform.position.y, ((Transform)trans).position.z);
	}
	
	public void MoveTowards(Vector3 position)
	{
		if(iswalking==false) return;
		if(dead==true) return;
		
		// Steering comes from doRotateTowards; this only moves along the current facing at
		// actualSpeed, with 9 units per second downward. At speed 6 and 60 frames per second a
		// frame moves 0.1 forward and 0.15 down.
		var speedH = 0;
		
		var controller = (CharacterController) GetComponent(typeof(CharacterController));
		
		var speed = new Vector3(speedH, 0, actualSpeed);
		speed = transform.TransformDirection(speed);
		speed.y = speed.y - 9;
		
		controller.Move(speed * Time.deltaTime);
	}
	
	
	public void startAttacking()
	{
		if(dead==true) return;
		// Returning while spotted makes the sound and run animation start once per spotting.
		if(spotted==true) return;
		
		audio.clip = sfx_attackplayer;
		audio.Play();
		audio.pitch = Random.Range(1f, 1.4f);
		
		spotted = true;
		animationGameObject.animation["run"].speed = 2;
		animationGameObject.animation.CrossFade("run");
		animationGameObject.animation.wrapMode = WrapMode.Loop;
	}
	
	public IEnumerator backToAttack(object forHowLong)
	{
		// Convert.ToSingle takes the boxed int that stopAttacking passes through StartCoroutine.
		yield return new WaitForSeconds(System.Convert.ToSingle(forHowLong));
		forceNoAttack = false;
		yield break;
	}
	
	public void stopAttacking(int forHowLong)
	{
		if(dead==true) return;
		
		// A nonzero time blocks spotting for that many seconds, unless a block is already running;
		// the coroutine is only started while this component is enabled.
		if(forHowLong!=0 && forceNoAttack==false)
		{
			forceNoAttack = true;
			if(this.enabled)
				StartCoroutine("backToAttack", forHowLong);
		}
			
		spotted = false;
		animationGameObject.animation["walk"].speed = 1;
		animationGameObject.animation.CrossFade("walk");
		animationGameObject.animation.wrapMode = WrapMode.Loop;
	}

}
