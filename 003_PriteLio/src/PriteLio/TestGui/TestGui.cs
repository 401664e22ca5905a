/*
 * Hosts the test window. SetupGUI starts a loading coroutine, adds FirstContent and starts its
 * setup, and adds a TestGuiHandler. OnGUI then draws the panel once GuiLoadingStep reaches 2.
 * Opening plays a sound, frees the mouse and counts an active input GUI; closing reverses these
 * and clears the content. Tab closes the window through ExitGUI.
 */
using System;
using System.Collections;
using PriteLio.TestGui;
using UnityEngine;

namespace PriteLio.TestGui
{
    public class TestGui : CnBehaviour
    {
        #region [Fields & Properties]

        /// <summary>
        /// Time of the last Tab press that got past the debounce in ExitGUI.
        /// </summary>
        private DateTime lastExitTime = DateTime.Now;
        public TestGuiHandler TestGuiHandler;
        public int GuiLoadingStep = 0;

        #region [GUI]
        public SlicedTexture2D BackgroundTexture;
        public Rect BackgroundRect;
        public FirstContent FirstContent;
        #endregion

        #endregion

        #region [Setup]
        public void SetupHandler()
        {
            TestGuiHandler = CnComponentManager.AddCnComponent<TestGuiHandler>(
               this.GameObject, Enums.GUIType.None);
            TestGuiHandler.TestGui = this;
        }

        public void SetupGUI()
        {
            // StartCoroutine runs LoadEssentials up to its first yield at once, so its increment
            // plus the one at the end leave the step at 2 when SetupGUI returns. FirstContent
            // keeps its own step and may still be waiting on bundles.
            Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

            FirstContent = CnComponentManager.AddCnComponent<FirstContent>(this.GameObject, Enums.GUIType.None);
            FirstContent.TestGui = this;
            Cached.MonoBehaviour.StartCoroutine(FirstContent.SetupGUIContent());

            SetupHandler();

            GuiLoadingStep++;
        }
        #endregion

        private IEnumerator LoadEssentials()
        {
            GuiLoadingStep++;
            yield return null;
        }

        public override void Start()
        {
        }

        public override void OnGUI()
        {
            // Skips drawing until SetupGUI has run.
            if (GuiLoadingStep < 2) { return; }
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            ExitGUI();

            GUI.depth = 8;
            GUIAnchorUtility.AnchorRect(new Rect(16, 241.0f, 445.2537f, 286.8462f), GUIAnchor.MiddleLeft);

            GUIAnchorUtility.FullScreenRect();
            FirstContent.Render();
        }

        public override void OnGUIEnable()
        {
            SoundUtil.Playsound("Open_Screen");
            Cached.ActiveInputGUICount++;
            Helpers.GuiHelper.SetMouseFree(true);
            FirstContent.OnGUIContentEnable();
        }

        public override void OnGUIDisable()
        {
            SoundUtil.Playsound("Close_Screen");
            Helpers.GuiHelper.SetMouseFree(false);
            FirstContent.OnGUIContentDisable();
            Clear();
            // Balances the increment made in OnGUIEnable.
            Cached.ActiveInputGUICount--;
            Cached.AnyInputActive = false;
        }

        public void ExitGUI()
        {
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Tab))
            {
                DateTime newTime = DateTime.Now;
                // An open system popup takes the Tab press, and lastExitTime stays unchanged.
                if (cnSystemMessageManager.IsSysPopUp())
                    return;
                // Ignores presses within 0.025 seconds of the last accepted one. Event (11, 13) is
                // sent and the window hides only if slot 0 returns 0, while the debounce time
                // updates either way.
                if ((newTime - lastExitTime).TotalSeconds >= 0.025000000372529030)
                {
                    CnEvent windowEvent = new CnEvent(11, 13);
                    CnEvent.SendEvent(windowEvent);
                    if ((int)windowEvent[0] == 0)
                    {
                        Helpers.GuiHelper.ShowGUI(this, false);
                    }
                    lastExitTime = newTime;
                }
            }
        }

        public void Clear()
        {
            FirstContent.Clear();
        }
    }
}
