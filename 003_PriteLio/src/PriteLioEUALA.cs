/*
 * Shows a license-agreement screen: a full-screen background texture under one window that holds a
 * title, the license text in a scroll view and Decline and Accept buttons. Start sizes the window
 * once from the screen size. Every GUI pass, OnGUI sets the skin, draws the backdrop and opens the
 * window with DoEUALAWindow as its body. Pressing either button plays a sound.
 */
using System;
using UnityEngine;

public class PriteLioEUALA : CnBehaviour
{
	private Rect rectFullWindow;

	public Texture texBGTexture;

	public TextAsset taEUALA;

	public Rect rectBox;

	public Rect rectBox2;

	public Vector2 vecScrollPos = Vector2.zero;

	public GUISkin skinCurSkin;

	public override void Start()
	{
		this.rectFullWindow = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
		// The window is fixed at 600x400 and placed from integer halves of the screen size; for a
		// 1024x768 screen it starts at (222, 254).
		this.rectBox = new Rect((float)(Screen.width / 2 - 290), (float)(Screen.height / 2 - 130), 600f, 400f);
	}

	public override void Update()
	{
	}

	public override void OnGUI()
	{
		GUI.skin = this.skinCurSkin;
		GUI.DrawTexture(this.rectFullWindow, this.texBGTexture);
		GUI.Window(10, this.rectBox, new GUI.WindowFunction(this.DoEUALAWindow), string.Empty, GUI.skin.GetStyle("Imagewindow"));
	}

	public void DoEUALAWindow(int WindowID)
	{
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.Label(TextManager.GetStr("End User Access and License Agreement and Code of Conduct"), new GUILayoutOption[0]);
		PriteLioScrollWheel.Normalize();
		// Writing the returned position back into vecScrollPos keeps the scroll offset between GUI
		// passes; without it the view would snap back to the top every frame.
		this.vecScrollPos = GUILayout.BeginScrollView(this.vecScrollPos, new GUILayoutOption[]
		{
			GUILayout.Width(600f),
			GUILayout.Height(300f)
		});
		if (this.taEUALA != null)
		{
			GUILayout.TextArea(this.taEUALA.text, new GUILayoutOption[0]);
		}
		GUILayout.EndScrollView();
		GUILayout.Label(TextManager.GetStr("EUALA acceptance is required to log in to the game"), new GUILayoutOption[0]);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(TextManager.GetStr("Decline"), new GUILayoutOption[]
		{
			GUILayout.Width(100f),
			GUILayout.Height(30f)
		}))
		{
			SoundUtil.Playsound("No_Button");
		}
		GUILayout.Space(30f);
		if (GUILayout.Button(TextManager.GetStr("Accept"), new GUILayoutOption[]
		{
			GUILayout.Width(100f),
			GUILayout.Height(30f)
		}))
		{
			SoundUtil.Playsound("Yes_Button");
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}
}
