/// <summary>Game frame functions by the vendor panel's names: an item action goes to the current mode's handler.</summary>
public enum eEQUIP
{
	EVT_EQUIP_EQUIPITEM = 3
}
