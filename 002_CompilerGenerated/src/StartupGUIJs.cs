/*
 * Draws the start menu each GUI pass: a backdrop, a title, and a Play button once the arena level
 * can be loaded, or a download progress bar until then. Quit is offered except on web player
 * platforms. Pressing Play sets isLoading, which shows a booting label while the level loads.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public partial class StartupGUIJs : MonoBehaviour
{
    public GUISkin gSkin;
    public Texture2D backdrop;
    bool isLoading;

    public StartupGUIJs()
    {
        isLoading = false;
    }

    public void OnGUI()
    {
        // No menu is drawn when isInGame is set.
        if(isInGame) return;
        if(gSkin) GUI.skin = gSkin; else Debug.Log("StartMenuGUI: GUI Skin object missing!"); 
        GUIStyle myStyle = new GUIStyle();
        myStyle.normal.background = backdrop;
        // The backdrop is twice the screen height wide and shifted left. At 1920×1080, x = (1920 −
        // 2160) × 0.75 = −180, so the edges are cropped.
        GUI.Label(new Rect((Screen.width - Screen.height * 2) * 0.75f, 0, Screen.height * 2, Screen.height), string.Empty, myStyle);
        GUI.Label(new Rect(20, 20, 800,100), "OBVATO's Unity (Multiplayer) TRace ON", "mainMenuTitle");
        
        if(Application.CanStreamedLevelBeLoaded("Arena_01"))
        {
            if(GUI.Button(new Rect(Screen.width - 220, 80, 100, 70), "Play"))
            {
                isLoading = true;
                Application.LoadLevel("Arena_01");
            }
        }
        else
        {
            // Stream progress from 0 to 1 is scaled by 10 to fit the scrollbar's 0 to 10 range.
            GUI.HorizontalScrollbar(new Rect(23,75,300,5), 0.0f, (10.0f * Application.GetStreamProgressForLevel("Arena_01")), 0.0f, 10.0f);
            GUI.Label(new Rect(20, 47, 800,100), "Downloading Arena 01...");
        }
        if(!(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer))
        {
            if(GUI.Button(new Rect(Screen.width - 100, 80, 100, 70), "Quit")) Application.Quit();
        }
        if(isLoading) GUI.Label(new Rect(20, 50, 800, 100), "Booting Arena 01...");
    }

    public void Main()
    {
    }
}
