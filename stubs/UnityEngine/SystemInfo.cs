// Stand-in for the Unity engine (the host): SystemInfo, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>The host machine as the stand-in reports it.</summary>
    public static class SystemInfo
    {
        public static int graphicsMemorySize { get { return 0; } }
        public static int processorCount { get { return System.Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
        public static string deviceUniqueIdentifier { get { return System.Environment.MachineName; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsShadows { get { return false; } }
    }
}
