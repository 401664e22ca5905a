/// <summary>Table objects by the vendor panel's names: vehicles' rows, the NPC table and its service strings.</summary>
public enum eTableName
{
	Item = TableContainer.TableObject.VehicleItemTable,
	NpcAState = TableContainer.TableObject.NpcTable,
	Service = NpcTableScript.Type.Service
}
