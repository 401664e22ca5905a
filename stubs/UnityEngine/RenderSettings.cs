// Stand-in for the Unity engine (the host): RenderSettings, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
        public static Material skybox;
    }
}
