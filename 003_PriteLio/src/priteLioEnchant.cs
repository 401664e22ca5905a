/*
 * Draws an IMGUI enchanting window each frame for the cnEnchantMode component on the same
 * GameObject, and passes button presses back to that component. The window has five drag slots:
 * the item to enchant, two materials and two helpers. Each slot shows the inventory item whose
 * slot type matches it. Awake must run before OnGUI, because every draw step reads the cached
 * cnEnchantMode and inventory script. OnGUI disables controls while a send, help, modal or system
 * popup is active, then draws the window, then the success or waiting overlay on top. Mission and
 * tutorial state can block the enchant button and draw a bouncing guide arrow.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class priteLioEnchant : MonoBehaviour
{
	public Color clrDefault = new Color( 204, 255, 255 );	//	0xFFFFFF -> 0xCCFFFF

	/// <summary>
	/// These public name and description strings are never assigned in this class; they are only
	/// drawn as labels, so empty strings give blank labels.
	/// </summary>
	public string strEnchantItemName = "";
	public string strEnchantItemDesc = "";
	public string strWpnRawItemName = "";
	public string strWpnRawItemDesc = "";
	public string strArmorRawItemName = "";
	public string strArmorRawItemDesc = "";
	public string strHelpItemName1 = "";
	public string strHelpItemDesc1 = "";
	public string strHelpItemName2 = "";
	public string strHelpItemDesc2 = "";
	/// <summary>
	/// Drawn right-aligned under CHANCE only while an enchantable item is attached with no error.
	/// </summary>
	public string strChance = "";
	
	// Enchant success icon
	Texture2D enchantSuccIcon = null;
	
	/// <summary>
	/// Captured from GUI.skin the first time DoEnchantSucc runs and never updated afterwards; it
	/// restores the skin after the level badge is drawn with the inventory skin.
	/// </summary>
	GUISkin curSkin;
	/// <summary>
	/// Loaded once in loadCustom; DrawGuideArrow draws nothing while this is still null.
	/// </summary>
	Texture texGuideArrow;
	/// <summary>
	/// While this task is active, the enchant button only accepts one specific item at a low level,
	/// and guide arrows are drawn.
	/// </summary>
	const int ENCHANT_TUTORIAL_TASK = 6002;
	/// <summary>
	/// While neither of these two missions is cleared, the enchant button stays disabled and a red
	/// notice appears above the buttons.
	/// </summary>
	const int FIRST_ENCHANT_INTRO_MISSION = 589;
	const int FIRST_ENCHANT_DO_MISSION = 590;
	
	// Cache the instance
	public bool 	bSend;
	/// <summary>
	/// Cached in Awake; the draw methods read its flags, error codes and timer, and set
	/// fEnchantBoostRate on it.
	/// </summary>
	cnEnchantMode	enchantmode;
	
	// Link to inventory manager
	public GameObject mInventoryManager;
	/// <summary>
	/// Supplies the inventory list searched for each slot, the drag buttons, the slot styles and
	/// the modal-popup check.
	/// </summary>
	InventoryManagerScript mInventoryManagerScript;

	public GUISkin 	skinCurSkin;
	public Texture 	texEnchantBG;
	public Texture 	texBlackShade;
	/// <summary>
	/// Shown as the item picture on the success panel, next to the +iEnchantLevel badge.
	/// </summary>
	public Texture2D texEnchantItem;
	public Texture 	texWpnRawItem;
	public Texture 	texArmorRawItem;
	public Texture 	texHelpItem1;
	public Texture 	texHelpItem2;
	public int 		iChanceLevel;
	/// <summary>
	/// Drawn as a plain number under TAROS once an enchantable item is attached.
	/// </summary>
	public int 		iTaros;
	public Texture 	texXMark;
	/// <summary>
	/// Drawn as "+N" over the item on the success panel, using the inventory skin's EnchantLevel
	/// style.
	/// </summary>
	public int 		iEnchantLevel;
	
	//Color setup for stat
	public Color 		clrStatSingle;
	/// <summary>
	/// These three colors tint the single, multi and defense rating numbers on the success panel;
	/// each label resets GUI.color to white afterwards.
	/// </summary>
	public Color 		clrStatMulti;
	public Color 		clrStatDefense;
	/// <summary>
	/// Progress bar whose drawn width is scaled by enchantmode.fEnchantTimer in DoEnchantWaiting.
	/// </summary>
	public Texture texEchantWaitingProgress;
	
	/// <summary>
	/// Requires a cnEnchantMode on this GameObject. Any inspector value of mInventoryManager is
	/// replaced by the manager that GlobalManager returns.
	/// </summary>
	void Awake()
	{
		// Cache the component
		enchantmode = (cnEnchantMode)GetComponent( typeof( cnEnchantMode ) );
		// Link to the inventory manager
		mInventoryManager = GlobalManager.GetManager( ManagerList.INVENTORY_MANAGER );
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent( typeof( InventoryManagerScript ) );
	}
	
	// Use this for initialization
	void Start () 
	{
		// Asset loading runs as a coroutine so the retry loop for the success icon can wait
		// between attempts without blocking the frame.
		StartCoroutine( loadCustom() );
	}
	
	/// <summary>
	/// The guide arrow gets a single load attempt. The success icon is retried once per second
	/// until the loader returns a Texture2D; the "as" cast yields null for any other result, which
	/// keeps the loop going. Until then DoEnchantSucc draws its icon label with a null image.
	/// </summary>
	System.Collections.IEnumerator loadCustom()
	{
		if( texGuideArrow == null )
		{
			texGuideArrow = AssetLoader.Load( "TutorialAssets/tut_right.png", typeof(Texture), true, false ) as Texture;
		}
		
		while( enchantSuccIcon == null )
		{
			enchantSuccIcon = AssetLoader.LoadCustom("FFRGui/Common/enchantIcon2.png", typeof(Texture2D), true, true ) as Texture2D;
			yield return new WaitForSeconds( 1.0f );
		}
	}
	
	/// <summary>
	/// Places a 40x40 arrow left of the target, centered vertically, with a bounce that repeats
	/// every 0.5 s. Example: at Time.time 0.25, sin(pi/2) = 1, so the bounce is 9. For target
	/// (28,189,64,64) the arrow sits at x = 28-40-4-9 = -25 and y = 189+(64-40)*0.5 = 201.
	/// </summary>
	void DrawGuideArrow( Rect target )
	{
		if( texGuideArrow == null ) return;
		
		float fBounce = Mathf.Abs( Mathf.Sin( Time.time * Mathf.PI * 2.0f ) ) * 9.0f;
		float fArrowSize = 40.0f;
		Rect rcArrow = new Rect( 
			target.x - fArrowSize - 4.0f - fBounce,
			target.y + ( target.height - fArrowSize ) * 0.5f,
			fArrowSize,
			fArrowSize );
		// GUI.color is saved and forced to white so the arrow is not dimmed by a tint the caller
		// left active; it is restored afterwards.
		Color oldColor = GUI.color;
		GUI.color = Color.white;
		GUI.DrawTexture( rcArrow, texGuideArrow, ScaleMode.ScaleToFit );
		GUI.color = oldColor;
	}
	
	/// <summary>
	/// The inventory key closes the dialog through cnEnchantMode rather than hiding this component
	/// directly.
	/// </summary>
	void Update()
	{
		// close if they press the inventory key
		if (ConfigurableInput.GetKeyDown (ConfigurableInput.Key.Inverntory)) 
		{
			enchantmode.CloseDlg( );
		}
	}
	
	/// <summary>
	/// Every check below only turns GUI.enabled off and never back on, so any single condition
	/// disables the main window's controls. Both overlays switch GUI.enabled on again themselves so
	/// their buttons stay usable.
	/// </summary>
	void OnGUI() 
	{
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.Center );
		// Set current skin to current page
		GUI.skin = skinCurSkin;
		
		if( bSend || GameFrame.bHelp )
			GUI.enabled = false;
			
		// Depth 9 keeps the main window behind the overlays, which use depth 6; lower depth values
		// draw on top.
		GUI.depth = 9;
		
		if (mInventoryManagerScript.PopupWindowIsModal)
        {
            GUI.enabled = false;
        }
        
        if( cnSystemMessageManager.IsSysPopUp() == true || PopupControll.IsShowPopup() == true )
		{
			GUI.enabled = false;
		}
        	
		// Try to do enchant window
		DoEnchantWnd();
		
		// Overlays are drawn after the window so their full-screen shade covers it. Both can draw
		// in the same frame if both flags are set.
		if( enchantmode.bEnchantSucc )
		{
			DoEnchantSucc();
		}
		
		if( enchantmode.bEnchantWaiting )
		{
			DoEnchantWaiting();
		}
	}
	
	/// <summary>
	/// The group is 585x653 but is centered as if it were 1036 wide, so it sits left of screen
	/// center. Example: on a 1920x1080 screen, x = (1920-1036)/2 = 442 and y = (1080-653)/2 = 213
	/// with integer division. All rects below are relative to this group.
	/// </summary>
	void DoEnchantWnd()
	{
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.Center );
		// Begin group
		GUI.BeginGroup( new Rect( 
			( Screen.width - 1036 ) / 2, 
			( Screen.height - 653 )/2, 
			585, 
			653 
			) );

		// Enchant BG
		GUI.DrawTexture( new Rect( 15, 19, 481, 600 ), texEnchantBG );
		
		// Background texts
		// Enchant
		GUI.Label( new Rect( 28, 28, 299, 16 ), TextManager.GetStr( "ITEM ENCHANT" ), "Jeff12LightBlue"  );
		
		// Main text
		GUI.Label( new Rect( 28, 38, 327, 49 ), TextManager.GetStr( "Select an item. We'll display your chance for a successful enchant." ), "Cha12Yellow"  );
		
		// Enchant character
		AvatarUtil.DrawCamera( new Rect( 355, 2, 148, 147 ), enchantmode.cNPC, GlobalUIScaler.GUIAnchor.Center );
		
		// Right Top texts
		GUI.Label( new Rect( 28, 155, 150, 20 ), TextManager.GetStr( "Item to enchant" ), "Cha12Yellow" );
		
		// Right Middle texts
		GUI.Label( new Rect( 28, 268, 110, 20 ), TextManager.GetStr( "Items needed" ), "Cha12Yellow"  );
		
		// Right bottom text
		GUI.Label( new Rect( 28, 390, 110, 20 ), TextManager.GetStr( "Helping items" ), "Cha12Yellow" ); 
		
		// Enhance Value 
		GUI.Label( new Rect( 100, 519, 143, 25 ), TextManager.GetStr( "CHANCE" ), "Jeff12LightBlueRight"  );
		GUI.Label( new Rect( 365, 519, 112, 25 ), TextManager.GetStr( "TAROS" ), "Jeff12LightBlueRight"  );

		// Try to get the icon & draw the item
		Models.PlayerInventoryItem PII = mInventoryManagerScript.PlayerInventoryList.Find( ( Models.PlayerInventoryItem P ) => P.iSlotType == sItemType.ENCHANTMENT );
		
		// Each of the five slots uses the same pattern. A filled slot draws its item as a drag
		// button. An empty slot draws a drag button with a blank placeholder item that carries
		// only the slot type.
		if ( PII != null )
		{
			GUIStyle matSlotStyle = mInventoryManagerScript.FFSlot;
			// An item that EnableEquip reports as unusable is framed with the red slot style
			// instead of the normal one.
			bool usableEquip = mInventoryManagerScript.EnableEquip( (int)PII.ItemType, PII.iID, PII.iOpt );
			if( !usableEquip )
				matSlotStyle = mInventoryManagerScript.redItemBox;		
			
			// While any control is being dragged (mDraggedControlID above zero), filled slots draw
			// at half alpha and empty slots with a gray background. The color is reset to opaque
			// white afterwards.
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.color = new Color( 1, 1, 1, 0.5f );
				mInventoryManagerScript.DragButton( new Rect( 28, 189,  64, 64 ), 
							new GUIContent( PII.icon ), 
							matSlotStyle, PII, true, true, InventoryManagerScript.sItemType.eItemType_General );
						
				if( localized.combine == eCombine.On )
				{
					// The high 16 bits of iOpt, read as a signed short, choose whether the CIcon
					// badge is shown; this only happens when combine is on. Example: iOpt
					// 0x00020004 gives a high word of 2, so the badge is drawn.
					if( (short)(PII.iOpt >> 16) > 0 ) //fusion 확인
					{
						GUI.Label( new Rect( 64, 225, 26, 26 ), "", "CIcon" );
					}
				}

				// The low 16 bits store the enchant level plus one, so a value of 1 shows no
				// badge. Example: a low word of 4 is drawn as "+3".
				if( ( PII.iOpt & 0xffff ) > 1 )
				{
					int EnhanceLevel = PII.iOpt & 0xffff;
					EnhanceLevel --;
					GUI.Label( new Rect( 29, 240, 25, 12 ), "+" + EnhanceLevel.ToString(), "EnchantLevel" );
				}
				
				GUI.color = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 28, 189,  64, 64 ), 
							new GUIContent( PII.icon ), 
							matSlotStyle, PII, true, true, InventoryManagerScript.sItemType.eItemType_General );
				
				if( localized.combine == eCombine.On )
				{
					if( (short)(PII.iOpt >> 16) > 0 ) //fusion 확인
					{
						GUI.Label( new Rect( 64, 225, 26, 26 ), "", "CIcon" );
					}
				}
						
				if( ( PII.iOpt & 0xffff ) > 1 )
				{
					int EnhanceLevel = PII.iOpt & 0xffff;
					EnhanceLevel --;
					// The EnchantLevel style comes from the inventory skin, so the skin is swapped
					// for this one label and then set back to skinCurSkin.
					GUI.skin = mInventoryManagerScript.FFGuiSkin;
					GUI.Label( new Rect( 29, 240, 25, 12 ), "+" + EnhanceLevel.ToString(), "EnchantLevel" );
					GUI.skin = skinCurSkin;
				}
			}

		} // if ( PII != null ) 
		else
		{
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.backgroundColor = new Color( 0.7f, 0.7f, 0.7f );
				mInventoryManagerScript.DragButton( new Rect( 28, 189,  64, 64 ), 
										new GUIContent( "" ), 
										mInventoryManagerScript.FFSlotEmpty, 
										new Models.PlayerInventoryItem( sItemType.ENCHANTMENT, 0, "",
												0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
										false, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.backgroundColor = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 28, 189,  64, 64 ), 
										new GUIContent( "" ), 
										mInventoryManagerScript.FFSlotEmpty, 
										new Models.PlayerInventoryItem( sItemType.ENCHANTMENT, 0, "",
												0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
										false, true, InventoryManagerScript.sItemType.eItemType_General );
			}
		}
		
		if( PII != null )
		{
			// The lock badge goes in the slot's top-right corner only when LockManager asks for
			// it; the dye badge is given the whole slot rect.
			if( LockManager.ShouldDrawBag( PII.SlotID ) )
			{
				LockManager.DrawBadgeBag( new Rect( 70, 191, 20, 20 ), PII.SlotID );
			}		
		}
		
		if( PII != null )
		{
			DyeManager.DrawBadgeBag( new Rect( 28, 189, 64, 64 ), PII.SlotID );
		}
		
		// Try to get the icon & draw the item
		Models.PlayerInventoryItem PIINeedMat1 = mInventoryManagerScript.PlayerInventoryList.Find( ( Models.PlayerInventoryItem P ) => P.iSlotType == sItemType.ENCHANTMENT_WPN_MATERIAL );
		if ( PIINeedMat1 != null )
		{
			GUIStyle matSlotStyle = mInventoryManagerScript.FFSlot;
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.color = new Color( 1, 1, 1, 0.5f );
				mInventoryManagerScript.DragButton( new Rect( 28, 302,  64, 64 ), 
								new GUIContent( PIINeedMat1.icon ), 
								matSlotStyle, PIINeedMat1, true, true, InventoryManagerScript.sItemType.eItemType_General );
					
				GUI.Label( new Rect( 33,307,64,64), PIINeedMat1.iOpt.ToString() );
				
				GUI.color = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 28, 302,  64, 64 ), 
								new GUIContent( PIINeedMat1.icon ), 
								matSlotStyle, PIINeedMat1, true, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.Label( new Rect( 33,307,64,64), PIINeedMat1.iOpt.ToString() );
			}

		}
		else
		{
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.backgroundColor = new Color( 0.7f, 0.7f, 0.7f );
				mInventoryManagerScript.DragButton( new Rect( 28, 302,  64, 64 ), 
							new GUIContent( "" ), 
							mInventoryManagerScript.FFSlotEmpty, 
							new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_WPN_MATERIAL, 0, "",
										0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
							false, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.backgroundColor = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 28, 302,  64, 64 ), 
							new GUIContent( "" ), 
							mInventoryManagerScript.FFSlotEmpty, 
							new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_WPN_MATERIAL, 0, "",
										0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
							false, true, InventoryManagerScript.sItemType.eItemType_General );
			}
		}
		
		// Try to get the icon & draw the item
		Models.PlayerInventoryItem PIINeedMat2 = mInventoryManagerScript.PlayerInventoryList.Find( ( Models.PlayerInventoryItem P ) => P.iSlotType == sItemType.ENCHANTMENT_ARMOR_MATERIAL );
		if ( PIINeedMat2 != null )
		{
			GUIStyle matSlotStyle = mInventoryManagerScript.FFSlot;
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.color = new Color( 1, 1, 1, 0.5f );
				mInventoryManagerScript.DragButton( new Rect( 273, 302,  64, 64 ), 
								new GUIContent( PIINeedMat2.icon ), 
								matSlotStyle, PIINeedMat2, true, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.Label( new Rect( 278,307,64,64), PIINeedMat2.iOpt.ToString() );
				GUI.color = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 273, 302,  64, 64 ), 
								new GUIContent( PIINeedMat2.icon ), 
								matSlotStyle, PIINeedMat2, true, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.Label( new Rect( 278,307,64,64), PIINeedMat2.iOpt.ToString() );
			}

		}
		else
		{
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.backgroundColor = new Color( 0.7f, 0.7f, 0.7f );
				mInventoryManagerScript.DragButton( new Rect( 273, 302,  64, 64 ), 
										new GUIContent( "" ), 
										mInventoryManagerScript.FFSlotEmpty, 
										new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_ARMOR_MATERIAL, 0, "",
												0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
										false, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.backgroundColor = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 273, 302,  64, 64 ), 
										new GUIContent( "" ), 
										mInventoryManagerScript.FFSlotEmpty, 
										new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_ARMOR_MATERIAL, 0, "",
												0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
										false, true, InventoryManagerScript.sItemType.eItemType_General );
			}
		}
		
		// Try to get the icon & draw the item
		Models.PlayerInventoryItem PIIHelp1 = mInventoryManagerScript.PlayerInventoryList.Find( ( Models.PlayerInventoryItem P ) => P.iSlotType == sItemType.ENCHANTMENT_BOOSTER1 );
		if ( PIIHelp1 != null )
		{
			GUIStyle matSlotStyle = mInventoryManagerScript.FFSlot;
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.color = new Color( 1, 1, 1, 0.5f );
				mInventoryManagerScript.DragButton( new Rect( 28, 425,  64, 64 ), 
								new GUIContent( PIIHelp1.icon ), 
								matSlotStyle, PIIHelp1, true, true, InventoryManagerScript.sItemType.eItemType_General );		
				GUI.color = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 28, 425,  64, 64 ), 
										new GUIContent( PIIHelp1.icon ), 
									matSlotStyle, PIIHelp1, true, true, InventoryManagerScript.sItemType.eItemType_General );
			}

		}
		else
		{
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.backgroundColor = new Color( 0.7f, 0.7f, 0.7f );
				mInventoryManagerScript.DragButton( new Rect( 28, 425,  64, 64 ), 
										new GUIContent( "" ), 
										mInventoryManagerScript.FFSlotEmpty, 
										new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_BOOSTER1, 0, "",
												0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
										false, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.backgroundColor = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 28, 425,  64, 64 ), 
										new GUIContent( "" ), 
										mInventoryManagerScript.FFSlotEmpty, 
										new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_BOOSTER1, 0, "",
												0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
										false, true, InventoryManagerScript.sItemType.eItemType_General );
			}
		}
		
		// Try to get the icon & draw the item
		Models.PlayerInventoryItem PIIHelp2 = mInventoryManagerScript.PlayerInventoryList.Find( ( Models.PlayerInventoryItem P ) => P.iSlotType == sItemType.ENCHANTMENT_BOOSTER2 );
		if ( PIIHelp2 != null )
		{
			// Each frame a second helper is present, the boost rate is copied from its table
			// parameter. It is reset to 0 only in the idle empty-slot branch below, so during a
			// drag over an empty slot the previous rate is kept.
			enchantmode.fEnchantBoostRate = (float) PIIHelp2.iTableData.m_iParam1;
			
			GUIStyle matSlotStyle = mInventoryManagerScript.FFSlot;
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.color = new Color( 1, 1, 1, 0.5f );
				mInventoryManagerScript.DragButton( new Rect( 273, 425,  64, 64 ), 
										new GUIContent( PIIHelp2.icon ), 
										matSlotStyle, PIIHelp2, true, true, 
										InventoryManagerScript.sItemType.eItemType_General );		
				GUI.color = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 273, 425,  64, 64 ), 
										new GUIContent( PIIHelp2.icon ), 
										matSlotStyle, PIIHelp2, true, true, 
										InventoryManagerScript.sItemType.eItemType_General );
			}

		}
		else
		{
			if ( mInventoryManagerScript.mDraggedControlID > 0 )
			{
				GUI.backgroundColor = new Color( 0.7f, 0.7f, 0.7f );
				mInventoryManagerScript.DragButton( new Rect( 273, 425,  64, 64 ), 
											new GUIContent( "" ), 
											mInventoryManagerScript.FFSlotEmpty, 
											new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_BOOSTER2, 
											0, "",
											0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
											false, true, InventoryManagerScript.sItemType.eItemType_General );
				GUI.backgroundColor = new Color( 1, 1, 1 );
			}
			else
			{	
				mInventoryManagerScript.DragButton( new Rect( 273, 425,  64, 64 ), 
			new GUIContent( "" ), mInventoryManagerScript.FFSlotEmpty, 
			new Models.PlayerInventoryItem( sItemType.ENCHANTMENT_BOOSTER2,
			0, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand ),
			false, true, InventoryManagerScript.sItemType.eItemType_General );
				enchantmode.fEnchantBoostRate = 0f;
			}
		}
				
		// Below this point only labels and covers are drawn; the slots above remain interactive
		// whatever state is shown here.
		if( enchantmode.bItemAttached )
		{
			if(enchantmode.iEnchantItemError == 0) // 인첸트 되는 아이템  0: 에러없음 1: 강화최대치 2: 강화 불가
			{
				GUI.Label(new Rect( 100, 192, 100, 60 ), strEnchantItemName, "Jeff8LightBlueLeft" );
				GUI.Label(new Rect( 100, 219, 380, 40 ), strEnchantItemDesc, "Cha10SkyBlue" );
				GUI.Label( new Rect( 100, 545, 143, 20 ), strChance, "Cha12YellowRight" );
				GUI.Label( new Rect( 365, 545, 112, 20 ), (iTaros).ToString(), "Cha12YellowRight" );

				// A needed ID of 0 means this enchant takes no weapon material, so the slot is
				// crossed out with a dimmed X mark.
				if(enchantmode.iWpnMaterialNeededID == 0)
				{			
					GUI.color = new Color( 0.3f, 0.3f, 0.3f );
					GUI.DrawTexture(new Rect( 29, 303, 62, 62 ), texXMark );
					GUI.color = new Color( 1f, 1f, 1f );
				}
				else
				{
					// A material that is needed but not yet attached is drawn as a dim ghost icon
					// with its name, and the required count appears in large text over the slot.
					if(enchantmode.bWpnRawItemAttached )
					{ 
						if( enchantmode.iWpnRawItemError == 0)
						{
							GUI.Label( new Rect( 100, 304, 100, 60 ), strWpnRawItemName, "Jeff8LightBlueLeft" );
							GUI.Label( new Rect( 100, 331, 130, 40 ), strWpnRawItemDesc, "Cha10SkyBlue" );
						}
						else
						{
							// An attached material with a nonzero error is hidden under a cover
							// that tells the player the amount is not enough.
							GUI.Label( new Rect( 95, 300, 147, 68 ), "", "RawCover2"  );
							GUI.Label( new Rect( 115, 326, 120, 37 ), TextManager.GetStr( "Item is not enough. Please check again." ), "Cha10Blue"  );
						}
					}
					else
					{		
						GUI.color = new Color( 0.3f, 0.3f, 0.3f );
						if(texWpnRawItem)
						{
							GUI.DrawTexture( new Rect( 28, 302,  64, 64 ), texWpnRawItem );
						}
							
						GUI.Label( new Rect( 100, 304, 100, 60 ), strWpnRawItemName, "Jeff8LightBlueLeft" );
						GUI.Label( new Rect( 100, 331, 130, 40 ), strWpnRawItemDesc, "Cha10SkyBlue" );
						GUI.color = new Color( 1f, 1f, 1f );
						GUI.Label( new Rect( 28, 302, 64, 64 ), enchantmode.iWpnMaterialNeededNum.ToString(), "Jeff40LightBlue" );	
					}	
				}
				
				// The armor material column repeats the weapon material rules in the right-hand
				// slot at x 273.
				if(enchantmode.iArmorMaterialNeededID == 0)
				{		
					GUI.color = new Color( 0.3f, 0.3f, 0.3f );
					GUI.DrawTexture( new Rect( 274, 303,  62, 62 ), texXMark );
					GUI.color = new Color( 1f, 1f, 1f );
				}
				else
				{
					if(enchantmode.bArmorRawItemAttached )
					{ 
						if( enchantmode.iArmorRawItemError == 0)
						{
							GUI.Label( new Rect( 345, 304, 100, 60 ), strArmorRawItemName, "Jeff8LightBlueLeft" );				
							GUI.Label( new Rect( 345, 331, 130, 40 ), strArmorRawItemDesc, "Cha10SkyBlue" );
						}
						else
						{
							GUI.Label( new Rect( 340, 300, 147, 68 ), "", "RawCover2"  );
							GUI.Label( new Rect( 365, 326, 120, 37 ), TextManager.GetStr( "Item is not enough. Please check again." ), "Cha10Blue"  );
						}
					}
					else
					{	
						GUI.color = new Color( 0.3f, 0.3f, 0.3f );
						if(texArmorRawItem)
						{
							GUI.DrawTexture( new Rect( 273, 302,  64, 64 ), texArmorRawItem );
						}				
						GUI.Label( new Rect( 345, 304, 100, 60 ), strArmorRawItemName, "Jeff8LightBlueLeft" );				
						GUI.Label( new Rect( 345, 331, 130, 40 ), strArmorRawItemDesc, "Cha10SkyBlue" );
						GUI.color = new Color( 1f, 1f, 1f );
						GUI.Label( new Rect( 273, 302, 64, 64 ), enchantmode.iArmorMaterialNeededNum.ToString(), "Jeff40LightBlue" );	
					}	
				}		
					
				// Helper items only change how this panel looks; the enchant-button logic below
				// never checks them.
				if(enchantmode.bHelpItem1Attached)
				{
					GUI.Label(new Rect( 100, 427, 100, 60 ), strHelpItemName1, "Jeff8LightBlueLeft" );
					GUI.Label(new Rect( 100, 451, 130, 40 ), strHelpItemDesc1, "Cha10SkyBlue" );
				}
				else
				{			
					GUI.color = new Color( 0.3f, 0.3f, 0.3f );
					if(texHelpItem1)
					{
						GUI.DrawTexture( new Rect( 28, 425,  64, 64 ), texHelpItem1 );
					}
					GUI.Label(new Rect( 100, 427, 100, 60 ), strHelpItemName1, "Jeff8LightBlueLeft" );
					GUI.Label(new Rect( 100, 451, 130, 40 ), strHelpItemDesc1, "Cha10SkyBlue" );
					GUI.color = new Color( 1f, 1f, 1f );
				}
				
				if(enchantmode.bHelpItem2Attached)
				{
					GUI.Label(new Rect( 345, 427, 100, 60 ), strHelpItemName2, "Jeff8LightBlueLeft" );
					GUI.Label(new Rect( 345, 451, 130, 40 ), strHelpItemDesc2, "Cha10SkyBlue" );
				}
				else
				{
					GUI.color = new Color( 0.3f, 0.3f, 0.3f );
					if(texHelpItem2)
					{
						GUI.DrawTexture( new Rect( 273, 425,  64, 64 ), texHelpItem2 );
					}
					GUI.Label(new Rect( 345, 427, 100, 60 ), strHelpItemName2, "Jeff8LightBlueLeft" );
					GUI.Label(new Rect( 345, 451, 130, 40 ), strHelpItemDesc2, "Cha10SkyBlue" );
					GUI.color = new Color( 1f, 1f, 1f );
				}
			}
			else
			{				
				// For any nonzero item error, the item row shows a warning and the whole lower
				// panel is covered, as if no item were selected.
				GUI.Label( new Rect( 100, 190, 385, 68 ), "", "ItemCover"  );
				GUI.Label( new Rect( 142, 200, 325, 46 ), TextManager.GetStr( "Warning%sThis item cannot be enchanted.","\n" ), "Char12Blue"  );

				//그 외 아이템 아이템 정보창 비워버림.
				GUI.Label( new Rect( 16, 266, 479, 237 ), "", "RawCover"  );
				GUI.Label( new Rect( 115, 384, 280, 20 ), TextManager.GetStr( "Please Select Item to Enchant First." ), "Char12Blue"  );
			}
		}
		else
		{
			//아무것도 없을 때...
			GUI.Label( new Rect( 16, 266, 479, 237 ), "", "RawCover"  );
			GUI.Label( new Rect( 115, 384, 280, 20 ), TextManager.GetStr( "Please Select Item to Enchant First." ), "Char12Blue"  );
		}
		
		// Try to create preview button
		if ( enchantmode.bItemAttached && enchantmode.iEnchantItemError == 0 ) 
		{
			if ( GUI.Button( new Rect( 24, 585, 142, 24 ), TextManager.GetStr( "PREVIEW" ) ) )
			{
				enchantmode.Preview(  );
			}
		}
		else
		{
			bool oldEnable = GUI.enabled;
			GUI.enabled=false;
			GUI.Button( new Rect( 24, 585, 142, 24 ), TextManager.GetStr( "PREVIEW" ) );
			GUI.enabled=oldEnable;
		}

		// CLEAR is enabled when any one of the five slots reports an attached item, helpers
		// included.
		if ( enchantmode.bItemAttached || enchantmode.bWpnRawItemAttached || enchantmode.bArmorRawItemAttached 
			|| enchantmode.bHelpItem1Attached || enchantmode.bHelpItem2Attached  ) 
		{
			if ( GUI.Button( new Rect( 185, 585, 142, 24 ), TextManager.GetStr( "CLEAR" ) ) )
			{
				enchantmode.ClearAll( 0 );
			}
		}
		else
		{
			bool oldEnable = GUI.enabled;
			GUI.enabled=false;
			GUI.Button( new Rect( 185, 585, 142, 24 ), TextManager.GetStr( "CLEAR" ) );
			GUI.enabled=oldEnable;
		}

		// The button starts enabled and each failed rule turns it off. Example: item attached with
		// error 0, weapon material needed and attached with no error, armor ID 0: enabled. If the
		// armor material is needed but not attached: disabled.
		bool bEnchantEnable = true; 
		if(enchantmode.bItemAttached)
		{	
			if(enchantmode.iEnchantItemError == 0)
			{			
				if( enchantmode.iWpnMaterialNeededID > 0 )
				{
					if(enchantmode.bWpnRawItemAttached)
					{
						if(enchantmode.iWpnRawItemError != 0)
						{
							bEnchantEnable = false;
						} 
					}
					else
					{
						bEnchantEnable = false;
					}
				}
						
				if( enchantmode.iArmorMaterialNeededID > 0)
				{
					if(enchantmode.bArmorRawItemAttached)
					{
						if(enchantmode.iArmorRawItemError != 0)
						{
							bEnchantEnable = false;
						} 
					}
					else
					{
						bEnchantEnable = false;
					}
				}
			}
			else
				bEnchantEnable = false;			
		}
		else
		{
			bEnchantEnable = false;
		}

		// If cnMissionManager.Instance() returns null, this gate is skipped entirely; the gate
		// only applies while both missions are still uncleared.
		bool firstEnchantGateActive = false;
		cnMissionManager enchantGateMissionMgr = cnMissionManager.Instance();
		if( enchantGateMissionMgr != null &&
		   !enchantGateMissionMgr.IsMissionCleared( FIRST_ENCHANT_INTRO_MISSION ) &&
		   !enchantGateMissionMgr.IsMissionCleared( FIRST_ENCHANT_DO_MISSION ) )
		{
			bEnchantEnable = false;
			firstEnchantGateActive = true;
		}
		
		if( firstEnchantGateActive )
		{
			Color oldColor = GUI.color;
			GUI.color = new Color( 1.0f, 0.45f, 0.45f );
			// Both red notices use the same rect, so when both are active the tutorial notice is
			// drawn over this one.
			GUI.Label( new Rect( 24, 560, 463, 22 ), 
				TextManager.GetStr( "Complete 'First Enchantment I' to unlock enchanting." ), "Cha12Yellow" );
			GUI.color = oldColor;
		}

		bool firstEnchantActive = false;
		cnMissionManager enchantMissionMgr = cnMissionManager.Instance();
		// During the tutorial task only item ID 328 at enchant level 3 or lower is allowed. The
		// level is the low word minus one; for example, a low word of 5 gives level 4, which is
		// blocked. The notice only appears when an item is actually in the slot.
		if( enchantMissionMgr != null && enchantMissionMgr.IsTaskActive( ENCHANT_TUTORIAL_TASK ) )
		{
			int currentEnchantLevel = PII != null ? ( PII.iOpt & 0xffff ) - 1 : 0;
			if( PII == null || PII.iID != 328 || currentEnchantLevel > 3 )
			{
				bEnchantEnable = false;
				firstEnchantActive = PII != null;
			}
		}
		
		if( firstEnchantActive )
		{
			Color oldColor = GUI.color;
			GUI.color = new Color( 1.0f, 0.45f, 0.45f );
			GUI.Label( new Rect( 24, 560, 463, 22 ),
				TextManager.GetStr( "Finish the First Enchantment mission first." ), "Cha12Yellow" );
			GUI.color = oldColor;
		}

		if(bEnchantEnable)
		{
			if ( GUI.Button( new Rect( 345, 585, 142, 24 ), TextManager.GetStr( "ENCHANT" ) ) )
			{
				enchantmode.EnchantReady();
			}
		}
		else
		{
			bool oldEnable = GUI.enabled;
			GUI.enabled=false;
			GUI.Button( new Rect( 345, 585, 142, 24 ), TextManager.GetStr( "ENCHANT" ) );
			GUI.enabled=oldEnable;
		}

		// UpdateRate runs every frame after the buttons, whatever the slot state or gates.
		enchantmode.UpdateRate();

		cnMissionManager guideMissionMgr = cnMissionManager.Instance();
		// Arrow priority is: the item slot until a valid item is attached, then the weapon
		// material slot if it is needed and empty, then the enchant button. The armor material
		// slot never gets the arrow.
		if( guideMissionMgr != null && guideMissionMgr.IsTaskActive( ENCHANT_TUTORIAL_TASK ) )
		{
			if( !enchantmode.bItemAttached || enchantmode.iEnchantItemError != 0 )
			{
				DrawGuideArrow( new Rect( 28, 189, 64, 64 ) );
			}
			else if( enchantmode.iWpnMaterialNeededID > 0 && !enchantmode.bWpnRawItemAttached )
			{
				DrawGuideArrow( new Rect( 28, 302, 64, 64 ) );
			}
			else
			{
				DrawGuideArrow( new Rect( 345, 585, 142, 24 ) );
			}
		}
		// End group
		GUI.EndGroup();
	}	
	
	/// <summary>
	/// GUI.enabled is forced on so CANCEL works even when OnGUI disabled the main window; depth 6
	/// keeps this panel above it.
	/// </summary>
	void DoEnchantWaiting()
	{
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.Center );
		bool oldEnabled = GUI.enabled;
		GUI.enabled = true;
		GUI.depth = 6;
		
		Color tempColor = Color.white;
		tempColor.a = 0.75f;
		GUI.color = tempColor;
		// A full-screen black shade at 75% alpha dims the window underneath before the 434x435
		// waiting panel is centered.
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), texBlackShade );
		
		GUI.color = Color.white;
		GUI.BeginGroup(new Rect( ( Screen.width - 434 ) * 0.5f, ( Screen.height - 435 ) * 0.5f, 434, 435), "", "EnchantWaiting" );
		
		Rect rtProgress = new Rect( 12, 386, 414, 13 );
		// The bar grows with fEnchantTimer over two seconds. Example: a timer of 1.0 gives a width
		// of 414*0.5 = 207, and 2.0 gives the full 414.
		rtProgress.width *= enchantmode.fEnchantTimer / 2.0f;
		GUI.DrawTexture( rtProgress, texEchantWaitingProgress );
		GUI.color = Color.black;
		GUI.Label(new Rect( 25, 20, 170, 22 ), TextManager.GetStr( "Enchanting...." ), "Cha12Yellow" );
		GUI.color = Color.white;
		
		AvatarUtil.DrawCamera( new Rect( 18, 69, 403, 288 ), enchantmode.cNPC2, GlobalUIScaler.GUIAnchor.Center );
		
		if ( GUI.Button( new Rect( 146, 402, 142, 24 ), TextManager.GetStr( "CANCEL" ) ) )
			enchantmode.CancelEnchantWaiting();
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// The success panel is centered at 352x550 over the same shade. It reads the enchanted item's
	/// details from enchantmode.EnchantItemInfo and restores GUI.enabled when done.
	/// </summary>
	void DoEnchantSucc()
	{
		Cached.GlobalUIScaler.ApplyUIScale( GlobalUIScaler.GUIAnchor.Center );
		bool oldEnabled = GUI.enabled;
		GUI.enabled = true;
		GUI.depth = 6;
		
		if( curSkin == null )
		{
			curSkin = GUI.skin;
		}
		
		Color tempColor = Color.white;
		tempColor.a = 0.75f;
		GUI.color = tempColor;
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), 
			texBlackShade );
		GUI.color = Color.white;
		
		GUI.BeginGroup(new Rect( ( Screen.width - 352) * 0.5f, ( Screen.height - 550 ) * 0.5f, 352, 550), "", "CombiSucc" );
		
		// Draw success icon
		GUI.Label( new Rect( 10, 15, 64, 64 ), enchantSuccIcon );
		
		GUI.Label( new Rect( 80, 15, 98, 18 ), TextManager.GetStr( "HOORAY!" ), "Jeff12SkyBlue" );
		GUI.Label( new Rect( 80, 28, 250, 36 ), 
			TextManager.GetStr( "Enchant was a success! Your new item is ready and piping hot." ), "Cha10LightBlueLeft" );
		
		// Draw Item
		GUI.DrawTexture( new Rect( 38, 102, 60, 60 ), texEnchantItem );
		// The level badge uses the EnchantLevel style from the globally cached inventory script's
		// skin, then switches back to the skin captured in curSkin.
		GUI.skin = Cached.InventoryManagerScript.FFGuiSkin;
		GUI.Label(new Rect(38, 152, 25, 12 ), "+" + iEnchantLevel.ToString(), "EnchantLevel" );
		GUI.skin = curSkin;
		GUI.Label( new Rect( 106, 101, 201, 25 ), enchantmode.EnchantItemInfo.Name, "Jeff8LightBlueLeft" );
		GUI.color = Color.yellow;
		GUI.Label( new Rect( 106, 138, 81, 14 ), TextManager.GetStr( "LEVEL " ) + enchantmode.EnchantItemInfo.iLevel.ToString(), "Jeff8LightBlueLeft" );
		GUI.color = Color.white;
		
		GUI.Label( new Rect( 32, 180, 285, 40 ), 
					enchantmode.EnchantItemInfo.Description, "Cha10SkyBlue" );
		
		
		// Draw Stats
		GUI.color = clrStatSingle;
		// The three rating numbers are drawn side by side, each in its own configured color,
		// followed by a reset to white.
		GUI.Label( new Rect( 58, 305, 59, 14 ), enchantmode.EnchantItemInfo.iPointRat.ToString(), "Jeff8LightBlue" );
		GUI.color = Color.white;
		
		GUI.color = clrStatMulti;
		GUI.Label( new Rect( 146, 305, 59, 14 ), enchantmode.EnchantItemInfo.iGroupRat.ToString(), "Jeff8LightBlue" );
		GUI.color = Color.white;
		
		GUI.color = clrStatDefense;
		GUI.Label( new Rect( 236, 305, 59, 14 ), enchantmode.EnchantItemInfo.iDefenseRat.ToString(), "Jeff8LightBlue" );
		GUI.color = Color.white;
		
		// The left column holds localized captions; the right column holds the matching item
		// values in the light-blue style.
		GUI.Label( new Rect(127,348,27,14), TextManager.GetStr("Type"), "Cha10SkyBlue" );
		GUI.Label( new Rect(120,368,34,14), TextManager.GetStr("Range"), "Cha10SkyBlue" );
		GUI.Label( new Rect(122,389,32,14), TextManager.GetStr("Rarity"), "Cha10SkyBlue" );
		GUI.Label( new Rect(66,408,88,14), TextManager.GetStr("Trade Availability"), "Cha10SkyBlue" );
		GUI.color = new Color(204,255,255);
		GUI.Label( new Rect(168,348,115,14), enchantmode.EnchantItemInfo.TypeName, "Cha10LightBlue" );
		GUI.Label( new Rect(168,368,115,14), enchantmode.EnchantItemInfo.RateOfFire, "Cha10LightBlue" );	
		GUI.Label( new Rect(168,388,115,14), enchantmode.EnchantItemInfo.Rarity, "Cha10LightBlue" );	
		GUI.Label( new Rect(168,408,115,14), enchantmode.EnchantItemInfo.Trade, "Cha10LightBlue" );	
		GUI.color = Color.white;
		
		// Draw button
		if ( GUI.Button( new Rect( 70, 478, 210, 25 ), TextManager.GetStr( "ENCHANT MORE ITEMS" ) ) )
			enchantmode.EnchantMoreItem();
		
		if ( GUI.Button( new Rect( 70, 513, 210, 25 ), TextManager.GetStr( "GO TO MY STUFF" ) ) )
			enchantmode.GoToMyStuff();

		GUI.EndGroup();
		
		// Restores the enabled state that OnGUI had set before this overlay forced it on.
		GUI.enabled = oldEnabled;
	}
}
