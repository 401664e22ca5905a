/*
 * Marshals a 64-bit ID, a size, an offset and ten inline sNano entries in 76 bytes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 76)]
public struct sP_FE2CL_REP_NANO_BOOK_SUBSET
{
    [MarshalAs(UnmanagedType.I8)]
    public long PCUID;
    /// <summary>
    /// bookSize is a uint marshaled through a 4-byte I4 slot, so it occupies the same 32 bits.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public uint bookSize;
    [MarshalAs(UnmanagedType.I4)]
    public int elementOffset;
    /// <summary>
    /// element begins at offset 16 and always unmarshals as 10 sNano entries.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public sNano[] element;
}
