using PriteLio.HUDDmgTxt;
using Common;
using Common.CnObjects;
using Common.CnObjects.Systems;
using Common.Globals;
using Common.Networking;
using Common.Player;
using Common.Utility;
using Common.ZTuple;
using DynamicCostUi;
using NucleoTools;
using NucleoTools.Extensions;
using NucleoTools.TypesExtensions;
using NucleoTools.UnityExtensions;
using OutfitEditor;
using System.Collections.Concurrent;
using UnityEngine;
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
