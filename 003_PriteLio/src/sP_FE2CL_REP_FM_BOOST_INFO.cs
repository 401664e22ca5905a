/*
 * Lays out eight 32-bit integers in order: first three time-left values for quest, mob and race,
 * then five permille values grouped under the same prefixes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


/// <summary>
/// No Size is given, so the marshaled size comes from the fields alone: 8 × 4 = 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_FM_BOOST_INFO
{
    [MarshalAs(UnmanagedType.I4)]
    public int iQuestTimeLeft;
    [MarshalAs(UnmanagedType.I4)]
    public int iMobTimeLeft;
    [MarshalAs(UnmanagedType.I4)]
    public int iRaceTimeLeft;
    [MarshalAs(UnmanagedType.I4)]
    public int iQuestFMPermille;
    [MarshalAs(UnmanagedType.I4)]
    public int iMobFMPermille;
    [MarshalAs(UnmanagedType.I4)]
    public int iMobTarosPermille;
    [MarshalAs(UnmanagedType.I4)]
    public int iRaceFMPermille;
    [MarshalAs(UnmanagedType.I4)]
    public int iRaceCoinPermille;
}
