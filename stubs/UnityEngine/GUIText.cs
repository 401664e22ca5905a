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
    }
}
