/*
 * At Start, registers a click callback on the owning window's close button that hides the window
 * through GuiHelper.ShowGUI. Its other hooks, called by DyeCostumeGui, have empty bodies.
 */
using System.Collections.Concurrent;
using UnityEngine;
using Helpers;
using static PriteLio.DyeCostumeGui.DyeCostumeGui;

namespace PriteLio.DyeCostumeGui
{
	public class DyeCostumeGuiHandler : CnBehaviour
	{

		public DyeCostumeGui DyeCostumeGui;

		public override void Start()
		{
			DyeCostumeGui.CloseBtn.OnClicked(() =>
			{
				GuiHelper.ShowGUI(DyeCostumeGui, false);
			});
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

	} //class
} //namespace
