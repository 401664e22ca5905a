using System;
using UnityEngine;

/// <summary>
/// IMGUI button drawn over a nine-sliced background, with a press effect, a click sound and click
/// listeners. Draw returns true in the frame the button is clicked.
/// </summary>
public class CnButton
{
    public enum PressEffect
    {
        /// <summary>
        /// The button moves down a little while pressed.
        /// </summary>
        Down,
        /// <summary>
        /// The button shrinks a little while pressed.
        /// </summary>
        Scale,
    }

    public GUIStyle baseStyle;
    public GUIStyle curStyle;
    public SlicedTexture2D sliced;
    public PressEffect pressEffect;
    /// <summary>
    /// Sound played on a click: "default" the common click, empty none.
    /// </summary>
    public string ButtSound;
    /// <summary>
    /// The background shown; while staticTexture is set it stays as it is instead of following
    /// hover and press.
    /// </summary>
    public Texture Texture;
    public bool staticTexture;
    /// <summary>
    /// A selected button (a ticked check box, the current tab) shows its active texture.
    /// </summary>
    public bool selected;
    /// <summary>
    /// Whether the mouse was over the button when it was last drawn.
    /// </summary>
    public bool isMouseOver;

    private ButtonClickHandler clickListeners;
    private Action<CnButton> buttonClickListeners;
    private ButtonHoldHandler holdListeners;

    public CnButton(GUIStyle style, Rect SliceRect, PressEffect effect, string sound = "default")
    {
        curStyle = style;
        baseStyle = new GUIStyle(style);
        sliced = new SlicedTexture2D(style.normal.background, SliceRect.x, SliceRect.y, SliceRect.width, SliceRect.height);
        pressEffect = effect;
        ButtSound = sound;
        Texture = sliced.GetTexture();
    }

    public void OnClicked(ButtonClickHandler listener)
    {
        clickListeners += listener;
    }

    /// <summary>
    /// A listener that gets the button; generic so that a parameterless delegate picks the
    /// overload above.
    /// </summary>
    public void OnClicked<T>(Action<T> listener) where T : CnButton
    {
        buttonClickListeners += button => listener((T)button);
    }

    /// <summary>
    /// Listeners called every frame while the button is held down.
    /// </summary>
    public void OnHolding(ButtonHoldHandler listener)
    {
        holdListeners += listener;
    }

    public void SetSelect(bool select)
    {
        selected = select;
    }

    /// <summary>
    /// Drops the hover state and shows the normal texture again, as for a button not drawn.
    /// </summary>
    public void Reset()
    {
        isMouseOver = false;
        if (!staticTexture) Texture = curStyle.normal.background;
    }

    public void ClearListeners()
    {
        clickListeners = null;
        buttonClickListeners = null;
        holdListeners = null;
    }

    public bool Draw(Rect rect, string text = "")
    {
        if (curStyle == null) return false;

        bool hovered = rect.Contains(Event.current.mousePosition);
        isMouseOver = hovered;
        bool pressed = hovered && Input.GetMouseButton(0);
        if (!staticTexture)
        {
            Texture2D tex = curStyle.normal.background;
            if ((pressed || selected) && curStyle.active.background != null)
                tex = curStyle.active.background;
            else if (hovered && curStyle.hover.background != null)
                tex = curStyle.hover.background;
            Texture = tex;
        }

        Rect drawRect = rect;
        if (pressed)
        {
            if (pressEffect == PressEffect.Down)
            {
                drawRect.y += 1f;
            }
            else
            {
                float dw = rect.width * 0.05f, dh = rect.height * 0.05f;
                drawRect = new Rect(rect.x + dw / 2f, rect.y + dh / 2f, rect.width - dw, rect.height - dh);
            }
        }
        sliced.SetTexture(Texture as Texture2D);
        sliced.Draw(drawRect, GUI.color);

        // The text and the click come from a button without backgrounds over the sliced texture.
        GUIStyle textStyle = new GUIStyle(curStyle);
        textStyle.normal.background = null;
        textStyle.hover.background = null;
        textStyle.active.background = null;
        bool clicked = GUI.Button(drawRect, text, textStyle);
        if (pressed && holdListeners != null) holdListeners();
        if (clicked)
        {
            if (!string.IsNullOrEmpty(ButtSound))
                SoundUtil.Playsound(ButtSound == "default" ? "Button_Click" : ButtSound);
            if (clickListeners != null) clickListeners();
            if (buttonClickListeners != null) buttonClickListeners(this);
        }
        return clicked;
    }
}
