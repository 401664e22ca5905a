// Stand-in for the Unity engine (the host): the RPC attribute.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute { }
}
