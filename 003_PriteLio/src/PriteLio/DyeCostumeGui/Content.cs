/*
 * Builds and draws the fixed layer of the costume dye screen. A coroutine waits for asset bundles,
 * loads the textures, text styles and buttons, and places each at a hard-coded rectangle. It then
 * attaches a ContentHandler that receives the owner and this instance. GuiLoadingStep counts the
 * two setup stages, and the enable, disable, render and clear entry points do nothing until it
 * reaches 2. Render paints backgrounds, labels and buttons inside one centred group, then lets the
 * handler draw on top in the same coordinates before the group closes.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PriteLio.DyeCostumeGui
{
    public class Content : CnBehaviour, IGuiContent
    {
        public DyeCostumeGui DyeCostumeGui;
        public ContentHandler ContentHandler;
        /// <summary>
        /// Setup progress: SetupGUIContent raises it to 1 after loading assets, and SetupHandler
        /// raises it to 2 after creating the handler. A failure in either stage leaves it below 2,
        /// so the gated methods never touch null assets or a missing handler.
        /// </summary>
        public int GuiLoadingStep = 0;

        /// <summary>
        /// Checked by Render after the loading gate; when false nothing is drawn, including the
        /// handler's layer.
        /// </summary>
        public bool CanRender { get; set; } = true;

        public string title;
        public GUIStyle titleStyle;
        public Rect titleRect;

        public SlicedTexture2D ContentBg;
        public Rect ContentBgRect;

        public SlicedTexture2D ChartContentBg;
        public Rect ChartContentBgRect;

        public SlicedTexture2D ItemsContentBg;
        public Rect ItemsContentBgRect;

        public SlicedTexture2D ItemsContentFrontBg;
        public Rect ItemsContentFrontBgRect;

        public SlicedTexture2D RGBColorContentBg;
        public Rect RGBColorContentBgRect;

        public SlicedTexture2D PremadeColorsBg;
        public Rect PremadeColorsBgRect;

        public SlicedTexture2D RGBColorSliders;
        public Rect RGBColorSlidersRect;

        public Texture2D TryOnContentBg;
        public Rect TryOnContentBgRect;

        public string HexLabel;
        public GUIStyle HexLabelStyle;
        public Rect HexLabelRect;

        /// <summary>
        /// Only decides whether the two rotate buttons and the reset button are drawn; it starts
        /// false and nothing in this class changes it.
        /// </summary>
        public bool RenderTryOnOptions = false;

        public GUIStyle avatarRotLeftBtnStyle;
        public CnButton avatarRotLeftBtn;
        public Rect avatarRotLeftBtnRect;

        public GUIStyle avatarRotRightBtnStyle;
        public CnButton avatarRotRightBtn;
        public Rect avatarRotRightBtnRect;

        public GUIStyle TryOnResetBtnStyle;
        public CnButton TryOnResetBtn;
        public Rect TryOnResetBtnRect;

        public GUIStyle ConfirmBtnStyle;
        public CnButton ConfirmBtn;
        public Rect ConfirmBtnRect;

        public SlicedTexture2D HexInput;
        public Rect HexInputRect;

        public string ConfirmationText;
        public GUIStyle ConfirmationTextStyle;
        public Rect ConfirmationTextRect;

        public SlicedTexture2D TryOnTitleBg;
        public Rect TryOnTitleBgRect;

        public string TryOnTitle;
        public GUIStyle TryOnTitleStyle;
        public Rect TryOnTitleRect;

        public Texture2D DyeItemSlot;
        public Rect DyeItemSlotRect;

        public GUIStyle HexApplyBtnStyle;
        public CnButton HexApplyBtn;
        public Rect HexApplyBtnRect;

        public void SetupHandler()
        {
            // Adds the handler as a component on this GameObject and gives it references to both
            // the owning GUI and this instance.
            ContentHandler = CnComponentManager.AddCnComponent<ContentHandler>(GameObject, Enums.GUIType.None);
            ContentHandler.DyeCostumeGui = DyeCostumeGui;
            ContentHandler.Content = this;
            // Second setup stage; from here the gates in Enable, Disable, Render and Clear open.
            GuiLoadingStep++;
        }

        public IEnumerator SetupGUIContent()
        {
            // Polls every half second; if the flag never turns true, setup never finishes and
            // GuiLoadingStep stays at 0.
            while (!Cached.BundlesReady)
                yield return new WaitForSeconds(0.5f);

            // Exceptions are logged, not rethrown, so the coroutine ends quietly with
            // GuiLoadingStep below 2 and the screen stays undrawn.
            try
            {
                title = "COSTUME DYE";
                titleStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui49758", 12, new Color(0.8470588f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                ContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/FrameContent_01.png", typeof(Texture2D)) as Texture2D, 10f, 10f, 10f, 10f);

                // The chart, items, front, RGB, premade and slider panels all load the same box
                // texture with 20f on each side; in Render they differ only in tint and rect.
                ChartContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D)) as Texture2D, 20f, 20f, 20f, 20f);

                ItemsContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D)) as Texture2D, 20f, 20f, 20f, 20f);
                ItemsContentFrontBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D)) as Texture2D, 20f, 20f, 20f, 20f);

                RGBColorContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D)) as Texture2D, 20f, 20f, 20f, 20f);

                PremadeColorsBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D)) as Texture2D, 20f, 20f, 20f, 20f);

                RGBColorSliders = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D)) as Texture2D, 20f, 20f, 20f, 20f);

                // Kept as a plain Texture2D rather than sliced, so GUI.DrawTexture stretches it to
                // TryOnContentBgRect.
                TryOnContentBg = AssetLoader.LoadCustom("FFRGui/CashShop/CashTryonBg.png", typeof(Texture2D)) as Texture2D;

                HexLabel = "HEX:";
                HexLabelStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui-6346", 9, new Color(0.8470588f, 1f, 1f), TextAnchor.MiddleRight, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                avatarRotLeftBtnStyle = CachedElements.Buttons.CreateButtonStyle("DyeCostumeGui48608", "FFRGui/Main/rightturn.png", "FFRGui/Main/rightturnover.png", "FFRGui/Main/rightturnover.png", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                // The rect given here is zero; Render supplies avatarRotLeftBtnRect to Draw each
                // frame.
                avatarRotLeftBtn = new CnButton(avatarRotLeftBtnStyle, new Rect(0f, 0f, 0f, 0f), CnButton.PressEffect.Scale, "");

                avatarRotRightBtnStyle = CachedElements.Buttons.CreateButtonStyle("DyeCostumeGui47986", "FFRGui/Main/leftturn.png", "FFRGui/Main/leftturnover.png", "FFRGui/Main/leftturnover.png", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                avatarRotRightBtn = new CnButton(avatarRotRightBtnStyle, new Rect(0f, 0f, 0f, 0f), CnButton.PressEffect.Scale, "");

                TryOnResetBtnStyle = CachedElements.Buttons.CreateButtonStyle("DyeCostumeGui49374", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -1.9f, 0f, 0f)));
                TryOnResetBtn = new CnButton(TryOnResetBtnStyle, new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");

                ConfirmBtnStyle = CachedElements.Buttons.CreateButtonStyle("DyeCostumeGui52692", "FFRGui/Tabs/tabbtn_1_n.png", "FFRGui/Tabs/tabbtn_1_h.png", "FFRGui/Tabs/tabbtn_1_h.png", 12, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                ConfirmBtn = new CnButton(ConfirmBtnStyle, new Rect(0f, 0f, 0f, 0f), CnButton.PressEffect.Scale, "default");

                // Uses a different box texture with 5f on each side. Its rect starts at x 449.99,
                // about 6.45 right of where HexLabelRect ends (393.79 + 49.75 = 443.53).
                HexInput = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox.png", typeof(Texture2D)) as Texture2D, 5f, 5f, 5f, 5f);

                ConfirmationText = "You will consume x of xxxxxxx upon confirmation";
                ConfirmationTextStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui-18374", 9, new Color(0.8470588f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                TryOnTitleBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/popuptag_3.png", typeof(Texture2D)) as Texture2D, 25f, 25f, 0f, 0f);

                TryOnTitle = "AVATAR PREVIEW";
                TryOnTitleStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui-16036", 8, new Color(0.007843138f, 0.1647059f, 0.3254902f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                DyeItemSlot = AssetLoader.LoadCustom("FFRGui/SlotRarity/Rarity_cash.png", typeof(Texture2D)) as Texture2D;

                HexApplyBtnStyle = CachedElements.Buttons.CreateButtonStyle("DyeCostumeGui-20254", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 10, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                HexApplyBtn = new CnButton(HexApplyBtnStyle, new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");

                // Rects are local to the 611.39 by 640 group opened in Render. For example,
                // titleRect ends at 41.416 + 22.384 = 63.800, where ContentBgRect begins, so the
                // title sits directly above the main frame. ItemsContentFrontBgRect starts 3.23
                // right of ItemsContentBgRect (298.56 - 295.33) and is narrower, forming an inset
                // panel.
                titleRect = new Rect(10.95245f, 41.41602f, 265.3562f, 22.384f);
                ContentBgRect = new Rect(7.264648f, 63.80054f, 591.0099f, 549.099f);
                ChartContentBgRect = new Rect(14.16499f, 76.82898f, 275.2418f, 524.35f);
                ItemsContentBgRect = new Rect(295.3323f, 76.83105f, 294.6759f, 287.68f);
                ItemsContentFrontBgRect = new Rect(298.5601f, 81.61359f, 287.71f, 278.094f);
                RGBColorContentBgRect = new Rect(295.3323f, 372.7076f, 294.6759f, 180.9934f);
                PremadeColorsBgRect = new Rect(298.5609f, 378.5762f, 287.7085f, 36.7778f);
                RGBColorSlidersRect = new Rect(298.5609f, 417.8857f, 287.71f, 101.1265f);
                TryOnContentBgRect = new Rect(12.99231f, 88.79999f, 276.8071f, 429f);
                HexLabelRect = new Rect(393.7872f, 523.008f, 49.7476f, 22.384f);
                avatarRotLeftBtnRect = new Rect(38.19121f, 409.9f, 44f, 80f);
                avatarRotRightBtnRect = new Rect(214.296f, 409.9f, 44f, 80f);
                TryOnResetBtnRect = new Rect(113.8152f, 483.9229f, 65.9613f, 21.1541f);
                ConfirmBtnRect = new Rect(293.3652f, 574.731f, 292.6613f, 36.5381f);
                HexInputRect = new Rect(449.9882f, 523.958f, 89.3374f, 20.7192f);
                ConfirmationTextRect = new Rect(99.69559f, 523.961f, 182.2044f, 55.858f);
                TryOnTitleBgRect = new Rect(14.14975f, 78.1438f, 274.7138f, 32f);
                TryOnTitleRect = new Rect(22.46848f, 78.14386f, 263.4372f, 11.9122f);
                DyeItemSlotRect = new Rect(28.4959f, 523f, 62f, 62f);
                HexApplyBtnRect = new Rect(542.5444f, 523.9605f, 41.783f, 20.719f);

                // First setup stage done; SetupHandler below makes it 2.
                GuiLoadingStep++;
                SetupHandler();
            }
            catch (Exception ex)
            {
                Logger.LogError("Content - SetupGUIContent() ERR: " + ex);
            }
        }

        public void OnGUIContentStart()
        {
            // Forwards without the loading gate, so it expects SetupHandler to have run already.
            ContentHandler.OnHandlerStart();
        }

        public void OnGUIContentEnable()
        {
            // Like Disable, Render and Clear, this returns before setup reaches stage 2, so the
            // handler is never called while it is still null.
            if (GuiLoadingStep < 2) return;
            SetupGUIContent();
            ContentHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2) return;
            ContentHandler.OnHandlerDisable();
        }

        public void Render()
        {
            if (GuiLoadingStep < 2) return;
            // Both returns come before BeginGroup, so an early exit never leaves a group open
            // without its EndGroup.
            if (!CanRender) return;

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            // Every rect drawn below is relative to this group's top-left corner, which AnchorRect
            // places using the centre anchor.
            GUI.BeginGroup(new Rect(190.987f, 75f, 611.3918f, 640f).AnchorRect(GUIAnchor.Center), "");

            GUI.Label(titleRect, title, titleStyle);

            // The main frame is drawn slightly darkened (0.915 grey). GUI.color goes back to white
            // after each tinted draw so later elements are not darkened too.
            GUI.color = new Color(0.9150943f, 0.9150943f, 0.9150943f);
            ContentBg.Draw(ContentBgRect, GUI.color); //background
            GUI.color = Color.white;

            ChartContentBg.Draw(ChartContentBgRect, GUI.color);

            ItemsContentBg.Draw(ItemsContentBgRect, GUI.color);
            // Drawn after and inside ItemsContentBg at about half brightness (0.519), giving a
            // darker inset on the lighter box; draw order decides what covers what.
            GUI.color = new Color(0.5188679f, 0.5188679f, 0.5188679f);
            ItemsContentFrontBg.Draw(ItemsContentFrontBgRect, GUI.color);
            GUI.color = Color.white;

            RGBColorContentBg.Draw(RGBColorContentBgRect, GUI.color);

            GUI.color = new Color(0.5188679f, 0.5188679f, 0.5188679f);
            PremadeColorsBg.Draw(PremadeColorsBgRect, GUI.color);
            GUI.color = Color.white;

            GUI.color = new Color(0.5188679f, 0.5188679f, 0.5188679f);
            RGBColorSliders.Draw(RGBColorSlidersRect, GUI.color);
            GUI.color = Color.white;

            // Drawn after the chart box and over most of it (x 12.99 vs 14.16, width 276.81 vs
            // 275.24), so the avatar background covers that panel. The preview title background is
            // drawn later, on top of it.
            GUI.DrawTexture(TryOnContentBgRect, TryOnContentBg); //avatar bg
            GUI.Label(HexLabelRect, HexLabel, HexLabelStyle); //hex label

            if (RenderTryOnOptions)
            {
                avatarRotLeftBtn.Draw(avatarRotLeftBtnRect, ""); //rotate left btn
                avatarRotRightBtn.Draw(avatarRotRightBtnRect, ""); //rotate right btn
                TryOnResetBtn.Draw(TryOnResetBtnRect, "reset"); //reset btn
            }

            ConfirmBtn.Draw(ConfirmBtnRect, "CONFIRM"); //confirm btn

            // GUI.color is white at this point, so HexInput and TryOnTitleBg are drawn untinted.
            HexInput.Draw(HexInputRect, GUI.color); //hex input

            GUI.Label(ConfirmationTextRect, ConfirmationText, ConfirmationTextStyle); //confirmation text

            TryOnTitleBg.Draw(TryOnTitleBgRect, GUI.color);

            GUI.Label(TryOnTitleRect, TryOnTitle, TryOnTitleStyle); //try on title

            GUI.DrawTexture(DyeItemSlotRect, DyeItemSlot);

            HexApplyBtn.Draw(HexApplyBtnRect, "OK");

            // Handler output comes last and inside the group, so it uses the same local
            // coordinates and covers the static layer.
            ContentHandler.RenderHandler();
            GUI.EndGroup();
        }

        public void Clear()
        {
            if (GuiLoadingStep < 2) return;
            // Only delegates to the handler; none of the textures or styles loaded here are
            // released.
            ContentHandler.ClearHandler();
        }

    }
}
