/*
 * Runs one puzzle level: each frame Update polls field and box flags, opens every door whose
 * conditions all hold, and records whether the PSHEM object still exists, which OnGUI reads to
 * draw the help text, the loss panel and the pause menu. Pausing goes through escape, which drives
 * Time.timeScale.
 */
using UnityEngine;

public class Level6 : MonoBehaviour {
    
	public static bool boxActive1 = false;
    public static bool boxActive2 = false;
    public static bool boxActive3 = false;
    public static bool boxActive4 = false;
    public static bool boxActive5 = false;
	
	public static bool fieldactive1A = false;
	public static bool fieldactive1B = false;
	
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
    public int textheight;
    public int vert;
    
    public void Start() {
        textheight = 200;
        // Places the 200 px label so it ends 40 px above the bottom; on a 768 px screen vert is
        // 528. It is set only here, once.
        vert = (Screen.height - textheight - 40);
        pause = false;
    }
	
	public void Update () {
		
        // GetKeyDown is true only on the frame the key goes down, so a held escape flips pause once.
        if(Input.GetKeyDown("escape")) escape();
		
		// Find yields null once no active object has this name, and OnGUI then shows the loss
		// panel.
		PSHEM = GameObject.Find("PSHEMprefab 2");
		
        // All five box flags copy the same static value, so they are always equal after this
        // block.
        boxActive1 = BoxActivated.activated;
        boxActive2 = BoxActivated.activated;
        boxActive3 = BoxActivated.activated;
        boxActive4 = BoxActivated.activated;
        boxActive5 = BoxActivated.activated;

		// Each named field object must exist with a FieldActivated component, or this lookup
		// throws before any door is checked.
		fieldactive1A = GameObject.Find("FieldActivation1A").GetComponent<FieldActivated>().activated;
		fieldactive1B = GameObject.Find("FieldActivation1B").GetComponent<FieldActivated>().activated;
		
		fieldactive3A = GameObject.Find("FieldActivation3A").GetComponent<FieldActivated>().activated;
		fieldactive3B = GameObject.Find("FieldActivation3B").GetComponent<FieldActivated>().activated;
		
		fieldactive4A = GameObject.Find("FieldActivation4A").GetComponent<FieldActivated>().activated;
		fieldactive4B = GameObject.Find("FieldActivation4B").GetComponent<FieldActivated>().activated;
		
		// Unity's == treats a destroyed object as null, so once Destroy has taken effect this door
		// is never opened a second time.
		if(fieldactive1A && fieldactive1B && !(DoorPrefab1 == null))
		{
			destroyDoor(DoorPrefab1);
		}	
        if(boxActive5 && !(DoorPrefab2 == null))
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

    public void destroyDoor(GameObject door) {
		    // Tints the door's material green, spawns destroyedDoor at the door's position, then
		    // destroys the door after the current Update loop.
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
		Time.timeScale = pause ? 0f : 1f;
	}

	public void OnDestroy() {
		// Time.timeScale is global and outlives the scene, so loading another level from the pause
		// menu would otherwise start it frozen.
		Time.timeScale = 1f;
	}

	public void OnGUI() {
		
        int largeBtnWidth = 500;
        int largeCenterX = (Screen.width / 2) - (largeBtnWidth / 2);
		
        GUI.skin = customSkin;
        GUI.Label( new Rect(40, vert, 400, textheight), "Um sich im Level zu bewegen,\ndiePfeiltasten oder die Tasten W,A,S,D benutzen!");
		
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
