/*
 * Runs the register panel's form. RenderHandler is called each frame and draws the username,
 * password, repeat and e-mail fields through LoginFormUtil, then shows one error line below the
 * register button. While the login UI reports a request in progress, input is disabled, both
 * buttons are frozen and the details box is greyed out. The register button or Enter calls Submit,
 * which checks the trimmed values, copies the username to the login panel and passes the data to
 * PriteLioLogin.SubmitRegister. The back button returns to the login panel, and the two password
 * fields are cleared whenever the panel is shown, cleared or left.
 */
using Helpers;
using UnityEngine;

namespace PriteLio.LoginGui
{
    public class RegisterContentHandler : CnBehaviour
    {
        public LoginGui LoginGui;
        public RegisterContent RegisterContent;

        /// <summary>
        /// These are bound to the text boxes and written back every frame. Username and Email stay
        /// filled between visits, but the two passwords do not.
        /// </summary>
        public string Username = "";
        public string Password = "";
        public string RepeatPassword = "";
        public string Email = "";

        /// <summary>
        /// Found on first use and looked up again on each render or submit until it is found.
        /// </summary>
        private PriteLioLogin loginUI;
        private GUIStyle inputStyle;
        private GUIStyle hintStyle;
        private GUIStyle errorStyle;
        /// <summary>
        /// The message from the last rejected Submit. It is shown only when no live error is
        /// present, and any edit clears it.
        /// </summary>
        private string submitError = null;
        private bool initialized = false;
        private bool focusApplied = false;

        /// <summary>
        /// The flag is set first so that Init runs only once. ClearListeners leaves each button
        /// with just this handler's click action.
        /// </summary>
        private void Init()
        {
            initialized = true;

            inputStyle = LoginFormUtil.CreateInputStyle("LoginGui-RegisterInput");
            hintStyle = LoginFormUtil.CreateHintStyle("LoginGui-RegisterHint");
            errorStyle = LoginFormUtil.CreateErrorStyle("LoginGui-RegisterError");

            RegisterContent.RegisterBtn.ClearListeners();
            RegisterContent.RegisterBtn.OnClicked(delegate()
            {
                Submit();
            });

            RegisterContent.BackToLoginBtn.ClearListeners();
            RegisterContent.BackToLoginBtn.OnClicked(delegate()
            {
                BackToLogin();
            });
        }

        /// <summary>
        /// Resetting focusApplied makes the username field take focus again on the next repaint.
        /// </summary>
        public void OnPanelShown()
        {
            Password = "";
            RepeatPassword = "";
            submitError = null;
            focusApplied = false;
        }

        /// <summary>
        /// Checks the raw text while the user types. It looks only at allowed characters, not at
        /// lengths, and returns the first problem it finds in the order username, password, match,
        /// e-mail. The repeat is compared as a prefix, so for password "abcdefgh" the repeat "abc"
        /// gives no error while "abd" gives a mismatch.
        /// </summary>
        private string GetLiveError()
        {
            string usernameError = LoginFormUtil.CheckUsernameChars(Username);
            if (usernameError != null) return usernameError;
            string passwordError = LoginFormUtil.CheckPasswordChars(Password);
            if (passwordError != null) return passwordError;
            if (RepeatPassword != null && RepeatPassword.Length > 0 && !Password.StartsWith(RepeatPassword))
            {
                return "Passwords do not match";
            }
            return LoginFormUtil.CheckEmailChars(Email);
        }

        //The row sits 2px under the button and stays centred across the width of
        //the details box.
        private void DrawErrorLine()
        {
            // A live error takes priority over the stored submit error.
            string message = GetLiveError();
            if (message == null) message = submitError;
            if (message == null) return;
            Rect button = RegisterContent.RegisterBtnRect;
            // For a button at y 200 with height 30, the row starts at y 232 and is 21 pixels tall.
            GUI.Label(LoginFormUtil.ErrorLineRect(RegisterContent.LoginBgRect, button.y + button.height + 2f, 21f), message, errorStyle);
        }

        //BackToLogin hands the form back to the main menu and leaves the typed
        //username in place.
        public void BackToLogin()
        {
            if (LoginGui == null || LoginGui.LoginContent == null) return;

            Password = "";
            RepeatPassword = "";

            // Only one of the two panels renders at a time, so the flags are switched together.
            RegisterContent.CanRender = false;
            LoginGui.LoginContent.CanRender = true;

            LoginContentHandler loginContentHandler = LoginGui.LoginContent.LoginContentHandler;
            if (loginContentHandler != null)
            {
                loginContentHandler.OnPanelShown();
            }
        }

        //Submit validates the form and hands it on to the login UI.
        private void Submit()
        {
            if (loginUI == null) loginUI = LoginFormUtil.FindLoginUI();
            if (loginUI == null) return;
            // Nothing is sent while a request is in progress or a system popup is open.
            if (loginUI.bButtonLogin || cnSystemMessageManager.IsSysPopUp()) return;

            string username = Username == null ? "" : Username.Trim();
            string password = Password == null ? "" : Password.Trim();
            string repeat = RepeatPassword == null ? "" : RepeatPassword.Trim();
            string email = Email == null ? "" : Email.Trim();

            // The checks run in order: credentials, then the password match, then the e-mail, and
            // only the first failure is stored. For example, password "abcdefgh" with repeat
            // "abcdefg" passes the credentials check and fails the match.
            string credentialError = LoginFormUtil.ValidateCredentials(username, password);
            if (credentialError != null)
            {
                submitError = credentialError;
                return;
            }
            // This compares the full trimmed strings, which is stricter than the prefix check used
            // by GetLiveError.
            if (password != repeat)
            {
                submitError = "Passwords do not match";
                return;
            }
            string emailError = LoginFormUtil.ValidateEmail(email);
            if (emailError != null)
            {
                submitError = emailError;
                return;
            }

            submitError = null;

            // The trimmed values replace the typed ones. The passwords are not written back.
            Username = username;
            Email = email;

            //Hand the username over to the login panel.
            LoginContentHandler loginContentHandler = LoginGui != null && LoginGui.LoginContent != null ? LoginGui.LoginContent.LoginContentHandler : null;
            if (loginContentHandler != null)
            {
                loginContentHandler.Username = username;
            }

            loginUI.SubmitRegister(username, password, email);
        }

        public void RenderHandler()
        {
            try
            {
                if (!initialized) Init();
                if (loginUI == null) loginUI = LoginFormUtil.FindLoginUI();

                // Disabling the GUI makes the fields and buttons ignore input during a request,
                // and the earlier setting is restored below.
                bool busy = loginUI != null && loginUI.bButtonLogin;
                bool guiEnabledBefore = GUI.enabled;
                if (busy)
                {
                    GUI.enabled = false;
                }

                // Every exit pops this again, including the catch block, so an exception while
                // drawing does not leave the skin's selection colour changed.
                LoginFormUtil.PushSelectionColor();

                // These snapshots show whether this frame's fields changed any value.
                string usernameBefore = Username;
                string passwordBefore = Password;
                string repeatBefore = RepeatPassword;
                string emailBefore = Email;

                Username = LoginFormUtil.Field(RegisterContent.UsernameInputBgRect, "pritelio_reg_user", Username, inputStyle);
                // The hint is drawn after the field, over the empty box.
                if (Username.Length == 0) LoginFormUtil.Placeholder(RegisterContent.UsernameInputBgRect, "8-32 letters, numbers, - or _", hintStyle);

                Password = LoginFormUtil.PasswordField(RegisterContent.PassInputBgRect, "pritelio_reg_pass", Password, inputStyle);
                if (Password.Length == 0) LoginFormUtil.Placeholder(RegisterContent.PassInputBgRect, "at least 8 characters", hintStyle);

                RepeatPassword = LoginFormUtil.PasswordField(RegisterContent.RepassInputBgRect, "pritelio_reg_repass", RepeatPassword, inputStyle);
                if (RepeatPassword.Length == 0) LoginFormUtil.Placeholder(RegisterContent.RepassInputBgRect, "repeat your password", hintStyle);

                Email = LoginFormUtil.Field(RegisterContent.EmailInputBgRect, "pritelio_reg_mail", Email, inputStyle);
                if (Email.Length == 0) LoginFormUtil.Placeholder(RegisterContent.EmailInputBgRect, "used for account recovery", hintStyle);

                LoginFormUtil.PopSelectionColor();

                //Any edit drops the last rejection, otherwise the error line
                //keeps pointing at fields that were already corrected.
                if (Username != usernameBefore || Password != passwordBefore || RepeatPassword != repeatBefore || Email != emailBefore)
                {
                    submitError = null;
                }

                DrawErrorLine();

                //While a request is out both buttons are frozen and the details
                //box is veiled.
                LoginFormUtil.FreezeButton(RegisterContent.RegisterBtn, RegisterContent.RegisterBtnStyle, busy);
                LoginFormUtil.FreezeButton(RegisterContent.BackToLoginBtn, RegisterContent.BackToLoginBtnStyle, busy);
                if (busy)
                {
                    // The veil covers the whole details box, including the fields that were just
                    // drawn.
                    LoginFormUtil.DrawBusyOverlay(RegisterContent.LoginBg, RegisterContent.LoginBgRect);
                }

                GUI.enabled = guiEnabledBefore;

                // This is checked after GUI.enabled is restored, and Submit itself refuses while
                // busy. Use() consumes the key so no other control acts on the same Enter.
                if (LoginFormUtil.EnterPressed())
                {
                    Submit();
                    Event.current.Use();
                }

                //The username field gets the focus once, on a repaint event.
                if (!focusApplied && Event.current.type == EventType.Repaint)
                {
                    GUI.FocusControl("pritelio_reg_user");
                    focusApplied = true;
                }
            }
            catch (System.Exception e)
            {
                LoginFormUtil.PopSelectionColor();
                Logger.LogError("RegisterContentHandler.RenderHandler ERR: " + e);
            }
        }

        /// <summary>
        /// Clears the same state as OnPanelShown but keeps Username and Email.
        /// </summary>
        public void ClearHandler()
        {
            Password = "";
            RepeatPassword = "";
            submitError = null;
            focusApplied = false;
        }

        public void OnHandlerStart()
        {
            if (!initialized) Init();
        }

        /// <summary>
        /// The username field will take focus again at the next repaint.
        /// </summary>
        public void OnHandlerEnable()
        {
            focusApplied = false;
        }

        public void OnHandlerDisable()
        {
        }
    }
}
