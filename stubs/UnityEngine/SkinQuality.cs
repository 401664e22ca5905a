// Stand-in for the Unity engine (the host): SkinQuality, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bones2 = 2, Bone4 = 4 }
}
