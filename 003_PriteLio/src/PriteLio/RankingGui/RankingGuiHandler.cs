/*
 * Hooks the ranking window's close button so a click hides the window; its other lifecycle methods
 * are empty.
 */
using Enums;
using Helpers;

namespace PriteLio.RankingGui
{
    public class RankingGuiHandler : CnBehaviour
    {
        public RankingGui RankingGui;

        public override void Start()
        {
            RankingGui.CloseBtn.OnClicked(delegate () { GuiHelper.ShowGUI(RankingGui, false); });
        }

        public void OnHandlerStart()
        { }

        public void OnHandlerEnable()
        { }

        public void OnHandlerDisable()
        { }

        public void RenderHandler()
        { }

        public void ClearHandler()
        { }
    }
}
