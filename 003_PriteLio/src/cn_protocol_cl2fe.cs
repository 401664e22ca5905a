/*
 * Declares the marshalling layouts of client-to-game-server request packets. Every struct uses
 * sequential layout with Pack = 4 and Unicode strings, so Marshal.SizeOf gives its byte size.
 * Senders such as the warhead and zipline code write a struct at the start of a packet buffer and
 * append any per-target values after it. Fields are aligned to the smaller of their size and 4
 * bytes: a byte followed by an int leaves 3 pad bytes, and an 8-byte integer needs only 4-byte
 * alignment. ByValTStr fields take SizeConst UTF-16 characters of two bytes each.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Has no members; the enum and structs below carry the content.
/// </summary>
public class cn_protocol_cl2fe
{
}

/// <summary>
/// Client to game (FE) server packet types, 0x13000000 + n (values in cn_protocol_define_withclient.cs).
/// </summary>
public enum P_CL2FE : uint
{
	REP_LIVE_CHECK = 0x13000075,
	REQ_PC_ENTER = 0x13000001,
	REQ_PC_LOADING_COMPLETE = 0x1300008D,
}

// Field sets are what the senders set; types and array sizes follow the same-named fields of the
// declared packets, else the casts the senders use.

/// <summary>
/// Enters the game server with the key the login server handed out in SHARD_SELECT_SUCC.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ENTER
{
	/// <summary>
	/// 33 UTF-16 characters take 66 bytes, so iTempValue starts at 68 after two pad bytes. The
	/// 8-byte key then sits at 72 under Pack = 4, giving 80 bytes in all.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
	public string szID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTempValue;
	[MarshalAs(UnmanagedType.I8)]
	public long iEnterSerialKey;
}

/// <summary>
/// A single int, so Marshal.SizeOf gives 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_LOADING_COMPLETE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Declares no fields; Marshal.SizeOf still returns 1 for an empty struct, so sizing a buffer by it
/// gives one byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_ITEM_USE2
{
}
/// <summary>
/// Empty like ITEM_USE2, so 1 byte by Marshal.SizeOf.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_ITEM_USE3
{
}
/// <summary>
/// 4 bytes: one card ID.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_MONSTERCARD_UNLOCK
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCardID;
}
/// <summary>
/// Only a short, so 2 bytes, since the struct's alignment is that of its largest field.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NANO_ACTIVE
{
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoSlotNum;
}
/// <summary>
/// Two shorts pack into 4 bytes with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NANO_EQUIP
{
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoID;
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoSlotNum;
}
/// <summary>
/// A 1-byte bullet ID, 3 pad bytes, then four ints: 20 bytes. The warhead code writes its target
/// IDs straight after these 20 bytes, one int each.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NANO_SKILL_USE
{
	/// <summary>
	/// Holds the warhead's container slot cast to sbyte, which fits only values from -128 to 127.
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
	/// <summary>
	/// The warhead code puts either the hit x coordinate or, for a single target, that target's ID
	/// here.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iArg1;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg2;
	[MarshalAs(UnmanagedType.I4)]
	public int iArg3;
}
/// <summary>
/// 2 + 2 + 40 bytes: SizeConst 10 fixes the array at ten 4-byte ints, so the struct is 44 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NANO_TUNE
{
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoID;
	[MarshalAs(UnmanagedType.I2)]
	public short iTuneID;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.I4)]
	public int[] aiNeedItemSlotNum;
}
/// <summary>
/// 2 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NANO_UNEQUIP
{
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoSlotNum;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NPC_GROUP_SUMMON
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCGroupType;
}
/// <summary>
/// Two ints, 8 bytes; the flag goes as a full int on the wire.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NPC_INTERACTION
{
	[MarshalAs(UnmanagedType.I4)]
	public int bFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
}
/// <summary>
/// 8 bytes: NPC type and count.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NPC_SUMMON
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCType;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCCnt;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_NPC_UNSUMMON
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
}
/// <summary>
/// Declares only the target count: 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ATTACK_CHARs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}
/// <summary>
/// Declares only the NPC count: 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ATTACK_NPCs
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCCnt;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_AVATAR_EMOTES_CHAT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iEmoteCode;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
}
/// <summary>
/// 8 bytes: player and NPC IDs.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_BANK_OPEN
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
}
/// <summary>
/// The 8-byte time at 0 and six ints take it to 32. The key byte plus 3 pad bytes reach 36, then
/// six 4-byte fields follow: 60 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_BELT
{
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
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
	/// <summary>
	/// A lone byte between ints, so the following iAngle lands at offset 36 rather than 33.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iBeltID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.R4)]
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
}
/// <summary>
/// An 8-byte UID then an int: 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_BUDDY_WARP
{
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
}
/// <summary>
/// 2 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_CHANGE_MENTOR
{
	[MarshalAs(UnmanagedType.I2)]
	public short iMentor;
}
/// <summary>
/// Empty: 1 byte by Marshal.SizeOf.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_CHANNEL_NUM
{
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_COMBAT_BEGIN
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Same 4-byte layout as COMBAT_BEGIN.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_COMBAT_END
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Five 8-byte indices, 40 bytes; SizeConst fixes the count at five.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_DELETE_EMAIL
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.I8)]
	public long[] iEmailIndexArray;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM
{
	[MarshalAs(UnmanagedType.I4)]
	public int iItemSlot;
}
/// <summary>
/// Two arrays of four ints, slots first and then counts: 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_DISMANTLE_ITEMS
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
	public int[] aiItemSlot;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
	public int[] aiItemCount;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_EMAIL_UPDATE_CHECK
{
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_EXIT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
}
/// <summary>
/// The 8-byte UID, 18 bytes of first name, 34 of last name and the flag byte make 61, padded to 64.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_FIND_NAME_ACCEPT_BUDDY
{
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
	/// <summary>
	/// ByValTStr with the Unicode charset: 9 characters take 18 bytes, the terminating null
	/// included.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
	[MarshalAs(UnmanagedType.I1)]
	public SByte iAcceptFlag;
}
/// <summary>
/// 18 + 34 bytes of names: 52 bytes, with no padding needed.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_FIND_NAME_MAKE_BUDDY
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
}
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET
{
	[MarshalAs(UnmanagedType.I4)]
	public int iFlagCode;
}
/// <summary>
/// Embeds sItemBase inline through UnmanagedType.Struct, so the item's bytes sit between iSlotNum
/// and iTimeLeft.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GIVE_ITEM
{
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
	[MarshalAs(UnmanagedType.I4)]
	public int iTimeLeft;
}
/// <summary>
/// 2 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GIVE_NANO
{
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoID;
}
/// <summary>
/// The short is followed by 2 pad bytes so the skill ID sits at 4: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GIVE_NANO_SKILL
{
	[MarshalAs(UnmanagedType.I2)]
	public short iNanoID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNanoSkillID;
}
/// <summary>
/// Four ints, 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GOTO
{
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
}
/// <summary>
/// A short skill ID, 2 pad bytes, then the three target ints: 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GRENADE_STYLE_FIRE
{
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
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
public struct sP_CL2FE_REQ_PC_GROUP_INVITE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GROUP_INVITE_REFUSE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GROUP_JOIN
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_GROUP_LEAVE
{
}
/// <summary>
/// Four slot ints, 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ITEM_COMBINATION
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCostumeItemSlot;
	[MarshalAs(UnmanagedType.I4)]
	public int iStatItemSlot;
	[MarshalAs(UnmanagedType.I4)]
	public int iCashItemSlot1;
	[MarshalAs(UnmanagedType.I4)]
	public int iCashItemSlot2;
}
/// <summary>
/// Slot number before eIL: 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ITEM_DELETE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;
}
/// <summary>
/// Five slot ints, 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ITEM_ENCHANT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iEnchantItemSlot;
	[MarshalAs(UnmanagedType.I4)]
	public int iWeaponMaterialItemSlot;
	[MarshalAs(UnmanagedType.I4)]
	public int iDefenceMaterialItemSlot;
	[MarshalAs(UnmanagedType.I4)]
	public int iCashItemSlot1;
	[MarshalAs(UnmanagedType.I4)]
	public int iCashItemSlot2;
}
/// <summary>
/// Six ints (24), the key byte plus 3 pad bytes (to 28), the angle, the 8-byte time at 32 and the
/// speed at 40: 44 bytes. The velocities here are ints, whereas the move packets use floats.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_JUMP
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
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
}
/// <summary>
/// The key byte after iAngle pads to 8, so iX starts at 8; six ints then give 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_JUMPPAD
{
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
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
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_KILL_QUEST_NPCs
{
}
/// <summary>
/// Six ints and the speed reach 28. The 8-byte time sits at 28 with only 4-byte alignment, and the
/// angle at 36: 40 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_LAUNCHER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iVX;
	[MarshalAs(UnmanagedType.I4)]
	public int iVY;
	[MarshalAs(UnmanagedType.I4)]
	public int iVZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_MISSION_COMPLETE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iMissionNum;
}
/// <summary>
/// Six ints, three floats, the angle and the speed fill 44 bytes. The time occupies 44..52 and the
/// key byte 52, padded to 56.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_MOVE
{
	[MarshalAs(UnmanagedType.I4)]
	public int magnitude;
	[MarshalAs(UnmanagedType.I4)]
	public int z;
	[MarshalAs(UnmanagedType.I4)]
	public int x;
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
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
}
/// <summary>
/// Same 60-byte shape as the belt packet, with the platform ID at 40 and the speed moved to 56,
/// after the velocity floats.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_MOVEPLATFORM
{
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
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
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iPlatformID;
	[MarshalAs(UnmanagedType.R4)]
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
}
/// <summary>
/// Same 60-byte layout as MOVEPLATFORM, with iT_ID in place of the platform ID.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_MOVETRANSPORTATION
{
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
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
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iT_ID;
	[MarshalAs(UnmanagedType.R4)]
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_PLAYER_INSPECT
{
	[MarshalAs(UnmanagedType.I4)]
	public int reqCharacterID;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_READ_EMAIL
{
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iEmailIndex;
}
/// <summary>
/// The slot and seven look values, all ints: 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_RECUSTOMIZE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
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
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_RECV_EMAIL_CANDY
{
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iEmailIndex;
}
/// <summary>
/// 8 + 4 + 4 = 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM
{
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iEmailIndex;
	[MarshalAs(UnmanagedType.I4)]
	public int iEmailItemSlot;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL
{
	[MarshalAs(UnmanagedType.I8)]
	public Int64 iEmailIndex;
}
/// <summary>
/// A single sbyte: 1 byte, so page numbers range from -128 to 127.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iPageNum;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_REGEN
{
	[MarshalAs(UnmanagedType.I4)]
	public int iRegenType;
	[MarshalAs(UnmanagedType.I4)]
	public int iIndex;
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;
}
/// <summary>
/// 12 bytes. The item type and ID go as ints here, while the success reply declares them as shorts.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_REGIST_QUICK_SLOT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iItemType;
	[MarshalAs(UnmanagedType.I4)]
	public int iItemID;
}
/// <summary>
/// A short skill ID, 2 pad bytes, the start point and the target point: 28 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ROCKET_STYLE_FIRE
{
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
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
/// A 1-byte bullet ID, 3 pad bytes, the hit point and the count: 20 bytes. The warhead code follows
/// it with 8 bytes per target: an ID and a type value.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT
{
	/// <summary>
	/// The warhead's slot index, as in NANO_SKILL_USE.
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBulletID;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	/// <summary>
	/// The warhead code counts the objects in the effect area, plus the avatars there when player
	/// attacks are allowed.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCnt;
}
/// <summary>
/// The 8-byte time, position, three velocity floats, angle and speed (to 40), then the key byte
/// padded to 44 and the rope ID: 48 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ROPE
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
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	[MarshalAs(UnmanagedType.U1)]
	public byte cKeyValue;
	[MarshalAs(UnmanagedType.I4)]
	public int iRopeID;
}
/// <summary>
/// The recipient UID and cash take 12 bytes. Four sEmailItemInfoFromCL records follow inline, then
/// 32 and 128 UTF-16 characters of subject and content (64 and 256 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SEND_EMAIL
{
	[MarshalAs(UnmanagedType.I8)]
	public long iTo_PCUID;
	[MarshalAs(UnmanagedType.I4)]
	public int iCash;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public sEmailItemInfoFromCL[] aItem;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string szSubject;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szContent;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SET_BUDDY_WARP
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBlockBuddyWarp;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SET_DND
{
	[MarshalAs(UnmanagedType.I4)]
	public int iDoNotDisturb;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SET_HIDE_EQUIP
{
	[MarshalAs(UnmanagedType.I4)]
	public int iEquipSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iHide;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SET_INSPECT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBlockInspect;
}
/// <summary>
/// A slot int, then the short skill ID padded to 8, then ten ints: 48 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SKILL_USE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSkillSlotNum;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iMoveFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int iMainTargetType;
	[MarshalAs(UnmanagedType.I4)]
	public int iMainTargetID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTargetCount;
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iFromX;
	[MarshalAs(UnmanagedType.I4)]
	public int iFromY;
	[MarshalAs(UnmanagedType.I4)]
	public int iFromZ;
}
/// <summary>
/// Four ints, the key byte padded to 20, then angle, speed and velocities: 40 bytes. Field order
/// fixes the wire order, so fVZ precedes fVY here.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SLOPE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlopeID;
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
}
/// <summary>
/// An int plus one sbyte, padded to 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_SPECIAL_STATE_SWITCH
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I1)]
	public SByte iSpecialStateFlag;
}
/// <summary>
/// Three ints and the 8-byte time at 12: 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_STOP
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.U8)]
	public UInt64 iCliTime;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TASK_COMPLETE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
}
/// <summary>
/// Three ints and two sbytes make 14 bytes, padded to 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TASK_END
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iEscortNPC_ID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBox1Choice;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBox2Choice;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TASK_START
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TASK_STOP
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TIME_TO_GO_WARP
{
}
/// <summary>
/// Three IDs and the amount: 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_CONFIRM
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
}
/// <summary>
/// Same 12-byte layout as TRADE_CONFIRM.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
}
/// <summary>
/// Three IDs (12), the emote code (16), 128 UTF-16 characters of chat (256 bytes) and the use flag:
/// 276 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
	[MarshalAs(UnmanagedType.I4)]
	public int iEmoteCode;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;
	[MarshalAs(UnmanagedType.I4)]
	public int iFreeChatUse;
}
/// <summary>
/// sItemTrade is 16 bytes (two shorts and three ints), placed inline between iID_To and
/// iID_Request: 28 bytes in all.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemTrade Item;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
}
/// <summary>
/// The same 28 bytes as ITEM_REGISTER, but the item comes after iID_Request, so the two layouts are
/// not interchangeable.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemTrade Item;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_OFFER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL2
{
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL4
{
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;
}
/// <summary>
/// Four ints, 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_TRANSPORT_WARP
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTransport_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcX;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcY;
	[MarshalAs(UnmanagedType.I4)]
	public int iLcZ;
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VEHICLE_OFF
{
}
/// <summary>
/// Empty: 1 byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VEHICLE_ON
{
}
/// <summary>
/// Two ints and the list sbyte, then sItemBase inline.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VENDOR_BATTERY_BUY
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iVendorID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iListID;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
}
/// <summary>
/// The inventory slot comes first and the list ID last, the reverse of BATTERY_BUY's order.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VENDOR_ITEM_BUY
{
	[MarshalAs(UnmanagedType.I4)]
	public int iInvenSlotNum;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iVendorID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iListID;
}
/// <summary>
/// Vendor fields first, then the item, then the inventory slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VENDOR_ITEM_RESTORE_BUY
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iVendorID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iListID;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
	[MarshalAs(UnmanagedType.I4)]
	public int iInvenSlotNum;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VENDOR_ITEM_SELL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iInvenSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iItemCnt;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VENDOR_START
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iVendorID;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_VENDOR_TABLE_UPDATE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iVendorID;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_WARP_CHANNEL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iChannelNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iWarpType;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_WARP_TO_PC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
}
/// <summary>
/// Six ints, 24 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_WARP_USE_NPC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iWarpID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int eIL1;
	[MarshalAs(UnmanagedType.I4)]
	public int eIL2;
	[MarshalAs(UnmanagedType.I4)]
	public int iItemSlot1;
	[MarshalAs(UnmanagedType.I4)]
	public int iItemSlot2;
}
/// <summary>
/// Four ints, 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_WARP_USE_TRANSPORTATION
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iTransporationID;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int eIL;
}
/// <summary>
/// The start point (12), five floats (to 32), the angle and roll max (to 40), the roll byte padded
/// to 44, then speed, bDown and position: 64 bytes. This is the size the zipline code passes from
/// Marshal.SizeOf.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PC_ZIPLINE
{
	/// <summary>
	/// The zipline code fills these from the line's start through ClientToServer, so they are
	/// hundredths with y and z swapped.
	/// </summary>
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
	public float fVX;
	[MarshalAs(UnmanagedType.R4)]
	public float fVY;
	[MarshalAs(UnmanagedType.R4)]
	public float fVZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iRollMax;
	/// <summary>
	/// cnZipline always sends 0 here and 30 in iRollMax.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public byte iRoll;
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;
	/// <summary>
	/// cnZipline sends 1 here only when the player jumps off.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int bDown;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PVP_INVITE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_PVP_INVITE_ANSWER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
	[MarshalAs(UnmanagedType.I4)]
	public int bAccept;
}
/// <summary>
/// 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_RANKING_PAGE
{
	[MarshalAs(UnmanagedType.I4)]
	public int reqCategory;
	[MarshalAs(UnmanagedType.I4)]
	public int reqPageNum;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_RANKING_PLAYER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPlayerID;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_REGIST_RXCOM
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCID;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_REGIST_TRANSPORTATION_LOCATION
{
	[MarshalAs(UnmanagedType.I4)]
	public int iLocationID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int eTT;
}
/// <summary>
/// An 8-byte UID and the slot byte, padded to 12.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_REMOVE_BUDDY
{
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBuddySlot;
}
/// <summary>
/// An int ID, then the 8-byte UID at 4, which Pack = 4 allows: 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_REQUEST_MAKE_BUDDY
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBuddyID;
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
}
/// <summary>
/// 128 UTF-16 characters: 256 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;
}
/// <summary>
/// Same 256-byte layout as the free-chat packet; its field is also named szFreeChat.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SEND_ALL_GROUP_MENUCHAT_MESSAGE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;
}
/// <summary>
/// 256 bytes of text, the 8-byte UID at 256 and the slot byte at 264, padded to 268.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBuddySlot;
}
/// <summary>
/// Same 268-byte layout as the buddy free-chat packet.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SEND_BUDDY_MENUCHAT_MESSAGE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBuddySlot;
}
/// <summary>
/// 256 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;
}
/// <summary>
/// 256 bytes of text, then the emote code: 260 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SEND_MENUCHAT_MESSAGE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;
	[MarshalAs(UnmanagedType.I4)]
	public int iEmoteCode;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SET_BUDDY_BLOCK
{
	[MarshalAs(UnmanagedType.I8)]
	public long iBuddyPCUID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBuddySlot;
}
/// <summary>
/// 12 bytes: ID then UID.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SET_PC_BLOCK
{
	[MarshalAs(UnmanagedType.I4)]
	public int iBlock_ID;
	[MarshalAs(UnmanagedType.I8)]
	public long iBlock_PCUID;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SHINY_PICKUP
{
	[MarshalAs(UnmanagedType.I4)]
	public int iShinyID;
}
/// <summary>
/// 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_SHINY_SUMMON
{
	[MarshalAs(UnmanagedType.I4)]
	public int iShinyType;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
}
/// <summary>
/// 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_STREETSTALL_PRICE_HINT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iItemType;
	[MarshalAs(UnmanagedType.I4)]
	public int iItemID;
	[MarshalAs(UnmanagedType.I4)]
	public int iEnchant;
}
/// <summary>
/// 32 UTF-16 characters: 64 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_STREETSTALL_SET_TITLE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string szTitle;
}
/// <summary>
/// 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_WARP_USE_RECALL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iGroupMemberID;
}
