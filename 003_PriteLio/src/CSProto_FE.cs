/*
 * Declares the fixed binary layouts of messages labelled FE2CL, as value types with no methods and
 * no shared state. Each struct uses sequential layout, Unicode strings and, in most cases, 4-byte
 * packing, so the interop marshaler places every field at a fixed byte offset. Where a Size is
 * given, it sets the minimum length of the record. Explicit MarshalAs attributes pin each field's
 * native width, for example I4 for int and U8 for UInt64. Records that nest sItemBase,
 * sBuddyBaseInfo or sAttendanceDay shift every later field by that nested type's size.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Three ints with no padding give a 12-byte record, and with no Size declared the length follows
/// from the fields alone.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_ROLE_TAGS
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iCnt;
    [MarshalAs(UnmanagedType.I4)]
    public int iNameFx;
}

/// <summary>
/// With Pack = 4 the offsets run iCliTime 0, iX 8, iY 12, iZ 16, the three floats 20 to 28, iRopeID
/// 32, iAngle 36, then cKeyValue 40 plus three padding bytes. After that come iSpeed 44, iPC_ID 48
/// and iSvrTime 52, ending at exactly 60. Reordering fields or changing the pack would move every
/// later offset.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 60)]
public struct sP_FE2CL_PC_ROPE
{
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iCliTime;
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
    public int iRopeID;
    [MarshalAs(UnmanagedType.I4)]
    public int iAngle;
    /// <summary>
    /// This single byte is followed by three padding bytes, so iSpeed stays on a 4-byte boundary at
    /// offset 44.
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    public byte cKeyValue;
    [MarshalAs(UnmanagedType.I4)]
    public int iSpeed;
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    /// <summary>
    /// Pack = 4 lets this 8-byte field start at offset 52, whereas natural 8-byte alignment would
    /// push it to 56 and the record past 60 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iSvrTime;
}

/// <summary>
/// Fifteen consecutive ints fill the declared 60 bytes exactly, so there is no padding anywhere.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 60)]
public struct sP_FE2CL_PC_SKILL_USE
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iSkillSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iSkillID;
    [MarshalAs(UnmanagedType.I4)]
    public int iX;
    [MarshalAs(UnmanagedType.I4)]
    public int iY;
    [MarshalAs(UnmanagedType.I4)]
    public int iZ;
    [MarshalAs(UnmanagedType.I4)]
    public int iAngle;
    [MarshalAs(UnmanagedType.I4)]
    public int iBlockMove;
    [MarshalAs(UnmanagedType.I4)]
    public int eST;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetID;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetType;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetLocationX;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetLocationY;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetLocationZ;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetCnt;
}

/// <summary>
/// This uses the same 60 bytes as the rope record but in a different order: cKeyValue at 28 padded
/// to 32, iPC_ID at 32, iSvrTime at 36, the velocity floats at 44 to 52 and iSlopeID at 56.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 60)]
public struct sP_FE2CL_PC_SLOPE
{
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iCliTime;
    [MarshalAs(UnmanagedType.I4)]
    public int iX;
    [MarshalAs(UnmanagedType.I4)]
    public int iY;
    [MarshalAs(UnmanagedType.I4)]
    public int iZ;
    [MarshalAs(UnmanagedType.I4)]
    public int iAngle;
    [MarshalAs(UnmanagedType.I4)]
    public int iSpeed;
    [MarshalAs(UnmanagedType.U1)]
    public byte cKeyValue;
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iSvrTime;
    [MarshalAs(UnmanagedType.R4)]
    public float fVX;
    [MarshalAs(UnmanagedType.R4)]
    public float fVY;
    [MarshalAs(UnmanagedType.R4)]
    public float fVZ;
    [MarshalAs(UnmanagedType.I4)]
    public int iSlopeID;
}

/// <summary>
/// The int and two sbytes take six bytes, and Size = 8 adds two trailing padding bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_PC_SPECIAL_STATE_CHANGE
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iReqSpecialStateFlag;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iSpecialState;
}

/// <summary>
/// Five bytes of fields are padded to the declared eight.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_PC_STATE_CHANGE
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iState;
}

/// <summary>
/// One UInt64, four ints and another UInt64 add up to 8 + 16 + 8 = 32 bytes, matching Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 32)]
public struct sP_FE2CL_PC_STOP
{
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iCliTime;
    [MarshalAs(UnmanagedType.I4)]
    public int iX;
    [MarshalAs(UnmanagedType.I4)]
    public int iY;
    [MarshalAs(UnmanagedType.I4)]
    public int iZ;
    [MarshalAs(UnmanagedType.I4)]
    public int iID;
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iSvrTime;
}

/// <summary>
/// This reply carries only a 4-byte error code, and several failure records below share exactly the
/// same shape.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_CANCEL_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// Pack = 1 and Size = 1 keep this record to its single signed byte with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1, Size = 1)]
public struct sP_FE2CL_PC_STREETSTALL_REP_CANCEL_SUCC
{
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iPCCharState;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// The declared 28 bytes hold three ints, a 12-byte sItemBase at offset 12 and iItemListNum at 24.
/// Size is only a minimum, so a wider sItemBase would enlarge the record and move iItemListNum.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 28)]
public struct sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_BUYER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_Candy;
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ItemInvenSlotNum;
    [MarshalAs(UnmanagedType.Struct)]
    public sItemBase PC_Item;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListNum;
}

/// <summary>
/// This mirrors the buyer record field for field, so both share the same 28-byte layout and
/// offsets.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 28)]
public struct sP_FE2CL_PC_STREETSTALL_REP_ITEM_BUY_SUCC_SELLER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iBuyerPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallPC_Candy;
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallPC_ItemInvenSlotNum;
    [MarshalAs(UnmanagedType.Struct)]
    public sItemBase StreetStallPC_Item;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListCount;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_ITEM_LIST_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_READY_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// Two ints, a float and one sbyte take 13 bytes, and Size = 16 pads the end.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_PC_STREETSTALL_REP_READY_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallItemInvenSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListCountMax;
    [MarshalAs(UnmanagedType.R4)]
    public float fTaxPercentage;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iPCCharState;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// Two ints, sItemBase and two more ints make 4 + 4 + 12 + 4 + 4 = 28 bytes when sItemBase is 12
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 28)]
public struct sP_FE2CL_PC_STREETSTALL_REP_REGIST_ITEM_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemInvenSlotNum;
    [MarshalAs(UnmanagedType.Struct)]
    public sItemBase Item;
    [MarshalAs(UnmanagedType.I4)]
    public int iPrice;
    [MarshalAs(UnmanagedType.I4)]
    public int iDyeColor;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_SALE_START_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// With a 12-byte sItemBase, the Size of 20 is met exactly and ePCCharState sits at offset 16.
/// Unlike iPCCharState in the other stall records, this state is a 4-byte int.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 20)]
public struct sP_FE2CL_PC_STREETSTALL_REP_SALE_START_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallItemInvenSlotNum;
    [MarshalAs(UnmanagedType.Struct)]
    public sItemBase OpenItem;
    [MarshalAs(UnmanagedType.I4)]
    public int ePCCharState;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_STREETSTALL_REP_UNREGIST_ITEM_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListNum;
}

/// <summary>
/// Four ints fill the declared 16 bytes with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_PC_SUDDEN_DEAD
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iSuddenDeadReason;
    [MarshalAs(UnmanagedType.I4)]
    public int iDamage;
    [MarshalAs(UnmanagedType.I4)]
    public int iHP;
}

/// <summary>
/// No Size is declared, so the three ints give 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_TRADE_ITEM_DYE
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iTradeSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iColor;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_VEHICLE_OFF_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// The private reserved byte is the record's only member, so the marshaled body is one byte long
/// and carries no readable data.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_VEHICLE_OFF_SUCC
{
    byte reserved;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_PC_VEHICLE_ON_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// This uses the same one-byte placeholder layout as the vehicle-off success record.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_PC_VEHICLE_ON_SUCC
{
    byte reserved;
}

/// <summary>
/// The offsets run iCliTime 0, start coordinates 8 to 16, three floats 20 to 28, position 32 to 40,
/// velocity 44 to 52, bDown 56 and iRollMax 60. Then come iRoll 64 plus three padding bytes, iAngle
/// 68, iSpeed 72, iPC_ID 76 and iSvrTime 80, ending at exactly 88.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 88)]
public struct sP_FE2CL_PC_ZIPLINE
{
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iCliTime;
    [MarshalAs(UnmanagedType.I4)]
    public int iStX;
    [MarshalAs(UnmanagedType.I4)]
    public int iStY;
    [MarshalAs(UnmanagedType.I4)]
    public int iStZ;
    [MarshalAs(UnmanagedType.R4)]
    public float fMovDistance;
    [MarshalAs(UnmanagedType.R4)]
    public float fMaxDistance;
    [MarshalAs(UnmanagedType.R4)]
    public float fDummy;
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
    public int iRollMax;
    /// <summary>
    /// This is the record's only byte field, and its padding keeps iAngle at offset 68.
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    public byte iRoll;
    [MarshalAs(UnmanagedType.I4)]
    public int iAngle;
    [MarshalAs(UnmanagedType.I4)]
    public int iSpeed;
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 iSvrTime;
}

/// <summary>
/// No Size is declared, so the two ints make eight bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PVP_END
{
    [MarshalAs(UnmanagedType.I4)]
    public int iWinnerID;
    [MarshalAs(UnmanagedType.I4)]
    public int iReason;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PVP_START
{
    [MarshalAs(UnmanagedType.I4)]
    public int iOpponentID;
}

/// <summary>
/// Pack = 4 is what keeps this record at 16 bytes: iBuddyID at 0, the 8-byte iBuddyPCUID at 4
/// instead of 8, and iErrorCode at 12. With natural alignment the long would move to 8 and the
/// record would grow to 24.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iBuddyID;
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// Size = 76 is a minimum, and the padding after the one-byte iBuddySlot depends on the alignment
/// of sBuddyBaseInfo, capped at 4 by the pack.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 76)]
public struct sP_FE2CL_REP_ACCEPT_MAKE_BUDDY_SUCC
{
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iBuddySlot;
    [MarshalAs(UnmanagedType.Struct)]
    public sBuddyBaseInfo BuddyInfo;
}

/// <summary>
/// No Size is declared, so the length follows from the fields. iEventStatus is padded to 4 bytes
/// before iPlayerDayStreak, followed by eighteen sAttendanceDay values inline, eighteen shorts (36
/// bytes) and two inline character buffers.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ATTENDANCE_EVENT
{
    [MarshalAs(UnmanagedType.I2)]
    public short iEventStatus;
    [MarshalAs(UnmanagedType.I4)]
    public int iPlayerDayStreak;
    /// <summary>
    /// ByValArray copies exactly SizeConst elements inline, so a managed array shorter than 18
    /// makes the marshaler throw rather than pad when writing to native memory.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
    public sAttendanceDay[] aAttendanceDays;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
    public short[] aPlayerDayRewardArr;
    /// <summary>
    /// ByValTStr sizes count characters, so with CharSet.Unicode these 128 characters take 256
    /// bytes inline. The terminating null uses one slot, leaving at most 127 characters of text.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string iEventTitle;
    /// <summary>
    /// These 512 characters take 1024 bytes inline, directly after the title buffer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
    public string iEventDesc;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_REP_BARKER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iNPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iMissionStringID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_REP_CHANNEL_INFO
{
    [MarshalAs(UnmanagedType.I4)]
    public int iCurrChannelNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iChannelCnt;
}

/// <summary>
/// An int plus two shorts gives 4 + 2 + 2 = 8 bytes with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_REP_CHARGE_NANO_STAMINA
{
    [MarshalAs(UnmanagedType.I4)]
    public int iBatteryN;
    [MarshalAs(UnmanagedType.I2)]
    public short iNanoID;
    [MarshalAs(UnmanagedType.I2)]
    public short iNanoStamina;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_REP_EP_GET_RING_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// Two ints fill the declared eight bytes exactly.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_REP_EP_GET_RING_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iRingLID;
    [MarshalAs(UnmanagedType.I4)]
    public int iRingCount_Get;
}
