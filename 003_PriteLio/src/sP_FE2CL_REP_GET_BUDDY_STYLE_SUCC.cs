/*
 * Marshals a 64-bit buddy ID, a slot byte and a nested sBuddyStyleInfo, with Size set to 240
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
public struct sP_FE2CL_REP_GET_BUDDY_STYLE_SUCC
{
    [MarshalAs(UnmanagedType.I8)]
    public long iBuddyPCUID;
    [MarshalAs(UnmanagedType.I1)]
    public sbyte iBuddySlot;
    /// <summary>
    /// The nested struct starts after iBuddySlot at the next boundary its own alignment needs, and
    /// Pack caps that alignment at 4.
    /// </summary>
    [MarshalAs(UnmanagedType.Struct)]
    public sBuddyStyleInfo sBuddyStyle;
}
