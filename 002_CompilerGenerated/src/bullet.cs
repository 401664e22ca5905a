/*
 * Spawns a projectile that lifts itself 2 units, then aims by raycasting a fan of directions based
 * on the "_PLAYER" object's facing. Mesh and light stay hidden while aiming. setReadyToGo reveals
 * them and sets go, so Update starts moving the bullet. It also removes the light after 0.25
 * seconds and the bullet after 10.
 */
using System;
using System.Collections;
using UnityEngine;
using CompilerGenerated;

[Serializable]
public class bullet : MonoBehaviour
{
	public int bulletSpeed;

	public LayerMask layerMaskForRay;

	public Vector3 hasTarget;

	public GameObject particleSparks;

	public GameObject particleSys;

	public GameObject tmesh;

	public bool inDestroyPhase;

	public GameObject tlight;

	public bool go;

	private GameObject tplayer;

	public bullet()
	{
		this.bulletSpeed = 30;
		this.hasTarget = Vector3.zero;
		this.inDestroyPhase = false;
		this.go = false;
	}

	public virtual void Start()
	{
		float y = base.transform.position.y + 2f;
		Vector3 position = base.transform.position;
		float num;
		position.y = num = y;
		Vector3 vector;
		base.transform.position = vector = position;
		this.tplayer = GameObject.Find("_PLAYER");
		base.StartCoroutine("aim");
	}

	public virtual void Update()
	{
		if (!this.inDestroyPhase)
		{
			if (this.go)
			{
				// Moves bulletSpeed units per second along local forward; at 30 and 60 fps that is
				// 0.5 units a frame. Movement stops once inDestroyPhase is set.
				Vector3 vector = base.transform.TransformDirection(Vector3.forward.normalized * (float)this.bulletSpeed * Time.deltaTime);
				Vector3 vector2;
				base.transform.position = vector2 = base.transform.position + vector;
			}
		}
	}

	public virtual void aim()
	{
		bullet bullet = this;
		this.go = false;
		this.tmesh.active = false;
		this.tlight.active = false;
		RaycastHit raycastHit = default(RaycastHit);
		this.hasTarget = Vector3.zero;
		// Offsets run -2.5, -1.5, -0.5, 0.5, 1.5 (2.5 fails the test), divided by 10 to
		// -0.25..0.15, giving 25 rays of up to 140 units; the lowest row is tried first.
		for (float num = 2.5f * -1f; num < 2.5f; num += 1f)
		{
			for (float num2 = 2.5f * -1f; num2 < 2.5f; num2 += 1f)
			{
				Vector3 direction = Vector3.forward;
				direction.x = direction.x + num2 / 10f;
				direction.y = direction.y + num / 10f;
				direction = this.tplayer.transform.TransformDirection(direction);
				if (Physics.Raycast(base.transform.position, direction, out raycastHit, 140f, this.layerMaskForRay))
				{
					this.hasTarget = raycastHit.point;
					// Aims 2 units above the hit object's pivot rather than at the hit point.
					base.transform.LookAt(raycastHit.transform.position + new Vector3(0f, 2f, 0f));
					bullet.setReadyToGo();
					return;
				}
			}
		}
		bullet.setReadyToGo();
	}

	public virtual void setReadyToGo()
	{
		this.go = true;
		this.tmesh.active = true;
		this.tlight.active = true;
		UnityEngine.Object.Destroy(base.gameObject, 10f);
		UnityEngine.Object.Destroy(this.tlight, 0.25f);
	}

	public virtual IEnumerator setInDestroyPhase()
	{
		return new BulletSetInDestroyPhaseRoutine(this).GetEnumerator();
	}

	public virtual void Main()
	{
	}
}
