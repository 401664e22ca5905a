/// <summary>Event managers by the vendor panel's names: equipment and shop events go to the game frame; the "send to my stuff" event has no manager here and goes to the hub (18).</summary>
public enum eEVT
{
	EVT_EQUIP = 2,
	EVT_WEAPON = 18
}
