// Stand-in for the Unity engine (the host): QualitySettings, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int masterTextureLimit, pixelLightCount = 1, currentLevelIndex = 3;
        public static bool softVegetation = true;
        public static AnisotropicFiltering anisotropicFiltering;
        public static QualityLevel currentLevel = QualityLevel.Good;
        public static float shadowDistance = 50f;
        public static int GetQualityLevel() { return (int)currentLevel; }
        public static void SetQualityLevel(int index) { currentLevel = (QualityLevel)index; }
    }
}
