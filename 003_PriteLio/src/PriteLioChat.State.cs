/*
 * Keeps the chat window's state and small helpers: message categories and tabs, per-channel
 * message lists, layout rectangles, and the methods for warp-failure messages, buddy-name lookup,
 * wheel scrolling, a shard-warp event sequence, send throttling and static entry points. The
 * static members work through the single instance held in ms_Chat and do nothing, or report false,
 * when it is null, except AskToWarpAway. Buddy names come from pBuddyMngr.m_sBuddyList, with
 * iSendIndex as the fallback entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PriteLioChat : MonoBehaviour
{
	public enum eChatType
	{
		Normal,
		SystemMessage,
		Buddy,
		Group,
		NPC,
		Receive,
		Damage,
		Attack,
		Max
	}

	public enum Tab
	{
		eAll,
		eGroup,
		eBuddy,
		Max
	}

	private class PendingLink
	{
		public string display;

		public string token;
	}

	private class ChatItem
	{
		public string ChatText;

		public int Height;

		public int Offset;

		public int iChatType;

		public ArrayList Links;

		public ArrayList LinkRects;

		public float LinkRectsWidth = -1f;

		public ChatItem(string mChatText, int mHeight, int mOffset, int ChatType)
		{
			ChatText = mChatText;
			Height = mHeight;
			Offset = mOffset;
			iChatType = ChatType;
		}
	}

	private float chatGripScale = 1f;

	private static readonly Rect[] linkRunScratch = new Rect[12];

	private static readonly bool[] linkOverScratch = new bool[12];

	private bool canNextIndex = true;

	private List<GameObject> PreviousEffects = new List<GameObject>();

	private bool isGrass = true;

	public int iMaxChatList = 50;

	public int iMaxHistoryList = 20;

	/// <summary>
	/// One entry per Tab value below Max, matching TabName by index; Scroll compares SendFilter
	/// with TabName[2], so renaming that entry changes that check.
	/// </summary>
	public Rect[] TabRect = new Rect[3]
	{
		new Rect(35f, 5f, 40f, 25f),
		new Rect(97f, 5f, 70f, 25f),
		new Rect(194f, 5f, 70f, 25f)
	};

	public string[] TabName = new string[3] { "ALL", "GROUP", "FRIEND" };

	private bool[] bTabEnable = new bool[3];

	private ArrayList AllChatStrings = new ArrayList();

	private ArrayList GroupChatStrings = new ArrayList();

	private ArrayList AllBuudyChatStrings = new ArrayList();

	private ArrayList BlankChatStrings = new ArrayList();

	public Dictionary<long, ArrayList> m_sBuddyChatStrings = new Dictionary<long, ArrayList>();

	private ArrayList ChatHistory = new ArrayList();

	public Rect MessageRect = new Rect(0f, 0f, 280f, 120f);

	public Rect WindowRect = new Rect(0f, 0f, 300f, 150f);

	public Rect BoxRect = new Rect(0f, 12f, 300f, 138f);

	public Rect send_butRect = new Rect(235f, 122f, 60f, 25f);

	public Rect menu_chat_butRect = new Rect(0f, 0f, 124f, 32f);

	public Rect BuddyRect = new Rect(0f, 15f, 293f, 135f);

	public Rect BuddyContentRect = new Rect(-1f, 32f, 290f, 91f);

	public Rect Remove_butRect = new Rect(1f, 127f, 50f, 20f);

	public Rect Warp_butRect = new Rect(51f, 127f, 50f, 20f);

	public Rect Add_butRect = new Rect(101f, 127f, 50f, 20f);

	public Rect Inspect_butRect = new Rect(151f, 127f, 50f, 20f);

	public Rect chat_listRect = new Rect(5f, 20f, 288f, 100f);

	public Rect chat_filerRect = new Rect(5f, 0f, 60f, 25f);

	public Rect chat_bar_editRect = new Rect(5f, 122f, 240f, 25f);

	public Rect EmoteBoxRect = new Rect(0f, 0f, 170f, 200f);

	public float fBuddyListHeight = 16f;

	public bool[] bAlert = new bool[3];

	public void WarpFail(int iErrCode)
	{
		WarpFail(iErrCode, 0L);
	}

	/// <summary>
	/// Codes 3, 4 and 6 go to a numbered system message box with one argument; the others build an
	/// English line. For code 6 the argument is the cool time plus "s", so 30 gives "30s". Unknown
	/// codes get the generic line.
	/// </summary>
	public void WarpFail(int iErrCode, long iBuddyPCUID)
	{
		int iMSG = 0;
		string act = "";
		string text = "";
		// Resolved before branching so every message can name the buddy.
		string text2 = BuddyNameByPCUID(iBuddyPCUID);
		if (iErrCode == 3 || iErrCode == 4)
		{
			act = text2;
			iMSG = 215;
		}
		else if (iErrCode == 6)
		{
			act = m_iBuddyWarpCoolTime + "s";
			iMSG = 219;
		}
		else if (iErrCode == 1)
		{
			text = text2 + " is no longer online.";
		}
		else if (iErrCode == 2)
		{
			text = "You can't warp to " + text2 + " while they're in an Infected Zone, a mission or a race.";
		}
		else if (iErrCode == 5)
		{
			text = text2 + " is in a different time period.";
		}
		else if (iErrCode == 7)
		{
			text = "You can't warp to " + text2 + " while they're on a Monkey Skyway.";
		}
		else if (iErrCode == 8)
		{
			text = text2 + " isn't allowing buddy warps right now.";
		}
		else
		{
			text = "Couldn't warp to " + text2 + ".";
		}
		if (iMSG > 0)
		{
			cnSystemMessageManager.SendSystemMessageBox(base.gameObject, iMSG, "", "", act);
		}
		else
		{
			priteLioNanocom.SendMessageBox(base.gameObject, 0, text, 7, null, "", "", new string[0]);
		}
	}

	/// <summary>
	/// A zero or unmatched PCUID leaves the current iSendIndex entry; an index outside the list
	/// gives "Player". The real name is used only when iNameCheckFlag is nonzero, otherwise the
	/// PCUID is shown, e.g. "Player 12345".
	/// </summary>
	private string BuddyNameByPCUID(long iBuddyPCUID)
	{
		int num = iSendIndex;
		if (iBuddyPCUID != 0)
		{
			for (int i = 0; i < pBuddyMngr.m_sBuddyList.Length; i++)
			{
				if (pBuddyMngr.m_sBuddyList[i].iPCUID == iBuddyPCUID)
				{
					num = i;
					break;
				}
			}
		}
		if (num < 0 || num >= pBuddyMngr.m_sBuddyList.Length)
		{
			return TextManager.GetStr("Player");
		}
		if (pBuddyMngr.m_sBuddyList[num].iNameCheckFlag != 0)
		{
			return pBuddyMngr.m_sBuddyList[num].szFirstName + " " + pBuddyMngr.m_sBuddyList[num].szLastName;
		}
		return TextManager.GetStr("Player") + " " + pBuddyMngr.m_sBuddyList[num].iPCUID;
	}

	private void Scroll()
	{
		if (bChatEnable)
		{
			// Clamping to [-1, 1] caps one frame's move at 75 pixels; the value is subtracted, so
			// a positive axis scrolls toward the top.
			float axis = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.ChatScroll), -1f, 1f) * 75f;
			if (SendFilter == TabName[2] && bBuddyBoxIn)
			{
				scrollpos2.y -= axis;
			}
			else
			{
				scrollpos.y -= axis;
			}
		}
	}

	/// <summary>
	/// Does nothing unless a CnCharSelectionMode exists. The fixed event sequence runs first, then
	/// a garbage collect, then the events that carry the shard number in slot 0, and Play comes
	/// last.
	/// </summary>
	public void OnShardWarp(int iShardNum)
	{
		Logger.Log("OnSharWarp : " + iShardNum);
		CnCharSelectionMode cnCharSelectionMode = UnityEngine.Object.FindObjectOfType(typeof(CnCharSelectionMode)) as CnCharSelectionMode;
		if (!(cnCharSelectionMode != null))
		{
			return;
		}
		CnEvent cnEvent = new CnEvent(2, 0);
		CnEvent.SendEvent(new CnEvent(5, 7));
		CnEvent.SendEvent(new CnEvent(4, 9));
		CnEvent.SendEvent(new CnEvent(7, 3));
		CnEvent.SendEvent(new CnEvent(6, 3));
		CnEvent.SendEvent(new CnEvent(5, 20));
		CnEvent.SendEvent(new CnEvent(9, 6));
		CnEvent.SendEvent(new CnEvent(13, 19));
		CnEvent.SendEvent(new CnEvent(3, 1));
		// Built earlier but sent only after its slot 0 is set.
		cnEvent[0] = 1;
		CnEvent.SendEvent(cnEvent);
		DongLoader.GabageCollect();
		Logger.Log("ShardWarp Gabage Collect");
		CnEvent.SendEvent(new CnEvent(2, 3, 8));
		CnEvent.SendEvent(new CnEvent(2, 3, 11)
		{
			[0] = (sbyte)iShardNum
		});
		CnEvent.SendEvent(new CnEvent(2, 3, 13));
		cnCharSelectionMode.Play();
	}

	public static void WarpAwayNow()
	{
		if (ms_Chat != null)
		{
			ms_Chat.SendWarpAway();
		}
	}

	/// <summary>
	/// Callers get the styles by position, so the order is part of the contract.
	/// </summary>
	public object[] GetInputGUIStyles()
	{
		return new object[7]
		{
			popSkin,
			texDelBG,
			texDelWin,
			PopTransparent3,
			PopDeleteText,
			PopQuitButton,
			PopTransparent
		};
	}

	/// <summary>
	/// A leaky counter: it loses one per second since the last accepted send and gains one per
	/// call. Above 15 it starts a 15-second lockout. Separately, any call within one second of the
	/// last accepted send is rejected with a failure sound. Sending once a second keeps the count
	/// steady, e.g. 1 stays 1.
	/// </summary>
	private bool CheckSpam()
	{
		float num = Time.time - ChatTime;
		fMessageCount = Mathf.Max(0f, fMessageCount - num);
		fMessageCount += 1f;
		if (fMessageCount > 15f)
		{
			fSpamTime = Time.time;
		}
		if (Time.time - ChatTime < 1f || Time.time - fSpamTime < 15f)
		{
			SoundUtil.Playsound("Action_Failure01");
			return false;
		}
		// Only accepted sends move ChatTime.
		ChatTime = Time.time;
		return true;
	}

	public static bool IsInputEnabled()
	{
		// Input is off while the slide menu is open.
		if (ms_Chat != null && !(ms_Chat.fSlideMenu > 0f))
		{
			return ms_Chat.bChatEnable;
		}
		return false;
	}

	public static void AskToWarpAway()
	{
		// Needs ms_Chat to be set.
		ms_Chat.WarpAway();
	}

	public static void SystemNotice(string str)
	{
		if (ms_Chat != null)
		{
			ms_Chat.AddChatString((int)eChatType.SystemMessage, str);
		}
	}

	/// <summary>
	/// A system line in the chat; with bLog it also goes to the log, so it outlives the window.
	/// </summary>
	public static void ChatNotice(string str, bool bLog)
	{
		SystemNotice(str);
		if (bLog)
		{
			Logger.LogWarning(str);
		}
	}
}
