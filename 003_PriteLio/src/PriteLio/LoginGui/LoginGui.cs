/*
 * Builds and runs the login screen, which has three content panels (login, register and news) and
 * a handler. SetupGUI attaches each panel and starts its setup coroutine, and it also starts
 * LoadEssentials, which waits for asset bundles before loading the background texture.
 * GuiLoadingStep counts these two finished steps, and OnGUI draws nothing until both are done.
 * Enable, disable and render calls are passed on to the three panels in a fixed order. Disabling
 * the screen also clears the panels and forces a garbage collection.
 */
using Helpers;
using System;
using System.Collections;
using UnityEngine;

namespace PriteLio.LoginGui
{
    //Login screen with its login, register and news panels.
    public class LoginGui : CnBehaviour
    {
        public LoginGuiHandler LoginGuiHandler;

        /// <summary>
        /// Goes up by one at the end of SetupGUI and by one when LoadEssentials finishes, so 2
        /// means both are done.
        /// </summary>
        public int GuiLoadingStep = 0;
        public SlicedTexture2D BackgroundTexture;
        public Rect BackgroundRect;

        /// <summary>
        /// Time of the last Escape press that was handled, used to ignore a repeat within 0.025
        /// seconds.
        /// </summary>
        private DateTime lastExitTime = DateTime.Now;
        /// <summary>
        /// Counts Clear calls, which means it counts how many times the screen has been disabled.
        /// </summary>
        public int openCount = 0;

        public LoginContent LoginContent;
        public RegisterContent RegisterContent;
        public NewsContent NewsContent;

        public void SetupHandler()
        {
            LoginGuiHandler = CnComponentManager.AddCnComponent<LoginGuiHandler>(GameObject, Enums.GUIType.None);
            LoginGuiHandler.LoginGui = this;
        }

        public void SetupGUI()
        {
            // Runs alongside the panel setup coroutines, and its result is only waited on through
            // GuiLoadingStep.
            Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

            LoginContent = CnComponentManager.AddCnComponent<LoginContent>(GameObject, Enums.GUIType.None);
            LoginContent.LoginGui = this;
            Cached.MonoBehaviour.StartCoroutine(LoginContent.SetupGUIContent());

            RegisterContent = CnComponentManager.AddCnComponent<RegisterContent>(GameObject, Enums.GUIType.None);
            RegisterContent.LoginGui = this;
            Cached.MonoBehaviour.StartCoroutine(RegisterContent.SetupGUIContent());

            NewsContent = CnComponentManager.AddCnComponent<NewsContent>(GameObject, Enums.GUIType.None);
            NewsContent.LoginGui = this;
            Cached.MonoBehaviour.StartCoroutine(NewsContent.SetupGUIContent());

            SetupHandler();

            GuiLoadingStep++;
        }

        IEnumerator LoadEssentials()
        {
            // Checks every half second until the bundles are ready, so the background is never
            // loaded before its bundle is available.
            while (!Cached.BundlesReady)
            {
                yield return new WaitForSeconds(0.5f);
            }

            BackgroundTexture = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/empty.png", typeof(Texture2D), true, true) as Texture2D, 0, 0, 0, 0);

            GuiLoadingStep++;

            yield return null;
        }

        /// <summary>
        /// SetupGUI must have run first, because the three panel fields are used here without a
        /// null check.
        /// </summary>
        public override void Start()
        {
            LoginContent.OnGUIContentStart();
            RegisterContent.OnGUIContentStart();
            NewsContent.OnGUIContentStart();
        }

        public override void OnGUI()
        {
            // Nothing is drawn while either the setup or the background loading is still pending.
            if (GuiLoadingStep < 2) return;

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            ExitGUI();

            GUI.depth = 6;

            // Later calls draw on top of earlier ones, so News is drawn over Register, and
            // Register over Login.
            LoginContent.Render();
            RegisterContent.Render();
            NewsContent.Render();
        }

        public override void OnGUIEnable()
        {
            SoundUtil.Playsound("Open_Screen");
            GuiHelper.SetMouseFree(true);

            LoginGuiHandler.OnHandlerEnable();

            LoginContent.OnGUIContentEnable();
            RegisterContent.OnGUIContentEnable();
            NewsContent.OnGUIContentEnable();
        }

        public override void OnGUIDisable()
        {
            SoundUtil.Playsound("Close_Screen");
            GuiHelper.SetMouseFree(false);

            LoginGuiHandler.OnHandlerDisable();

            LoginContent.OnGUIContentDisable();
            RegisterContent.OnGUIContentDisable();
            NewsContent.OnGUIContentDisable();

            // Runs after the panels have been disabled, so their Clear calls see them already
            // inactive.
            Clear();
        }

        public void ExitGUI()
        {
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
            {
                DateTime currentTime = DateTime.Now;

                if (!cnSystemMessageManager.IsSysPopUp())
                {
                    TimeSpan diff = currentTime - lastExitTime;

                    // A second Escape within 0.025 seconds of the last handled one is ignored, and
                    // lastExitTime does not change.
                    if (diff.TotalSeconds >= 0.025f)
                    {
                        var CnEvent = new CnEvent((int)CnAPP.Component.TitleScreen, (int)CnAPP.Event.CheckLogon);
                        CnEvent.SendEvent(CnEvent);
                        // The screen hides only when the event's first result is 0, and otherwise
                        // it stays open.
                        if ((int)CnEvent[0] == 0)
                        {
                            GuiHelper.ShowGUI(this, false);
                        }
                        lastExitTime = currentTime;
                    }
                }
            }
        }

        public void Clear()
        {
            LoginContent.Clear();
            RegisterContent.Clear();
            NewsContent.Clear();

            openCount++;

            // Any integer modulo 1 is 0, so this collects garbage on every Clear.
            if (openCount % 1 == 0)
            {
                DongLoader.GabageCollect();
            }
        }
    }
}
