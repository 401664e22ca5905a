using System;
using System.Runtime.InteropServices;

/// <summary>
/// Empty placeholder class.
/// </summary>
public class cn_protocol_cl2ls
{
}

/// <summary>
/// Client to login server packet types, 0x12000000 + n. The values the client sends as literals
/// fix 1, 5, 6, 7, 8, 0x0B, 0x0C and 0x0E; the name requests take the free numbers in the order
/// their replies take after CHAR_INFO (see P_LS2CL), the later ones the numbers after 0x0E.
/// </summary>
public enum P_CL2LS : uint
{
	REQ_LOGIN = 0x12000001,
	REQ_CHECK_CHAR_NAME = 0x12000002,
	REQ_SAVE_CHAR_NAME = 0x12000003,
	REQ_CHAR_CREATE = 0x12000004,
	REQ_CHAR_SELECT = 0x12000005,
	REQ_CHAR_DELETE = 0x12000006,
	REQ_SHARD_SELECT = 0x12000007,
	REQ_SHARD_LIST_INFO = 0x12000008,
	REQ_PC_EXIT_DUPLICATE = 0x1200000B,
	REP_LIVE_CHECK = 0x1200000C,
	REQ_SERVER_SELECT = 0x1200000E,
	REQ_CHANGE_CHAR_NAME = 0x1200000F,
	REQ_SAVE_CHAR_TUTOR = 0x12000010,
	REQ_SERVER_SELECT2 = 0x12000011,
}

/// <summary>
/// Login request. iLoginType 1 = ID and password, 2 = web cookie (TEGid, authid), 3 = register
/// (e-mail in szCookie_TEGid).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_LOGIN
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
	public string szID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
	public string szPassword;
	[MarshalAs(UnmanagedType.I4)]
	public int iClientVerA;
	[MarshalAs(UnmanagedType.I4)]
	public int iClientVerB;
	[MarshalAs(UnmanagedType.I4)]
	public int iClientVerC;
	[MarshalAs(UnmanagedType.I4)]
	public int iLoginType;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
	public byte[] szCookie_TEGid;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
	public byte[] szCookie_authid;
	[MarshalAs(UnmanagedType.I4)]
	public int iClientVer;
	[MarshalAs(UnmanagedType.I4)]
	public int iLaunchVer;
}

/// <summary>
/// Asks for the channel state of the shards; no body beyond a pad byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_SHARD_LIST_INFO
{
	[MarshalAs(UnmanagedType.U1)]
	public byte iTemp;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_SERVER_SELECT
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte ServerNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_SERVER_SELECT2
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte ServerNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_CHAR_SELECT
{
	[MarshalAs(UnmanagedType.I8)]
	public long iPC_UID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_CHAR_DELETE
{
	[MarshalAs(UnmanagedType.I8)]
	public long iPC_UID;
	/// <summary>
	/// The word typed to confirm, "DELETE".
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szConfirm;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_SHARD_SELECT
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte ShardNum;
}

/// <summary>
/// Asks whether a name may be used; the codes index the name tables, the strings carry a typed name.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_CHECK_CHAR_NAME
{
	[MarshalAs(UnmanagedType.I4)]
	public int iFNCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iMNCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iLNCode;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
}

/// <summary>
/// Keeps a checked name in a character slot; the server answers with the new character's UID.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_SAVE_CHAR_NAME
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlotNum;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iGender;
	[MarshalAs(UnmanagedType.I4)]
	public int iFNCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iMNCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iLNCode;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_CHANGE_CHAR_NAME
{
	[MarshalAs(UnmanagedType.I8)]
	public long iPCUID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iFNCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iMNCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iLNCode;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
}

/// <summary>
/// Creates the look of the character whose name was saved (PCStyle.iPC_UID).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_CHAR_CREATE
{
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle PCStyle;
	[MarshalAs(UnmanagedType.Struct)]
	public sOnItem sOn_Item;
	[MarshalAs(UnmanagedType.Struct)]
	public sOnItem_Index sOn_Item_Index;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_SAVE_CHAR_TUTOR
{
	[MarshalAs(UnmanagedType.I8)]
	public long iPC_UID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iTutorialFlag;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REQ_PC_EXIT_DUPLICATE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
	public string szID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2LS_REP_LIVE_CHECK
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTempValue;
}
