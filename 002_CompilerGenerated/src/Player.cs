/*
 * Drives the first-person player each frame. It reads movement, fire, reload, shield and
 * weapon-switch input and hands it to FPSWalker and to the Gun components of two weapon sets,
 * player and enemy, each with three fire modes plus a grenade. It also runs shield charge, health
 * regeneration after a pain pause, and pain sounds. Save snapshots the position, look angles,
 * weapon selection and an inactive copy of "Look/Guns"; Load swaps that copy back in and resets
 * the enemy spawners. Main must cache Destroyable before Update, Load or regen runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class Player : MonoBehaviour {
	public float healthRegen = 0;
	public float healthRegenTime = 0;
	public FPSWalker fpsWalker;
	public GameObject deadPlayer;
	public GameObject shieldPrefab;
	/// <summary>
	/// Used as a state value: below 1 it charges, exactly 1 means ready, and 2 means a shield
	/// object has been deployed.
	/// </summary>
	public float shield = 0;
	public float shieldRecharge = 0;
	public GunAnimation gunAnimation;
	/// <summary>
	/// Child paths relative to this transform, resolved in order by FindGuns; index 1 is the scoped
	/// mode, since mode 1 turns the sniper scope on and hides the gun model.
	/// </summary>
	public string[] playerFireModePaths = new string[3];
	public string[] enemyFireModePaths = new string[3];
	public string playerGunGraphicPath = "";
	public string enemyGunGraphicPath = "";
	public string grenadePath;
	public SniperScope sniperScope;
	public float scrollWheelSwitchTime = 0.1f;

	/// <summary>
	/// 0 drives playerFireModes and playerGunGraphic, 1 drives enemyFireModes and enemyGunGraphic.
	/// </summary>
	public int activeGun = 0; //0, 1
	public int activeFireMode = 0; //0-2
	public int savedActiveGun = 0;
	public int savedActiveFireMode = 0;

	public Color winColor;
	public bool won = false;

	/// <summary>
	/// Load treats spawners Spawn1 through this number as already spawned.
	/// </summary>
	private int spawnsDoneInclusive = 0;
	private float lastScrollWheelSwitchTime = 0;
	private Destroyable destroyable;
	private bool clickedUnpause = false;

	public Gun[] playerFireModes = new Gun[3];
	public Gun[] enemyFireModes = new Gun[3];
	public GameObject playerGunGraphic;
	public GameObject enemyGunGraphic;
	public Gun grenade;
	private GameObject savedGuns;
	private Vector3 savedPosition;
	public AudioClip painLittle;
	public AudioClip painBig;
	public AudioClip die;
	public AudioClip splash;
	/// <summary>
	/// Static, so it is shared by every Player; while true, Update zeroes movement and ignores
	/// fire, shield and switch keys.
	/// </summary>
	static public bool frozen = false;
	public bool dead = false;

	/// <summary>
	/// Threshold for recentDamage, which decays at 20 per second; e.g. a 50 hit, 0.5 s later 40
	/// left, another 50 gives 90 &gt; 85 and drops the scope.
	/// </summary>
	private float damForScopeOut = 85;
	/// <summary>
	/// Positive while a pain sound's cooldown runs; it keeps falling below zero, and regen starts
	/// once it passes -healthRegenTime.
	/// </summary>
	private float gotHitTimer = 0;
	private int lastActiveGun = 0; //0, 1
	private float recentDamage = 0;
	private float savedRotX = 0;
	private float savedRotY = 0;

	/// <summary>
	/// Start records checkpoint 0, so a later Load marks no numbered spawner as already spawned.
	/// </summary>
	public void Start () {
		damForScopeOut = Difficulty.Decrease(damForScopeOut);
		healthRegen = Difficulty.Decrease(healthRegen);
		healthRegen = Difficulty.Decrease(healthRegen);
		shieldRecharge = Difficulty.Decrease(shieldRecharge);

		// Above difficulty 1 the shield starts empty and must recharge; otherwise it is ready at
		// once.
		if (Difficulty.level > 1)
			shield = 0;
		else
			shield = 1;

		Save(0);
		RespawnLevelCleaner cleaner = (RespawnLevelCleaner) GameObject.Find("RespawnLevelCleaner").GetComponent(typeof(RespawnLevelCleaner));
		cleaner.StartCoroutine(cleaner.Initialize());
	}
	
	public void Update () {
		gameObject.layer = 1;//try to prevent rockets from hitting player

		if (recentDamage > 0)
			recentDamage -= 20* Time.deltaTime;

		if (dead)//no update if dead
			return;
		// After Load replaces "Look/Guns", the old references compare as null in Unity, so this
		// re-resolves all of them from the child paths.
		if (!playerFireModes[activeFireMode] || !enemyFireModes[activeFireMode] || 
		    !grenade || !playerGunGraphic || !enemyGunGraphic || !gunAnimation)
		{
			FindGuns();
		}
		
		//shield handling
		if (shield < 1)
		{
			shield += shieldRecharge * Time.deltaTime;
			if (shield > 1) shield = 1;
		}
		// Once no object tagged "Shield" is left, the shield goes from deployed back to 0 and
		// recharges from empty.
		if (shield == 2 && !GameObject.FindWithTag("Shield"))
			shield = 0;
		if (shield == 1 && Input.GetButton("Shield") && !frozen)
		{
			shield = 2;
			Instantiate(shieldPrefab, transform.position + transform.forward*0.7f, Quaternion.LookRotation(transform.forward));
		}
		
		//health regen handling
		gotHitTimer -= Time.deltaTime;
		// E.g. healthRegenTime 3 and a pain sound setting the timer to 1.2: regen resumes 4.2 s
		// later. Only hits that play a sound reset the timer.
		if (gotHitTimer < healthRegenTime * -1)
		{
			destroyable.health += healthRegen * Time.deltaTime;
			if (destroyable.health > destroyable.maxHealth) destroyable.health = destroyable.maxHealth;
		}
		
		//freeze player for editing visual flair
		if (!frozen)
		{
			fpsWalker.verticalInput = Input.GetAxis ("Vertical");
			fpsWalker.horizontalInput = Input.GetAxis ("Horizontal");
			fpsWalker.jumpInput = Input.GetButton ("Jump");
			fpsWalker.crouchInput = Input.GetButton("Crouch");
		}
		else
		{
			fpsWalker.verticalInput = 0;
			fpsWalker.horizontalInput = 0;
			fpsWalker.jumpInput = false;
			fpsWalker.crouchInput = false;
		}

		//handles click from pause screen
		if (Time.deltaTime == 0 || Time.timeScale == 0f)//in pause or win
			if (Input.GetButtonDown ("Fire1"))
				clickedUnpause = true;
		if (Input.GetButtonUp ("Fire1"))
			clickedUnpause = false;

		bool triggerInput = Input.GetButton("Fire1") && !frozen && !clickedUnpause;
		bool reloadInput = Input.GetButton("Reload") && !frozen;
		if (activeGun == 0)//player gun handling
		{
			playerFireModes[activeFireMode].selected = true;

			//player trigger/reload handling
			if (playerFireModes[activeFireMode].reloading && activeFireMode != 1)
				if (!playerFireModes[activeFireMode].doneReloading)//wait
					return;
			playerFireModes[activeFireMode].triggerIsDown = triggerInput;
			if (triggerInput)
			{
				// A firing frame returns here, so no switching, scope or graphic update happens on
				// it.
				playerFireModes[activeFireMode].Trigger();
				return;
			}
			
			//check if dumb input
			playerFireModes[activeFireMode].reloadInput = reloadInput;//just in case it is enemy reload input
			// While the selected mode is between shots or overheated, returning here skips gun
			// switching for this frame.
			if (!playerFireModes[activeFireMode].loaded || !playerFireModes[activeFireMode].gunIsHot)
				return;
		}
		else//enemy gun handling
		{
			enemyFireModes[activeFireMode].selected = true;

			//enemy trigger/reload handling
			if (enemyFireModes[activeFireMode].triggerLock || (enemyFireModes[activeFireMode].reloading && activeFireMode != 1 && !enemyFireModes[activeFireMode].doneReloading))
				return;
			enemyFireModes[activeFireMode].triggerIsDown = triggerInput;
			if (triggerInput)
			{
				enemyFireModes[activeFireMode].Trigger();
				return;
			}
			
			//check if dumb input
			enemyFireModes[activeFireMode].reloadInput = reloadInput;//just in case it is player reload input
			if (!enemyFireModes[activeFireMode].loaded || !enemyFireModes[activeFireMode].gunIsHot)
				return;
		}
		
		//gun switching keyboard input
		if (Input.GetKeyDown("1") && !frozen)
		{
			playerFireModes[activeFireMode].selected = false;
			enemyFireModes[activeFireMode].selected = false;
			activeFireMode = 0;
		}
		if (Input.GetKeyDown("2") && !frozen)
		{
			playerFireModes[activeFireMode].selected = false;
			enemyFireModes[activeFireMode].selected = false;
			activeFireMode = 1;
		}
		if (Input.GetKeyDown("3") && !frozen)
		{
			playerFireModes[activeFireMode].selected = false;
			enemyFireModes[activeFireMode].selected = false;
			activeFireMode = 2;
		}
		// Toggles 0 and 1; the scoped mode 1 is dropped to 0 because the switch would leave the
		// scope up.
		if (Input.GetKeyDown("e") && !frozen)
		{
			playerFireModes[activeFireMode].selected = false;
			enemyFireModes[activeFireMode].selected = false;
			activeGun++;
			if (activeGun > 1) activeGun = 0;
			
			//if scoped in when switching, go back to regular gun
			if (activeFireMode == 1)
				activeFireMode = 0;
		}
		
		//gun switching scrollwheel input
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		// This if governs the whole scroll if/else, so both directions share the debounce; with
		// 0.1, notches within 0.1 s of the last switch are ignored. Up from 2 wraps to 0, down
		// from 0 wraps to 2.
		if (Time.time > lastScrollWheelSwitchTime + scrollWheelSwitchTime && !frozen)
		if (scroll > 0.01f)//mouse up
		{
			playerFireModes[activeFireMode].selected = false;
			enemyFireModes[activeFireMode].selected = false;
			activeFireMode++;
			if (activeFireMode >= playerFireModes.Length)//hah! hackish length, but works
				activeFireMode = 0;
			lastScrollWheelSwitchTime = Time.time;
		}
		else if (scroll < -0.01f)//mouse down
		{
			playerFireModes[activeFireMode].selected = false;
			enemyFireModes[activeFireMode].selected = false;
			activeFireMode--;
			if (activeFireMode < 0)
				activeFireMode = playerFireModes.Length - 1;
			lastScrollWheelSwitchTime = Time.time;
		}
		
		//fire mode switching handling
		if (activeGun == 0)//player gun handling
		{
			//do the reload switch if scoped in
			if (playerFireModes[activeFireMode].switchOnReload)
				if (playerFireModes[activeFireMode].reloading)
				{
					playerFireModes[activeFireMode].reloading = false;
					activeFireMode = 0;
					return;
				}
			
			// Steps past modes that cannot afford one shot (bulletsUsedPerShot above ammo plus
			// shotsInClip); at most three steps, so the loop ends even when no mode can fire. E.g.
			// mode 2 needing 1 with 0 left moves to 0.
			int counter = 0;
			while (counter < 3 && 
				playerFireModes[activeFireMode].bulletsUsedPerShot > (playerFireModes[activeFireMode].clip.ammo + playerFireModes[activeFireMode].clip.shotsInClip))
			{
				activeFireMode++;
				if (activeFireMode >= playerFireModes.Length)
					activeFireMode = 0;
				counter++;
			}
			foreach (Renderer r in playerGunGraphic.GetComponentsInChildren(typeof(Renderer)))
				r.enabled = !(activeFireMode == 1);//scoped gun model off
			foreach (LensFlare lf in playerGunGraphic.GetComponentsInChildren(typeof(LensFlare)))
				lf.enabled = !(activeFireMode == 1);//scoped gun model off
		}
		else//enemy gun handling
		{
			//do the reload switch if scoped in
			if (enemyFireModes[activeFireMode].switchOnReload)
				if (enemyFireModes[activeFireMode].reloading)
				{
					enemyFireModes[activeFireMode].reloading = false;
					activeFireMode = 0;
				}			

			int counter = 0;
			while (counter < 3 && 
				enemyFireModes[activeFireMode].bulletsUsedPerShot > (enemyFireModes[activeFireMode].clip.ammo + enemyFireModes[activeFireMode].clip.shotsInClip))
			{
				activeFireMode++;
				if (activeFireMode >= enemyFireModes.Length)
					activeFireMode = 0;
				counter++;
			}
			foreach (Renderer r in enemyGunGraphic.GetComponentsInChildren(typeof(Renderer)))
				r.enabled = !(activeFireMode == 1);//scoped gun model off
			
			// Three steps means no enemy mode had ammo, so control falls back to the player gun's
			// first mode.
			if (counter==3)
			{
				activeFireMode = 0;
				activeGun = 0;
			}
		}

		//scopes
		sniperScope.isActive = (activeFireMode == 1);
		// Selects the scope texture by weapon set index.
		sniperScope.curTexture = activeGun;

		//grenade handling
		grenade.triggerIsDown = (Input.GetButton("Fire2") && !frozen);

		//handle gun graphic
		if (playerGunGraphic.active != (activeGun == 0))
			playerGunGraphic.SetActiveRecursively(activeGun == 0);
		if (enemyGunGraphic.active != (activeGun == 1))
			enemyGunGraphic.SetActiveRecursively(activeGun == 1);

		//handle gun animations
		if (lastActiveGun != activeGun)
			gunAnimation.SwapGun();
		lastActiveGun = activeGun;
	}

	/// <summary>
	/// Fills the arrays in path order, so each array needs at least as many slots as its path list;
	/// a path with no matching child makes FindChild return null and the call on it throws.
	/// </summary>
	public void FindGuns()
	{
		int i = 0;
		foreach(string path in playerFireModePaths)
		{
			playerFireModes[i] = (Gun)transform.FindChild(path).GetComponent(typeof(Gun));
			i++;
		}
		i = 0;
		foreach(string path in enemyFireModePaths)
		{
			enemyFireModes[i] = (Gun)transform.FindChild(path).GetComponent(typeof(Gun));
			i++;
		}
		grenade = (Gun)transform.FindChild(grenadePath).GetComponent(typeof(Gun));

		gunAnimation = (GunAnimation) transform.FindChild("Look/Guns").GetComponent(typeof(GunAnimation));
		playerGunGraphic = transform.FindChild(playerGunGraphicPath).gameObject;
		enemyGunGraphic = transform.FindChild(enemyGunGraphicPath).gameObject;
	}
	
	/// <summary>
	/// Only one snapshot exists: the old copy is destroyed, and the new one is renamed so the
	/// "Look/Guns" lookup still finds the live set. The copy's guns are reset to not reloading and
	/// cold, then the copy is deactivated.
	/// </summary>
	public void Save (int sDone)
	{
		spawnsDoneInclusive = sDone;
		savedPosition = transform.position;
		savedRotX = ((MouseLook)gameObject.GetComponent(typeof(MouseLook))).rotationX;
		savedRotY = ((MouseLook)transform.FindChild("Look").GetComponent(typeof(MouseLook))).rotationY;
		savedActiveGun = activeGun;
		savedActiveFireMode = activeFireMode;

		if (savedGuns)
			Destroy(savedGuns);
		GameObject oldg = transform.FindChild("Look/Guns").gameObject;
		savedGuns = (GameObject) Instantiate(oldg, oldg.transform.position, oldg.transform.rotation);
		savedGuns.transform.parent = transform.FindChild("Look");
		savedGuns.gameObject.name = "Saved Guns";
		foreach(Gun g in savedGuns.GetComponentsInChildren(typeof(Gun)))
		{
			g.reloading = false;
			g.curHeat = 0;
			g.gunIsHot = true;
			if(g.reloadAnimation)
			{
				g.reloadAnimation.Stop();
			}
		}
		savedGuns.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// CleanUp runs before the restore and Initialize after the guns are swapped. The copy is
	/// instantiated from savedGuns, so the same snapshot serves repeated loads; Update's null check
	/// then rebinds the new guns.
	/// </summary>
	public void Load ()
	{
		if (Difficulty.level > 1)
			shield = 0;
		else
			shield = 1;
		RespawnLevelCleaner cleaner = (RespawnLevelCleaner) GameObject.Find("RespawnLevelCleaner").GetComponent(typeof(RespawnLevelCleaner));
		cleaner.CleanUp();

		destroyable.health = destroyable.maxHealth;
		transform.position = savedPosition;
		((MouseLook)gameObject.GetComponent(typeof(MouseLook))).rotationX = savedRotX;
		((MouseLook)transform.FindChild("Look").GetComponent(typeof(MouseLook))).rotationY = savedRotY;
		activeGun = savedActiveGun;
		activeFireMode = savedActiveFireMode;

		//load guns
		GameObject oldGuns = transform.FindChild("Look/Guns").gameObject;
		Destroy(oldGuns);
		GameObject newGuns = (GameObject) Instantiate(savedGuns, savedGuns.transform.position, savedGuns.transform.rotation);
		newGuns.transform.parent = transform.FindChild("Look");
		newGuns.name = "Guns";
		newGuns.animation.Stop();
		foreach(Gun g in newGuns.GetComponentsInChildren(typeof(Gun)))
		{
			g.triggerLock = false;
			g.triggerIsDown = false;
		}
		cleaner.StartCoroutine(cleaner.Initialize());

		//reset enemy spawns
		for (int i = 1; i <= 6; i++)
		{
			GameObject go = GameObject.Find("Spawn" + i);
			SpawnEnemies se = (SpawnEnemies) go.GetComponent(typeof(SpawnEnemies));
			se.StopForASec();
			se.enemies.Clear();
			se.spawned = (i <= spawnsDoneInclusive);
			se.doneSpawning = false;
			se.done = false;
		}
		GameObject bgo = GameObject.Find("SpawnBoss");
		SpawnEnemies bse = (SpawnEnemies) bgo.GetComponent(typeof(SpawnEnemies));
		bse.spawned = false;
		
		// Cleared last, so Update resumes only after everything is restored.
		dead = false;
	}

	/// <summary>
	/// Scope loss is checked for every hit, while the pain sound is limited by the cooldown below.
	/// </summary>
	public void ApplyDamage (float damage)
	{
		recentDamage += damage;
		if (activeFireMode == 1 && recentDamage > damForScopeOut)
		{
			playerFireModes[activeFireMode].selected = false;
			enemyFireModes[activeFireMode].selected = false;
			activeFireMode = 0;
		}

		//is an oof sound effect playing?
		if (gotHitTimer > 0)
			return;

		// This if has no body of its own and guards the if/else that follows, so when either clip
		// is missing no sound plays and the timer is not set.
		if (painBig && painLittle)
			
		if (damage > 30)
		{
			// A scale of 1/volume cancels the source volume, e.g. 0.5 gives 2, so the clip plays
			// at full level. The cooldown is set to a random 2 to 3 clip lengths.
			audio.PlayOneShot(painBig, 1 / audio.volume);
			gotHitTimer = Random.Range(painBig.length*2, painBig.length * 3);
		}
		else
		{
			audio.PlayOneShot(painLittle, 1 / audio.volume);
			gotHitTimer = Random.Range(painLittle.length * 2, painLittle.length * 3);
		}
	}
	
	/// <summary>
	/// Update stops decrementing gotHitTimer while dead, so the large value set here keeps
	/// ApplyDamage from playing pain sounds until the scene reloads.
	/// </summary>
	public IEnumerator Die ()
	{
		dead = true;
		gameObject.layer = 0;
		((GUITexture) transform.FindChild("Options").GetComponent(typeof(GUITexture))).enabled = false;
		
		//don't want health regen playing sound effect
		gotHitTimer = painBig.length + painBig.length + painBig.length + 10;

		//play die sound
		audio.volume = 1;
		audio.PlayOneShot(die);
		
		// Waits for the death sound to finish, then reloads the current scene.
		while (audio.isPlaying)
			yield return 0;
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public IEnumerator WaterDeath ()
	{
		dead = true;
		gameObject.layer = 0;
		((GUITexture) transform.FindChild("Options").GetComponent(typeof(GUITexture))).enabled = false;

		AudioSource playerAS = (AudioSource) GetComponent(typeof(AudioSource));
		playerAS.PlayOneShot(splash);
		// Waits one frame before polling isPlaying, then reloads once the splash ends.
		yield return 0;

		while (playerAS.isPlaying)
			yield return 0;
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public IEnumerator Squish ()
	{
		dead = true;
		gameObject.layer = 0;
		((GUITexture) transform.FindChild("Options").GetComponent(typeof(GUITexture))).enabled = false;
		
		//don't want health regen playing sound effect
		gotHitTimer = painBig.length + painBig.length + painBig.length + 10;
		
		//play die sound
		audio.volume = 1;
		audio.PlayOneShot(die);
		
		// Shakes the player's position with iTween while the death sound plays.
		iTween.PunchPosition(gameObject, transform.position + new Vector3(0, -4, 0), 2);
		
		while (audio.isPlaying)
			yield return 0;
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Sets the frozen flags on four classes and hides the gun, crosshair, options and laser. It
	/// then thins the fog by 0.1 per second until it is gone, e.g. 0.05 takes 0.5 s, and blends the
	/// fog color toward winColor until its blue channel reaches 1.
	/// </summary>
	public IEnumerator Win()
	{
		won = true;

		GunAnimation.frozen = true;
		frozen = true;
		Gun.frozen = true;
		SpawnEnemies.frozen = true;

		((Renderer) transform.FindChild("Look/Guns/Gun0").GetComponent(typeof(Renderer))).enabled = false;
		((GUITexture) transform.FindChild("Look/Cross").GetComponent(typeof(GUITexture))).enabled = false;
		((GUITexture) transform.FindChild("Options").GetComponent(typeof(GUITexture))).enabled = false;
		((Renderer) transform.FindChild("Laser").GetComponent(typeof(Renderer))).enabled = false;
		
		while (RenderSettings.fogDensity > 0)
		{
			RenderSettings.fogDensity -= 0.1f * Time.deltaTime;
			yield return 0;
		}

		while (RenderSettings.fogColor.b < 1)
		{
			RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, winColor, 1 * Time.deltaTime);
			yield return 0;
		}
	}

	/// <summary>
	/// Resets the triggers of the current mode on both weapon sets, plus the grenade and movement
	/// axes.
	/// </summary>
	public void ClearInputs()
	{
		playerFireModes[activeFireMode].triggerIsDown = false;
		enemyFireModes[activeFireMode].triggerIsDown = false;
		grenade.triggerIsDown = false;
		fpsWalker.verticalInput = 0;
		fpsWalker.horizontalInput = 0;
		fpsWalker.jumpInput = false;
	}
	
	/// <summary>
	/// Only the index changes; the selected flags are left as they are.
	/// </summary>
	static public void ScopeOut () //method easy to call from scripts that don't have a ref to this
	{
		Player p = (Player) FindObjectOfType(typeof(Player));
		p.activeFireMode = 0;
	}

	/// <summary>
	/// Caches Destroyable, which regen, Load and the health reset depend on.
	/// </summary>
	public void Main()
	{
		destroyable = (Destroyable) gameObject.GetComponent(typeof(Destroyable));
	}
}
