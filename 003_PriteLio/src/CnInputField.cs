using System;
using UnityEngine;
using Helpers;

/// <summary>
/// IMGUI text box drawn over a nine-sliced background that sends its text to submit listeners on
/// Enter and clears itself.
/// </summary>
public class CnInputField
{
    private static float fadeSpeed = 5f;
    /// <summary>
    /// Shared by all instances and only ever set to 0 here, so the click-away test compares
    /// hotControl with 0.
    /// </summary>
    private static int activeControl = 0;

    private UnityEngine.GUISkin guiskin;
    private GUIStyle baseStyle;
    private GUIStyle textFieldStyle;
    public GUIStyle curStyle;
    private SlicedTexture2D sliced;
    private bool fadeEnabled;
    private float fadeT;
    private int controlId;
    private bool isFocused;

    public Texture Texture;
    public string SubmitSound;
    public bool PasswordMode;

    private string text = string.Empty;
    private string placeholder = "Enter text...";

    public int MaxLength = -1;
    public string placeHolderText = "Enter Text..";


    public CnInputField(GUIStyle style, Rect SliceRect, string placeholderText)
    {
        curStyle = style;
        // baseStyle is a copy, so later changes to the passed style through curStyle do not reach
        // the text field style.
        baseStyle = new GUIStyle(style);
        sliced = new SlicedTexture2D(curStyle.normal.background, SliceRect.x, SliceRect.y, SliceRect.width, SliceRect.height);
        fadeEnabled = false;// most things are actually prefabbed to fade in, so for the current gui system state, it's safer to just have things fade out manually
        Texture = sliced.GetTexture();
        placeholder = placeholderText;
        // Overrides the field default of -1, so every field built by this constructor caps input
        // at 120 characters.
        MaxLength = 120; // this eventually writes into subject text

        guiskin = AssetLoader.LoadCustom("FFRGui/GUISkins/MainGUISkin.guiskin", typeof(GUISkin)) as GUISkin;

        // The text field draws with no backgrounds so only the sliced texture shows beneath it.
        textFieldStyle = new GUIStyle(baseStyle);
        textFieldStyle.normal.background = null;
        textFieldStyle.hover.background = null;
        textFieldStyle.active.background = null;
        textFieldStyle.focused.background = null;
    }

    public string Draw(Rect rect)
    {
        if (curStyle == null || sliced == null) return text;

        // Get a named GUI control name for the text box
        controlId = GUIUtility.GetControlID(FocusType.Keyboard);
        var controlName = "InputField_" + controlId;

        // Get Mouse Position
        var mousePos = Event.current.mousePosition;

        var isHovered = rect.Contains(mousePos);
        var isKeyEvent = Event.current.type == EventType.KeyDown;

        // Focus this element if clicked and active the "global"(per client) keyboard to not fire menu related events/shortcuts in the game while typing
        if (Event.current.type == EventType.MouseDown && rect.Contains(Event.current.mousePosition))
        {
            // Marks typing as active so game shortcuts stay off while this box has focus.
            Cached.AnyInputActive = true;
            isFocused = true;
            GUI.FocusControl(controlName);
        }

        // Submit logic: Catch the return or enter button press, send the text in a callback event, reset the input text
        if (isFocused){            
            if (isKeyEvent)
            {
                if (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter)
                {                    
                    if (onSubmit != null)
                        onSubmit(text);                                        
					// Text is cleared after listeners run, so handlers get the submitted value.
					text = string.Empty;
					isFocused = false;
					// AnyInputActive is cleared on submit so game shortcuts resume.
					Cached.AnyInputActive = false;
					GUIUtility.hotControl = 0;
					activeControl = 0;
					// pass it on to the keyboard control so that when the menu disappears the keyboard control doesn't accidentally use it to close the menu
					Event.current.Use();
					GUIUtility.keyboardControl = 0;  // clear keyboard focus
                }                
            }

        }
                
        // If you click elsewhere we abort the current input and set our own input active boolean to false.
        if (GuiHelper.GetMouseDistanceToRect(rect) > 0)
        {
            // Uses Input rather than the IMGUI event, so every field receives the same click in
            // its OnGUI pass.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {                
                if (GUIUtility.hotControl == activeControl && isFocused)
				{                    
                    Cached.AnyInputActive = false;
					isFocused = false;
                    GUIUtility.hotControl = 0;
                    
					activeControl = 0;
					// pass it on to the keyboard control so that when the menu disappears the keyboard control doesn't accidentally use it to close the menu
					Event.current.Use();
					GUIUtility.keyboardControl = 0;  // clear keyboard focus
				}
            }
        }

        // Handle text colors with fallbacks
        Color normal = (curStyle.onNormal.textColor.a > 0) ? curStyle.onNormal.textColor : Color.white;
        Color hover = (curStyle.onHover.textColor.a > 0) ? curStyle.onHover.textColor : normal;
        Color active = (curStyle.onActive.textColor.a > 0) ? curStyle.onActive.textColor : hover;


        // fade to states
        Color targetColor = normal;
        if (isFocused)
            targetColor = active;
        else if (isHovered)
            targetColor = hover;
        else
            targetColor = normal;
		
		// use the custom defined active texture or use the standard most likely baked into the chosen input (hover or normal)
		Texture2D tex = sliced.GetTexture();
		if(isFocused && curStyle.active.background != null)
			tex = curStyle.active.background;
		else if(isHovered && curStyle.hover.background != null)
			tex = curStyle.hover.background;
		else if (curStyle.normal.background != null)
			tex = curStyle.normal.background;
		
		// The texture is set every draw, so the sliced texture keeps whichever state was last
		// shown.
		sliced.SetTexture(tex);
        sliced.Draw(rect, targetColor);
        
        // Sets the global skin and leaves it set for the rest of this GUI pass.
        GUI.skin = guiskin;
        GUI.SetNextControlName(controlName);

        // Draw the GUI system's currently functional text box
		string newText = GUI.TextField(rect, text, MaxLength > 0 ? MaxLength : short.MaxValue, textFieldStyle);

		// Replace old text widget's enter submit functionality with our live input check
		if(newText != text){
			// Line breaks are stripped so pasted or typed newlines never reach the stored text.
			newText = newText.Replace("\n", "").Replace("\r", ""); // reset on enter
			text = newText;
		}

        // Baked texture does not have placeholder text. Just has an empty box if no text is active. So we draw a label over top if there is no text
        if (string.IsNullOrEmpty(text) && !isFocused)
        {
            // The placeholder shows only when empty and unfocused, so it disappears once the box
            // is clicked.
            GUI.Label(rect, placeholder, textFieldStyle);
        }

        return text;
    }

    public void Reset()
    {
        Cached.AnyInputActive = false;
        text = string.Empty;
        isFocused = false;
    }

    public void SetText(string  value)
    {
        text = value;
    }

    public string GetText()
    {
        return text;
    }


    /// <summary>
    /// Handlers only build up through OnSubmit; the same handler added twice runs twice.
    /// </summary>
    private event InputFieldSubmitHandler onSubmit;

    /// <summary>
    /// Register a callback for when a player hits enter in the text field
    /// </summary>
    /// <param name="handler"></param>
    public void OnSubmit(InputFieldSubmitHandler handler)
    {
        onSubmit += handler;
    }

    /// <summary>
    /// Clear the callbacks for when a player hits enter
    /// </summary>
    public void ClearListeners()
    {
        onSubmit = null;
    }
}
