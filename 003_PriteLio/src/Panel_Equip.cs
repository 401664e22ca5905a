/*
 * Draws the character's equipment panel with Unity IMGUI: nine equip rows, boost and potion
 * counters, and small extra slots that slide out to the left of the head and face rows on hover.
 * When the localized quick-slot option is on, an eight-slot quick bar sits behind the equip panel
 * at an offset, and a toggle button swaps which panel is in front through a two-phase animation.
 * Each frame OnGUI calls ScrollWindow to recompute every panel rect, including a one-second
 * slide-in after ShowWindow, and then calls the draw methods. Every slot goes through
 * DoEquipPanelType or the inventory manager's DragButton. Update consumes the toggle click flag
 * set during OnGUI and advances the swap and reveal animations.
 */
using System;
using System.Collections.Generic;
using Models;
using UnityEngine;
/// <summary>
/// Start casts the component found on the object returned by GlobalManager.GetManager(11) and reads
/// its skin, so that object must carry an InventoryManagerScript before this component starts.
/// </summary>
public class Panel_Equip : MonoBehaviour
{
    /// <summary>
    /// True only while OnGUI draws the non-cash-tab layout, so DoBattery leaves out the quick-bar
    /// shadow and toggle; OnGUI clears it right after.
    /// </summary>
    private bool bHideQuickUI;
    public GameObject mInventoryManager;
    /// <summary>
    /// Outer frame that ScrollWindow sets each frame. In quick-slot mode it stays still during a
    /// swap, holds the vehicle row, counters and toggle drawn by DoBattery, and its width and
    /// height size both animated panels.
    /// </summary>
    public Rect EquippedPanelRect;
    public Rect EquippedContentRect;
    /// <summary>
    /// Position of the eight-row equip panel in quick-slot mode; ScrollWindow places it while idle
    /// and QuickAni moves it during a swap.
    /// </summary>
    public Rect EquippedPanelRectNew;
    public Rect EquippedContentRectNew;
    /// <summary>
    /// Position of the quick bar; it is placed the same way as EquippedPanelRectNew, but on the
    /// opposite spot.
    /// </summary>
    public Rect QuickPanelRect;
    public Rect QuickContentRect;
    public Rect QuickShadowRect;
    public Rect QuickToggleRect;
    private GUIStyle QuickTitle;
    private GUIStyle QuickToggle;
    private GUIStyle QuickShadow;
    private GUIStyle Combi;
    /// <summary>
    /// True when the quick bar is the front panel. Only Update flips it, after a toggle click;
    /// ShowWindow forces it false, and so does OnGUI whenever a tab other than cash is active.
    /// </summary>
    private bool IsQuick;
    /// <summary>
    /// Current swap phase; any value other than None disables the GUI and stops the reveal slots
    /// from drawing.
    /// </summary>
    private QuickBarAni qAni;
    /// <summary>
    /// Phase lengths in seconds: index 1 is how long the change phase holds the 2-pixel offset, and
    /// index 2 is the length of the move phase.
    /// </summary>
    private float[] fQuiAni = new float[3]
    {
        0.0f,
        0.2f,
        0.6f
    };
    /// <summary>
    /// Set by the toggle button inside OnGUI and consumed by the next Update, so the state flip and
    /// animation start happen outside the GUI event pass.
    /// </summary>
    private bool bButClick;
    /// <summary>
    /// Seconds spent in the current swap phase; reset to 0 at each phase change.
    /// </summary>
    private float fAniTime;
    /// <summary>
    /// EquipPos is where the front panel sits and QuickPos where the back panel sits, 21 px right
    /// and 36 px lower; ScrollWindow recomputes both each frame.
    /// </summary>
    public Vector2 QuickPos;
    public Vector2 EquipPos;
    /// <summary>
    /// Offsets from each panel's end position back to its start position, captured during the
    /// change phase and scaled from 1 down to 0 during the move phase.
    /// </summary>
    public Vector2 ToQuickDir;
    public Vector2 ToEquipDir;
    public Rect rectEquipTitle;
    private InventoryManagerScript mInventoryManagerScript;
    /// <summary>
    /// Slide-in progress from 0 to 1, reset by ShowWindow; controls stay disabled until it reaches
    /// 1.
    /// </summary>
    private float fWindowScroll;
    private float fScrollStart;
    /// <summary>
    /// Slide-in rate per second; Start sets 1, so the slide lasts one second.
    /// </summary>
    public float fScrollFos;
    private GUIStyle equipTitleStype;
    public Texture backFillImage;
    private GUIStyle rightLabel;
    private GUIStyle equipfont;
    /// <summary>
    /// While bSend is true OnGUI disables every control; bHide skips drawing altogether.
    /// </summary>
    public bool bSend;
    public bool bHide;
    private PlayerInventoryItem mDownItem;

    public enum QuickBarAni
    {
        QuickBarAni_None = 0,
        QuickBarAni_change = 1,
        QuickBarAni_Move = 2,
    }

    private static readonly int[] HeadRevealSlots = { 11 };            // left of head
    private static readonly int[] FaceRevealSlots = { 10, 9 };         // left of face (outer, inner)
    private bool[] bRevealHover = new bool[2];        // hover for head, face
    private float[] fReveal = new float[2];           // 0=collapsed, 1=fully revealed

    /// <summary>
    /// Distance from the right edge of the iWidth-wide inventory area to the panel's left edge;
    /// Start raises it to 524 in quick-slot mode.
    /// </summary>
    int xSkip = 516;
    int SlotBoxSize = 67;

    /// <summary>
    /// Row captions indexed by row number. Start replaces each with its localized text, and indices
    /// 9 and 10 label the boost and potion counters.
    /// </summary>
    string[] slotName = new string[11]
        {
            "HEAD",
            "FACE",
            "BACK",
            "CHEST",
            "LEGS",
            "FEET",
            "WEAPON",
            "WEAPON",
            "VEHICLE",
            "BOOSTS",
            "POTIONS"
        };

    /// <summary>
    /// DoEquipPanelType leaves GUI.color at one of these when it draws the slot caption, so
    /// captions show green for filled slots and translucent white for empty ones.
    /// </summary>
    Color emptyColor = new Color(1f, 1f, 1f, 0.8f);
    Color fullColor = new Color(0.6f, 1f, 0.0f, 0.8f);


    /// <summary>
    /// The " 1" and " 2" suffixes are added after localization, so both weapon rows use the same
    /// lookup key and stay distinguishable.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < slotName.Length; i++)
        {
            slotName[i] = TextManager.GetStr(slotName[i]);
        }
        slotName[6] += " 1";
        slotName[7] += " 2";

        // The quick-slot layout uses a shorter title bar and starts its content one pixel higher,
        // and it begins with no swap running.
        if (localized.quickSlot == eQuickSlot.On)
        {
            rectEquipTitle = new Rect(0.0f, 3.0f, 64.0f, 9.0f);
            EquippedContentRect = new Rect(0.0f, 13.0f, 66.0f, 625.0f);
            xSkip = 524;
            qAni = QuickBarAni.QuickBarAni_None;
            bButClick = false;
            fAniTime = 0.0f;
        }
        else
        {
            rectEquipTitle = new Rect(0.0f, 3.0f, 64.0f, 13.0f);
            EquippedContentRect = new Rect(0.0f, 14.0f, 66.0f, 625.0f);
        }
        // The shadow and toggle sit just right of the 66 px content column, inside the 102 px
        // quick-slot frame.
        QuickShadowRect = new Rect(65.0f, 0.0f, 8.0f, 643.0f);
        QuickToggleRect = new Rect(66.0f, 0.0f, 23.0f, 34.0f);
        mInventoryManager = GlobalManager.GetManager(11);
        mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));

        fScrollFos = 1f;

        // Styles are looked up once here; rightLabel is fetched later, in ShowWindow or lazily in
        // DoEquipPanelType.
        equipTitleStype = mInventoryManagerScript.FFGuiSkin.GetStyle("equipbar");
        equipfont = mInventoryManagerScript.FFGuiSkin.GetStyle("equipfont");
        QuickTitle = mInventoryManagerScript.FFGuiSkin.GetStyle("quicktitle");
        QuickToggle = mInventoryManagerScript.FFGuiSkin.GetStyle("quicktoggle");
        QuickShadow = mInventoryManagerScript.FFGuiSkin.GetStyle("quickshadow");
        Combi = mInventoryManagerScript.FFGuiSkin.GetStyle("combi");
    }

    /// <summary>
    /// The click flag is handled first, so QuickAni starts the change phase in the same frame the
    /// flip happens.
    /// </summary>
    void Update()
    {
        if (bButClick)
        {
            bButClick = false;
            IsQuick = !IsQuick;
            fAniTime = 0.0f;
            qAni = QuickBarAni.QuickBarAni_change;
        }

        QuickAni();

        // Animate reveal transitions (~180ms)
        float revealSpeed = Time.deltaTime / 0.18f;
        // At 60 fps deltaTime is about 0.0167, so each frame moves fReveal by about 0.093 and a
        // full open or close takes about 11 frames; the clamps hold both values in 0 to 1.
        for (int i = 0; i < 2; i++)
        {
            if (bRevealHover[i])
                fReveal[i] = Mathf.Min(1f, fReveal[i] + revealSpeed);
            else
                fReveal[i] = Mathf.Max(0f, fReveal[i] - revealSpeed);
        }
    }

    /// <summary>
    /// Restarts the slide-in and puts the equip panel in front with no swap running. Start does not
    /// reset fWindowScroll, so this call is what replays the slide each time the window opens.
    /// </summary>
    public void ShowWindow()
    {
        fWindowScroll = 0.0f;
        fScrollStart = Time.time;

        IsQuick = false;
        qAni = 0;

        mInventoryManager = GlobalManager.GetManager(11);
        mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
        rightLabel = mInventoryManagerScript.FFGuiSkin.GetStyle("rightLabel");
    }


    /// <summary>
    /// Recomputes the panel rects from the current screen size on every OnGUI call, so the layout
    /// follows window resizes without any event.
    /// </summary>
    void ScrollWindow()
    {
        // Centers the 643 px tall panel area vertically; on a screen shorter than iHeight it pins
        // to the top instead of going negative.
        int iY = ( Screen.height - InventoryManagerScript.iHeight ) / 2 ;
        if ( iY < 0 )
        {
            iY = 0 ;
        }

        int iX ;
        // Both branches start from the same x; on a screen wider than iWidth the panel also shifts
        // by half the spare width, e.g. 200 px of spare width moves it 100 px right.
        if ( Screen.width <= InventoryManagerScript.iWidth )
        {
            iX = InventoryManagerScript.iWidth - xSkip ;
        }
        else
        {
            iX = InventoryManagerScript.iWidth - xSkip ;

            iX += (Screen.width - InventoryManagerScript.iWidth) / 2 ;
        }

        // Slide-in from the right: fDelta runs from 1 to 0 on a sine ease, and at fDelta 1 the
        // panel's x equals iWidth.
        if (fWindowScroll < 1.0f)
        {
            fWindowScroll += Time.deltaTime * fScrollFos;
            
            if (fWindowScroll > 1.0f)
            {
                fWindowScroll = 1.0f;
            }
            // Example: halfway through, at fWindowScroll 0.5, sin(π/4) is about 0.707, so fDelta
            // is about 0.293 and the panel still has about 29% of its travel left.
            float fDelta = 1.0f - Mathf.Sin(0.5f*Mathf.PI * fWindowScroll);
            iX += (int)((InventoryManagerScript.iWidth-iX) * fDelta);
            // Input is blocked for the whole slide, and everything OnGUI draws afterwards inherits
            // this.
            GUI.enabled = false;
        }

        if (localized.quickSlot == eQuickSlot.On)
        {
            // 102 px wide so the frame covers the 66 px column, the toggle and the back panel
            // offset by 21 px.
            EquippedPanelRect = new Rect(iX, iY, 102 ,643);

            EquipPos = new Vector2(iX, iY);
            QuickPos = new Vector2(iX+21, iY+36);

            // Rects are set here only at rest; during a swap QuickAni owns them and they are left
            // alone. The front panel always rests at EquipPos.
            if (qAni == QuickBarAni.QuickBarAni_None)
            {
                if (IsQuick)
                {
                    EquippedPanelRectNew = new Rect(QuickPos.x, QuickPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                    QuickPanelRect = new Rect(EquipPos.x, EquipPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                }
                else
                {
                    QuickPanelRect = new Rect(QuickPos.x, QuickPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                    EquippedPanelRectNew = new Rect(EquipPos.x, EquipPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                }
            }
        }
        else
        {
            // Without quick slots a single 66-wide column is drawn.
            EquippedPanelRect = new Rect(iX, iY, 66, 639);
        }
    }

    void OnGUI()
    {
        // Scaling is applied before the bHide early return.
        Cached.GlobalUIScaler.ApplyUIScale();
        if (bHide) { return; }
        GUI.skin = mInventoryManagerScript.FFGuiSkin;

        // True when there is no PC-stuff panel or its cash tab is active; the quick bar is only
        // offered in that case.
        bool bCash = Cached.Panel_PCStuffScript == null || Cached.Panel_PCStuffScript.ActiveInventoryTab == (int)PC_INVENTORY_INDEX.eCash;
        // On any other tab a running swap is cancelled at once and the equip panel is put back in
        // front.
        if (bCash == false)
        {
            if (IsQuick || qAni != 0)
            {
                IsQuick = false;
                bButClick = false;
                fAniTime = 0.0f;
                qAni = 0;
            }
        }

        // None of these checks sets GUI.enabled back to true, so once any of them disables the
        // GUI, every control drawn after it stays disabled.
        if (bSend || GameFrame.bHelp)
        {
            GUI.enabled = false;
        }

        if (qAni != 0)
        {
            GUI.enabled = false;
        }

        // Must run before anything is drawn, because it sets every panel rect for this frame and
        // can itself disable the GUI during the slide-in.
        ScrollWindow();

        GUI.depth = 9;

        if (mInventoryManagerScript.PopupWindowIsModal == true)
        {
            GUI.enabled = false;
        }

        if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup())
        {
            GUI.enabled = false;
        }

        GUI.backgroundColor = new Color(1f, 1f, 1f);

        if (localized.quickSlot == eQuickSlot.On)
        {
            if (bCash == false)
            {
                // Hides the toggle and shadow, since the quick bar is unavailable off the cash
                // tab.
                bHideQuickUI = true;

                DoEquipPanelNew();
                DoEquipReveal(EquippedPanelRectNew, 0, 0, HeadRevealSlots, InventoryManagerScript.sItemType.eItemType_Head);
                DoEquipReveal(EquippedPanelRectNew, 1, 1, FaceRevealSlots, InventoryManagerScript.sItemType.eItemType_Face);

                DoBattery();

                bHideQuickUI = false;
            }
            else
            {
                // In IMGUI the panel drawn later appears on top, so the back panel is drawn first
                // with controls forced off, and the saved enabled state is restored for the front
                // panel.
                if (IsQuick)
                {
                    bool wasEnabled = GUI.enabled;
                    GUI.enabled = false;
                    DoEquipPanelNew();
                    GUI.enabled = wasEnabled;
                    // Reset reveals inside group so the animation doesn't pop when toggling mouse out
                    bRevealHover[0] = false;
                    bRevealHover[1] = false;
                    DoQuick();
                }
                else
                {
                    bool wasEnabled = GUI.enabled;
                    GUI.enabled = false;
                    DoQuick();
                    GUI.enabled = wasEnabled;
                    DoEquipPanelNew();
                    DoEquipReveal(EquippedPanelRectNew, 0, 0, HeadRevealSlots, InventoryManagerScript.sItemType.eItemType_Head);
                    DoEquipReveal(EquippedPanelRectNew, 1, 1, FaceRevealSlots, InventoryManagerScript.sItemType.eItemType_Face);
                }

                // Drawn last, so the vehicle row, counters and toggle sit above both animated
                // panels.
                DoBattery();
            }
            
        }
        else
        {
            // The classic layout draws the reveal slots against the fixed EquippedPanelRect,
            // because EquippedPanelRectNew is not updated when quick slots are off.
            DoEquipPanel();
            DoEquipReveal(EquippedPanelRect, 0, 0, HeadRevealSlots, InventoryManagerScript.sItemType.eItemType_Head);
            DoEquipReveal(EquippedPanelRect, 1, 1, FaceRevealSlots, InventoryManagerScript.sItemType.eItemType_Face);
        }


    }

    /// <summary>
    /// Runs the swap in two phases. The change phase holds both panels shifted 2 px apart for
    /// fQuiAni[1] seconds. The move phase then slides each panel to the other's spot over
    /// fQuiAni[2] seconds and snaps them there at the end.
    /// </summary>
    void QuickAni()
    {
        if (qAni == QuickBarAni.QuickBarAni_change)
        {
            fAniTime += Time.deltaTime;

            // IsQuick is already flipped, so the panel leaving the front is the equip panel: it is
            // nudged 2 px up-left, while the incoming one is nudged 2 px down-right of its back
            // spot.
            if (IsQuick)
            {
                EquippedPanelRectNew = new Rect(EquipPos.x - 2.0f, EquipPos.y - 2.0f, EquippedPanelRect.width, EquippedPanelRect.height);
                QuickPanelRect = new Rect(QuickPos.x + 2.0f, QuickPos.y + 2.0f, EquippedPanelRect.width, EquippedPanelRect.height);

                // With QuickPos 21 px right and 36 px below EquipPos, ToEquipDir works out to
                // (-23, -38) and ToQuickDir to (23, 38).
                ToEquipDir = new Vector2(EquippedPanelRectNew.left - QuickPos.x, EquippedPanelRectNew.top - QuickPos.y);
                ToQuickDir = new Vector2(QuickPanelRect.left - EquipPos.x, QuickPanelRect.top - EquipPos.y);
            }
            else
            {
                QuickPanelRect = new Rect(EquipPos.x - 2.0f, EquipPos.y - 2.0f, EquippedPanelRect.width, EquippedPanelRect.height);
                EquippedPanelRectNew = new Rect(QuickPos.x + 2.0f, QuickPos.y + 2.0f, EquippedPanelRect.width, EquippedPanelRect.height);

                ToEquipDir = new Vector2(QuickPanelRect.left - QuickPos.x, QuickPanelRect.top - QuickPos.y);
                ToQuickDir = new Vector2(EquippedPanelRectNew.left - EquipPos.x, EquippedPanelRectNew.top - EquipPos.y);
            }

            // After about 0.2 s the offsets stay fixed as start positions and the move phase
            // begins from zero time.
            if (fAniTime > fQuiAni[1])
            {
                fAniTime = 0.0f;
                qAni = QuickBarAni.QuickBarAni_Move;
            }
        }
        else if (qAni == QuickBarAni.QuickBarAni_Move)
        {
            fAniTime += Time.deltaTime;
            if (fAniTime > fQuiAni[2])
            {
                fAniTime = fQuiAni[2];
            }
            // fDelta eases from 1 to 0. At 0.3 s of 0.6, sin(π/4) is about 0.707, so fDelta is
            // about 0.293; the equip panel then sits at QuickPos plus (-6.7, -11.1).
            float fDelta = 1.0f - Mathf.Sin(0.5f * Mathf.PI * fAniTime / fQuiAni[2]);

            if (IsQuick)
            {
                // Each panel is placed at its end spot plus its offset times fDelta, so at fDelta
                // 1 it starts at its nudged position and at 0 it lands on the other spot.
                Vector2 vDir = new Vector2(QuickPos.x + ToEquipDir.x * fDelta, QuickPos.y + ToEquipDir.y * fDelta);

                EquippedPanelRectNew = new Rect(vDir.x, vDir.y, EquippedPanelRect.width, EquippedPanelRect.height);

                vDir = new Vector2(EquipPos.x + ToQuickDir.x * fDelta, EquipPos.y + ToQuickDir.y * fDelta);

                QuickPanelRect = new Rect(vDir.x, vDir.y, EquippedPanelRect.width, EquippedPanelRect.height);
            }
            else
            {
                Vector2 vDir = new Vector2(QuickPos.x + ToEquipDir.x * fDelta, QuickPos.y + ToEquipDir.y * fDelta);

                QuickPanelRect = new Rect(vDir.x, vDir.y, EquippedPanelRect.width, EquippedPanelRect.height);

                vDir = new Vector2(EquipPos.x + ToQuickDir.x * fDelta, EquipPos.y + ToQuickDir.y * fDelta);

                EquippedPanelRectNew = new Rect(vDir.x, vDir.y, EquippedPanelRect.width, EquippedPanelRect.height);
            }

            // Snaps exactly to the rest positions that ScrollWindow uses, then hands the rects
            // back to ScrollWindow.
            if (fAniTime >= fQuiAni[2])
            {
                if (IsQuick)
                {
                    EquippedPanelRectNew = new Rect(QuickPos.x, QuickPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                    QuickPanelRect = new Rect(EquipPos.x, EquipPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                }
                else
                {
                    QuickPanelRect = new Rect(QuickPos.x, QuickPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                    EquippedPanelRectNew = new Rect(EquipPos.x, EquipPos.y, EquippedPanelRect.width, EquippedPanelRect.height);
                }

                qAni = QuickBarAni.QuickBarAni_None;
            }
        }
    }

    /// <summary>
    /// Draws one 64 px slot for the given row. iSlot sets the row's y, type picks the item class,
    /// and a non-negative equipSlotOverride replaces the derived slot number; the reveal slots use
    /// that override and an x offset.
    /// </summary>
    void DoEquipPanelType(int iSlot, InventoryManagerScript.sItemType type, int equipSlotOverride = -1, float xOffset = 0f)
    {
        if (mInventoryManagerScript != null)
        {
            if (rightLabel == null)
            {
                rightLabel = mInventoryManagerScript.FFGuiSkin.GetStyle("rightLabel");
            }
        }

        // The slot number is the enum value, except that the vehicle uses 8; any override wins
        // over both.
        int slot = (int)type;
        if(type == InventoryManagerScript.sItemType.eItemType_Vehicle) { slot = 8; }
        if (equipSlotOverride >= 0) slot = equipSlotOverride;

        int i = iSlot;

        // Takes the first client-side equipped item whose SlotID matches; if none matches, the
        // empty-slot path runs.
        PlayerInventoryItem PII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem item) => {
            return item.iSlotType == (int)InventoryManagerScript.sItemBelongType.eItemBelongType_Client
                   && item.IsEquipped && item.SlotID == slot;
        });

        bool bEquip = true;

        // In trade, vendor, bank, enchant and dismantle modes the slot is drawn but passes false
        // to DragButton, and the hide checkbox is not offered.
        if (mInventoryManagerScript.InvenMode == GUIMode.eGui_Trade ||
            mInventoryManagerScript.InvenMode == GUIMode.eGui_Vendor ||
            mInventoryManagerScript.InvenMode == GUIMode.eGui_Bank ||
            mInventoryManagerScript.InvenMode == GUIMode.eGui_Enchant ||
            mInventoryManagerScript.InvenMode == GUIMode.eGui_Dismantle)
        {
            bEquip = false;
        }

        // Rows are 62 px apart while slots are 64 px tall, so neighbouring slots overlap by 2 px.
        Rect rect = new Rect(xOffset, 62.0f * i, 64, 64);

        if (PII != null)
        {
            GUIStyle gStyle = Cached.GUIStyles[$"FFSLOT_{PII.iRarity}"];

            // The checkbox click is handled before DragButton and consumed with Event.Use, so it
            // does not reach the slot button below it; hiding toggles only on a left-button
            // release.
            bool bShowHideable = bEquip && HideManager.IsHideable(slot);
            Rect hideCheckboxRect = new Rect(rect.x + 42, rect.y + 42, 20, 20);
            if (bShowHideable && hideCheckboxRect.Contains(Event.current.mousePosition))
            {
                if (Event.current.type == EventType.MouseDown || Event.current.type == EventType.MouseUp)
                {
                    if (Event.current.type == EventType.MouseUp && Event.current.button == 0)
                        HideManager.SetHide(slot, !HideManager.IsHidden(slot));
                    Event.current.Use();
                }
            }

            mInventoryManagerScript.DragButton(rect, new GUIContent(PII.icon), gStyle, PII, bEquip, bEquip, type, false);

            // The high 16 bits of iOpt feed the combine badge. Read as a short, values of 0x8000
            // and above are negative and show no badge.
            short opt2 = (short)((PII.iOpt >> 16) & 0xffff);
            if (localized.combine == eCombine.On)
            {
                if (opt2 > 0)
                {
                    GUI.Label(new Rect(rect.x + 36, rect.y + 36, 26, 26), "", Combi);
                }
            }

            if (localized.korEnchant == eKorEnchant.On)
            {
                // The low 16 bits store the enchant level plus one: a value of 4 shows "+3", and 0
                // or 1 shows nothing.
                if ((PII.iOpt & 0xffff) > 1)
                {
                    int plus = (PII.iOpt & 0xffff);
                    plus -= 1;

                    GUI.Label(new Rect(rect.x + 1, rect.y + 49, 25, 12), "+" + plus.ToString(), (GUIStyle)"enchantlevel");
                }
            }

            // fullColor stays in effect for the caption drawn later; each badge is drawn in white
            // and the previous colour is put back.
            GUI.color = fullColor;
            if (LockManager.ShouldDrawEquip(slot))
            {
                Color prevColor = GUI.color;
                GUI.color = Color.white;
                LockManager.DrawBadgeEquip(new Rect(rect.x + 42, rect.y + 2, 20, 20), slot);
                GUI.color = prevColor;
            }

            Color prevBoundColor = GUI.color;
            GUI.color = Color.white;
            BoundManager.DrawBadgeEquip(new Rect(rect.x, rect.y, 64, 64), slot, (int)PII.ItemType, PII.iID);
            GUI.color = prevBoundColor;

            Color prevDyeColor = GUI.color;
            GUI.color = Color.white;
            DyeManager.DrawBadgeEquip(rect, slot);
            GUI.color = prevDyeColor;

            // Drawn last so it sits above the icon and badges; it is ticked while the slot is not
            // hidden.
            if (bShowHideable)
                HideManager.DrawCheckbox(hideCheckboxRect, !HideManager.IsHidden(slot));
        }
        else
        {
            // The placeholder item carries the slot number, and DragButton receives false as its
            // first flag with bEquip as its second. Without an override the vehicle placeholder
            // uses the enum value, not 8.
            int emptySlot = equipSlotOverride >= 0 ? slot : (int)type;
            mInventoryManagerScript.DragButton(rect, new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem((int)InventoryManagerScript.sItemBelongType.eItemBelongType_Client, emptySlot, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, bEquip, type, false);

            GUI.color = emptyColor;
        }

        // In trade mode a left-button release over a filled slot opens the trade popup with the
        // item, own status and manager.
        if (mInventoryManagerScript.InvenMode == GUIMode.eGui_Trade && PII != null)
        {
            if (Event.current.type == EventType.MouseUp && rect.Contains(Event.current.mousePosition) == true)
            {
                if (Input.GetMouseButtonUp(0) == true)
                {
                    Rect r = new Rect(-1, -1, 0, 0);
                    GUIMode iMode = (GUIMode)mInventoryManagerScript.InvenMode;
                    int iSlotType = (int)PII.iSlotType;
                    PopupControll.Popup((int)iMode, iSlotType, r, (int)GUICode.GUI_TRADE, new object[] { PII, mInventoryManagerScript.ownstatus, mInventoryManagerScript });
                }
            }
        }

        // Only the main rows get a caption, tinted by the colour left from above; reveal slots,
        // which pass an override, stay unlabelled.
        if (equipSlotOverride < 0)
            GUI.Label(new Rect(0, 62.0f * i - 2, 60, 19), slotName[i], equipfont);
        GUI.color = Color.white;

        // General is mapped to Hand so that a dragged item of Hand type highlights this row as
        // well as the Hand row.
        if (type == InventoryManagerScript.sItemType.eItemType_General)
        {
            type = InventoryManagerScript.sItemType.eItemType_Hand;
        }
        // While a drag is active, a translucent empty-slot button is drawn over every slot whose
        // type matches the dragged item, marking where it can go.
        if (mInventoryManagerScript.mDraggedControlID > 0 && mInventoryManagerScript.mActiveDragItem.ItemType == type)
        {
            GUI.backgroundColor = new Color(1f, 1f, 1f, 0.6f);
            GUI.Button(rect, "", mInventoryManagerScript.FFSlotEmpty);
        }
    }

    /// <summary>
    /// Draws the extra slots stacked to the left of one equip row. They show as thin strips when
    /// collapsed and spread to full width as fReveal rises. This pass also records hover, which
    /// Update uses next frame.
    /// </summary>
    void DoEquipReveal(Rect panelRect, int revealIdx, int rowIndex, int[] revealSlots, InventoryManagerScript.sItemType slotType)
    {
        // During a swap nothing is drawn and the hover flag keeps its last value.
        if (qAni != 0) return;

        float rowY = panelRect.y + EquippedContentRect.y + 62f * rowIndex;
        Rect nudgeHitRect = new Rect(panelRect.x, rowY, 64f, 64f);

        int slotCount = revealSlots.Length;
        float revealW = 66f * slotCount;
        float reveal = Mathf.Sin(0.5f * Mathf.PI * fReveal[revealIdx]); // ease toward fully open
        // With the two face slots, revealW is 132; when collapsed nudgeBack is 116, so the hover
        // area is only a 16 px strip left of the panel, and it grows to 132 px when fully open.
        float nudgeBack = (revealW - 8f * slotCount) * (1f - reveal);
        Rect revealHitRect = new Rect(panelRect.x - revealW + nudgeBack, rowY, revealW - nudgeBack, 64f);
        Vector2 mousePos = Event.current.mousePosition;
        // Hover counts only while the GUI is enabled, so the slots do not open when input is
        // blocked by popups, the slide-in or a drag-disabled state.
        bRevealHover[revealIdx] = GUI.enabled && (nudgeHitRect.Contains(mousePos) || revealHitRect.Contains(mousePos));

        // Slots accept input only once they are almost fully open, so a click during the slide
        // cannot land on a moving slot.
        bool canClick = fReveal[revealIdx] >= 0.99f;

        GUI.BeginGroup(new Rect(panelRect.x - revealW, rowY, revealW, 66f));

        bool wasEnabled = GUI.enabled;
        if (!canClick)
            GUI.enabled = false;

        Color origColor = GUI.color;
        for (int k = 0; k < slotCount; k++)
        {
            // Collapsed, slot k sits 8 px per later slot from the group's right edge; open, it
            // sits at 66 px times k. For two slots that is 116 to 0 and 124 to 66.
            float baseOffset = (revealW - 8f * (slotCount - k));
            float xOffset = 66f * k;
            // fade from translucent to opaque proportional to reveal
            GUI.color = Color.Lerp(new Color(1f, 1f, 1f, 0.5f), Color.white, reveal);
            // Row index 0 is passed because the group already starts at the row's y.
            DoEquipPanelType(0, slotType, revealSlots[k], baseOffset + (xOffset - baseOffset) * reveal);
        }
        GUI.color = origColor;

        GUI.enabled = wasEnabled;

        GUI.EndGroup();
    }

    /// <summary>
    /// Classic layout: nine item rows, then a tenth row split into two 30 px cells for the boost
    /// and potion counters.
    /// </summary>
    void DoEquipPanel()
    {
        int i = 0;

        GUI.BeginGroup(EquippedPanelRect);
        GUI.Label(rectEquipTitle, " " + TextManager.GetStr("Equipped"), equipTitleStype);
        GUI.BeginGroup(EquippedContentRect);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Head);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Face);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Back);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_UpperBody);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_LowerBody);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Foot);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Hand);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_General);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Vehicle);
        // Counter cells are placeholder buttons with slot ID 140 and type Cash, holding no item,
        // with both flags false.
        mInventoryManagerScript.DragButton(new Rect(0, 62.0f * i, 64, 30), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem((int)InventoryManagerScript.sItemBelongType.eItemBelongType_Client, 140, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, false, InventoryManagerScript.sItemType.eItemType_Cash, false);
        GUI.DrawTexture(new Rect(32, 62.0f * i + 5, 30, 28), mInventoryManagerScript.BoostText);
        GUI.Label(new Rect(0, 62.0f * i - 2, 60, 19), slotName[i], equipfont);

        GUI.Label(new Rect(4, i * 62 + 8, 64, 30), mInventoryManagerScript.ownstatus.iBatteryWpn.ToString());

        mInventoryManagerScript.DragButton(new Rect(0, 62.0f * i + 30, 64, 30), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem((int)InventoryManagerScript.sItemBelongType.eItemBelongType_Client, 140, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, false, InventoryManagerScript.sItemType.eItemType_Cash, false);
        GUI.DrawTexture(new Rect(32, 62.0f * i + 34, 30, 28), mInventoryManagerScript.PotionText);
        GUI.Label(new Rect(0, 62.0f * i + 27, 60, 19), slotName[i + 1], equipfont);
        // The trailing i++ moves past the counter row and has no effect on drawing.
        GUI.Label(new Rect(4, i++ * 62 + 38, 64, 30), mInventoryManagerScript.ownstatus.iBatteryNano.ToString());

        GUI.EndGroup();
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws eight quick slots, each holding the item whose slot type is 16 and whose quick index
    /// matches the row, or a placeholder when none does.
    /// </summary>
    void DoQuick()
    {
        GUI.BeginGroup(QuickPanelRect);

        GUI.Label(rectEquipTitle, "Quick", QuickTitle);

        GUI.BeginGroup(EquippedContentRect);

        // The delegate is built once and reused. Because it captures the for-loop variable i,
        // which C# shares across iterations, each Find call matches the current row.
        Predicate<PlayerInventoryItem> predicate = null;
        for(int i = 0; i < 8; ++i)
        {
            List<PlayerInventoryItem> playerInventoryList = mInventoryManagerScript.PlayerInventoryList;
            Predicate<PlayerInventoryItem> match;
            if ((match = predicate) == null)
            {
                match = predicate = delegate (PlayerInventoryItem item) {
                    return item.iSlotType == 16 && item.iQuickSlot == i;
                };
            }
            PlayerInventoryItem PII = playerInventoryList.Find(match);
            if(PII != null)
            {
                bool wasEnabled = GUI.enabled;
                Logger.Log("Temp item " + PII.iQuickSlot);
                GUIStyle slot = Cached.GUIStyles[$"FFSLOT_{PII.iRarity}"];

                // Equipment types up to 6 and vehicles that the manager reports as not equippable
                // get the red item box.
                if(((int)PII.ItemType <= 6
                    || PII.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
                    && !mInventoryManagerScript.EnableEquip((int)PII.ItemType, PII.iID, PII.iOpt)){

                    slot = mInventoryManagerScript.redItemBox;
                }

                // The item being dragged out of this row is shown at half opacity.
                if(mInventoryManagerScript.mDraggedControlID > 0 && mInventoryManagerScript.mActiveDragItem.SlotID == i)
                {
                    GUI.color = new Color(1, 1, 1, 0.5f);

                    mInventoryManagerScript.DragButton(new Rect(0, i * 62, 64, 64), new GUIContent(PII.icon), slot, PII, true, true, InventoryManagerScript.sItemType.eItemType_Quick, false);

                    if((int)PII.ItemType < 4) //if armor or gear
                    {
                        short opt2 = (short)((PII.iOpt >> 16) & 0xffff);
                        if (localized.combine == eCombine.On)
                        {
                            if (opt2 > 0)
                            {
                                GUI.Label(new Rect(36, i * 62 + 36, 26, 26), "", Combi);
                            }
                        }

                        if (localized.korEnchant == eKorEnchant.On)
                        {
                            if ((PII.iOpt & 0xffff) > 1)
                            {
                                int plus = (PII.iOpt & 0xffff);
                                plus -= 1;

                                GUI.Label(new Rect(36, i * 62 + 55, 25, 12), "+" + plus.ToString(), (GUIStyle)"enchantlevel");
                            }
                        }
                    }
                    GUI.color = new Color(1, 1, 1);
                }
                else
                {
                    mInventoryManagerScript.DragButton(new Rect(0, i * 62, 64, 64), new GUIContent(PII.icon), slot, PII, true, true, InventoryManagerScript.sItemType.eItemType_Quick, false);

                    if((int)PII.ItemType < 4) //if armor or gear
                    {
                        short opt2 = (short)((PII.iOpt >> 16) & 0xffff);
                        if (localized.combine == eCombine.On)
                        {
                            if (opt2 > 0)
                            {
                                GUI.Label(new Rect(36, i * 62 + 36, 26, 26), "", Combi);
                            }
                        }

                        if (localized.korEnchant == eKorEnchant.On)
                        {
                            if ((PII.iOpt & 0xffff) > 1)
                            {
                                int plus = (PII.iOpt & 0xffff);
                                plus -= 1;

                                GUI.Label(new Rect(36, i * 62 + 55, 25, 12), "+" + plus.ToString(), (GUIStyle)"enchantlevel");
                            }
                        }
                    }
                }

                GUI.enabled = wasEnabled;

                // The cooldown overlay is drawn over the slot, inset by 1 px.
                GameCondition.QuickItemCool(new Rect(1, i * 62 + 1, 62, 62), PII);
            }
            else
            {
                bool bEnableDrag = true;
                if (i > 7)
                {
                    bEnableDrag = false;
                }

                if (mInventoryManagerScript.mDraggedControlID > 0)
                {
                    GUI.backgroundColor = new Color(0.7f, 0.7f, 0.7f);

                    // The placeholder carries slot type 16 and SlotID i; while any drag is active,
                    // empty slots are darkened.
                    mInventoryManagerScript.DragButton(new Rect(0, i * 62, 64, 64), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem(16, i, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, bEnableDrag, InventoryManagerScript.sItemType.eItemType_Quick, false);

                    GUI.backgroundColor = new Color(1, 1, 1);
                }
                else
                {
                    mInventoryManagerScript.DragButton(new Rect(0, i * 62, 64, 64), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem(16, i, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, bEnableDrag, InventoryManagerScript.sItemType.eItemType_Quick, false);
                }
            }
            // Key hints for each row: rows 0 to 4 show "5" to "9" (row 2 gives i + 5 = 7), row 5
            // shows "0", and rows 6 and 7 show "-" and "=".
            if(i < 6)
            {
                if(i == 5)
                {
                    GUI.Label(new Rect(55, i * 62 + 45, 64, 64), "0");
                }
                else
                {
                    GUI.Label(new Rect(55, i * 62 + 45, 64, 64), (i + 5).ToString());
                }
            }
            else if(i < 8)
            {
                if(i == 6)
                {
                    GUI.Label(new Rect(55, i * 62 + 45, 64, 64), "-");
                }
                else
                {
                    GUI.Label(new Rect(55, i * 62 + 45, 64, 64), "=");
                }
            }
        }
        GUI.EndGroup();
        GUI.EndGroup();
    }

    /// <summary>
    /// Quick-slot equip panel with eight rows only; the vehicle row and counters are drawn by
    /// DoBattery in the fixed frame, so they do not move during a swap.
    /// </summary>
    void DoEquipPanelNew()
    {
        int i = 0;

        GUI.BeginGroup(EquippedPanelRectNew);

        GUI.Label(rectEquipTitle, "Equip", QuickTitle);

        GUI.BeginGroup(EquippedContentRect);

        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Head);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Face);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Back);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_UpperBody);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_LowerBody);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Foot);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Hand);
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_General);

        GUI.EndGroup();

        GUI.EndGroup();
    }

    /// <summary>
    /// Starts at row 8, so its rows sit just below the eight rows of DoEquipPanelNew when the equip
    /// panel rests in front at EquipPos.
    /// </summary>
    void DoBattery()
    {
        int i = 8;

        GUI.BeginGroup(EquippedPanelRect);
        // The shadow is hidden while panels are moving.
        if (qAni == 0 && bHideQuickUI == false)
        {
            GUI.Label(QuickShadowRect, " ", QuickShadow);
        }
        if (bHideQuickUI == false)
        {
            // The click only sets a flag with a sound; Update performs the flip and starts the
            // animation.
            if (GUI.Button(QuickToggleRect, "", QuickToggle))
            {
                SoundUtil.Playsound("Tab_Click01");
                bButClick = true;
            }
        }

        GUI.BeginGroup(EquippedContentRect);
       
        // The vehicle row uses slot 8 inside DoEquipPanelType, then the boost and potion cells
        // fill row 9 as in DoEquipPanel, with slightly different offsets.
        DoEquipPanelType(i++, InventoryManagerScript.sItemType.eItemType_Vehicle);
        mInventoryManagerScript.DragButton(new Rect(0, 62.0f * i, 64, 30), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem((int)InventoryManagerScript.sItemBelongType.eItemBelongType_Client, 140, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, false, InventoryManagerScript.sItemType.eItemType_Cash, false);
        GUI.DrawTexture(new Rect(32, 62.0f * i, 32, 30), mInventoryManagerScript.BoostText);
        GUI.Label(new Rect(0, 62.0f * i + 2, 60, 19), slotName[i], equipfont);

        GUI.Label(new Rect(0, i * 62, 64, 30), mInventoryManagerScript.ownstatus.iBatteryWpn.ToString());

        mInventoryManagerScript.DragButton(new Rect(0, 62.0f * i + 30, 64, 30), new GUIContent(""), mInventoryManagerScript.FFSlotEmpty, new PlayerInventoryItem((int)InventoryManagerScript.sItemBelongType.eItemBelongType_Client, 140, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, false, InventoryManagerScript.sItemType.eItemType_Cash, false);
        GUI.DrawTexture(new Rect(32, 62.0f * i + 30, 32, 30), mInventoryManagerScript.PotionText);
        GUI.Label(new Rect(0, 62.0f * i + 32, 60, 19), slotName[i + 1], equipfont);

        GUI.Label(new Rect(0, i++ * 62 + 30, 64, 30), mInventoryManagerScript.ownstatus.iBatteryNano.ToString());

        GUI.EndGroup();
        GUI.EndGroup();
    }
}
