using System;
using System.Runtime.InteropServices;

/// <summary>
/// Empty placeholder class.
/// </summary>
public class cn_struct_withclient
{
}

// Data records shared by the packets of cn_protocol_*.cs. Sizes follow the declared packets
// that embed them: sP_LS2CL_REP_CHAR_INFO (296) and sP_LS2CL_REP_CHAR_CREATE_SUCC (108) give
// sPCStyle 84 bytes, sPCStyle2 3 bytes and sOnItem 14 bytes.

/// <summary>
/// A character's look and name: 8 (UID) + 1 + 1 pad + 18 + 34 (names) + 3 + 1 pad + 8 (colours)
/// + 3 + 1 pad + 4 (class) = 84.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCStyle
{
	[MarshalAs(UnmanagedType.I8)]
	public long iPC_UID;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iNameCheck;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iGender;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iFaceStyle;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iHairStyle;
	/// <summary>
	/// Packed 0xRRGGBB.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iHairColor;
	/// <summary>
	/// Packed 0xRRGGBB.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iEyeColor;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSkinColor;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iHeight;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iBody;
	[MarshalAs(UnmanagedType.I4)]
	public int iClass;
}

/// <summary>
/// Progress flags of a character: 0 means the step (appearance, tutorial, pay zone) is not done.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCStyle2
{
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iAppearanceFlag;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iTutorialFlag;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iPayzoneFlag;
}

/// <summary>
/// Item IDs worn by a new character, one short per slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sOnItem
{
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipHandID;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipUBID;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipLBID;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipFootID;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipHeadID;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipFaceID;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipBackID;
}

/// <summary>
/// The creation screen's list positions of the worn items and the face and hair styles.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sOnItem_Index
{
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipUBID_index;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipLBID_index;
	[MarshalAs(UnmanagedType.I2)]
	public short iEquipFootID_index;
	[MarshalAs(UnmanagedType.I2)]
	public short iFaceStyle;
	[MarshalAs(UnmanagedType.I2)]
	public short iHairStyle;
}

/// <summary>
/// One nano of the nano bank.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sNano
{
	[MarshalAs(UnmanagedType.I2)]
	public short iID;
	[MarshalAs(UnmanagedType.I2)]
	public short iSkillID;
	[MarshalAs(UnmanagedType.I2)]
	public short iStamina;
}

/// <summary>
/// The active nano as the movement code passes it around.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sNanoInfo
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNanoID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNanoSkillID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNanoStamina;
}

/// <summary>
/// Everything the server sends about the own character on entering the world.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCLoadData2CL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iUserLevel;
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle PCStyle;
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle2 PCStyle2;
	[MarshalAs(UnmanagedType.I2)]
	public short iLevel;
	[MarshalAs(UnmanagedType.I2)]
	public short iMentor;
	[MarshalAs(UnmanagedType.I2)]
	public short iMentorCount;
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryN;
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
	[MarshalAs(UnmanagedType.I4)]
	public int iFusionMatter;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSpecialState;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public sItemBase[] aEquip;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
	public sItemBase[] aInven;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
	public sItemBase[] aQInven;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 42)]
	public sNano[] aNanoBank;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.I2)]
	public short[] aNanoSlots;
	[MarshalAs(UnmanagedType.I2)]
	public short iActiveNanoSlotNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int eCSTB___Add;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
	public sRunningQuest[] aRunningQuest;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.I8)]
	public long[] aQuestFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int iWarpLocationFlag;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.I8)]
	public long[] aWyvernLocationFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int iBuddyWarpTime;
	[MarshalAs(UnmanagedType.I4)]
	public int iFatigue;
	[MarshalAs(UnmanagedType.I4)]
	public int iFatigue_Level;
	[MarshalAs(UnmanagedType.I8)]
	public long iFirstUseFlag1;
	[MarshalAs(UnmanagedType.I8)]
	public long iFirstUseFlag2;
}

/// <summary>
/// How another player looks and where it stands, sent when it comes into view.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCAppearanceData
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle PCStyle;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iPCState;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSpecialState;
	[MarshalAs(UnmanagedType.I2)]
	public short iLv;
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public sItemBase[] ItemEquip;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.I4)]
	public int[] aiEnchantLevels;
}

/// <summary>
/// An NPC as it comes into view.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sNPCAppearanceData
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPCType;
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I4)]
	public int iAngle;
	[MarshalAs(UnmanagedType.I4)]
	public int iBarkerType;
	[MarshalAs(UnmanagedType.R4)]
	public float fCustomScale;
	[MarshalAs(UnmanagedType.I4)]
	public int iCustomMaxHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iCustomLevel;
}

/// <summary>
/// An item offered in a trade window, with the inventory slot it came from.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sItemTrade
{
	[MarshalAs(UnmanagedType.I2)]
	public short iType;
	[MarshalAs(UnmanagedType.I2)]
	public short iID;
	[MarshalAs(UnmanagedType.I4)]
	public int iOpt;
	[MarshalAs(UnmanagedType.I4)]
	public int iInvenNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
}

/// <summary>
/// An item of a vendor's table.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sItemVendor
{
	[MarshalAs(UnmanagedType.I4)]
	public int iVendorID;
	[MarshalAs(UnmanagedType.R4)]
	public float fBuyCost;
	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase item;
	[MarshalAs(UnmanagedType.I4)]
	public int iSortNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sMonsterCardState
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCardID;
	[MarshalAs(UnmanagedType.I4)]
	public int iKills;
	[MarshalAs(UnmanagedType.I4)]
	public int iUnlocked;
}

/// <summary>
/// A locked inventory slot, as listed after sP_FE2CL_REP_ITEM_LOCK_INFO.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sLockSlot
{
	[MarshalAs(UnmanagedType.I4)]
	public int iSlotNum;
}

/// <summary>
/// A player member of a group, listed after the group packets.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCGroupMemberInfo
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.Struct)]
	public sPCStyle PCStyle;
	[MarshalAs(UnmanagedType.I2)]
	public short iLevel;
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iMaxHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iMapNum;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.U8)]
	public ulong iPCUID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
	public string szFirstName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
	public string szLastName;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iNameCheck;
	[MarshalAs(UnmanagedType.I4)]
	public int iLv;
	[MarshalAs(UnmanagedType.Struct)]
	public sNano Nano;
	[MarshalAs(UnmanagedType.I4)]
	public int bNano;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}

/// <summary>
/// An NPC member of a group (an escort), listed after the player members.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sNPCGroupMemberInfo
{
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iNPC_Type;
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iMaxHP;
}

/// <summary>
/// The bullet an NPC fires.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sNPCBullet
{
	[MarshalAs(UnmanagedType.I4)]
	public int eAT;
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
}

/// <summary>
/// A player's bullet as the warhead hit handlers get it: eAT 2 a skill (iID in the skill table),
/// else an item.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCBullet
{
	[MarshalAs(UnmanagedType.I4)]
	public int eAT;
	[MarshalAs(UnmanagedType.I4)]
	public int iID;
	[MarshalAs(UnmanagedType.I4)]
	public int bCharged;
}

/// <summary>
/// The own character after a regeneration: position, HP and its nanos' stamina.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCRegenData
{
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I2)]
	public short iActiveNanoSlotNum;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public sNano[] Nanos;
}

/// <summary>
/// Another player after a regeneration.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sPCRegenDataForOtherPC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iPC_ID;
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
	[MarshalAs(UnmanagedType.I4)]
	public int iX;
	[MarshalAs(UnmanagedType.I4)]
	public int iY;
	[MarshalAs(UnmanagedType.I4)]
	public int iZ;
	[MarshalAs(UnmanagedType.I1)]
	public sbyte iSpecialState;
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}
