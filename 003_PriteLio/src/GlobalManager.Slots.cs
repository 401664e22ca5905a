public partial class GlobalManager
{
	/// <summary>Manager slots by the attack code's names: users 5, NPCs 4, shinies (EP pickups) 7.</summary>
	public static class GlobalObject
	{
		public const int Character_Manager = 5;
		public const int Npc_Manager = 4;
		public const int EP = 7;
	}

	/// <summary>Manager slots by the dismantle window's names: the system message boxes are slot 10.</summary>
	public static class MANAGER_TYPE
	{
		public const int SYS_MESSAGEBOX = 10;
	}

	/// <summary>Manager slots by the trade panel's names: the inventory is slot 11.</summary>
	public static class eManagerType
	{
		public const int eInventoryManager = 11;
	}

	/// <summary>Manager slots by the gum popup's names: the inventory is slot 11.</summary>
	public enum GAME_MANAGER
	{
		INVENTORY_MANAGER = 11
	}

	/// <summary>Manager slots by the combine window's names: the inventory is slot 11.</summary>
	public static class EManagerType
	{
		public const int Eqm_Inventory_1103 = 11;
	}

	/// <summary>Manager slots by the cash mall's names: the inventory is slot 11.</summary>
	public static class Content
	{
		public const int InventoryManager = 11;
	}
}
