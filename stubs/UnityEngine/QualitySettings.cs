// Stand-in for the Unity engine (the host): QualitySettings.
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Good;
        public static int pixelLightCount = 2;
        public static float shadowDistance = 40;
    }
}
