/*
 * Draws an in-game GM panel with five tabs (item browser, mob browser, Terrafuser spawner, mail
 * composer and online player list) and two side windows that pick a mail attachment and a mail
 * recipient. The item and mob catalogues are read once from the client's tables into sorted master
 * lists. Filtered copies of those lists are rebuilt only when a search field, level bound, type
 * button or the unused-item set changes. Requests go out through PriteLioChat calls. The server's
 * answers for online players and unused items come back through the static Push methods, which
 * fill static state that the tabs read on every GUI pass. OnGUI places the windows, and DrawWindow
 * then hands off to the active tab.
 */
using System;
using System.Collections.Generic;
using Helpers;
using UnityEngine;

namespace PriteLio.GmItemGui
{
    public class GmItemGui : CnBehaviour
    {
        /// <summary>
        /// DrawTerrafuserTab looks this npc type up in the mob list to show its icon, name and
        /// level. The spawn itself goes to the server as a chat command and does not use this
        /// number.
        /// </summary>
        private const int TERRAFUSER_NPC_TYPE = 3316;

        /// <summary>
        /// Caps the item and mob grids only when no filter is set. As soon as any filter is active,
        /// every match is drawn.
        /// </summary>
        private const int MAX_SHOW = 200;
        /// <summary>
        /// Fixed cap for the attachment picker grid, which applies whether or not a search is
        /// typed. The same constant is also passed as the maximum length of the mail body field.
        /// </summary>
        private const int PICKER_MAX_SHOW = 60;
        /// <summary>
        /// The three window ids must differ from each other, because GUI.Window keys each window's
        /// drag and focus state by its id.
        /// </summary>
        private const int WINDOW_ID = 27953;
        private const int PICKER_WINDOW_ID = 27954;
        private const int ONLINE_WINDOW_ID = 27955;
        /// <summary>
        /// Slot width and gap decide how many icons fit per row. For example, the 560-wide main
        /// window gives (560 - 28) / 64 = 8.3, which truncates to 8.
        /// </summary>
        private const float SLOT_SIZE = 62f;
        private const float SLOT_GAP = 2f;

        /// <summary>
        /// The equipment tables that BuildList reads, one BuildEquip call per entry. General, quest
        /// and chest items are read separately.
        /// </summary>
        private static readonly int[] EQUIP_TYPES =
        {
            (int)InventoryManagerScript.sItemType.eItemType_Weapon,
            (int)InventoryManagerScript.sItemType.eItemType_Shirt,
            (int)InventoryManagerScript.sItemType.eItemType_Pants,
            (int)InventoryManagerScript.sItemType.eItemType_Shoes,
            (int)InventoryManagerScript.sItemType.eItemType_Hat,
            (int)InventoryManagerScript.sItemType.eItemType_Glass,
            (int)InventoryManagerScript.sItemType.eItemType_Back,
            (int)InventoryManagerScript.sItemType.eItemType_Vehicle,
        };

        /// <summary>
        /// Button captions for the type filter. DrawTypeButtons stores the clicked index in
        /// typeFilter, and RebuildFilterIfNeeded compares that index directly with Row.type.
        /// </summary>
        private static readonly string[] TYPE_NAMES =
        {
            "Weapon", "Shirt", "Pants", "Shoes", "Hat", "Glass", "Back", "General", "Quest", "Chest", "Vehicle",
        };

        /// <summary>
        /// One catalogue item. search holds the lowercased name for substring matching, and
        /// iconResolved records that the icon lookup already ran so later passes return the cached
        /// icon (which may be null).
        /// </summary>
        private class Row
        {
            public int type;
            public int id;
            public string name;
            public int level;
            public int rarity;
            public string search;
            public Texture2D icon;
            public bool iconResolved;
        }

        /// <summary>
        /// One catalogue mob. iconEl is the table's icon entry, kept so the texture can be resolved
        /// lazily on first draw.
        /// </summary>
        private class MobRow
        {
            public int npcType;
            public string name;
            public int level;
            public IconElement iconEl;
            public string search;
            public Texture2D icon;
            public bool iconResolved;
        }

        /// <summary>
        /// all and allMobs are the master lists, built once. filtered and filteredMobs are the
        /// views the grids draw, and they are cleared and refilled by the Rebuild methods.
        /// </summary>
        private readonly List<Row> all = new List<Row>();
        private readonly List<Row> filtered = new List<Row>();
        private readonly List<MobRow> allMobs = new List<MobRow>();
        private readonly List<MobRow> filteredMobs = new List<MobRow>();
        /// <summary>
        /// Set even when table reading threw partway, so a failed build is not retried on every
        /// open.
        /// </summary>
        private bool listBuilt;
        private bool mobListBuilt;

        /// <summary>
        /// Active tab index: 0 Item, 1 Mob, 2 Terrafuser, 3 Mail, 4 Online.
        /// </summary>
        private int tab;

        private string searchStr = "";
        private string minLevStr = "";
        private string maxLevStr = "";
        /// <summary>
        /// -1 means every type. Any other value is a TYPE_NAMES index.
        /// </summary>
        private int typeFilter = -1;
        private bool unusedOnly;
        /// <summary>
        /// The last* fields hold the inputs of the most recent filter rebuild. Setting lastSearch
        /// or lastMobSearch to null forces the next rebuild, because the live strings are never
        /// null once drawn.
        /// </summary>
        private string lastSearch;
        private string lastMin;
        private string lastMax;
        /// <summary>
        /// Starts at -2 so it never equals typeFilter's initial -1, which makes the first
        /// RebuildFilterIfNeeded call do real work.
        /// </summary>
        private int lastType = -2;
        private bool lastUnusedOnly;

        private string mobSearchStr = "";
        private string mobMinLevStr = "";
        private string mobMaxLevStr = "";
        /// <summary>
        /// Kept as text and parsed with a clamp of 1 to 100 when a mob slot is clicked.
        /// </summary>
        private string mobCountStr = "1";
        private string lastMobSearch;
        private string lastMobMin;
        private string lastMobMax;

        // Terrafuser tab. The level goes to the server through chat.
        private static readonly int[] TF_QUICK_LEVELS = { 4, 8, 12, 16, 20, 24, 28, 32, 36 };
        /// <summary>
        /// The level field accepts two characters and the count field one. Spawn clamps the parsed
        /// values to 1..99 and 1..5.
        /// </summary>
        private string tfLevelStr = "10";
        private string tfCountStr = "1";
        /// <summary>
        /// Cached Terrafuser row. It stays null until the mob list holds TERRAFUSER_NPC_TYPE, so
        /// the lookup repeats on each draw until then.
        /// </summary>
        private MobRow tfRow;

        // Online players tab.
        private class OnlineRow
        {
            public int id;
            public string name;
            public int level;
            public bool gm;
            public int mapNum;
            public int x;
            public int y;
            public int z;
            public string search;
        }

        /// <summary>
        /// Static, so the data pushed in by PushOnlineList is shared by every panel instance. Each
        /// push replaces the whole list.
        /// </summary>
        private static readonly List<OnlineRow> onlineRows = new List<OnlineRow>();
        /// <summary>
        /// Cleared by RequestOnlineList and set by PushOnlineList. While it is false, both online
        /// views show "Asking the server..." instead of rows.
        /// </summary>
        private static bool onlineReceived;
        private static DateTime onlineStamp = DateTime.Now;

        // Unused item set, from /gmunused. The panel asks for it only when someone checks "Unused only",
        // and a new answer dirties the item filter.
        private static readonly Dictionary<long, bool> unusedSet = new Dictionary<long, bool>();
        /// <summary>
        /// unusedReceived means at least one complete answer has arrived. unusedPending runs from a
        /// request until a complete answer. unusedGot counts entries across the packets of the
        /// current answer.
        /// </summary>
        private static bool unusedReceived;
        private static bool unusedPending;
        /// <summary>
        /// Bumped once per completed answer. RebuildFilterIfNeeded compares it with
        /// lastUnusedVersion (which starts at -1), so a new answer refilters the grid even when no
        /// field changed.
        /// </summary>
        private static int unusedVersion;
        private static int unusedGot;
        private static DateTime unusedStamp = DateTime.Now;
        private int lastUnusedVersion = -1;

        /// <summary>
        /// Packs type into the high 32 bits and id into the low 32 bits. For example, type 2 and id
        /// 5 give 0x0000000200000005. Casting id to uint keeps a negative id from sign-extending
        /// over the type bits.
        /// </summary>
        private static long UnusedKey(int type, int id)
        {
            return ((long)type << 32) | (uint)id;
        }

        /// <summary>
        /// Receives one packet of the unused-item answer. A packet with offset 0 or below starts a
        /// new answer, and later packets add to it. For example, a total of 250 sent as 100, 100
        /// and 50 completes on the third packet, when unusedGot reaches 250. A first packet with
        /// total 0 completes at once with an empty set. Duplicate entries still add to unusedGot
        /// but keep a single key.
        /// </summary>
        public static void PushUnusedList(sGmUnusedItem[] entries, int total, int offset, int count)
        {
            if (entries == null) return;
            // Clamps count to the array so a bad count cannot index past the entries.
            if (count < 0) count = 0;
            if (count > entries.Length) count = entries.Length;
            if (offset <= 0)
            {
                // Only the first packet of an answer clears the set.
                unusedSet.Clear();
                unusedGot = 0;
            }
            for (int i = 0; i < count; i++)
                unusedSet[UnusedKey(entries[i].iType, entries[i].iID)] = true;
            unusedGot += count;
            if (unusedGot >= total)
            {
                unusedReceived = true;
                unusedPending = false;
                unusedVersion++;
                unusedStamp = DateTime.Now;
            }
        }

        /// <summary>
        /// Only marks the request as pending. The answer arrives later through PushUnusedList, and
        /// unusedReceived and the old set stay as they are until then.
        /// </summary>
        private void RequestUnusedList()
        {
            unusedPending = true;
            PriteLioChat.GmSendCommand("/gmunused", false);
        }

        /// <summary>
        /// Replaces the online list with the server's answer, clamping count to the array length. A
        /// name is "first last" when the last name is non-empty, the first name alone otherwise,
        /// and "Player &lt;id&gt;" when both are empty.
        /// </summary>
        public static void PushOnlineList(sGmOnlinePlayer[] entries, int count)
        {
            if (entries == null) return;
            if (count < 0) count = 0;
            if (count > entries.Length) count = entries.Length;
            onlineRows.Clear();
            for (int i = 0; i < count; i++)
            {
                string first = entries[i].szFirstName ?? "";
                string last = entries[i].szLastName ?? "";
                string name = last.Length > 0 ? first + " " + last : first;
                if (name.Length == 0) name = "Player " + entries[i].iID;

                OnlineRow r = new OnlineRow();
                r.id = entries[i].iID;
                r.name = name;
                r.level = entries[i].iLevel;
                // Rows with an account level of 30 or below are shown with a "(GM)" prefix.
                r.gm = entries[i].iAccountLevel <= 30;
                r.mapNum = entries[i].iMapNum;
                r.x = entries[i].iX;
                r.y = entries[i].iY;
                r.z = entries[i].iZ;
                // Lowercased once here so the per-frame search in MatchesOnline only has to do a
                // substring check.
                r.search = name.ToLower();
                onlineRows.Add(r);
            }
            onlineReceived = true;
            onlineStamp = DateTime.Now;
        }

        private Vector2 scroll;
        private Vector2 mobScroll;
        /// <summary>
        /// Size is fixed at 560 by 620. OnGUI centres the position once, and the drawn rows derive
        /// their per-row counts and scroll heights from this rect.
        /// </summary>
        private Rect windowRect = new Rect(0, 0, 560f, 620f);
        /// <summary>
        /// Time of the last handled Escape press, used by HandleEsc to ignore repeats within 0.15
        /// seconds.
        /// </summary>
        private DateTime lastEsc = DateTime.Now;

        // Inventory-style picker that fills the mail attachment from the client item tables.
        private bool mailConfirm;
        private bool pickerOpen;
        private string pickerSearch = "";
        private string lastPickerSearch;
        private readonly List<Row> pickerFiltered = new List<Row>();
        private Vector2 pickerScroll;
        private Rect pickerRect = new Rect(0, 0, 300f, 380f);
        /// <summary>
        /// Each side window is positioned only once, the first time it opens. After that, the
        /// position the user dragged it to is kept.
        /// </summary>
        private bool pickerPosInit;

        // Online player picker for the mail target, mirrors the mail item list so it takes the same place.
        private bool onlinePickerOpen;
        private bool onlinePosInit;
        private string onlineSearch = "";
        private Vector2 onlineScroll;
        private Rect onlineRect = new Rect(0, 0, 300f, 380f);
        private string onlineTabSearch = "";
        private Vector2 onlineTabScroll;
        /// <summary>
        /// Last result of a Go click on the Online tab. A Refresh clears it.
        /// </summary>
        private string onlineStatus = "";

        private string mailTarget = "";
        private string mailTitle = "Gift from the Team";
        private string mailBody = "Here is a little something. Enjoy!";
        private string mailTaros = "0";
        /// <summary>
        /// The attachment as a catalogue row. It is set by the picker or by right-clicking an item
        /// slot, and read by BuildMailCommand.
        /// </summary>
        private Row mailItem;
        private string mailItemCount = "1";
        private string mailStatus = "";

        private bool posInit;
        private bool stylesReady;
        private GUIStyle typeOnStyle;
        private GUIStyle warnStyle;
        private GUIStyle entryStyle;

        public void SetupGUI()
        {
        }

        /// <summary>
        /// Every increment here must be matched by the decrement in OnGUIDisable, or the count of
        /// active input GUIs drifts. The item list is built on the first open only. The mob list is
        /// built only if the panel reopens on the Mob tab; the tab buttons build it in the other
        /// cases.
        /// </summary>
        public override void OnGUIEnable()
        {
            SoundUtil.Playsound("Open_Screen");
            Cached.ActiveInputGUICount++;
            GuiHelper.SetMouseFree(true);
            if (!listBuilt) BuildList();
            if (tab == 1 && !mobListBuilt) BuildMobList();
            if (tab == 4) RequestOnlineList();
            // Reopening forces the filters to rebuild.
            lastSearch = null;
            lastMobSearch = null;
        }

        public override void OnGUIDisable()
        {
            SoundUtil.Playsound("Close_Screen");
            GuiHelper.SetMouseFree(false);
            Cached.ActiveInputGUICount--;
            // Cleared here because OnGUI sets it to true on every pass while the panel is shown.
            Cached.AnyInputActive = false;
        }

        public override void OnGUI()
        {
            // Centres the window once. For example, on a 1920x1080 screen x = (1920 - 560) / 2 =
            // 680 and y = max(20, (1080 - 620) / 2) = 230.
            if (!posInit)
            {
                windowRect.x = (Screen.width - windowRect.width) * 0.5f;
                windowRect.y = Mathf.Max(20f, (Screen.height - windowRect.height) * 0.5f);
                posInit = true;
            }
            // Set on each GUI pass while open. OnGUIDisable clears it when the panel closes.
            Cached.AnyInputActive = true;

            // EnsureStyles has to run inside OnGUI, because Unity only allows GUI.skin to be read
            // from there.
            EnsureStyles();
            HandleEsc();

            GUI.depth = 0;
            windowRect = GUI.Window(WINDOW_ID, windowRect, DrawWindow, "GM Panel");
            // Side windows are drawn only on the Mail tab, but their open flags survive tab
            // changes, so they reappear on return.
            if (pickerOpen && tab == 3)
            {
                if (!pickerPosInit)
                {
                    // Places the picker 6 units to the right of the main window. If that runs off
                    // screen, it goes to the left instead, clamped at 0. For example, with the
                    // main window at x = 1400 on a 1920 screen, 1400 + 560 + 6 + 300 overflows, so
                    // x = 1400 - 300 - 6 = 1094.
                    pickerRect.x = windowRect.x + windowRect.width + 6f;
                    if (pickerRect.x + pickerRect.width > Screen.width) pickerRect.x = Mathf.Max(0f, windowRect.x - pickerRect.width - 6f);
                    pickerRect.y = windowRect.y + 40f;
                    pickerPosInit = true;
                }
                pickerRect = GUI.Window(PICKER_WINDOW_ID, pickerRect, DrawPickerWindow, "Select Item");
            }
            if (onlinePickerOpen && tab == 3)
            {
                if (!onlinePosInit)
                {
                    onlineRect.x = windowRect.x + windowRect.width + 6f;
                    if (onlineRect.x + onlineRect.width > Screen.width) onlineRect.x = Mathf.Max(0f, windowRect.x - onlineRect.width - 6f);
                    onlineRect.y = windowRect.y + 40f;
                    onlinePosInit = true;
                }
                onlineRect = GUI.Window(ONLINE_WINDOW_ID, onlineRect, DrawOnlinePickerWindow, "Online Players");
            }
        }

        /// <summary>
        /// OnGUI can run several times in one frame while GetKeyDown stays true for the whole
        /// frame. The 0.15 second gap keeps one key press from being handled more than once.
        /// </summary>
        private void HandleEsc()
        {
            if (!Input.GetKeyDown(KeyCode.Escape)) return;
            DateTime now = DateTime.Now;
            if ((now - lastEsc).TotalSeconds < 0.15) return;
            lastEsc = now;
            GuiHelper.ShowGUI(this, false);
        }

        /// <summary>
        /// Builds the styles once from the current skin. typeOnStyle marks the active tab, type,
        /// level or selection button with yellow text. entryStyle is the left-aligned row button in
        /// the player picker.
        /// </summary>
        private void EnsureStyles()
        {
            if (stylesReady) return;
            typeOnStyle = new GUIStyle(GUI.skin.button);
            typeOnStyle.normal.textColor = Color.yellow;
            typeOnStyle.onNormal.textColor = Color.yellow;
            warnStyle = new GUIStyle(GUI.skin.label);
            warnStyle.normal.textColor = new Color(1f, 0.45f, 0.35f);
            entryStyle = new GUIStyle(GUI.skin.button);
            entryStyle.alignment = TextAnchor.MiddleLeft;
            entryStyle.padding.left = 6;
            entryStyle.padding.right = 6;
            entryStyle.padding.top = 2;
            entryStyle.padding.bottom = 2;
            stylesReady = true;
        }

        /// <summary>
        /// Draws the tab bar, hands off to the active tab, then draws a shared tooltip line and the
        /// Close button.
        /// </summary>
        private void DrawWindow(int id)
        {
            GUILayout.Space(4f);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Item", tab == 0 ? typeOnStyle : GUI.skin.button, GUILayout.Width(80f))) tab = 0;
            // Switching to Mob builds the list if needed and nulls lastMobSearch so the filter is
            // refilled from the new list.
            if (GUILayout.Button("Mob", tab == 1 ? typeOnStyle : GUI.skin.button, GUILayout.Width(80f)))
            {
                tab = 1;
                if (!mobListBuilt) BuildMobList();
                lastMobSearch = null;
            }
            if (GUILayout.Button("Terrafuser", tab == 2 ? typeOnStyle : GUI.skin.button, GUILayout.Width(90f)))
            {
                tab = 2;
                // The Mob tab builds this list on its first open only. The Terrafuser tab needs the same list.
                if (!mobListBuilt) BuildMobList();
            }
            if (GUILayout.Button("Mail", tab == 3 ? typeOnStyle : GUI.skin.button, GUILayout.Width(80f))) tab = 3;
            // Each click on the Online tab asks the server again, so the list is fresh whenever
            // the tab is entered.
            if (GUILayout.Button("Online", tab == 4 ? typeOnStyle : GUI.skin.button, GUILayout.Width(80f)))
            {
                tab = 4;
                RequestOnlineList();
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.Space(2f);

            // Leaving the tab drops a pending mail confirmation, so it sends nothing by accident.
            if (tab != 3) mailConfirm = false;

            if (tab == 1) DrawMobsTab();
            else if (tab == 2) DrawTerrafuserTab();
            else if (tab == 3) DrawMailTab();
            else if (tab == 4) DrawOnlineTab();
            else DrawItemsTab();

            // GUI.tooltip holds the tooltip of the control under the mouse in this window. Drawing
            // a space when it is empty keeps the layout height steady.
            GUILayout.Label(String.IsNullOrEmpty(GUI.tooltip) ? " " : GUI.tooltip);
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("Close (F4)", GUILayout.Width(110f))) GuiHelper.ShowGUI(this, false);
            GUILayout.EndHorizontal();

            // Only the top 20 units drag the window, so clicks on the controls below still reach
            // them.
            GUI.DragWindow(new Rect(0, 0, windowRect.width, 20f));
        }

        /// <summary>
        /// Draws the search, level and type filters, the unused toggle and the icon grid of
        /// filtered items.
        /// </summary>
        private void DrawItemsTab()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Search:", GUILayout.Width(30f));
            searchStr = GUILayout.TextField(searchStr ?? "", 40, GUILayout.Width(190f));
            GUILayout.Label("Lvl", GUILayout.Width(26f));
            minLevStr = GUILayout.TextField(minLevStr ?? "", 4, GUILayout.Width(36f));
            GUILayout.Label("-", GUILayout.Width(8f));
            maxLevStr = GUILayout.TextField(maxLevStr ?? "", 4, GUILayout.Width(36f));
            if (GUILayout.Button("Clear", GUILayout.Width(60f)))
            {
                searchStr = "";
                minLevStr = "";
                maxLevStr = "";
                typeFilter = -1;
                unusedOnly = false;
            }
            GUILayout.EndHorizontal();
            GUILayout.Space(2f);

            DrawTypeButtons();
            GUILayout.Space(2f);

            GUILayout.BeginHorizontal();
            // The server is asked only when the box turns on. Turning it off leaves the last set
            // in place for later use.
            bool nextUnused = GUILayout.Toggle(unusedOnly, " Unused only (no drop/mission/vendor/shop source)");
            if (nextUnused != unusedOnly)
            {
                unusedOnly = nextUnused;
                if (unusedOnly) RequestUnusedList();
            }
            if (unusedOnly)
            {
                GUILayout.Space(8f);
                if (GUILayout.Button("Recheck", GUILayout.Width(70f))) RequestUnusedList();
                if (unusedPending) GUILayout.Label("asking the server...");
                else if (unusedReceived) GUILayout.Label(unusedSet.Count + " unused, taken at " + unusedStamp.ToString("HH:mm:ss"));
                else GUILayout.Label("no server answer");
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.Space(2f);

            // Must run before the counts below are read, so the header and grid reflect this
            // frame's inputs.
            RebuildFilterIfNeeded();

            bool unfiltered = ItemsUnfiltered();
            // With no filter set, only MAX_SHOW of the full catalogue are drawn. With any filter
            // set, every result is drawn. For example, 5000 items unfiltered shows 200 plus the
            // "(showing first 200)" note.
            int cap = unfiltered ? MAX_SHOW : filtered.Count;
            string info = "Total " + all.Count + " items  |  Results: " + filtered.Count;
            if (filtered.Count > cap) info += "  (showing first " + cap + ")";
            info += "  |  right click = attach to mail";
            GUILayout.Label(info);

            int visible = filtered.Count < cap ? filtered.Count : cap;
            // Icons per row come from the current window width, with a minimum of one. Rows are
            // laid out in steps of perRow, and the last row may be short.
            int perRow = (int)((windowRect.width - 28f) / (SLOT_SIZE + SLOT_GAP));
            if (perRow < 1) perRow = 1;

            scroll = GUILayout.BeginScrollView(scroll, GUILayout.Height(windowRect.height - 240f));
            for (int i = 0; i < visible; i += perRow)
            {
                GUILayout.BeginHorizontal();
                for (int j = 0; j < perRow && i + j < visible; j++) DrawSlot(filtered[i + j]);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Linear search of the mob list. It returns null when the list is not built or has no such
        /// type.
        /// </summary>
        private MobRow FindMobRow(int npcType)
        {
            for (int i = 0; i < allMobs.Count; i++) if (allMobs[i].npcType == npcType) return allMobs[i];
            return null;
        }

        /// <summary>
        /// Shows the Terrafuser's icon and table data if known, reads a level and count, and sends
        /// "/tfspawn level count" when Spawn is pressed.
        /// </summary>
        private void DrawTerrafuserTab()
        {
            // The mob list is built lazily on the Mob tab, which the Terrafuser tab shares.
            if (tfRow == null) tfRow = FindMobRow(TERRAFUSER_NPC_TYPE);

            GUILayout.Space(6f);
            GUILayout.BeginHorizontal();
            GUILayout.Space(6f);
            if (tfRow != null)
            {
                GUILayout.Label(new GUIContent((Texture)ResolveMobIcon(tfRow)), SlotStyle(0), GUILayout.Width(96f), GUILayout.Height(96f));
                GUILayout.Space(10f);
                GUILayout.BeginVertical();
                GUILayout.Label(tfRow.name);
                GUILayout.Label("Npc type " + tfRow.npcType + "  |  xdt level " + tfRow.level);
                GUILayout.EndVertical();
            }
            else GUILayout.Label("Terrafuser (npc " + TERRAFUSER_NPC_TYPE + ")");
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Space(10f);
            GUILayout.BeginHorizontal();
            GUILayout.Space(6f);
            GUILayout.Label("Level:", GUILayout.Width(46f));
            tfLevelStr = GUILayout.TextField(tfLevelStr ?? "", 2, GUILayout.Width(40f));
            GUILayout.Space(10f);
            GUILayout.Label("Count:", GUILayout.Width(40f));
            tfCountStr = GUILayout.TextField(tfCountStr ?? "", 1, GUILayout.Width(30f));
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Space(4f);
            GUILayout.BeginHorizontal();
            GUILayout.Space(6f);
            for (int i = 0; i < TF_QUICK_LEVELS.Length; i++)
            {
                int lv = TF_QUICK_LEVELS[i];
                // The quick button whose value equals the parsed level field is highlighted. A
                // non-numeric field parses to -1, so no button is highlighted.
                if (GUILayout.Button("" + lv, ParseInt(tfLevelStr, -1) == lv ? typeOnStyle : GUI.skin.button, GUILayout.Width(38f))) tfLevelStr = "" + lv;
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Space(10f);
            GUILayout.BeginHorizontal();
            GUILayout.Space(6f);
            if (GUILayout.Button("Spawn", GUILayout.Width(120f), GUILayout.Height(30f)))
            {
                // Clamps before sending. For example, level "0" becomes 1, and an empty count
                // field falls back to 1.
                int lv = ParseInt(tfLevelStr, 0);
                int n = ParseInt(tfCountStr, 1);
                if (lv < 1) lv = 1;
                if (lv > 99) lv = 99;
                if (n < 1) n = 1;
                if (n > 5) n = 5;
                PriteLioChat.GmSendCommand("/tfspawn " + lv + " " + n);
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Space(8f);
            GUILayout.Label("Spawns at a random spot around you (700-1400 units away).");
            GUILayout.Label("HP and power scale to the chosen level, and so do its add waves.");
            GUILayout.Label("A Terrafuser spawned from this panel does not respawn once killed.");
            GUILayout.FlexibleSpace();
        }

        /// <summary>
        /// Edits the fields of one mail, shows the resulting command length, and sends only after
        /// an explicit YES. The Send button only arms that confirmation.
        /// </summary>
        private void DrawMailTab()
        {
            GUILayout.Space(4f);
            GUILayout.BeginHorizontal();
            GUILayout.Label("To:", GUILayout.Width(46f));
            mailTarget = GUILayout.TextField(mailTarget ?? "", 32, GUILayout.Width(200f));
            // An empty target means every online player. BuildMailCommand turns it into the word
            // "online".
            if (GUILayout.Button("All online", String.IsNullOrEmpty(mailTarget) ? typeOnStyle : GUI.skin.button, GUILayout.Width(90f)))
            {
                mailTarget = "";
                mailConfirm = false;
            }
            if (GUILayout.Button(onlinePickerOpen ? "Close list" : "Pick player", GUILayout.Width(90f)))
            {
                onlinePickerOpen = !onlinePickerOpen;
                // Opening the player list closes the item picker and asks the server for a fresh
                // player list.
                if (onlinePickerOpen)
                {
                    pickerOpen = false;
                    RequestOnlineList();
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.Label("Leave empty to mail every online player, or pick one from the list.");
            GUILayout.Space(6f);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Subject:", GUILayout.Width(46f));
            mailTitle = GUILayout.TextField(mailTitle ?? "", 40, GUILayout.Width(380f));
            GUILayout.EndHorizontal();
            GUILayout.Space(2f);
            GUILayout.BeginHorizontal();
            GUILayout.Label("Body:", GUILayout.Width(46f));
            mailBody = GUILayout.TextField(mailBody ?? "", PICKER_MAX_SHOW, GUILayout.Width(380f));
            GUILayout.EndHorizontal();
            GUILayout.Space(6f);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Taros:", GUILayout.Width(46f));
            mailTaros = GUILayout.TextField(mailTaros ?? "", 9, GUILayout.Width(90f));
            GUILayout.EndHorizontal();
            GUILayout.Space(8f);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Attachment:", GUILayout.Width(80f));
            if (GUILayout.Button(pickerOpen ? "Close list" : "Select item", GUILayout.Width(100f)))
            {
                pickerOpen = !pickerOpen;
                if (pickerOpen)
                {
                    onlinePickerOpen = false;
                    // Forces the picker filter to refill when the picker opens.
                    lastPickerSearch = null;
                }
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (mailItem != null)
            {
                GUILayout.Label(new GUIContent((Texture)ResolveIcon(mailItem)), SlotStyle(mailItem.rarity), GUILayout.Width(SLOT_SIZE), GUILayout.Height(SLOT_SIZE));
                GUILayout.Space(6f);
                GUILayout.BeginVertical();
                GUILayout.Label(mailItem.name + "  [t" + mailItem.type + " id" + mailItem.id + "]");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Count:", GUILayout.Width(40f));
                mailItemCount = GUILayout.TextField(mailItemCount ?? "", 4, GUILayout.Width(50f));
                if (GUILayout.Button("Remove", GUILayout.Width(90f))) mailItem = null;
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
            }
            else GUILayout.Label("None - use Select item, or right click one in the Item tab.");
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Space(10f);
            // Rebuilt on every pass, so the length shown and the command YES sends always match
            // the fields as they are now, even if they change after Send was pressed.
            string cmd = BuildMailCommand();
            GUILayout.Label("Command length: " + cmd.Length + " / 127");
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Send", GUILayout.Width(120f), GUILayout.Height(30f)))
            {
                // 127 is the command length this panel allows. A longer command only sets a
                // message and never arms the confirmation.
                if (cmd.Length > 127)
                {
                    mailConfirm = false;
                    mailStatus = "Too long: shorten the subject or body (" + cmd.Length + " chars).";
                }
                else
                {
                    mailConfirm = true;
                    mailStatus = "";
                }
            }
            GUILayout.Space(8f);
            if (GUILayout.Button("Reset fields", GUILayout.Width(120f), GUILayout.Height(30f)))
            {
                mailConfirm = false;
                mailTarget = "";
                mailTitle = "Gift from the Team";
                mailBody = "Here is a little something. Enjoy!";
                mailTaros = "0";
                mailItem = null;
                mailItemCount = "1";
                mailStatus = "";
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            if (mailConfirm)
            {
                GUILayout.Space(8f);
                if (String.IsNullOrEmpty(mailTarget))
                {
                    GUILayout.Label("BU MAIL OYUNDAKI HERKESE GIDECEK, EMIN MISIN?", warnStyle);
                    GUILayout.Label("THIS MAIL WILL GO TO EVERYONE ONLINE. ARE YOU SURE?", warnStyle);
                }
                else
                {
                    GUILayout.Label("BU MAIL \"" + mailTarget.Trim() + "\" OYUNCUSUNA GIDECEK, EMIN MISIN?", warnStyle);
                    GUILayout.Label("THIS MAIL WILL GO TO \"" + mailTarget.Trim() + "\". ARE YOU SURE?", warnStyle);
                }
                GUILayout.Space(4f);
                GUILayout.BeginHorizontal();
                // Sends the cmd built earlier in this same pass. The result arrives as chat, not
                // back into this panel.
                if (GUILayout.Button("EVET / YES", GUILayout.Width(140f), GUILayout.Height(28f)))
                {
                    PriteLioChat.GmSendCommand(cmd);
                    mailConfirm = false;
                    mailStatus = "Sent. The server replies in chat.";
                }
                GUILayout.Space(8f);
                if (GUILayout.Button("IPTAL / CANCEL", GUILayout.Width(140f), GUILayout.Height(28f)))
                {
                    mailConfirm = false;
                    mailStatus = "Iptal edildi / cancelled.";
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
            if (!String.IsNullOrEmpty(mailStatus))
            {
                GUILayout.Space(4f);
                GUILayout.Label(mailStatus);
            }
            GUILayout.FlexibleSpace();
        }

        /// <summary>
        /// Lists online players with a search box. Each row has a Go button that warps to the
        /// player and a Mail button that fills the mail target and switches to the Mail tab.
        /// </summary>
        private void DrawOnlineTab()
        {
            GUILayout.Space(4f);
            GUILayout.BeginHorizontal();
            GUILayout.Label("Search:", GUILayout.Width(50f));
            onlineTabSearch = GUILayout.TextField(onlineTabSearch ?? "", 32, GUILayout.Width(190f));
            if (GUILayout.Button("Clear", GUILayout.Width(60f))) onlineTabSearch = "";
            GUILayout.Space(10f);
            if (GUILayout.Button("Refresh", GUILayout.Width(90f)))
            {
                RequestOnlineList();
                onlineStatus = "";
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.Space(2f);

            if (!onlineReceived)
            {
                GUILayout.Space(6f);
                GUILayout.Label("Asking the server...");
                GUILayout.FlexibleSpace();
                return;
            }

            // The query is trimmed and lowercased to match the lowercased names in
            // OnlineRow.search.
            string q = onlineTabSearch == null ? "" : onlineTabSearch.Trim().ToLower();
            int shown = 0;
            // First pass only counts matches for the header and the "No match" line. The second
            // pass below draws the rows.
            for (int i = 0; i < onlineRows.Count; i++) if (MatchesOnline(onlineRows[i], q)) shown++;

            string info = onlineRows.Count + " online";
            if (q.Length > 0) info += "  |  " + shown + " match";
            info += "  |  taken at " + onlineStamp.ToString("HH:mm:ss");
            GUILayout.Label(info);

            onlineTabScroll = GUILayout.BeginScrollView(onlineTabScroll, GUILayout.Height(windowRect.height - 195f));
            for (int i = 0; i < onlineRows.Count; i++)
            {
                OnlineRow r = onlineRows[i];
                if (!MatchesOnline(r, q)) continue;

                GUILayout.BeginHorizontal();
                GUILayout.Label((r.gm ? "(GM) " : "") + r.name, GUILayout.Width(170f));
                GUILayout.Label("Lv " + r.level, GUILayout.Width(46f));
                GUILayout.Label(MapLabel(r.mapNum), GUILayout.Width(96f));
                // Coordinates are shown divided by 100 with integer division. For example, x =
                // 123456 is shown as 1234.
                GUILayout.Label((r.x / 100) + ", " + (r.y / 100), GUILayout.Width(96f));
                if (GUILayout.Button("Go", GUILayout.Width(46f)))
                {
                    PriteLioChat.GmWarpToPlayer(r.id);
                    onlineStatus = "Warping to " + r.name + ".";
                }
                if (GUILayout.Button("Mail", GUILayout.Width(50f)))
                {
                    mailTarget = r.name;
                    mailConfirm = false;
                    mailStatus = "Mail target: " + r.name;
                    tab = 3;
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
            if (shown == 0) GUILayout.Label(onlineRows.Count == 0 ? "Nobody is online." : "No match.");
            GUILayout.EndScrollView();

            if (!String.IsNullOrEmpty(onlineStatus)) GUILayout.Label(onlineStatus);
        }

        /// <summary>
        /// A null or empty query matches every row. A row without search text matches none.
        /// Otherwise it is a plain substring check, and the caller must pass the query already
        /// lowercased.
        /// </summary>
        private static bool MatchesOnline(OnlineRow r, string q)
        {
            if (r == null || r.search == null) return false;
            if (q == null || q.Length == 0) return true;
            return r.search.IndexOf(q) >= 0;
        }

        private static string MapLabel(int mapNum)
        {
            return mapNum == 0 ? "Overworld" : "Map " + mapNum;
        }

        /// <summary>
        /// Clears the received flag so the views show a waiting message until PushOnlineList
        /// delivers the answer.
        /// </summary>
        private void RequestOnlineList()
        {
            onlineReceived = false;
            PriteLioChat.GmSendCommand("/gmonline", false);
        }

        /// <summary>
        /// Side window listing online players to choose as the mail target. Choosing a player, or
        /// "All online", sets the target, drops any pending confirmation and closes the window.
        /// </summary>
        private void DrawOnlinePickerWindow(int id)
        {
            GUILayout.Space(2f);
            GUILayout.BeginHorizontal();
            GUILayout.Label("Search:", GUILayout.Width(50f));
            onlineSearch = GUILayout.TextField(onlineSearch ?? "", 32, GUILayout.Width(140f));
            if (GUILayout.Button("Refresh", GUILayout.Width(70f))) RequestOnlineList();
            GUILayout.EndHorizontal();

            if (!onlineReceived)
            {
                GUILayout.Space(6f);
                GUILayout.Label("Asking the server...");
                // Dragging is still enabled on this early return so the window can be moved while
                // waiting.
                GUI.DragWindow(new Rect(0, 0, onlineRect.width, 20f));
                return;
            }

            string q = onlineSearch == null ? "" : onlineSearch.Trim().ToLower();
            int shown = 0;
            for (int i = 0; i < onlineRows.Count; i++) if (MatchesOnline(onlineRows[i], q)) shown++;

            GUILayout.Label(onlineRows.Count + " online" + (q.Length > 0 ? "  |  " + shown + " match" : ""));
            onlineScroll = GUILayout.BeginScrollView(onlineScroll, GUILayout.Height(onlineRect.height - 130f));
            for (int i = 0; i < onlineRows.Count; i++)
            {
                OnlineRow r = onlineRows[i];
                if (!MatchesOnline(r, q)) continue;

                // Highlights the row whose name equals the trimmed target exactly, with case
                // counted.
                bool selected = mailTarget != null && mailTarget.Trim() == r.name;
                string text = (r.gm ? "(GM) " : "") + r.name + "   Lv " + r.level;
                string tip = MapLabel(r.mapNum) + "  (" + (r.x / 100) + ", " + (r.y / 100) + ", " + (r.z / 100) + ")";
                if (GUILayout.Button(new GUIContent(text, tip), selected ? typeOnStyle : entryStyle, GUILayout.Height(24f)))
                {
                    mailTarget = r.name;
                    mailConfirm = false;
                    mailStatus = "Mail target: " + r.name;
                    onlinePickerOpen = false;
                }
            }
            if (shown == 0) GUILayout.Label(onlineRows.Count == 0 ? "Nobody is online." : "No match.");
            GUILayout.EndScrollView();
            GUILayout.Label(String.IsNullOrEmpty(GUI.tooltip) ? " " : GUI.tooltip);

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("All online", GUILayout.Width(90f)))
            {
                mailTarget = "";
                mailConfirm = false;
                mailStatus = "Mail target: everyone online.";
                onlinePickerOpen = false;
            }
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("Close", GUILayout.Width(70f))) onlinePickerOpen = false;
            GUILayout.EndHorizontal();

            GUI.DragWindow(new Rect(0, 0, onlineRect.width, 20f));
        }

        /// <summary>
        /// Side window with its own search over the full item catalogue, ignoring the Item tab's
        /// filters. It shows at most PICKER_MAX_SHOW icons, and a click makes that item the mail
        /// attachment and closes the window.
        /// </summary>
        private void DrawPickerWindow(int id)
        {
            GUILayout.Space(2f);
            GUILayout.BeginHorizontal();
            GUILayout.Label("Search:", GUILayout.Width(50f));
            pickerSearch = GUILayout.TextField(pickerSearch ?? "", 40, GUILayout.Width(150f));
            if (GUILayout.Button("X", GUILayout.Width(24f))) pickerSearch = "";
            GUILayout.EndHorizontal();

            RebuildPickerFilterIfNeeded();
            int visible = pickerFiltered.Count < PICKER_MAX_SHOW ? pickerFiltered.Count : PICKER_MAX_SHOW;
            string info = pickerFiltered.Count + " match";
            if (pickerFiltered.Count > PICKER_MAX_SHOW) info += "  (first " + PICKER_MAX_SHOW + ")";
            GUILayout.Label(info);

            // With the 300-wide picker, (300 - 28) / 64 = 4.25 gives 4 icons per row.
            int perRow = (int)((pickerRect.width - 28f) / (SLOT_SIZE + SLOT_GAP));
            if (perRow < 1) perRow = 1;

            pickerScroll = GUILayout.BeginScrollView(pickerScroll, GUILayout.Height(pickerRect.height - 110f));
            for (int i = 0; i < visible; i += perRow)
            {
                GUILayout.BeginHorizontal();
                for (int j = 0; j < perRow && i + j < visible; j++)
                {
                    Row r = pickerFiltered[i + j];
                    Texture2D icon = ResolveIcon(r);
                    string tip = r.name + "  [t" + r.type + " id" + r.id + "]";
                    if (GUILayout.Button(new GUIContent((Texture)icon, tip), SlotStyle(r.rarity), GUILayout.Width(SLOT_SIZE), GUILayout.Height(SLOT_SIZE)))
                    {
                        mailItem = r;
                        mailStatus = "Mail attachment: " + r.name;
                        pickerOpen = false;
                    }
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
            GUILayout.Label(String.IsNullOrEmpty(GUI.tooltip) ? " " : GUI.tooltip);
            GUI.DragWindow(new Rect(0, 0, pickerRect.width, 20f));
        }

        /// <summary>
        /// Refills pickerFiltered only when the search text changed. The text matches by name
        /// substring or, if it is a positive number, by exact id.
        /// </summary>
        private void RebuildPickerFilterIfNeeded()
        {
            if (pickerSearch == lastPickerSearch) return;
            lastPickerSearch = pickerSearch;

            string s = pickerSearch == null ? "" : pickerSearch.Trim().ToLower();
            int numId = -1;
            // TryParse sets numId to 0 when the text is not a number, and the numId > 0 check
            // below then skips the id match.
            int.TryParse(s, out numId);

            pickerFiltered.Clear();
            for (int i = 0; i < all.Count; i++)
            {
                Row r = all[i];
                if (s.Length > 0)
                {
                    bool hit = r.search.IndexOf(s) >= 0;
                    if (!hit && numId > 0 && r.id == numId) hit = true;
                    if (!hit) continue;
                }
                pickerFiltered.Add(r);
            }
        }

        /// <summary>
        /// Builds "/gmmail target|subject|body|taros|type|id|count". For example, no target,
        /// subject "Hi", body "x", taros "abc" and no item give "/gmmail online|Hi|x|0|0|0|0".
        /// Negative or non-numeric taros becomes 0. Type, id and count are all 0 without an
        /// attachment. With an attachment, a count below 1 becomes 1.
        /// </summary>
        private string BuildMailCommand()
        {
            string target = String.IsNullOrEmpty(mailTarget) ? "online" : mailTarget.Trim();
            string title = CleanMailField(mailTitle);
            string body = CleanMailField(mailBody);
            int taros = ParseInt(mailTaros, 0);
            if (taros < 0) taros = 0;
            int it = mailItem == null ? 0 : mailItem.type;
            int id = mailItem == null ? 0 : mailItem.id;
            int cnt = mailItem == null ? 0 : ParseInt(mailItemCount, 1);
            if (mailItem != null && cnt < 1) cnt = 1;
            return "/gmmail " + CleanMailField(target) + "|" + title + "|" + body + "|" + taros + "|" + it + "|" + id + "|" + cnt;
        }

        /// <summary>
        /// Replaces each '|' with a space so a field cannot add a separator and shift the fields
        /// after it, then trims. Null or empty input gives an empty string.
        /// </summary>
        private static string CleanMailField(string s)
        {
            if (String.IsNullOrEmpty(s)) return "";
            return s.Replace('|', ' ').Trim();
        }

        /// <summary>
        /// Draws the mob search, level bounds, spawn count and mob icon grid. Clicking a mob
        /// summons it.
        /// </summary>
        private void DrawMobsTab()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Search:", GUILayout.Width(30f));
            mobSearchStr = GUILayout.TextField(mobSearchStr ?? "", 40, GUILayout.Width(170f));
            GUILayout.Label("Lvl", GUILayout.Width(26f));
            mobMinLevStr = GUILayout.TextField(mobMinLevStr ?? "", 4, GUILayout.Width(36f));
            GUILayout.Label("-", GUILayout.Width(8f));
            mobMaxLevStr = GUILayout.TextField(mobMaxLevStr ?? "", 4, GUILayout.Width(36f));
            GUILayout.Label("Count", GUILayout.Width(34f));
            mobCountStr = GUILayout.TextField(mobCountStr ?? "", 3, GUILayout.Width(32f));
            if (GUILayout.Button("Clear", GUILayout.Width(60f)))
            {
                mobSearchStr = "";
                mobMinLevStr = "";
                mobMaxLevStr = "";
                mobCountStr = "1";
            }
            GUILayout.EndHorizontal();
            GUILayout.Space(2f);

            RebuildMobFilterIfNeeded();

            bool unfiltered = MobsUnfiltered();
            // Same cap rule as the item grid: MAX_SHOW only when no mob filter is set.
            int cap = unfiltered ? MAX_SHOW : filteredMobs.Count;
            string info = "Total " + allMobs.Count + " mobs  |  Results: " + filteredMobs.Count;
            if (filteredMobs.Count > cap) info += "  (showing first " + cap + ")";
            GUILayout.Label(info);

            int visible = filteredMobs.Count < cap ? filteredMobs.Count : cap;
            int perRow = (int)((windowRect.width - 28f) / (SLOT_SIZE + SLOT_GAP));
            if (perRow < 1) perRow = 1;

            mobScroll = GUILayout.BeginScrollView(mobScroll, GUILayout.Height(windowRect.height - 190f));
            for (int i = 0; i < visible; i += perRow)
            {
                GUILayout.BeginHorizontal();
                for (int j = 0; j < perRow && i + j < visible; j++) DrawMobSlot(filteredMobs[i + j]);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
        }

        private void DrawMobSlot(MobRow r)
        {
            Texture2D icon = ResolveMobIcon(r);
            string tip = r.name + "  (Lv" + r.level + ")  [npc " + r.npcType + "]";
            GUIContent content = new GUIContent((Texture)icon, tip);
            if (GUILayout.Button(content, SlotStyle(0), GUILayout.Width(SLOT_SIZE), GUILayout.Height(SLOT_SIZE)))
            {
                // Count is parsed when the slot is clicked and clamped to 1..100. Non-numeric text
                // falls back to 1.
                int count = ParseInt(mobCountStr, 1);
                if (count < 1) count = 1;
                if (count > 100) count = 100;
                PriteLioChat.GmSummonNpc(r.npcType, count);
            }
        }

        /// <summary>
        /// Returns the cached icon once resolved. While bundles are not ready it returns null
        /// without marking the row, so the lookup is retried on later passes.
        /// </summary>
        private Texture2D ResolveMobIcon(MobRow r)
        {
            if (r.iconResolved) return r.icon;
            // Wait until the asset bundles are ready.
            if (!Cached.BundlesReady) return null;
            // Marked before the lookup, so a lookup that throws or finds nothing is not tried
            // again on each frame.
            r.iconResolved = true;
            try
            {
                if (r.iconEl != null)
                {
                    r.icon = AvatarUtil.GetIconTexture(r.iconEl, 0);
                    // When the standard lookup returns nothing for icon numbers of 137 and above,
                    // the texture is loaded directly from a path built from the icon number,
                    // padded to at least two digits.
                    if (r.icon == null && r.iconEl.m_iIconNumber >= 137)
                    {
                        string assetPath = "FFRGui^Icons^Npc^npcicon_" + r.iconEl.m_iIconNumber.ToString("00") + ".png";
                        r.icon = AssetLoader.Load(assetPath, typeof(Texture), true, false, true) as Texture2D;
                    }
                }
            }
            catch (Exception e)
            {
                r.icon = null;
                Logger.LogError("GmItemGui mob icon resolve ERR (npc " + r.npcType + "): " + e);
            }
            return r.icon;
        }

        /// <summary>
        /// Refills filteredMobs only when the search or a level bound changed. Unlike the item
        /// filter, there is no type or unused condition.
        /// </summary>
        private void RebuildMobFilterIfNeeded()
        {
            if (mobSearchStr == lastMobSearch && mobMinLevStr == lastMobMin && mobMaxLevStr == lastMobMax) return;
            lastMobSearch = mobSearchStr;
            lastMobMin = mobMinLevStr;
            lastMobMax = mobMaxLevStr;

            // Blank or non-numeric bounds fall back to the int extremes, which turns that side of
            // the range off. For example, min "10" and an empty max keep mobs of level 10 and
            // above.
            int minLev = ParseInt(mobMinLevStr, int.MinValue);
            int maxLev = ParseInt(mobMaxLevStr, int.MaxValue);
            string s = mobSearchStr == null ? "" : mobSearchStr.Trim().ToLower();
            int numId = -1;
            int.TryParse(s, out numId);

            filteredMobs.Clear();
            for (int i = 0; i < allMobs.Count; i++)
            {
                MobRow r = allMobs[i];
                if (r.level < minLev || r.level > maxLev) continue;
                if (s.Length > 0)
                {
                    bool hit = r.search.IndexOf(s) >= 0;
                    if (!hit && numId > 0 && r.npcType == numId) hit = true;
                    if (!hit) continue;
                }
                filteredMobs.Add(r);
            }
        }

        /// <summary>
        /// Reads the NPC table into allMobs, keeping only entries with a positive number and team
        /// 2. Each entry's name and icon are looked up by index with bounds checks, and a missing
        /// name falls back to "npc N".
        /// </summary>
        private void BuildMobList()
        {
            allMobs.Clear();
            try
            {
                NpcTableScript t = TableContainer.GetTable(TableData.sTableID.NPCTABLE) as NpcTableScript;
                if (t != null && t.m_pNpcData != null)
                {
                    for (int i = 0; i < t.m_pNpcData.Length; i++)
                    {
                        NpcTableElement n = t.m_pNpcData[i];
                        if (n == null || n.m_iNpcNumber <= 0) continue;
                        // Mobs only (team 2).
                        if (n.m_iTeam != 2) continue;

                        string name = GetName(t.m_pNpcStringData, n.m_iNpcName);
                        if (string.IsNullOrEmpty(name)) name = "npc " + n.m_iNpcNumber;

                        MobRow r = new MobRow();
                        r.npcType = n.m_iNpcNumber;
                        r.name = name;
                        r.level = n.m_iNpcLevel;
                        r.search = name.ToLower();
                        if (t.m_pNpcIconData != null && n.m_iIcon1 >= 0 && n.m_iIcon1 < t.m_pNpcIconData.Length)
                            r.iconEl = t.m_pNpcIconData[n.m_iIcon1];
                        allMobs.Add(r);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError("GmItemGui BuildMobList ERR: " + e);
            }

            // Sorted by level, with npc type breaking ties, so the unfiltered first MAX_SHOW are
            // the lowest-level mobs.
            allMobs.Sort(delegate (MobRow a, MobRow b)
            {
                if (a.level == b.level) return a.npcType.CompareTo(b.npcType);
                return a.level.CompareTo(b.level);
            });
            mobListBuilt = true;
            Logger.LogWarning("GmItemGui: loaded " + allMobs.Count + " mobs.");
        }

        /// <summary>
        /// Draws "All" plus one button per TYPE_NAMES entry. The row is broken after index 5, so
        /// the first line holds All and six types and the second line holds the remaining five.
        /// </summary>
        private void DrawTypeButtons()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("All", typeFilter == -1 ? typeOnStyle : GUI.skin.button, GUILayout.Width(44f))) typeFilter = -1;
            for (int i = 0; i < TYPE_NAMES.Length; i++)
            {
                if (GUILayout.Button(TYPE_NAMES[i], typeFilter == i ? typeOnStyle : GUI.skin.button, GUILayout.Width(56f))) typeFilter = i;
                if (i == 5)
                {
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                }
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Draws one item slot. A left click gives one of the item through GmGiveItem, and a right
        /// click on the slot makes it the mail attachment.
        /// </summary>
        private void DrawSlot(Row r)
        {
            Texture2D icon = ResolveIcon(r);
            string tip = r.level > 0
                ? r.name + "  (Lv" + r.level + ")  [t" + r.type + " id" + r.id + "]"
                : r.name + "  [t" + r.type + " id" + r.id + "]";
            GUIContent content = new GUIContent((Texture)icon, tip);
            GUIStyle style = SlotStyle(r.rarity);

            if (GUILayout.Button(content, style, GUILayout.Width(SLOT_SIZE), GUILayout.Height(SLOT_SIZE)))
            {
                PriteLioChat.GmGiveItem(r.type, r.id, 1);
            }

            // Checked after the button so GetLastRect returns this slot's rect. Use consumes the
            // event so nothing else reacts to the same right click.
            Event e = Event.current;
            if (e != null && e.type == EventType.MouseDown && e.button == 1)
            {
                Rect slot = GUILayoutUtility.GetLastRect();
                if (slot.Contains(e.mousePosition))
                {
                    mailItem = r;
                    mailStatus = "Mail attachment: " + r.name;
                    e.Use();
                }
            }
        }

        /// <summary>
        /// Same caching as ResolveMobIcon, except the flag is set first and reset when bundles are
        /// not ready, so only a completed or failed lookup is cached.
        /// </summary>
        private Texture2D ResolveIcon(Row r)
        {
            if (r.iconResolved) return r.icon;
            r.iconResolved = true;
            try
            {
                if (Cached.BundlesReady)
                {
                    IconElement ie = ItemHelper.GetIconElement(r.type, r.id);
                    if (ie != null) r.icon = AvatarUtil.GetIconTexture(ie, 0);
                }
                else
                {
                    r.iconResolved = false;
                }
            }
            catch (Exception e)
            {
                r.icon = null;
                Logger.LogError("GmItemGui icon resolve ERR (t" + r.type + " id" + r.id + "): " + e);
            }
            return r.icon;
        }

        /// <summary>
        /// Picks the cached slot style for the item's rarity, falls back to the rarity 0 style, and
        /// finally to the plain button when the style cache is missing.
        /// </summary>
        private GUIStyle SlotStyle(int rarity)
        {
            if (Cached.GUIStyles != null)
            {
                string key = "FFSLOT_" + rarity;
                if (Cached.GUIStyles.ContainsKey(key)) return Cached.GUIStyles[key];
                if (Cached.GUIStyles.ContainsKey("FFSLOT_0")) return Cached.GUIStyles["FFSLOT_0"];
            }
            return GUI.skin.button;
        }

        private static bool IsBlank(string s)
        {
            return s == null || s.Trim().Length == 0;
        }

        /// <summary>
        /// Blank here means empty or whitespace only, which matches how ParseInt and the search
        /// trimming treat those fields.
        /// </summary>
        private bool ItemsUnfiltered()
        {
            return typeFilter == -1 && !unusedOnly && IsBlank(searchStr) && IsBlank(minLevStr) && IsBlank(maxLevStr);
        }

        private bool MobsUnfiltered()
        {
            return IsBlank(mobSearchStr) && IsBlank(mobMinLevStr) && IsBlank(mobMaxLevStr);
        }

        /// <summary>
        /// Refills the item grid only when one of the six inputs differs from its last value. The
        /// checks run in order: type, unused set, level range, then the text or id search.
        /// </summary>
        private void RebuildFilterIfNeeded()
        {
            if (searchStr == lastSearch && minLevStr == lastMin && maxLevStr == lastMax && typeFilter == lastType && unusedOnly == lastUnusedOnly && unusedVersion == lastUnusedVersion) return;
            lastSearch = searchStr;
            lastMin = minLevStr;
            lastMax = maxLevStr;
            lastType = typeFilter;
            lastUnusedOnly = unusedOnly;
            lastUnusedVersion = unusedVersion;

            int minLev = ParseInt(minLevStr, int.MinValue);
            int maxLev = ParseInt(maxLevStr, int.MaxValue);
            string s = searchStr == null ? "" : searchStr.Trim().ToLower();
            int numId = -1;
            int.TryParse(s, out numId);

            filtered.Clear();
            for (int i = 0; i < all.Count; i++)
            {
                Row r = all[i];
                if (typeFilter != -1 && r.type != typeFilter) continue;
                // With "Unused only" on before any answer has arrived, the set is empty, so every
                // item is filtered out.
                if (unusedOnly && !unusedSet.ContainsKey(UnusedKey(r.type, r.id))) continue;
                // General, quest and chest rows carry level 0, so a minimum level of 1 or more
                // hides them.
                if (r.level < minLev || r.level > maxLev) continue;
                if (s.Length > 0)
                {
                    bool hit = r.search.IndexOf(s) >= 0;
                    if (!hit && numId > 0 && r.id == numId) hit = true;
                    if (!hit) continue;
                }
                filtered.Add(r);
            }
        }

        /// <summary>
        /// Fills the master item list from every equipment table and then from the general, quest
        /// and chest tables. A table that fails is logged and skipped without stopping the others.
        /// </summary>
        private void BuildList()
        {
            all.Clear();

            for (int i = 0; i < EQUIP_TYPES.Length; i++) BuildEquip(EQUIP_TYPES[i]);
            BuildGeneral();
            BuildQuest();
            BuildChest();

            // Sorted by type and then id, so the unfiltered first MAX_SHOW come from the lowest
            // type numbers.
            all.Sort(delegate (Row a, Row b)
            {
                if (a.type == b.type) return a.id.CompareTo(b.id);
                return a.type.CompareTo(b.type);
            });

            listBuilt = true;
            Logger.LogWarning("GmItemGui: loaded " + all.Count + " items.");
        }

        /// <summary>
        /// The int type is cast back to the item type enum to fetch its table. Only entries with a
        /// positive number and a non-empty name become rows, carrying the minimum required level
        /// and the rarity.
        /// </summary>
        private void BuildEquip(int type)
        {
            try
            {
                EquipmentItemTableScript t = TableContainer.GetItemTable((InventoryManagerScript.sItemType)type) as EquipmentItemTableScript;
                if (t == null || t.m_pItemData == null) return;

                ItemElement[] data = t.m_pItemData;
                StringTableElement[] strs = t.m_pItemStringData;
                for (int i = 0; i < data.Length; i++)
                {
                    ItemElement e = data[i];
                    if (e == null || e.m_iItemNumber <= 0) continue;
                    string n = GetName(strs, e.m_iItemName);
                    if (string.IsNullOrEmpty(n)) continue;
                    AddRow(type, e.m_iItemNumber, n, e.m_iMinReqLev, e.m_iRarity);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("GmItemGui BuildEquip(" + type + ") ERR: " + e);
            }
        }

        /// <summary>
        /// General items carry no level or rarity here, so their rows get 0 for both. The quest and
        /// chest readers below do the same.
        /// </summary>
        private void BuildGeneral()
        {
            try
            {
                GeneralItemTableScript t = TableContainer.GetItemTable(InventoryManagerScript.sItemType.eItemType_General) as GeneralItemTableScript;
                if (t == null || t.m_pItemData == null) return;

                for (int i = 0; i < t.m_pItemData.Length; i++)
                {
                    GeneralItemElement e = t.m_pItemData[i];
                    if (e == null || e.m_iItemNumber <= 0) continue;
                    string n = GetName(t.m_pItemStringData, e.m_iItemName);
                    if (string.IsNullOrEmpty(n)) continue;
                    AddRow((int)InventoryManagerScript.sItemType.eItemType_General, e.m_iItemNumber, n, 0, 0);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("GmItemGui BuildGeneral ERR: " + e);
            }
        }

        private void BuildQuest()
        {
            try
            {
                QuestItemTableScript t = TableContainer.GetItemTable(InventoryManagerScript.sItemType.eItemType_Quest) as QuestItemTableScript;
                if (t == null || t.m_pItemData == null) return;

                for (int i = 0; i < t.m_pItemData.Length; i++)
                {
                    QuestItemElement e = t.m_pItemData[i];
                    if (e == null || e.m_iItemNumber <= 0) continue;
                    string n = GetName(t.m_pItemStringData, e.m_iItemName);
                    if (string.IsNullOrEmpty(n)) continue;
                    AddRow((int)InventoryManagerScript.sItemType.eItemType_Quest, e.m_iItemNumber, n, 0, 0);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("GmItemGui BuildQuest ERR: " + e);
            }
        }

        private void BuildChest()
        {
            try
            {
                ChestItemTableScript t = TableContainer.GetItemTable(InventoryManagerScript.sItemType.eItemType_Chest) as ChestItemTableScript;
                if (t == null || t.m_pItemData == null) return;

                for (int i = 0; i < t.m_pItemData.Length; i++)
                {
                    ChestItemElement e = t.m_pItemData[i];
                    if (e == null || e.m_iItemNumber <= 0) continue;
                    string n = GetName(t.m_pItemStringData, e.m_iItemName);
                    if (string.IsNullOrEmpty(n)) continue;
                    AddRow((int)InventoryManagerScript.sItemType.eItemType_Chest, e.m_iItemNumber, n, 0, 0);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("GmItemGui BuildChest ERR: " + e);
            }
        }

        /// <summary>
        /// Lowercases the name once into search so the filters only need a substring check.
        /// </summary>
        private void AddRow(int type, int id, string name, int level, int rarity)
        {
            Row r = new Row();
            r.type = type;
            r.id = id;
            r.name = name;
            r.level = level;
            r.rarity = rarity;
            r.search = name.ToLower();
            all.Add(r);
        }

        /// <summary>
        /// Returns null for a missing array, an out-of-range index or a null element. Callers skip
        /// the entry or use a fallback name on null or empty.
        /// </summary>
        private static string GetName(StringTableElement[] arr, int idx)
        {
            if (arr == null || idx < 0 || idx >= arr.Length) return null;
            StringTableElement e = arr[idx];
            return e == null ? null : e.m_strName;
        }

        /// <summary>
        /// Trims before parsing, so " 12 " gives 12. An empty, non-numeric or out-of-range string
        /// gives the fallback.
        /// </summary>
        private static int ParseInt(string s, int fallback)
        {
            if (string.IsNullOrEmpty(s)) return fallback;
            int v;
            return int.TryParse(s.Trim(), out v) ? v : fallback;
        }
    }
}
