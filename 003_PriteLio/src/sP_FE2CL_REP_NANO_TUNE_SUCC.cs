/*
 * Marshals two 16-bit IDs, a 32-bit value and two parallel-length inline arrays of 10 entries in
 * 168 bytes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 168)]
public struct sP_FE2CL_REP_NANO_TUNE_SUCC
{
    [MarshalAs(UnmanagedType.I2)]
    public short iNanoID;
    [MarshalAs(UnmanagedType.I2)]
    public short iSkillID;
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_FusionMatter;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public int[] aiItemSlotNum;
    /// <summary>
    /// aItem starts at offset 48, after 8 header bytes and 40 bytes of slot numbers, and both
    /// arrays unmarshal with 10 entries.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public sItemBase[] aItem;
}
