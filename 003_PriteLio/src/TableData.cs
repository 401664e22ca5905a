/// <summary>Table object numbers (TableContainer) by the names the attack, NPC and GM code use.</summary>
public static class TableData
{
	/// <summary>
	/// ITEM_TABLE and ITABLE_TYPE.ITEMTABLE both resolve to WeaponItemTable, and NANO_TABLE and
	/// SKILLTABLE both resolve to SkillTable.
	/// </summary>
	public static class TABLE_TYPE
	{
		public const int ITEM_TABLE = (int)TableContainer.TableObject.WeaponItemTable;
		public const int CLASS_WPNTYPE_TABLE = (int)TableContainer.TableObject.ClassTable;
		public const int NANO_TABLE = (int)TableContainer.TableObject.SkillTable;
		public const int MENTOR_TABLE = (int)TableContainer.TableObject.GuideTable;
	}

	public static class ITABLE_TYPE
	{
		public const int ITEMTABLE = (int)TableContainer.TableObject.WeaponItemTable;
		public const int SKILLTABLE = (int)TableContainer.TableObject.SkillTable;
		/// <summary>
		/// STRINGTABLE has the same NpcTable number as sTableID.NPCTABLE.
		/// </summary>
		public const int STRINGTABLE = (int)TableContainer.TableObject.NpcTable;
	}

	public static class RDB_TYPE
	{
		/// <summary>
		/// Because each constant casts a TableContainer.TableObject member, it follows that enum if
		/// it is renumbered.
		/// </summary>
		public const int ST_Instance = (int)TableContainer.TableObject.InstanceTable;
	}

	public static class sTableID
	{
		public const int NPCTABLE = (int)TableContainer.TableObject.NpcTable;
	}
}
