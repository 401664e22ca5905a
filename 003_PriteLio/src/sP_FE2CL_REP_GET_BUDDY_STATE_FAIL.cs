/*
 * Carries a single 32-bit error code, and its declared Size of 4 matches that one int field
 * exactly.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 4)]
public struct sP_FE2CL_REP_GET_BUDDY_STATE_FAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iErrorCode;
}
