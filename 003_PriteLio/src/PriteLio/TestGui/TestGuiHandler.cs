/*
 * Attached by TestGui.SetupHandler, which sets its TestGui reference; Start and the enable,
 * disable, render and clear hooks are empty, and TestGui never calls the hooks.
 */
using UnityEngine;

namespace PriteLio.TestGui
{
    public class TestGuiHandler : CnBehaviour
    {
        #region [Fields & Properties]
        public TestGui TestGui;
        #endregion

        #region [MainHandler]
        public override void Start()
        {
            
        }
        #endregion

        #region [Handlers]
        public void OnHandlerEnable()
        {
            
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
        #endregion
    }
}
