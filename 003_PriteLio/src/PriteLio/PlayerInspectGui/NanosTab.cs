/*
 * Draws the nanos panel of the player inspect window as a background texture, handing the rest of
 * the drawing and the lifecycle calls to a NanosTabHandler it creates. The SetupGUIContent
 * coroutine waits for bundles, loads the texture and sets the rects, then attaches the handler.
 * Each stage increments GuiLoadingStep, and reaching 2 unlocks the guarded methods.
 */
using System.Collections;
using UnityEngine;
using Enums;

namespace PriteLio.PlayerInspectGui
{
    public class NanosTab : CnBehaviour, IGuiContent
    {
        // variables
        public PlayerInspectGui PlayerInspectGui;
        public NanosTabHandler NanosTabHandler;

        public int GuiLoadingStep = 0;

        public bool CanRender { get; set; } = true;
        // content ui
        public Texture2D tabBackground;
        public Rect tabBackgroundRect;
        public Rect nanosListContentRect;

        /* ################## SETUP ################## */
        public void SetupHandler()
        {
            NanosTabHandler = CnComponentManager.AddCnComponent<NanosTabHandler>(GameObject, GUIType.None);

            NanosTabHandler.PlayerInspectGui = PlayerInspectGui;
            NanosTabHandler.NanosTab = this;

            GuiLoadingStep++;
        }

        public IEnumerator SetupGUIContent()
        {
            while (!Cached.BundlesReady)
                yield return new WaitForSeconds(0.5f);

            tabBackground = AssetLoader.LoadCustom("FFRGui/PlayerInspectFrame/PlayerInspectFrame_NanosPanel.png", typeof(Texture2D), true, true) as Texture2D;
            // Sized to the 625 by 705 group Render opens, offset by 0.15 and 0.5.
            tabBackgroundRect = new Rect(0.15002441f, 0.5f, 625f, 705f);

            // Spans from about (12.27, 79.20) to (576.21, 672.89) inside that group.
            nanosListContentRect = new Rect(12.2738f, 79.20361f, 563.933f, 593.6897f);

            GuiLoadingStep++;

            SetupHandler();
        }

        public void OnGUIContentStart()
        {
            NanosTabHandler.OnHandlerStart();
        }

        public void OnGUIContentEnable()
        {
            // Before step 2, NanosTabHandler may still be null.
            if (GuiLoadingStep < 2)
                return;

            SetupGUIContent();

            NanosTabHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2)
                return;

            NanosTabHandler.OnHandlerDisable();
        }

        /* ################## RENDERING ################## */

        public void Render()
        {
            if (GuiLoadingStep < 2)
                return;
            if (!CanRender)
                return;

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(202, 32, 625, 705), GUIAnchor.Center), "");

            // The background is drawn first so the handler's output lands on top of it.
            GUI.DrawTexture(tabBackgroundRect, tabBackground);

            NanosTabHandler.RenderHandler();

            GUI.EndGroup();
        }

        public void Clear()
        {
            if (GuiLoadingStep < 2)
                return;

            NanosTabHandler.ClearHandler();
        }
    }
}
