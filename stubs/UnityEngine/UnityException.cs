// Stand-in for the Unity engine (the host): UnityException.
namespace UnityEngine
{
    public class UnityException : System.Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
