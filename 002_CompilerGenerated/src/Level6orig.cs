/*
 * Controls a level with four pairs of pressure fields and four boxes: every frame Update copies
 * their states into static flags and destroys each door whose pair or box set is complete,
 * swapping in an explosion. OnGUI reads the PSHEM lookup and the pause flag to draw loss and pause
 * panels; escape toggles both pause and Time.timeScale.
 */
using UnityEngine;

public class Level6orig : MonoBehaviour {
	
	public static bool boxActive1 = false;
	public static bool boxActive2 = false;
	public static bool boxActive3 = false;
	public static bool boxActive4 = false;
	
	public static bool fieldactive1A = false;
	public static bool fieldactive1B = false;
	
	public static bool fieldactive2A = false;
	public static bool fieldactive2B = false;
	
	public static bool fieldactive3A = false;
	public static bool fieldactive3B = false;
	
	public static bool fieldactive4A = false;
	public static bool fieldactive4B = false;
	
	public GameObject DoorPrefab1;
	public GameObject DoorPrefab2;
	public GameObject DoorPrefab3;
	public GameObject DoorPrefab4;
	public GameObject DoorPrefab5;
	public Transform destroyedDoor;
	private Transform DoorExplosion;
	
	private GameObject PSHEM;
	
	public GUISkin customSkin;
	private bool pause;
	
	public void Start() {
		pause = false;
	}
	
	public void Update () {
		
        // Escape toggles pause once per press.
        if(Input.GetKeyDown("escape")) escape();
		
		// Re-found every frame; null means no active object has this name, which switches OnGUI to
		// the loss panel.
		PSHEM = GameObject.Find("PSHEMprefab 2");
		
		// Every box flag takes the one static BoxActivated.activated, so door 5 opens as soon as
		// that value is true.
		boxActive1 = BoxActivated.activated;
		boxActive2 = BoxActivated.activated;
		boxActive3 = BoxActivated.activated;
		boxActive4 = BoxActivated.activated;
		
		// A missing FieldActivation object or component makes this line throw, and the door checks
		// below are skipped.
		fieldactive1A = GameObject.Find("FieldActivation1A").GetComponent<FieldActivated>().activated;
		fieldactive1B = GameObject.Find("FieldActivation1B").GetComponent<FieldActivated>().activated;
		
		fieldactive2A = GameObject.Find("FieldActivation2A").GetComponent<FieldActivated>().activated;
		fieldactive2B = GameObject.Find("FieldActivation2B").GetComponent<FieldActivated>().activated;
		
		fieldactive3A = GameObject.Find("FieldActivation3A").GetComponent<FieldActivated>().activated;
		fieldactive3B = GameObject.Find("FieldActivation3B").GetComponent<FieldActivated>().activated;
		
		fieldactive4A = GameObject.Find("FieldActivation4A").GetComponent<FieldActivated>().activated;
		fieldactive4B = GameObject.Find("FieldActivation4B").GetComponent<FieldActivated>().activated;
		
		// The null check uses Unity's overloaded ==, which is true for destroyed objects, so
		// destroyDoor runs once per door.
		if(fieldactive1A && fieldactive1B && !(DoorPrefab1 == null))
		{
			destroyDoor(DoorPrefab1);
		}	
		if(fieldactive2A && fieldactive2B && !(DoorPrefab2 == null))
		{
			destroyDoor(DoorPrefab2);
		}	
		if(fieldactive3A && fieldactive3B && !(DoorPrefab3 == null))
		{
			destroyDoor(DoorPrefab3);
		}	
		if(fieldactive4A && fieldactive4B && !(DoorPrefab4 == null))
		{
			destroyDoor(DoorPrefab4);
		}
		if(boxActive1 && boxActive2 && boxActive3 && boxActive4 && !(DoorPrefab5 == null))
		{
			destroyDoor(DoorPrefab5);
		}
	}

	/// <summary>
	/// renderer.material hands back this door's own material instance, so the green tint touches no
	/// other object sharing the material.
	/// </summary>
	public void destroyDoor(GameObject door) {
		door.renderer.material.SetColor("_TintColor", Color.green);
		DoorExplosion = Instantiate(destroyedDoor, door.transform.position, Quaternion.identity) as Transform;
		Destroy(door);
	}
	
	public void escape() {
		if(pause == false) {
			pause = true;
		} else {
			pause = false;
		}
		// At 0 the game world stops while Update and OnGUI keep running, which is why escape and
		// the back to game button can still unpause.
		Time.timeScale = pause ? 0f : 1f;
	}

	public void OnDestroy() {
		Time.timeScale = 1f;
	}

	public void OnGUI() {
		
		int largeBtnWidth = 500;
		// Left edge of the 500 px panels: on a 1280 px screen, 640 - 250 = 390.
		int largeCenterX = (Screen.width / 2) - (largeBtnWidth / 2);
		
		GUI.skin = customSkin;
		
		
		if(PSHEM == null) {
			
			GUI.Box( new Rect(largeCenterX, (Screen.height/2) - 80, largeBtnWidth, 130), "\n\nyou LOST all your PSHEMs!");
			if(GUI.Button( new Rect((Screen.width / 2) - 130, Screen.height / 2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);
			if(GUI.Button( new Rect((Screen.width / 2) + 10, Screen.height / 2, 120, 20), "back to menu")) Application.LoadLevel(0);
		}
		
		if(pause) {
 
			GUI.Box( new Rect(largeCenterX, (Screen.height/2) - 80, largeBtnWidth, 130), "\n\ngame paused");
			if(GUI.Button( new Rect((Screen.width / 2) - 190, Screen.height / 2, 120, 20), "back to game")) escape();
			if(GUI.Button( new Rect((Screen.width / 2) - 60, Screen.height / 2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);
			if(GUI.Button( new Rect((Screen.width / 2) + 70, Screen.height / 2, 120, 20), "back to menu")) Application.LoadLevel(0);
		}
	}	
}
