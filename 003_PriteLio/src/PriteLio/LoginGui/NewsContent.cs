/*
 * Draws a news panel inside the same centered group as the login panel: a background frame, a
 * slider image set into it, and a small page button in its corner. It uses the same two-stage
 * setup: the SetupGUIContent coroutine waits for bundles, loads resources and rects, then
 * SetupHandler creates NewsContentHandler, bringing GuiLoadingStep to 2. Every lifecycle and
 * render method returns early before that point.
 */
using System.Collections;
using Helpers;
using CachedElements;
using UnityEngine;

namespace PriteLio.LoginGui
{
    public class NewsContent : CnBehaviour, IGuiContent
    {
        public LoginGui LoginGui;
        public NewsContentHandler NewsContentHandler;
        //Loading
        public int GuiLoadingStep = 0;

        //Resources
        public SlicedTexture2D LoginBg;
        public Rect LoginBgRect;
        /// <summary>
        /// Drawn with GUI.DrawTexture, which stretches it to fill SliderImgRect by default.
        /// </summary>
        public Texture2D SliderImg;
        public Rect SliderImgRect;

        public GUIStyle SliderPageBtnStyle;
        public CnButton SliderPageBtn;
        public Rect SliderPageBtnRect;

        public bool CanRender { get; set; } = true;

        public void SetupHandler()
        {
            // Created on this content's GameObject and linked back to both the LoginGui and this
            // content.
            NewsContentHandler = CnComponentManager.AddCnComponent<NewsContentHandler>(GameObject, Enums.GUIType.None);
            NewsContentHandler.LoginGui = LoginGui;
            NewsContentHandler.NewsContent = this;
            GuiLoadingStep++;
        }

        public IEnumerator SetupGUIContent()
        {
            while (!Cached.BundlesReady)
                yield return new WaitForSeconds(0.5f);
            //Resources
            LoginBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bt_n.png", typeof(Texture2D), true, true) as Texture2D, 7, 7, 7, 7);
            SliderImg = AssetLoader.LoadCustom("FFRGui/Common/empty.png", typeof(Texture2D), true, true) as Texture2D;

            SliderPageBtnStyle = CachedElements.Buttons.CreateButtonStyle("LoginGui-7178", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", 0, new Color(0, 0, 0), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            SliderPageBtn = new CnButton(SliderPageBtnStyle, new Rect(7, 7, 7, 7), CnButton.PressEffect.Scale);

            //Rects
            LoginBgRect = new Rect(533.0274f, 531.3483f, 464.7453f, 199.4664f);
            // Inset inside the background by about 2.4 units horizontally and 3.4 vertically, so a
            // thin border of the frame stays visible.
            SliderImgRect = new Rect(535.4007f, 534.7909f, 459.9986f, 192.2896f);
            // Bottom-right corner of the frame: 976.8 + 18 = 994.8 against a right edge of 997.77,
            // and 710.11 + 18 = 728.11 against a bottom edge of 730.81.
            SliderPageBtnRect = new Rect(976.8f, 710.1146f, 18f, 18f);
            GuiLoadingStep++;
            SetupHandler();
        }

        public void OnGUIContentStart()
        {
            // Requires both setup increments; before that the handler is still null.
            if (GuiLoadingStep < 2)
                return;
            NewsContentHandler.OnHandlerStart();
        }

        public void OnGUIContentEnable()
        {
            if (GuiLoadingStep < 2)
                return;
            // Calling the iterator method directly creates the enumerator without running any of
            // its body.
            SetupGUIContent();
            NewsContentHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2)
                return;
            NewsContentHandler.OnHandlerDisable();
        }

        public void Render()
        {
            if (GuiLoadingStep < 2)
                return;

            if (!CanRender)
                return;

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(36.49701f, 75, 1124.4f, 724.1628f), GUIAnchor.Center), "");
            LoginBg.Draw(LoginBgRect, GUI.color);
            GUI.DrawTexture(SliderImgRect, SliderImg);
            SliderPageBtn.Draw(SliderPageBtnRect, "");
            // Handler output is drawn over the slider inside the same group coordinates.
            NewsContentHandler.RenderHandler();
            GUI.EndGroup();
        }

        public void Clear()
        {
            if (GuiLoadingStep < 2)
                return;
            NewsContentHandler.ClearHandler();
        }
    }
}
