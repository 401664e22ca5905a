/*
 * Holds the registration panel's layout and assets and draws its fixed parts: the background, four
 * labelled input backgrounds and two buttons at set rects inside a centred group. It then hands
 * the rest of the pass to RegisterContentHandler. GuiLoadingStep counts setup: SetupGUIContent
 * raises it to 1 once assets are loaded, and SetupHandler creates the handler and raises it to 2.
 * Render, Clear and the OnGUIContent callbacks return early below 2, so they never reach the
 * handler or empty assets before setup ends. CanRender is switched from outside to swap between
 * this panel and the login panel.
 */
using System.Collections;
using UnityEngine;

namespace PriteLio.LoginGui
{
	/// <summary>
	/// Registration panel.
	/// </summary>
	public class RegisterContent : CnBehaviour, IGuiContent
	{
		public LoginGui LoginGui;
		public RegisterContentHandler RegisterContentHandler;

		/// <summary>
		/// 0 before setup, 1 once assets are loaded, 2 once the handler exists.
		/// </summary>
		public int GuiLoadingStep = 0;

		public SlicedTexture2D LoginBg;
		public Rect LoginBgRect;

		public string UsernameLabel;
		public GUIStyle UsernameLabelStyle;
		public Rect UsernameLabelRect;
		public SlicedTexture2D UsernameInputBg;
		public Rect UsernameInputBgRect;

		public string PassLabel;
		public GUIStyle PassLabelStyle;
		public Rect PassLabelRect;
		public SlicedTexture2D PassInputBg;
		public Rect PassInputBgRect;

		public string RepassLabel;
		public GUIStyle RepassLabelStyle;
		public Rect RepassLabelRect;
		public SlicedTexture2D RepassInputBg;
		public Rect RepassInputBgRect;

		public string EmailLabel;
		public GUIStyle EmailLabelStyle;
		public Rect EmailLabelRect;
		public SlicedTexture2D EmailInputBg;
		public Rect EmailInputBgRect;

		public GUIStyle RegisterBtnStyle;
		public CnButton RegisterBtn;
		public Rect RegisterBtnRect;

		public GUIStyle BackToLoginBtnStyle;
		public CnButton BackToLoginBtn;
		public Rect BackToLoginBtnRect;

		public void SetupHandler()
		{
			// The handler lives on the same GameObject and gets its back-references before the
			// step count reaches 2, so no callback sees it half set up.
			RegisterContentHandler = CnComponentManager.AddCnComponent<RegisterContentHandler>(this.GameObject, Enums.GUIType.None);
			RegisterContentHandler.LoginGui = this.LoginGui;
			RegisterContentHandler.RegisterContent = this;
			GuiLoadingStep++;
		}

		public IEnumerator SetupGUIContent()
		{
			// Polls every half second; nothing below runs until the bundles report ready.
			while (!Cached.BundlesReady)
			{
				yield return (object)new WaitForSeconds(0.5f);
			}

			LoginBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/login_screen_button_bg.png", typeof(Texture2D), true, true) as Texture2D, 81f, 70f, 129f, 95f);

			UsernameLabel = "username";
			UsernameLabelStyle = CachedElements.Fonts.CreateTextStyle("LoginGui60610", (int)11, new Color(0.8470588f, 1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
			UsernameInputBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 15f, 15f);

			PassLabel = "password";
			PassLabelStyle = CachedElements.Fonts.CreateTextStyle("LoginGui59688", (int)11, new Color(0.8470588f, 1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
			PassInputBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 15f, 15f);

			RepassLabel = "confirm password";
			RepassLabelStyle = CachedElements.Fonts.CreateTextStyle("LoginGui59680", (int)11, new Color(0.8470588f, 1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
			RepassInputBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 15f, 15f);

			EmailLabel = "e-mail";
			EmailLabelStyle = CachedElements.Fonts.CreateTextStyle("LoginGui60710", (int)11, new Color(0.8470588f, 1f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
			EmailInputBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/MessageArea.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 15f, 15f);

			RegisterBtnStyle = CachedElements.Buttons.CreateButtonStyle("LoginGui57586", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", (int)12, new Color(1f, 1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f, 1f), new Color(0f, 0.06666667f, 0.2392157f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
			RegisterBtn = new CnButton(RegisterBtnStyle, new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");

			BackToLoginBtnStyle = CachedElements.Buttons.CreateButtonStyle("LoginGui59722", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png", (int)12, new Color(1f, 1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f, 1f), new Color(0f, 0.06666667f, 0.2392157f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
			BackToLoginBtn = new CnButton(BackToLoginBtnStyle, new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");

			// These rects are local to the group opened in Render. NewsContentHandler reads
			// LoginBgRect to place the slider, whose anchor is the bottom edge at 140.0191 +
			// 374.6342 = 514.6533.
			LoginBgRect = new Rect(585.6548f, 140.0191f, 355.4905f, 374.6342f);
			UsernameLabelRect = new Rect(619.79f, 161.1023f, 278.91f, 18.251f);
			UsernameInputBgRect = new Rect(618.4886f, 179.2922f, 278.9088f, 30.0711f);
			PassLabelRect = new Rect(619.79f, 219.0023f, 278.91f, 18.251f);
			PassInputBgRect = new Rect(618.4886f, 237.1922f, 278.9088f, 30.0711f);
			RepassLabelRect = new Rect(619.79f, 276.9023f, 278.91f, 18.251f);
			RepassInputBgRect = new Rect(618.4886f, 295.0922f, 278.9088f, 30.0711f);
			EmailLabelRect = new Rect(619.79f, 334.8022f, 278.91f, 18.251f);
			EmailInputBgRect = new Rect(618.4886f, 352.9922f, 278.9088f, 30.0711f);
			RegisterBtnRect = new Rect(619.4094f, 395.1689f, 276.22f, 34.5178f);
			BackToLoginBtnRect = new Rect(619.4094f, 453.0689f, 103.6541f, 31.3221f);

			// Step 1 is counted before SetupHandler adds the second, so the panel becomes active
			// only after both assets and handler exist.
			GuiLoadingStep++;
			SetupHandler();
		}

		public void OnGUIContentStart()
		{
			if (GuiLoadingStep < 2)
			{
				return;
			}
			RegisterContentHandler.OnHandlerStart();
		}

		public void OnGUIContentEnable()
		{
			if (GuiLoadingStep < 2)
			{
				return;
			}
			this.SetupGUIContent();
			// Passes enabling on to the handler once setup is complete.
			RegisterContentHandler.OnHandlerEnable();
		}

		public void OnGUIContentDisable()
		{
			if (GuiLoadingStep < 2)
			{
				return;
			}
			RegisterContentHandler.OnHandlerDisable();
		}

		/// <summary>
		/// Starts true; LoginContentHandler.Init sets it false so the panel stays hidden until
		/// ShowRegister.
		/// </summary>
		public bool CanRender { get; set; } = true;

		public void Render()
		{
			if (GuiLoadingStep < 2)
			{
				return;
			}
			if (!this.CanRender)
			{
				return;
			}
			// The UI scale is applied before the group opens, so the group and all the rects
			// inside it are scaled together.
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
			GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(36.49701f, 75f, 1124.4f, 724.1628f), GUIAnchor.Center), "");

			LoginBg.Draw(LoginBgRect, GUI.color);

			GUI.Label(UsernameLabelRect, UsernameLabel, UsernameLabelStyle);
			UsernameInputBg.Draw(UsernameInputBgRect, GUI.color);

			GUI.Label(PassLabelRect, PassLabel, PassLabelStyle);
			PassInputBg.Draw(PassInputBgRect, GUI.color);

			GUI.Label(RepassLabelRect, RepassLabel, RepassLabelStyle);
			RepassInputBg.Draw(RepassInputBgRect, GUI.color);

			GUI.Label(EmailLabelRect, EmailLabel, EmailLabelStyle);
			EmailInputBg.Draw(EmailInputBgRect, GUI.color);

			RegisterBtn.Draw(RegisterBtnRect, "register");
			BackToLoginBtn.Draw(BackToLoginBtnRect, "< back");

			// The handler draws inside the same group, after the fixed parts, so its controls use
			// the same local coordinates and appear on top.
			RegisterContentHandler.RenderHandler();

			GUI.EndGroup();
		}

		public void Clear()
		{
			if (GuiLoadingStep < 2)
			{
				return;
			}
			// Forwarded only after setup; before that there is no handler to clear.
			RegisterContentHandler.ClearHandler();
		}
	}
}
