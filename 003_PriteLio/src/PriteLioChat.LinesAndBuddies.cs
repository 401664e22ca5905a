/*
 * Runs the chat window and the buddy actions around it. AddChatString routes each incoming line
 * through AddList into per-channel lists, where it is measured and given a pixel offset;
 * DoWindowMessage and DrawChatLine later draw from CurChatStrings. In the New window style,
 * HandleChatResize turns grip drags into chatExtraW/chatExtraH, ApplyChatSize turns those into
 * rects, and PollChatSizeSave writes them to PlayerPrefs whenever they change. InsertItemLink
 * appends an item's visible text to the typed message and queues a PendingLink; EncodePendingLinks
 * later swaps each visible text for its token. For buddies, m_iBuddyIndex is a row in the draw
 * order and iSendIndex is a slot in m_sBuddyList, and BuildBuddyDrawOrder keeps the two in step.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections;

public partial class PriteLioChat : MonoBehaviour
{
    /// <summary>
    /// Shows or hides chat and sets fSlideMenu to 1. When the view is shown (or always, in Classic
    /// style), it scrolls so the last line sits at the bottom: Offset 200, Height 30 and a list 100
    /// high give 200 + 30 - 80 = 150, or 172 in Classic.
    /// </summary>
    public void SetViewMenu(bool bChat)
    {
        bChatEnable = bChat;
        fSlideMenu = 1.0f;

        if (bChatEnable || localized.chatWindowStyle == eChatWindowStyle.eChatWindow_Classic)
        {
            if (CurChatStrings != null && CurChatStrings.Count > 0)
            {
                ChatItem item = (ChatItem)CurChatStrings[CurChatStrings.Count - 1];
                scrollpos.y = item.Offset + item.Height - (chat_listRect.height - 20);

                if (localized.chatWindowStyle == eChatWindowStyle.eChatWindow_Classic)
                    scrollpos.y += 22;
            }
        }
    }

    /// <summary>
    /// Unlike SetViewMenu, this sets fSlideMenu to 0 and pushes both values straight to pMenuChat,
    /// when there is one.
    /// </summary>
    public void ForceSetViewMenu(bool bChat)
    {
        bChatEnable = bChat;
        fSlideMenu = 0.0f;

        if (this.pMenuChat)
        {
            this.pMenuChat.fSlideMenu = this.fSlideMenu;
            this.pMenuChat.bShow = this.bChatEnable;
        }
    }

    /// <summary>
    /// Only the New style resizes. Every rect grows by the stored extras: with w = 40 and h = 30,
    /// the window is 340 wide, the list 328 x 130, and the edit bar and send button move down to y
    /// = 152.
    /// </summary>
    void ApplyChatSize()
    {
        if (localized.chatWindowStyle != eChatWindowStyle.eChatWindow_New)
            return;

        float w = chatExtraW;
        float h = chatExtraH;

        WindowRect.width  = 300 + w;
        WindowRect.height = ChatBaseHeight + h;
        BoxRect = new Rect(0, 12, 300 + w, 138 + h);
        chat_listRect = new Rect(5, 20, 288 + w, 100 + h);
        chat_bar_editRect = new Rect(5, 122 + h, 240 + w, 25);
        send_butRect = new Rect(235 + w, 122 + h, 60, 25);
        MessageRect.width  = 280 + w;
        MessageRect.height = 120 + h;
    }

    /// <summary>
    /// The clamp keeps out-of-range stored values within limits. Copying into the saved fields
    /// stops PollChatSizeSave from writing the same values straight back.
    /// </summary>
    void LoadChatSize()
    {
        chatExtraW = Mathf.Clamp(PlayerPrefs.GetFloat(PrefChatExtraW, 0f), 0f, ChatMaxExtraW);
        chatExtraH = Mathf.Clamp(PlayerPrefs.GetFloat(PrefChatExtraH, 0f), 0f, ChatMaxExtraH);
        chatSavedW = chatExtraW;
        chatSavedH = chatExtraH;
    }

    /// <summary>
    /// Ends a resize if the left button is already up, which covers a MouseUp that HandleChatResize
    /// never received.
    /// </summary>
    void PollChatSizeSave()
    {
        if (bChatResizing && !Input.GetMouseButton(0))
            bChatResizing = false;

        // Writes only when a value has changed, so prefs are written during a drag but not while
        // the size stays still.
        if (chatExtraW != chatSavedW || chatExtraH != chatSavedH)
        {
            chatSavedW = chatExtraW;
            chatSavedH = chatExtraH;
            SaveChatSize();
        }
    }

    void SaveChatSize()
    {
        PlayerPrefs.SetFloat(PrefChatExtraW, chatExtraW);
        PlayerPrefs.SetFloat(PrefChatExtraH, chatExtraH);
    }

    /// <summary>
    /// The flag is set before loading, so a failed load is not retried every frame;
    /// HandleChatResize then draws a plain box instead.
    /// </summary>
    void EnsureResizeIcon()
    {
        if (resizeIconTried)
            return;
        resizeIconTried = true;
        resizeIcon = AssetLoader.LoadCustom("FFRGui/Common/cht_expand.png", typeof(Texture2D), true, true) as Texture2D;
    }

    /// <summary>
    /// The grip is an 18 x 18 square at the window's top-right corner. Dragging right widens the
    /// chat, and dragging up makes it taller, because GUI y grows downward.
    /// </summary>
    void HandleChatResize(Rect winRect)
    {
        if (localized.chatWindowStyle != eChatWindowStyle.eChatWindow_New)
            return;

        EnsureResizeIcon();

        Rect grip = new Rect(winRect.xMax - 18f, winRect.y, 18f, 18f);
        Event e = Event.current;

        if (!bChatResizing)
        {
            if (e.type == EventType.MouseDown && e.button == 0 && grip.Contains(e.mousePosition))
            {
                bChatResizing = true;
                chatResizeMouseStart = e.mousePosition;
                chatResizeWStart = chatExtraW;
                chatResizeHStart = chatExtraH;
                // Consuming the press keeps other controls from also acting on the click.
                e.Use();
            }
        }
        else
        {
            // A release of any button ends the resize, but only a left-button release is consumed.
            if (e.type == EventType.MouseUp)
            {
                bChatResizing = false;
                if (e.button == 0)
                    e.Use();
            }
            else
            {
                // The size is always worked out from the values at drag start, so no error builds
                // up. For example, start extras 0/0 and a mouse move of (+50, -40) give W 50 and H
                // 40, within the max values.
                Vector2 reqDelta = e.mousePosition - chatResizeMouseStart;
                chatExtraW = Mathf.Clamp(chatResizeWStart + reqDelta.x, 0f, ChatMaxExtraW);
                chatExtraH = Mathf.Clamp(chatResizeHStart - reqDelta.y, 0f, ChatMaxExtraH);

                if (e.type == EventType.MouseDrag)
                    e.Use();
            }
        }

        // Damped spring for the grip's scale, stepped once per frame on Repaint. It pulls toward
        // 0.72 while dragging and 1 otherwise. From 1 at rest, accel = -0.28 * 260 = -72.8, so
        // with dt 0.016 the velocity becomes -1.16 and the scale about 0.981.
        if (e.type == EventType.Repaint)
        {
            float target = bChatResizing ? 0.72f : 1f;
            // Capping dt at 0.05 keeps the spring from overshooting wildly after a long frame.
            float dt = Mathf.Min(Time.deltaTime, 0.05f);
            float accel = (target - chatGripScale) * 260f - chatGripVel * 18f;
            chatGripVel += accel * dt;
            chatGripScale += chatGripVel * dt;
            chatGripScale = Mathf.Clamp(chatGripScale, 0.45f, 1.35f);
        }

        Color savedColor = GUI.color;
        if (bChatResizing)
            GUI.color = Color.white;
        else
            GUI.color = new Color(1f, 1f, 1f, 0.7f);

        float s = chatGripScale;
        float cx = grip.x + grip.width * 0.5f;
        float cy = grip.y + grip.height * 0.5f;
        // Scales the icon about the grip's center: s = 0.72 gives a 12.96-pixel square at the same
        // center.
        Rect gSrpRect = new Rect(cx - grip.width * s * 0.5f,
                                 cy - grip.height * s * 0.5f,
                                 grip.width * s,
                                 grip.height * s);
        if (resizeIcon != null)
            GUI.DrawTexture(gSrpRect, resizeIcon);
        else
            GUI.Box(gSrpRect, "");

        // Restores the caller's tint so later GUI drawing is not affected.
        GUI.color = savedColor;
    }

    /// <summary>
    /// Types 4/5 and 6/7 are dropped when their display options are off. All other types go
    /// straight to the shared ms_Chat instance.
    /// </summary>
    public static void AddEventString(int type, string str)
    {
        if (type == 4 || type == 5)
        {
            if (cnOption.displayOption.bEventMessage1 == false)
                return;
        }

        if (type == 6 || type == 7)
        {
            if (cnOption.displayOption.bEventMessage2 == false)
                return;
        }

        ms_Chat.AddChatString(type, str);
    }

    private static string ChatStamp()
    {
        return "[" + ServerClock.HourMinute() + "] ";
    }

    /// <summary>
    /// Empty strings are ignored. Types 0-3 get a time stamp, and type 2 also plays the tell sound.
    /// </summary>
    public void AddChatString(int iChatType, string str)
    {
        if (str.Length == 0)
            return;

        if (iChatType == 2)
            SoundUtil.Playsound("Incoming_Tell");

        string stamp = iChatType >= 0 && iChatType <= 3 ? ChatStamp() : "";

        // Routing: 0 goes only to All with a World tag. 1 goes to All and Group with no tag. 2
        // goes to both buddy lists and to All with a Buddy tag. 3 goes to Group and to All with a
        // Group tag. Any other type goes to All with no stamp.
        switch (iChatType)
        {
            case 0:
                AddList(AllChatStrings, iChatType, stamp + "[" + TextManager.GetStr("World") + "] " + str);
                break;
            case 1:
                AddList(AllChatStrings, iChatType, stamp + str);
                AddList(GroupChatStrings, iChatType, stamp + str);
                break;
            case 2:
                AddList(AllBuudyChatStrings, iChatType, stamp + str);
                AddList(BuddyChatStrings, iChatType, stamp + str);
                AddList(AllChatStrings, iChatType, stamp + "[" + TextManager.GetStr("Buddy") + "] " + str);
                break;
            case 3:
                AddList(GroupChatStrings, iChatType, stamp + str);
                AddList(AllChatStrings, iChatType, stamp + "[" + TextManager.GetStr("Group") + "] " + str);
                break;
            default:
                AddList(AllChatStrings, iChatType, str);
                break;
        }

        // Moves the scroll by the bottom edge of the last line in the current view, whichever list
        // received the new line.
        if (CurChatStrings != null && CurChatStrings.Count > 0)
        {
            ChatItem item = (ChatItem)CurChatStrings[CurChatStrings.Count - 1];
            scrollpos.y += (item.Height + item.Offset);
        }
    }

    /// <summary>
    /// Null tables are ignored. The text is measured at the list width minus a margin (26, or 44 in
    /// Classic), and the floored result is handed to the new ChatItem.
    /// </summary>
    void AddList(ArrayList stringtable, int iChatType, string str)
    {
        if (stringtable == null)
            return;

        int margin = 26;
        if (localized.chatWindowStyle == eChatWindowStyle.eChatWindow_Classic)
            margin = 26 + 18;

        ArrayList links = null;
        // Item-link markup is expanded into visible text. Links are left null when none are found,
        // so DrawChatLine takes its plain path.
        if (Helpers.ItemLink.Contains(str))
        {
            links = new ArrayList();
            str = Helpers.ItemLink.Expand(str, links);
            if (links.Count == 0) links = null;
        }

        int iLineNum = Mathf.FloorToInt(pMenuSkin.label.CalcHeight(new GUIContent(str), chat_listRect.width - margin));
        ChatItem newItem = new ChatItem(str, iLineNum, 0, iChatType);
        newItem.Links = links;
        stringtable.Add(newItem);

        int Offset = 0;

        // Past iMaxChatList, the oldest line is dropped.
        if (stringtable.Count > iMaxChatList)
            stringtable.RemoveAt(0);

        // Offsets are rebuilt from 0 because dropping a line shifts every later one. In Classic
        // style, heights of 18 and 36 give offsets 0 and 22.
        for (int i = 0; i < stringtable.Count; i++)
        {
            ChatItem item = (ChatItem)stringtable[i];

            item.Offset = Offset;
            Offset += item.Height;

            if (localized.chatWindowStyle == eChatWindowStyle.eChatWindow_Classic)
                Offset += 4;
        }
    }

    static void DrawShadowedText(Rect rect, string text)
    {
        // Text shadow: a black copy of the chat line one pixel down-right. The color
        // is swapped around the shadow draw and restored to the caller's tint.
        Color previousColor = GUI.color;
        GUI.color = new Color(0f, 0f, 0f, previousColor.a);
        GUI.Label(new Rect(rect.x + 1f, rect.y + 1f, rect.width, rect.height), text);
        GUI.color = previousColor;
        GUI.Label(rect, text);
    }

    // One renderer for every chat window: plain lines draw as shadowed text; a line
    // with item spans gets hover boxes and a left click opens ItemLinkView. The
    // wrapped-width math is cached per line and rebuilt when the width changes;
    // link rects and hover flags come from fixed scratch buffers.
    private void DrawChatLine(Rect rect, ChatItem item, bool interactive)
    {
        if (item.Links == null)
        {
            DrawShadowedText(rect, item.ChatText);
            return;
        }

        GUIStyle style = pMenuSkin.label;
        // Link rects depend on wrapping, so a new width, such as after a resize, rebuilds them.
        if (item.LinkRects == null || item.LinkRectsWidth != rect.width)
        {
            item.LinkRects = ItemLinkView.BuildRects(style, rect.width, rect.height,
                                                     item.ChatText, item.Links);
            item.LinkRectsWidth = rect.width;
        }

        Vector2 mouse = Event.current.mousePosition;
        // When not interactive or with GUI disabled, boxes are drawn but never hovered or clicked;
        // DoWindowMessage always passes false.
        bool live = interactive && GUI.enabled;
        Helpers.ItemLink.Span clicked = null;
        int count = item.LinkRects.Count;
        // Links beyond the scratch buffer size are neither drawn nor clickable.
        if (count > linkRunScratch.Length)
            count = linkRunScratch.Length;

        Rect[] pos = linkRunScratch;
        bool[] over = linkOverScratch;
        for (int i = 0; i < count; i++)
        {
            ItemLinkView.LinkRect link = (ItemLinkView.LinkRect)item.LinkRects[i];
            // Cached rects are relative to the line, so they are moved into the line's rect here.
            pos[i] = new Rect(link.rect.x + rect.x, link.rect.y + rect.y,
                              link.rect.width, link.rect.height);
            over[i] = live && pos[i].Contains(mouse);
            // If rects overlap, the last one under the mouse wins the click.
            if (over[i]) clicked = link.span;
            ItemLinkView.DrawLinkBox(pos[i], over[i]);
        }

        // Text is drawn over the boxes, then each link's text is drawn again in its link style.
        DrawShadowedText(rect, item.ChatText);
        for (int i = 0; i < count; i++)
            ItemLinkView.DrawLinkText(rect, pos[i], item.ChatText, style, over[i]);

        // Only a left-button press opens the view, and the event is consumed.
        if (clicked != null && Event.current.type == EventType.MouseDown
            && Event.current.button == 0)
        {
            ItemLinkView.Open(clicked.type, clicked.id, clicked.enchant, clicked.combi,
                              clicked.dye);
            Event.current.Use();
        }
    }

    /// <summary>
    /// Returns false with no chat instance, an unlinkable type or an id of 0 or less. Otherwise it
    /// appends the item's visible text to the typed message, after a separating space.
    /// </summary>
    public static bool InsertItemLink(int type, int id, int enchant, int combi, int dye)
    {
        PriteLioChat chat = PriteLioChat.ms_Chat;
        if (chat == null || !Helpers.ItemLink.IsLinkableType(type) || id <= 0)
            return false;

        string visible = Helpers.ItemLink.Display(type, id, enchant, combi);
        string text = chat.ChatString == null ? "" : chat.ChatString;
        if (text.Length > 0 && !text.EndsWith(" ")) text += " ";
        // The 127-character limit is checked first on the visible text: "hi" becomes "hi " (3),
        // and a 20-character name makes 23, which fits.
        if (text.Length + visible.Length > 127)
        {
            chat.AddChatString(1, "No room left in this message for an item link.");
            return false;
        }

        // The queue is created on first use.
        if (chat.pendingLinks == null)
            chat.pendingLinks = new ArrayList();

        PendingLink p = new PendingLink();
        p.display = visible;
        p.token = Helpers.ItemLink.Encode(type, id, enchant, combi, dye);
        chat.pendingLinks.Add(p);

        // If the encoded message no longer fits, drop the new link and give up.
        while (chat.EncodePendingLinks(text + visible).Length > 127)
        {
            chat.pendingLinks.Remove(p);
            chat.AddChatString(1, "No room left in this message for an item link.");
            return false;
        }

        // Keep at most 16 queued links; the oldest ones go first.
        while (chat.pendingLinks.Count > 16)
            chat.pendingLinks.RemoveAt(0);

        // Only the visible text enters the edit field; tokens appear only in EncodePendingLinks'
        // output.
        chat.ChatString = text + visible;
        return true;
    }

    /// <summary>
    /// If the user edited a display text out of the message, IndexOf returns -1 and that link is
    /// skipped. Links are applied in queue order.
    /// </summary>
    string EncodePendingLinks(string text)
    {
        if (pendingLinks == null || pendingLinks.Count == 0)
            return text;

        // Each queued link replaces the first remaining occurrence of its display
        // text with its token.
        for (int i = 0; i < pendingLinks.Count; i++)
        {
            PendingLink link = (PendingLink)pendingLinks[i];
            int at = text.IndexOf(link.display);
            if (at >= 0)
                text = text.Substring(0, at) + link.token + text.Substring(at + link.display.Length);
        }
        return text;
    }

    /// <summary>
    /// Draws the compact message window: the filter label, the newest lines stacked upward from the
    /// bottom, and the press-enter image.
    /// </summary>
    void DoWindowMessage(Rect wRect)
    {
        GUI.Label(wRect, "", MenuWindow);
        GUI.BeginGroup(wRect);
        GUI.Label(chat_filerRect, SendFilter, MenuBigFont14);

        GUI.BeginGroup(new Rect(0, 20, wRect.width, wRect.height - 20 - 25));

        // In the New style, each 14 pixels of extra height adds a line, so chatExtraH = 30 gives 7
        // lines.
        int visibleLines = 5;
        if (localized.chatWindowStyle == eChatWindowStyle.eChatWindow_New)
            visibleLines = 5 + Mathf.FloorToInt(chatExtraH / 14f);

        // With 12 lines and 7 visible, start = 5 and end = 7, so indices 11 down to 5 are drawn;
        // with 3 lines, all 3 are drawn.
        int start = Mathf.Max(0, CurChatStrings.Count - visibleLines);
        int end = Mathf.Min(visibleLines, CurChatStrings.Count);

        int heightAdd = 0;

        for (int i = end - 1; i >= 0; i--)
        {
            Rect textRect = wRect;
            ChatItem item = (ChatItem)CurChatStrings[start + i];

            textRect.height = item.Height;
            textRect.width -= 10;

            // Lines stack upward from 50 pixels above the group's bottom, each placed above the
            // one before.
            textRect.y = wRect.height - 50 + heightAdd - item.Height;
            textRect.x = 5;

            heightAdd -= item.Height;

            // Stops once a line lies wholly above the clip group.
            if (textRect.y + item.Height < 0)
                break;

            // Type 1, and any type not listed, falls to the default red. Type 5 averages to (1,
            // 0.5, 0, 1).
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
                    GUI.color = (Color.red + Color.yellow) / 2;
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

            DrawChatLine(textRect, item, false);

            // Resets the tint so the next line and the image below start from white.
            GUI.color = Color.white;
        }


        GUI.EndGroup();

        GUI.DrawTexture(new Rect(5, wRect.height - 20, 260, 17), PressEnter);

        GUI.EndGroup();
    }

    /// <summary>
    /// Sends the block request for the slot iSendIndex, raises the REMOVE_BUDDY list event, and
    /// clears the row selection.
    /// </summary>
    void RemoveBuddy()
    {
        sP_CL2FE_REQ_SET_BUDDY_BLOCK Packet;
        Packet = new sP_CL2FE_REQ_SET_BUDDY_BLOCK();
        Packet.iBuddyPCUID = pBuddyMngr.m_sBuddyList[iSendIndex].iPCUID;
        Packet.iBuddySlot = (sbyte)iSendIndex;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SET_BUDDY_BLOCK)), (int)PACKET_ID.P_CL2FE_REQ_SET_BUDDY_BLOCK, Packet);

        CnEvent.SendEvent(new CnEvent((int)eCnEvent.BUDDY_LIST, (int)eCnEvent_Param1.REMOVE_BUDDY));

        m_iBuddyIndex = -1;
    }

    /// <summary>
    /// Scans the first m_iGroupSize entries. On a match it also raises BUDDY_WARP_TO_GROUP and
    /// logs, before returning true.
    /// </summary>
    bool IsGroupMember(long iTarPCUID)
    {
        for (int i = 0; i < this.pGroupMngr.m_iGroupSize; i++)
        {
            if (iTarPCUID == (long)this.pGroupMngr.m_sGroupInfo[i].iPCUID)
            {
                CnEvent.SendEvent(new CnEvent((int)eCnEvent.BUDDY_LIST, (int)eCnEvent_Param1.BUDDY_WARP_TO_GROUP));

                Logger.Log("Flag OnBuddyWarpToGroup !");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// In a group of more than one, warping to a buddy outside the group first asks for
    /// confirmation (box 220, callback "BuddyWarp"). Because of the short-circuit, IsGroupMember's
    /// event fires only in such a group.
    /// </summary>
    void PreBuddyWarpFunc()
    {
        if (this.pGroupMngr.m_iGroupSize > 1 && !this.IsGroupMember(this.pBuddyMngr.m_sBuddyList[this.iSendIndex].iPCUID))
        {
            cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 220, "BuddyWarp", "", new string[]
            {
                this.pBuddyMngr.m_sBuddyList[this.iSendIndex].szFirstName
            });
            return;
        }
        this.BuddyWarp();
    }

    /// <summary>
    /// Sends the warp request for slot iSendIndex. It then starts the 60 cooldown that
    /// OnWarpPressed checks, records its real-time start and begins the warp wait.
    /// </summary>
    void BuddyWarp()
    {
        Logger.Log("Send P_CL2FE_REQ_PC_BUDDY_WARP");
        sP_CL2FE_REQ_PC_BUDDY_WARP Packet = default(sP_CL2FE_REQ_PC_BUDDY_WARP);
        Packet.iBuddyPCUID = this.pBuddyMngr.m_sBuddyList[this.iSendIndex].iPCUID;
        Packet.iSlotNum = (sbyte)this.iSendIndex;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_BUDDY_WARP)), 318767185, Packet);
        this.pBuddyMngr.m_iBuddyWarpCooltime = 60;
        this.pBuddyMngr.fCooltimeChk = Time.realtimeSinceStartup;
        cnSystemMessageManager.SetFocusOUt(true);
        this.pBuddyMngr.BeginWarpWait();
        SoundUtil.Playsound("Buddy_Warp");
    }

    /// <summary>
    /// The order array is reallocated only when too small. While the buddy box is open and an order
    /// exists, the order is kept; otherwise it is rebuilt.
    /// </summary>
    int BuildBuddyDrawOrder()
    {
        int slots = pBuddyMngr.m_sBuddyList.Length;
        if (m_iBuddyDrawOrder == null || m_iBuddyDrawOrder.Length < slots)
            m_iBuddyDrawOrder = new int[slots];

        int count = bBuddyBoxIn && m_iBuddyDrawCount > 0
            ? KeepBuddyDrawOrder(slots)
            : SortBuddyDrawOrder(slots);
        m_iBuddyDrawCount = count;

        // Re-finds the selected slot's row, or sets -1 if that buddy is no longer drawn.
        if (m_iBuddyIndex >= 0)
        {
            int selectedDraw = -1;
            for (int i = 0; i < count; i++)
            {
                if (m_iBuddyDrawOrder[i] == iSendIndex)
                {
                    selectedDraw = i;
                    break;
                }
            }
            m_iBuddyIndex = selectedDraw;
        }

        return count;
    }

    /// <summary>
    /// Drawable means the slot has a nonzero PCUID and is not blocked.
    /// </summary>
    bool IsBuddyDrawable(int slot)
    {
        sBuddyBaseInfo buddy = pBuddyMngr.m_sBuddyList[slot];
        return buddy.iPCUID != 0 && buddy.bBlocked == 0;
    }

    int SortBuddyDrawOrder(int slots)
    {
        int count = 0;

        // Online buddies first, then offline ones, each group in slot order.
        for (int pass = 0; pass < 2; pass++)
        {
            // Slots 0 offline, 1 online and 2 online give the order [1, 2, 0].
            bool wantOnline = pass == 0;

            for (int i = 0; i < slots; i++)
            {
                if (!IsBuddyDrawable(i)) continue;
                bool online = pBuddyMngr.m_sBuddyList[i].iPCState != 0;
                if (online != wantOnline) continue;

                m_iBuddyDrawOrder[count++] = i;
            }
        }

        return count;
    }

    // While the buddy box is open, keep the current order so rows don't move:
    // entries that are no longer drawable drop out and newly drawable buddies
    // are appended in slot order.
    int KeepBuddyDrawOrder(int slots)
    {
        int count = 0;

        for (int i = 0; i < m_iBuddyDrawCount; i++)
        {
            int slot = m_iBuddyDrawOrder[i];
            // Skips stored slots that fall outside the current list.
            if (slot < 0 || slot >= slots) continue;
            if (!IsBuddyDrawable(slot)) continue;

            m_iBuddyDrawOrder[count++] = slot;
        }

        // With the order [2, 0], a blocked slot 0 and a new slot 3, the result is [2, 3].
        for (int i = 0; i < slots; i++)
        {
            if (!IsBuddyDrawable(i)) continue;

            bool known = false;
            for (int j = 0; j < count; j++)
            {
                if (m_iBuddyDrawOrder[j] == i)
                {
                    known = true;
                    break;
                }
            }

            if (!known)
                m_iBuddyDrawOrder[count++] = i;
        }

        return count;
    }

    /// <summary>
    /// Checks run in this order: no selection, cooldown (fail code 6), buddy offline (fail code 1
    /// plus a buddy-state refresh request), riding. If all pass, it asks for confirmation (box
    /// 213), whose callback is PreBuddyWarpFunc.
    /// </summary>
    void OnWarpPressed()
    {
        SoundUtil.ButtonSound();
        if (m_iBuddyIndex == -1)
        {
            return;
        }

        sBuddyBaseInfo buddyBaseInfo = pBuddyMngr.m_sBuddyList[this.iSendIndex];
        if (pBuddyMngr.m_iBuddyWarpCooltime > 0)
        {
            WarpFail(6, buddyBaseInfo.iPCUID);
            return;
        }
        if (buddyBaseInfo.iPCState == 0)
        {
            SoundUtil.Playsound("Action_Failure01");
            WarpFail(1, buddyBaseInfo.iPCUID);
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_GET_BUDDY_STATE)), 318767164,
                default(sP_CL2FE_REQ_GET_BUDDY_STATE));
            return;
        }
        if (this.move.MoveTYPE != cnAvatarStatus.MoveType.Default)
        {
            SoundUtil.Playsound("Action_Failure01");
            priteLioNanocom.SendMessageBox(base.gameObject, 0, "You can't warp to a buddy in the middle of a ride. Try again once you're back on your feet.", 7, null, "", "", new string[0]);
            return;
        }

        string str;
        // When iNameCheckFlag is 0, the generic player label plus the PCUID is shown instead of
        // the buddy's name.
        if (buddyBaseInfo.iNameCheckFlag == 0)
        {
            str = TextManager.GetStr("Player") + " " + buddyBaseInfo.iPCUID.ToString();
        }
        else
        {
            str = buddyBaseInfo.szFirstName + " " + buddyBaseInfo.szLastName;
        }
        cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 213, "PreBuddyWarpFunc", "", new string[]
        {
            str
        });
    }
}
