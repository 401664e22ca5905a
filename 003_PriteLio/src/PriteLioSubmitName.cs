/*
 * Shows a name-request dialog: a full-screen background, then a centered window with first and
 * last name fields. Cancel and Request buttons forward to the CnCharNameCreationMode component on
 * the same object.
 */
using UnityEngine;

public class PriteLioSubmitName : MonoBehaviour
{
    public bool bGUIEnabled = true;

    public GUISkin thisGUISkin;

    public Rect fullWindowPos;
    public Texture bgTexture;

    public Rect mainWindowPos;

    public string strFirstName;
    public string strLastName;

    public GUIStyle style;
    public CnCharNameCreationMode nameCreationMode;

    // Use this for initialization
    void Start()
    {
        // Centers a 360 by 200 window by offsetting half its size, 180 and 120, from the screen
        // center.
        mainWindowPos = new Rect(Screen.width / 2 - 180, Screen.height / 2 - 120, 360, 200);
        fullWindowPos = new Rect(0, 0, Screen.width, Screen.height);

        // Copies the skin's style so that changing the alignment leaves the skin's own
        // "ImageWindow" style untouched.
        style = new GUIStyle(thisGUISkin.GetStyle("ImageWindow"));
        style.alignment = TextAnchor.MiddleLeft;
        // Returns null if the component is absent, and both buttons would then fail.
        nameCreationMode = GetComponent(typeof(CnCharNameCreationMode)) as CnCharNameCreationMode;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        GUI.DrawTexture(fullWindowPos, bgTexture);
        GUI.skin = thisGUISkin;
        // While bGUIEnabled is false, every control drawn after this line is greyed out and
        // ignores input.
        GUI.enabled = bGUIEnabled;
        GUI.Window((int)eWindowID.win_submitName, mainWindowPos, DoSubmitWindow, "");

    }
    void DoSubmitWindow(int WindowID)
    {
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Space(10f);
        GUILayout.Label(TextManager.GetStr("Type in a Name"), style);
        GUILayout.EndHorizontal();
        GUILayout.Space(30);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10f);
        GUILayout.Label(TextManager.GetStr("Enter the name you wish to use."), style);
        GUILayout.EndHorizontal();
        GUILayout.Space(15);

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();
        // Input is capped at 8 characters for the first name and 16 for the last.
        strFirstName = GUILayout.TextField(strFirstName, 8, GUILayout.Width(100));
        strLastName = GUILayout.TextField(strLastName, 16, GUILayout.Width(150));

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(20);

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(TextManager.GetStr("Cancel"), GUILayout.Width(130)))
        {
            nameCreationMode.EnableSubmitNameWindow(false);
        }

        if (GUILayout.Button(TextManager.GetStr("Request this Name"), GUILayout.Width(200)))
        {
            // The names go in event slots 0 and 1, first name then last name.
            CnEvent kEvent = new CnEvent();
            kEvent[0] = strFirstName;
            kEvent[1] = strLastName;
            nameCreationMode.SubmitName(kEvent);
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }

}
