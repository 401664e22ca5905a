// Stand-in for the Unity engine (the host): QualitySettings.
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Good;
        public static int pixelLightCount = 2;
        public static int masterTextureLimit;
        public static float shadowDistance = 40;
        public static bool softVegetation = true;
        public static AnisotropicFiltering anisotropicFiltering;
        public static int GetQualityLevel() { return (int)currentLevel; }
        /// <summary>
        /// Stored only; Unity also applies that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) { currentLevel = (QualityLevel)index; }
    }
}
