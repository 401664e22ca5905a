/*
 * Draws the equipment page of the player inspect window and builds the 3D models shown in it.
 * Start loads textures and GUI styles. SetupComponents then creates the avatar camera and the
 * three nano cameras. BuildAvatarModel, BuildEquippedNanos and SetupEquippedItems turn the public
 * data fields (equippedItems, equippedNanos, nanoBank, PCStyle and the stats) into models, nano
 * slot definitions and nine slot items. Render draws everything each GUI pass, and Clear destroys
 * the models and drops the built data so the panel can be filled for another player.
 */
using System;
using Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace PriteLio.PlayerInspect
{
    using Models;

    /// <summary>
    /// Holds public fields that the owning inspect window assigns before the Build and Setup
    /// methods run. Because those methods read these fields, assign the data first and call them
    /// afterwards.
    /// </summary>
    public class Panel_Equipment : CnBehaviour
    {
        public Texture2D panelBackgroundTexture;

        public PriteLioPlayerInspect PriteLioPlayerInspect;

        #region Attributes
        /// <summary>
        /// Item array indexed by position. SetupEquippedItems reads only positions 0 to 8.
        /// BuildAvatarModel passes the whole array to the avatar builder. Clear sets it to null, so
        /// it must be reassigned before it is set up again.
        /// </summary>
        public sItemBase[] equippedItems = new sItemBase[12];
        /// <summary>
        /// Nano id per nano window. A value of 0 or less means the window is empty. RenderNanos
        /// indexes positions 0 to 2 directly.
        /// </summary>
        public short[]     equippedNanos = new short[3];
        /// <summary>
        /// Nanos the player owns. BuildEquippedNanos matches their iID against equippedNanos to
        /// fill the slots.
        /// </summary>
        public sNano[]     nanoBank      = new sNano[] { };

        /// <summary>
        /// Nine slot items drawn by RenderEquipSlots, in the order of the slot list built in
        /// SetupEquippedItems.
        /// </summary>
        public PlayerInventoryItem[] playerInventoryItems;

        public int iPointDamage  = 0;
        public int iGroupDamage  = 0;
        public int iDefense      = 0;

        public int             PlayerLevel = 1;
        public sPCStyle        PCStyle;
        private Rect           playerNameRect  = new Rect(13, 0, 308, 40);
        private Rect           playerLevelRect = new Rect(13, 23, 308, 40);
        public int             HP  = 0;
        public int             FM  = 0;
        /// <summary>
        /// One-based index: RenderPlayerInfo reads Cached.GuideInfos[Guide - 1], so the default of
        /// 2 reads entry 1.
        /// </summary>
        public int             Guide = 2;
        private GUIStyle       equipTitleStype;
        private GUIStyle       infoStyle;
        public Texture         infoHpBackText;
        private Rect           infoHpBackRect = new Rect(13, 61, 472, 25);
        public Texture         barTexture;
        private Rect           rectHpBar = new Rect(12, 66, 474, 15);
        private Rect           rectHpBarName = new Rect(18, 63, 200, 20);
        private GUIStyle       whitesmalllabel;
        private Rect           rectHpString = new Rect(17, 63, 450, 20);
        private Color          hpColor = Color.white;

        public Texture         fmbarTexture;
        public Texture         GuideBoxText;
        private Rect           rectGuideBox = new Rect(350, 7, 139, 57);
        private Rect           rectGuide = new Rect(360, 16, 100, 20);
        private Rect           rectGuideName = new Rect(360, 36, 100, 20);
        private Rect           rectGuideIcon = new Rect(440, 16, 36, 36);
        private GUIStyle       lightbluesmalllabel;
        private Color          fmColor = Color.white;

        public cnSimpleCharRenderCamera cnSimpleCharRenderCamera;
        private GUIStyle equipfont;

        private GUIStyle       leftTurn, rightTurn;
        private Rect           rectLeftTurn  = new Rect(131.7f, 480, 43, 78);
        private Rect           rectRightTurn = new Rect(352, 480, 43, 78);

        private Texture        nanowinText;
        private Rect           nanoBarStart = new Rect(7, 59, 104, 4);
        private Rect           nanoName = new Rect(5, 33, 100, 14);

        public Texture         OneText;
        public Texture         ManyText;
        public Texture         DefenseText;

        private Rect           rectOneIcon = new Rect(100, 0, 92, 92);
        private Rect           rectManyIcon = new Rect(210, 0, 92, 92);
        private Rect           rectDefenseIcon = new Rect(310, 0, 92, 92);

        private Color          eqpColor  = Color.white;

        #endregion

        #region Screen elements
        public GameObject    avatarModel;
        public Camera        avatarCamera;
        
        public sCharacterInfo characterInfo;

        public GameObject[] nanoModels;
        public Camera[] nanoCameras;
        public NanoSlotDef[] nanoSlots;

        /// <summary>
        /// Divisor for the fusion matter bar fill and the right-hand number of the "FM/NextLevelFM"
        /// text.
        /// </summary>
        public int            NextLevelFM;
        #endregion

        public override void Start()
        {
            // Start runs before the first Render. PriteLioPlayerInspect and its inventory manager
            // must already be assigned here for the style lookups below.
            panelBackgroundTexture = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/PlayerInspectFrame/PlayerInspectFrame_EquipPanel.png"), typeof(Texture2D)) as Texture2D;

            // Each style name is looked up in the inventory manager's GUI skin, so that skin must
            // define all of these names.
            equipTitleStype = PriteLioPlayerInspect.mInventoryManagerScript.FFGuiSkin.GetStyle("equipbar");
            infoStyle = PriteLioPlayerInspect.mInventoryManagerScript.FFGuiSkin.GetStyle("userstback");
            infoHpBackText = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/infoHpBack.png"), typeof(Texture2D)) as Texture2D;
            barTexture = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/HP_BAR.png"), typeof(Texture2D)) as Texture2D;
            whitesmalllabel = PriteLioPlayerInspect.mInventoryManagerScript.FFGuiSkin.GetStyle("whitesmalllabel");
            // These three colours are computed once here and reused every frame: HP text, fusion
            // matter text near a full bar, and the label on filled equip slots.
            hpColor = ColorHelper.RGBToColor(new Color(81, 58, 0));
            fmColor = ColorHelper.RGBToColor(new Color(11, 51, 0));
            eqpColor = ColorHelper.RGBToColor(new Color(120, 209, 20));
            fmbarTexture = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/FM_BAR.png"), typeof(Texture2D)) as Texture2D;
            GuideBoxText = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/GuideBox.png"), typeof(Texture2D)) as Texture2D;
            lightbluesmalllabel = PriteLioPlayerInspect.mInventoryManagerScript.FFGuiSkin.GetStyle("lightbluesmalllabel");
            equipfont = PriteLioPlayerInspect.mInventoryManagerScript.FFGuiSkin.GetStyle("equipfont");
            leftTurn = PriteLioPlayerInspect.mInventoryManagerScript.FFGuiSkin.GetStyle("leftturn");
            rightTurn = PriteLioPlayerInspect.mInventoryManagerScript.FFGuiSkin.GetStyle("rightturn");
            nanowinText = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/nanodlg.png"), typeof(Texture2D)) as Texture2D;

            OneText = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/OneVs.png"), typeof(Texture2D)) as Texture2D;
            ManyText = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/ManyVs.png"), typeof(Texture2D)) as Texture2D;
            DefenseText = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Main/Defense.png"), typeof(Texture2D)) as Texture2D;
        }
        /// <summary>
        /// Creates the cameras only when they are missing. After Clear the cameras survive, so
        /// later SetupComponents calls reuse them.
        /// </summary>
        void SetupCameras()
        {
            if(avatarCamera == null)
            {
                avatarCamera = new GameObject("").AddComponent(typeof(Camera)) as Camera;
                // A depth of -100 puts this camera early in the camera order. Depth-only clearing
                // keeps the colour already drawn and resets only the depth buffer.
                avatarCamera.depth = -100;
                avatarCamera.clearFlags = CameraClearFlags.Depth;
                // The camera has no parent yet, so setting localPosition to zero overrides the
                // position set just before it and leaves the camera at the world origin. Assigning
                // transform.parent afterwards keeps that world position.
                avatarCamera.transform.position = new Vector3(0, 0, -10);
                avatarCamera.transform.localPosition = new Vector3(0, 0, 0);
                avatarCamera.transform.parent = GameObject.transform.parent;
            }

            // Creates exactly three nano cameras, one per nano window. BuildEquippedNanos and
            // RenderNanos index them by window number.
            if (nanoCameras == null)
            {
                nanoCameras = new Camera[3];
                for (int i=0; i<3; i++)
                {
                    nanoCameras[i] = new GameObject("").AddComponent(typeof(Camera)) as Camera;
                    nanoCameras[i].depth = -100;
                    nanoCameras[i].clearFlags = CameraClearFlags.Depth;
                    // Each nano camera gets its own render component. BuildEquippedNanos fetches
                    // it to position that window's nano model.
                    nanoCameras[i].gameObject.AddComponent(typeof(cnSimpleCharRenderCamera));
                }
            }
        }

        /// <summary>
        /// Must run before BuildAvatarModel and BuildEquippedNanos: those read
        /// cnSimpleCharRenderCamera and nanoCameras, which are created here. It also allocates nine
        /// empty slot entries, which RenderEquipSlots skips until SetupEquippedItems fills them.
        /// </summary>
        public void SetupComponents()
        {
            SetupCameras();

            // Adds a fresh render component on every call. Clear destroys the previous one, so
            // calling Clear and then SetupComponents leaves one on the camera.
            cnSimpleCharRenderCamera = avatarCamera.gameObject.AddComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
            playerInventoryItems = new PlayerInventoryItem[9];
            characterInfo = new sCharacterInfo();
        }

        /// <summary>
        /// Builds a new avatar from PCStyle, equippedItems and PlayerLevel, places it far down the
        /// z axis for the avatar render camera, and hands the camera its transform for rendering.
        /// </summary>
        public void BuildAvatarModel()
        {
            // Removes the previous avatar before a new one replaces the field, so repeated calls
            // do not pile up models.
            Destroy(avatarModel);
            sCharacterInfo info = new sCharacterInfo();

            info.sStyle = this.PCStyle;
            // Assigns the same array reference, not a copy, so the avatar info and this panel
            // share equippedItems.
            info.arrItems = equippedItems;
            info.iLevel = this.PlayerLevel;

            avatarModel = new GameObject("");
            AvatarHelper.SetupPlayerAvatarModel(avatarModel, info);
            AvatarHelper.SetAvatarPosInGUI(avatarModel, cnSimpleCharRenderCamera, -2000, 2.65f, 1);
            cnSimpleCharRenderCamera.SetAvatar(avatarModel.transform);
        }

        /// <summary>
        /// Rebuilds nanoModels and nanoSlots to the length of equippedNanos. A window with no
        /// matching bank entry stays null, and RenderNanos shows it as EMPTY.
        /// </summary>
        public void BuildEquippedNanos()
        {
            this.nanoModels = new GameObject[equippedNanos.Length];
            this.nanoSlots = new NanoSlotDef[equippedNanos.Length];

            // The outer loop walks the bank and the inner loop finds the first window holding that
            // nano's id. The break means each bank entry fills at most one window. If the same id
            // sits in two windows, only the first gets a model.
            for(int i=0; i<nanoBank.Length; i++)
            {
                for(int j=0; j<equippedNanos.Length; j++)
                {
                    // The > 0 test stops an empty window (id 0) from matching a bank entry whose
                    // iID is 0.
                    if(equippedNanos[j] > 0 && equippedNanos[j] == this.nanoBank[i].iID)
                    {
                        // Chained table lookups: the nano record gives its name string and style,
                        // and the bank entry's skill gives the skill's icon record, which becomes
                        // SkillIcon.
                        NanoElement nanoElement = (NanoElement)TableContainer.GetTableData(9, 0, this.nanoBank[i].iID);
                        StringTableElement nanoCategoryElement = (StringTableElement)TableContainer.GetTableData(9, 1, nanoElement.m_iNanoName);
                        SkillElement nanoSkillElement = (SkillElement)TableContainer.GetTableData(12, 0, this.nanoBank[i].iSkillID);
                        IconElement sKillIcon = (IconElement)TableContainer.GetTableData(12, 2, nanoSkillElement.m_iIcon);

                        NanoSlotDef slotDef = new NanoSlotDef
                        {
                            Index = j,
                            NanoID = this.nanoBank[i].iID,
                            SkillID = this.nanoBank[i].iSkillID,
                            NanoStyle = nanoElement.m_iStyle,
                            SkillIcon = AvatarUtil.GetIconTexture(sKillIcon, 0),
                            NanoName = nanoCategoryElement.m_strName
                        };

                        nanoSlots[j] = slotDef;

                        // The model is stored under window index j, but its name and z position
                        // use bank index i.
                        nanoModels[j] = new GameObject("usrNano" + i.ToString());
                        GameObject nanoModel = nanoModels[j];
                        Camera cam = nanoCameras[j];

                        nanoModel.AddComponent(typeof(NanoAnimation));
                        nanoModel.AddComponent(typeof(NanoMoveControllerClone));

                        NanoMoveControllerClone nanoLM = nanoModel.GetComponent(typeof(NanoMoveControllerClone)) as NanoMoveControllerClone;
                        cnSimpleCharRenderCamera cscrc = cam.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
                        nanoLM.SetType(new sNanoInfo { iNanoID = slotDef.NanoID });
                        // Spaces models along z by bank index. For example, bank entry 0 goes to z
                        // -2500 and entry 2 to z -2700.
                        nanoModel.transform.position = new Vector3(0f, 0f, -2500 - (100 * i));
                        // Uses the render component that SetupCameras added to this window's
                        // camera, so SetupComponents must have run first.
                        AvatarHelper.SetNanoPosInGUI(nanoModel, cscrc, -3000, 0.8f, 0.3f);

                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Turns equippedItems into nine slot items. Each item is placed by its type into the first
        /// free slot of that type, not by its position in the array. For example, with two hand
        /// items at positions 6 and 7, the first fills slot 6 and the second fills slot 7. A third
        /// hand item would find no free hand slot and be dropped.
        /// </summary>
        public void SetupEquippedItems()
        {
            // Fixed slot order that RenderEquipSlots follows when it stacks slots and reads
            // Cached.EquipSlotNames[i]. Hand appears twice so that two hand items can be shown.
            List<EquipSlotDef> equipSlotDefs = new List<EquipSlotDef>
            {
                new EquipSlotDef {index = 0, sItemType = InventoryManagerScript.sItemType.eItemType_Head},
                new EquipSlotDef {index = 1, sItemType = InventoryManagerScript.sItemType.eItemType_Face},
                new EquipSlotDef {index = 2, sItemType = InventoryManagerScript.sItemType.eItemType_Back},
                new EquipSlotDef {index = 3, sItemType = InventoryManagerScript.sItemType.eItemType_UpperBody},
                new EquipSlotDef {index = 4, sItemType = InventoryManagerScript.sItemType.eItemType_LowerBody},
                new EquipSlotDef {index = 5, sItemType = InventoryManagerScript.sItemType.eItemType_Foot},
                new EquipSlotDef {index = 6, sItemType = InventoryManagerScript.sItemType.eItemType_Hand},
                new EquipSlotDef {index = 7, sItemType = InventoryManagerScript.sItemType.eItemType_Hand},
                new EquipSlotDef {index = 8, sItemType = InventoryManagerScript.sItemType.eItemType_Vehicle},
            };

            // Replaces any earlier array, so items from a previous player do not remain.
            playerInventoryItems = new PlayerInventoryItem[9];

            // Every slot first gets a placeholder with id 0 and the slot's type. RenderEquipSlots
            // draws id 0 as an empty slot.
            for (int i = 0; i < playerInventoryItems.Length; i++)
            {
                PlayerInventoryItem defaultItem = new PlayerInventoryItem(iID: 0, iSlot: 0, iRarity: 0, icon: null,
                    itemType: equipSlotDefs[i].sItemType, x: 0, y: 0, rot: 0, isOtherItem: true);

                playerInventoryItems[i] = defaultItem;
            }

            // Reads equippedItems positions 0 to 8 only, so the array needs at least nine entries.
            for (int i = 0; i < playerInventoryItems.Length; i++)
            {
                sItemBase item = equippedItems[i];

                // An id of 0 or less means nothing is equipped at this position, so its
                // placeholder stays empty.
                if (item.iID <= 0)
                {
                    continue;
                }
                
                // The item's own type picks the item table and icon table, so the icon comes from
                // the table that matches the item's kind.
                InventoryManagerScript.sItemType sItemType = (InventoryManagerScript.sItemType)item.iType;

                BaseTableObject itemBaseTableObject = TableContainer.GetItemTable(sItemType);
                int baseTableID = TableContainer.GetItemTableID(sItemType);
                BaseTableElement baseTableElement = itemBaseTableObject.GetAt(0, item.iID);
                IconElement iconElement = (IconElement)TableContainer.GetTableData(baseTableID, 2, baseTableElement.m_iIcon);

                for (int j = 0; j < equipSlotDefs.Count; j++)
                {
                    // Skips slots of another type and slots already taken. The match needs isFree
                    // to be true on a freshly created slot definition.
                    if (equipSlotDefs[j].sItemType != sItemType || !equipSlotDefs[j].isFree)
                    {
                        continue;
                    }
                    playerInventoryItems[j].iID = item.iID;
                    playerInventoryItems[j].icon = AvatarUtil.GetIconTexture(iconElement, 0);
                    playerInventoryItems[j].ItemType = equipSlotDefs[j].sItemType;
                    playerInventoryItems[j].isOtherItem = true;
                    equipSlotDefs[j].isFree = false;
                    break;
                }
            }

            // The slot definitions only track which slots are free during this call, so the list
            // is emptied once placement is done.
            equipSlotDefs.Clear();
        }

        /// <summary>
        /// Draws nothing until BuildAvatarModel has run. Otherwise it shows the avatar camera's
        /// image in a group aligned with the panel background, plus two hold-to-rotate buttons.
        /// </summary>
        void RenderPlayerAvatar()
        {
            if (avatarModel == null)
            {
                return;
            }

            // Uses the same rectangle as the background drawn in Render, so the offsets below are
            // relative to the panel's top-left corner.
            GUI.BeginGroup(new Rect(GlobalUIScaler.GetRelativeX(0.1f, panelBackgroundTexture.width), GlobalUIScaler.GetRelativeY(0, panelBackgroundTexture.height), panelBackgroundTexture.width, panelBackgroundTexture.height), "");

            AvatarUtil.DrawCamera(new Rect(-42, -8, 600, 600), avatarCamera);
            
            // RepeatButton returns true on every GUI pass while it is held, so the model turns one
            // degree per pass around the y axis. This button turns it positively and the other
            // negatively.
            if (GUI.RepeatButton(rectLeftTurn, "", rightTurn))
            {
                avatarModel.transform.Rotate(0, 1, 0);
            }

            if (GUI.RepeatButton(rectRightTurn, "", leftTurn))
            {
                avatarModel.transform.Rotate(0, -1, 0);
            }

            GUI.EndGroup();
        }

        /// <summary>
        /// Needs BuildEquippedNanos to have set nanoModels. It then draws three fixed nano windows,
        /// whatever the length of equippedNanos.
        /// </summary>
        void RenderNanos()
        {
            if(equippedNanos == null)
            {
                return;
            }

            if(equippedNanos.Length == 0)
            {
                return;
            }

            if(nanoModels == null)
            {
                return;
            }

            GUI.BeginGroup(new Rect(GlobalUIScaler.GetRelativeX(0.1f, this.panelBackgroundTexture.width), GlobalUIScaler.GetRelativeY(0, this.panelBackgroundTexture.height), this.panelBackgroundTexture.width, this.panelBackgroundTexture.height), "");

            // Top-left corners of the three nano windows inside the panel group, each the size of
            // the window texture.
            List<Rect> nanoResizeRect = new List<Rect>
            {
                new Rect(28.5f, 255, this.nanowinText.width, this.nanowinText.height),
                new Rect(351, 230, this.nanowinText.width, this.nanowinText.height),
                new Rect(363, 395, this.nanowinText.width, this.nanowinText.height)
            };

            for(int i=0; i<3; i++)
            {
                GUI.DrawTexture(nanoResizeRect[i], this.nanowinText);

                // A window counts as filled only if it has a nano id and BuildEquippedNanos built
                // a slot for it. Otherwise the else branch writes EMPTY.
                if(equippedNanos[i] > 0 && nanoSlots != null && nanoSlots[i] != null)
                {
                    Camera nanoCamera = nanoCameras[i];

                    GUI.DrawTexture(new Rect(nanoResizeRect[i].x + 9, nanoResizeRect[i].y + 60, nanoBarStart.width, nanoBarStart.height), this.barTexture);
                    GUI.Label(new Rect(nanoResizeRect[i].x + 6, nanoResizeRect[i].y + 21, 100, 15), string.Format("nano {0}", (i + 1)), this.whitesmalllabel);
                    GUI.Label(new Rect(nanoResizeRect[i].x + 6, nanoResizeRect[i].y + 35, 100, 15), this.nanoSlots[i].NanoName, this.lightbluesmalllabel);
                    GUI.DrawTexture(new Rect(nanoResizeRect[i].x + 100, nanoResizeRect[i].y + 32, 24, 24), this.nanoSlots[i].SkillIcon);

                    // Tints the style label with the slot's style colour, then resets to white so
                    // later draws are not tinted.
                    GUI.color = this.nanoSlots[i].NanoStyleInfo.styleColor;
                    GUI.Label(new Rect(nanoResizeRect[i].x + 6, nanoResizeRect[i].y + 45, 100, 15), this.nanoSlots[i].NanoStyleInfo.styleStr, this.lightbluesmalllabel);
                    GUI.color = Color.white;
                    
                    // The camera image is drawn 1.6 times the window size, shifted up and left so
                    // the nano appears above the window frame.
                    AvatarUtil.DrawCamera(new Rect(nanoResizeRect[i].x - 17, nanoResizeRect[i].y - 92, nanoResizeRect[i].width * 1.6f, nanoResizeRect[i].height * 1.6f), nanoCamera);

                    GUI.DrawTexture(new Rect(nanoResizeRect[i].x + 55.75f, nanoResizeRect[i].y - 46, 58.5f, 72), this.nanoSlots[i].NanoStyleInfo.backTexture);
                }
                else
                {
                    GUI.Label(new Rect(nanoResizeRect[i].x + 6, nanoResizeRect[i].y + 38, 100, 15), "EMPTY", this.lightbluesmalllabel);
                }
            }

            GUI.EndGroup();
        }

        /// <summary>
        /// Draws two groups. The first holds name, level, the health and fusion matter bars and the
        /// guide box. The second holds the three combat stat icons with their values.
        /// </summary>
        void RenderPlayerInfo()
        {
            Color beforeColor = GUI.color;

            // The group is drawn with the skin's "userstback" style as its background, and the
            // rectangles below are offsets inside it.
            GUI.BeginGroup(new Rect(GlobalUIScaler.GetRelativeX(23, this.panelBackgroundTexture.width), GlobalUIScaler.GetRelativeY(0.1f, 420), 498, 115), this.infoStyle);

            GUI.color = new Color(0.8f, 1, 1, 1);
            GUI.color = Color.white;
            string playerNameLabel = PCStyle.szFirstName + " " + PCStyle.szLastName;
            GUI.Label(playerNameRect, playerNameLabel, CachedElements.Fonts.Dict["leftLabel_01"]);

            GUI.color = Color.yellow;
            String playerLevelLabel = String.Format("LEVEL: {0}", PlayerLevel);
            GUI.Label(playerLevelRect, playerLevelLabel, CachedElements.Fonts.Dict["leftLabel_01"]);

            GUI.color = Color.white;
            GUI.DrawTexture(infoHpBackRect, infoHpBackText);
            GUI.DrawTexture(rectHpBar, barTexture);
            GUIStyle fontStyle = new GUIStyle(whitesmalllabel);
            fontStyle.alignment = TextAnchor.LowerLeft;
            GUI.Label(rectHpBarName, "health", fontStyle);
            fontStyle.alignment = TextAnchor.LowerRight;
            GUI.color = hpColor;
            GUI.Label(rectHpString, string.Format("{0}/{1}", HP, HP), fontStyle);
            GUI.color = Color.white;


            // The cast to float makes the division fractional. For example, FM 300 with
            // NextLevelFM 600 gives 0.5, and 0.5 times rectHpString's width of 450 gives a fill
            // width of 225.
            var barWidthScale = (float)((float)FM / NextLevelFM);
            var barWidth = barWidthScale * rectHpString.width;
            // Places the fusion matter bar under the health bar: y is 66 + (25 - 5) = 86, one
            // pixel right of the health bar.
            Rect backrect = new Rect(rectHpBar.x + 1, rectHpBar.y + (infoHpBackRect.height - 5), infoHpBackRect.width, infoHpBackRect.height);
            GUI.DrawTexture(backrect, infoHpBackText);
            // The fill is capped at the health bar's width of 474 and then reduced by one pixel.
            // With the 225 example it draws 224. Because 450 is less than 474, the cap applies
            // only once FM exceeds NextLevelFM by more than about 5.3 percent.
            GUI.DrawTexture(new Rect(backrect.x, backrect.y + 5, (barWidth < rectHpBar.width ? barWidth : rectHpBar.width) - 1, rectHpBar.height), fmbarTexture);
            var rect = new Rect(backrect.x + 5, backrect.y + 2, rectHpString.width, rectHpString.height);
            fontStyle.alignment = TextAnchor.LowerLeft;
            GUI.Label(rect, "fusion matter", fontStyle);
            fontStyle.alignment = TextAnchor.LowerRight;
            // The numbers switch to fmColor once the bar is more than 85 percent full, for example
            // from 511 of 600.
            GUI.color = barWidthScale > 0.85f ? fmColor : Color.white;
            GUI.Label(new Rect(rectHpString.x, rect.y, rectHpString.width, rectHpString.height), string.Format("{0}/{1}", FM, NextLevelFM), fontStyle);
            GUI.color = Color.white;

            GUI.DrawTexture(rectGuideBox, GuideBoxText);
            GUI.Label(rectGuide, TextManager.GetStr("GUIDE") + ":", lightbluesmalllabel);
            GUI.color = new Color(0.8f, 1, 1, 1);
            // Guide name and icon come from the same one-based entry in Cached.GuideInfos. Guide
            // must lie between 1 and that list's length.
            GUI.Label(rectGuideName, Cached.GuideInfos[Guide - 1].GuideName, lightbluesmalllabel);

            GUI.color = Color.white;
            GUI.DrawTexture(rectGuideIcon, Cached.GuideInfos[Guide - 1].GuideIcon);
            GUI.color = Color.white;
            GUI.EndGroup();

            // Second group for the stat icons, positioned by its own fixed offsets rather than
            // inside the info group.
            GUI.BeginGroup(new Rect(GlobalUIScaler.GetRelativeX(169, this.panelBackgroundTexture.width), GlobalUIScaler.GetRelativeY(0, 554), 498, 115));
            // Only the x value is used below: 100 - 25 = 75 is where the first icon starts.
            Rect oneDescriptRect = new Rect(rectOneIcon.x - 25, rectOneIcon.y + 90, 75, 25);

            List<int> values = new List<int>();

            values.Add(iPointDamage);
            values.Add(iGroupDamage);
            values.Add(iDefense);
            
            List<Texture> iconTex = new List<Texture>();
            iconTex.Add(OneText);
            iconTex.Add(ManyText);
            iconTex.Add(DefenseText);

            GUI.color = new Color(0.8f, 1, 1, 1);

            // Every icon is drawn at its texture size divided by 1.32. For example, a 92-pixel
            // texture becomes about 69.7 pixels.
            float scaleVal = 1.32f;

            for (int i = 0; i < values.Count; i++)
            {
                // The three icons sit side by side, each stepped by the current icon's scaled
                // width. Their value label sits just under the icon, 3 pixels into its bottom
                // edge.
                float width = iconTex[i].width / scaleVal;
                float height = iconTex[i].height / scaleVal;
                GUI.DrawTexture(new Rect(oneDescriptRect.x + (width * i), 0, width, height), iconTex[i]);
                GUI.Label(new Rect(oneDescriptRect.x + (width * i), height - 3, width, 19), values[i].ToString(), CachedElements.Fonts.Dict["centerLabel_01"]);
            }

            GUI.color = Color.white;
            GUI.EndGroup();
        }

        /// <summary>
        /// Draws the "Equipped" title and a vertical column of nine slots, each drawn through the
        /// inventory manager's drag button so it looks like the inventory slots.
        /// </summary>
        void RenderEquipSlots()
        {
            GUI.Label(new Rect(GlobalUIScaler.GetRelativeX(this.PriteLioPlayerInspect.backgroundTexture.width, 223), GlobalUIScaler.GetRelativeY(0, 550), 64, 9), " " + TextManager.GetStr("Equipped"), equipTitleStype);

            // Skips the slots while the array is empty or, as after SetupComponents, still holds
            // no entries.
            if(playerInventoryItems.Length == 0)
            {
                return;
            }

            if(playerInventoryItems[0] == null)
            {
                return;
            }

            // Each slot has its own try block, so an error in one slot is logged and the remaining
            // slots are still drawn.
            for (int i = 0; i < playerInventoryItems.Length; i++)
            {
                try
                {
                    // Slots are 64 pixels tall and stepped 62 pixels apart, starting from the y
                    // offset given by GlobalUIScaler.
                    Rect equippedRect = new Rect(GlobalUIScaler.GetRelativeX(this.PriteLioPlayerInspect.backgroundTexture.width, 223),
                        GlobalUIScaler.GetRelativeY(0, 532) + (62 * i), 64, 64);

                    PlayerInventoryItem pii = playerInventoryItems[i];

                    if (pii.iID > 0)
                    {
                        // The border style comes from the item's rarity, so a GUIStyle named
                        // FFSLOT_ plus that rarity must exist in Cached.GUIStyles.
                        GUIStyle guiStyle = Cached.GUIStyles[string.Format("FFSLOT_{0}", pii.iRarity)];
                        PriteLioPlayerInspect.mInventoryManagerScript.DragButton(equippedRect, new GUIContent(pii.icon), guiStyle, pii, false, false, pii.ItemType, true);

                        // Tints this slot's name label with the equipped colour. The else branch
                        // uses white for empty slots.
                        GUI.color = eqpColor;
                    }
                    else
                    {
                        // Empty slots use the shared empty style and a blank content.
                        PriteLioPlayerInspect.mInventoryManagerScript.DragButton(equippedRect, new GUIContent(), Cached.GUIStyles["FFSlotEmpty"], pii, false, false, InventoryManagerScript.sItemType.eItemType_Hand);

                        GUI.color = Color.white;
                    }

                    GUI.Label(new Rect(equippedRect.x, equippedRect.y, 60, 19), Cached.EquipSlotNames[i], equipfont);

                    GUI.color = Color.white;
                }
                catch (Exception ex)
                {
                    Logger.LogError("RenderEquipSlots() ERR: " + ex);
                }
            }
        }

        /// <summary>
        /// Call from a GUI pass, after Start. In immediate-mode GUI, later draws appear on top, so
        /// the background goes first and the info groups last.
        /// </summary>
        public void Render()
        {
        	//	Drawing the panel background
            GUI.DrawTexture(new Rect(GlobalUIScaler.GetRelativeX(0.1f, this.panelBackgroundTexture.width), GlobalUIScaler.GetRelativeY(0, this.panelBackgroundTexture.height), this.panelBackgroundTexture.width, this.panelBackgroundTexture.height), panelBackgroundTexture);
            RenderPlayerAvatar();
            RenderNanos();
            RenderEquipSlots();
            RenderPlayerInfo();
        }

        /// <summary>
        /// Tears down what the Build and Setup methods created but keeps the cameras. The whole
        /// body shares one try block, so an exception is logged and the remaining steps are
        /// skipped.
        /// </summary>
        public void Clear()
        {
            try
            {
                // Removes the avatar render component so the next SetupComponents can add a fresh
                // one without stacking components.
                if (avatarCamera != null)
                {
                    Destroy(avatarCamera.GetComponent(typeof(cnSimpleCharRenderCamera)));
                }

                if (avatarModel != null)
                {
                    // Gives the avatar's status component, if present, a chance to clear itself
                    // before the model is destroyed.
                    cnAvatarStatus cas = avatarModel.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

                    if (cas != null)
                    {
                        cas.Clear();
                    }
                    Destroy(avatarModel);
                }

                // Dropping both arrays means SetupEquippedItems needs a new equippedItems before
                // it runs again.
                playerInventoryItems = null;
                equippedItems = null;

                // Destroys each nano model but leaves the nano cameras, which SetupCameras reuses
                // on the next setup.
                if(this.nanoModels != null)
                {
                    for(int i=0; i<this.nanoModels.Length; i++)
                    {
                        Destroy(this.nanoModels[i]);
                    }
                }

                nanoSlots = null;
            }
            catch (Exception ex)
            {
                Logger.LogError("Panel_Equipment Clear ERR: " + ex); ;
            }
        }
    }
}
