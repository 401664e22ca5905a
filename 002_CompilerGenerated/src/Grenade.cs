/*
 * A thrown grenade body. If Go has not run by the end of the first frame, Start turns its collider
 * into a trigger. Go enables physics and launches the grenade along its forward axis. Each
 * collision plays a tink scaled by impact speed and starts Fuse, which stops particle emitters,
 * destroys children lacking a TrailRenderer and detaches the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Grenade : MonoBehaviour
{
	public float volumeAt1MPS;
	public AudioClip tinkSound;
	public float adjustForAngle = 1;
	public float speed;
	public float rotation;
	public float timerAfterHit;
	public GameObject explosion;
	private bool gone;
	private bool ignore = true;
	private bool fuse;
	
	public IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		if(!gone)
			collider.isTrigger = true;
	}
	
	public void Go()
	{
		gone = true;
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		// Angle factor: with adjustForAngle 1, a level throw (forward.y 0) goes at half speed and
		// a straight-up throw at full speed; with 0 the speed is unscaled.
		var mult = Mathf.Lerp(1, (transform.forward.y+1)/2, adjustForAngle);
		rigidbody.velocity = transform.forward*mult*speed;
		rigidbody.angularVelocity = UnityEngine.Random.insideUnitSphere * rotation;
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		
		if(!fuse)
			StartCoroutine_Auto(Fuse());
		// Volume is proportional to impact speed: 2 m/s gives twice volumeAt1MPS.
		AudioSource.PlayClipAtPoint(tinkSound, transform.position, collision.relativeVelocity.magnitude*volumeAt1MPS);
	}
	
	public IEnumerator Fuse()
	{
		for(int i=0; i<transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			if(child.particleEmitter)
			{
				child.particleEmitter.emit = false;
			}
			else
			{
				if(child.GetComponent(typeof(TrailRenderer)) == null)
					Destroy(child.gameObject);
			}
		}
		transform.DetachChildren();
		yield break;
	}
	
	public void DetachChildren()
	{
		for(int i=0; i<transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			if(child.particleEmitter)
			{
				child.particleEmitter.emit = false;
			}
			else if(!child.GetComponent(typeof(TrailRenderer)))
			{
				Destroy(child.gameObject);
			}
		}
		transform.DetachChildren();
	}
	
	public void Main() {}
	
	internal bool IsGone()
	{
		return gone;
	}
	
	internal bool SetFuse(bool value)
	{
		return fuse = value;
	}
}
