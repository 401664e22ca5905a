/*
 * Shows a centred four-button exit dialog and turns each choice into a CnEvent. ReceiveEvent
 * dispatches through arrayCallFunc. Its only entry, ReceiveInit, saves the cursor lock state and
 * unlocks the cursor; Exit later restores that state and sends the close event. OnGUI rebuilds the
 * layout every frame and identifies pressed buttons by their localized text. Update keeps the
 * cursor unlocked, disables the GUI under a system popup and handles Escape.
 */
using System.Collections;
using UnityEngine;

internal class cnQuit : MonoBehaviour
{
	public GUISkin pSkin;

	public enum FuncType
	{
		Init,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	/// <summary>
	/// Indexed by myEvent.ElementFuncNumber. Its length 1 matches FuncType.Max, and Awake fills
	/// index 0 before events arrive.
	/// </summary>
	private cnQuit.ManagerFunc[] arrayCallFunc = new cnQuit.ManagerFunc[1];

	private Rect rectDlg = new Rect(0f, 0f, 206f, 241f);

	private Rect rectButtonBox = new Rect(12f, 12f, 180f, 213f);

	public Rect rectButton = new Rect(13f, 16f, 175f, 45f);

	private ArrayList ButtonName = new ArrayList();

	private Rect back;

	private bool bOldLockCursor;

	public Texture backText;

	private void Awake()
	{
		this.arrayCallFunc[0] = new cnQuit.ManagerFunc(this.ReceiveInit);
	}

	private void Start()
	{
		// The order added here sets the button order top to bottom. OnGUI identifies a click by
		// comparing the label with these same lookups.
		this.ButtonName.Add(TextManager.GetStr("CHANGE CHARACTER"));
		this.ButtonName.Add(TextManager.GetStr("QUIT GAME"));
		this.ButtonName.Add(TextManager.GetStr("QUIT GAME AND LOG OUT"));
		this.ButtonName.Add(TextManager.GetStr("CANCEL"));
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		this.arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData csSocketData = (csSocketData)myEvent[0];
		if (csSocketData == null)
		{
			return;
		}
		csSocketData.GetPacketType();
	}

	private void ReceiveInit(CnEvent myEvent)
	{
		this.bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
	}

	private void Update()
	{
		Screen.lockCursor = false;
		if (cnSystemMessageManager.IsSysPopUp())
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		// Escape sends an event and closes the dialog only when a handler sets iReturn to 1.
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
		{
			CnEvent cnEvent = new CnEvent(2, 24);
			CnEvent.SendEvent(cnEvent);
			if (cnEvent.iReturn == 1)
			{
				this.Exit();
			}
		}
	}

	/// <summary>
	/// Rebuilds a full-screen backdrop and centres the dialog; on a 1280x720 screen the dialog
	/// lands at (537, 239).
	/// </summary>
	private void ScrollWindow()
	{
		int num = 0;
		int num2 = 0;
		this.back = new Rect((float)num, (float)num2, (float)Screen.width, (float)Screen.height);
		num = (Screen.width - (int)this.rectDlg.width) / 2;
		num2 = (Screen.height - (int)this.rectDlg.height) / 2;
		this.rectDlg = new Rect((float)num, (float)num2, this.rectDlg.width, this.rectDlg.height);
	}

	private void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		this.ScrollWindow();
		GUISkin skin = GUI.skin;
		GUI.skin = this.pSkin;
		GUI.depth = 9;
		GUI.BeginGroup(this.back, this.pSkin.GetStyle("back"));
		GUI.BeginGroup(this.rectDlg, this.pSkin.GetStyle("dlg"));
		GUIStyle style = GUI.skin.GetStyle("Button");
		int num = 0;
		// Buttons stack 8 pixels apart, so 45-pixel buttons starting at y 16 sit at 16, 69, 122
		// and 175.
		foreach (string text in this.ButtonName)
		{
			bool flag;
			if (text == TextManager.GetStr("CANCEL"))
			{
				flag = GUI.Button(new Rect(this.rectButton.x, this.rectButton.y + (this.rectButton.height + 8f) * (float)num, this.rectButton.width, this.rectButton.height), text, this.pSkin.GetStyle("CancelButton"));
			}
			else
			{
				flag = GUI.Button(new Rect(this.rectButton.x, this.rectButton.y + (this.rectButton.height + 8f) * (float)num, this.rectButton.width, this.rectButton.height), text, style);
			}
			if (flag)
			{
				SoundUtil.ButtonSound();
				if (text == TextManager.GetStr("CHANGE CHARACTER"))
				{
					this.GoToCharacter();
				}
				else if (text == TextManager.GetStr("QUIT GAME"))
				{
					this.OnQuit();
				}
				else if (text == TextManager.GetStr("QUIT GAME AND LOG OUT"))
				{
					this.OnQuitLogOut();
				}
				else if (text == TextManager.GetStr("CANCEL"))
				{
					this.Exit();
				}
			}
			num++;
		}
		GUI.EndGroup();
		GUI.EndGroup();
		GUI.skin = skin;
	}

	private void GoToCharacter()
	{
		// Exit runs first, as in OnQuit and OnQuitLogOut, restoring the cursor and sending the
		// close event before the action event.
		this.Exit();
		CnEvent.SendEvent(new CnEvent(2, 4, 25)
		{
			[0] = 5
		});
	}

	private void OnQuit()
	{
		this.Exit();
		CnEvent.SendEvent(new CnEvent(2, 4, 26)
		{
			[0] = 5
		});
	}

	private void OnQuitLogOut()
	{
		this.Exit();
		CnEvent.SendEvent(new CnEvent(2, 4, 24)
		{
			[0] = 5
		});
	}

	private void Exit()
	{
		Screen.lockCursor = this.bOldLockCursor;
		CnEvent.SendEvent(new CnEvent(2, 1));
	}
}
