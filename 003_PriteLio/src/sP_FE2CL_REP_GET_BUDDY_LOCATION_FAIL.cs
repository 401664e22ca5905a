/*
 * Marshals a 64-bit buddy ID, a signed-byte slot number and a 32-bit error code in a 16-byte
 * layout.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


/// <summary>
/// The offsets are iBuddyPCUID at 0–7 and iSlotNum at 8, then three padding bytes, with iErrorCode
/// at 12, for 16 bytes in total.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 16)]
public struct sP_FE2CL_REP_GET_BUDDY_LOCATION_FAIL
{
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}
