// Stand-in for the Unity engine (the host): AsynchronousOperation, the older engine's name for an
// operation the caller polls; the stand-in's operations finish at once.
namespace UnityEngine
{
    public class AsynchronousOperation : AsyncOperation
    {
    }
}
