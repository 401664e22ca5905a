// Stand-in for the Unity engine (the host): MasterServer. No master server is reached: hosts registered
// here are listed nowhere and a host list asked for stays empty.
namespace UnityEngine
{
    public sealed class MasterServer
    {
        public static void RegisterHost(string gameTypeName, string gameName, string comment) { }
        public static void UnregisterHost() { }
        public static void RequestHostList(string gameTypeName) { }
        public static void ClearHostList() { }
    }
}
