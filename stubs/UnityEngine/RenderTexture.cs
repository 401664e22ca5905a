// Stand-in for the Unity engine (the host): RenderTexture, a camera's target (nothing is rendered into it).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public bool isPowerOfTwo;

        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }

        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }

        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }
}
