/*
 * Holds two inline arrays of 50 entries each, one of int IDs and one of state bytes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 252)]
public struct sP_FE2CL_REP_GET_BUDDY_STATE_SUCC
{
    /// <summary>
    /// The 200 bytes of ints plus 50 state bytes make 250, and Size 252 adds two trailing padding
    /// bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
    public int[] aBuddyID;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
    public byte[] aBuddyState;
}
