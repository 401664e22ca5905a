/*
 * A Unity IMGUI character-naming screen that offers either a name built from three scrolling word
 * wheels (first, middle and last tables) or a name typed in freely, and hands the result to the
 * CnCharNameCreationMode component found on the same object. Start copies the three tables into
 * string arrays and lays out each wheel's state, held in per-wheel arrays indexed by eNameType.
 * OnGUI draws the wheels through DoScrollControl every frame, while the DoScrollUp and
 * DoScrollDown coroutines change that same state across frames; SetNameIndex rebuilds a wheel from
 * a chosen index, and SetCompleteName turns the three selections into the displayed name.
 * MakeRandomName turns input off and sends its pick to FinalNameCheck, and RandomNameSucc later
 * turns input back on and moves the wheels to that pick. Under the Korean locale only typed entry
 * is shown, and a separate Check step through SubmitName2 must set bCheckSucc before CONTINUE
 * submits.
 */
using System;
using System.Collections;
using UnityEngine;

public class PriteLioNameCreation : MonoBehaviour
{
    private void Start()
    {
        // The cast keeps only the low 32 bits of the tick count, which is enough for a seed that
        // differs per launch.
        UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
        rectFullWindow = new Rect(0f, 0f, 1920f, 1440f);
        rectBigWindow = new Rect(0f, 0f, 672f, 365f);
        rectFirstName = new Rect(119f, 112f, 146f, 180f);
        rectMiddleName = new Rect(264f, 112f, 146f, 180f);
        rectLastName = new Rect(408f, 112f, 146f, 180f);
        iCurLastNameIndex = (this.iCurMiddleNameIndex = (this.iCurFirstNameIndex = 0));
        this.strCurFirstName = "";
        this.strCurLastName = "";
        this.rectLabel = new Rect(20f, 20f, 600f, 30f);
        this.rectTextField = new Rect(100f, rectBigWindow.height - 60f, 300f, 35f);
        this.rectButtonRand = new Rect(567f, 192f, 92f, 20f);
        this.rectButtonExit = new Rect(9f, 323f, 68f, 29f);
        this.rectButtonTypeIn = new Rect((float)(Screen.width / 2 - 60), (float)(Screen.height - 100), 230f, 40f);
        this.rectButtonSave = new Rect(525f, 322f, 135f, 29f);
        this.style = new GUIStyle();
        // Index 1 matches the wheel layout built below, where slot 3 holds item 0, and item k
        // always shows table entry k+1.
        this.iCurLastNameIndex = (this.iCurMiddleNameIndex = (this.iCurFirstNameIndex = 1));
        // Must run before the loop below, which sizes each wheel's offset from the table lengths.
        this.InitNameList();
        // Every CONTINUE, Check and random request goes through this component, so it must be on
        // the same GameObject.
        this.nameCreationMode = (base.GetComponent(typeof(CnCharNameCreationMode)) as CnCharNameCreationMode);
        // Five visible rows of 30 pixels give the 150-pixel tall clip area drawn in
        // DoScrollControl.
        this.iListItemCount = 5;
        this.iListItemHeight = 30;
        this.fScrollSpeed = 1.5f;
        this.fMaxScrollSpeed = 3f;
        // Each wheel keeps seven slots: the five visible rows plus one hidden row above and one
        // below, so a row can slide in while scrolling.
        this.arrButtonItem = new int[3, this.iListItemCount + 2];
        this.iListOffset = new int[3];
        this.fScrollAmount = new float[3];
        this.bButtonUp = new bool[3];
        this.bButtonDown = new bool[3];
        this.bAnimScrollDown = new bool[3];
        this.bAnimScrollUp = new bool[3];
        this.iReplaceIndex = new int[3];
        this.iFlipped = new int[3];
        // With num = Length - 1 wheel items (0 to num-1), Length - 4 is three steps before item 0
        // around the ring, so item 0 lands on the center row. With Length 20 the offset is 16 and
        // the slots below become 16, 17, 18, 0, 1, 2, 3.
        this.iListOffset[0] = this.arrFirstName.Length - 4;
        this.iListOffset[1] = this.arrMiddleName.Length - 4;
        this.iListOffset[2] = this.arrLastName.Length - 4;
        for (int i = 0; i < 3; i++)
        {
            this.fScrollAmount[i] = 0f;
            this.bButtonUp[i] = false;
            this.bButtonDown[i] = false;
            this.bAnimScrollDown[i] = false;
            this.bAnimScrollUp[i] = false;
            this.arrButtonItem[i, 0] = this.iListOffset[i];
            this.arrButtonItem[i, 1] = this.iListOffset[i] + 1;
            this.arrButtonItem[i, 2] = this.iListOffset[i] + 2;
            // Items past the list end wrap to 0, the same layout SetNameIndex builds for index 1.
            this.arrButtonItem[i, 3] = 0;
            this.arrButtonItem[i, 4] = 1;
            this.arrButtonItem[i, 5] = 2;
            this.arrButtonItem[i, 6] = 3;
            // A replace index of 7 is one past the last slot, so the first down step replaces slot
            // 0 and the first up step replaces slot 6.
            this.iReplaceIndex[i] = this.iListItemCount + 2;
            // -1 marks that no scroll has happened yet, so either direction moves the replace
            // index on its first step.
            this.iFlipped[i] = -1;
        }
        bGenerate = false;
    }

    public void LoadAssets()
    {
        // Loads the background once; later calls keep the texture already loaded.
        if (texBG == null)
        {
            texBG = (AssetLoader.Load("CharacterCreationAssets/charcreationBG.png", typeof(Texture), true, false, true) as Texture);
        }
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

        GUI.skin = skinThis;
        // Centers the fixed 1920 by 1440 background on screen; on smaller screens x and y go
        // negative and the edges are cropped.
        rectFullWindow.x = (Screen.width - 1920) / 2;
        rectFullWindow.y = (Screen.height - 1440) / 2;
        GUI.DrawTexture(rectFullWindow, texBG);
        GUI.depth = 8;
        // Input is shut off while a random name is pending or a system popup is open, but
        // everything is still drawn.
        if (!bGUIEnabled || cnSystemMessageManager.IsSysPopUp())
        {
            GUI.enabled = false;
        }
        else
        {
            GUI.enabled = true;
        }

        // The 672 by 365 panel is re-centered every frame, so a resize or window toggle takes
        // effect at once; all positions inside the group are relative to it.
        this.rectBigWindow.x = (float)(Screen.width - this.rectBigWindow.width) / 2f;
        this.rectBigWindow.y = (float)(Screen.height - this.rectBigWindow.height) / 2f;
        
        GUI.BeginGroup(this.rectBigWindow, "", "CCNameBG");
        GUI.Label(new Rect(5f, 5f, 250f, 20f), TextManager.GetStr("CHARACTER CREATION"));

        // The US locale offers both tabs; the Korean locale below offers only typed entry. Any
        // other locale draws neither, only EXIT and CONTINUE.
        if (localized.local == eLocal.US)
        {
            // Cleared on every US frame; only the Korean Check button sets it to true.
            bCheckOnly = false;
            if (!bGenerate)
            {
                // Only the tab that is not active is drawn as a button, so a click always switches
                // to the other tab.
                if (GUI.Button(new Rect(90f, 33f, 231f, 26f), TextManager.GetStr("GENERATE A NAME"), "TabButton"))
                {
                    bGenerate = true;
                    SoundUtil.Playsound("Tab_Click01");
                }
            }
            else if (GUI.Button(new Rect(354f, 31f, 231f, 26f), TextManager.GetStr("CREATE YOUR OWN"), "TabButton"))
            {
                bGenerate = false;
                SoundUtil.Playsound("Tab_Click01");
            }
            GUI.Label(new Rect(220f, 30f, 231f, 26f), "-" + TextManager.GetStr("OR") + "-", "OrText");
            if (bGenerate)
            {
                DoNameGenerateTab();
            }
            else
            {
                DoCreateOwnTab();
            }

            // The hint text follows the active tab, since only the typed-entry path checks the 8
            // and 16 character limits.
            if (bGenerate)
            {
                GUI.Label(new Rect(200f, 316f, 270f, 40f), TextManager.GetStr("Names can be a single word or two parts.")
					+ "\n" + TextManager.GetStr("Pick <BLANK> to leave the last name out."), "Transparent4");
            }
            else
            {
                GUI.Label(new Rect(100f, 316f, 420f, 40f), TextManager.GetStr("Names can be a single word or two parts.")
					+ "\n" + TextManager.GetStr("Custom first names cannot exceed 8 characters.")
					+ "\n" + TextManager.GetStr("Custom last names cannot exceed 16 characters."), "Transparent4");
            }
        }
        else if (localized.local == eLocal.KOREA)
        {
            // Clicking sets bGenerate to false, which this branch does not read, since it always
            // draws the typed-entry tab.
            if (GUI.Button(new Rect(354f, 33f, 231f, 26f), TextManager.GetStr("CREATE YOUR OWN"), "TabButton"))
            {
                bGenerate = false;
                SoundUtil.Playsound("Tab_Click01");
            }
            DoCreateOwnTab();
            GUI.Label(new Rect(100f, 316f, 420f, 40f), TextManager.GetStr("Names must have at least two parts.")
					+ "\n" + TextManager.GetStr("Custom first names cannot exceed 8 characters.")
					+ "\n" + TextManager.GetStr("Custom last names cannot exceed 16 characters."), "Transparent4");
        }

        // The choice is handled through the message box; nothing here closes the screen directly.
        if (GUI.Button(this.rectButtonExit, TextManager.GetStr("EXIT"), "ExitButton"))
        {
            cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 198, "ExitNameCreation", "", null);
        }
        // CONTINUE follows three paths: a wheel name for US generate, a split typed name for US
        // custom, or a checked name for Korea.
        if (GUI.Button(this.rectButtonSave, TextManager.GetStr("CONTINUE")))
        {
            SoundUtil.Playsound("Continue_01");
            if (localized.local == eLocal.US)
            {
                if (bGenerate)
                {
                    Logger.Log(this.strCurLastName);
                    // The first name comes from the first wheel, so it is empty only when that
                    // table entry is empty.
                    if (this.strCurFirstName == "")
                    {
                        cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 199, "", "", null);
                    }
                    else
                    {
                        // Slots 0 and 1 carry the name text, and slots 2 to 4 carry the three
                        // wheel indexes the name was built from.
                        CnEvent cnEvent = new CnEvent();
                        cnEvent[0] = this.strCurFirstName;
                        cnEvent[1] = this.strCurLastName;
                        cnEvent[2] = this.iCurFirstNameIndex;
                        cnEvent[3] = this.iCurMiddleNameIndex;
                        cnEvent[4] = this.iCurLastNameIndex;
                        this.nameCreationMode.FinalNameCheck(cnEvent);
                    }
                }
                else
                {
                    string text = "";
                    string text2 = "";
                    // Splitting on single spaces leaves empty strings for repeated or leading
                    // spaces; the loop skips them.
                    string[] array = this.strOwnCompleteName.Split(new char[]
                    {
                        ' '
                    });
                    // The first word becomes the first name, and all later words, joined by one
                    // space, become the last name. For example "  Ann  de  Vere" gives "Ann" and
                    // "de Vere".
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array[i].Length != 0)
                        {
                            if (text.Length == 0)
                            {
                                text = array[i];
                            }
                            else if (text2.Length == 0)
                            {
                                text2 = array[i];
                            }
                            else
                            {
                                text2 = text2 + " " + array[i];
                            }
                        }
                    }

                    // Only one error box is shown per click, checked in order: empty, first name
                    // over 8 characters, last name over 16 characters.
                    bool flag = false;
                    if (text.Length == 0)
                    {
                        cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 199, "", "", null);
                    }
                    else if (text.Length > 8)
                    { 
                        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", "Custom first names cannot exceed eight characters.");
                    }
                    else if (text2.Length > 16)
                    {
                        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", "Custom last names cannot exceed sixteen characters.");
                    }
                    else
                    {
                        flag = true;
                    }

                    if (flag)
                    {
                        Logger.Log(text + " " + text2);
                        CnEvent cnEvent2 = new CnEvent();
                        cnEvent2[0] = text;
                        cnEvent2[1] = text2;
                        this.nameCreationMode.SubmitName(cnEvent2);
                    }
                }
            }
            else if (localized.local == eLocal.KOREA)
            {
                // bCheckSucc is never set to true in this class; the name is only submitted once
                // it holds true.
                if (bCheckSucc)
                {
                    // If the typed text no longer matches the name the mode component stored, the
                    // earlier check is dropped and the user must check again.
                    if (nameCreationMode.strFinalLastName != strOwnCompleteName)
                    {
                        bCheckSucc = false;
                        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", "Name changed.Name Check First!!");
                    }
                    else
                    {
                        // The Korean path sends the whole name as the last name with an empty
                        // first name, and wheel indexes of 0 because no wheels were used.
                        CnEvent cnEvent3 = new CnEvent();
                        cnEvent3[0] = "";
                        cnEvent3[1] = strOwnCompleteName;
                        cnEvent3[2] = 0;
                        cnEvent3[3] = 0;
                        cnEvent3[4] = 0;
                        nameCreationMode.FinalNameCheck(cnEvent3);
                    }
                }
                else
                {
                    cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", "Name Check First!!");
                }
            }

        }
        // The fullscreen toggle is drawn after the group ends, so its position is measured from
        // the screen, not the panel.
        GUI.EndGroup();
        // Because && stops early, only one of the two toggle buttons is drawn, styled by the
        // current window mode; both call ToggleScreen.
        if (cnOption.graphicOption.bWindow && GUI.Button(new Rect(Screen.width - 45, Screen.height - 35, 35f, 31f), "", "FullscreenToggleF"))
        {
            cnOption.ToggleScreen();
        }
        else if (!cnOption.graphicOption.bWindow && GUI.Button(new Rect(Screen.width - 45, Screen.height - 35, 35f, 31f), "", "FullscreenToggleW"))
        {
            cnOption.ToggleScreen();
        }
    }

    /// <summary>
    /// Draws the generate tab: the current composed name, three wheels side by side, and a RANDOM
    /// button.
    /// </summary>
    private void DoNameGenerateTab()
    {
        GUI.Box(new Rect(0f, 32f, 671f, 285f), "", "TabArea1");
        GUI.Label(new Rect(90f, 31f, 231f, 26f), TextManager.GetStr("GENERATE A NAME"), "TabText");
        GUI.Label(new Rect(76f, 65f, 524f, 30f), this.strCompleteName, "NameDisplay");
        GUI.Box(new Rect(119f, 124f, 435f, 156f), "", "ScrollBG");
        
        // The three wheels are 146 pixels wide and about 144 pixels apart, and each one scrolls
        // independently through its eNameType slot.
        Rect rectPos = new Rect(120f, 112f, 146f, 180f);
        this.DoScrollControl(rectPos, PriteLioNameCreation.eNameType.eFirstName);
        Rect rectPos2 = new Rect(264f, 112f, 146f, 180f);
        this.DoScrollControl(rectPos2, PriteLioNameCreation.eNameType.eMiddleName);
        Rect rectPos3 = new Rect(408f, 112f, 146f, 180f);
        this.DoScrollControl(rectPos3, PriteLioNameCreation.eNameType.eLastName);
        
        // Drawn after the wheels so the shade lies over their rows.
        GUI.Box(new Rect(121f, 127f, 432f, 150f), "", "NameShade");
        // This style is rebuilt each frame from the skin's button style, with the tab button font.
        this.style2 = new GUIStyle("Button");
        this.style2.font = GUI.skin.GetStyle("TabButton").font;
        if (GUI.Button(this.rectButtonRand, TextManager.GetStr("RANDOM"), this.style2))
        {
            this.MakeRandomName();
            SoundUtil.Playsound("Randomize");
        }
    }
    /// <summary>
    /// Draws the typed-entry tab. The US layout submits on CONTINUE, while the Korean layout adds a
    /// Check button that submits for a check only.
    /// </summary>
    private void DoCreateOwnTab()
    {
        GUI.Box(new Rect(0f, 30f, 671f, 286f), "", "TabArea2");
        GUI.Label(new Rect(354f, 31f, 231f, 26f), TextManager.GetStr("CREATE YOUR OWN"), "TabText");
        Rect rect;
        if (localized.local == eLocal.US)
        {
            this.style.font = GUI.skin.GetStyle("TabButton").font;
            this.style.normal.textColor = new Color(204f, 255f, 255f);
            this.style.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(168f, 103f, 341f, 25f), TextManager.GetStr("WANT TO CREATE YOUR OWN NAME?"), this.style);
            GUI.Label(new Rect(142f, 139f, 396f, 58f), TextManager.GetStr("Type in the name you wish to use and \n click 'CONTINUE'. Your custom name\n will be submitted for review.", "\n", "\n"), "Transparent5");
            rect = new Rect(146f, 217f, 383f, 28f);
            // GUI.TextField caps input at 26 characters here, while the Korean field below caps it
            // at 10.
            this.strOwnCompleteName = GUI.TextField(rect, this.strOwnCompleteName, 26);
            if (GUI.changed)
            {
                this.strOwnCompleteName = CoordUtil.StringSplit(this.strOwnCompleteName, '\n');
            }
        }
        // This is a separate if, not an else, so each locale draws only its own field.
        if (localized.local == eLocal.KOREA)
        {
            rect = new Rect(130f, 150f, 383f, 28f);
            this.strOwnCompleteName = GUI.TextField(rect, this.strOwnCompleteName, 10);
            if (GUI.changed)
            {
                this.strOwnCompleteName = CoordUtil.StringSplit(this.strOwnCompleteName, '\n');
            }

            // The empty test comes first, so 0 and 1 character names both get message 199.
            if (GUI.Button(new Rect(520, 150, 100, 26), "Check"))
            {
                if (strOwnCompleteName == "")
                {
                    cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 199, "", "", null);
                }
                else if (strOwnCompleteName.Length < 2)
                {
                    cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 199, "", "", null);
                }
                else if (strOwnCompleteName.Length > 10)
                {
                    cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", "Name too long!");
                }
                else
                {
                    CnEvent cnEvent = new CnEvent();
                    cnEvent[0] = strOwnCompleteName;
                    cnEvent[1] = "";
                    // Set before SubmitName2 so this request can be told apart from a final
                    // submit.
                    bCheckOnly = true;
                    nameCreationMode.SubmitName2(cnEvent);
                }
            }
        }
    }

    /// <summary>
    /// Fetches the name table through an event whose slot 0 is filled with the table object, then
    /// copies each table's strings into a plain array, one table per GetAt index 0, 1 and 2.
    /// </summary>
    private void InitNameList()
    {
        CnEvent event2 = new CnEvent(1, 0)
        {
            [0] = 8
        };
        CnEvent.SendEvent(event2);
        NameTableScript script = (NameTableScript)event2[0];

        // Array sizes come from the table's own arrays, so each copy has exactly as many entries
        // as that table.
        int length = script.m_pFirstName.Length;
        this.arrFirstName = new string[length];
        for (int i = 0; i < length; i++)
        {
            this.arrFirstName[i] = ((NameStringElement)script.GetAt(0, i)).m_pstrNameString;
        }

        length = script.m_pMiddleName.Length;
        this.arrMiddleName = new string[length];
        for (int i = 0; i < length; i++)
        {
            this.arrMiddleName[i] = ((NameStringElement)script.GetAt(1, i)).m_pstrNameString;
        }

        length = script.m_pLastName.Length;
        this.arrLastName = new string[length];
        for (int i = 0; i < length; i++)
        {
            this.arrLastName[i] = ((NameStringElement)script.GetAt(2, i)).m_pstrNameString;
        }
    }

    /// <summary>
    /// Rebuilds one wheel so that its center slot (slot 3) holds item num-1, which shows table
    /// entry num. Slots run in ring order from the hidden top row, and items past the end of the
    /// list wrap to 0.
    /// </summary>
    private void SetNameIndex(eNameType iType)
    {
        int num;
        int num2;
        switch (iType)
        {
        case eNameType.eFirstName:
            num = this.iCurFirstNameIndex;
            num2 = this.arrFirstName.Length;
            break;
        case eNameType.eMiddleName:
            num = this.iCurMiddleNameIndex;
            num2 = this.arrMiddleName.Length;
            break;
        default:
            num = this.iCurLastNameIndex;
            num2 = this.arrLastName.Length;
            break;
        }
        // The last three indexes and the first three each need their own layout because the seven
        // rows wrap around the list end. With Length 20 and num 19, the offset is 15 and the slots
        // are 15, 16, 17, 18, 0, 1, 2.
        if (num == num2 - 3)
        {
            this.iListOffset[(int)iType] = num2 - 7;
            this.arrButtonItem[(int)iType, 0] = this.iListOffset[(int)iType];
            this.arrButtonItem[(int)iType, 1] = this.iListOffset[(int)iType] + 1;
            this.arrButtonItem[(int)iType, 2] = this.iListOffset[(int)iType] + 2;
            this.arrButtonItem[(int)iType, 3] = this.iListOffset[(int)iType] + 3;
            this.arrButtonItem[(int)iType, 4] = this.iListOffset[(int)iType] + 4;
            this.arrButtonItem[(int)iType, 5] = this.iListOffset[(int)iType] + 5;
            this.arrButtonItem[(int)iType, 6] = 0;
        }
        else if (num == num2 - 2)
        {
            this.iListOffset[(int)iType] = num2 - 6;
            this.arrButtonItem[(int)iType, 0] = this.iListOffset[(int)iType];
            this.arrButtonItem[(int)iType, 1] = this.iListOffset[(int)iType] + 1;
            this.arrButtonItem[(int)iType, 2] = this.iListOffset[(int)iType] + 2;
            this.arrButtonItem[(int)iType, 3] = this.iListOffset[(int)iType] + 3;
            this.arrButtonItem[(int)iType, 4] = this.iListOffset[(int)iType] + 4;
            this.arrButtonItem[(int)iType, 5] = 0;
            this.arrButtonItem[(int)iType, 6] = 1;
        }
        else if (num == num2 - 1)
        {
            this.iListOffset[(int)iType] = num2 - 5;
            this.arrButtonItem[(int)iType, 0] = this.iListOffset[(int)iType];
            this.arrButtonItem[(int)iType, 1] = this.iListOffset[(int)iType] + 1;
            this.arrButtonItem[(int)iType, 2] = this.iListOffset[(int)iType] + 2;
            this.arrButtonItem[(int)iType, 3] = this.iListOffset[(int)iType] + 3;
            this.arrButtonItem[(int)iType, 4] = 0;
            this.arrButtonItem[(int)iType, 5] = 1;
            this.arrButtonItem[(int)iType, 6] = 2;
        }
        else if (num == 1)
        {
            this.iListOffset[(int)iType] = num2 - 4;
            this.arrButtonItem[(int)iType, 0] = this.iListOffset[(int)iType];
            this.arrButtonItem[(int)iType, 1] = this.iListOffset[(int)iType] + 1;
            this.arrButtonItem[(int)iType, 2] = this.iListOffset[(int)iType] + 2;
            this.arrButtonItem[(int)iType, 3] = 0;
            this.arrButtonItem[(int)iType, 4] = 1;
            this.arrButtonItem[(int)iType, 5] = 2;
            this.arrButtonItem[(int)iType, 6] = 3;
        }
        else if (num == 2)
        {
            this.iListOffset[(int)iType] = num2 - 3;
            this.arrButtonItem[(int)iType, 0] = this.iListOffset[(int)iType];
            this.arrButtonItem[(int)iType, 1] = this.iListOffset[(int)iType] + 1;
            this.arrButtonItem[(int)iType, 2] = 0;
            this.arrButtonItem[(int)iType, 3] = 1;
            this.arrButtonItem[(int)iType, 4] = 2;
            this.arrButtonItem[(int)iType, 5] = 3;
            this.arrButtonItem[(int)iType, 6] = 4;
        }
        else if (num == 3)
        {
            this.iListOffset[(int)iType] = num2 - 2;
            this.arrButtonItem[(int)iType, 0] = this.iListOffset[(int)iType];
            this.arrButtonItem[(int)iType, 1] = 0;
            this.arrButtonItem[(int)iType, 2] = 1;
            this.arrButtonItem[(int)iType, 3] = 2;
            this.arrButtonItem[(int)iType, 4] = 3;
            this.arrButtonItem[(int)iType, 5] = 4;
            this.arrButtonItem[(int)iType, 6] = 5;
        }
        else
        {
            this.iListOffset[(int)iType] = num - 4;
            this.arrButtonItem[(int)iType, 0] = this.iListOffset[(int)iType];
            this.arrButtonItem[(int)iType, 1] = num - 3;
            this.arrButtonItem[(int)iType, 2] = num - 2;
            this.arrButtonItem[(int)iType, 3] = num - 1;
            this.arrButtonItem[(int)iType, 4] = num;
            this.arrButtonItem[(int)iType, 5] = num + 1;
            this.arrButtonItem[(int)iType, 6] = num + 2;
        }
        // Resets the animation and ring markers to the fresh layout, where slot 0 is the hidden
        // top row, matching what Start sets.
        this.fScrollAmount[(int)iType] = 0f;
        this.bButtonUp[(int)iType] = false;
        this.bButtonDown[(int)iType] = false;
        this.bAnimScrollDown[(int)iType] = false;
        this.bAnimScrollUp[(int)iType] = false;
        this.iReplaceIndex[(int)iType] = this.iListItemCount + 2;
        this.iFlipped[(int)iType] = -1;
    }

    /// <summary>
    /// Builds strCurLastName by joining the middle and last words, and strCompleteName as the first
    /// name, a space, then that last name.
    /// </summary>
    public void SetCompleteName(eNameType iType)
    {
        this.strCurFirstName = this.arrFirstName[this.iCurFirstNameIndex];
        string text = this.arrMiddleName[this.iCurMiddleNameIndex];
        // A single space in a table means a blank entry; it is shown as <BLANK> on the wheel and
        // treated as empty here.
        if (text == " ")
        {
            text = "";
        }

        string text2 = this.arrLastName[this.iCurLastNameIndex];
        if (text2 == " ")
        {
            text2 = "";
        }
        // A middle word that is empty or holds a space keeps the last word separate and
        // capitalised; otherwise the two merge into one word. For example "Von " and "fall" give
        // "Von Fall", while "Star" and "Fall" give "Starfall".
        if (text.Contains(" ") || text == "")
        {
            if (text2.Length > 0)
            {
                char[] array = text2.ToCharArray();
                array[0] = char.ToUpper(array[0]);
                text2 = new string(array);
            }
            else
            {
                text2 = "";
            }
            this.strCurLastName = text + text2;
        }
        else
        {
            if (text2.Length > 0)
            {
                char[] array2 = text2.ToCharArray();
                array2[0] = char.ToLower(array2[0]);
                text2 = new string(array2);
            }
            else
            {
                text2 = "";
            }
            this.strCurLastName = text + text2;
        }
        this.strCompleteName = this.strCurFirstName + " " + this.strCurLastName;
    }

    /// <summary>
    /// Within this class, only this method sets bGUIEnabled back to true after MakeRandomName. It
    /// moves all three wheels to the random indexes and then rebuilds the displayed name.
    /// </summary>
    public void RandomNameSucc()
    {
        this.bGUIEnabled = true;
        this.SetNameIndex(eNameType.eFirstName);
        this.SetNameIndex(eNameType.eMiddleName);
        this.SetNameIndex(eNameType.eLastName);
        this.SetCompleteName(eNameType.eFirstName);
        this.bRandomName = false;
    }

    /// <summary>
    /// Picks random indexes, builds the name the same way SetCompleteName does, and sends it for a
    /// final check; the wheels do not move until RandomNameSucc runs.
    /// </summary>
    public void MakeRandomName()
    {
        // Input stays off from here on, so nothing can be clicked until RandomNameSucc turns it
        // back on.
        this.bGUIEnabled = false;
        this.bRandomName = true;
        // Random.Range with int arguments excludes the upper bound, so first names come from 1 to
        // Length-2 and the other two words from 2 to Length-2.
        this.iCurFirstNameIndex = UnityEngine.Random.Range(1, this.arrFirstName.Length - 1);
        this.iCurMiddleNameIndex = UnityEngine.Random.Range(2, this.arrMiddleName.Length - 1);
        this.iCurLastNameIndex = UnityEngine.Random.Range(2, this.arrLastName.Length - 1);
        string text = this.arrFirstName[this.iCurFirstNameIndex];
        string text2 = this.arrMiddleName[this.iCurMiddleNameIndex];
        string text3 = this.arrLastName[this.iCurLastNameIndex];
        // The check is only sent when all three picked strings are non-empty.
        if (text.Length > 0 && text2.Length > 0 && text3.Length > 0)
        {
            if (text2 == " ")
            {
                text2 = "";
            }
            if (text3 == " ")
            {
                text3 = "";
            }
            // A blank last word leaves the middle word alone as the last name.
            if (text3.Length == 0)
            {
                text3 = text2;
            }
            else if (text2.Contains(" ") || text2 == "")
            {
                char[] array = text3.ToCharArray();
                array[0] = char.ToUpper(array[0]);
                string text4 = new string(array);
                text3 = text2 + text4;
            }
            else
            {
                char[] array2 = text3.ToCharArray();
                array2[0] = char.ToLower(array2[0]);
                string text5 = new string(array2);
                text3 = text2 + text5;
            }
            CnEvent cnEvent = new CnEvent();
            cnEvent[0] = text;
            cnEvent[1] = text3;
            cnEvent[2] = this.iCurFirstNameIndex;
            cnEvent[3] = this.iCurMiddleNameIndex;
            cnEvent[4] = this.iCurLastNameIndex;
            this.nameCreationMode.FinalNameCheck(cnEvent);
        }
    }

    /// <summary>
    /// Draws one wheel: a held up button, seven labels placed from the slot ring and the current
    /// pixel scroll, and a held down button. Each frame the coroutines read the button state stored
    /// here.
    /// </summary>
    private void DoScrollControl(Rect rectPos, eNameType nameType)
    {
        string[] array;
        switch (nameType)
        {
        case eNameType.eFirstName:
            array = this.arrFirstName;
            break;
        case eNameType.eMiddleName:
            array = this.arrMiddleName;
            break;
        default:
            array = this.arrLastName;
            break;
        }
        // num is the wheel's item count; items 0 to num-1 show table entries 1 to num.
        int num = array.Length - 1;
        GUI.BeginGroup(rectPos);
        // RepeatButton returns true on every frame it is held, so bButtonUp shows whether the hold
        // is still going on.
        this.bButtonUp[(int)nameType] = GUI.RepeatButton(new Rect(0f, 0f, 147f, 16f), "", "ScrollUpButton");
        // The flag stops a second coroutine from starting on the same wheel while one is still
        // running.
        if (!this.bAnimScrollUp[(int)nameType] && this.bButtonUp[(int)nameType])
        {
            base.StartCoroutine(this.DoScrollUp(nameType));
        }
        // The clip area is 5 × 30 = 150 pixels, so rows at y = -30 and y = 150 are hidden, which
        // hides the extra slot above and below.
        GUI.BeginGroup(new Rect(0f, 16f, 146f, (float)(this.iListItemCount * this.iListItemHeight)));
        for (int i = 0; i < this.iListItemCount + 2; i++)
        {
            // num2 is the slot's distance below the hidden top row, measured in the wheel's item
            // numbering.
            int num2 = this.arrButtonItem[(int)nameType, i] - this.iListOffset[(int)nameType];
            // Item k shows entry k+1, so table entry 0 never appears on a wheel.
            string text = array[this.arrButtonItem[(int)nameType, i] + 1];
            if (text == " ")
            {
                text = "<" + TextManager.GetStr("BLANK") + ">";
            }
            // Distances within the threshold are drawn straight from num2. With 20 items the
            // threshold is 14, so distances 0 to 6 draw directly.
            if (Math.Abs(num2) < num - 6)
            {
                GUI.Label(new Rect(0f, (float)(num2 * this.iListItemHeight) + this.fScrollAmount[(int)nameType] - (float)this.iListItemHeight, 146f, (float)this.iListItemHeight), text, "Transparent");
            }
            else if (num2 < 0)
            {
                GUI.Label(new Rect(0f, (float)((num + num2) * this.iListItemHeight) + this.fScrollAmount[(int)nameType] - (float)this.iListItemHeight, 146f, (float)this.iListItemHeight), text, "Transparent");
            }
            else
            {
                GUI.Label(new Rect(0f, (float)((num - num2) * this.iListItemHeight) + this.fScrollAmount[(int)nameType] - (float)this.iListItemHeight, 146f, (float)this.iListItemHeight), text, "Transparent");
            }
        }
        GUI.EndGroup();
        this.bButtonDown[(int)nameType] = GUI.RepeatButton(new Rect(0f, 164f, 147f, 16f), "", "ScrollDownButton");
        if (!this.bAnimScrollDown[(int)nameType] && this.bButtonDown[(int)nameType])
        {
            base.StartCoroutine(this.DoScrollDown(nameType));
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Scrolls one wheel upward while its button is held, sliding rows down one pixel step per
    /// frame and swapping one ring slot for each full row. When the hold ends it reads the center
    /// slot as the new selection.
    /// </summary>
    private IEnumerator DoScrollUp(eNameType nameType)
    {
        int num;
        if (nameType != eNameType.eFirstName)
        {
            if (nameType != eNameType.eMiddleName)
            {
                num = this.arrLastName.Length - 1;
            }
            else
            {
                num = this.arrMiddleName.Length - 1;
            }
        }
        else
        {
            num = this.arrFirstName.Length - 1;
        }
        // Set before the first yield, so the next OnGUI pass does not start a duplicate.
        this.bAnimScrollUp[(int)nameType] = true;
        // Elapsed hold time speeds up the scroll, from 1 up to fMaxScrollSpeed times as fast.
        float realTime = Time.realtimeSinceStartup;
        // The loop runs at least once, since it only starts while the button is held. The inner
        // loop then always finishes the current row even after release, so the wheel always stops
        // on a whole row.
        while (this.bButtonUp[(int)nameType])
        {
            while (this.fScrollAmount[(int)nameType] < (float)this.iListItemHeight)
            {
                // Per-frame step = round(deltaTime × clamp(hold seconds, 1, 3) × 150). At 60 fps
                // that is 2 pixels for the first second, about 15 frames per row, rising to 7
                // pixels after three seconds.
                this.fScrollAmount[(int)nameType] += (float)Mathf.RoundToInt(Time.deltaTime * Mathf.Clamp(Time.realtimeSinceStartup - realTime, 1f, this.fMaxScrollSpeed) * (this.fScrollSpeed * 100f));
                yield return new WaitForEndOfFrame();
            }
            // Once a row has fully moved, the pixel offset resets and the list offset shifts by
            // one, so the drawing does not jump.
            this.fScrollAmount[(int)nameType] = 0f;
            this.iListOffset[(int)nameType]--;
            // Moving above item 0 wraps to the last item, num - 1.
            if (this.iListOffset[(int)nameType] < 0)
            {
                this.iListOffset[(int)nameType] = num - 1;
            }
            // After a down step the slot just filled is the bottom row that now scrolls away, so
            // it is reused in place; otherwise the replace index moves back one slot around the
            // seven-slot ring.
            if (this.iFlipped[(int)nameType] == 1 || this.iFlipped[(int)nameType] == -1)
            {
                this.iReplaceIndex[(int)nameType]--;
                if (this.iReplaceIndex[(int)nameType] < 0)
                {
                    this.iReplaceIndex[(int)nameType] = this.iListItemCount + 1;
                }
            }
            // The freed slot takes the new top hidden item.
            this.arrButtonItem[(int)nameType, this.iReplaceIndex[(int)nameType]] = this.iListOffset[(int)nameType];
            this.iFlipped[(int)nameType] = 1;
        }
        this.bAnimScrollUp[(int)nameType] = false;
        // After an up step the replaced slot holds the top hidden row, so the center row is three
        // slots further round the ring. For example, replace index 6 gives slot 2.
        int num3 = this.iReplaceIndex[(int)nameType] + 3;
        num3 %= 7;
        switch (nameType)
        {
        case eNameType.eFirstName:
            this.iCurFirstNameIndex = this.arrButtonItem[(int)nameType, num3] + 1;
            break;
        case eNameType.eMiddleName:
            this.iCurMiddleNameIndex = this.arrButtonItem[(int)nameType, num3] + 1;
            break;
        case eNameType.eLastName:
            this.iCurLastNameIndex = this.arrButtonItem[(int)nameType, num3] + 1;
            break;
        }
        this.SetCompleteName(nameType);
        yield break;
    }

    /// <summary>
    /// The mirror of DoScrollUp: rows slide up, the offset grows and wraps at num, and each step
    /// refills the slot that left the top with the new bottom hidden item.
    /// </summary>
    private IEnumerator DoScrollDown(eNameType nameType)
    {
        int num;
        if (nameType != eNameType.eFirstName)
        {
            if (nameType != eNameType.eMiddleName)
            {
                num = this.arrLastName.Length - 1;
            }
            else
            {
                num = this.arrMiddleName.Length - 1;
            }
        }
        else
        {
            num = this.arrFirstName.Length - 1;
        }
        this.bAnimScrollDown[(int)nameType] = true;
        float realTime = Time.realtimeSinceStartup;
        while (this.bButtonDown[(int)nameType])
        {
            while (this.fScrollAmount[(int)nameType] > (float)(-(float)this.iListItemHeight))
            {
                this.fScrollAmount[(int)nameType] -= (float)Mathf.RoundToInt(Time.deltaTime * Mathf.Clamp(Time.realtimeSinceStartup - realTime, 1f, this.fMaxScrollSpeed) * (this.fScrollSpeed * 100f));
                yield return new WaitForEndOfFrame();
            }
            this.fScrollAmount[(int)nameType] = 0f;
            // Reaching num wraps the top offset back to item 0.
            this.iListOffset[(int)nameType]++;
            if (this.iListOffset[(int)nameType] == num)
            {
                this.iListOffset[(int)nameType] = 0;
            }
            // After an up step the slot just filled is the top row that now scrolls away, so it is
            // reused; otherwise the replace index moves forward, wrapping from 7 to 0.
            if (this.iFlipped[(int)nameType] == 0 || this.iFlipped[(int)nameType] == -1)
            {
                this.iReplaceIndex[(int)nameType]++;
                if (this.iReplaceIndex[(int)nameType] >= this.iListItemCount + 2)
                {
                    this.iReplaceIndex[(int)nameType] = 0;
                }
            }
            this.iFlipped[(int)nameType] = 0;
            // The new bottom hidden row is six items below the top, wrapped around the list. With
            // num 19 and offset 16 that gives 22 - 19 = 3.
            int num2 = this.iListOffset[(int)nameType] + 6;
            if (num2 >= num)
            {
                num2 -= num;
            }
            this.arrButtonItem[(int)nameType, this.iReplaceIndex[(int)nameType]] = num2;
        }
        this.bAnimScrollDown[(int)nameType] = false;
        // After a down step the replaced slot holds the bottom hidden row, six below the top; the
        // center row is three slots back, which is +4 modulo 7.
        int num3 = this.iReplaceIndex[(int)nameType] + 4;
        num3 %= 7;
        switch (nameType)
        {
        case eNameType.eFirstName:
            this.iCurFirstNameIndex = this.arrButtonItem[(int)nameType, num3] + 1;
            break;
        case eNameType.eMiddleName:
            this.iCurMiddleNameIndex = this.arrButtonItem[(int)nameType, num3] + 1;
            break;
        case eNameType.eLastName:
            this.iCurLastNameIndex = this.arrButtonItem[(int)nameType, num3] + 1;
            break;
        }
        this.SetCompleteName(nameType);
        yield break;
    }

    public Rect rectFullWindow;

    private Texture texBG;

    public Rect rectBigWindow;

    public GUISkin skinThis;

    public Rect rectFirstName;

    public Rect rectMiddleName;

    public Rect rectLastName;

    public Rect rectButtonUp1;

    public Rect rectButtonDown1;

    public Rect rectButtonUp2;

    public Rect rectButtonDown2;

    public Rect rectButtonUp3;

    public Rect rectButtonDown3;

    public Rect rectBox1;

    public Rect rectBox2;

    public Rect rectBox3;

    public Rect rectLabel;

    public Rect rectTextField;

    public Rect rectTextField2;

    public Rect rectButtonRand;

    public Rect rectButtonExit;

    public Rect rectButtonTypeIn;

    public Rect rectButtonSave;

    /// <summary>
    /// Filled by InitNameList. Entry 0 of each table is never shown on a wheel, and a single space
    /// marks a blank choice.
    /// </summary>
    public string[] arrFirstName;

    public string[] arrMiddleName;

    public string[] arrLastName;

    public string strCurFirstName;

    public string strCurLastName;

    /// <summary>
    /// These indexes point into the name arrays, not into wheel item numbers, which are one lower.
    /// </summary>
    public int iCurFirstNameIndex = 1;

    public int iCurMiddleNameIndex = 1;

    public int iCurLastNameIndex = 1;

    public GUIStyle style;

    public GUIStyle style2;

    public CnCharNameCreationMode nameCreationMode;

    public string strCompleteName = "";

    public string strOwnCompleteName = "";

    /// <summary>
    /// Combined with the system popup state in OnGUI to decide GUI.enabled.
    /// </summary>
    public bool bGUIEnabled = true;

    public bool bRandomName;

    /// <summary>
    /// True while the US generate tab is active; it switches which CONTINUE path runs.
    /// </summary>
    public bool bGenerate;

    public bool bCheckSucc;

    public bool bPressed;

    /// <summary>
    /// Starts true, is cleared on every US frame, and is set by the Korean Check button before
    /// SubmitName2.
    /// </summary>
    public bool bCheckOnly = true;

    public int iListItemCount;

    public int iListItemHeight;

    public float fScrollSpeed;

    public float fMaxScrollSpeed;

    /// <summary>
    /// Indexed [wheel, slot]; each of the seven slots holds a wheel item number, and in ring order
    /// from the top hidden row they run offset, offset+1, and so on, wrapping past num - 1 to 0.
    /// </summary>
    public int[,] arrButtonItem;

    /// <summary>
    /// The item number in the hidden top row of each wheel, from 0 to num - 1.
    /// </summary>
    public int[] iListOffset;

    /// <summary>
    /// The pixel slide of the current row, from -30 to 30; it is added to every label's y position
    /// and reset to 0 after each full step.
    /// </summary>
    public float[] fScrollAmount;

    /// <summary>
    /// Set each frame from the held state of the RepeatButtons; the scroll coroutines keep looping
    /// while it is true.
    /// </summary>
    public bool[] bButtonUp;

    public bool[] bButtonDown;

    /// <summary>
    /// True while a scroll coroutine runs for that wheel; it stops a duplicate from starting.
    /// </summary>
    public bool[] bAnimScrollDown;

    public bool[] bAnimScrollUp;

    private int iWidth = 145;

    /// <summary>
    /// The ring slot most recently refilled; 7 means no slot has been refilled since the last
    /// reset.
    /// </summary>
    public int[] iReplaceIndex;

    /// <summary>
    /// Direction of the last step on each wheel: 0 for down, 1 for up, -1 for none since the last
    /// reset.
    /// </summary>
    public int[] iFlipped;

    /// <summary>
    /// The values 0, 1 and 2 index every per-wheel array and the first dimension of arrButtonItem.
    /// </summary>
    public enum eNameType : int
    {
        eFirstName,
        eMiddleName,
        eLastName
    }
}
