/// <summary>
/// The battery rows of the equip panel (Panel_Equip's slot names 9 BOOSTS and 10 POTIONS, which show
/// the weapon and the nano battery), as the gum popup matches a battery item's number against them.
/// </summary>
public enum eEquipPosition
{
	BATTERY_WP = 9,
	BATTERY_FILL = 10,
}
