/*
 * Draws the three-slot nano HUD in the bottom-right corner: for each slot a style background, a 3D
 * nano model seen through its own camera, a stamina bar and a skill icon with a cooldown sweep,
 * plus nano and weapon battery counters beside the wheel. Start builds the slot definitions, the
 * wheel backgrounds and one disabled camera per slot. SetAvatar binds the avatar's status
 * components, empties the slots and calls CheckNanoIcon, whose CheckIcons coroutine reloads a
 * slot's textures when its nano or skill changes. Update turns stamina into fractions, and OnGUI
 * draws only on Repaint. The first draw captures the NanoRect origins that SetSelectedNanoSlot
 * later tweens back to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cnNanoWheel : MonoBehaviour
{
    public Models.NanoSlotDef[] nanoSlots;
    public Camera[] nanoCameras;
    public NanoAnimation[] nanoAnimations;
    public GUISkin pMenuSkin;
    /// <summary>
    /// OnOwnGUI anchors this rect 20 px from the right edge and adds 64 px of height above it for
    /// the model views.
    /// </summary>
    public Rect WindowRect = new Rect(0, 0, 223, 37);

    public Texture backTexture;
    public Texture SkillBack;

    /// <summary>
    /// ABCIcon, ABCBack and ABCGumBall are indexed by the slot's NanoStyle, so a slot with a loaded
    /// icon needs a style of 0 to 2.
    /// </summary>
    public Texture[] ABCIcon = new Texture[3];
    public Texture[] ABCBack = new Texture[3];
    public Texture[] SlotIcon = new Texture[3];
    /// <summary>
    /// The cooldown sweep reads only entries 1 to 6 of this array.
    /// </summary>
    public Texture[] CoolTime = new Texture[7];

    public Texture CoolTime_00;

    public Texture NanoSBar;
    public Texture R_Bar;

    public Texture BoostCount;
    public Texture PotionCount;

    public Rect[] ABCIconRect =
		{
			new Rect(50, 35, 15, 15),
			new Rect(127, 35, 15, 15),
			new Rect(204, 35, 15, 15),
		};
    public Rect[] SlotIconRect =
		{
			new Rect(18, 75, 36, 36),
			new Rect(96, 75, 36, 36),
			new Rect(172, 75, 36, 36),
		};
    public Rect[] ABCBackRect =
		{
			new Rect(7, 16, 56, 72),
			new Rect(83, 16, 56, 72),
			new Rect(160, 16, 56, 72),
		};
    /// <summary>
    /// Viewport rects for the slot models, in group coordinates. SetSelectedNanoSlot tweens them,
    /// and the first draw rewrites any entry whose top is above 0.
    /// </summary>
    public Rect[] NanoRect =
		{
			new Rect(8, -20, 64, 64),
			new Rect(85, -20, 64, 64),
			new Rect(162, -20, 64, 64),
		};
    /// <summary>
    /// When false, OnOwnGUI draws nothing at all.
    /// </summary>
    public bool bRender = true;
    public Rect[] SkillRect =
		{
			new Rect(-5,5, 26,26),
			new Rect(72,5, 26,26),
			new Rect(149,5, 26,26),
		};

    private Transform myuser;
    private cnOwnAvatarStatus ownstatus;
    private cnAvatarStatus status;
    private int[] nanoskillids = new int[3];
    private bool bActive;
    private float[] nanoMaxStamina = new float[3];
    /// <summary>
    /// True when the slot's skill has the Active battery drain type. Only such slots draw the
    /// cooldown sweep.
    /// </summary>
    private bool[] ActiveSkill = new bool[3];
    /// <summary>
    /// Fraction of stamina left, from 0 to 1, set in Update. It is 1 for a slot that has no loaded
    /// icon.
    /// </summary>
    private float[] nanoStaminaRemain = new float[3];
    public Texture[] ABCGumBall = new Texture[3];
    /// <summary>
    /// Set by SetNanoGumBallEffect. When set, ABCGumBall is drawn behind the slot.
    /// </summary>
    private bool[] GumBallEnabled = new bool[3];
    public int[] GumBallTime = new int[3];
    private int[] GumBallType = new int[3];
    public Rect[] GumBallRect =
		{
			new Rect(7, 30, 71, 104),
			new Rect(83, 30, 71, 104),
			new Rect(160, 30, 71, 104),
		};

    /// <summary>
    /// Busy flag, so that only one CheckIcons pass runs its loop at a time. A later pass waits one
    /// frame at a time until the flag clears.
    /// </summary>
    private bool bcheck = false;
    private GUIStyle MenuCenterBox3;
    /// <summary>
    /// Red while either battery is between 1 and 99, otherwise white.
    /// </summary>
    private Color BatteryColor;
    // Cached Rect for faster calculation
    private Rect RenderRect = new Rect();
    private Rect RenderRect2 = new Rect();
    private Rect nnRect = new Rect();

    private float timer = 0;
    /// <summary>
    /// Null until the first DoWindow. The non-selected slots tween back to these rects.
    /// </summary>
    private Rect[] originNanoRect;

    /// <summary>
    /// Keys are -1 for no selection and 0 to 2 for a selected slot. SetSelectedNanoSlot indexes it
    /// directly, so any other slot number throws KeyNotFoundException.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, Texture> NanoWhells = new Dictionary<int, Texture>();

    public cnNanoWheel()
    {
        // Registers the instance in Cached, through which OnEnable and DoWindow call
        // SetSelectedNanoSlot.
        Cached.cnNanoWheel = this;
    }

    /// <summary>
    /// Returns a slot to its empty values and destroys its model. num must be 0 to 2.
    /// </summary>
    private void ResetNanoSlot(int num)
    {
        if (nanoSlots == null)
            return;

        Models.NanoSlotDef nano = nanoSlots[num];

        if (nanoSlots[num] == null)
            return;

        nano.NanoID = 0;
        nano.NanoStyle = -1;
        nano.SkillIcon = null;
        nano.SkillID = 0;
        nano.NanoIcon = null;
        nano.NanoMaxStamina = 0;
        nano.NanoGumBallTime = 0;

        Destroy(nano.NanoModel);

    }
    /// <summary>
    /// Binds the wheel to an avatar and clears all per-slot state. If the avatar lacks
    /// cnOwnAvatarStatus, ownstatus stays null and CheckNanoIcon does nothing.
    /// </summary>
    private void SetAvatar(Transform tr)
    {
        myuser = tr;
        ownstatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        status = myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        for (int i = 0; i < 3; i++)
        {
            ActiveSkill[i] = false;
            GumBallEnabled[i] = false;
            GumBallType[i] = 0;
            // Only the reference is dropped here. ResetNanoSlot destroys the model object itself.
            nanoAnimations[i] = null;
            GumBallTime[i] = 0;
            ResetNanoSlot(i);
        }

        // Update the Icons
        CheckNanoIcon();
    }
    /// <summary>
    /// Needs Start to have filled nanoSlots first. The loading itself runs in the coroutine, which
    /// is started by name.
    /// </summary>
    public void CheckNanoIcon()
    {
        if (ownstatus == null)
            return;

        if (nanoSlots == null)
            return;

        if (nanoSlots[0] == null)
            return;
        try
        {
            // If Expensive Loop CPU load calculations
            StartCoroutine("CheckIcons");
        }
        catch (System.Exception ex)
        {
            Logger.LogError("CheckNanoIcon ERR: " + ex);
        }
    }
    /* nano Wheel Icon Update */
    IEnumerator CheckIcons()
    {
        // A second request waits for the running pass rather than loading the same slots at the
        // same time.
        while (bcheck == true)
            yield return null;

        bcheck = true;
        for (int i = 0; i < 3; i++)
        {
            var nanoSlot = nanoSlots[i];

            // Loop check
            if (nanoSlot.NanoID != ownstatus.iNanoSlot[i] ||
                (nanoSlot.NanoID == ownstatus.iNanoSlot[i] && nanoskillids[i] != ownstatus.aNanoBank[nanoSlot.NanoID].iSkillID))
            {
                nanoSlot.NanoID = ownstatus.iNanoSlot[i];

                // An ID of zero or below means the slot was emptied.
                if (nanoSlot.NanoID <= 0)
                {
                    // Empty Slot
                    ResetNanoSlot(i);
                    ActiveSkill[i] = false;
                }
                else
                {
                    NanoElement npTable =
                        TableContainer.GetTableData((int)TableContainer.TableIndex.nano, 0, nanoSlot.NanoID) as NanoElement;
                    IconElement piconTable =
                        TableContainer.GetTableData((int)TableContainer.TableIndex.nano, 3, npTable.m_iIcon1) as IconElement;

                    // Used as the divisor in Update's stamina fraction.
                    nanoSlot.NanoMaxStamina = npTable.m_iNanoBattery1;
                    nanoSlot.NanoStyle = npTable.m_iStyle;
                    nanoSlot.SkillID = ownstatus.aNanoBank[nanoSlot.NanoID].iSkillID;
                    SkillElement skTable =
                        TableContainer.GetTableData((int)TableContainer.TableIndex.skill, 0, nanoSlot.SkillID) as SkillElement;


                    // Decides whether this slot gets the cooldown sweep in DoWindow.
                    ActiveSkill[i] = (skTable.m_iBatteryDrainType == (int)SkillInfo.BatteryDrainType.Active);
                    IconElement piconTable2 =
                        TableContainer.GetTableData((int)TableContainer.TableIndex.skill, 2, skTable.m_iIcon) as IconElement;

                    string strIconName = AvatarUtil.GetIconName(piconTable);

                    // Load the proper icon texture
                    var resultHolder = new AssetLoader.ResultHolder();
                    // Nano numbers above 39 load from the custom resource path and the rest from
                    // Icons/. The coroutine waits at each yield until that load finishes.
                    yield return AssetLoader.RequestLoad((npTable.m_iNanoNumber > 39) ? CustomResourceHandler.GetResourcePath("FFRGui/NanoIcons/Normal/" + strIconName + ".png") : "Icons/" + strIconName + ".png", typeof(Texture), resultHolder);
                    // If the load failed, the icon stays null and DoWindow treats the slot as
                    // empty.
                    nanoSlot.NanoIcon = resultHolder.result ? resultHolder.result as Texture2D : null;

                    strIconName = AvatarUtil.GetIconName(piconTable2);

                    // The holder is reused, so it is cleared first; otherwise a failed skill-icon
                    // load would hand back the nano texture.
                    resultHolder.result = null;
                    yield return AssetLoader.RequestLoad("Icons/" + strIconName + ".png", typeof(Texture), resultHolder);
                    nanoSlot.SkillIcon = resultHolder.result ? resultHolder.result as Texture2D : null;
                }
            }
        }

        bcheck = false;
    }
    /// <summary>
    /// Replaces any arrays set in the inspector with fresh three-element ones. The cameras are
    /// created last, into the new nanoCameras array.
    /// </summary>
    void Start()
    {
        nanoSlots = new Models.NanoSlotDef[3];
        nanoCameras = new Camera[3];
        nanoAnimations = new NanoAnimation[3];

        // Label style for the battery counters.
        MenuCenterBox3 = pMenuSkin.GetStyle("centerbox3");

        // Background used while no slot is selected.
        NanoWhells[-1] = AssetLoader.LoadCustom("FFRGui/NanoWheel/nano_whell_-1.png", typeof(Texture2D), true, true) as Texture2D;

        for (int i = 0; i < 3; i++)
        {
            nanoSlots[i] = new Models.NanoSlotDef();
            NanoWhells[i] = AssetLoader.LoadCustom("FFRGui/NanoWheel/nano_whell_" + i + ".png", typeof(Texture2D), true, true) as Texture2D;
        }

        SetupNanoCameras();
    }
    void OnEnable()
    {
        // Before the first draw the origins are not captured; SetOriginalRectValues sets the
        // background then.
        if (originNanoRect == null)
            return;

        // When no nano is active, the selection is reset to -1, which in Full mode tweens the
        // rects back and shows the unselected background.
        if (status == null || status?.iCurActiveNanoSlot < 0)
        {
            Cached.cnNanoWheel.SetSelectedNanoSlot(-1);
        }
    }
    void Update()
    {
        if (nanoSlots == null)
            return;
        if (nanoSlots[0] == null)
            return;

        if (ownstatus != null)
        {
            // Example: nano battery 50 and weapon battery 0 gives red. Both at 0 or both at 100 or
            // more gives white.
            if ((ownstatus.iBatteryNano > 0 && ownstatus.iBatteryNano < 100) || (ownstatus.iBatteryWpn > 0 && ownstatus.iBatteryWpn < 100))
                BatteryColor = Color.red;
            else
                BatteryColor = Color.white;
        }
        else
        {
            BatteryColor = Color.white;
        }


        for (int i = 0; i < 3; i++)
        {
            if (nanoSlots[i].NanoIcon)
                nanoStaminaRemain[i] = Mathf.Clamp01((ownstatus?.aNanoBank?[nanoSlots[i].NanoID].iStamina ?? 0) / nanoSlots[i].NanoMaxStamina);
            else
                nanoStaminaRemain[i] = 1;
        }
    }

    public void OnGUI()
    {
        // The GUI matrix is scaled with a bottom-right anchor before any drawing, and the later
        // rotations convert their pivots through the same scaler.
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomRight);
        GUI.depth = 11;
        OnOwnGUI();
    }

    public void OnOwnGUI()
    {
        if (!GameFrame.IsReadyForPlay())
            return;

        if (!bRender)
            return;

        if (ownstatus == null)
            return;

        // Layout and input events are skipped, so each frame draws once.
        if (Event.current.type != EventType.Repaint)
            return;

        if (nanoSlots == null)
            return;

        GUI.skin = pMenuSkin;

        RenderRect = WindowRect;
        // Example: a 223x37 rect on a 1920x1080 screen gives x = 1920 - 223 - 20 = 1677, y = 1080
        // - 37 - 64 - 10 = 969, and a height of 101.
        RenderRect.x = Screen.width - WindowRect.width - 20;
        RenderRect.y = Screen.height - WindowRect.height - 64 - 10;
        RenderRect.height += 64;
        DoWindow(RenderRect);

        // The counters sit in a 76x29 box whose left edge is 81 px to the left of the wheel's left
        // edge. RenderRect2 is the label area, inset 12 px right and 8 px down, and the label is
        // then drawn 8 px higher.
        RenderRect.x -= 81;
        RenderRect.y = Screen.height - 85;
        RenderRect.width = 76;
        RenderRect.height = 29;
        RenderRect2 = RenderRect;
        RenderRect2.x += 12;
        RenderRect2.y += 8;
        // A counter is drawn only while its battery is above zero.
        if (ownstatus.iBatteryNano > 0)
        {
            if (ownstatus.iBatteryNano < 100)
                GUI.color = BatteryColor;
            else
                GUI.color = Color.white;

            GUI.DrawTexture(RenderRect, PotionCount);
            // The format pads to four digits, so 75 shows as 0075.
            GUI.Label(new Rect(RenderRect2.x, RenderRect2.y - 8.0f, RenderRect2.width, RenderRect2.height), ownstatus.iBatteryNano.ToString("0000"), MenuCenterBox3);

            // Resets the tint so that later draws are not coloured.
            GUI.color = Color.white;
        }

        // The weapon counter goes 35 px below the nano counter.
        RenderRect.y += 35;
        RenderRect2.y += 35;
        if (ownstatus.iBatteryWpn > 0)
        {
            if (ownstatus.iBatteryWpn < 100)
                GUI.color = BatteryColor;
            else
                GUI.color = Color.white;

            GUI.DrawTexture(RenderRect, BoostCount);
            GUI.Label(new Rect(RenderRect2.x, RenderRect2.y - 8.0f, RenderRect2.width, RenderRect2.height), ownstatus.iBatteryWpn.ToString("0000"), MenuCenterBox3);

            GUI.color = Color.white;

        }
    }

    /// <summary>
    /// Everything inside the group is placed relative to nRect.
    /// </summary>
    void DoWindow(Rect nRect)
    {
        GUI.BeginGroup(nRect);


        // Need to recache Nano wheel background icon (depends on slot number)
        Rect nanoWheelRect = WindowRect;
        // Pushed down by the same 64 px that OnOwnGUI adds to the group height.
        nanoWheelRect.y += 64;
        GUI.DrawTexture(nanoWheelRect, backTexture);


        // Cycle the Texture for Set Character
        for (int i = 0; i < 3; i++)
        {
            Models.NanoSlotDef cur = nanoSlots[i];

            // A slot counts as filled once its nano icon has loaded. Otherwise a model left over
            // in it is torn down.
            if (cur.NanoIcon != null)
            {
                // Tagging necessary local variables
                var nanoNumber = i;
                var slot = cur;

                if (GumBallEnabled[nanoNumber])
                {
                    GUI.DrawTexture(GumBallRect[nanoNumber], ABCGumBall[slot.NanoStyle]); //GumBall
                }

                GUI.DrawTexture(ABCBackRect[nanoNumber], ABCBack[slot.NanoStyle]); //Shadow BackGround

                if (nanoStaminaRemain[nanoNumber] < 0.2f && nanoNumber != status.iCurActiveNanoSlot)
                {
                    RenderNanoModelCamera(nanoNumber);

                }
                else
                {
                    RenderNanoModelCamera(nanoNumber);
                }


                // The stamina bar is drawn only for slots that are not active, and only once they
                // have used at least 1% of their stamina.
                if (i != status.iCurActiveNanoSlot)
                {

                    if (nanoStaminaRemain[i] < 0.99f)
                    {
                        nnRect = NanoRect[i];
                        // Cartoon mode offsets the bar by 14 and -3 px, and the other modes by 23
                        // and 8 px.
                        nnRect.x += localized.NanoUI == eNanoUI.Cartoon ? 14 : 23;
                        nnRect.y += localized.NanoUI == eNanoUI.Cartoon ? -3 : 8;
                        nnRect.width = 42;
                        nnRect.height = 6;
                        GUI.DrawTexture(nnRect, NanoSBar);

                        // The fill is inset 1 px inside the 42x6 frame. Example: a fraction of 0.5
                        // gives a fill 20 px wide.
                        nnRect.width = 40 * nanoStaminaRemain[i];
                        nnRect.x += 1;
                        nnRect.y += 1;
                        nnRect.height = 4;
                        GUI.DrawTexture(nnRect, R_Bar);
                    }

                }

                // Adjust discharge animation
                if (localized.NanoUI == eNanoUI.Normal || localized.NanoUI == eNanoUI.Full)
                {
                    // Below 20% the model plays its discharge motion. The active slot at 10% or
                    // less also clears the selection.
                    if (nanoStaminaRemain[nanoNumber] < 0.2f && nanoAnimations[nanoNumber] != null)
                    {
                        nanoAnimations[nanoNumber].SetMotion("discharge", 0.15f);
                        if (nanoNumber == status.iCurActiveNanoSlot && nanoStaminaRemain[nanoNumber] <= 0.1f)
                        {
                            Cached.cnNanoWheel.SetSelectedNanoSlot(-1);
                        }
                    }
                }

                // Drawn again after the model so that the background and style icon sit on top of
                // the model view.
                GUI.DrawTexture(ABCBackRect[i], ABCBack[slot.NanoStyle]); //Shadow BackGround
                GUI.DrawTexture(ABCIconRect[i], ABCIcon[slot.NanoStyle]);
            }
            else if (cur.NanoModel != null)
            {
                SetSingleAvatar(i);
            }

            if (cur.SkillIcon)
            {
                GUI.DrawTexture(SkillRect[i], SkillBack); //SkillBack

                GUI.DrawTexture(SkillRect[i], nanoSlots[i].SkillIcon); //SkillICON

                // Slot i reads the cooldown entry 6 + i.
                if (ActiveSkill[i] && GameCondition.IsCoolTime(6 + i))
                {
                    float fBetween = Time.time - GameCondition.GetCoolTime(6 + i);
                    float fMaxTime = GameCondition.GetCoolTimeMax(6 + i);
                    // fBetween now holds the time remaining: the maximum minus the time elapsed.
                    fBetween = fMaxTime - fBetween;
                    // Progress bar
                    int miniInt = Mathf.Min(7, Mathf.FloorToInt(fBetween * 7 / fMaxTime)) - 1;

                    float angle = fBetween * 360.0f / fMaxTime;
                    float miniAngle = angle - miniInt * 45;

                    Rect rect = SkillRect[i];
                    rect.x -= 1;

                    if (angle > 45 && miniInt >= 0)
                    {

                        Vector2 Pivot = new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
                        GUIUtility.RotateAroundPivot(miniAngle - 45, Cached.GlobalUIScaler.GetScaledPoint(Pivot, false));
                        GUI.DrawTexture(rect, CoolTime[Mathf.Min(6, miniInt + 1)]);
                        // Each rotation is undone right after its draw so that later textures are
                        // not rotated.
                        GUIUtility.RotateAroundPivot(-(miniAngle - 45), Cached.GlobalUIScaler.GetScaledPoint(Pivot, false));

                        GUI.DrawTexture(rect, CoolTime[Mathf.Max(1, miniInt)]);
                    }
                    else
                    {
                        // Example: max 10 s and 1 s left gives miniInt -1, angle 36 and miniAngle
                        // 81, so 16 wedges of CoolTime_00 are drawn at 0, 5, up to 75 degrees.
                        var Pivot = new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
                        int Iter = Mathf.FloorToInt(miniAngle / 5.0f);
                        for (int k = 0; k < Iter; ++k)
                        {
                            GUIUtility.RotateAroundPivot(k * 5, Cached.GlobalUIScaler.GetScaledPoint(Pivot, false));
                            GUI.DrawTexture(rect, CoolTime_00);
                            GUIUtility.RotateAroundPivot(-k * 5, Cached.GlobalUIScaler.GetScaledPoint(Pivot, false));
                        }
                    }
                }
            }

            // The slot number icon is drawn for every slot, filled or empty.
            GUI.DrawTexture(SlotIconRect[i], SlotIcon[i]);


        }

        // Captures the origins on the first draw only.
        SetOriginalRectValues();
        GUI.EndGroup();
    }

    /// <summary>
    /// -1 clears the effect on all three slots. Any other value must be 0 to 2 and enables only
    /// that slot.
    /// </summary>
    public void SetNanoGumBallEffect(int iSlotNum)
    {
        if (iSlotNum == -1)
        {
            GumBallEnabled[0] = false;
            GumBallEnabled[1] = false;
            GumBallEnabled[2] = false;
            return;
        }

        GumBallEnabled[iSlotNum] = true;

    }

    /// <summary>
    /// Does nothing in Cartoon mode, which also never builds models.
    /// </summary>
    void SetSingleAvatar(int _nIndex)
    {
        if (localized.NanoUI == eNanoUI.Cartoon)
            return;

        ActiveSkill[_nIndex] = false;
        GumBallEnabled[_nIndex] = false;
        GumBallType[_nIndex] = 0;
        nanoAnimations[_nIndex] = null;
        GumBallTime[_nIndex] = 0;

        ResetNanoSlot(_nIndex);
    }

    /// <summary>
    /// Acts only in Full mode, and needs originNanoRect to have been captured by a draw. The
    /// selected slot grows to 104x104, shifted 12 px left and 11.5 px up from its current rect; the
    /// others return to their origins at 80x93. Each tween takes 0.15 s.
    /// </summary>
    public void SetSelectedNanoSlot(int _slotNum)
    {
        if (localized.NanoUI != eNanoUI.Full)
            return;

        Logger.LogWarning("SetSelectedNanoSlot: " + _slotNum.ToString());
        for (int i = 0; i < NanoRect.Length; i++)
        {
            // A for-loop variable is shared by every lambda that captures it, so each tween needs
            // its own copy to write its own entry.
            var index = i;
            if (index == _slotNum)
            {
                Cached.CnTweenHandler.TweenRect((Rect rect) => { NanoRect[index] = rect; }, NanoRect[index], new Rect(NanoRect[index].x - 12, NanoRect[index].y - 11.5f, 104, 104), 0.15f, TweenEase.EaseInOutQuad);
            }
            else
            {
                Cached.CnTweenHandler.TweenRect((Rect rect) => { NanoRect[index] = rect; }, NanoRect[index], new Rect(originNanoRect[index].x, originNanoRect[index].y, 80, 93), 0.15f, TweenEase.EaseInOutQuad);
            }
        }
        // -1 gives the unselected background, 0 to 2 the background for that slot.
        backTexture = NanoWhells[_slotNum];
    }
    /// <summary>
    /// Builds the slot's model on first use and then draws its camera view into NanoRect.
    /// </summary>
    public void RenderNanoModelCamera(int num)
    {
        if (localized.NanoUI == eNanoUI.Cartoon)
            return;

        var nanoSlot = nanoSlots[num];

        if (nanoSlot.NanoModel == null && nanoSlot.NanoID > 0)
        {
            try
            {
                var nanoInfo = new sNanoInfo { iNanoID = nanoSlot.NanoID };
                // The temporary name is replaced at the end of the build. If the build throws
                // before that, the name check below destroys the model, and it is rebuilt on the
                // next call.
                nanoSlot.NanoModel = new GameObject("ownNano_" + nanoInfo.iNanoID);
                GameObject nano = nanoSlot.NanoModel;

                var cam = nanoCameras[num];

                nano.AddComponent(typeof(NanoAnimation));
                nano.AddComponent(typeof(NanoMoveControllerClone));
                var nanoMoveController = nano.GetComponent(typeof(NanoMoveControllerClone)) as NanoMoveControllerClone;
                var renderCamComponent = cam.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;

                nanoMoveController.SetType(nanoInfo);
                // Slot 0 goes to z -3500, slot 1 to -3600 and slot 2 to -3700, so the three models
                // are kept apart.
                nano.transform.position = new Vector3(0, 0, -3500 - 100 * num);

                Helpers.AvatarHelper.SetNanoPosInGUI(nano, renderCamComponent, -3000, 0.9f, 0.295f);

                nanoAnimations[num] = nano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
                nanoAnimations[num].transform.name = string.Format("nanoModel_{0}", nanoSlot.NanoID);
            }
            catch (System.Exception ex)
            {
                Logger.LogError("(A) RenderNanoModelCamera ERR: " + ex);
            }
        }

        try
        {
            // A mismatch means the model belongs to an earlier nano ID or its build failed. It is
            // destroyed, and nothing is drawn until the next call.
            if (nanoSlot.NanoModel?.name != string.Format("nanoModel_{0}", nanoSlot.NanoID))
            {
                nanoAnimations[num] = null;
                Destroy(nanoSlot.NanoModel);
                nanoSlot.NanoModel = null;
                return;
            }

            AvatarUtil.DrawCamera(NanoRect[num], nanoCameras[num], GlobalUIScaler.GUIAnchor.BottomRight);

        }
        catch (System.Exception ex)
        {
            Logger.LogError("(B) RenderNanoModelCamera ERR: " + ex);
        }

    }

    /// <summary>
    /// Rects with a top above 0 are moved 12 px left to y -2.5 and resized to 80x93. The default
    /// rects, at y -20, are kept as they are.
    /// </summary>
    void SetOriginalRectValues()
    {
        if (originNanoRect != null)
            return;

        originNanoRect = new Rect[NanoRect.Length];
        for (int i = 0; i < NanoRect.Length; ++i)
        {
            if (NanoRect[i].top > 0)
            {
                NanoRect[i] = new Rect(
                    NanoRect[i].left - 12.0f, -2.5f, //y
                    80, //width
                    93); //height
            }

            originNanoRect[i] = NanoRect[i];

        }
        // Starts with no slot shown as selected.
        backTexture = NanoWhells[-1];
    }
    void SetupNanoCameras()
    {
        for (int i = 0; i < nanoCameras.Length; ++i)
        {
            // Each slot gets a camera at depth -100 that clears only depth. It is disabled so that
            // it does not render by itself every frame.
            nanoCameras[i] = new GameObject("").AddComponent(typeof(Camera)) as Camera;
            nanoCameras[i].depth = -100;
            nanoCameras[i].clearFlags = CameraClearFlags.Depth;
            nanoCameras[i].gameObject.AddComponent(typeof(cnSimpleCharRenderCamera));
            nanoCameras[i].enabled = false;
        }
    }
}
