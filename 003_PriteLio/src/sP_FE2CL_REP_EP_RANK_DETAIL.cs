/*
 * Marshals an int ID followed by two inline arrays of sEPRankSlot with 4 and 40 entries, and sets
 * no explicit Size.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct sP_FE2CL_REP_EP_RANK_DETAIL
{
    [MarshalAs(UnmanagedType.I4)]
    public int iEP_ID;
    /// <summary>
    /// ByValArray embeds exactly SizeConst slots inline, so unmarshaling always yields arrays of
    /// length 4 and 40.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public sEPRankSlot[] myScore;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
    public sEPRankSlot[] topScore;
}
