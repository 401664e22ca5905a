/*
 * Marshals a 64-bit buddy ID, a slot byte, three int coordinates and a shard byte in a fixed
 * 28-byte sequential layout.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 28)]
public struct sP_FE2CL_REP_GET_BUDDY_LOCATION_SUCC
{
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iSlotNum;
    /// <summary>
    /// iX starts at offset 12 because this 4-aligned int skips three padding bytes after iSlotNum.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public int iX;
    [MarshalAs(UnmanagedType.I4)]
    public int iY;
    [MarshalAs(UnmanagedType.I4)]
    public int iZ;
    /// <summary>
    /// iShardNum lands at offset 24, and three trailing padding bytes bring the size to the
    /// declared 28.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iShardNum;
}
