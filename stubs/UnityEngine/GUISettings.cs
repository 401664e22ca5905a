// Stand-in for the Unity engine (the host): GUISettings.
namespace UnityEngine
{
    public sealed class GUISettings
    {
        public bool doubleClickSelectsWord = true, tripleClickSelectsLine = true;
        public Color cursorColor = Color.white, selectionColor = new Color(0.5f, 0.5f, 1f, 1f);
        public float cursorFlashSpeed = -1f;
    }
}
