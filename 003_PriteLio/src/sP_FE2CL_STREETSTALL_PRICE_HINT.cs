using System.Runtime.InteropServices;

/// <summary>
/// Six 4-byte ints with no padding, so Size=24 exactly matches the fields; adding a field means
/// raising Size too.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=4, Size=24)]
public struct sP_FE2CL_STREETSTALL_PRICE_HINT
{
	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iItemType;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iItemID;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iEnchant;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iUnitPrice;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iSampleCount;

	/// <summary>
	/// int
	/// </summary>
	[MarshalAs(UnmanagedType.I4)]
	public int iMaxPrice;
}
