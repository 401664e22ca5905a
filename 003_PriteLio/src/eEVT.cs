/// <summary>Event managers by the vendor panel's names: equipment and shop events go to the game frame.</summary>
public enum eEVT
{
	EVT_EQUIP = 2
}
