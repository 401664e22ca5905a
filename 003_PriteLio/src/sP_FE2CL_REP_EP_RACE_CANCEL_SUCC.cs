/*
 * Holds one 32-bit integer, iTemp, in a 4-byte sequential layout for marshaling to and from
 * unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 4)]
public struct sP_FE2CL_REP_EP_RACE_CANCEL_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iTemp;
}
