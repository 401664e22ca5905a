// Stand-in for the Unity engine (the host): GUIElement.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
        public bool HitTest(Vector3 screenPosition) { return false; }
        public bool HitTest(Vector3 screenPosition, Camera camera) { return false; }
        public Rect GetScreenRect() { return new Rect(); }
        public Rect GetScreenRect(Camera camera) { return new Rect(); }
    }
}
