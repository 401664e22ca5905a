/*
 * Runs a level whose four doors each open when both fields of a matching pair are active. Update
 * refreshes the eight field flags and the PSHEM lookup every frame and destroys each satisfied
 * door, while OnGUI draws the control hint and, from that lookup and the pause flag, the loss and
 * pause overlays.
 */
using UnityEngine;

public class Level8 : MonoBehaviour 
{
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
	public int textheight;
	public int vert;
	public Transform destroyedDoor;
	private Transform DoorExplosion;
	
	private GameObject PSHEM;
	
	public GUISkin customSkin;
	private bool pause;
	
    public void Start() {
        textheight = 200;
        // With textheight 200, a 900 px screen gives vert = 660, so the label ends 40 px above the
        // bottom.
        vert = (Screen.height - textheight - 40);
        pause = false;
    }

    public void Update() 
	{
		// Each press of escape toggles pause once.
		if(Input.GetKeyDown("escape")) escape();
		
		// Null here means no active object of this name remains; OnGUI reacts by offering restart
		// or menu.
		PSHEM = GameObject.Find("PSHEMprefab 2");
		
		// Each FieldActivation object must be present with a FieldActivated component, or Update
		// throws at that line.
		fieldactive1A = GameObject.Find("FieldActivation1A").GetComponent<FieldActivated>().activated;
		fieldactive1B = GameObject.Find("FieldActivation1B").GetComponent<FieldActivated>().activated;
		
		fieldactive2A = GameObject.Find("FieldActivation2A").GetComponent<FieldActivated>().activated;
		fieldactive2B = GameObject.Find("FieldActivation2B").GetComponent<FieldActivated>().activated;
		
		fieldactive3A = GameObject.Find("FieldActivation3A").GetComponent<FieldActivated>().activated;
		fieldactive3B = GameObject.Find("FieldActivation3B").GetComponent<FieldActivated>().activated;
		
		fieldactive4A = GameObject.Find("FieldActivation4A").GetComponent<FieldActivated>().activated;
		fieldactive4B = GameObject.Find("FieldActivation4B").GetComponent<FieldActivated>().activated;
		
		// Unity's == counts a destroyed object as null, so after the door goes this branch no
		// longer calls destroyDoor.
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
	}

	public void destroyDoor(GameObject door) {
		door.renderer.material.SetColor("_TintColor", Color.green);
		// Spawns the destroyedDoor effect where the door stood; Destroy then removes the door
		// after the current Update loop.
		DoorExplosion = Instantiate(destroyedDoor, door.transform.position, Quaternion.identity) as Transform;
		Destroy(door);
	}
	
	public void escape() {
		if(pause == false) {
			pause = true;
		} else {
			pause = false;
		}
		// 0 freezes scaled time and physics but not Update or OnGUI, so the pause can still be
		// lifted.
		Time.timeScale = pause ? 0f : 1f;
	}

	public void OnDestroy() {
		Time.timeScale = 1f;
	}

	public void OnGUI() {
		
		int largeBtnWidth = 500;
		int largeCenterX = (Screen.width / 2) - (largeBtnWidth / 2);
		
		GUI.skin = customSkin;
		GUI.Label( new Rect(40, vert, 400, textheight), "Um sich im Level zu bewegen,\ndiePfeiltasten oder die Tasten W,A,S,D benutzen!");		
		if(PSHEM == null) {
			
			GUI.Box( new Rect(largeCenterX, (Screen.height/2) - 80, largeBtnWidth, 130), "\n\nyou LOST all your PSHEMs!");
			// Two 120 px buttons at -130 and +10 from center sit symmetrically with a 20 px gap;
			// index 0 is the first scene in the build list.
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
