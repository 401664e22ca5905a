/*
 * Passes damage that hits this collider on to each damage-receiving component that is set, most of
 * them looked up on the root object at Start. Each hit is first scaled by multiplyDamage, blended
 * back toward the raw amount by the hit's ignoreArmorAndWeakPoints.
 */
using System;
using UnityEngine;
using System.Collections;
using Object = System.Object;
using CompilerGenerated;

[Serializable]
public class DamageCollider : MonoBehaviour
{
	// Components in the root object
	public Destroyable destroyable;
	public CharacterDamage characterDamage;
	public EnemyAI ai;
	public Player player;
	public Boss boss;
	public Gunship gunship;
	public ShieldSoftBody shield;
	public float multiplyDamage;
	public DamageCollider()
	{
		SetDefaultMultiplier();
	}
	public void Start()
	{
		// Only fills fields left empty, so assigned references win; player, gunship and shield are
		// never looked up here.
		if (!(bool)(UnityEngine.Object) destroyable) destroyable = (Destroyable) ((UnityEngine.Component) ((UnityEngine.Component) this).transform.root).GetComponent(typeof(Destroyable));
		if (!(bool)(UnityEngine.Object) characterDamage) characterDamage = (CharacterDamage) ((UnityEngine.Component) ((UnityEngine.Component) this).transform.root).GetComponent(typeof(CharacterDamage));
		if (!(bool)(UnityEngine.Object) ai) ai = (EnemyAI) ((UnityEngine.Component) ((UnityEngine.Component) this).transform.root).GetComponent(typeof(EnemyAI));
		if (!(bool)(UnityEngine.Object) boss) boss = (Boss) ((UnityEngine.Component) ((UnityEngine.Component) this).transform.root).GetComponent(typeof(Boss));
	}
	public void Damage(DamageAmount damageAmount)
	{
		float _damage = damageAmount.damage;
		// Example: damage 10, multiplyDamage 2, ignoreArmorAndWeakPoints 0.5 gives Lerp(20, 10,
		// 0.5) = 15; Unity clamps the blend to 0..1.
		_damage = UnityEngine.Mathf.Lerp((float) _damage * (float) multiplyDamage, (float) _damage, (float) damageAmount.ignoreArmorAndWeakPoints);
		if ((bool)(UnityEngine.Object) destroyable) destroyable.ApplyDamage((float) _damage);
		if ((bool)(UnityEngine.Object) characterDamage) characterDamage.ApplyDamage((float) _damage);
		if ((bool)(UnityEngine.Object) ai) ai.ApplyDamage((float) _damage);
		if ((bool)(UnityEngine.Object) player)
		{
			player.ApplyDamage((float) _damage);
			// Reads destroyable's health, so destroyable must be set whenever player is; the dead
			// check keeps Die from starting twice.
			if (!((int)destroyable.health > 0) && !player.dead)
			{
				player.StartCoroutine_Auto(player.Die());
			}
		}
		if ((bool)(UnityEngine.Object) boss) boss.ApplyDamage((float) _damage);
		if ((bool)(UnityEngine.Object) gunship) gunship.ApplyDamage((float) _damage);
		if ((bool)(UnityEngine.Object) shield) shield.hitPoints = (float) shield.hitPoints - (float) _damage;
	}
	public IEnumerator DamageForce(Vector3 p)
	{
		return new DamageColliderRoutine( p, this).GetEnumerator();
	}
	public void Main()
	{
	}
	/// <summary>
	/// A multiplier of 1 leaves damage unchanged by default.
	/// </summary>
	internal void SetDefaultMultiplier()
	{
		multiplyDamage = 1.0F;
	}
}
