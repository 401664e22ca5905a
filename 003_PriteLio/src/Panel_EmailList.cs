/*
 * Draws a two-tab mail window with Unity's immediate-mode GUI: a guide tab built from the email
 * manager's node list and a player tab built from five server-supplied mail slots. OnGUI runs
 * every GUI event and calls OnList and OnSub, which draw the list and the reading pane; they in
 * turn call DoListBut and DoSubBut for tabs, paging and actions. Clicks become CnEvent requests,
 * and the answers come back through SetUserEmail, UserReadEmail, GiveItemSucc and UserCandySucc,
 * which rewrite the shared selection, page and content fields that the next OnGUI pass reads.
 * bDownButton is set on the first send in a frame and cleared in Update, so a click sends at most
 * one guarded request per frame. Start must run before OnGUI because it fetches the inventory
 * script whose skin every draw uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;

/// <summary>
/// Start fetches the managers, Init binds the player's status, and SetUserEmail or ComEmail load a
/// tab. OnGUI assumes all of these have run: it reads ownstatus, emailManager and the inventory
/// skin without null checks.
/// </summary>
public class Panel_EmailList : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Fetched from GlobalManager in Start and again in ShowWindow, so a value set in the inspector
    /// is replaced.
    /// </summary>
    public UnityEngine.GameObject mInventoryManager;
    /// <summary>
    /// Supplies the GUI skin, slot styles, inventory list, drag state and base status used by
    /// nearly every draw call here.
    /// </summary>
    private InventoryManagerScript mInventoryManagerScript;
    private cnEmailSystemManager emailManager;
    /// <summary>
    /// Portrait for the selected guide mail. ClickComEmail sets it and Init clears it; OnSub draws
    /// it over an empty-slot frame.
    /// </summary>
    private UnityEngine.Texture npcIcon;
    
    public UnityEngine.Texture2D backImage;
    /// <summary>
    /// Selected row on the current page, 0 to 4, or -1 for no selection. For the guide tab the node
    /// index is this plus five times iCurGuideMailPage; for the player tab it indexes userEmail
    /// directly.
    /// </summary>
    private int iClickList;
    /// <summary>
    /// Number of userEmail slots with a positive iEmailIndex, counted in SetUserEmail. The header,
    /// the attachment area and the Delete, Reply and Remove Buddy buttons appear only when it is
    /// above zero.
    /// </summary>
    private int iUserMailNums;
    /// <summary>
    /// While true, OnGUI greys out the whole window.
    /// </summary>
    public bool bSend;
    private cnOwnAvatarStatus ownstatus;
    /// <summary>
    /// Last read-mail response. Its iEmailIndex and iCash decide whether the attachment area and
    /// the Taros and Delete actions work, and ShowWindow zeroes its index to hide attachments until
    /// the next read.
    /// </summary>
    private sP_FE2CL_REP_PC_READ_EMAIL_SUCC emailsucc;
    /// <summary>
    /// Slide-in progress from 0 to 1. ScrollWindow animates only while it is below 1, and
    /// ShowWindow sets it to 1, so opening through ShowWindow places the window with no slide.
    /// </summary>
    private float fWindowScroll;
    /// <summary>
    /// Slide speed in progress units per second. At 1 the slide takes one second of Time.deltaTime.
    /// </summary>
    public float fScrollFos;
    public UnityEngine.Rect rectListBack;
    public UnityEngine.Rect rectDataBack;
    /// <summary>
    /// Set when a read or give-item response arrives and cleared when a new page arrives. The
    /// action buttons need it so they never act on a mail whose body is not loaded.
    /// </summary>
    private bool bReadEmail;
    /// <summary>
    /// Enable the PREVIOUS 5 and NEXT 5 buttons. They are recomputed by ClickComEmail for the guide
    /// tab and by SetUserEmail for the player tab.
    /// </summary>
    private bool bPrev;
    private bool bNext;
    /// <summary>
    /// True while the mouse is over the reading area; OnSub refreshes it on every GUI event.
    /// </summary>
    public bool bInArea;
    public UnityEngine.Rect rectList;
    public UnityEngine.Rect rectOfStr;
    public UnityEngine.Rect rectPageStr;
    public bool bSortUp;
    public UnityEngine.Texture textClip;
    public UnityEngine.Texture textEmailList;
    public UnityEngine.Texture textUserTabBack;
    public UnityEngine.Texture textGuideBut;
    public UnityEngine.Texture textGuideButOver;
    public UnityEngine.Texture textUserBut;
    public UnityEngine.Texture textUserButOver;
    /// <summary>
    /// Zero-based guide page. Page p shows nodes 5p to 5p+4 of the email manager's list.
    /// </summary>
    private int iCurGuideMailPage;
    /// <summary>
    /// Derived in Start as the guide text box inset by 10 pixels on the left and top, 3 on the
    /// right and 13 at the bottom. The scroll view and the hover test use this inner area.
    /// </summary>
    private UnityEngine.Rect rectDataBoxGuideBack;
    private UnityEngine.Rect rectDataBoxGuideBack2;
    public UnityEngine.Rect rectNote;
    /// <summary>
    /// Cleared in Update and set after a button sends a request. Because OnGUI runs several times
    /// per frame, this keeps a click from sending the same request twice in one frame.
    /// </summary>
    private bool bDownButton;
    /// <summary>
    /// Nine-slice style for the backdrop. Start gives it 5-pixel left and right borders so only the
    /// middle of backImage stretches horizontally.
    /// </summary>
    private UnityEngine.GUIStyle backSkin;

    /// <summary>
    /// Per-timestamp cache of the relative-day text, so the date string is rebuilt at most once per
    /// dateUpdInterval seconds rather than on every GUI event.
    /// </summary>
    private System.Collections.Generic.Dictionary<sSYSTEMTIME, Panel_EmailList.DateCacheEntry> dateCache;
    /// <summary>
    /// Seconds between refreshes of a cached date string; the constructor sets it to 5.
    /// </summary>
    private float dateUpdInterval;
    /// <summary>
    /// Five player mail slots, one per list row. An iEmailIndex of 0 or less marks an empty slot,
    /// and row numbers match slot indices even when earlier slots are empty.
    /// </summary>
    private sEmailInfo[] userEmail;
    /// <summary>
    /// Body text shown in the reading pane. For guide mail it comes from the mission string table;
    /// for player mail it is the read response's szContent.
    /// </summary>
    private string strSubjectData;
    /// <summary>
    /// One-based player page. The paging buttons clamp it to the range 1 to 4.
    /// </summary>
    private int iUserEmailPage;
    public UnityEngine.Rect rectEmail;
    public UnityEngine.Rect rectEmailRect;
    public UnityEngine.Rect rectNewEmailBut;
    public UnityEngine.Rect rectPlayerTabBut;
    public UnityEngine.Rect rectPlayerTab;
    public UnityEngine.Rect rectGuideTabBut;
    public UnityEngine.Rect rectGuideTab;
    public UnityEngine.Rect rectGuideTabBack;
    public UnityEngine.Rect rectFromTitle;
    public UnityEngine.Rect rectSubjectTitle;
    public UnityEngine.Rect rectDateTitle;
    public UnityEngine.Rect rectClipTitle;
    public UnityEngine.Rect rectFromBox;
    public UnityEngine.Rect rectSubjectBox;
    public UnityEngine.Rect rectDateBox;
    public UnityEngine.Rect rectClipBox;
    public UnityEngine.Rect rectFromSort;
    public UnityEngine.Rect rectFromSortBuf;
    public UnityEngine.Rect rectPrevBut;
    public UnityEngine.Rect rectNextBut;
    public UnityEngine.Rect rectPage;
    public UnityEngine.Rect rectClick;
    /// <summary>
    /// True on the guide tab and false on the player tab. It picks which branch OnList, OnSub,
    /// DoListBut, DoSubBut and OnClick take.
    /// </summary>
    public bool bComEmail;
    private UnityEngine.Vector2 vListScrollPos;
    public UnityEngine.Rect rectGuideIcon;
    public UnityEngine.Rect rectFrom;
    public UnityEngine.Rect rectSubject;
    public UnityEngine.Rect rectFromName;
    public UnityEngine.Rect rectSubjectName;
    public UnityEngine.Rect rectDataBoxGuide;
    public UnityEngine.Rect rectDataBoxGuide2;
    public UnityEngine.Rect rectReceived;
    public UnityEngine.Rect rectReceivedDay;
    public UnityEngine.Rect rectDeleteBuddyBut;
    public UnityEngine.Rect rectDeleteEmailBut;
    public UnityEngine.Rect rectReplyBut;
    public UnityEngine.Rect rectItemBox;
    public UnityEngine.Rect rectAllItemBut;
    public UnityEngine.Rect rectTarosBut;
    public UnityEngine.Rect rectTaros;
    private UnityEngine.Vector2 vSubScrollPos;
    private UnityEngine.Vector2 vSubScrollPos2;
    /// <summary>
    /// Copy of the buddy manager's entries with a positive iPCUID. It is rebuilt whenever the
    /// player tab is opened and used to replace sender names.
    /// </summary>
    private System.Collections.Generic.List<sBuddyBaseInfo> buddyList;
    /// <summary>
    /// Guide NPC ids indexed by ownstatus.iGuide minus 1. Guide-mode code reads it only with iGuide
    /// from 1 to 5, matching the five entries.
    /// </summary>
    private int[] GuideNpcNum;
    
    private void Start()
    {
        // Builds the layout when the component starts. The rects it sets replace both the
        // constructor defaults and any serialized values, so a layout change for one of these
        // fields has to be made here.
        this.backSkin = new UnityEngine.GUIStyle();
        this.backSkin.normal.background = this.backImage;
        this.backSkin.border.left = 5;
        this.backSkin.border.right = 5;
        this.backSkin.border.top = 0;
        this.backSkin.border.bottom = 0;
        this.rectEmailRect = new UnityEngine.Rect(6f, 3f, 561f, 631f);
        this.rectListBack = new UnityEngine.Rect(0f, 15f, 561f, 229f);
        this.rectDataBack = new UnityEngine.Rect(0f, 248f, 560f, 382f);
        this.rectNewEmailBut = new UnityEngine.Rect(390f, 0f, 160f, 25f);
        this.rectPlayerTabBut = new UnityEngine.Rect(180f, 5f, 135f, 15f);
        this.rectPlayerTab = new UnityEngine.Rect(146f, 0f, 209f, 29f);
        this.rectGuideTabBut = new UnityEngine.Rect(13f, 5f, 130f, 15f);
        this.rectGuideTab = new UnityEngine.Rect(0f, 0f, 181f, 25f);
        this.rectGuideTabBack = new UnityEngine.Rect(0f, 0f, 343f, 30f);
        this.rectFromTitle = new UnityEngine.Rect(1f, 36f, 203f, 20f);
        this.rectSubjectTitle = new UnityEngine.Rect(204f, 36f, 219f, 20f);
        this.rectDateTitle = new UnityEngine.Rect(421f, 36f, 100f, 20f);
        this.rectClipTitle = new UnityEngine.Rect(522f, 36f, 35f, 20f);
        this.rectFromBox = new UnityEngine.Rect(1f, 58f, 203f, 28f);
        this.rectSubjectBox = new UnityEngine.Rect(204f, 58f, 219f, 28f);
        this.rectDateBox = new UnityEngine.Rect(421f, 58f, 100f, 28f);
        this.rectClipBox = new UnityEngine.Rect(522f, 58f, 35f, 28f);
        this.rectFromSort = new UnityEngine.Rect(187f, 40f, 11f, 7f);
        this.rectFromSortBuf = new UnityEngine.Rect(1f, 36f, 203f, 20f);
        this.rectPrevBut = new UnityEngine.Rect(1f, 202f, 120f, 26f);
        this.rectNextBut = new UnityEngine.Rect(440f, 202f, 120f, 26f);
        this.rectList = new UnityEngine.Rect(210f, 205f, 30f, 20f);
        this.rectOfStr = new UnityEngine.Rect(240f, 205f, 20f, 20f);
        this.rectPage = new UnityEngine.Rect(260f, 205f, 30f, 20f);
        this.rectPageStr = new UnityEngine.Rect(280f, 205f, 60f, 20f);
        this.rectGuideIcon = new UnityEngine.Rect(10f, 10f, 79f, 68f);
        this.rectFrom = new UnityEngine.Rect(10f, 20f, 60f, 20f);
        this.rectSubject = new UnityEngine.Rect(10f, 45f, 80f, 20f);
        this.rectFromName = new UnityEngine.Rect(70f, 17f, 220f, 20f);
        this.rectSubjectName = new UnityEngine.Rect(95f, 42f, 200f, 20f);
        this.rectDataBoxGuide = new UnityEngine.Rect(10f, 92f, 538f, 238f);
        this.rectDataBoxGuide2 = new UnityEngine.Rect(10f, 82f, 538f, 140f);
        this.rectReceived = new UnityEngine.Rect(378f, 45f, 90f, 20f);
        this.rectReceivedDay = new UnityEngine.Rect(465f, 42f, 90f, 20f);
        this.rectDeleteBuddyBut = new UnityEngine.Rect(377f, 12f, 156f, 20f);
        this.rectDeleteEmailBut = new UnityEngine.Rect(10f, 342f, 152f, 26f);
        this.rectReplyBut = new UnityEngine.Rect(437f, 342f, 114f, 26f);
        this.rectItemBox = new UnityEngine.Rect(40f, 230f, 67f, 67f);
        this.rectAllItemBut = new UnityEngine.Rect(40f, 305f, 264f, 20f);
        this.rectTarosBut = new UnityEngine.Rect(324f, 305f, 205f, 20f);
        this.rectTaros = new UnityEngine.Rect(324f, 260f, 160f, 20f);
        // Derived from rectDataBoxGuide, so it must follow that assignment. With (10, 92, 538,
        // 238) it yields (20, 102, 525, 215).
        this.rectDataBoxGuideBack = new UnityEngine.Rect(this.rectDataBoxGuide.x + 10f, this.rectDataBoxGuide.y + 10f, this.rectDataBoxGuide.width - 13f, this.rectDataBoxGuide.height - 23f);
        this.rectDataBoxGuideBack2 = new UnityEngine.Rect(this.rectDataBoxGuide2.x + 10f, this.rectDataBoxGuide2.y + 10f, this.rectDataBoxGuide2.width - 13f, this.rectDataBoxGuide2.height - 23f);
        this.rectNote = new UnityEngine.Rect(23f, 335f, 520f, 20f);
        // Replaces the constructor's array, so any slots filled before Start are lost;
        // SetUserEmail has to come after Start.
        this.userEmail = new sEmailInfo[5];
        this.bComEmail = true;
        // Manager lookups by GlobalManager index. GetComponent is cast directly, so a missing
        // component leaves the field null and the first OnGUI fails.
        this.mInventoryManager = GlobalManager.GetManager(11);
        this.mInventoryManagerScript = (InventoryManagerScript)this.mInventoryManager.GetComponent(typeof(InventoryManagerScript));
        this.emailManager = ((cnEmailSystemManager)GlobalManager.GetManager(15).GetComponent(typeof(cnEmailSystemManager)));
        this.fScrollFos = 1f;
    }
    
    /// <summary>
    /// Resets paging and clears all five slots so that OnList and OnSub treat the player tab as
    /// empty. It then binds ownstatus, which the guide code needs for iGuide; the player transform
    /// must already exist.
    /// </summary>
    public void Init()
    {
        this.bPrev = false;
        this.bNext = false;
        this.npcIcon = null;
        this.bComEmail = true;
        int i = 0;
        while (i < 5) {
            this.userEmail[i].iEmailIndex = 0;
            i++;
        }
        this.strSubjectData = "";
        this.iClickList = 0;
        UnityEngine.Transform player = UserContainer.GetPlayer();
        this.ownstatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
    }
    
    /// <summary>
    /// Takes a page of player mail from the server. Entries are copied in order into userEmail, so
    /// arrInfo must hold at most five entries, and slots past arrInfo.Length keep their earlier
    /// contents.
    /// </summary>
    public void SetUserEmail(sEmailInfo[] arrInfo, sbyte iPage)
    {
        int slot = 0;
        this.iUserMailNums = 0;
        this.bReadEmail = false;
        for (int i = 0; i < arrInfo.Length; i++) {
            sEmailInfo info = arrInfo[i];
            this.userEmail[slot] = info;
            slot++;
            // Only a positive index counts as a real mail. A page of three real mails and two
            // zeroed entries gives iUserMailNums 3.
            if (info.iEmailIndex > 0) {
                this.iUserMailNums++;
            }
        }
        Logger.Log("SetUserEmail " + this.iUserMailNums.ToString());
        this.strSubjectData = "";
        this.iClickList = 0;
        // A later page can exist only when this page is full and is not page 4, the upper bound
        // used by DoListBut. Page 2 with five mails enables NEXT; page 4 with five mails does not.
        if (iPage != 4 && this.iUserMailNums == 5) {
            this.bNext = true;
        }
        else {
            this.bNext = false;
        }
        if (iPage == 1) {
            this.bPrev = false;
        }
        else {
            this.bPrev = true;
        }
        this.iUserEmailPage = iPage;
        // The selection is cleared first so that an empty page shows nothing selected. With mail
        // present, OnClick(0) selects row 0 and sends a read request for its slot.
        this.iClickList = -1;
        if (this.iUserMailNums > 0) {
            this.OnClick(0);
        }
    }
    
    /// <summary>
    /// Opens the window. It refetches the managers, hides any earlier attachments by zeroing the
    /// stored read index, and re-selects row 0 of whichever tab is active.
    /// </summary>
    public void ShowWindow()
    {
        this.fWindowScroll = 1f;
        this.emailsucc.iEmailIndex = 0;
        this.mInventoryManager = GlobalManager.GetManager(11);
        this.mInventoryManagerScript = (InventoryManagerScript)this.mInventoryManager.GetComponent(typeof(InventoryManagerScript));
        this.emailManager = ((cnEmailSystemManager)GlobalManager.GetManager(15).GetComponent(typeof(cnEmailSystemManager)));
        this.OnClick(0);
    }
    
    /// <summary>
    /// Positions rectEmail for this frame. X centres the window's reference width on wider screens
    /// and is 0 otherwise; y centres the reference height and is clamped to 0 on short screens.
    /// </summary>
    private void ScrollWindow()
    {
        int x = 0;
        if (UnityEngine.Screen.width > InventoryManagerScript.iWidth) {
            x = (UnityEngine.Screen.width - InventoryManagerScript.iWidth) / 2;
        }
        
        int y = (UnityEngine.Screen.height - InventoryManagerScript.iHeight) / 2;
        if (y < 0) {
            y = 0;
        }
        // Slide-in animation. progress advances by deltaTime times fScrollFos and is capped at 1;
        // the offset is 1 minus sin(progress·π/2), so movement starts fast and eases out.
        if (this.fWindowScroll < 1f) {
            this.fWindowScroll += UnityEngine.Time.deltaTime * this.fScrollFos;
            if (this.fWindowScroll > 1f) {
                this.fWindowScroll = 1f;
            }
            float offset = 1f - UnityEngine.Mathf.Sin(1.5707964f * this.fWindowScroll);
            // The shift is (x plus the window width) times the offset. At progress 0 the window
            // sits at minus its width, fully off the left edge. With x = 128, width 567 and
            // progress 0.5 (offset about 0.293), the shift is 203 and x becomes −75.
            x -= (int)((x + this.rectEmail.width) * offset);
            // Controls drawn after this stay disabled while the window is still moving.
            UnityEngine.GUI.enabled = false;
        }
        this.rectEmail.x = (float)x;
        this.rectEmail.y = (float)y;
    }
    
    private void Update()
    {
        // Clears the once-per-frame send guard. Update runs before the frame's OnGUI events, so
        // the first click in each frame can send.
        this.bDownButton = false;
    }
    
    /// <summary>
    /// Draws the whole window on each GUI event. Group order matters: rectEmail holds the SEND MAIL
    /// button, and the nested rectEmailRect holds the list and reading pane, so every rect used in
    /// OnList and OnSub is relative to those two offsets.
    /// </summary>
    private void OnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        if (this.bSend || GameFrame.bHelp) {
            UnityEngine.GUI.enabled = false;
        }
        
        UnityEngine.GUI.skin = this.mInventoryManagerScript.FFGuiSkin;
        UnityEngine.GUI.depth = 9;
        // The backdrop is placed from the full screen size with fixed reference sizes of 1036 by
        // 653, independent of the rectEmail position that ScrollWindow computes next.
        UnityEngine.GUI.Label(new UnityEngine.Rect((float)((UnityEngine.Screen.width - 1036) / 2), (float)((UnityEngine.Screen.height - 653) / 2), 585f, 653f), "", this.backSkin);
        this.ScrollWindow();
        UnityEngine.GUISkin oldSkin = UnityEngine.GUI.skin;
        UnityEngine.GUI.skin = this.mInventoryManagerScript.FFGuiSkin;
        UnityEngine.GUI.BeginGroup(this.rectEmail);
        // The send button comes before the popup checks below, so it stays enabled under a modal
        // inventory popup or a system popup, but not when bSend or help has already disabled the
        // GUI.
        if (UnityEngine.GUI.Button(this.rectNewEmailBut, TextManager.GetStr("SEND MAIL"))) {
            CnEvent sendEvent = new CnEvent(2, 3, 3);
            if (!this.bDownButton) {
                CnEvent.SendEvent(sendEvent);
            }
            
            this.bDownButton = true;
            SoundUtil.ButtonSound();
        }
        
        // GUI.enabled is only ever cleared here, never set back to true, so a disable from bSend,
        // help or the slide carries through to all controls drawn after it.
        if (this.mInventoryManagerScript.PopupWindowIsModal) {
            UnityEngine.GUI.enabled = false;
        }
        
        if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup()) {
            UnityEngine.GUI.enabled = false;
        }
        
        UnityEngine.GUI.BeginGroup(this.rectEmailRect);
        this.OnList();
        this.OnSub();
        UnityEngine.GUI.EndGroup();
        UnityEngine.GUI.EndGroup();
        UnityEngine.GUI.skin = oldSkin;
    }
    
    /// <summary>
    /// Resolves an NPC's display name through two lookups in the NPC table: the NPC row by id, then
    /// its name string. Returns the empty string when the string entry is missing; the NPC row
    /// itself is dereferenced unchecked.
    /// </summary>
    private string GetNpcName(int iNpcID)
    {
        string name = "";
        CnEvent tableEvent = new CnEvent(1, 0);
        // The table is requested through the event system, and the table object comes back in slot
        // 0 of the event.
        CnEvent.SendEvent(tableEvent, new object[] { TableContainer.TableObject.NpcTable });
        NpcTableScript npcTable = (NpcTableScript)tableEvent[0];
        NpcTableElement npc = (NpcTableElement)npcTable.GetAt(0, iNpcID);
        StringTableElement nameElement = (StringTableElement)npcTable.GetAt(1, npc.m_iNpcName);
        if (nameElement != null) {
            name = nameElement.m_strName;
        }
        
        return name;
    }
    
    /// <summary>
    /// Looks up a string in the mission table's string set (GetAt with 1) by id and returns null
    /// when there is no entry. Callers that truncate the result read its Length straight away.
    /// </summary>
    private string GetMissionStr(int iMissID)
    {
        CnEvent tableEvent = new CnEvent(1, 0);
        CnEvent.SendEvent(tableEvent, new object[] { TableContainer.TableObject.MissionTable });
        MissionTableScript missionTable = (MissionTableScript)tableEvent[0];
        NameStringElement element = (NameStringElement)missionTable.GetAt(1, iMissID);
        if (element != null) {
            return element.m_pstrNameString;
        }
        return null;
    }
    
    /// <summary>
    /// Two-step lookup: the mission row by id, then that row's name string through GetMissionStr.
    /// </summary>
    private string GetMissionNameStr(int iMissID)
    {
        CnEvent tableEvent = new CnEvent(1, 0);
        CnEvent.SendEvent(tableEvent, new object[] { TableContainer.TableObject.MissionTable });
        MissionTableScript missionTable = (MissionTableScript)tableEvent[0];
        MissionElement mission = (MissionElement)missionTable.GetAt(0, iMissID);
        return this.GetMissionStr(mission.m_iHMissionName);
    }
    
    /// <summary>
    /// Turns a send date into "today" or "&lt;n&gt; day". Each distinct timestamp gets a cache
    /// entry that is recomputed when Time.time reaches its NextUpdateTime and then held for
    /// dateUpdInterval seconds.
    /// </summary>
    private string GetDate(sSYSTEMTIME sysTime)
    {
        float now = UnityEngine.Time.time;
        Panel_EmailList.DateCacheEntry entry;
        if (!this.dateCache.TryGetValue(sysTime, out entry)) {
            entry = new Panel_EmailList.DateCacheEntry();
            this.dateCache[sysTime] = entry;
            // A new entry starts with a due time of 0 so the first call always computes it.
            entry.NextUpdateTime = 0f;
        }
        if (now >= entry.NextUpdateTime) {
            System.DateTime today = System.DateTime.Now;
            // Only year, month and day are used, so the sent date is midnight of that day and the
            // time of day of now counts towards the difference.
            System.DateTime sentDate = new System.DateTime(sysTime.wYear, sysTime.wMonth, sysTime.wDay);
            // Whole days elapsed, rounded down. Sent on the 10th and viewed on the 12th at 09:00
            // gives 2 days 9 hours, so Days is 2 and the text reads "2 day".
            int days = (today - sentDate).Days;
            Logger.Log(string.Format("Date day {0} {1} Date Month {2} {3}", new object[] { today.Day, sysTime.wDay, today.Month, sysTime.wMonth }));
            // Zero covers the same calendar day, and a negative value (a date in the future) also
            // falls here, so both show "today".
            if (days <= 0) {
                entry.CachedValue = TextManager.GetStr("today");
            }
            else {
                entry.CachedValue = string.Format("{0} {1}", days, TextManager.GetStr("day"));
            }
            entry.NextUpdateTime = now + this.dateUpdInterval;
        }
        return entry.CachedValue;
    }
    
    /// <summary>
    /// Turns a send timestamp in milliseconds into "today" or "&lt;n&gt; day" with no caching. The
    /// current time is the game's entry time plus the time elapsed since GameFrame.localTime, with
    /// the elapsed part taken from local clock ticks.
    /// </summary>
    private string GetDate(ulong sendTime)
    {
        // DateTime ticks are 100-nanosecond units, so multiplying the elapsed ticks by 0.0001
        // gives milliseconds, which are then added to enterTime on the same millisecond scale.
        ulong curTime = (ulong)(System.DateTime.Now.Ticks - GameFrame.localTime);
        curTime = (ulong)((float)curTime * 0.0001f) + GameFrame.enterTime;
        Logger.Log("GetDate curTime " + curTime.ToString());
        sendTime = curTime - sendTime;
        // Milliseconds to seconds. A gap of 172,800,000 ms becomes 172,800 s, which gives 2 days
        // at 86,400 s per day; anything under 86,400 s shows "today".
        sendTime = (ulong)((float)sendTime * 0.001f);
        Logger.Log("GetDate sendTime " + sendTime.ToString());
        int days = (int)(sendTime / 86400ul);
        if (days == 0) {
            return TextManager.GetStr("today");
        }
        return days.ToString() + " " + TextManager.GetStr("day");
    }
    
    /// <summary>
    /// Loads the selected guide mail into the reading pane. It recomputes the paging flags, maps
    /// the row to a node index, and fills npcIcon and strSubjectData from that node's mode; a row
    /// past the end of the list or an unknown mode clears the selection to −1.
    /// </summary>
    private void ClickComEmail()
    {
        this.bNext = false;
        this.bPrev = false;
        // NEXT is enabled when a node exists after this page. With 12 nodes, page 1 (nodes 5 to 9)
        // has 10 < 12, so NEXT is on; page 2 has 15 < 12 false, so it is off.
        if (this.iCurGuideMailPage * 5 + 5 < this.emailManager.EmailNodeList.Count) {
            this.bNext = true;
        }
        if (this.iCurGuideMailPage > 0) {
            this.bPrev = true;
        }
        int index = this.iClickList + this.iCurGuideMailPage * 5;
        if (index >= this.emailManager.EmailNodeList.Count) {
            this.iClickList = -1;
            return;
        }
        // Mode 1 mail: the text id comes from the mission node with the same mission id, looked up
        // first in the list from event (12, 0) and then in the list from event (12, 1).
        if (this.emailManager.EmailNodeList[index].iMode == 1) {
            CnEvent tableEvent = new CnEvent(1, 0);
            CnEvent.SendEvent(tableEvent, new object[] { 10 });
            MissionElement mission = this.emailManager.EmailNodeList[index].Mission;
            // The portrait uses the mission's message-sender NPC as the icon key.
            this.npcIcon = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(30, mission.m_iSTMessageSendNPC, 0), 0);
            tableEvent = new CnEvent(12, 0);
            CnEvent.SendEvent(tableEvent);
            System.Collections.ArrayList firstList = (System.Collections.ArrayList)tableEvent[0];
            tableEvent = new CnEvent(12, 1);
            CnEvent.SendEvent(tableEvent);
            System.Collections.ArrayList secondList = (System.Collections.ArrayList)tableEvent[0];
            int textId = 0;
            foreach (object node in firstList) {
                MissionElement element = ((cnMissionNode)node).GetMe();
                if (element.m_iHMissionID == mission.m_iHMissionID) {
                    textId = element.m_iSTMessageTextID;
                    break;
                }
            }
            // A text id of 0 or less means "not found yet". If neither list has it, the mentor
            // mail id is taken by guide number, and only for iGuide from 1 to 5 to stay inside the
            // five-entry array.
            if (textId <= 0) {
                foreach (object node in secondList) {
                    MissionElement element = ((cnMissionNode)node).GetMe();
                    if (element.m_iHMissionID == mission.m_iHMissionID) {
                        textId = element.m_iSTMessageTextID;
                        break;
                    }
                }
                if (textId <= 0 && 1 <= this.ownstatus.iGuide && 5 >= this.ownstatus.iGuide) {
                    textId = mission.m_iMentorEmailID[this.ownstatus.iGuide - 1];
                }
            }
            this.strSubjectData = this.GetMissionStr(textId);
            Logger.Log("ENUM_EMAIL_DATA_MODE.EEDM_MISSION" + this.strSubjectData);
            return;
        }
        // Mode 2 mail uses the guide NPC and the guide-specific mentor mail text, both indexed by
        // iGuide minus 1 with no range check here.
        if (this.emailManager.EmailNodeList[index].iMode == 2) {
            this.npcIcon = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(30, this.GuideNpcNum[this.ownstatus.iGuide - 1], 0), 0);
            this.strSubjectData = this.GetMissionStr(this.emailManager.EmailNodeList[index].Mission.m_iMentorEmailID[this.ownstatus.iGuide - 1]);
            Logger.Log("ENUM_EMAIL_DATA_MODE.EEDM_NORMAL" + this.strSubjectData);
            return;
        }
        this.strSubjectData = "";
        this.iClickList = -1;
        Logger.Log("strSub none" + this.strSubjectData);
    }
    
    /// <summary>
    /// Read-mail response from the server. It marks the mail as read, shows its content, and
    /// forwards the attachment array through event (11, 12). The attachment slots that OnSub draws
    /// are looked up from the inventory list, not from this array.
    /// </summary>
    public void UserReadEmail(sP_FE2CL_REP_PC_READ_EMAIL_SUCC succ)
    {
        this.bReadEmail = true;
        this.emailsucc = succ;
        this.strSubjectData = this.emailsucc.szContent;
        Logger.Log("UserReadEmail succ " + this.emailsucc.iEmailIndex.ToString() + " " + this.emailsucc.szContent);
        CnEvent.SendEvent(new CnEvent(11, 12), new object[] { this.emailsucc.aItem });
    }
    
    /// <summary>
    /// Response after attachments were taken. It keeps the read state and sends event (11, 12) with
    /// null in place of an item array.
    /// </summary>
    public void GiveItemSucc()
    {
        this.bReadEmail = true;
        CnEvent.SendEvent(new CnEvent(11, 12), null);
    }
    
    /// <summary>
    /// Response after the taros were taken. Zeroing iCash hides the amount, stops the Taros button
    /// from acting, and lets OnSub clear the clip icon once the item slots are empty too.
    /// </summary>
    public void UserCandySucc()
    {
        this.emailsucc.iCash = 0;
    }
    
    /// <summary>
    /// Selects a row and loads it. On the guide tab the content is built locally and at once; on
    /// the player tab a read request with that slot's iEmailIndex is sent, and the content appears
    /// only when UserReadEmail is called.
    /// </summary>
    private void OnClick(int iClick)
    {
        this.iClickList = iClick;
        if (this.bComEmail) {
            this.ClickComEmail();
        }
        else {
            CnEvent readEvent = new CnEvent(2, 3, 4);
            if (!this.bDownButton) {
                this.bDownButton = true;
                // iClickList must be a valid slot here; on the player tab, callers pass rows drawn
                // from filled slots, or row 0 after checking that mail exists.
                CnEvent.SendEvent(readEvent, new object[] { this.userEmail[this.iClickList].iEmailIndex });
            }
        }
        SoundUtil.ButtonSound();
    }
    
    /// <summary>
    /// Draws the list section inside rectListBack. DoListBut draws the tabs and paging first, then
    /// the column titles, then up to five rows and a footer of the form "page - row of page
    /// Emails".
    /// </summary>
    private void OnList()
    {
        UnityEngine.Color oldColor = UnityEngine.GUI.color;
        UnityEngine.GUIStyle clickStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("emaillistclick");
        UnityEngine.GUIStyle itemStyle = new UnityEngine.GUIStyle(this.mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox"));
        UnityEngine.GUIStyle centerStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("centerLabel");
        UnityEngine.GUI.BeginGroup(this.rectListBack);
        UnityEngine.GUIStyle dataStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("emailsubdataback");
        // Copied style, so changing its font here leaves the shared blankbox style in the skin
        // unchanged.
        itemStyle.font = dataStyle.font;
        this.DoListBut();
        UnityEngine.GUIStyle titleStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.label);
        titleStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
        UnityEngine.GUI.Label(this.rectFromTitle, TextManager.GetStr("FROM"), titleStyle);
        UnityEngine.GUI.Label(this.rectSubjectTitle, TextManager.GetStr("SUBJECT"), titleStyle);
        UnityEngine.GUI.Label(this.rectDateTitle, TextManager.GetStr("DAY"), titleStyle);
        UnityEngine.GUI.Label(this.rectClipTitle, this.textClip, titleStyle);
        if (this.bComEmail) {
            int row = 0;
            // A page start at or past the node count shows the empty message and page 0. This
            // covers an empty list and also a page that is left behind after nodes are removed.
            if (5 * this.iCurGuideMailPage >= this.emailManager.EmailNodeList.Count) {
                UnityEngine.GUIStyle emptyStyle = new UnityEngine.GUIStyle(this.mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
                emptyStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
                emptyStyle.font = this.mInventoryManagerScript.FFGuiSkin.GetStyle("leftLabel").font;
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                UnityEngine.GUI.Label(new UnityEngine.Rect(0f, this.rectFromBox.y, this.rectClick.width, this.rectClick.height * 5f), TextManager.GetStr("There are no messages in this folder."), emptyStyle);
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                UnityEngine.GUI.Label(this.rectPage, 0.ToString(), centerStyle);
                UnityEngine.GUI.color = oldColor;
                UnityEngine.GUI.Label(this.rectPageStr, TextManager.GetStr("Emails"), centerStyle);
            }
            else {
                // row runs 0 to 4 alongside the node index and still advances for skipped indices,
                // so row numbers always match the iClickList used by ClickComEmail.
                for (int index = 5 * this.iCurGuideMailPage; index < 5 + 5 * this.iCurGuideMailPage; index++, row++) {
                    if (index >= this.emailManager.EmailNodeList.Count) {
                        continue;
                    }
                    // The highlight bar is drawn under the row, and the text tint stays active
                    // until the white reset at the end of the row.
                    if (row == this.iClickList) {
                        UnityEngine.GUI.Label(new UnityEngine.Rect(2f, this.rectFromBox.y + this.rectFromBox.height * row, this.rectClick.width - 4f, this.rectClick.height), "", clickStyle);
                        UnityEngine.GUI.color = new UnityEngine.Color(0.2f, 0.5f, 1f);
                    }
                    sEmailNode node = this.emailManager.EmailNodeList[index];
                    if (node.iMode == 1) {
                        string text = this.GetNpcName(node.Mission.m_iSTMessageSendNPC);
                        if (text != null && UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectFromBox.x + 2f, this.rectFromBox.y + this.rectFromBox.height * row, this.rectFromBox.width - 2f, this.rectFromBox.height), text, itemStyle)) {
                            this.OnClick(row);
                        }
                        text = this.GetMissionStr(node.Mission.m_iHMissionName);
                        // Subjects over 24 characters keep their first 21 and gain "...", so they
                        // stay 24 long. A 30-character subject becomes 21 characters plus "...".
                        if (text.Length > 24) {
                            text = text.Remove(21);
                            text += "...";
                        }
                        if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectSubjectBox.x, this.rectSubjectBox.y + this.rectSubjectBox.height * row, this.rectSubjectBox.width, this.rectSubjectBox.height), text, itemStyle)) {
                            this.OnClick(row);
                        }
                    }
                    else if (node.iMode == 2) {
                        string text = this.GetNpcName(this.GuideNpcNum[this.ownstatus.iGuide - 1]);
                        if (text != null && UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectFromBox.x + 2f, this.rectFromBox.y + this.rectFromBox.height * row, this.rectFromBox.width, this.rectFromBox.height), text, itemStyle)) {
                            this.OnClick(row);
                        }
                        text = this.GetMissionStr(node.Mission.m_iHMissionName);
                        if (text.Length > 24) {
                            text = text.Remove(21);
                            text += "...";
                        }
                        if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectSubjectBox.x, this.rectSubjectBox.y + this.rectSubjectBox.height * row, this.rectSubjectBox.width, this.rectSubjectBox.height), text, itemStyle)) {
                            this.OnClick(row);
                        }
                    }
                    UnityEngine.GUI.color = UnityEngine.Color.white;
                }
                // Footer with one-based numbers: page index 1 with row 2 selected shows "2 - 3".
                // With no selection (−1) the second number is 0.
                if (this.emailManager.EmailNodeList.Count > 0) {
                    UnityEngine.GUI.color = UnityEngine.Color.yellow;
                    UnityEngine.GUI.Label(this.rectList, (this.iCurGuideMailPage + 1).ToString() + " - " + (this.iClickList + 1).ToString(), centerStyle);
                    UnityEngine.GUI.color = oldColor;
                    UnityEngine.GUI.Label(this.rectOfStr, TextManager.GetStr("of"), centerStyle);
                }
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                UnityEngine.GUI.Label(this.rectPage, (this.iCurGuideMailPage + 1).ToString(), centerStyle);
                UnityEngine.GUI.color = oldColor;
                UnityEngine.GUI.Label(this.rectPageStr, TextManager.GetStr("Emails"), centerStyle);
            }
        }
        else {
            int mailCount = 0;
            int shownCount = 0;
            // Counts the filled slots afresh on each draw instead of using iUserMailNums, so a
            // slot changed directly is reflected at once.
            foreach (sEmailInfo info in this.userEmail) {
                if (info.iEmailIndex > 0) {
                    mailCount++;
                }
            }
            if (mailCount == 0) {
                UnityEngine.GUIStyle emptyStyle = new UnityEngine.GUIStyle(this.mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
                emptyStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
                emptyStyle.font = this.mInventoryManagerScript.FFGuiSkin.GetStyle("leftLabel").font;
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                UnityEngine.GUI.Label(new UnityEngine.Rect(0f, this.rectFromBox.y, this.rectClick.width, this.rectClick.height * 5f), TextManager.GetStr("There are no messages in this folder."), emptyStyle);
            }
            else {
                int row = 0;
                // row advances for every slot, filled or not, so a row number is always the
                // userEmail index that OnClick and OnSub read.
                foreach (sEmailInfo info in this.userEmail) {
                    if (info.iEmailIndex > 0) {
                        if (row == this.iClickList) {
                            UnityEngine.GUI.Label(new UnityEngine.Rect(2f, this.rectFromBox.y + this.rectFromBox.height * row, this.rectClick.width - 4f, this.rectClick.height), "", clickStyle);
                            UnityEngine.GUI.color = new UnityEngine.Color(0.1f, 0.1f, 0.1f);
                        }
                        else {
                            UnityEngine.GUI.color = oldColor;
                        }
                        string text = info.szFirstName;
                        // A buddy with a matching iPCUID and an iNameCheckFlag other than 1
                        // replaces the sender name with "Player" and the id. When several buddies
                        // match, the last one wins.
                        foreach (sBuddyBaseInfo buddy in this.buddyList) {
                            if (buddy.iPCUID > 0 && buddy.iPCUID == info.iFromPCUID && buddy.iNameCheckFlag != 1) {
                                text = TextManager.GetStr("Player") + " " + buddy.iPCUID.ToString();
                            }
                        }
                        if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectFromBox.x, this.rectFromBox.y + this.rectFromBox.height * row, this.rectFromBox.width, this.rectFromBox.height), text, itemStyle)) {
                            this.OnClick(row);
                        }
                        text = info.szSubject;
                        // While base status reports special state 64, subjects are replaced with
                        // "Text Unavailable" before truncation.
                        if (this.mInventoryManagerScript.baseStatus.CheckSpecialState(64)) {
                            text = TextManager.GetStr("Text Unavailable");
                        }
                        if (text.Length > 24) {
                            text = text.Remove(21);
                            text += "...";
                        }
                        if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectSubjectBox.x, this.rectSubjectBox.y + this.rectSubjectBox.height * row, this.rectSubjectBox.width, this.rectSubjectBox.height), text, itemStyle)) {
                            this.OnClick(row);
                        }
                        string date = this.GetDate(info.SendTime);
                        if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectDateBox.x, this.rectDateBox.y + this.rectDateBox.height * row, this.rectDateBox.width, this.rectDateBox.height), date, itemStyle)) {
                            this.OnClick(row);
                        }
                        // The clip icon marks mail whose flag is non-zero. OnSub clears the flag
                        // once the read mail's items and taros are all taken.
                        if (info.iItemCandyFlag != 0) {
                            UnityEngine.GUIStyle clipStyle = new UnityEngine.GUIStyle(itemStyle);
                            clipStyle.alignment = UnityEngine.TextAnchor.UpperCenter;
                            if (UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectClipBox.x, this.rectClipBox.y + this.rectClipBox.height * row, this.rectClipBox.width, this.rectClipBox.height), this.textClip, clipStyle)) {
                                this.OnClick(row);
                            }
                        }
                        shownCount++;
                    }
                    row++;
                }
            }
            UnityEngine.GUI.color = oldColor;
            // The "page - row of" label is drawn when a page number is set or any row was shown.
            // The page number after it is always drawn.
            if (this.iUserEmailPage != 0 || shownCount > 0) {
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                UnityEngine.GUI.Label(this.rectList, this.iUserEmailPage.ToString() + " - " + (this.iClickList + 1).ToString(), centerStyle);
                UnityEngine.GUI.color = oldColor;
                UnityEngine.GUI.Label(this.rectOfStr, TextManager.GetStr("of"), centerStyle);
            }
            UnityEngine.GUI.color = UnityEngine.Color.yellow;
            UnityEngine.GUI.Label(this.rectPage, this.iUserEmailPage.ToString(), centerStyle);
            UnityEngine.GUI.color = oldColor;
            UnityEngine.GUI.Label(this.rectPageStr, TextManager.GetStr("Emails"), centerStyle);
        }
        UnityEngine.GUI.EndGroup();
        UnityEngine.GUI.color = oldColor;
    }
    
    /// <summary>
    /// Draws the reading pane inside rectDataBack: sender, subject and date, then the body in a
    /// scroll view. The player tab adds four attachment slots, the taros amount and, through
    /// DoSubBut, the action buttons.
    /// </summary>
    private void OnSub()
    {
        UnityEngine.Color oldColor = UnityEngine.GUI.color;
        UnityEngine.GUIStyle backStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("emailsubback");
        UnityEngine.GUIStyle boxStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("emailsubbox");
        UnityEngine.GUIStyle centerStyle = new UnityEngine.GUIStyle(this.mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
        centerStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
        centerStyle.font = this.mInventoryManagerScript.FFGuiSkin.GetStyle("leftLabel").font;
        UnityEngine.GUIStyle leftStyle = new UnityEngine.GUIStyle(centerStyle);
        leftStyle.alignment = UnityEngine.TextAnchor.MiddleLeft;
        leftStyle.font = this.mInventoryManagerScript.FFGuiSkin.GetStyle("leftLabel").font;
        UnityEngine.GUI.BeginGroup(this.rectDataBack, backStyle);
        // The hover test always uses the guide-layout box, even on the player tab.
        this.bInArea = this.rectDataBoxGuideBack.Contains(UnityEngine.Event.current.mousePosition);
        if (this.bComEmail) {
            // With a selection, an empty slot frame is drawn first and the NPC portrait on top of
            // it in the same rect.
            if (this.iClickList > -1) {
                UnityEngine.GUI.Label(this.rectGuideIcon, new UnityEngine.GUIContent(this.mInventoryManagerScript.FFSlotEmpty.normal.background));
            }
            UnityEngine.GUI.Label(this.rectGuideIcon, new UnityEngine.GUIContent(this.npcIcon));
            int nodeIndex = this.iClickList + this.iCurGuideMailPage * 5;
            // Checks that a row is selected and its node exists before indexing the list, since
            // the node list can shrink between the click and the draw.
            bool hasNode = this.iClickList > -1 && nodeIndex < this.emailManager.EmailNodeList.Count;
            if (hasNode && this.emailManager.EmailNodeList[nodeIndex].iMode == 1) {
                string text = this.GetNpcName(this.emailManager.EmailNodeList[nodeIndex].Mission.m_iSTMessageSendNPC);
                if (text != null) {
                    UnityEngine.GUI.color = UnityEngine.Color.yellow;
                    // Header labels are shifted right by the icon width (79) to clear the
                    // portrait.
                    UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectFrom.x + this.rectGuideIcon.width, this.rectFrom.y, this.rectFrom.width, this.rectFrom.height), TextManager.GetStr("FROM") + ": ");
                    UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                    UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectFromName.x + this.rectGuideIcon.width, this.rectFromName.y, this.rectFromName.width, this.rectFromName.height), text, leftStyle);
                }
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                text = TextManager.GetStr("SUBJECT") + ": ";
                UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectSubject.x + this.rectGuideIcon.width, this.rectSubject.y, this.rectSubject.width, this.rectSubject.height), text);
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                text = this.GetMissionStr(this.emailManager.EmailNodeList[nodeIndex].Mission.m_iHMissionName);
                UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectSubjectName.x + this.rectGuideIcon.width, this.rectSubjectName.y, this.rectSubjectName.width, this.rectSubjectName.height), text, leftStyle);
            }
            else if (hasNode && this.emailManager.EmailNodeList[nodeIndex].iMode == 2) {
                string text = this.GetNpcName(this.GuideNpcNum[this.ownstatus.iGuide - 1]);
                if (text != null) {
                    UnityEngine.GUI.color = UnityEngine.Color.yellow;
                    UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectFrom.x + this.rectGuideIcon.width, this.rectFrom.y, this.rectFrom.width, this.rectFrom.height), TextManager.GetStr("FROM") + ": ");
                    UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                    UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectFromName.x + this.rectGuideIcon.width, this.rectFromName.y, this.rectFromName.width, this.rectFromName.height), text, leftStyle);
                }
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                text = TextManager.GetStr("SUBJECT") + ": ";
                UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectSubject.x + this.rectGuideIcon.width, this.rectSubject.y, this.rectSubject.width, this.rectSubject.height), text);
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                text = this.GetMissionStr(this.emailManager.EmailNodeList[nodeIndex].Mission.m_iHMissionName);
                UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectSubjectName.x + this.rectGuideIcon.width, this.rectSubjectName.y, this.rectSubjectName.width, this.rectSubjectName.height), text, leftStyle);
                // The guide-mail note is shown only for mode 2 nodes.
                UnityEngine.GUI.Label(this.rectNote, TextManager.GetStr("Note: Guide emails are automatically deleted after the related mission is complete."), leftStyle);
            }
            if (this.iClickList > -1) {
                UnityEngine.GUI.Label(this.rectDataBoxGuide, "", boxStyle);
                UnityEngine.GUILayout.BeginArea(this.rectDataBoxGuideBack);
                // Adjusts wheel input before the scroll view reads it. This scroll view and the
                // player one share vSubScrollPos.
                PriteLioScrollWheel.Normalize();
                this.vSubScrollPos = UnityEngine.GUILayout.BeginScrollView(this.vSubScrollPos, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Height(this.rectDataBoxGuideBack.height) });
                UnityEngine.Color textColor = UnityEngine.GUI.color;
                UnityEngine.GUI.color = new UnityEngine.Color(0.1f, 0.1f, 0.1f);
                UnityEngine.GUILayout.Label(this.strSubjectData, new UnityEngine.GUILayoutOption[0]);
                UnityEngine.GUI.color = textColor;
                UnityEngine.GUILayout.EndScrollView();
                UnityEngine.GUILayout.EndArea();
            }
            else {
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                UnityEngine.GUI.Label(this.rectDataBoxGuideBack, TextManager.GetStr("There is no message selected."), centerStyle);
            }
        }
        else {
            // Header for the selected player mail. It reads userEmail[iClickList], so it relies on
            // SetUserEmail having selected a row whenever mail exists.
            if (this.iUserMailNums > 0) {
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                string text = TextManager.GetStr("FROM") + ": ";
                UnityEngine.GUI.Label(this.rectFrom, text);
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                text = this.userEmail[this.iClickList].szFirstName;
                foreach (sBuddyBaseInfo buddy in this.buddyList) {
                    if (buddy.iPCUID > 0 && buddy.iPCUID == this.userEmail[this.iClickList].iFromPCUID && buddy.iNameCheckFlag != 1) {
                        text = TextManager.GetStr("Player") + " " + buddy.iPCUID.ToString();
                    }
                }
                UnityEngine.GUI.Label(this.rectFromName, text, leftStyle);
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                text = TextManager.GetStr("Subject") + ": ";
                UnityEngine.GUI.Label(this.rectSubject, text);
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                text = this.userEmail[this.iClickList].szSubject;
                if (this.mInventoryManagerScript.baseStatus.CheckSpecialState(64)) {
                    text = TextManager.GetStr("Text Unavailable");
                }
                UnityEngine.GUI.Label(this.rectSubjectName, text, leftStyle);
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
                text = TextManager.GetStr("RECEIVED") + ": ";
                UnityEngine.GUI.Label(this.rectReceived, text);
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                text = this.GetDate(this.userEmail[this.iClickList].SendTime);
                UnityEngine.GUI.Label(this.rectReceivedDay, text, leftStyle);
            }
            UnityEngine.GUI.color = UnityEngine.Color.white;
            // The attachment area shows only once a read response has arrived for a mail that has
            // an index or carries taros.
            if (this.iUserMailNums > 0 && this.bReadEmail && (this.emailsucc.iEmailIndex > 0 || this.emailsucc.iCash > 0)) {
                // Right mouse release: the four slot buttons are created only during this check. A
                // hit on a slot that holds an item asks for one free inventory slot and, if the
                // result is 0 or more, requests that the one-based attachment slot s+1 be moved
                // there.
                if (UnityEngine.Input.GetMouseButtonUp(1)) {
                    Logger.Log("Input.GetMouseButtonUp");
                    for (int s = 0; s < 4; s++) {
                        if (!UnityEngine.GUI.Button(new UnityEngine.Rect(this.rectItemBox.x + this.rectItemBox.width * s, this.rectItemBox.y, this.rectItemBox.width, this.rectItemBox.height), "", this.mInventoryManagerScript.FFGuiSkin.button)) {
                            continue;
                        }
                        Logger.Log("Input.GetMouseButtonUp1 " + s.ToString());
                        if (this.emailsucc.aItem[s].iID > 0) {
                            Logger.Log("Input.GetMouseButtonUp2 " + s.ToString());
                            CnEvent slotEvent = new CnEvent(5, 16, 6);
                            CnEvent.SendEvent(slotEvent, new object[] { 1, 0 });
                            // The free-slot query returns a slot index, with a negative value
                            // meaning none.
                            int freeSlot = (int)slotEvent[0];
                            if (freeSlot >= 0) {
                                Logger.Log("Input.GetMouseButtonUp3 " + s.ToString());
                                slotEvent = new CnEvent(2, 3, 6);
                                if (!this.bDownButton) {
                                    CnEvent.SendEvent(slotEvent, new object[] { s + 1, freeSlot, null });
                                }
                                this.bDownButton = true;
                            }
                        }
                    }
                }
                UnityEngine.GUI.color = UnityEngine.Color.white;
                bool hasItem = false;
                for (int slot = 0; slot < 4; slot++) {
                    UnityEngine.Rect slotRect = new UnityEngine.Rect(this.rectItemBox.x + this.rectItemBox.width * slot, this.rectItemBox.y, this.rectItemBox.width, this.rectItemBox.height);
                    // Attachment slot n on screen shows the inventory entry with slot type 14 and
                    // SlotID n+1, matching the one-based number sent on take.
                    Models.PlayerInventoryItem item = this.mInventoryManagerScript.PlayerInventoryList.Find(pii => pii.iSlotType == 14 && pii.SlotID == slot + 1);
                    if (item != null) {
                        UnityEngine.GUIStyle slotStyle = this.mInventoryManagerScript.FFSlot;
                        // Item types up to 6, plus vehicles, get the red style when the player
                        // cannot equip them.
                        if ((int)item.ItemType <= 6 || item.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle) {
                            if (!this.mInventoryManagerScript.EnableEquip((int)item.ItemType, item.iID, item.iOpt)) {
                                slotStyle = this.mInventoryManagerScript.redItemBox;
                            }
                        }
                        // The entry being dragged from this slot is drawn at half alpha and passed
                        // as not draggable until the drag ends.
                        bool dragging = this.mInventoryManagerScript.mDraggedControlID > 0 && this.mInventoryManagerScript.mActiveDragItem.SlotID == slot;
                        if (dragging) {
                            UnityEngine.GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f);
                        }
                        this.mInventoryManagerScript.DragButton(slotRect, new UnityEngine.GUIContent(item.icon), slotStyle, item, true, !dragging, InventoryManagerScript.sItemType.eItemType_General, false, false);
                        if ((int)item.ItemType < 4) {
                            // For item types below 4, iOpt packs two 16-bit fields: the upper half
                            // is the combine level and the lower half the enchant value. iOpt
                            // 0x00030004 gives combine 3 and enchant 4, and enchant is shown as
                            // "+3", one less than its stored value.
                            short combineLevel = (short)(item.iOpt >> 16 & 65535);
                            if (localized.combine == eCombine.Enable && combineLevel > 0) {
                                UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectItemBox.x + this.rectItemBox.width * slot + 36f, this.rectItemBox.y + 36f, 26f, 26f), "", "combi");
                            }
                            if (localized.korEnchant == eKorEnchant.Enable && (item.iOpt & 65535) > 1) {
                                int enchant = item.iOpt & 65535;
                                enchant--;
                                UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectItemBox.x + this.rectItemBox.width * slot, this.rectItemBox.y + 55f, 25f, 12f), "+" + enchant.ToString(), "enchantlevel");
                            }
                        }
                        if (dragging) {
                            UnityEngine.GUI.color = new UnityEngine.Color(1f, 1f, 1f);
                        }
                        // General items print their raw iOpt value in the slot's corner.
                        if (item.ItemType == InventoryManagerScript.sItemType.eItemType_General) {
                            UnityEngine.GUI.Label(new UnityEngine.Rect(this.rectItemBox.x + this.rectItemBox.width * slot + 5f, this.rectItemBox.y + 5f, this.rectItemBox.width, this.rectItemBox.height), item.iOpt.ToString());
                        }
                        hasItem = true;
                    }
                    else if (this.mInventoryManagerScript.mDraggedControlID > 0) {
                        UnityEngine.GUI.backgroundColor = new UnityEngine.Color(0.7f, 0.7f, 0.7f);
                        this.mInventoryManagerScript.DragButton(slotRect, new UnityEngine.GUIContent(""), this.mInventoryManagerScript.FFSlotEmpty, new Models.PlayerInventoryItem(14, slot, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, false, InventoryManagerScript.sItemType.eItemType_General, false, false);
                        UnityEngine.GUI.backgroundColor = new UnityEngine.Color(1f, 1f, 1f);
                    }
                    else {
                        this.mInventoryManagerScript.DragButton(slotRect, new UnityEngine.GUIContent(""), this.mInventoryManagerScript.FFSlotEmpty, new Models.PlayerInventoryItem(14, slot, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, false, InventoryManagerScript.sItemType.eItemType_General, false, false);
                    }
                }
                UnityEngine.GUI.Label(this.rectTaros, TextManager.GetStr("TAROS") + " : " + this.emailsucc.iCash.ToString());
                // Once the shown read mail has no items left in its slots and no taros, the
                // selected slot's clip flag is cleared so the list stops showing the clip icon.
                if (this.userEmail[this.iClickList].iItemCandyFlag > 0 && this.emailsucc.iEmailIndex == this.userEmail[this.iClickList].iEmailIndex && !hasItem && this.emailsucc.iCash == 0) {
                    Logger.Log("bitem icash " + hasItem.ToString() + " " + this.emailsucc.iCash.ToString());
                    this.userEmail[this.iClickList].iItemCandyFlag = 0;
                }
                UnityEngine.GUI.Label(this.rectDataBoxGuide2, "", boxStyle);
                UnityEngine.GUILayout.BeginArea(this.rectDataBoxGuideBack2);
                PriteLioScrollWheel.Normalize();
                // Width is fixed here as well as height, so long text wraps or scrolls inside the
                // box instead of widening the layout.
                this.vSubScrollPos = UnityEngine.GUILayout.BeginScrollView(this.vSubScrollPos, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(this.rectDataBoxGuideBack2.width), UnityEngine.GUILayout.Height(this.rectDataBoxGuideBack2.height) });
                string content = this.strSubjectData;
                if (this.mInventoryManagerScript.baseStatus.CheckSpecialState(64)) {
                    content = TextManager.GetStr("Text Unavailable");
                }
                UnityEngine.Color textColor = UnityEngine.GUI.color;
                UnityEngine.GUI.color = new UnityEngine.Color(0.1f, 0.1f, 0.1f);
                // A TextArea shows the body, so the text can be selected and edited on screen, but
                // the edit is discarded because the return value is not stored.
                UnityEngine.GUILayout.TextArea(content, new UnityEngine.GUILayoutOption[0]);
                UnityEngine.GUI.color = textColor;
                UnityEngine.GUILayout.EndScrollView();
                UnityEngine.GUILayout.EndArea();
            }
            else {
                oldColor = UnityEngine.GUI.color;
                UnityEngine.GUI.color = new UnityEngine.Color(0.8f, 1f, 1f);
                UnityEngine.GUI.Label(this.rectDataBoxGuideBack, TextManager.GetStr("There is no message selected."), centerStyle);
            }
        }
        // Restores the tint before the action buttons. DoSubBut runs inside the rectDataBack
        // group, so its rects are relative to the reading pane.
        UnityEngine.GUI.color = oldColor;
        this.DoSubBut();
        UnityEngine.GUI.EndGroup();
    }
    
    /// <summary>
    /// Switches to the guide tab at page 0. It clears the body, sends event (2, 3, 1) without the
    /// once-per-frame guard, and selects row 0, which recomputes the paging flags through
    /// ClickComEmail.
    /// </summary>
    public void ComEmail()
    {
        this.strSubjectData = "";
        this.iClickList = 0;
        this.iCurGuideMailPage = 0;
        this.bNext = false;
        this.bPrev = false;
        CnEvent.SendEvent(new CnEvent(2, 3, 1));
        this.bComEmail = true;
        this.iClickList = 0;
        this.OnClick(0);
    }
    
    /// <summary>
    /// Draws the tab strip and paging buttons for the active tab and handles tab switches. Each tab
    /// label is drawn twice, the second time in black when hovered, so the label text sits over the
    /// tab textures.
    /// </summary>
    private void DoListBut()
    {
        UnityEngine.Color oldColor = UnityEngine.GUI.color;
        UnityEngine.GUIStyle tabStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");
        UnityEngine.GUIStyle prevStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("mailprevbut");
        UnityEngine.GUIStyle nextStyle = this.mInventoryManagerScript.FFGuiSkin.GetStyle("mailnextbut");
        if (this.bComEmail) {
            if (this.rectPlayerTabBut.Contains(UnityEngine.Event.current.mousePosition)) {
                UnityEngine.GUI.DrawTexture(this.rectPlayerTab, this.textUserButOver);
            }
            else {
                UnityEngine.GUI.DrawTexture(this.rectPlayerTab, this.textUserBut);
            }
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0f, 0f, this.rectListBack.width, this.rectListBack.height), this.textEmailList);
            // Switching to the player tab asks for page 1 through event (2, 3, 2) with a
            // signed-byte page number. bPrev and bNext stay false until SetUserEmail delivers that
            // page.
            if (UnityEngine.GUI.Button(this.rectPlayerTabBut, TextManager.GetStr("PLAYER EMAIL"), tabStyle)) {
                if (this.bComEmail) {
                    this.strSubjectData = "";
                    this.iClickList = 0;
                    this.iUserEmailPage = 1;
                    this.bPrev = false;
                    this.bNext = false;
                    CnEvent pageEvent = new CnEvent(2, 3, 2);
                    if (!this.bDownButton) {
                        CnEvent.SendEvent(pageEvent, new object[] { (sbyte)this.iUserEmailPage });
                    }
                    this.bDownButton = true;
                }
                SoundUtil.Playsound("Tab_Click01");
                this.bComEmail = false;
                // The buddy cache is rebuilt on each switch to the player tab, keeping only
                // entries with a positive iPCUID, and OnList and OnSub use it to rename senders.
                this.buddyList.Clear();
                sBuddyBaseInfo[] buddies = (GlobalManager.GetManager(14).GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager).m_sBuddyList;
                for (int i = 0; i < buddies.Length; i++) {
                    sBuddyBaseInfo buddy = buddies[i];
                    if (buddy.iPCUID > 0) {
                        this.buddyList.Add(buddy);
                    }
                }
            }
            if (this.bPrev) {
                if (UnityEngine.GUI.Button(this.rectPrevBut, TextManager.GetStr("PREVIOUS") + " 5", prevStyle)) {
                    // The guide page is clamped at 0. OnClick(0) then recomputes bPrev and bNext
                    // for the new page through ClickComEmail.
                    this.iCurGuideMailPage--;
                    if (this.iCurGuideMailPage < 0) {
                        this.iCurGuideMailPage = 0;
                    }
                    this.OnClick(0);
                }
            }
            else {
                // A disabled copy of the button is drawn so the layout stays fixed, and the
                // previous enabled state is restored after it, so a window-wide disable still
                // holds.
                bool enabled = UnityEngine.GUI.enabled;
                UnityEngine.GUI.enabled = false;
                UnityEngine.GUI.Button(this.rectPrevBut, TextManager.GetStr("PREVIOUS") + " 5", prevStyle);
                UnityEngine.GUI.enabled = enabled;
            }
            if (this.bNext) {
                if (UnityEngine.GUI.Button(this.rectNextBut, TextManager.GetStr("NEXT") + " 5", nextStyle)) {
                    // There is no upper clamp here. NEXT is enabled only while a later page
                    // exists, and ClickComEmail deselects if the page turns out to be empty.
                    this.iCurGuideMailPage++;
                    this.OnClick(0);
                }
            }
            else {
                bool enabled = UnityEngine.GUI.enabled;
                UnityEngine.GUI.enabled = false;
                UnityEngine.GUI.Button(this.rectNextBut, TextManager.GetStr("NEXT") + " 5", nextStyle);
                UnityEngine.GUI.enabled = enabled;
            }
            UnityEngine.GUI.Button(this.rectGuideTabBut, TextManager.GetStr("GUIDE EMAIL"), tabStyle);
            if (this.rectPlayerTabBut.Contains(UnityEngine.Event.current.mousePosition)) {
                UnityEngine.GUI.color = UnityEngine.Color.black;
                UnityEngine.GUI.Button(this.rectPlayerTabBut, TextManager.GetStr("PLAYER EMAIL"), tabStyle);
                UnityEngine.GUI.color = oldColor;
                return;
            }
            UnityEngine.GUI.Button(this.rectPlayerTabBut, TextManager.GetStr("PLAYER EMAIL"), tabStyle);
            return;
        }
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0f, 0f, this.rectListBack.width, this.rectListBack.height), this.textEmailList);
        if (this.rectGuideTabBut.Contains(UnityEngine.Event.current.mousePosition)) {
            UnityEngine.GUI.DrawTexture(this.rectGuideTab, this.textGuideButOver);
        }
        else {
            UnityEngine.GUI.DrawTexture(this.rectGuideTab, this.textGuideBut);
        }
        UnityEngine.GUI.DrawTexture(this.rectGuideTabBack, this.textUserTabBack);
        // Going back to the guide tab resets it through ComEmail. The click sound plays even when
        // the tab is already active.
        if (UnityEngine.GUI.Button(this.rectGuideTabBut, TextManager.GetStr("GUIDE EMAIL"), tabStyle)) {
            if (!this.bComEmail) {
                this.ComEmail();
            }
            SoundUtil.Playsound("Tab_Click01");
        }
        if (this.bPrev) {
            if (UnityEngine.GUI.Button(this.rectPrevBut, TextManager.GetStr("PREVIOUS") + " 5", prevStyle)) {
                // Player pages are clamped to 1 to 4 and requested from the server. The list
                // changes only when SetUserEmail arrives, which also recomputes the paging flags.
                this.iUserEmailPage--;
                if (this.iUserEmailPage < 1) {
                    this.iUserEmailPage = 1;
                }
                CnEvent pageEvent = new CnEvent(2, 3, 2);
                if (!this.bDownButton) {
                    CnEvent.SendEvent(pageEvent, new object[] { (sbyte)this.iUserEmailPage });
                }
                this.bDownButton = true;
            }
        }
        else {
            bool enabled = UnityEngine.GUI.enabled;
            UnityEngine.GUI.enabled = false;
            UnityEngine.GUI.Button(this.rectPrevBut, TextManager.GetStr("PREVIOUS") + " 5", prevStyle);
            UnityEngine.GUI.enabled = enabled;
        }
        if (this.bNext) {
            if (UnityEngine.GUI.Button(this.rectNextBut, TextManager.GetStr("NEXT") + " 5", nextStyle)) {
                this.iUserEmailPage++;
                if (this.iUserEmailPage > 4) {
                    this.iUserEmailPage = 4;
                }
                CnEvent pageEvent = new CnEvent(2, 3, 2);
                if (!this.bDownButton) {
                    CnEvent.SendEvent(pageEvent, new object[] { (sbyte)this.iUserEmailPage });
                }
                this.bDownButton = true;
            }
        }
        else {
            bool enabled = UnityEngine.GUI.enabled;
            UnityEngine.GUI.enabled = false;
            UnityEngine.GUI.Button(this.rectNextBut, TextManager.GetStr("NEXT") + " 5", nextStyle);
            UnityEngine.GUI.enabled = enabled;
        }
        UnityEngine.GUI.Button(this.rectPlayerTabBut, TextManager.GetStr("PLAYER EMAIL"), tabStyle);
        if (this.rectGuideTabBut.Contains(UnityEngine.Event.current.mousePosition)) {
            UnityEngine.GUI.color = UnityEngine.Color.black;
            UnityEngine.GUI.Button(this.rectGuideTabBut, TextManager.GetStr("GUIDE EMAIL"), tabStyle);
            UnityEngine.GUI.color = oldColor;
            return;
        }
        UnityEngine.GUI.Button(this.rectGuideTabBut, TextManager.GetStr("GUIDE EMAIL"), tabStyle);
    }
    
    /// <summary>
    /// Draws the player-tab action buttons; on the guide tab it returns after building styles. Each
    /// action needs a read response for the mail (bReadEmail and a positive read index), except
    /// Accept All Items, which checks the read attachments instead.
    /// </summary>
    private void DoSubBut()
    {
        UnityEngine.GUIStyle redButton = this.mInventoryManagerScript.FFGuiSkin.GetStyle("RedButton");
        UnityEngine.GUIStyle buttonStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.button);
        buttonStyle.font = UnityEngine.GUI.skin.label.font;
        UnityEngine.GUIStyle redStyle = new UnityEngine.GUIStyle(redButton);
        redStyle.font = UnityEngine.GUI.skin.label.font;
        if (this.bComEmail) {
            return;
        }
        
        int itemCount = 0;
        // Remove Buddy sends the selected slot's first and last names, which may differ from the
        // mail that was read if the selection moved before the read response arrived.
        if (this.iUserMailNums > 0 && UnityEngine.GUI.Button(this.rectDeleteBuddyBut, TextManager.GetStr("REMOVE BUDDY"), redStyle)) {
            if (this.bReadEmail && this.emailsucc.iEmailIndex > 0) {
                CnEvent removeEvent = new CnEvent(2, 3, 5);
                if (!this.bDownButton) {
                    CnEvent.SendEvent(removeEvent, new object[] { this.userEmail[this.iClickList].szFirstName, this.userEmail[this.iClickList].szLastName });
                }
                this.bDownButton = true;
                SoundUtil.ButtonSound();
            }
            else {
                SoundUtil.ButtonSound();
            }
        }
        // The accept buttons also appear when the page has no mail but a read response with taros
        // remains.
        if (this.iUserMailNums > 0 || this.bReadEmail && this.emailsucc.iCash > 0) {
            if (UnityEngine.GUI.Button(this.rectAllItemBut, TextManager.GetStr("ACCEPT ALL ITEMS"), buttonStyle)) {
                sItemBase[] items = this.emailsucc.aItem;
                // Counts the attachments with a positive id in the last read response. Zero shows
                // system message 179.
                for (int i = 0; i < items.Length; i++) {
                    if (items[i].iID > 0) {
                        itemCount++;
                    }
                }
                if (itemCount > 0) {
                    CnEvent slotEvent = new CnEvent(5, 16, 5);
                    CnEvent.SendEvent(slotEvent, new object[] { 1, 0 });
                    // The free-slot query returns a count in slot 0 and a list of free slots in
                    // slot 1. The take-all request is sent only when the count covers every
                    // attachment; otherwise system message 178 is shown.
                    if ((int)slotEvent[0] >= itemCount) {
                        System.Collections.ArrayList freeSlots = (System.Collections.ArrayList)slotEvent[1];
                        slotEvent = new CnEvent(2, 3, 6);
                        if (!this.bDownButton) {
                            // The take-all request passes −1 in the argument where the single-take
                            // path passes a one-based slot number, and the free-slot list as the
                            // third argument.
                            CnEvent.SendEvent(slotEvent, new object[] { -1, 0, freeSlots });
                        }
                        this.bDownButton = true;
                    }
                    else {
                        cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 178, "", "", null);
                    }
                }
                else {
                    cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 179, "", "", null);
                }
                SoundUtil.ButtonSound();
            }
            if (UnityEngine.GUI.Button(this.rectTarosBut, TextManager.GetStr("ACCEPT TAROS"), buttonStyle)) {
                if (this.bReadEmail && this.emailsucc.iEmailIndex > 0 && this.emailsucc.iCash > 0) {
                    CnEvent cashEvent = new CnEvent(2, 3, 7);
                    if (!this.bDownButton) {
                        CnEvent.SendEvent(cashEvent);
                    }
                    this.bDownButton = true;
                }
                SoundUtil.ButtonSound();
            }
        }
        if (this.iUserMailNums > 0 && UnityEngine.GUI.Button(this.rectDeleteEmailBut, TextManager.GetStr("DELETE"), redStyle)) {
            Logger.Log("Delete Mail 1");
            if (this.bReadEmail && this.emailsucc.iEmailIndex > 0) {
                Logger.Log("Delete Mail 2");
                CnEvent deleteEvent = new CnEvent(2, 3, 8);
                if (!this.bDownButton) {
                    CnEvent.SendEvent(deleteEvent);
                }
                this.bDownButton = true;
                SoundUtil.ButtonSound();
            }
            else {
                SoundUtil.ButtonSound();
            }
        }
        // Reply is drawn only when the page holds mail. It replies to the slot whose index matches
        // the read response, not to the current selection, so it follows the mail whose body is
        // shown.
        if (this.iUserMailNums <= 0 || !UnityEngine.GUI.Button(this.rectReplyBut, TextManager.GetStr("REPLY"), buttonStyle)) {
            return;
        }
        if (this.bReadEmail && this.emailsucc.iEmailIndex > 0) {
            for (int i = 0; i < 5; i++) {
                if (this.userEmail[i].iEmailIndex == this.emailsucc.iEmailIndex) {
                    CnEvent replyEvent = new CnEvent(2, 3, 9);
                    if (!this.bDownButton) {
                        CnEvent.SendEvent(replyEvent, new object[] { this.userEmail[i].iFromPCUID, this.userEmail[i].szFirstName });
                    }
                    this.bDownButton = true;
                    break;
                }
            }
        }
        SoundUtil.ButtonSound();
    }
    
    /// <summary>
    /// Scrolls both reading panes by a wheel delta clamped to ±30 per call. The value is
    /// subtracted, so a positive delta moves the view up.
    /// </summary>
    public void Scroll(float fVal)
    {
        fVal = UnityEngine.Mathf.Clamp(fVal, -30f, 30f);
        this.vSubScrollPos.y = this.vSubScrollPos.y - fVal;
        this.vSubScrollPos2.y = this.vSubScrollPos2.y - fVal;
    }
    
    /// <summary>
    /// Field defaults set before Unity deserializes the component and before Start. Start then
    /// replaces many of these rects with its own values.
    /// </summary>
    public Panel_EmailList()
    {
        this.userEmail = new sEmailInfo[5];
        this.strSubjectData = "";
        this.rectEmail = new UnityEngine.Rect(0f, 0f, 567f, 634f);
        this.rectEmailRect = new UnityEngine.Rect(6f, 3f, 561f, 631f);
        this.rectNewEmailBut = new UnityEngine.Rect(390f, 0f, 160f, 25f);
        this.rectPlayerTabBut = new UnityEngine.Rect(180f, 20f, 135f, 15f);
        this.rectPlayerTab = new UnityEngine.Rect(146f, 15f, 209f, 29f);
        this.rectGuideTabBut = new UnityEngine.Rect(13f, 20f, 130f, 15f);
        this.rectGuideTab = new UnityEngine.Rect(0f, 15f, 181f, 25f);
        this.rectGuideTabBack = new UnityEngine.Rect(0f, 15f, 343f, 19f);
        this.rectFromTitle = new UnityEngine.Rect(1f, 36f, 203f, 20f);
        this.rectSubjectTitle = new UnityEngine.Rect(204f, 36f, 219f, 20f);
        this.rectDateTitle = new UnityEngine.Rect(421f, 36f, 100f, 20f);
        this.rectClipTitle = new UnityEngine.Rect(522f, 36f, 35f, 20f);
        this.rectFromBox = new UnityEngine.Rect(1f, 58f, 203f, 28f);
        this.rectSubjectBox = new UnityEngine.Rect(204f, 58f, 219f, 28f);
        this.rectDateBox = new UnityEngine.Rect(421f, 58f, 100f, 28f);
        this.rectClipBox = new UnityEngine.Rect(522f, 58f, 35f, 28f);
        this.rectFromSort = new UnityEngine.Rect(187f, 40f, 11f, 7f);
        this.rectFromSortBuf = new UnityEngine.Rect(1f, 36f, 203f, 20f);
        this.rectPrevBut = new UnityEngine.Rect(10f, 204f, 120f, 20f);
        this.rectNextBut = new UnityEngine.Rect(430f, 204f, 120f, 20f);
        // rectClick is set only here; its width spans the row highlights and the empty-list
        // message, and its height of 23 is used five times for that message's area.
        this.rectPage = new UnityEngine.Rect(131f, 205f, 297f, 20f);
        this.rectClick = new UnityEngine.Rect(0f, 0f, 560f, 23f);
        this.bComEmail = true;
        this.vListScrollPos = UnityEngine.Vector2.zero;
        this.iUserEmailPage = 1;
        this.rectGuideIcon = new UnityEngine.Rect(10f, 10f, 79f, 68f);
        this.rectFrom = new UnityEngine.Rect(10f, 20f, 60f, 20f);
        this.rectSubject = new UnityEngine.Rect(10f, 45f, 80f, 20f);
        this.rectFromName = new UnityEngine.Rect(70f, 16f, 220f, 20f);
        this.rectSubjectName = new UnityEngine.Rect(95f, 42f, 200f, 20f);
        this.rectDataBoxGuide = new UnityEngine.Rect(10f, 82f, 538f, 238f);
        this.rectDataBoxGuide2 = new UnityEngine.Rect(10f, 82f, 538f, 157f);
        this.rectReceived = new UnityEngine.Rect(378f, 45f, 90f, 20f);
        this.rectReceivedDay = new UnityEngine.Rect(465f, 42f, 90f, 20f);
        this.rectDeleteBuddyBut = new UnityEngine.Rect(377f, 12f, 156f, 20f);
        this.rectDeleteEmailBut = new UnityEngine.Rect(10f, 342f, 152f, 26f);
        this.rectReplyBut = new UnityEngine.Rect(437f, 342f, 114f, 26f);
        this.rectItemBox = new UnityEngine.Rect(40f, 230f, 67f, 67f);
        this.rectAllItemBut = new UnityEngine.Rect(40f, 305f, 264f, 20f);
        this.rectTarosBut = new UnityEngine.Rect(324f, 305f, 205f, 20f);
        this.rectTaros = new UnityEngine.Rect(324f, 260f, 160f, 20f);
        this.vSubScrollPos = UnityEngine.Vector2.zero;
        this.vSubScrollPos2 = UnityEngine.Vector2.zero;
        this.dateCache = new System.Collections.Generic.Dictionary<sSYSTEMTIME, Panel_EmailList.DateCacheEntry>();
        // Each cached date string is reused for 5 seconds of Time.time.
        this.dateUpdInterval = 5f;
        this.buddyList = new System.Collections.Generic.List<sBuddyBaseInfo>();
        // Five guide NPC ids, one per guide number from 1 to 5.
        this.GuideNpcNum = new int[] { 707, 728, 731, 732, 1171 };
    }

    /// <summary>
    /// Cached relative-day string with the Time.time at which GetDate recomputes it.
    /// </summary>
    private class DateCacheEntry
    {
        public string CachedValue;
        public float NextUpdateTime;
    }
}
