// Stand-in for the Unity engine (the host): the ContextMenu attribute.
using System;

namespace UnityEngine
{
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string name) { }
    }
}
