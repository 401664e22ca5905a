// Stand-in for the Unity engine (the host): Screen, a 1024x768 window.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static bool fullScreen;
        public static bool lockCursor;
        public static bool showCursor = true;
        public static float dpi { get { return 96f; } }

        public static Resolution[] resolutions
        {
            get
            {
                return new[] { new Resolution(800, 600), new Resolution(1024, 768), new Resolution(1280, 720), new Resolution(1280, 1024), new Resolution(1920, 1080) };
            }
        }
        public static Resolution currentResolution { get { return new Resolution(width, height); } }

        /// <summary>
        /// The new size takes effect at once here, while Unity applies it at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
    }
}
