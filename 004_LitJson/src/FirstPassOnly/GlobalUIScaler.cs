/*
 * Scales immediate-mode GUI drawing around a chosen screen anchor. ApplyUIScale refreshes the
 * stored screen size and picks the scale factor. It then finds the anchor's pivot and writes
 * GUI.matrix, so it must run before the GUI calls it should affect. The screen size and scale
 * factor are static fields shared by every caller.
 */
using UnityEngine;

namespace FirstPassOnly
{
    public class GlobalUIScaler
    {
        public enum GUIAnchor
        {
            Center,
            Left,
            Right,
            Top,
            Bottom,
            TopCenter,
            TopLeft,
            TopRight,
            BottomCenter,
            BottomLeft,
            BottomRight
        }

        private static float baseCustomScaleFactor = 1f;
        public static float customScaleFactor = 1f;
        public static float referenceWidth = 1020f;
        public static float referenceHeight = 638f;
        /// <summary>
        /// Set from Screen when the class first initialises, then replaced on each ApplyUIScale.
        /// </summary>
        public static float screenWidth = Screen.width;
        public static float screenHeight = Screen.height;

        /// <summary>
        /// Uses GUI coordinates, where y grows downward: top anchors use y = 0 and bottom anchors
        /// use the screen height. For example, BottomCenter on a 1920x1080 screen gives (960,
        /// 1080).
        /// </summary>
        public static Vector2 GetAnchoredPivot(GUIAnchor guiAnchor)
        {
            Vector2 anchoredPoint = new Vector2(0, 0);

            switch (guiAnchor)
            {
                case GUIAnchor.Center:
                    anchoredPoint.x = screenWidth * 0.5f;
                    anchoredPoint.y = screenHeight * 0.5f;
                break;
                case GUIAnchor.Left:
                    anchoredPoint.x = 0;
                break;
                case GUIAnchor.Right:
                    anchoredPoint.x = screenWidth;
                break;
                case GUIAnchor.TopLeft:
                    anchoredPoint.x = 0;
                    anchoredPoint.y = 0;
                break;
                case GUIAnchor.TopRight:
                    anchoredPoint.x = screenWidth;
                    anchoredPoint.y = 0;
                break;
                case GUIAnchor.TopCenter:
                    anchoredPoint.x = screenWidth * 0.5f;
                    anchoredPoint.y = 0;
                break;
                case GUIAnchor.BottomLeft:
                    anchoredPoint.x = 0;
                    anchoredPoint.y = screenHeight;
                break;
                case GUIAnchor.BottomRight:
                    anchoredPoint.x = screenWidth;
                    anchoredPoint.y = screenHeight;
                break;
                case GUIAnchor.BottomCenter:
                    anchoredPoint.x = screenWidth * 0.5f;
                    anchoredPoint.y = screenHeight;
                break;
            }

            return anchoredPoint;
        }

        public static void SetScaleFactor(int sizeVal)
        {
            // Each step of sizeVal adds 4%. For example, 1 gives 1.0, 6 gives 1.2 and 26 gives 2.0
            // (times the base factor of 1).
            customScaleFactor = baseCustomScaleFactor * (1 + (sizeVal - 1) / 25f);
        }

        private static void UpdateScreenSize()
        {
            // The stored size is never smaller than the reference size, so pivots on a small
            // window are placed as if the screen were 1020x638.
            screenWidth = Screen.width < referenceWidth ? referenceWidth : Screen.width;
            screenHeight = Screen.height < referenceHeight ? referenceHeight : Screen.height;
        }

        public static void ApplyUIScale(GUIAnchor guiAnchor = GUIAnchor.Center)
        {
            UpdateScreenSize();

            // Checks the real screen size, not the clamped one, so screens below the reference
            // size get no extra scaling.
            if (Screen.width < referenceWidth || Screen.height < referenceHeight)
            {
                customScaleFactor = 1f;
            }
            else
            {
                SetScaleFactor(cnOption.displayOption.uiSize);
            }

            Vector2 anchoredPoint = GetAnchoredPivot(guiAnchor);

            // Moves the pivot to the origin, scales, and moves it back, so a point p maps to pivot
            // + s*(p - pivot). For example, with Center on 1920x1080 and s = 2, (1000, 540) maps
            // to (1040, 540) while the pivot stays fixed.
            GUI.matrix = Matrix4x4.TRS(new Vector3(anchoredPoint.x, anchoredPoint.y, 0f), Quaternion.identity, new Vector3(customScaleFactor, customScaleFactor, 1f))  * 
                Matrix4x4.TRS(new Vector3(-anchoredPoint.x, -anchoredPoint.y, 0f), Quaternion.identity, Vector3.one);
        }
    }
}
