using System;
using System.Runtime.InteropServices;

/// <summary>
/// The long fills bytes 0-7 and iSlotNum sits at byte 8. iErrorCode is aligned to offset 12, so
/// bytes 9-11 are padding, giving 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=16)]
public struct sP_LS2CL_REP_CHANGE_CHAR_NAME_FAIL
{
	/// <summary>
	/// long
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
	public long iPC_UID;

	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlotNum;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// With CharSet.Unicode each ByValTStr char takes 2 bytes. 8 (long) + 1 (sbyte) + 1 pad + 18 (first
/// name) + 34 (last name) = 62, rounded to 64.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=64)]
public struct sP_LS2CL_REP_CHANGE_CHAR_NAME_SUCC
{
	/// <summary>
	/// long
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
	public long iPC_UID;

	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlotNum;

	/// <summary>
	/// char[9]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=9)]
	public string szFirstName;

	/// <summary>
	/// char[17]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=17)]
	public string szLastName;
}
/// <summary>
/// A bare error code; the same 4-byte shape is used by every *_FAIL record that carries only
/// iErrorCode.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_CHAR_CREATE_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// iLevel is 2 bytes, so the following nested structs start at the next 4-byte boundary. Size=108
/// must stay in step with sPCStyle, sPCStyle2 and sOnItem.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=108)]
public struct sP_LS2CL_REP_CHAR_CREATE_SUCC
{
	/// <summary>
	/// short
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public short iLevel;

	/// <summary>
	/// sPCStyle
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle sPC_Style;

	/// <summary>
	/// sPCStyle2
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle2 sPC_Style2;

	/// <summary>
	/// sOnItem
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sOnItem sOn_Item;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_CHAR_DELETE_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// Pack=1 and Size=1 keep this record at exactly one byte with no alignment padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1, Size=1)]
public struct sP_LS2CL_REP_CHAR_DELETE_SUCC
{
	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlotNum;
}
/// <summary>
/// Size=296 depends on the nested style structs plus 12 sItemBase entries and 12 ints. Both arrays
/// must hold exactly 12 elements when marshalled from managed code.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=296)]
public struct sP_LS2CL_REP_CHAR_INFO
{
	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlot;

	/// <summary>
	/// short
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public short iLevel;

	/// <summary>
	/// sPCStyle
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle sPC_Style;

	/// <summary>
	/// sPCStyle2
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle2 sPC_Style2;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iX;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iY;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;

	/// <summary>
	/// sItemBase[12]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
	public sItemBase[] aEquip;

	/// <summary>
	/// int[12]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=12, ArraySubType=UnmanagedType.I4)]
	public int[] aiDyeColors;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_CHAR_SELECT_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
public struct sP_LS2CL_REP_CHAR_SELECT_SUCC
{
	/// <summary>
	/// The struct has no real payload. This byte makes it marshal as one byte instead of relying on
	/// how an empty struct is sized.
	/// </summary>
	private Byte _padding_;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_CHECK_CHAR_NAME_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// Pack=2 suits 2-byte Unicode chars: 18 + 34 = 52 bytes, with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=2, Size=52)]
public struct sP_LS2CL_REP_CHECK_CHAR_NAME_SUCC
{
	/// <summary>
	/// char[9]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=9)]
	public string szFirstName;

	/// <summary>
	/// char[17]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=17)]
	public string szLastName;
}
/// <summary>
/// The same three name codes as the SUCC reply, followed by the error code: 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=16)]
public struct sP_LS2CL_REP_CHECK_NAME_LIST_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iFNCode;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iMNCode;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iLNCode;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// 12 bytes of codes plus 8 longs (64 bytes) = 76. The long array starts at offset 12, which is
/// allowed because Pack=4 caps alignment at 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=76)]
public struct sP_LS2CL_REP_CHECK_NAME_LIST_SUCC
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iFNCode;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iMNCode;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iLNCode;

	/// <summary>
	/// long[8]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=8, ArraySubType=UnmanagedType.I8)]
	public long[] aNameCodeFlag;
}
/// <summary>
/// 4 + 33 Unicode chars (66 bytes) = 70, padded to 72. The ID string is cut at 33 chars, including
/// its terminator.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=72)]
public struct sP_LS2CL_REP_LOGIN_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;

	/// <summary>
	/// char[33]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=33)]
	public string szID;
}
/// <summary>
/// The four sbytes fill bytes 0-3, so uiSvrTime lands at offset 4 under Pack=4. szID takes bytes
/// 12-77 and iOpenBetaFlag is aligned to 80, giving 84.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=84)]
public struct sP_LS2CL_REP_LOGIN_SUCC
{
	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iCharCount;

	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlotNum;

	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iPaymentFlag;

	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iTempForPacking4;

	/// <summary>
	/// ulong
	/// </summary>
	[MarshalAs(UnmanagedType.U8)]
	public ulong uiSvrTime;

	/// <summary>
	/// char[33]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=33)]
	public string szID;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iOpenBetaFlag;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_PC_EXIT_DUPLICATE
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_SAVE_CHAR_NAME_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=64)]
public struct sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC
{
	/// <summary>
	/// long
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
	public long iPC_UID;

	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlotNum;

	/// <summary>
	/// sbyte
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iGender;

	/// <summary>
	/// char[9]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=9)]
	public string szFirstName;

	/// <summary>
	/// char[17]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=17)]
	public string szLastName;
}
/// <summary>
/// One byte per shard; the array must hold exactly 26 elements when marshalled from managed code.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1, Size=26)]
public struct sP_LS2CL_REP_SHARD_LIST_INFO_SUCC
{
	/// <summary>
	/// Byte[26]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=26)]
	public byte[] aShardConnectFlag;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_SHARD_SELECT_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// 16 + 4 + 8 = 28 bytes. The address is carried as raw bytes, not a marshalled string.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=28)]
public struct sP_LS2CL_REP_SHARD_SELECT_SUCC
{
	/// <summary>
	/// Byte[16]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
	public byte[] g_FE_ServerIP;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int g_FE_ServerPort;

	/// <summary>
	/// long
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
	public long iEnterSerialKey;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REP_VERSION_CHECK_FAIL
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
public struct sP_LS2CL_REP_VERSION_CHECK_SUCC
{
	/// <summary>
	/// Same single padding byte as CHAR_SELECT_SUCC, for a reply that has no fields.
	/// </summary>
	private Byte _padding_;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_LS2CL_REQ_LIVE_CHECK
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iTempValue;
}
