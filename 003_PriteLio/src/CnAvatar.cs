/// <summary>Equipment slot numbers (cnAvatarStatus.iEquipSlot) by the try-on preview's names.</summary>
public enum CnAvatar
{
	EQUIP_W = 0,
	EQUIP_U = 1,
	EQUIP_L = 2,
	EQUIP_F = 3,
	EQUIP_H = 4,
	EQUIP_S = 5,
	EQUIP_V = 8,
	EQUIP2_U = 9,
	EQUIP2_L = 10,
	EQUIP2_F = 11
}
