/*
 * Runs the death screen. When the mode manager starts this mode, InitMode turns the view
 * grayscale, starts a countdown and looks for a resurrection item in the inventory. Meanwhile the
 * Init coroutine waits for the player and loads the phoenix skill icons. OnGUI offers a normal
 * revival, a phoenix revival when the player has the skill, and an item revival when a slot was
 * found. Each choice, like the countdown running out in Update, goes through SendRevivalPacket.
 * When the server answers with a regen success, ReceivePacket returns to Game mode, and
 * ReceiveEvent routes both entry points through a dispatch table filled in Awake.
 */
using UnityEngine;
using System.Collections;


public class ResurrectMode : MonoBehaviour
{
	public GUISkin			pMenuSkin;			//pSkin
	/// <summary>
	/// The time the countdown counts from. InitMode and the Init coroutine reset it to Time.time,
	/// and so does Update while the game frame is not ready.
	/// </summary>
	private float			fStartTime	= 0f;
	/// <summary>
	/// Set once a revival request is sent. It stops the automatic request in Update and disables
	/// the controls in OnGUI until InitMode clears it.
	/// </summary>
	private bool			bSendPacket = false;
	public Texture		GrimTexture;
	public Texture		IconTexture;
	public Texture		SkillIconBack;
	public Texture		blackBack;

	/// <summary>
	/// Seconds the countdown runs before a normal revival is requested automatically.
	/// </summary>
	public float		fResurrectTime = 60f;

	
	/// <summary>
	/// The other rects are positions inside the window group that OnGUI centers on screen; GrimPos
	/// uses a negative y, so the texture sits above the window.
	/// </summary>
	public Rect WindowRect 		= new Rect(0, 0, 520, 164);
	public Rect ResurectButton 	= new Rect(374, 124, 110, 25);
	public Rect PhoenixButton 	= new Rect(44, 124, 150, 25);
	public Rect UseItemButton 	= new Rect(209, 124, 150, 25);
	public Rect TextLabel 		= new Rect(140, 20, 380, 104);
	public Rect GrimPos 		= new Rect(132, -171, 255, 196);
	public Rect PhoenixSkill 	= new Rect(44, 120, 32, 32);
	public Rect PhoenixSkillBack= new Rect(50, 127, 20, 20);
	
	public static string OwnName = "Resurrect";

	public enum FuncType
	{
		InitMode = 0,
		ReceivePacket = 1,
		Max = 2,
	};
    
	public delegate void ManagerFunc(CnEvent myEvent);

	/// <summary>
	/// Indexed by FuncType; Awake fills both entries.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max]
	{
		null, null

	};

	private bool			bPhoenixGroup = false;
	private bool			bPhoenixSelf = false;


	/// <summary>
	/// Icon numbers looked up in the skill icon table by Init for the self and group phoenix
	/// buttons.
	/// </summary>
	private int iPheonixSelfIconNum = 23;
	private int iPheonixGroupIconNum = 24;
	private Texture PhoenixSelfIcon;
	private Texture PhoenixGroupIcon;

	/// <summary>
	/// The inventory column of a resurrection item, or -1 when InitMode found none; the USE ITEM
	/// button appears only when it is 0 or more.
	/// </summary>
	private int iResuItemSlot = -1;

	/// <summary>
	/// True when the mode was entered as EvResurrectNano; on regen success it triggers the
	/// NanoNotSelect chat display.
	/// </summary>
	private bool			bNanoSelect  = false;
	private Transform		myuser		= null;

	void Awake()
	{
		transform.name = OwnName;

		arrayCallFunc[(int)FuncType.InitMode] = InitMode;
		arrayCallFunc[(int)FuncType.ReceivePacket] = ReceivePacket;
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// ElementFuncNumber must be a FuncType below Max: 0 runs InitMode and 1 runs
		// ReceivePacket.
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	
	///////////////////////////////FUNCTION//////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////
	public void ReceivePacket(CnEvent myEvent)
	{
		// Slot 0 of the event carries the packet; any other packet type falls through and leaves
		// iReturn unchanged.
		csSocketData packetData = (csSocketData) myEvent[0];
		if(packetData == null)
			return;

		if(packetData.GetPacketType() == (uint)sPacketType.FE2CL_REP_PC_REGEN_SUCC)
		{
			// Marks the packet as handled, then switches to Game mode, locks the cursor again and
			// turns off the grayscale set in InitMode.
			myEvent.iReturn = 1;

			CnEvent.SendEvent(new CnEvent((int)sModeManager.sFuncType.Mode, (int)sModeType.Game));

			Screen.lockCursor = true;
			if(bNanoSelect == true)
			{
				CnEvent.SendEvent(new CnEvent((int)sChatManager.sFuncType.ChatDisplay, (int)sChatDisplay.FuncType.NanoNotSelect));
			}
			GrayscaleEffect grayScaleOff = (Camera.main.GetComponent(typeof(GrayscaleEffect)) as GrayscaleEffect);
			grayScaleOff.enabled = false;
			return;
		}
	}

	/// <summary>
	/// Builds a CL2FE_REQ_PC_REGEN request of the given type and sends it as one packet sized by
	/// the marshalled struct. For every type except ITEM, the index is the XCom picked by GetXCom.
	/// For ITEM, it is replaced by iResuItemSlot and the location is set to equip.
	/// </summary>
	private void SendRevivalPacket(int iReviveType)
	{
		sP_CL2FE_REQ_PC_REGEN regen = new sP_CL2FE_REQ_PC_REGEN();
		regen.iRegenType = iReviveType;
		
		regen.iIndex = GetXCom();

		if(iReviveType == (int)eRegenType.ITEM)
		{
			regen.eIL = (int)eItemLocation.eIL_EQUIP;
			regen.iIndex = iResuItemSlot;
		}

		csSocketData packetData = new csSocketData();
		packetData.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_REGEN)), (uint)sPacketType.CL2FE_REQ_PC_REGEN);
		packetData.SetStruct(regen, 0);
		CnEvent sendEvent = new CnEvent((int)sSocketManager.sFuncType.Send, (int)sSocketManager.FuncType.OnePacket);
		sendEvent[(int)sSocketManager.myPacket.Packet] = packetData;
		CnEvent.SendEvent(sendEvent);


		// Blocks further requests: Update stops the automatic one and OnGUI disables its controls.
		bSendPacket = true;
	}

	/// <summary>
	/// Picks the XCom entry to revive at. When localized.xcomPos is OnlySameDong, it first looks
	/// for an entry whose warp number equals the area code under the player. If that finds nothing,
	/// or the mode differs, it takes the nearest entry. Index 0 is never picked, and 0 is returned
	/// when no entry qualifies.
	/// </summary>
	private int GetXCom()
	{
		bool bDist = false;
		float fMin = 0f;
		int iIndex = 0;

		CnEvent action = new CnEvent((int)sTableDataManager.sFuncType.TableData, (int)sTableDataManager.FuncType.Server);
		action[(int)sTableDataManager.myPacket.table]  = TableContainer.TableObject.XComTable;	
		CnEvent.SendEvent(action);
		// The table manager fills the table slot of the event with the XCom table script.
		XComTableScript			TObject		= (XComTableScript)action[(int)sTableDataManager.myPacket.table];


		cnOwnAvatarStatus	myStatus	= (myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		Vector2 vec2 = new Vector2();
		if (localized.xcomPos == eXcomPos.OnlySameDong)
		{
			Logger.Log("localized.local == eLocal.KOREA");

			// Look for the XCom in the same area as the player first.
			// If the area cannot be determined, fall back to the nearest XCom below.

			CnEvent EventData = new CnEvent((int)sChatManager.sFuncType.Local, (int)sChat.FuncType.DongName);
			// The area lookup works on the ground plane, so the world z coordinate goes into y.
			vec2.x = myuser.position.x;
			vec2.y = myuser.position.z;
			EventData[(int)sChat.Local.Pos] = vec2;
			CnEvent.SendEvent(EventData);
			DongNameData	tmpData = (DongNameData)EventData[(int)sChat.Local.Data];

			int iDongName;
			if (tmpData == null)
			{
				iDongName = 0;
			}
			else
			{
				// Area code = truncated xMin/512 * 100 + truncated yMin/512; for example, xMin
				// 1536 and yMin 2048 give 3*100 + 4 = 304. In the check that follows,
				// iDongName/100*512 restores xMin rounded down to a multiple of 512, so that check
				// holds only when xMin is not such a multiple. A null lookup gives 0, which skips
				// the matching loop.
				iDongName = (int)(tmpData.Area.xMin / 512) * 100 + (int)(tmpData.Area.yMin / 512);
				// The server sends zones instead of areas, so this is used as a substitute; Camp Kidney is handled as an exception.
				if (tmpData.Area.xMin != ((iDongName / 100) * 512) && tmpData.DongName.IndexOf("Camp Kidney") >= 0)
					iDongName = 910;

			}


			Logger.Log("iDongName " + iDongName);

			if (iDongName != 0)
			{
				// Entries with an x position of 0 are ignored. Inside an instance map only entries
				// of that instance count, outside one only zone-0 entries count, and the first
				// entry whose warp number equals the area code wins.
				for (int i = 1; i < TObject.m_pXComData.Length; i++)
				{
					XComElement tmp = TObject.m_pXComData[i];
					if (tmp.m_iXpos != 0)
					{
						if (myStatus.bInsMap)
						{
							if (tmp.m_iZone == 0)
								continue;

							if (tmp.m_iZone == myStatus.iInsMapNum && iDongName == tmp.m_iWarpNumber)
								return i;
						}
						else
						{
							if (tmp.m_iZone != 0)
								continue;
							if (iDongName == tmp.m_iWarpNumber)
								return i;
						}
					}
				}
			}
		}


		// Applies the same zone filter, converts each entry's server coordinates to a client
		// position and keeps the entry closest to the player. The first valid entry seeds fMin
		// through bDist, and ties keep the earlier index.
		for(int i = 1 ; i < TObject.m_pXComData.Length ; i++)
		{
			XComElement	tmp	= TObject.m_pXComData[i];
			Vector3 vec = new Vector3();
			if(tmp.m_iXpos != 0)
			{
				CoordUtil.ServerToClient(ref tmp.m_iXpos, ref tmp.m_iYpos, ref tmp.m_iZpos, ref vec);

				if (myStatus.bInsMap)
				{
					if (tmp.m_iZone == 0)
						continue;
					else if (tmp.m_iZone != myStatus.iInsMapNum)
						continue;
				}
				else if (tmp.m_iZone != 0)
					continue;

				if(bDist)
				{
					float	fdist = (vec - myuser.position).magnitude;
					if(fdist < fMin)
					{
						iIndex = i;
						fMin = fdist;
					}
				}
				else
				{
					iIndex = i;
					fMin = (vec - myuser.position).magnitude;
					bDist = true;
				}
			}
		}
		// Stays 0 when no entry passed the filters.
		return iIndex;
	}



	/// <summary>
	/// Polls UserContainer.GetPlayer once per frame until a player exists, resetting fStartTime
	/// each time so the countdown starts only once the player is found.
	/// </summary>
	IEnumerator Init(CnEvent myEvent)
	{
		while (myuser == null)
		{
			fStartTime = Time.time;
			myuser = UserContainer.GetPlayer();
			yield return 0;
		}
		if (myuser == null)
			Logger.Log("myuser == null");
		else
			Logger.Log("myuser != null");

		cnAvatarAnimation avatarAni = (myuser.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation);
		// An avatar in inventory mode is switched out locally, and the server is told through a
		// special-state switch packet.
		if (avatarAni && avatarAni.bInvenMode == true)
		{
			Status ow = myuser.GetComponent(typeof(Status)) as Status;
			avatarAni.SetInvenMode(false);
			sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH sPSwitch = new sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH();
			sPSwitch.iPC_ID = ow.iID;
			sPSwitch.iSpecialStateFlag = (int)eCSTATE.OVER_SPECIAL1;
			CnEvent.SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH)), (uint)sPacketType.CL2FE_REQ_PC_SPECIAL_STATE_SWITCH, sPSwitch);
		}

		myEvent.iReturn = 1;
		Screen.lockCursor = false;

		(Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera).EndSubTarget();

		IconElement element1;
		// OnGUI draws its buttons only once PhoenixGroupIcon is set, so they appear after this
		// coroutine reaches this point.
		element1 = (IconElement)TableContainer.GetTableData((int)eTDataType.eSkillIcon, 2, iPheonixSelfIconNum);
		PhoenixSelfIcon = AvatarUtil.GetIconTexture(element1, 0);

		IconElement element2;
		element2 = (IconElement)TableContainer.GetTableData((int)eTDataType.eSkillIcon, 2, iPheonixGroupIconNum);
		PhoenixGroupIcon = AvatarUtil.GetIconTexture(element2, 0);
	}

	//////////////////////////////////////////////////////////////////////////////
	private void InitMode(CnEvent myEvent)
	{
		// The entry point that starts this mode; event slot 0 holds the mode type, and
		// EvResurrectNano marks a nano-select revival.
		cnSystemMessageManager.SetFocusOUt(false);
		PriteLioChat.ResetWarp();

		if ((int)myEvent[0] == (int)sModeType.EvResurrectNano)
		{
			bNanoSelect = true;
		}
		else
		{
			bNanoSelect = false;
		}

		// Restarts the countdown and reopens the controls for a new death.
		fStartTime = Time.time;
		bSendPacket = false;

		// Grayscale stays on until ReceivePacket sees a regen success.
		GrayscaleEffect grayScaleOn = (Camera.main.GetComponent(typeof(GrayscaleEffect)) as GrayscaleEffect);
		grayScaleOn.enabled = true;

		// The coroutine runs on later frames, so the inventory scan below does not wait for the
		// player.
		StartCoroutine(Init(myEvent));

		CnEvent OEvent = new CnEvent((int)sOwnInventoryManager.sFuncType.OwnInventory, (int)sOwnInventoryManager.FuncType.OwnInven, (int)sOwnInventoryManager.OwnInvenFuncType.OwnInvenCondition);
		CnEvent.SendEvent(OEvent, (int)sOwnInventoryManager.OwnInvenType.Inventory, (int)eInvenCode.ICN_INVENTORY);
		OCSlotEntity[] Slot = (OCSlotEntity[])OEvent[(int)sOwnInventoryManager.OwnInvenCondition.DATA];
		// For each consumable slot, the item is looked up in the general item table, and the
		// column is kept if its use type is ITUT_RESURRECT; with several such items, the last
		// column scanned wins.
		iResuItemSlot = -1;
		foreach (OCSlotEntity element in Slot)
		{
			if (element != null && !element.Empty && element.Item.iItemType == (int)eITEM.CONSUMABLE)
			{
				CnEvent iEvent = new CnEvent((int)sTableDataManager.sFuncType.TableData, (int)sTableDataManager.FuncType.Client);
				CnEvent.SendEvent(iEvent, (int)enumGeneralItemTable.general_item, columGeneralItem.item_num, element.Item.iItemTableID);
				GeneralItemElement Itemdata = (GeneralItemElement)iEvent[0];
				if (Itemdata != null)
				{
					if (Itemdata.m_iItemType == (int)eCSIUseType.ITUT_RESURRECT)
					{
						iResuItemSlot = element.Colum;
					}
				}
			}
		}
	}


	///////////////////////////////FUNCTION//////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////
	void Start()
	{

	}

	//////////////////////////////////////////////////////////////////////////////
	void Update()
	{
		Screen.lockCursor = false;

		// While the game frame is not ready, the start time follows the clock, so the countdown is
		// paused.
		if(!GameFrame.IsReadyForPlay())
			fStartTime = Time.time;
		
		if(myuser)
		{
			cnOwnAvatarStatus	myStatus	= (myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
			// Phoenix flags are refreshed every frame: the group flag comes from bPhoenixSkill,
			// the self flag from the always-resurrect skill bit.
			bPhoenixGroup	=	myStatus.bPhoenixSkill;

			Status	pcStatus	= (myuser.GetComponent(typeof(Status)) as Status);
			bPhoenixSelf	=	pcStatus.CheckSkillBitFlag((int)eCSkillEtc.eCSkillETC_ALWAYS_RESURRECTION_SELF);

			

			// With fStartTime 10, the normal revival is sent on the first frame after Time.time
			// passes 70, and only once.
			if(Time.time - fStartTime > fResurrectTime && !bSendPacket)
			{
				SendRevivalPacket((int)eRegenType.REGEN_NORMAL);
			}
		}
		
	}

	//////////////////////////////////////////////////////////////////////////////
	void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		Color color = Color.white;
		color.a = 0.5f;
		GUI.color = color;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBack);
		GUI.color = Color.white;
		
		// Controls are disabled while a system popup is open or after a request was sent.
		if(cnSystemMessageManager.IsSysPopUp() || bSendPacket == true)
			GUI.enabled = false;
		else
			GUI.enabled = true;

		GUI.skin  = pMenuSkin;
		GUI.depth = 7;

		Rect pos = WindowRect;
		// On a 1920-wide screen, x is (1920 - 520) / 2 = 700.
		pos.x = (Screen.width - WindowRect.width) / 2;
		pos.y = (Screen.height - WindowRect.height) / 2;

		GUI.BeginGroup(pos);

		GUI.Box(WindowRect, "");

		GUILayout.BeginArea(TextLabel);
		GUILayout.Label(TextManager.GetStr("You have been defeated!"));
		GUILayout.Label(TextManager.GetStr("Would you like to proceed to the nearest Resurrect 'Em?"), GUI.skin.GetStyle("imagewindow"));
		GUILayout.Space(10f);
		GUI.color = Color.red;
		// Shows the seconds left, rounded down: 12.3 seconds elapsed shows 47.
		GUILayout.Label(TextManager.GetStr("You will go automatically in") + " : " + Mathf.FloorToInt(fResurrectTime - (Time.time - fStartTime)) + " " + TextManager.GetStr("seconds") + ".", GUI.skin.GetStyle("imagewindow"));
		GUI.color = Color.white;
		GUILayout.EndArea();

		GUI.DrawTexture(GrimPos, GrimTexture);
		GUI.DrawTexture(new Rect(60, 27, 62, 62), IconTexture, ScaleMode.ScaleToFit);

		if (myuser && SkillIconBack && PhoenixGroupIcon)
		{
			if (GUI.Button(ResurectButton, TextManager.GetStr("GO")))
			{
				SendRevivalPacket((int)eRegenType.REGEN_NORMAL);
			}
			// The group phoenix option takes precedence; the self option shows only when the group
			// flag is false.
			if (bPhoenixGroup)
			{
				if (GUI.Button(PhoenixButton, TextManager.GetStr("REVIVE")))
				{
					SendRevivalPacket((int)eRegenType.REGEN_PHOENIX_GROUP);
				}
				GUI.DrawTexture(PhoenixSkillBack, SkillIconBack);
				GUI.DrawTexture(PhoenixSkill, PhoenixGroupIcon);	// phoenix skill
			}

			else if (bPhoenixSelf)
			{
				if (GUI.Button(PhoenixButton, TextManager.GetStr("REVIVE")))
				{
					SendRevivalPacket((int)eRegenType.REGEN_PHOENIX);
				}
				GUI.DrawTexture(PhoenixSkillBack, SkillIconBack);
				GUI.DrawTexture(PhoenixSkill, PhoenixSelfIcon);
			}

			if (iResuItemSlot >= 0)
			{
				if (GUI.Button(UseItemButton, TextManager.GetStr("USE ITEM")))
				{
					SendRevivalPacket((int)eRegenType.ITEM);
				}
			}

		}

		GUI.EndGroup();

	}
}
