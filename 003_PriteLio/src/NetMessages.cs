/*
 * Declares fixed binary layouts for message bodies, so the interop marshaller can convert between
 * raw byte buffers and these managed structs field by field in declaration order. All but one
 * struct use sequential layout with Pack = 4. Under that packing, 8-byte long fields sit on 4-byte
 * boundaries and each struct is padded to a multiple of 4, and most of them pin their total length
 * with Size. Strings are ByValTStr under CharSet.Unicode, so each holds SizeConst UTF-16
 * characters of two bytes each, one of which is kept for a terminating null. Many types come in
 * SUCC and FAIL pairs, and the failure form carries an int error code.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// There is no Size here, so the total length is the marshalled size of sPCStyle plus twelve
/// sItemBase entries plus 48 bytes of dye ints.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_RANKING_PLAYER
{
    [MarshalAs(UnmanagedType.Struct)]
    public sPCStyle PCStyle;
    /// <summary>
    /// When the struct is written out, this array must have exactly 12 elements or marshalling
    /// throws. When it is read in, the marshaller creates a 12-element array.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public sItemBase[] aEquip;
    /// <summary>
    /// The same 12-element rule applies here: 12 ints take 48 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public int[] aiDyeColors;

}

/// <summary>
/// Four ints with no padding give the declared 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_REP_REGIST_RXCOM
{
    [MarshalAs(UnmanagedType.I4)]
    public int iMapNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iX;
    [MarshalAs(UnmanagedType.I4)]
    public int iY;
    [MarshalAs(UnmanagedType.I4)]
    public int iZ;

}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_REP_REGIST_RXCOM_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// The long takes bytes 0 to 7 and the int takes 8 to 11, which gives exactly 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_FE2CL_REP_REMOVE_BUDDY_FAIL
{
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;

}

/// <summary>
/// The long and the sbyte use 9 bytes, and 4-byte packing and Size round that to 12, so the last 3
/// bytes are padding. iBuddySlot is limited to -128..127.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_FE2CL_REP_REMOVE_BUDDY_SUCC
{
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iBuddySlot;
}

/// <summary>
/// With Pack = 4, iBuddyPCUID starts at offset 4 and iErrorCode at 12, giving 16 bytes. With 8-byte
/// packing the long would move to offset 8 and the struct would grow to 24.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_REP_REQUEST_MAKE_BUDDY_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iBuddyID;
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// The two ints fill bytes 0 to 7, so the long lands on offset 8 and ends at 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iRequestID;
    [MarshalAs(UnmanagedType.I4)]
    public int iBuddyID;
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
}

/// <summary>
/// The layout is 4 + 4 bytes of ints, 18 bytes for the first name and 34 for the last name, which
/// adds up to 60.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 60)]
public struct sP_FE2CL_REP_REQUEST_MAKE_BUDDY_SUCC_TO_ACCEPTER
{
    [MarshalAs(UnmanagedType.I4)]
    public int iRequestID;
    [MarshalAs(UnmanagedType.I4)]
    public int iBuddyID;
    /// <summary>
    /// This is 9 characters, or 18 bytes. Since the null takes one slot, at most 8 visible
    /// characters survive, and a longer string is truncated when written.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
    public string szFirstName;
    /// <summary>
    /// This is 17 characters, or 34 bytes, holding at most 16 visible characters. It starts at
    /// offset 26.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
    public string szLastName;
}

/// <summary>
/// The four ints fill offsets 0 to 15 and iItemCnt sits at 16. The remaining four ints run from 20
/// to 35, which yields the declared 36 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 36)]
public struct sP_FE2CL_REP_REWARD_ITEM
{
    [MarshalAs(UnmanagedType.I4)]
    public int m_iCandy;            
    [MarshalAs(UnmanagedType.I4)]
    public int m_iFusionMatter;     
    [MarshalAs(UnmanagedType.I4)]
    public int m_iBatteryN;         
    [MarshalAs(UnmanagedType.I4)]
    public int m_iBatteryW;         
    /// <summary>
    /// This one-byte field is followed by 3 padding bytes, so iFatigue is aligned to offset 20.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iItemCnt;                   
    [MarshalAs(UnmanagedType.I4)]
    public int iFatigue;            
    [MarshalAs(UnmanagedType.I4)]
    public int iFatigue_Level;      
    [MarshalAs(UnmanagedType.I4)]
    public int iNPC_TypeID;         
    [MarshalAs(UnmanagedType.I4)]
    public int iTaskID;             
}

/// <summary>
/// The layout is 4 + 256 + 4 + 4 = 268 bytes. The SUCC counterpart is the same without iErrorCode,
/// at 264.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 268)]
public struct sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    /// <summary>
    /// 128 UTF-16 characters take 256 bytes, with 127 usable before the null.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;   
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 264)]
public struct sP_FE2CL_REP_SEND_ALL_GROUP_FREECHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;  
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

/// <summary>
/// The menu-chat variants carry their text in a field named szFreeChat, so they match their
/// free-chat counterparts byte for byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 268)]
public struct sP_FE2CL_REP_SEND_ALL_GROUP_MENUCHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 264)]
public struct sP_FE2CL_REP_SEND_ALL_GROUP_MENUCHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;   
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

/// <summary>
/// The extra iGroupPC_ID pushes the text to offset 8, so the total is 4 + 4 + 256 + 4 + 4 = 272.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 272)]
public struct sP_FE2CL_REP_SEND_ANY_GROUP_FREECHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    [MarshalAs(UnmanagedType.I4)]
    public int iGroupPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 268)]
public struct sP_FE2CL_REP_SEND_ANY_GROUP_FREECHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    [MarshalAs(UnmanagedType.I4)]
    public int iGroupPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 272)]
public struct sP_FE2CL_REP_SEND_ANY_GROUP_MENUCHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    [MarshalAs(UnmanagedType.I4)]
    public int iGroupPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 268)]
public struct sP_FE2CL_REP_SEND_ANY_GROUP_MENUCHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSendPCID;
    [MarshalAs(UnmanagedType.I4)]
    public int iGroupPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

/// <summary>
/// The error code comes first here, and the long sits at offset 4 under 4-byte packing. That gives
/// 4 + 8 + 256 + 4 = 272 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 272)]
public struct sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
    [MarshalAs(UnmanagedType.I8)]
    public long iToPCUID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

/// <summary>
/// Two longs fill 16 bytes, and the text starts at offset 16 and ends at 272. iEmoteCode brings the
/// total to 276.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 276)]
public struct sP_FE2CL_REP_SEND_BUDDY_FREECHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I8)]
    public long iFromPCUID;
    [MarshalAs(UnmanagedType.I8)]
    public long iToPCUID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;   
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 272)]
public struct sP_FE2CL_REP_SEND_BUDDY_MENUCHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
    [MarshalAs(UnmanagedType.I8)]
    public long iToPCUID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 276)]
public struct sP_FE2CL_REP_SEND_BUDDY_MENUCHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I8)]
    public long iFromPCUID;
    [MarshalAs(UnmanagedType.I8)]
    public long iToPCUID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;   
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 264)]
public struct sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

/// <summary>
/// There is no Size, so the length comes from the fields: 4 + 256 + 4 + 256 = 520 bytes.
/// szPlayerName starts at offset 264, after the same 264-byte prefix the FAIL form uses.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_SEND_FREECHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;   
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szPlayerName;
}

/// <summary>
/// This has the same 264-byte shape as the free-chat failure: error code, 128-character text, then
/// emote code.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 264)]
public struct sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;          
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 264)]
public struct sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string szFreeChat;   
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}

/// <summary>
/// The body is a single 4-byte int and has no Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_SERVER_TIME
{
    [MarshalAs(UnmanagedType.I4)]
    public int iSecondsOfDay;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_FE2CL_REP_SET_BUDDY_BLOCK_FAIL
{
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;

}

/// <summary>
/// This has the same 12-byte shape as the buddy-removal success, with 3 trailing padding bytes
/// after the sbyte.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 12)]
public struct sP_FE2CL_REP_SET_BUDDY_BLOCK_SUCC
{
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iBuddySlot;
}

/// <summary>
/// The int sits at 0, the long at 4 and the error code at 12, giving 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_REP_SET_PC_BLOCK_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iBlock_ID;
    [MarshalAs(UnmanagedType.I8)]
    public long iBlock_PCUID;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// The int, long and sbyte use 13 bytes, which are padded to the declared 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 16)]
public struct sP_FE2CL_REP_SET_PC_BLOCK_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iBlock_ID;
    [MarshalAs(UnmanagedType.I8)]
    public long iBlock_PCUID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iBuddySlot;
}

/// <summary>
/// This struct uses default packing and holds one private byte that is never assigned, so the body
/// is a single byte with no meaningful value.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_SHINY_PICKUP_FAIL
{
    byte _dummy;
}

/// <summary>
/// The short sits at offset 0 and is followed by 2 padding bytes, so eCSTB lands at offset 4 and
/// the total is 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 8)]
public struct sP_FE2CL_REP_SHINY_PICKUP_SUCC
{
    [MarshalAs(UnmanagedType.I2)]
    public short iSkillID;
    [MarshalAs(UnmanagedType.I4)]
    public int eCSTB;
}

/// <summary>
/// There is no Size, so the length is 4 + 4 + 16 = 24 bytes. When written out, aToken must have
/// exactly 4 elements.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_VOICE_INFO
{
    [MarshalAs(UnmanagedType.I4)]
    public int iEnabled;
    [MarshalAs(UnmanagedType.I4)]
    public int iPort;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public int[] aToken;

}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_REP_WARP_USE_RECALL_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}

/// <summary>
/// Two ints make an 8-byte body.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REP_WEEKLY_LIMIT_INFO
{
    [MarshalAs(UnmanagedType.I4)]
    public int iCnt;
    [MarshalAs(UnmanagedType.I4)]
    public int iWeekStart;
}

/// <summary>
/// Two ints make an 8-byte body with no Size attribute.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct sP_FE2CL_REQ_LIVE_CHECK
{
    [MarshalAs(UnmanagedType.I4)]
    public int iTempValue;
    [MarshalAs(UnmanagedType.I4)]
    public int iOnCount;

}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_SHINY_AROUND
{
    [MarshalAs(UnmanagedType.I4)]
    public int iShinyCnt;
}

/// <summary>
/// Size makes this body at least 24 bytes, and the nested sShinyAppearanceData supplies the actual
/// field layout. sP_FE2CL_SHINY_NEW is declared identically, so the same bytes decode as either
/// type.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 24)]
public struct sP_FE2CL_SHINY_ENTER
{
    [MarshalAs(UnmanagedType.Struct)]
    public sShinyAppearanceData ShinyAppearanceData;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 4)]
public struct sP_FE2CL_SHINY_EXIT
{
    [MarshalAs(UnmanagedType.I4)]
    public int iShinyID;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 24)]
public struct sP_FE2CL_SHINY_NEW
{
    [MarshalAs(UnmanagedType.Struct)]
    public sShinyAppearanceData ShinyAppearanceData;
}

/// <summary>
/// Seven ints take 28 bytes and the 32-character title adds 64, giving 92. szTitle starts at offset
/// 28 and keeps 31 visible characters.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4, Size = 92)]
public struct sP_FE2CL_STREETSTALL_INFO
{
    [MarshalAs(UnmanagedType.I4)]
    public int iStallPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iOwnerPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iState;
    [MarshalAs(UnmanagedType.I4)]
    public int iSecondsLeft;
    [MarshalAs(UnmanagedType.I4)]
    public int iEarnings;
    [MarshalAs(UnmanagedType.I4)]
    public int iItemCount;
    [MarshalAs(UnmanagedType.I4)]
    public int iOwnerOnline;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string szTitle;
}
