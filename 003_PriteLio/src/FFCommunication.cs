/*
 * Defines fixed-layout reply message bodies for tasks, ticks, trades, vendors, warps, stats, PvP
 * invites and ranking pages. Each is a sequential struct of 4-byte integers, inline UTF-16 strings
 * and inline arrays or single copies of other record types. The marshaled byte order follows the
 * field order. Pack = 4 caps each field's alignment at 4 bytes. Where Size is given it sets a
 * minimum length, so Marshal.SizeOf reports the larger of Size and the fields' own total. The
 * types carry no behavior and share no state; each is filled and marshaled to a byte block, or
 * read back from one, on its own.
 */
using System.Runtime.InteropServices;

/* ALL STRUCTURES ARE EVENTUALLY SERIALIZED */
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TASK_STOP_FAIL
{
	/// <summary>
	/// The error code travels as a 4-byte signed integer, which with Size = 4 is the whole body.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TASK_STOP_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTaskNum;
}

/// <summary>
/// Size = 32 is only a lower bound. The three ints take 12 bytes and the inline sNano records the
/// rest; if those records need more room, the marshaled size grows past 32 rather than cutting
/// anything off.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 32,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TICK
{
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;

	/// <summary>
	/// ByValArray stores the sNano entries inline rather than as a pointer, so the managed array
	/// should hold exactly three entries when marshaled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public sNano[] aNano;

	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryN;

	/// <summary>
	/// Carried as a 4-byte integer rather than a marshaled bool, so whatever value is set passes
	/// through unchanged at the same width as its neighbours.
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int bResetMissionFlag;
}

/// <summary>
/// Four 4-byte fields give exactly the declared 16 bytes. The request, from and to ids open every
/// trade reply in this file, and this one adds the error code as the fourth int.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
}

/// <summary>
/// Three ints, 12 bytes. The CONFIRM_ABORT, CONFIRM_CANCEL, OFFER, OFFER_CANCEL, OFFER_REFUSAL and
/// OFFER_SUCC bodies below share this exact layout and differ only by type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_CONFIRM
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_CONFIRM_ABORT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_CONFIRM_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

/// <summary>
/// The declared 400 bytes work out as 16 bytes of ints plus 24 inline sItemTrade entries at 16
/// bytes each (16 + 24 × 16 = 400). ITEM_REGISTER_SUCC's 44 = 12 + 2 × 16 gives the same per-entry
/// width. If the records were wider, the marshaled size would exceed these Size values.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 400,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	/// <summary>
	/// Twelve entries sit inline between the ids and iCandy, so iCandy's offset depends on the
	/// entry width: 12 + 12 × 16 = 204 at the width the sizes above imply.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public sItemTrade[] Item;

	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;

	/// <summary>
	/// A second inline block of twelve follows iCandy; both arrays need twelve elements before
	/// marshaling.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public sItemTrade[] ItemStay;
}

/// <summary>
/// Size 272 = 12 bytes of ids + 256 bytes of text + 4 bytes of emote code, because CharSet.Unicode
/// makes each of the 128 characters 2 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 272,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	/// <summary>
	/// ByValTStr reserves 128 characters inline including the terminating null, so at most 127
	/// characters of chat survive marshaling and longer text is truncated.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;

	[MarshalAs(UnmanagedType.I4)]
	public int iEmoteCode;
}

/// <summary>
/// Same layout as the chat body above with an error code appended after the emote code: 272 + 4 =
/// 276 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 276,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string szFreeChat;

	[MarshalAs(UnmanagedType.I4)]
	public int iEmoteCode;

	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 44,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	/// <summary>
	/// Embedded by value, so the item record's fields are laid out inline directly after the three
	/// ids, with InvenItem following immediately.
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sItemTrade TradeItem;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemTrade InvenItem;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 44,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemTrade TradeItem;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemTrade InvenItem;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_OFFER
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}

/// <summary>
/// The ids take 12 bytes and the short error code 2 more. Size = 16 extends the body to 16, leaving
/// two trailing bytes of padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_OFFER_ABORT
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;

	/// <summary>
	/// Unlike every other error code in this file, this one is a 2-byte I2 field, so only values
	/// from -32768 to 32767 can be carried.
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public short iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_OFFER_CANCEL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_OFFER_REFUSAL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRADE_OFFER_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_Request;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;

	[MarshalAs(UnmanagedType.I4)]
	public int iID_To;
}

/// <summary>
/// Size 36 minus the 12 bytes of iLcX, iLcY and iLcZ leaves 24 bytes for the leading appearance
/// record. The coordinates shift to later offsets if that record is larger.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 36,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_TRANSPORT_WARP_SUCC
{
	[MarshalAs(UnmanagedType.Struct)]
	public sTransportationAppearanceData TransportationAppearanceData;

	[MarshalAs(UnmanagedType.I4)]
	public int iLcX;

	[MarshalAs(UnmanagedType.I4)]
	public int iLcY;

	[MarshalAs(UnmanagedType.I4)]
	public int iLcZ;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_BATTERY_BUY_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 12,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_BATTERY_BUY_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;

	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;

	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryN;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

/// <summary>
/// Two ints (8 bytes) plus one inline sItemBase make the declared 20, which implies a 12-byte item
/// record. The sell reply's 32 = 8 + 2 × 12 and the warp reply's 36 = 20 + 12 + 4 agree with that
/// width.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 20,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_ITEM_BUY_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;

	[MarshalAs(UnmanagedType.I4)]
	public int iInvenSlotNum;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 20,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_ITEM_RESTORE_BUY_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;

	[MarshalAs(UnmanagedType.I4)]
	public int iInvenSlotNum;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 32,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_ITEM_SELL_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;

	[MarshalAs(UnmanagedType.I4)]
	public int iInvenSlotNum;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase ItemStay;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_START_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_START_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iNPC_ID;

    [MarshalAs(UnmanagedType.I4)]
    public int iVendorID;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

/// <summary>
/// No Size is given, so the body length is exactly 21 inline sItemVendor records, and the array
/// must hold 21 entries when marshaled.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_VENDOR_TABLE_UPDATE_SUCC
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
	public sItemVendor[] item;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_WARP_CHANNEL_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

/// <summary>
/// Neither Pack nor Size is set; the body consists of the single filler byte.
/// </summary>
[StructLayout(LayoutKind.Sequential,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_WARP_CHANNEL_SUCC
{
	/// <summary>
	/// Private and never assigned within the struct, so it keeps its default of zero. It gives this
	/// otherwise empty reply a concrete one-byte body.
	/// </summary>
	private byte emptyBodyFiller;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_WARP_USE_NPC_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

/// <summary>
/// Five ints take 20 bytes, then an inline sItemBase, then iCandy; iCandy lands at offset 32 when
/// the item record is 12 bytes wide.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 36,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_WARP_USE_NPC_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int iX;

	[MarshalAs(UnmanagedType.I4)]
	public int iY;

	[MarshalAs(UnmanagedType.I4)]
	public int iZ;

	[MarshalAs(UnmanagedType.I4)]
	public int eIL;

	[MarshalAs(UnmanagedType.I4)]
	public int iItemSlotNum;

	[MarshalAs(UnmanagedType.Struct)]
	public sItemBase Item;

	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
}

[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 8,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_FAIL
{
	[MarshalAs(UnmanagedType.I4)]
	public int iTransportationID;

	[MarshalAs(UnmanagedType.I4)]
	public int iErrorCode;
}

/// <summary>
/// Five 4-byte fields in order give exactly the declared 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 20,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PC_WARP_USE_TRANSPORTATION_SUCC
{
	[MarshalAs(UnmanagedType.I4)]
	public int eTT;

	[MarshalAs(UnmanagedType.I4)]
	public int iX;

	[MarshalAs(UnmanagedType.I4)]
	public int iY;

	[MarshalAs(UnmanagedType.I4)]
	public int iZ;

	[MarshalAs(UnmanagedType.I4)]
	public int iCandy;
}

/// <summary>
/// Without a Size attribute the body length comes from the fields alone: four ints plus three
/// inline ints, 16 + 12 = 28 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PLAYER_STATS
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	[MarshalAs(UnmanagedType.I4)]
	public int iPointDamage;

	[MarshalAs(UnmanagedType.I4)]
	public int iGroupDamage;

	[MarshalAs(UnmanagedType.I4)]
	public int iDefense;

	/// <summary>
	/// Inline array of three 4-byte ints, so it should be allocated with exactly three entries
	/// before marshaling.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public int[] aiEnchantLevels;
}

[StructLayout(LayoutKind.Sequential, Pack = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_PVP_INVITE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iID_From;
}

/// <summary>
/// Two page counters followed by twelve inline sRankingSlot records. With no Size, the body is 8
/// bytes plus twelve times the slot record's width.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4,
              CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_RANKING_PAGE
{
	[MarshalAs(UnmanagedType.I4)]
	public int iCurPage;

	[MarshalAs(UnmanagedType.I4)]
	public int iTotalPage;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public sRankingSlot[] aRankingSlots;
}
