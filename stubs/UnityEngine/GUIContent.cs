// Stand-in for the Unity engine (the host): GUIContent.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";
        public static GUIContent none = new GUIContent("");

        public GUIContent() { }
        public GUIContent(string text) : this(text, null, "") { }
        public GUIContent(Texture image) : this("", image, "") { }
        public GUIContent(string text, Texture image) : this(text, image, "") { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image, string tooltip) : this("", image, tooltip) { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }

        // The labels a click on a control showing this content can name: its text, image name, tooltip.
        internal string[] Labels() { return new[] { text, image != null ? image.name : null, tooltip }; }
        internal static GUIContent Temp(string t) { return new GUIContent(t); }
        internal static GUIContent Temp(Texture i) { return new GUIContent(i); }
    }
}
