// Stand-in for the Unity engine (the host): RenderSettings.
namespace UnityEngine
{
    public sealed class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
        public static float fogStartDistance, fogEndDistance = 300;
        public static Color ambientLight = Color.gray;
        public static Material skybox;
    }
}
