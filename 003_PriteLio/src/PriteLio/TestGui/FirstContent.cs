/*
 * Builds and draws the first panel of the test GUI: a tagged background box with an event label, a
 * rotated burst image behind a rotated character image, a description, a button and a text field.
 * TestGui adds this component, starts SetupGUIContent as a coroutine and calls Render from its
 * OnGUI. Setup waits for asset bundles, loads textures, styles and rects, then adds a
 * FirstContentHandler. GuiLoadingStep reaches 2 only after both steps, and the enable, disable,
 * render and clear calls do nothing before that, so the handler is never used while unset.
 */
using UnityEngine;
using System.Collections;

namespace PriteLio.TestGui
{
    public class FirstContent : CnBehaviour, IGuiContent
    {
        public TestGui TestGui;
        public FirstContentHandler FirstContentHandler;
        /// <summary>
        /// Setup progress: SetupGUIContent adds 1 after loading and SetupHandler adds 1 more, so 2
        /// means every asset, rect and the handler exist.
        /// </summary>
        public int GuiLoadingStep = 0;

        public SlicedTexture2D topTag;
        public Rect topTagRect;
        public SlicedTexture2D BgBox;
        public Rect BgBoxRect;
        public string eventLabel;
        public GUIStyle eventLabelStyle;
        public Rect eventLabelRect;
        public Texture2D ComputressLight;
        public Rect ComputressLightRect;
        public Texture2D btBackLight;
        public Rect btBackLightRect;
        public Texture2D Computress;
        public Rect ComputressRect;
        public Texture2D CombiIcon2;
        public Rect CombiIcon2Rect;
        public Texture2D CombiIcon3;
        public Rect CombiIcon3Rect;
        public string computressLabel;
        public GUIStyle computressLabelStyle;
        public Rect computressLabelRect;
        public string desc;
        public GUIStyle descStyle;
        public Rect descRect;

        public GUIStyle testButtStyle;
        public CnButton testButt;
        public Rect testButtRect;

        public GUIStyle testClrBtnStyle;
        public CnButton testClrBtn;
        public Rect testClrBtnRect;

        public GUIStyle testOptButStyle;
        public CnButton testOptBut;
        public Rect testOptButRect;

        public GUIStyle TestInputFieldStyle;
        public CnInputField TestInputField;
        public Rect TestInputFieldRect;

        #region [Setup]
        /// <summary>
        /// Adds the handler to this component's GameObject and wires both back references before
        /// bumping the step, so the step reads 2 only with a ready handler.
        /// </summary>
        public void SetupHandler()
        {
            FirstContentHandler = CnComponentManager.AddCnComponent<FirstContentHandler>(
               this.GameObject, Enums.GUIType.None);
            FirstContentHandler.TestGui = TestGui;
            FirstContentHandler.FirstContent = this;
            GuiLoadingStep++;
        }
        #endregion

        #region [SetupGUIContent]
        public IEnumerator SetupGUIContent()
        {
            // Polls every half second until bundles report ready, because the texture and style
            // loads below read from them.
            while (!Cached.BundlesReady)
            {
                yield return new WaitForSeconds(.5f);
                continue;
            }

            topTag = new SlicedTexture2D((object)AssetLoader.LoadCustom("FFRGui/Main/popuptag.png", typeof(Texture2D), true) as Texture2D, 25f, 25f, 0f, 0f);
            BgBox = new SlicedTexture2D((object)AssetLoader.LoadCustom("FFRGui/Main/QuitBack.png", typeof(Texture2D), true) as Texture2D, 30f, 30f, 30f, 30f);

            eventLabel = "event details will be here??";
            eventLabelStyle = CachedElements.Fonts.CreateTextStyle("23748", 10, new Color(0f, 0.1476152f, 0.2264151f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            ComputressLight = (object)AssetLoader.LoadCustom("FFRGui/Main/burst.png", typeof(Texture2D), true) as Texture2D;
            Computress = (object)AssetLoader.LoadCustom("FFRGui/Main/FirstUseComputress.png", typeof(Texture2D), true) as Texture2D;
            desc = "Computress is looking for strong warriors to defend latest fuse invasion Are you ready to join?";
            descStyle = CachedElements.Fonts.CreateTextStyle("23172", 10, Color.white, TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));

            testButtStyle = CachedElements.Buttons.CreateButtonStyle(
                "23412", 
                "FFRGui/Main/us_not.png", "FFRGui/Main/us_not_up.png", "FFRGui/Main/us_not_up.png", 
                12, 
                Color.white, new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), 
                Color.white, Color.white, Color.white, 
                TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            // Render draws this button with testButtRect rather than the rect passed here.
            testButt = new CnButton(testButtStyle, new Rect(15, 15, 10, 10), CnButton.PressEffect.Scale,
                "default");

            TestInputFieldStyle = CachedElements.Buttons.CreateButtonStyle("-9110",
                "FFRGui/Main/us_not.png", "FFRGui/Main/us_not.png", "FFRGui/Main/us_not.png",
                10, Color.white, Color.white, Color.white, Color.white, Color.white, Color.white,
                TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(5.75f, 0, 0, 0)));
            TestInputField = new CnInputField(TestInputFieldStyle, new Rect(15, 15, 10, 10), "Enter text...");

            // Rects are in the local coordinates of the group opened in Render. The burst starts
            // at a negative x, so part of it lies past the group's left edge, where the group
            // clips it.
            topTagRect = new Rect(11.13091f, 6f, 276.7382f, 32);
            BgBoxRect = new Rect(10.00003f, 17.36084f, 428.8145f, 271.1472f);
            eventLabelRect = new Rect(23.39998f, 6.216248f, 262.3679f, 13.1673f);
            ComputressLightRect = new Rect(-33.84265f, 59.11813f, 286.9353f, 186.4659f);
            ComputressRect = new Rect(53.015f, 42.53f, 129.97f, 244.94f);
            descRect = new Rect(182.98f, 41.78931f, 234.44f, 173.11f);
            testButtRect = new Rect(203.7918f, 194.6169f, 186.4664f, 33.4683f);
            TestInputFieldRect = new Rect(189.4849f, 146.203f, 225.6936f, 31.848f);

            GuiLoadingStep++;
            SetupHandler();
        }
        #endregion

        /// <summary>
        /// Lets a caller hide the panel without touching the load state; Render checks it after the
        /// load step.
        /// </summary>
        public bool CanRender { get; set; } = true;



        public void OnGUIContentEnable()
        {
            if (GuiLoadingStep < 2) { return; }
            SetupGUIContent();
            FirstContentHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2) { return; }
            FirstContentHandler.OnHandlerDisable();
        }

        public void Render()
        {
            if(GuiLoadingStep < 2) { return; }
            if (!CanRender) { return; }

            // Scales the UI around the centre, then opens a group anchored middle-left, so every
            // rect below is offset from the group's corner.
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(16, 241.0f, 445.2537f, 286.8462f),
                GUIAnchor.MiddleLeft), "");

            // Drawn in order, so the box paints over the tag where they overlap (y 17.36 to 38)
            // and the label sits on top.
            topTag.Draw(topTagRect, GUI.color);
            BgBox.Draw(BgBoxRect, GUI.color);
            GUI.Label(eventLabelRect, eventLabel, eventLabelStyle);


            // Each rotated draw saves the matrix, rotates, draws and restores it, so the rotation
            // does not leak into later draws. For the burst, centre = (-33.84265 + 286.9353/2,
            // 59.11813 + 186.4659/2) = (109.625, 152.35108), turned 82.84311 degrees. The pivot is
            // scaled by GetScaledPoint first.
            Matrix4x4 guiMat = GUI.matrix;

            Vector2 pivot = new Vector2(ComputressLightRect.width * 0.5f + ComputressLightRect.x,
                ComputressLightRect.height * 0.5f + ComputressLightRect.y);
            GUIUtility.RotateAroundPivot(82.84311f, Cached.GlobalUIScaler.GetScaledPoint(pivot));
            GUI.DrawTexture(ComputressLightRect, ComputressLight);
            GUI.matrix = guiMat;

            pivot = new Vector2(ComputressRect.width * 0.5f + ComputressRect.x, ComputressRect.height * 0.5f + ComputressRect.y);
            GUIUtility.RotateAroundPivot(10.21671f, Cached.GlobalUIScaler.GetScaledPoint(pivot));
            GUI.DrawTexture(ComputressRect, Computress);
            GUI.matrix = guiMat;


            GUI.Label(descRect, desc, descStyle);

            // The button and field come after the images so they draw on top. The handler renders
            // before EndGroup, so it shares these coordinates.
            testButt.Draw(testButtRect, "Button");
            TestInputField.Draw(TestInputFieldRect);

            FirstContentHandler.RenderHandler();
            GUI.EndGroup();
        }

        /// <summary>
        /// Forwards to the handler only once loading is complete.
        /// </summary>
        public void Clear()
        {
            if (GuiLoadingStep < 2) { return; }
            FirstContentHandler.ClearHandler();
        }
    }
}
