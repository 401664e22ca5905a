/*
 * Loads the scene at index levelToLoad, set to 1 by the constructor, when the object is clicked.
 */
using UnityEngine;

public class Levelloader : MonoBehaviour {
	
	public int levelToLoad;
	
	public Levelloader() {
		go();
	}
	
	internal void go() {
		levelToLoad = 1;
	}
	
	public void Update () {
	}
	
    public void LoadNewLevel() {
        Application.LoadLevel(levelToLoad);
    }
	
    public void OnMouseDown() {
        LoadNewLevel();
    }
	
}
