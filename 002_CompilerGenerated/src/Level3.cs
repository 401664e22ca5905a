/*
 * Handles a level with two doors, each opened when both pads of its pair are active, together with
 * a pause menu, a loss box and a fixed hint label. Update reads escape, the object named
 * PSHEMprefab 2 and four pad flags each frame. It removes a door through destroyDoor once that
 * door's pair is set. escape and OnDestroy keep Time.timeScale tied to the pause flag.
 */
using UnityEngine;

[System.Serializable]
public class Level3 : MonoBehaviour
{
	public static bool fieldactive1A;
	public static bool fieldactive1B;
	public static bool fieldactive2A;
	public static bool fieldactive2B;

	
	public GameObject DoorPrefab1;
	public GameObject DoorPrefab2;
	
	
	public int textheight;
	public int vert;

	public Transform destroyedDoor;
	private Transform DoorExplosion;


	private GameObject PSHEM;
	
	public GUISkin customSkin;
	
	
	private bool pause;
	
	
	public void Start ()
	{
		textheight = 200;
		vert = Screen.height - textheight - 40;
		pause = false;
	}
	
	public void Update ()
	{
		// Update keeps running at timeScale 0, so escape can also unpause.
		if (Input.GetKeyDown("escape")) this.escape();
		
		PSHEM = GameObject.Find("PSHEMprefab 2");
		
		fieldactive1A = GameObject.Find("FieldActivation1A").GetComponent<FieldActivated>().activated;
		fieldactive1B = GameObject.Find("FieldActivation1B").GetComponent<FieldActivated>().activated;
		fieldactive2A = GameObject.Find("FieldActivation2A").GetComponent<FieldActivated>().activated;
		fieldactive2B = GameObject.Find("FieldActivation2B").GetComponent<FieldActivated>().activated;
        
		// The null check stops a second call once the door has been destroyed, since Unity reports
		// a destroyed object as null.
		if (fieldactive1A && fieldactive1B && DoorPrefab1 != null) this.destroyDoor(DoorPrefab1);
		
		if (fieldactive2A && fieldactive2B && DoorPrefab2 != null) this.destroyDoor(DoorPrefab2);
	}
	
	public void destroyDoor (GameObject door)
	{
		door.renderer.material.SetColor ("_TintColor", Color.green);
		DoorExplosion = Instantiate(destroyedDoor, door.transform.position, Quaternion.identity) as Transform;
		Destroy(door);
	}


	public void escape ()
	{
		if (pause == false) pause = true;
		else pause = false;
		Time.timeScale = pause ? 0f : 1f;
	}

	public void OnDestroy ()
	{
		// Time.timeScale is global, so without this a scene loaded from the pause menu would start
		// frozen.
		Time.timeScale = 1f;
	}

public void OnGUI ()
{
	GUI.skin = customSkin;
	
	int popupwidth = 500;
	// A 1024-wide screen gives 512 - 250 = 262, which centers the 500-pixel box.
	int widthpos = Screen.width/2 - popupwidth/2;
		
	GUI.Label(new Rect(40, vert, 400, textheight), "Um sich im Level zu bewegen,\ndiePfeiltasten oder die Tasten W,A,S,D benutzen!");
		
	if (PSHEM == null)
	{
		GUI.Box(new Rect(widthpos, Screen.height/2 - 80, popupwidth, 130), "\n\nyou LOST all your PSHEMs!");
			
		// Two 120-pixel buttons from center -130 and +10 span center -130 to +130, with a 20-pixel
		// gap between them.
		if (GUI.Button(new Rect(Screen.width/2 - 130, Screen.height/2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);
		if (GUI.Button(new Rect(Screen.width/2 + 10, Screen.height/2, 120, 20), "back to menu")) Application.LoadLevel(0);
	}
		
	// Pausing draws this box and holds time at zero until play resumes or the level changes.
	if (pause)
	{
		GUI.Box(new Rect(widthpos, Screen.height/2 - 80, popupwidth, 130), "\n\ngame paused");
			
		if (GUI.Button(new Rect(Screen.width/2 - 190, Screen.height/2, 120, 20), "back to game")) this.escape();
		if (GUI.Button(new Rect(Screen.width/2 - 60, Screen.height/2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);
		if (GUI.Button(new Rect(Screen.width/2 + 70, Screen.height/2, 120, 20), "back to menu")) Application.LoadLevel(0);
	}


}


}
