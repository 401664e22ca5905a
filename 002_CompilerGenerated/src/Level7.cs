/*
 * Drives a level with four doors: two open on the box flag, one on a pair of fields and one on
 * four fields together. Update refreshes the static flags and the PSHEM lookup each frame and
 * destroys doors whose conditions hold; OnGUI uses that lookup and the pause state set by escape
 * to draw its overlays.
 */
using UnityEngine;

public class Level7 : MonoBehaviour {
	
	public static bool boxActive1 = false;
	public static bool boxActive4 = false;
	
	public static bool fieldactive2A = false;
	public static bool fieldactive2B = false;
	
	public static bool fieldactive3A = false;
	public static bool fieldactive3B = false;
	public static bool fieldactive3C = false;
	public static bool fieldactive3D = false;
	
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
		// 200 px of label plus a 40 px bottom margin: a 720 px screen gives vert = 480. Computed
		// only in Start.
		vert = (Screen.height - textheight - 40);
		pause = false;
	}
	
	public void Update () {
		
		// GetKeyDown fires once per press, so pause flips once per press.
		if(Input.GetKeyDown("escape")) escape();
		
		PSHEM = GameObject.Find("PSHEMprefab 2");
		
		// Both box flags read the same static, so doors 1 and 4 open on the same frame.
		boxActive1 = BoxActivated.activated;
		boxActive4 = BoxActivated.activated;
		
		fieldactive2A = GameObject.Find("FieldActivation2A").GetComponent<FieldActivated>().activated;
		fieldactive2B = GameObject.Find("FieldActivation2B").GetComponent<FieldActivated>().activated;
		
		fieldactive3A = GameObject.Find("FieldActivation3A").GetComponent<FieldActivated>().activated;
		fieldactive3B = GameObject.Find("FieldActivation3B").GetComponent<FieldActivated>().activated;
		fieldactive3C = GameObject.Find("FieldActivation3C").GetComponent<FieldActivated>().activated;
		fieldactive3D = GameObject.Find("FieldActivation3D").GetComponent<FieldActivated>().activated;

		// Once a door is destroyed Unity's == reports it as null, which keeps this check from
		// firing again on later frames.
		if(boxActive1 && !(DoorPrefab1 == null))
		{
			destroyDoor(DoorPrefab1);
		}		
		if(fieldactive2A && fieldactive2B && !(DoorPrefab2 == null))
		{
			destroyDoor(DoorPrefab2);
		}	
		// Door 3 needs all four of the 3A to 3D fields active in the same frame.
		if(fieldactive3A && fieldactive3B && fieldactive3C && fieldactive3D && !(DoorPrefab3 == null))
		{
			destroyDoor(DoorPrefab3);
		}	
		if(boxActive4 && !(DoorPrefab4 == null))
		{
			destroyDoor(DoorPrefab4);
		}
	}

	public void destroyDoor(GameObject door) {
		door.renderer.material.SetColor("_TintColor", Color.green);
		// The explosion is placed at the door's position with no rotation before the door is
		// removed.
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
		// Resets the global time scale, since it persists into the next scene loaded from the
		// pause or loss panel.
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
			// Three 120 px buttons at -190, -60 and +70 from center leave 10 px gaps between them.
			if(GUI.Button( new Rect((Screen.width / 2) - 190, Screen.height / 2, 120, 20), "back to game")) escape();
			if(GUI.Button( new Rect((Screen.width / 2) - 60, Screen.height / 2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);
			if(GUI.Button( new Rect((Screen.width / 2) + 70, Screen.height / 2, 120, 20), "back to menu")) Application.LoadLevel(0);
		}
	}	
}
