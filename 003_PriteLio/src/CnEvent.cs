using UnityEngine;
using System.Collections;


////////////////////////////////////////////////////////////////////////////////////////
//
//	Class	:	CnEvent
//	
//	Desc	:	Communication 용 EVENT. GlobarManger로 Message를 DISPATCH 한다
//
//  FntNumber	해당 매니저로 분류되는 Event ID Number 
////////////////////////////////////////////////////////////////////////////////////////
public class CnEvent {
    // Event addresses under the names the creation and event-scene code uses. Each is a manager
    // id or function number of the dispatch: manager 1 the tables, 2 the game frame, 3 the
    // network, 18 the hub; the frame's functions 0 CreateGameMode, 1 ChangeGameMode,
    // 3 SendToElement, 4 SendToMode, 7 SetSerialKey, 9 GetId, 11 GetServerPortNum, 15 FadeInOut.
    public enum EventClass
    {
        Event_IO = 1,
        Event_ObjectScene = 2,
    }

    public enum ObjectSceneEvent
    {
        OBJECT_SCENE_CLOSE = 0,
        REQ_DATA = 3,
        NOTIFY_ENTER_KEY = 7,
        REQ_AUTHEN_KEY = 9,
        REQ_AUTHEN_PORT = 11,
    }

    public enum EventType
    {
        ELEMENT_TYPE_BROAD = 2,
        SEND_PACKET = 3,
        /// <summary>
        /// The hub: it has no camera effects, so their functions fall through its switch.
        /// </summary>
        EVENT_CAMERAEFFECT = 18,
        // The enchant mode's names: tables (1), the own avatar's slots (5), the inventory
        // screens (11), the hub for the end notice and the tutorial (18).
        UPDATE_DATA = 1,
        UPDATE_BAG = 5,
        UI_ListenInput = 11,
        UI_SHOWHIDE = 11,
        QUEST_CALL = 11,
        UPDATE_END = 18,
        REQ_TUTORIAL = 18,
        // The tutorial's names: GameFrame's current mode (2, 2), NpcContainer's Search (4, 2),
        // the own avatar's status functions (5, 9, f).
        GetCurrentUIMode = 2,
        GetNpc = 4,
        Popup = 5,
        // The cash mall's names: its buttons, closing and showing go to the game frame (2), as
        // the vendor panel's do; the bar popup has no manager here and goes to the hub (18),
        // which has no function of that number and drops it.
        EVENT_BUTTON = 2,
        EVENT_PRODUCE = 2,
        EVENT_SHOW = 2,
        BARPOPUP = 18,
    }

    /// <summary>
    /// Game frame functions by the cash mall's button names: the current mode's handler (3). The
    /// cash mall mode has one handler (0, its Init), so its item buttons reach that; after "go to my
    /// stuff" the handler is CnEquip's SetEquipMode.
    /// </summary>
    public enum ButtonEvent
    {
        INVEN_1 = 3,
        EQUI_1 = 3,
        CASHMALL_CLOSE = 3,
    }

    /// <summary>Closing the cash mall by its name: the game frame's ChangeGameMode (1), back to the linked mode.</summary>
    public enum ProduceEvent
    {
        CASHMALL_CLOSE = 1,
    }

    /// <summary>
    /// Showing my stuff by the cash mall's name: the game frame's CreateGameMode (0); as the argument
    /// of CnEquip's SetEquipMode the same 0 is its nano tuner (eInvenMode_NanoTuner), here with no NPC.
    /// </summary>
    public enum ShowEvent
    {
        MY_INFO = 0,
    }

    /// <summary>The enchant table's rows (sub-table 0).</summary>
    public enum EnchantTablePar
    {
        EnchantT_Grade = 0,
    }

    /// <summary>UserContainer's slot function (16); the end notice goes to the hub.</summary>
    public enum ItemTablePar
    {
        InvenItemT_EndBagEnchantItem = 3,
        InvenItemT_UpdateBagEnchantItem = 16,
    }

    /// <summary>A tutorial request the hub drops.</summary>
    public enum TutorialPar
    {
        TtrReqTalk = 3,
    }

    public enum TypeBroad
    {
        CHANGEMODE = 0,
        LOBBY = 3,
        LOGINSERVERINFO = 4,
        ENTERSERIALKEY = 7,
        USERID = 9,
        GAMESERVERINFO = 11,
    }

    public enum Send_Packet
    {
        SENDTOLOGINSERVER = 2,
    }

    public int iManager;
    public int FuncNumber;
    public int ElementFuncNumber;
    public int iReturn;
    public object this[int index]
    {
        set
        {
            // Any index at or past Count appends at the end rather than at that position. Indices
            // must be filled in order from 0, or values shift down.
            if (ValueList.Count <= index)
                ValueList.Add(value);
            else
                ValueList[index] = value;
        }
        get
        {
            return ValueList[index];
        }
    }
    public ArrayList ValueList = new ArrayList();


    //----------------------------------------------------------------------------------////
    public CnEvent(int iM, int Func1, int Func2)
    {
        iManager = iM;
        FuncNumber = Func1;
        ElementFuncNumber = Func2;
    }
    public CnEvent(int iM, int Func1)
    {
        iManager = iM;
        FuncNumber = Func1;
    }
    public CnEvent() { }
    public CnEvent(EventType iM, int Func1) : this((int)iM, Func1) { }
    public CnEvent(EventType iM, int Func1, int Func2) : this((int)iM, Func1, Func2) { }

    //----------------------------------------------------------------------------------////
    // VALUE에 자료를 추가한다.
    public void Add(object value)
    {
        ValueList.Add(value);
    }

    //----------------------------------------------------------------------------------////
    //VALUE에 개수를 리턴
    public int GetCount()
    {
        return ValueList.Count;
    }

    //----------------------------------------------------------------------------------////
    //VALUE를 비운다
    public void Clear()
    {
        ValueList.Clear();
    }

    //------------------------------------------------------------------------------------////
	//static 변수
	static GlobalManager pGManager = null;

    //
    //  EVENT를 사용하고자 하는 곳에 한줄만 작성한다.
    //  GlobalManager 를 통해 DISPATCH 됨.
    //
    //  ex)
    //      cnEvent NewEvent = new cnEvent(2,1);              // EVENT 구조 생성
    //      Event[0] = (object)SomeData;       // EVENT ValueList에 User Data 추가.
    //      SendEvent(NewEvent);
    public static void SendEvent(CnEvent sendevent)
    {
		// The manager is looked up once and cached. Unity's null check also treats a destroyed
		// component as null, so the lookup runs again after a scene change.
		if (pGManager == null)
		{
			GameObject kGameObject = GameObject.FindGameObjectWithTag("GlobalManager");
			if (kGameObject)
        		pGManager = kGameObject.GetComponent(typeof(GlobalManager)) as GlobalManager;
		}

		// If no object tagged GlobalManager exists, the event is dropped without notice.
		if (pGManager)
        	pGManager.ReceiveEvent(sendevent);
    }

    public static void SendEvent(CnEvent sendevent, params object[] o)
    {
		if (pGManager == null)
		{
			GameObject kGameObject = GameObject.FindGameObjectWithTag("GlobalManager");
			if (kGameObject)
        		pGManager = kGameObject.GetComponent(typeof(GlobalManager)) as GlobalManager;
		}

		// Arguments overwrite the value list from index 0, so values already in the event at those
		// positions are replaced.
		for (int i = 0; i < o.Length; ++i)
			sendevent[i] = o[i];
		
		if (pGManager)
		    pGManager.ReceiveEvent(sendevent);
    }

    public static void SendPacket(int iSize, System.Enum iPackID, object Packet)
    {
        SendPacket(iSize, (int)System.Convert.ToUInt32(iPackID), Packet);
    }

    public static void SendPacket(int iSize, uint iPackID, object Packet)
    {
        SendPacket(iSize, (int)iPackID, Packet);
    }

    public static void SendPacket(int iSize, int iPackID, object Packet)
    {
		// Packet IDs rejected by ProvidenceClient are dropped before any socket data is built.
		if (ProvidenceClient.AllowPacket(iPackID) == false)
			return;

        csSocketData PData = new csSocketData();
        PData.InitPacket(iSize, iPackID);
        PData.SetStruct(Packet, 0);

        CnEvent NewEvent = new CnEvent(GlobalInstanceFunction.DEFINE_MANAGER_COMMUNICATION, GlobalInstanceFunction.Func_Com_SendPacket);
        NewEvent[0] = PData;
		// The packet is built but not dispatched while GameFrame.bHack is set.
		if (!GameFrame.bHack)
	        SendEvent(NewEvent);
    }

    /// <summary>iReturn of a packet handler: 1 marks the packet handled.</summary>
    public enum RetFlag
    {
        BREAK_PACKET = 1,
    }

    /// <summary>The event's values by index, as the indexer reads and appends them.</summary>
    public CnEvent data
    {
        get { return this; }
    }

    /// <summary>
    /// The launcher's names: PkgLibCall is UserContainer (5), whose function 10 gives the own
    /// avatar; WindowGui is GameFrame (2).
    /// </summary>
    public enum NoticeType
    {
        WindowGui = 2,
        PkgLibCall = 5,
    }

    /// <summary>
    /// The e-mail mode's (EmailMode, mode 18) names for the numeric events: fromForm names the
    /// manager by GlobalManager slot, toForm its function. GameFrame (2): the inventory-key check
    /// (24), leaving to the linked mode (1) and the help (21); UserContainer (5): an inventory slot
    /// (16); InventoryManagerScript (11): the bag's window mode (0: e-mail on entering, 10 on leaving,
    /// as the trade sets it), the popup check (13) and redrawing the slots (6);
    /// cnEmailSystemManager (15): refreshing the mission mail (7).
    /// </summary>
    public enum fromForm
    {
        fromMode = 2,
        fromBackPack = 5,
        All = 11,
        fromEmailMode = 15,
    }

    public enum toForm
    {
        toExit = 1,
        toMainUI_SetChatBg = 0,
        toBackPack_UpdateCase = 6,
        toEmailMode_ComEmail = 7,
        toEmailMode_NewEmailCancel = 13,
        toBackPack_SetInvenItem = 16,
        toHelpBtn_OpenClose = 21,
        toBackPack = 24,
    }

    /// <summary>Manager and function numbers by the dye window's names: the bag's entities come from the user container's slot store.</summary>
    public static class ItemOptType
    {
        public const int Bag = 5;
    }

    public static class ItemOptCommand
    {
        public const int Request = (int)UserContainer.FuncType.ReceiveSlot;
    }

    /// <summary>Manager numbers by the unequip popup's names: item moves go to the game frame, slot queries to the user container.</summary>
    public static class E_TYPE
    {
        public const int ITEM = 2;
        public const int UI = 5;
    }

    /// <summary>Manager numbers by the nano info's and the feature menu's names: table requests go to the table manager, windows to the game frame.</summary>
    public enum CnEventType
    {
        CLIENT_INTERFACE = 1,
        GUI = 2
    }

    /// <summary>Managers by the gum popup's names: the table manager (1), the game frame for item requests (2), the user container's slot store (5).</summary>
    public static class TYPE
    {
        public const int SYSTEM = 1;
        public const int PACKET = 2;
        public const int INVENTORY = 5;
    }

    /// <summary>Functions by the gum popup's names: a whole table (0) or one row (1) of the table manager, the user container's slot store (16).</summary>
    public static class SYSTEM
    {
        public const int TABLE_GET_ALL = (int)TableContainer.FuncType.GetTable;
        public const int TABLE_GET = (int)TableContainer.FuncType.GetTableData;
        public const int FF_INVENTORY = (int)UserContainer.FuncType.ReceiveSlot;
    }

    /// <summary>Game frame functions by the gum popup's names: item requests go to the current mode's handler (3), the delete prompt to the mode's method by name (26).</summary>
    public static class NET
    {
        public const int C2S_ITEM = 3;
        public const int LOCAL_BUTTON_ANALY = 26;
    }

    /// <summary>
    /// The current mode's handlers by the gum popup's names, in the mode the popup is drawn in, as the
    /// equip popup sends them: CnEquip's item use; the vendor's buy, buy-back and sell; the trade's
    /// item offer and its removal; the mail's attachment state and claim; the stall's item
    /// registration and purchase.
    /// </summary>
    public static class INT
    {
        public const int c2s_ITEM_STIMPACK = (int)CnEquip.FuncType.UseItem;
        public const int c2s_ITEM_NPCREQ = (int)cnVendor.FuncType.Buy;
        public const int c2s_ITEM_MOVE = (int)cnVendor.FuncType.RecentBuy;
        public const int c2s_ITEM_NPCREQ2 = (int)cnVendor.FuncType.Sell;
        public const int C2S_ITEM_SECURE = (int)cnTrade.FuncType.SetTrade;
        public const int C2S_ITEM_SECURE_CANCEL = (int)cnTrade.FuncType.Unregist;
        public const int C2S_ITEM_QUERY_MAIL = (int)EmailMode.FuncType.GetEmailMode;
        public const int C2S_ITEM_SEND_MAIL = (int)EmailMode.FuncType.ArrangeItem;
        public const int C2S_ITEM_GSTORE_ADD = (int)cnStore.FuncType.SetItem;
        public const int C2S_ITEM_GSTORE_SUB = (int)cnStore.FuncType.Buy;
    }

    /// <summary>Function numbers by the unequip popup's names: the current mode's handler (CnEquip's item move), the user container's slot store (its free-slot search).</summary>
    public static class E_DETAIL
    {
        public const int ITEM_USE = 3;
        public const int UI_FIND_SLOT = (int)UserContainer.FuncType.ReceiveSlot;
    }
}

public class cnFirstUseSysManager : MonoBehaviour
{
    /// <summary>
    /// The transport mode's names: a first-use condition (getting off a vehicle) and the cool-time
    /// slot of a warp (12, as the chat's warp-away uses it).
    /// </summary>
    public enum hintType
    {
        GETOVERTOOLTIP = eConditon.MountingVehicle,
        TELEPORT = 12,
    }

    /// <summary>The vendor panel's hint on going to my stuff: using an inventory item, as the cash mall's same button checks (3).</summary>
    public enum eSysVendorSeriesConID
    {
        eSysVendorSeriesConID_6 = eConditon.UseInventory,
    }

    public enum eConditon
    {
        /// <summary>
        /// Values are the flag codes sent to the server. None (0) is never recorded, and the enum
        /// order fixes each bit position.
        /// </summary>
        None = 0

        , NanoStamina
		, OpenInventory
		, UseInventory
		, Armor
		, Weapons
		, Accessories
		, TuningItems
		, Crates
		, EPRaces
		, Gumball
		, Email
		, EPWarp
		, Fatigue
		, PassiveNanoSkill
		, Map
		, ABC
		, CorruptionAttack
		, EruptionAttack
		, NanoPotions
		, WeaponBoosts
		, EquipNano
		, TuneNano
		, ChoosePower
		, Vendor
		, CocoEgg
		, Taros
		, WarpRoutes
		, Fliers
		, Resurrect
		, Bank
		, Emote
		, MenuChat

		, BuddyWarp
		, Trade
		, InviteTrade
		, InviteGroup
		, InviteBuddy
		, IgnorePlayer
		, NanoCollection
		, NanoBook
		, Shotgun
		, Rocket
		, Grenade
		, GuideChanger
		, SecondWeapon
		, Welcome
		, LairWarp
		, GroupMobs
		, RecallPower
		, FreedomSelf
		, RevivePower
		, GuardPower
		, AntidotePower
		, Rifle
		, Pistol
		, Melee
		, InfectedPatch
		, RecallMarker
		, MonsterStunAttacks
		, MonsterBoostDrainAttacks
		, MonsterPotionDrainAttacks
		, WeaponsSwitching
		, ActivateMissions
		, WaypointUpAndDown
		, VehicleVendor
		, Egger
		, Combining
		, MysteryEgg
		, VehicleItem
		, InteractingVehicle
		, VehicleExpiration
		, MountingVehicle

		, Max

        // moved outside the boundary.
        ,Glove
        ,MaxNum
    };
    /// <summary>
    /// Holds one bit per condition, from 1 to 64. Conditions 65 to 128 are kept in iFirstUseFlag2.
    /// </summary>
    public static long iFirstUseFlag1;
    public static long iFirstUseFlag2;
    public static void CheckCondition(int iCond)
    {
        // Returning here leaves the bit unset, so the hint can still fire later, once the tutorial
        // is over or hints are turned back on.
        if (cntutorialscript.bTutorial || cnOption.displayOption.bGameHint == false )
            return;

        CnEvent send = new CnEvent();
        // A condition is announced only once. Zero, negatives and values of 999 or more are
        // ignored, and so is a condition whose bit is already set.
        if (iCond > 0 && iCond < 999 && !GetCheckCondition(iCond))
        {
            if (iCond <= 64)
            {
                send.Clear();
                send = new CnEvent((int)GlobalInstanceFunction.eManagerType.GAME, (int)GlobalInstanceFunction.eGameCommand.eGC_FirstUseMsg);
                send[0] = iCond;
                CnEvent.SendEvent(send);

                // find last flag.
                long iLastBitFlag = (1L << iCond - 1);
                // The bit is set locally before the server packet is built. A repeat call is then
                // skipped even if the server has not answered.
                iFirstUseFlag1 |= iLastBitFlag;

                send.Clear();
                send = new CnEvent((int)GlobalInstanceFunction.DEFINE_MANAGER_COMMUNICATION, (int)GlobalInstanceFunction.Func_Com_SendPacket);
                sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET kFlagSet = new sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET();
                kFlagSet.iFlagCode = iCond;
                csSocketData PData = new csSocketData();
                PData.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET)), (int)CPacketType.P_CL2FE_REQ_PC_FIRST_USE_FLAG_SET);
                PData.SetStruct(kFlagSet, 0);
                send[0] = PData;
                CnEvent.SendEvent(send);
            }
            else
            {
                send.Clear();
                send = new CnEvent((int)GlobalInstanceFunction.eManagerType.GAME, (int)GlobalInstanceFunction.eGameCommand.eGC_FirstUseMsg);
                send[0] = iCond;
                CnEvent.SendEvent(send);

                // find last flag.
                long iLastBitFlag = (1L << (iCond - 64) - 1);
                iFirstUseFlag2 |= iLastBitFlag;

                send.Clear();
                send = new CnEvent((int)GlobalInstanceFunction.DEFINE_MANAGER_COMMUNICATION, (int)GlobalInstanceFunction.Func_Com_SendPacket);
                sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET kFlagSet = new sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET();
                kFlagSet.iFlagCode = iCond;
                csSocketData PData = new csSocketData();
                PData.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET)), (int)CPacketType.P_CL2FE_REQ_PC_FIRST_USE_FLAG_SET);
                PData.SetStruct(kFlagSet, 0);
                send[0] = PData;
                CnEvent.SendEvent(send);
            }
        }
    }
    public static bool GetCheckCondition(int iCondition)
    {

        if (iCondition <= 64)
        {
            // This must use the same bit mapping as CheckCondition, or a hint would repeat or
            // never appear.
            long iLastBitFlag = (1L << iCondition - 1);
            return ((iFirstUseFlag1 & iLastBitFlag) != 0);
        }
        else
        {
            long iLastBitFlag = (1L << (iCondition - 64) - 1);
            return ((iFirstUseFlag2 & iLastBitFlag) != 0);
        }
    }
}
