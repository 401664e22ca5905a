/*
 * Marshals four 32-bit ints, a PC ID, an NPC ID and counts of PC and NPC members, in a 16-byte
 * layout with no padding.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 16)]
public struct sP_FE2CL_REP_NPC_GROUP_INVITE_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iNPC_ID;
    [MarshalAs(UnmanagedType.I4)]
    public int iMemberPCCnt;
    [MarshalAs(UnmanagedType.I4)]
    public int iMemberNPCCnt;
}
