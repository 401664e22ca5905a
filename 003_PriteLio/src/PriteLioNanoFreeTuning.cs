/*
 * Shows a full-screen notice that a nano was acquired and lets the player pick one of three tuning
 * options. SetNanoInfo must run first. It gets a Transform back through an event, reads that
 * object's Status level and fills curNanoInfo, whose name and three tune entries OnGUI then draws.
 * OnGUI draws nothing until bShow is set and the game frame is ready. Each Select button sends an
 * event carrying the chosen row index and stores that index in iSendSkill.
 */
using UnityEngine;

public class PriteLioNanoFreeTuning : MonoBehaviour
{
	public GUISkin NanoSkin;
	public Texture texNextNanoPopupBG;
	public cnNanoDisplayInfo curNanoInfo = new cnNanoDisplayInfo();
	public bool bShow;

	public Texture BlackTextue;
	float fStartTimer;
	public int iSendSkill;
	public int	rr;

	public bool	bGUIEnabled = true;

	void Awake ()
	{
		rr = 215;
	}
			
	// Update is called once per frame
	void Update ()
	{	
		
	}

	/// <summary>
	/// The reply event must hold a Transform in slot 0, and that Transform must carry a Status
	/// component, since its iLevel is read with no null check. iSendSkill goes back to -1, so no
	/// option counts as picked for the new nano until a button is pressed.
	/// </summary>
	public void SetNanoInfo( int	iNano )
	{
		CnEvent cEvent = new CnEvent(5, 10);
		CnEvent.SendEvent(cEvent);
		
		Status status;
		status		= ((Transform)cEvent[0]).GetComponent(typeof(Status)) as Status;
		
		curNanoInfo.SetData(19, iNano, 0, status.iLevel, false );
		
		iSendSkill = -1;
	}

	void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if (GameFrame.IsReadyForPlay() == false)
			return;

		if (bShow)
		{
			// With bGUIEnabled false the whole notice is drawn greyed out and the Select buttons
			// ignore clicks.
			if(bGUIEnabled)
			 	GUI.enabled = true;
			else
				GUI.enabled = false;

			GUI.depth = 9;
			// The caller's skin is saved here and put back before EndGroup. Each black bar below
			// is 0.15673982 of the screen height, about 113 px on a 720 px screen, and the header
			// text area covers the top bar.
			GUISkin prevSkin = GUI.skin;
			GUI.skin = NanoSkin;
			
			// 상단 배경 black
			GUI.DrawTexture(new Rect(0, 0, Screen.width, 0.15673982f*Screen.height) , BlackTextue);
			
			// 하단 배경 black
			GUI.DrawTexture(new Rect(0, Screen.height - 0.15673982f*Screen.height, Screen.width, 0.15673982f*Screen.height) ,BlackTextue);
			
			// 상단 Text 표시 영역
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, 0.15673982f*Screen.height));
			// Flexible space above and below the row, and on both sides inside it, centres the
			// three labels within the top bar.
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(TextManager.GetStr("YOU HAVE ACQUIRED") + " ", GUI.skin.GetStyle("bigblue"));
			GUILayout.Label(" " + curNanoInfo.Name + " ", GUI.skin.GetStyle("bigyellow"));
			GUILayout.Label(" !", GUI.skin.GetStyle("bigblue"));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndArea();
				
			// 하단 popup box
			
			Rect popupRect = new Rect(0, 0, 356, 460);
			popupRect.x = Screen.width * 3 / 4 - popupRect.width / 2;
			popupRect.y = Screen.height / 2 - popupRect.height / 2;
			
			// The popup's x is 100 px right of the screen centre, and its y is 230 px above the
			// centre, half of its 460 px height, so it is vertically centred. On a 1280x720 screen
			// the group starts at (740, 130).
			GUI.BeginGroup(new Rect(Screen.width / 2 + 100, Screen.height / 2 - 230, 356, 460), texNextNanoPopupBG);
			// Every rectangle from here on is relative to the group. The three rows expect
			// curNanoInfo.arrTuneInfo to hold at least three entries.
			GUI.Label(new Rect(100, 100, 300, 15), TextManager.GetStr("SELECT A POWER"), (GUIStyle)"TransparentLightBlue");
			
			GUI.Label( new Rect(18, 139, 35, 35),curNanoInfo.arrTuneInfo[0].texTuneIcon);
			GUI.Label( new Rect(50, 143, 200, 15), curNanoInfo.arrTuneInfo[0].strTuneName, (GUIStyle)"TransparentLightBlue");
			GUI.Label( new Rect(50, 143 + 15, 150, 12),curNanoInfo.arrTuneInfo[0].strTuneType, (GUIStyle)"TransparentYellowSmall");
			GUI.Label( new Rect(20, 143 + 15 + 22, 317, 25), curNanoInfo.arrTuneInfo[0].strTuneDesc, (GUIStyle)"TransparentBlue");
			// A click sends an event with the row index in slot 0 and records the same index in
			// the public iSendSkill. Rows 1 and 2 repeat this with indices 1 and 2.
			if( GUI.Button(new Rect(237, 145, 97, 20) , TextManager.GetStr("SELECT")) )
			{
				CnEvent cEvent = new CnEvent(2, 3, 3);
				cEvent[0] = (int)0;	
				iSendSkill = 0;
				CnEvent.SendEvent(cEvent);
			}
			GUI.Label( new Rect(18, 221, 35, 35), curNanoInfo.arrTuneInfo[1].texTuneIcon);
			GUI.Label( new Rect(51, 226, 200, 15), curNanoInfo.arrTuneInfo[1].strTuneName, (GUIStyle)"TransparentLightBlue");
			GUI.Label( new Rect(51, 241, 150, 12),curNanoInfo.arrTuneInfo[1].strTuneType, (GUIStyle)"TransparentYellowSmall");
			GUI.Label( new Rect(20, 261, 315, 25), curNanoInfo.arrTuneInfo[1].strTuneDesc, (GUIStyle)"TransparentBlue");
			if( GUI.Button(new Rect(237, 232, 97, 20) , TextManager.GetStr("SELECT")) )
			{
				CnEvent cEvent = new CnEvent(2, 3, 3);
				cEvent[0] = (int)1;	
				iSendSkill = 1;
				CnEvent.SendEvent(cEvent);
			}
			GUI.Label( new Rect(18, 304, 35, 35),curNanoInfo.arrTuneInfo[2].texTuneIcon);
			GUI.Label( new Rect(51, 309, 200, 15), curNanoInfo.arrTuneInfo[2].strTuneName, (GUIStyle)"TransparentLightBlue");
			GUI.Label( new Rect(51, 324, 150, 12),curNanoInfo.arrTuneInfo[2].strTuneType, (GUIStyle)"TransparentYellowSmall");
			GUI.Label( new Rect(20, 345, 315, 25), curNanoInfo.arrTuneInfo[2].strTuneDesc, (GUIStyle)"TransparentBlue");
			if( GUI.Button(new Rect(237, 317, 97, 20) , TextManager.GetStr("SELECT")) )
			{
				CnEvent cEvent = new CnEvent(2, 3, 3);
				cEvent[0] = (int)2;	
				iSendSkill = 2;
				CnEvent.SendEvent(cEvent);
			}
			
			GUI.skin 				= prevSkin;

			GUI.EndGroup();
		}
	}
}
