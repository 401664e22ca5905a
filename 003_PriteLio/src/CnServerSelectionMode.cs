/*
 * Drives the server-selection screen. It stores the login reply and the auto-login and warp flags,
 * asks the login server for the shard list on entry and about once a minute, and copies the
 * returned status flags into the selection GUI. When the player logs in, it sends scene events and
 * then the chosen server number. Events arrive through ReceiveEvent, which calls the handler
 * stored in arrayCallFunc at the event's element function number, so the order set up in Awake
 * must match FuncType. InitServerSelectionMode must run before Login, because Login reads the
 * reply and flags it stores.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class CnServerSelectionMode : MonoBehaviour
{
	public enum FuncType
	{
		ReceivePacket,
		InitServerSelectionMode,
		GetSelectedServer,
		SetSelectedServer,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	private PriteLioServerSelection guiSSelection;

	private sP_LS2CL_REP_LOGIN_SUCC login;

	private bool bAutoLogin;

	private bool bWarpShard;

	private bool bPlay;

	private float fTimer;

	private string strID = "";

	/// <summary>
	/// Has four slots, one for each FuncType entry before Max; an ElementFuncNumber of 4 or more is
	/// out of range.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[4];

	private void Awake()
	{
		fTimer = 0f;
		arrayCallFunc[0] = ReceivePacket;
		arrayCallFunc[1] = InitServerSelectionMode;
		arrayCallFunc[2] = ReceiveGetSelectedServer;
		arrayCallFunc[3] = ReceiveSetSelectedServer;
		// PriteLioServerSelection must sit on the same GameObject, because ReceivePacket, Login
		// and both selected-server handlers dereference guiSSelection.
		guiSSelection = GetComponent(typeof(PriteLioServerSelection)) as PriteLioServerSelection;
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// The function number is not checked before the delegate is called.
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	private void Update()
	{
		// fTimer adds real frame time, so at 30 fps it passes 60 after about 1800 frames. The
		// shard-list request is then sent again and the timer restarts.
		fTimer += Time.deltaTime;
		if (fTimer > 60f)
		{
			sP_CL2LS_REQ_SHARD_LIST_INFO sP_CL2LS_REQ_SHARD_LIST_INFO = default(sP_CL2LS_REQ_SHARD_LIST_INFO);
			// The length passed is the marshalled size of the request struct.
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SHARD_LIST_INFO)), 301989896u, sP_CL2LS_REQ_SHARD_LIST_INFO);
			fTimer = 0f;
		}
	}

	private void InitServerSelectionMode(CnEvent myEvent)
	{
		login = (sP_LS2CL_REP_LOGIN_SUCC)myEvent[0];
		// iReturn is set on the caller's event object, while its argument slots are still filled.
		myEvent.iReturn = 1;
		bAutoLogin = (bool)myEvent[4];
		bWarpShard = (bool)myEvent[5];
		// Slots 0, 4 and 5 are all read before Clear empties the event.
		myEvent.Clear();
		myEvent = new CnEvent(3, 2);
		sP_CL2LS_REQ_SHARD_LIST_INFO sP_CL2LS_REQ_SHARD_LIST_INFO = default(sP_CL2LS_REQ_SHARD_LIST_INFO);
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SHARD_LIST_INFO)), 301989896u, sP_CL2LS_REQ_SHARD_LIST_INFO);
		Logger.Log("sP_CL2LS_REQ_SHARD_LIST_INFO");
		// Restarting the timer keeps Update from sending a second request right after this one.
		fTimer = 0f;
	}

	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData csSocketData2 = (csSocketData)myEvent[0];
		// A null packet is ignored.
		if (csSocketData2 == null)
		{
			return;
		}
		if (csSocketData2.GetPacketType() == 553648153)
		{
			sP_LS2CL_REP_SHARD_LIST_INFO_SUCC structT = csSocketData2.GetStructT<sP_LS2CL_REP_SHARD_LIST_INFO_SUCC>(0);
			Logger.Log("sP_LS2CL_REP_SHARD_LIST_INFO_SUCC");
			// Copies the connect flags at indices 1 through 25 into the iShardStatus array of
			// server list entry 1.
			for (int i = 1; i < 26; i++)
			{
				Logger.Log(structT.aShardConnectFlag[i]);
				((PriteLioServerSelection.stServerInfo)guiSSelection.arrServerList[1]).iShardStatus[i] = structT.aShardConnectFlag[i];
			}
		}
	}

	public void Login()
	{
		int num;
		// The branch depends on whether the account already has characters. Both paths end by
		// sending the same server-select packet.
		if (login.iCharCount > 0)
		{
			CnEvent.SendEvent(new CnEvent(2, 0)
			{
				[0] = 2
			});
			CnEvent.SendEvent(new CnEvent(2, 3, 1)
			{
				[0] = login,
				[1] = login.szID,
				[2] = guiSSelection.iShardSelected,
				[3] = 0,
				[4] = bAutoLogin,
				[5] = bWarpShard
			});
			sP_CL2LS_REQ_SERVER_SELECT sP_CL2LS_REQ_SERVER_SELECT = default(sP_CL2LS_REQ_SERVER_SELECT);
			// iServerSelected is narrowed to sbyte, so values above 127 wrap; for example, 200
			// becomes -56.
			sP_CL2LS_REQ_SERVER_SELECT.ServerNum = (sbyte)guiSSelection.iServerSelected;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SERVER_SELECT)), 301989902u, sP_CL2LS_REQ_SERVER_SELECT);
			return;
		}
		// With no characters, num is 1. It is passed with the NameCreate scene event below, and
		// the auto-login flag is sent inverted.
		num = 1;
		CnEvent.SendEvent(new CnEvent(2, 4, 1)
		{
			[0] = 2,
			[1] = login,
			[2] = login.szID,
			[3] = guiSSelection.iShardSelected,
			[4] = 0,
			[5] = !bAutoLogin,
			[6] = false
		});
		cnOption.soundOption.Apply();
		CnEvent.SendEvent(new CnEvent(2, 0)
		{
			[0] = 21
		});
		CnEvent.SendEvent(new CnEvent(2, 3, 1)
		{
			[0] = 0L,
			[1] = cnSelnorixShipEventScene.eEventScene.NameCreate,
			[2] = num,
			[3] = null
		});
		CnEvent.SendEvent(new CnEvent(9, 6));
		sP_CL2LS_REQ_SERVER_SELECT sP_CL2LS_REQ_SERVER_SELECT2 = default(sP_CL2LS_REQ_SERVER_SELECT);
		sP_CL2LS_REQ_SERVER_SELECT2.ServerNum = (sbyte)guiSSelection.iServerSelected;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SERVER_SELECT)), 301989902u, sP_CL2LS_REQ_SERVER_SELECT2);
	}

	public void MyAccount()
	{
		Application.OpenURL("http://www.game-portal.example");
	}

	public void Homepage()
	{
		Application.OpenURL("http://www.game-portal.example");
	}

	public void Quit()
	{
		// The quit steps run only if the handler for event (3,1) leaves iReturn at 0.
		CnEvent cnEvent = new CnEvent(3, 1);
		CnEvent.SendEvent(cnEvent);
		if (cnEvent.iReturn == 0)
		{
			CnEvent.SendEvent(new CnEvent(2, 0)
			{
				[0] = 1
			});
			CnEvent.SendEvent(new CnEvent(2, 3, 8));
			// Outside the editor, it also calls the hosting page's HomePage function.
			if (!Application.isEditor)
			{
				cnSystemMessageManager.SetFocusOUt(true);
				CnEvent.SendEvent(new CnEvent(9, 6));
				WorldDataContainer.SkipUpdate(true);
				GameFrame.bSaveResolution = false;
				Application.ExternalCall("HomePage", base.gameObject);
			}
		}
	}

	private void ReceiveGetSelectedServer(CnEvent myEvent)
	{
		// Writes the current shard into slot 0 so the caller reads it back from the same event.
		myEvent[0] = guiSSelection.iShardSelected;
	}

	private void ReceiveSetSelectedServer(CnEvent myEvent)
	{
		// The cast throws if slot 0 does not hold a boxed int.
		guiSSelection.iShardSelected = (int)myEvent[0];
	}
}
