// Stand-in for the Unity engine (the host): Time, advanced by the frame loop by a fixed step.
namespace UnityEngine
{
    public sealed class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float realtimeSinceStartup;
        public static float timeSinceLevelLoad;
        public static float smoothDeltaTime = 0.02f;
        public static float unscaledDeltaTime = 0.02f;
        public static float fixedTime;
        public static int frameCount;
    }
}
