using UnityEngine;

/// <summary>
/// The menu chat beside the chat window (PriteLioChat) and in the trade window (cnTrade): a list
/// of phrase groups from the chat table, each opening its phrases, and a list of emotes. A picked
/// phrase goes to the host's MenuChat handler as (text, emote code 0); a picked emote to its
/// EmoteChat handler, or, once SetTransEmote has switched it to the trade, to MenuChat as
/// (text, emote code). The panels slide in for a short time after they are opened. In a group,
/// the open chat offers leaving it (the host's LeaveGroup).
/// </summary>
public class MenuChatScript : MonoBehaviour
{
	public bool bShow;
	public bool bHold;
	public bool bGroup;
	public bool bMacroChat;
	public float fSlideMenu;
	public Rect EmoteMenuPos = new Rect(0, 0, 200, 240);
	public float fAnimTime = 0.25f;

	private bool bMenuChat;
	private bool bEmotes;
	private bool bTransEmote;
	private int iGroup = -1;
	private float fOpenedAt = -10f;
	private Vector2 scroll = Vector2.zero;

	public bool ShowMenuChat { get { return bMenuChat && (bShow || bMacroChat); } }

	public bool ShowEmotes { get { return bEmotes && (bShow || bMacroChat); } }

	public bool AnimatingGUI { get { return Time.time - fOpenedAt < fAnimTime; } }

	/// <summary>Whether the phrase groups (the first level) are on screen.</summary>
	public bool Level1ListVisible { get { return ShowMenuChat && iGroup < 0; } }

	/// <summary>1 opens or closes the phrases, 0 the emotes; opening one closes the other.</summary>
	public void SwapMenuChatEmotes(int which)
	{
		if (which == 1) { bMenuChat = !bMenuChat; bEmotes = false; }
		else { bEmotes = !bEmotes; bMenuChat = false; }
		iGroup = -1;
		fOpenedAt = Time.time;
	}

	/// <summary>The macro key shows the emotes while it is held.</summary>
	public void SetMacroChat(bool b)
	{
		bMacroChat = b;
		if (b && !bEmotes) { bEmotes = true; bMenuChat = false; fOpenedAt = Time.time; }
	}

	/// <summary>In the trade window the emotes are sent to the trade partner.</summary>
	public void SetTransEmote()
	{
		bTransEmote = true;
	}

	private static ChatTableScript ChatTable()
	{
		return TableContainer.GetTable((int)TableContainer.TableObject.ChatTable) as ChatTableScript;
	}

	private static string ChatString(ChatTableScript table, int id)
	{
		if (table == null || table.m_pChatStringData == null || id <= 0 || id >= table.m_pChatStringData.Length || table.m_pChatStringData[id] == null)
			return "";
		return table.m_pChatStringData[id].m_pstrMMeshModelString;
	}

	/// <summary>The phrase groups, then the chosen group's phrases; a click sends the phrase.</summary>
	public void DoMenuChat()
	{
		ChatTableScript table = ChatTable();
		if (table == null || table.m_pMenuChatClassData == null)
			return;
		GUI.Box(EmoteMenuPos, "");
		GUILayout.BeginArea(EmoteMenuPos);
		scroll = GUILayout.BeginScrollView(scroll);
		if (iGroup < 0)
		{
			for (int i = 1; i < table.m_pMenuChatClassData.Length; i++)
			{
				MenuChatClassElement group = table.m_pMenuChatClassData[i];
				if (group != null && GUILayout.Button(ChatString(table, group.m_iChatString)))
					iGroup = i;
			}
		}
		else
		{
			if (GUILayout.Button("<"))
				iGroup = -1;
			else
			{
				int link = table.m_pMenuChatClassData[iGroup].m_iLinkChatNum;
				MenuChatTableElement lines = (table.m_pMenuChatData != null && link > 0 && link < table.m_pMenuChatData.Length) ? table.m_pMenuChatData[link] : null;
				if (lines != null)
				{
					int[] ids = { lines.m_iChatNum1, lines.m_iChatNum2, lines.m_iChatNum3, lines.m_iChatNum4, lines.m_iChatNum5,
						lines.m_iChatNum6, lines.m_iChatNum7, lines.m_iChatNum8, lines.m_iChatNum9 };
					for (int i = 0; i < ids.Length; i++)
					{
						string text = ChatString(table, ids[i]);
						if (text.Length > 0 && GUILayout.Button(text))
						{
							CnEvent ev = new CnEvent();
							ev[0] = text;
							ev[1] = 0;
							SendMessage("MenuChat", ev);
							bMenuChat = false;
						}
					}
				}
			}
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	/// <summary>The emotes; a click plays the emote (or sends it to the trade partner).</summary>
	public void DoEmote()
	{
		ChatTableScript table = ChatTable();
		if (table == null || table.m_pMenuChatEmoteData == null)
			return;
		GUI.Box(EmoteMenuPos, "");
		GUILayout.BeginArea(EmoteMenuPos);
		scroll = GUILayout.BeginScrollView(scroll);
		for (int i = 1; i < table.m_pMenuChatEmoteData.Length; i++)
		{
			MenuChatEmoteElement emote = table.m_pMenuChatEmoteData[i];
			if (emote == null || !GUILayout.Button(ChatString(table, emote.m_iLinkEmoteNum) + " "))
				continue;
			if (bTransEmote)
			{
				CnEvent ev = new CnEvent();
				ev[0] = ChatString(table, emote.m_iLinkEmoteNum);
				ev[1] = emote.m_iLinkEmoteNum;
				SendMessage("MenuChat", ev);
			}
			else
			{
				SendMessage("EmoteChat", emote.m_iLinkEmoteNum);
			}
			if (!bMacroChat)
				bEmotes = false;
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Drawn by the host each frame. The panels close when the host hides its chat (unless a
	/// button of the host holds them) and while the NanoCom menu slides.
	/// </summary>
	public void OnOwnGUI()
	{
		if (!bShow && !bMacroChat && !bHold)
		{
			bMenuChat = false;
			bEmotes = false;
			return;
		}
		if (fSlideMenu > 0f || AnimatingGUI)
			return;
		// In a group (bGroup, from the host) the open chat offers leaving it; the host confirms and sends the leave.
		if (bShow && bGroup && GUI.Button(new Rect(EmoteMenuPos.x, EmoteMenuPos.yMax - 25f, EmoteMenuPos.width, 25f), TextManager.GetStr("LEAVE GROUP")))
			SendMessage("LeaveGroup");
		if (bTransEmote || bMacroChat)
		{
			if (ShowMenuChat) DoMenuChat();
			else if (ShowEmotes) DoEmote();
		}
	}
}
