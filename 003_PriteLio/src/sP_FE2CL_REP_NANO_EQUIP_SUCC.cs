/*
 * Packs two 16-bit values and a 32-bit int into 8 bytes, and the int at offset 4 needs no padding.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 8)]
public struct sP_FE2CL_REP_NANO_EQUIP_SUCC
{
    [MarshalAs(UnmanagedType.I2)]
    public short iNanoID;
    [MarshalAs(UnmanagedType.I2)]
    public short iNanoSlotNum;
    [MarshalAs(UnmanagedType.I4)]
    public int bNanoDeactive;
}
