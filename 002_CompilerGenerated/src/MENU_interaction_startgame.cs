/*
 * Controls the main menu: it fades in from black, switches between the menu and the instruction
 * screen, and shows score columns filled in by other scripts. It fades out to load the level
 * chooser or the high-score scene. Start zeroes the shared score, hides the play button with alpha
 * 0, clears the shared redirect, starts the fade-in and sets the time scale to 1.3. Update does
 * nothing until the fade-in coroutine sets sequencedone. After that, Update copies col1 and col2
 * into their labels every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class MENU_interaction_startgame : UnityEngine.MonoBehaviour
{
	public string col1;
	public string col2;
	public UnityEngine.GUIText col1Obj;
	public UnityEngine.GUIText col2Obj;
	public UnityEngine.GUITexture buttonToHide;
	public UnityEngine.GUITexture buttonToHideInstr;
	public UnityEngine.GameObject buttonToHideInstrgo;
	public UnityEngine.GameObject mainmenu1;
	public UnityEngine.GameObject mainmenu2;
	public UnityEngine.GameObject instructionsObject;
	private bool sequencedone;

	public MENU_interaction_startgame()
	{
		
	}

	public void Start()
	{
		_staticvars.score = 0;
		float alpha_0 = 0;
		UnityEngine.Color currcolor_0 = buttonToHide.color;
		float currcolorvar_0 = alpha_0;
		currcolor_0.a = currcolorvar_0;
		buttonToHide.color = currcolor_0;
		_staticvars.redirectToLevel = string.Empty;
		StartCoroutine("comeSequence");
		// A time scale of 1.3 also shortens the WaitForSeconds delays in these coroutines, since
		// they run on scaled time.
		UnityEngine.Time.timeScale = 1.3f;
	}
	
	public void Update()
	{
		if(!sequencedone)
		{
			return;
		}
		// While the instruction screen is up, the main menu object is inactive, so holding the
		// left mouse button returns to the menu.
		if(mainmenu1.active == false && UnityEngine.Input.GetMouseButton(0))
		{
			menu();
		}
		buttonToHideInstrgo.active = true;

        float percent = UnityEngine.Application.GetStreamProgressForLevel("_chooselevel");
        int pco = UnityScript.Lang.UnityBuiltins.parseInt(percent * 100);
        string myString = string.Empty;
        if(pco < 100)
        {
            myString = " [" + pco + "% loaded]";
        }
		col1Obj.text = col1;
		col2Obj.text = col2;
	}

	public System.Collections.IEnumerator comeSequence()
	{
		InteractFadeTexture fader = (InteractFadeTexture)UnityEngine.GameObject.Find("GUICameraBLACK").GetComponent(typeof(InteractFadeTexture));
		fader.animateOver(0f, 1f);
		yield return new UnityEngine.WaitForSeconds(1f);
		fader.animateOver(1f, 2f);
		sequencedone = true;
	}

	public System.Collections.IEnumerator startGame()
	{
		InteractFadeTexture fader = (InteractFadeTexture)UnityEngine.GameObject.Find("GUICameraBLACK").GetComponent(typeof(InteractFadeTexture));
		fader.animateOver(0f, 2f);
		yield return new UnityEngine.WaitForSeconds(1f);
		UnityEngine.Application.LoadLevel("_chooselevel");
	}

	public System.Collections.IEnumerator goAwaySequence()
	{
		InteractFadeTexture fader = (InteractFadeTexture)UnityEngine.GameObject.Find("GUICameraBLACK").GetComponent(typeof(InteractFadeTexture));
		fader.animateOver(0f, 2f);
		yield return new UnityEngine.WaitForSeconds(1f);
		UnityEngine.Application.LoadLevel("_highscore");
	}

	public void instructions()
	{
		// Alpha 0 on the instructions button marks the instruction screen as already open, so a
		// second call returns early.
		if(buttonToHideInstr.color.a == 0) return;
		instructionsObject.SetActiveRecursively(true);
		mainmenu1.SetActiveRecursively(false);
		mainmenu2.SetActiveRecursively(false);
		float alpha_0 = 0;
		UnityEngine.Color currcolor_0 = buttonToHideInstr.color;
		float currcolorvar_0 = alpha_0;
		currcolor_0.a = currcolorvar_0;
		buttonToHideInstr.color = currcolor_0;
		// Both buttons are pushed 2000 units left to move them off screen. menu shifts them back
		// by the same 2000, so positions are restored only when each instructions call is matched
		// by one menu call.
		float newPosition_x_0 = buttonToHideInstr.transform.position.x - 2000;
		UnityEngine.Vector3 newPosition_0 = buttonToHideInstr.transform.position;
		float newPositionvar_x_0 = newPosition_x_0;
		newPosition_0.x = newPositionvar_x_0;
		buttonToHideInstr.transform.position = newPosition_0;
		float newPosition_x_1 = buttonToHide.transform.position.x - 2000;
		UnityEngine.Vector3 newPosition_1 = buttonToHide.transform.position;
		float newPositionvar_x_1 = newPosition_x_1;
		newPosition_1.x = newPositionvar_x_1;
		buttonToHide.transform.position = newPosition_1;
	}

	public void menu()
	{
		mainmenu1.SetActiveRecursively(true);
		mainmenu2.SetActiveRecursively(true);
		instructionsObject.SetActiveRecursively(false);
		float alpha_0 = 1;
		UnityEngine.Color currcolor_0 = buttonToHideInstr.color;
		float currcolorvar_0 = alpha_0;
		currcolor_0.a = currcolorvar_0;
		buttonToHideInstr.color = currcolor_0;
		// The play button is made visible only if the intro scene has fully streamed in; otherwise
		// it stays at alpha 0.
		if(UnityEngine.Application.GetStreamProgressForLevel("_intro") == 1)
		{
			float alpha_1 = 1;
			UnityEngine.Color currcolor_1 = buttonToHide.color;			
			currcolor_1.a = alpha_1;
			buttonToHide.color = currcolor_1;
		}
		float newPosition_x_1 = buttonToHideInstr.transform.position.x + 2000;
		UnityEngine.Vector3 newPosition_1 = buttonToHideInstr.transform.position;
		float newPositionvar_x_1 = newPosition_x_1;
		newPosition_1.x = newPositionvar_x_1;
		buttonToHideInstr.transform.position = newPosition_1;
		float newPosition_x_0 = buttonToHide.transform.position.x + 2000;
		UnityEngine.Vector3 newPosition_0 = buttonToHide.transform.position;
		float newPositionvar_x_0 = newPosition_x_0;
		newPosition_0.x = newPositionvar_x_0;
		buttonToHide.transform.position = newPosition_0;
	}
	
	public void getSticky()
	{
		UnityEngine.Application.OpenURL("http://studio.example/");
	}

	public void Main()
	{
	}
}
