/*
 * Builds and shows the player-inspect window. It adds four tab components and a handler, and loads
 * the frame art in a coroutine. Drawing waits until GuiLoadingStep reaches 2. SetupGUI and
 * LoadEssentials each add one step, in either order. Enabling and disabling the window is passed
 * on to the handler and every tab. Disabling it also clears the tabs, and every fifth close
 * triggers a collection.
 */
using System;
using System.Collections;
using Helpers;
using UnityEngine;

namespace PriteLio.PlayerInspectGui
{
    public class PlayerInspectGui : CnBehaviour
    {
        /// <summary>
        /// Used by ExitGUI to ignore Escape presses that arrive within 0.025 seconds of the
        /// previous handled one.
        /// </summary>
        private DateTime lastExitTime = DateTime.Now;

        public PlayerInspectGuiHandler PlayerInspectGuiHandler;

        /// <summary>
        /// Counts finished setup stages. OnGUI draws nothing until both SetupGUI and LoadEssentials
        /// have added their step.
        /// </summary>
        public int GuiLoadingStep;

        public SlicedTexture2D BackgroundTexture;

        public Rect BackgroundRect;

        /// <summary>
        /// Counts calls to Clear, that is, window closes, so that every fifth one can trigger
        /// DongLoader.GabageCollect.
        /// </summary>
        public int openCount;

        public Texture2D ScreenBackground;

        public GUIStyle CloseBtnStyle;

        public Rect CloseBtnRect;

        public CnButton CloseBtn;

        public CardsTab CardsTab;

        public NanosTab NanosTab;

        public EquipmentTab EquipmentTab;

        public Menu Menu;

        public void SetupHandler()
        {
            PlayerInspectGuiHandler = CnComponentManager.AddCnComponent<PlayerInspectGuiHandler>(base.GameObject, Enums.GUIType.None);
            // Gives the handler its link back to this window. The handler uses it for the close
            // button and the tabs.
            this.PlayerInspectGuiHandler.PlayerInspectGui = this;
        }

        public void SetupGUI()
        {
            // The asset coroutine runs alongside the tab setup coroutines. Completion is signalled
            // only through GuiLoadingStep.
            Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

            CardsTab = CnComponentManager.AddCnComponent<CardsTab>(base.GameObject, Enums.GUIType.None);
            this.CardsTab.PlayerInspectGui = this;
            Cached.MonoBehaviour.StartCoroutine(this.CardsTab.SetupGUIContent());

            NanosTab = CnComponentManager.AddCnComponent<NanosTab>(base.GameObject, Enums.GUIType.None);
            this.NanosTab.PlayerInspectGui = this;
            Cached.MonoBehaviour.StartCoroutine(this.NanosTab.SetupGUIContent());

            EquipmentTab = CnComponentManager.AddCnComponent<EquipmentTab>(base.GameObject, Enums.GUIType.None);
            this.EquipmentTab.PlayerInspectGui = this;
            Cached.MonoBehaviour.StartCoroutine(this.EquipmentTab.SetupGUIContent());

            Menu = CnComponentManager.AddCnComponent<Menu>(base.GameObject, Enums.GUIType.None);
            this.Menu.PlayerInspectGui = this;
            Cached.MonoBehaviour.StartCoroutine(this.Menu.SetupGUIContent());

            SetupHandler();

            GuiLoadingStep++;
        }

        /// <summary>
        /// Polls every half second until the asset bundles are ready, then loads the backgrounds
        /// and builds the close button.
        /// </summary>
        private IEnumerator LoadEssentials()
        {
            while (!Cached.BundlesReady)
            {
                yield return new WaitForSeconds(0.5f);
            }
            BackgroundTexture = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/PlayerInspectFrame/PlayerInspectFrame_Background.png", typeof(Texture2D), true, true) as Texture2D, 0f, 0f, 0f, 0f);
            ScreenBackground = AssetLoader.LoadCustom("FFRGui/Common/panelback_4.png", typeof(Texture2D), true, true) as Texture2D;
            CloseBtnRect = new Rect(587.7f, 35.79999f, 28f, 28f);
            CloseBtnStyle = CachedElements.Buttons.CreateButtonStyle("59390", "FFRGui/Main/close_normal.png", "FFRGui/Main/close_over.png", "FFRGui/Main/close_over.png", 0, new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, new RectOffset());
            // The button's own rect is left empty because OnGUI passes CloseBtnRect to Draw each
            // frame.
            CloseBtn = new CnButton(CloseBtnStyle, new Rect(0f, 0f, 0f, 0f), CnButton.PressEffect.Down, "");
            GuiLoadingStep++;
            yield return null;
        }

        public override void Start()
        {
            // Every tab field must already be set by SetupGUI before Start runs.
            this.CardsTab.OnGUIContentStart();
            this.NanosTab.OnGUIContentStart();
            this.EquipmentTab.OnGUIContentStart();
            this.Menu.OnGUIContentStart();
        }

        public override void OnGUI()
        {
            if (GuiLoadingStep >= 2)
            {
                Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
                // Escape is checked before drawing, so a press can hide the window in the same
                // frame.
                ExitGUI();
                GUI.depth = 6;
                Rect positionRect = GUIAnchorUtility.AnchorRect(new Rect(202f, 32f, 625f, 705f), GUIAnchor.Center);
                // The full-screen backdrop is drawn first, then the frame, then the tabs over it.
                GUI.DrawTexture(GUIAnchorUtility.FullScreenRect(), ScreenBackground);
                BackgroundTexture.Draw(positionRect, GUI.color);
                this.CardsTab.Render();
                this.NanosTab.Render();
                this.EquipmentTab.Render();
                this.Menu.Render();
                // The close button is drawn inside a group at the frame's position, so
                // CloseBtnRect is relative to the frame's top-left corner.
                GUI.BeginGroup(positionRect);
                CloseBtn.Draw(CloseBtnRect, "");
                GUI.EndGroup();
            }
        }

        public override void OnGUIEnable()
        {
            SoundUtil.Playsound("Open_Screen");
            GuiHelper.SetMouseFree(true);
            this.PlayerInspectGuiHandler.OnHandlerEnable();
            this.CardsTab.OnGUIContentEnable();
            this.NanosTab.OnGUIContentEnable();
            this.EquipmentTab.OnGUIContentEnable();
            this.Menu.OnGUIContentEnable();
        }

        public override void OnGUIDisable()
        {
            SoundUtil.Playsound("Close_Screen");
            GuiHelper.SetMouseFree(false);
            this.PlayerInspectGuiHandler.OnHandlerDisable();
            this.CardsTab.OnGUIContentDisable();
            this.NanosTab.OnGUIContentDisable();
            this.EquipmentTab.OnGUIContentDisable();
            this.Menu.OnGUIContentDisable();
            Clear();
        }

        public void ExitGUI()
        {
            if (!ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Esc))
            {
                return;
            }
            DateTime now = DateTime.Now;
            // Escape is ignored while a system popup is shown, and when it repeats within 0.025
            // seconds.
            if (!cnSystemMessageManager.IsSysPopUp() && !((now - this.lastExitTime).TotalSeconds < 0.025000000372529030))
            {
                CnEvent cnEvent = new CnEvent(11, 13);
                CnEvent.SendEvent(cnEvent);
                // The window hides only when the event's first reply value is 0. The exit time is
                // recorded either way.
                if ((int)cnEvent[0] == 0)
                {
                    GuiHelper.ShowGUI(this, false);
                }
                this.lastExitTime = now;
            }
        }

        public void Clear()
        {
            this.CardsTab.Clear();
            this.NanosTab.Clear();
            this.EquipmentTab.Clear();
            this.Menu.Clear();
            this.openCount++;
            // A collection runs on the 5th, 10th, 15th and later closes, not on each one.
            if (this.openCount % 5 == 0)
            {
                DongLoader.GabageCollect();
            }
        }
    }
}
