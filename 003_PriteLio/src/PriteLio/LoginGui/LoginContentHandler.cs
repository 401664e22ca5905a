/*
 * Runs the login panel's form on every GUI pass. It builds its styles and a "create a new account"
 * button on first use, then draws username and password fields with placeholders. It checks the
 * input and passes the credentials to the login UI that LoginFormUtil finds, or shows an error
 * line under the form. Remember-me is kept in PlayerPrefs under "IDSaved" and "UserID" and shown
 * on the checkbox. Focus is placed once per showing: several entry points reset focusApplied, and
 * the next Repaint sets it again. While the login UI's bButtonLogin flag is set, the fields are
 * disabled and the buttons are frozen.
 */
using UnityEngine;

namespace PriteLio.LoginGui
{
	public class LoginContentHandler : CnBehaviour
	{
		public LoginGui LoginGui;
		public LoginContent LoginContent;

		/// <summary>
		/// Can be set from outside through SetCredentials or ApplyRegisteredAccount; a successful
		/// Submit writes back the trimmed value.
		/// </summary>
		public string Username = "";
		public string Password = "";
		public bool RememberMe = false;

		private PriteLioLogin loginUI;
		private GUIStyle inputStyle, hintStyle, checkStyle, errorStyle;
		/// <summary>
		/// Null means no error line is drawn; any edit to either field clears it on the next pass.
		/// </summary>
		private string submitError;
		private CnButton registerBtn;

		private const float RegisterBtnGap = 9.5f;
		private const float RegisterBtnHeight = 30f;

		/// <summary>
		/// Absolute rect of the "create a new account" button (below the login
		/// button). News slider follows this when the login panel is shown.
		/// </summary>
		public Rect GetRegisterBtnRect()
		{
			Rect bg = LoginContent.LoginBgRect;
			Rect login = LoginContent.LoginBtnRect;
			// Example: with LoginBgRect y=100, height=200 and a login button at x=50, width=120,
			// the result is (50, 309.5, 120, 30).
			return new Rect(login.x, bg.y + bg.height + RegisterBtnGap, login.width, RegisterBtnHeight);
		}

		private bool initialized = false;
		private bool focusApplied = false;
		/// <summary>
		/// Set by SetCredentials and consumed by the next RenderHandler, which drops keyboard focus
		/// so a focused text field does not keep editing its previous text.
		/// </summary>
		private bool dropFocusRequested = false;

		/// <summary>
		/// Sets initialized first, so a second call from RenderHandler or OnHandlerStart does not
		/// rebuild the button or re-add listeners.
		/// </summary>
		private void Init()
		{
			initialized = true;
			inputStyle = LoginFormUtil.CreateInputStyle("LoginGui-LoginInput");
			hintStyle = LoginFormUtil.CreateHintStyle("LoginGui-LoginHint");
			checkStyle = LoginFormUtil.CreateCheckStyle("LoginGui-LoginCheck");
			errorStyle = LoginFormUtil.CreateErrorStyle("LoginGui-LoginError");

			registerBtn = new CnButton(
				CachedElements.Buttons.CreateButtonStyle("LoginGui-CreateAccountBtn", "FFRGui/Common/bt_n.png", "FFRGui/Common/bt_h.png", "FFRGui/Common/bt_h.png",
					12, new Color(1f, 1f, 1f), new Color(0f, 0.09803922f, 0.282353f), new Color(0f, 0.06666667f, 0.2392157f), new Color(1f, 1f, 1f),
					new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0))),
				new Rect(7f, 7f, 7f, 7f), CnButton.PressEffect.Scale, "default");

			// Replace whatever handlers the login button and the checkbox were built with.
			LoginContent.LoginBtn.ClearListeners();
			LoginContent.LoginBtn.OnClicked(() => Submit());

			LoginContent.RememberMeChkBtn.ClearListeners();
			LoginContent.RememberMeChkBtn.OnClicked(() => SetRememberMe(!RememberMe));
			registerBtn.ClearListeners();
			registerBtn.OnClicked(() => ShowRegister());

			// Registration starts hidden until "create a new account" is pressed.
			if (LoginGui != null && LoginGui.RegisterContent != null)
			{
				LoginGui.RegisterContent.CanRender = false;
			}

			LoadSavedLogin();
		}

		private void LoadSavedLogin()
		{
			// Only the value 1 turns remember-me on. Only the username is ever restored; no
			// password is read from PlayerPrefs.
			RememberMe = PlayerPrefs.GetInt("IDSaved", 0) == 1;
			if (RememberMe)
			{
				Username = PlayerPrefs.GetString("UserID", "");
			}
			ApplyRememberMeVisual();
		}

		private void SetRememberMe(bool state)
		{
			RememberMe = state;
			PlayerPrefs.SetInt("IDSaved", state ? 1 : 0);
			// Turning it off also erases the saved ID. Turning it on writes no name here;
			// ApplyRegisteredAccount writes one, and Submit passes RememberMe on to SubmitLogin.
			if (!state)
			{
				PlayerPrefs.SetString("UserID", "");
			}
			ApplyRememberMeVisual();
		}

		private void ApplyRememberMeVisual()
		{
			if (LoginContent != null && LoginContent.RememberMeChkBtn != null)
			{
				LoginContent.RememberMeChkBtn.SetSelect(RememberMe);
			}
		}

		public void SetCredentials(string user, string pass)
		{
			Username = user ?? "";
			Password = pass ?? "";
			submitError = null;
			// Remember-me is left as it is; only the fields, the error and the focus change.
			dropFocusRequested = true;
		}

		public void ApplyRegisteredAccount(string username)
		{
			Username = username ?? "";
			// Remember-me goes on before the name is written, so LoadSavedLogin restores this name
			// on the next start.
			SetRememberMe(true);
			PlayerPrefs.SetString("UserID", Username);
		}

		public void ShowRegister()
		{
			// With no registration panel, the login panel stays on screen unchanged.
			if (LoginGui == null || LoginGui.RegisterContent == null)
			{
				return;
			}
			LoginContent.CanRender = false;
			LoginGui.RegisterContent.CanRender = true;
			// Lets the login fields take focus again when this panel comes back.
			focusApplied = false;
			RegisterContentHandler registerHandler = LoginGui.RegisterContent.RegisterContentHandler;
			if (registerHandler != null)
			{
				registerHandler.OnPanelShown();
			}
		}

		public void OnPanelShown()
		{
			focusApplied = false;
		}

		private void Submit()
		{
			if ((Object)loginUI == (Object)null)
			{
				// The login UI is looked up lazily and cached. If none is found, Submit does
				// nothing and shows no error.
				loginUI = LoginFormUtil.FindLoginUI();
			}
			if ((Object)loginUI == (Object)null)
			{
				return;
			}
			// Presses are ignored while a request is in flight or a system popup is open.
			if (loginUI.bButtonLogin || cnSystemMessageManager.IsSysPopUp())
			{
				return;
			}
			// Example: "  bob " becomes "bob". A password of only spaces trims to empty and gets
			// "Enter your password".
			string u = Username == null ? "" : Username.Trim();
			string p = Password == null ? "" : Password.Trim();
			if (u.Length == 0)
			{
				submitError = "Enter your username";
				return;
			}
			if (p.Length == 0)
			{
				submitError = "Enter your password";
				return;
			}
			submitError = null;
			Username = u;
			Password = p;
			// The trimmed values are written back before sending, so the fields show exactly what
			// was submitted.
			loginUI.SubmitLogin(u, p, RememberMe);
		}

		public void RenderHandler()
		{
			try
			{
				if (!initialized)
				{
					Init();
				}
				if ((Object)loginUI == (Object)null)
				{
					loginUI = LoginFormUtil.FindLoginUI();
				}
				if (dropFocusRequested)
				{
					dropFocusRequested = false;
					GUIUtility.keyboardControl = 0;
					// Force one fresh focus pass.
					focusApplied = false;
				}
				// Disable input while a login request is in flight.
				bool busy = (Object)loginUI != (Object)null && loginUI.bButtonLogin;
				// Saved so only the text fields are greyed; it is restored at the line with
				// GUI.enabled = enabledBefore, and the buttons are frozen through FreezeButton
				// instead.
				bool enabledBefore = GUI.enabled;
				if (busy)
				{
					GUI.enabled = false;
				}

				LoginFormUtil.PushSelectionColor();
				string prevUser = Username;
				string prevPass = Password;
				// The control names given here are the ones GUI.FocusControl uses further down.
				Username = LoginFormUtil.Field(LoginContent.UsernameInputBgRect, "pritelio_login_user", Username, inputStyle);
				if (Username.Length == 0)
				{
					LoginFormUtil.Placeholder(LoginContent.UsernameInputBgRect, "enter your username", hintStyle);
				}
				Password = LoginFormUtil.PasswordField(LoginContent.PassInputBgRect, "pritelio_login_pass", Password, inputStyle);
				if (Password.Length == 0)
				{
					LoginFormUtil.Placeholder(LoginContent.PassInputBgRect, "enter your password", hintStyle);
				}
				LoginFormUtil.PopSelectionColor();
				if (Username != prevUser || Password != prevPass)
				{
					submitError = null;
				}
				if (submitError != null)
				{
					Rect hint = LoginContent.RememberMeLabelRect;
					// The error line sits 2 units below the remember-me label and is 18 units
					// high.
					GUI.Label(LoginFormUtil.ErrorLineRect(LoginContent.LoginBgRect, hint.y + hint.height + 2f, 18f), submitError, errorStyle);
				}
				GUI.enabled = enabledBefore;

				if (RememberMe)
				{
					GUI.Label(LoginContent.RememberMeChkBtnRect, "X", checkStyle);
				}
				LoginFormUtil.FreezeButton(LoginContent.LoginBtn, LoginContent.LoginBtnStyle, busy);
				LoginFormUtil.FreezeButton(LoginContent.RememberMeChkBtn, LoginContent.RememberMeChkBtnStyle, busy);
				LoginFormUtil.FreezeButton(registerBtn, registerBtn.baseStyle, busy);

				Rect regBtnRect = GetRegisterBtnRect();
				registerBtn.Draw(regBtnRect, "create a new account");
				if (busy)
				{
					LoginFormUtil.DrawBusyOverlay(LoginContent.LoginBg, LoginContent.LoginBgRect);
					LoginFormUtil.DrawBusyOverlay(registerBtn.sliced, regBtnRect);
				}

				if (LoginFormUtil.EnterPressed())
				{
					Submit();
					// The Enter event is consumed so no other control reacts to the same key
					// press.
					Event.current.Use();
				}

				// Focus is set only on a Repaint event, and once per showing. An empty username
				// gets focus; otherwise the password field does.
				if (!focusApplied && Event.current.type == EventType.Repaint)
				{
					GUI.FocusControl(Username.Length == 0 ? "pritelio_login_user" : "pritelio_login_pass");
					focusApplied = true;
				}
			}
			catch (System.Exception e)
			{
				// Pairs with the PushSelectionColor above, so an exception partway through the
				// pass is logged without leaving the colour pushed.
				LoginFormUtil.PopSelectionColor();
				Logger.LogError("LoginContentHandler.RenderHandler ERR: " + e);
			}
		}

		public void ClearHandler()
		{
			// Only the password is wiped; the username stays for the next showing.
			Password = "";
			submitError = null;
			focusApplied = false;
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
			focusApplied = false;
			// Restore the remember-me checkbox state; Init() runs it the first time.
			if (initialized)
			{
				ApplyRememberMeVisual();
			}
		}

		public void OnHandlerDisable()
		{
		}
	}
}
