// Stand-in for the Unity engine (the host): Ping, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    /// <summary>No ICMP is sent: the ping is done at once and reports -1 ms, as a ping that got no answer.</summary>
    public sealed class Ping
    {
        public Ping(string address) { ip = address; }
        public string ip { get; private set; }
        public bool isDone { get { return true; } }
        public int time { get { return -1; } }
        public void DestroyPing() { }
    }
}
