/*
 * Manages the player's three weapon slots: index 0 is empty-handed, 1 is the sword and 2 is the
 * gun. Each frame it reads the select and fire buttons, spawns or destroys the sword and gun
 * models under the hand transform, times sword hit windows and gun shots, and keeps the three slot
 * icons in step with hasWeapon. Selection goes through the selectWeapon coroutine, which writes
 * the chosen index into activeWeapon on the global player script, and firing is gated on that
 * value. hasWeapon must hold at least three entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class char_weaponhandling : MonoBehaviour {
	//GUI textures for the weapon things		
	public Texture GUI_weapon1_off;
	public Texture GUI_weapon1_on;
	public Texture GUI_weapon1_inactive;
	public Texture GUI_weapon2_off;
	public Texture GUI_weapon2_on;
	public Texture GUI_weapon2_inactive;
	public Texture GUI_weapon3_off;
	public Texture GUI_weapon3_on;
	 public Texture GUI_weapon3_inactive;

	//the gui elements and their textures
	public GUITexture GUI_element_1;

	public GUITexture GUI_element_2;

	public GUITexture GUI_element_3;

	public char_GLOBALS playerGlobalScript;

	public char_pickup playerPickupScript;

	public char_walker playerWalkerScript;

	public  GameObject animationObject;

	/// <summary>
	/// Per-slot ownership: 1 shows the slot's "off" icon and allows selection, 0 shows the inactive
	/// icon and selection is refused.
	/// </summary>
	public int[] hasWeapon;

//weapon sounds
	public AudioClip[] sfxSelectWeapon;

	public  GameObject prefabGun;

	public  GameObject prefabBullet;

	public  GameObject prefabSword;

	public  Transform playerHandParent;

	public AudioClip[] sfxSwordwoosh;

	public  AudioClip sfxGun;

	public  AudioClip sfxGunReload;

	public  float swordRate = 0.5f;

	public  float gunRate = 0.5f;

	/// <summary>
	/// Earliest Time.time at which the next swing is allowed; each swing pushes it forward by
	/// swordRate.
	/// </summary>
	private  float nextSword = 0.0f;

	private  float nextGun = 0.0f;

	private  GameObject swordPrefabActive;

	private  GameObject gunPrefabActive;

	private  UnityEngine.GameObject water;

	//set by the gun pickup: the gun slot becomes available
	public bool useShotgun = false;
	/// <summary>
	/// The gun slot is unlocked only when useShotgun is set, but the icons are redrawn either way.
	/// </summary>
	public void setWeaponsActive(){
		if(useShotgun) hasWeapon[2] = 1;
		drawWeaponIcons();
	}
	//given the sword (or taken): slot 1, drawn at once
	public System.Collections.IEnumerator hasSwordInHand(object has){
		// The argument must box a bool, and the slot becomes 1 or 0 from it before the icons are
		// redrawn.
		hasWeapon[1] = (bool)has ? 1 : 0;
		drawWeaponIcons();
		if((bool)has) yield return StartCoroutine(selectWeapon(1,true));
	}
	 public void Start(){
		// Starting at -1 means the selection of slot 0 below is not skipped by the already-active
		// check in selectWeapon.
		playerGlobalScript.activeWeapon = -1;
		//select null
		StartCoroutine(selectWeapon(0,false));
	}
	 public void Update(){
		if(playerWalkerScript.isdead) return;
		//select weapon
		if(Input.GetButton("Weapon1")) StartCoroutine(selectWeapon(0,true)); else if(Input.GetButton("Weapon2")) StartCoroutine(selectWeapon(1,true)); else if(Input.GetButton("Weapon3")) StartCoroutine(selectWeapon(2,true));
		//bang the sword or gun - idea taken from the character controller package
		if(Input.GetButton("Fire1") && Time.time > nextSword && playerGlobalScript.activeWeapon == 1){
			// With swordRate 0.5, holding Fire1 at time 3.0 swings once, and the next swing comes
			// on the first frame after 3.5.
			nextSword = Time.time + swordRate;
			swooshSword();
		}
		// The gun fires only while slot 2 is active, at most once per gunRate seconds.
		if(Input.GetButton("Fire1") && Time.time > nextGun && playerGlobalScript.activeWeapon == 2){
			nextGun = Time.time + gunRate;
			StartCoroutine(shootGun());
		}
	}
	//handle sword animation
	public  void swooshSword(){
		// Integer Range excludes its maximum, so sd is 0 or 1, an even pick between the two swing
		// animations.
		var sd = Random.Range(0,2);
			animationObject.animation.wrapMode = WrapMode.Once;
		if(sd == 0) {
			animationObject.animation.CrossFade("sword1");
		} else {
			animationObject.animation.CrossFade("sword2");
		}
		var uus = Random.Range(0,sfxSwordwoosh.Length);
		audio.clip = sfxSwordwoosh[uus];
		audio.Play();
		 StartCoroutine("makeSwordDeadly");
	}
	public System.Collections.IEnumerator makeSwordDeadly(){
		// The sword collider is off when the swing starts, on from 0.2 to 0.4 seconds, and then
		// off again, so hits only count mid-swing.
		if(swordPrefabActive) swordPrefabActive.collider.enabled = false;		//active only 0.2 secs
		yield return new WaitForSeconds(0.2f);
		if(swordPrefabActive) swordPrefabActive.collider.enabled = true;		yield return new WaitForSeconds(0.2f);
		if(swordPrefabActive) swordPrefabActive.collider.enabled = false;
	}
	public  void drawWeaponIcons(){
		if(hasWeapon[0]==1) GUI_element_1.texture = GUI_weapon1_off; else GUI_element_1.texture = GUI_weapon1_inactive;
		if(hasWeapon[1]==1) GUI_element_2.texture = GUI_weapon2_off; else GUI_element_2.texture = GUI_weapon2_inactive;
		if(hasWeapon[2]==1) GUI_element_3.texture = GUI_weapon3_off; else GUI_element_3.texture = GUI_weapon3_inactive;
	}
	//when selecting weapons
	public System.Collections.IEnumerator selectWeapon(object num, object sfx){
		// Reselecting the active slot does nothing, which also stops a held select button from
		// spawning duplicate models every frame.
		if(playerGlobalScript.activeWeapon == (int)num){
			 yield break;
		}
		// An unowned slot is ignored; a negative entry skips both branches and only waits the
		// final 0.1 seconds.
		if(hasWeapon[(int)num] == 0){
yield break;
		}else if(hasWeapon[(int)num] > 0){
			// Set before any yield, so coroutines started on the following frames see the new
			// value at once.
			playerGlobalScript.activeWeapon = (int)num;
			switch((int)num){
			case 0:
			removeSword();
			removeGun();
			break;
			case 1:
			removeGun();
			 drawSword();
			break;
			case 2:
			removeSword();
			 drawGun();
			break;
			default:
			break;
			}
			if((bool)sfx){
				var uus = Random.Range(0,sfxSelectWeapon.Length);
				audio.clip = sfxSelectWeapon[uus];
				audio.Play();
			}
			//AFTER CHANGING THE WEAPON
			yield return new WaitForSeconds(0.5f);
		}
		 yield return new WaitForSeconds(0.1f);
	}
	public  void drawSword(){
		// Spawned at the origin, then parented and zeroed locally so it sits at the hand; the
		// sword is turned -90 degrees around y and the gun +90.
		swordPrefabActive = (GameObject)UnityEngine.Object.Instantiate(prefabSword,new Vector3(0,0,0), Quaternion.identity);
		swordPrefabActive.transform.parent = playerHandParent;
		swordPrefabActive.transform.localPosition = Vector3.zero;
		swordPrefabActive.transform.localEulerAngles = new Vector3(0,-90,0);
	}
	public  void removeSword(){
		// Unity's bool test on objects skips a model that is missing or already destroyed.
		if(swordPrefabActive) UnityEngine.Object.Destroy(swordPrefabActive);
	}
	public  void drawGun(){
		 gunPrefabActive = (GameObject)UnityEngine.Object.Instantiate(prefabGun,new Vector3(0,0,0), Quaternion.identity);
		gunPrefabActive.transform.parent = playerHandParent;
		gunPrefabActive.transform.localPosition = Vector3.zero;
		gunPrefabActive.transform.localEulerAngles = new Vector3(0,90,0);
	}
	public  void removeGun(){
		if(gunPrefabActive) UnityEngine.Object.Destroy(gunPrefabActive);
	}
	public System.Collections.IEnumerator shootGun(){
		animationObject.animation.wrapMode = WrapMode.Once;
		//gunanim in itself is not looping anymore, but the normal idle module is found in char03base blender file, which means if charAnimStreamPlayer plays idle, it will reset the gun animation
		animationObject.animation.CrossFade("gunanim");
		audio.clip = sfxGun;
		audio.Play();
		yield return new WaitForSeconds(0.05f);
		// The bullet appears 0.05 seconds after the shot sound, 10 units along the held object's
		// right axis from the gun.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefabBullet,new Vector3(0,0,0), Quaternion.identity);
		go.transform.position = (gunPrefabActive.transform.position + (playerPickupScript.handObject.transform.right*10));
		var ss = playerHandParent.transform.localEulerAngles.y;
		var acc = 2.0f;
		// ss is the hand's local y angle; 0 would zero the x factor below and 360 would zero the z
		// factor, so both become 361.
		if(ss == 0 || ss == 360) ss= 361;
			acc *= 0.01f;
			Vector3 velocity = playerHandParent.TransformDirection(Vector3.forward*200);
			// Each axis is rescaled by an angle-based factor times 0.02: at ss 90, x is multiplied
			// by 1.8 and z by 5.4.
			velocity.x = (velocity.x * ss) * acc;
			velocity.z = (velocity.z * (360-ss)) * acc;
			go.rigidbody.velocity = velocity;
		
		// The bullet is destroyed one second after spawning, whether or not it hit anything.
		UnityEngine.Object.Destroy(go,1);
	}
	public  void Main(){
	}
}
