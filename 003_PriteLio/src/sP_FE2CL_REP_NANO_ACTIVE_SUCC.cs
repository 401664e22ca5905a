/*
 * Packs a 16-bit active slot number and a 32-bit int into 8 bytes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 8)]
public struct sP_FE2CL_REP_NANO_ACTIVE_SUCC
{
    [MarshalAs(UnmanagedType.I2)]
    public short iActiveNanoSlotNum;
    /// <summary>
    /// Two padding bytes after the 16-bit slot number put this int at offset 4.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public int eCSTB___Add;
}
