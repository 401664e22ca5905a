// Stand-in for the Unity engine (the host): Skybox, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class Skybox : Behaviour
    {
        public Material material;
    }
}
