/*
 * Builds and draws a fixed-layout leaderboard panel with Unity's immediate-mode GUI: a title,
 * tinted content boxes, a ranking header row, a selected-player area, page buttons and a page
 * label. SetupGUIContent runs as a coroutine that waits for asset bundles, loads the textures and
 * styles, fixes the rects and fills the menu and ranking lists. It then calls SetupHandler, which
 * attaches a ContentHandler and links it back to this object and to the RankingGui. GuiLoadingStep
 * counts those two stages, and enable, disable, Render and Clear do nothing until it reaches 2;
 * after that they hand off to the handler. Render draws inside a centered GUI group, resets
 * GUI.color to white after each tint, and calls the handler's RenderHandler before closing the
 * group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
namespace PriteLio.RankingGui {

    /// <summary>
    /// Every piece of the panel is a public pair of a drawable (texture, style or text) and the
    /// Rect it is drawn in. Render reads these fields on every call, so any code holding this
    /// object can change contents or positions between frames without touching the drawing code.
    /// </summary>
    public class Content : CnBehaviour, IGuiContent {
        /// <summary>
        /// Second gate in Render, checked after the loading step. When false, nothing is drawn, not
        /// even the handler's part, and no GUI group is opened.
        /// </summary>
        public bool CanRender { get; set; } = true;

        /// <summary>
        /// Copied onto the handler inside SetupHandler, so it must be assigned before setup
        /// finishes or the handler receives null.
        /// </summary>
        public RankingGui RankingGui;
        public ContentHandler ContentHandler;
        /// <summary>
        /// Equals 0 before setup, 1 after SetupGUIContent has built its assets, and 2 once
        /// SetupHandler has attached the handler. The gated methods require at least 2, which also
        /// guarantees that ContentHandler has been assigned by then.
        /// </summary>
        public int GuiLoadingStep = 0;
        /// <summary>
        /// Creates the ContentHandler on this object's GameObject and gives it both back references
        /// before raising the step. Gated methods therefore never see a handler without its links.
        /// Each call adds one to GuiLoadingStep.
        /// </summary>
        public void SetupHandler () {
            ContentHandler = CnComponentManager.AddCnComponent<ContentHandler> (GameObject, Enums.GUIType.None);
            ContentHandler.RankingGui = RankingGui;
            ContentHandler.Content = this;

            // This is the second increment. Together with the one at the end of SetupGUIContent,
            // it brings the step to 2 and unlocks Render, enable, disable and Clear.
            GuiLoadingStep += 1;
        }
        #region - Declare GUI Element -
        #region Content
        //Declare Title
        //=================================================================
        public string title;
        public GUIStyle titleStyle;
        public Rect titleRect;
        //Declare Content Background
        //=================================================================
        public SlicedTexture2D ContentBg;
        /// <summary>
        /// ContentBg, ChartContentBg and RankingBg are all built from the same Contentbox sprite;
        /// they differ only in their rects and in the tint Render applies before each draw.
        /// </summary>
        public Rect ContentBgRect;
        //Declare Chart Content Background
        //=================================================================
        public SlicedTexture2D ChartContentBg;
        public Rect ChartContentBgRect;
        //Declare Ranking List Background
        //=================================================================
        public SlicedTexture2D RankingBg;
        public Rect RankingBgRect;
        //Declare DexBanner
        //=================================================================
        public Texture2D DexBannerBg;
        public Rect DexBannerBgRect;
        public Texture2D FenvalioBanner;
        public Rect FenvalioBannerRect;
        //Declare RankSlot Title
        //=================================================================
        public SlicedTexture2D RankTitleBg;
        public Rect RankTitleBgRect;
        //Label title
        public string RankTitleLabel;
        public GUIStyle RankTitleLabelStyle;
        /// <summary>
        /// Each header cell's background rect and label rect are set to identical values, so each
        /// label is laid out inside its own cell background.
        /// </summary>
        public Rect RankTitleLabelRect;
        public SlicedTexture2D NameTitleBg;
        public Rect NameTitleBgRect;
        //Label title
        public string NameTitleLabel;
        public GUIStyle NameTitleLabelStyle;
        public Rect NameTitleLabelRect;
        public SlicedTexture2D LevelTitleBg;
        public Rect LevelTitleBgRect;
        //Label title
        public string LevelTitleLabel;
        public GUIStyle LevelTitleLabelStyle;
        public Rect LevelTitleLabelRect;
        public SlicedTexture2D FMTitleBg;
        public Rect FMTitleBgRect;
        //Label title
        public string FMTitleLabel;
        public GUIStyle FMTitleLabelStyle;
        public Rect FMTitleLabelRect;

        /// <summary>
        /// SetupGUIContent gives the gear score header exactly the same four positions as the level
        /// header, so the two headers cover the same area. RenderLevelTitle and
        /// RenderGearScoreTitle decide which one shows; when both are true, the gear score header
        /// is drawn second and paints over the level header.
        /// </summary>
        public SlicedTexture2D GearScoreRankTitleBg;
        public Rect GearScoreRankTitleBgRect;
        public string GearScoreRankTitleLabel;
        public GUIStyle GearScoreRankTitleLabelStyle;
        public Rect GearScoreRankTitleLabelRect;
        public SlicedTexture2D GearScoreNameTitleBg;
        public Rect GearScoreNameTitleBgRect;
        public string GearScoreNameTitleLabel;
        public GUIStyle GearScoreNameTitleLabelStyle;
        public Rect GearScoreNameTitleLabelRect;
        public SlicedTexture2D GearScoreLevelTitleBg;
        public Rect GearScoreLevelTitleBgRect;
        public string GearScoreLevelTitleLabel;
        public GUIStyle GearScoreLevelTitleLabelStyle;
        public Rect GearScoreLevelTitleLabelRect;
        public SlicedTexture2D GearScoreTitleBg;
        public Rect GearScoreTitleBgRect;
        public string GearScoreTitleLabel;
        public GUIStyle GearScoreTitleLabelStyle;
        public Rect GearScoreTitleLabelRect;

        public SlicedTexture2D EggRankTitleBg;
        public Rect EggRankTitleBgRect;
        public string EggRankTitleLabel;
        public GUIStyle EggRankTitleLabelStyle;
        public Rect EggRankTitleLabelRect;
        public SlicedTexture2D EggNameTitleBg;
        public Rect EggNameTitleBgRect;
        public string EggNameTitleLabel;
        public GUIStyle EggNameTitleLabelStyle;
        public Rect EggNameTitleLabelRect;
        public SlicedTexture2D EggFndEggTitleBg;
        public Rect EggFndEggTitleBgRect;
        public string EggFndEggTitleLabel;
        public GUIStyle EggFndEggTitleLabelStyle;
        public Rect EggFndEggTitleLabelRect;
        public SlicedTexture2D EggFndEggTitleNBg;
        public Rect EggFndEggTitleNBgRect;
        public string EggFndEggTitleNLabel;
        public GUIStyle EggFndEggTitleNLabelStyle;
        public Rect EggFndEggTitleNLabelRect;
        //Egg Slot
        //=================================================================
        public SlicedTexture2D SlotBg;
        public Rect SlotBgRect;
        public string SlotRank;
        public GUIStyle SlotRankStyle;
        public Rect SlotRankRect;
        public string SlotName;
        public GUIStyle SlotNameStyle;
        public Rect SlotNameRect;
        public string SlotEgg;
        public GUIStyle SlotEggStyle;
        public Rect SlotEggRect;
        public string SlotExam;
        public GUIStyle SlotExamStyle;
        public Rect SlotExamRect;
        //Selected Player Content
        //=================================================================
        public SlicedTexture2D SelPlayerContentBg;
        public Rect SelPlayerContentBgRect;
        public Texture2D SelPlayerContentColthBg;
        public Rect SelPlayerContentColthBgRect;
        public Texture2D SelPlayer;
        public Rect SelPlayerRect;
        public GUIStyle SelPlayerInspectBtnStyle;
        /// <summary>
        /// Created once in SetupGUIContent and drawn on every Render with the fixed text INSPECT
        /// PLAYER, always at SelPlayerInspectBtnRect.
        /// </summary>
        public CnButton SelPlayerInspectBtn;
        public Rect SelPlayerInspectBtnRect;
        public Texture2D inspecticon;
        /// <summary>
        /// The icon sits inside the inspect button: x 120.56 to 152.14 within the button's 81.16 to
        /// 327.96. It is drawn after the button, so it stays on top.
        /// </summary>
        public Rect inspecticonRect;
        //Ranking No1
        public Texture2D ShowLight;
        public Rect ShowLightRect;
        /// <summary>
        /// ShowLight, NumberOne and SelPlayer are all loaded from the same Dot.png texture, so
        /// before anything replaces them they differ only by rect and draw order.
        /// </summary>
        public Texture2D NumberOne;
        public Rect NumberOneRect;
        public string SelName;
        public GUIStyle SelNameStyle;
        public Rect SelNameRect;
        //If add more platform. create more variable for this.
        public bool RenderSelPlayerPlatformBg;
        public Texture2D SelPlayerContentColthLBg;
        public Rect SelPlayerContentColthLBgRect;
        public Texture2D SelPlayerContentColthPlatform;
        /// <summary>
        /// The light layer and the platform layer share one rect (23, 114, 368 by 532). They are
        /// stacked, with the tinted platform drawn over the light layer.
        /// </summary>
        public Rect SelPlayerContentColthPlatformRect;
        //Page Functioanl
        //=================================================================
        public SlicedTexture2D pageContentBg;
        public Rect pageContentBgRect;
        public SlicedTexture2D pagebg;
        public Rect pagebgRect;
        public GUIStyle PageNextStyle;
        public CnButton PageNext;
        public Rect PageNextRect;
        public GUIStyle PagePrevStyle;
        public CnButton PagePrev;
        public Rect PagePrevRect;
        public string PageLabel;
        public GUIStyle PageLabelStyle;
        /// <summary>
        /// The page row reads left to right as prev button, page background with label, next
        /// button; the positions are worked through where the rects are assigned.
        /// </summary>
        public Rect PageLabelRect;
        #endregion
        #region MenuList
        /// <summary>
        /// Both header flags default to true, so unless one is cleared, both headers are drawn in
        /// the same place on every frame.
        /// </summary>
        public bool RenderLevelTitle = true;
        public bool RenderGearScoreTitle = true;
        public bool RenderSelPlayerContent = true;

        /// <summary>
        /// SetupGUIContent adds two tab entries here. Render does not draw this list itself.
        /// </summary>
        public List<Menu> MenuList = new List<Menu> ();
        /// <summary>
        /// One tab entry: a button, its style and rect, plus RenderButton and Enabled flags that
        /// both default to true. Nothing in this file reads those two flags.
        /// </summary>
        public class Menu {
            public CnButton Button;
            public GUIStyle ButtonStyle;
            public Rect ButtonRect;
            public bool RenderButton = true;
            public bool Enabled = true;
        }

        /// <summary>
        /// SetupGUIContent adds a single row here. Each further run of SetupGUIContent appends
        /// another identical row.
        /// </summary>
        public List<LevelRankSlot> LevelRankSlotList = new List<LevelRankSlot> ();
        /// <summary>
        /// One leaderboard row: a full-width button plus rank, name, level and fusion-matter text
        /// cells. Each cell has its own text, style, rect and render flag, all flags defaulting to
        /// true.
        /// </summary>
        public class LevelRankSlot {
            public CnButton RButton;
            public GUIStyle RButtonStyle;
            public Rect RButtonRect;
            public string RSlotRank;
            public GUIStyle RSlotRankStyle;
            public Rect RSlotRankRect;
            public string RSlotName;
            public GUIStyle RSlotNameStyle;
            public Rect RSlotNameRect;
            public string RSlotLevel;
            public GUIStyle RSlotLevelStyle;
            public Rect RSlotLevelRect;
            public string RSlotFM;
            public GUIStyle RSlotFMStyle;
            public Rect RSlotFMRect;

            public bool RenderRButton = true;
            public bool RenderRSlotRank = true;
            public bool RenderRSlotName = true;
            public bool RenderRSlotLevel = true;
            public bool RenderRSlotFM = true;
            public bool Enabled = true;
        }
        public List<GearScoreRankSlot> GearScoreRankSlotList = new List<GearScoreRankSlot> ();
        /// <summary>
        /// Same field layout as LevelRankSlot. With the positions set in setup, its fourth text
        /// cell falls under the gear score header column (x 707.46 to 859.65).
        /// </summary>
        public class GearScoreRankSlot {
            public CnButton RButton;
            public GUIStyle RButtonStyle;
            public Rect RButtonRect;
            public string RSlotRank;
            public GUIStyle RSlotRankStyle;
            public Rect RSlotRankRect;
            public string RSlotName;
            public GUIStyle RSlotNameStyle;
            public Rect RSlotNameRect;
            public string RSlotLevel;
            public GUIStyle RSlotLevelStyle;
            public Rect RSlotLevelRect;
            public string RSlotFM;
            public GUIStyle RSlotFMStyle;
            public Rect RSlotFMRect;

            public bool RenderRButton = true;
            public bool RenderRSlotRank = true;
            public bool RenderRSlotName = true;
            public bool RenderRSlotLevel = true;
            public bool RenderRSlotFM = true;
            public bool Enabled = true;
        }
        public List<EggsRankSlot> EggsRankSlotList = new List<EggsRankSlot> ();
        /// <summary>
        /// One egg-list row with background, rank, name, egg and exam cells. Its shape matches the
        /// single Slot fields declared on Content, but with a render flag per cell.
        /// </summary>
        public class EggsRankSlot {
            #region Slot
            public SlicedTexture2D SlotBg;
            public Rect SlotBgRect;
            public string SlotRank;
            public GUIStyle SlotRankStyle;
            public Rect SlotRankRect;
            public string SlotName;
            public GUIStyle SlotNameStyle;
            public Rect SlotNameRect;
            public string SlotEgg;
            public GUIStyle SlotEggStyle;
            public Rect SlotEggRect;
            public string SlotExam;
            public GUIStyle SlotExamStyle;
            public Rect SlotExamRect;

            public bool RenderSlotBg = true;
            public bool RenderSlotRank = true;
            public bool RenderSlotName = true;
            public bool RenderSlotEgg = true;
            public bool RenderSlotExam = true;
            public bool Enabled = true;
            #endregion Slot
        }

        #endregion

        #endregion
        #region - Setup GUI Content -
        /// <summary>
        /// This is an iterator, so it runs only when driven as a coroutine, for example through
        /// StartCoroutine. After the wait it finishes everything in one frame. Textures are cast
        /// with as, so any LoadCustom result that is not a Texture2D leaves the field null instead
        /// of throwing here. Every run appends to MenuList and the slot lists, so running it twice
        /// leaves duplicate entries.
        /// </summary>
        public IEnumerator SetupGUIContent () {
            // Checks the flag again after each 0.5 second wait, so setup can start up to half a
            // second after the bundles become ready.
            while (!Cached.BundlesReady) {
                yield return new WaitForSeconds (0.5f);
            }
            #region Content
            //Setup Title
            //=================================================================
            title = "FENVALIO LEADERBOARD";
            // Each style is created with its own key string. The title is the only text here
            // anchored UpperLeft and uses a pale cyan colour.
            titleStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui566906", 12, new Color (0.8443396f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));
            //Setup Content Background
            //=================================================================
            ContentBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/Contentbox.png") as Texture2D, 20f, 20f, 20f, 20f);
            //Setup Chart Content Background
            //=================================================================
            ChartContentBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/Contentbox.png") as Texture2D, 20f, 20f, 20f, 20f);
            //Setup Ranking List Background
            //=================================================================

            RankingBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/Contentbox.png") as Texture2D, 20f, 20f, 20f, 20f);
            //Setup DexBanner
            //=================================================================
            DexBannerBg = AssetLoader.LoadCustom("FFRGui/Ranking/dexbannernew.png") as Texture2D;
            //Declare RankSlot Title
            RankTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            //Label title
            RankTitleLabel = "#";
            // The rank, level and fusion-matter header labels are centred in their cells with a
            // zero offset.
            RankTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui564062", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));
            // The four header cells share the bt_n sprite, but each is wrapped in its own
            // SlicedTexture2D instance.
            NameTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            //Label title
            NameTitleLabel = "name";
            // The name header is the only header label anchored MiddleLeft and the only one given
            // a non-zero offset, 8.67 in the first component.
            NameTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui562208", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (8.67f, 0, 0, 0)));
            LevelTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            //Label title
            LevelTitleLabel = "level";
            LevelTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui564120", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));
            FMTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            //Label title
            FMTitleLabel = "fusion matter";
            FMTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui562924", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));

            // Mirrors the level header setup with different key strings; only the last label
            // changes, from fusion matter to gear score.
            GearScoreRankTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            GearScoreRankTitleLabel = "#";
            GearScoreRankTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5054", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));
            GearScoreNameTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            GearScoreNameTitleLabel = "name";
            GearScoreNameTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5020", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (8.67f, 0, 0, 0)));
            GearScoreLevelTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            GearScoreLevelTitleLabel = "level";
            GearScoreLevelTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5064", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));
            GearScoreTitleBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            GearScoreTitleLabel = "gear score";
            GearScoreTitleLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5032", 12, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));

            //Content Single Player
            //=================================================================
            SelPlayerContentBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/Contentbox.png") as Texture2D, 20f, 20f, 20f, 20f);
            SelPlayerContentColthBg = AssetLoader.LoadCustom ("FFRGui/Ranking/rankplayerbg.png") as Texture2D;
            // SelPlayer starts as the shared Dot texture until something replaces the field.
            SelPlayer = AssetLoader.LoadCustom ("FFRGui/Common/Dot.png") as Texture2D;
            // Reuses the second tab's sprite set with MiddleLeft text. The first offset component,
            // 72.67, added to the button's x of 81.16 gives 153.83, just right of the icon's right
            // edge at 120.56 + 31.58 = 152.14.
            SelPlayerInspectBtnStyle = CachedElements.Buttons.CreateButtonStyle ("RankingGui566484", "FFRGui/Tabs/tabbtn_1_n.png", "FFRGui/Tabs/tabbtn_1_h.png", "FFRGui/Tabs/tabbtn_1_a.png", 10, new Color (1f, 1f, 1f), new Color (0.003921569f, 0.2f, 0.3411765f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (72.67f, 3.14f, 0f, 0f)));
            // The Rect given to the constructor is not SelPlayerInspectBtnRect; Render always
            // passes SelPlayerInspectBtnRect to Draw.
            SelPlayerInspectBtn = new CnButton (SelPlayerInspectBtnStyle, new Rect (50f, 50f, 0f, 0f), CnButton.PressEffect.Down, "Tab_Click01");
            inspecticon = AssetLoader.LoadCustom ("FFRGui/Common/usericon_inspect02.png") as Texture2D;
            ShowLight = AssetLoader.LoadCustom ("FFRGui/Common/Dot.png") as Texture2D;
            NumberOne = AssetLoader.LoadCustom ("FFRGui/Common/Dot.png") as Texture2D;
            SelName = "Player Name";
            SelNameStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui564220", 12, new Color (0.8820755f, 1f, 0.9810933f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0)));
            //Content Dex Platform Plauyer
            //=================================================================
            SelPlayerContentColthLBg = AssetLoader.LoadCustom ("FFRGui/Ranking/rankplayerbg_light.png") as Texture2D;
            SelPlayerContentColthPlatform = AssetLoader.LoadCustom ("FFRGui/Ranking/rankplayerbg_platform.png") as Texture2D;
            //Page Functioanl
            //=================================================================
            pageContentBg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            pagebg = new SlicedTexture2D (AssetLoader.LoadCustom ("FFRGui/Common/bt_n.png") as Texture2D, 7f, 7f, 7f, 7f);
            // Next and prev share the same sprites, colours, anchor and offset; only their key
            // strings differ.
            PageNextStyle = CachedElements.Buttons.CreateButtonStyle ("RankingGui567196", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color (1f, 1f, 1f), new Color (0f, 0.09803922f, 0.282353f), new Color (0f, 0.06666667f, 0.2392157f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0f, -1.9f, 0f, 0f)));
            PageNext = new CnButton (PageNextStyle, new Rect (7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");
            PagePrevStyle = CachedElements.Buttons.CreateButtonStyle ("RankingGui566680", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color (1f, 1f, 1f), new Color (0f, 0.09803922f, 0.282353f), new Color (0f, 0.06666667f, 0.2392157f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0f, -1.9f, 0f, 0f)));
            PagePrev = new CnButton (PagePrevStyle, new Rect (7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");
            // Render shows this text as is until other code assigns PageLabel.
            PageLabel = "??/??";
            PageLabelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui562770", 10, new Color (0.7698469f, 0.9433962f, 0.9257472f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0f, -1.9f, 0f, 0f)));

            //Setup pos&size
            titleRect = new Rect (13.62189f, 45.40796f, 265.3562f, 22.384f);
            ContentBgRect = new Rect (7.264679f, 69.94409f, 877.9626f, 598.2391f);
            ChartContentBgRect = new Rect (17.98849f, 110.24f, 859.556f, 544.87f);
            // The ranking box spans x 390.49 to 867.21, and the header row sits inside it from
            // 396.16 to 859.65.
            RankingBgRect = new Rect (390.4896f, 119.6226f, 476.72f, 452.7352f);
            DexBannerBgRect = new Rect (385.4445f, 576f, 486f, 72f);
            // Header cells leave a 3-unit gap between each pair: rank ends at 396.16 + 30.60 =
            // 426.76 and name starts at 429.76; name ends at 624.40 and level starts at 627.40;
            // level ends at 704.46 and fusion matter starts at 707.46.
            RankTitleBgRect = new Rect (396.1559f, 127.5068f, 30.6031f, 28f);
            RankTitleLabelRect = new Rect (396.1559f, 127.5068f, 30.6031f, 28f);
            NameTitleBgRect = new Rect (429.759f, 127.5068f, 194.6376f, 28f);
            NameTitleLabelRect = new Rect (429.759f, 127.5068f, 194.6376f, 28f);
            LevelTitleBgRect = new Rect (627.3966f, 127.5068f, 77.066f, 28f);
            LevelTitleLabelRect = new Rect (627.3966f, 127.5068f, 77.066f, 28f);
            FMTitleBgRect = new Rect (707.4626f, 127.5068f, 152.19f, 28f);
            FMTitleLabelRect = new Rect (707.4626f, 127.5068f, 152.19f, 28f);

            // These values copy the level header rects exactly, which is why the two headers
            // overlap when both flags are on.
            GearScoreRankTitleBgRect = new Rect (396.1559f, 127.5068f, 30.6031f, 28f);
            GearScoreRankTitleLabelRect = new Rect (396.1559f, 127.5068f, 30.6031f, 28f);
            GearScoreNameTitleBgRect = new Rect (429.759f, 127.5068f, 194.6376f, 28f);
            GearScoreNameTitleLabelRect = new Rect (429.759f, 127.5068f, 194.6376f, 28f);
            GearScoreLevelTitleBgRect = new Rect (627.3966f, 127.5068f, 77.066f, 28f);
            GearScoreLevelTitleLabelRect = new Rect (627.3966f, 127.5068f, 77.066f, 28f);
            GearScoreTitleBgRect = new Rect (707.4626f, 127.5068f, 152.19f, 28f);
            GearScoreTitleLabelRect = new Rect (707.4626f, 127.5068f, 152.19f, 28f);

            SelPlayerContentBgRect = new Rect (26.39149f, 119.6188f, 358.728f, 522.058f);
            // This rect is larger than SelPlayerContentBgRect on every side: about 1.9 units left,
            // 4.6 above and 4.4 right of the box.
            SelPlayerContentColthBgRect = new Rect (24.5f, 115, 365, 530);
            // Starts at y 42.62, well above the content box top at 119.62 and above ContentBg's
            // top at 69.94, so the player image rises past the boxes.
            SelPlayerRect = new Rect (26.395f, 42.61902f, 358.73f, 525.38f);
            SelPlayerInspectBtnRect = new Rect (81.1629f, 594.9965f, 246.7942f, 47.065f);
            inspecticonRect = new Rect (120.5568f, 605.6554f, 31.5793f, 32.7071f);
            // An x of -8.30 puts the left edge outside the group, and the GUI group clips whatever
            // falls outside its bounds.
            ShowLightRect = new Rect (-8.303146f, 49.80896f, 468.1263f, 453f);
            NumberOneRect = new Rect (28.76001f, 52.30896f, 300f, 300f);
            SelNameRect = new Rect (28.76501f, 562.619f, 356.36f, 28f);
            SelPlayerContentColthLBgRect = new Rect (23f, 114, 368, 532);
            SelPlayerContentColthPlatformRect = new Rect (23f, 114, 368, 532);
            pageContentBgRect = new Rect (391.8911f, 523.6279f, 473.5771f, 46.3195f);
            // pagebgRect and PageLabelRect share x and width to the hundredth. The label starts
            // about 2.2 units higher and is taller (35.76 against 30.63), so its centred text
            // lines up with the background.
            pagebgRect = new Rect (685.2615f, 531.5869f, 59.7415f, 30.6262f);
            PageNextRect = new Rect (751.5369f, 532.4518f, 105.754f, 28.455f);
            // Prev ends at 572.63 + 105.75 = 678.38, about 6.9 units before the page background at
            // 685.26. That background ends at 745.00, about 6.5 units before next starts at
            // 751.54.
            PagePrevRect = new Rect (572.6302f, 532.4518f, 105.754f, 28.455f);
            PageLabelRect = new Rect (685.2633f, 529.3511f, 59.74002f, 35.7557f);
            #endregion Content
            #region MenuList
            // First tab, spanning x 42.01 to 171.96. Its text offset starts at -26.77.
            MenuList.Add (new Menu {
                Button = new CnButton (
                    CachedElements.Buttons.CreateButtonStyle ("RankingGui566440", "FFRGui/Tabs/tabbtn_0_n.png", "FFRGui/Tabs/tabbtn_0_h.png", "FFRGui/Tabs/tabbtn_0_a.png", 10, new Color (1f, 1f, 1f), new Color (0.003921569f, 0.2f, 0.3411765f), new Color (1, 1, 1), new Color (1, 1, 1), new Color (1, 1, 1), new Color (1, 1, 1), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (-26.77f, 3.18f, 0f, 0f))), new Rect (14f, 50f, 0f, 0f), CnButton.PressEffect.Scale, "Tab_Click01"),
                ButtonRect = new Rect (42.01099f, 79.33948f, 129.9525f, 33f),
            });
            // Second tab, starting at x 150.04, which overlaps the first tab's right end (171.96)
            // by about 21.92 units.
            MenuList.Add (new Menu {
                Button = new CnButton (CachedElements.Buttons.CreateButtonStyle ("RankingGui-3198", "FFRGui/Tabs/tabbtn_1_n.png", "FFRGui/Tabs/tabbtn_1_h.png", "FFRGui/Tabs/tabbtn_1_a.png", 10, new Color (1f, 1f, 1f), new Color (0.003921569f, 0.2f, 0.3411765f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0f, 3.18f, 0f, 0f))), new Rect (50f, 50f, 0f, 0f), CnButton.PressEffect.Scale, "Tab_Click01"),
                ButtonRect = new Rect (150.0435f, 79.33948f, 190.0519f, 33f),
            });
            #endregion MenuList
            #region Ranking List
            // The row's y of 160.5068 equals the header y of 127.5068, plus the 28-unit header
            // height, plus a 5-unit gap. Its 465-wide button runs from 395.26 to 860.26, covering
            // the whole header span.
            LevelRankSlotList.Add (new LevelRankSlot {
                RButton = new CnButton (CachedElements.Buttons.CreateButtonStyle ("RankingGui564598", "FFRGui/Common/bluebgbox.png", "FFRGui/Common/bluebgbox_h.png", "FFRGui/Common/bluebgbox_s.png", 0, new Color (0f, 0f, 0f), new Color (1f, 1f, 1f), new Color (1, 1, 1), new Color (1, 1, 1), new Color (1, 1, 1), new Color (1, 1, 1), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (0f, 0, 0f, 0f))), new Rect (5, 5, 5f, 5f), CnButton.PressEffect.Down, "default"),
                RButtonRect = new Rect (395.2559f, 160.5068f, 465f, 28f),
                RSlotRank = "1",
                RSlotRankStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui562570", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotRankRect = new Rect (396.1554f, 160.5068f, 32.437f, 28f),
                RSlotName = "Player Name",
                RSlotNameStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui564584", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotNameRect = new Rect (437.9984f, 160.5068f, 204.3672f, 28f),
                RSlotLevel = "24",
                RSlotLevelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui566020", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotLevelRect = new Rect (634.9703f, 160.5068f, 61.3773f, 28f),
                RSlotFM = "123456",
                RSlotFMStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui564286", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotFMRect = new Rect (717.7414f, 160.5068f, 135.7199f, 28f),
            });
            // Uses exactly the same positions as the level row, only with its own key strings, so
            // both lists fill the same row area.
            GearScoreRankSlotList.Add (new GearScoreRankSlot {
                RButton = new CnButton (CachedElements.Buttons.CreateButtonStyle ("RankingGui-5694", "FFRGui/Common/bluebgbox.png", "FFRGui/Common/bluebgbox_h.png", "FFRGui/Common/bluebgbox_s.png", 0, new Color (0f, 0f, 0f), new Color (1f, 1f, 1f), new Color (1, 1, 1), new Color (1, 1, 1), new Color (1, 1, 1), new Color (1, 1, 1), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (0f, 0, 0f, 0f))), new Rect (5, 5, 5f, 5f), CnButton.PressEffect.Down, "default"),
                RButtonRect = new Rect (395.2559f, 160.5068f, 465f, 28f),
                RSlotRank = "1",
                RSlotRankStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5672", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotRankRect = new Rect (396.1554f, 160.5068f, 32.437f, 28f),
                RSlotName = "Player Name",
                RSlotNameStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5688", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotNameRect = new Rect (437.9984f, 160.5068f, 204.3672f, 28f),
                RSlotLevel = "24",
                RSlotLevelStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5712", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotLevelRect = new Rect (634.9703f, 160.5068f, 61.3773f, 28f),
                RSlotFM = "123456",
                RSlotFMStyle = CachedElements.Fonts.CreateTextStyle ("RankingGui-5682", 10, new Color (1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset (new Vector4 (0, 0, 0, 0))),
                RSlotFMRect = new Rect (717.7414f, 160.5068f, 135.7199f, 28f),
            });

            #endregion
            // First increment. SetupHandler must come after it, because SetupHandler's increment
            // is what brings the step to 2.
            GuiLoadingStep += 1;
            SetupHandler();

        }
        #endregion
        /// <summary>
        /// Not gated by GuiLoadingStep, so it needs ContentHandler to have been assigned by a
        /// completed SetupGUIContent before it is called.
        /// </summary>
        public void OnGUIContentStart () {
            ContentHandler.OnHandlerStart ();
        }
        /// <summary>
        /// Returns early until the loading step reaches 2, so the handler only receives enable
        /// notifications once it exists.
        /// </summary>
        public void OnGUIContentEnable () {
            if (GuiLoadingStep < 2) return;
            SetupGUIContent ();
            ContentHandler.OnHandlerEnable ();
        }
        /// <summary>
        /// Gated the same way as enable, so disable calls that arrive before setup completes are
        /// dropped, not deferred.
        /// </summary>
        public void OnGUIContentDisable () {
            if (GuiLoadingStep < 2) return;
            ContentHandler.OnHandlerDisable ();
        }
        /// <summary>
        /// Both early returns happen before GUI.BeginGroup, which keeps BeginGroup and EndGroup
        /// paired on every path. Draw order sets stacking: anything drawn later appears on top.
        /// </summary>
        public void Render () {
            if (GuiLoadingStep < 2) return;
            //Render Section
            //=================================================================
            if (!CanRender) return;
            // The UI scale is applied before the group opens, so the group rect and everything
            // drawn inside it are scaled around the centre anchor.
            Cached.GlobalUIScaler.ApplyUIScale (GlobalUIScaler.GUIAnchor.Center);
            //Content Area
            GUI.BeginGroup (GUIAnchorUtility.AnchorRect (new Rect (71f, 20, 898.3445f, 695f), GUIAnchor.Center), "");
            #region Content
            //Label Title
            GUI.Label (titleRect, title, titleStyle);
            //Content Background
            GUI.color = new Color (0.01650944f, 0.3897719f, 0.5f);
            // SlicedTexture2D.Draw receives the colour as an argument. The reset to white on the
            // next line keeps the tint from carrying into later draws.
            ContentBg.Draw (ContentBgRect, GUI.color);
            GUI.color = Color.white;

            //Chart Content Background
            ChartContentBg.Draw (ChartContentBgRect, GUI.color);
            //Ranking List Background
            GUI.color = new Color (0.5943396f, 0.5943396f, 0.5943396f);
            // A grey tint darkens the ranking box. Because GUI.color was reset just before, the
            // chart box above was drawn untinted.
            RankingBg.Draw (RankingBgRect, GUI.color);
            GUI.color = Color.white;
            //DexBanner
            GUI.color = new Color (0.9433962f, 0.9433962f, 0.9433962f);
            // GUI.DrawTexture takes its tint from the current GUI.color, so the banner is drawn
            // slightly greyed before the colour is reset.
            GUI.DrawTexture (DexBannerBgRect, DexBannerBg);
            GUI.color = Color.white;
            //Level Title
            //=================================================================
            if (RenderLevelTitle) {
                // The header draws pass GUI.color, which is white at this point, so the header
                // backgrounds are untinted.
                RankTitleBg.Draw (RankTitleBgRect, GUI.color);
                GUI.Label (RankTitleLabelRect, RankTitleLabel, RankTitleLabelStyle);
                NameTitleBg.Draw (NameTitleBgRect, GUI.color);
                GUI.Label (NameTitleLabelRect, NameTitleLabel, NameTitleLabelStyle);
                LevelTitleBg.Draw (LevelTitleBgRect, GUI.color);
                GUI.Label (LevelTitleLabelRect, LevelTitleLabel, LevelTitleLabelStyle);
                FMTitleBg.Draw (FMTitleBgRect, GUI.color);
                GUI.Label (FMTitleLabelRect, FMTitleLabel, FMTitleLabelStyle);
            }
            //Gear Score Title
            //=================================================================
            if (RenderGearScoreTitle) {
                // Drawn after the level header in the same rects, so with both flags true this
                // header covers it.
                GearScoreRankTitleBg.Draw (GearScoreRankTitleBgRect, GUI.color);
                GUI.Label (GearScoreRankTitleLabelRect, GearScoreRankTitleLabel, GearScoreRankTitleLabelStyle);
                GearScoreNameTitleBg.Draw (GearScoreNameTitleBgRect, GUI.color);
                GUI.Label (GearScoreNameTitleLabelRect, GearScoreNameTitleLabel, GearScoreNameTitleLabelStyle);
                GearScoreLevelTitleBg.Draw (GearScoreLevelTitleBgRect, GUI.color);
                GUI.Label (GearScoreLevelTitleLabelRect, GearScoreLevelTitleLabel, GearScoreLevelTitleLabelStyle);
                GearScoreTitleBg.Draw (GearScoreTitleBgRect, GUI.color);
                GUI.Label (GearScoreTitleLabelRect, GearScoreTitleLabel, GearScoreTitleLabelStyle);
            }
            //Select Player
            //=================================================================
            if (RenderSelPlayerContent) {
                GUI.color = new Color (0.5943396f, 0.5943396f, 0.5943396f);
                // The selected-player box gets the same grey as the ranking box. The layers that
                // follow are drawn over it in order: clothing background, player image, button,
                // icon, light, number one, name.
                SelPlayerContentBg.Draw (SelPlayerContentBgRect, GUI.color);
                GUI.color = Color.white;
                GUI.DrawTexture (SelPlayerContentColthBgRect, SelPlayerContentColthBg);
                GUI.DrawTexture (SelPlayerRect, SelPlayer);
                SelPlayerInspectBtn.Draw (SelPlayerInspectBtnRect, "INSPECT PLAYER");
                GUI.color = new Color (0.8066038f, 0.9438928f, 1f);
                // The icon is tinted light blue and drawn after the button so it stays visible
                // over the button face.
                GUI.DrawTexture (inspecticonRect, inspecticon);
                GUI.color = Color.white;
                GUI.DrawTexture (ShowLightRect, ShowLight);
                GUI.DrawTexture (NumberOneRect, NumberOne);
                GUI.Label (SelNameRect, SelName, SelNameStyle);
            }
            //Render Dex Platform Player
            //=================================================================
            if (RenderSelPlayerPlatformBg) {
                // Drawn after the whole selected-player block, so when enabled these two layers
                // cover it. Only the platform layer is tinted.
                GUI.DrawTexture (SelPlayerContentColthLBgRect, SelPlayerContentColthLBg);
                GUI.color = new Color (0.9198113f, 1f, 0.9931754f);
                GUI.DrawTexture (SelPlayerContentColthPlatformRect, SelPlayerContentColthPlatform);
                GUI.color = Color.white;
            }
            //Page Functioanl
            //=================================================================

            GUI.color = new Color (0.1116055f, 0.2437517f, 0.4150943f);
            // The page row box and the smaller page background each get their own dark blue tint,
            // with white restored after each draw.
            pageContentBg.Draw (pageContentBgRect, GUI.color);
            GUI.color = Color.white;
            GUI.color = new Color (0f, 0.1879827f, 0.3686275f);
            pagebg.Draw (pagebgRect, GUI.color);
            GUI.color = Color.white;
            // Both buttons are drawn with fixed caption text on every frame, whatever their
            // styles' own content.
            PageNext.Draw (PageNextRect, "next page >");
            PagePrev.Draw (PagePrevRect, "< prev page");
            GUI.Label (PageLabelRect, PageLabel, PageLabelStyle);

            #endregion Content
            // Called after the panel is drawn and before EndGroup, so anything the handler draws
            // with GUI calls uses the same group coordinates and appears on top of the panel.
            ContentHandler.RenderHandler ();
            //GUI Content Area End
            GUI.EndGroup ();

        }
        /// <summary>
        /// Gated like the other handler calls, so a Clear that arrives before setup completes does
        /// nothing.
        /// </summary>
        public void Clear () {
            if (GuiLoadingStep < 2) return;
            ContentHandler.ClearHandler ();
        }

    }
}
