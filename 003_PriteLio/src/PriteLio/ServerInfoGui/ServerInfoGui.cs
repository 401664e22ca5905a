/*
 * Root of the server info overlay. SetupGUI attaches a Content component and a
 * ServerInfoGuiHandler to the same GameObject and starts the loading coroutines, and OnGUI hands
 * drawing to Content once GuiLoadingStep reaches 2. The enable and disable hooks are passed on to
 * the handler and to Content, and disabling also clears Content.
 */
using Enums;
using System.Collections;
using UnityEngine;

namespace PriteLio.ServerInfoGui
{
    public class ServerInfoGui : CnBehaviour
	{
		public ServerInfoGuiHandler ServerInfoGuiHandler;

		public int GuiLoadingStep = 0;
		public SlicedTexture2D BackgroundTexture;
		public Rect BackgroundRect;

		public Content Content;

		public void SetupHandler()
		{
			// Setup Handler
			ServerInfoGuiHandler = CnComponentManager.AddCnComponent<ServerInfoGuiHandler>(GameObject);
			ServerInfoGuiHandler.ServerInfoGui = this;
		}

		public void SetupGUI()
		{
			// Setup Depedencies
			Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

			// Setup Components
			Content = CnComponentManager.AddCnComponent<Content>(GameObject);
			Content.ServerInfoGui = this;
			Cached.MonoBehaviour.StartCoroutine(Content.SetupGUIContent());

			// Setup Scripts
			SetupHandler();
			// This is the second increment. LoadEssentials supplies the other, because Unity runs
			// a coroutine up to its first yield inside StartCoroutine, so the step is 2 when
			// SetupGUI returns.
			++GuiLoadingStep;
		}

		IEnumerator LoadEssentials()
		{
			++GuiLoadingStep;

			yield return null;
		}

		public override void Start()
		{
			Content.OnGUIContentStart();
		}

		public override void OnGUI()
		{
			if (GuiLoadingStep < 2)
				return;

			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopLeft);
			GUI.depth = 10;
			
			// Draw main window content
			Content.Render();
		}

		public override void OnGUIEnable()
		{
			ServerInfoGuiHandler.OnHandlerEnable();
			Content.OnGUIContentEnable();
		}

		public override void OnGUIDisable()
		{
			ServerInfoGuiHandler.OnHandlerDisable();
			Content.OnGUIContentDisable();
			Clear();
		}

		public void Clear()
		{
			Content.Clear();
		}
	}
}
