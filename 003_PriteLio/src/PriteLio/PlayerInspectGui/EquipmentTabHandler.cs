/*
 * Builds and draws the equipment tab of a player inspect panel from the fields a caller fills in
 * beforehand (equipped items, nanos, style, stats and dye colors). The setup order is
 * SetupComponents (cameras, styles, rotate buttons), then BuildAvatarModel, BuildEquippedNanos,
 * SetupEquippedItems and SetPlayerInfo, which turn raw slot data into models, display rows and tab
 * labels. RenderHandler then runs each GUI pass and reads only those prepared structures. It also
 * animates slide-out strips that show the extra hat and face slots 9–11 next to their base rows.
 * ClearHandler destroys the models and drops the item arrays.
 */
using System;
using System.Collections.Generic;
using Models;
using UnityEngine;
using Helpers;

namespace PriteLio.PlayerInspectGui
{
    public class EquipmentTabHandler : CnBehaviour
    {
        public PlayerInspectGui PlayerInspectGui;
        public EquipmentTab EquipmentTab;

        /// <summary>
        /// Twelve worn slots: indexes 0–8 feed the nine-row equipment column, 11 feeds the hat
        /// strip and 10 and 9 feed the face strip.
        /// </summary>
        public sItemBase[] equippedItems = new sItemBase[12];
        /// <summary>
        /// Nano IDs per nano slot; 0 or less means the slot is empty, and only the first three
        /// entries are ever rendered.
        /// </summary>
        public short[] equippedNanos = new short[3];
        /// <summary>
        /// Every nano the player owns; equipped nanos are looked up here by iID to get their skill
        /// ID.
        /// </summary>
        public sNano[] nanoBank = new sNano[] {};
        public int PlayerLevel = 1;
        /// <summary>
        /// Guide number counted from 1; SetPlayerInfo turns it into a GuideInfos index clamped to
        /// 0–4.
        /// </summary>
        public int Guide = 2;

        public cnSimpleCharRenderCamera cnSimpleCharRenderCamera; // Use in avatarCamera GameObject.
        /// <summary>
        /// Bit i set means equippedItems[i] is dropped from the avatar model, e.g. 5 (binary 101)
        /// hides slots 0 and 2; the slot rows are unaffected.
        /// </summary>
        public int hideEquipMask = 0;
        /// <summary>
        /// Dye per equipped slot, indexed like equippedItems; may be null or shorter, and every
        /// reader bounds-checks it.
        /// </summary>
        public int[] dyeColors = null;

        public List<GameObject> nanoModels = new List<GameObject>();
        public List<NanoSlotDef> nanoSlots = new List<NanoSlotDef>();

        public PlayerInventoryItem[] playerInventoryItems;
        /// <summary>
        /// Maps each display row to the equippedItems index it was filled from, or -1, so row dye
        /// badges read the right dyeColors entry.
        /// </summary>
        private int[] rowEquipSlot = new int[12];

        public int iPointDamage = 0;
        public int iGroupDamage = 0;
        public int iDefense = 0;
        public int iHealth = 0;
        public sPCStyle PCStyle;
        public int HP = 0;
        public int FM = 0;
        public int NextLevelFM = 0;
        public int iBatteryW = 0;
        public int iBatteryN = 0;

        private GUIStyle equipfont;
        public GameObject avatarModel;
        public Camera avatarCamera;
        public sCharacterInfo characterInfo;
        public Camera[] nanoCameras;
        public Color equipActiveColor;

        // Click-to-reveal strips for multi-slot locations (hat, face). `revealHover` is true while the
        // mouse is over the base slot or the strip of that location; `revealAmount` eases
        // toward 1 when hovered and back to 0 when not, so the strip glides in/out on a smooth timer rather
        // than popping. The lists are rebuilt from equippedItems on every SetupEquippedItems().
        private PlayerInventoryItem[] revealHatItems;
        private PlayerInventoryItem[] revealFaceItems;
        private bool[] revealHover = new bool[2];
        private float[] revealAmount = new float[2];
        /// <summary>
        /// Frame number of the last tween step; -1 means no step yet, which makes the first step
        /// use a zero time delta.
        /// </summary>
        private int revealStepFrame = -1;
        private bool isComponentsSetup = false;
        private GUISkin currentSkin;
        private GUIStyle combiIcon;
        private float revealStepTime;
        // Black label styles used only on the HP/FM bar texts. Built from the tab's hpAmountStyle/fmAmountStyle
        // with the text color forced to black; rendered on top of the bar fill for contrast against a filled bar.
        private GUIStyle hpAmountBlackStyle;
        private GUIStyle fmAmountBlackStyle;

        /// <summary>
        /// Creates the avatar camera and the nano cameras if they don't exist yet.
        /// </summary>
        private void SetupCameras()
        {
            if (avatarCamera == null)
            {
                // Unnamed GameObject; depth -100 and depth-only clearing keep the camera from
                // wiping what other cameras drew.
                avatarCamera = new GameObject("").AddComponent(typeof(Camera)) as Camera;

                avatarCamera.depth = -100f;
                avatarCamera.clearFlags = CameraClearFlags.Depth;
                avatarCamera.transform.position = new Vector3(0, 0, -10);
                avatarCamera.transform.localPosition = new Vector3(0, 0, 0);
                avatarCamera.transform.parent = this.GameObject.transform.parent;
            }

            if (nanoCameras == null)
            {
                // Starts empty and grows by one per loop pass, ending with exactly three cameras
                // that line up with the three nano slots.
                nanoCameras = new Camera[] { };

                for (int i = 0; i < 3; i++)
                {
                    var nanoCamera = (new GameObject("").AddComponent(typeof(Camera))) as Camera;
                    nanoCamera.depth = -100f;
                    nanoCamera.clearFlags = CameraClearFlags.Depth;
                    // Each nano camera gets its own render component, which BuildEquippedNanos
                    // fetches to place that nano's model.
                    nanoCamera.gameObject.AddComponent(typeof(cnSimpleCharRenderCamera));

                    Array.Resize(ref nanoCameras, nanoCameras.Length + 1);
                    nanoCameras[i] = nanoCamera;
                }
            }
        }

        /// <summary>
        /// Sets up the cameras, styles and avatar rotate buttons; runs only once.
        /// </summary>
        public void SetupComponents()
        {
            // Guard so repeated calls don't add a second render component to the avatar camera or
            // register the rotate callbacks again.
            if (isComponentsSetup) return;

            // Must come before the AddComponent below, which needs avatarCamera to exist.
            SetupCameras();

            equipfont = Cached.InventoryManagerScript.FFGuiSkin.GetStyle("equipfont");

            this.cnSimpleCharRenderCamera = avatarCamera.gameObject.AddComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
            // The lambdas read avatarModel when invoked, so holding a button before
            // BuildAvatarModel has run has no model to rotate; each callback turns it 1 degree.
            this.EquipmentTab.avatarRotLeftBtn.OnHolding(() => avatarModel.transform.Rotate(0f, 1f, 0f));
            this.EquipmentTab.avatarRotRightBtn.OnHolding(() => avatarModel.transform.Rotate(0f, -1f, 0f));

            isComponentsSetup = true;
            equipActiveColor = ColorHelper.RGBToColor(new Color(123, 214, 19));
            combiIcon = Cached.InventoryManagerScript.FFGuiSkin.GetStyle("combi");
        }

        /// <summary>
        /// Rebuilds one model and one NanoSlotDef per equipped nano. It needs nanoCameras from
        /// SetupComponents, and the result feeds RenderNanos.
        /// </summary>
        public void BuildEquippedNanos()
        {
            // Old models are destroyed right away so rebuilds do not stack duplicate models in the
            // scene.
            foreach (var nanoModel in nanoModels) DestroyImmediate(nanoModel);

            nanoModels.Clear();
            nanoSlots.Clear();

            // Pre-fills one null per nano slot so nanoSlots[j] can be assigned by slot index
            // below; unmatched slots stay null and render as empty.
            foreach (var slot in equippedNanos) nanoSlots.Add(null);

            for (int i = 0; i < nanoBank.Length; i++)
            {
                for (int j = 0; j < equippedNanos.Length; j++)
                {
                    // An ID of 0 never matches. The break takes only the first equipped slot
                    // holding this bank nano, so one bank entry yields at most one model.
                    if (equippedNanos[j] > 0 && equippedNanos[j] == nanoBank[i].iID)
                    {
                        var nanoInfo = (NanoElement)TableContainer.GetTableData(9, 0, nanoBank[i].iID);
                        var nanoName = (StringTableElement)TableContainer.GetTableData(9, 1, nanoInfo.m_iNanoName);
                        var nanoSkill = (SkillElement)TableContainer.GetTableData(12, 0, nanoBank[i].iSkillID);
                        var skillIcon = (IconElement)TableContainer.GetTableData(12, 2, nanoSkill.m_iIcon);
                        var nanoSlot = new NanoSlotDef
                        {
                            Index = j,
                            NanoID = nanoBank[i].iID,
                            SkillID = nanoBank[i].iSkillID,
                            NanoStyle = nanoInfo.m_iStyle,
                            SkillIcon = AvatarUtil.GetIconTexture(skillIcon, 0),
                            NanoName = nanoName.m_strName
                        };

                        // The model name and depth offset use the bank index i, not the slot j.
                        GameObject nanoModel = new GameObject("usrNano" + i.ToString());
                        Camera nanoCamera = nanoCameras[j];

                        nanoModels.Add(nanoModel);
                        nanoSlots[j] = nanoSlot;

                        nanoModel.AddComponent(typeof(NanoAnimation));
                        nanoModel.AddComponent(typeof(NanoMoveControllerClone));

                        var nmc = nanoModel.GetComponent(typeof(NanoMoveControllerClone)) as NanoMoveControllerClone;
                        var rc = nanoCamera.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;

                        nmc.SetType(new sNanoInfo { iNanoID = nanoSlot.NanoID });
                        // Each model sits 100 units further back per bank index (bank 0 at -4500,
                        // bank 2 at -4700), so the models stay apart before SetNanoPosInGUI places
                        // them for their camera.
                        nanoModel.transform.position = new Vector3(0f, 0f, -4500f - 100f * i);

                        AvatarHelper.SetNanoPosInGUI(nanoModel, rc, -3000, 0.8f, 0.3f);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the avatar from PCStyle, the non-hidden equipment, PlayerLevel and dyeColors,
        /// and frames it in the avatar camera. It needs cnSimpleCharRenderCamera from
        /// SetupComponents, and each call creates a new GameObject.
        /// </summary>
        public void BuildAvatarModel()
        {
            var playerInfo = new sCharacterInfo();
            playerInfo.sStyle = this.PCStyle;

            // Remove any equipment that is marked to be hidden.
            sItemBase[] wornItems = (sItemBase[])equippedItems.Clone();

            // Cloning the array means blanking hidden slots changes only the model's item list,
            // never equippedItems itself.
            for (int i = 0; i < wornItems.Length; i++)
            {
                if ((hideEquipMask & (1 << i)) != 0x00)
                    wornItems[i] = new sItemBase();
            }

            playerInfo.arrItems = wornItems;
            playerInfo.iLevel = PlayerLevel;

            avatarModel = new GameObject("");
            AvatarHelper.SetupPlayerAvatarModel(this.avatarModel, playerInfo, dyeColors);
            AvatarHelper.SetAvatarPosInGUI(this.avatarModel, this.cnSimpleCharRenderCamera, -2000f, 2.65f, 1f);

            (this.cnSimpleCharRenderCamera as cnSimpleCharRenderCamera).SetAvatar(this.avatarModel.transform);
        }

        /// <summary>
        /// Turns equippedItems[0..8] into the nine display rows used by RenderEquipSlots, records
        /// which slot fed each row, and rebuilds the hat and face reveal strips from slots 9–11.
        /// </summary>
        public void SetupEquippedItems()
        {
            var playerRows = new List<EquipSlotDef>();
            // Row order fixes both the vertical layout and the slot name shown, since
            // RenderEquipSlots labels row i with Cached.EquipSlotNames[i].
            playerRows.Add(new EquipSlotDef { index = 0, sItemType = InventoryManagerScript.sItemType.eItemType_Head });
            playerRows.Add(new EquipSlotDef { index = 1, sItemType = InventoryManagerScript.sItemType.eItemType_Face });
            playerRows.Add(new EquipSlotDef { index = 2, sItemType = InventoryManagerScript.sItemType.eItemType_Back });
            playerRows.Add(new EquipSlotDef { index = 3, sItemType = InventoryManagerScript.sItemType.eItemType_UpperBody });
            playerRows.Add(new EquipSlotDef { index = 4, sItemType = InventoryManagerScript.sItemType.eItemType_LowerBody });
            playerRows.Add(new EquipSlotDef { index = 5, sItemType = InventoryManagerScript.sItemType.eItemType_Foot });
            playerRows.Add(new EquipSlotDef { index = 6, sItemType = InventoryManagerScript.sItemType.eItemType_Hand });
            // Rows 6 and 7 share the Hand type; the isFree flag below lets the first Hand item
            // take row 6 and the next one row 7.
            playerRows.Add(new EquipSlotDef { index = 7, sItemType = InventoryManagerScript.sItemType.eItemType_Hand });
            playerRows.Add(new EquipSlotDef { index = 8, sItemType = InventoryManagerScript.sItemType.eItemType_Vehicle });

            playerInventoryItems = new PlayerInventoryItem[9];

            // Resetting to -1 means rows left empty show no dye badge.
            for (var i = 0; i < rowEquipSlot.Length; i++) rowEquipSlot[i] = -1;

            // Setup (empty) inventory rows
            for (int i = 0; i < playerInventoryItems.Length; i++)
            {
                // Every row starts as an empty placeholder of its row's type, so the drawing code
                // always has an object per row.
                PlayerInventoryItem sRow1 = new PlayerInventoryItem(0, 0, 0, null, playerRows[i].sItemType, 0, 0, 0, true);
                playerInventoryItems[i] = sRow1;
            }

            // Populate rows with equipped items
            for (int i = 0; i < playerInventoryItems.Length; i++)
            {
                sItemBase item = equippedItems[i];

                // Slots with iID of 0 or less are skipped and their rows stay empty.
                if (item.iID > 0)
                {
                    var itemType = (InventoryManagerScript.sItemType)item.iType;
                    var itemTable = TableContainer.GetItemTable(itemType);
                    var itemTableId = TableContainer.GetItemTableID(itemType);
                    var itemData = itemTable.GetAt(0, item.iID);
                    var iIcon = (IconElement)TableContainer.GetTableData(itemTableId, 2, itemData.m_iIcon);

                    // An item goes into the first free row of its own type, not into row i, so a
                    // row and its source slot can differ; rowEquipSlot records the pairing.
                    for (int j = 0; j < playerRows.Count; j++)
                    {
                        if (playerRows[j].sItemType == itemType && playerRows[j].isFree)
                        {
                            playerInventoryItems[j].iID = item.iID;
                            playerInventoryItems[j].iOpt = item.iOpt;

                            // The upper 16 bits of iOpt hold a combine item ID; e.g. iOpt
                            // 0x00050003 gives combine item 5.
                            var combineItem = (short)((item.iOpt >> 16) & 0xFFFF);

                            // With the combine setting at ko and a combine item present, the icon
                            // comes from the combine item's table entry instead of the worn
                            // item's.
                            if (localized.combine == eCombine.ko && combineItem > 0)
                            {
                                itemData = itemTable.GetAt(0, combineItem);
                                iIcon = (IconElement)TableContainer.GetTableData(itemTableId, 2, itemData.m_iIcon);
                                playerInventoryItems[j].icon = AvatarUtil.GetIconTexture(iIcon, 0);
                            }

                            playerInventoryItems[j].icon = AvatarUtil.GetIconTexture(iIcon, 0);
                            playerInventoryItems[j].ItemType = playerRows[j].sItemType;
                            playerInventoryItems[j].isOtherItem = true;
                            // Carry this slot's per-item dye onto its row so RenderEquipSlots can draw the paint badge.
                            if (dyeColors != null && i < dyeColors.Length) playerInventoryItems[j].DyeColor = dyeColors[i];

                            if (j < rowEquipSlot.Length) rowEquipSlot[j] = i;
                            playerRows[j].isFree = false;
                            break;
                        }
                    }
                }
            }

            // The row definitions are only needed for this matching pass.
            playerRows.Clear();

            // Rebuild the click-to-reveal strips from the freshly populated equippedItems.
            //
            //   Hat strip  (slot 11): one reveal item.
            //   Face strip (slots 10 and 9): two reveal items.
            revealHatItems = new PlayerInventoryItem[] { BuildExtraWornItem(11, InventoryManagerScript.sItemType.eItemType_Head) };
            // Array order sets strip positions: index 0 is drawn leftmost when revealed, so slot
            // 10 comes before slot 9.
            revealFaceItems = new PlayerInventoryItem[] {
                BuildExtraWornItem(10, InventoryManagerScript.sItemType.eItemType_Face),
                BuildExtraWornItem(9, InventoryManagerScript.sItemType.eItemType_Face)
            };

            // New lists => new items => clear any open state, so the strip re-collapses and re-reveals on the next hover.
            revealHover[0] = false;
            revealHover[1] = false;
            revealAmount[0] = 0f;
            revealAmount[1] = 0f;
        }
        /// <summary>
        /// Builds a PlayerInventoryItem from an equippedItems slot at the given equipSlot index, or returns null if the slot is empty/out-of-range.
        /// </summary>
        private PlayerInventoryItem BuildExtraWornItem(int equipSlot, InventoryManagerScript.sItemType itemType)
        {
            // ClearHandler sets equippedItems to null, so this guard lets the strips be rebuilt
            // afterwards without an exception.
            if (equippedItems == null || equipSlot >= equippedItems.Length) return null;

            var item = equippedItems[equipSlot];

            if (item.iID <= 0) return null;

            try
            {
                var itemTable = TableContainer.GetItemTable(itemType);
                var itemTableId = TableContainer.GetItemTableID(itemType);
                var itemData = itemTable.GetAt(0, item.iID);
                var combineItemData = (short)((item.iOpt >> 16) & 0xFFFF);

                // Same combine rule as the main rows: the combine item's icon replaces the worn
                // item's, while iID and iOpt stay those of the worn item.
                if (localized.combine == eCombine.ko && combineItemData > 0)
                {
                    itemData = itemTable.GetAt(0, combineItemData);
                }

                var iIcon = (IconElement)TableContainer.GetTableData(itemTableId, 2, itemData.m_iIcon);
                var invItem = new PlayerInventoryItem(0, 0, 0, null, itemType, 0, 0, 0, true);
                invItem.iID = item.iID;
                invItem.iOpt = item.iOpt;
                invItem.icon = AvatarUtil.GetIconTexture(iIcon, 0);
                invItem.ItemType = itemType;
                invItem.isOtherItem = true;
                // Carry this slot's per-item dye so the reveal strip can draw the paint badge.
                if (dyeColors != null && equipSlot < dyeColors.Length) invItem.DyeColor = dyeColors[equipSlot];
                return invItem;
            }
            catch (Exception e)
            {
                Logger.LogWarning("BuildExtraWornItem ERR (slot " + equipSlot + "): " + e);
                return null;
            }
        }

        /// <summary>
        /// Copies name, level, HP and FM, guide, battery and combat stats into the EquipmentTab
        /// display fields, and resizes the FM fill rect.
        /// </summary>
        public void SetPlayerInfo()
        {
            string name = PCStyle.szFirstName + " " + PCStyle.szLastName;

            EquipmentTab.playerName = name;
            EquipmentTab.playerLevel = string.Format("LEVEL: {0}", PlayerLevel);
            EquipmentTab.hpAmount = string.Format("{0}/{1}", HP, HP);
            // The FM fill is FM/NextLevelFM of the HP fill width, so both bars share one scale;
            // e.g. FM 50 of 200 with a 120 px bar gives 30 px.
            var fmWidth = ((float)FM / NextLevelFM) * EquipmentTab.hpFillRect.width;
            // The width is capped at the HP bar width and then reduced by 1. If NextLevelFM is 0
            // the ratio is infinite or NaN, the comparison fails, and the full HP width minus 1 is
            // used.
            var fmRect = new Rect(EquipmentTab.fmFillRect.x, EquipmentTab.fmFillRect.y, (fmWidth < EquipmentTab.hpFillRect.width ? fmWidth : EquipmentTab.hpFillRect.width) - 1, EquipmentTab.hpFillRect.height);
            EquipmentTab.fmFillRect = fmRect;
            EquipmentTab.fmAmount = string.Format("{0}/{1}", FM, NextLevelFM);

            // Guide 1 maps to index 0, and anything below 1 or above 5 is pinned to 0 or 4.
            var guideIdx = Guide - 1; if (guideIdx < 0) guideIdx = 0; if (guideIdx > 4) guideIdx = 4;
            EquipmentTab.guideLabel = Cached.GuideInfos[guideIdx].GuideName;
            EquipmentTab.guideIcon = Cached.GuideInfos[guideIdx].GuideIcon;
            EquipmentTab.WpBoostAmount = iBatteryW + "";
            EquipmentTab.PotionBoostAmount = iBatteryN + "";

            EquipmentTab.pointDmgLabel = iPointDamage.ToString();
            EquipmentTab.groupDmgLabel = iGroupDamage.ToString();
            EquipmentTab.defenseLabel = iDefense.ToString();
            EquipmentTab.healthLabel = iHealth.ToString();
        }

        /// <summary>
        /// Draws the nine rows top to bottom, 62 px apart with 64 px cells, so neighbouring cells
        /// overlap by 2 px.
        /// </summary>
        private void RenderEquipSlots()
        {
            // Checking row 0 catches an array that exists but has not been populated.
            if (playerInventoryItems.Length == 0) return;
            if (playerInventoryItems[0] == null) return;

            for (int i = 0; i < playerInventoryItems.Length; i++)
            {
                // The try sits inside the loop, so a row that throws is logged and skipped while
                // the remaining rows still draw.
                try
                {
                    var slotRect = new Rect(EquipmentTab.equipSlotStartPosRect.x, EquipmentTab.equipSlotStartPosRect.y + (62 * i), 64, 64);
                    var inv = playerInventoryItems[i];

                    if (inv.iID > 0)
                    {
                        // The slot frame style is chosen by rarity, e.g. rarity 2 uses the style
                        // named FFSLOT_2.
                        var InvSlotRarity = Cached.GUIStyles[$"FFSLOT_{inv.iRarity}"];
                        Cached.InventoryManagerScript.DragButton(slotRect, new GUIContent(inv.icon), InvSlotRarity, inv, false, false, inv.ItemType, true, false);

                        var combineItem = (short)((inv.iOpt >> 16) & 0xFFFF);

                        if (localized.combine == eCombine.ko && combineItem > 0)
                        {
                            GUI.Label(new Rect(slotRect.x + 36, slotRect.y + 36, 26, 26), "", combiIcon);
                        }

                        // Per-item paint badge from the worn item's dye; drawn only when the row maps to an equipped slot that has a dye entry.
                        var dSlot = (i < rowEquipSlot.Length) ? rowEquipSlot[i] : -1;
                        // GUI.color is set to white for the badge and then restored, so any tint
                        // in place does not change the dye color drawn.
                        if (dSlot >= 0 && dyeColors != null && dSlot < dyeColors.Length) { var _below = GUI.color; GUI.color = Color.white; DyeManager.DrawBadgeColor(slotRect, dyeColors[dSlot]); GUI.color = _below; }

                        if (localized.korEnchant == eKorEnchant.ko)
                        {
                            // The low 16 bits of iOpt hold the enchant value, shown minus one;
                            // e.g. 3 is drawn as "+2", while 0 and 1 show nothing.
                            var enchantLevel = inv.iOpt & 0xFFFF;
                            if (enchantLevel > 1)
                            {
                                enchantLevel--;
                                GUI.skin = Cached.InventoryManagerScript.FFGuiSkin;
                                GUI.Label(new Rect(slotRect.x + 1, slotRect.y + 49, 25, 12), "+" + enchantLevel.ToString(), "enchantlevel");
                                // The item skin is needed for the "enchantlevel" style. Afterwards
                                // the skin saved in OnHandlerStart is restored, or the current
                                // skin is kept if none was saved.
                                GUI.skin = currentSkin != null ? currentSkin : GUI.skin;
                            }
                        }

                        // This tint applies to the slot name label drawn next, marking occupied
                        // rows; empty rows draw their label in white.
                        GUI.color = equipActiveColor;
                    }
                    else
                    {
                        Cached.InventoryManagerScript.DragButton(slotRect, new GUIContent(), Cached.GUIStyles["FFSlotEmpty"], inv, false, false, InventoryManagerScript.sItemType.eItemType_Hand, false, false);
                        GUI.color = Color.white;
                    }

                    GUI.Label(new Rect(slotRect.x, slotRect.y, 60, 19), Cached.EquipSlotNames[i], equipfont);
                    GUI.color = Color.white;
                }
                catch (Exception e)
                {
                    Logger.LogError("RenderEquipSlots() ERR: " + e);
                }
            }
        }

        /// <summary>
        /// Fills the three nano panels in EquipmentTab.NanosContentList and draws each nano
        /// camera's view. Slots without a built NanoSlotDef get blank textures and text.
        /// </summary>
        private void RenderNanos()
        {
            if (equippedNanos == null) return;
            if (equippedNanos.Length == 0) return;
            if (nanoModels == null) return;

            for (int i = 0; i < 3; i++)
            {
                var nanoContent = EquipmentTab.NanosContentList[i];

                // The Count and null checks cover slots that BuildEquippedNanos could not match to
                // a bank entry, or calls made before it has run.
                if (equippedNanos[i] > 0 && i < nanoSlots.Count && nanoSlots[i] != null)
                {
                    var nanoCamera = nanoCameras[i];
                    // The bar texture is requested on every GUI pass for each filled slot.
                    nanoContent.nanoBar = AssetLoader.LoadCustom("FFRGui/Main/HP_BAR.png", typeof(Texture2D), true, true) as Texture2D;
                    nanoContent.nanoNumber = string.Format("nano {0}", i + 1);
                    nanoContent.nanoName = nanoSlots[i].NanoName;
                    nanoContent.nanoSkillIcon = nanoSlots[i].SkillIcon;
                    nanoContent.nanoStyleNameStyle.normal.textColor = nanoSlots[i].NanoStyleInfo.styleColor;
                    nanoContent.nanoStyleName = nanoSlots[i].NanoStyleInfo.styleStr;

                    AvatarUtil.DrawCamera(nanoContent.nanoModelRect, nanoCamera, GlobalUIScaler.GUIAnchor.Center);
                    GUI.DrawTexture(nanoContent.nanoStyleImgRect, nanoSlots[i].NanoStyleInfo.backTexture);
                }
                else
                {
                    try
                    {
                        nanoContent.nanoBar = AssetLoader.NullTexture();
                        nanoContent.nanoNumber = "";
                        nanoContent.nanoName = "";
                        nanoContent.nanoSkillIcon = AssetLoader.NullTexture();
                        nanoContent.nanoStyleName = "";
                        nanoContent.nanoName = "EMPTY";
                    }
                    catch (Exception e)
                    {
                        Logger.LogError("RENDER NANO ERR: " + e);
                    }
                }
            }
        }

        public void OnHandlerStart()
        {
            // Saves the GUI skin active at start so the enchant labels can switch skins and then
            // restore it.
            currentSkin = GUI.skin;
        }

        public void OnHandlerEnable()
        {

        }

        public void OnHandlerDisable()
        {

        }

        /// <summary>
        /// Called once per GUI pass. The strips are drawn last so they sit over the equipment
        /// column they slide out from.
        /// </summary>
        public void RenderHandler()
        {
            // Advance the reveal tweens once per frame, draw the equipment column, nanos and bar labels, then the reveal strips.
            StepRevealTweens();
            RenderEquipSlots();
            RenderNanos();
            RenderBarLabelContrast();
            RenderRevealStrip(0, 0, revealHatItems);   // Hat strip is anchored on equipment row 0.
            RenderRevealStrip(1, 1, revealFaceItems);  // Face strip is anchored on equipment row 1.
        }

        /// <summary>
        /// Step revealAmount[0..1] toward 1 while hovered or back toward 0 while not, at a fixed speed so the strip gliding in/out is on a smooth timer rather than tied to per-frame step counts.
        /// </summary>
        private void StepRevealTweens()
        {
            // OnGUI can run several times per frame; this frame check moves the tween only once
            // per frame.
            if (Time.frameCount == revealStepFrame) return;
            var now = Time.realtimeSinceStartup;
            // The time step is capped at 0.1 s so a stall can't make the strip jump; the first
            // call uses 0.
            var dt = (revealStepFrame < 0) ? 0f : Mathf.Clamp(now - revealStepTime, 0f, 0.1f);
            revealStepFrame = Time.frameCount;
            revealStepTime = now;
            // At 60 fps, dt ≈ 0.0167 gives a step of about 0.093, so a full open or close takes
            // about 11 frames; the cap limits one step to about 0.56.
            var speed = dt / 0.18f; // A full tween takes ~0.18 s.
            for (int i = 0; i < revealAmount.Length; i++)
            {
                revealAmount[i] = revealHover[i]
                    ? Mathf.Min(1f, revealAmount[i] + speed)
                    : Mathf.Max(0f, revealAmount[i] - speed);
            }
        }

        /// <summary>
        /// Draws the strip of extra worn items for a multi-slot location to the left of its base slot.
        /// Positions are interpolated against revealAmount[idx] (eased through Sin) from collapsed (8 px steps at the strip's right edge) to fully revealed (66 px apart).
        /// </summary>
        private void RenderRevealStrip(int idx, int rowIndex, PlayerInventoryItem[] items)
        {
            // Draws one strip for the location at idx (0 hat, 1 face) and updates its hover flag
            // from the mouse position, which in turn drives StepRevealTweens.
            if (items == null) return;

            bool hasItems = false;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != null) { hasItems = true; break; }
            }
            // A strip with no items never opens: its hover flag is cleared and nothing is drawn.
            if (!hasItems) { revealHover[idx] = false; return; }

            var baseX = EquipmentTab.equipSlotStartPosRect.x;
            var baseY = EquipmentTab.equipSlotStartPosRect.y + (62f * rowIndex);
            var n = items.Length;
            var fullW = 66f * n;
            // The sine easing starts fast and slows as the strip reaches full reveal.
            var t = Mathf.Sin(Mathf.PI / 2f * revealAmount[idx]);
            // This is the hidden part of the strip. With the two-item face strip, fullW is 132 and
            // collapsed amountW is (132-16)·1 = 116, so only 16 px show left of the base slot.
            var amountW = (fullW - 8f * n) * (1f - t);
            var baseClip = new Rect(baseX, baseY, 64f, 64f);
            // The hover area grows with the reveal. Collapsed it spans baseX-16 to baseX for the
            // face strip, and fully open it spans baseX-132 to baseX.
            var stripClip = new Rect(baseX - fullW + amountW, baseY, fullW - amountW, 64f);
            // The mouse test happens before the group starts, so base slot and strip rects are
            // both in the same outer coordinates as Event.current.mousePosition.
            revealHover[idx] = baseClip.Contains(Event.current.mousePosition) || stripClip.Contains(Event.current.mousePosition);

            // The group's right edge touches the base slot's left edge, and the strip cells are
            // laid out inside it from 0 to fullW.
            GUI.BeginGroup(new Rect(baseX - fullW, baseY, fullW, 66f));
            var savedColor = GUI.color; // Restored at the end of the strip so the color outside it is unaffected.
            for (int i = 0; i < n; i++)
            {
                // Cells fade from half opacity when collapsed to fully opaque when revealed.
                GUI.color = Color.Lerp(new Color(1, 1, 1, 0.5f), Color.white, t);
                // Collapsed, the cells stack 8 px apart at the right edge (face strip: x = 116 and
                // 124). Revealed, they sit 66 px apart (0 and 66), and t moves them between the
                // two.
                var x = fullW - 8f * (n - i);
                var finalX = 66f * i;
                var stripRect = new Rect(x + (finalX - x) * t, 0f, 64f, 64f);
                var stripItem = items[i];

                if (stripItem != null && stripItem.iID > 0)
                {
                    var InvSlotRarity = Cached.GUIStyles[$"FFSLOT_{stripItem.iRarity}"];
                    Cached.InventoryManagerScript.DragButton(stripRect, new GUIContent(stripItem.icon), InvSlotRarity, stripItem, false, false, stripItem.ItemType, true, false);

                    var combineItem = (short)((stripItem.iOpt >> 16) & 0xFFFF);
                    if (localized.combine == eCombine.ko && combineItem > 0)
                    {
                        GUI.Label(new Rect(stripRect.x + 36, stripRect.y + 36, 26, 26), "", combiIcon);
                    }

                    if (localized.korEnchant == eKorEnchant.ko)
                    {
                        var enchantLevel = (stripItem.iOpt & 0xFFFF);
                        if (enchantLevel > 1)
                        {
                            enchantLevel--;
                            GUI.skin = Cached.InventoryManagerScript.FFGuiSkin;
                            GUI.Label(new Rect(stripRect.x + 1, stripRect.y + 49, 25, 12), "+" + enchantLevel.ToString(), "enchantlevel");
                            GUI.skin = currentSkin != null ? currentSkin : GUI.skin;
                        }
                    }

                    // Per-item paint badge; 0 means no dye.
                    if (stripItem.DyeColor != 0) { var _bel = GUI.color; GUI.color = Color.white; DyeManager.DrawBadgeColor(stripRect, stripItem.DyeColor); GUI.color = _bel; }
                }
                else
                {
                    // Empty cells still get a placeholder item, so the drag button never receives
                    // null.
                    Cached.InventoryManagerScript.DragButton(stripRect, new GUIContent(), Cached.GUIStyles["FFSlotEmpty"], new PlayerInventoryItem(0, 0, 0, null, InventoryManagerScript.sItemType.eItemType_Hand, 0, 0, 0, true), false, false, InventoryManagerScript.sItemType.eItemType_Hand, false, false);
                }
            }
            GUI.color = savedColor;
            GUI.EndGroup();
        }

        /// <summary>
        /// Draws the HP and FM bar labels in black over the bar fill, clipped to that fill, so the numbers read against a filled bar. Styles are built once from the tab's hpAmountStyle/fmAmountStyle with the text color forced to black.
        /// </summary>
        private void RenderBarLabelContrast()
        {
            // Black copies of the tab's label styles are made on first use, once the tab's styles
            // exist.
            if (hpAmountBlackStyle == null && EquipmentTab.hpAmountStyle != null)
            {
                hpAmountBlackStyle = new GUIStyle(EquipmentTab.hpAmountStyle);
                hpAmountBlackStyle.normal.textColor = Color.black;
            }
            if (fmAmountBlackStyle == null && EquipmentTab.fmAmountStyle != null)
            {
                fmAmountBlackStyle = new GUIStyle(EquipmentTab.fmAmountStyle);
                fmAmountBlackStyle.normal.textColor = Color.black;
            }

            if (hpAmountBlackStyle != null)
                DrawFillClippedLabel(EquipmentTab.hpAmountRect, EquipmentTab.hpAmount, hpAmountBlackStyle, EquipmentTab.hpFillRect.x, EquipmentTab.hpFillRect.width);
            if (fmAmountBlackStyle != null)
                DrawFillClippedLabel(EquipmentTab.fmAmountRect, EquipmentTab.fmAmount, fmAmountBlackStyle, EquipmentTab.fmFillRect.x, EquipmentTab.fmFillRect.width);
        }

        /// <summary>
        /// The group clips to the filled part of the bar, and subtracting fillX keeps the label at
        /// its usual screen spot. E.g. fill x 50 and width 40 with the label at x 60: the text is
        /// drawn at 10 and only its part over x 50–90 shows in black.
        /// </summary>
        private void DrawFillClippedLabel(Rect labelRect, string text, GUIStyle style, float fillX, float fillW)
        {
            // An empty fill draws no black text, leaving only the normal label.
            if (fillW <= 0f) return;
            GUI.BeginGroup(new Rect(fillX, labelRect.y, fillW, labelRect.height));
            GUI.Label(new Rect(labelRect.x - fillX, 0f, labelRect.width, labelRect.height), text, style);
            GUI.EndGroup();
        }

        /// <summary>
        /// Destroys the avatar and nano models and clears the item data.
        /// </summary>
        public void ClearHandler()
        {
            try
            {
                if (avatarModel != null)
                    GameObject.Destroy(avatarModel);

                this.playerInventoryItems = null;
                this.equippedItems = null;

                foreach (var nanoModel in nanoModels)
                    DestroyImmediate(nanoModel);

                nanoModels.Clear();
                nanoSlots.Clear();
            }
            catch (Exception e)
            {
                Logger.LogError("Panel_Equipment Clear ERR: " + e.StackTrace);
            }
        }
    }
}
