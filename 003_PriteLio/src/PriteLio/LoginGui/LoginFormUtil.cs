using CachedElements;
using Helpers;
using UnityEngine;

namespace PriteLio.LoginGui
{
    //Shared login/register form helpers.
    public class LoginFormUtil
    {
        /// <summary>
        /// Both Field and PasswordField cap typed text at this length, and ValidateCredentials
        /// rejects longer usernames and passwords with it too.
        /// </summary>
        public const int FieldMaxLength = 32;
        /// <summary>
        /// Minimum length for both username and password, e.g. "abc12345" passes and "abc1234"
        /// fails.
        /// </summary>
        public const int CredentialMinLength = 8;

        //Special characters accepted in passwords besides letters and digits.
        public const string PasswordSpecials = "!@#$%^&*()_+";

        //The immediate-mode GUI tints TextArea selection with one skin colour, so
        //it is pushed while a box is drawn and put back right after.
        public static readonly Color SelectionColor = new Color(41f / 255f, 97f / 255f, 199f / 255f, 1f);

        //Fixed veil used to freeze a form while its request is in transit.
        public static readonly Color BusyShade = new Color(0f, 0f, 0f, 0.45f);

        /// <summary>
        /// Guards against a second push overwriting the saved colour with SelectionColor, which
        /// would leave the skin tinted after the pop.
        /// </summary>
        private static bool selectionColorPushed = false;
        private static Color previousSelectionColor;

        public static void PushSelectionColor()
        {
            // A repeated push is ignored, so one pop always restores the colour seen at the first
            // push.
            if (selectionColorPushed) return;
            if (GUI.skin == null || GUI.skin.settings == null) return;
            previousSelectionColor = GUI.skin.settings.selectionColor;
            GUI.skin.settings.selectionColor = SelectionColor;
            selectionColorPushed = true;
        }

        public static void PopSelectionColor()
        {
            if (!selectionColorPushed) return;
            // The flag is cleared before the skin check so a pop with no skin still lets the next
            // push save a fresh colour.
            selectionColorPushed = false;
            if (GUI.skin == null || GUI.skin.settings == null) return;
            GUI.skin.settings.selectionColor = previousSelectionColor;
        }

        public static GUIStyle CreateInputStyle(string instanceKey)
        {
            GUIStyle style = Fonts.CreateTextStyle(instanceKey, 12, new Color(216f / 255f, 1f, 1f), TextAnchor.MiddleLeft, Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            style.wordWrap = false;
            GuiHelper.SetTextColor(style, new Color(216f / 255f, 1f, 1f));
            return style;
        }

        public static GUIStyle CreateHintStyle(string instanceKey)
        {
            GUIStyle style = Fonts.CreateTextStyle(instanceKey, 10, new Color(0.5f, 0.6f, 0.65f), TextAnchor.MiddleLeft, Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            style.wordWrap = false;
            return style;
        }

        public static GUIStyle CreateErrorStyle(string instanceKey)
        {
            GUIStyle style = Fonts.CreateTextStyle(instanceKey, 8, new Color(1f, 112f / 255f, 112f / 255f), TextAnchor.MiddleCenter, Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            style.wordWrap = true;
            return style;
        }

        //Band for the error text, inset 12px from each side of the box.
        public static Rect ErrorLineRect(Rect box, float y, float height)
        {
            return new Rect(box.x + 12f, y, box.width - 24f, height);
        }

        public static GUIStyle CreateCheckStyle(string instanceKey)
        {
            GUIStyle style = Fonts.CreateTextStyle(instanceKey, 12, new Color(1f, 1f, 1f), TextAnchor.MiddleCenter, Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
            style.wordWrap = false;
            return style;
        }

        //The text area of a field: 10px in from each side, 5px from top and bottom.
        public static Rect InnerRect(Rect background)
        {
            return new Rect(background.x + 10f, background.y + 5f, background.width - 20f, background.height - 10f);
        }

        //Field draws a text box and returns the edited value.
        public static string Field(Rect background, string controlName, string value, GUIStyle style)
        {
            if (value == null) value = "";
            GUI.SetNextControlName(controlName);
            string edited = GUI.TextField(InnerRect(background), value, FieldMaxLength, style);
            return CoordUtil.StringSplit(edited, '\n');
        }

        public static string PasswordField(Rect background, string controlName, string value, GUIStyle style)
        {
            if (value == null) value = "";
            string displayed;
            // Only layout and repaint get the masked string; other events pass the real text so
            // the text box edits actual characters instead of asterisks.
            if (Event.current.type == EventType.Repaint || Event.current.type == EventType.Layout)
            {
                displayed = "";
                for (int i = 0; i < value.Length; i++)
                {
                    // A password of 10 characters is shown as 10 asterisks.
                    displayed += "*";
                }
            }
            else
            {
                displayed = value;
            }
            GUI.SetNextControlName(controlName);
            //GUI.changed is cleared so only this field's edit is detected, and the
            //earlier flag is put back when the field did not change.
            bool changedBefore = GUI.changed;
            GUI.changed = false;
            // When this call runs on a repaint or layout pass, the returned text is the asterisk
            // string, so it is only taken when GUI.changed reports an edit.
            string edited = GUI.TextField(InnerRect(background), displayed, FieldMaxLength, style);
            if (GUI.changed)
            {
                value = CoordUtil.StringSplit(edited, '\n');
            }
            else
            {
                // Restoring the earlier flag keeps an edit made by another control in the same
                // pass from being lost.
                GUI.changed = changedBefore;
            }
            return value;
        }

        //Usernames are limited to letters, digits, _ and -.
        public static bool IsUsernameChar(char c)
        {
            if (c >= 'a' && c <= 'z') return true;
            if (c >= 'A' && c <= 'Z') return true;
            if (c >= '0' && c <= '9') return true;
            if (c == '_' || c == '-') return true;
            return false;
        }

        public static bool IsPasswordChar(char c)
        {
            if (c >= 'a' && c <= 'z') return true;
            if (c >= 'A' && c <= 'Z') return true;
            if (c >= '0' && c <= '9') return true;
            return PasswordSpecials.IndexOf(c) >= 0;
        }

        public static string CheckUsernameChars(string username)
        {
            if (username == null) return null;
            for (int i = 0; i < username.Length; i++)
            {
                if (!IsUsernameChar(username[i]))
                {
                    return "Username: only letters, numbers, - and _";
                }
            }
            return null;
        }

        public static string CheckPasswordChars(string password)
        {
            if (password == null) return null;
            for (int i = 0; i < password.Length; i++)
            {
                if (!IsPasswordChar(password[i]))
                {
                    return "Password: only letters, numbers and !@#$%^&*()_+";
                }
            }
            return null;
        }

        //The e-mail may only hold printable ASCII characters without spaces and
        //be at most 60 characters long.
        public static string CheckEmailChars(string email)
        {
            if (email == null) return null;
            for (int i = 0; i < email.Length; i++)
            {
                char c = email[i];
                // Rejects control characters, the space (32) and anything past '~' (126),
                // including all non-ASCII letters.
                if (c <= 32 || c > 126)
                {
                    return "E-mail: unsupported character";
                }
            }
            // The length check comes after the character scan, so a long address with a bad
            // character reports the character first.
            if (email.Length > 60) return "E-mail is too long";
            return null;
        }

        //ValidateCredentials runs before a request is sent, so wrong input never
        //leaves the client.
        public static string ValidateCredentials(string username, string password)
        {
            if (username == null) username = "";
            if (password == null) password = "";

            // Username errors are reported before any password error, and only the first failing
            // rule is returned.
            if (username.Length == 0) return "Enter a username";
            if (username.Length < CredentialMinLength) return "Username must be at least 8 characters";
            if (username.Length > FieldMaxLength) return "Username can be at most 32 characters";
            string usernameError = CheckUsernameChars(username);
            if (usernameError != null) return usernameError;

            if (password.Length == 0) return "Enter a password";
            if (password.Length < CredentialMinLength) return "Password must be at least 8 characters";
            if (password.Length > FieldMaxLength) return "Password can be at most 32 characters";
            return CheckPasswordChars(password);
        }

        //ValidateEmail is a light check, at least something@something.something.
        public static string ValidateEmail(string email)
        {
            if (email == null) email = "";
            if (email.Length == 0) return "Enter an e-mail address";

            string emailError = CheckEmailChars(email);
            if (emailError != null) return emailError;

            int at = email.IndexOf('@');
            // The '@' needs at least one character before it and one after it; "@x.y" and "a@"
            // both fail.
            if (at < 1 || at == email.Length - 1) return "Enter a valid e-mail address";
            // A second '@' anywhere after the first is rejected.
            if (email.IndexOf('@', at + 1) >= 0) return "Enter a valid e-mail address";

            // The dot search starts at the '@', so a dot only before it ("a.b@c") does not count;
            // "a@b." fails because the dot is last.
            int dot = email.IndexOf('.', at);
            if (dot < 0 || dot == email.Length - 1) return "Enter a valid e-mail address";

            return null;
        }

        //Placeholder draws the grey hint over a field that is still empty.
        public static void Placeholder(Rect background, string text, GUIStyle style)
        {
            GUI.Label(InnerRect(background), text, style);
        }

        //DrawBusyOverlay draws BusyShade over a form whose request is in transit.
        public static void DrawBusyOverlay(SlicedTexture2D shape, Rect area)
        {
            if (shape == null) return;
            shape.Draw(area, BusyShade);
        }

        //FreezeButton pins a panel button to its normal texture while its form
        //waits for a server response.
        public static void FreezeButton(CnButton button, GUIStyle style, bool frozen)
        {
            if (button == null) return;
            if (!frozen)
            {
                button.staticTexture = false;
                return;
            }
            // The normal-state background is copied in so the frozen button does not keep showing
            // a hover or pressed texture.
            if (style != null && style.normal != null && style.normal.background != null)
            {
                button.Texture = style.normal.background;
            }
            button.staticTexture = true;
        }

        public static bool EnterPressed()
        {
            if (Event.current.type != EventType.KeyDown) return false;
            return Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter;
        }

        //FindLoginUI locates the login layer, jumping first to its index in the
        //GameModes array before resorting to a full scene scan.
        public static PriteLioLogin FindLoginUI()
        {
            try
            {
                GameFrame gameFrame = GameFrame.Instance();
                // Index 1 is looked up directly first, and a full FindObjectOfType scan is only
                // done when that slot holds no PriteLioLogin.
                if (gameFrame != null && gameFrame.GameModes != null && gameFrame.GameModes.Length > 1 && gameFrame.GameModes[1] != null)
                {
                    PriteLioLogin cached = gameFrame.GameModes[1].GetComponent(typeof(PriteLioLogin)) as PriteLioLogin;
                    if (cached != null)
                    {
                        return cached;
                    }
                }
                return UnityEngine.Object.FindObjectOfType(typeof(PriteLioLogin)) as PriteLioLogin;
            }
            catch (System.Exception e)
            {
                // Any failure is logged and turns into a null result, so callers must handle null.
                Logger.LogError("FindLoginUI ERR: " + e);
            }
            return null;
        }

        public static void Alert(string message)
        {
            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", message);
        }
    }
}
