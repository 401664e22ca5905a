// Stand-in for the Unity engine (the host): the AddComponentMenu attribute.
using System;

namespace UnityEngine
{
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
