// Stand-in for the Unity engine (the host): CollisionFlags, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
