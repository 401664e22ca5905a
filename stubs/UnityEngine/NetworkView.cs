// Stand-in for the Unity engine (the host): NetworkView. The engine's own networking is not simulated:
// with no connection, an RPC goes nowhere, as the engine's does.
namespace UnityEngine
{
    public sealed class NetworkView : Behaviour
    {
        public int group;
        public NetworkViewID viewID;
        public Component observed;

        public void RPC(string name, RPCMode mode, params object[] args) { }
        public void RPC(string name, NetworkPlayer target, params object[] args) { }

        public static NetworkView Find(NetworkViewID viewID) { return null; }
    }
}
