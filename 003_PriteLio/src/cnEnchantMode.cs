/*
 * Runs an NPC enchanting screen and a disassembly variant of it. It tracks which enchant, material
 * and help slots hold items, fills the enchant panel from item tables, and sends enchant, delete
 * and disassemble request packets. Outside events arrive through ReceiveEvent, which dispatches on
 * the event's function number into a delegate table built in Awake. An enchant passes through
 * ReceiveEnchant, EnchantReady (protection prompt), EnchantReadyConfirm (currency check),
 * EnchantConfirmed (starts a two-second wait run by Update), Enchant (sends the packet) and
 * finally ReceivePacket, which applies the server's reply. The bSend flag, mirrored into three
 * panels, marks a request in flight, and CloseDlg refuses to leave while it is set.
 */
using System.Linq;
using PriteLio.DissasemblerGui;
using CustomXDT.Tables;
using Helpers;
using Models;
using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Keeps one live instance: Awake assigns Instance the first time and destroys the GameObject of
/// any later copy, after that copy has already run its own setup.
/// </summary>
public class cnEnchantMode : MonoBehaviour {
	public static cnEnchantMode Instance { get; private set; }
	
	/// <summary>
	/// Height of the second render camera just after Awake copies it from the vendor camera;
	/// StopEnchantAnimation puts it back after Update lowers it by 0.1 during the hammer animation.
	/// </summary>
	private float ogWCamHeight;
	/// <summary>
	/// Assigned in Awake from cNPC2, and only when a Panel_Vendor exists in the scene.
	/// </summary>
	private cnCharRenderCamera secondCharRenderCamera;
	
	/// <summary>
	/// Makes sure the hammer animation and camera drop start only once per wait;
	/// StopEnchantAnimation clears it again.
	/// </summary>
	bool	npcPlay = false;
	NpcAnimation	npcAnim;

	/// <summary>
	/// Item-table item type that FindBagProtection also accepts as a protection item, besides an
	/// exact match on iHelpItemID1.
	/// </summary>
	private const int PROTECTION_ITEM_TYPE = 101;
	/// <summary>
	/// IsUnprotectedAttempt compares this with the enchant level minus one. A level of 7 gives 6,
	/// which is not below 6, so the protection prompt appears; a level of 6 gives 5 and skips it.
	/// </summary>
	private const int PROTECTION_REMINDER_LEVEL = 6;
	
	/// <summary>
	/// Item IDs in the help slots at the moment Enchant sent its packet. RestageAfterEnchant moves
	/// bag items with these IDs back into the help slots; 0 means the slot was empty.
	/// </summary>
	int iRestageHelpID1;
	int iRestageHelpID2;
	
	/// <summary>
	/// Each value is an index into arrayCallFunc, so the order here must match the assignments in
	/// Awake; Max only sizes the array.
	/// </summary>
	public enum FuncType { InitEnchantMode, ReceivePacket, ReceiveEvent, SetItemAttached, GetWpnRawInfo, GetArmorRawInfo,
						   GetEnchantItemAttached, GetHelpItemInfo, Enchant, InitDisassembleMode, Max }
	public delegate	void ManagerFunc(CnEvent myEvent);
	/// <summary>
	/// Filled in Awake, with one handler for every FuncType below Max; ReceiveEvent indexes it
	/// directly with the event's ElementFuncNumber.
	/// </summary>
	ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
 
 
	public delegate void delScroll(float fVal);
 
	public delScroll pDelScroll;
 
	priteLioEnchant	panelEnchant;
	Panel_PCStuffScript		panelInven;
	Panel_Equip		panelEquip;
	
	public GameObject mInventoryManager = null;
	
	InventoryManagerScript mInventoryManagerScript;
	
	/// <summary>
	/// True while a request packet awaits its reply, or while an enchant is counting down. Change
	/// it only through Send so the panels stay in step.
	/// </summary>
	bool	bSend = false;
	
	/// <summary>
	/// Cursor lock state saved on entering either mode; Exit restores it.
	/// </summary>
	bool	bOldLockCursor = false;
	
	/// <summary>
	/// Bag slot of the item chosen in DeleteItem, held until the player confirms in DeleteItemOk;
	/// iHammerItem plays the same role for HammerItem and HammerItemOk.
	/// </summary>
	int		iDeleteItem;
	int		iHammerItem;
	
	/// <summary>
	/// Starting values only; ReceiveSetItemAttached replaces both with 155 and 160 whenever an item
	/// enters the enchant slot.
	/// </summary>
	public int		iHelpItemID1 = 141;
	public int		iHelpItemID2 = 142;
	
	public Texture	backFillImage;
	
	public Camera	cNPC;
	public Camera	cNPC2;
	
	/// <summary>
	/// These attach flags are written by ReceiveSetItemAttached and cleared by Exit and
	/// RestageAfterEnchant; ClearAll reads them to decide which slots to detach.
	/// </summary>
	public bool	bItemAttached = false;
	
	public bool	bWpnRawItemAttached = false;
	public bool	bArmorRawItemAttached = false;
	
	public bool	bHelpItem1Attached = false;
	public bool	bHelpItem2Attached = false;
	
	/// <summary>
	/// Set by EnchantConfirmed. Update adds frame time to fEnchantTimer and sends the enchant once
	/// more than two seconds have passed.
	/// </summary>
	public bool bEnchantWaiting = false;
	public float fEnchantTimer = 0;
	
	/// <summary>
	/// Material IDs and counts come from the enchant group of the item in the enchant slot. All
	/// four are zero after the enchant slot is emptied.
	/// </summary>
	public int	iWpnMaterialNeededID;
	public int	iArmorMaterialNeededID;
	
	public int	iWpnMaterialNeededNum;
	public int	iArmorMaterialNeededNum;
	
	/// <summary>
	/// An error value of 1 flags a problem and 0 clears it. The enchant-item error is 1 when the
	/// table entry's m_iCashAble is above zero; a raw-item error is 1 when the slotted item's iOpt
	/// is below the needed count.
	/// </summary>
	public int	iEnchantItemError = 0;
	public int	iWpnRawItemError = 0;
	public int	iArmorRawItemError = 0;
	
	/// <summary>
	/// Set on a successful reply; EnchantMoreItem and GoToMyStuff clear it.
	/// </summary>
	public bool	bEnchantSucc;
	
	/// <summary>
	/// The base rate is the condition table's Probability; UpdateRate raises it by the boost taken
	/// as a percentage of itself.
	/// </summary>
	public float fEnchantBaseRate = 0;
	public float fEnchantBoostRate = 0;
	
	/// <summary>
	/// True between InitDisassembleMode and CloseDisassembleGui; it decides whether closing the
	/// disassembler GUI also closes this dialog.
	/// </summary>
	public bool bDisassembleMode;
	
	/// <summary>
	/// Filled with the enchanted item's type, ID and option value after a successful enchant.
	/// </summary>
	public cnItemDisplayInfo EnchantItemInfo = new cnItemDisplayInfo();
	
	/// <summary>
	/// Builds the dispatch table, collects the three panels from this GameObject, gets the
	/// inventory manager, and sets the render cameras to match the vendor panel's NPC camera.
	/// </summary>
	void	Awake()
	{
 		arrayCallFunc[(int)FuncType.ReceivePacket] = ReceivePacket;
		arrayCallFunc[(int)FuncType.InitEnchantMode] = InitEnchantMode;
		arrayCallFunc[(int)FuncType.ReceiveEvent] = ReceiveEvent;
		arrayCallFunc[(int)FuncType.SetItemAttached] = ReceiveSetItemAttached;
		arrayCallFunc[(int)FuncType.GetWpnRawInfo] = ReceiveGetWpnRawInfo;
		arrayCallFunc[(int)FuncType.GetArmorRawInfo] = ReceiveGetArmorRawInfo;
		arrayCallFunc[(int)FuncType.GetEnchantItemAttached] = ReceiveGetEnchantItemAttached;
		arrayCallFunc[(int)FuncType.GetHelpItemInfo] = ReceiveGetHelpItemInfo;
		arrayCallFunc[(int)FuncType.Enchant] = ReceiveEnchant;
		arrayCallFunc[(int)FuncType.InitDisassembleMode] = InitDisassembleMode;
		
		// The enchant, inventory and equip panels must sit on this same GameObject; later code
		// uses them without null checks, except panelEnchant in the disassembly paths.
		panelEnchant = GetComponent(typeof(priteLioEnchant)) as priteLioEnchant;
		panelInven = GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript;
		panelEquip = GetComponent(typeof(Panel_Equip)) as Panel_Equip;
		
		mInventoryManager = GlobalManager.GetManager(11);
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
		
		Panel_Vendor	pVendorPanel = FindObjectOfType(typeof(Panel_Vendor)) as Panel_Vendor;
		
		if(pVendorPanel)
		{
			// Both NPC cameras take the vendor camera's height and 1.6 times its distance; a
			// vendor distance of 5 becomes 8.
			cnCharRenderCamera	c1 = cNPC.GetComponent(typeof(cnCharRenderCamera)) as cnCharRenderCamera;
			cnCharRenderCamera	c2 = pVendorPanel.cNPC.GetComponent(typeof(cnCharRenderCamera)) as cnCharRenderCamera;
			
			c1.fHeight = c2.fHeight;
			c1.Distance = c2.Distance*1.6f;
			
			secondCharRenderCamera = cNPC2.GetComponent(typeof(cnCharRenderCamera)) as cnCharRenderCamera;
			
			secondCharRenderCamera.fHeight = c2.fHeight;
			secondCharRenderCamera.Distance = (c2.Distance*1.6f);

			// Recorded only after the copy above, so the restore in StopEnchantAnimation returns
			// to the vendor-matched height.
			ogWCamHeight = secondCharRenderCamera.fHeight;
		}
		else
			Logger.LogError("Panel_Vendor not found!");
		
		// Runs after all setup, so a duplicate also configures its cameras before it is destroyed.
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Opens the enchant screen. It shows the inventory on tab 0 and the equip window, sends input
	/// to the player status element, unlocks the cursor, clears any in-flight flag, and puts the
	/// talking NPC on both cameras.
	/// </summary>
	public void	InitEnchantMode(CnEvent myEvent)
	{
		SoundUtil.PlayUIModeSound();
		
		panelInven.ActiveInventoryTab = 0;
		panelInven.ShowWindow();
		panelEquip.ShowWindow();
		
		CnEvent send = new CnEvent((int)CnEvent.EventType.UI_ListenInput, 0);
		CnEvent.SendEvent(send, (int)cnUIElementType.ePlayerStatus);

		// Saved before unlocking so Exit can put back whatever lock state the game had.
		bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
		
		Send(false);
		
		// Loaded only on the first entry; after that the texture kept in the field is reused by
		// OnGUI.
		if(backFillImage == null)
		{
			backFillImage	= AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
		}
		
		NpcIconMode pNpcIconMode = FindObjectOfType(typeof(NpcIconMode)) as NpcIconMode;

		// Unity's SendMessage calls a method named SetAvatar on the camera's components, passing
		// the NPC transform.
		cNPC.SendMessage("SetAvatar", pNpcIconMode.pTarget);
		cNPC2.SendMessage("SetAvatar", pNpcIconMode.pTarget);
		
		cnFirstUseSysManager.CheckCondition(ComeOnCondition.RECIPE_ENCHANT_MAIN);
	}
	
	/// <summary>
	/// Opens the disassembly screen. It repeats the enchant setup, but disables the enchant panel,
	/// sends input to the disassemble element, sets only the first camera's avatar and only when a
	/// target exists, and shows the DissasemblerGui.
	/// </summary>
	public void InitDisassembleMode(CnEvent myEvent)
	{
		// Set first so CloseDisassembleGui and OnDisassemblerGuiClosed treat this session as
		// disassembly.
		bDisassembleMode = true;
		
		if (panelEnchant != null)
			panelEnchant.enabled = false;

		SoundUtil.PlayUIModeSound();
		
		panelInven.ActiveInventoryTab = 0;
		panelInven.ShowWindow();
		panelEquip.ShowWindow();
		
		var send = new CnEvent((int)CnEvent.EventType.UI_ListenInput, 0);
		CnEvent.SendEvent(send, (int)cnUIElementType.eDisassemble);

		bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
		
		Send(false);
		
		if(backFillImage == null)
		{
			backFillImage	= AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
		}
		
		NpcIconMode pNpcIconMode = FindObjectOfType(typeof(NpcIconMode)) as NpcIconMode;
		if (pNpcIconMode != null && pNpcIconMode.pTarget != null)
			cNPC.SendMessage("SetAvatar", pNpcIconMode.pTarget);

		var gui = GuiHelper.GetGUI<DissasemblerGui>();
		if (gui != null)
			GuiHelper.ShowGUI(gui, true);
		else
			Logger.LogError("InitDisassembleMode() DissasemblerGui == null");

		cnFirstUseSysManager.CheckCondition(ComeOnCondition.RECIPE_DISASSEMBLE);
	}
	
	public priteLioEnchant	PanelEnchant
	{
		get { return panelEnchant; }
	}

	/// <summary>
	/// Outside disassembly mode this does nothing. Inside it, CloseDlg can still refuse while a
	/// disassemble request is pending.
	/// </summary>
	public void OnDisassemblerGuiClosed()
	{
		if (!bDisassembleMode)
			return;
		
		CloseDlg();
	}

	/// <summary>
	/// Reverses InitDisassembleMode. Exit calls it on every exit, and the early return keeps
	/// enchant-mode exits from clearing break slots or touching the GUI.
	/// </summary>
	void CloseDisassembleGui()
	{
		if (!bDisassembleMode)
			return;
		
		bDisassembleMode = false;
		
		if (mInventoryManagerScript != null)
			mInventoryManagerScript.ClearBreakSlots();
		
		if (panelEnchant != null)
			panelEnchant.enabled = true;
		
		var gui = GuiHelper.GetGUI<DissasemblerGui>();
		// Hides the GUI only if it still exists and is active, so a GUI that closed itself is not
		// hidden twice.
		if (gui != null && gui.GameObject != null && gui.GameObject.active)
			GuiHelper.ShowGUI(gui, false);
	}

	/// <summary>
	/// While an enchant is waiting, the first frame that finds an NPC target lowers the second
	/// camera by 0.1 and starts the looping hammer animation. Once the timer passes two seconds it
	/// sends the enchant and stops the animation.
	/// </summary>
	void	Update()
	{
		if (bEnchantWaiting)
		{
			Transform npc = NpcIconMode.Instance().pTarget;
			
			if( npc != null && npcPlay == false)
			{
				secondCharRenderCamera.fHeight -= 0.1f;
			npcAnim = npc.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
			npcAnim.PlayTemporaryAnimation("m_npc_hammer_02",0.2f,true);
				npcPlay = true;
			}
			
			fEnchantTimer += Time.deltaTime;
			
			if (fEnchantTimer > 2)
			{
				// Cleared before calling Enchant so the next frame does not send a second request.
				// The timer is not reset here; EnchantConfirmed resets it at the start of each
				// wait.
				bEnchantWaiting = false;
				Enchant();
				
				StopEnchantAnimation();
			}
		}
	}
	
	/// <summary>
	/// Only acts during the countdown. It clears bSend because EnchantConfirmed set it and no
	/// packet has gone out yet.
	/// </summary>
	public void CancelEnchantWaiting()
	{
		if(!bEnchantWaiting) return;
		bEnchantWaiting = false;
		fEnchantTimer = 0;
		
		StopEnchantAnimation();
		
		Send(false);
		
		SoundUtil.ButtonSound();
	}
	
	/// <summary>
	/// Safe to call when no animation was started, because both the animation and the camera are
	/// null-checked.
	/// </summary>
	void	StopEnchantAnimation()
	{
		npcPlay = false;
		if(npcAnim != null)
			npcAnim.StopCustomLoopAnimation(0.25f);
		if (secondCharRenderCamera != null)
			secondCharRenderCamera.fHeight = ogWCamHeight;
	}
	
	/// <summary>
	/// Writes one value to this class and all three panels, so every screen element sees the same
	/// in-flight state.
	/// </summary>
	void Send(bool send)
	{
		bSend = send;
		panelEnchant.bSend = send;
		panelEquip.bSend = send;
		panelInven.bSend = send;
	}
	
	/// <summary>
	/// ElementFuncNumber must lie between 0 and FuncType.Max - 1, or the array access throws.
	/// </summary>
	public void	ReceiveEvent(CnEvent myEvent)
	{
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	
	/// <summary>
	/// Reads the first event argument as socket data and ignores any other argument type. A success
	/// packet goes to EnchantSucc, which handles both success and failure flags. An enchant-fail
	/// packet clears bSend, and init-fail or delete-fail packets clear only bSend. Any other packet
	/// type is ignored.
	/// </summary>
	public void ReceivePacket( CnEvent myEvent)
	{
		csSocketData pData = myEvent[0] as csSocketData;
		
		if(pData != null)
		{
			uint uiPacketType = pData.GetPacketType();
			
			if(uiPacketType == (uint)Packets.PacketType.FE_PC_ITEM_ENCHANT_SUCC)
			{
				sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC packet = pData.GetStructT<sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC>(0);
				
				Logger.Log("sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC");
				
				EnchantSucc(packet);
			}
			else if(uiPacketType == (uint)Packets.PacketType.FE_PC_ITEM_ENCHANT_FAIL)
			{
				sP_FE2CL_REP_PC_ITEM_ENCHANT_FAIL packet = pData.GetStructT<sP_FE2CL_REP_PC_ITEM_ENCHANT_FAIL>(0);
				
				Logger.Log("sP_FE2CL_REP_PC_ITEM_ENCHANT_FAIL");
				
				EnchantFailed();
				
				Send(false);
			}
			else if(uiPacketType == (uint)Packets.PacketType.FE_PC_ENCHANT_INIT_FAIL || 
					uiPacketType == (uint)Packets.PacketType.FE_PC_ENCHANT_INIT_FAIL_INVALID_ITEM ||
					uiPacketType == (uint)Packets.PacketType.FE_PC_ITEM_DELETE_FAIL)
			{
				Send(false);
			}
		}
	}
	
	/// <summary>
	/// Draws the 1920x1440 backdrop centred on the scaled screen; on a 1920x1080 screen the rect
	/// starts at x 0 and y -180, so the top and bottom overflow equally.
	/// </summary>
	void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		
		GUI.depth = 11;
		
		GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920, 1440),
						backFillImage, ScaleMode.ScaleToFit);
	}
	
	/// <summary>
	/// Does nothing while a request is pending. Otherwise it ends the NPC mode, sends a quest
	/// query, and leaves only when the handler has written 0 into the query's first argument.
	/// </summary>
	public void	CloseDlg()
	{
		if(!bSend)
		{
			NpcIconMode.Instance().EndMode(true);

			CnEvent queryEvent = new CnEvent((int)CnEvent.EventType.QUEST_CALL, 13);
			CnEvent.SendEvent(queryEvent);

			if ((int)queryEvent[0] == 0)
			{
				Exit();
			}
		}
	}
	
	/// <summary>
	/// Order matters here. ClearAll(0) detaches every slotted item and decides what to detach from
	/// the attach flags, so it must run before those flags are reset below.
	/// </summary>
	private void Exit()
	{
		CloseDisassembleGui();

		CnEvent send = new CnEvent((int)CnEvent.EventType.UI_ListenInput, 0);
		CnEvent.SendEvent(send, (int)cnUIElementType.eNpcUi);
		
		Screen.lockCursor = bOldLockCursor;
		
		CnEvent.SendEvent(new CnEvent(2, 1));
		
		Send(false);
		
		SoundUtil.StopUIModeSound();

		// Code 0 also detaches the item in the enchant slot, not just the materials and help
		// items.
		ClearAll(0);
		
		bItemAttached = false;
		
		bWpnRawItemAttached = false;
		bArmorRawItemAttached = false;
		
		bHelpItem1Attached = false;
		bHelpItem2Attached = false;
		
		iRestageHelpID1 = 0;
		iRestageHelpID2 = 0;
	}
	
	/// <summary>
	/// With base 40 and boost 50 the rate is 40 + 40 * 0.5 = 60, shown as "60% (+50%)". With base
	/// 80 and boost 50 the rate is 120, which is shown capped at 100.
	/// </summary>
	public void UpdateRate()
	{
		if(!bItemAttached)
		{
			panelEnchant.strChance = "";
			return;
		}
		
		float fRate = fEnchantBaseRate + (fEnchantBaseRate * (fEnchantBoostRate/100));
		
		panelEnchant.strChance = string.Format("{0}%", fRate > 100 ? 100 : fRate);
		
		if(fEnchantBoostRate > 0)
		{
			panelEnchant.strChance += string.Format(" (+{0}%)", fEnchantBoostRate);
		}
		
		// Only help slot 1 adds the protected note; help slot 2 does not change this text.
		if(bHelpItem1Attached)
		{
			panelEnchant.strChance = panelEnchant.strChance + " (Protected)";
		}
	}
	
	/// <summary>
	/// recEvent[0] is a slot type and recEvent[1] the new attach state. The first switch records
	/// the state; the second reacts to it. Filling the enchant slot loads the item's name, cost,
	/// success rate, needed materials and help-item display, and emptying it resets all of them.
	/// Material and help slots may only stay attached while an enchant item is present.
	/// </summary>
	void	ReceiveSetItemAttached(CnEvent recEvent)
	{
		int iSlotType = (int)recEvent[0];
		
		switch(iSlotType)
		{
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant:
			{
				bItemAttached = (bool)recEvent[1];
			}
			break;
			
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw:
			{
				bWpnRawItemAttached = (bool)recEvent[1];
			}
			break;
			
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw:
			{
				bArmorRawItemAttached = (bool)recEvent[1];
			}
			break;
			
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1:
			{
				bHelpItem1Attached = (bool)recEvent[1];
			}
			break;
			
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2:
			{
				bHelpItem2Attached = (bool)recEvent[1];
			}
			break;
		}
		
		switch(iSlotType)
		{
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant:			//인챈트 슬롯에 들어가는 아이템 정보
			{
				// Code 1 detaches materials and help items but leaves the enchant item, so a new
				// or removed enchant item always starts from empty side slots.
				ClearAll(1);
				
				if(!bItemAttached)	//인첸트 슬롯에 올려진 아이템이 없을때	//초기화
				{
					iEnchantItemError = 0;
					
					panelEnchant.texEnchantItem = null;
					
					panelEnchant.strEnchantItemName = "";
					panelEnchant.strEnchantItemDesc = "";
					
					iWpnMaterialNeededID = 0;
					iWpnMaterialNeededNum = 0;
					
					iArmorMaterialNeededID = 0;
					iArmorMaterialNeededNum = 0;
					
					panelEnchant.iTaros = 0;
					
					panelEnchant.iChanceLevel = 0;
					
					panelEnchant.strChance = "";
					
					panelEnchant.strWpnRawItemName = "";
					panelEnchant.strWpnRawItemDesc = "";
					
					panelEnchant.strArmorRawItemName = "";
					panelEnchant.strArmorRawItemDesc = "";

					panelEnchant.strHelpItemName1 = "";
					panelEnchant.strHelpItemDesc1 = "";
					
					panelEnchant.strHelpItemName2 = "";
					panelEnchant.strHelpItemDesc2 = "";
					
					bWpnRawItemAttached = false;
					bArmorRawItemAttached = false;
					
					bHelpItem1Attached = false;
					bHelpItem2Attached = false;
					
					return;
				}
				
				// Takes the first inventory entry that sits in the enchant slot.
				PlayerInventoryItem pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
			
				if(pPII == null)
				{
					Debug.LogError("Inventory Item : Cannot find eSlotType_Enchant item, Debug!");
					return;
				}

				CnEvent	myEvent = new CnEvent((int)CnEvent.EventType.UPDATE_DATA, 0);
				
				// Stays 0 for item types other than hand, upper body, lower body and foot, and
				// that value is then passed as the table index.
				int iTableIndex = 0;
			
				switch(pPII.ItemType)
				{
				case InventoryManagerScript.sItemType.eItemType_Hand:
					iTableIndex = (int)cnTableIndex.ITEM_HAND;
					break;
				
				case InventoryManagerScript.sItemType.eItemType_UpperBody:
					iTableIndex = (int)cnTableIndex.ITEM_UPPERBODY;
					break;
				
				case InventoryManagerScript.sItemType.eItemType_LowerBody:
					iTableIndex = (int)cnTableIndex.ITEM_LOWERBODY;
					break;
				
				case InventoryManagerScript.sItemType.eItemType_Foot:
					iTableIndex = (int)cnTableIndex.ITEM_FOOT;
					break;
				}
				
				CnEvent.SendEvent(myEvent, iTableIndex);
				
				EquipmentItemTableScript	pEqipTable = (EquipmentItemTableScript)myEvent[0];
				
				if(((ItemElement)pEqipTable.GetAt(0, pPII.iID)).m_iCashAble > 0)
				{
					iEnchantItemError = 1;
				}
				else
				{
					iEnchantItemError = 0;
				}
				
				// A positive combination ID from the option value replaces the item's own ID when
				// the name and description are looked up.
				int nCombiID = ItemHelper.GetCombiID(pPII.iOpt);
				
				// 인첸트 슬롯의 아이템 정보
				panelEnchant.texEnchantItem = pPII.icon as Texture2D;
				
				panelEnchant.strEnchantItemName = pEqipTable.m_pItemStringData[pEqipTable.m_pItemData[nCombiID > 0 ? nCombiID : pPII.iID].m_iItemName].m_strName;
				panelEnchant.strEnchantItemDesc = pEqipTable.m_pItemStringData[pEqipTable.m_pItemData[nCombiID > 0 ? nCombiID : pPII.iID].m_iItemName].m_strComment;
				
				// The panel shows one less than the stored level: a stored 4 shows 3, while 1 or 0
				// shows 0.
				int iEnchantLevel = ItemHelper.GetEnchantLevel(pPII.iOpt);
				
				if (iEnchantLevel > 1)
					panelEnchant.iEnchantLevel = iEnchantLevel - 1;
				else
					panelEnchant.iEnchantLevel = 0;
				
				myEvent = new CnEvent((int)CnEvent.EventType.UPDATE_DATA, 1);
				
				// Fetches the enchant-table grade for the shown level; its cost is only a
				// fallback, because the condition's RequiredTaros below overwrites it unless an
				// exception comes first.
				CnEvent.SendEvent(myEvent, (int)cnTableIndex.ENCHANT, (int)CnEvent.EnchantTablePar.EnchantT_Grade, panelEnchant.iEnchantLevel);
				
				EnchantElement	pEnchantElement = (EnchantElement)myEvent[0];

                panelEnchant.iTaros = pEnchantElement.m_iCost;
				
				// If any lookup here throws, the error is logged and the fields that were not yet
				// assigned keep their previous values; the help-item display after the block still
				// runs.
				try
				{
					EnchantConditionElement enchantConditionElement = EnchantTable.GetEnchantCondition(pPII);
					int materialGroupID = enchantConditionElement.MaterialGroupID;
					EnchantGroupElement enchantGroupElement = ((EnchantTableScript) TableContainer.GetTable((int) cnTableIndex.ENCHANT)).GetEnchantGroup(materialGroupID);
					GeneralItemTableScript itemTable = ((GeneralItemTableScript)TableContainer.GetTable((int)cnTableIndex.ITEM_GENERAL));

					fEnchantBaseRate = enchantConditionElement.Probability;
                    panelEnchant.iTaros = enchantConditionElement.RequiredTaros;

					// These fixed IDs replace the field defaults and drive both the help-item
					// display below and the protection search in FindBagProtection.
					iHelpItemID1 = 155;
					iHelpItemID2 = 160;
					
					iWpnMaterialNeededID = enchantGroupElement.MaterialNeededID_1;
					iWpnMaterialNeededNum = enchantGroupElement.MaterialNeededCount_1;
					
					iArmorMaterialNeededID = enchantGroupElement.MaterialNeededID_2;
					iArmorMaterialNeededNum = enchantGroupElement.MaterialNeededCount_2;
					
					if (enchantGroupElement == null)
					{
						Logger.LogError("enchantGroupElement NULL");
					}
					
					// An ID of 0 or less means the group needs no material in this slot, and the
					// name and description are blanked.
					if (enchantGroupElement.MaterialNeededID_1 > 0)
					{
						Logger.LogWarning("enchantGroupElement.MaterialNeededID_1: " + enchantGroupElement.MaterialNeededID_1);
						GeneralItemElement	itemElement = (GeneralItemElement)itemTable.GetAt(0, enchantGroupElement.MaterialNeededID_1);
						IconElement	icon = itemTable.m_pItemIconData[itemElement.m_iIcon];
					
						panelEnchant.texWpnRawItem = AvatarUtil.GetIconTexture(icon);
					
						panelEnchant.strWpnRawItemName = itemTable.m_pItemStringData[itemTable.m_pItemData[enchantGroupElement.MaterialNeededID_1].m_iItemName].m_strName;	
						panelEnchant.strWpnRawItemDesc = itemTable.m_pItemStringData[itemTable.m_pItemData[enchantGroupElement.MaterialNeededID_1].m_iItemName].m_strComment;
					}
					else
					{
						panelEnchant.strWpnRawItemName = "";
						panelEnchant.strWpnRawItemDesc = "";
					}
					
					if (enchantGroupElement.MaterialNeededID_2 > 0)
					{
						GeneralItemElement	itemElement = (GeneralItemElement)itemTable.GetAt(0, enchantGroupElement.MaterialNeededID_2);
						IconElement	icon = itemTable.m_pItemIconData[itemElement.m_iIcon];
					
						panelEnchant.texArmorRawItem = AvatarUtil.GetIconTexture(icon);
					
						panelEnchant.strArmorRawItemName = itemTable.m_pItemStringData[itemTable.m_pItemData[enchantGroupElement.MaterialNeededID_2].m_iItemName].m_strName;
						panelEnchant.strArmorRawItemDesc = itemTable.m_pItemStringData[itemTable.m_pItemData[enchantGroupElement.MaterialNeededID_2].m_iItemName].m_strComment;
					}
					else
					{
						panelEnchant.strArmorRawItemName = "";
						panelEnchant.strArmorRawItemDesc = "";
					}
				}
				catch(Exception e)
				{
					Logger.LogError("ENCHANT ERR: " + e);
				}
						
				// Fetches the general item table through an UPDATE_DATA event; the handler returns
				// it in the event's first argument.
				myEvent = new CnEvent((int)CnEvent.EventType.UPDATE_DATA, 0);
	
				CnEvent.SendEvent(myEvent, (int)cnTableIndex.ITEM_GENERAL);
	
				GeneralItemTableScript	pGenTable = (GeneralItemTableScript)myEvent[0];
					
				GeneralItemElement	itemElement1 = (GeneralItemElement)pGenTable.GetAt(0, iHelpItemID1);
				IconElement	icon1 = pGenTable.m_pItemIconData[itemElement1.m_iIcon];
				
				panelEnchant.texHelpItem1 = AvatarUtil.GetIconTexture(icon1);
				
				panelEnchant.strHelpItemName1 = pGenTable.m_pItemStringData[pGenTable.m_pItemData[iHelpItemID1].m_iItemName].m_strName;	
				panelEnchant.strHelpItemDesc1 = pGenTable.m_pItemStringData[pGenTable.m_pItemData[iHelpItemID1].m_iItemName].m_strComment;
				
				
				GeneralItemElement	itemElement2 = (GeneralItemElement)pGenTable.GetAt(0, iHelpItemID2);
				IconElement	icon2 = pGenTable.m_pItemIconData[itemElement2.m_iIcon];
				
				panelEnchant.texHelpItem2 = AvatarUtil.GetIconTexture(icon2);
				
				panelEnchant.strHelpItemName2 = pGenTable.m_pItemStringData[pGenTable.m_pItemData[iHelpItemID2].m_iItemName].m_strName;	
				panelEnchant.strHelpItemDesc2 = pGenTable.m_pItemStringData[pGenTable.m_pItemData[iHelpItemID2].m_iItemName].m_strComment;
			}
			break;
		
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw:		//Wpn재료 슬롯
			{
				// When the material is removed, the shortage error is cleared.
				if(!bWpnRawItemAttached)
				{
					iWpnRawItemError = 0;
					return;
				}
				
				// Without an enchant item a material cannot count as attached, so the flag is
				// forced back to false.
				if(!bItemAttached)
				{
					bWpnRawItemAttached =false;
					iWpnRawItemError = 0;
					return;
				}
				
				PlayerInventoryItem pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw);
			
				if(pPII == null)
				{
					Debug.LogError("Inventory Item : Cannot find eSlotType_WpnRaw item, Debug!");
					return;
				}
				else
				{
					// iOpt is compared with the needed count; with 5 needed and an iOpt of 3 the
					// error becomes 1.
					if(pPII.iOpt < iWpnMaterialNeededNum)	//필요한 아이템보다 적으면
					{
						iWpnRawItemError = 1;
					}
					else
					{
						iWpnRawItemError = 0;
					}
				}
			}
			break;
			
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw:		//Armor재료 슬롯
			{
				if(!bArmorRawItemAttached)
				{
					iArmorRawItemError = 0;
					return;
				}
				
				if(!bItemAttached)
				{
					bArmorRawItemAttached =false;
					iArmorRawItemError = 0;
					return;
				}
				
				PlayerInventoryItem	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw);
			
				if(pPII == null)
				{
					Debug.LogError("Inventory Item : Cannot find eSlotType_ArmorRaw item, Debug!");
					return;
				}
				else
				{
					if(pPII.iOpt < iArmorMaterialNeededNum)	//필요한 아이템보다 적으면
					{
						iArmorRawItemError = 1;
					}
					else
					{
						iArmorRawItemError = 0;
					}
				}
			}
			break;
			
		// Help slots only confirm that the item can be found; the rate shown by UpdateRate is not
		// recalculated here.
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1:
			{
				if(!bHelpItem1Attached) break;
				
				if(!bItemAttached)
				{
					bHelpItem1Attached =false;
					break;
				}
				
				PlayerInventoryItem	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1);
			
				if(pPII == null)
				{
					Debug.LogError("Inventory Item : Cannot find eSlotType_EnchantHelp1 item, Debug!");
					return;
				}
				
				break;
			}
			
		case (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2:
			{
				if(!bHelpItem2Attached) break;
				
				if(!bItemAttached)
				{
					bHelpItem2Attached =false;
					break;
				}
				
				PlayerInventoryItem	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2);
			
				if(pPII == null)
				{
					Debug.LogError("Inventory Item : Cannot find eSlotType_EnchantHelp2 item, Debug!");
					return;
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Answers a query by writing into the event: [0] is the material ID and [1] the needed count,
	/// both 0 when no enchant item is loaded.
	/// </summary>
	void	ReceiveGetWpnRawInfo(CnEvent myEvent)
	{
		myEvent[0] = iWpnMaterialNeededID;
		myEvent[1] = iWpnMaterialNeededNum;
	}
	
	void	ReceiveGetArmorRawInfo(CnEvent myEvent)
	{
		myEvent[0] = iArmorMaterialNeededID;
		myEvent[1] = iArmorMaterialNeededNum;
	}
	
	/// <summary>
	/// Detaches each slotted item whose attach flag is set and which is found in the inventory
	/// list. Any iCode other than 0 leaves the enchant slot alone.
	/// </summary>
	public void	ClearAll(int iCode)
	{
		if(iCode == 0)
		{
			if(bItemAttached)
			{
				var	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
				if(pPII != null)
					mInventoryManagerScript.DetachEnchantItem(pPII, (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
			}
		}
		
		if(bWpnRawItemAttached)
		{
			var	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw);
			if(pPII != null)
				mInventoryManagerScript.DetachEnchantItem(pPII, (int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw);
		}

		if(bArmorRawItemAttached)
		{
			var	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw);
			if(pPII != null)
				mInventoryManagerScript.DetachEnchantItem(pPII, (int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw);
		}
		
		if(bHelpItem1Attached)
		{
			var	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1);
			if(pPII != null)
				mInventoryManagerScript.DetachEnchantItem(pPII, (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1);
		}
		
		if(bHelpItem2Attached)
		{
			var	pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2);
			if(pPII != null)
				mInventoryManagerScript.DetachEnchantItem(pPII, (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2);
		}
	}
	
	/// <summary>
	/// Runs after a server reply. It clears all attach flags, finds the enchanted item again by its
	/// bag slot, and re-attaches it with its materials and help items unless its enchant level is
	/// 11 or higher.
	/// </summary>
	void	RestageAfterEnchant(int iEnchantItemSlot)
	{
		bItemAttached = false;
		
		bWpnRawItemAttached = false;
		bArmorRawItemAttached = false;
		
		bHelpItem1Attached = false;
		bHelpItem2Attached = false;
		
		int iBagSlot = iEnchantItemSlot;
		
		var pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Bag1 
																   && PII.SlotID == iBagSlot);
		
		if (pPII == null)
			return;
		
		if (ItemHelper.GetEnchantLevel(pPII.iOpt) >= 11)
			return;

		mInventoryManagerScript.AttachEnchantItem(pPII, (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
	
		// The flag was cleared above, and this class sets it true only in ReceiveSetItemAttached.
		// So it is true here only if attaching led back into that handler, which also refreshed
		// the material IDs used below.
		if (!bItemAttached)
			return;
		
		// поиск отсутствующих ингридиентов в инвентаре
		RestageFromBag((int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw, iWpnMaterialNeededID);
		RestageFromBag((int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw, iArmorMaterialNeededID);
		RestageFromBag((int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1, iRestageHelpID1);
		RestageFromBag((int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2, iRestageHelpID2);
	}

	/// <summary>
	/// An ID of 0 means nothing was recorded, so nothing is moved; otherwise the first bag item
	/// with that ID is attached to the given slot.
	/// </summary>
	private void	RestageFromBag(int iSlotType, int iItemID)
	{
		if (iItemID == 0)
			return;

		int iWantedID = iItemID;

		PlayerInventoryItem pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Bag1 
																		   && PII.iID == iWantedID);
		
		if (pPII != null)
		{
			mInventoryManagerScript.AttachEnchantItem(pPII, iSlotType); // auto restage
		}
	}
	
	void	ReceiveGetEnchantItemAttached(CnEvent myEvent)
	{
		myEvent[0] = bItemAttached;
	}
	
	void	ReceiveGetHelpItemInfo(CnEvent myEvent)
	{
		myEvent[0] = iHelpItemID1;
		myEvent[1] = iHelpItemID2;
	}
	
	/// <summary>
	/// myEvent[1] carries the item. Its bag slot is stored and a confirmation box is shown whose
	/// confirm callback is named DeleteItemOk; for general items the box also shows the iOpt count.
	/// </summary>
	public void	DeleteItem(CnEvent myEvent)
	{
		var	pPII = (PlayerInventoryItem)myEvent[1];
		
		iDeleteItem = pPII.SlotID;

		var messageEvent = cnSystemMessageManager.SendSystemMessageBox(gameObject, 153, "DeleteItemOk", "", null);
		
		messageEvent.IconTexture = pPII.icon;
		
		if(pPII.ItemType == InventoryManagerScript.sItemType.eItemType_General)
			messageEvent.iDeleteNums = pPII.iOpt;
	}
	
	/// <summary>
	/// Sends the delete request for the slot saved in DeleteItem and marks a request in flight;
	/// ReceivePacket clears the flag when a delete-fail packet arrives.
	/// </summary>
	void	DeleteItemOk()
	{
		sP_CL2FE_REQ_PC_ITEM_DELETE	pData = new sP_CL2FE_REQ_PC_ITEM_DELETE();
		
		pData.iSlotNum = iDeleteItem;
		pData.eIL = (int)Defines.InvenLoc;
		
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE)), (uint)Packets.PacketType.CL_PC_ITEM_DELETE_REQ, pData);
		
		Send(true);
	}
	
	/// <summary>
	/// Same flow as DeleteItem, with a different message and the HammerItemOk callback.
	/// </summary>
	public void	HammerItem(CnEvent myEvent)
	{
		var	pPII = (PlayerInventoryItem)myEvent[1];
		
		iHammerItem = pPII.SlotID;

		var messageEvent = cnSystemMessageManager.SendSystemMessageBox(gameObject, 257, "HammerItemOk", "", null);
		
		messageEvent.IconTexture = pPII.icon;
	}

	/// <summary>
	/// Sends a disassemble request for the slot saved in HammerItem and marks a request in flight.
	/// </summary>
	void	HammerItemOk()
	{
		sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM	send_packet;
		
		send_packet = new sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM() { iItemSlot = iHammerItem };

		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM)), (uint)Packets.PacketType.CL_PC_ITEM_DISASSEMBLE_REQ, send_packet);

		Send(true);
	}

	/// <summary>
	/// Sends an enchant request only when the enchant slot holds an item and at least one material
	/// slot is filled. Empty material and help slots are sent as -1. The help-item IDs are recorded
	/// for RestageAfterEnchant. The NPC returns to its standing motion whether or not a packet was
	/// sent, and any exception is logged.
	/// </summary>
	public void Enchant()
	{
		try
		{
			// Despite its name, this looks up the item in the enchant slot, and its slot becomes
			// iEnchantItemSlot.
			var protectionSlot = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
			var wpnMaterialSlot = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_WpnRaw);
			var armorMaterialSlot = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_ArmorRaw);
	
			if(protectionSlot != null)
			{
				// ingredients
				if(wpnMaterialSlot != null || armorMaterialSlot != null)
				{
					sP_CL2FE_REQ_PC_ITEM_ENCHANT enchantPacket = new sP_CL2FE_REQ_PC_ITEM_ENCHANT();
					enchantPacket.iEnchantItemSlot = protectionSlot.SlotID;

					if (wpnMaterialSlot != null)
						enchantPacket.iWeaponMaterialItemSlot = wpnMaterialSlot.SlotID;
					else
						enchantPacket.iWeaponMaterialItemSlot = -1;

					if (armorMaterialSlot != null)
						enchantPacket.iDefenceMaterialItemSlot = armorMaterialSlot.SlotID;
					else
						enchantPacket.iDefenceMaterialItemSlot = -1;

					// help items
					var helpItem1Slot = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1);
					var helpItem2Slot = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp2);

					iRestageHelpID1 = helpItem1Slot != null ? helpItem1Slot.iID : 0;
					iRestageHelpID2 = helpItem2Slot != null ? helpItem2Slot.iID : 0;

					if (helpItem1Slot != null)
						enchantPacket.iCashItemSlot1 = helpItem1Slot.SlotID;
					else
						enchantPacket.iCashItemSlot1 = -1;

					if (helpItem2Slot != null)
						enchantPacket.iCashItemSlot2 = helpItem2Slot.SlotID;
					else
						enchantPacket.iCashItemSlot2 = -1;

					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_ENCHANT)), (uint)Packets.PacketType.CL_PC_ENCHANT_INIT, enchantPacket);

					Send(true);
				}
			}

			var n = (FindObjectOfType(typeof(NpcIconMode)) as NpcIconMode).pTarget;
			var ani = n.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
			ani.StandMotion();
		}
		catch (Exception e)
		{
			Logger.LogError("SEND ENCHANT ERR: " + e.Message + " - " + e.StackTrace);
		}
	}

	/// <summary>
	/// Shows a popup for the enchant-slot item with its level raised by one and restores it on
	/// close. With combi 3 and level 5, iOpt becomes (3 &lt;&lt; 16) | 6 = 196614 for the popup and
	/// (3 &lt;&lt; 16) | 5 = 196613 afterwards. Both the raise and the restore change the same
	/// captured local.
	/// </summary>
	public void Preview()
	{
		PlayerInventoryItem item = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
		cnOwnAvatarStatus os = UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		int combi = ItemHelper.GetCombiID(item.iOpt);
		int enchant = ItemHelper.GetEnchantLevel(item.iOpt);

		int iOpt = combi << 16 | (((++enchant) & 0xffff));
		item.iOpt = iOpt;
		Rect size = new Rect(-1.0f, -1.0f, 0, 0);
		
		PopupControll.Popup(9, 21, size, RpcDataType.PET_ICON_TYPE, item, os, mInventoryManagerScript).OnClosed(() =>
		{
			int iOpt2 = combi << 16 | (((--enchant) & 0xffff));
			item.iOpt = iOpt2;
		});
	}
	
	public void ReceiveEnchant(CnEvent myEvent)
	{
		EnchantReady();
	}
	
	/// <summary>
	/// Callback for the currency-check message box. It sets bSend before the two-second wait so the
	/// panels stay locked, and starts the wait that Update runs.
	/// </summary>
	public void EnchantConfirmed()
	{
		Send(true);
		
		bEnchantWaiting = true;
		fEnchantTimer = 0;
		
		NpcAnimation na = (FindObjectOfType(typeof(NpcIconMode)) as NpcIconMode).pTarget.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
		na.SetEventAni2("in_make_out");
	}
	
	/// <summary>
	/// Entry point of an enchant. Items at the reminder level with help slot 1 empty get a yes/no
	/// prompt: with a protection item in the bag, yes attaches it and no goes ahead without it;
	/// with none, yes goes ahead without protection. All other cases go straight to the currency
	/// check.
	/// </summary>
	public void	EnchantReady()
	{
		if (IsUnprotectedAttempt())
		{
			if (FindBagProtection() != null)
			{
				cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_YesNo, gameObject, 
					"EnchantWithProtection", "EnchantWithoutProtection", TextManager.GetStr("Dropping back down from this enchant level would sting. You have an Enchant Protection in your stuff, want to use it?"));
			}
			else
			{
				cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_YesNo, gameObject, 
					"EnchantWithoutProtection", "", TextManager.GetStr("You have no Enchant Protection, and dropping back down from this level would sting. Are you sure you want to go ahead?"));
			}
		}
		else
			EnchantReadyConfirm();
	}

	/// <summary>
	/// True only when the enchant slot holds an item whose level minus one is at least
	/// PROTECTION_REMINDER_LEVEL and help slot 1 is empty; an empty enchant slot gives false.
	/// </summary>
	private bool IsUnprotectedAttempt()
	{
		PlayerInventoryItem pPII = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
		if (pPII == null)
			return false;

		if (ItemHelper.GetEnchantLevel(pPII.iOpt) - 1 < PROTECTION_REMINDER_LEVEL) // conversion +1 => 0 for tool items!
			return false;

		var	pPIIProtection1 = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1);
		if (pPIIProtection1 == null)
			return true;

		return false;
	}

	/// <summary>
	/// Returns the first general item in the bag whose ID equals iHelpItemID1 or whose table item
	/// type is PROTECTION_ITEM_TYPE. Returns null when there is none or when the search throws.
	/// </summary>
	private PlayerInventoryItem FindBagProtection()
	{
		try
		{
			int iProtectionID = iHelpItemID1;

			var pPII = mInventoryManagerScript.PlayerInventoryList
				.Where(PII =>
					   PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Bag1 && PII.ItemType == InventoryManagerScript.sItemType.eItemType_General &&
					   (PII.iID == iProtectionID || PII.iTableData != null && PII.iTableData.m_iItemType == PROTECTION_ITEM_TYPE)).FirstOrDefault();

			return pPII;
		}
		catch (Exception e)
		{
			Logger.LogError("FindBagProtection: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Moves the bag protection item into help slot 1 and then goes on to the currency check, even
	/// if the item has disappeared since the prompt.
	/// </summary>
	private void EnchantWithProtection()
	{
		var compatibleProtection = FindBagProtection();
		if (compatibleProtection != null)
		{
			mInventoryManagerScript.AttachEnchantItem(compatibleProtection, (int)InventoryManagerScript.sInvenSlotType.eSlotType_EnchantHelp1);
		}
		EnchantReadyConfirm();
	}
	
	private void EnchantWithoutProtection()
	{
		EnchantReadyConfirm();
	}

	/// <summary>
	/// Compares the player's currency with the cost shown on the panel. Enough currency opens a box
	/// whose callback is EnchantConfirmed; too little opens a box with no callback, so nothing more
	/// happens.
	/// </summary>
	private void EnchantReadyConfirm()
	{
		var os = UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

        if (os.iTaros >= panelEnchant.iTaros)
        {
            cnSystemMessageManager.SendSystemMessageBox(gameObject, 264, "EnchantConfirmed", "", null);
        }
        else
        {
            cnSystemMessageManager.SendSystemMessageBox(gameObject, 265, "", "", null);
        }
	}
	
	/// <summary>
	/// Handles a reply packet. Flag 1 is success, 0 is failure, and any other flag changes nothing.
	/// Each reported slot that is not -1 is written to the bag through an UPDATE_BAG event, where
	/// [2] is the slot and [3] the new item state, and an UPDATE_END event follows. The slots are
	/// then restaged. Success leaves bSend set until EnchantMoreItem or GoToMyStuff clears it.
	/// </summary>
	void	EnchantSucc(sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC succ)
	{
		if (succ.iSuccessFlag == 1)		//적격
		{
			SoundUtil.Playsound("CrocPot_success");
			
			bEnchantSucc = true;
			
			// The currency total comes from the reply packet, so the client does not subtract the
			// cost itself.
			mInventoryManagerScript.ownstatus.iTaros = succ.iCandy;
			
			CnEvent	updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);

			updatePlayerInfoEvent[0] = 1;
			updatePlayerInfoEvent[1] = 0;
			updatePlayerInfoEvent[2] = succ.iEnchantItemSlot;
			updatePlayerInfoEvent[3] = succ.sEnchantItem;
		
			Logger.Log("sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC " + succ.iEnchantItemSlot + " " + succ.sEnchantItem.iID + " " + succ.sEnchantItem.iOpt);
			
			CnEvent.SendEvent(updatePlayerInfoEvent);
			
			if(succ.iWeaponMaterialItemSlot != -1)
			{
				updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
				updatePlayerInfoEvent[0] = 1;
				updatePlayerInfoEvent[1] = 0;
				updatePlayerInfoEvent[2] = succ.iWeaponMaterialItemSlot;
				updatePlayerInfoEvent[3] = succ.sWeaponMaterialItem;
		
				CnEvent.SendEvent(updatePlayerInfoEvent);
			}
			
			if(succ.iDefenceMaterialItemSlot != -1)
			{
				updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
				updatePlayerInfoEvent[0] = 1;
				updatePlayerInfoEvent[1] = 0;
				updatePlayerInfoEvent[2] = succ.iDefenceMaterialItemSlot;
				updatePlayerInfoEvent[3] = succ.sDefenceMaterialItem;
		
				CnEvent.SendEvent(updatePlayerInfoEvent);
			}
			
			if(succ.iCashItemSlot1 != -1)
			{
				updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
				updatePlayerInfoEvent[0] = 1;
				updatePlayerInfoEvent[1] = 0;
				updatePlayerInfoEvent[2] = succ.iCashItemSlot1;
				updatePlayerInfoEvent[3] = succ.sCashItem1;
		
				CnEvent.SendEvent(updatePlayerInfoEvent);
			}
			
			if(succ.iCashItemSlot2 != -1)
			{
				updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
				updatePlayerInfoEvent[0] = 1;
				updatePlayerInfoEvent[1] = 0;
				updatePlayerInfoEvent[2] = succ.iCashItemSlot2;
				updatePlayerInfoEvent[3] = succ.sCashItem2;
		
				CnEvent.SendEvent(updatePlayerInfoEvent);
			}
		
			updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_END, (int)CnEvent.ItemTablePar.InvenItemT_EndBagEnchantItem);
			
			CnEvent.SendEvent(updatePlayerInfoEvent);

			// Runs after the bag updates so the restaged item and materials reflect the server's
			// new state.
			RestageAfterEnchant(succ.iEnchantItemSlot);

			EnchantItemInfo.SetData(succ.sEnchantItem.iType, succ.sEnchantItem.iID, succ.sEnchantItem.iOpt);

			// The low 16 bits of the option value hold the level, and the panel shows one less: a
			// level of 7 shows 6.
			panelEnchant.iEnchantLevel = (succ.sEnchantItem.iOpt & 0xffff) - 1; // conversion 1 => 0 for tool items!

			mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Equip &&
															(int)PII.ItemType == succ.sEnchantItem.iType);

			panelEnchant.clrStatMulti = panelEnchant.clrDefault;
			panelEnchant.clrStatSingle = panelEnchant.clrDefault;
			panelEnchant.clrStatDefense = panelEnchant.clrDefault;
		}
		else if(succ.iSuccessFlag == 0)	//부격
		{
			SoundUtil.Playsound("CrocPot_fail");
			
			Send(false);
			
			mInventoryManagerScript.ownstatus.iTaros = succ.iCandy;
			
			// Read before the bag updates below, so this is the item's level before the failed
			// attempt.
			var compatibleProtection = mInventoryManagerScript.PlayerInventoryList.Find(PII => PII.iSlotType == (int)InventoryManagerScript.sInvenSlotType.eSlotType_Enchant);
			int iEnchantLevelOld = (compatibleProtection != null) ? (compatibleProtection.iOpt & 0xffff) : 0;
			
			CnEvent	updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
			updatePlayerInfoEvent[0] = 1;
			updatePlayerInfoEvent[1] = 0;
			updatePlayerInfoEvent[2] = succ.iEnchantItemSlot;
			updatePlayerInfoEvent[3] = succ.sEnchantItem;
			
			Logger.LogWarning("sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC A");
			Logger.Log("sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC " + succ.iEnchantItemSlot + " " + succ.sEnchantItem.iID + " " + succ.sEnchantItem.iOpt);
		
			CnEvent.SendEvent(updatePlayerInfoEvent);
			
			updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
			updatePlayerInfoEvent[0] = 1;
			updatePlayerInfoEvent[1] = 0;
			// Like the other slots, the weapon material is updated only when its slot is not -1.
			updatePlayerInfoEvent[2] = succ.iWeaponMaterialItemSlot;
			updatePlayerInfoEvent[3] = succ.sWeaponMaterialItem;
		
			if(succ.iWeaponMaterialItemSlot != -1)
				CnEvent.SendEvent(updatePlayerInfoEvent);
			
			Logger.LogWarning("sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC B");

			if(succ.iDefenceMaterialItemSlot != -1)
			{
				updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);

				updatePlayerInfoEvent[0] = 1;
				updatePlayerInfoEvent[1] = 0;
				updatePlayerInfoEvent[2] = succ.iDefenceMaterialItemSlot;
				updatePlayerInfoEvent[3] = succ.sDefenceMaterialItem;
		
				CnEvent.SendEvent(updatePlayerInfoEvent);
			}
			
			if(succ.iCashItemSlot1 != -1)
			{
				updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
				updatePlayerInfoEvent[0] = 1;
				updatePlayerInfoEvent[1] = 0;
				updatePlayerInfoEvent[2] = succ.iCashItemSlot1;
				updatePlayerInfoEvent[3] = succ.sCashItem1;
		
				CnEvent.SendEvent(updatePlayerInfoEvent);
			}
			
			Logger.LogWarning("sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC C");

			if(succ.iCashItemSlot2 != -1)
			{
				updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_BAG, (int)CnEvent.ItemTablePar.InvenItemT_UpdateBagEnchantItem, 2);
			
				updatePlayerInfoEvent[0] = 1;
				updatePlayerInfoEvent[1] = 0;
				updatePlayerInfoEvent[2] = succ.iCashItemSlot2;
				updatePlayerInfoEvent[3] = succ.sCashItem2;
		
				CnEvent.SendEvent(updatePlayerInfoEvent);
			}
			
			Logger.LogWarning("sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC D");
			
			updatePlayerInfoEvent = new CnEvent((int)CnEvent.EventType.UPDATE_END, (int)CnEvent.ItemTablePar.InvenItemT_EndBagEnchantItem);
			
			CnEvent.SendEvent(updatePlayerInfoEvent);

			// For example, a level of 8 before the attempt and 6 after gives 2 levels lost, which
			// is passed to the failure message.
			int iLostEnchantLevel = iEnchantLevelOld - (succ.sEnchantItem.iOpt & 0xffff);

			RestageAfterEnchant(succ.iEnchantItemSlot);

			Logger.LogWarning("enc fail msg appar go!!");

			cnSystemMessageManager.SendSystemMessageBox(gameObject, "OOPS!\nThe enchanting failed.", "EnchantFailed", "", iLostEnchantLevel.ToString());
		}
	}
	
	/// <summary>
	/// Clears the success state and bSend so the player can start another enchant on the restaged
	/// item.
	/// </summary>
	public void	EnchantMoreItem()
	{
		bEnchantSucc = false;
		Send(false);
	}
	
	/// <summary>
	/// Leaves the enchant screen toward the main UI. It resets the talking NPC, clears the pending
	/// state, runs Exit, shows the main system button, requests tutorial talk, and checks a
	/// first-use condition.
	/// </summary>
	public void GoToMyStuff()
	{
		NpcIconMode.Instance().resetTalkingNpc();
		
		bEnchantSucc = false;
		Send(false);

		Exit();
		
		CnEvent send1 = new CnEvent((int)CnEvent.EventType.UI_SHOWHIDE, 0);
		
		CnEvent.SendEvent(send1, (int)cnUIElementType.eMainSystemExButton);
		
		CnEvent send = new CnEvent((int)CnEvent.EventType.REQ_TUTORIAL, (int)CnEvent.TutorialPar.TtrReqTalk, 0);
		
		CnEvent.SendEvent(send, (int)cnUIElementType.eTutorial);

		cnFirstUseSysManager.CheckCondition(ComeOnCondition.CRAFT_BASIC_DONE);

		// notify QuestManager that we completed crafting
		CnEvent.SendEvent(new CnEvent((int)CnEvent.EventType.QUEST_CALL, 18));
	}
	
	/// <summary>
	/// Called from ReceivePacket on an enchant-fail packet, and also named as the callback of the
	/// failure message box.
	/// </summary>
	private void	EnchantFailed()
	{
		Send(false);
	}
}
