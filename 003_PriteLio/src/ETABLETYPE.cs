/// <summary>TableContainer table numbers.</summary>
public enum ETABLETYPE
{
	/// <summary>
	/// Each value is cast from TableContainer.TableObject, so any renumbering there changes it.
	/// </summary>
	NANO_TABLE = (int)TableContainer.TableObject.NanoTable,
	NPC_TABLE = (int)TableContainer.TableObject.NpcTable,
	QUESTITEM_TABLE = (int)TableContainer.TableObject.QuestItemTable,
}
