/*
 * Builds a modal window drawn with Unity's immediate-mode GUI. SetupGUI starts a coroutine that
 * loads the frame, backdrop and close-button assets, adds the Content component and starts its own
 * setup coroutine, then attaches the handler. GuiLoadingStep counts readiness: SetupGUI and
 * LoadEssentials each add one, and OnGUI draws nothing until it reaches 2. Each frame OnGUI scales
 * the UI, checks Escape, then draws the backdrop, frame, content and close button. Enabling and
 * disabling play a sound, toggle the free mouse and forward to the handler and Content; disabling
 * also clears the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Enums;
using Helpers;
using Math = System.Math;

namespace PriteLio.AttendanceEventGui
{
  public class AttendanceEventGui : CnBehaviour
  {
    public AttendanceEventGuiHandler AttendanceEventGuiHandler;

    /// <summary>
    /// Readiness counter, not a pass count: it reaches 2 once SetupGUI and LoadEssentials have each
    /// run their increment, in either order.
    /// </summary>
    public int GuiLoadingStep = 0;

    public SlicedTexture2D  BackgroundTexture;
    public Rect             BackgroundRect;

    /// <summary>
    /// Counts Clear calls, which happen on every disable of the window.
    /// </summary>
    public int              openCount = 0;

    public Texture2D ScreenBackground;

    public GUIStyle CloseBtnStyle;
    public Rect CloseBtnRect;
    public CnButton CloseBtn;

    public Content Content;

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void SetupHandler()
    {
      AttendanceEventGuiHandler = CnComponentManager.AddCnComponent<AttendanceEventGuiHandler>(
        GameObject,
        GUIType.None);

      AttendanceEventGuiHandler.AttendanceEventGui = this;
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void SetupGUI()
    {
      // Runs as a coroutine on the shared cached MonoBehaviour, so SetupGUI returns before the
      // assets exist and LoadEssentials may increment GuiLoadingStep later.
      Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

      Content = CnComponentManager.AddCnComponent<Content>(GameObject, GUIType.None);
      Content.AttendanceEventGui = this;

      Cached.MonoBehaviour.StartCoroutine(Content.SetupGUIContent());

      SetupHandler();

      GuiLoadingStep++;
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    IEnumerator LoadEssentials()
    {
      // Polls every half second until Cached.BundlesReady, and only then loads the textures below.
      while (!Cached.BundlesReady)
      {
        yield return new WaitForSeconds(.5f);
      }

      BackgroundTexture = new SlicedTexture2D(
        AssetLoader.LoadCustom("FFRGui/Common/PlayerInspectFrame_Background_f.png", typeof(Texture2D)) as Texture2D, 34f, 54f, 53f, 85f);

      ScreenBackground = AssetLoader.LoadCustom("FFRGui/Common/panelback_4.png", typeof(Texture2D)) as Texture2D;

      // Relative to mainRect, because the button is drawn inside GUI.BeginGroup(mainRect); x 510
      // plus width 28 ends at 538, just inside the frame's 547-wide right edge.
      CloseBtnRect  = new Rect(510f, 34.7f, 28f, 28f);
      CloseBtnStyle = CachedElements.Buttons.CreateButtonStyle("563750",
        "FFRGui/Main/close_normal.png",  // normal
        "FFRGui/Main/close_over.png",    // hover
        "FFRGui/Main/close_over.png",    // pressed
        0,
        new Color(1, 1, 1),
        new Color(1, 1, 1),
        new Color(1, 1, 1),
        new Color(1, 1, 1),
        new Color(1, 1, 1),
        new Color(1, 1, 1));

      // The empty rect is a placeholder: the real position is passed on every Draw call in OnGUI.
      CloseBtn = new CnButton(CloseBtnStyle, new Rect(0, 0, 0, 0), CnButton.PressEffect.Down, "");

      GuiLoadingStep++;

      yield return null;
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public override void Start()
    {
      Content.OnGUIContentStart();
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public override void OnGUI()
    {
      if (GuiLoadingStep < 2) return;

      Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
      ExitGUI();

      GUI.depth = 6;

      // The frame rect is anchored to the screen centre, matching the centre anchor that
      // ApplyUIScale set just above.
      var mainRect = GUIAnchorUtility.AnchorRect(new Rect(255, 75, 547.3787f, 553.8291f), GUIAnchor.Center);

      // The full-screen backdrop is drawn first so the frame, content and button all paint over
      // it.
      GUI.DrawTexture(GUIAnchorUtility.FullScreenRect(), ScreenBackground);

      BackgroundTexture.Draw(mainRect, GUI.color);

      // Content renders outside the group in screen coordinates, and before the close button, so
      // the button ends up on top.
      Content.Render();

      GUI.BeginGroup(mainRect);

      CloseBtn.Draw(CloseBtnRect, "");

      GUI.EndGroup();
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public override void OnGUIEnable()
    {
      SoundUtil.Playsound("Open_Screen");

      GuiHelper.SetMouseFree(true);

      AttendanceEventGuiHandler.OnHandlerEnable();
      Content.OnGUIContentEnable();
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public override void OnGUIDisable()
    {
      SoundUtil.Playsound("Close_Screen");

      GuiHelper.SetMouseFree(false);

      AttendanceEventGuiHandler.OnHandlerDisable();
      Content.OnGUIContentDisable();

      Clear();
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    DateTime lastExitTime = DateTime.Now;
    /// <summary>
    /// Escape closes the window only when no system popup is up, and presses less than 0.025
    /// seconds after the last handled one are ignored.
    /// </summary>
    public void ExitGUI()
    {
      if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
      {
        var currTime = System.DateTime.Now;

        if (!cnSystemMessageManager.IsSysPopUp())
        {
          if ((currTime - lastExitTime).TotalSeconds >= 0.025f)
          {
            // Whoever handles this event writes a result into slot 0 of the same object, which is
            // read back right after sending.
            CnEvent cnevent = new CnEvent(11, 13);
            CnEvent.SendEvent(cnevent);

            // The window hides only when the close event found no popup to close (0), as in the other windows.
            if ((int)cnevent[0] == 0)
            {
              GuiHelper.ShowGUI(this, false);
            }

            // The timestamp moves on every handled press, even one that closed a popup rather than
            // this window.
            lastExitTime = currTime;
          }
        }
      }
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void Clear()
    {
      Content.Clear();

      openCount++;

      // Any count modulo 1 is 0, so this collects garbage on every Clear.
      if (openCount % 1 == 0)
      {
        DongLoader.GabageCollect();
      }
    }
  }
}
