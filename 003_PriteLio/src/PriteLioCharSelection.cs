/*
 * Draws and drives a character selection screen with Unity's immediate-mode GUI, covering four
 * character slots held by the CnCharSelectionMode on the same GameObject. SetCharNames turns that
 * component's character records into per-slot display strings. SetCurCharNameNLevel then picks
 * which set of ten background tiles scrolls behind the screen, drawing on the textures that
 * LoadAssets fills and FreeAssets releases. Update moves the tile strip each frame, and OnGUI
 * draws the background, the current avatar, the slot list and, once bDeletePressed is set, a modal
 * delete window. Slot, create, enter, quit and delete actions call into CnCharSelectionMode, and
 * bGUIEnabled is cleared while an action, message box or delete window is pending.
 */
using System;
using UnityEngine;

public class PriteLioCharSelection : MonoBehaviour
{
	/// <summary>
	/// Lays out the ten background tiles as one contiguous strip, with tile i at x = 542*i. Tile 9
	/// starts at 4878 and the strip ends at 5420. rectDelWindow uses the screen size at this moment
	/// and is not recomputed later.
	/// </summary>
	private void Awake()
	{
		this.rectFullScreen = new Rect(0f, 0f, 1920f, 1440f);
		for (int i = 0; i < 10; i++)
		{
			this.rectBGFirst[i].width = 542f;
			this.rectBGFirst[i].height = 477f;
			this.rectBGFirst[i].x = (float)(542 * i);
		}
		this.rectLabel2 = new Rect(100f, 560f, 300f, 20f);
		this.rectDelWindow = new Rect((float)(Screen.width / 2 - 200), (float)(Screen.height / 2 - 150), 400f, 150f);
		// OnGUI dereferences this component on each pass, so a CnCharSelectionMode must sit on the
		// same GameObject.
		this.charSelectionMode = (base.GetComponent(typeof(CnCharSelectionMode)) as CnCharSelectionMode);
	}

	/// <summary>
	/// Loads the shared frame texture and five sets of ten numbered tiles, from _1.png to _10.png.
	/// Any slot that already holds a texture is skipped, so a second call reloads nothing. Ending
	/// with texBGFirst = texBG0 makes the first set visible; the two fields then share one array,
	/// so changes to texBG0 entries show through texBGFirst.
	/// </summary>
	public void LoadAssets()
	{
		if (this.texBGBG == null)
		{
			this.texBGBG = (AssetLoader.Load("CharacterCreationAssets/CSBG.png", typeof(Texture), true, false, true) as Texture);
		}
		for (int i = 0; i < 10; i++)
		{
			if (this.texBG0[i] == null)
			{
				this.texBG0[i] = (AssetLoader.Load("CharacterCreationAssets/CSFutureBG_" + (i + 1).ToString() + ".png", typeof(Texture), true, false, true) as Texture);
			}
			if (this.texBG1[i] == null)
			{
				this.texBG1[i] = (AssetLoader.Load("CharacterCreationAssets/CSSuburbsBG_" + (i + 1).ToString() + ".png", typeof(Texture), true, false, true) as Texture);
			}
			if (this.texBG2[i] == null)
			{
				this.texBG2[i] = (AssetLoader.Load("CharacterCreationAssets/CSDowntownBG_" + (i + 1).ToString() + ".png", typeof(Texture), true, false, true) as Texture);
			}
			if (this.texBG3[i] == null)
			{
				this.texBG3[i] = (AssetLoader.Load("CharacterCreationAssets/CSWildsBG_" + (i + 1).ToString() + ".png", typeof(Texture), true, false, true) as Texture);
			}
			if (this.texBG4[i] == null)
			{
				this.texBG4[i] = (AssetLoader.Load("CharacterCreationAssets/CSDarklandsBG_" + (i + 1).ToString() + ".png", typeof(Texture), true, false, true) as Texture);
			}
		}
		this.texBGFirst = this.texBG0;
	}

	/// <summary>
	/// Drops the references to every loaded tile and to the frame texture. Because texBGFirst is
	/// pointed back at texBG0, all its entries are null afterwards, and no tiles are drawn until
	/// LoadAssets runs again. The collection runs on the third, sixth, ninth call and so on, while
	/// the log line is written on every call.
	/// </summary>
	public void FreeAssets()
	{
		this.texBGBG = null;
		for (int i = 0; i < 10; i++)
		{
			this.texBG0[i] = null;
			this.texBG1[i] = null;
			this.texBG2[i] = null;
			this.texBG3[i] = null;
			this.texBG4[i] = null;
		}
		this.texBGFirst = this.texBG0;
		this.openCount++;
		if (this.openCount % 3 == 0)
		{
			DongLoader.GabageCollect();
		}
		Logger.Log("Lobby Gabage Collect");
	}

	/// <summary>
	/// Tile positions move once per frame here, however many GUI events OnGUI handles in that
	/// frame.
	/// </summary>
	private void Update()
	{
		this.UpdateRotateBackground();
	}

	/// <summary>
	/// Runs for each GUI event, and nothing is drawn while bPlayMovie is set. The rectangles are
	/// recomputed from Screen.width and Screen.height on every pass so the layout follows a resize
	/// or a fullscreen toggle.
	/// </summary>
	private void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if (!this.charSelectionMode.bPlayMovie)
		{
			// Centres the 1920x1440 frame with integer division. On a 1920x1080 screen, x is 0 and
			// y is (1080 - 1440) / 2 = -180, so the frame overhangs top and bottom.
			// UpdateRotateBackground reads this y to place the tiles.
			this.rectFullScreen.x = (float)((Screen.width - 1920) / 2);
			this.rectFullScreen.y = (float)((Screen.height - 1440) / 2);
			this.rectCharRT = new Rect((float)(Screen.width / 2 - 510), (float)(Screen.height / 2 - 315), 600f, 600f);
			this.rectSelButton = new Rect((float)(Screen.width / 2 + 30), (float)(Screen.height / 2 - 288), 478f, 600f);
			this.rectEtcButton = new Rect((float)(Screen.width / 2 + 70), (float)(Screen.height / 6 + 320), 330f, 270f);
			GUI.depth = 10;
			GUI.skin = this.skinCurSkin;
			// While bWarpShard or the tutorial flag is set, the selection UI is replaced by
			// bgTexture scaled to fit the screen.
			if (!this.bWarpShard && !this.charSelectionMode.isTutorial)
			{
				// The tiles are drawn before texBGBG, so the frame texture lies over the scrolling
				// strip.
				this.OnGUIRotateBackground();
				if (this.texBGBG)
				{
					GUI.DrawTexture(this.rectFullScreen, this.texBGBG);
				}
				// While the confirmation is open, bGUIEnabled is cleared so the controls drawn
				// below are disabled. The window is called with GUI.enabled taken from
				// bDeleteUIEnabled, and id 99 is brought to the front over the slot list.
				if (this.bDeletePressed)
				{
					this.bGUIEnabled = false;
					if (this.bDeleteUIEnabled)
					{
						GUI.enabled = true;
					}
					else
					{
						GUI.enabled = false;
					}
					Rect screenRect = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
					GUI.Window(99, screenRect, new GUI.WindowFunction(this.DoDelWindow), "", "Transparent");
					GUI.BringWindowToFront(99);
				}
				// GUI.enabled is reset from bGUIEnabled after the window call; without this, the
				// slot list would inherit whatever the delete branch set.
				GUI.depth = 10;
				if (this.bGUIEnabled)
				{
					GUI.enabled = true;
				}
				else
				{
					GUI.enabled = false;
				}
				this.DoAvatarWindow(this.rectCharRT);
				this.DoSelWindow(this.rectSelButton);
				if (GUI.Button(new Rect(20f, (float)(Screen.height - 23 - 15), 90f, 23f), TextManager.GetStr("QUIT"), "QuitButton"))
				{
					this.charSelectionMode.Logout();
				}
				// Both branches call ToggleScreen. Only the button style differs, chosen by
				// whether the game is currently windowed.
				if (cnOption.graphicOption.bWindow)
				{
					if (GUI.Button(new Rect((float)(Screen.width - 45), (float)(Screen.height - 35), 35f, 31f), "", "FullscreenToggleF"))
					{
						cnOption.ToggleScreen();
					}
				}
				else if (GUI.Button(new Rect((float)(Screen.width - 45), (float)(Screen.height - 35), 35f, 31f), "", "FullscreenToggleW"))
				{
					cnOption.ToggleScreen();
				}
			}
			else
			{
				if (this.bgTexture)
				{
					GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), this.bgTexture, ScaleMode.ScaleToFit);
				}
			}
		}
	}

	/// <summary>
	/// Draws the four slots inside a group, so rectButton0-3 and Event.current.mousePosition are
	/// both in group coordinates and Contains needs no offset. Each slot shows one of three things:
	/// an empty frame, a locked frame with the "UNLIMITED ACCESS ONLY" string, or the character's
	/// avatar camera and text. Slot 0 is never locked. Slot 1 is locked when iOpenBeta is 1, and
	/// slots 2 and 3 are locked when iPaymentFlag is 0 or iOpenBeta is 1.
	/// </summary>
	private void DoSelWindow(Rect rectPos)
	{
		GUI.BeginGroup(rectPos);
		GUI.Label(new Rect(134f, 2f, 217f, 25f), TextManager.GetStr("SELECT A CHARACTER"), "Transparent2");
		if (this.charSelectionMode.arrCharacterInfo[0].bEmpty)
		{
			GUI.Label(this.rectButton0, string.Empty, "CharButtonEmpty");
			GUI.Label(new Rect(220f, 71f, 63f, 15f), TextManager.GetStr("EMPTY"), "Transparent3");
			GUI.Label(new Rect(23f, 93f, 69f, 23f), string.Empty, "DiskBack");
			GUI.Label(new Rect(23f, 106f, 69f, 23f), string.Empty, "DiskFront");
		}
		else
		{
			// The current slot is drawn as a label in the "CharButtonOver" style rather than as a
			// button, so clicking it again does nothing. The other occupied slots are buttons that
			// make themselves current through SetCurCharacter.
			if (this.charSelectionMode.iCurCharacterIndex == 0)
			{
				GUI.Label(this.rectButton0, string.Empty, "CharButtonOver");
			}
			else if (GUI.Button(this.rectButton0, string.Empty, "CharButton"))
			{
				SoundUtil.ButtonSound();
				this.charSelectionMode.SetCurCharacter(0);
			}
			GUI.Label(new Rect(23f, 93f, 69f, 23f), string.Empty, "DiskBack");
			AvatarUtil.DrawCamera(new Rect(26f, 31f, 63f, 85f), this.camMyAvatars[0], GlobalUIScaler.GUIAnchor.Center);
			GUI.Label(new Rect(23f, 106f, 69f, 23f), string.Empty, "DiskFront");
			// A hovered or current slot gets the "Down" text styles, but only while bGUIEnabled is
			// set. When input is blocked it falls back to the "Up" styles, like an idle slot.
			if (this.rectButton0.Contains(Event.current.mousePosition) || this.charSelectionMode.iCurCharacterIndex == 0)
			{
				if (this.bGUIEnabled)
				{
					GUI.Label(new Rect(85f, 52f, 370f, 16f), this.arrNames[0], "CharNameDown");
					GUI.Label(new Rect(98f, 70f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[0].ToString(), "CharNameDown");
					// When the first name is the localized "CHARACTER CREATION" string, the two
					// names are joined with two spaces, because SetCharNames leaves the zone empty
					// in that case. Otherwise the line reads first name, " - ", zone name.
					if (this.arrDongNames[0] == TextManager.GetStr("CHARACTER CREATION"))
					{
						GUI.Label(new Rect(98f, 87f, 250f, 16f), this.arrDongNames[0] + "  " + this.arrZoneNames[0], "CharNameDown");
					}
					else
					{
						GUI.Label(new Rect(98f, 87f, 250f, 16f), this.arrDongNames[0] + " - " + this.arrZoneNames[0], "CharNameDown");
					}
				}
				else
				{
					GUI.Label(new Rect(85f, 52f, 370f, 16f), this.arrNames[0], "CharNameUp");
					GUI.Label(new Rect(98f, 70f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[0].ToString(), "CharLevelUp");
					if (this.arrDongNames[0] == TextManager.GetStr("CHARACTER CREATION"))
					{
						GUI.Label(new Rect(98f, 87f, 250f, 16f), this.arrDongNames[0] + "  " + this.arrZoneNames[0], "CharLevelUp");
					}
					else
					{
						GUI.Label(new Rect(98f, 87f, 250f, 16f), this.arrDongNames[0] + " - " + this.arrZoneNames[0], "CharLevelUp");
					}
				}
			}
			else
			{
				GUI.Label(new Rect(85f, 52f, 370f, 16f), this.arrNames[0], "CharNameUp");
				GUI.Label(new Rect(98f, 70f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[0].ToString(), "CharLevelUp");
				if (this.arrDongNames[0] == TextManager.GetStr("CHARACTER CREATION"))
				{
					GUI.Label(new Rect(98f, 87f, 250f, 16f), this.arrDongNames[0] + "  " + this.arrZoneNames[0], "CharLevelUp");
				}
				else
				{
					GUI.Label(new Rect(98f, 87f, 250f, 16f), this.arrDongNames[0] + " - " + this.arrZoneNames[0], "CharLevelUp");
				}
			}
		}
		if (this.charSelectionMode.arrCharacterInfo[1].bEmpty)
		{
			// An empty slot 1 shows the lock when iOpenBeta is 1 and an ordinary empty frame
			// otherwise. iPaymentFlag plays no part for this slot.
			if (this.charSelectionMode.iOpenBeta == 1)
			{
				GUI.Label(new Rect(this.rectButton1), string.Empty, "CharButtonSubscription");
				GUI.Label(new Rect(165f, 162f, 172f, 16f), TextManager.GetStr("UNLIMITED ACCESS ONLY"), "Transparent3");
				GUI.Label(new Rect(42f, 176f, 32f, 36f), string.Empty, "CharLock");
			}
			else
			{
				GUI.Label(new Rect(this.rectButton1), string.Empty, "CharButtonEmpty");
				GUI.Label(new Rect(220f, 169f, 63f, 15f), TextManager.GetStr("EMPTY"), "Transparent3");
				GUI.Label(new Rect(23f, 190f, 69f, 23f), string.Empty, "DiskBack");
				GUI.Label(new Rect(23f, 203f, 69f, 23f), string.Empty, "DiskFront");
			}
		}
		else
		{
			// An occupied slot 1 can be clicked only when iOpenBeta is 0.
			if (this.charSelectionMode.iOpenBeta == 0)
			{
				if (this.charSelectionMode.iCurCharacterIndex == 1)
				{
					GUI.Label(this.rectButton1, string.Empty, "CharButtonOver");
				}
				else if (GUI.Button(this.rectButton1, string.Empty, "CharButton"))
				{
					SoundUtil.ButtonSound();
					this.charSelectionMode.SetCurCharacter(1);
				}
			}
			if ((this.rectButton1.Contains(Event.current.mousePosition) || this.charSelectionMode.iCurCharacterIndex == 1) && this.bGUIEnabled && this.charSelectionMode.iOpenBeta == 0)
			{
				GUI.Label(new Rect(85f, 148f, 370f, 16f), this.arrNames[1], "CharNameDown");
				GUI.Label(new Rect(98f, 166f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[1].ToString(), "CharNameDown");
				if (this.arrDongNames[1] == TextManager.GetStr("CHARACTER CREATION"))
				{
					GUI.Label(new Rect(98f, 184f, 250f, 16f), this.arrDongNames[1] + "  " + this.arrZoneNames[1], "CharNameDown");
				}
				else
				{
					GUI.Label(new Rect(98f, 184f, 250f, 16f), this.arrDongNames[1] + " - " + this.arrZoneNames[1], "CharNameDown");
				}
				GUI.Label(new Rect(23f, 190f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 128f, 63f, 85f), this.camMyAvatars[1], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 203f, 69f, 23f), string.Empty, "DiskFront");
			}
			else
			{
				GUI.Label(new Rect(85f, 148f, 370f, 16f), this.arrNames[1], "CharNameUp");
				GUI.Label(new Rect(98f, 166f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[1].ToString(), "CharLevelUp");
				if (this.arrDongNames[1] == TextManager.GetStr("CHARACTER CREATION"))
				{
					GUI.Label(new Rect(98f, 184f, 250f, 16f), this.arrDongNames[1] + "  " + this.arrZoneNames[1], "CharLevelUp");
				}
				else
				{
					GUI.Label(new Rect(98f, 184f, 250f, 16f), this.arrDongNames[1] + " - " + this.arrZoneNames[1], "CharLevelUp");
				}
				GUI.Label(new Rect(23f, 190f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 128f, 63f, 85f), this.camMyAvatars[1], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 203f, 69f, 23f), string.Empty, "DiskFront");
			}
			// For a locked occupied slot, the details above are drawn first and then covered by
			// the locked frame, label, avatar and lock icon. Later labels draw over earlier ones,
			// so this order keeps the lock on top.
			if (this.charSelectionMode.iOpenBeta == 1)
			{
				GUI.Label(new Rect(this.rectButton1), string.Empty, "CharButtonSubscription");
				GUI.Label(new Rect(165f, 162f, 172f, 16f), TextManager.GetStr("UNLIMITED ACCESS ONLY"), "Transparent3");
				GUI.Label(new Rect(23f, 190f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 128f, 63f, 85f), this.camMyAvatars[1], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 203f, 69f, 23f), string.Empty, "DiskFront");
				GUI.Label(new Rect(42f, 176f, 32f, 36f), string.Empty, "CharLock");
			}
		}
		if (this.charSelectionMode.arrCharacterInfo[2].bEmpty)
		{
			// Slots 2 and 3 share one rule. With iPaymentFlag 1 and iOpenBeta 0 the slot is empty
			// or selectable; with iPaymentFlag 0 it is locked whatever iOpenBeta holds.
			if (CnCharSelectionMode.iPaymentFlag == 0 || this.charSelectionMode.iOpenBeta == 1)
			{
				GUI.Label(new Rect(this.rectButton2), string.Empty, "CharButtonSubscription");
				GUI.Label(new Rect(165f, 264f, 172f, 16f), TextManager.GetStr("UNLIMITED ACCESS ONLY"), "Transparent3");
				GUI.Label(new Rect(42f, 273f, 32f, 36f), string.Empty, "CharLock");
			}
			else
			{
				GUI.Label(new Rect(this.rectButton2), string.Empty, "CharButtonEmpty");
				GUI.Label(new Rect(220f, 265f, 63f, 15f), TextManager.GetStr("EMPTY"), "Transparent3");
				GUI.Label(new Rect(23f, 287f, 69f, 23f), string.Empty, "DiskBack");
				GUI.Label(new Rect(23f, 300f, 69f, 23f), string.Empty, "DiskFront");
			}
		}
		else
		{
			if (CnCharSelectionMode.iPaymentFlag != 0 && this.charSelectionMode.iOpenBeta == 0)
			{
				if (this.charSelectionMode.iCurCharacterIndex == 2)
				{
					GUI.Label(this.rectButton2, string.Empty, "CharButtonOver");
				}
				else if (GUI.Button(this.rectButton2, string.Empty, "CharButton"))
				{
					SoundUtil.ButtonSound();
					this.charSelectionMode.SetCurCharacter(2);
				}
			}
			// This is the same hover-or-current test as slot 0 plus both lock conditions, so a
			// locked slot never shows the "Down" styles.
			if ((this.rectButton2.Contains(Event.current.mousePosition) || this.charSelectionMode.iCurCharacterIndex == 2) && this.bGUIEnabled && CnCharSelectionMode.iPaymentFlag != 0 && this.charSelectionMode.iOpenBeta == 0)
			{
				GUI.Label(new Rect(85f, 244f, 370f, 16f), this.arrNames[2], "CharNameDown");
				GUI.Label(new Rect(98f, 262f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[2].ToString(), "CharNameDown");
				if (this.arrDongNames[2] == TextManager.GetStr("CHARACTER CREATION"))
				{
					GUI.Label(new Rect(98f, 280f, 250f, 16f), this.arrDongNames[2] + "  " + this.arrZoneNames[2], "CharNameDown");
				}
				else
				{
					GUI.Label(new Rect(98f, 280f, 250f, 16f), this.arrDongNames[2] + " - " + this.arrZoneNames[2], "CharNameDown");
				}
				GUI.Label(new Rect(23f, 287f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 225f, 63f, 85f), this.camMyAvatars[2], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 300f, 69f, 23f), string.Empty, "DiskFront");
			}
			else
			{
				GUI.Label(new Rect(85f, 244f, 370f, 16f), this.arrNames[2], "CharNameUp");
				GUI.Label(new Rect(98f, 262f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[2].ToString(), "CharLevelUp");
				if (this.arrDongNames[2] == TextManager.GetStr("CHARACTER CREATION"))
				{
					GUI.Label(new Rect(98f, 280f, 250f, 16f), this.arrDongNames[2] + "  " + this.arrZoneNames[2], "CharLevelUp");
				}
				else
				{
					GUI.Label(new Rect(98f, 280f, 250f, 16f), this.arrDongNames[2] + " - " + this.arrZoneNames[2], "CharLevelUp");
				}
				GUI.Label(new Rect(23f, 287f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 225f, 63f, 85f), this.camMyAvatars[2], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 300f, 69f, 23f), string.Empty, "DiskFront");
			}
			if (CnCharSelectionMode.iPaymentFlag == 0 || this.charSelectionMode.iOpenBeta == 1)
			{
				GUI.Label(new Rect(this.rectButton2), string.Empty, "CharButtonSubscription");
				GUI.Label(new Rect(165f, 264f, 172f, 16f), TextManager.GetStr("UNLIMITED ACCESS ONLY"), "Transparent3");
				GUI.Label(new Rect(23f, 287f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 225f, 63f, 85f), this.camMyAvatars[2], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 300f, 69f, 23f), string.Empty, "DiskFront");
				GUI.Label(new Rect(42f, 273f, 32f, 36f), string.Empty, "CharLock");
			}
		}
		// Slot 3 mirrors slot 2, with its rows moved down by about 97 pixels, e.g. the name row
		// goes from 244 to 341.
		if (this.charSelectionMode.arrCharacterInfo[3].bEmpty)
		{
			if (CnCharSelectionMode.iPaymentFlag == 0 || this.charSelectionMode.iOpenBeta == 1)
			{
				GUI.Label(new Rect(this.rectButton3), string.Empty, "CharButtonSubscription");
				GUI.Label(new Rect(165f, 361f, 172f, 16f), TextManager.GetStr("UNLIMITED ACCESS ONLY"), "Transparent3");
				GUI.Label(new Rect(42f, 370f, 32f, 36f), string.Empty, "CharLock");
			}
			else
			{
				GUI.Label(new Rect(this.rectButton3), string.Empty, "CharButtonEmpty");
				GUI.Label(new Rect(220f, 362f, 63f, 15f), TextManager.GetStr("EMPTY"), "Transparent3");
				GUI.Label(new Rect(23f, 383f, 69f, 23f), string.Empty, "DiskBack");
				GUI.Label(new Rect(23f, 396f, 69f, 23f), string.Empty, "DiskFront");
			}
		}
		else
		{
			if (CnCharSelectionMode.iPaymentFlag != 0 && this.charSelectionMode.iOpenBeta == 0)
			{
				if (this.charSelectionMode.iCurCharacterIndex == 3)
				{
					GUI.Label(this.rectButton3, string.Empty, "CharButtonOver");
				}
				else if (GUI.Button(this.rectButton3, string.Empty, "CharButton"))
				{
					SoundUtil.ButtonSound();
					this.charSelectionMode.SetCurCharacter(3);
				}
			}
			if ((this.rectButton3.Contains(Event.current.mousePosition) || this.charSelectionMode.iCurCharacterIndex == 3) && CnCharSelectionMode.iPaymentFlag != 0 && this.bGUIEnabled && this.charSelectionMode.iOpenBeta == 0)
			{
				GUI.Label(new Rect(85f, 341f, 370f, 16f), this.arrNames[3], "CharNameDown");
				GUI.Label(new Rect(98f, 359f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[3].ToString(), "CharNameDown");
				if (this.arrDongNames[3] == TextManager.GetStr("CHARACTER CREATION"))
				{
					GUI.Label(new Rect(98f, 377f, 250f, 16f), this.arrDongNames[3] + "  " + this.arrZoneNames[3], "CharNameDown");
				}
				else
				{
					GUI.Label(new Rect(98f, 377f, 250f, 16f), this.arrDongNames[3] + " - " + this.arrZoneNames[3], "CharNameDown");
				}
				GUI.Label(new Rect(23f, 383f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 321f, 63f, 85f), this.camMyAvatars[3], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 396f, 69f, 23f), string.Empty, "DiskFront");
			}
			else
			{
				GUI.Label(new Rect(85f, 341f, 370f, 16f), this.arrNames[3], "CharNameUp");
				GUI.Label(new Rect(98f, 359f, 97f, 16f), TextManager.GetStr("LEVEL") + " " + this.arrLevels[3].ToString(), "CharLevelUp");
				if (this.arrDongNames[3] == TextManager.GetStr("CHARACTER CREATION"))
				{
					GUI.Label(new Rect(98f, 377f, 250f, 16f), this.arrDongNames[3] + "  " + this.arrZoneNames[3], "CharLevelUp");
				}
				else
				{
					GUI.Label(new Rect(98f, 377f, 250f, 16f), this.arrDongNames[3] + " - " + this.arrZoneNames[3], "CharLevelUp");
				}
				GUI.Label(new Rect(23f, 383f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 321f, 63f, 85f), this.camMyAvatars[3], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 396f, 69f, 23f), string.Empty, "DiskFront");
			}
			if (CnCharSelectionMode.iPaymentFlag == 0 || this.charSelectionMode.iOpenBeta == 1)
			{
				GUI.Label(new Rect(this.rectButton3), string.Empty, "CharButtonSubscription");
				GUI.Label(new Rect(165f, 361f, 172f, 16f), TextManager.GetStr("UNLIMITED ACCESS ONLY"), "Transparent3");
				GUI.Label(new Rect(23f, 383f, 69f, 23f), string.Empty, "DiskBack");
				AvatarUtil.DrawCamera(new Rect(26f, 321f, 63f, 85f), this.camMyAvatars[3], GlobalUIScaler.GUIAnchor.Center);
				GUI.Label(new Rect(23f, 396f, 69f, 23f), string.Empty, "DiskFront");
				GUI.Label(new Rect(42f, 370f, 32f, 36f), string.Empty, "CharLock");
			}
		}
		// Clicking slot 2 or 3 area while iPaymentFlag is 0 blocks input and opens an OK message
		// box. The box is given this GameObject and the name "SubscriptionOK", which matches the
		// private method that sets bGUIEnabled again. Testing for MouseUp fires once per click.
		// The check looks at iPaymentFlag alone, so a lock caused only by iOpenBeta opens no box.
		if (CnCharSelectionMode.iPaymentFlag == 0 && (this.rectButton3.Contains(Event.current.mousePosition) || this.rectButton2.Contains(Event.current.mousePosition)) && Event.current.type == EventType.MouseUp && this.bGUIEnabled)
		{
			this.bGUIEnabled = false;
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "SubscriptionOK", string.Empty, "Subscription only");
		}
		// This button only raises bDeletePressed; the next OnGUI pass opens the confirmation
		// window from that flag.
		if (this.bDeleteButtonEnable && GUI.Button(new Rect(47f, 449f, 188f, 25f), TextManager.GetStr("DELETE CHARACTER"), "QuitButton"))
		{
			SoundUtil.ButtonSound();
			this.bDeletePressed = true;
		}
		// Create and Enter clear bGUIEnabled before calling out, so the slot list stays disabled
		// from the next pass until something sets the flag again.
		if (this.bCreateButtonEnable && GUI.Button(new Rect(244f, 449f, 188f, 25f), TextManager.GetStr("CREATE CHARACTER"), "CreateButton"))
		{
			SoundUtil.ButtonSound();
			this.bGUIEnabled = false;
			this.charSelectionMode.CreateCharacter();
		}
		if (this.bEnterButtonEnabled && GUI.Button(new Rect(83f, 503f, 325f, 57f), TextManager.GetStr("ENTER THE GAME"), "EnterGame"))
		{
			SoundUtil.ButtonSound();
			this.bGUIEnabled = false;
			this.charSelectionMode.Play();
		}
		// GUI.Toggle returns the new state. Comparing it with bMusic makes ResetMusicOff run once
		// per change rather than on every pass.
		bool musicOn = GUI.Toggle(new Rect(225f, 567f, 86f, 30f), this.bMusic, "", "MusicToggle");
		if (musicOn != this.bMusic)
		{
			this.bMusic = musicOn;
			this.ResetMusicOff();
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Lays out Enter, Create and Delete as stacked GUILayout buttons inside rectPos, with the same
	/// effects as the matching buttons in DoSelWindow. The FlexibleSpace before each button pushes
	/// it to the right edge.
	/// </summary>
	private void DoSelWindow2(Rect rectPos)
	{
		GUILayout.BeginArea(rectPos);
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (this.bEnterButtonEnabled && GUILayout.Button(TextManager.GetStr("Enter the Game"), new GUILayoutOption[]
		{
			GUILayout.Width(310f),
			GUILayout.Height(60f)
		}))
		{
			SoundUtil.ButtonSound();
			this.bGUIEnabled = false;
			this.charSelectionMode.Play();
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(5f);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (this.bCreateButtonEnable && GUILayout.Button(TextManager.GetStr("Create Character"), new GUILayoutOption[]
		{
			GUILayout.Width(250f),
			GUILayout.Height(40f)
		}))
		{
			SoundUtil.ButtonSound();
			this.bGUIEnabled = false;
			this.charSelectionMode.CreateCharacter();
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (this.bDeleteButtonEnable && GUILayout.Button(TextManager.GetStr("Delete Character"), new GUILayoutOption[]
		{
			GUILayout.Width(250f),
			GUILayout.Height(40f)
		}))
		{
			SoundUtil.ButtonSound();
			this.bDeletePressed = true;
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(5f);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Window body for id 99: a full-screen darkened backdrop, then a 526x164 panel centred on the
	/// screen, e.g. at (697, 458) on a 1920x1080 screen. Focus is forced to the text field on every
	/// pass so typed keys go to it.
	/// </summary>
	private void DoDelWindow(int WindowID)
	{
		// Tints texDelBG black at 75% alpha. The colour is reset to opaque white right after, so
		// the panel and its text are not tinted.
		GUI.color = new Color(0f, 0f, 0f, 0.75f);
		GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), this.texDelBG);
		GUI.color = new Color(1f, 1f, 1f, 1f);
		GUI.BeginGroup(new Rect((float)(Screen.width / 2 - 263), (float)(Screen.height / 2 - 82), 526f, 164f), this.texDelWin);
		GUI.Label(new Rect(176f, 15f, 173f, 17f), TextManager.GetStr("DELETE CHARACTER"), "Transparent3");
		GUI.Label(new Rect(118f, 36f, 288f, 34f), "If you really want to delete this character, type DELETE in the box below.", "DeleteText");
		GUI.SetNextControlName("delname");
		Rect rect = new Rect(75f, 73f, 378f, 24f);
		// The field is limited to 32 characters. It holds the confirmation text, which the Delete
		// button passes to DeleteCharacter.
		this.strFirstName = GUI.TextField(rect, this.strFirstName, 32, "DeleteText");
		// The CoordUtil.StringSplit pass with '\n' runs only on a pass where the field's text
		// changed.
		if (GUI.changed)
		{
			this.strFirstName = CoordUtil.StringSplit(this.strFirstName, '\n');
		}
		// Cancel returns the three flags to their starting values, so the next pass skips the
		// window and enables the slot list again. strFirstName keeps its text for the next time
		// the window opens.
		if (GUI.Button(new Rect(40f, 125f, 152f, 27f), TextManager.GetStr("CANCEL"), "cancel"))
		{
			SoundUtil.Playsound("No_Button");
			this.bGUIEnabled = true;
			this.bDeletePressed = false;
			this.bDeleteUIEnabled = true;
		}
		// Delete neither closes the window nor changes any flag here; the window stays open until
		// bDeletePressed is cleared.
		if (GUI.Button(new Rect(335f, 125f, 152f, 27f), TextManager.GetStr("DELETE"), "QuitButton"))
		{
			SoundUtil.Playsound("Yes_Button");
			this.charSelectionMode.DeleteCharacter(this.strFirstName);
		}
		GUI.EndGroup();
		GUI.FocusControl("delname");
	}

	/// <summary>
	/// Rebuilds the per-slot display arrays from charSelectionMode.arrCharacterInfo; DoSelWindow
	/// reads only these arrays, so call it after the records change. With zero characters, every
	/// slot is blanked along with strCurName and strLevel; otherwise empty slots are blanked one at
	/// a time.
	/// </summary>
	public void SetCharNames()
	{
		if (this.charSelectionMode.iCharsInArrCharacterInfo == 0)
		{
			for (int i = 0; i < 4; i++)
			{
				this.arrNames[i] = "";
				this.arrZoneNames[i] = "";
				this.arrDongNames[i] = "";
				this.arrLevels[i] = 0;
			}
			this.strCurName = "";
			this.strLevel = "";
			return;
		}
		for (int j = 0; j < 4; j++)
		{
			sCharacterInfo characterInfo = this.charSelectionMode.arrCharacterInfo[j];
			if (!characterInfo.bEmpty)
			{
				// First and last name are used when iNameCheck is 1. Any other value gives "Player
				// " plus iPC_UID, e.g. uid 42 gives "Player 42".
				string displayName = (characterInfo.sStyle.iNameCheck != 1) ? string.Format("Player {0}", characterInfo.sStyle.iPC_UID) : (characterInfo.sStyle.szFirstName + " " + characterInfo.sStyle.szLastName);
				this.arrNames[j] = displayName;
				// The location comes from one of three sources. iAppearanceFlag 0 gives the
				// "CHARACTER CREATION" string with an empty zone, iTutorialFlag 0 gives a fixed
				// place in "The Future", and otherwise the stored position is looked up.
				if (characterInfo.sStyle2.iAppearanceFlag == 0)
				{
					this.arrDongNames[j] = TextManager.GetStr("CHARACTER CREATION");
					this.arrZoneNames[j] = "";
				}
				else
				{
					if (characterInfo.sStyle2.iTutorialFlag == 0)
					{
						this.arrDongNames[j] = TextManager.GetStr("TECH SQUARE");
						this.arrZoneNames[j] = WorldDataContainer.GetLocalZoneName("The Future").ToUpper();
					}
					else
					{
						// The event serves as request and reply: slot 0 carries the map position
						// in, and after SendEvent slots 0 and 1 are read back as the two names.
						// The client x and z become the 2D map position, and y is dropped.
						CnEvent cnEvent = new CnEvent(9, 4);
						Vector3 clientPos;
						clientPos = default(Vector3);
						CoordUtil.ServerToClient(ref characterInfo.iX, ref characterInfo.iY, ref characterInfo.iZ, ref clientPos);
						Vector2 mapPos;
						mapPos = default(Vector2);
						mapPos.x = clientPos.x;
						mapPos.y = clientPos.z;
						cnEvent[0] = mapPos;
						CnEvent.SendEvent(cnEvent);
						this.arrDongNames[j] = (string)cnEvent[0];
						this.arrZoneNames[j] = (string)cnEvent[1];
						// Upper-cases each character so the names match the ToUpper() forms
						// compared in SetCurCharNameNLevel. Both conversions use the current
						// culture.
						if (this.arrDongNames[j].Length > 0)
						{
							char[] dongChars = this.arrDongNames[j].ToCharArray();
							for (int k = 0; k < dongChars.Length; k++)
							{
								char ch = dongChars[k];
								dongChars[k] = char.ToUpper(ch);
							}
							this.arrDongNames[j] = new string(dongChars);
						}
						if (this.arrZoneNames[j].Length > 0)
						{
							char[] zoneChars = this.arrZoneNames[j].ToCharArray();
							for (int l = 0; l < zoneChars.Length; l++)
							{
								char ch2 = zoneChars[l];
								zoneChars[l] = char.ToUpper(ch2);
							}
							this.arrZoneNames[j] = new string(zoneChars);
						}
					}
				}
				this.arrLevels[j] = characterInfo.iLevel;
			}
			else
			{
				this.arrNames[j] = "";
				this.arrZoneNames[j] = "";
				this.arrDongNames[j] = "";
				this.arrLevels[j] = 0;
			}
		}
	}

	/// <summary>
	/// Sets the avatar caption and level text for slot iIndex and picks the tile set from that
	/// slot's zone name. iLevel is formatted directly, e.g. 12 gives "Level 12", and arrLevels is
	/// not read. The five known zones map to texBG0-texBG4, compared in upper case to match what
	/// SetCharNames stored.
	/// </summary>
	public void SetCurCharNameNLevel(int iIndex, int iLevel)
	{
		this.strCurName = this.arrNames[iIndex];
		this.strLevel = string.Format("Level {0}", iLevel);
		string zoneName = this.arrZoneNames[iIndex];
		if (zoneName == WorldDataContainer.GetLocalZoneName("The Future").ToUpper())
		{
			this.texBGFirst = this.texBG0;
			return;
		}
		if (zoneName == WorldDataContainer.GetLocalZoneName("The Suburbs").ToUpper())
		{
			this.texBGFirst = this.texBG1;
			return;
		}
		if (zoneName == WorldDataContainer.GetLocalZoneName("Downtown").ToUpper())
		{
			this.texBGFirst = this.texBG2;
			return;
		}
		if (zoneName == WorldDataContainer.GetLocalZoneName("The Wilds").ToUpper())
		{
			this.texBGFirst = this.texBG3;
			return;
		}
		if (zoneName == WorldDataContainer.GetLocalZoneName("The Darklands").ToUpper())
		{
			this.texBGFirst = this.texBG4;
			return;
		}
		// Any other zone is lower-cased and passed to GetExpansiveCSBG. A non-null result is used
		// as a path prefix for ten fresh loads, prefix + "1.png" up to prefix + "10.png", into a
		// new array held by texBGFirst alone. A null result leaves the previous set in place. An
		// empty "CHARACTER CREATION" zone also reaches this fallback.
		string expansiveCSBG = WorldDataContainer.GetExpansiveCSBG(this.arrZoneNames[iIndex].ToLower());
		if (expansiveCSBG != null)
		{
			this.texBGFirst = new Texture[10];
			for (int i = 0; i < this.texBGFirst.Length; i++)
			{
				this.texBGFirst[i] = (AssetLoader.Load(expansiveCSBG + (i + 1).ToString() + ".png", typeof(Texture), true, false, true) as Texture);
			}
		}
	}

	/// <summary>
	/// Replaces the four display arrays with new ones whose entries are null or 0, unlike
	/// SetCharNames, which writes empty strings.
	/// </summary>
	public void ClearCharNames()
	{
		this.arrNames = new string[4];
		this.arrDongNames = new string[4];
		this.arrLevels = new int[4];
		this.arrZoneNames = new string[4];
	}

	/// <summary>
	/// Shows the main avatar camera with two rotate buttons and the current name. RepeatButton
	/// reports true on each pass while it is held, so rotation continues for as long as the button
	/// is pressed. The caption is rectPos.width - 50 wide, i.e. 550 for the 600-wide rectCharRT.
	/// </summary>
	public void DoAvatarWindow(Rect rectPos)
	{
		GUI.BeginGroup(rectPos);
		AvatarUtil.DrawCamera(new Rect(0f, 0f, 550f, 583f), this.cam, GlobalUIScaler.GUIAnchor.Center);
		if (GUI.RepeatButton(new Rect(50f, 480f, 66f, 110f), "", "CharacterRotateLeft"))
		{
			this.charSelectionMode.RotateLeft();
		}
		if (GUI.RepeatButton(new Rect(440f, 480f, 66f, 110f), "", "CharacterRotateRight"))
		{
			this.charSelectionMode.RotateRight();
		}
		GUI.Label(new Rect(0f, 23f, rectPos.width - 50f, 15f), this.strCurName, "AvatarName");
		GUI.EndGroup();
	}

	/// <summary>
	/// Skips null entries, which occur before LoadAssets, after FreeAssets, or when a load produced
	/// no Texture.
	/// </summary>
	private void OnGUIRotateBackground()
	{
		for (int i = 0; i < 10; i++)
		{
			if (this.texBGFirst[i])
			{
				GUI.DrawTexture(this.rectBGFirst[i], this.texBGFirst[i]);
			}
		}
	}

	/// <summary>
	/// Scrolls the tiles left by fSpeed pixels per second in an endless loop. While tile 9's right
	/// edge is off screen, tile 0 moves and the others are laid out after it 542 pixels apart. Once
	/// that edge is on screen, tile 0 jumps to just after tile 9, and tiles whose right edge has
	/// left the screen are placed after tile 0. On a 1920-wide screen this first happens after 5420
	/// - 1920 = 3500 pixels.
	/// </summary>
	private void UpdateRotateBackground()
	{
		if (this.rectBGFirst[9].x + 542f >= 0f && this.rectBGFirst[9].x + 542f <= (float)Screen.width)
		{
			this.rectBGFirst[0].x = this.rectBGFirst[9].x + 542f - Time.smoothDeltaTime * this.fSpeed;
			// y follows rectFullScreen.y as set by OnGUI, so the tiles sit 418 pixels below the
			// frame's top, e.g. at 238 on a 1080-high screen. Before the first OnGUI pass the
			// value is 418.
			this.rectBGFirst[0].y = this.rectFullScreen.y + 418f;
			for (int i = 1; i < 10; i++)
			{
				this.rectBGFirst[i].y = this.rectFullScreen.y + 418f;
				if (this.rectBGFirst[i].x + 542f >= 0f && this.rectBGFirst[i].x + 542f < (float)Screen.width)
				{
					this.rectBGFirst[i].x -= Time.smoothDeltaTime * this.fSpeed;
				}
				else
				{
					this.rectBGFirst[i].x = this.rectBGFirst[0].x + 542 * i;
				}
			}
		}
		else
		{
			this.rectBGFirst[0].x -= Time.smoothDeltaTime * this.fSpeed;
			this.rectBGFirst[0].y = this.rectFullScreen.y + 418f;
			for (int j = 0; j < 10; j++)
			{
				this.rectBGFirst[j].x = this.rectBGFirst[0].x + 542 * j;
				this.rectBGFirst[j].y = this.rectFullScreen.y + 418f;
			}
		}
	}

	/// <summary>
	/// Applies bMusic to the MusicController that FindObjectOfType returns. On sets music volume to
	/// 0.5, off sets it to 0, and ambient volume is 0 in both cases. If no MusicController exists,
	/// nothing changes.
	/// </summary>
	public void ResetMusicOff()
	{
		if (this.bMusic)
		{
			MusicController musicController = FindObjectOfType(typeof(MusicController)) as MusicController;
			if (musicController)
			{
				musicController.SetMusicVolume(0.5f);
				musicController.SetAmbientVolume(0f);
				return;
			}
		}
		else
		{
			MusicController musicController2 = FindObjectOfType(typeof(MusicController)) as MusicController;
			if (musicController2)
			{
				musicController2.SetMusicVolume(0f);
				musicController2.SetAmbientVolume(0f);
			}
		}
	}

	/// <summary>
	/// Restores input after the message box opened from DoSelWindow; its name matches the string
	/// passed with that box.
	/// </summary>
	private void SubscriptionOK()
	{
		this.bGUIEnabled = true;
	}

	/// <summary>
	/// Caption drawn by DoAvatarWindow, set by SetCurCharNameNLevel and cleared by SetCharNames.
	/// </summary>
	public string strCurName;

	public string strLevel;

	public string strLocation;

	public GUISkin skinCurSkin;

	/// <summary>
	/// Holds the centred 1920x1440 frame; width and height come from Awake, and x and y from OnGUI.
	/// </summary>
	private Rect rectFullScreen;

	public Rect rectCharRT;

	public Rect rectSelButton;

	public Rect rectEtcButton;

	public Rect rectLabel2;

	private Texture texBGBG;

	public Texture texDelBG;

	public Texture texDelWin;

	/// <summary>
	/// Opens the delete window while true. The Delete Character button sets it and Cancel clears
	/// it.
	/// </summary>
	public bool bDeletePressed;

	public bool bDeleteButton;

	public Rect rectDelWindow;

	public Camera cam;

	private CnCharSelectionMode charSelectionMode;

	public Texture bgTexture;

	/// <summary>
	/// When true, OnGUI shows only bgTexture.
	/// </summary>
	public bool bWarpShard;

	/// <summary>
	/// Counts FreeAssets calls; every third call triggers a collection.
	/// </summary>
	public int openCount;

	/// <summary>
	/// Screen rectangles of the ten scrolling tiles; UpdateRotateBackground rewrites x and y every
	/// frame.
	/// </summary>
	private Rect[] rectBGFirst = new Rect[10];

	/// <summary>
	/// These are in DoSelWindow's group coordinates, spaced about 97 pixels apart.
	/// </summary>
	public Rect rectButton0 = new Rect(43f, 43f, 413f, 67f);

	public Rect rectButton1 = new Rect(43f, 141f, 413f, 67f);

	public Rect rectButton2 = new Rect(43f, 237f, 413f, 67f);

	public Rect rectButton3 = new Rect(43f, 334f, 413f, 67f);

	/// <summary>
	/// The tile set being drawn: one of texBG0-texBG4, shared rather than copied, or an array
	/// loaded by SetCurCharNameNLevel.
	/// </summary>
	private Texture[] texBGFirst = new Texture[10];

	/// <summary>
	/// texBG0 to texBG4 are loaded from the CSFutureBG_, CSSuburbsBG_, CSDowntownBG_, CSWildsBG_
	/// and CSDarklandsBG_ files in that order.
	/// </summary>
	private Texture[] texBG0 = new Texture[10];

	private Texture[] texBG1 = new Texture[10];

	private Texture[] texBG2 = new Texture[10];

	private Texture[] texBG3 = new Texture[10];

	private Texture[] texBG4 = new Texture[10];

	/// <summary>
	/// GUI.enabled value used for the delete window.
	/// </summary>
	public bool bDeleteUIEnabled = true;

	/// <summary>
	/// Confirmation text typed into the delete window.
	/// </summary>
	public string strFirstName = "";

	public bool bCreateButtonEnable = true;

	public bool bEnterButtonEnabled = true;

	public bool bDeleteButtonEnable = true;

	/// <summary>
	/// Display strings per slot, with index 0-3 matching arrCharacterInfo, filled by SetCharNames.
	/// </summary>
	private string[] arrNames = new string[4];

	private string[] arrZoneNames = new string[4];

	private string[] arrDongNames = new string[4];

	private int[] arrLevels = new int[4];

	/// <summary>
	/// Master input switch for the slot list, avatar and buttons. Create, Enter, the delete window
	/// and the message box clear it.
	/// </summary>
	public bool bGUIEnabled = true;

	/// <summary>
	/// Small avatar camera per slot, drawn between the DiskBack and DiskFront labels.
	/// </summary>
	public Camera[] camMyAvatars = new Camera[4];

	public bool bMusic = true;

	/// <summary>
	/// Scroll speed in pixels per second; 100 moves the strip about 1.7 pixels per frame at 60
	/// frames per second.
	/// </summary>
	public float fSpeed = 100f;
}
