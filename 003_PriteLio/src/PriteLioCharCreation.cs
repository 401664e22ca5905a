/*
 * Draws and drives a character creation screen built with Unity's immediate-mode GUI. The left
 * side is a rotatable avatar preview. The right side holds body, feature, colour and clothing
 * pickers. A class selection panel can replace both sides. Every OnGUI pass rebuilds the whole
 * layout, reads the current colours back from the CnCharCreationMode component on the same object,
 * and forwards each user choice to that component; the cycling indices for height, build, hair,
 * face and clothing are kept here. Awake needs that component and an assigned skin, and LoadAssets
 * must run before drawing because it fills the per-gender item counts, the background texture, the
 * class texts and two label styles. Each clothing change refills a five-slot icon strip through a
 * chain of table lookups sent as CnEvent requests.
 */
using UnityEngine;

/// <summary>
/// Expects skinCurSkin to be assigned before Awake runs, because Awake and LoadAssets read named
/// styles from it. Also expects a CnCharCreationMode on the same GameObject, which the avatar
/// window, the creation window and every Change method call directly.
/// </summary>
public class PriteLioCharCreation : MonoBehaviour
{
	/// <summary>
	/// Backdrop for re-customize mode. It is loaded on the first OnGUI pass that needs it and
	/// reused after that. If the load yields nothing it stays null and is not drawn, and the load
	/// is tried again on the next pass.
	/// </summary>
	Texture2D m_redoBG;
	/// <summary>
	/// Track and thumb styles shared by every colour slider: the skin ramp, the hair RGB sliders
	/// and the eye RGB sliders. They are built once by EnsureRgbStyles, which the m_rgbStylesReady
	/// flag guards.
	/// </summary>
	GUIStyle m_rgbTrack;
	GUIStyle m_rgbThumb;
	bool m_rgbStylesReady;
	
	/// <summary>
	/// Builds a 1x1 texture of one colour for use as a GUIStyle background. Apply uploads the pixel
	/// written by SetPixel to the GPU. HideAndDontSave keeps the texture out of the hierarchy and
	/// stops it being saved or unloaded with the scene, so it lives as long as the style that holds
	/// it. Clamp stops the single texel from wrapping at the edges when the texture is stretched
	/// across a control.
	/// </summary>
	static Texture2D MakeSolidTex(Color c)
	{
		Texture2D t = new Texture2D(1, 1);
		t.SetPixel(0, 0, c);
		t.Apply();
		t.hideFlags = HideFlags.HideAndDontSave;
		t.wrapMode = TextureWrapMode.Clamp;
		return t;
	}
	
	/// <summary>
	/// Creates the slider styles the first time a slider is about to be drawn. The ready flag is
	/// set before any work, so this body runs at most once even if a load below fails, and every
	/// later call returns at once. The track is a flat 1x1 fill, 6 pixels high. The thumb prefers
	/// two textures from the custom asset path: the highlighted one is used for hover and active,
	/// with the normal one standing in when it is missing. If the normal one cannot be loaded, or
	/// either load throws, the thumb falls back to a solid 10x15 block.
	/// </summary>
	void EnsureRgbStyles()
	{
		if (m_rgbStylesReady) return;
		m_rgbStylesReady = true;
		m_rgbTrack = new GUIStyle();
		m_rgbTrack.normal.background = MakeSolidTex(new Color(0.06f, 0.10f, 0.16f, 1f));
		m_rgbTrack.fixedHeight = 6f;
		m_rgbThumb = new GUIStyle();
		Texture2D tex = null;
		Texture2D texHi = null;
		try
		{
			tex = AssetLoader.LoadCustom("FFRGui/Common/sl_n.png", typeof(Texture2D), true, true) as Texture2D;
			texHi = AssetLoader.LoadCustom("FFRGui/Common/sl_h.png", typeof(Texture2D), true, true) as Texture2D;
		}
		catch
		{
			tex = null;
			texHi = null;
		}
		if (tex != null)
		{
			m_rgbThumb.normal.background = tex;
			m_rgbThumb.hover.background = texHi != null ? texHi : tex;
			m_rgbThumb.active.background = texHi != null ? texHi : tex;
			// The thumb is scaled to 60 percent of the image width and keeps the full image
			// height. For example, a 20-pixel-wide image gives a 12-pixel-wide thumb.
			m_rgbThumb.fixedWidth = tex.width * 0.6f;
			m_rgbThumb.fixedHeight = (float)tex.height;
		}
		else
		{
			m_rgbThumb.normal.background = MakeSolidTex(new Color(0.30f, 0.70f, 1f, 1f));
			m_rgbThumb.active.background = m_rgbThumb.normal.background;
			m_rgbThumb.hover.background = m_rgbThumb.normal.background;
			m_rgbThumb.fixedWidth = 10f;
			m_rgbThumb.fixedHeight = 15f;
		}
	}
	
	/// <summary>
	/// When false, OnGUI sets GUI.enabled to false, so every control is drawn inactive and ignores
	/// input. It is cleared just before EnterGame, so nothing on this screen reacts on the passes
	/// that follow.
	/// </summary>
	public bool bGUIEnabled = true;
	
	/// <summary>
	/// Checked states of the BOY and GIRL toggles. DoCreationWindow keeps them opposite each other
	/// on every pass. iGender is the value actually forwarded to creationMode (1 from the BOY
	/// toggle, 2 from the GIRL toggle), and it also selects the male or female item counts used by
	/// the Change methods.
	/// </summary>
	public bool bBoy = true;
	public bool bGirl = false;
	
	public int iGender = 1;
	
	public GUISkin skinCurSkin;
	
	/// <summary>
	/// Covers a fixed 1920x1440 area and is re-centred on the screen on every OnGUI pass. On
	/// smaller screens its x and y go negative and the edges fall outside the view.
	/// </summary>
	Rect rectFullWindow;
	
	public Rect rectBG;
	Texture texBG;
	
	public string strName;
	public Rect rectGenderWindow;
	
	/// <summary>
	/// Assigned in Awake. rectButton1 to rectButton4 are positions inside the avatar group drawn by
	/// DoAvatarWindow, and rectButton6 is a position inside the centred background group.
	/// </summary>
	public Rect rectButton1;
	public Rect rectButton2;
	
	public Rect rectButton3;
	public Rect rectButton4;
	
	public Rect rectButton5;
	public Rect rectButton6;
	public Rect rectButton7;

	public Rect rectLabel1;
	public Rect rectLabel2;
	public Rect rectLabel3;
	
	/// <summary>
	/// Filled in Awake with the strings "0" to "19" and "0" to "4", one per index.
	/// </summary>
	public string[] strTest;
	public string[] strTest2;
	
	/// <summary>
	/// Selection indices. iBuildSelected cycles over 0 to 2 and iHeightSelected over 0 to 4. The
	/// hair, face, shirt, pants and shoes indices cycle over 2 to Max + 1, where Max is the
	/// matching count field for the current gender filled by LoadAssets.
	/// </summary>
	public int iSkinSelected;
	public int iHairColorSelected;
	public int iEyeColorSelected;
	public int iBuildSelected;
	public int iHeightSelected;
	public int iShirtSelected;
	public int iPantsSelected;
	public int iShoesSelected;
	public int iHairStyleSelected;
	public int iFaceStyleSelected;
	
	public GUIStyle style;
	
	/// <summary>
	/// Found on the same GameObject in Awake. It receives every selection and performs rotation,
	/// zoom, randomising, confirmation, class choice and entering the game.
	/// </summary>
	CnCharCreationMode creationMode;
	
	/// <summary>
	/// Loaded in LoadAssets only if nothing has assigned it before.
	/// </summary>
	public bsddata bsd;
	
	/// <summary>
	/// Per-gender counts of creation choices, copied in LoadAssets from the creation item column
	/// entry requested with key 1. A category with count N uses indices 2 to N + 1; with iShirtMMax
	/// at 6, a male shirt index runs from 2 to 7.
	/// </summary>
	public int iShirtMMax;
	public int iShirtFMax;
	public int iPantsMMax;
	public int iPantsFMax;
	public int iShoesMMax;
	public int iShoesFMax;
	public int iHairMMax;
	public int iHairFMax;
	public int iFaceMMax;
	public int iFaceFMax;
	
	/// <summary>
	/// Label texts drawn between the step buttons. The height and build texts are refreshed by the
	/// Set and Change methods whenever the index moves.
	/// </summary>
	public string strHeightText = "";
	public string strBuildText = "";
	public string strHairText = "";
	public string strFaceText = "";
	/// <summary>
	/// Icon strips for the clothing carousels. Slot 2 shows the current item, slots 1 and 3 its
	/// neighbours, and slots 0 and 4 the items two steps away. UpdateIcons overwrites a slot only
	/// when it finds a texture, so a failed lookup keeps the previous icon. A slot that was never
	/// filled is skipped when drawing.
	/// </summary>
	public Texture[] arrIconTextureShirts = new Texture[5];
	public Texture[] arrIconTexturePants = new Texture[5];
	public Texture[] arrIconTextureShoes = new Texture[5];
	
	/// <summary>
	/// Camera whose render DoAvatarWindow draws into the preview area through
	/// AvatarUtil.DrawCamera.
	/// </summary>
	public Camera cam;
	
	/// <summary>
	/// When true, OnGUI draws DoClassSelectionWindow instead of the avatar and creation panels.
	/// CONTINUE sets it when localized.weapon equals DefaultSword, and nothing in this class clears
	/// it.
	/// </summary>
	public bool bClassSelection=false;
	public int iClassSelected;
	public GUIStyle classnameStyle;
	public GUIStyle classdescStyle;
	/// <summary>
	/// Names and descriptions of the three selectable classes, taken in LoadAssets from class type
	/// entries 2, 3 and 4. Array index i here matches the value i + 2 that the class panel passes
	/// to ClassSelected.
	/// </summary>
	public string[] arrClassName=new string[3];
	public string[] arrClassDesc=new string[3];
	
	/// <summary>
	/// Sets up fixed layout rectangles, a centred copy of the skin's Box style and the creation
	/// mode reference. It calls GetStyle on skinCurSkin, so the skin must be assigned by then.
	/// rectButton5 uses Screen.height as it is during Awake, so that rectangle does not follow
	/// later resizes.
	/// </summary>
	void Awake()
	{
		rectFullWindow = new Rect( 0, 0, 1920, 1440);
		rectBG = new Rect(0, 0, 1020, 638);
		rectButton1 = new Rect(10, 387, 60, 100);
		rectButton2 = new Rect(242, 387, 60, 100);
		rectButton3 = new Rect(118, 454, 38, 38);
		rectButton4 = new Rect(155, 454, 38, 38);
		rectButton5 = new Rect(50, Screen.height - 60, 250, 40);
		rectButton6 = new Rect(84, 550, 295, 40);
		rectLabel1 = new Rect(0, 540, 300, 20);
		rectLabel3 = new Rect(15, 10, 150, 30);

		// Copying the Box style lets its alignment change without altering the entry shared
		// through the skin.
		style = new GUIStyle(skinCurSkin.GetStyle("Box"));
		style.alignment = TextAnchor.MiddleCenter;
		
		strName = "Aria Vale";
		strTest = new string[20];
		for(int i = 0; i < strTest.Length; i++)
			strTest[i] = i.ToString();
		
		strTest2 = new string[5];
		for(int i = 0; i < strTest2.Length; i++)
			strTest2[i] = i.ToString();
		
		// Cached once here; every later call into the creation mode goes through this field.
		creationMode = GetComponent(typeof(CnCharCreationMode)) as CnCharCreationMode;
	}
	
	
	/// <summary>
	/// Loads the data the screen needs; it must run before the first OnGUI draw and before any
	/// Change call. Each table query fills evt with a table id in slot 0, a sub-selector in slot 1
	/// and a key in slot 2, sends it, then reads the answer back from slot 0. The bsd asset and the
	/// background texture are loaded only while still null. Repeat calls therefore only refresh the
	/// counts, the class texts and the two class styles.
	/// </summary>
	public void LoadAssets()
	{
		if (bsd == null)
		{
			bsd = (bsddata)AssetLoader.Load("male.bsd.asset", typeof(bsddata), true, false, true);
		}

		// Asks the creation item column table for key 1 with sub-selector 0; the element it
		// returns holds the per-gender counts copied below.
		CnEvent evt = new CnEvent(1, 1);
		evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
		evt[1] = 0;
		evt[2] = 1;
		CnEvent.SendEvent(evt);
		CreationItemElement CE = (CreationItemElement) evt[0];

		iShirtMMax = CE.m_iShirtM;
		iShirtFMax = CE.m_iShirtF;
		iPantsMMax = CE.m_iPantsM;
		iPantsFMax = CE.m_iPantsF;
		iShoesMMax = CE.m_iShoesM;
		iShoesFMax = CE.m_iShoesF;
		iHairMMax = CE.m_iHairM;
		iHairFMax = CE.m_iHairF;
		iFaceMMax = CE.m_iFaceM;
		iFaceFMax = CE.m_iFaceF;

		if (texBG == null)
		{
			// Loaded once and drawn on every pass outside re-customize mode.
			texBG = AssetLoader.Load("CharacterCreationAssets/charcreationBG.png", typeof(Texture), true, false, true) as Texture;
		}

		// The class table request passes its table id as an extra argument rather than through
		// slot 0. The table object itself comes back in slot 0.
		evt = new CnEvent(1, 0);
		CnEvent.SendEvent(evt, new object[] { TableContainer.TableObject.ClassTable });
		ClassTableScript m_clstbl = (ClassTableScript)evt[0];
		// Class type entries 2, 3 and 4 feed array slots 0, 1 and 2. Each entry's name index
		// selects a string element, which supplies both the name and the comment shown as the
		// description. A null entry leaves its slot as it was.
		for(int i=0;i<3;++i ){
			ClassTypeElement tmpElmt = m_clstbl.m_pClassTypeData[i+2];
			if( tmpElmt != null ){
				StringTableElement classNameElmt = m_clstbl.m_pClassString[tmpElmt.m_iClassName];
				arrClassName[i] = classNameElmt.m_strName;
				arrClassDesc[i] = classNameElmt.m_strComment;
			}
		}
		// Both class text styles are copies, so setting left-middle alignment does not touch the
		// skin's shared Transparent and Transparent4 styles.
		classnameStyle = new GUIStyle(skinCurSkin.GetStyle("Transparent"));
		classnameStyle.alignment = TextAnchor.MiddleLeft;      // Set text alignment to left middle
		classdescStyle = new GUIStyle(skinCurSkin.GetStyle("Transparent4"));
		classdescStyle.alignment = TextAnchor.MiddleLeft;      // Set text alignment to left middle
	}
	
	void Update()
	{
	
	}
	
	
	/// <summary>
	/// Runs once per GUI event, so the whole screen is laid out again for every repaint and every
	/// input event. The order matters: the backdrop comes first, then the enabled state, then the
	/// centred group holding every panel, then the fullscreen button outside the group. Inside the
	/// group, coordinates are fixed relative to a 1020x638 frame whatever the screen size.
	/// </summary>
	void OnGUI()
	{
		// Scaling is applied before anything is drawn, so every rectangle below is laid out in the
		// scaled space, centred on the screen.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		
		GUI.depth = 10;
		GUI.skin = skinCurSkin;


		// Integer division centres the 1920x1440 backdrop. On a 1280x720 screen this gives x =
		// -320 and y = -360.
		rectFullWindow.x = (Screen.width - 1920) / 2;
		rectFullWindow.y = (Screen.height - 1440) / 2;

		// Re-customize draws a plain backdrop instead of the creation artwork.
		bool recust = (creationMode != null) && creationMode.bRecustomize;
		if (recust)
		{
			if (m_redoBG == null)
				m_redoBG = AssetLoader.LoadCustom("FFRGui/Common/panelback_4.png", typeof(Texture2D), true, true) as Texture2D;
			if (m_redoBG != null)
				GUI.DrawTexture(rectFullWindow, m_redoBG);
		}
		else
		{
			GUI.DrawTexture(rectFullWindow, texBG);
		}
		
		// Controls go inactive while bGUIEnabled is off or a system popup is open, so nothing on
		// this screen reacts while the popup is up. GUI.enabled keeps its value between calls,
		// which is why it is set back to true explicitly in the other case.
		if (!bGUIEnabled || cnSystemMessageManager.IsSysPopUp())
		{	
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		
		
		
		// Centres the 1020x638 panel. On a 1280x720 screen the group starts at (130, 41).
		rectBG.x = (Screen.width - rectBG.width) / 2;
		rectBG.y = (Screen.height - rectBG.height) / 2;
		
		GUI.BeginGroup(rectBG);
		{
			
			// The frame box fills the whole group and is drawn first, so every later control is
			// layered on top of it.
			GUI.Box(new Rect(0, 0, 1020, 638), "", "CCBG");
			
			// In class selection mode only the class panel and the EXIT button are drawn. The
			// avatar and creation windows are skipped entirely, so neither the preview nor the
			// pickers handle input.
			if(bClassSelection){
				DoClassSelectionWindow();
			}else{
				bool recust0 = recust;
				GUI.Label(new Rect(10, 10, 240, 20), TextManager.GetStr(recust0 ? "CHANGE YOUR LOOK" : "CHARACTER CREATION"), "Transparent");
				// The preview diagnostic text appears only in re-customize mode, and only when it
				// is non-empty and does not contain "model=True". creationMode is dereferenced
				// here only after recust0 has shown it to be non-null.
				if (recust0 && creationMode.strPreviewDiag.Length > 0
				    && creationMode.strPreviewDiag.IndexOf("model=True") < 0)
				{
					GUI.Label(new Rect(255, 10, 750, 20), creationMode.strPreviewDiag, "Transparent");
				}
				
				// Window 1 
				Rect rect1 = new Rect(77, 44, 307, 498);
				// Both windows receive rectangles in group coordinates: the preview spans x 77 to
				// 384 and the pickers span x 450 to 1000.
				DoAvatarWindow(rect1);
				
				// Window 2
				Rect rect2 = new Rect(450, 0, 550, 638);
				DoCreationWindow(rect2);
				
				// CONTINUE has three outcomes. In re-customize mode it confirms the edit.
				// Otherwise, when localized.weapon equals DefaultSword, it switches to the class
				// panel and leaves entering the game to a SELECT button there. In every other case
				// it disables this GUI and enters the game directly.
				if(GUI.Button(rectButton6, TextManager.GetStr(recust0 ? "CONFIRM" : "CONTINUE")))
				{
					SoundUtil.Playsound("Continue_01");
					if (recust0)
					{
						creationMode.ConfirmRecustomize();
					}
					else if ( localized.weapon == eJobMatchedWeapon.DefaultSword )
					{
						bClassSelection=true;
					}
					else
					{
						bGUIEnabled = false;
						creationMode.EnterGame();
					}
				}
			}
				
			// The same button reads CANCEL in re-customize mode and leaves that mode. Otherwise it
			// reads EXIT and opens system message 197, passing this GameObject and the name
			// ExitCharacterCreation to the message box. The null checks let this button work even
			// when no creation mode was found.
			if(GUI.Button(new Rect(22, 600, 68, 28), TextManager.GetStr(creationMode!=null && creationMode.bRecustomize ? "CANCEL" : "EXIT"), "ExitButton"))
			{
				SoundUtil.ButtonSound();
				if (creationMode != null && creationMode.bRecustomize)
				{
					creationMode.ExitRecustomize();
				}
				else
				{
					cnSystemMessageManager.SendSystemMessageBox( this.gameObject, 197, "ExitCharacterCreation", "", null);
				}
			}
			
		}
		GUI.EndGroup();
		
			// Fullscreen toggle (windowed <-> fullscreen), drawn outside the main group.
		if (cnOption.graphicOption.bWindow && GUI.Button(new Rect(Screen.width - 45, Screen.height - 35, 35, 31), "", "FullscreenToggleF"))
		{SoundUtil.ButtonSound(); cnOption.ToggleScreen();}
		else if (!cnOption.graphicOption.bWindow && GUI.Button(new Rect(Screen.width - 45, Screen.height - 35, 35, 31), "", "FullscreenToggleW"))
		{SoundUtil.ButtonSound(); cnOption.ToggleScreen();}
	}
	
	/// <summary>
	/// Draws the avatar preview inside rectPos and handles its controls. Coordinates inside the
	/// group are local, so the camera image, the button rectangles from Awake and the hover test
	/// all share the group's origin. RepeatButton returns true on every pass while it is held, so
	/// rotation and zoom keep going as long as the button is pressed, not once per click.
	/// </summary>
	void DoAvatarWindow(Rect rectPos)
	{
		GUI.BeginGroup(rectPos);
		GUI.Box(new Rect(0, 0, rectPos.width, rectPos.height), "", "CharacterRT");
		// The camera render fills the whole preview area, using the same centre anchor as the
		// scaling applied in OnGUI.
		AvatarUtil.DrawCamera(new Rect(0, 0, rectPos.width, rectPos.height), cam, GlobalUIScaler.GUIAnchor.Center);
		
		if(GUI.RepeatButton(rectButton1, "", "CharacterRotateLeft"))
			creationMode.RotateLeft();
		if(GUI.RepeatButton(rectButton2, "", "CharacterRotateRight"))
			creationMode.RotateRight();
		if(GUI.RepeatButton(rectButton3, "", "ZoomIn"))
			creationMode.ZoomIn();
		if(GUI.RepeatButton(rectButton4, "", "ZoomOut"))
			creationMode.ZoomOut();
		
		// A new style is built on every pass from the skin's Button style, with only its font
		// swapped for the TabButton font.
		GUIStyle styleButton = new GUIStyle((GUIStyle)"Button");
		// Use the tab-button font
		styleButton.font = GUI.skin.GetStyle("TabButton").font;
		if(GUI.Button(new Rect(210, 5, 90, 20), TextManager.GetStr("RANDOM"), styleButton))
		{
			SoundUtil.Playsound("Randomize");

			creationMode.RandomCharacter();
		}
		
		// -- Mouse wheel zoom when hovering over the avatar preview --
		Rect avatarArea = new Rect(0, 0, rectPos.width, rectPos.height);
		// Handled after the buttons. If a control above already consumed the event, its type is
		// Used and none of these branches run. Wheel and drag act only while the pointer is over
		// the preview, and each handled event is consumed so no other control acts on it.
		Event e = Event.current;
		if (e != null && avatarArea.Contains(e.mousePosition))
		{
			if (e.type == EventType.ScrollWheel)
			{
				creationMode.ZoomByWheel(e.delta.y);
				e.Use();
			}
			// Left-drag = rotate avatar; middle-drag = pan camera
			else if (e.type == EventType.MouseDrag)
			{
				if (e.button == 0) // left-drag — rotate
				{
					// Only the horizontal drag distance turns the avatar; vertical movement during
					// a left drag is ignored.
					creationMode.RotateByDrag(-e.delta.x);
					e.Use();
				}
				else if (e.button == 2) // middle-drag — pan camera target
				{
					creationMode.PanByDrag(e.delta.x, e.delta.y);
					e.Use();
				}
			}
		}
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Hair colour presets packed as 0xRRGGBB, drawn as swatches in rows of ten. The array length
	/// alone decides how many swatches appear and how many rows they take.
	/// </summary>
	static readonly int[] HairPresets = new int[] {
		0xFEFEFE, 0x8A909C, 0x191919, 0xDB929B, 0x934A31, 0xD73E0A,
		0xBAC7E7, 0x89149F, 0x420A9E, 0x6FCEB3, 0x0FD10A, 0x1A7D2B,
		0xEFE9AB, 0xEFD869, 0x0B9AF6, 0xF18508, 0x7D5144, 0x502F2A,
		0xF08507, 0x197D2C
	};
	/// <summary>
	/// Eye colour presets packed as 0xRRGGBB, drawn as a single row next to the eye colour label.
	/// </summary>
	static readonly int[] EyePresets = new int[] {
		0xC8DC46, 0x0852CA, 0x0D8E27, 0x7E4821, 0x1A1A1A
	};
	// Skin: 6-tone ramp presets.
	static readonly int[] SkinPresets = new int[] { 2, 22, 42, 62, 82, 97 };
	
	/// <summary>
	/// Draws the right-hand panel in three sections: body, then features and colours, then clothes.
	/// Every picker reads its current value fresh on each pass, either from creationMode.sStyle or
	/// from this class's fields, so changes made anywhere show on the next pass. Re-customize mode
	/// drops the step numbers from the headings, locks the gender toggles and hides the clothes
	/// section.
	/// </summary>
	void DoCreationWindow(Rect rectPos)
	{
		GUI.BeginGroup(rectPos);
		// Frame for the right panel — drawn before static labels so text stays on top
		GUI.Box(new Rect(0, 1, rectPos.width, rectPos.height - 1), "", "CCRightBG");

		// A new label style is built on each pass from Transparent with the TabButton font; every
		// small heading in this panel shares it.
		GUIStyle styleSmallLabel = new GUIStyle((GUIStyle)"Transparent");
		styleSmallLabel.font = GUI.skin.GetStyle("TabButton").font;
		styleSmallLabel.normal.textColor = new Color(0f, 255f, 255f);

		bool recust = creationMode != null && creationMode.bRecustomize;
		// The step number is prefixed only in normal creation; re-customize shows the bare
		// heading.
		GUI.Label(new Rect(53, 15, 140, 15), recust ? TextManager.GetStr("CHOOSE BODY") : "1. " + TextManager.GetStr("CHOOSE BODY"), styleSmallLabel);

		// Section 1 group; the controls inside use coordinates relative to its (45, 33) corner.
		GUI.BeginGroup(new Rect(45, 33, 466, 113), "", "CCRight12BG");
		{
			// Re-customize locks gender.
			bool prevGence = GUI.enabled;
			// The previous enabled state was saved above, so when OnGUI has already disabled the
			// GUI, the controls after the toggles stay disabled instead of being forced back on.
			if (recust) GUI.enabled = false;

			// The two toggles act as a radio pair. On each pass, the BOY result decides bGirl and
			// the GIRL result decides bBoy, so clicking the checked toggle to clear it checks the
			// other one instead. creationMode is told only when iGender actually changes, so
			// redrawing with the same choice sends nothing.
			if (GUI.Toggle(new Rect(25, 11, 72, 22), bBoy, TextManager.GetStr("BOY")))
			{
				bGirl = false;
				if (iGender == 2)
				{
					iGender = 1;
					SoundUtil.ButtonSound();
					creationMode.GenderSelected(iGender);
				}
			}
			else
			{
				bGirl = true;
			}
			
			if (GUI.Toggle(new Rect(108, 11, 72, 22), bGirl, TextManager.GetStr("GIRL")))
			{
				bBoy = false;
				if (iGender == 1)
				{
					iGender = 2;
					SoundUtil.ButtonSound();
					creationMode.GenderSelected(iGender);
				}
			}
			else
			{
				bBoy = true;
			}
			GUI.enabled = prevGence;
			
			// Height steps down with the left button and up with the right. ChangeHeight wraps, so
			// stepping down from SHORTEST shows TALLEST.
			if (GUI.Button(new Rect(26, 42, 22, 22), "", "BodyRightButton"))
			{
				SoundUtil.Playsound("Height_Down");
				ChangeHeight(-1);
			}
			GUI.Label(new Rect(47, 42, 114, 23), strHeightText, "BodyText");
			if (GUI.Button(new Rect(160, 42, 22, 22), "", "BodyLeftButton"))
			{
				SoundUtil.Playsound("Height_Up");
				ChangeHeight(1);
			}
			
			// Build uses the same pattern: stepping up from LIGHT (index 2) wraps to HEAVY (index
			// 0).
			if (GUI.Button(new Rect(26, 71, 22, 22), "", "BodyRightButton"))
			{
				ChangeBuild(-1);
				SoundUtil.Playsound("Girth_Narrow");
			}
			GUI.Label(new Rect(47, 71, 114, 23), strBuildText, "BodyText");
			if (GUI.Button(new Rect(160, 71, 22, 22), "", "BodyLeftButton"))
			{
				SoundUtil.Playsound("Girth_Wide");
				ChangeBuild(1);
			}
			
			GUI.Label(new Rect(318, 11, 41, 12), TextManager.GetStr("SKIN"), styleSmallLabel);
			
			{
				// Skin block: the current swatch, a row of six presets and a ramp slider, all
				// drawn over this box.
				GUI.Box(new Rect(250, 27, 177, 65), "", "NameDisplay");
				// Must run before the first slider below uses m_rgbTrack and m_rgbThumb; after the
				// first call it returns immediately.
				EnsureRgbStyles();
				// Current skin color index and its position on the 0-99 ramp
				int curSkinIdx = creationMode.sStyle.iSkinColor;
				int curSkinVer = curSkinIdx >= 13 ? curSkinIdx - 13 : 50;
				if (curSkinVer < 0) curSkinVer = 0;
				if (curSkinVer > 99) curSkinVer = 99;
				// Current swatch
				GUI.Label(new Rect(261, 40, 28, 34), "", "ColorOutline");
				GUI.color = UserContainer.SkinColorFromIndex(curSkinIdx);
				GUI.Label(new Rect(262, 41, 26, 32), "", "ColorInside");
				GUI.color = new Color(1, 1, 1);
				// Preset swatches row (6 tones)
				for (int i = 0; i < SkinPresets.Length; i++)
				{
					int pIdx = SkinPresets[i];
					Rect swatch = new Rect(301 + i * 15, 34, 13, 13);
					GUI.Label(swatch, "", "ColorOutline");
					// Each preset is previewed with SkinColorFromIndex(13 + position) but applied
					// by passing the bare position, so the swatches and the slider share the same
					// offset of 13.
					GUI.color = UserContainer.SkinColorFromIndex(13 + pIdx);
					if (GUI.Button(swatch, "", "ColorInside"))
					{
						SoundUtil.Playsound("Select_Color");
						creationMode.ApplySkinColorRamp(pIdx);
					}
					GUI.color = new Color(1, 1, 1);
				}
				// Slider (0-99) for arbitrary skin color selection
				int sliderSkin = (int)GUI.HorizontalSlider(new Rect(300, 52, 118, 14), curSkinVer, 0, 99, m_rgbTrack, m_rgbThumb);
				if (sliderSkin != curSkinVer)
				{
					creationMode.ApplySkinColorRamp(sliderSkin);
				}
			}
		}
		GUI.EndGroup();
		
		GUI.Label(new Rect(53, 159, 180, 15), recust ? TextManager.GetStr("CHOOSE FEATURES") : "2. " + TextManager.GetStr("CHOOSE FEATURES"), styleSmallLabel);
		GUI.BeginGroup(new Rect(45, 180, 466, 148), "", "CCRight12BG");
		{
			if (GUI.Button(new Rect(40, 14, 22, 22), "", "BodyRightButton"))
			{
				SoundUtil.ButtonSound();
				ChangeHair(-1);
			}
			GUI.Label(new Rect(61, 14, 125, 23), strHairText, "BodyText");
			if (GUI.Button(new Rect(185, 14, 22, 22), "", "BodyLeftButton"))
			{
				SoundUtil.ButtonSound();
				ChangeHair(1);
			}
			GUI.Label(new Rect(315, 17, 48, 17), TextManager.GetStr("FACE"), styleSmallLabel);
			if (GUI.Button(new Rect(256, 40, 22, 22), "", "BodyRightButton"))
			{
				SoundUtil.ButtonSound();
				ChangeFace(-1);
			}
			GUI.Label(new Rect(277, 40, 130, 23), strFaceText, "BodyText");
			if (GUI.Button(new Rect(405, 40, 22, 22), "", "BodyLeftButton"))
			{
				SoundUtil.ButtonSound();
				ChangeFace(1);
			}
			
			// Hair color — current swatch + preset row + RGB sliders
			{
				// Hair colour block: the current swatch, the presets in rows of ten and three RGB
				// sliders.
				GUI.Box(new Rect(36, 46, 177, 89), "", "NameDisplay");
				EnsureRgbStyles();
				// The hair colour is stored packed as 0xRRGGBB. Shifting and masking split it into
				// three channels of 0 to 255 for the swatch and the sliders.
				int hc = creationMode.sStyle.iHairColor;
				int hr = (hc >> 16) & 0xFF;
				int hg = (hc >> 8) & 0xFF;
				int hb = hc & 0xFF;
				// Current swatch (display only)
				GUI.Label(new Rect(43, 50, 22, 27), "", "ColorOutline");
				GUI.color = new Color(hr/255f, hg/255f, hb/255f);
				GUI.Label(new Rect(44, 51, 20, 25), "", "ColorInside");
				GUI.color = new Color(1, 1, 1);
				// Swatches are 12 pixels square on a 13-pixel pitch, ten per row. Preset i sits at
				// column i % 10 and row i / 10, so preset 13 lands at x = 72 + 3 * 13 = 111 and y
				// = 51 + 13 = 64.
				const int HAIR_ROW_X = 72, HAIR_ROW_Y = 51, HAIR_SW = 12, HAIR_STEP = 13;
				for (int i = 0; i < HairPresets.Length; i++)
				{
					int col = i % 10, row = i / 10;
					Rect sw = new Rect(HAIR_ROW_X + col * HAIR_STEP, HAIR_ROW_Y + row * HAIR_STEP, HAIR_SW, HAIR_SW);
					GUI.Label(sw, "", "ColorOutline");
					int pc = HairPresets[i];
					GUI.color = new Color(((pc >> 16) & 0xFF)/255f, ((pc >> 8) & 0xFF)/255f, (pc & 0xFF)/255f);
					// Clicking a swatch applies its packed value directly. The sliders pick it up
					// on the next pass, because they are always drawn from
					// creationMode.sStyle.iHairColor.
					if (GUI.Button(sw, "", "ColorInside"))
					{
						SoundUtil.Playsound("Select_Color");
						creationMode.ApplyHairColorPacked(pc);
					}
					GUI.color = new Color(1, 1, 1);
				}
				// RGB sliders
				GUI.Label(new Rect(40, 75, 16, 16), "R", styleSmallLabel);
				float sR = GUI.HorizontalSlider(new Rect(58, 78, 145, 14), hr, 0, 255, m_rgbTrack, m_rgbThumb);
				GUI.Label(new Rect(40, 95, 16, 16), "G", styleSmallLabel);
				float sG = GUI.HorizontalSlider(new Rect(58, 98, 145, 14), hg, 0, 255, m_rgbTrack, m_rgbThumb);
				GUI.Label(new Rect(40, 115, 16, 16), "B", styleSmallLabel);
				float sB = GUI.HorizontalSlider(new Rect(58, 118, 145, 14), hb, 0, 255, m_rgbTrack, m_rgbThumb);
				// The three slider values are truncated and repacked; for example, R 200, G 100
				// and B 50 give (200 << 16) | (100 << 8) | 50 = 13132850. The result is sent only
				// when it differs from the stored value, so a pass with no slider movement does
				// not reapply the colour.
				int newHC = ((int)sR << 16) | ((int)sG << 8) | ((int)sB);
				if (newHC != hc)
				{
					creationMode.ApplyHairColorPacked(newHC);
				}
			}
			
			// Eye color — preset row + RGB sliders
			GUI.Label(new Rect(263, 62, 92, 16), TextManager.GetStr("EYE COLOR"), styleSmallLabel);
			// Eye colour uses the same packed 0xRRGGBB scheme as hair, with one row of presets
			// beside the label and sliders spanning x 281 to 426.
			int ec = creationMode.sStyle.iEyeColor;
			int er = (ec >> 16) & 0xFF, eg = (ec >> 8) & 0xFF, eb = ec & 0xFF;
			const int EYE_ROW_X = 361, EYE_ROW_Y = 63, EYE_SW = 12, EYE_STEP = 13;
			for (int i = 0; i < EyePresets.Length; i++)
			{
				Rect sw = new Rect(EYE_ROW_X + i * EYE_STEP, EYE_ROW_Y, EYE_SW, 13);
				GUI.Label(sw, "", "ColorOutline");
				int pc = EyePresets[i];
				GUI.color = new Color(((pc >> 16) & 0xFF)/255f, ((pc >> 8) & 0xFF)/255f, (pc & 0xFF)/255f);
				if (GUI.Button(sw, "", "ColorInside"))
				{
					SoundUtil.Playsound("Select_Color");
					creationMode.ApplyEyeColorPacked(pc);
				}
				GUI.color = new Color(1, 1, 1);
			}
			GUI.Label(new Rect(263, 82, 16, 16), "R", styleSmallLabel);
			float sER = GUI.HorizontalSlider(new Rect(281, 85, 145, 14), er, 0, 255, m_rgbTrack, m_rgbThumb);
			GUI.Label(new Rect(263, 102, 16, 16), "G", styleSmallLabel);
			float sEG = GUI.HorizontalSlider(new Rect(281, 105, 145, 14), eg, 0, 255, m_rgbTrack, m_rgbThumb);
			GUI.Label(new Rect(263, 122, 16, 16), "B", styleSmallLabel);
			float sEB = GUI.HorizontalSlider(new Rect(281, 125, 145, 14), eb, 0, 255, m_rgbTrack, m_rgbThumb);
			// The same repack and compare as for hair: only a whole-step change on some channel
			// calls ApplyEyeColorPacked.
			int newEC = ((int)sER << 16) | ((int)sEG << 8) | ((int)sEB);
			if (newEC != ec)
			{
				creationMode.ApplyEyeColorPacked(newEC);
			}
		}
		GUI.EndGroup();
		
		// Clothing is offered only in normal creation. In re-customize mode the section is not
		// drawn at all, so no button can change shirt, pants or shoes there.
		if (!recust)
		{
		GUI.Label(new Rect(53, 342, 170, 15), "3. " + TextManager.GetStr("CHOOSE CLOTHES"), styleSmallLabel);
		GUI.BeginGroup(new Rect(45, 362, 466, 267), "", "CCRight3BG");
		{
			// Dark panel behind arrows + faded items
			GUI.Box(new Rect(40, 15, 387, 239), "", "ClothesBG");
			// The arrow buttons on each side step the shirt, pants and shoes rows by one. Each
			// arrow is 79 pixels tall, and the three rows start at y 16, 95 and 174.
			if (GUI.Button(new Rect(18, 16, 23, 79), "", "ClothesLeftTopButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShirt(-1);
			}
			if (GUI.Button(new Rect(425, 16, 23, 79), "", "ClothesRightTopButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShirt(1);
			}
			if (GUI.Button(new Rect(18, 95, 23, 79), "", "ClothesLeftButton"))
			{
				SoundUtil.ButtonSound();
				ChangePants(-1);
			}
			if (GUI.Button(new Rect(425, 95, 23, 79), "", "ClothesRightButton"))
			{
				SoundUtil.ButtonSound();
				ChangePants(1);
			}
			if (GUI.Button(new Rect(18, 174, 23, 79), "", "ClothesLeftBottomButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShoes(-1);
			}
			if (GUI.Button(new Rect(425, 174, 23, 79), "", "ClothesRightBottomButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShoes(1);
			}
			
			// The icon rows are five-item carousels, with alpha fading by distance from the
			// centre: 0.5, 0.75, 1, 0.75, 0.5. Clicking an outer icon steps twice toward it and an
			// inner icon once, so the clicked item becomes the new centre. The centre icon is
			// drawn as a label and cannot be clicked. Each slot is drawn only once UpdateIcons has
			// filled it.
			GUI.color = new Color(1, 1, 1, 0.5f);
			if (arrIconTextureShirts[0] != null)
			if (GUI.Button(new Rect(51 , 25, 62, 62), arrIconTextureShirts[0], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShirt(-1);
				ChangeShirt(-1);
			}
			
			GUI.color = new Color(1, 1, 1, 0.75f);
			if (arrIconTextureShirts[1] != null)
			if (GUI.Button(new Rect(126, 25, 62, 62), arrIconTextureShirts[1], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShirt(-1);
			}
			
			GUI.color = new Color(1, 1, 1, 1);
			if (arrIconTextureShirts[2] != null)
			GUI.Label(new Rect(202, 25, 62, 62), arrIconTextureShirts[2]);
			
			GUI.color = new Color(1, 1, 1, 0.75f);
			if (arrIconTextureShirts[3] != null)
			if (GUI.Button(new Rect(277, 25, 62, 62), arrIconTextureShirts[3], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShirt(1);
			}
			
			GUI.color = new Color(1, 1, 1, 0.5f);
			if (arrIconTextureShirts[4] != null)
			if (GUI.Button(new Rect(353, 25, 62, 62), arrIconTextureShirts[4], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShirt(1);
				ChangeShirt(1);
			}
			
			GUI.color = new Color(1, 1, 1, 0.5f);
			if (arrIconTexturePants[0] != null)
			if (GUI.Button(new Rect(51, 105, 62, 62), arrIconTexturePants[0], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangePants(-1);
				ChangePants(-1);
			}
			
			GUI.color = new Color(1, 1, 1, 0.75f);
			if (arrIconTexturePants[1] != null)
			if (GUI.Button(new Rect(126, 105, 62, 62), arrIconTexturePants[1], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangePants(-1);
			}
			
			GUI.color = new Color(1, 1, 1, 1);
			if (arrIconTexturePants[2] != null)
			GUI.Label(new Rect(202, 105, 62, 62), arrIconTexturePants[2], "ClothesButton");
			
			GUI.color = new Color(1, 1, 1, 0.75f);
			if (arrIconTexturePants[3] != null)
			if (GUI.Button(new Rect(277, 105, 62, 62), arrIconTexturePants[3], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangePants(1);
			}
			
			GUI.color = new Color(1, 1, 1, 0.5f);
			if (arrIconTexturePants[4] != null)
			if (GUI.Button(new Rect(353, 105, 62, 62), arrIconTexturePants[4], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangePants(1);
				ChangePants(1);
			}
			
			GUI.color = new Color(1, 1, 1, 0.5f);
			if (arrIconTextureShoes[0] != null)
			if (GUI.Button(new Rect(51, 183, 62, 62), arrIconTextureShoes[0], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShoes(-1);
				ChangeShoes(-1);
			}
			GUI.color = new Color(1, 1, 1, 0.75f);
			if (arrIconTextureShoes[1] != null)
			if (GUI.Button(new Rect(126, 183, 62, 62), arrIconTextureShoes[1], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShoes(-1);
			}
			GUI.color = new Color(1, 1, 1, 1);
			if (arrIconTextureShoes[2] != null)
			GUI.Label(new Rect(202, 183, 62, 62), arrIconTextureShoes[2]);
			GUI.color = new Color(1, 1, 1, 0.75f);
			if (arrIconTextureShoes[3] != null)
			if (GUI.Button(new Rect(277, 183, 62, 62), arrIconTextureShoes[3], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShoes(1);
			}
			GUI.color = new Color(1, 1, 1, 0.5f);
			if (arrIconTextureShoes[4] != null)
			if (GUI.Button(new Rect(353, 183, 62, 62), arrIconTextureShoes[4], "ClothesButton"))
			{
				SoundUtil.ButtonSound();
				ChangeShoes(1);
				ChangeShoes(1);
			}
			// GUI.color is reset to opaque white here, so the faded alpha of the last icon does
			// not carry into later drawing.
			GUI.color = new Color(1, 1, 1, 1);
		}
		GUI.EndGroup();
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Sets the gender without notifying creationMode or playing a sound, and updates only bBoy;
	/// DoCreationWindow derives bGirl from it on the next pass. A value other than 1 or 2 is stored
	/// in iGender but leaves bBoy unchanged.
	/// </summary>
	public void SetGender(int iG)
	{
		iGender = iG;
		if (iGender == 1)
		{
			bBoy = true;
		}
		else if (iGender == 2)
		{
			bBoy = false;
		}
	}
	
	/// <summary>
	/// Stores one less than the given value. The pickers in this class draw skin, hair and eye
	/// colour from creationMode.sStyle, not from these three fields.
	/// </summary>
	public void SetSkinColor(int iColor)
	{
		iSkinSelected = iColor - 1;
	}
	
	public void SetHairColor(int iColor)
	{
		iHairColorSelected = iColor - 1;
	}
	
	public void SetEyeColor(int iColor)
	{
		iEyeColorSelected = iColor - 1;
	}
	
	/// <summary>
	/// Works like ChangeBuild without the step or the creationMode call: it stores the index and
	/// sets the matching label. Any value other than 0 or 1 is shown as LIGHT.
	/// </summary>
	public void SetBuild(int iSelected)
	{
		iBuildSelected = iSelected;
		if (iBuildSelected == 0)
			strBuildText = TextManager.GetStr("HEAVY");
		else if (iBuildSelected == 1)
			strBuildText = TextManager.GetStr("MEDIUM");
		else
			strBuildText = TextManager.GetStr("LIGHT");
	}
	
	/// <summary>
	/// Stores the height index and sets its label. A value outside 0 to 4 is stored but leaves the
	/// previous label text in place.
	/// </summary>
	public void SetHeight(int iSelected)
	{
		iHeightSelected = iSelected;
		if (iHeightSelected == 0)
			strHeightText = TextManager.GetStr("SHORTEST");
		else if (iHeightSelected == 1)
			strHeightText = TextManager.GetStr("SHORT");
		else if (iHeightSelected == 2)
			strHeightText = TextManager.GetStr("MEDIUM");
		else if (iHeightSelected == 3)
			strHeightText = TextManager.GetStr("TALL");
		else if (iHeightSelected == 4)
			strHeightText = TextManager.GetStr("TALLEST");
	}
	
	/// <summary>
	/// Stores the index only; the next ChangeHair steps from this value.
	/// </summary>
	public void SetHairStyle(int iSelected)
	{
		iHairStyleSelected = iSelected;
	}
	
	public void SetFaceStyle(int iSelected)
	{
		iFaceStyleSelected = iSelected;
	}
	
	/// <summary>
	/// Stores the shirt index and rebuilds the shirt icon strip around it. Unlike ChangeShirt, it
	/// does not send ShirtSelected to creationMode.
	/// </summary>
	public void SetShirt(int iSelected)
	{
		iShirtSelected = iSelected;
		
		UpdateIcons(1);
	}
	
	/// <summary>
	/// Same as SetShirt for pants: it stores the index and rebuilds the pants strip without calling
	/// PantsSelected.
	/// </summary>
	public void SetPants(int iSelected)
	{
		iPantsSelected = iSelected;
		
		UpdateIcons(2);
	}
	
	/// <summary>
	/// Same as SetShirt for shoes: it stores the index and rebuilds the shoes strip without calling
	/// ShoesSelected.
	/// </summary>
	public void SetShoes(int iSelected)
	{
		iShoesSelected = iSelected;
		
		UpdateIcons(3);
	}
	
	
	/// <summary>
	/// Steps the build index by the sign of iChange, wrapping within 0 to 2, then refreshes the
	/// label and forwards the index. The step is always one whatever the magnitude. A value of 0
	/// takes no step but still relabels and forwards the current index. For example, 2 plus one
	/// wraps to 0, which shows HEAVY.
	/// </summary>
	public void ChangeBuild(int iChange)
	{
		if (iChange > 0)
		{
			iBuildSelected++;
			if (iBuildSelected >= 3)
				iBuildSelected = 0;
		}
		else if (iChange < 0)
		{
			iBuildSelected--;
			if (iBuildSelected < 0)
				iBuildSelected = 2;
		}
		
		if (iBuildSelected == 0)
			strBuildText = TextManager.GetStr("HEAVY");
		else if (iBuildSelected == 1)
			strBuildText = TextManager.GetStr("MEDIUM");
		else
			strBuildText = TextManager.GetStr("LIGHT");

		creationMode.BuildSelected(iBuildSelected);
	}
	
	/// <summary>
	/// Same scheme for height over 0 to 4. From 0, a step of -1 wraps to 4, which shows TALLEST,
	/// and the new index is then sent with HeightSelected.
	/// </summary>
	public void ChangeHeight(int iChange)
	{
		if (iChange > 0)
		{
			iHeightSelected++;
			if (iHeightSelected >= 5)
				iHeightSelected = 0;
		}
		else if (iChange < 0)
		{
			iHeightSelected--;
			if (iHeightSelected < 0)
				iHeightSelected = 4;
		}
		
		if (iHeightSelected == 0)
			strHeightText = TextManager.GetStr("SHORTEST");
		else if (iHeightSelected == 1)
			strHeightText = TextManager.GetStr("SHORT");
		else if (iHeightSelected == 2)
			strHeightText = TextManager.GetStr("MEDIUM");
		else if (iHeightSelected == 3)
			strHeightText = TextManager.GetStr("TALL");
		else if (iHeightSelected == 4)
			strHeightText = TextManager.GetStr("TALLEST");
		creationMode.HeightSelected(iHeightSelected);
	}
	
	
	/// <summary>
	/// Steps the hair style index within 2 to iHairMMax + 1 for gender 1, or 2 to iHairFMax + 1 for
	/// gender 2, wrapping at both ends. With iHairMMax at 5, the male range is 2 to 6: 6 plus one
	/// wraps to 2, and 2 minus one gives 1, which is at most 1 and wraps to 6. Only one step is
	/// taken whatever the size of iChange, and the result is always forwarded.
	/// </summary>
	public void ChangeHair(int iChange)
	{		
		if (iChange > 0)
		{
			iHairStyleSelected++;
			if (iGender == 1 && iHairStyleSelected > iHairMMax + 1)
				iHairStyleSelected = 2;
			else if (iGender == 2 && iHairStyleSelected > iHairFMax + 1)
				iHairStyleSelected = 2;
		}
		else if (iChange < 0)
		{
			iHairStyleSelected--;
			if (iHairStyleSelected <= 1)
			{
				if (iGender == 1)
					iHairStyleSelected = iHairMMax + 1;
				else if (iGender == 2)
					iHairStyleSelected = iHairFMax + 1;
			}
		}
		
		creationMode.HairStyleSelected(iHairStyleSelected);
	}
	
	/// <summary>
	/// Uses the same stepping rule as ChangeHair, over 2 to iFaceMMax + 1 or 2 to iFaceFMax + 1
	/// depending on gender, and forwards the result with FaceStyleSelected.
	/// </summary>
	public void ChangeFace(int iChange)
	{		
		if (iChange > 0)
		{
			iFaceStyleSelected++;
			if (iGender == 1 && iFaceStyleSelected > iFaceMMax + 1)
				iFaceStyleSelected = 2;
			else if (iGender == 2 && iFaceStyleSelected > iFaceFMax + 1)
				iFaceStyleSelected = 2;
		}
		else if (iChange < 0)
		{
			iFaceStyleSelected--;
			if (iFaceStyleSelected <= 1)
			{
				if (iGender == 1)
					iFaceStyleSelected = iFaceMMax + 1;
				else if (iGender == 2)
					iFaceStyleSelected = iFaceFMax + 1;
			}
		}
		
		creationMode.FaceStyleSelected(iFaceStyleSelected);
	}
	
	/// <summary>
	/// Uses the same wrapping rule as ChangeHair over the shirt counts. After forwarding the new
	/// index it rebuilds the shirt icon strip, so the carousel centres on the new selection.
	/// Clicking an outer carousel icon calls this twice and rebuilds the strip both times.
	/// </summary>
	public void ChangeShirt(int iChange)
	{
		if (iChange > 0)
		{
			iShirtSelected++;
			if (iGender == 1 && iShirtSelected > iShirtMMax + 1)
				iShirtSelected = 2;
			else if (iGender == 2 && iShirtSelected > iShirtFMax + 1)
				iShirtSelected = 2;
		}
		else if (iChange < 0)
		{
			iShirtSelected--;
			if (iShirtSelected <= 1)
			{
				if (iGender == 1)
					iShirtSelected = iShirtMMax + 1;
				else if (iGender == 2)
					iShirtSelected = iShirtFMax + 1;
					
			}
		}
		
		creationMode.ShirtSelected(iShirtSelected);
		UpdateIcons(1);
	}
	
	/// <summary>
	/// Uses the same wrapping rule over the pants counts, forwards the index with PantsSelected and
	/// rebuilds the pants strip.
	/// </summary>
	public void ChangePants(int iChange)
	{
		if (iChange > 0)
		{
			iPantsSelected++;
			if (iGender == 1 && iPantsSelected > iPantsMMax + 1)
				iPantsSelected = 2;
			else if (iGender == 2 && iPantsSelected > iPantsFMax + 1)
				iPantsSelected = 2;
		}
		else if (iChange < 0)
		{
			iPantsSelected--;
			if (iPantsSelected <= 1)
			{
				if (iGender == 1)
					iPantsSelected = iPantsMMax + 1;
				else if (iGender == 2)
					iPantsSelected = iPantsFMax + 1;
			}
		}
		
		creationMode.PantsSelected(iPantsSelected);
		UpdateIcons(2);
	}
	
	/// <summary>
	/// Uses the same wrapping rule over the shoes counts, forwards the index with ShoesSelected and
	/// rebuilds the shoes strip.
	/// </summary>
	public void ChangeShoes(int iChange)
	{
		if (iChange > 0)
		{
			iShoesSelected++;
			if (iGender == 1 && iShoesSelected > iShoesMMax + 1)
				iShoesSelected = 2;
			else if (iGender == 2 && iShoesSelected > iShoesFMax + 1)
				iShoesSelected = 2;
		}
		else if (iChange < 0)
		{
			iShoesSelected--;
			if (iShoesSelected <= 1)
			{
				if (iGender == 1)
					iShoesSelected = iShoesMMax + 1;
				else if (iGender == 2)
					iShoesSelected = iShoesFMax + 1;
			}
		}
		
		creationMode.ShoesSelected(iShoesSelected);
		UpdateIcons(3);
	}
	
	/// <summary>
	/// Rebuilds one icon strip: 1 for shirts, 2 for pants, 3 for shoes; any other value does
	/// nothing. The valid indices 2 to Max + 1 form a circle, and the five slots show the selected
	/// index s with two neighbours on each side, wrapping past either end. Each slot needs three
	/// lookups. The creation column entry for the index gives the gender-specific item id. Selector
	/// 0 on the item table turns that id into an item with an icon id. Selector 2 on the same table
	/// gives the icon element, which GetIconTexture turns into a texture.
	/// </summary>
	void UpdateIcons(int iType)
	{
		CnEvent evt = new CnEvent(1, 1);
		int which;
		switch (iType)
		{
		case 1: // shirt
			// Take Max as 8, so the range is 2 to 9. Then s = 3 shows 9, 2, 3, 4, 5; s = 2 shows
			// 8, 9, 2, 3, 4; s = Max + 1 = 9 shows 7, 8, 9, 2, 3; s = Max = 8 shows 6, 7, 8, 9, 2.
			// Any other s shows s - 2 to s + 2, so 5 shows 3 to 7.
			int iMax = (iGender == 1) ? iShirtMMax : iShirtFMax;
			// With index 3 selected, only slot 0 wraps (to Max + 1); slots 1 to 4 take the fixed
			// indices 2 to 5.
			if (iShirtSelected == 3)
			{
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax + 1;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				// The column entry holds separate male and female shirt ids; the armour item table
				// resolves the chosen one with selector 0.
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				// Selector 2 on the armour table maps the item's icon id to an IconElement. The
				// slot is replaced only when a texture comes back.
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 4;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 5;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[4] = t;
				}
			}
			else if (iShirtSelected == 2)
			{
				// Index 2 is the first in the range, so slots 0 and 1 wrap to Max and Max + 1
				// before the run 2, 3, 4.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[0] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[3] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 4;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[4] = t;
				}
			}
			else if (iShirtSelected == iMax + 1)
			{
				// Index Max + 1 is the last in the range, so slots 3 and 4 wrap to 2 and 3.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax - 1;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[4] = t;
				}
			}
			else if (iShirtSelected == iMax)
			{
				// Index Max is next to last, so only slot 4 wraps, to 2.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax - 2;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax - 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShirtM;
				else
					evt[2] = CE.m_iShirtF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShirts[4] = t;
				}
			}
			else
			{
				// Away from both ends the window is simply s - 2 to s + 2: the loop fills slot
				// which from index s - 2 + which. For s = 5 that means 3, 4, 5, 6 and 7.
				for (which = 0; which < 5; ++which)
				{
					evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
					evt[1] = 0;
					evt[2] = iShirtSelected - 2 + which;
					CnEvent.SendEvent(evt);
					CreationItemElement CE = (CreationItemElement) evt[0];
					
					evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
					evt[1] = 0;
					if (iGender == 1)
						evt[2] = CE.m_iShirtM;
					else
						evt[2] = CE.m_iShirtF;
					
					CnEvent.SendEvent(evt);
					ItemElement iEle = (ItemElement) evt[0];
						
					evt[0] = (int)TableContainer.TableObject.ItemArmorTable;
					evt[1] = 2;
					evt[2] = iEle.m_iIcon;
					CnEvent.SendEvent(evt);
					Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
					if (t != null)
					{
						arrIconTextureShirts[which] = t;
					}
				}
			}
			break;
		case 2: // pants
			// Pants use the same window selection as shirts, with iPantsMMax or iPantsFMax as Max
			// and the pants item table in place of the armour table.
			int iPMax = (iGender == 1) ? iPantsMMax : iPantsFMax;
			if (iPantsSelected == 3)
			{
				// Index 3: slot 0 wraps to Max + 1 and slots 1 to 4 take 2 to 5.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax + 1;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				// The column entry holds separate male and female pants ids; the pants item table
				// resolves the chosen one, then gives its icon through selector 2.
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 4;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 5;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[4] = t;
				}
			}
			else if (iPantsSelected == 2)
			{
				// Index 2: slots 0 and 1 wrap to Max and Max + 1.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 4;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[4] = t;
				}
			}
			else if (iPantsSelected == iPMax + 1)
			{
				// Index Max + 1: slots 3 and 4 wrap to 2 and 3.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax - 1;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[2] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[4] = t;
				}
			}
			else if (iPantsSelected == iPMax)
			{
				// Index Max: slot 4 wraps to 2.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax - 2;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax - 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[2] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iPMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iPantsM;
				else
					evt[2] = CE.m_iPantsF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTexturePants[4] = t;
				}
			}
			else
			{
				// Middle indices fill slot which from index s - 2 + which.
				for (which = 0; which < 5; ++which)
				{
					evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
					evt[1] = 0;
					evt[2] = iPantsSelected - 2 + which;
					CnEvent.SendEvent(evt);
					CreationItemElement CE = (CreationItemElement) evt[0];
					
					evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
					evt[1] = 0;
					if (iGender == 1)
						evt[2] = CE.m_iPantsM;
					else
						evt[2] = CE.m_iPantsF;
					
					CnEvent.SendEvent(evt);
					ItemElement iEle = (ItemElement) evt[0];
						
					evt[0] = (int)TableContainer.TableObject.ItemPantsTable;
					evt[1] = 2;
					evt[2] = iEle.m_iIcon;
					CnEvent.SendEvent(evt);
					Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
					if (t != null)
					{
						arrIconTexturePants[which] = t;
					}
				}
			}
			break;
		case 3: // shoes
			// Shoes use the same window selection, with iShoesMMax or iShoesFMax as Max and the
			// foot item table for the item and icon lookups.
			int iSMax = (iGender == 1) ? iShoesMMax : iShoesFMax;
			if (iShoesSelected == 3)
			{
				// Index 3: slot 0 wraps to Max + 1 and slots 1 to 4 take 2 to 5.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax + 1;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				// The column entry holds separate male and female shoes ids; the foot table
				// resolves the chosen one with selector 0 and its icon with selector 2.
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 4;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 5;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[4] = t;
				}
			}
			else if (iShoesSelected == 2)
			{
				// Index 2: slots 0 and 1 wrap to Max and Max + 1.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[2] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[3] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 4;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[4] = t;
				}
			}
			else if (iShoesSelected == iSMax + 1)
			{
				// Index Max + 1: slots 3 and 4 wrap to 2 and 3.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax - 1;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[2] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 3;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[4] = t;
				}
			}
			else if (iShoesSelected == iSMax)
			{
				// Index Max: slot 4 wraps to 2.
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax - 2;
				CnEvent.SendEvent(evt);
				CreationItemElement CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				ItemElement iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[0] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax - 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[1] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[2] = t;
				}

				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = iSMax + 1;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[3] = t;
				}
				
				evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
				evt[1] = 0;
				evt[2] = 2;
				CnEvent.SendEvent(evt);
				CE = (CreationItemElement) evt[0];
				
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 0;
				if (iGender == 1)
					evt[2] = CE.m_iShoesM;
				else
					evt[2] = CE.m_iShoesF;
				
				CnEvent.SendEvent(evt);
				iEle = (ItemElement) evt[0];
					
				evt[0] = (int)TableContainer.TableObject.ItemFootTable;
				evt[1] = 2;
				evt[2] = iEle.m_iIcon;
				CnEvent.SendEvent(evt);
				t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
				if (t != null)
				{
					arrIconTextureShoes[4] = t;
				}
			}
			else
			{
				// Middle indices fill slot which from index s - 2 + which.
				for (which = 0; which < 5; ++which)
				{
					evt[0] = (int)TableContainer.TableObject.ItemColumnTable;
					evt[1] = 0;
					evt[2] = iShoesSelected - 2 + which;
					CnEvent.SendEvent(evt);
					CreationItemElement CE = (CreationItemElement) evt[0];
					
					evt[0] = (int)TableContainer.TableObject.ItemFootTable;
					evt[1] = 0;
					if (iGender == 1)
						evt[2] = CE.m_iShoesM;
					else
						evt[2] = CE.m_iShoesF;
					
					CnEvent.SendEvent(evt);
					ItemElement iEle = (ItemElement) evt[0];
						
					evt[0] = (int)TableContainer.TableObject.ItemFootTable;
					evt[1] = 2;
					evt[2] = iEle.m_iIcon;
					CnEvent.SendEvent(evt);
					Texture t = AvatarUtil.GetIconTexture((IconElement) evt[0], 0);
					if (t != null)
					{
						arrIconTextureShoes[which] = t;
					}
				}
			}
			break;
		}
	}
	

	/// <summary>
	/// Draws the class panel as three stacked blocks, one per entry of arrClassName and
	/// arrClassDesc. Each SELECT button sends the class value 2, 3 or 4, matching the class type
	/// entry its text came from in LoadAssets, then enters the game straight away, so choosing a
	/// class is also the final confirmation. The EXIT button drawn by OnGUI stays available
	/// alongside this panel.
	/// </summary>
	void DoClassSelectionWindow()
	{
		GUI.BeginGroup(new Rect(335, 92, 349, 453), "", "ClassBG");
		
		
		GUI.Label(new Rect(56, 41, 110, 27), this.arrClassName[0],classnameStyle);
		GUI.Label(new Rect(19, 72, 313, 53),this.arrClassDesc[0], classdescStyle);
		if(GUI.Button(new Rect(225, 126, 111, 25),TextManager.GetStr("SELECT")))
		{
			SoundUtil.Playsound("Continue_01");
			// ClassSelected runs before EnterGame, so the chosen class is already set when the
			// game is entered.
			creationMode.ClassSelected(2);
			creationMode.EnterGame();
		}
		
		GUI.Label(new Rect(56, 177, 110, 25), this.arrClassName[1],classnameStyle);
		GUI.Label(new Rect(19, 207, 313, 53), this.arrClassDesc[1],classdescStyle);
		if(GUI.Button(new Rect(225, 262, 111, 25),TextManager.GetStr("SELECT")))
		{
			SoundUtil.Playsound("Continue_01");
			creationMode.ClassSelected(3);
			creationMode.EnterGame();
		}
		
		GUI.Label(new Rect(56, 310, 110, 27), this.arrClassName[2],classnameStyle);
		GUI.Label(new Rect(19, 342, 313, 53), this.arrClassDesc[2],classdescStyle);
		if(GUI.Button(new Rect(225, 398, 111, 25),TextManager.GetStr("SELECT")))
		{
			SoundUtil.Playsound("Continue_01");
			creationMode.ClassSelected(4);
			creationMode.EnterGame();
		}
		GUI.EndGroup();
	}
}
