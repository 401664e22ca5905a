// Stand-in for the Unity engine (the host): AssetBundleRequest; the stand-in's loads finish at once.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object m_Asset;
        internal AssetBundleRequest(Object asset) { m_Asset = asset; }
        public Object asset { get { return m_Asset; } }
    }
}
