/*
 * Defines fixed binary layouts for small records that carry numbers, flags, names and embedded
 * item or nano structs. Every struct is sequential with Unicode strings, and the attributes give
 * the runtime marshaller the packing, the width of each field and, for most, a total byte size, so
 * a record can be copied between a struct and unmanaged memory without parsing each field. Fields
 * are laid out in declaration order, so reordering, resizing or inserting one shifts every later
 * offset and changes the binary format. Where the declared Size is larger than the fields need,
 * the marshaller fills the tail with pad bytes that carry no value.
 */
using System.Runtime.InteropServices;
using System;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sPC_Nano
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    /// <summary>
    /// sNano is embedded inline rather than held by reference, so its own marshalled layout decides
    /// where the trailing short lands.
    /// </summary>
    [MarshalAs(UnmanagedType.Struct)]
    public sNano Nano;
    [MarshalAs(UnmanagedType.I2)]
    public short iActiveNanoSlotNum;
}

/// <summary>
/// Worked size: three ints give 12 bytes and the short adds 2 for 14, and the declared Size of 16
/// leaves two trailing pad bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sPC_NanoSlots
{
    /// <summary>
    /// ByValArray with SizeConst = 3 stores the three ints inline at offsets 0, 4 and 8 rather than
    /// as a pointer, so the short that follows sits at offset 12.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public int[] aNanoSlots;
    [MarshalAs(UnmanagedType.I2)]
    public short iActiveNanoSlotNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_DOT_DAMAGE_ONOFF
{
    [MarshalAs(UnmanagedType.I4)]
    public int iFlag;
}

/// <summary>
/// This has the same layout as the damage toggle above, a single four-byte int flag, so only the
/// type tells the two apart.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_DOT_HEAL_ONOFF
{
    [MarshalAs(UnmanagedType.I4)]
    public int iFlag;
}

/// <summary>
/// Worked size: three ints take 12 bytes, the 10-char and 18-char Unicode names add 20 and 36 for
/// 68, and the Int64 adds 8, giving the declared 76.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 76)]
public struct sP_CL2FE_GM_REQ_KICK_PLAYER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int eTargetSearchBy;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetPC_ID;
    /// <summary>
    /// ByValTStr with CharSet.Unicode reserves SizeConst UTF-16 characters inline, here 20 bytes,
    /// and one character goes to the null terminator, so a longer name is cut short when
    /// marshalled.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public string szTargetPC_FirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
    public string szTargetPC_LastName;
    /// <summary>
    /// The Int64 starts at offset 68, and because Pack = 4 only asks for four-byte alignment, no
    /// padding comes before it.
    /// </summary>
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iTargetPC_UID;
};

/// <summary>
/// The two one-byte fields sit at offsets 0 and 1, then two pad bytes align the int to offset 4,
/// and the 512-char message fills 1024 bytes from offset 8, for the declared 1032.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 1032)]
public struct sP_CL2FE_GM_REQ_PC_ANNOUNCE
{
    [MarshalAs(UnmanagedType.I1)]
    public SByte iAreaType;
    [MarshalAs(UnmanagedType.I1)]
    public SByte iAnnounceType;
    [MarshalAs(UnmanagedType.I4)]
    public int iDuringTime;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
    public string szAnnounceMsg;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 72)]
public struct sP_CL2FE_GM_REQ_PC_LOCATION
{
    [MarshalAs(UnmanagedType.I4)]
    public int eTargetSearchBy;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public string szTargetPC_FirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
    public string szTargetPC_LastName;
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iTargetPC_UID;
}

/// <summary>
/// Pack = 2 here: after the one-byte type, one pad byte aligns the 512-char message to offset 2, so
/// 2 + 1024 gives the declared 1026.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 2, Size = 1026)]
public struct sP_CL2FE_GM_REQ_PC_MOTD_REGISTER
{
    [MarshalAs(UnmanagedType.I1)]
    public SByte iType;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
    public string szSystemMsg;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_CL2FE_GM_REQ_PC_SET_VALUE
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iSetValueType;
    [MarshalAs(UnmanagedType.I4)]
    public int iSetValue;
}

/// <summary>
/// An int plus one signed byte makes five bytes, and the declared Size pads the record to eight.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_CL2FE_GM_REQ_PC_SPECIAL_STATE_SWITCH
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I1)]
    public SByte iSpecialStateFlag;
}

/// <summary>
/// Four ints at offsets 0, 4, 8 and 12 fill the 16 bytes exactly, with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_CL2FE_GM_REQ_REWARD_RATE
{
    [MarshalAs(UnmanagedType.I4)]
    public int iGetSet;
    [MarshalAs(UnmanagedType.I4)]
    public int iRewardType;
    [MarshalAs(UnmanagedType.I4)]
    public int iRewardRateIndex;
    [MarshalAs(UnmanagedType.I4)]
    public int iSetRateValue;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_CL2FE_GM_REQ_SET_PC_SKILL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSkillSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iSkillID;
}

/// <summary>
/// Worked size: two ints (8), the two names (20 + 36) and the Int64 make 72, the on/off int brings
/// it to 76, and the trailing byte makes 77, which pads up to the declared 80.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 80)]
public struct sP_CL2FE_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF
{
    [MarshalAs(UnmanagedType.I4)]
    public int eTargetSearchBy;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public string szTargetPC_FirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
    public string szTargetPC_LastName;
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iTargetPC_UID;
    [MarshalAs(UnmanagedType.I4)]
    public int iONOFF;
    [MarshalAs(UnmanagedType.I1)]
    public SByte iSpecialStateFlag;
}

/// <summary>
/// Worked size: iPC_ID takes 4 bytes and the target block (search mode, id, two names, UID) takes
/// 72, reaching 76. The six destination ints add 24 for 100, and the goal block repeats the 72-byte
/// target layout, giving the declared 172.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 172)]
public struct sP_CL2FE_GM_REQ_TARGET_PC_TELEPORT
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int eTargetPCSearchBy;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public string szTargetPC_FirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
    public string szTargetPC_LastName;
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iTargetPC_UID;
    [MarshalAs(UnmanagedType.I4)]
    public int eTeleportType;
    [MarshalAs(UnmanagedType.I4)]
    public int iToMapType;
    [MarshalAs(UnmanagedType.I4)]
    public int iToMap;
    [MarshalAs(UnmanagedType.I4)]
    public int iToX;
    [MarshalAs(UnmanagedType.I4)]
    public int iToY;
    [MarshalAs(UnmanagedType.I4)]
    public int iToZ;
    /// <summary>
    /// The goal fields repeat the target search layout in the same order, starting at offset 100
    /// and ending at 172.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public int eGoalPCSearchBy;
    [MarshalAs(UnmanagedType.I4)]
    public int iGoalPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public string szGoalPC_FirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
    public string szGoalPC_LastName;
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iGoalPC_UID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_PC_STREETSTALL_REQ_CANCEL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
}

/// <summary>
/// The three ints fill the 12 bytes in declaration order with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_CL2FE_PC_STREETSTALL_REQ_ITEM_BUY
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iEmptyInvenSlotNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_PC_STREETSTALL_REQ_ITEM_LIST
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallPC_ID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_PC_STREETSTALL_REQ_READY
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallItemInvenSlotNum;
}

/// <summary>
/// Item is embedded inline from offset 8, so the offset of iPrice depends on the marshalled size of
/// sItemBase.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 24)]
public struct sP_CL2FE_PC_STREETSTALL_REQ_REGIST_ITEM
{
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemInvenSlotNum;
    [MarshalAs(UnmanagedType.Struct)]
    public sItemBase Item;
    [MarshalAs(UnmanagedType.I4)]
    public int iPrice;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_PC_STREETSTALL_REQ_SALE_START
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStreetStallItemInvenSlotNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_PC_STREETSTALL_REQ_UNREGIST_ITEM
{
    [MarshalAs(UnmanagedType.I4)]
    public int iItemListNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_REP_LIVE_CHECK
{
    [MarshalAs(UnmanagedType.I4)]
    public int iTempValue;
}

/// <summary>
/// The one-byte accept flag is followed by three pad bytes so the int sits at offset 4. The Int64
/// then starts at offset 8, for 16 bytes in total.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_CL2FE_REQ_ACCEPT_MAKE_BUDDY
{
    [MarshalAs(UnmanagedType.I1)]
    public SByte iAcceptFlag;
    [MarshalAs(UnmanagedType.I4)]
    public int iBuddyID;
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iBuddyPCUID;
}

/// <summary>
/// Pack = 1 differs from most records here, but with a single int the layout is the same four bytes
/// either way.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1, Size = 4)]
public struct sP_CL2FE_REQ_ATTENDANCE_EVENT
{
    [MarshalAs(UnmanagedType.I4)]
    public int reqAttendanceDay;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_CL2FE_REQ_BARKER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iMissionTaskID;
    [MarshalAs(UnmanagedType.I4)]
    public int iNPC_ID;
}

/// <summary>
/// This carries no data. The single private byte gives the marshalled body a size of one byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct sP_CL2FE_REQ_CHANNEL_INFO
{
    private Byte emptyBodyFiller;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_REQ_CHARGE_NANO_STAMINA
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_REQ_EP_GET_RING
{
    [MarshalAs(UnmanagedType.I4)]
    public int iRingLID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_REQ_EP_RACE_CANCEL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStartEcomID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_CL2FE_REQ_EP_RACE_END
{
    [MarshalAs(UnmanagedType.I4)]
    public int iEndEcomID;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPTicketItemSlotNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_CL2FE_REQ_EP_RACE_START
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStartEcomID;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPRaceMode;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPTicketItemSlotNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_REQ_EP_RANK_GET_DETAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iEP_ID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_REQ_EP_RANK_GET_LIST
{
    [MarshalAs(UnmanagedType.I4)]
    public int iRankListPageNum;
}

/// <summary>
/// Worked size: the int takes 4 bytes and the 9-char and 17-char names take 18 and 34, which sums
/// to the declared 56 with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 56)]
public struct sP_CL2FE_REQ_EP_RANK_GET_PC_INFO
{
    [MarshalAs(UnmanagedType.I4)]
    public int iEP_ID;
    /// <summary>
    /// These name widths of 9 and 17 characters differ from the 10 and 18 used by the name fields
    /// elsewhere in this file, so the layouts are not interchangeable.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
    public string szFirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
    public string szLastName;
}

/// <summary>
/// The Int64 at offset 0 and the slot byte at 8 make nine bytes, which are padded to the declared
/// 12.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_CL2FE_REQ_GET_BUDDY_LOCATION
{
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iBuddyPCUID;
    [MarshalAs(UnmanagedType.I1)]
    public SByte iSlotNum;
}

/// <summary>
/// This is the same one-byte placeholder body as the channel info record.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct sP_CL2FE_REQ_GET_BUDDY_STATE
{
    private Byte emptyBodyFiller;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_CL2FE_REQ_GET_BUDDY_STYLE
{
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iBuddyPCUID;
    [MarshalAs(UnmanagedType.I1)]
    public SByte iBuddySlot;
};

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct sP_CL2FE_REQ_GET_GROUP_STYLE
{
    private Byte emptyBodyFiller;
}

/// <summary>
/// Pack = 4 lets the Int64 start at offset 4, directly after the int instead of at 8, which is how
/// both fields fit in 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_CL2FE_REQ_GET_MEMBER_STYLE
{
    [MarshalAs(UnmanagedType.I4)]
    public int iMemberID;
    [MarshalAs(UnmanagedType.I8)]
    public Int64 iMemberUID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_CL2FE_REQ_IM_CHANGE_SWITCH_STATUS
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSwitchLID;
}

/// <summary>
/// This is a lone int under Pack = 1, which marshals to the same four bytes as it would under Pack
/// = 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1, Size = 4)]
public struct sP_CL2FE_REQ_ITEM_CHEST_CONTENT
{
    [MarshalAs(UnmanagedType.I4)]
    public int reqChestID;
}

/// <summary>
/// The two ints take offsets 0 to 7, and ChestItem is embedded inline from offset 8, within the
/// declared 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 20)]
public struct sP_CL2FE_REQ_ITEM_CHEST_OPEN
{
    [MarshalAs(UnmanagedType.I4)]
    public int eIL;
    [MarshalAs(UnmanagedType.I4)]
    public int iSlotNum;
    [MarshalAs(UnmanagedType.Struct)]
    public sItemBase ChestItem;
}

/// <summary>
/// This record and the next three declare no Size, so each marshalled size is just the fields: 4
/// bytes here, then 8, 16 and 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_ITEM_COLLECTION_REGISTER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSlotNum;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_ITEM_COLLECTION_UNREGISTER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iItemType;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_ITEM_DYE
{
    [MarshalAs(UnmanagedType.I4)]
    public int eSlotType;
    [MarshalAs(UnmanagedType.I4)]
    public int iSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iColor;
    [MarshalAs(UnmanagedType.I4)]
    public int iDyeItemSlot;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_CL2FE_REQ_ITEM_LOCK
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iLock;
}

/// <summary>
/// Each side of the move is a location kind followed by a slot number, and the four ints fill the
/// 16 bytes with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_CL2FE_REQ_ITEM_MOVE
{
    [MarshalAs(UnmanagedType.I4)]
    public int eFrom;
    [MarshalAs(UnmanagedType.I4)]
    public int iFromSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int eTo;
    [MarshalAs(UnmanagedType.I4)]
    public int iToSlotNum;
}

/// <summary>
/// Two ints and a short make 10 bytes, and the declared Size pads the record to 12.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_CL2FE_REQ_ITEM_USE
{
    [MarshalAs(UnmanagedType.I4)]
    public int eIL;
    [MarshalAs(UnmanagedType.I4)]
    public int iSlotNum;
    [MarshalAs(UnmanagedType.I2)]
    public short iNanoSlot;
}
