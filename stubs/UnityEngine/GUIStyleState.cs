// Stand-in for the Unity engine (the host): GUIStyleState.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
        public Texture2D[] scaledBackgrounds = new Texture2D[0];
        public Color textColor = Color.black;
    }
}
