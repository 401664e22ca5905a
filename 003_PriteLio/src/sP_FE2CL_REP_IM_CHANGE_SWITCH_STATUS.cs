/*
 * Carries four 32-bit ints, a map number, two switch identifiers and a switch status, in a 16-byte
 * sequential layout.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 16)]
public struct sP_FE2CL_REP_IM_CHANGE_SWITCH_STATUS
{
    [MarshalAs(UnmanagedType.I4)]
    public int iMapNum;
    [MarshalAs(UnmanagedType.I4)]
    public int iSwitchLID;
    [MarshalAs(UnmanagedType.I4)]
    public int iSwitchGID;
    [MarshalAs(UnmanagedType.I4)]
    public int iSwitchStatus;
}
