/*
 * Plays a splash sound on its own AudioSource and deletes its GameObject ttime seconds after
 * Start. spawnSplasher calls splashNormal or splashObject by name right after creating it.
 */
using System;
using UnityEngine;

[Serializable]
public class splasherIn_destroyTimed : MonoBehaviour
{
	public int ttime = 2;
	public AudioClip normalSplash = (AudioClip)null;
	public AudioClip objectSplash = (AudioClip)null;
	public splasherIn_destroyTimed()
	{
	}

	public void Start()
	{
		// The destroy timer is set once here, so a sound played later is cut off when the object
		// goes at ttime seconds, 2 by default.
		UnityEngine.Object.Destroy(((Component)this).gameObject, this.ttime);
		return;
	}

	public void splashNormal()
	{
		((Component)this).audio.clip = this.normalSplash;
		((Component)this).audio.Play();
		return;
	}

	public void splashObject()
	{
		((Component)this).audio.clip = this.objectSplash;
		((Component)this).audio.Play();
		return;
	}

	public void Main()
	{
		return;
	}
}
