/*
 * Each frame, reads "loaded" and "selected" flags from the menu disc scripts, found by object and
 * component name, and copies them into static fields. While any flag is true, the flare plane is
 * hidden. When the set-force disc reports loaded, OnGUI shows the set-force plane and a slider
 * that stores its value in a static field. Start clears the flags.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class MenuScript: MonoBehaviour {
	public static bool loadloaded = false;
	public static bool loadselected = false;
	public static bool playselected = false;
	public static bool quitselected = false;
	public static bool tutorialselected = false;
	public static bool setforceselected = false;
	public static bool setforceloaded = false;

	public static float sliderValue = 5.0f;
	public float maxSliderValue = 10.0f;
	public GameObject flarePlane;
	public GameObject setforcePlane;
	public void  Start (){
		loadloaded = false;
		loadselected = false;
		playselected = false;
		quitselected = false;
		tutorialselected = false;
		setforceselected = false;
		setforceloaded = false;
	}

	public void  Update (){

		// The components are looked up by string name, so their types are only known at run time
		// and the flags are read by reflection.
		loadloaded = GetFlag(GameObject.Find("PSHEMload").GetComponent("Menu-discload"), "loaded");
		loadselected = GetFlag(GameObject.Find("PSHEMload").GetComponent("Menu-discload"), "selected");
		playselected = GetFlag(GameObject.Find("PSHEMplay").GetComponent("Menu-discplay"), "selected");
		quitselected = GetFlag(GameObject.Find("PSHEMquit").GetComponent("Menu-discquit"), "selected");
		tutorialselected = GetFlag(GameObject.Find("PSHEMtutorial").GetComponent("Menu-disctutorial"), "selected");
		setforceselected = GetFlag(GameObject.Find("PSHEMsetForce").GetComponent("Menu-discsetForce"), "selected");
		setforceloaded = GetFlag(GameObject.Find("PSHEMsetForce").GetComponent("Menu-discsetForce"), "loaded");


		if (loadloaded == true  ||  loadselected == true  ||  playselected == true  ||  quitselected == true  ||  tutorialselected == true  ||  setforceselected == true  ||  setforceloaded == true) 
		{

			flarePlane.renderer.enabled = false; //another method of disabling Flare in Menu scene
		}
		else
		{
			flarePlane.renderer.enabled = true;
		}
	}
	
	public void  OnGUI (){
	
	if (setforceloaded == true) {
	
		flarePlane.renderer.enabled = false; //another method of disabling Flare in Menu scene
		setforcePlane.renderer.enabled = true;
	
		// A 200-wide area that starts 100 left of centre is centred horizontally: on a 1920x1080
		// screen it spans x 860 to 1060 and y 640 to 700.
		GUILayout.BeginArea(new Rect ((Screen.width / 2) - 100, (Screen.height / 2) + 100, 200, 60));
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		// Rounding shows only whole numbers, so a slider value of 4.6 reads as 5.
		GUILayout.Box("Force Radius of FLARE: " + Mathf.Round(sliderValue));
	
		sliderValue = GUILayout.HorizontalSlider(sliderValue, 0.0f, maxSliderValue);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		}
		
	}

	// Reads a boolean field or property of a script component looked up by name.
	private static bool GetFlag(Component component, string memberName) {
		// Tries a public field first, then a public property with the same name.
		System.Type type = component.GetType();
		FieldInfo field = type.GetField(memberName);
		if (field != null) {
			return System.Convert.ToBoolean(field.GetValue(component));
		}
		return System.Convert.ToBoolean(type.GetProperty(memberName).GetValue(component, null));
	}
}
