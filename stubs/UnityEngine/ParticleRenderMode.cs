// Stand-in for the Unity engine (the host): ParticleRenderMode.
namespace UnityEngine
{
    public enum ParticleRenderMode { Billboard = 0, Stretch = 3, SortedBillboard = 2, HorizontalBillboard = 4, VerticalBillboard = 5 }
}
