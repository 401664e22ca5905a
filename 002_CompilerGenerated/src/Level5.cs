/*
 * Provides only the level overlay: a fixed hint label, a pause menu toggled by escape or the back
 * to game button, and a loss box shown while no object named PSHEMprefab 2 exists. Update
 * refreshes that lookup each frame and OnGUI draws from it and from the pause flag. OnDestroy
 * returns Time.timeScale to 1 so that a scene loaded while paused is not frozen.
 */
using UnityEngine;

[System.Serializable]
public class Level5 : MonoBehaviour
{

	private GameObject PSHEM;
	
	public GUISkin customSkin;
	
	
	public int textheight;
	public int vert;
	
	private bool pause;
	
	
	public void Start ()
	{
		textheight = 200;
		// vert is fixed at Start, so a height of 600 gives 360.
		vert = Screen.height - textheight - 40;
		pause = false;
	}
	
	public void Update ()
	{
		if (Input.GetKeyDown("escape")) this.escape();
		
		PSHEM = GameObject.Find("PSHEMprefab 2");
		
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
	
	int popupwidth = 500;
	int widthpos = Screen.width/2 - popupwidth/2;
		
	GUI.Label(new Rect(40, vert, 400, textheight), "Um sich im Level zu bewegen,\ndiePfeiltasten oder die Tasten W,A,S,D benutzen!");
		
	if (PSHEM == null)
	{
		GUI.Box(new Rect(widthpos, Screen.height/2 - 80, popupwidth, 130), "\n\nyou LOST all your PSHEMs!");
			
		// Restart reloads the current scene index, and the menu button loads scene 0, the first in
		// the build list.
		if (GUI.Button(new Rect(Screen.width/2 - 130, Screen.height/2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);
		if (GUI.Button(new Rect(Screen.width/2 + 10, Screen.height/2, 120, 20), "back to menu")) Application.LoadLevel(0);
	}
		
	// Pausing draws this box and holds time at zero until play resumes or the level changes; the
	// box can overlap the lost notice.
	if (pause)
	{
		GUI.Box(new Rect(widthpos, Screen.height/2 - 80, popupwidth, 130), "\n\ngame paused");
			
		if (GUI.Button(new Rect(Screen.width/2 - 190, Screen.height/2, 120, 20), "back to game")) this.escape();
		if (GUI.Button(new Rect(Screen.width/2 - 60, Screen.height/2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);
		if (GUI.Button(new Rect(Screen.width/2 + 70, Screen.height/2, 120, 20), "back to menu")) Application.LoadLevel(0);
	}


}


}
