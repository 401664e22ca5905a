/*
 * Mirrors the player's items on every inventory screen in one list of PlayerInventoryItem entries,
 * each tagged with a numeric slot type and slot ID, and drives the drag-and-drop and item popups
 * over that list. ReceiveEvent dispatches incoming CnEvents to the handlers registered in Awake.
 * ReceiveStartGUIMode and ReceiveInitSlot prune the list through SlotInit and refill it from slot
 * arrays fetched by CnEvent queries. DragButton turns a slot's presses, drags and releases into
 * clicks that open popups, or drops handled by a PutItemIn… method. Real slot changes are
 * requested by event or packet and the list is rebuilt on confirmation, while staging areas are
 * edited in the list directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PriteLio.DyeCostumeGui;
using Helpers;
using Models;
using UnityEngine;

public partial class InventoryManagerScript : MonoBehaviour
{
	/// <summary>
	/// The position of each value matches the literal index Awake fills in arrayCallFunc, so an
	/// event's FuncNumber picks its handler by this order. ResBuyItem (4) is served by
	/// ReceiveRecentItem. Max is 19, which is the array length, and has no handler behind it.
	/// </summary>
	public enum FuncType
	{
		StartGUIMode,
		ReceiveItemMove,
		DeleteItem,
		SellItem,
		ResBuyItem,
		DelRecent,
		InitSlot,
		RegisterItem,
		UnRegisterItem,
		DelTrade,
		DoCalculator,
		SetNpc,
		SetEmailItem,
		PopupExit,
		NanoPacket,
		SetAvatarClothes,
		UseQuick,
		SlotClear,
		CheckVehicleFirstuse,
		Max
	}

	/// <summary>
	/// OnGUI draws a window only for Use, UseGen and Cacu. The other values are only stored in
	/// PopupWindowType, which Update copies to nanoMachine every frame.
	/// </summary>
	public enum sWindowType
	{
		eWindowType_Help,
		eWindowType_Trash,
		eWindowType_Use,
		eWindowType_UseGen,
		eWindowType_Cacu,
		eWindowType_Nano,
		eWindowType_NextNano,
		eWindowType_Max
	}

	/// <summary>
	/// Signature shared by every handler in arrayCallFunc. The CnEvent carries that handler's
	/// arguments by index.
	/// </summary>
	public delegate void ManagerFunc(CnEvent myevent);

	/// <summary>
	/// Entries are built by casting a slot's or table's numeric item type straight to this enum, so
	/// the values must match those numbers. EnableEquip and most popups distinguish the worn types
	/// 0–6, general 7 and vehicle 10.
	/// </summary>
	public enum sItemType
	{
		eItemType_Hand,
		eItemType_UpperBody,
		eItemType_LowerBody,
		eItemType_Foot,
		eItemType_Head,
		eItemType_Face,
		eItemType_Back,
		eItemType_General,
		/// <summary>
		/// From here on the values are explicit, so BackupWeapon and General share 7. A test such
		/// as ItemType == eItemType_General therefore holds for any item of type 7, whatever name
		/// it was given.
		/// </summary>
		eItemType_BackupWeapon = 7,
		eItemType_Quest = 8,
		eItemType_Chest = 9,
		eItemType_Vehicle = 10,
		eItemType_GMKey = 11,
		eItemType_FMatter = 12,
		eItemType_Hair = 13,
		eItemType_SkinFace = 14,
		eItemType_Nano = 19,
		eItemType_NanoTune = 24,
		eItemType_Skill = 27,
		eItemType_Npc = 30,
		eItemType_SkillBuffEffect = 138,
		eItemType_MissionItem = 139,
		eItemType_Cash = 140,
		eItemType_Trash = 141,
		eItemType_Help = 142,
		eItemType_Bank = 143,
		eItemType_Quick = 144,
		eItemType_CombiLookArea = 145,
		eItemType_CombiStatArea = 146,
		eItemType_Hammer = 147,
		// Names other windows use for the same numbers: the worn slots, the equipment
		// boundary (7) and the vehicle's worn slot (8); the popups call a weapon an Item.
		eItemType_Weapon = 0,
		eItemType_Shirt = 1,
		eItemType_Pants = 2,
		eItemType_Shoes = 3,
		eItemType_Hat = 4,
		eItemType_Cliff = 4,
		eItemType_Glass = 5,
		eItemType_LeftAccessory = 5,
		eItemType_Cape = 6,
		eItemType_Wing = 6,
		eItemType_Weapon2 = 7,
		eItemType_Item = 0,
		eItemType_Pet = 7,
		eItemType_Food = 7,
		eItemType_Number = 7,
		eItemType_Campagin = 7,
		eItemType_RightAccessory = 8
	}

	public static string OwnName = "MissionManager";

	/// <summary>
	/// Separate throttles for StackInventoryItems and SortInventoryItems. Each allows one run per
	/// five seconds, counted from the last accepted call; MinValue lets the first call through.
	/// </summary>
	private System.DateTime lastSortTime = System.DateTime.MinValue;
	private System.DateTime lastSortAllTime = System.DateTime.MinValue;

	/// <summary>
	/// Hint for GUIUtility.GetControlID in DragButton. IMGUI hands out IDs in call order for each
	/// hint, so slots must call DragButton in the same order on every event of a frame. Otherwise
	/// the hot control would land on a different slot.
	/// </summary>
	private static int dragButtonHash = "Button".GetHashCode();

	/// <summary>
	/// Item table ID held by each of the eight quick slots. -1 is only the starting value:
	/// GetEquipSlot and SetQuickitem write 0 for an empty slot, and the refresh helpers act only on
	/// positive entries.
	/// </summary>
	public static int[] QuickItem = new int[8] { -1, -1, -1, -1, -1, -1, -1, -1 };

	/// <summary>
	/// Display data per quick slot, indexed like QuickItem: icon, item type (0 when empty), the
	/// stack count found in the inventory, and bEmpty. bEmpty marks a registered item that no
	/// inventory slot holds any more.
	/// </summary>
	public static qItemInfo[] QuickInfo = new qItemInfo[8];

	/// <summary>
	/// Set by ReceiveUseQuick just before it sends a chest-open request from a quick slot.
	/// </summary>
	public static bool bQuickChestOpen = false;

	public Texture2D emptyTexture;

	public GUISkin FFGuiSkin;

	public Texture2D[] ItemIcons;

	public GUIStyle FFInvBack;

	public GUIStyle FFBankBack;

	public GUIStyle FFNanoBack;

	public GUIStyle FFInvTab;

	public GUIStyle FFNanoTab;

	public GUIStyle FFSlot;

	public GUIStyle FFSlotEmpty;

	public GUIStyle redItemBox;

	/// <summary>
	/// Scale and transparency of the dragged icon. DragZoom and DropZoom write them every frame and
	/// DoDragControls reads them.
	/// </summary>
	private float ZoomMultiplier = 1f;

	private float AlphaValue = 1f;

	/// <summary>
	/// True while DropZoom plays. DragButton ignores presses, releases and drags during that time.
	/// DoDragControls uses it to keep drawing the dropped icon after mDraggedControlID has gone
	/// back to 0.
	/// </summary>
	public static bool DropZoomAnimating = false;

	/// <summary>
	/// Set once a drag's DragZoom coroutine has been started, so the coroutine starts only once per
	/// drag. Any MouseUp clears it.
	/// </summary>
	private bool DoDragZoom;

	/// <summary>
	/// True while DragZoom runs. During that time the coroutine moves DragScalePivot and
	/// DoDragControls does not overwrite it.
	/// </summary>
	private bool DragZoomAnimating;

	private bool DoDropZoom;

	/// <summary>
	/// GUI-space point, with y counted from the top, that the dragged icon is centred on and scaled
	/// around.
	/// </summary>
	private Vector2 DragScalePivot;

	/// <summary>
	/// Top-left screen position of the slot an item was last dropped on. The PutItemIn… methods set
	/// it before starting DropZoom, so the landing icon is drawn there.
	/// </summary>
	private Vector2 DropTargetPositon = new Vector2(0f, 0f);

	/// <summary>
	/// Last attachment array passed to SetEmailItem. It is kept so ReEmailItem can add the
	/// received-mail entries again after the list has been rebuilt.
	/// </summary>
	private sItemBase[] mailArr;

	/// <summary>
	/// Whether OnGUI draws the PopupWindowType window. The buttons inside each window clear it
	/// together with PopupWindowIsModal.
	/// </summary>
	public bool ShowPopupWindow;

	/// <summary>
	/// ReceivePopupExit reads this to tell its caller whether a modal popup was closed.
	/// </summary>
	public bool PopupWindowIsModal;

	public bool isOtherItem;

	public sWindowType PopupWindowType;

	private int iAddSlot;

	/// <summary>
	/// Player components cached by SlotInit and ReceiveSetAvatarClothes. Equip checks, quick slots
	/// and the avatar preview dereference them, so one of those two methods must have run first.
	/// </summary>
	public Transform tOwnUser;

	public cnAvatarStatus status;

	public cnOwnAvatarStatus ownstatus;

	public Status baseStatus;

	public Transform userPref;

	public Transform nanoPref;

	public Texture PotionText;

	public Texture BoostText;

	public Texture FusionMatterBack;

	public Texture TarosBack;

	public Texture TarosIcon;

	public Texture TarosIconW;

	public Texture FreeChatIcon;

	public Texture dexlabsbut;

	public Texture rtTryOn;

	public Camera cmOwnAvatar;

	public Camera cmTryOn;

	public Camera cmInfo;

	/// <summary>
	/// Preview cameras for the three equipped nano slots. NanoClothes activates a camera's object
	/// only when its slot holds a nano, and the Render methods draw only the active ones.
	/// </summary>
	public Camera[] cmNano = new Camera[3];

	public Camera cmNpc;

	public GameObject OwnAvatar;

	/// <summary>
	/// Off-world preview objects for the three nano slots. NanoClothes creates each one on first
	/// use and reuses it afterwards.
	/// </summary>
	public GameObject[] Nano = new GameObject[3];

	/// <summary>
	/// Cap on recent-sale entries (slot type 12). When it is reached, ReceiveSellItem drops the
	/// oldest entry.
	/// </summary>
	private int RECENT_MAX = 5;

	public static int iWidth = 1020;

	public static int iHeight = 638;

	/// <summary>
	/// Displayed total: the text of iItemPrice × iOptCount, rebuilt on every AddCacuNum call.
	/// </summary>
	public string Money = "0";

	/// <summary>
	/// Count typed on the keypad. AddCacuNum keeps it between 0 and iMaxOptCount.
	/// </summary>
	public long iOptCount;

	public int iItemPrice;

	/// <summary>
	/// Upper bound for iOptCount. ReceiveDoCalculator sets it from the event, and DoUseGen sets it
	/// from the clicked stack's size.
	/// </summary>
	public long iMaxOptCount = 1L;

	/// <summary>
	/// Unique ID of the player seen by the last SlotInit. When it differs from uiOldID the list is
	/// emptied, so entries never carry over from one character to the next.
	/// </summary>
	public long uiID;

	public long uiOldID;

	/// <summary>
	/// Whether DoUse may show its first or second comparison window. Each window's close button
	/// clears its own flag, and PopupWindow sets both again.
	/// </summary>
	private bool bShowInfo1;

	private bool bShowInfo2;

	private bool bTryOn;

	/// <summary>
	/// Next window ID for DoUse's comparison windows. ID 0 belongs to the main popup, so these IDs
	/// start at 1.
	/// </summary>
	private int iInfoIndex = 1;

	public Rect rectCaculVal = new Rect(10f, 20f, 150f, 30f);

	public Rect rectCacuAction = new Rect(0f, 160f, 100f, 30f);

	public GameObject calcCallObj;

	public string strCacuOk;

	public string strCacuCancel;

	public Rect DoCacu = new Rect(25f, 50f, 70f, 100f);

	/// <summary>
	/// Keypad window rect; Start places it near the middle of the screen. rectDoUse is placed by
	/// ItemSlotPop before the UseGen window opens.
	/// </summary>
	public Rect rectCacu = new Rect(-1f, -1f, 0f, 0f);

	public Rect rectDoUse = new Rect(-1f, -1f, 0f, 0f);

	public GUIMode InvenMode;

	public int InvenSecondeMode;

	/// <summary>
	/// Size of the item popups. Awake derives CloseRect and the text areas from it, so changing it
	/// after Awake does not move them.
	/// </summary>
	public Rect PopupSize = new Rect(0f, 0f, 200f, 400f);

	public Rect CloseRect;

	public Rect DoBuyRect00 = new Rect(5f, 15f, 64f, 64f);

	public Rect DoBuyRect01 = new Rect(80f, 50f, 100f, 50f);

	public Rect DoBuyRect02;

	public Rect DoBuyGen00 = new Rect(5f, 5f, 64f, 64f);

	public Rect DoBuyGen01 = new Rect(80f, 50f, 150f, 20f);

	public Rect DoBuyGen02;

	public Rect DoBuyGen03 = new Rect(20f, 150f, 150f, 20f);

	public Rect DoGelCacu = new Rect(60f, 220f, 70f, 100f);

	public Rect DoBuyGen05 = new Rect(20f, 340f, 160f, 70f);

	public Rect DoBuyGen06 = new Rect(20f, 150f, 70f, 70f);

	/// <summary>
	/// Handler table filled by Awake, with one entry per FuncType value below Max.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[19];

	/// <summary>
	/// Every slot shown in any area, told apart by iSlotType and SlotID. Slot types: 0 equipped, 1
	/// inventory, 3 bank, 5 nano, 8 and 13 trade sides, 9 vendor, 12 recent sales, 14 and 15 mail,
	/// 16 quick, 17 store, 19–20 combine, 21–25 enchant, 26–29 break. Lookups use List.Find on
	/// these pairs, which returns the first match when a pair appears twice.
	/// </summary>
	public List<PlayerInventoryItem> PlayerInventoryList;

	/// <summary>
	/// Item being dragged. DragButton sets it on MouseDrag; it is cleared after a drop is handled
	/// or when DropZoom ends.
	/// </summary>
	public PlayerInventoryItem mActiveDragItem;

	/// <summary>
	/// Item that the popups, the Send… methods and OneClickItem act on. DragButton sets it before
	/// calling them.
	/// </summary>
	public PlayerInventoryItem mClickItem;

	/// <summary>
	/// Equipped items being compared in DoUse's side windows. DoInfo draws mInfo1 and DoInfo2 draws
	/// mInfo2.
	/// </summary>
	private PlayerInventoryItem[] mInfo = new PlayerInventoryItem[2];

	private PlayerInventoryItem mInfo1;

	private PlayerInventoryItem mInfo2;

	/// <summary>
	/// Control ID of the slot being dragged. Non-zero means a drag is in progress, and
	/// DoDragControls then draws the floating icon. Any MouseUp resets it to 0.
	/// </summary>
	public int mDraggedControlID;

	/// <summary>
	/// Screen rect of the slot the drag began in. DoDragControls draws the icon there during
	/// DropZoom.
	/// </summary>
	public Rect mDraggedControlRect;

	/// <summary>
	/// Item already sitting in a drop target, recorded by the PutItemIn… methods so that ToMove and
	/// ToEquipMove can swap slot IDs with it.
	/// </summary>
	private PlayerInventoryItem ToSlotItem;

	public NanoMachineScript nanoMachine;

	/// <summary>
	/// Vehicle model shown on the preview avatar. SetAnimation and ReturnGameAni destroy it before
	/// a new one is loaded or when the screen closes.
	/// </summary>
	private GameObject VehicleObj;

	/// <summary>
	/// True while an inspect popup for another player's item is open. DragButton does not open a
	/// second one until ReceivePopupExit clears this flag.
	/// </summary>
	public bool isInspectingItem;

	/// <summary>
	/// First instance to run Awake. Any later instance destroys its own game object.
	/// </summary>
	public static InventoryManagerScript Instance { get; private set; }

	public void ReceiveEvent(CnEvent myevent)
	{
		// There is no range or null check here: a FuncNumber outside 0..18 throws
		// IndexOutOfRangeException.
		arrayCallFunc[myevent.FuncNumber](myevent);
	}

	private void Awake()
	{
		// The indices match FuncType. 12 and 13 are assigned out of order, but every index from 0
		// to 18 is filled.
		arrayCallFunc[0] = ReceiveStartGUIMode;
		arrayCallFunc[1] = ReceiveItemMove;
		arrayCallFunc[2] = ReceiveDeleteItem;
		arrayCallFunc[3] = ReceiveSellItem;
		arrayCallFunc[4] = ReceiveRecentItem;
		arrayCallFunc[5] = ReceiveDelRecent;
		arrayCallFunc[6] = ReceiveInitSlot;
		arrayCallFunc[7] = ReceiveRegisterItem;
		arrayCallFunc[8] = ReceiveUnRegisterItem;
		arrayCallFunc[9] = ReceiveDelTrade;
		arrayCallFunc[10] = ReceiveDoCalculator;
		arrayCallFunc[11] = SetNpc;
		arrayCallFunc[13] = ReceivePopupExit;
		arrayCallFunc[14] = ReceiveNanoPacket;
		arrayCallFunc[12] = SetEmailItem;
		arrayCallFunc[15] = ReceiveSetAvatarClothes;
		arrayCallFunc[16] = ReceiveUseQuick;
		arrayCallFunc[17] = RecevieSlotClear;
		arrayCallFunc[18] = ReceiveCheckVehicleFirstuse;
		// With the default PopupSize of 200×400 this gives CloseRect (175, 5, 20, 20), DoBuyRect02
		// (20, 100, 160, 345) and DoBuyGen02 (20, 100, 160, 150).
		CloseRect = new Rect(PopupSize.width - 25f, 5f, 20f, 20f);
		DoBuyRect02 = new Rect(20f, 100f, PopupSize.width - 40f, PopupSize.height - 55f);
		DoBuyGen02 = new Rect(20f, 100f, PopupSize.width - 40f, PopupSize.height - 250f);
		// Unity's GetComponentInChildren also searches this object itself. If no NanoMachineScript
		// is found the field stays null and Update skips its mirroring.
		nanoMachine = GetComponentInChildren(typeof(NanoMachineScript)) as NanoMachineScript;
		// The handler table above is filled on every instance; only the first instance becomes
		// Instance.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		// The list is created here, after Awake, so any handler that touches PlayerInventoryList
		// must not run before Start.
		PlayerInventoryList = new List<PlayerInventoryItem>();
		emptyTexture = AssetLoader.LoadCustom("FFRGui/Common/empty.png", typeof(Texture2D)) as Texture2D;
		// Places the 115×200 keypad near the screen centre. On a 1920×1080 screen it starts at
		// (860, 340).
		rectCacu = new Rect(Screen.width / 2 - 100, Screen.height / 2 - 200, 115f, 200f);
	}

	private void Update()
	{
		// The popup helper is updated only while one of its popups is showing.
		if (PopupControll.IsShowPopup())
		{
			PopupControll.Update();
		}
		// Popup state is copied into nanoMachine every frame so it stays current. The money totals
		// need ownstatus, which stays null until SlotInit or ReceiveSetAvatarClothes has run.
		if ((bool)nanoMachine)
		{
			nanoMachine.bShowPopupWindow = ShowPopupWindow;
			nanoMachine.PopupWindowType = PopupWindowType;
			if (ownstatus != null)
			{
				Panel_PCStuffScript.iTaros = ownstatus.iTaros;
				Panel_PCStuffScript.iFusionMatter = ownstatus.iFusionMatter;
			}
		}
	}

	/// <summary>
	/// Opens the given popup as modal and re-enables both DoUse comparison windows. The popup is
	/// closed by its own buttons or by ReceivePopupExit.
	/// </summary>
	public void PopupWindow(sWindowType type)
	{
		PopupWindowType = type;
		PopupWindowIsModal = true;
		ShowPopupWindow = true;
		bShowInfo2 = true;
		bShowInfo1 = true;
	}

	/// <summary>
	/// Decides whether the player may wear the item now. Types 7 and above are refused except 10.
	/// Each allowed type picks a table number, and a CnEvent query returns the equipment table for
	/// it. The upper 16 bits of iOpt name a second row. When combining is on and that row is
	/// non-zero, the level requirement comes from the item's own row but sex and mentor come from
	/// the second row; otherwise all three come from the item's own row.
	/// </summary>
	public bool EnableEquip(int iItemType, int iID, int iOpt)
	{
		int num = 0;
		if (iItemType >= 7 && iItemType != 10)
		{
			return false;
		}
		switch (iItemType)
		{
		case 0:
			num = 25;
			break;
		case 1:
			num = 23;
			break;
		case 2:
			num = 22;
			break;
		case 3:
			num = 24;
			break;
		case 4:
			num = 20;
			break;
		case 5:
			num = 19;
			break;
		case 6:
			num = 17;
			break;
		case 10:
			num = 26;
			break;
		}
		// Example: iOpt 0x00050003 gives num2 = 5, so row 5 supplies the sex and mentor rules. The
		// low half of iOpt is not used here.
		int num2 = (iOpt >> 16) & 0xFFFF;
		if (localized.combine == eCombine.On && num2 > 0)
		{
			CnEvent recievedEvent = new CnEvent(1, 0);
			CnEvent.SendEvent(recievedEvent, num);
			EquipmentItemTableScript equipmentItemTableScript = (EquipmentItemTableScript)recievedEvent[0];
			ItemElement itemElement = (ItemElement)equipmentItemTableScript.GetAt(0, iID);
			ItemElement itemElement2 = (ItemElement)equipmentItemTableScript.GetAt(0, num2);
			// A requirement of 0 or less means no requirement. Otherwise it must equal the
			// player's gender value or guide value.
			if (baseStatus.iLevel >= itemElement.m_iMinReqLev && (itemElement2.m_iReqSex <= 0 || itemElement2.m_iReqSex == status.iGender) && (itemElement2.m_iMentor <= 0 || itemElement2.m_iMentor == ownstatus.iGuide))
			{
				return true;
			}
			return false;
		}
		CnEvent recievedEvent2 = new CnEvent(1, 0);
		CnEvent.SendEvent(recievedEvent2, num);
		EquipmentItemTableScript equipmentItemTableScript2 = (EquipmentItemTableScript)recievedEvent2[0];
		ItemElement itemElement3 = (ItemElement)equipmentItemTableScript2.GetAt(0, iID);
		if (baseStatus.iLevel >= itemElement3.m_iMinReqLev && (itemElement3.m_iReqSex <= 0 || itemElement3.m_iReqSex == status.iGender) && (itemElement3.m_iMentor <= 0 || itemElement3.m_iMentor == ownstatus.iGuide))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same type filter, table choice and second-row rule as EnableEquip but leaves out
	/// the level test. DoButton uses it to decide whether to offer Try On for vendor stock,
	/// including stock above the player's level.
	/// </summary>
	public bool EnableTryEquip(int iItemType, int iID, int iOpt)
	{
		int num = 0;
		if (iItemType >= 7 && iItemType != 10)
		{
			return false;
		}
		switch (iItemType)
		{
		case 0:
			num = 25;
			break;
		case 1:
			num = 23;
			break;
		case 2:
			num = 22;
			break;
		case 3:
			num = 24;
			break;
		case 4:
			num = 20;
			break;
		case 5:
			num = 19;
			break;
		case 6:
			num = 17;
			break;
		case 10:
			num = 26;
			break;
		}
		int num2 = (iOpt >> 16) & 0xFFFF;
		if (localized.combine == eCombine.On && num2 > 0)
		{
			CnEvent recievedEvent = new CnEvent(1, 0);
			CnEvent.SendEvent(recievedEvent, num);
			EquipmentItemTableScript equipmentItemTableScript = (EquipmentItemTableScript)recievedEvent[0];
			ItemElement itemElement = (ItemElement)equipmentItemTableScript.GetAt(0, iID);
			ItemElement itemElement2 = (ItemElement)equipmentItemTableScript.GetAt(0, num2);
			if ((itemElement2.m_iReqSex <= 0 || itemElement2.m_iReqSex == status.iGender) && (itemElement2.m_iMentor <= 0 || itemElement2.m_iMentor == ownstatus.iGuide))
			{
				return true;
			}
			return false;
		}
		CnEvent recievedEvent2 = new CnEvent(1, 0);
		CnEvent.SendEvent(recievedEvent2, num);
		EquipmentItemTableScript equipmentItemTableScript2 = (EquipmentItemTableScript)recievedEvent2[0];
		ItemElement itemElement3 = (ItemElement)equipmentItemTableScript2.GetAt(0, iID);
		if ((itemElement3.m_iReqSex <= 0 || itemElement3.m_iReqSex == status.iGender) && (itemElement3.m_iMentor <= 0 || itemElement3.m_iMentor == ownstatus.iGuide))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds an inventory entry (slot type 1, not equipped) for each occupied slot among the first
	/// 50 entries of the returned array, so that array must hold at least 50. Slots without an icon
	/// element are skipped, and a missing icon image is loaded on the slot first. Nothing is
	/// removed here; callers run SlotInit beforehand so a rebuild does not duplicate entries.
	/// </summary>
	private void GetInventorySlot()
	{
		CnEvent recievedEvent = new CnEvent(5, 16, 1);
		CnEvent.SendEvent(recievedEvent, 1, 0);
		OCSlotEntity[] array = (OCSlotEntity[])recievedEvent[0];
		for (int i = 0; i < 50; i++)
		{
			if (array[i] == null || array[i].Empty || array[i].pIconElement == null)
			{
				continue;
			}
			sItemType sItemType = (sItemType)array[i].Item.iItemType;
			if (array[i].pIconImage == null)
			{
				array[i].LoadIconImage();
			}
			PlayerInventoryItem item = new PlayerInventoryItem
			{
				iSlotType = 1,
				SlotID = array[i].Colum,
				Name = "",
				iTimeLimit = array[i].Item.iItemTimeLimit,
				icon = array[i].pIconImage,
				ItemType = sItemType,
				iID = array[i].Item.iItemTableID,
				iOpt = array[i].Item.iItemOpt,
				IsEquipped = false
			};
			PlayerInventoryList.Add(item);
		}
	}

	/// <summary>
	/// Merges partial stacks by requesting server moves. Stacks are grouped by item ID, type, time
	/// limit and bound state. In each group the largest count becomes the root, and every other
	/// stack is moved onto it. Only unequipped inventory items with counts 1..9999 and a table
	/// stack limit above 1 take part; chests count as stackable to 9999. Example: stacks of 4, 10
	/// and 2 give root 10 and two move requests. The list itself is not edited here.
	/// </summary>
	public void StackInventoryItems()
	{
		if ((System.DateTime.Now - lastSortTime).TotalSeconds < 5)
		{
			return;
		}
		lastSortTime = System.DateTime.Now;

		var rootStackItems = new Dictionary<string, PlayerInventoryItem>();
		var moveFrom = new List<PlayerInventoryItem>(PlayerInventoryList.Count);

		try
		{
			foreach (var item in PlayerInventoryList)
			{
				if (item.iSlotType != (int)eSlotType.eSlotType_Inventory || item.IsEquipped || item.iOpt <= 0 || item.iOpt > 9999)
					continue;

				var itemTable = TableContainer.GetItemTable(item.ItemType);
				var itemTableData = itemTable.GetAt(0, item.iID);
				var stackNum = itemTableData.m_iStackNumber;
				if (item.ItemType == sItemType.eItemType_Chest)
				{
					stackNum = 9999;
				}
				if (stackNum <= 1)
					continue;

				var isBoundBag = BoundManager.IsBoundBag(item.SlotID, (int)item.ItemType, item.iID);
				// Bound and unbound copies of one item get different keys, so they are never
				// merged with each other.
				var key = string.Format("{0}_{1}_{2}_{3}", item.iID, item.ItemType, item.iTimeLimit, isBoundBag);

				PlayerInventoryItem rootStackItem;
				if (rootStackItems.TryGetValue(key, out rootStackItem))
				{
					// On equal counts the earlier stack stays the root. A larger stack replaces
					// it, and the old root joins moveFrom.
					if (item.iOpt > rootStackItem.iOpt)
					{
						moveFrom.Add(rootStackItem);
						rootStackItems[key] = item;
					}
					else
					{
						moveFrom.Add(item);
					}
				}
				else
				{
					rootStackItems[key] = item;
				}
			}

			var packetSize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_MOVE));

			// Keys are rebuilt at send time so every stack targets the final root. In the example,
			// 4 was the first root and entered moveFrom when 10 replaced it, and its move still
			// goes to the 10.
			moveFrom.ForEach((stackItem) =>
			{
				var key = string.Format("{0}_{1}_{2}_{3}", stackItem.iID, stackItem.ItemType, stackItem.iTimeLimit, BoundManager.IsBoundBag(stackItem.SlotID, (int)stackItem.ItemType, stackItem.iID));
				PlayerInventoryItem rooStackItem;
				if (rootStackItems.TryGetValue(key, out rooStackItem))
				{
					Logger.LogWarning(string.Format("iFromSlotNum: {0} iToSlotNum: {1}", stackItem.SlotID, rooStackItem.SlotID));

					var packet = new sP_CL2FE_REQ_ITEM_MOVE
					{
						eFrom = (int)eSlotType.eSlotType_Inventory,
						iFromSlotNum = stackItem.SlotID,
						eTo = (int)eSlotType.eSlotType_Inventory,
						iToSlotNum = rooStackItem.SlotID
					};

					// One packet is sent per merge, in list order, without waiting for replies.
					CnEvent.SendPacket(packetSize, PacketType.REQ_ITEM_MOVE, packet);
				}
			});
		}
		catch (Exception ex)
		{
			// Any exception ends the pass. It is logged, and moves not yet sent are dropped.
			Logger.LogError("SortInventoryItems ERR: " + ex);
		}
	}

	/// <summary>
	/// Sort order for SortInventoryItems: lower item type first, then lower item ID, then the
	/// larger count first. Example: (type 7, id 3, count 5) comes before (7, 3, 2) and after (0, 9,
	/// any count).
	/// </summary>
	private static bool SortKeyLess(int tA, int iA, int oA, int tB, int iB, int oB)
	{
		if (tA != tB) return tA < tB;
		if (iA != iB) return iA < iB;
		return oA > oB;
	}

	/// <summary>
	/// Rearranges the whole inventory. It simulates the sort on parallel arrays indexed by slot,
	/// records every step as a (from, to) pair, then sends those pairs as move requests. Phase one
	/// pours each stack into earlier matching stacks. Phase two is a selection sort that brings the
	/// smallest remaining key into each slot in turn. It is throttled like StackInventoryItems, and
	/// the list is not edited here.
	/// </summary>
	public void SortInventoryItems()
	{
		if ((System.DateTime.Now - lastSortAllTime).TotalSeconds < 5)
		{
			return;
		}
		lastSortAllTime = System.DateTime.Now;
		try
		{
			// Parallel arrays indexed by inventory slot. itemId 0 marks an empty slot. maxStack
			// starts at 1, so empty or unknown slots never count as stackable.
			int size = Cached.MaxBagSlotCount;
			int[] itemId = new int[size];
			int[] type = new int[size];
			int[] opt = new int[size];
			int[] maxStack = new int[size];
			int[] timelim = new int[size];
			bool[] bound = new bool[size];
			for (int i = 0; i < size; i++) maxStack[i] = 1;

			foreach (PlayerInventoryItem item in PlayerInventoryList)
			{
				if (item == null || item.iSlotType != (int)eSlotType.eSlotType_Inventory) continue;
				// Slot IDs outside 0..size-1 are ignored, so the arrays are never indexed out of
				// range.
				if (item.SlotID < 0 || item.SlotID >= size) continue;

				itemId[item.SlotID] = item.iID;
				type[item.SlotID] = (int)item.ItemType;
				opt[item.SlotID] = item.iOpt;
				timelim[item.SlotID] = item.iTimeLimit;

				int stackCap = 1;
				// A missing table or row leaves the cap at 1, and caps below 1 are raised to 1.
				// Such items only move in the ordering phase.
				BaseTableObject itemTable = TableContainer.GetItemTable(item.ItemType);
				BaseTableElement d = itemTable != null ? itemTable.GetAt(0, item.iID) : null;
				if (d != null) stackCap = d.m_iStackNumber;
				if (item.ItemType == sItemType.eItemType_Chest) stackCap = 9999;
				if (stackCap < 1) stackCap = 1;
				maxStack[item.SlotID] = stackCap;

				bound[item.SlotID] = BoundManager.IsBoundBag(item.SlotID, (int)item.ItemType, item.iID);
			}

			var stacks = new List<int[]>();
			// Phase one: each stackable source scans the slots before it for the same ID, type,
			// time limit and bound flag, and records a move into each match it pours into.
			for (int src = 0; src < size; src++)
			{
				if (itemId[src] == 0 || maxStack[src] <= 1 || opt[src] <= 0) continue;
				for (int dst = 0; dst < src; dst++)
				{
					if (itemId[dst] != itemId[src]) continue;
					if (type[dst] != type[src]) continue;
					if (timelim[dst] != timelim[src]) continue;
					if (bound[dst] != bound[src]) continue;
					if (maxStack[dst] <= 1 || opt[dst] <= 0 || opt[src] <= 0) continue;

					stacks.Add(new int[] { src, dst });

					// Example with cap 10: dst holds 7 and src holds 6. Combined is 13, so dst
					// becomes 10, src keeps 3, and the scan goes on to later dst slots. If src
					// held 2 instead, dst becomes 9, src is emptied and the scan stops.
					int combined = opt[src] + opt[dst];
					if (combined > maxStack[dst])
					{
						opt[dst] = maxStack[dst];
						opt[src] = combined - maxStack[dst];
					}
					else
					{
						opt[dst] = combined;
						itemId[src] = 0;
						type[src] = 0;
						opt[src] = 0;
						maxStack[src] = 1;
						timelim[src] = 0;
						bound[src] = false;
						break;
					}
				}
			}

			// Phase two: for each slot in turn, the smallest SortKeyLess key among the slots from
			// dst onward is swapped in.
			for (int dst = 0; dst < size; dst++)
			{
				int candSrc = -1;
				for (int i = dst; i < size; i++)
				{
					if (itemId[i] == 0) continue;
					if (candSrc == -1 || SortKeyLess(type[i], itemId[i], opt[i], type[candSrc], itemId[candSrc], opt[candSrc]))
						candSrc = i;
				}
				// From dst onward only empty slots remain, so every slot before dst is already in
				// order.
				if (candSrc == -1) break;

				if (candSrc != dst)
				{
					// Under phase one's model, a move between two matching stackable slots merges
					// them instead of swapping. Such a pair is therefore left in place rather than
					// recorded as a swap.
					bool wouldRemergeSelf = itemId[dst] != 0 && itemId[dst] == itemId[candSrc]
						&& type[dst] == type[candSrc] && timelim[dst] == timelim[candSrc]
						&& bound[dst] == bound[candSrc] && maxStack[dst] > 1 && opt[dst] > 0
						&& opt[candSrc] > 0;
					if (!wouldRemergeSelf)
					{
						stacks.Add(new int[] { candSrc, dst });
						// All six arrays are swapped together so each slot's data stays consistent
						// for later key comparisons and re-merge tests.
						int tmpId = itemId[dst]; int tmpType = type[dst]; int tmpOpt = opt[dst];
						int tmpMax = maxStack[dst]; int tmpTim = timelim[dst]; bool tmpBound = bound[dst];
						itemId[dst] = itemId[candSrc]; type[dst] = type[candSrc]; opt[dst] = opt[candSrc];
						maxStack[dst] = maxStack[candSrc]; timelim[dst] = timelim[candSrc]; bound[dst] = bound[candSrc];
						itemId[candSrc] = tmpId; type[candSrc] = tmpType; opt[candSrc] = tmpOpt;
						maxStack[candSrc] = tmpMax; timelim[candSrc] = tmpTim; bound[candSrc] = tmpBound;
					}
				}
			}

			// Pairs are sent in recorded order, because each step assumes the slot contents left
			// by the steps before it.
			int packetSize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_MOVE));
			for (int k = 0; k < stacks.Count; k++)
			{
				var p = new sP_CL2FE_REQ_ITEM_MOVE
				{
					eFrom = (int)eSlotType.eSlotType_Inventory,
					iFromSlotNum = stacks[k][0],
					eTo = (int)eSlotType.eSlotType_Inventory,
					iToSlotNum = stacks[k][1]
				};
				CnEvent.SendPacket(packetSize, PacketType.REQ_ITEM_MOVE, p);
			}
		}
		catch (Exception ex)
		{
			// Any exception stops the sort and is logged. Moves not yet sent are dropped.
			Logger.LogError("SortInventoryItems(all) ERR: " + ex);
		}
	}

	/// <summary>
	/// Sends one delete request per unlocked inventory slot in the given list, and first starts the
	/// delete effect when the list holds an entry for that slot. Locked slots are skipped without a
	/// message, a null list does nothing, and PlayerInventoryList is not edited here.
	/// </summary>
	public void DeleteInventorySlots(List<int> slots)
	{
		if (slots == null)
			return;

		var packetSize = Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE));
		for (int i = 0; i < slots.Count; i++)
		{
			if (!LockManager.IsLocked(slots[i]))
			{
				int delSlot = slots[i];
				PlayerInventoryItem item = PlayerInventoryList.Find((PlayerInventoryItem PII) =>
					(PII.iSlotType == (int)eSlotType.eSlotType_Inventory) && (PII.SlotID == delSlot));
				if (item != null)
					ItemFx.StartDelete(delSlot, item.icon, Cached.GUIStyles[$"FFSLOT_{item.iRarity}"]);

				var packet = new sP_CL2FE_REQ_PC_ITEM_DELETE
				{
					eIL = (int)eSlotType.eSlotType_Inventory,
					iSlotNum = slots[i]
				};
				CnEvent.SendPacket(packetSize, PacketType.REQ_PC_ITEM_DELETE, packet);
			}
		}
	}

	/// <summary>
	/// Adds entries for equipped items from the first 12 slots of the returned array. When the
	/// quick-slot feature is on, it also rebuilds the eight quick-slot entries and the static
	/// QuickItem and QuickInfo data from ownstatus.quickSlot, so ownstatus must be cached first.
	/// </summary>
	private void GetEquipSlot()
	{
		CnEvent recievedEvent = new CnEvent(5, 16, 1);
		CnEvent.SendEvent(recievedEvent, 0, 0);
		OCSlotEntity[] array = (OCSlotEntity[])recievedEvent[0];
		for (int i = 0; i < 12; i++)
		{
			if (array[i] == null || array[i].Empty)
			{
				continue;
			}
			sItemType sItemType = (sItemType)array[i].Item.iItemType;
			if (array[i].pIconImage == null)
			{
				array[i].LoadIconImage();
			}
			// Equipped entries use slot type 0, the equip column as SlotID and IsEquipped true.
			// Their icon is made from the icon element rather than taken from the slot's loaded
			// image.
			PlayerInventoryList.Add(new PlayerInventoryItem(0, array[i].Colum, "", array[i].Item.iItemTimeLimit, AvatarUtil.GetIconTexture(array[i].pIconElement), sItemType, array[i].Item.iItemTableID, array[i].Item.iItemOpt, true));
		}
		if (localized.quickSlot == eQuickSlot.On)
		{
			Predicate<PlayerInventoryItem> predicate = null;
			for (int j = 0; j < 8; j++)
			{
				// An empty quick slot resets its QuickItem and QuickInfo data and adds no list
				// entry.
				if (ownstatus.quickSlot[j].iID <= 0)
				{
					QuickItem[j] = 0;
					QuickInfo[j].t = null;
					QuickInfo[j].bEmpty = false;
					QuickInfo[j].count = 0;
					QuickInfo[j].type = 0;
					continue;
				}
				int type = ownstatus.quickSlot[j].iType;
				// A stored type of 0 is read as 7, the general item type, for both the icon and
				// the entry.
				if (type == 0)
				{
					type = 7;
				}
				QuickInfo[j].type = type;
				QuickInfo[j].t = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(type, ownstatus.quickSlot[j].iID, 1));
				// Quick entries use slot type 16 with the quick index as SlotID and a count of 0.
				// The live count goes into QuickInfo instead.
				PlayerInventoryList.Add(new PlayerInventoryItem(16, j, "", 0, QuickInfo[j].t, (sItemType)type, ownstatus.quickSlot[j].iID, 0, true));
				List<PlayerInventoryItem> list = PlayerInventoryList;
				// The predicate is built once and captures j. C# shares a for-loop variable across
				// iterations, so each Find, which runs at once, tests the current j and matches
				// the entry just added.
				Predicate<PlayerInventoryItem> match;
				if ((match = predicate) == null)
				{
					match = (predicate = (PlayerInventoryItem PII) => (PII.iSlotType == 16) && (PII.SlotID == j));
				}
				PlayerInventoryItem playerInventoryItem = list.Find(match);
				if (playerInventoryItem != null)
				{
					playerInventoryItem.iQuickSlot = j;
				}
				QuickItem[j] = ownstatus.quickSlot[j].iID;
				// Looks up the inventory slot holding this item. -1 means none holds it, so the
				// quick slot shows as empty; otherwise the count is read from that slot.
				CnEvent recievedEvent2 = new CnEvent(5, 16, 7);
				CnEvent.SendEvent(recievedEvent2, 1, 0, (int)ownstatus.quickSlot[j].iID, type);
				if ((int)recievedEvent2[0] == -1)
				{
					QuickInfo[j].bEmpty = true;
					QuickInfo[j].count = 0;
					continue;
				}
				QuickInfo[j].bEmpty = false;
				int num = (int)recievedEvent2[0];
				CnEvent cnEvent = new CnEvent(5, 16, 0)
				{
					[0] = 1,
					[1] = 0,
					[2] = num
				};
				CnEvent.SendEvent(cnEvent);
				OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
				QuickInfo[j].count = (oCSlotEntity != null ? oCSlotEntity.Item.iItemOpt : 0);
			}
		}
	}

	/// <summary>
	/// Picks the badge texture for nano group 0, 1 or 2. Any other group gets null, which leaves
	/// the entry without a sub-icon.
	/// </summary>
	private Texture2D SetNanoSlotInfoTex(NanoElement _nanoData)
	{
		switch (_nanoData.m_iNanoGroup)
		{
		case 0:
			return AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Common/LevelNano_Slot.png"), typeof(Texture2D), true, false) as Texture2D;
		case 1:
			return AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Common/WorldNano_Slot.png"), typeof(Texture2D), true, false) as Texture2D;
		case 2:
			return AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/Common/EventNano_Slot.png"), typeof(Texture2D), true, false) as Texture2D;
		default:
			return null;
		}
	}

	/// <summary>
	/// True when any of the three equipped nano slots holds this nano's table ID.
	/// </summary>
	private bool IsNanoEquipped(OCSlotEntity nanoSlot)
	{
		for (int i = 0; i < 3; i++)
		{
			if (ownstatus.iNanoSlot[i] == nanoSlot.Item.iItemTableID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lists nano table rows 1..41 whose group is 0 or more and whose level is within the content
	/// cap. Owned nanos, those with an entry in the returned array, carry the owned slot's data and
	/// an outlined icon. Unowned nanos get iOpt -1 and another icon type, and ItemSlotPop opens
	/// NextNano for them.
	/// </summary>
	private void GetNanoSlot()
	{
		CnEvent cnEvent = new CnEvent(5, 16, 1);
		CnEvent.SendEvent(cnEvent, 5, 0);
		OCSlotEntity[] array = (OCSlotEntity[])cnEvent[0];
		NanoTableScript nanoTableScript = (NanoTableScript)TableContainer.GetTable(9);
		int num = 0;
		for (int i = 0; i < 41; i++)
		{
			// The array is indexed from 0 and the table from 1, so array entry 4 belongs to table
			// row 5.
			int num2 = i;
			int num3 = i + 1;
			// A missing table row is logged and skipped without advancing SlotID.
			if (nanoTableScript.m_pNanoData[num3] == null)
			{
				Logger.LogError("_nanoTable.m_pNanoData  " + num3.ToString() + " is null!");
			}
			else if (nanoTableScript.m_pNanoData[num3].m_iNanoGroup >= 0)
			{
				// A negative content cap means no cap. Nanos above a non-negative cap are not
				// listed at all.
				int contentCap = DongLoader.GetContentLevelCap();
				if (contentCap < 0 || nanoTableScript.m_pNanoData[num3].m_iNanoLevel <= contentCap)
				{
					try
					{
						if (array[num2] != null)
						{
							NanoElement nanoElement = nanoTableScript.m_pNanoData[num3];
							int num4 = 64;
							int num5 = 64;
							Texture2D texture2D = TextureHandler.ResizeTexture(AvatarUtil.GetIconTexture(new IconElement
							{
								m_iIconNumber = nanoTableScript.m_pNanoIconData[nanoElement.m_iIcon1].m_iIconNumber,
								m_iIconType = 1
							}), num4, num5, $"nano64_{nanoElement.m_iNanoNumber}");
							// Owned entries keep the owned slot's ID, count and time limit.
							// IsEquipped tells whether any of the three nano slots holds this
							// table ID.
							PlayerInventoryItem item = new PlayerInventoryItem
							{
								iSlotType = 5,
								SlotID = num,
								Name = "",
								iTimeLimit = array[num2].Item.iItemTimeLimit,
								icon = TextureHandler.SetOutline(texture2D, Cached.NanoStyleColors[nanoElement.m_iStyle], 2, $"nano_{nanoElement.m_iNanoNumber}"),
								ItemType = sItemType.eItemType_Nano,
								iID = array[num2].Item.iItemTableID,
								iOpt = array[num2].Item.iItemOpt,
								IsEquipped = IsNanoEquipped(array[num2]),
								subIcon = SetNanoSlotInfoTex(nanoElement),
								iNanoGroupID = nanoElement.m_iNanoGroup,
								NanoSlotDef = new Models.NanoSlotDef
								{
									NanoGroup = nanoElement.m_iNanoGroup,
									NanoStyle = nanoElement.m_iStyle,
									NanoLevel = nanoElement.m_iNanoLevel
								}
							};
							PlayerInventoryList.Add(item);
							num++;
							continue;
						}
						// Not owned: the entry carries the row's nano number as its ID, and iOpt
						// -1 marks it as unowned.
						NanoElement nanoElement2 = nanoTableScript.m_pNanoData[num3];
						if (nanoElement2 == null)
						{
							continue;
						}
						int num6 = 64;
						int num7 = 64;
						Texture2D texture2D2 = TextureHandler.ResizeTexture(AvatarUtil.GetIconTexture(new IconElement
						{
							m_iIconNumber = nanoTableScript.m_pNanoIconData[nanoElement2.m_iIcon1].m_iIconNumber,
							m_iIconType = 5
						}), num6, num7, $"lnano64_{nanoElement2.m_iNanoNumber}");
						PlayerInventoryItem item2 = new PlayerInventoryItem
						{
							iSlotType = 5,
							SlotID = num,
							Name = "",
							icon = texture2D2,
							ItemType = sItemType.eItemType_Nano,
							iID = nanoElement2.m_iNanoNumber,
							iOpt = -1,
							IsEquipped = false,
							subIcon = SetNanoSlotInfoTex(nanoElement2),
							iNanoGroupID = nanoElement2.m_iNanoGroup,
							NanoSlotDef = new Models.NanoSlotDef
							{
								NanoGroup = nanoElement2.m_iNanoGroup,
								NanoStyle = nanoElement2.m_iStyle,
								NanoLevel = nanoElement2.m_iNanoLevel
							}
						};
						PlayerInventoryList.Add(item2);
						// SlotID advances only for rows actually added, so the nano grid has no
						// gaps.
						num++;
					}
					catch (Exception ex)
					{
						// A failure while building one row is logged and the loop moves on, so one
						// bad icon does not hide the other nanos.
						Logger.LogError("GetNanoSlot ERR: " + ex);
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds every non-empty bank slot as slot type 3, walking the whole returned array instead of a
	/// fixed count.
	/// </summary>
	private void GetBankSlot()
	{
		CnEvent cnEvent = new CnEvent(5, 16, 1);
		CnEvent.SendEvent(cnEvent, 3, 0);
		OCSlotEntity[] obj = (OCSlotEntity[])cnEvent[0];
		int num = obj.Length;
		for (int i = 0; i < num; i++)
		{
			OCSlotEntity oCSlotEntity = obj[i];
			if (oCSlotEntity != null && !oCSlotEntity.Empty)
			{
				sItemType itemType = (sItemType)oCSlotEntity.Item.iItemType;
				if (oCSlotEntity.pIconImage == null)
				{
					oCSlotEntity.LoadIconImage();
				}
				PlayerInventoryList.Add(new PlayerInventoryItem(3, oCSlotEntity.Colum, "", oCSlotEntity.Item.iItemTimeLimit, AvatarUtil.GetIconTexture(oCSlotEntity.pIconElement), itemType, oCSlotEntity.Item.iItemTableID, oCSlotEntity.Item.iItemOpt, false));
			}
		}
	}

	/// <summary>
	/// Replaces all vendor entries (slot type 9) with the items in the update packet. Entries with
	/// iID 0 or less are dropped, and the rest are numbered in order.
	/// </summary>
	private void SetVendorSlot(sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC succ)
	{
		Logger.LogWarning("SetVendorSlot - sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC ");
		int num = 0;
		ArrayList arrayList = new ArrayList();
		// Matches are collected first and removed in a second loop, because removing from a List
		// inside its own foreach throws InvalidOperationException.
		foreach (PlayerInventoryItem playerInventoryList in PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 9)
			{
				arrayList.Add(playerInventoryList);
			}
		}
		foreach (PlayerInventoryItem item in arrayList)
		{
			PlayerInventoryList.Remove(item);
		}
		sItemVendor[] item2 = succ.item;
		int num2 = item2.Length;
		for (int i = 0; i < num2; i++)
		{
			sItemVendor sItemVendor2 = item2[i];
			// SlotID counts only listed items. Example: items at packet positions 0, 2 and 3, with
			// position 1 empty, get SlotIDs 0, 1 and 2.
			if (sItemVendor2.item.iID > 0)
			{
				IconElement equipIconElement = AvatarUtil.GetEquipIconElement(sItemVendor2.item.iType, sItemVendor2.item.iID, sItemVendor2.item.iOpt);
				PlayerInventoryList.Add(new PlayerInventoryItem(9, num, "", sItemVendor2.item.iTimeLimit, AvatarUtil.GetIconTexture(equipIconElement), (sItemType)(int)sItemVendor2.item.iType, (int)sItemVendor2.item.iID, sItemVendor2.item.iOpt, false));
				Logger.Log($"vendor item type {sItemVendor2.item.iType} id {sItemVendor2.item.iID} opt {sItemVendor2.item.iOpt} timelimit {sItemVendor2.item.iTimeLimit}");
				num++;
			}
		}
	}

	/// <summary>
	/// Keeps an off-world copy of the local avatar for the character preview. On the first call it
	/// is created on the OwnUser layer at y -1000, and its render camera is aimed at it and
	/// disabled. Every call then copies equipment, attributes and options from the player's status
	/// and reapplies the look.
	/// </summary>
	private void AvatarClothes()
	{
		sPCStyle style = status.GetStyle();
		if (OwnAvatar == null)
		{
			OwnAvatar = new GameObject("OwnUserAvatar");
			OwnAvatar.AddComponent(typeof(cnAvatarStatus));
			(OwnAvatar.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).bHighQualitySkin = true;
			OwnAvatar.layer = LayerMask.NameToLayer("OwnUser");
			OwnAvatar.transform.position = new Vector3(0f, -1000f, 0f);
			cnSimpleCharRenderCamera obj = cmOwnAvatar.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
			obj.Distance = 2.65f;
			obj.fHeight = 1f;
			obj.SetAvatar(OwnAvatar.transform);
			cmOwnAvatar.enabled = false;
		}
		cnAvatarStatus cnAvatarStatus = OwnAvatar.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		// Slots 0–6 and 9–11 are copied from the player. Slots 7 and 8 keep whatever the preview
		// already had.
		cnAvatarStatus.iEquipSlot[2] = status.iEquipSlot[2];
		cnAvatarStatus.iEquipSlot[1] = status.iEquipSlot[1];
		cnAvatarStatus.iEquipSlot[3] = status.iEquipSlot[3];
		cnAvatarStatus.iEquipSlot[0] = status.iEquipSlot[0];
		cnAvatarStatus.iEquipSlot[6] = status.iEquipSlot[6];
		cnAvatarStatus.iEquipSlot[5] = status.iEquipSlot[5];
		cnAvatarStatus.iEquipSlot[4] = status.iEquipSlot[4];
		cnAvatarStatus.iEquipSlot[9] = status.iEquipSlot[9];
		cnAvatarStatus.iEquipSlot[10] = status.iEquipSlot[10];
		cnAvatarStatus.iEquipSlot[11] = status.iEquipSlot[11];
		cnAvatarStatus.iID = Cached.localID;
		// The loop stops at the shorter attribute array and assumes the option arrays are at least
		// as long.
		for (int i = 0; i < status.iEquipAttri.Length && i < cnAvatarStatus.iEquipAttri.Length; i++)
		{
			cnAvatarStatus.iEquipAttri[i] = status.iEquipAttri[i];
			cnAvatarStatus.iEquipOpt[i] = status.iEquipOpt[i];
		}
		HideManager.RegisterLocalAvatar(cnAvatarStatus);
		DyeManager.RegisterLocalPreview(cnAvatarStatus);
		cnAvatarStatus.SetLook(style);
	}

	/// <summary>
	/// For each of the three nano slots, an equipped nano gets a preview object, created on first
	/// use, and its camera is aimed at it. An empty slot deactivates its camera's object so the
	/// Render methods skip it.
	/// </summary>
	private void NanoClothes()
	{
		for (int i = 0; i < 3; i++)
		{
			if (ownstatus.iNanoSlot[i] > 0)
			{
				sNanoInfo sNanoInfo2 = default;
				sNanoInfo2.iNanoID = ownstatus.iNanoSlot[i];
				if (Nano[i] == null)
				{
					Nano[i] = new GameObject("ownNano" + i);
					Nano[i].AddComponent(typeof(NanoAnimation));
					Nano[i].AddComponent(typeof(NanoMoveControllerClone));
				}
				NanoAnimation nanoAnimation = Nano[i].GetComponent(typeof(NanoAnimation)) as NanoAnimation;
				(Nano[i].GetComponent(typeof(NanoMoveControllerClone)) as NanoMoveControllerClone).SetType(sNanoInfo2);
				// The previews are kept apart along z: slot 0 at -2000, slot 1 at -2100, slot 2 at
				// -2200.
				Nano[i].transform.position = new Vector3(0f, 0f, -2000 + i * -100);
				nanoAnimation.SetStandMotion();
				cnSimpleCharRenderCamera obj = cmNano[i].GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
				cmNano[i].gameObject.active = true;
				obj.Distance = 0.8f;
				obj.fHeight = 0.3f;
				obj.SetAvatar(Nano[i].transform);
				cmNano[i].enabled = false;
			}
			else
			{
				cmNano[i].GetComponent(typeof(cnSimpleCharRenderCamera));
				cmNano[i].gameObject.active = false;
			}
		}
		CnEvent.SendEvent(new CnEvent(2, 4, 3)
		{
			[0] = 6
		});
	}

	/// <summary>
	/// AvatarClothes must run first, because SetAnimation reads the OwnAvatar that it creates.
	/// </summary>
	private void SetAvatarClothes()
	{
		AvatarClothes();
		NanoClothes();
		SetAnimation();
	}

	/// <summary>
	/// Coroutine that puts the ride model on the preview. It waits 0.2 s, loads the mesh for the
	/// item in equipment slot 8, and spawns it at the avatar's "vehicle" bone turned 90° about x.
	/// Items whose equip type is 4 are parented to "Bip01 Lweapon01" when that bone exists.
	/// </summary>
	public IEnumerator LoadVehicle(Transform user)
	{
		// The cached status is preferred over the passed transform's component, and without either
		// the coroutine stops.
		cnAvatarStatus cnAvatarStatus = ((status != null) ? status : (user.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus));
		if (cnAvatarStatus == null)
		{
			Logger.LogWarning("(LoadVehicle) cnAvatarStatus == null");
			yield break;
		}
		user.GetComponent(typeof(cnAvatarAnimation));
		// The item in equipment slot 8 selects the item row, and that row's m_iMesh selects the
		// mesh row.
		ItemElement itemElement = (ItemElement)TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]);
		MeshNameElement meshNameElement = (MeshNameElement)TableContainer.GetTableData(26, 3, itemElement.m_iMesh);
		yield return new WaitForSeconds(0.2f);
		GameObject modelObj = null;
		yield return StartCoroutine(Cached.AssetLoadHandler.LoadModel("wear/" + meshNameElement.m_pstrMMeshModelString, delegate(GameObject obj)
		{
			modelObj = obj;
		}, meshNameElement.m_pIsCustom));
		// The load callback may arrive frames later, so the coroutine waits each frame until
		// modelObj is set.
		while (modelObj == null)
		{
			yield return null;
		}
		Transform transform = AvatarUtil.FindObjectByName(user, "vehicle");
		// Without a "vehicle" bone no model is spawned.
		if ((bool)transform)
		{
			if ((bool)VehicleObj)
			{
				UnityEngine.Object.Destroy(VehicleObj);
			}
			VehicleObj = UnityEngine.Object.Instantiate(modelObj, transform.position, transform.rotation * Quaternion.Euler(90f, 0f, 0f)) as GameObject;
			StartCoroutine(Cached.AssetLoadHandler.LoadAndSetTexture(VehicleObj, "texture/" + meshNameElement.m_pstrMTextureString, meshNameElement.m_pIsCustom));
			if (itemElement.m_iEquipType == 4)
			{
				Transform transform2 = AvatarUtil.FindObjectByName(user, "Bip01 Lweapon01");
				if ((bool)transform2)
				{
					VehicleObj.transform.parent = transform2;
					VehicleObj.transform.localPosition = Vector3.zero;
					VehicleObj.transform.localRotation = Quaternion.identity;
				}
				else
				{
					VehicleObj.transform.parent = transform;
				}
			}
			else
			{
				VehicleObj.transform.parent = transform;
			}
		}
		// Every animation clip on the spawned model is set to loop.
		IEnumerator enumerator = VehicleObj.animation.GetEnumerator();
		while (enumerator.MoveNext())
		{
			((AnimationState)enumerator.Current).wrapMode = WrapMode.Loop;
		}
	}

	/// <summary>
	/// Removes the preview's vehicle model when the inventory screen exits.
	/// </summary>
	private void ReturnGameAni()
	{
		Transform player = UserContainer.GetPlayer();
		player.GetComponent(typeof(cnAvatarAnimation));
		if ((bool)VehicleObj)
		{
			UnityEngine.Object.Destroy(VehicleObj);
		}
	}

	/// <summary>
	/// Chooses the preview avatar's idle pose. The real player's vehicle state (1, 2 or 4) takes
	/// priority; otherwise the pose follows the avatar's weapon animation style. Any running
	/// LoadVehicle is stopped and the old model destroyed first, so at most one load is pending.
	/// </summary>
	private void SetAnimation()
	{
		cnAvatarStatus cnAvatarStatus = OwnAvatar.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		Transform player = UserContainer.GetPlayer();
		cnAvatarAnimation cnAvatarAnimation = player.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
		// The string form is used for both starting and stopping, because StopCoroutine(string)
		// only stops coroutines started by name.
		StopCoroutine("LoadVehicle");
		if ((bool)VehicleObj)
		{
			UnityEngine.Object.Destroy(VehicleObj);
			VehicleObj = null;
		}
		cnSimpleCharRenderCamera cnSimpleCharRenderCamera = cmOwnAvatar.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
		if (cnSimpleCharRenderCamera != null)
		{
			// The camera pulls back to 3.5 for vehicle state 4; every other state uses 2.65.
			cnSimpleCharRenderCamera.Distance = ((cnAvatarAnimation.iVehicle == 4) ? 3.5f : 2.65f);
		}
		// The rest pose is captured once, from a sampled "stand1" frame, before any ride pose
		// plays. State 4 restores it later.
		if (!cnAvatarStatus.actorSkin.WearRestSaved)
		{
			cnAvatarStatus.Model.animation.Play("stand1");
			cnAvatarStatus.Model.animation.Sample();
			cnAvatarStatus.actorSkin.SaveWearRestPose();
			cnAvatarStatus.actorSkin.CaptureBackWeaponOffset();
		}
		// States 1, 2 and 4 hide the board attachment, play the matching ride pose and load the
		// model. The weapon-style poses apply only without one of these states.
		if (cnAvatarAnimation.iVehicle == 1)
		{
			cnAvatarStatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Board, false);
			cnAvatarStatus.Model.animation.Play("board_stand1");
			StartCoroutine("LoadVehicle", cnAvatarStatus.Model);
		}
		else if (cnAvatarAnimation.iVehicle == 2)
		{
			cnAvatarStatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Board, false);
			cnAvatarStatus.Model.animation.Play("scooter_stand1");
			StartCoroutine("LoadVehicle", cnAvatarStatus.Model);
		}
		else if (cnAvatarAnimation.iVehicle == 4)
		{
			// For state 4 the saved rest pose is restored and the back-weapon offset captured
			// again before the ride pose plays.
			cnAvatarStatus.actorSkin.RestoreWearRestPose();
			cnAvatarStatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Board, false);
			cnAvatarStatus.actorSkin.CaptureBackWeaponOffset();
			cnAvatarStatus.Model.animation.Play("drone_stand1");
			StartCoroutine("LoadVehicle", cnAvatarStatus.Model);
		}
		else if (cnAvatarStatus.iAniStyle == 0)
		{
			cnAvatarStatus.Model.animation.Play("stand1");
		}
		else if (cnAvatarStatus.iAniStyle == 1)
		{
			cnAvatarStatus.Model.animation.Play("stand1");
		}
		else if (cnAvatarStatus.iAniStyle == 2)
		{
			cnAvatarStatus.Model.animation.Play("pistolstand1");
		}
		else if (cnAvatarStatus.iAniStyle == 3)
		{
			cnAvatarStatus.Model.animation.Play("riflestand1");
		}
		else if (cnAvatarStatus.iAniStyle == 4)
		{
			cnAvatarStatus.Model.animation.Play("rocketstand1");
		}
		else
		{
			cnAvatarStatus.Model.animation.Play("stand1");
		}
		// With no vehicle the board attachment is shown again, and any vehicle model or pending
		// load is removed.
		if (cnAvatarAnimation.iVehicle == 0)
		{
			cnAvatarStatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.Board, true);
			if ((bool)VehicleObj)
			{
				UnityEngine.Object.Destroy(VehicleObj);
				VehicleObj = null;
			}
			else
			{
				StopCoroutine("LoadVehicle");
			}
		}
	}

	/// <summary>
	/// Refreshes the cached player components, then rebuilds the avatar and nano previews.
	/// </summary>
	private void ReceiveSetAvatarClothes(CnEvent myevent)
	{
		tOwnUser = UserContainer.GetPlayer();
		ownstatus = (tOwnUser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		status = (tOwnUser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		baseStatus = (tOwnUser.GetComponent(typeof(Status)) as Status);
		SetAvatarClothes();
	}

	/// <summary>
	/// Uses the item registered in quick slot myevent[0] by finding the inventory slot that holds
	/// it. General items (type 7) branch on their table item type, and chests (type 9) send a
	/// chest-open request instead. Item types not handled below do nothing.
	/// </summary>
	private void ReceiveUseQuick(CnEvent myevent)
	{
		int num = (int)myevent[0];
		// Out-of-range indexes and empty quick slots are ignored.
		if (num >= 0 && num < ownstatus.quickSlot.Length && ownstatus.quickSlot[num].iID > 0)
		{
			CnEvent cnEvent = new CnEvent(5, 16, 7);
			CnEvent.SendEvent(cnEvent, 1, 0, (int)ownstatus.quickSlot[num].iID, (int)ownstatus.quickSlot[num].iType);
			int num2 = (int)cnEvent[0];
			// -1 means no inventory slot holds the item, and nothing happens.
			if (num2 > -1)
			{
				cnEvent = new CnEvent(5, 16, 0);
				cnEvent[0] = 1;
				cnEvent[1] = 0;
				cnEvent[2] = num2;
				CnEvent.SendEvent(cnEvent);
				OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
				if (oCSlotEntity != null && oCSlotEntity.Item.iItemType == 7)
				{
					cnEvent = new CnEvent(1, 1);
					CnEvent.SendEvent(cnEvent, 27, 0, oCSlotEntity.Item.iItemTableID);
					GeneralItemElement generalItemElement = (GeneralItemElement)cnEvent[0];
					// Table item type 12 opens DyeCostumeGui instead of sending a use request.
					if (generalItemElement != null && generalItemElement.m_iItemType == 12)
					{
						DyeCostumeGui gUI = GuiHelper.GetGUI<DyeCostumeGui>();
						if (gUI != null)
						{
							GuiHelper.ShowGUI(gUI);
						}
						return;
					}
					// Type 11 needs the player within 0.5 units of the map height at their
					// position. Otherwise a chat message says they must stand on the ground.
					if (generalItemElement != null && generalItemElement.m_iItemType == 11)
					{
						Transform player = UserContainer.GetPlayer();
						float height = MapAttributeTable.GetHeight(player.position);
						if (Mathf.Abs(player.position.y - height) < 0.5f)
						{
							CnEvent.SendEvent(new CnEvent(2, 0), 28);
							CnEvent.SendEvent(new CnEvent(2, 3, 0), 0, oCSlotEntity.Colum);
						}
						else
						{
							PriteLioChat.AddEventString(4, "You have to be standing on the ground to set up a store.");
						}
						return;
					}
					// Booster types are used at once, with no cooldown or nano checks.
					if (generalItemElement != null && FMBoostManager.IsBoosterItemType(generalItemElement.m_iItemType))
					{
						sP_CL2FE_REQ_ITEM_USE sP_CL2FE_REQ_ITEM_USE2 = default;
						sP_CL2FE_REQ_ITEM_USE2.eIL = 1;
						sP_CL2FE_REQ_ITEM_USE2.iSlotNum = num2;
						sP_CL2FE_REQ_ITEM_USE2.iNanoSlot = 0;
						sP_CL2FE_REQ_ITEM_USE packet = sP_CL2FE_REQ_ITEM_USE2;
						CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_USE)), PacketType.REQ_ITEM_USE, packet);
						return;
					}
					// If the linked skill is still cooling down, the branch below shows message
					// table entry 239 instead.
					if (generalItemElement != null && !GameCondition.IsItemCoolTime(generalItemElement.m_iLinkSkill))
					{
						short num3 = 0;
						// m_iStimPackAttri selects a target nano: 4 accepts any equipped nano, and
						// any other value needs style + 1 to equal it. The first match whose
						// running-boost bit is clear is chosen. Example: attribute 2 matches a
						// style-1 nano in slot 1, which is chosen if bit 21 is clear.
						if (generalItemElement.m_iStimPackAttri > 0)
						{
							bool num4 = generalItemElement.m_iStimPackAttri == 4;
							int num5 = -1;
							bool flag = false;
							for (int i = 0; i < 3; i++)
							{
								int num6 = ownstatus.iNanoSlot[i];
								if (num6 <= 0)
								{
									continue;
								}
								CnEvent cnEvent2 = new CnEvent(1, 1);
								CnEvent.SendEvent(cnEvent2, 9, 0, num6);
								NanoElement nanoElement = (NanoElement)cnEvent2[0];
								if (nanoElement != null && (num4 || nanoElement.m_iStyle + 1 == generalItemElement.m_iStimPackAttri))
								{
									flag = true;
									// Bit 20 + i of iSkillconditionBitFlag marks slot i as busy.
									// Without a baseStatus the first match is taken.
									if (!(baseStatus != null) || (baseStatus.iSkillconditionBitFlag & (1048576 << i)) == 0)
									{
										num5 = i;
										break;
									}
								}
							}
							// flag records whether any nano matched at all, so the message can
							// tell "no match" apart from "all matches busy".
							if (num5 < 0)
							{
								if (num4)
								{
									PriteLioChat.AddEventString(4, flag ? "All your nanos already have a Gumball boost running." : "You don't have any nanos equipped.");
								}
								else
								{
									PriteLioChat.AddEventString(4, flag ? "That nano already has a Gumball boost running." : "That gumball doesn't match any of your equipped nanos.");
								}
								return;
							}
							// The chosen nano index is sent as iNanoSlot. Items without a stim
							// attribute send 0.
							num3 = (short)num5;
						}
						if (generalItemElement.m_iItemType == 7 && localized.cashitem != eUseCashItem.On)
						{
							CnEvent.SendEvent(new CnEvent(2, 0), 6);
							CnEvent.SendEvent(new CnEvent(2, 3, 0), 0, null);
						}
						if (generalItemElement.m_iItemType == 8)
						{
							CnEvent.SendEvent(new CnEvent(2, 0), 11);
							CnEvent.SendEvent(new CnEvent(2, 3, 0)
							{
								[0] = 0,
								[1] = 0
							});
							cnFirstUseSysManager.CheckCondition(30);
						}
						if (generalItemElement.m_iItemType == 9)
						{
							// Type 9 is refused in combat and on a broomstick without a message,
							// and in an instance map with message 246. No use packet is sent in
							// those cases.
							cnAvatarThirdPersonMove cnAvatarThirdPersonMove = UserContainer.GetPlayer().GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
							if (GameCondition.IsEventCondition(eCondition.eC_Combat) || cnAvatarThirdPersonMove.MoveTYPE == cnAvatarStatus.MoveType.BroomStick)
							{
								return;
							}
							if (ownstatus.bInsMap)
							{
								cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 246);
								return;
							}
							CnEvent.SendEvent(new CnEvent(2, 0)
							{
								[0] = 19
							});
							CnEvent.SendEvent(new CnEvent(2, 4, 0)
							{
								[0] = 19,
								[1] = null,
								[2] = true,
								[3] = eItemLocation.eIL_Inven,
								[4] = num2
							});
						}
						// Every general item that passes the checks above ends in this use request
						// for its inventory slot.
						sP_CL2FE_REQ_ITEM_USE sP_CL2FE_REQ_ITEM_USE3 = default;
						sP_CL2FE_REQ_ITEM_USE3.eIL = 1;
						sP_CL2FE_REQ_ITEM_USE3.iSlotNum = num2;
						sP_CL2FE_REQ_ITEM_USE3.iNanoSlot = num3;
						sP_CL2FE_REQ_ITEM_USE packet2 = sP_CL2FE_REQ_ITEM_USE3;
						CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_USE)), PacketType.REQ_ITEM_USE, packet2);
					}
					else if (generalItemElement != null)
					{
						// Reached when the item's skill is still cooling down.
						cnEvent = new CnEvent(1, 0);
						CnEvent.SendEvent(cnEvent, TableContainer.TableObject.MessageTable);
						MessageTableScript messageTableScript = (MessageTableScript)cnEvent[0];
						PriteLioChat.AddEventString(4, ((MessageElement)messageTableScript.GetAt(0, 239)).m_szString);
					}
				}
				else if (oCSlotEntity != null && oCSlotEntity.Item.iItemType == 9)
				{
					// The chest is opened from its inventory slot with a time limit of 0. ID and
					// type are narrowed to short for the packet fields.
					bQuickChestOpen = true;
					SoundUtil.Playsound("Container_Open01");
					sP_CL2FE_REQ_ITEM_CHEST_OPEN packet3 = default(sP_CL2FE_REQ_ITEM_CHEST_OPEN);
					packet3.iSlotNum = num2;
					packet3.ChestItem.iID = (short)oCSlotEntity.Item.iItemTableID;
					packet3.ChestItem.iOpt = oCSlotEntity.Item.iItemOpt;
					packet3.ChestItem.iType = (short)oCSlotEntity.Item.iItemType;
					packet3.ChestItem.iTimeLimit = 0;
					packet3.eIL = 1;
					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_ITEM_CHEST_OPEN)), PacketType.REQ_ITEM_CHEST_OPEN, packet3);
				}
			}
		}
	}

	/// <summary>
	/// Empties the whole list, including staged trade, mail and break entries.
	/// </summary>
	private void RecevieSlotClear(CnEvent myevent)
	{
		PlayerInventoryList.Clear();
	}

	/// <summary>
	/// Caches the player's components and prepares the list for a rebuild. A different player ID
	/// clears the list. The same player keeps only types 8, 13, 12 and 9, which are filled from
	/// events rather than slot arrays, so the Get…Slot calls that follow do not duplicate entries.
	/// </summary>
	private void SlotInit()
	{
		tOwnUser = UserContainer.GetPlayer();
		ownstatus = (tOwnUser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		status = (tOwnUser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		baseStatus = (tOwnUser.GetComponent(typeof(Status)) as Status);
		uiID = baseStatus.iUniqueID;
		// A null list, before Start has run, is left alone.
		if (PlayerInventoryList != null)
		{
			if (uiID != uiOldID)
			{
				PlayerInventoryList.Clear();
			}
			else
			{
				CopyTradeResentItem();
			}
			uiOldID = uiID;
		}
	}

	/// <summary>
	/// Counts the recent-sale entries. ReceiveSellItem uses the count as the next SlotID.
	/// </summary>
	private int GetRecentItemNums()
	{
		int num = 0;
		foreach (PlayerInventoryItem playerInventoryList in PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 12)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// myevent[0] is the GUIMode to open. Each mode records InvenMode and adds the areas it shows,
	/// after SlotInit has pruned the list. Modes that are not listed leave InvenMode unchanged.
	/// </summary>
	private void ReceiveStartGUIMode(CnEvent myevent)
	{
		SlotInit();
		if (OwnAvatar != null)
		{
			(cmOwnAvatar.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera).SetAvatar(OwnAvatar.transform);
		}
		GUIMode gUIMode = (GUIMode)((int)myevent[0]);
		switch (gUIMode)
		{
		// Equip also rebuilds the avatar preview, so the character panel shows current clothes.
		case GUIMode.eGui_Equip:
			InvenMode = (GUIMode)((int)myevent[0]);
			SetAvatarClothes();
			GetInventorySlot();
			GetEquipSlot();
			GetNanoSlot();
			break;
		case GUIMode.eGui_Bank:
			InvenMode = (GUIMode)((int)myevent[0]);
			GetInventorySlot();
			GetEquipSlot();
			GetBankSlot();
			GetNanoSlot();
			break;
		case GUIMode.eGui_Trade:
			GetInventorySlot();
			GetEquipSlot();
			// Staged trade entries kept by SlotInit are dropped here, so trade starts empty.
			ReceiveDelTrade(null);
			GetNanoSlot();
			InvenMode = (GUIMode)((int)myevent[0]);
			break;
		case GUIMode.eGui_Vendor:
		{
			InvenMode = (GUIMode)((int)myevent[0]);
			GetInventorySlot();
			GetEquipSlot();
			GetNanoSlot();
			// Vendor mode expects the vendor table packet in myevent[1].
			sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC succ2 = (sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC)myevent[1];
			SetVendorSlot(succ2);
			break;
		}
		case GUIMode.eGui_Email:
			InvenMode = (GUIMode)((int)myevent[0]);
			GetInventorySlot();
			GetEquipSlot();
			ReEmailItem();
			break;
		case GUIMode.eGui_NanoMachine:
			InvenMode = (GUIMode)((int)myevent[0]);
			// Each step is guarded separately, so a failure in one still lets the rest of the nano
			// screen load.
			try
			{
				NanoClothes();
			}
			catch (Exception ex2)
			{
				Logger.LogError("eGui_NanoMachine NanoClothes ERR: " + ex2);
			}
			try
			{
				GetEquipSlot();
			}
			catch (Exception ex3)
			{
				Logger.LogError("eGui_NanoMachine GetEquipSlot ERR: " + ex3);
			}
			try
			{
				GetNanoSlot();
			}
			catch (Exception ex4)
			{
				Logger.LogError("eGui_NanoMachine GetNanoSlot ERR: " + ex4);
			}
			try
			{
				if (myevent[1] != null)
				{
					CnEvent cnEvent2 = new CnEvent();
					cnEvent2[0] = myevent[1];
					cnEvent2[1] = 8f;
					cnEvent2[2] = 1f;
					// Three values are passed so SetNpc applies distance 8 and height 1 to the NPC
					// camera.
					SetNpc(cnEvent2);
				}
			}
			catch (Exception ex5)
			{
				Logger.LogError("eGui_NanoMachine SetNpc ERR: " + ex5);
			}
			break;
		case GUIMode.eGui_Store:
			InvenMode = (GUIMode)((int)myevent[0]);
			GetInventorySlot();
			GetEquipSlot();
			GetNanoSlot();
			break;
		case GUIMode.eGui_Combi:
		case GUIMode.eGui_Enchant:
		case GUIMode.eGui_Dismantle:
			InvenMode = (GUIMode)((int)myevent[0]);
			GetEquipSlot();
			GetInventorySlot();
			break;
		// Exit only removes the preview's vehicle; the list and InvenMode stay as they are.
		case GUIMode.eGui_Exit:
			ReturnGameAni();
			break;
		case GUIMode.eGui_EnchantPreview:
			break;
		}
	}

	/// <summary>
	/// Rebuilds the list for the current InvenMode after a server change. Vendor, Bank and Trade
	/// skip the nano area, Vendor keeps its entries through SlotInit, and modes not listed (such as
	/// Store) are only pruned by SlotInit.
	/// </summary>
	private void ReceiveInitSlot(CnEvent recEvent)
	{
		SlotInit();
		switch (InvenMode)
		{
		case GUIMode.eGui_Equip:
			GetInventorySlot();
			GetEquipSlot();
			GetNanoSlot();
			break;
		case GUIMode.eGui_Bank:
			GetInventorySlot();
			GetEquipSlot();
			GetBankSlot();
			break;
		case GUIMode.eGui_Trade:
			GetInventorySlot();
			GetEquipSlot();
			break;
		case GUIMode.eGui_Vendor:
			GetInventorySlot();
			GetEquipSlot();
			break;
		case GUIMode.eGui_Email:
			GetInventorySlot();
			GetEquipSlot();
			ReEmailItem();
			break;
		case GUIMode.eGui_NanoMachine:
			GetEquipSlot();
			GetNanoSlot();
			break;
		case GUIMode.eGui_Combi:
		case GUIMode.eGui_Enchant:
		case GUIMode.eGui_Dismantle:
			GetInventorySlot();
			GetEquipSlot();
			break;
		}
		// Selection and drag are cleared, because the entries they pointed to may have been
		// replaced.
		mClickItem = (mActiveDragItem = null);
	}

	/// <summary>
	/// Records a sold item in the recent-sale area. Below RECENT_MAX it takes the next SlotID. At
	/// the cap, SlotID 0 is removed, the others shift down and the new item takes the last SlotID.
	/// Example with five entries 0..4: 0 is dropped, 1..4 become 0..3 and the new sale is 4. The
	/// list is then rebuilt.
	/// </summary>
	private void ReceiveSellItem(CnEvent myevent)
	{
		sItemBase sItemBase2 = (sItemBase)myevent[0];
		int recentItemNums = GetRecentItemNums();
		IconElement equipIconElement = AvatarUtil.GetEquipIconElement(sItemBase2.iType, sItemBase2.iID, sItemBase2.iOpt);
		// A missing icon element is only logged; the entry is added anyway.
		if (equipIconElement == null)
		{
			Debug.Log("IconElement null " + sItemBase2.iType + " " + sItemBase2.iID);
		}
		if (recentItemNums < RECENT_MAX)
		{
			PlayerInventoryList.Add(new PlayerInventoryItem(12, recentItemNums, "", sItemBase2.iTimeLimit, AvatarUtil.GetIconTexture(equipIconElement), (sItemType)(int)sItemBase2.iType, (int)sItemBase2.iID, sItemBase2.iOpt, false));
		}
		else
		{
			PlayerInventoryItem item = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 12) && (PII.SlotID == 0));
			PlayerInventoryList.Remove(item);
			for (int i = 1; i < recentItemNums; i++)
			{
				item = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 12) && (PII.SlotID == i));
				item.SlotID = i - 1;
			}
			PlayerInventoryList.Add(new PlayerInventoryItem(12, recentItemNums - 1, "", sItemBase2.iTimeLimit, AvatarUtil.GetIconTexture(equipIconElement), (sItemType)(int)sItemBase2.iType, (int)sItemBase2.iID, sItemBase2.iOpt, false));
		}
		ReceiveInitSlot(null);
		mClickItem = (mActiveDragItem = null);
	}

	/// <summary>
	/// Removes the recent-sale entry that matches the bought-back item by ID, type and count, then
	/// shifts the entries after it down by one.
	/// </summary>
	private void ReceiveRecentItem(CnEvent myevent)
	{
		sItemBase sItemBase2 = (sItemBase)myevent[0];
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 12) && (PII.iID == sItemBase2.iID) && (sItemBase2.iType == (int)PII.ItemType) && (sItemBase2.iOpt == PII.iOpt));
		if (playerInventoryItem != null)
		{
			PlayerInventoryList.Remove(playerInventoryItem);
			for (int i = playerInventoryItem.SlotID; i < RECENT_MAX; i++)
			{
				playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 12) && (PII.SlotID == i));
				if (playerInventoryItem != null)
				{
					playerInventoryItem.SlotID = i - 1;
				}
			}
		}
		mClickItem = (mActiveDragItem = null);
	}

	/// <summary>
	/// Drops every recent-sale entry at once.
	/// </summary>
	private void ReceiveDelRecent(CnEvent recEvent)
	{
		PlayerInventoryList.RemoveAll((PlayerInventoryItem PII) => PII.iSlotType == 12);
	}

	private void DelRecent()
	{
		ArrayList arrayList = new ArrayList();
		foreach (PlayerInventoryItem playerInventoryList in PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 12)
			{
				arrayList.Add(playerInventoryList);
			}
		}
		foreach (PlayerInventoryItem item in arrayList)
		{
			PlayerInventoryList.Remove(item);
		}
		arrayList.Clear();
	}

	/// <summary>
	/// Replaces the list with a new one holding only types 8, 13, 12 and 9. Any reference taken to
	/// the old list still sees the old contents.
	/// </summary>
	private void CopyTradeResentItem()
	{
		List<PlayerInventoryItem> list = new List<PlayerInventoryItem>();
		foreach (PlayerInventoryItem playerInventoryList in PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 8 || playerInventoryList.iSlotType == 13 || playerInventoryList.iSlotType == 12 || playerInventoryList.iSlotType == 9)
			{
				list.Add(playerInventoryList);
			}
		}
		PlayerInventoryList = list;
	}

	/// <summary>
	/// Adds an item to one side of a trade. recEvent[0] 0 means slot type 8 and also clears
	/// selection and drag; any other value means 13. Fields 1–5 are ID, type, slot, count and time
	/// limit.
	/// </summary>
	private void ReceiveRegisterItem(CnEvent recEvent)
	{
		int num = (int)recEvent[0];
		int iID = (int)recEvent[1];
		int iType = (int)recEvent[2];
		int slotID = (int)recEvent[3];
		int iOpt = (int)recEvent[4];
		int iTimeLimit = (int)recEvent[5];
		int num2 = 0;
		if (num == 0)
		{
			num2 = 8;
			mClickItem = (mActiveDragItem = null);
		}
		else
		{
			num2 = 13;
		}
		IconElement equipIconElement = AvatarUtil.GetEquipIconElement(iType, iID, iOpt);
		PlayerInventoryList.Add(new PlayerInventoryItem(num2, slotID, "", iTimeLimit, AvatarUtil.GetIconTexture(equipIconElement), (sItemType)iType, iID, iOpt, false));
	}

	/// <summary>
	/// Removes the trade entry at the given side and slot. If none matches, Find returns null and
	/// Remove(null) just returns false.
	/// </summary>
	private void ReceiveUnRegisterItem(CnEvent recEvent)
	{
		bool flag = (int)recEvent[0] != 0;
		int iID = (int)recEvent[1];
		int iType = (int)recEvent[2];
		int num = (int)recEvent[3];
		int iOpt = (int)recEvent[4];
		int num2 = 0;
		num2 = ((!flag) ? 8 : 13);
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == num2) && (PII.SlotID == num));
		PlayerInventoryList.Remove(playerInventoryItem);
		mClickItem = (mActiveDragItem = null);
	}

	/// <summary>
	/// Drops both trade sides (types 8 and 13) and clears selection and drag.
	/// </summary>
	private void ReceiveDelTrade(CnEvent recEvent)
	{
		ArrayList arrayList = new ArrayList();
		foreach (PlayerInventoryItem playerInventoryList in PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 8 || playerInventoryList.iSlotType == 13)
			{
				arrayList.Add(playerInventoryList);
			}
		}
		foreach (PlayerInventoryItem item in arrayList)
		{
			PlayerInventoryList.Remove(item);
		}
		arrayList.Clear();
		mClickItem = (mActiveDragItem = null);
	}

	/// <summary>
	/// Opens the keypad for another object. Its OK and Cancel buttons call SendMessage on
	/// calcCallObj with the two method names given here. recEvent[1] must be a boxed long, because
	/// unboxing needs the exact type.
	/// </summary>
	private void ReceiveDoCalculator(CnEvent recEvent)
	{
		calcCallObj = (GameObject)recEvent[0];
		iMaxOptCount = (long)recEvent[1];
		strCacuOk = (string)recEvent[2];
		strCacuCancel = (string)recEvent[3];
		PopupWindow(sWindowType.eWindowType_Cacu);
	}

	/// <summary>
	/// Writes 1 into recEvent[0] when a modal popup or a helper popup was open, otherwise 0, so the
	/// sender can tell whether the exit was consumed. Then everything is closed.
	/// </summary>
	private void ReceivePopupExit(CnEvent recEvent)
	{
		if (PopupWindowIsModal)
		{
			recEvent[0] = 1;
		}
		else
		{
			recEvent[0] = 0;
		}
		PopupWindowIsModal = false;
		ShowPopupWindow = false;
		isInspectingItem = false;
		SoundUtil.Playsound("Close_Screen");
		if (PopupControll.IsShowPopup())
		{
			recEvent[0] = 1;
			PopupControll.HideAll();
		}
	}

	private void OnGUI()
	{
		// The UI scale is applied first, so every control drawn later in this OnGUI uses it.
		Cached.GlobalUIScaler.ApplyUIScale();
		// Styles are read once from the skin after the font loads and the slot styles are cached. An
		// empty name means they have not been set up yet.
		if (FFInvBack.name == "" && localized.bIsFontLoad && Cached.BundlesReady)
		{
			FFInvBack = FFGuiSkin.GetStyle("invslotback");
			FFBankBack = FFGuiSkin.GetStyle("bankslotback");
			FFNanoBack = FFGuiSkin.GetStyle("nanoslotback");
			FFInvTab = FFGuiSkin.GetStyle("inventab");
			FFNanoTab = FFGuiSkin.GetStyle("nanotab");
			FFSlot = Cached.GUIStyles["FFSLOT_0"];
			FFSlotEmpty = FFGuiSkin.GetStyle("slotboxempty");
			redItemBox = FFGuiSkin.GetStyle("redItemBox");
		}
		if (PopupControll.IsShowPopup())
		{
			PopupControll.DrawPopupDlg();
		}
		if (ShowPopupWindow)
		{
			GUISkin skin = GUI.skin;
			// The dismantle screen uses FFGuiSkin only while these windows are drawn; the previous
			// skin is restored afterwards.
			if (InvenMode == GUIMode.eGui_Dismantle && FFGuiSkin != null)
			{
				GUI.skin = FFGuiSkin;
			}
			switch (PopupWindowType)
			{
			case sWindowType.eWindowType_Use:
				// All three popups use window ID 0. DoUse's comparison windows take IDs from 1
				// upward.
				GUI.Window(0, rectDoUse, DoUse, "");
				break;
			case sWindowType.eWindowType_UseGen:
				GUI.Window(0, rectDoUse, DoUseGen, "");
				break;
			case sWindowType.eWindowType_Cacu:
				GUI.Window(0, rectCacu, DoCaculate, "");
				break;
			}
			GUI.skin = skin;
		}
		// Runs on every OnGUI event, so a MouseUp ends the drag even when no slot receives it.
		DoDragControls();
	}

	/// <summary>
	/// Draws the floating icon. While a drag is active, the first frame starts DragZoom; after that
	/// the icon is drawn 64×64 around the pivot, which follows the mouse once the zoom has
	/// finished. Without a drag, during DropZoom, it draws the icon at the origin slot plus a
	/// scaled copy at the drop target.
	/// </summary>
	private void DoDragControls()
	{
		if (Event.current.type == EventType.MouseUp)
		{
			mDraggedControlID = 0;
			DoDragZoom = false;
		}
		if (mDraggedControlID > 0)
		{
			if (!DoDragZoom)
			{
				DoDragZoom = true;
				// Scale goes from 1.0 to 1.25 and alpha from 0.1 to 0.4 over 0.3 seconds.
				StartCoroutine(DragZoom(0.3f, 1f, 1.25f, 0.1f, 0.4f));
			}
			else
			{
				if (!DragZoomAnimating)
				{
					Vector2 vector = Cached.GlobalUIScaler.PositionMouseAtCustomScale(Input.mousePosition);
					// Input counts y up from the bottom and GUI counts y down from the top, hence
					// Screen.height - y.
					DragScalePivot = new Vector2(vector.x, Screen.height - vector.y);
				}
				GUIUtility.ScaleAroundPivot(new Vector2(ZoomMultiplier, ZoomMultiplier), DragScalePivot);
				GUI.backgroundColor = new Color(1f, 1f, 1f, AlphaValue);
				// The 64×64 icon is centred on the pivot by offsetting 32 in each direction.
				Rect rect = new Rect(DragScalePivot.x - 32f, DragScalePivot.y - 32f, 64f, 64f);
				GUI.Button(rect, mActiveDragItem.icon, FFGuiSkin.button);
				MonsterCardManager.DrawMobOverlay(rect, mActiveDragItem);
			}
		}
		else
		{
			// Without a drag, drawing happens only while DropZoom runs and an item is still set.
			// DropZoom clears the item when it ends.
			if (!DropZoomAnimating || mActiveDragItem == null)
			{
				return;
			}
			GUI.color = new Color(1f, 1f, 1f, AlphaValue);
			Rect rect2 = new Rect(mDraggedControlRect.xMin, mDraggedControlRect.yMin, 64f, 64f);
			GUI.Button(rect2, mActiveDragItem.icon, FFGuiSkin.button);
			MonsterCardManager.DrawMobOverlay(rect2, mActiveDragItem);
			Vector2 scaleAmount = new Vector2(ZoomMultiplier, ZoomMultiplier);
			// The target copy scales around its own centre, 32 px in from the drop slot's corner.
			Vector2 pivotPoint = new Vector2(DropTargetPositon.x + 32f, DropTargetPositon.y + 32f);
			GUIUtility.ScaleAroundPivot(scaleAmount, pivotPoint);
			Rect rect3 = new Rect(DropTargetPositon.x, DropTargetPositon.y, 64f, 64f);
			GUI.Button(rect3, mActiveDragItem.icon, FFGuiSkin.button);
			MonsterCardManager.DrawMobOverlay(rect3, mActiveDragItem);
		}
	}

	/// <summary>
	/// Equipping requests a move from the inventory slot to an equip slot. The slot is the item
	/// type, 8 for vehicles, or 7 when iEquipOpt &gt; 0. Example: "Equip 2" on a hand item passes 1
	/// and targets slot 7. Unequipping targets the first free inventory slot and sends nothing when
	/// the query returns -1 (no free slot).
	/// </summary>
	private void SendEquip(bool bEquip, int iEquipOpt)
	{
		int num;
		if (bEquip)
		{
			num = (int)mClickItem.ItemType;
			if (mClickItem.ItemType == sItemType.eItemType_Vehicle)
			{
				num = 8;
			}
			if (iEquipOpt > 0)
			{
				num = 7;
			}
			CnEvent.SendEvent(new CnEvent(2, 3, 1), 1, mClickItem.SlotID, 0, num, mClickItem);
			return;
		}
		CnEvent cnEvent = new CnEvent(5, 16, 6);
		CnEvent.SendEvent(cnEvent, 1, 0);
		num = (int)cnEvent[0];
		if (num > -1)
		{
			cnEvent = new CnEvent(2, 3, 1);
			CnEvent.SendEvent(cnEvent, 0, mClickItem.SlotID, 1, num, mClickItem);
		}
	}

	/// <summary>
	/// Requests use of the clicked inventory slot with the given option value.
	/// </summary>
	private void SendUse(int iUseOpt)
	{
		Logger.Log("SendUse slot " + mClickItem.SlotID);
		CnEvent.SendEvent(new CnEvent(2, 3, 2), mClickItem.SlotID, iUseOpt);
	}

	/// <summary>
	/// Vendor stock below type 7 is bought singly, and other types use the keypad count. Non-vendor
	/// items send a type-3 event carrying their own slot and count. The popup closes either way.
	/// </summary>
	private void SendBuy()
	{
		if (mClickItem != null)
		{
			if (mClickItem.iSlotType == 9)
			{
				if ((int)mClickItem.ItemType < 7)
				{
					CnEvent.SendEvent(new CnEvent(2, 3, 1), mClickItem.iID, (int)mClickItem.ItemType, 0);
				}
				else
				{
					CnEvent.SendEvent(new CnEvent(2, 3, 1), mClickItem.iID, (int)mClickItem.ItemType, iOptCount);
				}
			}
			else if ((int)mClickItem.ItemType < 7 && mClickItem.ItemType == sItemType.eItemType_Vehicle)
			{
				CnEvent.SendEvent(new CnEvent(2, 3, 3), mClickItem.SlotID, mClickItem.iID, (int)mClickItem.ItemType, mClickItem.iOpt);
			}
			else
			{
				CnEvent.SendEvent(new CnEvent(2, 3, 3), mClickItem.SlotID, mClickItem.iID, (int)mClickItem.ItemType, mClickItem.iOpt);
			}
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
	}

	/// <summary>
	/// Types below 7 sell one; other types sell the keypad count, and nothing is sent when that
	/// count is 0. The popup closes in both cases.
	/// </summary>
	private void SendSell()
	{
		if (mClickItem != null)
		{
			if ((int)mClickItem.ItemType < 7)
			{
				CnEvent.SendEvent(new CnEvent(2, 3, 4), mClickItem.iID, (int)mClickItem.ItemType, mClickItem.SlotID, 1);
			}
			else if (iOptCount > 0)
			{
				CnEvent.SendEvent(new CnEvent(2, 3, 4), mClickItem.iID, (int)mClickItem.ItemType, mClickItem.SlotID, iOptCount);
			}
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
	}

	/// <summary>
	/// Moves the clicked item between bank (3) and inventory (1), into the first free slot reported
	/// for the other side. The popup closes even when nothing was clicked.
	/// </summary>
	private void SendBank()
	{
		if (mClickItem != null)
		{
			if (mClickItem.iSlotType == 3)
			{
				CnEvent cnEvent = new CnEvent(5, 16, 6);
				CnEvent.SendEvent(cnEvent, 1, 0);
				int num = (int)cnEvent[0];
				cnEvent = new CnEvent(2, 3, 1);
				CnEvent.SendEvent(cnEvent, 3, mClickItem.SlotID, 1, num, mClickItem);
			}
			else
			{
				CnEvent cnEvent2 = new CnEvent(5, 16, 6);
				CnEvent.SendEvent(cnEvent2, 3, 0);
				int num2 = (int)cnEvent2[0];
				cnEvent2 = new CnEvent(2, 3, 1);
				CnEvent.SendEvent(cnEvent2, 1, mClickItem.SlotID, 3, num2, mClickItem);
			}
		}
		ShowPopupWindow = false;
		PopupWindowIsModal = false;
	}

	/// <summary>
	/// Locked inventory items get a message. Unlocked inventory items go to the delete confirmation
	/// event rather than being deleted directly. An equipped item in combine mode gets system
	/// message 258.
	/// </summary>
	private void SendDel()
	{
		if (mClickItem != null && mClickItem.iSlotType == 1 && LockManager.IsLocked(mClickItem.SlotID))
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", "This item is locked. Unlock it first.");
		}
		else if (mClickItem != null && mClickItem.iSlotType == 1)
		{
			CnEvent.SendEvent(new CnEvent(2, 26), "DeleteItem", mClickItem);
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
		if (mClickItem != null && mClickItem.iSlotType == 0 && InvenMode == GUIMode.eGui_Combi)
		{
			cnSystemMessageManager.SendSystemMessageBox(null, 258);
		}
	}

	/// <summary>
	/// Only inventory items of type 0, 1, 2, 3 or 7 are handed to the hammer event.
	/// </summary>
	private void SendHammer()
	{
		if (mClickItem != null && mClickItem.iSlotType == 1 && (mClickItem.ItemType == sItemType.eItemType_UpperBody || mClickItem.ItemType == sItemType.eItemType_LowerBody || mClickItem.ItemType == sItemType.eItemType_Foot || mClickItem.ItemType == sItemType.eItemType_General || (int)mClickItem.ItemType == 0))
		{
			CnEvent.SendEvent(new CnEvent(2, 26), "HammerItem", mClickItem);
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
	}

	/// <summary>
	/// Appends one keypad digit: count = count × 10 + digit, clamped to iMaxOptCount; a negative
	/// argument clears it. Example with a max of 25: pressing 3 gives 3, then 7 gives 37, which is
	/// clamped to 25.
	/// </summary>
	private void AddCacuNum(int num)
	{
		if (num < 0)
		{
			iOptCount = 0L;
		}
		else
		{
			iOptCount *= 10L;
			iOptCount = (iOptCount += num);
			if (iMaxOptCount < iOptCount)
			{
				iOptCount = iMaxOptCount;
			}
		}
		// iOptCount is long, so the product is computed in long and does not wrap at int range.
		Money = (iItemPrice * iOptCount).ToString();
		Logger.Log("Money " + Money + "iItemPrice " + iItemPrice);
	}

	private void DoHelpWindow(int mWindowID)
	{
		GUILayout.Button(TextManager.GetStr("Equip this item"));
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(TextManager.GetStr("Close")))
		{
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
	}

	private void DoTrashWindow(int mWindowID)
	{
		GUILayout.Button(TextManager.GetStr("Delete this item?"));
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(TextManager.GetStr("Close")))
		{
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
	}

	/// <summary>
	/// Draws Delete only when the clicked item is not a locked inventory item. For a locked item
	/// nothing is drawn and false comes back, so callers need no lock check of their own.
	/// </summary>
	private bool DeleteButton()
	{
		if (mClickItem != null && mClickItem.iSlotType == 1 && LockManager.IsLocked(mClickItem.SlotID))
		{
			return false;
		}
		return GUILayout.Button(TextManager.GetStr("Delete"));
	}

	/// <summary>
	/// Draws mClickItem's action buttons for the current InvenMode. IMGUI calls this on every
	/// event, and a button's action runs only on the event where GUILayout.Button returns true.
	/// </summary>
	private void DoButton()
	{
		if (InvenMode == GUIMode.eGui_Equip)
		{
			if (mClickItem.iSlotType == 1)
			{
				// Hand items get two equip buttons, for equip slots 0 and 7 through SendEquip's
				// iEquipOpt.
				if (mClickItem.ItemType == sItemType.eItemType_Hand)
				{
					if (GUILayout.Button(TextManager.GetStr("Equip") + " 1"))
					{
						SoundUtil.ButtonSound();
						SendEquip(true, 0);
						ShowPopupWindow = false;
						PopupWindowIsModal = false;
					}
					if (GUILayout.Button(TextManager.GetStr("Equip") + " 2"))
					{
						SoundUtil.ButtonSound();
						SendEquip(true, 1);
						ShowPopupWindow = false;
						PopupWindowIsModal = false;
					}
					if (DeleteButton())
					{
						SoundUtil.ButtonSound();
						SendDel();
					}
				}
				else if ((int)mClickItem.ItemType < 7)
				{
					if (GUILayout.Button(TextManager.GetStr("Equip")))
					{
						SoundUtil.ButtonSound();
						SendEquip(true, 0);
						ShowPopupWindow = false;
						PopupWindowIsModal = false;
					}
					if (DeleteButton())
					{
						SoundUtil.ButtonSound();
						SendDel();
					}
				}
				else if (mClickItem.ItemType == sItemType.eItemType_Chest)
				{
					if (GUILayout.Button(TextManager.GetStr("Use")))
					{
						SoundUtil.ButtonSound();
						SendUse(0);
						ShowPopupWindow = false;
						PopupWindowIsModal = false;
					}
					if (DeleteButton())
					{
						SoundUtil.ButtonSound();
						SendDel();
					}
				}
				else if (mClickItem.ItemType == sItemType.eItemType_General)
				{
					// For general items the table row decides: type 3 is used with its
					// m_iStimPackAttri as the option, types 4 and 5 with 0, and anything else gets
					// only Cancel and Delete.
					CnEvent cnEvent = new CnEvent(5, 16, 0);
					CnEvent.SendEvent(cnEvent, 1, 0, mClickItem.SlotID);
					OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
					cnEvent = new CnEvent(1, 1);
					CnEvent.SendEvent(cnEvent, 27, 0, oCSlotEntity.Item.iItemTableID);
					GeneralItemElement generalItemElement = (GeneralItemElement)cnEvent[0];
					string text = TextManager.GetStr("Use");
					if (generalItemElement.m_iItemType == 3)
					{
						if (GUILayout.Button(text))
						{
							SoundUtil.ButtonSound();
							SendUse(generalItemElement.m_iStimPackAttri);
							ShowPopupWindow = false;
							PopupWindowIsModal = false;
						}
						if (DeleteButton())
						{
							SoundUtil.ButtonSound();
							SendDel();
						}
					}
					else if (generalItemElement.m_iItemType == 4 || generalItemElement.m_iItemType == 5)
					{
						if (GUILayout.Button(text))
						{
							SoundUtil.ButtonSound();
							SendUse(0);
							ShowPopupWindow = false;
							PopupWindowIsModal = false;
						}
						if (DeleteButton())
						{
							SoundUtil.ButtonSound();
							SendDel();
						}
					}
					else
					{
						if (GUILayout.Button(TextManager.GetStr("Cancel"), FFGuiSkin.GetStyle("CancelButton")))
						{
							ShowPopupWindow = false;
						}
						if (DeleteButton())
						{
							SoundUtil.ButtonSound();
							SendDel();
						}
					}
				}
			}
			else
			{
				// Equipped items get only UnEquip; other slot types get no buttons.
				if (mClickItem.iSlotType != 0)
				{
					return;
				}
				if (GUILayout.Button(TextManager.GetStr("UnEquip")))
				{
					SoundUtil.ButtonSound();
					SendEquip(false, 0);
					ShowPopupWindow = false;
					PopupWindowIsModal = false;
				}
			}
		}
		else if (InvenMode == GUIMode.eGui_Vendor)
		{
			if (mClickItem.iSlotType == 9)
			{
				// Try On needs EnableTryEquip to pass and is not offered for vehicles; pressing it
				// only sets bTryOn.
				if (EnableTryEquip((int)mClickItem.ItemType, mClickItem.iID, mClickItem.iOpt) && mClickItem.ItemType != sItemType.eItemType_Vehicle && GUILayout.Button(TextManager.GetStr("Try On")))
				{
					SoundUtil.ButtonSound();
					bTryOn = true;
				}
				if (GUILayout.Button(TextManager.GetStr("Buy")))
				{
					// Random.Range with int bounds excludes the upper bound, so this plays
					// Purchase01 or Purchase02.
					SoundUtil.Playsound("Purchase0" + (UnityEngine.Random.Range(0, 2) + 1));
					SendBuy();
				}
			}
			else
			{
				// Outside vendor stock, only inventory items get Delete and Sell.
				if (mClickItem.iSlotType != 1)
				{
					return;
				}
				if (DeleteButton())
				{
					SoundUtil.ButtonSound();
					SendDel();
				}
				if (GUILayout.Button(TextManager.GetStr("Sell")))
				{
					SoundUtil.MoneySound();
					SendSell();
				}
			}
		}
		else if (InvenMode == GUIMode.eGui_Trade)
		{
			// In trade mode only general items get Add and Cancel.
			if (mClickItem.ItemType != sItemType.eItemType_General)
			{
				return;
			}
			if (GUILayout.Button(TextManager.GetStr("Add")))
			{
				SoundUtil.ButtonSound();
				int num = 0;
				PlayerInventoryItem playerInventoryItem = null;
				// Finds the first free slot 0..11 on the type-8 side. If all 12 are taken no add
				// event is sent, but the popup still closes.
				for (num = 0; num < 12; num++)
				{
					playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 8) && (PII.SlotID == num));
					if (playerInventoryItem == null)
					{
						break;
					}
				}
				CnEvent cnEvent2 = new CnEvent(2, 3, 0);
				if (playerInventoryItem == null)
				{
					CnEvent.SendEvent(cnEvent2, mClickItem.SlotID, mClickItem.iID, (int)mClickItem.ItemType, iOptCount, num);
				}
				ShowPopupWindow = false;
				PopupWindowIsModal = false;
			}
			if (GUILayout.Button(TextManager.GetStr("Cancel"), FFGuiSkin.GetStyle("CancelButton")))
			{
				ShowPopupWindow = false;
			}
		}
		else
		{
			// Bank mode moves items between bank and inventory; any other mode draws no buttons.
			if (InvenMode != GUIMode.eGui_Bank)
			{
				return;
			}
			if (mClickItem.iSlotType == 1)
			{
				// Only worn types (below 7) can be sent from the inventory to the bank here.
				if ((int)mClickItem.ItemType < 7)
				{
					if (GUILayout.Button(TextManager.GetStr("Move Bank")))
					{
						SoundUtil.ButtonSound();
						SendBank();
					}
					if (DeleteButton())
					{
						SoundUtil.ButtonSound();
						SendDel();
					}
				}
			}
			else if (mClickItem.iSlotType == 3)
			{
				if (GUILayout.Button(TextManager.GetStr("Move Stuff")))
				{
					SoundUtil.ButtonSound();
					SendBank();
				}
				if (DeleteButton())
				{
					SoundUtil.ButtonSound();
					SendDel();
				}
			}
		}
	}

	/// <summary>
	/// Main item popup: icon, name line, every description line, then DoButton's actions. For
	/// vendor stock of worn types 0–6, comparison windows are opened beside it for what is
	/// currently equipped in the matching slot.
	/// </summary>
	private void DoUse(int mWindowID)
	{
		GUI.depth = 9;
		if (GUI.Button(CloseRect, "x"))
		{
			SoundUtil.ButtonSound();
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
		if (mClickItem.icon != null)
		{
			GUI.Label(DoBuyRect00, mClickItem.icon);
			MonsterCardManager.DrawMobOverlay(DoBuyRect00, mClickItem);
		}
		string[] itemString = AvatarUtil.GetItemString((int)mClickItem.ItemType, mClickItem.iID, mClickItem.iOpt);
		if (itemString != null)
		{
			GUI.Label(DoBuyRect01, itemString[0]);
		}
		GUILayout.BeginArea(DoBuyRect02);
		GUILayout.BeginVertical("box");
		string[] array = itemString;
		string[] array2 = array;
		foreach (string text in array2)
		{
			if (text != null)
			{
				GUILayout.Label(text);
			}
		}
		GUILayout.EndVertical();
		GUILayout.BeginHorizontal(GUILayout.Height(32f));
		DoButton();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUI.DragWindow();
		// Comparison windows appear only for vendor stock whose type is 0 through 6.
		if (mClickItem.iSlotType != 9 || (int)mClickItem.ItemType < 0 || (int)mClickItem.ItemType >= 7)
		{
			return;
		}
		if ((int)mClickItem.ItemType == 0)
		{
			// Weapons compare against equip slots 0 and 7. The first window sits 230 px to the
			// right of the popup. num then doubles, so the second window sits at 460, or at 230
			// when the first was not shown.
			int num = 230;
			iInfoIndex = 1;
			Rect position = new Rect(rectDoUse.xMin + (float)num, rectDoUse.yMin, rectDoUse.width, rectDoUse.height);
			PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 0) && (PII.SlotID == 0));
			if (playerInventoryItem != null && bShowInfo1)
			{
				mInfo[iInfoIndex - 1] = playerInventoryItem;
				mInfo1 = playerInventoryItem;
				int arg1 = iInfoIndex;
				iInfoIndex++;
				GUI.Window(arg1, position, DoInfo, "");
				num += num;
			}
			position = new Rect(rectDoUse.xMin + (float)num, rectDoUse.yMin, rectDoUse.width, rectDoUse.height);
			playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 0) && (PII.SlotID == 7));
			if (playerInventoryItem != null && bShowInfo2)
			{
				mInfo[iInfoIndex - 1] = playerInventoryItem;
				mInfo2 = playerInventoryItem;
				GUI.Window(iInfoIndex, position, DoInfo2, "");
			}
			return;
		}
		int num2 = 230;
		Rect position2 = new Rect(rectDoUse.xMin + (float)num2, rectDoUse.yMin, rectDoUse.width, rectDoUse.height);
		// Other worn types compare against the equipped item whose SlotID equals the item type.
		PlayerInventoryItem playerInventoryItem2 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 0) && (PII.SlotID == (int)mClickItem.ItemType));
		if (playerInventoryItem2 != null)
		{
			mInfo1 = playerInventoryItem2;
			GUI.Window(iInfoIndex, position2, DoInfo, "");
		}
	}

	/// <summary>
	/// Comparison window for mInfo1. Its close button hides it until the next PopupWindow call.
	/// </summary>
	private void DoInfo(int mWindowID)
	{
		GUI.depth = 9;
		if (GUI.Button(CloseRect, "x"))
		{
			SoundUtil.ButtonSound();
			bShowInfo1 = false;
		}
		if (mInfo1.icon != null)
		{
			GUI.Label(DoBuyRect00, mInfo1.icon);
		}
		string[] itemString = AvatarUtil.GetItemString((int)mInfo1.ItemType, mInfo1.iID, mInfo1.iOpt);
		if (itemString != null)
		{
			GUI.Label(DoBuyRect01, itemString[0]);
		}
		GUILayout.BeginArea(DoBuyRect02);
		GUILayout.BeginVertical("box");
		string[] array = itemString;
		string[] array2 = array;
		foreach (string text in array2)
		{
			if (text != null)
			{
				GUILayout.Label(text);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.DragWindow();
	}

	/// <summary>
	/// Second comparison window, for mInfo2, with its own close flag.
	/// </summary>
	private void DoInfo2(int mWindowID)
	{
		GUI.depth = 9;
		if (GUI.Button(CloseRect, "x"))
		{
			SoundUtil.ButtonSound();
			bShowInfo2 = false;
		}
		if (mInfo2.icon != null)
		{
			GUI.Label(DoBuyRect00, mInfo2.icon);
		}
		string[] itemString = AvatarUtil.GetItemString((int)mInfo2.ItemType, mInfo2.iID, mInfo2.iOpt);
		if (itemString != null)
		{
			GUI.Label(DoBuyRect01, itemString[0]);
		}
		GUILayout.BeginArea(DoBuyRect02);
		GUILayout.BeginVertical("box");
		string[] array = itemString;
		string[] array2 = array;
		foreach (string text in array2)
		{
			if (text != null)
			{
				GUILayout.Label(text);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.DragWindow();
	}

	private void DoTryOn(int mWindowID)
	{
		if (mInfo2.icon != null)
		{
			GUI.Label(DoBuyRect00, mInfo2.icon);
		}
		string[] itemString = AvatarUtil.GetItemString((int)mInfo1.ItemType, mInfo2.iID, mInfo2.iOpt);
		if (itemString != null)
		{
			GUI.Label(DoBuyRect01, itemString[0]);
		}
		GUILayout.BeginArea(DoBuyRect02);
		GUILayout.BeginVertical("box");
		string[] array = itemString;
		string[] array2 = array;
		foreach (string text in array2)
		{
			if (text != null)
			{
				GUILayout.Label(text);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.DragWindow();
	}

	/// <summary>
	/// One keypad row of buttons iStart .. iEnd-1; each press appends that digit.
	/// </summary>
	private void DoCaculateButton(int iStart, int iEnd)
	{
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		for (int i = iStart; i < iEnd; i++)
		{
			if (GUILayout.Button(i.ToString(), GUILayout.Width(20f), GUILayout.Height(20f)))
			{
				SoundUtil.ButtonSound();
				AddCacuNum(i);
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
	}

	/// <summary>
	/// Keypad layout: 7–9, 4–6 and 1–3 top to bottom, then 0 and Clear.
	/// </summary>
	private void DoCaculate()
	{
		DoCaculateButton(7, 10);
		DoCaculateButton(4, 7);
		DoCaculateButton(1, 4);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("0", GUILayout.Width(20f), GUILayout.Height(20f)))
		{
			SoundUtil.ButtonSound();
			AddCacuNum(0);
		}
		if (GUILayout.Button(TextManager.GetStr("Clear")))
		{
			SoundUtil.ButtonSound();
			AddCacuNum(-1);
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
	}

	/// <summary>
	/// Count popup for general items. The cap is the stack size, one less in Equip mode. Outside
	/// dismantle mode, the unit price is the second space-separated word of the third description
	/// line, so a line "word 120" gives 120. These values are recomputed on every GUI event.
	/// </summary>
	private void DoUseGen(int mWindowID)
	{
		if (GUI.Button(CloseRect, "x"))
		{
			ShowPopupWindow = false;
		}
		GUI.Label(DoBuyGen00, mClickItem.icon);
		MonsterCardManager.DrawMobOverlay(DoBuyGen00, mClickItem);
		iMaxOptCount = mClickItem.iOpt;
		string[] itemString = AvatarUtil.GetItemString((int)mClickItem.ItemType, mClickItem.iID, mClickItem.iOpt);
		if (itemString != null)
		{
			GUI.Label(DoBuyGen01, itemString[0]);
		}
		if (InvenMode != GUIMode.eGui_Dismantle)
		{
			string[] array = itemString[2].Split(' ');
			iItemPrice = int.Parse(array[1]);
		}
		if (InvenMode == GUIMode.eGui_Equip)
		{
			iMaxOptCount--;
		}
		GUILayout.BeginArea(DoBuyGen02);
		GUILayout.BeginVertical();
		for (int i = 1; i < 20; i++)
		{
			if (itemString != null && itemString[i] != null)
			{
				GUILayout.Label(itemString[i]);
			}
		}
		GUILayout.EndVertical();
		GUILayout.Label(TextManager.GetStr("Amount to Sell"));
		GUILayout.Label(Money);
		GUILayout.Label(iOptCount.ToString());
		GUILayout.EndArea();
		GUILayout.BeginArea(DoGelCacu);
		DoCaculate();
		GUILayout.EndArea();
		GUILayout.BeginArea(DoBuyGen05);
		GUILayout.BeginHorizontal(GUILayout.Height(32f));
		DoButton();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUI.DragWindow();
	}

	/// <summary>
	/// Keypad window opened through ReceiveDoCalculator. OK and Cancel send the stored method names
	/// to calcCallObj.
	/// </summary>
	private void DoCaculate(int mWindowID)
	{
		GUI.Label(rectCaculVal, iOptCount.ToString());
		GUILayout.BeginArea(DoCacu);
		DoCaculate();
		GUILayout.EndArea();
		GUILayout.BeginArea(rectCacuAction);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Space(10f);
		if (GUILayout.Button(TextManager.GetStr("OK")))
		{
			SoundUtil.ButtonSound();
			if (calcCallObj != null)
			{
				calcCallObj.SendMessage(strCacuOk);
			}
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
		if (GUILayout.Button(TextManager.GetStr("Cancel"), FFGuiSkin.GetStyle("CancelButton")))
		{
			SoundUtil.ButtonSound();
			if (calcCallObj != null)
			{
				calcCallObj.SendMessage(strCacuCancel);
			}
			ShowPopupWindow = false;
			PopupWindowIsModal = false;
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Over mTime seconds, alpha moves linearly and zoom follows Mathfx.Berp. The pivot moves a
	/// fraction t of the remaining distance to the mouse each frame, so the icon eases onto the
	/// cursor. The end values are set after the loop, because the last frame's t stays below 1.
	/// </summary>
	private IEnumerator DragZoom(float mTime, float mStartZoom, float mEndZoom, float mStartAlpha, float mEndAlpha)
	{
		DragZoomAnimating = true;
		float i = 0f;
		Vector2 mousePoint = Cached.GlobalUIScaler.PositionMouseAtCustomScale(Input.mousePosition);
		DragScalePivot = new Vector2(mousePoint.x, Screen.height - mousePoint.y);
		while (i < mTime)
		{
			mousePoint = Cached.GlobalUIScaler.PositionMouseAtCustomScale(Input.mousePosition);
			AlphaValue = Mathf.Lerp(mStartAlpha, mEndAlpha, i / mTime);
			ZoomMultiplier = Mathfx.Berp(mStartZoom, mEndZoom, i / mTime);
			float x = Mathf.Lerp(DragScalePivot.x, mousePoint.x, i / mTime);
			float y = Mathf.Lerp(DragScalePivot.y, Screen.height - mousePoint.y, i / mTime);
			DragScalePivot = new Vector2(x, y);
			i += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		AlphaValue = mEndAlpha;
		ZoomMultiplier = mEndZoom;
		DragZoomAnimating = false;
	}

	/// <summary>
	/// Same timing without pivot movement. Clearing mActiveDragItem at the end stops DoDragControls
	/// from drawing the dropped icon.
	/// </summary>
	private IEnumerator DropZoom(float mTime, float mStartZoom, float mEndZoom, float mStartAlpha, float mEndAlpha)
	{
		DropZoomAnimating = true;
		float i = 0f;
		while (i < mTime)
		{
			AlphaValue = Mathf.Lerp(mStartAlpha, mEndAlpha, i / mTime);
			ZoomMultiplier = Mathfx.Berp(mStartZoom, mEndZoom, i / mTime);
			i += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		AlphaValue = mEndAlpha;
		ZoomMultiplier = mEndZoom;
		mActiveDragItem = null;
		DropZoomAnimating = false;
	}

	/// <summary>
	/// Updates local entries after a move. With an occupant, the two items swap SlotIDs, and the
	/// occupant takes slot type myevent[0] when that differs from the target type. Without one, the
	/// dragged item takes slot type myevent[2] and SlotID myevent[3]. Both paths play DropZoom.
	/// </summary>
	private void ToMove(CnEvent myevent, eSlotType toSlotType)
	{
		if (ToSlotItem != null)
		{
			int sLOTID = ToSlotItem.SlotID;
			ToSlotItem.SlotID = mActiveDragItem.SlotID;
			if ((int)myevent[0] != (int)toSlotType)
			{
				ToSlotItem.iSlotType = (int)myevent[0];
			}
			mActiveDragItem.SlotID = sLOTID;
			mActiveDragItem.BankSlotID = 0;
			mActiveDragItem.IsEquipped = false;
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
		}
		else
		{
			mActiveDragItem.iSlotType = (int)myevent[2];
			mActiveDragItem.SlotID = (int)myevent[3];
			mActiveDragItem.BankSlotID = 0;
			mActiveDragItem.IsEquipped = false;
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
		}
	}

	/// <summary>
	/// Like ToMove for an equip target: the preview is redressed first, and the dragged item
	/// becomes an equipped type-0 entry. An occupant takes the source's slot and type unless the
	/// source was itself equipped.
	/// </summary>
	private void ToEquipMove(CnEvent myevent)
	{
		AvatarClothes();
		if (ToSlotItem != null)
		{
			Logger.Log("ToEquipMove mActiveDragItem.SlotID " + mActiveDragItem.SlotID);
			int sLOTID = ToSlotItem.SlotID;
			ToSlotItem.SlotID = mActiveDragItem.SlotID;
			if ((int)myevent[0] != 0)
			{
				ToSlotItem.iSlotType = (int)myevent[0];
				ToSlotItem.IsEquipped = false;
			}
			mActiveDragItem.SlotID = sLOTID;
			mActiveDragItem.BankSlotID = 0;
			mActiveDragItem.IsEquipped = true;
			mActiveDragItem.iSlotType = 0;
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
		}
		else
		{
			mActiveDragItem.SlotID = (int)myevent[3];
			mActiveDragItem.BankSlotID = 0;
			mActiveDragItem.IsEquipped = true;
			mActiveDragItem.iSlotType = 0;
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
		}
	}

	/// <summary>
	/// When either the source type (myevent[0]) or the destination type (myevent[2]) is 0, the
	/// preview avatar is redressed first. The list is then rebuilt and selection cleared.
	/// </summary>
	private void ReceiveItemMove(CnEvent myevent)
	{
		if ((int)myevent[0] == 0 || (int)myevent[2] == 0)
		{
			AvatarClothes();
			SetAnimation();
		}
		ReceiveInitSlot(null);
		mClickItem = (mActiveDragItem = null);
	}

	/// <summary>
	/// A confirmed delete triggers a full rebuild for the current mode.
	/// </summary>
	private void ReceiveDeleteItem(CnEvent myevent)
	{
		ReceiveInitSlot(null);
	}

	/// <summary>
	/// Quick action on a right-click. It does nothing for items whose iQuickSlot is above 0;
	/// otherwise what it does depends on InvenMode.
	/// </summary>
	private void OneClickItem()
	{
		if (mClickItem.iQuickSlot <= 0)
		{
			if (InvenMode == GUIMode.eGui_Vendor)
			{
				if (mClickItem.iSlotType == 1)
				{
					CnEvent.SendEvent(new CnEvent(2, 3, 4), mClickItem.iID, (int)mClickItem.ItemType, mClickItem.SlotID, 1);
				}
			}
			else if (InvenMode == GUIMode.eGui_Equip)
			{
				if (mClickItem.iSlotType == 1)
				{
					int iType = (int)mClickItem.ItemType;
					// Crates open through the use event without looking up the table row.
					if (mClickItem.ItemType == sItemType.eItemType_Chest)
					{
						SoundUtil.Playsound("Container_Open01");
						CnEvent.SendEvent(new CnEvent(2, 3, 2), mClickItem.SlotID, 0);
						return;
					}
					CnEvent cnEvent = new CnEvent(5, 16, 0);
					CnEvent.SendEvent(cnEvent, 1, 0, mClickItem.SlotID);
					OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
					if (mClickItem.ItemType == sItemType.eItemType_General)
					{
						cnEvent = new CnEvent(1, 0);
						CnEvent.SendEvent(cnEvent, TableContainer.TableObject.GeneralItemTable);
						GeneralItemElement generalItemElement = (GeneralItemElement)((GeneralItemTableScript)cnEvent[0]).GetAt(0, oCSlotEntity.Item.iItemTableID);
						// Only these table item types (and booster types) are used directly; other
						// general items do nothing here.
						if (generalItemElement.m_iItemType == 4 || generalItemElement.m_iItemType == 5 || generalItemElement.m_iItemType == 8 || generalItemElement.m_iItemType == 7 || generalItemElement.m_iItemType == 9 || generalItemElement.m_iItemType == 11 || generalItemElement.m_iItemType == 17 || generalItemElement.m_iItemType == 12 || FMBoostManager.IsBoosterItemType(generalItemElement.m_iItemType))
						{
							CnEvent.SendEvent(new CnEvent(2, 3, 2), mClickItem.SlotID, 0);
						}
					}
					else
					{
						if (mClickItem.ItemType == sItemType.eItemType_Vehicle)
						{
							// Vehicles equip into slot 8; other types equip into the slot numbered
							// like their type.
							iType = 8;
						}
						CnEvent.SendEvent(new CnEvent(2, 3, 1), 1, mClickItem.SlotID, 0, iType, mClickItem);
					}
				}
				else
				{
					// Equipped items are unequipped unless they belong to another player.
					if (mClickItem.iSlotType != 0 || mClickItem.isOtherItem)
					{
						return;
					}
					UnequipToBag(mClickItem);
				}
			}
			else if (InvenMode == GUIMode.eGui_Store)
			{
				cnItemDisplayInfo cnItemDisplayInfo2 = new cnItemDisplayInfo();
				cnItemDisplayInfo2.SetData((int)mClickItem.ItemType, mClickItem.iID, mClickItem.iOpt);
				// Tradability is judged by comparing the display text with "Not tradable".
				if (cnItemDisplayInfo2.Trade == "Not tradable")
				{
					cnSystemMessageManager.SendSystemMessageBox(null, 176).IconTexture = cnItemDisplayInfo2.Icon;
					return;
				}
				if (mClickItem.iSlotType == 1)
				{
					_ = mClickItem.ItemType;
					if ((int)mClickItem.ItemType < 7)
					{
						PopupControll.Popup((int)InvenMode, mClickItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 7, mClickItem, ownstatus, this);
					}
					else if (mClickItem.ItemType == sItemType.eItemType_General || mClickItem.ItemType == sItemType.eItemType_Chest || mClickItem.ItemType == sItemType.eItemType_Vehicle)
					{
						PopupControll.Popup((int)InvenMode, mClickItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 7, mClickItem, ownstatus, this);
					}
				}
				else if (mClickItem.iSlotType == 17)
				{
					PopupControll.Popup((int)InvenMode, mClickItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 7, mClickItem, ownstatus, this);
				}
				else if (mClickItem.iSlotType == 18)
				{
					PopupControll.Popup((int)InvenMode, mClickItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 7, mClickItem, ownstatus, this);
				}
			}
			else
			{
				if (InvenMode == GUIMode.eGui_Combi)
				{
					// In combine mode, staged items go back to the inventory and equipped items
					// open the popup.
					if (mClickItem.iSlotType == 19 || mClickItem.iSlotType == 20)
					{
						DetachCombiItem(mClickItem, mClickItem.iSlotType);
					}
					else if (mClickItem.iSlotType == 0)
					{
						PopupControll.Popup((int)InvenMode, mClickItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 7, mClickItem, ownstatus, this);
					}
					else
					{
						_ = mClickItem.iSlotType;
					}
					return;
				}
				if (InvenMode == GUIMode.eGui_Enchant)
				{
					// In enchant mode, staged items go back and inventory items go to the slot
					// PickEnchantSlotFor picks.
					if (mClickItem.iSlotType == 21 || mClickItem.iSlotType == 22 || mClickItem.iSlotType == 23 || mClickItem.iSlotType == 24 || mClickItem.iSlotType == 25)
					{
						DetachEnchantItem(mClickItem, mClickItem.iSlotType);
					}
					else if (mClickItem.iSlotType == 1)
					{
						AttachEnchantItem(mClickItem, PickEnchantSlotFor(mClickItem));
					}
					return;
				}
				if (InvenMode == GUIMode.eGui_Dismantle)
				{
					if (DismantleHelper.IsBreakSlotType(mClickItem.iSlotType))
					{
						DetachBreakItem(mClickItem, mClickItem.iSlotType);
					}
					else if (mClickItem.iSlotType == 1)
					{
						// In dismantle mode, stacked materials open the item popup, and other
						// inventory items go to the first free break slot.
						if (DismantleHelper.IsStakedByAmount(mClickItem))
						{
							ItemSlotPop(false);
						}
						else
						{
							AttachBreakItemToFirstFree(mClickItem);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Requests a move of the equipped item into the first free inventory slot, or shows a message
	/// when the inventory has none.
	/// </summary>
	private void UnequipToBag(PlayerInventoryItem mEquippedItem)
	{
		CnEvent cnEvent = new CnEvent(5, 16, 6);
		CnEvent.SendEvent(cnEvent, 1, 0);
		int num = (int)cnEvent[0];
		if (num < 0)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", "Your inventory is full, so there is nowhere to put this item.");
		}
		else
		{
			CnEvent.SendEvent(new CnEvent(2, 3, 1), 0, mEquippedItem.SlotID, 1, num, mEquippedItem);
		}
	}

	/// <summary>
	/// Dropping an item on its own bank slot just plays the drop animation. Otherwise the occupant
	/// is kept in ToSlotItem and a move from the inventory or bank to that bank slot is requested.
	/// </summary>
	private void PutItemInBankSlot(PlayerInventoryItem mPlayerInvItem, int mNewBankSlotID, Rect mDropSlotRect)
	{
		DropTargetPositon.x = mDropSlotRect.xMin;
		DropTargetPositon.y = mDropSlotRect.yMin;
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 3) && (PII.SlotID == mNewBankSlotID));
		CnEvent cnEvent = new CnEvent(2, 3, 1);
		if (playerInventoryItem != null && playerInventoryItem == mPlayerInvItem)
		{
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			return;
		}
		ToSlotItem = playerInventoryItem;
		if (mPlayerInvItem.iSlotType == 1)
		{
			Logger.Log("From Type " + mPlayerInvItem.iSlotType + " SlotID " + mPlayerInvItem.SlotID + "To Type " + eSlotType.eSlotType_Bank + " SlotID " + mNewBankSlotID);
			CnEvent.SendEvent(cnEvent, 1, mPlayerInvItem.SlotID, 3, mNewBankSlotID, mPlayerInvItem);
		}
		else
		{
			cnEvent = new CnEvent(2, 3, 1);
			CnEvent.SendEvent(cnEvent, 3, mPlayerInvItem.SlotID, 3, mNewBankSlotID, mPlayerInvItem);
		}
	}

	/// <summary>
	/// Handles a drop on an inventory slot, chosen by the dragged item's source type. Dropping onto
	/// its own slot only animates.
	/// </summary>
	private void PutItemInEquipmentSlot(PlayerInventoryItem mPlayerInvItem, int mNewSlotID, Rect mDropSlotRect)
	{
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 1) && (PII.SlotID == mNewSlotID));
		DropTargetPositon.x = mDropSlotRect.xMin;
		DropTargetPositon.y = mDropSlotRect.yMin;
		if (playerInventoryItem != null && playerInventoryItem == mPlayerInvItem)
		{
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			return;
		}
		// Crates with the same ID but different time limits get an explanation; the move is still
		// requested.
		if (playerInventoryItem != null && mPlayerInvItem.ItemType == sItemType.eItemType_Chest && playerInventoryItem.ItemType == sItemType.eItemType_Chest && mPlayerInvItem.iID == playerInventoryItem.iID && mPlayerInvItem.iTimeLimit != playerInventoryItem.iTimeLimit)
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", "These crates were won at different levels, so they open for different rewards and stay in separate stacks.");
		}
		ToSlotItem = playerInventoryItem;
		int num = -1;
		GUIMode mode = InvenMode;
		// Inventory-to-inventory moves are requested only in Equip and Bank modes.
		if (mode == GUIMode.eGui_Equip || mode == GUIMode.eGui_Bank)
		{
			num = 1;
		}
		if (mPlayerInvItem.iSlotType == 1 && num >= 0)
		{
			CnEvent.SendEvent(new CnEvent(2, 3, num), 1, mPlayerInvItem.SlotID, 1, mNewSlotID, mPlayerInvItem);
		}
		else if (mPlayerInvItem.iSlotType == 3)
		{
			CnEvent.SendEvent(new CnEvent(2, 3, 1), 3, mPlayerInvItem.SlotID, 1, mNewSlotID, mPlayerInvItem);
		}
		else if (mPlayerInvItem.iSlotType == 0)
		{
			if (InvenMode == GUIMode.eGui_Combi)
			{
				cnSystemMessageManager.SendSystemMessageBox(null, 258);
				return;
			}
			ToSlotItem = null;
			CnEvent cnEvent = new CnEvent(5, 16, 6);
			CnEvent.SendEvent(cnEvent, 1, 0);
			int num2 = (int)cnEvent[0];
			if (num2 > -1)
			{
				cnEvent = new CnEvent(2, 3, 1);
				CnEvent.SendEvent(cnEvent, 0, mPlayerInvItem.SlotID, 1, num2, mPlayerInvItem);
			}
		}
		else if (mPlayerInvItem.iSlotType == 15)
		{
			// A staged mail item returns to the inventory through AttachMailItem with bAttach
			// false.
			AttachMailItem(mPlayerInvItem, mPlayerInvItem.iOpt, 0, false);
		}
		else if (mPlayerInvItem.iSlotType == 14)
		{
			// A received mail item is taken into the first free inventory slot.
			ToSlotItem = null;
			CnEvent cnEvent = new CnEvent(5, 16, 6);
			CnEvent.SendEvent(cnEvent, 1, 0);
			int num3 = (int)cnEvent[0];
			if (num3 > -1)
			{
				cnEvent = new CnEvent(2, 3, 15);
				CnEvent.SendEvent(cnEvent, mPlayerInvItem.SlotID, num3);
			}
		}
		else if (mPlayerInvItem.iSlotType == 8)
		{
			// A staged trade item is withdrawn when a free inventory slot exists; otherwise
			// message 175 is shown.
			CnEvent cnEvent = new CnEvent(5, 16, 6);
			CnEvent.SendEvent(cnEvent, 1, 0);
			if ((int)cnEvent[0] > -1)
			{
				cnEvent = new CnEvent(2, 3, 5);
				CnEvent.SendEvent(cnEvent, (short)mPlayerInvItem.iID, (short)mPlayerInvItem.iSlotType, mPlayerInvItem.iOpt, mPlayerInvItem.SlotID);
			}
			else
			{
				cnSystemMessageManager.SendSystemMessageBox(null, 175);
			}
		}
		else if (mPlayerInvItem.iSlotType == 19 || mPlayerInvItem.iSlotType == 20)
		{
			DetachCombiItem(mPlayerInvItem, mPlayerInvItem.iSlotType);
		}
		else if (mPlayerInvItem.iSlotType == 16)
		{
			// An item dragged out of a quick slot clears that quick slot.
			CnEvent.SendEvent(new CnEvent(2, 3, 5), mPlayerInvItem.SlotID, 0, 0);
		}
		else if (mPlayerInvItem.iSlotType == 21 || mPlayerInvItem.iSlotType == 22 || mPlayerInvItem.iSlotType == 23 || mPlayerInvItem.iSlotType == 24 || mPlayerInvItem.iSlotType == 25)
		{
			DetachEnchantItem(mPlayerInvItem, mPlayerInvItem.iSlotType);
		}
	}

	/// <summary>
	/// Handles a drop on an equip slot; refused in combine mode with message 259. The target is the
	/// drop target's type, except that a face item on slot 9 or 10, or a head item on slot 11, goes
	/// to that exact slot. Vehicles go to slot 8. Example: a face item dropped on slot 10 targets
	/// 10.
	/// </summary>
	private void PutItemInEquipSlot(PlayerInventoryItem mPlayerInvItem, sItemType mItemType, Rect mDropSlotRect, int mTargetEquipSlot = -1)
	{
		if (InvenMode == GUIMode.eGui_Combi)
		{
			cnSystemMessageManager.SendSystemMessageBox(null, 259);
			return;
		}
		DropTargetPositon.x = mDropSlotRect.xMin;
		DropTargetPositon.y = mDropSlotRect.yMin;
		int num = (int)mItemType;
		if ((mTargetEquipSlot == 9 || mTargetEquipSlot == 10) && mPlayerInvItem.ItemType == sItemType.eItemType_Face || mTargetEquipSlot == 11 && mPlayerInvItem.ItemType == sItemType.eItemType_Head)
		{
			num = mTargetEquipSlot;
		}
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 0) && PII.IsEquipped && (PII.SlotID == num));
		Logger.Log("PutItemInEquipSlot " + mItemType);
		CnEvent cnEvent = new CnEvent(2, 3, 1);
		if (playerInventoryItem != null && playerInventoryItem == mPlayerInvItem)
		{
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			return;
		}
		if (mPlayerInvItem.iSlotType == 1)
		{
			int num2 = num;
			if (mPlayerInvItem.ItemType == sItemType.eItemType_Vehicle)
			{
				num2 = 8;
			}
			ToSlotItem = playerInventoryItem;
			Logger.Log("iSlot " + num2 + " mItemType " + mItemType);
			CnEvent.SendEvent(cnEvent, 1, mPlayerInvItem.SlotID, 0, num2, mPlayerInvItem);
		}
		else if (mPlayerInvItem.iSlotType == 0)
		{
			ToSlotItem = playerInventoryItem;
			// Between equipped slots only weapon slots 0 and 7 swap; other equipped sources send
			// nothing.
			if (mPlayerInvItem.SlotID == 0)
			{
				CnEvent.SendEvent(cnEvent, 0, mPlayerInvItem.SlotID, 0, 7, mPlayerInvItem);
			}
			if (mPlayerInvItem.SlotID == 7)
			{
				CnEvent.SendEvent(cnEvent, 0, mPlayerInvItem.SlotID, 0, 0, mPlayerInvItem);
			}
		}
	}

	/// <summary>
	/// Stages an item on the type-8 trade side in the first free of five slots, whatever slot it
	/// was dropped on; nothing happens when all five are taken. Only inventory items are accepted.
	/// General items and crates go through a popup, non-tradable items get message 176, and other
	/// types of 7 and above are refused.
	/// </summary>
	private void PutItemInPc2pcSlot(PlayerInventoryItem mPlayerInvItem, int mNewPc2pcSlotID, Rect mDropSlotRect)
	{
		Logger.Log("PutItemInPc2pcSlot");
		DropTargetPositon.x = mDropSlotRect.xMin;
		DropTargetPositon.y = mDropSlotRect.yMin;
		PlayerInventoryItem playerInventoryItem = null;
		int num = 0;
		for (num = 0; num < 5; num++)
		{
			playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 8) && (PII.SlotID == num));
			if (playerInventoryItem == null)
			{
				break;
			}
		}
		if (num >= 5)
		{
			return;
		}
		CnEvent cnEvent = new CnEvent(2, 3, 0);
		if (mPlayerInvItem.iSlotType != 1)
		{
			Logger.Log("mPlayerInvItem.iSlotType != (int)eSlotType.eSlotType_Inventory");
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			return;
		}
		if (mPlayerInvItem.ItemType == sItemType.eItemType_General)
		{
			cnItemDisplayInfo cnItemDisplayInfo2 = new cnItemDisplayInfo();
			cnItemDisplayInfo2.SetData((int)mPlayerInvItem.ItemType, mPlayerInvItem.iID, 1);
			if (cnItemDisplayInfo2.Trade == "Not tradable")
			{
				cnSystemMessageManager.SendSystemMessageBox(null, 176).IconTexture = cnItemDisplayInfo2.Icon;
				return;
			}
			Logger.Log("PutItemInPc2pcSlot general");
			PopupControll.Popup((int)InvenMode, mPlayerInvItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 2, mPlayerInvItem, ownstatus, this);
		}
		else
		{
			if ((int)mPlayerInvItem.ItemType >= 7 && mPlayerInvItem.ItemType != sItemType.eItemType_Chest)
			{
				return;
			}
			cnItemDisplayInfo cnItemDisplayInfo3 = new cnItemDisplayInfo();
			cnItemDisplayInfo3.SetData((int)mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
			if (cnItemDisplayInfo3.Trade == "Not tradable")
			{
				cnSystemMessageManager.SendSystemMessageBox(null, 176).IconTexture = cnItemDisplayInfo3.Icon;
				return;
			}
			if (mPlayerInvItem.ItemType == sItemType.eItemType_Chest)
			{
				PopupControll.Popup((int)InvenMode, mPlayerInvItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 2, mPlayerInvItem, ownstatus, this);
				return;
			}
			ToSlotItem = playerInventoryItem;
			Logger.Log("PutItemInPc2pcSlot " + mNewPc2pcSlotID);
			// Worn items are staged directly with their full count.
			if (playerInventoryItem == null)
			{
				Logger.Log("PutItemInPc2pcSlot " + mNewPc2pcSlotID);
				CnEvent.SendEvent(cnEvent, mPlayerInvItem.SlotID, mPlayerInvItem.iID, (int)mPlayerInvItem.ItemType, mPlayerInvItem.iOpt, num);
			}
		}
	}

	/// <summary>
	/// Stages an inventory item as a mail attachment. Crates and general items must be tradable,
	/// and general type-3 items are refused silently. For worn types, a non-zero upper half of iOpt
	/// makes the item untradable when combining is on, and a non-zero lower half makes it tradable
	/// when the enchant option is on; the later check wins.
	/// </summary>
	private void PutItemInEmailSlot(PlayerInventoryItem mPlayerInvItem, int mNewSlotID, Rect mDropSlotRect)
	{
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 15) && (PII.SlotID == mNewSlotID));
		DropTargetPositon.x = mDropSlotRect.xMin;
		DropTargetPositon.y = mDropSlotRect.yMin;
		Logger.Log("PutItemInEmailSlot ");
		if (playerInventoryItem != null && playerInventoryItem == mPlayerInvItem)
		{
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			return;
		}
		CnEvent cnEvent = new CnEvent(1, 1);
		int num3;
		if (mPlayerInvItem.ItemType == sItemType.eItemType_Chest)
		{
			if (!IsMailAttachable(mPlayerInvItem))
			{
				cnSystemMessageManager.SendSystemMessageBox(null, 177);
				return;
			}
			PopupControll.Popup((int)InvenMode, mPlayerInvItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 2, mPlayerInvItem, ownstatus, this);
			return;
		}
		else if (mPlayerInvItem.ItemType == sItemType.eItemType_General)
		{
			cnEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(cnEvent, 27, 0, mPlayerInvItem.iID);
			if (((GeneralItemElement)cnEvent[0]).m_iItemType == 3)
			{
				return;
			}
			CnEvent.SendEvent(cnEvent, AvatarUtil.ItemTypeToTableType((int)mPlayerInvItem.ItemType), GeneralItemTableScript.Type.Null, mPlayerInvItem.iID);
			num3 = ((GeneralItemElement)cnEvent[0]).m_iTradeAble;
		}
		else
		{
			if ((int)mPlayerInvItem.ItemType >= 7)
			{
				return;
			}
			CnEvent.SendEvent(cnEvent, AvatarUtil.ItemTypeToTableType((int)mPlayerInvItem.ItemType), EquipmentItemTableScript.Type.Null, mPlayerInvItem.iID);
			num3 = ((ItemElement)cnEvent[0]).m_iTradeAble;
			if (localized.combine == eCombine.On && ((mPlayerInvItem.iOpt >> 16) & 0xFFFF) > 0)
			{
				num3 = 0;
			}
			if (localized.korEnchant == eKorEnchant.On && (mPlayerInvItem.iOpt & 0xFFFF) > 0)
			{
				num3 = 1;
			}
		}
		if (num3 == 0)
		{
			cnSystemMessageManager.SendSystemMessageBox(null, 177);
			return;
		}
		int num = 0;
		int num2 = 0;
		// Occupied mail positions become bits 1..4 (BankSlotID + 1), and at most four attachments
		// are allowed. Example: entries at positions 0 and 2 give mask 0b1010; bit 2 is the first
		// clear one, so the item goes to position 1.
		foreach (PlayerInventoryItem playerInventoryList in PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 15)
			{
				num++;
				num2 = num2 + (1 << playerInventoryList.BankSlotID + 1);
			}
		}
		if (num >= 4 || mPlayerInvItem.iSlotType != 1)
		{
			return;
		}
		for (int i = 1; i < 5; i++)
		{
			if ((num2 & (1 << i)) == 0)
			{
				Logger.Log("slot num " + (i - 1));
				AttachMailItem(mPlayerInvItem, mPlayerInvItem.iOpt, i - 1, true);
				break;
			}
		}
	}

	/// <summary>
	/// Crates may go into a quick slot. General items may when they have a stim attribute, have
	/// table type 7, 8, 9, 11 or 12, or are boosters.
	/// </summary>
	private bool IsQuickSlotAllowed(PlayerInventoryItem item)
	{
		if (item == null)
		{
			return false;
		}
		if (item.ItemType == sItemType.eItemType_Chest)
		{
			return true;
		}
		if (item.ItemType == sItemType.eItemType_General)
		{
			CnEvent recievedEvent = new CnEvent(1, 1);
			CnEvent.SendEvent(recievedEvent, 27, 0, item.iID);
			GeneralItemElement generalItemElement = (GeneralItemElement)recievedEvent[0];
			return generalItemElement != null && (generalItemElement.m_iStimPackAttri > 0 || generalItemElement.m_iItemType == 7 || generalItemElement.m_iItemType == 8 || generalItemElement.m_iItemType == 9 || generalItemElement.m_iItemType == 11 || generalItemElement.m_iItemType == 12 || FMBoostManager.IsBoosterItemType(generalItemElement.m_iItemType));
		}
		return false;
	}

	/// <summary>
	/// From the inventory, the item is registered in the target quick slot. From another quick
	/// slot, the source is cleared first and the item then registered in the target, reusing one
	/// event object.
	/// </summary>
	private void PutItemInQuickSlot(PlayerInventoryItem mPlayerInvItem, int mNewSlotID, Rect mDropSlotRect)
	{
		if (!IsQuickSlotAllowed(mPlayerInvItem))
		{
			return;
		}
		PlayerInventoryItem item = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 16) && (PII.iQuickSlot == mNewSlotID));
		DropTargetPositon.x = mDropSlotRect.xMin;
		DropTargetPositon.y = mDropSlotRect.yMin;
		CnEvent recievedEvent = new CnEvent(2, 3, 5);
		Logger.Log("PutItemInQuickSlot mNewSlotId " + mNewSlotID);
		if (mPlayerInvItem.iSlotType == 1 && (mPlayerInvItem.ItemType == sItemType.eItemType_General || mPlayerInvItem.ItemType == sItemType.eItemType_Chest))
		{
			Logger.Log("mNewSlotID " + mNewSlotID);
			CnEvent.SendEvent(recievedEvent, mNewSlotID, (short)mPlayerInvItem.ItemType, (short)mPlayerInvItem.iID);
		}
		else if (mPlayerInvItem.iSlotType == 16 && (mPlayerInvItem.ItemType == sItemType.eItemType_General || mPlayerInvItem.ItemType == sItemType.eItemType_Chest))
		{
			CnEvent.SendEvent(recievedEvent, mPlayerInvItem.SlotID, 0, 0);
			CnEvent.SendEvent(recievedEvent, mNewSlotID, (short)mPlayerInvItem.ItemType, (short)mPlayerInvItem.iID);
		}
	}

	/// <summary>
	/// Crates check the chest table, with the ID bounds-checked against the table array. General
	/// items refuse type 3 and then check tradability. Worn types check their equipment row, and
	/// other types are refused.
	/// </summary>
	private bool IsMailAttachable(PlayerInventoryItem mPlayerInvItem)
	{
		if (mPlayerInvItem == null)
		{
			return false;
		}
		if (mPlayerInvItem.ItemType == sItemType.eItemType_Chest)
		{
			CnEvent cnEvent = new CnEvent(1, 0);
			CnEvent.SendEvent(cnEvent, 28);
			ChestItemTableScript chestItemTableScript = (ChestItemTableScript)cnEvent[0];
			if (chestItemTableScript == null || chestItemTableScript.m_pItemData == null || mPlayerInvItem.iID < 0 || mPlayerInvItem.iID >= chestItemTableScript.m_pItemData.Length)
			{
				return false;
			}
			return chestItemTableScript.m_pItemData[mPlayerInvItem.iID].m_iTradeAble != 0;
		}
		CnEvent cnEvent2 = new CnEvent(1, 1);
		if (mPlayerInvItem.ItemType == sItemType.eItemType_General)
		{
			CnEvent.SendEvent(cnEvent2, 27, 0, mPlayerInvItem.iID);
			if (((GeneralItemElement)cnEvent2[0]).m_iItemType == 3)
			{
				return false;
			}
			CnEvent.SendEvent(cnEvent2, AvatarUtil.ItemTypeToTableType((int)mPlayerInvItem.ItemType), GeneralItemTableScript.Type.Null, mPlayerInvItem.iID);
			return ((GeneralItemElement)cnEvent2[0]).m_iTradeAble != 0;
		}
		if ((int)mPlayerInvItem.ItemType >= 7)
		{
			return false;
		}
		CnEvent.SendEvent(cnEvent2, AvatarUtil.ItemTypeToTableType((int)mPlayerInvItem.ItemType), EquipmentItemTableScript.Type.Null, mPlayerInvItem.iID);
		return ((ItemElement)cnEvent2[0]).m_iTradeAble != 0;
	}

	/// <summary>
	/// With bAttach set, bound or untradable items are refused. Otherwise the item moves to a mail
	/// entry at position iSlot: general items and crates give up iOpt units (example: a stack of 10
	/// giving 4 leaves 6), and other items move whole. With bAttach false, the entry returns to its
	/// inventory slot and merges into a stack still there.
	/// </summary>
	public void AttachMailItem(PlayerInventoryItem mPlayerInvItem, int iOpt, int iSlot, bool bAttach)
	{
		if (bAttach)
		{
			if (BoundManager.IsBound(mPlayerInvItem))
			{
				BoundManager.Refuse();
				return;
			}
			if (!IsMailAttachable(mPlayerInvItem))
			{
				cnSystemMessageManager.SendSystemMessageBox(null, 177);
				return;
			}
			if (mPlayerInvItem.ItemType == sItemType.eItemType_General || mPlayerInvItem.ItemType == sItemType.eItemType_Chest)
			{
				PlayerInventoryItem playerInventoryItem = new PlayerInventoryItem(15, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, iOpt);
				playerInventoryItem.BankSlotID = iSlot;
				PlayerInventoryList.Add(playerInventoryItem);
				if (mPlayerInvItem.iOpt <= iOpt)
				{
					PlayerInventoryList.Remove(mPlayerInvItem);
				}
				else
				{
					mPlayerInvItem.iOpt -= iOpt;
				}
			}
			else
			{
				PlayerInventoryItem playerInventoryItem2 = new PlayerInventoryItem(15, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
				playerInventoryItem2.BankSlotID = iSlot;
				PlayerInventoryList.Add(playerInventoryItem2);
				PlayerInventoryList.Remove(mPlayerInvItem);
			}
			return;
		}
		if (mPlayerInvItem.ItemType == sItemType.eItemType_General || mPlayerInvItem.ItemType == sItemType.eItemType_Chest)
		{
			PlayerInventoryItem playerInventoryItem3 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 1) && (PII.SlotID == mPlayerInvItem.SlotID));
			if (playerInventoryItem3 == null)
			{
				PlayerInventoryItem playerInventoryItem4 = new PlayerInventoryItem(1, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
				playerInventoryItem4.BankSlotID = 0;
				PlayerInventoryList.Add(playerInventoryItem4);
			}
			else
			{
				playerInventoryItem3.iOpt += mPlayerInvItem.iOpt;
			}
			PlayerInventoryList.Remove(mPlayerInvItem);
			return;
		}
		PlayerInventoryItem playerInventoryItem5 = new PlayerInventoryItem(1, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
		playerInventoryItem5.BankSlotID = 0;
		PlayerInventoryList.Add(playerInventoryItem5);
		PlayerInventoryList.Remove(mPlayerInvItem);
	}

	/// <summary>
	/// Stages an item for the store (slot type 17) at iStoreSlot with price iTaros, reading the
	/// inventory slot array for icon and type. General items and crates give up only the listed
	/// count. On removal they merge back into a remaining stack, or the store entry itself turns
	/// back into an inventory entry.
	/// </summary>
	public void AttachStoreItem(sItemBase itembase, int iInvSlot, int iStoreSlot, int iTaros, bool bAttach)
	{
		CnEvent cnEvent = new CnEvent(5, 16, 1);
		CnEvent.SendEvent(cnEvent, 1, 0);
		OCSlotEntity[] array = (OCSlotEntity[])cnEvent[0];
		if (bAttach)
		{
			if (itembase.iType != 7 && itembase.iType != 9)
			{
				PlayerInventoryItem playerInventoryItem = new PlayerInventoryItem(17, iInvSlot, "", array[iInvSlot].Item.iItemTimeLimit, array[iInvSlot].pIconImage, (sItemType)array[iInvSlot].Item.iItemType, array[iInvSlot].Item.iItemTableID, itembase.iOpt);
				playerInventoryItem.BankSlotID = iStoreSlot;
				playerInventoryItem.iTaros = iTaros;
				PlayerInventoryList.Add(playerInventoryItem);
				PlayerInventoryItem playerInventoryItem2 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 1) && (PII.SlotID == iInvSlot));
				PlayerInventoryList.Remove(playerInventoryItem2);
			}
			else
			{
				PlayerInventoryItem playerInventoryItem3 = new PlayerInventoryItem(17, iInvSlot, "", array[iInvSlot].Item.iItemTimeLimit, array[iInvSlot].pIconImage, (sItemType)array[iInvSlot].Item.iItemType, array[iInvSlot].Item.iItemTableID, itembase.iOpt);
				playerInventoryItem3.BankSlotID = iStoreSlot;
				playerInventoryItem3.iTaros = iTaros;
				PlayerInventoryList.Add(playerInventoryItem3);
				PlayerInventoryItem playerInventoryItem4 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 1) && (PII.SlotID == iInvSlot));
				if (playerInventoryItem4.iOpt <= itembase.iOpt)
				{
					PlayerInventoryList.Remove(playerInventoryItem4);
				}
				else
				{
					playerInventoryItem4.iOpt -= itembase.iOpt;
				}
			}
			return;
		}
		PlayerInventoryItem playerInventoryItem5 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 17) && (PII.BankSlotID == iStoreSlot));
		if (playerInventoryItem5.ItemType == sItemType.eItemType_General || playerInventoryItem5.ItemType == sItemType.eItemType_Chest)
		{
			PlayerInventoryItem playerInventoryItem7 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == 1) && (PII.SlotID == playerInventoryItem5.SlotID));
			if (playerInventoryItem7 == null)
			{
				playerInventoryItem5.iSlotType = 1;
				return;
			}
			playerInventoryItem7.iOpt += playerInventoryItem5.iOpt;
			PlayerInventoryList.Remove(playerInventoryItem5);
		}
		else
		{
			PlayerInventoryItem playerInventoryItem6 = new PlayerInventoryItem(1, playerInventoryItem5.SlotID, "", playerInventoryItem5.iTimeLimit, playerInventoryItem5.icon, playerInventoryItem5.ItemType, playerInventoryItem5.iID, playerInventoryItem5.iOpt);
			playerInventoryItem6.BankSlotID = 0;
			PlayerInventoryList.Add(playerInventoryItem6);
			PlayerInventoryList.Remove(playerInventoryItem5);
		}
	}

	/// <summary>
	/// Opens the item popup. isOtherItem forces vendor mode. When no helper popup handles the item
	/// (Popup returns null), general items open UseGen, except unsellable inventory items, which
	/// get message 109. Nanos open NextNano when iOpt is -1 and Nano otherwise. The keypad count is
	/// reset each time.
	/// </summary>
	public void ItemSlotPop(bool isOtherItem)
	{
		GUIMode mInvenMode = (isOtherItem ? GUIMode.eGui_Vendor : InvenMode);
		if (PopupControll.Popup((int)mInvenMode, mClickItem.iSlotType, new Rect(-1f, -1f, 0f, 0f), 7, mClickItem, ownstatus, this) == null)
		{
			if (mClickItem.ItemType == sItemType.eItemType_General)
			{
				eInout mInout = eInout.eIn;
				if (mClickItem.iSlotType != 1)
				{
					mInout = eInout.eOut;
				}
				CnEvent cnEvent = new CnEvent(1, 1);
				CnEvent.SendEvent(cnEvent, 27, 0, mClickItem.iID);
				GeneralItemElement generalItemElement = (GeneralItemElement)cnEvent[0];
				if (mInout == eInout.eIn && generalItemElement.m_iSellAble == 0)
				{
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 109);
					return;
				}
				PopupWindow(sWindowType.eWindowType_UseGen);
				rectDoUse = new Rect(Screen.width / 2 - 100, Screen.height / 2 - 200, 200f, 400f);
			}
			else if (mClickItem.ItemType == sItemType.eItemType_Nano)
			{
				nanoMachine.OnNanoIconClicked(mClickItem, InvenMode);
				if (mClickItem.iOpt == -1)
				{
					PopupWindow(sWindowType.eWindowType_NextNano);
				}
				else
				{
					PopupWindow(sWindowType.eWindowType_Nano);
				}
			}
			AddCacuNum(-1);
		}
	}

	/// <summary>
	/// Immediate-mode slot control. MouseDown on the slot makes it the hot control. MouseDrag while
	/// hot starts a drag and releases hot control so another slot can receive the MouseUp. A
	/// release on the same slot is a left-click popup or right-click quick action; a release
	/// elsewhere during a drag is a drop. Returns true only for clicks that end over the slot.
	/// </summary>
	public bool DragButton(Rect position, GUIContent content, GUIStyle style, PlayerInventoryItem mPlayerInvItem, bool mIsDraggable = true, bool mIsDropTarget = true, sItemType mDropTargetType = sItemType.eItemType_Hand, bool isOtherItem = false, bool isOverlapping = false)
	{
		// A middle click by the local GM grants the item and consumes the event.
		if (Event.current.type == EventType.MouseDown && Event.current.button == 2 && position.Contains(Event.current.mousePosition) && mPlayerInvItem != null && mPlayerInvItem.iID > 0 && PriteLioChat.IsLocalGM())
		{
			PriteLioChat.GmGiveItem((int)mPlayerInvItem.ItemType, mPlayerInvItem.iID);
			Event.current.Use();
			return false;
		}
		// Every call takes a control ID before any early return, except the GM shortcut above, so
		// IDs stay aligned across events.
		int controlID = GUIUtility.GetControlID(dragButtonHash, FocusType.Passive);
		// On the dismantle screen, equipped and quick slots cannot be dragged or dropped on, and
		// their presses and releases are ignored.
		if (InvenMode == GUIMode.eGui_Dismantle && mPlayerInvItem != null && (mPlayerInvItem.iSlotType == 0 || mPlayerInvItem.iSlotType == 16 || mDropTargetType == sItemType.eItemType_Quick))
		{
			mIsDraggable = false;
			mIsDropTarget = false;
			EventType typeForControl = Event.current.GetTypeForControl(controlID);
			if (typeForControl == EventType.MouseDown || typeForControl == EventType.MouseUp)
			{
				return false;
			}
		}
		switch (Event.current.GetTypeForControl(controlID))
		{
		case EventType.MouseDown:
			if (isOverlapping)
			{
				return false;
			}
			// Shift + left click links the item into chat when the link helper accepts it.
			if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Event.current.button == 0 && position.Contains(Event.current.mousePosition) && ItemLinkView.LinkFromSlot(mPlayerInvItem, isOtherItem))
			{
				Event.current.Use();
				return false;
			}
			// Another player's items only take hot control, so their release opens an inspect
			// popup.
			if (isOtherItem && position.Contains(Event.current.mousePosition))
			{
				GUIUtility.hotControl = controlID;
				Event.current.Use();
				return false;
			}
			if (position.Contains(Event.current.mousePosition) && !DropZoomAnimating)
			{
				GUIUtility.hotControl = controlID;
				Event.current.Use();
				SoundUtil.ButtonSound();
			}
			break;
		case EventType.MouseUp:
			if (isOverlapping)
			{
				return false;
			}
			if (isOtherItem && Input.GetMouseButtonUp(0) && GUIUtility.hotControl == controlID)
			{
				// A second inspect is ignored while one is still open.
				if (isInspectingItem)
				{
					GUIUtility.hotControl = 0;
					break;
				}
				isInspectingItem = true;
				mClickItem = mPlayerInvItem;
				ItemSlotPop(isOtherItem);
				GUIUtility.hotControl = 0;
				Event.current.Use();
				return position.Contains(Event.current.mousePosition);
			}
			// A left release on the pressed slot counts as a click. Quick-slot items released on
			// the quick bar take the quick action; everything else opens the popup.
			if (mIsDropTarget && GUIUtility.hotControl == controlID && !DropZoomAnimating && Input.GetMouseButtonUp(0))
			{
				mClickItem = mPlayerInvItem;
				if (mClickItem != null && mClickItem.iID > 0)
				{
					if (mClickItem.iQuickSlot > 0 && mDropTargetType == sItemType.eItemType_Quick)
					{
						OneClickItem();
					}
					else
					{
						ItemSlotPop(isOtherItem);
					}
				}
				mActiveDragItem = null;
				GUIUtility.hotControl = 0;
				Event.current.Use();
				return position.Contains(Event.current.mousePosition);
			}
			// A right release on the pressed slot runs the quick action.
			if (GUIUtility.hotControl == controlID && !DropZoomAnimating && Input.GetMouseButtonUp(1))
			{
				mClickItem = mPlayerInvItem;
				if (mClickItem != null && mClickItem.iID > 0)
				{
					OneClickItem();
					GUIUtility.hotControl = 0;
					Event.current.Use();
				}
			}
			else if (position.Contains(Event.current.mousePosition) && !DropZoomAnimating && mActiveDragItem != null)
			{
				if (mPlayerInvItem != null)
				{
					Logger.Log("position.Contains(Event.current.mousePosition) " + mPlayerInvItem.iSlotType);
				}
				// Slots may sit inside windows or groups, so the rect is converted to screen space
				// before it is used as the drop target.
				Vector2 vector = GUIUtility.GUIToScreenPoint(new Vector2(position.x, position.y));
				Rect mDropSlotRect = new Rect(vector.x, vector.y, position.width, position.height);
				// Targets holding an item are dispatched by their slot type.
				if (mPlayerInvItem != null & mIsDropTarget)
				{
					switch (mPlayerInvItem.iSlotType)
					{
					case 0:
						PutItemInEquipSlot(mActiveDragItem, mDropTargetType, mDropSlotRect, mPlayerInvItem.SlotID);
						break;
					case 1:
						if (mDropTargetType == sItemType.eItemType_Quick)
						{
							PutItemInQuickSlot(mActiveDragItem, mPlayerInvItem.iQuickSlot, mDropSlotRect);
						}
						else
						{
							PutItemInEquipmentSlot(mActiveDragItem, mPlayerInvItem.SlotID, mDropSlotRect);
						}
						break;
					case 3:
						PutItemInBankSlot(mActiveDragItem, mPlayerInvItem.SlotID, mDropSlotRect);
						break;
					case 8:
						PutItemInPc2pcSlot(mActiveDragItem, mPlayerInvItem.SlotID, mDropSlotRect);
						break;
					case 15:
						PutItemInEmailSlot(mActiveDragItem, mPlayerInvItem.SlotID, mDropSlotRect);
						break;
					case 16:
						PutItemInQuickSlot(mActiveDragItem, mPlayerInvItem.SlotID, mDropSlotRect);
						break;
					case 19:
					case 20:
						PutItemInCombiSlot(mActiveDragItem, mPlayerInvItem.SlotID, mDropSlotRect, mPlayerInvItem.iSlotType);
						break;
					case 21:
					case 22:
					case 23:
					case 24:
					case 25:
						PutItemInEnchantSlot(mActiveDragItem, mPlayerInvItem.SlotID, mDropSlotRect, mPlayerInvItem.iSlotType);
						break;
					case 26:
					case 27:
					case 28:
					case 29:
						PutItemInBreakSlot(mActiveDragItem, mDropSlotRect, mPlayerInvItem.iSlotType);
						break;
					}
				}
				else
				{
					// Targets without an item are dispatched by mDropTargetType: trash, the two
					// combine areas or the hammer.
					Logger.Log("mDropTargetType " + mDropTargetType);
					switch (mDropTargetType)
					{
					case sItemType.eItemType_Trash:
						mClickItem = mActiveDragItem;
						SendDel();
						break;
					case sItemType.eItemType_CombiLookArea:
						Logger.Log("eItemType_CombiLookArea");
						// Dropping into the look area moves a stat-area item across and stages
						// inventory items; equipped items get message 260.
						if (mActiveDragItem.iSlotType != 19)
						{
							if (mActiveDragItem.iSlotType == 20)
							{
								PlayerInventoryItem mPlayerInvItem2 = DetachCombiItem(mActiveDragItem, 20);
								AttachCombiItem(mPlayerInvItem2, 19);
							}
							else if (mActiveDragItem.iSlotType == 0)
							{
								cnSystemMessageManager.SendSystemMessageBox(null, 260);
							}
							else
							{
								AttachCombiItem(mActiveDragItem, 19);
							}
						}
						break;
					case sItemType.eItemType_CombiStatArea:
						Logger.Log("eItemType_CombiStatArea");
						if (mActiveDragItem.iSlotType == 19)
						{
							PlayerInventoryItem mPlayerInvItem3 = DetachCombiItem(mActiveDragItem, 19);
							AttachCombiItem(mPlayerInvItem3, 20);
						}
						else if (mActiveDragItem.iSlotType != 20)
						{
							if (mActiveDragItem.iSlotType == 0)
							{
								cnSystemMessageManager.SendSystemMessageBox(null, 260);
							}
							else
							{
								AttachCombiItem(mActiveDragItem, 20);
							}
						}
						break;
					case sItemType.eItemType_Hammer:
						mClickItem = mActiveDragItem;
						SendHammer();
						break;
					}
				}
				// Assigning null to the parameter only clears the local copy.
				mActiveDragItem = (mPlayerInvItem = null);
			}
			break;
		case EventType.MouseDrag:
			// A drag starts only from the pressed slot, when it allows dragging and no drop
			// animation is running.
			if (isOverlapping || GUIUtility.hotControl != controlID || !mIsDraggable || DropZoomAnimating)
			{
				break;
			}
			// The control ID is non-zero here, which marks a drag in progress for DoDragControls.
			mDraggedControlID = GUIUtility.hotControl;
			{
				Vector2 vector2 = GUIUtility.GUIToScreenPoint(new Vector2(position.x, position.y));
				mDraggedControlRect = new Rect(vector2.x, vector2.y, position.width, position.height);
				mActiveDragItem = mPlayerInvItem;
				GUIUtility.hotControl = 0;
				Event.current.Use();
			}
			break;
		// Repaint draws the slot and any overlay the monster-card helper adds.
		case EventType.Repaint:
			if (style != null)
			{
				style.Draw(position, content, controlID);
				MonsterCardManager.DrawMobOverlay(position, mPlayerInvItem);
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Selects a vendor item and opens its helper popup in the current mode.
	/// </summary>
	public void VendorClickItem(PlayerInventoryItem item)
	{
		mClickItem = item;
		PopupControll.Popup((int)InvenMode, item.iSlotType, new Rect(-1f, -1f, 0f, 0f), 5, item, ownstatus, this);
	}

	/// <summary>
	/// Selects a store item and opens its helper popup, passing an extra argument of 1.
	/// </summary>
	public void StoreClickItem(PlayerInventoryItem item)
	{
		mClickItem = item;
		PopupControll.Popup((int)InvenMode, item.iSlotType, new Rect(-1f, -1f, 0f, 0f), 2, item, ownstatus, this, 1);
	}

	/// <summary>
	/// Each Render method draws one preview camera's image into the given rect, anchored at its
	/// centre.
	/// </summary>
	public void RenderTryOn(Rect ownposition)
	{
		AvatarUtil.DrawCamera(ownposition, cmTryOn, GlobalUIScaler.GUIAnchor.Center);
	}

	public void RenderCharactor(Rect ownposition)
	{
		AvatarUtil.DrawCamera(ownposition, cmOwnAvatar, GlobalUIScaler.GUIAnchor.Center);
	}

	/// <summary>
	/// Nano cameras whose objects NanoClothes deactivated are skipped.
	/// </summary>
	public void RenderClothes(Rect nano1, Rect nano2, Rect nano3)
	{
		if (((Component)cmNano[0]).gameObject.active)
		{
			AvatarUtil.DrawCamera(nano1, cmNano[0], GlobalUIScaler.GUIAnchor.Center);
		}
		if (((Component)cmNano[1]).gameObject.active)
		{
			AvatarUtil.DrawCamera(nano2, cmNano[1], GlobalUIScaler.GUIAnchor.Center);
		}
		if (((Component)cmNano[2]).gameObject.active)
		{
			AvatarUtil.DrawCamera(nano3, cmNano[2], GlobalUIScaler.GUIAnchor.Center);
		}
	}

	public void RenderNanoMachine(Rect nano1, Rect nano2, Rect nano3)
	{
		if (((Component)cmNano[0]).gameObject.active)
		{
			AvatarUtil.DrawCamera(nano1, cmNano[0], GlobalUIScaler.GUIAnchor.Center);
		}
		if (((Component)cmNano[1]).gameObject.active)
		{
			AvatarUtil.DrawCamera(nano2, cmNano[1], GlobalUIScaler.GUIAnchor.Center);
		}
		if (((Component)cmNano[2]).gameObject.active)
		{
			AvatarUtil.DrawCamera(nano3, cmNano[2], GlobalUIScaler.GUIAnchor.Center);
		}
	}

	public void RenderVendorNpc(Rect rect)
	{
		AvatarUtil.DrawCamera(rect, cmNpc, GlobalUIScaler.GUIAnchor.Center);
	}

	/// <summary>
	/// Aims the NPC camera at the transform in recEvent[0]. When the event holds exactly three
	/// values, [1] and [2] are the distance and height as boxed floats. iReturn 1 tells the sender
	/// it was handled.
	/// </summary>
	public void SetNpc(CnEvent recEvent)
	{
		Transform transform = (Transform)recEvent[0];
		if (transform == null)
		{
			Logger.Log("SetNpc null");
		}
		if (cmNpc == null)
		{
			Logger.Log("cmNpc null");
		}
		cnCharRenderCamera cnCharRenderCamera = cmNpc.GetComponent(typeof(cnCharRenderCamera)) as cnCharRenderCamera;
		if (cnCharRenderCamera == null)
		{
			Logger.Log("Npc cam null");
		}
		cnCharRenderCamera.SetAvatar(transform);
		if (recEvent.GetCount() == 3)
		{
			cnCharRenderCamera.Distance = (float)recEvent[1];
			cnCharRenderCamera.fHeight = (float)recEvent[2];
		}
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// Removes all mail entries, both received (14) and staged (15).
	/// </summary>
	private void DelestEmailItem()
	{
		ArrayList arrayList = new ArrayList();
		foreach (PlayerInventoryItem playerInventoryList in PlayerInventoryList)
		{
			if (playerInventoryList.iSlotType == 14 || playerInventoryList.iSlotType == 15)
			{
				arrayList.Add(playerInventoryList);
			}
		}
		foreach (PlayerInventoryItem item in arrayList)
		{
			PlayerInventoryList.Remove(item);
		}
	}

	/// <summary>
	/// Replaces the received-mail entries with the attachments in recEvent[0] and remembers the
	/// array. SlotIDs are 1-based array positions that count empty entries too, so an attachment at
	/// index 2 gets SlotID 3.
	/// </summary>
	public void SetEmailItem(CnEvent recEvent)
	{
		mailArr = (sItemBase[])recEvent[0];
		DelestEmailItem();
		if (mailArr == null)
		{
			return;
		}
		int num = 0;
		sItemBase[] array = mailArr;
		int num2 = array.Length;
		for (int i = 0; i < num2; i++)
		{
			sItemBase sItemBase2 = array[i];
			num++;
			if (sItemBase2.iID > 0)
			{
				PlayerInventoryList.Add(new PlayerInventoryItem(14, num, "", sItemBase2.iTimeLimit, AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(sItemBase2.iType, sItemBase2.iID, sItemBase2.iOpt)), (sItemType)(int)sItemBase2.iType, (int)sItemBase2.iID, sItemBase2.iOpt, false));
			}
		}
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// Adds the remembered attachments again with the same numbering, without clearing first;
	/// callers run it after a rebuild.
	/// </summary>
	private void ReEmailItem()
	{
		Logger.Log("ReEmaillItem ");
		if (mailArr == null)
		{
			return;
		}
		int num = 0;
		sItemBase[] array = mailArr;
		int num2 = array.Length;
		for (int i = 0; i < num2; i++)
		{
			sItemBase sItemBase2 = array[i];
			num++;
			if (sItemBase2.iID > 0)
			{
				PlayerInventoryList.Add(new PlayerInventoryItem(14, num, "", sItemBase2.iTimeLimit, AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(sItemBase2.iType, sItemBase2.iID, sItemBase2.iOpt)), (sItemType)(int)sItemBase2.iType, (int)sItemBase2.iID, sItemBase2.iOpt, false));
			}
		}
	}

	/// <summary>
	/// Three packet types trigger the same refresh: popups closed, list cleared, then nanos, nano
	/// previews and equipment reloaded, followed by a UI event. A fourth type only closes popups,
	/// and all other types are ignored.
	/// </summary>
	public void ReceiveNanoPacket(CnEvent myevent)
	{
		csSocketData socketData = (csSocketData)myevent[0];
		if (socketData == null)
		{
			return;
		}
		uint packetType = socketData.GetPacketType();
		switch (packetType)
		{
		case 822083622u:
		{
			nanoMachine.bGUIEnabled = true;
			CnEvent cnEvent = new CnEvent();
			ReceivePopupExit(cnEvent);
			PlayerInventoryList.Clear();
			GetNanoSlot();
			NanoClothes();
			GetEquipSlot();
			CnEvent.SendEvent(new CnEvent(2, 4, 29)
			{
				[0] = 5
			});
			break;
		}
		case 822083623u:
		{
			nanoMachine.bGUIEnabled = true;
			CnEvent cnEvent2 = new CnEvent();
			ReceivePopupExit(cnEvent2);
			PlayerInventoryList.Clear();
			GetNanoSlot();
			NanoClothes();
			GetEquipSlot();
			CnEvent.SendEvent(new CnEvent(2, 4, 29)
			{
				[0] = 5
			});
			break;
		}
		case 822083625u:
		{
			nanoMachine.bGUIEnabled = true;
			CnEvent cnEvent4 = new CnEvent();
			ReceivePopupExit(cnEvent4);
			PlayerInventoryList.Clear();
			GetNanoSlot();
			NanoClothes();
			GetEquipSlot();
			CnEvent.SendEvent(new CnEvent(2, 4, 29)
			{
				[0] = 5
			});
			break;
		}
		case 822083669u:
		{
			nanoMachine.bGUIEnabled = true;
			CnEvent cnEvent3 = new CnEvent();
			ReceivePopupExit(cnEvent3);
			break;
		}
		}
	}

	/// <summary>
	/// Handles a drop on a combine area; equipped items are refused with message 260. An item
	/// dragged from one combine area to the other is detached to the inventory and then attached to
	/// the target area. Dropping onto the occupant of the target only animates.
	/// </summary>
	private void PutItemInCombiSlot(PlayerInventoryItem mPlayerInvItem, int mNewSlotID, Rect mDropSlotRect, int iSlotType)
	{
		if (mPlayerInvItem.iSlotType == 0)
		{
			cnSystemMessageManager.SendSystemMessageBox(null, 260);
			return;
		}
		if (mPlayerInvItem.iSlotType == 19 && iSlotType == 20)
		{
			PlayerInventoryItem playerInventoryItem = DetachCombiItem(mPlayerInvItem, 19);
			new CnEvent(1, 1);
			PlayerInventoryItem playerInventoryItem2 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == iSlotType) && (PII.SlotID == mNewSlotID));
			DropTargetPositon.x = mDropSlotRect.xMin;
			DropTargetPositon.y = mDropSlotRect.yMin;
			Logger.Log("PutItemInCombiSlot");
			if (playerInventoryItem2 != null && playerInventoryItem2 == playerInventoryItem)
			{
				StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			}
			else
			{
				AttachCombiItem(playerInventoryItem, 20);
			}
		}
		else if (mPlayerInvItem.iSlotType == 20 && iSlotType == 19)
		{
			PlayerInventoryItem playerInventoryItem3 = DetachCombiItem(mPlayerInvItem, 20);
			new CnEvent(1, 1);
			PlayerInventoryItem playerInventoryItem4 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == iSlotType) && (PII.SlotID == mNewSlotID));
			DropTargetPositon.x = mDropSlotRect.xMin;
			DropTargetPositon.y = mDropSlotRect.yMin;
			Logger.Log("PutItemInCombiSlot");
			if (playerInventoryItem4 != null && playerInventoryItem4 == playerInventoryItem3)
			{
				StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			}
			else
			{
				AttachCombiItem(playerInventoryItem3, 19);
			}
		}
		else
		{
			new CnEvent(1, 1);
			PlayerInventoryItem playerInventoryItem5 = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == iSlotType) && (PII.SlotID == mNewSlotID));
			DropTargetPositon.x = mDropSlotRect.xMin;
			DropTargetPositon.y = mDropSlotRect.yMin;
			Logger.Log("PutItemInCombiSlot");
			if (playerInventoryItem5 != null && playerInventoryItem5 == mPlayerInvItem)
			{
				StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			}
			else if (iSlotType == 19)
			{
				AttachCombiItem(mPlayerInvItem, 19);
			}
			else if (iSlotType == 20)
			{
				AttachCombiItem(mPlayerInvItem, 20);
			}
		}
	}

	/// <summary>
	/// Each combine area holds one item. Locked items are refused, and an existing occupant is
	/// returned to the inventory before the new copy is added. An event then reports the area as
	/// filled.
	/// </summary>
	public void AttachCombiItem(PlayerInventoryItem mPlayerInvItem, int iSlotType)
	{
		if (LockManager.IsLocked(mPlayerInvItem))
		{
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, "", "", "This item is locked. Unlock it first.");
			return;
		}
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == iSlotType);
		if (playerInventoryItem != null)
		{
			DetachCombiItem(playerInventoryItem, iSlotType);
		}
		PlayerInventoryItem item = new PlayerInventoryItem(iSlotType, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
		PlayerInventoryList.Add(item);
		PlayerInventoryList.Remove(mPlayerInvItem);
		CnEvent.SendEvent(new CnEvent(2, 4, 4)
		{
			[0] = 25,
			[1] = iSlotType,
			[2] = true
		});
	}

	/// <summary>
	/// Returns a new inventory entry for the item and removes the staged one, then reports the area
	/// as emptied. Callers must use the returned entry, because the argument is no longer in the
	/// list.
	/// </summary>
	public PlayerInventoryItem DetachCombiItem(PlayerInventoryItem mPlayerInvItem, int iSlotType)
	{
		PlayerInventoryItem playerInventoryItem = new PlayerInventoryItem(1, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
		PlayerInventoryList.Add(playerInventoryItem);
		PlayerInventoryList.Remove(mPlayerInvItem);
		CnEvent.SendEvent(new CnEvent(2, 4, 4)
		{
			[0] = 25,
			[1] = iSlotType,
			[2] = false
		});
		return playerInventoryItem;
	}

	/// <summary>
	/// Static form of GetEquipSlot's per-slot setup. islot must be 0..7; type 0 becomes 7. The
	/// count is read from the inventory slot holding the item, and bEmpty is set when none holds
	/// it.
	/// </summary>
	public static void SetQuickitem(int islot, int id, int type)
	{
		QuickItem[islot] = id;
		if (id > 0)
		{
			if (type == 0)
			{
				type = 7;
			}
			QuickInfo[islot].type = type;
			QuickInfo[islot].t = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(type, id, 1));
			CnEvent cnEvent = new CnEvent(5, 16, 7);
			CnEvent.SendEvent(cnEvent, 1, 0, id, type);
			int num = (int)cnEvent[0];
			if (num == -1)
			{
				QuickInfo[islot].bEmpty = true;
				QuickInfo[islot].count = 0;
				return;
			}
			QuickInfo[islot].bEmpty = false;
			CnEvent cnEvent2 = new CnEvent(5, 16, 0)
			{
				[0] = 1,
				[1] = 0,
				[2] = num
			};
			CnEvent.SendEvent(cnEvent2);
			OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent2[0];
			QuickInfo[islot].count = oCSlotEntity?.Item.iItemOpt ?? 0;
		}
		else
		{
			QuickInfo[islot].t = null;
			QuickInfo[islot].bEmpty = false;
			QuickInfo[islot].count = 0;
			QuickInfo[islot].type = 0;
		}
	}

	/// <summary>
	/// Checks each positive quick-slot ID. An ID held in two slots is checked twice; each check
	/// updates every slot holding it.
	/// </summary>
	public static void RefreshAllQuickitems()
	{
		int[] quickItem = QuickItem;
		foreach (int num in quickItem)
		{
			if (num > 0)
			{
				CheckUseQuickitem(num);
			}
		}
	}

	/// <summary>
	/// For every quick slot holding iID, the inventory is searched again. When no stack remains,
	/// the slot is cleared locally, in ownstatus and on the server, and its list entry is removed;
	/// otherwise its count is refreshed. num tracks the slot index in step with i.
	/// </summary>
	public static void CheckUseQuickitem(int iID)
	{
		int num = 0;
		int[] quickItem = QuickItem;
		int num2 = quickItem.Length;
		for (int i = 0; i < num2; i++)
		{
			int num3 = quickItem[i];
			if (num3 > 0 && num3 == iID)
			{
				int num4 = QuickInfo[num].type;
				if (num4 == 0)
				{
					num4 = 7;
				}
				CnEvent cnEvent = new CnEvent(5, 16, 7);
				CnEvent.SendEvent(cnEvent, 1, 0, iID, num4);
				int num5 = (int)cnEvent[0];
				if (num5 == -1)
				{
					QuickInfo[num].bEmpty = true;
					QuickInfo[num].count = 0;
					QuickInfo[num].type = 0;
					QuickItem[num] = 0;
					QuickInfo[num].t = null;
					sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT packet = default;
					packet.iSlotNum = num;
					packet.iItemType = 0;
					packet.iItemID = 0;
					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT)), PacketType.REQ_PC_REGIST_QUICK_SLOT, packet);
					if (Instance != null && Instance.ownstatus != null)
					{
						Instance.ownstatus.quickSlot[num].iID = 0;
						Instance.ownstatus.quickSlot[num].iType = 0;
						Instance.PlayerInventoryList.RemoveAll((PlayerInventoryItem PII) => (PII.iSlotType == 16) && (PII.SlotID == num));
					}
				}
				else
				{
					CnEvent cnEvent2 = new CnEvent(5, 16, 0)
					{
						[0] = 1,
						[1] = 0,
						[2] = num5
					};
					CnEvent.SendEvent(cnEvent2);
					OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent2[0];
					QuickInfo[num].count = oCSlotEntity?.Item.iItemOpt ?? 0;
				}
			}
			num++;
		}
	}

	/// <summary>
	/// Handles a drop on an enchant slot. Items already in an enchant slot are ignored. Worn types
	/// 0–3 at enchant level 11 or more are refused before AttachEnchantItem, which checks the same
	/// limit again. Dropping onto its own occupant only animates.
	/// </summary>
	private void PutItemInEnchantSlot(PlayerInventoryItem mPlayerInvItem, int mNewSlotID, Rect mDropSlotRect, int iSlotType)
	{
		if (mPlayerInvItem.iSlotType != 21 && mPlayerInvItem.iSlotType != 22 && mPlayerInvItem.iSlotType != 23 && mPlayerInvItem.iSlotType != 24 && mPlayerInvItem.iSlotType != 25)
		{
			if (((int)mPlayerInvItem.ItemType == 0 || mPlayerInvItem.ItemType == sItemType.eItemType_UpperBody || mPlayerInvItem.ItemType == sItemType.eItemType_LowerBody || mPlayerInvItem.ItemType == sItemType.eItemType_Foot) && ItemHelper.GetEnchantLevel(mPlayerInvItem.iOpt) >= 11)
			{
				Logger.Log("PutItemInEnchantiSlot max level return");
				return;
			}
			new CnEvent(1, 1);
			PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.iSlotType == iSlotType) && (PII.SlotID == mNewSlotID));
			DropTargetPositon.x = mDropSlotRect.xMin;
			DropTargetPositon.y = mDropSlotRect.yMin;
			Logger.Log("PutItemInEnchantiSlot");
			if (playerInventoryItem != null && playerInventoryItem == mPlayerInvItem)
			{
				StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			}
			else
			{
				AttachEnchantItem(mPlayerInvItem, iSlotType);
			}
		}
	}

	/// <summary>
	/// Picks the enchant slot for an item, tested in this order. Non-general items go to 21. A
	/// general item whose ID equals the crystal ID reported for slot 22 goes there, then likewise
	/// for 23. Table type 101 goes to 24 and 102 to 25. Anything else goes to 21.
	/// </summary>
	private int PickEnchantSlotFor(PlayerInventoryItem mPlayerInvItem)
	{
		if (mPlayerInvItem == null || mPlayerInvItem.ItemType != sItemType.eItemType_General)
		{
			return 21;
		}
		CnEvent cnEvent = new CnEvent(2, 3, 4);
		CnEvent.SendEvent(cnEvent);
		int num = (int)cnEvent[0];
		if (num != 0 && mPlayerInvItem.iID == num)
		{
			return 22;
		}
		CnEvent cnEvent2 = new CnEvent(2, 3, 5);
		CnEvent.SendEvent(cnEvent2);
		int num2 = (int)cnEvent2[0];
		if (num2 != 0 && mPlayerInvItem.iID == num2)
		{
			return 23;
		}
		BaseTableElement iTableData = mPlayerInvItem.iTableData;
		if (iTableData != null)
		{
			if (iTableData.m_iItemType == 101)
			{
				return 24;
			}
			if (iTableData.m_iItemType == 102)
			{
				return 25;
			}
		}
		return 21;
	}

	/// <summary>
	/// Stages an item in an enchant slot, returning any previous occupant first. Slot 21 accepts
	/// worn types 0–3 below enchant level 11. Slots 22 and 23 need a true readiness query and a
	/// matching crystal ID, and take at most the required count: with a stack of 30 and 10
	/// required, the slot gets 10 and 20 stay. Slots 24 and 25 need table types 101 and 102.
	/// </summary>
	public void AttachEnchantItem(PlayerInventoryItem mPlayerInvItem, int iSlotType)
	{
		if (iSlotType == 21)
		{
			if ((int)mPlayerInvItem.ItemType != 0 && mPlayerInvItem.ItemType != sItemType.eItemType_UpperBody && mPlayerInvItem.ItemType != sItemType.eItemType_LowerBody && mPlayerInvItem.ItemType != sItemType.eItemType_Foot)
			{
				return;
			}
			if (ItemHelper.GetEnchantLevel(mPlayerInvItem.iOpt) >= 11)
			{
				Logger.Log("PutItemInEnchantiSlot max level return");
				return;
			}
			PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == iSlotType);
			if (playerInventoryItem != null)
			{
				DetachEnchantItem(playerInventoryItem, iSlotType);
			}
			PlayerInventoryItem item = new PlayerInventoryItem(iSlotType, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
			PlayerInventoryList.Add(item);
			PlayerInventoryList.Remove(mPlayerInvItem);
		}
		else if (iSlotType == 22 || iSlotType == 23)
		{
			CnEvent cnEvent = new CnEvent(2, 3, 6);
			CnEvent.SendEvent(cnEvent);
			if (!(bool)cnEvent[0] || mPlayerInvItem.ItemType != sItemType.eItemType_General)
			{
				return;
			}
			int mCrystalID;
			int mCrystalStack;
			if (iSlotType == 22)
			{
				cnEvent = new CnEvent(2, 3, 4);
				CnEvent.SendEvent(cnEvent);
				mCrystalID = (int)cnEvent[0];
				mCrystalStack = (int)cnEvent[1];
			}
			else
			{
				cnEvent = new CnEvent(2, 3, 5);
				CnEvent.SendEvent(cnEvent);
				mCrystalID = (int)cnEvent[0];
				mCrystalStack = (int)cnEvent[1];
			}
			if (mCrystalID == 0 || mPlayerInvItem.iID != mCrystalID)
			{
				return;
			}
			PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == iSlotType);
			if (playerInventoryItem != null)
			{
				DetachEnchantItem(playerInventoryItem, iSlotType);
			}
			if (mPlayerInvItem.iOpt > mCrystalStack)
			{
				PlayerInventoryItem item = new PlayerInventoryItem(iSlotType, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mCrystalStack);
				PlayerInventoryList.Add(item);
				mPlayerInvItem.iOpt -= mCrystalStack;
			}
			else
			{
				PlayerInventoryItem item2 = new PlayerInventoryItem(iSlotType, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
				PlayerInventoryList.Add(item2);
				PlayerInventoryList.Remove(mPlayerInvItem);
			}
		}
		else
		{
			CnEvent cnEvent2 = new CnEvent(2, 3, 6);
			CnEvent.SendEvent(cnEvent2);
			if (!(bool)cnEvent2[0] || mPlayerInvItem.ItemType != sItemType.eItemType_General)
			{
				return;
			}
			Logger.Log("Itemtype: " + mPlayerInvItem.iTableData.m_iItemType);
			if (mPlayerInvItem.iTableData.m_iItemType != 101 && mPlayerInvItem.iTableData.m_iItemType != 102)
			{
				return;
			}
			CnEvent cnEvent3 = new CnEvent(2, 3, 7);
			CnEvent.SendEvent(cnEvent3);
			int num = (int)cnEvent3[0];
			int num2 = (int)cnEvent3[1];
			if (iSlotType == 24 && mPlayerInvItem.iTableData.m_iItemType != 101)
			{
				return;
			}
			if (iSlotType == 25 && mPlayerInvItem.iTableData.m_iItemType != 102)
			{
				return;
			}
			PlayerInventoryItem playerInventoryItem2 = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == iSlotType);
			if (playerInventoryItem2 != null)
			{
				DetachEnchantItem(playerInventoryItem2, iSlotType);
			}
			PlayerInventoryItem item3 = new PlayerInventoryItem(iSlotType, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
			PlayerInventoryList.Add(item3);
			PlayerInventoryList.Remove(mPlayerInvItem);
		}
		CnEvent.SendEvent(new CnEvent(2, 4, 3)
		{
			[0] = 29,
			[1] = iSlotType,
			[2] = true
		});
	}

	/// <summary>
	/// Returns a staged enchant item to its inventory slot. iSlotType - 22 &gt; 1 is false only for
	/// 22 and 23 among the enchant types, so crystals merge back into the remaining stack or
	/// recreate it, while 21, 24 and 25 come back as new entries.
	/// </summary>
	public void DetachEnchantItem(PlayerInventoryItem mPlayerInvItem, int iSlotType)
	{
		if (iSlotType != 21)
		{
			if (iSlotType - 22 > 1)
			{
				PlayerInventoryItem item = new PlayerInventoryItem(1, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
				PlayerInventoryList.Add(item);
				PlayerInventoryList.Remove(mPlayerInvItem);
			}
			else
			{
				PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 1 && PII.SlotID == mPlayerInvItem.SlotID);
				if (playerInventoryItem == null)
				{
					PlayerInventoryItem item2 = new PlayerInventoryItem(1, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
					PlayerInventoryList.Add(item2);
				}
				else
				{
					playerInventoryItem.iOpt += mPlayerInvItem.iOpt;
				}
				PlayerInventoryList.Remove(mPlayerInvItem);
			}
		}
		else
		{
			PlayerInventoryItem item3 = new PlayerInventoryItem(1, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
			PlayerInventoryList.Add(item3);
			PlayerInventoryList.Remove(mPlayerInvItem);
		}
		CnEvent.SendEvent(new CnEvent(2, 4, 3)
		{
			[0] = 29,
			[1] = iSlotType,
			[2] = false
		});
	}

	/// <summary>
	/// Handles a drop on a break slot. Dropping an item onto its own slot only animates; otherwise
	/// AttachBreakItem decides.
	/// </summary>
	private void PutItemInBreakSlot(PlayerInventoryItem mPlayerInvItem, Rect mDropSlotRect, int iSlotType)
	{
		DropTargetPositon.x = mDropSlotRect.xMin;
		DropTargetPositon.y = mDropSlotRect.yMin;
		PlayerInventoryItem playerInventoryItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == iSlotType);
		if (playerInventoryItem != null && playerInventoryItem == mPlayerInvItem)
		{
			StartCoroutine(DropZoom(0.3f, 1.25f, 1f, 0.4f, 0f));
			return;
		}
		AttachBreakItem(mPlayerInvItem, iSlotType);
	}

	public bool AttachBreakItemToFirstFree(PlayerInventoryItem mPlayerInvItem)
	{
		return AttachBreakItemToFirstFree(mPlayerInvItem, -1);
	}

	/// <summary>
	/// Tries break slot types 26..29 in order and attaches to the first one that is empty. Returns
	/// false when all four are taken or the attach is refused.
	/// </summary>
	public bool AttachBreakItemToFirstFree(PlayerInventoryItem mPlayerInvItem, int amount)
	{
		for (int i = 0; i < 4; i++)
		{
			int slot = 26 + i;
			PlayerInventoryItem occupied = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == slot);
			if (occupied == null)
			{
				return AttachBreakItem(mPlayerInvItem, slot, amount);
			}
		}
		return false;
	}

	public bool AttachBreakItem(PlayerInventoryItem mPlayerInvItem, int iSlotType)
	{
		return AttachBreakItem(mPlayerInvItem, iSlotType, -1);
	}

	/// <summary>
	/// Stages an item for dismantling. The slot type must be a break slot and the helper must
	/// accept the item; its reason is shown when non-empty. Every other occupied break slot must
	/// share the item's stage mode, and in mode 2 crates must stack together. A previous occupant
	/// of the slot is returned first.
	/// </summary>
	public bool AttachBreakItem(PlayerInventoryItem mPlayerInvItem, int iSlotType, int amount)
	{
		if (!DismantleHelper.IsBreakSlotType(iSlotType))
		{
			return false;
		}
		string rejectReason;
		if (!DismantleHelper.CanBreak(mPlayerInvItem, out rejectReason))
		{
			if (rejectReason.Length > 0)
			{
				cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, base.gameObject, "", "", rejectReason);
			}
			return false;
		}
		bool staked = DismantleHelper.IsStakedByAmount(mPlayerInvItem);
		if (!staked)
		{
			int sourceSlot = mPlayerInvItem.SlotID;
			PlayerInventoryItem alreadyBroken = PlayerInventoryList.Find((PlayerInventoryItem PII) =>
				DismantleHelper.IsBreakSlotType(PII.iSlotType) && PII.SlotID == sourceSlot);
			if (alreadyBroken != null)
			{
				return false; // an inventory stack can only claim one slot at a time
			}
		}
		int mode = DismantleHelper.GetStageMode(mPlayerInvItem);
		for (int i = 0; i < 4; i++)
		{
			PlayerInventoryItem existing = GetBreakItem(i);
			if (existing != null && existing.iSlotType != iSlotType)
			{
				if (DismantleHelper.GetStageMode(existing) != mode)
				{
					cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, base.gameObject, "", "", TextManager.GetStr("Equipment, enchant materials and crates can't be broken together."));
					return false;
				}
				if (mode == 2 && !DismantleHelper.CratesStackTogether(mPlayerInvItem.iID, existing.iID))
				{
					cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, base.gameObject, "", "", TextManager.GetStr("Only crates of the same level can be upgraded together."));
					return false;
				}
			}
		}
		PlayerInventoryItem existingSlotItem = PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == iSlotType);
		if (existingSlotItem != null)
		{
			DetachBreakItem(existingSlotItem, iSlotType);
		}
		int stackedCount = DismantleHelper.GetMaterialCount(mPlayerInvItem);
		// A stack is split only when an amount between 1 and one less than the count is given.
		// Example: a stack of 8 with amount 3 stages 3 and leaves 5; amount -1 or 8 stages the
		// whole stack.
		bool takeOne = staked && amount > 0 && amount < stackedCount;
		int takenAmount = takeOne ? amount : mPlayerInvItem.iOpt;
		PlayerInventoryItem brokenItem = new PlayerInventoryItem(iSlotType, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, takenAmount);
		PlayerInventoryList.Add(brokenItem);
		if (takeOne)
		{
			mPlayerInvItem.iOpt -= amount;
		}
		else
		{
			PlayerInventoryList.Remove(mPlayerInvItem);
		}
		return true;
	}

	/// <summary>
	/// Returns a staged break item to the inventory slot it came from. Null does nothing; without a
	/// same-ID stack in that slot, a new inventory entry is created.
	/// </summary>
	public void DetachBreakItem(PlayerInventoryItem mPlayerInvItem, int iSlotType)
	{
		if (mPlayerInvItem == null)
		{
			return;
		}
		int sourceSlot = mPlayerInvItem.SlotID;
		PlayerInventoryItem sourceInventory = PlayerInventoryList.Find((PlayerInventoryItem PII) =>
			PII.iSlotType == (int)eSlotType.eSlotType_Inventory && PII.SlotID == sourceSlot);
		if (sourceInventory != null && sourceInventory.iID == mPlayerInvItem.iID)
		{
			sourceInventory.iOpt += mPlayerInvItem.iOpt; // merge a partial break back into the stack
			PlayerInventoryList.Remove(mPlayerInvItem);
			return;
		}
		PlayerInventoryItem returned = new PlayerInventoryItem((int)eSlotType.eSlotType_Inventory, mPlayerInvItem.SlotID, "", mPlayerInvItem.iTimeLimit, mPlayerInvItem.icon, mPlayerInvItem.ItemType, mPlayerInvItem.iID, mPlayerInvItem.iOpt);
		PlayerInventoryList.Add(returned);
		PlayerInventoryList.Remove(mPlayerInvItem);
	}

	/// <summary>
	/// True when any of break slots 26..29 is empty.
	/// </summary>
	public bool HasFreeBreakSlot()
	{
		for (int i = 0; i < 4; i++)
		{
			if (GetBreakItem(i) == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// index 0..3 maps to break slot type 26..29; the result is null when that slot is empty.
	/// </summary>
	public PlayerInventoryItem GetBreakItem(int index)
	{
		int slot = 26 + index;
		return PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == slot);
	}

	/// <summary>
	/// Returns every staged break item to the inventory.
	/// </summary>
	public void ClearBreakSlots()
	{
		for (int i = 0; i < 4; i++)
		{
			PlayerInventoryItem item = GetBreakItem(i);
			if (item != null)
			{
				DetachBreakItem(item, item.iSlotType);
			}
		}
	}

	/// <summary>
	/// Removes staged break items from the list without returning them to the inventory.
	/// </summary>
	public void DiscardBreakSlots()
	{
		for (int i = 0; i < 4; i++)
		{
			PlayerInventoryItem item = GetBreakItem(i);
			if (item != null)
			{
				PlayerInventoryList.Remove(item);
			}
		}
	}

	/// <summary>
	/// Equip check used for combining: same type filter, table choice and second-row rule as
	/// EnableEquip, but it tests only level and mentor, with no sex requirement.
	/// </summary>
	public bool EnableEquipCombi(int iItemType, int iID, int iOpt)
	{
		int num = 0;
		if (iItemType >= 7 && iItemType != 10)
		{
			return false;
		}
		switch (iItemType)
		{
		case 0:
			num = 25;
			break;
		case 1:
			num = 23;
			break;
		case 2:
			num = 22;
			break;
		case 3:
			num = 24;
			break;
		case 4:
			num = 20;
			break;
		case 5:
			num = 19;
			break;
		case 6:
			num = 17;
			break;
		case 10:
			num = 26;
			break;
		}
		int num2 = (iOpt >> 16) & 0xFFFF;
		if (localized.combine == eCombine.On && num2 > 0)
		{
			CnEvent recievedEvent = new CnEvent(1, 0);
			CnEvent.SendEvent(recievedEvent, num);
			EquipmentItemTableScript equipmentItemTableScript = (EquipmentItemTableScript)recievedEvent[0];
			ItemElement itemElement = (ItemElement)equipmentItemTableScript.GetAt(0, iID);
			ItemElement itemElement2 = (ItemElement)equipmentItemTableScript.GetAt(0, num2);
			if (baseStatus.iLevel >= itemElement.m_iMinReqLev && (itemElement2.m_iMentor <= 0 || itemElement2.m_iMentor == ownstatus.iGuide))
			{
				return true;
			}
			return false;
		}
		CnEvent recievedEvent2 = new CnEvent(1, 0);
		CnEvent.SendEvent(recievedEvent2, num);
		EquipmentItemTableScript equipmentItemTableScript2 = (EquipmentItemTableScript)recievedEvent2[0];
		ItemElement itemElement3 = (ItemElement)equipmentItemTableScript2.GetAt(0, iID);
		if (baseStatus.iLevel >= itemElement3.m_iMinReqLev && (itemElement3.m_iMentor <= 0 || itemElement3.m_iMentor == ownstatus.iGuide))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs the first-use check 65 when any entry in the list, in any slot type, is a vehicle.
	/// </summary>
	private void ReceiveCheckVehicleFirstuse(CnEvent myevent)
	{
		if (PlayerInventoryList.Find((PlayerInventoryItem PII) => (PII.ItemType == sItemType.eItemType_Vehicle)) != null)
		{
			cnFirstUseSysManager.CheckCondition(65);
		}
	}
}
