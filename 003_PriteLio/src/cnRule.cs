/*
 * Shows one page of rules in a window. ReceiveInit reads a row from table 32 that holds the
 * previous and next page ids, a base string id and a base image id. It fills seven text slots from
 * consecutive string rows and loads four icons named by the next four rows. OnGUI centers a 1020
 * by 638 window, draws the text and images inside it, and its Previous and Next buttons call
 * ReceiveInit directly with the linked id, so paging needs no outside event. Update keeps the
 * cursor unlocked and lets Escape close the window. Exit sends event (2,1). Start must run before
 * OnGUI, because the close button's style comes from the inventory manager script it fetches.
 */
using UnityEngine;

internal class cnRule : MonoBehaviour
{
	public enum FuncType
	{
		Init,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	public GUISkin pSkin;

	private Texture BackPannel;

	private Texture RuleBack;

	/// <summary>
	/// Size in GUI units. OnGUI centers it on screen and scales it down when the screen is smaller.
	/// </summary>
	private Rect WindowRect = new Rect(0f, 0f, 1020f, 638f);

	private Rect FrameRect = new Rect(10f, 50f, 980f, 540f);

	private Rect ExitButton = new Rect(987f, 0f, 30f, 30f);

	private Rect BackRect = new Rect(500f, 605f, 80f, 25f);

	private Rect RuleBackRect = new Rect(-6f, 42f, 1034f, 551f);

	private Rect Title = new Rect(15f, -10f, 500f, 60f);

	private Rect SubTitle1 = new Rect(0f, -35f, 500f, 100f);

	private Rect SubTitle2 = new Rect(130f, 25f, 100f, 50f);

	private Rect Content1 = new Rect(130f, 60f, 380f, 300f);

	private Rect SubTitle3 = new Rect(560f, 250f, 200f, 100f);

	private Rect Content2 = new Rect(560f, 320f, 320f, 320f);

	private Rect LastComment = new Rect(0f, 505f, 1000f, 50f);

	/// <summary>
	/// In OnGUI, index 0 is the title, indices 1 to 5 are the subtitles and bodies, and index 6 is
	/// the closing line.
	/// </summary>
	private string[] strRule = new string[7];

	/// <summary>
	/// Public, but Start overwrites all four entries.
	/// </summary>
	public Rect[] imgRect = new Rect[4];

	private Texture[] imgRule = new Texture[4];

	private int iPrev;

	private int iNext;

	public Rect rPrev = new Rect(560f, 320f, 320f, 320f);

	public Rect rNext = new Rect(0f, 505f, 1000f, 50f);

	private bool bOldLockCursor;

	public Rect rectClose;

	public GameObject mInventoryManager;

	private InventoryManagerScript mInventoryManagerScript;

	private ManagerFunc[] arrayCallFunc = new ManagerFunc[1];

	private void Awake()
	{
		arrayCallFunc[0] = ReceiveInit;
	}

	private void Start()
	{
		// Manager 11 must carry an InventoryManagerScript. Otherwise mInventoryManagerScript is
		// null and the close button in OnGUI cannot get its style.
		mInventoryManager = GlobalManager.GetManager(11);
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
		imgRect[0] = new Rect(15f, 40f, 104f, 91f);
		imgRect[1] = new Rect(0f, 150f, 542f, 361f);
		imgRect[2] = new Rect(550f, 0f, 452f, 282f);
		imgRect[3] = new Rect(895f, 305f, 103f, 201f);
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

	private void ReceiveInit(CnEvent myEvent)
	{
		// Both backgrounds are loaded only once and kept across page changes; only the page
		// content reloads.
		if (BackPannel == null)
		{
			BackPannel = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
		}
		if (RuleBack == null)
		{
			RuleBack = AssetLoader.Load("CharacterCreationAssets/RuleBack.png", typeof(Texture), true, false, true) as Texture;
		}
		int num = (int)myEvent[0];
		// For a row with m_iString = 500 and m_iImage = 600, strings 500 to 506 are read. Rows 600
		// to 603 each supply m_strComment to build "Icons/<comment>.png".
		RulesTableElement rulesTableElement = (RulesTableElement)TableContainer.GetTableData(32, 0, num);
		iPrev = rulesTableElement.m_iPrev;
		iNext = rulesTableElement.m_iNext;
		for (int i = 0; i < 7; i++)
		{
			StringTableElement stringTableElement = (StringTableElement)TableContainer.GetTableData(32, 1, rulesTableElement.m_iString + i);
			strRule[i] = stringTableElement.m_strName;
		}
		for (int j = 0; j < 4; j++)
		{
			StringTableElement stringTableElement2 = (StringTableElement)TableContainer.GetTableData(32, 1, rulesTableElement.m_iImage + j);
			imgRule[j] = (Texture)AssetLoader.Load("Icons/" + stringTableElement2.m_strComment + ".png", typeof(Texture), true, false, true);
		}
	}

	private void Update()
	{
		// The cursor is forced unlocked on every frame while this component is active.
		Screen.lockCursor = false;
		// Escape does nothing while a system popup is showing. Otherwise it sends event (2,24) and
		// closes the window only if the handler sets iReturn to 1.
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape) && !cnSystemMessageManager.IsSysPopUp() && ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
		{
			CnEvent cnEvent = new CnEvent(2, 24);
			CnEvent.SendEvent(cnEvent);
			if (cnEvent.iReturn == 1)
			{
				Exit();
			}
		}
	}

	private void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		// Each axis is scaled by the screen size over the reference size, capped at 1, so the
		// window shrinks but never grows. For example, an 800 by 600 screen gives about (0.784,
		// 0.940), and a 1920 by 1080 screen gives (1, 1).
		Vector2 vector = new Vector2(Mathf.Clamp01((float)Screen.width / 1020f), Mathf.Clamp01((float)Screen.height / 638f));
		Vector2 pivotPoint = new Vector2((float)Screen.width, (float)Screen.height) * 0.5f;
		GUIUtility.ScaleAroundPivot(vector, pivotPoint);
		GUI.skin = pSkin;
		GUI.depth = 9;
		// The 1920 by 1440 backdrop is centered; its offsets go negative on smaller screens.
		GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920f, 1440f), BackPannel, ScaleMode.ScaleToFit);
		if (cnSystemMessageManager.IsSysPopUp() || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		GUI.depth = 12;
		GUI.skin = pSkin;
		Rect position = WindowRect;
		// Centers the window; for example, a screen 1280 wide gives x = (1280 - 1020) / 2 = 130.
		position.x = ((float)Screen.width - position.width) / 2f;
		position.y = ((float)Screen.height - position.height) / 2f;
		GUI.BeginGroup(position);
		GUI.DrawTexture(RuleBackRect, RuleBack);
		position = FrameRect;
		GUI.Label(Title, strRule[0], "CyanTitle");
		// Inside this inner group, rectangles are relative to FrameRect's origin at (10, 50)
		// within the window.
		GUI.BeginGroup(position);
		GUI.Label(SubTitle1, strRule[1], "BlueTitleMid");
		GUI.Label(SubTitle2, strRule[2], "BlueTitle");
		GUI.TextArea(Content1, strRule[3], 10, "BlueText");
		GUI.Label(SubTitle3, strRule[4], "BlueTitle");
		GUI.TextArea(Content2, strRule[5], 10, "BlueText");
		GUI.Label(LastComment, strRule[6], "BlueTitleMid");
		for (int i = 0; i < 4; i++)
		{
			GUI.DrawTexture(imgRect[i], imgRule[i]);
		}
		GUI.EndGroup();
		if (cnSystemMessageManager.IsSysPopUp() || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		if (GUI.Button(ExitButton, string.Empty, mInventoryManagerScript.FFGuiSkin.GetStyle("closebut")))
		{
			Exit();
			SoundUtil.ButtonSound();
		}
		if (GUI.Button(BackRect, TextManager.GetStr("BACK"), "BlueButton"))
		{
			Exit();
			SoundUtil.ButtonSound();
		}
		// A page shows a Previous or Next button only when its linked id is above 0. Clicking
		// builds a bare event with that id and reloads the page in place.
		if (iPrev > 0 && GUI.Button(rPrev, TextManager.GetStr("PREVIOUS")))
		{
			CnEvent cnEvent = new CnEvent();
			cnEvent[0] = iPrev;
			SoundUtil.ButtonSound();
			ReceiveInit(cnEvent);
		}
		if (iNext > 0 && GUI.Button(rNext, TextManager.GetStr("NEXT")))
		{
			CnEvent cnEvent2 = new CnEvent();
			cnEvent2[0] = iNext;
			SoundUtil.ButtonSound();
			ReceiveInit(cnEvent2);
		}
		// Closes the outer group opened at the window rectangle; each BeginGroup must be matched
		// by an EndGroup.
		GUI.EndGroup();
	}

	private void Exit()
	{
		// Restores the cursor lock state held in bOldLockCursor.
		Screen.lockCursor = bOldLockCursor;
		CnEvent.SendEvent(new CnEvent(2, 1));
	}
}
