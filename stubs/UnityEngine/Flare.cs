// Stand-in for the Unity engine (the host): Flare.
namespace UnityEngine
{
    public class Flare : Object { }
}
