/*
 * Hosts the ranking window. SetupGUI starts LoadEssentials to fetch textures and build the close
 * button, adds a Content component with its own setup coroutine, and attaches a RankingGuiHandler.
 * OnGUI waits for GuiLoadingStep to reach 2, scales and anchors the layout, checks Escape, then
 * draws backdrop, content and close button. Enabling plays the open sound, frees the mouse and
 * notifies handler and content; disabling plays the close sound, releases the mouse, notifies both
 * and then calls Clear.
 */
using Enums;
using Helpers;
using System;
using System.Collections;
using UnityEngine;

namespace PriteLio.RankingGui
{
    public class RankingGui : CnBehaviour
    {
        public RankingGuiHandler RankingGuiHandler;

        /// <summary>
        /// Counts finished setup stages, one from SetupGUI and one from LoadEssentials; OnGUI draws
        /// only once it reaches 2.
        /// </summary>
        public int GuiLoadingStep;

        private DateTime lastExitTime = DateTime.Now; //接收最後發送Exit時間

        public SlicedTexture2D BackgroundTexture;
        public Rect BackgroundRect;

        /// <summary>
        /// Incremented on each Clear.
        /// </summary>
        public int openCount;
        public Texture2D ScreenBackground;

        //======== CLOSE BUTTON ========
        public GUIStyle CloseBtnStyle;
        public Rect CloseBtnRect;
        public CnButton CloseBtn;
        //==============================

        //=========== CONTENT ==========
        public Content Content;

        public void SetupHandler()
        {
            RankingGuiHandler = CnComponentManager.AddCnComponent<RankingGuiHandler>(GameObject);
            RankingGuiHandler.RankingGui = this;
        }

        /// <summary>
        /// Content's setup coroutine does not add to GuiLoadingStep, so only SetupGUI and
        /// LoadEssentials gate drawing.
        /// </summary>
        public void SetupGUI()
        {
            Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

            Content = CnComponentManager.AddCnComponent<Content>(GameObject);
            Content.RankingGui = this;
            Cached.MonoBehaviour.StartCoroutine(Content.SetupGUIContent());

            SetupHandler();

            GuiLoadingStep += 1;
        }

        private IEnumerator LoadEssentials()
        {
            // Polls every half second until asset bundles are ready, then loads textures and
            // builds the close button.
            while (!Cached.BundlesReady)
                yield return new WaitForSeconds(.5f);

            BackgroundTexture = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/PlayerInspectFrame_Background_f.png", typeof(Texture2D)) as Texture2D, 34f, 54f, 53f, 85f);
            
            ScreenBackground = AssetLoader.LoadCustom("FFRGui/Common/panelback_4.png", typeof(Texture2D)) as Texture2D;

            //======== CLOSE BUTTON ========
            CloseBtnRect = new Rect(862f, 36.40002f, 28f, 28f);

            CloseBtnStyle = CachedElements.Buttons.CreateButtonStyle("564480", "FFRGui/Main/close_normal.png", "FFRGui/Main/close_over.png", "FFRGui/Main/close_over.png", 0,
                                            new Color(1f, 1f, 1f), new Color(1f, 1f, 1f),
                                            new Color(1f, 1f, 1f), new Color(1f, 1f, 1f),
                                            new Color(1f, 1f, 1f), new Color(1f, 1f, 1f),
                                            TextAnchor.MiddleCenter, new RectOffset());

            // The empty rect is unused for placement; CloseBtnRect is passed at draw time.
            CloseBtn = new CnButton(CloseBtnStyle, new Rect(0, 0, 0, 0), CnButton.PressEffect.Down, "");

            GuiLoadingStep += 1;
            yield return null;
        }

        public override void Start()
        {
            Content.OnGUIContentStart();
        }

        public override void OnGUI()
        {
            if (GuiLoadingStep < 2) return;

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            // Escape is checked before drawing, so the window may hide during this pass.
            ExitGUI();
            GUI.depth = 9;

            Rect GuiRect = GUIAnchorUtility.AnchorRect(new Rect(71f, 20f, 898.3445f, 695f), GUIAnchor.Center);

            GUI.DrawTexture(GUIAnchorUtility.FullScreenRect(), ScreenBackground);
            BackgroundTexture.Draw(GuiRect, GUI.color);

            //======== CONTENT RENDER ==========
            Content.Render();

            // Inside this group CloseBtnRect is relative to GuiRect, while Content draws outside
            // it.
            GUI.BeginGroup(GuiRect);
            //======== CLOSE BUTTON RENDER ========
            CloseBtn.Draw(CloseBtnRect);

            GUI.EndGroup();
        }

        public override void OnGUIEnable()
        {
            SoundUtil.Playsound("Open_Screen");
            GuiHelper.SetMouseFree();

            RankingGuiHandler.OnHandlerEnable();
            Content.OnGUIContentEnable();
        }

        public override void OnGUIDisable()
        {
            SoundUtil.Playsound("Close_Screen");
            GuiHelper.SetMouseFree(false);

            RankingGuiHandler.OnHandlerDisable();
            Content.OnGUIContentDisable();

            Clear();
        }

        public void ExitGUI()
        { 
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
            {
                DateTime timeNow = System.DateTime.Now;
                // Escape does nothing here while a system popup is shown.
                if (!cnSystemMessageManager.IsSysPopUp())
                {
                    // Presses within 0.025 s of the last handled one are ignored; the timestamp
                    // updates only for handled presses.
                    if ((timeNow - lastExitTime).TotalSeconds >= 0.025f)
                    {
                        CnEvent clsEvent = new CnEvent(11, 13);
                        CnEvent.SendEvent(clsEvent);
                        // The screen closes only when the close event found no popup to close (0),
                        // as in the other windows.
                        if ((int)clsEvent[0] == 0)
                        {
                            GuiHelper.ShowGUI(this, false);
                        }
                        lastExitTime = timeNow;
                    }
                }
            }
        }

        public void Clear()
        {
            Content.Clear();

            openCount++;
            // Any count modulo 1 is 0, so garbage collection runs on every Clear.
            if (openCount % 1 == 0)
                DongLoader.GabageCollect();
        }
    }
}
