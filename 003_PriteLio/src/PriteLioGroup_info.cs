/*
 * Draws the party frames for every group member except the local player, plus one frame for a
 * group NPC, and animates each health bar. Update advances per-slot HpAnim state from
 * cnGroupManager data each frame and refreshes the NPC's table rows when its type changes.
 * OnOwnGUI, called from outside, then stacks the frames, and DrawHpBar reads that animation state.
 * Start must run first, since it fetches GroupManager from GlobalManager and allocates the
 * animation slots. The nano name also needs LoadAssets to have filled nanoscript.
 */
using UnityEngine;

public class PriteLioGroup_info : MonoBehaviour
{
    public Rect FreeChatRect = new Rect(3f, 5f, 18f, 14f);

    public Rect WindowRect = new Rect(2f, 0f, 198f, 48f);

    public Rect character_nameRect = new Rect(10f, -4f, 180f, 20f);

    public Rect character_level_textRect = new Rect(40f, 25f, 25f, 20f);

    public Rect character_hpRect = new Rect(7f, 17f, 186f, 4f);

    public Rect nano_nameRect = new Rect(60f, 15f, 96f, 20f);

    public Rect nano_hpFameRect = new Rect(60f, 35f, 111f, 6f);

    public Rect nano_hpRect = new Rect(61f, 36f, 109f, 4f);

    public Rect Nano_IconRect = new Rect(172f, 21f, 26f, 26f);

    public Rect Window2Rect = new Rect(5f, 0f, 192f, 28f);

    public Rect npcHPRect = new Rect(10f, 17f, 180f, 4f);

    public Rect npcNameRect = new Rect(10f, -4f, 180f, 20f);

    public GUISkin pMenuSkin;

    public Texture backTexture;

    public Texture barTexture;

    public Texture nanobackTexture;

    public Texture npcBackTexture;

    public Transform GroupNpc;

    public Texture FreeChatTexture;

    private int iGroupNpcType;

    private NpcTableElement npcTable;

    private StringTableElement npcStringTable;

    public cnGroupManager GroupManager;

    private NanoTableScript nanoscript;

    private Rect RenderRect;

    // ========= GROUP HP BAR ANIMATION =========
    private const float kGhostHold = 0.15f;

    /// <summary>
    /// Fraction of the bar per second that the damage segment drains once the hold ends, so a
    /// full-bar hit fades in about 1.2 s.
    /// </summary>
    private const float kGhostSpeed = 0.85f;

    /// <summary>
    /// Fraction of the bar per second that the fill grows back during healing.
    /// </summary>
    private const float kHealSpeed = 0.85f;

    private static readonly Color kGhostColor = new Color(1f, 0.3f, 0.2f, 0.9f);

    /// <summary>
    /// Per-bar animation state, all as 0..1 fractions of max HP. hpValue is the true fraction,
    /// fillHp is the drawn fill that snaps down on damage and rises gradually on heal, and
    /// displayHp is the trailing edge of the damage segment. A prevHP of -1 marks a slot with no
    /// sample yet.
    /// </summary>
    private class HpAnim
    {
        /// <summary>
        /// Group member this slot tracks; a change triggers Reset so a new member does not inherit
        /// the old member's bar.
        /// </summary>
        public ulong uid;

        public int prevHP = -1;

        public float hpValue;

        public float displayHp;

        public float fillHp;

        public float ghostHold;

        public void Reset()
        {
            prevHP = -1;
            hpValue = 0f;
            displayHp = 0f;
            fillHp = 0f;
            ghostHold = 0f;
        }

        /// <summary>
        /// Takes one HP sample per frame. Example with max 200 dropping from 200 to 100: num is 0.5
        /// and fillHp snaps to 0.5, while displayHp holds at 1.0 for 0.15 s and then falls by 0.85
        /// per second to 0.5. Healing from 100 to 150 instead sets displayHp to 0.75 at once and
        /// lets fillHp climb from 0.5 to 0.75 in about 0.3 s.
        /// </summary>
        public void Advance(int cur, int max, float dt)
        {
            // A max of zero or below yields an empty bar; the clamp keeps overheal or negative HP
            // inside 0..1.
            float num = (max > 0) ? Mathf.Clamp01((float)cur / (float)max) : 0f;
            hpValue = num;
            // First sample after a reset shows the value directly, with no animation.
            if (prevHP < 0)
            {
                displayHp = num;
                fillHp = num;
            }
            else if (cur < prevHP)
            {
                // Each hit restarts the hold, so the segment does not start draining while hits
                // keep coming.
                ghostHold = kGhostHold;
            }
            else if (cur > prevHP)
            {
                // Healing drops any pending damage segment immediately.
                displayHp = num;
                ghostHold = 0f;
            }

            prevHP = cur;
            if (displayHp > num)
            {
                if (ghostHold > 0f)
                {
                    ghostHold -= dt;
                }
                else
                {
                    // Max stops the drain from overshooting the new value.
                    displayHp = Mathf.Max(num, displayHp - dt * kGhostSpeed);
                }
            }
            else
            {
                // Covers displayHp at or below the target, so it never sits under the true value.
                displayHp = num;
            }

            if (fillHp > num)
            {
                // Fill follows damage at once; only healing is animated.
                fillHp = num;
            }
            else if (fillHp < num)
            {
                fillHp = Mathf.Min(num, fillHp + dt * kHealSpeed);
            }
        }
    }

    /// <summary>
    /// One slot per entry of m_sGroupInfo, indexed the same way; grown by EnsureHpAnims.
    /// </summary>
    private HpAnim[] hpAnims;

    private HpAnim npcHpAnim;

    /// <summary>
    /// Scratch rectangle reused by DoWindow and DrawHpBar for bar widths.
    /// </summary>
    private Rect progress;

    private void Awake()
    {
    }

    private void Start()
    {
        // Manager id 13 is looked up once here; Update and OnOwnGUI then use GroupManager
        // directly.
        GameObject manager = GlobalManager.GetManager(13);
        GroupManager = (manager.GetComponent(typeof(cnGroupManager)) as cnGroupManager);
        EnsureHpAnims();
    }

    public void LoadAssets()
    {
        // Fetched once; later calls keep the cached table.
        if (nanoscript == null)
        {
            // Events work as request/response here: slot 0 carries a request id in and the result
            // out after SendEvent.
            CnEvent cnEvent = new CnEvent(1, 0);
            cnEvent[0] = 9;
            CnEvent.SendEvent(cnEvent);
            nanoscript = (NanoTableScript)cnEvent[0];
        }
    }

    private void Update()
    {
        // The NPC bar is advanced with npcTable as it stood before this frame's type check below.
        UpdateHpAnims(Time.deltaTime);
        if (GroupManager.m_iNpcGroupSize > 0)
        {
            // Table lookups run only when the NPC type changes, not every frame.
            if (GroupManager.m_NpcGroupInfo.iNPC_Type != iGroupNpcType)
            {
                npcTable = null;
                npcStringTable = null;
                iGroupNpcType = GroupManager.m_NpcGroupInfo.iNPC_Type;
                CnEvent cnEvent = new CnEvent(1, 0);
                cnEvent[0] = 10;
                CnEvent.SendEvent(cnEvent);
                NpcTableScript npcTableScript = (NpcTableScript)cnEvent[0];
                // Table 0 holds NPC rows by type; the row's name id then indexes table 1 for the
                // display string.
                npcTable = (NpcTableElement)npcTableScript.GetAt(0, iGroupNpcType);
                if (npcTable != null)
                {
                    npcStringTable = (StringTableElement)npcTableScript.GetAt(1, npcTable.m_iNpcName);
                }
            }
        }
        else
        {
            // Clearing the cached type makes the next NPC of a nonzero type, even the same one,
            // trigger a fresh lookup.
            iGroupNpcType = 0;
        }
    }

    private void SetGroupNpc(Transform npc)
    {
    }

    public void OnOwnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(global::GlobalUIScaler.GUIAnchor.TopLeft);
        // While a system popup is open, all controls drawn below are disabled.
        if (cnSystemMessageManager.IsSysPopUp())
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }

        GUI.skin = pMenuSkin;
        GUI.depth = 11;
        int num = 0;
        for (int i = 0; i < GroupManager.m_iGroupSize; i++)
        {
            // The local player is skipped, and num counts only the frames actually drawn, so the
            // skip leaves no gap.
            if (GroupManager.mystatus.iUniqueID != (long)GroupManager.m_sGroupInfo[i].iPCUID)
            {
                RenderRect = WindowRect;
                // Frames are 50 px apart starting 100 px down: with WindowRect.y of 0 the first
                // shown member gets y 100 and the second 150.
                RenderRect.y += (float)(num * 50 + 100);
                DoWindow(i, RenderRect);
                num++;
            }
        }

        if (GroupManager.m_iNpcGroupSize > 0)
        {
            RenderRect = Window2Rect;
            // This offset counts every group slot, including the skipped local player; with a
            // group of 3, members sit at 100 and 150 and the NPC frame at 250.
            RenderRect.y += (float)(GroupManager.m_iGroupSize * 50 + 100);
            DoNpcWindow(RenderRect);
        }
    }

    private void DoNpcWindow(Rect npcRect)
    {
        // Nothing is drawn until Update has resolved both table rows for the NPC.
        if (npcTable != null && npcStringTable != null)
        {
            GUI.BeginGroup(npcRect);
            GUI.DrawTexture(Window2Rect, npcBackTexture);
            DrawHpBar(npcHPRect, npcHpAnim);
            GUI.Label(npcNameRect, npcStringTable.m_strName);
            GUI.EndGroup();
        }
    }

    private void DoWindow(int iwindowID, Rect wRect)
    {
        // Everything until EndGroup is positioned relative to wRect.
        GUI.BeginGroup(wRect);
        GUI.DrawTexture(WindowRect, backTexture);
        GUI.Label(character_nameRect, GroupManager.m_sGroupInfo[iwindowID].szFirstName + " " + GroupManager.m_sGroupInfo[iwindowID].szLastName);
        GUI.Label(character_level_textRect, GroupManager.m_sGroupInfo[iwindowID].iLv.ToString());
        DrawHpBar(character_hpRect, GetHpAnim(iwindowID));
        // The nano panel appears only when the member flags a nano and its id is positive.
        if (GroupManager.m_sGroupInfo[iwindowID].bNano == 1 && GroupManager.m_sGroupInfo[iwindowID].Nano.iID > 0)
        {
            CnEvent cnEvent = new CnEvent(1, 0);
            cnEvent[0] = 9;
            CnEvent.SendEvent(cnEvent);
            NanoTableScript nanoTableScript = (NanoTableScript)cnEvent[0];
            // This row supplies the battery capacity that scales the stamina bar.
            NanoElement nanoElement = (NanoElement)nanoTableScript.GetAt(0, (int)GroupManager.m_sGroupInfo[iwindowID].Nano.iID);
            GUI.DrawTexture(nano_hpFameRect, nanobackTexture);
            Texture iconTexture = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(27, GroupManager.m_sGroupInfo[iwindowID].Nano.iSkillID));
            // The name comes through nanoscript, which LoadAssets must have filled;
            // nanoTableScript above is used only for the battery value.
            GUI.Label(nano_nameRect, nanoscript.m_pNanoStringData[nanoscript.m_pNanoData[(int)GroupManager.m_sGroupInfo[iwindowID].Nano.iID].m_iNanoName].m_strName);
            progress = nano_hpRect;
            // Stamina over battery capacity, capped at 1: stamina 30 of 60 fills 54.5 of the 109
            // px.
            progress.width *= Mathf.Min(1f, (float)GroupManager.m_sGroupInfo[iwindowID].Nano.iStamina / (float)nanoElement.m_iNanoBattery1);
            GUI.DrawTexture(progress, barTexture);
            GUI.DrawTexture(Nano_IconRect, iconTexture);
        }

        GUI.EndGroup();
        // Status / spell icons for this group member, drawn as a row to the
        // right of the portrait frame.
        if (PriteLioSkillBuffIcon.Instance != null)
        {
            // Drawn after EndGroup, so these are outer coordinates: with wRect.x 2 and a 198 px
            // frame the row starts at x 204, 11 px below the frame top.
            PriteLioSkillBuffIcon.Instance.DrawMemberBuffRow(
                wRect.x + WindowRect.width + GROUP_BUFF_GAP,
                wRect.y + GROUP_BUFF_TOP,
                GroupManager.m_sGroupInfo[iwindowID].iPC_ID,
                GroupManager.m_sGroupInfo[iwindowID].iConditionBitFlag);
        }
    }

    private const float GROUP_BUFF_GAP = 4f;
    private const float GROUP_BUFF_TOP = 11f;

    // ========= GROUP HP BAR ANIMATION HELPERS =========
    private void EnsureHpAnims()
    {
        // Falls back to 6 slots while the manager or its array is missing.
        int num = (GroupManager != null && GroupManager.m_sGroupInfo != null) ? GroupManager.m_sGroupInfo.Length : 6;
        // The array only grows; existing HpAnim objects are carried over so their animation
        // continues.
        if (hpAnims == null || hpAnims.Length < num)
        {
            HpAnim[] array = new HpAnim[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = ((hpAnims != null && i < hpAnims.Length && hpAnims[i] != null) ? hpAnims[i] : new HpAnim());
            }

            hpAnims = array;
        }

        // npcHpAnim is created once and then kept.
        npcHpAnim = ((npcHpAnim != null) ? npcHpAnim : new HpAnim());
    }

    private HpAnim GetHpAnim(int slot)
    {
        // Grows the array first if m_sGroupInfo has become longer.
        EnsureHpAnims();
        return hpAnims[slot];
    }

    private void UpdateHpAnims(float dt)
    {
        if (GroupManager == null)
        {
            return;
        }

        EnsureHpAnims();
        // Loops only over occupied slots, bounded by the array length.
        int i = GroupManager.m_iGroupSize;
        if (i > hpAnims.Length)
        {
            i = hpAnims.Length;
        }

        for (int j = 0; j < i; j++)
        {
            HpAnim hpAnim = hpAnims[j];
            ulong iPCUID = GroupManager.m_sGroupInfo[j].iPCUID;
            // A different member now occupies this slot, so it starts from a fresh sample instead
            // of animating from the previous member's HP.
            if (hpAnim.uid != iPCUID)
            {
                hpAnim.uid = iPCUID;
                hpAnim.Reset();
            }

            hpAnim.Advance(GroupManager.m_sGroupInfo[j].iHP, GroupManager.m_sGroupInfo[j].iMaxHP, dt);
        }

        // Vacated slots are cleared once by setting uid to 0, so a member who later fills them
        // starts without animation.
        for (int k = i; k < hpAnims.Length; k++)
        {
            if (hpAnims[k].uid != 0L)
            {
                hpAnims[k].uid = 0uL;
                hpAnims[k].Reset();
            }
        }

        if (GroupManager.m_iNpcGroupSize > 0 && npcTable != null)
        {
            // NPC max HP comes from its table row, not from the group data.
            npcHpAnim.Advance(GroupManager.m_NpcGroupInfo.iHP, npcTable.m_iHP, dt);
        }
        else
        {
            npcHpAnim.Reset();
        }
    }

    private void DrawHpBar(Rect baseRect, HpAnim a)
    {
        // The 0.0005 margin skips a near-invisible sliver. The segment spans from the current
        // value to displayHp: on a 186 px bar at hpValue 0.5 and displayHp 0.8 it starts 93 px in
        // and is 55.8 px wide.
        if (a.displayHp > a.hpValue + 0.0005f)
        {
            Rect position = baseRect;
            position.x = baseRect.x + baseRect.width * a.hpValue;
            position.width = baseRect.width * (a.displayHp - a.hpValue);
            // GUI.color is global, so it is saved and restored to keep the tint off the fill and
            // later widgets.
            Color color = GUI.color;
            GUI.color = kGhostColor;
            GUI.DrawTexture(position, barTexture);
            GUI.color = color;
        }

        progress = baseRect;
        // Fill width follows fillHp, which trails hpValue during healing.
        progress.width *= a.fillHp;
        GUI.DrawTexture(progress, barTexture);
    }
}
