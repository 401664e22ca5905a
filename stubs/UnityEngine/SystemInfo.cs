// Stand-in for the Unity engine (the host): SystemInfo. What this machine reports: the stand-in draws nothing, so it reports a plain capable card.
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static int graphicsMemorySize = 256;
        public static string graphicsDeviceName = "Stand-in Graphics";
        public static string graphicsDeviceVendor = "Stand-in";
        public static string operatingSystem = System.Environment.OSVersion.ToString();
        public static int systemMemorySize = 4096;
        public static bool supportsImageEffects = true;
        public static bool supportsRenderTextures = true;
        public static int processorCount { get { return System.Environment.ProcessorCount; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        public static string deviceUniqueIdentifier { get { return System.Environment.MachineName; } }
        public static bool supportsShadows { get { return false; } }
    }
}
