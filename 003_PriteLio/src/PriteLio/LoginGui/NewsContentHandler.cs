/*
 * Shows rotating news images under the login or registration panel. A coroutine, started once on
 * the cached MonoBehaviour, waits for bundles and fetches the manifest with up to three attempts.
 * It then downloads up to twelve listed images one after another, appending each success to slides
 * while RenderHandler is already drawing. Each GUI pass moves the slider below the visible panel,
 * rebuilds one dot button per loaded slide when the count changes, advances every six seconds and
 * cross-fades over half a second. Show is the single way slides change: dots, the page button and
 * auto-advance all call it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PriteLio.LoginGui
{
	/// <summary>
	/// News slider. Fetches the manifest from the server's news folder and
	/// rotates the images it lists.
	///
	///   slider.txt  - manifest, one image per line (blank lines and lines
	///                 starting with "#" ignored). Filenames resolve against
	///                 /ff/news/; full http:// URLs are used as-is.
	///
	/// The slides follow whichever panel is on screen - clicking
	/// "create a new account" moves them down with the registration panel.
	/// </summary>
	public class NewsContentHandler : CnBehaviour
	{
		public LoginGui LoginGui;
		public NewsContent NewsContent;

		private const string NewsFolder = "/ff/news/";
		private const string ManifestFile = "slider.txt";
		/// <summary>
		/// Limits the number of images loaded, not manifest lines read; lines that fail to load do
		/// not count toward it.
		/// </summary>
		private const int MaxSlides = 12;
		private const float AutoAdvanceSeconds = 6f;
		private const float FadeSeconds = 0.5f;
		private const float DotGap = 4f;
		private const float PanelGap = 10f;
		private const int ManifestAttempts = 3;

		private readonly List<Texture> slides = new List<Texture>();
		private int current;
		/// <summary>
		/// -1 means no outgoing slide; otherwise it indexes the slide drawn under the incoming one
		/// during a fade.
		/// </summary>
		private int fadingOut = -1;
		private float fadeStartedAt;
		/// <summary>
		/// shownAt times the auto-advance, while fadeStartedAt sets the fade alpha; Show resets
		/// both together.
		/// </summary>
		private float shownAt;
		private CnButton[] dots = new CnButton[0];
		/// <summary>
		/// Starts at -1 so the first call, even with zero slides, builds the dots and wires the
		/// page button.
		/// </summary>
		private int dotsBuiltFor = -1;
		private GUIStyle dotStyle, dotStyleSelected;
		private Rect baseBgRect, baseImgRect, baseDotRect;
		/// <summary>
		/// The layout rects are captured once, and every shift is applied from them, so calling
		/// FollowActivePanel every frame does not add up offsets.
		/// </summary>
		private bool baseCaptured = false;
		private bool initialized = false;
		private bool fetchStarted = false;

		private void Init()
		{
			initialized = true;
			// With no slides yet, these timestamps only matter once the first image arrives and
			// resets them.
			shownAt = Time.realtimeSinceStartup;
			fadeStartedAt = shownAt;
			StartFetch();
		}

		/// <summary>
		/// Fetch is idempotent: Render/OnEnable/Init retry until
		/// Cached.MonoBehaviour is available.
		/// </summary>
		private void StartFetch()
		{
			if (fetchStarted)
			{
				return;
			}
			// fetchStarted stays false here, so a later RenderHandler or OnHandlerEnable call
			// tries again.
			if (Cached.MonoBehaviour == null)
			{
				return;
			}
			fetchStarted = true;
			Cached.MonoBehaviour.StartCoroutine(FetchSlides());
		}

		private static string NewsUrl(string file)
		{
			return "http://" + ResourceLocator.GetAddress() + NewsFolder + file;
		}

		/// <summary>Resolve one slider.txt line to an http URL.</summary>
		private static string ResolveSlideUrl(string line)
		{
			string url = line;
			if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
				&& !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				url = NewsUrl(url);
			}
			if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				url = "http://" + url.Substring("https://".Length);
			}
			return url;
		}

		private IEnumerator FetchSlides()
		{
			while (!Cached.BundlesReady)
			{
				yield return (object)new WaitForSeconds(0.5f);
			}

			string manifest = null;
			// Makes attempts 0, 1 and 2, with a one-second pause before each retry, and stops at
			// the first non-empty response.
			for (int attempt = 0; attempt < ManifestAttempts && manifest == null; attempt++)
			{
				if (attempt > 0)
				{
					yield return (object)new WaitForSeconds(1f);
				}
				// The tick count query makes each request URL unique.
				WWW www = new WWW(NewsUrl(ManifestFile) + "?cb=" + DateTime.Now.Ticks);
				yield return www;
				// A response with no error but an empty body still counts as a failed attempt.
				if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
				{
					manifest = Encoding.UTF8.GetString(www.bytes);
				}
				else
				{
					Logger.LogWarning("News slider: manifest failed (" + www.error + ")");
				}
			}
			if (manifest == null)
			{
				// No manifest = no slides.
				yield break;
			}

			string[] lines = manifest.Split('\n');
			for (int i = 0; i < lines.Length && slides.Count < MaxSlides; i++)
			{
				// Splitting on '\n' and removing '\r' handles both LF and CRLF manifests.
				string line = lines[i].Replace("\r", "").Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				WWW image = new WWW(ResolveSlideUrl(line));
				// Images load one at a time in manifest order, so slide order follows the file
				// except for images that fail.
				yield return image;
				if (!string.IsNullOrEmpty(image.error) || image.texture == null)
				{
					Logger.LogWarning("News slider: " + line + " failed (" + image.error + ")");
					continue;
				}
				slides.Add(image.texture);
				// The first slide resets both timers, so it fades in from transparent and gets a
				// full six seconds on screen.
				if (slides.Count == 1)
				{
					current = 0;
					fadingOut = -1;
					fadeStartedAt = Time.realtimeSinceStartup;
					shownAt = fadeStartedAt;
				}
			}
		}

		/// <summary>
		/// Move the slides up next to the panel that is actually on screen.
		/// </summary>
		private void FollowActivePanel()
		{
			if (LoginGui == null)
			{
				return;
			}
			if (!baseCaptured)
			{
				baseBgRect = NewsContent.LoginBgRect;
				baseImgRect = NewsContent.SliderImgRect;
				baseDotRect = NewsContent.SliderPageBtnRect;
				baseCaptured = true;
			}

			float anchorBottom;
			// If both panels report CanRender, the registration panel wins.
			if (LoginGui.RegisterContent != null && LoginGui.RegisterContent.CanRender)
			{
				Rect regBg = LoginGui.RegisterContent.LoginBgRect;
				anchorBottom = regBg.y + regBg.height;
			}
			else if (LoginGui.LoginContent != null && LoginGui.LoginContent.CanRender)
			{
				// Login panel: follow the "create a new account" button.
				LoginContentHandler loginHandler = LoginGui.LoginContent.LoginContentHandler;
				if (loginHandler != null)
				{
					Rect regBtn = loginHandler.GetRegisterBtnRect();
					anchorBottom = regBtn.y + regBtn.height;
				}
				else
				{
					Rect loginBg = LoginGui.LoginContent.LoginBgRect;
					anchorBottom = loginBg.y + loginBg.height;
				}
			}
			else
			{
				return;
			}

			// Example: with the anchor bottom at 500 and the captured background at y=520, dy =
			// 510 - 520 = -10, so all three rects move up 10.
			float dy = (anchorBottom + PanelGap) - baseBgRect.y;
			NewsContent.LoginBgRect = ShiftY(baseBgRect, dy);
			NewsContent.SliderImgRect = ShiftY(baseImgRect, dy);
			NewsContent.SliderPageBtnRect = ShiftY(baseDotRect, dy);
		}

		private static Rect ShiftY(Rect rect, float dy)
		{
			return new Rect(rect.x, rect.y + dy, rect.width, rect.height);
		}

		/// <summary>
		/// Dots are laid out leftwards from the anchored base button at a
		/// fixed pitch; the last dot sits on the base button.
		/// </summary>
		private Rect GetDotRect(int index, int count)
		{
			Rect first = NewsContent.SliderPageBtnRect;
			float pitch = first.width + DotGap;
			// Example: with 3 dots 10 wide, the pitch is 14. Dot 0 is at x-28, dot 1 at x-14, and
			// dot 2 at x.
			return new Rect(first.x - (count - 1 - index) * pitch, first.y, first.width, first.height);
		}

		private void EnsureDotStyles()
		{
			if (dotStyle != null)
			{
				return;
			}
			dotStyle = CreateDotStyle("LoginGui-NewsDot", "FFRGui/Common/bt_n.png");
			dotStyleSelected = CreateDotStyle("LoginGui-NewsDotOn", "FFRGui/Common/bt_h.png");
		}

		private static GUIStyle CreateDotStyle(string key, string normalBackground)
		{
			return CachedElements.Buttons.CreateButtonStyle(key, normalBackground, "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png",
				0, new Color(0f, 0f, 0f, 1f), new Color(0f, 0.09803922f, 0.282353f, 1f), new Color(0f, 0.06666667f, 0.2392157f, 1f), new Color(1f, 1f, 1f, 1f),
				new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), TextAnchor.UpperLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
		}

		private void EnsureDots(int count)
		{
			// Rebuilds only when the count changes; as images arrive one by one, the dots are
			// rebuilt after each.
			if (dotsBuiltFor == count)
			{
				return;
			}
			dotsBuiltFor = count;
			EnsureDotStyles();
			dots = new CnButton[count];
			for (int i = 0; i < count; i++)
			{
				CnButton btn = new CnButton(dotStyle, new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");
				int page = i;
				btn.ClearListeners();
				btn.OnClicked(() => Show(page));
				dots[i] = btn;
			}
			// SliderPageBtn drives the last dot.
			if (NewsContent.SliderPageBtn != null)
			{
				// With zero slides this wires Show(0), which returns at once because of the bounds
				// check.
				int lastPage = count > 0 ? count - 1 : 0;
				NewsContent.SliderPageBtn.ClearListeners();
				NewsContent.SliderPageBtn.OnClicked(() => Show(lastPage));
			}
		}

		public void Show(int index)
		{
			if (index < 0 || index >= slides.Count)
			{
				return;
			}
			// Clicking the current slide is ignored unless a fade is running. In that case the
			// fade restarts with the same slide on both sides, and the outgoing copy is skipped
			// when drawing.
			if (index == current && fadingOut < 0)
			{
				return;
			}
			fadingOut = current;
			current = index;
			float now = Time.realtimeSinceStartup;
			fadeStartedAt = now;
			shownAt = now;
		}

		private void ApplyDotSelection()
		{
			for (int i = 0; i < dots.Length; i++)
			{
				if (dots[i] != null)
				{
					dots[i].curStyle = (i == current) ? dotStyleSelected : dotStyle;
				}
			}
		}

		public void RenderHandler()
		{
			try
			{
				if (!initialized)
				{
					Init();
				}
				else
				{
					StartFetch();
				}
				FollowActivePanel();

				// EnsureDots runs before the empty check, so with no slides the dot array is
				// emptied and nothing is drawn.
				int count = slides.Count;
				EnsureDots(count);
				if (count == 0)
				{
					return;
				}

				float now = Time.realtimeSinceStartup;
				float t = (now - fadeStartedAt) / FadeSeconds;
				if (t >= 1f)
				{
					t = 1f;
					// A finished fade drops the outgoing slide, so later passes draw only the
					// current one at full alpha.
					fadingOut = -1;
				}
				// Checked only on Repaint, so the several GUI events in one frame cannot advance
				// more than once. Example: with 3 slides and current 2, it wraps to 0.
				if (Event.current.type == EventType.Repaint
					&& count > 1
					&& now - shownAt >= AutoAdvanceSeconds)
				{
					Show((current + 1 >= count) ? 0 : current + 1);
					// Matches the timestamps Show has just reset, so the new slide starts
					// transparent on this pass.
					t = 0f;
				}

				Rect imgRect = NewsContent.SliderImgRect;
				Color prev = GUI.color;
				if (fadingOut >= 0 && fadingOut < count && fadingOut != current)
				{
					// The outgoing slide is drawn at full opacity underneath, and the incoming one
					// fades in over it.
					GUI.DrawTexture(imgRect, slides[fadingOut]);
				}
				// t scales the existing GUI.color alpha rather than replacing it, and the colour
				// is restored right after.
				GUI.color = new Color(prev.r, prev.g, prev.b, prev.a * t);
				GUI.DrawTexture(imgRect, slides[current]);
				GUI.color = prev;

				ApplyDotSelection();
				for (int i = 0; i < dots.Length; i++)
				{
					if (dots[i] != null)
					{
						dots[i].Draw(GetDotRect(i, count), "");
					}
				}
			}
			catch (System.Exception e)
			{
				Logger.LogError("NewsContentHandler.RenderHandler ERR: " + e);
			}
		}

		public void ClearHandler()
		{
			// Cancels any fade but keeps the current slide and the loaded images.
			fadingOut = -1;
		}

		public void OnHandlerStart()
		{
			if (!initialized)
			{
				Init();
			}
		}

		public void OnHandlerEnable()
		{
			// Re-enabling restarts the six-second timer and fades the current slide in again.
			shownAt = Time.realtimeSinceStartup;
			fadeStartedAt = shownAt;
			fadingOut = -1;
			StartFetch();
		}

		public void OnHandlerDisable()
		{
		}
	}
}
