/*
 * Builds and draws the grid of nano slots for an inspected player. PlayerInspectGuiHandler stores
 * the player's nano bank here and calls BuildNanos. BuildNanos turns each of 42 table entries into
 * a NanoSlotDef. RenderHandler, through RenderNanos, lays those slots out in a scrolling grid of
 * eight columns. Slots marked with NanoGroup -1 are left out of the grid.
 */
using System;
using UnityEngine;

namespace PriteLio.PlayerInspectGui
{
    public class NanosTabHandler : CnBehaviour
    {
        public PlayerInspectGui PlayerInspectGui;

        public NanosTab NanosTab;

        public sNano[] nanoBank;

        public Models.NanoSlotDef[] nanoSlots;

        public Texture2D panelBackgroundTexture;

        public sItemBase[] nanoPowerItems;

        private Vector2 vecScrollPos;

        public void BuildNanos()
        {
            // Without a nano bank there is nothing to build, so nanoSlots keeps whatever it held
            // before.
            if (nanoBank == null) { return; }

            try
            {
                // The slot array is rebuilt on each call, so nanoSlots always reflects the nano
                // bank most recently assigned. The loop reads nanoBank[0] through nanoBank[41], so
                // a shorter bank throws; the exception is caught and logged below.
                nanoSlots = new Models.NanoSlotDef[42];
                int contentLevelCap = DongLoader.GetContentLevelCap();
                for (int i = 0; i < 42; i++)
                {
                    NanoElement nanoElement = (NanoElement)TableContainer.GetTableData(9, 0, i);
                    // A negative content level cap disables the level filter. Nanos above the cap
                    // get NanoGroup -1, which RenderNanos skips.
                    if (contentLevelCap >= 0 && nanoElement.m_iNanoLevel > contentLevelCap)
                    {
                        nanoSlots[i] = new Models.NanoSlotDef
                        {
                            Index = i,
                            NanoGroup = -1
                        };
                        continue;
                    }
                    IconElement iconElement = (IconElement)TableContainer.GetTableData(9, 3, nanoElement.m_iIcon1);
                    Models.PlayerInventoryItem playerInventoryItem = new Models.PlayerInventoryItem
                    {
                        iSlotType = 5,
                        SlotID = i,
                        Name = "",
                        IconID = 0,
                        ItemType = InventoryManagerScript.sItemType.eItemType_Nano,
                        IsEquipped = false,
                        iOpt = ((nanoBank[i].iID > 0) ? 0 : (-1)),
                        icon = null,
                        iID = nanoElement.m_iNanoNumber,
                        iNanoGroupID = nanoElement.m_iNanoGroup,
                        selNano = nanoBank[i],
                        isOtherItem = true
                    };
                    // Owned nanos use icon variant 1 and other nanos use variant 5. Only owned
                    // nanos get an outline, coloured by the nano's style and named by its nano
                    // number.
                    Texture2D iconTexture = AvatarUtil.GetIconTexture(iconElement, (nanoBank[i].iID > 0) ? 1 : 5);
                    Models.NanoSlotDef nanoSlotDef = new Models.NanoSlotDef
                    {
                        Index = i,
                        NanoID = nanoElement.m_iNanoNumber,
                        NanoIcon = ((nanoBank[i].iID > 0) ? TextureHandler.SetOutline(iconTexture, Cached.NanoStyleColors[nanoElement.m_iStyle], 2, $"nano_{nanoElement.m_iNanoNumber}") : iconTexture),
                        PlayerInventoryItem = playerInventoryItem,
                        NanoGroup = nanoElement.m_iNanoGroup,
                        NanoLevel = nanoElement.m_iNanoLevel,
                        Unlocked = (nanoBank[i].iID > 0)
                    };
                    nanoSlots[i] = nanoSlotDef;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("BuildNanos ERR: " + ex);
            }

        }

        private void RenderNanos()
        {
            if (nanoSlots == null) { return; }
            GUI.skin = Cached.InventoryManagerScript.FFGuiSkin;

            // Each cell is 67 pixels square on a 69-pixel pitch, in rows of 8. For 42 nanos that
            // gives ceil(42 / 8) = 6 rows.
            int num = 67;
            int num2 = 8;
            int num3 = Mathf.CeilToInt(42f / (float)num2);

            try
            {
                // The scroll content height is rows times pitch: 6 × 69 = 414.
                vecScrollPos = PriteLioScrollWheel.Begin(NanosTab.nanosListContentRect, vecScrollPos, new Rect(0f, 0f, (float)(5 * (num + 2)), (float)(num3 * (num + 2))), false, false);
                int num4 = 0;
                int num5 = 0;
                for (int i = 0; i < nanoSlots.Length; i++)
                {
                    Models.NanoSlotDef nanoSlotDef = nanoSlots[i];
                    // Index 0 and slots hidden by the level cap do not use a grid cell. The column
                    // counter advances only for slots that are drawn.
                    if (nanoSlotDef.NanoGroup >= 0 && i != 0)
                    {
                        GUIStyle fFSlot = Cached.InventoryManagerScript.FFSlot;
                        Rect rect = new Rect((float)((num + 2) * num4), (float)((num + 2) * num5), (float)num, (float)num);
                        num4++;
                        Cached.InventoryManagerScript.DragButton(rect, new GUIContent(nanoSlotDef.NanoIcon), fFSlot, nanoSlotDef.PlayerInventoryItem, false, false, InventoryManagerScript.sItemType.eItemType_Nano, true, false);
                        // The group icon is drawn 12 pixels below the top of the slot, and its
                        // label is offset inside that icon.
                        Rect position = new Rect(rect.x, rect.y + 12f, 55f, 55f);
                        GUI.DrawTexture(position, nanoSlotDef.NanoGroupInfo.NanoGroupIcon);
                        GUI.Label(new Rect(position.x + 19f, position.y + 36f, position.width, position.height), nanoSlotDef.NanoGroupName);
                        // The row wraps after every eighth drawn slot. For example, after the 8th
                        // slot num4 becomes 8, 8 % 8 == 0, so the 9th slot lands at (0, 69).
                        if (num4 % num2 == 0)
                        {
                            num5++;
                            num4 = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("RenderNanos ERR: " + ex);
            }

            // EndScrollView is outside the try, so the view opened by Begin is still closed when
            // an exception stops the loop.
            GUI.EndScrollView();
        }

        public void OnHandlerStart()
        {
        }

        public void OnHandlerEnable()
        {
        }

        public void OnHandlerDisable()
        {
        }

        public void RenderHandler()
        {
            RenderNanos();
        }

        public void ClearHandler()
        {
        }
    }
}
