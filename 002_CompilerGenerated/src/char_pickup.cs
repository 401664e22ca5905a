/*
 * Lets the player pick up, carry and drop tagged rigidbodies with Fire1. Holding the button opens
 * a 0.3-second listening window, and trigger contacts during that window store a candidate in obj.
 * When weapon 0 is selected in char_GLOBALS, FixedUpdate either starts pickupThingie on that
 * candidate or, while something is carried, sets off explosive boxes and starts letgoThingie.
 * Picking up makes the body kinematic and parents it to this transform; dropping restores physics,
 * moves it slightly at random and clears both references.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class char_pickup : MonoBehaviour 
{
	// the obj we are currently holding
	private Rigidbody obj;
	
	/// <summary>
	/// The body actually being carried, while obj is only the candidate in range. Null means empty
	/// hands, which char_animations and char_trigger check.
	/// </summary>
	public Rigidbody activeobj;
	
	public GameObject parentToWhichObject;
	//the hand that holds what is picked up
	internal GameObject handObject { get { return parentToWhichObject; } }
	
	public Vector3 characterControllerCenterLarge = new Vector3(0, 0.4f, 1.3f);
	
	public Vector3 characterControllerCenterSmall = new Vector3(0.3f, 0.3f, 0);
	
	public float characterControllerRadiusLarge = 1.2f;
	
	public float characterControllerRadiusSmall = 0.4f;
	
	public GameObject animationObject;
	
	private bool maypickup = true;
	
	public AudioClip sfxPickup;
	
	public AudioClip sfxThrow;
	
	private BoxCollider activeobjBoxComponent;
	
	public bool pickupListener = false;
	
	/// <summary>
	/// Stored as object, so activeWeapon is read by name through the runtime's property lookup
	/// rather than through a typed field.
	/// </summary>
	public object globalScript;
	
	public void Awake()
	{
		this.globalScript = GameObject.Find("_PLAYER").GetComponent("char_GLOBALS");
	}
	
	public IEnumerator setPickupListener()
	{
		this.pickupListener = true;
		yield return new WaitForSeconds(0.3f);
		this.pickupListener = false;
	}
	
	public void FixedUpdate()
	{
		if (Input.GetButton("Fire1"))
		{
			// The window restarts only once it has closed, so holding the button renews it every
			// 0.3 seconds instead of starting a new coroutine on each step.
			if (!this.pickupListener)
			{
				this.StartCoroutine("setPickupListener");
			}

			// GetButton stays true on every physics step while held, so maypickup is what stops
			// the pickup and drop branches from firing again while pickupThingie runs.
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(this.globalScript, "activeWeapon"), 0))
			{
				if (this.activeobj == null && this.obj && this.maypickup)
				{
					this.StartCoroutine("pickupThingie");
				}
				else if (this.activeobj && this.maypickup)
				{
					if (this.activeobj.gameObject.CompareTag("explosiveBox"))
					{
						// The box becomes solid again and is retagged before it explodes; the new
						// tag later stops letGoOnly from resetting its scale.
						this.activeobjBoxComponent.isTrigger = false;
						this.activeobj.gameObject.tag = "explosiveBoxOnFire";
						explosive_container externText = ((explosive_container)(this.activeobj.GetComponentInChildren(typeof(explosive_container))));
						externText.StartCoroutine_Auto(externText.doExplode(false));
						this.StartCoroutine_Auto(this.antiExplodeIssue());
					}
					this.StartCoroutine("letgoThingie");
				}
			}
		}
	}
	
	public IEnumerator antiExplodeIssue()
	{
		yield return new WaitForSeconds(1.5f);
	}
	
	// pickup thingie if in range
	public IEnumerator pickupThingie()
	{
		// set maypickup to false so we can not drop while picking up
		this.maypickup = false;

		// get the trigger box collider to disable
		this.obj.gameObject.GetComponent<BoxCollider>().isTrigger = true;

		this.obj.useGravity = false;
		this.obj.isKinematic = true;
		this.obj.freezeRotation = true;
		// move obj in front of us
		this.obj.gameObject.transform.position = this.transform.position;
		// attach it
		this.obj.gameObject.transform.parent = this.transform;
		// save the parent transform to unlink it later
		this.parentToWhichObject = this.transform.parent.gameObject;
		this.activeobj = this.obj;

		// save the box collider to set it back again
		this.activeobjBoxComponent = this.activeobj.gameObject.GetComponent<BoxCollider>();

		// set back pickup method
		yield return new WaitForSeconds(0.1f);
		// maypickup reopens after 0.1 seconds, so a drop can follow soon after a pickup if the
		// button is still held.
		this.maypickup = true;

		if (this.activeobj.gameObject.CompareTag("myconcretebox"))
		{
			// new boxcollider
			BoxCollider cache = this.parentToWhichObject.GetComponent<BoxCollider>();
			print("new BOXCOLLIDER");
			print(cache.center);
			// For concrete boxes the parent's collider is resized to enclose the carried box; for
			// heavy items the item's own collider shrinks to 0.3 instead.
			cache.center = this.characterControllerCenterSmall;
			cache.size = new Vector3(1.1f, 1.2f, 1.8f);
		}
		else
		{
			if (this.activeobj.gameObject.CompareTag("pickableHeavy"))
			{
				// small collider size
				BoxCollider cw = this.activeobj.gameObject.GetComponent<BoxCollider>();
				cw.size = new Vector3(0.3f, 0.3f, 0.3f);
			}
		}
	}
	
	// drop thingie
	public IEnumerator letgoThingie()
	{
		this.StartCoroutine("letGoOnly");

		// parallel animation
		this.animationObject.gameObject.animation.wrapMode = WrapMode.ClampForever;
		// The throw clip starts at once, while letGoOnly waits 0.2 seconds before it actually
		// releases the body.
		this.animationObject.animation.CrossFade("throw");
		yield break;
	}
	
	// delayed letgo thingie
	public IEnumerator letGoOnly()
	{
		yield return new WaitForSeconds(0.2f);

		if (this.activeobj)
		{
			// delayed throw
			this.activeobj.transform.parent = null;

			// new target position
			float z = this.activeobj.transform.position.z + UnityEngine.Random.Range(1.9f * -1, 1.9f);
			// Each horizontal axis gets its own offset in the range -1.9 to 1.9, so z = 10 can
			// land anywhere from 8.1 to 11.9 and the body is not dropped exactly in place.
			Vector3 position = this.activeobj.transform.position;
			position.z = z;
			this.activeobj.transform.position = position;
			z = this.activeobj.transform.position.x + UnityEngine.Random.Range(1.9f * -1, 1.9f);
			position = this.activeobj.transform.position;
			position.x = z;
			this.activeobj.transform.position = position;
			print("RANDOM");

			// with gravity
			this.activeobj.GetComponent<BoxCollider>().isTrigger = false;
			this.activeobj.useGravity = true;
			this.activeobj.isKinematic = false;
			this.activeobj.freezeRotation = false;

			if (!this.activeobj.gameObject.CompareTag("explosiveBoxOnFire"))
			{
				// scale the box to original size
				this.activeobj.gameObject.transform.localScale = new Vector3(2, 2, 2);
			}
			this.activeobj = null;
			this.obj = null;
		}
	}
	
	/// <summary>
	/// Does the same release as letGoOnly but at once, with no throw clip, and does nothing when
	/// empty-handed.
	/// </summary>
	public void letGoOnlyWhenSwimming()
	{
		if (!this.activeobj)
		{
			return;
		}

		this.activeobj.transform.parent = null;
		float z;
		z = this.activeobj.transform.position.z + UnityEngine.Random.Range(1.9f * -1, 1.9f);
		Vector3 wx = this.activeobj.transform.position;
		wx.z = z;
		this.activeobj.transform.position = wx;
		z = this.activeobj.transform.position.x + UnityEngine.Random.Range(1.9f * -1, 1.9f);
		Vector3 zy = this.activeobj.transform.position;
		zy.x = z;
		this.activeobj.transform.position = zy;
		RuntimeServices.SetProperty(this.activeobj.GetComponent(typeof(BoxCollider)), "isTrigger", false);
		this.activeobj.useGravity = true;
		this.activeobj.isKinematic = false;
		this.activeobj.freezeRotation = false;
		if (!this.activeobj.gameObject.CompareTag("explosiveBoxOnFire"))
		{
			this.activeobj.gameObject.transform.localScale = new Vector3(2, 2, 2);
		}
		this.activeobj = null;
		this.obj = null;
	}
	
	// delayed callback for setting box size to normal
	public IEnumerator delayedSetBackBox(object activeobj)
	{
		yield return new WaitForSeconds(1);
		((Component)activeobj).GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
	}
	
	// delayed character walking
	public IEnumerator delayedWalking(object cws)
	{
		yield return new WaitForSeconds(0.8f);
		((char_walker)cws).twoManBox = false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		Rigidbody rb = other.attachedRigidbody;

		// Contacts are ignored outside the listening window, so walking past a box without
		// pressing Fire1 never selects it.
		if (rb && this.pickupListener)
		{
			if (rb.CompareTag("pickable") || rb.CompareTag("pickableHeavy") || rb.CompareTag("explosiveBox"))
			{
				this.obj = rb;
			}
		}
	}
	
	public void OnTriggerStay(Collider other)
	{
		Rigidbody rb = other.attachedRigidbody;

		if (rb && this.pickupListener)
		{
			if (rb.CompareTag("pickable") || rb.CompareTag("pickableHeavy") || rb.CompareTag("explosiveBox"))
			{
				this.obj = rb;
			}
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		// Any collider that leaves clears the candidate, even while another pickable body still
		// overlaps; OnTriggerStay picks it again on a later step if the window is open.
		this.obj = null;
	}
}
