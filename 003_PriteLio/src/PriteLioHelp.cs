/*
 * Draws the in-game help panel: a scrollable topic list, sub-topic buttons, a scrollable content
 * column, and close and section navigation buttons. Selections and navigation are handed to the
 * cnHelpMode component on the same object, fetched in Awake. The titles, page elements and scroll
 * heights are public fields filled from outside before OnHelpGUI runs. Background textures load
 * lazily during drawing, and FreeAssets drops them again.
 */
using System.Collections;

using UnityEngine;

public class priteLioHelp : MonoBehaviour
{
    /// <summary>
    /// Counts FreeAssets calls to space out full garbage collections.
    /// </summary>
    private int openCount;

    private Texture texBG;

    private Texture texSmallBG;

    public GUISkin skinCurSkin;

    public int iBigTitleHeight;

    public int iNumBigTitle;

    public int iScrollHeight;

    public Rect rectBigTitleButton = new Rect(13f, 80f, 135f, 16f);

    public Rect rectSmallTitleButton = new Rect(200f, 78f, 256f, 16f);

    public Rect rectContent = new Rect(200f, 203f, 790f, 22f);

    /// <summary>
    /// Buttons use indices 1 to iNumBigTitle - 1; the heading shows the entry at
    /// helpMode.iSelectedBigTitle.
    /// </summary>
    public string[] arrBigTitile;

    public string[] arrSmallTitle;

    public Vector2 scrollpos = new Vector2(0f, 0f);

    public Vector2 scrollpos2 = new Vector2(0f, 0f);

    /// <summary>
    /// Holds sHelpPageElement entries, laid out top to bottom in the content column.
    /// </summary>
    public ArrayList arrHelpPageElement = new ArrayList();

    public cnHelpMode helpMode;

    private void Awake()
    {
        helpMode = (base.GetComponent(typeof(cnHelpMode)) as cnHelpMode);
    }

    private void Update()
    {
    }

    public void OnHelpGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(global::GlobalUIScaler.GUIAnchor.Center);
        // Runs before the content scroll view is drawn, so the wheel change shows this frame.
        Scroll();
        GUI.depth = 6;
        GUI.skin = skinCurSkin;
        // texBG is drawn only once loaded; on the frame it loads it is skipped and appears from
        // the next call, centred as a 1920x1440 image.
        if ((bool)texBG)
        {
            GUI.DrawTexture(new Rect((float)((Screen.width - 1920) / 2), (float)((Screen.height - 1440) / 2), 1920f, 1440f), texBG, ScaleMode.ScaleToFit);
        }
        else
        {
            texBG = (AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture);
        }

        if (texSmallBG == null)
        {
            texSmallBG = (AssetLoader.Load("CharacterCreationAssets/HelpSmallBG.png", typeof(Texture), true, false, true) as Texture);
        }

        DoHelpPage();
    }

    /// <summary>
    /// The texture references are dropped on each call and reloaded by OnHelpGUI next time. Every
    /// fifth call (5, 10, 15...) also runs DongLoader.GabageCollect.
    /// </summary>
    public void FreeAssets()
    {
        if (texBG != null)
        {
            texBG = null;
        }

        if (texSmallBG != null)
        {
            texSmallBG = null;
        }

        openCount++;
        if (openCount % 5 == 0)
        {
            DongLoader.GabageCollect();
        }

        Logger.Log("priteLioHelp Garbage Collect");
    }

    private void DoHelpPage()
    {
        // The 1036x654 panel is centred on screen; all coordinates below are relative to it.
        GUI.BeginGroup(new Rect((float)((Screen.width - 1036) / 2), (float)((Screen.height - 654) / 2), 1036f, 654f));
        GUI.DrawTexture(new Rect(0f, 0f, 1036f, 654f), texSmallBG);
        GUI.Label(new Rect(18f, 15f, 150f, 20f), TextManager.GetStr("GAME GUIDE"));
        GUI.Label(new Rect(8f, 52f, 90f, 10f), TextManager.GetStr("CHOOSE A TOPIC") + ":", "SmallJeffFont");
        Rect position = new Rect(13f, 70f, 158f, 321f);
        Vector2 position2 = scrollpos;
        Rect position3 = new Rect(10f, 70f, 142f, (float)iBigTitleHeight);
        // Returns the new position of the topic list, which is closed by the first
        // GUI.EndScrollView.
        scrollpos = PriteLioScrollWheel.Begin(position, position2, position3);
        // Buttons step by height plus 5 px, so with the default 16 px height topic i sits at y 80
        // + 21*(i-1).
        for (int i = 1; i < iNumBigTitle; i++)
        {
            if (GUI.Button(new Rect(rectBigTitleButton.x, rectBigTitleButton.y + (float)(i - 1) * (rectBigTitleButton.height + 5f), rectBigTitleButton.width, rectBigTitleButton.height), arrBigTitile[i], "HelpButton"))
            {
                helpMode.BigTitleSelected(i);
            }
        }

        GUI.EndScrollView();
        GUI.Label(new Rect(195f, 48f, 250f, 20f), arrBigTitile[helpMode.iSelectedBigTitle], "BigChaletBookFont");
        // Sub-topics fill columns of five: 0-4 at x 200, 5-9 at x 466, and 10 onward at x 732.
        // Each column restarts at y 78 with 21 px rows, and the third column keeps extending
        // downward past five.
        for (int j = 0; j < arrSmallTitle.Length; j++)
        {
            if (j < 5)
            {
                if (GUI.Button(new Rect(rectSmallTitleButton.x, rectSmallTitleButton.y + (rectSmallTitleButton.height + 5f) * (float)j, rectSmallTitleButton.width, rectSmallTitleButton.height), arrSmallTitle[j], "HelpButton"))
                {
                    helpMode.SmallTitleSelected(arrSmallTitle[j]);
                }
            }
            else if (j < 10)
            {
                if (GUI.Button(new Rect(rectSmallTitleButton.x + rectSmallTitleButton.width + 10f, rectSmallTitleButton.y + (rectSmallTitleButton.height + 5f) * (float)(j - 5), rectSmallTitleButton.width, rectSmallTitleButton.height), arrSmallTitle[j], "HelpButton"))
                {
                    helpMode.SmallTitleSelected(arrSmallTitle[j]);
                }
            }
            else if (GUI.Button(new Rect(rectSmallTitleButton.x + rectSmallTitleButton.width + 20f + rectSmallTitleButton.width, rectSmallTitleButton.y + (rectSmallTitleButton.height + 5f) * (float)(j - 10), rectSmallTitleButton.width, rectSmallTitleButton.height), arrSmallTitle[j], "HelpButton"))
            {
                helpMode.SmallTitleSelected(arrSmallTitle[j]);
            }
        }

        Rect position4 = new Rect(199f, 200f, 810f, 380f);
        Vector2 position5 = scrollpos2;
        Rect position6 = new Rect(199f, 200f, 790f, (float)iScrollHeight);
        scrollpos2 = PriteLioScrollWheel.Begin(position4, position5, position6);
        Rect rect = rectContent;
        // Each element is placed at rect, then rect.y advances by its height plus 25 px; types
        // other than 1 to 4 are skipped and leave the position unchanged.
        for (int k = 0; k < arrHelpPageElement.Count; k++)
        {
            sHelpPageElement sHelpPageElement2 = (sHelpPageElement)arrHelpPageElement[k];
            switch (sHelpPageElement2.iType)
            {
                case 3:
                    // Type 3 resets to rectContent, so it lands at that rectangle's position
                    // regardless of earlier elements.
                    rect = rectContent;
                    GUI.Label(rect, sHelpPageElement2.strDescOrFilename, sHelpPageElement2.strStylename);
                    rect.y = rect.y + rect.height + 25f;
                    continue;
                case 4:
                    rect.x = rectContent.x;
                    rect.width = rectContent.width;
                    rect.height = 20f;
                    GUI.Label(rect, sHelpPageElement2.strDescOrFilename, sHelpPageElement2.strStylename);
                    rect.y = rect.y + rect.height + 25f;
                    continue;
                case 1:
                    rect.x = rectContent.x;
                    rect.width = rectContent.width;
                    // Type 1 takes its height from the element; type 4 uses a fixed 20 px.
                    rect.height = sHelpPageElement2.iUIHeight;
                    GUI.Label(rect, sHelpPageElement2.strDescOrFilename, sHelpPageElement2.strStylename);
                    rect.y = rect.y + rect.height + 25f;
                    continue;
                case 2:
                    // Screenshots use a fixed 350x262 box at x 420; later text elements restore x
                    // and width from rectContent.
                    rect.x = 420f;
                    rect.width = 350f;
                    rect.height = 262f;
                    GUI.Box(rect, sHelpPageElement2.texScreenShot);
                    rect.y = rect.y + rect.height + 25f;
                    continue;
            }
        }

        GUI.EndScrollView();
        if (GUI.Button(new Rect(980f, 12f, 30f, 30f), "", "ExitButton"))
        {
            // Leaves help mode as if Escape had been pressed.
            helpMode.EndMode(ConfigurableInput.Key.Escape);
        }

        if (GUI.Button(new Rect(192f, 607f, 187f, 27f), "< " + TextManager.GetStr("PREVIOUS SECTION")))
        {
            helpMode.PrevSection();
        }

        if (GUI.Button(new Rect(815f, 607f, 187f, 27f), TextManager.GetStr("NEXT SECTION") + " >"))
        {
            helpMode.NextSection();
        }

        GUI.EndGroup();
    }

    private void Scroll()
    {
        // The wheel delta is clamped to ±1 and scaled to 75 px, so a positive axis moves the
        // content view toward the top by up to 75 px per frame; only the content view scrolls this
        // way.
        float axis = ConfigurableInput.GetAxis(ConfigurableInput.Axis.MouseScroll);
        float num = Mathf.Clamp(axis, -1f, 1f);
        num *= 75f;
        scrollpos2.y -= num;
    }
}
