/*
 * Drives one weapon's firing cycle through shared flags: loaded, reloading, gunIsHot and curHeat.
 * Trigger or Update start Firing, which clears loaded and starts Fire for each shot. Fire spends
 * clip ammo, aims the projectile, plays sound, adds heat, and sets loaded again after
 * 1/refireRate. Update cools curHeat each frame and starts Overheat once it passes 1, which blocks
 * firing until its wait ends. Reload holds reloading for reloadAnimationLength before refilling
 * the clip. AlertUpdate periodically steers the enemies list toward the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Gun : MonoBehaviour
{
	public bool fromPlayer;
	public bool autoReload = true;
	public Transform transformToAimBy;
	public Clip clip;
	public Player player;
	public bool alertEnemies;
	public bool switchOnReload;
	public bool allowReloadsWithFullAmmo = true;
	public bool grenade;
	public float recoil;
	public float heat;
	public float cool;
	public float inacuracyFromHeat;
	public float refireRate = 1;
	public bool lockTrigger;
	public int bulletsUsedPerShot = 1;
	public GameObject projectile;
	public GameObject muzzleFlare;
	public GameObject instantiateMuzzleFlare;
	public Animation reloadAnimation;
	public Animation[] unityMadeReloads;
	public AudioClip dryFireSound;
	public AudioClip shootSound;
	public AudioClip overheatSound;
	public AudioClip reloadSound;
	public float reloadAnimationLength;
	public float overheatAnimationLength;
	public GameObject heatPort;
	public GameObject heatPrefab;
	public bool triggerIsDown;
	public bool reloadInput;
	public bool selected;
	public static bool frozen = false;
	public bool gunIsHot = true;
	public bool reloading = false;
	public bool doneReloading;
	public bool loaded = true;
	public bool triggerLock;
	public LayerMask layerMask;
	public float curHeat = 0;
	private Array enemies = new Array();
	private bool triggerSinceLastAlertUpdate;
	private MouseLook mouseLook;
	private bool hitWall = false;
	/// <summary>
	/// Starts at -1 so the first Update cannot mistake startup for ammo arriving from zero.
	/// </summary>
	private int lastAmmo = -1;
	
	public void Start()
	{
		mouseLook = (MouseLook)transformToAimBy.GetComponent(typeof(MouseLook));
		if(fromPlayer)
		{
			// Player guns blend base stats with Difficulty-scaled ones; for heat the blend is 80%
			// base and 20% scaled.
			heat = ((heat*0.8f)+(Difficulty.Increase(heat)*0.2f));
			inacuracyFromHeat = ((inacuracyFromHeat*0.7f)+(Difficulty.Increase(inacuracyFromHeat)*0.3f));
			recoil = ((recoil*0.5f)+(Difficulty.Increase(recoil)*0.7f));
		}
		if(alertEnemies)
			StartCoroutine_Auto(AlertUpdate());
		foreach(Animation reload in this.unityMadeReloads)
		{
			// Playback speed is stretched to fit reloadAnimationLength: a 2 s clip with a 1 s
			// reload plays at speed 2.
			reload["reload"].speed = (reload.clip.length/reloadAnimationLength);
		}
	}
	
	/// <summary>
	/// After a 2 s delay, runs once a second. Enemies within 100 units that are not targeting the
	/// player are switched to it. If the trigger was pulled since the last pass, the first enemy
	/// found that is already targeting the player calls AlertNearby. Requires player to be set.
	/// </summary>
	public IEnumerator AlertUpdate()
	{
		yield return new WaitForSeconds(2);
		while(true)
		{
			bool hasAlertedPlayer = false;
			bool yell = triggerSinceLastAlertUpdate;
			foreach(EnemyAI enemy in this.enemies)
			{
				if(enemy)
				{
					if(Vector3.Distance(enemy.transform.position, transform.position)<100)
					{
						if(enemy.targetting == player.gameObject)
						{
							if(yell && !hasAlertedPlayer)
							{
								hasAlertedPlayer = true;
								enemy.multTimeDodger.AlertNearby();
							}
						}
						else
						{
							enemy.targetting = player.gameObject;
							enemy.LostTarget(enemy, 10);
						}
					}
				}
			}
			triggerSinceLastAlertUpdate = false;
			yield return new WaitForSeconds(1);
		}
	}
	
	public void Trigger()
	{
		triggerIsDown = true;
		if(gunIsHot && selected && loaded)
		{
			if(lockTrigger)
				triggerLock = true;
			StartCoroutine_Auto(Firing());
		}
	}
	
	public void Update()
	{
		// Ammo rising from zero to positive between frames while selected starts a reload.
		if(lastAmmo == 0 && clip.ammo > 0 && selected)
			StartCoroutine_Auto(Reload());
		lastAmmo = clip.ammo;
		if(muzzleFlare)
		{
			var flareThis = gunIsHot && selected && triggerIsDown && clip.shotsInClip > 0 && !hitWall;
			if(muzzleFlare.active != flareThis)
				muzzleFlare.SetActiveRecursively(flareThis);
		}
		if(!reloading && gunIsHot && loaded)
		{
			if(grenade || selected)
			{
				if(!triggerIsDown)
				{
					if(autoReload && clip.shotsInClip <= 0)
					{
						StartCoroutine_Auto(Reload());
						return;
					}
					else if((reloadInput && allowReloadsWithFullAmmo) || (reloadInput && !allowReloadsWithFullAmmo && clip.shotsInClip < clip.clipSize))
					{
						// With allowReloadsWithFullAmmo false, a full clip (30 of 30) ignores
						// reloadInput, while 29 of 30 reloads.
						StartCoroutine_Auto(Reload());
						return;
					}
				}
			}
		}
		if(gunIsHot && (grenade || selected))
		{
			if(triggerIsDown)
			{
				triggerSinceLastAlertUpdate = true;
				if(loaded)
				{
					StartCoroutine_Auto(Firing());
					return;
				}
			}
		}
		// Overheat clears gunIsHot before its first yield, so this starts once per overheat, not
		// every frame.
		if(curHeat > 1 && gunIsHot) // OVERHEATING
			StartCoroutine_Auto(Overheat());
		if(curHeat > 0)
			curHeat -= cool*Time.deltaTime;
	}
	
	public IEnumerator Firing()
	{
		yield return 0;
		while(triggerIsDown)
		{
			// Shots continue while not reloading, ammo remains and the gun is cool; a refireRate
			// of infinity ignores loaded and waits 0 s between shots.
			while(!reloading && clip.shotsInClip > 0 && gunIsHot && (loaded || refireRate == Mathf.Infinity))
			{
				// Player-held guns fire only when SafeTest finds no wall within 1 unit along the
				// shot; otherwise the check repeats next frame.
				if(grenade || (selected && SafeTest(1)))
				{
					// Cleared before Fire so Update stops starting new Firing coroutines until
					// Fire's refire wait sets it again.
					loaded  = false;
					// At curHeat 1 or more, the shot is replaced by Overheat.
					if(curHeat < 1) // NO OVERHEATING
						StartCoroutine_Auto(Fire());
					else
						StartCoroutine_Auto(Overheat());
					yield return new WaitForSeconds(1/refireRate);
				}
				else
					yield return 0;
			}
			yield break;
		}
	}
	
	/// <summary>
	/// Finds where the aim transform points (just its forward direction if nothing is hit), then
	/// casts from the gun toward that point. Returns true when that ray hits nothing or hits beyond
	/// d; with d 1, a wall 0.6 away returns false.
	/// </summary>
	public bool SafeTest(float d )
	{
		var hit2 = new RaycastHit();
		var dir = new Vector3();
		if(Physics.Raycast(transformToAimBy.position, transformToAimBy.TransformDirection(Vector3.forward), out hit2))
			dir = hit2.point - transform.position;
		else
			dir = transformToAimBy.forward;
		bool hitWall = false;
		if(Physics.Raycast(transform.position, dir, out hit2))
			hitWall = true;
		if(!hitWall || hit2.distance > d)
			return true;
		else
			return false;
	}
	
	public IEnumerator Fire()
	{
		// Once the game is won, no gun fires.
		if (frozen) yield break;
		clip.Fire(bulletsUsedPerShot);
		int shotAmounts = bulletsUsedPerShot;
		// Physical recoil applies only to unselected guns or grenades that have a Rigidbody.
		if(rigidbody && (!selected || grenade))
		{
			rigidbody.AddForce(transform.forward*(recoil*shotAmounts), ForceMode.Impulse);
			rigidbody.AddTorque((UnityEngine.Random.insideUnitSphere*recoil)*shotAmounts, ForceMode.Impulse);
		}
		if(fromPlayer)
		{
			// View punch: sideways random within ±0.175 × recoil per shot, upward 0.5 × recoil per
			// shot.
			Recoil.ViewPunch(new Vector3((UnityEngine.Random.value-0.5f)*(recoil*0.35f)*shotAmounts, recoil*shotAmounts*0.5f, 0));
		}
		if(projectile)
		{
			var gunEnd = heatPort.transform.position;
			// Selected non-player guns whose player's absorber is releasing spawn the projectile
			// at the absorber cylinder instead of the heat port.
			if(!fromPlayer && player && player.charDamage)
				if((player.charDamage.absorber.releasing && selected))
					gunEnd = player.charDamage.absorber.cylinderTrigger.position;
			var instance = (GameObject)Instantiate(projectile, gunEnd, heatPort.transform.rotation);
			var i = 0;
			while (i < shotAmounts)
			{
				var dir = new Vector3();
				var hit = new RaycastHit();
				if(!selected || grenade)
				{
					// Unaimed spread: forward plus a random vector up to heat × 5 long.
					dir = transform.TransformDirection(Vector3.forward).normalized + (UnityEngine.Random.insideUnitSphere*heat*5);
				}
				else if(fromPlayer)
				{
					LayerMask mask = new LayerMask();
					mask.value = ~(1 << LayerMask.NameToLayer("Invisible") |
						1 << transform.parent.gameObject.layer |
						1 << LayerMask.NameToLayer("Grounded") | 1 << LayerMask.NameToLayer("Clouds") | 1 << LayerMask.NameToLayer("CollisionsWithNPC"));
					if(Physics.Raycast(transformToAimBy.position, transformToAimBy.TransformDirection(Vector3.forward), out hit, Mathf.Infinity, mask))
						dir = hit.point - instance.transform.position;
					else
						dir = (transformToAimBy.TransformDirection(Vector3.forward).normalized + (UnityEngine.Random.insideUnitSphere*(heat*mouseLook.transform.localEulerAngles.magnitude)+UnityEngine.Random.insideUnitSphere*inacuracyFromHeat*30)).normalized*1000;
				}
				else
				{
					// Non-player held guns aim from transformToAimBy only if the player's forward
					// ray hits something.
					var playerForward = player.transform.TransformDirection(Vector3.forward);
					if(Physics.Raycast(player.transform.position, playerForward, out hit))
					{
						var hitWall = false;
						var dir2 = new Vector3();
						if(Physics.Raycast(transformToAimBy.position, transformToAimBy.forward, out hit))
							dir2 = hit.point - instance.transform.position;
						else
							dir2 = transformToAimBy.TransformDirection(Vector3.forward);
						if(hitWall)
							dir = dir2.normalized + (UnityEngine.Random.insideUnitSphere*(player.rigidbody.velocity.magnitude/(player.speed*100)));
						else
						{
							var pullTowardsPlayer = player.transform.position -
								instance.transform.position;
							// Within hit distance plus 5 of the player, the shot is biased toward
							// the player's position and velocity. Jitter radius is velocity over
							// speed × 100: 5 m/s with speed 10 gives 0.005.
							if(pullTowardsPlayer.magnitude > hit.distance+5)
								dir = dir2.normalized + (UnityEngine.Random.insideUnitSphere*(player.rigidbody.velocity.magnitude/(player.speed*100)));
							else
								dir = dir2.normalized + (pullTowardsPlayer + player.rigidbody.velocity + (UnityEngine.Random.insideUnitSphere*(player.rigidbody.velocity.magnitude/(player.speed*100)))).normalized;
						}
					}
					else
						dir = transform.TransformDirection(Vector3.forward).normalized + (UnityEngine.Random.insideUnitSphere*heat*5);
				}
				if(grenade)
				{
					var rotation = instance.transform.rotation;
					rotation.SetLookRotation(dir);
					instance.transform.rotation = rotation;
				}
				else
					instance.transform.rotation = Quaternion.LookRotation(dir);
				var projectileComponent = (Projectile)instance.GetComponent(typeof(Projectile));
				projectileComponent.owner = player;
				projectileComponent.fromPlayer = this.fromPlayer;
				i = i+1;
			}
		}
		if(shootSound)
		{
			// Volume falls with distance from the camera: 0 m gives 1, 15 m gives 1/(1+1)² = 0.25.
			float fade = 1/Mathf.Pow((Camera.main.transform.position - transform.position).magnitude/15 + 1, 2);
			if(muzzleFlare)
			{
				AudioSource.PlayClipAtPoint(shootSound, muzzleFlare.transform.position, fade);
				if(fromPlayer)
					AudioSource.PlayClipAtPoint(shootSound, muzzleFlare.transform.position, fade*4);
			}
			else
			{
				AudioSource.PlayClipAtPoint(shootSound, heatPort.transform.position, fade);
				if(fromPlayer)
					AudioSource.PlayClipAtPoint(shootSound, heatPort.transform.position, fade*4);
			}
			
			// Enemies within 100 units hear the shot only when the gun has a shootSound.
			if(alertEnemies)
			{
				foreach(EnemyAI enemy in this.enemies)
				{
					if(enemy)
					{
						if(Vector3.Distance(enemy.transform.position, transform.position)<100)
						{
							enemy.Hear("gun", transform.position);
						}
					}
				}
			}
		}
		foreach(Animation reload in unityMadeReloads)
			reload["shoot"].normalizedTime = 0;
		curHeat += heat;
		// Holds loaded false for one refire interval: refireRate 4 gives 0.25 s.
		yield return new WaitForSeconds(1/refireRate);
		loaded = true;
	}
	
	public IEnumerator Reload()
	{
		// Needs the gun cool and no reload in progress, and the gun selected unless switchOnReload
		// is set.
		if(gunIsHot && !reloading && (switchOnReload || selected))
		{
			if(shootSound)
			{
				// A temporary AudioSource on the parent plays the reload sound and is removed
				// after reloadAnimationLength; it is added only when shootSound is set.
				var comp = transform.parent.gameObject.AddComponent("AudioSource") as AudioSource;
				comp.clip = reloadSound;
				comp.loop = false;
				comp.Play();
				Destroy(comp, reloadAnimationLength);
			}
			// While set, this blocks Firing's shot loop and further reload starts until the clip
			// refills.
			reloading = true;
			foreach(Animation reload in this.unityMadeReloads)
			{
				if(reloadAnimationLength > 0)
					reload["reload"].wrapMode = WrapMode.Once;
				reload.Play("reload");
			}
			yield return new WaitForSeconds(reloadAnimationLength);
			clip.Reload();
			reloading = false;
		}
	}
	
	public IEnumerator Overheat()
	{
		gunIsHot = false;
		StartCoroutine_Auto(Reload());
		if(player.selected && selected && fromPlayer)
		{
			var comp = transform.parent.gameObject.AddComponent("AudioSource") as AudioSource;
			comp.clip = overheatSound;
			comp.loop = false;
			comp.Play();
			Destroy(comp, overheatAnimationLength);
		}
		// Turns on particle emitters under the heat port; after the wait they are detached and
		// left in the scene.
		foreach(Transform child in heatPort.transform)
		{
			if(child.particleEmitter)
			{
				child.particleEmitter.emit = true;
			}
		}
		// The wait is overheatAnimationLength when loaded; otherwise it is one refire interval
		// plus the overheat-minus-reload length. With refireRate 4, overheat 2 and reload 1.5,
		// that gives 0.75 s.
		yield return new WaitForSeconds(loaded ? overheatAnimationLength : 1/refireRate+(overheatAnimationLength-reloadAnimationLength));		
		heatPort.transform.DetachChildren();
		curHeat = 0;
		gunIsHot = true;
	}
	
	public void Main() {}
	
	/// <summary>
	/// The list is empty by default, so AlertUpdate and Fire alert nobody until a list of EnemyAI
	/// is set.
	/// </summary>
	internal Array SetEnemies(Array value)
	{
		return enemies = value;
	}
	
	internal bool HasTriggerSinceLastAlertUpdate()
	{
		return triggerSinceLastAlertUpdate;
	}
	
	internal Array GetEnemies()
	{
		return enemies;
	}
	
	internal bool SetTriggerSinceLastAlertUpdate(bool value)
	{
		return triggerSinceLastAlertUpdate = value;
	}
	
	internal bool SetHitWall(bool value)
	{
		return hitWall = value;
	}
	
	internal MouseLook GetMouseLook()
	{
		return mouseLook;
	}
}
