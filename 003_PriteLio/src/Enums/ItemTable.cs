namespace Enums
{
	/// <summary>Item-related table objects (TableContainer) by the dismantle helper's names.</summary>
	public static class ItemTable
	{
		public const int Enchant = (int)TableContainer.TableObject.EnchantTable;
	}
}
