/*
 * Wires the window's close button so a click hides the window; the remaining lifecycle hooks have
 * empty bodies.
 */
using Helpers;
using UnityEngine;

namespace PriteLio.AttendanceEventGui
{
  //------------------------------------------------------------
  //------------------------------------------------------------
  public class AttendanceEventGuiHandler : CnBehaviour
  {
    public AttendanceEventGui AttendanceEventGui;

    //------------------------------------------------------------
    //------------------------------------------------------------
    public override void Start()
    {
      // Uses the back-reference that SetupHandler assigns immediately after adding this component.
      // The click then calls ShowGUI with false, taking the same hiding path that the Escape key
      // uses in ExitGUI.
      AttendanceEventGui.CloseBtn.OnClicked(()=>
        {
          GuiHelper.ShowGUI(AttendanceEventGui, false);
        });
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void OnHandlerStart()
    {
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void OnHandlerEnable()
    {
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void OnHandlerDisable()
    {
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void RenderHandler()
    {
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void ClearHandler()
    {
    }
  }
}
