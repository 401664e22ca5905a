/*
 * Draws the player inspect window's equipment, nanos and cards tab buttons, and hands the rest of
 * each frame and the lifecycle calls to a MenuHandler it creates. The SetupGUIContent coroutine
 * waits for bundles, builds styles, buttons and rects, then calls SetupHandler. Each of these two
 * stages increments GuiLoadingStep, so it reaches 2 only once both are done. Enable, disable,
 * Render and Clear return early until then.
 */
using System.Collections;
using UnityEngine;
using Enums;

namespace PriteLio.PlayerInspectGui
{
    public class Menu : CnBehaviour, IGuiContent
    {
        // variables
        public PlayerInspectGui PlayerInspectGui;
        public MenuHandler MenuHandler;

        /// <summary>
        /// Setup progress: 0 at first, 1 once styles and rects exist, 2 once MenuHandler is
        /// attached and wired.
        /// </summary>
        public int GuiLoadingStep = 0;

        public bool CanRender { get; set; } = true;

        // content ui
        public GUIStyle EquipmentTabStyle;
        public CnButton EquipmentTab;
        public Rect EquipmentTabRect;

        public GUIStyle NanosTabStyle;
        public CnButton NanosTab;
        public Rect NanosTabRect;

        public GUIStyle CardsTabStyle;
        public CnButton CardsTab;
        public Rect CardsTabRect;


        /* ################## SETUP ################## */
        public void SetupHandler()
        {
            // The handler goes on this same GameObject, and both back-references are set before
            // the step count reaches 2.
            MenuHandler = CnComponentManager.AddCnComponent<MenuHandler>(GameObject, GUIType.None);

            MenuHandler.PlayerInspectGui = PlayerInspectGui;
            MenuHandler.Menu = this;

            GuiLoadingStep++;
        }

        public IEnumerator SetupGUIContent()
        {
            // Polls every half second until bundles are ready, before any style below is built.
            while (!Cached.BundlesReady)
                yield return new WaitForSeconds(0.5f);

            // Equipment uses the tabbtn_0 images and shifts its text by -26.77 horizontally, while
            // nanos and cards share the tabbtn_1 images with no shift.
            EquipmentTabStyle = CachedElements.Buttons.CreateButtonStyle("PlayerInspectGui57912", "FFRGui/Tabs/tabbtn_0_n.png", "FFRGui/Tabs/tabbtn_0_h.png", "FFRGui/Tabs/tabbtn_0_a.png", 10, new Color(1f, 1f, 1f, 1f), new Color(0.003921569f, 0.2f, 0.3411765f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(-26.77f, 3.18f, 0, 0)));
            EquipmentTab = new CnButton(EquipmentTabStyle, new Rect(0, 0, 0, 0), CnButton.PressEffect.Scale, "Tab_Click01");

            NanosTabStyle = CachedElements.Buttons.CreateButtonStyle("PlayerInspectGui54078", "FFRGui/Tabs/tabbtn_1_n.png", "FFRGui/Tabs/tabbtn_1_h.png", "FFRGui/Tabs/tabbtn_1_a.png", 10, new Color(1f, 1f, 1f, 1f), new Color(0f, 0.1960784f, 0.3411765f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 3.18f, 0, 0)));
            NanosTab = new CnButton(NanosTabStyle, new Rect(0, 0, 0, 0), CnButton.PressEffect.Scale, "Tab_Click01");

            CardsTabStyle = CachedElements.Buttons.CreateButtonStyle("PlayerInspectGui-5734", "FFRGui/Tabs/tabbtn_1_n.png", "FFRGui/Tabs/tabbtn_1_h.png", "FFRGui/Tabs/tabbtn_1_a.png", 10, new Color(1f, 1f, 1f, 1f), new Color(0f, 0.1960784f, 0.3411765f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 3.18f, 0, 0)));
            CardsTab = new CnButton(CardsTabStyle, new Rect(0, 0, 0, 0), CnButton.PressEffect.Scale, "Tab_Click01");

            // Rects are relative to the group Render opens. Each tab is 156 wide, so equipment
            // spans 19.1 to 175.1 and overlaps nanos from 152.1, and nanos ends at 308.1, past
            // cards' start at 293.6.
            EquipmentTabRect = new Rect(19.10001f, 40.09241f, 156, 33f);
            NanosTabRect = new Rect(152.1f, 40.09241f, 156, 33f);
            CardsTabRect = new Rect(293.6f, 40.09241f, 156, 33f);

            GuiLoadingStep++;

            SetupHandler();
        }

        public void OnGUIContentStart()
        {
            MenuHandler.OnHandlerStart();
        }

        public void OnGUIContentEnable()
        {
            // Before step 2, MenuHandler may still be null, so nothing is forwarded.
            if (GuiLoadingStep < 2)
                return;

            SetupGUIContent();

            MenuHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2)
                return;

            MenuHandler.OnHandlerDisable();
        }

        /* ################## RENDERING ################## */
        public void Render()
        {
            // Both checks return before the group is opened, so no EndGroup is left unmatched.
            if (GuiLoadingStep < 2)
                return;
            if (!CanRender)
                return;

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            // Opens a 625 by 705 group placed by AnchorRect at the centre anchor. The tabs and the
            // handler draw relative to its top left until EndGroup.
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(202, 32, 625, 705), GUIAnchor.Center), "");

            // IMGUI paints in call order, so where tabs overlap, nanos covers equipment and cards
            // covers nanos.
            EquipmentTab.Draw(EquipmentTabRect, "EQUIPMENT");
            NanosTab.Draw(NanosTabRect, "NANOS");
            CardsTab.Draw(CardsTabRect, "CARDS");

            MenuHandler.RenderHandler();

            GUI.EndGroup();
        }

        public void Clear()
        {
            if (GuiLoadingStep < 2)
                return;

            MenuHandler.ClearHandler();
        }
    }
}
