using System;
using UnityEngine;
using Boo.Lang.Runtime;

/// <summary>
/// Health pool that either absorbs damage itself or forwards it to any assigned Boss, Gunship or
/// ShieldSoftBody, scaled by forwardMultiply.
/// </summary>
[Serializable]
public class Destroyable : MonoBehaviour
{
	public float health;
	public float maxHealth;
	public GameObject wreckage;
	public Player player;
	public Boss forwardDamage;
	public Gunship forwardDamage2;
	public ShieldSoftBody forwardDamage3;
	public float forwardMultiply;
	public bool damagedByExplosions = true;
	public bool boss = false;
	
	public void Start()
	{
		// Linked to a player, max health is scaled by Difficulty.Decrease; otherwise by
		// Difficulty.Increase. Health always starts full.
		if(player)
			health = maxHealth = Difficulty.Decrease(maxHealth);
		else
			health = maxHealth = Difficulty.Increase(maxHealth);
	}
	
	public void ApplyDamage(float d )
	{
		if(!forwardDamage && !forwardDamage2 && !forwardDamage3)
		{
			// Only taken when no forward target is set; with any forward target, this object's own
			// health never changes.
			this.health -= d;
			
			// The player receives the same damage, except that the blow that reaches zero or below
			// sends a flat 400.
			if(player)
				if(health>0)
					player.ApplyDamage(d);
				else
					player.ApplyDamage(400);
		}
		else
		{
			if(forwardDamage)
				forwardDamage.ApplyDamage(d*forwardMultiply);
			if(forwardDamage2)
				forwardDamage2.ApplyDamage(d*forwardMultiply);
			if(forwardDamage3)
				forwardDamage3.hitPoints -= d*forwardMultiply;			
		}
	}
	
	public void Update ()
	{
		// Runs every frame while health is at or below zero, so it is clamped to 0 below; wreckage
		// is spawned once: the object is gone the next frame, or its player is already dead.
		if (health <= 0)
		{
			if (wreckage && (!player || !player.dead))
			{
				Instantiate(wreckage, transform.position, transform.rotation);
			}
			// Without a player the object is removed; with one, Die starts only while the player
			// is not already dead.
			if(!player)
				Destroy(this.gameObject);
			else {
				if(!player.dead)
					player.StartCoroutine_Auto(player.Die());
			}
			health = 0;
		}
	}
	private GameObject damager;
	private Vector3 velocity;

	// Notes the body's velocity before a blow.
	public void CalculateVelocity()
	{
		velocity = rigidbody ? rigidbody.velocity : Vector3.zero;
	}

	public void SetDamager(GameObject go)
	{
		damager = go;
	}

	// A blow from source at point: the body keeps its noted velocity and is pushed by force, and takes
	// damage (ignoreArmor and the damager's tag do not matter here: nothing has armor).
	public void TakeDamage(GameObject source, Vector3 force, float ignoreArmor, float damage, Vector3 point, string damagerTag)
	{
		if (rigidbody)
		{
			rigidbody.velocity = velocity;
			rigidbody.AddForceAtPosition(force, point);
		}
		ApplyDamage(damage);
	}
	public void Main() {}
}
