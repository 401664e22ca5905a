/// <summary>
/// Draws the main menu with the immediate-mode GUI and starts the game. Start checks the graphics
/// hardware once, drops quality to Fastest on weak hardware and shows the reasons in slowGfxText.
/// Update keeps the cursor free and quits on Escape. OnGUI draws the difficulty buttons, credits,
/// title and a controls table. Picking a difficulty stores it and sets loading, after which OnGUI
/// shows a loading label and loads level 1.
/// </summary>
[System.Serializable]
public class MenuGui : UnityEngine.MonoBehaviour {
    public UnityEngine.GUISkin skin;
    public UnityEngine.Font headLineFont;
    public UnityEngine.Font smallFont;
    public UnityEngine.Color headLineColor;
    public UnityEngine.Material fragmentMaterial;
    public UnityEngine.GUIText slowGfxText;
    public string errorStringe;
    /// <summary>
    /// 0 shows the menu; 1 means a difficulty was picked and the load is still due; 2 means
    /// LoadLevel has been called.
    /// </summary>
    private int loading;
    public MenuGui() {
        ResetLoadingState();
    }
    public void Start() {
        // Any failed check below sets this flag and appends its reason to errorStringe.
        bool slow = false;
        errorStringe = "Switiching to Fastest because:";
        if (!fragmentMaterial.shader.isSupported) {
            errorStringe += " fragment programs are not supported";
            slow = true;
        }
        if (UnityEngine.SystemInfo.graphicsMemorySize < 64) {
            errorStringe += " graphics memory is lower than 64 megabytes";
            if (slow) errorStringe += ",";
            slow = true;
        }
        // Intel matches by substring of the lowercased device name, whereas sis must equal the
        // whole lowercased vendor string.
        if (UnityEngine.SystemInfo.graphicsDeviceName.ToLower().Contains("intel")) {
            errorStringe += " intel graphics card detected";
            if (slow) errorStringe += ",";
            slow = true;
        }
        if (UnityEngine.SystemInfo.graphicsDeviceVendor.ToLower() == "sis") {
            errorStringe += " sis graphics card detected";
            if (slow) errorStringe += ",";
            slow = true;
        }
        string deviceName = UnityEngine.SystemInfo.graphicsDeviceName.ToLower();
        // Only GeForce names that also contain 5500 or 5200 count as slow.
        if (deviceName.Contains("geforce")) if (deviceName.Contains("5500") || deviceName.Contains("5200")) {
            errorStringe += " slow geforce card detected";
            slow = true;
        }
        // If no check failed, the message is cleared, so slowGfxText shows nothing and the quality
        // level is left as it was.
        if (slow) {
            errorStringe += ".";
            UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fastest;
        } else errorStringe = string.Empty;
        slowGfxText.text = errorStringe;
    }
    public void Update() {
        // Applied on every frame rather than once, so the cursor stays unlocked and visible
        // throughout the menu.
        UnityEngine.Screen.lockCursor = false;
        UnityEngine.Screen.showCursor = true;
        if (UnityEngine.Input.GetKey("escape")) UnityEngine.Application.Quit();
    }
    public void OnGUI() {
        UnityEngine.GUIStyle headLineStyle;
        UnityEngine.GUIStyleState styleState;
        // A click only sets loading to 1. The next OnGUI pass draws this label, calls LoadLevel(1)
        // and sets loading to 2, so later passes keep drawing the label without loading again.
        if (loading > 0) {
            headLineStyle = new UnityEngine.GUIStyle();
            headLineStyle.font = headLineFont;
            headLineStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
            styleState = new UnityEngine.GUIStyleState();
            styleState.textColor = headLineColor;
            headLineStyle.normal = styleState;
            // The 500 by 100 label is centred horizontally (half the width minus 250), with its
            // middle at three quarters of the screen height.
            UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 250, UnityEngine.Screen.height * 0.75f - 50, 500, 100), "loading...", headLineStyle);
            if (loading == 1) UnityEngine.Application.LoadLevel(1);
            loading = 2;
        } else {
            // Both columns are drawn side by side and line up line by line. The three newlines
            // after throw grenade and after switch fire mode leave room for their two-line keys:
            // right mouse button and g, and then 1 2 3 and mouse scroll wheel.
            string controlsText = "walk" + "\n\n" + "jump" + "\n\n" + "look" + "\n\n" + "invert mouse pitch" + "\n\n" + "fire" + "\n\n" + "throw grenade" + "\n\n\n" + "switch fire mode:" + "\n\n\n" + "switch/pick up weapon" + "\n\n" + "activate shield";
            string keysText = "W A S D" + "\n\n" + "spacebar" + "\n\n" + "mouse" + "\n\n" + "i" + "\n\n" + "left mouse button" + "\n\n" + "right mouse button\ng" + "\n\n" + "1 2 3\nmouse scroll wheel" + "\n\n" + "e" + "\n\n" + "shift";
            string creditsRoles = "made with unity\n" + "programming\n" + "art\n" + "sound\n";
            // The leading newline puts the first name beside the second role line, so the first
            // role line has no name next to it.
            string creditsNames = "\n" + "Example Studio and sam rivers\n" + "jo kestrel\n" + "ally moss and pat dunmore";
            UnityEngine.GUI.skin = skin;
            // topSpace is 18% of the screen height; at 600 pixels it is 108.
            float topSpace = UnityEngine.Screen.height - UnityEngine.Screen.height * 0.82f;
            int buttonTop = UnityEngine.Screen.height - 100;
            int margin = 15;
            int buttonWidth;
            int buttonHeight;
            int rightAreaWidth;
            int controlsOffset;
            // The wide layout is used when a quarter of the width exceeds 240, which means a width
            // above 960. Example: 1024 gives 256, so the buttons are larger, drawn with skin.box,
            // and the controls move 50 pixels lower; 800 gives 200, so the compact layout with
            // skin.window is used.
            if (UnityEngine.Screen.width * 0.25f > 240) {
                controlsOffset = 50;
                buttonWidth = 260;
                buttonHeight = 45;
                rightAreaWidth = 330;
                // Full screen is switched off before the page opens in the browser.
                if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width - (buttonWidth + 10), buttonTop, buttonWidth, buttonHeight), "go to unity3d.com", skin.box)) {
                    UnityEngine.Screen.fullScreen = false;
                    UnityEngine.Application.OpenURL("http://www.unity3d.com");
                }
                // Centres the exit button: with a width of 1024 and a button width of 260, the
                // left edge is (1024 - 260) / 2 = 382.
                if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width - buttonWidth) / 2, buttonTop, buttonWidth, buttonHeight), "exit", skin.box)) UnityEngine.Application.Quit();
            } else {
                controlsOffset = 0;
                buttonWidth = 130;
                buttonHeight = 33;
                rightAreaWidth = 330;
                if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width - (buttonWidth + 10), buttonTop, buttonWidth, buttonHeight), "go to unity 3d.com", skin.window)) {
                    UnityEngine.Screen.fullScreen = false;
                    UnityEngine.Application.OpenURL("http://www.unity3d.com");
                }
                if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width - buttonWidth) / 2, buttonTop, buttonWidth, buttonHeight), "exit", skin.window)) UnityEngine.Application.Quit();
            }
            // Both layouts use 330, so the right area is 315 wide and starts 300 pixels left of
            // the screen's right edge.
            rightAreaWidth -= margin;
            int leftAreaWidth = 313;
            int leftAreaX = 0;
            // The left column runs the full height from the margin, and the FlexibleSpace further
            // down pushes the credits and the version label to its bottom.
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(leftAreaX + margin, 0, leftAreaWidth, UnityEngine.Screen.height));
            UnityEngine.GUILayout.Space(topSpace);
            UnityEngine.GUILayout.Label("start a new game", UnityEngine.GUILayout.Width(buttonWidth), UnityEngine.GUILayout.Height(buttonHeight));
            UnityEngine.GUILayout.Space(UnityEngine.Screen.height * 0.05f);
            // Each button stores its level, from 0 for easy to 3 for epic, in the static
            // Difficulty.level, which is still there after the new level loads.
            if (UnityEngine.GUILayout.Button("easy", UnityEngine.GUILayout.Width(buttonWidth), UnityEngine.GUILayout.Height(buttonHeight))) {
                Difficulty.level = 0;
                loading = 1;
            }
            if (UnityEngine.GUILayout.Button("normal", UnityEngine.GUILayout.Width(buttonWidth), UnityEngine.GUILayout.Height(buttonHeight))) {
                Difficulty.level = 1;
                loading = 1;
            }
            if (UnityEngine.GUILayout.Button("hard", UnityEngine.GUILayout.Width(buttonWidth), UnityEngine.GUILayout.Height(buttonHeight))) {
                Difficulty.level = 2;
                loading = 1;
            }
            if (UnityEngine.GUILayout.Button("epic", UnityEngine.GUILayout.Width(buttonWidth), UnityEngine.GUILayout.Height(buttonHeight))) {
                Difficulty.level = 3;
                loading = 1;
            }
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUIStyle smallStyle = new UnityEngine.GUIStyle();
            smallStyle.font = smallFont;
            styleState = new UnityEngine.GUIStyleState();
            styleState.textColor = headLineColor;
            smallStyle.normal = styleState;
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label(creditsRoles, smallStyle, UnityEngine.GUILayout.Width(85));
            UnityEngine.GUILayout.Label(creditsNames, smallStyle, UnityEngine.GUILayout.Width(133));
            UnityEngine.GUILayout.EndHorizontal();
            smallStyle = new UnityEngine.GUIStyle();
            smallStyle.font = smallFont;
            styleState = new UnityEngine.GUIStyleState();
            styleState.textColor = new UnityEngine.Color(0.4f, 0.4f, 0.4f, 0.7f);
            smallStyle.normal = styleState;
            UnityEngine.GUILayout.Space(25);
            UnityEngine.GUILayout.Label("version 1.0", smallStyle, UnityEngine.GUILayout.Width(200));
            UnityEngine.GUILayout.Space(8);
            UnityEngine.GUILayout.EndArea();
            headLineStyle = new UnityEngine.GUIStyle();
            headLineStyle.font = headLineFont;
            headLineStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
            styleState = new UnityEngine.GUIStyleState();
            styleState.textColor = headLineColor;
            headLineStyle.normal = styleState;
            // Centred like the loading label, but within the upper half of topSpace, above both
            // columns.
            UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 250, 0, 500, topSpace * 0.5f), "avert fate", headLineStyle);
            // The controls table starts controlsOffset lower than the left column, which is 50
            // pixels in the wide layout.
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(UnityEngine.Screen.width - rightAreaWidth + margin, 0, rightAreaWidth, UnityEngine.Screen.height));
            UnityEngine.GUILayout.Space(topSpace + controlsOffset);
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label(controlsText, UnityEngine.GUILayout.Width(140));
            UnityEngine.GUILayout.Label(keysText, UnityEngine.GUILayout.Width(112));
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndArea();
        }
    }
    public void Main() {
    }
    internal void ResetLoadingState() => loading = 0;
}
