// Stand-in for the Unity engine (the host): WaitForFixedUpdate, resumes a coroutine at the next fixed step.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
