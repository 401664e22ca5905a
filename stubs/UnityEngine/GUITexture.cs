// Stand-in for the Unity engine (the host): GUITexture.
namespace UnityEngine
{
    public sealed class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
        public RectOffset border = new RectOffset();
    }
}
