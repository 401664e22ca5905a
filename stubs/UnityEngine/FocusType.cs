// Stand-in for the Unity engine (the host): FocusType.
namespace UnityEngine
{
    public enum FocusType { Native, Keyboard, Passive }
}
