// Stand-in for the Unity engine (the host): Network. No connection is made: a server started here has no
// peers, and the connection test never finishes.
namespace UnityEngine
{
    public sealed class Network
    {
        public static bool isServer, isClient;
        public static bool useNat;

        public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.Undetermined; }
        public static NetworkConnectionError InitializeServer(int connections, int listenPort) { isServer = true; return NetworkConnectionError.NoError; }
        public static void Disconnect() { isServer = false; isClient = false; }
        public static void RemoveRPCsInGroup(int group) { }
        public static void DestroyPlayerObjects(NetworkPlayer playerID) { }
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) { return Object.Instantiate(prefab, position, rotation); }
    }
}
