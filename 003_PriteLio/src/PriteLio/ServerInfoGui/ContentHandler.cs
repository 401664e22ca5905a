/*
 * Refreshes the status strip each time Content.Render calls RenderHandler, writing the smoothed
 * FPS text, the ping result and signal icon, the hover flag, the server clock and the online count
 * straight into Content's fields. The ping and FPS logic keep their own timers, each summed from
 * Time.deltaTime on every call.
 */
using UnityEngine;

namespace PriteLio.ServerInfoGui
{
    public class ContentHandler : CnBehaviour
	{
		public ServerInfoGui ServerInfoGui;
		public Content Content;

		private		Ping ping;
		private		float pingTimer = 0f;
		private		float pingStartTime;
		private		float pingInterval = 5f;
		private		bool waitingForPing = false;
		private		float lastInterval;
		private		int frames;
		private		float fps;

		#region Server Time Clock
		void GetServerTime()
        {
			Content.ServerTimeLabel = ServerClock.HourMinute();
		}
		#endregion

		#region Server Ping Clock
		void SetSignalImage(int pingTime)
        {
			string basePath = "FFRGui/Common/";
			string getImagePath;

			// Under 50 ms is good, 50 to 99 is normal, and 100 and up is bad. For example, 75
			// picks latency_normal.png.
			if(pingTime < 50)
			{
				getImagePath = "latency_good.png";
			}
			else if(pingTime < 100)
            {
				getImagePath = "latency_normal.png";
            }
			else
			{
				getImagePath = "latency_bad.png";
			}

			Content.PingSignalImg = AssetLoader.LoadCustom(basePath + getImagePath) as Texture2D;
		}
		void GetServerPing()
		{
			pingTimer += Time.deltaTime;

			// Start Ping a latency
			if (!waitingForPing && pingTimer >= pingInterval)
			{
				pingTimer = 0;
				ping = new Ping(Cached.Address);
				pingStartTime = Time.time;
				waitingForPing = true;
			}

			// latency counter
			if (waitingForPing && ping.isDone)
			{
				Content.PingHLabel = ping.time + " ms";
				waitingForPing = false;

				SetSignalImage(ping.time);
			}

			Content.RenderPingH = Content.PingBgRect.Contains(Event.current.mousePosition);
		}

		#endregion
		#region Server Online Count
		public void GetOnlineCount()
		{
			Content.OnlineCountLabel = Cached.OnlinePlayerCount <= 0 ? "..." : Cached.OnlinePlayerCount.ToString();
		}
		#endregion

		float deltaTime = 0.0f;
		float displayTimer = 0.0f;
		float currentFPS;
		#region Server FPS Counter
		public void GetFPSCounter()
        {
			// An exponential average that moves 10% toward each new delta. Starting from 0.02 s, a
			// 0.03 s step gives 0.021 s, which shows as 1 / 0.021 ≈ 48 once displayTimer passes
			// one second.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
			currentFPS = 1.0f / deltaTime;

			displayTimer += Time.deltaTime;
			if (displayTimer >= 1) // change ven sekund
			{
				Content.FpsCountLabel = Mathf.RoundToInt(currentFPS).ToString();
				displayTimer = 0;
			}
		}
		#endregion

		public void RenderHandler()
		{
			// Get FPS Counter
			GetFPSCounter();

			// Get Server Ping
			GetServerPing();

			// Get Server Time
			GetServerTime();

			// Get Server Players Online Count
			GetOnlineCount();
		}

		public void ClearHandler()
		{
		}

		public void OnHandlerStart()
		{
			Content.PingHLabel = "...";
			Content.ServerTimeLabel = "...";
			#region Not Yet
			// Hides the FPS box, although GetFPSCounter keeps updating its label.
			Content.RenderFPSCounter = false;
			#endregion
		}

		public void OnHandlerEnable()
		{
		}

		public void OnHandlerDisable()
		{
		}
	}
}
