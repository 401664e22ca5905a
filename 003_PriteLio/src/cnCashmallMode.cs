/*
 * Runs the cash mall screen as a UI mode. ReceiveInit saves the cursor lock, opens the cash mall,
 * equipment and inventory panels, and sends an event. Update then gates GUI input, handles Esc,
 * routes the mouse wheel to whichever panel is under the pointer and keeps the cursor free each
 * frame. Exit restores the saved cursor lock, sends two events, stops the UI sound and frees the
 * panel assets.
 */
using UnityEngine;

public class cnCashmallMode : MonoBehaviour
{
	public delegate void ManagerFunc(CnEvent myEvent);

	public delegate void delScroll(float fVal);

	private Transform tNpc;

	/// <summary>
	/// While true, Esc and CloseDlg do nothing and the GUI is disabled.
	/// </summary>
	private bool bSend;

	/// <summary>
	/// Cursor lock captured in ReceiveInit and restored in Exit.
	/// </summary>
	private bool bOldLockCursor;

	private Panel_Cashmall panelCashmall;

	private Panel_PCStuffScript panelPC;

	private Panel_Equip panelEq;

	public delScroll pDelScroll;

	private ManagerFunc[] arrayCallFunc = new ManagerFunc[1];

	public enum FuncType
	{
		Init = 0,
		Max = 1
	}

	public void Awake()
	{
		arrayCallFunc[0] = ReceiveInit;
		panelCashmall = GetComponent(typeof(Panel_Cashmall)) as Panel_Cashmall;
		panelPC = GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript;
		panelEq = GetComponent(typeof(Panel_Equip)) as Panel_Equip;
	}

	private void Start()
	{
		// The inventory panel scrolls by default until the pointer enters a panel.
		pDelScroll = panelPC.Scroll;
	}

	private void Exit()
	{
		CnEvent.SendEvent(new CnEvent(11, 0), 10);
		Screen.lockCursor = bOldLockCursor;
		CnEvent.SendEvent(new CnEvent(2, 1));
		SoundUtil.StopUIModeSound();
		panelCashmall.FreeAssets();
	}

	public void CloseDlg()
	{
		if (!bSend)
		{
			CnEvent cnEvent = new CnEvent(11, 13);
			CnEvent.SendEvent(cnEvent);
			// The handler writes its reply into slot 0, and only a 0 leads to Exit.
			if ((int)cnEvent[0] == 0)
			{
				Exit();
			}
		}
	}

	private void Update()
	{
		Logger.Log("Screen.lockCursor " + Screen.lockCursor);
		if (cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Esc))
		{
			CnEvent cnEvent = new CnEvent(2, 24);
			CnEvent.SendEvent(cnEvent);
			// Closing needs a reply of 1 in iReturn, no sending in progress and no system popup.
			if (!bSend && cnEvent.iReturn == 1 && !cnSystemMessageManager.IsSysPopUp())
			{
				cnEvent.Clear();
				cnEvent = new CnEvent(11, 13);
				CnEvent.SendEvent(cnEvent);
				if ((int)cnEvent[0] == 0)
				{
					Exit();
				}
			}
		}
		if (panelPC.bInArea)
		{
			pDelScroll = panelPC.Scroll;
		}
		else if (panelCashmall.bInArea)
		{
			pDelScroll = panelCashmall.Scroll;
		}
		if (GUI.enabled && pDelScroll != null)
		{
			// The wheel axis is clamped to [-1,1] and scaled by 75, so 0.1 gives 7.5 and 3 gives
			// 75.
			float iReturn = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.MouseScrollWheel), -1f, 1f) * 75f;
			pDelScroll(iReturn);
		}
		// Forced every frame so the cursor stays free while the mode is open.
		Screen.lockCursor = false;
	}

	private void ReceiveInit(CnEvent recEvent)
	{
		// Saved before unlocking so Exit can restore the player's earlier state.
		bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
		Logger.Log("Screen.lockCursor " + Screen.lockCursor);
		panelPC.ActiveInventoryTab = 0;
		panelCashmall.ShowWindow();
		panelEq.ShowWindow();
		panelPC.ShowWindow();
		CnEvent.SendEvent(new CnEvent(11, 0), 1);
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData csSocketData2 = (csSocketData)myEvent[0];
		if (csSocketData2 != null)
		{
			csSocketData2.GetPacketType();
		}
	}
}
