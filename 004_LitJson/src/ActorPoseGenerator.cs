/*
 * Runs an interactive character viewer on top of ActorGenerator. In Avatar mode the buttons step
 * the generator's slot indices, sex, shape and height, regenerate the actor and attach a weapon to
 * its right hand. In NPC mode the actor is replaced by models from the NPC table instead. Both
 * modes share the actor field and the currentWeapon index, and every GUI pass also lets the user
 * pick, scrub and speed up animation clips on the current actor.
 */
using UnityEngine;

[RequireComponent(typeof(ActorGenerator))]
public class ActorPoseGenerator : MonoBehaviour
{
	public enum CreaterMode {Avatar,NPC};
	public CreaterMode	currentMode = CreaterMode.Avatar;
	public GameObject			actor;
	private ActorGenerator	generator;
	private XdtTableScript 	tables;
	private Vector2			scrollPos;
	private Transform		backRifle;
	private string			currentAnimation = "run";
	private float			animatonSpeed	 = 0.5f;
	private float			animatonState	 = 0.0f;
	/// <summary>
	/// Shared cursor that indexes the weapon table in Avatar mode and the NPC table in NPC mode, so
	/// a mode resumes from whatever value the other left.
	/// </summary>
	public int				currentWeapon	 = 2;
	private GameObject		currentInstanceWeapon;
		
	void Start()
	{
		generator = (ActorGenerator)GetComponent(typeof(ActorGenerator));
		tables 	= generator.tables;
			
		// The first call builds a new actor. After it is placed at the camera and set to loop, the
		// second call reuses that same actor and only reapplies its outfit.
		actor = generator.Generate(null);
		actor.transform.position = Camera.main.transform.position;
		actor.animation.wrapMode = WrapMode.Loop;
		actor = generator.Generate(actor);
	}
	
	/// <summary>
	/// Sets _MainTex on the first renderer found down each branch. A node with a renderer ends the
	/// descent, so its own children are not visited.
	/// </summary>
	private void SetTextureInRenderer(Transform t,Texture tx)
	{
		if (t.renderer)
		{
			t.renderer.material.SetTexture("_MainTex",tx);
		}
		else
		{
			foreach(Transform c in t)
			{
				SetTextureInRenderer(c,tx);
			}
		}
	}
	
    void OnGUI () 
	{
		
		if (GUI.Button(new Rect(250,10,100,20),"Next Mode"))
		{
			if (currentMode == CreaterMode.Avatar)
			{
				currentMode = CreaterMode.NPC;
			}
			else
			{
				currentMode = CreaterMode.Avatar;
			}
		}
		if (currentMode == CreaterMode.Avatar)
		{
			AvaterOnGUI();
		}
		else
		{
			NPCOnGUI();
		}
		// Sum of both slider values before they are drawn. Comparing it afterwards detects that
		// the user moved a slider, and only then is the clip replayed at the chosen normalized
		// time and speed and sampled so the pose updates at once.
		float as_ = animatonState + animatonSpeed;
		animatonState = GUI.HorizontalSlider(new Rect(120,30,100,20),animatonState,0,1);
		animatonSpeed = GUI.HorizontalSlider(new Rect(250,30,100,20),animatonSpeed,0,1);

		if (as_ != animatonState + animatonSpeed && actor && actor.animation)
		{
			actor.animation.Play(currentAnimation);
			actor.animation[currentAnimation].normalizedTime = animatonState;
			actor.animation[currentAnimation].enabled = true;
			actor.animation[currentAnimation].speed = animatonSpeed; 
			actor.animation.Sample();
		}
		
		if (!actor || !actor.animation)
		{
			return;
		}
		
		int i = 0;
		
		// The content is 2500 pixels tall at 20 per button, which leaves room for 125 clip
		// buttons.
		scrollPos = GUI.BeginScrollView(new Rect(Screen.width - 200,10,180,400),scrollPos,new Rect(0,0,160,2500));
		foreach(AnimationState state in actor.animation)
		{
			if (GUI.Button(new Rect(0,(i++) * 20,160,20),state.name))
			{
				currentAnimation = state.name;
				actor.animation.Play(state.name);
			}
		}
		GUI.EndScrollView();
	}
	
	void NPCOnGUI()
	{
		if (GUI.Button(new Rect(120,50,100,20),"New Character"))
		{
			// The old actor is not destroyed here. With actor null, the animation controls in
			// OnGUI are skipped.
			actor = null;
		}
		if (GUI.Button(new Rect(120,10,100,20),"Next NPC"))
		{
			GameObject	current = null;
			// Advances until a model loads. Running past the end resets the index to 0 and returns
			// without changing the actor, so the next click starts again at entry 1.
			while (current == null)
			{
				currentWeapon += 1;
				if (currentWeapon >= generator.tables.m_pNpcTable.m_pNpcMeshData.Length)
				{
					currentWeapon = 0;
					return;
				}
				current = (GameObject)AssetLoader.Load("mob/" + generator.tables.m_pNpcTable.m_pNpcMeshData[currentWeapon].m_pstrMMeshModelString + ".kfm",typeof(GameObject));
				Texture	t	= (Texture)AssetLoader.Load("Texture/" + generator.tables.m_pNpcTable.m_pNpcMeshData[currentWeapon].m_pstrMTextureString + ".dds",typeof(Texture));
				if (t && current)
				{
					// The texture is set on the loaded asset before instantiation, so the instance
					// is created with it.
					SetTextureInRenderer(current.transform,t);
				}
			}
		
			if (actor)
			{
				Destroy(actor);
			}
				
			actor = (GameObject)Instantiate(current,Vector3.zero,Quaternion.identity);
			actor.transform.position = Camera.main.transform.position;
		}
	}

	void AvaterOnGUI()
	{
		bool	updateClothes = false;
		
		if (GUI.Button(new Rect(120,10,100,20),"Next Weapon"))
		{
			GameObject	current = null;
			// Unlike the NPC loop, this one wraps to 0 and keeps searching until some weapon mesh
			// loads.
			while (current == null)
			{
				currentWeapon += 1;
				if (currentWeapon >= generator.tables.m_pWeaponItemTable.m_pItemMeshData.Length)
				{
					currentWeapon = 0;
				}
				current = (GameObject)AssetLoader.Load("wear/" + generator.tables.m_pWeaponItemTable.m_pItemMeshData[currentWeapon].m_pstrMMeshModelString + ".nif",typeof(GameObject));
				Texture	t	= (Texture)AssetLoader.Load("Texture/" + generator.tables.m_pWeaponItemTable.m_pItemMeshData[currentWeapon].m_pstrMTextureString + ".dds",typeof(Texture));
				if (t && current)
				{
					SetTextureInRenderer(current.transform,t);
				}
			}
		
			if (current)
			{
				if (currentInstanceWeapon)
				{
					Destroy(currentInstanceWeapon);
				}
				// Spawned at the actor's pose; if the hand bone below is not found, the weapon
				// stays there without a parent.
				currentInstanceWeapon = Instantiate(current,actor.transform.position,actor.transform.rotation) as GameObject;
				backRifle = actor.transform.Find("Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 Rweapon01");
				if (backRifle)
				{
					currentInstanceWeapon.transform.parent = backRifle;
					currentInstanceWeapon.transform.position = currentInstanceWeapon.transform.parent.position;
					// Snaps the weapon onto the bone and applies a fixed 90 degree turn about
					// local X relative to it.
					currentInstanceWeapon.transform.localRotation = Quaternion.Euler(90,0,0);
				}
			}
		}
		if (GUI.Button(new Rect(120,50,100,20),"New Character"))
		{
			// The previous weapon instance is only forgotten here, not destroyed.
			backRifle			= null;
			currentInstanceWeapon	= null;
			actor = generator.Generate(null);
			actor.transform.position = Camera.main.transform.position;
		}
		if (GUI.Button(new Rect(10,10,100,20),"Face +"))
		{
			// Every slot below uses the same wrap. Going up wraps from Length to 2, and going down
			// wraps below 2 to Length-2. For example, with Length 10, up from 9 gives 2 and down
			// from 2 gives 8, so index 9 is reached only going up.
			generator.face += 1;
			if (generator.face >= tables.m_pFaceItemTable.m_pItemMeshData.Length)
			{
				generator.face = 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,40,100,20),"Face -"))
		{
			generator.face -= 1;
			if (generator.face < 2)
			{
				generator.face = tables.m_pFaceItemTable.m_pItemMeshData.Length - 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,70,100,20),"Head +"))
		{
			generator.head += 1;
			if (generator.head >= tables.m_pHeadItemTable.m_pItemMeshData.Length)
			{
				generator.head = 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,100,100,20),"Head -"))
		{
			generator.head -= 1;
			if (generator.head < 2)
			{
				generator.head = tables.m_pHeadItemTable.m_pItemMeshData.Length - 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,130,100,20),"Shirt +"))
		{
			generator.shirt += 1;
			if (generator.shirt >= tables.m_pShirtsItemTable.m_pItemMeshData.Length)
			{
				generator.shirt = 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,160,100,20),"Shirt -"))
		{
			generator.shirt -= 1;
			if (generator.shirt < 2)
			{
				generator.shirt = tables.m_pShirtsItemTable.m_pItemMeshData.Length - 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,190,100,20),"Pants +"))
		{
			generator.pants += 1;
			if (generator.pants >= tables.m_pPantsItemTable.m_pItemMeshData.Length)
			{
				generator.pants = 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,220,100,20),"Pants -"))
		{
			generator.pants -= 1;
			if (generator.pants < 2)
			{
				generator.pants = tables.m_pPantsItemTable.m_pItemMeshData.Length - 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,250,100,20),"Shoes +"))
		{
			generator.shoes += 1;
			if (generator.shoes >= tables.m_pShoesItemTable.m_pItemMeshData.Length)
			{
				generator.shoes = 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,280,100,20),"Shoes -"))
		{
			generator.shoes -= 1;
			if (generator.shoes < 2)
			{
				generator.shoes = tables.m_pShoesItemTable.m_pItemMeshData.Length - 2;
			}
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,310,100,20),"Girl"))
		{
			// Only the clothing strings change sex. The body model is kept because Generate
			// receives the current actor.
			generator.sex = ActorGenerator.Sex.Female;
			updateClothes = true;
		}
		if (GUI.Button(new Rect(10,330,100,20),"Boy"))
		{
			generator.sex = ActorGenerator.Sex.Male;
			updateClothes = true;
		}
		
		ActorSkinCombiner asc = (ActorSkinCombiner)actor.GetComponent(typeof(ActorSkinCombiner));
		// The height slider runs from 1 at the left to 0 at the right. Both values are copied back
		// to the generator so that a later New Character keeps them.
		asc.shape = GUI.HorizontalSlider(new Rect(10,360,100,20),asc.shape,0.0f,1.0f);
		asc.height = GUI.HorizontalSlider(new Rect(10,390,100,20),asc.height,1.0f,0.0f);
		generator.shape  = asc.shape;
		generator.height = asc.height;
		
		// A single regeneration per GUI pass covers any number of changes made above.
		if (updateClothes)
		{
			actor = generator.Generate(actor);
		}
    }
}
