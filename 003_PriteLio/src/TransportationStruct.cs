using System.Runtime.InteropServices;

/// <summary>
/// Holds only the count. Any per-entry data is not declared here, so marshalling this struct reads
/// just the first 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=4)]
public struct sP_FE2CL_TRANSPORTATION_AROUND
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iCnt;
}
/// <summary>
/// Size=24 must equal the marshalled size of sTransportationAppearanceData; if that struct changes,
/// this Size and the one on TRANSPORTATION_NEW must follow.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=24)]
public struct sP_FE2CL_TRANSPORTATION_ENTER
{
	/// <summary>
	/// sTransportationAppearanceData
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sTransportationAppearanceData AppearanceData;
}
/// <summary>
/// eTT and iT_ID together identify the vehicle; the same pair starts TRANSPORTATION_MOVE.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=8)]
public struct sP_FE2CL_TRANSPORTATION_EXIT
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int eTT;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iT_ID;
}
/// <summary>
/// Six ints fill 24 bytes and the short adds 2, making 26; Pack=4 rounds the total to 28, leaving 2
/// trailing pad bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=28)]
public struct sP_FE2CL_TRANSPORTATION_MOVE
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int eTT;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iT_ID;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iToX;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iToY;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iToZ;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iSpeed;

	/// <summary>
	/// short
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public short iMoveStyle;
}
/// <summary>
/// Same layout as TRANSPORTATION_ENTER; the two must keep the same Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=4, Size=24)]
public struct sP_FE2CL_TRANSPORTATION_NEW
{
	/// <summary>
	/// sTransportationAppearanceData
	/// </summary>
	[MarshalAs(UnmanagedType.Struct)]
	public sTransportationAppearanceData AppearanceData;
}
