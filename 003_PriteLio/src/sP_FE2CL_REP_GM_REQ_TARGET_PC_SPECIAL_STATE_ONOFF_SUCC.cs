/*
 * Marshals a target ID, two fixed-length Unicode name buffers and two signed-byte flags in a
 * 64-byte layout.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 64)]
public struct sP_FE2CL_REP_GM_REQ_TARGET_PC_SPECIAL_STATE_ONOFF_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetPC_ID;
    /// <summary>
    /// ByValTStr with Unicode uses 2 bytes per char, so the name buffers take 20 and 36 bytes and
    /// hold at most 9 and 17 characters plus a terminator.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public string szTargetPC_FirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
    public string szTargetPC_LastName;
    /// <summary>
    /// The two sbytes sit at offsets 60 and 61, and two padding bytes complete the 64 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iReqSpecialStateFlag;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iSpecialState;
}
