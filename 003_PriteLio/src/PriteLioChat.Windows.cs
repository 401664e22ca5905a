/*
 * Draws the chat window each GUI pass in a compact or a large layout, and sends chat, emote and
 * group actions to the server. Both layouts work the same way: tab toggles set SendFilter, which
 * picks the channel. The chat list scrolls and draws only the ChatItem rows in view, coloured by
 * chat type. On the buddy tab a side panel appears to the right, where m_iBuddyIndex (a row in
 * draw order) maps to iSendIndex (a slot in the buddy list). The Delete, Warp and Inspect buttons,
 * and MenuChat, all read that slot.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public partial class PriteLioChat : MonoBehaviour
{
	private void DoSmallWindowChat(Rect wRect)
	{
		// While the slide is running, the window shrinks from the top. For example, with
		// fSlideMenu 0.5 and chat enabled, sin(0.25·π/2)² ≈ 0.146, so a 200-high rect moves down
		// about 29 and loses the same height. With chat disabled, the curve runs the other way
		// through 1 - f².
		if (fSlideMenu > 0f)
		{
			float slideSq = fSlideMenu * fSlideMenu;
			float slide = ((!bChatEnable) ? Mathf.Sin((1f - slideSq) * (float)Math.PI / 2f) : Mathf.Sin(slideSq * (float)Math.PI / 2f));
			slide *= slide;
			wRect.y += slide * wRect.height;
			wRect.height -= slide * wRect.height;
		}
		GUI.BeginGroup(wRect);
		GUI.Box(BoxRect, "");
		// Resetting the flag here means the check below reacts only to controls drawn in this
		// window, so the tab click sound and buddy request fire only on a change made here.
		GUI.changed = false;
		if (pGroupMngr.m_iGroupSize > 1)
		{
			// Unselected tabs are drawn from right to left, then the selected tab is drawn last so
			// it sits on top. When the selected tab is not the buddy tab, the buddy selection is
			// cleared and the buddy refresh timer is reset on each iteration.
			for (int tab = 2; tab >= 0; tab--)
			{
				// A toggle on an unselected tab returns true only when clicked. The click makes
				// that tab the only enabled entry of bTabEnable and the send channel.
				if (!bTabEnable[tab] && GUI.Toggle(TabRect[tab], bTabEnable[tab], TabName[tab]))
				{
					SelectTab = tab;
					SendFilter = TabName[tab];
					for (int i = 0; i < 3; i++)
					{
						bTabEnable[i] = false;
					}
					bTabEnable[tab] = true;
				}
				if (SelectTab != 2)
				{
					m_iBuddyIndex = -1;
					pBuddyMngr.ResetReFreshTime();
				}
			}
			if (GUI.Toggle(TabRect[SelectTab], bTabEnable[SelectTab], TabName[SelectTab]))
			{
				SendFilter = TabName[SelectTab];
				for (int j = 0; j < 3; j++)
				{
					bTabEnable[j] = false;
				}
				bTabEnable[SelectTab] = true;
			}
		}
		else
		{
			// With no group, only two tabs show: tab 0 in the first slot and the buddy tab (index
			// 2) in the second slot. The buddy tab is drawn before tab 0 when unselected and after
			// it when selected, so the selected tab overlaps the other.
			if (!bTabEnable[2] && GUI.Toggle(TabRect[1], bTabEnable[2], TabName[2]))
			{
				SelectTab = 2;
				SendFilter = TabName[2];
				for (int k = 0; k < 3; k++)
				{
					bTabEnable[k] = false;
				}
				bTabEnable[2] = true;
			}
			// Choosing tab 0 also drops any buddy selection and resets the buddy refresh timer,
			// because the group-tab loop that does this is not run here.
			if (GUI.Toggle(TabRect[0], bTabEnable[0], TabName[0]))
			{
				SelectTab = 0;
				m_iBuddyIndex = -1;
				pBuddyMngr.ResetReFreshTime();
				SendFilter = TabName[0];
				for (int l = 0; l < 3; l++)
				{
					bTabEnable[l] = false;
				}
				bTabEnable[0] = true;
			}
			if (bTabEnable[2] && GUI.Toggle(TabRect[1], bTabEnable[2], TabName[2]))
			{
				SelectTab = 2;
				SendFilter = TabName[2];
				for (int m = 0; m < 3; m++)
				{
					bTabEnable[m] = false;
				}
				bTabEnable[2] = true;
			}
		}
		if (GUI.changed)
		{
			SoundUtil.Playsound("Tab_Click01");
			// Switching to the buddy tab asks the server for fresh buddy states and reports the
			// first-use condition.
			if (SendFilter == TabName[2])
			{
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_GET_BUDDY_STATE)), 318767164, default(sP_CL2FE_REQ_GET_BUDDY_STATE));
				cnFirstUseSysManager.CheckCondition(33);
			}
		}
		if (GUI.Button(send_butRect, " " + TextManager.GetStr("SEND"), MenuBlueButton))
		{
			SoundUtil.ButtonSound();
			Chat();
		}
		// The input field is hidden while the add-buddy flow is active.
		if (!bAddPressed)
		{
			GUI.BeginGroup(chat_bar_editRect);
			GUI.SetNextControlName("ChatString");
			// The field is 1000 wide inside a group clipped to the edit rect. When the text is
			// wider than the rect, it is shifted left so its end stays visible. For example, rect
			// width 288 and text width 350 give x = -62.
			Rect textRect = new Rect(0f, 0f, 1000f, 25f);
			float minWidth = 0f;
			float maxWidth = 0f;
			pMenuSkin.textField.CalcMinMaxWidth(new GUIContent(ChatString), out minWidth, out maxWidth);
			if (maxWidth > chat_bar_editRect.width)
			{
				textRect.x = chat_bar_editRect.width - maxWidth;
			}
			// Input is capped at 127 characters, and the tutorial clears it on every pass.
			ChatString = GUI.TextField(textRect, ChatString, 127);
			if ((bool)cntutorialscript.bTutorial)
			{
				ChatString = "";
			}
			GUI.EndGroup();
			// Focus is forced back to the chat field only when no other input GUI is active, so
			// other text fields keep their focus.
			if (Cached.ActiveInputGUICount <= 0)
			{
				GUI.FocusControl("ChatString");
			}
		}
		GUI.Box(chat_listRect, "", MenuChatTexts);
		// The inner list rect is inset 5 on each side.
		Rect listRect = chat_listRect;
		listRect.x += 5f;
		listRect.width -= 10f;
		listRect.y += 5f;
		listRect.height -= 10f;
		float contentHeight = 0f;
		// The total content height comes from the last item's Offset + Height. This needs the
		// items in rising Offset order, as does the skip loop below.
		if (CurChatStrings.Count > 0)
		{
			ChatItem lastItem = (ChatItem)CurChatStrings[CurChatStrings.Count - 1];
			contentHeight = lastItem.Offset + lastItem.Height;
		}
		Rect scrollRect = listRect;
		Vector2 prevScroll = scrollpos;
		// The view is 16 narrower for the vertical scrollbar and 16 taller as bottom padding.
		Rect viewRect = new Rect(0f, 0f, listRect.width - 16f, contentHeight + 16f);
		scrollpos = PriteLioScrollWheel.Begin(scrollRect, prevScroll, viewRect, false, false);
		int index;
		// This skips every item whose bottom is at or above the scroll top. For example, with
		// scroll y 40 and items at 0, 20 and 40, each 20 high, bottoms 20 and 40 are not past 40,
		// so drawing starts at the third item.
		for (index = 0; index < CurChatStrings.Count && !(((ChatItem)CurChatStrings[index]).Offset + ((ChatItem)CurChatStrings[index]).Height > scrollpos.y); index++)
		{
		}
		while (index < CurChatStrings.Count)
		{
			ChatItem item = (ChatItem)CurChatStrings[index];
			// Drawing stops at the first item whose top lies below the visible area.
			if (item.Offset >= scrollpos.y + listRect.height)
			{
				break;
			}
			// Chat types 0, 2 and 3 use colours from the player's text options. Type 4 is white, 5
			// is orange (the average of red and yellow), 6 is red and 7 is the cached blue. Any
			// other type, including 1, falls back to red.
			switch (item.iChatType)
			{
			case 0:
				GUI.color = cnOption.arrayColor[cnOption.textOption.iGeneral];
				break;
			case 2:
				GUI.color = cnOption.arrayColor[cnOption.textOption.iBuddy];
				break;
			case 3:
				GUI.color = cnOption.arrayColor[cnOption.textOption.iGroup];
				break;
			case 4:
				GUI.color = Color.white;
				break;
			case 5:
				GUI.color = (Color.red + Color.yellow) / 2f;
				break;
			case 6:
				GUI.color = Color.red;
				break;
			case 7:
				GUI.color = Cached.readableBlueWtf;
				break;
			default:
				GUI.color = Color.red;
				break;
			}
			Rect lineRect = new Rect(0f, item.Offset, listRect.width - 16f, item.Height);
			DrawChatLine(lineRect, item, true);
			index++;
		}
		// The colour is reset before the scroll view and group close, so later GUI is not tinted
		// by the last line.
		GUI.color = Color.white;
		GUI.EndScrollView();
		GUI.EndGroup();
		// Outside the buddy tab, only the resize handling runs, and the buddy panel is skipped.
		if (!(SendFilter == TabName[2]))
		{
			HandleChatResize(wRect);
			return;
		}
		// The buddy panel group starts at the chat window's right edge and its top. Its height
		// grows by its own y offset and by chatExtraH, so the panel covers the full window height.
		Rect buddyGroupRect = BuddyRect;
		buddyGroupRect.x = wRect.width;
		buddyGroupRect.height += buddyGroupRect.y;
		buddyGroupRect.height += chatExtraH;
		buddyGroupRect.y = wRect.y;
		float extraHeight = chatExtraH;
		// The panel box, content box and buttons are stretched or moved down by chatExtraH, so the
		// buttons stay at the bottom of the taller panel.
		Rect buddyWindowRect = new Rect(BuddyRect.x, BuddyRect.y, BuddyRect.width, BuddyRect.height + extraHeight);
		Rect contentRect = new Rect(BuddyContentRect.x, BuddyContentRect.y, BuddyContentRect.width, BuddyContentRect.height + extraHeight);
		Rect remove_butRect = Remove_butRect;
		remove_butRect.y += extraHeight;
		Rect warp_butRect = Warp_butRect;
		warp_butRect.y += extraHeight;
		Rect add_butRect = Add_butRect;
		add_butRect.y += extraHeight;
		Rect inspect_butRect = Inspect_butRect;
		inspect_butRect.y += extraHeight;
		GUI.BeginGroup(buddyGroupRect);
		GUI.Box(buddyWindowRect, " " + TextManager.GetStr("BUDDY LIST"), MenuBuddyWindow);
		GUI.Box(contentRect, "", MenuChatTexts);
		// The GUI.enabled state from before is saved, and each selection-dependent button is
		// greyed while no buddy row is selected. The saved state is restored after each button.
		bool enabled = GUI.enabled;
		if (m_iBuddyIndex < 0)
		{
			GUI.enabled = false;
		}
		if (GUI.Button(remove_butRect, TextManager.GetStr("DELETE"), MenuRedButton2))
		{
			SoundUtil.ButtonSound();
			if (m_iBuddyIndex != -1)
			{
				// The delete prompt (message 212, "RemoveBuddy") names the buddy. When the name
				// flag is 0 it uses "Player" plus the UID instead. iSendIndex is the slot set by
				// the row loop on an earlier pass, because that loop runs after these buttons.
				if (pBuddyMngr.m_sBuddyList[iSendIndex].iNameCheckFlag == 0)
				{
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 212, "RemoveBuddy", "", new string[1] { TextManager.GetStr("Player") + " " + pBuddyMngr.m_sBuddyList[iSendIndex].iPCUID.ToString() });
				}
				else
				{
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 212, "RemoveBuddy", "", new string[1] { pBuddyMngr.m_sBuddyList[iSendIndex].szFirstName });
				}
			}
		}
		GUI.enabled = enabled;
		if (m_iBuddyIndex < 0)
		{
			GUI.enabled = false;
		}
		if (GUI.Button(warp_butRect, TextManager.GetStr("WARP"), MenuBlueButton))
		{
			OnWarpPressed();
		}
		GUI.enabled = enabled;
		// Add stays enabled without a selection. It hides the chat input by setting bAddPressed.
		if (GUI.Button(add_butRect, TextManager.GetStr("ADD"), MenuBlueButton))
		{
			bAddPressed = true;
		}
		if (m_iBuddyIndex < 0)
		{
			GUI.enabled = false;
		}
		if (GUI.Button(inspect_butRect, "INSPECT", MenuBlueButton))
		{
			Logger.LogWarning((object)("this.m_iBuddyIndex: " + m_iBuddyIndex));
			SoundUtil.ButtonSound();
			// Inspect asks the inspect GUI for the selected buddy's info only if inspection is
			// enabled in the localized settings.
			if (m_iBuddyIndex != -1 && localized.playerInspect == ePlayerInspect.Enabled)
			{
				PriteLio.PlayerInspectGui.PlayerInspectGui component = Helpers.GuiHelper.GetGUI<PriteLio.PlayerInspectGui.PlayerInspectGui>();
				component.PlayerInspectGuiHandler.SendPlayerInfoRequest(pBuddyMngr.m_sBuddyList[iSendIndex].iID);
			}
		}
		GUI.enabled = enabled;
		listRect = contentRect;
		listRect.x += 5f;
		listRect.width -= 10f;
		listRect.y += 5f;
		listRect.height -= 10f;
		// bBuddyBoxIn records whether the mouse is inside the inner buddy list on this pass.
		bBuddyBoxIn = false;
		if (listRect.Contains(Event.current.mousePosition))
		{
			bBuddyBoxIn = true;
		}
		// Builds m_iBuddyDrawOrder and returns how many rows to draw. Row i shows buddy slot
		// m_iBuddyDrawOrder[i].
		int buddyCount = BuildBuddyDrawOrder();
		scrollRect = listRect;
		prevScroll = scrollpos2;
		// The view height is row count × fBuddyListHeight. For example, 6 rows at 20 each give a
		// 120-high scroll area.
		viewRect = new Rect(0f, 0f, listRect.width - 16f, (float)buddyCount * fBuddyListHeight);
		scrollpos2 = PriteLioScrollWheel.Begin(scrollRect, prevScroll, viewRect);
		for (int row = 0; row < buddyCount; row++)
		{
			int buddySlot = m_iBuddyDrawOrder[row];
			sBuddyBaseInfo buddyInfo = pBuddyMngr.m_sBuddyList[buddySlot];
			// Buddies with a non-zero PC state are drawn yellow, and the rest are drawn grey.
			if (buddyInfo.iPCState != 0)
			{
				GUI.color = Color.yellow;
			}
			else
			{
				GUI.color = Color.gray;
			}
			// The selected row is matched by its draw-order position. Here iSendIndex is refreshed
			// to its slot, so the order can change between passes without losing track of the
			// buddy.
			if (m_iBuddyIndex == row)
			{
				iSendIndex = buddySlot;
				GUI.Label(new Rect(0f, fBuddyListHeight * (float)m_iBuddyIndex, listRect.width, fBuddyListHeight - 0.5f), "", MenuBuddySelect);
				// The selection edge texture sticks out 20 left of the row. It is drawn only when
				// the whole row is within the scrolled view, and the row text then turns dark for
				// contrast.
				if (fBuddyListHeight * (float)m_iBuddyIndex >= scrollpos2.y && fBuddyListHeight * (float)m_iBuddyIndex + fBuddyListHeight <= scrollpos2.y + listRect.height)
				{
					GUI.DrawTexture(new Rect(-20f, fBuddyListHeight * (float)m_iBuddyIndex, 38f, fBuddyListHeight - 0.5f), MenuBuddySelect.normal.background);
				}
				GUI.color = new Color(0.1f, 0.1f, 0.1f);
			}
			string prefix = "    ";
			if (buddyInfo.bFreeChat != 0)
			{
				Rect freeChatRect = iFreeChat;
				freeChatRect.y = (float)row * fBuddyListHeight;
				// The free-chat icon is drawn only when it fits fully inside the visible scroll
				// area.
				if ((float)row * fBuddyListHeight >= scrollpos2.y && (float)row * fBuddyListHeight + freeChatRect.height <= scrollpos2.y + listRect.height)
				{
					GUI.DrawTexture(freeChatRect, texFreeChat);
				}
			}
			// Unless the name flag is 1, the label shows "Player" and the UID instead of the
			// stored names.
			if (buddyInfo.iNameCheckFlag != 1)
			{
				buddyInfo.szFirstName = "Player";
				buddyInfo.szLastName = buddyInfo.iPCUID.ToString();
			}
			// Clicking a row stores both its draw position and its buddy slot.
			if (GUI.Button(new Rect(0f, fBuddyListHeight * (float)row, listRect.width - 16f, fBuddyListHeight - 0.5f), prefix + buddyInfo.szFirstName + " " + buddyInfo.szLastName, MenuBuddyItem))
			{
				Logger.Log((object)("pcstate " + row + " " + buddyInfo.iPCState));
				m_iBuddyIndex = row;
				iSendIndex = buddySlot;
			}
		}
		GUI.EndScrollView();
		GUI.color = Color.white;
		GUI.EndGroup();
		HandleChatResize(wRect);
	}

	private void DoLargeWindowChat(Rect wRect, bool bEnable)
	{
		// In menu style, the menu-chat panel or the emote panel is drawn before the window, but
		// only when it is not animating. The menu-chat panel wins if both flags are set.
		if (localized.chatWindowStyle == eChatWindowStyle.Using_menus)
		{
			if (pMenuChat.ShowMenuChat && !pMenuChat.AnimatingGUI)
			{
				pMenuChat.DoMenuChat();
			}
			else if (pMenuChat.ShowEmotes && !pMenuChat.AnimatingGUI)
			{
				pMenuChat.DoEmote();
			}
		}
		GUI.BeginGroup(wRect);
		GUI.changed = false;
		for (int tab = 2; tab >= 0; tab--)
		{
			if (!bTabEnable[tab])
			{
				// While a menu or emote panel is open, unselected tabs become plain labels and
				// cannot be clicked.
				if ((pMenuChat.ShowMenuChat || pMenuChat.ShowEmotes) && !pMenuChat.AnimatingGUI)
				{
					GUI.Label(TabRect[tab], TabName[tab], (GUIStyle)"largeChatTab2");
				}
				else
				{
					if (GUI.Toggle(TabRect[tab], bTabEnable[tab], TabName[tab], (GUIStyle)"largeChatTab"))
					{
						// Selecting a tab clears its unread alert. Tabs still marked get an alert
						// icon 35 in from their right edge.
						bAlert[tab] = false;
						SelectTab = tab;
						SendFilter = TabName[tab];
						for (int i = 0; i < 3; i++)
						{
							bTabEnable[i] = false;
						}
						bTabEnable[tab] = true;
					}
					if (bAlert[tab])
					{
						GUI.DrawTexture(new Rect(TabRect[tab].x + TabRect[tab].width - 35f, TabRect[tab].y, 14f, 14f), alertIcon);
					}
				}
			}
			if (SelectTab != 2)
			{
				m_iBuddyIndex = -1;
				pBuddyMngr.ResetReFreshTime();
			}
		}
		if (GUI.Toggle(TabRect[SelectTab], bTabEnable[SelectTab], TabName[SelectTab], (GUIStyle)"largeChatTab_sel"))
		{
			SendFilter = TabName[SelectTab];
			for (int j = 0; j < 3; j++)
			{
				bTabEnable[j] = false;
			}
			bTabEnable[SelectTab] = true;
		}
		// When input is disabled, the list background is drawn greyed and GUI is re-enabled right
		// after.
		if (bEnable)
		{
			GUI.Box(chat_listRect, "", MenuChatTexts);
		}
		else
		{
			GUI.enabled = false;
			GUI.Box(chat_listRect, "", MenuChatTexts);
			GUI.enabled = true;
		}
		if (GUI.changed)
		{
			SoundUtil.Playsound("Tab_Click01");
			if (SendFilter == TabName[2])
			{
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_GET_BUDDY_STATE)), 318767164, default(sP_CL2FE_REQ_GET_BUDDY_STATE));
				cnFirstUseSysManager.CheckCondition(33);
			}
		}
		// The entry bar and its two buttons use fixed pixel positions. The buttons swap the menu
		// panel with argument 1 (menu chat) or 0 (emotes), and each reports its own first-use
		// condition.
		GUI.Label(new Rect(-10f, 115f, 464f, 40f), "", (GUIStyle)"chatEntryArea");
		if (GUI.Button(new Rect(9f, 122f, 31f, 19f), "", (GUIStyle)"menuChatButton"))
		{
			cnFirstUseSysManager.CheckCondition(32);
			pMenuChat.SwapMenuChatEmotes(1);
			SoundUtil.ButtonSound();
			SoundUtil.Playsound("Click_WindowSlideOut");
		}
		if (GUI.Button(new Rect(44f, 122f, 31f, 19f), "", (GUIStyle)"emoteButton"))
		{
			cnFirstUseSysManager.CheckCondition(31);
			pMenuChat.SwapMenuChatEmotes(0);
			SoundUtil.ButtonSound();
			SoundUtil.Playsound("Click_WindowSlideOut");
		}
		if (GUI.Button(send_butRect, " " + TextManager.GetStr("SEND"), MenuBlueButton))
		{
			SoundUtil.ButtonSound();
			Chat();
		}
		// Sets the shared edit rect, which the group and the overflow shift below both read.
		chat_bar_editRect = new Rect(78f, 122f, 288f, 20f);
		if (!bAddPressed)
		{
			GUI.BeginGroup(chat_bar_editRect);
			GUI.SetNextControlName("ChatString");
			Rect textRect = new Rect(0f, 0f, 1000f, 20f);
			float minWidth = 0f;
			float maxWidth = 0f;
			pMenuSkin.textField.CalcMinMaxWidth(new GUIContent(ChatString), out minWidth, out maxWidth);
			if (maxWidth > chat_bar_editRect.width)
			{
				textRect.x = chat_bar_editRect.width - maxWidth;
			}
			if (bEnable)
			{
				ChatString = GUI.TextField(textRect, ChatString, 127, (GUIStyle)"largeChatTextField");
				// When the text holds a newline, its last character is removed. For example,
				// "hi\n" becomes "hi".
				if (ChatString.Length > 0 && ChatString.IndexOf("\n") >= 0)
				{
					ChatString = ChatString.Substring(0, ChatString.Length - 1);
				}
				if ((bool)cntutorialscript.bTutorial)
				{
					ChatString = "";
				}
				if (Cached.ActiveInputGUICount <= 0)
				{
					GUI.FocusControl("ChatString");
				}
			}
			else
			{
				// With input disabled, a greyed hint replaces the text field.
				GUI.Label(textRect, "", (GUIStyle)"largeChatTextField");
				GUI.color = Color.gray;
				GUI.Label(new Rect(10f, 0f, textRect.width, textRect.height), "Press ENTER to access chat and menus.");
				GUI.color = Color.white;
			}
			GUI.EndGroup();
		}
		// The large layout insets the list by 16 on the left, 12 on the right, 8 at the top and 24
		// at the bottom.
		Rect listRect = chat_listRect;
		listRect.x += 16f;
		listRect.width -= 28f;
		listRect.y += 8f;
		listRect.height -= 32f;
		float contentHeight = 0f;
		if (CurChatStrings.Count > 0)
		{
			ChatItem lastItem = (ChatItem)CurChatStrings[CurChatStrings.Count - 1];
			contentHeight = lastItem.Offset + lastItem.Height;
		}
		bool bEmptyNotice = false;
		if (SendFilter == TabName[2])
		{
			// Counts buddies with a non-zero UID that are not blocked, scanning at most 50 slots
			// and stopping once m_iBuddyListNum entries have been checked.
			int slot = 0;
			int buddyFound = 0;
			while (slot < 50 && buddyFound < pBuddyMngr.m_iBuddyListNum)
			{
				sBuddyBaseInfo buddyInfo = pBuddyMngr.m_sBuddyList[slot];
				if (buddyInfo.iPCUID != 0L && buddyInfo.bBlocked == 0)
				{
					buddyFound++;
				}
				slot++;
			}
			// With no such buddy, or on the group tab with no group, a hint replaces the chat
			// list, and bEmptyNotice skips the scroll view.
			if (buddyFound < 1)
			{
				GUI.enabled = bEnable;
				GUI.Label(new Rect(35f, 40f, 344f, 47f), "Click on 1 player and select FRIEND INVITE from the menu, or select ADD FRIEND from you FRIEND LIST.", (GUIStyle)"chatNullBack");
				GUI.Label(new Rect(45f, 50f, 29f, 29f), "", (GUIStyle)"FriendIcon");
				GUI.enabled = true;
				bEmptyNotice = true;
			}
		}
		else if (SendFilter == TabName[1] && pGroupMngr.m_iGroupSize < 1)
		{
			GUI.enabled = bEnable;
			GUI.Label(new Rect(35f, 40f, 344f, 47f), "Click on a player and select GROUP INVITE from the menu.", (GUIStyle)"chatNullBack");
			GUI.Label(new Rect(45f, 50f, 29f, 29f), "", (GUIStyle)"GroupIcon");
			GUI.enabled = true;
			bEmptyNotice = true;
		}
		if (!bEmptyNotice)
		{
			Rect scrollRect = listRect;
			Vector2 prevScroll = scrollpos;
			// The view gets only 5 of extra height here, compared with 16 in the small layout.
			Rect viewRect = new Rect(0f, 0f, listRect.width - 16f, contentHeight + 5f);
			scrollpos = PriteLioScrollWheel.Begin(scrollRect, prevScroll, viewRect, false, false);
			int index;
			for (index = 0; index < CurChatStrings.Count && !(((ChatItem)CurChatStrings[index]).Offset + ((ChatItem)CurChatStrings[index]).Height > scrollpos.y); index++)
			{
			}
			while (index < CurChatStrings.Count)
			{
				ChatItem item = (ChatItem)CurChatStrings[index];
				if (item.Offset >= scrollpos.y + listRect.height)
				{
					break;
				}
				switch (item.iChatType)
				{
				case 0:
					GUI.color = cnOption.arrayColor[cnOption.textOption.iGeneral];
					break;
				case 2:
					GUI.color = cnOption.arrayColor[cnOption.textOption.iBuddy];
					break;
				case 3:
					GUI.color = cnOption.arrayColor[cnOption.textOption.iGroup];
					break;
				case 4:
					GUI.color = Color.white;
					break;
				case 5:
					GUI.color = (Color.red + Color.yellow) / 2f;
					break;
				case 6:
					GUI.color = Color.red;
					break;
				case 7:
					GUI.color = Cached.readableBlueWtf;
					break;
				default:
					GUI.color = Color.red;
					break;
				}
				Rect lineRect = new Rect(0f, item.Offset, listRect.width - 16f, item.Height);
				// Lines are drawn with the current chat-enabled state, while the small layout
				// always passes true.
				DrawChatLine(lineRect, item, bChatEnable);
				index++;
			}
			GUI.color = Color.white;
			GUI.EndScrollView();
		}
		GUI.EndGroup();
		if (!(SendFilter == TabName[2]))
		{
			return;
		}
		// The large buddy panel uses its rects unchanged, with no chatExtraH stretch and no
		// Inspect button.
		Rect buddyGroupRect = BuddyRect;
		buddyGroupRect.x = wRect.width;
		buddyGroupRect.height += buddyGroupRect.y;
		buddyGroupRect.y = wRect.y;
		GUI.BeginGroup(buddyGroupRect);
		GUI.Box(BuddyRect, " " + TextManager.GetStr("FRIEND LIST"), MenuBuddyWindow);
		GUI.Box(BuddyContentRect, "", MenuChatTexts);
		bool enabled = GUI.enabled;
		if (m_iBuddyIndex < 0)
		{
			GUI.enabled = false;
		}
		if (GUI.Button(Remove_butRect, TextManager.GetStr("DELETE"), MenuRedButton2))
		{
			SoundUtil.ButtonSound();
			if (m_iBuddyIndex != -1)
			{
				if (pBuddyMngr.m_sBuddyList[iSendIndex].iNameCheckFlag == 0)
				{
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 212, "RemoveBuddy", "", new string[1] { TextManager.GetStr("Player") + " " + pBuddyMngr.m_sBuddyList[iSendIndex].iPCUID.ToString() });
				}
				else
				{
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 212, "RemoveBuddy", "", new string[1] { pBuddyMngr.m_sBuddyList[iSendIndex].szFirstName });
				}
			}
		}
		GUI.enabled = enabled;
		if (m_iBuddyIndex < 0)
		{
			GUI.enabled = false;
		}
		if (GUI.Button(Warp_butRect, TextManager.GetStr("WARP"), MenuBlueButton))
		{
			OnWarpPressed();
		}
		GUI.enabled = enabled;
		if (GUI.Button(Add_butRect, TextManager.GetStr("ADD"), MenuBlueButton))
		{
			bAddPressed = true;
		}
		listRect = BuddyContentRect;
		listRect.x += 5f;
		listRect.width -= 10f;
		listRect.y += 5f;
		listRect.height -= 10f;
		bBuddyBoxIn = false;
		if (listRect.Contains(Event.current.mousePosition))
		{
			bBuddyBoxIn = true;
		}
		int buddyCount = BuildBuddyDrawOrder();
		Rect buddyScrollRect = listRect;
		Vector2 prevBuddyScroll = scrollpos2;
		Rect buddyViewRect = new Rect(0f, 0f, listRect.width - 16f, (float)buddyCount * fBuddyListHeight);
		scrollpos2 = PriteLioScrollWheel.Begin(buddyScrollRect, prevBuddyScroll, buddyViewRect);
		for (int row = 0; row < buddyCount; row++)
		{
			int buddySlot = m_iBuddyDrawOrder[row];
			sBuddyBaseInfo buddyInfo = pBuddyMngr.m_sBuddyList[buddySlot];
			if (buddyInfo.iPCState != 0)
			{
				GUI.color = Color.yellow;
			}
			else
			{
				GUI.color = Color.gray;
			}
			if (m_iBuddyIndex == row)
			{
				iSendIndex = buddySlot;
				GUI.Label(new Rect(0f, fBuddyListHeight * (float)m_iBuddyIndex, listRect.width, fBuddyListHeight - 0.5f), "", MenuBuddySelect);
				if (fBuddyListHeight * (float)m_iBuddyIndex >= scrollpos2.y && fBuddyListHeight * (float)m_iBuddyIndex + fBuddyListHeight <= scrollpos2.y + listRect.height)
				{
					GUI.DrawTexture(new Rect(-20f, fBuddyListHeight * (float)m_iBuddyIndex, 38f, fBuddyListHeight - 0.5f), MenuBuddySelect.normal.background);
				}
				GUI.color = new Color(0.1f, 0.1f, 0.1f);
			}
			string prefix = "    ";
			if (buddyInfo.bFreeChat != 0)
			{
				Rect freeChatRect = iFreeChat;
				freeChatRect.y = (float)row * fBuddyListHeight;
				if ((float)row * fBuddyListHeight >= scrollpos2.y && (float)row * fBuddyListHeight + freeChatRect.height <= scrollpos2.y + listRect.height)
				{
					GUI.DrawTexture(freeChatRect, texFreeChat);
				}
			}
			if (buddyInfo.iNameCheckFlag != 1)
			{
				buddyInfo.szFirstName = "Player";
				buddyInfo.szLastName = buddyInfo.iPCUID.ToString();
			}
			if (GUI.Button(new Rect(0f, fBuddyListHeight * (float)row, listRect.width - 16f, fBuddyListHeight - 0.5f), prefix + buddyInfo.szFirstName + " " + buddyInfo.szLastName, MenuBuddyItem))
			{
				Logger.Log((object)("pcstate " + row + " " + buddyInfo.iPCState));
				m_iBuddyIndex = row;
				iSendIndex = buddySlot;
			}
		}
		GUI.EndScrollView();
		GUI.color = Color.white;
		GUI.EndGroup();
	}

	private void MenuChat(CnEvent myEvent)
	{
		// Nothing is sent when the spam check fails. The event carries the text in slot 0 and the
		// emote code in slot 1.
		if (CheckSpam())
		{
			string szFreeChat = (string)myEvent[0];
			int iEmoteCode = (int)myEvent[1];
			// The channel follows SendFilter. Only the general-tab packet carries the emote code.
			// Buddy chat needs a selected row and sends that buddy's UID and slot. The slot is
			// cast to sbyte, so it must fit in -128..127.
			if (SendFilter == TabName[0])
			{
				sP_CL2FE_REQ_SEND_MENUCHAT_MESSAGE packet = default(sP_CL2FE_REQ_SEND_MENUCHAT_MESSAGE);
				packet.szFreeChat = szFreeChat;
				packet.iEmoteCode = iEmoteCode;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_MENUCHAT_MESSAGE)), 318767112, packet);
			}
			else if (SendFilter == TabName[2] && m_iBuddyIndex != -1)
			{
				sP_CL2FE_REQ_SEND_BUDDY_MENUCHAT_MESSAGE buddyPacket = default(sP_CL2FE_REQ_SEND_BUDDY_MENUCHAT_MESSAGE);
				buddyPacket.szFreeChat = szFreeChat;
				buddyPacket.iBuddyPCUID = pBuddyMngr.m_sBuddyList[iSendIndex].iPCUID;
				buddyPacket.iBuddySlot = (sbyte)iSendIndex;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_BUDDY_MENUCHAT_MESSAGE)), 318767160, buddyPacket);
			}
			else if (SendFilter == TabName[1])
			{
				sP_CL2FE_REQ_SEND_ALL_GROUP_MENUCHAT_MESSAGE groupPacket = default(sP_CL2FE_REQ_SEND_ALL_GROUP_MENUCHAT_MESSAGE);
				groupPacket.szFreeChat = szFreeChat;
				Logger.Log((object)"send Group chat");
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_ALL_GROUP_MENUCHAT_MESSAGE)), 318767206, groupPacket);
			}
			// Afterwards the parent is told to hide the nano menu, unless the chat mode is the
			// arrows-and-menus one or there is no parent.
			if (localized.ChatModify != eChatModify.Chat_Slingings_Arrows_Menus && (bool)base.transform.parent)
			{
				base.transform.parent.SendMessage("ShowNanoMenu", false);
			}
		}
	}

	private void EmoteChat(int iEmote)
	{
		sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT pc;
		pc = default(sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT);
		pc.iEmoteCode = iEmote;
		// The sender ID comes from the Status component on the object tagged "Player".
		GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
		pc.iID_From = ((Status)gameObject.GetComponent(typeof(Status))).iID;
		// Emotes are sent only when the avatar's iVehicle is 0. Otherwise a failure sound plays
		// and nothing is sent.
		if (((cnAvatarAnimation)gameObject.GetComponent(typeof(cnAvatarAnimation))).iVehicle == 0)
		{
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT)), 318767184, pc);
		}
		else
		{
			SoundUtil.Playsound("Action_Failure01");
		}
		if (localized.ChatModify != eChatModify.Chat_Slingings_Arrows_Menus && (bool)base.transform.parent)
		{
			base.transform.parent.SendMessage("ShowNanoMenu", false);
		}
	}

	private void LeaveGroup()
	{
		// The event is sent and its slot 0 is read back afterwards. A positive value shows the
		// "LeaveGroup_OK" message box (214).
		CnEvent cnEvent = new CnEvent(13, 17);
		CnEvent.SendEvent(cnEvent);
		if ((int)cnEvent[0] > 0)
		{
			cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 214, "LeaveGroup_OK", "", null);
		}
	}
}
