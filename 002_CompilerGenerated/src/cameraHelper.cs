/*
 * Trigger zone that shifts the main camera's distance and height while the player is inside. Start
 * caches the camera script's distance and height. Trigger enter and exit set the sign of a
 * per-frame step, and Update accumulates it into a 0..1 blend factor. That factor lerps distance
 * and height toward the cached values plus the configured additions. Entry can also start a
 * temporary look-at routine, which exit may cancel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = System.Array;
using CompilerGenerated;

[Serializable]
public class cameraHelper : MonoBehaviour
{
	private camera_galsaZa camScript;

	/// <summary>
	/// Blend factor, clamped to 0..1; 0 means the cached start values.
	/// </summary>
	private float c;

	/// <summary>
	/// Added to c each frame: +movementSpeed inside, -movementSpeed after exit, 0 before any
	/// contact.
	/// </summary>
	private float dir;

	private float startHeight;

	private float startDistance;

	private float startMaxSpeed;

	public float destinationHeightAdd;

	public float destinationDistanceAdd;

	public float movementSpeed;

	public Transform[] lookAtAnObject;

	public int[] lookAtAnObjectForHowLong;

	public int[] lookOrMoveTo;

	public bool lookAtAnObjectResetOnExit;

	public bool lookAtAnObjectDisableControls;

	public int lookAtAnObjectMaxSpeedTemp;

	public bool isActive;

	private Vector3 oldCamPos;

	public cameraHelper()
	{
		this.camScript = null;
		this.c = 0f;
		this.dir = 0f;
		this.startHeight = 0f;
		this.startDistance = 0f;
		this.startMaxSpeed = 0f;
		this.destinationHeightAdd = 5f;
		this.destinationDistanceAdd = 5f;
		this.movementSpeed = 0.05f;
		this.lookAtAnObjectResetOnExit = true;
		this.lookAtAnObjectDisableControls = true;
		this.lookAtAnObjectMaxSpeedTemp = 15;
		this.isActive = false;
		this.oldCamPos = Vector3.zero;
	}

	public virtual void Start()
	{
		this.camScript = (camera_galsaZa)(object)GameObject.Find("_Camera_main").GetComponent(typeof(camera_galsaZa));
		this.startDistance = this.camScript.distance;
		this.startHeight = this.camScript.height;
		this.startMaxSpeed = this.camScript.maxSpeed;
	}

	public virtual void Update()
	{
		this.c += this.dir;
		// The blend is frame-based: at movementSpeed 0.05 it needs 20 frames; with startDistance
		// 10 and an add of 5, c at 0.5 gives distance 12.5.
		if ((double)this.c > +1.0)
		{
			this.c = 1f;
		}
		// Only dropping below zero ends activity, so the exit transition still lerps back to the
		// start values before stopping.
		if ((double)this.c < +0.0)
		{
			this.isActive = false;
			this.c = 0f;
		}
		if (this.isActive)
		{
			this.camScript.distance = Mathf.Lerp(this.startDistance, this.startDistance + this.destinationDistanceAdd, this.c);
			this.camScript.height = Mathf.Lerp(this.startHeight, this.startHeight + this.destinationHeightAdd, this.c);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			this.dir = this.movementSpeed;
			this.isActive = true;
			if (Extensions.get_length((Array)this.lookAtAnObject) > 0)
			{
				base.StartCoroutine("setTempTarget", other.transform.root);
			}
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			this.dir = this.movementSpeed * -1f;
			if (this.lookAtAnObject != null)
			{
				if (this.lookAtAnObjectResetOnExit)
				{
					this.camScript.target = other.transform.root;
					// Stopping by name only ends a run started by name, as in OnTriggerEnter.
					base.StopCoroutine("setTempTarget");
				}
			}
		}
	}

	public virtual IEnumerator setTempTarget(object playerObject)
	{
		return new CameraHelperSetTempTargetRoutine(playerObject, this).GetEnumerator();
	}

	public virtual void activateByFunction()
	{
		cameraHelper cameraHelper = this;
		this.oldCamPos = GameObject.Find("_Camera_main").transform.position;
		GameObject.Find("_Camera_main").transform.position = base.transform.position;
		this.camScript.target = null;
		this.StartCoroutine_Auto(cameraHelper.setTempTarget(GameObject.Find("_PLAYER").transform));
	}

	public virtual void Main()
	{
	}
}
