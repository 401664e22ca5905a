// Stand-in for the Unity engine (the host): BoneWeight, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }
}
