/*
 * Keeps a reference back to its LoginGui, but its start, enable, disable, render and clear methods
 * have empty bodies, so calling them does nothing.
 */
using CachedElements;
using UnityEngine;

namespace PriteLio.LoginGui
{
    public class LoginGuiHandler : CnBehaviour
    {
        public LoginGui LoginGui;

        public override void Start()
        {
        }

        public void OnHandlerStart()
        {
        }

        public void OnHandlerEnable()
        {

        }

        public void OnHandlerDisable()
        {

        }

        public void RenderHandler()
        {
        }

        public void ClearHandler()
        {
        }
    }
}
