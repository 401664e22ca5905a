/*
 * Builds and draws an attendance-reward panel with Unity's immediate-mode GUI. SetupGUIContent is
 * a coroutine that waits until Cached.BundlesReady is true, then loads textures and text styles,
 * fills fixed layout rectangles and adds 18 DayRewards slots, and finally calls SetupHandler.
 * SetupHandler attaches a ContentHandler and links it back to this object and to the owning
 * AttendanceEventGui. GuiLoadingStep counts these two stages from 0 to 2, and the guarded enable,
 * disable, render and clear methods do nothing until it reaches 2. From then on, Render draws
 * whatever the shared public fields and per-slot flags hold on each GUI pass, inside one group,
 * and lets the handler draw on top.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using static PriteLio.AttendanceEventGui.AttendanceEventGui;
using Enums;

namespace PriteLio.AttendanceEventGui
{
    /// <summary>
    /// Panel content as a CnBehaviour that also implements IGuiContent. Its public fields are the
    /// whole state of the panel: SetupGUIContent writes them once, and Render reads them on every
    /// GUI pass. Any code holding a reference can therefore change a text, rectangle or flag, and
    /// the change shows on the next pass with no separate redraw call.
    /// </summary>
    public class Content : CnBehaviour, IGuiContent
    {
        // Content start --->
        public AttendanceEventGui AttendanceEventGui;
        
        /// <summary>
        /// Stays null until SetupHandler runs at the end of SetupGUIContent. The guarded methods
        /// below can only reach it after GuiLoadingStep hits 2, and the step hits 2 only after this
        /// field has been assigned.
        /// </summary>
        public ContentHandler ContentHandler;
        
        /// <summary>
        /// Stage counter that starts at the int default of 0. SetupGUIContent raises it to 1 once
        /// every asset, rectangle and slot is in place, and SetupHandler raises it to 2 once the
        /// handler exists. The guards compare against 2, so the panel stays blank and inert while
        /// bundles are still loading, or indefinitely if they never become ready.
        /// </summary>
        public int GuiLoadingStep;
        
        // Title
        public string title;
        /// <summary>
        /// Created once in SetupGUIContent with font size 12, an upper-left anchor and zero
        /// padding, then reused by every Render call instead of being rebuilt each frame.
        /// </summary>
        public GUIStyle titleStyle;
        /// <summary>
        /// Group-relative position x 10.95, y 41.42, height 22.38. The title therefore ends at y
        /// 63.80, exactly where the content frame below begins (41.42 + 22.38 = 63.80).
        /// </summary>
        public Rect titleRect;
        
        // Content
        public SlicedTexture2D ContentBg;
        /// <summary>
        /// The frame spans x 7.26 to 534.26 and y 63.80 to 526.73. Every banner and reward
        /// rectangle lies within it. For example, the last reward column ends at 442.10 + 85 =
        /// 527.10 and the last row ends at 435.15 + 85 = 520.15.
        /// </summary>
        public Rect ContentBgRect;

        // Banner
        public Texture2D bannerbg;
        /// <summary>
        /// The banner is 521 by 161.68 from (10.19, 67.97), so it covers y 67.97 to 229.65. The
        /// first row's rare-effect rectangles start at y 224.92, so they reach about 4.7 units into
        /// the banner's bottom edge.
        /// </summary>
        public Rect bannerbgRect;
        
        /// <summary>
        /// Loaded untinted. Render applies a dark blue tint through GUI.color just before drawing
        /// it over the banner.
        /// </summary>
        public Texture2D BannerTitleGrad;
        /// <summary>
        /// 431.84 wide from x 12.04, so the gradient reaches x 443.88, while the banner it shades
        /// runs on to 531.19 (10.19 + 521).
        /// </summary>
        public Rect BannerTitleGradRect;
        
        // Compu Bubble
        public Texture2D computress;
        /// <summary>
        /// 211 by 162, spanning x 317.19 to 528.19 at the banner's right side. It is drawn after
        /// the gradient, so it covers the gradient where the two overlap (x 317.19 to 443.88).
        /// </summary>
        public Rect computressRect;
        
        /// <summary>
        /// Small pointer image that is drawn separately from the sliced bubble background, so the
        /// bubble body can stretch without distorting the pointer.
        /// </summary>
        public Texture2D computBubblePnt;
        /// <summary>
        /// 38 by 32 at x 331.69. The bubble background ends at 24.58 + 308.73 = 333.31, so the
        /// pointer's left 1.62 units lie under the bubble. The bubble is drawn after the pointer,
        /// so the seam between them is covered.
        /// </summary>
        public Rect computBubblePntRect;
        
        /// <summary>
        /// Wrapped with 10 on all four border values, the same settings as the content frame, so
        /// only its middle region stretches to fill 308.73 by 98.69.
        /// </summary>
        public SlicedTexture2D compuBubbleBg;
        /// <summary>
        /// Covers x 24.58 to 333.31 and y 104.55 to 203.24, which places the bubble across the
        /// middle of the banner, overlapping both the gradient and the computress image.
        /// </summary>
        public Rect compuBubbleBgRect;
        
        /// <summary>
        /// Assigned once during setup. Nothing in this class changes it afterwards.
        /// </summary>
        public string compuBubbleText;
        /// <summary>
        /// Size 10, near-black blue colour, middle-center anchor, so the text is centred both
        /// horizontally and vertically inside its rectangle.
        /// </summary>
        public GUIStyle compuBubbleTextStyle;
        /// <summary>
        /// Inset into the bubble background by 7.88 on the left (32.46 − 24.58), 7.59 at the top
        /// (112.14 − 104.55), 6.38 on the right (333.31 − 326.93) and 8.68 at the bottom (203.24 −
        /// 194.56), which keeps the text inside the bubble's border area.
        /// </summary>
        public Rect compuBubbleTextRect;
        
        
        // Banner Labels
        public string BannerTitle_b;
        /// <summary>
        /// Dark colour at size 16. This copy is drawn first and placed 2.75 units lower than
        /// BannerTitle, so after the light title paints over it, only a dark strip shows along the
        /// title's lower edge.
        /// </summary>
        public GUIStyle BannerTitle_bStyle;
        /// <summary>
        /// Same x and width as BannerTitleRect but y 77.95 instead of 75.19. Moving one rectangle
        /// without the other changes or removes that 2.75-unit offset.
        /// </summary>
        public Rect BannerTitle_bRect;
        
        /// <summary>
        /// Same text as BannerTitle_b. The two must hold identical strings for the offset copy to
        /// line up letter for letter with the light title.
        /// </summary>
        public string BannerTitle;
        /// <summary>
        /// Light mint colour at size 16 with the same anchor and padding as the dark copy, so only
        /// the colour and the vertical position differ between the two.
        /// </summary>
        public GUIStyle BannerTitleStyle;
        /// <summary>
        /// Starts 7.76 below the banner top (75.19 − 67.97), which places the title in the
        /// upper-left of the banner, above the bubble that begins at y 104.55.
        /// </summary>
        public Rect BannerTitleRect;
        
        /// <summary>
        /// Set only during setup. For Render to show a different streak value, other code has to
        /// write a new string into this public field.
        /// </summary>
        public string StreakLabel;
        /// <summary>
        /// Size 10, cyan, upper-left anchor, zero padding.
        /// </summary>
        public GUIStyle StreakLabelStyle;
        /// <summary>
        /// y 212.35 places the label just below the bubble background, which ends at y 203.24, and
        /// inside the banner, which ends at 229.65.
        /// </summary>
        public Rect StreakLabelRect;
        
        
        
        // Reward Boxes
        public List<DayRewards> DayRewardsList = new List<DayRewards>();
        /// <summary>
        /// One reward slot. Each visual piece has a Render flag (defaulting to true), its texture,
        /// button or text, a group-relative Rect, and a GUIStyle for text pieces. SetupGUIContent
        /// creates 18 slots in a 6-by-3 grid. Box x starts at 17.10 and steps by 85 (17.10, 102.10,
        /// 187.10, 272.10, 357.10, 442.10), and box y is 249.15, 342.15 or 435.15, a step of 93.
        /// Because each box is 85 wide, neighbouring boxes touch, while rows keep an 8-unit gap (93
        /// − 85). Every other rectangle in a slot keeps the same offset from its box corner, as
        /// noted on each field.
        /// </summary>
        public class DayRewards
        {
            /// <summary>
            /// Clearing any one of these per-piece flags hides just that piece while the rest of
            /// the slot keeps drawing. Enabled hides the whole slot.
            /// </summary>
            public bool RenderboxBg = true;
            /// <summary>
            /// Sliced with 30 on all four border values, so the 85-by-85 box keeps its border
            /// regions unscaled.
            /// </summary>
            public SlicedTexture2D boxBg;
            /// <summary>
            /// 85 by 85 anchor of the slot. The offsets given on the other fields are measured from
            /// this rectangle's top-left corner.
            /// </summary>
            public Rect boxBgRect;
            
            /// <summary>
            /// Drawn right after the box. Hiding it leaves the slot title floating above the box,
            /// because the title shares the tag's y position.
            /// </summary>
            public bool RenderboxPopup = true;
            /// <summary>
            /// Sliced with 25, 25, 0, 0, so only the first two border values are non-zero.
            /// </summary>
            public SlicedTexture2D boxPopup;
            /// <summary>
            /// 79.27 by 32 at offset +0.86, −10.10, so the tag sticks up 10.10 above the box. For
            /// slot 1 the tag's y is 249.15 − 10.10 = 239.05.
            /// </summary>
            public Rect boxPopupRect;
            
            /// <summary>
            /// Drawn after the box and the tag, so the item image sits on top of both.
            /// </summary>
            public bool RenderitemPos = true;
            /// <summary>
            /// Loaded from the same asset path as rareEffect and computress.
            /// </summary>
            public Texture2D itemPos;
            /// <summary>
            /// 64 by 64 at offset +8.90, +6.10. For slot 1 that gives x 17.10 + 8.90 = 26.00 and y
            /// 249.15 + 6.10 = 255.25.
            /// </summary>
            public Rect itemPosRect;
            
            /// <summary>
            /// Drawn after the item image, so this texture lies over the item wherever their
            /// rectangles overlap.
            /// </summary>
            public bool RenderrareEffect = true;
            /// <summary>
            /// Loaded from the same asset path as itemPos.
            /// </summary>
            public Texture2D rareEffect;
            /// <summary>
            /// 97.77 by 111.75 at offset −7.22, −24.23, which makes it larger than the box on every
            /// side: it extends 7.22 to the left, 24.23 above, 5.55 to the right (97.77 − 85 −
            /// 7.22) and 2.52 below (111.75 − 85 − 24.23). The 5.55 on the right reaches into the
            /// next column's box, which is drawn later and paints over it.
            /// </summary>
            public Rect rareEffectRect;
            
            /// <summary>
            /// Turning this off hides the icon but leaves the amount label visible, since the two
            /// have separate flags.
            /// </summary>
            public bool Rendertaros = true;
            /// <summary>
            /// Every slot loads the same path, so all slots show the same icon unless code replaces
            /// this field.
            /// </summary>
            public Texture2D taros;
            /// <summary>
            /// 40 by 40 at offset +22.80, +13.20. For slot 1 that is (39.90, 262.35), centred at x
            /// 59.90, close to the box centre at x 59.60.
            /// </summary>
            public Rect tarosRect;
            
            /// <summary>
            /// The label is drawn after the icon, so its text appears over the icon's lower part.
            /// </summary>
            public bool RendertarosAmount = true;
            /// <summary>
            /// Every slot starts with the same string. Showing a real amount requires code to
            /// assign a new value per slot.
            /// </summary>
            public string tarosAmount;
            /// <summary>
            /// Size 12, white, upper-center anchor, so the text is centred across the 68.17-wide
            /// rectangle.
            /// </summary>
            public GUIStyle tarosAmountStyle;
            /// <summary>
            /// 68.17 by 14.49 at offset −2.78, +38.86. For slot 1 the label covers y 288.01 to
            /// 302.49, overlapping the bottom of the icon, which covers y 262.35 to 302.35.
            /// </summary>
            public Rect tarosAmountRect;
            
            /// <summary>
            /// An independent flag, so this corner label can be hidden without affecting the item
            /// image beneath it.
            /// </summary>
            public bool RenderiOptLabel = true;
            /// <summary>
            /// Every slot starts with the same string.
            /// </summary>
            public string iOptLabel;
            /// <summary>
            /// Size 10, white, upper-left anchor, which pins the text to the top-left of its
            /// rectangle rather than centring it.
            /// </summary>
            public GUIStyle iOptLabelStyle;
            /// <summary>
            /// Offset +9.82, +7.76. For slot 1 that gives (26.91, 256.91), just 0.91 and 1.66
            /// inside the item image's corner at (26.00, 255.25).
            /// </summary>
            public Rect iOptLabelRect;
            
            /// <summary>
            /// The flag is checked after GUI.color has already been set to green in Render, so
            /// hiding the check mark does not skip the tint change or the reset that follows it.
            /// </summary>
            public bool RenderslotCheck = true;
            /// <summary>
            /// Drawn with a green tint in Render. The texture itself is loaded without any colour
            /// change.
            /// </summary>
            public Texture2D slotCheck;
            /// <summary>
            /// 33 by 32 at offset +49.45, −0.30. For slot 1 it ends at x 66.55 + 33 = 99.55, which
            /// is 2.55 inside the box's right edge at 102.10.
            /// </summary>
            public Rect slotCheckRect;
            
            /// <summary>
            /// An independent flag. Hiding the title leaves the popup tag visible and empty.
            /// </summary>
            public bool Rendertitle = true;
            /// <summary>
            /// Every slot is given the same string during setup. A different label per slot has to
            /// be written into this field.
            /// </summary>
            public string title;
            /// <summary>
            /// Size 10, dark teal, upper-center anchor, so the text is centred over the popup tag
            /// beneath it.
            /// </summary>
            public GUIStyle titleStyle;
            /// <summary>
            /// Offset +8.19, −10.10 puts the title at the tag's y (239.05 for row 1). Its x range
            /// of 25.29 to 93.45 overlaps the check mark's 66.55 to 99.55, and because the title is
            /// drawn after the check, the text paints over it.
            /// </summary>
            public Rect titleRect;
            
            /// <summary>
            /// Checked last in the slot. Hiding the button stops receiveBtn.Draw from being called
            /// for this slot.
            /// </summary>
            public bool RenderreceiveBtn = true;
            /// <summary>
            /// Built from a style created by CreateButtonStyle with three texture paths, font size
            /// 10, six colours and a middle-center anchor, plus a Rect of 7 on each field and
            /// PressEffect.Scale.
            /// </summary>
            public CnButton receiveBtn;
            public GUIStyle receiveBtnStyle;
            /// <summary>
            /// 71.88 by 23.89 at offset +4.48, +50.76. For slot 1 the button spans y 299.91 to
            /// 323.79, inside the box's bottom edge at 334.15.
            /// </summary>
            public Rect receiveBtnRect;
            
            /// <summary>
            /// Checked before any per-piece flag. When false, Render skips the whole slot,
            /// including the check-mark tint change, so GUI.color stays white for the next slot.
            /// </summary>
            public bool Enabled = true;
        }
        // <--- content end
        
        
        public void SetupHandler()
        {
            // Attaches a new ContentHandler to this behaviour's GameObject through
            // CnComponentManager, passing GUIType.None as given.
            ContentHandler = CnComponentManager.AddCnComponent<ContentHandler>(GameObject, GUIType.None);
            // The back-references are set before the step increment, so by the time GuiLoadingStep
            // allows calls through, the handler can already reach its panel and this content.
            ContentHandler.AttendanceEventGui = AttendanceEventGui;
            // Gives the handler direct access to this object's public fields, including
            // DayRewardsList and the per-slot flags that Render reads.
            ContentHandler.Content = this;
            // Second increment, 1 → 2. From this point the guards in OnGUIContentEnable,
            // OnGUIContentDisable, Render and Clear let calls through.
            GuiLoadingStep++;
        }

        /// <summary>
        /// Runs only while it is being enumerated, for example by Unity's coroutine runner. The
        /// order is: wait for bundles, build styles and load textures, set rectangles, add the 18
        /// slots, raise the step to 1, then attach the handler, which raises it to 2.
        /// </summary>
        public System.Collections.IEnumerator SetupGUIContent ()
        {
            // Nothing loads until Cached.BundlesReady is true. If it never becomes true, execution
            // stays in this loop and GuiLoadingStep remains 0, so every guarded method keeps
            // returning early.
            while (!Cached.BundlesReady)
            {
                // Polls every half second. WaitForSeconds counts scaled time, so while
                // Time.timeScale is 0 this wait does not advance.
                yield return new WaitForSeconds(0.5f);
            }
            // Title
            title = "attendance event";
            // Each CreateTextStyle call takes a string key, a font size, a colour, an anchor and
            // padding. Every style in this file passes zero padding, built by GetRectOffset from a
            // Vector4 whose components are all 0.
            titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564184", 12, new Color(0.8470588f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f)));

            // Content
            ContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/FrameContent_01.png", typeof(Texture2D), true, true) as Texture2D, 10.0f, 10.0f, 10.0f, 10.0f);

            // Banner
            bannerbg = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceEvent_banner_bg.png", typeof(Texture2D), true, true) as Texture2D;
                        
            // The `as Texture2D` cast yields null instead of throwing if LoadCustom returns an
            // object of another type, and the field then holds null.
            BannerTitleGrad = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/titleGrad.png", typeof(Texture2D), true, true) as Texture2D;
        
            // Compu Bubble
            computress = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D;
            // The pointer is a plain texture, while the bubble body on the next line is sliced, so
            // only the body scales with its rectangle.
            computBubblePnt = AssetLoader.LoadCustom("FFRGui/Common/bubblePointer_n.png", typeof(Texture2D), true, true) as Texture2D;
            // 10 on every border value, the same slicing as the content frame.
            compuBubbleBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bubble_b.png", typeof(Texture2D), true, true) as Texture2D, 10.0f, 10.0f, 10.0f, 10.0f);
            // Fixed text. The centred style on the next line lays it out inside the
            // 294.47-by-82.42 text rectangle.
            compuBubbleText = "Log in daily to earn rewards! Rewards unlock at specific attendance milestones — no need to log in consecutively. Just keep showing up and you’ll keep earning!";
            // Size 10, in a colour close to black, with a middle-center anchor.
            compuBubbleTextStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562754", 10, new Color(0.0f, 0.08296419f, 0.1132075f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f)));
            
            // Banner Labels
            BannerTitle_b = "June Attendance Event";
            // The dark copy of the banner title, size 16. It is drawn first so the light copy can
            // cover all of it except a lower strip.
            BannerTitle_bStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567236", 16, new Color(0.0f, 0.1632963f, 0.2264151f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f)));
            
            // Must match BannerTitle_b exactly, or the two copies will not line up.
            BannerTitle = "June Attendance Event";
            // Light mint colour, otherwise the same settings as the dark copy.
            BannerTitleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui566392", 16, new Color(0.7311321f, 1.0f, 0.9649001f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f)));
            
            // Only the initial text. Nothing in this class updates it after setup.
            StreakLabel = "Current Streak: ??";
            // Size 10, cyan, upper-left anchor.
            StreakLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567374", 10, new Color(0.0f, 0.992157f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f)));
            
            // Rects
            titleRect = new Rect(10.95245f, 41.41602f, 265.3562f, 22.384f);
            // Fixed group-relative layout. All of these values assume the 547.38-by-553.83 group
            // opened in Render.
            ContentBgRect = new Rect(7.264648f, 63.80054f, 526.9968f, 462.9281f);
            // The banner starts 4.17 below the frame's top (67.97 − 63.80) and 2.92 right of its
            // left edge (10.19 − 7.26), so it sits just inside the frame.
            bannerbgRect = new Rect(10.18933f, 67.97455f, 521f, 161.68f);
            // Starts 0.19 below the banner top and runs 1.61 past the banner's bottom (68.17 +
            // 163.29 = 231.46 versus 229.65).
            BannerTitleGradRect = new Rect(12.03934f, 68.16956f, 431.836f, 163.29f);
            // Its top at y 66.51 is 1.46 above the banner top, and its right edge at 528.19 is
            // 3.00 short of the banner's right edge at 531.19.
            computressRect = new Rect(317.1893f, 66.51453f, 211f, 162f);
            // Pointer top at y 117.31, 12.76 below the bubble's top at 104.55, so it joins the
            // bubble's right side rather than its corner.
            computBubblePntRect = new Rect(331.6893f, 117.3145f, 38f, 32f);
            // The bubble body runs from x 24.58 to 333.31, reaching left past the banner titles
            // that start at x 17.10.
            compuBubbleBgRect = new Rect(24.5791f, 104.552f, 308.7316f, 98.685f);
            // Lies fully inside the bubble body, with insets of 6.38 to 8.68 on each side.
            compuBubbleTextRect = new Rect(32.45532f, 112.1372f, 294.4717f, 82.4176f);
            // Dark copy placed 2.75 below the light title on the next line.
            BannerTitle_bRect = new Rect(17.09943f, 77.94662f, 336.2012f, 24.7067f);
            // Same x, width and height as the dark copy. Only y differs (75.19 versus 77.95).
            BannerTitleRect = new Rect(17.09943f, 75.19406f, 336.2012f, 24.7067f);
            
            // Top at 212.35 and bottom at 229.65, which is exactly the banner's bottom edge
            // (212.35 + 17.30 = 229.65).
            StreakLabelRect = new Rect(18.87689f, 212.3497f, 336.2012f, 17.3006f);
            
            
            // Day 1 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(17.09769f, 249.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(17.961f, 239.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(25.99768f, 255.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(9.875244f, 224.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(39.89771f, 262.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562860", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(24.31461f, 288.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565100", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(26.91458f, 256.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(66.5477f, 248.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563232", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(25.28708f, 239.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui566486", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(21.57486f, 299.9075f, 71.8785f, 23.885f),
            });
            
            // Day 2 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(102.0977f, 249.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(102.961f, 239.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(110.9977f, 255.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(94.87524f, 224.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(124.8977f, 262.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui566424", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(109.3146f, 288.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563122", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(111.9146f, 256.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(151.5477f, 248.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562920", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(110.2871f, 239.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui564322", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(106.5749f, 299.9075f, 71.8785f, 23.885f),
            });
            
            // Day 3 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(187.0977f, 249.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(187.961f, 239.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(195.9977f, 255.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(179.8752f, 224.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(209.8977f, 262.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564692", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(194.3146f, 288.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564448", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(196.9146f, 256.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(236.5477f, 248.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564110", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(195.2871f, 239.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui564230", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(191.5749f, 299.9075f, 71.8785f, 23.885f),
            });
            
            // Day 4 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(272.0977f, 249.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(272.961f, 239.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(280.9977f, 255.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(264.8752f, 224.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(294.8977f, 262.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565814", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(279.3146f, 288.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567444", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(281.9146f, 256.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(321.5477f, 248.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui566180", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(280.2871f, 239.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui564016", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(276.5748f, 299.9075f, 71.8785f, 23.885f),
            });
            
            // Day 5 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(357.0977f, 249.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(357.961f, 239.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(365.9977f, 255.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(349.8752f, 224.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(379.8977f, 262.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567864", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(364.3146f, 288.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562646", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(366.9146f, 256.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(406.5477f, 248.85f, 33f, 32f),

                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567856", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(365.2871f, 239.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui564972", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(361.5748f, 299.9075f, 71.8785f, 23.885f),
            });
            
            // Day 6 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(442.0977f, 249.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(442.961f, 239.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(450.9977f, 255.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(434.8752f, 224.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(464.8977f, 262.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563070", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(449.3146f, 288.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567500", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(451.9146f, 256.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
               slotCheckRect = new Rect(491.5477f, 248.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563980", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(450.2871f, 239.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui562772", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(446.5748f, 299.9075f, 71.8785f, 23.885f),
            });
            
            // Day 7 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(17.09769f, 342.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(17.961f, 332.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(25.99768f, 348.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(9.875244f, 317.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(39.89771f, 355.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563372", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(24.31461f, 381.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565702", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(26.91458f, 349.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(66.5477f, 341.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562592", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(25.28708f, 332.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui562436", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(21.57486f, 392.9075f, 71.8785f, 23.885f),
            });
            
            // Day 8 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(102.0977f, 342.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(102.961f, 332.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(110.9977f, 348.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(94.87524f, 317.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(124.8977f, 355.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui566916", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(109.3146f, 381.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565580", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(111.9146f, 349.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(151.5477f, 341.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562394", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(110.2871f, 332.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui563088", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(106.5749f, 392.9075f, 71.8785f, 23.885f),
            });
            
            // Day 9 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(187.0977f, 342.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(187.961f, 332.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(195.9977f, 348.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(179.8752f, 317.9244f, 97.7711f, 111.7476f),


                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(209.8977f, 355.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562616", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(194.3146f, 381.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562608", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(196.9146f, 349.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(236.5477f, 341.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567900", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(195.2871f, 332.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui566546", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(191.5749f, 392.9075f, 71.8785f, 23.885f),
            });
            
            // Day 10 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(272.0977f, 342.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(272.961f, 332.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(280.9977f, 348.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(264.8752f, 317.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(294.8977f, 355.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562300", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(279.3146f, 381.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567326", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(281.9146f, 349.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(321.5477f, 341.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563730", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(280.2871f, 332.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui565020", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(276.5748f, 392.9075f, 71.8785f, 23.885f),
            });
            
            // Day 11 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(357.0977f, 342.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(357.961f, 332.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(365.9977f, 348.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(349.8752f, 317.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(379.8977f, 355.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565620", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(364.3146f, 381.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565356", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(366.9146f, 349.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(406.5477f, 341.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562308", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(365.2871f, 332.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui566566", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(361.5748f, 392.9075f, 71.8785f, 23.885f),
            });
            
            // Day 12 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(442.0977f, 342.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(442.961f, 332.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(450.9977f, 348.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(434.8752f, 317.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(464.8977f, 355.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562702", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(449.3146f, 381.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563458", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(451.9146f, 349.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(491.5477f, 341.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562694", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(450.2871f, 332.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui562826", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(446.5748f, 392.9075f, 71.8785f, 23.885f),
            });
            
            // Day 13 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(17.09769f, 435.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(17.961f, 425.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(25.99768f, 441.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(9.875244f, 410.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(39.89771f, 448.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564026", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(24.31461f, 474.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563240", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(26.91458f, 442.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(66.5477f, 434.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567162", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(25.28708f, 425.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui564524", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(21.57486f, 485.9075f, 71.8785f, 23.885f),
            });
            
            // Day 14 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(102.0977f, 435.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(102.961f, 425.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(110.9977f, 441.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(94.87524f, 410.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(124.8977f, 448.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567588", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(109.3146f, 474.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563998", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(111.9146f, 442.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(151.5477f, 434.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562364", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(110.2871f, 425.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui565908", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(106.5749f, 485.9075f, 71.8785f, 23.885f),
            });
            
            // Day 15 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(187.0977f, 435.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(187.961f, 425.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(195.9977f, 441.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(179.8752f, 410.9244f, 97.7711f, 111.7476f),


                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(209.8977f, 448.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564894", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(194.3146f, 474.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui562792", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(196.9146f, 442.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(236.5477f, 434.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563656", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(195.2871f, 425.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui566964", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(191.5749f, 485.9075f, 71.8785f, 23.885f),
            });
            
            // Day 16 Reward 
                        DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(272.0977f, 435.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(272.961f, 425.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(280.9977f, 441.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(264.8752f, 410.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(294.8977f, 448.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564366", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(279.3146f, 474.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui566752", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(281.9146f, 442.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(321.5477f, 434.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565322", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(280.2871f, 425.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui564576", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(276.5748f, 485.9075f, 71.8785f, 23.885f),
            });
            
            // Day 17 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(357.0977f, 435.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(357.961f, 425.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(365.9977f, 441.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(349.8752f, 410.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(379.8977f, 448.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui566448", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(364.3146f, 474.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui564820", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(366.9146f, 442.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(406.5477f, 434.85f, 33f, 32f),

                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui566080", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(365.2871f, 425.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui562878", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(361.5748f, 485.9075f, 71.8785f, 23.885f),
            });
            
            // Day 18 Reward
            DayRewardsList.Add(new DayRewards
            {
                boxBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true, true) as Texture2D, 30.0f, 30.0f, 30.0f, 30.0f),
                boxBgRect = new Rect(442.0977f, 435.15f, 85f, 85f),
                
                boxPopup = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D), true, true) as Texture2D, 25.0f, 25.0f, 0.0f, 0.0f),
                boxPopupRect = new Rect(442.961f, 425.05f, 79.2716f, 32f),
                
                itemPos = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                itemPosRect = new Rect(450.9977f, 441.25f, 64f, 64f),
                
                rareEffect = AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D), true, true) as Texture2D,
                rareEffectRect = new Rect(434.8752f, 410.9244f, 97.7711f, 111.7476f),
                
                taros = AssetLoader.LoadCustom("FFRGui/Main/tarosfpo.png", typeof(Texture2D), true, true) as Texture2D,
                tarosRect = new Rect(464.8977f, 448.35f, 40f, 40f),
                
                tarosAmount = "?????",
                tarosAmountStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui567690", 12, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                tarosAmountRect = new Rect(449.3146f, 474.0074f, 68.1662f, 14.4853f),
                
                iOptLabel = "??",
                iOptLabelStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui565494", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                iOptLabelRect = new Rect(451.9146f, 442.9073f, 68.1662f, 14.4853f),
                
                slotCheck = AssetLoader.LoadCustom("FFRGui/AttendanceEvent/attendanceCheck.png", typeof(Texture2D), true, true) as Texture2D,
                slotCheckRect = new Rect(491.5477f, 434.85f, 33f, 32f),
                
                title = "1 day",
                titleStyle = CachedElements.Fonts.CreateTextStyle("AttendanceEventGui563794", 10, new Color(0.0f, 0.3026729f, 0.4150943f, 1.0f), TextAnchor.UpperCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))),
                titleRect = new Rect(450.2871f, 425.05f, 68.1662f, 14.4853f),
                
                receiveBtn = new CnButton(CachedElements.Buttons.CreateButtonStyle("AttendanceEventGui566498", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.09803922f, 0.282353f, 1.0f), new Color(0.0f, 0.06666667f, 0.2392157f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0.0f, 0.0f, 0.0f, 0.0f))), new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default"),
                receiveBtnRect = new Rect(446.5748f, 485.9075f, 71.8785f, 23.885f),
            });

            // First increment, 0 → 1. It happens only after all 18 slots are in the list, and
            // since the guards need 2, Render never runs against a half-built list.
            GuiLoadingStep++;
            // The handler is created last, after every field it can reach through Content has been
            // assigned. This call raises the step to 2.
            SetupHandler();
        }

        /// <summary>
        /// Passes straight through to the handler's start hook with no loading guard, so it depends
        /// on SetupHandler having already run.
        /// </summary>
        public void OnGUIContentStart()
        {
            // Calls ContentHandler directly, which requires the field to have been assigned by
            // SetupHandler.
            ContentHandler.OnHandlerStart();
        }
        
        /// <summary>
        /// Called when the panel is enabled. Before step 2 there is no handler to notify, so the
        /// call is ignored.
        /// </summary>
        public void OnGUIContentEnable()
        {
            // The same guard as Disable, Render and Clear. A value below 2 means the assets or the
            // handler are not ready yet.
            if (GuiLoadingStep < 2) return;
            SetupGUIContent();
            // Reached only once the handler exists, so the enable notification always has a
            // target.
            ContentHandler.OnHandlerEnable();
        }
        
        /// <summary>
        /// Called when the panel is disabled. It is a no-op until loading has finished.
        /// </summary>
        public void OnGUIContentDisable()
        {
            // Prevents the handler call while ContentHandler may still be null.
            if (GuiLoadingStep < 2) return;
            // Lets the handler react to the panel being turned off.
            ContentHandler.OnHandlerDisable();
        }
        
        /// <summary>
        /// A second switch on top of the loading guard. Setting it to false hides the panel and
        /// also skips RenderHandler, because both come after the check.
        /// </summary>
        public bool CanRender { get; set; } = true;
        /// <summary>
        /// Draws back to front: frame, banner, gradient, computress image, bubble, titles, streak
        /// label, each enabled slot in list order, and finally the handler's own drawing.
        /// </summary>
        public void Render()
        {
            // Returns before any GUI call, so an unloaded panel draws nothing and leaves no group
            // open.
            if (GuiLoadingStep < 2) return;
            // Also placed before BeginGroup, so hiding the panel cannot leave an unmatched group.
            if (!CanRender) return;
            
            // Set scale and anchor
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            
            // Every Rect after this point is relative to the group's origin and clipped to its
            // 547.38-by-553.83 size. Both early returns sit above this line, so any call that
            // reaches BeginGroup also reaches EndGroup unless a draw call throws.
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(255f, 75f, 547.3787f, 553.8291f), GUIAnchor.Center),  "");
            
            // Title
            GUI.Label(titleRect, title, titleStyle);
            
            // Content
            GUI.color = new Color(0.9150943f, 0.9150943f, 0.9150943f, 1.0f);
            // The frame receives the current GUI.color, a light grey with 0.915 on each colour
            // channel, as its tint argument.
            ContentBg.Draw(ContentBgRect, GUI.color);
            // Reset to white so the banner texture that follows is drawn untinted.
            GUI.color = Color.white;
            
            // Banner
            GUI.DrawTexture(bannerbgRect, bannerbg);
            
            // Dark blue tint. GUI.DrawTexture multiplies the texture by GUI.color, so the gradient
            // takes on this colour.
            GUI.color = new Color(0.01557495f, 0.3380863f, 0.4716981f, 1.0f);
            // Drawn over the banner background with that tint applied.
            GUI.DrawTexture(BannerTitleGradRect, BannerTitleGrad);
            // Reset so the computress image and the bubble are drawn in their own colours.
            GUI.color = Color.white;

            // Compu Bubble
            GUI.DrawTexture(computressRect, computress);
            // Drawn before the bubble body, which then covers the pointer's left 1.62 units.
            GUI.DrawTexture(computBubblePntRect, computBubblePnt);
            // GUI.color is white at this point, so the bubble body is drawn untinted.
            compuBubbleBg.Draw(compuBubbleBgRect, GUI.color);
            // Drawn after the bubble body so the text sits on top of it.
            GUI.Label(compuBubbleTextRect, compuBubbleText, compuBubbleTextStyle);
            
            // Banner Labels
            GUI.Label(BannerTitle_bRect, BannerTitle_b, BannerTitle_bStyle);
            // Drawn after the dark copy, so the light title ends up on top and only the dark
            // copy's lower 2.75 units remain visible.
            GUI.Label(BannerTitleRect, BannerTitle, BannerTitleStyle);
            // The last element of the fixed banner. Everything after this is per-slot drawing.
            GUI.Label(StreakLabelRect, StreakLabel, StreakLabelStyle);
            
            // Iterates in list order, slot 1 to slot 18. A later slot paints over an earlier one
            // where rectangles overlap, for example slot 2's box covering the 5.55 units of slot
            // 1's rare effect that extend into it.
            foreach (DayRewards day in DayRewardsList)
            {
                // A disabled slot is skipped before any tint is changed, so GUI.color stays white
                // for the next slot.
                if (day.Enabled)
                {
                    // GUI.color is white here at the start of every iteration, because the
                    // previous enabled iteration reset it after the check mark and a disabled one
                    // never changes it.
                    if (day.RenderboxBg) day.boxBg.Draw(day.boxBgRect, GUI.color);
                    // The tag is drawn over the box's top edge, since it starts 10.10 above the
                    // box.
                    if (day.RenderboxPopup) day.boxPopup.Draw(day.boxPopupRect, GUI.color);
                    // Drawn after the box and the tag, so the item image lies on top of them.
                    if (day.RenderitemPos) GUI.DrawTexture(day.itemPosRect, day.itemPos);
                    // Drawn after the item image, so it overlays the item wherever they overlap.
                    if (day.RenderrareEffect) GUI.DrawTexture(day.rareEffectRect, day.rareEffect);
                    // The icon is drawn after the rare effect, so it stays visible on top of it.
                    if (day.Rendertaros) GUI.DrawTexture(day.tarosRect, day.taros);
                    // The amount text lands over the icon's lower part.
                    if (day.RendertarosAmount) GUI.Label(day.tarosAmountRect, day.tarosAmount, day.tarosAmountStyle);
                    // The corner label lands over the top-left of the item image.
                    if (day.RenderiOptLabel) GUI.Label(day.iOptLabelRect, day.iOptLabel, day.iOptLabelStyle);
                    // Set unconditionally, even when RenderslotCheck is false, and reset two lines
                    // later.
                    GUI.color = new Color(0.3357819f, 1.0f, 0.0f, 1.0f);
                    // The green tint applies only to this texture, because GUI.color is reset
                    // immediately afterwards.
                    if (day.RenderslotCheck) GUI.DrawTexture(day.slotCheckRect, day.slotCheck);
                    // Reset before the title and the button, so neither of them is tinted green.
                    GUI.color = Color.white;
                    // Drawn after the check mark, so the title text covers the part of the check
                    // mark it overlaps.
                    if (day.Rendertitle) GUI.Label(day.titleRect, day.title, day.titleStyle);
                    // The button is drawn last in the slot, on top of everything else in that box,
                    // with the literal caption "receive".
                    if (day.RenderreceiveBtn) day.receiveBtn.Draw(day.receiveBtnRect, "receive");
                
                }
            }
            
            // Called inside the group, so anything the handler draws with GUI calls uses the same
            // origin and clipping, and it appears on top of every slot.
            ContentHandler.RenderHandler();

            // Closes the group opened at the start of this method. No return sits between the two
            // calls.
            GUI.EndGroup();
        }

        /// <summary>
        /// Passes the clear request on to the handler once loading has finished.
        /// </summary>
        public void Clear()
        {
            // Before step 2 there is no handler, so the call is ignored.
            if (GuiLoadingStep < 2) return;
            // The handler performs the clearing itself. This method only passes the call on.
            ContentHandler.ClearHandler();
        }
    }
}
