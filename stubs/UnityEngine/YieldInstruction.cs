// Stand-in for the Unity engine (the host): YieldInstruction, what a coroutine may yield to wait.
namespace UnityEngine
{
    public class YieldInstruction { }
}
