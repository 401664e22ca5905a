/*
 * Marshals a 32-bit error code followed by a 64-bit buddy ID.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 12)]
public struct sP_FE2CL_REP_GET_BUDDY_STYLE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
    /// <summary>
    /// With Pack = 4 this long starts at offset 4, right after iErrorCode, so the struct is 12
    /// bytes in all.
    /// </summary>
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
}
