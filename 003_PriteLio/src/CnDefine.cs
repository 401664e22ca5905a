/// <summary>
/// Event addresses the virtual server uses: manager 2 the game frame (function 4 SendToMode,
/// 5 ReceivePacket), mode 5 the world with its tutorial functions (11 events, 12 packets),
/// manager 5 the users (function 16 the own slots, element 0 GetEntity, row 0 the inventory),
/// manager 12 the missions (function 0 the running missions). The tutorial events are the flags
/// of cntutorialscript.eCheckEvent that each one stands for.
/// </summary>
public static class CnDefine
{
	public enum ENTITY_TYPE
	{
		VBUTTON = 2,
		OUTFIT_CONTAINER = 5,
	}

	public enum VBUTTON
	{
		VBTN_GENERAL = 4,
		VBTN_GENERAL_USE_PROCESSPACKET = 5,
		VBTN_TUTORIAL_MGR_RECEIVE_VIRTUAL_PACKET = 5,
	}

	public enum GENERAL
	{
		GENERAL_TUTORIAL_EVENT = 11,
		GENERAL_RECEIVE_VIRTUAL_PACKET = 12,
		GENERAL_MISSION_MGR_GET_MISSIONLIST = 12,
	}

	public enum OCONTAINER
	{
		OCONTAINER_GET_OCSLOT = 16,
	}

	public enum OCONTAINER_TYPE
	{
		INVENTORY_LIST = 0,
	}

	public enum VBUTTON_TUTORIAL_MGR
	{
		VBTN_TUTORIAL_MGR_TAB_UP = (int)cntutorialscript.eCheckEvent.OpenInventory,
		VBTN_TUTORIAL_MGR_KEY_RETURN = (int)cntutorialscript.eCheckEvent.FreeChat,
		VBTN_TUTORIAL_MGR_SEND_CHAT = (int)cntutorialscript.eCheckEvent.FreeChat,
		VBTN_TUTORIAL_MGR_NPC_ATTACK = (int)cntutorialscript.eCheckEvent.DamageNpc,
		VBTN_TUTORIAL_MGR_KILL_TUTORIAL_ENEMY = (int)cntutorialscript.eCheckEvent.DeadNpc,
		VBTN_TUTORIAL_MGR_EQUIP_WEAPON = (int)cntutorialscript.eCheckEvent.EquipWpn,
		VBTN_TUTORIAL_MGR_SWAP_WEAPON = (int)cntutorialscript.eCheckEvent.ChangeWpn,
		VBTN_TUTORIAL_MGR_EQUIP_BELT = (int)cntutorialscript.eCheckEvent.ItemChange,
		VBTN_TUTORIAL_MGR_QUAFF_SWIG = (int)cntutorialscript.eCheckEvent.ItemChange,
		VBTN_TUTORIAL_MGR_START_MTASK = (int)cntutorialscript.eCheckEvent.TaskStart,
		VBTN_TUTORIAL_MGR_END_MTASK = (int)cntutorialscript.eCheckEvent.QuestEnd,
		VBTN_TUTORIAL_MGR_EQUIP_NANO = (int)cntutorialscript.eCheckEvent.NnanoEquip,
		VBTN_TUTORIAL_MGR_UNEQUIP_NANO = (int)cntutorialscript.eCheckEvent.NanoUnequip,
		VBTN_TUTORIAL_MGR_ACTIVE_NANO = (int)cntutorialscript.eCheckEvent.NanoActive,
		VBTN_TUTORIAL_MGR_USE_NANO_POWER = (int)cntutorialscript.eCheckEvent.UseSkill,
		VBTN_TUTORIAL_MGR_NANO_BATTERY = (int)cntutorialscript.eCheckEvent.NanoCharge,
		VBTN_TUTORIAL_MGR_BUY_WEAPON = (int)cntutorialscript.eCheckEvent.VendorBuy,
		VBTN_TUTORIAL_MGR_USE_WARP = (int)cntutorialscript.eCheckEvent.NpcWarp,
		// The scene, dialog and help steps have no flag of their own: they end the quiet phase
		// (the flag after Player_Sit, which also unlocks the interface).
		VBTN_TUTORIAL_MGR_SEE_START = (int)cntutorialscript.eCheckEvent.Max + 1,
		VBTN_TUTORIAL_MGR_SEE_END = (int)cntutorialscript.eCheckEvent.Max + 1,
		VBTN_TUTORIAL_MGR_DIALOG_SKIP = (int)cntutorialscript.eCheckEvent.Max + 1,
		VBTN_TUTORIAL_MGR_START_TUTORIAL = (int)cntutorialscript.eCheckEvent.Max + 1,
		VBTN_TUTORIAL_MGR_SKIP_TUTORIAL = (int)cntutorialscript.eCheckEvent.Max + 1,
		VBTN_TUTORIAL_MGR_CLOSE_HELP = (int)cntutorialscript.eCheckEvent.Max + 1,
	}
}
