/*
 * Static helpers for the game's immediate-mode GUI: they find and count panels among
 * GameFrame.GameModes, hide and restore them, switch avatar input and cursor lock, style text and
 * measure mouse distance. Panels are reached through the CnComponentProxy on each GameModes
 * object. The HideAllGUI overloads record what they hide in the shared HidedGUIs list, and
 * ShowHidedGUIs later reactivates every entry and empties the list, so each restore follows a
 * hide.
 */
namespace Helpers
{
    using System;
    using System.Collections.Generic;
    using Models;
    using UnityEngine;

    public class GuiHelper
    {
        /// <summary>
        /// Shared by both HideAllGUI overloads, and entries pile up until ShowHidedGUIs clears
        /// them; only active objects are added and hiding deactivates them, so a second hide does
        /// not record the same panel twice.
        /// </summary>
        public static List<CnComponentProxy> HidedGUIs = new List<CnComponentProxy>();
        public static GameFrame gameFrame { get { return GameFrame.Instance(); } }
        public static cnMainGame cnMainGame { get { return global::cnMainGame.Instance(); } }

        public static int GetGUICount(Enums.GUIType guiType)
        {
            // Counts active proxies of the given type, logging each match and the total as
            // warnings; if an exception is thrown, the count reached so far is returned.
            var count = 0;
            try
            {
                for (int i = 0; i < gameFrame.GameModes.Length; i++)
                {
                    var gameObject = gameFrame.GameModes[i];
                    if (gameObject == null) continue;
                    var componentProxy = gameObject.GetComponent(typeof(CnComponentProxy)) as CnComponentProxy;
                    if (componentProxy == null) continue;
                    if (!componentProxy.gameObject.active) continue;
                    if (componentProxy.guiType != guiType) continue;
                    count++;
                    Logger.LogWarning(i.ToString() + " = " + componentProxy.gameObject.name + " GUIType: " + componentProxy.guiType.ToString());
                }
                Logger.LogWarning(string.Format("{0} count: ", guiType) + count);
                return count;
            }
            catch (Exception e) { Logger.LogError("GetGUICount ERR: " + e); }
            return count;
        }
        /// <summary>
        /// Returns the first GameModes object in array order that has a T component, or default(T)
        /// with an error logged when none has one or the scan threw.
        /// </summary>
        public static T GetGUI<T>() where T : CnBehaviour
        {
            try
            {
                for (int i = 0; i < gameFrame.GameModes.Length; i++)
                {
                    var gameObject = gameFrame.GameModes[i];
                    if (gameObject == null) continue;
                    var T_component = CnComponentManager.GetCnComponent<T>(gameObject);
                    if (T_component != null)
                        return T_component;
                }
            }
            catch (Exception e) { Logger.LogError("GetGUI() ERR: " + e); }
            Logger.LogError(string.Format("was null Expected type: {0}", typeof(T)));
            return default(T);
        }
        public static void HideAllGUI()
        {
            // The parameterless overload hides only these two GUI types; the overload below hides
            // a single given type.
            var tobeHidedTypes = new List<Enums.GUIType>() { Enums.GUIType.UI, Enums.GUIType.Frame };
            for (int i = 0; i < gameFrame.GameModes.Length; i++)
            {
                var gameObject = gameFrame.GameModes[i];
                if (gameObject == null) continue;
                var componentProxy = gameObject.GetComponent(typeof(CnComponentProxy)) as CnComponentProxy;
                if (componentProxy == null) continue;
                if (!componentProxy.gameObject.active) continue;
                if (!tobeHidedTypes.Contains(componentProxy.guiType)) continue;
                ShowGUI(componentProxy.GetCnComponent(), false);
                HidedGUIs.Add(componentProxy);
            }
        }
        public static void ShowHidedGUIs(Enums.GUIType guiType)
        {
            // While the tutorial runs, hidden panels are dropped from the list rather than shown
            // again, so they stay inactive.
            if (cntutorialscript.bTutorial)
            {
                HidedGUIs.Clear();
                return;
            }
            // Every recorded panel is shown, whatever its type.
            foreach (var cnComponent in HidedGUIs)
            {
                ShowGUI(cnComponent.cnComponent, true);
            }
            HidedGUIs.Clear();
        }
        public static void HideAllGUI(Enums.GUIType guiType)
        {
            for (int i = 0; i < gameFrame.GameModes.Length; i++)
            {
                var gameObject = gameFrame.GameModes[i];
                if (gameObject == null) continue;
                var componentProxy = gameObject.GetComponent(typeof(CnComponentProxy)) as CnComponentProxy;
                if (componentProxy == null) continue;
                if (!componentProxy.gameObject.active) continue;
                if (componentProxy.guiType != guiType) continue;
                ShowGUI(componentProxy.GetCnComponent(), false);
                HidedGUIs.Add(componentProxy);
            }
        }
        /// <summary>
        /// The hierarchy is switched first and the matching callback runs second, in both
        /// directions.
        /// </summary>
        public static void ShowGUI(CnBehaviour gui, bool activeState = true)
        {
            gui.GameObject.SetActiveRecursively(activeState);
            if (activeState)
                gui.OnGUIEnable();
            else
                gui.OnGUIDisable();
        }
        public static void SetMouseFree(bool state = true)
        {
            // true frees the mouse by turning avatar input off and unlocking the cursor; false
            // captures it again only in gaming mode, outside menu mode, with a player present and
            // not in inventory mode, and otherwise the mouse stays free.
            if (state)
            {
                cnMainGame.SetAvatarInputEnable(false);
                cnMainGame.bInputEnable = false;
                Screen.lockCursor = false;
            }
            else
            {
                if (cnMainGame.bMenuMode) return;
                if (GuiHelper.gameFrame.iCurMode != (int)CQMode.CLIENT_MODE_GAMING) return;
                Transform player = UserContainer.GetPlayer();
                if (player == null) return;
                var animation = player.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                if (animation.bInvenMode) return;
                cnMainGame.SetAvatarInputEnable(true);
                cnMainGame.bInputEnable = true;
                Screen.lockCursor = true;
            }
        }

        /// <summary>
        /// One color for all eight normal and on states, so hover and press bring no color change.
        /// </summary>
        public static void SetTextColor(GUIStyle style, Color normalColor)
        {
            style.normal.textColor = normalColor;
            style.hover.textColor = normalColor;
            style.active.textColor = normalColor;
            style.focused.textColor = normalColor;

            style.onNormal.textColor = normalColor;
            style.onHover.textColor = normalColor;
            style.onActive.textColor = normalColor;
            style.onFocused.textColor = normalColor;
        }

        /// <summary>
        /// As above, except that hover and onHover take hoverColor.
        /// </summary>
        public static void SetTextColor(GUIStyle style, Color normalColor, Color hoverColor)
        {
            style.normal.textColor = normalColor;
            style.hover.textColor = hoverColor;
            style.active.textColor = normalColor;
            style.focused.textColor = normalColor;

            style.onNormal.textColor = normalColor;
            style.onHover.textColor = hoverColor;
            style.onActive.textColor = normalColor;
            style.onFocused.textColor = normalColor;
        }

        public static float GetMouseDistanceToRect(Rect guiRect)
        {
            // Input.mousePosition counts y from the bottom while GUI space counts from the top, so
            // y is flipped; GUIToScreenPoint then moves the rect from the current GUI group's
            // space to screen space.
            var mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            var screenPos = GUIUtility.GUIToScreenPoint(new Vector2(guiRect.x, guiRect.y));
            var screenRect = new Rect(screenPos.x, screenPos.y, guiRect.width, guiRect.height);

            if (screenRect.Contains(mousePos))
                return 0;

            // dx and dy are the gaps past the nearer edge, clamped to 0 on an axis where the mouse
            // is inside: a rect spanning x 100 to 200 with the mouse at x 230 and within its
            // height gives 30.
            var dx = Mathf.Max(Mathf.Max(screenRect.xMin - mousePos.x, mousePos.x - screenRect.xMax), 0);
            var dy = Mathf.Max(Mathf.Max(screenRect.yMin - mousePos.y, mousePos.y - screenRect.yMax), 0);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Returns a new rect; Rect is a struct, so the argument is left unchanged.
        /// </summary>
        public static Rect AddY(Rect rect, float yOffset)
        {
            return new Rect(rect.x, rect.y + yOffset, rect.width, rect.height);
        }
    }
}
