/*
 * Draws a full-screen aiming overlay: four dark panels frame a 660x660 crosshair image centred on
 * screen, and a vertical power gauge to its left shows a marker driven by SetPower. Start must run
 * before OnGUI because it sets the fixed sizes and pulls the styles from skin. Repos then
 * recomputes positions from the screen size on every OnGUI.
 */
using UnityEngine;

public class PriteLioLauncher : MonoBehaviour
{
    public Rect rectBack1;

    public Rect rectBack2;

    public Rect rectBack3;

    public Rect rectBack4;

    public Rect rectCross;

    public Rect rectPower;

    public Rect rectGage;

    public Rect rectGageArea;

    public Rect rectGageBar;

    public Rect rectTip;

    public Rect winBack;

    private float fPower;

    public GUISkin skin;

    private bool bDown;

    public GUIStyle back;

    public GUIStyle gage;

    public GUIStyle bar;

    public GUIStyle smalllabel;

    private Texture CrossTexture;

    /// <summary>
    /// Used as given by OnGUI: 0 puts the marker at the bottom of the gauge and 1 at the top.
    /// </summary>
    public void SetPower(float f)
    {
        fPower = f;
    }

    public void Down()
    {
        bDown = true;
    }

    public void Start()
    {
        fPower = 0f;
        bDown = false;
        rectCross = new Rect(0f, 0f, 660f, 660f);
        rectGage = new Rect(0f, 0f, 169f, 595f);
        rectGageBar = new Rect(0f, 0f, 87f, 31f);
        rectGageArea = new Rect(42f, 30f, 87f, 500f);
        rectPower = new Rect(0f, 0f, 169f, 30f);
        rectTip = new Rect(10f, 560f, 150f, 30f);
        back = skin.GetStyle("launchback");
        gage = skin.GetStyle("launchbarback");
        bar = skin.GetStyle("launchbar");
        smalllabel = skin.GetStyle("smalllabel");
    }

    /// <summary>
    /// Example at 1920x1080: the top panel is 210 px tall and the left panel 630 px wide, the cross
    /// sits at (630, 210), the right panel starts at x 1290, and the gauge's x is 630 - 179 = 451.
    /// </summary>
    private void Repos()
    {
        rectBack1.x = 0f;
        rectBack1.y = 0f;
        rectBack1.width = Screen.width;
        // Integer casts drop the half pixel when the leftover space is odd.
        rectBack1.height = (int)(Screen.height - rectCross.height) / 2;
        rectBack2.x = 0f;
        rectBack2.y = rectBack1.height;
        rectBack2.width = (int)(Screen.width - rectCross.width) / 2;
        rectBack2.height = Screen.height - rectBack1.height;
        rectCross.x = rectBack2.width;
        rectCross.y = rectBack1.height;
        rectBack3.x = rectCross.x;
        rectBack3.y = rectCross.y + rectCross.height;
        rectBack3.width = Screen.width - rectCross.x;
        rectBack3.height = Screen.height - rectCross.y + rectCross.height;
        rectBack4.x = rectCross.x + rectCross.width;
        rectBack4.y = rectBack1.height;
        rectBack4.width = Screen.width - rectCross.x - rectCross.width;
        rectBack4.height = rectCross.height;
        rectGage.x = rectCross.x - (rectGage.width + 10f);
        rectGage.y = rectCross.y + 30f;
        rectPower.x = rectGage.x;
        rectPower.y = rectGage.y - rectPower.width;
        winBack.x = 0f;
        winBack.y = 0f;
        winBack.width = Screen.width;
        winBack.height = Screen.height;
        if (CrossTexture == null)
        {
            // Loaded once on first layout; until it arrives the cross is simply not drawn.
            CrossTexture = (AssetLoader.Load("TutorialAssets/launchcross.png", typeof(Texture), true, false, true) as Texture);
        }
    }

    private void OnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(global::GlobalUIScaler.GUIAnchor.Center);
        // The caller's skin is saved and restored at the end, so this overlay doesn't change other
        // windows' look.
        GUISkin skin = GUI.skin;
        GUI.skin = this.skin;
        GUI.depth = 9;
        Repos();
        GUI.color = Color.white;
        GUI.BeginGroup(winBack);
        GUI.Label(rectBack1, "", back);
        GUI.Label(rectBack2, "", back);
        GUI.Label(rectBack3, "", back);
        GUI.Label(rectBack4, "", back);
        if ((bool)CrossTexture)
        {
            GUI.DrawTexture(rectCross, CrossTexture);
        }

        GUI.Label(rectPower, TextManager.GetStr("POWER"));
        GUI.BeginGroup(rectGage, gage);
        GUI.Label(rectTip, TextManager.GetStr("HOLD SPACE BAR TO SET POWER AND RELEASE TO FIRE"), smalllabel);
        GUI.BeginGroup(rectGageArea);
        Rect rect = rectGageArea;
        // The marker travels 500 - 31 = 469 px: power 0.5 puts its top at 234.5 inside the gauge
        // area.
        rectGageBar.y = (rect.height - rectGageBar.height) * (1f - fPower);
        GUI.Label(rectGageBar, "", bar);
        GUI.EndGroup();
        GUI.EndGroup();
        GUI.EndGroup();
        GUI.skin = skin;
    }
}
