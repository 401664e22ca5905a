// Stand-in for the Unity engine (the host): NetworkPlayer, a peer of the engine's own networking.
namespace UnityEngine
{
    public struct NetworkPlayer
    {
        private string m_IpAddress;
        private int m_Port;
        public NetworkPlayer(string ip, int port) { m_IpAddress = ip; m_Port = port; }
        public string ipAddress { get { return m_IpAddress ?? "0.0.0.0"; } }
        public int port { get { return m_Port; } }
        public override string ToString() { return ipAddress + ":" + port; }
    }
}
