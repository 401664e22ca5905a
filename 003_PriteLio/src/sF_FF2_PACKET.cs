/*
 * Defines fixed binary layouts for FE2CL messages as C# structs that interop marshalling can
 * convert to and from raw bytes. Each struct uses sequential layout, so fields sit in declaration
 * order. A Pack value caps field alignment at 4 bytes, or 2 for the alert message. Explicit Size
 * values fix the total marshalled length, and MarshalAs attributes pin each field's unmanaged
 * width. CharSet.Unicode makes the fixed-length string fields two bytes per character. Some
 * structs embed sNano, sNPCBullet, sNPCAppearanceData or sTimeBuff, whose own layouts count toward
 * these sizes.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Pack = 4 is what makes Size 60 fit. iInstanceMapNum takes bytes 0-3 and iCreateTick bytes 4-11.
/// The twelve ints after it take bytes 12-59. With natural 8-byte alignment the ulong would start
/// at 8 and the struct would grow to 64 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 60, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_INSTANCE_MAP_INFO
{
	[MarshalAs(UnmanagedType.I4)]
	public int iInstanceMapNum;
	/// <summary>
	/// This 8-byte field starts at offset 4, not 8, because Pack = 4 caps its alignment; every
	/// later offset depends on that.
	/// </summary>
	[MarshalAs(UnmanagedType.U8)]
	public ulong iCreateTick;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapCoordX_Min;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapCoordX_Max;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapCoordY_Min;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapCoordY_Max;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapCoordZ_Min;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapCoordZ_Max;
	[MarshalAs(UnmanagedType.I4)]
	public int iEP_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iEPTopRecord_Score;
	[MarshalAs(UnmanagedType.I4)]
	public int iEPTopRecord_Rank;
	[MarshalAs(UnmanagedType.I4)]
	public int iEPTopRecord_Time;
	[MarshalAs(UnmanagedType.I4)]
	public int iEPTopRecord_RingCount;
	[MarshalAs(UnmanagedType.I4)]
	public int iEPSwitch_StatusON_Cnt;
}

/// <summary>
/// No Size is given, so the marshalled size comes from the fields alone: two 4-byte ints, 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_MONSTERCARD_KILL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCardID;
	[MarshalAs(UnmanagedType.I4)]
	public int iKills;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 20, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NANO_ACTIVE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.Struct)]
	public sNano Nano;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int eCSTB___Add;
}

/// <summary>
/// Offsets under Pack = 4: iPC_ID 0, iBulletID 4, a pad byte at 5, iSkillID 6, iArg1 8, iArg2 12,
/// iArg3 16, bNanoDeactive 20, iNanoID 24, iNanoStamina 26, eST 28, iTargetCnt 32, ending at 36 to
/// match Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 36, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NANO_SKILL_USE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	/// <summary>
	/// A one-byte field followed by a short leaves one padding byte, since the short aligns to 2.
	/// Reordering these two fields would move iSkillID and change the bytes on the wire.
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg1;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg2;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg3;
	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoID;
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoStamina;
	[MarshalAs(UnmanagedType.I4)]
	public int eST;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

/// <summary>
/// Field for field the same layout as sP_FE2CL_NANO_SKILL_USE, with the same 36-byte size. The two
/// structs are separate types, so a change to one layout is not reflected in the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 36, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NANO_SKILL_USE_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg1;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg2;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg3;
	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoID;
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoStamina;
	[MarshalAs(UnmanagedType.I4)]
	public int eST;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_AROUND
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_ATTACK_CHARs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_ATTACK_PCs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iPCCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 28, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_BULLET_STYLE_HIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_CUSTOM_ATTACK_PCs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iMode;
	[MarshalAs(UnmanagedType.I4)]
	public int iProjectileType;
	[MarshalAs(UnmanagedType.I4)]
	public int iPCCnt;
}

/// <summary>
/// Wraps only sNPCAppearanceData with Size 48, the same shape as sP_FE2CL_NPC_NEW, so both marshal
/// the embedded data identically.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 48, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_ENTER
{
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCAppearanceData NPCAppearanceData;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_EXIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
}

/// <summary>
/// The four ints fill bytes 0-15, so iBulletID lands at offset 16 and Bullet follows it, within the
/// 36-byte total.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 36, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_GRENADE_STYLE_FIRE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
}

/// <summary>
/// Five ints fill bytes 0-19, and iMoveStyle takes 20-21. Two trailing pad bytes round the struct
/// up to the declared 24.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 24, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_MOVE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.I2)]
	public short iMoveStyle;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 48, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_NEW
{
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCAppearanceData NPCAppearanceData;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 48, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_ROCKET_STYLE_FIRE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
}

/// <summary>
/// Size 520 works out as 8 bytes for the two ints, plus two ByValTStr buffers of 128 UTF-16
/// characters. Each buffer is 256 bytes because CharSet is Unicode. Changing SizeConst or CharSet
/// would break that total.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 520, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_SELF_EFFECT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iEffect;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szSFX;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szAnimation;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_SKILL_CANCEL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
}

/// <summary>
/// iSkillID and iStyle are two shorts that share one 4-byte slot at offsets 4-7. The four ints then
/// fill 8-23, giving exactly 24 bytes with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 24, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_SKILL_CORRUPTION_HIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I2)]
	public short iStyle;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue1;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue2;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue3;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 20, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_SKILL_CORRUPTION_READY
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I2)]
	public short iStyle;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue1;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue2;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue3;
}

/// <summary>
/// A single short at offset 4 is followed by two pad bytes, so iVX starts at 8. The size is 4 + 2 +
/// 2 + 12 = 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 20, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_SKILL_FIRE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iVX;
	[MarshalAs(UnmanagedType.I4)]
	public int iVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iVZ;
}

/// <summary>
/// Like sP_FE2CL_NPC_SKILL_FIRE, the lone short is padded to 4 bytes. The five ints then run from
/// offset 8 to 27, for a total of 28.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 28, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_SKILL_HIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue1;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue2;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue3;
	[MarshalAs(UnmanagedType.I4)]
	public int eST;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

/// <summary>
/// Has no Size, so the marshalled length comes from the layout: int 4, short 2, pad 2, three ints
/// 12, giving 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_NPC_SKILL_READY
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue1;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue2;
	[MarshalAs(UnmanagedType.I4)]
	public int iValue3;
}

/// <summary>
/// Pack = 2 places szMessage at offset 2 after one pad byte. 512 Unicode characters take 1024
/// bytes, so the total is 1 + 1 + 1024 = 1026.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2, Size = 1026, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_ALERT_MSG
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iAlertType;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string szMessage;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_AROUND
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPCCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_ATTACK_CHARs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_ATTACK_CHARs_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_ATTACK_NPCs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_ATTACK_NPCs_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCCnt;
}

/// <summary>
/// Offsets under Pack = 4 are iCliTime 0-7, six ints from 8 to 31, three floats from 32 to 43 and
/// four ints from 44 to 55. Then come cKeyValue at 56, three pad bytes, iSpeed at 60, iPC_ID at 64
/// and iSvrTime at 68-75, matching Size 76.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 76, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_BELT
{
	[MarshalAs(UnmanagedType.U8)]
	public ulong iCliTime;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcX;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcY;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.R4)]
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
	[MarshalAs(UnmanagedType.I4)]
	public int bDown;
	[MarshalAs(UnmanagedType.I4)]
	public int iBeltID;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	/// <summary>
	/// This single byte is followed by three padding bytes so that iSpeed stays 4-byte aligned at
	/// offset 60.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	/// <summary>
	/// Pack = 4 lets this ulong start at offset 68 rather than rounding to 72. Without that cap the
	/// struct would outgrow the declared 76 bytes.
	/// </summary>
	[MarshalAs(UnmanagedType.U8)]
	public ulong iSvrTime;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 20, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_BROOMSTICK_MOVE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
}

/// <summary>
/// Laid out like sP_FE2CL_PC_CASH_BUFF_UPDATE plus one extra int, eTBT. The declared sizes, 44 here
/// and 40 there, differ by exactly those 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 44, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_BUFF_UPDATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCSTB;
	[MarshalAs(UnmanagedType.I4)]
	public int eTBU;
	[MarshalAs(UnmanagedType.I4)]
	public int eTBT;
	[MarshalAs(UnmanagedType.Struct)]
	public sTimeBuff TimeBuff;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}

/// <summary>
/// TimeBuff starts at offset 8 here rather than 12, because eTBT is absent. The trailing
/// iConditionBitFlag closes the 40-byte layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 40, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_CASH_BUFF_UPDATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCSTB;
	[MarshalAs(UnmanagedType.I4)]
	public int eTBU;
	[MarshalAs(UnmanagedType.Struct)]
	public sTimeBuff TimeBuff;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}

/// <summary>
/// A single 4-byte int, so Size 4 equals the field's own width and no padding is added.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_DELETE_TIME_LIMIT_ITEM
{
	[MarshalAs(UnmanagedType.I4)]
	public int iItemListCount;
}
