/*
 * Drives the level-select screen: it pages through the level table, shows each level's name,
 * thumbnail and position, and checks a typed password when Return is pressed. Start finds the
 * level data and two panel objects, shows the chooser panel, selects level 1 and fades the screen
 * in. startgame stores the chosen scene in the shared redirect. If the player name still equals
 * its default, startgame swaps to the name panel; otherwise it loads the intro scene. stg stops
 * OnGUI drawing once a scene load is requested, and noGUI hides the password field while the name
 * panel shows.
 */
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class MENU_interaction_chooselevel : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUIText levelNameObj;
	public UnityEngine.GUIText levelCountObj;
	public UnityEngine.GUITexture levelThumbObj;
	public UnityEngine.GUIText passwordText;
	public UnityEngine.GUIText passwordText2;
	private int counter = 1;
	private string stringToEdit = string.Empty;
	public UnityEngine.GUIStyle theStyle;
	private bool sequencedone;
	private leveldata_neverdie levinfo;
	private UnityEngine.GameObject objNameQuote;
	private UnityEngine.GameObject objChooselevel;
	private bool stg = false;
	private bool noGUI = false;
	
	public MENU_interaction_chooselevel()
	{
		
	}

	public void Start()
	{
		stg = false;
		levinfo = (leveldata_neverdie)UnityEngine.GameObject.Find("_LEVELINFORMATION_NEVERDIE").GetComponent(typeof(leveldata_neverdie));
		objNameQuote = UnityEngine.GameObject.Find("enternamequote");
		objChooselevel = UnityEngine.GameObject.Find("chooselevel");
		setChooselevel();
		setLevel(1);
		StartCoroutine("fadein");
	}

	public System.Collections.IEnumerator fadein()
	{
		InteractFadeTexture fader = (InteractFadeTexture)UnityEngine.GameObject.Find("GUICameraBLACK").GetComponent(typeof(InteractFadeTexture));
		fader.animateOver(0f, 1f);
		yield return new UnityEngine.WaitForSeconds(1f);
		fader.animateOver(1f, 2f);
		sequencedone = true;
	}

	public void Update()
	{
		// Return submits only when something was typed. When the split yields exactly two pieces,
		// the text field has caught a newline, and only the part before it is kept, so "gold\n"
		// becomes "gold". The field is cleared after startgame, so a wrong password must be typed
		// again.
		if(UnityEngine.Input.GetKeyDown("return") && stringToEdit != string.Empty)
		{
			//!!!!!THISE IS USED FOR CONVERTING STRINGS
			string myString = stringToEdit;
			string[] stringArray = myString.Split(new char[]{"\n"[0]});
			UnityEngine.MonoBehaviour.print(stringArray.Length);
			if(stringArray.Length == 2)
			{
				stringToEdit = string.Empty + stringArray[0] + string.Empty;
			}
			startgame();
			stringToEdit = string.Empty;
		}
	}

	public void setLevel(object counter)
	{
		passwordText2.text = string.Empty;
		levelCountObj.text = Convert.ToString(counter + " / " + levinfo.levelNames.Length);
		levelNameObj.text = levinfo.levelNames[Convert.ToInt32(counter) - 1];
		levelThumbObj.texture = levinfo.levelThumbnails[Convert.ToInt32(counter) - 1];
		// Selecting a level also records it as the active level in shared state. The next-level
		// screen reads that number to pick the following password.
		_staticvars.activelevelnumber = Convert.ToInt32(counter);
	}
	
	public void prev()
	{
		counter--;
		if(counter < 1) counter = levinfo.levelNames.Length;
		setLevel(counter);
	}
	
	public void next()
	{
		counter++;
		if(counter > levinfo.levelNames.Length) counter = 1;
		setLevel(counter);
	}

	public void OnGUI()
	{
		if(counter > levinfo.levelNames.Length || stg == true)
		{
			return;
		}
		if(levinfo.levelPassword[counter-1] != string.Empty && !noGUI)
		{
			passwordText.text = "Password for this level:";
			int wAreaSize = 160;
			int hAreaSize = 160;
			int xAreaPos = (UnityEngine.Screen.width / 2) - (wAreaSize / 2) - 10;
			int yAreaPos = (UnityEngine.Screen.height / 2) - (hAreaSize / 2) + 80;
			UnityEngine.Rect boxPos = new UnityEngine.Rect(xAreaPos, yAreaPos, wAreaSize, hAreaSize);
			// Typed text is lowercased every frame before the field draws, so startgame always
			// compares a lowercase string against the stored password.
			stringToEdit = stringToEdit.ToLower();
			UnityEngine.GUILayout.BeginArea(boxPos);

			// The field keeps at most 10 characters and writes back into stringToEdit, which
			// Update reads on Return.
			stringToEdit = UnityEngine.GUI.TextField(new UnityEngine.Rect(50, 65, 160, 20), stringToEdit, 10, theStyle);

			UnityEngine.GUILayout.EndArea();
		}
		else
		{
			passwordText2.text = string.Empty;
			passwordText.text = "Press continue to select.";
		}
	}

	public void startgame()
	{
		_staticvars.redirectToLevel = levinfo.levelScenes[counter-1];
		if(levinfo.levelPassword[counter-1] != string.Empty)
		{
			if(levinfo.levelPassword[counter-1] == stringToEdit)
			{
				if(_staticvars.filledinNameDef == _staticvars.filledinName) setNameAndQuoteFields();
				else {
					stg = true;
					UnityEngine.Application.LoadLevel("_intro");
				}
			}
			else
			{
				passwordText2.text = "Wrong password matey!";
			}
		}
		else
		{
			stg = true;
			if(_staticvars.filledinNameDef == _staticvars.filledinName) setNameAndQuoteFields();
			else UnityEngine.Application.LoadLevel("_intro");
		}
	}

	public void setNameAndQuoteFields()
	{
		objNameQuote.SetActiveRecursively(true);
		objChooselevel.SetActiveRecursively(false);
		noGUI = true;
	}

	public void setChooselevel()
	{
		noGUI = false;
		objNameQuote.SetActiveRecursively(false);
		objChooselevel.SetActiveRecursively(true);
	}
	
	public void Main()
	{
	}
}
