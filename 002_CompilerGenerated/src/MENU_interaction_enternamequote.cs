/*
 * Shows a single text field that writes straight into the shared player name, and starts the intro
 * scene when Return is pressed with a non-empty name. Return handling trims a caught newline the
 * same way as the level chooser, so "Ann\n" becomes "Ann" before loading.
 */
using System;
 
[Serializable]
public class MENU_interaction_enternamequote : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUIStyle theStyle;
	public UnityEngine.GUIStyle theStyleForQuote;	
	
	public bool scoresended = false;
	
	
	public MENU_interaction_enternamequote()
	{
		
	}

	public void OnGUI()
	{
		int wAreaSize = 160;
		int hAreaSize = 160;
		int xAreaPos = (UnityEngine.Screen.width / 2) - (wAreaSize / 2) + 15;
		int yAreaPos = (UnityEngine.Screen.height / 2) - (hAreaSize / 2);
		UnityEngine.Rect boxPos = new UnityEngine.Rect(xAreaPos, yAreaPos, wAreaSize, hAreaSize);
		UnityEngine.GUILayout.BeginArea(boxPos);
		_staticvars.filledinName = UnityEngine.GUI.TextField(new UnityEngine.Rect(0, 65, 160, 20), _staticvars.filledinName, 15, theStyle);
		UnityEngine.GUILayout.EndArea();
	}
	
	public void play()
	{
		UnityEngine.Application.LoadLevel("_intro");
	}

	public void Update()
	{
		if(UnityEngine.Input.GetKeyDown("return") && _staticvars.filledinName != string.Empty)
		{
			//!!!!!THISE IS USED FOR CONVERTING STRINGS
			string myString = _staticvars.filledinName;
			string[] stringArray = myString.Split(new char[]{"\n"[0]});
			UnityEngine.MonoBehaviour.print(stringArray.Length);
			if(stringArray.Length == 2)
			{
				_staticvars.filledinName = string.Empty + stringArray[0] + string.Empty;
			}
			play();
			// The shared name is set back to empty right after the intro load is requested.
			_staticvars.filledinName = string.Empty;
		}
	}

	public void Main()
	{
	}
}
