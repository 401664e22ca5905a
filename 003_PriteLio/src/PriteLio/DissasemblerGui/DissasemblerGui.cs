/*
 * Builds and runs the disassembler window. SetupGUI starts a coroutine that waits for asset
 * bundles and loads the background, creates Content and starts its setup coroutine, then creates
 * the handler; each path adds one to GuiLoadingStep, and OnGUI draws Content only once the step
 * reaches 2. Enabling and disabling play sounds, free or lock the mouse, and notify the handler
 * and Content, and disabling also clears. The exit key sends an event and hides the window when
 * the event's first value comes back as 0.
 */
using System;
using System.Collections;

using UnityEngine;

using Enums;
using Helpers;
using Models;




namespace PriteLio.DissasemblerGui
{
    public class DissasemblerGui : CnBehaviour
    {
        public DissasemblerGuiHandler DissasemblerGuiHandler;
        /// <summary>
        /// Incremented once by SetupGUI and once by LoadEssentials, in either order; rendering
        /// needs both, i.e. 2.
        /// </summary>
        public int GuiLoadingStep;
        public SlicedTexture2D BackgroundTexture;
        public Rect BackgroundRect;
        /// <summary>
        /// Counts Clear calls; every fifth one triggers a garbage collect.
        /// </summary>
        public int openCount;
        public Content Content;
        /// <summary>
        /// Starts at creation time, so an exit press within 0.025 s of creation is ignored.
        /// </summary>
        private DateTime lastExitTime = DateTime.Now;

        public void SetupHandler()
        {
            this.DissasemblerGuiHandler = CnComponentManager.AddCnComponent<DissasemblerGuiHandler>(GameObject, GUIType.None);
            this.DissasemblerGuiHandler.DissasemblerGui = this;
        }

        public void SetupGUI() {
            // Start background resources
            Cached.MonoBehaviour.StartCoroutine(LoadEssentials());
            // Setup Content
            this.Content = CnComponentManager.AddCnComponent<Content>(GameObject, GUIType.None);
            this.Content.DissasemblerGui = this;
            Cached.MonoBehaviour.StartCoroutine(this.Content.SetupGUIContent());
            // Setup Handler
            this.SetupHandler();
            this.GuiLoadingStep++;
        }

        private IEnumerator LoadEssentials()
        {
            // Polls every half second until the bundles are ready.
            while (!Cached.BundlesReady)
            {
                yield return new WaitForSeconds(.5f);
            }
            this.BackgroundTexture = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/empty.png", typeof(Texture2D), true, true) as Texture2D, 0, 0, 0, 0);
            this.GuiLoadingStep++;
            yield return null;
        }

        public override void Start()
        {
            this.Content.OnGUIContentStart();
        }

        public override void OnGUI()
        {
            // Check if the dissasmbler is ready to rendered
            if (GuiLoadingStep < 2)
                return;

            // Setup the inventory UI scaling with the right anchor point
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            // Process Keyboard Keys
            ExitGUI();

            // Process GUI Rendering
            GUI.depth = 9;
            this.Content.Render();
        }

        public override void OnGUIEnable() {
            SoundUtil.Playsound("Open_Screen");
            GuiHelper.SetMouseFree(true);
            this.DissasemblerGuiHandler.OnHandlerEnable();
            this.Content.OnGUIContentEnable();
        }

        public override void OnGUIDisable() {
            SoundUtil.Playsound("Close_Screen");
            GuiHelper.SetMouseFree(false);
            this.DissasemblerGuiHandler.OnHandlerDisable();
            this.Content.OnGUIContentDisable();
            this.Clear();
        }

        public void ExitGUI()
        {
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Exit))
            {
                // debounce so repeated ESC presses don't send repeated close events
                DateTime now = DateTime.Now;
                bool isPopUpped = cnSystemMessageManager.IsSysPopUp();
                // Ignored while a system popup is open or within 0.025 s of the last accepted
                // press.
                if (!isPopUpped && (now - lastExitTime).TotalSeconds >= 0.025f)
                {
                    CnEvent eventToBeSent = new CnEvent(11 , 13);
                    CnEvent.SendEvent(eventToBeSent);
                    // The window is hidden only when the sent event's first value is 0.
                    if ((int)eventToBeSent[0] == 0)
                    {
                        Helpers.GuiHelper.ShowGUI(this, false);
                    }
                    lastExitTime = now;
                }
            }
        }

        public void Clear()
        {
            this.Content.Clear();
            openCount++;
            // Collects on the 5th, 10th, 15th… clear.
            if(openCount % 5 == 0) DongLoader.GabageCollect();
        }
    }
}
