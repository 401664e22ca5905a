// Stand-in for the Unity engine (the host): NetworkMessageInfo, what an RPC's receiver learns of its sender.
namespace UnityEngine
{
    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender;
        public double timestamp;
        public NetworkView networkView;
    }
}
