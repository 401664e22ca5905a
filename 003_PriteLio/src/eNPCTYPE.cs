/// <summary>NPC table types: from 100 up are the non-combat ones (no name tag, no shadow option), which the target panel shows without a health bar.</summary>
public enum eNPCTYPE
{
	eNT_TEST = 100,
	// The NPC dialog's (non-combat) types. The four guides follow eNT_GUIDE_1 in
	// guide order, and the guide changer comes right after them.
	eNT_BANK = 101,
	eNT_LOCAL_BANK = 102,
	eNT_MACHINE_GROCERY = 103,
	eNT_MACHINE_BASIC = 104,
	eNT_MACHINE_BLUEPRINT = 105,
	eNT_MACHINE_COMBINATION = 106,
	eNT_BLACK_WEAPON_SMITH = 107,
	eNT_WARP = 110,
	eNT_WARP_DROPSHIP = 111,
	eNT_TRANSPORT_WARP = 112,
	eNT_TRANSPORT_ASPIO = 113,
	eNT_RACE = 120,
	eNT_RACE_END = 121,
	eNT_ERAS_WARP = 122,
	eNT_GUIDE_1 = 131,
	eNT_GUIDE_GUIDE = 135,
}
