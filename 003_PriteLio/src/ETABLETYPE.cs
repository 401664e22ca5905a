/// <summary>TableContainer table numbers.</summary>
public enum ETABLETYPE
{
	NANO_TABLE = 9,
	NPC_TABLE = 10,
	QUESTITEM_TABLE = 29,
}
