/*
 * Builds and draws the equipment panel of the player inspect window with Unity's immediate-mode
 * GUI. SetupGUIContent runs as a coroutine that waits for asset bundles. It then loads the
 * textures, creates the text and button styles, sets each element's rectangle and adds three nano
 * entries, and finally calls SetupHandler to attach an EquipmentTabHandler. Each of these two
 * stages raises GuiLoadingStep by one. The enable, disable, render and clear calls do nothing
 * until GuiLoadingStep reaches 2; after that they forward to the handler. Render draws the fixed
 * elements and the enabled nano entries inside one GUI group and then lets the handler draw into
 * that same group, so every rectangle here is in group coordinates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace PriteLio.PlayerInspectGui
{
    /// <summary>
    /// Holds only layout and display state for the tab, and reads the avatar camera from the
    /// EquipmentTabHandler it creates for itself.
    /// </summary>
    public class EquipmentTab : CnBehaviour, IGuiContent
    {
        /// <summary>
        /// Handed on to the handler in SetupHandler, so it must be assigned before the setup
        /// coroutine finishes, or the handler receives whatever value it holds at that moment.
        /// </summary>
        public PlayerInspectGui PlayerInspectGui;

        /// <summary>
        /// Assigned by SetupHandler, so it stays null until the setup coroutine has run to its end.
        /// Every forwarding method except OnGUIContentStart checks GuiLoadingStep before using it.
        /// </summary>
        public EquipmentTabHandler EquipmentTabHandler;

        /// <summary>
        /// Render checks this after the loading guard. Setting it false hides the whole tab,
        /// including the handler's drawing, without discarding any loaded asset or layout.
        /// </summary>
        public bool CanRender { get; set; } = true;

        /// <summary>
        /// Counts finished setup stages: 0 at start, 1 once assets and layout are ready, 2 once the
        /// handler exists. The guards test for less than 2, so both stages must have run. A
        /// repeated setup run pushes it past 2, which the guards still accept.
        /// </summary>
        public int GuiLoadingStep;

        /// <summary>
        /// Each fixed element is a drawable (a texture, a sliced texture, or a string with its
        /// style) paired with a rect. The rect is measured from the group opened in Render, not
        /// from the screen.
        /// </summary>
        public Texture2D tabBackground;
        public Rect tabBackgroundRect;

        /// <summary>
        /// Sliced textures are drawn through SlicedTexture2D.Draw with GUI.color passed as the
        /// tint, so the colour set just before the call decides how they look.
        /// </summary>
        public SlicedTexture2D slotsOutbox;
        public Rect slotsOutboxRect;

        public SlicedTexture2D boostsBg;
        public Rect boostsBgRect;

        public SlicedTexture2D slotsOutbox3;
        public Rect slotsOutbox3Rect;

        /// <summary>
        /// Area handed to AvatarUtil.DrawCamera. The rotate buttons sit inside its lower part:
        /// their y span of 471.7 to 551.7 lies within its own span of 36.4 to 569.0.
        /// </summary>
        public Rect AvatarModelRect;

        public GUIStyle avatarRotLeftBtnStyle;
        /// <summary>
        /// Constructed with an empty rect, because Render passes avatarRotLeftBtnRect to Draw on
        /// every frame.
        /// </summary>
        public CnButton avatarRotLeftBtn;
        public Rect avatarRotLeftBtnRect;

        public GUIStyle avatarRotRightBtnStyle;
        public CnButton avatarRotRightBtn;
        public Rect avatarRotRightBtnRect;

        public SlicedTexture2D statsbg;
        public Rect statsbgRect;

        public Texture2D guideBox;
        public Rect guideBoxRect;

        /// <summary>
        /// Strings in this class start as placeholders set in SetupGUIContent. Render draws
        /// whatever the field holds at that moment, so the text can change without touching the
        /// layout.
        /// </summary>
        public string guideTitle;
        public GUIStyle guideTitleStyle;
        public Rect guideTitleRect;

        public string guideLabel;
        public GUIStyle guideLabelStyle;
        public Rect guideLabelRect;
        public Texture2D guideIcon;
        public Rect guideIconRect;

        public string playerName;
        public GUIStyle playerNameStyle;
        public Rect playerNameRect;
        public string playerLevel;
        public GUIStyle playerLevelStyle;
        public Rect playerLevelRect;

        /// <summary>
        /// Each bar is three layers drawn in this order: the sliced back, the fill texture, then
        /// the label and amount text on top.
        /// </summary>
        public SlicedTexture2D fmBack;
        public Rect fmBackRect;

        /// <summary>
        /// The fill is 475 wide from x 23.5, so it ends at 498.5 and overhangs the 472-wide back
        /// (25 to 497) by 1.5 on each side. It is 15 high and starts 2.5 below the back's top, so
        /// it also ends 2.5 above the back's bottom.
        /// </summary>
        public Texture2D fmFill;
        public Rect fmFillRect;

        public string fmLabel;
        public GUIStyle fmLabelStyle;
        public Rect fmLabelRect;

        public string fmAmount;
        public GUIStyle fmAmountStyle;
        public Rect fmAmountRect;


        /// <summary>
        /// Uses the same layout as the FM bar, moved up by 23 (from 645.51 to 622.51). The HP back
        /// therefore ends at 642.51, leaving a 3-unit gap above the FM back.
        /// </summary>
        public SlicedTexture2D hpBack;
        public Rect hpBackRect;

        public Texture2D hpFill;
        public Rect hpFillRect;

        public string hpLabel;
        public GUIStyle hpLabelStyle;
        public Rect hpLabelRect;

        public string hpAmount;
        public GUIStyle hpAmountStyle;
        public Rect hpAmountRect;

        /// <summary>
        /// The four stat icons are 68x68 and spaced about 64 apart in x (132, 195.7, 259.5, 323.6).
        /// Each value label below them starts at y 147.2, about 1.1 under the icons' bottom edge at
        /// 146.1.
        /// </summary>
        public Texture2D vsOneImg;
        public Rect vsOneImgRect;

        public Texture2D vsManyImg;
        public Rect vsManyImgRect;

        public Texture2D defenseImg;
        public Rect defenseImgRect;

        public Texture2D healthImg;
        public Rect healthImgRect;

        public string pointDmgLabel;
        public GUIStyle pointDmgLabelStyle;
        public Rect pointDmgLabelRect;

        public string groupDmgLabel;
        public GUIStyle groupDmgLabelStyle;
        public Rect groupDmgLabelRect;

        public string defenseLabel;
        public GUIStyle defenseLabelStyle;
        public Rect defenseLabelRect;

        public string healthLabel;
        public GUIStyle healthLabelStyle;
        public Rect healthLabelRect;


        /// <summary>
        /// Header strip over the slot column. It spans 514.1 to 578.9 in x, which lies inside
        /// slotsOutboxRect's 512.65 to 579.55.
        /// </summary>
        public SlicedTexture2D equipbar;
        public Rect equipbarRect;

        public string equipLabel;
        public GUIStyle equipLabelStyle;
        public Rect equipLabelRect;

        /// <summary>
        /// A 64x64 rect starting at x 513.5, so it ends at 577.5 and also fits inside the slot box
        /// column.
        /// </summary>
        public Rect equipSlotStartPosRect;

        public Texture2D WpBoostImg;
        public Rect WpBoostImgRect;

        public Texture2D PotionBoostImg;
        public Rect PotionBoostImgRect;

        /// <summary>
        /// The amount texts are right-aligned, so the number ends near its icon. The rect ends at
        /// about 482.4, a little past the icon's left edge at 476.8.
        /// </summary>
        public string WpBoostAmount;
        public GUIStyle WpBoostAmountStyle;
        public Rect WpBoostAmountRect;

        public string PotionBoostAmount;
        public GUIStyle PotionBoostAmountStyle;
        public Rect PotionBoostAmountRect;

        


        /// <summary>
        /// Display data for one nano entry. Each drawn part has its own Render flag, and Enabled
        /// hides the whole entry; every flag defaults to true. All positions are absolute group
        /// coordinates, not offsets from nanodlgRect, so moving an entry means shifting every rect
        /// in it.
        /// </summary>
        public class NanosContent
        {
            public bool Rendernanodlg = true;
            public Texture2D nanodlg;
            public Rect nanodlgRect;

            public bool RendernanoNumber = true;
            public string nanoNumber;
            public GUIStyle nanoNumberStyle;
            public Rect nanoNumberRect;

            public bool RendernanoName = true;
            public string nanoName;
            public GUIStyle nanoNameStyle;
            public Rect nanoNameRect;

            public bool RendernanoStyleName = true;
            public string nanoStyleName;
            public GUIStyle nanoStyleNameStyle;
            public Rect nanoStyleNameRect;

            public bool RendernanoBar = true;
            public Texture2D nanoBar;
            public Rect nanoBarRect;

            public bool RendernanoModel = true;
            public Texture2D nanoModel;
            public Rect nanoModelRect;

            public bool RendernanoStyleImg = true;
            public Texture2D nanoStyleImg;
            public Rect nanoStyleImgRect;

            public bool RendernanoSkillIcon = true;
            public Texture2D nanoSkillIcon;
            public Rect nanoSkillIconRect;

            /// <summary>
            /// Checked before any per-part flag in Render; false skips the entry entirely.
            /// </summary>
            public bool Enabled = true;
        }

        /// <summary>
        /// Filled by SetupGUIContent and drawn in list order, so a later entry paints over an
        /// earlier one wherever they overlap.
        /// </summary>
        public List<NanosContent> NanosContentList = new List<NanosContent>();

        /// <summary>
        /// Second setup stage, called at the end of SetupGUIContent. It adds the handler to this
        /// behaviour's GameObject and gives it references to the window and to this tab before
        /// raising GuiLoadingStep. The handler therefore has both references by the time any gated
        /// call can reach it.
        /// </summary>
        public void SetupHandler()
        {
            EquipmentTabHandler = CnComponentManager.AddCnComponent<EquipmentTabHandler>(GameObject, Enums.GUIType.None);
            EquipmentTabHandler.PlayerInspectGui = PlayerInspectGui;
            EquipmentTabHandler.EquipmentTab = this;
            GuiLoadingStep++;
        }
        /// <summary>
        /// As an iterator method, its body runs only while the returned enumerator is advanced. It
        /// polls Cached.BundlesReady every 0.5 s, so loading begins up to half a second after the
        /// bundles become ready. Everything after the wait runs without further yields and ends
        /// with SetupHandler.
        /// </summary>
        public IEnumerator SetupGUIContent()
        {
            while (!Cached.BundlesReady) yield return new WaitForSeconds(0.5f);
            // Each asset is converted with as, so a load that returns something other than a
            // Texture2D leaves the field null instead of throwing here.
            tabBackground = AssetLoader.LoadCustom("FFRGui/PlayerInspectFrame/PlayerInspectFrame_EquipPanel.png", typeof(Texture2D), true, true) as Texture2D;
            // slotsOutbox and boostsBg come from separate loads of the same image. Each gets its
            // own SlicedTexture2D with identical slice values.
            slotsOutbox = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 15f, 15f);
            boostsBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 15f, 15f);

            avatarRotLeftBtnStyle = CachedElements.Buttons.CreateButtonStyle("PlayerInspectGui57964", "FFRGui/Main/rightturn.png", "FFRGui/Main/rightturnover.png", "FFRGui/Main/rightturnover.png", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            // The empty rect given here is not used for placement, because Render passes the real
            // rect to Draw each frame.
            avatarRotLeftBtn = new CnButton(avatarRotLeftBtnStyle, new Rect(0f, 0f, 0f, 0f), CnButton.PressEffect.Scale, "");
            avatarRotRightBtnStyle = CachedElements.Buttons.CreateButtonStyle("PlayerInspectGui58698", "FFRGui/Main/leftturn.png", "FFRGui/Main/leftturnover.png", "FFRGui/Main/leftturnover.png", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            avatarRotRightBtn = new CnButton(avatarRotRightBtnStyle, new Rect(0f, 0f, 0f, 0f), CnButton.PressEffect.Scale, "");
            statsbg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/comptress frame.png", typeof(Texture2D), true, true) as Texture2D, 13f, 13f, 25f, 25f);
            guideBox = AssetLoader.LoadCustom("FFRGui/Main/GuideBox.png", typeof(Texture2D), true, true) as Texture2D;
            guideTitle = "GUIDE:";
            guideTitleStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui56696", 8, new Color(1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            guideLabel = "GUIDENAME";
            guideLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui55032", 8, new Color(0.8632076f, 1f, 0.997145f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            guideIcon = AssetLoader.LoadCustom("FFRGui/Main/Computeres.png", typeof(Texture2D), true, true) as Texture2D;
            playerName = "Player Name";
            playerNameStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui54732", 11, new Color(0.8254717f, 1f, 0.974696f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            playerLevel = "LEVEL: ??";
            playerLevelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui57208", 8, new Color(0.9951428f, 1f, 0f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

            fmBack = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/infoHpBack.png", typeof(Texture2D), true, true) as Texture2D, 3f, 3f, 3f, 3f);
            fmFill = AssetLoader.LoadCustom("FFRGui/Main/FM_BAR.png", typeof(Texture2D), true, true) as Texture2D;
            fmLabel = "Fusion Matter";
            fmLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui60174", 8, new Color(1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            // Question-mark strings are placeholders that stay on screen until something writes
            // real values into these public fields.
            fmAmount = "??????/??????";
            fmAmountStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui59132", 9, new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            hpBack = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/infoHpBack.png", typeof(Texture2D), true, true) as Texture2D, 3f, 3f, 3f, 3f);
            hpFill = AssetLoader.LoadCustom("FFRGui/Main/HP_BAR.png", typeof(Texture2D), true, true) as Texture2D;
            hpLabel = "Health";
            hpLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui54266", 8, new Color(1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            hpAmount = "??????/??????";
            hpAmountStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui56138", 9, new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            vsOneImg = AssetLoader.LoadCustom("FFRGui/Main/OneVs.png", typeof(Texture2D), true, true) as Texture2D;
            vsManyImg = AssetLoader.LoadCustom("FFRGui/Main/ManyVs.png", typeof(Texture2D), true, true) as Texture2D;
            defenseImg = AssetLoader.LoadCustom("FFRGui/Main/Defense.png", typeof(Texture2D), true, true) as Texture2D;
            healthImg = AssetLoader.LoadCustom("FFRGui/Common/chr_health.png", typeof(Texture2D), true, true) as Texture2D;
            pointDmgLabel = "?????";
            // The four stat labels share font size 10, the same colour, upper-centre alignment and
            // the same offset vector. Changing one to match a new look usually means changing all
            // four.
            pointDmgLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui59186", 10, new Color(0.8066038f, 1f, 0.9905376f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -1.4f, 0f, 0f)));
            groupDmgLabel = "?????";
            groupDmgLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui54526", 10, new Color(0.8066038f, 1f, 0.9905376f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -1.4f, 0f, 0f)));
            defenseLabel = "?????";
            defenseLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui60728", 10, new Color(0.8066038f, 1f, 0.9905376f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -1.4f, 0f, 0f)));
            healthLabel = "?????";
            healthLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui-3944", 10, new Color(0.8066038f, 1f, 0.9905376f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -1.4f, 0f, 0f)));
            equipbar = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/equipbar.png", typeof(Texture2D), true, true) as Texture2D, 3f, 4f, 3f, 1f);
            equipLabel = "equipped";
            equipLabelStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui57152", 8, new Color(0f, 0.2041644f, 0.3679245f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -1.4f, 0f, 0f)));

            WpBoostImg = AssetLoader.LoadCustom("FFRGui/Main/BoostIcon.png", typeof(Texture2D), true, true) as Texture2D;
            PotionBoostImg = AssetLoader.LoadCustom("FFRGui/Main/PostionIcon.png", typeof(Texture2D), true, true) as Texture2D;
            WpBoostAmount = "????";
            WpBoostAmountStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui60040", 10, new Color(1f, 1f, 1f), TextAnchor.MiddleRight, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            PotionBoostAmount = "????";
            PotionBoostAmountStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui58992", 10, new Color(1f, 1f, 1f), TextAnchor.MiddleRight, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            // The rects below are group coordinates. tabBackgroundRect's 625x705 matches the size
            // passed to BeginGroup in Render, so the background fills the group.
            tabBackgroundRect = new Rect(0.1500244f, 0.5f, 625f, 705f);
            slotsOutboxRect = new Rect(512.65f, 76.31f, 66.9f, 578.8954f);
            boostsBgRect = new Rect(431.7802f, 515.5095f, 70.6234f, 49.0739f);
            AvatarModelRect = new Rect(27.65196f, 36.38831f, 467.4669f, 532.597f);
            avatarRotLeftBtnRect = new Rect(150.274f, 471.6868f, 44f, 80f);
            avatarRotRightBtnRect = new Rect(333.874f, 471.6868f, 44f, 80f);
            statsbgRect = new Rect(11.69341f, 554.7822f, 497.1616f, 122.4965f);
            guideBoxRect = new Rect(361f, 561.1f, 140f, 60f);
            guideTitleRect = new Rect(370.7682f, 574.2817f, 118.6636f, 11.4367f);
            guideLabelRect = new Rect(370.7682f, 592.0817f, 118.6636f, 11.4367f);
            guideIconRect = new Rect(452f, 573.8f, 36f, 36f);
            playerNameRect = new Rect(28.12192f, 567.5201f, 252.1562f, 20.034f);
            playerLevelRect = new Rect(28.52191f, 587.5537f, 252.1562f, 19.106f);
            fmBackRect = new Rect(25f, 645.5067f, 472f, 20f);
            fmFillRect = new Rect(23.5f, 648.0067f, 475f, 15f);
            fmLabelRect = new Rect(29.75497f, 649.6067f, 252.1562f, 12f);
            fmAmountRect = new Rect(363.983f, 649.6067f, 125.3f, 12f);
            hpBackRect = new Rect(25f, 622.5067f, 472f, 20f);
            hpFillRect = new Rect(23.5f, 625.0067f, 475f, 15f);
            hpLabelRect = new Rect(29.75497f, 626.6067f, 252.1562f, 12f);
            hpAmountRect = new Rect(363.983f, 626.6067f, 125.3f, 12f);
            vsOneImgRect = new Rect(132f, 78.10669f, 68f, 68f);
            vsManyImgRect = new Rect(195.7f, 78.10669f, 68f, 68f);
            defenseImgRect = new Rect(259.5f, 78.10669f, 68f, 68f);
            healthImgRect = new Rect(323.6f, 78.10669f, 68f, 68f);
            pointDmgLabelRect = new Rect(133.3172f, 147.2038f, 61.9303f, 11.388f);
            groupDmgLabelRect = new Rect(198.8172f, 147.2038f, 61.9303f, 11.388f);
            defenseLabelRect = new Rect(263.6172f, 147.2038f, 61.9303f, 11.388f);
            healthLabelRect = new Rect(327.7172f, 147.2038f, 61.9303f, 11.388f);
            equipbarRect = new Rect(514.1488f, 78.21179f, 64.7024f, 13.1764f);
            equipLabelRect = new Rect(515.2473f, 78.21204f, 61.9303f, 11.388f);
            equipSlotStartPosRect = new Rect(513.5f, 89.59998f, 64f, 64f);
            WpBoostImgRect = new Rect(476.8f, 513.2885f, 28f, 28f);
            PotionBoostImgRect = new Rect(476.7999f, 531.3885f, 28f, 28f);
            WpBoostAmountRect = new Rect(435.9944f, 521.4386f, 46.3977f, 12.8999f);
            PotionBoostAmountRect = new Rect(435.9945f, 539.9989f, 46.3979f, 12.8999f);

            // The three entries keep identical offsets from their nanodlgRect. In this one,
            // nanoNumberRect sits at 25.37, 282.00 against the dialog's 22.46, 260.81, an offset
            // of 2.91, 21.19. The second entry gives 357.57 − 354.66 = 2.91 and 249.00 − 227.81 =
            // 21.19.
            NanosContentList.Add(new NanosContent
            {
                nanodlg = AssetLoader.LoadCustom("FFRGui/Main/nanodlg.png", typeof(Texture2D), true, true) as Texture2D,
                nanodlgRect = new Rect(22.45947f, 260.8106f, 128f, 72f),
                nanoNumber = "NANO ?",
                nanoNumberStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui55992", 8, new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoNumberRect = new Rect(25.37289f, 281.996f, 63.3731f, 12.2687f),
                nanoName = "Buttercup",
                nanoNameStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui57528", 8, new Color(0.8235294f, 1f, 0.9764706f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoNameRect = new Rect(25.37292f, 294.7762f, 98.0509f, 12.2687f),
                nanoStyleName = "Cosmix",
                nanoStyleNameStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui54796", 8, new Color(0.93859f, 1f, 0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoStyleNameRect = new Rect(25.37292f, 306.3763f, 98.0509f, 12.2687f),
                nanoBar = AssetLoader.LoadCustom("FFRGui/Main/HP_BAR.png", typeof(Texture2D), true, true) as Texture2D,
                nanoBarRect = new Rect(31.01865f, 321.4101f, 103.7f, 3f),
                nanoModelRect = new Rect(48.45947f, 166.6206f, 118f, 118f),
                nanoStyleImgRect = new Rect(77.08453f, 214.6106f, 60f, 72f),
                nanoSkillIcon = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                nanoSkillIconRect = new Rect(124.5095f, 293.2606f, 20.5f, 20.5f)
            });
            // Same shape as the first entry, moved 332.2 to the right and 33 up (dialog at 354.66,
            // 227.81 against 22.46, 260.81).
            NanosContentList.Add(new NanosContent
            {
                nanodlg = AssetLoader.LoadCustom("FFRGui/Main/nanodlg.png", typeof(Texture2D), true, true) as Texture2D,
                nanodlgRect = new Rect(354.6594f, 227.8106f, 128f, 72f),
                nanoNumber = "NANO ?",
                nanoNumberStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui60430", 8, new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoNumberRect = new Rect(357.5729f, 248.996f, 63.3731f, 12.2687f),
                nanoName = "Buttercup",
                nanoNameStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui56510", 8, new Color(0.8235294f, 1f, 0.9764706f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoNameRect = new Rect(357.5729f, 261.7762f, 98.0509f, 12.2687f),
                nanoStyleName = "Cosmix",
                nanoStyleNameStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui54554", 8, new Color(0.93859f, 1f, 0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoStyleNameRect = new Rect(357.5729f, 273.3763f, 98.0509f, 12.2687f),
                nanoBar = AssetLoader.LoadCustom("FFRGui/Main/HP_BAR.png", typeof(Texture2D), true, true) as Texture2D,
                nanoBarRect = new Rect(363.2187f, 288.4101f, 103.7f, 3f),
                nanoModelRect = new Rect(380.6594f, 133.6206f, 118f, 118f),
                nanoStyleImgRect = new Rect(409.2845f, 181.6106f, 60f, 72f),
                nanoSkillIcon = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                nanoSkillIconRect = new Rect(456.7095f, 260.2606f, 20.5f, 20.5f)
            });
            // Sits 181 below the second entry (dialog y 408.81 against 227.81) and 12.6 further
            // right.
            NanosContentList.Add(new NanosContent
            {
                nanodlg = AssetLoader.LoadCustom("FFRGui/Main/nanodlg.png", typeof(Texture2D), true, true) as Texture2D,
                nanodlgRect = new Rect(367.2595f, 408.8106f, 128f, 72f),
                nanoNumber = "NANO ?",
                nanoNumberStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui54366", 8, new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoNumberRect = new Rect(370.173f, 429.996f, 63.3731f, 12.2687f),
                nanoName = "Buttercup",
                nanoNameStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui57390", 8, new Color(0.8235294f, 1f, 0.9764706f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoNameRect = new Rect(370.1729f, 442.7762f, 98.0509f, 12.2687f),
                nanoStyleName = "Cosmix",
                nanoStyleNameStyle = CachedElements.Fonts.CreateTextStyle("PlayerInspectGui54452", 8, new Color(0.93859f, 1f, 0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(2.6f, 0f, 0f, 0f))),
                nanoStyleNameRect = new Rect(370.1729f, 454.3762f, 98.0509f, 12.2687f),
                nanoBar = AssetLoader.LoadCustom("FFRGui/Main/HP_BAR.png", typeof(Texture2D), true, true) as Texture2D,
                nanoBarRect = new Rect(375.8187f, 469.4101f, 103.7f, 3f),
                nanoModelRect = new Rect(393.2595f, 314.6206f, 118f, 118f),
                nanoStyleImgRect = new Rect(421.8845f, 362.6106f, 60f, 72f),
                nanoSkillIcon = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                nanoSkillIconRect = new Rect(469.3094f, 441.2606f, 20.5f, 20.5f)
            });

            // Marks assets and layout as done (step 1); SetupHandler then raises it to 2.
            // NanosContentList is appended to without being cleared, so every complete run adds
            // three more entries.
            GuiLoadingStep++;
            SetupHandler();
        }
        /// <summary>
        /// This has no GuiLoadingStep check, so EquipmentTabHandler must already have been created
        /// by SetupHandler when it is called.
        /// </summary>
        public void OnGUIContentStart()
        {
            EquipmentTabHandler.OnHandlerStart();
        }
        public void OnGUIContentEnable()
        {
            // Before both setup stages are done the handler does not exist, so enabling is
            // skipped, not deferred. A tab enabled that early gets no OnHandlerEnable from this
            // call.
            if (GuiLoadingStep < 2) return;
            SetupGUIContent();
            EquipmentTabHandler.OnHandlerEnable();
        }
        public void OnGUIContentDisable()
        {
            // Same guard as enabling: a disable that arrives before setup finishes does not reach
            // the handler.
            if (GuiLoadingStep < 2) return;
            EquipmentTabHandler.OnHandlerDisable();
        }
        /// <summary>
        /// Called on each GUI pass. In IMGUI, draw order is paint order, so the background comes
        /// first and each text is drawn after the image it sits on.
        /// </summary>
        public void Render()
        {
            if (GuiLoadingStep < 2) return;
            if (!CanRender) return;
            // Scaling is applied before the group is opened, using the same Center anchor that is
            // later given to AnchorRect and DrawCamera.
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            // Opens a 625x705 group anchored to the centre. Every rect drawn until EndGroup,
            // including the handler's, is measured from its top-left corner.
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(202, 32, 625, 705), GUIAnchor.Center), "");
            GUI.DrawTexture(tabBackgroundRect, tabBackground);
            // This tint applies to the sliced box. It is reset to white after each tinted draw so
            // that later calls, which also pass GUI.color, are not tinted too.
            GUI.color = new Color(0f, 0.7950234f, 1f);
            slotsOutbox.Draw(slotsOutboxRect, GUI.color);
            GUI.color = Color.white;
            GUI.color = new Color(0f, 0.7950234f, 1f);
            boostsBg.Draw(boostsBgRect, GUI.color);
            GUI.color = Color.white;
            // Reads the handler's avatarCamera on every frame, so a camera replaced by the handler
            // shows up on the next pass.
            AvatarUtil.DrawCamera(AvatarModelRect, EquipmentTabHandler.avatarCamera, GlobalUIScaler.GUIAnchor.Center);
            avatarRotLeftBtn.Draw(avatarRotLeftBtnRect, "");
            avatarRotRightBtn.Draw(avatarRotRightBtnRect, "");
            // Drawn with GUI.color, which is white at this point.
            statsbg.Draw(statsbgRect, GUI.color);
            GUI.DrawTexture(guideBoxRect, guideBox);
            GUI.Label(guideTitleRect, guideTitle, guideTitleStyle);
            GUI.Label(guideLabelRect, guideLabel, guideLabelStyle);
            GUI.DrawTexture(guideIconRect, guideIcon);
            GUI.Label(playerNameRect, playerName, playerNameStyle);
            GUI.Label(playerLevelRect, playerLevel, playerLevelStyle);
            fmBack.Draw(fmBackRect, GUI.color);
            GUI.DrawTexture(fmFillRect, fmFill);
            GUI.Label(fmLabelRect, fmLabel, fmLabelStyle);
            GUI.Label(fmAmountRect, fmAmount, fmAmountStyle);
            hpBack.Draw(hpBackRect, GUI.color);
            GUI.DrawTexture(hpFillRect, hpFill);
            GUI.Label(hpLabelRect, hpLabel, hpLabelStyle);
            GUI.Label(hpAmountRect, hpAmount, hpAmountStyle);
            GUI.DrawTexture(vsOneImgRect, vsOneImg);
            GUI.DrawTexture(vsManyImgRect, vsManyImg);
            GUI.DrawTexture(defenseImgRect, defenseImg);
            GUI.DrawTexture(healthImgRect, healthImg);
            GUI.Label(pointDmgLabelRect, pointDmgLabel, pointDmgLabelStyle);
            GUI.Label(groupDmgLabelRect, groupDmgLabel, groupDmgLabelStyle);
            GUI.Label(defenseLabelRect, defenseLabel, defenseLabelStyle);
            GUI.Label(healthLabelRect, healthLabel, healthLabelStyle);
            equipbar.Draw(equipbarRect, GUI.color);
            GUI.Label(equipLabelRect, equipLabel, equipLabelStyle);
            // Only the weapon boost icon gets this tint; the colour is back to white before the
            // potion icon is drawn.
            GUI.color = new Color(0.740566f, 1f, 0.9715895f);
            GUI.DrawTexture(WpBoostImgRect, WpBoostImg);
            GUI.color = Color.white;
            GUI.DrawTexture(PotionBoostImgRect, PotionBoostImg);
            GUI.Label(WpBoostAmountRect, WpBoostAmount, WpBoostAmountStyle);
            GUI.Label(PotionBoostAmountRect, PotionBoostAmount, PotionBoostAmountStyle);

            // Enabled gates the whole entry, and then each part's flag gates only that part, so a
            // single element of one entry can be hidden without affecting the others.
            foreach(NanosContent nanosContent in NanosContentList)
            {
                if (nanosContent.Enabled)
                {
                    if (nanosContent.Rendernanodlg) GUI.DrawTexture(nanosContent.nanodlgRect, nanosContent.nanodlg);
                    if (nanosContent.RendernanoNumber) GUI.Label(nanosContent.nanoNumberRect, nanosContent.nanoNumber, nanosContent.nanoNumberStyle);
                    if (nanosContent.RendernanoName) GUI.Label(nanosContent.nanoNameRect, nanosContent.nanoName, nanosContent.nanoNameStyle);
                    if (nanosContent.RendernanoStyleName) GUI.Label(nanosContent.nanoStyleNameRect, nanosContent.nanoStyleName, nanosContent.nanoStyleNameStyle);
                    if (nanosContent.RendernanoBar) GUI.DrawTexture(nanosContent.nanoBarRect, nanosContent.nanoBar);
                    if (nanosContent.RendernanoSkillIcon) GUI.DrawTexture(nanosContent.nanoSkillIconRect, nanosContent.nanoSkillIcon);
                }
            }

            // The handler draws inside the open group, so its rects use the same coordinates as
            // this tab's, and it paints over everything drawn above.
            EquipmentTabHandler.RenderHandler();
            // Pairs with BeginGroup. Both early returns in Render happen before the group opens,
            // so neither leaves a group open.
            GUI.EndGroup();
        }
        public void Clear()
        {
            // Skipped before setup completes. Otherwise it forwards to ClearHandler and leaves
            // this tab's own fields unchanged.
            if (GuiLoadingStep < 2) return;
            EquipmentTabHandler.ClearHandler();
        }

    }
}
