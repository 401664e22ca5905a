/*
 * Drives a fish that leaps out of the water and flops about on land. Start picks the water object,
 * then schedules jump at a fixed interval and sparteljump once a second. FixedUpdate switches
 * gravity off below the water's height and on above it. OnCollisionEnter above the water sets
 * spartel, which makes sparteljump hop the fish until it falls back under the surface, where
 * FixedUpdate clears the flag. Removal goes through enemy_destroy.onlyRemove when the object named
 * _PLAYER is more than 100 units away, or when a jump would start beyond allowedDistance from the
 * start point.
 */
using UnityEngine;

[System.Serializable]
public class enemy_fish_movement : MonoBehaviour
{
	
	public float timer = 0f;
	public GameObject animationObject;
	public GameObject tmesh;
	public bool spartel = false;	
	public float allowedDistance = 150f;
	public Vector3 direction = Vector3.right;
	
	public Vector3 myStartPoint = Vector3.zero;
	public float distanceFromStartPoint = 0f;
	 
	public GameObject waterObject;
	private GameObject water;
	private GameObject player;
	
	private enemy_destroy destroyScript;
	
	public void Awake()
	{
		destroyScript = (enemy_destroy)GetComponent("enemy_destroy");
	}

	public void Start ()
	{	
		if(waterObject == null)
			water = GameObject.FindWithTag("water");
		else
			water = waterObject;
		
		player = GameObject.FindWithTag("Player");
		
		tmesh.renderer.enabled = true;
		transform.rotation = Quaternion.identity;
		// The first jump comes after a random delay between 0 and twice timer, then repeats every
		// timer seconds.
		InvokeRepeating("jump", Random.Range(.0f,timer*2), timer);
		InvokeRepeating("sparteljump", .0f, 1.0f);
		
		myStartPoint = transform.position;
		tplayer = GameObject.Find("_PLAYER");
		
	}
	
	GameObject tplayer;
	public void FixedUpdate()
	{
		if(Vector3.Distance(transform.position, tplayer.transform.position)>100)
		{
			destroyScript.onlyRemove();
		}
		
		if(transform.position.y<water.transform.position.y)
		{
			if(spartel)
			{
				animationObject.animation.CrossFade("jump");
				spartel = false;
			}
			
			rigidbody.useGravity = false;
			transform.rotation = Quaternion.identity;
			// Integer Random.Range excludes the top, so each horizontal push is between -55 and 54
			// on x and z.
			rigidbody.AddForce(Random.Range(-55,55), 0, Random.Range(-55,55));
		}
		else
			rigidbody.useGravity = true;
		
	}
	
	public void sparteljump()
	{
		if(spartel)
			rigidbody.AddForce(Random.Range(-100,100), 200, Random.Range(-100,100));
	}
	
	public void jump()
	{
		if(transform.position.y<water.transform.position.y)
		{
			distanceFromStartPoint = Vector3.Distance(transform.position, myStartPoint);
			
			if( distanceFromStartPoint < allowedDistance)
			{
				animationObject.animation.CrossFade("jump");
				
				transform.rotation = Quaternion.identity;
				
				// Velocity is cleared so each leap starts from rest, then an upward force of 390
				// to 549 is added.
				rigidbody.velocity = new Vector3(0, 0, 0);
				
				rigidbody.AddForce(Vector3.up*Random.Range(390,550));
				rigidbody.AddForce(Vector3.forward);
				rigidbody.AddTorque(direction*1);
			}
			else
				destroyScript.onlyRemove();
		}
	}
	
	public void OnCollisionEnter (Collision collision)
	{
		if (transform.position.y>water.transform.position.y)
		{
			animationObject.animation.CrossFade("spartel");
			spartel = true;
		}
	}
	
	

}
