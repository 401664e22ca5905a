/*
 * Runs a guide selection and guide change screen as a Unity component that other code drives
 * through events. ReceiveEvent dispatches by ElementFuncNumber into arrayCallFunc, reaching
 * InitMode to set up state and load backgrounds, or ReceivePacket to handle server replies. Each
 * OnGUI call draws either a warp prompt (OnSelect) or the guide cards (OnChange). Picking a card
 * queries a cost through cnButtonManager, and confirming sends a change-mentor request and sets
 * bSend, which greys out the GUI. Exit restores the camera and cursor lock and drops the
 * background textures through FreeAssets.
 */
using UnityEngine;
using System.Runtime.InteropServices; 

public class cnGuideMode : MonoBehaviour 
{
	/// <summary>
	/// Values index arrayCallFunc, and Max gives its length.
	/// </summary>
	public enum FuncType
	{
		InitMode, ReceivePacket, Max
	}
	public delegate void ManagerFunc(CnEvent myEvent);
	/// <summary>
	/// Awake assigns this to the GameObject's name.
	/// </summary>
	public static string OwnName = "GuideMode";
	
	public GUISkin pMenuSkin;
	public Rect WindowRect = new Rect(0f, 0f, 1036f, 654f);
	public Texture[] GuideSelectTexture = new Texture[4];
	public Texture[] ConfirmTexture = new Texture[4];
	public Rect GWRect = new Rect(0f, 0f, 200f, 124f);
	public Rect CommentRect = new Rect(10f, 35f, 180f, 50f);
	public Texture[] GuideSelectIcon = new Texture[4];
	
	/// <summary>
	/// Start replaces these defaults with localized text, so the array order must stay matched to
	/// card index i in OnChange.
	/// </summary>
	string[] GuideName = new string[4] {"BEN TENNYSON", "SELNORIX", "MOJO JOJO", "EDD"};
	
	/// <summary>
	/// Set from the InitMode event, but the player's own guide overrides it unless that guide is
	/// PTN_TENNYSON. A value of 0 while bSelect is false makes OnGUI show the warp prompt.
	/// </summary>
	public int iGuide = 0;			//자기 가이드 들어온 정보
	int iOwnGuide = 0;			//현재 가이드
	/// <summary>
	/// Holds a 1-based card index, with 0 meaning no card. Drawing code subtracts 1 to index
	/// ConfirmTexture and GuideName, so it is only used that way while it is above 0.
	/// </summary>
	int OwnSelectGuide = 0;	//선택한 가이드
	/// <summary>
	/// Maps card index to the mentor value sent to the server. For example, card 0 sends 4.
	/// </summary>
	int[] GuideNumber = new int[4] {4, 2, 3, 1};
	/// <summary>
	/// Each point is the bottom-centre anchor inside the window group for a card's button texture
	/// and selection effect.
	/// </summary>
	public Vector2[] GuidePos = new Vector2[4] {
		new Vector2(135, 530), new Vector2(390, 523),
		new Vector2(652, 523), new Vector2(897, 540),
	};
	Texture SelectBack, ChangeBack, GuideBack;
	public Texture MemberBack, SelectedEffect, AlertTex, GuideTex, BlackTexture, barTexture, FMIcon, TarosIcon,	CompuTexture;
	
	/// <summary>
	/// Set by the warp button. Once true, OnGUI shows OnChange even while iGuide is 0.
	/// </summary>
	bool bSelect = false;
	/// <summary>
	/// Cursor lock state saved by InitMode so that Exit can restore it.
	/// </summary>
	bool bCursor;
	/// <summary>
	/// True once a change request has gone out. It greys out the GUI and blocks Escape, and only
	/// InitMode clears it.
	/// </summary>
	bool bSend = false;
	/// <summary>
	/// True while the confirmation overlay is open. Card toggles, the change button and the cancel
	/// button do nothing during that time.
	/// </summary>
	bool bConfirm = false;
	/// <summary>
	/// Cost written back by the GetInputFM event handler and shown in the cost bar.
	/// </summary>
	int iGuideChangeFM = 0;
	
	
	ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
	/// <summary>
	/// The delegates are bound here so ReceiveEvent can dispatch as soon as the object exists.
	/// </summary>
	void Awake()
	{
		name = OwnName;
		
		arrayCallFunc[(int)FuncType.InitMode] = InitMode;
		arrayCallFunc[(int)FuncType.ReceivePacket] = ReceivePacket;
	}
	
	void Start()
	{
		GuideName[0] = TextManager.GetStr("BEN TENNYSON");
		GuideName[1] = TextManager.GetStr("SELNORIX");
		GuideName[2] = TextManager.GetStr("MOJO JOJO");
		GuideName[3] = TextManager.GetStr("EDD");
	}

	#region interface for external
	void Update()
	{
		// Escape first asks cnButtonManager whether input is free for this mode. It exits only
		// when iReturn comes back as 1, no request is pending and no system popup is showing.
		if(ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
		{
			CnEvent myEvent = new CnEvent((int)(cnButtonManager.FuncType.GetInputFreeze), (int)cnButtonManager.FreezeType.GuideModeF);
			CnEvent.SendEvent(myEvent);
			
			if(myEvent.iReturn == 1 && !bSend && !cnSystemMessageManager.IsSysPopUp())		//어딜가든 맨마지막엔 겜UI
				Exit();
		}
	}

	
	void InitMode(CnEvent myEvent)
	{
		bSend = false;
		iGuide = (int)myEvent[0];
				
		// Requires a GameObject tagged Player that carries cnOwnAvatarStatus.
		cnOwnAvatarStatus pOwnStatus = UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		iOwnGuide = pOwnStatus.iGuide;
		if(iOwnGuide != (int)Define_Entity.E_AVATAR_MENTOR.PTN_TENNYSON)
			iGuide = iOwnGuide;
		
		if(iGuide == (int)Define_Entity.E_AVATAR_MENTOR.PTN_NONE)		//초기선택
			bSelect = false;
		else{//아니면 명성 재서 보냄
			// The handler reads the mentor value from slot 0 and writes the cost back into the
			// same slot.
			CnEvent pEvent = new CnEvent((int)cnButtonManager.FuncType.GetInputFM, 9);
			pEvent[0] = iGuide;																		
			CnEvent.SendEvent(pEvent);
			iGuideChangeFM = (int)pEvent[0];
		}
				
		// Tennyson leaves no card highlighted. Otherwise the loop finds the 1-based card: for
		// iGuide 2, GuideNumber[1] matches and OwnSelectGuide becomes 2. With no match,
		// OwnSelectGuide keeps its previous value.
		if(iOwnGuide == (int)Define_Entity.E_AVATAR_MENTOR.PTN_TENNYSON)
		{
			iOwnGuide = 0;
			OwnSelectGuide = iOwnGuide;
		}
		else
		{
			for(int i=0;i<4;i++)
			{
				if(GuideNumber[i] == iGuide)
					OwnSelectGuide = i+1;
			}
		}
		
		bCursor = Screen.lockCursor;
		bConfirm = false;
		
		// Each texture loads only when its reference is null, so repeated InitMode calls reuse it
		// until FreeAssets clears it.
		if(ChangeBack == null)
			ChangeBack = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), 
				true, false, true) as Texture;
		
		if(SelectBack == null)
			SelectBack = AssetLoader.Load("CharacterCreationAssets/charcreationBG.png", typeof(Texture), 
				true, false, true) as Texture;
		
		if(GuideBack == null)
			GuideBack = AssetLoader.Load("TutorialAssets/select back.psd", typeof(Texture), 
				true, false, true) as Texture;
	}
	
	#endregion
	
	#region interface for packet
	/// <summary>
	/// Nulls the three background references before DongLoader.GabageCollect, so the next InitMode
	/// loads them again.
	/// </summary>
	public void FreeAssets()
	{
		if(ChangeBack != null)
		{
    		ChangeBack = null;
		}
		if(SelectBack != null)
		{
    		SelectBack = null;
		}
		if(GuideBack != null)
		{
    		GuideBack = null;
		}
		
		DongLoader.GabageCollect();
	}
	 
	/// <summary>
	/// Slot 0 of the event carries the raw socket packet.
	/// </summary>
	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData packet = (csSocketData)myEvent[0];

		if ( packet == null ) return;
		
		switch(packet.GetPacketType())
		{			
		// Shows system message 154, then leaves the screen.
		case (int)PACKET_TYPE.SC_MENTOR_SERVER_MALFUNCTION:	
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 154, "Exit", "", null);
			Exit();
			break;
		case (int)PACKET_TYPE.SC_PC_CHANGE_MENTOR_SUCC:
			{
			sP_FE2CL_REP_PC_CHANGE_MENTOR_SUCC inPacket = packet.GetStructT<sP_FE2CL_REP_PC_CHANGE_MENTOR_SUCC>(0);
				
			// A count of 1 switches the camera and sends a guide change and a promotion
			// announcement. Any other count sends SetMBonus and exits. Neither branch clears
			// bSend.
			if(inPacket.iMentorCnt == 1)
			{
				CnEvent.SendEvent(new CnEvent((int)cnCamManager.FuncType.SetCameraMode, 1));
				CnEvent.SendEvent(new CnEvent(
					(int)cnButtonManager.FuncType.GuideChange, 0){
					[0] = (object)10
						});
								
				CnEvent.SendEvent(new CnEvent((int)Chat.FuncType.ReceiveAnouncement, 
					(int)Chat.AnouncementType.Promotion, 2){[0]=(object)1425});
			}
			else
			{
				CnEvent.SendEvent(new CnEvent((int)cnButtonManager.FuncType.SetMBonus, 30));
				Exit();
			}
			break;
			}
		}
	}
	
	
	/// <summary>
	/// ElementFuncNumber must be 0 or 1. Any other value runs past the two-slot array.
	/// </summary>
	public void ReceiveEvent(CnEvent myEvent)
	{
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}
	#endregion
	
	/// <summary>
	/// Ends the camera sub-target only when the main camera has cnPlayerCamera, then restores the
	/// saved cursor lock.
	/// </summary>
	void Exit()
	{
		cnPlayerCamera pPlayerCamera = (Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera);
		if(pPlayerCamera != null)
			pPlayerCamera.EndSubTarget();
			
		Screen.lockCursor = bCursor;
		CnEvent.SendEvent(new CnEvent((int)cnCamManager.FuncType.SetCameraMode, 1));
		
		FreeAssets();
	}
	
	/// <summary>
	/// While a popup, a pending request or help is active, every control drawn this frame is
	/// disabled.
	/// </summary>
	void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if(cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
			GUI.enabled = false;
		else
			GUI.enabled = true;
		
		GUI.skin = pMenuSkin;
		GUI.depth = 9;
		
		Rect rect = WindowRect;
		// Centres the window. On a 1920x1080 screen, x = (1920-1036)/2 = 442 and y = (1080-654)/2
		// = 213.
		rect.x = (Screen.width - WindowRect.width) / 2;
		rect.y = (Screen.height - WindowRect.height) / 2;
		
		if(iGuide == 0 && !bSelect)		//가이드 선택
			OnSelect(rect);
		else
			OnChange(rect);
	}
	#region GUI
	
	/// <summary>
	/// Takes a mentor value, not a card index. Choosing the current guide shows message 155 and
	/// returns without setting bSend.
	/// </summary>
	void SendSelectGuide(int i)
	{
		if(i == iOwnGuide)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 155, "", "", null);
			return;
		}
		
		bSend = true;
			
		sP_CL2FE_REQ_PC_CHANGE_MENTOR packet = new sP_CL2FE_REQ_PC_CHANGE_MENTOR();
			
		packet.iMentor = (short)i;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_CHANGE_MENTOR)), (int)PACKET_TYPE.CS_PC_CHANGE_MENTOR, packet);
	}
	
	/// <summary>
	/// The 1920x1440 background is centred, so it spills off screens smaller than that.
	/// </summary>
	void OnSelect(Rect nRect)
	{
		//배경
		GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440), SelectBack);
		
		GUI.BeginGroup(nRect);
		
		Rect r = new Rect((nRect.width - 520) / 2, (nRect.height - 164) / 2, 520, 164);
		GUI.DrawTexture(new Rect((nRect.width - MemberBack.width)/2, r.y - MemberBack.height , MemberBack.width, MemberBack.height), MemberBack);
		
		GUI.BeginGroup(r);
			GUI.Box(new Rect(0, 0, 520, 164), "");
			GUI.DrawTexture(new Rect(60, 27, 62, 62), AlertTex);
		
 			if(GUI.Button(new Rect(280, 124, 200, 25), TextManager.GetStr("WARP TO THE PAST")))		//워프
			{
				SoundUtil.Playsound("Yes_Button");
				bSelect = true;
			}
			
			if(GUI.Button(new Rect(44, 124, 150, 25), TextManager.GetStr("CANCEL"), pMenuSkin.GetStyle("CancelButton")))
			{
				SoundUtil.Playsound("No_Button");
				Exit();
			}
		GUI.EndGroup();
		
		// Shrinks the 520x164 box to 340x104, offset by 140 and 20, so the text clears the alert
		// icon drawn at x 60.
		r.x += 140; r.y += 20;	r.width -= 180; r.height -= 60;
		GUILayout.BeginArea (r);
				GUILayout.Label(TextManager.GetStr("READY TO FIGHT FUSE?"));
				GUILayout.Space(10);
				
				GUILayout.Label(TextManager.GetStr("Once you warp to the past, you will be unable to return to this area. Any active mission you have now will be removed from your journal."), GUI.skin.GetStyle("imagewindow"));			
		
	            GUILayout.FlexibleSpace ();
		GUILayout.EndArea ();
		
		GUI.EndGroup();
	}
	
	void OnChange(Rect nRect)
	{
		//배경
		GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440), ChangeBack);
		
		GUI.BeginGroup(nRect);
					
		GUI.DrawTexture(WindowRect, GuideBack);
    	
		GUI.color = Color.yellow;
        GUI.color = Color.white;
		
		#region 컴퓨트레스 판넬
		GUI.Box(new Rect(12, 12, 365, 110), (TextManager.GetStr("COMPUTRESS") + ":"), GUI.skin.GetStyle("compubox"));
		
		#region 컴퓨트레스
		GUI.Box(new Rect(22, 22, 64, 64), CompuTexture, GUI.skin.GetStyle("iconbox"));
		#endregion
		#endregion
		
		#region 선택
		if(iGuide == (int)Define_Entity.E_AVATAR_MENTOR.PTN_NONE)
		{
			GUI.color = Color.yellow;
			GUI.Label(new Rect(0, 45, nRect.width, 30), (TextManager.GetStr("CHOOSE A GUIDE") + ":"), GUI.skin.GetStyle("BigFont16"));
			
	        GUI.color = Color.white;
			GUI.Label(new Rect(95, 35, 265, 70), TextManager.GetStr("Four different guides await your arrival in the past. Each will aid you in your quest to defeat Fuse, as well as offer unique missions and items. So choose wisely."), GUI.skin.GetStyle("imagewindow"));
		}
		else
		{
			GUI.color = Color.yellow;
			GUI.Label(new Rect(0, 45, nRect.width, 30), (TextManager.GetStr("CHOOSE A NEW GUIDE") + ":"), GUI.skin.GetStyle("BigFont16"));
			
	        GUI.color = Color.white;
			GUI.Label(new Rect(95, 35, 265, 70), TextManager.GetStr("If you change your guide, you will start receiving new guide missions. Any active guide missions you have now will be removed from your journal. Any guide items that you own can no longer be equipped."), GUI.skin.GetStyle("imagewindow"));
		}
		#endregion
		
		#region 카드
		// Holds the same values as GuideNumber. Here they act as row keys into the guide text
		// table.
		int[] arrangeGuide = new int[4] {4, 2, 3, 1};
		for(int i = 0; i < 4; i++)
		{	
			//가이드 카드 
			Rect r = GWRect;
			// Subtracting 100, half of GWRect's 200 width, centres each card over its anchor
			// point.
			r.x = GuidePos[i].x - 100;
			r.y = 166;
			GUI.Box(r, GuideName[i], GUI.skin.GetStyle("window"));
			// The current-guide frame appears only after a first guide has been chosen.
			if(GuideNumber[i] == iOwnGuide && iGuide != (int)Define_Entity.E_AVATAR_MENTOR.PTN_NONE)
			{
				Rect borderR = r;
				borderR.y -= 15;
				borderR.height += 15;
				GUI.Box(borderR, TextManager.GetStr("CURRENT GUIDE"), GUI.skin.GetStyle("FrameWindow"));
			}
				
			//가이드 카드 내부 controll
			GUI.BeginGroup(r);
			GUI.DrawTexture(new Rect(-GuideSelectIcon[i].width/2f, 0, GuideSelectIcon[i].width, GuideSelectIcon[i].height), GuideSelectIcon[i]);
			
			bool bSelected = ((i+1) == OwnSelectGuide);
			// Only switching a card on while no confirmation is open counts. Clicking the already
			// selected card is ignored, and each new pick fetches that guide's cost.
			bool b = GUI.Toggle(new Rect(GWRect.width - 30, 5 , 22, 22), bSelected, "");
			if(bSelected != b)
			{
				if(b && !bConfirm)
				{
					SoundUtil.ButtonSound();
					OwnSelectGuide = i+1;					//가이드 선택
					
					CnEvent pEvent = new CnEvent((int)cnButtonManager.FuncType.GetInputFM, 9);
					pEvent[0] = (object)GuideNumber[i];
					CnEvent.SendEvent(pEvent);
					iGuideChangeFM = (int)pEvent[0];
				}
			}
			
			//설명 불러와서 채우기
			CnEvent pEvt = new CnEvent((int)TextTableManager.FuncType.Find, 0);						
			CnEvent.SendEvent(pEvt, new object[]{4});							//하드코딩...	
			
			GuideTableScript pMenu = (GuideTableScript)pEvt[0];
			GuideElement pElement = (GuideElement)pMenu.GetAt(0, arrangeGuide[i]);		
						
			
			if(pElement != null)
			{
				GuideStringElement pString = (GuideStringElement)(pMenu.GetAt(1, pElement.m_iSelect));
				GUI.Label(CommentRect, pString.m_pszString, GUI.skin.GetStyle("imagewindow"));
			}
			
			GUI.EndGroup();
			
			//성인션택
			if((i+1) == OwnSelectGuide)
			{	
				GUI.DrawTexture(new Rect(GuidePos[i].x - SelectedEffect.width/2, GuidePos[i].y - SelectedEffect.height, SelectedEffect.width, SelectedEffect.height), SelectedEffect);
			}

			//버튼
			GUI.DrawTexture(new Rect(GuidePos[i].x - GuideSelectTexture[i].width/2, GuidePos[i].y - GuideSelectTexture[i].height, GuideSelectTexture[i].width, GuideSelectTexture[i].height), GuideSelectTexture[i]);
		}
		#endregion
		
		#region 코스트
		// The cost bar and the change button appear only when the player already has a guide.
		if(iGuide != (int)Define_Entity.E_AVATAR_MENTOR.PTN_NONE)					//선택 완료시
		{
			GUI.DrawTexture(new Rect(0, 572, nRect.width, 20), barTexture);

			
			string cost = TextManager.GetStr("cost") + " : " + iGuideChangeFM.ToString();
			GUI.color = Color.black;
			Vector2 v2 = GUI.skin.label.CalcSize(new GUIContent(cost));
			// Centres the cost label, shifted 15 left, and the FM icon is placed to its right.
			GUI.Label(new Rect(nRect.width/2 - v2.x / 2 - 15, 572, v2.x, 20), cost);
			GUI.color = Color.white;
			GUI.DrawTexture(new Rect(nRect.width/2 + v2.x - 15, 567, 31, 31), FMIcon);
			
			if(GUI.Button(new Rect(840, 605, 180, 35), TextManager.GetStr("CHANGE GUIDE"), GUI.skin.GetStyle("Bigbutton")))						//선택완료
			{
				if(!bConfirm)
				{
					SoundUtil.Playsound("Yes_Button");
					bConfirm = true;
				}
			}
		}
		else
		{
			// Opens the confirmation only once a card is selected.
			if(GUI.Button(new Rect(840, 605, 180, 35), TextManager.GetStr("CHOOSE GUIDE"), GUI.skin.GetStyle("Bigbutton")) && OwnSelectGuide > 0)						//선택완료
			{
				if(!bConfirm)
				{
					SoundUtil.Playsound("Yes_Button");
					bConfirm = true;
				}
			}	
		}
		#endregion
		
		
		// Cancel is ignored while confirming, but the close button below exits regardless.
		if(GUI.Button(new Rect(10, 617, 150, 25), TextManager.GetStr("cancel"), pMenuSkin.GetStyle("CancelButton")))
		{
			if(!bConfirm)
			{
				SoundUtil.Playsound("No_Button");
				Exit();
			}
		}

		if(GUI.Button(new Rect(nRect.width - 42, 10, 32, 32), "", GUI.skin.GetStyle("CloseButton")))
		{
			SoundUtil.ButtonSound();
			Exit();
		}                     
    	
       	if(GUI.Button(new Rect(987, 530, 32, 32), "", GUI.skin.GetStyle("HelpButton")))				//도움말
		{
			SoundUtil.ButtonSound();
			ClickHelp();
		}
		GUI.EndGroup();
		
		//도우미 켜놓고 아무가이드 안켜놓고 confirm버튼 누른상태에서 사용하기 버튼 누르면 컨폼되어서는 안됨
		if(OwnSelectGuide > 0 && bConfirm)									
		{
			Color c = Color.white;
			c.a = 0.5f;
			GUI.color = c;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackTexture);
			GUI.color = Color.white;
			
			GUI.BeginGroup(nRect);
				Rect r = new Rect((nRect.width - 520) / 2, (nRect.height - 164) / 2, 520, 164);
				// Shows the confirmation picture of the selected card, centred above the 520x164
				// box.
				GUI.DrawTexture(new Rect((nRect.width - ConfirmTexture[OwnSelectGuide-1].width)/2, r.y - ConfirmTexture[OwnSelectGuide-1].height , ConfirmTexture[OwnSelectGuide-1].width, ConfirmTexture[OwnSelectGuide-1].height), ConfirmTexture[OwnSelectGuide-1]);
				
				GUI.BeginGroup(r);
					GUI.Box(new Rect(0, 0, 520, 164), "");
					GUI.DrawTexture(new Rect(60, 27, 62, 62), GuideTex);
				
					if(GUI.Button(new Rect(320, 124, 150, 25), TextManager.GetStr("CONFIRM")))
					{
						SoundUtil.Playsound("Yes_Button");
						bConfirm = false;
						SendSelectGuide(GuideNumber[OwnSelectGuide-1]);
					}
				
					if(GUI.Button(new Rect(44, 124, 150, 25), TextManager.GetStr("CANCEL"), pMenuSkin.GetStyle("CancelButton")))
					{
						SoundUtil.Playsound("No_Button");
						bConfirm = false;
					}
				GUI.EndGroup();
				
				r.x += 140; r.y += 20;	r.width -= 180; r.height -= 60;
				GUILayout.BeginArea (r);
					
				// A first choice and a change use different headings and warning text. Both pass
				// the selected guide's name into the localized string.
				if(iGuide == (int)Define_Entity.E_AVATAR_MENTOR.PTN_NONE)		//가이드 초기선택
				{
						
					GUILayout.Label(TextManager.GetStr("GUIDE CONFIRMATION"));
					GUILayout.Space(10);
					
					GUILayout.Label(TextManager.GetStr("Are you sure that you want to choose %s as your guide?", GuideName[OwnSelectGuide-1]), GUI.skin.GetStyle("imagewindow"));			
				}
				else
				{			
					GUILayout.Label(TextManager.GetStr("ALERT"));
					GUILayout.Space(10);
					
					GUILayout.Label(TextManager.GetStr("Are you sure you want to change your guide to %s? Remember, once you change guides, you will no longer be able to equip your current guide items, and any guide items that your currently have equipped will no longer be functional.", GuideName[OwnSelectGuide-1]), GUI.skin.GetStyle("imagewindow"));			
					
				}
		            GUILayout.FlexibleSpace ();
				GUILayout.EndArea ();
			
			GUI.EndGroup();
		}
	}

	void ClickHelp()
	{
		CnEvent.SendEvent(new CnEvent((int)cnButtonManager.FuncType.MenuExit, 21), new object[]{44});
	}
	#endregion

}
