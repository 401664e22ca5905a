// Stand-in for the Unity engine (the host): RPCMode.
namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
}
