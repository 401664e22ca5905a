/*
 * Debug MonoBehaviour that drives MusicController from the mouse: each frame the cursor's pixel
 * position is scaled by 11.5 into map coordinates and passed to LoadSoundByCoordinate, and OnGUI
 * prints both values.
 */
using UnityEngine;

public class MusicTester : MonoBehaviour {
	Vector2 pos;
	MusicController musicController;

	// Use this for initialization
	void Start () {
		musicController = FindObjectOfType(typeof(MusicController)) as MusicController;
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		pos = mousePos * 11.5f;

		musicController.LoadSoundByCoordinate(pos, false);
	}
	
	void OnGUI() {
		GUI.Label(new Rect(20, 20, 200, 20), Input.mousePosition.x + " " + Input.mousePosition.y);
		GUI.Label(new Rect(Input.mousePosition.x, -Input.mousePosition.y, 200, 20), pos.ToString());
	}
}
