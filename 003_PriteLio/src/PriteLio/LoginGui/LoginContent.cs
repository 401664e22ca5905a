/*
 * Builds and draws a fixed-layout login panel with immediate-mode GUI: a background, username and
 * password labels over input backgrounds, a login button, and a remember-me label with a checkbox
 * button. Setup happens in two stages. The SetupGUIContent coroutine waits for the asset bundles,
 * loads textures and styles, sets the rects, then advances GuiLoadingStep and calls SetupHandler,
 * which creates the LoginContentHandler and advances the step again. Start, enable, disable,
 * render and clear all do nothing until the step reaches 2, so none of them touch an unloaded
 * resource or a null handler. Render draws the static pieces first and then lets the handler draw
 * inside the same centered group.
 */
using System.Collections;
using Helpers;
using CachedElements;
using UnityEngine;

namespace PriteLio.LoginGui
{
    public class LoginContent : CnBehaviour, IGuiContent
    {
        /// <summary>
        /// Not used by this class itself; SetupHandler copies it onto the handler, so it must be
        /// assigned before the setup coroutine finishes.
        /// </summary>
        public LoginGui LoginGui;
        /// <summary>
        /// Null until SetupHandler runs; the GuiLoadingStep gates are what keep the lifecycle
        /// methods from calling it early.
        /// </summary>
        public LoginContentHandler LoginContentHandler;
        //Loading
        public int GuiLoadingStep = 0;

        //Resources
        public SlicedTexture2D LoginBg;
        /// <summary>
        /// All layout rects here are relative to the group opened in Render, not to the screen.
        /// </summary>
        public Rect LoginBgRect;

        public string UsernameLabel;
        public GUIStyle UsernameLabelStyle;
        public Rect UsernameLabelRect;

        public SlicedTexture2D UsernameInputBg;
        public Rect UsernameInputBgRect;

        public string PassLabel;
        public GUIStyle PassLabelStyle;
        public Rect PassLabelRect;

        public SlicedTexture2D PassInputBg;
        public Rect PassInputBgRect;

        public GUIStyle LoginBtnStyle;
        public CnButton LoginBtn;
        public Rect LoginBtnRect;

        public string RememberMeLabel;
        public GUIStyle RememberMeLabelStyle;
        public Rect RememberMeLabelRect;

        public GUIStyle RememberMeChkBtnStyle;
        public CnButton RememberMeChkBtn;
        public Rect RememberMeChkBtnRect;

        /// <summary>
        /// Lets outside code hide the panel without unloading it; it is only checked after the
        /// loading gate, so setting it early has no effect until setup completes.
        /// </summary>
        public bool CanRender { get; set; } = true;

        public void SetupHandler()
        {
            // The handler lives on the same GameObject as this content.
            LoginContentHandler = CnComponentManager.AddCnComponent<LoginContentHandler>(GameObject, Enums.GUIType.None);
            LoginContentHandler.LoginGui = LoginGui;
            LoginContentHandler.LoginContent = this;
            // Second increment, which brings the step to 2 and opens every gated method.
            GuiLoadingStep++;
        }

        public IEnumerator SetupGUIContent()
        {
            // Polls every half second, so textures are only requested once the bundles are ready.
            while (!Cached.BundlesReady)
                yield return new WaitForSeconds(0.5f);
            //Resources
            LoginBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/login_screen_button_bg.png", typeof(Texture2D), true, true) as Texture2D, 81, 70, 129, 95);

            UsernameLabel = "username";
            UsernameLabelStyle = CachedElements.Fonts.CreateTextStyle("LoginGui59536", 11, new Color(0.8470588f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            UsernameInputBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10, 10, 15, 15);

            PassLabel = "password";
            PassLabelStyle = CachedElements.Fonts.CreateTextStyle("LoginGui56468", 11, new Color(0.8470588f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            PassInputBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10, 10, 15, 15);

            LoginBtnStyle = CachedElements.Buttons.CreateButtonStyle("LoginGui62340", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 12, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            LoginBtn = new CnButton(LoginBtnStyle, new Rect(7, 7, 7, 7), CnButton.PressEffect.Scale);

            RememberMeLabel = "remember me";
            RememberMeLabelStyle = CachedElements.Fonts.CreateTextStyle("LoginGui56958", 10, new Color(0.8470588f, 1f, 1f), TextAnchor.MiddleRight, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));

            RememberMeChkBtnStyle = CachedElements.Buttons.CreateButtonStyle("LoginGui62446", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 0, new Color(0f, 0f, 0f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            RememberMeChkBtn = new CnButton(RememberMeChkBtnStyle, new Rect(7, 7, 7, 7), CnButton.PressEffect.Scale);

            //Rects
            LoginBgRect = new Rect(585.6548f, 138.5376f, 355.4905f, 244.9072f);

            // The label's bottom edge (168.61 + 18.25 = 186.86) meets the input background's top
            // (186.80), so the caption sits directly above its field.
            UsernameLabelRect = new Rect(619.79f, 168.6142f, 278.91f, 18.251f);
            UsernameInputBgRect = new Rect(618.4886f, 186.8042f, 278.9088f, 30.0711f);

            // Same stacking as the username row, moved down by 57.9: 226.51 + 18.25 = 244.76,
            // matching the input top at 244.70.
            PassLabelRect = new Rect(619.79f, 226.5142f, 278.91f, 18.251f);
            PassInputBgRect = new Rect(618.4886f, 244.7042f, 278.9088f, 30.0711f);

            // Starts about 12 units below the password background, which ends at 244.70 + 30.07 =
            // 274.78.
            LoginBtnRect = new Rect(619.4094f, 286.8808f, 276.22f, 34.5178f);

            RememberMeLabelRect = new Rect(707.5603f, 342.3142f, 119.3694f, 18.251f);
            // The checkbox sits left of the right-aligned remember-me text, whose box ends at
            // 707.56 + 119.37 = 826.93.
            RememberMeChkBtnRect = new Rect(689.2275f, 339.4267f, 22.8255f, 22.826f);


            // First of the two increments; SetupHandler adds the second.
            GuiLoadingStep++;
            SetupHandler();
        }

        public void OnGUIContentStart()
        {
            // Step 2 means both resource loading and handler creation are done.
            if (GuiLoadingStep < 2)
                return;
            LoginContentHandler.OnHandlerStart();
        }

        public void OnGUIContentEnable()
        {
            if (GuiLoadingStep < 2)
                return;
            // Calling the iterator method directly creates the enumerator without running any of
            // its body.
            SetupGUIContent();
            LoginContentHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2)
                return;
            LoginContentHandler.OnHandlerDisable();
        }

        public void Render()
        {
            if (GuiLoadingStep < 2)
                return;

            if (!CanRender)
                return;

            // Scaling is applied before the group is opened, so the group rect and every child
            // rect are scaled together.
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            // The 1124.4 × 724.16 group is centered on screen; the login background (x 585.65 to
            // 941.15) falls inside it.
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(36.49701f, 75, 1124.4f, 724.1628f), GUIAnchor.Center), "");

            LoginBg.Draw(LoginBgRect, GUI.color);

            GUI.Label(UsernameLabelRect, UsernameLabel, UsernameLabelStyle);
            UsernameInputBg.Draw(UsernameInputBgRect, GUI.color);

            GUI.Label(PassLabelRect, PassLabel, PassLabelStyle);
            PassInputBg.Draw(PassInputBgRect, GUI.color);

            // The button caption is supplied at draw time rather than kept in a field like the
            // labels.
            LoginBtn.Draw(LoginBtnRect, "login");

            GUI.Label(RememberMeLabelRect, RememberMeLabel, RememberMeLabelStyle);
            RememberMeChkBtn.Draw(RememberMeChkBtnRect, "");

            // Drawn last and still inside the group, so handler output sits on top of the static
            // layout and uses the same coordinates.
            LoginContentHandler.RenderHandler();
            // Both early returns come before BeginGroup, so each opened group is always closed.
            GUI.EndGroup();
        }

        public void Clear()
        {
            if (GuiLoadingStep < 2)
                return;
            LoginContentHandler.ClearHandler();
        }
    }
}
