// Stand-in for the Unity engine (the host): GUIText.
namespace UnityEngine
{
    public sealed class GUIText : GUIElement
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Vector2 pixelOffset;
        public Color color = Color.white;
        public Material material = new Material((Shader)null);

        // The texts of the live, enabled GUITexts are drawn each frame, before OnGUI.
        internal static void DrawAll()
        {
            foreach (Object o in FindObjectsOfType(typeof(GUIText)))
            {
                GUIText t = (GUIText)o;
                if (t.enabled) GUI.Record(t.text);
            }
        }
    }
}
