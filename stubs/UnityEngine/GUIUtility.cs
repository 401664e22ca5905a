// Stand-in for the Unity engine (the host): GUIUtility.
namespace UnityEngine
{
    public class GUIUtility
    {
        static int s_NextControlID;
        public static int hotControl;
        public static int keyboardControl;

        static Event s_Event;
        // The ids count from the start of each event's pass, so that a control has the same id in each event of a frame.
        static int NextID()
        {
            if (s_Event != Event.current) { s_Event = Event.current; s_NextControlID = 0; }
            return ++s_NextControlID;
        }
        public static int GetControlID(FocusType focus) { return NextID(); }
        public static int GetControlID(int hint, FocusType focus) { return NextID(); }
        public static int GetControlID(FocusType focus, Rect position) { return NextID(); }
        public static int GetControlID(int hint, FocusType focus, Rect position) { return NextID(); }

        // GUI points are inside the groups open and under GUI.matrix; screen points are neither.
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return GUI.matrix.MultiplyPoint3x4(guiPoint + GUI.ClipOffset); }
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return (Vector2)GUI.matrix.inverse.MultiplyPoint3x4(screenPoint) - GUI.ClipOffset; }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Vector2 p = pivotPoint + GUI.ClipOffset;
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            Vector2 p = pivotPoint + GUI.ClipOffset;
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }

        public static void ExitGUI() { }
    }
}
