// Stand-in for the Unity engine (the host): Resolution.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        internal Resolution(int width, int height) { this.width = width; this.height = height; refreshRate = 60; }
    }
}
