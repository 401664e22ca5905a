/*
 * Plays sfxHitsground on this object's AudioSource when it collides with anything whose root
 * carries the tag level, pickable or pickableHeavy.
 */
using System;
using UnityEngine;

[Serializable]
public class pickableCollisionOnFloor : MonoBehaviour
{
	public AudioClip sfxHitsground = (AudioClip)null;
	public pickableCollisionOnFloor()
	{
	}

	public void OnCollisionEnter(Collision collision)
	{
		// Tags are read from the root of the hit transform, so a child collider under a tagged
		// root also counts.
		if (((Component)collision.transform.root).CompareTag("level") || ((Component)collision.transform.root).CompareTag("pickable") || ((Component)collision.transform.root).CompareTag("pickableHeavy"))
		{
			((Component)this).audio.clip = this.sfxHitsground;
			((Component)this).audio.Play();
		}
		return;
	}

	public void Main()
	{
		return;
	}
}
