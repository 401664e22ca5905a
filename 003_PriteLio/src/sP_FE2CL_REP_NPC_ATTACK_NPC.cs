/*
 * Marshals four 32-bit ints: two NPC IDs, a damage value and a remaining-HP value. No Size is set,
 * so the layout takes its 16 bytes from the fields.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_NPC_ATTACK_NPC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iNPCID;
    [MarshalAs(UnmanagedType.I4)]
    public int iTargetNPCID;
    [MarshalAs(UnmanagedType.I4)]
    public int iDamage;
    [MarshalAs(UnmanagedType.I4)]
    public int iRemainHP;
}
