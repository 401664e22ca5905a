/*
 * Marshals three 32-bit ints, iTotal, iOffset and iCnt, in 12 bytes, with no Size or CharSet set
 * so the defaults apply.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct sP_FE2CL_REP_GM_UNUSED_LIST
{
    [MarshalAs(UnmanagedType.I4)]
    public int iTotal;
    [MarshalAs(UnmanagedType.I4)]
    public int iOffset;
    [MarshalAs(UnmanagedType.I4)]
    public int iCnt;
}
