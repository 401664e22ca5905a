/*
 * Declares value types whose byte layout mirrors fixed binary records for timed buffs, skill
 * results, transportation loading and appearance, timed item deletion and weekly limits, then two
 * plain structs that keep buff state on the client. The marshaled ones use sequential layout with
 * Pack = 4, so fields follow declaration order and none is aligned past 4 bytes. CharSet.Unicode
 * changes nothing, as no field is a string or char. Reordering, retyping or adding a field moves
 * every later offset.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Offsets are 0, 8, 16, 20 and 24: with Pack = 4 the two ulongs need no gap, and the five fields
/// fill exactly the declared 28 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 28, CharSet = CharSet.Unicode)]
public struct sTimeBuff
{
	[MarshalAs(UnmanagedType.U8)]
	public ulong iTimeLimit;

	[MarshalAs(UnmanagedType.U8)]
	public ulong iTimeDuration;

	[MarshalAs(UnmanagedType.I4)]
	public int iTimeRepeat;

	[MarshalAs(UnmanagedType.I4)]
	public int iValue;

	[MarshalAs(UnmanagedType.I4)]
	public int iConfirmNum;
}

/// <summary>
/// Same fields as sTimeBuff plus iTimeFlow at offset 28; the two-byte short ends at 30, and Size
/// pads the record to 32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 32, CharSet = CharSet.Unicode)]
public struct sTimeBuff_Svr
{
	[MarshalAs(UnmanagedType.U8)]
	public ulong iTimeLimit;

	[MarshalAs(UnmanagedType.U8)]
	public ulong iTimeDuration;

	[MarshalAs(UnmanagedType.I4)]
	public int iTimeRepeat;

	[MarshalAs(UnmanagedType.I4)]
	public int iValue;

	[MarshalAs(UnmanagedType.I4)]
	public int iConfirmNum;

	[MarshalAs(UnmanagedType.I2)]
	public short iTimeFlow;
}

/// <summary>
/// Nine 4-byte ints, 9 × 4 = 36, so the declared Size leaves no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 36, CharSet = CharSet.Unicode)]
public struct sSkillResult_Damage_N_Move
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int bProtected;

	[MarshalAs(UnmanagedType.I4)]
	public int iDamage;

	[MarshalAs(UnmanagedType.I4)]
	public int iHP;

	[MarshalAs(UnmanagedType.I4)]
	public int iMoveX;

	[MarshalAs(UnmanagedType.I4)]
	public int iMoveY;

	[MarshalAs(UnmanagedType.I4)]
	public int iMoveZ;

	[MarshalAs(UnmanagedType.I4)]
	public int iBlockMove;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 24, CharSet = CharSet.Unicode)]
public struct sSkillResult_Move
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int iMapNum;

	[MarshalAs(UnmanagedType.I4)]
	public int iMoveX;

	[MarshalAs(UnmanagedType.I4)]
	public int iMoveY;

	[MarshalAs(UnmanagedType.I4)]
	public int iMoveZ;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12, CharSet = CharSet.Unicode)]
public struct sSkillResult_Resurrect
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int iRegenHP;
}

/// <summary>
/// After the five ints at 0–19, the short iStamina takes 20–21; bNanoDeactive is then aligned to 24
/// and iConditionBitFlag to 28, giving 32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 32, CharSet = CharSet.Unicode)]
public struct sSkillResult_Damage_N_Debuff
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int bProtected;

	[MarshalAs(UnmanagedType.I4)]
	public int iDamage;

	[MarshalAs(UnmanagedType.I4)]
	public int iHP;

	[MarshalAs(UnmanagedType.I2)]
	public short iStamina;

	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;

	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16, CharSet = CharSet.Unicode)]
public struct sSkillResult_Heal_HP
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int iHealHP;

	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
}

/// <summary>
/// Four ints take 0–15 and the short takes 16–17; where Nano starts and how much it takes follow
/// from sNano's own layout, while Size asks for at least 24 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 24, CharSet = CharSet.Unicode)]
public struct sSkillResult_Stamina_Self
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int iReduceHP;

	[MarshalAs(UnmanagedType.I4)]
	public int iHP;

	[MarshalAs(UnmanagedType.I2)]
	public short iHealNanoStamina;

	[MarshalAs(UnmanagedType.Struct)]
	public sNano Nano;
}

/// <summary>
/// Field for field the same layout as sSkillResult_Damage_N_Debuff, so it also comes to 32 bytes
/// with a two-byte gap after iStamina.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 32, CharSet = CharSet.Unicode)]
public struct sSkillResult_DotDamage
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int bProtected;

	[MarshalAs(UnmanagedType.I4)]
	public int iDamage;

	[MarshalAs(UnmanagedType.I4)]
	public int iHP;

	[MarshalAs(UnmanagedType.I2)]
	public short iStamina;

	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;

	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}

/// <summary>
/// Two ints take 0–7 and the short 8–9; Nano follows by sNano's layout within a Size of at least
/// 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16, CharSet = CharSet.Unicode)]
public struct sSkillResult_Heal_Stamina
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I2)]
	public short iHealNanoStamina;

	[MarshalAs(UnmanagedType.Struct)]
	public sNano Nano;
}

/// <summary>
/// Eight 4-byte ints fill the 32 bytes with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 32, CharSet = CharSet.Unicode)]
public struct sTransportationLoadData
{
	[MarshalAs(UnmanagedType.I4)]
	public int iAISvrID;

	[MarshalAs(UnmanagedType.I4)]
	public int eTT;

	[MarshalAs(UnmanagedType.I4)]
	public int iT_Type;

	[MarshalAs(UnmanagedType.I4)]
	public int iMapType;

	[MarshalAs(UnmanagedType.I4)]
	public int iMapNum;

	[MarshalAs(UnmanagedType.I4)]
	public int iX;

	[MarshalAs(UnmanagedType.I4)]
	public int iY;

	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 24, CharSet = CharSet.Unicode)]
public struct sTransportationAppearanceData
{
	[MarshalAs(UnmanagedType.I4)]
	public int eTT;

	[MarshalAs(UnmanagedType.I4)]
	public int iT_ID;

	[MarshalAs(UnmanagedType.I4)]
	public int iT_Type;

	[MarshalAs(UnmanagedType.I4)]
	public int iX;

	[MarshalAs(UnmanagedType.I4)]
	public int iY;

	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = CharSet.Unicode)]
public struct sTimeLimitItemDeleteInfo2CL
{
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;

	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
}

/// <summary>
/// No explicit Size: sequential layout of four 4-byte ints gives 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct sWeeklyLimit
{
	[MarshalAs(UnmanagedType.I4)]
	public int iItemType;

	[MarshalAs(UnmanagedType.I4)]
	public int iItemID;

	[MarshalAs(UnmanagedType.I4)]
	public int iUsed;

	[MarshalAs(UnmanagedType.I4)]
	public int iMax;
}

/// <summary>
/// Carries no layout or marshaling attributes, unlike the structs above, and keeps only the limit
/// and value from sTimeBuff's fields.
/// </summary>
public struct sTimeBuffClient
{
	public ulong iTimeLimit;

	public int iValue;
}

/// <summary>
/// Holds a GameObject reference, so it cannot be blitted into an unmanaged record; it pairs buff
/// data with an effect object in managed memory.
/// </summary>
public struct sTimeBuffData
{
	public sTimeBuffClient Buff;

	public float fOldValueSaved;

	public GameObject pEffect;
}
