/*
 * Builds and draws the cards tab of the player inspect window with Unity's immediate-mode GUI, and
 * hands grid drawing, popup extras and lifecycle work to a CardsTabHandler component.
 * SetupGUIContent is a coroutine that waits for Cached.BundlesReady, loads every texture, style,
 * button and rect into public fields, appends one CardsArea slot template, then calls
 * SetupHandler, which attaches and wires the handler. GuiLoadingStep counts these two stages, and
 * the enable, disable, render and clear entry points do nothing until it reaches 2. Render draws
 * the tab background and black panel, lets the handler draw the grid, and, while the handler
 * reports PopupOpen, draws the card info popup over it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriteLio.PlayerInspectGui
{
    /// <summary>
    /// Layout is kept as public fields rather than computed: every Rect is in the coordinate space
    /// of the 625 by 705 group opened in Render, and the handler receives this instance through the
    /// back reference set in SetupHandler.
    /// </summary>
    public class CardsTab : CnBehaviour, IGuiContent
    {
        /// <summary>
        /// Copied into the handler inside SetupHandler; a value assigned after that call is not
        /// passed on to the handler.
        /// </summary>
        public PlayerInspectGui PlayerInspectGui;
        /// <summary>
        /// Null until SetupHandler runs. OnGUIContentStart uses it without the step check, while
        /// the other entry points reach it only once GuiLoadingStep is 2.
        /// </summary>
        public CardsTabHandler CardsTabHandler;

        /// <summary>
        /// Starts at 0. SetupGUIContent adds 1 after loading its assets and SetupHandler adds 1
        /// more, so one full run yields 2, the threshold every guarded method checks. SetupHandler
        /// called on its own only reaches 1, which leaves the tab inert.
        /// </summary>
        public int GuiLoadingStep;

        /// <summary>
        /// Adds the handler as a component on this tab's game object and gives it both back
        /// references before bumping the step, so by the time GuiLoadingStep reads 2 the handler is
        /// already wired.
        /// </summary>
        public void SetupHandler()
        {
            CardsTabHandler = CnComponentManager.AddCnComponent<CardsTabHandler>(this.GameObject, Enums.GUIType.None);
            CardsTabHandler.PlayerInspectGui = PlayerInspectGui;
            CardsTabHandler.CardsTab = this;

            GuiLoadingStep++;
        }

        /// <summary>
        /// The wait below only takes effect when Unity's coroutine scheduler drives this
        /// enumerator. Each completed run appends another CardsArea, raises GuiLoadingStep by two
        /// and adds another handler component, so a second run leaves two slot templates and two
        /// handlers.
        /// </summary>
        public IEnumerator SetupGUIContent()
        {
            // Rechecks the flag every half second; no asset is requested until the bundles report
            // ready, and if the flag is never set the coroutine keeps waiting and the tab stays
            // inert.
            while (!Cached.BundlesReady)
            {
                yield return new WaitForSeconds(0.5f);
            }

            #region GUIContent

            #region Images

            // The 'as Texture2D' casts here and below yield null rather than throwing when the
            // loaded object is not a texture, and that null is stored as is.
            tabBackground = AssetLoader.LoadCustom(@"FFRGui/PlayerInspectFrame/PlayerInspectFrame_NanosPanel.png", typeof(Texture2D), true) as Texture2D;

            ContentBg = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/Common/inventab_bg.png", typeof(Texture2D), true) as Texture2D, 18, 17, 21, 29);

            Blackbg = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/Common/bt_n.png", typeof(Texture2D), true) as Texture2D, 7, 7, 7, 7);

            bg = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/Common/card_popup.png", typeof(Texture2D), true) as Texture2D, 21, 38, 106, 111);

            CardSlotBg = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/SlotRarity/Rarity_normal.png", typeof(Texture2D), true) as Texture2D, 2, 2, 2, 2);

            // Drawn as a plain stretched texture inside the sliced CardSlotBg; the same two asset
            // paths are loaded again for the CardsArea template below.
            CardSlotDongBg = AssetLoader.LoadCustom(@"FFRGui/Common/monstercardbg.png", typeof(Texture2D), true) as Texture2D;


            CardStatPointDamageIcon = AssetLoader.LoadCustom(@"FFRGui/Common/chr_pointdamage_s.png", typeof(Texture2D), true) as Texture2D;

            CardStatGroupDamageIcon = AssetLoader.LoadCustom(@"FFRGui/Common/chr_groupdamage_s.png", typeof(Texture2D), true) as Texture2D;

            CardStatDefenseIcon = AssetLoader.LoadCustom(@"FFRGui/Common/chr_defense_s.png", typeof(Texture2D), true) as Texture2D;

            CardStatHealthIcon = AssetLoader.LoadCustom(@"FFRGui/Common/chr_health_s.png", typeof(Texture2D), true) as Texture2D;

            #endregion

            #region Labels

            // Within this class these texts are assigned only here; the fields are public and
            // Render draws whatever they hold at draw time.
            CardPopupTitle = @"CARD INFO";

            MonsterNameLabel = @"MONSTER NAME";

            CardTotalDefeatLabel = @"total defeat: ????";

            MonsterDongName = @"???????????";

            RequiredDefeatLabel = @"[monster name] defeated 0/0";

            RequiredCardLabel = @"[card name] to unlock 0/0";

            CardStatPointDamageLabel = @"???";

            CardStatGroupDamageLabel = @"???";

            CardStatDefenseLabel = @"???";

            CardStatHealthLabel = @"???";

            #endregion

            #region Styles

            CardPopupTitleStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6508", 8, new Color(0.0000f, 0.2735849f, 0.3018868f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            MonsterNameLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6350", 8, new Color(0.8726415f, 0.9895322f, 1.0000f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            CardTotalDefeatLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6490", 8, new Color(1.0000f, 0.9831022f, 0.0000f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            MonsterDongNameStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6320", 8, new Color(1.0000f, 0.9831022f, 0.0000f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            RequiredDefeatLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6502", 9, new Color(1.0000f, 0.939895f, 0.0000f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            RequiredCardLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6540", 9, new Color(1.0000f, 0.939895f, 0.0000f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            CloseBtnStyle = CachedElements.Buttons.CreateButtonStyle(@"PlayerInspectGui-6530", @"FFRGui/Main/close_normal.png", @"FFRGui/Main/close_over.png", @"FFRGui/Main/close_normal.png", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            // The unlock and close-card button styles share the same textures, size argument and
            // colors; only the style id string differs.
            CardUnlockbtnStyle = CachedElements.Buttons.CreateButtonStyle(@"PlayerInspectGui-6358", @"FFRGui/Common/bt_n.png", @"FFRGui/Common/bt_h.png", @"FFRGui/Common/bt_h.png", 12, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            CardCloseBtnStyle = CachedElements.Buttons.CreateButtonStyle(@"PlayerInspectGui-6424", @"FFRGui/Common/bt_n.png", @"FFRGui/Common/bt_h.png", @"FFRGui/Common/bt_h.png", 12, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            // Unlike the popup text styles above, the four stat label styles pass -2 as the second
            // component of the offset vector and use middle-centre alignment, so each value is
            // centred in its label rect.
            CardStatPointDamageLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6556", 10, new Color(1.0000f, 1.0000f, 1.0000f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, -2f, 0, 0)));

            CardStatGroupDamageLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6474", 10, new Color(1.0000f, 1.0000f, 1.0000f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, -2, 0, 0)));

            CardStatDefenseLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6432", 10, new Color(1.0000f, 1.0000f, 1.0000f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, -2, 0, 0)));

            CardStatHealthLabelStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6416", 10, new Color(1.0000f, 1.0000f, 1.0000f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, -2, 0, 0)));

            #endregion

            #region Buttons

            // Render passes each button its own rect field and caption on every draw call.
            CloseBtn = new CnButton(CloseBtnStyle, new Rect(0, 0, 0, 0), CnButton.PressEffect.Scale, "");

            CardUnlockbtn = new CnButton(CardUnlockbtnStyle, new Rect(7, 7, 7, 7), CnButton.PressEffect.Scale, "default");

            CardCloseBtn = new CnButton(CardCloseBtnStyle, new Rect(7, 7, 7, 7), CnButton.PressEffect.Scale, "default");

            #endregion

            #region Rects

            // Sized to the 625 by 705 group that Render opens, so this texture fills the whole
            // group.
            tabBackgroundRect = new Rect(0.1500244f, 0.5f, 625, 705);

            ContentBgRect = new Rect(5.783936f, 69.57983f, 574.0167f, 606.7752f);

            // Sits inside ContentBgRect, starting about 3.5 further right (9.28 against 5.78) and
            // 16.1 lower (85.68 against 69.58).
            BlackbgRect = new Rect(9.281036f, 85.67908f, 568.1431f, 587.4291f);

            // The popup frame spans x 162.04 to 458.23 and y 129.57 to 496.22; the popup rects
            // below are in the same group coordinates, not relative to this frame.
            bgRect = new Rect(162.0389f, 129.5663f, 296.1864f, 366.651f);


            CardPopupTitleRect = new Rect(170.118f, 134.04f, 103.3657f, 13.9662f);

            CardSlotBgRect = new Rect(176.3608f, 155.0046f, 72.1561f, 107.9204f);

            // Inset about 1.7 on each side of CardSlotBgRect: 178.12 − 176.36 = 1.76 on the left,
            // and widths 72.16 − 68.76 = 3.40 split over two sides, leaving a thin border of the
            // sliced slot background visible.
            CardSlotDongBgRect = new Rect(178.1193f, 156.7053f, 68.7561f, 104.9271f);

            MonsterNameLabelRect = new Rect(258.5151f, 156.5264f, 159.75f, 16.6797f);

            CardTotalDefeatLabelRect = new Rect(258.5151f, 183.3264f, 151.46f, 16.6797f);

            // Vertically this row sits between the name row at 156.53 and the total defeat row at
            // 183.33, although it is assigned after both.
            MonsterDongNameRect = new Rect(258.5167f, 170.7264f, 168.7083f, 16.6797f);

            // Identical to RequiredCardLabelRect, so Render draws both requirement texts at the
            // same spot.
            RequiredDefeatLabelRect = new Rect(33.43114f, 311.9851f, 278.671f, 18.9504f);

            RequiredCardLabelRect = new Rect(33.43114f, 311.9851f, 278.671f, 18.9504f);


            // Right edge 427.23 + 28 = 455.23 keeps the close button 3 units inside the popup
            // frame's right edge at 458.23.
            CloseBtnRect = new Rect(427.2253f, 147.8663f, 28, 28);

            // The close-card button runs from 175.62 to 266.92 and unlock from 273.48 to 443.02,
            // so the two share the row at y 437.91 with a gap of about 6.6.
            CardUnlockbtnRect = new Rect(273.4831f, 437.9081f, 169.54f, 29.5674f);

            CardCloseBtnRect = new Rect(175.6225f, 437.9081f, 91.2937f, 29.5674f);


            // Stat icons step 59 along x (192.60, 251.60, 310.60, 369.60) while being 60 wide, so
            // neighbours overlap by one unit. Each label starts 4 left of its icon and is 68 wide,
            // which centres it under the icon: 188.60 + 34 = 192.60 + 30 = 222.60.
            CardStatPointDamageIconRect = new Rect(192.5971f, 319.7663f, 60, 60);

            CardStatPointDamageLabelRect = new Rect(188.5971f, 377.5322f, 68, 25.6682f);

            CardStatGroupDamageIconRect = new Rect(251.5971f, 319.7663f, 60, 60);

            CardStatGroupDamageLabelRect = new Rect(247.5971f, 377.5322f, 68, 25.6682f);

            CardStatDefenseIconRect = new Rect(310.5971f, 319.7663f, 60, 60);

            CardStatDefenseLabelRect = new Rect(306.5971f, 377.5322f, 68, 25.6682f);

            CardStatHealthIconRect = new Rect(369.5971f, 319.7663f, 60, 60);

            CardStatHealthLabelRect = new Rect(365.5971f, 377.5322f, 68, 25.6682f);

            #endregion

            #region CardsAreaList

            // One slot template whose rects start at BlackbgRect's origin (9.28, 85.68). Its
            // pieces nest in the 115 by 172 slot: the monster background is inset about 1.26 left
            // and 1.70 top, the bottom gradient ends at 196.41 + 60.57 = 256.98, which is the
            // monster background's bottom edge, and the top gradient starts at its top. The black
            // back title sits about 0.96 left of and 1.09 below the light front title, and the
            // progress fill is inset about 1.0 and 2.5 inside its bar.
            CardsAreaList.Add(new CardsArea
            {

                #region card slot bg

                CardSlotBg = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/SlotRarity/Rarity_normal.png", typeof(Texture2D), true) as Texture2D, 2, 2, 2, 2),

                CardSlotBgRect = new Rect(9.281036f, 85.67908f, 115, 172),

                #endregion

                #region card slot dong bg

                CardSlotDongBg = AssetLoader.LoadCustom(@"FFRGui/Common/monstercardbg.png", typeof(Texture2D), true) as Texture2D,

                CardSlotDongBgRect = new Rect(10.53951f, 87.37976f, 112.6f, 169.6f),

                #endregion

                #region Gradient 

                CardSlotGradient = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/Common/ffgrad.png", typeof(Texture2D), true) as Texture2D,10 ,10 ,0 ,0),

                CardSlotGradientRect = new Rect(10.53954f, 196.4081f, 112.598f, 60.57f),

                CardSlotTopGradient = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/Common/ffgradb.png", typeof(Texture2D), true) as Texture2D, 10, 10, 0, 0),

                CardSlotTopGradientRect = new Rect(10.54201f, 87.38123f, 112.5955f, 49.2002f),

                #endregion

                #region card monster name

                CardSlotTitleBack = @"MONSTER NAME",

                CardSlotTitleBackStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6534", 8, new Color(0.0000f, 0.0000f, 0.0000f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0))),


                CardSlotTitleBackRect = new Rect(9.583252f, 89.33923f, 112.5956f, 16.6797f),

                CardSlotTitleFront = @"MONSTER NAME",

                CardSlotTitleFrontStyle = CachedElements.Fonts.CreateTextStyle(@"PlayerInspectGui-6384", 8, new Color(0.7122642f, 0.9747084f, 1.0000f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0))),


                CardSlotTitleFrontRect = new Rect(10.54193f, 88.24866f, 112.5956f, 16.6797f),

                #endregion

                #region Card Slot Icon and progress bar

                CardSlotTypeIcon = AssetLoader.LoadCustom(@"FFRGui/Common/WorldNano_Slot.png", typeof(Texture2D), true) as Texture2D,

                CardSlotTypeIconRect = new Rect(14.18103f, 188.379f, 64, 64),

                CardSlotProgressBg = new SlicedTexture2D(AssetLoader.LoadCustom(@"FFRGui/Main/infoHpBack.png", typeof(Texture2D), true) as Texture2D,3,3,3,3),

                CardSlotProgressBgRect = new Rect(39.96646f, 243.2233f, 78.6945f, 8.5115f),

                CardSlotProgressFill = AssetLoader.LoadCustom(@"FFRGui/Main/FM_BAR.png", typeof(Texture2D), true) as Texture2D,

                CardSlotProgressFillRect= new Rect(40.96944f, 245.7f, 76.5922f, 3.8385f),

                #endregion
            });

            #endregion

            #endregion

            // Incremented before SetupHandler so the handler is created only after every asset
            // above has loaded; SetupHandler's own increment then brings the count to 2.
            GuiLoadingStep++;

            SetupHandler();
        }

        /// <summary>
        /// place here any start function that you need to run the GUI or GUIContent
        /// </summary>
        public void OnGUIContentStart()
        {
            // Called without the GuiLoadingStep check, so SetupHandler must already have run or
            // CardsTabHandler is still null here.
            CardsTabHandler.OnHandlerStart();
        }

        /// <summary>
        /// Ignored until loading is complete; after that it passes the enable on to the handler.
        /// </summary>
        public void OnGUIContentEnable()
        {
            if (GuiLoadingStep < 2)
                return;

            SetupGUIContent();

            CardsTabHandler.OnHandlerEnable();
        }

        /// <summary>
        /// Like enable, ignored while GuiLoadingStep is below 2, so disabling a tab that never
        /// finished loading never touches the handler.
        /// </summary>
        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2)
                return;

            CardsTabHandler.OnHandlerDisable();
        }

        /// <summary>
        /// Immediate-mode GUI paints in call order, so background, black panel, grid and then popup
        /// are layered bottom to top.
        /// </summary>
        public void Render()
        {
            if (GuiLoadingStep < 2)
                return;

            // CanRender hides the tab without touching loading state; both early returns happen
            // before BeginGroup, so no group is left open.
            if (!CanRender)
                return;

            // Applied before the group is opened, so the group and everything inside it are drawn
            // under the centred scaling it sets.
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            #region BEGIN

            // Opens a 625 by 705 group anchored to the centre: every rect used below is an offset
            // from its top-left corner, and Unity clips drawing to its bounds.
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(202, 32, 625, 705), GUIAnchor.Center), "");

            #endregion

            #region RENDER

            GUI.DrawTexture(tabBackgroundRect, tabBackground);

            ContentBg.Draw(ContentBgRect, GUI.color);

            // GUI.color is a shared tint for all later IMGUI draws; it is black only for the black
            // panel and reset to white right after, otherwise the grid and popup would be tinted
            // black as well.
            GUI.color = new Color(0, 0, 0);

            Blackbg.Draw(BlackbgRect, GUI.color);

            GUI.color = Color.white;
           

            // Drawn before the popup check so an open popup paints over the grid.
            CardsTabHandler.RenderGridHandler();
            

            // The popup shows only while the handler's PopupOpen is true; nothing in this class
            // sets that flag.
            if (CardsTabHandler.PopupOpen)
            {
                CardsTabHandler.ApplyIntroTransform();

                bg.Draw(bgRect, GUI.color);

                GUI.Label(CardPopupTitleRect, CardPopupTitle, CardPopupTitleStyle);

                CardSlotBg.Draw(CardSlotBgRect, GUI.color);

                GUI.DrawTexture(CardSlotDongBgRect, CardSlotDongBg);

                GUI.Label(MonsterNameLabelRect, MonsterNameLabel, MonsterNameLabelStyle);

                GUI.Label(CardTotalDefeatLabelRect, CardTotalDefeatLabel, CardTotalDefeatLabelStyle);

                GUI.Label(MonsterDongNameRect, MonsterDongName, MonsterDongNameStyle);

                GUI.Label(RequiredDefeatLabelRect, RequiredDefeatLabel, RequiredDefeatLabelStyle);

                GUI.Label(RequiredCardLabelRect, RequiredCardLabel, RequiredCardLabelStyle);

                CloseBtn.Draw(CloseBtnRect, "");

                CardUnlockbtn.Draw(CardUnlockbtnRect, "unlock");

                CardCloseBtn.Draw(CardCloseBtnRect, "close");


                GUI.DrawTexture(CardStatPointDamageIconRect, CardStatPointDamageIcon);

                GUI.Label(CardStatPointDamageLabelRect, CardStatPointDamageLabel, CardStatPointDamageLabelStyle);

                GUI.DrawTexture(CardStatGroupDamageIconRect, CardStatGroupDamageIcon);

                GUI.Label(CardStatGroupDamageLabelRect, CardStatGroupDamageLabel, CardStatGroupDamageLabelStyle);

                GUI.DrawTexture(CardStatDefenseIconRect, CardStatDefenseIcon);

                GUI.Label(CardStatDefenseLabelRect, CardStatDefenseLabel, CardStatDefenseLabelStyle);

                GUI.DrawTexture(CardStatHealthIconRect, CardStatHealthIcon);

                GUI.Label(CardStatHealthLabelRect, CardStatHealthLabel, CardStatHealthLabelStyle);

                // Called after the fixed popup elements, so anything the handler draws lands on
                // top of them, still inside the group.
                CardsTabHandler.RenderPopupHandler();
            }

            #endregion

            #region END

            // Pairs with the BeginGroup above and ends its clipping area before any later GUI code
            // draws.
            GUI.EndGroup();

            #endregion

        }

        /// <summary>
        /// Guarded like the other entry points, so before loading completes the handler is never
        /// asked to clear.
        /// </summary>
        public void Clear()
        {
            if (GuiLoadingStep < 2)
                return;

            CardsTabHandler.ClearHandler();
        }

        /// <summary>
        /// Defaults to true, so a loaded tab draws unless something sets it false; it has no effect
        /// on loading, enable, disable or clear.
        /// </summary>
        public bool CanRender { get; set; } = true;

        #region assets

        #region CardsAreaList

        /// <summary>
        /// Starts empty and gains one template per completed SetupGUIContent run.
        /// </summary>
        public List<CardsArea> CardsAreaList = new List<CardsArea>();

        /// <summary>
        /// Per-slot bundle of textures, rects in group coordinates and a Render flag for each
        /// drawable piece, plus Enabled; all flags default to true. This class fills and stores
        /// these objects but never reads the flags itself.
        /// </summary>
        public class CardsArea
        {
            #region card slot bg

            public SlicedTexture2D CardSlotBg;

            public Rect CardSlotBgRect;

            public bool RenderCardSlotBg = true;

            #endregion

            #region card slot dong bg

            public Texture2D CardSlotDongBg;

            public Rect CardSlotDongBgRect;

            public bool RenderCardSlotDongBg = true;

            #endregion

            #region camAreaRect

            /// <summary>
            /// The template built in SetupGUIContent does not set this, so it keeps the default
            /// all-zero Rect there.
            /// </summary>
            public Rect CamAreaRect;

            public bool RenderCamArea = true;

            #endregion

            #region card slot Gradient

            public SlicedTexture2D CardSlotGradient;

            public Rect CardSlotGradientRect;

            public bool RenderCardSlotGradient = true;

            #endregion

            #region TopGradient

            public SlicedTexture2D CardSlotTopGradient;

            public Rect CardSlotTopGradientRect;

            public bool RenderCardSlotTopGradient = true;

            #endregion

            #region card slot level monster name

            public string CardSlotTitleBack;

            public GUIStyle CardSlotTitleBackStyle;

            public Rect CardSlotTitleBackRect;


            public bool RenderCardSlotTitleBack = true;

            public string CardSlotTitleFront;

            public GUIStyle CardSlotTitleFrontStyle;

            public Rect CardSlotTitleFrontRect;

            public bool RenderCardSlotTitleFront = true;

            #endregion

            #region card slot icon and progress bar

            public Texture2D CardSlotTypeIcon;

            public Rect CardSlotTypeIconRect;

            public bool RenderCardSlotTypeIcon = true;


            public SlicedTexture2D CardSlotProgressBg;

            public Rect CardSlotProgressBgRect;

            public bool RenderCardSlotProgressBg = true;


            public Texture2D CardSlotProgressFill;

            public Rect CardSlotProgressFillRect;

            public bool RenderCardSlotProgressFill = true;

            #endregion

            public bool Enabled = true;

        }

        #endregion

        #region tabBg

        /// <summary>
        /// Drawn unsliced and stretched to tabBackgroundRect, unlike ContentBg and Blackbg, which
        /// are sliced and drawn with the current GUI.color.
        /// </summary>
        public Texture2D tabBackground;

        public Rect tabBackgroundRect;

        public SlicedTexture2D ContentBg;

        public Rect ContentBgRect;

        public SlicedTexture2D Blackbg;

        public Rect BlackbgRect;

        /// <summary>
        /// Popup frame; drawn only while the popup is open, together with the title, card slot,
        /// label, button and stat fields that follow.
        /// </summary>
        public SlicedTexture2D bg;

        public Rect bgRect;

        public string CardPopupTitle;

        public GUIStyle CardPopupTitleStyle;

        public Rect CardPopupTitleRect;

        #endregion

        #region card slot and player

        /// <summary>
        /// The popup's enlarged card preview, separate from the CardsArea fields of the same names
        /// though loaded from the same asset paths.
        /// </summary>
        public SlicedTexture2D CardSlotBg;

        public Rect CardSlotBgRect;

        public Texture2D CardSlotDongBg;

        public Rect CardSlotDongBgRect;

        public string MonsterNameLabel;

        public GUIStyle MonsterNameLabelStyle;

        public Rect MonsterNameLabelRect;

        public string CardTotalDefeatLabel;

        public GUIStyle CardTotalDefeatLabelStyle;

        public Rect CardTotalDefeatLabelRect;

        public string MonsterDongName;

        public GUIStyle MonsterDongNameStyle;

        public Rect MonsterDongNameRect;

        public string RequiredDefeatLabel;

        public GUIStyle RequiredDefeatLabelStyle;

        public Rect RequiredDefeatLabelRect;

        public string RequiredCardLabel;

        public GUIStyle RequiredCardLabelStyle;

        public Rect RequiredCardLabelRect;

        #endregion

        #region buttons

        #region close button

        /// <summary>
        /// Each button keeps its style, CnButton instance and rect together: the style goes to the
        /// CnButton constructor and the rect to Draw in Render.
        /// </summary>
        public GUIStyle CloseBtnStyle;

        public CnButton CloseBtn;

        public Rect CloseBtnRect;

        #endregion

        #region unlock button

        public GUIStyle CardUnlockbtnStyle;

        public CnButton CardUnlockbtn;

        public Rect CardUnlockbtnRect;

        #endregion

        #region close card button

        public GUIStyle CardCloseBtnStyle;

        public CnButton CardCloseBtn;

        public Rect CardCloseBtnRect;

        #endregion

        #endregion

        #region currentStats

        public SlicedTexture2D CurrentStatsBg;

        public Rect CurrentStatsBgRect;

        public Texture2D CardStatPointDamageIcon;

        public Rect CardStatPointDamageIconRect;

        public string CardStatPointDamageLabel;

        public GUIStyle CardStatPointDamageLabelStyle;

        public Rect CardStatPointDamageLabelRect;

        public Texture2D CardStatGroupDamageIcon;

        public Rect CardStatGroupDamageIconRect;

        public string CardStatGroupDamageLabel;

        public GUIStyle CardStatGroupDamageLabelStyle;

        public Rect CardStatGroupDamageLabelRect;

        public Texture2D CardStatDefenseIcon;

        public Rect CardStatDefenseIconRect;

        public string CardStatDefenseLabel;

        public GUIStyle CardStatDefenseLabelStyle;

        public Rect CardStatDefenseLabelRect;

        public Texture2D CardStatHealthIcon;

        public Rect CardStatHealthIconRect;

        public string CardStatHealthLabel;

        public GUIStyle CardStatHealthLabelStyle;

        public Rect CardStatHealthLabelRect;

        #endregion

        #endregion


    }
}
