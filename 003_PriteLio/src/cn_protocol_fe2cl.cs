/*
 * Declares the marshalling layouts of packets the game server sends to the client, under the same
 * rules as the request side. Fields are sequential, Pack = 4 keeps any field from being aligned
 * past 4 bytes, and strings are Unicode at two bytes per character. Each field's type, order and
 * array length fixes the offsets of every later field, so changing one shifts everything after it.
 * Sizes below are worked out from these rules wherever every embedded record is declared in full.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Has no members; the enum and structs below carry the content.
/// </summary>
public class cn_protocol_fe2cl
{
}

/// <summary>
/// Game (FE) server to client packet types, 0x31000000 + n. The two REQ_ names are requests the
/// skill code sends under this enum; they carry the client-to-server values.
/// </summary>
public enum P_FE2CL : uint
{
	REP_PC_ENTER_FAIL = 0x31000001,
	REP_PC_ENTER_SUCC = 0x31000002,
	REP_PC_LOADING_COMPLETE_SUCC = 0x310000F9,
	REQ_NANO_SKILL_USE = 0x13000107,
	REQ_PC_SKILL_USE = 0x13000128,
}

// Field sets are what the readers read; types and array sizes follow the same-named fields of the
// declared packets, else the casts the readers use.

/// <summary>
/// The own character on entering the world; uiSvrTime is the server time in milliseconds.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ENTER_SUCC
{
	/// <summary>
	/// sPCLoadData2CL follows inline from offset 4, and uiSvrTime sits right after it, aligned to 4
	/// bytes at most.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.Struct)]
	public sPCLoadData2CL PCLoadData2CL;
	[MarshalAs(UnmanagedType.U8)]
	public ulong uiSvrTime;
}

/// <summary>
/// Two ints: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ENTER_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_LOADING_COMPLETE_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}

/// <summary>
/// The type byte pads to 4, the duration takes 4..8 and 512 UTF-16 characters add 1024 bytes: 1032.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_GM_REP_PC_ANNOUNCE
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iAnnounceType;
	[MarshalAs(UnmanagedType.I4)]
	public int iDuringTime;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string szAnnounceMsg;
}
/// <summary>
/// The same three fields as GM_REP_PC_ANNOUNCE in another order: 1024 bytes of text, the duration
/// and the type byte make 1029, padded to 1032. The two layouts are not interchangeable.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_ANNOUNCE_MSG
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string szAnnounceMsg;
	[MarshalAs(UnmanagedType.I4)]
	public int iDuringTime;
	[MarshalAs(UnmanagedType.I1)]
	public SByte iAnnounceType;
}
/// <summary>
/// Only the NPC count: 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_AROUND_DEL_NPC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCCnt;
}
/// <summary>
/// Only the player count: 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_AROUND_DEL_PC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPCCnt;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_AROUND_DEL_SHINY
{
	[MarshalAs(UnmanagedType.I4)]
	public int iShinyCnt;
}
/// <summary>
/// eTT and the count: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_AROUND_DEL_TRANSPORTATION
{
	[MarshalAs(UnmanagedType.I4)]
	public int eTT;
	[MarshalAs(UnmanagedType.I4)]
	public int iCnt;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_BOT_DEBUG_LOCATIONS
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCnt;
}
/// <summary>
/// The count, then the character ID: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_CHARACTER_ATTACK_CHARACTERs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iCharacterID;
}
/// <summary>
/// Four ints, 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_CHAR_TIME_BUFF_TIME_INFO
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTB_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTimeLeftMs;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_CHAR_TIME_BUFF_TIME_OUT
{
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}
/// <summary>
/// The same 12 bytes as TIME_OUT, but ordered buff ID, ID, eCT.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTB_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_ERROR
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_GM_PC_CHANGE_VALUE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSetValueType;
	[MarshalAs(UnmanagedType.I4)]
	public int iSetValue;
}
/// <summary>
/// The 8-byte UID and int ID (to 12), then 10 and 18 UTF-16 characters of names (20 and 36 bytes,
/// to 68), then seven ints: 96 bytes. These name fields declare 10 and 18 characters, against 9 and
/// 17 elsewhere.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_GM_REP_PC_LOCATION
{
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iTargetPC_UID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetPC_ID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string szTargetPC_FirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
	public string szTargetPC_LastName;
	[MarshalAs(UnmanagedType.I4)]
	public int iShardID;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapType;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapID;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_GM_REP_PC_SET_VALUE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSetValueType;
	[MarshalAs(UnmanagedType.I4)]
	public int iSetValue;
}
/// <summary>
/// Two arrays of five ints, marshalled as I4: 40 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_GM_REP_REWARD_RATE_SUCC
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.I4)]
	public int[] afRewardRate_Taros;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.I4)]
	public int[] afRewardRate_FusionMatter;
}
/// <summary>
/// An ID plus twelve ints: 52 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_DYE_STATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12, ArraySubType = UnmanagedType.I4)]
	public int[] aiDyeColors;
}
/// <summary>
/// The slot number, an inline sItemBase, then the player ID.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_EQUIP_CHANGE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iEquipSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase EquipSlotItem;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_EVENT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iEventID;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Empty: Marshal.SizeOf gives 1.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_EVENT2
{
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_EXIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
}
/// <summary>
/// bNanoDeactive (4) and the 8-byte sNPCBullet reach 12; the bullet byte is padded to 16; then the
/// target point and player ID: 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GRENADE_STYLE_FIRE
{
	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// The player ID, the bullet byte padded to 8, sNPCBullet to 16, then the count: 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GRENADE_STYLE_HIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GROUP_INVITE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iHostID;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GROUP_INVITE_REFUSE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}
/// <summary>
/// Player and NPC member counts: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GROUP_JOIN
{
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberPCCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberNPCCnt;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GROUP_JOIN_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberPCCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberNPCCnt;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GROUP_LEAVE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_LeaveMember;
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberPCCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberNPCCnt;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_GROUP_MEMBER_INFO
{
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberPCCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iMemberNPCCnt;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_INVEN_FULL_MSG
{
}
/// <summary>
/// Four ints for source and destination, then both sItemBase records inline.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_ITEM_MOVE_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int eFrom;
	[MarshalAs(UnmanagedType.I4)]
	public int eTo;
	[MarshalAs(UnmanagedType.I4)]
	public int iFromSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iToSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase FromSlotItem;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase ToSlotItem;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_ITEM_USE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int eST;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Eight ints reach 32: position, speed, velocity ordered X, Z, Y, and angle. The key byte is
/// padded to 36, then the ID, then the 8-byte server time at 40: 48 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_JUMP
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.I4)]
	public int iVX;
	[MarshalAs(UnmanagedType.I4)]
	public int iVZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iSvrTime;
}
/// <summary>
/// Seven ints reach 28, the key byte is padded to 32, then the player ID and the server time at 36:
/// 44 bytes. iVZ precedes iVY here, while the request orders them X, Y, Z.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_JUMPPAD
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iVX;
	[MarshalAs(UnmanagedType.I4)]
	public int iVZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iSvrTime;
}
/// <summary>
/// Six ints, the client time at 24, then speed, angle, player ID and the server time at 44: 52
/// bytes, carrying both times.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_LAUNCHER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iVX;
	[MarshalAs(UnmanagedType.I4)]
	public int iVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iVZ;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iSvrTime;
}
/// <summary>
/// 512 UTF-16 characters: 1024 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_MOTD_LOGIN
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string szSystemMsg;
}
/// <summary>
/// Position (12), the key byte padded to 16, then angle, speed and fVX, fVZ, fVY (to 36). The local
/// point follows (to 48), then five IDs (to 68), the ID and the server time at 72: 80 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_MOVE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.R4)]
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcX;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcY;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iPlatformID;
	[MarshalAs(UnmanagedType.I4)]
	public int iBeltID;
	[MarshalAs(UnmanagedType.I4)]
	public int iRopeID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlopeID;
	[MarshalAs(UnmanagedType.I4)]
	public int iT_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iSvrTime;
}
/// <summary>
/// Six ints, the platform ID, speed, three floats and the angle reach 48. The key byte is padded to
/// 52, followed by four IDs, the player ID and the time at 72: 80 bytes, the size of PC_MOVE in a
/// different order.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_MOVEPLATFORM
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcX;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcY;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iPlatformID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.R4)]
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iBeltID;
	[MarshalAs(UnmanagedType.I4)]
	public int iRopeID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlopeID;
	[MarshalAs(UnmanagedType.I4)]
	public int iT_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iSvrTime;
}
/// <summary>
/// Six ints, the transport ID, speed, three floats and the angle, then the key byte padded to 52,
/// the player ID and the time at 56: 64 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_MOVETRANSPORTATION
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcX;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcY;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iT_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.R4)]
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iSvrTime;
}
/// <summary>
/// Holds only sPCAppearanceData, inline.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_NEW
{
	[MarshalAs(UnmanagedType.Struct)]
	public sPCAppearanceData PCAppearanceData;
}
/// <summary>
/// Eight sQuickSlot records inline; SizeConst fixes the count.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_QUICK_SLOT_INFO
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
	public sQuickSlot[] aQuickSlot;
}
/// <summary>
/// sPCRegenDataForOtherPC inline: five ints, the state byte padded to 24 and the flag int, 28
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_REGEN
{
	[MarshalAs(UnmanagedType.Struct)]
	public sPCRegenDataForOtherPC PCRegenDataForOtherPC;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_RIDING
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int eRT;
}
/// <summary>
/// 4 bytes plus 8 of bullet, the bullet byte padded to 16, the start and target points, and the
/// player ID: 44 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_ROCKET_STYLE_FIRE
{
	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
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
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Same 20-byte shape as GRENADE_STYLE_HIT.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_PC_ROCKET_STYLE_HIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_CASHSHOP_PAGE
{
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_GM_ONLINE_LIST
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCnt;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ITEM_BOUND_INFO
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCnt;
}
/// <summary>
/// Ten sItemBase records inline.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ITEM_CHEST_CONTENT
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
	public sItemBase[] aChestDropItems;
}
/// <summary>
/// A single sbyte: 1 byte, so counts go up to 127.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ITEM_COLLECTION_INFO
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iItemCnt;
}
/// <summary>
/// The slot, then sItemBase.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ITEM_COLLECTION_REGISTER_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
}
/// <summary>
/// Same fields as REGISTER_SUCC.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ITEM_COLLECTION_UNREGISTER_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ITEM_DYE_INFO
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCnt;
}
/// <summary>
/// Only the count: 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_ITEM_LOCK_INFO
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCnt;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_MONSTERCARD_INFO
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCardCnt;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_MONSTERCARD_INSPECT_INFO
{
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_MONSTERCARD_UNLOCK_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCardID;
}
/// <summary>
/// 119 sItemBase records inline, then the int; SizeConst makes the marshaller read all 119 every
/// time.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_BANK_OPEN_SUCC
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 119)]
	public sItemBase[] aBank;
	[MarshalAs(UnmanagedType.I4)]
	public int iExtraBank;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_BUDDYLIST_INFO_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBuddyCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iListNum;
}
/// <summary>
/// The error code, then the 8-byte UID at 4: 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_BUDDY_WARP_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
}
/// <summary>
/// An int plus the shard byte, padded to 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_BUDDY_WARP_OTHER_SHARD_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iChannelNum;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iShardNum;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_BUDDY_WARP_STATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBlockBuddyWarp;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_CHANGE_LEVEL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_Level;
}
/// <summary>
/// A short level, 2 pad bytes, then fusion matter at 4: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_CHANGE_LEVEL_SUCC
{
	[MarshalAs(UnmanagedType.I2)]
	public short iLevel;
	[MarshalAs(UnmanagedType.I4)]
	public int iFusionMatter;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_CHANGE_MENTOR_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iMentorCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iFusionMatter;
	[MarshalAs(UnmanagedType.I4)]
	public int iMentor;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_CHANNEL_NUM
{
	[MarshalAs(UnmanagedType.I4)]
	public int iChannelNum;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// The slot, then sItemBase inline.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_DISASSEMBLE_ITEM_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNewItemSlot;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase sNewItem;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_DISMANTLE_ITEMS_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC
{
	/// <summary>
	/// Ten ints, 40 bytes, while aBrokenItem and aRewards hold four entries each.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.I4)]
	public int[] aiBrokenSlot;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public sItemBase[] aBrokenItem;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public sDismantleReward[] aRewards;
	[MarshalAs(UnmanagedType.I4)]
	public int iRewardCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
	[MarshalAs(UnmanagedType.I4)]
	public int iUpgradeFailed;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_DND_STATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iDoNotDisturb;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_EXIT_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iExitCode;
}
/// <summary>
/// The error code, the 8-byte UID at 4 and the flag byte at 12. The names start at 14, because
/// Unicode text needs 2-byte alignment, and run to 66, padded to 68.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_FIND_NAME_ACCEPT_BUDDY_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
	[MarshalAs(UnmanagedType.I8)]
	public long iPCUID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iNameCheckFlag;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
}
/// <summary>
/// The error code plus 18 and 34 bytes of names: 56 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
}
/// <summary>
/// The UID and flag byte, then names from 10 to 62, padded to 64.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_FIND_NAME_MAKE_BUDDY_SUCC
{
	[MarshalAs(UnmanagedType.I8)]
	public long iPCUID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iNameCheckFlag;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
}
/// <summary>
/// eIL, the slot, then sItemBase.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_GIVE_ITEM_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_GOTO_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
}
/// <summary>
/// The short skill ID padded to 4, the battery int, the short stamina padded to 12 and
/// bNanoDeactive come first. The 8-byte bullet sits at 16, the bullet byte is padded to 28, and the
/// target point follows: 40 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_GRENADE_STYLE_FIRE_SUCC
{
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoStamina;
	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_HIDE_EQUIP_STATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iHideFlags;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_INSPECT_STATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBlockInspect;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ITEM_COMBINATION_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// The flag, candy and slot, then sItemBase, then the stat slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ITEM_COMBINATION_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSuccessFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
	[MarshalAs(UnmanagedType.I4)]
	public int iNewItemSlot;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase sNewItem;
	[MarshalAs(UnmanagedType.I4)]
	public int iStatItemSlot;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ITEM_DELETE_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ITEM_ENCHANT_FAIL
{
}
/// <summary>
/// After the flag and candy come five pairs, each a slot int followed by its sItemBase.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ITEM_ENCHANT_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSuccessFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
	[MarshalAs(UnmanagedType.I4)]
	public int iEnchantItemSlot;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase sEnchantItem;
	[MarshalAs(UnmanagedType.I4)]
	public int iWeaponMaterialItemSlot;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase sWeaponMaterialItem;
	[MarshalAs(UnmanagedType.I4)]
	public int iDefenceMaterialItemSlot;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase sDefenceMaterialItem;
	[MarshalAs(UnmanagedType.I4)]
	public int iCashItemSlot1;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase sCashItem1;
	[MarshalAs(UnmanagedType.I4)]
	public int iCashItemSlot2;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase sCashItem2;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ITEM_USE_FAIL
{
}
/// <summary>
/// The slot, eIL, the remaining item, the count and eST.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ITEM_USE_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase RemainItem;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
	[MarshalAs(UnmanagedType.I4)]
	public int eST;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCID;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_NANO_CREATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_NANO_CREATE_FAIL
{
}
/// <summary>
/// The slot (4), then sNano (three shorts, to 10), the short level (to 12) and fusion matter: 16
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_NANO_CREATE_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iQuestItemSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sNano Nano;
	[MarshalAs(UnmanagedType.I2)]
	public short iPC_Level;
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_FusionMatter;
}
/// <summary>
/// Ten ints: 40 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_NEW_EMAIL
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.I4)]
	public int[] iNewEmailCnt;
}
/// <summary>
/// An inline style record, stats and fixed arrays: 12 equipment items, 3 nano slots, 42 nanos, 3
/// power items and 12 dye colours, each count fixed by SizeConst.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_PLAYER_INSPECT
{
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle PCStyle;
	[MarshalAs(UnmanagedType.I2)]
	public short iLevel;
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iFusionMatter;
	[MarshalAs(UnmanagedType.I4)]
	public int iGuide;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public sItemBase[] aEquip;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.I2)]
	public short[] aNanoSlots;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 42)]
	public sNano[] aNanoBank;
	[MarshalAs(UnmanagedType.I4)]
	public int iPointDamage;
	[MarshalAs(UnmanagedType.I4)]
	public int iGroupDamage;
	[MarshalAs(UnmanagedType.I4)]
	public int iDefense;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public sItemBase[] aNanoPowerItems;
	[MarshalAs(UnmanagedType.I4)]
	public int iHideEquip;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12, ArraySubType = UnmanagedType.I4)]
	public int[] aiDyeColors;
	[MarshalAs(UnmanagedType.I4)]
	public int iHealth;
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryN;
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;
}
/// <summary>
/// The 8-byte index, then the error code: 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_READ_EMAIL_FAIL
{
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iEmailIndex;
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// Ten items, the index, the cash and 128 UTF-16 characters (256 bytes) of text.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_READ_EMAIL_SUCC
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
	public sItemBase[] aItem;
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iEmailIndex;
	[MarshalAs(UnmanagedType.I4)]
	public int iCash;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szContent;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECUSTOMIZE_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// Seven ints: 28 bytes, the request's fields without the slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECUSTOMIZE_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iFaceStyle;
	[MarshalAs(UnmanagedType.I4)]
	public int iHairStyle;
	[MarshalAs(UnmanagedType.I4)]
	public int iHairColor;
	[MarshalAs(UnmanagedType.I4)]
	public int iEyeColor;
	[MarshalAs(UnmanagedType.I4)]
	public int iSkinColor;
	[MarshalAs(UnmanagedType.I4)]
	public int iHeight;
	[MarshalAs(UnmanagedType.I4)]
	public int iBody;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_SUCC
{
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// The 8-byte index and the slot: 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC
{
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iEmailIndex;
	[MarshalAs(UnmanagedType.I4)]
	public int iEmailItemSlot;
}
/// <summary>
/// 8 bytes. The page is an int here, but an sbyte in the success reply and in the request.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iPageNum;
}
/// <summary>
/// The page byte, then five sEmailInfo records inline.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iPageNum;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public sEmailInfo[] aEmailInfo;
}
/// <summary>
/// sPCRegenData is 36 bytes: four ints, the short slot, and three 6-byte sNano records reaching 36.
/// Two ints follow: 44 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_REGEN_SUCC
{
	[MarshalAs(UnmanagedType.Struct)]
	public sPCRegenData PCRegenData;
	[MarshalAs(UnmanagedType.I4)]
	public int bMoveLocation;
	[MarshalAs(UnmanagedType.I4)]
	public int iFusionMatter;
}
/// <summary>
/// A slot int, then two shorts with the ID before the type: 8 bytes. The request sends the type
/// before the ID, as ints.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_REGIST_QUICK_SLOT_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.I2)]
	public short iItemID;
	[MarshalAs(UnmanagedType.I2)]
	public short iItemType;
}
/// <summary>
/// eTT, the flag and ten ints: 48 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_REGIST_TRANSPORTATION_LOCATION_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int eTT;
	[MarshalAs(UnmanagedType.I4)]
	public int iWarpLocationFlag;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.I4)]
	public int[] aWyvernLocationFlag;
}
/// <summary>
/// 64 ints, then 8 longs: 256 + 64 = 320 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_REPEAT_QUEST_FLAG
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I4)]
	public int[] aRepeatPeriod;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.I8)]
	public long[] aRepeatQuestFlag;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_RIDING_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int eRT;
}
/// <summary>
/// The same head as GRENADE_STYLE_FIRE_SUCC up to the bullet byte at 24, then the start and target
/// points from 28: 52 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_ROCKET_STYLE_FIRE_SUCC
{
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoStamina;
	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;
	[MarshalAs(UnmanagedType.Struct)]
	public sNPCBullet Bullet;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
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
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_SEND_EMAIL_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}
/// <summary>
/// Four sEmailItemInfoFromCL records, then the candy total.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_SEND_EMAIL_SUCC
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public sEmailItemInfoFromCL[] aItem;
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
}
/// <summary>
/// An int and two sbytes make 6 bytes, padded to 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_SPECIAL_STATE_SWITCH_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSpecialState;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iReqSpecialStateFlag;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_TASK_END_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_TASK_END_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_TASK_START_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_TASK_START_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_PC_TASK_STOP_SUCC2
{
}
