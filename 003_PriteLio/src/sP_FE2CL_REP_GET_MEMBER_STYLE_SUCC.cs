/*
 * Marshals a 32-bit member ID, a 64-bit member UID and a nested sBuddyStyleInfo with a Size of 240
 * bytes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 240)]
public struct sP_FE2CL_REP_GET_MEMBER_STYLE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iMemberID;
    /// <summary>
    /// Pack = 4 places this long at offset 4, directly after iMemberID, with no padding between
    /// them.
    /// </summary>
    [MarshalAs(UnmanagedType.I8)]
    public long iMemberUID;
    [MarshalAs(UnmanagedType.Struct)]
    public sBuddyStyleInfo BuddyStyleInfo;
}
