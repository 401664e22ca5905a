/*
 * Runs a level with five doors, one opened by the box flag and four opened by pairs of pads, plus
 * a pause and loss overlay. Update polls escape, looks up the object named PSHEMprefab 2, and
 * copies eight pad flags and the box flag into statics. It then calls destroyDoor for each door
 * whose condition holds and which still exists. escape keeps the pause flag and Time.timeScale in
 * step, OnGUI reads that flag and the lookup, and OnDestroy restores time.
 */
using UnityEngine;

[System.Serializable]
public class Level2orig : MonoBehaviour
{
	public static bool boxActive1;

public static bool fieldactive1A;
public static bool fieldactive1B;
public static bool fieldactive2A;
public static bool fieldactive2B;
public static bool fieldactive3A;
public static bool fieldactive3B;
public static bool fieldactive4A;
public static bool fieldactive4B;


	
	public GameObject DoorPrefab1;
	public GameObject DoorPrefab2;
	public GameObject DoorPrefab3;
	public GameObject DoorPrefab4;
	public GameObject DoorPrefab5;
	
	
	
	public Transform destroyedDoor;
	private Transform DoorExplosion;

	public AudioClip destroySound;

	private GameObject PSHEM;
	
	public GUISkin customSkin;
	
	
	private bool pause;
	
	
	public void Start ()
	{
		pause = false;
	}
	
	public void Update ()
	{
		if (Input.GetKeyDown("escape")) this.escape();
		
		PSHEM = GameObject.Find("PSHEMprefab 2");
		
		// Each named object must exist and carry FieldActivated, or the read throws and the door
		// checks below are skipped for that frame.
		fieldactive1A = GameObject.Find("FieldActivation1A").GetComponent<FieldActivated>().activated;
		fieldactive1B = GameObject.Find("FieldActivation1B").GetComponent<FieldActivated>().activated;
		fieldactive2A = GameObject.Find("FieldActivation2A").GetComponent<FieldActivated>().activated;
		fieldactive2B = GameObject.Find("FieldActivation2B").GetComponent<FieldActivated>().activated;
		fieldactive3A = GameObject.Find("FieldActivation3A").GetComponent<FieldActivated>().activated;
		fieldactive3B = GameObject.Find("FieldActivation3B").GetComponent<FieldActivated>().activated;
		fieldactive4A = GameObject.Find("FieldActivation4A").GetComponent<FieldActivated>().activated;
		fieldactive4B = GameObject.Find("FieldActivation4B").GetComponent<FieldActivated>().activated;
		
		boxActive1 = BoxActivated.activated;
		
		// DoorPrefab5, not DoorPrefab1, belongs to the box, while doors 1 to 4 follow pad pairs 1
		// to 4.
		if (boxActive1 && DoorPrefab5 != null) 
		{
			print ("destroyDoor1");
			
			this.destroyDoor(DoorPrefab5);
		}
		
		if (fieldactive1A && fieldactive1B && DoorPrefab1 != null) 
		{	
			print ("destroydoor1");
			this.destroyDoor(DoorPrefab1);
		}
		
		if (fieldactive2A && fieldactive2B && DoorPrefab2 != null) this.destroyDoor(DoorPrefab2);
		if (fieldactive3A && fieldactive3B && DoorPrefab3 != null) this.destroyDoor(DoorPrefab3);
		if (fieldactive4A && fieldactive4B && DoorPrefab4 != null) this.destroyDoor(DoorPrefab4);
	}
	
	
	
	public void destroyDoor (GameObject door)
	{
		// Tints the door, spawns destroyedDoor at its position with no rotation, then destroys it.
		// Destroy takes effect at the end of the frame, so the null checks in Update see the door
		// as gone from the next frame on.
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
		Time.timeScale = 1f;
	}
	
public void OnGUI ()
{
	GUI.skin = customSkin;
	
	
	
	// Three 120-pixel buttons at center -200, -60 and +80 leave 20-pixel gaps; on a 2048-wide
	// screen they span 824 to 1224.
	int button1pos = Screen.width/2 - 200;
	int button1vert = Screen.height/2;
	
	
	int button2pos = Screen.width/2 - 60;
	int button2vert = Screen.height/2;
	
	int button3pos = Screen.width/2 + 80;
	int button3vert = Screen.height/2;


	int popupwidth = 500;
	int widthpos = Screen.width/2 - popupwidth/2;
	
	if (PSHEM == null)
	{
		// The label's left edge sits at the screen's center rather than being centered on it.
		GUI.Label(new Rect(Screen.width/2, Screen.height/2 - 80, 300, 60), "\n\nyou LOST all your PSHEMs!");
		
		if (GUI.Button(new Rect(button1pos, button1vert, 120, 20), "back to game"))
		{
			
		}
		
		if (GUI.Button(new Rect(button2pos, button2vert, 120, 20), "restart this Level")) Application.LoadLevel(Application.loadedLevel);
		if (GUI.Button(new Rect(button3pos, button3vert, 120, 20), "back to menu")) Application.LoadLevel(0);
	}
	
	// Pausing draws this box and holds time at zero until play resumes or the level changes; the
	// lost notice can show with it.
	if (pause)
	{
		GUI.Box(new Rect(widthpos, Screen.height/2 - 80, popupwidth, 130), "\n\ngame paused");
		
		if (GUI.Button(new Rect(button1pos, button1vert, 120, 20), "back to game"))
		{
			
		}
		if (GUI.Button(new Rect(button2pos, button2vert, 120, 20), "restart this Level")) Application.LoadLevel(Application.loadedLevel);
		if (GUI.Button(new Rect(button3pos, button3vert, 120, 20), "back to menu")) Application.LoadLevel(0);
	}
	
}
}
