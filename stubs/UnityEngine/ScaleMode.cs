// Stand-in for the Unity engine (the host): ScaleMode.
namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
}
