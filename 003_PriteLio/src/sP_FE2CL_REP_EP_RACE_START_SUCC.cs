/*
 * Pairs an unsigned 64-bit start tick with a 32-bit time limit in a 12-byte layout.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 12)]
public struct sP_FE2CL_REP_EP_RACE_START_SUCC
{
    /// <summary>
    /// Pack = 4 puts iLimitTime right after this 8-byte field at offset 8, which gives 12 bytes
    /// with no trailing padding to an 8-byte boundary.
    /// </summary>
    [MarshalAs(UnmanagedType.U8)]
    public ulong iStartTick;
    [MarshalAs(UnmanagedType.I4)]
    public int iLimitTime;
}
