/*
 * Draws the item-combination window each GUI pass with Unity's immediate-mode GUI. It reads the
 * cnCombiMode component on the same GameObject and the inventory manager's item list. OnGUI
 * disables input while in send mode, help mode or any modal or system popup, then draws the window
 * only in GUIMode_Combi, with success and waiting overlays on top. The public text, colour and
 * number fields are display values: nothing in this class writes them, so they must be filled
 * before the window is shown. Buttons hand off to cnCombiMode, and item slots go through the
 * inventory manager's DragButton. Awake must run before the first OnGUI, because it resolves both
 * helpers.
 */
using System;
using UnityEngine;

/// <summary>
/// Needs a cnCombiMode on the same GameObject and a registered inventory manager, or Awake and
/// OnGUI fail on null references.
/// </summary>
public class priteLioCombi : MonoBehaviour {
	/// <summary>
	/// Only OnGUI reads this; the success and waiting overlays turn GUI.enabled back on for their
	/// own buttons.
	/// </summary>
	public bool bSend;                  // Send mode - don't allow clicking of other items
	public Texture texBlackShade;       // Black shade for the whole screen
	public Texture texCombiWndBG;       // Layout background
	public GUISkin skinCurSkin;         // The current GUI Skin

	/// <summary>
	/// Fetched once in Awake; every GUI pass reads its mode, slot flags and error codes.
	/// </summary>
	private cnCombiMode combimode;      // The underlying combination mode

	/// <summary>
	/// Any value set in the inspector is replaced in Awake by the global manager lookup.
	/// </summary>
	public GameObject mInventoryManager;
	private InventoryManagerScript mInventoryManagerScript;     // Inventory Manager script

	/// <summary>
	/// Drawn both in the look slot and in the success popup.
	/// </summary>
	public Texture2D texLookIcon;               // cache Look item icon for effect after combination
	public Color colorGreen = new Color(0f, 1f, 0f); //dGreen
	public Color colorRed = new Color(0.9f, 0.2f, 0.0f); //red-orange

	public string strLookName = "";            // Name of look item
	public string strLookDesc = "";            // Description of look item
	public string strLookLevel = "";           // Level of look item
	public int iStatLevel = 0;                  // Level of stats item
	public Color clrStatSingle = Color.white;          // Color for single effect
	public int iStatSingle = 0;                 // Single damage effect of stats item
	public Color clrStatMulti = Color.white;           // Color for multi effect
	public int iStatMulti = 0;                  // Multi damage effect of stats item
	public Color clrStatDefense = Color.white;         // Color for defense effect
	public int iStatDefense = 0;                // Defense damage effect of stats item
	public string strStatType = "";            // Stats item attribute - Type
	public string strStatRange = "";           // Stats item attribute - Range
	public string strStatRarity = "Special";          // Stats item attribute - Rarity
	public string strStatTrade = "Non-tradable";          // Stats item attribute - Trade
	public Color clrDefault = new Color(204f, 255f, 255f); //#CCFFFF
	public string strChance = "";              // Chance of success string
	public Color clrChance = Color.white;              // Color for chance of success
	/// <summary>
	/// The value -1 is shown as "?" instead of a number.
	/// </summary>
	public int iChanceLevel = 0;                // Chance of success level
	public int iTaros = 0;                      // Taros you need for this combi request
	/// <summary>
	/// When true, a red item box is drawn under the look icon, both in the window and in the
	/// success popup.
	/// </summary>
	public bool bCombiItemCannotEquip = false;  // Combined item cannot equip by levlel_df_table

	void Awake() {
		// Construct the underlying combination mode
		combimode = (cnCombiMode)gameObject.GetComponent(typeof(cnCombiMode));

		// The inventory script is taken from this object, so the manager must exist before this
		// component wakes.
		mInventoryManager = GlobalManager.GetManager( GlobalManager.EManagerType.Eqm_Inventory_1103 );
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
	}

	void OnGUI() {
		// Set first so that every string-named style below resolves against this skin.
		GUI.skin = skinCurSkin;

		// GUI.enabled is only ever cleared here, never set true, so any one blocking condition
		// disables all controls drawn afterwards.
		if (bSend || GameFrame.bHelp) {
			GUI.enabled = false;
		}

		// Normal for window on inventory
		GUI.depth = 9;

		if (mInventoryManagerScript.PopupWindowIsModal) {
			GUI.enabled = false;
		}
		if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup()) {
			GUI.enabled = false;
		}

		// Only the combination mode draws anything; any other mode leaves the screen empty for
		// this component.
		switch (combimode.iGUIMode) {
			// Combi mode GUI
		case cnCombiMode.CombiGUIMode.GUIMode_Combi:
			// Window
			if (texCombiWndBG != null) {
				// The origin centres a 1036x653 area, and the 585-pixel-wide background fills its
				// left part, the same rect DoCombiWnd groups on; on a 1280x720 screen the origin
				// is (122, 33).
				GUI.DrawTexture(new Rect((Screen.width - 1036)/2, (Screen.height - 653)/2, 547 + 38, 653), texCombiWndBG, ScaleMode.ScaleToFit);
			}

			// The window comes first so that the success and waiting overlays drawn after it cover
			// it.
			DoCombiWnd();

			// Combination success
			if (combimode.bCombiSucc) {
				DoCombiSucc();
			}

			// Combination waiting
			if (combimode.bCombiWaiting) {
				DoCombiWaiting();
			}
			break;
		}
	}

	/// <summary>
	/// Called from outside; the window itself appears through OnGUI whenever the mode is
	/// GUIMode_Combi.
	/// </summary>
	public void ShowWindow()
	{
	}

	/// <summary>
	/// Free the assets.
	/// 
	/// Some assets are only referenced by script, so invoke this function for caller in mid-flow
	/// </summary>
	public void FreeAssets() {
		// Look icon
		if (combimode.backFillImage != null) {
			// Dropping the reference lets the image be released once nothing else holds it.
			combimode.backFillImage = null;
		}
	}

	#region Combination Window

	/// <summary>
	/// Do combination window
	/// </summary>
	private void DoCombiWnd() {
		// Every rect until EndGroup is relative to this group's top-left corner.
		GUI.BeginGroup(new Rect((Screen.width - 1036)/2, (Screen.height - 653)/2, 585, 653));

		AvatarUtil.DrawCamera(new Rect(363, 2, 143, 128), combimode.cNPC);

		// Instruction
		GUI.Label(new Rect(28, 19, 299, 16), TextManager.GetStr("Croc Pot Catering Company"), "Jeff12LightBlue");
		GUI.Label(new Rect(28, 36, 327, 49), TextManager.GetStr("Select one item for the STYLE slot and one item for the STATS slot. We'll display your chance for a successful combination."), "Cha12Yellow");
		
		// Item slots' text
		GUI.Label(new Rect(52, 154, 55, 11), TextManager.GetStr("STYLE"), "Jeff8LightBlue");
		GUI.Label(new Rect(52, 340, 55, 11), TextManager.GetStr("STATS"), "Jeff8LightBlue");

		// Taros
		GUI.Label(new Rect(48, 518, 55, 11), iTaros.ToString(), "Jeff8LightBlue");
		GUI.Label(new Rect(48, 537, 55, 11), TextManager.GetStr("TAROS"), "Jeff8LightBlue");
		// The text is empty; the "TarosIcon" style supplies the picture.
		GUI.Label(new Rect(106, 532, 23, 24), "", "TarosIcon");

		// Chance of success
		GUI.Label(new Rect(81, 581, 69, 30), TextManager.GetStr("CHANCE OF SUCCESS:"), "Jeff6LightBlue");
		// One tint is used for both the chance text and the level digit, and it is reset to white
		// afterwards so later labels are not coloured.
		GUI.color = clrChance;
		GUI.Label(new Rect(75, 603, 80, 28), strChance, "Jeff8LightBlue");
		if (iChanceLevel == -1) {
			GUI.Label(new Rect(39, 595, 25, 25), "?", "Jeff24");
		} else {
			GUI.Label(new Rect(39, 595, 25, 25), iChanceLevel.ToString(), "Jeff24");
		}

		GUI.color = Color.white;

		
		// The new combined item
		GUI.Label(new Rect(259, 151, 120, 10), TextManager.GetStr("NEW COMBINED ITEM"), "Jeff6Blue");

			// Look slot
			mInventoryManagerScript.DragButton(
				new Rect(168, 167, 305, 133),
				new GUIContent(""),
				GUI.skin.GetStyle("Jeff8LightBlue"),
				null,
				false,
				true,
				InventoryManagerScript.sItemType.eItemType_CombiLookArea);
			
			// Stats slot
			mInventoryManagerScript.DragButton(
				new Rect(168, 321, 305, 230),
				new GUIContent(""),
				GUI.skin.GetStyle("Jeff8LightBlue"),
				null,
				false,
				true,
				InventoryManagerScript.sItemType.eItemType_CombiStatArea);

			// The item whose slot type is 20, or null when there is none; it gives the enchant
			// badge in the look preview and is drawn in the lower slot at (44, 363) further down.
			Models.PlayerInventoryItem pLook = mInventoryManagerScript.PlayerInventoryList.Find(
				delegate(Models.PlayerInventoryItem PII)
				{ return PII.iSlotType == 20; }
				);
			// Without a stats item, only a hint label is drawn in that area.
			if (combimode.bStatItem) {
				GUI.Label(new Rect(168, 321, 305, 230), "", "StatItemBG");

				// Stats item level
				GUI.color = Color.yellow;
				GUI.Label(new Rect(280, 328, 81, 14), TextManager.GetStr("LEVEL ") + iStatLevel.ToString(), "Jeff8LightBlue");
				GUI.color = Color.white;

				// Section - Stats
				GUI.Label(new Rect(175, 352, 51, 13), TextManager.GetStr("STATS"), "Jeff8LightBlueLeft");

				GUI.color = clrStatSingle;
				GUI.Label(new Rect(200, 430, 59, 14), iStatSingle.ToString(), "Jeff8LightBlue");
				GUI.color = Color.white;

				GUI.color = clrStatMulti;
				GUI.Label(new Rect(291, 430, 59, 14), iStatMulti.ToString(), "Jeff8LightBlue");
				GUI.color = Color.white;

				GUI.color = clrStatDefense;
				GUI.Label(new Rect(383, 430, 59, 14), iStatDefense.ToString(), "Jeff8LightBlue");
				GUI.color = Color.white;


				// Section - Info
				GUI.Label(new Rect(175, 453, 42, 13), TextManager.GetStr("INFO"), "Jeff8LightBlueLeft");
				
				GUI.Label(new Rect(274, 470, 27, 14), TextManager.GetStr("Type"), "Cha10SkyBlue");
				GUI.Label(new Rect(267, 491, 34, 14), TextManager.GetStr("Range"), "Cha10SkyBlue");
				GUI.Label(new Rect(269, 512, 32, 14), TextManager.GetStr("Rarity"), "Cha10SkyBlue");
				GUI.Label(new Rect(213, 532, 88, 14), TextManager.GetStr("Trade Availability"), "Cha10SkyBlue");
				
				GUI.color = new Color(204, 255, 255); //light blue
				GUI.Label(new Rect(335, 470, 115, 14), strStatType, "Cha10LightBlue");
				GUI.Label(new Rect(335, 491, 115, 14), strStatRange, "Cha10LightBlue");
				GUI.Label(new Rect(335, 512, 115, 14), strStatRarity, "Cha10LightBlue");
				GUI.Label(new Rect(335, 532, 115, 14), strStatTrade, "Cha10LightBlue");
				GUI.color = Color.white;
				
				// Error codes 1 to 4 each draw a red overlay with a message; 0 or any other value
				// draws none, and only 0 lets the COMBINE button enable.
				if (combimode.iStatItemError == 1) {
					GUI.Label(new Rect(168, 323, 304, 228), "", "StatItemErrorBG");
					GUI.Label(new Rect(245, 423, 152, 24), TextManager.GetStr("CANNOT PLACE GUIDE ITEM HERE"), "Jeff8LightBlue");
				}
				else if (combimode.iStatItemError == 2) {
					GUI.Label(new Rect(168, 323, 304, 228), "", "StatItemErrorBG");
					GUI.Label(new Rect(245, 423, 152, 24), TextManager.GetStr("CANNOT PLACE SHOP ITEM HERE"), "Jeff8LightBlue");
				}
				else if (combimode.iStatItemError == 3) {
					GUI.Label(new Rect(168, 323, 304, 228), "", "StatItemErrorBG");
					GUI.Label(new Rect(215, 423, 202, 24), TextManager.GetStr("ONLY WEAPONS OR ARMOR CAN BE COMBINED"), "Jeff8LightBlue");
				}
				else if (combimode.iStatItemError == 4) {
					GUI.Label(new Rect(168, 323, 304, 228), "", "StatItemErrorBG");
					GUI.Label(new Rect(245, 423, 152, 24), TextManager.GetStr("DOES NOT MATCH STYLE ITEM TYPE"), "Jeff8LightBlue");
				}
				

			}
			else {
				GUI.Label(new Rect(233, 396, 163, 45), TextManager.GetStr("Place an item here to choose your new combined item's STATS and LEVEL."), "Jeff8LightBlue");
			}
			
			if (combimode.bLookItem) {
				GUI.Label(new Rect(168, 167, 305, 133), "", "LookItemBG");
				// Drawn before the icon so that the icon sits on top of the red box.
				if (bCombiItemCannotEquip) {
					GUI.Label(new Rect(191, 180, 60, 60), "", mInventoryManagerScript.redItemBox);
				}
				GUI.Label(new Rect(191, 180, 60, 60), texLookIcon);

				GUI.Label(new Rect(225, 215, 25, 25), "", "CIcon");

				if (pLook != null)
				{
					// One is subtracted from the helper's level, so a result of 3 shows "+2" and a
					// result of 1 shows no badge.
					int iLevel = Helpers.ItemHelper.GetEnchantLevel(pLook.iOpt) - 1;

					if (iLevel > 0) {
						
						// The "enchantlevel" style is looked up in the current skin, so the skin
						// is switched for this one label and then restored.
						GUI.skin = mInventoryManagerScript.FFGuiSkin;
						GUI.Label(new Rect(191, 228, 25, 12), "+"+iLevel, "enchantlevel");
						GUI.skin = skinCurSkin;
					}
				}
				
				GUI.Label(new Rect(258, 179, 201, 12), strLookName, "Jeff8LightBlueLeft");
				GUI.Label(new Rect(180, 250, 285, 36), strLookDesc, "Cha10SkyBlue");

				// Look item level
				Color clrLookLevel = Color.yellow;
				// An alpha of 0.3 dims the level text.
				clrLookLevel.a = 0.3f;
				GUI.color = clrLookLevel;
				GUI.Label(new Rect(258, 214, 81, 14), strLookLevel, "Jeff8LightBlueLeft");
				GUI.color = Color.white;

				
				// Look errors use codes 1, 3 and 4; any other nonzero code leaves the COMBINE
				// button disabled but shows no message.
				if (combimode.iLookItemError == 1) {
					GUI.Label(new Rect(168, 169, 303, 131), "", "GenderError");
					GUI.Label(new Rect(245, 221, 152, 24), TextManager.GetStr("DOES NOT MATCH PLAYER GENDER"), "Jeff8LightBlue");
				}
				else if (combimode.iLookItemError == 3) {
					GUI.Label(new Rect(168, 169, 303, 131), "", "GenderError");
					GUI.Label(new Rect(215, 221, 202, 24), TextManager.GetStr("ONLY WEAPONS OR ARMOR CAN BE COMBINED"), "Jeff8LightBlue");
				}
				else if (combimode.iLookItemError == 4) {
					GUI.Label(new Rect(168, 169, 303, 131), "", "GenderError");
					GUI.Label(new Rect(245, 221, 152, 24), TextManager.GetStr("DOES NOT MATCH STATS ITEM TYPE"), "Jeff8LightBlue");
				}
				
			}
			else {
				GUI.Label(new Rect(233, 203, 176, 50), TextManager.GetStr("Place an item here to choose what your new combined item will LOOK like."), "Jeff8LightBlue");
			}

			// Clear all
			if (combimode.bLookItem || combimode.bStatItem) {
				// Enabled only while at least one slot is filled; ClearAll is left to cnCombiMode.
				if (GUI.Button(new Rect(180, 579, 104, 20), TextManager.GetStr("CLEAR ALL"))) {
					combimode.ClearAll();
				}
			}
			else {
				// A disabled copy keeps the button visible. The earlier GUI.enabled is put back so
				// that a disable from send mode or a popup is not undone.
				bool bEnabled = GUI.enabled;
				GUI.enabled = false;
				GUI.Button(new Rect(180, 579, 104, 20), TextManager.GetStr("CLEAR ALL"));
				GUI.enabled = bEnabled;
			}

			// Combine button
			if (combimode.bLookItem && combimode.bStatItem && combimode.iLookItemError == 0 && combimode.iStatItemError == 0) {
				// Combine
				if (GUI.Button(new Rect(327, 576, 131, 24), TextManager.GetStr("COMBINE"))) {
					
					// Reachable only when both slots are filled and both error codes are 0.
					combimode.Combine();
				}
			} else {
				bool bEnabled = GUI.enabled;
				GUI.enabled = false;
				GUI.Button(new Rect(327, 576, 131, 24), TextManager.GetStr("COMBINE"));
				GUI.enabled = bEnabled;
			}
			
			

			// Place of Look item in global EquipScript array
			Models.PlayerInventoryItem inventoryItem =
				mInventoryManagerScript.PlayerInventoryList.Find(
					delegate(Models.PlayerInventoryItem PII)
					{ return PII.iSlotType == 19; }
					);

			// The item whose slot type is 19 is shown in the upper small slot at (45, 176).
			if (inventoryItem != null) {
				
				
				GUIStyle gsLook = (GUIStyle)mInventoryManagerScript.FFSlot;
				// An item that cannot be equipped gets the red box, but only when its type value
				// is below 7 or it is a vehicle; other types keep the normal frame.
				if (mInventoryManagerScript.EnableEquip((int)inventoryItem.ItemType, inventoryItem.iID, inventoryItem.iOpt) == false)
				{
					if ((short)inventoryItem.ItemType < 7
					    || inventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle )
					{
						gsLook = (GUIStyle)mInventoryManagerScript.redItemBox;
					}
				}
				
				// A positive dragged-control id means a drag is in progress, so the slot item is
				// drawn at half alpha.
				if (mInventoryManagerScript.mDraggedControlID > 0) {
					// Some item are dragging
					GUI.color = new Color(1f, 1f, 1f, 0.5f);
					
					// Dragged item
					mInventoryManagerScript.DragButton(
						new Rect(45, 176, 64, 64),
						new GUIContent(inventoryItem.icon),
						gsLook,
						inventoryItem,
						true,
						true,
						InventoryManagerScript.sItemType.eItemType_General);
					
					// Takes the upper 16 bits of iOpt as a signed short. 0x00050000 gives 5 and
					// shows the icon, while values from 0x8000 up turn negative and show none.
					if ((short)(inventoryItem.iOpt >> 16 & 0xFFFF) > 0) {
						GUI.Label(new Rect(83, 212, 26, 26), "", "CIcon");
					}
					
					if (inventoryItem != null) {
						int iLevel = Helpers.ItemHelper.GetEnchantLevel(inventoryItem.iOpt) - 1;
						
						if (iLevel > 0) {
							GUI.Label(new Rect(45, 227, 25, 12), "+"+iLevel, "enchantlevel");
						}
					}
					
					// Restores full opacity for everything drawn after the slot.
					GUI.color = new Color(1f, 1f, 1f);
				} else {	// The item is attached
					Logger.Log("ItemAttached");

					// Same button as in the dragging branch, but drawn at full opacity.
					mInventoryManagerScript.DragButton(
						new Rect(45, 176, 64, 64),
						new GUIContent(inventoryItem.icon),
						gsLook,
						inventoryItem,
						true,
						true,
						InventoryManagerScript.sItemType.eItemType_General);

					if ((short)(inventoryItem.iOpt >> 16 & 0xFFFF) > 0) {
						GUI.Label(new Rect(83, 212, 26, 26), "", "CIcon");
					}
					
					if (inventoryItem != null) {
						int iLevel = Helpers.ItemHelper.GetEnchantLevel(inventoryItem.iOpt) - 1;

						// The skin is switched so the badge style resolves from FFGuiSkin, and it
						// is restored just after.
						GUI.skin = mInventoryManagerScript.FFGuiSkin;
						if (iLevel > 0) {
							GUI.Label(new Rect(45, 227, 25, 12), "+"+iLevel, "enchantlevel");
						}

						GUI.skin = skinCurSkin;
					}
				}
			} else {
				// With the slot empty, a new placeholder item whose first argument is 19 (the slot
				// type searched above) is passed so DragButton has an item for this slot.
				if (mInventoryManagerScript.mDraggedControlID > 0) {
					// Some item are dragging
					GUI.backgroundColor = new Color(0.7f, 0.7f, 0.7f);
					mInventoryManagerScript.DragButton(
					    new Rect(45, 176, 64, 64),
					    new GUIContent(""),
						mInventoryManagerScript.FFSlotEmpty,
					    new Models.PlayerInventoryItem(
							19,
							(ushort)0,
							"",
							0,
							0,
							InventoryManagerScript.sItemType.eItemType_Hand,
							false),
						false,
					    true,
					    InventoryManagerScript.sItemType.eItemType_General);
					GUI.backgroundColor = new Color(1f, 1f, 1f);
				} else {
					mInventoryManagerScript.DragButton(
						new Rect(45, 176, 64, 64),
						new GUIContent(""),
						mInventoryManagerScript.FFSlotEmpty,
						new Models.PlayerInventoryItem(
						19,
						(ushort)0,
						"",
						0,
						0,
						InventoryManagerScript.sItemType.eItemType_Hand,
						false),
						false,
						true,
						InventoryManagerScript.sItemType.eItemType_General);
				}
			}

		// =================================================================

		Models.PlayerInventoryItem inventoryItem1 = pLook;

		// The slot-20 item found earlier is drawn here in the lower small slot, using the same
		// frame and red-box rules as the upper slot.
		if (inventoryItem1 != null) {
			GUIStyle gsLook = (GUIStyle)mInventoryManagerScript.FFSlot;
			if (mInventoryManagerScript.EnableEquip((int)inventoryItem1.ItemType, inventoryItem1.iID, inventoryItem1.iOpt) == false)
			{
				if ((short)inventoryItem1.ItemType < 7
				    || inventoryItem1.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle )
				{
					gsLook = (GUIStyle)mInventoryManagerScript.redItemBox;
				}
			}
			
			// During a drag the item is drawn at half alpha, just as in the upper slot.
			if (mInventoryManagerScript.mDraggedControlID > 0) {
				// Some item are dragging
				GUI.color = new Color(1f, 1f, 1f, 0.5f);
				mInventoryManagerScript.DragButton(
					new Rect(44, 363, 64, 64),
					new GUIContent(inventoryItem1.icon),
					gsLook,
					inventoryItem1,
					true,
					true,
					InventoryManagerScript.sItemType.eItemType_General);
				
				// The icon appears only when the helper's id, cast to short, is positive.
				if ((short)Helpers.ItemHelper.GetCombiID(inventoryItem1.iOpt) > 0) {
					GUI.Label(new Rect(82, 399, 26, 26), "", "CIcon");
				}
				
				if (inventoryItem1 != null) {
					int iLevel = Helpers.ItemHelper.GetEnchantLevel(inventoryItem1.iOpt) - 1;
					
					if (iLevel > 0) {
						GUI.Label(new Rect(45, 414, 25, 12), "+"+iLevel, "enchantlevel");
					}
				}
				
				GUI.color = new Color(1f, 1f, 1f);
			} else {	// The item is attached
				mInventoryManagerScript.DragButton(
					new Rect(44, 363, 64, 64),
					new GUIContent(inventoryItem1.icon),
					gsLook,
					inventoryItem1,
					true,
					true,
					InventoryManagerScript.sItemType.eItemType_General);
				
				if ((short)Helpers.ItemHelper.GetCombiID(inventoryItem1.iOpt) > 0) {
					GUI.Label(new Rect(82, 399, 26, 26), "", "CIcon");
				}
				
				if (inventoryItem1 != null) {
					int iLevel = Helpers.ItemHelper.GetEnchantLevel(inventoryItem1.iOpt) - 1;
					
					// Skin switched for the badge style and restored just after.
					GUI.skin = mInventoryManagerScript.FFGuiSkin;
					if (iLevel > 0) {
						GUI.Label(new Rect(45, 414, 25, 12), "+"+iLevel, "enchantlevel");
					}

					GUI.skin = skinCurSkin;
				}
			}
			} else {
				// Empty lower slot: the placeholder item carries 20, matching the slot type
				// searched for pLook.
				if (mInventoryManagerScript.mDraggedControlID > 0) {
					// Some item are dragging
					GUI.backgroundColor = new Color(0.7f, 0.7f, 0.7f);
					mInventoryManagerScript.DragButton(
					new Rect(44, 363, 64, 64),
					new GUIContent(""),
					mInventoryManagerScript.FFSlotEmpty,
					new Models.PlayerInventoryItem(
					20,
					0,
					"",
					0,
					0,
					InventoryManagerScript.sItemType.eItemType_Hand,
					false),
					false,
					true,
					InventoryManagerScript.sItemType.eItemType_General);
					GUI.backgroundColor = new Color(1f, 1f, 1f);
				} else {
					mInventoryManagerScript.DragButton(
					new Rect(44, 363, 64, 64),
					new GUIContent(""),
					mInventoryManagerScript.FFSlotEmpty,
					new Models.PlayerInventoryItem(
					20,
					0,
					"",
					0,
					0,
					InventoryManagerScript.sItemType.eItemType_Hand,
					false),
					false,
					true,
					InventoryManagerScript.sItemType.eItemType_General);
				}
			}

		// Closes the group opened at the top of this method; the two must stay paired.
		GUI.EndGroup();
	}

	/// <summary>
	/// Do combination succeeding window
	/// </summary>
	private void DoCombiSucc() {
		// Saves GUI.enabled and forces it true so the popup buttons work even while the window
		// behind is disabled; it is restored at the end.
		bool bEnabled = GUI.enabled;
		GUI.enabled = true;

		GUI.depth = 6;

		Color clrBlackShade = Color.white;
		// A 75 percent opaque full-screen shade dims everything drawn before it.
		clrBlackShade.a = 0.75f;
		GUI.color = clrBlackShade;

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texBlackShade);

		GUI.color = Color.white;


		// Centred 352x550 panel; on a 1280x720 screen its origin is (464, 85).
		GUI.BeginGroup(new Rect((Screen.width - 352)*0.5f, (Screen.height - 550)*0.5f, 352, 550), "", "CombiSucc");

		GUI.Label(new Rect(10, 10, 64, 64), "", "CombiNpc");

		GUI.Label(new Rect(80, 7, 98, 18), TextManager.GetStr("HOORAY!"), "Jeff12SkyBlue");
		GUI.Label(new Rect(80, 28, 250, 36), TextManager.GetStr("The combination was a success! Your new item is ready and piping hot."), "Cha10LightBlueLeft");
		if (bCombiItemCannotEquip) {
			GUI.Label(new Rect(38, 102, 60, 60), "", mInventoryManagerScript.redItemBox);
		}
		GUI.DrawTexture(new Rect(38, 102, 60, 60), texLookIcon);
		GUI.Label(new Rect(70, 136, 25, 25), "", "CIcon");
		GUI.Label(new Rect(106, 101, 201, 25), strLookName, "Jeff8LightBlueLeft");
		
		// Look item level
		GUI.color = Color.yellow;
		// The level shown here is iStatLevel, the stats item's level, not strLookLevel.
		GUI.Label(new Rect(106, 138, 81, 14), TextManager.GetStr("LEVEL ") + iStatLevel.ToString(), "Jeff8LightBlueLeft");
		GUI.color = Color.white;

		GUI.Label(new Rect(32, 180, 285, 40), strLookDesc, "Cha10SkyBlue");

		GUI.color = clrStatSingle;
		GUI.Label(new Rect(58, 305, 59, 14), iStatSingle.ToString(), "Jeff8LightBlue");
		GUI.color = Color.white;

		GUI.color = clrStatMulti;
		GUI.Label(new Rect(146, 305, 59, 14), iStatMulti.ToString(), "Jeff8LightBlue");
		GUI.color = Color.white;

		GUI.color = clrStatDefense;
		GUI.Label(new Rect(236, 305, 59, 14), iStatDefense.ToString(), "Jeff8LightBlue");
		GUI.color = Color.white;


		GUI.Label(new Rect(127, 348, 27, 14), TextManager.GetStr("Type"), "Cha10SkyBlue");
		GUI.Label(new Rect(120, 368, 34, 14), TextManager.GetStr("Range"), "Cha10SkyBlue");
		GUI.Label(new Rect(122, 389, 32, 14), TextManager.GetStr("Rarity"), "Cha10SkyBlue");
		GUI.Label(new Rect(66, 408, 88, 14), TextManager.GetStr("Trade Availability"), "Cha10SkyBlue");
		
		GUI.color = new Color(204, 255, 255); //light blue
		GUI.Label(new Rect(168, 348, 115, 14), strStatType, "Cha10LightBlue");
		GUI.Label(new Rect(168, 368, 115, 14), strStatRange, "Cha10LightBlue");
		GUI.Label(new Rect(168, 388, 115, 14), strStatRarity, "Cha10LightBlue");
		GUI.Label(new Rect(168, 408, 115, 14), strStatTrade, "Cha10LightBlue");
		GUI.color = Color.white;

		// Combine more
		if (GUI.Button(new Rect(70, 478, 210, 25), TextManager.GetStr("COMBINE MORE ITEMS"))) {
			// Hands off to cnCombiMode; this class changes no state of its own here.
			combimode.CombineMoreItem();
		}

		// Go to item
		if (GUI.Button(new Rect(70, 513, 210, 25), TextManager.GetStr("GO TO MY STUFF"))) {
			// Likewise handed to cnCombiMode.
			combimode.GoToMyStuff();
		}

		GUI.EndGroup();

		// Puts back the enabled state saved on entry.
		GUI.enabled = bEnabled;
	}

	/// <summary>
	/// Do combination waiting window
	/// </summary>
	private void DoCombiWaiting() {
		// Forces GUI on for the overlay and puts the saved state back at the end, as the success
		// popup does.
		bool bEnabled = GUI.enabled;
		GUI.enabled = true;

		GUI.depth = 6;

		Color clrBlackShade = Color.white;
		clrBlackShade.a = 0.75f;
		GUI.color = clrBlackShade;

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texBlackShade);

		GUI.color = Color.white;


		// Centred 357x384 panel; on a 1280x720 screen its origin is (461.5, 168).
		GUI.BeginGroup(new Rect((Screen.width - 357)*0.5f, (Screen.height - 384)*0.5f, 357, 384), "", "CombiWaitingBG");

		// The second NPC's camera view fills the whole panel, and the panel has no buttons.
		AvatarUtil.DrawCamera(new Rect(0, 0, 357, 384), combimode.cNPC2);
		GUI.EndGroup();

		GUI.enabled = bEnabled;
	}

	#endregion
}
