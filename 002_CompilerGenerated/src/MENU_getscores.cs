/*
 * Fetches the stored scores for one level from the score script and shows them in the menu's two
 * text columns, with the level number and name on a separate label. Start reads the level table
 * from the persistent level-information object and loads level 1. prev and next step a wrapping
 * counter through that table and load again. Each load is its own coroutine, so whichever request
 * finishes last writes the columns.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

[Serializable]
public class MENU_getscores : UnityEngine.MonoBehaviour
{
	public MENU_interaction_startgame theGuiSetter;
	public UnityEngine.GUIText theLevelNumText;
	
	private int counter = 1;
	private leveldata_neverdie levinfo;
	
	public MENU_getscores()
	{
		
	}

	public void Start()
	{
		levinfo = (leveldata_neverdie)UnityEngine.GameObject.Find("_LEVELINFORMATION_NEVERDIE").GetComponent(typeof(leveldata_neverdie));
		StartCoroutine(getScores(1));
	}

	public System.Collections.IEnumerator getScores(object levid)
	{
		UnityEngine.WWW storedscores = new UnityEngine.WWW(string.Concat(new object[]
		{
			_staticvars.scriptLocation,
			"?action=get&lev=",
			levid
		}));
		yield return storedscores;
		// The reply is split on semicolons into alternating fields. Odd positions get a colon and
		// spacing, even positions end a line, so "a;1;b;2" builds "a:  1\nb:  2\n".
		string[] scorez = Regex.Split(storedscores.text, ";");
		
		var head = "HOW I GOT HERE\n";
		var body = "";
		var footer = "\nSpread the worm by studio.example";

		int counter = 1;
		foreach (string entry in scorez)
		{
			if(counter%2 == 1) body += entry + ":  ";
			else body += entry + "\n";
			counter++;
		}
		theGuiSetter.col1 = head;
		theGuiSetter.col2 = body;
		// levid is one-based, so level 1 shows levelNames[0]. The cast unboxes, so callers must
		// pass a boxed int.
		theLevelNumText.text = "LEVEL "+Convert.ToString(levid) + ": " + levinfo.levelNames[(int)levid-1];
	}

	public void prev()
	{
		counter--;
		if(counter < 1) counter = levinfo.levelNames.Length;
		StartCoroutine(getScores(counter));
	}

	public void next()
	{
		counter++;
		if(counter > levinfo.levelNames.Length) counter = 1;
		StartCoroutine(getScores(counter));
	}

	public void Main()
	{
	}
}
