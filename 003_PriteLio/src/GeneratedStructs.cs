using System.Runtime.InteropServices;

/// <summary>
/// A 4-byte type tag followed by a fixed 4096-byte body gives 4100. Payload structs larger than the
/// body cannot be carried in it.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4100)]
public struct sPacket
{
	/// <summary>
	/// uint
	/// </summary>
	[MarshalAs(UnmanagedType.U4)]
	public uint dwType;

	/// <summary>
	/// byte[4096]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=4096)]
	public byte[] szData;
}
/// <summary>
/// The doubled body gives 4 + 8192 = 8196 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=8196)]
public struct sPacket2x
{
	/// <summary>
	/// uint
	/// </summary>
	[MarshalAs(UnmanagedType.U4)]
	public uint dwType;

	/// <summary>
	/// byte[8192]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=8192)]
	public byte[] szData;
}
/// <summary>
/// The size word comes before the type here, unlike sPacket2x; 4 + 4 + 8192 = 8200.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=8200)]
public struct sPacket2x_Full
{
	/// <summary>
	/// uint
	/// </summary>
	[MarshalAs(UnmanagedType.U4)]
	public uint dwSize;

	/// <summary>
	/// uint
	/// </summary>
	[MarshalAs(UnmanagedType.U4)]
	public uint dwType;

	/// <summary>
	/// byte[8192]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=8192)]
	public byte[] szData;
}
/// <summary>
/// Same header order as sPacket2x_Full with a 4096-byte body: 4104 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4104)]
public struct sPacket_Full
{
	/// <summary>
	/// uint
	/// </summary>
	[MarshalAs(UnmanagedType.U4)]
	public uint dwSize;

	/// <summary>
	/// uint
	/// </summary>
	[MarshalAs(UnmanagedType.U4)]
	public uint dwType;

	/// <summary>
	/// byte[4096]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=4096)]
	public byte[] szData;
}
/// <summary>
/// No explicit Size, so the layout is 4 + 24 Unicode chars (48 bytes) = 52.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4)]
public struct sPlayerRoleTag
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iColor;

	/// <summary>
	/// char[24]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=24)]
	public string szLabel;
}
/// <summary>
/// Two shorts under Pack=2: 4 bytes, no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=2, Size=4)]
public struct sQuickSlot
{
	/// <summary>
	/// short
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public short iType;

	/// <summary>
	/// short
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public short iID;
}
/// <summary>
/// No explicit Size: 4 + 128 Unicode chars (256 bytes) + 4 + 4 = 268.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4)]
public struct sRankingSlot
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	/// <summary>
	/// char[128]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
	public string szName;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iRankValue1;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iRankValue2;
}
/// <summary>
/// One int plus four int[3] arrays = 13 ints = 52 bytes. Each array must have exactly 3 elements.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=52)]
public struct sRunningQuest
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int m_aCurrTaskID;

	/// <summary>
	/// int[3]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=3, ArraySubType=UnmanagedType.I4)]
	public int[] m_aKillNPCID;

	/// <summary>
	/// int[3]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=3, ArraySubType=UnmanagedType.I4)]
	public int[] m_aKillNPCCount;

	/// <summary>
	/// int[3]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=3, ArraySubType=UnmanagedType.I4)]
	public int[] m_aNeededItemID;

	/// <summary>
	/// int[3]
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=3, ArraySubType=UnmanagedType.I4)]
	public int[] m_aNeededItemCount;
}
/// <summary>
/// Every field is a 4-byte int, 8 in all, for 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=32)]
public struct sSYSTEMTIME
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wYear;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wMonth;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wDayOfWeek;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wDay;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wHour;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wMinute;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wSecond;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int wMilliseconds;
}
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=24)]
public struct sShinyAppearanceData
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iShiny_ID;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iShinyType;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iMapNum;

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
}
/// <summary>
/// Seven ints end at byte 28 and iStamina fills bytes 28-29. bNanoDeactive is aligned to 32, so 2
/// pad bytes follow the short, giving 40 in total.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=40)]
public struct sSkillResult_BatteryDrain
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int bProtected;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iDrainW;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryW;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iDrainN;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iBatteryN;

	/// <summary>
	/// short
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public short iStamina;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int bNanoDeactive;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}
/// <summary>
/// The first three fields (eCT, iID, bProtected) are shared by the sSkillResult_* records shown
/// here; bProtected is a 4-byte int, not a bool.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=16)]
public struct sSkillResult_Buff
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int bProtected;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iConditionBitFlag;
}
/// <summary>
/// Five ints, 20 bytes, with the same three-field prefix as the other skill results.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=20)]
public struct sSkillResult_Damage
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int eCT;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iID;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int bProtected;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iDamage;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iHP;
}
