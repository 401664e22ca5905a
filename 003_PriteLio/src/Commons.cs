/*
 * Declares the value types and enums the client shares for items, buddies, email, event records,
 * combat results, channels and NPC groups, plus codes for animation states, weapons, zones and
 * voice cues. Most structs use sequential StructLayout with Pack=4, CharSet.Unicode and a
 * MarshalAs on each field, so System.Runtime.InteropServices.Marshal can turn them into fixed byte
 * blocks and back. Because of this, field order sets the byte offsets. sItemBase, a 12-byte item
 * record, is embedded by value in several of these blocks. A few structs have no layout attributes
 * and hold Unity Texture references or managed arrays for use in the client.
 */
using UnityEngine;
using System;

/// <summary>
/// Has no layout attributes and keeps every descriptor as a full int, whereas sItemBase narrows
/// type and ID to 16-bit shorts, so moving values into sItemBase requires them to stay within
/// -32768..32767.
/// </summary>
public struct sItemHead
{
    public int iItemType;
    public int iItemTableID;
    public int iItemOpt;
    public int iItemTimeLimit;
    public int iTransaction;
    public int iAccumulateMaxCount;
}

/// <summary>
/// Weapon categories are numbered from 0 in declaration order, so eWeqpon_Hand is 0 and
/// eWeapon_TewHandBazooka is 11. Inserting a member shifts every later value, which matters
/// wherever these numbers are stored or compared as ints.
/// </summary>
internal enum eWeaponType
{
    eWeqpon_Hand,
    eWeapon_OneHandSword,   // 한손검
    eWeapon_OneHandStick,   // 한손몽둥이
    eWeapon_Pistol,     // 권총
    eWeapon_OneHandShotGun, // 산탄총
    eWeapon_OneHandThrow,   // 한손투척구
    eWeapon_TwoHandSword,   // 두손검
    eWeapon_TwoHandStick,   // 두손몽둥이
    eWeapon_TwoHandPistol,
    eWeapon_TwoHandShotGun, // 샷건
    eWeapon_TwoHandThrow,   // 두손투척구
    eWeapon_TewHandBazooka, // 각종플레이어 지향 발사류(기획):로켓포
};

/// <summary>
/// The embedded 12-byte sItemBase takes offsets 0 to 11, eIL takes 12 to 15, iSlotNum takes 16 to
/// 19 and the two-byte iNotify starts at 20.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 20, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sItemReward
{
    /// <summary>
    /// UnmanagedType.Struct marshals sItem inline by value, using sItemBase's own layout rather
    /// than a pointer.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public sItemBase sItem; // 아이템 정보
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int eIL;         // 아이템 위치
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iSlotNum;    // 인벤토리 슬롯 번호
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iNotify;    // 획득 알림(서버) 0=none, 1=유저, 2=글로벌
}

/// <summary>
/// Offsets traced under Pack=4: iID is at 0..3. The 8-byte iPCUID needs only 4-byte alignment here,
/// so it sits at 4..11. The three sbytes fill 12..14. szFirstName is 9 UTF-16 chars, or 18 bytes
/// aligned to 2, and spans 16..33. szLastName is 34 bytes at 34..67. iGender and iNameCheckFlag
/// take 68 and 69, and rounding up to a multiple of 4 gives the declared 72.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 72, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sBuddyBaseInfo
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
    public long iPCUID;
    /// <summary>
    /// bBlocked and bFreeChat are each marshaled as one signed byte (I1), not as a Win32 BOOL, so
    /// they hold small integers rather than C# bools.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte bBlocked;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte bFreeChat;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte iPCState;
    /// <summary>
    /// ByValTStr writes an inline, null-terminated buffer of SizeConst characters, so at most 8
    /// characters of the name are kept when marshaling out. With CharSet.Unicode each character
    /// takes 2 bytes whatever the language.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 9)]
    public string szFirstName;       // 한국어는 3 Byte, 미국어는 1 Byte
    /// <summary>
    /// The same buffer rule applies: 17 chars allow up to 16 characters plus the terminator, in 34
    /// bytes.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 17)]
    public string szLastName;        // 한국어는 3 Byte, 미국어는 1 Byte
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte iGender;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte iNameCheckFlag;
};

/// <summary>
/// The 12 inline sItemBase entries of aEquip take 12 × 12 = 144 of the 228 bytes; sBuddyStyle and
/// any padding fill the rest.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 228, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sBuddyStyleInfo
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public sPCStyle sBuddyStyle;
    /// <summary>
    /// ByValArray copies the elements inline, and reading back builds a fresh 12-element array. The
    /// field itself is a reference, so copying an sBuddyStyleInfo value shares one array between
    /// both copies.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 12)]
    public sItemBase[] aEquip;     // 0 ~ AEQUIP_COUNT (12)
};

/// <summary>
/// Zone codes run 0 to 3 in declaration order.
/// </summary>
internal enum eZone
{
    eZone_Test,
    eZone_Future,
    eZone_Past,
    eZone_Expansion
};

/// <summary>
/// The seven ints fill bytes 0..27. The two Unicode name buffers add 9 × 2 = 18 and 17 × 2 = 34
/// bytes, giving 28 + 18 + 34 = 80, which is the declared Size with no padding.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 80, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sGmOnlinePlayer
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iLevel;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iAccountLevel;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iMapNum;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iX;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iY;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iZ;

    /// <summary>
    /// As with the buddy record, 9 chars keep up to 8 name characters plus the terminator, and 17
    /// chars keep up to 16.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 9)]
    public string szFirstName;   // 한국어는 3 Byte, 미국어는 1 Byte
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 17)]
    public string szLastName;    // 한국어는 3 Byte, 미국어는 1 Byte
};

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 8)]
public struct sGmUnusedItem{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iType;   //eITEMTABLE
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iID;
};

/// <summary>
/// iSlotNum and iGained occupy 0..7 and the embedded sItemBase occupies 8..19, which totals the
/// declared 20 bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 20, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sDismantleReward{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iSlotNum;     //slotnum
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iGained;      //0:실패, 1:성공
    /// <summary>
    /// Without a MarshalAs, a struct-typed field still marshals inline by value, the same as the
    /// UnmanagedType.Struct used on other fields.
    /// </summary>
    public sItemBase sItem;
};

/// <summary>
/// A 4-byte slot number followed by the 12-byte sItemBase makes exactly the declared 16 bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 16, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sEmailItemInfoFromCL
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iSlotNum;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public sItemBase ItemInven;
};

// 이메일 리스트 1개의 정보
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 204, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sEmailInfo
{
    /// <summary>
    /// The two Int64 values take 0..15 and the name buffers take 16..33 and 34..67. The 32-char
    /// subject takes 68..131 and iReadFlag takes 132..135. The two sSYSTEMTIME values and
    /// iItemCandyFlag follow from offset 136.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
    public Int64 iEmailIndex;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
    public Int64 iFromPCUID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 9)]
    public string szFirstName;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 17)]
    public string szLastName;
    /// <summary>
    /// A 32-character buffer keeps at most 31 subject characters plus the terminator when marshaled
    /// out.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
    public string szSubject;                    // 이메일 제목
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iReadFlag;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public sSYSTEMTIME SendTime;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public sSYSTEMTIME DeleteTime;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iItemCandyFlag;
};

/// <summary>
/// Pack=2 keeps the record at 6 bytes: uiScore at 0..1, uiRank at 2, uiRing at 3 and uiTime at
/// 4..5, with no padding.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2, Size = 6, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sEPRecord   //  6Byte
{
    /// <summary>
    /// The fields are signed, so a score or time above 32767 stored in these bytes reads back
    /// negative, and rank or ring bytes above 127 do the same.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short uiScore;      //     2Bytes
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte uiRank;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte uiRing;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short uiTime;       //     2Bytes
};

/// <summary>
/// With no Size given, the marshaled length comes from the fields. The four ints give 16 bytes and
/// the 33-char Unicode name adds 66, for 82, which the 4-byte alignment rounds up to 84.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sEPRankSlot
{
    /// <summary>
    /// This iPCUID is a 4-byte int, while sBuddyBaseInfo stores iPCUID in 8 bytes, so values
    /// outside the int range cannot be carried here.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iPCUID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iScore;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iRank;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iReward;
    /// <summary>
    /// The 33-char buffer allows up to 32 name characters plus the terminator.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szPlayerName;
};

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 36, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sEPElement
{
    /// <summary>
    /// Nine 4-byte ints make 36 bytes, matching the declared Size with no padding. iX, iY and iZ
    /// are integer coordinates, not floats.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iLID;              // Local Object ID : COSMOS2D object index
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iGID;              // Global Object ID
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iType;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iTargetGID;
 
    // Data
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iX;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iY;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iZ;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iEnable;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iONOFF;
};


// 아이템 1개의 정보
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 12, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sItemBase     // 12Bytes
{
    /// <summary>
    /// Offsets are iType 0..1, iID 2..3, iOpt 4..7 and iTimeLimit 8..11, with no padding. The
    /// 16-bit type and ID hold only -32768 to 32767, while option and time limit are full ints.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iType;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iOpt;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iTimeLimit;
};

// eUserAniSta
public enum eUserAniSta
{
    /// <summary>
    /// Values 0 to 28 are states that do not depend on a weapon. From 29 the list repeats a
    /// 28-member block per weapon in the order hand, stick, pistol, rifle, bomb, rocket, so a
    /// member's value is 29 + 28 × block + offset. For example, eAniSta_pistolrun is in block 2 at
    /// offset 10, giving 29 + 56 + 10 = 95.
    /// </summary>
    eAniSta_none = 0,           // 0
    eAniSta_death,              // 1
    eAniSta_die,                
    eAniSta_knockdown,          
    eAniSta_stun,
    eAniSta_lunchar,            // 5
    eAniSta_luncharfly,

    eAniSta_slide,
    eAniSta_ropedown,
    eAniSta_spellomni,
    eAniSta_readyspell,

    eAniSta_angry,              // 11
    eAniSta_kiss,               
    eAniSta_shocked,            
    eAniSta_thanks,             
    eAniSta_inven,

    eAniSta_mount1,             // 16
    eAniSta_mount2,

    eAniSta_agree,
    eAniSta_applaud,
    eAniSta_cheer,
    eAniSta_cry,

    eAniSta_dance,              // 22
    eAniSta_flex,
    eAniSta_hello,
    eAniSta_laugh,
    eAniSta_no,
    eAniSta_ok,
    eAniSta_tease,

    /// <summary>
    /// The hand block starts here. stand1..4 are offsets 0..3, dodge through runback are 4..11, the
    /// two poses are 12..13, ready and the attacks are 14..18, the sniper pair is 19..20, the wound
    /// pair is 21..22 and the five swim states are 23..27.
    /// </summary>
    eAniSta_stand1,             // 29
    eAniSta_stand2,
    eAniSta_stand3,
    eAniSta_stand4,

    eAniSta_dodge,
    eAniSta_dodgeupper,
    eAniSta_jump,
    eAniSta_jumpend,
    eAniSta_jumplandrun,
    eAniSta_jumpstart,
    eAniSta_run,
    eAniSta_runback,        // 40

    // 포즈 - 신규
    eAniSta_runpose,// 비무장시 달리기
    eAniSta_runbackpose,// 비무장시 백달리기

    eAniSta_ready,
    eAniSta_attack1,
    eAniSta_attack1upper,
    eAniSta_attack2,
    eAniSta_attack2upper,

    // 스나이퍼 - 신규
    eAniSta_sniper,// 스나이퍼 3자세
    eAniSta_sniperattack1,// 스나이퍼 3자세 공격

    eAniSta_wound,
    eAniSta_woundupper, // 50, 51

    eAniSta_swim,
    eAniSta_swimback,
    eAniSta_swimidle,
    eAniSta_swimleft,
    eAniSta_swimright,// 56

    /// <summary>
    /// The stick block repeats the hand block's 28 members in the same order, so each stick value
    /// is the hand value + 28; for example, eAniSta_stickrun = 39 + 28 = 67.
    /// </summary>
    eAniSta_stickstand1,// stick start 57
    eAniSta_stickstand2,
    eAniSta_stickstand3,
    eAniSta_stickstand4,

    eAniSta_stickdodge,
    eAniSta_stickdodgeupper,
    eAniSta_stickjump,
    eAniSta_stickjumpend,
    eAniSta_stickjumplandrun,
    eAniSta_stickjumpstart,
    eAniSta_stickrun,
    eAniSta_stickrunback,   // 68

    // 포즈 - 신규
    eAniSta_stickrunpose,// 비무장시 달리기
    eAniSta_stickrunbackpose,// 비무장시 백달리기

    eAniSta_stickready,
    eAniSta_stickattack1,
    eAniSta_stickattack1upper,
    eAniSta_stickattack2,
    eAniSta_stickattack2upper,

    // 스나이퍼 - 신규
    eAniSta_sticksniper,// 스나이퍼 3자세
    eAniSta_sticksniperattack1,// 스나이퍼 3자세 공격

    eAniSta_stickwound,
    eAniSta_stickwoundupper, // 78, 79, stick end

    eAniSta_stickswim,
    eAniSta_stickswimback,
    eAniSta_stickswimidle,
    eAniSta_stickswimleft,
    eAniSta_stickswimright,// 84

    /// <summary>
    /// The pistol block is the hand block shifted by 56, so eAniSta_pistolready = 43 + 56 = 99.
    /// </summary>
    eAniSta_pistolstand1,// pistol start 85
    eAniSta_pistolstand2,
    eAniSta_pistolstand3,
    eAniSta_pistolstand4,

    eAniSta_pistoldodge,
    eAniSta_pistoldodgeupper,
    eAniSta_pistoljump,
    eAniSta_pistoljumpend,
    eAniSta_pistoljumplandrun,
    eAniSta_pistoljumpstart,
    eAniSta_pistolrun,
    eAniSta_pistolrunback,  // 96

    // 포즈 - 신규
    eAniSta_pistolrunpose,// 비무장시 달리기
    eAniSta_pistolrunbackpose,// 비무장시 백달리기

    eAniSta_pistolready,
    eAniSta_pistolattack1,
    eAniSta_pistolattack1upper,
    eAniSta_pistolattack2,
    eAniSta_pistolattack2upper,

    // 스나이퍼 - 신규
    eAniSta_pistolsniper,// 스나이퍼 3자세
    eAniSta_pistolsniperattack1,// 스나이퍼 3자세 공격

    eAniSta_pistolwound,
    eAniSta_pistolwoundupper, // 106, 107 , pistol end

    eAniSta_pistolswim,
    eAniSta_pistolswimback,
    eAniSta_pistolswimidle,
    eAniSta_pistolswimleft,
    eAniSta_pistolswimright,// 112

    /// <summary>
    /// The rifle block is the hand block shifted by 84, so eAniSta_riflerunback = 40 + 84 = 124.
    /// </summary>
    eAniSta_riflestand1,// rifle start 113
    eAniSta_riflestand2,
    eAniSta_riflestand3,
    eAniSta_riflestand4,

    eAniSta_rifledodge,
    eAniSta_rifledodgeupper,
    eAniSta_riflejump,
    eAniSta_riflejumpend,
    eAniSta_riflejumplandrun,
    eAniSta_riflejumpstart,
    eAniSta_riflerun,
    eAniSta_riflerunback,   // 124

    // 포즈 - 신규
    eAniSta_riflerunpose,// 비무장시 달리기
    eAniSta_riflerunbackpose,// 비무장시 백달리기

    eAniSta_rifleready,
    eAniSta_rifleattack1,
    eAniSta_rifleattack1upper,
    eAniSta_rifleattack2,
    eAniSta_rifleattack2upper,

    // 스나이퍼 - 신규
    eAniSta_riflesniper,// 스나이퍼 3자세
    eAniSta_riflesniperattack1,// 스나이퍼 3자세 공격

    eAniSta_riflewound,
    eAniSta_riflewoundupper,   // 134, 135 rifle end

    eAniSta_rifleswim,
    eAniSta_rifleswimback,
    eAniSta_rifleswimidle,
    eAniSta_rifleswimleft,
    eAniSta_rifleswimright,// 140

    /// <summary>
    /// The bomb block is the hand block shifted by 112, so eAniSta_bombrun = 39 + 112 = 151.
    /// </summary>
    eAniSta_bombstand1,// bomb start 141
    eAniSta_bombstand2,
    eAniSta_bombstand3,
    eAniSta_bombstand4,

    eAniSta_bombdodge,
    eAniSta_bombdodgeupper,
    eAniSta_bombjump,
    eAniSta_bombjumpend,
    eAniSta_bombjumplandrun,
    eAniSta_bombjumpstart,
    eAniSta_bombrun,
    eAniSta_bombrunback,    // 152

    // 포즈 - 신규
    eAniSta_bombrunpose,// 비무장시 달리기
    eAniSta_bombrunbackpose,// 비무장시 백달리기

    eAniSta_bombready,
    eAniSta_bombattack1,
    eAniSta_bombattack1upper,
    eAniSta_bombattack2,
    eAniSta_bombattack2upper,

    // 스나이퍼 - 신규
    eAniSta_bombsniper,// 스나이퍼 3자세
    eAniSta_bombsniperattack1,// 스나이퍼 3자세 공격

    eAniSta_bombwound,
    eAniSta_bombwoundupper,   // 162, 163 bomb end

    eAniSta_bombswim,
    eAniSta_bombswimback,
    eAniSta_bombswimidle,
    eAniSta_bombswimleft,
    eAniSta_bombswimright,// 168

    /// <summary>
    /// The rocket block is the hand block shifted by 140, so eAniSta_rocketswimright = 56 + 140 =
    /// 196.
    /// </summary>
    eAniSta_rocketstand1,// rocket start 169
    eAniSta_rocketstand2,
    eAniSta_rocketstand3,
    eAniSta_rocketstand4,

    eAniSta_rocketdodge,
    eAniSta_rocketdodgeupper,
    eAniSta_rocketjump,
    eAniSta_rocketjumpend,
    eAniSta_rocketjumplandrun,
    eAniSta_rocketjumpstart,
    eAniSta_rocketrun,
    eAniSta_rocketrunback,  // 180

    // 포즈 - 신규
    eAniSta_rocketrunpose,// 비무장시 달리기
    eAniSta_rocketrunbackpose,// 비무장시 백달리기

    eAniSta_rocketready,
    eAniSta_rocketattack1,
    eAniSta_rocketattack1upper,
    eAniSta_rocketattack2,
    eAniSta_rocketattack2upper,

    // 스나이퍼 - 신규
    eAniSta_rocketsniper,// 스나이퍼 3자세
    eAniSta_rocketsniperattack1,// 스나이퍼 3자세 공격

    eAniSta_rocketwound,
    eAniSta_rocketwoundupper, // 190 , 191 rocket end

    eAniSta_rocketswim,
    eAniSta_rocketswimback,
    eAniSta_rocketswimidle,
    eAniSta_rocketswimleft,
    eAniSta_rocketswimright,// 196

    /// <summary>
    /// eAniSta_Max equals 29 + 28 × 6 = 197, one past the last rocket state, so it counts the
    /// declared states. Adding a member or block before it moves it; the explicitly valued members
    /// after it do not.
    /// </summary>
    eAniSta_Max,// 197

    /// <summary>
    /// These restate the layout: 29 is the number of members from eAniSta_none to eAniSta_tease,
    /// and 28 is the size of each weapon block. As explicit values they equal eAniSta_stand1 and
    /// eAniSta_tease. C# allows duplicate enum values, but Enum.ToString on such a value may return
    /// either name.
    /// </summary>
    eAniSta_public_size= 29,// protocol.h(public)
    eAniSta_private_size = 28, // protocol.h(private)

    /// <summary>
    /// Group numbers reuse 0..6, so eAniSta_hand equals eAniSta_none and eAniSta_Stick equals
    /// eAniSta_death. In declaration order the bomb block (141) comes before the rocket block
    /// (169), yet eAniSta_bomb is 6, eAniSta_rocket is 4, and scooter at 5 has no block, so these
    /// numbers are not block positions.
    /// </summary>
    eAniSta_hand = 0,
    eAniSta_Stick = 1,
    eAniSta_pistol = 2,
    eAniSta_rifle = 3,
    eAniSta_rocket = 4,

    eAniSta_scooter = 5,   // 이동기구

    eAniSta_bomb = 6,
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 8, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sChannelInfo
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iChannelNum;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iCurrentUserCnt;
};

/// <summary>
/// With no Size, the marshaled length is the 12 bytes of the three ints. There is only an X and a
/// Y, with no Z.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sBotDebugLoc
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iX;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iY;
};

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sBoundSlot
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iSlotNum;
}

/// <summary>
/// Seven modes numbered 0 to 6 in declaration order.
/// </summary>
public enum eWeaponTargetMode
{
    Hand,
    Melee,
    Pistol,
    Shotgun,
    Sniper,
    Rocket,
    Grenade
}

/// <summary>
/// iListNum takes 0..3, Item 4..15, iPrice 16..19 and iDyeColor 20..23, for exactly 24 bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 24, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sCNStreetStall_ItemInfo_for_Client
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iListNum;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public sItemBase Item;	// 매각 아이템 정보	
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iPrice;			// 가격
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iDyeColor;
};

/// <summary>
/// Traced: five ints fill 0..19 and iHitFlag is byte 20. The short iActiveNanoSlotNum aligns to 2
/// and starts at 22, leaving byte 21 as padding. bNanoDeactive takes 24..27, the two nano shorts
/// 28..31, and the two final ints 32..39, which gives the declared 40.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 40, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sCAttackResult
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int eCT;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int bProtected;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iDamage;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iHP;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte iHitFlag;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iActiveNanoSlotNum;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int bNanoDeactive;
    /// <summary>
    /// iNanoID and iNanoStamina pack together into one 4-byte span, so the following int starts
    /// aligned at 32 without padding.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iNanoID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iNanoStamina;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iConditionBitFlag;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int eCSTB___Del;
}

/// <summary>
/// The first six fields sit at the same offsets as in sCAttackResult. The single-byte iHitFlag at
/// 20 is followed by three padding bytes to reach the declared 24.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 24, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sAttackResult
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int eCT;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int bProtected;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iDamage;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iHP;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    public sbyte iHitFlag;
};

/// <summary>
/// Five ints: the bullet ID at 0, the position at 4..15 and iAngle at 16..19, totaling 20 bytes.
/// The angle is an integer, not a float.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 20, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
	public struct sBulletAppearanceData
	{
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
	public int iBullet_ID;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iX;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iY;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iZ;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iAngle;
	};

/// <summary>
/// No Size is set, so the slot number and color as two ints give an 8-byte block.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sDyeSlot
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iSlotNum;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iColor;
};

/// <summary>
/// Has no marshaling attributes. arrItems and aiDyeColors are array references:
/// default(sCharacterInfo) leaves them null, and copying the struct copies only the references, so
/// both copies see changes to the same arrays.
/// </summary>
public struct sCharacterInfo
{
    public sPCStyle sStyle;
    public sPCStyle2 sStyle2;
    public sItemBase[] arrItems;
    public int iLevel;
    public int iSlotNumber;
    public int iX;
    public int iY;
    public int iZ;
    public bool bEmpty;
    public int[] aiDyeColors;
}

/// <summary>
/// Copying this struct copies count, type and bEmpty by value, but both copies point at the same
/// Unity Texture object.
/// </summary>
public struct qItemInfo
{
    public Texture t;   // icon
    public bool bEmpty;
    public int count;
    public int type;
}

/// <summary>
/// Holds strings and a Unity Texture reference and carries no layout or marshaling attributes,
/// unlike most records here.
/// </summary>
public struct sHelpPageElement
{
    public int iType;
    public string strDescOrFilename;
    public string strStylename;
    public int iUIHeight;
    public Texture texScreenShot;
}

/// <summary>
/// Voice cues are numbered 0 to 11 in declaration order, so inserting a member renumbers every
/// later cue.
/// </summary>
public enum eVoice
{
    Tutorial,   // 튜토리얼 상황
    NpcClick,   // 긴급 소통 가능 NPC 클릭시
    NpcClick1,  // NPC 클릭
    CloseNpcUI, // NPC와의 대화창 종료
    QuestAcce,  // 퀘스트 대화창에서 "수락" 버튼 클릭시
    QuestEnd,   // 퀘스트 대화창에서 "완료" 버튼 클릭시
    NanoComMessage, // 나노 메신저 입장시
    QuestStartEscort, // 에스코트 퀘스트 시작시
    WarpOK,     // 정상적으로 워프를 시작했을 때(파트너의 유무는 상관없음)
    MoveOK,     // 정상적으로 이동수단을 사용했을 때
    RaceStart,  // 경주시작(레이싱미션 시작)
    RaceEnd,    // 경주끝(레이싱미션 종료, 실패포함)
};

/// <summary>
/// With no Size, iID, iDay and iRare fill 0..5. iDayRewardItem needs 4-byte alignment for its ints,
/// so it starts at 8 after two padding bytes and runs to 19. The three ints take 20..31, for 32
/// bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct sAttendanceDay
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iID;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iDay;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
    public short iRare;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public sItemBase iDayRewardItem;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iDayRewardTaros;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iDayRewardNano;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public int iReqLevel;
}

/// <summary>
/// Six ints take 0..23 and the five-element inline array takes 24..43, which sums to the declared
/// 44.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, Size = 44, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
	public struct sGroupNPCLocationData
	{
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iGroupType; 
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iX;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iY;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iZ;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iAngle;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
  public int iRoute;
  /// <summary>
  /// ByValArray stores the five IDs inline, and reading back allocates a new int[5] from those 20
  /// bytes.
  /// </summary>
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
  public int[] aGroupNPCIDs;//[GROUP_NPC_MAX];
	};
