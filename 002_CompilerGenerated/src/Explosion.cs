/*
 * Plays out one explosion from the moment it spawns. Start scatters streamer prefabs, deals
 * distance-scaled damage to Destroyable and CharacterDamage objects inside radius, alerts every
 * EnemyAI, and starts GetBodies. GetBodies fills the bodies list, and FixedUpdate then pushes
 * those bodies outward until timer passes explosionLifeTime. Update advances timer and keeps the
 * object on latchedOnTo if one is set. Once timer passes deleteAfter, Update destroys the object,
 * detaching its children first so they outlive it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Explosion : MonoBehaviour
{
	public float radius;
	public float force;
	public float upDistance;
	public float damage;
	public float explosionLifeTime;
	public float deleteAfter;
	public bool parentToClosest;
	private Transform closest;
	private float closestDistance;
	public GameObject streamer;
	public float streamerUpAmount;
	public int streamerCountMin;
	public int streamerCountMax;
	public float streamerRadius;
	public bool boss;
	private float originalExposure;
	private Vector3 averageStreamerDirection;
	private float timer = 0.0f;
	private Array bodies = new Array();
	private Transform latchedOnTo;
	private int exposureFlashReset = 0;
	private Array directions = new Array(new object[]{new Vector3(0, 0, 1), new Vector3(0, 0, - 1), new Vector3(1, 0, 0), new Vector3(- 1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, - 1, 0)});
	private RaycastHit hit;
	
	public void Start()
	{
		if(streamer)
		{
			// Unity's integer Random.Range excludes the max, so the streamer count runs from
			// streamerCountMin to streamerCountMax minus one.
			int streamerTimes = UnityEngine.Random.Range(streamerCountMin, streamerCountMax);
			
			// Tilts every streamer toward the camera.
			Vector3 up = (Camera.main.transform.position-transform.position).normalized*1.35f;
			int i = 0;
			int di = 0;
			
			while(i<streamerTimes)
			{
				Vector3 randomVector = UnityEngine.Random.onUnitSphere;
				// Cycles through the six axis directions so streamers spread round the blast; with
				// more than six streamers, di wraps back to the first.
				if(!(di < directions.length))
					di = 0;
				Vector3 direction = (Vector3)directions[di];
				Vector3 offset = (direction+randomVector+up+(transform.TransformDirection(Vector3.forward)*streamerUpAmount)).normalized*streamerRadius;
				Instantiate(streamer, transform.position+offset, Quaternion.LookRotation(offset));
				di++;
				i++;
			}
		}
		foreach(Destroyable d in FindObjectsOfType(typeof(Destroyable)))
		{
			if(d.damagedByExplosions)
			{
				// A boss explosion never hurts a Destroyable flagged as boss; other explosions
				// hurt both kinds.
				if(!boss || !d.boss)
				{
					// Falloff is linear: damage 100, radius 10 and a target 4 away give 100 × (1 −
					// 0.4) = 60; at radius or beyond nothing is dealt.
					float distanceToTarget = Vector3.Distance(d.transform.position, transform.position);
					if (distanceToTarget < radius)
					{
						Vector3 d2d3 = d.transform.position - transform.position;
						// Line of sight: if the ray hits something, damage lands only when that
						// collider shares the target's root; an unobstructed ray damages directly.
						if(Physics.Raycast(transform.position, d2d3, out hit, d2d3.magnitude))
						{
							if(hit.collider.transform.root == d.transform.root)
							{
								d.ApplyDamage(damage * (1 - distanceToTarget / radius));
							}
						}
						else
						{
							d.ApplyDamage(damage * (1 - distanceToTarget / radius));
						}
					}
				}
			}
		}
		foreach(CharacterDamage c in FindObjectsOfType(typeof(CharacterDamage)))
		{
			float distanceToTarget = Vector3.Distance(c.transform.position, transform.position);
			if (distanceToTarget < radius)
			{
				var direction = c.transform.position - transform.position;
				if(Physics.Raycast(transform.position, direction, out hit, direction.magnitude))
				{
					if(hit.collider.transform.root == c.transform.root)
					{
						// Large blasts (radius over 7) deal half damage to characters: damage 100,
						// radius 10 and 4 away give 50 × 0.6 = 30.
						if(radius > 7)
							c.ApplyDamage(damage/2 * (1 - distanceToTarget / radius));
						else
							c.ApplyDamage(damage * (1 - distanceToTarget / radius));
						c.ApplyDamageForce(transform.position);
					}
				}
				else
				{
					if(radius > 7)
						c.ApplyDamage(damage/2 * (1 - distanceToTarget / radius));
					else
						c.ApplyDamage(damage * (1 - distanceToTarget / radius));
					c.ApplyDamageForce(transform.position);
				}
			}
		}
		foreach(EnemyAI ai in FindObjectsOfType(typeof(EnemyAI)))
			ai.Hear("boom", transform.position);
		StartCoroutine_Auto(GetBodies());
	}
	
	public void FixedUpdate()
	{
		// Pushes only while timer is under explosionLifeTime and force is positive; bodies
		// destroyed since gathering are skipped.
		if (timer < explosionLifeTime && force > 0)
		{
			foreach (Rigidbody body in this.bodies)
			{
				if (body)
				{
					var currentPosition = transform.position;
					// Pushing from a point upDistance below the center tilts the force upward.
					currentPosition.y -= upDistance;
					var direction = (body.transform.position - currentPosition);
					var dis = (body.transform.position - transform.position).magnitude;
					// Strength falls linearly: a body 5 away in radius 10 gets half of force on
					// each physics step.
					var relativityToDistance = 1 - Mathf.Clamp01(dis / radius);
					body.AddForce(direction.normalized * relativityToDistance * force);
				}
			}
		}
	}
	
	/// <summary>
	/// Waits a frame, then gathers every body in radius at once, so all are pushed from the next
	/// physics step on.
	/// </summary>
	public IEnumerator GetBodies()
	{
		yield return 0;
		foreach(Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
		{
			if(c.rigidbody && !c.isTrigger)
			{
				if(Vector3.Distance(c.transform.position, transform.position) <= radius)
					bodies.Add(c.rigidbody);
			}
		}
	}
	
	public void Update()
	{
		if(latchedOnTo)
		{
			transform.parent = latchedOnTo;
			transform.localPosition = Vector3.zero;
		}
		// Detaching first keeps child effects alive after the explosion object is destroyed.
		if (timer > deleteAfter)
		{
			transform.DetachChildren();
			Destroy(this.gameObject);
		}
		timer += Time.deltaTime;
	}
	
	public void Main()
	{
		closestDistance = radius;
	}
	
	internal float GetTimer()
	{
		return timer;
	}
	
	internal Transform SetClosest(Transform value)
	{
		return closest = value;
	}
	
	internal float SetClosestDistance(float value)
	{
		return closestDistance = value;
	}
	
	internal Array GetBodyList()
	{
		return bodies;
	}
	
	internal float GetClosestDistance()
	{
		return closestDistance;
	}
	
	internal Transform GetClosest()
	{
		return closest;
	}
	
	internal Transform GetLatchedOnTo()
	{
		return latchedOnTo;
	}
	
	/// <summary>
	/// Once this is set, Update reparents the explosion to this transform at its local origin every
	/// frame.
	/// </summary>
	internal Transform SetLatchedOnTo(Transform value)
	{
		return latchedOnTo = value;
	}
}
