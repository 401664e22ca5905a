/*
 * Draws a fixed button at the top left and logs each click.
 */
using UnityEngine;

[System.Serializable]
public class GUIButton : MonoBehaviour {

	//Make the function OnGUI()
	public void OnGUI(){
		if(GUI.Button(new Rect(10,10,150,100),"I am a button")){
			print("You clicked the button!");
		}
	}
}
