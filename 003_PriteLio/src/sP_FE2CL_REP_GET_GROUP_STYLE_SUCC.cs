/*
 * Holds a single member count, iMemberCnt, as a 32-bit int in a 4-byte sequential layout.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 4)]
public struct sP_FE2CL_REP_GET_GROUP_STYLE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iMemberCnt;
}
