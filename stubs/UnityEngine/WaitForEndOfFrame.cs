// Stand-in for the Unity engine (the host): WaitForEndOfFrame, resumes a coroutine after the frame's GUI.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
