/// <summary>What the avatar rides (cnAvatarAnimation.iVehicle, the vehicle item's equip type): 0 on foot.</summary>
public enum eVehicle
{
	eV_NORMAL = 0,
	eV_HOVERBOARD = 1,
	eV_BATTERYHOVER = 2,
	eV_ENGINEHOVER = 3,
	eV_DRONE = 4
}
