// Stand-in for the Unity engine (the host): NetworkViewID.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's NetworkViewID, this stub has no isMine or owner properties.
    /// </summary>
    public struct NetworkViewID
    {
        private int m_Id;
        public NetworkViewID(int id) { m_Id = id; }
        public static NetworkViewID unassigned { get { return new NetworkViewID(0); } }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.m_Id == b.m_Id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.m_Id != b.m_Id; }
        public override bool Equals(object other) { return other is NetworkViewID && ((NetworkViewID)other).m_Id == m_Id; }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return "ViewID " + m_Id; }
    }
}
