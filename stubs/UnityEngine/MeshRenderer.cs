// Stand-in for the Unity engine (the host): MeshRenderer.
namespace UnityEngine
{
    public class MeshRenderer : Renderer { }
}
