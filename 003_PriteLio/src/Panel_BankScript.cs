/*
 * Draws a bank vault panel with Unity's immediate-mode GUI: a grid of 200 slots filled from the
 * shared inventory list, with drag-and-drop handled by the inventory manager. Start caches that
 * manager, its skin and the layout rectangles, which OnGUI relies on each frame. ShowWindow loads
 * the backdrop textures and restarts the slide-in, and FreeAssets drops them again. Each OnGUI
 * pass draws the backdrops, works out the panel position in ScrollWindow, disables input while
 * popups are open, then draws the title strip and the item grid inside the panel group.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;


public class Panel_BankScript : MonoBehaviour
{
	/// <summary>
	/// Counts FreeAssets calls so that a full collection runs only on every fifth close.
	/// </summary>
	int openCount = 0;
	public GameObject mInventoryManager;
    bool bHalf;
    public Rect BankContentShadowRect;
	public InventoryManagerScript mInventoryManagerScript;
	public Vector2 vecScrollPos;
	public Texture backFillImage = null;
	public Texture backImage;
	GUIStyle shadowStyle;
	public Rect rectBankInfo;
	public Rect rectBankTitle;
	public Rect rectNpcName;
    public Rect BankPanelRect = new Rect(0, 0, 495, 638);
	public Rect bankDlgRect;
    public Rect rectBankTab;
	public Rect BankPanelContentRect = new Rect(29, 32, 450, 450);
    public Rect BankUpSlot = new Rect(10,28, 370, 20) ;
    public Rect BankDownSlot = new Rect(10,652, 370, 20) ;
    public Texture infoTexture;
    public bool bSend;
    /// <summary>
    /// When set and the bank-half option is on, slots 60 and above are shown in red and passed to
    /// DragButton as closed.
    /// </summary>
    public bool Half
    {
        get
        {
            return bHalf;
        }
        set
        {
            bHalf = value;
        }
    }
	// Use this for initialization
	void Start ()
	{
		mInventoryManager = GlobalManager.GetManager(GlobalString.Manager_Inventory);
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
        fScrollFos = 1.0f;
		rectBankInfo = new Rect(3, 9, 481, 87);	
		rectBankTitle = new Rect(14, 10, 150, 20);
		rectNpcName = new Rect(14, 30, 300, 15);
        bankDlgRect = new Rect(11, 105, 482, 531);
        BankContentShadowRect = new Rect(6, 32, 447, 449);
		rectBankTab = new Rect(15, 0, 130, 29);
        // Replaces the field initializer with a slightly shorter, lower content area, so values
        // set in the inspector are overwritten here.
        BankPanelContentRect = new Rect(29, 34, 450, 445);
		shadowStyle = mInventoryManagerScript.FFGuiSkin.GetStyle("shadow");		
	}

    #region Texture & Gabage Collect
    public void ShowWindow()
    {
        // Zero restarts the slide-in animation in ScrollWindow on the next OnGUI pass.
        fWindowScroll = 0;
        if (backFillImage == null){
			backFillImage = AssetLoader.Load ("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
		}

        if (backImage == null){
			backImage = AssetLoader.Load ("TutorialAssets/tradeback.psd", typeof(Texture), true, false, true) as Texture;
		}
    }

    public void FreeAssets()
    {
        if (backFillImage != null){
            backFillImage = null;
		}
        
		if (backImage != null){
            backImage = null;
		}

		// The counter grows on every call, so calls 5, 10, 15 and so on trigger the collection;
		// the log line is written each time.
		++openCount;
		if (openCount % 5 == 0)
		{
			DongLoader.GabageCollect();
		}
		Logger.Log("Panel_BankScript Gabage Collect");
    }
    #endregion

    float fWindowScroll;
    /// <summary>
    /// Animation speed: at 1.0 the slide-in takes one second, because fWindowScroll gains deltaTime
    /// times this each frame until it reaches 1.
    /// </summary>
    public float fScrollFos = 1.0f;
    void ScrollWindow()
    {
        int xmove = 0;
        int ymove = 0;

        // Centers the panel horizontally only when the screen is wider than the inventory layout;
        // otherwise it stays at the left edge.
        if (Screen.width > InventoryManagerScript.iWidth)
        {
            xmove = (Screen.width - InventoryManagerScript.iWidth) / 2;
        }

        ymove = (Screen.height - InventoryManagerScript.iHeight) / 2;
        if (ymove < 0)
        {
            ymove = 0;
        }

        if (fWindowScroll < 1)
        {
            fWindowScroll += Time.deltaTime * fScrollFos;

            if (fWindowScroll > 1)
            {
                fWindowScroll = 1;
            }
            // Eases with a quarter sine wave, so ypos falls from 1 to 0 and slows near the end.
            // For a target x of 100, ypos 1 gives 100 - (575 * 1) = -475, off screen to the left,
            // and ypos 0 gives 100.
            float ypos = 1 - Mathf.Sin(1.5707964f * fWindowScroll);
            xmove = xmove - (int)(((float)xmove + 475) * ypos);

            // Controls stay disabled while the panel is still moving, so slots cannot be clicked
            // mid-animation.
            GUI.enabled = false;
        }
		BankPanelRect = new Rect((float)xmove, (float)ymove, 495, 638);
    }

    public bool bInArea = false;
	void DrawBankItem()
	{
        // Mouse position is in the coordinates of the panel group that OnGUI has begun, so
        // bankDlgRect is tested in those same local coordinates.
        bInArea = false;
        if (bankDlgRect.Contains(Event.current.mousePosition))
        {
            bInArea = true;
		}

		GUI.BeginGroup (bankDlgRect, mInventoryManagerScript.FFBankBack);

		GUI.Label (rectBankTab, TextManager.GetStr ("MY VAULT"));
         
         Rect outersize = BankPanelContentRect;
         
        // Content width 385 + 17 = 402 is six 67-pixel columns, and height 2278 is 34 rows of 67,
        // enough for 200 slots at six per row.
        vecScrollPos = PriteLioScrollWheel.Begin(outersize, vecScrollPos, new Rect(0, 0, 385 + 17, 2278));

		int gx = 0;
		int gy = 0;
        for (int i = 0; i < 200; i++){
			//	사용 가능일 경우에는 색상을 변경한다.
			List<PlayerInventoryItem> temp = mInventoryManagerScript.PlayerInventoryList;
			PlayerInventoryItem PInven = null;

			// Bank items are those with slot type 3, matched to a grid cell by SlotID; every slot
			// scans the whole list, so each GUI pass does 200 searches.
			PInven = temp.Find(delegate(PlayerInventoryItem PII) { return (PII.iSlotType == 3) && (PII.SlotID == i);});

            if (PInven != null)
            {
                GUIStyle TT = mInventoryManagerScript.FFGuiSkin.button;

                // Equipment types below 7 and vehicles that EnableEquip rejects get the red box
                // style.
                if ((int)PInven.ItemType < 7 || PInven.ItemType == InventoryManagerScript.sItemType.eItemType_Vehicle)
                {
                    if (mInventoryManagerScript.EnableEquip((int)PInven.ItemType, PInven.iID, PInven.iOpt) == false)
                    {
                        TT = mInventoryManagerScript.redItemBox;
                    }
                }
                
                bool bOpen = true;
                if (localized.bankhalf == eBankHalf.USE)
                {
                    // The closed-slot rule overrides the red-or-normal choice above and clears
                    // bOpen.
                    if (bHalf && i > 59)
                    {
                        bOpen = false;
                        TT = mInventoryManagerScript.redItemBox;
                    }
                }

                // 드래그하고 있는 대상은 흐리게 표시하도록 한다.
                if (mInventoryManagerScript.mDraggedControlID > 0 && mInventoryManagerScript.mActiveDragItem.SlotID == i)
                {
                    // The slot whose item is being dragged is drawn at half opacity; the color is
                    // reset after its badges are drawn.
                    GUI.color = new Color(1, 1, 1, 0.5f);
                    mInventoryManagerScript.DragButton(new Rect(gx * 67, gy * 67, 66, 66), new GUIContent(PInven.icon), TT, PInven, true, bOpen, InventoryManagerScript.sItemType.eItemType_Bank, false, false);


                    if ((int)PInven.ItemType < 4)
                    {
                        // For types below 4, iOpt packs a combine value in its high 16 bits and
                        // the enchant level in its low 16, stored one above the shown level: a low
                        // word of 3 draws "+2", and 1 or 0 draws nothing.
                        short iCombi = (short)((PInven.iOpt >> 16) & 0xFFFF);
                        if (localized.combine == eCombine.USE && iCombi > 0)
                        {
                            GUI.Label(new Rect(gx * 67 + 36, gy * 67 + 36, 26, 26), "", "combi");
                        }
                        if (localized.korEnchant == eKorEnchant.USE && (PInven.iOpt & 0xFFFF) > 1)
                        {
                            int iEchan = PInven.iOpt & 0xFFFF;
                            iEchan -= 1;
                            GUI.Label(new Rect(gx * 67, gy * 67 + 55, 25, 12), "+" + iEchan.ToString(), "enchantlevel");
                        }
                    }

                    GUI.color = new Color(1, 1, 1);
                }
                else
                {
                    mInventoryManagerScript.DragButton(new Rect(gx * 67, gy * 67, 66, 66), new GUIContent(PInven.icon), TT, PInven, true, bOpen, InventoryManagerScript.sItemType.eItemType_Bank, false, false);

                    if ((int)PInven.ItemType < 4)
                    {
                        short iCombi = (short)((PInven.iOpt >> 16) & 0xFFFF);
                        if (localized.combine == eCombine.USE && iCombi > 0)
                        {
                            GUI.Label(new Rect(gx * 67 + 36, gy * 67 + 36, 26, 26), "", "combi");
                        }
                        if (localized.korEnchant == eKorEnchant.USE && (PInven.iOpt & 0xFFFF) > 1)
                        {
                            int iEchan = PInven.iOpt & 0xFFFF;
                            iEchan -= 1;
                            GUI.Label(new Rect(gx * 67, gy * 67 + 55, 25, 12), "+" + iEchan.ToString(), "enchantlevel");
                        }
                    }
                }

                // For general items iOpt holds the stack count rather than packed options.
                if (PInven.ItemType == InventoryManagerScript.sItemType.eItemType_General)
                {
                    Helpers.ItemHelper.DrawStackCount(new Rect(gx * 67, gy * 67, 66, 66), PInven.iOpt.ToString());
                }

                if (LockManager.ShouldDrawBank(i))
                {
                    LockManager.DrawBadgeBank(new Rect(gx * 67 + 44, gy * 67 + 2, 20, 20), i);
                }

                BoundManager.DrawBadgeBank(new Rect(gx * 67, gy * 67, 66, 66), i, (int)PInven.ItemType, PInven.iID);
                DyeManager.DrawBadgeBank(new Rect(gx * 67, gy * 67, 66, 66), i);
            }
            else
            {
                GUIStyle TT = mInventoryManagerScript.FFGuiSkin.button;
                bool bOpen = true;
                if (localized.bankhalf == eBankHalf.USE)
                {
                    if (bHalf && i > 59)
                    {
                        bOpen = false;
                        TT = mInventoryManagerScript.redItemBox;
                    }
                }

                if (mInventoryManagerScript.mDraggedControlID > 0)
                {
                    GUI.backgroundColor = new Color(0.7f, 0.7f, 0.7f);
                    // Empty slots still get a drag button, built with a placeholder item holding 3
                    // and the slot index i, and are greyed while any drag is active.
                    mInventoryManagerScript.DragButton(new Rect(gx * 67, gy * 67, 66, 66), new GUIContent(""), TT
				                           , new Models.PlayerInventoryItem(3, i, "", 0, null, InventoryManagerScript.sItemType.eItemType_Hand, 0, 0, false)
                                           , false, bOpen, InventoryManagerScript.sItemType.eItemType_Bank, false, false);
                    GUI.backgroundColor = new Color(1, 1, 1);
                }
                else
                {
                    mInventoryManagerScript.DragButton(new Rect(gx * 67, gy * 67, 66, 66), new GUIContent(""), TT
				                           , new Models.PlayerInventoryItem(3, i, "", 0, null, InventoryManagerScript.sItemType.eItemType_Hand, 0, 0, false)
                                           , false, bOpen, InventoryManagerScript.sItemType.eItemType_Bank, false, false);
                }
            }   

			// Column index wraps after 5, giving six columns; slot 7 lands at gx 1, gy 1, so its
			// rectangle starts at (67, 67).
			if(gx == 5)
			{
				gx = 0;
				++gy;
			}
			else
			{
				++gx;
			}
			
		}
		
		// This closes the scroll view opened by PriteLioScrollWheel.Begin and must stay paired with
		// it, before the shadow is drawn on top and the group is closed.
		GUI.EndScrollView();
        GUI.Label(BankContentShadowRect, "", shadowStyle);

		GUI.EndGroup();
	}
	
	void RenderNpc()
	{
		GUI.BeginGroup (rectBankInfo, infoTexture);
		GUI.Label(rectBankTitle, TextManager.GetStr("VAULT"));
		GUI.EndGroup();	
	}

	void OnGUI()
	{
        Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
        
        // GUI.enabled is cleared before anything is drawn, so every control below stays inactive
        // while a send is pending or help is shown.
        if (bSend || GameFrame.bHelp)
        {
            GUI.enabled = false;
        }
		
		GUI.skin = mInventoryManagerScript.FFGuiSkin;
		
		GUI.depth = 9;
		
		// Both backdrops are centered on the screen by subtracting their size from the screen size
		// and halving.
		GUI.DrawTexture(new Rect((Screen.width-1920)/2, (Screen.height-1440)/2, 1920, 1440)
                        ,backFillImage, ScaleMode.ScaleToFit);

		GUI.DrawTexture(new Rect((Screen.width-1036)/2, (Screen.height-653)/2, (585), (653))
						,backImage, ScaleMode.ScaleToFit);


        // Must run before BeginGroup because it sets BankPanelRect, the group used below.
        ScrollWindow();

		if (mInventoryManagerScript.PopupWindowIsModal)
		{
			GUI.enabled = false;
		}
		
		if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup())
		{
			GUI.enabled = false;
		}

		// Everything in RenderNpc and DrawBankItem is placed relative to this rectangle, so the
		// slide-in moves the whole panel.
		GUI.BeginGroup(BankPanelRect);

		RenderNpc();
		DrawBankItem();

		GUI.EndGroup();
	}
	
	public void Scroll(float fValue)
	{
		// Lowering y scrolls the grid toward its top; a positive fValue moves up and a negative
		// one moves down.
		vecScrollPos.y -= fValue;
	}

}
