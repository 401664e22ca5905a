/*
 * Shows a player's nano collection as a scrollable grid of icons drawn over a panel background.
 * Start loads the background and caches the inventory manager. BuildNanos turns nanoBank, indexed
 * by table row, into 42 slot records built from the nano table, and marks a slot unlocked when its
 * bank entry has a positive iID. Render draws the background and then lays those slots out in a
 * scroll view, handing each one to the inventory manager's DragButton. Clear drops the data, so
 * only the background is drawn until a bank is set and BuildNanos runs again.
 */
using System;

using UnityEngine;

namespace PriteLio.PlayerInspect
{
    public class Panel_Nanos : CnBehaviour
    {
        public PriteLioPlayerInspect PriteLioPlayerInspect;
        /// <summary>
        /// Indexed by nano table row; BuildNanos reads entries 0 to 41, so the bank needs at least
        /// 42 entries.
        /// </summary>
        public sNano[] nanoBank;
        /// <summary>
        /// Filled by BuildNanos; while it is null, RenderNanos returns before drawing anything.
        /// </summary>
        public Models.NanoSlotDef[] nanoSlots;
        public Texture2D panelBackgroundTexture = null;
        public sItemBase[] nanoPowerItems;
        /// <summary>
        /// Scroll offset kept between GUI passes; BeginScrollView returns the updated value, which
        /// is stored back here.
        /// </summary>
        Vector2 vecScrollPos;
        InventoryManagerScript InventoryManagerScript;
        /// <summary>
        /// Must run before Render, because Render reads the size of panelBackgroundTexture.
        /// </summary>
        public override void Start()
        {
            panelBackgroundTexture = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/PlayerInspectFrame/PlayerInspectFrame_NanosPanel.png"), typeof(Texture2D), true, false, true) as Texture2D;
            InventoryManagerScript = Cached.InventoryManagerScript;
            vecScrollPos = Vector2.zero;
        }
        public void BuildNanos()
        {
            if (nanoBank == null)
                return;

            try
            {
                // Row i of the nano table pairs with nanoBank[i]. On a shorter bank, the index
                // error is caught below, and every later entry of nanoSlots stays null.
                nanoSlots = new Models.NanoSlotDef[42];
                for (int i = 0; i < 42; i++)
                {
                    NanoElement NanoData = (NanoElement)TableContainer.GetTableData((int)eDataTable.eDataTable_Nano, 0, i);
                    // The icon record comes from sub-table 3, keyed by the nano's m_iIcon1.
                    IconElement IconData = (IconElement)TableContainer.GetTableData((int)eDataTable.eDataTable_Nano, 3, NanoData.m_iIcon1);
                    Models.PlayerInventoryItem item = new Models.PlayerInventoryItem
                    {
                        iSlotType = 5,
                        SlotID = i,
                        Name = "",
                        IconID = 0,
                        ItemType = global::InventoryManagerScript.sItemType.eItemType_Nano,
                        IsEquipped = false,
                        iOpt = (nanoBank[i].iID > 0) ? 0 : -1,
                        icon = null,
                        iID = NanoData.m_iNanoNumber,
                        iNanoGroupID = NanoData.m_iNanoGroup,
                        selNano = nanoBank[i],
                        isOtherItem = true,
                    };

                    // Unlocked slots ask for icon variant 1 and locked slots for variant 5. Only
                    // unlocked icons then get a two-pixel outline in their style's colour, keyed
                    // by nano number.
                    var pNanoIconTexture = AvatarUtil.GetIconTexture(IconData, (nanoBank[i].iID > 0) ? 1 : 5);
                    Models.NanoSlotDef slot = new Models.NanoSlotDef
                    {
                        Index = i,
                        NanoID = NanoData.m_iNanoNumber,
                        NanoIcon = (nanoBank[i].iID > 0) ? TextureHandler.SetOutline(pNanoIconTexture, Cached.NanoStyleColors[NanoData.m_iStyle], 2, $"nano_{NanoData.m_iNanoNumber}") : pNanoIconTexture,
                        PlayerInventoryItem = item,
                        NanoGroup = NanoData.m_iNanoGroup,
                        NanoLevel = NanoData.m_iNanoLevel,
                        Unlocked = (nanoBank[i].iID > 0),
                    };
                    nanoSlots[i] = slot;
                }

                for (int i=0; i <nanoPowerItems.Length; i++)
                {
                    int type = nanoPowerItems[i].iID;
                }

            }
            catch (Exception e) {
                // The error is logged, not rethrown, so slots built before the failure stay in
                // nanoSlots.
                Logger.LogError("BuildNanos ERR: " + e);
            }
        }
        
        void RenderNanos()
        {
            if (nanoSlots == null)
                return;

            GUI.skin = InventoryManagerScript.FFGuiSkin;
            // The group is positioned and sized from the parent inspector's background texture, so
            // that texture must be loaded.
            GUI.BeginGroup(new Rect(GlobalUIScaler.GetRelativeX(0.1f, PriteLioPlayerInspect.backgroundTexture.width + 115, GlobalUIScaler.GUIAnchor.Center), GlobalUIScaler.GetRelativeY(PriteLioPlayerInspect.backgroundTexture.height - 85, 0, GlobalUIScaler.GUIAnchor.Center), PriteLioPlayerInspect.backgroundTexture.width+50, PriteLioPlayerInspect.backgroundTexture.height) ,"");
            const int iconSize = 67;
            var iSlotsPerRow = 8;
            // Each cell is the 67-pixel icon plus a 2-pixel gap, so 69 pixels. 42 slots at 8 per
            // row need ceil(5.25) = 6 rows, which makes the content 6 × 69 = 414 pixels tall.
            var iRowsNeeded = Mathf.CeilToInt(42f / iSlotsPerRow);
            try
            {
                var vScrollBegin = vecScrollPos;
                var vContentSize = new Rect(0f, 0f, 5 * (iconSize + 2), iRowsNeeded * (iconSize + 2));

                vecScrollPos = GUI.BeginScrollView(contentRect, vScrollBegin, vContentSize, false, false);
                int ix = 0;
                int iy = 0;
                for (int i = 0; i < nanoSlots.Length; i++)
                {
                    var slot = nanoSlots[i];
                    // Index 0 and any slot with a negative group are skipped and take no grid
                    // cell.
                    if (slot.NanoGroup >= 0 && i != 0)
                    {
                        // ix is advanced before the slot is drawn, so the first slot of each row
                        // sits in column 1 at x = 69, and column 0 stays empty.
                        ix++;

                        GUIStyle stylecopy = InventoryManagerScript.FFSlot;
                        var slotRect = new Rect((iconSize + 2) * ix, (iconSize + 2) * iy, iconSize, iconSize);

                        InventoryManagerScript.DragButton(
                            slotRect, 
                            new GUIContent(slot.NanoIcon), 
                            stylecopy, 
                            slot.PlayerInventoryItem, 
                            false, 
                            false, 
                            global::InventoryManagerScript.sItemType.eItemType_Nano, 
                            true,
                            false
                        );

                        // The group icon is drawn 12 pixels below the slot's top at 55×55, and its
                        // name is drawn at +19, +36 inside that area.
                        var groupRect = new Rect(slotRect.x, (slotRect.y + 12), 55, 55);
                        
                        GUI.DrawTexture(
                            groupRect, slot.NanoGroupInfo.NanoGroupIcon
                        );

                        GUI.Label(
                            new Rect(groupRect.x + 19, groupRect.y + 36, groupRect.width, groupRect.height),
                            slot.NanoGroupName
                        );
                        // After a slot is drawn in column 8 (x = 552), the row wraps, so each row
                        // holds eight slots in columns 1 to 8.
                        if (ix % iSlotsPerRow == 0)
                        {
                            iy++;
                            ix = 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError("RenderNanos ERR: " + e);
            }
            // These calls sit outside the try, so the scroll view and group are still closed when
            // the loop throws, keeping GUI Begin and End calls paired.
            GUI.EndScrollView();
            GUI.EndGroup();
        }

        public void Render()
        {

            // The background is centred at its native pixel size before the slots are drawn over
            // it.
            GUI.DrawTexture(new Rect(GlobalUIScaler.GetRelativeX(0.1f, panelBackgroundTexture.width, GlobalUIScaler.GUIAnchor.Center), GlobalUIScaler.GetRelativeY(0, panelBackgroundTexture.height, GlobalUIScaler.GUIAnchor.Center), panelBackgroundTexture.width, panelBackgroundTexture.height), panelBackgroundTexture);
            RenderNanos();
        }
        public void Clear()
        {
            try
            {
                // With nanoSlots null, RenderNanos returns early; BuildNanos must run on a new
                // bank before slots show again.
                nanoBank = null;
                nanoSlots = null;
                nanoPowerItems = null;
            }
            catch (Exception e)
            {
                Logger.LogError("Panel_Nanos Clear ERR: " + e);
            }
        }
        
        /// <summary>
        /// Viewport of the scroll view, in the group's coordinates.
        /// </summary>
        Rect contentRect = new Rect(7, 42, 630, 600);
    }
}
