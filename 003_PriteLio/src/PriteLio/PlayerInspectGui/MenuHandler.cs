/*
 * Turns the Menu's CnButton fields whose names end in "Tab" into tab buttons. Clicking one
 * restyles all the buttons and lets only the matching content draw. Start wires the clicks and
 * opens tab 0, and each later enable resets to tab 0.
 */
using System.Collections.Generic;
using Models;

namespace PriteLio.PlayerInspectGui
{
    public class MenuHandler : CnBehaviour
    {
        public PlayerInspectGui PlayerInspectGui;
        public Menu Menu;

        private Dictionary<int, TabButtonDef> TabButtons = new Dictionary<int, TabButtonDef>();
        public Dictionary<int, IGuiContent> TabContents;
        private bool isInitialized = false;

        /// <summary>
        /// The tab index is a button's position in the full CnButton field list from
        /// ReflectionHelper, not its rank among the "Tab" fields. It must match the TabContents
        /// keys.
        /// </summary>
        private void ShowTab(int tabIndex)
        {
            var tabs = ReflectionHelper.GetFieldsOfType<CnButton>(Menu);

            for (int i = 0; i < tabs.Count; i++)
            {
                var tabBtn = tabs[i].Key;

                if (!tabs[i].Value.EndsWith("Tab")) continue;

                // Local copy keeps the compared index fixed for this button.
                int cI = i;
                // The selected tab shows its active background on normal and hover; the others
                // keep their base looks.
                tabBtn.curStyle.normal.background = tabIndex == cI ? tabBtn.baseStyle.active.background : tabBtn.baseStyle.normal.background;
                tabBtn.curStyle.hover.background = tabIndex == cI ? tabBtn.baseStyle.active.background : tabBtn.baseStyle.hover.background;
                tabBtn.curStyle.hover.textColor = tabIndex == cI ? tabBtn.baseStyle.active.textColor : tabBtn.baseStyle.hover.textColor;

                IGuiContent tC = TabContents[cI];

                if (tC == null) continue;
                tC.CanRender = tabIndex == cI;
            }
            Logger.LogWarning("ShowTab: " + tabIndex);
        }

        private void SetupTabs()
        {
            TabContents = new Dictionary<int, IGuiContent>()
            {
                { 0, PlayerInspectGui.EquipmentTab }, // EquipmentTab is the default tab.
                { 1, PlayerInspectGui.NanosTab },
                { 2, PlayerInspectGui.CardsTab },
            };

            var tabs = ReflectionHelper.GetFieldsOfType<CnButton>(Menu);

            for (int i = 0; i < tabs.Count; i++)
            {
                var tabBtn = tabs[i].Key;

                if (!tabs[i].Value.EndsWith("Tab")) continue;

                // A per-pass copy lets each click lambda keep its own index instead of sharing the
                // loop variable.
                int cI = i;
                tabBtn.OnClicked(() => ShowTab(cI));
            }
        }

        public override void Start()
        {
            SetupTabs();
            ShowTab(0);
            isInitialized = true;
        }

        public void OnHandlerStart()
        {
        }

        public void OnHandlerEnable()
        {
            // Before Start has built TabContents there is nothing to reset.
            if (!isInitialized) return;
            ShowTab(0);
        }

        public void OnHandlerDisable()
        {

        }

        public void RenderHandler()
        {
        }

        public void ClearHandler()
        {
        }
    }
}
