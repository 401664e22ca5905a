/*
 * Holds a back reference to ServerInfoGui and provides lifecycle hooks with empty bodies;
 * ServerInfoGui calls its enable and disable hooks.
 */
using Enums;
using UnityEngine;

namespace PriteLio.ServerInfoGui
{
    public class ServerInfoGuiHandler : CnBehaviour 
	{
		public ServerInfoGui ServerInfoGui;

		public override void Start()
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
