/*
 * Holds back references to TestGui and FirstContent, set by FirstContent.SetupHandler; the render,
 * clear, enable and disable hooks FirstContent forwards to have empty bodies.
 */
using UnityEngine;

namespace PriteLio.TestGui
{
    public class FirstContentHandler : CnBehaviour
    {
        #region [Fields & Properties]
        public TestGui TestGui;
        public FirstContent FirstContent;
        #endregion

        #region [Handlers]
        public void RenderHandler()
        {

        }

        public void ClearHandler()
        {
            
        }

        public void OnHandlerEnable()
        {
            
        }

        public void OnHandlerDisable()
        {
            
        }
        #endregion
    }
}
