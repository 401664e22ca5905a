// Stand-in for the Unity engine (the host): LineRenderer, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }
}
