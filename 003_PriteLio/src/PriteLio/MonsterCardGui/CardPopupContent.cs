/*
 * Builds and draws the card-info popup of the monster card screen. SetupGUIContent runs as a
 * coroutine: it waits until Cached.BundlesReady, fills the public fields with textures, text
 * styles, buttons and fixed layout rects, and then attaches a CardPopupContentHandler.
 * GuiLoadingStep counts setup progress and reaches 2 only after the asset block and SetupHandler
 * have both finished; below 2, the enable, disable, render and clear entry points return at once.
 * Render draws every element inside one centered GUI group and then lets the handler draw inside
 * that same group. The labels start as placeholder text such as "???", and nothing in this class
 * changes them after setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriteLio.MonsterCardGui
{
    public class CardPopupContent : CnBehaviour, IGuiContent
    {
        /// <summary>
        /// Called only from the end of SetupGUIContent, so the handler is created after every field
        /// it can reach has been filled.
        /// </summary>
        public void SetupHandler()
        {
            // Attaches the handler as a component on this behaviour's own GameObject, with
            // GUIType.None.
            CardPopupContentHandler = CnComponentManager.AddCnComponent<CardPopupContentHandler>(GameObject, Enums.GUIType.None);
            // Gives the handler back-references to the owning screen and to this popup before any
            // OnHandler call, so the handler can read and change the fields declared below.
            CardPopupContentHandler.MonsterCardGui = MonsterCardGui;
            CardPopupContentHandler.CardPopupContent = this;

            // This is the second increment, which takes GuiLoadingStep from 1 to 2 and opens the
            // guards in the lifecycle methods and Render.
            GuiLoadingStep++;
        }

        public IEnumerator SetupGUIContent()
        {
            // Polls every half second. If the bundles never become ready, no asset is loaded,
            // GuiLoadingStep stays 0 and the popup never draws.
            while (!Cached.BundlesReady)
            {
                yield return new WaitForSeconds(0.5f);
            }

            // Any exception is logged below and setup stops where it failed. A failure before the
            // first increment leaves the step at 0; a failure inside SetupHandler leaves it at 1.
            // In both cases every guarded method keeps returning early.
            try
            {
                // Setup Texture
                bg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/card_popup.png", typeof(Texture2D), true, true) as Texture2D, 21f, 38f, 106f, 111f);
                CardPopupTitle = "CARD INFO";
                CardPopupTitleStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-6034", 8, new Color(0f, 0.2735849f, 0.3018868f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                CardSlotBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/SlotRarity/Rarity_normal.png", typeof(Texture2D), true, true) as Texture2D, 2f, 2f, 2f, 2f);
                CardSlotDongBg = AssetLoader.LoadCustom("FFRGui/Common/monstercardbg.png", typeof(Texture2D), true, true) as Texture2D;

                MonsterNameLabel = "MONSTER NAME";
                MonsterNameLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-5278", 8, new Color(0.8726415f, 0.9895322f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                CardTotalDefeatLabel = "total defeat: ????";
                CardTotalDefeatLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-8156", 8, new Color(1f, 0.9831022f, 0f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                MonsterDongName = "???????????";
                MonsterDongNameStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-16142", 8, new Color(1f, 0.9831022f, 0f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                RequiredDefeatLabel = "[monster name] defeated 0/0";
                RequiredDefeatLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-10170", 9, new Color(1f, 0.939895f, 0f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                RequiredCardLabel = "[card name] to unlock 0/0";
                RequiredCardLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-8698", 9, new Color(1f, 0.939895f, 0f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

                CloseBtnStyle = CachedElements.Buttons.CreateButtonStyle("MonsterCardGui-16822", "FFRGui/Main/close_normal.png", "FFRGui/Main/close_over.png", "FFRGui/Main/close_normal.png", 0, new Color(0f, 0f, 0f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                CloseBtn = new CnButton(CloseBtnStyle, new Rect(0f, 0f, 0f, 0f), CnButton.PressEffect.Scale, "");

                CardUnlockbtnStyle = CachedElements.Buttons.CreateButtonStyle("MonsterCardGui-7590", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 12, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                CardUnlockbtn = new CnButton(CardUnlockbtnStyle, new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");

                CardCloseBtnStyle = CachedElements.Buttons.CreateButtonStyle("MonsterCardGui-12832", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 12, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                CardCloseBtn = new CnButton(CardCloseBtnStyle, new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");

                CardStatPointDamageIcon = AssetLoader.LoadCustom("FFRGui/Common/chr_pointdamage_s.png", typeof(Texture2D), true, true) as Texture2D;
                CardStatPointDamageLabel = "???";
                CardStatPointDamageLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-11336", 10, new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -2f, 0f, 0f)));

                CardStatGroupDamageIcon = AssetLoader.LoadCustom("FFRGui/Common/chr_groupdamage_s.png", typeof(Texture2D), true, true) as Texture2D;
                CardStatGroupDamageLabel = "???";
                CardStatGroupDamageLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-11352", 10, new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -2f, 0f, 0f)));

                CardStatDefenseIcon = AssetLoader.LoadCustom("FFRGui/Common/chr_defense_s.png", typeof(Texture2D), true, true) as Texture2D;
                CardStatDefenseLabel = "???";
                CardStatDefenseLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-11320", 10, new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -2f, 0f, 0f)));

                CardStatHealthIcon = AssetLoader.LoadCustom("FFRGui/Common/chr_health_s.png", typeof(Texture2D), true, true) as Texture2D;
                CardStatHealthLabel = "???";
                CardStatHealthLabelStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui-11298", 10, new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, -2f, 0f, 0f)));

                // Setup Rect
                bgRect = new Rect(38.64935f, 58.87689f, 296.1864f, 366.651f);
                CardPopupTitleRect = new Rect(46.72839f, 63.35065f, 103.3657f, 13.9662f);
                CardSlotBgRect = new Rect(52.97125f, 84.31519f, 72.1561f, 107.9204f);
                CardSlotDongBgRect = new Rect(54.72974f, 86.01593f, 68.7561f, 104.9271f);
                MonsterNameLabelRect = new Rect(135.1255f, 85.83707f, 159.75f, 16.6797f);
                CardTotalDefeatLabelRect = new Rect(135.1255f, 112.6371f, 151.46f, 16.6797f);
                MonsterDongNameRect = new Rect(135.1272f, 100.037f, 168.7083f, 16.6797f);
                // Both required-progress labels use the same rect, so they are drawn over each
                // other. Their x of -89.96 puts their left part outside the group, and
                // GUI.BeginGroup clips anything drawn outside its bounds.
                RequiredDefeatLabelRect = new Rect(-89.95844f, 241.2957f, 278.671f, 18.9504f);
                RequiredCardLabelRect = new Rect(-89.95844f, 241.2957f, 278.671f, 18.9504f);
                CloseBtnRect = new Rect(303.8358f, 77.17688f, 28f, 28f);
                CardUnlockbtnRect = new Rect(150.0935f, 367.2187f, 169.54f, 29.5674f);
                CardCloseBtnRect = new Rect(52.23291f, 367.2187f, 91.2937f, 29.5674f);

                // The four stat icons sit in one row at x = 69.21, 128.21, 187.21 and 246.21,
                // which is a step of 59. Each icon is 60 wide, so neighbouring icons overlap by 1
                // unit.
                CardStatPointDamageIconRect = new Rect(69.20752f, 249.0769f, 60f, 60f);
                // Each stat label is 4 units further left and 8 units wider than its icon, so it
                // is centered under it: 65.21 + 68/2 = 99.21 = 69.21 + 60/2. Its top at 306.84
                // lies 57.77 below the icon's top, so it overlaps the icon's bottom 2.23 units.
                CardStatPointDamageLabelRect = new Rect(65.20752f, 306.8428f, 68f, 25.6682f);

                CardStatGroupDamageIconRect = new Rect(128.2075f, 249.0769f, 60f, 60f);
                CardStatGroupDamageLabelRect = new Rect(124.2075f, 306.8428f, 68f, 25.6682f);

                CardStatDefenseIconRect = new Rect(187.2075f, 249.0769f, 60f, 60f);
                CardStatDefenseLabelRect = new Rect(183.2075f, 306.8428f, 68f, 25.6682f);

                CardStatHealthIconRect = new Rect(246.2075f, 249.0769f, 60f, 60f);
                CardStatHealthLabelRect = new Rect(242.2075f, 306.8428f, 68f, 25.6682f);

                // First increment (0 to 1). It is reached only when every asset and rect above was
                // created without an exception.
                GuiLoadingStep++;

                SetupHandler();
            }
            catch (Exception ex)
            {
                Logger.LogError("CardPopupContent - SetupGUIContent() ERR: " + ex);
            }
        }

        /// <summary>
        /// Passes straight to the handler and does not check GuiLoadingStep.
        /// </summary>
        public void OnGUIContentStart()
        {
            CardPopupContentHandler.OnHandlerStart();
        }

        public void OnGUIContentEnable()
        {
            // Returns early until both setup steps are done, so the handler is not used before
            // SetupHandler has assigned it.
            if (GuiLoadingStep < 2)
            {
                return;
            }

            SetupGUIContent();
            CardPopupContentHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2)
            {
                return;
            }
            CardPopupContentHandler.OnHandlerDisable();
        }

        /// <summary>
        /// All rects used here are relative to the group opened below, not to the screen.
        /// </summary>
        public void Render()
        {
            if (GuiLoadingStep < 2)
            {
                return;
            }

            // CanRender lets other code hide the popup without tearing it down. Setup and handler
            // state stay as they are.
            if (!CanRender)
            {
                return;
            }

            // The UI scale is applied before the group is opened, so the scale covers the anchored
            // group rect and everything drawn inside it.
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            
            // The handler's intro transform is also applied before BeginGroup, so it moves or
            // scales the whole popup as one unit.
            CardPopupContentHandler.ApplyIntroTransform();

            // This anchored rect is the same one Content uses for its panel (378.22 by 533.62,
            // centered), so the popup lies over the card list panel and shares its origin.
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(588.4768f, 83.07104f, 378.2209f, 533.6212f), GUIAnchor.Center), "");

                // Items are layered in draw order. The frame comes first, and the monster backdrop
                // at the next draw lies 1.76 units inside the rarity slot frame, so the frame
                // shows only as a thin border.
                bg.Draw(bgRect, GUI.color);
                GUI.Label(CardPopupTitleRect, CardPopupTitle, CardPopupTitleStyle);

                CardSlotBg.Draw(CardSlotBgRect, GUI.color);
                GUI.DrawTexture(CardSlotDongBgRect, CardSlotDongBg);
                GUI.Label(MonsterNameLabelRect, MonsterNameLabel, MonsterNameLabelStyle);
                GUI.Label(CardTotalDefeatLabelRect, CardTotalDefeatLabel, CardTotalDefeatLabelStyle);

                GUI.Label(MonsterDongNameRect, MonsterDongName, MonsterDongNameStyle);

                GUI.Label(RequiredDefeatLabelRect, RequiredDefeatLabel, RequiredDefeatLabelStyle);
                GUI.Label(RequiredCardLabelRect, RequiredCardLabel, RequiredCardLabelStyle);

                // The close button in the corner has no text. The two bottom buttons get their
                // captions, "unlock" and "close", at every draw.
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

            // The handler draws last, so its output lies on top of everything above. It is called
            // before EndGroup, so it uses the same group coordinates.
            CardPopupContentHandler.RenderHandler();
            GUI.EndGroup();
        }

        /// <summary>
        /// Gated like the other lifecycle methods, so it does nothing if setup never finished.
        /// </summary>
        public void Clear()
        {
            if (GuiLoadingStep < 2)
            {
                return;
            }
            CardPopupContentHandler.ClearHandler();
        }

        public MonsterCardGui MonsterCardGui;

        public CardPopupContentHandler CardPopupContentHandler;
        public bool CanRender { get; set; } = true;
        /// <summary>
        /// 0 means nothing is loaded, 1 means assets and rects are ready, and 2 means the handler
        /// is also attached.
        /// </summary>
        public int GuiLoadingStep = 0;

        public SlicedTexture2D bg;
        public Rect bgRect;

        public string CardPopupTitle;
        public GUIStyle CardPopupTitleStyle;
        public Rect CardPopupTitleRect;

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

        public GUIStyle CloseBtnStyle;
        public CnButton CloseBtn;
        public Rect CloseBtnRect;

        public GUIStyle CardUnlockbtnStyle;
        public CnButton CardUnlockbtn;
        public Rect CardUnlockbtnRect;

        public GUIStyle CardCloseBtnStyle;
        public CnButton CardCloseBtn;
        public Rect CardCloseBtnRect;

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
    }
}
