// Stand-in for the Unity engine (the host): SendMessageOptions.
namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
