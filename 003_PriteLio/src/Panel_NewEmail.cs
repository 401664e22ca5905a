/*
 * Draws and runs a compose-mail panel with Unity's immediate-mode GUI: recipient, subject, body
 * text, four attachment slots, a currency amount and the postage it costs. ShowWindow resets the
 * form through Init and restarts a slide-in animation. OnGUI then runs on every GUI event:
 * ScrollWindow places the panel, the buddy and keypad popups are drawn when their flags are set,
 * DoButton handles the actions and DoText handles the fields and postage. The popups set
 * InventoryManagerScript.PopupWindowIsModal while open, which greys out the main panel, and clear
 * it when they close. Close, cancel and send each end in a CnEvent.SendEvent call.
 */
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;

public class Panel_NewEmail : MonoBehaviour
{
	/// <summary>
	/// Outer group holding both the mail panel and its popups. Only width and height are kept from
	/// this value; ScrollWindow overwrites x and y on every OnGUI pass.
	/// </summary>
	public UnityEngine.Rect rectEmail = new UnityEngine.Rect(0f, 0f, 940f, 634f);
	public Rect rectEmailRect;

	public Rect rectMailTitle;

	public Rect rectCloseBut;

	public Rect rectTo;

	public Rect rectSubjectNew;

	public Rect rectToName;

	public Rect rectSubjectNameNew;

	public Rect rectBuddyBut;

	public Rect rectSubjectDataNew;

	public Rect rectSubjectDataNewBack;

	public Rect rectClipBoxNew;

	public Rect rectAttStr;

	public Rect rectItemBoxNew;

	public Rect rectAddTarosBut;

	public Rect rectTarosNew;

	public Rect rectPostage;

	public Rect rectCancelBut;

	public Rect rectSendBut;

	public Rect rectBuddyBox;

	public Rect rectBuddyTitle;

	public Rect rectBuddyClose;

	public Rect rectBuddyListBox;

	public Rect rectBuddyListBut;

	public Texture buddyTexture;

	/// <summary>
	/// Label position inside the keypad popup, relative to rectCacuBox.
	/// </summary>
	private Rect rectValueType = new Rect(8f, 47f, 188f, 20f);

	/// <summary>
	/// Keypad button rectangles, indexed by digit for 0 to 9. Index 10 is the clear key and index
	/// 11 is the extra key at the bottom right; Start fills all twelve.
	/// </summary>
	private Rect[] rectCacuBut = new Rect[12];

	private Rect rectCacuCloseBut;

	private Rect rectCacuWindow;

	public Texture cacuTexture;

	public Texture cacuButtonBack;

	private Rect rectCacuBox;

	private Rect rectCacuTitle;

	private Rect rectCacuValRect = new Rect(1f, 1f, 132f, 20f);

	private Rect rectCacuEnter = new Rect(30f, 200f, 132f, 27f);

	/// <summary>
	/// Set to zero in Start and not read in this class.
	/// </summary>
	private long iMaxNums;

	/// <summary>
	/// Number being entered on the keypad. CacuNums keeps it between 0 and iMaxOptCount.
	/// </summary>
	private long iCacuNums;

	/// <summary>
	/// Per-key styles matching rectCacuBut by index, loaded from FFGuiSkin in Start.
	/// </summary>
	private GUIStyle[] butstyle = new GUIStyle[12];

	public int taros;

	public int iPostage;

	/// <summary>
	/// Upper bound used twice: for keypad entry in CacuNums, and for postage plus taros when SEND
	/// is pressed.
	/// </summary>
	public int iMaxOptCount;

	public GameObject mInventoryManager;

	private InventoryManagerScript mInventoryManagerScript;

	/// <summary>
	/// Recipient ID sent with the mail. It is set by ClickBuddy or ReplyEmail and reset to 0 by
	/// Init.
	/// </summary>
	private long SelectUser;

	public Vector2 scrBuddyPos = Vector2.zero;

	public Vector2 scrTextPos = Vector2.zero;

	public string username = "";

	public string subject = "";

	public string subdata = "";

	/// <summary>
	/// Filtered copy of the buddy manager's list, rebuilt by ClearList. DoBuddy button indices and
	/// ClickBuddy indices refer to positions in this list.
	/// </summary>
	private List<sBuddyBaseInfo> buddyList = new List<sBuddyBaseInfo>();

	private bool bBuddyWindow;

	private bool bCalWindow;

	public bool bSend;

	public bool bMailSend;

	/// <summary>
	/// Reset to false by DoText on each pass, then set true while the mouse is over the body text
	/// area.
	/// </summary>
	public bool bInArea;

	/// <summary>
	/// Chooses which scroll view Scroll moves. It becomes true when the mouse enters the body area
	/// and false when it enters the buddy box, and keeps its value in between.
	/// </summary>
	private bool inText;

	/// <summary>
	/// Slide-in progress from 0 to 1, advanced in ScrollWindow.
	/// </summary>
	private float fWindowScroll;

	/// <summary>
	/// Speed of the slide-in per second. Start sets it to 1, so the slide lasts about one second.
	/// </summary>
	public float fScrollFos;

	public Texture imageBack;

	public Texture clip;

	private void Start()
	{
		// Looks up manager 11 and caches its InventoryManagerScript. Every other method reads the
		// skin, inventory list and modal flag from this reference, so Start must run before the
		// first OnGUI.
		mInventoryManager = GlobalManager.GetManager(11);
		mInventoryManagerScript = mInventoryManager.GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript;
		subject = "";
		subdata = "";
		rectEmail = new UnityEngine.Rect(0f, 0f, 940f, 634f);
		rectEmailRect = new Rect(6f, 3f, 565f, 600f);
		rectMailTitle = new Rect(14f, 2f, 130f, 15f);
		rectCloseBut = new Rect(534f, 15f, 30f, 30f);
		rectTo = new Rect(20f, 37f, 80f, 20f);
		rectSubjectNew = new Rect(20f, 77f, 80f, 20f);
		rectToName = new Rect(115f, 40f, 280f, 20f);
		rectSubjectNameNew = new Rect(115f, 80f, 234f, 20f);
		rectBuddyBut = new Rect(408f, 36f, 115f, 22f);
		rectSubjectDataNew = new Rect(18f, 120f, 536f, 206f);
		rectClipBoxNew = new Rect(25f, 347f, 26f, 20f);
		rectAttStr = new Rect(50f, 344f, 130f, 20f);
		rectItemBoxNew = new Rect(30f, 392f, 68f, 64f);
		rectAddTarosBut = new Rect(327f, 453f, 206f, 20f);
		rectTarosNew = new Rect(341f, 411f, 145f, 20f);
		rectPostage = new Rect(10f, 510f, 545f, 18f);
		rectCancelBut = new Rect(15f, 550f, 150f, 25f);
		rectSendBut = new Rect(416f, 550f, 130f, 25f);
		rectBuddyBox = new Rect(568f, 28f, 358f, 255f);
		rectBuddyClose = new Rect(326f, 2f, 30f, 30f);
		rectBuddyTitle = new Rect(96f, 14f, 130f, 17f);
		rectBuddyListBox = new Rect(20f, 54f, 310f, 178f);
		rectBuddyListBut = new Rect(20f, 54f, 310f, 30f);
		// Inset of 10 px on each side of the body box. With the values above this gives (28, 130,
		// 516, 186), which DoText uses for the scroll area and the hit test.
		rectSubjectDataNewBack = new Rect(rectSubjectDataNew.x + 10f, rectSubjectDataNew.y + 10f, rectSubjectDataNew.width - 20f, rectSubjectDataNew.height - 20f);
		iMaxNums = (iCacuNums = 0L);
		rectCacuCloseBut = new Rect(180f, 2f, 30f, 30f);
		rectCacuBox = new Rect(564f, 287f, 210f, 255f);
		rectCacuTitle = new Rect(20f, 15f, 140f, 20f);
		rectCacuWindow = new Rect(25f, 63f, 136f, 109f);
		// Keypad grid inside rectCacuWindow: keys 1 to 9 fill three rows of three at y 29, 49 and
		// 69. The bottom row at y 89 holds clear, 0 and the extra key.
		rectCacuBut[1] = new Rect(1f, 29f, 44f, 19f);
		rectCacuBut[2] = new Rect(46f, 29f, 44f, 19f);
		rectCacuBut[3] = new Rect(91f, 29f, 44f, 19f);
		rectCacuBut[4] = new Rect(1f, 49f, 44f, 19f);
		rectCacuBut[5] = new Rect(46f, 49f, 44f, 19f);
		rectCacuBut[6] = new Rect(91f, 49f, 44f, 19f);
		rectCacuBut[7] = new Rect(1f, 69f, 44f, 19f);
		rectCacuBut[8] = new Rect(46f, 69f, 44f, 19f);
		rectCacuBut[9] = new Rect(91f, 69f, 44f, 19f);
		rectCacuBut[10] = new Rect(1f, 89f, 44f, 19f);
		rectCacuBut[0] = new Rect(46f, 89f, 44f, 19f);
		rectCacuBut[11] = new Rect(91f, 89f, 44f, 19f);
		// Styles are taken from the skin by name, so a style missing from FFGuiSkin shows up as a
		// missing key look and not as a compile error.
		butstyle[0] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[1] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut1");
		butstyle[2] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[3] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut3");
		butstyle[4] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[5] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[6] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[7] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[8] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[9] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubut");
		butstyle[10] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubutc");
		butstyle[11] = mInventoryManagerScript.FFGuiSkin.GetStyle("cacubutn");
		Logger.Log("NewEmail");
		fScrollFos = 1f;
	}

	public void HidePopup()
	{
		// Only the popup flags are cleared here; PopupWindowIsModal keeps whatever value it had.
		bCalWindow = false;
		bBuddyWindow = false;
	}

	public void ShowWindow()
	{
		// The background texture is loaded once and reused on later openings.
		if (imageBack == null)
		{
			imageBack = AssetLoader.Load("TutorialAssets/emailnew.png", typeof(Texture)) as Texture;
		}
		// Restarting at 0 makes ScrollWindow replay the slide-in each time the window is shown.
		fWindowScroll = 0f;
		Init();
	}

	private void ScrollWindow()
	{
		int num = 0;
		// Centres the panel horizontally when the screen is wider than the inventory layout width.
		// It is centred vertically, with a negative offset clamped to 0.
		if (Screen.width > InventoryManagerScript.iWidth)
		{
			num = (Screen.width - InventoryManagerScript.iWidth) / 2;
		}
		int num2 = (Screen.height - InventoryManagerScript.iHeight) / 2;
		if (num2 < 0)
		{
			num2 = 0;
		}
		if (fWindowScroll < 1f)
		{
			fWindowScroll += Time.deltaTime * fScrollFos;
			if (fWindowScroll > 1f)
			{
				fWindowScroll = 1f;
			}
			// Ease-out factor: it is 1 at the start and falls to 0 as sin reaches 1 at progress 1.
			float num3 = 1f - Mathf.Sin(Mathf.PI / 2f * fWindowScroll);
			// The subtraction leaves roughly minus (940 − 358) × num3 for positive values. For
			// example, progress 0.5 gives num3 ≈ 0.293, so x ≈ −170 and the panel is still partly
			// off the left edge.
			num -= (int)((float)num + (rectEmail.width - rectBuddyBox.width) * num3);
			// Controls stay disabled while the panel is sliding. This runs after OnGUI's own
			// GUI.enabled choice, so it overrides that choice for the frame.
			GUI.enabled = false;
		}
		rectEmail.x = num;
		rectEmail.y = num2;
	}

	private void OnGUI()
	{
		// Scales the GUI before any drawing so the fixed pixel rectangles adapt to the screen
		// size.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		// While a send is pending, everything drawn this frame is disabled.
		if (bSend || bMailSend)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		GUI.depth = 8;
		GUISkin skin = GUI.skin;
		GUI.skin = mInventoryManagerScript.FFGuiSkin;
		ScrollWindow();
		GUI.BeginGroup(rectEmail);
		// The popups are drawn inside rectEmail but before the main panel group, at x near 564 to
		// 568, which is right of the 565-wide mail panel. They are drawn before the modal check
		// below, so they stay interactive while the main panel is greyed out.
		if (bBuddyWindow)
		{
			DoBuddy(rectBuddyBox);
		}
		if (bCalWindow)
		{
			DoCacuWin(rectCacuBox);
		}
		GUI.BeginGroup(rectEmailRect, imageBack);
		// Disables the main panel while a system popup or one of this panel's modal popups is
		// open.
		if (cnSystemMessageManager.IsSysPopUp() || mInventoryManagerScript.PopupWindowIsModal)
		{
			GUI.enabled = false;
		}
		DoButton();
		DoText();
		// Draws the four attachment slots. Each slot shows the inventory item whose slot type is
		// 15 and whose BankSlotID equals the loop index. The lambda runs inside Find during the
		// same iteration, so it reads the current i.
		for (int i = 0; i < 4; i++)
		{
			PlayerInventoryItem playerInventoryItem = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 15 && PII.BankSlotID == i);
			if (playerInventoryItem != null)
			{
				GUIStyle gUIStyle = mInventoryManagerScript.FFSlot;
				// Equipment-type items that EnableEquip rejects get the red slot style.
				if (playerInventoryItem.ItemType <= InventoryManagerScript.sItemType.eItemType_Wing || playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
				{
					bool flag = mInventoryManagerScript.EnableEquip((int)playerInventoryItem.ItemType, playerInventoryItem.iID, playerInventoryItem.iOpt);
					if (!flag)
					{
						gUIStyle = mInventoryManagerScript.redItemBox;
					}
				}
				// The item currently being dragged from this slot is drawn at half opacity in its
				// home slot.
				if (mInventoryManagerScript.mDraggedControlID > 0 && mInventoryManagerScript.mActiveDragItem.SlotID == i)
				{
					GUI.color = new Color(1f, 1f, 1f, 0.5f);
					// Slot x grows by one slot width per index. For example, i = 2 gives 30 + 68 ×
					// 2 = 166.
					mInventoryManagerScript.DragButton(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i, rectItemBoxNew.y, rectItemBoxNew.width, rectItemBoxNew.height), new GUIContent(playerInventoryItem.icon), gUIStyle, playerInventoryItem, true, true);
					if (playerInventoryItem.ItemType < InventoryManagerScript.sItemType.eItemType_Head)
					{
						// The high 16 bits of iOpt are read as a short; a positive value adds the
						// "combi" overlay when the locale setting is KOR.
						short num = (short)(playerInventoryItem.iOpt >> 16);
						if (localized.combine == eCombine.KOR && num > 0)
						{
							GUI.Label(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i + 36f, rectItemBoxNew.y + 36f, 26f, 26f), "", "combi");
						}
						// The low 16 bits hold a level that is shown minus one, and only above 1.
						// For example, a low half of 4 displays "+3".
						if (localized.korEnchant == eKorEnchant.KOR && (playerInventoryItem.iOpt & 0xFFFF) > 1)
						{
							int num2 = playerInventoryItem.iOpt & 0xFFFF;
							num2--;
							GUI.Label(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i, rectItemBoxNew.y + 55f, 25f, 12f), "+" + num2, "enchantlevel");
						}
					}
					GUI.color = new Color(1f, 1f, 1f);
				}
				else
				{
					mInventoryManagerScript.DragButton(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i, rectItemBoxNew.y, rectItemBoxNew.width, rectItemBoxNew.height), new GUIContent(playerInventoryItem.icon), gUIStyle, playerInventoryItem);
					if (playerInventoryItem.ItemType < InventoryManagerScript.sItemType.eItemType_Head)
					{
						short num3 = (short)(playerInventoryItem.iOpt >> 16);
						if (localized.combine == eCombine.KOR && num3 > 0)
						{
							GUI.Label(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i + 36f, rectItemBoxNew.y + 36f, 26f, 26f), "", "combi");
						}
						if (localized.korEnchant == eKorEnchant.KOR && (playerInventoryItem.iOpt & 0xFFFF) > 1)
						{
							int num4 = playerInventoryItem.iOpt & 0xFFFF;
							num4--;
							GUI.Label(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i, rectItemBoxNew.y + 55f, 25f, 12f), "+" + num4, "enchantlevel");
						}
					}
				}
				// For these two item types, iOpt is printed over the slot as plain text.
				if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General || playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Chest)
				{
					GUI.Label(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i + 5f, rectItemBoxNew.y + 5f, rectItemBoxNew.width, rectItemBoxNew.height), playerInventoryItem.iOpt.ToString());
				}
			}
			else if (mInventoryManagerScript.mDraggedControlID > 0)
			{
				GUI.backgroundColor = new Color(0.7f, 0.7f, 0.7f);
				mInventoryManagerScript.DragButton(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i, rectItemBoxNew.y, rectItemBoxNew.width, rectItemBoxNew.height), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem(15, i, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand), false);
				GUI.backgroundColor = new Color(1f, 1f, 1f);
			}
			else
			{
				mInventoryManagerScript.DragButton(new Rect(rectItemBoxNew.x + rectItemBoxNew.width * (float)i, rectItemBoxNew.y, rectItemBoxNew.width, rectItemBoxNew.height), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem(15, i, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand), false);
			}
		}
		GUI.EndGroup();
		GUI.EndGroup();
		// Restores the skin that was active before this panel drew, so other GUI scripts are not
		// affected.
		GUI.skin = skin;
	}

	public void ClearList()
	{
		buddyList.Clear();
		// Copies from the buddy manager (manager 14) only entries with a positive iPCUID that are
		// not blocked, keeping their order. Existing contents are discarded first.
		sBuddyBaseInfo[] m_sBuddyList = (GlobalManager.GetManager(14).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager).m_sBuddyList;
		int num = m_sBuddyList.Length;
		for (int i = 0; i < num; i++)
		{
			sBuddyBaseInfo sBuddyBaseInfo = m_sBuddyList[i];
			if (sBuddyBaseInfo.iPCUID > 0 && sBuddyBaseInfo.bBlocked == 0)
			{
				buddyList.Add(sBuddyBaseInfo);
			}
		}
	}

	private void GetBuddyID(CnEvent myEvent)
	{
		ClearList();
		// Reads a first and last name from event slots 0 and 1, then reuses the same slots for the
		// answer. If no buddy matches, slot 0 holds 0L and slot 1 holds int 0.
		string text = (string)myEvent[0];
		string text2 = (string)myEvent[1];
		myEvent[0] = 0L;
		myEvent[1] = 0;
		int num = 0;
		sBuddyBaseInfo[] m_sBuddyList = (GlobalManager.GetManager(14).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager).m_sBuddyList;
		int num2 = m_sBuddyList.Length;
		for (int i = 0; i < num2; i++)
		{
			sBuddyBaseInfo sBuddyBaseInfo = m_sBuddyList[i];
			// This filter keeps any non-zero ID, while ClearList keeps only positive ones. The
			// index counts only entries that pass this filter.
			if (sBuddyBaseInfo.iPCUID != 0L && sBuddyBaseInfo.bBlocked == 0)
			{
				// Names are compared exactly with Equals. If several buddies match, the last one
				// overwrites the earlier ones.
				if (sBuddyBaseInfo.szFirstName.Equals(text) && sBuddyBaseInfo.szLastName.Equals(text2))
				{
					myEvent[0] = sBuddyBaseInfo.iPCUID;
					// The matching index is stored as an sbyte, not the int written above.
					myEvent[1] = (sbyte)num;
				}
				num++;
			}
		}
	}

	public void Init()
	{
		iPostage = 0;
		username = "";
		subdata = "";
		subject = "";
		taros = 0;
		SelectUser = 0L;
		// Rebuilds buddyList so that DoBuddy, ClickBuddy and ReplyEmail see the current unblocked
		// buddies.
		ClearList();
	}

	/// <summary>
	/// Counts every inventory entry with slot type 15, whatever its BankSlotID; DoText uses the
	/// count for postage.
	/// </summary>
	private int OnItemPostage()
	{
		int num = 0;
		foreach (PlayerInventoryItem playerInventoryList in mInventoryManagerScript.PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 15)
			{
				num++;
			}
		}
		return num;
	}

	private void DoText()
	{
		Color color = GUI.color;
		// The label style is copied so that changing its alignment below does not alter the shared
		// skin style.
		GUIStyle gUIStyle = new GUIStyle(mInventoryManagerScript.FFGuiSkin.label);
		GUIStyle style = mInventoryManagerScript.FFGuiSkin.GetStyle("emailsubbox");
		mInventoryManagerScript.FFGuiSkin.GetStyle("emailsubdataback");
		GUIStyle textArea = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		mInventoryManagerScript.FFGuiSkin.GetStyle("rightLabel");
		GUIStyle style2 = mInventoryManagerScript.FFGuiSkin.GetStyle("centerLabel");
		GUIStyle gUIStyle2 = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
		GUI.color = new Color(0.1f, 0.2f, 1f);
		GUI.Button(rectMailTitle, TextManager.GetStr("NEW EMAIL"), gUIStyle2);
		GUI.color = color;
		gUIStyle.alignment = TextAnchor.MiddleRight;
		GUI.Label(rectTo, TextManager.GetStr("TO") + ": ", gUIStyle);
		GUI.Label(rectSubjectNew, TextManager.GetStr("SUBJECT") + ": ", gUIStyle);
		GUI.color = Color.yellow;
		GUI.Label(rectToName, username);
		GUI.color = color;
		// Typed subject text is capped at 24 characters.
		subject = GUI.TextField(rectSubjectNameNew, subject, 24, textArea);
		if (GUI.changed)
		{
			// After an edit, the subject is passed through CoordUtil.StringSplit with a newline
			// separator.
			subject = CoordUtil.StringSplit(subject, '\n');
		}
		// In special state 64, free text is replaced on every frame, so the user cannot keep typed
		// text. It becomes the name of the first attached item in slot order, or the taros amount
		// if there is no item but taros is positive, or else the "Text Unavailable" string.
		if (mInventoryManagerScript.baseStatus.CheckSpecialState(64))
		{
			subject = TextManager.GetStr("Text Unavailable");
			PlayerInventoryItem playerInventoryItem = null;
			for (int i = 0; i < 4; i++)
			{
				playerInventoryItem = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 15 && PII.BankSlotID == i);
				if (playerInventoryItem != null)
				{
					break;
				}
			}
			if (playerInventoryItem != null)
			{
				cnItemDisplayInfo cnItemDisplayInfo = new cnItemDisplayInfo();
				cnItemDisplayInfo.SetData((int)playerInventoryItem.ItemType, playerInventoryItem.iID, playerInventoryItem.iOpt);
				subject = cnItemDisplayInfo.Name;
			}
			else if (taros > 0)
			{
				subject = TextManager.GetStr("Taros") + " : " + taros;
			}
		}
		// Plays a limit sound whenever the subject is longer than 32 characters. The check runs on
		// each pass, so the sound repeats while that stays true.
		if (subject.Length > 32)
		{
			SoundUtil.Playsound("Character_Limit_Max");
		}
		GUI.color = color;
		GUI.Label(rectClipBoxNew, clip);
		GUI.Label(rectAttStr, TextManager.GetStr("ATTACHMENTS") + ": ");
		GUI.Label(rectSubjectDataNew, "", style);
		// bInArea is reset on each pass. Its value is true only when the pointer is inside the
		// inset body rectangle, in the group's local coordinates.
		bInArea = false;
		if (rectSubjectDataNewBack.Contains(UnityEngine.Event.current.mousePosition))
		{
			inText = true;
			bInArea = true;
		}
		GUILayout.BeginArea(rectSubjectDataNewBack);
		PriteLioScrollWheel.Normalize();
		scrTextPos = GUILayout.BeginScrollView(scrTextPos, GUILayout.Width(rectSubjectDataNewBack.width), GUILayout.Height(rectSubjectDataNewBack.height));
		GUI.SetNextControlName("name");
		Color color2 = GUI.color;
		GUI.color = new Color(0.1f, 0.1f, 0.1f);
		// The body text area is capped at 512 characters.
		string text = GUILayout.TextArea(subdata, 512, textArea);
		GUI.color = color2;
		if (text != subdata)
		{
			// After any edit, the scroll position is pushed far past the end, which scrolls the
			// view to the bottom so the caret stays visible.
			scrTextPos.y = 100000f;
		}
		subdata = text;
		// Same substitution as for the subject above, applied to the body.
		if (mInventoryManagerScript.baseStatus.CheckSpecialState(64))
		{
			subdata = TextManager.GetStr("Text Unavailable");
			PlayerInventoryItem playerInventoryItem2 = null;
			for (int j = 0; j < 4; j++)
			{
				playerInventoryItem2 = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 15 && PII.BankSlotID == j);
				if (playerInventoryItem2 != null)
				{
					break;
				}
			}
			if (playerInventoryItem2 != null)
			{
				cnItemDisplayInfo cnItemDisplayInfo2 = new cnItemDisplayInfo();
				cnItemDisplayInfo2.SetData((int)playerInventoryItem2.ItemType, playerInventoryItem2.iID, playerInventoryItem2.iOpt);
				subdata = cnItemDisplayInfo2.Name;
			}
			else if (taros > 0)
			{
				subdata = TextManager.GetStr("Taros") + " : " + taros;
			}
		}
		GUIStyle gUIStyle3 = new GUIStyle(style2);
		GUIStyle gUIStyle4 = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox"));
		gUIStyle4.alignment = TextAnchor.MiddleRight;
		GUI.color = color;
		Rect position = rectSubjectDataNewBack;
		position.x = 0f;
		position.y = 0f;
		// An invisible label-styled button covering the whole scroll area, drawn after the text
		// area. Clicking anywhere in the box focuses window 1 and the control named "name", so the
		// caret lands in the body.
		if (GUI.Button(position, "", GUI.skin.label))
		{
			GUI.FocusWindow(1);
			GUI.FocusControl("name");
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		GUI.Label(rectTarosNew, taros.ToString(), gUIStyle4);
		// Centres the currency icon vertically on the amount label. For example, a 30 px icon
		// beside a 20 px label is drawn 5 px higher.
		GUI.Label(new Rect(rectTarosNew.x + rectTarosNew.width + 3f, rectTarosNew.y - (float)((mInventoryManagerScript.TarosIcon.height - rectTarosNew.height) / 2), mInventoryManagerScript.TarosIcon.width, mInventoryManagerScript.TarosIcon.height), mInventoryManagerScript.TarosIcon, gUIStyle4);
		// Postage is 50 plus 20 per attached item, recomputed on every pass. For example, two
		// items give 90. DoButton runs before this line, so SEND checks the value from the
		// previous pass.
		iPostage = 50;
		iPostage += OnItemPostage() * 20;
		GUI.color = new Color(0f, 0.2f, 0.5f);
		float num = 0f;
		gUIStyle3.font = GUI.skin.GetStyle("vendorlistback").font;
		gUIStyle3.alignment = TextAnchor.MiddleRight;
		gUIStyle4.alignment = TextAnchor.MiddleLeft;
		// The total width of the caption, a 1 px gap and the value is measured first, so that the
		// pair can be centred in rectPostage.
		gUIStyle3.CalcMinMaxWidth(new GUIContent(TextManager.GetStr("postage") + " : "), out float minWidth, out float maxWidth);
		num += maxWidth + 1f;
		gUIStyle4.CalcMinMaxWidth(new GUIContent(iPostage.ToString()), out minWidth, out maxWidth);
		num += maxWidth;
		// The caption box is exactly as wide as the caption. The value starts 5 px after it, and
		// the icon sits minWidth past the value's start.
		Rect position2 = new Rect(rectPostage.x + (rectPostage.width - num) / 2f, rectPostage.y + 3f, num - maxWidth - 1f, rectPostage.height);
		Rect position3 = new Rect(position2.x + position2.width + 5f, rectPostage.y, num - maxWidth, rectPostage.height);
		GUI.Label(position2, TextManager.GetStr("postage") + " : ", gUIStyle3);
		GUI.Label(position3, iPostage.ToString(), gUIStyle4);
		GUI.color = Color.white;
		GUI.Label(new Rect(position3.x + minWidth, rectPostage.y - (float)((mInventoryManagerScript.TarosIcon.height - rectPostage.height) / 2), mInventoryManagerScript.TarosIcon.width, mInventoryManagerScript.TarosIcon.height), mInventoryManagerScript.TarosIcon, gUIStyle4);
		GUI.color = color;
	}

	private void ClickBuddy(int i)
	{
		// Buddies whose name check flag is not 1 are shown as the localized "Player" string plus
		// the ID. Otherwise first and last name are joined with no space, while the list in
		// DoBuddy shows them with a space.
		if (buddyList[i].iNameCheckFlag != 1)
		{
			username = TextManager.GetStr("Player") + " " + buddyList[i].iPCUID;
		}
		else
		{
			username = buddyList[i].szFirstName + buddyList[i].szLastName;
		}
		SelectUser = buddyList[i].iPCUID;
		bBuddyWindow = false;
		// Picking a buddy closes the popup and clears the modal flag that DoButton set when it
		// opened.
		mInventoryManagerScript.PopupWindowIsModal = false;
	}

	private void DoBuddy(Rect box)
	{
		// Moving the mouse into the buddy box sends later wheel input to the buddy list.
		if (box.Contains(UnityEngine.Event.current.mousePosition))
		{
			bInArea = true;
			inText = false;
		}
		GUIStyle style = mInventoryManagerScript.FFGuiSkin.GetStyle("closebut");
		GUI.BeginGroup(box, buddyTexture);
		GUI.Label(rectBuddyTitle, TextManager.GetStr("BUDDY LIST"));
		if (GUI.Button(rectBuddyClose, "", style))
		{
			mInventoryManagerScript.PopupWindowIsModal = false;
			bBuddyWindow = false;
			SoundUtil.ButtonSound();
		}
		GUIStyle style2 = mInventoryManagerScript.FFGuiSkin.GetStyle("rightLabel");
		Rect position = rectBuddyListBox;
		Vector2 startingScrollPos = scrBuddyPos;
		// The scroll content is one 30 px row per buddy. For example, 10 buddies give 300 px
		// inside a 178 px box, so the list scrolls.
		Rect contentSize = new Rect(0f, 0f, rectBuddyListBox.width - 40f, (float)rectBuddyListBut.height * (float)buddyList.Count);
		scrBuddyPos = PriteLioScrollWheel.Begin(position, startingScrollPos, contentSize);
		int num = 0;
		foreach (sBuddyBaseInfo buddy in buddyList)
		{
			string text = buddy.szFirstName + " " + buddy.szLastName;
			if (buddy.iNameCheckFlag != 1)
			{
				string text2 = TextManager.GetStr("Player");
				string text3 = " ";
				long pCUID = buddy.iPCUID;
				text = text2 + text3 + pCUID;
			}
			// Row buttons are placed in scroll-content coordinates. The counter num matches the
			// buddyList index that ClickBuddy expects.
			if (GUI.Button(new Rect(0f, rectBuddyListBut.height * num, rectBuddyListBut.width - 30f, rectBuddyListBut.height), text, style2))
			{
				ClickBuddy(num);
			}
			num++;
		}
		// Closes the scroll view opened by PriteLioScrollWheel.Begin; the group is closed after
		// it, in reverse order of opening.
		GUI.EndScrollView();
		GUI.EndGroup();
	}

	private void CacuNums(int num)
	{
		// A negative input is the clear key and resets the entry to 0.
		if (num < 0)
		{
			iCacuNums = 0L;
			return;
		}
		// Appends one decimal digit. For example, 12 then 3 gives 123, and with iMaxOptCount = 100
		// that becomes 100.
		iCacuNums *= 10L;
		iCacuNums += num;
		// The comparison is made in long after the multiply; iCacuNums is capped each step, so it
		// never exceeds int range provided iMaxOptCount is positive.
		if (iMaxOptCount < iCacuNums)
		{
			iCacuNums = iMaxOptCount;
		}
	}

	private void DoCaculate()
	{
		GUIStyle style = mInventoryManagerScript.FFGuiSkin.GetStyle("rightLabel");
		GUI.BeginGroup(rectCacuWindow, cacuButtonBack);
		GUI.Label(rectCacuValRect, iCacuNums.ToString(), style);
		// Digits 0 to 9 use rectCacuBut and butstyle at the same index. Index 10 is the clear key,
		// and index 11 is drawn but no action is taken on its result.
		for (int i = 0; i < 10; i++)
		{
			if (GUI.Button(rectCacuBut[i], i.ToString(), butstyle[i]))
			{
				CacuNums(i);
			}
		}
		if (GUI.Button(rectCacuBut[10], "C", butstyle[10]))
		{
			CacuNums(-1);
		}
		GUI.Button(rectCacuBut[11], "", butstyle[11]);
		GUI.EndGroup();
	}

	private void DoCacuWin(Rect box)
	{
		GUIStyle style = mInventoryManagerScript.FFGuiSkin.GetStyle("closebut");
		GUIStyle style2 = mInventoryManagerScript.FFGuiSkin.GetStyle("centerLabel");
		GUI.BeginGroup(box, cacuTexture);
		GUI.Label(rectCacuTitle, TextManager.GetStr("ADD TAROS"));
		GUI.Label(rectValueType, TextManager.GetStr("Amount to Add"), style2);
		DoCaculate();
		if (GUI.Button(rectCacuEnter, TextManager.GetStr("ADD")))
		{
			SoundUtil.ButtonSound();
			bCalWindow = false;
			// Commits the keypad value as the new taros amount, replacing any earlier one. The
			// cast fits because CacuNums caps the value at the int iMaxOptCount.
			taros = (int)iCacuNums;
			iCacuNums = 0L;
			mInventoryManagerScript.PopupWindowIsModal = false;
		}
		// Closing without ADD leaves both taros and the typed entry unchanged, so the entry is
		// still shown the next time the popup opens.
		if (GUI.Button(rectCacuCloseBut, "", style))
		{
			bCalWindow = false;
			mInventoryManagerScript.PopupWindowIsModal = false;
		}
		GUI.EndGroup();
	}

	private void DoButton()
	{
		GUIStyle style = mInventoryManagerScript.FFGuiSkin.GetStyle("closebut");
		GUIStyle style2 = mInventoryManagerScript.FFGuiSkin.GetStyle("Redbutton");
		GUIStyle gUIStyle = new GUIStyle(GUI.skin.button);
		gUIStyle.font = GUI.skin.label.font;
		GUIStyle gUIStyle2 = new GUIStyle(style2);
		gUIStyle2.font = GUI.skin.label.font;
		// Close and cancel both call AttachMailItem for each of the four slots and then send the
		// same event. Close passes the item's iOpt as the second argument; cancel passes 0.
		if (GUI.Button(rectCloseBut, "", style))
		{
			for (int i = 0; i < 4; i++)
			{
				PlayerInventoryItem playerInventoryItem = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 15 && PII.BankSlotID == i);
				if (playerInventoryItem != null)
				{
					mInventoryManagerScript.AttachMailItem(playerInventoryItem, playerInventoryItem.iOpt, 0, false);
				}
			}
			CnEvent.SendEvent(new CnEvent(2, 3, 10));
			SoundUtil.ButtonSound();
		}
		if (GUI.Button(rectBuddyBut, TextManager.GetStr("BUDDY LIST"), gUIStyle))
		{
			// Opening a popup sets the modal flag, which greys out the main panel from the next
			// pass of OnGUI.
			mInventoryManagerScript.PopupWindowIsModal = true;
			bBuddyWindow = true;
			SoundUtil.ButtonSound();
		}
		if (GUI.Button(rectAddTarosBut, TextManager.GetStr("ADD TAROS"), gUIStyle))
		{
			mInventoryManagerScript.PopupWindowIsModal = true;
			bCalWindow = true;
			SoundUtil.ButtonSound();
		}
		if (GUI.Button(rectCancelBut, TextManager.GetStr("CANCEL"), gUIStyle2))
		{
			for (int j = 0; j < 4; j++)
			{
				PlayerInventoryItem playerInventoryItem2 = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 15 && PII.BankSlotID == j);
				if (playerInventoryItem2 != null)
				{
					mInventoryManagerScript.AttachMailItem(playerInventoryItem2, 0, 0, false);
				}
			}
			CnEvent.SendEvent(new CnEvent(2, 3, 10));
			SoundUtil.ButtonSound();
		}
		if (!GUI.Button(rectSendBut, TextManager.GetStr("SEND"), gUIStyle))
		{
			return;
		}
		// In the special state, sending with neither an item nor currency shows message 180 and
		// nothing is sent.
		if (mInventoryManagerScript.baseStatus.CheckSpecialState(64))
		{
			subdata = TextManager.GetStr("Text Unavailable");
			PlayerInventoryItem playerInventoryItem3 = null;
			for (int k = 0; k < 4; k++)
			{
				playerInventoryItem3 = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 15 && PII.BankSlotID == k);
				if (playerInventoryItem3 != null)
				{
					break;
				}
			}
			if (playerInventoryItem3 == null && taros <= 0)
			{
				cnSystemMessageManager.SendSystemMessageBox(null, 180);
				return;
			}
		}
		// Postage plus currency must not exceed iMaxOptCount. For example, postage 90 and taros
		// 500 with a limit of 550 gives 590, so message 181 is shown and nothing is sent.
		if (iPostage + taros > iMaxOptCount)
		{
			cnSystemMessageManager.SendSystemMessageBox(null, 181);
		}
		else
		{
			if (subject.Length == 0)
			{
				// An empty subject is replaced before sending, and the replacement also stays in
				// the field.
				subject = "No subject.";
			}
			ArrayList arrayList = new ArrayList();
			// Every inventory entry with slot type 15 is attached, whatever its BankSlotID.
			foreach (PlayerInventoryItem playerInventoryList in mInventoryManagerScript.PlayerInventoryList)
			{
				if (playerInventoryList.iSlotType == 15)
				{
					arrayList.Add(playerInventoryList);
				}
			}
			// SelectUser is 0 if no recipient was picked since Init reset it.
			CnEvent.SendEvent(new CnEvent(2, 3, 14), SelectUser, arrayList, subject, subdata, taros);
		}
		// The click sound plays whether the mail was sent or refused with message 181. Only the
		// special-state refusal returns before reaching it.
		SoundUtil.ButtonSound();
	}

	public void ReplyEmail(long iToUser, string name)
	{
		bool flag = false;
		int num = 0;
		// Finds the recipient by ID in buddyList, which Init filled. If the ID is not there,
		// username and SelectUser keep their previous values.
		foreach (sBuddyBaseInfo buddy in buddyList)
		{
			if (buddy.iPCUID == iToUser)
			{
				flag = true;
				break;
			}
			num++;
		}
		if (flag)
		{
			if (buddyList[num].iNameCheckFlag != 1)
			{
				username = TextManager.GetStr("Player") + " " + buddyList[num].iPCUID;
			}
			else
			{
				username = buddyList[num].szFirstName + buddyList[num].szLastName;
			}
			SelectUser = buddyList[num].iPCUID;
		}
	}

	public void Scroll(float fVal)
	{
		// Limits each wheel step to ±30 px. For example, 45 moves the view by 30. inText then
		// picks whether the body or the buddy list moves.
		fVal = Mathf.Clamp(fVal, -30f, 30f);
		if (inText)
		{
			scrTextPos.y -= fVal;
		}
		else
		{
			scrBuddyPos.y -= fVal;
		}
	}
}
