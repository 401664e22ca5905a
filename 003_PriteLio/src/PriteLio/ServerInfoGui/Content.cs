/*
 * Draws a top-left status strip with Unity IMGUI, showing a ping icon, the server clock, the
 * online player count, the FPS and a ping readout that appears on hover. SetupGUIContent waits for
 * the asset bundles, then loads textures, styles and placeholder texts and lays out fixed rects.
 * It then creates ContentHandler, which raises GuiLoadingStep to 2; each hook that touches the
 * handler returns early below that step. Render draws from the current field values and then calls
 * ContentHandler.RenderHandler, which rewrites those labels, the icon and the visibility flags, so
 * new values appear on the next pass.
 */
using UnityEngine;
namespace PriteLio.ServerInfoGui
{
    public class Content : CnBehaviour, IGuiContent
	{
		public bool CanRender { get; set; } = true;

		public ServerInfoGui ServerInfoGui;
		public ContentHandler ContentHandler;
		#region Variables

		/// <summary>
		/// Counts finished setup stages: 1 once the elements are built and 2 once ContentHandler
		/// exists. Below 2, Render, enable, disable and Clear do nothing, so they never reach a
		/// null ContentHandler.
		/// </summary>
		public int GuiLoadingStep = 0;

		public SlicedTexture2D PingBg;
		public Rect PingBgRect;
		public Texture2D PingSignalImg;
		public Rect PingSignalImgRect;

		public SlicedTexture2D ServerTimeBg;
		public Rect ServerTimeBgRect;
		public string ServerTimeLabel;
		public GUIStyle ServerTimeLabelStyle;
		public Rect ServerTimeLabelRect;

		public SlicedTexture2D OnlineCountBg;
		public Rect OnlineCountBgRect;
		public Texture2D OnlinePlayerIcon;
		public Rect OnlinePlayerIconRect;
		public string OnlineCountLabel;
		public GUIStyle OnlineCountLabelStyle;
		public Rect OnlineCountLabelRect;

		public SlicedTexture2D FpsCountBg;
		public Rect FpsCountBgRect;
		public string FpsCountLabel;
		public GUIStyle FpsCountLabelStyle;
		public Rect FpsCountLabelRect;

		public SlicedTexture2D PingHBg;
		public Rect PingHBgRect;
		public string PingHLabel;
		public GUIStyle PingHLabelStyle;
		public Rect PingHLabelRect;

		/// <summary>
		/// Render checks these flags. ContentHandler turns RenderFPSCounter off at start and sets
		/// RenderPingH from mouse hover on every update.
		/// </summary>
		public bool RenderOnlineCount = true;
		public bool RenderFPSCounter = true;
		public bool RenderPingH = true;
		#endregion

		public void SetupHandler()
		{
			// Setup Handler
			ContentHandler = CnComponentManager.AddCnComponent<ContentHandler>(GameObject);
			ContentHandler.ServerInfoGui = ServerInfoGui;
			ContentHandler.Content       = this;
			++GuiLoadingStep;
		}

		public System.Collections.IEnumerator SetupGUIContent()
		{
			// Polls every half second until Cached.BundlesReady is set, so the asset loads below
			// run only after that flag turns true.
			while(!Cached.BundlesReady)
			{
				yield return new WaitForSeconds(.5f);
			}
			
			// A failure anywhere in this block is logged and leaves GuiLoadingStep below 2, so the
			// strip stays hidden instead of drawing half-built elements.
			try
			{
				// Setup Elements
				PingBg               = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox.png") as Texture2D, 5, 5, 5, 5);
				PingSignalImg        = AssetLoader.LoadCustom("FFRGui/Common/latency_normal.png") as Texture2D;

				ServerTimeBg         = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox.png") as Texture2D, 5, 5, 5, 5);
				ServerTimeLabel      = "09:53";
				ServerTimeLabelStyle = CachedElements.Fonts.CreateTextStyle("ServerInfoGui-7328", 8, new Color(0.7783019f, 1, 0.9927312f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0.3f, 0, 0)));

				OnlineCountBg        = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox.png") as Texture2D, 5, 5, 5, 5);
				OnlinePlayerIcon     = AssetLoader.LoadCustom("FFRGui/Common/playersicon.png") as Texture2D;
				OnlineCountLabel     = "123";
				OnlineCountLabelStyle= CachedElements.Fonts.CreateTextStyle("ServerInfoGui-7350", 8, new Color(0.3820755f, 1, 0.6607473f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0.3f, 0, 0)));

				FpsCountBg           = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bluebgbox.png") as Texture2D, 5, 5, 5, 5);
				FpsCountLabel        = "123";
				FpsCountLabelStyle   = CachedElements.Fonts.CreateTextStyle("ServerInfoGui-7302", 8, new Color(1, 0.9547695f, 0.07075471f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0.3f, 0, 0)));

				PingHBg              = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/blackbgbox.png") as Texture2D, 5, 5, 5, 5);
				PingHLabel           = "123 ms";
				PingHLabelStyle      = CachedElements.Fonts.CreateTextStyle("ServerInfoGui-2844", 8, new Color(1, 1, 1), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0.3f, 0, 0)));

				// Ping Rect
				PingBgRect           = new Rect(102.25f, 2.000305f, 20.6369f, 17.581f);
				PingSignalImgRect    = new Rect(105.7685f, 4.196472f, 14f, 14f);

				// Time Rect
				ServerTimeBgRect     = new Rect(123.8869f, 2.000305f, 51.6319f, 17.581f);
				// The boxes sit side by side one unit apart: the ping box ends at 102.25 + 20.6369
				// = 122.8869 and the time box starts at 123.8869. Each label shares its box's x
				// and width, so centred text lands in the middle of the box.
				ServerTimeLabelRect  = new Rect(123.8869f, 2.000f, 51.6319f, 16.9931f);

				// Online Count Rect
				OnlineCountBgRect    = new Rect(176.5188f, 2.000305f, 47.7781f, 17.581f);
				OnlinePlayerIconRect = new Rect(181.3713f, 4.848999f, 12.495f, 12.495f);
				OnlineCountLabelRect = new Rect(195.3146f, 2.000f, 28.9823f, 16.9931f);

				// FPS Rect
				FpsCountBgRect      = new Rect(225.2969f, 2.000305f, 36.7886f, 17.581f);
				FpsCountLabelRect   = new Rect(225.2969f, 2.000f, 36.7886f, 16.9931f);

				// Hover Lorvorix
				PingHBgRect          = new Rect(102.0195f, 21.40375f, 58.661f, 17.581f);
				PingHLabelRect       = new Rect(104.4943f, 21.40356f, 56.1862f, 16.9931f);
				
				// Step 1 marks the elements as built. SetupHandler then creates ContentHandler and
				// raises the step to 2, the value every gate checks.
				++GuiLoadingStep;
				SetupHandler();
			}
			catch(System.Exception exc)
			{
				Logger.LogError("Content - SetupGUIContent() ERR: " + exc);
			}
		}

		public void OnGUIContentStart()
		{
			ContentHandler.OnHandlerStart();
		}

		public void OnGUIContentEnable()
		{
			if(GuiLoadingStep < 2)
				return;

			#region Setup Dependencies
			SetupGUIContent();
			#endregion

			ContentHandler.OnHandlerEnable();
		}

		public void OnGUIContentDisable()
		{
			if(GuiLoadingStep < 2)
				return;

			ContentHandler.OnHandlerDisable();
		}

		public void Render()
		{
			if(GuiLoadingStep < 2)
				return;

			if(!CanRender)
				return;

			// Applies the shared UI scale and opens a group anchored at the top left. Every rect
			// below is relative to this group's origin.
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopLeft);
			GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(154.9f, 2.799988f, 440.00f, 33.86121f), GUIAnchor.TopLeft), "");

			// PING Counter
			PingBg.Draw(PingBgRect, GUI.color);
			GUI.DrawTexture(PingSignalImgRect, PingSignalImg);

			// Time
			ServerTimeBg.Draw(ServerTimeBgRect, GUI.color);
			GUI.Label(ServerTimeLabelRect, ServerTimeLabel, ServerTimeLabelStyle);

			// Online Count
			if(RenderOnlineCount)
			{
				OnlineCountBg.Draw(OnlineCountBgRect, GUI.color);
				// The tint is set back to white before the label is drawn, so only the player icon
				// is green.
				GUI.color = new Color(0, 1, 0.4509804f);
				GUI.DrawTexture(OnlinePlayerIconRect, OnlinePlayerIcon);
				GUI.color = Color.white;
				GUI.Label(OnlineCountLabelRect, OnlineCountLabel, OnlineCountLabelStyle);
			}

			// FPS Counter
			if(RenderFPSCounter)
			{
				FpsCountBg.Draw(FpsCountBgRect, GUI.color);
				GUI.Label(FpsCountLabelRect, FpsCountLabel, FpsCountLabelStyle);
			}

			// Bg Ping
			if(RenderPingH)
			{
				PingHBg.Draw(PingHBgRect, GUI.color);
				GUI.Label(PingHLabelRect, PingHLabel, PingHLabelStyle);
			}

			// Runs inside the group after drawing, so GetServerPing tests the mouse against
			// PingBgRect in group coordinates. The values it writes show on the next pass.
			ContentHandler.RenderHandler();
			GUI.EndGroup();
		}

		public void Clear()
		{
			if(GuiLoadingStep < 2)
				return;

			ContentHandler.ClearHandler();
		}
	}
}
