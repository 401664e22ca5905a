// Stand-in for the Unity engine (the host): MeshRenderer, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
