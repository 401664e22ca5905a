/*
 * Runs the first level: each frame it reads BoxActivation1 and two fields, destroys each door once
 * its condition holds and toggles pause on Escape, while OnGUI draws the help text and the lost
 * and pause menus.
 */
using UnityEngine;
[System.Serializable]
public class Level1 : MonoBehaviour {
public static bool boxActive1;
public static bool fieldactive1A;
public static bool fieldactive1B;
public GameObject DoorPrefab1;
public GameObject DoorPrefab2;
public int textheight;
public int vert;
public Transform destroyedDoor;
private Transform DoorExplosion;
private GameObject PSHEM;
public GUISkin customSkin;
private bool pause;
	// Use this for initialization
	public void Start () {
		textheight=200;
		// Computed once in Start, placing the label 40 pixels above the bottom edge; on a 768
		// pixel high screen vert is 768 - 200 - 40 = 528.
		vert=(Screen.height-textheight-40);
		pause=false;
		}
	
	// Update is called once per frame
	public void Update () {
	if(Input.GetKeyDown("escape"))
		escape();
	PSHEM=GameObject.Find("PSHEMprefab 2");
	// Door 1 opens on BoxActivation1's own activation.
	boxActive1=(((BoxActivated)GameObject.Find("BoxActivation1").GetComponent("BoxActivated")).boxActive);
	fieldactive1A=(((FieldActivated)GameObject.Find("FieldActivation1A").GetComponent("FieldActivated")).activated);
	fieldactive1B=(((FieldActivated)GameObject.Find("FieldActivation1B").GetComponent("FieldActivated")).activated);
	// Once Destroy has taken effect the door reference compares equal to null in Unity, so each
	// door is destroyed only once.
	if((boxActive1)&& (DoorPrefab1!= null))
		destroyDoor(DoorPrefab1);
	// Both fields must be active in the same frame, that is, both occupied at once.
	if((fieldactive1A)&&(fieldactive1B)&&(DoorPrefab2!= null))
		destroyDoor(DoorPrefab2);
	}
		public void destroyDoor (GameObject door){
		door.renderer.material.SetColor("_TintColor", Color.green);
			 // Spawns the destroyedDoor prefab at the door's position before removing the door.
			 DoorExplosion = (Transform)Instantiate(destroyedDoor,door.transform.position,Quaternion.identity);
				Destroy(door);
		}
		public void escape () {
		// Flips pause and stops or restarts time along with the menu.
		if ((pause==false))
		pause=true;
		else
		pause=false;
		Time.timeScale = pause ? 0f : 1f;
		}
		public void OnDestroy () {
		// Restores normal time when the level is left or reloaded while paused, since timeScale is
		// global.
		Time.timeScale = 1f;
		}

public void OnGUI () {

GUI.skin = customSkin;
var width = 500;
// Centers the 500 wide boxes; on a 1024 pixel wide screen x is 512 - 250 = 262.
var x = Screen.width / 2 - width / 2;

	GUI.Label (new Rect (40, vert, 400, textheight), "Um sich im Level zu bewegen,\ndiePfeiltasten oder die Tasten W,A,S,D benutzen!");

	// A null lookup means no object named "PSHEMprefab 2" exists, which is treated as losing the
	// level.
	if(PSHEM==null){
		    GUI.Box (new Rect (x, Screen.height / 2 - 80, width, 130),"\n\nyou LOST all your PSHEMs!");
		    if (GUI.Button (new Rect (Screen.width / 2 - 130, Screen.height / 2, 120, 20), "restart level")) {
    			Application.LoadLevel (Application.loadedLevel);
    			}
   if (GUI.Button (new Rect (Screen.width / 2 + 10, Screen.height / 2, 120, 20), "back to menu")) {
    			Application.LoadLevel (0);
    			}
  		}
  		
  		if (pause){
  		    GUI.Box (new Rect (x, Screen.height / 2 - 80, width, 130),"\n\ngame paused");
		        if (GUI.Button (new Rect (Screen.width / 2 - 190, Screen.height / 2, 120, 20), "back to game")) {
    			pause=false;
    			Time.timeScale = 1f;
    			}
		    if (GUI.Button (new Rect (Screen.width / 2 - 60, Screen.height / 2, 120, 20), "restart level")) {
    			Application.LoadLevel (Application.loadedLevel);
    			}
   if (GUI.Button (new Rect (Screen.width / 2 + 70, Screen.height / 2, 120, 20), "back to menu")) {
    			Application.LoadLevel (0);
    			}
  		}
}
}
