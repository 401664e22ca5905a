/*
 * Draws a cash-mall window with Unity's immediate-mode GUI. The window has an NPC strip that shows
 * the user's cash as nine digit cells, a row of five category tabs, and a scrolling list of
 * inventory entries whose slot type is 9 and whose slot IDs run from 0 to 19. ShowWindow finds the
 * inventory manager, loads the backdrops and restarts the slide-in. SetVendorItem counts the
 * listed entries so the scroll content can be sized, and SetNpc supplies the name and resets the
 * scroll. Each OnGUI pass calls ScrollWindow to place the window, then RenderNpc, then
 * DrawListBack, which draws the tabs and then runs RenderItem, DoSlot and DrawItemInfo inside
 * nested groups. vecScrollPos is shared: tab clicks and SetNpc reset it, and Scroll moves it.
 */
using UnityEngine;

public class Panel_Cashmall : MonoBehaviour
{
 /// <summary>
 /// When true, OnGUI disables every control for the frame, so the panel is drawn but does not
 /// respond to input.
 /// </summary>
 public bool bSend = false;
	
	public GameObject mInventoryManager;

  /// <summary>
  /// Max is the tab count and sizes both tab rect arrays. Each tab's label is looked up by its enum
  /// name.
  /// </summary>
  public enum eCMTab
  {
    New,
    Scroll,
    Potion,
    Equipment,
    Etc,
    Max
  }

  /// <summary>
  /// Only a click on an unselected tab in DrawTab changes this value.
  /// </summary>
  public eCMTab eTabMode = eCMTab.New;

  public Rect UserCashmallRect;
  public Rect CahsmallDlgRect;
  public Rect rectCashmallinfo;
  public Rect tableRect;
  public Rect rectCashmallDlg;
  public Rect rectCashmallTitle;
  public Rect rectNpcName;
  public Rect itemIconRect;
  public Rect rectCashmall;
  public Rect NpcFace;
  public Rect NpcName;

	public Vector2 vecScrollPos;
	public Vector2 vecCashmallListPos;

  public Texture backFillImage;
  public Texture backImage;
  public Texture cashBack;

  private GUIStyle textureSecondTabOver;
  private GUIStyle textureSecondTabNor;
  private GUIStyle textureSecondTab;

  private GUIStyle textureFirstTabOver;
  private GUIStyle textureFirstTabNor;
  private GUIStyle textureFirstTab;

  /// <summary>
  /// Both arrays are indexed by (int)eCMTab, so each holds five rects, and Start fills every one of
  /// them.
  /// </summary>
  public Rect[] rectTabBut = new Rect[(int)eCMTab.Max];
  public Rect[] rectTab = new Rect[(int)eCMTab.Max];
  public Rect listBackRect;
  public Rect tableShadowRect;
  public bool bInArea;

  /// <summary>
  /// Start overwrites this value with a y of 595.
  /// </summary>
  public Rect rectStuff = new Rect(313, 586, 161, 25);
  public Rect rectCash = new Rect(300, 50, 147, 31);

  /// <summary>
  /// RenderNpc splits this value into nine digit cells. A value of 1,000,000,000 or more puts a
  /// multi-digit quotient such as 12 into the first 12-pixel cell.
  /// </summary>
  public int iUserCash;

  public Transform npc;
  public Texture npcIcon;

  private GUIStyle redItemBox;
  private GUIStyle ItemBox;
  public GUISkin pSkin;
  private InventoryManagerScript mInventoryManagerScript;

  /// <summary>
  /// These are the row layout offsets. Each is combined with 80 * n, so list row n starts 80 pixels
  /// below row n - 1.
  /// </summary>
  private Rect rectItemBox = new Rect(0, 0, 66, 66);
  private Vector2 vecItemPos = new Vector2(4, 5);
  private Rect rectItemName = new Rect(0, 0, 300, 20);
  private Vector2 vecItemNamePos = new Vector2(82, 8);
  private Vector2 vecItemLavelPos = new Vector2(82, 22);
  private Rect rectItemPrice = new Rect(0, 0, 134, 20);
  private Vector2 vecItemPrice = new Vector2(262, 50);

  void Start()
  {
    CahsmallDlgRect = new Rect(11, 132, 486, 528);
    listBackRect = new Rect(0, 20, 486, 485);

    tableRect = new Rect(2, 32, 479, 410);

    vecCashmallListPos = new Vector2(10, 10);

    tableShadowRect = new Rect(2, 3, 450, 412);

    rectCashmallinfo = new Rect(3, 9, 481, 87);

    rectCashmallTitle = new Rect(14, 10, 150, 20);
    rectNpcName = new Rect(14, 30, 300, 20);
    NpcFace = new Rect(10, 15, 128, 128); 

    NpcName = new Rect(150, 30, 200, 30);
    rectCashmall = new Rect(10, 150, 80, 30);
    rectTab[0] = new Rect(1, 2, 80, 27);
    rectTab[1] = new Rect(40, 2, 130, 27);
    rectTab[2] = new Rect(120, 2, 130, 27);
    rectTab[3] = new Rect(200, 2, 150, 27);
    rectTab[4] = new Rect(300, 2, 130, 27);

    // Each button after the first starts 36 px right of its tab, and all of them take their width
    // from rectTab[1] (130 - 30 = 100). For example, the button of tab 3 starts at x = 236 with a
    // width of 100.
    rectTabBut[0] = new Rect(10, 5, 30, 15);
    rectTabBut[1] = new Rect(rectTab[1].left + 36, 5, rectTab[1].width - 30, 15);
    rectTabBut[2] = new Rect(rectTab[2].left + 36, 5, rectTab[1].width - 30, 15);
    rectTabBut[3] = new Rect(rectTab[3].left + 36, 5, rectTab[1].width - 30, 15);
    rectTabBut[4] = new Rect(rectTab[4].left + 36, 5, rectTab[1].width - 30, 15);

    rectStuff = new Rect(313, 595, 161, 25);

	// pSkin must already be assigned when Start runs, because the tab styles below are read from
	// it.
	mInventoryManager = GlobalManager.GetManager(GlobalManager.Content.InventoryManager);
	mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
	
	redItemBox = mInventoryManagerScript.FFGuiSkin.GetStyle("redItemBox");

  textureSecondTabOver = pSkin.GetStyle("secondTabButOver");
  textureSecondTabNor = pSkin.GetStyle("secondTabBut");
  textureSecondTab = pSkin.GetStyle("secondTab");

  textureFirstTabOver = pSkin.GetStyle("firstTabButOver");
  textureFirstTabNor = pSkin.GetStyle("firstTabBut");
  textureFirstTab = pSkin.GetStyle("firstTab");

	// A value of 1 makes the slide-in take about one second, since fWindowScroll grows by
	// deltaTime * fScrollFos.
	fScrollFos = 1;
  }

  /// <summary>
  /// Draws the unselected tabs from the last index to the first, so lower-indexed tabs are painted
  /// over their right-hand neighbours. It then draws the bar, and finally the selected tab so that
  /// it sits above both. The returned mode is not used by DrawListBack.
  /// </summary>
  private Panel_Cashmall.eCMTab DrawTab()
  {
    GUIStyle vendorBack = pSkin.GetStyle("backbar"); 
    GUIStyle secondTab = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");

    for (int i = ((int)eCMTab.Max - 1); i >= 0; i--)
    {
      if (i != (int)eTabMode)
      {
        if (i == 0)
        {
          // The hover state is tested against the button rect, not the wider tab rect.
          if (rectTabBut[i].Contains(Event.current.mousePosition))
            GUI.Box(rectTab[i], "", textureFirstTabOver);
          else
            GUI.Box(rectTab[i], "", textureFirstTabNor);

          if (GUI.Button(rectTabBut[i], TextManager.GetStr(((eCMTab)i).ToString()), secondTab))
          {
            eTabMode = (eCMTab)i;
            // Switching tabs puts the list back at the top.
            vecScrollPos = Vector2.zero;

            SoundUtil.Playsound("Tab_Click01");
          }
        }
        else
        {
          if (rectTabBut[i].Contains(Event.current.mousePosition))
            GUI.Box(rectTab[i], "", textureSecondTabOver);
          else
            GUI.Box(rectTab[i], "", textureSecondTabNor);

          if (GUI.Button(rectTabBut[i], TextManager.GetStr(((eCMTab)i).ToString()), secondTab))
          {
            eTabMode = (eCMTab)i;
            vecScrollPos = Vector2.zero;

            SoundUtil.Playsound("Tab_Click01");
          }
        }
      }
    }

	GUI.Box(new Rect(0, 20, 486, 13), "", vendorBack);

    for (int i = 0; i < (int)eCMTab.Max; i++)
    {
      if (i == (int)eTabMode)
      {
        if (i == 0)
        {
          GUI.Box(rectTab[i], "", textureFirstTab);
          // The return value is ignored, so clicking the tab that is already selected changes
          // nothing. Its label is the raw enum name, with no TextManager lookup.
          GUI.Button(rectTabBut[i], ((eCMTab)i).ToString(), secondTab);
        }
        else
        {
          GUI.Box(rectTab[i], "", textureSecondTab);
          GUI.Button(rectTabBut[i], ((eCMTab)i).ToString(), secondTab);
        }
      }
    }

    return eTabMode;
  }

  private void DrawListBack()
  {
    GUIStyle vendorList = mInventoryManagerScript.FFGuiSkin.GetStyle("vendorlistback");
    // Tab and list rects are relative to this group, so CahsmallDlgRect alone positions the whole
    // list area.
    GUI.BeginGroup(CahsmallDlgRect);
	  GUI.Label(listBackRect, "", vendorList);
    DrawTab();

	  RenderItem();
    
    GUI.EndGroup();
  }

  private void RenderNpc()
  {
    GUI.BeginGroup(rectCashmallinfo, infoTexture);

    GUI.Label(rectCashmallTitle, TextManager.GetStr("SHOWPPING MALL"));
    GUI.Label(rectNpcName, mNpcName);

    GUI.DrawTexture(rectCash, cashBack);

    GUIStyle ItemBoxInfo = new GUIStyle(mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox"));
    ItemBoxInfo.alignment = TextAnchor.MiddleRight;

    // Takes each digit from the highest down: Div starts at 10^8, the quotient is drawn, the
    // remainder is kept and Div shrinks tenfold. For example, 12345 gives the cells
    // 0,0,0,0,1,2,3,4,5.
    int iSeedCash = iUserCash;
    int Div = 100000000;

    for (int i = 0; i < 9; i++)
    {
      int TempCash = iSeedCash / Div;

      GUI.Label(new Rect(rectCash.x + 1 + 12 * i, rectCash.y + 3, 12, 20), TempCash.ToString(), ItemBoxInfo);

      iSeedCash -= TempCash * Div;
      Div /= 10;
    }

    GUI.EndGroup();

  }

  /// <summary>
  /// DrawItemInfo
  /// </summary>
  private void DrawItemInfo(Models.PlayerInventoryItem pItem , int n)
  {
    // Draws one row at an 80 * n offset. When the price is above the owned iTaros, the icon is
    // drawn first and a 40% alpha slot overlay covers it. Otherwise the slot background is drawn
    // first and the icon on top.
    GUIStyle ItemBox = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");

    cnItemDisplayInfo item = new cnItemDisplayInfo();

    item.SetData((int)pItem.ItemType, pItem.iID, pItem.iOpt);

    rectItemBox.x = vecItemPos.x;
    rectItemBox.y = vecItemPos.y + 80 * n;

    if (item.iItemPrice > mInventoryManagerScript.ownstatus.iTaros)
    {
      // Types up to Weapon, and Vehicle, are checked with EnableEquip. Items that cannot be
      // equipped get the red box instead of FFSlot.
      if ((int)pItem.ItemType <= (int)InventoryManagerScript.sItemType.eItemType_Weapon || pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
      {
        if (mInventoryManagerScript.EnableEquip((int)pItem.ItemType, pItem.iID, pItem.iOpt))
        {
          GUI.Button(rectItemBox, item.Icon, ItemBox);
          
          GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
          GUI.Label(rectItemBox, "", mInventoryManagerScript.FFSlot);
          GUI.color = Color.white;
        }
        else
        {
          GUI.Button(rectItemBox, item.Icon, ItemBox);

          GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);

          GUI.Label(rectItemBox, "", redItemBox);

          GUI.color = Color.white;
        }
      }
      else
      {
        GUI.Button(rectItemBox, item.Icon, ItemBox);
        GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
        GUI.Label(rectItemBox, "", mInventoryManagerScript.FFSlot);
        GUI.color = Color.white;
      }
    }
    else
    {
		if ((int)pItem.ItemType <= (int)InventoryManagerScript.sItemType.eItemType_Weapon || pItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
		{
			if (mInventoryManagerScript.EnableEquip((int)pItem.ItemType, pItem.iID, pItem.iOpt))
			{
				GUI.Label(rectItemBox, "", mInventoryManagerScript.FFSlot);
				GUI.Button(rectItemBox, item.Icon, ItemBox);
			}
			else
			{
				GUI.Label(rectItemBox, "", redItemBox);
				GUI.Button(rectItemBox, item.Icon, ItemBox);
			}
		}
		else
		{
			GUI.Label(rectItemBox, "", mInventoryManagerScript.FFSlot);
			GUI.Button(rectItemBox, item.Icon, ItemBox);
		}
    }

    rectItemName.x = vecItemNamePos.x;
    rectItemName.y = vecItemNamePos.y + 80 * n;
    GUI.Label(rectItemName, item.Name);

    // The level text is yellow. The price is red when it is above iTaros and white otherwise.
    GUI.color = Color.yellow;
    rectItemName.x = vecItemLavelPos.x;
    rectItemName.y = vecItemLavelPos.y + 80 * n;
    GUI.Label(rectItemName, TextManager.GetStr("LEVEL") + " " + item.iLevel.ToString());

    if (item.iItemPrice > mInventoryManagerScript.ownstatus.iTaros)
      GUI.color = Color.red;
    else
      GUI.color = Color.white;

    rectItemPrice.x = vecItemPrice.x;
    rectItemPrice.y = vecItemPrice.y + 80 * n;
    GUI.Label(rectItemPrice, item.iItemPrice.ToString());

    // Resets the tint so that GUI drawn later is not coloured.
    GUI.color = Color.white;

  }

  /// <summary>
  /// Set by SetVendorItem. It sizes the scroll content at 80 px per entry, so it must match the
  /// entries that DoSlot finds.
  /// </summary>
  private int mItemNums = 0;
  public Texture itmeBar;

  /// <summary>
  /// DoSlot
  /// </summary>
  private void DoSlot()
  {
    // Scans slot IDs 0 to 19 of slot type 9. n counts only the entries found, so rows are packed
    // with no gaps even when slot IDs are missing.
    GUIStyle ItemBox = mInventoryManagerScript.FFGuiSkin.GetStyle("blankbox");

    int i = 0;
    int SlotType = 9;

    int Inventorysize = mItemNums;
    int n = 0;

    // With the values from Start this is a view of 464 by 400 (479 - 10 - 5 wide, 410 - 10 tall).
    Rect ViewRect = new Rect(vecCashmallListPos.x, vecCashmallListPos.y, tableRect.width - vecCashmallListPos.x - 5, tableRect.height - vecCashmallListPos.y);

    Vector2 pPos = vecScrollPos;
    Rect Rect = new Rect(0, 0, 433, 80 * Inventorysize);

    // The new scroll position comes back from Begin. The scroll view is closed by the
    // GUI.EndScrollView call at the end of this method.
    vecScrollPos = PriteLioScrollWheel.Begin(ViewRect, pPos, Rect);

	for (i = 0; i < 20; i++)
	{
		// The lambda captures the loop variable i. Find runs immediately, so it sees the current
		// slot ID.
		var TempItem = mInventoryManagerScript.PlayerInventoryList.Find((PII) =>
		{
				return (PII.iSlotType == SlotType && PII.SlotID == i);
		});
		if (TempItem != null)
		{
			// When the right button is released this frame, a click either sends INVEN_1 (for
			// types below Head) or calls VendorClickItem. Any other click calls VendorClickItem.
			if (Input.GetMouseButtonUp(1))
			{
				if (GUI.Button(new Rect(0, 80 * n, 433, 75), itmeBar, ItemBox))
				{
					Logger.Log("TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General");
					SoundUtil.ButtonSound();

					if (TempItem.iSlotType == 9)
					{
						if ((int)TempItem.ItemType < (int)InventoryManagerScript.sItemType.eItemType_Head)
						{
							Logger.Log("TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General");
							CnEvent.SendEvent(new CnEvent(CnEvent.EventType.EVENT_BUTTON, ((int)CnEvent.ButtonEvent.INVEN_1)), TempItem.iID, (int)TempItem.ItemType, 0);
						}
						else
						{
							mInventoryManagerScript.VendorClickItem(TempItem);
						}
					}
					else if (TempItem.iSlotType == 12)
					{
						if ((int)TempItem.ItemType < (int)InventoryManagerScript.sItemType.eItemType_Head || TempItem.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
						{
							Logger.Log("TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General");
							CnEvent.SendEvent(new CnEvent(CnEvent.EventType.EVENT_BUTTON, ((int)CnEvent.ButtonEvent.EQUI_1)), TempItem.SlotID + 1, TempItem.iID, (int)TempItem.ItemType, TempItem.iOpt);
						}
						else
						{
							Logger.Log("TempItem.ItemType < InventoryManagerScript.sItemType.eItemType_General");
							CnEvent.SendEvent(new CnEvent(CnEvent.EventType.EVENT_BUTTON, ((int)CnEvent.ButtonEvent.EQUI_1)), TempItem.SlotID + 1, TempItem.iID, (int)TempItem.ItemType, TempItem.iOpt);
						}
					}
				}
			}
			else
			{
				if (GUI.Button(new Rect(0, 80 * n, 433, 75), itmeBar, ItemBox))
				{
					SoundUtil.ButtonSound();
					mInventoryManagerScript.VendorClickItem(TempItem);
				}
			}

			// Drawn after the row button so that the icon and text appear on top of the bar.
			DrawItemInfo(TempItem, n);

			n++;
		}
	}

    GUI.EndScrollView();
  }

  private void RenderItem()
  {
    // Recomputed every frame. The mouse position is already relative to the DrawListBack group
    // here.
    bInArea = false;

    if (tableRect.Contains(Event.current.mousePosition))
      bInArea = true;

    GUIStyle shadow = mInventoryManagerScript.FFGuiSkin.GetStyle("shadow");

    GUI.BeginGroup(tableRect);

    DoSlot();
  
    // The shadow is drawn after the list so that it overlays the list's edge.
    GUI.Label(tableShadowRect, "", shadow);
  
    GUI.EndGroup();

  }

  /// <summary>
  /// Zeroing fWindowScroll replays the slide-in. Textures are loaded only when null, so a call
  /// after FreeAssets reloads them.
  /// </summary>
  public void ShowWindow()
  {
    fWindowScroll = 0;

	mInventoryManager = GlobalManager.GetManager(GlobalManager.Content.InventoryManager);
	mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
	
	if (backFillImage == null)
	{
		backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
    }

    if (backImage == null)
    {
		backImage = AssetLoader.Load("TutorialAssets/vendorback.psd", typeof(Texture), true, false, true) as Texture;
    }
  }

  public void FreeAssets()
  {
    // Clearing the references lets ShowWindow load the textures again next time.
    backFillImage = null;
    backImage = null;

		DongLoader.GabageCollect();
		Logger.Log("Panel_Vendor Gabage Collect");
  }

  /// <summary>
  /// Counts the same entries that DoSlot draws. mInventoryManagerScript must already be set, by
  /// Start or ShowWindow.
  /// </summary>
  public void SetVendorItem()
  {
    mItemNums = 0;
    int i = 0;

    for (i = 0; i < 20; i++)
    {
		var TempItem = mInventoryManagerScript.PlayerInventoryList.Find((PII) =>
	    {
			return (PII.iSlotType == 9 && PII.SlotID == i);
		});

      if (TempItem != null)
        mItemNums++;
    }
  }

  private float fWindowScroll = 0.0f;
  public float fScrollFos;

  /// <summary>
  /// Centers the 498 by 638 window and clamps its top to 0. While fWindowScroll is below 1, the
  /// eased factor s = 1 - sin(pi/2 * t) falls from 1 to 0. At t = 0 the window's right edge sits at
  /// x = 0. For example, with iLeft 300 and t 0.5: s ≈ 0.293, the shift is 798 * 0.293 ≈ 233, and
  /// iLeft becomes 67.
  /// </summary>
  private void ScrollWindow()
  {
    int iLeft = 0;
    if (Screen.width > InventoryManagerScript.iWidth)
      iLeft = (Screen.width - InventoryManagerScript.iWidth) / 2;

    int iTop = (Screen.height - InventoryManagerScript.iHeight) / 2;
    if (iTop < 0)
      iTop = 0;

    if (fWindowScroll < 1.0f)
    {
      fWindowScroll += Time.deltaTime * fScrollFos;
      if (fWindowScroll > 1.0f)
        fWindowScroll = 1.0f;

      float s = 1 - Mathf.Sin(Mathf.PI / 2 * fWindowScroll);

      iLeft -= (int)((iLeft + 498) * s);
      // Controls stay disabled for the rest of this OnGUI pass until the slide finishes.
      GUI.enabled = false;
    }

    UserCashmallRect = new Rect(iLeft, iTop, 498, 638);
  }

  public Texture infoTexture;

  // OnGUI

	void OnGUI ()
	{
    // Applied before any drawing, so every rect below is in scaled UI space.
    Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

    // Set Focus
    if (bSend || GameFrame.bHelp == true)
      GUI.enabled = false;

    // Set Normal Depth
    GUI.depth = 10;

    // Draw overlay background
    Rect rcBack = new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440);

    GUISkin backupskin = GUI.skin; //1. save user skin
    GUI.skin = mInventoryManagerScript.FFGuiSkin;

    GUI.DrawTexture(rcBack, backFillImage, ScaleMode.ScaleToFit);
    GUI.DrawTexture(new Rect((Screen.width - 1036) / 2, (Screen.height - 653) / 2, 585, 653), backImage, ScaleMode.ScaleToFit);

    // Must run before BeginGroup, because it sets UserCashmallRect for this frame.
    ScrollWindow();

    if ( cnSystemMessageManager.IsSysPopUp() == true || PopupControll.IsShowPopup() == true) // 시스템 메세지 있으면 모든 컨트롤 disable
      GUI.enabled = false;

    // Draw User Cashmall
    GUI.BeginGroup(UserCashmallRect);

    RenderNpc();
    DrawListBack();

    // rectStuff is relative to UserCashmallRect, so the button slides in with the window.
    if (GUI.Button(rectStuff, TextManager.GetStr("GO TO MY STUFF")))
    {
      OnGoToStuff();
    }

    GUI.EndGroup(); 

    GUI.skin = backupskin; //2. restore user skin
  }

  private string mNpcName = "";

  /// <summary>
  /// The transform must carry PrintName and NpcMoveController components. The scroll is reset so a
  /// new NPC's list starts at the top.
  /// </summary>
  public void SetNpc(Transform t)
  {
    mNpcName = ((PrintName)t.GetComponent(typeof(PrintName))).GetName();

    NpcMoveController NMC = t.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
    npcIcon = AvatarUtil.GetIconTexture(NMC.pIconTable, 0);

    vecScrollPos = Vector2.zero;
  }

  private void OnGoToStuff()
  {
    // Closes the mall, opens MyInfo on its stuff inventory, then reports the close and raises the
    // left stuff bar popup.
    CnEvent.SendEvent(new CnEvent(CnEvent.EventType.EVENT_PRODUCE, ((int)CnEvent.ProduceEvent.CASHMALL_CLOSE)));
    CnEvent.SendEvent(new CnEvent(CnEvent.EventType.EVENT_SHOW, ((int)CnEvent.ShowEvent.MY_INFO)), (int)Panel_MyInfo.eSetInven.Invenstuff);
    CnEvent.SendEvent(new CnEvent(CnEvent.EventType.EVENT_BUTTON, ((int)CnEvent.ButtonEvent.CASHMALL_CLOSE)), (int)CnEvent.ShowEvent.MY_INFO);

    cnFirstUseSysManager.CheckCondition(3);
    CnEvent.SendEvent(new CnEvent(CnEvent.EventType.BARPOPUP, Barpopup.Params.LEFTSTUFF_UP));
  }
  
	public void Scroll(float fVal)
	{
		// Each call moves the list by at most 30 px. A positive fVal lowers y, so 50 becomes 30
		// and y drops by 30. No bound against the content size is applied here.
		fVal = Mathf.Clamp(fVal, -30, 30);
		vecScrollPos.y -= fVal;
	}
}
