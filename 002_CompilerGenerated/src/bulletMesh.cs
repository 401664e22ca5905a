/*
 * Handles trigger hits for a bullet's mesh, routing each contact by the collider's tag to the
 * owning bullet's destroy routine. Contacts other than player, enemy and enemy blocker count only
 * once readyToBeDestroyed is set. Enemies are also told they were hurt, and explosive boxes are
 * detonated whichever branch ran.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using CompilerGenerated;

[Serializable]
public class bulletMesh : MonoBehaviour
{
	public bullet bulletScript;

	private bool inDestroyPhase;

	internal bool readyToBeDestroyed;

	public bulletMesh()
	{
		this.inDestroyPhase = false;
		this.readyToBeDestroyed = false;
	}

	public virtual void Start()
	{
		base.StartCoroutine("readyToBeDestroyedThing");
	}

	public virtual IEnumerator readyToBeDestroyedThing()
	{
		return new BulletMeshReadyToBeDestroyedRoutine(this).GetEnumerator();
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (this.bulletScript.inDestroyPhase)
		{
			return;
		}
		else
		{
			// A "level" collider also passes these tag checks, so the "level" branch below is
			// reached only while readyToBeDestroyed is still false.
			if (!other.CompareTag("Player") && !other.CompareTag("enemy") && !other.CompareTag("enemyBlocker") && this.readyToBeDestroyed)
			{
				this.bulletScript.StartCoroutine(this.bulletScript.setInDestroyPhase());
				// Every object under the bullet's root receives setInDestroyPhase.
				base.transform.root.BroadcastMessage("setInDestroyPhase");
				base.audio.Play();
			}
			else if (other.CompareTag("enemy"))
			{
				this.bulletScript.StartCoroutine(this.bulletScript.setInDestroyPhase());
				Transform root = other.transform.root;
				root.BroadcastMessage("igothurt", SendMessageOptions.DontRequireReceiver);
			}
			else if (other.CompareTag("level"))
			{
				this.bulletScript.StartCoroutine(this.bulletScript.setInDestroyPhase());
			}
			if (other.transform.root.CompareTag("explosiveBox") || other.transform.root.CompareTag("explosiveBoxOnFire"))
			{
				UnityRuntimeServices.Invoke(other.transform.root.GetComponent(typeof(explosive_container)), "doExplode", new object[1] { true }, typeof(MonoBehaviour));
			}
			return;
		}
	}

	public virtual void Main()
	{
	}
}
